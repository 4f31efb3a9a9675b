/*
 * Defines the integer command codes that script lines and RPC calls carry, grouped into blocks by
 * the handler family that serves them. Most values are taken from DPhyAPICmds, so they change
 * whenever that class is renumbered. The rest are literals in separate ranges: 5–12, 273, 352–353,
 * 513, 519–525, 644, 768–775, 896–897, 1024–1025, 1152–1156, 1280–1288, 1291–1297 and 1536–1549. A
 * name defined through another name here, such as CONFIGURE through START_EDIT_CONFIG, always has
 * that name's value. Many names share a value, and a shared code cannot be told apart once it is
 * sent, so check each new code against every block.
 */
namespace DPhyGenCtlRPC
{
    /// <summary>
    /// RPC command codes. A script line "# NAME args" names its command by a field of this class
    /// (GetRPCScriptCmdCode), so the script names the program writes are fields here, beside the
    /// names UIProcessRPCCmd dispatches on. Both kinds share one value where they reach the same
    /// handler; the script name comes first so a code maps back to it. Codes handed on to
    /// UISetConfig, UISetTiming or UISetDSCConfig equal the DPhyAPICmds case that serves them.
    /// </summary>
    public class RPCCmds
    {
        // MIPI commands (RPCScript)
        public const int SEND_MIPI_CMD = DPhyAPICmds.FN_SEND_CMD;
        /// <summary>
        /// The SEND and ADD names differ only in which DPhyAPICmds function they borrow. SEND takes
        /// plain send and ADD takes send-and-reply, and the impaired pair takes the packet variants
        /// of both.
        /// </summary>
        public const int ADD_MIPI_CMD = DPhyAPICmds.FN_SEND_AND_REPLY_CMD;
        public const int SEND_IMPAIRED_MIPI_CMD = DPhyAPICmds.FN_SEND_PKT;
        public const int ADD_IMPAIRED_MIPI_CMD = DPhyAPICmds.FN_SEND_AND_REPLY_PKT;
        /// <summary>
        /// The long names are defined through the four short ones, not through DPhyAPICmds. So
        /// EXECUTE_MIPI_COMMAND always equals SEND_MIPI_CMD, and changing a short name's value
        /// moves its long name with it.
        /// </summary>
        public const int EXECUTE_MIPI_COMMAND = SEND_MIPI_CMD;
        public const int ADD_MIPI_COMMAND = ADD_MIPI_CMD;
        public const int EXECUTE_IMPAIRED_MIPI_COMMAND = SEND_IMPAIRED_MIPI_CMD;
        public const int ADD_IMPAIRED_MIPI_COMMAND = ADD_IMPAIRED_MIPI_CMD;

        // Named commands of the command list
        public const int SELECT_COMMAND = 5;
        public const int SORT_COMMAND_LIST = 6;
        public const int DELETE_COMMAND = 7;
        public const int DELETE_ALL_COMMANDS = 8;
        public const int SEND_USER_CMD_INDEX = 9;
        public const int USER_CMD_COUNT = 10;
        public const int USER_CMD_INDEX_TO_NAME = 11;
        public const int SEND_USER_CMD_NAME = 12;
        /// <summary>
        /// 1024 sits right below SET_MIPI_STANDARD (1025), and 1156 right above SET_LOOP_COUNT
        /// (1155). Both XML queries therefore live inside the number range of the mode and options
        /// block, where the next code not used in this class is 1157.
        /// </summary>
        public const int USER_CMD_NAME_TO_XML_STRING = 1024;
        public const int USER_CMD_INDEX_TO_XML_STRING = 1156;

