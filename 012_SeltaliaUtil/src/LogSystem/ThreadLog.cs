/*
 * Forwards log messages at Debug, Info, Warn and Error level, with zero to four positional
 * arguments or an argument array, to the Logging.InternalThreadLog handed to the internal
 * constructor. Conditional attributes decide at the caller's compile time whether Debug and Info
 * calls exist at all, while Warn and Error calls are compiled in every build. The private
 * AssertionFailed routine logs an error and then shows a Windows message box with a shortened
 * stack trace. From that box the user can continue, break into an attached debugger, or end the
 * process.
 */
using System;
using System.Diagnostics;
using Seltalia.Util;

namespace Seltalia.Util.LogSystem
{
    public class ThreadLog
    {
        /// <summary>
        /// Calls to the Debug overloads are removed by the compiler unless the calling code defines
        /// LOGLEVEL_DEBUG or DEBUG. When removed, their argument expressions are not evaluated
        /// either.
        /// </summary>
        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("DEBUG")]
        public void Debug(string message)
        {
            internalThreadLog.Log(LogLevel.Debug, message);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("DEBUG")]
        public void Debug(string message, object param1)
        {
            internalThreadLog.Log(LogLevel.Debug, message, param1);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("DEBUG")]
        public void Debug(string message, object param1, object param2)
        {
            internalThreadLog.Log(LogLevel.Debug, message, param1, param2);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("DEBUG")]
        public void Debug(string message, object param1, object param2, object param3)
        {
            internalThreadLog.Log(LogLevel.Debug, message, param1, param2, param3);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("DEBUG")]
        public void Debug(string message, object param1, object param2, object param3, object param4)
        {
            internalThreadLog.Log(LogLevel.Debug, message, param1, param2, param3, param4);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("DEBUG")]
        public void Debug(string message, params object[] parameters)
        {
            // The four fixed argument slots are passed as null and the array follows them, so the
            // parameters travel in the trailing array rather than in the fixed slots.
            internalThreadLog.Log(LogLevel.Debug, message, null, null, null, null, parameters);
        }

