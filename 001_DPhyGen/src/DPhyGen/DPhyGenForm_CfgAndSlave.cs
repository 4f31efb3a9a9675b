using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BelriTia;
using DPhyGenCtlRPC;

namespace DPhyGen
{
	partial class DPhyGenForm:Form
	{
		//
		// File commands are stored in the Cmd object
		// Commands that affect the command sequence are stored here.
		//

		public void XferCfgSettings(SerialCfg cfg)
		{
			//
			// Serialize (if !cfg.m_write) or de-serialize (if cfg.m_write)
			//  Between the file and the member variables
			//

			int	ver;

			// If saving, exchange button commands with buttons
			// as command info is temporarily removed from buttons
			// when sets are changed.

			if (cfg.m_write)
				ExchangeButtonCmds(false);

			// For serializing List<T> where Cmd is inside T, need following to get asm name right for deserialize
			cfg.m_fmt.Binder = new GenericBinder();


			ver = 60;
			cfg.Xfer(ref ver);

			if (ver < CMD_FILE_VERSION)
			{ // Old format file, so read the lists using the old format
				List<Cmd> CSICmds = null;
				List<Cmd> DSICmds = null;
				List<Cmd> GenericCmds = null;
				//
				cfg.Xfer(ref m_DSICmdList);
				cfg.Xfer(ref DSICmds);
				for (int i = 0; i < DSICmds.Count; i++)
				{
					if (DSICmds[i] != null)
					{
						m_DSIButtonCmdNames[i] = DSICmds[i].name;
					}
				}
				if (ver > 1)
				{
					cfg.Xfer(ref m_CSICmdList);
					cfg.Xfer(ref CSICmds);
					for (int i = 0; i < CSICmds.Count; i++)
					{
						if (CSICmds[i] != null)
						{
							m_CSIButtonCmdNames[i] = CSICmds[i].name;
						}
					}
				}
				if (ver > 2)
				{
					cfg.Xfer(ref m_GenericCmdList);
					cfg.Xfer(ref GenericCmds);
				}
			}
			else
			{ // New format file - read the commands and the button name lists
				cfg.Xfer(ref m_DSICmdList);
				cfg.Xfer(ref m_DSIButtonCmdNames);

				cfg.Xfer(ref m_CSICmdList);
				cfg.Xfer(ref m_CSIButtonCmdNames);

				cfg.Xfer(ref m_GenericCmdList);
				cfg.Xfer(ref m_GenericButtonCmdNames);
			}


			if (cfg.m_write)
			{
				m_modified = false;
				return;
			}

			//
			// ********* After loading from file ********
			//

			//
			// Adjust for legacy settings
			//

			for (int c = 0; c < 2; c++)
				foreach (Cmd cmd in (c == 0)?m_CSICmdList:m_DSICmdList)
					if (cmd.cmdDef != null)
					{
						string[] argNames = cmd.cmdDef.argNames;
						if (argNames != null)
							for (int i = 0; i < argNames.Length; i++)
							{
								if (argNames[i] == "ECC[7:0]")
									argNames[i] = "ECC[5:0]";
								if (m_isCSI && argNames[i]=="DataID[7:0]")
									argNames[i] = "DataID[9:0]";
								if (argNames[i] == "VirtChan[1:0]")
									argNames[i] = "VC";
							}
					}

			UpdateAfterCfgLoad();

			m_cmdModified = false;
			m_modified = false;
		}

		//
		// This can be called after a file is loaded,
		// to update stuff that depends on the contents
		// of a file.
		public void UpdateAfterCfgLoad()
		{
				InitOtherFormState();
				SetStandard(m_standard, false, true);
		}

		// Track the state of the file commands to avoid doing things more than once, or out of order
		private FileCmdSysState m_fileCmdSysState = new FileCmdSysState();

		public string m_lastCmdName = "";
		//
		// Other state -
		//  State we -shouldn't- have to reset when we restore command state.

		// DPhy HW

		public HWConfig m_hwConfig = new HWConfig();
		public FrameTiming m_frameTiming = new FrameTiming();
		public List<FrameTiming> m_definedFrameTimings = new List<FrameTiming>();
		public DPhyTiming m_DPhyTiming = new DPhyTiming("");
		public List<DPhyTiming> m_definedDPhyTimings = new List<DPhyTiming>();

		// DSC
		public DSCConfig m_DSCConfig = new DSCConfig();
		public List<DSCConfig> m_definedDSCConfigs = new List<DSCConfig>();

		//
		// HV startup settings

