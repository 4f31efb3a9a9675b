/*
 * Holds the numeric vocabulary for driving the board's FPGA: register-file indices, module IDs,
 * single-bit control and status masks, start bits of multi-bit fields, and a few record and buffer
 * sizes. Every member is a const int, so code reads them as FPGA.NAME and the class carries no
 * state of its own. Masks are powers of two such as 0x40 and can be combined with OR and tested
 * with AND. Names ending in 0 with small plain values, such as 7 or 16, mark where a field begins
 * rather than a bit to set. Several names share one value, so a number alone cannot always be
 * traced back to a single name.
 */
using System.Windows.Forms;
using BelriTia;

public class FPGA
{
    // index the the register file...
    public const int DBG_CNT_INX          = 3;
    /// <summary>
    /// Indices below 128 carry control or setup names. The block starting at MAGIC_INX = 128
    /// carries status, version and read-data names. GND_INX = 255 is the largest index a single
    /// byte can hold.
    /// </summary>
    public const int HOST_CTL_INX         = 4;
    public const int HOST_MEMIO_CTL_INX   = 19;
    public const int TP_SEL_INX           = 20;
    public const int GLOBAL_CTL_INX       = 21;
    public const int ADDR_INX             = 28;
    public const int ADC_CTL_INX          = 29;
    /// <summary>
    /// PG_EMB_CTL_BASE_INX opens a run of indices. The next named index is SESSION_ID_INX = 47, so
    /// indices 31 to 46 have no PG name here.
    /// </summary>
    public const int PG_EMB_CTL_BASE_INX  = 30;
    public const int SESSION_ID_INX       = 47;
    public const int MEASCLK_CTL_INX      = 53;
    public const int MEASCLK_CNT_INX      = 54;
    public const int TX_RECONFIG_INX      = 60;
    public const int RX_RECONFIG_INX      = 62;
    public const int DLY_CTL_INX          = 63;
    public const int RX_DESERIAL_INX      = 64;
    public const int PROCESS_CTL_INX      = 65;
    public const int REPL_CTL_INX         = 66;
    public const int INSERT_BLK_INX       = 67;
    public const int DUT_RESP_INX         = 68;
    public const int INSERT_BLK_LEN_INX   = 69;
    public const int LANE_MAP_INX         = 70;
    public const int PROC_CAPT_FIFO_INX   = 71;
    public const int LANE_STATE_INX       = 72;
    public const int CAPT_CTL_INX         = 73;
    public const int WDATA_INX            = 74;
    public const int CROSS_CTL_INX        = 84;
    public const int CROSS_DLY_INX        = 85;
    public const int LANE_RECV_INX        = 86;
    public const int LP_MODE_DETECT_INX   = 87;
    public const int IOEXPAND_CTL_INX     = 88;
    public const int AMP_CTL_INX          = 89;

    public const int MAGIC_INX            = 128;
    public const int VERSION_INX          = 129;
    public const int ABUS_INX             = 130;
    public const int DBUS_INX             = 131;
    public const int BUS_CTL_INX          = 132;
    public const int STATUS_INX           = 134;
    public const int MODULE_STATUS_INX    = 135;
    public const int TP_DATA_INX          = 139;
    public const int RDATA_INX            = 140;
    public const int RX_RECONFIG_STATUS_INX = 150;
    public const int TX_RECONFIG_STATUS_INX = 151;
    public const int RX_DESERIAL_STATUS_INX = 152;
    public const int ADC_DATA_INX         = 153;
    public const int DUT_RESP_STATUS_INX  = 154;
    public const int GUTS_STATUS_INX      = 155;
    public const int GLOBAL_STATUS_INX    = 156;
    /// <summary>
    /// PG_EMB_STATUS_BASE_INX = 160 opens a second run that stops before MEAS_CLKS_CNT_INX = 179.
    /// The DDR status indices further down take 160 to 162 from that same range.
    /// </summary>
    public const int PG_EMB_STATUS_BASE_INX = 160;
    public const int MEAS_CLKS_CNT_INX    = 179;
    public const int GND_INX            = 255;