        /// <summary>
        /// Info calls survive when any of LOGLEVEL_DEBUG, LOGLEVEL_INFO or DEBUG is defined, so a
        /// build that logs Debug also logs Info.
        /// </summary>
        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("LOGLEVEL_INFO")]
        [Conditional("DEBUG")]
        public void Info(string message)
        {
            internalThreadLog.Log(LogLevel.Info, message);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("LOGLEVEL_INFO")]
        [Conditional("DEBUG")]
        public void Info(string message, object param1)
        {
            internalThreadLog.Log(LogLevel.Info, message, param1);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("LOGLEVEL_INFO")]
        [Conditional("DEBUG")]
        public void Info(string message, object param1, object param2)
        {
            internalThreadLog.Log(LogLevel.Info, message, param1, param2);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("LOGLEVEL_INFO")]
        [Conditional("DEBUG")]
        public void Info(string message, object param1, object param2, object param3)
        {
            internalThreadLog.Log(LogLevel.Info, message, param1, param2, param3);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("LOGLEVEL_INFO")]
        [Conditional("DEBUG")]
        public void Info(string message, object param1, object param2, object param3, object param4)
        {
            internalThreadLog.Log(LogLevel.Info, message, param1, param2, param3, param4);
        }

        [Conditional("LOGLEVEL_DEBUG")]
        [Conditional("LOGLEVEL_INFO")]
        [Conditional("DEBUG")]
        public void Info(string message, params object[] parameters)
        {
            internalThreadLog.Log(LogLevel.Info, message, null, null, null, null, parameters);
        }

        /// <summary>
        /// The exception goes in as the sole argument of a fixed "{0}" pattern, not as the message
        /// itself.
        /// </summary>
        public void Warn(Exception exception)
        {
            internalThreadLog.Log(LogLevel.Warn, "{0}", exception);
        }

        /// <summary>
        /// The Warn overloads carry no Conditional attribute, so they are compiled in every build
        /// configuration.
        /// </summary>
        public void Warn(string message)
        {
            internalThreadLog.Log(LogLevel.Warn, message);
        }

        public void Warn(string message, object param1)
        {
            internalThreadLog.Log(LogLevel.Warn, message, param1);
        }

        public void Warn(string message, object param1, object param2)
        {
            internalThreadLog.Log(LogLevel.Warn, message, param1, param2);
        }

        public void Warn(string message, object param1, object param2, object param3)
        {
            internalThreadLog.Log(LogLevel.Warn, message, param1, param2, param3);
        }

        public void Warn(string message, object param1, object param2, object param3, object param4)
        {
            internalThreadLog.Log(LogLevel.Warn, message, param1, param2, param3, param4);
        }

        public void Warn(string message, params object[] parameters)
        {
            internalThreadLog.Log(LogLevel.Warn, message, null, null, null, null, parameters);
        }

        /// <summary>
        /// Like Warn, Error calls are kept in every build.
        /// </summary>
        public void Error(string message)
        {
            internalThreadLog.Log(LogLevel.Error, message);
        }

        public void Error(string message, object param1)
        {
            internalThreadLog.Log(LogLevel.Error, message, param1);
        }

        public void Error(string message, object param1, object param2)
        {
            internalThreadLog.Log(LogLevel.Error, message, param1, param2);
        }

        public void Error(string message, object param1, object param2, object param3)
        {
            internalThreadLog.Log(LogLevel.Error, message, param1, param2, param3);
        }

        public void Error(string message, object param1, object param2, object param3, object param4)
        {
            internalThreadLog.Log(LogLevel.Error, message, param1, param2, param3, param4);
        }

        public void Error(string message, params object[] parameters)
        {
            internalThreadLog.Log(LogLevel.Error, message, null, null, null, null, parameters);
        }

        /// <summary>
        /// Calls to Assert exist only when the calling code defines DEBUG, and DebuggerStepThrough
        /// makes the debugger step over the method body.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void Assert(bool assertion, string message)
        {
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void Assert(bool assertion, string message, object param1)
        {
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void Assert(bool assertion, string message, object param1, object param2)
        {
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void Assert(bool assertion, string message, object param1, object param2, object param3)
        {
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void Assert(bool assertion, string message, object param1, object param2, object param3, object param4)
        {
        }

        [DebuggerStepThrough]
        [Conditional("DEBUG")]
        public void Assert(bool assertion, string message, params object[] parameters)
        {
        }

        /// <summary>
        /// Itself conditional on DEBUG, so calls to it are dropped from other builds.
        /// </summary>
        [Conditional("DEBUG")]
        private void AssertionFailed(string message, params object[] parameters)
        {
            internalThreadLog.Log(LogLevel.Error, message, null, null, null, null, parameters);

            // string.Format throws FormatException when the message refers to more placeholders
            // than there are parameters. StackTrace(3, true) skips the three innermost frames and
            // captures file and line information where symbols are available.
            string msg = string.Format(message, parameters) + System.Environment.NewLine +
                         System.Environment.NewLine + new StackTrace(3, true);
            WinAPI.MessageBoxOptions options = WinAPI.MessageBoxOptions.OkCancel;
            int index = 0;
            // Looks for the 15th line break; each search starts one past the previous break. If
            // the text has fewer breaks, IndexOf returns -1 and the loop stops early, leaving
            // index negative.
            for (int i = 0; i < 15; i++)
            {
                index = msg.IndexOf(System.Environment.NewLine, index + 1);
                if (index < 0)
                    break;
            }
            // Only text with at least 15 line breaks is cut: everything from the 15th break on is
            // replaced by a " (...) " line. Example: a 40-line message keeps its first 15 lines.
            if (index > 0)
            {
                msg = msg.Substring(0, index) + System.Environment.NewLine + " (...) ";
            }

            // With a debugger attached, Yes/No/Cancel replaces OK/Cancel so that Yes can mean
            // breaking into the debugger.
            if (Debugger.IsAttached)
            {
                options = WinAPI.MessageBoxOptions.YesNoCancel;
                msg += System.Environment.NewLine + System.Environment.NewLine + "Break for debugging?";
            }
            WinAPI.MessageBoxResult res = WinAPI.MessageBox(System.IntPtr.Zero, msg, "Assertion failed",
                                                            options | WinAPI.MessageBoxOptions.IconExclamation |
                                                            WinAPI.MessageBoxOptions.SetForeground);
            // Yes breaks into the debugger and Cancel ends the process. Any other answer (OK or
            // No) returns and lets execution continue.
            switch (res)
            {
                case WinAPI.MessageBoxResult.Yes:
                    System.Diagnostics.Debugger.Break();
                    break;
                case WinAPI.MessageBoxResult.Cancel:
                    // Logging.Close runs first because Kill ends the process at once and nothing
                    // after it executes.
                    Logging.Close();
                    System.Diagnostics.Process.GetCurrentProcess().Close();
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Every logging call forwards to this instance, which is set once in the constructor.
        /// </summary>
        private Logging.InternalThreadLog internalThreadLog;
        /// <summary>
        /// Internal, so only code in this assembly can create a ThreadLog.
        /// </summary>
        internal ThreadLog(Logging.InternalThreadLog internalThreadLog)
        {
            this.internalThreadLog = internalThreadLog;
        }
    }
}
