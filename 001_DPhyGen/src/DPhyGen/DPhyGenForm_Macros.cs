/*
 * Keeps the form's macro command list editable from the UI and turns commands and configuration
 * into a text script while recording is on. The button handlers edit m_macroCmdList in place, set
 * m_macroChanged and call DisplayMacroList so the list box and the list stay in step. Every script
 * writer first checks ScriptRecording and funnels its output through ScriptWriteLine, which
 * appends lines to the file named by m_scriptRecordFn. StartScriptRecording must run first to set
 * that file name and turn the flag on, and EndScriptRecording turns it off. ScriptWriteCmd turns
 * one Cmd into a SEND_ or ADD_MIPI_CMD line, using reflection over RPCDefs and RPCCmds to map
 * numeric codes back to token names.
 */
using DPhyGenCtlRPC;
using System;
using System.Windows.Forms;
using System.Reflection;

namespace DPhyGen
{
    partial class DPhyGenForm
    {
        private void DeleteMacroCmdButton_Click(object sender, EventArgs e)
        {
            // Stays -1 when the list becomes empty, so DisplayMacroList is asked to select
            // nothing.
            int newIndex = -1;
            int index = MacroListBox.SelectedIndex;
            if (m_macroCmdList == null) return;

            // A SelectedIndex of -1 (nothing selected) or an index past the list fails this check,
            // so the click does nothing.
            if (index >= 0 && index < m_macroCmdList.Count)
            {
                m_macroCmdList.RemoveAt(index);
                // After the removal, selection stays at the same position, which now holds the
                // next item. If the last item was removed, selection falls back one. Example: with
                // 3 items and index 2 deleted, Count becomes 2, 2 < 2 fails, so newIndex = 1.
                if (index < m_macroCmdList.Count)
                    newIndex = index;
                else if (m_macroCmdList.Count > 0)
                    newIndex = m_macroCmdList.Count - 1;

                DisplayMacroList(false, newIndex);
                m_macroChanged = true;
            }
        }

        private void UpMacroCmdButton_Click(object sender, EventArgs e)
        {
            int index = MacroListBox.SelectedIndex;
            if (m_macroCmdList == null) return;

            // Index 0 is excluded because the first item cannot move up.
            if (index > 0 && index < m_macroCmdList.Count)
            {
                Cmd cmd = m_macroCmdList[index];
                m_macroCmdList.RemoveAt(index);
                // The item is removed and then reinserted one slot earlier, and selection follows
                // it to index - 1.
                m_macroCmdList.Insert(index - 1, cmd);
                DisplayMacroList(false, index - 1);
                m_macroChanged = true;
            }
        }

        private void DownMacroCmdButton_Click(object sender, EventArgs e)
        {
            int index = MacroListBox.SelectedIndex;
            if (m_macroCmdList == null) return;

            // The upper bound is Count - 1 so the last item, which cannot move down, is excluded.
            if (index >= 0 && index < (m_macroCmdList.Count - 1))
            {
                Cmd cmd = m_macroCmdList[index];
                m_macroCmdList.RemoveAt(index);
                // Because RemoveAt already shrank the list, index + 1 is a valid insert position
                // even when the item lands last.
                m_macroCmdList.Insert(index + 1, cmd);

                DisplayMacroList(false, index + 1);
                m_macroChanged = true;
            }
        }

        private void LSLEButton_Click(object sender, EventArgs e)
        {
            BelriTia.TextFieldEntry dialog =
                new BelriTia.TextFieldEntry("Add Loop Start / End",
                            "Enter loop count (zero for infinite):", "Loop Count", 1, 0);
            // The entry dialog is modal. Its m_changed and m_value fields are read only after it
            // closes.
            dialog.ShowDialog();
            if (!dialog.m_changed)
            {
                G.mainFrm.Status("LS/LE insertion Canceled.");
                return;
            }

            // The prompt states that 0 means an infinite loop. The value is passed on unchanged as
            // the command argument.
            int loopCnt = (int)dialog.m_value;

            // One Cmd instance is passed to AddMacroCmd twice, with only cmdDef and name changed
            // in between. argVals[0] therefore still holds the loop count when the second call is
            // made.
            Cmd cmd = new Cmd();
            cmd.cmdDef = CmdDefs.FindNonPktCmdCmdDef(TOKEN_TYPE_3D_MODE);
            cmd.argVals[0] = loopCnt.ToString();
            cmd.name = "Loop Start" + "  (" + loopCnt.ToString() + ")"; 

            AddMacroCmd(cmd, false);

            cmd.cmdDef = CmdDefs.FindNonPktCmdCmdDef(33);
            cmd.name = "Loop End";

            // This second insert reads MacroListBox.SelectedIndex again, so its position depends
            // on the selection left by the first call's DisplayMacroList.
            AddMacroCmd(cmd, false);
        }

        private void MacroListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While m_lock is set, selection changes are ignored and the command editor is not
            // refreshed.
            if (m_lock) return;
            if (m_macroCmdList == null) return;

            int index = MacroListBox.SelectedIndex;
            if (index >= 0 && index < m_macroCmdList.Count)
            {
                Cmd cmd = m_macroCmdList[index];
                // Selecting a macro entry loads it into the command display, passing the current
                // m_cmdModified and m_macro state.
                DisplayCmd(cmd, m_cmdModified, false, m_macro);
            }
        }

