/*
 * Gives each instrument API function an integer code, grouped by the handler that serves it: MIPI
 * command sends, instrument configuration, frame timing, DSC configuration, write memory, codes
 * that are only recorded in macros, and macro definition. The handlers and ProcessRPCCmd compare
 * an incoming code with these constants. So no two constants that appear in the same switch may
 * share a value, because a repeated case label will not compile. Groups are not laid out as clean
 * numeric ranges, so code should be routed by its constant, not by its bounds.
 */
namespace DPhyGenCtlRPC
{
    /// <summary>
    /// API function codes the UI handlers (UISetConfig, UISetTiming, UISetDSCConfig) and
    /// ProcessRPCCmd switch on. They share the code space of RPCCmds: an RPC command that reaches
    /// one of these handlers carries the same value as the case that serves it.
    /// </summary>
    public class DPhyAPICmds
    {
        // MIPI command calls (RPCScript.MIPICmd, AddMIPICmd, ImpairedMIPICmd, AddImpairedMIPICmd)
        public const int FN_SEND_CMD = 1;
        /// <summary>
        /// The values in this group are not consecutive (1, 2, 4, 13), so a new MIPI code can't be
        /// taken as the last value plus one. Each value is a const, so callers compiled against
        /// this class copy it into their own code. Renumbering a code here means rebuilding those
        /// callers too.
        /// </summary>
        public const int FN_SEND_AND_REPLY_CMD = 2;
        public const int FN_SEND_PKT = 4;
        public const int FN_SEND_AND_REPLY_PKT = 13;

        // Instrument configuration (UISetConfig)
        public const int FN_SET_DATA_TYPE_IN_COMBO = 257;
        public const int FN_SET_LP_PGCLK_FREQ = 258;
        public const int FN_SET_HS_BIT_RATE_RPC = 259;
        public const int FN_SET_LANE_CNT_IN_COMBO = 260;
        public const int FN_AUTO_CALC_HS_PARMS = 261;
        public const int FN_LINK_TO_SLAVE_CHANNEL = 262;
        public const int FN_SET_HS_VOLT_LOW_RPC = 263;
        public const int FN_SET_HS_VOLT_HIGH_RPC = 264;
        public const int FN_SET_LP_DRIVE_LOW_RPC = 265;
        public const int FN_SET_LP_DRIVE_HIGH_RPC = 266;
        public const int FN_SET_FORCE_LP_TLPX = 267;
        public const int FN_AUTO_CALC_DLY = 268;
        public const int FN_SET_MIN_LP0_CONTENTION_TIME = 269;
        public const int FN_SET_MAX_LP1_RECEIVER_IGNORE_TIME = 270;
        public const int FN_SET_BTA_MS_WAIT_TIMEOUT = 271;
        public const int FN_SET_EXT_TRIGGER_US_PULSE_WIDTH = 272;
        /// <summary>
        /// No constant takes 273, so the configuration run from 257 to 276 has one unused value
        /// between FN_SET_EXT_TRIGGER_US_PULSE_WIDTH and this one.
        /// </summary>
        public const int FN_SET_SUBLINK_COUNT_IN_COMBO = 274;
        public const int FN_SET_ACTIVE_LINK_CNT = 275;
        public const int FN_FORCE_TEST_PATTERN_FOR_SLAVE = 276;
        /// <summary>
        /// This code belongs to the configuration group even though 1289 lies far outside 257 to
        /// 276. A check on that range would miss it and route it wrongly.
        /// </summary>
        public const int FN_TRIGGER_PROBE = 1289;

