/*
 * Turns incoming remote-procedure-call command codes into actions on the main form and the pattern
 * generator. UIProcessRPCCmd switches on the code and decodes the argument bytes with MyMarshal.
 * It either acts directly or hands off to helpers that share UIGetArgs, which decodes arguments by
 * an RPCArgType code. The int result is negative for errors, while some commands return data in
 * it, such as 1/0 flags, counts or a serial number; byte payloads go back through resp. The dialog
 * held in m_RPCConfigDlg links calls in order: CONFIGURE creates it, SET_LANE_MAP edits its combos
 * and CONFIGURE_OK applies it, while m_sendingBinaryCmd brackets binary sends for
 * NeedMasterSlaveSync and DPhy timing edits set m_needSetupPG.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BelriTia;
using DPhyGenCtlRPC;

namespace DPhyGen
{
    /// <summary>
    /// Argument type codes used when parsing RPC command arguments.
    /// </summary>
    internal static class RPCArgType
    {
        /// <summary>
        /// With NONE, UIGetArgs returns 0 at once without reading the argument bytes, so the
        /// handler works with a default-constructed ArgsAll.
        /// </summary>
        public const int ARGTYPE_NONE = -1;
        public const int ARGTYPE_FLOAT = 1;
        public const int ARGTYPE_BOOL = 2;
        public const int ARGTYPE_INTEGER = 3;
        public const int ARGTYPE_STRING = 4;
        /// <summary>
        /// Two ints, decoded in order into argi and then argi2.
        /// </summary>
        public const int ARGTYPE_INTEGER_INTEGER = 5;
        /// <summary>
        /// Two strings, decoded in order into argStr and then argStr2.
        /// </summary>
        public const int ARGTYPE_STRING_STRING = 6;
        /// <summary>
        /// A string first, then an int: UIGetArgs fills argStr and then argi.
        /// </summary>
        public const int ARGTYPE_STRING_INT = 7;
    }

    /// <summary>
    /// This file contains the portion of DPhyGenForm dealing with RPC command processing.
    /// </summary>
    partial class DPhyGenForm : Form
    {
        /// <summary>
        /// Runs one RPC command and returns its result code; resp stays null unless the command
        /// sends back a byte payload. Several branches return early with a parse error or a fixed
        /// negative code instead of reaching the final return, so anything placed after the switch
        /// would be skipped on those paths.
        /// </summary>
        public int UIProcessRPCCmd(int cmd, byte[]args, out byte[] resp)
        {
            // The default result is 0, so commands whose branch never assigns err (DISCONNECT,
            // RPC_MACRO_START, DELETE_COMMAND, DELETE_ALL_COMMANDS and the like) report success.
            int err = 0;
            int argi = 0;
            int argi2 = 0;   
            bool argBool = false;
            string argstr = "", argstr2 = "";

            // Holds the general-purpose input reading as unsigned so SAVE_CTN_GP_INPUT can print
            // it in hex.
            uint u = 0;

            // Clearing the error state first lets branches that return ERR.m_errorCode (PG_ABORT,
            // PG_RESET and UISendBinaryCmd) report only errors raised while handling this command.
            ERR.Reset();
            // The status text is captured before the status line is cleared, so GET_DEVICE_STATUS
            // returns what was shown before this command ran.
            string prevStatus = G.mainFrm.GetStatus();
            G.mainFrm.Status("");

            // Clears any pending abort request so an abort left over from an earlier command does
            // not stop work started here.
            m_dsiToPG.SetAbort(false);
            // resp is an out parameter and must be assigned on every path; only branches with a
            // payload overwrite this null.
            resp = null;

            switch (cmd)
            {
                case (int)RPCCmds.ENABLE_SLAVE_MODE:
                    err = MyMarshal.ParseArgs(args, ref argBool);
                    if (err == 0) err = EnableSlaveMode(argBool);
                    break;
                case (int)RPCCmds.EXIT_APP:
                    err = SlaveExitApp();
                    break;
                // Any earlier dialog is closed and disposed before a new one is built from the
                // current hardware config, HS bit rate and slave-connection state. It is shown
                // only while the main form is visible, yet it exists either way, so later RPC
                // commands can still edit and apply it with the GUI hidden.
                case (int)RPCCmds.CONFIGURE:
                    if (m_RPCConfigDlg != null)
                    {
                        m_RPCConfigDlg.Close(); 
                        m_RPCConfigDlg.Dispose();                       
                    }
                    m_RPCConfigDlg = new ConfigDlg(m_hwConfig, m_hsBitRate, m_slaveConnected, false);
                    if (Visible) m_RPCConfigDlg.Show();
                    break;
                // Acts only if CONFIGURE created a dialog; otherwise nothing happens and the
                // result is 0. The simulated OK click runs the dialog's own commit step before
                // ProcessConfigDlgResult reads it, and the dialog is then disposed and cleared, so
                // a second CONFIGURE_OK does nothing.
                case (int)RPCCmds.CONFIGURE_OK:
                    if (m_RPCConfigDlg != null)
                    {
                        m_RPCConfigDlg.OKButton_Click(null, null);                                    // simulate clicking OK button      
                        err = ProcessConfigDlgResult(m_RPCConfigDlg);

                        m_RPCConfigDlg.Dispose();
                        m_RPCConfigDlg = null;
                    }
                    break;
                case (int)RPCCmds.INTF_MODE: 
                case (int)RPCCmds.INTF_FORMATTER_ON: 
                case (int)RPCCmds.INTF_MODE_HEADER: 
                case (int)RPCCmds.INTF_PREAMBLE_ON: 
                case (int)RPCCmds.INTF_CS_ON: 
                    err = UISetConfig(cmd, args, RPCArgType.ARGTYPE_INTEGER );
                    break;
                case (int)RPCCmds.HS_ALT_BIT_RATE:
                case (int)RPCCmds.HS_BIT_RATE_HZ:
                    err = UISetConfig(cmd, args, RPCArgType.ARGTYPE_FLOAT);
                    break;
                case (int)RPCCmds.HS_NUM_DATA_LANES:
                case (int)RPCCmds.HS_DATA_FORMAT:
                case (int)RPCCmds.HS_FRAME_STOP:
                case (int)RPCCmds.EXT_BIT_CLK_MUX1_SEL:
                    err = UISetConfig(cmd, args, RPCArgType.ARGTYPE_BOOL);
                    break; 

                case (int)RPCCmds.MIPI_CLK_ENABLE_ON:
                case (int)RPCCmds.MIPI_CLK_ENABLE_PWR:
                case (int)RPCCmds.MIPI_DATA_ENABLE_ON:
                    err = UISetConfig(cmd, args, 0);
                    break;  

                case (int)RPCCmds.LP_BIT_RATE_HZ:
                case (int)RPCCmds.LP_ALT_BIT_RATE:
                case (int)RPCCmds.HS_VOD_MV:
                case (int)RPCCmds.HS_VCM_MV:
                case (int)RPCCmds.LP_VOH_MV:
                case (int)RPCCmds.LP_VOL_MV:
                    err = UISetConfig(cmd, args, RPCArgType.ARGTYPE_FLOAT);
                    break;
     
                // Takes an int flag and a file name; any nonzero flag turns run-to-file on. Both
                // globals change only when parsing succeeded.
                case (int)RPCCmds.RUN_TO_FILE:
                    err = MyMarshal.ParseArgs(args, ref argi, ref argstr);
                    if (err == 0)
                    {
                        G.m_runToFile = (argi != 0);
                        G.m_runToFileFn = argstr;
                    }
                    break;
                case (int)RPCCmds.RESET_STATUS:
                    err = ResetStatus(true);
                    break;
                // A parse failure returns at once; a nonzero argument shows the slave GUI and zero
                // hides it, with ShowSlaveGUI's code as the result.
                case (int)RPCCmds.SHOW_SLAVE_GUI:              
                    err = UIGetRPCArgs(args, ref argi);
                    if (err < 0) return err;
                    err = ShowSlaveGUI(argi != 0);                     
                    break; 
                // Sets the main form's visibility directly; zero hides it, any other value shows
                // it.
                case (int)RPCCmds.SHOW_MASTER_GUI:
                    err = UIGetRPCArgs(args, ref argi);
                    if (err < 0) return err;
                    G.mainFrm.Visible = (argi != 0);
                    break;
                case (int)RPCCmds.SEND_BINARY_CMD:
                    err = UISendBinaryCmd(args);
                    break;

                case (int)RPCCmds.SET_HW_CONFIG:
                    err = UISetHWConfig(args);
                    break;

                case (int)RPCCmds.SET_LANE_MAP:
                    err = UISetLaneMap(args);
                    break;

                // The current hardware config is serialized and sent back in resp, and err stays
                // 0.
                case (int)RPCCmds.GET_HW_CONFIG:
                    byte[] data = m_hwConfig.SerializeToByteArray();
                    MyMarshal.MarshalArgsWT(out resp, true, data);
                    break;

                case (int)RPCCmds.DATA_ENABLE:
                    err = UISetConfig(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                    break;

                case (int)RPCCmds.TIMING_TLPX:
                case (int)RPCCmds.TIMING_THS_PREPARE:
                case (int)RPCCmds.TIMING_THS_ZERO:
                case (int)RPCCmds.TIMING_THS_TRAIL:
                case (int)RPCCmds.TIMING_THS_EXIT:
                case (int)RPCCmds.TIMING_TCLK_PREPARE:
                case (int)RPCCmds.TIMING_TCLK_ZERO:
                case (int)RPCCmds.TIMING_TCLK_TRAIL:
                case (int)RPCCmds.TIMING_TCLK_POST:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_INTEGER); 
                    break;

                case (int)RPCCmds.TIMING_PERIOD:
                case (int)RPCCmds.TIMING_HS_RATE_TOLERANCE:
                case (int)RPCCmds.TIMING_BYTE_PERIOD:
                case (int)RPCCmds.TIMING_DESKEW_PERIOD:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_FLOAT);
                    break;

                case (int)RPCCmds.TIMING_USER_ADJUST:
                case (int)RPCCmds.TIMING_USE_ALT_BIT_RATE:
                case (int)RPCCmds.TIMING_DC_DLY1:
                case (int)RPCCmds.TIMING_DC_DLY2:
                case (int)RPCCmds.TIMING_LO_HI_HS_RATIO:
                case (int)RPCCmds.TIMING_HS_TERM_ADJUST:
                case (int)RPCCmds.TIMING_HS_TERM_ADJUST2:
                case (int)RPCCmds.TIMING_DESKEW_ON:
                case (int)RPCCmds.TIMING_SLEW_RATE_ON:
                case (int)RPCCmds.TIMING_CLK_CONTINUOUS:
                case (int)RPCCmds.TIMING_SPREAD_SPECTRUM:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_BOOL);
                    break;

                case (int)RPCCmds.TIMING_USER_UNITS:
                case (int)RPCCmds.TIMING_ALT_BIT_RATE:
                case (int)RPCCmds.TIMING_TCLK_PRE:
                case (int)RPCCmds.TIMING_THS_SKIP:
                case (int)RPCCmds.TIMING_TESC:
                case (int)RPCCmds.TIMING_TWAKEUP:
                case (int)RPCCmds.TIMING_SLEW_RATE:
                case (int)RPCCmds.TIMING_SLEW_RATE2:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                    break;
                case (int)RPCCmds.TIMING_USER_NS_UI:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_INTEGER_INTEGER);
                    break;
                case (int)RPCCmds.TIMING_USE_PRESET:
                case (int)RPCCmds.TIMING_SAVE_PRESET:
                case (int)RPCCmds.TIMING_DEL_PRESET:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_STRING);
                    break;
                case (int)RPCCmds.TIMING_SORT_PRESETS:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                    break;
                case (int)RPCCmds.TIMING_DEL_ALL_PRESETS:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_NONE);
                    break;

                // DP_ constants
                case (int)RPCCmds.DP_IPROG:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                     break;
                case (int)RPCCmds.DP_HS2LP_RATIO:                    
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_FLOAT);
                    break;
                case (int)RPCCmds.DP_PRE0:
                case (int)RPCCmds.DP_I2X:
                    err = UISetTiming(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                    break;

                // DSC
                case (int)RPCCmds.DSC_PPS_FILE:
                case (int)RPCCmds.DSC_SAVE_PPS_FILE:
                case (int)RPCCmds.DSC_RC_FILE:
                case (int)RPCCmds.DSC_CFG_NAME:
                    err = UISetDSCConfig(cmd, args, RPCArgType.ARGTYPE_STRING);
                    break;
                case (int)RPCCmds.DSC_ENCODE_FILE:
                case (int)RPCCmds.DSC_DECODE_FILE:
                    err = UISetDSCConfig(cmd, args, RPCArgType.ARGTYPE_STRING_STRING);
                    break;
                case (int)RPCCmds.DSC_ENABLE:
                    err = UISetDSCConfig(cmd, args, RPCArgType.ARGTYPE_NONE);
                    break;

                case (int)RPCCmds.DSC_BITSPP:
                case (int)RPCCmds.DSC_SLICEW:
                case (int)RPCCmds.DSC_BITSPG:
                case (int)RPCCmds.DSC_INITDELAY:
                case (int)RPCCmds.DSC_SLICEH:
                case (int)RPCCmds.DSC_BPC:
                case (int)RPCCmds.DSC_VERSION:
                case (int)RPCCmds.DSC_BITSPPTENTHS:
                case (int)RPCCmds.PASSTHROUGH2_BITSPANEL:
                case (int)RPCCmds.PASSTHROUGH2_BITSPTE:
                case (int)RPCCmds.PASSTHROUGH2_BITSPSE:
                       err = UISetDSCConfig(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                    break;

                // Two ints are decoded and passed with true to SyncWithSlave, whose code becomes
                // the result.
                case (int)RPCCmds.GET_FRAME_TIMING:
                    err = UIGetRPCArgs(args, ref argi, ref argi2);
                    if (err < 0) return err;
                    err = SyncWithSlave(argi, argi2, true);
                    break;

                // control cmds
                case (int)RPCCmds.CONNECT: // (arg=0 or 1)
                    err = UIGetRPCArgs(args, ref argi);
                    if (err < 0) return err;
                    // The decoded int goes to Connect together with false, and Connect's return
                    // value is the result.
                    err = G.mainFrm.Connect(argi, false);
                    break;
                case (int)RPCCmds.DISCONNECT:
                    G.mainFrm.Disconnect(true);
                    break;
                case (int)RPCCmds.USER_MESSAGE_W_ABORT: // retcode = -114 if cancelled by user.
                    err = UIGetRPCArgs(args, ref argstr);
                    if (err < 0) return err;
                    // Auto-response is switched off for the duration so the OK/Cancel box waits
                    // for a real answer; the finally block restores the saved setting even when
                    // Cancel returns -114 from inside the try.
                    bool defaultResponse = MsgBox.m_autoResponseEnable;
                    MsgBox.m_autoResponseEnable = false;
                    try
                    {
                        if (!MsgBox.OKCancel(argstr, "RPC User Message")) 
                            return -114;
                    }
                    finally
                    {
                        MsgBox.m_autoResponseEnable = defaultResponse; 
                    }
                    break;
                // Only 0 or 1 is accepted; any other value returns -108 before SetStandard is
                // called, leaving the standard unchanged.
                case (int)RPCCmds.DSI_MODE:              
                    err = UIGetRPCArgs(args, ref argi); 
                    if (err < 0) return err;
                    if (argi != 0 && argi != 1) 
                        return -108;
                    SetStandard(argi, true, false); 
                    break;
                case (int)RPCCmds.PG_LOOP_CNT:              
                    err = UIGetRPCArgs(args, ref argi); 
                    if (err < 0) return err;
                    // The count must fit in 23 bits, 0 through 8388607 ((1 << 23) - 1); 8388608 or
                    // a negative value returns -108 and leaves m_loopCnt unchanged.
                    if (argi < 0 || argi > (1 << 23) - 1) return -108;
                    m_loopCnt = argi;
                    break;
                case (int)RPCCmds.SET_OPTION:
                    err = UIGetRPCArgs(args, ref argi, ref argBool);
                    if (err < 0) return err;
                    err = SetOption(argi, argBool);
                    break;
                // The option's state is carried in the result code itself, 1 when set and 0 when
                // clear, with no resp payload.
                case (int)RPCCmds.GET_OPTION:
                    err = UIGetRPCArgs(args, ref argi);
                    if (err < 0) return err;
                    err = (GetOption(argi)) ? 1 : 0;
                    break;
                // The abort and restart buttons' click handlers are reused with null arguments,
                // and because ERR was reset on entry, ERR.m_errorCode holds only what the handler
                // raised.
                case (int)RPCCmds.PG_ABORT:
                    PGAbortButton_Click(null, null);
                    err = ERR.m_errorCode;
                    break;
                case (int)RPCCmds.PG_RESET:
                    RestartButton_Click(null, null);
                    err = ERR.m_errorCode;
                    break;
                // Reports 1 when a serial number above zero is known, otherwise 0.
                case (int)RPCCmds.HW_CONNECTED:
                    err = (G.m_serNum > 0) ? 1 : 0;
                    break;
                // This and the following queries turn a bool into a result of 1 or 0 rather than
                // an error code.
                case (int)RPCCmds.PG_RUNNING:
                    err = (G.m_inst.IsPGRunning()) ? 1 : 0;
                    break;				
                case (int)RPCCmds.RESTART_OK:
                    err = (RestartOK()) ? 1 : 0;          // true if PG is OK to restart.
                    break;
                case (int)RPCCmds.IS_DUTRESP:
                    err = (m_dsiToPG.IsDUTResponseData(0)) ? 1 : 0;
                    break;
                case (int)RPCCmds.IS_CROSSREV:
                    err = (G.m_inst.IsCrossPresent()) ? 1 : 0;
                    break;

                // User Interface Events
                case (int)RPCCmds.GET_CTN_MASK:                     
                    // The mask value returned by m_inst is passed through as the result code.
                    err = m_inst.GetCtnMask();
                    break;

                case (int)RPCCmds.GET_GUI_VERSION:                           
                    // Get assembly version info for help with debugging
                    System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                    // The version becomes Major + Minor/10 as a float: version 2.3 gives 2.3, and
                    // major 2 with minor 12 gives 2 + 1.2 = 3.2.
                    float ver = (float)(version.Major + (double)version.Minor/10.0);
                    MyMarshal.MarshalArgsWT(out resp, true, ver);
                    break;
                case (int)RPCCmds.GET_FW_VERSION:                           
                    // Get firmware version info for help with debugging
                    double fwver = 0.0f;
                    // The firmware version is read as a double and narrowed to float for the
                    // reply; resp is filled whatever GetInstVersion returned, and its code becomes
                    // the result.
                    err = m_inst.GetInstVersion(ref fwver);
                    MyMarshal.MarshalArgsWT(out resp, true, (float)fwver);
                    break;
                    
                case (int)RPCCmds.GET_DEVICE_STATUS:
                    // Returns the status text captured on entry, before the status line was
                    // cleared.
                    MyMarshal.MarshalArgsWT(out resp, true, prevStatus);
                    break;

                case (int)RPCCmds.GET_PG_STATUS:
                    // DisplayPGStatus runs first so the six labels hold fresh text; their texts
                    // are packed, in the order written here, into a serialized string array for
                    // resp.
                    DisplayPGStatus();
                    byte[] stats = (new string[]     { MasterPGRunningLabel.Text, MasterHSBitRateLabel.Text,  
                                                       MasterDataLabel.Text, MasterContentionLabel.Text, MasterDUTRespLabel.Text, MasterDUTResp2Label.Text }).SerializeToByteArray();
                    MyMarshal.MarshalArgsWT(out resp, true, stats);
                    break; 
                // Without a known serial number (G.m_serNum of 0 or less) the instrument is not
                // queried and the result stays 0; otherwise the result is 1 when IsRevB reports
                // true.
                case (int)RPCCmds.GET_IS_X4:                           
                    // Return version of FPGA, revA or revX4
                    if(G.m_serNum > 0)
                        err = (m_inst.IsRevB()) ? 1 : 0;
                    break;
                case (int)RPCCmds.GET_SERIAL_NUM:
                    err = G.m_serNum;
                    break;

                // ResetCtn's return value is the result code.
                case (int)RPCCmds.RESET_CTN_MASK:                     
                    err = m_inst.ResetCtn();
                    break;

                // Script macro handling
                case (int)RPCCmds.RPC_MACRO_START:
                    RPCMacroStart();
                    break;
                case (int)RPCCmds.RPC_MACRO_SEND:
                    err = RPCMacroSend();
                    break;

                // These named commands each take a single string, which UINamedCmds decodes
                // through UIGetArgs before acting on it.
                case (int)RPCCmds.RPC_MACRO_DEFINE:
                case (int)RPCCmds.BAYER_TYPE:
                case (int)RPCCmds.READ_CFG_FILE:
                case (int)RPCCmds.WRITE_CFG_FILE:
                case (int)RPCCmds.WRITE_SCRIPT:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_STRING, ref resp); 
                    break;

                // App-config reads and writes also take an int after the file name; UINamedCmds
                // treats any nonzero value as true.
                case (int)RPCCmds.READ_APP_CFG_FILE:
                case (int)RPCCmds.WRITE_APP_CFG_FILE:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_STRING_INT, ref resp);
                    break;

                case (int)RPCCmds.DEFINE_BUTTON_MACRO:
                    int bPage = 0, bButton = 0;
                    string bLabelStr = "", script = "";

                    // Arguments come in the order page, button, label, script; a parser result of
                    // -7 becomes -176 and any other negative result becomes -172.
                    err = MyMarshal.ParseArgs(args, ref bPage, ref bButton, ref bLabelStr, ref script);
                    if (err == -7)
                        return -176;
                    if (err < 0)
                        return -172;

                    // Pages -1 through 3 and buttons -1 through BUTTON_COUNT - 1 pass; anything
                    // outside returns -108 with a message naming the bad value.
                    if (bPage < -1 || bPage >= 4)
                        return ERR.RErr(-108, string.Format("Error: button page number ({0}) is out of valid range 0-{1} (or -1)", bPage, 4));
                    if(bButton < -1 || bButton >= DPhyGenForm.BUTTON_COUNT)
                        return ERR.RErr(-108, string.Format("Error: button number ({0}) is out of valid range 0-{1} (or -1)", bButton, DPhyGenForm.BUTTON_COUNT));

                    // The button labels are refreshed after AssignButton whether or not it
                    // succeeded; its code is still the result.
                    err = AssignButton(bPage, bButton, bLabelStr, script);
                    UpdateCmdButtonLabels();
                    break;

                case (int)RPCCmds.SELECT_COMMAND:
                    err = UIGetRPCArgs(args, ref argstr);
                    if (err < 0) return err;
                    // The name is looked up in m_curCmdList and the same index is used for
                    // CmdNameCombo, so this relies on the combo items being in list order; an
                    // unknown name returns -108 with a message.
                    int cmdIndx = m_curCmdList.FindIndex(x => ((string)x.name) == argstr);
                    if (cmdIndx == -1)
                        return ERR.RErr(-108, "Error: can't select nonexistent command: " + argstr);
                    CmdNameCombo.SelectedIndex = cmdIndx;
                    break;
                case (int)RPCCmds.DELETE_COMMAND:
                    err = UIGetRPCArgs(args, ref argstr);
                    if (err < 0) return err;
                    DelCmd(argstr, true, false);
                    break;
                case (int)RPCCmds.SORT_COMMAND_LIST:
                    err = UIGetRPCArgs(args, ref argi);
                    if (err < 0) return err;
                    // The sort flag is stored either way, but the list is re-sorted only when
                    // sorting is turned on; turning it off keeps the current order.
                    m_sortCmdList = (argi != 0);
                    if (m_sortCmdList)
                        m_curCmdList.Sort(BelriTia.Util.CompareByName);
                    break;
                case (int)RPCCmds.DELETE_ALL_COMMANDS:
                    DelAllCmds(true, false);
                    break;
                case (int)RPCCmds.RPC_MACRO_MEASURE:
                    err = RPCMacroMeasure();
                    break;
                case (int)RPCCmds.RPC_MACRO_RENAME_COMPONENT_CMD:
                    err = UIGetRPCArgs(args, ref argi, ref argstr);
                    if (err < 0) return err;
                    err = RenameRPCMacroComponentCmd(argi, argstr);
                    break;
                case (int)RPCCmds.USE_DPHY_USER_TIMING:
                case (int)RPCCmds.GET_DPHY_USER_TIMING:
                case (int)RPCCmds.DEL_DPHY_USER_TIMING:
                    err = UISetDPhyOption(cmd, args, RPCArgType.ARGTYPE_STRING);                    
                    break;
                case (int)RPCCmds.DEL_DPHY_ALL_USER_TIMINGS:
                    err = UISetDPhyOption(cmd, args, RPCArgType.ARGTYPE_NONE);            
                    break;
                case (int)RPCCmds.SORT_DPHY_USER_TIMINGS:
                    err = UISetDPhyOption(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                    break;
                case (int)RPCCmds.SET_DPHY_PREAMBLE_ON:
                    err = UISetDPhyOption(cmd, args, RPCArgType.ARGTYPE_BOOL);
                    break;
                case (int)RPCCmds.SET_DPHY_PREAMBLE_FREQ:
                    err = UISetDPhyOption(cmd, args, RPCArgType.ARGTYPE_INTEGER);
                    break;
                case (int)RPCCmds.CLASSIC_DP_CONTROL:
                    err = UISetDPhyParam(args);
                    break;
                case (int)RPCCmds.USER_CMD_COUNT:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_NONE, ref resp);
                    break;
                case (int)RPCCmds.USER_CMD_INDEX_TO_NAME:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_INTEGER, ref resp);
                    break;
                case (int)RPCCmds.USER_CMD_NAME_TO_XML_STRING:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_STRING, ref resp);
                    break;
                case (int)RPCCmds.USER_CMD_INDEX_TO_XML_STRING:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_INTEGER, ref resp);
                    break;
                case (int)RPCCmds.RUN_SCRIPT_FILE:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_STRING, ref resp);
                    break;
                case (int)RPCCmds.SEND_USER_CMD_NAME:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_STRING, ref resp);
                    break;
                case (int)RPCCmds.SEND_USER_CMD_INDEX:
                    err = UINamedCmds(cmd, args, RPCArgType.ARGTYPE_INTEGER, ref resp);
                    break;
    
                // The general-purpose input reading is returned as the result code itself.
                case (int)RPCCmds.GET_CTN_GP_INPUT:
                    err = G.m_inst.GetGPInput();                          
                    break;
                case (int)RPCCmds.SAVE_CTN_GP_INPUT:
                    // Arguments are the output file name, an append flag and an optional comment,
                    // parsed in that order.
                    err = MyMarshal.ParseArgs(args, ref argstr, ref argi, ref argstr2);
                    if (err == -7)
                        return -176;
                    if (err < 0)
                        return -172;

                    if (argi == 0 && File.Exists(argstr)) File.Delete(argstr);       // argi == 0 means wipe out file first.
                    // A negative reading returns that code before anything is written, though a
                    // file removed by the line above stays removed.
                    err = G.m_inst.GetGPInput();
                    if (err < 0) return err;
                    u = (uint)err;
                    if (argstr2 != "") err = FileIO.FileAppendString(argstr, "\r\n// " + argstr2, true);   // add comment
                    // The reading is written as at least two hex digits plus an h, so 10 becomes
                    // "0Ah"; the result is the code of this final append.
                    err = FileIO.FileAppendString(argstr, u.ToString("X2") + "h", true);
                    break;

                case (int)RPCCmds.GET_DUT_RESPONSE:
                    if (m_inst.IsPGRunning() || m_dsiToPG.IsDUTResponseData(0)) // if PG was running
                        m_dsiToPG.ReadDUTResponse();
                    // When no fresh read happened above, the reply carries whatever m_DUTRespData
                    // last held.
                    Array vals;
                    vals = m_dsiToPG.m_DUTRespData;
                    MyMarshal.MarshalArgsWT(out resp, true, vals);
                    break;

                case (int)RPCCmds.SAVE_DUT_RESPONSE:
                    // Arguments are file name, append flag and comment, as in SAVE_CTN_GP_INPUT,
                    // with the same mapping of parse errors.
                    err = MyMarshal.ParseArgs(args, ref argstr, ref argi, ref argstr2);

                    if (err == -7)
                        return -176;
                    if (err < 0)
                        return -172;

                    if (m_inst.IsPGRunning() || m_dsiToPG.IsDUTResponseData(0)) // if PG was running
                        m_dsiToPG.ReadDUTResponse();
                    if (argi == 0 && File.Exists(argstr)) File.Delete(argstr);       // argi == 0 means wipe out file first.
                    if (argstr2 != "") err = FileIO.FileAppendString(argstr, "\r\n// " + argstr2, true);   // add comment
                    bool allow2bytesPerRow = false;
                    // The whole response array is formatted as text in one block, passing its full
                    // length and a value of 2, and that text is then appended after any comment.
                    string buf = FileIO.FormatIntListData(m_dsiToPG.m_DUTRespData, true,
                                                   m_dsiToPG.m_DUTRespData.Length, 2, ref allow2bytesPerRow);
                    err = FileIO.FileAppendString(argstr, buf, true);
                    break;

                case (int)RPCCmds.SET_FRAMEBUF:
                    err = UIFrameCmd(cmd, args);
                    break;

                case (int)RPCCmds.CLEAR_FRAMEBUF:
                    err = UIFrameCmd(cmd, args);
                    break;

                // Unknown codes return -3; UINamedCmds uses the same code for command codes it
                // does not handle.
                default:
                    err = -3;
                    break;
            }

            return err;
        }

        /// <summary>
        /// Scans m_curCmdList in order and returns the first Cmd whose name equals cmdName exactly,
        /// using a case-sensitive comparison.
        /// </summary>
        public int GetCmdFromName(string cmdName, ref Cmd cmd)
        {
            // cmd is cleared first so a failed lookup hands back null along with the -108 result.
            cmd = null;
            for (int i = 0; i < m_curCmdList.Count; i++)
            {
                if (((Cmd)(m_curCmdList[i])).name == cmdName)
                {
                    cmd = (Cmd)(m_curCmdList[i]);
                    return 0;
                }
            }
            return ERR.RErr(-108, "Error: can't find named Cmd definition (" + cmdName + ")");
        }

        /// <summary>
        /// The index is checked against m_curCmdList.Count; on failure cmd is left as the caller
        /// passed it and -108 is returned with a message.
        /// </summary>
        public int GetCmdFromIndex(int cmdIndex, ref Cmd cmd)
        {
            if (cmdIndex < 0 || cmdIndex >= m_curCmdList.Count)
                return ERR.RErr(-108, "Error: named Cmd index out of range (" + cmdIndex.ToString() + ")");

            cmd = (Cmd)(m_curCmdList[cmdIndex]);
            return 0;
        }

        /// <summary>
        /// Decodes args into a fresh ArgsAll according to argType, filling only the fields that
        /// type uses so the rest keep their defaults. For every type a parser result of -7 becomes
        /// -176 and any other negative result becomes -172; an argType matching none of the
        /// RPCArgType constants returns -1.
        /// </summary>
        public int UIGetArgs(byte[] args, int argType, out ArgsAll argsAll)
        {
            argsAll = new ArgsAll();

            if (argType == RPCArgType.ARGTYPE_NONE) return 0;
            int err;
            if (argType == RPCArgType.ARGTYPE_INTEGER)
            {
                err = MyMarshal.ParseArgs(args, ref argsAll.argi);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;
            }
            else if (argType == RPCArgType.ARGTYPE_STRING)
            {
                err = MyMarshal.ParseArgs(args, ref argsAll.argStr);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;
            }
            else if (argType == RPCArgType.ARGTYPE_FLOAT)
            {
                err = MyMarshal.ParseArgs(args, ref argsAll.argf);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;
                // Converting through decimal rounds the float to seven significant digits, so 0.1f
                // becomes exactly the double 0.1 rather than 0.100000001490116.
                argsAll.argd = (double)(decimal)argsAll.argf;
            }
            else if (argType == RPCArgType.ARGTYPE_BOOL)
            {
                // A bool parse that returns -7 is retried as an int, nonzero meaning true, so
                // clients may send either form; -7 from the retry gives -176, and other failures
                // from either attempt give -172.
                err = MyMarshal.ParseArgs(args, ref argsAll.argb);
                if (err == -7)
                {
                    err = MyMarshal.ParseArgs(args, ref argsAll.argi);
                    if (err == -7)
                        return -176;
                    argsAll.argb = (argsAll.argi != 0) ? true : false;
                }
                if (err < 0)
                    return -172;
            }
            else if (argType == RPCArgType.ARGTYPE_INTEGER_INTEGER)
            {
                err = MyMarshal.ParseArgs(args, ref argsAll.argi, ref argsAll.argi2);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;
            }
            else if (argType == RPCArgType.ARGTYPE_STRING_STRING)
            {
                err = MyMarshal.ParseArgs(args, ref argsAll.argStr, ref argsAll.argStr2);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;
            }
            else if (argType == RPCArgType.ARGTYPE_STRING_INT)
            {
                err = MyMarshal.ParseArgs(args, ref argsAll.argStr, ref argsAll.argi);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;
            }
            else return -1;
            return 0;
        }

        /// <summary>
        /// Manages four user frame buffers, numbered 0 to 3. SET_FRAMEBUF takes buffer number,
        /// flags and an image path and builds the frame into the chosen slot using the current
        /// frame timing and rescaling setting; CLEAR_FRAMEBUF takes only the buffer number and
        /// empties the slot. Any other rpcCmd returns 0 without doing anything.
        /// </summary>
        public int UIFrameCmd(int rpcCmd, byte[] args)
        {
            int bufNum = 0;
            int flags = 0;
            string path = "";

            int err;

            if (rpcCmd == (int)RPCCmds.SET_FRAMEBUF)
            {
                err = MyMarshal.ParseArgs(args, ref bufNum, ref flags, ref path);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;

                if (bufNum < 0 || bufNum >= 4)
                    return ERR.RErr(-108, string.Format("Error: buffer number ({0}) is out of valid range 0-{1}", bufNum, 3));

                // The array slot is passed by ref, so BuildFrameData writes the frame straight
                // into m_userFrames, and its failure code is returned unchanged.
                err = BuildFrameData(path, flags, m_frameTiming, m_allowImageRescaling, ref m_userFrames[bufNum]);
                if (err < 0)
                    return err;
            }
            else if (rpcCmd == (int)RPCCmds.CLEAR_FRAMEBUF)
            {
                err = MyMarshal.ParseArgs(args, ref bufNum);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;

                if (bufNum < 0 || bufNum >= 4)
                    return ERR.RErr(-108, string.Format("Error: buffer number ({0}) is out of valid range 0-{1}", bufNum, 3));
                // A cleared slot holds null, which is how an empty buffer is represented.
                m_userFrames[bufNum] = null;
            }
            return 0;
        }

        /// <summary>
        /// Unwraps a single byte-array argument and deserializes it into T; typeName is used only
        /// in the error text. Any exception thrown inside the try is caught and reported as -1
        /// through ERR.RErr, and result is then left as the caller passed it.
        /// </summary>
        public int UIDeserialize<T>(byte[] args, string typeName, ref T result) where T : class
        {
            try
            {
                byte[] data = new byte[0];
                int err = MyMarshal.ParseArgs(args, ref data);
                if (err == -7)
                    return -176;
                if (err < 0)
                    return -172;

                // result is assigned only after parsing succeeded, so parse failures also leave
                // the caller's value untouched.
                result = ExtensionMethods.Deserialize<T>(data);
                return 0;
            }
            catch { return ERR.RErr(-1, "RPC error deserializing " + typeName + " structure"); }
        }

        /// <summary>
        /// Deserializes a Cmd sent by the remote side and sends it. The result is ERR.m_errorCode,
        /// which UIProcessRPCCmd reset on entry, so it reflects only errors raised during this
        /// send.
        /// </summary>
        public int UISendBinaryCmd(byte[] args)
        {
            Cmd cmd = null;
            int err = this.UIDeserialize(args, "Cmd", ref cmd);
            if (err < 0) return err;

            RPCMacroAbort();                    // this will disable the test if it's currently running.

            // The flag is true only around SendCommand, so NeedMasterSlaveSync sees it during this
            // send and at no other time.
            m_sendingBinaryCmd = true;
            SendCommand(cmd);
            m_sendingBinaryCmd = false;
            return ERR.m_errorCode;
        }

        /// <summary>
        /// On a slave, sync is needed only while UISendBinaryCmd is sending and the hardware config
        /// is master/slave; on the master it is needed whenever the config is master/slave.
        /// </summary>
        public bool NeedMasterSlaveSync()
        {
            if(IsSlave())
                return (m_sendingBinaryCmd && m_hwConfig.MasterSlave());
            else  
                return m_hwConfig.MasterSlave();
        }

        /// <summary>
        /// The incoming config replaces m_hwConfig, and ProcessConfigDlgResult(null) then applies
        /// it without any dialog.
        /// </summary>
        public int UISetHWConfig(byte[] args)
        {
            HWConfig b = null;
            int err = this.UIDeserialize(args, "HWConfig", ref b);
            if (err < 0) return err;

            // isSlave and linkToSlave are copied from the current config, so a remotely supplied
            // config cannot change this instance's role or its link to the slave.
            b.isSlave = m_hwConfig.isSlave;
            b.linkToSlave = m_hwConfig.linkToSlave;
            m_hwConfig = b;
            return ProcessConfigDlgResult(null);
        }

        /// <summary>
        /// Sets the PhyLane0Combo through PhyLane4Combo selections on the dialog opened by
        /// CONFIGURE; without that dialog it returns CTL_NOT_ENABLED, and the choices take effect
        /// only when CONFIGURE_OK applies the dialog.
        /// </summary>
        public int UISetLaneMap(byte[] args)
        {
            int laneMapArg = 0;
            int err = MyMarshal.ParseArgs(args, ref laneMapArg);
            if (err == -7)
                return -176;
            if (err < 0)
                return -172;
            if (m_RPCConfigDlg == null)
                return ((int)ERR.errors.CTL_NOT_ENABLED);
            // -1 selects 0x00043210, whose nibbles from the lowest up are 0, 1, 2, 3, 4, so combo
            // i gets lane i.
            if (laneMapArg == -1) laneMapArg = 0x00043210;

            for(int i = 0; i < 5; i++)
            {
                // Each combo reads its own 4-bit field: combo 0 the lowest nibble, combo 4 bits 16
                // to 19, and higher bits are ignored. A nibble of 5 or more returns -108, after
                // lower-numbered combos have already been set.
                int laneNum = (laneMapArg >> (4 * i)) & 0xF;
                if (laneNum < 0 || laneNum >= 5) 
                    return -108;
                ((ComboBox)m_RPCConfigDlg.GetControl("PhyLane" + i.ToString() + "Combo")).SelectedIndex = laneNum;         
            }
            return 0;
        }


        /// <summary>
        /// Decodes args with UIGetArgs and then edits either the named timing list
        /// m_definedDPhyTimings or the current m_DPhyTiming. Each successful case marks the PG for
        /// setup again, while an unknown code returns -108 without setting that flag.
        /// </summary>
        public int UISetDPhyOption(int cmdCode, byte[] args, int argType)
        {
            ArgsAll argsAll;
            int err = UIGetArgs(args, argType, out argsAll);
            if (err < 0) return err;

            switch (cmdCode)
            {
                case (int)RPCCmds.USE_DPHY_USER_TIMING:
                    // A name not in the list returns -108 with a message and leaves the current
                    // timing unchanged.
                    int item = m_definedDPhyTimings.FindIndex(x => x.m_name == argsAll.argStr);      
                    if(item == -1)
                        return ERR.RErr(-108, "Error: can't select nonexistent DPhy configuration: " + argsAll.argStr);
                    SetDPhyTiming(m_definedDPhyTimings[item]); 
                    break;
                case (int)RPCCmds.GET_DPHY_USER_TIMING:
                    // This stores the current m_DPhyTiming under the given name: an existing entry
                    // with that name is removed first so names stay unique, and
                    // AddItemToSortedList then inserts the new one, honoring m_sortDPhyTimings.
                    int cfgIndx = m_definedDPhyTimings.FindIndex(x => x.m_name == argsAll.argStr);
                    if (cfgIndx >= 0)
                        m_definedDPhyTimings.RemoveAt(cfgIndx);

                    Util.AddItemToSortedList<DPhyTiming>(new DPhyTiming(argsAll.argStr, m_DPhyTiming), m_definedDPhyTimings, "DPhy timing list", reportError: false, sort: ref m_sortDPhyTimings);    

                    break;
                case (int)RPCCmds.DEL_DPHY_USER_TIMING:
                    // Deleting a name that is not present is ignored and still returns 0.
                    int indx =  m_definedDPhyTimings.FindIndex(x => x.m_name == argsAll.argStr);
                    if (indx >= 0) m_definedDPhyTimings.RemoveAt(indx);
                    break;
                case (int)RPCCmds.DEL_DPHY_ALL_USER_TIMINGS:
                        m_definedDPhyTimings.Clear();
                    break;
                case (int)RPCCmds.SORT_DPHY_USER_TIMINGS:
                    // As with the command list, the flag is stored either way but the list is
                    // sorted only when sorting is turned on.
                    m_sortDPhyTimings = (argsAll.argi != 0);
                    if(m_sortDPhyTimings)
                        m_definedDPhyTimings.Sort(BelriTia.Util.CompareByName);
                    break;
                case (int)RPCCmds.SET_DPHY_PREAMBLE_ON:
                    m_DPhyTiming.m_enablePreamble = argsAll.argb;
                    break;
                case (int)RPCCmds.SET_DPHY_PREAMBLE_FREQ:
                    m_DPhyTiming.m_enablePreambleFreq = argsAll.argi;
                    break;
                default:
                    return -108;
            }
            // Set for every handled case so that the pattern generator is set up again with the
            // changed timing.
            m_needSetupPG = true;
            return 0;
        }

        /// <summary>
        /// Takes four ints in order: param, userNs, userUI and enPhyParam; any negative value among
        /// the last three returns -108 before anything is changed.
        /// </summary>
        public int UISetDPhyParam(byte[] args)
        {            
            int err;
            int param = 0;
            int userNs = 0;
            int userUI = 0;
            int enPhyParam = 0;

            err = MyMarshal.ParseArgs(args, ref param, ref userNs, ref userUI, ref enPhyParam);
            if (err == -7)
                return -176;
            if (err < 0)
                return -172;
            if (userNs < 0) return -108;
            if (userUI < 0) return -108;
            if (enPhyParam < 0) return -108;

            // param 0 through 17 maps to array index param + 1, so param 3 writes index 4. Params
            // 0-8, 16 and 17 set both ns and UI values, 9-11 set ns plus the LPUI entry from
            // enPhyParam, 12, 14 and 15 set only UI, 13 sets only ns; any other param returns
            // -108.
            switch (param)
            {
                case 0:
                    m_DPhyTiming.m_userSetInNs[1] = userNs;
                    m_DPhyTiming.m_userSetInUI[1] = userUI;
                    break;
                case 1:
                    m_DPhyTiming.m_userSetInNs[2] = userNs;
                    m_DPhyTiming.m_userSetInUI[2] = userUI;
                    break;
                case 2:
                    m_DPhyTiming.m_userSetInNs[3] = userNs;
                    m_DPhyTiming.m_userSetInUI[3] = userUI;
                    break;
                case 3:
                    m_DPhyTiming.m_userSetInNs[4] = userNs;
                    m_DPhyTiming.m_userSetInUI[4] = userUI;
                    break;
                case 4:
                    m_DPhyTiming.m_userSetInNs[5] = userNs;
                    m_DPhyTiming.m_userSetInUI[5] = userUI;
                    break;
                case 5:
                    m_DPhyTiming.m_userSetInNs[6] = userNs;
                    m_DPhyTiming.m_userSetInUI[6] = userUI;
                    break;
                case 6:
                    m_DPhyTiming.m_userSetInNs[7] = userNs;
                    m_DPhyTiming.m_userSetInUI[7] = userUI;
                    break;
                case 7:
                    m_DPhyTiming.m_userSetInNs[8] = userNs;
                    m_DPhyTiming.m_userSetInUI[8] = userUI;
                    break;
                case 8:
                    m_DPhyTiming.m_userSetInNs[9] = userNs;
                    m_DPhyTiming.m_userSetInUI[9] = userUI;
                    break;
                case 9:
                    m_DPhyTiming.m_userSetInNs[10] = userNs;
                    m_DPhyTiming.m_userSetInLPUI[10] = enPhyParam;
                    break;
                case 10:
                    m_DPhyTiming.m_userSetInNs[11] = userNs;
                    m_DPhyTiming.m_userSetInLPUI[11] = enPhyParam;
                    break;
                case 11:
                    m_DPhyTiming.m_userSetInNs[12] = userNs;
                    m_DPhyTiming.m_userSetInLPUI[12] = enPhyParam;
                    break;
                case 12:
                    m_DPhyTiming.m_userSetInUI[13] = userUI;
                    break;
                case 13:
                    m_DPhyTiming.m_userSetInNs[14] = userNs;
                    break;
                case 14:
                    m_DPhyTiming.m_userSetInUI[15] = userUI;
                    break;
                case 15:
                    m_DPhyTiming.m_userSetInUI[16] = userUI;
                    break;
                case 16:
                    m_DPhyTiming.m_userSetInNs[17] = userNs;
                    m_DPhyTiming.m_userSetInUI[17] = userUI;
                    break;
                case 17:
                    m_DPhyTiming.m_userSetInNs[18] = userNs;
                    m_DPhyTiming.m_userSetInUI[18] = userUI;
                    break;
                default:
                    return -108;
            }
            // Derived timing values are recomputed after the user entry changes, before the PG is
            // flagged for setup.
            m_DPhyTiming.ComputeActual();
            m_needSetupPG = true;
            return 0;
        }

        /// <summary>
        /// Decodes args with UIGetArgs and runs named-command, config-file, script and macro
        /// actions. Config read or write failures become -1, BAYER_TYPE and USER_CMD_COUNT return
        /// data in the result code, and the lookup commands return their text through resp.
        /// </summary>
        public int UINamedCmds(int cmdCode, byte[] args, int argType, ref byte[] resp)
        {
            int err = 0;
            string respStr = "";
            Cmd cmd = null;
            ArgsAll argsAll;
            err = UIGetArgs(args, argType, out argsAll);
            if (err < 0) return err;
      
            switch (cmdCode)
            {
                case (int)RPCCmds.READ_CFG_FILE:
                    if (!G.mainFrm.ReadCfgFile(argsAll.argStr, true)) err = -1;
                    break;
                case (int)RPCCmds.WRITE_CFG_FILE:
                    if (!G.mainFrm.SaveCfgFile(argsAll.argStr)) err = -1;
                    break;
                case (int)RPCCmds.READ_APP_CFG_FILE:
                    if (!(G.mainFrm.ReadAppConfigFile(argsAll.argStr, false, (argsAll.argi != 0), true)))
                        err = -1;
                    break;
                case (int)RPCCmds.WRITE_APP_CFG_FILE:
                    if (!(G.mainFrm.SaveAppConfigFile(argsAll.argStr, false, (argsAll.argi != 0))))
                        err = -1;
                    break;
                case (int)RPCCmds.WRITE_SCRIPT:
                    err = ScriptWriteCurrentState(argsAll.argStr);
                    break;
                case (int)RPCCmds.RPC_MACRO_DEFINE:
                    err = RPCMacroDefine(argsAll.argStr, true);
                    break;
                case (int)RPCCmds.BAYER_TYPE:
                    // The argument is trimmed and compared exactly with each name; the first
                    // match's index is stored in m_bayerType and returned, so a match at position
                    // 2 returns 2, and no match returns -172.
                    for (int i = 0; i < FrameConvert.BAYER_TYPE_NAMES.Length; i++)
                    {
                        if (FrameConvert.BAYER_TYPE_NAMES[i] == argsAll.argStr.Trim())
                        { m_bayerType = i; return m_bayerType; }
                    }
                    err = -172;
                    break;
                case (int)RPCCmds.USER_CMD_COUNT:
                    // The count is returned directly as the result, with no resp payload.
                    return m_curCmdList.Count;
                case (int)RPCCmds.USER_CMD_INDEX_TO_NAME:
                    err = GetCmdFromIndex(argsAll.argi, ref cmd);
                    if (err < 0) return err;
                    MyMarshal.MarshalArgsWT(out resp, true, cmd.name);
                    break;
                case (int)RPCCmds.USER_CMD_NAME_TO_XML_STRING:
                    err = GetCmdFromName(argsAll.argStr, ref cmd);
                    if (err < 0) return err;
                    // ScriptWriteCmd renders the command as XML text into respStr; resp is filled
                    // even when it reports an error, and that error becomes the result.
                    err = ScriptWriteCmd(cmd, false, false, "", m_isDSI, ref respStr);
                    MyMarshal.MarshalArgsWT(out resp, true, respStr);
                    break;
                case (int)RPCCmds.USER_CMD_INDEX_TO_XML_STRING:
                    err = GetCmdFromIndex(argsAll.argi, ref cmd);
                    if (err < 0) return err;
                    err = ScriptWriteCmd(cmd, false, false, "", m_isDSI, ref respStr);
                    MyMarshal.MarshalArgsWT(out resp, true, respStr);
                    break;
                case (int)RPCCmds.RUN_SCRIPT_FILE:
                    // The script run's code is the result.
                    err = ProcessRPCScript(argsAll.argStr, true);
                    break;
                case (int)RPCCmds.SEND_USER_CMD_NAME:
                    err = GetCmdFromName(argsAll.argStr, ref cmd);
                    if (err < 0) return err;
                    // send but don't add to command list.
                    SendCommand(cmd, false, m_loop, false);
                    break;
                case (int)RPCCmds.SEND_USER_CMD_INDEX:
                    err = GetCmdFromIndex(argsAll.argi, ref cmd);
                    if (err < 0) return err;
                    // send but don't add to command list.
                    SendCommand(cmd, false, m_loop, false);
                    break;
                default:
                    err = -3;
                    break;
            }

            return err;
        }
    }
}