        private void ClearMacroCmdButton_Click(object sender, EventArgs e)
        {
            if (m_macroCmdList == null) return;

            m_macroCmdList.Clear();
            // The list is cleared in place rather than replaced, so the m_macroCmdList reference
            // other methods hold stays the same.
            DisplayMacroList(false, 0);
            m_macroChanged = true;
        }

        ////////////////////////////////////////////////////////////////////////////////
        // Add Macro Cmd
        // Add cmd in m_macroCmdList before the selected item (or at the end)
        ////////////////////////////////////////////////////////////////////////////////
        private void AddMacroCmd(Cmd cmd, bool replace)
        {
            // Without a list (no macro in progress) every add is ignored silently.
            if (m_macroCmdList == null) return;

            // A command that is itself a macro is flattened: its direct child commands are added
            // one by one. Children that are macros are skipped, so only one level is expanded.
            if (cmd.macroList != null)
            {
                bool repl = replace;
                foreach (Cmd m in cmd.macroList)
                {
                    if (m.macroList == null)
                    {
                        AddMacroCmd(m, repl);
                        // Only the first child may replace the selected entry. The rest are
                        // inserted, so a replace with a 3-command macro overwrites one entry and
                        // inserts two.
                        repl = false;
                    }
                }
                m_macroChanged = true; 
                return;
            }
            // Commands with cmdCode 250 are refused. ScriptWriteCmd maps the same code to packet
            // type 509.
            if (cmd.cmdDef.cmdCode == 250)
            {
                G.mainFrm.Status("Can't add RPC Script commands to macros.");
                return;
            }

            // The note appears at most once, because m_showNote is cleared as soon as it is shown.
            // The & operators evaluate every operand, so IsVideoCmd runs on each call.
            if (m_showNote & m_dphyPkt.IsVideoCmd(cmd, m_standard) & !m_enableVideoModeInMacro) 
            {
                m_showNote = false;
                BelriTia.MsgBox.OK("Note: because the EnableVideoModeInMacro option" +
                    " is not set, video commands added to macros are sent as a single" +
                    " video packet with file data as payload.  The Frame Count" +
                    " argument is ignored and files are assumed to be in binary format" +
                    " (i.e. there is no image file import or conversion).");
            }

            // A new Cmd built from the argument is stored, not the caller's object.
            Cmd newMacroCmd = new Cmd(cmd);
            int selIndex = MacroListBox.SelectedIndex;
     
            // With a selection, the command goes before the selected item (or replaces it), and
            // selIndex + 1 is requested. Example: selected 2, insert at 2, the old item moves to
            // 3, and 3 is requested, keeping the same item selected.
            if (selIndex >= 0)
            {
                if (replace && (selIndex < m_macroCmdList.Count))
                    m_macroCmdList[selIndex] = newMacroCmd;
                else 
                    m_macroCmdList.Insert(selIndex, newMacroCmd);
                DisplayMacroList(false, selIndex+1);
             }
            else
            {
                // With no selection, the command is appended and Count (one past the last index)
                // is passed to DisplayMacroList.
                m_macroCmdList.Add(newMacroCmd);
                DisplayMacroList(false, m_macroCmdList.Count);
            }
            m_macroChanged = true;
        }

        private void MacroButton_ClickToStart(Cmd cmd)
        {
            MacroStart(cmd);
            // The label changes only if MacroStart actually left m_macro set. A failed start keeps
            // the old label.
            if (m_macro) MacroButton.Text = "End Macro";
        }

        private void MacroButton_Click(object sender, EventArgs e)
        {
            // One button toggles between starting and saving a macro. MacroSave can leave m_macro
            // set, in which case the label stays "End Macro".
            if (m_macro)
            {
                MacroSave();
                if (!m_macro) MacroButton.Text = "Start Macro";
            }
            else   
                MacroButton_ClickToStart(null);
        }

        //////////////////////////////////////////////////////////////////////////////
        // ScriptRecording
        //////////////////////////////////////////////////////////////////////////////
        public bool ScriptRecording { get; set; }

