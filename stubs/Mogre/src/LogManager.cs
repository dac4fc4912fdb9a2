// Stand-in for the Mogre renderer (not the real library): the renderer's logs; messages go to the listeners.
using System;
using System.Collections.Generic;
namespace Mogre
{
    public enum LogMessageLevel { LML_TRIVIAL = 1, LML_NORMAL = 2, LML_CRITICAL = 3 }
    public partial class LogListener
    {
        public delegate void MessageLoggedHandler(string message, LogMessageLevel lml, bool maskDebug, string logName);
    }
    public partial class Log : IDisposable
    {
        public Log(string name) { Name = name; }
        public string Name { get; private set; }
        public event LogListener.MessageLoggedHandler MessageLogged;
        public void LogMessage(string message, LogMessageLevel lml = LogMessageLevel.LML_NORMAL, bool maskDebug = false)
        { var h = MessageLogged; if (h != null) h(message, lml, maskDebug, Name); }
        public void Dispose() { }
    }
    public partial class LogManager : IDisposable
    {
        readonly Dictionary<string, Log> logs = new Dictionary<string, Log>();
        public static LogManager Singleton { get; private set; }
        public LogManager() { Singleton = this; }
        public Log DefaultLog { get; private set; }
        /// <summary>
        /// debuggerOutput and suppressFileOutput are ignored: unlike Ogre, no log file is written
        /// and nothing goes to the debugger output.
        /// </summary>
        public Log CreateLog(string name, bool defaultLog = false, bool debuggerOutput = true, bool suppressFileOutput = false)
        {
            var l = new Log(name);
            logs[name] = l;
            if (defaultLog || DefaultLog == null) DefaultLog = l;
            return l;
        }
        public void LogMessage(string message, LogMessageLevel lml = LogMessageLevel.LML_NORMAL, bool maskDebug = false) { if (DefaultLog != null) DefaultLog.LogMessage(message, lml, maskDebug); }
        public void Dispose() { }
    }
}