    /// <summary>
    /// Module IDs run from 0 up to DUMMY_ID = 126, with gaps. PG_EMB_BASE_ID = 20 opens a run up to
    /// PROCPGREC_ID = 30, and the DDR IDs LOADER_ID to PG_EMB_ID (20 to 27) fall inside it.
    /// </summary>
    public const int REGFILE_ID             = 0;
    public const int CLKCTL_ID              = 1;
    public const int LPCTN_ID               = 2;
    public const int DDSCTL_ID              = 3;
    public const int VOLTCTL_ID             = 6;
    public const int SYMTOSTATE_ID          = 10;
    public const int PGRECPART_ID           = 11;
    public const int BLKINSERT_ID           = 14;
    public const int BLKINSERTMEM_ID        = 15;
    public const int TX_SERIAL_ID           = 16;
    public const int BTADET_ID              = 17;
    public const int DUTRESP_ID             = 18;
    public const int WAIT_EVT_ID            = 19;
    public const int PG_EMB_BASE_ID         = 20;
    public const int PROCPGREC_ID           = 30;
    public const int TRIG_ID                = 31;
    public const int SEGPACK_ID             = 32;
    public const int PG_FRONT_END_ID        = 34;
    public const int DLY_PROG_ID            = 35;
    public const int WAIT_EVT2_ID           = 36;
    public const int LANE_MAP_ID            = 37;
    public const int CROSS_RECV_ID          = 38;
    public const int SYNC_MGR_ID            = 39;
    public const int RX_DESERIAL_ID         = 40;
    public const int LANE_RECV_ID           = 41;
    public const int LP_MODE_DETECT_ID      = 42;
    /// <summary>
    /// IOEXPAND_ID and LP_MODE_DETECT_ID are both 42, so a C# switch over these IDs cannot give
    /// them separate case labels.
    /// </summary>
    public const int IOEXPAND_ID            = 42;
    public const int AMP_CTL_ID             = 43;

    public const int GUTS_ID                = 57;
    public const int REGFILE_IN_ID          = 58;
    public const int REGFILE_BUS_ID         = 59;
    public const int REGFILE_FIN_ID         = 60;
    public const int REGFILE_FOUT_ID        = 61;
    public const int REGFILE_DATA_ID        = 62;
    public const int MEASCLKS_ID            = 89;
    public const int DUMMY_ID               = 126;

    // CTLG control bits (Address WCTLA0_B0)...
    public const int GUI_RESET_BIT          = 0x1;

    // CTLG control bits (ADDR WCTLA0_B1)...
    public const int GUI_HAS_CONTROL_BIT    = 0x4;

    // WCTLA1_B0 (ADDR 1)...
    public const int STATUS_RESET_BIT       = 0x8;

    // CLKCTN_CTL (addr 4)...
    public const int RESET_CTN              = 0x10;
    /// <summary>
    /// RESET_CTN, READ_CTN_STATUS and DDS_FTW_WRITE are distinct bits 4 to 6. All three together OR
    /// to 0x70 without overlapping.
    /// </summary>
    public const int READ_CTN_STATUS        = 0x20;
    public const int DDS_FTW_WRITE          = 0x40;

    // REG_TP_LANE_SEL (ADDR 20)...
    public const int TP_LANE_SEL0           = 7;
    /// <summary>
    /// TP_LANE_SEL0 = 7 and SUBLINK_MASK0 = 9 are start bits, not masks. The gap of two between
    /// them leaves a two-bit lane select, so lane 3 sits as 3 &lt;&lt; 7 = 0x180.
    /// </summary>
    public const int SUBLINK_MASK0          = 9;

    // HOST_GUTS_CTL (ADDR 4)...
    public const int GEN_SIM_DATA           = 0x100000;
    /// <summary>
    /// GEN_SIM_DATA through WRITE_THRESH1_DAC occupy bits 20, 21 and 27 to 31 of HOST_CTL. Bits 0
    /// to 19 and 22 to 26 stay free of these flags.
    /// </summary>
    public const int GEN_SIM_HS_MODE        = 0x200000;
    public const int HOST_FLUSH             = 0x8000000;
    public const int READ_EEPROM            = 0x10000000;
    public const int WRITE_EEPROM           = 0x20000000;
    public const int WRITE_THRESH0_DAC      = 0x40000000;
    /// <summary>
    /// 0x80000000 is larger than int.MaxValue, so unchecked keeps the bit pattern and the constant
    /// equals int.MinValue (-2147483648). A test such as (v &amp; WRITE_THRESH1_DAC) != 0 still
    /// works. Checking the masked result with &gt; 0 would see a negative number.
    /// </summary>
    public const int WRITE_THRESH1_DAC      = unchecked((int)0x80000000);

    // TX_RECONFIG_CTL/RX_RECONFIG_CTL REGFILE register (Arch: WCTLC1_B0/WCTLC1_B1)...
    public const int RX_DIGITAL_RESET      = 0x1;
    /// <summary>
    /// These three resets use bits 0 to 2. The set filed under the same register name from
    /// HOST_RECONFIG onward starts at bit 8.
    /// </summary>
    public const int RX_ANALOG_RESET       = 0x2;
    public const int RX_PLL_RESET          = 0x4;

