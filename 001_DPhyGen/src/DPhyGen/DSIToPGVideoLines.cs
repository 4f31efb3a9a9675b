/*
 * Emits DSI video lines into m_phyData using the segment plan from InitDSIVideoState. Each line is
 * built as packets in vp.m_pktBuf. AddDSIBlanking either appends a blanking packet to that buffer
 * or flushes the buffer as an HS burst and inserts an LP-11 gap, returning the offset where the
 * line continues. DSICompileVideoSeq walks each frame's vertical timing, maps lines to image rows
 * for progressive and interlaced video, picks the sync code for each blanking line and checks
 * every line's length.
 */
namespace DPhyGen
{
    using System.Windows.Forms;

    partial class DSIToPG
    {
        /// <summary>
        /// Shows errMsg through the callback and returns -999 when a callback is set; without one,
        /// the message is dropped and errCode is returned.
        /// </summary>
        public int NotifyError(int errCode, string errMsg)
        {
            if (m_notify != null)
            {
                m_notify.Invoke(errMsg, MessagePanelForm.MessageType.mtInfo);
                return -999;
            }
            return errCode;
        }

        /// <summary>
        /// Emits one blanking segment. It returns the buffer offset where the line continues, or a
        /// negative error.
        /// </summary>
        public int AddDSIBlanking(int segInx, 
            VideoSupport vp,
            int symCmd,
            byte[] pkt,
            int pktStart)
        {
            // Packet mode appends a blanking long packet, data type 0x19, with the segment's
            // payload size at pktStart, and returns the new end of the buffer.
            if (vp.m_implSegBlankMode[segInx] == VideoFormControl.BlankMode_PKT)
            {
                pktStart = m_dphyPkt.AddLongPkt(
                        vp.m_VC, 0,
                        0x19, vp.m_segBlankBytes[segInx],
                        vp.m_DSIScrambling, pkt, pktStart);

                return pktStart;
            }
            // LP-11 mode sends the packets built so far, with an optional trail-count short
            // packet, as one HS burst. It then adds EOT, an LP-11 delay of the segment's length
            // carrying symCmd, and SOT. Returning 0 makes the caller continue the line at the
            // start of the buffer.
            bool sendLPTrailCnt = G.m_pgForm.GetOption(9);
            int rc;
            if (sendLPTrailCnt)
            {
                byte[] lpDataWordCntEco = { 0x0F, 0x0F };
                // end of line trail count packet
                pktStart = m_dphyPkt.AddShortPkt(vp.m_VC, 0, 0x08, lpDataWordCntEco, 2, pkt, pktStart);
                if (pktStart < 0)
                {
                    return pktStart;
                }
            }
            rc = m_phyData.AddHSBurst(pkt, pktStart, false, false);
            if (rc < 0)
            {
                return rc;
            } 
            pktStart = 0;

            rc = m_phyData.AddEOT(vp.m_implSegClkOnOff[segInx]);
            if (rc < 0)
            {
                return rc;
            }

            bool clkIsOn = vp.m_implSegClkOnOff[segInx];
            // The delay type is 0x3FF when the segment turns the clock off and 0xFFF when the
            // clock keeps running; the clock state passed along is the inverse of the toggle flag.
            int delayType = clkIsOn ? 0x3FF : 0xFFF;
            rc = m_phyData.AddSerLPDelay(delayType, vp.m_segSerUIInLP11[segInx],
                                         symCmd, !clkIsOn);
            if (rc < 0)
            {
                return rc;
            }
            rc = m_phyData.AddSOT(vp.m_implSegClkOnOff[segInx]);
            if (rc < 0)
            {
                return rc;
            }

            return pktStart;
        }
        /// <summary>
        /// Points at row activeLineInx of the frame's pixel buffer, with the payload length taken
        /// from the DSC chunk or the active payload. A slave in LR mode sends the second half of
        /// each row, starting bytesPerLine/2 further in.
        /// </summary>
        public int GetVideoLineData(FrameData frameData, VideoSupport vp, int activeLineInx,
                                     ref byte[] pixBuf,
                                     ref int pixBufOff,
                                     ref int payloadLen)
        {
            pixBuf = frameData.pixels;
            pixBufOff = activeLineInx * frameData.bytesPerLine;
            payloadLen = vp.m_isDSC ? vp.m_dscPayloadLen : vp.m_actPayloadBytes;
            if (m_phyData.m_hwConfig.isSlave && vp.m_frameTiming.LRMode())
            {
                pixBufOff += frameData.bytesPerLine / 2;
            }
            return 0;
        }

