using DPhyGen;
using DPhyGenCtlRPC;

/// <summary>
/// DSC codec errors; the numbers the program uses for the same failures.
/// </summary>
public class ALDEVIK_ERR
{
    public const int ALDEVIK_INTERNAL_ERR = -1;
    public const int ALDEVIK_LICENSE = -6;
    public const int ALDEVIK_FILE_NOT_FOUND = -105;
    public const int ALDEVIK_ABORT = -114;
}

public class Framer
{
    public class DEFINES
    {
        public const int FMT_DSC = FrameConvert.DSC_COMPRESSED;
    }
}

public class HW
{
    /// <summary>
    /// Indices of the D-PHY parameters in DPhyTiming's user arrays.
    /// </summary>
    public class DPHY_TIMING_PARAMS
    {
        public const int HS_PREPARE = DPhyTiming.HS_PREPARE_INX;
        public const int HS_ZERO = DPhyTiming.HS_ZERO_INX;
        public const int HS_TRAIL = DPhyTiming.HS_TRAIL_INX;
        public const int HS_EXIT = DPhyTiming.HS_EXIT_INX;
        public const int CLK_PREPARE = DPhyTiming.CLK_PREPARE_INX;
        public const int CLK_ZERO = DPhyTiming.CLK_ZERO_INX;
        public const int CLK_TRAIL = DPhyTiming.CLK_TRAIL_INX;
        public const int CLK_PRE = DPhyTiming.CLK_PRE_INX;
        public const int TA_GO = DPhyTiming.TA_GO_INX;
        public const int TA_GET = DPhyTiming.TA_GET_INX;
        public const int WAKEUP = DPhyTiming.WAKEUP_INX;
        public const int HS_IDLE_POST = DPhyTiming.HS_IDLE_POST_INX;
        public const int HS_IDLE_CLKHS0 = DPhyTiming.HS_IDLE_CLKHS0_INX;
        public const int HS_IDLE_PRE = DPhyTiming.HS_IDLE_PRE_INX;
        public const int PREAMBLE = DPhyTiming.PREAMBLE_INX;
        public const int SKEW_CAL = DPhyTiming.SKEW_CAL_INX;
        public const int ALT_CAL = DPhyTiming.ALT_CAL_INX;
    }
}

/// <summary>
/// Non-packet commands (cmdCode 0xFE), told apart by CmdDef.nonPktCmd.
/// </summary>
public class NonPktCmd
{
    public const int SERCMD = DSIToPG.CUSTOM_ESCAPE_PKT;
    public const int DELAY = DSIToPG.LP_DELAY;
    public const int AUXLANE = DSIToPG.ENTER_ULPS;
    public const int LPGEN_P = DSIToPG.WAIT_EXT_EVENT;
    public const int RDEM = DSIToPG.CMD_INSERTION_POINT;
    public const int TRIG = DSIToPG.ASSERT_TRIG;
    public const int LPCNT = DSIToPG.LP_DELAY_TO_POS;
    public const int PRBS7 = DSIToPG.PRBS9_SEQ;
    public const int PRBS15 = DSIToPG.PRBS11_SEQ;
    public const int CSPRBS13 = DSIToPG.PRBS18_SEQ;
    public const int LOOP = DSIToPG.TGR_DATA_SEQ;
    public const int INFLOOP = DSIToPG.TGR_BIT_SEQ;
    public const int FILEWR = DSIToPG.FILE_COMMAND;
    public const int DESKEW = DSIToPG.SKEW_CALIBRATION;
    public const int DELAY_SYNC = DSIToPG.LP_DELAY_UI;
    public const int LPCNT_SYNC = DSIToPG.LP_DELAY_TO_POS_UI;
    public const int TIMING = DSIToPG.ALT_CALIBRATION;
}

public class DSI2Codes
{
    public class DT_Mode
    {
        public const int PKT = DSIToPG.LP_PKT;
        public const int PKT_ONLY = DSIToPG.HS_PKT;
    }

    public class DCS
    {
        public const int EXECUTE_FRAME_TRAFFIC = RPCDefs.WRITE_MEMORY_START;
        public const int WRITEMEMORY_CONTINUE = RPCDefs.WRITE_MEMORY_CONTINUE;
    }

    public class PPI
    {
        public const int LP11 = 0x3FF;          // LPValue[9:0]: both lines high on all five lanes
    }

    public class NonPktType
    {
        public const int PPI_LP_DELAY = DSIToPG.LP_DELAY;
    }
}

public class DSI2CmdCode
{
    public const int INTERNAL_MACRO = DSI.MACRO;
    public const int LOOP_END = DSIToPG.LOOP_END;
    public const int END_OF_LOOP = RPCDefs.END_LOOP & 0xFF;        // RPCDefs: END_LOOP = LOOP_END
}

/// <summary>
/// Command codes BuildMacro looks for; recorded RPC steps have cmdCode 0xFE (ProcessRPCCmd).
/// </summary>
public class CTL
{
    public const int INTERNAL_MACRO = DSI.NON_PKT_CMD;
    public const int END_OF_BURST = 0xFF;       // CmdDef: 0xFF = End Of Pattern
}

public class Data
{
    // Marks a recorded RPC step: nonPktCmd = TOKEN_TYPE_DPHY_PARAMETER_TYPE | RPC code.
    public const int DT_HS_CONTINUOUS_CMD = DPhyGenForm.TOKEN_TYPE_DPHY_PARAMETER_TYPE;
}

/// <summary>
/// RPC codes of recorded macro steps that change LP clock or HS bit rate, and so the link
/// parameters of the program being built.
/// </summary>
public class PktCmd
{
    public const int INIT_FLE = DPhyAPICmds.FN_SET_LP_PGCLK_FREQ;
    public const int GO_FLE = DPhyAPICmds.FN_SET_HS_BIT_RATE_RPC;
}