    // TX_RECONFIG_STATUS/RX_RECONFIG_STATUS REGFILE register (Arch: WCTLC1_B3/WCTLC1_B4)...
    public const int STATUS_TX_PLL_LOCKED  = 0x1;
    /// <summary>
    /// STATUS_TX_PLL_LOCKED and STATUS_RX_PLL_LOCKED have the same values as TX_PLL_LOCKED and
    /// RX_PLL_LOCKED under PG_FRONT_END.
    /// </summary>
    public const int STATUS_RX_PLL_LOCKED  = 0x2;
    /// <summary>
    /// GP_INPUT0 = 5 and GP_OUTPUT0 = 7 are start bits. The same values appear again as GPINPUT0
    /// and GPOUTPUT0.
    /// </summary>
    public const int GP_INPUT0             = 5;
    public const int GP_OUTPUT0            = 7;
    /// <summary>
    /// STATUS_JUMPERS0 to STATUS_JUMPERS3 are the masks 1 &lt;&lt; 12 through 1 &lt;&lt; 15. These
    /// are the same four bits that JUMPERS0 = 12 addresses as one field, so (status &gt;&gt; 12)
    /// &amp; 0xF reads all four at once; 0x5000 gives 5.
    /// </summary>
    public const int STATUS_JUMPERS0       = 0x1000;
    public const int STATUS_JUMPERS1       = 0x2000;
    public const int STATUS_JUMPERS2       = 0x4000;
    public const int STATUS_JUMPERS3       = 0x8000;

    // PROCESS_CTL (Arch: WCTLE2_B0)..
    public const int PC_ACT_LANE0                = 0;
    /// <summary>
    /// PC_ACT_LANE0 = 0 is a start bit. The first flag, PC_FORCE_ALL_LP11, is 0x4, so only bits 0
    /// and 1 remain below it.
    /// </summary>
    public const int PC_FORCE_ALL_LP11           = 0x4;
    public const int PC_CONFIG                   = 0x8;
    public const int PC_WRITE_HOST_RESET_REC     = 0x10;
    public const int PC_RESET_PG_FRONT_END       = 0x20;
    public const int PC_HOST_EVT                 = 0x40;
    public const int PC_HIZ_CLOCK_LANE           = 0x80;
    public const int PC_READ_PROC_STATS          = 0x100;
    public const int PC_WRITE_BTA_RESP_TIMEOUT   = 0x200;
    public const int PC_WRITE_EXT_EVT_TIMEOUT    = 0x400;
    public const int PC_HOST_TRIG                = 0x800;
    public const int PC_ENABLE_WAIT_EVENTS       = 0x1000;
    public const int PC_WRITE_BTA_ACK_TIMEOUT    = 0x2000;
    public const int PC_LOW_SPEED_DLY_SEL        = 0x4000;
    public const int PC_TRIGOUT_STREAM_SEL       = 0x8000;
    public const int PC_WRITE_TRIG_PULSE_CNT     = 0x10000;
    public const int PC_WRITE_TRIG_CMD           = 0x20000;
    public const int PC_RESET_FIFO_OUT           = 0x40000;
    public const int PC_BTA_ON_ACT_LANES         = 0x80000;
    public const int PC_FORCE_OUTPUT_PATTERN     = 0x100000;
    public const int PC_FORCE_FLOP_CLK           = 0x200000;
    public const int PC_FLOP_CLK_SENSE           = 0x400000;
    public const int PC_RESET_WAIT_EVT_STATE     = 0x800000;
    public const int PC_READ_WAIT_EVT_STATE      = 0x1000000;
    public const int PC_READ_PART_PG_STATS       = 0x2000000;
    public const int PC_SUPPRESS_FLOP_CLK        = 0x4000000;
    public const int PC_PG_EVT3                  = 0x8000000;
    public const int PC_PG_EVT4                  = 0x10000000;
    public const int PC_PG_EVT5                  = 0x20000000;
    public const int PC_PIPE_RESET               = 0x40000000;
    /// <summary>
    /// Like WRITE_THRESH1_DAC, this is bit 31 and its int value is negative. With it, the
    /// PROCESS_CTL masks cover every bit from 2 through 31, one bit per name.
    /// </summary>
    public const int PC_RESET_FIFO_UNDERFLOW_DETECT = unchecked((int)0x80000000);

    // LANE_STATE (Arch: WCTLE3_B0)...
    // DUT_RESP_STATUS (Arch: WCTLE4_B0)...
    public const int DUT_RESP_FIFO_EMPTY        = 0x1;
    /// <summary>
    /// DUT_RESP_FIFO_EMPTY and DUT_RESP_SM_STATE0 are both 1, so a value cannot say which of the
    /// two was meant. DUT_RESP_FIFO_RDUSED0 = 0x10 equals 16.
    /// </summary>
    public const int DUT_RESP_SM_STATE0         = 0x1;
    public const int DUT_RESP_FIFO_RDUSED0      = 0x10;

