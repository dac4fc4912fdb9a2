/*
 * Provides an in-game, drop-down Python console drawn with MQuickGUI over a Mogre overlay;
 * Initialize creates it once and Instance returns it. The host forwards key, mouse wheel and
 * per-frame Update calls. F1 shows the console only once it is activated, either by the
 * constructor flag or by typing the activation code. The first showing builds the GUI, loads the
 * command history file and starts the Python engine. Entered lines go to
 * Python.ExecuteInteractive, and their echo and result are written through Log into the nested
 * LineBuilder scrollback, which Update renders into the label one page at a time. The finalizer
 * writes the command history back to its file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MQuickGUI;
using Mogre;
using IronPython.Runtime;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Scripting.Hosting;
using Seltalia.Util.Logging;
using Microsoft.Scripting.Runtime;
using IronPython.Runtime.Exceptions;
using Label = MQuickGUI.Label;
using TextBox = MQuickGUI.TextBox;
using Log = Seltalia.Util.Logging.Log;
using Math = System.Math;
using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace Seltalia.DevTools
{
	public class DevConsole
	{

		public const string DEFAULT_ACTIVATION_CODE = "con!";
		public const ushort DEFAULT_OVERLAY_ZORDER = 230;

		/// <summary>
		/// Set by the first Initialize call; null until then.
		/// </summary>
		private static DevConsole INSTANCE = null;

		private bool consoleActivated;
		private string activationCode;
		private string historyFilename;
		/// <summary>
		/// Lines shown per page in the label, and the step used by PageUp and PageDown; Initialize
		/// fixes it at 20.
		/// </summary>
		private int historyPageLineCount;
		/// <summary>
		/// Capacity handed to LineBuilder when the GUI is first prepared.
		/// </summary>
		private int historyBufferLineCount;
		ushort zorder;
		private string pythonInitCode;

		const string LOGGING_ID = "DevConsole";

		Window win;
		Label label;
		TextBox textbox;
		/// <summary>
		/// Created by PrepareDevConsole; PythonInitCode treats a non-null value as meaning the
		/// startup code has already run.
		/// </summary>
		LineBuilder output;

		LinkedList<string> commandHistory;
		/// <summary>
		/// Node whose text is in the input box; the last node is the line being edited, and Up and
		/// Down move this pointer through older entries.
		/// </summary>
		LinkedListNode<string> currentCommand;

		bool shown;
		/// <summary>
		/// Prompt returned by the previous ExecuteInteractive call, used only to prefix the next
		/// echoed command; null before the first command.
		/// </summary>
		string prompt;

		public static DevConsole Instance
		{
			get
			{
				return DevConsole.INSTANCE;
			}
		}

		public static void Initialize(string historyFilename, bool consoleActivated)
		{
			// Defaults are activation code "con!", 500 lines of scrollback and overlay z-order
			// 230.
			Initialize(historyFilename, consoleActivated, DEFAULT_ACTIVATION_CODE, 500, (ushort)DEFAULT_OVERLAY_ZORDER);
		}

		public static void Initialize(string historyFilename, bool consoleActivated, string activationCode, int historyBufferLineCount, ushort zorder)
		{
			// Only the first call creates the console; later calls are ignored, even with
			// different arguments.
			if (INSTANCE == null)
			{
				int historyPageLineCount = 20;
				INSTANCE = new DevConsole(historyFilename, consoleActivated, activationCode, historyPageLineCount, historyBufferLineCount, zorder);
			}
		}

		public string PythonInitCode
		{
			get
			{
				return this.pythonInitCode;
			}
			set
			{
				// Must be assigned before the console is first shown, because the code runs only
				// once, at the end of PrepareDevConsole.
				if (this.output != null)
				{
					throw new Exception("Python scripting engine already initialized!");
				}
				this.pythonInitCode = value;
			}
		}

		/// <summary>
		/// This constructor is used to initialize the console and must be called before you draw anything with MOGRE
		/// </summary>
		/// <param name="historyFilename">Full pathname to where the conole's command history is persisted on exit</param>
		/// <param name="activationCode">Code that must be typed in at the start of a program to activate the console</param>
		/// <param name="historyBufferLineCount">Number of lines of output to retain in the associated scollback buffer</param>
		private DevConsole(string historyFilename, bool consoleActivated, string activationCode, int historyPageLineCount, int historyBufferLineCount, ushort zorder)
		{
			this.historyFilename = historyFilename;
			this.consoleActivated = consoleActivated;
			this.activationCode = activationCode;
			this.historyPageLineCount = historyPageLineCount;
			this.historyBufferLineCount = historyBufferLineCount;
			this.zorder = zorder;
		}

		/// <summary>
		/// Completes initialisation of the console - has to be done after OverlayManager.Singleton is initialized by Mogre
		/// </summary>
		private void PrepareDevConsole()
		{
			// Returns early when the GUI is already built, or when Mogre's OverlayManager does not
			// exist yet.
			if (this.win != null)
			{
				return;
			}

			if (OverlayManager.Singleton == null)
			{
				return;
			}

			Python.Initialize();

			this.commandHistory = new LinkedList<string>();

			if (File.Exists(this.historyFilename))
			{
				try
				{

					using (StreamReader sr = new StreamReader(this.historyFilename, Encoding.UTF8))
					{
						string line;
						// Each line of the file becomes one history entry, oldest first.
						while ((line = sr.ReadLine()) != null)
						{
							commandHistory.AddLast(line);

						}
					}
				}
				catch (Exception ex)
				{
					Log.Error("Error when reading console command history '{0}': {1}", this.historyFilename, ex);
				}
			}
			// An empty entry guarantees a Last node to act as the editable line, so currentCommand
			// is never null afterwards.
			if (commandHistory.Count == 0)
			{
				commandHistory.AddLast(String.Empty);
			}
			this.currentCommand = commandHistory.Last;

			Mogre.FontPtr consoleFont = DevFont.Create(DevFont.MonospacedFontname).MogreFont;

			GUIManager.Singleton._notifyWindowDimensions(OverlayManager.Singleton.ViewportWidth, OverlayManager.Singleton.ViewportHeight);

			Sheet mainSheet = GUIManager.Singleton.createSheet("DevConsole main sheet");
			GUIManager.Singleton.setActiveSheet(mainSheet);

			win = GUIManager.Singleton.getSheet("DevConsole main sheet").createWindow("DevConsole window", new Mogre.Vector4(0, 0, 1, 0.50f), QGuiMetricsMode.QGUI_GMM_ABSOLUTE, QGuiMetricsMode.QGUI_GMM_ABSOLUTE);
			win.setZOrder(this.zorder);

			// The label fills the top 95% of the window and the input box the bottom 5%, both in
			// window-relative units.
			label = win.createLabel("DevConsole history", new Vector4(0, 0, 1, 0.95f), "qgui.multilinelabel", QGuiMetricsMode.QGUI_GMM_RELATIVE, QGuiMetricsMode.QGUI_GMM_RELATIVE);

			label.getTextWidget().setTruncateMode(Text.TruncateMode.NONE);
			label.alignText(GuiHorizontalAlignment.GHA_LEFT, GuiVerticalAlignment.GVA_TOP);
			label.setCharacterHeight(0.05f);
			label.setFont(consoleFont.Name);
			label.setTextColor(new ColourValue(0.8f, 0.8f, 0.0f));

			textbox = win.createTextBox("DevConsole input", new Vector4(0, 0.95f, 1, 0.05f), QGuiMetricsMode.QGUI_GMM_RELATIVE, QGuiMetricsMode.QGUI_GMM_RELATIVE);
			textbox.setCharacterHeight(0.9f);
			textbox.setFont(consoleFont.Name);


			textbox.setText(currentCommand.Value);

			// Stays hidden here; KeyDown shows it right after this method returns.
			win.hide();

			this.output = new LineBuilder(this.historyBufferLineCount);
			this.output.LinesRemoved += new LineBuilder.LinesRemovedHandler(this.LinesRemoved);
			// From here Log output is also routed into the scrollback at LogLevel.Trace, which is
			// how command echoes and results appear in the console.
			Log.AddOutWriter(LOGGING_ID, this.output, LogLevel.Trace);

			// The standard imports run before the optional user code, so that code can use sys,
			// clr, System, Mogre and Seltalia.Util.
			Python.Instance.Execute(STANDARD_PYTHON_STARTUP_CODE);

			// Failures in the user code are logged and do not stop the console from opening.
			if (this.pythonInitCode != null && this.pythonInitCode != String.Empty)
			{
				try
				{
					Python.Instance.Execute(this.pythonInitCode);
				}
				catch (Exception ex)
				{
					Log.Error("Eror during execution of the boilerplace python code after console startup:\r\n'{0}'\r\n{1}", this.pythonInitCode, ex);
				}
			}
		}

		public const string STANDARD_PYTHON_STARTUP_CODE =
			"import sys\r\n" +
			"import clr\r\n" +
			"clr.AddReference(\"System\")\r\n" +
			"clr.AddReference(\"mscorlib\")\r\n" +
			"import System\r\n" +
			"clr.AddReference(\"Mogre\")\r\n" +
			"import Mogre\r\n" +
			"clr.AddReference(\"Seltalia.Util\")\r\n" +
			"import Seltalia.Util\r\n" +
			"clr.AddReference(\"System.Data.Linq\")\r\n" +
			"import System.Data.Linq\r\n";

		/// <summary>
		/// Saves history only when the console is activated; the file is overwritten in UTF-8 with
		/// every entry, including the trailing edit line.
		/// </summary>
		~DevConsole()
		{
			if (this.consoleActivated)
			{
				try
				{
					// Writes when there are several entries, or when the only entry is empty.
					if (commandHistory.Count > 1 || commandHistory.First.Value.Length == 0)
					{
						using (StreamWriter sw = new StreamWriter(this.historyFilename, false, Encoding.UTF8))
						{
							foreach (string item in commandHistory)
							{
								sw.WriteLine(item);
							}
						}
					}
				}
				catch (Exception ex)
				{
					Log.Error("Error when writing console command history '{0}': {1}", this.historyFilename, ex);
				}
			}
		}

		internal int MaxLines
		{
			get
			{
				return this.output.MaxLines;
			}

			set
			{
				this.output.MaxLines = value;
			}
		}

		/// <summary>
		/// Index in the scrollback of the bottom visible line; int.MaxValue means follow the newest
		/// output.
		/// </summary>
		private int targetLine = int.MaxValue;
		/// <summary>
		/// Output.Length at the last redraw; -1 forces Update to redraw on its next call.
		/// </summary>
		private int lastShownCharacterCount;

		internal void ScrollUp(int amount)
		{
			// Clamps the start to the last line, then moves up, but never above the first full
			// page. Example: with a 20-line page and 100 lines while following the tail, Min(99,
			// MaxValue) - 20 = 79; repeated steps stop at 19.
			this.targetLine = Math.Max(this.historyPageLineCount - 1, Math.Min(this.output.Count - 1, this.targetLine) - amount);
			this.lastShownCharacterCount = -1;
		}

		internal void ScrollDown(int amount)
		{
			// Already following the tail, so there is nothing to scroll.
			if (this.targetLine == int.MaxValue)
			{
				return;
			}
			this.targetLine += amount;
			// Scrolling past the end switches back to following new output.
			if (this.targetLine >= this.output.Count)
			{
				this.targetLine = int.MaxValue;
			}
			this.lastShownCharacterCount = -1;
		}

		private void LinesRemoved(int linesRemoved)
		{
			// Keeps the view on the same text when LineBuilder drops old lines from the front;
			// following the tail needs no adjustment.
			if (this.targetLine < int.MaxValue)
			{
				this.targetLine -= Math.Max(0, linesRemoved);
			}
			this.lastShownCharacterCount = -1;
		}

		//Keyboard handlers
		private StringBuilder attemptedActivationCode = new StringBuilder();
		/// <summary>
		/// Tab-completion state: prefix is the dotted expression passed to dir(), and current is
		/// the partial name being completed; any non-Tab key clears both.
		/// </summary>
		private string prefix;
		private string current;

		public void KeyDown(KeyEventArgs e)
		{
			// F1 is the only key handled while the console is hidden; on first use it also
			// prepares the GUI.
			if (this.consoleActivated && !this.shown && e.KeyCode == Keys.F1)
			{
				this.shown = true;
				this.PrepareDevConsole();
				this.win.show();
				e.Handled = true;
				e.SuppressKeyPress = true;
				return;
			}
			if (!this.shown)
			{
				return;
			}

			// Hides the console but does not return, so the key still reaches the textbox at the
			// end.
			if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.F1)
			{
				this.win.hide();
				e.SuppressKeyPress = true;
				this.shown = false;
			}

			if (e.KeyCode == Keys.V && e.Modifiers == Keys.Control)
			{
				string s = Clipboard.GetText();
				if (s != null)
				{
					// Paste: each CR, LF or CRLF runs the text typed so far as a command without
					// touching history. A CRLF runs only once because an LF right after a CR is
					// skipped, and text after the last line break stays in the box.
					bool lastCharCR = false;
					foreach (char c in s)
					{
						if (c != '\r' && c != '\n')
						{
							textbox.KeyPress(c);
							continue;
						}
						if (lastCharCR && c == '\n')
						{
							lastCharCR = false;
							continue;
						}
						lastCharCR = c == '\r';
						this.ExecuteCurrentCommand(false);
					}
				}
				e.SuppressKeyPress = true;
			}

			// Ctrl+C copies the input and Ctrl+X also clears it in the next block; an empty input
			// clears the clipboard instead.
			if (e.KeyCode == Keys.C || e.KeyCode == Keys.X)
			{
				if (e.Modifiers == Keys.Control)
				{
					string s = textbox.getText();
					if (s.Length > 0)
					{
						Clipboard.SetText(s);
					}
					else
					{
						Clipboard.Clear();
					}
					e.SuppressKeyPress = true;
				}
			}
			if (e.KeyCode == Keys.Y || e.KeyCode == Keys.X)
			{
				if (e.Modifiers == Keys.Control)
				{
					textbox.setText("");
					// The large index puts the cursor after the last character.
					this.textbox.TextWidget.setCursorIndex(0x7fffffff);
				}
			}

			if (e.KeyData == Keys.Return)
			{
				this.ExecuteCurrentCommand(true);
			}
			if (e.KeyData == Keys.Tab)
			{
				try
				{
					if (current == null)
					{
						// Splits at the last dot: "System.Ma" gives prefix "System" and current
						// "Ma"; with no dot, dir() is called with no argument.
						string s = this.textbox.getText().Trim();

						int i = s.LastIndexOf('.');
						if (i < 0)
						{
							prefix = String.Empty;
							current = s;
						}
						else
						{
							prefix = s.Substring(0, i);
							current = s.Substring(i + 1);
						}
					}

					List<string> l = new List<string>();
					// EvaluateCached compiles each distinct prefix expression only once.
					List dir = Python.Instance.EvaluateCached<List>("dir(" + prefix + ")");
					foreach (string item in dir)
					{
						l.Add(item);
					}

					l.Sort();


					string found = null;

					// Shrinks found to the longest case-insensitive common start of all matches.
					// If that is no longer than what was typed, completion cannot advance, so
					// every match is listed and the text is kept. Example: "app" matching "append"
					// and "appendix" gives "append"; matching "append" and "apply" gives "app" and
					// lists both.
					foreach (string item in l)
					{
						if (item.StartsWith(current, System.StringComparison.CurrentCultureIgnoreCase))
						{
							if (found == null)
							{
								found = item;
								continue;
							}

							int len = 0;
							while (len < Math.Min(item.Length, found.Length))
							{
								if (0 != String.Compare(item[len].ToString(), found[len].ToString(), System.StringComparison.CurrentCultureIgnoreCase))
								{
									break;
								}
								len++;
							}

							found = found.Substring(0, len);
							if (found.Length == current.Length)
							{
								this.output.WriteLine();
								foreach (string item2 in l)
								{
									if (item2.StartsWith(current, System.StringComparison.CurrentCultureIgnoreCase))
									{
										this.output.WriteLine(item2);
									}
								}
								found = current;
								break;
							}
						}
					}
					if (found == null)
					{
						// No dir() entry starts with the typed text.
						this.output.WriteLine("\r\n<None>\r\n");
					}
					else
					{
						// Rebuilds the input from prefix and completion, so the casing comes from
						// the matched name and surrounding whitespace is gone.
						textbox.setText(prefix + (prefix.Length == 0 ? "" : ".") + found);
						this.textbox.TextWidget.setCursorIndex(0x7fffffff);
					}

					// Cleared so that the next Tab starts again from the current input.
					current = null;
				}
				catch
				{
				}
			}
			else
			{
				current = null;
				prefix = null;
			}

			// The edited text is stored back in the node before moving, so unsent edits to
			// recalled entries are kept while browsing.
			if (e.KeyData == Keys.Up && currentCommand.Previous != null)
			{
				currentCommand.Value = this.textbox.getText();
				currentCommand = currentCommand.Previous;
				textbox.setText(currentCommand.Value);
				this.textbox.TextWidget.setCursorIndex(0x7fffffff);
			}

			if (e.KeyData == Keys.Down && currentCommand.Next != null)
			{
				currentCommand.Value = this.textbox.getText();
				currentCommand = currentCommand.Next;
				textbox.setText(currentCommand.Value);
				this.textbox.TextWidget.setCursorIndex(0x7fffffff);
			}
			if (e.KeyData == Keys.Next)
			{
				this.ScrollDown(this.historyPageLineCount);
			}
			if (e.KeyData == Keys.Prior)
			{
				this.ScrollUp(this.historyPageLineCount);
			}
			// The textbox still receives every key for cursor movement and editing, including the
			// keys handled above.
			this.textbox.KeyDown(e);
			e.Handled = true;
		}

		public bool MouseWheel(MouseEventArgs e)
		{
			if (!this.shown)
			{
				return false;
			}
			// A negative delta scrolls ten lines down; the return value tells the caller that the
			// event was consumed.
			if (e.Delta < 0)
			{
				this.ScrollDown(10);
				return true;
			}
			this.ScrollUp(10);
			return true;
		}

		private void ExecuteCurrentCommand(bool doAutoindent)
		{
			string command = textbox.getText();

			// Echoes with the prompt from the previous call, so continuation lines show "... ".
			Log.Info("DevConsole: " + (prompt == null ? ">>> " : prompt) + command);
			string write;
			string autoindent;
			// Returns the prompt for the next line; autoindent holds spaces for the next
			// continuation line, or is empty once a statement is complete.
			prompt = Python.Instance.ExecuteInteractive(command, out write, out autoindent);
			if (write != String.Empty)
			{
				Log.Info("DevConsole: " + write);
			}

			// Only Enter records history. The command replaces the edit line, a recalled entry
			// moves to the end because its old node is removed, a blank last entry is dropped, and
			// the autoindent becomes the new edit line. History is capped at 1000 entries by
			// dropping the oldest.
			if (doAutoindent)
			{
				commandHistory.Last.Value = command;
				if (currentCommand.Next != null)
				{
					commandHistory.Remove(currentCommand);
				}
				if (commandHistory.Last != null && commandHistory.Last.Value.Trim().Length == 0)
				{
					commandHistory.Remove(commandHistory.Last);
				}
				commandHistory.AddLast(autoindent);
				textbox.setText(autoindent);
				currentCommand = commandHistory.Last;
				while (commandHistory.Count > 1000)
				{
					commandHistory.RemoveFirst();
				}
			}
			else
			{
				// Paste path: the box is simply emptied.
				textbox.setText("");
			}
		}

		public void KeyUp(KeyEventArgs e)
		{
			if (!this.shown)
			{
				return;
			}
			this.textbox.KeyUp(e);
			e.Handled = true;
		}

		public void KeyPress(KeyPressEventArgs e)
		{
			if (!this.consoleActivated)
			{
				// Typed characters are lowered before matching, and a wrong character discards
				// everything typed, itself included; with "con!", typing "ccon!" therefore does
				// not activate. Activation only enables F1 and does not show the console.
				this.attemptedActivationCode.Append(char.ToLower(e.KeyChar));
				if (!this.activationCode.StartsWith(this.attemptedActivationCode.ToString()))
				{
					this.attemptedActivationCode.Length = 0;
				}
				else if (this.activationCode.Length == this.attemptedActivationCode.Length)
				{
					this.consoleActivated = true;
				}
			}

			if (!this.shown)
			{
				return;
			}
			char c = e.KeyChar;
			// Null characters are not forwarded to the textbox.
			if (c != '\0')
			{
				this.textbox.KeyPress(c);
			}
			e.Handled = true;
		}

		/// <summary>
		/// Should be called regularly to update the console's displayed value including any output written since the last update
		/// </summary>
		/// <param name="elapsedTime">Time since last update</param>
		public void Update(long elapsedTime)
		{
			// There is nothing to draw before the console has been prepared.
			if (this.output == null)
			{
				return;
			}
			// Redraws only when new characters were written or a scroll forced it with -1; GUI
			// time is also injected only on a redraw.
			if (this.lastShownCharacterCount == this.output.Length)
			{
				return;
			}
			this.lastShownCharacterCount = this.output.Length;
			// targetLine is the bottom line of the page; LineBuilder clamps it to the available
			// lines.
			this.label.setText(this.output.ToString(this.targetLine, this.historyPageLineCount));
			GUIManager.Singleton.injectTime(elapsedTime / 1000f);
		}

		/// <summary>
		/// TextWriter that splits written text into a bounded list of complete lines plus the
		/// unfinished current line, and raises LinesRemoved with the number of old lines it
		/// dropped.
		/// </summary>
		internal class LineBuilder : TextWriter
		{
			private LinesRemovedHandler linesRemoved;

			//C# events
			public event LinesRemovedHandler LinesRemoved
			{
				add
				{
					linesRemoved += value;
				}

				remove
				{
					linesRemoved -= value;
				}
			}

			private LinkedList<string> lines;
			private StringBuilder currentLine;
			/// <summary>
			/// Count of non-newline characters ever written; it never decreases, so Update uses it
			/// as a change counter.
			/// </summary>
			private int charCount;
			private int maxLines;
			/// <summary>
			/// Set after a CR so that a following LF is swallowed and a CRLF ends only one line.
			/// </summary>
			private bool carriageReturnWritten;

			public LineBuilder(int maxLines)
			{
				this.lines = new LinkedList<string>();
				this.currentLine = new StringBuilder();
				// At least one line.
				this.maxLines = Math.Max(maxLines, 1);
			}

			public override Encoding Encoding
			{
				get
				{
					return Encoding.Default;
				}
			}

			internal bool DanglingLine
			{
				get
				{
					return this.currentLine.Length > 0;
				}
			}

			/// <summary>
			/// Close discards the stored lines.
			/// </summary>
			public override void Close()
			{
				this.lines = null;
			}

			public override void Write(char value)
			{
				if (value == '\r' || value == '\n')
				{
					if (this.carriageReturnWritten && value == '\n')
					{
						this.carriageReturnWritten = false;
						return;
					}
					this.carriageReturnWritten = value == '\r';
					this.lines.AddLast(this.currentLine.ToString());
					int linesRemoved = 0;
					// Trims after each completed line until fewer than maxLines - 1 lines are
					// stored; with 500 that leaves at most 498 complete lines.
					while (this.lines.Count >= this.maxLines - 1)
					{
						this.lines.RemoveFirst();
						linesRemoved++;
					}
					if (linesRemoved > 0 && this.linesRemoved != null)
					{
						this.linesRemoved(linesRemoved);
					}
					this.currentLine = new StringBuilder();
					return;
				}
				this.currentLine.Append(value);
				this.charCount++;
			}

			internal int Count
			{
				get
				{
					// The unfinished line counts as a line when it is non-empty.
					return this.lines.Count + (this.currentLine.Length == 0 ? 0 : 1);
				}
			}

			internal int Length
			{
				get
				{
					return this.charCount;
				}
			}

			internal string ToString(int endLineIndex, int count)
			{
				int dangling = (this.currentLine.Length == 0 ? 0 : 1);
				int availableLines = this.lines.Count + dangling;
				if (availableLines == 0 || count <= 0)
				{
					return string.Empty;
				}

				if (endLineIndex >= availableLines)
				{
					endLineIndex = availableLines - 1;
				}
				if (endLineIndex < 0)
				{
					endLineIndex = 0;
				}

				int off = Math.Max(0, endLineIndex - count + 1);

				bool usingCurrentLine = false;
				if (dangling > 0 && Math.Max(endLineIndex, off + count - 1) >= availableLines - 1)
				{
					usingCurrentLine = true;
					endLineIndex--;
					count--;
				}

				LinkedListNode<string> startNode;
				// Walks from whichever end of the list is nearer to off.
				if (this.lines.Count / 2 < off)
				{
					//Optimise for likely to be closer to end of list
					startNode = this.lines.Last;
					for (int i = this.lines.Count - 1; i > off; i--)
					{
						startNode = startNode.Previous;
					}
				}
				else
				{
					//Optimise for likely to be closer to start of list
					startNode = this.lines.First;
					for (int i = 0; i < off; i++)
					{
						startNode = startNode.Next;
					}
				}

				// Precomputes the exact length for the StringBuilder capacity.
				int l = 0;
				int cnt = count;
				for (LinkedListNode<string> n = startNode; cnt > 0 && n != null; cnt--, n = n.Next)
				{
					l += n.Value.Length;
				}
				l += (count - 1) * Environment.NewLine.Length;
				if (usingCurrentLine)
				{
					l += Environment.NewLine.Length + this.currentLine.Length;
				}
				StringBuilder sb = new StringBuilder(l);
				cnt = count;
				for (LinkedListNode<string> n = startNode; cnt > 0 && n != null; cnt--, n = n.Next)
				{
					sb.Append(n.Value);
					// No separator follows the last stored line; the current line adds its own.
					if (cnt > 1)
					{
						sb.Append(Environment.NewLine);
					}
				}
				if (usingCurrentLine)
				{
					sb.Append(Environment.NewLine).Append(this.currentLine);
				}

				return sb.ToString();
			}

			internal int MaxLines
			{
				get
				{
					return this.maxLines;
				}

				// A smaller value takes effect at the next completed line, not immediately.
				set
				{
					this.maxLines = value;
				}
			}
			public delegate void LinesRemovedHandler(int linesRemoved);
		}
	}
}
