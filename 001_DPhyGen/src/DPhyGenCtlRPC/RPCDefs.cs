/*
 * Integer constants shared by the RPC layer: option and parameter indices, video format codes, DSI
 * and CSI packet command codes, non-packet sequencer codes, reply codes, one-byte DCS command
 * values, and a table of non-packet command names. Nothing is computed at run time except the OPT_
 * values, which are chained off OPT_LOOP_COMMANDS. The DSI and CSI packet codes sit in the 0x400
 * and 0x500 blocks, so RPCScript.AddCmdCodeVC can recognise them by bits 8 to 11 and merge a
 * virtual channel into them. Codes outside those two blocks pass through it unchanged.
 */
namespace DPhyGenCtlRPC
{
    /// <summary>
    /// The members are public const ints, so C# compiles their values into every assembly that
    /// references them; after a value changes here, those assemblies must be rebuilt to pick it up.
    /// </summary>
    public class RPCDefs
    {
        /// <summary>
        /// Bit-order selector with two values, 0 and 1; no other value has a constant here.
        /// </summary>
        public const int WM_BIT_ORDER_LEGACY = 0;
        public const int WM_BIT_ORDER_DCS_ANNEX_A = 1;

        /// <summary>
        /// Four dual-interface modes numbered 0 to 3 with no gaps, so a mode can be range-checked
        /// as 0 &lt;= mode &lt;= DUAL_IF_MODE_EVEN_ODD_PIXEL.
        /// </summary>
        public const int DUAL_IF_MODE_CLONE_IMAGE = 0;
        public const int DUAL_IF_MODE_DUAL_IMAGE = 1;
        public const int DUAL_IF_MODE_LEFT_RIGHT_IMAGE = 2;
        public const int DUAL_IF_MODE_EVEN_ODD_PIXEL = 3;

        /// <summary>
        /// Sublink modes 0 to 2 reuse the numbers of the first three dual-interface modes but form
        /// a separate set, so a value from one group means nothing in the other.
        /// </summary>
        public const int SUBLINK_CLONE_IMAGE = 0;
        public const int SUBLINK_UNIQUE_IMAGE = 1;
        public const int SUBLINK_PARTITION_IMAGE = 2;

        /// <summary>
        /// Active-side selector: 0 and 1 pick one side each, and 2 picks both.
        /// </summary>
        public const int ACTIVE_MASTER = 0;
        public const int ACTIVE_SLAVE = 1;
        public const int ACTIVE_MASTER_SLAVE = 2;

        /// <summary>
        /// Mode selector 0 to 2, where 0 is named as the default rather than as LP or HS.
        /// </summary>
        public const int DT_DEFAULT = 0;
        public const int DT_LP = 1;
        public const int DT_HS = 2;

        /// <summary>
        /// Standard selector values 0 and 1; these are plain enum values, not the 0x400 and 0x500
        /// block masks defined further down.
        /// </summary>
        public const int STD_DSI = 0;
        public const int STD_CSI = 1;

        /// <summary>
        /// Four selector values, 0 to 3, one for each quantity named by its suffix.
        /// </summary>
        public const int MASTER_LINE_TIME = 0;
        public const int MASTER_PIX_CLK = 1;
        public const int MASTER_FRAME_RATE = 2;
        public const int MASTER_HS_BIT_RATE = 3;

        /// <summary>
        /// 3D parameter indices run 0 to 6. PARAM_3D_COUNT is 7, one past the last index, so it can
        /// size an array of them or bound a loop over them.
        /// </summary>
        public const int PARAM_3D_ENABLE = 0;
        public const int PARAM_3D_STREAM_MODE = 1;
        public const int PARAM_3D_DISPLAY_ORIENTATION = 2;
        public const int PARAM_3D_LR_ORDER = 3;
        public const int PARAM_3D_FORMAT = 4;
        public const int PARAM_3D_VSYNC = 5;
        public const int PARAM_3D_INTER_FRAME_VACT = 6;
        public const int PARAM_3D_COUNT = 7;