    // DUT control (Arch: WCTLE4_B0)...
    public const int DUT_READ_FIFO              = 1;
    /// <summary>
    /// DUT_READ_FIFO, DUT_ASSERT_FIFO, DUT_CAPTURE_RESET and DUT_CAPTURE_ENABLE are separate bits 0
    /// to 3 and can be ORed freely.
    /// </summary>
    public const int DUT_ASSERT_FIFO            = 2;
    public const int DUT_CAPTURE_RESET          = 4;
    public const int DUT_CAPTURE_ENABLE         = 8;

    // command values for TRIGOUT (register at addr 31)
    public const int TRIG_CMD_NONE   = 0x0;
    /// <summary>
    /// TRIG_CMD values form a numbered code, not bit masks. TRIG_CMD_LOW | TRIG_CMD_HIGH gives 0x3,
    /// which is TRIG_CMD_TOGGLE, so commands must not be ORed together.
    /// </summary>
    public const int TRIG_CMD_LOW    = 0x1;
    public const int TRIG_CMD_HIGH   = 0x2;
    public const int TRIG_CMD_TOGGLE = 0x3;
    public const int TRIG_CMD_PULSE  = 0x4;
    public const int TRIG_CMD_CNT    = 0x5;

    // INSERT_BLK_CTN (Arch: WCTLF7_B0)
    public const int IBLK_INSERT_ENABLE         = 0x01;
    /// <summary>
    /// The IBLK control masks skip 0x04 and 0x10.
    /// </summary>
    public const int IBLK_INIT_STATE            = 0x02;
    public const int IBLK_WAIT                  = 0x08;
    public const int IBLK_RESET_STATE           = 0x20;
    public const int IBLK_READ_STATE            = 0x40;
    public const int IBLK_FORCE_INSERT          = 0x80;
    public const int IBLK_REARM                 = 0x100;

    // LANE_STATE (Arch: WCTLE3_B0)...
    public const int HOST_LANE_STATE0           = 0;
    /// <summary>
    /// HOST_LANE_STATE0 = 0 starts a field. The write, reset and read flags sit at bits 20 to 22,
    /// leaving bits 0 to 19 below them.
    /// </summary>
    public const int HOST_LANE_STATE_WRITE      = 0x100000;
    public const int HOST_LANE_STATE_RESET      = 0x200000;
    public const int HOST_LANE_STATE_READ       = 0x400000;

    // HOST_MEMIO_CTL (Arch WCTLF2_B0/WCTLF2_B1)...
    public const int HMC_SET_READ_MODE          = 0x100;
    /// <summary>
    /// HMC_SET_READ_MODE and HMC_INIT are bits 8 and 9, so the low byte of HOST_MEMIO_CTL carries
    /// no flag from this set.
    /// </summary>
    public const int HMC_INIT                   = 0x200;

    // PROCESS_CTL_B2/PROCESS_CTL_B3 (Arch: WCTLE2_B2/WCTLE2_B3)...
    public const int HOST_MIF_SEL0              = 0;  // select by 0 -> MIF1, 1 -> MIF2 ...
    public const int TX_REF_CLK_SEL0            = 4;  // select by 0 -> div2, 1 -> div5 ...

    // TX_RECONFIG_CTL/RX_RECONFIG_CTL REGFILE register (Arch: WCTLC1_B0/WCTLC1_B1)...
    public const int HOST_RECONFIG              = 0x100;
    public const int HOST_RESET                 = 0x200;
    /// <summary>
    /// PLL_POWER_DOWN has the same value 0x200 as HOST_RESET, so writing either sets the other's
    /// bit too.
    /// </summary>
    public const int PLL_POWER_DOWN             = 0x200;
    public const int GXB_POWER_DOWN             = 0x400;
    public const int GXB_RESET                  = 0x800; // for digital, analog and plldigital...

    // DLY_CTL (Arch: WCTLE5_B0)...
    public const int DLY_CHAN0                  = 0;
    /// <summary>
    /// DLY_CHAN0 = 0 starts a field below DLY_WRITE (0x8). That leaves bits 0 to 2, so channel
    /// numbers 0 to 7 fit.
    /// </summary>
    public const int DLY_WRITE                  = 0x8;  // fire "stream_fifo_wr_req" transaction, i.e. write stream progarm options...
    public const int DLY_READ                   = 0x10;  // fire "stream_fifo_read_req" transaction, i.e. read stream progarm options...

