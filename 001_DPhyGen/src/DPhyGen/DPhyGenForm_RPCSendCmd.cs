/*
 * Handles the "send command" RPC. ProcessRPCSendCmd decodes a binary argument buffer into a
 * command code, a DCS code, flags, three parameters, optional impairment values, a file name and
 * trailing payload bytes. It maps DSI/CSI-specific codes to generic codes plus a virtual channel,
 * then looks up the packet or non-packet command definition and, for DCS write/read types, the DCS
 * definition. It builds a Cmd and has FillCmdArgs turn the parameters into its display argument
 * strings. The Cmd is then recorded into a macro, added to the list, or sent on the UI thread, and
 * the global error state is marshalled back as the response. EncodeStrings and DecodeStrings
 * provide the BinaryWriter/BinaryReader string framing used in the buffer.
 */
using System;
using System.Text;
using BelriTia;

namespace DPhyGen
{
    //Class to implement RPC methods of DPhy Gen
    internal partial class DPhyGenForm : System.Windows.Forms.Form
    {
        //Send a command to DPhy
        public int ProcessRPCSendCmd(byte[] args, ref byte[] resp, bool impair, bool add)
        {
            // The previous value is saved rather than cleared afterwards, so a nested call
            // restores the outer call's state instead of switching the flag off too early.
            bool restoreRPCInProgress = m_RPCInProgress;

            m_RPCInProgress = true;

            // Auto-response is forced on only for the duration of this call; the finally block
            // restores both flags on every return path, including the early error returns.
            bool mbAutoResEnableBak = MsgBox.m_autoResponseEnable;
            MsgBox.m_autoResponseEnable = true;

            try
            {
                string[] ss;
                int pos;
                int cmdInt, vc = 0, dtMode, bta, dcsCmdInt;
                int bypassCmdInt;
                int[] cmdParam = new int[3];
                string fileName;
                string cmdName = "";
                byte[] pkt = null;
                int nmacPos = 0;
                // -1 marks an impairment value as not supplied; the builder below applies each one
                // only when it is >= 0.
                int customCRC = -1, customECC = -1, errByteOffset = -1, errByteMask = 0;

                try
                {
                    pos = 0;
                    // Buffer layout: when add is set a name string comes first. Then come seven
                    // 4-byte ints: command, DCS command, BTA, DT mode and three params. If impair
                    // is set, four more ints follow (ECC, CRC, error byte offset, mask). Then
                    // comes the file name string, and all remaining bytes are payload.
                    if (add)
                    {
                        //get cmd name
                        pos = DecodeStrings(args, pos, 1, out ss);
                        if (pos < 0)
                        {
                            return pos; //error decoding
                        }
                        cmdName = ss[0].Trim();
                    }
                    //get values
                    cmdInt = BitConverter.ToInt32(args, pos);
                    pos += 4;
                    dcsCmdInt = BitConverter.ToInt32(args, pos);
                    pos += 4;
                    bta = BitConverter.ToInt32(args, pos);
                    pos += 4;
                    dtMode = BitConverter.ToInt32(args, pos);
                    pos += 4;
                    cmdParam[0] = BitConverter.ToInt32(args, pos);
                    pos += 4;
                    cmdParam[1] = BitConverter.ToInt32(args, pos);
                    pos += 4;
                    cmdParam[2] = BitConverter.ToInt32(args, pos);
                    pos += 4;
                    if (impair)
                    {
                        customECC = BitConverter.ToInt32(args, pos);
                        pos += 4;
                        customCRC = BitConverter.ToInt32(args, pos);
                        pos += 4;
                        errByteOffset = BitConverter.ToInt32(args, pos);
                        pos += 4;
                        errByteMask = BitConverter.ToInt32(args, pos);
                        pos += 4;
                    }

                    //get file name
                    pos = DecodeStrings(args, pos, 1, out ss);
                    // DecodeStrings returns the position just past the decoded string, or a
                    // negative value that is passed straight back as the RPC result.
                    if (pos < 0)
                    {
                        return pos; //error decoding
                    }
                    // Everything after the file name string is treated as payload; when nothing
                    // remains, pkt stays null, and FillCmdArgs skips the Params[] text.
                    nmacPos = pos;
                    fileName = ss[0];

                    //copy rest as payload
                    int remCnt = args.Length - nmacPos;
                    if (remCnt > 0)
                    {
                        pkt = new byte[remCnt];
                        Array.Copy(args, nmacPos, pkt, 0, remCnt);
                    }

                    // The raw code is kept because the DCS lookup and FillCmdArgs both need the
                    // standard and VC bits that are stripped from cmdInt below.
                    bypassCmdInt = cmdInt;
                    //map csi and dsi codes to generic codes and return error mapping wrong standard
                    if ((cmdInt & 0xf00) == TOKEN_TYPE_MIPI_STANDARD_OFFSET)//for DSI, orig command codes are in 0x400
                    {
                        // A DSI-coded command on a generator not in DSI mode is rejected with
                        // -178; the CSI branch below does the same.
                        if (!m_isDSI)
                        {
                            return -178;
                        }
                        // Bits 12-13 of the code give the two high VC bits and bits 6-7 the two
                        // low ones; the low six bits are the generic command code.
                        vc = ((cmdInt >> 12) & 0x03) << 2 | ((cmdInt >> 6) & 0x03);
                        cmdInt = cmdInt & 0x3f;

                    }
                    else if ((cmdInt & 0xf00) == 0x500)
                    {
                        if (!m_isCSI)
                        {
                            return -178;
                        }
                        // Example: 0x1579 has 0x500 in bits 8-11; (0x1579>>12)&3 = 1, shifted to
                        // 4; (0x1579>>6)&3 = 1; so vc = 5 and cmdInt = 0x39.
                        vc = ((cmdInt >> 12) & 0x03) << 2 | ((cmdInt >> 6) & 0x03);
                        cmdInt = cmdInt & 0x3f;

                    }

                }
                catch
                {
                    // Any exception while parsing, such as a buffer too short for BitConverter, is
                    // reported as -172.
                    return -172;
                }

                // Whether a file name was given is passed as a flag to the lookup.
                CmdDef argCmd = DPhyGen.CmdDefs.FindCmdDef(cmdInt, (fileName != ""), m_standard);
                // Non-packet codes map to the index equal to their low byte, e.g. 0x114 → 20 and
                // 0x11E → 30. The three 0x1Fx codes instead go through FindCmdDef with fixed
                // numbers.
                if (argCmd == null)
                {
                    //look for non pkt cmds
                    if (cmdInt == 0x102) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(2);
                    else if (cmdInt == 0x10C) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(12);
                    else if (cmdInt == 0x10D) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(13);
                    else if (cmdInt == 0x10E) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(14);
                    else if (cmdInt == 0x104) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(4);
                    else if (cmdInt == 0x105) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(5);
                    else if (cmdInt == 0x106) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(6);
                    else if (cmdInt == 0x107) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(7);
                    else if (cmdInt == 0x109) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(9);
                    else if (cmdInt == 0x114) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(20);
                    else if (cmdInt == 0x11E) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(30);
                    else if (cmdInt == 0x11F) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(31);
                    else if (cmdInt == 0x110) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(16);
                    else if (cmdInt == 0x113) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(19);
                    else if (cmdInt == 0x112) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(18);
                    else if (cmdInt == 0x115) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(21);
                    else if (cmdInt == 0x120) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(32);
                    else if (cmdInt == 0x121) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(33);
                    else if (cmdInt == 0x108) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(8);
                    else if (cmdInt == 0x10A) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(10);
                    else if (cmdInt == 0x116) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(22);
                    else if (cmdInt == 0x117) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(23);
                    else if (cmdInt == 0x118) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(24);
                    else if (cmdInt == 0x119) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(25);
                    else if (cmdInt == 0x11A) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(26);
                    else if (cmdInt == 0x11C) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(28);
                    else if (cmdInt == 0x122) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(34);
                    else if (cmdInt == 0x11D) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(29);
                    else if (cmdInt == 0x124) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(36);
                    else if (cmdInt == 0x123) argCmd = DPhyGen.CmdDefs.FindNonPktCmdCmdDef(35);
                    else if (cmdInt == 0x1FD) argCmd = DPhyGen.CmdDefs.FindCmdDef(250, m_standard); //check LP-11 command
                    else if (cmdInt == 0x1FC) argCmd = DPhyGen.CmdDefs.FindCmdDef(252, m_standard); //PH-FSM command
                    else if (cmdInt == 0x1FA) argCmd = DPhyGen.CmdDefs.FindCmdDef(243, m_standard); //Byte Align command

                    if (argCmd == null)//not even a non pkt cmd
                    {
                        // -173 means the code matched neither a packet nor a non-packet
                        // definition.
                        return -173;
                    }
                }

                DCSCmdDef argCmdDef = null;
                // Only bits 6-7 are cleared, so the VC low bits do not affect the match; e.g.
                // 0x479 & ~0xC0 = 0x439, which selects the long-write DCS lookup.
                int w_type_mask = ~0xC0;
                int w_type = bypassCmdInt & w_type_mask;
                if (w_type == 0x439)
                {
                    argCmdDef = DPhyGen.CmdDefs.FindLongWriteDCSCmdDef(dcsCmdInt);
                    if (argCmdDef == null)
                    {
                        // -180 means the DCS command code is unknown for this write/read type;
                        // each of the three branches returns it.
                        return -180;
                    }
                }
                else if (w_type == 0x406)
                {
                    argCmdDef = DPhyGen.CmdDefs.FindReadDCSCmdDef(dcsCmdInt);
                    if (argCmdDef == null)
                    {
                        return -180;
                    }
                }
                else if (w_type == 0x405)
                {
                    argCmdDef = DPhyGen.CmdDefs.FindShortWriteDCSCmdDef(dcsCmdInt);
                    if (argCmdDef == null)
                    {
                        return -180;
                    }
                }


                Cmd cmd = new Cmd();

                cmd.name = "RPC Command";
                if (add) cmd.name = cmdName;
                cmd.BTA = (bta != 0);
                cmd.cmdDef = argCmd;
                cmd.fileName = fileName;
                cmd.macroList = null;
                cmd.DTMode = dtMode;
                cmd.payload = pkt;

                // Flags start clear, and each impairment bit is set only for a value supplied as
                // non-negative.
                cmd.hdrSetFlags = 0;

                if (impair)
                {
                    if (customCRC >= 0)
                    {
                        cmd.hdrSetFlags |= (int)Cmd.HdrSetFlagsValues.StateImpairCRC;
                        cmd.customCRC = customCRC;
                    }
                    if (customECC >= 0)
                    {
                        cmd.hdrSetFlags |= (int)Cmd.HdrSetFlagsValues.StateImpairECC;
                        // The ECC is kept to six bits, e.g. 0xFF becomes 0x3F.
                        cmd.customECC = (customECC & 0x3f); //zero MSB bits
                    }
                    if (errByteOffset >= 0)
                    {
                        cmd.hdrSetFlags |= (int)Cmd.HdrSetFlagsValues.ErrByteImpair;
                        cmd.errByteMask = errByteMask;
                        cmd.errByteOff = errByteOffset;
                    }
                }

                // The DCS definition must be set before FillCmdArgs, which reads
                // cmd.dcsCmdDef.DCSCmd for the 0x405 and 0x439 layouts.
                SetDCSCmdDef(cmd, argCmdDef);

                // The raw code is passed, not the mapped cmdInt, because FillCmdArgs chooses its
                // argument layout from the full code.
                FillCmdArgs(bypassCmdInt, cmd, vc, cmdParam);

                // Macro recording takes priority over add; otherwise the command is run through
                // Invoke, which runs SendCommand on the form's UI thread and waits for it to
                // finish.
                if (m_definingRPCMacro)
                {
                    RPCMacroAddCmd(cmd);
                }
                else if (add)
                {
                    RPCAddCmd(cmd, true, false);
                }
                else
                {
                    this.Invoke(new UISendMipiCmdDelegate(SendCommand), new object[] { cmd });
                }
                // The response and return value come from the global ERR state left by the call
                // above, not from a local result.
                MyMarshal.MarshalArgs(out resp, ERR.m_errorMsg, G.mainFrm.GetStatus());
                return ERR.m_errorCode;
            }
            finally
            {
                m_RPCInProgress = restoreRPCInProgress;
                MsgBox.m_autoResponseEnable = mbAutoResEnableBak;
            }
        }