		bool m_needSetupPG = true;
		bool m_globalCtlEnable = true;
		public bool m_hsBitRateTextBoxEnable = true;

		public int m_maxLanes = 4;
		public bool m_singlePktPerHSBurst = true;

		public bool m_allowImageRescaling = true;
		public bool m_enableVideoModeInMacro = true;
		public int m_textEditFontSize = 10;
		public bool m_saveHSBitRateWithPGFile = true;
		public bool m_autoDefineCmdAfterRunToFile = true;
		public int m_dupFrameCnt = 1;

		//
		// HV configuration
		//

		public int m_DTMode = 1;
		public double m_hsBitRate = 100e6;
		public double m_lpClkFreq = 10e6;
		public bool m_isDSI = true;

		//
		// Command timeout
		public int m_cmdTimeoutInMs = 500;

		Stack<bool> m_abortEnableStack = new Stack<bool>();

		public string m_updateStatusHdr = "";

		// CmdEditor

		Cmd m_saveCmd = new Cmd();

		//
		// Timers
		//

		public Timer m_statusTimer = new Timer();
		public Timer m_eventTimer = new Timer();
		Timer m_exitTimer = new Timer();

		//
		// Buttons
		//

		// For compatibility with existing command files, we limit to originally
		// defined 120 buttons, only three pages.

		List<Cmd> m_DSICmdList = new List<Cmd>();
		List<Cmd> m_CSICmdList = new List<Cmd>();

		// For the buttons on tripod and LFM tabs
		List<Cmd> m_GenericCmdList = new List<Cmd>();
		//

		List<Cmd> m_curCmdList = new List<Cmd>();

		public string[] m_DSIButtonCmdNames = new string[120];
		public string[] m_DSIButtonTags = new string[120];

		public string[] m_CSIButtonCmdNames = new string[120];
		public string[] m_CSIButtonTags = new string[120];

		public string[] m_GenericButtonCmdNames = new string[120];
		public string[] m_GenericButtonTags = new string[120];

		ContextMenuStrip m_cmdButtonStrip = new ContextMenuStrip();
		ToolTip m_toolTip = new ToolTip();

		Button[] m_cmdButtonsAllPages	= new Button[120];

		MyTextBox[] m_textBoxes			= new MyTextBox[10];
		CheckBox[] m_checkBoxes			= new CheckBox[10];
		Label[] m_labels				= new Label[10];

		FrameData[]		m_userFrames	= new FrameData[4];

		//
		// Macros
		//

		public string m_macroEditName = "";
		public bool m_showNote = true;

		private List<List<Cmd>> m_macroList = new List<List<Cmd>>();

		int[] m_noStartEditCmds = new int[]{
			1289,
			275,
			257,
			260,
			274,
			258,
			259
		};

		public bool m_slaveAutoLaunch = true;


		public bool m_wmPartEnable = true;
		public int m_wmVideoFormat = 4;
		// Note: FW 1.1 failed beyond 64K, so we'll try limiting to this for now.
		//  Make sure it's a multiple of 8 for transmission from hfhw_WM()
		public int m_wmPartLen = 64000;
		public bool m_slaveWasAutoLaunched = true;

		public DPhyGenForm()
		{
			InitializeComponent();
			m_enableEoTp = false;
			m_applyEoTpToLPDT = false;
			m_singlePktPerHSBurst = true;
			m_autoSendPPS = false;
			m_enableDSIScrambling = false;
			m_enableCSIScrambling = false;
			m_allowImageRescaling = true;
			m_clkOnBeforeCmd = false;
			m_clkOffAfterHSBurst = true;
			m_rawIsBayer = true;
			m_disableEventTimeout = false;
		}

		#region Build an RPC command code to execute a script

		//
		// execute single line of an RPC text script
		//

