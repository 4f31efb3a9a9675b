using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DPhyGen {
    [Serializable]
    public class Cmd {
        public const int MAX_ARGS = 10;

        public string[] argVals = new string[MAX_ARGS];

        // Possible values of DTMode field.
        public const int DT_DEFAULT = 0;
        public const int DT_LP = 1;
        public const int DT_HS = 2;

        // hdrSetFlags 
        public const int HDR_SET_DATAID = 0x01;
        public const int HDR_SET_WORDCNT = 0x02;
        public const int HDR_SET_ECC = 0x04;
        public const int HDR_SET_CRC = 0x08;
        public const int HDR_IMPAIR_BYTE = 0x10;

        // hdrSetFlags bits of the impairments an RPC command asks for
        public class HdrSetFlagsValues
        {
            public const int StateImpairECC = HDR_SET_ECC;
            public const int StateImpairCRC = HDR_SET_CRC;
            public const int ErrByteImpair = HDR_IMPAIR_BYTE;
        }

        // Name that the customer sees in data base lists.
        public string name; // f(name)

        // Type of command based upon the data base categories.
        public CmdDef cmdDef; // f(cmdDef)

        // used for DCS Write types such as DCS Short(Write), DCS write without 
        // pamameters, etc.
        public DCSCmdDef dcsCmdDef;

        // Set to true if Bus Turn Around is needed to proceed.
        public bool BTA; // f(BTA)

        // Name of image file associated with the command if applicable.
        public string fileName;

        // True if the command represents a list of macro commands.
        [OptionalField(VersionAdded = 2)]
        public List<Cmd> macroList;


        // Low Power or High Speed transmission mode.
        [OptionalField(VersionAdded = 3)]
        public int DTMode; // f(DTMode)
        // v(int) 0 (default) = DT_DEFAULT
        //        1 = DT_LP
        //        2 = DT_HS   

        [OptionalField(VersionAdded = 4)]
        public byte[] payload; // f(payLoad)

        /// <summary>
        /// Fields tagged with a later VersionAdded are absent from older streams and come back as
        /// zero or null after loading them.
        /// </summary>
        [OptionalField(VersionAdded = 5)]
        public byte hdrSetFlags; // f(hdrSetFlags)
        [OptionalField(VersionAdded = 5)]
        public int customDataID; // f(customDataID)
        [OptionalField(VersionAdded = 5)]
        public int customWordCount; // f(customWordCount)
        [OptionalField(VersionAdded = 5)]
        public int customECC; // f(customECC)
        [OptionalField(VersionAdded = 5)]
        public int customCRC; // f(customCRC)

        [OptionalField(VersionAdded = 6)]
        public int errByteOff; // f(errByteOff)
        [OptionalField(VersionAdded = 6)]
        public int errByteMask; // f(errByteMask)

        [OptionalField(VersionAdded = 7)]
        public int payloadSegOff; // f(payloadSegOff)
        [OptionalField(VersionAdded = 7)]
        public int payloadSegLen; // f(payloadSegLen)


        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Every argument slot starts as an empty string, so readers of argVals never see null on a
        /// new command.
        /// </summary>
        public Cmd()
        {
            for (int a = 0; a < MAX_ARGS; ++a) argVals[a] = "";
        }

        // Copy object
        public Cmd(Cmd src)
        {
            // Make a copy of myself. Used when editing cmds.
            if (src == null)
                return;

            name = src.name;
            // cmdDef and dcsCmdDef are shared references, not cloned, so editing a definition
            // through the copy changes the source too.
            cmdDef = src.cmdDef;
            dcsCmdDef = src.dcsCmdDef;
            BTA = src.BTA;
            DTMode = src.DTMode;
            fileName = src.fileName;
            hdrSetFlags = src.hdrSetFlags;
            customDataID = src.customDataID;
            customWordCount = src.customWordCount;
            customECC = src.customECC;
            customCRC = src.customCRC;
            errByteOff = src.errByteOff;
            errByteMask = src.errByteMask;
            payloadSegLen = src.payloadSegLen;
            payloadSegOff = src.payloadSegOff;

            for (int a = 0; a < MAX_ARGS; ++a) argVals[a] = src.argVals[a];

            // The new list holds the same Cmd objects as the source; only the list itself is
            // separate.
            if (src.macroList != null)
                macroList = new List<Cmd>(src.macroList);

            // The payload array is shared with the source, so writing into its bytes affects both
            // commands.
            payload = src.payload;
        }
        // Cmd
        public bool IsDSIVideoInterlaceCapable(int cmdCode)
        {
            switch (cmdCode)
            {
                case 0x0c: return true;
                case 0x1c: return true;
                case 0x2c: return true;
                case 0x3d: return true;
                default: return false;
            }
        }
        // Cmd
        public bool IsWriteMemCmd(int standard)
        {
            // Only standard 0 (DSI) is checked; any other standard returns false.
            if (standard == 0) // DSI
            {
                // Returns false when cmdCode is 0x39 with no DCS definition or with a DCS code
                // other than 0x2c or 0x3c.
                if (cmdDef.cmdCode == 0x39)
                {
                    if (dcsCmdDef == null)
                        return false;
                    else if (dcsCmdDef.DCSCmd == 0x2c)
                        return true;
                    else if (dcsCmdDef.DCSCmd == 0x3c)
                        return true;
                }
            }

            return false;

            
        } // IsWriteMemCmd

        public bool IsPGFileCmd()
        {
            // Non-packet commands share cmdCode 0xfe and are told apart by nonPktCmd.
            return (cmdDef.cmdCode == 0xfe && cmdDef.nonPktCmd == 0x22);
        } // IsPGFileCmd

        public bool IsClockOnCmd()
        {
            return (cmdDef.cmdCode == 0xfe && cmdDef.nonPktCmd == 13);
        }

        public bool IsClockOffCmd()
        {
            return (cmdDef.cmdCode == 0xfe && cmdDef.nonPktCmd == 14);
        }

        public void InitNewDSICmdFields()
        {
        } // InitNewDSICmdFields 

    } // class Cmd
}
