/*
 * Wraps one IronPython ScriptEngine and a single ScriptScope in which script files, expressions,
 * function calls and console lines all run, so names defined by one are visible to the others.
 * Initialize creates the single instance, and its constructor routes Python output and error
 * streams into a LogWriter. Errors are handled per member: Load logs and rethrows, Execute,
 * Evaluate, EvaluateCached and Call<T> log and return nothing or default(T), and
 * ExecuteInteractive returns the formatted error as text. ExecuteInteractive keeps a multi-line
 * buffer between calls, so console lines must reach it in the order they were typed.
 */
using System;
using System.Text;
using Microsoft.Scripting.Hosting;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Lifetime;

namespace Seltalia.DevTools
{
    public partial class Python : IDisposable
    {
        /// <summary>
        /// Primary and continuation prompts returned by ExecuteInteractive.
        /// </summary>
        public const string PROMPT = ">>> ";
        public const string PROMPT_CONTINUE = "... ";

        private static Python INSTANCE;

        /// <summary>
        /// Requires Initialize first; before that INSTANCE is null and the getter throws.
        /// </summary>
        public static IronPython.Runtime.CodeContext CODE_CONTEXT
        {
            get { return INSTANCE.codeContext; }
        }

        internal static Python Instance
        {
            get { return INSTANCE; }
        }

        public ScriptEngine python;
        /// <summary>
        /// Built from a fresh module context of the same engine and used here only to format
        /// exceptions.
        /// </summary>
        IronPython.Runtime.CodeContext codeContext;
        /// <summary>
        /// Taken once from the scope; Load switches them to non-interpreted mode while a file is
        /// compiled.
        /// </summary>
        IronPython.Compiler.PythonCompilerOptions compilerOptions;
        public ScriptScope scope;
        /// <summary>
        /// Compiled script files keyed by file name, each with the UTC last-write time it was
        /// compiled from.
        /// </summary>
        private Dictionary<string, KeyValuePair<CompiledCode, DateTime>> compiledFiles = new Dictionary<string, KeyValuePair<CompiledCode, DateTime>>();

        /// <summary>
        /// Compiled expressions keyed by their exact source text, used by EvaluateCached.
        /// </summary>
        private Dictionary<string, CompiledCode> cachedCodeDic = new Dictionary<string, CompiledCode>();
        /// <summary>
        /// Lines of the unfinished interactive statement, each ending in "\n".
        /// </summary>
        private StringBuilder commandBuilder = new StringBuilder();
        /// <summary>
        /// Spaces offered as indent for the next interactive line; 0 outside a block.
        /// </summary>
        private int autoIndentSize;

        #region Initialization
        private Python()
        {
            var options = new Dictionary<string, object>();
            options["ExceptionDetail"] = true;
            options["InterpretedMode"] = true;
            python = IronPython.Hosting.Python.CreateEngine(options);
            // Imports resolve modules from the process's current directory.
            python.SetSearchPaths(new[] { Environment.CurrentDirectory });

            scope = python.CreateScope();
            codeContext = new IronPython.Runtime.ModuleContext(new IronPython.Runtime.PythonDictionary(), (IronPython.Runtime.PythonContext)Microsoft.Scripting.Hosting.Providers.HostingHelpers.GetLanguageContext(python)).GlobalContext;
            compilerOptions = (IronPython.Compiler.PythonCompilerOptions)python.GetCompilerOptions(scope);

            Seltalia.Util.LogSystem.LogWriter textStream = new Seltalia.Util.LogSystem.LogWriter("Python");
            var stream = new Seltalia.Util.IO.TextStream(textStream);
            // Python print output and error text both go to the "Python" LogWriter.
            python.Runtime.IO.SetOutput(stream, textStream);
            python.Runtime.IO.SetErrorOutput(stream, textStream);
        }

        internal static void Initialize()
        {
            if (INSTANCE == null)
                INSTANCE = new Python();
        }

        public void Dispose()
        {
            // Only drops the engine reference, so any later call that uses python fails.
            python = null;
        }

        #endregion Initialization

        #region Script file file handling

        private CompiledCode GetCachedCompiledFile(string filename)
        {
            // Logs the missing file before throwing, and Load logs it again in its own handler.
            if (!File.Exists(filename))
            {
                Seltalia.Util.LogSystem.Logging.Error("File not found: '{0}'", filename);
                throw new FileNotFoundException("File not found", filename);
            }

            DateTime lastWrite = File.GetLastWriteTimeUtc(filename);
            KeyValuePair<CompiledCode, DateTime> existing;
            if (compiledFiles.TryGetValue(filename, out existing))
            {

                // Reuses the compiled code only while the file's last-write time is unchanged; any
                // change leads to a recompile.
                if (existing.Value == lastWrite)
                    return existing.Key;
            }

            var source = python.CreateScriptSourceFromFile(filename, Encoding.UTF8);
            var compiled = source.Compile(compilerOptions);
            compiledFiles[filename] = new KeyValuePair<CompiledCode, DateTime>(compiled, lastWrite);
            return compiled;
        }

