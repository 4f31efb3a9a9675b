using System;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// MRU list whose entries sit directly in the owner menu, in place of the recent-files item;
    /// that item is shown (grayed) only while the list is empty.
    /// </summary>
    public class MruStripMenuInline : MruStripMenu {
        protected ToolStripMenuItem m_ownerMenu;

        public MruStripMenuInline(ToolStripMenuItem ownerMenu, ToolStripMenuItem recentItem, ClickedHandler clickedHandler,
            string registryKey, int maxEntries)
            : base(recentItem, clickedHandler, registryKey, maxEntries) {
            m_ownerMenu = ownerMenu;
            PlaceMenuItems();
        }

        protected override void PlaceMenuItems() {
            // The base constructor loads the list before m_ownerMenu is set.
            if (m_ownerMenu == null) {
                return;
            }
            int index = m_ownerMenu.DropDownItems.IndexOf(m_recentItem);
            for (int i = 0; i < m_menuItems.Count; i++) {
                m_ownerMenu.DropDownItems.Insert(index + 1 + i, m_menuItems[i]);
            }
            m_recentItem.Visible = m_menuItems.Count == 0;
            m_recentItem.Enabled = false;
        }
    }
}
