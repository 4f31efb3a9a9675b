// Stand-in for the outside Jace expression library: only what DPhyGen calls, written from its callers.
using System;

namespace Jace.Execution
{
    /// <summary>
    /// A function registered with CalculationEngine.AddFunction, with the attributes set by
    /// SetFunctionAttributes. DPhyData keeps it to remove and re-add a local buffer's function.
    /// </summary>
    public class FunctionInfo
    {
        public string Name { get; private set; }
        public Delegate Function { get; private set; }
        public Type[] ParamTypes { get; private set; }
        /// <summary>
        /// When set, it is passed as the first (string) parameter, so a buffer function buf(i)
        /// calls its delegate with ("buf", i).
        /// </summary>
        public string BoundName { get; set; }
        /// <summary>
        /// Per-parameter defaults for arguments left out of a call; a null entry means required.
        /// </summary>
        public object[] Defaults { get; set; }
        /// <summary>
        /// String parameters always take a name written in the call, not evaluated. NameArgs marks a
        /// function that reads run-time state through such names, so its calls are never folded.
        /// </summary>
        public bool NameArgs { get; set; }

        public FunctionInfo(string name, Delegate function) {
            Name = name;
            Function = function;
            System.Reflection.ParameterInfo[] pars = function.GetType().GetMethod("Invoke").GetParameters();
            ParamTypes = new Type[pars.Length];
            for (int i = 0; i < pars.Length; i++)
                ParamTypes[i] = pars[i].ParameterType;
        }
    }
}
