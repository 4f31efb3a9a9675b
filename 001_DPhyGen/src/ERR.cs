using BelriTia;

/// <summary>
/// Last error of the program (code and message) and the named error codes. Codes are negative;
/// the constants are looked up by value to print their names (Util.FindIntFieldNameInClass).
/// </summary>
public class ERR
{
    public const int RET_OK = 0;
    public const int NO_ERROR = 0;

    public const int ERR_INSTRUMENT_UNLICENSED = -6;
    public const int ERR_ABORT_USER = -114;
    public const int DPHYPG_ERR_SEQ_ABORTED = -114;
    public const int ERR_INSTRUMENT_TIMEOUT = -115;
    public const int ERR_INSTRUMENT_TIMEOUT_SLAVE = -117;
    public const int ERR_INSTRUMENT_BUSY = -119;
    public const int ERR_INSTRUMENT_BROKEN_SESSION = -148;
    public const int M_ERR_BAD_SYNTAX = -172;
    public const int ERR_INSERT_NOT_POSSIBLE_NOT_ALIGNED = -181;
    public const int ERR_INSERT_NOT_POSSIBLE_TOO_LONG = -182;
    public const int ERR_BAD_VIDEO_FORMAT = -196;
    public const int DPHYPG_ERR_INVALID_VAL = -311;

    // codes of the RPC control interface
    public enum errors
    {
        FAILURE = -1,
        BAD_CMD = -2,
        PARAMETER_OUT_OF_RANGE = -3,
        DISABLED = -4,
        CTL_NOT_ENABLED = -5,
        WRONG_ARG_CNT = -7,
        CONTROL_SET = -172,
        CONTROL_SET_INVALID = -176
    }

    public static int m_errorCode = NO_ERROR;
    public static string m_errorMsg = "";

    public static int RErr(int code, string msg)
    {
        m_errorCode = code;
        m_errorMsg = msg;
        return code;
    }

    public static void Reset()
    {
        m_errorCode = NO_ERROR;
        m_errorMsg = "";
    }

    // Lead-in for a message, e.g. ErrID(rc) + "configuring hardware".
    public static string ErrID(int code)
    {
        string name = "";
        if (Util.FindIntFieldNameInClass(new ERR(), code, ref name))
            return string.Format("Error {0} ({1}) ", code, name);
        return string.Format("Error {0} ", code);
    }
}