        //to fill the arguments
        public int FillCmdArgs(int origCmdCode, Cmd cmd, int VC, int[] param)
        {
            int i;
            int def_argcnt;
            bool args_man = false;

            // All ten slots are cleared first so no text from an earlier use of the Cmd survives;
            // slot 0 defaults to the virtual channel.
            for (i = 0; i < 10; i++) cmd.argVals[i] = "";
            cmd.argVals[0] = VC.ToString();

            //check if params is present
            def_argcnt = -1;

            if (cmd.cmdDef != null)
            {
                // The Params[] argument gets a hex dump of the payload capped at 1000 bytes, e.g.
                // payload {0x01, 0xAB} gives "01h ABh ".
                if(cmd.payload != null)
                {
                    for (i = 0; i < cmd.cmdDef.argNames.Length; i++)
                    {
                        if (cmd.cmdDef.argNames[i] == "Params[]")
                        {
                            def_argcnt = -1;
                            //special case parameter
                            int paramCnt = cmd.payload.Length;
                            if (paramCnt > 1000)
                            {
                                paramCnt = 1000;
                            }
                            string s = "";
                            for (int j = 0; j < paramCnt; j++)
                            {
                                s += cmd.payload[j].ToString("X2") + "h ";
                            }
                            cmd.argVals[i] = s;

                        }
                    }
                }
            }

            // For these codes the three params go into slots 0-2 as hex with an "h" suffix, e.g.
            // 255 → "FFh", replacing the VC default in slot 0.
            if (origCmdCode == 0x1FC || origCmdCode == 0x1FA || origCmdCode == 0x10A
                || origCmdCode == 0x108 || origCmdCode == 0x110
                || origCmdCode == 0x119 || origCmdCode == 0x11A
                || origCmdCode == 0x120 || origCmdCode == 0x11F
                || origCmdCode == 0x11E || origCmdCode == 0x11D || origCmdCode == 0x123)

            {
                if (def_argcnt != 0) cmd.argVals[0] = param[0].ToString("X") + "h";
                if (def_argcnt != 1) cmd.argVals[1] = param[1].ToString("X") + "h";
                if (def_argcnt != 2) cmd.argVals[2] = param[2].ToString("X") + "h";
                return 0;
            }

            // Slot 0 holds param 0 divided by 1000 in decimal (1500 → "1.5" in the current
            // culture), slot 1 holds param 1 as four hex digits (26 → "001Ah"), and slot 2 holds
            // param 2 in decimal.
            switch (origCmdCode)
            {
                case 0x109:
                case 0x114:
                case 0x113:
                case 0x112:
                    cmd.argVals[0] = (((double)param[0]) / 1000).ToString();
                    cmd.argVals[1] = param[1].ToString("X4") + "h";
                    cmd.argVals[2] = param[2].ToString();
                    return 0;
            }

            // The same hex value of param 0 fills slots 0-3, and slot 4 gets param 1 in decimal.
            if (origCmdCode == 0x116
                || origCmdCode == 0x117 || origCmdCode == 0x118)
            {
                for (i = 0; i < 4; i++)
                    cmd.argVals[i] = param[0].ToString("X") + "h";
                cmd.argVals[4] = param[1].ToString();
                return 0;
            }

            // Bits 6-7 carry the VC low bits, so they are cleared before the code is matched
            // against the DSI cases below.
            origCmdCode &= ~0xC0;

            if (m_isDSI)
            {
                switch (origCmdCode)
                {
                    case 0x1F5:
                    case 0x1F7:
                    case 0x403:
                    case 0x404:
                        args_man = true;
                        break;

                    case 0x405:
                        // Slot 1 takes the DCS command number from the definition set by
                        // SetDCSCmdDef; the payload values follow in later slots.
                        cmd.argVals[1] = cmd.dcsCmdDef.DCSCmd.ToString();
                        cmd.argVals[2] = param[0].ToString();
                        return 0;

                    case 0x439:
                        cmd.argVals[1] = cmd.dcsCmdDef.DCSCmd.ToString();
                        cmd.argVals[2] = param[0].ToString();
                        cmd.argVals[3] = param[1].ToString();
                        cmd.argVals[4] = param[2].ToString();
                        return 0;

                    default:
                        break;
                }
            }


            // For these codes param 0 is a byte count: 1 puts the low byte of param 1 in slot 1,
            // and 2 or more appends the low byte of param 2. E.g. (2, 0x1234, 5) gives "52 5", and
            // a count of 0 leaves slot 1 empty.
            if (args_man)
            {
                if (param[0] > 0)
                {
                    cmd.argVals[1] = ((int)(param[1] & 0xff)).ToString();
                    if (param[0] > 1)
                        cmd.argVals[1] += " " + ((int)(param[2] & 0xff)).ToString();
                }
                return 0;
            }
            // Default layout: slot 0 keeps the VC, and params 0-2 go into slots 1-3 in decimal.
            if (def_argcnt != 1) cmd.argVals[1] = param[0].ToString();
            if (def_argcnt != 2) cmd.argVals[2] = param[1].ToString();
            if (def_argcnt != 3) cmd.argVals[3] = param[2].ToString();
            return 0;

        }
        public delegate int UICmdDelegate(int cmd, byte[] args, out byte[] resp);
        public delegate void UIUpdateCmdDelegate(Cmd cmd, bool setAsCurrent);
        /// <summary>
        /// The signature matches SendCommand, so it can be used with Invoke to marshal sending onto
        /// the UI thread.
        /// </summary>
        public delegate void UISendMipiCmdDelegate(Cmd cmd);