    // RX_DESERIAL_CTL (Arch: WCTLE6_B0)...
    public const int STREAM_CAPT_RESET          = 0x1;
    public const int STREAM_CAPT_FIFO_READ      = 0x2;   // restates TL_WRITE_REQUEST_CODEBYTE to select read from FIFO.  Withdraw prior to subsequent command...
    /// <summary>
    /// STREAM_CAPT_LANE_BIT0 = 2 is a start bit between STREAM_CAPT_FIFO_READ (bit 1) and
    /// STREAM_CAPT_FIFO_ASSERT (bit 6), which leaves bits 2 to 5 for the lane field.
    /// </summary>
    public const int STREAM_CAPT_LANE_BIT0      = 2;
    public const int STREAM_CAPT_FIFO_ASSERT    = 0x40; // Host shall NOT restate TL_WRITE_REQUEST_CODEBYTE to deselect write (assert) to FIFO. It will deassert itself after 1 clock cycle...
    public const int STREAM_CAPT_ASSERT_TP      = 0x80;  // Restates TL_WRITE_REQUEST_CODEBYTE to select loopback from serdes to FIFO

    // PROC_CAPT_CTL_REG (Arch: WCTLE7_B0)...
    public const int PROC_CAPT_RESET            = 0x1;   // reset the Lattice only...
    public const int PROC_CAPT_ENABLE           = 0x2;   // enable segment capture datapath...
    public const int PROC_CAPT_READ             = 0x4;   // fire "proc_capt_fifo_rd_req" transaction in fifo_sm_pack.v...
    public const int PROC_CAPT_ASSERT           = 0x8;
    /// <summary>
    /// PROC_CAPT_TRIG_SEL0 and PROC_CAPT_SEL0 equal PROC_CAPT_READ and PROC_CAPT_ASSERT (0x4 and
    /// 0x8), so a value with bit 2 set matches both PROC_CAPT_READ and PROC_CAPT_TRIG_SEL0.
    /// </summary>
    public const int PROC_CAPT_TRIG_SEL0        = 0x4;
    public const int PROC_CAPT_SEL0             = 0x8;
    public const int PROC_CAPT_TRIG_SEL_COUNT0  = 0x10;

    // generator byte field offsets
    public const int PG_RECTYPE_OFF      = 244;
    /// <summary>
    /// All generator offsets here are below 256, which is REC_BYTE_LEN * 8. HS and LP data both
    /// start at offset 0, so those two layouts overlap there.
    /// </summary>
    public const int PG_SYM_CNT_OFF      = 248;
    public const int PG_HS_DATA_OFF      = 0;
    public const int PG_LP_DATA_OFF      = 0;
    public const int PG_LP_REPL_OFF      = 96;
    public const int PG_WAIT_CROSS_OFF   = 230;
    public const int PG_HS_IDLE_OFF      = 231;
    public const int PG_INSERT_OFF       = 232;
    public const int PG_DISCARD_OFF      = 233;
    public const int PG_SINGLE_SYM_OFF   = 235;
    public const int PG_TRIG_CMD_OFF     = 236;
    public const int PG_WAIT_EVT_OFF     = 240;

    /// <summary>
    /// The packed LP layout places replication at 128 and clock state at 160. The unpacked LP
    /// layout above places replication at 96, so the two maps differ.
    /// </summary>
    public const int PG_PACKED_LP_DATA_OFF      = 0;
    public const int PG_PACKED_LP_REPL_OFF      = 128;
    public const int PG_PACKED_LP_CLK_STATE_OFF = 160;

    public const int MAX_LP_REPL_BITS    = 16;

    public const int SYNC_PHASES         = 15;

    /// <summary>
    /// The three record types are plain codes 0 to 2, not bits.
    /// </summary>
    public const int RECTYPE_LP              = 0;
    public const int RECTYPE_HS              = 1;
    public const int RECTYPE_PACKED_LP       = 2;

    // clock states
    public const int CLK_STATE_LP   = 0;
    /// <summary>
    /// The four clock states 0 to 3 fit in two bits.
    /// </summary>
    public const int CLK_STATE_HS0  = 1;
    public const int CLK_STATE_HS1  = 2;
    public const int CLK_STATE_OSC  = 3;

    // controls for wait multiplexor
    public const int WAIT_NONE        = 0;
    public const int WAIT_ACK_AND_BTA = 1;
    public const int WAIT_EXT_EVT     = 2;
    public const int WAIT_HOST        = 3;
    public const int WAIT_BTA         = 4;
    public const int WAIT_END         = 5;
    public const int WAIT_ULPS        = 6;
    public const int WAIT_SYNC        = 7;
    /// <summary>
    /// The wait codes WAIT_NONE to WAIT_SYNC run 0 to 7 and fit in three bits. CLK_ON_DURING_WAIT =
    /// 8 is bit 3, above every code, so it can be ORed onto any of them; WAIT_HOST |
    /// CLK_ON_DURING_WAIT gives 11.
    /// </summary>
    public const int CLK_ON_DURING_WAIT = 8;

