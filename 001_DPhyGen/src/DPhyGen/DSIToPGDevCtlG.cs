/*
 * Compiles the parts of a pattern-generator program and runs it. AddPktData turns one command type
 * into D-PHY symbols appended to m_phyData and tracks the clock state by reference. DefineBlock
 * packs the symbols into a block of at least four 32-byte records with an even count, and
 * CompileBlockAndSeqLine adds a sequence line for it. InitProgram and AddLastLine wrap a program
 * in a first block, an optional loop, a last block and a terminating block, and EndAndRunProgram
 * downloads and starts the program or writes it to a PG file. CompileVideoSeq,
 * CompileVideoSeqToMacro and PlayVideo feed the DSI or CSI video compilers through the same
 * framing.
 */
namespace DPhyGen
{
    using System;
    using System.Linq;

    using System.Windows.Forms;

    using BelriTia;

    using DSIPkt = DPhyGen.DPhyPkt;

    partial class DSIToPG
    {
        /// <summary>
        /// Appends one command to m_phyData in steps: an optional EoTp after DSI packet bytes, a
        /// clock-on or clock-off if the type needs one, an SOT for HS-type bursts, the type's own
        /// symbols, then the matching EOT, an optional clock-off and a trailing BTA. clkIsOn is
        /// read and updated so calls can be chained, and init clears m_phyData first. Payload
        /// fields are 32-bit words at fixed byte offsets, and an unknown type returns -1.
        /// </summary>
        public int AddPktData(int pktDataType,
                               int VC,
                               bool BTA,
                               byte[] pkt,
                               int pktLen,
                               bool init,
                               bool enableSOT,
                               bool enableEOT,
                               bool clkOffAfterHSBurst,
                               ref bool clkIsOn)
        {
            int standard = G.m_pgForm.m_standard;
            int[] prbsSeed = new int[4];
            int bitPeriodsBlockSize = 0;
            int seed = 0;
            int rate = 0;
            int num = 0;
            int rc = ERR.RET_OK;
            if (init)
            {
                m_phyData.Init();
            }
            // The EoTp short packet is appended after the first pktLen bytes of pkt, so pkt needs
            // room for it. It is added only under the DSI standard: to HS packets when EOT is
            // enabled, and to LP packets when the LPDT option is set.
            bool includeEOTpConditional = G.m_pgForm.m_enableEoTp;
            bool applyEoTpToLPDT = G.m_pgForm.m_applyEoTpToLPDT;
            if (((pktDataType == HS_PKT) || (pktDataType == LP_PKT)) && (standard == DSI_STANDARD)
                && includeEOTpConditional && ((pktDataType == HS_PKT) && enableEOT || (pktDataType == LP_PKT) && applyEoTpToLPDT))
            {
                byte[] lpDataWordCntEco = { 0x0F, 0x0F };
                pktLen = m_dphyPkt.AddShortPkt(VC, standard, 8, lpDataWordCntEco, 2, pkt, pktLen);
                if (pktLen<0) {
                    return pktLen;
                }
            }

            // Types that need the HS clock get a clock-on if it is off. CLOCK_OFF is the only type
            // that turns it off here, and CLOCK_ON and CLOCK_OFF add nothing further below.
            int[] clkOnReqd = {  HS_PKT, CLOCK_ON, TGR_DATA_SEQ, TGR_BIT_SEQ,
                     PRBS9_SEQ, PRBS11_SEQ, PRBS18_SEQ,
                     SKEW_CALIBRATION, ALT_CALIBRATION};
            if (clkIsOn == false && clkOnReqd.Contains(pktDataType))
            {
                rc = m_phyData.AddClkOn();
                if (rc < 0)
                {
                    return rc;
                }
                clkIsOn = true;
            }
            else if (clkIsOn && pktDataType == CLOCK_OFF)
            {
                rc = m_phyData.AddClkOff();
                if (rc < 0)
                {
                    return rc;
                }
                clkIsOn = false;
            }

            int[] sotAddReqd = { HS_PKT, TGR_DATA_SEQ, TGR_BIT_SEQ, PRBS9_SEQ, PRBS11_SEQ, PRBS18_SEQ,
                             SKEW_CALIBRATION, ALT_CALIBRATION};
            if (enableSOT && sotAddReqd.Contains(pktDataType))
            {

                // Macros are disallowed only for the two calibration types.
                bool macroAllowed = pktDataType != ALT_CALIBRATION &&
                                    pktDataType != SKEW_CALIBRATION;
                rc = m_phyData.AddSOT(false, true, true, macroAllowed, pktDataType == HS_PKT, false);
                if (rc < 0)
                {
                    return rc;
                }

            }

            if (pktDataType == HS_PKT)
            {
                rc = m_phyData.AddHSBurst(pkt, pktLen, false, false);
            }
            else if (pktDataType == LP_PKT)
            {
                rc = m_phyData.AddEscBurst(0x87, pkt, pktLen, clkIsOn);
            }
            else if (pktDataType == BTA_PKT)
            {
                // BTA_PKT adds no symbols of its own; it only forces the turnaround added at the
                // end.
                BTA = true;
            }
            else if (pktDataType == WAIT_FOR_BTA)
            {
                rc = m_phyData.AddBTA(true, clkIsOn,
                         G.m_pgForm.m_sendBTAOnAllActiveLanes);
            }
            else if (pktDataType == RESET_TRIGGER_PKT)
            {
                rc = m_phyData.AddEscBurst(0x46, null, 0, clkIsOn);
            }
            else if (pktDataType == TRIGGER1_PKT)
            {
                rc = m_phyData.AddEscBurst(0xBA, null, 0, clkIsOn);
            }
            else if (pktDataType == TRIGGER2_PKT)
            {
                rc = m_phyData.AddEscBurst(0x84, null, 0, clkIsOn);
            }
            else if (pktDataType == TRIGGER3_PKT)
            {
                rc = m_phyData.AddEscBurst(0x05, null, 0, clkIsOn);
            }
            else if (pktDataType == CUSTOM_ESCAPE_PKT)
            {
                // A custom escape takes its command byte from the first payload byte.
                rc = m_phyData.AddEscBurst(pkt[0], null, 0, clkIsOn);
            }
            else if (pktDataType == MARK_ZERO_POS)
            {
                // Later LP_DELAY_TO_POS commands measure from this serializer UI position.
                m_zeroSerUIPos = m_phyData.GetSerUIPos();
            }
            else if (pktDataType == LOOP_START || pktDataType == LOOP_END)
            {
                rc = ERR.RET_OK;
            }
            else if (pktDataType == ENTER_ULPS)
            {
                // The whole first payload word goes to AddULPS; only its bit 4 is examined here.
                int ulpsFlags = Util.UnpackInt32(pkt, 0);
                if (clkIsOn && ExtensionMethods.IsBitSet(ulpsFlags, 4))
                {
                    // we have to turn the clock off first, while still in high-speed mode
                    rc = m_phyData.AddClkOff();
                    if (rc < 0)
                    {
                        return rc;
                    }
                    clkIsOn = false;
                }
                rc = m_phyData.AddULPS(ulpsFlags, clkIsOn);
            }
            else if (pktDataType == SKEW_CALIBRATION)
            {
                num = Util.UnpackInt32(pkt, 0);
                rc = m_phyData.AddSkewCalibration(num);
            }
            else if (pktDataType == ALT_CALIBRATION)
            {
                num = Util.UnpackInt32(pkt, 0);
                rc = m_phyData.AddAltCalibration(num);
            }
            else if (pktDataType == HS_IDLE)
            {
                rc = m_phyData.AddHSIdle();
            }
            else if (pktDataType == TGR_DATA_SEQ)
            {
                // The TGR payload has the block size in bit periods at byte 0 and the seed at byte
                // 4, and the whole payload is passed on as well. Mode 0 is the data variant and 1
                // the bit variant.
                bitPeriodsBlockSize = Util.UnpackInt32(pkt, 0);
                seed = Util.UnpackInt32(pkt, 4);
                rc = m_phyData.AddTGR(0, seed,
                    bitPeriodsBlockSize, pkt);
            }
            else if (pktDataType == TGR_BIT_SEQ)
            {
                bitPeriodsBlockSize = Util.UnpackInt32(pkt, 0);
                seed = Util.UnpackInt32(pkt, 4);
                rc = m_phyData.AddTGR(1, seed,
                    bitPeriodsBlockSize, pkt);
            }
            else if (pktDataType == PRBS9_SEQ)
            {
                // The PRBS payload holds four 32-bit seeds in bytes 0 to 15 and the rate at byte
                // 16. The first AddPRBS argument, 0, 1 or 2, selects PRBS9, PRBS11 or PRBS18.
                for (int i = 0; i < 4; i++)
                {
                    prbsSeed[i] = Util.UnpackInt32(pkt, 4 * i);
                }
                rate = Util.UnpackInt32(pkt, 16);
                rc = m_phyData.AddPRBS(0, prbsSeed, rate);
            }
            else if (pktDataType == PRBS11_SEQ)
            {
                for (int i = 0; i < 4; i++)
                {
                    prbsSeed[i] = Util.UnpackInt32(pkt, 4 * i);
                }
                rate = Util.UnpackInt32(pkt, 16);
                rc = m_phyData.AddPRBS(1, prbsSeed, rate);
            }
            else if (pktDataType == PRBS18_SEQ)
            {
                for (int i = 0; i < 4; i++)
                {
                    prbsSeed[i] = Util.UnpackInt32(pkt, 4 * i);
                }
                rate = Util.UnpackInt32(pkt, 16);
                rc = m_phyData.AddPRBS(2, prbsSeed, rate);
            }
            else if (pktDataType == FILE_COMMAND)
            {
                try
                {
                    // The abort-process state is raised only while the file is compiled and is
                    // cleared in finally, even if reading it throws.
                    G.m_pgForm.SetAbortProcessState(true);
                    // payload should be (byte-count):(file-name)
                    int encodedStrLen = Util.UnpackInt32(pkt, 0);
                    // The name's byte count is the first word and the name starts at offset 4, so
                    // a 12-byte name needs a 16-byte payload.
                    byte[] buffer = new byte[encodedStrLen];
                    Buffer.BlockCopy(pkt, 4, buffer, 0, encodedStrLen);

                    string fn = buffer.GetString();
                    FileCmdSysState fcsysState = G.m_pgForm.InitFileCmdSysState();
                    rc = m_phyData.AddFileCmdTopLevel(fn, fcsysState, false, ref clkIsOn);
                }
                finally
                {
                    G.m_pgForm.SetAbortProcessState(false);
                }
            }
            else if (pktDataType == LP_DELAY || pktDataType == LP_DELAY_UI)
            {
                // Both LP delay forms carry the length in serializer UI at byte 0 and the delay
                // type at byte 4.
                int serUIOvh = Util.UnpackInt32(pkt, 0);
                int delayType = Util.UnpackInt32(pkt, 4);
                rc = m_phyData.AddSerLPDelay(delayType, serUIOvh, 0, clkIsOn);
            }
            else if (pktDataType == LP_DELAY_TO_POS || pktDataType == LP_DELAY_TO_POS_UI)
            {
                int deltaSerUI = Util.UnpackInt32(pkt, 0);
                int uiDelayType = Util.UnpackInt32(pkt, 4);
                int lpZeroSerUIPos = m_zeroSerUIPos;
                int presentSerUIPos = m_phyData.GetSerUIPos();
                // The gap lasts until the zero position plus delta. With zero at 1000, delta 5000
                // and the current position 3000, it is 3000 serializer UI. It must be at least one
                // serializer command long, and the error gives the shortfall in microseconds at
                // the serial bit rate.
                int desiredDurationSerUI = lpZeroSerUIPos + deltaSerUI - presentSerUIPos;
                if (desiredDurationSerUI < m_phyData.SERIALIZER_CMD_REPL)
                {
                    // give caller some extra information about how much short this is
                    double missingTime = (-desiredDurationSerUI + m_phyData.SERIALIZER_CMD_REPL) /
                        m_inst.m_serialBitRate * 1e6;
                    ERR.m_errorMsg = "Insufficient time for LP_DELAY_TO_POS.  Need an additional " + missingTime.ToString("F1") + " us";
                    return ERR.ERR_BAD_VIDEO_FORMAT;
                }

                if (desiredDurationSerUI > Int32.MaxValue)
                {
                    // give caller some extra information about how much too long this is
                    double exceedTime = (desiredDurationSerUI - Int32.MaxValue) / m_inst.m_serialBitRate * 1e6;
                    ERR.m_errorMsg = "Maximum time exceeded for LP_DELAY_TO_POS.  Period too long by " + exceedTime.ToString("F1") + " us";
                    return ERR.ERR_BAD_VIDEO_FORMAT;
                }

                rc = m_phyData.AddSerLPDelay(uiDelayType, desiredDurationSerUI, 0, clkIsOn);
            }
            else if (pktDataType == CMD_INSERTION_POINT)
            {
                // An insertion point is an LP gap of maxSerUI, marked 0x30 or 0x10 by the flag at
                // byte 8. Its length and the clock state go into m_maxInsertSerUI and
                // m_insertClkIsOn for later inserts.
                int maxSerUI = Util.UnpackInt32(pkt, 0);
                int uiDelayType = Util.UnpackInt32(pkt, 4);
                bool delayAsserted = (Util.UnpackInt32(pkt, 8) != 0);
                int LPCmd = delayAsserted ? 0x30 : 0x10;
                rc = m_phyData.AddSerLPDelay(uiDelayType, maxSerUI, LPCmd, clkIsOn);
                m_maxInsertSerUI = maxSerUI;
                m_insertClkIsOn = clkIsOn;
            }
            else if (pktDataType == ASSERT_TRIG)
            {
                int serUI = Util.UnpackInt32(pkt, 0);
                int uiDelayType = Util.UnpackInt32(pkt, 4);
                int trigIndex = Util.UnpackInt32(pkt, 8);

                // The trigger index at byte 8 is turned into the LP command by
                // DPhySeg.EncodeTrigCmd.
                int LPCmd = DPhySeg.EncodeTrigCmd(trigIndex);

                rc = m_phyData.AddSerLPDelay(uiDelayType, serUI, LPCmd, clkIsOn);

            }
            else if (pktDataType == WAIT_EXT_EVENT)
            {
                int delayAmountSerUI = Util.UnpackInt32(pkt, 0);

                // Bit 3 of the LP command is set when the clock is running.
                int lpCmd = clkIsOn ? 8 : 0;
                lpCmd |= 2; // assert tail edge trigger
                // The packet holds the LP value (LPValue[9:0]) to drive while waiting, held for one
                // serializer command.
                rc = m_phyData.AddSerLPDelay(delayAmountSerUI, m_phyData.SERIALIZER_CMD_REPL,
                    lpCmd, clkIsOn);
                if (rc < 0)
                {
                    return rc;
                }
            }
            else if (pktDataType == CLOCK_OFF || pktDataType == CLOCK_ON)
            {
                // do nothing
            }
            else
            {
                // An unknown type fails with -1 before the EOT and BTA steps, but any clock-on
                // already added stays in m_phyData.
                rc = -1;
            }

            if (rc < 0)
            {
                return rc;
            }

            // EOT is added only for the types that could receive an SOT above, and the optional
            // clock-off only together with it.
            if (enableEOT && sotAddReqd.Contains(pktDataType))
            {
                rc = m_phyData.AddEOT(true, true, false);
                if (rc < 0)
                {
                    return rc;
                }
                if (clkOffAfterHSBurst)
                {
                    rc = m_phyData.AddClkOff();
                    if (rc < 0)
                    {
                        return rc;
                    }
                    clkIsOn = false;
                }
            }

            // A BTA can follow any command and uses the clock state left by the steps above.
            if (BTA)
            {
                rc = m_phyData.AddBTA(false, clkIsOn,
                         G.m_pgForm.m_sendBTAOnAllActiveLanes);
                return rc;
            }
            return rc;
        }