        /// <summary>
        /// Values for the 3D orientation, left/right order and 3D format parameters: the first two
        /// groups are 0 or 1, and the formats are 0 to 2.
        /// </summary>
        public const int PORTRAIT_MODE = 0;
        public const int LANDSCAPE_MODE = 1;

        public const int LEFT_FIRST = 0;
        public const int RIGHT_FIRST = 1;

        public const int FORMAT_3D_LINE = 0;
        public const int FORMAT_3D_FRAME = 1;
        public const int FORAMT_3D_PIXEL = 2;


        /* Controller options */
        public const int OPT_LOOP_COMMANDS = 1;
        /// <summary>
        /// Each option is OPT_LOOP_COMMANDS plus an offset, so the options run 1 to 19 with no
        /// gaps: OPT_WAIT_ON_EXT_EVENT_TO_START is 2 and OPT_SEND_BTA_ON_ALL_ACTIVE_LANES is 19. No
        /// option is 0, and changing OPT_LOOP_COMMANDS shifts every option with it.
        /// </summary>
        public const int OPT_WAIT_ON_EXT_EVENT_TO_START = OPT_LOOP_COMMANDS + 1;
        public const int OPT_DISABLE_EVENT_TIMEOUT = OPT_LOOP_COMMANDS + 2;
        public const int OPT_ENABLE_CMD_INSERTION = OPT_LOOP_COMMANDS + 3;
        public const int OPT_ENABLE_VIDEO_MODE_IN_MACROS = OPT_LOOP_COMMANDS + 4;
        public const int OPT_SEND_SINGLE_PKT_PER_HS_BURST = OPT_LOOP_COMMANDS + 5;

        public const int OPT_CLOCK_ON_WHEN_SENDING_CMDS = OPT_LOOP_COMMANDS + 6;
        public const int OPT_CLOCK_OFF_AFTER_HS_BURST = OPT_LOOP_COMMANDS + 7;
        public const int OPT_ENABLE_EOT_PKTS = OPT_LOOP_COMMANDS + 8;
        public const int OPT_ENCODE_RAW_FORMAT_AS_BAYER = OPT_LOOP_COMMANDS + 9;
        public const int OPT_ALWAYS_USE_PREDICTOR1_FOR_COMPRESSION = OPT_LOOP_COMMANDS + 10;

        public const int OPT_ENABLE_WM_PARTITIONING = OPT_LOOP_COMMANDS + 11;
        public const int OPT_ALLOW_IMAGE_RESCALING = OPT_LOOP_COMMANDS + 12;
        public const int OPT_WM_QUANTIZE_TO_LINE_LENGTH_MULTIPLE = OPT_LOOP_COMMANDS + 13;
        public const int OPT_ENABLE_HOLD_TRAIL_TEST_MODE = OPT_LOOP_COMMANDS + 14;
        public const int OPT_SEND_PPS_WITH_COMPRESSED_VIDEO = OPT_LOOP_COMMANDS + 15;
        public const int OPT_ENABLE_DSI_SCRAMBLING = OPT_LOOP_COMMANDS + 16;
        public const int OPT_ENABLE_CSI_SCRAMBLING = OPT_LOOP_COMMANDS + 17;
        public const int OPT_SEND_BTA_ON_ALL_ACTIVE_LANES = OPT_LOOP_COMMANDS + 18;
        /*****************************************************/
        

	/* Video Formats */
	    public const int FMT_RGB565_16 = 1;
	    /// <summary>
	    /// Format codes are not contiguous (1 to 4, 11, 13, 23 to 26, 33), so a simple range check
	    /// cannot validate a format, and using one as an array index leaves unused slots.
	    /// </summary>
	    public const int FMT_RGB666_18 = 2;
	    public const int FMT_RGB666_24 = 3;
	    public const int FMT_RGB888_24 = 4;

	    public const int FMT_YCBCR_420_12 = 11;
	    public const int FMT_YCBCR_422_16 = 13;