public class PktType
{
    public const int SCRIPT = DSI.RPC_SCRIPT;
    public const int DPHY = DSI.NON_PKT_CMD;
}

public class DsiCmds
{
    public const int LSReadPkt = DSIToPG.LP_PKT;
    public const int PGFile = DSIToPG.PG_FILE;
    public const int HSIdle = DSIToPG.HS_IDLE;
}

/// <summary>
/// Bits of the instrument's wait status (DPhyGenInst.GetWaitStatus).
/// </summary>
public class WaitFlag
{
    public const int WAIT_BTA_ACK = 0x1;
    public const int WAIT_BTA_RESP = 0x2;
    public const int WAIT_EXT_EVT = 0x4;
    public const int WAIT_HOST_EVT = 0x8;
    public const int SAW_BTA_ACK = 0x100;
    public const int SAW_BTA_RESP = 0x200;
    public const int SAW_EXT_EVT = 0x400;
    public const int SAW_HOST_EVT = 0x800;
    public const int TIMEOUT_BTA_ACK = 0x1000;
    public const int TIMEOUT_BTA_RESP = 0x2000;
    public const int TIMEOUT_EXT_EVT = 0x4000;
}

/// <summary>
/// Write-memory decode formats, as FrameConvert video format codes; RGB332, RGB416 and
/// YCbCr444 have no FrameConvert format and take codes past its range.
/// </summary>
public class ImageDataType
{
    public const int DCS_FORMAT_RGB565 = FrameConvert.RGB565_16;
    public const int DCS_FORMAT_RGB666 = FrameConvert.RGB666_18;
    public const int DCS_FORMAT_RGB888 = FrameConvert.RGB888_24;
    public const int DCS_FORMAT_RGB444 = FrameConvert.BGR444_16;
    public const int DCS_FORMAT_YCbCr420 = FrameConvert.YUV420_8;
    public const int DCS_FORMAT_YCbCr422 = FrameConvert.YUV422_8;
    public const int DCS_FORMAT_RGB101010 = FrameConvert.RGB101010_30;
    public const int DCS_FORMAT_RGB121212 = FrameConvert.RGB121212_36;
    public const int DCS_FORMAT_RGB332 = 38;
    public const int DCS_FORMAT_RGB416 = 39;
    public const int DCS_FORMAT_YCbCr444 = 40;
}

public class MaxLen
{
    public const int CMD_NAME = 2;              // TextFieldEntry type of the "Cmd Name" fields
}

public class VideoFormat
{
    public const int DCS = FrameConvert.DSC_COMPRESSED;
}

public class VideoFormControl
{
    public const int BlankMode_LP11 = FrameTiming.LP11_BLANK_MODE;
    public const int BlankMode_PKT = FrameTiming.HS_BLANK_MODE;
}

public class SubLinkImageMode
{
    public const int SUBLINK_IMAGE_ALTERNATING = FrameTiming.SUBLINK_IMAGE_CLONE;
    public const int SUBLINK_IMAGE_HALVES = FrameTiming.SUBLINK_LINE_SEGMENT;
}

public class HorzBlankingChoice
{
    public const int HORZ_BLANKING_OFF = RPCDefs.AUTO_BLANK_MODE;
    public const int HORZ_BLANKING_HSBURST_JITTER = RPCDefs.HS_BLANK_MODE;
}

public class VertBlankingChoice
{
    public const int VERT_BLANKING_OFF = RPCDefs.AUTO_BLANK_MODE;
    public const int VERT_BLANKING_HSBURST_JITTER = RPCDefs.HS_BLANK_MODE;
}

public class DualInterfaceChoice
{
    public const int DUAL_INTERFACE_MODE_NONE = RPCDefs.DUAL_IF_MODE_CLONE_IMAGE;
    public const int DUAL_INTERFACE_MODE_SCREEN = RPCDefs.DUAL_IF_MODE_EVEN_ODD_PIXEL;
}

public class MasterParam
{
    public const int LINE_TIMING_MASTER = RPCDefs.MASTER_LINE_TIME;
    public const int HS_BIT_RATE_MASTER = RPCDefs.MASTER_HS_BIT_RATE;
}

public class StreamMode
{
    // Stream mode 1 is written to scripts as PORTRAIT_MODE (0), LANDSCAPE_MODE (1) reads back as 2.
    public const int STREAM_MODE_MM_LINE_INTERLEAVE = 1;
}

public class DisplayOrientation
{
    public const int HORIZONTAL_DISPLAY = RPCDefs.PORTRAIT_MODE;
    public const int VERTICAL_DISPLAY = RPCDefs.LANDSCAPE_MODE;
}

public class LROrder
{
    public const int LEFT_IMAGE_FIRST = RPCDefs.LEFT_FIRST;
    public const int RIGHT_IMAGE_FIRST = RPCDefs.RIGHT_FIRST;
}

public class Format3D
{
    public const int FORMAT_3D_DSC = RPCDefs.FORMAT_3D_LINE;
    public const int FORMAT_3D_DBL = RPCDefs.FORAMT_3D_PIXEL;
}

/// <summary>
/// HWConfig.activeLinks: 0 = master only, 1 = slave only, 2 = both.
/// </summary>
public class SLAVE_MODE
{
    public const int MASTER_ONLY = RPCDefs.ACTIVE_MASTER;
    public const int SLAVE_ONLY = RPCDefs.ACTIVE_SLAVE;
    public const int MASTER_N_SLAVE = RPCDefs.ACTIVE_MASTER_SLAVE;
}
