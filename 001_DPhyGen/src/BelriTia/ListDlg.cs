using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// Edits a list of named items: rename (through the rename callback), delete, keep sorted, and
    /// load defaults (through the default callback; a default replaces the item of the same name).
    /// The edited copy is in m_list and the sort choice in m_sort. On Cancel m_cancel stays true and
    /// every rename is undone through the callback, so the caller's list is unchanged.
    /// </summary>
    public class ListDlg<T> : Form {
        public delegate void RenameCallback(T item, string newName);
        public delegate List<T> DefaultCallback();

        public bool m_cancel = true;
        public List<T> m_list;
        public bool m_sort;

        private RenameCallback m_renameCallback;
        private DefaultCallback m_defaultCallback;
        // original name of each renamed item, for undoing on Cancel
        private Dictionary<T, string> m_origNames = new Dictionary<T, string>();

        private ListBox m_listBox = new ListBox();
        private Button m_renameButton = new Button();
        private Button m_deleteButton = new Button();
        private Button m_defaultsButton = new Button();
        private CheckBox m_sortCheck = new CheckBox();
        private Button m_okButton = new Button();
        private Button m_cancelButton = new Button();

        public ListDlg(List<T> list, bool sort, RenameCallback renameCallback, DefaultCallback defaultCallback) {
            m_list = new List<T>(list);
            m_sort = sort;
            m_renameCallback = renameCallback;
            m_defaultCallback = defaultCallback;

            Text = "Edit List";
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 320);
            MinimumSize = new Size(300, 260);

            m_listBox.Location = new Point(10, 10);
            m_listBox.Size = new Size(240, 300);
            m_listBox.IntegralHeight = false;
            m_listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_listBox.DoubleClick += new EventHandler(RenameButton_Click);

            Button[] buttons = { m_renameButton, m_deleteButton, m_defaultsButton };
            string[] texts = { "Rename...", "Delete", "Load Defaults" };
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i].Text = texts[i];
                buttons[i].Location = new Point(260, 10 + 30 * i);
                buttons[i].Size = new Size(90, 23);
                buttons[i].Anchor = AnchorStyles.Top | AnchorStyles.Right;
            }
            m_renameButton.Click += new EventHandler(RenameButton_Click);
            m_deleteButton.Click += new EventHandler(DeleteButton_Click);
            m_defaultsButton.Click += new EventHandler(DefaultsButton_Click);
            m_defaultsButton.Enabled = m_defaultCallback != null;

            m_sortCheck.Text = "Sort";
            m_sortCheck.Location = new Point(262, 100);
            m_sortCheck.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            m_sortCheck.Checked = m_sort;
            m_sortCheck.CheckedChanged += new EventHandler(SortCheck_CheckedChanged);

            m_okButton.Text = "OK";
            m_okButton.Location = new Point(260, 257);
            m_okButton.Size = new Size(90, 23);
            m_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_okButton.Click += new EventHandler(OKButton_Click);

            m_cancelButton.Text = "Cancel";
            m_cancelButton.Location = new Point(260, 287);
            m_cancelButton.Size = new Size(90, 23);
            m_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            m_cancelButton.DialogResult = DialogResult.Cancel;

            Controls.AddRange(new Control[] { m_listBox, m_renameButton, m_deleteButton, m_defaultsButton,
                m_sortCheck, m_okButton, m_cancelButton });
            CancelButton = m_cancelButton;
            ColorMgr.UpdateColors(this);

            SortIfNeeded();
            DisplayList(0);
        }

        private void DisplayList(int selIndex) {
            m_listBox.BeginUpdate();
            m_listBox.Items.Clear();
            foreach (T item in m_list) {
                m_listBox.Items.Add(item.ToString());
            }
            m_listBox.EndUpdate();
            if (m_list.Count > 0) {
                m_listBox.SelectedIndex = Math.Max(0, Math.Min(selIndex, m_list.Count - 1));
            }
        }

        private void SortIfNeeded() {
            if (m_sort) {
                m_list.Sort(delegate(T x, T y) { return Util.CompareByName(x, y); });
            }
        }

        private int FindName(string name) {
            return m_list.FindIndex(x => x.ToString() == name);
        }

        private void RenameButton_Click(object sender, EventArgs e) {
            int index = m_listBox.SelectedIndex;
            if (index < 0 || m_renameCallback == null) {
                return;
            }
            T item = m_list[index];
            string oldName = item.ToString();
            TextFieldEntry dlg = new TextFieldEntry("Rename", "Rename as:", "Name", 2, oldName);
            dlg.ShowDialog(this);
            string newName = (string)dlg.m_value;
            if (!dlg.m_changed || newName == oldName) {
                return;
            }
            if (newName == "") {
                MsgBox.OK("The name can't be empty.");
                return;
            }
            if (FindName(newName) >= 0) {
                MsgBox.OK(string.Format("\"{0}\" already exists.", newName));
                return;
            }
            if (!m_origNames.ContainsKey(item)) {
                m_origNames.Add(item, oldName);
            }
            m_renameCallback(item, newName);
            SortIfNeeded();
            DisplayList(m_list.IndexOf(item));
        }

        private void DeleteButton_Click(object sender, EventArgs e) {
            int index = m_listBox.SelectedIndex;
            if (index < 0) {
                return;
            }
            m_list.RemoveAt(index);
            DisplayList(index);
        }

        private void DefaultsButton_Click(object sender, EventArgs e) {
            List<T> defaults = m_defaultCallback();
            foreach (T item in defaults) {
                int index = FindName(item.ToString());
                if (index >= 0) {
                    m_list[index] = item;
                } else {
                    m_list.Add(item);
                }
            }
            SortIfNeeded();
            DisplayList(m_listBox.SelectedIndex);
        }

        private void SortCheck_CheckedChanged(object sender, EventArgs e) {
            m_sort = m_sortCheck.Checked;
            SortIfNeeded();
            DisplayList(m_listBox.SelectedIndex);
        }

        private void OKButton_Click(object sender, EventArgs e) {
            m_cancel = false;
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e) {
            if (m_cancel && m_renameCallback != null) {
                foreach (KeyValuePair<T, string> kv in m_origNames) {
                    m_renameCallback(kv.Key, kv.Value);
                }
            }
            base.OnFormClosed(e);
        }
    }
}