        /// <summary>
        /// Builds one active line: the sync short packet and the HSync segment, and with sync
        /// pulses a 0x31 packet and the HBP segment. Then come the pixel long packet or one packet
        /// per DSC chunk, an optional flipped bit, the HFP segment and the final HS burst.
        /// </summary>
        public int DSICompileActiveLine(int syncCmdCode,
                                        int activeLineInx,
                                        FrameData frameData, VideoSupport vp)
        {
            int temp = 0;
            int rc;
            int pktLen = 0;

            // compile a video line
            byte[] pkt = vp.m_pktBuf;

            int pktBufStart = 0;
            pktBufStart = m_dphyPkt.AddShortPkt(vp.m_VC, 
                        0, syncCmdCode, (byte[])null, 0,
                        pkt, pktBufStart);
            if (pktBufStart < 0)
            {
                return pktBufStart;
            }
            pktBufStart = AddDSIBlanking(0, vp, 
                    0, pkt, pktBufStart);
            if (pktBufStart < 0) {
                return pktBufStart;
            }

            if (vp.m_frameTiming.useSyncPulses)
            {
                pktBufStart = m_dphyPkt.AddShortPkt(vp.m_VC, 0,
                    0x31, (byte[])null, 0, pkt, pktBufStart);
                if (pktBufStart < 0)
                {
                    return pktBufStart;
                }

                pktBufStart = AddDSIBlanking(1, vp, 0, pkt, pktBufStart);
                if (pktBufStart < 0)
                {
                    return pktBufStart;
                }
            }

            // compile the active line
            if (m_dphyPkt.DSIVideoFormatToCmdCode(frameData.videoFormat, ref temp) == false)
            {
                // An unmapped video format stops the line; otherwise temp holds the pixel packet's
                // data type.
                return ERR.ERR_BAD_VIDEO_FORMAT;
            }

            int payloadLen;
            byte[] pixBuf = null;
            int pixBufOff = 0;
            payloadLen = 0;
            rc = GetVideoLineData(frameData, vp, activeLineInx,
                                  ref pixBuf, ref pixBufOff, ref payloadLen);
            if (rc < 0)
            {
                return rc;
            }
            // pktBufStart marks where the pixel packets begin, which may be 0 if a blanking
            // segment flushed the buffer; the bit flip below indexes from it.
            pktLen = pktBufStart;
            if (vp.m_isDSC)
            {
                for (int packetetInx = 0; packetetInx < vp.m_dscPktsPerLine; packetetInx++)
                {
                    pktLen = m_dphyPkt.AddLongPkt(vp.m_VC,
                               0,
                              (byte)temp, pixBuf, pixBufOff, payloadLen,
                              vp.m_DSIScrambling,
                              pkt, pktLen);
                    if (pktLen < 0)
                    {
                        return pktLen;
                    }

                    // advance pix buf by one pkts worth for next trip through
                    // the loop -- if we're on the last pkt of the line, this 
                    // is harmless
                    pixBufOff += payloadLen;

                }
            }
            else
            {
                pktLen = m_dphyPkt.AddLongPkt(vp.m_VC, 
                           0,
                          (byte)temp, pixBuf, pixBufOff, payloadLen,
                          vp.m_DSIScrambling,
                          pkt, pktLen);
                if (pktLen < 0)
                {
                    return pktLen;
                }
            }

            int videoErr = frameData.videoErr;
            if (videoErr > 0)
            {
                int videoErrLine = (videoErr >> 16) - 1;
                if (activeLineInx == videoErrLine)
                {
                    int videoErrByte = videoErr & 0xFFFF;
                    int videoErrByteInx = videoErrByte >> 3;
                    int videoErrBitInx = videoErrByte & 7;
                    if (vp.m_isDSC)
                    {
                        // DSC packets lie end to end, each overhead plus payload long. With a
                        // payload of 100, bit offset byte 250 falls in packet 2 at byte 50. Errors
                        // past the last packet are ignored.
                        int pktLen2 = m_dphyPkt.m_longPktOvh + payloadLen;
                        int packetCnt = videoErrByteInx / payloadLen;
                        videoErrByteInx -= packetCnt * payloadLen;
                        if (packetCnt < vp.m_dscPktsPerLine)
                        {
                            pkt[pktBufStart + packetCnt*pktLen2 + 4 + videoErrByteInx] ^=
                                    (byte)(1 << videoErrBitInx);
                        }
                    }
                    else if (videoErrByteInx < payloadLen)
                    {
                        pkt[pktBufStart + 4 + videoErrByteInx] ^=
                                                        (byte)(1 << videoErrBitInx);
                    }
                }
            }

            // In LP-11 mode HFP flushes the line and returns 0, so the burst below then has length
            // 0.
            pktLen = AddDSIBlanking(2, vp, 0, pkt, pktLen);
            if (pktLen < 0) {
                return pktLen;
            }

            // send it
            rc = m_phyData.AddHSBurst(pkt, pktLen, false, false);
            if (rc < 0)
            {
                return rc;
            }
            return ERR.RET_OK;

        }

