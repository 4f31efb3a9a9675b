using System;
using System.Drawing;
using System.Windows.Forms;

namespace BelriTia
{
    /// <summary>
    /// Message boxes in the program's colours. While m_autoResponseEnable is set (a remote request
    /// is running) no box is shown: the message goes to the console and the default button is the
    /// answer.
    /// </summary>
    public static class MsgBox
    {
        public static Color m_backColor = SystemColors.Control;
        public static Color m_foreColor = SystemColors.ControlText;
        public static Color m_buttonBackColor = SystemColors.Control;
        public static Color m_buttonForeColor = SystemColors.ControlText;

        public static bool m_autoResponseEnable = false;

        // default button of a Yes/No box
        public enum YESNOOPT
        {
            MSGBOX3_YN,     // Yes
            MSGBOX2_NO      // No
        }

        // The int argument of YesNo/OKCancel selects the icon: 0 = question/information, 1 =
        // warning, 2 = error.
        private static MessageBoxIcon IconOf(int icon, MessageBoxIcon normal)
        {
            if (icon == 1) return MessageBoxIcon.Warning;
            if (icon == 2) return MessageBoxIcon.Error;
            return normal;
        }

        public static void OK(string msg)
        {
            OK(msg, Application.ProductName);
        }

        public static void OK(string msg, string title)
        {
            Show(msg, title, MessageBoxIcon.None, 0, DialogResult.OK);
        }

        public static bool YesNo(string msg)
        {
            return YesNo(msg, Application.ProductName);
        }

        public static bool YesNo(string msg, string title)
        {
            return YesNo(msg, title, 0);
        }

        public static bool YesNo(string msg, string title, int icon)
        {
            return Show(msg, title, IconOf(icon, MessageBoxIcon.Question), 0, DialogResult.Yes, DialogResult.No) == DialogResult.Yes;
        }

        public static bool YesNo(string msg, string title, YESNOOPT opt)
        {
            int defaultButton = opt == YESNOOPT.MSGBOX2_NO ? 1 : 0;
            return Show(msg, title, MessageBoxIcon.Question, defaultButton, DialogResult.Yes, DialogResult.No) == DialogResult.Yes;
        }

        public static bool OKCancel(string msg)
        {
            return OKCancel(msg, Application.ProductName);
        }

        public static bool OKCancel(string msg, string title)
        {
            return OKCancel(msg, title, 0);
        }

        public static bool OKCancel(string msg, string title, int icon)
        {
            return Show(msg, title, IconOf(icon, MessageBoxIcon.Information), 0, DialogResult.OK, DialogResult.Cancel) == DialogResult.OK;
        }

        // Returns 1 for Yes, 0 for No, 2 for Cancel.
        public static int YesNoCancel(string msg, string title)
        {
            DialogResult r = Show(msg, title, MessageBoxIcon.Question, 0, DialogResult.Yes, DialogResult.No, DialogResult.Cancel);
            if (r == DialogResult.Yes) return 1;
            if (r == DialogResult.No) return 0;
            return 2;
        }

        private static DialogResult Show(string msg, string title, MessageBoxIcon icon, int defaultButton, params DialogResult[] buttons)
        {
            if (m_autoResponseEnable)
            {
                Console.WriteLine("{0}: {1} [{2}]", title, msg, buttons[defaultButton]);
                return buttons[defaultButton];
            }

            using (Form f = new Form())
            {
                f.Text = title;
                f.FormBorderStyle = FormBorderStyle.FixedDialog;
                f.StartPosition = FormStartPosition.CenterParent;
                f.MinimizeBox = false;
                f.MaximizeBox = false;
                f.ShowInTaskbar = false;
                f.AutoSize = true;
                f.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                f.BackColor = m_backColor;
                f.ForeColor = m_foreColor;

                TableLayoutPanel table = new TableLayoutPanel();
                table.AutoSize = true;
                table.ColumnCount = 2;
                table.RowCount = 2;
                table.Padding = new Padding(10);

                Icon sysIcon = null;
                if (icon == MessageBoxIcon.Warning) sysIcon = SystemIcons.Warning;
                else if (icon == MessageBoxIcon.Error) sysIcon = SystemIcons.Error;
                else if (icon == MessageBoxIcon.Question) sysIcon = SystemIcons.Question;
                else if (icon == MessageBoxIcon.Information) sysIcon = SystemIcons.Information;
                if (sysIcon != null)
                {
                    PictureBox pb = new PictureBox();
                    pb.Image = sysIcon.ToBitmap();
                    pb.SizeMode = PictureBoxSizeMode.AutoSize;
                    pb.Margin = new Padding(0, 0, 10, 0);
                    table.Controls.Add(pb, 0, 0);
                }

                Label label = new Label();
                label.Text = msg;
                label.AutoSize = true;
                label.MaximumSize = new Size(600, 0);
                label.Margin = new Padding(0, 6, 0, 12);
                table.Controls.Add(label, 1, 0);

                FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
                buttonPanel.AutoSize = true;
                buttonPanel.Anchor = AnchorStyles.Right;
                buttonPanel.FlowDirection = FlowDirection.LeftToRight;
                for (int i = 0; i < buttons.Length; i++)
                {
                    Button b = new Button();
                    b.Text = buttons[i].ToString();
                    b.DialogResult = buttons[i];
                    b.BackColor = m_buttonBackColor;
                    b.ForeColor = m_buttonForeColor;
                    buttonPanel.Controls.Add(b);
                    if (i == defaultButton)
                        f.AcceptButton = b;
                    if (i == buttons.Length - 1)
                        f.CancelButton = b;
                }
                table.Controls.Add(buttonPanel, 0, 1);
                table.SetColumnSpan(buttonPanel, 2);
                f.Controls.Add(table);
                f.Shown += (s, e) => ((Button)f.AcceptButton).Focus();

                DialogResult r = f.ShowDialog();
                // closing with the window's X counts as the last button (No/Cancel)
                if (Array.IndexOf(buttons, r) < 0)
                    r = buttons[buttons.Length - 1];
                return r;
            }
        }
    }
}
