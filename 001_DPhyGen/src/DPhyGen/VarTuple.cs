/*
 * Pairs a variable name with its value, a global-cover flag and Jace function info.
 */
using System.Runtime.CompilerServices;
using Jace.Execution;

namespace DPhyGen
{
    public class VarTuple
    {
        public string name { get; set; }
        public object val { get; set; }
        public bool coversGlobal { get; set; }
        public FunctionInfo functionInfo { get; set; }
        /// <summary>
        /// val is typed object, so an int stored here is boxed.
        /// </summary>
        public VarTuple(string name, object val, bool coversGlobal, FunctionInfo functionInfo)
        {
            this.name = name;
            this.val = val;
            this.coversGlobal = coversGlobal;
            this.functionInfo = functionInfo;

        }
    }
}
