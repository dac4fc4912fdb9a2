/*
 * Keeps a lock-guarded map from Thread to ThreadInfo, and that map decides IsServer for the
 * calling thread. CreateThreadServer registers a server thread before it starts and removes it
 * when its start delegate returns or throws. Client threads are registered on demand by
 * GetThreadParam or PostInitThreadClient. A thread not in the map counts as a client; a registered
 * thread counts as a server while isServer is set or a CallSimulatedServerMethod call is running
 * on its entry.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Seltalia.Util.Threading
{
    /// <summary>
    /// Marks threads as client or server threads. Threads made by CreateThreadServer are server
    /// threads; every other thread is a client thread, except while it runs a simulated server
    /// method.
    /// </summary>
    public static class ThreadManager
    {
        public class ThreadInfo
        {
            internal bool isServer;
            /// <summary>
            /// This is a counter rather than a flag, so nested simulated calls keep the thread a
            /// server until the outermost call returns.
            /// </summary>
            internal int simulatedServerCalls;

            /// <summary>
            /// Runs the method as if the owning thread were a server thread.
            /// </summary>
            public void CallSimulatedServerMethod(Action method)
            {
                simulatedServerCalls++;
                try
                {
                    method();
                }
                finally
                {
                    // Running in finally restores the count even when the method throws.
                    simulatedServerCalls--;
                }
            }
        }

        private static readonly Dictionary<Thread, ThreadInfo> threads = new Dictionary<Thread, ThreadInfo>();

        private static ThreadInfo Find(Thread thread)
        {
            // The lock is needed because server threads remove their own entries from their own
            // threads while other threads read the map.
            lock (threads)
            {
                ThreadInfo info;
                threads.TryGetValue(thread, out info);
                return info;
            }
        }

        private static ThreadInfo Register(Thread thread, bool isServer)
        {
            lock (threads)
            {
                ThreadInfo info;
                // An existing entry is reused, so its simulated-call count survives; only the flag
                // is overwritten, and registering a server thread as a client makes it a client.
                if (!threads.TryGetValue(thread, out info))
                {
                    info = new ThreadInfo();
                    threads.Add(thread, info);
                }
                info.isServer = isServer;
                return info;
            }
        }

        public static bool IsServer
        {
            get
            {
                ThreadInfo info = Find(Thread.CurrentThread);
                // An unregistered thread gives false here, so it reads as a client without being
                // added to the map.
                return info != null && (info.isServer || info.simulatedServerCalls > 0);
            }
        }

        public static bool IsClient
        {
            get { return !IsServer; }
        }

        public static bool IsServerThread()
        {
            return IsServer;
        }

        public static bool IsRegisteredThread
        {
            get { return Find(Thread.CurrentThread) != null; }
        }

        /// <summary>
        /// The current thread's entry; an unregistered thread is registered as a client thread.
        /// </summary>
        public static ThreadInfo ThreadParam
        {
            get { return GetThreadParam(Thread.CurrentThread); }
        }

        public static ThreadInfo GetThreadParam(Thread thread)
        {
            return Find(thread) ?? Register(thread, false);
        }

        public static void PostInitThreadClient(Thread thread)
        {
            Register(thread, false);
        }

        public static Thread CreateThreadServer(ThreadStart start)
        {
            // The variable is assigned before the thread can start, so the lambda's captured
            // thread is the created Thread when it removes its own entry.
            Thread thread = null;
            thread = new Thread(() =>
            {
                try
                {
                    start();
                }
                finally
                {
                    lock (threads)
                    {
                        threads.Remove(thread);
                    }
                }
            });
            // As a background thread it does not keep the process alive after the foreground
            // threads end.
            thread.IsBackground = true;
            // Registering before returning makes IsServer true from the first line of start; the
            // caller still has to call Start.
            Register(thread, true);
            return thread;
        }
    }
}