        //////////////////////////////////////////////////////////////////////////////
        // GetRPCTokenType
        // return TOKEN_TYPE bit that matches name
        //////////////////////////////////////////////////////////////////////////////
        public int GetRPCTokenType(string token)
        {
            // Order matters because the checks are prefix and suffix tests. "TRIG_CMD_MASK"
            // matches the _CMD_MASK test before the TRIG_CMD_ test is reached. Several prefixes
            // return bare bit values rather than named constants.
            if (token.StartsWith("DUAL_IF_"))
                return TOKEN_TYPE_DUAL_INTERFACE_MODE;
            if (token.StartsWith("ACTIVE_"))
                return TOKEN_TYPE_ACTIVE_LINKS;
            if (token.StartsWith("SUBLINK_"))
                return 0x0001;
            if (token.StartsWith("DT_"))
                return 0x0002;
            if (token.StartsWith("STD_"))
                return 0x0004;
            if (token.StartsWith("MASTER_"))
                return 0x0008;
            if (token.StartsWith("PARAM_3D_"))
                return 0x0010;
            if (token == "PORTRAIT_MODE" || token == "LANDSCAPE_MODE")
                return TOKEN_TYPE_3D_MODE;
            if (token.StartsWith("FORMAT_3D_"))
                return TOKEN_TYPE_3D_FORMAT;
            if (token.StartsWith("OPT_"))
                return TOKEN_TYPE_OPTION;
            if (token.StartsWith("FMT_"))
                return TOKEN_TYPE_IMAGE_DECODE_FORMAT;
            if (token.StartsWith("CTN_"))
                return TOKEN_TYPE_CONTENTION_TYPE;
            if (token.EndsWith("_CMD_MASK"))
                return TOKEN_TYPE_MIPI_STANDARD_OFFSET;
            if (token.StartsWith("CPHY_PARAM_"))
                return TOKEN_TYPE_CPHY_PARAMETER_TYPE;
            if (token.StartsWith("DPHY_PARAM_"))
                return TOKEN_TYPE_DPHY_PARAMETER_TYPE;
            if (token.StartsWith("CPHY_SEQ_"))
                return TOKEN_TYPE_CPHY_SEQ_TYPE;
            if (token.StartsWith("TRIG_CMD_"))
                return TOKEN_TYPE_TRIG_CMD_TYPE;
            if (token.StartsWith("WM_BIT_ORDER_"))
                return TOKEN_TYPE_WM_RGB_BIT_ORDER;
            if (token.EndsWith("_BLANK_MODE"))
                return TOKEN_TYPE_BLANKING_MODE;
            if (token == "LEFT_FIRST" || token == "RIGHT_FIRST")
                return TOKEN_TYPE_LR_ORDER;

            // Any name matching no pattern is treated as TOKEN_TYPE_SEND_MIPI_CMD, which is the
            // type ScriptWriteCmd searches with.
            return TOKEN_TYPE_SEND_MIPI_CMD;
        }

        //////////////////////////////////////////////////////////////////////////////
        // FindRPCDefsFieldName
        //////////////////////////////////////////////////////////////////////////////
        public string FindRPCDefsFieldName(int searchVal, int searchType)
        {
            // Reflects over the public fields of an RPCDefs instance and compares their values to
            // searchVal.
            object rpcDefs = new RPCDefs();
            FieldInfo[] intFields = rpcDefs.GetType().GetFields();

            foreach (FieldInfo field in intFields)
            {
                object val = field.GetValue(rpcDefs);
                // Only Int32 fields take part, so fields of other types can never be returned.
                if (val.GetType().Name.ToUpper() == "INT32")
                {
                    if ((int)val == searchVal)
                    {

                        string name = field.Name.ToUpper();
                        // One value can belong to several tokens. The category from
                        // GetRPCTokenType picks among them, and the first match in GetFields order
                        // wins.
                        if (GetRPCTokenType(name) == searchType)
                        {
                            return name;
                        }
                    }
                }
            }
            // Returns null when no Int32 field has both the value and the category.
            return null;
        }

        //////////////////////////////////////////////////////////////////////////////
        // GetRPCScriptString
        //////////////////////////////////////////////////////////////////////////////
        public int GetRPCScriptString(int searchValue, int searchType, ref String token)
        {
            // Packet and command codes come from RPCCmds. Every other type comes from RPCDefs
            // filtered by token category.
            if (searchType == TOKEN_TYPE_RPC_CMD)
            {
                if (!BelriTia.Util.FindIntFieldNameInClass(new RPCCmds(), searchValue, ref token))
                    return -1;
            }
            else
            {
                string name = FindRPCDefsFieldName(searchValue, searchType);
                // On failure token is left as it was, so a caller reusing a string can still see
                // its previous contents.
                if (name == null) return -1;
                token = name;
            }
            return 0;
        }

        //////////////////////////////////////////////////////////////////////////////
        // ScriptWriteLines
        //////////////////////////////////////////////////////////////////////////////
        public int ScriptWriteLines(string[] msgs, int msgCnt)
        {
            // Writing stops at the first failing line and passes its negative code back. Lines
            // already written stay in the file.
            for (int i = 0; i < msgCnt; i++)
            {
                int rc = ScriptWriteLine(msgs[i]);
                if (rc < 0) return rc;
            }
            return 0;
        }

        //////////////////////////////////////////////////////////////////////////////
        // ScriptWriteLine
        //////////////////////////////////////////////////////////////////////////////
        public int ScriptWriteLine(string msg)
        {
            return ScriptWriteLine(msg, false, false);
        }

        public int ScriptWriteLine(string msg, bool precedeWithBlankCommentLine, bool followWithBlankCommentLine)
        {
            // While not recording this returns 0, so callers cannot tell a skipped write from a
            // successful one.
            if (!ScriptRecording) return 0;

            // The return codes of the blank-line writes are ignored. Only a failure on msg itself
            // is reported.
            if (precedeWithBlankCommentLine)
                BelriTia.FileIO.FileAppendString(m_scriptRecordFn, "", true);

            int rc = BelriTia.FileIO.FileAppendString(m_scriptRecordFn, msg, true);
            if (rc < 0)
                return ScriptError(rc, ("writing to script file " + m_scriptRecordFn));

            if (followWithBlankCommentLine)
                BelriTia.FileIO.FileAppendString(m_scriptRecordFn, "", true);
            return rc;
        }

        public int DebugRecording()
        {
            return 0;
        }

