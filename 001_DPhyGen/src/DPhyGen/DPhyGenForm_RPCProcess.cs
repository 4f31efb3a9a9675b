/*
 * Routes remote commands into the form and edits its working state: the DSC compression config,
 * frame timing, hardware control values and boolean options, then packs replies for the network
 * caller. ProcessRPCCmd is the entry point. It handles target selection and slave forwarding
 * first, then refuses work while the GUI is defining a macro. Send commands go to
 * ProcessRPCSendCmd; other commands are recorded into an RPC macro while one is being defined, and
 * the rest run through UIProcessRPCCmd on the UI thread. Setters follow one convention: 0 means
 * success, and a negative code means failure, usually with ERR.m_errorCode and ERR.m_errorMsg set.
 * EncodeResponse always appends the error text and the status text to every reply.
 */
#pragma warning disable 0162

using System;
using System.Net.NetworkInformation;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using Jace;

using BelriTia;
using DPhyGenCtlRPC;

namespace DPhyGen
{
    partial class DPhyGenForm : Form
    {
        //==========================================================================================================
        // new DSC UI and RPC interface routines

        // set either the image compress or decompress config or the frame timing config for 3D
        public int UISetDSCConfig(int cmd, byte[] args, int argType)
        {
            int res;
            DPhyGenForm.ArgsAll newArgs;

            int nCfg;
            
            // UIGetArgs decodes the raw payload into newArgs according to argType. Which field is
            // meaningful (argStr, argStr2 or argi) depends on the command. A negative result is
            // returned before any config or list is touched.
            res = UIGetArgs(args, argType, out newArgs);
            if (res < 0)
                return (res);

            // List commands work on m_definedDSCConfigs by name, while the FN_SET_* cases edit
            // only the working m_DSCConfig. A setting reaches the list only when
            // CMD_UI_SAVE_DSC_CONFIG is sent afterwards.
            switch (cmd)
            {
                case (int)DPhyAPICmds.CMD_UI_SAVE_DSC_CONFIG:
                    // Saving replaces by name. An existing entry with the same name is removed
                    // first, so saving "A" twice leaves one "A" entry holding the latest settings.
                    nCfg = m_definedDSCConfigs.FindIndex(x => x.name == newArgs.argStr);
                    if (nCfg >= 0)
                        m_definedDSCConfigs.RemoveAt(nCfg);

                    // The working config takes the saved name before it is stored, so it keeps
                    // that name after the save.
                    m_DSCConfig.name = newArgs.argStr;
                    // A new DSCConfig built from the working config is added, not the working
                    // object itself. m_sortDSCConfigs is passed by ref, so AddItemToSortedList can
                    // read it and change it.
                    Util.AddItemToSortedList<BelriTia.DSCConfig>(new BelriTia.DSCConfig(m_DSCConfig), m_definedDSCConfigs, "DSC Config list",  // warning needs new here!
                                                                        false, ref m_sortDSCConfigs);
                    break;

                    case (int)DPhyAPICmds.CMD_UI_POPULATE_DSC_CONFIG_FROM_LIST:
                        // Recalls a saved entry into the working config. An unknown name fails
                        // with FAILCODE and leaves m_DSCConfig as it was.
                        nCfg = m_definedDSCConfigs.FindIndex(x => x.name == newArgs.argStr);
                        if (nCfg == -1)
                            return (ERR.RErr(BaseResp.FAILCODE, "Error can't select non-existent DSC Config " + newArgs.argStr));
                        // m_DSCConfig becomes a newly constructed object, so the later FN_SET_*
                        // assignments write to that object rather than to the list element
                        // reference.
                        m_DSCConfig = new BelriTia.DSCConfig(m_definedDSCConfigs[nCfg]);
                    break;

                    case (int)DPhyAPICmds.CMD_UI_REMOVE_DSC_CONFIG_FROM_LIST:
                        // Removing a name that is not in the list is accepted quietly; the method
                        // still returns the non-negative UIGetArgs result.
                        nCfg = m_definedDSCConfigs.FindIndex(x => x.name == newArgs.argStr);
                        if (nCfg >= 0)
                            m_definedDSCConfigs.RemoveAt(nCfg);
                    break;

                    case (int)DPhyAPICmds.CMD_UI_REMOVE_ALL_DSC_CONFIG_FROM_LIST:
                    m_definedDSCConfigs.Clear();
                    break;


                    case (int)DPhyAPICmds.CMD_UI_SET_SORT_DSC_CONFIGS:
                    // A nonzero argi turns sorting on and re-sorts the existing list by name at
                    // once. Zero only clears the flag and leaves the current order as it is.
                    m_sortDSCConfigs =  (newArgs.argi != 0);
                    if (m_sortDSCConfigs)
                        m_definedDSCConfigs.Sort(delegate(BelriTia.DSCConfig x, BelriTia.DSCConfig y) { return Util.CompareByName(x, y); });
                    break;

                // DSC Config

                case (int)DPhyAPICmds.FN_SET_CONFIG_FILENAME:
                    // The plain field setters below store argStr or argi as given, with no range
                    // check in this method.
                    m_DSCConfig.configFn = newArgs.argStr;
                    break;

                case (int)DPhyAPICmds.FN_SET_SLICE_WIDTH:
                    m_DSCConfig.sliceWidth = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_SET_SLICE_HEIGHT:
                    m_DSCConfig.sliceHeight = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_SET_DSC_VERSION:
                    // Nonzero means version 1.2. Choosing 1.1 (argi 0) also clears native 4:2:2
                    // and 4:2:0, which keeps the rule enforced below that those modes need 1.2.
                    m_DSCConfig.dscVersion12 = (newArgs.argi != 0);
                    if (!m_DSCConfig.dscVersion12)
                    {
                        m_DSCConfig.native422 = false;
                        m_DSCConfig.native420 = false;
                    }
                    break;

                case (int)DPhyAPICmds.FN_SET_SIMPLE_422:
                    m_DSCConfig.simple422 = (newArgs.argi != 0);
                    break;

                case (int)DPhyAPICmds.FN_SET_NATIVE_422:
                    // Only enabling is blocked under 1.1; argi 0 is always accepted. To enable
                    // native 4:2:2, FN_SET_DSC_VERSION must set 1.2 first, otherwise this returns
                    // FAILCODE.
                    if (!m_DSCConfig.dscVersion12 && newArgs.argi != 0)
                        return (ERR.RErr(BaseResp.FAILCODE, "Error: DSC version 1.1 does not support Native 4:2:2 format "));
                    m_DSCConfig.native422 = (newArgs.argi != 0);
                    break;

                case (int)DPhyAPICmds.FN_SET_NATIVE_420:
                    // Same ordering rule as native 4:2:2: enabling native 4:2:0 fails unless
                    // dscVersion12 was already set true.
                    if (!m_DSCConfig.dscVersion12 && newArgs.argi != 0)
                        return (ERR.RErr(BaseResp.FAILCODE, "Error: DSC version 1.1 does not support Native 4:2:0 format "));
                    m_DSCConfig.native420 = (newArgs.argi != 0);
                    break;

                case (int)DPhyAPICmds.FN_SET_USE_REC709:
                    m_DSCConfig.useRec709 = (newArgs.argi != 0);
                    break;

                case (int)DPhyAPICmds.FN_SET_USE_YUV_INPUT:
                    m_DSCConfig.useYUVInput = (newArgs.argi != 0);
                    break;

                case (int)DPhyAPICmds.FN_SET_USE_BLOCK_PRED:
                    m_DSCConfig.useBlockPrediction = (newArgs.argi != 0);
                    break;

                case (int)DPhyAPICmds.FN_ONE_CHUNK_PER_PACKET:
                    m_DSCConfig.oneChunkPerPacket = (newArgs.argi != 0);
                    break;

                case (int)DPhyAPICmds.CMD_UI_COMPRESS_FILE:
                    // argStr and argStr2 are the two file names given to the compressor. Its
                    // result replaces res and becomes the return value.
                    res = DSCCompressFile(newArgs.argStr, newArgs.argStr2);
                    break;

                case (int)DPhyAPICmds.CMD_UI_DECOMPRESS_FILE:
                    // Mirrors the compress case, with argStr and argStr2 passed as the two file
                    // names to DSCUncompressFile.
                    res = DSCUncompressFile(newArgs.argStr, newArgs.argStr2);
                    break;

                default:
                    // An unknown command returns BAD_CMD; this method does not write
                    // ERR.m_errorMsg for it.
                    return ((int)ERR.errors.BAD_CMD);
            }

            // For the setter and list cases, res still holds the non-negative UIGetArgs result.
            // Only compress and decompress replace it.
            return (res);
        }

