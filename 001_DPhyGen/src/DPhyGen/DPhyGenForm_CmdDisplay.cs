using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Remoting;
using System.Security.AccessControl;
using System.Windows.Forms;
using DPhyGenCtlRPC;
using BelriTia;

namespace DPhyGen
{
    internal partial class DPhyGenForm : Form
    {
        private void UpdateCmdNameCombo(Cmd selectedCmd, bool setAsCurrent)
        {
            string curName;

            curName = CmdNameCombo.Text;

            // Set lock so updating the combo box won't trigger its index changed event
            m_lock = true;
            // The DataSource is cleared first so the combo rebinds and shows list changes, because
            // assigning the same list reference again would not refresh it. A new BindingContext
            // drops the cached position, which is past the end after a delete.
            CmdNameCombo.DataSource = null;
            CmdNameCombo.BindingContext = new BindingContext();
            CmdNameCombo.DataSource = m_curCmdList;

            if (setAsCurrent)
            {
                CmdNameCombo.SelectedIndex = -1;                                   // "Removes" the currently displayed Cmd (may trigger an index change event)
            }
            else
            {
                // Rebinding can change the displayed text, so the text saved before the rebind is
                // restored when the selection should not change.
                CmdNameCombo.Text = curName;
            }
            m_lock = false;                                         

            // This runs after the lock is released, so selecting selectedCmd does fire the
            // index-changed handling and displays the command.
            if (setAsCurrent)
            {
                // Set the user selected Cmd as the current Cmd
                CmdNameCombo.SelectedItem = selectedCmd;

                // Have we selected a new Cmd in the Load Command test box? 
                if (selectedCmd == null || selectedCmd != (Cmd)CmdNameCombo.SelectedItem)
                {
                    if (!m_macro && m_cmdModified && !m_suppressDiscardCmdMsg && !MsgBox.OKCancel(string.Format("OK to discard current command definition?"), "Confirm", 1))
                    {
                        // If the discard is cancelled, the combo is left with no selection, but
                        // the edited fields stay as they are.
                        return;
                    }
                    if (m_curCmdList.Count > 0)
                    {
                        CmdNameCombo.SelectedIndex = 0;
                        return;
                    }
                    // With an empty list, resetting the packet type to its first entry gives the
                    // editor a default definition.
                    PktTypeCombo.SelectedIndex = 0;
                }
            }
        }

        // Update the Cmd button menu:
        //
        //     Assign current Cmd, Assign Cmd (N command choices), Remove, Remove All Page, Remove all, Set Tooltip, View, Edit
        //
        private void UpdateCmdButtonMenus()
        {
            m_cmdButtonStrip.Items.Clear();

            // Add the "assign current Cmd" command
            var item1 = new ToolStripMenuItem();
            item1.Text = AssignCurCmdString;
            item1.Click += CmdButtonMenu_Click;
            m_cmdButtonStrip.Items.Add(item1);

            if (m_curCmdList.Count == 0)
            {
                item1 = new ToolStripMenuItem();
                item1.Text = "<no Cmds defined>";
                item1.Enabled = false;
                m_cmdButtonStrip.Items.Add(item1);
            }
            else
            {
                ToolStripMenuItem assignCmdMenuItem = new ToolStripMenuItem();
                assignCmdMenuItem.DropDownItems.Clear();
                assignCmdMenuItem.Text = "Assign Cmd";

                // Add a "assign current Cmd" entry for every Cmd in the Cmd list
                foreach (Cmd cmd in m_curCmdList)
                {
                    item1 = new ToolStripMenuItem();
                    item1.Text = cmd.name;
                    item1.Click += CmdButtonMenu_Click;
                    assignCmdMenuItem.DropDownItems.Add(item1);
                }

                m_cmdButtonStrip.Items.Add(assignCmdMenuItem);
            }

            // Add "remove Cmd", "remove all Cmds on page", "remove all Cmds" and "set tooltip" commands
            m_cmdButtonStrip.Items.Add(new ToolStripSeparator());

            item1 = new ToolStripMenuItem();
            item1.Text = RemAsnString;
            item1.Click += CmdButtonMenu_Click;
            m_cmdButtonStrip.Items.Add(item1);
            
            item1 = new ToolStripMenuItem();
            item1.Text = RemAllAsnOnPageString;
            item1.Click += CmdButtonMenu_Click;
            m_cmdButtonStrip.Items.Add(item1);
            
            item1 = new ToolStripMenuItem();
            item1.Text = RemAllAsnString;
            item1.Click += CmdButtonMenu_Click;
            m_cmdButtonStrip.Items.Add(item1);
            
            item1 = new ToolStripMenuItem();
            item1.Text = SetTooltipString;
            item1.Click += CmdButtonMenu_Click;
            m_cmdButtonStrip.Items.Add(item1);

            m_cmdButtonStrip.Items.Add(new ToolStripSeparator());

            item1 = new ToolStripMenuItem();
            item1.Text = ViewCurCmdString;
            item1.Click += CmdButtonEditMenu_Click;
            m_cmdButtonStrip.Items.Add(item1);

            item1 = new ToolStripMenuItem();
            item1.Text = EditCurCmdString;
            item1.Click += CmdButtonEditMenu_Click;
            m_cmdButtonStrip.Items.Add(item1);

            m_cmdButtonStrip.Renderer = new CustomProfessionalRenderer();
            ((CustomProfessionalRenderer)m_cmdButtonStrip.Renderer).topEdgeHiliteWidth = 0;
            ((CustomProfessionalRenderer)m_cmdButtonStrip.Renderer).bottomEdgeHiliteWidth = 2;
        }