	    public const int FMT_RGB101010_30 = 23;
	    public const int FMT_RGB121212_36 = 24;
	    public const int FMT_YCBCR_422_LOOSE_20 = 25;
	    public const int FMT_YCBCR_422_24 = 26;

	    public const int FMT_DSC_COMPRESSED = 33;

	    /// <summary>
	    /// Bits 8 to 11 of a command code select its block: 0x4 for DSI packets and 0x5 for CSI
	    /// packets. AddCmdCodeVC compares cmdCode &amp; 0x0f00 against these two values, and
	    /// STD_CMD_MASK is that same 0x0f00 mask.
	    /// </summary>
	    public const int DSI_CMD_MASK = 0x400;
	    public const int CSI_CMD_MASK = 0x500;
	    public const int STD_CMD_MASK = 0xf00;

        /****************************************************************
         * D-PHY Parameters.
         ****************************************************************/
        public const int DPHY_PARAM_HS_PREPARE = 0;
        /// <summary>
        /// D-PHY parameter indices run 0 to 17 with no gaps, from HS_PREPARE to ALT_CAL.
        /// </summary>
        public const int DPHY_PARAM_HS_ZERO = 1;
        public const int DPHY_PARAM_HS_TRAIL = 2;
        public const int DPHY_PARAM_HS_EXIT = 3;
        public const int DPHY_PARAM_CLK_PREPARE = 4;
        public const int DPHY_PARAM_CLK_ZERO = 5;
        public const int DPHY_PARAM_CLK_TRAIL = 6;
        public const int DPHY_PARAM_CLK_PRE = 7;
        public const int DPHY_PARAM_CLK_POST = 8;
        public const int DPHY_PARAM_TA_GO = 9;
        public const int DPHY_PARAM_TA_GET = 10;
        public const int DPHY_PARAM_WAKEUP = 11;
        public const int DPHY_PARAM_HS_IDLE_POST = 12;
        public const int DPHY_PARAM_HS_IDLE_CLKHS0 = 13;
        public const int DPHY_PARAM_HS_IDLE_PRE = 14;
        public const int DPHY_PARAM_PREAMBLE = 15;
        public const int DPHY_PARAM_SKEW_CAL = 16;
        public const int DPHY_PARAM_ALT_CAL = 17;


        /// <summary>
        /// Blanking mode selector with values 0 to 2.
        /// </summary>
        public const int AUTO_BLANK_MODE = 0;
        public const int LP11_BLANK_MODE = 1;
        public const int HS_BLANK_MODE = 2;

        /// <summary>
        /// Trigger actions start at 1, so 0 is none of them.
        /// </summary>
        public const int TRIG_CMD_LOW = 1;
        public const int TRIG_CMD_HIGH = 2;
        public const int TRIG_CMD_TOGGLE = 3;
        public const int TRIG_CMD_PULSE = 4;


        /// <summary>
        /// The DSI packet codes all lie between 1025 and 1086 (0x401 to 0x43E), so each has 0x4 in
        /// bits 8 to 11. AddCmdCodeVC therefore treats them as DSI and allows VC 0 to 3. They are
        /// not listed in numeric order.
        /// </summary>
        public const int VSYNC_START = 1025;
        public const int VSYNC_END = 1041;
        public const int HSYNC_START = 1057;
        public const int HSYNC_END = 1073;
        public const int EOT_PKT = 1032;
        public const int COLOR_MODE_OFF = 1026;
        public const int COLOR_MODE_ON = 1042;
        public const int SHUT_DOWN_PERIPHERAL = 1058;
        public const int TURN_ON_PERIPHERAL = 1074;
        public const int DCS_READ = 1030;
        public const int GENERIC_SHORT_WRITE = 1027;
        public const int GENERIC_READ = 1028;
        public const int DCS_SHORT_WRITE = 1029;
        public const int SET_MAX_RETURN_PKT_SIZE = 1079;
        public const int SCRAMBLING_MODE = 1063;
        public const int DSI_NULL_PKT = 1033;
        public const int DSI_BLANKING_PKT = 1049;
        public const int GENERIC_LONG_WRITE = 1065;
        public const int DCS_LONG_WRITE = 1081;
        public const int PACKED_PIXEL_STREAM_565 = 1038;
        public const int PACKED_PIXEL_STREAM_666 = 1054;
        public const int LOOSE_PIXEL_STREAM_666 = 1070;
        public const int PACKED_PIXEL_STREAM_888 = 1086;
        public const int LOOSE_PIXEL_STREAM_20_YCBCR_422 = 1036;
        public const int PACKED_PIXEL_STREAM_24_YCBCR_422 = 1052;
        public const int PACKED_PIXEL_STREAM_16_YCBCR_422 = 1068;
        public const int PACKED_PIXEL_STREAM_101010 = 1037;
        public const int PACKED_PIXEL_STREAM_121212 = 1053;
        public const int PACKED_PIXEL_STREAM_12_YCBCR_420 = 1085;
        public const int COMPRESSED_PIXEL_STREAM = 1035;
        public const int COMPRESSION_MODE = 1031;
        public const int PICTURE_PARAMETER_SET = 1034;


