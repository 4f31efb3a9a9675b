using System;
using System.Collections.Generic;

namespace DPhyGen
{
    //*************************************************************************
    /// <summary> An instance of this class describes an input file.
    ///   It encapsulates a copy of the text of the file.
    /// </summary>
    //*************************************************************************
    public class FileFileDesc
    {
        public string fileName = null;
        public bool isInternalFile = false;

        /// <summary>
        /// Set while this file is being processed.
        /// </summary>
        public bool visiting = false;

        public bool preprocessed = false;

        /// <summary>
        /// The file's raw text, one string per line; cmdLineDescs holds the lines after
        /// preprocessing.
        /// </summary>
        public string[] fileLines = null;

        public FileLineDesc[] cmdLineDescs = null;

        //
        // Vars used only for internal files used to encapsulate sub calls....

        public bool isSub = false;
        /// <summary>
        /// Only set when isSub is true; points to the file that holds the sub.
        /// </summary>
        public FileFileDesc subParentFileDesc = null;

        public List<String> globalVarsReferenced = new List<string>();
        /// <summary>
        /// Local names for a sub; a VarTuple with coversGlobal set shadows a global of the same
        /// name.
        /// </summary>
        public List<VarTuple> localVarNames = new List<VarTuple>();
        public string[] subArgNames = null;
        public Type[] subArgTypes = null;
    }
}