        /// <summary>
        /// Fails only when CSI compression is required and license option 5 is not set for the
        /// instrument's serial number.
        /// </summary>
        public int CheckLicense(bool csiCompressionRequired)
        {
            if (csiCompressionRequired && !License.CheckLicenseOption(G.m_serNum, 5, false))
            {
                return ERR.RErr(ERR.ERR_INSTRUMENT_UNLICENSED, "Error: instrument is not licensed for CSI compression");
            }
            return ERR.RET_OK;
        }

        public int GetSerUIPos()
        {
            return m_phyData.GetSerUIPos();
        }

        /// <summary>
        /// Converts the serializer position to line UI; 1200 serializer UI at a replication count
        /// of 4 is 300 UI.
        /// </summary>
        public int GetUIPos()
        {
            return m_phyData.GetSerUIPos() / m_phyData.m_hsReplCnt;
        }

        /// <summary>
        /// Opens a program and compiles its first line; a loopCnt other than 1 also opens the outer
        /// loop. The program is later closed by AddLastLine and started by EndAndRunProgram.
        /// </summary>
        public int InitProgram(int loopCnt, bool addSOT, bool addClkOn, FrameTiming timing)
        {
            int rc = InitProgramOpen(addSOT, addClkOn, timing);
            if (rc < 0)
            {
                return rc;
            }
            rc = InitProgramClose(loopCnt, addClkOn);
            return rc;
        }