        //////////////////////////////////////////////////////////////////////////////
        // StartScriptRecording
        //////////////////////////////////////////////////////////////////////////////
        public int StartScriptRecording(string fn, bool verbose)
        {
            // A second start while recording is a no-op and keeps the current file.
            if (ScriptRecording)
                return 0;

            // A null fn opens a save dialog for a .txt file. Cancelling returns 0 with
            // ScriptRecording still false, which is why callers test the flag instead of the
            // return code.
            if (fn == null)
            {
                string[] exts = new string[1] { "txt" };
                if (!BelriTia.FileIO.BrowseSaveFile("", ".txt", ref fn, exts))
                {
                    G.mainFrm.Status("Script recording canceled.");
                    return 0;
                }
            }

            // Writes only ever append, so an existing file is deleted first and each recording
            // starts empty.
            if (System.IO.File.Exists(fn)) System.IO.File.Delete(fn);
            m_scriptRecordFn = fn;

            // The flag must be set before ScriptWriteSystemInfo, because every ScriptWriteLine
            // call returns without writing until it is on.
            ScriptRecording = true;
            ScriptWriteSystemInfo();

            if (verbose)
            {
                G.mainFrm.Status("Script recording...");
                G.mainFrm.DisplayScriptRecording();
            }
            return 0;
        }

        //////////////////////////////////////////////////////////////////////////////
        // EndScriptRecording
        //////////////////////////////////////////////////////////////////////////////
        public void EndScriptRecording(bool verbose)
        {
            // The flag is cleared before the menu and display refresh, so both show the stopped
            // state.
            ScriptRecording = false;
            
            G.mainFrm.UpdateMenus();
            G.mainFrm.DisplayScriptRecording();

            if (verbose)
                G.mainFrm.Status( "Script recording complete.");
        }

        //////////////////////////////////////////////////////////////////////////////
        // ScriptError
        //////////////////////////////////////////////////////////////////////////////
        public int ScriptError(int rc, string msgBase)
        {
            // rc appears only in the status text. Callers always receive -999, so the original
            // code is not passed on.
            G.mainFrm.Status("Error " + rc.ToString() + " " + msgBase);
            G.mainFrm.UpdateMenus();
            G.mainFrm.DisplayScriptRecording();
            return -999;
        }

        //////////////////////////////////////////////////////////////////////////////
        // ScriptWriteCurrentState
        // Write the current configuration to the script.  If not currently
        // ScriptRecording, a recording is started and ended around it.
        //////////////////////////////////////////////////////////////////////////////
        public int ScriptWriteCurrentState(string fn)
        {
            return ScriptWriteCurrentState(fn, false, true);
        }

        public int ScriptWriteCurrentState(string fn, bool slaveConfig, bool verbose)
        {
            // When not recording, this opens a recording on fn (prompting if fn is null), writes
            // the state by calling itself, and closes the recording. A pre-existing recording is
            // left open.
            if (!ScriptRecording)
            {
                StartScriptRecording(fn, verbose);
                if (!ScriptRecording)
                    return 0;
                // By this point ScriptRecording is true, so the nested call takes the writing
                // branch below. Passing null is fine there because fn is not used in that branch.
                ScriptWriteCurrentState(null, slaveConfig, verbose);
                EndScriptRecording(verbose);
                return 0;
            }

            // Sections are written in a fixed order, starting with the MIPI standard, and the
            // first negative code stops the sequence with the earlier sections already in the
            // file.
            int rc = ScriptWriteStandard();
            if (rc < 0) return rc;
            rc = ScriptWritePGCfgInfo(true, slaveConfig);
            if (rc < 0) return rc;
            rc = ScriptWriteTimingInfo();
            if (rc < 0) return rc;
            rc = ScriptWriteOptionInfo();
            if (rc < 0) return rc;
            rc = ScriptWriteWriteMemoryInfo();
            if (rc < 0) return rc;
            rc = ScriptWriteDSCConfig();
            if (rc < 0) return rc;
            rc = ScriptWriteDPhyParameterInfo();
            if (rc < 0) return rc;

            return 0;
        }

        public int ScriptWriteCmd(Cmd cmd)
        {
            String cmdString= "";
            // Uses the form's current DSI setting, writes to the script, and builds a SEND_ line
            // rather than an ADD_ line.
            return ScriptWriteCmd(cmd, true, false, "", m_isDSI, ref cmdString);
        }

