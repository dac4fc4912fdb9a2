/*
 * Drives the developer console by simulated key events, with the body run through Isolated.Run. It
 * first ensures that a Mogre Root and an OverlayManager exist, seeds a history file with one line
 * and sends console output into a StringWriter through the log system. It then checks the log for
 * the echoed input, a computed value and a syntax error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Mogre;
using Seltalia.DevTools;
using Seltalia.Util.LogSystem;
using Xunit;

namespace Seltalia.Tests.DevTools
{
    public class DevConsoleTests
    {
        /// <summary>
        /// Each character goes in as its own KeyPress, as typing it would.
        /// </summary>
        private static void Type(string text)
        {
            foreach (char c in text)
                DevConsole.Instance.KeyPress(new KeyPressEventArgs(c));
        }

        /// <summary>
        /// A full press: KeyDown followed by KeyUp.
        /// </summary>
        private static void Key(Keys key)
        {
            DevConsole.Instance.KeyDown(new KeyEventArgs(key));
            DevConsole.Instance.KeyUp(new KeyEventArgs(key));
        }

        [Fact]
        public void ConsoleRunsTypedPythonAndRecallsHistoryFromItsFile()
        {
            Isolated.Run(RunConsole);
        }

        private static void RunConsole()
        {
            // Each singleton is created only when none exists yet, so the console finds the
            // renderer objects it is initialized after.
            if (Root.Singleton == null)
                new Root(string.Empty, string.Empty, string.Empty);
            if (OverlayManager.Singleton == null)
                new OverlayManager();
            string history = Path.Combine(Path.GetTempPath(), "seltalia-console-" + Guid.NewGuid().ToString("N") + ".txt");
            // The file ends with the (empty) line being edited, as the console writes it.
            File.WriteAllText(history, "h = 5\r\n\r\n");
            var log = new StringWriter();
            // At Info level the writer collects the console's echo and the interpreter's output,
            // and the assertions read it.
            Logging.AddOutWriter("DevConsoleTests", log, LogLevel.Info);
            try
            {
                DevConsole.Initialize(history, false);
                Type("con!");
                Key(Keys.F1);

                Key(Keys.Up);             // recalls "h = 5" from the history file
                Key(Keys.Return);
                Type("x = h * 6");        // a statement
                Key(Keys.Return);
                Type("x + 12");           // an expression: its value is printed
                Key(Keys.Return);
                Type("x = = 1");          // a syntax error is reported
                Key(Keys.Return);
                // Flushing before reading moves any buffered log lines into the StringWriter.
                Logging.Flush();

                string text = log.ToString();
                Assert.Contains("DevConsole: >>> h = 5", text);
                Assert.Contains("DevConsole: >>> x = h * 6", text);
                // The recalled line sets h to 5, so x = 5 * 6 = 30 and x + 12 = 42.
                Assert.Contains("Python: 42", text);
                Assert.Contains("SyntaxError", text);
            }
            finally
            {
                // Runs even when an assertion fails, so no writer or history file outlives the
                // test.
                Logging.RemoveOutWriter("DevConsoleTests");
                File.Delete(history);
            }
        }
    }
}
