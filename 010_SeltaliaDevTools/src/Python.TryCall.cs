using System;

namespace Seltalia.DevTools
{
    public partial class Python
    {
        /// <summary>
        /// The module is a variable of the shared scope; without one the function is looked up in
        /// the scope itself. Dots in the function name walk attributes. A missing function returns
        /// null when ignoreMissing is set and throws MissingMemberException otherwise.
        /// </summary>
        internal object TryCall(string functionName, string functionModule, bool ignoreMissing, params object[] args)
        {
            string[] path = ((functionModule == null ? "" : functionModule + ".") + functionName).Split('.');
            object function;
            bool found = scope.TryGetVariable(path[0], out function);
            for (int i = 1; found && i < path.Length; i++)
                found = python.Operations.TryGetMember(function, path[i], out function);

            if (!found)
            {
                if (ignoreMissing)
                    return null;
                throw new MissingMemberException(string.Format("Python function '{0}' not found{1}", functionName,
                    functionModule == null ? "" : " in module '" + functionModule + "'"));
            }
            return python.Operations.Invoke(function, args);
        }
    }
}