		public int ProcessRPCScriptLine(string RPCLine, string baseErr,
										string lineLoc, ref int cmdCode)
		{
	#region ProcessRPCScriptLine
			const int _state_cmdOrComment = 0;
			const int _state_argCount = 1;
			const int _state_argList = 2;

			int state = _state_cmdOrComment;
			int cIx = 0;
			int rslt = 0;
			string scriptCmd = "";
			string fl = null;
			string fs = null;
			string[] tokens = null;
			object[] cmdArgTypes = null;
			bool lastArgFound = false;
			bool nonPktCmd = false;		// Like defs, not real pkt cmd

			ERR.Reset();
			cmdCode = 0;

			tokens = FileIO.SplitLineIntoTokens(RPCLine, true);

			if (tokens.Length == 0 ||
				tokens[0].StartsWith("//"))
				return 0;	// Done, as either empty or a comment

			lastArgFound = false;
			for (int i = 0; i < tokens.Length; i++)
			{
				if (state == _state_cmdOrComment)
				{
					if (i != 0)
						return BuildError(baseErr, "Unexpected additional argument #" + i + ":",
															tokens[i], lineLoc, -3);
					if (tokens[i] != "#")
						return BuildError(baseErr, "Expected '#'", tokens[i], lineLoc, -3);
					state = _state_argCount;

				}
				else if (state == _state_argCount)
				{
					// Commands look like this:  UserDef_WrDCS#0#46 2A 29 80 00

					if (RPCDefs.NonPktCmds.Contains(tokens[i].ToUpper()))
					{ // non-pkt cmd
						cmdCode = GetRPCScriptDefsCode(tokens[i]);
						cmdArgTypes = GetRPCCmdArgTypesForNonPktCmd(cmdCode);
						nonPktCmd = true;
					}
					else
					{ // normal HF command
						cmdCode = GetRPCScriptCmdCode(tokens[i]);
						cmdArgTypes = GetRPCCmdArgTypes(cmdCode);
					}
					state = _state_argList;
					cIx = 1;
					scriptCmd = tokens[i];
					if (cmdArgTypes == null)
						return BuildError(baseErr, "Unsupported command",
															scriptCmd, lineLoc, -3);
				}
				else if (state == _state_argList)
				{
					bool found = false;

					// First, check if token value is a constant name defined in RPCDefs class.
					string typeName = cmdArgTypes[cIx].GetType().Name.ToUpper();
					if (typeName == "INT32")
						found = Util.FindFieldValueInClass(new RPCDefs(), tokens[i], ref cmdArgTypes[cIx]);
					if (!found)
					{ // Not defs, so must be a number
						if (typeName == "BYTE[]")
						{ // Byte data takes the rest of the line
							for (int k = i + 1; k < tokens.Length; k++)
								tokens[i] = tokens[i] + " " + tokens[k];
							lastArgFound = true;
						}
						rslt = MyMarshal.ParseStringAsType(tokens[i], ref cmdArgTypes[cIx]);
						if (rslt < 0)
							return BuildError(baseErr, "Can't parse token number " + (i+1)
								+ " as " + cmdArgTypes[cIx].GetType().Name, tokens[i], lineLoc, -3);
					}
					cIx++;
				}

				if (cmdArgTypes != null && cIx == cmdArgTypes.Length)
				{
					if (nonPktCmd)
						rslt = TranslateRPCCmdArgTypesForNonPktCmd(ref cmdArgTypes);

					rslt = ParseComplete(cmdArgTypes, ref fs, ref fl);
					if (rslt == -114)
						return ERR.RErr(-114, "Script processing aborted");
					if (rslt < 0 && rslt != -175)
					{
						string errName = "";
						Util.FindIntFieldNameInClass(new ERR(), rslt, ref errName);
						string typErrMsg;
						if (rslt != -999)
							typErrMsg = String.Format("Error {0} ({1}) sending command", rslt, errName);
						else
							typErrMsg = "Error sending command";
						if (fs != "")
							typErrMsg = typErrMsg + "\n" + fs;
						else
							typErrMsg = typErrMsg + "\n" + fl;
						return BuildError(baseErr, typErrMsg, "", lineLoc, -3);
					}

					state = _state_cmdOrComment;
					cmdArgTypes = null;
				}
				if (lastArgFound)
					break;

			}

			if (state == _state_argList)
				return BuildError(baseErr, "Not enough arguments for command", scriptCmd, lineLoc, -3);

			return 0;
		#endregion ProcessRPCScriptLine
		}
		#endregion Build an RPC command code to execute a script

		#region RPC for slave

		/// <summary>
		/// Determine if slave is connected.
		/// </summary>
		/// <returns>Returns true if connection is up.</returns>
		public bool IsSlaveConnected()
		{
 			return m_slaveConnected;
		}

		/// <summary>
		/// Determine if system is connected to a Rev B or later
		/// </summary>
		/// <returns>Returns true if rev system connection.</returns>
		public bool IsRevBConnected()
		{
			if (m_inst == null)
				return false;

			return !m_errorConnection && m_inst.IsRevB();
		}

		/// <summary>
		/// Determine if connected hardware supports master/slave operation
		/// </summary>
		/// <returns>Returns true if supported.</returns>
		public bool HWSupportsMasterSlave()
		{
			if (m_inst == null)
				return false;

			return !m_errorConnection && m_inst.HWSupportsMasterSlave();
		}

