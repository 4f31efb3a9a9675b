using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// Asks for one value. type 1 = integer (decimal, or hex with a trailing 'h'), 3 = text of
    /// several lines, anything else = one line of text. m_value starts as the initial value, so it
    /// is valid even after Cancel; m_changed is true only when OK accepted an entry.
    /// </summary>
    public class TextFieldEntry : Form {
        public bool m_changed = false;
        public object m_value;

        private int m_type;
        private Label m_prompt = new Label();
        private Label m_fieldLabel = new Label();
        private TextBox m_textBox = new TextBox();
        private Button m_okButton = new Button();
        private Button m_cancelButton = new Button();

        public TextFieldEntry(string title, string prompt, string fieldName, int type, object initial)
            : this(title, prompt, fieldName, type, initial, true) {
        }

        // selectAll false leaves the caret after the initial text instead of selecting it.
        public TextFieldEntry(string title, string prompt, string fieldName, int type, object initial, bool selectAll) {
            m_type = type;
            m_value = initial;
            bool multiline = type == 3;

            Text = title;
            FormBorderStyle = FormBorderStyle.Sizable;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, multiline ? 170 : 100);
            MinimumSize = new Size(200, multiline ? 170 : 130);

            m_prompt.Text = prompt;
            m_prompt.AutoSize = true;
            m_prompt.Location = new Point(10, 10);

            m_fieldLabel.Text = fieldName;
            m_fieldLabel.AutoSize = true;
            m_fieldLabel.Location = new Point(10, 36);

            m_textBox.Multiline = multiline;
            m_textBox.AcceptsReturn = multiline;
            if (multiline) m_textBox.ScrollBars = ScrollBars.Vertical;
            int x = Math.Max(100, 18 + m_fieldLabel.PreferredWidth);
            m_textBox.Location = new Point(x, 33);
            m_textBox.Size = new Size(ClientSize.Width - x - 10, multiline ? 90 : 20);
            m_textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | (multiline ? AnchorStyles.Bottom : 0);
            m_textBox.Text = initial == null ? "" : initial.ToString();

            m_okButton.Text = "OK";
            m_okButton.Location = new Point(ClientSize.Width - 170, ClientSize.Height - 32);
            m_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_okButton.Click += new EventHandler(OKButton_Click);

            m_cancelButton.Text = "Cancel";
            m_cancelButton.Location = new Point(ClientSize.Width - 85, ClientSize.Height - 32);
            m_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { m_prompt, m_fieldLabel, m_textBox, m_okButton, m_cancelButton });
            if (!multiline) AcceptButton = m_okButton;
            CancelButton = m_cancelButton;
            ColorMgr.UpdateColors(this);

            if (selectAll) {
                m_textBox.SelectAll();
            } else {
                m_textBox.SelectionStart = m_textBox.Text.Length;
            }
        }

        private void OKButton_Click(object sender, EventArgs e) {
            string text = m_textBox.Text.Trim();
            if (m_type == 1) {
                int val = 0;
                if (!Util.ParseIntRadix(text, ref val)) {
                    MsgBox.OK("Please enter an integer value.", Text);
                    m_textBox.Focus();
                    return;
                }
                m_value = val;
            } else {
                m_value = text;
            }
            m_changed = true;
            DialogResult = DialogResult.OK;
        }
    }
}
