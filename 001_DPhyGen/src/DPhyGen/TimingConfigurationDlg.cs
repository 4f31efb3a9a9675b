/*
 * Lets the user edit one video frame timing and the list of saved timings, working on copies so
 * the caller gets results only if it takes them back after OK. Each field edit runs ShowResult,
 * which calls ReadTiming to parse all fields into m_frameTiming, lets FrameTiming.UpdateTiming
 * derive the rates from the chosen base parameter, and shows the totals. m_loading stops this
 * while ShowTiming or ShowList fill the controls. m_edited records any change so Cancel can ask
 * before discarding, and OK closes only after a full parse that reports errors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Edits a copy of the video frame timing and of the list of defined timings. The caller
    /// takes m_frameTiming, m_definedFrameTimings and m_sortTimings back only if m_changed (OK).
    /// </summary>
    public class TimingConfigurationDlg : DlgBase
    {
        /// <summary>
        /// Set from the GUI options: Cancel after edits closes without asking.
        /// </summary>
        public static bool SuppressDiscardMsg = false;

        /// <summary>
        /// Set only by OK after a successful ReadTiming.
        /// </summary>
        public bool m_changed = false;
        /// <summary>
        /// Sort flag of the defined list; SaveToList and the list editor may change it.
        /// </summary>
        public bool m_sortTimings = true;
        public FrameTiming m_frameTiming;
        public List<FrameTiming> m_definedFrameTimings;

        /// <summary>
        /// standard 0 is DSI; any other value is handled as CSI.
        /// </summary>
        private bool m_isDSI;
        private int m_laneCnt;
        /// <summary>
        /// Passed unchanged, with m_laneCnt and m_isDSI, to UpdateTiming.
        /// </summary>
        private double m_bytesPerPix;
        /// <summary>
        /// Set by any field edit, list pick, save or list edit; makes Cancel ask before closing.
        /// </summary>
        private bool m_edited = false;

        // base parameter names, in FrameTiming.BASE_PARAM_* order, and the unit each is shown in
        private static readonly string[] BASE_NAMES = { "Line Time (us)", "Pixel Clock (MHz)", "Frame Rate (Hz)", "HS Bit Rate (Mbps)" };
        /// <summary>
        /// Factor from the shown unit to the stored value: a Line Time of 14.8 us is stored as
        /// 14.8e-6, an HS Bit Rate of 900 Mbps as 9e8.
        /// </summary>
        private static readonly double[] BASE_UNITS = { 1e-6, 1e6, 1, 1e6 };

        private TextBox HActiveTB, HSyncTB, HBackPorchTB, HFrontPorchTB;
        private TextBox VActiveTB, VSyncTB, VBackPorchTB, VFrontPorchTB;
        private ComboBox BaseParamCB;
        private TextBox BaseValueTB;
        private CheckBox BurstModeCheck, SyncPulsesCheck, LSLECheck, FrameIncrCheck, LineIncrCheck;
        private ComboBox DualIFModeCB;
        private Label ResultLabel;

        public TimingConfigurationDlg(int standard, FrameTiming frameTiming, List<FrameTiming> definedFrameTimings,
            int laneCnt, double bytesPerPix, bool masterSlave)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            m_isDSI = standard == 0;
            m_laneCnt = laneCnt;
            m_bytesPerPix = bytesPerPix;
            // Copies made with the FrameTiming copy constructor, so the dialog's edits go to its
            // own objects.
            m_frameTiming = new FrameTiming(frameTiming);
            m_definedFrameTimings = definedFrameTimings.ConvertAll(x => new FrameTiming(x));

            // The DSI and CSI flags are shown for their own standard only, as FrameTiming.IsEqual
            // compares them.
            BurstModeCheck.Visible = SyncPulsesCheck.Visible = m_isDSI;
            // The DSI and CSI check boxes share the same positions, so only one set may be visible
            // at a time.
            LSLECheck.Visible = FrameIncrCheck.Visible = LineIncrCheck.Visible = !m_isDSI;
            // Two interfaces exist only with a slave instrument.
            DualIFModeCB.Enabled = masterSlave;

            ShowList();
            ShowTiming();
            ColorMgr.UpdateColors(this);
        }

        private void ShowList()
        {
            ShowList(m_definedFrameTimings, x => x.name == m_frameTiming.name);
        }

        private void ShowTiming()
        {
            m_loading = true;
            FrameTiming t = m_frameTiming;
            NameTB.Text = t.name;
            HActiveTB.Text = t.HActivePix.ToString();
            HSyncTB.Text = t.HSyncPix.ToString();
            HBackPorchTB.Text = t.HBackPorchPix.ToString();
            HFrontPorchTB.Text = t.HFrontPorchPix.ToString();
            VActiveTB.Text = t.VActiveLines.ToString();
            VSyncTB.Text = t.VSyncLines.ToString();
            VBackPorchTB.Text = t.VBackPorchLines.ToString();
            VFrontPorchTB.Text = t.VFrontPorchLines.ToString();
            // A stored index out of range is clipped, e.g. 7 shows as HS Bit Rate (3).
            BaseParamCB.SelectedIndex = Util.ClipVal<int>(0, BASE_NAMES.Length - 1, t.baseParamInx);
            // The stored value is shown in its parameter's unit, e.g. a pixel clock of 148500000
            // shows as 148.5; G9 keeps nine significant digits for the round trip through the text
            // box.
            BaseValueTB.Text = (GetBaseValue(t, BaseParamCB.SelectedIndex) / BASE_UNITS[BaseParamCB.SelectedIndex]).ToString("G9");
            BurstModeCheck.Checked = t.burstMode;
            SyncPulsesCheck.Checked = t.useSyncPulses;
            LSLECheck.Checked = t.useLSLE;
            FrameIncrCheck.Checked = t.frameIncr;
            LineIncrCheck.Checked = t.lineIncr;
            DualIFModeCB.SelectedIndex = Util.ClipVal<int>(0, DualIFModeCB.Items.Count - 1, t.dualInterfaceMode);
            m_loading = false;
            // Runs after m_loading is cleared, so it reads back the fields just shown and the
            // derived rates appear at once.
            ShowResult();
        }

        private static double GetBaseValue(FrameTiming t, int baseParamInx)
        {
            switch (baseParamInx)
            {
                case FrameTiming.BASE_PARAM_LINE_TIME: return t.lineTime;
                case FrameTiming.BASE_PARAM_PIX_CLK: return t.pixClk;
                case FrameTiming.BASE_PARAM_FRAME_RATE: return t.frameRate;
                // Any index other than the first three reads HSBitRate, matching the clipping in
                // ShowTiming.
                default: return t.HSBitRate;
            }
        }

        private static void SetBaseValue(FrameTiming t, int baseParamInx, double val)
        {
            switch (baseParamInx)
            {
                case FrameTiming.BASE_PARAM_LINE_TIME: t.lineTime = val; break;
                case FrameTiming.BASE_PARAM_PIX_CLK: t.pixClk = val; break;
                case FrameTiming.BASE_PARAM_FRAME_RATE: t.frameRate = val; break;
                default: t.HSBitRate = val; break;
            }
        }

        private bool ParseField(TextBox tb, string name, bool report, ref int val)
        {
            // Text that is not an integer fails, and so does a negative number.
            if (Util.ParseInt(tb.Text, ref val) && val >= 0)
                return true;
            if (report)
                MsgBox.OK("Can't parse " + name + " as a non-negative integer (" + tb.Text + ")", "Timing Error");
            return false;
        }

        /// <summary>
        /// Reads the fields into m_frameTiming and derives the other rates from the base one.
        /// </summary>
        private bool ReadTiming(bool report)
        {
            FrameTiming t = m_frameTiming;
            double baseVal = 0;
            // Fields are read in screen order and stop at the first bad one, so at most one
            // message is shown; fields read before it may already be written to m_frameTiming.
            if (!ParseField(HActiveTB, "H Active", report, ref t.HActivePix) ||
                !ParseField(HSyncTB, "H Sync", report, ref t.HSyncPix) ||
                !ParseField(HBackPorchTB, "H Back Porch", report, ref t.HBackPorchPix) ||
                !ParseField(HFrontPorchTB, "H Front Porch", report, ref t.HFrontPorchPix) ||
                !ParseField(VActiveTB, "V Active", report, ref t.VActiveLines) ||
                !ParseField(VSyncTB, "V Sync", report, ref t.VSyncLines) ||
                !ParseField(VBackPorchTB, "V Back Porch", report, ref t.VBackPorchLines) ||
                !ParseField(VFrontPorchTB, "V Front Porch", report, ref t.VFrontPorchLines))
                return false;
            // The base value must be above 0, while the sync and porch counts may be 0.
            if (!Util.ParseDouble(BaseValueTB.Text, ref baseVal) || baseVal <= 0)
            {
                if (report)
                    MsgBox.OK("Can't parse " + BASE_NAMES[BaseParamCB.SelectedIndex] + " as a positive number (" + BaseValueTB.Text + ")", "Timing Error");
                return false;
            }
            if (t.HActivePix == 0 || t.VActiveLines == 0)
            {
                if (report)
                    MsgBox.OK("H Active and V Active must not be 0", "Timing Error");
                return false;
            }
            // Name, base parameter and flags are taken only once every number is valid.
            t.name = NameTB.Text.Trim();
            t.baseParamInx = BaseParamCB.SelectedIndex;
            // The shown value goes back to the stored unit, e.g. 74.25 as Pixel Clock becomes
            // 74250000, 60 as Frame Rate stays 60.
            SetBaseValue(t, t.baseParamInx, baseVal * BASE_UNITS[t.baseParamInx]);
            t.burstMode = BurstModeCheck.Checked;
            t.useSyncPulses = SyncPulsesCheck.Checked;
            t.useLSLE = LSLECheck.Checked;
            t.frameIncr = FrameIncrCheck.Checked;
            t.lineIncr = LineIncrCheck.Checked;
            t.dualInterfaceMode = DualIFModeCB.SelectedIndex;
            // Derives the totals and the other three rates from the base one; ShowResult and
            // BaseParamCB_SelectedIndexChanged read them from here.
            t.UpdateTiming(m_isDSI, m_bytesPerPix, m_laneCnt);
            return true;
        }

        private void ShowResult()
        {
            // Runs quietly on every change; an invalid field only changes the label.
            if (!ReadTiming(false))
            {
                ResultLabel.Text = "Invalid entry";
                return;
            }
            FrameTiming t = m_frameTiming;
            ResultLabel.Text = string.Format("Total {0} x {1}\nPixel Clock {2:F4} MHz\nFrame Rate {3:F3} Hz\nLine Time {4:F3} us\nHS Bit Rate {5:F3} Mbps",
                t.HTotalPix, t.VTotalLines, t.pixClk / 1e6, t.frameRate, t.lineTime * 1e6, t.HSBitRate / 1e6);
        }

        private void Field_Changed(object sender, EventArgs e)
        {
            // Ignores the change events raised while ShowTiming or
            // BaseParamCB_SelectedIndexChanged set the controls.
            if (m_loading) return;
            m_edited = true;
            ShowResult();
        }

        private void BaseParamCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_loading) return;
            // The value box takes the newly chosen parameter's value, which the last update of
            // the present timing derived.
            m_loading = true;
            BaseValueTB.Text = (GetBaseValue(m_frameTiming, BaseParamCB.SelectedIndex) / BASE_UNITS[BaseParamCB.SelectedIndex]).ToString("G9");
            m_loading = false;
            // Marks the dialog edited and recomputes with the new base parameter and its value.
            Field_Changed(sender, e);
        }

        private void DefinedCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index -1 (no entry chosen) is ignored.
            if (m_loading || DefinedCB.SelectedIndex < 0) return;
            // A copy, so edits leave the list entry alone until Save.
            m_frameTiming = new FrameTiming(m_definedFrameTimings[DefinedCB.SelectedIndex]);
            m_edited = true;
            ShowTiming();
        }

        /// <summary>
        /// Stores the present timing in the list under the name typed; an entry of the same name
        /// is replaced.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // ReadTiming(true) reports bad fields before anything is stored; a fresh copy is saved
            // so later edits of m_frameTiming don't reach the list entry.
            if (!ReadTiming(true) || !SaveToList(m_definedFrameTimings, new FrameTiming(m_frameTiming), x => x.name,
                "Frame Timing list", ref m_sortTimings, "timing", "Timing Error"))
                return;
            m_edited = true;
            ShowList();
        }

        private void TimingRenameCallback(FrameTiming timing, string name)
        {
            // The list editor renames the entry in place through this.
            timing.name = name;
        }

        private void EditListButton_Click(object sender, EventArgs e)
        {
            // When the list editor is cancelled, the list and the sort flag stay as they were.
            if (EditList(ref m_definedFrameTimings, ref m_sortTimings, TimingRenameCallback, null))
            {
                m_edited = true;
                ShowList();
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // A field that fails to parse keeps the dialog open after its message.
            if (!ReadTiming(true)) return;
            m_changed = true;
            Close();
        }

        protected override void cancelButton_Click(object sender, EventArgs e)
        {
            // Asks only when something was edited and the option doesn't suppress the question; No
            // keeps the dialog open.
            if (m_edited && !SuppressDiscardMsg &&
                !MsgBox.YesNo("Discard the changes to the frame timing?", "Discard Changes"))
                return;
            Close();
        }

        #region layout

        private TextBox AddField(string label, string name, int x, int y)
        {
            AddLabel(label, x, y);
            // The text box sits 95 pixels right of its label, so labels longer than that overlap
            // it.
            TextBox tb = AddTextBox(name, x + 95, y, 70);
            tb.TextChanged += new EventHandler(Field_Changed);
            return tb;
        }

        private void InitializeComponent()
        {
            BeginLayout();
            AddListRows("Defined Timings", 110, new EventHandler(DefinedCB_SelectedIndexChanged), new EventHandler(EditListButton_Click),
                new EventHandler(SaveButton_Click));

            AddLabel("Horizontal (pixels)", 15, 85);
            HActiveTB = AddField("Active", "HActiveTB", 15, 110);
            HSyncTB = AddField("Sync", "HSyncTB", 15, 137);
            HBackPorchTB = AddField("Back Porch", "HBackPorchTB", 15, 164);
            HFrontPorchTB = AddField("Front Porch", "HFrontPorchTB", 15, 191);
            AddLabel("Vertical (lines)", 220, 85);
            VActiveTB = AddField("Active", "VActiveTB", 220, 110);
            VSyncTB = AddField("Sync", "VSyncTB", 220, 137);
            VBackPorchTB = AddField("Back Porch", "VBackPorchTB", 220, 164);
            VFrontPorchTB = AddField("Front Porch", "VFrontPorchTB", 220, 191);

            BaseParamCB = AddComboBox("BaseParamCB", 15, 228, 160);
            BaseParamCB.Items.AddRange(BASE_NAMES);
            BaseParamCB.SelectedIndexChanged += new EventHandler(BaseParamCB_SelectedIndexChanged);
            BaseValueTB = AddTextBox("BaseValueTB", 185, 228, 100);
            BaseValueTB.TextChanged += new EventHandler(Field_Changed);

            BurstModeCheck = AddCheck("Burst Mode", "BurstModeCheck", 15, 262);
            SyncPulsesCheck = AddCheck("Sync Pulses", "SyncPulsesCheck", 15, 286);
            LSLECheck = AddCheck("Line Start/End Packets", "LSLECheck", 15, 262);
            FrameIncrCheck = AddCheck("Increment Frame Number", "FrameIncrCheck", 15, 286);
            LineIncrCheck = AddCheck("Increment Line Number", "LineIncrCheck", 15, 310);
            foreach (CheckBox check in new[] { BurstModeCheck, SyncPulsesCheck, LSLECheck, FrameIncrCheck, LineIncrCheck })
                check.CheckedChanged += new EventHandler(Field_Changed);

            AddLabel("Dual Interface", 15, 340);
            DualIFModeCB = AddComboBox("DualIFModeCB", 110, 340, 150);
            // FrameTiming.DUAL_IF_MODE_* order
            DualIFModeCB.Items.AddRange(new object[] { "Clone Image", "Dual Image", "Left/Right Image", "Even/Odd Pixel" });
            DualIFModeCB.SelectedIndexChanged += new EventHandler(Field_Changed);

            ResultLabel = new Label();
            ResultLabel.Name = "ResultLabel";
            ResultLabel.Location = new Point(240, 262);
            ResultLabel.Size = new Size(190, 80);
            Controls.Add(ResultLabel);

            AddOKCancel(130, 230, 380, new EventHandler(OKButton_Click));
            // Escape still clicks Cancel, but the form stays open if the discard is refused.
            cancelButton.DialogResult = DialogResult.None;

            EndLayout(440, 425, false, "TimingConfigurationDlg", "Frame Timing Configuration");
        }

        #endregion
    }
}
