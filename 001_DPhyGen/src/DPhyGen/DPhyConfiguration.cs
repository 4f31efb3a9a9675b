/*
 * Dialog that edits a D-PHY timing as a grid of 19 parameter rows, each with HS UI, LP UI and ns
 * entries and a read-only actual column, plus the preamble settings and a preset list. Edits reach
 * m_timing two ways: CellEndEdit stores a single valid cell at once and recomputes the actual
 * column, while ReadTiming rereads every cell and field before Save or OK. Choosing a preset
 * replaces m_timing and repaints through ShowTiming, which sets m_loading so the events it causes
 * are ignored. Preset saving and list editing go through DlgBase's SaveToList and EditList with
 * the callbacks defined here.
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
    /// Edits a copy of the D-PHY timing and of its list of presets. Each parameter is the sum of
    /// an HS UI, an LP UI and a ns part; the actual value the instrument uses is shown beside it.
    /// The caller takes m_timing, m_definedTimings and m_sortTimings back only if m_changed (OK).
    /// </summary>
    public class DPhyConfiguration : DlgBase
    {
        public bool m_changed = false;
        public bool m_sortTimings = true;
        public DPhyTiming m_timing;
        public List<DPhyTiming> m_definedTimings;

        // rows of the grid, in DPhyTiming *_INX order
        private static readonly string[] PARAM_NAMES = {
            "LPX", "HS-PREPARE", "HS-ZERO", "HS-TRAIL", "HS-EXIT", "CLK-PREPARE", "CLK-ZERO", "CLK-TRAIL",
            "CLK-PRE", "CLK-POST", "TA-GO", "TA-GET", "WAKEUP", "HS-IDLE-POST", "HS-IDLE-CLKHS0", "HS-IDLE-PRE",
            "PREAMBLE", "SKEW-CAL", "ALT-CAL" };
        /// <summary>
        /// Column indices into ParamGrid; column 0 holds the read-only names, so UI_COL to NS_COL
        /// is the editable range and ACTUAL_COL is output only.
        /// </summary>
        private const int UI_COL = 1, LPUI_COL = 2, NS_COL = 3, ACTUAL_COL = 4;

        private Label RatesLabel;
        private DataGridView ParamGrid;
        private CheckBox PreambleCheck;
        private TextBox PreambleFreqTB;

        public DPhyConfiguration(DPhyTiming timing, List<DPhyTiming> definedTimings, bool sortTimings)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            m_sortTimings = sortTimings;
            m_timing = new DPhyTiming(timing.m_name, timing);
            m_definedTimings = definedTimings.ConvertAll(x => new DPhyTiming(x.m_name, x));
            // Rates are divided by 1e6 for display, so an HS rate of 1.5e9 shows as 1500.000 Mbps.
            RatesLabel.Text = string.Format("HS Bit Rate {0:F3} Mbps, LP Clock {1:F3} MHz", m_timing.m_hsBitRate / 1e6, m_timing.m_lpFreq / 1e6);
            ShowList();
            ShowTiming();
            ColorMgr.UpdateColors(this);
        }

        private void ShowList()
        {
            // The predicate picks the preset whose name matches the timing being edited.
            ShowList(m_definedTimings, x => x.m_name == m_timing.m_name);
        }

        private void ShowTiming()
        {
            // m_loading stays true while cells and fields are filled, so CellEndEdit and the
            // preset handler ignore what this causes; ShowActual runs only after it is cleared.
            m_loading = true;
            NameTB.Text = m_timing.m_name;
            for (int inx = 0; inx < PARAM_NAMES.Length; inx++)
            {
                ParamGrid.Rows[inx].Cells[UI_COL].Value = m_timing.m_userSetInUI[inx].ToString();
                ParamGrid.Rows[inx].Cells[LPUI_COL].Value = m_timing.m_userSetInLPUI[inx].ToString();
                ParamGrid.Rows[inx].Cells[NS_COL].Value = m_timing.m_userSetInNs[inx].ToString();
            }
            PreambleCheck.Checked = m_timing.m_enablePreamble;
            PreambleFreqTB.Text = m_timing.m_enablePreambleFreq.ToString();
            m_loading = false;
            ShowActual();
        }

        private void ShowActual()
        {
            // ComputeActual runs before m_actual is read so the column matches the latest user
            // settings.
            m_timing.ComputeActual();
            // m_actual is scaled by 1e9 into ns with two decimals, e.g. 5.5e-8 shows as 55.00.
            for (int inx = 0; inx < PARAM_NAMES.Length; inx++)
                ParamGrid.Rows[inx].Cells[ACTUAL_COL].Value = (m_timing.m_actual[inx] * 1e9).ToString("F2");
        }

        /// <summary>
        /// Reads the grid and the preamble fields into m_timing.
        /// </summary>
        private bool ReadTiming()
        {
            // EndEdit commits a cell still being typed in, so its new text is read rather than the
            // previous value.
            ParamGrid.EndEdit();
            // Indexed by grid column: entry 0 stands for the name column and is never touched
            // because the loop starts at UI_COL; e.g. row 2 in column NS_COL writes
            // m_userSetInNs[2].
            int[][] dst = { null, m_timing.m_userSetInUI, m_timing.m_userSetInLPUI, m_timing.m_userSetInNs };
            for (int inx = 0; inx < PARAM_NAMES.Length; inx++)
            {
                for (int col = UI_COL; col <= NS_COL; col++)
                {
                    object cell = ParamGrid.Rows[inx].Cells[col].Value;
                    string text = cell == null ? "" : cell.ToString();
                    int val = 0;
                    if (!Util.ParseInt(text, ref val) || val < 0)
                    {
                        MsgBox.OK(string.Format("Can't parse {0} {1} as a non-negative integer ({2})", PARAM_NAMES[inx],
                            ParamGrid.Columns[col].HeaderText, text), "DPhy Timing Error");
                        // Cells read before the failing one are already stored in m_timing; the
                        // name and preamble settings are not.
                        return false;
                    }
                    dst[col][inx] = val;
                }
            }
            int freq = 0;
            if (!Util.ParseInt(PreambleFreqTB.Text, ref freq) || freq < 0)
            {
                MsgBox.OK("Can't parse Preamble Frequency as a non-negative integer (" + PreambleFreqTB.Text + ")", "DPhy Timing Error");
                return false;
            }
            m_timing.m_enablePreamble = PreambleCheck.Checked;
            m_timing.m_enablePreambleFreq = freq;
            // The name is trimmed, so names differing only by outer spaces save under the same
            // entry.
            m_timing.m_name = NameTB.Text.Trim();
            return true;
        }

        private void ParamGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Values written while loading are not user edits.
            if (m_loading) return;
            int val = 0;
            object cell = ParamGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            // An unparsable or negative entry stays in the cell without changing m_timing;
            // ReadTiming reports it on Save or OK.
            if (cell != null && Util.ParseInt(cell.ToString(), ref val) && val >= 0)
            {
                if (e.ColumnIndex == UI_COL) m_timing.m_userSetInUI[e.RowIndex] = val;
                else if (e.ColumnIndex == LPUI_COL) m_timing.m_userSetInLPUI[e.RowIndex] = val;
                else if (e.ColumnIndex == NS_COL) m_timing.m_userSetInNs[e.RowIndex] = val;
                // Every actual value is recomputed, not just this row.
                ShowActual();
            }
        }

        private void DefinedCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A negative index means nothing is selected.
            if (m_loading || DefinedCB.SelectedIndex < 0) return;
            DPhyTiming preset = m_definedTimings[DefinedCB.SelectedIndex];
            // The preset is taken with the present link rates.
            m_timing = new DPhyTiming(preset.m_name, m_timing.m_hsBitRate, m_timing.m_lpFreq, preset);
            // The grid is rewritten from the new m_timing, dropping unsaved edits of the previous
            // one.
            ShowTiming();
        }

        /// <summary>
        /// Stores the present timing in the list under the name typed; a preset of the same name
        /// is replaced.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            // ReadTiming runs first so the saved entry holds the grid's current values; if parsing
            // fails nothing is saved and the list is not redrawn.
            if (ReadTiming() && SaveToList(m_definedTimings, new DPhyTiming(m_timing.m_name, m_timing), x => x.m_name,
                "DPhy timing list", ref m_sortTimings, "DPhy timing", "DPhy Timing Error"))
                ShowList();
        }

        private void TimingRenameCallback(DPhyTiming timing, string name)
        {
            timing.m_name = name;
        }

        /// <summary>
        /// Default list: one preset with DPhyTiming's default settings.
        /// </summary>
        private List<DPhyTiming> TimingListDefaultCallback()
        {
            List<DPhyTiming> list = new List<DPhyTiming>();
            // The default preset takes the link rates of the timing being edited.
            list.Add(new DPhyTiming("Default", m_timing.m_hsBitRate, m_timing.m_lpFreq));
            return list;
        }

        private void EditListButton_Click(object sender, EventArgs e)
        {
            // The list and the sort flag are passed by ref; the list is redrawn only when EditList
            // returns true.
            if (EditList(ref m_definedTimings, ref m_sortTimings, TimingRenameCallback, TimingListDefaultCallback))
                ShowList();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            if (!ReadTiming()) return;
            // Recomputed so m_actual agrees with every value ReadTiming just took, for the caller
            // reading m_timing.
            m_timing.ComputeActual();
            m_changed = true;
            Close();
        }

        #region layout

        /// <summary>
        /// Rows are created in PARAM_NAMES order, so grid row i matches index i of the m_userSet
        /// arrays and of m_actual.
        /// </summary>
        private void InitializeComponent()
        {
            BeginLayout();
            AddListRows("Presets", 80, new EventHandler(DefinedCB_SelectedIndexChanged), new EventHandler(EditListButton_Click),
                new EventHandler(SaveButton_Click));

            RatesLabel = new Label();
            RatesLabel.AutoSize = true;
            RatesLabel.Name = "RatesLabel";
            RatesLabel.Location = new Point(15, 80);
            Controls.Add(RatesLabel);

            ParamGrid = new DataGridView();
            ParamGrid.Name = "ParamGrid";
            ParamGrid.Location = new Point(15, 102);
            ParamGrid.Size = new Size(410, 420);
            ParamGrid.AllowUserToAddRows = false;
            ParamGrid.AllowUserToDeleteRows = false;
            ParamGrid.RowHeadersVisible = false;
            ParamGrid.ColumnCount = 5;
            ParamGrid.Columns[0].HeaderText = "Parameter";
            ParamGrid.Columns[UI_COL].HeaderText = "HS UI";
            ParamGrid.Columns[LPUI_COL].HeaderText = "LP UI";
            ParamGrid.Columns[NS_COL].HeaderText = "ns";
            ParamGrid.Columns[ACTUAL_COL].HeaderText = "Actual (ns)";
            ParamGrid.Columns[0].ReadOnly = true;
            ParamGrid.Columns[ACTUAL_COL].ReadOnly = true;
            ParamGrid.Columns[0].Width = 120;
            for (int col = UI_COL; col <= ACTUAL_COL; col++)
                ParamGrid.Columns[col].Width = 70;
            ParamGrid.RowCount = PARAM_NAMES.Length;
            for (int inx = 0; inx < PARAM_NAMES.Length; inx++)
                ParamGrid.Rows[inx].Cells[0].Value = PARAM_NAMES[inx];
            ParamGrid.CellEndEdit += new DataGridViewCellEventHandler(ParamGrid_CellEndEdit);
            Controls.Add(ParamGrid);

            PreambleCheck = AddCheck("Preamble at or above (Mbps)", "PreambleCheck", 15, 532);
            PreambleFreqTB = AddTextBox("PreambleFreqTB", 230, 530, 70);

            AddOKCancel(130, 230, 565, new EventHandler(OKButton_Click));
            EndLayout(440, 610, false, "DPhyConfiguration", "DPhy Timing Configuration");
        }

        #endregion
    }
}
