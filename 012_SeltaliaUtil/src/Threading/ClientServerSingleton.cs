namespace Seltalia.Util.Threading
{
    /// <summary>
    /// Provides global access to a single instance of type T. If the current thread is a server thread, a different
    /// instance is returned as on a client thread. Server-Threads are define via <code>ThreadManager</code>. All
    /// other threads are regarded as client-threads. This is important for managing explicit server-client based
    /// states. E.g., single-player games have both values: client and server, thus making a state global will 
    /// dramatically end badly.
    /// </summary>
    public class ClientServerSingleton<T> where T : new()
    {
        /// <summary>
        /// Each closed generic type T gets its own pair of static fields, so every
        /// ClientServerSingleton&lt;T&gt; holds exactly one client and one server instance.
        /// </summary>
        private static T clientInstance;
        private static T serverInstance;

        /// <summary>
        /// This is the server or client instance depending on the current calling thread.
        /// </summary>
        public static T Instance
        {
            get
            {
                // Any thread not marked as a server thread by ThreadManager falls into the client
                // branch.
                if (ThreadManager.IsClient)
                    return ClientInstance;
                return ServerInstance;
            }
        }

        /// <summary>
        /// If a state is regarded as the 'client state', this always exposes it.
        /// </summary>
        public static T ClientInstance
        {
            get
            {
                // Creation happens on first access and is not locked, so two threads reading at
                // once for the first time may each construct a T.
                if (clientInstance == null)
                    clientInstance = new T();
                return clientInstance;
            }
        }

        /// <summary>
        /// If a state is regarded as the 'server state', this always exposes it.
        /// </summary>
        public static T ServerInstance
        {
            get
            {
                // The server instance is created lazily on first access, independently of the
                // client instance.
                if (serverInstance == null)
                    serverInstance = new T();
                return serverInstance;
            }
        }
    }
}