        /// <summary>
        /// Refuses to start while the PG is running, disables and clears pending inserts, and
        /// collects the first block's content in m_phyData without compiling it. Callers can add to
        /// that content before InitProgramClose.
        /// </summary>
        public int InitProgramOpen(bool addSOT, bool addClkOn, FrameTiming timing)
        {
            if (!m_inst.IsPGIdle())
            {
                return ERR.RErr(ERR.ERR_INSTRUMENT_BUSY, "Error: PG is already running");
            }

            int rc = CheckLicense(false);
            if (rc < 0)
            {
                return rc;
            }

            rc = m_inst.EnableInsert(false);
            if (rc < 0)
            {
                return rc;
            }

            // reset any pending insert events
            rc = m_inst.ResetAllStatus();
            if (rc < 0)
            {
                return rc;
            }

            rc = AddFirstLine(addSOT, addClkOn, timing);
            return rc;
        }

        /// <summary>
        /// Compiles the pending first block and, for a looping program, opens the loop.
        /// </summary>
        public int InitProgramClose(int loopCnt, bool clkIsOn)
        {
            int rc = CompileFirstLine(loopCnt, clkIsOn);
            return rc;
        }

        /// <summary>
        /// Builds vector records from m_phyData with extraRecCnt padding records and hands the
        /// buffer to the caller. m_phyData.m_vecData is cleared so the buffer is held only by the
        /// caller. recCnt is the byte length divided by the 32-byte record size.
        /// </summary>
        public int TryBuildVecData(bool addLP11IfReq,
                                   bool addLP11WClkIfReq,
                                   int extraRecCnt,
                                   ref byte[] vecData,
                                   ref int recCnt)
        {
            int recLength = 32;
            int rc = m_phyData.BuildVecData(addLP11IfReq, addLP11WClkIfReq, extraRecCnt);
            if (rc < 0)
            {
                return rc;
            }

            vecData = m_phyData.m_vecData;
            recCnt = vecData.Length / recLength;
            m_phyData.m_vecData = null;  // free memory

            return ERR.RET_OK;
        }

