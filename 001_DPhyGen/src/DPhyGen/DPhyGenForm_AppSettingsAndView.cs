/*
 * Part of the main generator form that saves and restores application settings, builds the
 * command-entry view for the selected standard (DSI when m_standard is 0, CSI when it is 1), and
 * keeps the pattern-generator status panel current. XferAppSettings runs the same ordered sequence
 * of cfg.Xfer calls for both saving and loading, and after a load it pushes the restored timings
 * and DSC settings back into the form. Init wires up the controls and then calls SetStandard,
 * which fills the packet-type combo, the command list and the button labels for that standard. A
 * one-second status timer drives DisplayPGStatus and the button enabling in statusTimerTick.
 * m_lock is set while code fills controls, so the text-change handler does not mark the command as
 * modified.
 */
namespace DPhyGen
{
    using CyUSB;
    using DPhyGenCtlRPC;
    using Jace;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.Remoting;
    using System.Windows.Forms;
    using BelriTia;

    internal partial class DPhyGenForm : Form
    {
        /// <summary>
        /// Transfers every persisted setting through cfg in one fixed order, and the same method is
        /// used for writing and reading, so the order of the Xfer calls is the stored layout and
        /// must not change. New fields only go at the end, behind a new version check. The first
        /// value is a format number: 21 is written, and on read it is replaced by the stored
        /// number, so each later field is read only if the file's format is new enough. For
        /// example, a file stored as 9 is read up to m_autoDefineCmdAfterRunToFile, and every later
        /// field keeps its current in-memory value.
        /// </summary>
        public void XferAppSettings(SerialCfg cfg, bool isDefault)
        {
            int existingTxNum = 21;
            bool rpcInProgress = false;
            int activeRPCPort = 0;
            // These locals are copied from the current m_hwConfig before it is replaced below.
            // Their own slots in the stream only matter when older files are read (see the format
            // < 14 branch).
            int laneCnt = m_hwConfig.laneCnt;
            int subLinkCnt = m_hwConfig.subLinkCnt;
            int activeSubLink = m_hwConfig.activeSubLink;
            cfg.Xfer<int>(ref existingTxNum);
            cfg.Xfer<FrameTiming>(ref m_frameTiming);
            cfg.Xfer<int>(ref laneCnt);
            cfg.Xfer<int>(ref m_DTMode);
            cfg.Xfer<double>(ref m_hsBitRate);
            cfg.Xfer<double>(ref m_lpClkFreq);
            cfg.Xfer<int>(ref m_standard);
            // On read this replaces the whole m_hwConfig, including the laneCnt, subLinkCnt and
            // activeSubLink that the earlier slots also carry.
            cfg.Xfer<HWConfig>(ref m_hwConfig);
            cfg.Xfer<bool>(ref m_insertOK);
            // While an RPC session is active, throwaway locals fill these two slots. The live
            // m_RPCEnable and m_RPCPort are then neither written nor overwritten, and a write
            // stores false and 0 in their place.
            if (m_RPCInProgress)
            {
                cfg.Xfer<bool>(ref rpcInProgress);
                cfg.Xfer<int>(ref activeRPCPort);
            }
            else
            {
                cfg.Xfer<bool>(ref m_RPCEnable);
                cfg.Xfer<int>(ref m_RPCPort);
            }
            cfg.Xfer<DPhyTiming>(ref m_DPhyTiming);
            cfg.Xfer<bool>(ref m_singlePktPerHSBurst);
            cfg.Xfer<bool>(ref m_clkOnBeforeCmd);
            cfg.Xfer<bool>(ref m_clkOffAfterHSBurst);
            cfg.Xfer<bool>(ref m_wmPartEnable);
            cfg.Xfer<int>(ref m_wmPartLen);
            cfg.Xfer<double>(ref m_wmPartInterval);
            cfg.Xfer<int>(ref m_wmVideoFormat);
            cfg.Xfer<bool>(ref m_enableEoTp);
            cfg.Xfer<bool>(ref m_disableEventTimeout);
            cfg.Xfer<bool>(ref m_loop);
            cfg.Xfer<bool>(ref m_runPGOnExtEvt);
            cfg.Xfer<bool>(ref m_loopInHSOnly);
            cfg.Xfer<bool>(ref m_rawIsBayer);
            cfg.Xfer<int>(ref m_bayerType);
            cfg.Xfer<bool>(ref m_applyEoTpToLPDT);
            // This transfers a local rather than a field, so the slot keeps the stream aligned but
            // its stored value is not applied to any setting.
            cfg.Xfer<int>(ref activeRPCPort);
            cfg.Xfer<bool>(ref m_suppressDiscardCmdMsg);
            cfg.Xfer<bool>(ref m_suppressDiscardTimingMsg);
            cfg.Xfer<bool>(ref m_suppressStopPGMsg);
            cfg.Xfer<bool>(ref m_compressExceptionUsePred1);
            cfg.Xfer<bool>(ref rpcInProgress);
            cfg.Xfer<bool>(ref m_sortCmdList);
            cfg.Xfer<bool>(ref m_sortFrameTimings);
            cfg.Xfer<List<FrameTiming>>(ref m_definedFrameTimings);
            cfg.Xfer<bool>(ref m_sortDPhyTimings);
            cfg.Xfer<List<DPhyTiming>>(ref m_definedDPhyTimings);
            if (existingTxNum >= 2)
            {
                cfg.Xfer<bool>(ref m_enableVideoModeInMacro);
            }
            if (existingTxNum >= 3)
            {
                cfg.Xfer<List<DSCConfig>>(ref m_definedDSCConfigs);
                cfg.Xfer<DSCConfig>(ref m_DSCConfig);
                cfg.Xfer<bool>(ref m_sortDSCConfigs);
            }
            if (existingTxNum >= 4)
            {
                cfg.Xfer<bool>(ref m_allowImageRescaling);
            }
            if (existingTxNum >= 5)
            {
                cfg.Xfer<bool>(ref m_wmQuantToLineLenMultiple);
            }
            if (existingTxNum >= 6)
            {
                cfg.Xfer<bool>(ref m_dontAskForMacroCompCmdNames);
            }
            if (existingTxNum >= 7)
            {
                cfg.Xfer<int>(ref subLinkCnt);
            }
            if (existingTxNum >= 8)
            {
                cfg.Xfer<bool>(ref m_suppressReplaceCmdMsg);
            }
            if (existingTxNum >= 9)
            {
                cfg.Xfer<bool>(ref m_saveHSBitRateWithPGFile);
                cfg.Xfer<bool>(ref m_autoDefineCmdAfterRunToFile);
            }
            if (existingTxNum >= 10)
            {
                cfg.Xfer<bool>(ref m_enableHoldTrailTestMode);
            }
            if (existingTxNum >= 11)
            {
                cfg.Xfer<int>(ref activeSubLink);
            }
            if (existingTxNum >= 12)
            {
                cfg.Xfer<bool>(ref m_autoSendPPS);
                cfg.Xfer<bool>(ref m_enableDSIScrambling);
            }
            if (existingTxNum >= 13)
            {
                // While a slave is connected, the local stands in so that the live m_slaveRPCPort
                // is not saved or overwritten. The same pattern repeats at format 15 and 21.
                if (m_slaveConnected)
                {
                    cfg.Xfer<int>(ref activeRPCPort);
                }
                else
                {
                    cfg.Xfer<int>(ref m_slaveRPCPort);
                }
            }
            if (existingTxNum >= 15)
            {
                if (m_slaveConnected)
                {
                    cfg.Xfer<bool>(ref rpcInProgress);
                    cfg.Xfer<int>(ref activeRPCPort);
                }
                else
                {
                    // m_slaveAutoLaunch is forced to true both before and after the transfer. A
                    // write therefore stores true, and after a read the field is true whatever the
                    // file held.
                    m_slaveAutoLaunch = true;
                    cfg.Xfer<bool>(ref m_slaveAutoLaunch);
                    m_slaveAutoLaunch = true;
                    cfg.Xfer<int>(ref m_slaveSerNum);
                }
            }
            // The checks from here on go up one format at a time (0x10 = 16 through 0x15 = 21).
            // Format 14 has no field of its own and only controls the legacy conversion below.
            if (existingTxNum >= 0x10)
            {
                cfg.Xfer<int>(ref m_loopCnt);
            }
            if (existingTxNum >= 0x11)
            {
                cfg.Xfer<int>(ref m_wmRGBBitOrder);
            }
            if (existingTxNum >= 0x12)
            {
                cfg.Xfer<bool>(ref m_enableCSIScrambling);
            }
            if (existingTxNum >= 0x13)
            {
                cfg.Xfer<bool>(ref m_sendBTAOnAllActiveLanes);
            }
            if (existingTxNum >= 20)
            {
                cfg.Xfer<int>(ref m_textEditFontSize);
            }
            if (existingTxNum >= 0x15)
            {
                if (m_slaveConnected)
                {
                    cfg.Xfer<int>(ref activeRPCPort);
                }
                else
                {
                    cfg.Xfer<int>(ref m_slaveRPCPort);
                }
            }
            // Post-load fixups run only when reading. Saving leaves the form state untouched.
            if (!cfg.m_write)
            {
                // Files older than format 14 keep lane and sub-link settings only in the separate
                // slots, so those values overwrite what the m_hwConfig read produced. Example: for
                // a format-7 file, subLinkCnt comes from the file, but activeSubLink was never
                // read (it needs 11), so it returns to the value m_hwConfig held before loading.
                if (existingTxNum < 14)
                {
                    m_hwConfig.laneCnt = laneCnt;
                    m_hwConfig.subLinkCnt = subLinkCnt;
                    m_hwConfig.activeSubLink = activeSubLink;
                    if (m_definedFrameTimings != null)
                    {
                        for (int i = 0; i < m_definedFrameTimings.Count; i++)
                        {
                            // Frame timings from these older files are all marked continuous.
                            m_definedFrameTimings[i].continuous = true;
                        }
                    }
                }
                // Applies the restored timings to the form, since the Xfer calls only filled the
                // fields.
                SetFrameTiming(m_frameTiming);
                SetDPhyTiming(m_DPhyTiming);
                // When loading defaults, or when the file held no DSC configurations, the dialog's
                // default list is used and its first entry becomes the current configuration.
                if (isDefault || (m_definedDSCConfigs.Count == 0))
                {
                    DSCConfigurationDlg dlg = new DSCConfigurationDlg(m_DSCConfig, m_definedDSCConfigs);
                    m_definedDSCConfigs = dlg.ConfigListDefaultCallback();
                    m_DSCConfig = m_definedDSCConfigs[0];
                }
                if (m_hwConfig.voltUncalSettings != null)
                {
                    // After every load, the uncal flags for lanes 0 to 4 are cleared.
                    for (int j = 0; j < 5; j++)
                    {
                        m_hwConfig.voltUncalSettings.uncalLane[j] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the form once, after construction. It shares the instrument objects held in G,
        /// creates the per-standard command lists and button arrays, and attaches the control event
        /// handlers. With m_lock held, it then fills the combos and command view; the
        /// command-modified state is cleared at the end. SetStandard runs only after m_initialized
        /// is set, and it uses force so the view is built even when the standard has not changed.
        /// </summary>
        internal void Init(string title, Icon icon)
        {
            Text = title;
            Icon = icon;
            PktTypeCombo.Init();
            m_inst = G.m_inst;
            m_dsiToPG = G.m_dsiToPG;
            m_dphyPkt = G.m_dphyPkt;
            m_curCmdList = new List<Cmd>();
            m_DSICmdList = new List<Cmd>();
            m_CSICmdList = new List<Cmd>();
            // The DSI and CSI button names and tags are kept separately, so each standard has its
            // own button set. ExchangeButtonCmds swaps them into the controls.
            m_DSIButtonCmdNames = new string[BUTTON_TOTAL_COUNT];
            m_DSIButtonTags = new string[BUTTON_TOTAL_COUNT];
            m_CSIButtonCmdNames = new string[BUTTON_TOTAL_COUNT];
            m_CSIButtonTags = new string[BUTTON_TOTAL_COUNT];
            SetRPCPort(m_RPCPort);
            LPFreqTextBox.Leave += new EventHandler(LPFreqTextBox_Leave);
            HSBitRateTextBox.Leave += new EventHandler(HSBitRateTextBox_Leave);
            // The ten argument rows are fetched with 1-based numbers and stored 0-based. Each text
            // box marks the command as modified when edited, and each hidden check box redraws the
            // arguments.
            for (int index = 0; index < 10; index++)
            {
                m_labels[index] = GetArgLabel(index + 1);
                m_textBoxes[index] = GetArgTextBox(index + 1);
                m_textBoxes[index].Leave += new EventHandler(ArgTextBox_Leave);
                m_textBoxes[index].TextChanged += new EventHandler(Cmd_TextChanged);
                m_checkBoxes[index] = GetArgCheckBox(index + 1);
                m_checkBoxes[index].Visible = false;
                m_checkBoxes[index].CheckedChanged += new EventHandler(Cmd_CheckBoxChanged);
            }
            FileNameTextBox.Leave += new EventHandler(ArgTextBox_Leave);
            FileNameTextBox.TextChanged += new EventHandler(Cmd_TextChanged);
            FileNameTextBox.SetToolTip("Press Control - K to view keyboard functions\n");
            // m_lock stops Cmd_TextChanged from marking the command modified while the controls
            // are filled in code. It is released only after the modified flags are cleared.
            m_lock = true;
            BTACombo.Items.Clear();
            BTACombo.Items.Add("No");
            BTACombo.Items.Add("Yes");
            BTACombo.SelectedIndex = 0;
            CmdDTModeCombo.Items.Clear();
            CmdDTModeCombo.Items.Add("Default");
            CmdDTModeCombo.Items.Add("LP Mode");
            CmdDTModeCombo.Items.Add("HS Mode");
            CmdDTModeCombo.SelectedIndex = 0;
            InitOtherFormState();
            InitCmdButtons();
            UpdatePktTypeCombo(true);
            UpdateCmdNameCombo();
            m_textBoxes[0].Text = "0";
            MacroButton.Visible = true;
            Update();
            SetCmdModified(false);
            m_modified = false;
            m_lock = false;
            m_allowAutoDisconnect = false;
            m_initialized = true;
            SetStandard(m_standard, false, true);
            G.mainFrm.UpdateMenus();
            UpdateColors(false);
            m_statusTimer.Tick += new EventHandler(statusTimerTick);
            m_statusTimer.Interval = 1000;
            // Calling the tick handler directly shows the status right away. That handler also
            // starts the timer when no command send or RPC call is in progress, so the timer is
            // not started anywhere else here.
            statusTimerTick(null, null);
            m_eventTimer.Tick += new EventHandler(eventTimerTick);
            // The event timer gets only a handler and an interval here. When it fires,
            // eventTimerTick stops it after a single tick.
            m_eventTimer.Interval = 1;
        }

        public void UpdateColors(bool colorEditing)
        {
            ColorMgr.UpdateColors(this);
            UpdateCmdButtonLabels();
        }

        /// <summary>
        /// Opens the WriteMemory settings dialog modally. The six partition and decode settings are
        /// copied back only if the dialog reports a change, otherwise the status line reports a
        /// cancel.
        /// </summary>
        public void ConfigWriteMemory()
        {
            ConfigWriteMemory memory = new ConfigWriteMemory(m_wmPartEnable, m_wmQuantToLineLenMultiple, m_wmPartLen, m_wmPartInterval, m_wmVideoFormat, m_wmRGBBitOrder);
            memory.ShowDialog(this);
            if (memory.m_changed)
            {
                m_wmPartEnable = memory.m_enable;
                m_wmQuantToLineLenMultiple = memory.m_quantizeToLineLengthMultiple;
                m_wmPartLen = memory.m_partitionLength;
                m_wmPartInterval = memory.m_partitionInterval;
                m_wmVideoFormat = memory.m_decodeFmt;
                m_wmRGBBitOrder = memory.m_RGBBitOrder;
                G.mainFrm.Status("WriteMemory configuration completed.");
            }
            else
            {
                G.mainFrm.Status("WriteMemory configuration canceled.");
            }
        }

        /// <summary>
        /// Refreshes both status columns: this unit's own column (the Master labels) and the other
        /// unit's column (the Slave labels). On a slave, the own column is titled "Slave" and the
        /// other column is greyed out as "N/A". The flags start out false, so any path that exits
        /// early leaves pgRunning false when the finally block runs.
        /// </summary>
        public void DisplayPGStatus()
        {
            int slaveStatusStrings = 0;
            double hsBit = 0.0;
            bool waitingBTAResp = false;
            bool waitingExtEvt = false;
            bool waitingHost = false;
            bool waitingSync = false;
            bool waitingBTAAck = false;
            bool inULPS = false;
            bool holdingHSTrail = false;
            bool pgRunning = false;
            try
            {
                string ownPrefix = "Master ";
                string otherPrefix = "Slave ";
                string[] textArr = null;
                bool otherColumnEnabled = true;
                if (IsSlave())
                {
                    ownPrefix = "Slave ";
                    otherPrefix = "N/A ";
                    otherColumnEnabled = false;
                }
                if (IsSlaveConnected())
                {
                    otherPrefix = "Slave ";
                    // Slave status arrives as six strings over RPC. If the call reports that there
                    // is no callback or no server connection, the slave link is dropped, and
                    // textArr may then fall back to placeholders.
                    slaveStatusStrings = GetSlaveStatusStrings(ref textArr);
                    if ((slaveStatusStrings == RPCBaseErrs.NO_CALLBACK) || (slaveStatusStrings == RPCBaseErrs.NO_SERVER_CONNECTION))
                    {
                        DisconnectFromSlave(false);
                    }
                }
                // Placeholders are used unless exactly six strings came back and the first is not
                // null.
                if (((textArr == null) || (textArr.Length != 6)) || (textArr[0] == null))
                {
                    textArr = new string[] { otherPrefix + "PG: ---", otherPrefix + "HS Bit Rate: ---", otherPrefix + "Data: ---", otherPrefix + "Contention: ---", otherPrefix + "Data: ---", "" };
                }
                SlavePGRunningLabel.Text = textArr[0];
                SlaveHSBitRateLabel.Text = textArr[1];
                SlaveDataLabel.Text = textArr[2];
                SlaveContentionLabel.Text = textArr[3];
                SlaveDUTRespLabel.Text = textArr[4];
                SlaveDUTResp2Label.Text = textArr[5];
                // The slave's view-response button is shown only when its DUT-response line holds
                // data, that is, when it does not end in "---".
                SlaveViewDUTResponseButton.Visible = !textArr[4].EndsWith("---");
                SlavePGRunningLabel.Enabled = otherColumnEnabled;
                SlaveHSBitRateLabel.Enabled = otherColumnEnabled;
                SlaveDataLabel.Enabled = otherColumnEnabled;
                SlaveContentionLabel.Enabled = otherColumnEnabled;
                SlaveDUTRespLabel.Enabled = otherColumnEnabled;
                SlaveDUTResp2Label.Enabled = otherColumnEnabled;
                bool haveSerNum = G.m_serNum > 0;
                bool devGone = !G.m_comm.DevPresent || G.m_comm.DevRecon;
                // Own-column placeholders are shown when there is no serial number, when there is
                // a connection error, or when the device is gone and auto-disconnect is not
                // allowed.
                if (!haveSerNum || ((!m_allowAutoDisconnect && devGone) || m_errorConnection))
                {
                    MasterPGRunningLabel.Text = ownPrefix + "PG: ---";
                    MasterHSBitRateLabel.Text = ownPrefix + "HS Bit Rate: ---";
                    MasterDUTRespLabel.Text = ownPrefix + "DUT Resp: ---";
                    MasterDUTResp2Label.Text = "";
                    MasterContentionLabel.Text = ownPrefix + "Contention: ---";
                    MasterViewDUTResponseButton.Visible = false;
                    MasterDataLabel.Text = ownPrefix + "Data: ---";
                }
                else
                {
                    // All instrument queries happen under the lock on G.m_comm, so the status
                    // flags are read together and not mixed with other traffic on the same
                    // connection.
                    lock (G.m_comm)
                    {
                        // Reached only when auto-disconnect is allowed. The form goes offline and
                        // returns, and the finally block still runs.
                        if (devGone)
                        {
                            G.mainFrm.Disconnect(true);
                            G.mainFrm.Status("USB communication with instrument has been interrupted.  Setting to offline mode.");
                            return;
                        }
                        bool fifoUnderflow = m_inst.IsOutputFifoUnderflow();
                        bool waitingAtEnd = m_inst.IsWaitingAtEnd();
                        // A program that is waiting at its end, or whose output FIFO has
                        // underflowed, is stopped here as part of polling.
                        if (waitingAtEnd || fifoUnderflow)
                        {
                            StopPG(0x1388);
                        }
                        waitingBTAResp = m_inst.IsWaitingBTAResp();
                        waitingExtEvt = m_inst.IsWaitingExtEvt();
                        waitingHost = m_inst.IsWaitingHost();
                        waitingSync = m_inst.IsWaitingSync();
                        waitingBTAAck = m_inst.IsWaitingBTAAck();
                        inULPS = m_inst.IsWaitingULPS();
                        pgRunning = haveSerNum & m_inst.IsPGRunning();
                        holdingHSTrail = pgRunning & m_dsiToPG.IsProgramInHoldTrailEndState();
                        m_inst.MeasHSBitRate(ref hsBit);
                    }
                    // Example: 0.04% used shows "< 0.1", and 12.345% shows "12.3".
                    double pctUsed = m_inst.GetPGPctUsed();
                    if (pgRunning)
                    {
                        string pctText = pctUsed.ToString("F1");
                        if (pctUsed < 0.1)
                        {
                            pctText = "< 0.1";
                        }
                        MasterPGRunningLabel.Text = ownPrefix + "PG: Running     (" + pctText + "% used)";
                        MasterHSBitRateLabel.Text = ownPrefix + "HS Bit Rate: " + hsBit.ToString("F0") + " Mbps";
                    }
                    else
                    {
                        MasterPGRunningLabel.Text = ownPrefix + "PG: Idle";
                        MasterHSBitRateLabel.Text = ownPrefix + "HS Bit Rate: ---";
                    }
                    // Only one data state is shown. The checks run in priority order, ULPS first,
                    // so when several flags are set the earliest one in this chain wins.
                    if (inULPS)
                    {
                        MasterDataLabel.Text = ownPrefix + "Data: ULPS";
                    }
                    else if (waitingBTAResp)
                    {
                        MasterDataLabel.Text = ownPrefix + "Data: Waiting BTA Resp";
                    }
                    else if (waitingExtEvt)
                    {
                        MasterDataLabel.Text = ownPrefix + "Data: Waiting Ext Evt";
                    }
                    else if (waitingHost)
                    {
                        MasterDataLabel.Text = ownPrefix + "Data: Waiting Host Evt";
                    }
                    else if (waitingSync)
                    {
                        if (IsSlave())
                        {
                            MasterDataLabel.Text = ownPrefix + "Data: Waiting Master Sync";
                        }
                        else
                        {
                            MasterDataLabel.Text = ownPrefix + "Data: Waiting Slave Sync";
                        }
                    }
                    else if (waitingBTAAck)
                    {
                        MasterDataLabel.Text = ownPrefix + "Data: Waiting BTA Ack";
                    }
                    else if (holdingHSTrail)
                    {
                        MasterDataLabel.Text = ownPrefix + "Data: Holding HS Trail";
                    }
                    else
                    {
                        MasterDataLabel.Text = ownPrefix + "Data: enabled";
                    }
                    // DUT response and contention apply only to DSI or CSI. For any other
                    // standard, contention shows N/A.
                    if (m_isCSI || m_isDSI)
                    {
                        int[] dUTRespData = m_dsiToPG.m_DUTRespData;
                        if (dUTRespData.Length != 0)
                        {
                            string respText = "DUT Resp: ";
                            // The first five bytes go on the first line and bytes 5 to 9 on the
                            // second. The second line starts with spaces so it lines up under the
                            // first. Example: seven bytes 01 02 03 04 05 06 07 give "DUT Resp: 01h
                            // 02h 03h 04h 05h " and then "06h 07h". Any bytes after the tenth are
                            // not shown.
                            int respCnt = (dUTRespData.Length > 5) ? 5 : dUTRespData.Length;
                            for (int i = 0; i < respCnt; i++)
                            {
                                respText = respText + dUTRespData[i].ToString("X2") + "h ";
                            }
                            MasterDUTRespLabel.Text = respText;
                            respText = "                  ";
                            respCnt = (dUTRespData.Length > 10) ? 10 : dUTRespData.Length;
                            for (int j = 5; j < respCnt; j++)
                            {
                                respText = respText + dUTRespData[j].ToString("X2") + "h ";
                            }
                            MasterDUTResp2Label.Text = respText;
                            // The view button sits 2 pixels to the right of the response label,
                            // whose width depends on the text.
                            MasterViewDUTResponseButton.Left = MasterDUTRespLabel.Right + 2;
                            MasterViewDUTResponseButton.Visible = true;
                        }
                        else
                        {
                            MasterViewDUTResponseButton.Visible = false;
                            MasterDUTRespLabel.Text = ownPrefix + "DUT Resp: ---";
                            MasterDUTResp2Label.Text = "";
                        }
                        MasterContentionLabel.Text = ownPrefix + "Contention: " + m_inst.GetCtnString();
                    }
                    else
                    {
                        MasterViewDUTResponseButton.Visible = false;
                        MasterContentionLabel.Text = ownPrefix + "Contention: N/A";
                    }
                }
            }
            finally
            {
                // Once the PG is not running, a disabled bit-rate box is enabled again and the
                // stored m_hsBitRate is put back into it. This also runs on the early-return and
                // placeholder paths.
                if (!pgRunning && !HSBitRateTextBox.Enabled)
                {
                    HSBitRateTextBox.Enabled = true;
                    SetHSBitRate(m_hsBitRate, false, false);
                }
            }
        }

        /// <summary>
        /// One-shot handler: it stops its timer, then marks the command modified without
        /// overwriting m_lastCmdName.
        /// </summary>
        public void eventTimerTick(object o, EventArgs e)
        {
            m_eventTimer.Stop();
            SetCmdModified(true, false);
        }

        public void EnableStatusUpdate(bool enable)
        {
            if (enable)
            {
                m_statusTimer.Start();
            }
            else
            {
                m_statusTimer.Stop();
            }
        }

        /// <summary>
        /// Skips the update while a command is being sent or an RPC call is in progress. In that
        /// case the timer is not stopped and will tick again. During an update the timer is stopped
        /// and then restarted, so the next tick is counted from the end of this one.
        /// </summary>
        public void statusTimerTick(object o, EventArgs e)
        {
            if (!m_sendingCmd && !m_RPCInProgress)
            {
                m_statusTimer.Stop();
                DisplayPGStatus();
                if (m_globalCtlEnable)
                {
                    // The controls count as connected when there is a serial number and no
                    // connection error. The form counts as busy when the connected PG is not idle
                    // or the slave is not idle.
                    bool flag2 = (G.m_serNum > 0) && !m_errorConnection;
                    bool busy = (flag2 & !m_inst.IsPGIdle()) || !IsSlaveIdle();
                    // Stop also stays enabled while a script is running or an abortable process is
                    // active, even if the PG itself is idle.
                    StopPGButton.Enabled = (busy || m_runningScript) || m_abortEnabledProcessing;
                    RestartButton.Enabled = RestartOK();
                    GetDUTRespButton.Enabled = flag2 && (m_dsiToPG.IsDUTResponseData(0) || IsSlaveDUTResponseData());
                    TrigEvtButton.Enabled = flag2;
                    HostEvtButton.Enabled = flag2 && busy;
                    ResetStatusButton.Enabled = flag2;
                    UpdateSendButtonLabel();
                }
                m_statusTimer.Start();
            }
        }

        /// <summary>
        /// Rebuilds the packet-type combo from the command definitions of the current standard,
        /// adding links from each parent group to its members. For DSI it also adds one entry per
        /// DCS command. Every DCS entry is a copy of the base definition for that DCS type, with
        /// only the name changed.
        /// </summary>
        public void UpdatePktTypeCombo(bool clearCmdModified)
        {
            List<CmdDef> list;
            if (m_isCSI)
            {
                list = CmdDefs.m_CSICmdDefList;
            }
            else if (m_isDSI)
            {
                list = CmdDefs.m_DSICmdDefList;
            }
            else
            {
                list = null;
            }
            PktTypeCombo.Items.Clear();
            PktTypeCombo.DeleteAllLinks();
            // Definitions with a parentGroup above zero are linked under their group name, and the
            // group entries are then linked under "Video Mode Commands" below.
            foreach (CmdDef def in list)
            {
                PktTypeCombo.Items.Add(def);
                if (def.parentGroup > 0)
                {
                    PktTypeCombo.AddLink(CmdDefs.ParentGroupName(def.parentGroup), def.ToString());
                }
            }
            if (m_isCSI)
            {
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(6));
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(7));
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(9));
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(8));
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(10));
            }
            else if (m_isDSI)
            {
                CmdDef def3;
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(0x21));
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(0x22));
                PktTypeCombo.AddLink("Video Mode Commands", CmdDefs.ParentGroupName(0x25));
                string name = "";
                // The base definition is looked up by number for the current standard. Each copy
                // takes the DCS command's name, and an entry with DCSCmd 0xff is listed under a
                // "Custom" name.
                CmdDef def2 = CmdDefs.FindCmdDef(5, m_standard);
                using (List<DCSCmdDef>.Enumerator enumerator2 = CmdDefs.m_DCSShortWriteCmdDefList.GetEnumerator())
                {
                    while (enumerator2.MoveNext())
                    {
                        DCSCmdDef dCSCmdDef = enumerator2.Current;
                        name = dCSCmdDef.name;
                        if (dCSCmdDef.DCSCmd == 0xff)
                        {
                            name = "Custom DCS Short Write";
                        }
                        def3 = new CmdDef(def2);
                        def3.name = name;
                        PktTypeCombo.Items.Add(def3);
                        PktTypeCombo.AddLink("DCS Short Write", name);
                    }
                }
                def2 = CmdDefs.FindCmdDef(0x39, m_standard);
                using (List<DCSCmdDef>.Enumerator enumerator3 = CmdDefs.m_DCSLongWriteCmdDefList.GetEnumerator())
                {
                    while (enumerator3.MoveNext())
                    {
                        DCSCmdDef def5 = enumerator3.Current;
                        name = def5.name;
                        if (def5.DCSCmd == 0xff)
                        {
                            name = "Custom DCS Long Write";
                        }
                        def3 = new CmdDef(def2);
                        def3.name = name;
                        PktTypeCombo.Items.Add(def3);
                        PktTypeCombo.AddLink("DCS Long Write", name);
                    }
                }
                def2 = CmdDefs.FindCmdDef(6, m_standard);
                using (List<DCSCmdDef>.Enumerator enumerator4 = CmdDefs.m_DCSReadCmdDefList.GetEnumerator())
                {
                    while (enumerator4.MoveNext())
                    {
                        DCSCmdDef def6 = enumerator4.Current;
                        name = def6.name;
                        if (def6.DCSCmd == 0xff)
                        {
                            name = "Custom DCS Read Request";
                        }
                        def3 = new CmdDef(def2);
                        def3.name = name;
                        PktTypeCombo.Items.Add(def3);
                        PktTypeCombo.AddLink("DCS Read Request", name);
                    }
                }
            }
            // The first entry is selected whenever the list is not empty.
            if (PktTypeCombo.Items.Count > 0)
            {
                PktTypeCombo.SelectedIndex = 0;
            }
            if (clearCmdModified)
            {
                m_cmdModified = false;
            }
        }

        /// <summary>
        /// Copies button texts and tags between the current standard's arrays and the button
        /// controls, in either direction. It does nothing for a standard that is neither DSI nor
        /// CSI. The arrays are indexed by button position, so each must hold at least as many
        /// entries as m_cmdButtonsAllPages.
        /// </summary>
        public void ExchangeButtonCmds(bool toButtonControls)
        {
            for (int i = 0; i < m_cmdButtonsAllPages.Length; i++)
            {
                string[] strArray;
                string[] strArray2;
                if (m_isDSI)
                {
                    strArray = m_DSIButtonCmdNames;
                    strArray2 = m_DSIButtonTags;
                }
                else
                {
                    if (!m_isCSI)
                    {
                        return;
                    }
                    strArray = m_CSIButtonCmdNames;
                    strArray2 = m_CSIButtonTags;
                }
                if (toButtonControls)
                {
                    m_cmdButtonsAllPages[i].Text = strArray[i];
                    m_cmdButtonsAllPages[i].Tag = strArray2[i];
                }
                else
                {
                    strArray[i] = m_cmdButtonsAllPages[i].Text;
                    strArray2[i] = (string) m_cmdButtonsAllPages[i].Tag;
                }
            }
        }

        /// <summary>
        /// Switches the form to a standard (0 gives DSI, 1 gives CSI) and rebuilds the command
        /// view. Nothing happens when the standard is unchanged, unless force is set.
        /// </summary>
        public void SetStandard(int standard, bool saveCurrent, bool force)
        {
            if (force || (m_standard != standard))
            {
                if (saveCurrent)
                {
                    // The current buttons are saved before m_isDSI and m_isCSI change, so they go
                    // back into the old standard's arrays.
                    ExchangeButtonCmds(false);
                }
                m_standard = standard;
                m_isDSI = m_standard == 0;
                m_isCSI = m_standard == 1;
                ExchangeButtonCmds(true);
                if (m_isCSI)
                {
                    CmdNameLabel.Text = "CSI Cmd";
                    m_curCmdList = m_CSICmdList;
                }
                else if (m_isDSI)
                {
                    CmdNameLabel.Text = "DSI Cmd";
                    m_curCmdList = m_DSICmdList;
                }
                // The label is right-aligned 3 pixels to the left of the command combo. For
                // example, with the combo at Left 100 and a label 50 wide, the label's Left is 47.
                CmdNameLabel.Left = (CmdNameCombo.Left - 3) - CmdNameLabel.Width;
                InitActiveLinksCB();
                // After a switch, macro mode is cleared and Restart is disabled.
                m_macro = false;
                RestartButton.Enabled = false;
                UpdatePktTypeCombo(true);
                UpdateCmdNameCombo();
                UpdateCmdButtonLabels();
                SetCmdModified(false);
            }
        }

        public int GetStandard()
        {
            return m_standard;
        }

        private void SetCmdModified(bool modified)
        {
            SetCmdModified(modified, true);
        }

        /// <summary>
        /// Marking the command modified replaces the combo text with NEW_CMD_NAME. Unless
        /// saveLastCmdName is false, the name shown before that is first saved in m_lastCmdName.
        /// Because NEW_CMD_NAME itself is never saved, repeated edits keep the real name.
        /// </summary>
        private void SetCmdModified(bool modified, bool saveLastCmdName)
        {
            if (modified)
            {
                m_cmdModified = true;
                CmdModifiedLabel.Text = "MODIFIED";
                if (saveLastCmdName && (CmdNameCombo.Text != NEW_CMD_NAME))
                {
                    m_lastCmdName = CmdNameCombo.Text;
                }
                CmdNameCombo.Text = NEW_CMD_NAME;
            }
            else
            {
                m_cmdModified = false;
                CmdModifiedLabel.Text = "";
            }
        }

        private void Cmd_CheckBoxChanged(object sender, EventArgs e)
        {
            DisplayCurrentCmdArguments();
        }

        private void Cmd_TextChanged(object sender, EventArgs e)
        {
            // Edits made while m_lock is held come from code filling controls and are ignored.
            if (!m_lock)
            {
                SetCmdModified(true);
            }
        }

        /// <summary>
        /// Lays out the status area in one of two layouts. With a Rev B unit and a connected slave,
        /// both status columns are shown and the master labels are spaced 16 pixels apart (0x10).
        /// Otherwise the slave panel is hidden and the labels are spaced 18 apart: y = 0, 18, 36,
        /// 54, 72, 90. The view button sits 1 pixel above the DUT-response label, at 71 in that
        /// case.
        /// </summary>
        private void InitFormView()
        {
            if (IsRevBConnected() && IsSlaveConnected())
            {
                ButtonTabControl.Height = 0x1b1;
                StatusPanel.Height = 0xd3;
                StatusPanel.Location = new Point(StatusPanel.Location.X, 0x1c5);
                ButtonStatusPanel.Location = new Point(ButtonStatusPanel.Location.X, 0x22);
                MasterStatusPanel.Height = 0x63;
                MasterStatusPanel.Location = new Point(MasterStatusPanel.Location.X, 6);
                SlaveStatusPanel.Visible = true;
                MasterPGRunningLabel.Location = new Point(MasterPGRunningLabel.Location.X, 0);
                MasterHSBitRateLabel.Location = new Point(MasterHSBitRateLabel.Location.X, 0x10);
                MasterDataLabel.Location = new Point(MasterDataLabel.Location.X, 0x20);
                MasterContentionLabel.Location = new Point(MasterContentionLabel.Location.X, 0x30);
                MasterDUTRespLabel.Location = new Point(MasterDUTRespLabel.Location.X, 0x40);
                MasterDUTResp2Label.Location = new Point(MasterDUTResp2Label.Location.X, 80);
                MasterViewDUTResponseButton.Location = new Point(MasterViewDUTResponseButton.Location.X, 0x3f);
            }
            else
            {
                int num = 0x12;
                ButtonTabControl.Height = 0x1ca;
                StatusPanel.Height = 0x9e;
                StatusPanel.Location = new Point(StatusPanel.Location.X, 0x1f9);
                ButtonStatusPanel.Location = new Point(ButtonStatusPanel.Location.X, 8);
                MasterStatusPanel.Height = 150;
                MasterStatusPanel.Location = new Point(MasterStatusPanel.Location.X, 0x1c);
                SlaveStatusPanel.Visible = false;
                MasterPGRunningLabel.Location = new Point(MasterPGRunningLabel.Location.X, 0);
                MasterHSBitRateLabel.Location = new Point(MasterHSBitRateLabel.Location.X, num);
                MasterDataLabel.Location = new Point(MasterDataLabel.Location.X, 2 * num);
                MasterContentionLabel.Location = new Point(MasterContentionLabel.Location.X, 3 * num);
                MasterDUTRespLabel.Location = new Point(MasterDUTRespLabel.Location.X, 4 * num);
                MasterDUTResp2Label.Location = new Point(MasterDUTResp2Label.Location.X, 5 * num);
                MasterViewDUTResponseButton.Location = new Point(MasterViewDUTResponseButton.Location.X, (4 * num) - 1);
            }
        }

        /// <summary>
        /// Sets the link choices after fixing the layout. With a slave connected, the three-item
        /// list replaces the single "Master" entry, but only when the combo still holds one item,
        /// so an existing list is kept. Without a slave, the list is reduced to "Master", and a
        /// unit that is not itself a slave resets activeLinks to 0.
        /// </summary>
        private void InitActiveLinksCB()
        {
            InitFormView();
            if (IsSlaveConnected())
            {
                ActiveLinksCB.Enabled = true;
                if (ActiveLinksCB.Items.Count == 1)
                {
                    ActiveLinksCB.SetItems(new object[] { "Master", "Slave", "Master/Slave" });
                }
            }
            else
            {
                ActiveLinksCB.Enabled = false;
                ActiveLinksCB.SetItems(new object[] { "Master" });
                if (!IsSlave())
                {
                    m_hwConfig.activeLinks = 0;
                }
            }
            // A single-item list always selects index 0. Otherwise the stored activeLinks (0 to 2
            // for the three entries) chooses the item.
            if (ActiveLinksCB.Items.Count == 1)
            {
                ActiveLinksCB.SelectedIndexNE = 0;
            }
            else
            {
                ActiveLinksCB.SelectedIndexNE = m_hwConfig.activeLinks;
            }
        }

        /// <summary>
        /// Puts the stored clock, bit rate, data-transfer mode and lane count into their controls,
        /// then builds the sub-link combos for that lane count.
        /// </summary>
        private void InitOtherFormState()
        {
            SetLPFreq(m_lpClkFreq, false);
            SetHSBitRate(m_hsBitRate, false, false);
            DTModeCB.SelectedIndex = m_DTMode;
            LaneCntCB.Items.Clear();
            for (int i = 1; i <= 4; i++)
            {
                LaneCntCB.Items.Add(i.ToString());
            }
            // The combo offers 1 to 4 lanes, so a larger count is clamped to 4 and shown at index
            // laneCnt - 1. For example, 2 lanes selects index 1.
            if (m_hwConfig.laneCnt > 4)
            {
                m_hwConfig.laneCnt = 4;
            }
            LaneCntCB.SelectedIndex = m_hwConfig.laneCnt - 1;
            UpdateSubLinkControls(true, true);
        }

        /// <summary>
        /// The sub-link choices depend on the lane count: 1 lane offers 1, 2 and 4, 2 lanes offer 1
        /// and 2, and 3 or 4 lanes offer only 1. The stored count is mapped to its index. A count
        /// that is not offered falls back to 1; for example, 2 lanes with subLinkCnt 4 gives index
        /// 2, which is out of range, so index 0 is used.
        /// </summary>
        private void UpdateSubLinkControls(bool updateSubLinkCnt, bool updateActiveSubLink)
        {
            if (updateSubLinkCnt)
            {
                int selectedIndex;
                SubLinkCntComboBox.Items.Clear();
                SubLinkCntComboBox.Items.Add(1);
                if (m_hwConfig.laneCnt < 3)
                {
                    SubLinkCntComboBox.Items.Add(2);
                }
                if (m_hwConfig.laneCnt == 1)
                {
                    SubLinkCntComboBox.Items.Add(4);
                }
                selectedIndex = 0;
                if (m_hwConfig.subLinkCnt == 2)
                {
                    selectedIndex = 1;
                }
                else if (m_hwConfig.subLinkCnt == 4)
                {
                    selectedIndex = 2;
                }
                if (selectedIndex >= SubLinkCntComboBox.Items.Count)
                {
                    selectedIndex = 0;
                }
                SubLinkCntComboBox.SelectedIndex = selectedIndex;
            }
            // The active-sublink combo lists "ALL" and, when there is more than one sublink, each
            // sublink number. Index activeSubLink + 1 is selected, so -1 selects ALL and 1 selects
            // "1". Any index that is out of range falls back to ALL.
            if (updateActiveSubLink)
            {
                ActiveSublinkComboBox.Items.Clear();
                ActiveSublinkComboBox.Items.Add("ALL");
                if (m_hwConfig.subLinkCnt > 1)
                {
                    for (int i = 0; i < m_hwConfig.subLinkCnt; i++)
                    {
                        ActiveSublinkComboBox.Items.Add(i.ToString());
                    }
                }
                int num2 = m_hwConfig.activeSubLink + 1;
                if (num2 >= ActiveSublinkComboBox.Items.Count)
                {
                    num2 = 0;
                }
                ActiveSublinkComboBox.SelectedIndex = num2;
            }
        }

        /// <summary>
        /// Inserts the command into the current standard's list through the sorted-insert helper,
        /// which may update m_sortCmdList through the ref. The combo's DataSource is then cleared
        /// and set again so it shows the new list. The typed text is restored afterwards, and
        /// m_lock is held during the rebinding so handlers that check it treat these changes as
        /// coming from code.
        /// </summary>
        private void AddCmd(Cmd cmd)
        {
            BelriTia.Util.AddItemToSortedList<Cmd>(cmd, m_curCmdList, "Cmd list", false, ref m_sortCmdList);
            m_lock = true;
            string text = CmdNameCombo.Text;
            CmdNameCombo.DataSource = null;
            CmdNameCombo.DataSource = m_curCmdList;
            CmdNameCombo.Text = text;
            m_lock = false;
        }

        /// <summary>
        /// Refreshes the command-name combo using the item currently selected in it.
        /// </summary>
        private void UpdateCmdNameCombo()
        {
            Cmd cmd = (Cmd) CmdNameCombo.SelectedItem;
            UpdateCmdNameCombo(cmd, true);
        }
    }
}