        // Update the command button labels based on the current command list
        public void UpdateCmdButtonLabels()
        {
            for (int i = 0; i < m_cmdButtonsAllPages.Length; i++)
            {
                Button cmdButton = m_cmdButtonsAllPages[i];
                // The buttons are scanned in order and the scan stops at the first null slot, so
                // any buttons after a gap are not relabelled.
                if (cmdButton == null)
                {
                    return;
                }
                Cmd cmd;

                // Buttons are matched by their current label text. A button whose command was
                // renamed or deleted is set to UNASSIGNED, which also clears its Tag.
                cmd = Util.GetNamedListItem(m_curCmdList, cmdButton.Text, false);
                if (cmd == null)
                {
                    SetButtonCmd(cmdButton, UNASSIGNED);
                }
                else
                {
                    // The existing Tag is kept when the command is still found.
                    SetButtonCmd(cmdButton, cmd.name, (string)cmdButton.Tag);
                }
            }
            Util.Sleep(1);
        }

        private void aPGRemoteForm_Resize(object sender, EventArgs e)
        {
            FormWindowState state = WindowState;
        }

        private Cmd GetCurrentCmd()
        {
            Cmd cmd;

            cmd = new Cmd();
            cmd.name = CmdNameCombo.Text;
            cmd.cmdDef = new CmdDef(GetCurrentCmdDef());
            return cmd;
        }

        private Cmd DupCurComboCmd()
        {
            Cmd curCmd = (Cmd)CmdNameCombo.SelectedItem;
            if (curCmd == null)
            {
                return null;
            }
            return new Cmd(curCmd);
        }

        private CmdDef GetCurrentCmdDef()
        {
            int index;
            index = PktTypeCombo.SelectedIndex;
            if (index >= 0)
            {
                return (CmdDef)PktTypeCombo.Items[index];
            }
            return null;
        }

        private DCSCmdDef GetCurrentDCSCmdDef()
        {
            int index;
            index = DCSCmdCombo.SelectedIndex;
            if (index >= 0)
            {
                return (DCSCmdDef)(DCSCmdCombo.Items)[index];
            }
            return null;
        }

        private List<DCSCmdDef> GetCurrentDCSCmdDefList(int cmdCode)
        {
            if (!m_isDSI)
            {
                return null;
            }
            if (cmdCode == 5 || cmdCode == 255)
            {
                return CmdDefs.m_DCSShortWriteCmdDefList;
            }
            if (cmdCode == 57)
            {
                return CmdDefs.m_DCSLongWriteCmdDefList;
            }
            if (cmdCode == 6)
            {
                return CmdDefs.m_DCSReadCmdDefList;
            }
            return null;
        }
        private ArgList BuildBaseCmdArgList(Cmd cmd)
        {
            Arg arg;
            ArgList argList = new ArgList();

            // Build list of argument labels and values
            argList.Clear();
            if (cmd == null || cmd.cmdDef == null)
            {
                // With no command or no definition, ten empty arguments are returned, so the ten
                // text boxes can always be indexed.
                for (int i = 0; i < 10; i++)
                {
                    argList.Add(new Arg());
                }
                return argList;
            }
            for (int i = 0; i < cmd.cmdDef.argCnt; i++)
            {
                arg = new Arg();
                arg.m_enabled = true;
                arg.m_visible = true;
                arg.m_custom = false;
                // Definition arguments take the first argCnt slots of argVals, and the DCS
                // arguments follow right after them at argCnt + i.
                arg.m_value = cmd.argVals[i];
                arg.m_name = cmd.cmdDef.argNames[i];
                // For a non-custom DCS definition, the DCS code is fixed by the definition. The
                // field is shown read-only as two hex digits, for example 0x29 is shown as "29h".
                if (cmd.dcsCmdDef != null && arg.m_name == "DCSCmd[7:0]" && !cmd.dcsCmdDef.name.StartsWith("Custom"))
                {
                    arg.m_enabled = false;
                    arg.m_value = String.Format("{0:X2}h", cmd.dcsCmdDef.DCSCmd);
                }
                argList.Add(arg);
            }
            if (cmd.dcsCmdDef != null)
            {
                for (int i = 0; i < cmd.dcsCmdDef.argCnt; i++)
                {
                    arg = new Arg();
                    arg.m_enabled = true;
                    arg.m_visible = true;
                    arg.m_custom = false;
                    arg.m_value = cmd.argVals[cmd.cmdDef.argCnt + i];
                    arg.m_name = cmd.dcsCmdDef.argNames[i];
                    argList.Add(arg);
                }
            }

            return argList;
        }

        // Build argument list for this command
        public ArgList BuildArgList(Cmd cmd)
        {
            byte[] pkt = null;
            int pktLen = 0;

            ArgList argList = BuildArgList(cmd, ref pkt, ref pktLen);
            // ERR is cleared here, so building the display list never leaves a packet-build error
            // behind. Callers that need the error code must call the overload with the packet
            // parameters.
            ERR.Reset();
            return argList;
        }

