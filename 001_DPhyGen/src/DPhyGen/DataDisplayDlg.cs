using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Read-only view of byte or int data as rows of 16 values, each row led by the offset of its
    /// first value. Ints are shown as hex with hexDigits digits or as decimal, at most maxDataLen
    /// values.
    /// </summary>
    public class DataDisplayDlg : Form
    {
        private const int VALUES_PER_ROW = 16;

        public DataDisplayDlg(string title, byte[] bytes, int[] ints)
            : this(title, bytes, ints, 2, true, int.MaxValue)
        {
        }

        public DataDisplayDlg(string title, byte[] bytes, int[] ints, int hexDigits, bool hex, int maxDataLen)
        {
            int[] data = ints;
            if (bytes != null)
            {
                data = Array.ConvertAll(bytes, x => (int)x);
            }
            if (data == null)
            {
                data = new int[0];
            }
            int len = Math.Min(data.Length, maxDataLen);

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < len; i++)
            {
                if (i % VALUES_PER_ROW == 0)
                {
                    if (i > 0) sb.AppendLine();
                    sb.Append(hex ? i.ToString("X4") + "h: " : i.ToString().PadLeft(5) + ": ");
                }
                sb.Append(hex ? data[i].ToString("X" + hexDigits) + "h " : data[i].ToString() + " ");
            }
            if (len < data.Length)
            {
                sb.AppendLine();
                sb.Append(string.Format("... ({0} of {1} values shown)", len, data.Length));
            }

            Text = title;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            Label countLabel = new Label();
            countLabel.Dock = DockStyle.Top;
            countLabel.Height = 22;
            countLabel.TextAlign = ContentAlignment.MiddleLeft;
            countLabel.Text = string.Format("{0} {1}", data.Length, bytes != null ? "bytes" : "values");

            TextBox textBox = new TextBox();
            textBox.Multiline = true;
            textBox.ReadOnly = true;
            textBox.WordWrap = false;
            textBox.ScrollBars = ScrollBars.Both;
            textBox.Font = new Font(FontFamily.GenericMonospace, 9.0f);
            textBox.Dock = DockStyle.Fill;
            textBox.Text = sb.ToString();

            Button closeButton = new Button();
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.Cancel;
            closeButton.Dock = DockStyle.Bottom;

            Controls.Add(textBox);
            Controls.Add(countLabel);
            Controls.Add(closeButton);
            CancelButton = closeButton;

            int charWidth = TextRenderer.MeasureText("0", textBox.Font).Width;
            int rowChars = 7 + VALUES_PER_ROW * (hex ? hexDigits + 2 : 12);
            ClientSize = new Size(Math.Min(rowChars * charWidth + 40, 900), 400);
            ColorMgr.UpdateColors(this);
            textBox.Select(0, 0);
        }
    }
}
