/*
 * Offers Debug and Info logging overloads marked Conditional("VERBOSE"), so the compiler drops
 * every call, including the evaluation of its arguments, from callers built without the VERBOSE
 * symbol. Calls with up to four arguments bind to the fixed-arity overloads and need no params
 * array.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics;
using Seltalia.Util.LogSystem;
using LogSystem=Seltalia.Util.LogSystem;

namespace Seltalia.MudTV.AseParser
{
    public static class AseLogging
    {
        /// <summary>
        /// The attribute applies per call site: what matters is whether VERBOSE is defined where
        /// the caller is compiled, not in this file.
        /// </summary>
        [Conditional("VERBOSE")]
        public static void Debug(string message)
        {
        }

        [Conditional("VERBOSE")]
        public static void Debug(string message, object param1)
        {
        }

        [Conditional("VERBOSE")]
        public static void Debug(string message, object param1, object param2)
        {
        }

        [Conditional("VERBOSE")]
        public static void Debug(string message, object param1, object param2, object param3)
        {
        }

        [Conditional("VERBOSE")]
        public static void Debug(string message, object param1, object param2, object param3, object param4)
        {
        }

        /// <summary>
        /// Calls with five or more arguments land here and build an object array when VERBOSE is
        /// defined.
        /// </summary>
        [Conditional("VERBOSE")]
        public static void Debug(string message, params object[] parameters)
        {
        }

        [Conditional("VERBOSE")]
        public static void Info(string message)
        {
        }

        [Conditional("VERBOSE")]
        public static void Info(string message, object param1)
        {
        }

        [Conditional("VERBOSE")]
        public static void Info(string message, object param1, object param2)
        {
        }

        [Conditional("VERBOSE")]
        public static void Info(string message, object param1, object param2, object param3)
        {
        }

        [Conditional("VERBOSE")]
        public static void Info(string message, object param1, object param2, object param3, object param4)
        {
        }

        [Conditional("VERBOSE")]
        public static void Info(string message, params object[] parameters)
        {
        }
    }
}