        public ArgList BuildArgList(Cmd cmd, ref byte[] pkt, ref int pktLen)
        {
            Arg arg;
            int dataIDShortPkt = 0;
            int numBytesLongPkt = 0;
            int eccShortPkt = 0;
            int crcLongPkt = 0;
            // Scrambling is applied only when all three hold: the DSI scrambling option is on, the
            // standard is DSI, and the command's DT mode is 1.
            bool enableScrambling = m_enableDSIScrambling & m_isDSI & CmdDTMode(cmd) == 1;
            ArgList argList = BuildBaseCmdArgList(cmd);
            if (cmd == null || cmd.cmdDef == null)
            {
                return argList;
            }

            // Initialize the file command state
            InitFileCmdSysState(m_frameTiming, cmd.cmdDef.cmdCode, 0);

            pktLen = m_dphyPkt.BuildPkt(cmd, argList, m_standard, enableScrambling, m_fileCmdSysState, out pkt, ref dataIDShortPkt, ref numBytesLongPkt, ref eccShortPkt, ref crcLongPkt);

            // A negative length from BuildPkt is an error code. It is stored in ERR and the length
            // is forced to 0, so callers never index the packet with a negative length.
            if (pktLen < 0)
            {
                ERR.m_errorCode = pktLen;
                pktLen = 0;
            }

            // Add addtional arguments if command is a valid packet type ...
            if ((m_isDSI || m_isCSI) && cmd.cmdDef.cmdCode != 254 && cmd.cmdDef.cmdCode != 250)
            {
                // Create virtual channel / Data Type argument
                arg = new Arg();
                arg.m_enabled = false;
                arg.m_visible = true;
                arg.m_custom = false;
                arg.m_value = "";
                arg.m_name = m_isCSI ? "DataID[9:0]" : "DataID[7:0]";
                // A negative value from BuildPkt means the field is unknown, so its text is left
                // empty.
                if (dataIDShortPkt >= 0)
                {
                    // IDs at or above TOKEN_TYPE_IMAGE_DECODE_FORMAT are shown with three hex
                    // digits and smaller ones with two, for example "0A5h" versus "A5h".
                    if (dataIDShortPkt >= TOKEN_TYPE_IMAGE_DECODE_FORMAT)
                    {
                        arg.m_value = String.Format("{0:X3}h", dataIDShortPkt);
                    }
                    else
                    {
                        arg.m_value = String.Format("{0:X2}h", dataIDShortPkt);
                    }
                }
                argList.Add(arg);

                if (!m_dphyPkt.IsVideoCmd(cmd, m_standard))
                {
                    // The word count appears for long packets, for file-based definitions, or for
                    // DSI code 57, even when BuildPkt reported no payload.
                    if (numBytesLongPkt > 0 ||
                        cmd.cmdDef.enableFn ||
                        (m_isDSI && cmd.cmdDef.cmdCode == 57))
                    {
                        // Create word count argument
                        arg = new Arg();
                        arg.m_enabled = false;
                        arg.m_visible = true;
                        arg.m_custom = false;
                        arg.m_name = "WordCount[15:0]";
                        arg.m_value = "";
                        if (numBytesLongPkt >= 0)
                        {
                            arg.m_value = String.Format("{0:X4}h", numBytesLongPkt);
                        }
                        argList.Add(arg);
                    }

                    //  Create ECC argument
                    arg = new Arg();
                    // The field is editable only when the custom ECC flag is set. Otherwise it
                    // shows the computed value as read-only.
                    arg.m_custom = (cmd.hdrSetFlags & 4) != 0;
                    arg.m_enabled = arg.m_custom;
                    arg.m_visible = true;
                    arg.m_value = "";
                    arg.m_name = "ECC[5:0]";
                    if (eccShortPkt >= 0)
                    {
                        arg.m_value = String.Format("{0:X2}h", eccShortPkt);
                    }
                    argList.Add(arg);

                    // Create CRC argument
                    if (crcLongPkt >= 0 || cmd.cmdDef.enableFn || (m_isDSI && cmd.cmdDef.cmdCode == 57))
                    {
                        arg = new Arg();
                        arg.m_custom = (cmd.hdrSetFlags & 8) != 0;
                        arg.m_enabled = arg.m_custom;
                        arg.m_visible = true;
                        // When no CRC was computed, m_value keeps the Arg default instead of an
                        // empty string.
                        if (crcLongPkt >= 0)
                        {
                            arg.m_value = String.Format("{0:X4}h", crcLongPkt);
                        }
                        arg.m_name = "CRC[15:0]";
                        argList.Add(arg);
                    }
                }
            }

            // Create "HS Bit Rate (Mbps)" argument for video packets only
            if (m_dphyPkt.IsVideoCmd(cmd, m_standard))
            {
                arg = new Arg();
                arg.m_custom = false;
                arg.m_enabled = false;
                arg.m_visible = true;
                arg.m_value = "";
                arg.m_name = "HS Bit Rate (Mbps)";
                argList.Add(arg);
            }
            // Pad out the unused items in the list (with empty, disabled args)
            for (int i = argList.m_argList.Count; i < 10; i++)
            {
                arg = new Arg();
                arg.m_enabled = false;
                arg.m_visible = false;
                arg.m_value = "";
                arg.m_name = "";
                argList.Add(arg);
            }

            return argList;
        }

        // Display the specified command in the "current Cmd" region of GUI
        private void DisplayCmd(Cmd cmd, bool cmdModified)
        {
            DisplayCmd(cmd, cmdModified, true, true);
        }

