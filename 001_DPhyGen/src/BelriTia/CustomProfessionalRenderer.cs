using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelriTia {
    /// <summary>
    /// Tool strip renderer that draws a hilite line of the given width along the strip's top and
    /// bottom edges (0 = none) and hilites the selected menu item in the Clr menu hilite colors.
    /// </summary>
    public class CustomProfessionalRenderer : ToolStripProfessionalRenderer {
        public float topEdgeHiliteWidth = 0;
        public float bottomEdgeHiliteWidth = 0;

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e) {
            // drop-down menus keep their usual frame under the edge lines
            if (e.ToolStrip is ToolStripDropDown) {
                base.OnRenderToolStripBorder(e);
            }
            Rectangle r = e.AffectedBounds;
            using (SolidBrush b = new SolidBrush(Clr.MenuItemHiliteBgClr)) {
                if (topEdgeHiliteWidth > 0) {
                    e.Graphics.FillRectangle(b, r.Left, r.Top, r.Width, topEdgeHiliteWidth);
                }
                if (bottomEdgeHiliteWidth > 0) {
                    e.Graphics.FillRectangle(b, r.Left, r.Bottom - bottomEdgeHiliteWidth, r.Width, bottomEdgeHiliteWidth);
                }
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e) {
            if (e.Item.Selected || e.Item.Pressed) {
                using (SolidBrush b = new SolidBrush(Clr.MenuItemHiliteBgClr)) {
                    e.Graphics.FillRectangle(b, new Rectangle(Point.Empty, e.Item.Size));
                }
            } else {
                base.OnRenderMenuItemBackground(e);
            }
        }

        protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e) {
            if (e.Item is ToolStripMenuItem && (e.Item.Selected || e.Item.Pressed)) {
                e.TextColor = Clr.MenuItemHiliteFgClr;
            }
            base.OnRenderItemText(e);
        }
    }
}
