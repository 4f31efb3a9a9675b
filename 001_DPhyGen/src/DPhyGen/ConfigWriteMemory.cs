/*
 * Dialog that shows the Write Memory options passed to the constructor and, on OK, validates the
 * two text fields and then writes all six options back to the public fields before closing. The
 * constructor sets both the fields and the controls, so a caller that finds m_changed false still
 * reads the values it passed in. m_fmtValues and the decode-format combo are kept in step: combo
 * item i stands for m_fmtValues[i], which is how OK turns the selection back into a format code.
 * The enable box only greys out the partition controls, and their text is still validated and
 * saved.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Options of the Write Memory commands: partitioning of the data, the image decode format
    /// and the RGB bit order. The results are valid only if m_changed (OK).
    /// </summary>
    public class ConfigWriteMemory : DlgBase
    {
        public bool m_changed = false;
        public bool m_enable;
        public bool m_quantizeToLineLengthMultiple;
        public int m_partitionLength;
        /// <summary>
        /// In seconds; shown in us.
        /// </summary>
        public double m_partitionInterval;
        public int m_decodeFmt;
        /// <summary>
        /// 0 = legacy (MSB first), 1 = DCS Annex A (LSB first), as RPCDefs.WM_BIT_ORDER_*.
        /// </summary>
        public int m_RGBBitOrder;

        // decode formats offered, as accepted by the RPC FN_SET_IMAGE_DECODE_FORMAT
        private List<int> m_fmtValues = new List<int>() {
            (int)ImageDataType.DCS_FORMAT_RGB332, (int)ImageDataType.DCS_FORMAT_RGB416, (int)ImageDataType.DCS_FORMAT_RGB444,
            (int)ImageDataType.DCS_FORMAT_RGB565, (int)ImageDataType.DCS_FORMAT_RGB666, (int)ImageDataType.DCS_FORMAT_RGB888,
            (int)ImageDataType.DCS_FORMAT_RGB101010, (int)ImageDataType.DCS_FORMAT_RGB121212,
            (int)ImageDataType.DCS_FORMAT_YCbCr444, (int)ImageDataType.DCS_FORMAT_YCbCr422, (int)ImageDataType.DCS_FORMAT_YCbCr420 };
        private static readonly string[] FMT_NAMES = { "RGB 3:3:2", "RGB 4:1:6", "RGB 4:4:4", "RGB 5:6:5", "RGB 6:6:6", "RGB 8:8:8",
            "RGB 10:10:10", "RGB 12:12:12", "YCbCr 4:4:4", "YCbCr 4:2:2", "YCbCr 4:2:0" };

        private CheckBox EnableCheck;
        private CheckBox QuantizeCheck;
        private TextBox PartLenTB;
        private TextBox PartIntervalTB;
        private ComboBox DecodeFmtCB;
        private ComboBox RGBBitOrderCB;

        public ConfigWriteMemory(bool enable, bool quantizeToLineLengthMultiple, int partitionLength, double partitionInterval,
            int decodeFmt, int RGBBitOrder)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            m_enable = enable;
            m_quantizeToLineLengthMultiple = quantizeToLineLengthMultiple;
            m_partitionLength = partitionLength;
            m_partitionInterval = partitionInterval;
            m_decodeFmt = decodeFmt;
            m_RGBBitOrder = RGBBitOrder;

            EnableCheck.Checked = enable;
            QuantizeCheck.Checked = quantizeToLineLengthMultiple;
            PartLenTB.Text = partitionLength.ToString();
            // The interval is held in seconds but edited in microseconds: 1.25e-5 s shows as 12.5,
            // and OK scales the entry back by 1e-6.
            PartIntervalTB.Text = (partitionInterval * 1e6).ToString("G6");
            DecodeFmtCB.Items.AddRange(FMT_NAMES);
            // A stored format outside the list is kept as an extra entry.
            if (!m_fmtValues.Contains(decodeFmt))
            {
                // Appending to m_fmtValues and to the combo together keeps index i of both on the
                // same format, so the stored code survives OK unchanged; e.g. an unlisted code 40
                // becomes item 11, "Format 40".
                m_fmtValues.Add(decodeFmt);
                DecodeFmtCB.Items.Add("Format " + decodeFmt.ToString());
            }
            // decodeFmt is in m_fmtValues by now, so this index is never -1.
            DecodeFmtCB.SelectedIndex = m_fmtValues.IndexOf(decodeFmt);
            // This combo has only indices 0 and 1, and the stored order goes through Util.ClipVal
            // before it is used as one.
            RGBBitOrderCB.SelectedIndex = Util.ClipVal<int>(0, 1, RGBBitOrder);
            UpdateEnables();
            ColorMgr.UpdateColors(this);
        }

        private void UpdateEnables()
        {
            // Only the quantize, length and interval controls follow the enable box; the format
            // and bit-order combos stay active either way.
            QuantizeCheck.Enabled = PartLenTB.Enabled = PartIntervalTB.Enabled = EnableCheck.Checked;
        }

        private void EnableCheck_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnables();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Nothing is written to the public fields until both text boxes pass, so a rejected
            // entry leaves the dialog open with the earlier values intact.
            int partLen = 0;
            double intervalUs = 0;
            // Same limits as the RPC setters: length 1 to 64000 bytes, interval not negative.
            if (!Util.ParseInt(PartLenTB.Text, ref partLen) || partLen < 1 || partLen > 64000)
            {
                MsgBox.OK("Partition Length must be between 1 and 64000 bytes (" + PartLenTB.Text + ")", "Write Memory Configuration");
                return;
            }
            if (!Util.ParseDouble(PartIntervalTB.Text, ref intervalUs) || intervalUs < 0)
            {
                MsgBox.OK("Can't parse Partition Interval as a non-negative number of us (" + PartIntervalTB.Text + ")", "Write Memory Configuration");
                return;
            }
            // The text fields are checked even when partitioning is off, because their values are
            // saved either way.
            m_enable = EnableCheck.Checked;
            m_quantizeToLineLengthMultiple = QuantizeCheck.Checked;
            m_partitionLength = partLen;
            m_partitionInterval = intervalUs * 1e-6;
            // SelectedIndex is mapped through m_fmtValues, giving the format code rather than the
            // list position.
            m_decodeFmt = m_fmtValues[DecodeFmtCB.SelectedIndex];
            m_RGBBitOrder = RGBBitOrderCB.SelectedIndex;
            // m_changed becomes true only on this path, so Cancel or the close box leave it false.
            m_changed = true;
            Close();
        }

        private void InitializeComponent()
        {
            BeginLayout();
            EnableCheck = AddCheck("Enable Partitioning", "EnableCheck", 15, 15);
            EnableCheck.CheckedChanged += new EventHandler(EnableCheck_CheckedChanged);
            QuantizeCheck = AddCheck("Quantize to Multiple of Line Length", "QuantizeCheck", 15, 40);

            AddLabel("Partition Length (bytes)", 15, 72);
            PartLenTB = AddTextBox("PartLenTB", 190, 72, 90);
            AddLabel("Partition Interval (us)", 15, 102);
            PartIntervalTB = AddTextBox("PartIntervalTB", 190, 102, 90);
            AddLabel("Decode Format", 15, 135);
            DecodeFmtCB = AddComboBox("DecodeFmtCB", 190, 135, 130);
            AddLabel("RGB Bit Order", 15, 168);
            RGBBitOrderCB = AddComboBox("RGBBitOrderCB", 190, 168, 130);
            RGBBitOrderCB.Items.AddRange(new object[] { "Legacy (MSB first)", "DCS Annex A (LSB first)" });

            AddOKCancel(70, 170, 210, new EventHandler(OKButton_Click));
            EndLayout(340, 255, false, "ConfigWriteMemory", "Write Memory Configuration");
        }
    }
}
