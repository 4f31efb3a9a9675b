/*
 * An About dialog filled from the executing assembly's attributes and version. It has one
 * multi-line label and an OK button. Attributes that are missing, or lines that would be empty,
 * are left out rather than shown as blank lines.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Shows product, version, copyright, company and description of the running program.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            // Falls back to the assembly's simple name when it has no product attribute.
            string product = Attr<AssemblyProductAttribute>(asm)?.Product ?? asm.GetName().Name;
            string[] lines = {
                product,
                "Version " + asm.GetName().Version.ToString(),
                Attr<AssemblyCopyrightAttribute>(asm)?.Copyright ?? "",
                Attr<AssemblyCompanyAttribute>(asm)?.Company ?? "",
                Attr<AssemblyDescriptionAttribute>(asm)?.Description ?? "",
            };

            Text = "About " + product;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 190);

            Label label = new Label();
            label.Location = new Point(16, 16);
            label.Size = new Size(308, 120);
            label.Text = string.Join(Environment.NewLine, Array.FindAll(lines, x => x != ""));

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(249, 150);
            okButton.DialogResult = DialogResult.OK;

            Controls.Add(label);
            Controls.Add(okButton);
            AcceptButton = okButton;
            // Enter and Escape both close the dialog through OK.
            CancelButton = okButton;
            ColorMgr.UpdateColors(this);
        }

        /// <summary>
        /// Returns null when the assembly has no attribute of type T, which the ?. operators in the
        /// constructor turn into the fallbacks.
        /// </summary>
        private static T Attr<T>(Assembly asm) where T : Attribute
        {
            return (T)Attribute.GetCustomAttribute(asm, typeof(T));
        }
    }
}
