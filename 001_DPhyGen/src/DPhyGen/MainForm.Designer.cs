namespace DPhyGen {
    partial class MainForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DPhyGen.MainForm));
            this.mainStatus = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.recordingLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.devLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.versionLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.PELNOFENLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fileOpenMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSaveMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSaveAsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.runScriptToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendCmdToFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreFactoryDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.fileRecentMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.clearMRUFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.fileExitMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.connectMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.syncWithSlaveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showSlaveGUIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableRPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.updateFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.standardMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.dSIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cSIToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.loopCommandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startOnExtEventToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disableEventTimeoutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendBTAOnAllActiveLanesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableHoldTrailTestModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.enableCommandInsertionDuringVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableVideoModeInMacrosToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.sendSinglePacketPerHSBurstToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allowImageRescalingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.clkOnBeforeCmdToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clkOffAfterHSBurstToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.sendPPSWithCompressedVideoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableDSIScramblingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableCSIPerlaneScramblingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enableEoTPacketsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.encodeRAWFormatAsBayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.alwaysUsePredictor1ForCompressionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.configureDPhyTimingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureWriteMemoryBehaviorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureDSCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.gUIOptionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.configureColorOptionsTooLStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.scriptMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.startRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.endRecordingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeAllStateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeCurrentCmdsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpRPCToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpRPCCommandsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpFileCommandToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enterLicenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.computeECCToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.computeCRCToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.viewDataTypesToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.fileCommandSummaryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.keyboardShortcutsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tipsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutAboutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.debugMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.loopInHSonlyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testTextFileEditDlgToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startDSCServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateLicenseStringsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generatePGLicenseStringsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadAppConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pPSConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uncalVoltageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadAppSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAppConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
            this.mainStatus.SuspendLayout();
            this.mainMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainStatus
            // 
            this.mainStatus.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.mainStatus.GripMargin = new System.Windows.Forms.Padding(4, 2, 4, 2);
            this.mainStatus.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mainStatus.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.recordingLabel,
            this.devLabel,
            this.versionLabel,
            this.PELNOFENLabel});
            this.mainStatus.Location = new System.Drawing.Point(0, 632);
            this.mainStatus.Name = "mainStatus";
            this.mainStatus.Size = new System.Drawing.Size(819, 23);
            this.mainStatus.TabIndex = 0;
            this.mainStatus.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.statusLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.statusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.statusLabel.Size = new System.Drawing.Size(492, 18);
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "Status";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // recordingLabel
            // 
            this.recordingLabel.AutoSize = false;
            this.recordingLabel.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)(((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.None)));
            this.recordingLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.recordingLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.recordingLabel.Name = "recordingLabel";
            this.recordingLabel.Size = new System.Drawing.Size(109, 18);
            this.recordingLabel.Text = "Recording";
            // 
            // devLabel
            // 
            this.devLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.devLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.devLabel.Name = "devLabel";
            this.devLabel.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.devLabel.Size = new System.Drawing.Size(58, 18);
            this.devLabel.Text = "Offline";
            // 
            // versionLabel
            // 
            this.versionLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
            this.versionLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(56, 18);
            this.versionLabel.Text = "Ver. 0.0";
            // 
            // PELNOFENLabel
            // 
            this.PELNOFENLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.PELNOFENLabel.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.PELNOFENLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.PELNOFENLabel.Name = "PELNOFENLabel";
            this.PELNOFENLabel.Padding = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.PELNOFENLabel.Size = new System.Drawing.Size(89, 18);
            this.PELNOFENLabel.Text = "Northwind Labs";
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.connectMenu,
            this.standardMenu,
            this.optionsMenu,
            this.scriptMenu,
            this.aboutMenu,
            this.debugMenu});
            this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.Size = new System.Drawing.Size(819, 24);
            this.mainMenuStrip.TabIndex = 1;
            this.mainMenuStrip.Text = "menuStrip1";
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileOpenMenu,
            this.fileSaveMenu,
            this.fileSaveAsMenu,
            this.toolStripMenuItem10,
            this.loadAppSettingsToolStripMenuItem,
            this.saveAppConfigToolStripMenuItem,
            this.toolStripMenuItem11,
            this.runScriptToolStripMenuItem,
            this.sendCmdToFileToolStripMenuItem,
            this.restoreFactoryDefaultsToolStripMenuItem,
            this.toolStripSeparator1,
            this.fileRecentMenu,
            this.toolStripSeparator2,
            this.clearMRUFilesToolStripMenuItem,
            this.toolStripMenuItem2,
            this.fileExitMenu});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Size = new System.Drawing.Size(37, 20);
            this.fileMenu.Text = "File";
            this.fileMenu.DropDownOpening += new System.EventHandler(this.fileMenu_DropDownOpening);
            // 
            // fileOpenMenu
            // 
            this.fileOpenMenu.Name = "fileOpenMenu";
            this.fileOpenMenu.Size = new System.Drawing.Size(210, 22);
            this.fileOpenMenu.Text = "Load Cfg...";
            this.fileOpenMenu.Click += new System.EventHandler(this.fileOpenCfgMenu_Click);
            // 
            // fileSaveMenu
            // 
            this.fileSaveMenu.Name = "fileSaveMenu";
            this.fileSaveMenu.Size = new System.Drawing.Size(210, 22);
            this.fileSaveMenu.Text = "Save Cfg";
            this.fileSaveMenu.Click += new System.EventHandler(this.fileSaveCfgMenu_Click);
            // 
            // fileSaveAsMenu
            // 
            this.fileSaveAsMenu.Name = "fileSaveAsMenu";
            this.fileSaveAsMenu.Size = new System.Drawing.Size(210, 22);
            this.fileSaveAsMenu.Text = "Save Cfg As...";
            this.fileSaveAsMenu.Click += new System.EventHandler(this.fileSaveAsMenu_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(207, 6);
            // 
            // runScriptToolStripMenuItem
            // 
            this.runScriptToolStripMenuItem.Name = "runScriptToolStripMenuItem";
            this.runScriptToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.runScriptToolStripMenuItem.Text = "Run Script...";
            this.runScriptToolStripMenuItem.Click += new System.EventHandler(this.runScriptToolStripMenuItem_Click);
            // 
            // sendCmdToFileToolStripMenuItem
            // 
            this.sendCmdToFileToolStripMenuItem.Name = "sendCmdToFileToolStripMenuItem";
            this.sendCmdToFileToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.sendCmdToFileToolStripMenuItem.Text = "Send Cmd To PG File...";
            this.sendCmdToFileToolStripMenuItem.Click += new System.EventHandler(this.sendCmdToFileToolStripMenuItem_Click);
            // 
            // restoreFactoryDefaultsToolStripMenuItem
            // 
            this.restoreFactoryDefaultsToolStripMenuItem.Name = "restoreFactoryDefaultsToolStripMenuItem";
            this.restoreFactoryDefaultsToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.restoreFactoryDefaultsToolStripMenuItem.Text = "Restore Factory Defaults...";
            this.restoreFactoryDefaultsToolStripMenuItem.Click += new System.EventHandler(this.restoreFactoryDefaultsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(207, 6);
            // 
            // fileRecentMenu
            // 
            this.fileRecentMenu.Name = "fileRecentMenu";
            this.fileRecentMenu.Size = new System.Drawing.Size(210, 22);
            this.fileRecentMenu.Text = "Recent Files";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(207, 6);
            // 
            // clearMRUFilesToolStripMenuItem
            // 
            this.clearMRUFilesToolStripMenuItem.Name = "clearMRUFilesToolStripMenuItem";
            this.clearMRUFilesToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.clearMRUFilesToolStripMenuItem.Text = "Clear Recent File List";
            this.clearMRUFilesToolStripMenuItem.Click += new System.EventHandler(this.clearMRUFilesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(207, 6);
            // 
            // fileExitMenu
            // 
            this.fileExitMenu.Name = "fileExitMenu";
            this.fileExitMenu.Size = new System.Drawing.Size(210, 22);
            this.fileExitMenu.Text = "Exit";
            this.fileExitMenu.Click += new System.EventHandler(this.fileExitMenu_Click);
            // 
            // connectMenu
            // 
            this.connectMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.disconnectToolStripMenuItem,
            this.toolStripMenuItem1,
            this.syncWithSlaveToolStripMenuItem,
            this.showSlaveGUIToolStripMenuItem,
            this.enableRPCToolStripMenuItem,
            this.toolStripMenuItem7,
            this.updateFirmwareToolStripMenuItem});
            this.connectMenu.Name = "connectMenu";
            this.connectMenu.Size = new System.Drawing.Size(64, 20);
            this.connectMenu.Text = "Connect";
            this.connectMenu.DropDownOpening += new System.EventHandler(this.connectMenu_DropDownOpening);
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.connectToolStripMenuItem.Text = "Connect...";
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.disconnectToolStripMenuItem.Text = "Disconnect";
            this.disconnectToolStripMenuItem.Click += new System.EventHandler(this.disconnectToolStripMenuItem_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(170, 6);
            // 
            // syncWithSlaveToolStripMenuItem
            // 
            this.syncWithSlaveToolStripMenuItem.Name = "syncWithSlaveToolStripMenuItem";
            this.syncWithSlaveToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.syncWithSlaveToolStripMenuItem.Text = "Sync With Slave...";
            this.syncWithSlaveToolStripMenuItem.Click += new System.EventHandler(this.syncWithSlaveToolStripMenuItem_Click);
            // 
            // showSlaveGUIToolStripMenuItem
            // 
            this.showSlaveGUIToolStripMenuItem.Name = "showSlaveGUIToolStripMenuItem";
            this.showSlaveGUIToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.showSlaveGUIToolStripMenuItem.Text = "Show Slave GUI";
            this.showSlaveGUIToolStripMenuItem.Click += new System.EventHandler(this.showSlaveGUIToolStripMenuItem_Click);
            // 
            // enableRPCToolStripMenuItem
            // 
            this.enableRPCToolStripMenuItem.Name = "enableRPCToolStripMenuItem";
            this.enableRPCToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.enableRPCToolStripMenuItem.Text = "Enable RPC...";
            this.enableRPCToolStripMenuItem.Click += new System.EventHandler(this.enableRPCToolStripMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(170, 6);
            // 
            // updateFirmwareToolStripMenuItem
            // 
            this.updateFirmwareToolStripMenuItem.Name = "updateFirmwareToolStripMenuItem";
            this.updateFirmwareToolStripMenuItem.Size = new System.Drawing.Size(173, 22);
            this.updateFirmwareToolStripMenuItem.Text = "Update Firmware...";
            this.updateFirmwareToolStripMenuItem.Click += new System.EventHandler(this.updateFirmwareToolStripMenuItem_Click);
            // 
            // standardMenu
            // 
            this.standardMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dSIToolStripMenuItem,
            this.cSIToolStripMenuItem});
            this.standardMenu.Name = "standardMenu";
            this.standardMenu.Size = new System.Drawing.Size(66, 20);
            this.standardMenu.Text = "Standard";
            this.standardMenu.DropDownOpening += new System.EventHandler(this.standardMenu_DropDownOpening);
            // 
            // dSIToolStripMenuItem
            // 
            this.dSIToolStripMenuItem.Name = "dSIToolStripMenuItem";
            this.dSIToolStripMenuItem.Size = new System.Drawing.Size(91, 22);
            this.dSIToolStripMenuItem.Text = "DSI";
            this.dSIToolStripMenuItem.Click += new System.EventHandler(this.dSIToolStripMenuItem_Click);
            // 
            // cSIToolStripMenuItem
            // 
            this.cSIToolStripMenuItem.Name = "cSIToolStripMenuItem";
            this.cSIToolStripMenuItem.Size = new System.Drawing.Size(91, 22);
            this.cSIToolStripMenuItem.Text = "CSI";
            this.cSIToolStripMenuItem.Click += new System.EventHandler(this.cSIToolStripMenuItem_Click);
            // 
            // optionsMenu
            // 
            this.optionsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loopCommandToolStripMenuItem,
            this.startOnExtEventToolStripMenuItem,
            this.disableEventTimeoutToolStripMenuItem,
            this.sendBTAOnAllActiveLanesToolStripMenuItem,
            this.enableHoldTrailTestModeToolStripMenuItem,
            this.toolStripMenuItem8,
            this.enableCommandInsertionDuringVideoToolStripMenuItem,
            this.enableVideoModeInMacrosToolStripMenuItem,
            this.sendSinglePacketPerHSBurstToolStripMenuItem,
            this.allowImageRescalingToolStripMenuItem,
            this.toolStripMenuItem9,
            this.clkOnBeforeCmdToolStripMenuItem,
            this.clkOffAfterHSBurstToolStripMenuItem,
            this.toolStripMenuItem6,
            this.sendPPSWithCompressedVideoToolStripMenuItem,
            this.enableDSIScramblingToolStripMenuItem,
            this.enableCSIPerlaneScramblingToolStripMenuItem,
            this.enableEoTPacketsToolStripMenuItem,
            this.encodeRAWFormatAsBayerToolStripMenuItem,
            this.alwaysUsePredictor1ForCompressionToolStripMenuItem,
            this.toolStripMenuItem5,
            this.configureDPhyTimingToolStripMenuItem,
            this.configureWriteMemoryBehaviorToolStripMenuItem,
            this.configureDSCToolStripMenuItem,
            this.toolStripSeparator4,
            this.gUIOptionsToolStripMenuItem,
            this.configureColorOptionsTooLStripMenuItem});
            this.optionsMenu.Name = "optionsMenu";
            this.optionsMenu.Size = new System.Drawing.Size(61, 20);
            this.optionsMenu.Text = "Options";
            this.optionsMenu.DropDownOpening += new System.EventHandler(this.optionsMenu_DropDownOpening);
            // 
            // loopCommandToolStripMenuItem
            // 
            this.loopCommandToolStripMenuItem.Name = "loopCommandToolStripMenuItem";
            this.loopCommandToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.loopCommandToolStripMenuItem.Text = "Loop commands";
            this.loopCommandToolStripMenuItem.Click += new System.EventHandler(this.loopNonvideoCommandToolStripMenuItem_Click);
            // 
            // startOnExtEventToolStripMenuItem
            // 
            this.startOnExtEventToolStripMenuItem.Name = "startOnExtEventToolStripMenuItem";
            this.startOnExtEventToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.startOnExtEventToolStripMenuItem.Text = "Wait on external event to start";
            this.startOnExtEventToolStripMenuItem.Click += new System.EventHandler(this.startOnExtEventToolStripMenuItem_Click);
            // 
            // disableEventTimeoutToolStripMenuItem
            // 
            this.disableEventTimeoutToolStripMenuItem.Name = "disableEventTimeoutToolStripMenuItem";
            this.disableEventTimeoutToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.disableEventTimeoutToolStripMenuItem.Text = "Disable event timeout";
            this.disableEventTimeoutToolStripMenuItem.Click += new System.EventHandler(this.disableEventTimeoutToolStripMenuItem_Click);
            // 
            // sendBTAOnAllActiveLanesToolStripMenuItem
            // 
            this.sendBTAOnAllActiveLanesToolStripMenuItem.Name = "sendBTAOnAllActiveLanesToolStripMenuItem";
            this.sendBTAOnAllActiveLanesToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.sendBTAOnAllActiveLanesToolStripMenuItem.Text = "Send BTA on all active lanes";
            this.sendBTAOnAllActiveLanesToolStripMenuItem.Click += new System.EventHandler(this.sendBTAOnAllActiveLanesToolStripMenuItem_Click);
            // 
            // enableHoldTrailTestModeToolStripMenuItem
            // 
            this.enableHoldTrailTestModeToolStripMenuItem.Name = "enableHoldTrailTestModeToolStripMenuItem";
            this.enableHoldTrailTestModeToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.enableHoldTrailTestModeToolStripMenuItem.Text = "Enable \"Hold Trail\" test mode";
            this.enableHoldTrailTestModeToolStripMenuItem.Click += new System.EventHandler(this.enableHoldTrailTestModeToolStripMenuItem_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(300, 6);
            // 
            // enableCommandInsertionDuringVideoToolStripMenuItem
            // 
            this.enableCommandInsertionDuringVideoToolStripMenuItem.Name = "enableCommandInsertionDuringVideoToolStripMenuItem";
            this.enableCommandInsertionDuringVideoToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.enableCommandInsertionDuringVideoToolStripMenuItem.Text = "Enable command insertion";
            this.enableCommandInsertionDuringVideoToolStripMenuItem.Click += new System.EventHandler(this.enableCommandInsertionDuringVideoToolStripMenuItem_Click);
            // 
            // enableVideoModeInMacrosToolStripMenuItem
            // 
            this.enableVideoModeInMacrosToolStripMenuItem.Name = "enableVideoModeInMacrosToolStripMenuItem";
            this.enableVideoModeInMacrosToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.enableVideoModeInMacrosToolStripMenuItem.Text = "Enable video mode in macros";
            this.enableVideoModeInMacrosToolStripMenuItem.Click += new System.EventHandler(this.enableVideoModeInMacrosToolStripMenuItem_Click);
            // 
            // sendSinglePacketPerHSBurstToolStripMenuItem
            // 
            this.sendSinglePacketPerHSBurstToolStripMenuItem.Name = "sendSinglePacketPerHSBurstToolStripMenuItem";
            this.sendSinglePacketPerHSBurstToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.sendSinglePacketPerHSBurstToolStripMenuItem.Text = "Send single packet per HS burst";
            this.sendSinglePacketPerHSBurstToolStripMenuItem.Click += new System.EventHandler(this.sendSinglePacketPerHSBurstToolStripMenuItem_Click);
            // 
            // allowImageRescalingToolStripMenuItem
            // 
            this.allowImageRescalingToolStripMenuItem.Name = "allowImageRescalingToolStripMenuItem";
            this.allowImageRescalingToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.allowImageRescalingToolStripMenuItem.Text = "Allow image rescaling";
            this.allowImageRescalingToolStripMenuItem.Click += new System.EventHandler(this.allowImageRescalingToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(300, 6);
            // 
            // clkOnBeforeCmdToolStripMenuItem
            // 
            this.clkOnBeforeCmdToolStripMenuItem.Name = "clkOnBeforeCmdToolStripMenuItem";
            this.clkOnBeforeCmdToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.clkOnBeforeCmdToolStripMenuItem.Text = "Turn clk on when sending non-video Cmds";
            this.clkOnBeforeCmdToolStripMenuItem.Click += new System.EventHandler(this.clkOnBeforeCmdToolStripMenuItem_Click);
            // 
            // clkOffAfterHSBurstToolStripMenuItem
            // 
            this.clkOffAfterHSBurstToolStripMenuItem.Name = "clkOffAfterHSBurstToolStripMenuItem";
            this.clkOffAfterHSBurstToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.clkOffAfterHSBurstToolStripMenuItem.Text = "Turn clk off after HS burst (non-video)";
            this.clkOffAfterHSBurstToolStripMenuItem.Click += new System.EventHandler(this.clkOffAfterHSBurstToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(300, 6);
            // 
            // sendPPSWithCompressedVideoToolStripMenuItem
            // 
            this.sendPPSWithCompressedVideoToolStripMenuItem.Name = "sendPPSWithCompressedVideoToolStripMenuItem";
            this.sendPPSWithCompressedVideoToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.sendPPSWithCompressedVideoToolStripMenuItem.Text = "Send PPS with compressed video";
            this.sendPPSWithCompressedVideoToolStripMenuItem.Click += new System.EventHandler(this.sendPPSWithCompressedVideoToolStripMenuItem_Click);
            // 
            // enableDSIScramblingToolStripMenuItem
            // 
            this.enableDSIScramblingToolStripMenuItem.Name = "enableDSIScramblingToolStripMenuItem";
            this.enableDSIScramblingToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.enableDSIScramblingToolStripMenuItem.Text = "Enable DSI scrambling";
            this.enableDSIScramblingToolStripMenuItem.Click += new System.EventHandler(this.enableDSIScramblingToolStripMenuItem_Click);
            // 
            // enableCSIPerlaneScramblingToolStripMenuItem
            // 
            this.enableCSIPerlaneScramblingToolStripMenuItem.Name = "enableCSIPerlaneScramblingToolStripMenuItem";
            this.enableCSIPerlaneScramblingToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.enableCSIPerlaneScramblingToolStripMenuItem.Text = "Enable CSI per-lane scrambling";
            this.enableCSIPerlaneScramblingToolStripMenuItem.Click += new System.EventHandler(this.enableCSIPerlaneScramblingToolStripMenuItem_Click);
            // 
            // enableEoTPacketsToolStripMenuItem
            // 
            this.enableEoTPacketsToolStripMenuItem.Name = "enableEoTPacketsToolStripMenuItem";
            this.enableEoTPacketsToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.enableEoTPacketsToolStripMenuItem.Text = "Enable EoT packets";
            this.enableEoTPacketsToolStripMenuItem.Click += new System.EventHandler(this.enableEoTPacketsToolStripMenuItem_Click);
            // 
            // encodeRAWFormatAsBayerToolStripMenuItem
            // 
            this.encodeRAWFormatAsBayerToolStripMenuItem.Name = "encodeRAWFormatAsBayerToolStripMenuItem";
            this.encodeRAWFormatAsBayerToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.encodeRAWFormatAsBayerToolStripMenuItem.Text = "Encode RAW format as Bayer";
            this.encodeRAWFormatAsBayerToolStripMenuItem.Click += new System.EventHandler(this.encodeRAWFormatAsBayerToolStripMenuItem_Click);
            // 
            // alwaysUsePredictor1ForCompressionToolStripMenuItem
            // 
            this.alwaysUsePredictor1ForCompressionToolStripMenuItem.Name = "alwaysUsePredictor1ForCompressionToolStripMenuItem";
            this.alwaysUsePredictor1ForCompressionToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.alwaysUsePredictor1ForCompressionToolStripMenuItem.Text = "Always use Predictor1 for compression";
            this.alwaysUsePredictor1ForCompressionToolStripMenuItem.Click += new System.EventHandler(this.alwaysUsePredictor1ForCompressionToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(300, 6);
            // 
            // configureDPhyTimingToolStripMenuItem
            // 
            this.configureDPhyTimingToolStripMenuItem.Name = "configureDPhyTimingToolStripMenuItem";
            this.configureDPhyTimingToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.configureDPhyTimingToolStripMenuItem.Text = "Configure DPhy timing...";
            this.configureDPhyTimingToolStripMenuItem.Click += new System.EventHandler(this.configureDPhyTimingToolStripMenuItem_Click);
            // 
            // configureWriteMemoryBehaviorToolStripMenuItem
            // 
            this.configureWriteMemoryBehaviorToolStripMenuItem.Name = "configureWriteMemoryBehaviorToolStripMenuItem";
            this.configureWriteMemoryBehaviorToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.configureWriteMemoryBehaviorToolStripMenuItem.Text = "Configure Write Memory commands...";
            this.configureWriteMemoryBehaviorToolStripMenuItem.Click += new System.EventHandler(this.configureWriteMemoryBehaviorToolStripMenuItem_Click);
            // 
            // configureDSCToolStripMenuItem
            // 
            this.configureDSCToolStripMenuItem.Name = "configureDSCToolStripMenuItem";
            this.configureDSCToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.configureDSCToolStripMenuItem.Text = "Configure DSC...";
            this.configureDSCToolStripMenuItem.Click += new System.EventHandler(this.configureDSCToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(300, 6);
            // 
            // gUIOptionsToolStripMenuItem
            // 
            this.gUIOptionsToolStripMenuItem.Name = "gUIOptionsToolStripMenuItem";
            this.gUIOptionsToolStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.gUIOptionsToolStripMenuItem.Text = "Set GUI options...";
            this.gUIOptionsToolStripMenuItem.Click += new System.EventHandler(this.gUIOptionsToolStripMenuItem_Click);
            // 
            // configureColorOptionsTooLStripMenuItem
            // 
            this.configureColorOptionsTooLStripMenuItem.Name = "configureColorOptionsTooLStripMenuItem";
            this.configureColorOptionsTooLStripMenuItem.Size = new System.Drawing.Size(303, 22);
            this.configureColorOptionsTooLStripMenuItem.Text = "Set colors...";
            this.configureColorOptionsTooLStripMenuItem.Click += new System.EventHandler(this.configureColorOptionsTooLStripMenuItem_Click);
            // 
            // scriptMenu
            // 
            this.scriptMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startRecordingToolStripMenuItem,
            this.endRecordingToolStripMenuItem,
            this.writeAllStateToolStripMenuItem,
            this.writeCurrentCmdsToolStripMenuItem});
            this.scriptMenu.Name = "scriptMenu";
            this.scriptMenu.Size = new System.Drawing.Size(49, 20);
            this.scriptMenu.Text = "Script";
            this.scriptMenu.DropDownOpening += new System.EventHandler(this.scriptMenu_DropDownOpening);
            this.scriptMenu.Click += new System.EventHandler(this.scriptMenu_Click);
            // 
            // startRecordingToolStripMenuItem
            // 
            this.startRecordingToolStripMenuItem.Name = "startRecordingToolStripMenuItem";
            this.startRecordingToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.startRecordingToolStripMenuItem.Text = "Start Recording...";
            this.startRecordingToolStripMenuItem.Click += new System.EventHandler(this.startRecordingToolStripMenuItem_Click);
            // 
            // endRecordingToolStripMenuItem
            // 
            this.endRecordingToolStripMenuItem.Name = "endRecordingToolStripMenuItem";
            this.endRecordingToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.endRecordingToolStripMenuItem.Text = "End Recording";
            this.endRecordingToolStripMenuItem.Click += new System.EventHandler(this.endRecordingToolStripMenuItem_Click);
            // 
            // writeAllStateToolStripMenuItem
            // 
            this.writeAllStateToolStripMenuItem.Name = "writeAllStateToolStripMenuItem";
            this.writeAllStateToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.writeAllStateToolStripMenuItem.Text = "Write Current State";
            this.writeAllStateToolStripMenuItem.Click += new System.EventHandler(this.writeCurrentStateToolStripMenuItem_Click);
            // 
            // writeCurrentCmdsToolStripMenuItem
            // 
            this.writeCurrentCmdsToolStripMenuItem.Name = "writeCurrentCmdsToolStripMenuItem";
            this.writeCurrentCmdsToolStripMenuItem.Size = new System.Drawing.Size(179, 22);
            this.writeCurrentCmdsToolStripMenuItem.Text = "Write Current Cmds";
            this.writeCurrentCmdsToolStripMenuItem.Click += new System.EventHandler(this.writeCurrentCmdsToolStripMenuItem_Click);
            // 
            // aboutMenu
            // 
            this.aboutMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpToolStripMenuItem,
            this.helpRPCToolStripMenuItem,
            this.helpRPCCommandsToolStripMenuItem,
            this.helpFileCommandToolStripMenuItem,
            this.enterLicenseToolStripMenuItem,
            this.toolStripMenuItem3,
            this.computeECCToolStripMenuItem1,
            this.computeCRCToolStripMenuItem1,
            this.viewDataTypesToolStripMenuItem1,
            this.fileCommandSummaryToolStripMenuItem,
            this.toolStripMenuItem4,
            this.keyboardShortcutsToolStripMenuItem,
            this.tipsToolStripMenuItem,
            this.aboutAboutMenu});
            this.aboutMenu.Name = "aboutMenu";
            this.aboutMenu.Size = new System.Drawing.Size(52, 20);
            this.aboutMenu.Text = "&About";
            this.aboutMenu.DropDownOpening += new System.EventHandler(this.aboutMenu_DropDownOpening);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.helpToolStripMenuItem.Text = "Help...";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // helpRPCToolStripMenuItem
            // 
            this.helpRPCToolStripMenuItem.Name = "helpRPCToolStripMenuItem";
            this.helpRPCToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.helpRPCToolStripMenuItem.Text = "Help RPC...";
            this.helpRPCToolStripMenuItem.Click += new System.EventHandler(this.helpRPCToolStripMenuItem_Click);
            // 
            // helpRPCCommandsToolStripMenuItem
            // 
            this.helpRPCCommandsToolStripMenuItem.Name = "helpRPCCommandsToolStripMenuItem";
            this.helpRPCCommandsToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.helpRPCCommandsToolStripMenuItem.Text = "Help RPC Commands...";
            this.helpRPCCommandsToolStripMenuItem.Click += new System.EventHandler(this.helpRPCCommandsToolStripMenuItem_Click);
            // 
            // helpFileCommandToolStripMenuItem
            // 
            this.helpFileCommandToolStripMenuItem.Name = "helpFileCommandToolStripMenuItem";
            this.helpFileCommandToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.helpFileCommandToolStripMenuItem.Text = "Help File Command...";
            this.helpFileCommandToolStripMenuItem.Click += new System.EventHandler(this.helpFileCommandToolStripMenuItem_Click);
            // 
            // enterLicenseToolStripMenuItem
            // 
            this.enterLicenseToolStripMenuItem.Name = "enterLicenseToolStripMenuItem";
            this.enterLicenseToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.enterLicenseToolStripMenuItem.Text = "Enter License...";
            this.enterLicenseToolStripMenuItem.Click += new System.EventHandler(this.enterLicenseToolStripMenuItem_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(212, 6);
            // 
            // computeECCToolStripMenuItem1
            // 
            this.computeECCToolStripMenuItem1.Name = "computeECCToolStripMenuItem1";
            this.computeECCToolStripMenuItem1.Size = new System.Drawing.Size(215, 22);
            this.computeECCToolStripMenuItem1.Text = "Compute ECC...";
            this.computeECCToolStripMenuItem1.Click += new System.EventHandler(this.computeECCToolStripMenuItem1_Click);
            // 
            // computeCRCToolStripMenuItem1
            // 
            this.computeCRCToolStripMenuItem1.Name = "computeCRCToolStripMenuItem1";
            this.computeCRCToolStripMenuItem1.Size = new System.Drawing.Size(215, 22);
            this.computeCRCToolStripMenuItem1.Text = "Compute CRC...";
            this.computeCRCToolStripMenuItem1.Click += new System.EventHandler(this.computeCRCToolStripMenuItem1_Click);
            // 
            // viewDataTypesToolStripMenuItem1
            // 
            this.viewDataTypesToolStripMenuItem1.Name = "viewDataTypesToolStripMenuItem1";
            this.viewDataTypesToolStripMenuItem1.Size = new System.Drawing.Size(215, 22);
            this.viewDataTypesToolStripMenuItem1.Text = "MIPI Data Types...";
            this.viewDataTypesToolStripMenuItem1.Click += new System.EventHandler(this.viewDataTypesToolStripMenuItem1_Click);
            // 
            // fileCommandSummaryToolStripMenuItem
            // 
            this.fileCommandSummaryToolStripMenuItem.Name = "fileCommandSummaryToolStripMenuItem";
            this.fileCommandSummaryToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.fileCommandSummaryToolStripMenuItem.Text = "File Command Summary...";
            this.fileCommandSummaryToolStripMenuItem.Click += new System.EventHandler(this.fileCommandSummaryToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(212, 6);
            // 
            // keyboardShortcutsToolStripMenuItem
            // 
            this.keyboardShortcutsToolStripMenuItem.Name = "keyboardShortcutsToolStripMenuItem";
            this.keyboardShortcutsToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.keyboardShortcutsToolStripMenuItem.Text = "Keyboard Shortcuts...";
            this.keyboardShortcutsToolStripMenuItem.Click += new System.EventHandler(this.keyboardShortcutsToolStripMenuItem_Click);
            // 
            // tipsToolStripMenuItem
            // 
            this.tipsToolStripMenuItem.Name = "tipsToolStripMenuItem";
            this.tipsToolStripMenuItem.Size = new System.Drawing.Size(215, 22);
            this.tipsToolStripMenuItem.Text = "Tips...";
            this.tipsToolStripMenuItem.Visible = false;
            this.tipsToolStripMenuItem.Click += new System.EventHandler(this.tipsToolStripMenuItem_Click);
            // 
            // aboutAboutMenu
            // 
            this.aboutAboutMenu.Name = "aboutAboutMenu";
            this.aboutAboutMenu.Size = new System.Drawing.Size(215, 22);
            this.aboutAboutMenu.Text = "About...";
            this.aboutAboutMenu.Click += new System.EventHandler(this.aboutAboutMenu_Click);
            // 
            // debugMenu
            // 
            this.debugMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loopInHSonlyToolStripMenuItem,
            this.testTextFileEditDlgToolStripMenuItem,
            this.startDSCServerToolStripMenuItem,
            this.generateLicenseStringsToolStripMenuItem,
            this.generatePGLicenseStringsToolStripMenuItem,
            this.loadAppConfigToolStripMenuItem,
            this.pPSConfigToolStripMenuItem,
            this.uncalVoltageToolStripMenuItem});
            this.debugMenu.Name = "debugMenu";
            this.debugMenu.Size = new System.Drawing.Size(54, 20);
            this.debugMenu.Text = "Debug";
            this.debugMenu.Visible = false;
            this.debugMenu.DropDownOpening += new System.EventHandler(this.debugMenu_DropDownOpening);
            // 
            // loopInHSonlyToolStripMenuItem
            // 
            this.loopInHSonlyToolStripMenuItem.Name = "loopInHSonlyToolStripMenuItem";
            this.loopInHSonlyToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.loopInHSonlyToolStripMenuItem.Text = "Loop in HS-only";
            this.loopInHSonlyToolStripMenuItem.Click += new System.EventHandler(this.loopInHSonlyToolStripMenuItem_Click);
            // 
            // testTextFileEditDlgToolStripMenuItem
            // 
            this.testTextFileEditDlgToolStripMenuItem.Enabled = false;
            this.testTextFileEditDlgToolStripMenuItem.Name = "testTextFileEditDlgToolStripMenuItem";
            this.testTextFileEditDlgToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.testTextFileEditDlgToolStripMenuItem.Text = "Test TextFileEditDlg";
            this.testTextFileEditDlgToolStripMenuItem.Click += new System.EventHandler(this.testTextFileEditDlgToolStripMenuItem_Click);
            // 
            // startDSCServerToolStripMenuItem
            // 
            this.startDSCServerToolStripMenuItem.Enabled = false;
            this.startDSCServerToolStripMenuItem.Name = "startDSCServerToolStripMenuItem";
            this.startDSCServerToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.startDSCServerToolStripMenuItem.Text = "Start DSCServer";
            this.startDSCServerToolStripMenuItem.Click += new System.EventHandler(this.startDSCServerToolStripMenuItem_Click);
            // 
            // generateLicenseStringsToolStripMenuItem
            // 
            this.generateLicenseStringsToolStripMenuItem.Name = "generateLicenseStringsToolStripMenuItem";
            this.generateLicenseStringsToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.generateLicenseStringsToolStripMenuItem.Text = "Generate License Strings...";
            this.generateLicenseStringsToolStripMenuItem.Click += new System.EventHandler(this.generateLicenseStringsToolStripMenuItem_Click);
            // 
            // generatePGLicenseStringsToolStripMenuItem
            // 
            this.generatePGLicenseStringsToolStripMenuItem.Name = "generatePGLicenseStringsToolStripMenuItem";
            this.generatePGLicenseStringsToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.generatePGLicenseStringsToolStripMenuItem.Text = "Generate PG License Strings...";
            this.generatePGLicenseStringsToolStripMenuItem.Click += new System.EventHandler(this.generatePGLicenseStringsToolStripMenuItem_Click);
            // 
            // pPSConfigToolStripMenuItem
            // 
            this.pPSConfigToolStripMenuItem.Name = "pPSConfigToolStripMenuItem";
            this.pPSConfigToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.pPSConfigToolStripMenuItem.Text = "PPS Config...";
            this.pPSConfigToolStripMenuItem.Click += new System.EventHandler(this.pPSConfigToolStripMenuItem_Click);
            // 
            // uncalVoltageToolStripMenuItem
            // 
            this.uncalVoltageToolStripMenuItem.Name = "uncalVoltageToolStripMenuItem";
            this.uncalVoltageToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
            this.uncalVoltageToolStripMenuItem.Text = "Uncal Voltage...";
            this.uncalVoltageToolStripMenuItem.Click += new System.EventHandler(this.uncalVoltageToolStripMenuItem_Click);
            // 
            // loadAppSettingsToolStripMenuItem
            // 
            this.loadAppSettingsToolStripMenuItem.Name = "loadAppSettingsToolStripMenuItem";
            this.loadAppSettingsToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.loadAppSettingsToolStripMenuItem.Text = "Load App Config...";
            this.loadAppSettingsToolStripMenuItem.Click += new System.EventHandler(this.loadAppConfigToolStripMenuItem_Click);
            // 
            // saveAppConfigToolStripMenuItem
            // 
            this.saveAppConfigToolStripMenuItem.Name = "saveAppConfigToolStripMenuItem";
            this.saveAppConfigToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.saveAppConfigToolStripMenuItem.Text = "Save App Config...";
            this.saveAppConfigToolStripMenuItem.Click += new System.EventHandler(this.saveAppConfigToolStripMenuItem_Click);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(207, 6);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(819, 655);
            this.Controls.Add(this.mainStatus);
            this.Controls.Add(this.mainMenuStrip);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.MainMenuStrip = this.mainMenuStrip;
            this.Name = "MainForm";
            this.Text = "DPhyGenCtl";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.mainStatus.ResumeLayout(false);
            this.mainStatus.PerformLayout();
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.StatusStrip mainStatus;
        private System.Windows.Forms.MenuStrip mainMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        private System.Windows.Forms.ToolStripMenuItem fileOpenMenu;
        private System.Windows.Forms.ToolStripMenuItem fileSaveMenu;
        private System.Windows.Forms.ToolStripMenuItem fileRecentMenu;
        private System.Windows.Forms.ToolStripMenuItem aboutMenu;
        private System.Windows.Forms.ToolStripMenuItem aboutAboutMenu;
        private System.Windows.Forms.ToolStripMenuItem fileExitMenu;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripStatusLabel PELNOFENLabel;
        private System.Windows.Forms.ToolStripMenuItem fileSaveAsMenu;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripStatusLabel devLabel;
        private System.Windows.Forms.ToolStripMenuItem connectMenu;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disconnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearMRUFilesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem standardMenu;
        private System.Windows.Forms.ToolStripMenuItem dSIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cSIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsMenu;
        private System.Windows.Forms.ToolStripMenuItem runScriptToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableCommandInsertionDuringVideoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem enableRPCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem loopCommandToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem configureDPhyTimingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendCmdToFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configureWriteMemoryBehaviorToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableEoTPacketsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem disableEventTimeoutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startOnExtEventToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripStatusLabel versionLabel;
        private System.Windows.Forms.ToolStripMenuItem encodeRAWFormatAsBayerToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem configureColorOptionsTooLStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem scriptMenu;
        private System.Windows.Forms.ToolStripMenuItem startRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem endRecordingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writeAllStateToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel recordingLabel;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem updateFirmwareToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gUIOptionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem debugMenu;
        private System.Windows.Forms.ToolStripMenuItem loopInHSonlyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem alwaysUsePredictor1ForCompressionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpRPCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clkOnBeforeCmdToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendSinglePacketPerHSBurstToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clkOffAfterHSBurstToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableVideoModeInMacrosToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem configureDSCToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem allowImageRescalingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpRPCCommandsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testTextFileEditDlgToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem startDSCServerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableHoldTrailTestModeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem restoreFactoryDefaultsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendPPSWithCompressedVideoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableDSIScramblingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem syncWithSlaveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showSlaveGUIToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem tipsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem10;
        private System.Windows.Forms.ToolStripMenuItem generateLicenseStringsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writeCurrentCmdsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem keyboardShortcutsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadAppConfigToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pPSConfigToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uncalVoltageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enableCSIPerlaneScramblingToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem enterLicenseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem sendBTAOnAllActiveLanesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem computeECCToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem computeCRCToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem viewDataTypesToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem fileCommandSummaryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpFileCommandToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generatePGLicenseStringsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadAppSettingsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAppConfigToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem11;
    }
}