        // Display the specified command in the "current Cmd" region of GUI
        private void DisplayCmd(Cmd cmd, bool cmdModified, bool updateMacroDisplay, bool setCmdName = true)
        {
            List<DCSCmdDef> dcsCmdList;

            if (cmd == null)
            {
                return;
            }
            // This is a reentry guard. Setting the combos below raises change events that would
            // otherwise call DisplayCmd again.
            if (m_lock)
            {
                return;     // Quit if locked
            }
            m_lock = true;

            SetCmdModified(cmdModified);
            if (setCmdName)
            {
                CmdNameCombo.Text = cmd.name;
            }

            // Update macro list in this Cmd definition only if there is one...
            if (!m_macro && updateMacroDisplay)
            {
                if (cmd.macroList != null)
                {
                    // A copy of the macro list is displayed. The fields then show the macro's
                    // first command rather than the macro itself.
                    m_macroCmdList = new List<Cmd>(cmd.macroList);
                    DisplayMacroList(true, 0);

                    // Choose the first Cmd in the macro list (if it exists)
                    if (cmd.macroList.Count > 0)
                    {
                        cmd = cmd.macroList[0];
                    }
                }
                else
                {
                    m_macroCmdList = null;
                    DisplayMacroList(true, -1);
                }
            }

            // Select the command definition in the command packets combo box
            if (cmd.cmdDef == null)
            {
                // The lock is released on this early return as well, or every later display would
                // be skipped.
                m_lock = false;
                return;
            }

            for (int j = 0; j < PktTypeCombo.Items.Count; j++)
            {
                CmdDef cmdDef = (CmdDef)(PktTypeCombo.Items[j]);
                if (cmd.cmdDef.name == cmdDef.name)
                {
                    PktTypeCombo.SelectedIndex = j;
                    break;
                }
            }

            // Are we doing a DCS Command?
            // Display the appropriate DCS Type Definition menu (if any) and set the DCS command's argument ...
            dcsCmdList = GetCurrentDCSCmdDefList(cmd.cmdDef.cmdCode);
            if (dcsCmdList == null)
            {
                // We are not writing/reading a DCS command, so display dummy DCS cmd combo box...
                cmd.dcsCmdDef = null;
                DCSCmdCombo.DropDownStyle = ComboBoxStyle.DropDown;
                DCSCmdCombo.Enabled = false;
                DCSCmdCombo.Text = "<n/a>";
            }
            else
            {
                DCSCmdCombo.DropDownStyle = ComboBoxStyle.DropDownList;
                DCSCmdCombo.Enabled = true;
                DCSCmdCombo.Items.Clear();
                if (cmd.dcsCmdDef == null)
                {
                    // A command with no DCS definition yet defaults to the first entry, so the
                    // name comparison below never reads a null definition.
                    SetDCSCmdDef(cmd, dcsCmdList[0]);
                }

                // Display the appropriate DCS menu entry for this command, and update the command's DCS cmd value ...
                for (int j = 0; j < dcsCmdList.Count; j++)
                {
                    DCSCmdDef dcsCmdDef = (dcsCmdList)[j];
                    DCSCmdCombo.Items.Add(dcsCmdDef);
                    if (cmd.dcsCmdDef.name == dcsCmdDef.name)
                    {
                        DCSCmdCombo.SelectedIndex = DCSCmdCombo.Items.Count - 1;
                    }
                }
            }

            // Should we allow editing of the BTA?  Set the mode to standard HS, BTA/LP, or disabled...
            if (!m_isDSI || m_dphyPkt.IsVideoCmd(cmd, m_standard))
            {
                BTACombo.Enabled = false;
                BTACombo.DropDownStyle = ComboBoxStyle.DropDown;
                BTACombo.Text = "<n/a>";
            }
            else if (cmd.cmdDef.cmdCode == 250 ||
                (cmd.cmdDef.cmdCode == 254 && cmd.cmdDef.nonPktCmd != 28))
            {
                if (cmd.cmdDef.nonPktCmd == 2)
                {
                    BTACombo.Enabled = false;
                    BTACombo.DropDownStyle = ComboBoxStyle.DropDownList;
                    BTACombo.SelectedIndex = 1;
                }
                else
                {
                    BTACombo.Enabled = false;
                    BTACombo.DropDownStyle = ComboBoxStyle.DropDown;
                    BTACombo.Text = "<n/a>";
                }
            }
            else
            {
                BTACombo.Enabled = true;
                BTACombo.DropDownStyle = ComboBoxStyle.DropDownList;
                BTACombo.SelectedIndex = cmd.BTA ? 1 : 0;
            }


            if (cmd.cmdDef.cmdCode == 250)
            {
                CmdDTModeCombo.Enabled = false;
                CmdDTModeCombo.DropDownStyle = ComboBoxStyle.DropDown;
                CmdDTModeCombo.Text = "<n/a>";
            }
            else if (cmd.cmdDef.cmdCode == 254)
            {
                CmdDTModeCombo.Enabled = false;
                CmdDTModeCombo.DropDownStyle = ComboBoxStyle.DropDownList;

                // These non-packet commands are shown in DT mode index 2. nonPktCmd 28 uses index
                // 0, and all other 254 commands use index 1. The combo is disabled for all of
                // them.
                int[] nonPktAvailableInLP = new int[] { 13, 14, 36, 29, 35, 26, 25, 23, 24, 22 };
                if (cmd.cmdDef.nonPktCmd == 28)
                {
                    CmdDTModeCombo.SelectedIndex = 0;
                }
                else if(nonPktAvailableInLP.Contains(cmd.cmdDef.nonPktCmd))
                {
                    CmdDTModeCombo.SelectedIndex = 2;
                }
                else
                {
                    CmdDTModeCombo.SelectedIndex = 1;
                }
            }
            else if (!m_macro && m_dphyPkt.IsVideoCmd(cmd, m_standard))
            {
                CmdDTModeCombo.Enabled = false;
                CmdDTModeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
                CmdDTModeCombo.SelectedIndex = 2;
            }
            else
            {
                CmdDTModeCombo.Enabled = true;
                CmdDTModeCombo.DropDownStyle = ComboBoxStyle.DropDownList;
                // cmd.DTMode is used directly as the combo index, so it must be a valid index into
                // CmdDTModeCombo.
                CmdDTModeCombo.SelectedIndex = cmd.DTMode;
            }

            // Enable filename text box only for command definitions that use a filename arg 
            if (cmd.cmdDef.enableFn)
            {
                this.FileNameTextBox.Enabled = true;
                this.FileNameTextBox.Text = cmd.fileName;
                BrowseButton.Enabled = true;
            }
            else
            {
                this.FileNameTextBox.Enabled = false;
                this.FileNameTextBox.Text = "<n/a>";
                BrowseButton.Enabled = false;
            }

            // Display the arguments using the arg display lists defined in the cmd definiiton
            DisplayArguments(cmd);

            m_lock = false;         // clear the lock
        }