        // Instrument configuration (UISetConfig, SET_LANE_MAP in UISetLaneMap)
        public const int START_EDIT_CONFIG = 352;
        public const int END_EDIT_CONFIG = 353;
        public const int SET_DT_MODE = DPhyAPICmds.FN_SET_DATA_TYPE_IN_COMBO;
        public const int SET_LP_FREQ = DPhyAPICmds.FN_SET_LP_PGCLK_FREQ;
        /// <summary>
        /// SET_HS_BIT_RATE is built on FN_SET_HS_BIT_RATE_RPC, while SET_TIMING_HS_BIT_RATE in the
        /// timing block uses FN_SET_HS_BIT_RATE. The two bit-rate setters are tied to separate
        /// DPhyAPICmds cases.
        /// </summary>
        public const int SET_HS_BIT_RATE = DPhyAPICmds.FN_SET_HS_BIT_RATE_RPC;
        public const int SET_LANE_CNT = DPhyAPICmds.FN_SET_LANE_CNT_IN_COMBO;
        public const int SET_ALL_HS_VOLT_COMMON = DPhyAPICmds.FN_AUTO_CALC_HS_PARMS;
        public const int SET_HS_LOW_VOLT = DPhyAPICmds.FN_SET_HS_VOLT_LOW_RPC;
        public const int SET_HS_HIGH_VOLT = DPhyAPICmds.FN_SET_HS_VOLT_HIGH_RPC;
        public const int SET_LP_LOW_VOLT = DPhyAPICmds.FN_SET_LP_DRIVE_LOW_RPC;
        public const int SET_LP_HIGH_VOLT = DPhyAPICmds.FN_SET_LP_DRIVE_HIGH_RPC;
        public const int SET_LANE_DELAY = DPhyAPICmds.FN_SET_FORCE_LP_TLPX;
        public const int SET_AUTO_SET_CLOCK_DELAY = DPhyAPICmds.FN_AUTO_CALC_DLY;
        public const int SET_LP_LOW_CONT_THRESH = DPhyAPICmds.FN_SET_MIN_LP0_CONTENTION_TIME;
        public const int SET_LP_HIGH_CONT_THRESH = DPhyAPICmds.FN_SET_MAX_LP1_RECEIVER_IGNORE_TIME;
        public const int SET_BTA_WAIT_TIME = DPhyAPICmds.FN_SET_BTA_MS_WAIT_TIMEOUT;
        public const int SET_TRIG_PULSE_WIDTH = DPhyAPICmds.FN_SET_EXT_TRIGGER_US_PULSE_WIDTH;
        /// <summary>
        /// 273 is a literal among DPhyAPICmds aliases. It stays 273 whatever DPhyAPICmds holds and,
        /// unlike the codes around it, follows no DPhyAPICmds case.
        /// </summary>
        public const int SET_LANE_MAP = 273;
        public const int SET_ACTIVE_LINKS = DPhyAPICmds.FN_SET_ACTIVE_LINK_CNT;
        /// <summary>
        /// From here on, the section's second set of names reuses the setter codes above. For
        /// example, INTF_MODE has the code of SET_DT_MODE, INTF_PREAMBLE_ON that of
        /// SET_ACTIVE_LINKS and HS_VOD_MV that of SET_BTA_WAIT_TIME, so a command sent under either
        /// name arrives with the same number.
        /// </summary>
        public const int CONFIGURE = START_EDIT_CONFIG;
        public const int CONFIGURE_OK = END_EDIT_CONFIG;
        public const int INTF_MODE = DPhyAPICmds.FN_SET_DATA_TYPE_IN_COMBO;
        public const int INTF_FORMATTER_ON = DPhyAPICmds.FN_SET_LANE_CNT_IN_COMBO;
        /// <summary>
        /// INTF_MODE_HEADER, INTF_CS_ON, HS_DATA_FORMAT and EXT_BIT_CLK_MUX1_SEL are the only names
        /// in this class built on their DPhyAPICmds constants. Every other name of this set repeats
        /// a setter above.
        /// </summary>
        public const int INTF_MODE_HEADER = DPhyAPICmds.FN_SET_SUBLINK_COUNT_IN_COMBO;
        public const int INTF_PREAMBLE_ON = DPhyAPICmds.FN_SET_ACTIVE_LINK_CNT;
        public const int INTF_CS_ON = DPhyAPICmds.FN_TRIGGER_PROBE;
        public const int LP_BIT_RATE_HZ = DPhyAPICmds.FN_SET_LP_PGCLK_FREQ;
        public const int HS_BIT_RATE_HZ = DPhyAPICmds.FN_SET_HS_BIT_RATE_RPC;
        public const int LP_VOL_MV = DPhyAPICmds.FN_SET_LP_DRIVE_LOW_RPC;
        public const int LP_VOH_MV = DPhyAPICmds.FN_SET_LP_DRIVE_HIGH_RPC;
        public const int HS_ALT_BIT_RATE = DPhyAPICmds.FN_SET_MIN_LP0_CONTENTION_TIME;
        public const int LP_ALT_BIT_RATE = DPhyAPICmds.FN_SET_MAX_LP1_RECEIVER_IGNORE_TIME;
        public const int HS_VOD_MV = DPhyAPICmds.FN_SET_BTA_MS_WAIT_TIMEOUT;
        public const int HS_VCM_MV = DPhyAPICmds.FN_SET_EXT_TRIGGER_US_PULSE_WIDTH;
        public const int HS_NUM_DATA_LANES = DPhyAPICmds.FN_AUTO_CALC_HS_PARMS;
        public const int HS_DATA_FORMAT = DPhyAPICmds.FN_LINK_TO_SLAVE_CHANNEL;
        public const int HS_FRAME_STOP = DPhyAPICmds.FN_AUTO_CALC_DLY;
        public const int EXT_BIT_CLK_MUX1_SEL = DPhyAPICmds.FN_FORCE_TEST_PATTERN_FOR_SLAVE;
        public const int MIPI_CLK_ENABLE_ON = DPhyAPICmds.FN_SET_HS_VOLT_LOW_RPC;
        public const int MIPI_CLK_ENABLE_PWR = DPhyAPICmds.FN_SET_HS_VOLT_HIGH_RPC;
        public const int MIPI_DATA_ENABLE_ON = DPhyAPICmds.FN_SET_FORCE_LP_TLPX;