        /// <summary>
        /// Turns the collected symbols into a named block with at least four records and an even
        /// count. Small data, estimated under 8 records, is built and then rebuilt with enough
        /// padding to reach four, or with one extra record if the count is odd. Larger data is
        /// built with the last padding value and rebuilt with the other one if the count is odd; 5
        /// records rebuilt with one extra give 6.
        /// </summary>
        public int DefineBlock(string blockName, int loopCnt,
                               bool addLP11IfReq, bool addLP11WClkIfReq)
        {
            byte[] vecData = null;
            int recCnt = 0;
            int minRecCnt = 4;
            int rc;
            if (m_phyData.EstRecCnt() < 8)
            {
                rc = TryBuildVecData(false, false, 0, ref vecData, ref recCnt);
                if (rc < 0)
                {
                    return rc;
                }

                if (recCnt < minRecCnt)
                {
                    // first try, add records so the block will be large enough
                    rc = TryBuildVecData(false, false, minRecCnt - recCnt, ref vecData, ref recCnt);
                    if (rc < 0)
                    {
                        return rc;
                    }
                    // in some cases, it is still too small
                    if (recCnt < minRecCnt)
                    {
                        rc = TryBuildVecData(addLP11IfReq, addLP11WClkIfReq, minRecCnt - recCnt, ref vecData, ref recCnt);
                        if (rc < 0)
                        {
                            return rc;
                        }
                    }
                }
                else if ((recCnt & 1) == 1)
                {
                    // block already meets length, but its odd.
                    rc = TryBuildVecData(addLP11IfReq, addLP11WClkIfReq, 1, ref vecData, ref recCnt);
                    if (rc < 0)
                    {
                        return rc;
                    }
                }
            }
            else
            {
                rc = TryBuildVecData(addLP11IfReq, addLP11WClkIfReq,
                                     m_prevBlkExtraRecCnt, ref vecData, ref recCnt);
                if (rc < 0)
                {
                    return rc;
                }

                // An odd count is rebuilt with the other padding value, 0 or 1, which is kept for
                // the next large block.
                if ((recCnt & 1) == 1)
                {
                    // toggle the extra record count to make the block even
                    m_prevBlkExtraRecCnt = 1 - m_prevBlkExtraRecCnt;
                    rc = TryBuildVecData(addLP11IfReq, addLP11WClkIfReq, m_prevBlkExtraRecCnt, ref vecData, ref recCnt);
                    if (rc < 0)
                    {
                        return rc;
                    }
                }
            }

            if (recCnt < minRecCnt)
            {
                return ERR.RErr(-1, "DefineBlock: error PG block size is too small");
            }

            if ((recCnt & 1) == 1)
            {
                return ERR.RErr(-1, "DefineBlock: error PG block size can't be made with even number of records");
            }

            rc = m_inst.DefineBlock(blockName, vecData, vecData.Length);

            if (rc < 0)
            {
                return rc;
            }

            return ERR.RET_OK;

        }

