using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Runtime;
using IronPython.Runtime;
using IronPython.Runtime.Types;
using Microsoft.Scripting;
using Seltalia.Util;
using Microsoft.Scripting.Utils;
using Seltalia.Util.Logging;
using Seltalia.Util.IO;
using System.IO;

namespace Seltalia.DevTools
{
	/// <summary>
	/// This is a reusable singleton class that can be used to load and run scripts within a single IronPython Engine
	/// The class requires the use of IronPython.dll and Microsoft.Scripting.dll
	/// It also requires that the current EXE / DLL contains a reference to Microsoft.Scripting.dll
	/// </summary>
	public partial class Python: IDisposable
	{

		public const string PROMPT = ">>> ";

		public const string PROMPT_CONTINUE = "... ";

		//Singleton instance
		private static Python INSTANCE = null;

		//Required references and objects
		public ScriptEngine python;
		private CodeContext codeContext;
		public ScriptScope scope;

		private int autoIndentSize;

		public static CodeContext CODE_CONTEXT
		{
			get
			{
				return Python.INSTANCE.codeContext;
			}
		}

		internal static Python Instance
		{
			get
			{
				return Python.INSTANCE;
			}
		}

		private Dictionary<string, KeyValuePair<CompiledCode, DateTime>> compiledFiles = new Dictionary<string, KeyValuePair<CompiledCode, DateTime>>();

		private Dictionary<string, CompiledCode> cachedCodeDic = new Dictionary<string, CompiledCode>();

		/// <summary>
		/// Creates the scripting engine and sets its search path to the current directory
		/// </summary>
		private Python()
		{
			Dictionary<string, object> options = new Dictionary<string, object>();
			options["ExceptionDetail"] = true;
			options["InterpretedMode"] = true;
			this.python = IronPython.Hosting.Python.CreateEngine(options);
			// Imports resolve against the working directory at engine creation.
			this.python.SetSearchPaths(new string[] { Environment.CurrentDirectory });
			this.scope = this.python.CreateScope();
			this.codeContext = this.python.GetCodeContext(this.scope);
			// Script stdout and stderr both go to the log writer named "Python".
			LogWriter logger = new LogWriter("Python");
			Stream stream = new TextStream(logger);
			this.python.Runtime.IO.SetOutput(stream, logger);
			this.python.Runtime.IO.SetErrorOutput(stream, logger);

		}

		internal static void Initialize()
		{
			if (INSTANCE == null)
			{
				Python.INSTANCE = new Python();
			}
		}

		public void Dispose()
		{
			this.python = null;
		}

		/// <summary>
		/// Loads and caches a compiled script, recompiling it when the file has changed
		/// </summary>
		/// <param name="filename">The name of the file to load</param>
		private CompiledCode GetCachedCompiledFile(string filename)
		{
			if (!File.Exists(filename))
			{
				Log.Error("File not found: '{0}'", filename);
				throw new FileNotFoundException("File not found", filename);
			}

			DateTime writeTime = File.GetLastWriteTimeUtc(filename);
			KeyValuePair<CompiledCode, DateTime> cachedCompiled;
			// Keyed by file name and last write time; a changed timestamp recompiles and replaces
			// the entry.
			if (this.compiledFiles.TryGetValue(filename, out cachedCompiled) && cachedCompiled.Value == writeTime)
			{
				return cachedCompiled.Key;
			}

			CompiledCode compiledCode = this.python.CreateScriptSourceFromFile(filename, Encoding.UTF8).Compile();
			this.compiledFiles[filename] = new KeyValuePair<CompiledCode, DateTime>(compiledCode, writeTime);
			return compiledCode;
		}

		/// <summary>
		/// Loads and executes a script
		/// </summary>
		/// <param name="filename">The name of the file to load</param>
		internal void Load(string filename)
		{
			this.python.Setup.InterpretedMode = false; //To allow using import statements
			try
			{
				CompiledCode file = this.GetCachedCompiledFile(filename);
				file.Execute(this.scope);
			}
			catch (SyntaxErrorException se)
			{
				Log.Error("Syntax Error in '{0}', Line {1}:{2} - '{3}'\r\n{4}", filename, se.Line, se.Column, se.Message, se.RawSpan);
				throw se;
			}
			catch (ArgumentNullException ane)
			{
				Log.Error("File not found: '{0}': {1}", filename, ane);
				throw ane;
			}
			catch (FileNotFoundException fnfe)
			{
				Log.Error("File not found: '{0}': {1}", fnfe.FileName, fnfe);
				throw fnfe;
			}
			catch (Exception e)
			{
				Log.Error("Error during load of '{0}': {1}", filename, e);
				throw e;
			}
			finally
			{
				this.python.Setup.InterpretedMode = true; //Reset to default value
			}
		}

