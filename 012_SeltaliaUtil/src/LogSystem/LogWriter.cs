/*
 * Adapts a TextWriter so that characters written to it are collected into lines, and each finished
 * line goes to Logging.Info, prefixed with "prefix: " when a prefix is set. A line ends at '\r' or
 * '\n', and a '\n' directly after '\r' is dropped, so a CRLF pair yields one entry. Flush and
 * Close also log the pending partial line. Close sets the buffer to null, after which Flush does
 * nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace Seltalia.Util.LogSystem
{
    public class LogWriter : TextWriter
    {
        private string prefix;
        private StringBuilder currentLine = new StringBuilder();
        private int charCount = 0;
        private bool carriageReturnWritten = false;

        public LogWriter(string prefix)
        {
            this.prefix = prefix;
        }

        public override System.Text.Encoding Encoding
        {
            get{ return System.Text.Encoding.Default; }
        }

        public override void Close()
        {
            Logging.Info((prefix == null ? string.Empty : prefix + ": ") + 
                currentLine.ToString());
            currentLine = null;
        }

        public override void Write(char value)
        {
            try
            {
                if (value == '\r' || value == '\n')
                {
                    // Example: "ab\r\nc" logs "ab" at '\r', skips the '\n' and leaves "c" buffered
                    // until the next line end, Flush or Close.
                    if (carriageReturnWritten && value == '\n')
                    {
                        carriageReturnWritten = false;
                        return;
                    }
                    carriageReturnWritten = value == '\r';
                    Logging.Info((prefix == null ? string.Empty : prefix + ": ") +
                                       currentLine.ToString());
                    currentLine = new StringBuilder();
                }
                else
                {
                    currentLine.Append(value);
                    charCount++;
                }
            }
            catch (Exception)
            {
            }
        }

        public override void Flush()
        {
            if (currentLine == null)
            {
                return;
            }
            try
            {
                Logging.Info((prefix == null ? string.Empty : prefix + ": ") +
                            currentLine.ToString());
            }
            catch (Exception)
            {
            }
            currentLine = new StringBuilder();
        }
    }
}