        //////////////////////////////////////////////////////////////////////////////
        // ScriptWriteCmd
        //////////////////////////////////////////////////////////////////////////////
        public int ScriptWriteCmd(Cmd cmdIn, bool write, bool asAdd, string asAddName, bool isDSI, ref string cmdString)
        {
            string Params = null;
            int[] paramsArray = null;
            int paramsCnt = 0;
            bool shortParams = false;
            string fixedParams = "";

            // With write false, the line is built into cmdString even when no recording is active,
            // so this also serves to preview the script text.
            if (write & !ScriptRecording) 
                return 0;

            // The work is done on a new Cmd built from cmdIn. Later steps rewrite argVals[0] on
            // this object for some packet types.
            Cmd cmd = new Cmd(cmdIn);

            // A macro is written as a START_MACRO line, then each child as an ADD_ line under its
            // own name, then a closing ADD_MACRO (when nested under a name) or SEND_MACRO. A blank
            // line comes before the block and another after it.
            if ((cmd.macroList != null))
            {
                cmdString = "";
                cmdString += ("# START_MACRO" + Environment.NewLine);

                if (write)
                {
                    int rc = ScriptWriteLine("# START_MACRO", true, false);
                    if (rc < 0) return rc;
                }

                for (int i = 0; i < cmd.macroList.Count; i++)
                {
                    String str = "";
                    // Children recurse with asAdd true. A child that is itself a macro produces
                    // its own nested START/ADD_MACRO block.
                    int rc = ScriptWriteCmd(cmd.macroList[i], write, true, cmd.macroList[i].name, isDSI, ref str);
                    if (rc < 0) return rc;
                    cmdString += str + Environment.NewLine;
                }
                if (asAdd)
                {
                    cmdString += ("# ADD_MACRO \"" + asAddName + "\"" + Environment.NewLine);
                    if (write)
                    {
                        int rc = ScriptWriteLine("# ADD_MACRO \"" + asAddName + "\" ", false, true);
                        if (rc < 0) return rc;
                    }
                }
                else 
                {
                    cmdString += ("# SEND_MACRO" + Environment.NewLine);
                    if (write)
                    {
                        int rc = ScriptWriteLine("# SEND_MACRO", false, true);
                        if (rc < 0) return rc;
                    }
                }
                return 0;
            }

            if (cmd.cmdDef == null)
                return ScriptError(-1, " command definition is null");
             
            // Params  
            int rcrc = GetCmdParams(cmd, ref Params, ref paramsArray, ref paramsCnt);
            if (rcrc < 0) return ScriptError(rcrc, " parsing Params[] ");

            // Header flag bits 4, 8 and 16 select custom ECC, custom CRC and error-byte injection.
            // Any of them switches the line to the IMPAIRED_ form, which has four extra fields.
            bool customECC = cmd.hdrSetFlags.IsFlagSet(4);
            bool customCRC = cmd.hdrSetFlags.IsFlagSet(8);
            bool errByteOff = cmd.hdrSetFlags.IsFlagSet(16);

            bool custom = (customECC || customCRC || errByteOff);

            String scriptCmd = asAdd ? "# ADD_" : "# SEND_";
            if (custom) scriptCmd += "IMPAIRED_";
            scriptCmd += "MIPI_CMD ";

            if (asAdd) scriptCmd += ("\"" + asAddName + "\" ");

            // PktType
            int rpcPktType = cmd.cmdDef.cmdCode;
            // For cmdCode 254 the script packet type is 256 + nonPktCmd, for the listed values
            // only. Example: nonPktCmd 2 gives 258, and 36 gives 292. An unlisted value gives -1,
            // which then fails the name lookup below.
            if (rpcPktType == 254)
            {
                switch (cmd.cmdDef.nonPktCmd)
                {
                    case 2: rpcPktType = 258; break;
                    case 4: rpcPktType = 260; break;
                    case 5: rpcPktType = 261; break;
                    case 6: rpcPktType = 262; break;
                    case 7: rpcPktType = 263; break;
                    case 8: rpcPktType = 264; break;
                    case 9: rpcPktType = 265; break;
                    case 10: rpcPktType = 266; break;
                    case 12: rpcPktType = 268; break;
                    case 13: rpcPktType = 269; break;
                    case 14: rpcPktType = 270; break;
                    case 16: rpcPktType = 272; break;
                    case 18: rpcPktType = 274; break;
                    case 19: rpcPktType = 275; break;
                    case 20: rpcPktType = 276; break;
                    case 21: rpcPktType = 277; break;
                    case 22: rpcPktType = 278; break;
                    case 23: rpcPktType = 279; break;
                    case 24: rpcPktType = 280; break;
                    case 25: rpcPktType = 281; break;
                    case 26: rpcPktType = 282; break;
                    case 28: rpcPktType = 284; break;
                    case 29: rpcPktType = 285; break;
                    case 36: rpcPktType = 292; break;
                    case 35: rpcPktType = 291; break;
                    case 30: rpcPktType = 286; break;
                    case 31: rpcPktType = 287; break;
                    case 32: rpcPktType = 288; break;
                    case 33: rpcPktType = 289; break;
                    case 34: rpcPktType = 290; break;
                    default: rpcPktType = -1; break;
                }
            }
            else
            {
                if (cmd.cmdDef.name == "Ack and Error Report")
                    rpcPktType = 505;
                else if (cmd.cmdDef.name == "Generic Short or Long Read Response")
                {
                    // With at most two parameters the short response type is used. Params is
                    // cleared so the bytes go out as the count and two fields, not as trailing
                    // data.
                    if (paramsCnt <= 2)
                    {
                        rpcPktType = 501;
                        shortParams = true;
                        Params = "";
                    }
                    else 
                        rpcPktType = 502;
                }
                else if (cmd.cmdDef.name == "Generic Long Read Response (from file)") 
                    rpcPktType = 502;
                else if (cmd.cmdDef.name == "DCS Short or Long Read Response") 
                {
                    if (paramsCnt <= 2)
                    {
                        rpcPktType = 503;
                        shortParams = true;
                        Params = "";
                    }
                    else 
                        rpcPktType = 504;
                }
                else if (cmd.cmdDef.name == "DCS Long Read Response (from file)") 
                    rpcPktType = 504;
                else if (cmd.cmdDef.cmdCode == 250) 
                    rpcPktType = 509;
                else if (cmd.cmdDef.cmdCode == 243) 
                    rpcPktType = 506;
                else if (cmd.cmdDef.cmdCode == 252) 
                    rpcPktType = 508;
                else if (cmd.dcsCmdDef != null && cmd.dcsCmdDef.DCSCmd == 0xff) 
                {
                    if ((cmd.cmdDef.cmdCode == 5) && (paramsCnt == 1))  // convert DCS_SHORT_WRITE_0
                    {
                        rpcPktType = 508;
                        fixedParams = "DCS_SHORT_WRITE 0 0";
                    }
                    else if ((cmd.cmdDef.cmdCode == 5) && (paramsCnt == 2))  // convert DCS_SHORT_WRITE_1
                    {
                        rpcPktType = 508;
                        fixedParams = "15h 0 0";
                    }
                    else if ((cmd.cmdDef.cmdCode == 5) && (paramsCnt > 2))  // convert DCS_WRITE_LONG
                    {
                        rpcPktType = 508;
                        fixedParams = "DCS_LONG_WRITE 0 0";
                    }
                    else if (cmd.cmdDef.cmdCode == 57)  // convert Generic_WRITE_LONG
                    {
                        rpcPktType = 508;
                        fixedParams = "DCS_LONG_WRITE 0 0";
                    }
                    else if (cmd.cmdDef.cmdCode == 6)
                    {
                        rpcPktType = 508;
                        fixedParams = "DCS_READ 0 0";
                    }
                    else return ScriptError(rcrc, " unexpected custom DCS command ");
                }
                else
                {
                    // cmdCode 3 with more than two parameters becomes 41. With two or fewer, it
                    // keeps code 3 and takes the short form like cmdCode 4.
                    if (cmd.cmdDef.cmdCode == 3)
                    {
                        if (paramsCnt > 2)
                            rpcPktType = 41;
                        else
                        {
                            shortParams = true;
                            Params = "";
                        }
                    }
                    else if (cmd.cmdDef.cmdCode == 4)
                    {
                        shortParams = true;
                        Params = "";
                    }
                    // Type codes are offset by standard: DSI adds TOKEN_TYPE_MIPI_STANDARD_OFFSET
                    // and CSI adds 1280. Example: a CSI cmdCode 3 with four params gives 41 + 1280
                    // = 1321.
                    rpcPktType += (isDSI ? TOKEN_TYPE_MIPI_STANDARD_OFFSET : 1280);
                }
            }

            String rpcToken = "";
            // The numeric type is turned back into its token name, since the script line carries
            // names, not numbers.
            rcrc = GetRPCScriptString(rpcPktType, TOKEN_TYPE_SEND_MIPI_CMD, ref rpcToken);
            if (rcrc < 0) return ScriptError(rcrc, " mapping cmdCode " + rpcPktType.ToString() + " to name");
            scriptCmd += (rpcToken + " ");

            // dcsCmd
            if (cmd.dcsCmdDef == null)  
                scriptCmd += "0 ";
            else 
            {
                // A 0xff DCS code is written as 0. Its real code travels inside Params or
                // fixedParams.
                if (cmd.dcsCmdDef.DCSCmd == 0xff) rpcToken = "0";
                else
                {
                    rcrc = GetRPCScriptString(cmd.dcsCmdDef.DCSCmd, TOKEN_TYPE_SEND_MIPI_CMD, ref rpcToken);
                    if (rcrc < 0) return ScriptError(rcrc, " mapping dcsCmdCode " + cmd.dcsCmdDef.DCSCmd.ToString() + " to name");
                }
                scriptCmd += (rpcToken + " ");
            }

            // BTA
            scriptCmd += (cmd.BTA ? "1 " : "0 ");

            // DTMode
            if (cmd.DTMode == 0) scriptCmd += "DT_DEFAULT ";
            else if (cmd.DTMode == 1) scriptCmd += "DT_LP ";
            else scriptCmd += "DT_HS ";

            // VC
            int vc = 0;
            // vc starts at 0 before ParseIntRadixArg reads the "VC" argument from the base
            // command's argument list.
            ArgList argList = BuildBaseCmdArgList(cmd);
            ParseIntRadixArg(argList, "VC", ref vc, true);
            scriptCmd += (vc.ToString() + " ");

            int argIndex = 0;

            if (fixedParams != "")
                scriptCmd += (fixedParams + " ");
            else if (shortParams)
            {
                scriptCmd += (paramsCnt.ToString() + " ");
                // The short form always writes the parameter count and then two byte fields.
                // Missing bytes are written as 0. Example: params {0x11} give "1 11h 0 ".
                int sentBytes = paramsArray.Length.Min(2);
                for (int i = 0; i < 2; i++)
                    if (i < sentBytes) scriptCmd += (paramsArray[i].ToString("X2") + "h ");
                    else scriptCmd += "0 ";
            }
            else 
            {
                // For these types argVals[0] is parsed as a real number and scaled by 1000 with
                // truncation. Example: "1.5" becomes 1500, and "0.0019" becomes 1.
                if (rpcPktType == 265 || rpcPktType == 274 || rpcPktType == 275 || rpcPktType == 276)
                {
                    double argVal = 0;
                    BelriTia.Util.ParseDouble(cmd.argVals[0], ref argVal);
                    cmd.argVals[0] = ((int)(argVal * 1000)).ToString();
                }

                // These three types write argVals[0] and argVals[4] followed by a literal 0 in
                // place of the three generic arguments.
                if (rpcPktType == 278 || rpcPktType == 279 || rpcPktType == 280)
                    scriptCmd += (cmd.argVals[0] + " " + cmd.argVals[4] + " 0 ");
                else
                {
                    // Three argument fields are emitted. Empty values, indices past the
                    // definition's argCnt, and Params[] slots are written as 0, and Params[] is
                    // sent separately at the end of the line.
                    for (int n = 0; n < 3; n++)
                    {
                        if (cmd.argVals[argIndex] == "" ||
                            (cmd.dcsCmdDef == null && argIndex >= cmd.cmdDef.argCnt) ||
                            (cmd.dcsCmdDef != null && argIndex >= cmd.dcsCmdDef.argCnt))
                            scriptCmd += "0 ";
                        else if (cmd.dcsCmdDef == null)
                        {
                            if (cmd.cmdDef.argNames[argIndex] == "Params[]")
                                scriptCmd += "0 ";
                            else if (cmd.cmdDef.argNames[argIndex] == "VC")
                                n--;   // VC already written
                            else
                                scriptCmd += (cmd.argVals[argIndex] + " ");
                        }
                        else if (cmd.dcsCmdDef.argNames[argIndex] == "Params[]")
                            scriptCmd += "0 ";
                        else
                            scriptCmd += (cmd.argVals[cmd.cmdDef.argCnt + argIndex] + " ");
                        argIndex++;
                    }
                }
            }

            if (custom)
            {
                // Unused impairment fields are written as -1. ECC is written as two hex digits and
                // CRC as four, and the error offset is decimal followed by a two-digit hex mask.
                if (customECC) scriptCmd += (cmd.customECC.ToString("X2") + "h ");
                else scriptCmd += "-1 ";

                if (customCRC) scriptCmd += (cmd.customCRC.ToString("X4") + "h ");
                else scriptCmd += "-1 ";

                if (errByteOff)
                {
                    scriptCmd += (cmd.errByteOff.ToString() + " ");
                    scriptCmd += (cmd.errByteMask.ToString("X2") + "h ");
                }
                else scriptCmd += "-1 -1 ";
            }

            scriptCmd += ("\"");
            // The file name is always quoted, and an empty pair of quotes is written when there is
            // none. For types 509 and 284 a name containing a newline holds inline content, which
            // is replaced by a placeholder.
            if (cmd.fileName != null)
            {
                bool inlineFile = false;
                if (rpcPktType == 509 || rpcPktType == 284)
                    inlineFile = cmd.fileName.IndexOf('\n') >= 0;

                if (inlineFile)
                     scriptCmd += ("<no script support for inline files>");
                else
                    scriptCmd += cmd.fileName;
            }
            scriptCmd += "\" ";

            // The data field is Params when present. Otherwise NULL is written when there is no
            // payload or the file name is non-empty. A payload of up to 512 bytes is written as
            // hex bytes, and anything longer is replaced by a placeholder.
            if (Params != "")
            {
                scriptCmd += Params;
            }
            else if (cmd.payload == null || cmd.fileName != "") // send command with null data and a file name as file data
            {
                scriptCmd += "NULL ";
            }
            else if (cmd.payload.Length <= 512)
            {
                for (int i = 0; i < cmd.payload.Length; i++)
                    scriptCmd += (cmd.payload[i].ToString("X2") + "h ");
            }
            else
                scriptCmd += "<data too long>";

            // cmdString receives the full line even when write is false, which is how
            // ScriptWriteCurrentCmds-style callers and previews obtain the text.
            cmdString = scriptCmd; 
            if (write)
            {
               int rc = ScriptWriteLine(scriptCmd);
               if (rc < 0) return rc;
            }
            return 0;
         }