        /// <summary>
        /// EXECUTE_QUEUE is 1046 (0x416), inside the DSI block, so AddCmdCodeVC merges a VC into it
        /// as well.
        /// </summary>
        public const int EXECUTE_QUEUE = 1046;


        /* Generic CSI-2 Commands */
        public const int FRAME_START = 1280;
        /// <summary>
        /// The CSI codes are 1280 to 1335 (0x500 to 0x537), plus the RAW_COMPRESSED codes 1524 to
        /// 1529 (0x5F4 to 0x5F9). All have 0x5 in bits 8 to 11, so AddCmdCodeVC treats them as CSI
        /// and allows VC 0 to 15.
        /// </summary>
        public const int FRAME_END = 1281;
        public const int LINE_START = 1282;
        public const int LINE_END = 1283;
        public const int GENERIC_SHORT_PKT1 = 1288;
        public const int GENERIC_SHORT_PKT2 = 1289;
        public const int GENERIC_SHORT_PKT3 = 1290;
        public const int GENERIC_SHORT_PKT4 = 1291;
        public const int GENERIC_SHORT_PKT5 = 1292;
        public const int GENERIC_SHORT_PKT6 = 1293;
        public const int GENERIC_SHORT_PKT7 = 1294;
        public const int GENERIC_SHORT_PKT8 = 1295;
        public const int CSI_NULL_PKT = 1296;
        public const int CSI_BLANKING_PKT = 1297;
        public const int CSI_LONG_PKT = 1298;
        public const int PIXEL_STREAM_YUV420L_8 = 1306;
        public const int PIXEL_STREAM_YUV422_8 = 1310;
        public const int PIXEL_STREAM_YUV422_10 = 1311;
        public const int PIXEL_STREAM_RGB444 = 1312;
        public const int PIXEL_STREAM_RGB555 = 1313;
        public const int PIXEL_STREAM_RGB565 = 1314;
        public const int PIXEL_STREAM_RGB666 = 1315;
        public const int PIXEL_STREAM_RGB888 = 1316;
        public const int PIXEL_STREAM_RAW6 = 1320;
        public const int PIXEL_STREAM_RAW7 = 1321;
        public const int PIXEL_STREAM_RAW8 = 1322;
        public const int PIXEL_STREAM_RAW10 = 1323;
        public const int PIXEL_STREAM_RAW12 = 1324;
        public const int PIXEL_STREAM_RAW14 = 1325;
        public const int PIXEL_STREAM_RAW16 = 1326;
        public const int PIXEL_STREAM_RAW20 = 1327;
        public const int USER_8BIT_TYPE1 = 1328;
        public const int USER_8BIT_TYPE2 = 1329;
        public const int USER_8BIT_TYPE3 = 1330;
        public const int USER_8BIT_TYPE4 = 1331;
        public const int USER_8BIT_TYPE5 = 1332;
        public const int USER_8BIT_TYPE6 = 1333;
        public const int USER_8BIT_TYPE7 = 1334;
        public const int USER_8BIT_TYPE8 = 1335;
        public const int RAW_COMPRESSED_10_8_10 = 1524;
        public const int RAW_COMPRESSED_10_7_10 = 1525;
        public const int RAW_COMPRESSED_10_6_10 = 1526;
        public const int RAW_COMPRESSED_12_8_12 = 1527;
        public const int RAW_COMPRESSED_12_7_12 = 1528;
        public const int RAW_COMPRESSED_12_6_12 = 1529;


