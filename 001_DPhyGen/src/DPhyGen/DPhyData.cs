/*
 * Turns a line-based text script of D-PHY component commands into a list of HS and LP physical
 * segments, then packs those segments into 32-byte binary records. A script is first split into
 * command lines and preprocessed: each line is tokenized and checked, its expressions are compiled
 * with the Jace engine, and variables, buffers, subs and IF state are registered. AddFileCmd then
 * replays the preprocessed lines, evaluating expressions against m_dict, running flow commands and
 * collecting data into m_fstate.curStreamI until Commit hands it to AddComponentFileCmd. That
 * method and the AddSOT, AddEOT, AddClkOn, AddBTA and escape helpers append symbols to the current
 * DPhySeg in m_phySegs, which BuildVecData later packs into m_vecData. Shared state lives in
 * m_fstate, the three variable dictionaries and m_engine, and AddFileCmdTopLevel resets it around
 * each run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;
using Util = BelriTia.Util;
using BitPack = BelriTia.BitPack;
using FileIO = BelriTia.FileIO;
using Jace;

using ExprFunc = System.Func<System.Collections.Generic.Dictionary<string, int>, int>;

namespace DPhyGen {
    /// <summary>
    /// Holds both the script interpreter state and the generated segment data. AddFileCmdTopLevel
    /// resets the interpreter parts for each run but does not clear m_phySegs, which keeps growing
    /// across runs until Init empties it; m_vecData is rebuilt only by BuildVecData.
    /// </summary>
    public class DPhyData {

        /**************************************************************
 
                    Control Word Generation 

        ***************************************************************/

        public const int CMD_HS_BYTES = 0;
        /// <summary>
        /// Each command code, starting from CMD_HS_BYTES = 0 above, equals the position of its
        /// keyword in m_fileCmds, because PreprocessCommandLine sets cmdCode with Array.IndexOf on
        /// that array and error messages index m_fileCmds by code; a new command must go at the
        /// same position in both lists. LOCAL and CONST sit at 31 and 32.
        /// </summary>
        public const int CMD_HS_BYTES_PLUS_ECC = 1;
        public const int CMD_HS_BYTES_PLUS_CRC = 2;
        public const int CMD_HS_BITS = 3;
        public const int CMD_HS_ZERO = 4;
        public const int CMD_HS_ONE = 5;
        public const int CMD_LP_STATES = 6;
        public const int CMD_LP_ESC_BYTES = 7;
        public const int CMD_LP_ESC_BYTES_PLUS_ECC = 8;
        public const int CMD_LP_ESC_BYTES_PLUS_CRC = 9;
        public const int CMD_CLK_ON = 10;
        public const int CMD_CLK_OFF = 11;
        public const int CMD_HS_BURST_ENTRY = 12;  
        public const int CMD_HS_BURST_EXIT = 13;
        public const int CMD_IF = 14;
        public const int CMD_ENDIF = 15;
        public const int CMD_FILE = 16;
        public const int CMD_RADIX = 17;
        public const int CMD_LOOP_START = 18;
        public const int CMD_LOOP_END = 19;
        public const int CMD_LPDT_PACKET = 20;
        public const int CMD_HS_PACKET = 21;
        public const int CMD_DSI_SCRAMBLING = 22;
        public const int CMD_CSI_SCRAMBLING = 23;
        public const int CMD_LS = 24;
        public const int CMD_LE = 25;
        public const int CMD_CLOCK_ON = 26;
        public const int CMD_CLOCK_OFF = 27;
        public const int CMD_BTA = 28;
        public const int CMD_WAIT_BTA = 29;
        public const int CMD_ASSERT_TRIG = 30;
        public const int CMD_VAR_DEF = 31;
        public const int CMD_CONST_DEF = 32;
        public const int CMD_HS_PACKET_PLUS_CRC = 33;
        public const int CMD_ELSE = 34;
        public const int CMD_BUF = 35;
        public const int CMD_STREAM = 36;
        public const int CMD_MSGBOX = 37;
        public const int CMD_LOAD_FRAME = 38;
        public const int CMD_LOAD_BUF = 39;
        public const int CMD_SAVE_BUF = 40;
        public const int CMD_SUB = 41;
        public const int CMD_ENDSUB = 42;
        public const int CMD_CALL = 43;
        public const int CMD_ASSERT = 44;
        public const int CMD_RESCALE = 45;
        public const int CMD_CONVERT = 46;

        /// <summary>
        /// Lane-group argument codes. ARG_0 to ARG_ACT are the positions of "0", "1", "2", "3",
        /// "DEMUX" and "ACT" in m_laneGroupArgs, which ProcessCommandLine searches when the
        /// lane-group token is not a number, so "DEMUX" becomes 4 and "ACT" becomes 5.
        /// </summary>
        public const int ARG_NONE = -1;
        public const int ARG_0 = 0;
        public const int ARG_1 = 1;
        public const int ARG_2 = 2;
        public const int ARG_3 = 3;
        public const int ARG_DEMUX = 4;
        public const int ARG_ACT = 5;

        /// <summary>
        /// Commands accepted when payloadDefOnly is set; PreprocessCommandLine refuses any other
        /// keyword in that mode. The match is ordinal against the token after it has been
        /// upper-cased, and every entry also appears in m_fileCmds so its code can still be looked
        /// up.
        /// </summary>
        public string[] m_payloadFileCmds = new string[] {"IF", "ENDIF", "FILE", "RADIX", "LOOP_START", "LOOP_END", "LS", "LE",
                                                "LOCAL", "CONST",
                                                "ELSE", "BUF", "STREAM", "LOAD_FRAME", "LOAD_BUF", "SUB", "ENDSUB", "CALL",
                                                "RESCALE", "CONVERT"};
        /// <summary>
        /// Keyword table indexed by command code. Besides code lookup, CreateEvalMethod uses it to
        /// leave keyword tokens uncompiled, ValidateVarName refuses these words as names, and
        /// PreprocessDataLine refuses a data line that starts with one.
        /// </summary>
        public string[] m_fileCmds = new string[] { "HS_BYTES", "HS_BYTES_PLUS_ECC", "HS_BYTES_PLUS_CRC", "HS_BITS", "HS_ZERO", "HS_ONE",
                                                    "LP_STATES", "LP_ESC_BYTES", "LP_ESC_BYTES_PLUS_ECC", "LP_ESC_BYTES_PLUS_CRC",
                                                    "CLK_ON", "CLK_OFF", "HS_BURST_ENTRY", "HS_BURST_EXIT", "IF", "ENDIF", "FILE", "RADIX",
                                                    "LOOP_START", "LOOP_END", "LPDT_PACKET", "HS_PACKET", "DSI_SCRAMBLING", "CSI_SCRAMBLING",
                                                    "LS", "LE", "CLOCK_ON", "CLOCK_OFF", "BTA", "WAIT_BTA", "ASSERT_TRIG", "LOCAL", "CONST",
                                                    "HS_PACKET_PLUS_CRC", "ELSE", "BUF", "STREAM", "MSGBOX", "LOAD_FRAME", "LOAD_BUF", "SAVE_BUF",
                                                    "SUB", "ENDSUB", "CALL", "ASSERT", "RESCALE", "CONVERT" };
        /// <summary>
        /// Further words that CreateEvalMethod leaves uncompiled (marking them int.MaxValue) and
        /// that ValidateVarName refuses as variable, buffer or sub names.
        /// </summary>
        public string[] m_addlKeywords = new string[] { "ACT", "SCRAMBLE", "DEMUX", "HEX", "DEC", "LENGTH", "CRC", "ECC", };
        /// <summary>
        /// Expression engine for all numeric tokens. ResetFileState(true, ...) replaces it, so
        /// constants, SYS_* values, built-in functions and buffer accessor functions from an
        /// earlier run are gone at the start of the next one.
        /// </summary>
        public CalculationEngine m_engine;

        // Commands that don't add data but do need commit
        public int[] m_fileCmdsWithoutDataNeedCommit = new int[] { CMD_CLK_ON, CMD_CLOCK_ON, CMD_CLK_OFF, CMD_CLOCK_OFF, 
                        CMD_HS_ZERO, CMD_HS_ONE, CMD_BTA, CMD_WAIT_BTA, CMD_ASSERT_TRIG, CMD_HS_BURST_ENTRY, CMD_HS_BURST_EXIT };
        //  List of supported commands that do add data 
        public int[] m_fileCmdsWithData = new int[] { CMD_HS_BYTES, CMD_HS_BYTES_PLUS_ECC, CMD_HS_BYTES_PLUS_CRC, CMD_HS_BITS, CMD_LP_STATES, 
                        CMD_LP_ESC_BYTES, CMD_LP_ESC_BYTES_PLUS_ECC, CMD_LP_ESC_BYTES_PLUS_CRC, CMD_HS_PACKET, CMD_LPDT_PACKET, CMD_HS_PACKET_PLUS_CRC,
                        CMD_BUF };
        /// <summary>
        /// Commands whose third token is a lane group. ProcessCommandLine reads that token into
        /// m_fstate.curArg, and AddComponentFileCmd uses it to choose lanes and, for a single
        /// numbered lane, to require a matching command for the next lane.
        /// </summary>
        public int[] m_laneGroupCmds = new int[] { CMD_HS_BYTES, CMD_HS_BYTES_PLUS_ECC, CMD_HS_BYTES_PLUS_CRC, CMD_HS_ZERO, 
                        CMD_HS_ONE, CMD_HS_BITS };
        public string[] m_laneGroupArgs = new string[] { "0", "1", "2", "3", "DEMUX", "ACT" };

        /// <summary>
        /// Packed record bytes produced by the last BuildVecData; Init sets the backing field to
        /// null.
        /// </summary>
        public byte[] VecData { get { return m_vecData; } }
        /// <summary>
        /// Integer variables. The whole dictionary is passed to every compiled expression when
        /// AddFileCmd evaluates a line. All three dictionaries compare names ignoring case, so
        /// "Len" and "LEN" are one variable.
        /// </summary>
        public Dictionary<string, int> m_dict = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// String variables; IsString and ParseStringArgument look names up here so a name can
        /// stand in for a quoted string.
        /// </summary>
        public Dictionary<string, string> m_strDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Named byte buffers. A sub's buffer argument is stored as the caller's array itself, so
        /// element assignments inside the sub change the caller's buffer as well.
        /// </summary>
        public Dictionary<string, byte[]> m_bufDict = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Descriptors of every file, inline script and sub seen in the current run, found by
        /// fileName; sub names therefore share one lookup with file paths, and ValidateVarName
        /// rejects variable names that match any of them.
        /// </summary>
        public List<FileFileDesc> m_visitedFiles = new List<FileFileDesc>();
        /// <summary>
        /// Interpreter state for the run: pending command and its data stream, IF and loop stacks,
        /// file nesting, scrambling modes, radix and error context saved for deferred commits.
        /// </summary>
        public FileCmdState m_fstate = new FileCmdState();
        /// <summary>
        /// System values exposed to scripts as SYS_* constants. SetFileCmdSysState replaces it
        /// before ResetFileState(true, ...) reads it.
        /// </summary>
        public FileCmdSysState m_fileCmdSysState = new FileCmdSysState();

        /// <summary>
        /// Occupancy counters filled by the UpdateAvgRecOccupancy methods during BuildVecData:
        /// input records, 48-sample output cycles and total samples. BuildVecData resets the first
        /// three and derives m_occMaxOutSampRate from them.
        /// </summary>
        public long m_occRecInCnt;
        public long m_occRecOutCnt;
        public long m_occSampCnt;
        public double m_occMaxOutSampRate;
        public double m_occMaxInFreq;

        /// <summary>
        /// Lane-0 LP symbols indexed by LP00 to LP11 (0 to 3), with the other data lanes at LP11;
        /// the second table is the same symbols with CLK_ON set, and the tables are chosen by
        /// whether the clock runs.
        /// </summary>
        public int[] LPSNoClk = { LP00_L0, LP01_L0, LP10_L0, LP11_L0};
        public int[] LPSWithClk = { LP00_L0_WCLK, LP01_L0_WCLK, LP10_L0_WCLK, LP11_L0_WCLK };

        /// <summary>
        /// Sample-count values written at record byte 30. SAMPCNT_HS_REPL is 1 &lt;&lt; 4 = 16,
        /// which the record decoders read as type field 1 (HS) in bits 4-5 of that byte; 0 reads as
        /// type 0 (LP).
        /// </summary>
        public const int SAMPCNT_1     = 0;
        public const int SAMPCNT_HS_REPL = 1 << SAMP_CNT_SHIFT;
        /// <summary>
        /// 0x80, written at byte 28 of HS idle records by FinishHSRecord.
        /// </summary>
        public const int CMD_BYTE_FLAG = 1 << 7;

        public const int CMD_ARG_SHIFT = 4;

        /// <summary>
        /// Symbol layout used throughout: bits 0-7 hold four 2-bit data-lane states, lane n at bits
        /// 2n, and bits 8-11 hold clock and control; the record decoder reads the clock state from
        /// bits 10-11. CLK_ON is 0xF00 and CLK_OFF 0x300. LP11_L0 is 1023 = 0x3FF, all lanes at
        /// LP11 with CLK_OFF, and LP00_L0 is 0x3FC, lane 0 at LP00 and lanes 1-3 at LP11. The _WCLK
        /// forms OR in CLK_ON, so LP11_L0_WCLK is 0xFFF.
        /// </summary>
        public const int CLK_ON            = (15<<8);
        public const int CLK_OFF           = (768);
        public const int LP00_L0           = (1020);
        public const int LP01_L0           = (1021);
        public const int LP10_L0           = (1022);
        public const int LP11_L0           = (1023);
        public const int LP00_L0_WCLK      = (LP00_L0 | CLK_ON);
        public const int LP01_L0_WCLK      = (LP01_L0 | CLK_ON);
        public const int LP10_L0_WCLK      = (LP10_L0 | CLK_ON);
        public const int LP11_L0_WCLK      = (LP11_L0 | CLK_ON);

        // Number of samples to send on burst
        public const int SAMP_CNT_SHIFT = 4;
        /// <summary>
        /// Serializer-UI length given to a symbol that carries a serializer command. SetLinkParams
        /// sets it to 96, or to 2 * m_hsReplCnt = 192 when the replication count is 96;
        /// AddSerLPDelay refuses holds shorter than this.
        /// </summary>
        public int SERIALIZER_CMD_REPL = (2 * 48);

        // LP symbol codes                          
        public const int LP11 = 3;
        /// <summary>
        /// The 2-bit LP line states as they appear in each lane field; they also index LPSNoClk,
        /// LPSWithClk and the BTA symbol table.
        /// </summary>
        public const int LP01 = 1;
        public const int LP10 = 2;
        public const int LP00 = 0;

        /// <summary>
        /// Starting buffer sizes passed to new DPhySeg objects: 65536 for HS segments and 4096 for
        /// LP segments.
        /// </summary>
        public const int INITIAL_HS_SEG_SIZE = 1 << 16;
        public const int INITIAL_LP_SEG_SIZE = 1 << 12;

        public const int DCD_MODE_CMD          = 1;
        public const int DCD_TRIG_CMD          = 2;
        public const int DCD_BTA               = 3;
        public const int DCD_WAIT_BTA          = 4;
        public const int DCD_WAIT_EVT          = 5;
        public const int DCD_WAIT_HOST         = 6;
        public const int DCD_MODE_HS           = 0;
        public const int DCD_MODE_HS_RAW       = 1;
        public const int DCD_MODE_LP           = 2;
        public const int DCD_MODE_LP_ESC       = 3;

        /// <summary>
        /// Error prefix naming file and line, and the quoted source line, both set by InitErr;
        /// BuildErr adds them around each message.
        /// </summary>
        public string m_baseErr = "";
        public string m_lineLoc = "";

        /// <summary>
        /// Sets the stop flag. PreprocessFileDesc and AddFileCmd check it once per command line
        /// right after Application.DoEvents, so a UI handler that runs during those calls can end a
        /// long run.
        /// </summary>
        public void SetAbort(bool abort) {
            m_fstate.abort = abort;
        }

        /// <summary>
        /// Builds an error through ERR.RErr with code -1 and returns its result. The quoted source
        /// line is appended only when m_lineLoc holds text; when it is empty or just a quoted
        /// single space, only the prefix (if any) and the message are used.
        /// </summary>
        public int BuildErr(string errMsg) {
            if ((m_lineLoc == "") || (m_lineLoc == "\" \"")) {
                if (m_baseErr == "")
                    return ERR.RErr(-1, errMsg);
                else
                    return ERR.RErr(-1, m_baseErr + "\n" + errMsg);
            }
            else
                return ERR.RErr(-1, m_baseErr + "\n" +errMsg + "\n" + m_lineLoc);
        }

        /// <summary>
        /// Sets the error context to the source line of command line cmdLineInx. The text line
        /// index is read from the given descriptor first; for a sub it then reports against the
        /// parent file, because a sub's command lines are the parent's FileLineDesc objects and
        /// their fileLineInx indexes the parent's fileLines.
        /// </summary>
        public void InitErr(FileFileDesc desc, int cmdLineInx) {
            int lineInx = desc.cmdLineDescs[cmdLineInx].fileLineInx;
            if (desc.isSub)
                desc = desc.subParentFileDesc;
            m_baseErr = string.Format("Error parsing file {0} at line {1}:", desc.fileName, (lineInx+1).ToString());
            m_lineLoc = string.Format("\"{0}\"", desc.fileLines[lineInx]);
        }

        /// <summary>
        /// Converts seconds to UI after capping the input at 0.4 s, then applies the even and
        /// minimum rules of SetDur(int).
        /// </summary>
        public void SetDur(double dur) {
            dur = dur > 0.4 ? 0.4 : dur;
            SetDur(m_timing.TimeToUI(dur));
        }

        /// <summary>
        /// Stores the pending command's duration in UI, rounded down to an even count and at least
        /// 2: 7 becomes 6, and 1 or 0 becomes 2.
        /// </summary>
        public void SetDur(int dur) {
            dur = dur & ~1; // duration must be an even number of UI

            dur = dur < 2 ? 2 : dur;       // duration must be at least 2 UI

            m_fstate.curDurUI = dur;
        }

        /// <summary>
        /// Round a UI count to a multiple of 8 UI, one byte per lane: for 11 UI, truncating gives
        /// 8, rounding gives 8 and ceiling gives 16.
        /// </summary>
        public int UITrunc8(int UI) { return (8 * (UI / 8)); }
        public int UIRound8(int UI) { return (8 * ((UI + 4) / 8)); }
        public int UICeil8(int UI) { return (8 * ((UI + 7) / 8)); }

        /// <summary>
        /// Packet bytes carried by a UI span across all active lanes: with 4 lanes and 20 UI,
        /// truncating gives 4 * 2 = 8 bytes, rounding and ceiling give 4 * 3 = 12.
        /// </summary>
        public int PktBytesInUITrunc(int UI) { return m_hwConfig.laneCnt * (UI / 8); }
        public int PktBytesInUIRound(int UI) { return m_hwConfig.laneCnt * ((UI + 4) / 8); }
        public int PktBytesInUICeil(int UI) { return m_hwConfig.laneCnt * ((UI + 7) / 8); }

        /// <summary>
        /// UI needed to send pktBytes spread over the lanes, rounded up to whole bytes per lane: 10
        /// bytes on 4 lanes needs 3 bytes per lane, 24 UI; UIInPktTrunc gives 16 UI for the same
        /// input.
        /// </summary>
        public int UIInPktCeil(int pktBytes) { return UIInPktCeil( pktBytes, m_hwConfig.laneCnt ); }
        public static int UIInPktCeil(int pktBytes, int activeLaneCnt) { int ui8 = (pktBytes + activeLaneCnt - 1) / activeLaneCnt; return 8 * ui8; }
        public int UIInPktTrunc(int pktBytes) { int ui8 = pktBytes / m_hwConfig.laneCnt; return 8 * ui8; }

        public byte[] m_vecData;

        /// <summary>
        /// Sets the pending duration from a duration token. tokenVal is the value CreateEvalMethod
        /// stored; int.MaxValue means the token was not compiled, which is how a "&lt;n&gt;UI"
        /// token arrives, since tokens ending in UI are skipped there. Any other value is taken as
        /// nanoseconds. For LP durations (LPDur) the result is raised to at least 25 ns.
        /// </summary>
        public int ParseAndSetDur(string token, int tokenVal, bool LPDur) {
            int uiDur = 0;
            if (tokenVal == int.MaxValue) {
                if (token.ToUpper().EndsWith("UI")) {
                    // Drop the two-character suffix and parse the count, so "40UI" gives 40 and
                    // SetDur(40).
                    string uiCntStr = token.SafeBeginString(token.Length - 2);
                    if (!Util.ParseIntRadix(uiCntStr, ref uiDur))
                        return BuildErr("Error: can't parse UI duration: " + uiCntStr);
                    else
                        SetDur(uiDur);
                }
                else {
                    return BuildErr("Error: can't parse ns duration: " + token);
                }
            }
            else {
                // value is in ns and needs to be converted
                SetDur(tokenVal * 1e-9);
            }

            // LP symbols must last at least 25 ns; a shorter result from either unit is replaced
            // by 25 ns converted back to UI.
            if (LPDur && (m_timing.UIToTime(m_fstate.curDurUI) < (2.5e-8)))
                SetDur(2.5e-8);

            return 0;
        }

        /// <summary>
        /// Reads the DSI_SCRAMBLING or CSI_SCRAMBLING mode into argVal. -1 follows the form's
        /// enable setting, 0 turns scrambling off and 1 turns it on, as AddComponentFileCmd and
        /// BufCRC interpret it; other values and unparsable tokens are errors.
        /// </summary>
        public int ParseScramblingArg(FileLineDesc cmdLineDesc, int tokenInx, ref int argVal) {
            string[] tokens = cmdLineDesc.tokens;
            if (tokens.Length < tokenInx)
                return BuildErr("Error: expected integer argument after " + tokens[1]);
            argVal = cmdLineDesc.args[tokenInx];
            if (argVal == int.MaxValue)
                return BuildErr("Error: can't parse integer argument for " + tokens[1] + ": " + tokens[tokenInx]);
            if ((argVal < -1) || (argVal > 1))
                return BuildErr("Error: integer argument for " + tokens[1] + " must be -1, 0, or 1: " + tokens[tokenInx]);
            return 0;
        }

        /// <summary>
        /// Splits a command line at whitespace, but text inside (...), "..." or [...] stays in one
        /// token, so CRC(buf, 0, 4) or a quoted string with spaces is one token. Only parentheses
        /// and brackets nest, and while inside one kind the other delimiters are ignored. An
        /// unclosed group is an error; a closing delimiter with no opener is ordinary text.
        /// </summary>
        public int ParseLineIntoTokens(string line, ref string[] tokens) {
            List<string> tokenList = new List<string>();

            int tokenStart = 0;
            int parenCnt = 0;
            int quoteCnt = 0;
            int brktCnt = 0;
            int inx = 0;
            for (inx = 0; inx < line.Length; inx++) {
                char ch = line[inx];

                if (parenCnt > 0) {
                    if (ch == '(') parenCnt++;
                    else if (ch == ')') parenCnt--;
                }
                else if (quoteCnt > 0) {
                    if (ch == '\"') quoteCnt--;
                }
                else if (brktCnt > 0) {
                    if (ch == '[') brktCnt++;
                    else if (ch == ']') brktCnt--;
                }
                else if (ch == '(') {
                    parenCnt++;
                }
                else if (ch == '\"') {
                    quoteCnt++;
                }
                else if (ch == '[') {
                    brktCnt++;
                }
                else if (Char.IsWhiteSpace(ch)) {
                    // A token is emitted only if it has at least one character, so runs of spaces
                    // and leading spaces add no empty tokens.
                    if (inx > tokenStart) {
                        string token = line.Substring(tokenStart, inx - tokenStart);
                        tokenList.Add(token);
                    }
                    tokenStart = inx+1;
                }
            }

            // Errors go straight to ERR.RErr here; PreprocessFileDesc wraps ERR.m_errorMsg with
            // BuildErr to add the file and line context.
            if (parenCnt > 0)
                return ERR.RErr(-1, "Mismatched parentheses in string: " + line);
            if (quoteCnt > 0)
                return ERR.RErr(-1, "Mismatched quotes in string: " + line);
            if (brktCnt > 0)
                return ERR.RErr(-1, "Mismatched brackets in string: " + line);

            // catch token at the end of the string
            if (inx > tokenStart) {
                string token = line.Substring(tokenStart, inx - tokenStart);
                tokenList.Add(token);
            }

            tokens = tokenList.ToArray();
            return 0;
        }

        // String value syntax:
        // "this is the string"   (explicitly declared string)
        // strVarName             (variable assigned to a string)
        public bool IsString(string strIn) {
            // A token counts as a string if it starts with a double quote or names an existing
            // string variable. The first character is read without a length check, so the token
            // must not be empty.
            return ((strIn[0] == '"') || m_strDict.ContainsKey(strIn));
        }

        /// <summary>
        /// Returns a quoted token without its quotes, the value of a string variable, or the token
        /// unchanged. For "abc" in quotes (length 5) inx goes from 4 to 3 and Substring(1, 3) gives
        /// abc; a token with only an opening quote keeps the rest of its text.
        /// </summary>
        public string ParseStringArgument(string strIn) {
            if ((strIn == null) || (strIn == ""))
                return strIn;

            if (strIn[0] == '"') {
                // string is quoted
                int inx = strIn.Length - 1;
                if ((inx > 0) && (strIn[inx] == '"'))
                    inx--;

                return strIn.Substring(1, inx);
            }
            else if (m_strDict.ContainsKey(strIn))
                return m_strDict[strIn];

            // if the value isn't a string variable, just pass it through
            return strIn;
        }

        /// <summary>
        /// Resolves a FILE, LOAD_BUF, LOAD_FRAME or SAVE_BUF argument to a path in fileName, after
        /// turning a quoted token or string variable into its text. checkExists makes a missing
        /// file an error; otherwise the path is returned as built.
        /// </summary>
        public int ParseFileArgument(FileFileDesc fileDesc, string fnArg, bool checkExists, ref string fileName) {
            fnArg = ParseStringArgument(fnArg);
            // Relative names are resolved against the folder of the file that contains the
            // command. Inline script text, test-pattern names and rooted paths are left as they are.
            if ((!fileDesc.isInternalFile) && (!isInternalFile(fnArg))) {
                // The folder comes from the full path of the file containing the command, so a
                // nested include resolves relative to its own file rather than to the working
                // directory.
                string dir = FileIO.GetDir(Path.GetFullPath( fileDesc.fileName ));
                // A name containing ':' or a rooted path is left as given, as is a test-pattern
                // name recognised by FrameConvert.
                if (!FrameConvert.IsTestPatName(fnArg) && !fnArg.Contains(':') && !Path.IsPathRooted(fnArg)) {
                    fnArg = dir + fnArg;
                }
            }

            if (checkExists && !File.Exists(fnArg))
                return BuildErr("Error: file " + fnArg + " not found");
            fileName = fnArg;
            return 0;
        }

        /// <summary>
        /// Checks that token bufTokenInx names a buffer defined at this point of preprocessing and
        /// stores the name in varName, where execution-time code reads it. The token's compiled
        /// expression is cleared so AddFileCmd never evaluates the buffer name.
        /// </summary>
        public int ParseBufArgument(string[] tokens, int bufTokenInx, FileLineDesc cmdLineDesc) {
            if (tokens.Length < (bufTokenInx + 1))
                return BuildErr("Error: expected buffer name at argument " + (bufTokenInx - 1));
            if (!m_bufDict.ContainsKey(tokens[bufTokenInx]))
                return BuildErr("Error: buffer " + tokens[2] + " is not defined");
            cmdLineDesc.varName = tokens[bufTokenInx];
            cmdLineDesc.exprFuncs[bufTokenInx] = null;
            return 0;
        }

        /// <summary>
        /// Validates an argument CreateEvalMethod has already compiled. A missing token is accepted
        /// when optionalArg is set; a present token whose args entry is int.MaxValue could not be
        /// evaluated and is an error. argInx counts '#' and the keyword, so the message numbers
        /// arguments from 1 as argInx - 1.
        /// </summary>
        public int ParseIntegerArgument(string[] tokens, int argInx, FileLineDesc cmdLineDesc, bool optionalArg, string argName) {
            if (tokens.Length < (argInx + 1)) {
                if (optionalArg)
                    return 0;
                else
                    return BuildErr("Error: expected " + argName + " as argument #" + (argInx-1));
            }

            if (cmdLineDesc.args[argInx] == int.MaxValue) {
                return BuildErr("Error: can't evaluate " + argName + " argument for command: " + cmdLineDesc.tokens[argInx]);
            }
            return 0;
        }

        /// <summary>
        /// Finds the '=' that makes a '#' line an assignment, or returns -1. An '=' inside quotes
        /// or in &gt;=, &lt;=, != or == is skipped, so "# IF a==1" stays a command while "# x =
        /// a&gt;=1" splits at the first '='. Finding an '=' at index 0 or as the last character
        /// stops the search with -1.
        /// </summary>
        public int GetEqIndex(string cmdLine) {
            int searchInx = 0;
            while (true) {
                // search for "=" symbols that are not part of a comparison or inside quotes
                int eqInx = cmdLine.SafeIndexOf("=", searchInx);
                if ((eqInx <= 0) || (eqInx == cmdLine.Length - 1))
                    return -1;

                // Quotes are searched from searchInx: an '=' before the next opening quote, or
                // with no quote left, is outside quotes; otherwise the search resumes after that
                // quoted section's closing quote, and an unclosed quote ends it with -1.
                int quoteBegIndex = cmdLine.SafeIndexOf('"', searchInx);
                if ((eqInx < quoteBegIndex) || (quoteBegIndex < 0)) {
                    if (cmdLine[eqInx - 1] == '>' || cmdLine[eqInx - 1] == '<' || cmdLine[eqInx - 1] == '!') {
                        searchInx = eqInx + 1;
                        continue;
                    }
                    if (cmdLine[eqInx + 1] == '=') {
                        searchInx = eqInx + 2;
                        continue;
                    }
                    return eqInx;
                }

                int quoteEndIndex = cmdLine.SafeIndexOf('"', quoteBegIndex + 1);
                if (quoteEndIndex < 0)
                    return -1;
                searchInx = quoteEndIndex + 1;
            }
        }

        /// <summary>
        /// Fills cmdLineDesc.args and exprFuncs, one slot per token. Each token goes to
        /// m_engine.BuildOrReturnConst, which writes a value into args and returns a function kept
        /// in exprFuncs; a non-null function is run again by AddFileCmd with m_dict before the line
        /// is used. Commands, keywords, strings, buffer names, UI durations and the name after SUB
        /// or CALL get int.MaxValue and no function. Data lines are compiled in the current RADIX.
        /// </summary>
        public int CreateEvalMethod(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            string[] tokens = cmdLineDesc.tokens;
            // skip over '#' and command
            int inx = cmdLineDesc.isCmdLine ? 2 : 0;
            // if this is data...

            if (cmdLineDesc.isDataLine)
                m_engine.HexRadix = m_fstate.hexRadix;

            try {
                cmdLineDesc.args = new int[tokens.Length];
                cmdLineDesc.exprFuncs = new ExprFunc[tokens.Length];
                for (; inx < tokens.Length; inx++) {
                    // The keyword, UI, SUB, CALL and string checks apply only to command lines; a
                    // buffer name is skipped on any line. The SUB name is skipped when inSub is
                    // still false, which holds here because PreprocessCommandLine compiles before
                    // PreprocessSubComponentCmd sets inSub.
                    if (cmdLineDesc.isCmdLine && (m_fileCmds.Contains(tokens[inx], StringComparer.InvariantCultureIgnoreCase) ||
                            m_addlKeywords.Contains(tokens[inx], StringComparer.InvariantCultureIgnoreCase) ||
                            tokens[inx].EndsWith("UI") ||
                            ((cmdLineDesc.cmdCode == CMD_SUB) && (inx == 2) && (!m_fstate.inSub)) ||
                            ((cmdLineDesc.cmdCode == CMD_CALL) && (inx == 2)) || IsString(tokens[inx])) ||
                            m_bufDict.ContainsKey(tokens[inx])) {
                        cmdLineDesc.args[inx] = int.MaxValue;
                        continue;
                    }
                    try {
                        // Each token is compiled separately so the first one the engine rejects is
                        // reported, trimmed by BuildJACEExceptionError.
                        cmdLineDesc.exprFuncs[inx] = m_engine.BuildOrReturnConst(tokens[inx], ref cmdLineDesc.args[inx]);
                    }
                    catch (Exception ex) {
                        return BuildJACEExceptionError(ex);
                    }
                }
            }
            finally {
                // Runs even after an engine exception, so a HEX radix set for a data line never
                // affects later command or assignment lines.
                m_engine.HexRadix = false;
            }
            return 0;
        }

        /// <summary>
        /// Turns an engine exception into a one-line script error: ex.ToString() is cut at the
        /// first " at", which removes the stack trace lines, and remaining line breaks are removed
        /// before BuildErr adds the line context.
        /// </summary>
        public int BuildJACEExceptionError(Exception ex) {
            string errMsg = ex.ToString();
            int atInx = errMsg.IndexOf(" at");
            if (atInx >= 0)
                errMsg = errMsg.Substring(0, atInx);
            errMsg = errMsg.Replace("\r\n", "");
            return BuildErr(errMsg);
        }

        /// <summary>
        /// Functions called from inside compiled expressions (BufAccessor, BufECC, BufCRC,
        /// BufLength) pass true, so failures become exceptions that the try/catch blocks around
        /// expression building and evaluation turn into script errors; other callers pass false and
        /// get a BuildErr code.
        /// </summary>
        public int ErrOrException(bool enableException, string errMsg) {
            if (enableException)
                throw new Exception(errMsg);
            return BuildErr(errMsg);
        }
        /// <summary>
        /// Looks up a buffer, committing it first when it is the BUF currently collecting data
        /// lines, so expressions and commands see its complete contents; that commit clears the
        /// pending command. A null name or unknown buffer is an error.
        /// </summary>
        public int GetBufCheckCommit(string bufName, bool enableException, ref byte[] buf)
        {
            if (bufName == null)
                return ErrOrException(enableException, "Error: buffer name is <null>");

            // if buf is being defined and hasn't been committed, commit it now
            if ((m_fstate.curCmd == CMD_BUF) && (m_fstate.curVarName.Equals(bufName, StringComparison.OrdinalIgnoreCase))) {
                // processingDataLine is set by AddFileCmd before it evaluates a line's
                // expressions, so a BUF's own data lines cannot read the buffer they are filling.
                if (m_fstate.processingDataLine)
                    return ErrOrException(enableException, "Error: can't reference buffer " + bufName + " while it is being defined");
                if (Commit() < 0)
                    return ErrOrException(enableException, ERR.m_errorMsg);
            }

            if (!m_bufDict.TryGetValue(bufName, out buf))
                return ErrOrException(enableException, "Error: invalid buffer name: " + bufName);

            return 0;
        }

        /// <summary>
        /// Accessor registered under each buffer's name by PushVariable; it returns element i (0 to
        /// 255) and throws for an index outside the buffer, which the expression evaluation turns
        /// into a script error.
        /// </summary>
        public int BufAccessor(string bufName, int i) {
            byte[] buf = null;
            GetBufCheckCommit(bufName, true, ref buf);

            if ((i < 0) || (i >= buf.Length))
                throw (new Exception("Index out of range for buffer '" + bufName + "' (len = " + buf.Length + "): " + i));
            return buf[i];
        }

        /// <summary>
        /// Expression function ECC(buf, start, len). A length of int.MaxValue, the registered
        /// default, means 3. With length 4, bits 6-7 of the fourth byte are passed as the VCX
        /// value, so a fourth byte 0xC5 gives 3; any other length, or a range past the buffer end,
        /// throws.
        /// </summary>
        public int BufECC(string bufName, int startInx, int len) {
            byte[] buf = null;
            GetBufCheckCommit(bufName, true, ref buf);

            if (len == int.MaxValue)
                len = 3;
            if ((startInx < 0) || ((startInx + len) > buf.Length))
                throw (new ArgumentException("ECC buffer indexes are out of range: " + startInx + " " + len));
            if ((len != 3) && (len != 4))
                throw (new ArgumentException("ECC length index must be 3 or 4 (if using VCX byte): " + len));

            int VCXByte = 0;
            // Only the top two bits of the fourth byte take part; the other six bits of that byte
            // are ignored.
            if (len == 4)
                VCXByte = (buf[startInx + 3] >> 6) & 0x03;

            return BelriTia.MIPISupport.ComputeECC(buf, startInx, VCXByte);
        }

        /// <summary>
        /// Expression function CRC(buf, start, len), len defaulting to the rest of the buffer from
        /// start. For DSI the scrambled CRC is chosen with the same precedence AddComponentFileCmd
        /// uses: the current line's legacy SCRAMBLE keyword first, then DSI_SCRAMBLING mode 1, and
        /// mode -1 follows G.m_pgForm.m_enableDSIScrambling.
        /// </summary>
        public int BufCRC(string bufName, int startInx, int len) {
            byte[] buf = null;
            GetBufCheckCommit(bufName, true, ref buf);

            bool isScrambled = false;
            if (G.m_pgForm.m_isDSI) {
                if (m_fstate.legacyDSIScrambling)
                    isScrambled = true;
                else if (m_fstate.DSIScrambling == -1)
                    isScrambled = G.m_pgForm.m_enableDSIScrambling;
                else if (m_fstate.DSIScrambling == 1)
                    isScrambled = true;
            }

            int crc = 0;
            // Omitted length: with a 10-byte buffer and start 4 the CRC covers bytes 4-9.
            if (len == int.MaxValue)
                len = buf.Length - startInx;
            if ((startInx < 0) || ((startInx + len) > buf.Length))
                throw (new ArgumentException("CRC buffer indexes are out of range: " + startInx + " " + len));

            if (isScrambled)
                crc = BelriTia.MIPISupport.ComputeScrambledCRC(buf, startInx, len);
            else
                crc = BelriTia.MIPISupport.ComputeCRC(buf, startInx, len);

            return crc;
        }

        /// <summary>
        /// Expression function Length(buf); a BUF still being collected is committed first, so its
        /// final length is returned.
        /// </summary>
        public int BufLength(string bufName) {
            byte[] buf = null;
            GetBufCheckCommit(bufName, true, ref buf);

            return buf.Length;
        }

        /// <summary>
        /// Identity function. Registering it lets scripts write HEX(x); ProcessFlowCommands prints
        /// arguments whose token begins with "HEX(" in hexadecimal while the value itself is
        /// unchanged.
        /// </summary>
        public int Hex(int val) {
            return val;
        }

        /// <summary>
        /// Forgets all integer, buffer and string variables and all file and sub descriptors;
        /// m_engine and m_fstate are left as they are.
        /// </summary>
        public void DisposeFileState() {
            m_dict.Clear();
            m_bufDict.Clear();
            m_strDict.Clear();
            m_visitedFiles.Clear();
        }

        /// <summary>
        /// Replaces the system state with a new FileCmdSysState built from state;
        /// ResetFileState(true, ...) reads it to define the SYS_* constants.
        /// </summary>
        public void SetFileCmdSysState(FileCmdSysState state) {
            m_fileCmdSysState = new FileCmdSysState(state);
        }

        /// <summary>
        /// With init set, builds a fresh expression engine, clears all variables and descriptors,
        /// and defines the SYS_* constants and the Length, Hex, CRC and ECC functions; either way
        /// it resets the per-pass parse state. AddFileCmdTopLevel calls it with init before
        /// preprocessing and without init before execution, so IF stack, nesting, scrambling and
        /// radix left by preprocessing are cleared while variables and descriptors survive.
        /// </summary>
        public void ResetFileState(bool init, bool payloadDefOnly, bool clkIsOn) {
            if (init)  {
                m_engine = new CalculationEngine(System.Globalization.CultureInfo.CurrentCulture, Jace.Execution.ExecutionMode.Compiled, false, true);
                DisposeFileState();

                m_engine.AddConstant("SYS_LANE_CNT", m_fileCmdSysState.laneCnt);
                // UI period in picoseconds, truncated: 1.5e9 bit/s gives 666. The next line gives
                // the LP period in ns: 20 MHz gives 50.
                m_engine.AddConstant("SYS_UI_PS", (int)(1e12 / m_fileCmdSysState.hsBitRate));
                m_engine.AddConstant("SYS_TLPX_NS", (int)(1e9 / m_fileCmdSysState.lpFreq));
                m_engine.AddConstant("SYS_HACTIVE", m_fileCmdSysState.HActive);
                m_engine.AddConstant("SYS_VACTIVE", m_fileCmdSysState.VActive);
                m_engine.AddConstant("SYS_IS_SLAVE", (m_fileCmdSysState.isSlave ? 1 : 0));
                m_engine.AddConstant("SYS_DUAL_INTERFACE_MODE", m_fileCmdSysState.dualInterfaceMode);
                m_engine.AddConstant("SYS_BAYER_FMT", m_fileCmdSysState.bayerFmt);
                m_engine.AddConstant("SYS_RGB_BIT_ORDER", m_fileCmdSysState.RGBBitOrder);
                m_engine.AddConstant("SYS_CMD_DATA_TYPE", m_fileCmdSysState.cmdDataType);
                m_engine.AddConstant("SYS_CMD_FRAME_NUM", m_fileCmdSysState.cmdFrameNum);

                m_engine.AddFunction("Length", (Func<string, int>)BufLength);

                m_engine.SetFunctionAttributes("Length", null, null, true);

                m_engine.AddFunction("Hex", (Func<int, int>)Hex);
                
                m_engine.AddFunction("CRC", (Func<string, int, int, int>)BufCRC);
                // The object array gives per-parameter defaults; the last entry, int.MaxValue, is
                // what BufCRC and BufECC treat as an omitted length.
                m_engine.SetFunctionAttributes("CRC", null, new object[] { null, 0, int.MaxValue }, true);
                
                m_engine.AddFunction("ECC", (Func<string, int, int, int>)BufECC);
                m_engine.SetFunctionAttributes("ECC", null, new object[] { null, 0, int.MaxValue }, true);

                m_fstate.internalFileCnt = 0;
                m_fstate.abort = false;

                // Keeps the status text at the start of the run so UpdateStatus can append line
                // and loop progress to it.
                m_fstate.initStatus = G.mainFrm.GetStatus();
            }

            m_fstate.payloadDefOnly = payloadDefOnly;
            m_fstate.clkIsOn = clkIsOn;
            // curCmd -1 means no command waits for Commit; expCmd -1 means no follow-up lane
            // command is expected.
            m_fstate.curCmd = -1;
            m_fstate.curArg = 0;
            m_fstate.curVarName = "";
            m_fstate.curDurUI = 2;
            m_fstate.curStreamInx = 0;
            m_fstate.expCmd = -1;
            m_fstate.IFEnableStackInx = -1;           // IFEnableStackInx indexes the most recent valid IF start.
            m_fstate.fileNestLvl = 0;
            // -1 means no loop is open; UpdateStatus reports every line only at this level.
            m_fstate.loopNestLvl = -1;
            m_fstate.CSIScrambling = 0;
            m_fstate.DSIScrambling = 0;
            m_fstate.inSub = false;
            m_fstate.processingDataLine = false;
            m_fstate.hexRadix = false;
            m_engine.HexRadix = false;

            m_lineLoc = "";
            m_baseErr = "";
        }

        /// <summary>
        /// A name starting with '#' or "//" is taken as inline script text rather than a path, and
        /// CreateAndPreprocessFileDesc parses the string itself as the file. null returns false; an
        /// empty string is not handled, since the first character is read.
        /// </summary>
        public bool isInternalFile(string fn) {
            if (fn == null)
                return false;

            return ((fn[0] == '#') || fn.StartsWith("//"));
        }

        /// <summary>
        /// Turns one committed command and its data into PHY symbols on the current segment. The
        /// order is: check a pending per-lane sequence, choose the lanes, append automatic ECC or
        /// CRC, apply DSI scrambling, then emit by command. dataIn is a byte array for byte
        /// commands and an int array for LP_STATES. durInUI is the command's hold length in UI.
        /// </summary>
        public int AddComponentFileCmd(int compCmd, int arg, int durInUI, object dataIn, int dataCnt) {
            int retVal = 0;
            DPhySeg curSeg = null;

            // LP symbols are held for durInUI in serializer UI: 10 UI at a replication count of 4
            // gives 40.
            int hsRepl = (m_hsReplCnt * durInUI);

            // DSI precedence: the line's legacy SCRAMBLE keyword turns scrambling on; otherwise
            // mode -1 follows the form setting, 1 turns it on and 0 leaves it off. CSI below
            // follows the same mode rule without a legacy keyword.
            bool isScrambled = false;
            if (G.m_pgForm.m_isDSI) {
                if (m_fstate.legacyDSIScrambling)
                    isScrambled = true;
                else if (m_fstate.DSIScrambling == -1 )
                    isScrambled = G.m_pgForm.m_enableDSIScrambling;
                else if (m_fstate.DSIScrambling == 1)
                    isScrambled = true;
            }

            // This CSI decision reaches AddSOT as forceCSIScrambling with the form-level option
            // disallowed, so for HS_PACKET and HS_BURST_ENTRY only the CSI_SCRAMBLING mode
            // decides.
            bool doCSIScrambling = false;
            if (G.m_pgForm.m_isCSI) {
                if (m_fstate.CSIScrambling == -1)
                    doCSIScrambling = G.m_pgForm.m_enableCSIScrambling;
                else if (m_fstate.CSIScrambling == 1)
                    doCSIScrambling = true;
            }

            byte[] data = dataIn as byte[];
            int[] intData = dataIn as int[];

            // A single-lane HS command on lane n below the last active lane must be followed by
            // the same command for lane n + 1 with the same number of bytes, keeping the lanes
            // aligned: with 3 lanes, "HS_BYTES 0" must be followed by "HS_BYTES 1" and then
            // "HS_BYTES 2". HS_ZERO and HS_ONE may alternate in such a sequence.
            if (m_fstate.expCmd >= 0) {
                if ((compCmd != m_fstate.expCmd) || (arg != m_fstate.expLane)) {
                    // HS_ZERO and HS_ONE may be mixed across consecutive lanes
                    if (!(((m_fstate.expCmd == CMD_HS_ZERO) && (compCmd == CMD_HS_ONE)) || ((m_fstate.expCmd == CMD_HS_ONE) && (compCmd == CMD_HS_ZERO))))
                        return BuildErr(string.Format("Error: expected {0} command for lane {1}", m_fileCmds[m_fstate.expCmd], m_fstate.expLane));
                }
                // The element count is compared only when byte data was passed.
                if ((data != null) && (m_fstate.expElemCnt != dataCnt))
                    return BuildErr(string.Format("Error: expected {0} command to have {1} elements to match previous component command", m_fileCmds[m_fstate.expCmd], m_fstate.expElemCnt));
            }

            int startLane = 0;
            int laneCnt = 0;

            // The expectation is consumed here and set again below if this command starts or
            // continues a per-lane sequence.
            m_fstate.expCmd = -1;

            // ACT selects all active lanes and a number selects one lane. DEMUX leaves laneCnt at
            // 0; the byte case passes its data to AddHSData instead, and the bit cases take one
            // lane from the segment's lane cursor.
            if (m_laneGroupCmds.Contains(compCmd)) {
                if (arg == ARG_ACT) {
                    startLane = 0;
                    laneCnt = m_hwConfig.laneCnt;
                }
                else if ((arg == ARG_0) || (arg == ARG_1) || (arg == ARG_2) || (arg == ARG_3)) {
                    startLane = arg;
                    laneCnt = 1;
                    if (startLane < (m_hwConfig.laneCnt - 1)) {
                        m_fstate.expCmd = compCmd;
                        m_fstate.expLane = startLane + 1;
                        m_fstate.expElemCnt = dataCnt;
                    }
                    else if (startLane >= m_hwConfig.laneCnt)
                        return 0;  // inactive lane gets an HS_BITS command (arg == ARG_3), but doesn't need data
                }
            }

            // Appends one ECC byte to a 3-byte header. With 4 bytes, the top two bits of byte 3
            // are the VCX value and byte 3 is overwritten by the ECC, since dataCnt drops to 3
            // before the append; any other count is an error.
            if ((compCmd == CMD_HS_BYTES_PLUS_ECC) || (compCmd == CMD_LP_ESC_BYTES_PLUS_ECC)) {
                int escModeVCXByte = 0;
                if (dataCnt == 4) {
                    escModeVCXByte = data[3] >> 6;
                    dataCnt = 3;
                }
                if (dataCnt != 3)
                    return BuildErr("Error: byte count for command must be 3 or 4 (for VCX)");
                int ecc = BelriTia.MIPISupport.ComputeECC(data, 0, escModeVCXByte);

                if ((dataCnt + 1) > data.Length)
                    Array.Resize(ref data, dataCnt + 1);
                data[dataCnt++] = (byte) ecc;
            }

            // Appends the 16-bit CRC low byte first. For HS_PACKET_PLUS_CRC the 4 header bytes are
            // excluded: with 10 bytes the CRC covers bytes 4-9 and lands in bytes 10 and 11.
            if ((compCmd == CMD_HS_BYTES_PLUS_CRC) || (compCmd == CMD_LP_ESC_BYTES_PLUS_CRC) || (compCmd == CMD_HS_PACKET_PLUS_CRC)) {
                int offset = (compCmd == CMD_HS_PACKET_PLUS_CRC) ? 4 : 0;

                int crc = BelriTia.MIPISupport.ComputeCRC(data, offset, dataCnt - offset);

                if ((dataCnt + 2) > data.Length)
                    Array.Resize(ref data, dataCnt + 2);
                data[dataCnt++] = (byte)(crc & 0xFF);
                data[dataCnt++] = (byte)((crc >> 8) & 0xFF);
            }

            // DSI scrambling runs after the CRC was appended and covers bytes from crcByteOffset
            // to dataCnt: from 0 for HS_BYTES_PLUS_CRC, otherwise from byte 4.
            int[] scrambledCmds = new int[] { CMD_HS_BYTES_PLUS_CRC, CMD_HS_BYTES, CMD_HS_PACKET, CMD_HS_PACKET_PLUS_CRC };
            if (isScrambled && scrambledCmds.Contains(compCmd)) {
                // Scramble the CRC, too. 
                int crcByteOffset = (compCmd == CMD_HS_BYTES_PLUS_CRC) ? 0 : 4;
                BelriTia.MIPISupport.ScrambleDSIPkt(ref data, crcByteOffset, dataCnt);
            }

            switch (compCmd) {
            case CMD_HS_BYTES:
            case CMD_HS_BYTES_PLUS_CRC:
            case CMD_HS_BYTES_PLUS_ECC:
                curSeg = GetCurHSPhySeg(true);
                // DEMUX passes all bytes to the segment's AddHSData as one stream; otherwise every
                // selected lane receives the full byte sequence, one lane after another.
                if (arg == ARG_DEMUX) {
                    retVal = curSeg.AddHSData(data, dataCnt);
                }
                else {
                    for (int lane = startLane; lane < (startLane + laneCnt); lane++) {
                        retVal = curSeg.AddHSDataToLane(lane, data, dataCnt);
                    }
                }
                break;

            case CMD_HS_BITS:
                curSeg = GetCurHSPhySeg(true);
                if (arg == ARG_DEMUX) {
                    // With DEMUX, bits or HS_ZERO/HS_ONE go to the single lane at the segment's
                    // lane cursor, which GetAndAdvanceCurLane moves on.
                    startLane = curSeg.GetAndAdvanceCurLane();
                    laneCnt = 1;
                }
                for (int i = 0; i < dataCnt; i++) {
                    // Each value must be 0 or 1; ProcessDataLine already limits HS_BITS data to
                    // that range.
                    if ((data[i] != 0) && (data[i] != 1))
                        return BuildErr(string.Format("Error: bit {0} value must be 0 or 1 ({1})", i, data[i]));

                    for (int lane = startLane; lane < (startLane + laneCnt); lane++) {
                        curSeg.m_hsData[lane].AddData( data[i], 1);
                    }
                }
                break;

            case CMD_HS_ZERO:
            case CMD_HS_ONE:
                curSeg = GetCurHSPhySeg(true);
                if (arg == ARG_DEMUX) {
                    startLane = curSeg.GetAndAdvanceCurLane();
                    laneCnt = 1;
                }
                byte repByte = (compCmd == CMD_HS_ONE) ? (byte)1 : (byte)0;
                // HS_ZERO and HS_ONE repeat one bit durInUI times on each selected lane; the <dur>
                // token parsed in ProcessCommandLine sets that count.
                for (int i = 0; i < durInUI; i++) {
                    for (int lane = startLane; lane < (startLane + laneCnt); lane++) {
                        curSeg.m_hsData[lane].AddData( repByte, 1);
                    }
                }
                break;

            case CMD_LP_STATES:
                curSeg = GetCurLPPhySeg(true);
                // With ACT each value is a 2-bit state copied to every active lane, inactive lanes
                // get LP11 and the clock field follows clkIsOn. Value 1 with 2 lanes and the clock
                // off gives 0x300 | 1 | 1<<2 | 3<<4 | 3<<6 = 0x3F5.
                if (arg == ARG_ACT) {
                    int clkCmds = m_fstate.clkIsOn ? CLK_ON : CLK_OFF;
                    for (int i = 0; i < dataCnt; i++) {
                        int orLSMask = clkCmds;
                        int encLS = intData[i] & 0x03;
                        for (int sl = 0; sl < 4; sl++) {
                            if (sl < m_hwConfig.laneCnt)
                                orLSMask |= (encLS << (sl * 2));
                            else
                                orLSMask |= (LP11 << (sl * 2));
                        }
                        intData[i] = orLSMask;
                    }
                }
                else {
                    // Without ACT each value is a whole symbol: with the clock on, the lane byte
                    // is kept and the clock field becomes CLK_ON; with it off, the value is masked
                    // with LP11_L0 (0x3FF).
                    for (int i = 0; i < dataCnt; i++) {
                        if (m_fstate.clkIsOn) {
                            intData[i] = (intData[i] & 0x0FF) | CLK_ON;
                        }
                        else {
                            intData[i] = intData[i] & LP11_L0;
                        }
                    }
                }

                // Each symbol is held for hsRepl serializer UI, and the first error stops the
                // command.
                for (int i = 0; i < dataCnt; i++) {
                    retVal = curSeg.AddLPSym(intData[i], hsRepl, 0);
                    if (retVal < 0)
                        return retVal;
                }
                break;

            case CMD_LPDT_PACKET:
                curSeg = GetCurLPPhySeg(true);
                // LPDT: a fixed LP sequence on lane 0 (other lanes at LP11), an escape command
                // byte sent as escape data, the payload as escape data, then LP10 and LP11 to
                // exit.
                int[] lpSyms = { LP11_L0, LP10_L0, LP00_L0, LP01_L0, LP00_L0 };
                for (int i = 0; i < lpSyms.Length; i++) {
                    retVal = curSeg.AddLPSym(lpSyms[i], hsRepl, m_fstate.clkIsOn);
                    if (retVal < 0)
                        return retVal;
                }

                // Escape bytes and payload use the same hold hsRepl as the surrounding LP symbols
                // rather than the default mark length.
                byte[] escSyn = { 0x87 };
                retVal = AddEscData(escSyn, 1, m_fstate.clkIsOn, hsRepl);
                if (retVal < 0)
                    return retVal;
                retVal = AddEscData(data, dataCnt, m_fstate.clkIsOn, hsRepl);
                if (retVal < 0)
                    return retVal;

                retVal = curSeg.AddLPSym(LP10_L0, hsRepl, m_fstate.clkIsOn);
                if (retVal < 0)
                    return retVal;
                retVal = curSeg.AddLPSym(LP11_L0, hsRepl, m_fstate.clkIsOn);
                break;

            case CMD_LP_ESC_BYTES:
            case CMD_LP_ESC_BYTES_PLUS_ECC:
            case CMD_LP_ESC_BYTES_PLUS_CRC:
                retVal = AddEscData(data, dataCnt, m_fstate.clkIsOn, hsRepl);
                break;

            // Clock on and off only emit the transition when the tracked state differs, so a
            // repeated CLK_ON adds nothing.
            case CMD_CLK_ON:
            case CMD_CLOCK_ON:
                if (!m_fstate.clkIsOn) {
                    retVal = AddClkOn();
                    m_fstate.clkIsOn = true;
                }
                break;

            case CMD_CLK_OFF:
            case CMD_CLOCK_OFF:
                if (m_fstate.clkIsOn) {
                    retVal = AddClkOff();
                    m_fstate.clkIsOn = false;
                }
                break;

            // Holds LP symbol curArg (from ProcessCommandLine, default 0x3FFFF) for curDurUI
            // scaled by G.m_inst.m_hsRepl, tagged with the encoded trigger command.
            case CMD_ASSERT_TRIG:
                int trigCmd = DPhySeg.EncodeTrigCmd(m_fstate.trigCmd);
                int trigSerUI = (m_fstate.curDurUI * G.m_inst.m_hsRepl);
                retVal = AddSerLPDelay(m_fstate.curArg, trigSerUI, trigCmd, m_fstate.clkIsOn);
                break;

            case CMD_BTA:
                // BTA sends the full turnaround request; WAIT_BTA passes respOnly to emit only the
                // response wait.
                retVal = AddBTA(false, m_fstate.clkIsOn, G.m_pgForm.m_sendBTAOnAllActiveLanes);
                break;

            case CMD_WAIT_BTA:
                retVal = AddBTA(true, m_fstate.clkIsOn, G.m_pgForm.m_sendBTAOnAllActiveLanes);
                break;

            case CMD_HS_PACKET:
            case CMD_HS_PACKET_PLUS_CRC:
                // HS_PACKET wraps its bytes in SOT and EOT: the clock is started only if it is
                // off, then HS zero and sync, the data, the trail and a new LP segment at LP11.
                // The clock is left running.
                retVal = AddSOT(!m_fstate.clkIsOn, true, true, true, false, doCSIScrambling);
                if (retVal < 0)
                    return retVal;

                m_fstate.clkIsOn = true;

                curSeg = GetCurHSPhySeg(true);
                retVal = curSeg.AddHSData(data, dataCnt);

                if (retVal < 0)
                    return retVal;

                retVal = AddEOT(true, true, false);
                break;

            case CMD_HS_BURST_ENTRY:
                retVal = AddSOT(!m_fstate.clkIsOn, true, true, true, false, doCSIScrambling);
                m_fstate.clkIsOn = true;
                break;

            case CMD_HS_BURST_EXIT:
                retVal = AddEOT(true, true, false);
                break;

            // The collected bytes are trimmed to dataCnt, dropping the spare bytes Commit
            // reserves, and stored under the BUF name, replacing the placeholder from
            // preprocessing.
            case CMD_BUF:
                Array.Resize(ref data, dataCnt);
                m_bufDict[m_fstate.curVarName] = data;
                break;

            }

            return retVal;
        }

        /// <summary>
        /// Copies the collected stream into a new byte array with freeBytesAtStart zero bytes in
        /// front for a caller-supplied header; each value keeps only its low byte.
        /// </summary>
        public byte[] FileCmdGetPayloadBuffer(int freeBytesAtStart) {
            byte[] data = new byte[m_fstate.curStreamInx + freeBytesAtStart];
            for (int i = 0; i < m_fstate.curStreamInx; i++)
                data[freeBytesAtStart + i] = (byte)m_fstate.curStreamI[i];
            return data;
        }

        /// <summary>
        /// Flushes the pending command: converts curStreamI into what AddComponentFileCmd needs,
        /// runs it with the error context of the line that started the command, then clears the
        /// pending state. It is called when the next command starts, at the end of a file that
        /// started a command, and when a pending BUF is referenced.
        /// </summary>
        public int Commit() {
            object data = null;
            int dataCnt = 0;
            int intCnt = m_fstate.curStreamInx;
            byte[] dataBytes = null;
            int byteCnt = 0;

            // LP_STATES keeps int values because whole symbols exceed a byte; every other command
            // is narrowed to bytes.
            bool isLPStateCmd = (m_fstate.curCmd == CMD_LP_STATES);
            bool isPayloadCmd = (m_fstate.curCmd == CMD_HS_BYTES) ||
                                (m_fstate.curCmd == CMD_LP_ESC_BYTES) ||
                                (m_fstate.curCmd == CMD_LPDT_PACKET) ||
                                (m_fstate.curCmd == CMD_HS_PACKET) ||
                                (m_fstate.curCmd == CMD_HS_PACKET_PLUS_CRC) ||
                                (m_fstate.curCmd == CMD_BUF);

            if ( isLPStateCmd ) {
                dataCnt = intCnt;
                data = m_fstate.curStreamI;
            }
            else {
                // Compress to 8-bit buffer and perform auto ECC if required
                if (isPayloadCmd) {
                    // Negative values are markers from data lines: -1 appends an ECC over the last
                    // 3 bytes, -2 appends a CRC, -3 replaces a VCX byte with an ECC, -4 inserts
                    // the 2-byte word count. This pass sizes the output: -2 and -4 add one byte
                    // more than their slot, -3 one byte less, -1 none.
                    int autoFeatureCnt = 0;
                    for (int i = 0; i < intCnt; i++) {
                        int val = m_fstate.curStreamI[i];
                        if ((val == -2) || (val == -4))
                            autoFeatureCnt++;
                        if (val == -3)
                            autoFeatureCnt--;
                    }

                    byteCnt = intCnt + autoFeatureCnt;

                    dataBytes = new byte[byteCnt + 2];  // allow some space for 2 more bytes for CRC or ECC

                    int writeInx = 0;
                    // pktStart is the first byte after the last ECC or CRC, so each marker applies
                    // to the packet it closes.
                    int pktStart = 0;
                    for (int i = 0; i < intCnt; i++) {
                        int val = m_fstate.curStreamI[i];
                        if (val >= 0)
                            dataBytes[writeInx++] = (byte)val;
                        else if (val == -1) {
                            // auto ECC generation...
                            if ((writeInx - pktStart) < 3)
                                return BuildErr("Too few bytes for auto-ECC generation at index " + i);

                            // -1 computes the ECC over the 3 bytes just written and appends it; a
                            // header written to indexes 0-2 gets its ECC at index 3.
                            int ecc = BelriTia.MIPISupport.ComputeECC(dataBytes, writeInx - 3);
                            dataBytes[writeInx++] = (byte)ecc;
                            pktStart = writeInx;
                        }
                        else if (val == -2) {
                            // auto CRC generation...
                            int crcOffset = writeInx - pktStart;
                            // The CRC covers everything since pktStart, which after an ECC marker
                            // is the payload: header and ECC in bytes 0-3, payload in 4-9, CRC in
                            // 10-11.
                            int crc = BelriTia.MIPISupport.ComputeCRC(dataBytes, writeInx - crcOffset, crcOffset);
                            dataBytes[writeInx++] = (byte)(crc & 0xFF);
                            dataBytes[writeInx++] = (byte)((crc >> 8) & 0xFF);
                            pktStart = writeInx;
                        }
                        else if (val == -3) {
                            // auto ECC generation, including VCX byte...
                            if ((writeInx - pktStart) < 4)
                                return BuildErr("Too few bytes for auto-ECC generation with VCX at index " + i);

                            // -3 takes VCX from bits 6-7 of the last written byte, then overwrites
                            // that byte with the ECC of the 4 bytes ending there, so no byte is
                            // added.
                            int VCXByte = (dataBytes[writeInx - 1] >> 6) & 0x03;
                            int ecc = BelriTia.MIPISupport.ComputeECC(dataBytes, writeInx - 4, VCXByte);
                            dataBytes[writeInx - 1] = (byte)ecc;
                            pktStart = writeInx;
                        }
                        else if (val == -4) {
                            // auto fill WC     (commands *_PLUS_CRC and *_PLUS_ECC cause this -4 to be written)
                            int extraBytes = 0;
                            // Counts the payload bytes that follow the WC slot up to the next
                            // marker. The scan starts two slots on, past the header's ECC marker,
                            // or past a VCX byte and its -3. A following -2 ends the count
                            // unchanged. Reaching another packet's marker means literal CRC bytes
                            // and that packet's header bytes were counted, so they are taken off:
                            // 2 + 3 for -1, 2 + 4 for -3, 2 + 1 for -4.
                            int j1 = i + 2;
                            if ((j1 < intCnt) && (m_fstate.curStreamI[j1] == -3)) j1++;
                            while (j1 < intCnt) {
                                int val1 = m_fstate.curStreamI[j1];
                                if (val1 >= 0) { 
                                    extraBytes++; 
                                    j1++; 
                                    continue;
                                }
                                if (val1 == -1) {
                                    extraBytes -= 5; 
                                    break;
                                }
                                if (val1 == -3) {
                                    extraBytes -= 6; 
                                    break; 
                                }
                                if (val1 == -4) {
                                    extraBytes -= 3; 
                                    break;
                                }
                                break;
                            }

                            // cover case of no ECC or CRC byte following WC command.
                            if ((j1 == intCnt) && (m_fstate.curCmd != CMD_HS_PACKET_PLUS_CRC))
                                extraBytes -= 2;

                            // Example: HS_PACKET_PLUS_CRC 29h followed by data a b c gives the
                            // stream 29h, -4, -1, a, b, c. The scan counts 3, the end-of-stream
                            // deduction is skipped for that command because its CRC is appended
                            // later, and the WC bytes become 03 00.
                            int byteCntAfter = extraBytes;

                            // autogenerate word count...
                            if (byteCntAfter < 0)
                                return BuildErr("Too few bytes for auto-WordCnt generation at index " + i);

                            // Word count is written low byte first.
                            dataBytes[writeInx++] = (byte)(byteCntAfter & 0xFF);
                            dataBytes[writeInx++] = (byte)((byteCntAfter >> 8) & 0xFF);
                        }
                    }
                }
                else {
                    // Other commands carry no markers; values are copied as bytes unchanged.
                    byteCnt = intCnt;
                    dataBytes = new byte[byteCnt + 2];  // allow some space for 2 more bytes for CRC or ECC
                    for (int i = 0; i < intCnt; i++)
                        dataBytes[i] = (byte)m_fstate.curStreamI[i];
                }

                dataCnt = byteCnt;
                data = dataBytes;
            }

            // Errors raised while emitting belong to the line that started the command, not the
            // line whose arrival triggered the commit, so the saved context is swapped in and
            // restored afterwards.
            string baseErr = m_baseErr;
            string lineLoc = m_lineLoc;
            m_baseErr = m_fstate.curCmdBaseErr;
            m_lineLoc = m_fstate.curCmdLineLoc;
            int rc = AddComponentFileCmd(m_fstate.curCmd, m_fstate.curArg, m_fstate.curDurUI, data, dataCnt);
            m_baseErr = baseErr;
            m_lineLoc = lineLoc;

            // The stream and pending command are cleared even if AddComponentFileCmd failed.
            m_fstate.curStreamInx = 0;
            m_fstate.curCmd = -1;

            return rc;
        }

        /// <summary>
        /// Updates the status bar and passes rc through. Outside loops every line is reported;
        /// inside the outermost loop only a jumping LOOP_END reports, and only when completion has
        /// grown by at least 10 percent since the last report. A 50-pass loop reports at 10%, 20%
        /// and so on, every 5 passes; nested loops report nothing.
        /// </summary>
        public int UpdateStatus(int rc, FileLineDesc cmdLineDesc, bool looped) {
            if ((m_fstate.loopNestLvl == -1) || ((m_fstate.loopNestLvl == 0) && looped)) {
                string status = m_fstate.initStatus;
                int lineNum = cmdLineDesc.fileLineInx + 1;
                if (m_fstate.loopNestLvl == -1) {
                    status = status + " processing line " + lineNum;
                    G.mainFrm.Status(status, true);
                }
                else {
                    // loopCounts[0] has already been incremented by this LOOP_END, so after 5 of
                    // 50 passes the value is 10.
                    int loopPct = 100 * m_fstate.loopCounts[0] / m_fstate.loopTotals[0];
                    if (loopPct >= m_fstate.loopPctComplete + 10) {
                        m_fstate.loopPctComplete = loopPct;
                        status = status + " processing line " + lineNum + ", loop pct: " + loopPct + "%";
                        G.mainFrm.Status(status, true);
                    }
                }
            }
            return rc;
        }

        // returns 1 if the command was a flow command that has been handled
        public int ProcessFlowCommands(FileFileDesc fileDesc, ref int lineInx) {
            int rc = 0;
            bool looped = false;
            FileLineDesc cmdLineDesc = fileDesc.cmdLineDescs[lineInx];
            string[] tokens = cmdLineDesc.tokens;
            int cmdCode = cmdLineDesc.cmdCode;

            // Runs control-flow and dialog commands at execution time and returns 1 when it
            // handled one; lineInx may be moved back to a loop start. Any other command returns 0
            // so AddFileCmd passes it on to ProcessCommandLine; both paths update the status.
            switch (cmdCode) {
            case CMD_IF: {
                // IF stack values: 0 false branch, 1 true branch, 2 inside a disabled outer block,
                // which ELSE never enables. The condition is args[2], evaluated by AddFileCmd just
                // before this call.
                int ifEnable = InDisabledIfBlock() ? 2 : ((cmdLineDesc.args[2] == 0) ? 0 : 1);
                if (m_fstate.IFEnableStackInx == m_fstate.IFEnableStack.Length - 1)
                    return BuildErr("Error: reached maximum IF/ENDIF nesting level");
                m_fstate.IFEnableStack[++m_fstate.IFEnableStackInx] = ifEnable;
                break;
            }

            // ELSE swaps 0 and 1; a 2 stays disabled.
            case CMD_ELSE: {
                int ifEnable = m_fstate.IFEnableStack[m_fstate.IFEnableStackInx];
                if (ifEnable < 2)
                    ifEnable = 1 - ifEnable;
                m_fstate.IFEnableStack[m_fstate.IFEnableStackInx] = ifEnable;
                break;
            }

            case CMD_ENDIF:
                m_fstate.IFEnableStackInx--;
                break;

            // inSub makes AddFileCmd skip the sub body in the defining file, so the body runs only
            // through CALL.
            case CMD_SUB:
                m_fstate.inSub = true;
                break;

            case CMD_ENDSUB:
                m_fstate.inSub = false;
                break;

            case CMD_LOOP_START:
            case CMD_LS: {
                // The loop count must be from 1 to 16777215 (below 1 << 24).
                int loopCnt = cmdLineDesc.args[2];
                if (loopCnt <= 0)
                    return BuildErr("Error: <loop count> argument must be greater than zero: " + tokens[2]);
                if (loopCnt >= (1 << 24))
                    return BuildErr("Error: <loop count> argument must be less than (1<<24): " + tokens[2]);
                if (++m_fstate.loopNestLvl >= m_fstate.loopStarts.Length)
                    return BuildErr("Error: loop nesting limit reached.");
                m_fstate.loopStarts[m_fstate.loopNestLvl] = (m_fstate.fileNestLvl << 24) | lineInx;
                m_fstate.loopCounts[m_fstate.loopNestLvl] = 0;
                m_fstate.loopTotals[m_fstate.loopNestLvl] = loopCnt;
                if (m_fstate.loopNestLvl == 0)
                    m_fstate.loopPctComplete = 0;
                break;
            }

            case CMD_LOOP_END:
            case CMD_LE: {
                if (m_fstate.loopNestLvl < 0)
                    return BuildErr("Error: found " + tokens[1] + " without LOOP_START");
                int loopFileNestLvl = m_fstate.loopStarts[m_fstate.loopNestLvl] >> 24;
                int loopStartInx = m_fstate.loopStarts[m_fstate.loopNestLvl] & 0xFFFFFF;
                if (loopFileNestLvl != m_fstate.fileNestLvl)
                    return BuildErr("Error: found " + tokens[1] + " without LOOP_START");
                // LOOP_END increments the pass count. At the total the loop is popped; otherwise
                // lineInx is set to the LOOP_START line and AddFileCmd's loop increment resumes at
                // the line after it. A count of 3 runs the body three times.
                if (++m_fstate.loopCounts[m_fstate.loopNestLvl] >= m_fstate.loopTotals[m_fstate.loopNestLvl]) {
                    m_fstate.loopNestLvl--;
                }
                else {
                    lineInx = loopStartInx;
                    looped = true;
                }
                break;
            }

            // FILE and CALL run the named file or sub through AddFileCmd, using descriptors built
            // during preprocessing.
            case CMD_FILE:
            case CMD_CALL:
                rc = ProcessFileComponentCmd(fileDesc, cmdLineDesc);
                if (rc < 0)
                    return rc;
                break;

            case CMD_MSGBOX:
            // ASSERT with a nonzero condition does nothing; a zero condition shows the message
            // with an assertion caption and another icon. Message tokens print as numbers (hex
            // with an "h" suffix when the token starts with HEX( ), buffers as hex bytes, and
            // anything else as string text.
            case CMD_ASSERT: {
                string caption = "MSGBOX";
                int msgStartInx = 2;
                int icon = 0;
                if (cmdCode == CMD_ASSERT) {
                    if (cmdLineDesc.args[2] != 0)
                        break;
                    msgStartInx = 3;
                    caption = "ASSERTION FAILED";
                    icon = 2;
                }

                StringBuilder msg = new StringBuilder();
                for (int i = msgStartInx; i < cmdLineDesc.args.Length; i++) {
                    string token = cmdLineDesc.tokens[i];
                    if (cmdLineDesc.args[i] != int.MaxValue) {
                        if (token.StartsWith("HEX(", StringComparison.OrdinalIgnoreCase))
                            msg.Append(cmdLineDesc.args[i].ToString("X2") + "h ");
                        else
                            msg.Append(cmdLineDesc.args[i].ToString() + " ");
                    }
                    else if (m_bufDict.ContainsKey(token)) {
                        byte[] buf = null;
                        rc = GetBufCheckCommit(token, false, ref buf);
                        if (rc < 0)
                            return rc;
                        for (int j = 0; j < buf.Length; j++)
                            msg.Append(buf[j].ToString("X2") + "h ");
                    }
                    else {
                        msg.Append(ParseStringArgument(token) + " ");
                    }
                }

                // Cancel ends the whole run with code -114.
                if (!BelriTia.MsgBox.OKCancel(msg.ToString(), caption, icon))
                    return ERR.RErr(-114, "User Canceled");
                break;
            }

            // RADIX took effect during preprocessing, where CreateEvalMethod applies it to data
            // lines, so nothing is left to do here.
            case CMD_RADIX:
                break;

            // Not a flow command: the status is updated and 0 tells AddFileCmd to call
            // ProcessCommandLine.
            default:
                return UpdateStatus(0, cmdLineDesc, false);
            }

            return UpdateStatus(1, cmdLineDesc, looped);
        }

        /// <summary>
        /// Starts a new command: commits the previous pending one, saves this line's error context
        /// and scrambling keyword, resets the duration to one LP clock period and the lane argument
        /// to -1, then parses command-specific arguments. Commands without data lines are either
        /// committed at once or dropped from pending; data commands stay pending until the next
        /// command or the end of file.
        /// </summary>
        public int ProcessCommandLine(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            int rc = 0;
            if (m_fstate.curCmd >= 0) {
                rc = Commit();
                if (rc < 0)
                    return rc;
            }

            string[] tokens = cmdLineDesc.tokens;
            m_fstate.curCmd = cmdLineDesc.cmdCode;
            m_fstate.legacyDSIScrambling = cmdLineDesc.legacyDSIScrambling;
            m_fstate.curCmdBaseErr = m_baseErr;
            m_fstate.curCmdLineLoc = m_lineLoc;
            m_fstate.curStreamInx = 0;
            m_fstate.curArg = -1;
            // Default hold is one LP clock period, converted to UI and rounded down to even by
            // SetDur.
            SetDur(1.0 / m_timing.m_lpFreq);

            if (m_laneGroupCmds.Contains(m_fstate.curCmd)) {
                // The lane group is a number from 0 to 3 or a word from m_laneGroupArgs; "DEMUX"
                // gives 4 and "ACT" 5. The word match is case-sensitive.
                if (cmdLineDesc.args[2] != int.MaxValue) {
                    m_fstate.curArg = cmdLineDesc.args[2];
                    if ((m_fstate.curArg < 0) || (m_fstate.curArg > 3))
                        return BuildErr("Error: invalid <lane_group>: " + m_fstate.curArg);
                }
                else {
                    m_fstate.curArg = Array.IndexOf(m_laneGroupArgs, tokens[2]);
                    if (m_fstate.curArg == -1)
                        return BuildErr("Error: unknown <lane_group>: " + tokens[2]);
                }

                if ((m_fstate.curCmd == CMD_HS_ZERO) || (m_fstate.curCmd == CMD_HS_ONE)) {
                    rc = ParseAndSetDur(tokens[3], cmdLineDesc.args[3], false);
                    if (rc < 0)
                        return rc;
                }
            }
            else if (m_fstate.curCmd == CMD_CSI_SCRAMBLING) {
                rc = ParseScramblingArg(cmdLineDesc, 2, ref m_fstate.CSIScrambling);
                if (rc < 0)
                    return rc;
            }
            else if (m_fstate.curCmd == CMD_DSI_SCRAMBLING) {
                rc = ParseScramblingArg(cmdLineDesc, 2, ref m_fstate.DSIScrambling);
                if (rc < 0)
                    return rc;
            }
            else if (m_fstate.curCmd == CMD_BUF) {
                m_fstate.curVarName = cmdLineDesc.varName;
            }
            else if (m_fstate.curCmd == CMD_LOAD_FRAME) {
                // LOAD_FRAME defaults: data type by interface standard and size from the form's
                // frame timing; optional tokens 4 to 6 override data type, HActive and VActive in
                // order, and the size counts as given once token 5 is present.
                int dataType = G.m_pgForm.m_isCSI ? 0x24 : 0x3E;
                FrameTiming frameTiming = G.m_pgForm.GetFrameTiming();
                int hActive = frameTiming.HActivePix;
                int vActive = frameTiming.VActiveLines;
                bool sizeSpecified = cmdLineDesc.tokens.Length >= 6;
                if (cmdLineDesc.tokens.Length >= 5)
                    dataType = cmdLineDesc.args[4];
                if (cmdLineDesc.tokens.Length >= 6)
                    hActive = cmdLineDesc.args[5];
                if (cmdLineDesc.tokens.Length >= 7)
                    vActive = cmdLineDesc.args[6];

                rc = ParseFileArgument(fileDesc, cmdLineDesc.tokens[2], false, ref cmdLineDesc.cmdFn);
                if (rc < 0)
                    return rc;

                FrameData frameData = null;
                rc = G.m_pgForm.BuildFrameData(cmdLineDesc.cmdFn, dataType, hActive, vActive, sizeSpecified, ref frameData);
                if (rc < 0)
                    return BuildErr(ERR.m_errorMsg);
                // The frame's pixel array replaces the empty placeholder pushed for this buffer
                // during preprocessing.
                m_bufDict[cmdLineDesc.varName] = frameData.pixels;
            }
            else if (m_fstate.curCmd == CMD_LOAD_BUF) {
                // LOAD_BUF requires the file to exist now and stores its raw bytes as the buffer.
                rc = ParseFileArgument(fileDesc, cmdLineDesc.tokens[2], true, ref cmdLineDesc.cmdFn);
                if (rc < 0)
                    return rc;

                byte[] fileBytes = null;
                rc = FileIO.FileReadBytes(cmdLineDesc.cmdFn, out fileBytes);
                if (rc < 0)
                    return BuildErr("Error: can't read file " + cmdLineDesc.cmdFn);
                m_bufDict[cmdLineDesc.varName] = fileBytes;
            }
            else if (m_fstate.curCmd == CMD_SAVE_BUF) {
                // The commit at the start of this method has already stored any BUF that was
                // collecting data, so the saved bytes are complete.
                rc = ParseFileArgument(fileDesc, cmdLineDesc.tokens[3], false, ref cmdLineDesc.cmdFn);
                if (rc < 0)
                    return rc;

                rc = FileIO.FileWriteBytes(cmdLineDesc.cmdFn, m_bufDict[cmdLineDesc.varName]);
                if (rc < 0)
                    return BuildErr(ERR.m_errorMsg);
            }
            else if (m_fstate.curCmd == CMD_RESCALE) {
                // RESCALE expects 3 bytes per pixel for srcX by srcY, so 640 by 480 needs 921600
                // bytes; the target size defaults to the form's frame timing and tokens 5 and 6
                // override it.
                FrameTiming frameTiming = G.m_pgForm.GetFrameTiming();
                int dstX = frameTiming.HActivePix;
                int dstY = frameTiming.VActiveLines;
                int srcX = cmdLineDesc.args[3];
                int srcY = cmdLineDesc.args[4];
                if (cmdLineDesc.tokens.Length >= 6)
                    dstX = cmdLineDesc.args[5];
                if (cmdLineDesc.tokens.Length >= 7)
                    dstY = cmdLineDesc.args[6];

                FrameData frame = new FrameData();
                frame.X = srcX;
                frame.Y = srcY;
                frame.pixels = m_bufDict[cmdLineDesc.varName];
                if (frame.pixels.Length != 3 * srcX * srcY)
                    return BuildErr("Incorrect length for buffer " + cmdLineDesc.varName + " (" + frame.pixels.Length + "). Expected " + (3 * srcX * srcY) + " bytes.");

                rc = FrameConvert.ResizeFrame(frame, dstX, dstY, 0.0);
                if (rc < 0)
                    return BuildErr(ERR.m_errorMsg);
                m_bufDict[cmdLineDesc.varName] = frame.pixels;
            }
            else if (m_fstate.curCmd == CMD_CONVERT) {
                // CONVERT turns a 3-bytes-per-pixel buffer into the layout of a video data type.
                // Defaults come from the system state; when its data type is 0x39 (isDCSLongWrite)
                // the format and bit order come from the form's settings and the type is used as
                // the video format directly. Tokens 3 to 7 override type, size, Bayer format and
                // bit order.
                FrameTiming frameTiming = G.m_pgForm.GetFrameTiming();
                int srcX = frameTiming.HActivePix;
                int srcY = frameTiming.VActiveLines;
                int dataType = m_fileCmdSysState.cmdDataType;
                int bayerFmt = m_fileCmdSysState.bayerFmt;
                int rgbBitOrder = m_fileCmdSysState.RGBBitOrder;
                bool isDCSLongWrite = (dataType == 0x39);
                if (isDCSLongWrite) {
                    dataType = G.m_pgForm.m_wmVideoFormat;
                    rgbBitOrder = G.m_pgForm.m_wmRGBBitOrder;
                }
                if (cmdLineDesc.tokens.Length >= 4)
                    dataType = cmdLineDesc.args[3];
                if (cmdLineDesc.tokens.Length >= 5)
                    srcX = cmdLineDesc.args[4];
                if (cmdLineDesc.tokens.Length >= 6)
                    srcY = cmdLineDesc.args[5];
                if (cmdLineDesc.tokens.Length >= 7)
                    bayerFmt = cmdLineDesc.args[6];
                if (cmdLineDesc.tokens.Length >= 8)
                    rgbBitOrder = cmdLineDesc.args[7];

                FrameData frame = new FrameData();
                frame.X = srcX;
                frame.Y = srcY;
                frame.pixels = m_bufDict[cmdLineDesc.varName];
                if (frame.pixels.Length != 3 * srcX * srcY)
                    return BuildErr("Incorrect length for buffer " + cmdLineDesc.varName + " (" + frame.pixels.Length + "). Expected " + (3 * srcX * srcY) + " bytes.");
                frame.RGBBitOrder = rgbBitOrder;
                frame.bayerType = bayerFmt;

                bool validType = true;
                // Standard 0 maps the data type through the DSI table; any other standard uses the
                // CSI table.
                if (G.m_pgForm.m_standard == 0) {
                    if (isDCSLongWrite)
                        frame.videoFormat = dataType;
                    else
                        validType = G.m_dphyPkt.DSIVideoCmdCodeToFormat(dataType, ref frame.videoFormat);
                }
                else {
                    validType = G.m_dphyPkt.CSIVideoCmdCodeToFormat(dataType, true, ref frame.videoFormat);
                }
                if (!validType)
                    return BuildErr("Invalid video-mode data type: " + dataType);

                rc = FrameConvert.RGB888_To_FrameFormat(frame);
                if (rc < 0)
                    return BuildErr(ERR.m_errorMsg);
                m_bufDict[cmdLineDesc.varName] = frame.pixels;
            }
            else if (m_fstate.curCmd == CMD_ASSERT_TRIG) {
                // ASSERT_TRIG defaults: LP symbol 0x3FFFF, trigger command 4, 1 ms. Optional
                // tokens give the duration, then the LP symbol, then a trigger command from 1 to
                // 4.
                m_fstate.curArg = 0x3FFFF;
                m_fstate.trigCmd = 4;
                SetDur(0.001);
                if (tokens.Length > 2) {
                    rc = ParseAndSetDur(tokens[2], cmdLineDesc.args[2], false);
                    if (rc < 0)
                        return rc;

                    if (tokens.Length > 3) {
                        if (cmdLineDesc.args[3] == int.MaxValue)
                            return BuildErr("Can't parse LP state: " + tokens[3]);
                        m_fstate.curArg = cmdLineDesc.args[3];
                    }
                    if (tokens.Length > 4) {
                        if (cmdLineDesc.args[4] == int.MaxValue)
                            return BuildErr("Can't parse trigger command: " + tokens[4]);
                        m_fstate.trigCmd = cmdLineDesc.args[4];
                        if ((m_fstate.trigCmd < 1) || (m_fstate.trigCmd > 4))
                            return BuildErr("Trigger command range is 1-4 (" + tokens[4] + ")");
                    }
                }
            }
            else if (m_fstate.curCmd == CMD_HS_PACKET_PLUS_CRC) {
                // Seeds the stream with the data ID, a WC marker (-4) and an ECC marker (-1), so
                // following data lines supply only payload; Commit fills in WC and ECC and
                // AddComponentFileCmd appends the CRC. The data ID is token 3 when SCRAMBLE
                // precedes it.
                int dataIDInx = cmdLineDesc.legacyDSIScrambling ? 3 : 2;
                m_fstate.curStreamI[0] = cmdLineDesc.args[dataIDInx];
                m_fstate.curStreamI[1] = -4;
                m_fstate.curStreamI[2] = -1;
                m_fstate.curStreamInx = 3;
            }
            else if ((m_fstate.curCmd == CMD_LP_STATES) || (m_fstate.curCmd == CMD_LP_ESC_BYTES) || (m_fstate.curCmd == CMD_LP_ESC_BYTES_PLUS_ECC) ||
                     (m_fstate.curCmd == CMD_LP_ESC_BYTES_PLUS_CRC) || (m_fstate.curCmd == CMD_LPDT_PACKET)) {
                // LP commands take an optional duration at token 2, or at token 3 after "ACT" for
                // LP_STATES; the 25 ns LP minimum applies.
                int durInx = 2;
                if ((m_fstate.curCmd == CMD_LP_STATES) && (durInx < tokens.Length) && (tokens[durInx] == "ACT")) {
                    m_fstate.curArg = ARG_ACT;
                    durInx++;
                }
                if (durInx < tokens.Length) {
                    rc = ParseAndSetDur(tokens[durInx], cmdLineDesc.args[durInx], true);
                    if (rc < 0)
                        return rc;
                }
            }

            // Commands that take no data lines end here: those listed in
            // m_fileCmdsWithoutDataNeedCommit emit symbols through Commit now, the rest had their
            // effect above. Resetting curCmd lets ProcessDataLine reject data that follows them.
            if (!m_fileCmdsWithData.Contains(m_fstate.curCmd)) {
                if (m_fileCmdsWithoutDataNeedCommit.Contains(m_fstate.curCmd)) {
                    rc = Commit();
                    if (rc < 0)
                        return rc;
                }
                m_fstate.curCmd = -1;
            }

            return 0;
        }

        /// <summary>
        /// Applies an assignment at execution time using args already evaluated by AddFileCmd.
        /// Constants were fixed during preprocessing and are skipped. A buffer element write checks
        /// the index against the buffer and the value against 0 to 255, so buf[3] = 256 fails.
        /// </summary>
        public int ProcessVarAssignLine(FileLineDesc cmdLineDesc) {
            if (!cmdLineDesc.isConst) {
                if (cmdLineDesc.isBufElemVar) {
                    string bufName = cmdLineDesc.varName;
                    byte[] buf = null;
                    int rc = GetBufCheckCommit(bufName, false, ref buf);
                    if (rc < 0)
                        return rc;

                    int bufInx = cmdLineDesc.args[0];
                    if ((bufInx < 0) || (bufInx >= buf.Length))
                        return BuildErr("Error: buffer index out of range: " + bufInx);
                    int elemVal = cmdLineDesc.args[1];
                    if ((elemVal < 0) || (elemVal > 255))
                        return BuildErr("Error: buffer element value must be between 0 and 255: " + elemVal);
                    buf[bufInx] = (byte)elemVal;
                }
                else if (cmdLineDesc.isStrVar) {
                    // The string value is read from the token again, so an assignment from another
                    // string variable takes that variable's current value.
                    m_strDict[cmdLineDesc.varName] = ParseStringArgument(cmdLineDesc.tokens[0]);
                }
                else {
                    m_dict[cmdLineDesc.varName] = cmdLineDesc.args[0];
                }
            }
            return 0;
        }

        /// <summary>
        /// Appends a data line to curStreamI. Without payload-definition mode a data command must
        /// be pending. A STREAM line copies a range of a buffer; any other line is range-checked
        /// for the pending command and appended replCnt times.
        /// </summary>
        public int ProcessDataLine(FileLineDesc lineDesc) {
            if (!m_fstate.payloadDefOnly) {
                if (m_fstate.curCmd == -1)
                    return BuildErr("Error: expected command to precede any data");
                if (!m_fileCmdsWithData.Contains(m_fstate.curCmd))
                    return BuildErr("Error: no data is expected for the current command: " + m_fileCmds[m_fstate.curCmd]);
            }

            if (lineDesc.isCmdLine && (lineDesc.cmdCode == CMD_STREAM)) {
                byte[] buf = null;
                int rc = GetBufCheckCommit(lineDesc.varName, false, ref buf);
                if (rc < 0)
                    return rc;

                int startInx = 0;
                int len = buf.Length;
                // Optional start index and length are args 3 and 4; without them the whole buffer
                // is copied.
                if (lineDesc.args.Length > 3)
                    startInx = lineDesc.args[3];
                if (lineDesc.args.Length > 4)
                    len = lineDesc.args[4];
                if ((startInx < 0) || ((startInx + len) > buf.Length))
                    return BuildErr("Error: buffer indexes out of range for STREAM command: " + startInx + " " + len);

                // Grows to twice the needed size so consecutive lines seldom resize: 100 slots and
                // 60 new values give 320 slots.
                if ((m_fstate.curStreamInx + len) > m_fstate.curStreamI.Length)
                    Array.Resize(ref m_fstate.curStreamI, 2 * (len + m_fstate.curStreamI.Length));

                for (int i = 0; i < len; i++)
                    m_fstate.curStreamI[m_fstate.curStreamInx++] = buf[startInx++];
            }
            else {
                // The default range -4 to 255 admits bytes and the four markers Commit handles.
                // LP_STATES allows 0 to 3 with ACT or full 16-bit symbols without it; HS_BITS
                // allows only 0 and 1.
                int minVal = -4;
                int maxVal = 255;
                if (m_fstate.curCmd == CMD_LP_STATES) {
                    minVal = 0;
                    maxVal = (m_fstate.curArg == ARG_ACT) ? 3 : 0xFFFF;
                }
                else if (m_fstate.curCmd == CMD_HS_BITS) {
                    minVal = 0;
                    maxVal = 1;
                }

                int[] vals = lineDesc.args;
                for (int i = 0; i < vals.Length; i++) {
                    if (vals[i] == int.MaxValue)
                        return BuildErr("Can't parse data value as integer: " + lineDesc.tokens[i]);
                    if ((vals[i] < minVal) || (vals[i] > maxVal))
                        return BuildErr("Data value[" + i + "] (" + lineDesc.tokens[i] + ") out of range: " + vals[i]);
                }

                int replCnt = lineDesc.replCnt;
                // A "*n" count that uses variables is evaluated again now; "*4 11 22" appends 11
                // 22 four times.
                if (lineDesc.replFunc != null) {
                    try {
                        replCnt = lineDesc.replFunc(m_dict);
                    }
                    catch (Exception ex) {
                        return BuildJACEExceptionError(ex);
                    }
                }

                int addCnt = replCnt * vals.Length;
                if ((m_fstate.curStreamInx + addCnt) > m_fstate.curStreamI.Length)
                    Array.Resize(ref m_fstate.curStreamI, 2 * (addCnt + m_fstate.curStreamI.Length));

                for (int r = 0; r < replCnt; r++) {
                    Array.Copy(vals, 0, m_fstate.curStreamI, m_fstate.curStreamInx, vals.Length);
                    m_fstate.curStreamInx += vals.Length;
                }
            }
            return 0;
        }

        /// <summary>
        /// Defines or updates a variable during preprocessing and records its scope. coversGlobal
        /// notes that a local shadows an existing variable of the same kind. Locals are listed in
        /// fileDesc.localVarNames once, on first definition; a global assignment only records the
        /// name, which later forbids a local of that name in the same file.
        /// </summary>
        public int PushVariable(FileFileDesc fileDesc, bool local, string varName, object varVal) {
            Jace.Execution.FunctionInfo funcInfo = null;
            bool globalReferenced = fileDesc.globalVarsReferenced.Contains(varName);
            if (local && globalReferenced)
                return BuildErr("Error: local variable cannot be defined after assignment of global variable with same name");

            bool coversGlobal = false;
            if (varVal is int) {
                coversGlobal = m_dict.ContainsKey(varName);
                m_dict[varName] = (int)varVal;
            }
            else if (varVal is string) {
                coversGlobal = m_strDict.ContainsKey(varName);
                m_strDict[varName] = (string)varVal;
            }
            else if (varVal is byte[]) {
                coversGlobal = m_bufDict.ContainsKey(varName);
                m_bufDict[varName] = (byte[])varVal;
                // A new buffer name gets an accessor function so name(i) works in expressions; a
                // shadowing local reuses the function info already registered.
                if (!coversGlobal) {
                    funcInfo = m_engine.AddFunction(varName, (Func<string, int, int>)BufAccessor);
                    m_engine.SetFunctionAttributes(varName, varName, null, true);
                }
                else {
                    funcInfo = m_engine.GetFunctionInfo(varName);
                }
            }
            else {
                return BuildErr("Error: unexpected variable type");
            }

            // A name already listed as local only has its dictionary value changed.
            if (fileDesc.localVarNames.Find(x => x.name.Equals(varName, StringComparison.OrdinalIgnoreCase)) != null)
                return 0;

            if (local)
                fileDesc.localVarNames.Add(new VarTuple(varName, varVal, coversGlobal, funcInfo));
            else if (!globalReferenced)
                fileDesc.globalVarsReferenced.Add(varName);
            return 0;
        }

        /// <summary>
        /// Scopes a file's or sub's locals. Push, on entry in AddFileCmd, saves the current values
        /// of globals that locals shadow into the tuples and registers accessors for non-shadowing
        /// buffers. Pop, on exit and at the end of preprocessing, restores those globals and
        /// removes the locals and their accessor functions.
        /// </summary>
        public void PushPopVariables(FileFileDesc fileDesc, bool push) {
            if (push) {
                foreach (VarTuple varTuple in fileDesc.localVarNames) {
                    if (varTuple.coversGlobal) {
                        if (varTuple.val is int)
                            varTuple.val = m_dict[varTuple.name];
                        else if (varTuple.val is string)
                            varTuple.val = m_strDict[varTuple.name];
                        else if (varTuple.val is byte[])
                            varTuple.val = m_bufDict[varTuple.name];
                    }
                    else if (varTuple.val is byte[]) {
                        m_engine.AddFunctionInfo(varTuple.functionInfo);
                    }
                }
            }
            else {
                foreach (VarTuple varTuple in fileDesc.localVarNames) {
                    if (varTuple.coversGlobal) {
                        if (varTuple.val is int)
                            m_dict[varTuple.name] = (int)varTuple.val;
                        else if (varTuple.val is string)
                            m_strDict[varTuple.name] = (string)varTuple.val;
                        else if (varTuple.val is byte[])
                            m_bufDict[varTuple.name] = (byte[])varTuple.val;
                    }
                    else if (varTuple.val is int) {
                        m_dict.Remove(varTuple.name);
                    }
                    else if (varTuple.val is string) {
                        m_strDict.Remove(varTuple.name);
                    }
                    else if (varTuple.val is byte[]) {
                        m_bufDict.Remove(varTuple.name);
                        m_engine.RemoveFunctionInfo(varTuple.functionInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Runs a FILE or CALL at execution time, up to 10 levels deep. CALL takes the sub name as
        /// text; FILE resolves the path as during preprocessing, so AddFileCmd finds the descriptor
        /// created then.
        /// </summary>
        public int ProcessFileComponentCmd(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            int rc = 0;
            if (m_fstate.fileNestLvl++ >= 10)
                return BuildErr("Error: maximum nesting level (10) reached for FILE/CALL commands.");

            string fn = null;
            if (cmdLineDesc.cmdCode == CMD_CALL) {
                fn = ParseStringArgument(cmdLineDesc.tokens[2]);
            }
            else {
                rc = ParseFileArgument(fileDesc, cmdLineDesc.tokens[2], true, ref fn);
                if (rc < 0)
                    return rc;
            }
            cmdLineDesc.cmdFn = fn;

            rc = AddFileCmd(cmdLineDesc.cmdFn, cmdLineDesc);
            if (rc < 0)
                return rc;

            m_fstate.fileNestLvl--;
            return 0;
        }

        /// <summary>
        /// Begins a SUB definition during preprocessing: checks the name, refuses nesting and
        /// duplicates, and registers an internal descriptor whose argument names are tokens 3
        /// onward. PreprocessFileDesc skips the body until ENDSUB fills in its lines.
        /// </summary>
        public int PreprocessSubComponentCmd(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            int rc;
            string[] tokens = cmdLineDesc.tokens;
            if (tokens.Length < 3)
                return BuildErr("Error: expected sub name argument after SUB command");
            if (m_fstate.inSub)
                return BuildErr("Error: nested subs are not allowed");

            string subName = tokens[2];
            rc = ValidateVarName(subName, false, false, false, true);
            if (rc < 0)
                return rc;

            m_fstate.inSub = true;
            // Index of the SUB command line in the file's list; ENDSUB slices the body from the
            // line after it.
            m_fstate.subStartLineInx = cmdLineDesc.cmdLineInx;

            FileFileDesc subFileDesc = m_visitedFiles.Find(x => x.fileName == subName);
            if (subFileDesc != null)
                return BuildErr("Error: sub " + subName + " is already defined.");

            subFileDesc = new FileFileDesc();
            subFileDesc.isInternalFile = true;
            subFileDesc.isSub = true;
            subFileDesc.subParentFileDesc = fileDesc;
            subFileDesc.fileName = subName;

            int argCnt = cmdLineDesc.tokens.Length - 3;
            subFileDesc.subArgNames = new string[argCnt];
            if (argCnt > 0)
                Array.Copy(tokens, 3, subFileDesc.subArgNames, 0, argCnt);

            m_visitedFiles.Add(subFileDesc);
            m_fstate.subFileDesc = subFileDesc;
            return 0;
        }

        public int PreprocessEndSubComponentCmd(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            int subLineCnt = cmdLineDesc.cmdLineInx - m_fstate.subStartLineInx - 1;
            m_fstate.subFileDesc.cmdLineDescs = new FileLineDesc[subLineCnt];
            Array.Copy(fileDesc.cmdLineDescs, m_fstate.subStartLineInx + 1, m_fstate.subFileDesc.cmdLineDescs, 0, subLineCnt);
            m_fstate.inSub = false;
            return 0;
        }

        /// <summary>
        /// Checks a CALL during preprocessing and preprocesses the sub body for it. Each argument
        /// must evaluate to an integer, be a string or name a buffer; its type goes into
        /// subArgTypes and it is pushed as a sub local so the body compiles against it. The body is
        /// preprocessed at every CALL, and visiting flags a CALL reached while that sub is still
        /// being preprocessed.
        /// </summary>
        public int PreprocessCallComponentCmd(FileLineDesc cmdLineDesc) {
            if (cmdLineDesc.tokens.Length < 3)
                return BuildErr("Error: expected sub name argument after CALL command");

            string subName = ParseStringArgument(cmdLineDesc.tokens[2]);
            int rc;
            FileFileDesc subFileDesc = m_visitedFiles.Find(x => x.fileName == subName);
            if (subFileDesc == null)
                return BuildErr("Error: sub " + subName + " is not defined");

            int argCnt = subFileDesc.subArgNames.Length;
            // args counts '#', CALL and the sub name, hence 3 + argCnt.
            if (cmdLineDesc.args.Length < (3 + argCnt))
                return BuildErr("Error: too few arguments for call to sub " + subName + " (expected " + argCnt + " argument(s))");

            if (!subFileDesc.preprocessed)
                subFileDesc.subArgTypes = new Type[argCnt];
            else if (subFileDesc.visiting)
                return BuildErr("Error: recursion detected for sub: " + subName);

            // Argument types are stored per sub, so the types seen at the latest CALL are the ones
            // AddFileCmd uses to bind values.
            for (int argInx = 0; argInx < subFileDesc.subArgNames.Length; argInx++) {
                object argVal = null;
                bool isStr = false;
                bool isBuf = false;
                int argInt = cmdLineDesc.args[3 + argInx];
                string argToken = cmdLineDesc.tokens[3 + argInx];
                if (argInt != int.MaxValue) {
                    argVal = argInt;
                }
                else if (IsString(argToken)) {
                    isStr = true;
                    argVal = ParseStringArgument(argToken);
                }
                else if (m_bufDict.ContainsKey(argToken)) {
                    isBuf = true;
                    argVal = m_bufDict[argToken];
                }
                else {
                    return BuildErr("Error: can't parse argument for call: " + argToken);
                }

                string argName = subFileDesc.subArgNames[argInx];
                rc = ValidateVarName(argName, false, isStr, isBuf, false);
                if (rc < 0)
                    return rc;

                subFileDesc.subArgTypes[argInx] = argVal.GetType();
                rc = PushVariable(subFileDesc, true, argName, argVal);
                if (rc < 0)
                    return rc;
            }

            rc = PreprocessFileDesc(subFileDesc);
            if (rc < 0)
                return rc;

            cmdLineDesc.cmdFn = subName;
            return 0;
        }

        /// <summary>
        /// Pushes an IF during preprocessing so a false branch is skipped. A constant condition
        /// gives 0 or 1; inside a disabled block the IF pushes 2 without compiling. The value 3
        /// counts as enabled in InDisabledIfBlock, so both branches of a variable condition are
        /// preprocessed.
        /// </summary>
        public int PreprocessIfComponentCmd(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            int ifEnable = 2;
            if (m_fstate.IFEnableStackInx == m_fstate.IFEnableStack.Length - 1)
                return BuildErr("Error: reached maximum IF/ENDIF nesting level");

            int rc;
            if (!InDisabledIfBlock()) {
                rc = CreateEvalMethod(fileDesc, cmdLineDesc);
                if (rc < 0)
                    return rc;
                if (cmdLineDesc.args.Length < 3)
                    return BuildErr("Error: expected condition argument 0 or 1 for IF command");
                ifEnable = cmdLineDesc.args[2];
                if (ifEnable == int.MaxValue)
                    return BuildErr("Error: can't evaluate condition as integer expression for IF command: " + cmdLineDesc.tokens[2]);
                // a condition that is only known at run time keeps both branches enabled
                if (cmdLineDesc.exprFuncs[2] != null)
                    ifEnable = 3;
                else if (ifEnable != 0)
                    ifEnable = 1;
            }

            m_fstate.IFEnableStack[++m_fstate.IFEnableStackInx] = ifEnable;
            return 0;
        }

        /// <summary>
        /// Resolves a FILE target, which must exist, and preprocesses it now, so its variables and
        /// buffers are defined and its errors appear before any output is generated. A file already
        /// preprocessed is not preprocessed again.
        /// </summary>
        public int PreprocessFileComponentCmd(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            int rc = 0;
            if (cmdLineDesc.tokens.Length < 3)
                return BuildErr("Error: expected filename argument for FILE component command.");

            rc = ParseFileArgument(fileDesc, cmdLineDesc.tokens[2], true, ref cmdLineDesc.cmdFn);
            if (rc < 0)
                return rc;

            FileFileDesc newFileDesc = null;
            rc = CreateAndPreprocessFileDesc(cmdLineDesc.cmdFn, ref newFileDesc);
            if (rc < 0)
                return rc;
            return 0;
        }

        /// <summary>
        /// Sets the radix for later data lines of this file; PreprocessFileDesc restores the
        /// previous radix when the file ends.
        /// </summary>
        public int PreprocessRadixComponentCmd(FileLineDesc cmdLineDesc) {
            if (cmdLineDesc.tokens.Length < 3)
                return BuildErr("Error: expected 10, 16, HEX, or DEC after RADIX component command.");

            string radix = cmdLineDesc.tokens[2].ToUpper();
            if ((radix == "10") || (radix == "DEC"))
                m_fstate.hexRadix = false;
            else if ((radix == "16") || (radix == "HEX"))
                m_fstate.hexRadix = true;
            else
                return BuildErr("Error: expected 10, 16, HEX, or DEC after RADIX component command: " + cmdLineDesc.tokens[2]);
            return 0;
        }

        /// <summary>
        /// Declares a buffer for BUF, LOAD_BUF or LOAD_FRAME with an empty array so later lines can
        /// reference it during preprocessing; the real contents are set at execution time.
        /// </summary>
        public int PreprocessBufCommandLine(FileFileDesc fileDesc, FileLineDesc cmdLineDesc, int bufNameInx) {
            string bufName = cmdLineDesc.tokens[bufNameInx];
            int rc = ValidateVarName(bufName, false, false, true, false);
            if (rc < 0)
                return rc;

            rc = PushVariable(fileDesc, cmdLineDesc.isLocal, bufName, new byte[0]);
            if (rc < 0)
                return rc;

            cmdLineDesc.varName = bufName;
            cmdLineDesc.exprFuncs[bufNameInx] = null;
            return 0;
        }

        /// <summary>
        /// Classifies a '#' command line: upper-cases the keyword, strips a LOCAL prefix, maps the
        /// keyword to its code, compiles the arguments, then runs per-command checks. maxTokenCnt,
        /// when set, caps the token count including '#' and the keyword.
        /// </summary>
        public int PreprocessCommandLine(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            int rc = 0;
            int maxTokenCnt = -1;
            string[] tokens = cmdLineDesc.tokens;
            cmdLineDesc.isCmdLine = true;
            tokens[1] = tokens[1].ToUpper();

            if (tokens[1] == "LOCAL") {
                cmdLineDesc.isLocal = true;
                // LOCAL shifts the remaining tokens down one so the command is again at index 1:
                // "# LOCAL BUF x" becomes "# BUF x" with isLocal set.
                for (int i = 2; i < tokens.Length; i++)
                    tokens[i - 1] = tokens[i];
                Array.Resize(ref tokens, tokens.Length - 1);
                cmdLineDesc.tokens = tokens;
                tokens[1] = tokens[1].ToUpper();
            }

            int cmdCode = 0;
            // In payload-definition mode the allow-list is checked first; every allowed word also
            // has a code in m_fileCmds.
            if (m_fstate.payloadDefOnly) {
                if (!m_payloadFileCmds.Contains(tokens[1]))
                    return BuildErr("Error: unsupported component command for payload definition: " + tokens[1]);
                cmdCode = Array.IndexOf(m_fileCmds, tokens[1]);
            }
            else {
                cmdCode = Array.IndexOf(m_fileCmds, tokens[1]);
                if (cmdCode == -1)
                    return BuildErr("Error: unknown command: " + tokens[1]);
            }
            cmdLineDesc.cmdCode = cmdCode;

            rc = CreateEvalMethod(fileDesc, cmdLineDesc);
            if (rc < 0)
                return rc;

            switch (cmdCode) {
            case CMD_LOOP_START:
            case CMD_LS:
                if (tokens.Length < 3)
                    return BuildErr("Error: expected <loop count> after " + tokens[1] + "component command.");
                if (cmdLineDesc.args[2] == int.MaxValue)
                    return BuildErr("Error: can't parse <loop count> argument as integer expression: " + cmdLineDesc.tokens[2]);
                maxTokenCnt = 3;
                break;

            case CMD_LOOP_END:
            case CMD_LE:
                maxTokenCnt = 2;
                break;

            case CMD_FILE:
                rc = PreprocessFileComponentCmd(fileDesc, cmdLineDesc);
                if (rc < 0)
                    return rc;
                maxTokenCnt = 3;
                break;

            case CMD_RADIX:
                rc = PreprocessRadixComponentCmd(cmdLineDesc);
                if (rc < 0)
                    return rc;
                maxTokenCnt = 3;
                break;

            case CMD_IF:
                rc = PreprocessIfComponentCmd(fileDesc, cmdLineDesc);
                if (rc < 0)
                    return rc;
                maxTokenCnt = 3;
                break;

            case CMD_ELSE:
                if (m_fstate.IFEnableStackInx < 0)
                    return BuildErr("Error: unexpected ELSE (no preceding IF)");
                // ELSE swaps 0 and 1 here; 2 (outer block disabled) and 3 (condition known only at
                // run time) stay, so both branches of a variable condition are preprocessed.
                if (m_fstate.IFEnableStack[m_fstate.IFEnableStackInx] < 2)
                    m_fstate.IFEnableStack[m_fstate.IFEnableStackInx] ^= 1;
                maxTokenCnt = 2;
                break;

            case CMD_ENDIF:
                if (m_fstate.IFEnableStackInx < 0)
                    return BuildErr("Error: unexpected ENDIF (no preceding IF)");
                m_fstate.IFEnableStackInx--;
                maxTokenCnt = 2;
                break;

            case CMD_SUB:
                rc = PreprocessSubComponentCmd(fileDesc, cmdLineDesc);
                if (rc < 0)
                    return rc;
                break;

            case CMD_ENDSUB:
                rc = PreprocessEndSubComponentCmd(fileDesc, cmdLineDesc);
                if (rc < 0)
                    return rc;
                maxTokenCnt = 2;
                break;

            case CMD_CALL:
                rc = PreprocessCallComponentCmd(cmdLineDesc);
                if (rc < 0)
                    return rc;
                break;

            case CMD_LOAD_BUF:
                if (tokens.Length < 4)
                    return BuildErr("Error: invalid LOAD_BUF syntax.  Expected arguments <fileName> <bufName>");
                rc = ParseFileArgument(fileDesc, tokens[2], false, ref cmdLineDesc.cmdFn);
                if (rc < 0)
                    return rc;
                rc = PreprocessBufCommandLine(fileDesc, cmdLineDesc, 3);
                if (rc < 0)
                    return rc;
                maxTokenCnt = 4;
                break;

            case CMD_LOAD_FRAME:
                if (tokens.Length < 4)
                    return BuildErr("Error: invalid LOAD_FRAME syntax.  Expected arguments <fileName> <bufName> [dataType HActive VActive]");
                rc = ParseFileArgument(fileDesc, tokens[2], false, ref cmdLineDesc.cmdFn);
                if (rc < 0)
                    return rc;
                rc = PreprocessBufCommandLine(fileDesc, cmdLineDesc, 3);
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 4, cmdLineDesc, true, "dataType");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 5, cmdLineDesc, true, "HActive");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 6, cmdLineDesc, true, "VActive");
                if (rc < 0)
                    return rc;
                break;

            case CMD_BUF:
                if (tokens.Length < 3)
                    return BuildErr("Error: expected buffer name argument after BUF command");
                rc = PreprocessBufCommandLine(fileDesc, cmdLineDesc, 2);
                if (rc < 0)
                    return rc;
                maxTokenCnt = 3;
                break;

            case CMD_SAVE_BUF:
                rc = ParseBufArgument(tokens, 2, cmdLineDesc);
                if (rc < 0)
                    return rc;
                rc = ParseFileArgument(fileDesc, tokens[3], false, ref cmdLineDesc.cmdFn);
                if (rc < 0)
                    return rc;
                break;

            case CMD_STREAM:
                rc = ParseBufArgument(tokens, 2, cmdLineDesc);
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 3, cmdLineDesc, true, "startIndex");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 4, cmdLineDesc, true, "length");
                if (rc < 0)
                    return rc;
                break;

            case CMD_RESCALE:
                rc = ParseBufArgument(tokens, 2, cmdLineDesc);
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 3, cmdLineDesc, false, "srcX");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 4, cmdLineDesc, false, "srcY");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 5, cmdLineDesc, true, "dstX");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 6, cmdLineDesc, true, "dstY");
                if (rc < 0)
                    return rc;
                break;

            case CMD_CONVERT:
                rc = ParseBufArgument(tokens, 2, cmdLineDesc);
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 3, cmdLineDesc, true, "dataType");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 4, cmdLineDesc, true, "srcX");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 5, cmdLineDesc, true, "srcY");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 6, cmdLineDesc, true, "bayerFmt");
                if (rc < 0)
                    return rc;
                rc = ParseIntegerArgument(tokens, 7, cmdLineDesc, true, "RGBBitOrder");
                if (rc < 0)
                    return rc;
                break;

            case CMD_ASSERT:
                rc = ParseIntegerArgument(tokens, 2, cmdLineDesc, false, "condition");
                if (tokens.Length < 4)
                    return BuildErr("Error: missing message argument(s) for ASSERT command");
                break;

            case CMD_HS_BYTES:
            case CMD_HS_BYTES_PLUS_CRC:
                if (tokens.Length < 3)
                    return BuildErr("Error: expected <lane_group> token");
                // An optional fourth token SCRAMBLE selects legacy DSI scrambling for this line
                // and allows one extra token.
                if (tokens.Length > 3)
                    cmdLineDesc.legacyDSIScrambling = (tokens[3].ToUpper() == "SCRAMBLE");
                maxTokenCnt = cmdLineDesc.legacyDSIScrambling ? 4 : 3;
                break;

            case CMD_HS_ZERO:
            case CMD_HS_ONE:
                if (tokens.Length < 3)
                    return BuildErr("Error: expected <lane_group> token");
                if (tokens.Length < 4)
                    return BuildErr("Error: expected <dur> token");
                maxTokenCnt = 4;
                break;

            case CMD_HS_BYTES_PLUS_ECC:
            case CMD_HS_BITS:
                if (tokens.Length < 3)
                    return BuildErr("Error: expected <lane_group> token");
                maxTokenCnt = 3;
                break;

            case CMD_HS_PACKET:
                if (tokens.Length > 2)
                    cmdLineDesc.legacyDSIScrambling = (tokens[2].ToUpper() == "SCRAMBLE");
                maxTokenCnt = cmdLineDesc.legacyDSIScrambling ? 3 : 2;
                break;

            // The data ID is token 2, or token 3 after SCRAMBLE, and must compile to an integer.
            case CMD_HS_PACKET_PLUS_CRC: {
                if (tokens.Length < 3)
                    return BuildErr("Error: expected <dataID> token");
                int dataIDInx = 2;
                if (tokens[2].ToUpper() == "SCRAMBLE") {
                    cmdLineDesc.legacyDSIScrambling = true;
                    if (tokens.Length < 4)
                        return BuildErr("Error: expected <dataID> token");
                    dataIDInx = 3;
                }
                if (cmdLineDesc.args[dataIDInx] == int.MaxValue)
                    return BuildErr("Error: can't parse <dataID> argument as integer expression: " + cmdLineDesc.tokens[dataIDInx]);
                maxTokenCnt = dataIDInx + 1;
                break;
            }
            }

            // Tokens beyond the limit are refused; "# LOOP_END 3" fails on "3".
            if ((maxTokenCnt > -1) && (tokens.Length > maxTokenCnt))
                return BuildErr("Error: unexpected argument " + tokens[maxTokenCnt] + " for command");
            return 0;
        }

        /// <summary>
        /// Marks a data line and compiles its values. A first token "*n" sets a repeat count for
        /// the rest of the line, and n may be an expression whose function is kept in replFunc. A
        /// line that starts with a command word without '#' is refused.
        /// </summary>
        public int PreprocessDataLine(FileFileDesc fileDesc, FileLineDesc cmdLineDesc) {
            cmdLineDesc.isDataLine = true;
            int replCnt = 1;
            string[] tokens = cmdLineDesc.tokens;
            if (tokens[0].StartsWith("*")) {
                // Strip the '*' and compile the count; a count that cannot be evaluated is
                // int.MaxValue.
                string replStr = tokens[0].SafeEndString(1);
                try {
                    cmdLineDesc.replFunc = m_engine.BuildOrReturnConst(replStr, ref replCnt);
                }
                catch (Exception ex) {
                    return BuildJACEExceptionError(ex);
                }
                if (replCnt == int.MaxValue)
                    return BuildErr("Can't parse replication count " + tokens[0]);

                string[] dataTokens = new string[tokens.Length - 1];
                for (int i = 0; i < dataTokens.Length; i++)
                    dataTokens[i] = tokens[i + 1];
                cmdLineDesc.tokens = dataTokens;
                cmdLineDesc.replCnt = replCnt;
            }
            else if (m_fileCmds.Contains(tokens[0], StringComparer.OrdinalIgnoreCase)) {
                return BuildErr("Error: command line must start with '#'");
            }
            return CreateEvalMethod(fileDesc, cmdLineDesc);
        }

        /// <summary>
        /// Accepts a name only if it starts with a letter and uses letters, digits and '_'. It
        /// refuses names that read as hex numbers (FACE, ABh), commands, keywords, existing
        /// constants unless a constant is being defined, names already used by another kind of
        /// variable, and sub names.
        /// </summary>
        public int ValidateVarName(string varName, bool isConst, bool isStr, bool isBuf, bool isSub) {
            if (!Regex.IsMatch(varName, "^[A-Za-z][A-Za-z0-9_]*$"))
                return BuildErr("Error: invalid variable name: " + varName);
            // Such a name would be read as a number in data lines and expressions.
            if (Regex.IsMatch(varName, "^[A-Fa-f0-9]+[hH]?$"))
                return BuildErr("Error: invalid variable name (is valid hexadecimal value): " + varName);
            if (m_fileCmds.Contains(varName, StringComparer.OrdinalIgnoreCase))
                return BuildErr("Error: variable name cannot be command: " + varName);
            if (m_addlKeywords.Contains(varName, StringComparer.OrdinalIgnoreCase))
                return BuildErr("Error: variable name cannot be keyword: " + varName);
            if (!isConst) {
                int constVal = 0;
                if (m_engine.GetConstant(varName, ref constVal) == 0)
                    return BuildErr("Error: constant already exists with same name: " + varName);
            }
            if (!isStr && m_strDict.ContainsKey(varName))
                return BuildErr("Error: string variable name already exists with same name: " + varName);
            if (!isBuf && m_bufDict.ContainsKey(varName))
                return BuildErr("Error: buffer already exists with same name: " + varName);
            if (m_visitedFiles.Find(x => x.fileName == varName) != null)
                return BuildErr("Error: sub already exists with same name: " + varName);
            return 0;
        }

        /// <summary>
        /// Handles "# [LOCAL|CONST] name = value" and "# buf[i] = value". The name is the raw text
        /// between the qualifier, or '#', and the '=' from GetEqIndex; the value is everything
        /// after it. Strings are stored at once; numbers are compiled, a constant must reduce to a
        /// fixed value and cannot change, and a variable is pushed with its preprocessing-time
        /// value.
        /// </summary>
        public int PreprocessVariableAssignment(FileFileDesc fileDesc, FileLineDesc cmdLineDesc, int eqInx) {
            int rc = 0;
            int constVal = 0;
            string cmdLine = cmdLineDesc.cmdLine;
            cmdLineDesc.isVarAssign = true;

            int nameStart = cmdLine.IndexOf("#") + 1;
            string[] qualifiers = new string[] { "LOCAL", "CONST" };
            for (int i = 0; i < 2; i++) {
                if (cmdLineDesc.tokens[1].ToUpper() == qualifiers[i]) {
                    if (i == 0)
                        cmdLineDesc.isLocal = true;
                    else
                        cmdLineDesc.isConst = true;
                    // The name starts after the first case-insensitive occurrence of the qualifier
                    // in the line.
                    nameStart = cmdLine.IndexOf(qualifiers[i], 0, StringComparison.OrdinalIgnoreCase);
                    nameStart += qualifiers[i].Length;
                }
            }

            string varName = cmdLine.SafeSubString(nameStart, eqInx - nameStart).Trim();
            string valStr = cmdLine.SafeEndString(eqInx + 1).Trim();

            int brktStart = varName.IndexOf("[");
            int brktEnd = varName.IndexOf("]");
            // "buf[i] = v" becomes tokens i and v, so at execution args[0] is the index and
            // args[1] the value.
            if ((brktStart >= 0) && (brktEnd >= 0)) {
                string inxStr = varName.SafeSubString(brktStart + 1, brktEnd - brktStart - 1);
                varName = varName.SafeSubString(0, brktStart).Trim();
                if (!m_bufDict.ContainsKey(varName))
                    return BuildErr("Error: buffer " + varName + " is not defined");
                cmdLineDesc.isBufElemVar = true;
                cmdLineDesc.tokens = new string[] { inxStr, valStr };
            }
            else {
                cmdLineDesc.isStrVar = IsString(valStr);
                cmdLineDesc.tokens = new string[] { valStr };
                rc = ValidateVarName(varName, cmdLineDesc.isConst, cmdLineDesc.isStrVar, false, false);
                if (rc < 0)
                    return rc;
            }
            cmdLineDesc.varName = varName;

            if (cmdLineDesc.isStrVar) {
                rc = PushVariable(fileDesc, cmdLineDesc.isLocal, varName, ParseStringArgument(valStr));
                if (rc < 0)
                    return rc;
            }
            else {
                rc = CreateEvalMethod(fileDesc, cmdLineDesc);
                if (rc < 0)
                    return rc;
                if (cmdLineDesc.args[0] == int.MaxValue)
                    return BuildErr("Error: can't evaluate expression for constant or variable: " + varName);

                if (cmdLineDesc.isConst) {
                    if (cmdLineDesc.exprFuncs[0] != null)
                        return BuildErr("Error: can't evaluate constant expression to constant: " + varName);
                    // GetConstant returns 0 when the name exists; redefining a constant with the
                    // same value is allowed.
                    rc = m_engine.GetConstant(varName, ref constVal);
                    if (rc != 0)
                        m_engine.AddConstant(varName, cmdLineDesc.args[0]);
                    else if (cmdLineDesc.args[0] != constVal)
                        return BuildErr("Error: redefinition of constant is not allowed: " + varName);
                }
                else {
                    rc = PushVariable(fileDesc, cmdLineDesc.isLocal, varName, cmdLineDesc.args[0]);
                    if (rc < 0)
                        return rc;
                }
            }
            return 0;
        }

        /// <summary>
        /// True only when the innermost IF holds 0 (false branch) or 2 (inside a disabled block); 1
        /// and 3 count as enabled, and no open IF means enabled.
        /// </summary>
        public bool InDisabledIfBlock() {
            if (m_fstate.IFEnableStackInx < 0)
                return false;
            int ifEnable = m_fstate.IFEnableStack[m_fstate.IFEnableStackInx];
            return (ifEnable == 0) || (ifEnable == 2);
        }

        /// <summary>
        /// Preprocesses each command line of a file or sub in order: tokenizes it, skips sub bodies
        /// and disabled IF branches, and dispatches to assignment, command or data handling. The
        /// finally block runs on every exit: visiting is cleared, radix and nesting level are
        /// restored, and the file's locals are popped so they do not reach the caller's
        /// preprocessing.
        /// </summary>
        public int PreprocessFileDesc(FileFileDesc fileDesc) {
            fileDesc.visiting = true;
            int rc;
            bool prevHexRadix = m_fstate.hexRadix;
            m_fstate.hexRadix = false;
            try {
                if (m_fstate.fileNestLvl++ >= 10)
                    return BuildErr("Error: maximum nesting level (10) reached for FILE/CALL commands.");

                for (int lineInx = 0; lineInx < fileDesc.cmdLineDescs.Length; lineInx++) {
                    FileLineDesc cmdLineDesc = fileDesc.cmdLineDescs[lineInx];
                    // Lets the UI process events during long preprocessing so SetAbort can take
                    // effect.
                    Application.DoEvents();
                    if (m_fstate.abort)
                        return ERR.RErr(-1, "File command aborted.");

                    InitErr(fileDesc, lineInx);
                    string[] tokens = null;
                    rc = ParseLineIntoTokens(cmdLineDesc.cmdLine, ref tokens);
                    if (rc < 0)
                        return BuildErr(ERR.m_errorMsg);
                    cmdLineDesc.tokens = tokens;
                    if (tokens.Length == 0)
                        return BuildErr("Internal error: unexpected blank line.");

                    // inside a SUB definition only ENDSUB is preprocessed here
                    if (m_fstate.inSub && !((tokens[0] == "#") && (tokens.Length >= 2) && (tokens[1].ToUpper() == "ENDSUB")))
                        continue;

                    // In a disabled branch only IF, ELSE and ENDIF lines are handled, keeping the
                    // IF stack balanced; other lines are not compiled.
                    if (InDisabledIfBlock()) {
                        if ((tokens[0] != "#") || (tokens.Length < 2))
                            continue;
                        string cmd = tokens[1].ToUpper();
                        if ((cmd != "IF") && (cmd != "ENDIF") && (cmd != "ELSE"))
                            continue;
                    }

                    if (tokens[0].StartsWith("#")) {
                        // The '#' must be a separate token.
                        if (tokens[0].Length > 1)
                            return BuildErr("Error: invalid command syntax (need space following '#')");
                        if (tokens.Length < 2)
                            return BuildErr("Error: expected command to follow '#'");

                        // A '#' line containing an assignment '=' becomes a variable assignment;
                        // otherwise it is a command.
                        int eqInx = GetEqIndex(cmdLineDesc.cmdLine);
                        if (eqInx > 0)
                            rc = PreprocessVariableAssignment(fileDesc, cmdLineDesc, eqInx);
                        else
                            rc = PreprocessCommandLine(fileDesc, cmdLineDesc);
                    }
                    else {
                        rc = PreprocessDataLine(fileDesc, cmdLineDesc);
                    }
                    if (rc < 0)
                        return rc;
                }
            }
            finally {
                fileDesc.visiting = false;
                fileDesc.preprocessed = true;
                m_fstate.hexRadix = prevHexRadix;
                m_fstate.fileNestLvl--;
                PushPopVariables(fileDesc, false);
            }
            return 0;
        }

        /// <summary>
        /// Builds the command-line list: strips "//" comments and anything after a NUL, then splits
        /// each line at ':' outside quotes, so "# HS_BYTES ACT : 01 02" gives two command lines.
        /// Each keeps the index of its text line for errors and its position in the list, which SUB
        /// and ENDSUB use.
        /// </summary>
        public int BuildCmdLineDescs(FileFileDesc fileDesc) {
            List<FileLineDesc> cmdLineDescs = new List<FileLineDesc>();
            for (int lineInx = 0; lineInx < fileDesc.fileLines.Length; lineInx++) {
                string line = fileDesc.fileLines[lineInx];

                // strip comments
                int commentInx = line.IndexOf("//");
                if (commentInx >= 0) {
                    line = line.SafeBeginString(commentInx);
                    fileDesc.fileLines[lineInx] = line;
                }
                int nullInx = line.IndexOf('\0');
                if (nullInx >= 0) {
                    line = line.SafeSubString(0, nullInx);
                    fileDesc.fileLines[lineInx] = line;
                }

                // split into command lines at ':' outside of quotes
                bool inQuote = false;
                int cmdStart = 0;
                // The loop runs one past the end so the last piece is emitted without a trailing
                // ':'; empty pieces are dropped.
                for (int i = 0; i <= line.Length; i++) {
                    if (i < line.Length) {
                        if (line[i] == '"') {
                            inQuote = !inQuote;
                            continue;
                        }
                        if (inQuote || (line[i] != ':'))
                            continue;
                    }

                    string cmdLine = line.SafeSubString(cmdStart, i - cmdStart).Trim();
                    if (cmdLine.Length > 0) {
                        FileLineDesc cmdLineDesc = new FileLineDesc();
                        cmdLineDesc.cmdLine = cmdLine;
                        cmdLineDesc.fileLineInx = lineInx;
                        cmdLineDesc.cmdLineInx = cmdLineDescs.Count;
                        cmdLineDescs.Add(cmdLineDesc);
                    }
                    cmdStart = i + 1;
                }
            }
            fileDesc.cmdLineDescs = cmdLineDescs.ToArray();
            return 0;
        }

        /// <summary>
        /// Registers a sub descriptor the same way PreprocessSubComponentCmd does, without touching
        /// inSub or the start line.
        /// </summary>
        public int CreateSubFileDesc(FileLineDesc cmdLineDesc, FileFileDesc parentFileDesc, ref FileFileDesc fileDesc) {
            string subName = cmdLineDesc.tokens[2];
            fileDesc = m_visitedFiles.Find(x => x.fileName == subName);
            if (fileDesc != null)
                return BuildErr("Error: sub " + subName + " is already defined.");

            fileDesc = new FileFileDesc();
            fileDesc.isInternalFile = true;
            fileDesc.isSub = true;
            fileDesc.subParentFileDesc = parentFileDesc;
            fileDesc.fileName = subName;

            int argCnt = cmdLineDesc.tokens.Length - 3;
            fileDesc.subArgNames = new string[argCnt];
            if (argCnt > 0)
                Array.Copy(cmdLineDesc.tokens, 3, fileDesc.subArgNames, 0, argCnt);

            m_visitedFiles.Add(fileDesc);
            return 0;
        }

        /// <summary>
        /// Finds or loads the descriptor for fn and preprocesses it. Inline script text becomes a
        /// new numbered internal file each time, its lines taken from the text itself. A path
        /// already registered is returned without preprocessing again, unless it is still being
        /// preprocessed, which means it includes itself.
        /// </summary>
        public int CreateAndPreprocessFileDesc(string fn, ref FileFileDesc fileDesc) {
            int rc = 0;
            if (isInternalFile(fn)) {
                string fileText = fn.Replace("\r\n", "\n") + " \n ";
                fileDesc = new FileFileDesc();
                fileDesc.isInternalFile = true;
                fileDesc.fileLines = fileText.Split(new char[] { '\n' });
                fileDesc.fileName = "internalFile" + (m_fstate.internalFileCnt++);
            }
            else {
                fileDesc = m_visitedFiles.Find(x => x.fileName == fn);
                if (fileDesc != null) {
                    if (fileDesc.visiting)
                        return BuildErr("Error: file recursion detected for file: " + fileDesc.fileName);
                    return 0;
                }

                // A path must name an existing file that FileIO.IsASCIIFile accepts.
                if (!File.Exists(fn))
                    return BuildErr("Error: file " + fn + " not found");
                if (!FileIO.IsASCIIFile(fn))
                    return BuildErr("Error: file " + fn + " does not appear to be ASCII");

                fileDesc = new FileFileDesc();
                fileDesc.fileName = fn;
                fileDesc.fileLines = FileIO.SplitFileByLine(fn, new char[] { '\n' });
                if (fileDesc.fileLines == null)
                    return BuildErr("Error reading file " + fn);
            }

            // Registered before preprocessing so nested references find it and can detect
            // recursion through visiting.
            m_visitedFiles.Add(fileDesc);

            rc = BuildCmdLineDescs(fileDesc);
            if (rc < 0)
                return rc;

            rc = PreprocessFileDesc(fileDesc);
            if (rc < 0)
                return rc;
            return 0;
        }

        /// <summary>
        /// Executes a preprocessed file or sub by name. It enters the file's local scope, binds sub
        /// arguments from the calling CALL line, then walks the lines: disabled branches only track
        /// IF, ELSE and ENDIF, sub bodies are skipped, and other lines are evaluated and
        /// dispatched. At the end it checks that loops, IFs and SUBs opened in this file were
        /// closed, commits a command the file left pending and leaves the scope.
        /// </summary>
        public int AddFileCmd(string fn, FileLineDesc callingCmdLineDesc) {
            int rc = 0;
            FileFileDesc fileDesc = m_visitedFiles.Find(x => x.fileName == fn);
            if (fileDesc == null)
                return ERR.RErr(-1, "Internal error: can't find file descriptor for file: " + fn);

            bool cmdProcessed = false;
            int startLoopNestLvl = m_fstate.loopNestLvl;
            int startIFEnableStackInx = m_fstate.IFEnableStackInx;

            PushPopVariables(fileDesc, true);

            if (fileDesc.isSub) {
                for (int argInx = 0; argInx < fileDesc.subArgNames.Length; argInx++) {
                    string argName = fileDesc.subArgNames[argInx];
                    Type argType = fileDesc.subArgTypes[argInx];
                    // Arguments bind by the type recorded during preprocessing: integers from the
                    // evaluated expression, strings from the token text, buffers as the caller's
                    // array, committed first if pending.
                    if (argType == typeof(int)) {
                        m_dict[argName] = callingCmdLineDesc.args[3 + argInx];
                    }
                    else if (argType == typeof(string)) {
                        m_strDict[argName] = ParseStringArgument(callingCmdLineDesc.tokens[3 + argInx]);
                    }
                    else {
                        string bufName = callingCmdLineDesc.tokens[3 + argInx];
                        byte[] buf = null;
                        rc = GetBufCheckCommit(bufName, false, ref buf);
                        if (rc < 0)
                            return rc;
                        m_bufDict[argName] = buf;
                    }
                }
            }

            for (int lineInx = 0; lineInx < fileDesc.cmdLineDescs.Length; lineInx++) {
                Application.DoEvents();
                if (m_fstate.abort)
                    return ERR.RErr(-1, "File command aborted.");

                FileLineDesc cmdLineDesc = fileDesc.cmdLineDescs[lineInx];
                if (InDisabledIfBlock()) {
                    if (cmdLineDesc.cmdCode == CMD_IF) {
                        // Inside a disabled branch a nested IF pushes 2 so its ELSE cannot enable
                        // it; ELSE at the disabled level swaps 0 and 1.
                        m_fstate.IFEnableStack[++m_fstate.IFEnableStackInx] = 2;
                    }
                    else if (cmdLineDesc.cmdCode == CMD_ELSE) {
                        int ifEnable = m_fstate.IFEnableStack[m_fstate.IFEnableStackInx];
                        if (ifEnable < 2)
                            m_fstate.IFEnableStack[m_fstate.IFEnableStackInx] = (ifEnable == 1) ? 0 : 1;
                    }
                    else if (cmdLineDesc.cmdCode == CMD_ENDIF) {
                        m_fstate.IFEnableStackInx--;
                    }
                }
                else if (!m_fstate.inSub || (cmdLineDesc.cmdCode == CMD_ENDSUB)) {
                    InitErr(fileDesc, lineInx);

                    // evaluate expressions with the current variable values
                    if (cmdLineDesc.exprFuncs != null) {
                        // Lets GetBufCheckCommit refuse a BUF referenced from its own data lines.
                        m_fstate.processingDataLine = cmdLineDesc.isDataLine;
                        for (int i = 0; i < cmdLineDesc.exprFuncs.Length; i++) {
                            if (cmdLineDesc.exprFuncs[i] != null) {
                                try {
                                    // Re-runs every compiled expression with current variable
                                    // values; tokens with no function keep the args stored during
                                    // preprocessing.
                                    cmdLineDesc.args[i] = cmdLineDesc.exprFuncs[i](m_dict);
                                }
                                catch (Exception ex) {
                                    return BuildJACEExceptionError(ex);
                                }
                            }
                        }
                    }

                    // STREAM is a '#' line that adds data, so it goes to ProcessDataLine.
                    if (cmdLineDesc.isCmdLine && (cmdLineDesc.cmdCode != CMD_STREAM)) {
                        rc = ProcessFlowCommands(fileDesc, ref lineInx);
                        if (rc < 0)
                            return rc;
                        // Handled flow commands skip ProcessCommandLine; a LOOP_END may have moved
                        // lineInx back.
                        if (rc == 1)
                            continue;
                        rc = ProcessCommandLine(fileDesc, cmdLineDesc);
                        cmdProcessed = true;
                    }
                    else if (cmdLineDesc.isVarAssign) {
                        rc = ProcessVarAssignLine(cmdLineDesc);
                    }
                    else {
                        rc = ProcessDataLine(cmdLineDesc);
                    }
                    if (rc < 0)
                        return rc;
                }
            }

            if (m_fstate.loopNestLvl > startLoopNestLvl)
                return BuildErr("Error: end of file reached with open loop(s) (need LOOP_END)");
            if (m_fstate.IFEnableStackInx > startIFEnableStackInx)
                return BuildErr("Error: end of file reached with open IF(s) (need ENDIF)");
            if (m_fstate.inSub)
                return BuildErr("Error: end of file reached with open SUB (need ENDSUB)");

            // Commits only if this file started a command itself; a pending command from the
            // caller whose data this file continued is left for the caller.
            if (cmdProcessed && (m_fstate.curCmd >= 0)) {
                rc = Commit();
                if (rc < 0)
                    return rc;
            }

            PushPopVariables(fileDesc, false);
            return 0;
        }

        /// <summary>
        /// Runs one script: publishes the system state, preprocesses the whole file tree with a
        /// fresh engine, resets per-pass state while keeping variables and descriptors, executes,
        /// and returns the final clock state in clkIsOn. Variables and descriptors are dropped in
        /// finally, also on error.
        /// </summary>
        public int AddFileCmdTopLevel(string fn, FileCmdSysState state, bool payloadDefOnly, ref bool clkIsOn) {
            int rc = 0;
            SetFileCmdSysState(state);
            ResetFileState(true, payloadDefOnly, clkIsOn);
            try {
                FileFileDesc fileDesc = null;
                rc = CreateAndPreprocessFileDesc(fn, ref fileDesc);
                if (rc < 0)
                    return rc;

                // Execution starts again from the caller's clock state, not from anything
                // preprocessing changed.
                ResetFileState(false, payloadDefOnly, clkIsOn);
                rc = AddFileCmd(fileDesc.fileName, null);
                if (rc < 0)
                    return rc;

                clkIsOn = m_fstate.clkIsOn;
            }
            finally {
                DisposeFileState();
            }
            return 0;
        }

        /// <summary>
        /// Adds HS idle: zeros for the idle-start length on the current HS segment, the idle length
        /// stored on that segment, which BuildVecDataForHSPhySeg emits as flagged records, then a
        /// new HS segment with idle-end zeros followed by HS zero and sync without clock start or
        /// burst entry.
        /// </summary>
        public int AddHSIdle() {
            int hsIdleStartSerUI = m_timing.m_serUI[13];
            int hsIdleSerUI = m_timing.m_serUI[14];
            int hsIdleEndSerUI = m_timing.m_serUI[15];

            DPhySeg phySeg = GetCurHSPhySeg(true);
            int retVal = AddBits48(phySeg, 0, hsIdleStartSerUI);
            if (retVal < 0)
                return retVal;
            phySeg.m_hsIdleUI = hsIdleSerUI;

            phySeg = NewHSPhySeg();
            retVal = AddBits48(phySeg, 0, hsIdleEndSerUI);
            if (retVal < 0)
                return retVal;

            retVal = AddSOT(false, false, true, true, true, false);
            return retVal;
        }

        /// <summary>
        /// Writes 16 one-bits per lane, then UI bits of alternating 0xAA bytes rounded up to whole
        /// bytes; UI 0 uses the timing entry m_serUI[17] divided by m_hsReplCnt. UI 20 writes 3
        /// bytes per lane.
        /// </summary>
        public int AddSkewCalibration(int UI) {
            int retVal = 0;
            DPhySeg phySeg = GetCurHSPhySeg(true);
            for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                retVal = phySeg.m_hsData[cmdLane].AddData(0xFFFF, 16);
                if (retVal < 0)
                    return retVal;
            }

            int defaultUI = m_timing.m_serUI[17] / m_hsReplCnt;
            if (UI == 0)
                UI = defaultUI;

            int byteCnt = (UI + 7) / 8;
            for (int i = 0; i < byteCnt; i++) {
                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                    retVal = phySeg.m_hsData[cmdLane].AddData(0xAA, 8);
                    if (retVal < 0)
                        return retVal;
                }
            }
            return 0;
        }

        /// <summary>
        /// Writes a 0x0F byte per lane, then bytes taken from an LFSR seeded with 0xFF and sent
        /// bit-reversed. The register advances 8 steps per byte with feedback from bits 8 and 4, so
        /// only its low 9 bits matter; UI 0 uses m_serUI[18] divided by m_hsReplCnt.
        /// </summary>
        public int AddAltCalibration(int UI) {
            int retVal = 0;
            DPhySeg phySeg = GetCurHSPhySeg(true);
            for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                retVal = phySeg.m_hsData[cmdLane].AddData(0x0F, 8);
                if (retVal < 0)
                    return retVal;
            }

            int defaultUI = m_timing.m_serUI[18] / m_hsReplCnt;
            if (UI == 0)
                UI = defaultUI;

            int byteCnt = (UI + 7) / 8;
            int tap1 = 8;
            int tap2 = 4;
            int lfsr = 0xFF;
            int lfsrByte = 0;
            for (int i = 0; i < byteCnt; i++) {
                lfsrByte = (byte)(lfsr & 0xFF);

                // send the bit-reversed LFSR byte
                int revByte = 0;
                // Reverses the bit order, so 0x0F becomes 0xF0 and 0x01 becomes 0x80.
                for (int bit = 0; bit < 8; bit++)
                    revByte |= ((lfsrByte >> bit) & 1) << (7 - bit);

                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++)
                    retVal = phySeg.m_hsData[cmdLane].AddData(revByte, 8);

                for (int bit = 0; bit < 8; bit++) {
                    int feedback = ((lfsr >> tap1) & 1) ^ ((lfsr >> tap2) & 1);
                    lfsr = (lfsr << 1) | feedback;
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds a repeated pattern of parmCnt elements read from pkt at byte 8. Function 0 sends
        /// them as bytes, each copied once per lane; any other function sends each element as one
        /// bit on every lane. A loop count of 0 repeats enough to exceed 64 bytes or 256 bits, and
        /// an explicit count must reach that amount.
        /// </summary>
        public int AddTGR(int function, int parmCnt, int loopCnt, byte[] pkt) {
            int pktDataOffset = 8;
            if (parmCnt <= 0)
                return ERR.RErr(-108, "Error: TGR sequence requires at least one element");

            DPhySeg phySeg = GetCurHSPhySeg(true);
            if (function == 0) {
                byte[] laneData = new byte[parmCnt * m_hwConfig.laneCnt];
                int writeInx = 0;
                for (int parmInx = 0; parmInx < parmCnt; parmInx++) {
                    for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++)
                        laneData[writeInx++] = pkt[pktDataOffset + parmInx];
                }

                // 5 elements give 1 + 64 / 5 = 13 loops, 65 bytes; an explicit 10 loops of 5 would
                // be 50 and is refused.
                if (loopCnt == 0)
                    loopCnt = 1 + 64 / parmCnt;
                else if ((loopCnt * parmCnt) < 64)
                    return ERR.RErr(-108, "Error: total (loop unrolled) bytes for TGR data sequence must be >= 64");

                for (int loop = 0; loop < loopCnt; loop++) {
                    int retVal = phySeg.AddHSData(laneData, laneData.Length);
                    if (retVal < 0)
                        return retVal;
                }
            }
            else {
                if (loopCnt == 0)
                    loopCnt = 1 + 256 / parmCnt;
                else if ((loopCnt * parmCnt) < 256)
                    return ERR.RErr(-108, "Error: total (loop unrolled) bits for TGR data sequence must be >= 256");

                for (int loop = 0; loop < loopCnt; loop++) {
                    for (int parmInx = 0; parmInx < parmCnt; parmInx++) {
                        for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++)
                            phySeg.m_hsData[cmdLane].AddData((int)pkt[pktDataOffset + parmInx], 1);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds pseudo-random data from one LFSR per lane, seeded from seed, with taps chosen by
        /// pnSel; default lengths are 511, 2047 or 262143 words. Each word writes the low byte of
        /// every lane's register, then, lane by lane, its high byte followed by 16 register steps.
        /// </summary>
        public int AddPRBS(int pnSel, int[] seed, int wordCnt) {
            bool defaultLen = (wordCnt == 0);
            int tap1, tap2;
            if (pnSel == 2) {
                if (wordCnt == 0)
                    wordCnt = 262143;
                tap1 = 17;
                tap2 = 10;
            }
            else if (pnSel == 1) {
                if (wordCnt == 0)
                    wordCnt = 2047;
                tap1 = 10;
                tap2 = 8;
            }
            else if (pnSel == 0) {
                if (wordCnt == 0)
                    wordCnt = 511;
                tap1 = 8;
                tap2 = 4;
            }
            else {
                return ERR.RErr(-1, "Invalid PRBS sequence ID (" + pnSel + ").  Expected 0-2");
            }

            int[] lfsr = new int[] { seed[0], seed[1], seed[2], seed[3] };
            byte[] data = new byte[4 * wordCnt * m_hwConfig.laneCnt];
            int writeInx = 0;
            // With the default length a second pass overwrites the first, so the output starts
            // from the register state reached after one full pass; with an explicit length one
            // pass is used.
            for (int pass = 0; pass < 2; pass++) {
                writeInx = 0;
                for (int word = 0; word < wordCnt; word++) {
                    for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++)
                        data[writeInx++] = (byte)(lfsr[cmdLane] & 0xFF);

                    for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                        data[writeInx++] = (byte)((lfsr[cmdLane] >> 8) & 0xFF);
                        for (int bit = 0; bit < 16; bit++) {
                            int feedback = ((lfsr[cmdLane] >> tap1) & 1) ^ ((lfsr[cmdLane] >> tap2) & 1);
                            lfsr[cmdLane] = (lfsr[cmdLane] << 1) | feedback;
                        }
                    }
                }
                if (!defaultLen)
                    break;
            }

            return GetCurHSPhySeg(true).AddHSData(data, writeInx);
        }

        /// <summary>
        /// Puts the lanes in laneMask into ULPS: bits 0-3 select data lanes and bit 4 the clock
        /// lane. It builds the four LP states with unselected lanes at LP11, sends the two entry
        /// marks, the 8 command bits LSB first as marks, a symbol with serializer command 6, then
        /// LP10 and LP11 holds.
        /// </summary>
        public int AddULPS(int laneMask, bool clkIsOn) {
            int retVal;
            bool clkLaneULPS = laneMask.IsBitSet(4);
            int bitsPerLane = 2;
            int[] lpStates = new int[] { LP00, LP01, LP10, LP11 };
            int[] laneSyms = new int[4];

            for (int state = 0; state < 4; state++) {
                for (int lane = 0; lane < 5; lane++) {
                    if (laneMask.IsBitSet(lane))
                        laneSyms[state] |= lpStates[state] << (lane * bitsPerLane);
                    else
                        laneSyms[state] |= LP11 << (lane * bitsPerLane);
                }
                // With the clock running and the clock lane not entering ULPS, the clock field is
                // set to CLK_ON.
                if (clkIsOn && !clkLaneULPS)
                    laneSyms[state] |= CLK_ON;
            }

            DPhySeg phySeg = GetCurLPPhySeg(true);
            int lp01Sym = laneSyms[1];
            int lp10Sym = laneSyms[2];
            if (clkLaneULPS) {
                // When the clock lane enters ULPS, masking with 0xCFF clears bits 8-9 of the LP01
                // and LP10 symbols.
                lp01Sym &= 0xCFF;
                lp10Sym &= 0xCFF;
            }

            retVal = AddMarkMultiLane(phySeg, laneSyms[2], laneSyms[0]);
            if (retVal < 0)
                return retVal;
            retVal = AddMarkMultiLane(phySeg, lp01Sym, laneSyms[0]);
            if (retVal < 0)
                return retVal;

            // ULPS escape command
            int escCmd = 0x78;
            // Command bits go LSB first: a 1 is sent as an LP10 mark, a 0 as an LP01 mark, each
            // followed by the LP00 symbol.
            for (int bit = 0; bit < 8; bit++) {
                int dataBitSym = ((escCmd & 1) == 1) ? lp10Sym : lp01Sym;
                retVal = AddMarkMultiLane(phySeg, dataBitSym, laneSyms[0]);
                if (retVal < 0)
                    return retVal;
                escCmd >>= 1;
            }

            int symCmd = 6;
            retVal = phySeg.AddLPSym(laneSyms[0], SERIALIZER_CMD_REPL, symCmd);
            if (retVal < 0)
                return retVal;
            retVal = phySeg.AddLPSym(laneSyms[2], m_timing.m_serUI[12], 0);
            if (retVal < 0)
                return retVal;
            retVal = phySeg.AddLPSym(laneSyms[3], m_timing.m_serUI[0], 0);
            if (retVal < 0)
                return retVal;
            return 0;
        }

        /// <summary>
        /// Only the first byte is checked, for the 0xFC flag that WriteBinGenFileHdr writes;
        /// unreadable or empty files return false.
        /// </summary>
        public static bool IsBinaryGenFile(string fn) {
            byte[] hdr = null;
            if (FileIO.FileReadBytes(fn, 0, 1, out hdr) < 0)
                return false;
            if ((hdr == null) || (hdr.Length < 1))
                return false;
            return hdr[0] == 0xFC;
        }

        /// <summary>
        /// Decodes a packed LP record at args.recByteInx: symbol count from the field at bit 248
        /// (byte 31), replication from bits 128-159 (bytes 16-19), clock state from bits 160-161
        /// and four 32-bit symbol words, matching what FinishEscRecord writes. The values then go
        /// to the text and file writers.
        /// </summary>
        public static int WritePackedLPRecord(RecParseArgs args) {
            byte[] recData = args.recData;
            int recByteInx = args.recByteInx;
            int activeLaneCnt = args.activeLaneCnt;
            int symCnt  = (int)ExtensionMethods.GetField(args.recData, recByteInx, 248, 8);
            int lpRepl = (int)ExtensionMethods.GetField(args.recData, recByteInx, 128, 32);
            int clkState = (int)ExtensionMethods.GetField(args.recData, recByteInx, 160, 2);

            long[] laneSyms = new long[4];
            for (int lane = 0; lane < 4; lane++)
                laneSyms[lane] = ExtensionMethods.GetField(recData, recByteInx, 32 * lane, 32);
 
            int rc = WritePackedLPRecordToString(args, symCnt, lpRepl, clkState, laneSyms);
            if (rc < 0)
                return rc;
            rc = WritePackedLPRecordToFile(args,   symCnt,  laneSyms);
            if (rc < 0)
                return rc;
            return 0;
        }

        /// <summary>
        /// Decodes an LP record: up to symCnt 12-bit symbols from bit 0, 16-bit hold counts from
        /// byte 12, flags from byte 29 (insert bit 232, discard 233, single-symbol 235, trigger
        /// 236-238) and the serializer command from byte 30, matching FinishSingleSymLPRecord and
        /// FinishLPRecord.
        /// </summary>
        public static int WriteLPRecord(RecParseArgs args) {
            byte[] recData = args.recData;
            int recByteInx = args.recByteInx;
            int rbInx = 32;
            int recInx = recByteInx / rbInx;
            int symCnt = (int)ExtensionMethods.GetField(args.recData, recByteInx, 248, 8);
            int insert = (int)ExtensionMethods.GetField(recData, recByteInx, 232, 1);
            int serCmd = (int)ExtensionMethods.GetField(recData, recByteInx, 240, 3);
            int discard = (int)ExtensionMethods.GetField(recData, recByteInx, 233, 1);
            int singleSymRec = (int)ExtensionMethods.GetField(recData, recByteInx, 235, 1);
            int trigCmd = (int)ExtensionMethods.GetField(recData, recByteInx, 236, 3);

            int[] lpSyms = new int[8];
            int[] lpSymCnt = new int[8];

            for (int symInx = 0; symInx < symCnt; symInx++) {
                lpSyms[symInx] = (int)ExtensionMethods.GetField(recData, recByteInx, 12 * symInx, 12);
                lpSymCnt[symInx] = (int)ExtensionMethods.GetField(recData, (recByteInx + 12), 16 * symInx, 16);
            }
            // a single symbol's hold count also takes the next 16 bits, which WriteLPRecordToString joins
            if (singleSymRec != 0)
                lpSymCnt[1] = (int)ExtensionMethods.GetField(recData, (recByteInx + 12), 16, 16);

            int rc = WriteLPRecordToString(args, symCnt, singleSymRec, serCmd, insert, discard, trigCmd, lpSyms, lpSymCnt);
            if (rc < 0)
                return rc;
            rc = WriteLPRecordToFile(args, symCnt, trigCmd, serCmd, lpSyms, lpSymCnt);
            if (rc < 0)
                return rc;

            return 0;
        }

        /// <summary>
        /// Decodes an HS record: four 48-bit lane words at bytes 0, 6, 12 and 18 and the symbol
        /// count from byte 31.
        /// </summary>
        public static int WriteHSRecord(RecParseArgs args) {
            int rc;
            ulong[] laneSyms = new ulong[4];

            byte[] recData = args.recData;
            int recByteInx = args.recByteInx;
            int activeLaneCnt = args.activeLaneCnt;

            int symCnt = (int)ExtensionMethods.GetField(recData, recByteInx, 248, 8);
            
            for (int lane = 0; lane < 4; lane++)
                laneSyms[lane] = (ulong)ExtensionMethods.GetField(recData, recByteInx, 48 * lane, 48);

            rc = WriteHSRecordToString(args, laneSyms, symCnt);
            if (rc < 0)
                return rc;
            rc = WriteHSRecordToFile(args, laneSyms, symCnt);
            if (rc < 0)
                return rc;
            return 0;
        }

        /// <summary>
        /// Loads the whole file into args.recData, parses the header and places recByteInx after
        /// it; recCnt counts whole 32-byte records, so 40 + 3 * 32 + 5 bytes give 3.
        /// </summary>
        public int ReadGenFile(string fn, RecParseArgs args) {
            const int rbInx = 32;
            
            int rc = FileIO.FileReadBytes(fn, 0, 0, out args.recData);
            if (rc < 0)
                return rc;

            ParseBinaryGenFileHdr(args);

            args.recByteInx = args.hdrLen;
            args.recCnt = (args.recData.Length - args.hdrLen) / rbInx;

            return 0;
        }

        /// <summary>
        /// Walks recCnt records from recByteInx, choosing the decoder by the type field in bits 4-5
        /// of byte 30: 1 is HS, 0 LP, 2 packed LP. The decoders read args.recByteInx, so it
        /// advances by 32 after each record.
        /// </summary>
        public static int WriteRecords(RecParseArgs args) {
            int rc = 0;
            const int rbInx = 32;
            byte[] recData = args.recData;

            if ((args.recByteInx + rbInx * args.recCnt) > recData.Length)
                return ERR.RErr(-1, "WriteRecords: invalid decode data range");

            for (int recInx = 0; recInx < args.recCnt; recInx++) {
                int symCnt = (int)ExtensionMethods.GetField(recData, args.recByteInx, 248, 8);
                int recType = (int)ExtensionMethods.GetField(recData, args.recByteInx, 244, 2);

                if (recType == 1)
                    rc = WriteHSRecord(args);
                else if (recType == 0)
                    rc = WriteLPRecord(args);
                else if (recType == 2)
                    rc = WritePackedLPRecord(args);

                if (rc < 0)
                    return rc;

                // move on to next record
                args.recByteInx += rbInx;
            }
            return 0;
        }

        /// <summary>
        /// Writes the header: flag byte, version, standard and lane count, then five 4-byte ints
        /// (record size 32, record count 0, threshold 0, hsRepl, lpEscRepl) and two 8-byte doubles.
        /// writeInx ends at 40, the hdrLen ParseBinaryGenFileHdr expects, so only 40 of the 64
        /// buffer bytes are written.
        /// </summary>
        public static int WriteBinGenFileHdr(string fn, int standard, double sampleRate, double hsBitRate, int activeLaneCnt, int hsRepl, int lpEscRepl) {
            byte version = 1;    // increment on any change; change handling of min version in player software
            byte hdrFlagByte = 0xFC;
            byte[] hdrData = new byte[64];
            int writeInx = 0;

            // Record byte count
            int recByteCnt = 32;

            // Record count not known, write 0
            int recCnt = 0;

            // Master threshold not known yet
            int masterThreshold = 0;

            hdrData[0] = hdrFlagByte;
            hdrData[1] = version;
            hdrData[2] = (byte)standard;
            hdrData[3] = (byte)activeLaneCnt;
            writeInx = 4;

            // Record byte count
            Array.Copy(recByteCnt.GetBytes(), 0, hdrData, writeInx, 4);
            writeInx += 4;

            // Record count not known, write 0
            Array.Copy(recCnt.GetBytes(), 0, hdrData, writeInx, 4);
            writeInx += 4;

            // Master threshold voltage not known yet
            Array.Copy(masterThreshold.GetBytes(), 0, hdrData, writeInx, 4);
            writeInx += 4;

            // HS Repl count 
            Array.Copy(hsRepl.GetBytes(), 0, hdrData, writeInx, 4);
            writeInx += 4;

            // LP Repl esc
            Array.Copy(lpEscRepl.GetBytes(), 0, hdrData, writeInx, 4);
            writeInx += 4;

            // Sample rate
            Array.Copy(sampleRate.GetBytes(), 0, hdrData, writeInx, 8);
            writeInx += 8;

            // HS Bit rate
            Array.Copy(hsBitRate.GetBytes(), 0, hdrData, writeInx, 8);
            writeInx += 8;

            return FileIO.FileWriteBytes(fn, hdrData, writeInx);
        }

        public static int WritePackedLPRecordToFile(RecParseArgs args, int symCnt, long[] laneSyms) {
            if (args.fn == "")
                return 0;

            return 0;
        }

        public static int WriteLPRecordToFile(RecParseArgs args, int symCnt, int trigCmd, int serCmd, int[] lpSyms, int[] lpSymCnt) {
            if (args.fn == "")
                return 0;
            return 0;
        }

        public static int WriteHSRecordToFile(RecParseArgs args, ulong[] laneSyms, int symCnt) {
            return 0;
        }

        /// <summary>
        /// Reads the header written by WriteBinGenFileHdr. hdrSampCnts[0] is set to 1 and entries
        /// 1-4 take the ints at bytes 4, 8, 12 and 16, which the writer fills with record size,
        /// record count, threshold and hsRepl; the doubles at bytes 24 and 32 are the sample rate
        /// and HS bit rate.
        /// </summary>
        public static int ParseBinaryGenFileHdr(RecParseArgs args) {
            const int hdrLen = 40;
            byte[] recData = args.recData;

            if ((recData == null) || (recData.Length < 2))
                return ERR.RErr(-1, "Invalid .gen file (too short).");

            args.asciiFile = (recData[0] != 0xFC);

            if (args.asciiFile)
                return ERR.RErr(-310, "Gen file is not binary format (invalid format byte).");
            
            args.hdrLen = hdrLen;

            if (recData.Length < args.hdrLen)
                return ERR.RErr(-1, "Invalid binary .gen file (invalid header).");

            args.hdrVersion = recData[1];
            if (args.hdrVersion != 1)
                return ERR.RErr(-1, "Unsupported binary .gen file version (" + args.hdrVersion + ").");

            args.hdrStandard = recData[2];
            args.activeLaneCnt = recData[3];

            args.hdrSampCnts = new int[5];
            args.hdrSampCnts[0] = 1;

            int readInx = 4;
            for (int lane = 1; lane < 5; lane++) {
                args.hdrSampCnts[lane] = BitConverter.ToInt32( recData, readInx );
                readInx += 4;
            }
            readInx += 4;   // the fifth int, the LP escape replication

            args.hdrSampleRate = BitConverter.ToDouble( recData, readInx );
            readInx += 8;

            args.hdrHSBitRate = BitConverter.ToDouble( recData, readInx );
            readInx += 8;

            return 0;
        }

        public int ParseLPFileBytes(RecParseArgs args) {
            byte[] recData = args.recData;
            int readInx = args.recByteInx;
            int maxInx = recData.Length;

            return 0;
        }

        /// <summary>
        /// Adds a separator line to the text output; a null decStr turns text output off for all
        /// these writers.
        /// </summary>
        public static int InitRecordToString(RecParseArgs args) {
            if (args.decStr == null)
                return 0;
            args.decStr.AppendLine("-----------------------------------------------------");

            return 0;
        }

        /// <summary>
        /// Lists each 2-bit symbol from the four 32-bit words, 16 per word and per output line:
        /// symbol 17 is bits 2-3 of word 1. The clock state 0-3 picks one of the four labels.
        /// </summary>
        public static int WritePackedLPRecordToString(RecParseArgs args, int symCnt, int lpRepl, int clkState, long[] laneSyms) {
            string[] clkStr = { "CLK-LP", "CLK-HS-0", "CLK-HS-1", "CLK-OSC" };

            if (args.decStr == null)
                return 0;

            int rbInx = 32;
            int recInx = (args.recByteInx / rbInx);

            int laneCnt = laneSyms.Length;

            args.decStr.AppendLine("Rec #" + recInx + ": (PACKED LP)");
            args.decStr.AppendLine("Replication count: " + lpRepl);
            args.decStr.AppendLine("Clock State: " + clkStr[clkState]);
            args.decStr.AppendLine("Symbol count: " + symCnt);

            int sym64 = 0;

            for (int symInx = 0; symInx < symCnt; symInx++) {
                int seg = symInx / 16;
                int eb = 2 * symInx / 32;
                int sb = 2 * symInx % 32;

                if ((symInx % 16) == 0)
                    args.decStr.Append("Segment " + seg + " Syms: ");

                args.decStr.Append(((laneSyms[seg] >> sb) & 0x03).ToString());

                if ((symInx == (sym64 - 1)) || ((symInx % 16) == 15))
                    args.decStr.AppendLine();
                else
                    args.decStr.Append(", ");
            }

            args.decStr.AppendLine();

            return 0;
        }

        /// <summary>
        /// Prints (symCnt + 7) / 8 bytes per active lane, six bytes per 48-bit word, moving to the
        /// next word after each sixth byte. With 96 symbols lane 0 prints 12 bytes from words 0 and
        /// 1, and lane 1 starts at word 2.
        /// </summary>
        public static int WriteHSRecordToString(RecParseArgs args, ulong[] laneSyms, int symCnt) {
            if (args.decStr == null)
                return 0;

            int rbInx = 32;
            int recInx = (args.recByteInx / rbInx);

            args.decStr.AppendLine("Rec #" + recInx + ": (HS)");
            args.decStr.AppendLine("Symbol count: " + symCnt);

            int iLane = 0;
            for (int laneInx = 0; laneInx < args.activeLaneCnt; laneInx++) {
                args.decStr.Append("Lane " + laneInx + " Bytes: ");
                int lenToShow = (symCnt + 7) / 8;

                for (int iByte = 0; iByte < lenToShow; iByte++) {
                    args.decStr.Append(((laneSyms[iLane] >> (8 * (iByte % 6))) & 0xFF).ToString("X2"));
                    if (((iByte % 6) != 5) && (iByte < (lenToShow - 1)))
                        args.decStr.Append(", ");
                    if (((iByte % 6) == 5) && (iByte < (lenToShow - 1))) {
                        iLane++;
                        args.decStr.AppendLine();
                    }
                }
                iLane++;
                args.decStr.AppendLine();
            }
            args.decStr.AppendLine();

            return 0;
        }

        /// <summary>
        /// Prints the flags, the hold counts, then each lane's 2-bit state per symbol and a clock
        /// row from bits 10-11: 0 prints the bits 8-9 state, 1 to 3 print HS0, HS1 or OSC. For a
        /// single-symbol record the two 16-bit count halves are joined as low + (high &lt;&lt; 16).
        /// </summary>
        public static int WriteLPRecordToString(RecParseArgs args, int symCnt, int singleSymRec, int serCmd, int insert,
                                                                                    int discard, int trigCmd, int[] lpSyms, int[] lpSymCnt) {
            if (args.decStr == null)
                return 0;

            int rbInx = 32;
            int recInx = (args.recByteInx / rbInx);

            args.decStr.AppendLine("Rec #" + recInx + ": (LP)");
            args.decStr.AppendLine("Symbol count: " + symCnt);

            args.decStr.Append("Flags: ");
            bool addSep = true;

            if (singleSymRec != 0) {
                if (!addSep)
                    args.decStr.Append(", ");
                addSep = false;

                args.decStr.Append("SingleSym");
                lpSymCnt[0] += lpSymCnt[1] << 16;
            }
            if (serCmd != 0) {
                if (!addSep)
                    args.decStr.Append(", ");
                addSep = false;

                args.decStr.Append("WaitCmd (" + serCmd + ")");
            }
            if (insert != 0) {
                if (!addSep)
                    args.decStr.Append(", ");
                addSep = false;
                args.decStr.Append("Insert");
            }
            if (discard != 0) {
                if (!addSep)
                    args.decStr.Append(", ");
                addSep = false;
                args.decStr.Append("Discard");
            }
            if (trigCmd != 0) {
                if (!addSep)
                    args.decStr.Append(", ");
                addSep = false;
                args.decStr.Append("TrigCmd (" + trigCmd + ")");
            }

            if (addSep)
                args.decStr.Append("None");

            args.decStr.AppendLine();
            args.decStr.Append("Symbol Repls: ");

            for (int symInx = 0; symInx < symCnt; symInx++) {
                args.decStr.Append(lpSymCnt[symInx]);
                if (symInx < (symCnt - 1))
                    args.decStr.Append(", ");
            }

            args.decStr.AppendLine();

            for (int laneInx = 0; laneInx < 5; laneInx++) {
                if (laneInx < 4)
                    args.decStr.Append("Lane " + laneInx + " Syms: ");
                else
                    args.decStr.Append("Clk Syms: ");
                for (int symInx = 0; symInx < symCnt; symInx++) {
                    if (laneInx < 4)
                        args.decStr.Append(((lpSyms[symInx] >> (2 * laneInx)) & 0x03).ToString());
                    else {
                        int clkSym = (lpSyms[symInx] >> 10) & 0x3;
                        if (clkSym == 0)         args.decStr.Append(((lpSyms[symInx] >> (2 * laneInx)) & 0x03).ToString());
                        else if (clkSym == 1)    args.decStr.Append("HS0");
                        else if (clkSym == 2)    args.decStr.Append("HS1");
                        else if (clkSym == 3)    args.decStr.Append("OSC");
                    }

                    if (symInx < (symCnt - 1))
                        args.decStr.Append(", ");
                }
                args.decStr.AppendLine();
            }
            args.decStr.AppendLine();

            return 0;
        }

        /// <summary>
        /// Packs one LP segment into 32-byte records. Plain symbols (cmdArg 0) are grouped up to 8
        /// per record. Escape-mode symbols (cmdArg 0x400) go into packed records of up to 64 2-bit
        /// entries sharing one hold count. Any other cmdArg is a serializer command, trigger or
        /// flagged symbol and gets a single-symbol record with a 28-bit count. extraRecCnt asks for
        /// extra record splits and is decreased for each one made.
        /// </summary>
        public int BuildVecDataForLPPhySeg( int phySegInx, BitPack bp, ref int extraRecCnt) {
            int recByteInx = bp.GetBytePos();

            int lineCnt = 0;
            int ramSyms = 0;
            int cmdArg = 0;
            int lpRepCnt = 0;
            int nextRamSyms = 0;
            int nextCmdArg = 0;
            int nextLpRepCnt = 0;
            bool nextIsSerSym = false;
            bool nextIsEscSym = false;

            int escModeBurstRepCnt = 0;
            bool escModeBurstIsClkIn = false;

            DPhySeg phySeg = m_phySegs[phySegInx];

            phySeg.InitReadOut(0);
            
            bool isEscModeBurst = false;
            int[] lpRepCntForCommitRec = new int[8];

            // The call with true fetches the following symbol only for the nextIsSerSym and
            // nextIsEscSym tests when extra records are wanted.
            while (phySeg.ReadNextLPSym(false, ref ramSyms, ref lpRepCnt, ref cmdArg ) == true) {
                if (extraRecCnt > 0) {
                    bool rc = phySeg.ReadNextLPSym(true, ref nextRamSyms, ref nextLpRepCnt, ref nextCmdArg);
                    nextIsSerSym = rc && (nextCmdArg == 0);
                    nextIsEscSym = rc && (nextCmdArg == 0x400);
                }

                // A hold above 0xFFFF does not fit a 16-bit count, so the symbol gets 0x200 and
                // takes the single-symbol path with its 28-bit count.
                if (lpRepCnt > 0xFFFF)
                    cmdArg |= 0x200;

                if (cmdArg == 0) {
                    // no command parameters, this is a serializer burst symbol
                    if (isEscModeBurst) {
                        FinishEscRecord(bp, ref recByteInx, ref lineCnt, escModeBurstRepCnt, escModeBurstIsClkIn);
                        isEscModeBurst = false;
                    }

                    // When extra records are wanted, a long first symbol (more than 4 *
                    // SERIALIZER_CMD_REPL) is split: one record holds it for 2 *
                    // SERIALIZER_CMD_REPL and the remainder starts the next; with 96, a hold of
                    // 500 becomes 192 and 308. Otherwise the record closes early when the next
                    // symbol is not plain.
                    if ((extraRecCnt > 0)) {
                        if (lineCnt == 0) {
                            if (lpRepCnt > (4 * SERIALIZER_CMD_REPL)) {
                                bp.AddData(ramSyms, 12);
                                lpRepCntForCommitRec[lineCnt++] = 2 * SERIALIZER_CMD_REPL;
                                FinishLPRecord(bp, ref recByteInx, ref lineCnt, true, lpRepCntForCommitRec);
                                lpRepCnt -= 2 * (int)SERIALIZER_CMD_REPL;
                                extraRecCnt--;
                            }
                        }
                        else if (!nextIsSerSym) {
                            FinishLPRecord(bp, ref recByteInx, ref lineCnt, true, lpRepCntForCommitRec);
                            extraRecCnt--;
                        }
                    }

                    bp.AddData(ramSyms, 12);
                    lpRepCntForCommitRec[lineCnt] = lpRepCnt;

                    // Eight symbols fill a record: 8 * 12 bits use bytes 0-11 and 8 * 16-bit
                    // counts use bytes 12-27.
                    if (++lineCnt == 8)
                        FinishLPRecord(bp, ref recByteInx, ref lineCnt, true, lpRepCntForCommitRec);
                    continue;
                }

                if (cmdArg == 0x400) {
                    // this is an escape mode burst symbol; either start a new record
                    // or get another escape-mode symbol into the current record...

                    if (!isEscModeBurst) {
                        // at this point, we need to finish the current record...
                        FinishLPRecord(bp, ref recByteInx, ref lineCnt, true, lpRepCntForCommitRec);
                        isEscModeBurst = true;
                    }

                    // add the LP0-LP1 symbol...
                    bp.AddData(ramSyms, 2 );

                    escModeBurstRepCnt = lpRepCnt;
                    // The clock-in flag requires both bits 10 and 11 of the symbol to be set.
                    escModeBurstIsClkIn = ((ramSyms >> 10) == 0x03);

                    // 64 entries fill a packed record; with extra records wanted, the record also
                    // closes at 8 entries when the next symbol is an escape symbol.
                    if (++lineCnt == 64)
                        FinishEscRecord(bp, ref recByteInx, ref lineCnt, escModeBurstRepCnt, escModeBurstIsClkIn);
                    else if ((extraRecCnt > 0) && (lineCnt == 8) && nextIsEscSym) {
                        FinishEscRecord(bp, ref recByteInx, ref lineCnt, escModeBurstRepCnt, escModeBurstIsClkIn);
                        extraRecCnt--;
                    }

                    continue;
                }
                else {
                    // Any other cmdArg first closes the open record of either kind.
                    if (isEscModeBurst)
                        FinishEscRecord(bp, ref recByteInx, ref lineCnt, escModeBurstRepCnt, escModeBurstIsClkIn);
                    else
                        FinishLPRecord(bp, ref recByteInx, ref lineCnt, true, lpRepCntForCommitRec);
                    isEscModeBurst = false;
                }

                // this is a serializer command. We finish the pending record and
                // start a new one.

                if (lpRepCnt > Int32.MaxValue)
                    return ERR.RErr(-108, "BuildVecs: replication count greater than maximum: " + lpRepCnt);
                
                // cmdArg fields: serializer command in bits 0-3, insert in bit 4, discard when
                // bits 4 and 5 are both set, trigger in bits 6-8.
                int serCmd = cmdArg & 0x0F;
                int trig = (cmdArg & 0x1C0) >> 6;
                bool needsInsertFlag = (cmdArg & 0x10) == 0x10;
                bool needsDiscardFlag = (cmdArg & 0x30) == 0x30;

                if ((needsInsertFlag && (serCmd != 0)) || (needsInsertFlag && (trig != 0)) || ((serCmd != 0) && (trig != 0)))
                    return ERR.RErr(-108, "BuildVecs: multiple commands (insert, serCmd, trigCmd) for one symbol ");
                // A serializer command is held for exactly SERIALIZER_CMD_REPL. The symbol of a
                // serializer command or a cross wait is then written again without it to resume the state.
                if (serCmd != 0)
                    lpRepCnt = (int)SERIALIZER_CMD_REPL;

                // Single-symbol record: symbol in bits 0-11 and the count in units of m_hsReplCnt
                // as 28 bits from byte 12; FinishSingleSymLPRecord writes bytes 29-31.
                bp.AddData(ramSyms, 12);
                bp.InitDataInx(recByteInx + 12);
                bp.UnckAddData((int)lpRepCnt / m_hsReplCnt, 28);
                lineCnt = 1;

                FinishSingleSymLPRecord(bp, ref recByteInx, ref lineCnt, needsInsertFlag, needsDiscardFlag, serCmd, trig);

                if (serCmd != 0 || (cmdArg & DPhySeg.LP_CMD_WAIT_CROSS) != 0) {
                    bp.AddData(ramSyms, 12);
                    bp.InitDataInx(recByteInx + 12);
                    bp.UnckAddData((int)lpRepCnt / m_hsReplCnt, 28);
                    lineCnt = 1;

                    FinishSingleSymLPRecord(bp, ref recByteInx, ref lineCnt, false, false, 0, 0);
                }
            }
            // clean up last record
            if (isEscModeBurst)
                FinishEscRecord(bp, ref recByteInx, ref lineCnt, escModeBurstRepCnt, escModeBurstIsClkIn);
            else
                FinishLPRecord(bp, ref recByteInx, ref lineCnt, true, lpRepCntForCommitRec);

            return 0;
        }

        /// <summary>
        /// Packs an HS segment into records. Every active lane must hold the same even bit count.
        /// Each record takes up to hsSymCntMax bits per lane (192, 96, 48, 48 for 1-4 lanes, 48
        /// with sub-links), written as 48-bit words at 6-byte steps. Idle length recorded on the
        /// segment becomes flagged records at the end.
        /// </summary>
        public int BuildVecDataForHSPhySeg(int phySegInx, DPhySegReader reader, BitPack bp, ref int extraRecCnt) {
            int recByteInx = bp.GetBytePos();
            int actHSRepCnt = 0;
            ulong[] hsDatCmds = { 0, 192, 96, 48, 48 };

            ulong[] syms = new ulong[4];
            int[] symCnts = new int[4];
            int hsSymCntMax = (int)hsDatCmds[m_hwConfig.laneCnt];
            if (m_hwConfig.subLinkCnt > 1)
                hsSymCntMax = 48;

            DPhySeg phySeg = m_phySegs[phySegInx];

            int[] hsSymCnts = new int[4];
            for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                hsSymCnts[cmdLane] = phySeg.m_hsData[cmdLane].GetBitCnt();
                if ((hsSymCnts[cmdLane] & 1) == 1)
                    return ERR.RErr(-1, "BuildVecDataForHSPhySeg: error: data lane " + cmdLane + " has odd HS bit count");
                if ((cmdLane > 0) && (hsSymCnts[cmdLane] != hsSymCnts[0]))
                    return ERR.RErr(-1, "BuildVecDataForHSPhySeg: error data lanes do not all have equal HS bit counts");
            }

            phySeg.InitReadOut(0);
            reader.NewSeg(phySeg);
            int bitsAvail = reader.ReadBitsAvail();

            // A segment with fewer bits than four full records uses 48-bit records; with 4 lanes
            // the threshold is 192 bits.
            bool forceNotFull = (bitsAvail < (4 * hsSymCntMax));
            int setHoldBitCnt = -1;
            int nextHoldBitcnt = (forceNotFull ? 48 : hsSymCntMax);
            int curHoldBitCnt = nextHoldBitcnt;
            // The split makes the first two records half size: the check against setHoldBitCnt
            // restores the full size only after the second record.
            if ((extraRecCnt > 0) && (bitsAvail >= 64)) {
                // try adding a split record so as not to waste opportunity to play out LP data
                curHoldBitCnt = nextHoldBitcnt / 2;
                setHoldBitCnt = 1;
                extraRecCnt--;
            }
            int recCnt = 0;
            while (reader.ReadNextRecBits( curHoldBitCnt, syms, symCnts, ref actHSRepCnt)) {
                int symInx = 0;
                int symRecInx = recByteInx;

                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                    int repCntRead = actHSRepCnt;

                    while (repCntRead > 0) {
                        bp.InitDataInx(symRecInx);
                        bp.UnckAddData(syms[symInx], symCnts[symInx]);
                        repCntRead -= symCnts[symInx];

                        symInx++;
                        symRecInx += 6;
                    }

                    // With 2 lanes and at most 48 bits each, one word slot is skipped so lane 1
                    // starts at byte 12.
                    if ((m_hwConfig.laneCnt == 2) && (actHSRepCnt <= 48)) {
                        // skip to next lane in record
                        symInx++;
                        symRecInx += 6;
                    }
                }
                FinishHSRecord(bp, false, ref recByteInx, ref actHSRepCnt);
                if (recCnt == setHoldBitCnt)
                    curHoldBitCnt = nextHoldBitcnt;
                recCnt++;
            }

            if (phySeg.m_hsIdleUI > 0 ) {
                // start a record specific to the HS idle, which causes the TX to cntrl bit to deassert
                int remainingSerUICnt = phySeg.m_hsIdleUI;
                // Idle records hold at most 48: an idle of 100 gives records of 48, 48 and 4.
                while (remainingSerUICnt > 0) {
                    int symsToCommit = remainingSerUICnt > 48 ? 48 : remainingSerUICnt;
                    FinishHSRecord(bp, true, ref recByteInx, ref symsToCommit);
                    remainingSerUICnt -= symsToCommit;
                }
            }

            return 0;
        }

        /// <summary>
        /// Packs all segments into m_vecData in order, optionally pads with LP11 records, then
        /// checks the output rate. It fails first when the last HS segment's lane cursor is not at
        /// lane 0, meaning its lanes got unequal byte counts.
        /// </summary>
        public int BuildVecData(bool addLP11IfReq, bool addLP11WClkIfReq, int extraRecCnt) {
            int retVal;

            DPhySegReader phySegReader = new DPhySegReader(m_hwConfig.laneCnt);

            DPhySeg phySeg = GetCurHSPhySeg(false);
            if (phySeg != null) {
                if (phySeg.m_hsCurLane != 0)
                    return ERR.RErr(-1, "BuildVecData: error data lanes do not all have equal HS byte counts");
            }

            int rbInx = 32;

            // The buffer starts at twice the estimated record bytes.
            int lineCntEstimate = EstRecCnt();
            int byteSizeEstimate = (rbInx * lineCntEstimate * 2 );

            m_occRecInCnt = 0;
            m_occRecOutCnt = 0;
            m_occSampCnt = 0;

            BitPack bp = new BitPack();
            bp.Init(byteSizeEstimate, true);
            bp.CheckMemAvail(rbInx); // allow room for additional record at end

            for (int phySegInx = 0; phySegInx < m_phySegs.Count; phySegInx++) {
                if (m_phySegs[phySegInx].m_HSSeg)
                    retVal = BuildVecDataForHSPhySeg(phySegInx, phySegReader, bp, ref extraRecCnt);
                else
                    retVal = BuildVecDataForLPPhySeg(phySegInx, bp, ref extraRecCnt);
                if (retVal < 0)
                    return retVal;
            }

            if (addLP11IfReq || addLP11WClkIfReq) {
                // pad with LP-11 records to at least 4 records and an even record count
                int recByteInx = bp.GetBytePos();
                // 2 records get 2 pad records, 7 get 1 and 8 none; each pad holds LP11 for
                // SERIALIZER_CMD_REPL, with the clock on when addLP11WClkIfReq.
                int lineCnt = (recByteInx / rbInx);
                int extraSymsNeeded = 0;
                if (lineCnt < 4) {
                    extraSymsNeeded = 4 - lineCnt;
                } else if ((lineCnt & 0x01) == 0x01) {
                    extraSymsNeeded = 1;
                }

                for (int padSymInx = 0; padSymInx < extraSymsNeeded; padSymInx++) {
                    AddSingleSymRec(bp, ref recByteInx, (int)LP11_L0, SERIALIZER_CMD_REPL, addLP11WClkIfReq);
                }
            }

            m_vecData = bp.Close(false, true, false);

            // Save sample occupancy
            if (m_occSampCnt > 0) {
                // limit output record rate to 220 MHz, or the occupancy-based rate, whichever
                // is less...
                double occOutFreq = m_occRecOutCnt * 200e6 / m_occRecInCnt;
                double upperLim = 220e6;
                if (occOutFreq < upperLim)
                    upperLim = occOutFreq;

                // Rate = min(220 MHz, 200 MHz * out / in) * samples per output cycle: 1000 in,
                // 1500 out and 60000 samples give 300 MHz capped to 220 MHz, times 40 = 8.8e9,
                // which must not be below the serializer bit rate.
                m_occMaxOutSampRate = upperLim * m_occSampCnt / m_occRecOutCnt;

                // Check if program can be played by HW at current HS bit rate
                if (m_occMaxOutSampRate < m_timing.m_serBitRate)
                    return ERR.RErr(-1, "Program cannot be sent by hardware at the current HS Bit Rate");
            }

            return 0;
        }

        /// <summary>
        /// Counts one input record and, per symbol, the 48-sample output cycles its hold needs,
        /// rounded up, plus its samples: holds of 100 and 20 add 3 + 1 cycles and 120 samples.
        /// </summary>
        public void UpdateAvgRecOccupancyForLP(int symCnt, params int[] replCnts) {
            if (symCnt < 1)
                return;

            m_occRecInCnt++;
            for (int symInx = 0; symInx < symCnt; symInx++) {
                int replCnt = replCnts[symInx];
                // 48 samples are sent out per LP-torn buffer cycle
                m_occRecOutCnt += (replCnt + 47) / 48;
                m_occSampCnt += replCnt;
            }
        }

        /// <summary>
        /// Like the LP case but with one shared count: 64 symbols with count 40 add 64 cycles and
        /// 2560 samples.
        /// </summary>
        public void UpdateAvgRecOccupancyForPackedLP(int symCnt, int packedLPReplCnt) {
            if (symCnt < 1)
                return;

            m_occRecInCnt++;
            int lpRepCnt = packedLPReplCnt;
            for (int symInx = 0; symInx < symCnt; symInx++) {
                // 48 samples are sent out per LP-torn buffer cycle
                m_occRecOutCnt += (lpRepCnt + 47) / 48;
                m_occSampCnt += lpRepCnt;
            }
        }


        /// <summary>
        /// HS samples are symbols times replication: 48 symbols at 4 give 192 samples, 4 cycles.
        /// </summary>
        public void UpdateAvgRecOccupancyForHS(int symCnt, int hsReplCount) {
            if (symCnt < 1)
                return;

            m_occRecInCnt++;
            int sampCnt = symCnt * hsReplCount;
            m_occRecOutCnt += (sampCnt + 47) / 48;
            m_occSampCnt += sampCnt;
        }

        /// <summary>
        /// Writes a single-symbol LP record directly: lane byte from LPSym, clock field CLK_ON or
        /// CLK_OFF, count replCnt / m_hsReplCnt written as 32 bits from byte 12, and no flags.
        /// </summary>
        public int AddSingleSymRec(BitPack bp, ref int recInx, int LPSym, int replCnt, bool clkIsOn) {
            LPSym &= 0xFF;
            
            if (clkIsOn)
                LPSym |= CLK_ON;
            else
                LPSym |= CLK_OFF;

            bp.AddData(LPSym, 12);
            bp.InitDataInx(recInx + 12);
            bp.UnckAddData(replCnt / m_hsReplCnt, 32);

            int cnt = 1;
            UpdateAvgRecOccupancyForLP(cnt, replCnt);
            return FinishSingleSymLPRecord(bp, ref recInx, ref cnt, false, false, 0, 0);
        }

        /// <summary>
        /// Closes a multi-symbol LP record whose symbols the caller has already written from bit 0:
        /// writes symCnt 16-bit counts in units of m_hsReplCnt from byte 12, type 0 at byte 30 and
        /// the count at byte 31, then moves recInx on by 32 and resets symCnt. With 0 symbols
        /// nothing is written.
        /// </summary>
        public int FinishLPRecord(BitPack bp, ref int recInx, ref int symCnt, bool check, int[] replCnts) {
            if (symCnt == 0)
                return 0;

            UpdateAvgRecOccupancyForLP(symCnt, replCnts);
            bp.InitDataInx(recInx + 12);

            for (int i = 0; i < symCnt; i++) {
                bp.UnckAddData(replCnts[i] / m_hsReplCnt, 16);
            }

            bp.InitDataInx(recInx + 30);
            bp.UnckAddDataByte(0);
            bp.UnckAddDataByte((byte)symCnt);

            recInx += 32;
            symCnt = 0;
            bp.CheckMemAvail(32);

            return 0;
        }

        /// <summary>
        /// Byte 29 gets the single-symbol tag 0x08 plus insert (bit 0), discard (bits 0-1) and
        /// trigger (bits 4-6); byte 30 the serializer command; byte 31 the count. Trigger 2 with no
        /// insert gives 0x28.
        /// </summary>
        public int FinishSingleSymLPRecord(BitPack bp, ref int recInx, ref int symCnt, bool insert, bool insertDiscard, int serCmd, int trigCmd) {
            if (symCnt == 0)
                return 0;

            int recVal;

            bp.InitDataInx(recInx + 29);
            recVal = 0x08;		// single-symbol tag

            if (insert)
                recVal |= 0x01;
            if (insertDiscard)
                recVal |= 0x03;

            if (trigCmd != 0)
                recVal |= (trigCmd << 4);

            bp.UnckAddDataByte((byte)recVal);
            recVal = serCmd & 0x0F;	// 0 disables sending a command to serializer
            recVal |= 0x00;				// not used
            bp.UnckAddDataByte((byte)recVal);

            bp.UnckAddDataByte((byte)symCnt);

            recInx += 32;
            symCnt = 0;

            bp.CheckMemAvail(32);

            return 0;
        }

        /// <summary>
        /// Packed LP: 2-bit entries fill bytes 0-15 (64 entries), the shared count in units of
        /// m_hsReplCnt goes low byte first to bytes 16-19, the clock byte (3 when the clock is in,
        /// else 0) to byte 20, 0x20 to byte 30 (type field 2) and the count to byte 31.
        /// </summary>
        public int FinishEscRecord(BitPack bp, ref int recInx, ref int symCnt, int escRepl, bool clkInOn) {
            if (symCnt == 0)
                return 0;

            bp.InitDataInx(recInx + 16);
            int repVal = (int)escRepl / m_hsReplCnt;
            bp.UnckAddDataByte((byte)(repVal & 0xFF));
            bp.UnckAddDataByte((byte)((repVal >> 8) & 0xFF));
            bp.UnckAddDataByte((byte)((repVal >> 16) & 0xFF));
            bp.UnckAddDataByte((byte)((repVal >> 24) & 0xFF));

            if (clkInOn)
                bp.UnckAddDataByte(0x03);
            else
                bp.UnckAddDataByte(0x00);

            UpdateAvgRecOccupancyForPackedLP(symCnt, (int)escRepl);

            bp.InitDataInx(recInx + 30);
            bp.UnckAddDataByte(0x20);  // record type: packed LP
            bp.UnckAddDataByte((byte) symCnt);

            recInx += 32;
            symCnt = 0;

            bp.CheckMemAvail(32);

            return 0;
        }

        /// <summary>
        /// Byte 30 = 16 makes the type field 1 (HS); idle records also set 0x80 at byte 28. The
        /// lane words were written by the caller.
        /// </summary>
        public int FinishHSRecord(BitPack bp, bool hsIdle, ref int recInx, ref int symCnt) {
            if (symCnt == 0)
                return 0;

            UpdateAvgRecOccupancyForHS(symCnt, (int)m_hsReplCnt);
            if (hsIdle) {
                bp.InitDataInx(recInx + 28);
                bp.UnckAddDataByte(CMD_BYTE_FLAG);  
            }

            bp.InitDataInx(recInx + 30);
            bp.UnckAddDataByte(SAMPCNT_HS_REPL); 
            bp.UnckAddDataByte((byte) symCnt);

            recInx += 32;
            symCnt = 0;

            bp.CheckMemAvail(32);

            return 0;
        }

        /// <summary>
        /// Adds a bus turnaround. Without respOnly: LP10, LP00, LP10, LP00 held for the mark time,
        /// then LP00 with serializer command 1; with respOnly only LP00 with command 4. Both end
        /// with LP00 back-park, LP10 and LP11. The clock bit 8 joins the command when the clock
        /// runs, giving 9 or 12.
        /// </summary>
        public int AddBTA(bool respOnly, bool clkIsOn, bool sendBTAOnAllActiveLanes) {
            int retVal;
            int lpsCmdSerUI = m_timing.m_serUI[0];
            int lpsCmdMarkSerUI = m_timing.m_serUI[10];
            int lpsCmdBackParkSerUI = m_timing.m_serUI[11];

            // A copy of LPSWithClk or LPSNoClk, so the all-lanes entries below do not reach later
            // users of the shared tables.
            int [] btaLPSyms = (int[])(clkIsOn ? LPSWithClk : LPSNoClk).Clone();
            int btaClkBit = clkIsOn ? 8 : 0;
            DPhySeg lpPhySeg = GetCurLPPhySeg(true);

            if (sendBTAOnAllActiveLanes) {
                // drive the BTA sequence on all active data lanes; inactive lanes stay at LP-11
                for (int sl = 0; sl < 4; sl++) {
                    int serLPMask = clkIsOn ? CLK_ON : CLK_OFF;
                    for (int slp = 0; slp < 4; slp++) {
                        // Symbol sl puts every active lane in state sl: LP10 (2) with 2 lanes and
                        // no clock gives 0x300 | 2 | 2<<2 | 3<<4 | 3<<6 = 0x3FA.
                        if (slp < m_hwConfig.laneCnt)
                            serLPMask |= (sl << (slp * 2));
                        else
                            serLPMask |= (LP11 << (slp * 2));
                    }
                    btaLPSyms[sl] = serLPMask;
                }
            }

            // Both paths index the table by LP state, so entry LP00 is the all-lanes LP00 symbol
            // when sendBTAOnAllActiveLanes is set.
            if (respOnly) {
                retVal = lpPhySeg.AddLPSym(btaLPSyms[LP00], SERIALIZER_CMD_REPL, 4 | btaClkBit);
                if (retVal < 0)
                    return retVal;
            }
            else {
                retVal = lpPhySeg.AddLPSym(btaLPSyms[LP10], lpsCmdSerUI);
                if (retVal < 0)
                    return retVal;
                retVal = lpPhySeg.AddLPSym(btaLPSyms[LP00], lpsCmdSerUI);
                if (retVal < 0)
                    return retVal;

               retVal = lpPhySeg.AddLPSym(btaLPSyms[LP10], lpsCmdSerUI);
                if (retVal < 0)
                    return retVal;

                retVal = lpPhySeg.AddLPSym(btaLPSyms[LP00], lpsCmdMarkSerUI);
                if (retVal < 0)
                    return retVal;

                retVal = lpPhySeg.AddLPSym(btaLPSyms[LP00], SERIALIZER_CMD_REPL, 1 | btaClkBit);
                if (retVal < 0)
                    return retVal;
            }

            retVal = lpPhySeg.AddLPSym(btaLPSyms[LP00], lpsCmdBackParkSerUI);
            if (retVal < 0)
                return retVal;

            retVal = lpPhySeg.AddLPSym(btaLPSyms[LP10], lpsCmdSerUI);
            if (retVal < 0)
                return retVal;

            retVal = lpPhySeg.AddLPSym(btaLPSyms[LP11], lpsCmdSerUI);
            if (retVal < 0)
                return retVal;

            return 0;
        }

        /// <summary>
        /// A mark is the data symbol followed by the zero symbol, each held for m_serUI[0], the
        /// length AddClkOn calls lpx; ULPS uses it with multi-lane symbols.
        /// </summary>
        public int AddMarkMultiLane(DPhySeg phySeg, int markSym, int zeroSym) {
            int retVal = 0;
            int markSerUI = m_timing.m_serUI[0];
            retVal = phySeg.AddLPSym(markSym, markSerUI);
            if (retVal < 0)
                return retVal;
            retVal = phySeg.AddLPSym(zeroSym, markSerUI);
            if (retVal < 0)
                return retVal;
            return 0;
        }

        public int AddMark(DPhySeg phySeg, int markSym, int zeroSym) {
            int markSerUI = m_timing.m_serUI[0];
            return AddMark(phySeg, markSym, zeroSym, markSerUI);
        }

        /// <summary>
        /// On a single link the pair carries cmdArg 0x400, which BuildVecDataForLPPhySeg packs into
        /// escape-mode records; with sub-links they are plain symbols.
        /// </summary>
        public int AddMark(DPhySeg phySeg, int markSym, int zeroSym, int serUI) {
            int retVal = 0;
            if (m_hwConfig.subLinkCnt > 1)
                retVal = phySeg.AddLPSym(markSym, serUI);
            else
                retVal = phySeg.AddLPSym(markSym, serUI, 0x400);
            if (retVal < 0)
                return retVal;
            if (m_hwConfig.subLinkCnt > 1)
                retVal = phySeg.AddLPSym(zeroSym, serUI);
            else
                retVal = phySeg.AddLPSym(zeroSym, serUI, 0x400);
            if (retVal < 0)
                return retVal;
            return 0;
        }

        /// <summary>
        /// Sends bytes as escape-mode marks, LSB first: a 1 bit as LP10 and a 0 bit as LP01, each
        /// followed by LP00. 0x01 gives one LP10 mark then seven LP01 marks. serUI 0 means
        /// m_serUI[0]; null or empty data adds nothing.
        /// </summary>
        public int AddEscData(byte[] burstData, int burstLen, bool clkIsOn, int serUI) {
            if ((burstData == null) || (burstData.Length == 0))
                return 0;

            if (serUI == 0)
                serUI = m_timing.m_serUI[0];

            DPhySeg lpPhySeg = GetCurLPPhySeg(true);

            int[] escLPStates = clkIsOn ? LPSWithClk : LPSNoClk;

            int retVal = 0;
            for (int bi = 0; bi < burstLen; bi++) {
                int burstByte = burstData[bi];
                for (int bit = 0; bit < 8; bit++) {
                    int dataBitSym = ((burstByte & 0x01) == 1) ? escLPStates[LP10] : escLPStates[LP01];
                    retVal = AddMark(lpPhySeg, dataBitSym, escLPStates[LP00], serUI);
                    if (retVal < 0)
                        return retVal;

                    burstByte = burstByte >> 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Full escape sequence: LP10 and LP01 entry marks, the 8-bit command LSB first, optional
        /// payload, then LP10 and LP11 held for m_serUI[0] to exit.
        /// </summary>
        public int AddEscBurst(int escCmd, byte[] burstData, int burstLen, bool clkIsOn) {
            int retVal;
            int lpsCmdSerUI = m_timing.m_serUI[0];

            int[] escLPStates = clkIsOn ? LPSWithClk : LPSNoClk;

            DPhySeg phySeg = GetCurLPPhySeg(true);

            retVal = AddMark(phySeg, escLPStates[LP10], escLPStates[LP00]);
            if (retVal < 0)
                return retVal;

            retVal = AddMark(phySeg, escLPStates[LP01], escLPStates[LP00]);
            if (retVal < 0)
                return retVal;
            // write escape commands
            int escModeCmd = escCmd;
            for (int cmdReadInx = 0; cmdReadInx < 8; cmdReadInx++) {
                int dataBitSym = (escModeCmd & 0x01) == 1 ? escLPStates[LP10] : escLPStates[LP01];
                retVal = AddMark(phySeg, dataBitSym, escLPStates[LP00]);
                if (retVal < 0)
                    return retVal;

                escModeCmd >>= 1;
            }

            retVal = AddEscData(burstData, burstLen, clkIsOn, 0);
            if (retVal < 0)
                return retVal;

            // close out
            if (m_hwConfig.subLinkCnt > 1)
                retVal = phySeg.AddLPSym(escLPStates[LP10], lpsCmdSerUI);
            else
                retVal = phySeg.AddLPSym(escLPStates[LP10], lpsCmdSerUI, 0x400);
            if (retVal < 0)
                return retVal;

            if (m_hwConfig.subLinkCnt > 1)
                retVal = phySeg.AddLPSym(escLPStates[LP11], lpsCmdSerUI);
            else
                retVal = phySeg.AddLPSym(escLPStates[LP11], lpsCmdSerUI, 0x400);
            if (retVal < 0)
                return retVal;

            return 0;
        }

        /// <summary>
        /// Adds an LP symbol flagged 0x200 so it is packed as a single-symbol record, with cmd in
        /// the other command bits; the symbol is masked to 12 bits (LP11_L0_WCLK is 0xFFF).
        /// </summary>
        public int AddLPSingleSymRec(int LPSym, int replCnt, int cmd) {
            DPhySeg lpPhySeg = GetCurLPPhySeg(true);
            LPSym &= LP11_L0_WCLK;

            return lpPhySeg.AddLPSym(LPSym, replCnt, 0x200 | cmd);
        }


        /// <summary>
        /// Converts serUI to HS bits (serUI / m_hsReplCnt, remainder dropped) and appends that many
        /// bits on every lane in chunks of at most 48, each chunk taken from the same bits48 value:
        /// 100 bits add 48, 48 and 4.
        /// </summary>
        public int AddBits48(DPhySeg phySeg, ulong bits48, int serUI) {
            int retVal = 0;
            int hsSymCnt = serUI / m_hsReplCnt;
            while (hsSymCnt > 0) {
                int addLen = hsSymCnt >= 48 ? 48 : hsSymCnt;
                hsSymCnt -= addLen;
                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                    retVal = phySeg.m_hsData[cmdLane].AddData( bits48, addLen);
                    if (retVal < 0)
                        return retVal;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Starts the clock with four LP symbols: control values 1, 0 and 7 in bits 8-10 over the
        /// 0xFF retry count, then LP11 with the clock on. The third hold gets an extra 10 ns,
        /// rounded down to even UI, in serializer units; ClkOnSerUI gives the total without that
        /// extra.
        /// </summary>
        public int AddClkOn() {
            int retVal;
            DPhySeg lpPhySeg = GetCurLPPhySeg(true);
            int lpx_ser_ui          = m_timing.m_serUI[0];
            int clkOnWait_ser_ui    = m_timing.m_serUI[5];
            int rxOnWait_ser_ui     = m_timing.m_serUI[6];
            int clkExit_ser_ui      = m_timing.m_serUI[8];

            int retrycnt = 0xFF;
            int clk4ctrl= (1 << 8) | retrycnt;
            int clk0ctrl= (0 << 8) | retrycnt;
            int retrycntctrl = 7 << 8 | retrycnt;

            retVal = lpPhySeg.AddLPSym(clk4ctrl, lpx_ser_ui);
            if (retVal < 0)
                return retVal;

            retVal = lpPhySeg.AddLPSym(clk0ctrl, clkOnWait_ser_ui);
            if (retVal < 0)
                return retVal;

            int rxSerUI = m_timing.m_hsReplCnt * (m_timing.TimeToUI( 10e-9 ) & ~1);  // rounds to next lowest even UI count.
            rxOnWait_ser_ui += rxSerUI;

            retVal = lpPhySeg.AddLPSym( retrycntctrl, rxOnWait_ser_ui );
            if (retVal < 0 )
                return retVal;

            retVal = lpPhySeg.AddLPSym(LP11_L0_WCLK, clkExit_ser_ui);
            if (retVal < 0)
                return retVal;

            return 0;
        }

        /// <summary>
        /// Stops the clock: LP11 with the clock on for the off-wait minus HS exit (at least
        /// SERIALIZER_CMD_REPL), a 7/0xFF control symbol for the RX-off wait shortened by 10 ns,
        /// then LP11 with the clock off. ClkOffSerUI gives the same total without the 10 ns.
        /// </summary>
        public int AddClkOff() {
            int retVal;
            DPhySeg lpPhySeg = GetCurLPPhySeg(true);
            int hsExit_ser_ui       = m_timing.m_serUI[4];
            int clkOffWait_ser_ui    = m_timing.m_serUI[9];
            int rxOffWait_ser_ui     = m_timing.m_serUI[7];
            int clkEnter_ser_ui      = m_timing.m_serUI[4];

            // The HS exit time already elapsed before this call, so only the rest of the off-wait
            // is held here.
            clkOffWait_ser_ui -= hsExit_ser_ui;

            // hold LP-11 for at least one serializer command duration
            if( clkOffWait_ser_ui < SERIALIZER_CMD_REPL )
                clkOffWait_ser_ui = SERIALIZER_CMD_REPL;

            int retrycnt = 0xFF;
            int clkoffctrl= (7 << 8) | retrycnt;

            retVal = lpPhySeg.AddLPSym(LP11_L0_WCLK, clkOffWait_ser_ui);
            if (retVal < 0)
                return retVal;

            int rxSerUI = m_timing.m_hsReplCnt * (m_timing.TimeToUI( 10e-9 ) & ~1);  // rounds to next lowest even UI count.
            rxOffWait_ser_ui -= rxSerUI;


            retVal = lpPhySeg.AddLPSym(clkoffctrl, rxOffWait_ser_ui);
            if (retVal < 0)
                return retVal;

            retVal = lpPhySeg.AddLPSym(LP11_L0 , clkEnter_ser_ui);
            if (retVal < 0)
                return retVal;
            return 0;
        }


        /// <summary>
        /// Full SOT: burst entry, HS zero and sync, with form-level CSI scrambling allowed.
        /// </summary>
        public int AddSOT(bool addClkOn) {
            return AddSOT(addClkOn, true, true, true, true, false);
        }

         /// <summary>
         /// Adds the start of transmission in parts: optional clock start; LP01 then LP00 on active
         /// lanes for the request and response times; HS zeros in an HS segment; and the sync byte,
         /// preceded by a preamble when the timing needs one. CSI scrambling starts after the sync
         /// when forced, or when the form enables it for CSI and CSIScramblingOK is set.
         /// </summary>
         public int AddSOT(bool addClkOn, bool addHSBurstEntry, bool addHSZero, bool addSync, bool CSIScramblingOK, bool forceCSIScrambling) {
             int retVal = 0;
            DPhySeg phySeg = null;

            bool doCSIScrambling = forceCSIScrambling | (G.m_pgForm.m_isCSI & G.m_pgForm.m_enableCSIScrambling & CSIScramblingOK);

            if (addClkOn) {
                retVal = AddClkOn();
                if (retVal < 0)
                    return retVal;
            }

            if (addHSBurstEntry) {
                phySeg = GetCurLPPhySeg(true);
                int hsrqSerUI = m_timing.m_serUI[0];
                int hsrqRespSerUI = m_timing.m_serUI[1];
                retVal = phySeg.AddActLPSym(LP01, hsrqSerUI);
                if (retVal < 0)
                    return retVal;
                retVal = phySeg.AddActLPSym(LP00, hsrqRespSerUI);
                if (retVal < 0)
                    return retVal;
            }

            if (addHSZero) {
                // Adjust HS-0 duration by extra clk-on/clk-off time to avoid
                // clock inversion caused by LP-00 counter retry limits.
                int adjust_ui = 0;
                phySeg = GetCurPhySeg();
                // The extra time is added only when the HS zero follows an LP segment.
                if ((phySeg != null) && (phySeg.m_HSSeg == false)) {
                    adjust_ui = m_timing.m_hsReplCnt * (m_timing.TimeToUI(10e-9) & ~1);  // rounds to next lowest even UI count.
                }

                int hszSerUI = m_timing.m_serUI[2];
                hszSerUI += adjust_ui;

                phySeg = GetCurHSPhySeg(true);
                retVal = AddBits48(phySeg, 0, hszSerUI);
            }

            if (addSync) {
                phySeg = GetCurHSPhySeg(true);
                // With a preamble, alternating bits for m_serUI[16] and one 0xFF byte per lane
                // come before the sync byte.
                if( m_timing.NeedPreamble()) {
                    retVal = AddBits48(phySeg, (ulong)0x555555555555, m_timing.m_serUI[16]);
                    if (retVal < 0)
                        return retVal;

                    for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                        retVal = phySeg.m_hsData[cmdLane].AddDataByte((byte)0xFF);
                        if (retVal < 0)
                            return retVal;
                    }
                }

                // Scrambling start is recorded per lane after the sync byte, so the sync itself
                // stays unscrambled.
                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                    retVal = phySeg.m_hsData[cmdLane].AddDataByte((byte)0xB8);
                    if (retVal < 0)
                        return retVal;

                    if (doCSIScrambling)
                        phySeg.m_hsData[cmdLane].RecordCSIStartScrambleInx();
                }
            }

            return retVal;
        }

        public int AddEOT(bool addClkOff) {
            return AddEOT(true, true, addClkOff);
        }


        /// <summary>
        /// Ends HS transmission. After any pending CSI scrambling, the trail fills lanes with their
        /// trail byte until the lane cursor is back at 0, pads lanes to an equal even bit count
        /// with trail bits, and holds the trail for the trail time minus 10 ns. Then a new LP
        /// segment starts at LP11 with the clock, followed by an optional clock stop.
        /// </summary>
        public int AddEOT(bool addHSTrail, bool addHSBurstExit, bool addClkOff) {
            int retVal;
            int hseSerUI = m_timing.m_serUI[3];
            int hseLPSerUI = m_timing.m_serUI[4];
            DPhySeg phySeg = GetCurHSPhySeg(true);

            phySeg.ScrambleCSIDataIfReq();

            if (addHSTrail) {
                byte[] hseFinalBits = phySeg.HSTrailState();
                // put HS lanes in sync before holding HSTrail state...
                while (true) {
                    int actLaneInx = phySeg.CurLane();
                    if (actLaneInx == 0)
                        break;
                    phySeg.AddHSDataByte(hseFinalBits[actLaneInx]);
                }

                int[] symCnts = new int[4];
                int maxSymCnt = 0;

                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                    symCnts[cmdLane] = phySeg.GetSymCnt(cmdLane);
                    if (symCnts[cmdLane] > maxSymCnt)
                        maxSymCnt = symCnts[cmdLane];
                }

                // The longest lane is rounded up to even because BuildVecDataForHSPhySeg refuses
                // odd bit counts.
                if ((maxSymCnt & 0x01) == 0x01)
                    maxSymCnt += 1;

                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                    int extraSymCnt = maxSymCnt - symCnts[cmdLane];
                    if (extraSymCnt > 0) {
                        phySeg.AddHSBit((int)hseFinalBits[cmdLane], extraSymCnt, cmdLane );
                    }
                }

                // clear out final HS symbols to HSTrail
                int clrTime = m_hsReplCnt * (m_timing.TimeToUI(1e-8) & ~1);  // adjust to next lowest even UI count.
                hseSerUI -= clrTime;

                // The trail is sent as whole bytes plus a remainder: 35 bits become four 8-bit
                // chunks and 3 bits.
                int hseHSSymRepl = hseSerUI / m_hsReplCnt;
                int fullWordLen = hseHSSymRepl / 8;
                int leftOver = hseHSSymRepl & 0x07;

                for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                    for (int i = 0; i < fullWordLen; i++) {
                        phySeg.m_hsData[cmdLane].AddData((int)hseFinalBits[cmdLane], 8);
                    }
                    phySeg.m_hsData[cmdLane].AddData((int)hseFinalBits[cmdLane], leftOver);
                }
            }

            if (addHSBurstExit) {
                phySeg = NewPhySeg(false);
                retVal = phySeg.AddLPSym(LP11_L0_WCLK, hseLPSerUI, 0);
                if (retVal < 0)
                    return retVal;
            }

            if (addClkOff) {
                retVal = AddClkOff();
                if (retVal < 0)
                    return retVal;
            }

            return 0;
        }

        /// <summary>
        /// Returns -1 when the current segment is not HS.
        /// </summary>
        public int GetLastHSState(ref byte[] lastHSState) {
            DPhySeg segptr = GetCurHSPhySeg(false);
            if (segptr == null)
                return -1;

            lastHSState = segptr.LastHSState();
            return 0;
        }

        /// <summary>
        /// Each lane holds its own trail bit for bitCnt bits.
        /// </summary>
        public int AddHoldHSTrail(byte[] HSTrailState, int bitCnt) {
            DPhySeg phySeg = GetCurHSPhySeg(true);
            int retVal = 0;
            for (int cmdLane = 0; cmdLane < m_hwConfig.laneCnt; cmdLane++) {
                retVal = phySeg.AddHSBit((int)HSTrailState[cmdLane], bitCnt, cmdLane );
                if (retVal < 0)
                    return retVal;
            }
            return 0;
        }

        /// <summary>
        /// Empty data with both or neither of SOT and EOT adds nothing; empty data with only one of
        /// them still adds that framing.
        /// </summary>
        public int AddHSBurst(byte[] burstData, int burstLen, bool addSOT, bool addEOT) {
            if (burstLen == 0)
                if (((addSOT == true) && (addEOT == true)) || ((addSOT == false) && (addEOT == false)))
                    return 0;

            if (addSOT)
                AddSOT(false);
            int retVal = GetCurHSPhySeg(true).AddHSData(burstData, burstLen);
            if (retVal < 0)
                return retVal;
            if (addEOT)
                AddEOT(false);
            return 0;
        }

        /// <summary>
        /// Overload that discards the insert length.
        /// </summary>
        public int AddSerLPDelay(int LPSym, int serUICnt, int symCmd, bool clkIsOn) {
            int dummyVar = 0;
            return AddSerLPDelay(LPSym, serUICnt, symCmd, clkIsOn, ref dummyVar);
        }

        /// <summary>
        /// Holds LPSym for serUICnt with symCmd. 0 adds nothing; less than SERIALIZER_CMD_REPL is
        /// an error. With the insert bit 0x10 the length is reported through maxInsertSerUICnt. The
        /// clock field is forced on, or masked off with LP11_L0.
        /// </summary>
        public int AddSerLPDelay(int LPSym, int serUICnt, int symCmd, bool clkIsOn, ref int maxInsertSerUICnt) {
            if (serUICnt == 0)
                return 0;

            DPhySeg lpPhySeg = GetCurLPPhySeg(true);

            if (serUICnt < SERIALIZER_CMD_REPL)
                return ERR.RErr(-1, string.Format("Replication count too small in AddSerLPDelay ({0}). Must be at least {1}.",
                                                    serUICnt, SERIALIZER_CMD_REPL));

            if ((symCmd & 0x10) != 0)
                maxInsertSerUICnt = serUICnt;

            if (clkIsOn)
                LPSym = (LPSym & 0xFF) | CLK_ON;
            else
                LPSym &= LP11_L0;

            return lpPhySeg.AddLPSym(LPSym, serUICnt, symCmd);
        }

        // Control info, shared with G.mainFrm
        public int m_packedLPReplCnt = 1;
        /// <summary>
        /// Serializer UI per HS UI; serializer lengths divide by it to get HS bits and record
        /// counts.
        /// </summary>
        public int m_hsReplCnt = 1;
        /// <summary>
        /// Generated segments in time order. The last is current and receives new symbols;
        /// GetCurLPPhySeg and GetCurHSPhySeg start a new one when the kind changes.
        /// </summary>
        public List<DPhySeg> m_phySegs = new List<DPhySeg>();

        public DPhyTiming m_timing;
        public HWConfig m_hwConfig = new HWConfig();

        /// <summary>
        /// Builds a configuration with the given lane and sub-link counts and default timing, then
        /// clears all output through Init.
        /// </summary>
        public DPhyData(int laneCnt, int subLinkCnt, double hsBitRate, double lpFreq) {
            m_hwConfig = new HWConfig();
            m_hwConfig.laneCnt = laneCnt;
            m_hwConfig.subLinkCnt = subLinkCnt;
            m_timing = new DPhyTiming("Default", hsBitRate, lpFreq);
            Init(m_timing, m_hwConfig);
        }

        /// <summary>
        /// Starts with the same timing and configuration as src; its segments and data are not
        /// taken over.
        /// </summary>
        public DPhyData(DPhyData src) {
            Init(src.m_timing, src.m_hwConfig);
        }

        public void Init() {
            Init(m_timing, m_hwConfig);
        }

        /// <summary>
        /// Recomputes link parameters and discards all segments and packed data.
        /// </summary>
        public void Init(DPhyTiming timing, HWConfig hwConfig) {
            SetLinkParams(hwConfig, timing.m_hsBitRate, timing.m_lpFreq, timing);
            m_phySegs.Clear();
            m_vecData = null;
            GC.Collect();
        }

        public DPhySeg GetCurPhySeg() {
            if (m_phySegs.Count == 0)
                return null;
            return m_phySegs[m_phySegs.Count - 1];
        }

        /// <summary>
        /// Returns the current LP segment, starting a new one when the current is HS, missing, or
        /// its m_lpData is longer than 1 &lt;&lt; 24; with enableNew false it returns null instead.
        /// </summary>
        public DPhySeg GetCurLPPhySeg(bool enableNew) {
            DPhySeg seg = GetCurPhySeg();

            if ((seg != null) && (seg.m_HSSeg == false) && (seg.m_lpData.Length > (1<<24)))
                seg = null;
                
            if ((seg == null) || (seg.m_HSSeg == true))
                return enableNew ? NewPhySeg(false) : null;

            return seg;
        }

        /// <summary>
        /// Returns the current HS segment, starting a new one when the current is LP or missing;
        /// with enableNew false it returns null instead.
        /// </summary>
        public DPhySeg GetCurHSPhySeg(bool enableNew) {
            DPhySeg seg = GetCurPhySeg();

            if ((seg == null) || (seg.m_HSSeg == false))
                return enableNew ? NewPhySeg(true) : null;

            return seg;
        }

        /// <summary>
        /// Closes the current segment and starts the new one at its serializer-UI position so time
        /// continues across segments.
        /// </summary>
        public DPhySeg NewPhySeg(bool HSSeg) {
            int iniSerUI = 0;
            DPhySeg curSeg = GetCurPhySeg();
            if (curSeg != null) {
                iniSerUI = curSeg.GetSerUIPos(0);
                curSeg.Close();
            }

            DPhySeg seg;
            if (HSSeg)
                seg = new DPhySeg(m_hwConfig.laneCnt, iniSerUI, m_hsReplCnt, INITIAL_HS_SEG_SIZE);
            else
                seg = new DPhySeg(m_hwConfig.laneCnt, iniSerUI, INITIAL_LP_SEG_SIZE);
            m_phySegs.Add(seg);
            return seg;
        }

        // Always starts a new HS segment, even if the current one is HS
        public DPhySeg NewHSPhySeg() {
            int iniSerUI = 0;
            DPhySeg curSeg = GetCurPhySeg();
            if (curSeg != null) {
                iniSerUI = curSeg.GetSerUIPos(0);
                curSeg.Close();
            }

            DPhySeg seg = new DPhySeg(m_hwConfig.laneCnt, iniSerUI, m_hsReplCnt, INITIAL_HS_SEG_SIZE);
            m_phySegs.Add(seg);
            return seg;
        }

        public int GetSerUIPos() {
            return GetSerUIPos(0);
        }

        public int GetSerUIPos(int laneInx) {
            DPhySeg seg = GetCurPhySeg();
            if (seg != null)
                return seg.GetSerUIPos(laneInx);
            return 0;
        }

        public bool IsAligned() {
            DPhySeg seg = GetCurPhySeg();
            return (seg == null) || seg.IsAligned();
        }

        public int UIInPeriod(double period) {
            return m_timing.TimeToUI(period);
        }

        /// <summary>
        /// Total of the SOT parts as AddSOT emits them: request, response, HS zero and one sync
        /// byte (8 UI), plus the preamble and its extra byte when needed; clock start and the
        /// HS-zero adjustment are not included.
        /// </summary>
        public int SOTSerUI() {
            int serUI = m_timing.m_serUI[0] + m_timing.m_serUI[1] + m_timing.m_serUI[2] + 8 * m_timing.m_hsReplCnt;
            if (m_timing.NeedPreamble())
                serUI += m_timing.m_serUI[16] + 8 * m_timing.m_hsReplCnt;
            return serUI;
        }

        public int EOTSerUI() {
            return m_timing.m_serUI[4] + m_timing.m_serUI[3];
        }

        /// <summary>
        /// Same parts as AddClkOn without its extra 10 ns.
        /// </summary>
        public int ClkOnSerUI() {
            int lpx_ser_ui = m_timing.m_serUI[0];
            int clkOnWait_ser_ui = m_timing.m_serUI[5];
            int rxOnWait_ser_ui = m_timing.m_serUI[6];
            int clkExit_ser_ui = m_timing.m_serUI[8];
            return lpx_ser_ui + clkOnWait_ser_ui + rxOnWait_ser_ui + clkExit_ser_ui;
        }

        /// <summary>
        /// Same parts as AddClkOff without its 10 ns reduction.
        /// </summary>
        public int ClkOffSerUI() {
            int hsExit_ser_ui = m_timing.m_serUI[4];
            int clkOffWait_ser_ui = m_timing.m_serUI[9];
            int rxOffWait_ser_ui = m_timing.m_serUI[7];
            int clkEnter_ser_ui = m_timing.m_serUI[4];
            clkOffWait_ser_ui -= hsExit_ser_ui;
            if (clkOffWait_ser_ui < SERIALIZER_CMD_REPL)
                clkOffWait_ser_ui = SERIALIZER_CMD_REPL;
            return clkOffWait_ser_ui + rxOffWait_ser_ui + clkEnter_ser_ui;
        }

        /// <summary>
        /// The UI forms divide the serializer totals by m_hsReplCnt.
        /// </summary>
        public int SOTEOTUI() {
            return SOTEOTSerUI() / m_timing.m_hsReplCnt;
        }

        public int SOTEOTSerUI() {
            return SOTSerUI() + EOTSerUI();
        }

        public int ClkOnOffUI() {
            return ClkOnOffSerUI() / m_timing.m_hsReplCnt;
        }

        public int ClkOnOffSerUI() {
            return ClkOnSerUI() + ClkOffSerUI();
        }

        public void SetMasterSlaveSync(bool sync) {
            m_hwConfig.masterSlaveSync = sync;
        }

        public int UpdateLinkParams( double lpClkFreq, DPhyTiming timing) {
            SetLinkParams(m_hwConfig, m_timing.m_hsBitRate, lpClkFreq, timing);
            return 0;
        }

        /// <summary>
        /// Replaces the configuration with a new HWConfig built from hwConfig, derives m_hsReplCnt
        /// from the bit rate, sets SERIALIZER_CMD_REPL and m_packedLPReplCnt, and builds new timing
        /// from timing.
        /// </summary>
        public int SetLinkParams(HWConfig hwConfig, double hsBitRate, double lpClkFreq, DPhyTiming timing) {
            m_hwConfig = new HWConfig(hwConfig);

            m_hsReplCnt = DPhyGenInst.GetBitRateRepl(hsBitRate);
            // Replication 96 gives 192; any other gives 96.
            if (m_hsReplCnt == 96)
                SERIALIZER_CMD_REPL = 2 * (int)m_hsReplCnt;
            else
                SERIALIZER_CMD_REPL = 96;

            // LP period in UI rounded up to even: 1.5e9 bit/s and 20 MHz give 75, so (75 + 1) & ~1
            // = 76 UI.
            int tLPs = ((int)(hsBitRate / lpClkFreq + 1)) & ~0x01;      // round up to next even UI count
            m_packedLPReplCnt = tLPs * (int)m_hsReplCnt;

            m_timing = new DPhyTiming("User", hsBitRate, lpClkFreq, timing);

            return 0;
        }

        /// <summary>
        /// Estimates records as one per segment plus its symbols divided by capacity: 8 LP symbols,
        /// or 192, 96, 48, 48 HS symbols for 1 to 4 lanes.
        /// </summary>
        public int EstRecCnt() {
            DPhySeg phySeg;
            int[] maxSymsPerRecArray = { 192, 96, 48, 48};
            int maxHSSymCnt = maxSymsPerRecArray[m_hwConfig.laneCnt - 1];

            int maxLPSymCnt = 8;

            int estRecCnt = 0;
            for (int phySegInx = 0; phySegInx < m_phySegs.Count; phySegInx++) {
                phySeg = m_phySegs[phySegInx];
                if (phySeg.m_HSSeg)
                    estRecCnt += 1 + (phySeg.SymCnt() / maxHSSymCnt);
                else
                    estRecCnt += 1 + (phySeg.SymCnt() / maxLPSymCnt);
            }
            return estRecCnt;
        }

        public bool NextSegIsLP(int phySegInx) {
            return ((phySegInx < m_phySegs.Count-1) && (m_phySegs[phySegInx + 1].m_HSSeg == false));
        }

        public bool PrevSegIsLP(int phySegInx) {
            return ((phySegInx > 0) && (m_phySegs[phySegInx - 1].m_HSSeg == false));
        }

        /// <summary>
        /// Merges a record into another for multi-link output, choosing by rec1's type field (byte
        /// 30 bits 4-5). LP: the lane-0 state of each 12-bit symbol, or lanes 0-1 when laneCnt is
        /// 2, goes to rec2 starting at lane dstLPLaneStart. HS: laneCnt 6-byte lane words are
        /// copied to rec2 at word dstHSLaneStart. Packed LP is refused.
        /// </summary>
        public static int MergeRec(byte[] rec1, int recInx1, 
                                    int dstLPLaneStart, int dstHSLaneStart, int laneCnt,
                                    byte[] rec2, int recInx2, bool packLane1) {

            int addrRecType = 30;
            int bitPosRecType = 4;

            int cmdType = (rec1[recInx1+addrRecType] >> bitPosRecType) & 0x03;

            if (cmdType == 0) {
                // copy the LP symbols into destination records in proper lanes...
                Int64 mask = 0;
                Int64 sftMask = 0;
                Int64 sym = (laneCnt == 2) ? 0x0F : 0x03;

                int dstSymStart = 2*dstLPLaneStart;
                Int64 sftSym = sym << dstSymStart;
                for (int i1 = 0; i1 < 4; i1++) {
                    mask |= (sym << (12 * i1));
                    sftMask |= (sftSym << (12 * i1));
                }
                addrRecType = 0;

                // Two passes of 48 bits at bytes 0 and 6 cover 4 symbols each; dstLPLaneStart 2
                // shifts the copied states by 4 bits and clears only those bits in rec2.
                for (; addrRecType <= 6; addrRecType += 6) {
                    Int64 clrVal1 = (BitConverter.ToInt64(rec1, recInx1 + addrRecType) & mask);
                    Int64 clrVal2 = (BitConverter.ToInt64(rec2, recInx2 + addrRecType) & ~sftMask);
                    clrVal2 |= (clrVal1 << dstSymStart);
                    ExtensionMethods.SetBytes(rec2, BitConverter.GetBytes(clrVal2), recInx2 + addrRecType, 6);
                }
            }
            else if (cmdType == 1) {
                // move 
                if (packLane1) {
                    // packLane1 moves word 2 into slot 1 in both records before the copy.
                    for (int i1 = 0; i1 < 6; i1++) {
                        rec1[recInx1 + 6 + i1] = rec1[recInx1 + 12 + i1];
                        rec2[recInx2 + 6 + i1] = rec2[recInx2 + 12 + i1];
                    }
                }
 
                for (int i1 = 0; i1 < 6 * laneCnt; i1++) {
                    rec2[recInx2 + 6 * dstHSLaneStart + i1] = rec1[recInx1 + i1];
                }
            }
            else
                return ERR.RErr(-1, "MergeRec: PACKED_LP record type not supported.");
            return 0;
        }
    }
}