        /// <summary>
        /// Compiles (cached) and executes a script file.
        /// </summary>
        internal void Load(string filename)
        {
            // Set before compiling and restored in finally, so only file compilation runs in
            // non-interpreted mode, even when it fails.
            compilerOptions.Interpreted = false;
            
            try
            {
                CompiledCode compiled = GetCachedCompiledFile(filename);

                // Runs in the shared scope, so the file's top-level names become globals visible
                // to the console.
                compiled.Execute(scope);
            }
            catch (Microsoft.Scripting.SyntaxErrorException e)
            {
                // Each handler logs and rethrows, so callers still see the failure.
                Seltalia.Util.LogSystem.Logging.Error("Syntax Error in '{0}', Line {1}:{2} - '{3}'\r\n{4}", filename, e.Line, e.Column, e.Message, e.RawSpan);
                throw e;
            }
            catch (ArgumentNullException e)
            {
                Seltalia.Util.LogSystem.Logging.Error("File not found: '{0}': {1}", filename, e);
                throw e;
            }
            catch (FileNotFoundException e)
            {
                Seltalia.Util.LogSystem.Logging.Error("File not found: '{0}': {1}", e.FileName, e);
                throw e;
            }
            catch (Exception e)
            {
                Seltalia.Util.LogSystem.Logging.Error("Error during load of '{0}': {1}", filename, e);
                throw e;
            }
            finally
            {
                compilerOptions.Interpreted = true;
            }
        }

        #endregion Script file file handling

        #region Information retrieval

        /// <summary>
        /// Logs and returns default(T) when the call or cast fails; a Python int requested as bool
        /// becomes false for 0 and true otherwise.
        /// </summary>
        internal T Call<T>(string functionName, string functionModule, params object[] args)
        {
            try
            {
                var result = Call(functionName, functionModule, args);
                if (typeof(T) == typeof(bool) && result is int)
                {
                    result = ((int)result) == 0 ? false : true;
                }
                return (T)result;
            }
            catch (Exception e)
            {
                Seltalia.Util.LogSystem.Logging.Error(codeContext.LanguageContext.FormatException(e));
                return default(T);
            }
        }

        internal object Call(string functionName, params object[] args)
        {
            // Splits at the first dot: "mod.func" gives module "mod" and function "func", while
            // "a.b.c" gives module "a" and function "b.c".
            int lastDot = functionName.IndexOf('.');
            string functionModule = null;
            if (lastDot >= 0)
            {
                functionModule = functionName.Substring(0, lastDot);
                functionName = functionName.Substring(lastDot + 1);
            }
            return Call(functionName, functionModule, args);
        }

        internal object Call(string functionName, string functionModule, params object[] args)
        {
            return TryCall(functionName, functionModule, false, args);
        }

        internal T Get<T>(string variableName)
        {
            return Get<T>(variableName, null);
        }

        /// <summary>
        /// With a module name, the module must be a scope variable and the name is read from its
        /// __dict__; errors are not caught here and reach the caller.
        /// </summary>
        internal T Get<T>(string variableName, string variableModule)
        {
            if (variableModule != null)
            {
                IronPython.Runtime.PythonModule module = scope.GetVariable<IronPython.Runtime.PythonModule>(variableModule);
                var modscope = (IDictionary<object, object>)module.Get__dict__();
                return (T)modscope[variableName];
            }
            return scope.GetVariable<T>(variableName);

        }

        #endregion Information retrieval

        #region Script Execution

        internal void Set(string variableName, object value)
        {
            scope.SetVariable(variableName, value);
        }

        /// <summary>
        /// Runs code as statements in the shared scope; errors are logged, not thrown.
        /// </summary>
        internal void Execute(string code)
        {
            try
            {
                ScriptSource source = python.CreateScriptSourceFromString(
                    code, Microsoft.Scripting.SourceCodeKind.Statements);
                source.Execute(scope);
            }
            catch (Exception e)
            {
                Seltalia.Util.LogSystem.Logging.Error(codeContext.LanguageContext.FormatException(e));
            }
        }

        internal T EvaluateCached<T>(string code)
        {
            try
            {
                CompiledCode compiledCode;

                if (cachedCodeDic.TryGetValue(code, out compiledCode))
                    return Evaluate<T>(compiledCode);

                ScriptSource source = python.CreateScriptSourceFromString(
                    code, Microsoft.Scripting.SourceCodeKind.Expression);
                compiledCode = source.Compile();
                // The entry is added before evaluating, so an expression that compiles but fails
                // at run time stays cached; one that fails to compile is compiled again on the
                // next call.
                cachedCodeDic.Add(code, compiledCode);
                return Evaluate<T>(compiledCode);
            }
            catch (Exception e)
            {
                Seltalia.Util.LogSystem.Logging.Error("Error when evaluating {0}: {1}", code, codeContext.LanguageContext.FormatException(e));
                return default(T);
            }
        }

