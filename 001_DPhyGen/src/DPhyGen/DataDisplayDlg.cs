/*
 * Read-only window that formats either a byte array or an int array through FileIO into one text
 * block and shows it with a count line and a Close button. bytes takes precedence: ints are used
 * only when bytes is null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Read-only view of byte or int data. Ints are shown as hex with hexDigits digits or as
    /// decimal, at most maxDataLen values.
    /// </summary>
    public class DataDisplayDlg : Form
    {
        /// <summary>
        /// Defaults: hex output, two digits and no length limit.
        /// </summary>
        public DataDisplayDlg(string title, byte[] bytes, int[] ints)
            : this(title, bytes, ints, 2, true, int.MaxValue)
        {
        }

        public DataDisplayDlg(string title, byte[] bytes, int[] ints, int hexDigits, bool hex, int maxDataLen)
        {
            bool truncated = false;
            string text = bytes != null ? FileIO.FormatByteListData(bytes, hex, maxDataLen, ref truncated)
                                        : FileIO.FormatIntListData(ints, hex, maxDataLen, hexDigits, ref truncated);
            // Truncation is marked with a trailing ellipsis, while the count label still gives the
            // full length of the array.
            if (truncated)
            {
                text += "...";
            }
            // With both arrays null the count is 0.
            int count = bytes != null ? bytes.Length : ints != null ? ints.Length : 0;

            Text = title;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            Label countLabel = new Label();
            countLabel.Dock = DockStyle.Top;
            countLabel.Height = 22;
            countLabel.TextAlign = ContentAlignment.MiddleLeft;
            countLabel.Text = string.Format("{0} {1}", count, bytes != null ? "bytes" : "values");

            TextBox textBox = new TextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Font = new Font(FontFamily.GenericMonospace, 9.0f);
            textBox.Dock = DockStyle.Fill;
            textBox.Text = text;

            Button closeButton = new Button();
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.Dock = DockStyle.Bottom;

            // The Fill text box is added first, so docking places the bottom button and top label
            // before it and the text box takes the space left.
            Controls.Add(textBox);
            Controls.Add(countLabel);
            Controls.Add(closeButton);
            // CancelButton lets Esc close the window as well.
            CancelButton = closeButton;

            ClientSize = new Size(600, 400);
            ColorMgr.UpdateColors(this);
            // Leaves the caret at the start with no text selected.
            textBox.Select(0, 0);
        }
    }
}