		/// <summary>
		/// Calls a function within the loaded script
		/// </summary>
		/// <typeparam name="T">The return type expected</typeparam>
		/// <param name="functionName">The name of the function to call</param>
		/// <param name="functionModule">The (optional) name of the loaded module within which to look for the specified function</param>
		/// <param name="args">The arguments to be passed to the function</param>
		/// <returns>A scripted function's return value</returns>
		internal T Call<T>(string functionName, string functionModule, params object[] args)
		{
			// Errors are logged and default(T) is returned, so a failure looks like a null, zero
			// or false result.
			try
			{
				object o = this.Call(functionName, functionModule, args);
				// A nonzero int counts as true when bool is requested.
				if (typeof(T) == typeof(bool) && o is int)
				{
					o = (int)o != 0;
				}
				return (T)o;
			}
			catch (Exception e)
			{
				Log.Error(this.codeContext.LanguageContext.FormatException(e));
			}
			return default(T);
		}

		/// <summary>
		/// Calls a function within the loaded script
		/// </summary>
		/// <param name="functionName">The name of the function to call</param>
		/// <param name="args">The arguments to be passed to the function</param>
		/// <returns>A scripted function's return value</returns>
		internal object Call(string functionName, params object[] args)
		{
			// Splits only at the first dot, so "a.b.c" gives module "a" and function "b.c".
			int x = functionName.IndexOf('.');
			string functionModule = null;
			if (x >= 0)
			{
				functionModule = functionName.Substring(0, x);
				functionName = functionName.Substring(x + 1);
			}
			return this.Call(functionName, functionModule, args);
		}

		internal object Call(string functionName, string functionModule, params object[] args)
		{
			return TryCall(functionName, functionModule, false, args);
		}

		/// <summary>
		/// Retrieves a variable from the loaded script
		/// </summary>
		/// <typeparam name="T">The variable type expected</typeparam>
		/// <param name="variableName">The name of the variable</param>
		/// <returns>A scripted variable's value</returns>
		internal T Get<T>(string variableName)
		{
			return this.Get<T>(variableName, null);
		}

		/// <summary>
		/// Retrieves a variable from the loaded script
		/// </summary>
		/// <typeparam name="T">The variable type expected</typeparam>
		/// <param name="variableName">The name of the variable</param>
		/// <param name="variableModule">The (optional) name of the loaded module within which to look for the specified variable</param>
		/// <returns>A scripted variable's value</returns>
		internal T Get<T>(string variableName, string variableModule)
		{
			if (variableModule != null)
			{
				Scope scopeDict = this.scope.GetVariable<Scope>(variableModule);
				// Reads a module's variable from its scope dictionary by symbol id; a missing name
				// throws.
				return (T)((IDictionary<SymbolId, object>)scopeDict.Dict.SymbolAttributes)[SymbolTable.StringToId(variableName)];
			}
			return this.scope.GetVariable<T>(variableName);
		}

		/// <summary>
		/// Sets a variable within the loaded script
		/// </summary>
		/// <param name="variableName">The name of the variable</param>
		/// <param name="value">The new value for the variable</param>
		internal void Set(string variableName, object value)
		{
			this.scope.SetVariable(variableName, value);
		}

		/// <summary>
		/// Evaluates a Python expression and returns its value
		/// </summary>
		/// <typeparam name="T">The type of the expected result</typeparam>
		/// <param name="code">Code to evaluate</param>
		internal T Evaluate<T>(string code)
		{
			try
			{
				return python.CreateScriptSourceFromString(code, SourceCodeKind.Expression).Execute<T>(this.scope);
			}
			catch (Exception e)
			{
				Log.Error(this.codeContext.LanguageContext.FormatException(e));
			}
			return default(T);
		}

		/// <summary>
		/// Script errors are logged here rather than thrown to the caller.
		/// </summary>
		internal void Execute(string code)
		{
			try
			{
				python.CreateScriptSourceFromString(code, SourceCodeKind.Statements).Execute(this.scope);
			}
			catch (Exception e)
			{
				Log.Error(this.codeContext.LanguageContext.FormatException(e));
			}
		}