        /// <summary>
        /// Builds one blanking line: the vertical sync short packet, then with sync pulses the
        /// HSync segment and a 0x31 packet, then the blanking span. A special interlace line sends
        /// the first part of the span with code 0x21 and puts the real sync packet mid-line before
        /// the second part. A 0x01 line also carries the insertion point, marked 0x30, and records
        /// its size and clock state for inserts.
        /// </summary>
        public int DSICompileVBlankLine(int syncCmdCode,
                                        bool specialInterlace, 
                                        FrameData frameData,
                                        VideoSupport vp)
        {
            int rc;
            int pktLen = 0;
            int symCmd = 0;

            byte[] pkt = vp.m_pktBuf;

            bool extStartCompletion = (syncCmdCode == 0x01);
            int extStartCompletionInx;
            if (extStartCompletion)
            {
                symCmd = 0x30;

                extStartCompletionInx = specialInterlace ? 5 : 3;
                if (vp.m_implSegBlankMode[extStartCompletionInx] != VideoFormControl.BlankMode_LP11)
                {
                    // If the insertion point's segment is a blanking packet, nothing can be
                    // inserted and the limit is 0.
                    m_maxInsertSerUI = 0;
                }
                else
                {
                    m_maxInsertSerUI = vp.m_segSerUIInLP11[extStartCompletionInx];
                }
                m_insertClkIsOn = !vp.m_frameTiming.turnClkOnOffDuringLP11;
            }
            
            int vBlankingCmd = syncCmdCode;
            int blankingSegInx = 3;
            if (specialInterlace)
            {
                vBlankingCmd = 0x21;
                blankingSegInx = 4;
            }

            byte[] twoWords = null;
            int twoWordCnt = 0;
            // On 3D timing the 0x01 packet carries two data bytes, 8 and the value from
            // Build3DParam.
            if (vp.m_frameTiming.Is3D() && vBlankingCmd == 0x01)
            {
                twoWords = new byte[2];
                twoWords[0] = 8; 
                twoWords[1] = (byte)vp.m_frameTiming.Build3DParam();
                twoWordCnt = 2;
            }
            pktLen = 0;
            pktLen = m_dphyPkt.AddShortPkt(vp.m_VC, 
                       0,
                      vBlankingCmd, twoWords, twoWordCnt, pkt, pktLen);
            if (pktLen < 0)
            {
                return pktLen;
            }

            if (vp.m_frameTiming.useSyncPulses)
            {
                pktLen = AddDSIBlanking(0, vp, 0, pkt, pktLen);
                if (pktLen < 0)
                {
                    return pktLen;
                }
                pktLen = m_dphyPkt.AddShortPkt(vp.m_VC, 0,
                    0x31, (byte[])null, 0, pkt, pktLen);
                if (pktLen < 0)
                {
                    return pktLen;
                }
            }
            // On a special interlace line only the second part carries the insertion mark.
            pktLen = AddDSIBlanking(blankingSegInx, vp, specialInterlace ? 0 : symCmd, pkt, pktLen);
            if (pktLen < 0)
            {
                return pktLen;
            }

            if (specialInterlace)
            {
                pktLen = m_dphyPkt.AddShortPkt(vp.m_VC, 0,
                    syncCmdCode, (byte[])null, 0, pkt, pktLen);
                if (pktLen < 0)
                {
                    return pktLen;
                }

                pktLen = AddDSIBlanking(5, vp, symCmd, pkt, pktLen);
                if (pktLen < 0)
                {
                    return pktLen;
                }
            }

            rc = m_phyData.AddHSBurst(pkt, pktLen, false, false);
            if (rc < 0)
            {
                return rc;
            }
            return ERR.RET_OK;
        }
        /// <summary>
        /// Calibration is placed outside the HS burst: the burst is closed with EoTp and EOT, the
        /// calibrations are added, and a new SOT is opened. With neither calibration enabled,
        /// nothing is added.
        /// </summary>
        public int DSIVideoCondAddSkewCal(FrameTiming frameTiming)
        {
            if (frameTiming.enableSkewCal || frameTiming.enableAltCal)
            {
                int rc = AddEOT(true);
                if (rc < 0)
                {
                    return rc;
                }

                rc = CondAddSkewCal(frameTiming);
                if (rc < 0)
                {
                    return rc;
                }
                rc = m_phyData.AddSOT(false);
                if (rc < 0) {
                    return rc;
                }
            }
            return ERR.RET_OK;

        }
        /// <summary>
        /// Compiles all frames of a DSI video. It plans the segments, checks the vertical timing,
        /// lays out one or two fields of line ranges, optionally sends a Picture Parameter Set, and
        /// emits every line. With addToSeq each frame ends with calibration and its own sequence
        /// line; otherwise calibration comes before each frame and all lines stay in the current
        /// block.
        /// </summary>
        public int DSICompileVideoSeq(VideoSupport vp,
            FrameData[] frameData,
            bool addToSeq)
        {
            int rc;

            int lineCnt2 = 0;
            int totalLineToMargin = 0;
            FrameData fd = frameData[0];
            FrameTiming timing = vp.m_frameTiming;
            // find line-level mode for each segment
            rc = InitDSIVideoState(timing, frameData[0], vp);
            if (rc < 0)
            {
                return rc;
            }
            // interlace line count checks
            if (vp.m_interlaced)
            {
                // Interlace splits each vertical section between two fields, so VSync, VBP and
                // active counts must be even. VFP must be odd because the layout below adds one
                // extra line between the fields.
                if ((timing.VSyncLines < 2) || ((timing.VSyncLines & 1) != 0))
                {
                    return ERR.RErr(-136, "Error: VSync must be even and greater than zero in interlace mode (each field uses half)");
                }
                if (timing.useSyncPulses)
                {
                    if ((timing.VBackPorchLines < 2) || ((timing.VBackPorchLines & 1) != 0))
                    {
                        return ERR.RErr(-136, "Error: VBackPorch must be even and greater than zero in interlace mode (each field uses half)");
                    }
                }
                else if ((timing.VBackPorchLines & 1) != 0)
                {
                    return ERR.RErr(-136, "Error: VBackPorch must be even in interlace mode (each field uses half)");
                }

                if ((timing.VActiveLines & 1) != 0)
                {
                    return ERR.RErr(-136, "Error: active lines must be even in interlace mode (each field uses half)");
                }
                if ((timing.VFrontPorchLines & 1) != 1)
                {
                    return ERR.RErr(-136, "Error: VFrontPorch must be odd in interlace mode");
                }
            }
            else
            {
                if (timing.VSyncLines < 1)
                {
                    return ERR.RErr(-136, "Error: VSync must have at least one line");
                }
                if (timing.useSyncPulses && (timing.VBackPorchLines < 1))
                {
                    return ERR.RErr(-136, "Error: VBackPorch must have at least one line in pulse mode");
                }
            }

            int actualLine = 0;
            int totalLines = frameData.Length * timing.VTotalLines;
            int lineCnt = 0;
            int prevPctComplete = 0;

            // set for progressive video
            int vSyncStart = 0;
            // Ranges are half-open. Without sync pulses there is no sync end line, and -1 never
            // matches. For progressive video with VSync 4, VBP 10 and 480 active lines, the active
            // lines are 14 to 493.
            int vSyncEnd = timing.useSyncPulses ? timing.VSyncLines : -1;
            int vActiveStart = timing.VSyncLines + timing.VBackPorchLines;
            int vActiveEnd = vActiveStart + timing.VActiveLines;
            int vSyncStart2 = -1;
            int vSyncEnd2 = -1;
            int vActiveStart2 = -1;
            int vActiveEnd2 = -1;

            // adjust values for interlace
            if (vp.m_interlaced)
            {
                int fieldVSync = timing.VSyncLines / 2;
                int fieldVBP = timing.VBackPorchLines / 2;
                int fieldVAct = timing.VActiveLines / 2;
                int fieldVFP = (timing.VFrontPorchLines - 1) / 2;
                vSyncEnd = timing.useSyncPulses ? fieldVSync : -1;
                vActiveStart = fieldVSync + fieldVBP;
                vActiveEnd = vActiveStart + fieldVAct;

                vSyncStart2 = vActiveEnd + fieldVFP;
                vSyncEnd2 = timing.useSyncPulses ? vSyncStart2 + fieldVSync : -1;
                vActiveStart2 = vSyncStart2 + fieldVSync + fieldVBP + 1;
                vActiveEnd2 = vActiveStart2 + fieldVAct;
            }

            if (addToSeq)
            {
                m_phyData.Init();
            }
            // When auto-send is on and the first frame's data type is 11, a Picture Parameter Set
            // is sent once before the frames. It is built by the form's argument builder, sent as
            // an HS packet with EOT and followed by SOT. Any exception while building or adding it
            // is caught, and compilation continues without it.
            if (vp.m_autoSendPPS && frameData[0].dataType == 11)
            {
                try
                {
                    Cmd cmd = new Cmd();
                    cmd.cmdDef = CmdDefs.FindCmdDef("Picture Parameter Set", vp.m_standard);
                    cmd.argVals[0] = vp.m_VC.ToString();
                    cmd.DTMode = 2;
                    cmd.payload = frameData[0].dscImage.ppsBuf;

                    byte[] pktBuf = null;
                    int pktLen = 0;
                    G.m_pgForm.BuildArgList(cmd, ref pktBuf, ref pktLen);
                    bool clkIsOn = true;
                    AddPktData(HS_PKT, vp.m_VC, false, pktBuf, pktLen,
                        false, false, true, false, ref clkIsOn);
                    m_phyData.AddSOT(false);
                }
                catch
                {

                }
            }
            for (int frameInx = 0; frameInx < frameData.Length; frameInx++)
            {
                fd = frameData[frameInx];

                if (addToSeq == false)
                {
                    rc = DSIVideoCondAddSkewCal(timing);
                    if (rc < 0)
                    {
                        return rc;
                    }
                }

                //v-total
                for (int lineInx = 0; lineInx < timing.VTotalLines; lineInx++)
                {
                    if (m_notify != null)
                    {
                        int pctComplete = (int)(100.0 * lineCnt / totalLines);
                        if (pctComplete >= prevPctComplete + 10)
                        {
                            prevPctComplete = pctComplete;
                            m_notify.Invoke("Compiling Video Frame(s) (" + prevPctComplete.ToString() + "%)", MessagePanelForm.MessageType.mtProgress);
                        }
                        lineCnt++;
                    }
                    Application.DoEvents();
                    if (m_abort)
                    {
                        return ERR.RErr(ERR.ERR_ABORT_USER, "");
                    }

                    // The position at this line's start is compared with the previous line's
                    // start, so the check covers the line just finished. In burst mode the
                    // expected length is the planned UI per line times the replication count.
                    totalLineToMargin = lineCnt2;
                    lineCnt2 = m_phyData.GetSerUIPos();
                    if (lineInx > 0)
                    {
                        // check for line length misalignment
                        int expectedLineLen = vp.m_lineSerUI;
                        if (timing.burstMode)
                        {
                            expectedLineLen = vp.m_realUIPerLine * m_inst.m_hsRepl;
                        }
                        if ((lineCnt2 - totalLineToMargin) != expectedLineLen)
                        {
                            return ERR.RErr(-1, "DSICompileVideoSeq: internal error: inconsistent line lengths");
                        }
                    }
                    bool inActive1 = (lineInx >= vActiveStart) && (lineInx < vActiveEnd);
                    bool inActive2 = (lineInx >= vActiveStart2) && (lineInx < vActiveEnd2);
                    if (inActive1 | inActive2)
                    {
                        // Field lines map to image rows; with topFieldFirst, the third line of
                        // field one is row 4 and the third line of field two is row 5.
                        if (vp.m_interlaced)
                        {
                            // the first field carries the even lines if TopFieldFirst is true,
                            // the odd lines otherwise; the second field carries the others.
                            if (vp.m_frameTiming.topFieldFirst)
                            {
                                if (inActive1)
                                {
                                    actualLine = 2 * (lineInx - vActiveStart);
                                }
                                else
                                {
                                    actualLine = 2 * (lineInx - vActiveStart2) + 1;
                                }
                            }
                            else
                            {
                                if (inActive1)
                                {
                                    actualLine = 2 * (lineInx - vActiveStart) + 1;
                                }
                                else
                                {
                                    actualLine = 2 * (lineInx - vActiveStart2);
                                }
                            }
                        }
                        else
                        {
                            actualLine = lineInx - vActiveStart;
                        }
                        rc = DSICompileActiveLine(0x21, actualLine, fd, vp);
                        if (rc < 0)
                        {
                            return rc;
                        }
                    }
                    else
                    {
                        bool specialInterlace = (lineInx == vSyncStart2) || (lineInx == vSyncEnd2);
                        int vBlankCmd;
                        if ((lineInx == vSyncStart) || (lineInx == vSyncStart2))
                        {
                            vBlankCmd = 0x01;
                        }
                        else if ((lineInx == vSyncEnd) || (lineInx == vSyncEnd2))
                        {
                            vBlankCmd = 0x11;
                        }
                        else
                        {
                            vBlankCmd = 0x21;
                        }
                        rc = DSICompileVBlankLine(vBlankCmd, specialInterlace, fd, vp);
                        if (rc < 0)
                        {
                            return rc;
                        }
                    }
                }
                if (addToSeq)
                {
                    // On this path calibration follows each frame, before its sequence line;
                    // without addToSeq it comes before each frame.
                    rc = DSIVideoCondAddSkewCal(timing);
                    if (rc < 0)
                    {
                        return rc;
                    }
                    rc = AddFrameToSeq(vp, (frameInx == frameData.Length - 1));
                    if (rc < 0)
                    {
                        return rc;
                    }
                    m_phyData.Init();
                }
            }

            return ERR.RET_OK;
        }

    }
}
