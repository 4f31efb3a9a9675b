using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// What the hand-laid-out dialogs share: the layout helpers, OK/Cancel, and for the dialogs
    /// that edit a named list the rows of the list (Edit List...) and of the name (Save).
    /// </summary>
    public class DlgBase : Form
    {
        protected bool m_loading = false;

        protected ComboBox DefinedCB;
        protected TextBox NameTB;
        protected Button OKButton;
        protected Button cancelButton;

        protected virtual void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Fills DefinedCB with list and selects the current entry (none if it is not listed).
        /// </summary>
        protected void ShowList<T>(List<T> list, Predicate<T> current)
        {
            m_loading = true;
            DefinedCB.Items.Clear();
            foreach (T item in list)
                DefinedCB.Items.Add(item);
            DefinedCB.SelectedIndex = list.FindIndex(current);
            m_loading = false;
        }

        /// <summary>
        /// Stores copy in list under its name; an entry of the same name is replaced. Without a
        /// name nothing is stored and the user is asked for a name for the what.
        /// </summary>
        protected static bool SaveToList<T>(List<T> list, T copy, Func<T, string> nameOf, string listName, ref bool sort,
            string what, string caption)
        {
            if (nameOf(copy) == "")
            {
                MsgBox.OK("Please enter a name for the " + what + ".", caption);
                return false;
            }
            int inx = list.FindIndex(x => nameOf(x) == nameOf(copy));
            if (inx >= 0)
                list[inx] = copy;
            else
                Util.AddItemToSortedList<T>(copy, list, listName, false, ref sort);
            return true;
        }

        /// <summary>
        /// Edits list in the list editor; unless it is cancelled, list and sort take its results.
        /// </summary>
        protected bool EditList<T>(ref List<T> list, ref bool sort, ListDlg<T>.RenameCallback rename, ListDlg<T>.DefaultCallback defaults)
        {
            var listDlg = new ListDlg<T>(list, sort, rename, defaults);
            listDlg.ShowDialog(this);
            if (listDlg.m_cancel)
                return false;
            list = new List<T>(listDlg.m_list);
            sort = listDlg.m_sort;
            return true;
        }

        #region layout

        protected void BeginLayout()
        {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// A dialog with a control box shows only the close box in it.
        /// </summary>
        protected void EndLayout(int width, int height, bool controlBox, string name, string text)
        {
            ClientSize = new Size(width, height);
            ControlBox = controlBox;
            MaximizeBox = MinimizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = name;
            Text = text;
            ResumeLayout(false);
            PerformLayout();
        }

        protected Label AddLabel(string text, int x, int y)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(x, y + 3);
            label.Text = text;
            Controls.Add(label);
            return label;
        }

        protected TextBox AddTextBox(string name, int x, int y, int width)
        {
            TextBox tb = new TextBox();
            tb.Name = name;
            tb.Location = new Point(x, y);
            tb.Size = new Size(width, 21);
            Controls.Add(tb);
            return tb;
        }

        protected ComboBox AddComboBox(string name, int x, int y, int width)
        {
            ComboBox cb = new ComboBox();
            cb.Name = name;
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Location = new Point(x, y);
            cb.Size = new Size(width, 23);
            Controls.Add(cb);
            return cb;
        }

        protected CheckBox AddCheck(string text, string name, int x, int y)
        {
            CheckBox check = new CheckBox();
            check.AutoSize = true;
            check.Name = name;
            check.Location = new Point(x, y);
            check.Text = text;
            Controls.Add(check);
            return check;
        }

        protected Button AddButton(string text, string name, int x, int y, EventHandler click, int width = 80, int height = 28)
        {
            Button button = new Button();
            button.Name = name;
            button.Location = new Point(x, y);
            button.Size = new Size(width, height);
            button.Text = text;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// OK and Cancel, which Enter and Escape click; Cancel runs cancelButton_Click.
        /// </summary>
        protected void AddOKCancel(int okX, int cancelX, int y, EventHandler ok, int width = 80, int height = 28)
        {
            OKButton = AddButton("OK", "OKButton", okX, y, ok, width, height);
            cancelButton = AddButton("Cancel", "cancelButton", cancelX, y, new EventHandler(cancelButton_Click), width, height);
            AcceptButton = OKButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// The rows of the named list and of the name, the combo box and the text box starting at x.
        /// </summary>
        protected void AddListRows(string label, int x, EventHandler listChanged, EventHandler editList, EventHandler save)
        {
            AddLabel(label, 15, 15);
            DefinedCB = AddComboBox("DefinedCB", x, 15, 220);
            DefinedCB.SelectedIndexChanged += listChanged;
            AddButton("Edit List...", "EditListButton", x + 230, 12, editList);
            AddLabel("Name", 15, 48);
            NameTB = AddTextBox("NameTB", x, 48, 220);
            AddButton("Save", "SaveButton", x + 230, 45, save);
        }

        #endregion
    }
}