        /// <summary>
        /// Non-packet codes 0x102 to 0x124 have 0x1 in bits 8 to 11, which matches neither block
        /// mask, so AddCmdCodeVC leaves them unchanged whatever VC is passed.
        /// </summary>
        public const int SEND_BTA = 0x102;
        public const int RESET_TRIGGER = 0x104;
        public const int TRIGGER1 = 0x105;
        public const int TRIGGER2 = 0x106;
        public const int TRIGGER3 = 0x107;
        public const int ESCAPE = 0x108;
        public const int LP_DELAY = 0x109;
        public const int ULPS = 0x10A;
        public const int WAIT_FOR_BTA = 0x10C;
        public const int CLOCK_ON = 0x10D;
        public const int CLOCK_OFF = 0x10E;
        public const int WAIT_EXT_EVENT = 0x110;
        public const int CMD_INSERTION_POINT = 0x112;
        public const int ASSERT_TRIG = 0x113;
        public const int LP_DELAY_TO_POS = 0x114;
        public const int MARK_ZERO_POS = 0x115;
        public const int PRBS9_SEQ = 0x116;
        public const int PRBS11_SEQ = 0x117;
        public const int PRBS18_SEQ = 0x118;
        public const int TGR_DATA_SEQ = 0x119;
        public const int TGR_BIT_SEQ = 0x11A;
        public const int FILE_COMMAND = 0x11C;
        public const int SKEW_CALIBRATION = 0x11D;
        public const int LP_DELAY_UI = 0x11E;
        public const int LP_DELAY_TO_POS_UI = 0x11F;
        /// <summary>
        /// LOOP_START and START_LOOP share the value 0x120, and LOOP_END and END_LOOP share 0x121.
        /// Either name works, but a C# switch cannot list both names of a pair as separate case
        /// labels.
        /// </summary>
        public const int LOOP_START = 0x120;
        public const int START_LOOP = 0x120;
        public const int LOOP_END = 0x121;
        public const int END_LOOP = 0x121;
        public const int PG_FILE = 0x122;
        public const int HS_IDLE = 0x123;
        public const int ALT_CALIBRATION = 0x124;

        /// <summary>
        /// Reply and custom codes 0x1F5 to 0x1FD are also in the 0x1 block, so AddCmdCodeVC does
        /// not give them a VC either.
        /// </summary>
        public const int GENERIC_SHORT_READ_RESPONSE = 0x1F5;
        public const int GENERIC_LONG_READ_RESPONSE = 0x1F6;
        public const int DCS_SHORT_READ_RESPONSE = 0x1F7;
        public const int DCS_LONG_READ_RESPONSE = 0x1F8;
        public const int ACK_AND_ERROR_REPORT = 0x1F9;
        public const int CUSTOM_LONG_COMMAND = 0x1FA;
        public const int CUSTOM_COMMAND = 0x1FC;
        public const int RPC_SCRIPT = 0x1FD;

        // DCS commands
        public const int ENTER_IDLE_MODE = 0x39;
        public const int ENTER_INVERT_MODE = 0x21;
        public const int ENTER_NORMAL_MODE = 0x13;
        public const int ENTER_PARTIAL_MODE = 0x12;
        public const int ENTER_SLEEP_MODE = 0x10;
        public const int EXIT_IDLE_MODE = 0x38;
        public const int EXIT_INVERT_MODE = 0x20;
        public const int EXIT_SLEEP_MODE = 0x11;
        public const int NOP = 0x00;
        public const int SET_DISPLAY_OFF = 0x28;
        public const int SET_DISPLAY_ON = 0x29;
        public const int SET_TEAR_OFF = 0x34;
        public const int SOFT_RESET = 0x01;



