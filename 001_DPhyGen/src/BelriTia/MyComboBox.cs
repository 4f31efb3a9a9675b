using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// ComboBox whose items can be linked into named groups. After Init, a click opens the items as
    /// a menu with one sub-menu per group (groups may hold groups) instead of the flat list; items
    /// in no group sit at the top level. Choosing a menu entry selects the item of that name.
    /// </summary>
    public class MyComboBox : ComboBox {
        private const int WM_LBUTTONDOWN = 0x201;
        private const int WM_LBUTTONDBLCLK = 0x203;

        private ContextMenuStrip m_menu;
        // group name -> member names in the order linked
        private Dictionary<string, List<string>> m_links = new Dictionary<string, List<string>>();
        // member name -> its group
        private Dictionary<string, string> m_parent = new Dictionary<string, string>();

        public void Init() {
            if (m_menu == null) {
                m_menu = new ContextMenuStrip();
            }
        }

        public void AddLink(string group, string item) {
            List<string> members;
            if (!m_links.TryGetValue(group, out members)) {
                members = new List<string>();
                m_links.Add(group, members);
            }
            if (!members.Contains(item)) {
                members.Add(item);
            }
            if (!m_parent.ContainsKey(item)) {
                m_parent.Add(item, group);
            }
        }

        public void DeleteAllLinks() {
            m_links.Clear();
            m_parent.Clear();
        }

        protected override void WndProc(ref Message m) {
            if (m_menu != null && m_links.Count > 0 && Enabled
                && (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_LBUTTONDBLCLK)) {
                Focus();
                ShowGroupMenu();
                return;
            }
            base.WndProc(ref m);
        }

        private void ShowGroupMenu() {
            m_menu.Items.Clear();
            List<string> added = new List<string>();
            for (int i = 0; i < Items.Count; i++) {
                string name = Items[i].ToString();
                string top = name;
                while (m_parent.ContainsKey(top)) {
                    top = m_parent[top];
                }
                if (added.Contains(top)) {
                    continue;
                }
                added.Add(top);
                m_menu.Items.Add(BuildMenuItem(top));
            }
            m_menu.Show(this, 0, Height);
        }

        private ToolStripMenuItem BuildMenuItem(string name) {
            ToolStripMenuItem mi = new ToolStripMenuItem(name);
            int index = FindItem(name);
            List<string> members;
            if (m_links.TryGetValue(name, out members)) {
                // a group that is also an item lists itself first
                if (index >= 0) {
                    mi.DropDownItems.Add(BuildLeaf(name, index));
                }
                foreach (string member in members) {
                    if (m_links.ContainsKey(member) || FindItem(member) >= 0) {
                        mi.DropDownItems.Add(BuildMenuItem(member));
                    }
                }
                return mi;
            }
            return BuildLeaf(name, index);
        }

        private ToolStripMenuItem BuildLeaf(string name, int index) {
            ToolStripMenuItem mi = new ToolStripMenuItem(name);
            mi.Checked = index == SelectedIndex;
            mi.Click += delegate { SelectedIndex = index; };
            return mi;
        }

        private int FindItem(string name) {
            for (int i = 0; i < Items.Count; i++) {
                if (Items[i].ToString() == name) {
                    return i;
                }
            }
            return -1;
        }

        protected override void Dispose(bool disposing) {
            if (disposing && m_menu != null) {
                m_menu.Dispose();
                m_menu = null;
            }
            base.Dispose(disposing);
        }
    }
}