        // Frame timing (UISetTiming)
        public const int SET_TIMING_SKEW_CAL_UI = DPhyAPICmds.FN_SET_SKEW_CAL_UI;
        public const int SET_TIMING_ENABLE_SKEW_CAL = DPhyAPICmds.FN_SET_ENABLE_SKEW_CAL;
        public const int SET_TIMING_ALT_CAL_UI = DPhyAPICmds.FN_SET_ALT_CAL_UI;
        public const int SET_TIMING_ENABLE_ALT_CAL = DPhyAPICmds.FN_SET_ENABLE_ALT_CAL;
        public const int SET_TIMING_HSYNC = DPhyAPICmds.FN_SET_HSA_PIX;
        public const int SET_TIMING_HBPORCH = DPhyAPICmds.FN_SET_HBP_PIX;
        public const int SET_TIMING_HFPORCH = DPhyAPICmds.FN_SET_HFP_PIX;
        public const int SET_TIMING_HACTIVE = DPhyAPICmds.FN_SET_HACTIVE_PIX;
        public const int SET_TIMING_VSYNC = DPhyAPICmds.FN_SET_VSA_LINES;
        public const int SET_TIMING_VBPORCH = DPhyAPICmds.FN_SET_VBP_LINES;
        public const int SET_TIMING_VFPORCH = DPhyAPICmds.FN_SET_VFP_LINES;
        public const int SET_TIMING_VACTIVE = DPhyAPICmds.FN_SET_VACTIVE_LINES;
        public const int SET_TIMING_LINE_TIME = DPhyAPICmds.FN_SET_LINE_TIME;
        public const int SET_TIMING_PIX_CLK = DPhyAPICmds.FN_SET_PIX_CLK;
        public const int SET_TIMING_FRAME_RATE = DPhyAPICmds.FN_SET_FRAME_RATE;
        public const int SET_TIMING_ENABLE_CONTINUOUS_MODE = DPhyAPICmds.FN_CONTINUOUS_REFRESH;
        public const int SET_TIMING_ENABLE_DSI_PULSE_MODE = DPhyAPICmds.FN_USE_SYNC_PULSES;
        public const int SET_TIMING_ENABLE_DSI_BURST_MODE = DPhyAPICmds.FN_BURST_MODE;
        public const int SET_TIMING_ENABLE_CSI_LSLE_MODE = DPhyAPICmds.FN_USE_LSLE;
        public const int SET_TIMING_ENABLE_CSI_FRAME_NUMBERING = DPhyAPICmds.FN_FRAME_INCR;
        public const int SET_TIMING_HSYNC_BLANKING_MODE = DPhyAPICmds.FN_BLANKING_PCKT_MODE;
        public const int SET_TIMING_HBPORCH_BLANKING_MODE = DPhyAPICmds.FN_HBP_BLANKING_MODE;
        public const int SET_TIMING_HFPORCH_BLANKING_MODE = DPhyAPICmds.FN_HFP_BLANKING_MODE;
        public const int SET_TIMING_VERTICAL_BLANKING_MODE = DPhyAPICmds.FN_VBLANK_MODE;
        public const int SET_TIMING_ENABLE_CSI_LINE_NUMBERING = DPhyAPICmds.FN_LINE_INCR;
        public const int SET_TIMING_HS_BIT_RATE = DPhyAPICmds.FN_SET_HS_BIT_RATE;
        public const int SET_TIMING_TOP_FIELD_FIRST = DPhyAPICmds.FN_INTERLACE;
        public const int SET_3D_PARAMETER = DPhyAPICmds.FN_SET_3D_PARMS;
        public const int SET_TIMING_MASTER = DPhyAPICmds.FN_SET_TIMING_MASTER;
        public const int SET_TIMING_CLK_ON_OFF_DURING_LP11_BLANKING = DPhyAPICmds.FN_TURN_CLK_ON_OFF_DURING_LP11;
        public const int SET_ADVANCE_FRAME_ON_EXTERNAL_EVENT = DPhyAPICmds.FN_SET_EXT_TRIGGER_EVT;
        public const int SET_DUAL_INTERFACE_MODE = DPhyAPICmds.FN_DUAL_INTERFACE_OPERATION;
        public const int SET_WM_PARTITION_LENGTH = DPhyAPICmds.FN_SET_PARTITION_LENGTH;
        public const int SET_WM_PARTITION_INTERVAL = DPhyAPICmds.FN_SET_PARTITION_INTERVAL;
        public const int SET_WM_IMAGE_DECODE_FORMAT = DPhyAPICmds.FN_SET_IMAGE_DECODE_FORMAT;
        public const int SET_WM_RGB_BIT_ORDER = DPhyAPICmds.FN_REVERSE_RGB_BIT_ORDER;
        /// <summary>
        /// TIMING_TLPX carries the code of SET_WM_PARTITION_LENGTH, and TIMING_THS_EXIT that of
        /// SET_TIMING_HSYNC. Every name from here down to TIMING_USER_NS_UI repeats a setter above,
        /// except TIMING_THS_TRAIL, whose FN_SET_SUBLINK_IMAGE_MODE no other name uses.
        /// </summary>
        public const int TIMING_TLPX = DPhyAPICmds.FN_SET_PARTITION_LENGTH;
        public const int TIMING_THS_PREPARE = DPhyAPICmds.FN_REVERSE_RGB_BIT_ORDER;
        public const int TIMING_THS_ZERO = DPhyAPICmds.FN_SET_IMAGE_DECODE_FORMAT;
        public const int TIMING_THS_TRAIL = DPhyAPICmds.FN_SET_SUBLINK_IMAGE_MODE;
        public const int TIMING_THS_EXIT = DPhyAPICmds.FN_SET_HSA_PIX;
        public const int TIMING_TCLK_PREPARE = DPhyAPICmds.FN_SET_HBP_PIX;
        public const int TIMING_TCLK_ZERO = DPhyAPICmds.FN_SET_HFP_PIX;
        public const int TIMING_TCLK_TRAIL = DPhyAPICmds.FN_SET_HACTIVE_PIX;
        public const int TIMING_TCLK_POST = DPhyAPICmds.FN_SET_VSA_LINES;
        public const int TIMING_USER_UNITS = DPhyAPICmds.FN_SET_VBP_LINES;
        public const int TIMING_ALT_BIT_RATE = DPhyAPICmds.FN_SET_VFP_LINES;
        public const int TIMING_TCLK_PRE = DPhyAPICmds.FN_SET_VACTIVE_LINES;
        public const int TIMING_THS_SKIP = DPhyAPICmds.FN_BLANKING_PCKT_MODE;
        public const int TIMING_TESC = DPhyAPICmds.FN_HBP_BLANKING_MODE;
        public const int TIMING_TWAKEUP = DPhyAPICmds.FN_HFP_BLANKING_MODE;
        public const int TIMING_SLEW_RATE = DPhyAPICmds.FN_VBLANK_MODE;
        public const int TIMING_SLEW_RATE2 = DPhyAPICmds.FN_DUAL_INTERFACE_OPERATION;
        public const int DP_IPROG = DPhyAPICmds.FN_SET_TIMING_MASTER;
        public const int DP_PRE0 = DPhyAPICmds.FN_SET_SKEW_CAL_UI;
        public const int DP_I2X = DPhyAPICmds.FN_SET_ALT_CAL_UI;
        public const int TIMING_PERIOD = DPhyAPICmds.FN_SET_PARTITION_INTERVAL;
        public const int TIMING_HS_RATE_TOLERANCE = DPhyAPICmds.FN_SET_LINE_TIME;
        public const int TIMING_BYTE_PERIOD = DPhyAPICmds.FN_SET_PIX_CLK;
        public const int TIMING_DESKEW_PERIOD = DPhyAPICmds.FN_SET_FRAME_RATE;
        public const int DP_HS2LP_RATIO = DPhyAPICmds.FN_SET_HS_BIT_RATE;
        public const int TIMING_USER_ADJUST = DPhyAPICmds.FN_CONTINUOUS_REFRESH;
        public const int TIMING_USE_ALT_BIT_RATE = DPhyAPICmds.FN_USE_SYNC_PULSES;
        public const int TIMING_DC_DLY1 = DPhyAPICmds.FN_BURST_MODE;
        public const int TIMING_DC_DLY2 = DPhyAPICmds.FN_USE_LSLE;
        public const int TIMING_LO_HI_HS_RATIO = DPhyAPICmds.FN_FRAME_INCR;
        public const int TIMING_HS_TERM_ADJUST = DPhyAPICmds.FN_LINE_INCR;
        public const int TIMING_HS_TERM_ADJUST2 = DPhyAPICmds.FN_INTERLACE;
        public const int TIMING_SLEW_RATE_ON = DPhyAPICmds.FN_TURN_CLK_ON_OFF_DURING_LP11;
        public const int TIMING_CLK_CONTINUOUS = DPhyAPICmds.FN_SET_EXT_TRIGGER_EVT;
        public const int TIMING_DESKEW_ON = DPhyAPICmds.FN_SET_ENABLE_SKEW_CAL;
        public const int TIMING_SPREAD_SPECTRUM = DPhyAPICmds.FN_SET_ENABLE_ALT_CAL;
        public const int TIMING_USER_NS_UI = DPhyAPICmds.FN_SET_3D_PARMS;
        /// <summary>
        /// The five preset names are built on CMD_UI_ cases of the frame-timing list rather than
        /// FN_ cases, and no other name here uses those cases.
        /// </summary>
        public const int TIMING_SAVE_PRESET = DPhyAPICmds.CMD_UI_SAVE_FRAME_TIMING;
        public const int TIMING_USE_PRESET = DPhyAPICmds.CMD_UI_POPULATE_TIMING_FROM_LIST;
        public const int TIMING_DEL_PRESET = DPhyAPICmds.CMD_UI_REMOVE_FRAME_TIMING_FROM_LIST;
        public const int TIMING_DEL_ALL_PRESETS = DPhyAPICmds.CMD_UI_REMOVE_ALL_FRAME_TIMING_FROM_LIST;
        public const int TIMING_SORT_PRESETS = DPhyAPICmds.CMD_UI_SET_SORT_FRAME_TIMINGS;

