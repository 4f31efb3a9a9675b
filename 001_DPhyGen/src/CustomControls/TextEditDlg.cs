/*
 * Hosts a multiline text box for editing script text, with OK/Cancel, Clear, file load/save,
 * quoted file-name insertion, font sizing and a context strip of script templates. The constructor
 * loads the caller's text, builds the template strip and marks the dialog unmodified. Once the
 * form loads, PreviewKey adds Ctrl-key caret movement. It also keeps a mark-based selection in
 * m_selecting, m_selectingStart and m_selectingEnd, plus a kill/yank buffer in m_clip. After the
 * form closes, callers read m_changed and m_text; only the OK button sets them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Linq;

using BelriTia;

namespace CustomControls {
    public class TextEditDlg : Form {
        /// <summary>
        /// Becomes true only in OKButton_Click and is reset to false on a confirmed Cancel, so it
        /// tells the caller whether m_text holds accepted text.
        /// </summary>
        public bool             m_changed = false;
        /// <summary>
        /// Set by any key press in the text box and by Clear, and cleared at the end of the
        /// constructor; Cancel asks for confirmation only while it is true.
        /// </summary>
        public bool             m_modified = false;
        /// <summary>
        /// Receives the text box contents when OK is pressed; it stays empty otherwise.
        /// </summary>
        public string           m_text = "";
        /// <summary>
        /// Kill buffer filled by Ctrl+K and inserted at the caret by Ctrl+Y; each Ctrl+K replaces
        /// it rather than appending.
        /// </summary>
        public string           m_clip = "";
        /// <summary>
        /// Mark mode toggled by Ctrl+T; while true, movement keys extend a selection from
        /// m_selectingStart instead of moving a bare caret.
        /// </summary>
        public bool             m_selecting = false;
        /// <summary>
        /// Absolute character index where the mark was set.
        /// </summary>
        public int              m_selectingStart = 0;
        /// <summary>
        /// Absolute index of the moving end of the selection; PreviewKey measures the next move
        /// from here while marking.
        /// </summary>
        public int              m_selectingEnd = 0;
        /// <summary>
        /// Current point size, kept between 5 and 20 by the Font+/Font- buttons.
        /// </summary>
        public int              m_fontSize = 8;
        private IContainer      components;
        private TextBox         TextBox;
        private Button          CmdCancelButton;
        private StatusStrip     mainStatus;
        private ToolStripStatusLabel statusLabel;
        private Button          OKButton;
        private Button          ClearButton;
        private Button          LoadButton;
        private Button          SaveButton;
        private Button          FnButton;
        private Button FontMinusButton;
        private Button FontPlus;
        /// <summary>
        /// Template menu strip rebuilt by UpdateCmdEditMenu; its items insert script snippets into
        /// the text box.
        /// </summary>
        private ContextMenuStrip m_cmdEditStrip = new ContextMenuStrip();

        /// <summary>
        /// The text is assigned after the font and tab stops are set, and the caret is placed at
        /// the very start with no selection.
        /// </summary>
        public TextEditDlg(string text, bool enableFnButton, int fontSize) {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;
            BelriTia.ColorMgr.UpdateColors(this);
            // Subscribed before PreviewKey, which is added on Load, so every key press, including
            // navigation keys, marks the text modified.
            TextBox.KeyDown += TextBox_KeyDown;

            Util.SetTabStops(TextBox.Handle, 12);
            SetFontSize(fontSize);
            TextBox.Text = text;
            TextBox.SelectionLength = 0;
            TextBox.SelectionStart = 0;

            Util.SetToolTip("Insert file name into text", FnButton);
            Util.SetToolTip("Load text file (overwriting current text)", LoadButton);
            Util.SetToolTip("Save text to file", SaveButton);

            UpdateCmdEditMenu();
            Status("");
            // Resets the flag last so the dialog opens unmodified and Cancel closes without a
            // prompt until the user types or clears.
            m_modified = false;
        }

        /// <summary>
        /// Builds a new Font in the same family on every call, so only the size changes.
        /// </summary>
        private void SetFontSize(int fontSize) {
            m_fontSize = fontSize;
            TextBox.Font = new Font(TextBox.Font.FontFamily, m_fontSize);
        }
        /// <summary>
        /// Attaching here rather than in the constructor makes PreviewKey run after TextBox_KeyDown
        /// for the same key.
        /// </summary>
        private void TextFileEditDlg_Load(object sender, EventArgs e) {
            TextBox.KeyDown += new KeyEventHandler(PreviewKey);
        }

        /// <summary>
        /// Builds a submenu whose items are the given strings, all wired to the same click handler;
        /// the item text is what the handler later inserts.
        /// </summary>
        private ToolStripMenuItem CreateMenu(EventHandler handler, string menuText, params string[] items) {
            var menu = new ToolStripMenuItem();
            menu.Text = menuText;
            menu.DropDownItems.Clear();
            foreach (string item in items) {
                AddToMenu(item, menu, handler);
            }
            return menu;
        }
        /// <summary>
        /// Groups already-built submenus under one parent item.
        /// </summary>
        private ToolStripMenuItem CreateMenu(string menuText, params ToolStripMenuItem[] items) {
            var menu = new ToolStripMenuItem();
            menu.Text = menuText;
            menu.DropDownItems.Clear();
            foreach (ToolStripMenuItem item in items) {
                menu.DropDownItems.Add(item);
            }
            return menu;
        }
        private void AddToMenu(string text, ToolStripMenuItem menu, EventHandler handler) {
            var menuItem = new ToolStripMenuItem();
            menuItem.Text = text;
            // The clicked item is passed as sender, which CmdInsertTextMenu_Click turns into the
            // inserted text.
            menuItem.Click += handler.Invoke;
            menu.DropDownItems.Add(menuItem);
        }
        /// <summary>
        /// Clears and rebuilds the whole strip. In each category, the first string shows the syntax
        /// pattern and the rest are sample lines, and every one of them is insertable as written.
        /// </summary>
        private void UpdateCmdEditMenu() {
            m_cmdEditStrip.Items.Clear();

            var templateMenu = new ToolStripMenuItem();
            templateMenu.DropDownItems.Clear();
            templateMenu.Text = "Templates";
            ToolStripMenuItem outputMenu, cmdMenu, burstMenu, lanestatesMenu, cmdFileMenu, varDefMenu, varUndefMenu, varAssignMenu;
            string[] programs;

            programs = new string[] { "[IF (<expr>)] [LOOP <loopCnt>] <Cmd>", "Cmd1", "LOOP 100 Cmd1", "IF ((var1 > 10) && (var1 < 20)) LOOP varCnt Cmd1" };
            cmdMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Cmd", programs);
            programs = new string[] { "[IF (<expr>)] [LOOP <loopCnt>] <Symbol List>", "55h 56h 57h 58h", "LOOP varCnt sym1 sym2 sym3 sym4", "IF (HS_MODE == 1) LOOP 10 1355h 12aah 1355h 12aah" };
            burstMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Burst Symbols", programs);
            programs = new string[] { "[IF (<expr>)] [LOOP <loopCnt>] LANE_STATE <1-4 Lane States>", "LANE_STATE DIF1", "LOOP varCnt LANE_STATE DIF1 DIF1 DIF0 DIF0", "IF (ACTIVE_LANES == 2) LOOP 10 LANE_STATE varState1 varState2" };
            lanestatesMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Non-burst Lane State", programs);
            programs = new string[] { "[IF (<expr>)] CMD_FILE <file name>", "CMD_FILE \"c:/jobs/cmdfile1.txt\"" };
            cmdFileMenu = CreateMenu(CmdInsertTextMenu_Click, "Output Cmd File", programs);
            outputMenu = CreateMenu(
                "Data Output",
                cmdMenu,
                burstMenu,
                lanestatesMenu,
                cmdFileMenu
                );
            AddToMenu("ALIGN", outputMenu, CmdInsertTextMenu_Click);
            templateMenu.DropDownItems.Add(outputMenu);

            programs = new string[] { "[IF (<expr>)] DEFINE [GLOBAL] <varname> = <expr>", "DEFINE var1 = 8", "DEFINE GLOBAL var2 = (10.0 * var1)", "IF (ACTIVE_LANES == 1) DEFINE GLOBAL var3 = 18h" };
            varDefMenu = CreateMenu(CmdInsertTextMenu_Click, "User Variable Definition", programs);
            templateMenu.DropDownItems.Add(varDefMenu);

            programs = new string[] { "[IF (<expr>)] UNDEFINE <varname>", "UNDEFINE var1", "UNDEFINE ALL", "IF (var1 != 0) UNDEFINE var2" };
            varUndefMenu = CreateMenu(CmdInsertTextMenu_Click, "User Variable Deletion", programs);
            templateMenu.DropDownItems.Add(varUndefMenu);

            programs = new string[] { "[IF (<expr>)] <varname> = <expr>", "PAD_SYM = 13Ch", "var1 = var1 + 1", "IF (ACTIVE_LANES > 1) var2 = 2 * ACTIVE_LANES" };
            varAssignMenu = CreateMenu(CmdInsertTextMenu_Click, "Variable Assignment", programs);
            templateMenu.DropDownItems.Add(varAssignMenu);

            programs = new string[] { "CMD_START <cmd name>\r\n    <script cmd>\r\nCMD_END" };
            var cmdDefMenu = CreateMenu(CmdInsertTextMenu_Click, "Cmd Definition", programs);
            templateMenu.DropDownItems.Add(cmdDefMenu);

            programs = new string[] {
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
            // cmdMenu and burstMenu are reused here for the two config-block variants before being
            // grouped under "Config Block".
            cmdMenu = CreateMenu(CmdInsertTextMenu_Click, "(Indiv. Lanes)", programs);

            programs = new string[] {
                 "CONFIG_START\r\n" +
                 "    LOW_VOLTAGE = 0.0\r\n" +
                 "    HIGH_VOLTAGE = 0.4\r\n" +
                 "    LANE_DELAY = 1e-9\r\n" +
                 "    HS_FREQ = HS_G1A\r\n" +
                 "CONFIG_END",
            };
            burstMenu = CreateMenu(CmdInsertTextMenu_Click, "(Common Lanes)", programs);

            cmdMenu = CreateMenu(
                "Config Block",
                cmdMenu,
                burstMenu
                );

            templateMenu.DropDownItems.Add(cmdMenu);

            m_cmdEditStrip.Items.Add(templateMenu);

            // The renderer is created and then configured through casts of the same instance.
            m_cmdEditStrip.Renderer = new CustomProfessionalRenderer();
            ((CustomProfessionalRenderer)m_cmdEditStrip.Renderer).topEdgeHiliteWidth = 0.0f;
            ((CustomProfessionalRenderer)m_cmdEditStrip.Renderer).bottomEdgeHiliteWidth = 2.0f;
        }
        private void CmdInsertTextMenu_Click(object sender, EventArgs e) {
            int index = TextBox.SelectionStart;
            if (TextBox.GetFirstCharIndexOfCurrentLine() < index) {
                int line = TextBox.GetLineFromCharIndex(index);
                ++line;
                if (line == TextBox.Lines.Length) {
                    // Without this newline there would be no following line to start at when the
                    // caret sits on the last line.
                    TextBox.Text += Environment.NewLine;
                }
                index = TextBox.GetFirstCharIndexFromLine(line);
            }

            string text = TextBox.Text;
            // A ToolStripItem's ToString returns its Text, so the template text plus a line break
            // is spliced in and the whole Text is replaced.
            TextBox.Text = text.SafeSubString(0, index) + sender.ToString() + Environment.NewLine + text.SafeSubString(index, text.Length - index);
            // Leaves the caret at the first character of the inserted template.
            TextBox.SelectionStart = index;
            TextBox.SelectionLength = 0;
            TextBox.ScrollToCaret();
        }
        public void Status(string msg) {
            statusLabel.Text = msg;
        }
        public int CmdTextCharInx(int lineInx, int charInx) {
            if (lineInx < 0) {
                return 0;
            }
            int lineCount = TextBox.Lines.Count() - 1;
            if (lineInx > lineCount) {
                lineInx = lineCount;
                charInx = CmdTextLineLength(lineInx);
            }
            // Catches empty text, where the line count minus one is -1 and the clamp above leaves
            // a negative line.
            if (lineInx < 0) {
                return 0;
            }
            int lineLength = CmdTextLineLength(lineInx);
            int index = TextBox.GetFirstCharIndexFromLine(lineInx);
            charInx = Math.Min(lineLength - 1, charInx);
            if (charInx < 0) {
                charInx = 0;
            }
            return index + charInx;
        }
        public int CmdTextLineLength(int lineInx) {
            int lineCount = TextBox.Lines.Count() - 1;
            if (lineInx >= 0 && lineInx <= lineCount) {
                int index = TextBox.GetFirstCharIndexFromLine(lineInx);
                int index1 = TextBox.Text.Length;
                if (lineInx < lineCount) {
                    index1 = TextBox.GetFirstCharIndexFromLine(lineInx + 1);
                    return index1 - index;
                }
                else {
                    return index1 - index + 1;
                }
            }
            return 0;
        }
        /// <summary>
        /// In mark mode, selects between the mark and curInx in whichever direction curInx lies and
        /// records curInx as the moving end; otherwise it collapses the selection to a caret at
        /// curInx.
        /// </summary>
        public void SetSelection(int curInx) {
            if (m_selecting) {
                m_selectingEnd = curInx;
                if (curInx <= m_selectingStart) {
                    TextBox.SelectionStart = curInx;
                    TextBox.SelectionLength = m_selectingStart - curInx;
                }
                else {
                    TextBox.SelectionStart = m_selectingStart;
                    TextBox.SelectionLength = curInx - m_selectingStart;
                }
            }
            else {
                TextBox.SelectionStart = curInx;
                TextBox.SelectionLength = 0;
            }
        }
        public void PreviewKey(object sender, KeyEventArgs e) {
            // Ctrl+S is swallowed whether or not the text box has focus.
            if (e.Control && (e.KeyCode.ToString() == "S")) {
                e.Handled = true;
                return;             // prevent save hotkey from bleeding through to main window
            }

            if (TextBox.Focused) {
                try {
                    // The column is the caret offset from its line start; the moving end's line
                    // and column are computed from m_selectingEnd alongside it.
                    int curInx = TextBox.SelectionStart;
                    int lineCharInx = TextBox.GetFirstCharIndexOfCurrentLine();
                    int curCharInx = curInx - lineCharInx;
                    int curLine = TextBox.GetLineFromCharIndex(curInx);
                    int lineCount = TextBox.Lines.Count();
                    int lineInx = TextBox.GetLineFromCharIndex(m_selectingEnd);
                    int charInx = m_selectingEnd - TextBox.GetFirstCharIndexFromLine(lineInx);

                    // While marking, SelectionStart is the lower end of the selection, so moves
                    // are measured from the recorded moving end to let the selection grow
                    // backwards.
                    int LINE = m_selecting ? lineInx : curLine;
                    int CHAR = m_selecting ? charInx : curCharInx;
                    // Assumes the key is one of the editing commands; the final else and the catch
                    // hand unrecognised keys back to normal processing.
                    e.Handled = true;
                    if (e.Control && (e.KeyCode.ToString() == "T")) {
                        m_selecting = !m_selecting;
                        if (m_selecting) {
                            m_selectingStart = curInx;
                            m_selectingEnd = curInx;
                        }
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "G")) {
                        m_selecting = false;
                        SetSelection(curInx);
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "N")) {
                        SetSelection(CmdTextCharInx(LINE + 1, CHAR));
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "P")) {
                        SetSelection(CmdTextCharInx(LINE - 1, CHAR));
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "F")) {
                        SetSelection(CmdTextCharInx(LINE, CHAR + 1));
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "B")) {
                        SetSelection(CmdTextCharInx(LINE, CHAR - 1));
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "E")) {
                        SetSelection(CmdTextCharInx(LINE, 10000) - 1);
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "A")) {
                        SetSelection(CmdTextCharInx(LINE, 0));
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "Y")) {
                        string str = TextBox.Text;
                        TextBox.Text = str.SafeSubString(0, curInx) + m_clip + str.SafeSubString(curInx, str.Length - curInx);
                        m_selecting = false;
                        SetSelection(curInx + m_clip.Length);
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "D")) {
                        m_selecting = false;
                        string str = TextBox.Text;
                        if (curInx < str.Length) {
                            if (str[curInx] == '\r') {
                                TextBox.Text = str.SafeBeginString(curInx) + str.SafeEndString(curInx + 2);
                            }
                            else if (str[curInx] == '\n') {
                                TextBox.Text = str.SafeBeginString(curInx - 1) + str.SafeEndString(curInx + 1);
                            }
                            else {
                                TextBox.Text = str.SafeBeginString(curInx) + str.SafeEndString(curInx + 1);
                            }
                        }
                        SetSelection(curInx);
                    }
                    else if (e.Control && (e.KeyCode.ToString() == "K")) {
                        m_selecting = false;
                        var lineLen = CmdTextLineLength(curLine);
                        var charInxNext = CmdTextCharInx(curLine + 1, 0);
                        string str = TextBox.Text;
                        if (curInx < str.Length) {
                            // With the caret on a line break, only the break is killed, joining
                            // this line to the next.
                            if (str[curInx] == '\r') {
                                m_clip = Environment.NewLine;
                                TextBox.Text = str.SafeBeginString(curInx) + str.SafeSubString(charInxNext, str.Length - charInxNext);
                            }
                            else if (str[curInx] == '\n') {
                                m_clip = Environment.NewLine;
                                // A caret on a bare '\n' only changes the text when that index is
                                // also the line start; the clip is set to a newline either way.
                                if (lineCharInx == curInx) {
                                    TextBox.Text = str.SafeBeginString(curInx - 1) + str.SafeSubString(charInxNext, str.Length - charInxNext);
                                }
                            }
                            else {
                                m_clip = str.SafeSubString(curInx, charInxNext - curInx);
                                // The line break is put back after the cut text, so killing text
                                // leaves an empty line rather than joining lines.
                                TextBox.Text = str.SafeSubString(0, curInx) + Environment.NewLine + str.SafeSubString(charInxNext, str.Length - charInxNext);
                            }
                        }
                        SetSelection(curInx);
                    }
                    else {
                        m_selecting = false;
                        e.Handled = false;
                    }
                }
                catch {
                    e.Handled = false;
                }
            }
        }
        /// <summary>
        /// Copies the text before closing so the caller can read it after the form is gone.
        /// </summary>
        private void OKButton_Click(object sender, EventArgs e) {
            m_changed = true;
            m_text = TextBox.Text;
            Close();
        }
        /// <summary>
        /// Prompts only when m_modified is set; answering No keeps the dialog open with its text.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e) {
            if (m_modified) {
                bool okay = MsgBox.YesNo(string.Format("OK to discard changes?"), "Confirm");
                if (!okay) {
                    return;
                }
            }

            m_changed = false;
            Close();
        }
        /// <summary>
        /// Counts as a modification so a later Cancel asks before discarding.
        /// </summary>
        private void ClearButton_Click(object sender, EventArgs e) {
            m_modified = true;
            Status("");
            TextBox.Text = "";
        }
        private void TextBox_KeyDown(object sender, KeyEventArgs e) {
            m_modified = true;
        }
        /// <summary>
        /// Replaces the whole text with the chosen file's contents; a null result from the reader
        /// is reported in the status bar and leaves the text unchanged.
        /// </summary>
        private void LoadButton_Click(object sender, EventArgs e) {
            Status("");
            string fn = "";
            if (FileIO.BrowseOpenFile("", true, ref fn, "txt")) {
                var sb = FileIO.ReadTextFile(fn);
                if (sb == null) {
                    Status("Error reading text file: " + fn);
                }
                else {
                    TextBox.Text = sb.ToString();
                }
            }
            else {
                Status("Canceled");
            }
        }
        /// <summary>
        /// Deletes the target first, because FileAppendString appends; the file then holds only the
        /// current text. A negative result is shown as an error code.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e) {
            Status("");
            string fn = "";
            if (FileIO.BrowseSaveFile("", ".txt", ref fn, "txt")) {
                FileIO.Delete(fn);
                int result = FileIO.FileAppendString(fn, TextBox.Text);
                if (result < 0) {
                    Status("Error " + result + " saving text to file: " + fn);
                }
                else {
                    Status("Text saved to file " + fn);
                }
            }
            else {
                Status("Canceled");
            }
        }
        /// <summary>
        /// Paste replaces any current selection with the chosen path wrapped in double quotes.
        /// </summary>
        private void FnButton_Click(object sender, EventArgs e) {
            Status("");
            string fn = "";
            if (FileIO.BrowseOpenFile("", true, ref fn)) {
                TextBox.Paste("\"" + fn + "\"");
            }
            else {
                Status("Insertion Canceled");
            }
        }

        /// <summary>
        /// Caps the size at 20; at the cap the font is rebuilt at the same size.
        /// </summary>
        private void FontPlus_Click(object sender, EventArgs e) {
            if (m_fontSize < 20) m_fontSize++;
            SetFontSize(m_fontSize);
        }
        /// <summary>
        /// Floors the size at 5.
        /// </summary>
        private void FontMinusButton_Click(object sender, EventArgs e) {
            if (m_fontSize > 5) m_fontSize--;
            SetFontSize(m_fontSize);
        }

        /// <summary>
        /// Disposes designer components only when called from Dispose, not from the finalizer.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// WordWrap is off, so text box line numbers match the lines in Text that the Ctrl-key
        /// navigation counts. ControlBox is off, so OK and Cancel are the only ways to close.
        /// </summary>
        private void InitializeComponent() {
            TextBox = new TextBox();
            CmdCancelButton = new Button();
            mainStatus = new StatusStrip();
            statusLabel = new ToolStripStatusLabel();
            OKButton = new Button();
            ClearButton = new Button();
            LoadButton = new Button();
            SaveButton = new Button();
            FnButton = new Button();
            FontMinusButton = new Button();
            FontPlus = new Button();
            mainStatus.SuspendLayout();
            SuspendLayout();
            // 
            // TextBox
            // 
            TextBox.AcceptsReturn = true;
            TextBox.AcceptsTab = true;
            TextBox.AllowDrop = true;
            TextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TextBox.HideSelection = false;
            TextBox.Location = new Point(27, 44);
            TextBox.Multiline = true;
            TextBox.Name = "TextBox";
            TextBox.ScrollBars = ScrollBars.Both;
            TextBox.Size = new Size(550, 314);
            TextBox.TabIndex = 17;
            TextBox.WordWrap = false;
            // 
            // CmdCancelButton
            // 
            CmdCancelButton.Anchor = AnchorStyles.Bottom;
            CmdCancelButton.FlatAppearance.BorderColor = Color.Lime;
            CmdCancelButton.FlatAppearance.BorderSize = 2;
            CmdCancelButton.FlatAppearance.MouseDownBackColor = Color.Blue;
            CmdCancelButton.FlatAppearance.MouseOverBackColor = Color.Magenta;
            CmdCancelButton.Location = new Point(311, 367);
            CmdCancelButton.Name = "CmdCancelButton";
            CmdCancelButton.Size = new Size(65, 43);
            CmdCancelButton.TabIndex = 21;
            CmdCancelButton.TabStop = false;
            CmdCancelButton.Text = "Cancel";
            CmdCancelButton.UseVisualStyleBackColor = true;
            CmdCancelButton.Click += CancelButton_Click;
            // 
            // mainStatus
            // 
            mainStatus.GripMargin = new Padding(4, 2, 4, 2);
            mainStatus.Items.AddRange(new ToolStripItem[] { statusLabel });
            mainStatus.Location = new Point(0, 417);
            mainStatus.Name = "mainStatus";
            mainStatus.Size = new Size(605, 22);
            mainStatus.TabIndex = 26;
            mainStatus.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            statusLabel.BorderSides = ToolStripStatusLabelBorderSides.Right;
            statusLabel.BorderStyle = Border3DStyle.SunkenOuter;
            statusLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;
            statusLabel.Name = "statusLabel";
            statusLabel.Padding = new Padding(2, 0, 0, 0);
            statusLabel.Size = new Size(590, 17);
            statusLabel.Spring = true;
            statusLabel.Text = "Status";
            statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // OKButton
            // 
            OKButton.Anchor = AnchorStyles.Bottom;
            OKButton.FlatAppearance.BorderColor = Color.Lime;
            OKButton.FlatAppearance.BorderSize = 2;
            OKButton.FlatAppearance.MouseDownBackColor = Color.Blue;
            OKButton.FlatAppearance.MouseOverBackColor = Color.Magenta;
            OKButton.Location = new Point(222, 367);
            OKButton.Name = "OKButton";
            OKButton.Size = new Size(72, 43);
            OKButton.TabIndex = 27;
            OKButton.TabStop = false;
            OKButton.Text = "OK";
            OKButton.UseVisualStyleBackColor = true;
            OKButton.Click += OKButton_Click;
            // 
            // ClearButton
            // 
            ClearButton.Anchor = AnchorStyles.Bottom;
            ClearButton.FlatAppearance.BorderColor = Color.Lime;
            ClearButton.FlatAppearance.BorderSize = 2;
            ClearButton.FlatAppearance.MouseDownBackColor = Color.Blue;
            ClearButton.FlatAppearance.MouseOverBackColor = Color.Magenta;
            ClearButton.Location = new Point(527, 374);
            ClearButton.Name = "ClearButton";
            ClearButton.Size = new Size(50, 29);
            ClearButton.TabIndex = 28;
            ClearButton.TabStop = false;
            ClearButton.Text = "Clear";
            ClearButton.UseVisualStyleBackColor = true;
            ClearButton.Click += ClearButton_Click;
            // 
            // LoadButton
            // 
            LoadButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            LoadButton.FlatAppearance.BorderColor = Color.Lime;
            LoadButton.FlatAppearance.BorderSize = 2;
            LoadButton.FlatAppearance.MouseDownBackColor = Color.Blue;
            LoadButton.FlatAppearance.MouseOverBackColor = Color.Magenta;
            LoadButton.Location = new Point(471, 8);
            LoadButton.Name = "LoadButton";
            LoadButton.Size = new Size(50, 29);
            LoadButton.TabIndex = 29;
            LoadButton.TabStop = false;
            LoadButton.Text = "Load";
            LoadButton.UseVisualStyleBackColor = true;
            LoadButton.Click += LoadButton_Click;
            // 
            // SaveButton
            // 
            SaveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            SaveButton.FlatAppearance.BorderColor = Color.Lime;
            SaveButton.FlatAppearance.BorderSize = 2;
            SaveButton.FlatAppearance.MouseDownBackColor = Color.Blue;
            SaveButton.FlatAppearance.MouseOverBackColor = Color.Magenta;
            SaveButton.Location = new Point(527, 8);
            SaveButton.Name = "SaveButton";
            SaveButton.Size = new Size(50, 29);
            SaveButton.TabIndex = 30;
            SaveButton.TabStop = false;
            SaveButton.Text = "Save";
            SaveButton.UseVisualStyleBackColor = true;
            SaveButton.Click += SaveButton_Click;
            // 
            // FnButton
            // 
            FnButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            FnButton.FlatAppearance.BorderColor = Color.Lime;
            FnButton.FlatAppearance.BorderSize = 2;
            FnButton.FlatAppearance.MouseDownBackColor = Color.Blue;
            FnButton.FlatAppearance.MouseOverBackColor = Color.Magenta;
            FnButton.Location = new Point(414, 8);
            FnButton.Name = "FnButton";
            FnButton.Size = new Size(50, 29);
            FnButton.TabIndex = 31;
            FnButton.TabStop = false;
            FnButton.Text = "File";
            FnButton.UseVisualStyleBackColor = true;
            FnButton.Click += FnButton_Click;
            // 
            // FontMinusButton
            // 
            FontMinusButton.Anchor = AnchorStyles.Bottom;
            FontMinusButton.FlatAppearance.BorderColor = Color.Lime;
            FontMinusButton.FlatAppearance.BorderSize = 2;
            FontMinusButton.FlatAppearance.MouseDownBackColor = Color.Blue;
            FontMinusButton.FlatAppearance.MouseOverBackColor = Color.Magenta;
            FontMinusButton.Location = new Point(471, 374);
            FontMinusButton.Name = "FontMinusButton";
            FontMinusButton.Size = new Size(50, 29);
            FontMinusButton.TabIndex = 33;
            FontMinusButton.TabStop = false;
            FontMinusButton.Text = "Font-";
            FontMinusButton.UseVisualStyleBackColor = true;
            FontMinusButton.Click += FontMinusButton_Click;
            // 
            // FontPlus
            // 
            FontPlus.Anchor = AnchorStyles.Bottom;
            FontPlus.FlatAppearance.BorderColor = Color.Lime;
            FontPlus.FlatAppearance.BorderSize = 2;
            FontPlus.FlatAppearance.MouseDownBackColor = Color.Blue;
            FontPlus.FlatAppearance.MouseOverBackColor = Color.Magenta;
            FontPlus.Location = new Point(415, 374);
            FontPlus.Name = "FontPlus";
            FontPlus.Size = new Size(50, 29);
            FontPlus.TabIndex = 32;
            FontPlus.TabStop = false;
            FontPlus.Text = "Font+";
            FontPlus.UseVisualStyleBackColor = true;
            FontPlus.Click += FontPlus_Click;
            // 
            // TextEditDlg
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(605, 439);
            ControlBox = false;
            Controls.Add(FontMinusButton);
            Controls.Add(FontPlus);
            Controls.Add(FnButton);
            Controls.Add(SaveButton);
            Controls.Add(LoadButton);
            Controls.Add(ClearButton);
            Controls.Add(OKButton);
            Controls.Add(mainStatus);
            Controls.Add(CmdCancelButton);
            Controls.Add(TextBox);
            KeyPreview = true;
            Name = "TextEditDlg";
            ShowIcon = false;
            Text = "Text Edit Dialog";
            Load += TextFileEditDlg_Load;
            mainStatus.ResumeLayout(false);
            mainStatus.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
