/*
 * Plans DSI video line timing before any line is compiled. The line is split into UI budgets for
 * HSync, back porch, active packet and front porch, plus the blanking line and its two halves. For
 * each part the plan chooses LP-11 or a blanking packet and checks that the choice fits. The
 * results go into six segment slots of VideoSupport through SetSegInfo, which the DSI line
 * compilers read when they emit blanking.
 */
namespace DPhyGen
{
    using System.Windows.Forms;

    using BelriTia;

    using DSIPkt = DPhyGen.DPhyPkt;

    partial class DSIToPG
    {
        /// <summary>
        /// Budgets one line in UI. The active packet keeps its full length, HSync and HBP get their
        /// pixel share rounded by UIRound8, and HFP gets the remainder. A segment can be LP-11 only
        /// if it covers the minimum LP excursion plus one serializer command. Otherwise an
        /// LP-11-only mode fails and other modes fall back to a blanking packet that must hold at
        /// least the packet overhead. Errors give the available share of the requirement as a
        /// percentage.
        /// </summary>
        public int InitDSIVideoState(FrameTiming timing, FrameData fd,
            VideoSupport vp)
        {
            int laneCnt = vp.m_phyData.m_hwConfig.laneCnt;
            int bytesInPixLine = timing.HTotalPix * fd.bitsPerPixel / 8;
            // Outside burst mode, a line lasts as many UI as the whole pixel line needs as packet
            // bytes.
            int UIInPixLine = vp.m_phyData.UIInPktCeil(bytesInPixLine);
            int UIPerLine = UIInPixLine;

            if (timing.burstMode)
            {
                // in burst mode, the line length follows from the line time
                // at the HS bit rate
                UIPerLine = (int)(timing.lineTime * vp.m_phyData.m_timing.m_hsBitRate);
                // A 10 µs line at 1e9 bit/s starts at 10000 UI before UITrunc8.
                UIPerLine = vp.m_phyData.UITrunc8(UIPerLine);
                int bytesPerLine = vp.m_phyData.PktBytesInUITrunc(UIPerLine);
                int pixPerLine = 8 * bytesPerLine/fd.bitsPerPixel;
                if (pixPerLine < timing.HTotalPix)
                {
                    int pct = 100 * pixPerLine / timing.HTotalPix;
                    ERR.RErr(-1, "HSBitRate is too slow to implement the current video timing (" + pct.ToString() + ")");
                }
            }

            bool sendLPTrailCnt = G.m_pgForm.GetOption(9);
            int eomExtraBytes = sendLPTrailCnt ? m_dphyPkt.m_shortPktLen : 0; //end of microframe trailcount
            //useful parameters
            int clkOnOffUI = m_phyData.ClkOnOffSerUI(); 
            int SOTEOTUI = m_phyData.SOTEOTSerUI();
            int replCnt = m_phyData.m_hsReplCnt; // serializer repeat count
            // The shortest LP excursion, in serializer UI, is one short packet, plus the
            // trail-count packet when sent, converted to UI and replicated, plus the SOT/EOT cost.
            // The clock variant adds the clock on/off cost.
            int LPDurationMin = m_phyData.UIInPktCeil(m_dphyPkt.m_shortPktLen + eomExtraBytes) * replCnt + SOTEOTUI; //minimum LP durations
            int LPDurationMinClk = LPDurationMin + clkOnOffUI; // minimum LP duration with clk changes

            bool hSyncIsLP11 = timing.HSyncBlankMode != VideoFormControl.BlankMode_PKT;

            int hSyncPix = timing.HSyncPix;
            // Without sync pulses HSync takes in the back porch, and HBP is set to zero below.
            if (!timing.useSyncPulses)
            {
                hSyncPix += timing.HBackPorchPix;
            }
            
            // HSync's share follows the pixel ratio: 1000 UI per line with 44 of 2200 pixels gives
            // 20 UI, before rounding and replication.
            int hSyncUIInPixLine = (int)((double)UIInPixLine * hSyncPix / timing.HTotalPix);
            hSyncUIInPixLine = m_phyData.UIRound8(hSyncUIInPixLine);
            int hSyncSOTEOTSerUI = hSyncUIInPixLine * replCnt;
            // The clock is toggled in the gap only when the timing asks for it and the gap is
            // longer than the excursion with clock changes; otherwise the shorter minimum applies.
            bool hSyncBlankingWillExceedLP = timing.turnClkOnOffDuringLP11 && (hSyncSOTEOTSerUI > LPDurationMinClk);
            int hSyncBlankMinUI = hSyncBlankingWillExceedLP ? LPDurationMinClk : LPDurationMin;
            if (hSyncSOTEOTSerUI < hSyncBlankMinUI + m_phyData.SERIALIZER_CMD_REPL)
            {
                if (timing.HSyncBlankMode == VideoFormControl.BlankMode_LP11)
                {
                    int pct = 100 * hSyncSOTEOTSerUI / (hSyncBlankMinUI + m_phyData.SERIALIZER_CMD_REPL);
                    return ERR.RErr(-1, "Can't implement HSync blanking with LP11 (" + pct.ToString() + "%)");
                }
                else
                {
                    hSyncIsLP11 = false;
                }
            }
            int hSyncPktBytesInBlank = m_phyData.PktBytesInUITrunc(hSyncUIInPixLine);

            int shortLongPktOvhBytes = m_dphyPkt.m_shortPktLen + m_dphyPkt.m_longPktOvh;
            if ((hSyncIsLP11 == false) && (hSyncPktBytesInBlank < shortLongPktOvhBytes))
            {
                int pct = 100 * hSyncPktBytesInBlank / shortLongPktOvhBytes;
                return ERR.RErr(-1, "Can't implement HSync blanking with blanking packet (" + pct.ToString() + "%)");
            }

            bool hBPIsLP11 = timing.HBPBlankMode != VideoFormControl.BlankMode_PKT;
            int HBPPix = timing.HBackPorchPix;
            if (!timing.useSyncPulses)
            {
                HBPPix = 0;
            }

            int HBPUIInPixLine = (int)((double)UIInPixLine * HBPPix / timing.HTotalPix);
            if (!timing.useSyncPulses)
            {
                HBPUIInPixLine = 0;
            }
            else
            {
                HBPUIInPixLine = m_phyData.UIRound8(HBPUIInPixLine);
            }
            int HBPSOTEOTSerUI = replCnt * HBPUIInPixLine;
            bool HBPBlankingWillExceedLP = timing.turnClkOnOffDuringLP11 && (HBPSOTEOTSerUI > LPDurationMinClk);
            int HBPBlankMinUI = HBPBlankingWillExceedLP ? LPDurationMinClk : LPDurationMin;
            if (HBPSOTEOTSerUI < HBPBlankMinUI + m_phyData.SERIALIZER_CMD_REPL)
            {
                if (timing.useSyncPulses && timing.HBPBlankMode == VideoFormControl.BlankMode_LP11)
                {
                    int pct = 100 * HBPSOTEOTSerUI / (HBPBlankMinUI + m_phyData.SERIALIZER_CMD_REPL);
                    return ERR.RErr(-1, "Can't implement HBP blanking with LP11 (" + pct.ToString() + "%)");
                }
                else
                {
                    hBPIsLP11 = false;
                }
            }
            int HBPPktBytesInBlank = m_phyData.PktBytesInUITrunc(HBPUIInPixLine);

            // An HBP of zero bytes passes, because then there is no back porch to fill.
            if ((hBPIsLP11 == false) && (HBPPktBytesInBlank > 0) && (HBPPktBytesInBlank < shortLongPktOvhBytes))
            {
                int pct = 100 * HBPPktBytesInBlank / shortLongPktOvhBytes;
                return ERR.RErr(-1, "Can't implement HBP blanking with blanking packet (" + pct.ToString() + "%)");
            }

            bool HFPIsLP11 = timing.HFPBlankMode != VideoFormControl.BlankMode_PKT;

            // Active packet bytes are the long-packet overhead plus the row's pixel bytes, plus
            // the trail count when it is sent.
            int hFPBytesAvail = m_dphyPkt.m_longPktOvh + fd.bytesPerLine + eomExtraBytes;
            // implement DSC payload behavior as a uniquely computed line size
            if ((fd.videoFormat == LOOP_END) && (fd.dscImage != null))
            {
                bool splitImageMode = timing.SplitImageMode();
                if (splitImageMode)
                {
                    return ERR.RErr(-1, "Error: DSC Compressed images are not currently supported in split-image mode.");
                }
                if (splitImageMode && ((fd.dscImage.chunksPerLine & 1) != 0))
                {
                    return ERR.RErr(-1, "Error: DSC setting chunksPerLine must be even in split-image mode");
                }
                int chunksPerLine = fd.dscImage.chunksPerLine;
                if (splitImageMode)
                {
                    chunksPerLine /= 2;
                }

                vp.m_isDSC = true;
                if (G.m_pgForm.GetOption(100)) // define pkts as DSC chunk per spec
                {
                    vp.m_dscPktsPerLine = chunksPerLine;
                    vp.m_dscPayloadLen = fd.dscImage.chunkSize;
                    // With one packet per DSC chunk, each extra packet adds its own long-packet
                    // overhead to the line.
                    hFPBytesAvail += m_dphyPkt.m_longPktOvh * (vp.m_dscPktsPerLine - 1);
                }
                else
                {
                    // one pkt per line
                    vp.m_dscPktsPerLine = 1;
                    vp.m_dscPayloadLen = chunksPerLine * fd.dscImage.chunkSize;
                }
            }

            int serDELine = m_phyData.UIInPktCeil(hFPBytesAvail);
            // HFP is what remains after HSync, HBP and the active packet; a negative remainder in
            // burst mode means the HS rate is too low.
            int hFPSerDEline = UIPerLine - hSyncUIInPixLine - HBPUIInPixLine - serDELine;
            int hFPSOTEOTSerUI = hFPSerDEline * replCnt;
            if (hFPSerDEline < 0 & timing.burstMode)
            {
                return ERR.RErr(-1, "HS Bit Rate is too slow for video burst mode implementation");
            }
            if (timing.HFrontPorchPix == 0)
            {
                return ERR.RErr(-1, "Invalid HFP setting (cannot be zero).");
            }
            bool hFPBlankingWillExceedLP = 
                    timing.turnClkOnOffDuringLP11 && (hFPSOTEOTSerUI > SOTEOTUI + clkOnOffUI);
            int hFPBlankMinUI = SOTEOTUI + (hFPBlankingWillExceedLP ? clkOnOffUI : 0);
            if (hFPSOTEOTSerUI < hFPBlankMinUI + m_phyData.SERIALIZER_CMD_REPL)
            {
                if (timing.HFPBlankMode == VideoFormControl.BlankMode_LP11)
                {
                    int pct = 100 * hFPSerDEline * replCnt / (hFPBlankMinUI + m_phyData.SERIALIZER_CMD_REPL);
                    return ERR.RErr(-1, "Can't implement HFP blanking with LP11 (" + pct.ToString() + "%)");
                }
                else
                {
                    HFPIsLP11 = false;
                }
            }
            if (!HFPIsLP11)
            {
                // strip the trail count bytes when HFP is not LP11
                hFPBytesAvail -= eomExtraBytes;
                // The active length and HFP are recomputed without the trail count.
                serDELine = m_phyData.UIInPktCeil(hFPBytesAvail);
                hFPSerDEline = UIPerLine - hSyncUIInPixLine - HBPUIInPixLine - serDELine;
                hFPSOTEOTSerUI = hFPSerDEline * replCnt;
            }
            
            // HFP packet bytes are the padding that rounds the active bytes up to a multiple of
            // the lane count, plus what fits in the HFP UI. With 4 lanes and 1926 active bytes the
            // padding is 2.
            int hFPNeededPktBytes = laneCnt * ((hFPBytesAvail + laneCnt - 1) / laneCnt) - hFPBytesAvail +
                m_phyData.PktBytesInUITrunc(hFPSerDEline);
            int hFPAPSPktPadding = m_dphyPkt.m_longPktOvh;
            if (!HFPIsLP11 && (hFPNeededPktBytes < hFPAPSPktPadding))
            {
                int pct = 100 * hFPNeededPktBytes / hFPAPSPktPadding;
                return ERR.RErr(-1, "Can't implement HFP blanking with blanking packet (" + pct.ToString() + "%)");
            }
            
            // A blanking line spans the whole line, less HSync when sync pulses are used.
            int activelinesegmentduration;
            if(timing.useSyncPulses)
                activelinesegmentduration = UIPerLine - hSyncUIInPixLine;
            else
                activelinesegmentduration = UIPerLine;

            /* VBLANK SECTION */
            int vSyncSOTEOTSerUI = activelinesegmentduration * replCnt;
            bool vSyncBlankingWillExceedLP = timing.turnClkOnOffDuringLP11 && (vSyncSOTEOTSerUI > LPDurationMinClk);
            int vSyncBlankMinUI = vSyncBlankingWillExceedLP ? LPDurationMinClk : LPDurationMin;
            bool vSyncIsLP11 = timing.VBlankMode != VideoFormControl.BlankMode_PKT;
            int vSyncPktBytesInBlank = m_phyData.PktBytesInUITrunc(activelinesegmentduration);
            if (vSyncSOTEOTSerUI < vSyncBlankMinUI + m_phyData.SERIALIZER_CMD_REPL)
            {
                if (timing.VBlankMode == VideoFormControl.BlankMode_LP11)
                {
                    int pct = 100 * vSyncSOTEOTSerUI / (vSyncBlankMinUI + m_phyData.SERIALIZER_CMD_REPL);
                    return ERR.RErr(-1, "Can't implement vertical blanking line with LP11 (" + pct.ToString() + "%)");
                }
                vSyncIsLP11 = false;

                if (vSyncPktBytesInBlank < shortLongPktOvhBytes)
                {
                    int pct = 100 * vSyncPktBytesInBlank / shortLongPktOvhBytes;
                    return ERR.RErr(-1, "Can't implement vertical blanking line with blanking packet (" + pct.ToString() + "%)");
                }
            }

            // A split blanking line uses half the line for slot 5 and the rest of the span for
            // slot 4; with 1000 UI per line and a 980 UI span, that is 500 and 480.
            int temp1 = UIPerLine / 2;
            int temp2 = activelinesegmentduration - temp1;
            bool vSyncActDurationWillExceedLP = timing.turnClkOnOffDuringLP11 && (temp2 > LPDurationMinClk);
            bool vSyncPartWillExceedLP = timing.turnClkOnOffDuringLP11 && (temp1 > LPDurationMinClk);
            int vSyncPart2PktBytes = m_phyData.PktBytesInUITrunc(temp2);
            int vSyncPart1PktBytes = m_phyData.PktBytesInUITrunc(temp1);

            // In burst mode DSICompileVideoSeq checks line lengths against this value.
            vp.m_realUIPerLine = UIPerLine;
            vp.m_interlaced = fd.interlaced;

            // segments: 0 HSync, 1 HBP, 2 HFP, 3 vertical blanking line,
            // 4 and 5 the two halves of a split vertical blanking line
            SetSegInfo(vp, 0, hSyncUIInPixLine, hSyncBlankMinUI, hSyncPktBytesInBlank, shortLongPktOvhBytes,
                       hSyncIsLP11, hSyncBlankingWillExceedLP);
            SetSegInfo(vp, 1, HBPUIInPixLine, HBPBlankMinUI, HBPPktBytesInBlank, shortLongPktOvhBytes,
                       hBPIsLP11, HBPBlankingWillExceedLP);
            SetSegInfo(vp, 2, hFPSerDEline, hFPBlankMinUI, hFPNeededPktBytes, hFPAPSPktPadding,
                       HFPIsLP11, hFPBlankingWillExceedLP);
            SetSegInfo(vp, 3, activelinesegmentduration, vSyncBlankMinUI, vSyncPktBytesInBlank, shortLongPktOvhBytes,
                       vSyncIsLP11, vSyncBlankingWillExceedLP);
            SetSegInfo(vp, 4, temp2, LPDurationMin, vSyncPart2PktBytes, shortLongPktOvhBytes,
                       vSyncIsLP11, vSyncActDurationWillExceedLP);
            SetSegInfo(vp, 5, temp1, LPDurationMin, vSyncPart1PktBytes, shortLongPktOvhBytes,
                       vSyncIsLP11, vSyncPartWillExceedLP);
            return 0;
        }

        /// <summary>
        /// Records one segment: its mode, its LP-11 time as serializer UI minus the LP overhead,
        /// its blanking payload as packet bytes minus packet overhead, and its clock toggle. For 80
        /// UI at replication 4 with an overhead of 200, the LP-11 time is 120 serializer UI.
        /// </summary>
        public void SetSegInfo(VideoSupport vp, int segInx,
                               int UI, int SerUIOvh,
                               int pktBytes, int pktByteOvh,
                               bool useLP11, bool clkOnOff)
        {
             if (useLP11)
             {
                 vp.m_implSegBlankMode[segInx] = VideoFormControl.BlankMode_LP11;
             } 
             else
             {
                 vp.m_implSegBlankMode[segInx] = VideoFormControl.BlankMode_PKT;
             }
            vp.m_segSerUIInLP11[segInx] = UI * m_phyData.m_hsReplCnt - SerUIOvh;
            vp.m_segBlankBytes[segInx] = pktBytes - pktByteOvh;
            vp.m_implSegClkOnOff[segInx] = clkOnOff;
            
        }
    }
}