        /// <summary>
        /// Compiles the collected data into blockName and adds a sequence line that plays it
        /// loopCnt times; hostExit is passed straight to the sequencer.
        /// </summary>
        public int CompileBlockAndSeqLine(string label, string blockName,
                                           int loopCnt, int hostExit,
                                           bool addLP11IfReq, bool addLP11WClkIfReq)
        {
            int returnValue = DefineBlock(blockName, loopCnt, addLP11IfReq, addLP11WClkIfReq);
            if (returnValue < 0)
            {
                return returnValue;
            }

            returnValue = m_inst.CompileSeqLine(label, blockName, loopCnt, hostExit);
            return returnValue;
        }

        /// <summary>
        /// Variant whose sequence line can branch to brLabel on brEvent with the given polarity and
        /// can latch a sync event.
        /// </summary>
        public int CompileBlockAndSeqLine(string label, string blockName,
                                           int loopCnt,
                                           int brEvent, bool polarity, string brLabel,
                                           int hostExit, bool latchSyncEvt,
                                           bool addLP11IfReq, bool addLP11WClkIfReq)
        {
            int returnValue = DefineBlock(blockName, loopCnt, addLP11IfReq, addLP11WClkIfReq);
            if (returnValue < 0)
            {
                return returnValue;
            }
            returnValue = m_inst.CompileSeqLine(label, blockName, loopCnt,
                                                brEvent, polarity, brLabel,
                                                hostExit, latchSyncEvt);
            return returnValue;
        }

        /// <summary>
        /// Appends records parsed from a generator file to m_phyData using default parse arguments,
        /// clearing it first when init is set.
        /// </summary>
        public int AddGenFileBlock(bool init, string fn)
        {
            if (init)
            {
                 m_phyData.Init();
            }
            RecParseArgs rpa = new RecParseArgs();
            
            m_phyData.ReadGenFile(fn, rpa);
            return ERR.RET_OK;
        }
        