        // DSC configuration (UISetDSCConfig)
        public const int SET_DSC_SLICE_WIDTH = DPhyAPICmds.FN_SET_SLICE_WIDTH;
        public const int SET_DSC_SLICE_HEIGHT = DPhyAPICmds.FN_SET_SLICE_HEIGHT;
        public const int SET_DSC_VERSION_12 = DPhyAPICmds.FN_SET_DSC_VERSION;
        public const int SET_DSC_ENABLE_SIMPLE_422 = DPhyAPICmds.FN_SET_SIMPLE_422;
        public const int SET_DSC_ENABLE_NATIVE_422 = DPhyAPICmds.FN_SET_NATIVE_422;
        public const int SET_DSC_ENABLE_NATIVE_420 = DPhyAPICmds.FN_SET_NATIVE_420;
        public const int SET_DSC_CONFIG_FILENAME = DPhyAPICmds.FN_SET_CONFIG_FILENAME;
        public const int SET_DSC_USE_REC_709 = DPhyAPICmds.FN_SET_USE_REC709;
        public const int SET_DSC_USE_YUV_INPUT = DPhyAPICmds.FN_SET_USE_YUV_INPUT;
        public const int SET_DSC_USE_BLOCK_PREDICTION = DPhyAPICmds.FN_SET_USE_BLOCK_PRED;
        public const int SET_DSC_ONE_CHUNK_PER_PACKET = DPhyAPICmds.FN_ONE_CHUNK_PER_PACKET;
        /// <summary>
        /// DSC_CFG_NAME, DSC_SLICEW, DSC_SLICEH and DSC_VERSION repeat the codes of the matching
        /// SET_DSC_ setters. DSC_BITSPG through PASSTHROUGH2_BITSPSE carry, in order, those of the
        /// 422, 420, REC709, YUV, block-prediction and chunk setters. The CMD_UI_ names share their
        /// codes with no other name.
        /// </summary>
        public const int DSC_SAVE_PPS_FILE = DPhyAPICmds.CMD_UI_SAVE_DSC_CONFIG;
        public const int DSC_PPS_FILE = DPhyAPICmds.CMD_UI_POPULATE_DSC_CONFIG_FROM_LIST;
        public const int DSC_RC_FILE = DPhyAPICmds.CMD_UI_REMOVE_DSC_CONFIG_FROM_LIST;
        public const int DSC_ENABLE = DPhyAPICmds.CMD_UI_REMOVE_ALL_DSC_CONFIG_FROM_LIST;
        public const int DSC_CFG_NAME = DPhyAPICmds.FN_SET_CONFIG_FILENAME;
        public const int DSC_ENCODE_FILE = DPhyAPICmds.CMD_UI_COMPRESS_FILE;
        public const int DSC_DECODE_FILE = DPhyAPICmds.CMD_UI_DECOMPRESS_FILE;
        public const int DSC_SLICEW = DPhyAPICmds.FN_SET_SLICE_WIDTH;
        public const int DSC_SLICEH = DPhyAPICmds.FN_SET_SLICE_HEIGHT;
        public const int DSC_VERSION = DPhyAPICmds.FN_SET_DSC_VERSION;
        public const int DSC_BITSPP = DPhyAPICmds.CMD_UI_SET_SORT_DSC_CONFIGS;
        public const int DSC_BITSPG = DPhyAPICmds.FN_SET_SIMPLE_422;
        public const int DSC_INITDELAY = DPhyAPICmds.FN_SET_NATIVE_422;
        public const int DSC_BPC = DPhyAPICmds.FN_SET_NATIVE_420;
        public const int DSC_BITSPPTENTHS = DPhyAPICmds.FN_SET_USE_REC709;
        public const int PASSTHROUGH2_BITSPANEL = DPhyAPICmds.FN_SET_USE_YUV_INPUT;
        public const int PASSTHROUGH2_BITSPTE = DPhyAPICmds.FN_SET_USE_BLOCK_PRED;
        public const int PASSTHROUGH2_BITSPSE = DPhyAPICmds.FN_ONE_CHUNK_PER_PACKET;