        // Command source text box has changed - Parse it, build command defintion, and display it
        private void DisplayCurrentCmdArguments()
        {
            if (m_lock)
            {
                return;
            }

            G.mainFrm.Status("");
            // m_saveCmd is overwritten from the current fields each time, without the macro list.
            ExtractCmd(ref m_saveCmd, false, false);
            DisplayArguments(m_saveCmd);
        }

        private void DisplayArguments(Cmd cmd)
        {
            // Don't do anything until everything has been created
            if (!m_initialized)
            {
                return;
            }

            ArgList argList = BuildArgList(cmd);
            if (argList == null)
            {
                return;             // Lists not created or initalized yet?
            }

            // Enable custom ECC and CRC checkboxes for all command defintions (except video mode command definitions or write mem cmds)
            bool checkAllowCustomCE = (!m_dphyPkt.IsVideoCmd(cmd, m_standard)) && (!cmd.IsWriteMemCmd(m_standard)) && cmd.cmdDef.cmdCode != 250 && cmd.cmdDef.cmdCode != 253 && !(cmd.cmdDef.cmdCode == 254);

            bool lockStatus;
            // The caller's lock state is saved and restored, rather than cleared, because
            // DisplayCmd calls this while it holds the lock.
            lockStatus = m_lock;
            m_lock = true;

            // Update all arg display (grey out, enable/disable/display field, update value field) 
            for (int i = 0; i < 10; i++)
            {
                m_textBoxes[i].Enabled = argList[i].m_enabled;
                m_textBoxes[i].Visible = argList[i].m_visible;
                m_textBoxes[i].Text = argList[i].m_value;
                m_labels[i].Text = argList[i].m_name;

                // Display the custom check boxes if this arg is ECC or CRC AND the command type is valid (and make room for it)
                // If not, then move args back into place and hide the custom check boxes.
                if (checkAllowCustomCE && (argList[i].m_name == "ECC[5:0]" || argList[i].m_name == "CRC[15:0]"))
                {
                    // The field is narrowed to leave room for its check box. Text box 0 serves as
                    // the reference width for every field.
                    m_textBoxes[i].Width = m_textBoxes[0].Width - BUTTON_COUNT;
                    m_checkBoxes[i].Visible = true;
                    m_checkBoxes[i].Checked = argList[i].m_custom;
                }
                else
                {
                    m_textBoxes[i].Width = m_textBoxes[0].Width;
                    m_checkBoxes[i].Visible = false;
                }

                // Override value for HS Bit Rate, which is grayed out and uneditable ... 
                if (argList[i].m_name == "HS Bit Rate (Mbps)")
                {
                    // Set arg state
                    m_textBoxes[i].Enabled = false;     // Grayed out

                    // Display HS Bit Rate in Mbps
                    double hsBitRate = 0;
                    GetHSBitRateForCmd(cmd, false, ref hsBitRate);
                    // The rate from GetHSBitRateForCmd is in bits per second and is shown in Mbps
                    // with two decimals; for example, 1.5e9 is shown as "1500.00".
                    m_textBoxes[i].Text = (hsBitRate * 1.0E-06).ToString("F2");
                }
            }
            m_lock = lockStatus;
        }

        public bool IsCurrentCmdSupportInternalText()
        {
            CmdDef cmdDef = GetCurrentCmdDef();
            if (cmdDef == null)
                return false;

            // This is true for every file-based definition except "PG File" and "Compressed Pixel
            // Stream".
            return cmdDef.enableFn && cmdDef.name != "PG File" && cmdDef.name != "Compressed Pixel Stream";
        }

