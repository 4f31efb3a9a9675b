using System;
using System.Collections.Generic;
using System.Linq;
using Jace;

namespace DPhyGen
{
    //*************************************************************************
    /// <summary> An instance of this class describes a single line from an
    ///   input file, after pre-processing.  (eg vars and expressions translated)
    /// </summary>
    //*************************************************************************
    public class FileLineDesc
    {
        /// <summary>
        /// Index into the file's raw lines, kept so messages can point at the source line.
        /// </summary>
        public int fileLineInx = -1;    // Saves original file position.
 
        public int cmdLineInx = -1;             // Post preprocessing command line position
        /// <summary>
        /// Blank for data lines too, so check isCmdLine or isDataLine rather than testing for an
        /// empty string.
        /// </summary>
        public String cmdLine = "";             // Post preprocessing command line .. note blank also for data lines.
        public bool isCmdLine  = false;         // True if cmd line
        public bool isVarAssign = false;        // True if var assignement line
        public bool isDataLine = false;         // True if data line

        // Below vars only relevant for data lines....
        public int replCnt = 1;

        // Below vars only relevant for command lines....
        public string[] tokens = null;          // Tokens identified for commmand line (blank lines skipped).
        /// <summary>
        /// Each lambda takes the current variable values by name and returns an int.
        /// </summary>
        public Func<Dictionary<string, int>, int>[] exprFuncs = null;  // Expression lambda functions for parts of a command line (if any)....

        public int[] args = null;       // Processed arguments for command line.

        public int   cmdCode;
        public bool  legacyDSIScrambling = false;

        public String cmdFn;

        // Vars only relevant for var assignment lines....

        public String varName = "";     // Var name for assignment line
        /// <summary>
        /// Evaluated against the variable dictionary to get the value for varName.
        /// </summary>
        public Func<Dictionary<string, int>, int> replFunc = null;
        public bool isLocal = false;
        public bool isConst = false;
        public bool isStrVar = false;
        public bool isBufElemVar = false;
        /// <summary>
        /// Used only when isBufElemVar is true; gives the buffer index to write.
        /// </summary>
        public Func<Dictionary<string, int>, int> bufIndexFunc = null;
        public int    bufIndexVal = 0;

    }
   
}