		/// <summary>
		/// Launch a slave form.
		/// If connect is true, WAIT for the slave form to launch and then connect to it.
		/// </summary>
		/// <param name="RPCPortNum">RPC port for slave GUI.</param>
		/// <param name="serNum">Serial number of slave instrument</param>
		/// <param name="connect">If true, wait for slave process to open, then connect.</param>
		/// <returns>Returns 0 if success, <0 if fail.</returns>
		public int LaunchSlave(int RPCPortNum, int serNum, bool connect)
		{
			string err = "";

			//
			// Check for port conflict
			if (!Util.IsIPPortAvailable(RPCPortNum))
			{
				err	 = "LaunchSlave error: port " + RPCPortNum
							+ " is already in use.";
				return PSError(-1, err);
			}

			G.mainFrm.Status("Launching slave GUI with RPC port... "
								+ RPCPortNum);


			// Launch DPhyGenCtl and don't wait for it to finish
			string	 cmd = Path.Combine(FileIO.AppDir(), "DPhyGenCtl.exe");	// Process.Start maps no backslash under Mono
										// DPhyGen with path
			string	 args = serNum.ToString() + " " + RPCPortNum +  " 1";
			try
			{
				m_slaveProcess = Process.Start(cmd, args);

				//
				// Wait for RPC to start up
				double s = Util.WaitFalse<int>(50, 3000,
										Util.IsIPPortAvailable, RPCPortNum);

				if (s < 0)
					throw new Exception();	// Fall through to error handler

				if (connect && ConnectToSlave(RPCPortNum, true, false, true) < 0)
					return ERR.RErr(-1, "LaunchSlave: error connecting"
														 + " to slave GUI on port " + RPCPortNum);

				G.mainFrm.Status("Slave GUI launched successfully");

				return 0;
			}
			catch
			{
				if (m_slaveProcess != null)
				{
					try
					{ // See command reference for reason for try
					m_slaveProcess.Kill();
					}
					catch
					{

					}
				}
				m_slaveProcess = null;
				return PSError(-1, "LaunchSlave: error starting slave GUI");
			}
		}

		/// <summary>
		/// Sync with slave.
		/// </summary>
		/// <param name="port">RPC port number for slave.</param>
		/// <param name="serNum">Serial number of slave instrument</param>
		/// <param name="autoLaunch">If true, the slave process is launched</param>
		/// <returns>>Returns 0 if success, <0 if fail.</returns>
		public int SyncWithSlave(int port, int serNum, bool autoLaunch)
		{
			int res = 0;

			if (port > 0)
			{
				if (m_slaveConnected)
				{ // Already connected, so disconnect in prep for reconnection
					if (port == m_slaveRPCPort)
						return 0;	// Do nothing, as we are already connected
					if (autoLaunch)
						return ERR.RErr(-1, "Can't launch new slave GUI when slave is already connected.");
				}

				m_slaveRPCPort = port;	// Save in it's normal place

				m_slaveSerNum = serNum;
				m_slaveAutoLaunch = autoLaunch;
				if (m_slaveAutoLaunch)
				{
					m_slaveGUIVisible = false;
					res = LaunchSlave(m_slaveRPCPort,
										m_slaveSerNum, true);
						
				}
				else
				{
					m_slaveGUIVisible = true;
					res = G.m_pgForm.ConnectToSlave(m_slaveRPCPort, false,
										false, true);
				}
			}
			else
				res = G.m_pgForm.DisconnectFromSlave();

			return res;
		}

		public int SyncWithSlave(bool enable)
		{
			int res;

			if (enable)
			{
				SyncWithSlaveDlg dlg = new SyncWithSlaveDlg(34678, 21559, m_slaveRPCPort, m_slaveSerNum);
				dlg.ShowDialog(this);
				if (dlg.m_canceled)
					return 0;
				res = SyncWithSlave(dlg.m_port, dlg.m_serNum, true);
			}
			else
				res = G.m_pgForm.DisconnectFromSlave();
			return res;
		}