        // D-PHY timing
        public const int SET_DPHY_PARAMETER = 513;
        public const int CLASSIC_DP_CONTROL = SET_DPHY_PARAMETER;
        public const int USE_DPHY_USER_TIMING = 519;
        public const int GET_DPHY_USER_TIMING = 520;
        public const int DEL_DPHY_USER_TIMING = 521;
        public const int DEL_DPHY_ALL_USER_TIMINGS = 522;
        public const int SORT_DPHY_USER_TIMINGS = 523;
        public const int SET_DPHY_PREAMBLE_ON = 524;
        public const int SET_DPHY_PREAMBLE_FREQ = 525;

        // RPC macros
        public const int START_MACRO = DPhyAPICmds.CMD_START_MACRO;
        public const int ADD_MACRO = DPhyAPICmds.CMD_UI_SAVE_MACRO;
        public const int SEND_MACRO = DPhyAPICmds.CMD_UI_STOP_DEFINE_MACRO;
        public const int RPC_MACRO_START = START_MACRO;
        public const int RPC_MACRO_DEFINE = ADD_MACRO;
        public const int RPC_MACRO_SEND = SEND_MACRO;
        public const int RPC_MACRO_MEASURE = DPhyAPICmds.CMD_UI_RESTART_DEFINE_MACRO;
        public const int RPC_MACRO_RENAME_COMPONENT_CMD = 644;

