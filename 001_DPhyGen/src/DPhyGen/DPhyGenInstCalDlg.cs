/*
 * Drives a D-PHY pattern generator instrument from a Windows Forms dialog. It lets the user force
 * a host output pattern, step the HS bit rate in a timed test, read wait and clock status, and
 * edit per-lane calibration values that live in EEPROM. Every pattern control change goes through
 * UpdateHostPattern, which parses the text boxes into the static m_settings and builds an HS or LP
 * record on the instrument. The grid rows map to DPhyInstEEPROMData fields in one fixed order, and
 * GetVoltChanName, SettingsCount, ReadGridData and FillGrid all rely on it. On close the dialog
 * restores the entry bit rate unless output is kept, then tries to push the grid values to the
 * instrument as calibration data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// The instrument, comm and DSI objects are taken from G, not owned here. The settings object
    /// is static, so the last pattern and test rates carry over when the dialog is opened again in
    /// the same process.
    /// </summary>
    public class DPhyGenInstCalDlg : Form
    {
        const int LB_SETTABSTOPS = 203;
        [DllImport("user32.dll")]
        static extern int SendMessage(int hWnd, int wMsg, int wParam, ref int lParam);
        
        /// <summary>
        /// True while the stepping bit-rate test runs. CalTestButton_Click toggles it, and
        /// CalTimerTick clears it when a run ends.
        /// </summary>
        private bool m_calTest;
        /// <summary>
        /// Set during Cal Voltages or Check Cal. While it is set, a further click on either button
        /// only raises m_inst.m_abort instead of starting a second run.
        /// </summary>
        private bool m_calibrating;
        /// <summary>
        /// While true, UpdateHostPattern returns at once. This lets InitControls fill several
        /// controls without each CheckedChanged or SelectedIndexChanged event pushing a
        /// half-updated pattern.
        /// </summary>
        public  bool m_noUpdate;
        /// <summary>
        /// Runs on the UI thread. Each tick applies exactly one bit rate and then decides whether
        /// to re-arm.
        /// </summary>
        private System.Windows.Forms.Timer m_calTimer = new System.Windows.Forms.Timer();

        private DPhyGenInst m_inst;
        private PELNOFENComm m_comm;
        private Control m_curFocusCtl;
        private DSIToPG m_dsiToPG;

        /// <summary>
        /// HS bit rate in bps captured at construction. FormClosing restores it unless Show After
        /// Close is checked.
        /// </summary>
        private double m_entryHSBitRate = 100000000;

        // static settings
        public static CalDlgSettings m_settings = new CalDlgSettings();
        
        IContainer components = null;
        private Panel panel1;
        private MyTextBox DataTextBox;
        private Label label3;
        private Button WriteEEPROMButton;
        private Button ReadEEPROMButton;
        private CheckBox HostPatternCheck;
        private StatusStrip mainStatus;
        private ToolStripStatusLabel statusLabel;
        private Panel panel2;
        private Panel panel4;
        private Panel panel3;
        private Label label8;
        private Button CalTestButton;
        private MyTextBox StartFreqTextBox;
        private Label label10;
        private Label ContLabel;
        private Label BTALabel;
        private Button UpdateStatusButton;
        private Button ResetStatusButton;
        private Label HSClkFreqLabel;
        private Label HSClkPLLLabel;
        private Label HSBitRateLabel;
        private CheckBox ShowOutputCheckBox;
        private CheckBox SingleShotCheckBox;
        private DataGridView VoltCalGrid;
        private Label HSClkRefLabel;
        private Label DDSClkLabel;
        private Button DefaultButton;
        private MyTextBox IncrTextBox;
        private Label label18;
        private Button CalVoltButton;
        private RadioButton HSRadioButton;
        private RadioButton LPRadioButton;
        private Label OtherStatusLabel;
        private Label HSPLLLockedLabel;
        private Label SerBitRateLabel;
        private ComboBox ReplCombo;
        private Label label1;
        private MyTextBox LaneStateTextBox;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column3;
        private Button CheckCalButton;
        private Button AllDlyMaxButton;
        private Button AllButL0DlyMaxButton;
        private Button AllDlyMinButton;

        /// <summary>
        /// InitializeComponent must run first because everything after it touches the controls.
        /// m_settings.repl is replaced with the instrument's current replication before
        /// InitControls, so the combo shows the live value and not the one from the last session.
        /// </summary>
        internal DPhyGenInstCalDlg()
        {
            InitializeComponent();

            m_dsiToPG = G.m_dsiToPG;
            m_inst = G.m_inst;
            m_comm = G.m_comm;

            m_inst.NewSession();

            StartPosition = FormStartPosition.CenterParent;

            ColorMgr.UpdateColors(this);
            Util.SetDefaultTextBoxKeyDown(this);
            // These two boxes apply the pattern only when focus leaves them, not on every
            // keystroke.
            DataTextBox.Leave += new System.EventHandler(TextBox_Leave);
            LaneStateTextBox.Leave += new System.EventHandler(TextBox_Leave);

            m_calTimer.Tick += new System.EventHandler(CalTimerTick);

            mainStatus.ForeColor = Clr.MenuItemFgClr;
            mainStatus.BackColor = Clr.MenuBgClr;
            mainStatus.Renderer = new CustomProfessionalRenderer();
            ((CustomProfessionalRenderer)mainStatus.Renderer).topEdgeHiliteWidth = 1;
            ((CustomProfessionalRenderer)mainStatus.Renderer).bottomEdgeHiliteWidth = 0;
            
            m_entryHSBitRate = m_inst.m_hsBitRate;
            m_settings.repl = m_inst.m_hsRepl;

            // InitControls runs here and again in Load. With m_noUpdate cleared, each call ends in
            // one UpdateHostPattern.
            InitControls();
        }

        /// <summary>
        /// Sets the row count from SettingsCount: 21 rows, or 34 on revision B. Column 0 is a
        /// read-only label column sized to its text, and the five lane columns share the remaining
        /// width.
        /// </summary>
        private void InitVoltGrid()
        {
            VoltCalGrid.RowCount = SettingsCount();
            
            VoltCalGrid.GridColor = Color.Black;
            VoltCalGrid.BackgroundColor = Clr.ChildBgClr;
            VoltCalGrid.ForeColor = Color.Black;
            VoltCalGrid.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            VoltCalGrid.DefaultCellStyle.Font = new Font("Arial", 8);
            VoltCalGrid.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;

            VoltCalGrid.RowHeadersDefaultCellStyle.BackColor = Clr.GridHdrBgClr;
            VoltCalGrid.RowHeadersDefaultCellStyle.ForeColor = Clr.GridHdrFgClr;

            VoltCalGrid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            VoltCalGrid.ColumnHeadersDefaultCellStyle.BackColor = Clr.GridHdrBgClr;
            VoltCalGrid.ColumnHeadersDefaultCellStyle.ForeColor = Clr.GridHdrFgClr;
            VoltCalGrid.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            VoltCalGrid.ColumnHeadersDefaultCellStyle.Font = new Font("Arial", 8);

            for (int c=0; c < VoltCalGrid.Columns.Count; c++)
            {
                DataGridViewColumn col = VoltCalGrid.Columns[c];
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
                
                if (c == 0)
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                }
                else
                {
                    col.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                
                col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.TopCenter;
                col.DefaultCellStyle.Format = "d";
                // Cells hold strings. ReadGridData parses them back with Util.ParseInt, so any
                // edit a user types stays text until then.
                col.ValueType = typeof(System.String);

                if (c == 0)
                {
                    col.ReadOnly = true;
                    col.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
                    col.DefaultCellStyle.BackColor = Color.LightGray;
                    // Selection colours match the normal colours, so clicking a label cell shows
                    // no highlight.
                    col.DefaultCellStyle.SelectionBackColor = col.DefaultCellStyle.BackColor;
                    col.DefaultCellStyle.SelectionForeColor = col.DefaultCellStyle.ForeColor;
                    col.DefaultCellStyle.SelectionForeColor = Color.Black;
                }
            }
            
            for (int r=0; r < VoltCalGrid.RowCount; r++)
            {
                // Labels come from the same row mapping that ReadGridData and FillGrid use.
                VoltCalGrid.Rows[r].Cells[0].Value = this.GetVoltChanName(r);
            }
        }

        /// <summary>
        /// Order matters here. InitVoltGrid must create the rows before ReadEEPROMIntoGrid fills
        /// them, and UpdateStatus runs last so the labels reflect any pattern just applied.
        /// </summary>
        private void P331CalDlg_Load(object sender, EventArgs e)
        {
            statusLabel.Text = "";
            InitControls();
            m_curFocusCtl = this.DataTextBox;
            // hsIncr is kept in bps and shown in Mbps. The default 10000000 displays as 10.
            IncrTextBox.Text = (m_settings.hsIncr*1e-6).ToString();
            ShowOutputCheckBox.Checked = false;
            
            // InitControls has already cleared m_noUpdate. If this changes the check state,
            // CheckedChanged runs UpdateHostPattern again with the instrument's own force state.
            this.HostPatternCheck.Checked = m_inst.IsHostPatternEnabled();

            Status("");
            InitVoltGrid();
            ReadEEPROMIntoGrid();
            Refresh();
            UpdateStatus();
        }

        // This won't be right unless the form height if very close to what it should be
        public void AdjustGridHeight()
        {
            // Adds the column header height plus 3 to the heights of rows 0–4, so the grid is
            // sized to show exactly five rows. At least five rows must exist.
            int height = VoltCalGrid.ColumnHeadersHeight + 3;

            for (int y = 0; y < 5; y++)
            {
                height += VoltCalGrid.Rows[y].Height;
            }
            VoltCalGrid.Height = height;

            Refresh();
        }

        /// <summary>
        /// Sets the label and pumps pending messages so it repaints during long instrument calls.
        /// CheckVoltageCal receives this method as its progress callback.
        /// </summary>
        public void StatusNoWait(string msg)
        {
            statusLabel.Text = msg;
            Application.DoEvents();
            Thread.Sleep(1);
        }

        /// <summary>
        /// Blanking the label and waiting 50 ms before writing makes a repeated message visibly
        /// flash. Each call therefore blocks the UI thread for roughly 51 ms, and the DoEvents
        /// calls may run other queued UI events.
        /// </summary>
        public void Status(string msg)
        {
            statusLabel.Text = "";
            Application.DoEvents();
            Thread.Sleep(50);
            statusLabel.Text = msg;
            Application.DoEvents();
            Thread.Sleep(1);
        }

        private void P331CalDlg_FormClosing(object sender, FormClosingEventArgs e) 
        {
            if (m_calTest)
            {
                // Calling the toggle while a test runs stops the timer and resets the button. When
                // the instrument is offline, the handler returns before doing either.
                this.CalTestButton_Click(null, null);
            }

            if (m_calibrating)
            {
                // Only requests an abort. The running calibration loop is expected to see the
                // flag.
                m_inst.m_abort= true;
                BelriTia.Util.Sleep(1);
            }

            if (!ShowOutputCheckBox.Checked)
            {
                // Without Show After Close, the instrument returns to the entry bit rate and all
                // lanes go to LP11.
                m_inst.ChangeBitRate(m_entryHSBitRate);
                m_inst.SetLPHostPatternToAllLP11(false, false);
            }

            DPhyInstEEPROMData data = null;
            // The setCal flag makes ReadGridData hand the grid values to m_inst.SetCalData. If any
            // cell fails to parse, nothing is sent and the parse error appears in the status
            // label.
            this.ReadGridData(ref data, true);
        }

        /// <summary>
        /// Picks the first combo item whose integer value equals repl. For example, 24 selects
        /// index 5, while 3 matches nothing and falls back to index 0 ("1"). Changing the selection
        /// raises SelectedIndexChanged, which re-runs UpdateHostPattern unless m_noUpdate is set.
        /// </summary>
        public void SetReplCombo(int repl)
        {
            bool match = false;
            for (int i=0; i < ReplCombo.Items.Count; i++)
            {
                int val = 0;
                Util.ParseInt((string)ReplCombo.Items[i], ref val);
                if (val == repl)
                {
                    ReplCombo.SelectedIndex = i; 
                    match = true;
                    break;
                }
            }
            if (!match)
            {
                ReplCombo.SelectedIndex = 0;
            }
        }

        public void InitControls()
        {
            m_noUpdate = true;
            this.DataTextBox.Text = m_settings.dataSeq;
            // Shown as five hex digits with an h suffix. For example, the default 0x7fff becomes
            // "07FFFh".
            this.LaneStateTextBox.Text = m_settings.laneState.ToString("X5") + "h";
            SetReplCombo(m_settings.repl);
            HostPatternCheck.Checked = m_settings.force;
            HSRadioButton.Checked = m_settings.isHS;
            LPRadioButton.Checked = !m_settings.isHS;
            m_noUpdate = false;

            // One pattern update after all controls hold consistent values.
            UpdateHostPattern();
        }

        /// <summary>
        /// Parses the byte or symbol list and the lane state, copies the control states into
        /// m_settings, then builds the host pattern. HS mode gets a byte record, LP mode gets a
        /// symbol record, and unforced mode returns the lanes to LP11. Any parse or length error
        /// returns early without touching the instrument.
        /// </summary>
        public void UpdateHostPattern()
        {
            byte[] data = null;
            if (m_noUpdate)
            {
                return;
            }

            Status("");

            int[] list;
            if (Util.ParseIntRadixList(this.DataTextBox.Text, "HS Bytes / LP Syms", out list) < 0)
            {
                Status(ERR.m_errorMsg); 
                return;
            }
            // Parses straight into m_settings.laneState. The remaining settings are saved only
            // after this succeeds.
            if (!Util.ParseIntRadix(this.LaneStateTextBox.Text, ref m_settings.laneState))
            {
                Status("Can't parse lane state as 20-bit integer."); 

                return;
            }

            m_settings.force = this.HostPatternCheck.Checked;
            m_settings.isHS = this.HSRadioButton.Checked;
            m_settings.dataSeq = this.DataTextBox.Text;
            Util.ParseInt((string)ReplCombo.SelectedItem, ref m_settings.repl);

            int ret = 0;
            // The list length decides the pattern size. HS allows at most 6 bytes, and LP keeps
            // only the first 8 symbols.
            int reps = list.Length;
            if (m_settings.force)
            {
                if (m_settings.isHS)
                {
                    if (reps > 6)
                    {
                        Status("Only up to 6 bytes are allowed for HS byte pattern.");
                        return;
                    }
                    ulong[] pat = new ulong[4];
                    // Packs the bytes low byte first, and all four words get the same value. For
                    // example, {55h, AAh} gives 0xAA55 in each word and a length of 16 bits.
                    for (int j = 0; j < 4; j++)
                    {
                        for (int i = 0; i < reps; i++)
                        {
                            pat[j]  |= (ulong)(list[i] & 0xff) << (8 * i);
                        }
                    }
                        
                    // The replication must be set before the record is built.
                    m_inst.SetHSRepl(m_settings.repl);
                    ret = m_inst.BuildHSRec(pat, 8*reps, true, true, m_settings.laneState, ref data);
                }
                else
                {
                    if (reps > 8)
                    {
                        // Symbols past the eighth are dropped without any message.
                        reps = 8;
                    }

                    int[] val = new int[reps];
                    int[] cnt = new int[reps];
                    for (int i = 0; i < reps; i++)
                    {
                        val[i] = list[i];
                        // Each LP symbol is held for 50 × repl counts. For example, repl 4 gives
                        // 200.
                        cnt[i] = 50 * m_settings.repl;
                    }
                    ret = m_inst.BuildLPRec(val, cnt, reps, 0, false, false, true, true, ref data);
                }
            }
            else
            {
                // In this branch ret stays 0, so the status reports "Normal output resumed."
                m_inst.SetLPHostPatternToAllLP11(false, false);
            }
            
            if (ret < 0)
            {
                Status(string.Format("Error {0} setting host pattern", ret));
            }
            else
            {
                if (m_settings.force)
                {
                    Status("Host pattern set.");
                }
                else
                {
                    Status("Normal output resumed.");
                }
            }
            UpdateStatus();
        }

        /// <summary>
        /// All the pattern control handlers below route to UpdateHostPattern. The m_noUpdate guard
        /// there is what keeps bulk control updates from sending several patterns.
        /// </summary>
        private void TextBox_Leave(object sender, System.EventArgs e)
        {
            UpdateHostPattern();
        }

        private void ReplCombo_SelectedIndexChanged(object sender, System.EventArgs e) 
        {
            UpdateHostPattern();
        }

        private void HostPatternCheck_CheckedChanged(object sender, System.EventArgs e) 
        {
            UpdateHostPattern();
        }

        private void RawHSCheck_CheckedChanged(object sender, System.EventArgs e) 
        {
            UpdateHostPattern();
        }

        //---------------------------------------------------------------------
        // Lane State
        //
        //---------------------------------------------------------------------

        private void LPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateHostPattern();
        }

        private void HSRadioButton_CheckedChanged(object sender, System.EventArgs e) 
        {
            UpdateHostPattern();
        }

        //---------------------------------------------------------------------
        // Voltage Cal
        //
        //---------------------------------------------------------------------

        private string GetVoltChanName(int chan)
        {
            // Maps a grid row to its label. Rows 0–14 are drive DAC points, 15–18 are offset DAC
            // points, 19–20 are the delay limits, and on revision B rows 21–33 are step points.
            // Any other row gets an empty string.
            int drvChans = 15;
            int defaultCode = DPhyInstEEPROMData.OUT_AMP_CAL_FIRST_DAC_CODE(m_inst.m_isRevB);
            if (chan < drvChans)
            {
                // The DAC code rises by 100 per row from the revision's first code. Row 3, for
                // example, shows first code + 300.
                return string.Format("MV out, drv DAC = {0}", defaultCode + chan * 100);
            }

            // chan becomes relative to the offset block, so row 15 → 0 and row 18 → 3.
            chan -= drvChans;
            int offDACChans = 4;
            if (chan < offDACChans)
            {
                if (m_inst.m_isRevB)
                {
                    int defaultOutAmp = 17;
                    if (chan == 0)
                    {
                        return string.Format("MV out, off DAC = 1700 (step = {0})", defaultOutAmp);
                    }
                    else if (chan == 1)
                    {
                        return string.Format("MV out, off DAC = 2048 (step = {0})", defaultOutAmp);
                    }
                    else if (chan == 2)
                    {
                        return string.Format("MV out, off DAC = 2700 (step = {0})", defaultOutAmp);
                    }
                    else if (chan == 3)
                    {
                        return string.Format("Unused");
                    }
                }
                else
                {
                    if (chan == 0)
                    {
                        return string.Format("MV out, off DAC = 1000 (amp = 100)");
                    }
                    else if (chan == 1)
                    {
                        return string.Format("MV out, off DAC = 3000 (amp = 100)");
                    }
                    else if (chan == 2)
                    {
                        return string.Format("MV out, off DAC = 1000 (amp = 300)");
                    }
                    else if (chan == 3)
                    {
                        return string.Format("MV out, off DAC = 3000 (amp = 300)");
                    }
                }
            }
            chan -= offDACChans;

            int otherChans = 2;
            if (chan < otherChans)
            {
                if (chan == 0)
                {
                    return string.Format("Dly Min (ps)");
                }
                else if (chan == 1)
                {
                    return string.Format("Dly Max (ps)");
                }
            }
            // After this line, chan is relative to the step block, so row 21 → 0.
            chan -= otherChans;

            if (m_inst.m_isRevB)
            {
                int stepChans = 13;
                if (chan < stepChans)
                {
                    // Step values count down from 23. Row 21 shows 23 and row 33 shows 11.
                    int outAmp = 23 - chan;
                    return string.Format("MV out, step = {0} (amp = 2800)", outAmp);
                }
                chan -= drvChans;
            }
            return "";
        }

        /// <summary>
        /// The counts must match GetVoltChanName: 15 + 4 + 2 = 21 rows, or 34 on revision B.
        /// </summary>
        private int SettingsCount()
        {
            int drvChans = 15;
            int stepChans = 13;
            int offDACChans = 4;
            int otherChans = 2;

            int total = drvChans + offDACChans + otherChans;
            if (m_inst.m_isRevB)
            {
                total += stepChans;
            }

            return total;
        }

        /// <summary>
        /// Builds a new data object from the five lane columns of every row, using the same row
        /// blocks as GetVoltChanName. On the first unparsable cell it reports the row and lane and
        /// returns -1, and the partly filled object is never sent. After a full pass,
        /// DeriveCalDelays runs and the data is applied only when setCal is true.
        /// </summary>
        private int ReadGridData(ref DPhyInstEEPROMData data, bool setCal)
        {
            data = new DPhyInstEEPROMData(m_inst.m_isRevB);
            int ival = 0;

            int drvChans = 15;
            for (int line = this.SettingsCount(), r = 0; r < line; r++)
            {
                for (int lane = 0; lane < 5; lane++)
                {
                    // Lane columns start at grid column 1 because column 0 holds the label.
                    if (!Util.ParseInt((string)VoltCalGrid.Rows[r].Cells[lane + 1].Value, 0, ref ival))
                    {
                        Status(string.Format("Error: can't parse {0} field for lane {1}", GetVoltChanName(r), lane));
                        return -1;
                    }

                    if (r < drvChans)
                    {
                        data.outVForDrvAmp[lane][r] = ival;
                    }
                    else if (r < drvChans + 4)
                    {
                        // Offset rows 15–18 map to drvOffCal indexes 0–3.
                        data.drvOffCal[lane][r - drvChans] = ival;
                    }
                    else if (r == drvChans + 4)
                    {
                        data.minDly[lane] = ival;
                    }
                    else if (r == drvChans + 5)
                    {
                        data.maxDly[lane] = ival;
                    }
                    else if (r >= drvChans + 6)
                    {
                        // Step rows 21–33 map to outVForStepAmp indexes 0–12. This block exists
                        // only when SettingsCount includes it.
                        data.outVForStepAmp[lane][r - drvChans - 6] = ival;
                    }
                }
            }
            data.DeriveCalDelays();

            if (setCal)
            {
                m_inst.SetCalData(data);
            }
            return 0;
        }

        /// <summary>
        /// Inverse of ReadGridData. The two methods must stay in step, or values written to EEPROM
        /// land in the wrong fields.
        /// </summary>
        private void FillGrid(DPhyInstEEPROMData data)
        {
            int drvChans = 15;
            for (int lines = this.SettingsCount(), r = 0; r < lines; r++)
            {
                for (int lane = 0; lane < 5; lane++)
                {
                    string s = "";
                    if (r < drvChans)
                    {
                        s = data.outVForDrvAmp[lane][r].ToString();
                    }
                    else if (r < drvChans + 4)
                    { 
                        // The literal 15 equals drvChans.
                        s = data.drvOffCal[lane][r - 15].ToString();
                    }
                    else if (r == drvChans + 4)
                    { 
                        s = data.minDly[lane].ToString();
                    }
                    else if (r == drvChans + 5)
                    { 
                        s = data.maxDly[lane].ToString();
                    }
                    else if (r >= drvChans + 6)
                    {
                        s = data.outVForStepAmp[lane][r - drvChans - 6].ToString();
                    }
                    VoltCalGrid.Rows[r].Cells[lane + 1].Value = s;
                }
            }
        }

        /// <summary>
        /// Parses the grid without applying it, asks for confirmation, then writes. Any negative
        /// return from WriteEEPROMData is reported as a verify failure. A new session starts only
        /// after a successful write.
        /// </summary>
        private void WriteEEPROMButton_Click(object sender, System.EventArgs e)
        {
            Status("");
            if (G.m_inst.IsOffline())
            {
                this.Status("No instrument connected.");
                return;
            }
            DPhyInstEEPROMData data = null;
            
            if (this.ReadGridData(ref data, false) < 0)
            {
                return;
            }

            if (!MsgBox.YesNo("Overwrite EEPROM with new values?", "Warning", 1))
            {
                return;
            }

            Application.DoEvents();
            if (m_inst.WriteEEPROMData(data, true) < 0)
            {
                Status(string.Format("Error: EEPROM verify failed."));
                return;
            }
            Status(string.Format("EEPROM programmed successfully."));
            m_inst.NewSession();
        }
        
        private void ReadEEPROMIntoGrid()
        {
            DPhyInstEEPROMData data = new DPhyInstEEPROMData(m_inst.m_isRevB);
            int err = m_inst.ReadEEPROMData(data);
            if (err < 0)
            {
                // On an invalid-value error, the grid is still filled with whatever the data
                // object holds so the user can see and correct it. Other errors leave the grid
                // unchanged.
                if (err == ERR.DPHYPG_ERR_INVALID_VAL)
                {
                    FillGrid(data);
                    Status(string.Format("Invalid EEPROM value.", err));
                }
                else
                {
                    this.Status(string.Format("Error {0} reading EEPROM", err));
                }
            }
            else
            {
                FillGrid(data);
                Status(string.Format("EEPROM read successfully."));
            }
        }

        private void ReadEEPROMButton_Click(object sender, System.EventArgs e) 
        {
            Status("");

            if (G.m_inst.IsOffline())
            {
                this.Status("No instrument connected.");
                return;
            }

            if (!MsgBox.YesNo("Overwrite grid with values from EEPROM?", "Warning", 1))
            {
                return;
            }

            ReadEEPROMIntoGrid();
        }

        /// <summary>
        /// The wait label shows one flag, checked in the order BTA ack, BTA resp, external event,
        /// host. The second label lists every seen and timeout flag joined by ", " with the
        /// trailing separator removed. For example, SAW_BTA_ACK plus TIMEOUT_EXT_EVT gives "Status:
        /// Saw BTA Ack, Ext Evt Timeout".
        /// </summary>
        private void UpdateStatus()
        {
            int status = m_inst.GetWaitStatus();

            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.WAIT_BTA_ACK))
            {
                this.BTALabel.Text = "Wait Status: waiting for BTA Ack";
            }
            else if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.WAIT_BTA_RESP))
            {
                this.BTALabel.Text = "Wait Status: waiting for BTA Resp";
            }
            else if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.WAIT_EXT_EVT))
            {
                this.BTALabel.Text = "Wait Status: waiting for external event";
            }
            else if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.WAIT_HOST_EVT))
            {
                this.BTALabel.Text = "Wait Status: waiting for host";
            }
            else
            {
                this.BTALabel.Text = "Wait Status: none";
            }

            string str = "Status: ";
            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.SAW_BTA_ACK))
            {
                str += "Saw BTA Ack, ";
            }

            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.SAW_BTA_RESP))
            {
                str += "Saw BTA Resp, ";
            }

            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.SAW_EXT_EVT))
            {
                str += "Saw Ext Evt, ";
            }

            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.SAW_HOST_EVT))
            {
                str += "Saw Host Evt, ";
            }

            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.TIMEOUT_BTA_ACK))
            {
                str += "BTA Ack Timeout, ";
            }

            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.TIMEOUT_BTA_RESP))
            {
                str += "BTA Resp Timeout, ";
            }

            if (ExtensionMethods.IsFlagSet(status, (long)WaitFlag.TIMEOUT_EXT_EVT))
            {
                str += "Ext Evt Timeout, ";
            }

            // With no flags set, the label reads just "Status: ".
            if (str != "Status: ")
            {
                str = str.Substring(0, str.Length - 2);
            }
            OtherStatusLabel.Text = str;

            ContLabel.Text = "Cont: " + m_inst.GetCtnString();

            double[] freqList;
            uint[] freqStatus;
            m_inst.MeasClkFreqs(out freqList, out freqStatus);

            bool forced = this.HostPatternCheck.Checked;
            int hsRepl = 0;
            // A forced HS pattern uses the dialog's replication, and otherwise the instrument's.
            // This choice feeds the HS rate shown below.
            if (forced && m_settings.isHS)
            {
                hsRepl = m_settings.repl;
            }
            else
            {
                hsRepl = m_inst.m_hsRepl;
            }

            HSPLLLockedLabel.Text = "HSClkPLL: " + ((m_inst.HSClkLocked()) ? "Locked" : "Unlocked");
            double hsRef = freqList[1];
            // The serial rate is 16 × the reference at index 1, and the HS rate is that divided by
            // the replication. For example, a reference of 50 gives 800, and repl 8 then gives
            // 100.
            double ser = 16.0 * hsRef;
            double hs = ser / (double)hsRepl;
            double ddsClk = freqList[2];
            double hsClkRef = freqList[7];
            HSClkFreqLabel.Text = "HS Rate: " + string.Format("{0:F0} Mbps", hs);
            SerBitRateLabel.Text = "Ser Rate: " + string.Format("{0:F0} Mbps", ser);
            DDSClkLabel.Text = "DDSClk: " + string.Format("{0:F0} MHz", ddsClk);
            HSClkRefLabel.Text = "HSClkRef: " + string.Format("{0:F0} MHz", hsClkRef);

            // The labels above are updated even when offline, and then this message replaces the
            // status text.
            if (m_inst.IsOffline())
            {
                this.Status("No instrument connected.");
                return;
            }
        }

        /// <summary>
        /// The timer stops first so a slow ChangeBitRate cannot stack ticks. The replication is
        /// read back because the instrument sets it for the new rate, and SetReplCombo may then
        /// trigger a pattern update. On success without Single Test, the rate grows by hsIncr and
        /// the timer is re-armed, giving 100, 110, 120 Mbps and so on for a 100/10 setup until a
        /// step fails or the user aborts.
        /// </summary>
        private void CalTimerTick(object o, EventArgs e)
        {
            m_calTimer.Stop();

            int err = m_inst.ChangeBitRate(m_settings.hsBitRate);
            this.UpdateStatus();
            m_settings.repl = m_inst.m_hsRepl;
            SetReplCombo(m_settings.repl);

            if (err < 0)
            {
                this.statusLabel.Text = string.Format("Cal test at {0:f2} Mbps failed", m_settings.hsBitRate * 1e-6);
            }
            else
            {
                this.statusLabel.Text = string.Format("Cal test at {0:f2} Mbps succeeded", m_settings.hsBitRate * 1e-6);
                if (!SingleShotCheckBox.Checked)
                {
                    m_settings.hsBitRate += m_settings.hsIncr;
                    m_calTimer.Start();
                    return;
                }
            }

            m_calTest = false;
            this.CalTestButton.Text = "Cal Test";
        }

        /// <summary>
        /// Acts as a toggle. A second click stops the timer, and otherwise both text boxes are
        /// parsed as Mbps before the timer starts.
        /// </summary>
        private void CalTestButton_Click(object sender, EventArgs e)
        {
            if (G.m_inst.IsOffline())
            {
                this.Status("No instrument connected.");
                return ;
            }

            if (m_calTest == true)
            {
                m_calTest = false;
                this.CalTestButton.Text = "Cal Test";
                m_calTimer.Stop();
                return;
            }

            if (!Util.ParseDouble(this.StartFreqTextBox.Text, ref m_settings.hsBitRate))
            {
                this.Status("Error {0} parsing starting frequency");
                return;
            }

            if (!Util.ParseDouble(this.IncrTextBox.Text, ref m_settings.hsIncr))
            {
                this.Status("Error {0} parsing frequency increment");
                return;
            }
            // Converts to bps. For example, 100 becomes 1e8, which is the unit ChangeBitRate
            // receives.
            m_settings.hsBitRate *= 1e6;
            m_settings.hsIncr *= 1e6;

            m_calTest = true;
            CalTestButton.Text = "Abort";
            // The first rate is applied one second after the click.
            m_calTimer.Interval = 1000;
            m_calTimer.Start();
        }

        private void ResetStatusButton_Click(object sender, System.EventArgs e) 
        {
            // Clears the status only on the instrument. The labels refresh on the next Update
            // Status click.
            m_inst.ResetAllStatus();
        }

        private void UpdateStatusButton_Click(object sender, System.EventArgs e) 
        {
            UpdateStatus();
        }

        /// <summary>
        /// Fills the grid with the default values the data class gives for this revision. Nothing
        /// reaches the instrument until Write EEPROM or closing the dialog.
        /// </summary>
        private void DefaultButton_Click(object sender, EventArgs e) 
        {
            DPhyInstEEPROMData data = new DPhyInstEEPROMData(m_inst.m_isRevB);
            FillGrid(data);
        }

        /// <summary>
        /// A second click during a run only raises the abort flag. The finally block resets the
        /// flag and button text on every exit, including error returns. On success the grid shows
        /// the new values, but the EEPROM is not written.
        /// </summary>
        private void CalVoltButton_Click(object sender, EventArgs e) 
        {
            if (G.m_inst.IsOffline())
            {
                this.Status("No instrument connected.");
                return;
            }

            DPhyInstEEPROMData data = new DPhyInstEEPROMData(m_inst.m_isRevB);

            if (m_calibrating)
            {
                m_inst.m_abort = true;
                BelriTia.Util.Sleep(1);
                return;
            }

            try
            {            
                m_calibrating = true;
                this.CalVoltButton.Text = "Abort Cal";

                this.Status("Calibrating voltages...");

                int err = this.m_inst.CalVoltage(ref data);
                if (err < 0)
                {
                    if (err == ERR.DPHYPG_ERR_SEQ_ABORTED)
                    {
                        this.Status("Calibration aborted.");
                    }
                    else
                    {
                        this.Status(ERR.ErrID(err)+ "during calibration");
                    }
                    return;
                }
                FillGrid(data);
                Status("Done.");
            }
            finally
            {
                m_calibrating = false;
                this.CalVoltButton.Text = "Cal Voltages";
            }
        }

        /// <summary>
        /// Same abort pattern as Cal Voltages. Progress goes through StatusNoWait, and on success
        /// the returned note becomes the status. The flag and button are reset only after
        /// CheckVoltageCal returns.
        /// </summary>
        private void CheckCalButton_Click(object sender, EventArgs e)
        {
            if (G.m_inst.IsOffline())
            {
                this.Status("No instrument connected.");
                return;
            }

            if (m_calibrating)
            {
                m_inst.m_abort = true;
                BelriTia.Util.Sleep(1);
                return;
            }
            m_calibrating = true;
            this.CheckCalButton.Text = "Abort Cal";
            
            string note = "";
            double[] volt = null, delay = null;
            int err = m_inst.CheckVoltageCal(this.StatusNoWait, ref volt, ref delay, ref note);
            if (err == ERR.DPHYPG_ERR_SEQ_ABORTED)
            {
                this.Status("Check calibration aborted.");
            }
            else if (err < 0)
            {
                this.Status("Error " + err.ToString() + " checking voltage calibration.");
            }
            else
            {
                this.Status(note);
            }

            CheckCalButton.Text = "Check Cal";
            m_calibrating = false;
        }

        /// <summary>
        /// These three buttons write delay settings straight to the instrument without touching the
        /// grid. Here 0 is the low end and 0x3ff (1023) the high end.
        /// </summary>
        private void AllDlyMinButton_Click(object sender, EventArgs e) 
        {
            for (int lane = 0; lane < 5; lane++)
            {
                m_inst.WriteLaneDelaySetting(lane, 0);
            }
            Status("All lane delays set to 0");
        }

        private void AllButL0DlyMaxButton_Click(object sender, EventArgs e) 
        {
            // Lane 0 stays at minimum delay while lanes 1–4 go to maximum.
            m_inst.WriteLaneDelaySetting(0, 0);
            for (int lane = 1; lane < 5; lane++)
            {
                m_inst.WriteLaneDelaySetting(lane, 0x3ff);
            }
            Status("All lane delays set to 0x3ff except for lane 0, which is set to 0.");
        }

        private void AllDlyMaxButton_Click(object sender, EventArgs e) 
        {
            for (int lane = 0; lane < 5; lane++)
            {
                m_inst.WriteLaneDelaySetting(lane, 0x3ff);
            }
            Status("All lane delays set to 0x3ff");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers for the buttons, ReplCombo, radio buttons,
        /// HostPatternCheck, Load and FormClosing. The grid has six columns, the label plus lanes
        /// 0–4, which matches the lane + 1 indexing. The ReplCombo items are the values
        /// SetReplCombo matches against.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.SerBitRateLabel = new System.Windows.Forms.Label();
            this.HSPLLLockedLabel = new System.Windows.Forms.Label();
            this.OtherStatusLabel = new System.Windows.Forms.Label();
            this.HSClkRefLabel = new System.Windows.Forms.Label();
            this.DDSClkLabel = new System.Windows.Forms.Label();
            this.HSBitRateLabel = new System.Windows.Forms.Label();
            this.HSClkFreqLabel = new System.Windows.Forms.Label();
            this.HSClkPLLLabel = new System.Windows.Forms.Label();
            this.UpdateStatusButton = new System.Windows.Forms.Button();
            this.ResetStatusButton = new System.Windows.Forms.Button();
            this.ContLabel = new System.Windows.Forms.Label();
            this.BTALabel = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.LaneStateTextBox = new BelriTia.MyTextBox();
            this.ReplCombo = new System.Windows.Forms.ComboBox();
            this.HSRadioButton = new System.Windows.Forms.RadioButton();
            this.IncrTextBox = new BelriTia.MyTextBox();
            this.LPRadioButton = new System.Windows.Forms.RadioButton();
            this.label18 = new System.Windows.Forms.Label();
            this.SingleShotCheckBox = new System.Windows.Forms.CheckBox();
            this.ShowOutputCheckBox = new System.Windows.Forms.CheckBox();
            this.StartFreqTextBox = new BelriTia.MyTextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.CalTestButton = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.HostPatternCheck = new System.Windows.Forms.CheckBox();
            this.DataTextBox = new BelriTia.MyTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.AllDlyMaxButton = new System.Windows.Forms.Button();
            this.AllButL0DlyMaxButton = new System.Windows.Forms.Button();
            this.AllDlyMinButton = new System.Windows.Forms.Button();
            this.CheckCalButton = new System.Windows.Forms.Button();
            this.CalVoltButton = new System.Windows.Forms.Button();
            this.DefaultButton = new System.Windows.Forms.Button();
            this.VoltCalGrid = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.WriteEEPROMButton = new System.Windows.Forms.Button();
            this.ReadEEPROMButton = new System.Windows.Forms.Button();
            this.mainStatus = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VoltCalGrid)).BeginInit();
            this.mainStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Location = new System.Drawing.Point(9, 8);
            this.panel1.Margin = new System.Windows.Forms.Padding(2);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(727, 650);
            this.panel1.TabIndex = 0;
            // 
            // panel4
            // 
            this.panel4.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel4.Controls.Add(this.SerBitRateLabel);
            this.panel4.Controls.Add(this.HSPLLLockedLabel);
            this.panel4.Controls.Add(this.OtherStatusLabel);
            this.panel4.Controls.Add(this.HSClkRefLabel);
            this.panel4.Controls.Add(this.DDSClkLabel);
            this.panel4.Controls.Add(this.HSBitRateLabel);
            this.panel4.Controls.Add(this.HSClkFreqLabel);
            this.panel4.Controls.Add(this.HSClkPLLLabel);
            this.panel4.Controls.Add(this.UpdateStatusButton);
            this.panel4.Controls.Add(this.ResetStatusButton);
            this.panel4.Controls.Add(this.ContLabel);
            this.panel4.Controls.Add(this.BTALabel);
            this.panel4.Location = new System.Drawing.Point(7, 550);
            this.panel4.Margin = new System.Windows.Forms.Padding(2);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(703, 91);
            this.panel4.TabIndex = 83;
            // 
            // SerBitRateLabel
            // 
            this.SerBitRateLabel.AutoSize = true;
            this.SerBitRateLabel.Location = new System.Drawing.Point(295, 53);
            this.SerBitRateLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.SerBitRateLabel.Name = "SerBitRateLabel";
            this.SerBitRateLabel.Size = new System.Drawing.Size(58, 13);
            this.SerBitRateLabel.TabIndex = 6;
            this.SerBitRateLabel.Text = "SerBitRate";
            // 
            // HSPLLLockedLabel
            // 
            this.HSPLLLockedLabel.AutoSize = true;
            this.HSPLLLockedLabel.Location = new System.Drawing.Point(296, 70);
            this.HSPLLLockedLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.HSPLLLockedLabel.Name = "HSPLLLockedLabel";
            this.HSPLLLockedLabel.Size = new System.Drawing.Size(77, 13);
            this.HSPLLLockedLabel.TabIndex = 7;
            this.HSPLLLockedLabel.Text = "HSPLLLocked";
            // 
            // OtherStatusLabel
            // 
            this.OtherStatusLabel.AutoSize = true;
            this.OtherStatusLabel.Location = new System.Drawing.Point(14, 43);
            this.OtherStatusLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.OtherStatusLabel.Name = "OtherStatusLabel";
            this.OtherStatusLabel.Size = new System.Drawing.Size(66, 13);
            this.OtherStatusLabel.TabIndex = 2;
            this.OtherStatusLabel.Text = "Other Status";
            // 
            // HSClkRefLabel
            // 
            this.HSClkRefLabel.AutoSize = true;
            this.HSClkRefLabel.Location = new System.Drawing.Point(295, 22);
            this.HSClkRefLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.HSClkRefLabel.Name = "HSClkRefLabel";
            this.HSClkRefLabel.Size = new System.Drawing.Size(57, 13);
            this.HSClkRefLabel.TabIndex = 4;
            this.HSClkRefLabel.Text = "HSClk Ref";
            // 
            // DDSClkLabel
            // 
            this.DDSClkLabel.AutoSize = true;
            this.DDSClkLabel.Location = new System.Drawing.Point(295, 5);
            this.DDSClkLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.DDSClkLabel.Name = "DDSClkLabel";
            this.DDSClkLabel.Size = new System.Drawing.Size(45, 13);
            this.DDSClkLabel.TabIndex = 3;
            this.DDSClkLabel.Text = "DDSClk";
            // 
            // HSBitRateLabel
            // 
            this.HSBitRateLabel.AutoSize = true;
            this.HSBitRateLabel.Location = new System.Drawing.Point(343, 106);
            this.HSBitRateLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.HSBitRateLabel.Name = "HSBitRateLabel";
            this.HSBitRateLabel.Size = new System.Drawing.Size(57, 13);
            this.HSBitRateLabel.TabIndex = 100;
            this.HSBitRateLabel.Text = "HSBitRate";
            // 
            // HSClkFreqLabel
            // 
            this.HSClkFreqLabel.AutoSize = true;
            this.HSClkFreqLabel.Location = new System.Drawing.Point(295, 38);
            this.HSClkFreqLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.HSClkFreqLabel.Name = "HSClkFreqLabel";
            this.HSClkFreqLabel.Size = new System.Drawing.Size(58, 13);
            this.HSClkFreqLabel.TabIndex = 5;
            this.HSClkFreqLabel.Text = "HSClkFreq";
            // 
            // HSClkPLLLabel
            // 
            this.HSClkPLLLabel.AutoSize = true;
            this.HSClkPLLLabel.Location = new System.Drawing.Point(207, 107);
            this.HSClkPLLLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.HSClkPLLLabel.Name = "HSClkPLLLabel";
            this.HSClkPLLLabel.Size = new System.Drawing.Size(56, 13);
            this.HSClkPLLLabel.TabIndex = 97;
            this.HSClkPLLLabel.Text = "HSClkPLL";
            // 
            // UpdateStatusButton
            // 
            this.UpdateStatusButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.UpdateStatusButton.Location = new System.Drawing.Point(515, 11);
            this.UpdateStatusButton.Margin = new System.Windows.Forms.Padding(2);
            this.UpdateStatusButton.Name = "UpdateStatusButton";
            this.UpdateStatusButton.Size = new System.Drawing.Size(50, 34);
            this.UpdateStatusButton.TabIndex = 9;
            this.UpdateStatusButton.Text = "Update Status";
            this.UpdateStatusButton.UseVisualStyleBackColor = true;
            this.UpdateStatusButton.Click += new System.EventHandler(this.UpdateStatusButton_Click);
            // 
            // ResetStatusButton
            // 
            this.ResetStatusButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.ResetStatusButton.Location = new System.Drawing.Point(461, 11);
            this.ResetStatusButton.Margin = new System.Windows.Forms.Padding(2);
            this.ResetStatusButton.Name = "ResetStatusButton";
            this.ResetStatusButton.Size = new System.Drawing.Size(50, 34);
            this.ResetStatusButton.TabIndex = 8;
            this.ResetStatusButton.Text = "Reset Status";
            this.ResetStatusButton.UseVisualStyleBackColor = true;
            this.ResetStatusButton.Click += new System.EventHandler(this.ResetStatusButton_Click);
            // 
            // ContLabel
            // 
            this.ContLabel.AutoSize = true;
            this.ContLabel.Location = new System.Drawing.Point(14, 27);
            this.ContLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.ContLabel.Name = "ContLabel";
            this.ContLabel.Size = new System.Drawing.Size(62, 13);
            this.ContLabel.TabIndex = 1;
            this.ContLabel.Text = "Cont Status";
            // 
            // BTALabel
            // 
            this.BTALabel.AutoSize = true;
            this.BTALabel.Location = new System.Drawing.Point(14, 11);
            this.BTALabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.BTALabel.Name = "BTALabel";
            this.BTALabel.Size = new System.Drawing.Size(61, 13);
            this.BTALabel.TabIndex = 0;
            this.BTALabel.Text = "BTA Status";
            // 
            // panel3
            // 
            this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.LaneStateTextBox);
            this.panel3.Controls.Add(this.ReplCombo);
            this.panel3.Controls.Add(this.HSRadioButton);
            this.panel3.Controls.Add(this.IncrTextBox);
            this.panel3.Controls.Add(this.LPRadioButton);
            this.panel3.Controls.Add(this.label18);
            this.panel3.Controls.Add(this.SingleShotCheckBox);
            this.panel3.Controls.Add(this.ShowOutputCheckBox);
            this.panel3.Controls.Add(this.StartFreqTextBox);
            this.panel3.Controls.Add(this.label10);
            this.panel3.Controls.Add(this.CalTestButton);
            this.panel3.Controls.Add(this.label8);
            this.panel3.Controls.Add(this.HostPatternCheck);
            this.panel3.Controls.Add(this.DataTextBox);
            this.panel3.Controls.Add(this.label3);
            this.panel3.Location = new System.Drawing.Point(9, 7);
            this.panel3.Margin = new System.Windows.Forms.Padding(2);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(701, 73);
            this.panel3.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(260, 15);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 91;
            this.label1.Text = "LaneState";
            // 
            // LaneStateTextBox
            // 
            this.LaneStateTextBox.Location = new System.Drawing.Point(263, 31);
            this.LaneStateTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.LaneStateTextBox.Name = "LaneStateTextBox";
            this.LaneStateTextBox.Size = new System.Drawing.Size(54, 20);
            this.LaneStateTextBox.TabIndex = 4;
            // 
            // ReplCombo
            // 
            this.ReplCombo.FormattingEnabled = true;
            this.ReplCombo.Items.AddRange(new object[] {
            "1",
            "2",
            "4",
            "8",
            "16",
            "24",
            "48",
            "96"});
            this.ReplCombo.Location = new System.Drawing.Point(207, 31);
            this.ReplCombo.Name = "ReplCombo";
            this.ReplCombo.Size = new System.Drawing.Size(54, 21);
            this.ReplCombo.TabIndex = 3;
            this.ReplCombo.SelectedIndexChanged += new System.EventHandler(this.ReplCombo_SelectedIndexChanged);
            // 
            // HSRadioButton
            // 
            this.HSRadioButton.AutoSize = true;
            this.HSRadioButton.Location = new System.Drawing.Point(325, 38);
            this.HSRadioButton.Name = "HSRadioButton";
            this.HSRadioButton.Size = new System.Drawing.Size(69, 17);
            this.HSRadioButton.TabIndex = 5;
            this.HSRadioButton.TabStop = true;
            this.HSRadioButton.Text = "HS Bytes";
            this.HSRadioButton.UseVisualStyleBackColor = true;
            this.HSRadioButton.CheckedChanged += new System.EventHandler(this.HSRadioButton_CheckedChanged);
            // 
            // IncrTextBox
            // 
            this.IncrTextBox.Location = new System.Drawing.Point(469, 30);
            this.IncrTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.IncrTextBox.Name = "IncrTextBox";
            this.IncrTextBox.Size = new System.Drawing.Size(44, 20);
            this.IncrTextBox.TabIndex = 7;
            this.IncrTextBox.Text = "100.0";
            // 
            // LPRadioButton
            // 
            this.LPRadioButton.AutoSize = true;
            this.LPRadioButton.Location = new System.Drawing.Point(325, 19);
            this.LPRadioButton.Name = "LPRadioButton";
            this.LPRadioButton.Size = new System.Drawing.Size(66, 17);
            this.LPRadioButton.TabIndex = 84;
            this.LPRadioButton.TabStop = true;
            this.LPRadioButton.Text = "LP Syms";
            this.LPRadioButton.UseVisualStyleBackColor = true;
            this.LPRadioButton.CheckedChanged += new System.EventHandler(this.LPRadioButton_CheckedChanged);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(475, 14);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(28, 13);
            this.label18.TabIndex = 88;
            this.label18.Text = "Incr ";
            // 
            // SingleShotCheckBox
            // 
            this.SingleShotCheckBox.AutoSize = true;
            this.SingleShotCheckBox.Location = new System.Drawing.Point(526, 6);
            this.SingleShotCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.SingleShotCheckBox.Name = "SingleShotCheckBox";
            this.SingleShotCheckBox.Size = new System.Drawing.Size(79, 17);
            this.SingleShotCheckBox.TabIndex = 7;
            this.SingleShotCheckBox.Text = "Single Test";
            this.SingleShotCheckBox.UseVisualStyleBackColor = true;
            // 
            // ShowOutputCheckBox
            // 
            this.ShowOutputCheckBox.Location = new System.Drawing.Point(10, 32);
            this.ShowOutputCheckBox.Margin = new System.Windows.Forms.Padding(2);
            this.ShowOutputCheckBox.Name = "ShowOutputCheckBox";
            this.ShowOutputCheckBox.Size = new System.Drawing.Size(77, 32);
            this.ShowOutputCheckBox.TabIndex = 1;
            this.ShowOutputCheckBox.Text = "Show After Close";
            this.ShowOutputCheckBox.UseVisualStyleBackColor = true;
            // 
            // StartFreqTextBox
            // 
            this.StartFreqTextBox.Location = new System.Drawing.Point(407, 30);
            this.StartFreqTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.StartFreqTextBox.Name = "StartFreqTextBox";
            this.StartFreqTextBox.Size = new System.Drawing.Size(44, 20);
            this.StartFreqTextBox.TabIndex = 6;
            this.StartFreqTextBox.Text = "100.0";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(399, 15);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(64, 13);
            this.label10.TabIndex = 84;
            this.label10.Text = "Start (Mbps)";
            // 
            // CalTestButton
            // 
            this.CalTestButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.CalTestButton.Location = new System.Drawing.Point(528, 30);
            this.CalTestButton.Margin = new System.Windows.Forms.Padding(2);
            this.CalTestButton.Name = "CalTestButton";
            this.CalTestButton.Size = new System.Drawing.Size(75, 29);
            this.CalTestButton.TabIndex = 8;
            this.CalTestButton.Text = "Cal Test";
            this.CalTestButton.UseVisualStyleBackColor = true;
            this.CalTestButton.Click += new System.EventHandler(this.CalTestButton_Click);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(214, 15);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 13);
            this.label8.TabIndex = 80;
            this.label8.Text = "Repl";
            // 
            // HostPatternCheck
            // 
            this.HostPatternCheck.AutoSize = true;
            this.HostPatternCheck.Location = new System.Drawing.Point(10, 12);
            this.HostPatternCheck.Margin = new System.Windows.Forms.Padding(2);
            this.HostPatternCheck.Name = "HostPatternCheck";
            this.HostPatternCheck.Size = new System.Drawing.Size(72, 17);
            this.HostPatternCheck.TabIndex = 0;
            this.HostPatternCheck.Text = "Force Pat";
            this.HostPatternCheck.UseVisualStyleBackColor = true;
            this.HostPatternCheck.CheckedChanged += new System.EventHandler(this.HostPatternCheck_CheckedChanged);
            // 
            // DataTextBox
            // 
            this.DataTextBox.Location = new System.Drawing.Point(92, 31);
            this.DataTextBox.Margin = new System.Windows.Forms.Padding(2);
            this.DataTextBox.Name = "DataTextBox";
            this.DataTextBox.Size = new System.Drawing.Size(114, 20);
            this.DataTextBox.TabIndex = 2;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(97, 15);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 13);
            this.label3.TabIndex = 49;
            this.label3.Text = "HS Bytes / LP States";
            // 
            // panel2
            // 
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.AllDlyMaxButton);
            this.panel2.Controls.Add(this.AllButL0DlyMaxButton);
            this.panel2.Controls.Add(this.AllDlyMinButton);
            this.panel2.Controls.Add(this.CheckCalButton);
            this.panel2.Controls.Add(this.CalVoltButton);
            this.panel2.Controls.Add(this.DefaultButton);
            this.panel2.Controls.Add(this.VoltCalGrid);
            this.panel2.Controls.Add(this.WriteEEPROMButton);
            this.panel2.Controls.Add(this.ReadEEPROMButton);
            this.panel2.Location = new System.Drawing.Point(7, 91);
            this.panel2.Margin = new System.Windows.Forms.Padding(2);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(703, 451);
            this.panel2.TabIndex = 1;
            // 
            // AllDlyMaxButton
            // 
            this.AllDlyMaxButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.AllDlyMaxButton.Location = new System.Drawing.Point(621, 393);
            this.AllDlyMaxButton.Margin = new System.Windows.Forms.Padding(2);
            this.AllDlyMaxButton.Name = "AllDlyMaxButton";
            this.AllDlyMaxButton.Size = new System.Drawing.Size(66, 34);
            this.AllDlyMaxButton.TabIndex = 8;
            this.AllDlyMaxButton.Text = "All Dly Max";
            this.AllDlyMaxButton.UseVisualStyleBackColor = true;
            this.AllDlyMaxButton.Click += new System.EventHandler(this.AllDlyMaxButton_Click);
            // 
            // AllButL0DlyMaxButton
            // 
            this.AllButL0DlyMaxButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.AllButL0DlyMaxButton.Location = new System.Drawing.Point(621, 355);
            this.AllButL0DlyMaxButton.Margin = new System.Windows.Forms.Padding(2);
            this.AllButL0DlyMaxButton.Name = "AllButL0DlyMaxButton";
            this.AllButL0DlyMaxButton.Size = new System.Drawing.Size(66, 34);
            this.AllButL0DlyMaxButton.TabIndex = 7;
            this.AllButL0DlyMaxButton.Text = "All But L0 Dly Max";
            this.AllButL0DlyMaxButton.UseVisualStyleBackColor = true;
            this.AllButL0DlyMaxButton.Click += new System.EventHandler(this.AllButL0DlyMaxButton_Click);
            // 
            // AllDlyMinButton
            // 
            this.AllDlyMinButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.AllDlyMinButton.Location = new System.Drawing.Point(621, 317);
            this.AllDlyMinButton.Margin = new System.Windows.Forms.Padding(2);
            this.AllDlyMinButton.Name = "AllDlyMinButton";
            this.AllDlyMinButton.Size = new System.Drawing.Size(66, 34);
            this.AllDlyMinButton.TabIndex = 6;
            this.AllDlyMinButton.Text = "All Dly Min";
            this.AllDlyMinButton.UseVisualStyleBackColor = true;
            this.AllDlyMinButton.Click += new System.EventHandler(this.AllDlyMinButton_Click);
            // 
            // CheckCalButton
            // 
            this.CheckCalButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.CheckCalButton.Location = new System.Drawing.Point(621, 213);
            this.CheckCalButton.Margin = new System.Windows.Forms.Padding(2);
            this.CheckCalButton.Name = "CheckCalButton";
            this.CheckCalButton.Size = new System.Drawing.Size(66, 34);
            this.CheckCalButton.TabIndex = 5;
            this.CheckCalButton.Text = "Check Cal";
            this.CheckCalButton.UseVisualStyleBackColor = true;
            this.CheckCalButton.Click += new System.EventHandler(this.CheckCalButton_Click);
            // 
            // CalVoltButton
            // 
            this.CalVoltButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.CalVoltButton.Location = new System.Drawing.Point(620, 175);
            this.CalVoltButton.Margin = new System.Windows.Forms.Padding(2);
            this.CalVoltButton.Name = "CalVoltButton";
            this.CalVoltButton.Size = new System.Drawing.Size(66, 34);
            this.CalVoltButton.TabIndex = 4;
            this.CalVoltButton.Text = "Cal Voltages";
            this.CalVoltButton.UseVisualStyleBackColor = true;
            this.CalVoltButton.Click += new System.EventHandler(this.CalVoltButton_Click);
            // 
            // DefaultButton
            // 
            this.DefaultButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.DefaultButton.Location = new System.Drawing.Point(620, 96);
            this.DefaultButton.Margin = new System.Windows.Forms.Padding(2);
            this.DefaultButton.Name = "DefaultButton";
            this.DefaultButton.Size = new System.Drawing.Size(66, 34);
            this.DefaultButton.TabIndex = 3;
            this.DefaultButton.Text = "Fill In Defaults";
            this.DefaultButton.UseVisualStyleBackColor = true;
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            // 
            // VoltCalGrid
            // 
            this.VoltCalGrid.AllowUserToAddRows = false;
            this.VoltCalGrid.AllowUserToDeleteRows = false;
            this.VoltCalGrid.AllowUserToResizeColumns = false;
            this.VoltCalGrid.AllowUserToResizeRows = false;
            this.VoltCalGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.VoltCalGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.VoltCalGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.VoltCalGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.Column1,
            this.Column2,
            this.Column3});
            this.VoltCalGrid.Location = new System.Drawing.Point(17, 5);
            this.VoltCalGrid.Margin = new System.Windows.Forms.Padding(2);
            this.VoltCalGrid.MultiSelect = false;
            this.VoltCalGrid.Name = "VoltCalGrid";
            this.VoltCalGrid.RowHeadersVisible = false;
            this.VoltCalGrid.RowTemplate.Height = 24;
            this.VoltCalGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.VoltCalGrid.Size = new System.Drawing.Size(588, 439);
            this.VoltCalGrid.TabIndex = 0;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn1.FillWeight = 300F;
            this.dataGridViewTextBoxColumn1.HeaderText = "Field";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 170;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.HeaderText = "Lane 0";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.HeaderText = "Lane 1";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // 
            // Column1
            // 
            this.Column1.HeaderText = "Lane 2";
            this.Column1.Name = "Column1";
            // 
            // Column2
            // 
            this.Column2.HeaderText = "Lane 3";
            this.Column2.Name = "Column2";
            // 
            // Column3
            // 
            this.Column3.HeaderText = "Lane 4";
            this.Column3.Name = "Column3";
            // 
            // WriteEEPROMButton
            // 
            this.WriteEEPROMButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.WriteEEPROMButton.Location = new System.Drawing.Point(620, 20);
            this.WriteEEPROMButton.Margin = new System.Windows.Forms.Padding(2);
            this.WriteEEPROMButton.Name = "WriteEEPROMButton";
            this.WriteEEPROMButton.Size = new System.Drawing.Size(66, 34);
            this.WriteEEPROMButton.TabIndex = 1;
            this.WriteEEPROMButton.Text = "Write   EEPROM";
            this.WriteEEPROMButton.UseVisualStyleBackColor = true;
            this.WriteEEPROMButton.Click += new System.EventHandler(this.WriteEEPROMButton_Click);
            // 
            // ReadEEPROMButton
            // 
            this.ReadEEPROMButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.2F);
            this.ReadEEPROMButton.Location = new System.Drawing.Point(619, 58);
            this.ReadEEPROMButton.Margin = new System.Windows.Forms.Padding(2);
            this.ReadEEPROMButton.Name = "ReadEEPROMButton";
            this.ReadEEPROMButton.Size = new System.Drawing.Size(66, 34);
            this.ReadEEPROMButton.TabIndex = 2;
            this.ReadEEPROMButton.Text = "Read   EEPROM";
            this.ReadEEPROMButton.UseVisualStyleBackColor = true;
            this.ReadEEPROMButton.Click += new System.EventHandler(this.ReadEEPROMButton_Click);
            // 
            // mainStatus
            // 
            this.mainStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.mainStatus.Location = new System.Drawing.Point(0, 665);
            this.mainStatus.Name = "mainStatus";
            this.mainStatus.Padding = new System.Windows.Forms.Padding(1, 0, 10, 0);
            this.mainStatus.Size = new System.Drawing.Size(747, 22);
            this.mainStatus.TabIndex = 40;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(109, 17);
            this.statusLabel.Text = "toolStripStatusLabel1";
            // 
            // P331CalDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(747, 687);
            this.Controls.Add(this.mainStatus);
            this.Controls.Add(this.panel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "DPhyGenInstCalDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "P344 Control";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.P331CalDlg_FormClosing);
            this.Load += new System.EventHandler(this.P331CalDlg_Load);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.VoltCalGrid)).EndInit();
            this.mainStatus.ResumeLayout(false);
            this.mainStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Holds the dialog state shared across instances. Bit rates are in bps, so 100000000 is
        /// 100 Mbps and the increment is 10 Mbps.
        /// </summary>
        public class CalDlgSettings
        {
            public bool force;
            /// <summary>
            /// Parsed by Util.ParseIntRadixList as the HS byte or LP symbol list.
            /// </summary>
            public string dataSeq = "55h";
            public bool isHS = true;
            public int repl = 1;
            /// <summary>
            /// Displayed by InitControls as "07FFFh".
            /// </summary>
            public int laneState = 0x7fff;
            public double hsBitRate = 100000000;
            public double hsIncr = 10000000;
        }
    }
}
