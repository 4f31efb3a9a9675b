/*
 * Manages macros, which are named commands that hold a list of component commands. The editing
 * methods keep a working copy in m_macroCmdList, flagged by m_macro, m_macroEditName and
 * m_macroChanged, until SaveMacro stores it in m_curCmdList. Playback starts in PlayMacro, which
 * looks for an infinite-loop segment and then calls BuildMacro for each sublink. BuildMacro walks
 * the component commands, runs RPC entries at once and handles loop tokens. It uses
 * BuildImagePayload and BuildFrameData for image and video payloads. Packet bytes are gathered in
 * one HS buffer and flushed into the m_dsiToPG program before the program is compiled and run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using BelriTia;
using DPhyGenCtlRPC;
using Jace;

namespace DPhyGen
{
    partial class DPhyGenForm
    {
        /// <summary>
        /// Stores the working list m_macroCmdList under the given name in m_curCmdList. Returns
        /// false and changes nothing if the name belongs to an ordinary command (one with a null
        /// macroList), or if the user declines to replace an existing macro. Otherwise it replaces
        /// or creates the entry, clears the command-modified flag and marks the command set as
        /// modified. MacroSave relies on a false result to stay in edit mode.
        /// </summary>
        private bool SaveMacro(string name)
        {
            UpdateStatusMsg();
            Cmd x = m_curCmdList.Find(cmd => cmd.name == name);
            if (x != null)
            {
                if (x.macroList == null)
                {
                    MsgBox.OK("Can't overwrite existing command with macro by same name.");
                    return false;
                }
                else if (!m_suppressReplaceCmdMsg && MsgBox.OKCancel(String.Format("Replace existing macro definition for {0}?", name)) == false)
                {
                    G.mainFrm.Status("Canceled.");
                    return false;
                }
                else // macro exists and okay to replace
                {
                    // A fresh list is built so that later edits to the working list do not reorder
                    // the saved macro. The Cmd entries in the two lists are the same objects.
                    x.macroList = new List<Cmd>();
                    foreach (Cmd c in m_macroCmdList)
                        x.macroList.Add(c);
                    G.mainFrm.Status(String.Format("Saved changes to macro ({0}).", name));
                }
            }
            else
            {
                x = new Cmd();
                x.name = name;
                // The new container gets an internal cmdDef whose code is INTERNAL_MACRO, since it
                // has no wire command of its own; only its macroList carries content.
                x.cmdDef = new CmdDef(true);
                x.cmdDef.name = "InternalMacro";
                x.cmdDef.cmdCode = (int)DSI2CmdCode.INTERNAL_MACRO;
                x.macroList = new List<Cmd>();
                foreach (Cmd c in m_macroCmdList)
                    x.macroList.Add(c);
                // The entry is inserted in sorted position. The button labels and the name combo
                // are then refreshed so that the new macro can be selected right away.
                Util.AddItemToSortedList(x, m_curCmdList, "Cmd list", true, ref m_sortCmdList);
                UpdateCmdButtonLabels();
                UpdateCmdNameCombo(x, true);
                G.mainFrm.Status(String.Format("New macro saved ({0}).", name));
            }
            SetCmdModified(false);
            m_modified = true;
            return true;
        }

        /// <summary>
        /// Parses the video-mode arguments of a command and passes them to the full BuildFrameData
        /// overload. Each argument that is missing keeps its default: VC 0, Frame Count 1, not
        /// interlaced, Video Error 0. The only side effect on shared state is the virtual channel
        /// written into m_frameTiming. Returns a negative error code when parsing or a range check
        /// fails, or when the frame build fails.
        /// </summary>
        public int BuildFrameData(Cmd cmd, ArgList argList, int dstVideoFmt, ref FrameData[] frameData)
        {
            int rc = 0;
            // USERFRAME byte-range syntax is handled only in BuildImagePayload, through argVals,
            // and has no meaning in video mode.
            if (cmd.fileName.ToUpper().StartsWith("USERFRAME"))
                return ERR.RErr(-Err.INVALID_ARG, "Error: video mode command does not support USERFRAME syntax");   // shouldn't happen

            // Handle virtual channel
            int vc = 0;
            if (argList.FindArgIndex("VC") >= 0)
            {
                rc = ParseIntRadixArg(argList, "VC", ref vc);
                if (rc < 0 || vc < 0 || vc > 15)
                    return ERR.RErr(-Err.INVALID_ARG, "Virtual channel must be integer between 0 and 15 (inclusive).");
            }
            // This runs even when VC is absent, so m_frameTiming is reset to channel 0 rather than
            // keeping the channel left by an earlier command.
            m_frameTiming.SetVirtChan(vc);

            // handle fameCnt
            int frameCnt = 1;
            if (argList.FindArgIndex("Frame Count") >= 0)
            {
                rc = ParseIntRadixArg(argList, "Frame Count", ref frameCnt);
                if (rc < 0)
                    return ERR.RErr(-Err.INVALID_ARG, "Can't parse integer Frame Count.");
                // A frame count of zero is rejected outright; a video-mode command must produce at
                // least one frame.
                if (frameCnt == 0)
                    return ERR.RErr(-Err.INVALID_ARG, "FrameCnt must be greater than zero for video-mode command.");
            }

            // handle Interlace
            bool interlace = false;
            if (argList.FindArgIndex("Interlaced") >= 0)
            {
                int tmp = 0;
                rc = ParseIntRadixArg(argList, "Interlaced", ref tmp);
                // Only 0 or 1 is accepted. Interlace also requires a command code for which
                // IsDSIVideoInterlaceCapable is true.
                if (rc < 0 || (tmp != 0 && tmp != 1))
                    return ERR.RErr(-Err.INVALID_ARG, "Interlace value should be 0 or 1.");
                interlace = (tmp == 1);

                // Other checks... do we have YCbCr
                if (interlace && !cmd.IsDSIVideoInterlaceCapable((int)cmd.cmdDef.cmdCode))
                    return ERR.RErr(-Err.INVALID_ARG, "Only YCbCr video modes support interlace.");
            }

            // handle Error
            int errorDur = 0;
            if (argList.FindArgIndex("Video Error") >= 0)
            {
                rc = ParseIntRadixArg(argList, "Video Error", ref errorDur);
                if (rc < 0)
                    return ERR.RErr(-Err.INVALID_ARG, "Can't parse Video Error as integer.");
            }

            // handle userDataType (compression video only)
            int userDataType = 0;
            int compressFrameBits = 0;
            // Besides answering the question, this call fills compressFrameBits, which is passed
            // on to the frame builder.
            bool isCSICompressionVideoCmd = m_dphyPkt.IsCSICompressionVideoCmd((int)cmd.cmdDef.cmdCode, m_standard, ref compressFrameBits);
            // Compression video takes its data type from the User DataType argument. Every other
            // command uses its own command code as the data type.
            if (isCSICompressionVideoCmd)
            {
                rc = ParseIntRadixArg(argList, "User DataType", ref userDataType);
                if (rc < 0)
                    return PSError(rc, String.Format("Error: can't parse User DataType"));
            }
            else
                userDataType = (int)cmd.cmdDef.cmdCode;

            rc = BuildFrameData(
                cmd: cmd,
                frameCnt: frameCnt,
                dstVideoFmt,
                userDataType,
                interlace,
                isCSICompressionVideoCmd,
                compressFrameBits,
                errorDur,
                false,
                m_allowImageRescaling,
                true,
                m_frameTiming,
                ref frameData);
            if (rc < 0)
            {
                // After an out-of-memory failure the partly built frames are dropped and a
                // collection is forced, so the large pixel buffers are freed before the error
                // propagates.
                if (rc == -Err.OUT_OF_MEMORY)
                {
                    frameData = null;
                    GC.Collect();
                }
                return rc;
            }
            return (int)Err.NO_ERROR;
        }

        /// <summary>
        /// Fills the payload of one command with image bytes. Write-memory commands take File
        /// Offset and Write Len from their arguments and use m_wmVideoFormat. Other commands get a
        /// video format from m_dphyPkt; a negative format means no image, and the method returns
        /// with offset and length 0. It builds a single frame, checks that the byte range fits, and
        /// points cmd.payload at the pixels. Write-memory commands then also get a partition length
        /// and, in split-image mode, a half-width image.
        /// </summary>
        public int BuildImagePayload(Cmd cmd, ref int byteOffset, ref int byteLen, ref int dstVideoFmt, ref int wmPartLen, ref FrameData[] frameData)
        {
            int rc = (int)Err.NO_ERROR;
            // Both outputs are reset first, so every early return leaves an empty byte range.
            byteOffset = 0;
            byteLen = 0;

            bool isWriteMemCmd = cmd.IsWriteMemCmd(m_standard);
            if (isWriteMemCmd)
            {                
                dstVideoFmt = m_wmVideoFormat;
                ArgList argList = BuildBaseCmdArgList(cmd);
                rc = argList.ParseIntRadixArg("File Offset", ref byteOffset);
                if (rc < 0)
                    return (int)ERR.m_errorCode;
                rc = argList.ParseIntRadixArg("Write Len", ref byteLen);
                if (rc < 0)
                    return (int)ERR.m_errorCode;
            }
            else
            {
                m_dphyPkt.GetVideoFormat(cmd, m_standard, m_rawIsBayer, ref dstVideoFmt);
                if (dstVideoFmt < 0)       // not a video command
                    return (int)Err.NO_ERROR;

                // For USERFRAME, argVals[1] and argVals[2] hold the byte offset and length as
                // integers in any radix that ParseIntRadix accepts.
                if (cmd.fileName.ToUpper().StartsWith("USERFRAME"))
                {
                    if (!Util.ParseIntRadix(cmd.argVals[1], ref byteOffset))
                        return ERR.RErr(-Err.FAIL, "Can't parse Arg1 as integer byte offset: " + cmd.argVals[1]);
                    if (!Util.ParseIntRadix(cmd.argVals[2], ref byteLen))
                        return ERR.RErr(-Err.FAIL, "Can't parse Arg2 as integer byte length: " + cmd.argVals[2]);
                }
            }

            // When video mode in macros is on, BuildMacro builds the frames of video commands
            // itself through the argument-list overload, so nothing is built here. frameData is
            // then left unchanged.
            if (!isWriteMemCmd && m_enableVideoModeInMacro && dstVideoFmt >= 0)
                return (int)Err.NO_ERROR;

            rc = BuildFrameData(
                cmd: cmd,
                frameCnt: 1,
                dstVideoFmt,
                cmd.cmdDef.cmdCode,
                false,
                false,
                0,
                0,
                true,
                m_allowImageRescaling,
                false,
                m_frameTiming,
                ref frameData);
            if (rc < 0)
                return rc;

            // ensure offset and length are inbounds, and set them to whole image if default invoked.
            if (byteOffset + byteLen > frameData[0].pixels.Length)
                return ERR.RErr(-Err.FAIL,
                    String.Format("Error: invalid offset ({0}) and length ({1}) for the output frame size ({2})", byteOffset, byteLen, frameData[0].pixels.Length));

            // The payload refers to the pixel array of the first frame, and the segment offset and
            // length choose the bytes to send. The range check above passes a zero length whenever
            // the offset is inside the frame.
            cmd.payload = frameData[0].pixels;
            cmd.payloadSegLen = byteLen;
            cmd.payloadSegOff = byteOffset;

            // Only write-memory commands get past this point. The first matching rule sets the
            // partition length: partitioning disabled gives 65535 (one partition), binary data
            // uses m_wmPartLen, DSC uses the chunk geometry, line quantizing rounds down to whole
            // lines, and otherwise m_wmPartLen is used.
            if (!isWriteMemCmd)
                return (int)Err.NO_ERROR;                   // nothing more for video commands

            // Handle Write Memory Partitions
            if (!m_wmPartEnable)
                wmPartLen = ushort.MaxValue;       // i.e. don't break into partitions
            else if (frameData[0].isBinary)
                wmPartLen = m_wmPartLen;
            else if (dstVideoFmt == (int)VideoFormat.DCS)
            {
                if (frameData[0].dscImage == null)
                    return ERR.RErr(-Err.FAIL, "Error building DSC compressed frame");
                // Each partition holds one DSC chunk. If chunks are not sent one per packet, it
                // holds a whole line of chunks: chunkSize 300 with 4 chunks per line gives 1200
                // bytes.
                wmPartLen = frameData[0].dscImage.chunkSize;
                if (!m_DSCConfig.oneChunkPerPacket)
                    wmPartLen *= frameData[0].dscImage.chunksPerLine;                   // make partition length a mutlple of chunk line/size
            }
            else if (m_wmQuantToLineLenMultiple)
            {
                int bytesPerLine = frameData[0].bytesPerLine;
                if (bytesPerLine == 0)
                    return ERR.RErr(-Err.FAIL, "Internal error: unknown pixel format");
                // Rounds down to whole lines. With m_wmPartLen 1000 and 300 bytes per line this
                // gives 300 * 3 = 900. A line longer than m_wmPartLen rounds to 0, which is
                // reported as an error.
                wmPartLen = bytesPerLine * (m_wmPartLen / bytesPerLine);
                if (wmPartLen == 0)
                    return ERR.RErr(-Err.FAIL, "Can't quantize WriteMemory partition length to multiple of line length");
            }
            else
                wmPartLen = m_wmPartLen;

            // A Write Len of zero selects the whole frame; this happens after the bounds check.
            if (byteLen == 0)
                byteLen = frameData[0].pixels.Length;

            //
            //  Post process pixels if in split-image mode
            //
            if (m_hwConfig.MasterSlave() && m_frameTiming.SplitImageMode())
            {
                // In master/slave split-image mode each unit sends half of every line. The offset,
                // the length and the partition length are therefore halved, and odd values are
                // rejected because halving them would drop a byte. Example: offset 10 and length
                // 4000 become 5 and 2000. DSC frames are not supported here.
                if (dstVideoFmt == (int)VideoFormat.DCS)
                    return ERR.RErr(-Err.FAIL, "WriteMemory does not support DSC compression in split-image mode");
                if ((byteOffset & 0x1) == 1)
                    return ERR.RErr(-Err.FAIL, "WriteMemory File Offset must be even in split image mode");
                byteOffset = byteOffset / 2;
                if ((byteLen & 0x1) == 1)
                    return ERR.RErr(-Err.FAIL, "WriteMemory Write Len must be even in split image mode");
                byteLen = byteLen / 2;
                wmPartLen = wmPartLen / 2;

                if ((frameData[0].X & 0x1) == 1)
                    return ERR.RErr(-Err.FAIL, "Image width in pixels must be even in split image mode");
                frameData[0].X /= 2;
                int bytesPerLine = frameData[0].bytesPerLine;
                int bytesPerHalfLine = bytesPerLine / 2;
                if ((bytesPerLine & 0x1) == 1)
                    return ERR.RErr(-Err.FAIL, "Image width in bytes must be even in split image mode");
                frameData[0].bytesPerLine = bytesPerHalfLine;

                int byteInx = IsSlave() ? bytesPerHalfLine : 0;
                int destInx = 0;
                for (int lineno = 0; lineno < frameData[0].Y; lineno++)
                {
                    Array.Copy(frameData[0].pixels, byteInx, frameData[0].pixels, destInx, bytesPerHalfLine);
                    byteInx += bytesPerLine;
                    destInx += bytesPerHalfLine;
                }
                // The array is cut down to the packed half-lines. Array.Resize returns a new
                // array, so cmd.payload is pointed at it again along with the halved segment
                // values.
                Array.Resize<byte>(ref frameData[0].pixels, bytesPerHalfLine * frameData[0].Y);
                cmd.payload = frameData[0].pixels;
                cmd.payloadSegLen = byteLen;
                cmd.payloadSegOff = byteOffset;
            }
            return (int)Err.NO_ERROR;
        }

        /// <summary>
        /// Builds a non-packet PPI_LP_DELAY command whose two arguments are the delay in
        /// microseconds and the LP state, both stored as strings. BuildMacro uses it for the 0.1 us
        /// LP11 pad and for the gaps between write-memory partitions.
        /// </summary>
        public Cmd BuildLPDelayCmd(double dlyInUs, int LPState)
        {

            Cmd newCmd = new Cmd();
            newCmd.cmdDef = CmdDefs.FindNonPktCmdCmdDef((int)DSI2Codes.NonPktType.PPI_LP_DELAY);
            newCmd.dcsCmdDef = null;
            newCmd.argVals[0] = dlyInUs.ToString();
            newCmd.argVals[1] = LPState.ToString();
            return newCmd;
        }

        /// <summary>
        /// Appends macroList entries from macroStartInx through macroStartInx + macroCnt - 1 to the
        /// current m_dsiToPG program and returns a negative code on failure. PKT_ONLY packets are
        /// gathered in hsPkt, with count holding the bytes in use, and flushed as one HS burst by
        /// AddHSAggPkt. Other command types and video sequences go into the program directly.
        /// clkIsOn is carried across calls. init remains true until data is first added; if it is
        /// still true at the end, a minimum LP11 block is appended.
        /// </summary>
        public int BuildMacro(Cmd macroCmd, int macroStartInx, int macroCnt, bool initLP11Pad, bool init, int subLinkInx, ref bool clkIsOn) 
        {
            int argVC = 0;
            int argVCPrev = 0;
            int rc = 0;
            int count = 0;
            int lastErrnoCmdIndex;
            int encIndex = 0;
            // This single 32,000,000-byte buffer holds every packet of the current HS burst. The
            // finally block drops it and forces a collection.
            byte[] hsPkt = new byte[32000000];
            bool scrambling = m_enableDSIScrambling && m_isDSI;
            Cmd newCmd = null;
            Cmd partDlyCmd = null;
            Cmd ppsCmd = null;
            ArgList payloadArgList;
            FrameData[] frameData = null;

            int videoFormat = 0;
            int aggPktDataLen;
            int partSize;
            int partCnt;

            // for img byte stuff
            int imgOffset;
            int imgLen;

            // Loop Handling
            int loopStartInx = 0;
            int loopCnt = 0;
            int loopIteration = 0;

            // An empty range returns success without touching the program or the abort state.
            if (macroCnt == 0)        // could be a null macro
                return (int)Err.NO_ERROR;

            // Marks the build as abortable until the finally block clears it. The partition loop
            // polls G.m_dsiToPG.m_abort.
            SetAbortProcessState(true);
            try
            {
                m_dsiToPG.ResetZeroPos();
                // The end index is exclusive. With start 3 and count 4 it is 7, and the last
                // command examined is at index 6.
                lastErrnoCmdIndex = macroStartInx + macroCnt;       // one past the last index to be added
                Cmd lastCmd = macroCmd.macroList[lastErrnoCmdIndex - 1];
                // The leading LP11 pad is kept only if the last command in the range is an
                // internal macro or an END_OF_BURST command.
                if (lastCmd.cmdDef.cmdCode != (int)CTL.INTERNAL_MACRO && lastCmd.cmdDef.cmdCode != (int)CTL.END_OF_BURST)
                    initLP11Pad = false;
                
                // Identify each command; packetized commands are built into the HS buffer and flushed
                // to the program as a burst, non-packetized commands are added to the program directly
                for (encIndex = macroStartInx; encIndex < lastErrnoCmdIndex; encIndex++)
                {
                    bool dataIsVideo = true;
                    bool writingImage = false;
                    imgOffset = 0;
                    imgLen = 0;
                    partSize = 0;
                    aggPktDataLen = 0;
                    Cmd cmd;
                    // The pad is a 0.1 us LP11 delay placed before the first real command.
                    // Decrementing encIndex makes the loop increment land on the same index again,
                    // so that command is still processed. The zero position is marked where the
                    // pad is about to be added.
                    if (initLP11Pad)
                    {
                        cmd = BuildLPDelayCmd(.1, (int)DSI2Codes.PPI.LP11);    // 100 ns
                        initLP11Pad = false;   // don't init again
                        encIndex--;            // go back one so that the current cmd add doesn't get skipped  
                        m_dsiToPG.MarkZeroPos();
                    }
                    else
                        cmd = new Cmd(macroCmd.macroList[encIndex]);

                    // handle RPC and loop commands
                    if (cmd.cmdDef.cmdCode == (int)CTL.INTERNAL_MACRO)
                    {
                        // An internal-macro entry whose nonPktCmd carries DT_HS_CONTINUOUS_CMD is
                        // an RPC command. Its code is nonPktCmd with that flag removed. It runs at
                        // once through UIProcessRPCCmd and adds nothing to the program. After a
                        // successful INIT_FLE or GO_FLE, the link parameters of the program
                        // builder are refreshed.
                        if (cmd.cmdDef.nonPktCmd.IsFlagSet(Data.DT_HS_CONTINUOUS_CMD))
                        {
                            byte[] RPCCmdData = null;
                            cmd.cmdDef.nonPktCmd &= ~(int)Data.DT_HS_CONTINUOUS_CMD;
                            int RPCCmdCode = cmd.cmdDef.nonPktCmd;
                            byte[] payload = cmd.payload;
                            rc = UIProcessRPCCmd(RPCCmdCode, payload, out RPCCmdData);
                            if (rc == (int)Err.NO_ERROR)
                            {
                                if (RPCCmdCode == (int)PktCmd.INIT_FLE || RPCCmdCode == (int)PktCmd.GO_FLE)
                                {
                                    rc = m_dsiToPG.UpdateLinkParams(m_lpClkFreq, m_DPhyTiming);
                                }
                            }
                            if (rc < 0)
                            {
                                PSError(rc, String.Format("Error adding macro command #{0} ({1}) to macro.\n   ({2})",
                                    encIndex + 1, cmd.name, ERR.m_errorMsg));
                                return -Err.FAIL;
                            }
                            continue;
                        } else if (cmd.cmdDef.nonPktCmd == TOKEN_TYPE_3D_MODE)
                        {
                            // This token opens a finite loop. Nesting is refused, and the count in
                            // argVals[0] must parse and be above 0; infinite loops (count 0) are
                            // split out beforehand by PlayMacro. The loop start index is
                            // remembered for LOOP_END.
                            if (loopCnt != 0)
                            {
                                PSError(rc, String.Format("Error adding macro command #{0} ({1}) to macro.\n   ({2})",
                                    encIndex + 1, cmd.name, "LOOP_START encountered while already in loop"));
                                return -Err.FAIL;
                            }
                            if (!Util.ParseIntRadix(cmd.argVals[0], ref loopCnt))
                            {
                                PSError(rc, String.Format("Error adding macro command #{0} ({1}) to macro.\n   ({2})",
                                    encIndex + 1, cmd.name, "Can't loop count argument as integer"));
                                return -Err.FAIL;
                            }
                            if (loopCnt <= 0)
                            {
                                PSError(rc, String.Format("Error adding macro command #{0} ({1}) to macro.\n   ({2})",
                                    encIndex + 1, cmd.name, "Loop count must be greater then 0 for inserted or measured macros"));
                                return -Err.FAIL;
                            }
                            loopStartInx = encIndex;
                            loopIteration = 0;
                            continue;
                        } else if (cmd.cmdDef.nonPktCmd == (int)DSI2CmdCode.LOOP_END)
                        {
                            if (loopCnt == 0)
                            {
                                PSError(rc, String.Format("Error adding macro command #{0} ({1}) to macro.\n   ({2})",
                                    encIndex + 1, cmd.name, "LOOP_END encountered without LOOP_START"));
                                return -Err.FAIL;
                            }
                            // Each LOOP_END counts one pass. With loopCnt 3, the first two
                            // LOOP_ENDs jump back and the third falls through, so the body runs 3
                            // times. Setting encIndex to the start index lets the loop increment
                            // resume at the first body command.
                            loopIteration++;
                            if (loopIteration >= loopCnt)
                            {
                                loopCnt = 0;
                                continue;
                            } else
                            {
                                encIndex = loopStartInx;        // continue with the command after the loop start
                                continue;
                            }
                        }
                        else if (cmd.cmdDef.nonPktCmd == (int)DSI2CmdCode.END_OF_LOOP)
                        {
                            // END_OF_LOOP is refused inside macros.
                            PSError(-Err.FAIL, String.Format("Error adding macro command #{0} ({1}) to macro.\n   ({2})",
                                encIndex + 1, cmd.name, "Command type not supported in macro"));
                            return -Err.FAIL;
                        }
                    }
                    
                    // A write-memory command is held back and sent as one or more partitions plus
                    // optional delay commands, not as a single command.
                    bool hold = cmd.IsWriteMemCmd(m_standard);
                    rc = BuildImagePayload(cmd, ref imgOffset, ref imgLen, ref videoFormat, ref partSize, ref frameData);
                    if (rc < 0)
                        return rc;
                    
                    // partCnt is the number of inner-loop entries. Write memory with partitioning
                    // enabled needs ceil(imgLen / partSize) data parts: imgLen 10000 with partSize
                    // 4096 gives 1 + 9999 / 4096 = 3. With a partition interval, a delay goes
                    // between parts, giving 5 entries in which even indices are data and odd
                    // indices are delays.
                    partCnt = 1;
                    if (hold)
                    {
                        // aggPktDataLen keeps the starting byte offset, so aggPktDataLen + imgLen
                        // is the end of the image segment used to clip the last part.
                        aggPktDataLen = imgOffset;
                        if (m_wmPartEnable)
                        {
                            // number of partitions needed for the write memory
                            partCnt = 1 + (imgLen - 1) / partSize;
                            if (m_wmPartInterval > 0) // a delay command is inserted between partitions
                                partCnt = partCnt + partCnt - 1; // i.e. 1 + (partCnt-1)*2
                        }
                        // When the DCS command is EXECUTE_FRAME_TRAFFIC, the first part keeps that
                        // command and later parts use WRITEMEMORY_CONTINUE. Otherwise every part
                        // uses WRITEMEMORY_CONTINUE.
                        dataIsVideo = (cmd.dcsCmdDef.DCSCmd == (int)(DSI2Codes.DCS.EXECUTE_FRAME_TRAFFIC));
                        partDlyCmd = BuildLPDelayCmd(m_wmPartInterval, 0x3FF);
                        // For a DSC frame, with auto-send enabled, a Picture Parameter Set command
                        // carrying the frame's PPS buffer is queued ahead of the image on the same
                        // first argument and DT mode. Any exception while building it is ignored;
                        // writingImage is set last, so it is true only if every step succeeded.
                        if (dataIsVideo && videoFormat != 1000 && m_autoSendPPS && frameData[0].videoFormat == (int)VideoFormat.DCS)
                        {
                            // send the picture parameter set ahead of the compressed image, if it can be built
                            try
                            {
                                ppsCmd = new Cmd();
                                ppsCmd.cmdDef = CmdDefs.FindCmdDef("Picture Parameter Set", m_standard);
                                ppsCmd.argVals[0] = cmd.argVals[0];
                                ppsCmd.DTMode = cmd.DTMode;
                                ppsCmd.payload = frameData[0].dscImage.ppsBuf;
                                writingImage = true;
                            }
                            catch
                            {
                            }
                        }
                    }
                    // Index -1 is the PPS entry and exists only when writingImage is true.
                    for (int partIndex = writingImage ? -1 : 0; partIndex < partCnt; partIndex++)
                    {
                        if (G.m_dsiToPG.m_abort)
                        {
                            rc = -Err.ABORTED;
                            return rc;
                        }
                        String statusMsg;
                        int numCmds = macroCmd.macroList.Count;
                        if (numCmds > 1)
                            statusMsg = String.Format("Building macro component command #{0} of {1}", encIndex, numCmds);
                        else
                            statusMsg = String.Format("Building macro component command");

                        if (partCnt > 1)
                            statusMsg += String.Format(" (partition {0} of {1})", partIndex, partCnt);
                        if (loopCnt > 0)
                            statusMsg += String.Format(" (iteration {0} of {1})", loopIteration + 1, loopCnt);
                        G.mainFrm.Status(statusMsg);
                        // m_updateStatusHdr prefixes later status updates with this progress text.
                        // It is cleared in the finally block.
                        m_updateStatusHdr = statusMsg + ":    ";

                        newCmd = cmd;
                        if (partIndex == -1)
                            newCmd = ppsCmd;
                        else if (hold)
                        {
                            // When a partition interval is set, odd indices send the shared delay
                            // command instead of image data.
                            if (m_wmPartInterval > 0 && ((partIndex & 0x1) == 1))
                                newCmd = partDlyCmd;
                            else
                            {
                                // create copy of cmd,  and possibly adjust the DCS and length byte arrays:
                                newCmd = new Cmd(cmd);
                                if (partIndex > 0)
                                    newCmd.hdrSetFlags = 0;                                     // turn on No contig, no DT
                                int dcsCmd;
                                if (partIndex == 0 && dataIsVideo)
                                    dcsCmd = (int)DSI2Codes.DCS.EXECUTE_FRAME_TRAFFIC;
                                else
                                    dcsCmd = (int)DSI2Codes.DCS.WRITEMEMORY_CONTINUE;
                                newCmd.dcsCmdDef = CmdDefs.FindLongWriteDCSCmdDef(dcsCmd);
                                // Each data part sends the next partSize bytes, and the last part
                                // is clipped. With offset 0, imgLen 10000 and partSize 4096 the
                                // parts are 0/4096, 4096/4096 and 8192/1808, because 8192 + 4096
                                // >= 10000 gives 10000 - 8192. Only data parts advance imgOffset.
                                newCmd.payloadSegOff = imgOffset;
                                newCmd.payloadSegLen = partSize;
                                if (imgOffset + partSize >= aggPktDataLen + imgLen)
                                    newCmd.payloadSegLen = aggPktDataLen + imgLen - imgOffset;
                                imgOffset += partSize;
                            }
                        }
                        // The virtual channel is read per command, because the buffered burst must
                        // not mix channels; argVCPrev records the channel of the bytes already in
                        // hsPkt.
                        payloadArgList = BuildBaseCmdArgList(newCmd);
                        int argInt = 0;
                        rc = payloadArgList.ParseIntRadixArg("VC", false, ref argInt);
                        if (rc < 0)
                            return rc;
                        argVC = (int)argInt;
                        int cmdType;
                        // Non-packet internal entries are classified by their nonPktCmd code; all
                        // other commands are classified by their DT mode.
                        if (newCmd.cmdDef.cmdCode == (int)CTL.INTERNAL_MACRO)
                            cmdType = (int)newCmd.cmdDef.nonPktCmd;
                        else
                            cmdType = CmdDTMode(newCmd);
                        // Video commands, other than write memory, are sent as full frame
                        // sequences when video mode in macros is enabled.
                        bool doVideoMode = !hold && m_enableVideoModeInMacro && (videoFormat >= 0);
                        
                        if (count > 0)      // if not first thing in macro, must flush any previous HS command before action
                        {
                            // Buffered bytes are flushed before anything other than a PKT_ONLY
                            // packet, on a change of virtual channel, when one packet per HS burst
                            // is configured, in standard 1, and before a video sequence.
                            // Consecutive PKT_ONLY packets on the same channel therefore share one
                            // burst.
                            if (cmdType != (int)DSI2Codes.DT_Mode.PKT_ONLY ||
                                    ((argVC != argVCPrev) || m_singlePktPerHSBurst || (m_standard == 1)) ||
                                    doVideoMode)
                            {
                                rc = AddHSAggPkt(hsPkt, argVCPrev, false, ref count, ref init, ref clkIsOn);
                                if (rc < 0)
                                    return rc;
                            }
                        }
                        if (doVideoMode)
                        {
                            // A local copy of the frame timing gets this entry's channel and the
                            // current HS bit rate, and its timing is recomputed from the command's
                            // bytes per pixel and the lane count. The frames are then compiled
                            // straight into the program for this sublink.
                            FrameTiming frameTiming = new FrameTiming(m_frameTiming);
                            double bytesPerPix = 0;
                            rc = GetCurrentBytesPerPix(newCmd, false, ref bytesPerPix);
                            if (rc < 0)
                                return rc;

                            // change virtual channel to match entry
                            frameTiming.SetVirtChan(argVC);
                            frameTiming.HSBitRate = m_hsBitRate;
                            frameTiming.UpdateTiming(m_isDSI, bytesPerPix, m_hwConfig.laneCnt);
                            // Build Frame data
                            rc = BuildFrameData(newCmd, payloadArgList, videoFormat, ref frameData);
                            if (rc < 0)
                                return rc;


                            //
                            // send bytes to the hardware
                            // 
                            rc = m_dsiToPG.CompileVideoSeqToMacro(frameTiming, frameData, subLinkInx, ref clkIsOn);
                            if (rc < 0)
                                return rc;
                            init = false;
                        }
                        else if (cmdType == (int)DSI2Codes.DT_Mode.PKT_ONLY)   // incremental build of the HS burst
                        {
                            InitFileCmdSysState(m_frameTiming, newCmd.cmdDef.cmdCode, 0);
                            // BuildPkt appends the packet at offset count and returns the new byte
                            // total. Scrambling applies only to this PKT_ONLY path.
                            rc = m_dphyPkt.BuildPkt(newCmd, payloadArgList, m_standard, scrambling, m_fileCmdSysState, hsPkt, count);
                            if (rc < 0)
                                return rc;
                            count = rc;
                            // A packet that requests BTA ends the burst at once, so the turnaround
                            // follows it.
                            if (newCmd.BTA)
                            {
                                rc = AddHSAggPkt(hsPkt, argVC, newCmd.BTA, ref count, ref init, ref clkIsOn);
                                if (rc < 0)
                                    return rc;
                            }
                        }
                        else
                        {
                            // A PKT command is encoded into the buffer unscrambled. A non-packet
                            // internal command is encoded by EncodeNonPktCmd, and its return value
                            // does not change count. Either way the bytes are then handed straight
                            // to the program.
                            if (cmdType == (int)DSI2Codes.DT_Mode.PKT)
                            {
                                InitFileCmdSysState(m_frameTiming, newCmd.cmdDef.cmdCode, 0);
                                rc = m_dphyPkt.BuildPkt(newCmd, payloadArgList, m_standard, false, m_fileCmdSysState, hsPkt, count);
                                if (rc < 0)
                                    return -999;
                                count = rc;
                            }
                            else if (newCmd.cmdDef.cmdCode == (int)CTL.INTERNAL_MACRO)
                            {
                                rc = EncodeNonPktCmd(newCmd, payloadArgList, hsPkt, true);
                                if (rc < 0)
                                    return rc;
                            }

                            // send the command to the program
                            rc = m_dsiToPG.AddPktData(cmdType, argVC, newCmd.BTA, hsPkt, count, init, true, true, m_clkOffAfterHSBurst, ref clkIsOn);
                            if (rc < 0)
                                return rc;
                            count = rc;             // the count data has the count of the aggregate pkt
                            init = false;
                        }
                        argVCPrev = argVC;
                    }
                }

                // Packets still in the buffer after the last command are flushed as a final burst.
                if (count > 0)      // command in buf prior to LP_11
                {
                    G.mainFrm.Status("Building final macro buffer...");
                    rc = AddHSAggPkt(hsPkt, argVC, false, ref count, ref init, ref clkIsOn);
                    if (rc < 0)
                        return rc;
                }
                if (init)
                    m_dsiToPG.AddMinLP11Block(true, clkIsOn);
            }
            finally
            {
                // This block runs on every exit, including the returns inside the loop. It clears
                // the abort state, the status prefix and the zero position, and then reports one
                // of three cases: abort, a failure tied to a command, or a loop start left open.
                SetAbortProcessState(false);
                m_updateStatusHdr = "";
                m_dsiToPG.ResetZeroPos();

                // The local -999 from a failed PKT build is reported here as a plain failure.
                if (rc == -999)
                    rc = -Err.FAIL;
                if (rc == -Err.ABORTED)
                    PSError(rc, "Aborted.");
                else if (rc < 0 && newCmd != null)
                {
                    // If no error text was recorded, PrintError is called first so that the report
                    // below has a message to show.
                    if (ERR.m_errorMsg == "")
                        PrintError(rc, false);
                    PSError(rc, String.Format("Error adding macro command #{0} ({1}) to macro.\n   ({2})", 
                        encIndex + 1, newCmd.name, ERR.m_errorMsg));
                }
                else if (loopCnt != 0)
                {
                    // An unclosed loop is caught only when no other error occurred. Setting rc
                    // here changes the value returned after the finally block.
                    PSError(-Err.FAIL, String.Format("Error building macro {0}\n   ({1})", 
                        macroCmd.name, "LOOP_START encountered without LOOP_END"));
                    rc = -Err.FAIL;
                }

                hsPkt = null;
                GC.Collect();
            }
            return rc;
        }

        /// <summary>
        /// Finds the first loop whose start token has a count of 0, meaning infinite, together with
        /// the first LOOP_END after it. Returns DONE with both indices set, or NO_ERROR with the
        /// indices untouched when no such loop exists. Fails if the loop body is empty or if no
        /// LOOP_END follows. Start tokens with a non-zero count are ignored.
        /// </summary>
        public int FindMacroInfLoopSegment(Cmd macroCmd, ref int loopStartInx, ref int loopEndInx)
        {
            bool infLoopStart = false;
            int loopCnt = 0;
            for (int inx = 0; inx < macroCmd.macroList.Count; inx++)
            {
                Cmd cmd = macroCmd.macroList[inx];

                if (cmd.cmdDef.cmdCode == (int)CTL.INTERNAL_MACRO)
                {
                    if (cmd.cmdDef.nonPktCmd == TOKEN_TYPE_3D_MODE)
                    {
                        if (Util.ParseIntRadix(cmd.argVals[0], ref loopCnt) && loopCnt == 0)
                        {
                            infLoopStart = true;
                            loopStartInx = inx;
                        }
                    } else if (cmd.cmdDef.nonPktCmd == (int)DSI2CmdCode.LOOP_END)
                    {
                        if (infLoopStart)
                        {
                            loopEndInx = inx;
                            // Adjacent start and end indices mean the loop has no body, and
                            // replaying an empty body forever is refused.
                            if ((loopEndInx - loopStartInx) == 1)
                                return ERR.RErr(-Err.FAIL, "Error: empty infinite loop encountered");
                            return (int)Err.DONE;
                        }
                    }
                }
            }
            if (infLoopStart)
                return ERR.RErr(-Err.FAIL, "Error: LOOP_START encountered without LOOP_END");    
            return (int)Err.NO_ERROR;
        }

        /// <summary>
        /// Plays the macro normally rather than only measuring it.
        /// </summary>
        public int PlayMacro(Cmd macroCmd, int loopCnt)
        {
            return PlayMacro(macroCmd, loopCnt, false);
        }


        /// <summary>
        /// With measOnly, builds the whole macro into the current program and returns its length
        /// from GetUIPos, shown as bits. Otherwise it builds one program per sublink, saves its
        /// lanes, restores them and runs the result. Without an infinite loop, the whole list is
        /// built inside InitProgram(loopCnt). With one, the commands before the loop start are
        /// built between InitProgramOpen and InitProgramClose(loopCnt), and the loop body is built
        /// afterwards. For [A, start 0, B, C, LOOP_END, D] the prefix is A and the body is B and C;
        /// D is not built.
        /// </summary>
        public int PlayMacro(Cmd macroCmd, int loopCnt, bool measOnly)
        {
            int loopStartInx = 0;
            int loopEndInx = 0;
            int rc;
            // The LP11 pad is requested whenever the play count is not exactly 1.
            bool initLP11Pad = (loopCnt != 1);
            bool clkIsOn;
            if (macroCmd.macroList.Count == 0)
                return (int)Err.NO_ERROR;
            // Clears any earlier error state so that PrintMacroError reports only this run.
            ERR.Reset();

            //
            //  Build program
            //

            clkIsOn = m_clkOnBeforeCmd;
            if (measOnly)
            {
                rc = BuildMacro(macroCmd, 0, macroCmd.macroList.Count, false, true, 0, ref clkIsOn);
                if (rc >= 0)
                {
                    int UIPos = m_dsiToPG.GetUIPos();
                    G.mainFrm.Status("Macro measurement = " + UIPos + " bits.");
                    return UIPos;
                }
            }
            else
            {
                rc = FindMacroInfLoopSegment(macroCmd, ref loopStartInx, ref loopEndInx);
                if (rc >= 0)
                {
                    bool infLoopMode = (rc == (int)Err.DONE);
                    for (int subLinkInx = 0; subLinkInx < m_hwConfig.subLinkCnt; subLinkInx++)
                    {
                        if (!infLoopMode)
                        {
                            // Create macro program
                            rc = m_dsiToPG.InitProgram(loopCnt, false, m_clkOnBeforeCmd, null);
                            if (rc < 0)
                                break;

                            // Add variable cmd payload
                            rc = BuildMacro(macroCmd, 0, macroCmd.macroList.Count, initLP11Pad, true, subLinkInx, ref clkIsOn);
                            if (rc < 0)
                                break;
                        }
                        else
                        {
                            // Create pad then macro program
                            rc = m_dsiToPG.InitProgramOpen(false, m_clkOnBeforeCmd, null);
                            if (rc < 0)
                                break;

                            // Add variable cmd payload
                            rc = BuildMacro(macroCmd, 0, loopStartInx, false, false, subLinkInx, ref clkIsOn);
                            if (rc < 0)
                                break;

                            rc = m_dsiToPG.InitProgramClose(loopCnt, clkIsOn);
                            if (rc < 0)
                                break;

                            rc = BuildMacro(macroCmd, loopStartInx + 1, loopEndInx - loopStartInx - 1, true, true, subLinkInx, ref clkIsOn);
                            if (rc < 0)
                                break;
                        }

                        if (m_hwConfig.subLinkCnt == 1)
                            G.mainFrm.Status("Building macro program...");
                        else
                            G.mainFrm.Status("Building macro program for sublink " + subLinkInx + "...");

                        rc = m_dsiToPG.CompileBlockAndSeqLine("", "Macro", infLoopMode ? 0 : 1, 1, !clkIsOn, clkIsOn);
                        if (rc < 0)
                            break;
    
                        // Add end-of-program sequence and at end of macro playout
                        rc = m_dsiToPG.AddLastLine(initLP11Pad, false, false, clkIsOn, false);
                        if (rc < 0)
                            break;

                        // Each sublink takes laneCnt lanes starting at subLinkInx * laneCnt; with
                        // 4 lanes, sublink 1 starts at lane 4.
                        m_inst.SaveSubLink(subLinkInx * m_hwConfig.laneCnt, m_hwConfig.laneCnt, m_hwConfig.subLinkCnt);
                    }

                    if (rc >= 0)
                    {
                        m_inst.RestoreSubLink();

                        // Assembly and run the macro program
                        rc = m_dsiToPG.EndAndRunProgram(false);
                    }
                }
            }
            return PrintMacroError(macroCmd, rc);
        }

        /// <summary>
        /// Returns rc unchanged. A negative code also writes a status message, and an out-of-memory
        /// code shows a dialog first.
        /// </summary>
        public int PrintMacroError(Cmd macroCmd, int rc)
        {
            if (rc < 0)
            {
                // See if error occurs becauso macro is too big.
                if (rc == -Err.OUT_OF_MEMORY)
                {
                    MsgBox.OK("Error: out of memory... macro aborted. It may help to close applications to free up additional memory. Large programs may require a 64-bit machine with at least 8 GB of memory. ");
                }

                // format the error message
                String errMsg;
                if (rc == -Err.ABORTED)
                    errMsg = "Aborted.";
                else
                    errMsg = String.Format("Error {0} sending macro ({1}) \n{2}", rc, macroCmd.name, ERR.m_errorMsg);
                G.mainFrm.Status(errMsg);
            }
            return rc;
        }

        /// <summary>
        /// Enters macro edit mode on a new list copied from macroList, or an empty list for null,
        /// so the stored macro is untouched until SaveMacro. The old name is kept as the default
        /// name for the save dialog and for the selection afterwards. m_macroChanged starts false,
        /// so saving without edits just leaves the mode.
        /// </summary>
        public void CompleteMacroStart(String macroEditName, List<Cmd> macroList)
        {
            if (macroList == null)
                m_macroCmdList = new List<Cmd>();
            else
                m_macroCmdList = new List<Cmd>(macroList);
            m_macro = true;
            m_macroEditName = macroEditName;        // name of the old macro if it exist.
            m_showNote = true;
            m_macroChanged = false;
            DisplayMacroList(false, 0);   
        }

        /// <summary>
        /// Does nothing but report status if a macro is already being edited. With a null cmd it
        /// reuses m_saveCmd when that is a macro, else it duplicates the current combo command. A
        /// command that is not a macro, or an empty macro, is dropped so that editing starts from
        /// an empty list. A modified command definition needs confirmation first, unless that
        /// prompt is suppressed.
        /// </summary>
        public void MacroStart(Cmd cmd)
        {
            UpdateStatusMsg();
            if (!m_macro)
            {
                if (cmd == null)
                {
                    if (m_saveCmd.macroList != null)         // If the last editable command was a macro, reload it.
                        cmd = m_saveCmd;
                    else
                        cmd = DupCurComboCmd();         // working copy of cmd incase user wants to start from macro
                }
                if (cmd != null)                                // Discard cmd if it is not a macro
                {
                    if (cmd.macroList == null || cmd.macroList.Count == 0)
                        cmd = null;
                }
                if (m_cmdModified && !m_suppressDiscardCmdMsg)
                {
                    if (MsgBox.YesNo("Discard current command definition?", "Warning") == false)
                    {
                        G.mainFrm.Status("Macro Start canceled.");
                        return;
                    }
                }
                if (cmd != null)
                    CompleteMacroStart(cmd.name, cmd.macroList);
                else
                    CompleteMacroStart("", null);
            }
            else
                G.mainFrm.Status(String.Format("Can't start new macro (must save/discard current one first)."));
        }
        /// <summary>
        /// Leaves macro edit mode. With no changes it just reports. For a changed, non-empty list
        /// it shows the name dialog, where button 0 saves, button 1 cancels and keeps edit mode,
        /// and any other button discards the changes. An empty list is discarded. The combo then
        /// selects the command named m_macroEditName, and the macro tab is shown again when nothing
        /// was saved.
        /// </summary>
        public void MacroSave()
        {
            bool novChange = false;
            int selectedInx = CmdNameCombo.SelectedIndex;        // zero indexed
            UpdateStatusMsg();
            if (m_macro)
            {
                if (!m_macroChanged)
                {
                    G.mainFrm.Status("Macro edit canceled (no changes).");
                    novChange = true;
                }
                else if (m_macroCmdList != null && m_macroCmdList.Count > 0)
                {
                    GetMacroNameForm nameForm = new GetMacroNameForm(m_curCmdList);
                    nameForm.name = m_macroEditName;
                    nameForm.ShowDialog(this);
                    if (nameForm.buttonInx == 0)
                    {
                        // A failed save returns while m_macro is still true, so the user remains
                        // in edit mode.
                        if (!SaveMacro(nameForm.name))
                            return;     // error saving macro... don't sync list and return in edit mode
                        m_macroEditName = nameForm.name;
                    }
                    else if (nameForm.buttonInx == 1)
                    {
                        G.mainFrm.Status("Macro save canceled.");
                        return;
                    }
                    else
                    {
                        G.mainFrm.Status(String.Format("Macro changes discarded."));
                        novChange = true;
                    }
                }
                else
                    G.mainFrm.Status(String.Format("Null macro discarded."));
                
                // once saved, or canceled at modifyCmds... select command 
                for (int inx = 0; inx < m_curCmdList.Count; inx++)
                {
                    if (m_curCmdList[inx].name == m_macroEditName)
                    {
                        selectedInx = inx;
                        break;
                    }
                }
                m_macroEditName = "";
            }
            else
            {
                G.mainFrm.Status(String.Format("Can't save macro (not in macro mode)."));
                return;
            }
            m_macro = false;
            // Drawing is suspended around the selection change and the tab switch; every path that
            // suspends it reaches ResumeDrawing.
            this.SuspendDrawing();
            SetCmdNameSelectedIndex(selectedInx);
            if (novChange)
                CtlTabControl.SelectedTab = MacroPage;
            this.ResumeDrawing();
        }
        public void EnableMacroButtons(bool enable)
        {
            // These edit buttons are enabled only in editable macro mode; DisplayMacroList sets
            // them from its readOnly flag.
            DeleteMacroCmdButton.Enabled = enable;
            UpMacroCmdButton.Enabled = enable;
            DownMacroCmdButton.Enabled = enable;
            ClearMacroCmdButton.Enabled = enable;
            RenameMacroCmdButton.Enabled = enable;
            LSLEButton.Enabled = enable;
        }

        /// <summary>
        /// Shows the working edit list.
        /// </summary>
        public void DisplayMacroList(Boolean readOnly, int selectedIndex)
        {
            DisplayMacroList(m_macroCmdList, readOnly, selectedIndex);
        }

        // if macroCmdList is null, drop back to command mode.
        public void DisplayMacroList(List<Cmd> macroCmdList, Boolean readOnly, int selectedIndex)
        {
            // A non-null list switches to the macro tab and copies it into m_macroROCmdList. A
            // null list switches to the config tab, forces read-only and clears the copy.
            if (macroCmdList != null)
            {
                CtlTabControl.SelectedTab = MacroPage;
                m_macroROCmdList = new List<Cmd>(macroCmdList);
                MacroStatusLabel.Visible = true;
                MacroStatusLabel.Text = readOnly ? "MACRO" : "MACRO EDIT";
            }
            else
            {
                CtlTabControl.SelectedTab = ConfigPage;
                readOnly = true;        // view only
                m_macroROCmdList = null;
                MacroStatusLabel.Visible = false;
            }
            EnableMacroButtons(!readOnly);

            // Read-only mode is shown by the grey control background and by the edit buttons being
            // disabled.
            MacroListBox.BackColor = (readOnly ? SystemColors.Control : Color.White);
            MacroListBox.Items.Clear();
            if (macroCmdList == null)
                return;
            // m_lock is held true while the items are added and then restored to its earlier
            // value, so a caller that already held it keeps it.
            bool origLockState = m_lock;
            m_lock = true;
            for (int i = 0; i < macroCmdList.Count; i++)
            {
                MacroListBox.Items.Add(i.ToString() + ") " + macroCmdList[i].name);
            }
            // The trailing blank item gives the list Count + 1 entries. An index equal to Count
            // selects the blank, and anything larger selects 0. With 3 commands, index 3 selects
            // the blank and index 5 selects item 0.
            MacroListBox.Items.Add("");       // blank for cursor to end
            m_lock = origLockState;
            if (selectedIndex >= 0)
            {
                if (macroCmdList.Count >= selectedIndex)
                    MacroListBox.SelectedIndex = selectedIndex;
                else
                    MacroListBox.SelectedIndex = 0;
            }
            UpdateStatusMsg();
        }

        /// <summary>
        /// Renames an entry of the RPC macro being defined. Fails unless an RPC macro definition is
        /// in progress, and rejects indices outside the list. The display and the change flag are
        /// not touched.
        /// </summary>
        public int RenameRPCMacroComponentCmd(int inx, string name)
        {
            if (!m_definingRPCMacro || m_RPCMacro == null)
                return ERR.RErr(-Err.FAIL, "Error renaming component command in macro.  Not defining macro");
            if (inx < 0 || inx >= m_RPCMacro.macroList.Count)
                return -Err.INVALID_ARG;
            m_RPCMacro.macroList[inx].name = name;
            return 0;
        }

        /// <summary>
        /// Renames an entry of the working edit list, redraws the list with that entry selected,
        /// and sets m_macroChanged so that MacroSave offers to save. Returns -1 outside edit mode.
        /// </summary>
        public int RenameMacroComponentCmd(int inx, string name)
        {
            if (!m_macro || m_macroCmdList == null)
                return -1;
            if (inx < 0 || inx >= m_macroCmdList.Count)
                return -Err.INVALID_ARG;
            m_macroCmdList[inx].name = name;
            DisplayMacroList(false, inx);
            m_macroChanged = true;
            return 0;
        }


        // 0-indexed   if out of bounds, no action is taken
        private void RenameMacroCmdButton_Click(object sender, EventArgs e)
        {
            int index = MacroListBox.SelectedIndex;           // both lists have the same length... even if macroCmdList is null
            // Selecting the trailing blank gives an index equal to Count, which fails this check,
            // so no dialog opens.
            if (index >= 0 && index < m_macroCmdList.Count)
            {
                string existingName = m_macroCmdList[index].name; 
                // The dialog is pre-filled with the current name and limited to MaxLen.CMD_NAME
                // characters. The rename happens only when the dialog reports a change, and its
                // return code is ignored.
                TextFieldEntry entryForm = new TextFieldEntry("Rename Cmd", "Rename Cmd as:", "New Cmd Name", (int)MaxLen.CMD_NAME, existingName);
                entryForm.ShowDialog(this);
                if (entryForm.m_changed)
                {
                    RenameMacroComponentCmd(index, (String)entryForm.m_value);
                }
            }
        }
    }
}