    // status bits
    public const int IBLK_SAW_INSERT            = 0x1;
    /// <summary>
    /// These status masks reuse the numbers of the IBLK control masks; IBLK_INSERTING and IBLK_WAIT
    /// are both 0x8.
    /// </summary>
    public const int IBLK_DID_INSERT            = 0x2;
    public const int IBLK_WAITING               = 0x4;
    public const int IBLK_INSERTING             = 0x8;

    // wait status bits
    public const int STAT_WAITING_BTA_ACK        = 0x1;
    /// <summary>
    /// Wait status bits are grouped. Waiting flags are bits 0 to 6, saw-event flags bits 8 to 11,
    /// timeouts bits 12 to 14, and FIFO underflow bit 20. So (status &amp; 0x7F) != 0 tests whether
    /// any wait is pending.
    /// </summary>
    public const int STAT_WAITING_BTA_RESP       = 0x2;
    public const int STAT_WAITING_EVT            = 0x4;
    public const int STAT_WAITING_HOST           = 0x8;
    public const int STAT_WAITING_AT_END         = 0x10;
    public const int STAT_WAITING_ULPS           = 0x20;
    public const int STAT_WAITING_SYNC           = 0x40;

    public const int STAT_SAW_BTA_ACK            = 0x100;
    public const int STAT_SAW_BTA_RESP           = 0x200;
    public const int STAT_SAW_EXT_EVT            = 0x400;
    public const int STAT_SAW_HOST_EVT           = 0x800;

    public const int STAT_BTA_ACK_TIMEOUT        = 0x1000;
    public const int STAT_BTA_RESP_TIMEOUT       = 0x2000;
    public const int STAT_EXT_EVT_TIMEOUT        = 0x4000;

    public const int STAT_OUTPUT_FIFO_UNDERFLOW  = 0x100000;

    // CROSS_CTL bits
    public const int CC_DDS_CLK_SEL     = 0x01;
    /// <summary>
    /// The CROSS_CTL masks fill bits 0 to 7, one bit per name.
    /// </summary>
    public const int CC_SYNC_SEL        = 0x02;
    public const int CC_HOST_ENABLE     = 0x04;
    public const int CC_HOST_RESET      = 0x08;
    public const int CC_HOST_READ       = 0x10;
    public const int CC_ASSERT_FIFO     = 0x20;
    public const int CC_RATE_FIFO_RESET = 0x40;
    public const int CC_IS_SLAVE        = 0x80;

    // CROSS_CTL fields
    public const int CC_RATE_FIFO_DLY0  = 0;
    /// <summary>
    /// The field starts step 0, 8, 16, 20, leaving eight bits for each rate FIFO delay and four for
    /// the sync word phase.
    /// </summary>
    public const int CC_RATE_FIFO_DLY1  = 8;
    public const int CC_SYNC_WORD_PH0   = 16;
    public const int CC_SYNC_BIT_PH0    = 20;

    // LANE_RECV_CTL bits
    public const int LR_HOST_ENABLE     = 0x01;
    public const int LR_HOST_RESET      = 0x02;
    public const int LR_HOST_READ       = 0x04;
    public const int LR_ASSERT_FIFO     = 0x08;
    public const int LR_FORCE_TERM      = 0x10;
    public const int LR_AUTO_TERM_ENABLE= 0x20;

    // LANE_RECV_CTL fields
    public const int LR_PIPE_LEN0       = 8;   // 4-bits wide (for v3.2 FPGAs and later)
    public const int LR_TERM_VAL        = 1<<12;

    // LP_MODE_DETECT_CTL bits
    public const int FORCE_LP_MODE_TO_HS= 0x01;
    public const int HOST_RESET_LP_MODE = 0x02;

    // IOEXPAND CTL bits and fields
    public const int IOEXPAND_DATA0         = 0;
    /// <summary>
    /// The data field starts at bit 0 and the write and read flags are bits 16 and 17. Data
    /// therefore has at most 16 bits, 0 to 0xFFFF.
    /// </summary>
    public const int IOEXPAND_WRITE         = 1<<16;
    public const int IOEXPAND_READ          = 1<<17;

    // GP Amplifier control: set or clear BIAS_STBY bit
    public const int AMP_CTL_DATA0          = 0;
    /// <summary>
    /// AMP_CTL uses the same layout as IOEXPAND: data from bit 0 and the write flag at bit 16.
    /// </summary>
    public const int AMP_CTL_WRITE          = 1<<16;

