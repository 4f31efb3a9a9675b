/*
 * Turns typed calls into byte buffers for one caller-supplied transport delegate, then reads error
 * and status messages back out of the reply buffer. The generic RPCCmd and RPCQuery overloads
 * serialise their arguments through MyMarshal, send them with a command code, and parse the reply;
 * RPCQuery also extracts one typed value. The MIPI methods instead lay out a fixed binary record
 * with BinaryWriter, after AddCmdCodeVC has merged the virtual channel into the command code, and
 * send it under one of four RPCCmds codes. The delegate is the only state.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels.Tcp;
using System.IO.Pipes;

using System.Windows.Forms;
using System.IO.Compression;

using PGCommLib;
using BelriTia;
using DPhyGenCtlRPC;

namespace DPhyGenCtlRPC
{
    public class RPCScript
    {
        /// <summary>
        /// The only transport; every send goes through it. If the delegate is null, sending throws
        /// NullReferenceException, and only the MIPI methods' catch blocks turn that into FAIL.
        /// </summary>
        public RPCScript.RPCCmdDelegate RPCCommand;

        public RPCScript(RPCCmdDelegate rpcCommand)
        {
            this.RPCCommand = rpcCommand;
        }

        /// <summary>
        /// Both messages start as empty strings, so they hold "" unless ParseArgs replaces them.
        /// </summary>
        private void ParseResponse(byte[] resp, out string errMsg, out string statusMsg )
        {
            errMsg = "";
            statusMsg = "";

            MyMarshal.ParseArgs(resp, ref errMsg, ref statusMsg);
        }

        /// <summary>
        /// respVal starts as default(T): null for a reference type such as byte[], 0 for an int.
        /// </summary>
        private void ParseResponse<T>(byte[] resp, out T respVal, out string errMsg, out string statusMsg )
        {
            errMsg = "";
            statusMsg = "";
            respVal = default(T);

            // A reply without a value (e.g. after an error) still carries the messages.
            if (MyMarshal.ParseArgs(resp, ref respVal, ref errMsg, ref statusMsg) < 0)
                MyMarshal.ParseArgs(resp, ref errMsg, ref statusMsg);
        }

        /// <summary>
        /// Sends no argument buffer. The result is the delegate's code and does not reflect whether
        /// the reply parsed.
        /// </summary>
        public int RPCCmd(int cmdCode, ref string errMsg, ref string statusMsg)
        {
            byte[] resp = null;
            int retVal = RPCCommand(cmdCode, null, ref resp);

            ParseResponse(resp, out errMsg, out statusMsg);

            return retVal;
        }

        public int RPCCmd<T1>(int cmdCode, T1 arg1, ref string errMsg, ref string statusMsg)
        {
            byte[] a;
            byte[] resp = null;
            // On a marshalling failure the method returns FAIL without calling the delegate.
            // errMsg and statusMsg are ref, not out, so they keep whatever the caller passed in.
            if (MyMarshal.MarshalArgs(out a, arg1) < 0)
                return (int)ErrorCodes.FAIL;

            int retVal = RPCCommand(cmdCode, a, ref resp);
            ParseResponse(resp, out errMsg, out statusMsg);

            return retVal;
        }

        /// <summary>
        /// Same flow as the one-argument overload; MarshalArgs receives the arguments in parameter
        /// order.
        /// </summary>
        public int RPCCmd<T1, T2>(int cmdCode, T1 arg1, T2 arg2, ref string errMsg, ref string statusMsg)
        {
            byte[] a;
            byte[] resp = null;
            if (MyMarshal.MarshalArgs(out a, arg1, arg2) < 0)
                return (int)ErrorCodes.FAIL;

            int retVal = RPCCommand(cmdCode, a, ref resp);

            ParseResponse(resp, out errMsg, out statusMsg);

            return retVal;
        }

        public int RPCCmd<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, ref string errMsg, ref string statusMsg)
        {
            byte[] a;
            byte[] resp = null;
            if (MyMarshal.MarshalArgs(out a, arg1, arg2, arg3) < 0)
                return (int)ErrorCodes.FAIL;

            int retVal = RPCCommand(cmdCode, a, ref resp);

            ParseResponse(resp, out errMsg, out statusMsg);

            return retVal;
        }

        public int RPCCmd<T1, T2, T3, T4>(int cmdCode, T1 arg1, T2 arg2, T3 arg3, T4 arg4, ref string errMsg, ref string statusMsg)
        {
            byte[] a;
            byte[] resp = null;
            if (MyMarshal.MarshalArgs(out a, arg1, arg2, arg3, arg4) < 0)
                return (int)ErrorCodes.FAIL;

            int retVal = RPCCommand(cmdCode, a, ref resp);

            ParseResponse(resp, out errMsg, out statusMsg);

            return retVal;
        }

        /// <summary>
        /// Sends no arguments and parses the reply's value as a byte array into respVal, which
        /// ParseResponse first resets to null.
        /// </summary>
        internal int RPCQuery<T1>(int cmdCode, ref byte[] respVal, ref string errMsg, ref string statusMsg)
        {
            byte[] a = null;  // No args to marshal.
            byte[] resp = null;
            int retVal = RPCCommand(cmdCode, a, ref resp);

            ParseResponse(resp, out respVal, out errMsg, out statusMsg);

            return retVal;
        }

        /// <summary>
        /// T1 is the argument type and T2 the reply value type. On a marshalling failure, respVal
        /// is left as the caller set it.
        /// </summary>
        internal int RPCQuery<T1, T2>(int cmdCode, T1 arg1, ref T2 respVal, ref string errMsg, ref string statusMsg)
        {
            byte[] a;
            byte[] resp = null;
            if (MyMarshal.MarshalArgs(out a, arg1) < 0)
                return (int)ErrorCodes.FAIL;

            int retVal = RPCCommand(cmdCode, a, ref resp);

            ParseResponse(resp, out respVal, out errMsg, out statusMsg);

            return retVal;
        }

        internal int RPCQuery<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, ref T3 respVal, ref string errMsg, ref string statusMsg)
        {
            byte[] a;
            byte[] resp = null;
            if (MyMarshal.MarshalArgs(out a, arg1, arg2) < 0)
                return (int)ErrorCodes.FAIL;

            int retVal = RPCCommand(cmdCode, a, ref resp);

            ParseResponse(resp, out respVal, out errMsg, out statusMsg);

            return retVal;
        }

        /// <summary>
        /// Only codes whose bits 8 to 11 equal DSI_CMD_MASK or CSI_CMD_MASK receive a virtual
        /// channel; any other code returns success unchanged, and VC is not checked. DSI accepts VC
        /// 0 to 3 and CSI accepts 0 to 15. An out-of-range VC returns PARAM_VAL_OUT_OF_RANGE with
        /// errMsg set and cmdCode untouched.
        /// </summary>
        public int AddCmdCodeVC(ref int cmdCode, int VC, ref string errMsg)
        {
            bool isDSICmd = (cmdCode & 0x0f00) == RPCDefs.DSI_CMD_MASK;
            bool isCSICmd = (cmdCode & 0x0f00) == RPCDefs.CSI_CMD_MASK;

            if (isDSICmd || isCSICmd)
            {
                int maxVC = isDSICmd ? 3 : 15;
                if (VC < 0 || VC > maxVC)
                {
                    errMsg = string.Format("VC out of range ({0})", VC);
                    return (int)ErrorCodes.PARAM_VAL_OUT_OF_RANGE;
                }

                // VC is split: its low two bits go to bits 6 to 7, and the rest goes from bit 12
                // up. For FRAME_START (0x500) with VC 5 the result is 0x500 | (1 << 6) | (1 << 12)
                // = 0x1540. A DSI VC is at most 3, so its high part is always 0.
                cmdCode |= (VC & 0x03) << 6; // Set the lo bits in place.
                cmdCode |= (VC >> 2) << 12; // Set the hi bits in place.
            }

            return (int)ErrorCodes.OPERATION_SUCCESSFUL;
        }


        /// <summary>
        /// Returns the number of bytes BinaryWriter.Write(string) emits for fn: the ASCII byte
        /// count plus its 7-bit length prefix. "abc" gives 3 + 1 = 4, and a 200-byte name gives 200
        /// + 2 = 202. The writers below use the same ASCII encoding, so the counts agree. A null fn
        /// throws ArgumentNullException from GetByteCount.
        /// </summary>
        public int GetStringSerializingLength(string fn)
        {
            Encoding enc = Encoding.ASCII;
            int fnBytes = enc.GetByteCount(fn);

            int prefixBytes = 1;    // BinaryWriter's 7-bit encoded length: 1 byte below 128, 2 below 16384, ...
            for (int n = fnBytes; n >= 0x80; n >>= 7) prefixBytes++;
            return fnBytes + prefixBytes;
        }

        /// <summary>
        /// Builds the record sent under EXECUTE_MIPI_COMMAND: seven little-endian int32 values
        /// (cmdCode with VC merged, DCSCmdCode, BTA as 1 or 0, DTMode, arg1, arg2, arg3), then fn
        /// with its length prefix, then data's raw bytes with no length of their own. The receiver
        /// can therefore only find data's length from the end of the buffer. For fn "x.bin" and 10
        /// data bytes, the buffer is 28 + 6 + 10 = 44 bytes.
        /// </summary>
        public int MIPICmd(int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
                           int arg1, int arg2, int arg3,
                           string fn, byte[] data, ref string errMsg, ref string statusMsg)
        {
            int retCode;
            byte[] resp = null;

            // A VC range error returns before any buffer is built or sent, leaving statusMsg
            // unchanged.
            retCode = AddCmdCodeVC(ref cmdCode, VC, ref errMsg);
            if (retCode != (int)ErrorCodes.OPERATION_SUCCESSFUL)
                return retCode;

            // Calculate the size of the (serialized) command buffer.
            int bufferSize = sizeof(int) * 7 + GetStringSerializingLength(fn);
            if (data != null)
                bufferSize += data.Length;

            try
            {
                // Create the (serialized) command buffer for the RPC call.
                byte[] cmdBuffer = new byte[bufferSize];
                // A MemoryStream over a fixed array cannot grow, so the computed size must match
                // the writes exactly. A shortfall throws NotSupportedException on write, which the
                // catch turns into FAIL; a surplus sends trailing zero bytes. Adding a field means
                // updating the size sum above.
                using (MemoryStream strm = new MemoryStream(cmdBuffer))
                using (BinaryWriter bw = new BinaryWriter(strm, Encoding.ASCII))
                {
                    bw.Write(cmdCode);
                    bw.Write(DCSCmdCode);
                    bw.Write(BTA ? 1 : 0);
                    bw.Write(DTMode);
                    bw.Write(arg1);
                    bw.Write(arg2);
                    bw.Write(arg3);
                    bw.Write(fn);

                    if (data != null)
                        bw.Write(data);
                }

                retCode = RPCCommand((int)RPCCmds.EXECUTE_MIPI_COMMAND, cmdBuffer, ref resp);

                ParseResponse(resp, out errMsg, out statusMsg);
                return retCode;
            }
            catch (Exception ex)
            {
                // The exception text goes to the console, and the caller sees only FAIL.
                Console.Write(ex.ToString());
                return (int)ErrorCodes.FAIL;
            }
        }

        /// <summary>
        /// Same record as MIPICmd, but with cmdName written first as a length-prefixed ASCII
        /// string, and sent under ADD_MIPI_COMMAND. The size adds both strings' serialised lengths.
        /// Unlike MIPICmd, its catch returns FAIL without logging.
        /// </summary>
        public int AddMIPICmd(string cmdName, int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
                              int arg1, int arg2, int arg3,
                              string fn, byte[] data, ref string errMsg, ref string statusMsg)
        {
            int retCode;
            byte[] resp = null;

            retCode = AddCmdCodeVC(ref cmdCode, VC, ref errMsg);
            if (retCode != (int)ErrorCodes.OPERATION_SUCCESSFUL)
                return retCode;

            // Calculate the size of the (serialized) command buffer.
            int bufferSize = sizeof(int) * 7 +
                             GetStringSerializingLength(fn) +
                             GetStringSerializingLength(cmdName);

            if (data != null)
                bufferSize += data.Length;

            try
            {
                // Create the (serialized) command buffer for the RPC call.
                byte[] cmdBuffer = new byte[bufferSize];
                using (MemoryStream strm = new MemoryStream(cmdBuffer))
                using (BinaryWriter bw = new BinaryWriter(strm, Encoding.ASCII))
                {
                    bw.Write(cmdName);
                    bw.Write(cmdCode);
                    bw.Write(DCSCmdCode);
                    bw.Write(BTA ? 1 : 0);
                    bw.Write(DTMode);
                    bw.Write(arg1);
                    bw.Write(arg2);
                    bw.Write(arg3);
                    bw.Write(fn);

                    if (data != null)
                        bw.Write(data);
                }

                retCode = RPCCommand((int)RPCCmds.ADD_MIPI_COMMAND, cmdBuffer, ref resp);
                ParseResponse(resp, out errMsg, out statusMsg);

                return retCode;
            }
            catch
            {
                return (int)ErrorCodes.FAIL;
            }
        }

        /// <summary>
        /// Extends the MIPICmd record to eleven int32 values: customECC, customCRC, errByteOff and
        /// errByteMask follow arg3 and come before fn, giving 44 bytes of fixed fields. Sent under
        /// EXECUTE_IMPAIRED_MIPI_COMMAND.
        /// </summary>
        public int ImpairedMIPICmd(int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
                                   int arg1, int arg2, int arg3,
                                   int customECC, int customCRC, int errByteOff, int errByteMask,
                                   string fn, byte[] data, ref string errMsg, ref string statusMsg)
        {
            int retCode;
            byte[] resp = null;

            retCode = AddCmdCodeVC(ref cmdCode, VC, ref errMsg);
            if (retCode != (int)ErrorCodes.OPERATION_SUCCESSFUL)
                return retCode;

            // Calculate the size of the (serialized) command buffer.
            int bufferSize = sizeof(int) * 11 + GetStringSerializingLength(fn);
            if (data != null)
                bufferSize += data.Length;

            try
            {
                // Create the (serialized) command buffer for the RPC call.
                byte[] cmdBuffer = new byte[bufferSize];
                using (MemoryStream strm = new MemoryStream(cmdBuffer))
                using (BinaryWriter bw = new BinaryWriter(strm, Encoding.ASCII))
                {
                    bw.Write(cmdCode);
                    bw.Write(DCSCmdCode);
                    bw.Write(BTA ? 1 : 0);
                    bw.Write(DTMode);
                    bw.Write(arg1);
                    bw.Write(arg2);
                    bw.Write(arg3);
                    bw.Write(customECC);
                    bw.Write(customCRC);
                    bw.Write(errByteOff);
                    bw.Write(errByteMask);
                    bw.Write(fn);

                    if (data != null)
                        bw.Write(data);
                }

                retCode = RPCCommand((int)RPCCmds.EXECUTE_IMPAIRED_MIPI_COMMAND, cmdBuffer, ref resp);
                ParseResponse(resp, out errMsg, out statusMsg);

                return retCode;
            }
            catch
            {
                return (int)ErrorCodes.FAIL;
            }
        }

        /// <summary>
        /// The impaired record with cmdName in front, sent under ADD_IMPAIRED_MIPI_COMMAND; the
        /// field order otherwise matches ImpairedMIPICmd.
        /// </summary>
        public int AddImpairedMIPICmd(string cmdName, int cmdCode, int DCSCmdCode, bool BTA, int DTMode, int VC,
                                      int arg1, int arg2, int arg3,
                                      int customECC, int customCRC, int errByteOff, int errByteMask,
                                      string fn, byte[] data, ref string errMsg, ref string statusMsg)
        {
            int retCode;
            byte[] resp = null;

            retCode = AddCmdCodeVC(ref cmdCode, VC, ref errMsg);
            if (retCode != (int)ErrorCodes.OPERATION_SUCCESSFUL)
                return retCode;

            // Calculate the size of the (serialized) command buffer.
            int bufferSize = sizeof(int) * 11 +
                             GetStringSerializingLength(fn) +
                             GetStringSerializingLength(cmdName);

            if (data != null)
                bufferSize += data.Length;

            try
            {
                // Create the (serialized) command buffer for the RPC call.
                byte[] cmdBuffer = new byte[bufferSize];
                using (MemoryStream strm = new MemoryStream(cmdBuffer))
                using (BinaryWriter bw = new BinaryWriter(strm, Encoding.ASCII))
                {
                    bw.Write(cmdName);
                    bw.Write(cmdCode);
                    bw.Write(DCSCmdCode);
                    bw.Write(BTA ? 1 : 0);
                    bw.Write(DTMode);
                    bw.Write(arg1);
                    bw.Write(arg2);
                    bw.Write(arg3);
                    bw.Write(customECC);
                    bw.Write(customCRC);
                    bw.Write(errByteOff);
                    bw.Write(errByteMask);
                    bw.Write(fn);

                    if (data != null)
                        bw.Write(data);
                }

                retCode = RPCCommand((int)RPCCmds.ADD_IMPAIRED_MIPI_COMMAND, cmdBuffer, ref resp);
                ParseResponse(resp, out errMsg, out statusMsg);

                return retCode;
            }
            catch
            {
                return (int)ErrorCodes.FAIL;
            }
        }

        /// <summary>
        /// resp is passed by ref so the implementation can hand back a reply buffer. Every caller
        /// here starts it as null and passes it to ParseResponse afterwards.
        /// </summary>
        public delegate int RPCCmdDelegate(int cmd, byte[] args, ref byte[] resp);
    }
  }
