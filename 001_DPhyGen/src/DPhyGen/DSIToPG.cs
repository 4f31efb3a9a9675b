/*
 * Turns single D-PHY commands, calibration and test sequences, and CSI video frames into
 * pattern-generator programs, then downloads and runs them, or splices an extra command into a
 * program that is already running. A program is built block by block: symbols accumulate in
 * m_phyData, DefineBlock turns them into vector records, and CompileBlockAndSeqLine links each
 * block into the sequence. InitProgram and AddLastLine frame the program, and EndAndRunProgram
 * starts it. Insertion depends on state left by compilation: m_maxInsertSerUI and m_insertClkIsOn
 * are set where an insertion point is compiled and read by InsertPkt, InsertMacro and
 * DefineAndSendInsertBlock. Nearly every method returns a negative code on the first failure, and
 * m_abort and m_notify let callers cancel long loops and receive progress text.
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
        /// Stores the shared communication, packet and instrument objects and creates a DPhyData of
        /// its own. The master/slave start timer is wired here with a 100 ms interval, but only
        /// EndAndRunProgram starts it, and only for a synchronised master.
        /// </summary>
        internal DSIToPG(PELNOFENComm comm, DPhyPkt dphyPkt, DPhyGenInst inst)
        {
            m_comm = comm;
            m_dphyPkt = dphyPkt;
            m_inst = inst;
            // The builder is created with fixed initial arguments; SetupInst later loads the real
            // link parameters through SetLinkParams.
            m_phyData = new DPhyData(1, 1, 100e6, 10e6);
            m_masterSlaveStartTimer.Tick += new EventHandler(MasterSlaveStartTimerTick);
            m_masterSlaveStartTimer.Interval = 100;

        }

        /// <summary>
        /// Registers the callback for status and progress text. Every user here tests it for null
        /// first, so a null callback only silences messages.
        /// </summary>
        public void SetNotify(Util.CallbackOORetI notify)
        {
            m_notify = notify;
        }

        /// <summary>
        /// The flag is kept here and also forwarded to the DPhyData builder. WaitForPGDone and the
        /// frame compile loops return ERR_ABORT_USER once they see it.
        /// </summary>
        public void SetAbort(bool abort)
        {
            m_abort = abort;
            m_phyData.SetAbort(abort);
        }

        /// <summary>
        /// Polls the instrument until it reports an insertion or msTimeOut runs out, returning 0 on
        /// success and ERR_INSERT_NOT_POSSIBLE_TOO_LONG with a message on timeout. With codeOnly
        /// the insert status is cleared first and the test is for the insert code in the program
        /// stream; otherwise the test is for a completed insert.
        /// </summary>
        public int CheckForInsertion(bool codeOnly, int msTimeOut)
        {
            if (codeOnly)
            {
                m_inst.ResetInsertStatus();
            }

            MyTimeout timeOut = new MyTimeout(msTimeOut);
            bool inserted = false;
            while (!timeOut.Expired())
            {
                if (codeOnly)
                {
                    inserted = m_inst.SawInsertCode();
                }
                else
                {
                    inserted = m_inst.SawDidInsert();
                }

                if (inserted)
                {
                    return 0;
                }
                // A 10 ms pause between reads means a 1000 ms timeout makes about 100 status
                // checks.
                System.Threading.Thread.Sleep(10);
            }

            return ERR.RErr(ERR.ERR_INSERT_NOT_POSSIBLE_TOO_LONG, "Error: command insertion failed (insert code not found in program stream).");
        }

        /// <summary>
        /// Converts whatever m_phyData currently holds into vector records, writes them to the
        /// insert block and arms it. The insert is then either forced at once from the host or left
        /// for the running program to take at its insertion point. The data must end aligned, and
        /// when testFit is set its length in serializer UI may not exceed m_maxInsertSerUI, the
        /// limit recorded when the insertion point was compiled.
        /// </summary>
        public int DefineAndSendInsertBlock(bool insertUsingHostMode, bool testFit)
        {
            if (!m_phyData.IsAligned())
            {
                return ERR.ERR_INSERT_NOT_POSSIBLE_NOT_ALIGNED;
            }
            int rc;
            int insertSerUI = m_phyData.GetSerUIPos();
            // Serializer UI are divided by the HS replication count; for example, 800 serializer
            // UI at an m_hsReplCnt of 4 give an insert position of 200 UI.
            int insertUI = insertSerUI / m_phyData.m_hsReplCnt;
            if (testFit && (insertSerUI > m_maxInsertSerUI))
            {
                string msg = "Command insertion failed -- inserted command is too long ";
                if (m_maxInsertSerUI > 0)
                {
                    // The percentage is computed in integers before it becomes a double, so 150
                    // serializer UI against a limit of 100 is reported as 150%.
                    double val = 100 * insertSerUI / m_maxInsertSerUI;
                    msg += "(" + val.ToString() + "%)";
                }
                return ERR.RErr(ERR.ERR_INSERT_NOT_POSSIBLE_TOO_LONG, msg);
            }
            
            // Insertion stays disabled while the block is rewritten and armed; it is re-enabled
            // only in the program-driven branch below.
            m_inst.EnableInsert(false);

            rc = m_phyData.BuildVecData(false, false, 0);
            if (rc < 0) 
            {
                return rc;
            }

            // Each vector record is 32 bytes, so a 640-byte VecData gives 20 records, written from
            // record 0 and tagged with the insert position in UI.
            int recCnt = m_phyData.VecData.Length / 32;
            rc = m_inst.WriteIBlk(m_phyData.VecData, 0, recCnt, insertUI, true);
            if (rc < 0) 
            {
                return rc;
            }

            rc = m_inst.InitInsert(false, false,
                                   0, recCnt - 1, 1);

            // reset any pending insert events
            rc = m_inst.ResetAllStatus();
            if (rc < 0) 
            {
                return rc;
            }

            if (insertUsingHostMode)
            {
                return m_inst.ForceInsert();
            } 
            else
            {
                // let running program sequence determine when to insert
                rc = m_inst.EnableInsert(true);
                if (rc < 0) 
                {
                    return rc;
                }

                rc = CheckForInsertion(false, G.m_pgForm.m_cmdTimeoutInMs);
                // Insertion is turned off again after a successful insert. After a failure it is
                // also turned off unless the form disables event timeouts, in which case the
                // insert is left armed.
                if (!G.m_pgForm.m_disableEventTimeout || (rc == ERR.RET_OK))
                {
                    m_inst.EnableInsert(false);
                }

                return rc;
            }
        }
        /// <summary>
        /// Drops previously read DUT response words and re-enables the response FIFO.
        /// EndAndRunProgram calls it just before each RunPG, so each run starts with empty capture.
        /// </summary>
        public void ResetDUTCapture()
        {
            m_DUTRespData = new int[0];
            m_inst.EnableDUTResponseFifo(true);
        }

        /// <summary>
        /// Forwards the hardware configuration to a connected slave through the form; with no slave
        /// connected it succeeds without doing anything. A slave failure is returned with the
        /// slave's error message prefixed.
        /// </summary>
        public int SendSlaveHWConfig(HWConfig hwConfig)
        {
            if (G.m_pgForm.IsSlaveConnected())
            {
                int rc = G.m_pgForm.SendHWConfigToSlave(hwConfig);
                if (rc < 0)
                {
                    return ERR.RErr(rc, "Slave response: " + ERR.m_errorMsg);
                }
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Applies a hardware configuration in a fixed order: the slave first when linked, then
        /// lane map, voltages, trigger pulse width, the three event timeouts and lane delays, and
        /// finally a slave consistency check. The first negative return stops the sequence.
        /// </summary>
        public int SendHWConfig(HWConfig hwConfig)
        {
            int rc;
            if (hwConfig.linkToSlave)
            {
                rc = SendSlaveHWConfig(hwConfig);
                if (rc < 0)
                {
                    return rc;
                }
            }

            // With a zero serial number, every write to the local instrument is skipped and
            // success is reported; only the slave forwarding above has run.
            if (G.m_serNum == 0) 
            {
                return ERR.RET_OK;
            }

            rc = m_inst.SetLaneMap(hwConfig.laneMap);
            if (rc < 0)
            {
                return rc;
            }

            rc = m_inst.SetVoltages(hwConfig, true, true);
            if (rc < 0)
            {
                return rc;
            }

            rc = m_inst.SetTrigPulseWidth(hwConfig.trigPulseWidth);
            if (rc < 0)
            {
                return rc;
            }

            bool eventTimeoutDisabled = G.m_pgForm.m_disableEventTimeout;
            // if disabled, pass 0 which means infinite wait
            double val = eventTimeoutDisabled ? 0 : hwConfig.BTAAckTimeout;
            rc = m_inst.WriteBTAAckTimeOut(val);
            if (rc < 0)
            {
                return rc;
            }

            val = eventTimeoutDisabled ? 0 : hwConfig.BTAWaitTimeout;
            rc = m_inst.WriteBTARespTimeOut(val);
            if (rc < 0)
            {
                return rc;
            }

            val = eventTimeoutDisabled ? 0 : hwConfig.ExtEvtTimeout;
            rc = m_inst.WriteExtEvtTimeOut(val);
            if (rc < 0)
            {
                return rc;
            }

            rc = UpdateLaneDelays(hwConfig);
            if (rc < 0)
            {
                return rc;
            }

            if (hwConfig.linkToSlave)
            {
                rc = G.m_pgForm.CheckSlave();
                if (rc < 0)
                {
                    return rc;
                }
            }

            return ERR.RET_OK;
        }

        /// <summary>
        /// Writes one delay per entry of hwConfig.delays, each clipped into the range 0 to
        /// MaxLaneDly. When autoSetClkDly is set, entry 4 is replaced by half an HS bit period, for
        /// example 0.5 ns at 1e9 bit/s.
        /// </summary>
        public int UpdateLaneDelays(HWConfig hwConfig)
        {
            double maxLaneDly = m_inst.MaxLaneDly();
            for (int i = 0; i < hwConfig.delays.Length; i++)
            {
                double val = hwConfig.delays[i];
                if ((i == 4) && hwConfig.autoSetClkDly)
                {
                    val = 0.5 / m_inst.m_hsBitRate;
                }
                val = Util.ClipVal<double>(0, maxLaneDly, val);
                int rc = m_inst.SetLaneDelay(i, val);
                if (rc < 0)
                {
                    return rc;
                }
            }

            return ERR.RET_OK;
        }

        /// <summary>
        /// Compares the requested rate exactly with the last rate that SetupInst programmed.
        /// m_lastHSBitRate starts at 0, so any nonzero rate counts as changed until the first
        /// reconfiguration.
        /// </summary>
        public bool ClkSettingsChanged(double hsBitRate)
        {
            return !((hsBitRate == m_lastHSBitRate));
        }

        public int UpdateLinkParams(double lpClkFreq, DPhyTiming timing)
        {
            return m_phyData.UpdateLinkParams(lpClkFreq, timing);
        }

        /// <summary>
        /// Reapplies link parameters, using the LP frequency carried in the timing object.
        /// </summary>
        public int SetupInstForInsert(DPhyTiming timing)
        {
            return UpdateLinkParams(timing.m_lpFreq, timing);
        }

        public void SetMasterSlaveSync(bool sync)
        {
            m_phyData.SetMasterSlaveSync(sync);
        }

        /// <summary>
        /// Prepares the instrument for a new program. It recovers a broken session, loads link
        /// parameters into DPhyData, applies the master/slave roles, optionally reprograms the
        /// serializer clock, parks the LP lines at LP-11, sets the lane count, and finally sends
        /// the full hardware configuration. Opening a new session forces the clock step even when
        /// reconfigClk was false.
        /// </summary>
        public int SetupInst(double hsBitRate, double lpClkFreq, bool reconfigClk, HWConfig hwConfig, DPhyTiming timing)
        {
            int rc = m_inst.CheckSession();
            if (rc < 0 && rc == ERR.ERR_INSTRUMENT_BROKEN_SESSION)
            {
                rc = m_inst.NewSession();
                reconfigClk = true;
            }

            // Link parameters are stored first because SetMasterSlaveConfig reads the roles from
            // m_phyData.m_hwConfig, not from the hwConfig argument.
            m_phyData.SetLinkParams(hwConfig, hsBitRate, lpClkFreq, timing);

            m_inst.SetMasterSlaveConfig(m_phyData.m_hwConfig.isSlave, m_phyData.m_hwConfig.masterSlaveSync);

            // reconfigure the serializer clock when requested or after
            // a new session was opened
            if (reconfigClk)
            {
                rc = m_inst.ChangeBitRate(hsBitRate);
                if (rc < 0)
                {
                    return rc;
                }
                // The rate is remembered only after ChangeBitRate succeeds, so a failed change
                // keeps ClkSettingsChanged reporting a difference.
                this.m_lastHSBitRate = hsBitRate;
            }

            rc = m_inst.SetLPHostPatternToAllLP11(false, false);
            if (rc < 0)
            {
                return rc;
            }

            // The lane count covers all sublinks; two sublinks of four lanes enable eight lanes.
            rc = m_inst.SetActiveLaneCnt(hwConfig.laneCnt * hwConfig.subLinkCnt);
            if (rc < 0)
            {
                return rc;
            }

            rc = m_comm.SetRegField(4, 1, 9, 4);
            if (rc < 0)
            {
                return rc;
            }

            rc = SendHWConfig(hwConfig);
            if (rc < 0)
            {
                return rc;
            }

            return ERR.RET_OK;
        }

        /// <summary>
        /// Polls roughly every millisecond until the program is waiting at its end, the user
        /// aborts, or msTimeOut expires with ERR_INSTRUMENT_TIMEOUT. Each pass reports the first
        /// matching wait state to m_notify, checked in a fixed priority order. It also pumps the
        /// Windows message queue so the UI keeps responding and can set m_abort.
        /// </summary>
        public int WaitForPGDone(int msTimeOut)
        {
            MyTimeout toutObj = new MyTimeout(msTimeOut);
            while (true)
            {
                if (m_inst.IsWaitingAtEnd())
                {
                    return ERR.RET_OK;
                }
                if (m_abort) {
                    return ERR.ERR_ABORT_USER;
                }

                if (m_notify != null)
                {
                    if (m_inst.IsWaitingBTAAck())
                    {
                        m_notify.Invoke("Waiting for BTA Ack...", MessagePanelForm.MessageType.mtWaiting);
                    }
                    else if (m_inst.IsWaitingBTAResp())
                    {
                        m_notify.Invoke("Waiting for BTA Response...", MessagePanelForm.MessageType.mtWaiting);
                    }
                    else if (m_inst.IsWaitingExtEvt())
                    {
                        m_notify.Invoke("Waiting for external event...", MessagePanelForm.MessageType.mtWaiting);
                    }
                    else if (m_inst.IsWaitingHost())
                    {
                        m_notify.Invoke("Waiting for host event...", MessagePanelForm.MessageType.mtWaiting);
                    }
                    else if (m_inst.IsWaitingSync())
                    {
                        // A sync wait names the other unit: a slave waits on the master, and a
                        // master waits on the slave.
                        if (m_phyData.m_hwConfig.isSlave)
                        {
                            m_notify.Invoke("Waiting for sync event from master...", MessagePanelForm.MessageType.mtWaiting);
                        }
                        else
                        {
                            m_notify.Invoke("Waiting for sync event from slave...", MessagePanelForm.MessageType.mtWaiting);
                        }
                    }
                    else
                    {
                        m_notify.Invoke("Running PG...", MessagePanelForm.MessageType.mtWaiting);
                    }
                }

                if (toutObj.Expired())
                {
                    return ERR.ERR_INSTRUMENT_TIMEOUT;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Pushes a running program toward its exit. A ULPS wait is released with a host event,
        /// event bits 0x6000 are set, and host exit is requested. It does nothing when the PG is
        /// already idle, and it returns only the SetEvents result.
        /// </summary>
        public int PreStopFireEvents()
        {
            if (m_inst.IsPGIdle())
            {
                return ERR.RET_OK;
            }

            if (m_inst.IsWaitingULPS())
            {
                m_inst.HostEvent();
            }
            int rc = m_inst.SetEvents(0x6000);

            // guarantee host exit
            m_inst.SetHostExit(true);

            return rc;
        }
        /// <summary>
        /// Stops the slave first. If this PG is still running, it fires the release events, waits
        /// up to waitTimeoutInMs in 10 ms steps for a wait state, stops the PG and reads back DUT
        /// responses. The return value comes from waiting for the slave to go idle, with a plain
        /// timeout turned into ERR_INSTRUMENT_TIMEOUT_SLAVE.
        /// </summary>
        public int StopPG(int waitTimeoutInMs)
        {
            int rc = ERR.RET_OK;
            G.m_pgForm.StopSlavePG();
            if (m_inst.IsPGIdle()) return ERR.RET_OK;

            // always fire events in case running in master/slave mode
            // and we're waiting for sync or this could be a slave
            // and the master is waiting for sync
            PreStopFireEvents();

            Util.Wait(10, waitTimeoutInMs, m_inst.IsWaiting);
            rc = m_inst.StopPG();

            ReadDUTResponse();
            // The wait result is cast to int, so a slave that goes idle in time yields the wait's
            // success value, and a timeout is remapped below.
            int slaveRc = (int)Util.Wait(1, waitTimeoutInMs, G.m_pgForm.IsSlaveIdle);
            if (slaveRc == ERR.ERR_INSTRUMENT_TIMEOUT)
            {
                slaveRc = ERR.ERR_INSTRUMENT_TIMEOUT_SLAVE;
            }
            return slaveRc;
        }

        /// <summary>
        /// Replaces m_DUTRespData with the words read from the instrument's response FIFO.
        /// </summary>
        public int ReadDUTResponse()
        {
            int rc = ERR.RET_OK;
            rc = m_inst.ReadDUTResponse(out m_DUTRespData);
            return rc;
        }

        /// <summary>
        /// Returns true only when the count query succeeds and reports at least one word for the
        /// lane; a failed query counts as no data.
        /// </summary>
        public bool IsDUTResponseData(int lane)
        {
            int cnt = 0;
            if (m_inst.GetDUTResponseCount(lane, ref cnt) < 0)
            {
                return false;
            }

            return (cnt > 0);
        }

        /// <summary>
        /// The zero position is the serializer UI reference that LP_DELAY_TO_POS offsets are
        /// measured from. Resetting it puts the reference at the program start, and MarkZeroPos
        /// moves it to the current end of m_phyData.
        /// </summary>
        public void ResetZeroPos()
        {
            m_zeroSerUIPos = 0;
        }
        public void MarkZeroPos()
        {
            m_zeroSerUIPos = m_phyData.GetSerUIPos();
        }

        /// <summary>
        /// Detects a zero repeat field, which PlayPkt treats as an infinite loop. For TGR sequences
        /// this is the first 32-bit payload word. For PRBS sequences it is the word at byte 16,
        /// which AddPktData also passes to AddPRBS as the rate. Any other type returns false.
        /// </summary>
        public bool IsInfLoopCntTGROrPRBS(int pktDataType, byte[] pkt)
        {
            if ((pktDataType == TGR_DATA_SEQ) || (pktDataType == TGR_BIT_SEQ))
            {
                return Util.UnpackInt32(pkt, 0) == 0;
            }
            return ((pktDataType == PRBS9_SEQ) ||
                    (pktDataType == PRBS11_SEQ) ||
                    (pktDataType == PRBS18_SEQ)) && (Util.UnpackInt32(pkt, 16) == 0);
        }

        /// <summary>
        /// Builder for the block being compiled; compile steps append symbols to it, and Init
        /// clears it between blocks.
        /// </summary>
        public DPhyData m_phyData;
        public DPhyPkt m_dphyPkt;
        public PELNOFENComm m_comm;
        public DPhyGenInst m_inst;
        /// <summary>
        /// HS bit rate last programmed by SetupInst, compared by ClkSettingsChanged.
        /// </summary>
        private double m_lastHSBitRate;
        /// <summary>
        /// Padding record count, 0 or 1, that DefineBlock last used for a large block; it is kept
        /// between calls as the first guess for the next block.
        /// </summary>
        private int m_prevBlkExtraRecCnt;
        /// <summary>
        /// One-shot timer that lets a synchronised master send its host event shortly after RunPG.
        /// </summary>
        public Timer m_masterSlaveStartTimer = new System.Windows.Forms.Timer();
        public int[] m_DUTRespData = new int[0];
        /// <summary>
        /// Current hold-trail state, one of the PROGRAM_*_STATE values;
        /// AdvanceHoldTrailLoopingState moves it from looping to end.
        /// </summary>
        public int m_holdTrailProgramState;
        /// <summary>
        /// State each run starts in; it is set only on a full download, so a restart of the
        /// resident program begins the same way.
        /// </summary>
        public int m_initialHoldTrailProgramState;
        /// <summary>
        /// Clock state when the outer loop opened, recorded by CompileFirstLine; AddLastLine
        /// compares against it to restore the clock at loop end.
        /// </summary>
        public bool m_clkIsOnAtLoopStart;
        /// <summary>
        /// Largest insertion, in serializer UI, that the compiled insertion point can hold; 0 is
        /// kept when the point is a blanking packet.
        /// </summary>
        public int m_maxInsertSerUI = 0;
        /// <summary>
        /// Clock state at the insertion point; inserted data is wrapped with clock changes so it
        /// leaves the clock in this state.
        /// </summary>
        public bool m_insertClkIsOn;
        /// <summary>
        /// Suffix for the unique sequence labels Frame0, Frame1 and so on; PlayVideo resets it for
        /// each sublink.
        /// </summary>
        public int m_uniqueFrameNum;
        public bool m_abort;
        public int m_zeroSerUIPos;
        public Util.CallbackOORetI m_notify = null;

        public const int PROGRAM_NOT_IN_HOLD_TRAIL_STATE = 0;
        public const int PROGRAM_IN_HOLD_TRAIL_LOOPING_STATE = 1;
        public const int PROGRAM_IN_HOLD_TRAIL_END_STATE = 2;
        
        // replication of packet ID codes of CaptureUnit for clarity
        public const int LP_PKT                          = 0;
        public const int HS_PKT                          = 1; 
        public const int BTA_PKT                         = 2; 
        public const int RESET_TRIGGER_PKT               = 4; 
        public const int TRIGGER1_PKT                    = 5;
        public const int TRIGGER2_PKT                    = 6; 
        public const int TRIGGER3_PKT                    = 7;
        public const int CUSTOM_ESCAPE_PKT               = 8;        
        public const int LP_DELAY                        = 9;
        public const int ENTER_ULPS                      = 10;
        public const int MACRO_SUPPORT_MASK              = 0x1000;
        public const int WAIT_FOR_BTA                    = 12;
        public const int CLOCK_ON                        = 13; 
        public const int CLOCK_OFF                       = 14;  
        public const int WAIT_EXT_EVENT                  = 16; 
        public const int CMD_INSERTION_POINT             = 18;
        public const int ASSERT_TRIG                     = 19;
        public const int LP_DELAY_TO_POS                 = 20;
        public const int MARK_ZERO_POS                   = 21;
        public const int PRBS9_SEQ                       = 22;
        public const int PRBS11_SEQ                      = 23;
        public const int PRBS18_SEQ                      = 24;
        public const int TGR_DATA_SEQ                    = 25;
        public const int TGR_BIT_SEQ                     = 26;
        public const int FILE_COMMAND                    = 28;
        public const int SKEW_CALIBRATION                = 29;
        public const int LP_DELAY_UI                     = 30;
        public const int LP_DELAY_TO_POS_UI              = 31;
        public const int LOOP_START                      = 32;
        public const int LOOP_END                        = 33;
        public const int PG_FILE                         = 34;
        public const int HS_IDLE                         = 35;
        public const int ALT_CALIBRATION                 = 36;
        
        // new dsi stuff -- need not map 1:1 with GUI for now (these
        // constants can be used like an internal API
        public const int DSI_STANDARD                    = 0;
        public const int CSI_STANDARD                    = 1;
        
        /// <summary>
        /// True only while a hold-trail program that loops has not yet been advanced to its end
        /// state.
        /// </summary>
        public bool IsProgramInHoldTrailLoopingState()
        {
            return (m_holdTrailProgramState == DSIToPG.PROGRAM_IN_HOLD_TRAIL_LOOPING_STATE);
        }
        
        public bool IsProgramInHoldTrailEndState()
        {
            return (m_holdTrailProgramState == DSIToPG.PROGRAM_IN_HOLD_TRAIL_END_STATE);
        }

        /// <summary>
        /// Sends a command into the running program through the insertion path, or builds a new
        /// program for it. loopCnt, addClkOn and clkOffAfterHSBurst matter only for a new program.
        /// </summary>
        public int PlayPkt(int pktDataType,
                           int VC,
                           bool BTA,
                           byte[] pkt,
                           int pktLen,
                           int loopCnt,
                           bool addClkOn,
                           bool clkOffAfterHSBurst,
                           bool insertPkt,
                           bool insertUsingHostMode)
        {
            if (insertPkt)
            {
                return InsertPkt(pktDataType, VC, BTA, pkt, pktLen, insertUsingHostMode);
            }

            return PlayPkt(pktDataType, VC, BTA, pkt, pktLen, loopCnt, addClkOn, clkOffAfterHSBurst);
        }


        /// <summary>
        /// Builds and runs a program that plays one command, compiled once per sublink. Each
        /// program has a first line from InitProgram, a block holding the command, an optional
        /// hold-trail section and the closing lines from AddLastLine, and each sublink's program is
        /// saved before the next is built. A loopCnt of 1 plays once and 0 loops indefinitely; PRBS
        /// and TGR payloads with a zero repeat field are forced to 0.
        /// </summary>
        public int PlayPkt(int pktDataType,
            int VC,
            bool BTA,
            byte[] pkt,
            int pktLen,
            int loopCnt,
            bool addClkOn,
            bool clkOffAfterHSBurst)
        { 
            bool needEOTPkt = false;
            int rc;
            
            // we need to enter LP-11 for PRBS or TGR if looping INF loop (loopCnt=0)
            bool loopInHSOnlyOverride = ((pktDataType == PRBS9_SEQ) ||
                                         (pktDataType == PRBS11_SEQ) ||
                                         (pktDataType == PRBS18_SEQ) ||
                                         (pktDataType == TGR_DATA_SEQ) ||
                                         (pktDataType == TGR_BIT_SEQ));
            bool includeFileCommands = (pktDataType == FILE_COMMAND);
            
            // HS-only looping applies to plain HS packets when the form option is on. Such a block
            // then has no SOT or EOT of its own: InitProgram adds the SOT once in the first line,
            // and AddLastLine adds the EOT once at the end.
            bool loopInHSOnly = (G.m_pgForm.m_loopInHSOnly == true) && (pktDataType == HS_PKT);
            bool enableHoldTrailTestMode = G.m_pgForm.m_enableHoldTrailTestMode;
            // only applies to HS burst
            if ((pktDataType != HS_PKT) && !loopInHSOnlyOverride)
            {
                enableHoldTrailTestMode = false;
            }
            
            bool infLoop = false;
            if (loopInHSOnlyOverride)
            {
                infLoop = IsInfLoopCntTGROrPRBS(pktDataType, pkt);
                if (infLoop)
                {
                    loopCnt = 0;
                }

                // An infinite PRBS/TGR loop also loops in HS only, so its SOT goes into the first
                // line.
                loopInHSOnly |= infLoop;
                // for inf loops, we probably don't want to exit LP-11 state at the end
                // at least in such a way as to introduce side-effects, definitely not
                // with a modification to the state of the data lanes (e.g. extra leading
                // edges).
                addClkOn |= infLoop;
            }

            // Any count other than 1, including 0, wraps the command block in a loop.
            bool multipleLoops = loopCnt != 1;
            int subLinkCnt = m_phyData.m_hwConfig.subLinkCnt;

            for (int sublink_inx=0; sublink_inx < subLinkCnt; sublink_inx++)
            {
                // Each sublink gets a complete program of its own, started by InitProgram.
                rc = InitProgram(loopCnt, loopInHSOnly, addClkOn, null);
                if (rc < 0)
                {
                    return rc;
                }

                // clkIsOn follows the clock through the block, because AddPktData can turn the
                // clock on or off and updates it by reference.
                bool clkIsOn = addClkOn;
                bool clkWasOnAtStart = clkIsOn;

                // In hold-trail mode without looping, this first block is only LP-11 filler; the
                // command itself is compiled into the hold-trail section further down.
                if (enableHoldTrailTestMode && !multipleLoops)
                {
                    rc = AddMinLP11Block(true, clkIsOn);
                }
                else
                {
                    rc = AddPktData(pktDataType, VC, BTA, pkt, pktLen, true,
                                    !loopInHSOnly, !loopInHSOnly,
                                    clkOffAfterHSBurst, ref clkIsOn);
                }
                
                if (rc < 0)
                {
                    return rc;
                }
                
                // A looped block has to end with the clock as it began, so a change made inside
                // the block is undone. For example, a command that turned the clock on gets a
                // trailing clock-off.
                if (multipleLoops)
                {
                    if (clkIsOn & !clkWasOnAtStart)
                    {
                        rc = m_phyData.AddClkOff();
                    }
                    else if (!clkIsOn & clkWasOnAtStart)
                    {
                        rc = m_phyData.AddClkOn();
                    }
                    clkIsOn = clkWasOnAtStart;
                }

                // Any padding records that DefineBlock adds are LP-11, with or without a running
                // clock to match clkIsOn. Infinite PRBS/TGR loops and file commands get neither
                // kind.
                bool addLP111Block = false == clkIsOn && false == infLoop && false == includeFileCommands;
                bool addLP11WClkBlock = true == clkIsOn && false == infLoop && false == includeFileCommands;
                rc = CompileBlockAndSeqLine("", "BlockCmd", 1, 1, addLP111Block, addLP11WClkBlock);
                if (rc < 0)
                {
                    return rc;
                }
                
                if (enableHoldTrailTestMode)
                {
                    if (loopCnt > 1) {
                        return ERR.RErr(-1, "PlayPkt: non-infinite looping of commands is not supported in holdTrailTestMode");
                    }

                    // The hold-trail section starts a fresh block, which AddLastLine compiles as
                    // BlockCmd2 after peeking at its last HS state.
                    m_phyData.Init();
                    // hold trail test branch code starts out in the right state so just add another 
                    // HS-0 symbol and EOT after the packet (HS or LP data) without toggling the clock.

                    bool clkIsOnLocal = clkIsOn;
                    // For infinite loops the command is not repeated in this section; only the EOT
                    // is added.
                    if (!infLoop)
                    {
                        rc = AddPktData(pktDataType, VC, BTA, pkt, pktLen, false,
                                    true, false,  // enable SOT at beginning of packet data (makes sense for
                                    // HS burst, but if packet is escape or LP byte, it just generates an SOT
                                    // at the beginning of the packet as expected, so no additional
                                    // logic is needed
                                    false, ref clkIsOnLocal);
                        if (rc < 0)
                        {
                            return rc;
                        }
                    }
                    rc = m_phyData.AddEOT(true, false, false);
                    if (rc < 0)
                    {
                        return rc;
                    }
                }

                rc = AddLastLine(multipleLoops, loopInHSOnly, needEOTPkt, clkIsOn, enableHoldTrailTestMode);
                if (rc < 0)
                {
                    return rc;
                }

                // Saves this sublink's program for its lane range, which starts at sublink_inx
                // times laneCnt; with four lanes per sublink, the second sublink starts at lane 4.
                m_inst.SaveSubLink(sublink_inx * m_phyData.m_hwConfig.laneCnt,
                                   m_phyData.m_hwConfig.laneCnt,
                                   subLinkCnt);
            }
            m_inst.RestoreSubLink();

            // A hold-trail program starts in the looping state when it loops and directly in the
            // end state otherwise; other programs start outside hold-trail handling.
            int initialHoldTrailProgramState = 0;
            if (enableHoldTrailTestMode)
            {
                initialHoldTrailProgramState = multipleLoops ? 1 : 2;
            }
            rc = EndAndRunProgram(false, initialHoldTrailProgramState);
            return rc;
        }
        
        /// <summary>
        /// Sends an already compiled macro as an insert. First it appends a clock change so that
        /// the clock after the macro matches m_insertClkIsOn, the state at the insertion point.
        /// testFit is false, so the length is not checked against m_maxInsertSerUI.
        /// </summary>
        public int InsertMacro(bool insertUsingHostMode, bool clkIsOnAfterMacro)
        {
            // PlayMacro has compiled the macro without knowing
            // that inserting the macro later, we need to make sure
            // the clock state before and after are consistent.

            if (clkIsOnAfterMacro & !m_insertClkIsOn)
            {
                m_phyData.AddClkOff();
            }
            if (!clkIsOnAfterMacro & m_insertClkIsOn)
            {
                m_phyData.AddClkOn();
            }

            return DefineAndSendInsertBlock(insertUsingHostMode, false);

        }
        
        /// <summary>
        /// Compiles one command, framed by SOT and EOT, into a cleared m_phyData, starting from the
        /// clock state at the insertion point. It restores that clock state afterwards and sends
        /// the result as an insert without a length check.
        /// </summary>
        public int InsertPkt(int pktDataType, 
                             int VC,
                             bool BTA, 
                             byte[] pkt,
                             int pktLen, 
                             bool insertUsingHostMode)
        {
            // Starting from the insertion point's clock state lets AddPktData add a clock-on only
            // when the command needs one and the clock is off there.
            bool clkIsOn = m_insertClkIsOn;
            int rc;
            rc = AddPktData(pktDataType, VC, BTA, pkt, pktLen, true,
                            true, true, // enable SOT and EOT at beginning and end of packet
                            false, // never turn clock off after
                            ref clkIsOn);

            if (rc < 0)
            {
                return rc;
            }
            if (clkIsOn & !m_insertClkIsOn)
            {
                m_phyData.AddClkOff();
            }
            if (!clkIsOn & m_insertClkIsOn)
            {
                m_phyData.AddClkOn();
            }
            rc = DefineAndSendInsertBlock(insertUsingHostMode, false);
                        
            return rc;
        }
        
        // helper methods

        #region helpers
        
        // least common multiple, found by dividing out common factors
        // recursively

        public int LCM(int x, int y)
        {
            // For 10 and 8, both divide by 2, giving 2 × LCM(5, 4) = 2 × 20 = 40. When no factor
            // up to the smaller value is shared, the product is returned, and a zero argument
            // gives 0.
            int min = Math.Min(x, y);
            for (int i=2; i <= min; i++)
            {
                if ((x % i == 0) && (y % i == 0))
                {
                    x /= i;
                    y /= i;
                    return i * LCM(x, y);
                }
            }
            return x * y;
        }

        /// <summary>
        /// Fills tables indexed by bits per pixel from 4 to 39, leaving entries 0 to 3 at 0. Each
        /// entry holds the fewest whole bytes that hold whole pixels, and how many pixels that is.
        /// At 10 bits per pixel the word is 40 bits: 5 bytes and 4 pixels.
        /// </summary>
        public void BuildCTSLkupTables(out int[] bytesPerWord, out int[] pixPerWord)
        {
            bytesPerWord = new int[40];
            pixPerWord = new int[40];

            for (int bitsPerPix = 4; bitsPerPix < 40; bitsPerPix++)
            {
                int dataWordSize = LCM(bitsPerPix, 8);
                bytesPerWord[bitsPerPix] = dataWordSize / 8;
                pixPerWord[bitsPerPix] = dataWordSize / bitsPerPix;
                
            }

        }
        /// <summary>
        /// Builds VActive identical lines, each divided into eight bands, and fills every band with
        /// one byte of setPattern. Seven bands each take an eighth of the line's words, and the
        /// last takes the remainder. At 10 bits per pixel and HActive 640 there are 160 five-byte
        /// words, so bands of 100 bytes and 800 bytes per line. Pixels that do not fill a whole
        /// word are dropped.
        /// </summary>
        public byte[] BuildCTSTestImageBuffer(int HActive, int VActive, int bitsPerPix)
        {
            int dataWordSize = LCM(bitsPerPix, 8);
            int bytesPerWord = dataWordSize/8;
            int pixPerWord = dataWordSize / bitsPerPix;
            int wordsPerLine = HActive / pixPerWord;
            int eightWordSets = wordsPerLine/8;
            int wordsPerSet6 = eightWordSets * bytesPerWord;
            int wordsPerSet7 = (wordsPerLine - 7 * eightWordSets) * bytesPerWord;
            byte[] setPattern = { 0xAA, 0x33, 0xF0, 0x7F, 0x55, 0xCC, 0x0F, 0x80 };
            byte[] pixBuf = new byte[wordsPerLine * bytesPerWord * VActive];
            int pixBufInx = 0;
            for (int lineCnt = 0; lineCnt < VActive; lineCnt++) {
                for (int i = 0; i < 8; i++) {
                    int wordsPerSet = (i < 7) ? wordsPerSet6 : wordsPerSet7;
                    for (int j = 0; j < wordsPerSet; j++) {
                        pixBuf[pixBufInx++] = setPattern[i];
                    }
                }
            }
            return pixBuf;
        }
        /// <summary>
        /// Adds an LP-11 gap of serUI serializer UI carrying LPCmd, optionally with the clock
        /// turned off around it. An LPCmd of 0x10 or 0x30 makes the gap the insertion point: the
        /// insert limit is then taken from vp.m_vblankSerUI, and the insert clock state from
        /// whether the clock stays on.
        /// </summary>
        public int CSICompileHBlankLP11(VideoSupport vp, 
                                        int serUI, 
                                        int LPCmd, 
                                        bool turnClkOnOff)
        {
            int rc = ERR.RET_OK;
            if (turnClkOnOff)
            {
                vp.m_phyData.AddClkOff();
            }            
            rc = vp.m_phyData.AddSerLPDelay(0x3FF, serUI, LPCmd, !turnClkOnOff);
            if (rc < 0)
            {
                return rc;
            }            
            if (turnClkOnOff)
            {
                vp.m_phyData.AddClkOn();
            }
            if (LPCmd == 0x10 || LPCmd == 0x30)
            {
                m_maxInsertSerUI = vp.m_vblankSerUI;
                m_insertClkIsOn = !turnClkOnOff;
            }
            return ERR.RET_OK;
        }
        /// <summary>
        /// Compiles the start of a CSI line: a code 1 short packet on the first front-porch line;
        /// horizontal blanking as a packet or an LP-11 gap; a code 0 short packet on the first
        /// active line; and a code 2 line packet when useLSLE is set. Lines that carry a frame
        /// packet use the larger blanking values that allow for it.
        /// </summary>
        public int CSICompileHBlankSeg(VideoSupport vp)
        {
            int rc;
            bool FS_FE = vp.m_lineInx == vp.m_firstActLineInx;
            bool FP = vp.m_lineInx == vp.m_firstVFPLineInx;
            if (FP)
            {
                // With frameIncr, frames count from 1, so the third frame (m_frameInx 2) sends 3;
                // otherwise 0 is sent.
                int frameCount = vp.m_frameTiming.frameIncr ? vp.m_frameInx + 1 : 0;
                rc = vp.CompileShortHSPacket(frameCount, 1, true, true);
                if (rc < 0)
                {
                    return rc;
                }
            }

            if (vp.m_frameTiming.HSyncBlankMode == VideoFormControl.BlankMode_PKT)
            {
                int bytes = FS_FE|FP ? vp.m_hblankPayloadBytesWithFSFE : vp.m_hblankPayloadBytes;
                // don't need to return value because compile blanking packet computes it
                // and passes it to AddDSIBlank.
                rc = vp.CompileBlankingPacket(bytes, true, true);
                if (rc < 0)
                {
                    return rc;
                }
            }
            else
            {
                // The LP-11 gap uses LPCmd 0, so horizontal blanking never becomes an insertion
                // point.
                int UIOvhd = (FS_FE | FP) ? vp.m_hblankSerUIWithFSFE : vp.m_hblankSerUI;
                rc = CSICompileHBlankLP11(vp, UIOvhd, 0, vp.m_clkOnOffDuringHBlank);
                if (rc < 0) {
                    return rc;
                }
            }
            if (FS_FE)
            {
                int frameCount = vp.m_frameTiming.frameIncr ? vp.m_frameInx + 1 : 0;
                rc = vp.CompileShortHSPacket(frameCount, 0, true, true);
                if (rc < 0)
                {
                    return rc;
                }
            }
            if (vp.m_frameTiming.useLSLE)
            {
                int lineCount = vp.m_frameTiming.lineIncr ? vp.m_lineInx + 1 : 0;
                rc = vp.CompileShortHSPacket(lineCount, 2, true, true);
                if (rc < 0)
                {
                    return rc;
                }
            }
            return ERR.RET_OK;
        }

        /// <summary>
        /// Compiles a CSI blanking line: the line start, then either a blanking packet as long as
        /// an active payload or an LP-11 gap of m_vblankSerUI, then a code 3 packet when useLSLE is
        /// set.
        /// </summary>
        public int CSICompileVBlankLine(VideoSupport vp)
        {
            int rc = CSICompileHBlankSeg(vp);
            if (rc < 0) {
                return rc;
            }

            if (vp.m_frameTiming.VBlankMode == VideoFormControl.BlankMode_PKT)
            {
                rc = vp.CompileBlankingPacket(vp.m_actPayloadBytes, true, true);
                if (rc < 0)
                {
                    return rc;
                }
            }
            else
            {
                int LPCmd = 0;
                // Only the first front-porch line marks its gap with 0x30, which
                // CSICompileHBlankLP11 records as the insertion point.
                if (vp.m_lineInx == vp.m_firstVFPLineInx)
                {
                    LPCmd = 0x30;
                }

                rc = CSICompileHBlankLP11(vp,
                    vp.m_vblankSerUI, LPCmd,
                    vp.m_clkOnOffDuringVBlank);
                if (rc < 0) {
                    return rc;
                }
            }

            if (vp.m_frameTiming.useLSLE)
            {
                int lineCount = vp.m_frameTiming.lineIncr ? vp.m_lineInx + 1 : 0;
                rc = vp.CompileShortHSPacket(lineCount, 3, true, true);
                if (rc < 0)
                {
                    return rc;
                }
            }

            return ERR.RET_OK;

        }

        /// <summary>
        /// Compiles a CSI active line. The line start comes first, then one long packet holding the
        /// row's pixels, built at the start of m_pktBuf, and an optional flipped bit. The packet is
        /// sent as an HS burst with SOT and EOT, followed by a code 3 packet when useLSLE is set.
        /// </summary>
        public int CSICompileActiveLine(VideoSupport vp)
        {
            int rc = CSICompileHBlankSeg(vp);

            if (rc < 0)
            {
                return rc;
            }

            byte[] pixBuf = null;
            int pixBufOff = 0;
            int payloadLen = 0;
            rc = GetVideoLineData(vp.m_frameData, vp, vp.m_actLineInx, 
                                  ref pixBuf, ref pixBufOff, ref payloadLen);
            if (rc < 0)
            {
                return rc;
            }

            // compile the active line
            int cnt = vp.m_dphyPkt.AddLongPkt(vp.m_VC, vp.m_standard, vp.m_frameData.dataType,
                           pixBuf, pixBufOff, payloadLen, false,
                           vp.m_pktBuf, 0);
            if (cnt < 0)
            {
                return cnt;
            }

            int videoErr = vp.m_frameData.videoErr;

            // videoErr holds the target row plus one in its upper 16 bits and a payload bit offset
            // in the lower 16. For example, 0x00030013 flips bit 3 of payload byte 2 on row 2. The
            // 4 skips the long-packet header, and offsets beyond the payload are ignored.
            if (videoErr > 0)
            {
                int videoErrLine = (videoErr >> 16) - 1;
                if (vp.m_actLineInx == videoErrLine)
                {
                    int videoErrByte = videoErr & 0xFFFF;
                    int videoErrByteInx = videoErrByte >> 3;
                    int videoErrBitInx = videoErrByte & 7;
                    if (videoErrByteInx < payloadLen)
                    {
                        vp.m_pktBuf[4 + videoErrByteInx] ^=
                                (byte)((1 << videoErrBitInx));
                    }
                }
            }

            // send it
            rc = vp.m_phyData.AddHSBurst(vp.m_pktBuf, cnt, true, true);

            if (vp.m_frameTiming.useLSLE)
            {
                int lineCount = vp.m_frameTiming.lineIncr ? vp.m_lineInx + 1 : 0;
                rc = vp.CompileShortHSPacket(lineCount, 3, true, true);
                if (rc < 0)
                {
                    return rc;
                }
            }

            return ERR.RET_OK;
        }

        /// <summary>
        /// Adds a skew calibration burst and then an alternate calibration burst when each is
        /// enabled, each framed by SOT and EOT, with its UI count packed into a 4-byte payload. The
        /// clock is taken to be on, so no clock-on is added; the result is that of the last burst
        /// added.
        /// </summary>
        public int CondAddSkewCal(FrameTiming frameTiming)
        {
            int rc = ERR.RET_OK;
            bool clkIsOn = true;
            if (frameTiming.enableSkewCal)
            {
                // use 4 byte field to store int UI value in pkt
                byte[] pkt = ExtensionMethods.GetBytes(frameTiming.skewCalUI);
                rc = AddPktData(SKEW_CALIBRATION, 0, false, pkt, pkt.Length,
                                false, true, true, false, ref clkIsOn);
            }

            if (frameTiming.enableAltCal)
            {
                // use 4 byte field to store int UI value in pkt
                byte[] pkt = ExtensionMethods.GetBytes(frameTiming.altCalUI);
                rc = AddPktData(ALT_CALIBRATION, 0, false, pkt, pkt.Length,
                                false, true, true, false, ref clkIsOn);
            }

            return rc;
        }


        /// <summary>
        /// Compiles the lines of one frame in order, choosing active or blanking per line, and sets
        /// the line indices in vp that the line compilers read. Progress is reported in 10% steps
        /// over all frames through totalLineInx, which the caller shares across frames. The UI is
        /// pumped on every line so an abort is noticed.
        /// </summary>
        public int CSICompileVideoFrame(VideoSupport vp,
            bool verbose,
            int totalLines, ref int totalLineInx)
        {
            int rc = CondAddSkewCal(vp.m_frameTiming);
            if (rc < 0) {
                return rc;
            }
            int prevPctComplete = 0;
            for (int lineInx = 0; lineInx < vp.m_frameTiming.VTotalLines; lineInx++)
            {
                bool activeLine = (lineInx >= vp.m_firstActLineInx) && (lineInx < vp.m_firstVFPLineInx);
                vp.m_lineInx = lineInx;
                vp.m_actLineInx = activeLine ? lineInx - vp.m_firstActLineInx : -1;
                if (verbose && m_notify != null)
                {
                    int pctComplete = (int)(100.0 * totalLineInx / totalLines);
                    if (pctComplete >= prevPctComplete + 10)
                    {
                        prevPctComplete = pctComplete;
                        m_notify.Invoke("Compiling video frame(s) (" + prevPctComplete.ToString() + "%)", MessagePanelForm.MessageType.mtProgress);
                    }
                    totalLineInx++;
                }
                Application.DoEvents();
                if (m_abort)
                {
                    return ERR.RErr(ERR.ERR_ABORT_USER, "");
                }
                if (activeLine)
                {
                    rc = CSICompileActiveLine(vp);
                }
                else
                {
                    rc = CSICompileVBlankLine(vp);
                }

                if (rc < 0)
                {
                    return rc;
                }
            }
            return ERR.RET_OK;

        }

        /// <summary>
        /// Compiles a list of frames. With addToSeq, each frame becomes its own sequence line
        /// through AddFrameToSeq and m_phyData is cleared before and after each frame; otherwise
        /// all frames accumulate in the current block.
        /// </summary>
        public int CSICompileVideoSeq(VideoSupport vp, 
                                      FrameData[] frameData,
                                      bool addToSeq)
        {
            int rc;
            int numFrames = frameData.Length;
            int totalLines = numFrames * vp.m_frameTiming.VTotalLines;
            int totalLineInx = 0;
            bool verbose = true;
            if (addToSeq)
            {
                m_phyData.Init();
            }
            for (int i = 0; i < numFrames; i++)
            {
                vp.m_frameData = frameData[i];
                vp.m_frameInx = i;
                rc = CSICompileVideoFrame(vp, verbose, totalLines, ref totalLineInx);
                if (rc < 0)
                {
                    return rc;
                }

                if (addToSeq)
                {
                    rc = AddFrameToSeq(vp, i == numFrames - 1);
                    if (rc < 0)
                    {
                        return rc;
                    }
                    m_phyData.Init();
                }
            }

            return ERR.RET_OK;
        }

        #endregion
    }
}
