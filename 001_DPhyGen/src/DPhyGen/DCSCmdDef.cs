/*
 * Describes one DCS command definition as a name, command code, mode mask and up to three named
 * arguments, where parentGroup is left out of serialization and is not copied by the copy
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace DPhyGen {
    [Serializable]
    public class DCSCmdDef {
        public const int MAX_ARGS = 3;

        public string name; // f(name)
        public int DCSCmd; // f(DCSCmd)
        public int modeMask; // f(modeMask) 
        public int argCnt; // f(argCnt)
        public string[] argNames = new string[MAX_ARGS]; // NOT SENT VIA RPC

        [OptionalField(VersionAdded = 2)]
        [NonSerialized]
        public int parentGroup;

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Every argument name starts null, and argCnt stays 0.
        /// </summary>
        public DCSCmdDef()
        {
            for (int a = 0; a < MAX_ARGS; ++a)
                argNames[a] = null;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="src"></param>
        public DCSCmdDef(DCSCmdDef src)
        {
            name = src.name;
            DCSCmd = src.DCSCmd;
            modeMask = src.modeMask;
            argCnt = src.argCnt;
            // Copying element by element gives the copy its own argument-name array.
            for (int a = 0; a < MAX_ARGS; ++a)
                argNames[a] = src.argNames[a];
        }
    }
}