        // Save current display to cmdToSave structure...
        // - If the save is for a Macro, set savemacroCmds true
        // - Otherwise don't save the list (set savemacroCmds to false) when saving a new command
        private int ExtractCmd(ref Cmd cmdToSave, bool saveMacroList = false, bool verbose = true)
        {
            int customVal = 0;
            CmdDef cmdDef = null;
            DCSCmdDef dcsCmdDef = null;

            // If no command selected do nothing
            if (PktTypeCombo.SelectedIndex == -1)
            {
                return 0;
            }

            // Copy command settings to the selected command structure
            try
            {
                cmdToSave.name = CmdNameCombo.Text;
                cmdToSave.BTA = false;

                // Update the command packet type
                if (m_isCSI)
                {
                    cmdDef = new CmdDef(CmdDefs.m_CSICmdDefList[PktTypeCombo.SelectedIndex]);
                    cmdToSave.DTMode = CmdDTModeCombo.SelectedIndex;
                }
                else if (m_isDSI)
                {
                    cmdDef = new CmdDef(CmdDefs.m_DSICmdDefList[PktTypeCombo.SelectedIndex]);
                    // BTA is taken from the combo only for packet commands and for nonPktCmd 28 or
                    // 2. Every other cmdCode 254 command keeps BTA false.
                    if (cmdDef.cmdCode != 254 || cmdDef.nonPktCmd == 28 || cmdDef.nonPktCmd == 2)
                    {
                        cmdToSave.BTA = (BTACombo.SelectedIndex == 0 ? false : true);
                    }

                    cmdToSave.DTMode = CmdDTModeCombo.SelectedIndex;
                }
                else
                {
                    return 0;
                }

                cmdToSave.cmdDef = cmdDef;

                // Update the selected DCS command def and type
                List<DCSCmdDef> dcsCmdDefList = GetCurrentDCSCmdDefList(cmdDef.cmdCode);
                if (dcsCmdDefList != null && DCSCmdCombo.SelectedIndex >= 0)
                {
                    dcsCmdDef = dcsCmdDefList[DCSCmdCombo.SelectedIndex];
                    // Code 255 is the custom DCS entry. It gets its own copy, so editing its
                    // arguments never changes the shared entry in the definition list.
                    if (dcsCmdDef.DCSCmd == 255)
                    {
                        // For the custom DCS command the arg should not be a pointer to the actual DCSCmdDef.
                        // Make it a copy instead.
                        SetDCSCmdDef(cmdToSave, new DCSCmdDef(dcsCmdDef));
                    }
                    else
                    {
                        SetDCSCmdDef(cmdToSave, dcsCmdDef);
                    }
                }
                else
                {
                    SetDCSCmdDef(cmdToSave, null);
                }

                // Update the cmd arguments
                for (int i = 0; i < 10; i++)
                {
                    cmdToSave.argVals[i] = m_textBoxes[i].Text;
                }

                // Use a placeholder file name while building our ArgList
                if (cmdDef.enableFn)
                {
                    // The placeholder name lets BuildArgList build a packet for file-based
                    // commands without depending on what the user typed in the file box. The real
                    // name is restored right after the build, so the saved command never keeps the
                    // placeholder.
                    cmdToSave.fileName = "CONST_1_0";
                }

                // Run to ensure the arguments are present and/or have the correct values
                ArgList argList = BuildArgList(cmdToSave);
                // Reset the file name
                if (cmdDef.enableFn)
                {
                    cmdToSave.fileName = FileNameTextBox.Text;
                }

                // Update the arg flags
                cmdToSave.hdrSetFlags = 0;
                // The error code is cleared after BuildArgList, so only parse errors in the custom
                // ECC or CRC fields decide the return value of this method.
                ERR.m_errorCode = 0;
                for (int i = 0; i < 10; i++)
                {
                    // Only visible check boxes count. DisplayArguments hides them when custom ECC
                    // and CRC are not allowed, so a stale Checked state is ignored.
                    if (m_checkBoxes[i].Visible)
                    {
                        if (argList[i].m_name == "ECC[5:0]")
                        {
                            if (m_checkBoxes[i].Checked)
                            {
                                // Flag bit 4 marks a custom ECC and bit 8 a custom CRC.
                                // BuildArgList reads the same bits back to set m_custom and to
                                // enable the field.
                                cmdToSave.hdrSetFlags |= 4;
                                if (Util.ParseIntRadix(m_textBoxes[i].Text, ref customVal))
                                {
                                    // Only the low 6 bits are kept, matching the ECC[5:0] field
                                    // width; for example, 0x7F is stored as 0x3F.
                                    cmdToSave.customECC = (customVal & 0x3F);
                                }
                                else
                                {
                                    ERR.m_errorCode = -172;
                                    ERR.m_errorMsg = "Error: can't parse ECC[5:0] argument (" + m_textBoxes[i].Text +")" ;
                                    if (verbose)
                                    {
                                        G.mainFrm.Status(ERR.m_errorMsg);
                                    }
                                }
                            }
                        }
                        else if (argList[i].m_name == "CRC[15:0]")
                        {
                            if (m_checkBoxes[i].Checked)
                            {
                                cmdToSave.hdrSetFlags |= 8;
                                if (Util.ParseIntRadix(m_textBoxes[i].Text, ref customVal))
                                {
                                    // The custom CRC is stored unmasked, unlike the ECC.
                                    cmdToSave.customCRC = customVal;
                                }
                                else
                                {
                                    ERR.m_errorCode = -172;
                                    ERR.m_errorMsg = "Error: can't parse CRC[15:0] argument (" + m_textBoxes[i].Text + ")";
                                    if (verbose)
                                    {
                                        G.mainFrm.Status(ERR.m_errorMsg);
                                    }
                                }
                            }
                        }
                    }
                }

                if (saveMacroList)
                {
                    cmdToSave.macroList = new List<Cmd>(m_macroROCmdList);
                }
                else
                {
                    cmdToSave.macroList = null;
                }
            }
            catch
            {
                return -1;
            }
            // Returns 0 on success, -1 on an exception, or -172 if a custom ECC or CRC could not
            // be parsed. A -172 result still leaves the command filled in.
            return ERR.m_errorCode;
        }

