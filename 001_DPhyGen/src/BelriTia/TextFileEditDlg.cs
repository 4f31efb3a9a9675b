/*
 * Shows a file's text in a dialog and lets the user edit it, either against a file on disk or as
 * text held inside a FileNamePlus marked as internal. The form keeps its own FileNamePlus:
 * SetControls pushes it into the controls, rereading the disk file when not editing and not
 * internal, and GetControls pulls the controls back into it. The m_lock flag keeps the change
 * handlers quiet while SetControls runs. Start/End Edit switches the text box between read-only
 * and writable, and ending an edit of a disk file can save it through SaveToFile. OK stores the
 * controls and sets m_changed, while Cancel may first ask before discarding. PreviewKey adds
 * control-key caret moves and line cutting while editing, and UpdateCmdEditMenu builds a context
 * menu of script templates that are inserted at the caret.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BelriTia
{
    public class TextFileEditDlg : Form
    {
        /// <summary>
        /// Set true while SetControls writes the controls, so the CheckedChanged and Leave handlers
        /// that test it do not treat those writes as user input.
        /// </summary>
        public bool m_lock = false;
        /// <summary>
        /// True while the text box is writable; SetControls uses it to choose between showing the
        /// stored text and rereading the file.
        /// </summary>
        public bool m_edit = false;
        /// <summary>
        /// Set by any key press, a browse, or leaving the file name box; Cancel asks before closing
        /// when this or m_textModified is set.
        /// </summary>
        public bool m_modified = false;
        /// <summary>
        /// Set by key presses in either text box and cleared when editing starts; EditButton_Click
        /// offers to save only when it is set.
        /// </summary>
        public bool m_textModified = false;
        /// <summary>
        /// Set true by OK and false by Cancel, so after the dialog closes it tells whether
        /// m_fileNamePlus holds accepted values.
        /// </summary>
        public bool m_changed = false;
        public bool m_queryDiscard = true;
        public bool m_querySave = true;
        public FileNamePlus m_fileNamePlus = new FileNamePlus();

        /// <summary>
        /// Context menu filled by UpdateCmdEditMenu with template items that
        /// CmdInsertTextMenu_Click inserts.
        /// </summary>
        ContextMenuStrip m_cmdEditStrip = new ContextMenuStrip();

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox TextBox;
        private System.Windows.Forms.Button ClearButton;
        private System.Windows.Forms.Button CmdCancelButton;
        private System.Windows.Forms.CheckBox InternalFileCheckBox;
        private System.Windows.Forms.Button CmdBrowseButton;
        private System.Windows.Forms.TextBox FileNameTextBox;
        private System.Windows.Forms.StatusStrip mainStatus;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.RadioButton ASCIIRadioButton;
        private System.Windows.Forms.RadioButton BinaryRadioButton;
        private System.Windows.Forms.Button EditButton;
        private System.Windows.Forms.Label EditingLabel;

        /// <summary>
        /// Builds the form, attaches key handlers and keeps a FileNamePlus made from the argument,
        /// replacing the one set by the field initializer; the controls are filled later by the
        /// Load handler.
        /// </summary>
        public TextFileEditDlg(string title, FileNamePlus fileNamePlus)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            ColorMgr.UpdateColors(this);

            Text = title;

            // The file name box gets two KeyDown handlers: the shared Util one and this form's,
            // which marks the dialog modified.
            FileNameTextBox.KeyDown += Util.TextBox_KeyDown;
            FileNameTextBox.Leave += FileNameTextBox_Leave;

            FileNameTextBox.KeyDown += TextBox_KeyDown;
            TextBox.KeyDown += TextBox_KeyDown;


            Util.SetTabStops(TextBox.Handle, 12);
            m_fileNamePlus = new FileNamePlus(fileNamePlus);
        }


        /// <summary>
        /// Fills the controls once the form loads and puts the caret at the start of the text.
        /// </summary>
        private void TextFileEditDlg_Load(object sender, EventArgs e)
        {
            SetControls(true);
        }

        /// <summary>
        /// Copies m_fileNamePlus and the edit state into the controls; initSelection moves the
        /// caret to the top.
        /// </summary>
        public void SetControls(bool initSelection)
        {
            m_lock = true;
            EditingLabel.Visible = m_edit;
            TextBox.ReadOnly = !m_edit;

            EditButton.Text = m_edit ? "End Edit" : "Start Edit";
            ClearButton.Enabled = m_edit;

            FileNameTextBox.Text = m_fileNamePlus.m_fileName;
            BinaryRadioButton.Checked = m_fileNamePlus.m_binary;
            ASCIIRadioButton.Checked = !m_fileNamePlus.m_binary;
            InternalFileCheckBox.Checked = m_fileNamePlus.m_internalFile;

            // While editing, or for an internal file, the stored text is shown; otherwise the file
            // is reread on every call, which is how ending an edit without saving returns to the
            // file's contents.
            if (m_edit || m_fileNamePlus.m_internalFile)
            {
                TextBox.Text = m_fileNamePlus.m_text;
            }
            else
            {

                // If file can't be read, display as blank
                string[] fileLines = FileIO.SplitFileByLine(m_fileNamePlus.m_fileName);
                if (fileLines != null)
                {
                    TextBox.Lines = fileLines;
                }
                else
                {
                    TextBox.Text = "";
                }
            }
           
            if (initSelection)
            {
                TextBox.SelectionLength = 0;
                TextBox.SelectionStart = 0;
            }

            m_lock = false;

        }

        /// <summary>
        /// Copies the controls back into m_fileNamePlus, the reverse of SetControls; ASCII is
        /// implied whenever Binary is not checked.
        /// </summary>
        public void GetControls()
        {
            m_fileNamePlus.m_fileName = FileNameTextBox.Text;
            m_fileNamePlus.m_binary = BinaryRadioButton.Checked;
            m_fileNamePlus.m_internalFile = InternalFileCheckBox.Checked;
            m_fileNamePlus.m_text = TextBox.Text;
        }


        /// <summary>
        /// Builds a submenu whose leaf items each carry one string and share one click handler.
        /// </summary>
        ToolStripMenuItem CreateMenu(EventHandler handler, string menuText, params string[] items)
        {
            ToolStripMenuItem newMenu = new ToolStripMenuItem();
            newMenu.Text = menuText;
            newMenu.DropDownItems.Clear();

            foreach (string item in items)
            {
                AddToMenu(item, newMenu, handler);
            }


            return newMenu;
        }

        /// <summary>
        /// Builds a submenu from menu items that already exist, for nesting submenus.
        /// </summary>
        ToolStripMenuItem CreateMenu(string menuText, params ToolStripMenuItem[] items)
        {
            ToolStripMenuItem newMenu = new ToolStripMenuItem();
            newMenu.Text = menuText;
            newMenu.DropDownItems.Clear();

            foreach (ToolStripMenuItem item in items)
            {
                newMenu.DropDownItems.Add(item);
            }

            return newMenu;
        }

        /// <summary>
        /// The click passes the new item as sender, so the handler can read the text to insert from
        /// it.
        /// </summary>
        void AddToMenu(string text, ToolStripMenuItem menu, EventHandler handler)
        {
            ToolStripMenuItem newMenu = new ToolStripMenuItem();
            newMenu.Text = text;
            newMenu.Click += handler.Invoke;
            menu.DropDownItems.Add(newMenu);
        }

        /// <summary>
        /// Rebuilds the whole template menu; clearing the strip first means repeated calls do not
        /// duplicate entries. Every leaf is wired to CmdInsertTextMenu_Click, so each string below
        /// is exactly the text inserted.
        /// </summary>
        private void UpdateCmdEditMenu()
        {
            m_cmdEditStrip.Items.Clear();

            ToolStripMenuItem templatesMenu = new ToolStripMenuItem();
            templatesMenu.DropDownItems.Clear();
            templatesMenu.Text = "Templates";

            string[] items;

            ToolStripMenuItem dataOutputMenu;
            ToolStripMenuItem outCmdMenu;
            ToolStripMenuItem outBurstSymMenu;
            ToolStripMenuItem outNonBurstLaneStateMenu;
            ToolStripMenuItem outCmdFileMenu;

            items = new[]
            {
                "[IF (<expr>)] [LOOP <loopCnt>] <Cmd>",
                "Cmd1",
                "LOOP 100 Cmd1",
                "IF ((var1 > 10) && (var1 < 20)) LOOP varCnt Cmd1"
            };
            outCmdMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Cmd", items);

            items = new[]
            {
                "[IF (<expr>)] [LOOP <loopCnt>] <Symbol List>",
                "55h 56h 57h 58h",
                "LOOP varCnt sym1 sym2 sym3 sym4",
                "IF (HS_MODE == 1) LOOP 10 1355h 12aah 1355h 12aah"
            };
            outBurstSymMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Burst Symbols", items);


            items = new[]
            {
                "[IF (<expr>)] [LOOP <loopCnt>] LANE_STATE <1-4 Lane States>",
                "LANE_STATE DIF1",
                "LOOP varCnt LANE_STATE DIF1 DIF1 DIF0 DIF0",
                "IF (ACTIVE_LANES == 2) LOOP 10 LANE_STATE varState1 varState2"
            };
            outNonBurstLaneStateMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Non-burst Lane State", items);


            items = new[]
{
                "[IF (<expr>)] CMD_FILE <file name>",
                "CMD_FILE \"c:/jobs/cmdfile1.txt\"",
            };
            outCmdFileMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Cmd File", items);


            // Groups the four output submenus and adds a plain ALIGN leaf beside them.
            dataOutputMenu = CreateMenu("Data Output", outCmdMenu, outBurstSymMenu, outNonBurstLaneStateMenu, outCmdFileMenu);
            AddToMenu("ALIGN", dataOutputMenu, CmdInsertTextMenu_Click);
            templatesMenu.DropDownItems.Add(dataOutputMenu);


            items = new[]
            {
                "[IF (<expr>)] DEFINE [GLOBAL] <varname> = <expr>",
                "DEFINE var1 = 8",
                "DEFINE GLOBAL var2 = (10.0 * var1)",
                "IF (ACTIVE_LANES == 1) DEFINE GLOBAL var3 = 18h"
            };
            dataOutputMenu = CreateMenu(CmdInsertTextMenu_Click, "User Variable Definition", items);
            templatesMenu.DropDownItems.Add(dataOutputMenu);


            items = new[]
            {
                "[IF (<expr>)] UNDEFINE <varname>",
                "UNDEFINE var1",
                "UNDEFINE ALL",
                "IF (var1 != 0) UNDEFINE var2"
            };
            dataOutputMenu = CreateMenu(CmdInsertTextMenu_Click, "User Variable Deletion", items);
            templatesMenu.DropDownItems.Add(dataOutputMenu);


            items = new[]
            {
                "[IF (<expr>)] <varname> = <expr>",
                "PAD_SYM = 13Ch",
                "var1 = var1 + 1",
                "IF (ACTIVE_LANES > 1) var2 = 2 * ACTIVE_LANES"
            };
            dataOutputMenu = CreateMenu(CmdInsertTextMenu_Click, "Variable Assignment", items);
            templatesMenu.DropDownItems.Add(dataOutputMenu);


            items = new[]
            {
                "CMD_START <cmd name>\r\n" +
                "    <script cmd>\r\n" +
                "CMD_END"
            };
            dataOutputMenu = CreateMenu(CmdInsertTextMenu_Click, "Cmd Definition", items);
            templatesMenu.DropDownItems.Add(dataOutputMenu);


            items = new[]
            {
                "CONFIG_START\r\n" +
                "    ALL_VOLT_COMMON = 0\r\n" +
                "    LOW_VOLTAGE0 = 0.0\r\n" +
                "    LOW_VOLTAGE1 = 0.0\r\n" +
                "    LOW_VOLTAGE2 = 0.0\r\n" +
                "    LOW_VOLTAGE3 = 0.0\r\n" +
                "    HIGH_VOLTAGE0 = 0.4\r\n" +
                "    HIGH_VOLTAGE1 = 0.4\r\n" +
                "    HIGH_VOLTAGE2 = 0.4\r\n" +
                "    HIGH_VOLTAGE3 = 0.4\r\n" +
                "    LANE_DELAY0 = 1e-9\r\n" +
                "    LANE_DELAY1 = 1e-9\r\n" +
                "    LANE_DELAY2 = 1e-9\r\n" +
                "    LANE_DELAY3 = 1e-9\r\n" +
                "    HS_FREQ = HS_G1A\r\n" +
                "CONFIG_END"
            };
            // Config Block offers two variants, one setting each lane separately and one setting
            // all lanes together.
            ToolStripMenuItem indivLanesMenu = CreateMenu(CmdInsertTextMenu_Click, "(Indiv. Lanes)", items);


            items = new[]
            {
                "CONFIG_START\r\n" +
                "    LOW_VOLTAGE = 0.0\r\n" +
                "    HIGH_VOLTAGE = 0.4\r\n" +
                "    LANE_DELAY = 1e-9\r\n" +
                "    HS_FREQ = HS_G1A\r\n" +
                "CONFIG_END"
            };
            ToolStripMenuItem commonLanesMenu = CreateMenu(CmdInsertTextMenu_Click, "(Common Lanes)", items);
            dataOutputMenu = CreateMenu("Config Block", indivLanesMenu, commonLanesMenu);
            templatesMenu.DropDownItems.Add(dataOutputMenu);

            m_cmdEditStrip.Items.Add(templatesMenu);

            // The renderer is replaced and then cast back to set its edge highlight widths.
            m_cmdEditStrip.Renderer = new CustomProfessionalRenderer();
            ((CustomProfessionalRenderer)(m_cmdEditStrip.Renderer)).topEdgeHiliteWidth = 0;
            ((CustomProfessionalRenderer)(m_cmdEditStrip.Renderer)).bottomEdgeHiliteWidth = 2;


        }

        /// <summary>
        /// Inserts the clicked item's text, which ToolStripItem.ToString returns, as whole lines.
        /// It does nothing unless editing. When the caret is inside a line, insertion moves to the
        /// start of the next line. For example, with text "abc" and the caret at 2, the next line
        /// index 1 equals Lines.Length, so a newline is appended first and the template goes in at
        /// index 5.
        /// </summary>
        void CmdInsertTextMenu_Click(object sender, System.EventArgs e)
        {
            if (m_edit == false) return;
            int sel = TextBox.SelectionStart;
            if (TextBox.GetFirstCharIndexOfCurrentLine() < sel)
            {
                int line = TextBox.GetLineFromCharIndex(sel);
                line += 1;
                // A line past the end has no first-character index, so a newline is appended to
                // create it.
                if (line == TextBox.Lines.Length)
                {
                    TextBox.Text += Environment.NewLine;
                }
                sel = TextBox.GetFirstCharIndexFromLine(line);
            }
            string text = TextBox.Text;
            TextBox.Text = text.SafeSubString(0, sel) + sender.ToString() + Environment.NewLine + text.SafeSubString(sel, text.Length - sel);
            // The caret is left at the start of the inserted text, which is scrolled into view.
            TextBox.SelectionStart = sel;
            TextBox.SelectionLength = 0;
            TextBox.ScrollToCaret();
        }

        public void Status(string msg)
        {
            statusLabel.Text = msg;
        }

        /// <summary>
        /// Only a successful browse changes the name, but the dialog is marked modified either way.
        /// SetControls runs first to show the name and load that file, then GetControls reads it
        /// all back, including the loaded text.
        /// </summary>
        private void BrowseButton_Click(object sender, EventArgs e)
        {
            
            string file = "";
            if (FileIO.BrowseOpenFile(FileNameTextBox.Text, true, ref file, new string[]{"txt"}))
            {
                m_fileNamePlus.m_fileName = file;
            }
            m_modified = true;
            SetControls(false);
            GetControls();
        }

        /// <summary>
        /// The reverse order of BrowseButton_Click: the typed name is read in first, then
        /// SetControls reloads the view from it.
        /// </summary>
        private void FileNameTextBox_Leave(object sender, EventArgs e)
        {
            if (m_lock) return;
            m_modified = true;
            GetControls();
            SetControls(false);
        }

        public int CmdTextCharInx(int lineInx, int charInx)
        {
            if (lineInx < 0) return 0;  // Note: 'return' not 'break'
            int lastLine = TextBox.Lines.Count() - 1;
            if (lineInx > lastLine)
            {
                lineInx = lastLine;
                charInx = CmdTextLineLength(lineInx);
            }
            if (lineInx < 0) return 0;

            int lineLength = CmdTextLineLength(lineInx);
            int startInx = TextBox.GetFirstCharIndexFromLine(lineInx);
            // The highest column allowed is length minus one, so on a line followed by a break it
            // can reach the '\n'.
            charInx = Math.Min(lineLength - 1, charInx);
            if (charInx < 0) charInx = 0;
            int charNum = startInx + charInx;
            return charNum;
        }


        public int CmdTextLineLength(int lineInx)
        {
            int lastLine = TextBox.Lines.Count() - 1;
            if (lineInx >= 0 && lineInx <= lastLine)
            {
                int start = TextBox.GetFirstCharIndexFromLine(lineInx);
                int last = TextBox.Text.Length;
                // WordWrap is off, so the control's line numbers match the entries of Lines that
                // these indexes rely on.
                if (lineInx < lastLine)
                {
                    last = TextBox.GetFirstCharIndexFromLine(lineInx + 1);
                    int len = last - start;
                    return len;
                }
                else
                {
                    int len = last - start + 1; // lastLine
                    return len;
                }
            }
            return 0;
        }

        /// <summary>
        /// Handles control keys for the text box while editing and does nothing otherwise. Ctrl+S
        /// is marked handled and goes no further.
        /// </summary>
        public void PreviewKey(Object sender, ref KeyEventArgs e)
        {
            if (m_edit == false) return;
            if (e.Control)
            {
                if (e.KeyCode.ToString() == "S")
                {
                    e.Handled = true;
                    return;
                }
            }
            if (TextBox.Focused)
            {
                // textbox is text box for text preview in this module
                try
                {
                    int sel = TextBox.SelectionStart;
                    int line0 = TextBox.GetFirstCharIndexOfCurrentLine();
                    // Column of the caret within its line, kept when moving up or down.
                    int charInx = sel - line0; // position within the line
                    int line = TextBox.GetLineFromCharIndex(sel);
                    int lastLine = TextBox.Lines.Count() - 1;
                    // N and P move down and up a line, and F and B move right and left a column.
                    // All go through CmdTextCharInx, so moves past the ends of the text are
                    // clamped.
                    if (e.Control)
                    {
                        if (e.KeyCode.ToString() == "N")
                        {
                            TextBox.SelectionStart = CmdTextCharInx(line + 1, charInx);
                            TextBox.SelectionLength = 0;

                        }
                        else if (e.KeyCode.ToString() == "P")
                        {
                            TextBox.SelectionStart = CmdTextCharInx(line - 1, charInx);
                            TextBox.SelectionLength = 0;
                        }
                        else if (e.KeyCode.ToString() == "F")
                        {
                            TextBox.SelectionStart = CmdTextCharInx(line, charInx + 1);
                            TextBox.SelectionLength = 0;
                        }
                        else if (e.KeyCode.ToString() == "B")
                        {
                            TextBox.SelectionStart = CmdTextCharInx(line, charInx - 1);
                            TextBox.SelectionLength = 0;
                        }
                    }
                    if (e.Control)
                    {
                        if (e.KeyCode.ToString() == "E")
                        {
                            int last = CmdTextCharInx(line, 10000);
                            TextBox.SelectionStart = last - 1;
                            TextBox.SelectionLength = 0;
                        }
                    }
                    if (e.Control)
                    {
                        if (e.KeyCode.ToString() == "A")
                        {
                            int first = CmdTextCharInx(line, 0);
                            TextBox.SelectionStart = first;
                            TextBox.SelectionLength = 0;
                        }
                    }
                    if (e.Control)
                    {
                        // Cuts from the caret to the end of the line. At a '\r' the line break is
                        // removed, joining the next line. At a '\n' at the start of a line, the
                        // character before is dropped as well. Otherwise the rest of the line is
                        // replaced by a newline. For example, "abc\r\ndef" with the caret at 1
                        // becomes "a\r\ndef". A caret at the end of the text changes nothing.
                        if (e.KeyCode.ToString() == "K")
                        {
                            int len = CmdTextLineLength(line);
                            // On the last line this clamps to Text.Length, so nothing is kept
                            // after the cut.
                            int nextFirst = CmdTextCharInx(line + 1, 0);
                            string text = TextBox.Text;
                            if (sel < text.Length)
                            {
                                if (text[sel] == '\r')
                                {
                                    TextBox.Text = text.SafeSubString(0, sel) +
                                     text.SafeSubString(nextFirst, text.Length - nextFirst);

                                }
                                else if (text[sel] == '\n')
                                {
                                    if (line0 == sel)
                                    {
                                        TextBox.Text = text.SafeSubString(0, sel - 1) +
                                         text.SafeSubString(nextFirst, text.Length - nextFirst);
                                    }
                                }
                                else
                                {
                                    TextBox.Text = text.SafeSubString(0, sel) + Environment.NewLine +
                                     text.SafeSubString(nextFirst, text.Length - nextFirst);


                                }
                                TextBox.SelectionStart = sel;
                            }
                            TextBox.SelectionLength = 0;
                        }
                    }
                }
                catch { } // unexpected control input
            }
        }


        /// <summary>
        /// Stores the controls in m_fileNamePlus before closing; saving to disk is not done here.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e)
        {
            GetControls();
            m_changed = true;
            this.Close();
        }

        /// <summary>
        /// Asks for confirmation only when something was modified; a No answer keeps the dialog
        /// open.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {

            if (m_modified || m_textModified)
            {
                string str = "OK to discard changes?";
                if (!MsgBox.YesNo(str, "Confirm")) return;
            }
            m_changed = false;
            this.Close();
        }

        private void ASCIIRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_lock) return;
            Status("");
        }

        private void BinaryRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_lock) return;
            Status("");
        }

        /// <summary>
        /// The button is enabled only while editing, set by SetControls.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e)
        {
            // enabled when edit is true
            Status("");
            TextBox.Text = "";
        }

        /// <summary>
        /// Writes m_fileNamePlus to its file. force skips the overwrite prompt, and verbose reports
        /// progress in the status bar. Any existing file is deleted first, then either m_data is
        /// written as bytes or m_text is written as a string, depending on m_binary.
        /// </summary>
        public void SaveToFile(bool force, bool verbose)
        {

            if (verbose) Status("");

            string fileName = m_fileNamePlus.m_fileName;

            bool fileExists = System.IO.File.Exists(fileName);
            if (force == false && fileExists)
            {
                string str = String.Format("Overwrite existing contents for {0}?", fileName);
                if (!MsgBox.YesNo(str, "Confirm"))
                {
                    if (verbose) Status("Save canceled.");
                    return;
                }
            }


            FileIO.Delete(fileName);

            if (m_fileNamePlus.m_binary)
            {
                FileIO.FileWriteBytes(fileName, m_fileNamePlus.m_data);
            }
            else
            {
                FileIO.FileAppendString(fileName, m_fileNamePlus.m_text, false);
            }

            if (verbose) Status("File saved.");
        }

        /// <summary>
        /// Any key, navigation keys included, counts as a modification.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            m_modified = true;
            m_textModified = true;

        }

        /// <summary>
        /// Unchecking Internal File while not editing asks whether to load the disk file. No sets
        /// the flag back on, and SetControls then restores the box or shows the file's contents.
        /// Other changes only update m_fileNamePlus.
        /// </summary>
        private void InternalFileCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (m_lock) return;
            GetControls();
            if (m_edit == false && m_fileNamePlus.m_internalFile == false)
            {
                string str = "Okay to load file contents?";
                if (!MsgBox.YesNo(str, "Confirm")) m_fileNamePlus.m_internalFile = true;
                SetControls(false);

            }

        }

        /// <summary>
        /// Toggles editing. Ending an edit of a disk file with changed text asks whether to save:
        /// result 2 returns and leaves editing on, and otherwise GetControls stores the text, which
        /// result 1 then writes with force. Then SetControls rereads the file, so unsaved edits
        /// disappear from view. Starting an edit clears m_textModified.
        /// </summary>
        private void EditButton_Click(object sender, EventArgs e)
        {
            Status("");
            if (m_edit)
            {
                if (m_textModified && m_fileNamePlus.m_internalFile == false)
                {
                    // offer save as
                    string str = "Save changes to file (\"No\" discards edits and reverts to file)?";
                    int ret = MsgBox.YesNoCancel(str, "Confirm");
                    if (ret == 2) return;
                    GetControls();  // update the fileNamePlus with new text
                    if (ret == 1)
                    {
                        SaveToFile(true, true);
                    }
                }
                m_edit = false;
            }
            else
            {
                m_edit = true; 
                TextBox.Focus();
                m_textModified = false;
            }

            SetControls(true);
        }

        /// <summary>
        /// Releases the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. KeyPreview lets the form see keys before its controls. The text box
        /// accepts Return and Tab and has word wrap off. ControlBox is off, so the dialog is closed
        /// through OK or Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.TextBox = new System.Windows.Forms.TextBox();
            this.ClearButton = new System.Windows.Forms.Button();
            this.CmdCancelButton = new System.Windows.Forms.Button();
            this.InternalFileCheckBox = new System.Windows.Forms.CheckBox();
            this.CmdBrowseButton = new System.Windows.Forms.Button();
            this.FileNameTextBox = new System.Windows.Forms.TextBox();
            this.mainStatus = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.OKButton = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.ASCIIRadioButton = new System.Windows.Forms.RadioButton();
            this.BinaryRadioButton = new System.Windows.Forms.RadioButton();
            this.EditButton = new System.Windows.Forms.Button();
            this.EditingLabel = new System.Windows.Forms.Label();
            this.mainStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // TextBox
            // 
            this.TextBox.AcceptsReturn = true;
            this.TextBox.AcceptsTab = true;
            this.TextBox.AllowDrop = true;
            this.TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TextBox.HideSelection = false;
            this.TextBox.Location = new System.Drawing.Point(27, 26);
            this.TextBox.Multiline = true;
            this.TextBox.Name = "TextBox";
            this.TextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.TextBox.Size = new System.Drawing.Size(543, 263);
            this.TextBox.TabIndex = 17;
            this.TextBox.WordWrap = false;
            // 
            // ClearButton
            // 
            this.ClearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ClearButton.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.ClearButton.FlatAppearance.BorderSize = 2;
            this.ClearButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
            this.ClearButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Magenta;
            this.ClearButton.Location = new System.Drawing.Point(581, 154);
            this.ClearButton.Name = "ClearButton";
            this.ClearButton.Size = new System.Drawing.Size(56, 36);
            this.ClearButton.TabIndex = 25;
            this.ClearButton.TabStop = false;
            this.ClearButton.Text = "Clear";
            this.ClearButton.UseVisualStyleBackColor = true;
            this.ClearButton.Click += new System.EventHandler(this.ClearButton_Click);
            // 
            // CmdCancelButton
            // 
            this.CmdCancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.CmdCancelButton.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.CmdCancelButton.FlatAppearance.BorderSize = 2;
            this.CmdCancelButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
            this.CmdCancelButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Magenta;
            this.CmdCancelButton.Location = new System.Drawing.Point(318, 359);
            this.CmdCancelButton.Name = "CmdCancelButton";
            this.CmdCancelButton.Size = new System.Drawing.Size(74, 43);
            this.CmdCancelButton.TabIndex = 21;
            this.CmdCancelButton.TabStop = false;
            this.CmdCancelButton.Text = "Cancel";
            this.CmdCancelButton.UseVisualStyleBackColor = true;
            this.CmdCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // InternalFileCheckBox
            // 
            this.InternalFileCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.InternalFileCheckBox.AutoSize = true;
            this.InternalFileCheckBox.Location = new System.Drawing.Point(492, 323);
            this.InternalFileCheckBox.Name = "InternalFileCheckBox";
            this.InternalFileCheckBox.Size = new System.Drawing.Size(117, 24);
            this.InternalFileCheckBox.TabIndex = 23;
            this.InternalFileCheckBox.Text = "Internal File";
            this.InternalFileCheckBox.UseVisualStyleBackColor = true;
            this.InternalFileCheckBox.CheckedChanged += new System.EventHandler(this.InternalFileCheckBox_CheckedChanged);
            // 
            // CmdBrowseButton
            // 
            this.CmdBrowseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.CmdBrowseButton.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.CmdBrowseButton.FlatAppearance.BorderSize = 2;
            this.CmdBrowseButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
            this.CmdBrowseButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Magenta;
            this.CmdBrowseButton.Location = new System.Drawing.Point(446, 324);
            this.CmdBrowseButton.Name = "CmdBrowseButton";
            this.CmdBrowseButton.Size = new System.Drawing.Size(25, 20);
            this.CmdBrowseButton.TabIndex = 22;
            this.CmdBrowseButton.TabStop = false;
            this.CmdBrowseButton.Text = "...";
            this.CmdBrowseButton.UseVisualStyleBackColor = true;
            this.CmdBrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // FileNameTextBox
            // 
            this.FileNameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.FileNameTextBox.Location = new System.Drawing.Point(114, 324);
            this.FileNameTextBox.Name = "FileNameTextBox";
            this.FileNameTextBox.Size = new System.Drawing.Size(326, 26);
            this.FileNameTextBox.TabIndex = 18;
            // 
            // mainStatus
            // 
            this.mainStatus.GripMargin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.mainStatus.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.mainStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.mainStatus.Location = new System.Drawing.Point(0, 410);
            this.mainStatus.Name = "mainStatus";
            this.mainStatus.Size = new System.Drawing.Size(645, 30);
            this.mainStatus.TabIndex = 26;
            this.mainStatus.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.statusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.statusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.statusLabel.Size = new System.Drawing.Size(635, 25);
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "Status";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // OKButton
            // 
            this.OKButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.OKButton.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.OKButton.FlatAppearance.BorderSize = 2;
            this.OKButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
            this.OKButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Magenta;
            this.OKButton.Location = new System.Drawing.Point(229, 359);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(81, 43);
            this.OKButton.TabIndex = 27;
            this.OKButton.TabStop = false;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // label11
            // 
            this.label11.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(29, 327);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(80, 20);
            this.label11.TabIndex = 28;
            this.label11.Text = "File Name";
            // 
            // ASCIIRadioButton
            // 
            this.ASCIIRadioButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.ASCIIRadioButton.AutoSize = true;
            this.ASCIIRadioButton.Location = new System.Drawing.Point(492, 355);
            this.ASCIIRadioButton.Name = "ASCIIRadioButton";
            this.ASCIIRadioButton.Size = new System.Drawing.Size(76, 24);
            this.ASCIIRadioButton.TabIndex = 30;
            this.ASCIIRadioButton.TabStop = true;
            this.ASCIIRadioButton.Text = "ASCII";
            this.ASCIIRadioButton.UseVisualStyleBackColor = true;
            this.ASCIIRadioButton.CheckedChanged += new System.EventHandler(this.ASCIIRadioButton_CheckedChanged);
            // 
            // BinaryRadioButton
            // 
            this.BinaryRadioButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.BinaryRadioButton.AutoSize = true;
            this.BinaryRadioButton.Location = new System.Drawing.Point(492, 375);
            this.BinaryRadioButton.Name = "BinaryRadioButton";
            this.BinaryRadioButton.Size = new System.Drawing.Size(77, 24);
            this.BinaryRadioButton.TabIndex = 31;
            this.BinaryRadioButton.TabStop = true;
            this.BinaryRadioButton.Text = "Binary";
            this.BinaryRadioButton.UseVisualStyleBackColor = true;
            this.BinaryRadioButton.CheckedChanged += new System.EventHandler(this.BinaryRadioButton_CheckedChanged);
            // 
            // EditButton
            // 
            this.EditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.EditButton.FlatAppearance.BorderColor = System.Drawing.Color.Lime;
            this.EditButton.FlatAppearance.BorderSize = 2;
            this.EditButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Blue;
            this.EditButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Magenta;
            this.EditButton.Location = new System.Drawing.Point(581, 111);
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(56, 36);
            this.EditButton.TabIndex = 32;
            this.EditButton.TabStop = false;
            this.EditButton.Text = "Start Edit";
            this.EditButton.UseVisualStyleBackColor = true;
            this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
            // 
            // EditingLabel
            // 
            this.EditingLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.EditingLabel.AutoSize = true;
            this.EditingLabel.Location = new System.Drawing.Point(509, 295);
            this.EditingLabel.Name = "EditingLabel";
            this.EditingLabel.Size = new System.Drawing.Size(58, 20);
            this.EditingLabel.TabIndex = 33;
            this.EditingLabel.Text = "Editing";
            this.EditingLabel.Visible = false;
            // 
            // TextFileEditDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(645, 440);
            this.ControlBox = false;
            this.Controls.Add(this.EditingLabel);
            this.Controls.Add(this.EditButton);
            this.Controls.Add(this.BinaryRadioButton);
            this.Controls.Add(this.ASCIIRadioButton);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.mainStatus);
            this.Controls.Add(this.ClearButton);
            this.Controls.Add(this.CmdCancelButton);
            this.Controls.Add(this.InternalFileCheckBox);
            this.Controls.Add(this.CmdBrowseButton);
            this.Controls.Add(this.FileNameTextBox);
            this.Controls.Add(this.TextBox);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.KeyPreview = true;
            this.Name = "TextFileEditDlg";
            this.ShowIcon = false;
            this.Text = "File Edit Dialog";
            this.Load += new System.EventHandler(this.TextFileEditDlg_Load);
            this.mainStatus.ResumeLayout(false);
            this.mainStatus.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

    }
}