        // Instrument status
        public const int HW_CONNECTED = 768;
        public const int PG_RUNNING = 769;
        public const int GET_CTN_MASK = 770;
        public const int RESET_CTN_MASK = 771;
        public const int GET_DUT_RESPONSE = 772;
        public const int SAVE_DUT_RESPONSE = 773;
        public const int GET_CTN_GP_INPUT = 774;
        public const int SAVE_CTN_GP_INPUT = 775;

        // User frame buffers
        public const int SET_FRAMEBUF = 896;
        public const int CLEAR_FRAMEBUF = 897;

        // Mode and options
        public const int SET_MIPI_STANDARD = 1025;
        public const int DSI_MODE = SET_MIPI_STANDARD;
        public const int SET_OPTION = 1152;
        public const int GET_OPTION = 1153;
        public const int SET_BAYER_ENCODE_TYPE = 1154;
        public const int BAYER_TYPE = SET_BAYER_ENCODE_TYPE;
        public const int SET_LOOP_COUNT = 1155;
        public const int PG_LOOP_CNT = SET_LOOP_COUNT;

        // Program control, files and GUI
        public const int READ_CFG_FILE = 1280;
        public const int DISCONNECT = 1281;
        public const int WRITE_CFG_FILE = 1282;
        public const int PG_ABORT = 1283;
        public const int PG_RESET = 1284;
        public const int WRITE_SCRIPT = 1285;
        public const int RUN_SCRIPT_FILE = 1286;
        public const int DEFINE_BUTTON_MACRO = 1287;
        public const int USER_MESSAGE_W_ABORT = 1288;
        public const int GET_SERIAL_NUM = 1291;
        public const int CONNECT = 1292;
        public const int GET_FRAME_TIMING = 1293;
        public const int SHOW_MASTER_GUI = 1295;
        public const int SHOW_SLAVE_GUI = 1294;
        public const int READ_APP_CFG_FILE = 1296;
        public const int WRITE_APP_CFG_FILE = 1297;

        // Master to slave (the codes DPhyGenForm sends its slave)
        public const int SET_HW_CONFIG = 1536;
        public const int SEND_BINARY_CMD = 1537;
        public const int GET_PG_STATUS = 1538;
        public const int RESTART_OK = 1539;
        public const int IS_DUTRESP = 1540;
        public const int GET_GUI_VERSION = 1541;
        public const int GET_IS_X4 = 1542;
        public const int DATA_ENABLE = 1543;
        public const int GET_DEVICE_STATUS = 1544;
        public const int RUN_TO_FILE = 1545;
        public const int GET_HW_CONFIG = 1546;
        public const int RESET_STATUS = 1547;
        public const int IS_CROSSREV = 1548;
        public const int GET_FW_VERSION = 1549;
        public const int ENABLE_SLAVE_MODE = RPCBaseCmds.ENABLE_SLAVE_MODE;
        public const int EXIT_APP = RPCBaseCmds.SLAVE_EXIT;
    }
}