        public int EncodeStrings(out byte[] encodedData, bool encodeStringCnt, params string[] args)
        {
            // The params overload forwards to the array form, so strings can be listed inline.
            return EncodeStrings(args, encodeStringCnt, out encodedData);
        }
        public int EncodeStrings(string[] args, bool encodeStringCnt, out byte[] encodedData)
        {
            // The buffer is sized as 4 bytes for the count plus 4 per string and its ASCII bytes.
            // Unwritten bytes stay zero: {"ab"} with a count gives 10 bytes, of which 7 are
            // written (4 for the count, 1 for the length prefix, 2 for the text).
            int cnt = 4;
            foreach (string s in args)
            {
                cnt += 4 + System.Text.Encoding.ASCII.GetByteCount(s);
            }
            try
            {
                //allocate memory
                encodedData = new byte[cnt];

                using (System.IO.MemoryStream mem = new System.IO.MemoryStream(encodedData))
                {
                    using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(mem, System.Text.Encoding.ASCII))
                    {
                        // The count is optional; the decoder reads a count only when it is asked
                        // for zero strings.
                        if (encodeStringCnt)
                            writer.Write((int)args.Length);
                        foreach (string s in args)
                        {
                            writer.Write(s);
                        }
                    }
                }
                return 0;
            }
            catch
            {
                // On failure the output is null and the result -1, so callers must check the
                // return value before using the data.
                encodedData = null;
                return -1;
            }
        }

