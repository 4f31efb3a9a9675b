/*
 * Edits the instrument's hardware settings (HS and LP voltages, per-lane delays, trigger
 * thresholds, lane map, pre-emphasis and slave link) and pushes them to hardware as they change.
 * Nearly every control handler goes through ControlEvent, which reads the controls into m_hwConfig
 * (GetCtlData), clips the config and writes it back to the controls (SetCtlData), reads again, and
 * sends the result through m_dsiToPG (UpdateHW). The m_lock flag is shared state that makes
 * handlers and SetCtlData return early while code itself is assigning control values. The Load
 * event runs InitControls before SetCtlData, because SetCtlData clips against the ranges
 * InitControls sets. A second dialog of the same class can be opened for the slave instrument; a
 * dialog shown non-modally is hidden on close rather than destroyed.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CyUSB;
using BelriTia;

namespace DPhyGen
{
    public partial class ConfigDlg : Form
    {
        public int m_laneCnt = 4;
        /// <summary>
        /// When false, SetCtlData clears linkToSlave and disables both the link checkbox and the
        /// slave config button.
        /// </summary>
        public bool m_slaveConnected;
        /// <summary>
        /// True for the slave's dialog: UpdateHW then sends through SendSlaveHWConfig instead of
        /// SendHWConfig, and the link-to-slave controls are disabled.
        /// </summary>
        public bool m_remoteSlaveControl;

        /// <summary> quantization for delay values
        /// </summary>
        public double m_delayIncr;

        /// <summary> bit rate setting from Dlg
        /// </summary>
        public double m_hsBitRateSetting;
        /// <summary>
        /// While true, SetCtlData, ControlEvent and the test-pattern handler return at once, so
        /// ValueChanged events raised by code writing control values do not start a new read/write
        /// cycle.
        /// </summary>
        public bool m_lock ;             // prevent recursion
        /// <summary>
        /// Set when OK is pressed. For a slave dialog, SlaveCfgButton_Click reloads the master's
        /// config only while this is false, and toggling the link resets it.
        /// </summary>
        public bool m_changed;

        /// <summary>
        /// These shared objects are taken from G in the constructor and are not created here.
        /// </summary>
        internal DPhyGenInst m_inst;
        internal HWConfig m_hwConfig;
        internal DSIToPG m_dsiToPG;

        public BelriTia.PELNOFENComm m_comm;
        /// <summary>
        /// Created on the first Slave Cfg click, then reused, and disposed when this dialog really
        /// closes.
        /// </summary>
        public ConfigDlg m_slaveDlg = null;
        /// <summary>
        /// Lets FormClosing close a dialog that was shown non-modally instead of only hiding it.
        /// </summary>
        public bool m_forceClose = false;

        /// <summary>
        /// The three arrays share one index: 0 to 3 are the data lanes and 4 is the clock lane,
        /// matching the HWConfig per-lane arrays. Loops over all three use m_delayCtls.Length,
        /// which is 5.
        /// </summary>
        public NumericUpDown[] m_HSLowVCtls;
        public NumericUpDown[] m_HSHighVCtls;
        public NumericUpDown[] m_delayCtls;

        internal ConfigDlg(HWConfig config, double hsBitRateSetting, 
            bool slaveConnected, bool remoteSlaveControl)
        {
            // Must come first, because the arrays below refer to controls that the designer code
            // creates.
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            ColorMgr.UpdateColors(this);

            m_hwConfig = new HWConfig(config); 
            m_inst = G.m_inst;
            m_comm= G.m_comm;
            m_dsiToPG = G.m_dsiToPG;
            m_hsBitRateSetting = hsBitRateSetting;
            m_slaveConnected = slaveConnected;
            m_remoteSlaveControl = remoteSlaveControl;

            m_HSLowVCtls = new NumericUpDown[] { HSLowUpDown0, HSLowUpDown1, HSLowUpDown2, HSLowUpDown3,
                ClkLowUpDown};
            m_HSHighVCtls = new NumericUpDown[] { HSHighUpDown0, HSHighUpDown1, HSHighUpDown2, HSHighUpDown3,
                ClkHighUpDown};
            m_delayCtls = new NumericUpDown[] { DelayUpDown0, DelayUpDown1, DelayUpDown2, DelayUpDown3,
                DelayUpDown4};
        }

        /// <summary>
        /// InitControls must precede SetCtlData: it sets the ranges SetCtlData clips against and
        /// attaches the handlers.
        /// </summary>
        private void ConfigDlg_Load(object sender, EventArgs e)
        {
            InitControls();
            SetCtlData();
            List<Control> controls = Util.BuildControlList(Controls);
            foreach (Control c in controls)
            {
                if (c is System.Windows.Forms.Label)
                {
                    // Labels are taken out of the tab order so Tab moves only between editable
                    // controls.
                    c.TabStop = false;
                }
            }
        }

        /// <summary> set HWConfig data from outside source
        /// </summary>
        public void SetHWConfig(HWConfig hwConfig)
        {
            // Replaces the edited config, refreshes the controls, and sends the config to
            // hardware. If m_lock is held, the SetCtlData step does nothing.
            m_hwConfig = new HWConfig(hwConfig);
            SetCtlData();
            UpdateHW();
        }

        /// <summary> update HW from current HWConfig
        /// </summary>
        public void UpdateHW()
        {
            // Clearing the error state first keeps a message from an earlier failure from being
            // appended to this one.
            ERR.Reset();
            statusLabel.Text = "";
            int st;
            if (m_remoteSlaveControl)
            {
                st = m_dsiToPG.SendSlaveHWConfig(m_hwConfig);

            }
            else
            {
                st = m_dsiToPG.SendHWConfig(m_hwConfig);
            }

            // Only a negative status counts as a failure. For example, a failing slave send shows
            // "<error id> configuring slave", followed by the error text on a new line when there
            // is any.
            if (st < 0)
            {
                string devName = (m_remoteSlaveControl) ? "slave" : "instrument";
                string msg = string.Format("{0} configuring {1}", ERR.ErrID(st), devName);
                if (ERR.m_errorMsg != "")
                {
                    msg += ":\n" + ERR.m_errorMsg;
                }
                statusLabel.Text = msg;
            }
        }

        /// <summary> initialize control data limits
        /// </summary>
        public void InitControls()
        {
            // init delay up/downs with min,max so DecimalPlaces is set consistently
            m_lock = true;

            // Forcing a test pattern is only offered when G.m_serNum is positive.
            ForceTestPatternCheckBox.Enabled = (G.m_serNum > 0);
          
            // Handlers are attached here, so InitControls must run only once per dialog; a second
            // call would attach them again and each change would be handled twice.
            for (int lx = 0; lx < m_delayCtls.Length; lx++)
            {
                // high speed lane up/downs
                m_HSLowVCtls[lx].ValueChanged += new EventHandler(UpDown_ValueChanged);
                // Replaces the designer's 0.1 step and two decimals with a 0.02 V step shown to
                // three decimals. The limits come from the DPhyGenInst constants.
                m_HSLowVCtls[lx].Increment = (decimal)0.02;
                m_HSLowVCtls[lx].Minimum = (decimal)DPhyGenInst.USER_HS_LOWV_MIN;
                m_HSLowVCtls[lx].Maximum = (decimal)DPhyGenInst.USER_HS_LOWV_MAX;
                m_HSLowVCtls[lx].DecimalPlaces = 3;
                
                m_HSHighVCtls[lx].ValueChanged += new EventHandler(UpDown_ValueChanged);
                m_HSHighVCtls[lx].Increment = (decimal)0.02;
                m_HSHighVCtls[lx].Minimum = (decimal)DPhyGenInst.USER_HS_HIGHV_MIN;
                m_HSHighVCtls[lx].Maximum = (decimal)DPhyGenInst.USER_HS_HIGHV_MAX;
                m_HSHighVCtls[lx].DecimalPlaces = 3;

                // Delay controls only get their handler here; their range and step are set by
                // QuantizeDelays.
                m_delayCtls[lx].ValueChanged += new EventHandler(UpDown_ValueChanged);
            }

            // low power lane up/downs
            LPHighUpDown.ValueChanged += new EventHandler(UpDown_ValueChanged);
            // SetCtlData clips the stored LP voltages to these same limits: 0 to 1.8 V for high
            // and -0.225 to 0.7 V for low.
            LPHighUpDown.Increment = (decimal)0.05;
            LPHighUpDown.Minimum = (decimal)0.0;
            LPHighUpDown.Maximum = (decimal)1.8;
            LPHighUpDown.DecimalPlaces = 3;

            LPLowUpDown.ValueChanged += new EventHandler(UpDown_ValueChanged);
            LPLowUpDown.Increment = (decimal)0.05;
            LPLowUpDown.Minimum = (decimal)-0.225;
            LPLowUpDown.Maximum = (decimal)0.7;
            LPLowUpDown.DecimalPlaces = 3;

            // controller cont thresholds allow 3 decimal places (default has 2 decimal places)
            LP0ContUpDown.DecimalPlaces = 3;
            LP1ContUpDown.DecimalPlaces = 3;
            LP0ContUpDown.Increment = (decimal)0.05;
            LP1ContUpDown.Increment = (decimal)0.05;

            // These controls share UpDown_ValueChanged, which passes pinHighV as false for them.
            TrigPulseWidthUpDown.ValueChanged += new EventHandler(UpDown_ValueChanged);
            BTAWaitTimeUpDown.ValueChanged += new EventHandler(UpDown_ValueChanged);
            LP0ContUpDown.ValueChanged += new EventHandler(UpDown_ValueChanged);
            LP1ContUpDown.ValueChanged += new EventHandler(UpDown_ValueChanged);
            PreemphasisCombo.SelectedIndexChanged += new EventHandler(PreemphasisCombo_SelectedIndexChanged);

            for (int lx = 0; lx < m_delayCtls.Length; lx++)
            {
                // Setting Maximum to 0 clamps each delay Value to 0. The resulting ValueChanged
                // events are ignored because m_lock is set. The real range is set later by
                // QuantizeDelays from the bit rate.
                m_delayCtls[lx].Maximum = 0;
                m_delayCtls[lx].Increment = 0;
            }
            BTAWaitTimeUpDown.Maximum = 100000;
            m_lock = false;
        }

        /// <summary>  quantize delay controls to instrument limits 
        /// </summary>
        public void QuantizeDelays()
        {
            // The actual rate is used while the pattern generator runs; otherwise the rate chosen
            // in the dialog is used.
            double hsBitRate = 0;
            if (m_inst.m_PGIsRunning)
            {
                hsBitRate = m_inst.m_hsBitRate;
            }
            else
            {
                hsBitRate = m_hsBitRateSetting;
            }
            // Both values are in seconds. The controls show picoseconds, so they are scaled by
            // 1e12; for example, a maxDelay of 2.4e-9 s gives a control Maximum of 2400.
            double laneDlyIncr = m_inst.LaneDlyIncr(hsBitRate);
            double maxDelay = m_inst.MaxLaneDly(hsBitRate);

            for (int lx = 0; lx < m_delayCtls.Length; lx++)
            {
                // restict clips to within neg/pos maximums
                m_delayCtls[lx].Maximum = (decimal)(maxDelay * 1.0E12);
                m_delayCtls[lx].Increment = (decimal)(laneDlyIncr * 1.0E12);
                // The stored delays, in seconds, are clipped to the range 0 to maxDelay. They are
                // not rounded to the increment here.
                Util.Clip(0, maxDelay, ref m_hwConfig.delays[lx]);
            }
            // Overrides the clock-lane delay with half a bit period. For example, at 1e9 bit/s it
            // becomes 0.5/1e9 = 500 ps, capped at maxDelay. A rate of 0 gives infinity, which the
            // cap turns into maxDelay.
            if (m_hwConfig.autoSetClkDly)
            {
                m_hwConfig.delays[4] = 0.5/hsBitRate;
                if (m_hwConfig.delays[4] > maxDelay) m_hwConfig.delays[4] = maxDelay;
            }
        }

        /// <summary> update control data presentation
        /// </summary>
        public void SetCtlData()
        {
            // Returns at once when already locked, so a nested call does not rewrite controls
            // halfway through an update.
            if (m_lock) return;
            m_lock = true;

            // clear outdated messages
            statusLabel.Text = "";

            // configure for limits
            Util.Clip((double)LPLowUpDown.Minimum, (double)LPLowUpDown.Maximum, ref m_hwConfig.LPLowVoltage);
            Util.Clip((double)LPHighUpDown.Minimum, (double)LPHighUpDown.Maximum, ref m_hwConfig.LPHighVoltage);
            LPLowUpDown.Value = (decimal)m_hwConfig.LPLowVoltage;
            LPHighUpDown.Value = (decimal)m_hwConfig.LPHighVoltage;

            // Pre-emphasis is only available on rev B hardware; on other hardware it is forced to
            // index 0.
            bool isRevB = m_inst.IsRevB();
            PreemphasisCombo.Enabled = isRevB;
            if (!isRevB)
            {
                m_hwConfig.preemphasis = 0;
            }
            PreemphasisCombo.SelectedIndex = m_hwConfig.preemphasis;

            // update delay control settings for current HS rate
            QuantizeDelays();

            // QuantizeDelays has to run before this loop: it raises each delay control's Maximum
            // from the 0 set in InitControls, so assigning the delay Value here does not fall
            // outside the range.
            for (int lx = 0; lx < m_delayCtls.Length; lx++)
            {
                Util.Clip((double)m_HSLowVCtls[lx].Minimum, (double)m_HSLowVCtls[lx].Maximum, ref m_hwConfig.HSLowVoltages[lx]);
                Util.Clip((double)m_HSHighVCtls[lx].Minimum, (double)m_HSHighVCtls[lx].Maximum, ref m_hwConfig.HSHighVoltages[lx]);

                m_HSLowVCtls[lx].Value = (decimal)m_hwConfig.HSLowVoltages[lx];
                m_HSHighVCtls[lx].Value = (decimal)m_hwConfig.HSHighVoltages[lx];
                // Converts seconds to picoseconds for display.
                m_delayCtls[lx].Value = (decimal)(m_hwConfig.delays[lx] * 1.0E12);

                // Resets the colour first; the rev A check below may turn the low-voltage colour
                // red again.
                m_HSLowVCtls[lx].ForeColor = Color.Black;
                m_HSHighVCtls[lx].ForeColor = Color.Black;

            }

            AutoSetClockDlyCB.Checked = m_hwConfig.autoSetClkDly;
            DelayUpDown4.Enabled = !m_hwConfig.autoSetClkDly;

            // When all HS lanes share one voltage, copies lane 0's values into the other controls.
            UpdateHSCommon();

            // indicate uncalibrated HS voltages (revA only)
            if (!isRevB)
            {
                // On rev A hardware, a negative HS low value is taken as uncalibrated: that
                // control turns crimson and the status strip shows a notice.
                bool uncal = false;
                for (int lx = 0; lx < m_HSLowVCtls.Length; lx++)
                {
                    if (((double)m_HSLowVCtls[lx].Value) < 0.0)
                    {
                        m_HSLowVCtls[lx].ForeColor = Color.Crimson;
                        uncal = true;
                    }
                    else
                    {
                        m_HSLowVCtls[lx].ForeColor = Color.Black;
                    }
                }
                uncalLabel.Text = uncal ? "Uncal HS Volt" : "";
            }

            AllHSCommonCheckBox.Checked = m_hwConfig.allHSCommon;

            // linkToSlave
            if (m_hwConfig.isSlave || m_remoteSlaveControl || !m_slaveConnected)
            {
                // A slave's own config, a dialog controlling the slave remotely, or a missing
                // slave can never be linked, so the flag is cleared and not only hidden.
                m_hwConfig.linkToSlave = false;
                LinkToSlaveCB.Enabled = false;
                LinkToSlaveCB.Checked = false;
                SlaveCfgButton.Enabled = false;
            }
            else
            {
                LinkToSlaveCB.Enabled = true;
                LinkToSlaveCB.Checked = m_hwConfig.linkToSlave;
                // Separate slave settings can only be edited while the slave is not linked to this
                // config.
                SlaveCfgButton.Enabled = !m_hwConfig.linkToSlave;
            }

            // Starts at 1 so lane 0 stays editable and drives the other lanes in common mode.
            for (int lx = 1; lx < m_HSLowVCtls.Length; lx++)
            {
                m_HSLowVCtls[lx].Enabled = !m_hwConfig.allHSCommon;
                m_HSHighVCtls[lx].Enabled = !m_hwConfig.allHSCommon;
            }

            // trigger settings
            LP0ContUpDown.Value = (decimal)m_hwConfig.lp0ContThresh;
            LP1ContUpDown.Value = (decimal)m_hwConfig.lp1ContThresh;
            // Times are stored in seconds and shown in microseconds; for example, 1.0e-5 s is
            // shown as 10.
            BTAWaitTimeUpDown.Value = (decimal)(m_hwConfig.BTAWaitTimeout * 1.0E6);
            TrigPulseWidthUpDown.Value = (decimal)(m_hwConfig.trigPulseWidth * 1.0E6);

            // lane swap controls
            ComboBox[] swapCombos = { PhyLane0Combo, PhyLane1Combo, PhyLane2Combo, PhyLane3Combo, PhyLane4Combo };
            for (int lx = 0; lx < swapCombos.Length; lx++)
            {
                // laneMap packs one 4-bit source index per physical lane, with lane lx in bits
                // 4*lx to 4*lx+3. For example, 0x43210 selects 0, 1, 2, 3 and Clk for lanes 0 to
                // 4. A nibble above 4, such as 0xF, is clipped to 4 because each combo has five
                // items.
                int index = (m_hwConfig.laneMap >> (4 * lx)) & 0xf;
                index = Util.ClipVal(0, swapCombos.Length - 1, index);
                swapCombos[lx].SelectedIndex = index;
            }

            m_lock = false;
        }

        /// <summary> retrieve control data 
        /// </summary>
        public void GetCtlData(bool pinHighV)
        {
            // write back into instance and update this instance
            m_hwConfig.allHSCommon = AllHSCommonCheckBox.Checked;
            // Copies every control back into m_hwConfig. pinHighV decides which side moves when
            // the HS swing is out of range: true keeps the high voltage and moves the low one.
            m_hwConfig.autoSetClkDly = AutoSetClockDlyCB.Checked;
            m_hwConfig.linkToSlave = LinkToSlaveCB.Checked;
            m_hwConfig.preemphasis = PreemphasisCombo.SelectedIndex;

            // LP settings
            m_hwConfig.LPLowVoltage = (double)LPLowUpDown.Value;
            m_hwConfig.LPHighVoltage = (double)LPHighUpDown.Value;

            for (int lx = 0; lx < m_delayCtls.Length; lx++)
            {
                // Converts picoseconds back to seconds.
                m_hwConfig.delays[lx] = (double)m_delayCtls[lx].Value * 1.0E-12;
                m_hwConfig.HSLowVoltages[lx] = (double)m_HSLowVCtls[lx].Value;
                m_hwConfig.HSHighVoltages[lx] = (double)m_HSHighVCtls[lx].Value;
                // clip delta voltage           
                double deltaV = m_hwConfig.HSHighVoltages[lx] - m_hwConfig.HSLowVoltages[lx];
                // deltaV is computed once, before both checks. The adjusted voltage is not clipped
                // to the control limits here; the SetCtlData step of ControlEvent does that.
                if (deltaV < DPhyGenInst.USER_HS_DELTAV_MIN)
                {
                    if (pinHighV)
                    {
                        m_hwConfig.HSLowVoltages[lx] = m_hwConfig.HSHighVoltages[lx] - DPhyGenInst.USER_HS_DELTAV_MIN;
                    }
                    else
                    {
                        m_hwConfig.HSHighVoltages[lx] = m_hwConfig.HSLowVoltages[lx] + DPhyGenInst.USER_HS_DELTAV_MIN;
                    }
                }
                if (deltaV > DPhyGenInst.USER_HS_DELTAV_MAX)
                {
                    if (pinHighV)
                    {
                        m_hwConfig.HSLowVoltages[lx] = m_hwConfig.HSHighVoltages[lx] - DPhyGenInst.USER_HS_DELTAV_MAX;
                    }
                    else
                    {
                        m_hwConfig.HSHighVoltages[lx] = m_hwConfig.HSLowVoltages[lx] + DPhyGenInst.USER_HS_DELTAV_MAX;
                    }
                }
            }


            // quantization
            QuantizeDelays();

            // trigger settings
            m_hwConfig.lp0ContThresh = (double)LP0ContUpDown.Value;
            m_hwConfig.lp1ContThresh = (double)LP1ContUpDown.Value;
            // Converts microseconds back to seconds.
            m_hwConfig.BTAWaitTimeout = (double)BTAWaitTimeUpDown.Value * 1.0E-6;
            m_hwConfig.trigPulseWidth = (double)TrigPulseWidthUpDown.Value * 1.0E-6;

            // lane swap settings
            ComboBox[] swapCombos = { PhyLane0Combo, PhyLane1Combo, PhyLane2Combo, PhyLane3Combo, PhyLane4Combo };
            // The map is rebuilt from zero so that no nibble from the previous value remains.
            m_hwConfig.laneMap = 0;
            for (int lx = 0; lx < swapCombos.Length; lx++)
            {
                int index = (swapCombos[lx]).SelectedIndex;
                // For example, selections 1, 0, 2, 3, 4 pack to 0x43201.
                m_hwConfig.laneMap |= index << (4 * lx);
            }
        }

        /// <summary> get a control by name from the Controls collection
        /// </summary>
        public NumericUpDown GetUpDown(string baseName, int inx)
        {
            // Controls.Find with true searches nested panels as well. The first match is returned,
            // or null when there is none; the cast throws if that control is not a NumericUpDown.
            string name = baseName + inx;
            Control[] cc = Controls.Find(name, true);
            if (cc.Length > 0)
            {
                return (NumericUpDown)cc[0];
            }
            return null;
        }

        public NumericUpDown GetHSLowVoltageUpDown(int laneInx)
        {
            // Valid indices are 0 to 4, with 4 being the clock lane; any other index gives null.
            if ((laneInx < 0) || (laneInx >= m_HSLowVCtls.Length)) return null;
            return m_HSLowVCtls[laneInx];
        }

        public NumericUpDown GetHSHighVoltageUpDown(int laneInx)
        {
            if ((laneInx < 0) || (laneInx >= m_HSHighVCtls.Length)) return null;
            return m_HSHighVCtls[laneInx];
        }

        public NumericUpDown GetDelayUpDown(int laneInx)
        {
            if ((laneInx < 0) || (laneInx >= m_delayCtls.Length)) return null;
            return m_delayCtls[laneInx];
        }

        public Control GetControl(string name)
        {
            Control[] cc = Controls.Find(name, true);
            if (cc.Length > 0)
            {
                return cc[0];
            }
            return null;
        }

        /// <summary> handle OK button
        /// </summary>
        public void OKButton_Click(object sender, EventArgs e)
        {
            // Puts all lanes back to LP11 if a test pattern was forced, then stores the final
            // control values. Close only hides the dialog unless it is modal or forced.
            if (ForceTestPatternCheckBox.Checked)
            {
                SetHostPat(false);
            }
            GetCtlData(false);
            SetCtlData();
            m_changed = true;
            Close();
        }

        /// <summary> handle Cancel button
        /// </summary>
        public void CancelButton_Click(object sender, System.EventArgs e)
        {
            // Does not read the controls. Edits already sent to hardware by ControlEvent remain in
            // effect, and they remain in m_hwConfig.
            if (ForceTestPatternCheckBox.Checked)
            {
                SetHostPat(false);
            }
            Close();
        }
        /// <summary> handle Default Settings button
        /// </summary>
        public void DefaultButton_Click(object sender, System.EventArgs e)
        {
            string msg = "Please confirm resetting values to their defaults?";
            if (!MsgBox.YesNo(msg, "Warning", 1))
            {
                return;
            }
            // Clearing the checkbox can itself trigger SetHostPat(false) through its handler; the
            // explicit call below clears the pattern in either case.
            m_hwConfig = new HWConfig();
            ForceTestPatternCheckBox.Checked = false;
            SetCtlData();
            UpdateHW();
            SetHostPat(false);
        }

        /// <summary> if allHSCommon enabled, set high with low voltage setting
        /// </summary>
        public void UpdateHSCommon()
        {
            // The previous lock state is saved and restored rather than cleared, because
            // SetCtlData calls this while already holding the lock.
            if (m_hwConfig.allHSCommon == true)
            {
                bool lockState = m_lock;
                m_lock = true;  // avoid recursive calls
                for (int lx = 1; lx < m_HSLowVCtls.Length; lx++)
                {
                    // Each assignment raises ValueChanged; the lock makes those handlers return.
                    m_HSLowVCtls[lx].Value = m_HSLowVCtls[0].Value;
                    m_HSHighVCtls[lx].Value = m_HSHighVCtls[0].Value;
                }
                m_lock = lockState;
            }
        }

        /// <summary> process a control event - no change to pinHighV
        /// </summary>
        public void ControlEvent()
        {
            ControlEvent(false);
        }

        /// <summary> process a control event
        /// </summary>
        public void ControlEvent(bool pinHighV)
        {
            // Reads, then normalises and redisplays, then reads again. The second read captures
            // the values after clipping, so the config sent to hardware matches what is shown.
            if (m_lock) return;

            // clear previous messages
            statusLabel.Text = "";

            GetCtlData(pinHighV);
            SetCtlData();
            GetCtlData(pinHighV);  // for clip rand
            UpdateHW();
        }

        #region DLG CONTROLS

        public void UpDown_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown nud = (NumericUpDown)sender;
            // Only the high-voltage controls, the clock-lane high included, pin the high side when
            // the HS swing is adjusted.
            bool pinHighV = m_HSHighVCtls.Contains(nud);
            ControlEvent(pinHighV);
            nud.Refresh();
        }

        public void AllHSCommonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        private void LinkToSlaveCB_CheckedChanged(object sender, EventArgs e)
        {
            // Hiding the slave dialog and clearing its m_changed makes the next Slave Cfg click
            // reload it from this config.
            if (m_slaveDlg != null)
            {
                m_slaveDlg.m_changed = false;
                m_slaveDlg.Hide();
            }
            ControlEvent();
        }

        private void PreemphasisCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        private void PhyLane0Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        private void PhyLane1Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        private void PhyLane2Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        private void PhyLane3Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        private void PhyLane4Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        private void AutoSetClockDlyCB_CheckedChanged(object sender, EventArgs e)
        {
            ControlEvent();
        }

        /// <summary> set or clear generic pattern
        /// </summary>
        public void SetHostPat(bool enable)
        {
            if (!enable)
            {
                // Disabling returns every lane to LP11 through the instrument.
                m_inst.SetLPHostPatternToAllLP11(false, false);
                return;
            }

            // set alternating HS pattern
            byte[] pat = null;
            ulong[] laneHStates = new ulong[4];
            // Each of the four lanes gets a 48-bit alternating bit pattern, matching the 48 passed
            // to BuildHSRec.
            for (int lx = 0; lx < 4; lx++) laneHStates[lx] = 0xAAAAAAAAAAAA;
            m_inst.BuildHSRec(laneHStates, 48, true, true, 0x7fff, ref pat);
        }

        private void ForceClockPatternCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Ignored while code is updating controls.
            if (m_lock) return;
            SetHostPat(ForceTestPatternCheckBox.Checked);
        }

        private void SlaveCfgButton_Click(object sender, EventArgs e)
        {
            if (m_slaveDlg == null)
            {
                HWConfig hwConfig = null;
                // Asks the main form for the slave's current config; if that fails or returns
                // null, the slave dialog starts from this dialog's config.
                if (G.m_pgForm.GetHWConfigFromSlave(ref hwConfig) < 0 || hwConfig == null) hwConfig = new HWConfig(m_hwConfig);
                // With slaveConnected false and remoteSlaveControl true, the slave dialog sends
                // through SendSlaveHWConfig and hides its own link controls.
                m_slaveDlg = new ConfigDlg(hwConfig, m_hsBitRateSetting, false, true);
                m_slaveDlg.Text = "Slave Instrument Configuration";
            }
            else if (!m_slaveDlg.Visible && !m_slaveDlg.m_changed)
            {
                // Reloads the master's values only while the slave dialog is hidden and its edits
                // were not accepted with OK; this also pushes the values to slave hardware.
                m_slaveDlg.SetHWConfig(m_hwConfig);
            }
            // Shown non-modally and owned by this dialog, so closing it later only hides it.
            m_slaveDlg.Show(this);
        }

        #endregion // DLG_CONTROLS

        private void ConfigDlg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A modal dialog or a forced close really closes. Any other close is cancelled and the
            // dialog is hidden, so its state survives for the next Show.
            if (Modal || m_forceClose)
            {
                // check for slave dlg open
                if (m_slaveDlg != null)
                {
                    // The slave dialog was shown non-modally, so without this flag its own
                    // FormClosing would cancel and just hide it.
                    m_slaveDlg.m_forceClose = true;
                    m_slaveDlg.Close();
                    m_slaveDlg.Dispose();
                    m_slaveDlg = null;
                }
            }
            else
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