        public const int SET_ADDRESS_MODE = 0x36;
        public const int SET_3D_CONTROL = 0x3D;
        public const int SET_GAMMA_CURVE = 0x26;
        public const int SET_PIXEL_FORMAT = 0x3A;
        public const int SET_TEAR_ON = 0x35;
        public const int SET_VSYNC_TIMING = 0x40;
        public const int WRITE_CONTROL_DISPLAY = 0x53;
        public const int WRITE_POWER_SAVE = 0x55;
        public const int GET_ADDRESS_MODE = 0x0B;
        public const int GET_3D_CONTROL = 0x3F;
        public const int GET_COMPRESSION_MODE = 0x03;
        public const int GET_BLUE_CHANNEL = 0x08;
        public const int GET_DIAGNOSTIC_RESULT = 0x0F;
        public const int GET_DISPLAY_MODE = 0x0D;
        public const int GET_GREEN_CHANNEL = 0x07;
        public const int GET_PIXEL_FORMAT = 0x0C;
        public const int GET_POWER_MODE = 0x0A;
        public const int GET_RED_CHANNEL = 0x06;
        public const int GET_SCANLINE = 0x45;
        public const int GET_SIGNAL_MODE = 0x0E;
        public const int READ_DDB_CONTINUE = 0xA8;
        public const int READ_DDB_START = 0xA1;
        public const int READ_MEMORY_CONTINUE = 0x3E;
        public const int READ_MEMORY_START = 0x2E;
        public const int READ_PPS_CONTINUE = 0xA9;
        public const int READ_PPS_START = 0xA2;
        public const int GET_CABC_MIN_BRIGHTNESS = 0x5F;
        public const int GET_CONTROL_DISPLAY = 0x54;
        public const int GET_DISPLAY_BRIGHTNESS = 0x52;
        public const int GET_ERROR_COUNT_ON_DSI = 0x05;
        public const int GET_IMAGE_CHECKSUM_CT = 0x15;
        public const int GET_IMAGE_CHECKSUM_RGB = 0x14;
        public const int GET_POWER_SAVE = 0x56;
        public const int SET_SCROLL_START = 0x37;
        public const int SET_TEAR_SCANLINE = 0x44;
        public const int SET_COLUMN_ADDRESS = 0x2A;
        public const int SET_PAGE_ADDRESS = 0x2B;
        public const int SET_PARTIAL_COLUMNS = 0x31;
        public const int SET_PARTIAL_ROWS = 0x30;
        public const int SET_SCROLL_AREA = 0x33;
        public const int SET_CABC_MIN_BRIGHTNESS = 0x5E;
        public const int SET_DISPLAY_BRIGHTNESS = 0x51;
        public const int WRITE_LUT = 0x2D;
        public const int WRITE_MEMORY_CONTINUE = 0x3C;
        public const int WRITE_MEMORY_START = 0x2C;

        /// <summary>
        /// Twenty-nine names spelled exactly like constants in this class: the 0x1xx non-packet
        /// names plus RPC_SCRIPT. They are plain strings, so renaming a constant does not update
        /// this list.
        /// </summary>
        public static string[] NonPktCmds = new[]{
                "SEND_BTA","RESET_TRIGGER","TRIGGER1","TRIGGER2","TRIGGER3","ESCAPE","LP_DELAY","ULPS","WAIT_FOR_BTA",
                "CLOCK_ON","CLOCK_OFF","WAIT_EXT_EVENT","CMD_INSERTION_POINT","ASSERT_TRIG","LP_DELAY_TO_POS","MARK_ZERO_POS",
                "PRBS9_SEQ","PRBS11_SEQ","PRBS18_SEQ","TGR_DATA_SEQ","TGR_BIT_SEQ","FILE_COMMAND","SKEW_CALIBRATION",
                "LP_DELAY_UI","LP_DELAY_TO_POS_UI","LOOP_START","LOOP_END","PG_FILE","RPC_SCRIPT"
        };

    }



}
