/*
 * Holds the mutable state of command-file execution: error and location text, conditional and loop
 * bookkeeping, stream indexes, scrambling settings and the context of a sub call. All fields are
 * public, and the index fields and loopNestLvl start at -1, before any valid array slot.
 */
using System;

namespace DPhyGen
{
    //*************************************************************************
    /// <summary> Class encapsulating command executable state. </summary>
    //*************************************************************************
    public class FileCmdState
    {

        public String curCmdBaseErr = "";
        public String curCmdLineLoc = "";

        public bool payloadDefOnly = false;

        public bool clkIsOn = false;

        /// <summary>
        /// The array has a fixed 20 slots, so with IFEnableStackInx starting at -1 only indexes 0
        /// to 19 work, and index 20 throws IndexOutOfRangeException.
        /// </summary>
        public int[] IFEnableStack = new int[20];
        public int IFEnableStackInx = -1;

        public String initStatus = "";

        public int curCmd = -1;
        public int trigCmd = 4;

        public int curArg = 0;
        public string curVarName;

        public int fileNestLvl = 0;

        public bool hexRadix;

        // Handling subs...
        public bool inSub = false;
        public FileFileDesc subFileDesc = null;
        public int subStartLineInx = -1;

        /// <summary>
        /// Has a fixed 1000 slots, and curStreamInx starts at -1, one before the first slot.
        /// </summary>
        public int[] curStreamI = new int[1000];

        public int curDurUI = 0;
        public int curStreamInx = -1;

        public int expCmd = -1;
       
        public int expLane = -1;
        public int expElemCnt = 0;

        public int DSIScrambling = -1;
        public int CSIScrambling = -1;

        public bool legacyDSIScrambling = false;

        public int loopNestLvl = -1;
        /// <summary>
        /// loopNestLvl starts at -1, which is no valid index into these three 20-slot arrays.
        /// </summary>
        public int[] loopStarts = new int[20];
        public int[] loopCounts = new int[20];
        public int[] loopTotals = new int[20];

        public int internalFileCnt = 0;

        public int loopPctComplete = -1;

        public bool abort = false;

        public bool processingDataLine = false;
    }

}
