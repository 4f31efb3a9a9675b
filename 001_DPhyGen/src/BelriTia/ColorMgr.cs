using System.Windows.Forms;

namespace BelriTia
{
    /// <summary>
    /// Applies the Clr colour scheme to a form and its controls. Controls that are not set here
    /// take the colours of their parent.
    /// </summary>
    public static class ColorMgr
    {
        public static void UpdateColors(Form form)
        {
            form.BackColor = Clr.FormBgClr;
            form.ForeColor = Clr.FormFgClr;
            foreach (Control c in Util.BuildControlList(form.Controls))
            {
                if (c is Button)
                {
                    Button b = (Button)c;
                    b.UseVisualStyleBackColor = false;
                    b.BackColor = Clr.ButtonBgClr;
                    b.ForeColor = Clr.ButtonFgClr;
                }
                else if (c is ToolStrip)
                {
                    c.BackColor = Clr.MenuBgClr;
                    c.ForeColor = Clr.MenuItemFgClr;
                }
                else if (c is TabPage)
                {
                    ((TabPage)c).UseVisualStyleBackColor = false;
                    c.BackColor = Clr.FormBgClr;
                    c.ForeColor = Clr.FormFgClr;
                }
                else if (c is MdiClient)
                {
                    c.BackColor = Clr.ChildBgClr;
                }
            }
            form.Invalidate(true);
        }
    }
}