    // PG_FRONT_END control (Arch: WCTLE2_B1)
    public const int TX_PLL_LOCKED          = 0x1;
    /// <summary>
    /// PG_FRONT_END_WAIT_START, PG_FRONT_END_RUNNING and PG_FRONT_END_WAIT_END are bits 2 to 4,
    /// above the two PLL lock bits.
    /// </summary>
    public const int RX_PLL_LOCKED          = 0x2;
    public const int PG_FRONT_END_WAIT_START    = 0x4;
    public const int PG_FRONT_END_RUNNING       = 0x8;
    public const int PG_FRONT_END_WAIT_END      = 0x10;

    // GPIO_BUF_CTL control
    public const int GPINPUT0               = 5;
    /// <summary>
    /// JUMPERS0 = 12 is the start of the four jumper bits read as a group.
    /// </summary>
    public const int GPOUTPUT0              = 7;
    public const int JUMPERS0               = 12;  // read by reading GPIO0_STATUS 15:12

    // global status bits
    public const int CROSS_PRESENT          = 0x10;

    // DDR3 Stuff
    public const int LOADER_CTL_INX         = 30;
    /// <summary>
    /// The DDR indices and IDs repeat values used above. LOADER_CTL_INX equals PG_EMB_CTL_BASE_INX
    /// (30), and LOADER_ID equals PG_EMB_BASE_ID (20), so the value alone does not say which set it
    /// came from.
    /// </summary>
    public const int DDRIO_CTL_INX          = 31;
    public const int DDRBW_TEST_INX         = 32;
    public const int DDRBW_CTL_INX          = 33;
    public const int DDRBR_TEST_INX         = 34;
    public const int DDRBR_CTL_INX          = 35;
    public const int DDRBR_ADDR_INX         = 36;
    public const int DDRBR_LEN_INX          = 37;

    public const int DDRIO_STATUS_INX       = 160;
    public const int FIFO_ERR_INX           = 161;
    public const int DDRBW_STATUS_INX       = 162;

    public const int LOADER_ID              = 20;
    public const int LOADER_SEQRAM_ID       = 21;
    public const int DDRMEMCTRL_ID          = 22;
    public const int DDRMEMCTRL2_ID         = 23;
    public const int DDRBLKWRITER_ID        = 24;
    public const int DDRBLKREADER_ID        = 25;
    public const int DDRIO_ID               = 26;
    public const int PG_EMB_ID              = 27;

    // LOADER_CTL_REG fields
    public const int LDR_GO             = 0x1;
    public const int LDR_WRITE_START_ADDR = 0x2;
    public const int LDR_WRITE_HOST_BR_ADDR= 0x4;
    public const int LDR_CLEAR_EVENTS   = 0x8;
    public const int LDR_SET_EVENTS     = 0x10;
    public const int LDR_RESET_BRANCH_MASKS = 0x20;
    public const int LDR_READ_BRANCH_MASKS = 0x40;
    public const int LDR_HOST_EXIT      = 0x80;
    public const int LDR_WRITE_HOST_EXIT_ADDR = 0x100;
    public const int LDR_USE_SYNC_HOST_EXIT = 0x200;

    // DDRIO_CTL_REG Fields
    public const int HOST_DDR_ACCESS    = 0x01;
    /// <summary>
    /// HOST_DDR_ACCESS, RESET_REFRESH_ERR and MEM_RESET are bits 0 to 2. DDRIO_RESET_FIFOS jumps to
    /// bit 6.
    /// </summary>
    public const int RESET_REFRESH_ERR  = 0x02;
    public const int MEM_RESET          = 0x04;
    public const int DDRIO_RESET_FIFOS  = 0x40;

    // DDRBR_CTL_REG Fields
    public const int DDRBR_RESET        = 0x01;
    public const int DDRBR_PNTEST_EN    = 0x02;
    public const int DDRBR_READ_EN      = 0x04;
    public const int DDRBR_READ_STATUS  = 0x08;

    // DDRBW_CTL_REG Fields
    public const int DDRBW_RESET        = 0x01;
    public const int DDRBW_TEST_ENABLE  = 0x02;
    /// <summary>
    /// DDRBW_STATE_MASK covers three bits, so the state is read with value &amp; 0x07, not tested
    /// as one flag. For 0xC5, the state is 5 and both DDRBW_IDLE_MASK (0x40) and DDRBW_FOVF_MASK
    /// (0x80) are set.
    /// </summary>
    public const int DDRBW_FOVF_MASK        = 0x80;
    public const int DDRBW_IDLE_MASK        = 0x40;
    public const int DDRBW_ALMOST_FULL_MASK = 0x20;
    public const int DDRBW_STATE_MASK       = 0x07;

    // DDRBR_STATUS_REG Fields
    public const int DDRBR_STATUS_ERR     = 0x01;
    public const int DDRBR_STATUS_IDLE    = 0x02;