        /// <summary>
        /// Adds the instrument's minimum block length in LP-11 records, each four serializer
        /// commands long, so the block meets DefineBlock's size rule. The delay command is 0x0FFF
        /// with the clock running and 0x03FF without.
        /// </summary>
        public int AddMinLP11Block(bool init, bool clkIsOn)
        {
            if (init)
            {
                m_phyData.Init();
            }
            int rc;
            // computed here everytime in case clocking scheme changes
            int lp11DelayCmd = clkIsOn ? 0x0FFF : 0x03FF;
            for (int i = 0; i < m_inst.MinBlockRecCount(); i++)
            {
                rc = m_phyData.AddLPSingleSymRec(lp11DelayCmd,4*m_phyData.SERIALIZER_CMD_REPL,0);
                if (rc < 0)
                {
                    return rc;
                }
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Resets the compiler and sequencer, opens a single-pass outer loop and collects the first
        /// block. The block holds LP-11 filler, the master/slave or external-event start handshake,
        /// an optional clock-on with calibration, and an optional SOT.
        /// </summary>
        public int AddFirstLine(bool addSOT, bool addClkOn, FrameTiming timing)
        {
            m_inst.InitCompile();
            m_inst.InitSeq();
            
            int loopCnt = 1;
            int rc =  m_inst.CompileStartLoop(loopCnt);
            
            // build first block with minimal requirements met
            rc = AddMinLP11Block(true, false);
            if (rc < 0)
            {
                return rc;
            }

            if (m_phyData.m_hwConfig.masterSlaveSync)
            {
                // In a synchronised pair, both sides first wait for a trigger pulse. The master
                // also ORs in 0x2 when the run starts on an external event and 0x3 otherwise. Both
                // sides then add a record with command 0x7.
                int val = G.m_pgForm.m_runPGOnExtEvt ? 0x2 : 0x3;
                int lpSyncCmd = 0x800; // wait for ext-trig pulse
                if (!m_phyData.m_hwConfig.isSlave)
                {
                    // generate single trigger pulse in host-exit-mode
                    lpSyncCmd |= val;
                }
                rc = m_phyData.AddLPSingleSymRec(0x3FF,m_phyData.SERIALIZER_CMD_REPL,lpSyncCmd);
                if (rc < 0)
                {
                    return rc;
                }
                rc = m_phyData.AddLPSingleSymRec(0x3FF, m_phyData.SERIALIZER_CMD_REPL, 0x7);
                if (rc < 0)
                {
                    return rc;
                }
            }
            else if (G.m_pgForm.m_runPGOnExtEvt)
            {
                rc = m_phyData.AddLPSingleSymRec(0x3FF, m_phyData.SERIALIZER_CMD_REPL, 0x2);
                if (rc < 0)
                {
                    return rc;
                }
            }
            
            if (addClkOn)
            {
                rc = m_phyData.AddClkOn();
                if (rc < 0)
                {
                    return rc;
                }

                // skew cal must follow clk-on, but comes before SOT

                if (timing != null)
                {
                    // Only PlayVideo passes timing, and only for DSI, so calibration is added here
                    // just for DSI video.
                    rc = CondAddSkewCal(timing);
                    if (rc < 0)
                    {
                        return rc;
                    }
                }
            }

            if (addSOT)
            {
                rc = m_phyData.AddSOT(false);
                if (rc < 0)
                {
                    return rc;
                }
            }
      
            return ERR.RET_OK;
        }

        /// <summary>
        /// Compiles the collected first block as FirstBlock under the label FirstLine and clears
        /// m_phyData for the body. For a loopCnt other than 1 it opens the loop and records the
        /// clock state for AddLastLine.
        /// </summary>
        public int CompileFirstLine(int loopCnt, bool clkIsOn)
        {
            int rc = CompileBlockAndSeqLine("FirstLine","FirstBlock", 1,
                                            0, false, false);
            if (rc < 0) 
            {
                 return rc;
            }
            m_phyData.Init();
            if (loopCnt!=1) {
                rc = m_inst.CompileStartLoop(loopCnt);
                if (rc < 0)
                {
                    return rc;
                }
                m_clkIsOnAtLoopStart = clkIsOn;
            }
  
            return ERR.RET_OK;
        }

        /// <summary>
        /// Leaves HS mode, optionally sending an EoTp short packet first as its own HS burst, on
        /// virtual channel 0 with standard 0.
        /// </summary>
        public int AddEOT(bool needEOTPkt)
        {
            int rc;
            if (needEOTPkt)
            {
                int pktLen = 0;
                byte[] pkt = new byte[20];

                byte[] lpDataWordCntEco = { 0x0F, 0x0F };
                pktLen = m_dphyPkt.AddShortPkt(0, 0, 8, lpDataWordCntEco, 2, pkt, 0);
                if (pktLen < 0)
                {
                    return pktLen;
                }
                rc = m_phyData.AddHSBurst(pkt, pktLen, false, false);
                if (rc < 0)
                {
                    return rc;
                }
            }
            
            rc = m_phyData.AddEOT(false);
            return rc;
        }

        /// <summary>
        /// Closes a program. When loop is set it ends the loop, adding a block that restores the
        /// loop-start clock state if needed, then compiles LastBlock under LastLine, sets host exit
        /// to it, and appends TermBlock. Normally the last block leaves HS, stops the clock and
        /// ends with a stop record. In hold-trail mode the pending command becomes BlockCmd2, and
        /// the last block holds the final HS state using AddHoldHSTrail with length 512.
        /// </summary>
        public int AddLastLine(bool loop, bool addEOT, bool needEOTPkt, bool clkIsOn,
            bool holdTrailTestMode)
        {
            int rc;
            byte[] hsHoldState = null;
            if (holdTrailTestMode)
            {
                // note that we use unmodified m_phyData to peek at the last symbol, not
                // including the extra EOTs we're about to add below
                m_phyData.GetLastHSState(ref hsHoldState);
            }

            if (loop)
            {
                // True when the clock state at loop end differs from that at loop start; for
                // example, on at the start and off at the end gives true.
                bool loopClkIsOn = !(m_clkIsOnAtLoopStart == clkIsOn);
                
                bool haveUnrolledRec = false;
                bool haveAddedRecForClkTransition = false;
                bool proceedToCompileSyncRec = false;
                if (holdTrailTestMode & proceedToCompileSyncRec)
                {
                        return ERR.RErr(-1,
                                        "Hold Trail Test Mode is not supported for synchronized master/slave operation");
                }
                rc = m_inst.PrepareEndLoop(loopClkIsOn,
                    ref haveUnrolledRec,
                    ref haveAddedRecForClkTransition);
                if (rc < 0) return rc;
                
                // The branch target LastLine is compiled later, so labelIsDefined is passed as
                // false.
                int condInstruction = proceedToCompileSyncRec ? 13 : 14;
                rc = m_inst.CompileCondBranch(condInstruction, true, "LastLine",
                        proceedToCompileSyncRec /* labelIsDefined */);
                if (rc < 0) return rc;
                
                // add extra block to restore the clock state of the loop start
                
                if (m_clkIsOnAtLoopStart & !clkIsOn) {
                    m_phyData.Init();
                    rc = m_phyData.AddClkOn();
                    if (rc < 0) 
                    {
                        return rc;
                    }
                    rc = CompileBlockAndSeqLine("","LoopEndClkOn", 1,
                                                0,false,true);
                    if (rc < 0) 
                    {
                        return rc;
                    }
                }
                else if (!m_clkIsOnAtLoopStart & clkIsOn) {
                    m_phyData.Init();
                    rc = m_phyData.AddClkOff();
                    if (rc < 0) 
                    {
                        return rc;
                    }
                    rc = CompileBlockAndSeqLine("","LoopEndClkOff", 1, 
                                                0,true,false);
                    if (rc < 0)
                    {
                        return rc;
                    }
                }
                
                if (proceedToCompileSyncRec) {
                    rc = m_inst.UnrollForSync(loopClkIsOn, haveUnrolledRec, haveAddedRecForClkTransition);
                    if (rc < 0) 
                    {
                        return rc;
                    }
                }

                rc = m_inst.CompileEndLoop();
                if (rc < 0)
                {
                    return rc;
                }
            }

            // LastBlock normally plays once; in hold-trail mode it gets loop count 0, the value
            // used elsewhere for indefinite loops.
            int singleCPBlockRecCnt = holdTrailTestMode ? 0 : 1;
            if (holdTrailTestMode)
            {
                // hold trail test branch code starts out in the right state so just add another 
                // HS-0 symbol and EOT after the packet (HS or LP data) without toggling the clock.
                rc = CompileBlockAndSeqLine("", "BlockCmd2", 1,
                                            1, false, false);
                if (rc < 0)
                {
                    return rc;
                }

                m_phyData.Init();
                rc = m_phyData.AddHoldHSTrail(hsHoldState, 512);

            }
            else
            {
                m_phyData.Init();
                if (addEOT)
                {
                    rc = AddEOT(needEOTPkt);
                    if (rc < 0) 
                    {
                        return rc;
                    }
                }

                if (clkIsOn)
                {
                    rc = m_phyData.AddClkOff();
                    if (rc < 0)
                    {
                        return rc;
                    }
                }

                rc = AddMinLP11Block(false, false);
                if (rc < 0)
                {
                    return rc;
                }
                rc = m_phyData.AddLPSingleSymRec(0x3FF, m_phyData.SERIALIZER_CMD_REPL, 5/*stop*/);
                if (rc < 0)
                {
                    return rc;
                }
            }
            rc = CompileBlockAndSeqLine("LastLine", "LastBlock", singleCPBlockRecCnt,
                                        0, false, false);
            if (rc < 0)
            {
                return rc;
            }

            // Host exit jumps to LastLine, so a stopped program still runs its closing EOT,
            // clock-off and stop record.
            int lastSeqIndex = m_inst.FindSeqLineIndex("LastLine");
            m_inst.SetHostExitAddr(lastSeqIndex);

            rc = AddMinLP11Block(true, false);
            if (rc < 0)
            {
                return rc;
            }

            // TermBlock is a minimal LP-11 block with loop count 0, placed after the last line.
            rc = CompileBlockAndSeqLine("", "TermBlock", 0,
                                        0, false, false);
            if (rc < 0)
            {
                return rc;
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Compiles the collected frame into a block and sequence line labelled FrameN, then
        /// advances m_uniqueFrameNum. Normally the line repeats the frame m_dupFrameCnt times. When
        /// frames step on an external event, the line uses loop count 0 and branches to the next
        /// label, and the last frame adds a line under that label that replays the same block once,
        /// so the branch target exists.
        /// </summary>
        public int AddFrameToSeq(VideoSupport vp, bool lastFrame)
        {
            int rc;
            int hostExit = 1;
            string frameStr = "Frame" + m_uniqueFrameNum.ToString();
            m_uniqueFrameNum++;

            if (vp.m_frameTiming.frameStepOnExtEvt)
            {
                string nextFrameStr = "Frame" + m_uniqueFrameNum.ToString();
                bool waitForBTA = false;
                int brEvt = waitForBTA ? WAIT_FOR_BTA : 0;
                rc = CompileBlockAndSeqLine(frameStr, frameStr, 0,
                          brEvt, true /* enter state */, nextFrameStr, hostExit, waitForBTA, false, false);
                if (rc < 0)
                {
                    return rc;
                }

                if (lastFrame)
                {
                    m_uniqueFrameNum++;
                    rc = CompileBlockAndSeqLine(nextFrameStr, frameStr, 1,
                                                hostExit,false,false);
                    if (rc < 0)
                    {
                        return rc;
                    }
                }
            }
            else
            {
                rc = CompileBlockAndSeqLine(frameStr, frameStr,
                                            vp.m_dupFrameCnt, hostExit, false, false);
                if (rc < 0)
                {
                    return rc;
                }
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Downloads the compiled program and sequence and starts them, or writes a PG file when
        /// G.m_runToFile is set. A restart skips the download and reuses the saved start state.
        /// With a zero serial number it returns at once unless a file is to be written. A negative
        /// result from download, sequence write or RunPG makes finally call StopPG.
        /// </summary>
        public int EndAndRunProgram(bool restart, int initialHoldTrailProgramState = PROGRAM_NOT_IN_HOLD_TRAIL_STATE)
        {
            int returnValue = ERR.RET_OK;
            if ((G.m_serNum == 0) && (!G.m_runToFile || restart))
                return ERR.RET_OK;

            // make sure sequencer isn't still running from a prior section
            try
            {
                // The lock on m_comm keeps the quiet command from interleaving with other code
                // that locks the same object.
                lock (m_comm)
                {
                    m_comm.QuietFPGA(0, false);
                }

                // on restart, the program is already resident in memory
                if (restart == false)
                {
                    // if Run to File RPC call is active, output and exit now
                    if (G.m_runToFile)
                    {

                        if (m_notify != null)
                        {
                            m_notify.Invoke(string.Format("Writing PG file {0}...", G.m_runToFileFn), MessagePanelForm.MessageType.mtStatus);
                        }
                        double hsRateForPGFile = 0;
                        if (G.m_pgForm.m_saveHSBitRateWithPGFile)
                        {
                            // The HS bit rate goes into the file only when the form asks for it;
                            // otherwise 0 is written.
                            hsRateForPGFile = m_phyData.m_timing.m_hsBitRate;
                        }
                        return m_inst.WritePGFile(G.m_runToFileFn,"Demo", G.m_pgForm.GetStandard(), 
                                          hsRateForPGFile,
                                          m_phyData.m_hwConfig.laneCnt,
                                          m_maxInsertSerUI, m_insertClkIsOn);
                    }

                    if (m_notify != null)
                    {
                        m_notify.Invoke("Downloading PG Data...", MessagePanelForm.MessageType.mtStatus);
                    }
                    returnValue = m_inst.Download();
                    if (returnValue < 0)
                    {
                        return returnValue;
                    }

                    returnValue = m_inst.WriteSeq();
                    if (returnValue < 0)
                    {
                        return returnValue;
                    }

                    // Saved only on a full run, so restarts begin in the state of the last
                    // downloaded program.
                    m_initialHoldTrailProgramState = initialHoldTrailProgramState;
                }

                m_holdTrailProgramState = m_initialHoldTrailProgramState;

                if (m_notify != null)
                {
                    m_notify.Invoke("Running PG...", MessagePanelForm.MessageType.mtInfo);
                }

                // reset any pending events
                m_inst.ClearEvents(0xFFFF);

                // After all events are cleared, host exit is released and underflow and DUT
                // capture are reset right before RunPG, so no flag from an earlier run carries
                // into this one.
                m_inst.SetHostExit(false);
                m_inst.ResetOutputFifoUnderflow();
                ResetDUTCapture();
                returnValue = m_inst.RunPG();
                if (returnValue < 0)
                {
                    return returnValue;
                }

                // the master starts the slaves shortly after it is running

                if (m_phyData.m_hwConfig.masterSlaveSync && !m_phyData.m_hwConfig.isSlave &&
                   !G.m_pgForm.m_runPGOnExtEvt)
                {
                    // A synchronised master not started by an external event sends its host event
                    // when the timer fires, 100 ms later.
                    m_masterSlaveStartTimer.Start();
                }

            }
            finally 
            {
                if (returnValue < 0)
                {
                    // if something bad occurred above, reset instrument state
                    // to make sure we're in a clean state when we return to caller

                    StopPG(1);

                }
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Stops itself so it fires only once, then sends a host event to the instrument.
        /// </summary>
        public void MasterSlaveStartTimerTick(object o, EventArgs e)
        {
            m_masterSlaveStartTimer.Stop();
            m_inst.HostEvent();
        }

        /// <summary>
        /// Moves a looping hold-trail program to its end state. The release events let it leave the
        /// loop, and the state changes whatever their result.
        /// </summary>
        public void AdvanceHoldTrailLoopingState()
        {
            if (IsProgramInHoldTrailLoopingState())
            {
                PreStopFireEvents();
                m_holdTrailProgramState = DSIToPG.PROGRAM_IN_HOLD_TRAIL_END_STATE;
            }
        }

        /// <summary>
        /// Sets up a VideoSupport from the form options, the first frame's bits per pixel and bytes
        /// per line, and the given sublink, then hands off to the DSI or CSI sequence compiler.
        /// </summary>
        public int CompileVideoSeq(FrameTiming timing,
                                    FrameData[] frameData,
                                    bool addToSeq,
                                    int subLinkInx)
        {
            VideoSupport vp = new VideoSupport();
            int rc = vp.Init(G.m_pgForm.m_standard,
                G.m_pgForm.m_enableDSIScrambling, G.m_pgForm.m_autoSendPPS,
                frameData[0].bitsPerPixel, frameData[0].bytesPerLine, timing, m_phyData, m_dphyPkt, subLinkInx);
            if (rc < 0)
            {
                return rc;
            }

            if (G.m_pgForm.m_isDSI)
            {
                return DSICompileVideoSeq(vp, frameData, addToSeq);
            }
            return CSICompileVideoSeq(vp, frameData, addToSeq);
        }

        /// <summary>
        /// Compiles all frames into the current m_phyData without sequence lines, for use as a
        /// macro. It adds a clock-on if needed, an SOT and a closing EoTp and EOT for DSI, and a
        /// clock-off if the clock was off on entry, so the caller's clkIsOn is unchanged.
        /// </summary>
        public int CompileVideoSeqToMacro(FrameTiming timing,
                                           FrameData[] frameData,
                                           int subLinkInx,
                                           ref bool clkIsOn)
        {
            int rc;
            bool isDSISignal = G.m_pgForm.m_standard == DSI_STANDARD;

            if (clkIsOn == false)
            {
                rc = m_phyData.AddClkOn();
                if (rc < 0)
                {
                    return rc;
                }
            }

            if (isDSISignal)
            {
                rc = m_phyData.AddSOT(false);
                if (rc < 0)
                {
                    return rc;
                }
            }

            rc = CompileVideoSeq(timing, frameData, false, subLinkInx);
            if (rc < 0)
            {
                return rc;
            }

            if (isDSISignal)
            {
                rc = AddEOT(true);
                if (rc < 0)
                {
                    return rc;
                }
            }
            if (clkIsOn == false)
            {
                rc = m_phyData.AddClkOff();
                if (rc < 0)
                {
                    return rc;
                }
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Builds and runs a video program once per sublink. The first line gets an SOT and
        /// calibration for DSI, each frame gets a sequence line, and the closing lines get EoTp and
        /// EOT for DSI; sublinks are then restored and the program runs. Continuous timing forces
        /// loopCnt to 0, and any count other than 1 wraps the frames in a loop.
        /// </summary>
        public int PlayVideo(FrameTiming timing,
                             FrameData[] frameData,
                             int dupFrameCnt,
                             int loopCnt)
        {
            int rc=ERR.RET_OK;
            int standard = G.m_pgForm.m_standard;
            bool isDSISignal = (standard == DSI_STANDARD);
            bool addEOT = (standard == DSI_STANDARD);
            bool clkIsOn = true;
            if (timing.continuous)
            {
                loopCnt = 0;
            }

            for (int sublink_inx=0; sublink_inx < m_phyData.m_hwConfig.subLinkCnt; sublink_inx++)
            {
                rc = InitProgram(
                    loopCnt,
                    isDSISignal /*add SOT*/, clkIsOn /* add clkOn */, 
                    (standard == DSI_STANDARD) ? timing : null );
                if (rc < 0)
                {
                    return rc;
                }

                if (m_notify != null)
                {
                    if (m_phyData.m_hwConfig.subLinkCnt == 1)
                    {
                        m_notify.Invoke("Building PG Data Block(s)...",
                               MessagePanelForm.MessageType.mtStatus);
                    }
                    else
                    {
                        m_notify.Invoke("Building PG Data Block(s) for sublink " + sublink_inx.ToString() + "...",
                               MessagePanelForm.MessageType.mtStatus);

                    }
                }
                // reset frame numbering used for the unique frame labels
                m_uniqueFrameNum = 0;

                // Frames go into their own sequence lines, so m_phyData is cleared around each
                // frame.
                rc = CompileVideoSeq(timing, frameData, true, sublink_inx);
                if (rc < 0)
                {
                    return rc;
                }
                rc = AddLastLine(!(loopCnt == 1), addEOT, addEOT, clkIsOn, false);
                if (rc < 0)
                {
                    return rc;
                }

                m_inst.SaveSubLink(sublink_inx*m_phyData.m_hwConfig.laneCnt,
                    m_phyData.m_hwConfig.laneCnt, m_phyData.m_hwConfig.subLinkCnt);
            }

            m_inst.RestoreSubLink();

            return EndAndRunProgram(false, PROGRAM_NOT_IN_HOLD_TRAIL_STATE);
        }
    }
}