        // Save a command definition to the current command list 
        private void SaveButton_Click(object sender, EventArgs e)
        {
            TextFieldEntry textFieldEntry;

            UpdateStatusMsg();

            // Extract the current command
            Cmd cmd = new Cmd();
            // Only a negative result aborts the save. With a -172 parse error the status message
            // has already been shown.
            if (ExtractCmd(ref cmd, false, true) < 0)
            {
                return;
            }

            string name = CmdNameCombo.Text;
            // The new-command placeholder is never offered as a name. The last command name is
            // suggested instead.
            if (name == NEW_CMD_NAME)
            {
                name = m_lastCmdName;
            }
            textFieldEntry = new TextFieldEntry("Name Cmd", "Save Cmd as:", "Cmd Name", 2, name);
            textFieldEntry.ShowDialog(this);
            if (textFieldEntry.m_changed == false)
            {
                G.mainFrm.Status("Save canceled.");
                return;
            }
            string cmdName = (string)textFieldEntry.m_value;
            cmd.name = cmdName;

            Cmd master = m_curCmdList.Find(x => x.name == cmdName);
            if (master != null)
            {
                // Should no allow overwrite macro by a Cmd with the same name
                if (master.macroList != null)
                {
                    MsgBox.OK("Can't overwrite existing macro with command by same name.");
                    return;
                }

                // It exists, so overwrite it in the command list
                if (!m_suppressReplaceCmdMsg 
                    && MsgBox.OKCancel(string.Format("Replace existing command definition for {0}?", cmdName), "Confirm", 1) == false)
                {
                    G.mainFrm.Status("Save canceled.");
                    return;
                }

                // Find index of the item to overwrite, and remove/replace with new command
                int index = m_curCmdList.FindIndex(x => x.name == cmdName);
                m_curCmdList.Remove(master);
                m_curCmdList.Insert(index, cmd);
            }
            else
            {
                // It doesn't exist, so add it to the Cmd list
                Util.AddItemToSortedList<Cmd>(cmd, m_curCmdList, "Cmd list", true, ref m_sortCmdList);
            }
            SetCmdModified(false);
            // This marks the whole command set as changed, while SetCmdModified(false) marks the
            // edit fields as saved.
            m_modified = true;
            UpdateCmdButtonLabels();

            UpdateCmdNameCombo(cmd, true);              // Show the new or updated list                    

            if (master == null)
            {
                G.mainFrm.Status(string.Format("New command saved ({0}).", cmdName));
            }
            else
            {
                G.mainFrm.Status(string.Format("Saved changes to command ({0}).", cmdName));
            }
        }

        private void DelAllCmds(bool verbose, bool confirm)
        {
            if (verbose)
            {
                UpdateStatusMsg();
            }

            if (confirm && MsgBox.OKCancel(string.Format("OK to delete all command definitions?"), "Confirm", 1) == false)
            {
                if (verbose)
                {
                    G.mainFrm.Status("Canceled.");
                }
                return;
            }

            m_curCmdList.Clear();

            UpdateCmdButtonLabels();
            UpdateCmdNameCombo();               // clears cmd combo box...

            if (verbose)
            {
                G.mainFrm.Status(string.Format("Commands deleted."));
            }
        }

        private int DelCmd(string cmdName, bool verbose, bool confirm)
        {
            if (verbose)
            {
                UpdateStatusMsg();
            }

            int index = m_curCmdList.FindIndex(x => x.name == cmdName);
            if (index == -1)
            {
                string errorMsg = "Can't delete command " + cmdName.ToString() + " (not found).";

                if (verbose)
                {
                    G.mainFrm.Status(errorMsg);
                }
                // A missing name is an error, but a user cancel returns 0, the same as a
                // successful delete.
                return ERR.RErr(-1, errorMsg);
            }

            if (confirm && MsgBox.OKCancel(string.Format("OK to delete command definition ({0})?", cmdName), "Confirm", 1) == false)
            {
                if (verbose)
                {
                    G.mainFrm.Status("Canceled.");
                }
                return 0;
            }

            // Find index of the command we want to remove,
            // and remove it.
            m_curCmdList.RemoveAt(index);

            UpdateCmdButtonLabels();
            UpdateCmdNameCombo();               // clears cmd combo box...

            if (verbose)
            {
                G.mainFrm.Status(string.Format("Command deleted ({0}).", cmdName));
            }

            return 0;
        }

        // Handle the rename callback from the list dialog box
        // Only the name of the cmd should be changed in the list dialog
        public void CmdRenameCallback(Cmd cmd, string name)
        {
            // Only the name is changed, and the command object stays in its list.
            cmd.name = name;
        }

