/*
 * Edits part of the colour scheme. It shows one clickable swatch per colour and writes each pick
 * straight into the static Clr fields. Each change goes through ApplyColors, which stores the
 * colours, calls the owner's callback, recolours this dialog and repaints the swatches. The
 * colours are captured once when the dialog opens. Cancel writes that snapshot back through the
 * same path, while OK keeps whatever is in Clr. Index i means the same colour in COLOR_NAMES,
 * GetColors, SetColors and m_colorButtons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Edits the colour scheme (the Clr colours saved in App.Config). Every change is applied at
    /// once and the callback repaints the main window; Cancel puts the starting colours back.
    /// </summary>
    public class ColorOptionsDlg : DlgBase
    {
        private Util.CallbackB m_updateColors;
        /// <summary>
        /// Taken in the constructor before any edit can happen, so Cancel always restores the
        /// scheme as it was when the dialog opened.
        /// </summary>
        private Color[] m_startColors;

        // in the order of GetColors/SetColors
        private static readonly string[] COLOR_NAMES = {
            "Form Background", "Form Text", "Button Background", "Button Text", "Menu Background",
            "Menu Item Background", "Menu Item Text", "Menu Item Highlight Background", "Menu Item Highlight Text",
            "Tab Text", "Tab Background", "Tab Highlight Background", "Tab Highlight Text" };

        private Button[] m_colorButtons;

        public ColorOptionsDlg(MainForm mainForm, Util.CallbackB updateColors)
        {
            m_updateColors = updateColors;
            m_startColors = GetColors();
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            Owner = mainForm;
            ColorMgr.UpdateColors(this);
            // Comes after ColorMgr.UpdateColors, so the swatch colours are set last and are not
            // replaced by the button colours.
            ShowColors();
        }

        /// <summary>
        /// The array positions must match SetColors and COLOR_NAMES. A mismatch would write a
        /// picked colour into the wrong Clr field or label it wrongly.
        /// </summary>
        private static Color[] GetColors()
        {
            return new Color[] {
                Clr.FormBgClr, Clr.FormFgClr, Clr.ButtonBgClr, Clr.ButtonFgClr, Clr.MenuBgClr,
                Clr.MenuItemBgClr, Clr.MenuItemFgClr, Clr.MenuItemHiliteBgClr, Clr.MenuItemHiliteFgClr,
                Clr.TabTextClr, Clr.TabBgClr, Clr.TabHiliteBgClr, Clr.TabHiliteTextClr };
        }

        private static void SetColors(Color[] colors)
        {
            Clr.FormBgClr = colors[0];
            Clr.FormFgClr = colors[1];
            Clr.ButtonBgClr = colors[2];
            Clr.ButtonFgClr = colors[3];
            Clr.MenuBgClr = colors[4];
            Clr.MenuItemBgClr = colors[5];
            Clr.MenuItemFgClr = colors[6];
            Clr.MenuItemHiliteBgClr = colors[7];
            Clr.MenuItemHiliteFgClr = colors[8];
            Clr.TabTextClr = colors[9];
            Clr.TabBgClr = colors[10];
            Clr.TabHiliteBgClr = colors[11];
            Clr.TabHiliteTextClr = colors[12];
        }

        private void ShowColors()
        {
            Color[] colors = GetColors();
            for (int i = 0; i < colors.Length; i++)
            {
                // The swatch keeps its own colour whatever the scheme does to buttons.
                m_colorButtons[i].BackColor = colors[i];
                m_colorButtons[i].FlatStyle = FlatStyle.Flat;
            }
        }

        private void ApplyColors(Color[] colors)
        {
            SetColors(colors);
            // The owner's callback runs before this dialog recolours itself.
            m_updateColors(true);
            ColorMgr.UpdateColors(this);
            ShowColors();
        }

        private void ColorButton_Click(object sender, EventArgs e)
        {
            // The clicked button's position in m_colorButtons is also its index in COLOR_NAMES and
            // GetColors.
            int inx = Array.IndexOf(m_colorButtons, sender);
            Color[] colors = GetColors();
            ColorDialog dlg = new ColorDialog();
            dlg.Color = colors[inx];
            dlg.FullOpen = true;
            // A cancelled picker leaves the scheme and the swatches untouched.
            if (dlg.ShowDialog(this) != DialogResult.OK)
                return;
            colors[inx] = dlg.Color;
            ApplyColors(colors);
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // The picked colours are already in Clr, so OK only has to close.
            Close();
        }

        protected override void cancelButton_Click(object sender, EventArgs e)
        {
            ApplyColors(m_startColors);
            Close();
        }

        /// <summary>
        /// Adds a label and a 60x22 swatch for each name, in rows 28 pixels apart starting at y 15.
        /// With 13 names the OK/Cancel row sits at y = 25 + 364 = 389, and the dialog is 389 + 45 =
        /// 434 high.
        /// </summary>
        private void InitializeComponent()
        {
            BeginLayout();
            m_colorButtons = new Button[COLOR_NAMES.Length];
            for (int i = 0; i < COLOR_NAMES.Length; i++)
            {
                AddLabel(COLOR_NAMES[i], 15, 15 + 28 * i);
                m_colorButtons[i] = AddButton("", "ColorButton" + i.ToString(), 230, 15 + 28 * i, new EventHandler(ColorButton_Click), 60, 22);
            }
            int y = 25 + 28 * COLOR_NAMES.Length;

            AddOKCancel(60, 160, y, new EventHandler(OKButton_Click));
            EndLayout(310, y + 45, false, "ColorOptionsDlg", "Color Options");
        }
    }
}
