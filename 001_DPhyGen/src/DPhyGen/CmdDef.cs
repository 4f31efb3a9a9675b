using System;
using System.Runtime.Serialization;

namespace DPhyGen {
    [Serializable]
    public class CmdDef {
        public const int MAX_ARGS = 6;

        public string name; // f(name)
        public int cmdCode; // f(cmdCode)
        // 0x04 = Turn On Peripheral
        // 0x07 = Generic R/W
        //        Generic Command P0 P1
        // 0x08 = Gen Long Wrt
        // 0x2C = R/W
        //        (Write_Memory_Start) (0x2c) (RSB) (CMD_PARAM_00) (CMD_PARAM_01) ...
        // 0x3C = DCS Long Write
        //        (Write_Memory_Continue) (0x3c) (RSB) (CMD_PARAM_00) (CMD_PARAM_01) ...
        // 0x4C = Max return size.
        // 0x5C = Null Packet
        //        Null(0x00) (0x00) (RSB) (CMD_PARAM_00) (CMD_PARAM_01) ...
        // 0xFE = Non_packet
        // 0xFF = End Of Pattern

        public int nonPktCmd; // f(nonPktCmd)
        public bool enableFn; // f(enableFn)

        // The following are for parametric commands that are viewable/editable in the 
        // Command Def dialogue box. Where the Market DB Category 0x31 specifies a data type
        // of command args that are to be viewable and editable.
        // eg. set_maximum_return_packet(byte0, byte1)
        public int argCnt = 1; // f(argCnt) 1 or 3
        public string[] argNames = new string[MAX_ARGS]; // NOT sent via RPC

        /// <summary>
        /// parentGroup is not serialized, so it is zero after loading whatever version wrote the
        /// stream.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        [NonSerialized]
        public int parentGroup;

        public override string ToString()
        {
            return name;
        }


        /// <summary>
        /// Init clears argCnt and names 1 and up; the default then restores one argument named VC
        /// in slot 0.
        /// </summary>
        public CmdDef()
        {
            Init();
            argCnt = 1;
            argNames[0] = "VC";
        }

        /// <summary>
        /// Unlike the parameterless constructor, this leaves argCnt at zero and slot 0 unnamed.
        /// </summary>
        public CmdDef(bool nonPkt)
        {
            Init();
        }

        // CmdDef(src)
        public CmdDef(CmdDef src)
        {
            // A null source yields argCnt zero and no argument names.
            if (src == null)
            {
                Init();
                return;
            }

            name = src.name;
            cmdCode = src.cmdCode;
            enableFn = src.enableFn;
            nonPktCmd = src.nonPktCmd;

            argCnt = src.argCnt;
            for (int a = 0; a < MAX_ARGS; ++a)
                argNames[a] = src.argNames[a];

            parentGroup = src.parentGroup;
        }

        public void Init()
        {
            argCnt = 0;
            // Slot 0 is skipped, so a name already there is kept.
            for (int a = 1; a < MAX_ARGS; ++a)
                argNames[a] = null;
        }
    }
}