        //////////////////////////////////////////////////////////////////////////////
        // GetCmdParams
        //////////////////////////////////////////////////////////////////////////////
        public int GetCmdParams(Cmd cmd, ref string paramsString, ref int[] paramsVals, ref int paramsCnt)
        {
            int rc = 0;
            int i = 0;
            paramsString = "";
            paramsCnt = 0;

            // A command with a payload reports no parameters: the string is empty and the count is
            // 0.
            if (cmd.payload != null) return 0;

            // For a plain command, the first argument named Params[] supplies the string.
            if (cmd.dcsCmdDef == null)
            {
                for (i = 0; i < cmd.cmdDef.argCnt; i++)
                {
                    if (cmd.cmdDef.argNames[i] == "Params[]")
                    {
                        paramsString = cmd.argVals[i];
                        break;
                    }
                }
            }
            else
            {
                // For a 0xff DCS command, argVals[1] is placed ahead of the parameter list, so the
                // parsed count includes it. DCS parameter values sit after the base arguments.
                if (cmd.dcsCmdDef.DCSCmd == 0xff)
                    paramsString += (cmd.argVals[1].ToString() + " ");
                while ( i < cmd.cmdDef.argCnt)
                {
                    if (cmd.dcsCmdDef.argNames[i] == "Params[]")
                    {
                        paramsString += cmd.argVals[cmd.cmdDef.argCnt + i];
                        break;
                    }
                    i++;
                }
            }

            // convert Params string to Params[]
            paramsVals = new int[0];
            if (paramsString != null)
            {
                // A parse failure returns ParseIntList's negative code. On success the count
                // equals the number of values parsed.
                rc = BelriTia.Util.ParseIntList(paramsString, "Error: can't parse Param[]: ", 10, ref paramsVals);
                if (rc < 0) return rc;
                paramsCnt = paramsVals.Length;
            }

            return rc;
        }

