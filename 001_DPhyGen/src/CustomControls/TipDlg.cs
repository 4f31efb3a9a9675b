/*
 * A fixed-size dialog that shows one tip at a time. It has a bold "Tip n of m" header and a
 * bordered label holding the tip text. Previous and Next call ShowTip with the current index minus
 * or plus one. ShowTip wraps the index around the array, so stepping past either end continues
 * from the other end. Both buttons are disabled when there is at most one tip. An empty array
 * shows "No tips" instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BelriTia;

namespace CustomControls {
    /// <summary>
    /// Shows the tips one at a time, with Previous / Next buttons that wrap around.
    /// </summary>
    public class TipDlg : Form {
        private string[] m_tips;
        /// <summary>
        /// Index of the tip now shown. While the array is non-empty it stays in 0..Length-1.
        /// </summary>
        private int m_index = 0;

        private Label m_header = new Label();
        private Label m_tipLabel = new Label();
        private Button m_prevButton = new Button();
        private Button m_nextButton = new Button();
        private Button m_closeButton = new Button();

        public TipDlg(string[] tips) {
            m_tips = tips;

            Text = "Tips";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 200);

            m_header.Font = new Font(Font, FontStyle.Bold);
            m_header.Location = new Point(12, 12);
            m_header.Size = new Size(376, 20);

            m_tipLabel.Location = new Point(12, 40);
            m_tipLabel.Size = new Size(376, 112);
            m_tipLabel.BorderStyle = BorderStyle.Fixed3D;
            m_tipLabel.Padding = new Padding(6);

            m_prevButton.Text = "< Previous";
            m_prevButton.Location = new Point(12, 164);
            m_prevButton.Size = new Size(90, 25);
            m_prevButton.Click += delegate { ShowTip(m_index - 1); };

            m_nextButton.Text = "Next >";
            m_nextButton.Location = new Point(108, 164);
            m_nextButton.Size = new Size(90, 25);
            m_nextButton.Click += delegate { ShowTip(m_index + 1); };

            m_closeButton.Text = "Close";
            m_closeButton.Location = new Point(298, 164);
            m_closeButton.Size = new Size(90, 25);
            m_closeButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { m_header, m_tipLabel, m_prevButton, m_nextButton, m_closeButton });
            CancelButton = m_closeButton;
            // Enter moves to the next tip, and Escape closes through the Close button.
            AcceptButton = m_nextButton;
            m_prevButton.Enabled = m_nextButton.Enabled = m_tips.Length > 1;
            ColorMgr.UpdateColors(this);
            // Called last, once the labels exist, so the first tip fills them.
            ShowTip(0);
        }

        private void ShowTip(int index) {
            // Returning here keeps the modulo below from dividing by zero, and leaves m_index
            // unchanged.
            if (m_tips.Length == 0) {
                m_header.Text = "No tips";
                m_tipLabel.Text = "";
                return;
            }
            // Adding Length before the modulo wraps a step back from the first tip. Example with 5
            // tips: index -1 gives (−1+5)%5 = 4, and index 5 gives 10%5 = 0.
            m_index = (index + m_tips.Length) % m_tips.Length;
            m_header.Text = string.Format("Tip {0} of {1}", m_index + 1, m_tips.Length);
            m_tipLabel.Text = m_tips[m_index];
        }
    }
}
