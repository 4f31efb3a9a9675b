/*
 * Manages the form's grid of command buttons and the instrument-control steps that run around
 * sending commands. Buttons are built once into m_cmdButtonsAllPages. Their right-click menus
 * assign commands, tooltips and removals through m_currentButton, which CmdButton_MouseDown sets
 * before the menu opens. Instrument setup runs in a fixed order: CheckInstState decides between
 * stopping the PG and inserting, SetupInst then configures, and CheckMasterSlaveSync verifies
 * master/slave wiring last. EncodeNonPktCmd packs parsed arguments into a byte buffer as 32-bit
 * fields at fixed offsets. Guard methods (RestartOK, OkayToClose, OkToOutputCmdToFile) check
 * shared flags such as m_setupSinceLastCmd, m_macro and m_modified before an action runs.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using CyUSB;
using BelriTia;
using System.IO;

namespace DPhyGen
{
    internal partial class DPhyGenForm : Form
    {
        /// <summary>
        /// Builds 4 pages × 2 columns × 15 rows of buttons, or resets them all to UNASSIGNED if
        /// they already exist; must run before AssignButton, which returns -1 on an unbuilt slot.
        /// </summary>
        public void InitCmdButtons()
        {
            const int hBorder = 10;
            const int hSpacing = 5;
            const int vBorder = 6;
            const int vSpacing = 2;
            int w0 = CmdPage1.Width;
            int h0 = CmdPage1.Height;
            int vertCnt = 15;
            int hourglassW = 34;
            // Two columns share the width after removing both side borders and one gap; e.g. a
            // 400-pixel page gives (400 - 20 - 5) / 2 = 187.
            int w = (w0 - 2 * hBorder - hSpacing) / 2;
            // Adds hourglassW to the usable height before splitting it over 15 rows with 14 gaps;
            // e.g. a 500-pixel page gives (500 + 34 - 12 - 28) / 15 = 494 / 15 = 32 after integer
            // division.
            int h = (h0 + hourglassW - 2 * vBorder - (vertCnt - 1) * vSpacing) / vertCnt;
            int left1 = hBorder;
            int left2 = hBorder + w + hSpacing;
            int top1 = vBorder;

            // A filled first slot is taken to mean every slot was built; the buttons are only
            // cleared, so their size and position stay as they were first laid out.
            if (m_cmdButtonsAllPages[0] != null)      //already initialized - just clear them.
            {
                for (int i = 0; i < m_cmdButtonsAllPages.Length; i++)
                    SetButtonCmd(m_cmdButtonsAllPages[i], UNASSIGNED);
                return;
            }

            // Page order fixes the array layout: index = page × 30 + column × 15 + row in this
            // loop.
            TabPage[] cmdPages = new TabPage[4] { CmdPage1, CmdPage2, CmdPage3, CmdPage4 };

            // idx runs across all pages and columns, so each button gets a unique slot in
            // m_cmdButtonsAllPages.
            int idx = 0;
            for (int t = 0; t < 4; t++)
            {
                //clear the controls on the tabpages.
                cmdPages[t].Controls.Clear();

                for (int c = 0; c < 2; c++)
                {
                    int left = (c == 0) ? left1 : left2;
                    int top = top1;

                    //INIT  buttons
                    for (int r = 0; r < vertCnt; r++)
                    {
                        Button b = new Button();
                        b.Left = left;
                        b.Top = top;
                        b.Width = w;
                        b.Height = h;
                        // All buttons share these four handlers; each handler finds its button
                        // through sender.
                        b.MouseDown += new MouseEventHandler(CmdButton_MouseDown);
                        b.Click += new EventHandler(CmdButton_Click);
                        b.MouseHover += new EventHandler(CmdButton_Hover);
                        b.MouseLeave += new EventHandler(CmdButton_Leave);
                        m_cmdButtonsAllPages[idx++] = b;

                        cmdPages[t].Controls.Add(b);
                        // Moves to the next row by button height plus 2 pixels.
                        top += h + 2;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the view/edit menu items. The command is looked up by the button's caption in
        /// m_curCmdList, so a button whose caption no longer matches a command does nothing.
        /// </summary>
        private void CmdButtonEditMenu_Click(object sender, EventArgs e)
        {
            string cmdName = m_currentButton.Text;
            if (cmdName == UNASSIGNED)
                return;

            int cmdIdx = m_curCmdList.FindIndex(x => x.name == cmdName);
            if (cmdIdx < 0)
                return;
            Cmd cmd = m_curCmdList[cmdIdx];

            // While a macro is being defined, only viewing a non-macro command is allowed;
            // editing, or viewing another macro, would replace the macro being built.
            if (m_macro)
            {
                if (((string)sender.ToString()) == EditCurCmdString)     //can't display when editing macro
                {
                    G.mainFrm.Status(string.Format("Can't edit command (must save/discard current macro first)."));
                    return;
                }
                if (cmd.macroList != null)     //can't display new command when editing macro
                {
                    G.mainFrm.Status(string.Format("Can't view new macro (must save/discard current macro first)."));
                    return;
                }

                DisplayCmd(cmd, false, true, false);
                return;
            }

            //if we get here, it's not in macro-edit mode.
            SetCmdNameSelectedIndex(cmdIdx);
            // Outside macro mode the command is first selected in the combo; only the edit item on
            // a macro command goes on to open it for macro editing.
            if ((string)sender.ToString() == EditCurCmdString)     //edit command
                if (cmd != null)
                    if (cmd.macroList != null)
                        MacroButton_ClickToStart(cmd);
        }


        /// <summary>
        /// Dispatches on the clicked item's text. The fixed action strings are tested first; any
        /// other text is taken to be a command name and assigned to m_currentButton.
        /// </summary>
        private void CmdButtonMenu_Click(object sender, EventArgs e)
        {
            if ((string)sender.ToString() == AssignCurCmdString)          //set attributes of button to selected cmd
            {
                //it will be macro or non-macro at this point - SetButtonCmd will check.
                Cmd cmd = (Cmd)CmdNameCombo.SelectedItem;
                if (cmd != null)
                    SetButtonCmd(m_currentButton, cmd.name);
            }
            else if ((string)sender.ToString() == SetTooltipString)       //enter tooltip string through a text field entry dialog box
            {
                // Gives the tooltip dialog an empty string instead of null as its starting value;
                // the text chosen is kept in Tag, which CmdButton_Hover reads.
                if (m_currentButton.Tag == null)
                    m_currentButton.Tag = "";
                TextFieldEntry tl = new TextFieldEntry("Define Button Tooltip", 
                    "Enter tooltip caption string for button:", "Caption", 2, (string)m_currentButton.Tag);
                tl.ShowDialog();
                // The tooltip is kept only when the dialog reports a change, so cancelling leaves
                // the old Tag.
                if (tl.m_changed)
                    m_currentButton.Tag = tl.m_value;
            }
            else if ((string)sender.ToString() == RemAsnString)   //remove assignment 
                SetButtonCmd(m_currentButton, null);
            else if ((string)sender.ToString() == RemAllAsnOnPageString)    //remove all assignments
                DeleteButtonAssignementsOnPage(ButtonTabControl.SelectedIndex, true);
            else if ((string)sender.ToString() == RemAllAsnString)    //remove all assignments
                DeleteAllButtonAssignments(true);
            else        //load the button with the selected command
                SetButtonCmd(m_currentButton, ((string)sender.ToString()));
        }

        /// <summary>
        /// Assigns a command name and tag to one button, to a whole page, or to all pages; -1 in
        /// either argument means "all". Returns 0, or -1 on a range error or an unbuilt button.
        /// </summary>
        private int AssignButton(int pageNum, int buttonNumOnPage, string buttonName, string buttonTag)
        {
            if (pageNum < -1 || pageNum >= 4)  //range check - use -1 for all pages
                return ERR.RErr(-1, "Button Page out of range " + pageNum.ToString());
            if (buttonNumOnPage < -1 || buttonNumOnPage >= BUTTON_COUNT)     //use -1 for all buttons
                return ERR.RErr(-1, "Button Number out of range " + buttonNumOnPage.ToString());


            // Turns the -1 wildcards into half-open ranges; e.g. page -1 and button 3 visit button
            // 3 on pages 0 through 3, at indexes 3, BUTTON_COUNT + 3, BUTTON_COUNT × 2 + 3 and
            // BUTTON_COUNT × 3 + 3.
            int startPageNum = (pageNum == -1) ? 0 : pageNum;
            int startButtonNum = (buttonNumOnPage == -1) ? 0 : buttonNumOnPage;
            int stopPageNum = (pageNum == -1) ? 4 : pageNum + 1;
            int stopButtonNum = (buttonNumOnPage == -1) ? BUTTON_COUNT : buttonNumOnPage + 1;

            // An empty name clears the button and drops its tooltip, whatever tag was passed.
            if (buttonName == "")       //then clear it
            {
                buttonName = UNASSIGNED;
                buttonTag = "";
            }

            for (int p = startPageNum; p < stopPageNum; p++)
                for (int b = startButtonNum; b < stopButtonNum; b++)
                {
                    Button button = m_cmdButtonsAllPages[BUTTON_COUNT * p + b];
                    // Stops at the first unbuilt slot, so buttons visited before it keep their new
                    // assignment.
                    if (button == null)     //uninitialized
                        return -1;
                    SetButtonCmd(button, buttonName, buttonTag);
                }

            return 0;
        }

        /// <summary>
        /// Clears every button on one page; with query true the user must confirm first, with query
        /// false it clears at once.
        /// </summary>
        private void DeleteButtonAssignementsOnPage(int curPage, bool query)
        {
            if (curPage < 0 || curPage > 4)
                return;     //out-of-range of current pages.

            string msg = "Are you sure you want to delete all command button assignments on the current command page?";
            bool yes = true;
            if (query)
                yes = MsgBox.YesNo(msg, "Warning");

            // The page's slice runs from curPage × BUTTON_COUNT up to but not including the next
            // page's first index.
            if (yes)
                for (int i = curPage * BUTTON_COUNT; i < (curPage + 1) * BUTTON_COUNT; i++)
                    SetButtonCmd(m_cmdButtonsAllPages[i], UNASSIGNED);
        }

        /// <summary>
        /// Same as the per-page delete, applied to every slot in the array.
        /// </summary>
        private void DeleteAllButtonAssignments(bool query)
        {
            string msg = "Are you sure you want to delete all command button assignments?";
            bool yes = true;
            if (query)
                yes = MsgBox.YesNo(msg, "Warning");

            if (yes)
                for (int i = 0; i < m_cmdButtonsAllPages.Length; i++)
                    SetButtonCmd(m_cmdButtonsAllPages[i], UNASSIGNED);
        }

        /// <summary>
        /// Refreshes the menus on every press. Only a right click records the button in
        /// m_currentButton, which the menu click handlers use later, and opens the context menu at
        /// the pointer.
        /// </summary>
        private void CmdButton_MouseDown(object sender, MouseEventArgs e)
        {
            UpdateCmdButtonMenus();
            if (e.Button == MouseButtons.Right)     //pop-up right click menu (if button's assigned)
            {
                m_currentButton = (Button)sender;
                //enable or disable menu items before showing
                for (int i = 0; i < m_cmdButtonStrip.Items.Count; i++)
                {
                    // Entries that aren't menu items, such as separators, are skipped. The four
                    // button-specific items are enabled only for an assigned button; other items
                    // keep their state.
                    if (m_cmdButtonStrip.Items[i] is ToolStripMenuItem)
                    {
                        ToolStripMenuItem item = (ToolStripMenuItem)m_cmdButtonStrip.Items[i];
                        if (item.Text == RemAsnString)
                            item.Enabled = m_currentButton.Text != UNASSIGNED;
                        if (item.Text == ViewCurCmdString)
                            item.Enabled = m_currentButton.Text != UNASSIGNED;
                        if (item.Text == EditCurCmdString)
                            item.Enabled = m_currentButton.Text != UNASSIGNED;
                        if (item.Text == SetTooltipString)
                            item.Enabled = m_currentButton.Text != UNASSIGNED;
                    }
 
                }
                m_cmdButtonStrip.Show(m_currentButton, e.X, e.Y);
            }
        }

        /// <summary>
        /// Hides the tooltip last created by CmdButton_Hover for this button.
        /// </summary>
        public void CmdButton_Leave(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            m_toolTip.Hide(b);
        }

        public void CmdButton_Hover(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            // Converts the screen mouse position to button coordinates so the tooltip opens just
            // right of and below the pointer.
            Point pt = b.PointToClient(Control.MousePosition);
            string msg = "";
            // Only an assigned button with a Tag gets a tooltip; the Tag text is wrapped at a
            // width of 40.
            if (b.Text != UNASSIGNED && b.Tag != null)
                msg = Util.BuildMultilineTooltipString((string)b.Tag, 40);

            if (b.Text != UNASSIGNED && msg != "")
            {
                // Creates a new ToolTip on each hover and keeps it in m_toolTip so CmdButton_Leave
                // can hide it; it closes on its own after 3000 ms.
                m_toolTip = new ToolTip();
                m_toolTip.Show(msg, b, pt.X + 15, pt.Y + 5, 3000);
            }
            else 
                m_toolTip.Hide(b);
        }

        /// <summary>
        /// While a macro is being defined, the status line shows the macro name and its command
        /// count; otherwise it is cleared.
        /// </summary>
        public void UpdateStatusMsg()
        {
            if (m_macro)
            {
                G.mainFrm.Status(string.Format("Defining macro {0}... ({1} commands).", m_macroEditName, m_macroCmdList.Count));
                return;
            }
            G.mainFrm.Status("");
        }

        /// <summary>
        /// Runs only when the PG is idle and the hardware is set up as master/slave; otherwise
        /// returns 0 at once. The master checks the cross connection from both ends; the slave
        /// checks its own end and then the sync alignment.
        /// </summary>
        public int CheckMasterSlaveSync()
        {
            int err = 0;
            if (m_inst.IsPGIdle() && m_hwConfig.MasterSlave())
            {
                if (!IsSlave())
                {
                    if (!m_inst.IsCrossPresent())
                        return PSError(-1, "Cannot detect cross connection to slave");
                    if (!IsSlaveCrossPresent())
                        return PSError(-1, "Slave: cannot detect cross connection to master");
                }
                else
                {
                    if (!m_inst.IsCrossPresent())
                        return PSError(-1, "Cannot detect cross connection to master");

                    //try to realign if the sync check fails
                    err = m_inst.CheckSyncAlignment(true, true);
                    if (err < 0)
                    {
                        ERR.Reset();
                        err = m_inst.AlignSync(true, true);
                    }
                    if (err < 0)
                        return PSError();
                }
            }
            return 0;
        }

        /// <summary>
        /// Checks that the instrument is reachable, then handles a busy PG or slave. In insert mode
        /// it confirms insertion is possible and sets insertOK; otherwise it may ask the user and
        /// then stops the PG. Returns 0 or a negative error.
        /// </summary>
        public int CheckInstState(bool checkInsert, ref bool insertOK)
        {
            int err = 0;
            // Running to a file needs no connected instrument, so a zero serial number is an error
            // only when not running to a file.
            if (G.m_serNum == 0 && !G.m_runToFile)
                return PSError(-124, "Error: no instrument connected.");
            if (m_dsiToPG.CheckLicense(false) < 0)
                return PSError(-6, "Error sending command to instrument (not licensed).");

            // With no slave connected, the slave counts as idle, so only the local PG can block.
            bool slaveIdle = !IsSlaveConnected() || IsSlaveIdle();
            bool pgIdle = m_inst.IsPGIdle();
            // insertOK is cleared only after the connection and license checks, so an early error
            // return leaves the caller's value untouched.
            insertOK = false;
            if (!pgIdle || !slaveIdle)
            {
                if (checkInsert)
                {
                    err = 0;
                    // With m_disableEventTimeout set, the insertion check is skipped and insertion
                    // is assumed possible.
                    if (!m_disableEventTimeout)
                    {
                        err = m_dsiToPG.CheckForInsertion(true, 500);
                        if (err < 0)
                            return PSError(err, ERR.m_errorMsg);
                    }
                    insertOK = true;
                }
                else
                {
                    // The user is asked only when prompts aren't suppressed and the PG isn't
                    // already waiting at its end; declining returns an error without stopping.
                    if (!m_suppressStopPGMsg && !m_inst.IsWaitingAtEnd() &&
                        !MsgBox.YesNo("Okay to stop PG to update configuration?", "Confirm"))
                        return PSError(-1, "Setup canceled.");
                    err = StopPG(true);
                }
            }
            return err;
        }

        /// <summary>
        /// Runs a full setup after connecting, forcing clock reconfiguration, but only when a
        /// serial number is present. The status and active-links list are refreshed in either case.
        /// </summary>
        public int UpdatePostConnect()
        {
            bool insertPkt = false;
            int err = 0;
            if (G.m_serNum > 0)
            {
                G.mainFrm.Status("Configuring instrument...");
                // m_sendingCmd is raised only for the length of the setup call.
                m_sendingCmd = true;
                err = SetupInst(true, true, false, m_hsBitRate, m_lpClkFreq, true, ref insertPkt);
                m_sendingCmd = false;
                // On failure the status text left by SetupInst is posted again.
                string status = G.mainFrm.GetStatus();
                if (err < 0)
                    G.mainFrm.Status(status);
            }
            ResetStatus(false);
            InitActiveLinksCB();
            return err;
        }

        /// <summary>
        /// Default setup: initialize with reconfiguration allowed, no insert check and no forced
        /// clock reconfiguration, at the form's current rates.
        /// </summary>
        public int SetupInst()
        {
            bool insertPkt = false;
            return SetupInst(true, true, false, m_hsBitRate, m_lpClkFreq, false, ref insertPkt);
        }

        /// <summary>
        /// Configures the instrument in one of three ways. Insert mode prepares for packet
        /// insertion. A full reconfiguration runs when allowed and either initInst is set or the
        /// clock must change. Otherwise only lane delays are updated. Every path that gets past
        /// CheckInstState ends with the master/slave sync check.
        /// </summary>
        public int SetupInst(bool initInst, bool enableReconfig, bool checkInsert, double hsBitRate, double lpClkFreq, bool forceClkReconfig, ref bool insertPkt)
        {
            G.mainFrm.Status("Configuring instrument...");
            // The sync requirement is recomputed and passed to m_dsiToPG before any hardware step
            // uses it.
            m_hwConfig.masterSlaveSync = NeedMasterSlaveSync();
            m_dsiToPG.SetMasterSlaveSync(m_hwConfig.masterSlaveSync);

            // May stop the PG or set insertPkt, which picks the branch below.
            int err = CheckInstState(checkInsert, ref insertPkt);
            if (err < 0)
                return err;

            m_inst.SetupBTAMode(m_sendBTAOnAllActiveLanes, m_hwConfig.laneCnt, m_hwConfig.laneMap);
            // A changed clock setting for hsBitRate forces clock reconfiguration even when the
            // caller didn't ask for it.
            if (m_dsiToPG.ClkSettingsChanged(hsBitRate))
                forceClkReconfig = true;

            if (insertPkt)
            {
                err = m_dsiToPG.SetupInstForInsert(m_DPhyTiming);
                if (err < 0)
                    return err;
            }
            else if (enableReconfig && (initInst || forceClkReconfig))
            {
                // Clears the global error first, so a non-empty message afterwards comes from this
                // setup call.
                ERR.Reset();
                err = m_dsiToPG.SetupInst(hsBitRate, lpClkFreq, forceClkReconfig, m_hwConfig, m_DPhyTiming);
                G.mainFrm.UpdateMenus();
                if (err < 0)
                {
                    if (ERR.m_errorMsg != "")
                        PSError(err, ERR.m_errorMsg);
                    else
                        PSError(err, ERR.ErrID(err) + "initializing instrument");
                    // m_needSetupPG is set on failure and cleared on success. m_setupSinceLastCmd
                    // makes RestartOK refuse until a new command is sent.
                    m_needSetupPG = true;
                    return err;
                }
                G.mainFrm.Status("Instrument configuration complete.");
                m_setupSinceLastCmd = true;
                m_needSetupPG = false;
            }
            else
            {
                // A lane-delay error is reported here, but the value returned comes from
                // CheckMasterSlaveSync below.
                err = m_dsiToPG.UpdateLaneDelays(m_hwConfig);
                if (err < 0)
                    PSError(-1, "Error updating lane delay settings");
            }

            err = CheckMasterSlaveSync();
            return err;
        }

        /// <summary>
        /// Stops the PG with the 5000 ms timeout overload, without the hold-trail handling, then
        /// disconnects the slave when asked.
        /// </summary>
        public void CleanUpPG(bool slaveAlso)
        {
            StopPG(5000);
            if (slaveAlso)
                DisconnectFromSlave();
        }

        /// <summary>
        /// Handles programs held in a hold-trail state. When looping, it either force-stops with a
        /// 1 ms timeout or just advances the loop and returns 0 without stopping. In the end state
        /// it always stops with 1 ms; in any other state it stops with 5000 ms.
        /// </summary>
        private int StopPG(bool forceIfHoldTrail)
        {
            if (m_dsiToPG.IsProgramInHoldTrailLoopingState())
            {
                if (forceIfHoldTrail)
                    return StopPG(1);
                m_dsiToPG.AdvanceHoldTrailLoopingState();
                return 0;
            }
            if (m_dsiToPG.IsProgramInHoldTrailEndState())
                return StopPG(1);
            return StopPG(5000);
        }

        /// <summary>
        /// Stops the PG, waiting up to waitTimeoutInMs, and reports the result on the status line;
        /// returns the stop call's error code.
        /// </summary>
        private int StopPG(int waitTimeoutInMs)
        {
            // With a broken connection, nothing is sent and success is returned, so cleanup paths
            // can go on.
            if (m_errorConnection)
            {
                G.mainFrm.Status("");
                return 0;
            }

            // Whether the PG was running is read before stopping, so "PG Stopped." is shown only
            // when it actually was running.
            bool running = !m_inst.IsWaitingAtEnd();
            if (running)
                G.mainFrm.Status("Stopping PG...");

            ERR.Reset();
            int err = m_dsiToPG.StopPG(waitTimeoutInMs);
            if (err < 0)
                PSError(err, ERR.ErrID(err) + "stopping PG.");
            else if (m_inst.IsOutputFifoUnderflow())
            {
                m_inst.ResetOutputFifoUnderflow();
                G.mainFrm.Status("Internal error: fifo underflow detected during program output.");
            }
            else if (running)
                G.mainFrm.Status("PG Stopped.");
            return err;
        }

        /// <summary>
        /// Status callback: arg1 must be a string and arg2 a boxed int holding bit flags. Bit 1
        /// calls EnableAllControlsAndAbort, bit 2 refreshes the PG status, bit 4 pumps the message
        /// loop; e.g. flags 5 does the first and last.
        /// </summary>
        private int UpdateStatus(object arg1, object arg2)
        {
            G.mainFrm.Status(m_updateStatusHdr + (string)arg1);
            int flags = (int)arg2;
            if ((flags & 1) != 0)
                EnableAllControlsAndAbort(false, true);
            if ((flags & 2) != 0)
                DisplayPGStatus();
            if ((flags & 4) != 0)
                Application.DoEvents();
            return 0;
        }

        /// <summary>
        /// Sends the collected high-speed packet bytes. On success it resets pktLen to 0 and init
        /// to false so the caller starts a new collection; on failure it returns -999 and leaves
        /// both as they were.
        /// </summary>
        public int AddHSAggPkt(byte[] pkt, int VC, bool BTA, ref int pktLen, ref bool init, ref bool clkIsOn)
        {
            if (m_dsiToPG.AddPktData(1, VC, BTA, pkt, pktLen, init, true, true, m_clkOffAfterHSBurst, ref clkIsOn) < 0)
                return -999;
            pktLen = 0;
            init = false;
            return 0;
        }

        /// <summary>
        /// Maps a command's DTMode to 0 or 1. A value of 0 follows the form (m_DTMode 1 gives 1,
        /// anything else gives 0); 1 gives 0; any other value gives 1.
        /// </summary>
        public int CmdDTMode(Cmd cmd)
        {
            if (cmd.DTMode == 0)        //use the form's setting
                return (m_DTMode == 1) ? 1 : 0;
            if (cmd.DTMode == 1)
                return 0;
            return 1;
        }

        /// <summary>
        /// Parses a double argument by name, reporting any failure through PSError with the
        /// parser's message; returns 0 or the parser's error code.
        /// </summary>
        public int ParseDoubleArg(ArgList argList, string argName, ref double argVal)
        {
            int err = argList.ParseDoubleArg(argName, ref argVal);
            if (err < 0)
            {
                PSError(err, ERR.m_errorMsg);
                return err;
            }
            return 0;
        }

        public int ParseIntRadixArg(ArgList argList, string argName, ref int argVal)
        {
            return ParseIntRadixArg(argList, argName, ref argVal, false);
        }

        /// <summary>
        /// Same as the double version for integers in any radix the parser accepts; silent is
        /// passed on to PSError.
        /// </summary>
        public int ParseIntRadixArg(ArgList argList, string argName, ref int argVal, bool silent)
        {
            int err = argList.ParseIntRadixArg(argName, ref argVal);
            if (err < 0)
            {
                PSError(err, ERR.m_errorMsg, silent);
                return err;
            }
            return 0;
        }

        //given Cmd and ArgList that has been parsed for Cmd name, generate byte[] packet.  Args checking is also done here.
        private int EncodeNonPktCmd(Cmd cmd, ArgList argList, byte[] pkt, bool inMacro)
        {
            // Fields are written with Util.PackInt32 at byte offsets into pkt. A non-packet code
            // not listed in the switch leaves pkt untouched and returns 0.
            int argInt = 0;
            double argDouble = 0;
            int delay = 0;
            int lpVal = 0;
            int seedVal = 0;
            int wrdCnt = 0;
            int loopCnt = 0;
            string argName;

            switch (cmd.cmdDef.nonPktCmd)
            {
                case (int)NonPktCmd.AUXLANE:
                    if (ParseIntRadixArg(argList, "LaneMask[4:0]", ref argInt) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: LaneMask[4:0]"));
                    Util.PackInt32(pkt, 0, argInt);
                    break;

                case (int)NonPktCmd.DESKEW:
                    if (ParseIntRadixArg(argList, "UI", ref delay) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: UI "));
                    Util.PackInt32(pkt, 0, delay);
                    break;
                case (int)NonPktCmd.TIMING:
                    if (ParseIntRadixArg(argList, "UI", ref delay) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: UI "));
                    Util.PackInt32(pkt, 0, delay);
                    break;
                // Layout: loop count at 0, sequence length at 4, sequence bytes from offset 8;
                // e.g. a 3-byte payload writes 3 at offset 4 and the bytes at 8 to 10.
                case (int)NonPktCmd.LOOP:
                case (int)NonPktCmd.INFLOOP:
                    if (ParseIntRadixArg(argList, "LoopCnt", ref loopCnt) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: LoopCnt "));
                    Util.PackInt32(pkt, 0, loopCnt);

                    int seqLen = 0;
                    // Without a precomputed payload, the sequence is parsed from the "Params[]"
                    // argument into pkt.
                    if (cmd.payload == null)
                    {
                        string parmsString = argList.FindArgValue("Params[]");
                        if (m_dphyPkt.ParseParms(parmsString, 8, ref pkt, ref seqLen) < 0)
                            return PSSilentError(ERR.m_errorCode, ERR.m_errorMsg);
                    }
                    else        //macro will have precomputed payload
                    {
                        // A precomputed payload must fit in the bytes after the 8-byte header.
                        int bytesLeft = pkt.Length - 8;
                        seqLen = cmd.payload.Length;
                        if (seqLen > bytesLeft)
                            return PSSilentError(-1, string.Format("TGR sequence length too long (max len = " + bytesLeft.ToString() + " bytes."));
                        Array.Copy(cmd.payload, 0, pkt, 8, seqLen);
                    }
                    Util.PackInt32(pkt, 4, seqLen);

                    //can't have any unitialized states
                    if (cmd.cmdDef.nonPktCmd == (int)NonPktCmd.INFLOOP)
                        for (int i = 0; i < seqLen; i++)
                            if (pkt[8 + i] > 1)
                                return PSSilentError(-1, string.Format("Unexpected Params value {0} ({1}" +
                                        "Expected 0 or 1", i, pkt[8 + i]));

                    break;

                // Four lane seeds go at offsets 0, 4, 8 and 12, and the word count at 16; PRBS15
                // and CSPRBS13 below use the same layout.
                case (int)NonPktCmd.PRBS7:
                    for (int i = 0; i < 4; i++)
                    {
                        argName = string.Format("L{0}_Seed[15:0]", i);
                        if (ParseIntRadixArg(argList, argName, ref seedVal) < 0)
                            return PSSilentError(-1, string.Format("Can't parse argument: " + argName));
                        Util.PackInt32(pkt, 4 * i, seedVal);
                    }
                    if (ParseIntRadixArg(argList, "WordCnt", ref wrdCnt) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: WordCnt "));
                    Util.PackInt32(pkt, 16, wrdCnt);
                    break;
                case (int)NonPktCmd.PRBS15:
                    for (int i = 0; i < 4; i++)
                    {
                        argName = string.Format("L{0}_Seed[15:0]", i);
                        if (ParseIntRadixArg(argList, argName, ref seedVal) < 0)
                            return PSSilentError(-1, string.Format("Can't parse argument: " + argName));
                        Util.PackInt32(pkt, 4 * i, seedVal);
                    }
                    if (ParseIntRadixArg(argList, "WordCnt", ref wrdCnt) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: WordCnt "));
                    Util.PackInt32(pkt, 16, wrdCnt);
                    break;

                case (int)NonPktCmd.CSPRBS13:
                    for (int i = 0; i < 4; i++)
                    {
                        argName = string.Format("L{0}_Seed[17:0]", i);
                        if (ParseIntRadixArg(argList, argName, ref seedVal) < 0)
                            return PSSilentError(-1, string.Format("Can't parse argument: " + argName));
                        Util.PackInt32(pkt, 4 * i, seedVal);
                    }
                    if (ParseIntRadixArg(argList, "WordCnt", ref wrdCnt) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: WordCnt "));
                    Util.PackInt32(pkt, 16, wrdCnt);
                    break;

                case (int)NonPktCmd.FILEWR:
                    //get name and length of file name		
                    byte[] fileNameBytes = cmd.fileName.GetBytes();
                    Util.PackInt32(pkt, 0, fileNameBytes.Length);
                    Array.Copy(fileNameBytes, 0, pkt, 4, fileNameBytes.Length);

                    break;

                case (int)NonPktCmd.SERCMD:
                     if (ParseIntRadixArg(argList, "CmdByte[7:0]", ref argInt) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: CmdByte[7:0]"));
                    Util.PackInt32(pkt, 0, argInt);
                    break;

                case (int)NonPktCmd.DELAY:
                case (int)NonPktCmd.LPCNT:
                case (int)NonPktCmd.RDEM:
                case (int)NonPktCmd.TRIG:
                case (int)NonPktCmd.DELAY_SYNC:
                case (int)NonPktCmd.LPCNT_SYNC:
                    // Every command in this group turns its delay into a count; the SYNC variants
                    // read it in UI, the others in microseconds.
                    Int64 delayCount = 0;
                    if (cmd.cmdDef.nonPktCmd == (int)NonPktCmd.DELAY_SYNC || cmd.cmdDef.nonPktCmd == (int)NonPktCmd.LPCNT_SYNC)
                    {
                        if (ParseIntRadixArg(argList, "Delay (UI)", ref delay, true) < 0)
                            return PSSilentError(-1, string.Format("Can't parse argument: Delay (UI)"));
                        // UI delays scale by the instrument's m_hsRepl; e.g. 100 UI with m_hsRepl
                        // 4 gives 400.
                        delayCount = delay * m_inst.m_hsRepl;
                    }
                    else
                    {   
                        if (ParseDoubleArg(argList, "Delay (us)", ref argDouble) < 0)
                            return PSSilentError(-1, string.Format("Can't parse argument: Delay (us)"));
                        // Microseconds are converted with the serial bit rate and truncated; e.g.
                        // 2.5 us at 1e9 bit/s gives 2500.
                        delayCount = (Int64)(argDouble * 1e-6 * m_inst.m_serialBitRate);
                    }

                    // The count must be at least SERIALIZER_CMD_REPL and must fit in an int before
                    // it is packed.
                    if (delayCount < m_dsiToPG.m_phyData.SERIALIZER_CMD_REPL || (delayCount > Int32.MaxValue))
                        return PSSilentError(-1, string.Format("Delay period out-of-range."));

                    Util.PackInt32(pkt, 0, (int)delayCount);
 
                    if (ParseIntRadixArg(argList, "LPValue[9:0]", ref lpVal, true) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: LPValue[9:0]"));
                    // The LP value always goes at offset 4; TRIG and RDEM add a third field at
                    // offset 8.
                    Util.PackInt32(pkt, 4, lpVal);

                    if (cmd.cmdDef.nonPktCmd == (int)NonPktCmd.TRIG)
                    {
                        // The trigger action must be 1 to 4; a parse failure and an out-of-range
                        // value give the same message.
                        if (ParseIntRadixArg(argList, "Trig Cmd", ref argInt) < 0 || argInt < 1 || argInt > 4)
                            return PSSilentError(-1, string.Format("Trig Cmd must be 1 (low), 2 (high), 3 (toggle), or 4 (pulse)"));
                        Util.PackInt32(pkt, 8, argInt);
                    }

                    if (cmd.cmdDef.nonPktCmd == (int)NonPktCmd.RDEM)
                    {
                        if (ParseIntRadixArg(argList, "Discard", ref argInt) < 0)
                            return PSSilentError(-1, string.Format("Can't parse argument: Discard"));
                        Util.PackInt32(pkt, 8, argInt);
                    }
                    break;
                case (int)NonPktCmd.LPGEN_P:
                    if (ParseIntRadixArg(argList, "LPValue[9:0]", ref lpVal, true) < 0)
                        return PSSilentError(-1, string.Format("Can't parse argument: LPValue[9:0]"));
                    Util.PackInt32(pkt, 0, lpVal);
             
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Non-verbose check that discards the copied command.
        /// </summary>
        public bool RestartOK()
        {
            Cmd prevCmd_NotUsedHere = null;
            return RestartOK(out prevCmd_NotUsedHere, false);
        }

        //returns if okay, and if okay, gets cmd - prevCmd is cloned since m_previousCmd can't be changed by this.
        public bool RestartOK(out Cmd cmd, bool verbose = true)
        {
            // cmd is built from m_previousCmd before any check, so it is set even when false is
            // returned.
            string errMsg = "";
            cmd = new Cmd(m_previousCmd);
            // A master that isn't master-only also needs the slave's approval. A later check below
            // that fails overwrites this message, so the last failing check is the one shown.
            if (!IsSlave() && !m_hwConfig.MasterOnly() && !IsSlaveRestartOK())
                errMsg = "Error: slave is not okay to restart.";
            // The local checks are skipped only on a master configured as slave-only.
            if (IsSlave() || !m_hwConfig.SlaveOnly())
            {
                if (G.m_serNum == 0)
                    errMsg = "Error: can't restart because no instrument connected.";
                else if (m_setupSinceLastCmd)
                    errMsg = "Error: can't restart since PG settings have changed.";
                else if (m_previousCmd == null)    
                    errMsg = "Error: can't restart since there is no previous command";
                else if (m_macro)     //if user modifies macro edit fields, then macro state might not be set anymore
                    errMsg = "Error: can't restart while editing macro.";
            }

            if (errMsg == "")           //if ok, then return true
                return true;
            if (verbose)                //else return false and display error msg if verbose
            {
                PSError(-170, errMsg);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Enabling always opens the dialog and creates the settings first if needed. Disabling
        /// clears the uncalibrated flag on lanes 0 to 4 and keeps the settings object.
        /// </summary>
        public void UncalVolt(bool enable)
        {
            if (enable)     //display even if hwc.voltUncalSettings is null - user might want to set these.       
            {
                if (m_hwConfig.voltUncalSettings == null)
                    m_hwConfig.voltUncalSettings = new VoltUncalSettings();
                VoltUncalDlg dlg = new VoltUncalDlg(m_hwConfig);
                dlg.ShowDialog();
            }
            else            //disable all lanes.
            {
                if (m_hwConfig.voltUncalSettings != null)
                    for (int i = 0; i < 5; i++)
                        m_hwConfig.voltUncalSettings.uncalLane[i] = false;
            }
        }


        public void ShowGUIOptionsDlg()
        {
            // The dialog gets the current values; they are copied back only when it reports a
            // change, so cancelling leaves them as they were.
            GUIOptionsDlg dlg = new GUIOptionsDlg(m_suppressDiscardCmdMsg, m_suppressStopPGMsg,
                     m_suppressDiscardTimingMsg, m_dontAskForMacroCompCmdNames, m_suppressReplaceCmdMsg, 
                     m_saveHSBitRateWithPGFile, m_autoDefineCmdAfterRunToFile);
            dlg.ShowDialog();
            if (dlg.m_changed)
            {
                m_suppressDiscardCmdMsg = dlg.SuppressDiscardCmdMsg;
                m_suppressDiscardTimingMsg = dlg.SuppressDiscardTimingMsg;
                m_suppressStopPGMsg = dlg.SuppressStopPGMsg;
                m_dontAskForMacroCompCmdNames = dlg.DontAskForCompCmdNames;
                m_suppressReplaceCmdMsg = dlg.SuppressReplaceCmdMsg;
                m_saveHSBitRateWithPGFile = dlg.SaveHSBitRateWithPGFile;
                m_autoDefineCmdAfterRunToFile = dlg.AutoDefineCmdAfterRunToFile;
            }
        }

        private void PrintStartSendingStatus(Cmd cmd, bool insertPkt)
        {
            // Only one message is shown, by priority: run-to-file, then macro, then inserting or
            // sending a single command.
            if (G.m_runToFile)
            {
                string fileName = Path.GetFileName(G.m_runToFileFn);
                G.mainFrm.Status(string.Format("Sending command ({0}) to file {1}...", cmd.name, fileName));
                return;
            }
            if (cmd.macroList != null)
            {
                G.mainFrm.Status(string.Format("Sending macro ({0})...", cmd.name));
                return;
            }

            string startStr = insertPkt ? "Inserting" : "Sending";
            G.mainFrm.Status(string.Format(startStr + " command ({0})...", cmd.name));
        }

        private void PrintDoneSendingStatus(Cmd cmd, bool needInsert)
        {
            // With activeLinks equal to 1, the slave's response replaces every other completion
            // message.
            if (m_hwConfig.activeLinks == 1)
            {
                string slaveStatusStr = "";
                GetSlaveStatusMsg(ref slaveStatusStr);
                G.mainFrm.Status("Slave response:  " + slaveStatusStr);
                return;
            }

            if (G.m_runToFile)
            {
                G.mainFrm.Status(string.Format("Command ({0}) sent to file {1}.", cmd.name, G.m_runToFileFn));
                return;
            }
            if (cmd.macroList != null)
            {
                G.mainFrm.Status(string.Format("Macro sent ({0}).", cmd.name));
                return;
            }
            if (needInsert)
            {
                // A zero result from a non-waiting insertion check means the packet has already
                // gone in; otherwise it is reported as still scheduled.
                if (m_dsiToPG.CheckForInsertion(false, 1) == 0)
                    G.mainFrm.Status(string.Format("Command inserted ({0}).", cmd.name));
                else
                    G.mainFrm.Status(string.Format("Command scheduled for insertion ({0}).", cmd.name));
                return;
            }
            G.mainFrm.Status(string.Format("Command sent ({0}).", cmd.name));
        }

        /// <summary>
        /// Returns true when closing may go on. The prompt depends on what changed; e.g. m_modified
        /// set with m_cmdModified clear asks only about the button configuration, and with nothing
        /// changed no question is asked.
        /// </summary>
        public bool OkayToClose()
        {
            string prompt = "";

            bool query = true;
            if (m_modified)
            {
                if (m_cmdModified)
                    prompt = m_macro ? "Discard current macro definition and button configuration?" :
                                "Discard current command definition and button configuration?";
                else
                    prompt = "Discard current button configuration?";
            }
            else
            {
                if (m_macro)
                    prompt = "Discard current macro definition?";
                else if (m_cmdModified)
                    prompt = "Discard current command definition?";
                else
                    query = false;
            }

            // With m_suppressDiscardCmdMsg set, no prompt is shown and closing always goes on.
            if (query && !m_suppressDiscardCmdMsg)
                if (!MsgBox.YesNo(prompt, "Warning"))
                    return false;
            return true;
        }

        /// <summary>
        /// Checks the license first, then loads the command from the form's controls if cmd is
        /// null; the loaded command is returned through the ref. DPhy, script, macro and video
        /// commands are refused, with a message box only when verbose.
        /// </summary>
        public bool OkToOutputCmdToFile(ref Cmd cmd, bool verbose = true)      //also updates .cmd.
        {
            if (m_dsiToPG.CheckLicense(false) < 0)   //no curCmd file argument, so don't display instructions.
            {
                if (verbose)
                    MsgBox.OK("Error sending command to file: not connected to licensed instrument", "Error");
                return false;
            }

            // When loading from the controls fails, false is returned without a message.
            if (cmd == null)
                if (GetCurrentCommandFromControls(ref cmd) < 0)
                    return false;

            if (cmd == null || cmd.cmdDef == null)
            {
                if (verbose)
                    MsgBox.OK("Error sending command to file: command is null.", "Error");
                return false;
            }

            if (cmd.cmdDef.cmdCode == ((byte)PktType.DPHY))
            {
                if (verbose)
                    MsgBox.OK("Error: DPhy signalling commands cannot be sent to files", "Error");
                return false;
            }

            if (cmd.cmdDef.cmdCode == ((byte)PktType.SCRIPT))
            {
                if (verbose)
                    MsgBox.OK("Error: RPC script commands cannot be sent to files", "Error");
                return false;
            }

            if (m_macro || cmd.macroList != null)
            {
                if (verbose)
                    MsgBox.OK("Error: macro commands cannot be sent to files", "Error");
                return false;
            }

            if (m_dphyPkt.IsVideoCmd(cmd, m_standard))
            {
                if (verbose)
                    MsgBox.OK("Error: video commands cannot be sent to files", "Error");
                return false;
            }

            return true;
        }
        
    }
}