		/// <summary>
		/// Disconnect from slave
		/// </summary>
		/// <returns>0 if success, <0 if error.</returns>
		public int DisconnectFromSlave()
		{
			return DisconnectFromSlave(m_slaveWasAutoLaunched);
		}
		public int DisconnectFromSlave(bool killSlaveGUI)
		{
			return ConnectToSlave(0, false, killSlaveGUI);
		}
		/// <summary>
		/// Connect to slave by RPC port number.
		/// All RPCs from this program will be directed to
		/// the slave.
		/// </summary>
		/// <param name="port">RPC port number for slave.</param>
		/// <param name="wasAutoLaunched">If true, the slave process was auto launched</param>
		/// <param name="killSlaveGUI">If true, the slave GUI is closed on disconnect</param>
		/// <param name="verbose">If true, connection status writted to status bar</param>
		/// <returns>>Returns 0 if success, <0 if fail.</returns>
		public int	ConnectToSlave(int	port, bool wasAutoLaunched, bool killSlaveGUI,
									bool verbose)
		{
			if (m_hwConfig.isSlave)
			{
				const string msg = "Error: can't connect to slave when in slave mode";
				if (verbose) G.mainFrm.Status(msg);
				return ERR.RErr(-1, msg);
			}

			if (port > 0)
			{
				if (verbose)
					G.mainFrm.Status("Connecting to slave at port "
									+ port + " ...");
				int res = ConnectToSlave(port, wasAutoLaunched, killSlaveGUI);
				if (verbose)
				{
					if (res < 0)
						G.mainFrm.Status(ERR.m_errorMsg);
					else
						G.mainFrm.Status(String.Format(
										"Connected to slave on port {0}.",
 										port));
				}
				return res;
			}
			else
			{
				ConnectToSlave(0, false, killSlaveGUI);
				if (verbose)
					G.mainFrm.Status("Disconnected from slave.");
			}
			return 0;
		}

		public int	ConnectToSlave(int port, bool wasAutoLaunched, bool killSlaveGUI)
		{

			try
			{
			if (port > 0)
			{
				if (m_slaveConnected)
				{ // Already connected, so disconnect in prep for reconnection
					DisconnectFromSlave();
				}

				if (port == m_RPCPort && m_RPCEnable)
					return ERR.RErr(-1, "Error: can't connect to self as slave");

				m_slaveRPCPort = port;

				if (m_slaveRPCClient.Connect("", port) < 0)
					return ERR.RErr(-1, "Error: can't connect to slave at port " + port);

				m_slaveConnected = true;
				m_slaveWasAutoLaunched = wasAutoLaunched;
				m_needSetupPG = true;

				// Put the slave process into remote mode
				if (m_slaveRPCClient.RPCCmd(RPCCmds.ENABLE_SLAVE_MODE,
												true,
												ref m_eMsg, ref m_sMsg) < 0)
					return ERR.RErr(-1, "Error: can't initialize slave ");
			}
			else
			{
				if (m_slaveConnected)
				{
					bool killClient = true;
					if (killSlaveGUI)
					{
						if (m_slaveProcess != null)
						{
							// Close the client first
							if (!m_slaveProcess.HasExited)
								if (m_slaveRPCClient.RPCCmd(
										RPCCmds.EXIT_APP,
										ref m_eMsg, ref m_sMsg) < 0)
									m_slaveProcess.Kill();
							m_slaveProcess = null;
							m_slaveGUIVisible = false;
						}
						killClient = false;
					}
					else
						m_slaveRPCClient.RPCCmd(RPCCmds.ENABLE_SLAVE_MODE,
													false,
													ref m_eMsg, ref m_sMsg);
					m_slaveRPCClient.Disconnect(killClient);
				}
				m_slaveConnected = false;
			}
			}
			catch
			{
				m_slaveConnected = false;
			}
			m_needSetupPG = true;
			InitActiveLinksCB();
			return 0;
		}

		public bool IsSlave()
		{
			return m_hwConfig.isSlave;
		}

		// Note that this command can be called from another thread.
		public int SlaveExitApp()
		{
			m_exitTimer.Tick += new EventHandler(ExitTimerTick);
			m_exitTimer.Interval = 1;	// ms
			m_exitTimer.Start();

			return 0;
		}

		void ExitTimerTick(object o, EventArgs e)
		{
			m_exitTimer.Stop();
			G.mainFrm.RPCClose();
		}

		public void RestoreColors()
		{
			if (m_colorsSaved)
			{
				Clr.FormBgClr = m_saveFormBgClr;
				Clr.ButtonBgClr = m_saveButtonBgClr;
			}
		}