        //////////////////////////////////////////////////////////////////////////////
        // ScriptWriteWriteMemoryInfo
        //////////////////////////////////////////////////////////////////////////////
        public int ScriptWriteWriteMemoryInfo()
        {
            string s = "";
            int rc;
            // The array has room for 20 lines, and seven are used.
            string[] msgs = new string[20];
            int msgCnt = 0;

            if (!ScriptRecording)
                return 0;

            msgs[msgCnt++] = ("\r\n// WRITE_MEMORY CONFIGURATION");
            msgs[msgCnt++] = "# SET_OPTION OPT_ENABLE_WM_PARTITIONING " + (m_wmPartEnable ? "1" : "0");
            msgs[msgCnt++] = "# SET_OPTION OPT_WM_QUANTIZE_TO_LINE_LENGTH_MULTIPLE " + (m_wmQuantToLineLenMultiple ? "1" : "0");
            msgs[msgCnt++] = "# SET_WM_PARTITION_LENGTH " + m_wmPartLen.ToString();
            // The interval is scaled by 1e6 and printed with two decimals followed by E-6.
            // Example: 0.0000125 becomes "12.50E-6".
            msgs[msgCnt++] = "# SET_WM_PARTITION_INTERVAL " + ((1e6 * m_wmPartInterval).ToString("F2")) + "E-6";

            // The lookup codes are not checked. If a lookup fails, s keeps its earlier contents,
            // empty for the first and the decode-format token for the second.
            rc = GetRPCScriptString(m_wmVideoFormat, TOKEN_TYPE_IMAGE_DECODE_FORMAT, ref s);
            msgs[msgCnt++] = "# SET_WM_IMAGE_DECODE_FORMAT " + s;

            rc = GetRPCScriptString(m_wmRGBBitOrder, TOKEN_TYPE_WM_RGB_BIT_ORDER, ref s);
            msgs[msgCnt++] = "# SET_WM_RGB_BIT_ORDER " + s;

            rc = ScriptWriteLines(msgs, msgCnt);
            if (rc < 0) return rc;

            return 0;
        }