        //-----------------------------------------------------------------------------------------
        // set frame timing parameters
        public int UISetTiming(int cmd, byte[] args, int argType)
        {
            int res;
            int nTmg;

            // Lane count and bytes per pixel are read once, before the switch, and every
            // UpdateTiming call below reuses these snapshot values. GetCurrentBytesPerPix writes
            // bytesPerPix through the ref, starting from 0.0.
            int laneCnt = m_hwConfig.laneCnt;
            double bytesPerPix = 0.0;
            GetCurrentBytesPerPix(null, true, ref bytesPerPix);

            DPhyGenForm.ArgsAll newArgs;

            // Payload decoding happens before the switch, so a bad payload fails before any timing
            // or list state changes.
            res = UIGetArgs(args, argType, out newArgs);
            if (res < 0)
                return (res);

            switch (cmd)
            {
                // dsi-3 dcs-level bridge hw parameters
                case (int)DPhyAPICmds.FN_SET_PARTITION_LENGTH:
                    // Accepted lengths run from 1 to 64000 inclusive. For example, 0 or 64001 sets
                    // PARAMETER_OUT_OF_RANGE with the rejected value in the message and leaves
                    // m_wmPartLen unchanged.
                    if (newArgs.argi < 1 || newArgs.argi > 64000)
                    {
                        ERR.m_errorMsg = "Partition Length must be between 1 and 64000 bytes (" + newArgs.argi.ToString() + ")";
                        ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                        return (ERR.m_errorCode);
                    }
                    m_wmPartLen = newArgs.argi;
                    break;

                // the following parameters directly modify the DSI-3 Partition Interval register
                //  (interval is applied to a partition, not a packet)
                case (int)DPhyAPICmds.FN_SET_PARTITION_INTERVAL:
                    // A negative interval is clamped to 0.0 rather than rejected, so this command
                    // cannot fail on its value.
                    if (newArgs.argd < 0.0)
                        newArgs.argd = 0.0;
                    m_wmPartInterval = newArgs.argd;
                    break;

                case (int)DPhyAPICmds.FN_REVERSE_RGB_BIT_ORDER:
                    // Only 0 and 1 are accepted for the bit order.
                    if (newArgs.argi < 0 || newArgs.argi > 1)
                    {
                        ERR.m_errorMsg = "Unknown/unsupported DCS RGB bit order (" + newArgs.argi.ToString() + ")";
                        ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                        return (ERR.m_errorCode);
                    }
                    m_wmRGBBitOrder = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_SET_IMAGE_DECODE_FORMAT:
                    // The value must equal one of the eleven listed DCS formats (eight RGB, three
                    // YCbCr). Any other number fails before m_wmVideoFormat changes.
                    if ((newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB332)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB416)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB444)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB565)) &&

                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB666)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB888)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB101010)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_RGB121212)) &&

                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_YCbCr444)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_YCbCr422)) &&
                        (newArgs.argi != (int)(ImageDataType.DCS_FORMAT_YCbCr420)))
                    {
                        ERR.m_errorMsg = "Unknown/unsupported image decode format (" + newArgs.argi.ToString() + ")";
                        ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                        return (ERR.m_errorCode);
                    }
                    m_wmVideoFormat = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_SET_SUBLINK_IMAGE_MODE:
                    // CheckIntRange uses the two enum values as inclusive bounds, so every integer
                    // between them passes, not just the named modes.
                    res = CheckIntRange(newArgs.argi, (int)SubLinkImageMode.SUBLINK_IMAGE_ALTERNATING, 
                        (int)SubLinkImageMode.SUBLINK_IMAGE_HALVES, "SUBLINK_IMAGE_MODE");
                    if (res < 0) return (res);
                    m_frameTiming.subLinkImageMode = newArgs.argi;
                    break;

                // frame timing
                case (int)DPhyAPICmds.FN_SET_HSA_PIX:
                    // Each geometry setter stores its raw value, unchecked, then calls
                    // UpdateTiming with the snapshot DSI flag, bytes per pixel and lane count, so
                    // derived timing follows every edit.
                    m_frameTiming.HSyncPix = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_HBP_PIX:
                    m_frameTiming.HBackPorchPix = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_HFP_PIX:
                    m_frameTiming.HFrontPorchPix = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_HACTIVE_PIX:
                    m_frameTiming.HActivePix = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_VSA_LINES:
                    m_frameTiming.VSyncLines = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_VBP_LINES:
                    m_frameTiming.VBackPorchLines = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_VFP_LINES:
                    m_frameTiming.VFrontPorchLines = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_VACTIVE_LINES:
                    m_frameTiming.VActiveLines = newArgs.argi;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_LINE_TIME:
                    // Setting line time also sets baseParamInx to 0. This is the same field
                    // FN_SET_TIMING_MASTER writes, and the four rate setters use 0 to 3 in the
                    // order line time, pixel clock, frame rate, HS bit rate.
                    m_frameTiming.baseParamInx = 0;
                    m_frameTiming.lineTime = newArgs.argd;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_PIX_CLK:
                    // Pixel clock takes index 1 before UpdateTiming runs, so the recalculation
                    // sees the new index together with the new value.
                    m_frameTiming.baseParamInx = 1;
                    m_frameTiming.pixClk = newArgs.argd;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_FRAME_RATE:
                    // Frame rate takes index 2, set before the value and the recalculation, in the
                    // same pattern as the other rate setters.
                    m_frameTiming.baseParamInx = 2;
                    m_frameTiming.frameRate = newArgs.argd;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_SET_HS_BIT_RATE:
                    // HS bit rate takes index 3; this is the upper bound that FN_SET_TIMING_MASTER
                    // also accepts.
                    m_frameTiming.baseParamInx = 3;
                    m_frameTiming.HSBitRate = newArgs.argd;
                    m_frameTiming.UpdateTiming(m_isDSI, bytesPerPix, laneCnt);
                    break;

                case (int)DPhyAPICmds.FN_CONTINUOUS_REFRESH:
                    // The boolean mode flags below copy argb directly and do not call
                    // UpdateTiming.
                    m_frameTiming.continuous = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_USE_SYNC_PULSES:
                    m_frameTiming.useSyncPulses = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_BURST_MODE:
                    m_frameTiming.burstMode = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_USE_LSLE:
                    m_frameTiming.useLSLE = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_FRAME_INCR:
                    m_frameTiming.frameIncr = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_LINE_INCR:
                    m_frameTiming.lineIncr = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_INTERLACE:
                    m_frameTiming.topFieldFirst = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_TURN_CLK_ON_OFF_DURING_LP11:
                    m_frameTiming.turnClkOnOffDuringLP11 = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_BLANKING_PCKT_MODE:
                    // The three horizontal blanking modes share one inclusive range, from
                    // HORZ_BLANKING_OFF to HORZ_BLANKING_HSBURST_JITTER. Each is checked
                    // separately with its own name for the error text.
                    res = CheckIntRange(newArgs.argi, (int)HorzBlankingChoice.HORZ_BLANKING_OFF,
                        (int)HorzBlankingChoice.HORZ_BLANKING_HSBURST_JITTER, "HSYNC_BLANKING_MODE");
                    if (res < 0) return (res);
                    m_frameTiming.HSyncBlankMode = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_HBP_BLANKING_MODE:
                    res = CheckIntRange(newArgs.argi, (int)HorzBlankingChoice.HORZ_BLANKING_OFF, 
                        (int)HorzBlankingChoice.HORZ_BLANKING_HSBURST_JITTER, "HBPORCH_BLANKING_MODE");
                    if (res < 0) return (res);
                    m_frameTiming.HBPBlankMode = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_HFP_BLANKING_MODE:
                    res = CheckIntRange(newArgs.argi, (int)HorzBlankingChoice.HORZ_BLANKING_OFF,
                        (int)HorzBlankingChoice.HORZ_BLANKING_HSBURST_JITTER, "HFPORCH_BLANKING_MODE");
                    if (res < 0) return (res);
                    m_frameTiming.HFPBlankMode = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_VBLANK_MODE:
                    // Vertical blanking uses its own enum bounds, VERT_BLANKING_OFF to
                    // VERT_BLANKING_HSBURST_JITTER.
                    res = CheckIntRange(newArgs.argi, (int)VertBlankingChoice.VERT_BLANKING_OFF, 
                        (int)VertBlankingChoice.VERT_BLANKING_HSBURST_JITTER, "VERTICAL_BLANKING_MODE");
                    if (res < 0) return (res);
                    m_frameTiming.VBlankMode = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_DUAL_INTERFACE_OPERATION:
                    // Dual interface mode is limited to the span from DUAL_INTERFACE_MODE_NONE to
                    // DUAL_INTERFACE_MODE_SCREEN inclusive.
                    res = CheckIntRange(newArgs.argi, (int)DualInterfaceChoice.DUAL_INTERFACE_MODE_NONE,
                        (int)DualInterfaceChoice.DUAL_INTERFACE_MODE_SCREEN, "DUAL_INTERFACE_MODE");
                    if (res < 0) return (res);
                    m_frameTiming.dualInterfaceMode = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_SET_TIMING_MASTER:
                    // This writes baseParamInx directly with no UpdateTiming call, unlike the four
                    // rate setters, which pick the index and recalculate in one step.
                    res =  CheckIntRange(newArgs.argi, (int)MasterParam.LINE_TIMING_MASTER, (int)MasterParam.HS_BIT_RATE_MASTER, "TIMING_MASTER");
                    if (res < 0) return (res);
                    m_frameTiming.baseParamInx = newArgs.argi;
                    break;

                case (int)DPhyAPICmds.FN_SET_SKEW_CAL_UI:
                    // Skew and alternate calibration counts accept 0 to 1,000,000 inclusive.
                    res = CheckIntRange(newArgs.argi, 0, 1000000, "SKEW_CAL_UI");
                    if (res < 0) return (res);
                    m_frameTiming.skewCalUI = newArgs.argi;
                    break;
                case (int)DPhyAPICmds.FN_SET_ALT_CAL_UI:
                    res = CheckIntRange(newArgs.argi, 0, 1000000, "ALT_CAL_UI");
                    if (res < 0) return (res);
                    m_frameTiming.altCalUI = newArgs.argi;
                    break;
                case (int)DPhyAPICmds.FN_SET_EXT_TRIGGER_EVT:
                    // The trigger and calibration enable flags take argb as is.
                    m_frameTiming.frameStepOnExtEvt = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_SET_ENABLE_SKEW_CAL:
                    m_frameTiming.enableSkewCal = newArgs.argb;
                    break;
                case (int)DPhyAPICmds.FN_SET_ENABLE_ALT_CAL:
                    m_frameTiming.enableAltCal = newArgs.argb;
                    break;

                case (int)DPhyAPICmds.FN_SET_3D_PARMS:
                    // FN_SET_3D_PARMS is a second-level dispatch: argi (0 to 6) chooses the 3D
                    // field and argi2 carries its value. For example, argi 3 with argi2 =
                    // RIGHT_IMAGE_FIRST sets LROrder.
                    res = CheckIntRange(newArgs.argi, 0, 6, "3D_PARAMETER");
                    if (res < 0) return (res);
                    switch (newArgs.argi)
                    {
                        case 0:
                            // Any nonzero argi2 enables 3D.
                            m_frameTiming.enable3D = (newArgs.argi2 != 0);
                            break;

                        case 1:
                            res = CheckIntRange(newArgs.argi2, 0, 1, "3D_STREAM_MODE");
                            if (res < 0) return (res);
                            // argi2 0 or 1 is added to STREAM_MODE_MM_LINE_INTERLEAVE. So 0
                            // selects that mode and 1 selects the enum value one above it.
                            m_frameTiming.stream3DMode = (int)StreamMode.STREAM_MODE_MM_LINE_INTERLEAVE + newArgs.argi2;    // (multiple modes)
                            break;

                        case 2:
                            res = CheckIntRange(newArgs.argi2, (int)DisplayOrientation.HORIZONTAL_DISPLAY,
                                (int)DisplayOrientation.VERTICAL_DISPLAY, "3D_DISPLAY_ORIENTATION");
                            if (res < 0) return (res);
                            m_frameTiming.displayOrientation = newArgs.argi2;
                            break;

                        case 3:
                            res = CheckIntRange(newArgs.argi2, (int)LROrder.LEFT_IMAGE_FIRST, 
                                (int)LROrder.RIGHT_IMAGE_FIRST, "3D_LR_ORDER");
                            if (res < 0) return (res);
                            m_frameTiming.LROrder = newArgs.argi2;
                            break;

                        case 4:
                            // The 3D format range runs from FORMAT_3D_DSC to FORMAT_3D_DBL
                            // inclusive.
                            res = CheckIntRange(newArgs.argi2, (int)Format3D.FORMAT_3D_DSC,
                                (int)Format3D.FORMAT_3D_DBL, "3D_FORMAT");
                            if (res < 0) return (res);
                            m_frameTiming.format3D = newArgs.argi2;
                            break;

                        case 5:
                            m_frameTiming.VSync3D = (newArgs.argi2 != 0);
                            break;
                    
                        case 6:
                            // interFrameVAct is stored from argi2 with no range check.
                            m_frameTiming.interFrameVAct = newArgs.argi2;
                            break;
                        

                        default:
                             return ((int)ERR.errors.FAILURE);
                    }
                    break;

                case (int)DPhyAPICmds.CMD_UI_SAVE_FRAME_TIMING:
                    // Frame timings are saved the same way as DSC configs: remove the same name,
                    // rename the working timing, then insert a new FrameTiming built from it.
                    nTmg = m_definedFrameTimings.FindIndex(x => x.name == newArgs.argStr);
                    if (nTmg >= 0)
                        m_definedFrameTimings.RemoveAt(nTmg);

                    m_frameTiming.name = newArgs.argStr;

                    // The sort flag is passed by ref so the list helper can honour it or change
                    // it.
                    Util.AddItemToSortedList<FrameTiming>(new FrameTiming(m_frameTiming), m_definedFrameTimings, "Frame Timing list",
                                                                        false, ref m_sortFrameTimings);
                    break;

                case (int)DPhyAPICmds.CMD_UI_POPULATE_TIMING_FROM_LIST:
                    // An unknown name fails with FAILCODE, and m_frameTiming is left unchanged.
                    nTmg = m_definedFrameTimings.FindIndex(x => x.name == newArgs.argStr);
                    if (nTmg == -1)
                        return (ERR.RErr(BaseResp.FAILCODE, "Error can't select non-existent frame timing " + newArgs.argStr));
                    // The working timing is replaced by a new object, not by the list element
                    // reference. It does not call UpdateTiming.
                    m_frameTiming = new FrameTiming(m_definedFrameTimings[nTmg]);
                    break;

                case (int)DPhyAPICmds.CMD_UI_REMOVE_FRAME_TIMING_FROM_LIST:
                    // Removing an absent name is not an error.
                    nTmg = m_definedFrameTimings.FindIndex(x => x.name == newArgs.argStr);
                    if (nTmg >= 0)
                        m_definedFrameTimings.RemoveAt(nTmg);
                    break;

                case (int)DPhyAPICmds.CMD_UI_REMOVE_ALL_FRAME_TIMING_FROM_LIST:
                    m_definedFrameTimings.Clear();
                    break;

                case (int)DPhyAPICmds.CMD_UI_SET_SORT_FRAME_TIMINGS:
                    // Nonzero turns sorting on and sorts at once; zero leaves the existing order.
                    m_sortFrameTimings = (newArgs.argi != 0);
                    if (m_sortFrameTimings)
                        m_definedFrameTimings.Sort(delegate(FrameTiming x, FrameTiming y) { return Util.CompareByName(x, y); });
                    break;

                default:
                    return ((int)ERR.errors.BAD_CMD);
            }

            // Unlike UISetDSCConfig, success here always returns 0 rather than the UIGetArgs
            // result.
            return(0);
        }

        //--------------------------------------------------------------------
        // check int range and return -108 if out of range
        public int CheckIntRange(int argi, int min, int max, String argName)
        {
            // Both bounds are inclusive. For example, CheckIntRange(7, 0, 6, "3D_PARAMETER") fails
            // with the message "3D_PARAMETER must be between 0 and 6 (7)", while 0 and 6 pass.
            if (argi < min || argi > max)
            {
                ERR.m_errorMsg = argName +" must be between " + min.ToString() + " and " + max.ToString() + " (" + argi.ToString() + ")";
                ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                return (ERR.m_errorCode);
            }
            return (0);
        }

        //--------------------------------------------------------------------
        public int SetComboControl(Control ctl, int val)
        {
            // The checks run in order: null, then disabled, then range. A disabled control
            // therefore reports DISABLED even when val is also out of range.
            if (ctl == null)
            {
                ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                ERR.m_errorMsg = "Error: invalid control ID";
                return (ERR.m_errorCode);
            }
            if (!ctl.Enabled)
            {
                ERR.m_errorCode = (int)ERR.errors.DISABLED;
                ERR.m_errorMsg = "Error: control is disabled";
                return (ERR.m_errorCode);
            }

            // The cast assumes ctl is a ComboBox; any other control type throws here, before the
            // try block below.
            ComboBox jctl = (ComboBox)ctl;

            // Valid indexes run from 0 to Items.Count-1; with 3 items, 0 to 2 pass. An empty combo
            // box rejects every value, and its message shows the range 0 through -1.
            if (val < 0 || val >= jctl.Items.Count)
            {
                ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                ERR.m_errorMsg = String.Format("Error: control setting {0} is out of the valid range {1} through {2}",
                    val, 0, jctl.Items.Count-1);
                return (ERR.m_errorCode);
            }

            try
            {
                // Setting SelectedIndex raises the SelectedIndexChanged handlers, so an exception
                // from them is caught below and reported as out of range.
                jctl.SelectedIndex = val;
            }
            catch
            {
                ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                ERR.m_errorMsg = String.Format("Error: can't set control with value ({0})", val);
                return (ERR.m_errorCode);
            }

            return (0);
        }

        //--------------------------------------------------------------------
        public int SetNumericControl(Control ctl, float val)
        {
            // With a scale of 1.0, val reaches the control unchanged.
            return (SetNumericControl(ctl, val, 1.0f));
        }

        /// <summary>
        /// The scale converts the caller's value into the control's units before the range check
        /// and the assignment. The error text divides the limits back by the same scale.
        /// </summary>
        public int SetNumericControl(Control ctl, float val, float scale)
        {
            if (ctl == null)
            {
                ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                ERR.m_errorMsg = "Error: invalid control ID";
                return (ERR.m_errorCode);
            }
           
            // val*scale is converted to decimal before the enabled check. For example, 0.0025 with
            // scale 1.0e6 gives 2500. A NaN or out-of-range float makes the decimal cast throw
            // here, outside the try below.
            decimal temp = (decimal)(val * scale);

            if (!ctl.Enabled)
            {
                ERR.m_errorCode = (int)ERR.errors.DISABLED;
                ERR.m_errorMsg = "Error: control is disabled";
                return (ERR.m_errorCode);
            }

            NumericUpDown jctl = (NumericUpDown)ctl;

            // For example, if Maximum is 1000 and scale is 1.0e6, a rejected call reports the
            // upper limit as 0.001, in the same units as val.
            if (temp < jctl.Minimum || temp > jctl.Maximum)
            {
                ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                ERR.m_errorMsg = String.Format("Error: control setting ({0}) is out of the valid range {1} through {2}",
                    val,((float)jctl.Minimum/scale), ((float)jctl.Maximum/scale));
                return (ERR.m_errorCode);
            }

            try
            {
                ((NumericUpDown)ctl).Value = temp;
            }
            catch
            {
                ERR.m_errorCode = (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
                ERR.m_errorMsg = String.Format("Error: can't set control with value ({0})", temp);
                return (ERR.m_errorCode);
            }
            return (0);
        }


        //-----------------------------------------------------------------------
        // control values (wMData/LPFreq registers), option, checkbox, or selection
        //  control settings. cfg.
        public int UISetConfig(int cmd, byte[] args, int argType)
        {
            // These defaults remain in effect when argType is none of 0 to 3, since then no
            // payload is parsed.
            int res = 0;
            int val = 0;
            double temp = 0.0;
            float fval = 0.0f;
            bool bval = false;

            // dynamic options

            Control ctl = null;

            // Resetting ERR and clearing the status first means the later reads of
            // ERR.m_errorCode, and the reply built from ERR and status, describe only this call.
            ERR.Reset();
            G.mainFrm.Status("");

            // argType chooses the payload shape. 0 is an int index plus a float value, 1 is a
            // float, 2 is a bool with an int fallback, and 3 is an int.
            if (argType == 0)
            {
                // A wrong argument count maps to CONTROL_SET_INVALID; any other parse failure maps
                // to CONTROL_SET.
                res = MyMarshal.ParseArgs<int, float>(args, ref val, ref fval);
                if (res == (int)ERR.errors.WRONG_ARG_CNT)
                    return ((int)ERR.errors.CONTROL_SET_INVALID);
                if (res < 0)
                    return ((int)ERR.errors.CONTROL_SET);
                // For argType 0, val is a lane or control index and must be 0 to 4.
                if (val < 0 || val > 4)                    // lane combo box or number up down index
                    return ((int)ERR.errors.PARAMETER_OUT_OF_RANGE);
            }
            else if (argType == 1)
            {
                res = MyMarshal.ParseArgs<float>(args, ref fval);
                if (res == (int)ERR.errors.WRONG_ARG_CNT)
                    return ((int)ERR.errors.CONTROL_SET_INVALID);
                if (res < 0)
                    return ((int)ERR.errors.CONTROL_SET);
            }
            else if (argType == 2)
            {
                // If the payload is not a single bool, it is parsed again as one int and any
                // nonzero value counts as true. For example, an int 2 gives bval true.
                res = MyMarshal.ParseArgs<bool>(args, ref bval);
                if (res == (int)ERR.errors.WRONG_ARG_CNT)
                {
                    res = MyMarshal.ParseArgs<int>(args, ref val);
                    if (res == (int)ERR.errors.WRONG_ARG_CNT)
                        return ((int)ERR.errors.CONTROL_SET_INVALID);
                    bval = val != 0;
                }
                // After the fallback, res is the result of the int parse, so a parse error from
                // either form returns CONTROL_SET.
                if (res < 0)
                    return ((int)ERR.errors.CONTROL_SET);
            }
            else if (argType == 3)
            {
                res = MyMarshal.ParseArgs<int>(args, ref val);
                if (res == (int)ERR.errors.WRONG_ARG_CNT)
                    return ((int)ERR.errors.CONTROL_SET_INVALID);
                if (res < 0)
                    return ((int)ERR.errors.CONTROL_SET);
            }

            // Without the RPC config dialog, only commands listed in m_noStartEditCmds go on. The
            // cases that read m_RPCConfigDlg depend on this check.
            if (m_RPCConfigDlg == null && !m_noStartEditCmds.Contains(cmd))
                return ((int)ERR.errors.CTL_NOT_ENABLED);

            // The float goes through decimal on its way to double, which keeps about seven
            // significant digits. For example, 0.1f becomes 0.1, not 0.100000001490116. This
            // conversion is outside the try below.
            temp = (Double)((decimal)fval);

        //----------------------------- cfg.4   this is where the updates take place

            try
            {
                switch (cmd)
                {
                    case (int)DPhyAPICmds.FN_TRIGGER_PROBE:
                        // Probe trigger numbers 1 to 4 are accepted; the call's result is checked
                        // after the switch.
                        if (val < 1 || val > 4)
                            return ERR.RErr(BaseResp.FAILCODE, "The probe trigger command must be between 1 and 4");
                        res = m_inst.SendTrigCmd(val);
                        break;

                    case (int)DPhyAPICmds.FN_SET_ACTIVE_LINK_CNT:
                        // SetActiveLinks returns the code; a negative value is returned after the
                        // switch.
                        res = SetActiveLinks(val);
                        break;

                    case (int)DPhyAPICmds.FN_SET_DATA_TYPE_IN_COMBO:   // this is the setting
                        // Only 1 and 2 are accepted, and they map to combo indexes 0 and 1.
                        if (val != 1 && val != 2)
                            return ((int)ERR.errors.PARAMETER_OUT_OF_RANGE);
                        if (val == 1)
                            DTModeCB.SelectedIndex = 0;
                        else
                            DTModeCB.SelectedIndex = 1;
                        break;

                    case (int)DPhyAPICmds.FN_SET_LANE_CNT_IN_COMBO:
                        // Lane counts are 1-based. For example, val 4 with four items selects
                        // index 3, while 0 or 5 fails with the valid range in the message.
                        int nMaxLanes = LaneCntCB.Items.Count;
                        if (val < 1 || val > nMaxLanes)
                            return (ERR.RErr(BaseResp.FAILCODE, String.Format("Error: lane cnt ({0}) is out of the valid range 1 through {1}", val, nMaxLanes)));
                        LaneCntCB.SelectedIndex = val - 1;
                        break;

                    case (int)DPhyAPICmds.FN_SET_SUBLINK_COUNT_IN_COMBO:
                        // The combo box is matched by the value of each item, not by position.
                        // Each item is unboxed as an int, and the first equal one is selected and
                        // returns 0 straight away, skipping the check after the switch.
                        for (int i = 0; i < SubLinkCntComboBox.Items.Count; ++i)
                        {
                            if (val == (int)SubLinkCntComboBox.Items[i])
                            {
                                SubLinkCntComboBox.SelectedIndex = i;
                                return 0;
                            }
                        }
                        // No item matched, so this sublink count is not offered by the current
                        // list.
                        return ERR.RErr(BaseResp.FAILCODE, String.Format("Error: sublink count({0}) is invalid for current lane count.", val));

                    case (int)DPhyAPICmds.FN_SET_LP_PGCLK_FREQ:
                        // SetLPFreq's outcome is read from ERR.m_errorCode, which was reset at the
                        // start of the call, so only an error raised here turns res negative.
                        SetLPFreq(temp, false);
                        res = ERR.m_errorCode;
                        break;

                    case (int)DPhyAPICmds.FN_SET_HS_BIT_RATE_RPC:
                        // The HS bit rate path reports through ERR.m_errorCode in the same way.
                        SetHSBitRate(temp, false, true);
                        res = ERR.m_errorCode;
                        break;

                    case (int)DPhyAPICmds.FN_LINK_TO_SLAVE_CHANNEL:
                        // Each checkbox case looks its control up by name, returns DISABLED
                        // without a message if it is disabled, and then sets Checked. Setting
                        // Checked can run the CheckedChanged handlers inside the try.
                        ctl = m_RPCConfigDlg.GetControl("LinkToSlaveCB");
                        if (!ctl.Enabled)
                            return ((int)ERR.errors.DISABLED);
                        ((CheckBox)ctl).Checked = bval;
                        break;

                    case (int)DPhyAPICmds.FN_FORCE_TEST_PATTERN_FOR_SLAVE:
                        ctl = m_RPCConfigDlg.GetControl("ForceTestPatternCheckBox");
                        if (!ctl.Enabled)
                            return ((int)ERR.errors.DISABLED);
                        ((CheckBox)ctl).Checked = bval;
                        break;

                    case (int)DPhyAPICmds.FN_AUTO_CALC_HS_PARMS:
                        ctl = m_RPCConfigDlg.GetControl("AllHSCommonCheckBox");
                        if (!ctl.Enabled)
                            return ((int)ERR.errors.DISABLED);
                        ((CheckBox)ctl).Checked = bval;
                        break;

                    case (int)DPhyAPICmds.FN_AUTO_CALC_DLY:
                        ctl = m_RPCConfigDlg.GetControl("AutoSetClockDlyCB");
                        if (!ctl.Enabled)
                            return ((int)ERR.errors.DISABLED);
                        ((CheckBox)ctl).Checked = bval;
                        break;

                    //--------------------------------- lane parms (index: lane_num, val: val)
           
                    case (int)DPhyAPICmds.FN_SET_HS_VOLT_LOW_RPC:
                        // For these per-lane cases, val selects the lane control (0 to 4 when
                        // argType is 0) and fval is the value written through SetNumericControl.
                        ctl = m_RPCConfigDlg.GetHSLowVoltageUpDown(val);
                        res = SetNumericControl(ctl, fval);
                        break;

                    case (int)DPhyAPICmds.FN_SET_HS_VOLT_HIGH_RPC:
                        ctl = m_RPCConfigDlg.GetHSHighVoltageUpDown(val);
                        res = SetNumericControl(ctl, fval);
                        break;

                    case (int)DPhyAPICmds.FN_SET_FORCE_LP_TLPX:
                        ctl = m_RPCConfigDlg.GetDelayUpDown(val);
                        // A scale of 1.0e12 means, for example, that fval 5.0e-8 becomes 50000 in
                        // the delay control.
                        res = SetNumericControl(ctl, fval, 1.0e12f);
                        break;

                    //--------------------------------- lane parms (no index, val: val)
                    case (int)DPhyAPICmds.FN_SET_LP_DRIVE_LOW_RPC:
                        // The controls below have no index and are found by name, so val is not
                        // used in these cases.
                        ctl = m_RPCConfigDlg.GetControl("LPLowUpDown");
                        res = SetNumericControl(ctl, fval);
                        break;

                    case (int)DPhyAPICmds.FN_SET_LP_DRIVE_HIGH_RPC:
                        ctl = m_RPCConfigDlg.GetControl("LPHighUpDown");
                        res = SetNumericControl(ctl, fval);
                        break;

                    case (int)DPhyAPICmds.FN_SET_MIN_LP0_CONTENTION_TIME:
                        ctl = m_RPCConfigDlg.GetControl("LP0ContUpDown");
                        res = SetNumericControl(ctl, fval);
                        break;

                    case (int)DPhyAPICmds.FN_SET_MAX_LP1_RECEIVER_IGNORE_TIME:
                        ctl = m_RPCConfigDlg.GetControl("LP1ContUpDown");
                        res = SetNumericControl(ctl, fval);
                        break;

                    case (int)DPhyAPICmds.FN_SET_BTA_MS_WAIT_TIMEOUT:
                        ctl = m_RPCConfigDlg.GetControl("BTAWaitTimeUpDown");
                        // A scale of 1.0e6 means, for example, that fval 0.002 becomes 2000 in the
                        // up-down control.
                        res = SetNumericControl(ctl, fval, 1.0e6f);
                        break;

                    case (int)DPhyAPICmds.FN_SET_EXT_TRIGGER_US_PULSE_WIDTH:
                        ctl = m_RPCConfigDlg.GetControl("TrigPulseWidthUpDown");
                        res = SetNumericControl(ctl, fval, 1.0e6f);
                        break;
                }
            }
            catch
            {
                // Any exception inside the switch is returned as PARAMETER_OUT_OF_RANGE. This
                // covers a failed control cast, an unboxing mismatch in the sublink list, or a
                // control event handler that throws.
                return (int)ERR.errors.PARAMETER_OUT_OF_RANGE;
            }

            // res carries the result from whichever case ran. Cases that write controls directly
            // leave it at the value from argument parsing.
            if (res < 0)
                return (res);

        //---------------------------------------------------

            return (0);
        }

        /// <summary>
        /// Each known GeneralOption id maps to one form flag. OPT_DISABLE_EVENT_TIMEOUT goes
        /// through SetDisableEventTimeout, and OPT_ONE_CHUNK_PER_PACKET writes the working DSC
        /// config field. An unknown id returns PARAMETER_OUT_OF_RANGE without an error message.
        /// </summary>
        public int SetOption(int opt, bool val)
        {
            if (opt == (int)GeneralOption.OPT_LOOP)
                m_loop = val;
            else if (opt == (int)GeneralOption.OPT_HOLD_TRAIL_TEST_MODE)
                m_enableHoldTrailTestMode = val;
            else if (opt == (int)GeneralOption.OPT_BTA_ON_ALL_ACTIVE_LANES)
                m_sendBTAOnAllActiveLanes = val; 
            else if (opt == (int)GeneralOption.OPT_EXT_EVT_SET_PRU)
                m_runPGOnExtEvt = val;
            else if (opt == (int)GeneralOption.OPT_DISABLE_EVENT_TIMEOUT)
                SetDisableEventTimeout(val);
            else if (opt == (int)GeneralOption.OPT_INSERT_OK)
                m_insertOK = val;
            else if (opt == (int)GeneralOption.OPT_ENABLE_VIDEO_MODE_IN_MACRO)
                m_enableVideoModeInMacro = val;
            else if (opt == (int)GeneralOption.OPT_SET_SINGLE_PKT_PER_HS_BURST)
                m_singlePktPerHSBurst = val;
            else if (opt == (int)GeneralOption.OPT_ENABLE_IMAGE_SCALING)
                m_allowImageRescaling = val;
            else if (opt == (int)GeneralOption.OPT_CLK_ON_B4_CMD)
                m_clkOnBeforeCmd = val;
            else if (opt == (int)GeneralOption.OPT_CLK_OFF_AFTER_HS)
                m_clkOffAfterHSBurst = val;
            else if (opt == (int)GeneralOption.OPT_ENABLE_EOTP)
                m_enableEoTp = val;
            else if (opt == (int)GeneralOption.OPT_ENABLE_DSI_SCRAMBLING)
                m_enableDSIScrambling = val;
            else if (opt == (int)GeneralOption.OPT_ENABLE_CSI_SCRAMBLING)
                m_enableCSIScrambling = val;

            else if (opt == (int)GeneralOption.OPT_AUTO_SEND_PPS)
                m_autoSendPPS = val;

            else if (opt == (int)GeneralOption.OPT_COMP_EXCEPTION_USE_PRED1)
                m_compressExceptionUsePred1 = val;
            else if (opt == (int)GeneralOption.OPT_RAW_IS_BAYER)
                m_rawIsBayer = val;

            else if (opt == (int)GeneralOption.OPT_WM_PART_ENABLE)
                m_wmPartEnable = val;

            else if (opt == (int)GeneralOption.OPT_WM_QUANT)
                m_wmQuantToLineLenMultiple = val;

            else if (opt == OPT_ONE_CHUNK_PER_PACKET)
                m_DSCConfig.oneChunkPerPacket = val;

            else
                return ((int)ERR.errors.PARAMETER_OUT_OF_RANGE);

            // Reached only when one of the branches above matched.
            return (0);
        }

        /// <summary>
        /// Reads the same flags that SetOption writes, but OPT_DISABLE_EVENT_TIMEOUT is read
        /// straight from m_disableEventTimeout.
        /// </summary>
        public bool GetOption(int opt)
        {
            if (opt == (int)GeneralOption.OPT_LOOP)
                return (m_loop);
            else if (opt == (int)GeneralOption.OPT_HOLD_TRAIL_TEST_MODE)      
                return (m_enableHoldTrailTestMode);
            else if (opt == (int)GeneralOption.OPT_BTA_ON_ALL_ACTIVE_LANES)
                return (m_sendBTAOnAllActiveLanes);
            else if (opt == (int)GeneralOption.OPT_EXT_EVT_SET_PRU)
                return (m_runPGOnExtEvt);
            else if (opt == (int)GeneralOption.OPT_DISABLE_EVENT_TIMEOUT)
                return (m_disableEventTimeout);
            else if (opt == (int)GeneralOption.OPT_INSERT_OK)
                return (m_insertOK);
            else if (opt == (int)GeneralOption.OPT_ENABLE_VIDEO_MODE_IN_MACRO)
                return (m_enableVideoModeInMacro);
            else if (opt == (int)GeneralOption.OPT_SET_SINGLE_PKT_PER_HS_BURST)
                return (m_singlePktPerHSBurst);
            else if (opt == (int)GeneralOption.OPT_ENABLE_IMAGE_SCALING)
                return (m_allowImageRescaling);
            else if (opt == (int)GeneralOption.OPT_CLK_ON_B4_CMD)
                return (m_clkOnBeforeCmd);
            else if (opt == (int)GeneralOption.OPT_CLK_OFF_AFTER_HS)
                return (m_clkOffAfterHSBurst);
            else if (opt == (int)GeneralOption.OPT_AUTO_SEND_PPS)
                return (m_autoSendPPS);
            else if (opt == (int)GeneralOption.OPT_ENABLE_DSI_SCRAMBLING)
                return (m_enableDSIScrambling);
            else if (opt == (int)GeneralOption.OPT_ENABLE_CSI_SCRAMBLING)
                return (m_enableCSIScrambling);
            else if (opt == (int)GeneralOption.OPT_ENABLE_EOTP)
                return (m_enableEoTp);
            else if (opt == (int)GeneralOption.OPT_COMP_EXCEPTION_USE_PRED1)
                return (m_compressExceptionUsePred1);
            else if (opt == (int)GeneralOption.OPT_RAW_IS_BAYER)
                return (m_rawIsBayer);
            else if (opt == (int)GeneralOption.OPT_WM_PART_ENABLE)
                return (m_wmPartEnable);

            else if (opt == (int)GeneralOption.OPT_WM_QUANT)
                return (m_wmQuantToLineLenMultiple);

            else if (opt == OPT_ONE_CHUNK_PER_PACKET)
                return (m_DSCConfig.oneChunkPerPacket);

            // An unknown option id gives false, the same as a known option that is off.
            return (false);
        }

        //-----------------------------------------------
        // For DSI spec conformance testing - the non MIPI commands i.e. control commands
        //  are removed from the macro definition unless special allowed commands.
        // Macro should only contain DCS, color space conversion and scaling ... commands
        public bool IsAllowedNonMipiCmdInMacro(int cmdCode)
        {
            // similar to Command Mode Switch (FN_VIDEO_MODE_PARAMETERS) - disallowing
            //  testModeEntryKeyLane0-3
            int[] allowedCmds = {
                            (int)DPhyAPICmds.CMD_UI_UPDATE_3D, 
                            (int)DPhyAPICmds.CMD_UI_GET_FRAME_INFO, 
                            (int)DPhyAPICmds.FN_SET_VIDEO_MODE_PARAMETERS,
                            (int)DPhyAPICmds.CMD_GET_WRITE_PERIOD_RANGE, 
                            (int)DPhyAPICmds.FN_SET_PARTITION_LENGTH,
                            (int)DPhyAPICmds.FN_SET_PARTITION_INTERVAL, 
                            (int)DPhyAPICmds.FN_SET_IMAGE_DECODE_FORMAT,
                            (int)DPhyAPICmds.FN_REVERSE_RGB_BIT_ORDER,
                            (int)DPhyAPICmds.FN_SET_IMAGE_DECOMPRESSION_CONFIG,
                            (int)DPhyAPICmds.FN_SET_IMAGE_SCALING_CONFIG,
                            (int)DPhyAPICmds.FN_SET_DIRECTION_3D,
                            (int)DPhyAPICmds.FN_SET_FRAME_UPDATE_3D,

                            // frame timing
                            (int)DPhyAPICmds.FN_SET_HSA_PIX,
                            (int)DPhyAPICmds.FN_SET_HBP_PIX, 
                            (int)DPhyAPICmds.FN_SET_HFP_PIX, 
                            (int)DPhyAPICmds.FN_SET_HACTIVE_PIX, 
                            (int)DPhyAPICmds.FN_SET_VSA_LINES, 
                            (int)DPhyAPICmds.FN_SET_VBP_LINES, 
                            (int)DPhyAPICmds.FN_SET_VFP_LINES, 
                            (int)DPhyAPICmds.FN_SET_VACTIVE_LINES, 
                            (int)DPhyAPICmds.FN_CONTINUOUS_REFRESH, 
                            (int)DPhyAPICmds.FN_USE_SYNC_PULSES, 
                            (int)DPhyAPICmds.FN_BURST_MODE, 
                            (int)DPhyAPICmds.FN_USE_LSLE, 
                            (int)DPhyAPICmds.FN_FRAME_INCR, 
                            (int)DPhyAPICmds.FN_LINE_INCR, 
                            (int)DPhyAPICmds.FN_BLANKING_PCKT_MODE, 
                            (int)DPhyAPICmds.FN_HBP_BLANKING_MODE, 
                            (int)DPhyAPICmds.FN_HFP_BLANKING_MODE, 
                            (int)DPhyAPICmds.FN_VBLANK_MODE,  
                            (int)DPhyAPICmds.FN_INTERLACE, 
                            (int)DPhyAPICmds.FN_TURN_CLK_ON_OFF_DURING_LP11,
                            (int)DPhyAPICmds.FN_SET_3D_PARMS, 
                            (int)DPhyAPICmds.CMD_UI_POPULATE_DSC_CONFIG_FROM_LIST,

                            (int)DPhyAPICmds.FN_SET_SLICE_WIDTH, (int)DPhyAPICmds.FN_SET_SLICE_HEIGHT, 
                            (int)DPhyAPICmds.FN_SET_USE_BLOCK_PRED, (int)DPhyAPICmds.FN_ONE_CHUNK_PER_PACKET, 
                                (int)DPhyAPICmds.FN_SET_DSC_VERSION, (int)DPhyAPICmds.FN_SET_SIMPLE_422,
                            (int)DPhyAPICmds.FN_SET_NATIVE_422, (int)DPhyAPICmds.FN_SET_NATIVE_420,
                            (int)DPhyAPICmds.FN_SET_USE_REC709, (int)DPhyAPICmds.FN_SET_USE_YUV_INPUT,
                            (int)DPhyAPICmds.FN_SET_ENABLE_SKEW_CAL, (int)DPhyAPICmds.FN_SET_ENABLE_ALT_CAL,
                            (int)DPhyAPICmds.FN_SET_SKEW_CAL_UI, (int)DPhyAPICmds.FN_SET_ALT_CAL_UI,
                            (int)DPhyAPICmds.FN_SET_CONFIG_FILENAME
                           };

            // The list is rebuilt on every call and searched linearly with LINQ Contains. Only
            // commands in this list may be recorded while an RPC macro is being defined.
            return (allowedCmds.Contains(cmdCode));
        }

// this is the dispacher for network RPC commands, both transmit/receive and UI.
// the implementation for this class handles all command processing, including
//  scripting, so it must support quite a few API functions. This does not result
//  in much duplication since the UI functions are usually the implementations, with
//  this routine acting as the caller.
        public int ProcessRPCCmd(int cmdCode, byte[] args, ref byte[] resp)
        {
            // res stays 0 unless a branch below assigns it, and it is returned as the call's code.
            int res = 0;
            string buf = "";

            // designate or query intended target of command
            if (cmdCode == (int)DPhyAPICmds.FN_SET_RPC_TARGET)
            {
                // Target selection is handled first, so it is never forwarded to the slave or
                // recorded into a macro. Only 0 and 1 are accepted.
                int val = 0;
                res = MyMarshal.ParseArgs<int>(args, ref val);
                if (res < 0)
                    return (EncodeErrResponse((int)ERR.errors.CONTROL_SET_INVALID, "", ref resp));
                if (val < 0 || val > 1)
                    return (EncodeErrResponse((int)ERR.errors.PARAMETER_OUT_OF_RANGE, "", ref resp));
                m_RPCTarget = val;
                // The reply carries the current ERR message and an empty status string.
                resp = EncodeResponse(null, null, "");
                // This returns the non-negative parse result.
                return(res);                                    // always returns ok even if no server attached.
            }

            //additional fixups for master
            if (!IsSlave() && !m_hwConfig.MasterOnly())
            {
                // On a master that has a slave, 3D update and frame info go to the slave first. A
                // slave failure, or a slave-only configuration, ends the call. Otherwise
                // processing continues locally, and the local reply replaces the slave's in resp.
                if (cmdCode == (int)DPhyAPICmds.CMD_UI_UPDATE_3D ||
                    cmdCode == (int)DPhyAPICmds.CMD_UI_GET_FRAME_INFO)
                {
                    res = SendSlaveRPCCmd(cmdCode, args, ref resp);
                    if (res < 0 || m_hwConfig.SlaveOnly())
                        return res;
                }
            }

            // change this to do the right thing as needed (master or slave).
            if (m_RPCTarget == (int)RPCTarget.SLAVE)
                return (SendSlaveRPCCmd(cmdCode, args, ref resp));


            // This check runs after slave forwarding, so slave-targeted commands still pass while
            // the GUI is defining a macro.
            if (m_macro)                                    // nothing should modify the state with RPC commands
            {
                // The reply here carries this message instead of the ERR text.
                buf = "Error: RPC commands cannot be processed when GUI is defining macro.";
                return (EncodeErrResponse((int)ERR.errors.FAILURE, buf, ref resp));
            }


            // processed only by this class the same local act as the GUI
            if (cmdCode == (int)DPhyAPICmds.FN_SEND_CMD)         // handle same as GUI command for now
                return (ProcessRPCSendCmd(args, ref resp, false, false));
            else if (cmdCode == (int)DPhyAPICmds.FN_SEND_AND_REPLY_CMD)
                return (ProcessRPCSendCmd(args, ref resp, false, true));
            else if (cmdCode == (int)DPhyAPICmds.FN_SEND_PKT)
                return (ProcessRPCSendCmd(args, ref resp, true, false));
            else if (cmdCode == (int)DPhyAPICmds.FN_SEND_AND_REPLY_PKT)
                return (ProcessRPCSendCmd(args, ref resp, true, true));

            else
            {
                // handling macro definition.
                int [] extraNonMipiCmds =
                {
                    (int)DPhyAPICmds.CMD_START_MACRO,  (int)DPhyAPICmds.CMD_UI_SAVE_MACRO,
                    (int)DPhyAPICmds.CMD_UI_STOP_DEFINE_MACRO, (int)DPhyAPICmds.CMD_UI_RESTART_DEFINE_MACRO
                };

                // While an RPC macro is being defined, every command except the four macro-control
                // codes is recorded instead of run. The send commands return above and never reach
                // this point. A command outside the allowed list ends macro definition and fails.
                if (m_definingRPCMacro && !extraNonMipiCmds.Contains(cmdCode)) 
                {
                    if (!IsAllowedNonMipiCmdInMacro(cmdCode))
                    {
                        // Clearing m_definingRPCMacro ends recording. Commands after this point
                        // run normally instead of being recorded.
                        m_definingRPCMacro = false;
                        return (EncodeErrResponse((int)ERR.errors.FAILURE,
                            "Current non-mipi command is not allowed in macro", ref resp));
                    }

                    // The recorded entry keeps the command's script name, the fixed code 0xFE, the
                    // RPC code ORed with TOKEN_TYPE_DPHY_PARAMETER_TYPE in nonPktCmd, and the raw
                    // args as payload with argCnt 0.
                    Cmd newCmd = new Cmd();
                    newCmd.cmdDef = new CmdDef();

                    GetRPCScriptString(cmdCode, TOKEN_TYPE_RPC_CMD, ref newCmd.name);
                    newCmd.cmdDef.cmdCode = 0xFE;
                    newCmd.cmdDef.nonPktCmd = TOKEN_TYPE_DPHY_PARAMETER_TYPE | cmdCode;
                    newCmd.cmdDef.argCnt = 0;
                    newCmd.payload = args;

                    // The macro add result is returned as is; no reply bytes are written to resp
                    // on this path.
                    return (RPCMacroAddCmd(newCmd));
                }

                // The previous m_RPCInProgress and auto-response values are saved and restored in
                // the finally block. That keeps nested calls consistent and restores both even
                // when Invoke throws.
                bool inProg = m_RPCInProgress;
                m_RPCInProgress = true;
                
                bool oldRespEnable;
                oldRespEnable = MsgBox.m_autoResponseEnable;
                // Forcing auto-response on while the command runs covers any message box the UI
                // path shows.
                MsgBox.m_autoResponseEnable = true;
                try
                {
                    object[] parms = new object[3] ;
                    parms[0] = cmdCode; parms[1] = args;
                    // Control.Invoke runs UIProcessRPCCmd on the form's UI thread and blocks until
                    // it returns. parms[2] is read afterwards as the response object.
                    res = (int)Invoke(new UICmdDelegate(UIProcessRPCCmd), parms);
                    // Null message arguments make EncodeResponse append the current ERR message
                    // and the form status after the response object.
                    resp = EncodeResponse(parms[2], null, null);
                }
                finally
                {
                    m_RPCInProgress = inProg;
                    MsgBox.m_autoResponseEnable = oldRespEnable;
                }
                return (res);
            }
        }


        /// <summary>
        /// Records the code and message through ERR.RErr, builds a reply with the ERR message and
        /// an empty status, and returns errCode so callers can return it directly.
        /// </summary>
        public int EncodeErrResponse(int errCode, String errMsg, ref byte[] resp)
        {
            ERR.RErr(errCode, errMsg);
            resp = EncodeResponse(null, null, "");
            return (errCode);
        }

        /// <summary>
        /// A null eMsg or sMsg falls back to the current ERR message or form status; an empty
        /// string is kept as is. With no respObj the buffer holds just the two strings; otherwise
        /// respObj comes first.
        /// </summary>
        public byte[] EncodeResponse(object respObj, String eMsg, String sMsg)
        {
            // buf is filled through the out parameter of MarshalArgs in either branch.
            byte[] buf = null;;

            if (eMsg == null)
                eMsg = ERR.m_errorMsg;
            if (sMsg == null)
                sMsg = G.mainFrm.GetStatus();

            if (respObj == null)
                MyMarshal.MarshalArgs(out buf, eMsg, sMsg);
            else
                MyMarshal.MarshalArgs(out buf, respObj, eMsg, sMsg);
            return (buf);
        }
    }
}