    // DDRIO_STATUS_REG Fields
    public const int DDRIO_WFIFO_READ     = 0x01;
    public const int DDRIO_WFIFO_WRITE    = 0x02;
    public const int DDRIO_REQFIFO_READ   = 0x04;
    public const int DDRIO_REQFIFO_WRITE  = 0x08;
    public const int DDRIO_RFIFO_READ     = 0x10;
    public const int DDRIO_RFIFO_WRITE    = 0x20;

    // LOADER SEQRAM CONTROL FIELDS
    public const int LDI_DDR_ADDR = 0;
    /// <summary>
    /// Every LDI offset is below LDIW = 144. The gaps give the address 28 bits (0 to 27), the
    /// length 28 bits (28 to 55), and each loop counter 24 bits (56, 80, 104). That is enough for
    /// INF_LOOP_CNT = 8388608 = 1 &lt;&lt; 23.
    /// </summary>
    public const int LDI_DDR_LEN  = 28;
    public const int LDI_LOOP_CNT0 = 56;
    public const int LDI_LOOP_CNT1 = 80;
    public const int LDI_LOOP_CNT2 = 104;
    /// <summary>
    /// LDI_BR_CODE has four bits (128 to 131) before LDI_LS. LDI_LS and LDI_LE take three bits each
    /// and LDI_HOST_EXIT two. The last four names are single bits at 140 to 143.
    /// </summary>
    public const int LDI_BR_CODE = 128;
    public const int LDI_LS = 132;
    public const int LDI_LE = 135;
    public const int LDI_HOST_EXIT = 138;
    public const int LDI_CLR_EVTS  = 140;
    public const int LDI_NOP         = 141;
    public const int LDI_BR_USE_HOST_BR_ADDR = 142;
    public const int LDI_LATCH_SYNC_EVT      = 143;

    /// <summary>
    /// LDIW is 16 * 9 = 144. MAX_LOOP_CNT is 2^23 - 1, and INF_LOOP_CNT is one above it, so it lies
    /// outside the finite range.
    /// </summary>
    public const int LDIW          = 16*9;
    public const int LDID          = 0x2000;
    public const int MAX_LOOP_CNT     = 8388607;
    public const int INF_LOOP_CNT     = 8388608;

    /// <summary>
    /// LDI_IO_BYTES is 160 / 8 = 20 bytes. LDI_IOW is 16 bits wider than LDIW.
    /// </summary>
    public const int LDI_IOW       = 160;
    public const int LDI_IO_BYTES  = LDI_IOW/8;

    /// <summary>
    /// The address takes bits 0 to 15, the condition bits 16 to 20 (five bits), and the in-loop
    /// flag bit 21.
    /// </summary>
    public const int BR_ADDR_OFF    = 0;
    public const int BR_COND_OFF    = 16;
    public const int BR_IN_LOOP_OFF = 21;

    // control codes...
    public const int BR_CODE_NOP    = 0;
    /// <summary>
    /// The control codes 0 to 7 fill exactly three bits.
    /// </summary>
    public const int BR_CODE_BR0    = 1;
    public const int BR_CODE_BR1    = 2;
    public const int BR_CODE_BR2    = 3;
    public const int BR_CODE_BR3    = 4;
    public const int BR_CODE_CALL   = 5;
    public const int BR_CODE_RET    = 6;
    public const int BR_CODE_RSV    = 7;

    // event codes...
    public const int BR_EVT_GPI0          =  0;
    /// <summary>
    /// Event codes are 0 to 5 and 12 to 14; codes 6 to 11 have no name here.
    /// </summary>
    public const int BR_EVT_GPI1          =  1;
    public const int BR_EVT_TRIG_OUT      =  2;
    public const int BR_EVT_PG_EVT3       =  3;
    public const int BR_EVT_PG_EVT4       =  4;
    public const int BR_EVT_PG_EVT5       =  5;
    public const int BR_EVT_SYNC_EXT_EVT  =  12;
    public const int BR_EVT_SYNC_EXIT_EVT =  13;
    public const int BR_EVT_EXIT_EVENT    =  14;

    // IMPLEMENTATION CONSTANTS
    public const int REC_BYTE_LEN        =  32;
    /// <summary>
    /// MIN_PG_BLOCK_BYTE_LEN is 4 * 32 = 128 bytes. IBLK_MAX_REC_CNT records of IBLK_REC_LEN bytes
    /// come to 2048 * 32 = 65536 bytes.
    /// </summary>
    public const int MIN_PG_BLOCK_REC_LEN=  4;
    public const int MIN_PG_BLOCK_BYTE_LEN  = (MIN_PG_BLOCK_REC_LEN*REC_BYTE_LEN);
    public const int IBLK_MAX_REC_CNT       = 2048;
    public const int IBLK_REC_LEN           = REC_BYTE_LEN;

    // Constructor
    public FPGA()
    {
    }
}
