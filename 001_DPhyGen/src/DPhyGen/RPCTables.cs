namespace DPhyGenCtlRPC
{
    /// <summary>
    /// Result codes of the RPC, script and macro routines; errors are returned negated
    /// (-Err.FAIL), with the same numbers the rest of the program uses for them.
    /// </summary>
    public class Err
    {
        public const int NO_ERROR = 0;
        public const int DONE = 1;                      // FindMacroInfLoopSegment: infinite loop found
        public const int FAIL = 1;
        public const int INVALID_ARG = 108;
        public const int ABORTED = 114;
        public const int OUT_OF_MEMORY = 198;
        public const int BUFLEN = BelriTia.MyMarshal.ERR_ARG_TYPE;   // ParseArgs: argument missing or of another type
    }

    /// <summary>
    /// Commands RPCCallback serves itself before handing the rest to ProcessRPCCmd; a range no
    /// other RPC command uses.
    /// </summary>
    public class TOKENS
    {
        public const int UI_COMPUTE_DATA_COMPONENT_ECC = 1792;
        public const int UI_COMPUTE_DATA_COMPONENT_CRC = 1793;
        public const int UI_MACRO_END = 1794;
    }

    /// <summary>
    /// Option codes of SET_OPTION / GET_OPTION, the OPT_ values of RPCDefs that scripts name.
    /// </summary>
    public class GeneralOption
    {
        public const int OPT_LOOP = RPCDefs.OPT_LOOP_COMMANDS;
        public const int OPT_EXT_EVT_SET_PRU = RPCDefs.OPT_WAIT_ON_EXT_EVENT_TO_START;
        public const int OPT_DISABLE_EVENT_TIMEOUT = RPCDefs.OPT_DISABLE_EVENT_TIMEOUT;
        public const int OPT_INSERT_OK = RPCDefs.OPT_ENABLE_CMD_INSERTION;
        public const int OPT_ENABLE_VIDEO_MODE_IN_MACRO = RPCDefs.OPT_ENABLE_VIDEO_MODE_IN_MACROS;
        public const int OPT_SET_SINGLE_PKT_PER_HS_BURST = RPCDefs.OPT_SEND_SINGLE_PKT_PER_HS_BURST;
        public const int OPT_CLK_ON_B4_CMD = RPCDefs.OPT_CLOCK_ON_WHEN_SENDING_CMDS;
        public const int OPT_CLK_OFF_AFTER_HS = RPCDefs.OPT_CLOCK_OFF_AFTER_HS_BURST;
        public const int OPT_ENABLE_EOTP = RPCDefs.OPT_ENABLE_EOT_PKTS;
        public const int OPT_RAW_IS_BAYER = RPCDefs.OPT_ENCODE_RAW_FORMAT_AS_BAYER;
        public const int OPT_COMP_EXCEPTION_USE_PRED1 = RPCDefs.OPT_ALWAYS_USE_PREDICTOR1_FOR_COMPRESSION;
        public const int OPT_WM_PART_ENABLE = RPCDefs.OPT_ENABLE_WM_PARTITIONING;
        public const int OPT_ENABLE_IMAGE_SCALING = RPCDefs.OPT_ALLOW_IMAGE_RESCALING;
        public const int OPT_WM_QUANT = RPCDefs.OPT_WM_QUANTIZE_TO_LINE_LENGTH_MULTIPLE;
        public const int OPT_HOLD_TRAIL_TEST_MODE = RPCDefs.OPT_ENABLE_HOLD_TRAIL_TEST_MODE;
        public const int OPT_AUTO_SEND_PPS = RPCDefs.OPT_SEND_PPS_WITH_COMPRESSED_VIDEO;
        public const int OPT_ENABLE_DSI_SCRAMBLING = RPCDefs.OPT_ENABLE_DSI_SCRAMBLING;
        public const int OPT_ENABLE_CSI_SCRAMBLING = RPCDefs.OPT_ENABLE_CSI_SCRAMBLING;
        public const int OPT_BTA_ON_ALL_ACTIVE_LANES = RPCDefs.OPT_SEND_BTA_ON_ALL_ACTIVE_LANES;
    }

    /// <summary>
    /// Receiver of RPC commands set by FN_SET_RPC_TARGET (0 or 1).
    /// </summary>
    public class RPCTarget
    {
        public const int SLAVE = 1;
    }

    public class BaseResp
    {
        public const int FAILCODE = RPCBaseErrs.RPC_FAILED;     // a command's precondition failed
    }

    public class Dphy2Err
    {
        /// <summary>
        /// Errors of RPCCallback and its argument parsing, the codes UIGetArgs returns for the
        /// same cases.
        /// </summary>
        public class Err
        {
            public const int GENERIC = -1;
            public const int BAD_RPC_CMD = -172;        // arguments can't be parsed
            public const int BAD_ARG = -176;            // argument missing or of another type
        }
    }
}