        // Frame timing (UISetTiming)
        public const int FN_SET_SKEW_CAL_UI = 380;
        public const int FN_SET_ENABLE_SKEW_CAL = 381;
        public const int FN_SET_ALT_CAL_UI = 382;
        public const int FN_SET_ENABLE_ALT_CAL = 383;
        public const int FN_SET_SUBLINK_IMAGE_MODE = 384;
        public const int FN_SET_HSA_PIX = 385;
        public const int FN_SET_HBP_PIX = 386;
        public const int FN_SET_HFP_PIX = 387;
        public const int FN_SET_HACTIVE_PIX = 388;
        public const int FN_SET_VSA_LINES = 389;
        public const int FN_SET_VBP_LINES = 390;
        public const int FN_SET_VFP_LINES = 391;
        public const int FN_SET_VACTIVE_LINES = 392;
        public const int FN_SET_LINE_TIME = 393;
        public const int FN_SET_PIX_CLK = 394;
        public const int FN_SET_FRAME_RATE = 395;
        public const int FN_CONTINUOUS_REFRESH = 396;
        public const int FN_USE_SYNC_PULSES = 397;
        public const int FN_BURST_MODE = 398;
        public const int FN_USE_LSLE = 399;
        public const int FN_FRAME_INCR = 400;
        public const int FN_BLANKING_PCKT_MODE = 401;
        public const int FN_HBP_BLANKING_MODE = 402;
        public const int FN_HFP_BLANKING_MODE = 403;
        public const int FN_VBLANK_MODE = 404;
        public const int FN_LINE_INCR = 405;
        public const int CMD_UI_SAVE_FRAME_TIMING = 406;
        public const int CMD_UI_POPULATE_TIMING_FROM_LIST = 407;
        public const int CMD_UI_REMOVE_FRAME_TIMING_FROM_LIST = 408;
        public const int CMD_UI_REMOVE_ALL_FRAME_TIMING_FROM_LIST = 409;
        public const int CMD_UI_SET_SORT_FRAME_TIMINGS = 410;
        /// <summary>
        /// This code (411) differs from FN_SET_HS_BIT_RATE_RPC (259) in the configuration group. A
        /// caller has to send the one that its target handler's switch lists.
        /// </summary>
        public const int FN_SET_HS_BIT_RATE = 411;
        public const int FN_INTERLACE = 412;
        public const int FN_SET_3D_PARMS = 413;
        public const int FN_SET_TIMING_MASTER = 414;
        public const int FN_TURN_CLK_ON_OFF_DURING_LP11 = 415;
        /// <summary>
        /// These two timing codes, 464 and 498, fall outside the 380 to 415 run. 498 even sits just
        /// above the DSC group's 496 and 497, so timing and DSC codes can't be told apart by range.
        /// </summary>
        public const int FN_SET_EXT_TRIGGER_EVT = 464;
        public const int FN_DUAL_INTERFACE_OPERATION = 498;

        // DSC configuration (UISetDSCConfig)
        public const int CMD_UI_SAVE_DSC_CONFIG = 416;
        public const int CMD_UI_POPULATE_DSC_CONFIG_FROM_LIST = 417;
        public const int CMD_UI_REMOVE_DSC_CONFIG_FROM_LIST = 418;
        public const int CMD_UI_REMOVE_ALL_DSC_CONFIG_FROM_LIST = 419;
        public const int CMD_UI_SET_SORT_DSC_CONFIGS = 420;
        /// <summary>
        /// From here the DSC setters continue straight after the five list commands, 416 to 420.
        /// The run ends at 431, and the last two DSC codes follow at 496 and 497.
        /// </summary>
        public const int FN_SET_SLICE_WIDTH = 421;
        public const int FN_SET_SLICE_HEIGHT = 422;
        public const int FN_SET_DSC_VERSION = 423;
        public const int FN_SET_SIMPLE_422 = 424;
        public const int FN_SET_NATIVE_422 = 425;
        public const int FN_SET_NATIVE_420 = 426;
        public const int FN_SET_CONFIG_FILENAME = 427;
        public const int CMD_UI_COMPRESS_FILE = 428;
        public const int CMD_UI_DECOMPRESS_FILE = 429;
        public const int FN_SET_USE_REC709 = 430;
        public const int FN_SET_USE_YUV_INPUT = 431;
        public const int FN_SET_USE_BLOCK_PRED = 496;
        public const int FN_ONE_CHUNK_PER_PACKET = 497;

        // Write memory (UISetTiming)
        public const int FN_SET_PARTITION_LENGTH = 928;
        public const int FN_SET_PARTITION_INTERVAL = 929;
        public const int FN_SET_IMAGE_DECODE_FORMAT = 930;
        public const int FN_REVERSE_RGB_BIT_ORDER = 931;

        // Instrument API functions that no handler of this program serves; they may still be
        // recorded in an RPC macro (IsAllowedNonMipiCmdInMacro).
        public const int CMD_UI_UPDATE_3D = 432;
        public const int CMD_UI_GET_FRAME_INFO = 433;
        public const int FN_SET_VIDEO_MODE_PARAMETERS = 434;
        public const int CMD_GET_WRITE_PERIOD_RANGE = 435;
        public const int FN_SET_IMAGE_DECOMPRESSION_CONFIG = 436;
        public const int FN_SET_IMAGE_SCALING_CONFIG = 437;
        public const int FN_SET_DIRECTION_3D = 438;
        public const int FN_SET_FRAME_UPDATE_3D = 439;

        // RPC macro definition (the RPC_MACRO_* commands)
        public const int CMD_START_MACRO = 640;
        /// <summary>
        /// The macro codes form one unbroken run from 640 to 643, starting with CMD_START_MACRO.
        /// </summary>
        public const int CMD_UI_SAVE_MACRO = 641;
        public const int CMD_UI_STOP_DEFINE_MACRO = 642;
        public const int CMD_UI_RESTART_DEFINE_MACRO = 643;

        // Target of the following RPC commands: this program or its slave (RPCTarget)
        public const int FN_SET_RPC_TARGET = 1290;
    }
}
