/*
 * An in-game Python console drawn with MQuickGUI on a Mogre overlay. The single DevConsole made by
 * Initialize stays dormant until the activation code is typed, and after that F1 opens and closes
 * it. The host must forward keyboard and wheel events into KeyDown, KeyUp, KeyPress and
 * MouseWheel. Entered lines go to Python.ExecuteInteractive, and the echo and the results are
 * logged. The console shows them through a LineBuilder registered as a log writer, and a
 * FrameStarted handler redraws the history label from it when its character count changes or a
 * scroll forces a redraw. The GUI, engine and history are built lazily on the first F1, so
 * PythonInitCode must be set before then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Microsoft.Scripting.Hosting;
using Microsoft.Scripting;
using MQuickGUI;
using Mogre;

using Seltalia.Util.LogSystem;
using WF = System.Windows.Forms;
using IronPython.Runtime;
using Seltalia.Util;
using Math = System.Math;

namespace Seltalia.DevTools
{
    public class DevConsole
    {
        public const string DEFAULT_ACTIVATION_CODE = "con!";
        public const UInt16 DEFAULT_OVERLAY_ZORDER = 230;
        const string LOGGING_ID = "DevConsole";
        /// <summary>
        /// Run once through Python.Execute right after the engine is created in PrepareDevConsole
        /// and before PythonInitCode, so the .NET, Mogre and project assemblies are referenced and
        /// imported into the shared scope for every console command.
        /// </summary>
        public const string STANDARD_PYTHON_STARTUP_CODE = @"import sys
import clr
clr.AddReference(""System"")
clr.AddReference(""mscorlib"")
import System
clr.AddReference(""Mogre"")
import Mogre
clr.AddReference(""SeltaliaUtil"")
import Seltalia.Util
clr.AddReference(""SeltaliaDevTools"")
from Seltalia.DevTools import *
clr.AddReference(""System.Data.Linq"")
import System.Data.Linq
";

        /// <summary>
        /// TextWriter that splits written characters into a bounded list of completed lines plus
        /// one unfinished (dangling) line held in currentLine; the history label is rendered from
        /// it through ToString(endLineIndex, count).
        /// </summary>
        internal class LineBuilder : TextWriter
        {
            /// <summary>
            /// Raised with the number of lines dropped from the front, so the owner can shift any
            /// line index it keeps.
            /// </summary>
            public delegate void LinesRemovedHandler(int linesRemoved);
            public event LinesRemovedHandler LinesRemoved;

            private LinkedList<string> lines;
            private StringBuilder currentLine;
            /// <summary>
            /// Counts only non-newline characters ever appended and never decreases, so
            /// DevConsole.Update can use it as a change marker.
            /// </summary>
            private int charCount;
            private int maxLines;
            /// <summary>
            /// Set after '\r' so that an immediately following '\n' is swallowed and "\r\n" ends
            /// just one line.
            /// </summary>
            private bool carriageReturnWritten;

            public LineBuilder(int maxLines)
            {
                lines = new LinkedList<string>();
                this.currentLine = new StringBuilder();
                this.maxLines = Math.Max(maxLines, 1);
            }

            public override Encoding Encoding
            {
                get { return Encoding.Default; }
            }

            internal bool DanglingLine
            {
                get { return currentLine.Length > 0; }
            }

            /// <summary>
            /// Drops the line list; later writes or queries would dereference null, so the writer
            /// must not be used after closing.
            /// </summary>
            public override void Close()
            {
                this.lines = null;
            }

            /// <summary>
            /// The base TextWriter Write overloads end up in this one, so this is where line breaks
            /// are detected.
            /// </summary>
            public override void Write(char value)
            {
                if (value == '\r' || value == '\n')
                {
                    if (carriageReturnWritten && value == '\n')
                    {
                        carriageReturnWritten = false;
                        return;
                    }

                    // A lone '\n', a lone '\r' and the pair "\r\n" each close exactly one line,
                    // while "\n\r" closes two.
                    carriageReturnWritten = value == '\r';
                    lines.AddLast(currentLine.ToString());
                    int linesRemoved = 0;

                    // Trims after adding, leaving at most maxLines - 2 completed lines: with
                    // maxLines 500, reaching 499 lines removes the oldest, back to 498, so with
                    // the dangling line the buffer stays under maxLines.
                    while (lines.Count >= maxLines - 1)
                    {
                        lines.RemoveFirst();
                        linesRemoved++;
                    }

                    if (linesRemoved > 0 && LinesRemoved != null)
                        LinesRemoved(linesRemoved);


                    currentLine = new StringBuilder();
                    return;
                }

                currentLine.Append(value);
                charCount++;
            }

            internal int Count
            {
                // Counts the unfinished line when it has characters, so indexes 0..Count-1 cover
                // every line ToString can return.
                get { return lines.Count + (currentLine.Length > 0 ? 1 : 0); }
            }

            internal int Length
            {
                get { return charCount; }
            }

            /// <summary>
            /// Returns up to count lines ending at endLineIndex, joined with Environment.NewLine,
            /// where the last index is the dangling line if there is one; out-of-range ends are
            /// clamped, and an empty buffer or count &lt;= 0 gives an empty string.
            /// </summary>
            internal string ToString(int endLineIndex, int count)
            {
                int danglingLine = currentLine.Length > 0 ? 1 : 0;
                int totalLineCount = lines.Count + danglingLine;
                if (totalLineCount == 0 || count <= 0)
                    return String.Empty;

                if (endLineIndex >= totalLineCount)
                    endLineIndex = totalLineCount - 1;
                if (endLineIndex < 0)
                    endLineIndex = 0;

                // For example, endLineIndex 30 and count 20 give firstLineIndex 11.
                int firstLineIndex = Math.Max(0, endLineIndex - count + 1);

                bool includesDanglingLine = false;

                // The dangling line lives outside the list, so when the window reaches it the list
                // part shrinks by one and the line is appended at the end; e.g. 3 completed lines
                // plus a dangling one with end clamped to 3 and count 20 give first 0, 0+19 >= 3,
                // so end becomes 2 and count 19.
                if (danglingLine > 0 && Math.Max(endLineIndex, firstLineIndex + count - 1) >= totalLineCount - 1)
                {
                    includesDanglingLine = true;
                    endLineIndex--;
                    count--;
                }

                LinkedListNode<string> node;
                // Starts the walk from the nearer end of the list: with 10 lines and
                // firstLineIndex 7, 10/2 = 5 < 7, so it starts at the last node (index 9) and
                // steps back twice.
                if (lines.Count / 2 < firstLineIndex)
                {
                    node = lines.Last;
                    for (int i = lines.Count - 1; i > firstLineIndex; i--)
                    {
                        node = node.Previous;
                    }
                }
                else
                {
                    node = lines.First;
                    for (int i = 0; i < firstLineIndex; i++)
                    {
                        node = node.Next;
                    }
                }

                // This first pass only sizes the StringBuilder; the walker stops at the list end
                // even when count asks for more lines.
                int total = 0;
                LinkedListNode<string> walker = node;
                for (int i = count; i > 0 && walker != null; i--)
                {
                    total += walker.Value.Length;
                    walker = walker.Next;
                }

                total += (count - 1) * Environment.NewLine.Length;

                if (includesDanglingLine)
                    total += Environment.NewLine.Length + currentLine.Length;

                StringBuilder result = new StringBuilder(total);

                // The second pass appends from the same start node and ends early when fewer lines
                // remain than count.
                for (int i = count, t = 0; i > 0 && node != null; i--, t++)
                {
                    result.Append(node.Value);
                    if (i > 1)
                        result.Append(Environment.NewLine);
                    node = node.Next;
                }

                if (includesDanglingLine)
                    result.Append(Environment.NewLine).Append(currentLine);

                return result.ToString();
            }

            internal int MaxLines
            {
                get { return maxLines; }
                // A new value only affects trimming at the next line break; lines already above
                // the limit stay until then.
                set { maxLines = value; }
            }
        }
        /// <summary>
        /// The single console; it stays null until Initialize, so callers of Instance must check
        /// for null.
        /// </summary>
        private static DevConsole INSTANCE;

        public static DevConsole Instance
        {
            get { return INSTANCE; }
        }

        public static void Initialize(string historyFilename, bool consoleActivated)
        {
            Initialize(historyFilename, consoleActivated, DEFAULT_ACTIVATION_CODE, 500, DEFAULT_OVERLAY_ZORDER);
        }

        public static void Initialize(string historyFilename, bool consoleActivated, string activationCode, int historyBufferLineCount, UInt16 zorder)
        {
            // Only the first call has an effect, and later arguments are ignored; the visible page
            // is fixed at 20 lines.
            if (INSTANCE == null)
                INSTANCE = new DevConsole(historyFilename, consoleActivated, activationCode, 20, historyBufferLineCount, zorder);
        }

        private string activationCode;
        /// <summary>
        /// Activation keys typed so far while the console is not activated.
        /// </summary>
        private StringBuilder attemptedActivationCode = new StringBuilder();

        private string historyFilename;
        /// <summary>
        /// Lines shown in the label at once, and also the PageUp/PageDown scroll step.
        /// </summary>
        private int historyPageLineCount;
        private int historyBufferLineCount;
        private UInt16 zorder;

        /// <summary>
        /// Must be true for F1 to open the console and for SaveHistory to write; it is set either
        /// by Initialize or by typing the activation code.
        /// </summary>
        public bool ConsoleActivated { get; set; }

        public string PythonInitCode
        {
            get { return pythonInitCode; }
            set
            {
                // output is only assigned in PrepareDevConsole, which runs pythonInitCode once, so
                // a value set afterwards could never run.
                if (output != null)
                    throw new InvalidOperationException("Python scripting engine already initialized!");
                pythonInitCode = value;
            }
        }

        private string pythonInitCode;
        private Window win;
        private Label label;
        private TextBox textbox;
        private LineBuilder output;
        /// <summary>
        /// Recalled commands, oldest first; the last node serves as the editable slot for the line
        /// being typed.
        /// </summary>
        private LinkedList<string> commandHistory;
        /// <summary>
        /// Node whose text is in the textbox; Up and Down move it and write the edited text back
        /// into the node they leave.
        /// </summary>
        private LinkedListNode<string> currentCommand;
        private bool shown;
        /// <summary>
        /// Prompt returned by the last ExecuteInteractive call; it is null before the first
        /// command, when Python.PROMPT is used instead.
        /// </summary>
        private string prompt;
        /// <summary>
        /// Tab-completion state: the text before the last dot and the fragment after it; any key
        /// other than Tab clears both.
        /// </summary>
        private string prefix;
        private string current;
        /// <summary>
        /// Output length last drawn by Update; -1 forces a redraw on the next frame because Length
        /// is never negative.
        /// </summary>
        private int lastShownCharacterCount;
        private DevConsole(string historyFilename, bool consoleActivated, string activationCode, int historyPageLineCount, int historyBufferLineCount, UInt16 zorder)
        {
            this.historyFilename = historyFilename;
            this.ConsoleActivated = consoleActivated;
            this.activationCode = activationCode;
            this.historyPageLineCount = historyPageLineCount;
            this.historyBufferLineCount = historyBufferLineCount;
            this.zorder = zorder;
        }

        private void PrepareDevConsole()
        {
            if (win != null)
                return;

            // With no OverlayManager yet nothing is built, and because win stays null the next F1
            // tries again.
            if (Mogre.OverlayManager.Singleton == null)
                return;

            Python.Initialize();

            commandHistory = new LinkedList<string>();

            // A missing file starts an empty history; a read error is logged, and the lines read
            // before it are kept.
            if (File.Exists(historyFilename))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(historyFilename, Encoding.UTF8))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            commandHistory.AddLast(line);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.Error("Error when reading console command history '{0}': {1}", historyFilename, e);
                }
            }

            // Guarantees a last node to act as the editing slot, which KeyDown and
            // ExecuteCurrentCommand dereference.
            if (commandHistory.Count == 0)
                commandHistory.AddLast(String.Empty);
            currentCommand = commandHistory.Last;

            String font = DevFont.CreateByFile(DevFont.MonospacedFontFilename).Name;

            // Gives the GUI manager the viewport size before any sheet or window is created.
            MQuickGUI.GUIManager.Singleton._notifyWindowDimensions(Mogre.OverlayManager.Singleton.ViewportWidth, Mogre.OverlayManager.Singleton.ViewportHeight);

            Sheet sheet = GUIManager.Singleton.createSheet("DevConsole main sheet");

            GUIManager.Singleton.setActiveSheet(sheet);

            win = GUIManager.Singleton.getSheet("DevConsole main sheet").createWindow("DevConsole window", new Vector4(0f, 0f, 1f, 0.5f), QGuiMetricsMode.QGUI_GMM_ABSOLUTE, QGuiMetricsMode.QGUI_GMM_ABSOLUTE);
            win.setZOrder(zorder);

            // The window is split into the history label (top 95%) and the input textbox (bottom
            // 5%), both in units relative to the window.
            label = win.createLabel("DevConsole history", new Vector4(0f, 0f, 1f, 0.95f), "qgui.multilinelabel", QGuiMetricsMode.QGUI_GMM_RELATIVE, QGuiMetricsMode.QGUI_GMM_RELATIVE);
            label.getTextWidget().setTruncateMode(MQuickGUI.Text.TruncateMode.NONE);

            label.alignText(GuiHorizontalAlignment.GHA_LEFT, GuiVerticalAlignment.GVA_TOP);
            label.setCharacterHeight(0.05f);
            label.setFont(font);
            label.setTextColor(new ColourValue(0.8f, 0.8f, 0f));

            textbox = win.createTextBox("DevConsole input", new Vector4(0f, 0.95f, 1f, 0.05f), QGuiMetricsMode.QGUI_GMM_RELATIVE, QGuiMetricsMode.QGUI_GMM_RELATIVE);
            textbox.setCharacterHeight(0.9f);
            textbox.setFont(font);
            textbox.setText(currentCommand.Value);

            win.hide();

            // Attached before the Python startup code runs, so errors that Execute logs from it
            // show up in the console.
            output = new LineBuilder(historyBufferLineCount);
            output.LinesRemoved += LinesRemoved;
            
            Logging.AddOutWriter(LOGGING_ID, output, LogLevel.NOTICE_LEVEL);

            Python.Instance.Execute(STANDARD_PYTHON_STARTUP_CODE);
            if (pythonInitCode != null && pythonInitCode != string.Empty)
            {
                try
                {
                    Python.Instance.Execute(pythonInitCode);
                }
                catch (Exception e)
                {
                    Logging.Error("Eror during execution of the boilerplace python code after console startup:\r\n'{0}'\r\n{1}", pythonInitCode, e);
                }
            }

            // Subscribed last because Update reads label and output, which exist only from here
            // on.
            Root.Singleton.FrameStarted += Update;
        }

        /// <summary>
        /// History is saved when the application closes, one entry per line, replacing the whole
        /// file.
        /// </summary>
        public void SaveHistory()
        {
            if (!ConsoleActivated || commandHistory == null)
                return;

            try
            {
                // Writes when there is more than one entry or the only entry is empty; the
                // trailing editing slot is written as well.
                if (commandHistory.Count > 1 || commandHistory.First.Value.Length == 0)
                {
                    using (StreamWriter writer = new StreamWriter(historyFilename, false, Encoding.UTF8))
                    {
                        foreach (var cmd in commandHistory)
                        {
                            writer.WriteLine(cmd);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logging.Error("Error when writing console command history '{0}': {1}", historyFilename, e);
            }
        }

        /// <summary>
        /// Forwards to the LineBuilder and works only after PrepareDevConsole has created output.
        /// </summary>
        internal int MaxLines
        {
            get { return output.MaxLines; }
            set { output.MaxLines = value; }
        }

        /// <summary>
        /// Index of the last line shown; int.MaxValue means follow the newest output, which
        /// ToString clamps to the final line.
        /// </summary>
        private int targetLine = int.MaxValue;

        internal void ScrollUp(int amount)
        {
            targetLine = Math.Max(historyPageLineCount - 1, Math.Min(output.Count - 1, targetLine) - amount);
            lastShownCharacterCount = -1;
        }

        internal void ScrollDown(int amount)
        {
            if (targetLine == int.MaxValue)
                return;
            targetLine += amount;
            // Moving past the last line switches back to following new output.
            if (targetLine >= output.Count)
                targetLine = int.MaxValue;
            lastShownCharacterCount = -1;
        }

        private void LinesRemoved(int linesRemoved)
        {
            // Removing lines from the front shifts every index down, so targetLine moves by the
            // same amount to keep the same text in view.
            if (targetLine < int.MaxValue)
                targetLine -= Math.Max(0, linesRemoved);
            lastShownCharacterCount = -1;
        }

        /// <summary>
        /// The checks below are not exclusive, so one key can trigger several of them; at the end
        /// every key also goes to the textbox and is marked handled.
        /// </summary>
        public void KeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // While hidden, only F1 is consumed (it opens the console); other keys are left for
            // the application.
            if (ConsoleActivated && !shown)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.F1)
                {
                    shown = true;
                    PrepareDevConsole();
                    win.show();
                    textbox.mTextWidget.mTextCursor.show();
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
                return;
            }

            if (!shown)
                return;

            // Closing does not stop processing: the key still reaches textbox.KeyDown below and is
            // marked handled.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape || e.KeyCode == WF.Keys.F1)
            {
                win.hide();
                textbox.mTextWidget.mTextCursor.hide();
                e.SuppressKeyPress = true;
                shown = false;
            }

            // Pasted text is typed character by character; each line break, with "\r\n" counting
            // once, executes the line built so far without history or auto-indent, and text after
            // the last break stays in the textbox.
            if (e.KeyCode == System.Windows.Forms.Keys.V && e.Modifiers == WF.Keys.Control)
            {
                string data = System.Windows.Forms.Clipboard.GetText();
                if (data != null)
                {
                    bool returnEncountered = false;
                    foreach (var c in data)
                    {
                        if (c != '\r' && c != '\n')
                        {
                            textbox.KeyPress(c);
                            continue;
                        }

                        if (returnEncountered && c == '\n')
                        {
                            returnEncountered = false;
                            continue;
                        }

                        returnEncountered = c == '\r';

                        ExecuteCurrentCommand(false);
                    }
                }
                e.SuppressKeyPress = true;
            }

            // Ctrl+C and Ctrl+X copy the whole input, or clear the clipboard when the input is
            // empty.
            if (e.KeyCode == System.Windows.Forms.Keys.C || e.KeyCode == WF.Keys.X)
            {
                if (e.Modifiers == WF.Keys.Control)
                {
                    string data = textbox.getText();
                    if (data.Length > 0)
                        System.Windows.Forms.Clipboard.SetText(data);
                    else
                        System.Windows.Forms.Clipboard.Clear();
                    e.SuppressKeyPress = true;
                }
            }

            // Ctrl+Y and Ctrl+X clear the input, so together with the copy above Ctrl+X acts as
            // cut.
            if (e.KeyCode == System.Windows.Forms.Keys.Y || e.KeyCode == WF.Keys.X)
            {
                if (e.Modifiers == WF.Keys.Control)
                {
                    textbox.setText("");
                    textbox.TextWidget.setCursorIndex(Int32.MaxValue);
                }
            }

            // KeyData includes modifiers, so Enter together with a modifier key does not execute.
            if (e.KeyData == System.Windows.Forms.Keys.Return)
            {
                ExecuteCurrentCommand(true);
            }

            // Tab completes the name after the last dot from dir(prefix) evaluated in the shared
            // Python scope; with no dot, dir() lists the scope's own names.
            if (e.KeyData == System.Windows.Forms.Keys.Tab)
            {
                try
                {
                    if (current == null)
                    {
                        string text = textbox.getText().Trim();
                        int lastDot = text.LastIndexOf('.');
                        if (lastDot < 0)
                        {
                            prefix = String.Empty;
                            current = text;
                        }
                        else
                        {
                            prefix = text.Substring(0, lastDot);
                            current = text.Substring(lastDot + 1);
                        }
                    }
                    List<string> variables = new List<string>();

                    // One compiled expression is cached per distinct prefix; a failed evaluation
                    // yields null, and the foreach then throws into the empty catch below.
                    var result = Python.Instance.EvaluateCached<IronPython.Runtime.PythonList>("dir(" + prefix + ")");

                    foreach (string func in result)
                    {
                        variables.Add(func);
                    }

                    variables.Sort();

                    string match = null;

                    // Narrows match to the common prefix of all candidates starting with current,
                    // ignoring case; e.g. "ge" with getA and getB gives "getA" and then "get",
                    // which is longer than "ge" and becomes the completion.
                    foreach (string func in variables)
                    {
                        if (func.StartsWith(current, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (match == null)
                            {
                                match = func;
                                continue;
                            }
                            int k = 0;
                            for (; k < Math.Min(func.Length, match.Length); k++)
                            {
                                char c1 = func[k];
                                if (String.Compare(c1.ToString(), match[k].ToString(), StringComparison.InvariantCultureIgnoreCase) != 0)
                                {
                                    break;
                                }
                            }
                            match = match.Substring(0, k);
                            // When the common prefix adds nothing to the typed fragment (e.g.
                            // "get" with getA and getB), every candidate is printed instead and
                            // the fragment stays as typed.
                            if (match.Length == current.Length)
                            {
                                output.WriteLine();
                                foreach (string func2 in variables)
                                {
                                    if (func2.StartsWith(current, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        output.WriteLine(func2);
                                    }
                                }

                                match = current;
                                break;
                            }
                        }
                    }

                    // No candidate prints <None>; otherwise the input becomes prefix, a dot when
                    // needed, and the match in the casing of the first sorted candidate.
                    if (match == null)
                        output.WriteLine("\r\n<None>\r\n");
                    else
                    {
                        textbox.setText(prefix + (prefix.Length == 0 ? "" : ".") + match);
                        textbox.TextWidget.setCursorIndex(Int32.MaxValue);
                    }
                    current = null;
                }
                catch
                {
                }
            }
            else
            {
                // Any other key ends the completion session, so the next Tab reads the input
                // again.
                current = null;
                prefix = null;
            }

            // The textbox text is stored in the node being left, so edits to a recalled entry
            // survive navigation and are saved with the history.
            if (e.KeyData == WF.Keys.Up && currentCommand.Previous != null)
            {
                currentCommand.Value = textbox.getText();
                currentCommand = currentCommand.Previous;
                textbox.setText(currentCommand.Value);
                textbox.TextWidget.setCursorIndex(Int32.MaxValue);
            }
            if (e.KeyData == WF.Keys.Down && currentCommand.Next != null)
            {
                currentCommand.Value = textbox.getText();
                currentCommand = currentCommand.Next;
                textbox.setText(currentCommand.Value);
                textbox.TextWidget.setCursorIndex(Int32.MaxValue);
            }
            
            // Next and Prior are PageDown and PageUp.
            if (e.KeyData == WF.Keys.Next)
            {
                ScrollDown(historyPageLineCount);
            }
            if (e.KeyData == WF.Keys.Prior)
            {
                ScrollUp(historyPageLineCount);
            }

            textbox.KeyDown(e);

            e.Handled = true;
        }

        /// <summary>
        /// Returns false while hidden so the caller can use the wheel; otherwise scrolls 10 lines,
        /// downward for a negative Delta.
        /// </summary>
        public bool MouseWheel(WF.MouseEventArgs e)
        {
            if (!shown)
                return false;

            if (e.Delta < 0)
            {
                ScrollDown(10);
            }
            else
            {
                ScrollUp(10);
            }
            return true;
        }

        /// <summary>
        /// Echoes the line with the current prompt, runs it and logs any result text; doAutoindent
        /// (Enter) also records the line and pre-fills the next indent, while paste only clears the
        /// input.
        /// </summary>
        private void ExecuteCurrentCommand(bool doAutoindent)
        {
            string line = textbox.getText();

            Logging.Info("DevConsole: " + (this.prompt ?? Python.PROMPT) + line);
            string write;
            string autoindent;
            // The returned prompt is kept so the next echo shows the continuation prompt inside an
            // unfinished block.
            this.prompt = Python.Instance.ExecuteInteractive(line, out write, out autoindent);

            if (write != string.Empty)
                Logging.Info("DevConsole: " + write);

            if (doAutoindent)
            {
                // The slot takes the executed text, and a recalled older entry is removed, moving
                // that command to the end; e.g. [a, b, ""], Up to b, Enter: slot becomes "b", the
                // old b is removed giving [a, b], and a new slot is appended, giving [a, b, ""].
                commandHistory.Last.Value = line;
                if (currentCommand.Next != null)
                    commandHistory.Remove(currentCommand);

                // Blank commands are not kept, so such a slot is dropped before the fresh one
                // holding the auto-indent is added.
                if (commandHistory.Last != null && commandHistory.Last.Value.Trim().Length == 0)
                    commandHistory.Remove(commandHistory.Last);

                commandHistory.AddLast(autoindent);
                textbox.setText(autoindent);
                currentCommand = commandHistory.Last;

                while (commandHistory.Count > 1000)
                    commandHistory.RemoveFirst();
            }
            else
            {
                // The interpreter keeps the indent it computed, but the textbox is left empty.
                textbox.setText("");
            }
        }

        public void KeyUp(System.Windows.Forms.KeyEventArgs e)
        {
            if (!shown)
                return;

            textbox.KeyUp(e);
            e.Handled = true;
        }

        public void KeyPress(WF.KeyPressEventArgs e)
        {
            if (!ConsoleActivated)
            {
                // Each typed character is lowercased and added to the attempt; a character that
                // breaks the prefix clears the whole attempt, itself included, and completing the
                // code sets ConsoleActivated.
                attemptedActivationCode.Append(char.ToLower(e.KeyChar));
                if (!activationCode.StartsWith(attemptedActivationCode.ToString()))
                    attemptedActivationCode.Length = 0;
                else if (activationCode.Length == attemptedActivationCode.Length)
                    ConsoleActivated = true;
            }

            if (!shown)
                return;

            char c = e.KeyChar;
            if (c != 0)
                textbox.KeyPress(c);

            e.Handled = true;
        }

        /// <summary>
        /// Frame-start handler that redraws only when output grew or a scroll or trim reset
        /// lastShownCharacterCount; returning true on both paths keeps Ogre's frame loop running.
        /// </summary>
        private bool Update(FrameEvent evt)
        {
            if (lastShownCharacterCount == output.Length)
                return true;

            lastShownCharacterCount = output.Length;

            label.setText(output.ToString(targetLine, historyPageLineCount));

            MQuickGUI.GUIManager.Singleton.injectTime(evt.timeSinceLastFrame);

            return true;
        }
    }
}