		/// <summary>
		/// Go in and out of slave mode.  When in slave more,
		/// some GUI combos reduce or disappear.
		/// </summary>
		/// <param name="enable">If true, then enable slave mode, else disable it</param>
		/// <returns>0 if success, <0 if not</returns>
		public int EnableSlaveMode(bool enable)
		{
			if (enable && m_slaveConnected)
				return ERR.RErr(-1, "Error: can't" +
							" become slave when already connected to slave");

			m_hwConfig.isSlave = enable;

			if (enable)
			{
				m_colorsSaved = true;
				m_saveFormBgClr = Clr.FormBgClr;
				m_saveButtonBgClr = Clr.ButtonBgClr;
				Clr.FormBgClr = Color.FromArgb(160, 160, 160);
				Clr.ButtonBgClr = Color.FromArgb(160, 160, 160);
				m_hwConfig.activeLinks = 0;
				m_hwConfig.linkToSlave = false;
			}
			else
				RestoreColors();
			Enabled = !enable;
			G.mainFrm.UpdateMenus();

			InitActiveLinksCB();
			UpdateColors(false);

			return 0;
		}

		/// <summary>
		/// Check for conditions the slave must meet to run.
		/// These conditions are:
		///		PG hardware must be Rev B or later
		/// </summary>
		/// <returns>>Returns 0 if success, <0 if fail.</returns>
		public int	CheckSlave()
		{
			int res;

			if (IsSlave() || m_hwConfig.MasterOnly())
				return 0;

			if (!m_slaveConnected)
				return ERR.RErr(-1, "Error: no slave connected.");

			// Check version
			float	softVer = 0, firmVer = 0;
			res = RPCQuery(RPCCmds.GET_GUI_VERSION, ref softVer);
			if (res < 0)
				return ERR.RErr(-1, "Error: slave software must be" 
									+ " running version 2.3 or later");
			res = RPCQuery(RPCCmds.GET_FW_VERSION, ref firmVer);
			if (res < 0)
				return ERR.RErr(-1, "Error: slave instrument must be" 
									+ " running firmware version 2.3 or later");

			// Check for HW config
			res = RPCCmd(RPCCmds.GET_IS_X4);
			if (res < 0)
				return res;
			if (res == 0)
				return ERR.RErr(-1, "Error: slave must be connected to RevB instrument");
			return 0;
		}

		public bool IsSlaveRestartOK()
		{
			int ret = 0;
			if (IsSlaveConnected())
				ret = RPCCmd(RPCCmds.RESTART_OK);
			return (ret == 1);
		}

		public bool IsSlaveCrossPresent()
		{
			int ret = 0;
			if (IsSlaveConnected())
				ret = RPCCmd(RPCCmds.IS_CROSSREV);
			return (ret == 1);
		}

		/// <summary>
		/// Determine if slave is idle, meaning that a command is not being sent.
		/// </summary>
		/// <returns>True if slave is idle.</returns>
		public bool IsSlaveIdle()
		{
			int ret = 0;
			if (IsSlaveConnected())
				ret = RPCCmd(RPCCmds.PG_RUNNING);
			return (ret != 1);
		}
		public bool IsSlaveDUTResponseData()
		{
			int ret = 0;
			try
			{
				if (IsSlaveConnected())
					ret = RPCCmd(RPCCmds.IS_DUTRESP);
			}
			catch
			{
				return false;
			}
			return (ret == 1);
		}
		/// <summary>
		/// Send RPC command to slave.
		/// </summary>
		/// <param name="cmdCode">RPC command code.</param>
		/// <param name="args">Command arguments as byte array.</param>
		/// <param name="resp">Response as byte array.</param>
		/// <returns>0 if success, <0 if err.</returns>
		public int	SendSlaveRPCCmd(int cmdCode, byte[] args,
										ref byte[] resp)
		{
			if (!IsSlaveConnected())
			{
				const string errMsg = "Error: can't send RPC command to slave" +
						" as no slave is connected";
		

				return EncodeErrResponse(-1, errMsg, ref resp);
			}

			return m_slaveRPCClient.RPCCommand(cmdCode, args, ref resp);

		}

		// Fetch the current config, and send to slave
		public int SendCurrentConfigToSlave()
		{
			int ret;

			if (ScriptRecording)
				EndScriptRecording(true);
			string tempFile = FileIO.TempFileWithExt(".txt");
			if (ScriptWriteCurrentState(tempFile, true, false) < 0)
						return ERR.RErr(-1, "Error: can't write current state to file "
													+ tempFile);
			ret = HSMIPICmd(RPCDefs.RPC_SCRIPT, 0, 0, 0, tempFile);

			FileIO.Delete(tempFile);
			return ret;
		}

