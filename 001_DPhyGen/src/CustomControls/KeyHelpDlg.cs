/*
 * A two-column help window. It is filled from a list of string pairs and sized to fit its text.
 * The constructor adds one ListView row per pair and tracks the widest measured text in each
 * column. It then sets the column widths, and from them the window size, limited to three quarters
 * of the primary screen's working area. The Close button closes the window. The optional extra
 * button calls the callback it was given. OnFormClosing can turn a user close into a hide, so the
 * same instance can be shown again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using BelriTia;

namespace CustomControls {
    /// <summary>
    /// Read-only two-column table (no header row unless column headers are given), with a Close
    /// button and an optional extra button that calls back. With m_modal false the window only
    /// hides when closed, so the owner can keep it and Show it again.
    /// </summary>
    public class KeyHelpDlg : Form {
        /// <summary>
        /// Set this to false before the user can close the window. Otherwise a user close goes
        /// through the normal close path instead of hiding.
        /// </summary>
        public bool m_modal = true;

        /// <summary>
        /// Stays null when no callback is given. In that case the extra button is never added to
        /// the panel, so ExtraButton_Click cannot run.
        /// </summary>
        private Util.Callback m_buttonCallback;
        private ListView m_listView = new ListView();
        private Panel m_buttonPanel = new Panel();
        private Button m_closeButton = new Button();
        private Button m_extraButton = new Button();

        public KeyHelpDlg(string title, List<MyTuple<string, string>> rows)
            : this(title, rows, null, null, null) {
        }

        public KeyHelpDlg(string title, List<MyTuple<string, string>> rows, string[] columnHeaders)
            : this(title, rows, columnHeaders, null, null) {
        }

        public KeyHelpDlg(string title, List<MyTuple<string, string>> rows, string[] columnHeaders,
            Util.Callback buttonCallback, string buttonText) {
            m_buttonCallback = buttonCallback;

            Text = title;
            MinimizeBox = true;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            m_listView.View = View.Details;
            m_listView.FullRowSelect = true;
            m_listView.GridLines = true;
            m_listView.MultiSelect = false;
            m_listView.HeaderStyle = columnHeaders == null ? ColumnHeaderStyle.None : ColumnHeaderStyle.Nonclickable;
            m_listView.Dock = DockStyle.Fill;

            // Each width starts at its header's measured width. The row loop then raises it to the
            // widest cell text in that column.
            int[] widths = new int[2];
            for (int c = 0; c < 2; c++) {
                string header = columnHeaders != null && columnHeaders.Length > c ? columnHeaders[c] : "";
                m_listView.Columns.Add(header);
                widths[c] = TextRenderer.MeasureText(header, Font).Width;
            }
            foreach (MyTuple<string, string> row in rows) {
                m_listView.Items.Add(new ListViewItem(new string[] { row.Item1, row.Item2 }));
                widths[0] = Math.Max(widths[0], TextRenderer.MeasureText(row.Item1, Font).Width);
                widths[1] = Math.Max(widths[1], TextRenderer.MeasureText(row.Item2, Font).Width);
            }
            for (int c = 0; c < 2; c++) {
                // Adds 16 pixels of slack to the widest measured text. For example, widths of 100
                // and 150 give columns 116 and 166 wide.
                m_listView.Columns[c].Width = widths[c] + 16;
            }

            m_buttonPanel.Dock = DockStyle.Bottom;
            m_buttonPanel.Height = 36;
            m_closeButton.Text = "Close";
            m_closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_closeButton.Click += new EventHandler(CloseButton_Click);
            m_buttonPanel.Controls.Add(m_closeButton);
            if (m_buttonCallback != null) {
                m_extraButton.Text = buttonText;
                m_extraButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                m_extraButton.Click += new EventHandler(ExtraButton_Click);
                m_buttonPanel.Controls.Add(m_extraButton);
            }

            Controls.Add(m_listView);
            Controls.Add(m_buttonPanel);
            // Escape clicks the Close button, so it follows the same close-or-hide path.
            CancelButton = m_closeButton;

            int width = Math.Max(widths[0] + widths[1] + 60, 250);
            int rowHeight = Font.Height + 6;
            // Allows one row more than rows.Count, plus the 36-pixel button panel and 20 pixels of
            // margin. Example: with Font.Height 13 each row is 19, so 10 rows give 19*11 + 36 + 20
            // = 265.
            int height = Math.Min(rowHeight * (rows.Count + 1) + m_buttonPanel.Height + 20,
                Screen.PrimaryScreen.WorkingArea.Height * 3 / 4);
            ClientSize = new Size(Math.Min(width, Screen.PrimaryScreen.WorkingArea.Width * 3 / 4), height);
            // Placed after ClientSize is final, so the buttons line up against the right edge.
            // Their Top|Right anchors keep them there when the window is resized.
            m_closeButton.Location = new Point(ClientSize.Width - m_closeButton.Width - 10, 6);
            m_extraButton.Location = new Point(m_closeButton.Left - m_extraButton.Width - 10, 6);
            // Runs last, after every control has been added to the form.
            ColorMgr.UpdateColors(this);
        }

        private void CloseButton_Click(object sender, EventArgs e) {
            Close();
        }

        private void ExtraButton_Click(object sender, EventArgs e) {
            m_buttonCallback();
        }

        /// <summary>
        /// Only user closes are turned into a hide. Other close reasons, such as the owner or the
        /// application shutting down, pass through to the normal close.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (!m_modal && e.CloseReason == CloseReason.UserClosing) {
                e.Cancel = true;
                Hide();
                return;
            }
            base.OnFormClosing(e);
        }
    }
}