        /// <summary>
        /// Reads length-prefixed strings starting at startPos; a stringCnt of 0 means an int32
        /// count is read from the data first.
        /// </summary>
        public int DecodeStrings(byte[] data, int startPos, int stringCnt, out string[] args)
        {
            args = null;
            try
            {
                using (System.IO.MemoryStream mem = new System.IO.MemoryStream(data))
                {
                    mem.Seek(startPos, System.IO.SeekOrigin.Begin);
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(mem))
                    {
                        if (stringCnt == 0)
                        {
                            stringCnt = reader.ReadInt32();
                        }
                        args = new string[stringCnt];
                        for (int i = 0; i < stringCnt; i++)
                        {
                            args[i] = reader.ReadString();
                        }
                        // The position is absolute within data, so it can be passed as the next
                        // startPos or used as the start of the bytes that follow.
                        return (int)mem.Position; //position where stuffs are parsed till now
                    }
                }
            }
            catch
            {
                // Any read failure, such as truncated data or a bad startPos, returns -1; args may
                // then hold a partly filled array, so callers test for a negative result first.
                return -1; //error decoding
            }
        }

        /// <summary>
        /// Holds one or two values of each basic type; the strings start empty rather than null.
        /// </summary>
        public class ArgsAll
        {
            public int argi;
            public int argi2;
            public float argf;
            public double argd;
            public bool argb;
            public string argStr = "";
            public string argStr2 = "";
        }
    }
}
