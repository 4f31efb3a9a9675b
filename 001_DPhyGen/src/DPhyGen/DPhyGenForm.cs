/*
 * Runs RPC scripts and turns their commands into calls. ProcessRPCScript takes a script from a
 * file or an inline string, splits it into lines and hands each line to ProcessRPCScriptLine. It
 * stops at the first negative result or when an abort is requested. GetRPCCmdArgTypes and
 * GetRPCCmdArgTypesForNonPktCmd map a numeric command code to a template object array: slot 0
 * holds the code and the other slots hold boxed defaults that show each argument's type.
 * ParseComplete dispatches a filled array to an RPCScript wrapped around ProcessRPCCmd. Errors
 * travel as negative return codes, with their text kept in ERR, and flags such as m_runningScript,
 * m_macro and m_definingRPCMacro are form state that the script path reads, changes and restores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;
using CyUSB;
using DPhyGenCtlRPC;          //used for script (see ProcessRPCScript())
using BelriTia;

namespace DPhyGen
{
    internal partial class DPhyGenForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Three distinct values for the active-links setting; the names tell whether only the
        /// master, only the slave or both are meant.
        /// </summary>
        public const int ACT_LINKS_MASTER_ONLY = 0;
        public const int ACT_LINKS_SLAVE_ONLY = 1;
        public const int ACT_LINKS_MASTER_SLAVE = 2;
        /// <summary>
        /// Default TCP port for reaching the slave by RPC; it is a public mutable field, so it can
        /// be changed before it is used.
        /// </summary>
        public int m_slaveRPCPort = 60965;

        public const int OPT_ONE_CHUNK_PER_PACKET = 100;

        public bool m_slaveConnected = false;
        public int m_slaveSerNum;
        public bool m_slaveGUIVisible;
        public Process m_slaveProcess;

        public bool m_colorsSaved;
        public Color m_saveFormBgClr;
        public Color m_saveButtonBgClr;

        public string m_eMsg = "";
        public string m_sMsg = "";

        public const string UNASSIGNED = "<unassigned>";
        public const int CMD_FILE_VERSION = 50;

        public const string AssignCurCmdString = "Assign Current Cmd";
        public const string RemAsnString = "Remove Assignment";
        public const string RemAllAsnOnPageString = "Remove All Assignments on Current Cmd Page";
        public const string RemAllAsnString = "Remove All Assignments on All Cmd Pages";
        public const string ViewCurCmdString = "View Current Cmd";
        public const string EditCurCmdString = "Edit Current Cmd";
        public const string SetTooltipString = "Set Button Tooltip";

        /// <summary>
        /// BUTTON_TOTAL_COUNT is written as a literal but equals BUTTON_PAGES times BUTTON_COUNT (4
        /// × 30 = 120), so changing either of those two requires changing it by hand.
        /// </summary>
        public const int BUTTON_PAGES = 4;
        public const int BUTTON_COUNT = 30;
        public const int BUTTON_TOTAL_COUNT = 120;
        public const int BUTTON_HMARGIN = 10;
        public const int BUTTON_HGAP = 5;
        public const int BUTTON_VMARGIN = 6;
        public const int BUTTON_VGAP = 2;

        public const string NEW_CMD_NAME = "<New Cmd>";

        internal DSIToPG m_dsiToPG;
        internal DPhyGenInst m_inst;
        internal DPhyPkt m_dphyPkt;

        public bool m_modified = false;
        public bool m_cmdModified = false;

        public bool m_debug = true;

        private bool m_sendingCmd;
        private int m_scriptNestLevel;
        private bool m_setupSinceLastCmd;
        private Cmd m_previousCmd = null;
        public bool m_previousCmdIsVideo = false;
        public double m_previousCmdHSBitRate = 0.0;

        public bool m_allowAutoDisconnect = false;
        public bool m_errorConnection = false;
        public bool m_enableEoTp = true;
        public bool m_loopInHSOnly = false;
        public bool m_applyEoTpToLPDT = false;
        public bool m_disableEventTimeout = false;
        public bool m_sortCmdList = true;

        public bool m_insertOK;

        public bool m_loop;
        public int m_loopCnt;

        public bool m_autoSendPPS = true;
        public bool m_clkOnBeforeCmd = false;
        public bool m_clkOffAfterHSBurst = true;

        public bool m_runPGOnExtEvt = true;
        public bool m_rawIsBayer = false;
        public bool m_enableHoldTrailTestMode = false;
        public bool m_sendBTAOnAllActiveLanes = true;
        public bool m_suppressStopPGMsg = false;
        public bool m_suppressDiscardCmdMsg = false;
        public bool m_suppressDiscardTimingMsg = false;
        public bool m_dontAskForMacroCompCmdNames = false;
        public bool m_suppressReplaceCmdMsg = false;

        /// <summary>
        /// The default of 0 for both fields is the first entry of their selection lists, as the
        /// trailing comments describe.
        /// </summary>
        public int m_bayerType = 0; // Raw8 at 640x480@20fps
        public int m_standard = 0; // MIPI DPHY 1.2
        public bool m_enableDSIScrambling = true;
        public bool m_enableCSIScrambling = false;
        public bool m_isCSI = true;
        
        public bool m_wmQuantToLineLenMultiple = true;
        public double m_wmPartInterval = 1e-3;
        public int m_wmRGBBitOrder = 0; // 0 = MSB_RGB, 1 = LSB_RGB

        public bool m_sortFrameTimings = true;
        public bool m_sortDPhyTimings = true;
        public bool m_sortDSCConfigs = true;

        private bool m_lock;
        private bool m_initialized;
        private bool m_runningScript;

        private bool m_abortEnabledProcessing;

        private System.Windows.Forms.Button m_currentButton;
        public bool m_compressExceptionUsePred1 = false;
        public const int MAX_ARGS = 10;
        public bool m_macro;
        public bool m_definingRPCMacro;
        public bool m_macroChanged;
        private List< Cmd > m_macroCmdList;
        private List< Cmd > m_macroROCmdList;
        private Cmd m_RPCMacro;
        /// <summary>
        /// Each TOKEN_TYPE value is a distinct single bit from 0x1 up to 0x200000, so several types
        /// can be ORed into one mask and tested with a bitwise AND; for example SUBLINK | MASTER
        /// gives 0x1 | 0x8 = 0x9.
        /// </summary>
        public const int USER_FRAME_CNT = 4;
        public const int TOKEN_TYPE_SUBLINK = 0x1;
        public const int TOKEN_TYPE_DT_MODE = 0x2;
        public const int TOKEN_TYPE_MIPI_STANDARD = 0x4;
        public const int TOKEN_TYPE_MASTER = 0x8;
        public const int TOKEN_TYPE_3D_PARAM = 0x10;
        public const int TOKEN_TYPE_3D_MODE = 0x20;
        public const int TOKEN_TYPE_3D_FORMAT = 0x40;
        public const int TOKEN_TYPE_OPTION = 0x80;
        public const int TOKEN_TYPE_IMAGE_DECODE_FORMAT = 0x100;
        public const int TOKEN_TYPE_CONTENTION_TYPE = 0x200;
        public const int TOKEN_TYPE_MIPI_STANDARD_OFFSET = 0x400;
        public const int TOKEN_TYPE_CPHY_PARAMETER_TYPE = 0x800;
        public const int TOKEN_TYPE_DPHY_PARAMETER_TYPE = 0x1000;
        public const int TOKEN_TYPE_CPHY_SEQ_TYPE = 0x2000;
        public const int TOKEN_TYPE_TRIG_CMD_TYPE = 0x4000;
        public const int TOKEN_TYPE_BLANKING_MODE = 0x8000;
        public const int TOKEN_TYPE_SEND_MIPI_CMD = 0x10000;
        public const int TOKEN_TYPE_DUAL_INTERFACE_MODE = 0x20000;
        public const int TOKEN_TYPE_ACTIVE_LINKS = 0x40000;
        public const int TOKEN_TYPE_LR_ORDER = 0x80000;
        public const int TOKEN_TYPE_RPC_CMD = 0x100000;
        public const int TOKEN_TYPE_WM_RGB_BIT_ORDER = 0x200000;

        private string m_scriptRecordFn;
        private RPCServer m_RPCServer;
        private int m_RPCTarget;
        private int m_RPCPort;
        private bool m_RPCEnable;
        private bool m_RPCInProgress;
        private ConfigDlg m_RPCConfigDlg;
        public bool m_sendingBinaryCmd;

        /// <summary>
        /// NO_ARGS is -1 so that it can't collide with the argument-shape codes 0 to 7 that follow;
        /// each name spells out the count and types of the arguments it stands for.
        /// </summary>
        public const int NO_ARGS = -1;
        public const int DUAL_INT_FLOAT = 0;
        public const int SINGLE_FLOAT = 1;
        public const int SINGLE_BOOL = 2;
        public const int SINGLE_INT = 3;
        public const int SINGLE_STRING = 4;
        public const int DUAL_INT = 5;
        public const int DUAL_STRING = 6;
        public const int STRING_INT = 7;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Translate script cmd strings to cmd codes
        /// </summary>
        /// <param name="token">syntactic structure defined in RPCCmds.cs</param>
        /// <returns>cmd code</returns>
        public int GetRPCScriptCmdCode(String token)
        {
            // Receives the boxed value of the matching field when the lookup succeeds.
            object code = null;
            // Uppercasing means a script may write the token in any case, e.g. "pg_abort" and
            // "PG_ABORT" request the same name.
            token = token.ToUpper();

            // The lookup runs against a fresh RPCCmds instance, and the found value is unboxed
            // straight to int, so a matching field of any type other than int would throw an
            // InvalidCastException here.
            if (Util.FindFieldValueInClass(new RPCCmds(), token, ref code))
            {
                return (int)code;
            }

            // -3 signals an unknown command name; GetRPCScriptDefsCode signals a miss with -1
            // instead, so callers must check each against its own value.
            return -3;
        }

        /// <summary>
        /// Translate script defs strings to cmd defs codes
        /// </summary>
        /// <param name="token">syntactic structure defined in RPCCmds.cs</param>
        /// <returns>cmd defs code</returns>
        public int GetRPCScriptDefsCode(string token)
        {
            // Works like GetRPCScriptCmdCode but searches the fields of RPCDefs instead of
            // RPCCmds.
            object code = null;
            token = token.ToUpper();

            if (Util.FindFieldValueInClass(new RPCDefs(), token, ref code))
            {
                return (int)code;
            }

            // -1 marks a name with no matching definition.
            return -1;
        }

        public bool InitDefaultArgs(int cmdCode, int argCnt, object[] args) {
        
            return false;
        }


        /// <summary>
        /// Places the arguments of a non-packet command into the argument slots of a standard command.
        /// </summary>
        /// <param name="args">Arguments as a list</param>
        /// <returns>return int status: -1, error, 0, success</returns>
        public int TranslateRPCCmdArgTypesForNonPktCmd(ref Object[] args)
        {
            int bta;   // slot of the first int argument
            int str;   // slot of the string argument
            int data;  // slot of the byte array argument
            Object[] rpcCmd;

            // These are fixed indices into the 11-slot layout that GetRPCCmdArgTypes builds for
            // command code 1, where slot 6 is labelled INFO1, slot 9 LP CODE and slot 10 the byte
            // array.
            bta = 6;
            str = 9;
            data = 10;

            // The result always starts from the code-1 template, so the rewritten array has 11
            // slots with 1 in slot 0, and ParseComplete will route it to MIPICmd.
            rpcCmd = GetRPCCmdArgTypes(1);

            // A null or empty array is rejected before anything is copied, and the caller's array
            // is left unchanged.
            if (args == null || args.Length == 0)
            {
                return -1;
            }

            // The first argument always lands in slot 1, whatever its type.
            rpcCmd[1] = args[0];

            // Only the first shape that matches is applied. For example, args {5, 7} give slot 1 =
            // 5 and slot 6 = 7, and args {5, 7, 8} also fill slot 7 with 8.
            if ((args.Length == 2) && (args[1] is int))
            {
                rpcCmd[bta] = args[1];
            }
            else if ((args.Length == 3) && (args[1] is int) && (args[2] is int))
            {
                rpcCmd[bta] = args[1];
                rpcCmd[bta + 1] = args[2]; 
            }
            else if ((args.Length == 4) && (args[1] is int) && (args[2] is int) && (args[3] is int))
            {
                rpcCmd[bta] = args[1];
                rpcCmd[bta + 1] = args[2];
                rpcCmd[bta + 2] = args[3];
            }
            else if ((args.Length == 2) && (args[1] is string))
            {
                rpcCmd[str] = args[1];
            }
            else if ((args.Length == 3) && (args[1] is int) && (args[2] is byte[]))
            {
                rpcCmd[bta] = args[1];
                rpcCmd[data] = args[2];
            }

            // Any other shape leaves every slot after slot 1 at its template default, and 0 is
            // still returned; the caller's reference now points at the new array.
            args = rpcCmd;


            return 0;
        }


        /// <summary>
        /// Returns a template for the listed non-packet commands, with the code in slot 0 and boxed
        /// defaults after it, or null for any code not listed here.
        /// </summary>
        public object[] GetRPCCmdArgTypesForNonPktCmd(int nonPktCmd)
        {
            Object[] types = null;

            // These codes take no arguments, so the template holds only the code.
            if (258 == nonPktCmd ||
                260 == nonPktCmd ||
                261 == nonPktCmd ||
                262 == nonPktCmd ||
                263 == nonPktCmd ||
                268 == nonPktCmd ||
                269 == nonPktCmd ||
                270 == nonPktCmd ||
                277 == nonPktCmd ||
                291 == nonPktCmd ||
                289 == nonPktCmd)
            {
                types = new Object[1];
                types[0] = nonPktCmd;
            }
            else if (264 == nonPktCmd ||
                266 == nonPktCmd ||
                272 == nonPktCmd ||
                285 == nonPktCmd ||
                288 == nonPktCmd)
            {
                types = new Object[2];
                types[0] = nonPktCmd;
                types[1] = 0;
            }
            else if (265 == nonPktCmd ||
                276 == nonPktCmd ||
                286 == nonPktCmd ||
                287 == nonPktCmd ||
                278 == nonPktCmd ||
                279 == nonPktCmd ||
                280 == nonPktCmd)
            {
                types = new Object[3];
                types[0] = nonPktCmd;
                types[1] = 0;
                types[2] = 0;
            }
            else if (275 == nonPktCmd)
            {
                types = new Object[4];
                types[0] = nonPktCmd;
                types[1] = 0;
                types[2] = 0;
                types[3] = 0;
            }
            else if (282 == nonPktCmd || 
                281 == nonPktCmd)
            {
                types = new Object[3];
                types[0] = nonPktCmd;
                types[1] = 0; //placeholder for int
                types[2] = new byte[1];
            }
            else if (290 == nonPktCmd || 
                284 == nonPktCmd || 
                509 == nonPktCmd)
            {
                types = new Object[2];
                types[0] = nonPktCmd;
                types[1] = "";
            }
            return types;
        }

        /// <summary>
        /// Returns the template for a command code, or null for an unknown code. Slot 0 holds the
        /// code, and each later slot holds a default whose runtime type (int 0, float 0f, bool
        /// false, "", or a one-byte array) shows what the argument must be. ParseComplete relies on
        /// these lengths and slot types when it casts.
        /// </summary>
        public Object[] GetRPCCmdArgTypes(int cmdCode)
        {            
            Object[] types = null;

            if (cmdCode == 1)
            {
                // Layout for code 1: ten argument slots, with a string in slot 9 and a byte array
                // in slot 10, which ParseComplete reads in this order.
                types = new Object[11];
                types[0] = cmdCode; //cmd code
                types[1] = 0;       //VC
                types[2] = 0;       //DT / STATUS
                types[3] = 0;       //WC_LSB
                types[4] = 0;       //WC_MSB / MD
                types[5] = 0;       //IF
                types[6] = 0;       //INFO1
                types[7] = 0;       //INFO2
                types[8] = 0;       //ECC
                types[9] = "";      //LP CODE
                types[10] = new byte[1]; //Byte array
            }
            else if (cmdCode == 2)
            {
                // Code 2 has the same fields as code 1 but inserts a name string at slot 1, so
                // every later field moves up by one slot.
                types = new Object[12];
                types[0] = cmdCode; //cmd code
                types[1] = ""; //cmd name
                types[2] = 0; //VC
                types[3] = 0; //DT / STATUS
                types[4] = 0; //WC_LSB
                types[5] = 0; //WC_MSB / MD
                types[6] = 0; //IF
                types[7] = 0; //INFO1
                types[8] = 0; //INFO2
                types[9] = 0; //ECC
                types[10] = ""; //LP CODE
                types[11] = new byte[1]; //ByteArray
            }
            else if (cmdCode == 4)
            {
                // Code 4 holds twelve int slots, then a string, then a byte array; ParseComplete
                // passes them to ImpairedMIPICmd in slot order.
                types = new Object[15];
                types[0] = cmdCode; 
                types[1] = 0; //placeholder int
                types[2] = 0; //placeholder int
                types[3] = 0; //placeholder int
                types[4] = 0; //placeholder int
                types[5] = 0; //placeholder int
                types[6] = 0; //placeholder int
                types[7] = 0; //placeholder int
                types[8] = 0; //placeholder int
                types[9] = 0; //placeholder int
                types[10] = 0; //placeholder int
                types[11] = 0; //placeholder int
                types[12] = 0; //placeholder int
                types[13] = ""; //placeholder string
                types[14] = new byte[1]; //placeholder byte array
            }
            else if (cmdCode == 13)
            {
                // Code 13 adds a leading name string to a layout like code 4's, giving 16 slots in
                // all.
                types = new Object[16];
                types[0] = cmdCode;
                types[1] = ""; //cmd name placeholder string
                types[2] = 0; //VC
                types[3] = 0; //DT / STATUS
                types[4] = 0; //WC_LSB
                types[5] = 0; //WC_MSB / MD
                types[6] = 0; //IF
                types[7] = 0; //INFO1
                types[8] = 0; //INFO2
                types[9] = 0; //ECC
                types[10] = 0; //CHECKSUM
                types[11] = 0; //Pkt Data Length
                types[12] = 0; //Impairment(s) Type
                types[13] = 0; //Length field type
                types[14] = ""; //LP_CODE
                types[15] = new byte[1]; //Byte array
            }
            else if (640 == cmdCode || 643 == cmdCode || 642 == cmdCode ||
                     1281 == cmdCode || 1283 == cmdCode || 1284 == cmdCode ||
                     8 == cmdCode || 409 == cmdCode || 522 == cmdCode ||
                     419 == cmdCode || 352 == cmdCode || 353 == cmdCode ||
                     10 == cmdCode || 774 == cmdCode || 771 == cmdCode)
            {
                // Commands in this list take no arguments.
                types = new Object[1];
                types[0] = cmdCode;
            }            
            else if (261 == cmdCode || 276 == cmdCode || 262 == cmdCode ||
                     268 == cmdCode || 464 == cmdCode || 396 == cmdCode ||
                     397 == cmdCode || 398 == cmdCode || 399 == cmdCode ||
                     400 == cmdCode || 405 == cmdCode || 383 == cmdCode ||
                     381 == cmdCode || 524 == cmdCode || 415 == cmdCode ||
                     412 == cmdCode)
            {
                // One bool argument. Some numbers here, such as 261 and 276, have a different
                // shape in GetRPCCmdArgTypesForNonPktCmd, so a caller must pick the right table.
                types = new Object[2];
                types[0] = cmdCode;
                types[1] = false; //bool placeholder
            }
            else if (260 == cmdCode || 1155 == cmdCode || 1292 == cmdCode ||
                     273 == cmdCode || 11 == cmdCode || 1025 == cmdCode ||
                     257 == cmdCode || 275 == cmdCode || 1295 == cmdCode ||
                     1294 == cmdCode || 274 == cmdCode || 1153 == cmdCode ||
                     1156 == cmdCode || 385 == cmdCode || 386 == cmdCode ||
                     387 == cmdCode || 388 == cmdCode || 389 == cmdCode ||
                     390 == cmdCode || 391 == cmdCode || 392 == cmdCode ||
                     928 == cmdCode || 930 == cmdCode || 931 == cmdCode ||
                     401 == cmdCode || 402 == cmdCode || 403 == cmdCode ||
                     404 == cmdCode || 9 == cmdCode || 525 == cmdCode ||
                     410 == cmdCode || 523 == cmdCode || 420 == cmdCode ||
                     421 == cmdCode || 422 == cmdCode || 498 == cmdCode ||
                     423 == cmdCode || 431 == cmdCode || 496 == cmdCode ||
                     497 == cmdCode || 424 == cmdCode || 425 == cmdCode ||
                     426 == cmdCode || 1289 == cmdCode || 6 == cmdCode ||
                     414 == cmdCode || 382 == cmdCode || 380 == cmdCode ||
                     430 == cmdCode || 897 == cmdCode)
            {
                // One int argument.
                types = new Object[2];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
            }
            else if (258 == cmdCode || 259 == cmdCode || 265 == cmdCode ||
                     266 == cmdCode || 269 == cmdCode || 270 == cmdCode ||
                     271 == cmdCode || 272 == cmdCode || 393 == cmdCode ||
                     394 == cmdCode || 395 == cmdCode || 411 == cmdCode ||
                     929 == cmdCode)
            {
                // One float argument; 0f boxes a float rather than a double, so a type check
                // against double won't match it.
                types = new Object[2];
                types[0] = cmdCode;
                types[1] = 0f; //float placeholder
            }
            else if (1280 == cmdCode || 1286 == cmdCode || 1285 == cmdCode ||
                     1024 == cmdCode || 1026 == cmdCode || 1288 == cmdCode ||
                     7 == cmdCode || 12 == cmdCode || 1154 == cmdCode ||
                     5 == cmdCode || 406 == cmdCode || 407 == cmdCode ||
                     408 == cmdCode || 519 == cmdCode || 520 == cmdCode ||
                     521 == cmdCode || 416 == cmdCode || 417 == cmdCode ||
                     418 == cmdCode || 427 == cmdCode || 641 == cmdCode ||
                     1282 == cmdCode)
            {
                // One string argument.
                types = new Object[2];
                types[0] = cmdCode;
                types[1] = ""; //String type placeholder
            }
            else if (1152 == cmdCode || 413 == cmdCode)
            {
                // Two int arguments; code 1293 further down has the same shape.
                types = new Object[3];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
                types[2] = 0; //int placeholder
            }
            else if (263 == cmdCode || 264 == cmdCode || 267 == cmdCode)
            {
                // An int followed by a float.
                types = new Object[3];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
                types[2] = 0f; //float placeholder
            }
            else if (644 == cmdCode)
            {
                // An int followed by a string.
                types = new Object[3];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
                types[2] = ""; //string placeholder
            }
            else if (428 == cmdCode || 429 == cmdCode)
            {
                // Two string arguments.
                types = new Object[3];
                types[0] = cmdCode;
                types[1] = ""; //string placeholder
                types[2] = ""; //string placeholder
            }
            else if (1296 == cmdCode || 1297 == cmdCode)
            {
                // A string followed by an int.
                types = new Object[3];
                types[0] = cmdCode;
                types[1] = ""; //string placeholder
                types[2] = 0; //int placeholder
            }
            else if (513 == cmdCode)
            {
                // Four int arguments.
                types = new Object[5];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
                types[2] = 0; //int placeholder
                types[3] = 0; //int placeholder
                types[4] = 0; //int placeholder
            }
            else if (1293 == cmdCode)
            {
                types = new Object[3];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
                types[2] = 0; //int placeholder
            }
            else if (896 == cmdCode)
            {
                // Two ints followed by a string.
                types = new Object[4];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
                types[2] = 0; //int placeholder
                types[3] = ""; //string placeholder
            }
            else if (1287 == cmdCode)
            {
                // Two ints followed by two strings.
                types = new Object[5];
                types[0] = cmdCode;
                types[1] = 0; //int placeholder
                types[2] = 0; //int placeholder
                types[3] = ""; //string placeholder
                types[4] = ""; //string placeholder
            }
            else if (775 == cmdCode)
            {
                // Codes 775 and 773 share the layout string, int, string.
                types = new Object[4];
                types[0] = cmdCode;
                types[1] = ""; // string placeholder
                types[2] = 0; //int placeholder
                types[3] = ""; //string placeholder
            }
            else if (773 == cmdCode)
            {
                types = new Object[4];
                types[0] = cmdCode;
                types[1] = ""; //string placeholder
                types[2] = 0; //int placeholder
                types[3] = ""; //string placeholder
            }
            return types;
        }

        // ----------------------------------------------------------------
        // Error handling
        // ----------------------------------------------------------------
        public int BuildError(string baseErr, string msg, string token, string lineLoc, int errCode)
        {
            ERR.m_errorMsg = baseErr + "\n" + msg + ": " + token + " \n" + lineLoc;
            ERR.m_errorCode = errCode;

            // Returning the stored code lets a caller write "return BuildError(...)" and pass the
            // error on in one step.
            return ERR.m_errorCode;
        }

        public int ParseComplete(object[] args, ref string errMsg, ref string statusMsg) {
            int result;
            errMsg = "";
            statusMsg = "";
            
            // A new RPCScript is created on each call around the ProcessRPCCmd delegate, so every
            // dispatched command comes back into this form's ProcessRPCCmd.
            RPCScript rpcScript = new RPCScript(new RPCScript.RPCCmdDelegate(ProcessRPCCmd));//use RPCScript to do all the remote procedure calls 

            // Slot 0 must hold a boxed int. Codes 1, 2, 4 and 13 need the exact slot layouts that
            // GetRPCCmdArgTypes builds, since each slot is cast to a fixed type.
            if ((int) args[0] == 1)
            {
                // Slot 3 is turned into a bool by comparing it with zero, so 0 gives false and any
                // other int gives true.
                result = rpcScript.MIPICmd((int) args[1], (int) args[2], ((int) args[3] != 0), (int) args[4], (int) args[5], 
                                                  (int) args[6], (int) args[7], (int) args[8], (string) args[9], (byte[]) args[10], ref errMsg, ref statusMsg);
                return result;
            }
            else if ((int) args[0] == 2)
            {

                // Because slot 1 holds the name, the value converted to bool sits at slot 4 here.
                result = rpcScript.AddMIPICmd((string) args[1], (int) args[2], (int) args[3], ((int) args[4] != 0), (int) args[5],
                                                  (int) args[6], (int) args[7], (int) args[8], (int) args[9], (string) args[10], (byte[]) args[11], ref errMsg, ref statusMsg);
                return result;
            }
            else if ((int) args[0] == 4)
            {
                // Code 4 uses the same bool conversion on slot 3 and passes slots 4 to 12 as ints.
                result = rpcScript.ImpairedMIPICmd((int) args[1], (int) args[2], ((int) args[3] != 0), (int) args[4], (int) args[5],
                                                      (int) args[6], (int) args[7], (int) args[8], (int) args[9], (int) args[10], (int) args[11], (int) args[12], (string) args[13], (byte[]) args[14], ref errMsg, ref statusMsg);
                return result;
            }
            else if ((int) args[0] == 13)
            {
                // Code 13 shifts the code-4 layout up by one slot for the name, so slot 4 becomes
                // the bool.
                result = rpcScript.AddImpairedMIPICmd((string) args[1], (int) args[2], (int) args[3], ((int) args[4] != 0), (int) args[5],
                                                          (int) args[6], (int) args[7], (int) args[8], (int) args[9], (int) args[10], (int) args[11],
                                                          (int) args[12], (int) args[13], (string) args[14], (byte[]) args[15], ref errMsg, ref statusMsg);
                return result;
            }
            else
            {
                // All other codes are dispatched by array length, and the arguments after slot 0
                // are passed on as untyped objects for RPCScript to interpret.
                if (args.Length == 1) //get cmd
                {
                    result = rpcScript.RPCCmd((int) args[0], ref errMsg, ref statusMsg);
                    return result;
                }
                else if (args.Length == 2)  //set cmd
                {
                    result = rpcScript.RPCCmd((int) args[0], args[1], ref errMsg, ref statusMsg);
                    return result;
                }
                else if (args.Length == 3)  //some cmds have two arguments
                {
                    result = rpcScript.RPCCmd((int)args[0], args[1], args[2], ref errMsg, ref statusMsg);
                    return result;
                }
                else if (args.Length == 4)  //cmds with three arguments
                {
                    result = rpcScript.RPCCmd((int)args[0], args[1], args[2], args[3], ref errMsg, ref statusMsg);
                    return result;
                }
                else if (args.Length == 5)  //cmds with four arguments
                {
                    result = rpcScript.RPCCmd((int)args[0], args[1], args[2], args[3], args[4], ref errMsg, ref statusMsg);
                    return result;
                }
            }
            // Arrays longer than five slots with a code not handled above end here with -1.
            return -1;
        }

        public int ProcessRPCScriptVerbose(String script, bool isFileName)
        {
            //Process script command and report any errors in the status bar at the bottom of the GUI.
            int r = ProcessRPCScript(script, isFileName);
            if (r < 0)
            {
                // -114 is the code ProcessRPCScript returns when it stops for an abort, so it gets
                // a short message instead of the stored error text.
                if (r == -114)  // Abort code
                {
                    G.mainFrm.Status("Script aborted.");
                }
                else
                    G.mainFrm.Status(ERR.m_errorMsg);
            }
            return r;
        }

        public int ProcessRPCScript(String script, bool isFileName)
        {
            // Set by ProcessRPCScriptLine through ref to the command code of the line just
            // processed; the loop checks it for PG_ABORT.
            int code = 0;
            int result;

            // An empty or null script does nothing and counts as success, without touching any
            // status text.
            if ((script == null) || (script.Length == 0))
            {
                return 0;
            }
            
            if (m_macro)
            {
                return ERR.RErr(-1, "Error: RPC Script commands cannot be inserted into macros");
            }

            // The flag is cleared before the error is returned, so the next script doesn't start
            // out in macro-definition mode.
            if (m_definingRPCMacro)
            {
                m_definingRPCMacro = false;
                return ERR.RErr(-1, "Error: RPC Script commands cannot be inserted into macros");
            }

            if (isFileName)
            {
                // Text starting with '#' or "//" is run as inline script even when the caller
                // passed it as a file name, e.g. "// setup\nPG_ABORT".
                if ((script[0] == '#') || (script.StartsWith("//")))
                {
                    isFileName = false;
                }
            }

            String[] lines = null;
            String fnString = "script";

            if (isFileName == true) 
            {
                fnString = "file " + script;
                if (!File.Exists(script))
                {
                    // -105 reports a missing script file before any state or directory is changed.
                    return ERR.RErr(-105, "Error: can't open script file: " + script);
                }
                lines = FileIO.SplitFileByLine(script);
            }
            else //its a script
            {
                // CRLF becomes LF so that split lines don't end in '\r', and the appended " \n "
                // adds trailing blank lines: "A\r\nB" becomes "A\nB \n ", which splits into "A",
                // "B " and " ".
                script = script.Replace("\r\n", "\n") + " \n ";
                lines = script.Split(new char[] { '\n' });
            }

            // Saved so that the finally block can restore it, whatever way the loop ends.
            String initialDir = Directory.GetCurrentDirectory();

            if (isFileName) 
            {
                String scriptDir = Path.GetDirectoryName(script);
                if (!String.IsNullOrEmpty(scriptDir))
                {
                    // Moving into the script's folder makes relative file names inside the script
                    // resolve against that folder instead of the caller's directory.
                    Directory.SetCurrentDirectory(scriptDir);
                }
            }

            // The previous value is saved rather than reset to false, so a nested script call
            // leaves the outer script still marked as running when it returns.
            bool saveScript = m_runningScript;
            m_runningScript = true;
            G.mainFrm.Status("Sending script file...");

            try
            {
                if (lines != null)
                {
                    for (int lineIdx = 0; lineIdx < lines.Length; lineIdx++)
                    {
                        // Line numbers in messages are 1-based, to match what an editor shows.
                        String errPartMsg = String.Format("Error parsing {0} at line {1}:",
                            fnString, (lineIdx + 1).ToString());

                        String lineLoc = String.Format("\"{0}\"", lines[lineIdx]);

                        G.mainFrm.Status(String.Format("Processing script file, line {0} / {1}", lineIdx + 1, lines.Length));

                        // The abort flag is checked before each line, so an abort requested while
                        // a line runs takes effect when the next line begins.
                        if (m_dsiToPG.m_abort)
                        {
                            return ERR.RErr(-114, "Script processing aborted.");
                        }

                        result = ProcessRPCScriptLine(lines[lineIdx], errPartMsg, lineLoc, ref code);

                        // The first failing line ends the whole script, and later lines are not
                        // run; the finally block still restores state.
                        if (result < 0)
                        {
                            return result;
                        }

                        // When the line just processed was a PG_ABORT, the abort flag is
                        // cleared, so an abort raised before or during that line does not stop the
                        // rest of the script.
                        if (code == RPCCmds.PG_ABORT)
                        {
                            m_dsiToPG.SetAbort(false);
                        }
                    }

                    // A macro definition still open at the end of the script is an error when
                    // m_scriptNestLevel is 1, and the flag is cleared so later scripts run
                    // normally.
                    if (m_definingRPCMacro && m_scriptNestLevel == 1)
                    {
                        m_definingRPCMacro = false;

                        return ERR.RErr(-1, "Encountered end of script while defining macro");
                    }
                }
                // This status is only shown when every line ran; early returns leave the last
                // progress or error text in place.
                G.mainFrm.Status("Script complete.");
            }
            finally
            {
                // The finally block runs on every return path and on exceptions, so the running
                // flag and working directory never stay changed by this call.
                m_runningScript = saveScript;
                Directory.SetCurrentDirectory(initialDir);
            }

            return 0;
        }
    }
}
