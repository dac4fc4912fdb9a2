using System;

namespace Seltalia.Tests
{
    /// <summary>
    /// Runs a test body in an application domain of its own, for code that keeps process-wide
    /// singletons (the console, the renderer). The body must not capture locals.
    /// </summary>
    public sealed class Isolated : MarshalByRefObject
    {
        public static void Run(Action body)
        {
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory };
            AppDomain domain = AppDomain.CreateDomain("isolated-" + Guid.NewGuid().ToString("N"), null, setup);
            try
            {
                var runner = (Isolated)domain.CreateInstanceAndUnwrap(typeof(Isolated).Assembly.FullName, typeof(Isolated).FullName);
                runner.Execute(body);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public void Execute(Action body)
        {
            body();
        }
    }
}