        /// <summary>
        /// Applies the same int-to-bool conversion as Call&lt;T&gt;.
        /// </summary>
        private T Evaluate<T>(CompiledCode compiledCode)
        {
            var result = compiledCode.Execute(scope);
            if (typeof(T) == typeof(bool) && result is int)
            {
                result = ((int)result) == 0 ? false : true;
            }
            return (T)result;
        }

        /// <summary>
        /// Uncached counterpart of EvaluateCached that converts the result through
        /// Execute&lt;T&gt;.
        /// </summary>
        internal T Evaluate<T>(string code)
        {
            try
            {
                ScriptSource source = python.CreateScriptSourceFromString(
                    code, Microsoft.Scripting.SourceCodeKind.Expression);
                return (T)source.Execute<T>(scope);
            }
            catch (Exception e)
            {
                Seltalia.Util.LogSystem.Logging.Error(codeContext.LanguageContext.FormatException(e));
                return default(T);
            }
        }

        /// <summary>
        /// Appends line to the buffered statement and runs the whole buffer once it parses as
        /// complete or invalid, or an incomplete block meets a blank line; otherwise it asks for
        /// more. Returns the next prompt, with write holding text to print and autoindent the
        /// spaces to pre-fill.
        /// </summary>
        internal string ExecuteInteractive(string line, out string write, out string autoindent)
        {
            // Compared with the indent offered for this line, before autoIndentSize is recomputed
            // below.
            bool isBlankLine = IsConsideredABlankLine(line, autoIndentSize);
            commandBuilder.Append(line);
            commandBuilder.Append("\n");
            string source = commandBuilder.ToString();
            ScriptSource script = python.CreateScriptSourceFromString(source, Microsoft.Scripting.SourceCodeKind.InteractiveCode);

            Microsoft.Scripting.ScriptCodeParseResult status;
            try
            {
                // If parsing itself throws, the buffer and indent are reset so the next line
                // starts a new statement.
                status = script.GetCodeProperties();
            }
            catch (Exception e)
            {
                commandBuilder = new StringBuilder();
                autoIndentSize = 0;
                write = "Exception when executing interactive code: " + e.Message;
                autoindent = string.Empty;
                return PROMPT;
            }
            // With isBlankLine true an incomplete statement counts as finished, though an
            // unfinished token such as an open bracket does not; this is how a blank line ends a
            // block.
            if (Microsoft.Scripting.SourceCodePropertiesUtils.IsCompleteOrInvalid(status, isBlankLine))
            {
                commandBuilder = new StringBuilder();
                autoIndentSize = 0;
                autoindent = string.Empty;
                if (status == Microsoft.Scripting.ScriptCodeParseResult.Empty || String.IsNullOrEmpty(source))
                {
                    write = Environment.NewLine;
                }
                else
                {
                    try
                    {
                        // Invalid code also reaches here, so syntax errors come back through
                        // write.
                        script.Execute(scope);
                        write = string.Empty;

                        try
                        {
                            scope.GetVariable<object>("_");
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (Exception e)
                    {
                        write = codeContext.LanguageContext.FormatException(e);
                    }
                }
                return PROMPT;
            }

            // The next indent copies this line's leading whitespace and adds 2 after a trailing
            // colon; e.g. "    if x:" gives 4 + 2 = 6 spaces.
            autoIndentSize = line.Length - line.TrimStart().Length +
                (line.TrimEnd().EndsWith(":") ? 2 : 0);
            autoindent = new string(' ', autoIndentSize);
            write = string.Empty;
            return PROMPT_CONTINUE;

        }

        /// <summary>
        /// A line counts as blank when empty, or when it is whitespace exactly as long as the
        /// offered indent; e.g. with autoIndentSize 2 the untouched "  " ends the block, while "
        /// " does not.
        /// </summary>
        private static bool IsConsideredABlankLine(string line, int autoIndentSize)
        {
            return 
                line.Length == 0 || 
                autoIndentSize != 0 && line.Trim().Length == 0 && line.Length == autoIndentSize;
        }
        #endregion Script Execution

        #region Custom casting

        /// <summary>
        /// Accepts boxed int, float or double only, narrowing double to float; any other type
        /// throws ArgumentException, and null throws from GetType.
        /// </summary>
        public static float AsFloat(object o)
        {
            Type type = o.GetType();
            if (type == typeof(int))
                return (int)o;
            if (type == typeof(float))
                return (float)o;
            if (type == typeof(double))
                return (float)(double)o;
            throw new ArgumentException("Invalid type for a AsFloat parameter: " + type);
        }

        /// <summary>
        /// Same conversions as AsFloat, but returns null for unsupported types.
        /// </summary>
        public static float? TryAsFloat(object o)
        {
            Type type = o.GetType();
            if (type == typeof(int))
                return (int)o;
            if (type == typeof(float))
                return (float)o;
            if (type == typeof(double))
                return (float)(double)o;
            return null;
        }

        #endregion Custom casting

        /// <summary>
        /// Falls back to Exception.ToString before Initialize has created the engine.
        /// </summary>
        public static string FormatException(Exception e)
        {
            if (INSTANCE == null)
                return e.ToString();

            return INSTANCE.codeContext.LanguageContext.FormatException(e);
        }

    }
}
