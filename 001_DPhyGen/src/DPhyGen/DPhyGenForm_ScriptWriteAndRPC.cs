/*
 * Records the form's current settings as script text and hosts the RPC server that lets an outside
 * client drive the form. Every ScriptWrite method returns 0 at once when ScriptRecording is off.
 * Otherwise it builds "# COMMAND value" lines and "//" comment lines from form state (D-PHY
 * timing, options, instrument setup, DSC, frame timing, system info) and sends them out through
 * ScriptWriteLine or ScriptWriteLines, passing negative results up as errors. EnableRPC and
 * DisableRPC set m_RPCEnable, then call SetRPCPort, which creates or disposes the RPCServer using
 * the shared m_RPCServer, m_RPCPort and m_RPCEnable fields. The server calls RPCCallback for each
 * command, and the UIGetRPCArgs overloads turn marshaller parse results into the application's
 * error codes.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using BelriTia;
using CyUSB;
using DPhyGenCtlRPC;

namespace DPhyGen
{
    /// <summary>
    /// The main form for the DPhyGenCtl application.
    /// </summary>
    internal partial class DPhyGenForm : Form
    {
        /// <summary>
        /// Writes the D-PHY timing block: a heading, then one SET_DPHY_PARAMETER line for each of
        /// 16 timing parameters. Each line carries that parameter's user setting three times from
        /// m_DPhyTiming: in nanoseconds, in UI and in LP UI, in that order. Returns 0 when
        /// recording is off or the write succeeds, and passes on any negative result from
        /// ScriptWriteLines.
        /// </summary>
        public int ScriptWriteDPhyParameterInfo()
        {
            int r;
            // Twenty slots hold the heading plus the sixteen parameter lines, so three stay
            // unused.
            String[] list = new String[20];
            int listCount = 0;
            // As in every writer here, nothing is built when recording is off, so callers can call
            // these methods without checking first.
            if (ScriptRecording == false) return 0;

            // The leading CR-LF puts a blank line before the section heading in the script.
            list[listCount++] = "\r\n// DPHY CONFIGURATION";
            // Each value is indexed by casting a HW.DPHY_TIMING_PARAMS member to int, so the three
            // m_userSetIn arrays must be laid out in that enum's order.
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_HS_PREPARE " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.HS_PREPARE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.HS_PREPARE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.HS_PREPARE].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_HS_ZERO " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.HS_ZERO].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.HS_ZERO].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.HS_ZERO].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_HS_TRAIL " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.HS_TRAIL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.HS_TRAIL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.HS_TRAIL].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_HS_EXIT " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.HS_EXIT].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.HS_EXIT].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.HS_EXIT].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_CLK_PREPARE " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.CLK_PREPARE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.CLK_PREPARE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.CLK_PREPARE].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_CLK_ZERO " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.CLK_ZERO].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.CLK_ZERO].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.CLK_ZERO].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_CLK_TRAIL " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.CLK_TRAIL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.CLK_TRAIL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.CLK_TRAIL].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_CLK_PRE " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.CLK_PRE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.CLK_PRE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.CLK_PRE].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_TA_GO " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.TA_GO].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.TA_GO].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.TA_GO].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_TA_GET " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.TA_GET].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.TA_GET].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.TA_GET].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_WAKEUP " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.WAKEUP].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.WAKEUP].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.WAKEUP].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_HS_IDLE_POST " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_POST].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_POST].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_POST].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_HS_IDLE_CLKHS0 " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_CLKHS0].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_CLKHS0].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_CLKHS0].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_HS_IDLE_PRE " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_PRE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_PRE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.HS_IDLE_PRE].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_PREAMBLE " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.PREAMBLE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.PREAMBLE].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.PREAMBLE].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_SKEW_CAL " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.SKEW_CAL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.SKEW_CAL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.SKEW_CAL].ToString();
            list[listCount++] = "# SET_DPHY_PARAMETER DPHY_PARAM_ALT_CAL " +
                                       m_DPhyTiming.m_userSetInNs[(int)HW.DPHY_TIMING_PARAMS.ALT_CAL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInUI[(int)HW.DPHY_TIMING_PARAMS.ALT_CAL].ToString() + " " +
                                       m_DPhyTiming.m_userSetInLPUI[(int)HW.DPHY_TIMING_PARAMS.ALT_CAL].ToString();
            // The post-increment passes the count before it is bumped, so 17 lines are written. A
            // positive result from ScriptWriteLines is collapsed to 0 on return.
            if ((r = ScriptWriteLines(list, listCount++)) < 0) return r;
            return 0;
        }
        /// <summary>
        /// Writes the option block: general options, then DSI-only and CSI-only groups under their
        /// own headings, each flag as 1 or 0, then the Bayer encoding type and the loop count.
        /// Unlike the D-PHY writer, it returns ScriptWriteLines' result unchanged.
        /// </summary>
        public int ScriptWriteOptionInfo()
        {
            // The method fills 21 entries of this array, counting the three headings.
            String[] list = new String[BUTTON_COUNT];
            int listCount = 0;
            if (ScriptRecording == false) return 0;

            list[listCount++] = "\r\n// OPTION CONFIGURATION";
            // Booleans are written as "1" or "0"; for example, m_loop true gives "# SET_OPTION
            // OPT_LOOP_COMMANDS 1".
            list[listCount++] = "# SET_OPTION OPT_LOOP_COMMANDS " + (m_loop ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_ENABLE_HOLD_TRAIL_TEST_MODE " +
                                       (m_enableHoldTrailTestMode ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_SEND_BTA_ON_ALL_ACTIVE_LANES " +
                                       (m_sendBTAOnAllActiveLanes ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_WAIT_ON_EXT_EVENT_TO_START " +
                                       (m_runPGOnExtEvt ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_DISABLE_EVENT_TIMEOUT " +
                                       (m_disableEventTimeout ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_ENABLE_CMD_INSERTION " +
                                       (m_insertOK ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_SEND_SINGLE_PKT_PER_HS_BURST " +
                                       (m_singlePktPerHSBurst ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_ALLOW_IMAGE_RESCALING " +
                                       (m_allowImageRescaling ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_CLOCK_ON_WHEN_SENDING_CMDS " +
                                       (m_clkOnBeforeCmd ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_CLOCK_OFF_AFTER_HS_BURST " +
                                       (m_clkOffAfterHSBurst ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_ENABLE_VIDEO_MODE_IN_MACROS " +
                                       (m_enableVideoModeInMacro ? "1" : "0");

            list[listCount++] = "\r\n// DSI-only options";
            list[listCount++] = "# SET_OPTION OPT_ENABLE_EOT_PKTS " +
                                       (m_enableEoTp ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_ENABLE_DSI_SCRAMBLING " +
                                       (m_enableDSIScrambling ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_ENABLE_CSI_SCRAMBLING " +
                                       (m_enableCSIScrambling ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_SEND_PPS_WITH_COMPRESSED_VIDEO " +
                                       (m_autoSendPPS ? "1" : "0");

            list[listCount++] = "\r\n// CSI-only options";
            list[listCount++] = "# SET_OPTION OPT_ALWAYS_USE_PREDICTOR1_FOR_COMPRESSION " +
                                       (m_compressExceptionUsePred1 ? "1" : "0");
            list[listCount++] = "# SET_OPTION OPT_ENCODE_RAW_FORMAT_AS_BAYER " +
                                       (m_rawIsBayer ? "1" : "0");
            // m_bayerType indexes FrameConvert.BAYER_TYPE_NAMES and the name goes out in double
            // quotes, so the index must lie inside that table or the lookup throws.
            list[listCount++] = "# SET_BAYER_ENCODE_TYPE " +
                                       "\"" + FrameConvert.BAYER_TYPE_NAMES[m_bayerType] + "\"";
            // The loop count uses the default integer ToString, with no format specifier.
            list[listCount++] = "# SET_LOOP_COUNT " +
                                       m_loopCnt.ToString();

            return ScriptWriteLines(list, listCount);
        }
        /// <summary>
        /// Writes the instrument setup. Active links, data transfer mode, LP clock frequency, HS
        /// bit rate and lane count are always written. Voltages, delays, thresholds, BTA wait,
        /// trigger pulse width and lane map are added only when slaveConfig is false or the
        /// hardware links to a slave. With bracketWidthEditConfig true, the block sits under a
        /// heading between START_EDIT_CONFIG and END_EDIT_CONFIG lines.
        /// </summary>
        public int ScriptWritePGCfgInfo(bool bracketWidthEditConfig, bool slaveConfig)
        {
            String v = "";              // temp storage
            // The method fills at most 32 entries: both edit-config lines, five low and five high
            // HS voltages, and five lane delays. Here CMD_FILE_VERSION is used only as the array
            // size.
            String[] list = new String[CMD_FILE_VERSION];
            int listCount = 0;
            if (ScriptRecording == false) return 0;

            if (bracketWidthEditConfig == true)
            {
                list[listCount++] = "\r\n// INSTRUMENT CONFIGURATION";
                list[listCount++] = "# START_EDIT_CONFIG";
            }
            
            // The three link checks are tried in order, so at most one line is written; if none
            // holds, no SET_ACTIVE_LINKS line appears.
            if (m_hwConfig.MasterOnly())
                list[listCount++] = "# SET_ACTIVE_LINKS ACTIVE_MASTER";
            else if (m_hwConfig.SlaveOnly())
                list[listCount++] = "# SET_ACTIVE_LINKS ACTIVE_SLAVE";
            else if (m_hwConfig.MasterSlave())
                list[listCount++] = "# SET_ACTIVE_LINKS ACTIVE_MASTER_SLAVE";

            // m_DTMode of exactly 1 gives DT_HS; any other value, including 0, gives DT_LP.
            v = (m_DTMode == 1 ? "DT_HS" : "DT_LP");
            list[listCount++] = "# SET_DT_MODE " + v;
            // Frequencies are written in MHz with two decimals and an E+6 suffix; for example, an
            // m_lpClkFreq of 18,000,000 becomes "18.00E+6", and the HS bit rate below is scaled
            // the same way.
            list[listCount++] = "# SET_LP_FREQ " +
                                                             (1e-6 * m_lpClkFreq).ToString("F2") + "E+6";
            list[listCount++] = "# SET_HS_BIT_RATE " +
                                                             (1e-6 * m_hsBitRate).ToString("F2") + "E+6";
            list[listCount++] = "# SET_LANE_CNT " +
                                                             m_hwConfig.laneCnt.ToString();
            // This inner group is written for a non-slave setup, or for a slave one only when
            // linkToSlave is set.
            if ((slaveConfig == false) || (m_hwConfig.linkToSlave == true))
            {
                list[listCount++] = "# SET_ALL_HS_VOLT_COMMON " +
                                                                 (m_hwConfig.allHSCommon ? "1" : "0");
                // With allHSCommon set, only index 0 of each HS voltage array is written;
                // otherwise indices 0 to 4 are written, so both arrays then need at least five
                // entries.
                int dim1 = (m_hwConfig.allHSCommon ? 1 : 5);
                for (int i = 0; i < dim1; i++)
                    list[listCount++] = "# SET_HS_LOW_VOLT " + i.ToString() + " " +
                                            m_hwConfig.HSLowVoltages[i].ToString("F2");
                for (int i = 0; i < dim1; i++)
                    list[listCount++] = "# SET_HS_HIGH_VOLT " + i.ToString() + " " +
                                            m_hwConfig.HSHighVoltages[i].ToString("F2");
                list[listCount++] = "# SET_LP_LOW_VOLT " +
                                                                 m_hwConfig.LPLowVoltage.ToString("F2");
                list[listCount++] = "# SET_LP_HIGH_VOLT " +
                                                                 m_hwConfig.LPHighVoltage.ToString("F2");
                // The lane delays that follow are converted from seconds to whole picoseconds; for
                // example, a delay of 1.5e-10 s is written as "150E-12".
                list[listCount++] = "# SET_AUTO_SET_CLOCK_DELAY " +
                                                                 (m_hwConfig.autoSetClkDly ? "1" : "0");
                // With the automatic clock delay on, lane 4's delay control is disabled: its line is left out.
                for (int i = 0; i < (m_hwConfig.autoSetClkDly ? 4 : 5); i++)
                    list[listCount++] = "# SET_LANE_DELAY " + i.ToString() + " " +
                            (1e12 * (double)m_hwConfig.delays[i]).ToString("F0") + "E-12";
                list[listCount++] = "# SET_LP_LOW_CONT_THRESH " +
                                                                 m_hwConfig.lp0ContThresh.ToString("F2");
                list[listCount++] = "# SET_LP_HIGH_CONT_THRESH " +
                                                                 m_hwConfig.lp1ContThresh.ToString("F2");
                // The BTA wait timeout is scaled to microseconds; for example, 0.0001 becomes
                // "100.00E-6".
                list[listCount++] = "# SET_BTA_WAIT_TIME " +
                                            (1e6 * (double)m_hwConfig.BTAWaitTimeout).ToString("F2") + "E-6";
                list[listCount++] = "# SET_TRIG_PULSE_WIDTH " +
                                                                 m_hwConfig.trigPulseWidth.ToString();
                // The lane map is written as five zero-padded uppercase hex digits with an h
                // suffix; for example, 0x1234 becomes "01234h".
                list[listCount++] = "# SET_LANE_MAP " +
                                                                 m_hwConfig.laneMap.ToString("X5") + "h";
            }

            // Closes the bracket opened at the top under the same flag, so both edit-config lines
            // appear or neither does.
            if (bracketWidthEditConfig == true)
                list[listCount++] = "# END_EDIT_CONFIG";

            return ScriptWriteLines(list, listCount);
        }

        /// <summary>
        /// Writes the DSC settings: slice width and height, eight flags as 1 or 0, then the config
        /// file name in double quotes. The heading goes out on its own through ScriptWriteLine,
        /// with the same arguments the timing writer marks as adding an extra newline, and its
        /// result is not checked.
        /// </summary>
        public int ScriptWriteDSCConfig()
        {
            String[] list = new String[CMD_FILE_VERSION];
            int listCount = 0;
      
            if (ScriptRecording == false) return 0;
      
            ScriptWriteLine("// DSC CONFIGURATION", true, false);
      
            list[listCount++] = "# SET_DSC_SLICE_WIDTH"
                                + " " + (m_DSCConfig.sliceWidth).ToString();
                                
            list[listCount++] = "# SET_DSC_SLICE_HEIGHT"
                                + " " + (m_DSCConfig.sliceHeight).ToString();
                                
            list[listCount++] = "# SET_DSC_VERSION_12"
                                + " " + (m_DSCConfig.dscVersion12 ? "1" : "0");
                                
            list[listCount++] = "# SET_DSC_ENABLE_SIMPLE_422"
                                + " " + (m_DSCConfig.simple422 ? "1" : "0");
                                
            list[listCount++] = "# SET_DSC_ENABLE_NATIVE_422"
                                + " " + (m_DSCConfig.native422 ? "1" : "0");
                                
            list[listCount++] = "# SET_DSC_ENABLE_NATIVE_420"
                                + " " + (m_DSCConfig.native420 ? "1" : "0");
                                
            list[listCount++] = "# SET_DSC_USE_REC_709"
                                + " " + (m_DSCConfig.useRec709 ? "1" : "0");
                                
            list[listCount++] = "# SET_DSC_USE_YUV_INPUT"
                                + " " + (m_DSCConfig.useYUVInput ? "1" : "0");
                                
            list[listCount++] = "# SET_DSC_USE_BLOCK_PREDICTION"
                                + " " + (m_DSCConfig.useBlockPrediction ? "1" : "0");
                                
            list[listCount++] = "# SET_DSC_ONE_CHUNK_PER_PACKET"
                                + " " + (m_DSCConfig.oneChunkPerPacket ? "1" : "0");
                                
            // The file name is placed between quotes exactly as stored.
            list[listCount++] = "# SET_DSC_CONFIG_FILENAME"
                                + " \"" + m_DSCConfig.configFn + "\"";
      
            return ScriptWriteLines(list, listCount);
        }

        /// <summary>
        /// Writes the frame timing block. It starts with HTOTAL and VTOTAL as comment lines, then
        /// sync and active sizes, then exactly one of four rate values chosen by baseParamInx.
        /// Porches, DSI mode flags, blanking modes, calibration, 3D, CSI numbering, dual-interface
        /// and external-event settings follow. Enumerated values become script tokens through
        /// GetRPCScriptString.
        /// </summary>
        public int ScriptWriteTimingInfo()
        {
            String v = "";              // temp storage
            String[] list = new String[CMD_FILE_VERSION];
            int listCount = 0;
            if (ScriptRecording == false) return 0;

            ScriptWriteLine("// TIMING CONFIGURATION", true, false);               //    include extra newline

            // These use the "//" comment prefix, not "# ", so the totals appear only as reference
            // text beside the commands.
            list[listCount++] = "// HTOTAL " + m_frameTiming.HTotalPix.ToString();
            list[listCount++] = "// VTOTAL " + m_frameTiming.VTotalLines.ToString();

            list[listCount++] = "# SET_TIMING_HSYNC " +
                                m_frameTiming.HSyncPix.ToString();
            list[listCount++] = "# SET_TIMING_HACTIVE " +
                                m_frameTiming.HActivePix.ToString();
            list[listCount++] = "# SET_TIMING_VSYNC " +
                                m_frameTiming.VSyncLines.ToString();
            list[listCount++] = "# SET_TIMING_VACTIVE " +
                                m_frameTiming.VActiveLines.ToString();
            // p picks which rate value is written: 0 gives line time, 1 gives pixel clock, 2 gives
            // frame rate, and any other value gives HS bit rate. The same index is also turned
            // into the SET_TIMING_MASTER token just below.
            int p = m_frameTiming.baseParamInx;   // base timing parameter index

            GetRPCScriptString(p, 8, ref v);
            list[listCount++] = "# SET_TIMING_MASTER " + v;
            // Line time is written in microseconds with four decimals, so 14.8148e-6 s gives
            // "14.8148E-6". Pixel clock is written in MHz, so 148,500,000 gives "148.5000E+6".
            // Frame rate and HS bit rate are written unscaled.
            if (p == 0)
                list[listCount++] = "# SET_TIMING_LINE_TIME " +
                                (1e6 * (double)m_frameTiming.lineTime).ToString("F4") + "E-6";
            else if (p == 1)
                list[listCount++] = "# SET_TIMING_PIX_CLK " +
                                (1e-6 * (double)m_frameTiming.pixClk).ToString("F4") + "E+6";
            else if (p == 2)
                list[listCount++] = "# SET_TIMING_FRAME_RATE " +
                                m_frameTiming.frameRate.ToString("F4");
            else
                list[listCount++] = "# SET_TIMING_HS_BIT_RATE " +
                                m_frameTiming.HSBitRate.ToString("F4");

            list[listCount++] = "# SET_TIMING_ENABLE_CONTINUOUS_MODE " +
                                                (m_frameTiming.continuous ? "1" : "0");
            list[listCount++] = "# SET_TIMING_HBPORCH " +
                                                m_frameTiming.HBackPorchPix.ToString();
            list[listCount++] = "# SET_TIMING_HFPORCH " +
                                                m_frameTiming.HFrontPorchPix.ToString();
            list[listCount++] = "# SET_TIMING_VBPORCH " +
                                                m_frameTiming.VBackPorchLines.ToString();
            list[listCount++] = "# SET_TIMING_VFPORCH " +
                                                m_frameTiming.VFrontPorchLines.ToString();
            list[listCount++] = "# SET_TIMING_ENABLE_DSI_PULSE_MODE " +
                                                (m_frameTiming.useSyncPulses ? "1" : "0");
            list[listCount++] = "# SET_TIMING_ENABLE_DSI_BURST_MODE " +
                                                (m_frameTiming.burstMode ? "1" : "0");
            list[listCount++] = "# SET_TIMING_TOP_FIELD_FIRST " +
                                    (m_frameTiming.topFieldFirst ? "1" : "0");            // new Oct 3, 2011

            // v is reused for every token; each GetRPCScriptString call overwrites it before the
            // next line is built.
            GetRPCScriptString(m_frameTiming.HSyncBlankMode, TOKEN_TYPE_BLANKING_MODE, ref v);
            list[listCount++] = "# SET_TIMING_HSYNC_BLANKING_MODE " + v;
            GetRPCScriptString(m_frameTiming.HBPBlankMode, TOKEN_TYPE_BLANKING_MODE, ref v);
            list[listCount++] = "# SET_TIMING_HBPORCH_BLANKING_MODE " + v;
            GetRPCScriptString(m_frameTiming.HFPBlankMode, TOKEN_TYPE_BLANKING_MODE, ref v);
            list[listCount++] = "# SET_TIMING_HFPORCH_BLANKING_MODE " + v;
            GetRPCScriptString(m_frameTiming.VBlankMode, TOKEN_TYPE_BLANKING_MODE, ref v);
            list[listCount++] = "# SET_TIMING_VERTICAL_BLANKING_MODE " + v;
            list[listCount++] = "# SET_TIMING_ENABLE_SKEW_CAL " +
                                    (m_frameTiming.enableSkewCal ? "1" : "0");            // new Feb 26, 2014
            list[listCount++] = "# SET_TIMING_SKEW_CAL_UI " +
                                    m_frameTiming.skewCalUI.ToString();
            list[listCount++] = "# SET_TIMING_ENABLE_ALT_CAL " +
                                    (m_frameTiming.enableAltCal ? "1" : "0");            // new Feb 26, 2014
            list[listCount++] = "# SET_TIMING_ALT_CAL_UI " +
                                    m_frameTiming.altCalUI.ToString();

            list[listCount++] = "# SET_3D_PARAMETER PARAM_3D_ENABLE " + (m_frameTiming.enable3D ? "1" : "0");
            // The two orientation fields encode portrait differently: stream3DMode must be 1 for
            // PORTRAIT_MODE, while displayOrientation must be 0.
            list[listCount++] = "# SET_3D_PARAMETER PARAM_3D_STREAM_MODE " +
                                (m_frameTiming.stream3DMode == 1 ? "PORTRAIT_MODE" : "LANDSCAPE_MODE");
            list[listCount++] = "# SET_3D_PARAMETER PARAM_3D_DISPLAY_ORIENTATION " +
                                (m_frameTiming.displayOrientation == 0 ? "PORTRAIT_MODE" : "LANDSCAPE_MODE");
            // LROrder 0 means left first; any other value means right first.
            list[listCount++] = "# SET_3D_PARAMETER PARAM_3D_LR_ORDER " +
                                (m_frameTiming.LROrder == 0 ? "LEFT_FIRST" : "RIGHT_FIRST");
            GetRPCScriptString(m_frameTiming.format3D, TOKEN_TYPE_3D_FORMAT, ref v);
            list[listCount++] = "# SET_3D_PARAMETER PARAM_3D_FORMAT " + v;
            list[listCount++] = "# SET_3D_PARAMETER PARAM_3D_VSYNC " +
                                (m_frameTiming.VSync3D ? "1" : "0");
            list[listCount++] = "# SET_3D_PARAMETER PARAM_3D_INTER_FRAME_VACT " +
                                m_frameTiming.interFrameVAct.ToString();

            list[listCount++] = "# SET_TIMING_ENABLE_CSI_LSLE_MODE " +
                                (m_frameTiming.useLSLE ? "1" : "0");
            list[listCount++] = "# SET_TIMING_ENABLE_CSI_FRAME_NUMBERING " +
                                (m_frameTiming.frameIncr ? "1" : "0");
            list[listCount++] = "# SET_TIMING_ENABLE_CSI_LINE_NUMBERING " +
                                (m_frameTiming.lineIncr ? "1" : "0");
            GetRPCScriptString(m_frameTiming.HSyncBlankMode, TOKEN_TYPE_BLANKING_MODE, ref v);
            list[listCount++] = "# SET_TIMING_HSYNC_BLANKING_MODE " + v;
            GetRPCScriptString(m_frameTiming.VBlankMode, TOKEN_TYPE_BLANKING_MODE, ref v);
            list[listCount++] = "# SET_TIMING_VERTICAL_BLANKING_MODE " + v;
            // The dual-interface mode integer is turned into its token by the same lookup used for
            // the blanking and 3D format values, each with its own token type.
            GetRPCScriptString(m_frameTiming.dualInterfaceMode, TOKEN_TYPE_DUAL_INTERFACE_MODE, ref v);
            list[listCount++] = "# SET_DUAL_INTERFACE_MODE " + v;
            list[listCount++] = "# SET_TIMING_CLK_ON_OFF_DURING_LP11_BLANKING " +
                                (m_frameTiming.turnClkOnOffDuringLP11 ? "1" : "0");              // new May 30, 2013
            // External-event frame stepping is the last timing line; the whole list is then
            // written in one call and its result returned.
            list[listCount++] = "# SET_ADVANCE_FRAME_ON_EXTERNAL_EVENT " + (m_frameTiming.frameStepOnExtEvt ? "1" : "0");

            return ScriptWriteLines(list, listCount);
        }

        /// <summary>
        /// Write version and other summary info to the script file.
        /// </summary>
        public int ScriptWriteSystemInfo()
        {
            // Writes a header of script comment lines: creation time, application version, then
            // either a no-instrument note or the serial number and FPGA version. Unlike the list
            // writers, it writes one line at a time and returns on the first negative result.
            if (ScriptRecording == false) return 0;
            int r;                              // intermediate int result.
            String v;                           // local string

            // Write the script and version ID
            DateTime date = DateTime.Now;
            // The date uses the current culture's short date format, and TimeOfDay prints as a
            // TimeSpan, which includes fractional seconds when they are nonzero, e.g.
            // "12:34:56.7890123".
            v = "// Script file created " + date.ToShortDateString() + " " + date.TimeOfDay.ToString();
            if ((r = ScriptWriteLine(v, false, true)) < 0) return r;            // don't close it; want some other info on the same line
            // The version comes from the metadata of the assembly that contains this code.
            v = "// DPhyGenCtl version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            if ((r = ScriptWriteLine(v)) < 0) return r;

            #region serial number
            // A serial number of 0 is read as no instrument connected, and then no version is
            // read.
            if (G.m_serNum == 0)
            {
                v = "// No DPhy Generator instrument connected";
                if ((r = ScriptWriteLine(v)) < 0) return r;
            }
            else
            {
                v = "// Connected to DPhy Generator serial # " + G.m_serNum.ToString();
                if ((r = ScriptWriteLine(v)) < 0) return r;

                float fv = 0;
                // A failed version read is passed to ScriptError with context text, and that
                // result is returned instead of the bare code.
                if ((r = G.m_comm.GetFPGAVersion(0, ref fv)) < 0)
                    return ScriptError(r, " reading instrument version");
                v = "// Instrument version is: " + fv.ToString();
                // RevB hardware gets a marker added to the same version line.
                if (m_inst.IsRevB()) v += " (RevB)";
                if ((r = ScriptWriteLine(v)) < 0) return r;
            }
            #endregion serial number
            return 0;
        }
        /// <summary>
        /// Returns whether RPC is enabled.
        /// </summary>
        public bool GetRPCEnable()
        {
            // Reports the stored flag, which SetRPCPort clears when a server cannot be created or
            // the port is invalid.
            return m_RPCEnable;
        }
        /// <summary>
        /// Disable the RPC service.  Not for slave mode.
        /// </summary>
        public int DisableRPC()
        {
            // With m_RPCEnable false, SetRPCPort disposes any running server and keeps the stored
            // port for a later enable.
            EnableSlaveMode(false);     // bit of a hack... make sure slave mode is off when requested.
            m_RPCEnable = false;
            return SetRPCPort(m_RPCPort);
        }
        /// <summary>
        /// Enable RPC on the given port.  Not for slave mode.
        /// </summary>
        public int EnableRPC(int port)
        {
            // The flag must be set before SetRPCPort, because that method creates a server only
            // when m_RPCEnable is true. On failure SetRPCPort clears the flag again and returns
            // the error.
            EnableSlaveMode(false);     // bit of a hack... make sure slave request is off when requested.
            m_RPCEnable = true;
            return SetRPCPort(port);
        }
        /// <summary>
        /// Get the RPC port
        /// </summary>
        public int GetRPCPort()
        {
            // Returns 0 after an invalid port has been given.
            return m_RPCPort;
        }
        /// <summary>
        /// Set the RPC port.  Allow change while enabled.
        /// </summary>
        public int SetRPCPort(int port)
        {
            // An existing server on another port (or with RPC disabled) is disposed before a new
            // one is built. This releases the old port, so the port can change while RPC is
            // enabled, and it means a disabled state leaves no server running. A server already
            // serving this port while enabled is kept with its client (Init repeats the port the
            // command line enabled).
            if (m_RPCServer != null)
            {
                // Enabled on port 5000 and called again with 5000, the method returns here with
                // the server and its client untouched. Called with 5001, the old server is
                // disposed and a new one is built on 5001.
                if (port == m_RPCPort && m_RPCEnable) return 0;
                m_RPCServer.Dispose();
                m_RPCServer = null;
            }
            // A positive port is stored even when RPC is disabled, so the setting survives a
            // disable and a later re-enable.
            if (port > 0)
            {
                m_RPCPort = port;
                if (m_RPCEnable == true)
                {
                    // The server is given RPCCallback as its handler, so every incoming command
                    // passes through that method.
                    m_RPCServer = new RPCServer(port, new RPCCallback(RPCCallback));
                    // On failure the flag is cleared, but the not-ready server object stays in
                    // m_RPCServer; the next call disposes it in the block above.
                    if (m_RPCServer.Ready == false)
                    {
                        m_RPCEnable = false;
                        return ERR.RErr((int)Dphy2Err.Err.GENERIC,
                            "Error creating RPC server for port " + port.ToString() + ".  Is is in use?");
                    }
                }
            }
            else
            {
                // A zero or negative port resets the stored port to 0. This is an error only when
                // RPC is enabled; otherwise the call succeeds with no server.
                m_RPCPort = 0;
                if (m_RPCEnable == true)
                {
                    m_RPCEnable = false;
                    return ERR.RErr((int)Dphy2Err.Err.GENERIC,
                        "Error creating RPC server for port " + port.ToString() + ".  Invalid port number.");
                }
            }
            return 0;
        }
        /// <summary>
        /// Stores val in four bytes of dst from dstOff, least significant byte first; for example,
        /// 0x01020304 gives 04 03 02 01. The shift is 8*i because multiplication binds tighter than
        /// &gt;&gt;. dst needs four bytes free past dstOff or the write throws.
        /// </summary>
        public void SetInt32(byte[] dst, int dstOff, int val)
        {
            for (int i = 0; i < 4; ++i)
                dst[dstOff + i] = (byte)((val >> 8 * i) & 0xff);
        }
        /// <summary>
        /// Copies the first srcLength bytes of src into dst at dstOff, one byte at a time.
        /// srcLength must not exceed src's length or the room left in dst, or an index exception is
        /// thrown.
        /// </summary>
        public void SetBytes(byte[] dst, int dstOff, byte[] src, int srcLength)
        {
            for (int i = 0; i < srcLength; i++)
                dst[dstOff + i] = src[i];
        }
        /// <summary>
        /// The service callback.  Dispatches to the other routines to do the work
        /// </summary>
        public int RPCCallback(int cmd, byte[] args, ref byte[] resp)
        {

            // r stays 0 for commands handled here that produce no value, such as UI_MACRO_END.
            int r = 0;

            // Passed by reference to ParseArgs in the ECC and CRC cases; what it holds afterwards
            // is what those computations read.
            byte[] data = new byte[1];
            
            try
            {
                ERR.Reset();
                switch (cmd)
                {
                    case (int)TOKENS.UI_COMPUTE_DATA_COMPONENT_ECC:
                        // A parse failure here returns MyMarshal's own negative code unchanged,
                        // unlike the UIGetRPCArgs overloads, which map it.
                        if ((r = MyMarshal.ParseArgs(args, ref data)) < 0) return r;
                        int bank = 0;
                        // The ECC bank comes from the top two bits of byte 3, and only when more
                        // than four bytes arrived; for example, data[3] = 0xC5 gives bank 3, while
                        // a four-byte payload uses bank 0.
                        if (data.Length > 4) bank = data[3] >> 6;
                        r = MIPISupport.ComputeECC(data, 0, bank);
                        break;
                    case (int)TOKENS.UI_COMPUTE_DATA_COMPONENT_CRC:
                        if ((r = MyMarshal.ParseArgs(args, ref data)) < 0) return r;
                        // The CRC spans the whole parsed payload, from offset 0 to its length.
                        r = MIPISupport.ComputeCRC(data, 0, data.Length);
                        break;
                    case (int)DPhyGenCtlRPC.TOKENS.UI_MACRO_END:
                        // Ending a macro only clears the defining flag and returns 0.
                        m_definingRPCMacro = false;
                        break;
                    default:
                        // All other commands go to ProcessRPCCmd, the only path here that can fill
                        // resp.
                        r = ProcessRPCCmd(cmd, args, ref resp);
                        break;
                }
            }
            catch
            {
                // Any exception from parsing, computing or dispatching becomes the generic error
                // code, so the server always gets an int result back.
                return (int)Dphy2Err.Err.GENERIC;
            }
            return r;
        }
        #region RPC-Related
        /// <summary>
        /// An adapter function for the given function signature
        /// Extracts the parameters from the marshalled command string
        /// </summary>
        public int UIGetRPCArgs(byte[] args, ref int arg1)
        {
            // Parse results are mapped: BUFLEN from the marshaller becomes BAD_ARG, any other
            // negative result becomes BAD_RPC_CMD, and zero or positive results pass through. Each
            // overload below uses the same mapping.
            int r = MyMarshal.ParseArgs(args, ref arg1);
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) return (int)Dphy2Err.Err.BAD_ARG;
            if (r < 0) return (int)Dphy2Err.Err.BAD_RPC_CMD;
            return r;
        }
        /// <summary>
        /// Two integer arguments, parsed in one call with no retry.
        /// </summary>
        public int UIGetRPCArgs(byte[] args, ref int arg1, ref int arg2)
        {
            int r = MyMarshal.ParseArgs(args, ref arg1, ref arg2);
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) return (int)Dphy2Err.Err.BAD_ARG;
            if (r < 0) return (int)Dphy2Err.Err.BAD_RPC_CMD;
            return r;
        }
        public int UIGetRPCArgs(byte[] args, ref int arg1, ref bool arg2)
        {
            // b holds the integer form of the flag when the bool parse fails.
            int r, b = 0;
            r = MyMarshal.ParseArgs(args, ref arg1, ref arg2);
            // BUFLEN on the bool form allows for a client that sent the flag as an int. The args
            // are parsed again with an int in its place, and any nonzero value becomes true, so 2
            // gives true. BAD_ARG comes back only if this retry also reports BUFLEN.
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) //parse as int (0 or 1, convert to bool)
            {
                r = MyMarshal.ParseArgs(args, ref arg1, ref b);
                arg2 = (b != 0);
            }
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) return (int)Dphy2Err.Err.BAD_ARG;
            if (r < 0) return (int)Dphy2Err.Err.BAD_RPC_CMD;
            return r;
        }
        public int UIGetRPCArgs(byte[] args, ref int arg1, ref bool arg2, ref int arg3)
        {
            int r, b = 0;
            // Same retry as the two-argument bool form, with arg3 parsed after the flag in both
            // attempts.
            r = MyMarshal.ParseArgs(args, ref arg1, ref arg2, ref arg3);
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) //parse as int (0 or 1, convert to bool)
            {
                r = MyMarshal.ParseArgs(args, ref arg1, ref b, ref arg3);
                arg2 = (b != 0);
            }
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) return (int)Dphy2Err.Err.BAD_ARG;
            if (r < 0) return (int)Dphy2Err.Err.BAD_RPC_CMD;
            return r;
        }
        /// <summary>
        /// String arguments use the same error mapping; no int retry applies to them.
        /// </summary>
        public int UIGetRPCArgs(byte[] args, ref String arg1)
        {
            int r = MyMarshal.ParseArgs(args, ref arg1);
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) return (int)Dphy2Err.Err.BAD_ARG;
            if (r < 0) return (int)Dphy2Err.Err.BAD_RPC_CMD;
            return r;
        }
        public int UIGetRPCArgs(byte[] args, ref int arg1, ref String arg2)
        {
            // An int followed by a string, parsed in one call; a BUFLEN result becomes BAD_ARG as
            // above.
            int r = MyMarshal.ParseArgs(args, ref arg1, ref arg2);
            if (r == (int)DPhyGenCtlRPC.Err.BUFLEN) return (int)Dphy2Err.Err.BAD_ARG;
            if (r < 0) return (int)Dphy2Err.Err.BAD_RPC_CMD;
            return r;
        }
        #endregion RPC-Related
    }
}