		/// <summary>
		/// Send a copy of the command to the slave if a slave is in use.
		/// </summary>
		/// <param name="cmd">The command to send</param>
		/// <param name="restart">If true, only restart the slave sequence</param>
		/// <returns>0 if success, <0 if err.</returns>
		public int	SlaveSendCommandIfEnabled(Cmd cmd, bool restart)
		{
			Cmd slaveCmd = new Cmd(cmd);
			if (!IsSlave() && !m_hwConfig.MasterOnly())
			{
				if (restart)
					RestartSlavePG();
				else
				{
					ERR.Reset();
					int rslt;
					rslt = CheckSlave();
					if (rslt == 0)
						rslt = SendCurrentConfigToSlave();
					if (rslt < 0)
						return PSPrependError(rslt,
								ERR.ErrID(rslt) + "configuring slave");

					// Handle files for PGFile cmds.  If the _A file is selected,
					//  the slave gets the _B file.
					if (slaveCmd.IsPGFileCmd())
					{
						string fn;
						string fileA = null, fileB = null;

						fn = slaveCmd.fileName;
						bool split = GetABFileNames(fn, ref fileA, ref fileB);
						if (fn == fileA && split)
							slaveCmd.fileName = fileB;
						else if (!File.Exists(slaveCmd.fileName))
							return PSError(-1, "Can't find PGFile " + slaveCmd.fileName);
					}


					rslt = SendCmdToSlave(slaveCmd);
					if (rslt < 0)
						return PSPrependError(rslt,
							ERR.ErrID(rslt) + "sending command to slave");
				}
			}
			return 0;
		}

		/// <summary>
		/// Configure slave for run to file.
		/// </summary>
		/// <param name="enable">Set to true to setup run to file; false to turn off.</param>
		/// <returns>0 if success, <0 if err.</returns>
		public int	SetSlaveRunToFile(bool enable, string fn)
		{
			return RPCCmd(RPCCmds.RUN_TO_FILE, enable?1:0, fn);
		}

		/// <summary>
		/// Send command to slave
		/// </summary>
		/// <param name="cmd">The command to send.</param>
		/// <returns>0 if success, <0 if err.</returns>
		public int	SendCmdToSlave(Cmd	cmd)
		{
			int ret;

			byte[] cmdBuf = cmd.SerializeToByteArray();
			ret = RPCCmd(RPCCmds.SEND_BINARY_CMD, cmdBuf);
			return ret;
		}

		
		/// <summary>
		/// Send the current HW config to the slave.
		/// </summary>
		/// <returns>0 if success, <0 if not.</returns>
		public int SendHWConfigToSlave(HWConfig hwConfig)
		{
			int ret;
			byte[] cmdBuf = hwConfig.SerializeToByteArray();
			ret = RPCCmd(RPCCmds.SET_HW_CONFIG, cmdBuf);
			return ret;
		}


		/// <summary>
		/// Set main window state of slave GUI.
		/// </summary>
		/// <param name="show">Indicates whether GU is to be visible or not.</param>
		/// <returns>>Returns 0.</returns>
		public int	ShowSlaveGUI(bool show)
		{
			if (IsSlaveConnected())
				if (RPCCmd(RPCCmds.SHOW_MASTER_GUI, show?1:0)
						== 0)
					m_slaveGUIVisible = show;
			return 0;
		}

		/// <summary>
		/// Restart slave sequence.
		/// </summary>
		/// <returns>Returns 0 if success, <0 if err.</returns>
		public int	RestartSlavePG()
		{
			if (IsSlaveConnected())
				return RPCCmd(RPCCmds.PG_RESET);
			return 0;
		}

		/// <summary>
		/// Reset slave status messages
		/// </summary>
		/// <returns>Returns 0 if success, <0 if err.</returns>
		public int ResetSlaveStatus()
		{
			if (IsSlaveConnected())
				return RPCCmd(RPCCmds.RESET_STATUS);
			return 0;
		}

		/// <summary>
		/// Stop slave sequence.
		/// </summary>
		/// <returns>Returns 0 if success, <0 if err.</returns>
		public int	StopSlavePG()
		{
			try
			{
			if (IsSlaveConnected() && !IsSlaveIdle())
				return RPCCmd(RPCCmds.PG_ABORT);
			}
			catch
			{ // Exception occurs if slave is closed already.
			}
			return 0;
		}

		/// <summary>
		/// Obtain the DUT response values from slave.
		/// </summary>
		/// <param name="respIA">Returns values here.</param>
		/// <returns>Returns 0 if success, <0 if err.</returns>
		public int	GetSlaveDUTResponse(ref int[]	respIA)
		{
			int ret = 0;
			respIA = new int[0];
			if (IsSlaveConnected())
			{
				ret = m_slaveRPCClient.RPCQuery(RPCCmds.GET_DUT_RESPONSE, ref respIA,
											ref m_eMsg, ref m_sMsg);
			}
			return ret;
		}


