/*
 * Holds the program's colour scheme as mutable static fields with light-grey defaults, so a new
 * value is seen at once by any code that reads it. ColorOptionsDlg reads and writes thirteen of
 * these fields. ChildBgClr, GridHdrBgClr and GridHdrFgClr are not among its swatches, so that
 * dialog never changes them.
 */
using System.Drawing;

/// <summary>
/// The colour scheme of the program. Edited in ColorOptionsDlg, saved in App.Config
/// (MainForm.XferAppSettings) and applied to forms by ColorMgr.UpdateColors.
/// </summary>
public static class Clr
{
    public static Color FormBgClr = Color.FromArgb(240, 240, 240);
    public static Color FormFgClr = Color.FromArgb(0, 0, 0);
    public static Color ButtonBgClr = Color.FromArgb(225, 225, 225);
    public static Color ButtonFgClr = Color.FromArgb(0, 0, 0);
    public static Color MenuBgClr = Color.FromArgb(240, 240, 240);
    public static Color MenuItemBgClr = Color.FromArgb(240, 240, 240);
    public static Color MenuItemFgClr = Color.FromArgb(0, 0, 0);
    public static Color MenuItemHiliteBgClr = Color.FromArgb(179, 215, 243);
    public static Color MenuItemHiliteFgClr = Color.FromArgb(0, 0, 0);
    public static Color TabBgClr = Color.FromArgb(225, 225, 225);
    public static Color TabTextClr = Color.FromArgb(0, 0, 0);
    public static Color TabHiliteBgClr = Color.FromArgb(255, 255, 255);
    public static Color TabHiliteTextClr = Color.FromArgb(0, 0, 0);
    /// <summary>
    /// A darker grey (171) than the form background (240), so a child area stands out from the form
    /// around it.
    /// </summary>
    public static Color ChildBgClr = Color.FromArgb(171, 171, 171);
    public static Color GridHdrBgClr = Color.FromArgb(225, 225, 225);
    public static Color GridHdrFgClr = Color.FromArgb(0, 0, 0);
}
