using BelriTia;
using DPhyGen;

/// <summary>
/// Program-wide objects and run state. The objects are created in MainForm (MainForm_Load).
/// </summary>
internal static class G
{
    public static MainForm mainFrm;
    public static DPhyGenForm m_pgForm;
    public static DPhyGenInst m_inst;
    public static PELNOFENComm m_comm;
    public static PELNOFENCommSupport m_commSupport;
    public static DSIToPG m_dsiToPG;
    public static DPhyPkt m_dphyPkt;

    // command-line arguments: [serial number [RPC port [hide at launch]]]
    public static string[] m_args;

    // serial number of the connected instrument, 0 = offline
    public static int m_serNum = 0;

    // when set, a send compiles the program into the PG file m_runToFileFn instead of running it
    public static bool m_runToFile = false;
    public static string m_runToFileFn = "";

    // return codes of DPhyPkt
    public const int OK = 0;
    public const int ERR_FAIL = -1;
    public const int ERR_ARRAY_INDEX = -103;
    public const int ERR_FILE_OPEN = -104;
    public const int ERR_FILE = -105;
    public const int ERR_BIG_DESCAMBLE = -145;

    // values of m_standard
    public const int DSI_STD = 0;
    public const int CSI_STD = 1;

    // Cmd.hdrSetFlags bits
    public const int SET_DATA_ID = Cmd.HDR_SET_DATAID;
    public const int SET_WORD_COUNT = Cmd.HDR_SET_WORDCNT;
    public const int SET_ECC = Cmd.HDR_SET_ECC;
    public const int SET_CHECK_SUM = Cmd.HDR_SET_CRC;
    public const int SET_BIT_ERR = Cmd.HDR_IMPAIR_BYTE;
}