        public int ScriptWriteCurrentCmds(string fn, bool dsi, bool csi, bool verbose)
        {
            String cmdString="";
            // When not recording, this starts a recording, calls itself to write the lists, and
            // ends it, returning 0 if the start was cancelled.
            if (!ScriptRecording)
            {
                StartScriptRecording(fn, verbose);
                if (!ScriptRecording)
                    return 0;
                ScriptWriteCurrentCmds(fn, true, true, verbose);
                EndScriptRecording(verbose);
                return 0;
            }

            if (dsi)
            {
                // The explanatory comment lines describing the argument order are written only in
                // the DSI branch.
                ScriptWriteLine("\r\n// Note: ADD_MIPI_CMD arguments are:");
                ScriptWriteLine("//     CmdName, PktType, DCSType, BTA, DTMode, VC, Arg1, Arg2, Arg3, Filename, Data");
                ScriptWriteLine("// Note: ADD_IMPAIRED_MIPI_CMD adds four arguments between Arg3 and Filename (set to -1 if unused):");
                ScriptWriteLine("//     CustomECC, CustomCRC, ErrByteOff, ErrByteMask");
                ScriptWriteLine("\r\n// DSI COMMANDS");
                ScriptWriteLine("# SET_MIPI_STANDARD STD_DSI");
                // Each stored command is written as an ADD_ line under its own name, with isDSI
                // forced to match the block being written.
                foreach (Cmd cmd in m_DSICmdList)
                    ScriptWriteCmd(cmd, true, true, cmd.name, true, ref cmdString);
            }

            if (csi)
            {
                ScriptWriteLine("\r\n// CSI COMMANDS");
                ScriptWriteLine("# SET_MIPI_STANDARD STD_CSI");
                foreach (Cmd cmd in m_CSICmdList)
                    ScriptWriteCmd(cmd, true, true, cmd.name, false, ref cmdString);
            }

            // The DSI and CSI blocks each switch the script's standard, so the form's current
            // standard is written last.
            ScriptWriteStandard();
            return 0;
        }
       
        //////////////////////////////////////////////////////////////////////////////
        // ScriptWriteStandard
        //////////////////////////////////////////////////////////////////////////////
        public int ScriptWriteStandard()
        {
            int rc = 0;
            if (!ScriptRecording)   return 0;

            // DSI is checked before CSI. If neither flag is set, no line is written and 0 is
            // returned.
            if (m_isDSI)
            {
                rc = ScriptWriteLine("# SET_MIPI_STANDARD STD_DSI");
                if (rc < 0) return rc;
             }
            else if (m_isCSI)
            {
                rc = ScriptWriteLine("# SET_MIPI_STANDARD STD_CSI");
                if (rc < 0) return rc;
            }

            return 0;
        }
     }
}
