using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace BelriTia {
    /// <summary>
    /// Most-recently-used file list shown as the drop-down of one menu item, newest first, at most
    /// maxEntries files. The list is read from and saved to the values File1..FileN of a registry
    /// key under HKEY_CURRENT_USER. A click calls the handler with the entry's 0-based number.
    /// </summary>
    public class MruStripMenu {
        public delegate void ClickedHandler(int number, string filename);

        protected ToolStripMenuItem m_recentItem;
        protected ClickedHandler m_clickedHandler;
        protected int m_maxEntries;
        protected List<string> m_files = new List<string>();
        protected List<ToolStripMenuItem> m_menuItems = new List<ToolStripMenuItem>();

        public MruStripMenu(ToolStripMenuItem recentItem, ClickedHandler clickedHandler, string registryKey, int maxEntries) {
            m_recentItem = recentItem;
            m_clickedHandler = clickedHandler;
            m_maxEntries = maxEntries;
            LoadFromRegistry(registryKey);
        }

        public void AddFile(string filename) {
            if (string.IsNullOrEmpty(filename)) {
                return;
            }
            string full = Path.GetFullPath(filename);
            int index = m_files.FindIndex(x => string.Equals(x, full, StringComparison.OrdinalIgnoreCase));
            if (index >= 0) {
                m_files.RemoveAt(index);
            }
            m_files.Insert(0, full);
            if (m_files.Count > m_maxEntries) {
                m_files.RemoveRange(m_maxEntries, m_files.Count - m_maxEntries);
            }
            UpdateMenu();
        }

        public void RemoveFile(int number) {
            if (number >= 0 && number < m_files.Count) {
                m_files.RemoveAt(number);
                UpdateMenu();
            }
        }

        public void SetFirstFile(int number) {
            if (number > 0 && number < m_files.Count) {
                string fn = m_files[number];
                m_files.RemoveAt(number);
                m_files.Insert(0, fn);
                UpdateMenu();
            }
        }

        public void RemoveAll() {
            m_files.Clear();
            UpdateMenu();
        }

        public void LoadFromRegistry(string registryKey) {
            m_files.Clear();
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKey)) {
                if (key != null) {
                    for (int i = 1; i <= m_maxEntries; i++) {
                        string fn = key.GetValue("File" + i) as string;
                        if (string.IsNullOrEmpty(fn)) {
                            break;
                        }
                        m_files.Add(fn);
                    }
                }
            }
            UpdateMenu();
        }

        public void SaveToRegistry(string registryKey) {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKey)) {
                for (int i = 1; i <= m_maxEntries; i++) {
                    if (i <= m_files.Count) {
                        key.SetValue("File" + i, m_files[i - 1]);
                    } else {
                        key.DeleteValue("File" + i, false);
                    }
                }
            }
        }

        protected void UpdateMenu() {
            foreach (ToolStripMenuItem mi in m_menuItems) {
                if (mi.Owner != null) mi.Owner.Items.Remove(mi);
                mi.Dispose();
            }
            m_menuItems.Clear();
            for (int i = 0; i < m_files.Count; i++) {
                string text = string.Format("&{0} {1}", i + 1, ShortenPath(m_files[i]));
                ToolStripMenuItem mi = new ToolStripMenuItem(text);
                mi.Tag = i;
                mi.ToolTipText = m_files[i];
                mi.Click += new EventHandler(OnMenuItemClick);
                m_menuItems.Add(mi);
            }
            PlaceMenuItems();
        }

        // Puts the entries under the recent-files item; grayed out while the list is empty.
        protected virtual void PlaceMenuItems() {
            m_recentItem.DropDownItems.AddRange(m_menuItems.ToArray());
            m_recentItem.Enabled = m_files.Count > 0;
        }

        private void OnMenuItemClick(object sender, EventArgs e) {
            int number = (int)((ToolStripMenuItem)sender).Tag;
            m_clickedHandler(number, m_files[number]);
        }

        // Long paths keep the root and the file name, e.g. "C:\...\dir\file.cfg".
        private static string ShortenPath(string fn) {
            const int maxLen = 60;
            if (fn.Length <= maxLen) {
                return fn;
            }
            string root = Path.GetPathRoot(fn);
            string name = Path.GetFileName(fn);
            string dir = Path.GetFileName(Path.GetDirectoryName(fn));
            string shortFn = Path.Combine(Path.Combine(root + "...", dir), name);
            return shortFn.Length < fn.Length ? shortFn : fn;
        }
    }
}