        // Handle the "Load Defaults" callback from the list dialog box
        public List<Cmd> CmdListDefaultCallback()
        {
            // The defaults depend on the mode: DSI gets ULPS and DCS-style commands, and any other
            // mode gets null and blanking packets with the argument values 0 and 1000.
            List<Cmd> list = new List<Cmd>();
            Cmd cmd;

            // Add defaults to the current list
            if (m_isDSI)
            {
                // ULPS command
                cmd = new Cmd();
                cmd.name = "ULPS";
                cmd.cmdDef = CmdDefs.FindCmdDef("ULPS", m_standard);
                cmd.argVals[0] = "fh";
                list.Add(cmd);

                // Other cmds
                cmd = new Cmd();
                cmd.name = "Color Off";
                cmd.cmdDef = CmdDefs.FindCmdDef("Color Mode Off", m_standard);
                cmd.argVals[0] = "0";
                list.Add(cmd);

                cmd = new Cmd();
                cmd.name = "Color On";
                cmd.cmdDef = CmdDefs.FindCmdDef("Color Mode On", m_standard);
                cmd.argVals[0] = "0";
                list.Add(cmd);

                cmd = new Cmd();
                cmd.name = "Shutdown Periph";
                cmd.cmdDef = CmdDefs.FindCmdDef("Shutdown Peripheral", m_standard);
                cmd.argVals[0] = "0";
                list.Add(cmd);

                cmd = new Cmd();
                cmd.name = "Turn On Periph";
                cmd.cmdDef = CmdDefs.FindCmdDef("Turn On Peripheral", m_standard);
                cmd.argVals[0] = "0";
                list.Add(cmd);
            }
            else
            {
                cmd = new Cmd();
                cmd.name = "Null Packet";
                cmd.cmdDef = CmdDefs.FindCmdDef("Null Packet", m_standard);
                cmd.argVals[0] = "0";
                cmd.argVals[1] = "1000";
                list.Add(cmd);

                cmd = new Cmd();
                cmd.name = "Blanking Packet";
                cmd.cmdDef = CmdDefs.FindCmdDef("Blanking Packet", m_standard);
                cmd.argVals[0] = "0";
                cmd.argVals[1] = "1000";
                list.Add(cmd);
            }
            return list;
        }

        private void EditCmdListButton_Click(object sender, EventArgs e)
        {
            // Create the list entry dialog box w/relevant lists and callback functions
            var listDlg = new BelriTia.ListDlg<Cmd>(m_curCmdList, m_sortCmdList,
                                new BelriTia.ListDlg<Cmd>.RenameCallback(CmdRenameCallback),
                                new BelriTia.ListDlg<Cmd>.DefaultCallback(CmdListDefaultCallback));

            // Open it as a dialog box...
            listDlg.ShowDialog();

            // Copy list back, handle changes...
            if (listDlg.m_cancel == false)
            {
                // Clear the current Cmd list and re-add all cmds returned from list editor:
                m_curCmdList.Clear();
                // The dialog's list is copied into the existing m_curCmdList object, so other code
                // holding this reference sees the edits. Cancel leaves the list as it was.
                foreach (Cmd c in listDlg.m_list)
                {
                    m_curCmdList.Add(c);
                }
                m_sortCmdList = listDlg.m_sort;

                // Update appropriate gui elements...
                UpdateCmdButtonLabels();
                UpdateCmdNameCombo();
            }
        }

        private ComboBox GetCmdComboBox(int comboID)
        {
            string controlName;
            Control[] controls;

            controlName = string.Format("Cmd{0}Combo", comboID);
            // Controls are looked up by name through all child containers, and the first match is
            // used. A missing control gives null.
            controls = Controls.Find(controlName, true);
            if (controls.Length == 0)
            {
                return null;
            }
            return (ComboBox)controls[0];
        }

        // Returns pointer to an argument text box (0 based arg id) or null
        private MyTextBox GetArgTextBox(int ID)
        {
            string argName;
            Control[] controls;

            argName = string.Format("Arg{0}TextBox", ID);
            controls = Controls.Find(argName, true);
            if (controls.Length == 0)
            {
                return null;
            }
            return (MyTextBox)controls[0];
        }

        // Returns pointer to an argument check box (0 based arg id) or null
        private CheckBox GetArgCheckBox(int ID)
        {
            string argName;
            Control[] controls;

            argName = string.Format("Arg{0}CheckBox", ID);
            controls = Controls.Find(argName, true);
            if (controls.Length == 0)
            {
                return null;
            }
            return (CheckBox)controls[0];
        }

        // Returns pointer to an argument label (0 based arg id) or null
        private Label GetArgLabel(int ID)
        {
            string argName;
            Control[] controls;

            argName = string.Format("ArgLabel{0}", ID);
            controls = Controls.Find(argName, true);
            if (controls.Length == 0)
            {
                return null;
            }
            return (Label)controls[0];
        }

        private Button GetCmdButton(int buttonID)
        {
            string buttonName;
            Control[] controls;

            buttonName = string.Format("Cmd{0}SendButton", buttonID);
            controls = Controls.Find(buttonName, true);
            if (controls.Length == 0)
            {
                return null;
            }
            return (Button)controls[0];
        }

        private void SetButtonCmd(Button b, string cmdName)
        {
            SetButtonCmd(b, cmdName, "");
        }

        // Update a button label with the command name, or UNASSIGNED if unassigned
        // Note "tag" is the name of the original destination assgned to the button (or "" if unassigned)
        private void SetButtonCmd(Button b, string cmdName, string tag)
        {
            if (b == null)
            {
                return;
            }

            // Set button tag to the command definition name
            b.Tag = tag;

            // A null name is treated as unassigned.
            if (cmdName != null && cmdName != UNASSIGNED)
            {
                b.Text = cmdName;
                b.ForeColor = Clr.ButtonFgClr;
            }
            else
            {
                b.Text = UNASSIGNED;
                b.ForeColor = Color.FromArgb(CMD_FILE_VERSION, CMD_FILE_VERSION, CMD_FILE_VERSION);
            }
        }
    }
}
