using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// Asks for one choice out of a list. The initial value and m_value are indexes into items;
    /// m_changed is true only when OK was pressed.
    /// </summary>
    public class ComboFieldEntry : Form {
        public bool m_changed = false;
        public int m_value;

        private Label m_prompt = new Label();
        private Label m_fieldLabel = new Label();
        private ComboBox m_combo = new ComboBox();
        private Button m_okButton = new Button();
        private Button m_cancelButton = new Button();

        public ComboFieldEntry(string title, string prompt, string fieldName, string[] items, object initial) {
            m_value = Convert.ToInt32(initial);

            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 100);

            m_prompt.Text = prompt;
            m_prompt.AutoSize = true;
            m_prompt.Location = new Point(10, 10);

            m_fieldLabel.Text = fieldName;
            m_fieldLabel.AutoSize = true;
            m_fieldLabel.Location = new Point(10, 36);

            int x = Math.Max(100, 18 + m_fieldLabel.PreferredWidth);
            m_combo.DropDownStyle = ComboBoxStyle.DropDownList;
            m_combo.Location = new Point(x, 33);
            m_combo.Size = new Size(ClientSize.Width - x - 10, 21);
            m_combo.Items.AddRange(items);
            if (m_value >= 0 && m_value < items.Length) {
                m_combo.SelectedIndex = m_value;
            }

            m_okButton.Text = "OK";
            m_okButton.Location = new Point(ClientSize.Width - 170, ClientSize.Height - 32);
            m_okButton.Click += new EventHandler(OKButton_Click);

            m_cancelButton.Text = "Cancel";
            m_cancelButton.Location = new Point(ClientSize.Width - 85, ClientSize.Height - 32);
            m_cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { m_prompt, m_fieldLabel, m_combo, m_okButton, m_cancelButton });
            AcceptButton = m_okButton;
            CancelButton = m_cancelButton;
            ColorMgr.UpdateColors(this);
        }

        private void OKButton_Click(object sender, EventArgs e) {
            if (m_combo.SelectedIndex >= 0) {
                m_value = m_combo.SelectedIndex;
                m_changed = true;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