		/// <summary>
		/// Compiled once per distinct expression text and reused afterwards.
		/// </summary>
		internal T EvaluateCached<T>(string code)
		{
			try
			{
				CompiledCode compiledCode;
				if (cachedCodeDic.TryGetValue(code, out compiledCode))
				{
					return Evaluate<T>(compiledCode);
				}
				compiledCode = python.CreateScriptSourceFromString(code, SourceCodeKind.Expression).Compile();
				cachedCodeDic.Add(code, compiledCode);
				return Evaluate<T>(compiledCode);
			}
			catch (Exception e)
			{
				Log.Error("Error when evaluating {0}: {1}", code, this.codeContext.LanguageContext.FormatException(e));
			}
			return default(T);
		}

		private T Evaluate<T>(CompiledCode compiledCode)
		{
			object ret = compiledCode.Execute(this.scope);
			if (typeof(T) == typeof(bool) && ret is int)
			{
				ret = ((int)ret) != 0;
			}
			return (T)ret;
		}

		private StringBuilder commandBuilder = new StringBuilder();

		/// <summary>
		/// Buffers lines until the parse is complete or invalid, then runs the block. Returns the
		/// prompt for the next line, with error text or a newline in write and leading spaces in
		/// autoindent.
		/// </summary>
		internal string ExecuteInteractive(string line, out string write, out string autoindent)
		{
			// Uses the previous line's indent: a line of exactly that auto-indent counts as blank
			// and ends a block.
			bool blankLine = IsConsideredABlankLine(line, this.autoIndentSize);
			this.commandBuilder.Append(line);
			this.commandBuilder.Append("\n");
			string text = this.commandBuilder.ToString();
			ScriptSource scriptSource = this.python.CreateScriptSourceFromString(text, SourceCodeKind.InteractiveCode);
			ScriptCodeParseResult properties;
			try
			{
				properties = scriptSource.GetCodeProperties();
			}
			catch (Exception ex)
			{
				// A parse failure discards the whole buffered block.
				this.commandBuilder = new StringBuilder();
				this.autoIndentSize = 0;
				write = "Exception when executing interactive code: " + ex.Message;
				autoindent = string.Empty;
				return ">>> ";
			}
			if (SourceCodePropertiesUtils.IsCompleteOrInvalid(properties, blankLine))
			{
				this.commandBuilder = new StringBuilder();
				this.autoIndentSize = 0;
				autoindent = string.Empty;
				// Invalid code is not executed, and its buffered lines are dropped.
				if (properties == ScriptCodeParseResult.Invalid || string.IsNullOrEmpty(text))
				{
					write = Environment.NewLine;
				}
				else
				{
					try
					{
						scriptSource.Execute(this.scope);
						write = string.Empty;
						try
						{
							this.scope.GetVariable<object>("_");
						}
						catch (Exception)
						{
							//No output to write
						}
					}
					catch (Exception ex3)
					{
						write = this.codeContext.LanguageContext.FormatException(ex3);
					}
				}
				return ">>> ";
			}
			// Example: "    if x:" gives 4 leading spaces plus 2 for the colon, so 6 spaces.
			this.autoIndentSize = line.Length - line.TrimStart(new char[0]).Length + (line.TrimEnd(new char[0]).EndsWith(":") ? 2 : 0);
			autoindent = new string(' ', this.autoIndentSize);
			write = string.Empty;
			return "... ";
		}

		private static bool IsConsideredABlankLine(string line, int autoIndentSize)
		{
			// Example: with autoIndentSize 6, six spaces count as blank but five do not.
			return line.Length == 0 || (autoIndentSize != 0 && line.Trim().Length == 0 && line.Length == autoIndentSize);
		}

		/// <summary>
		/// Accepts only boxed int, float or double; other types throw, and double is narrowed to
		/// float.
		/// </summary>
		public static float AsFloat(object o)
		{
			Type paramType = o.GetType();
			if (paramType == typeof(int))
			{
				return (int)o;
			}
			if (paramType == typeof(float))
			{
				return (float)o;
			}
			if (paramType == typeof(double))
			{
				return (float)(double)o;
			}
			throw new Exception("Invalid type for a AsFloat parameter: " + paramType);
		}

		/// <summary>
		/// Same conversions as AsFloat, but returns null for any other type.
		/// </summary>
		public static float? TryAsFloat(object o)
		{
			Type paramType = o.GetType();
			if (paramType == typeof(int))
			{
				return (int)o;
			}
			if (paramType == typeof(float))
			{
				return (float)o;
			}
			if (paramType == typeof(double))
			{
				return (float)(double)o;
			}
			return null;
		}

		/// <summary>
		/// Falls back to plain ToString before the engine exists.
		/// </summary>
		public static String FormatException(Exception e)
		{
			if (INSTANCE == null)
			{
				return e.ToString();
			}

			return INSTANCE.codeContext.LanguageContext.FormatException(e);
		}
	}
}