		/// <summary>
		/// Obtain the status messages from slave.
		/// </summary>
		/// <returns>Returns 0 if success, <0 if err.</returns>
		public int	GetSlaveStatusMsg(ref string status)
		{
			int ret = 0;
			status = "";
			try
			{
			if (IsSlaveConnected())
			{
				ret = RPCQuery(RPCCmds.GET_DEVICE_STATUS, ref status);
			}
			return ret;
			}
			catch
			{
				return ERR.RErr(-1, "Error getting slave status message");
			}
		}

		/// <summary>
		/// Obtain the the slave HW Config.
		/// </summary>
		/// <returns>Returns 0 if success, <0 if err.</returns>
		public int GetHWConfigFromSlave(ref HWConfig hwConfig)
		{
			int ret = 0;
			try
			{
				if (IsSlaveConnected())
				{
					byte[] buffer = new byte[0];
					ret = RPCQuery(RPCCmds.GET_HW_CONFIG, ref buffer);

					if (ret == 0)
						hwConfig = buffer.Deserialize<HWConfig>();
				}
				return ret;
			}
			catch
			{
				return ERR.RErr(-1, "Error reading slave HW Config");
			}
		}

		/// <summary>
		/// Obtain the the slave status strings.
		/// </summary>
		/// <returns>Returns 0 if success, <0 if err.</returns>
		public int GetSlaveStatusStrings(ref string[] status)
		{
			int ret = 0;
			status = new string[6];

			try
			{
			if (IsSlaveConnected())
			{
				byte[] buffer = new byte[0];
				ret = RPCQuery(RPCCmds.GET_PG_STATUS, ref buffer);
				
				if (ret == 0)
					status = buffer.Deserialize<string[]>();
			}
			return ret;
			}
			catch
			{
				return ERR.RErr(-1, "Error reading slave status messages");
			}
		}
		#endregion RPC for slave

		#region RPC for this object as a client
		/// <summary>
		/// Wrap normal RPC Query with error handler
		/// </summary>
		/// <typeparam name="T">Type the call expects returned</typeparam>
		/// <param name="cmdCode">The RPC cmd code to pass</param>
		/// <param name="respVal">Same thing, but by reference</param>
		public int RPCQuery<T>(int	cmdCode, ref T respVal)
		{
			return ERR.RErr(m_slaveRPCClient.RPCQuery(cmdCode, ref respVal,
							ref m_eMsg, ref m_sMsg), m_eMsg);
		}
		public int HSMIPICmd(int cmdCode, int arg1, int arg2,
						       int arg3, string fn)
		{
			return ERR.RErr(m_slaveRPCClient.MIPICmd(cmdCode, 0,
							false, 2, 0, arg1, arg2, arg3, fn, null, 
							ref m_eMsg, ref m_sMsg), m_eMsg);
		}
		public int RPCCmd(int cmdCode)
		{
			return ERR.RErr(m_slaveRPCClient.RPCCmd(cmdCode, 
							ref m_eMsg, ref m_sMsg), m_eMsg);
		}

		public int RPCCmd<T1>(int cmdCode, T1 arg1)
		{
			return ERR.RErr(m_slaveRPCClient.RPCCmd(cmdCode, arg1,
							ref m_eMsg, ref m_sMsg), m_eMsg);
		}
		public int RPCCmd<T1, T2>(int cmdCode, T1 arg1, T2 arg2)
		{
			return ERR.RErr(m_slaveRPCClient.RPCCmd(cmdCode, arg1, arg2,
							ref m_eMsg, ref m_sMsg), m_eMsg);
		}
		public int RPCCmd<T1, T2, T3>(int cmdCode, T1 arg1, T2 arg2, T3 arg3)
		{
			return ERR.RErr(m_slaveRPCClient.RPCCmd(cmdCode, arg1, arg2, arg3,
							ref m_eMsg, ref m_sMsg), m_eMsg);
		}
		#endregion RPC for this object as a client

		DPhyGenCtlRPCClient m_slaveRPCClient = new DPhyGenCtlRPCClient();

		#region Set HS Bit Rate

		public void SetDisableEventTimeout(bool	disable)
		{
			m_disableEventTimeout = disable;
			m_needSetupPG = true;
		}
		#endregion 	Set HS Bit Rate
	}
}
