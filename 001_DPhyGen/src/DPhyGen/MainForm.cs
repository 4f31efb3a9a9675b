/*
 * MainForm is the main MDI window. It wires the shared communication, instrument and packet
 * objects into G, hosts G.m_pgForm as its only child, and keeps the menus and status bar in sync
 * with that form's option fields. The load order is fixed. MainForm_Load builds the shared
 * objects, reads the app settings and command-line arguments, then starts a one-shot timer.
 * MsgTimerTick then loads a .cfg file and connects to the instrument. App settings and .cfg files
 * both go through SerialCfg: the same Xfer sequence serves reading and writing, so the call order
 * is the file layout. Closing saves the app settings (except on a slave), disconnects, and saves
 * the recent-file list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;
using BelriTia;
using System.Collections.Generic;

namespace DPhyGen {
    public partial class MainForm : Form {

        #region Tips

        /// <summary>
        /// Lines passed to CustomControls.TipDlg by ShowTipDialog and by the Tips menu item. That
        /// menu item is created invisible in InitializeComponent.
        /// </summary>
        private string[] m_tips = new string[] {
            "Test 1",
            "Test 2\nTest2"
            };

        /// <summary>
        /// Shows the tips modally; it blocks until the dialog is dismissed.
        /// </summary>
        public void ShowTipDialog() {
            CustomControls.TipDlg dlg = new CustomControls.TipDlg(m_tips);
            dlg.ShowDialog();
        }
        #endregion

        /// <summary>
        /// Writes a console line only for negative codes and returns rc unchanged, so a call can
        /// wrap an expression, as in "rc = PSError(Foo(), "Foo")". For example, rc = -3 writes "Foo
        /// returned error -3", while rc = 0 or 5 writes nothing.
        /// </summary>
        public int PSError(int rc, string functionName) {
            string msg = string.Format("{0} returned error {1}", functionName, rc.ToString());
            if (rc < 0) {
                Console.WriteLine(msg);
            }
            return rc;
        }

    /// <summary>
    /// Registry path under HKEY_CURRENT_USER. The recent-file list is stored in its "\MRU" subkey,
    /// both when the MRU menu is created in MainForm_Load and when it is saved on close.
    /// </summary>
    private static string mruRegKey = "SOFTWARE\\DPhyGen" ;
    /// <summary>
    /// Recent-files menu built in MainForm_Load with up to 16 entries. OnMruFile handles its
    /// clicks, and it is saved to the registry by both close paths.
    /// </summary>
    protected MruStripMenuInline mruMenu;
    /// <summary>
    /// Starts as a 640 x 480 set. The debug "PPS Config..." handler replaces it only when its
    /// dialog reports a change.
    /// </summary>
    public PPSConfigSet m_configSet = new PPSConfigSet(640, 480);
    // file dialog settings
    public FileNamePlus m_fileNamePlus = new FileNamePlus();
    /// <summary>
    /// The three KeyHelpDlg fields start null. Each is built on the first request, made modeless,
    /// and then reused, so later requests only bring the existing window back.
    /// </summary>
    public CustomControls.KeyHelpDlg m_CSIDataTypesDlg;
    public CustomControls.KeyHelpDlg m_DSIDataTypesDlg;
    public CustomControls.KeyHelpDlg m_FileCommandSyntaxDlg;
    /// <summary>
    /// Output file name saved and loaded with the app settings (the "0.2.0 additions" position in
    /// XferAppSettings). This form only persists it.
    /// </summary>
    public string m_outputFn = "";

    /// <summary>
    /// Set to false when a serial number is given on the command line. MsgTimerTick passes it to
    /// Connect, so with no serial number and this false the launch only disconnects instead of
    /// showing the connect dialog.
    /// </summary>
    public bool m_queryConnectAtLaunch = true;
    /// <summary>
    /// Parsed from the third command-line argument (1 means hide). While true, the form sits
    /// off-screen during init and is made invisible by MsgTimerTick.
    /// </summary>
    public bool m_hideAtLaunch = false;
    /// <summary>
    /// Real window position saved before the form is moved off-screen; MsgTimerTick puts it back.
    /// </summary>
    public Point m_startupLocation;
    /// <summary>
    /// Set by both RPCClose and OnClosing after the disconnect and MRU save have run.
    /// </summary>
    public bool m_closedAlready = false;
    /// <summary>
    /// Result of the DPI probe in the constructor: true only when the probe form's
    /// AutoScaleDimensions.Width equals 96.
    /// </summary>
    public bool m_dpi96 = false;
    /// <summary>
    /// Set when ProcessCmdKey sees the Shift key pressed; G.m_pgForm.UpdateSendButtonLabel is
    /// called right after.
    /// </summary>
    public bool m_shiftDown = false;

    /// <summary>
    /// Full path of the current .cfg file, or "" when none. It is persisted in App.Config, drives
    /// the title bar and Save menu texts, and is reloaded first by MsgTimerTick. It is reset to ""
    /// whenever default.cfg is loaded.
    /// </summary>
    private string m_configFileName = "";
    /// <summary>
    /// One-shot timer. MainForm_Load starts it with a 500 ms interval and MsgTimerTick stops it on
    /// its first tick, so the cfg load and connect run after the form has been shown.
    /// </summary>
    private Timer m_schedTimer = new Timer();
    /// <summary>
    /// Created with the form but initialized only on first use by Ctrl+D, because Init needs
    /// G.m_comm. Both close paths close, dispose and null it.
    /// </summary>
    private DebugDlg m_debugDlg = new DebugDlg();

    #region GUI Support

    /// <summary>
    /// G.mainFrm is assigned before InitializeComponent, so it is set by the time any
    /// designer-created control exists.
    /// </summary>
    public MainForm() {
        G.mainFrm = this;
        Font = new Font( "Microsoft Sans Serif", 11.0F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
        InitializeComponent();
        this.StartPosition = FormStartPosition.CenterScreen;

        // test DPI awareness
        DPhyGenForm pgForm = new DPhyGenForm();
        // The probe form is never shown. It only reads back AutoScaleDimensions after switching to
        // font-based scaling.
        pgForm.AutoScaleMode = AutoScaleMode.Font;
        // Any width other than 96 leaves m_dpi96 false; the inline comment reads this as a display
        // scaling other than 100%.
        m_dpi96 = pgForm.AutoScaleDimensions.Width == 96; // if not, then DPI setting is different from 100%
    }

    /// <summary>
    /// Runs once when the form loads. Later steps depend on earlier ones, so the order must be
    /// kept: shared objects, menus and colors, app settings, command-line arguments, child form
    /// init, then the deferred timer.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e) {
        // PGForm depends on valid G.m_comm and G.m_inst objects, so setup these first...
        G.m_commSupport = new PELNOFENCommSupport("DPhyGenSema");
        // m_comm is the same object as the comm support's m_pelnofenComm. UpdatePostConnect
        // reaches it through m_commSupport, and other code uses G.m_comm.
        G.m_comm = G.m_commSupport.m_pelnofenComm;
        // G.m_inst, G.m_pgForm, G.m_dphyPkt and G.m_dsiToPG are built in dependency order. DPhyPkt
        // needs the form's GeneratePPSFromFile as a delegate, and DSIToPG needs the comm, packet
        // and instrument objects built just before it.
        G.m_inst = new DPhyGenInst(G.m_comm);
        G.m_pgForm = new DPhyGenForm();
        G.m_dphyPkt = new DPhyPkt(new DPhyPkt.GenPPSFromFileDelegate(G.m_pgForm.GeneratePPSFromFile));
        G.m_dsiToPG = new DSIToPG(G.m_comm, G.m_dphyPkt, G.m_inst);

        // Initialize MRU file dialog support
        RegistryKey key = Registry.CurrentUser.OpenSubKey(mruRegKey);
        // The key is only opened and closed here. The MRU menu opens its own "\MRU" subkey.
        if (key != null) key.Close();
        // The recent list is inserted into fileMenu at fileRecentMenu. It keeps at most 16 files,
        // and a click calls OnMruFile with the entry number and file name.
        mruMenu = new MruStripMenuInline(fileMenu, fileRecentMenu, 
            new MruStripMenu.ClickedHandler(this.OnMruFile), mruRegKey + "\\MRU", 16);

        // Renderers and menu colors are set before app settings are read. ReadAppSettings calls
        // UpdateColors again once the stored colors are loaded.
        InitMenusAndStatus();
        // Applies the Clr values current at this point, before any settings file has been read.
        UpdateColors(false);

        // attempt to read settings from App.Config file
        if (!ReadAppSettings(false)) {
            // if not found, get defaults from DefaultApp.Config file
            ReadAppSettings(true);
        }

        // check for command-line args
        int serNum = 0, rpcPort = 0, hideAtLaunch = 0;
        // Arguments are positional and each is parsed only if the one before it parsed. For
        // example, "1234 5000 1" connects to serial 1234 without asking, enables RPC on port 5000
        // and hides the form. "1234 x 1" stops after the serial, so the hide flag is ignored.
        m_hideAtLaunch = false;
        // Only a parsable first argument disables the connect query. A negative number still
        // disables it but leaves G.m_serNum as loaded from App.Config.
        if (G.m_args != null && G.m_args.Length > 0 && Util.ParseIntRadix(G.m_args[0], ref serNum)) {
            m_queryConnectAtLaunch = false; // we've specified the serial number so connect without querying
            if (serNum >= 0)
                G.m_serNum = serNum;
            // A negative port skips EnableRPC but still lets the third argument be read.
            if (G.m_args.Length > 1 && Util.ParseIntRadix(G.m_args[1], ref rpcPort)) {
                if (rpcPort >= 0)
                    G.m_pgForm.EnableRPC(rpcPort);
                if (G.m_args.Length > 2 && Util.ParseIntRadix(G.m_args[2], ref hideAtLaunch)) {
                    // Only the value 1 hides the form; 0, 2 or any other number leaves it visible.
                    m_hideAtLaunch = hideAtLaunch == 1;
                }
            }
        }

        // initialize main form, minimize it from view during the init process
        if (m_hideAtLaunch) {
            // The window is parked at (-1000, -1000) rather than hidden, so it still initializes
            // normally. MsgTimerTick restores this location after setting Visible to false.
            m_startupLocation = this.Location;
            this.Location = new Point(-1000, -1000);
        }
        // Passing "" leaves the child form's title base empty. Init also sizes the main form
        // around the child and fills in the version label.
        Init("");

        // schedule timer for after displaying message box
        m_schedTimer.Tick += new EventHandler(MsgTimerTick);
        // 500 ms lets the form finish showing. The tick handler stops the timer on the first tick,
        // so it fires once.
        m_schedTimer.Interval = 500;
        m_schedTimer.Start();
        // Status pumps messages through Application.DoEvents, so the text is painted while loading
        // continues.
        this.Status("Initializing...");
    }

    /// <summary>
    /// Installs CustomProfessionalRenderer on the menu bar (2-pixel bottom highlight, no top) and
    /// on the status bar (1-pixel top highlight, no bottom), then applies the colors.
    /// </summary>
    private void InitMenusAndStatus() {
        MenuStrip ms = MainMenuStrip;
        ms.BackColor = Clr.MenuBgClr;
        ms.Renderer = new CustomProfessionalRenderer();
        ((CustomProfessionalRenderer)ms.Renderer).topEdgeHiliteWidth = 0;
        ((CustomProfessionalRenderer)ms.Renderer).bottomEdgeHiliteWidth = 2;

        mainStatus.Renderer = new CustomProfessionalRenderer();
        ((CustomProfessionalRenderer)mainStatus.Renderer).topEdgeHiliteWidth = 1;
        ((CustomProfessionalRenderer)mainStatus.Renderer).bottomEdgeHiliteWidth = 0;

        SetMenuColors();
    }

    /// <summary>
    /// Colors the menu bar, each top-level item and each menu item one level down. It is called at
    /// init, from Init and from every UpdateColors call, so color changes reach the menus.
    /// </summary>
    private void SetMenuColors() {
        MainMenuStrip.BackColor = Clr.MenuBgClr;
        ToolStripItemCollection c = MainMenuStrip.Items;
        // Each top-level item is cast to ToolStripMenuItem. All seven added by InitializeComponent
        // are menu items, so a different item type added to the bar would throw here.
        for (int i = 0; i < c.Count; i++) {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)c[i];
            menuItem.BackColor = Clr.MenuItemBgClr;
            menuItem.ForeColor = Clr.MenuItemFgClr;
            // Hiding the check margin also applies to items that are Checked; the options menu
            // shows its state this way.
            ToolStripDropDownMenu dropDown = (ToolStripDropDownMenu)menuItem.DropDown;
            dropDown.ShowCheckMargin = false;
            ToolStripItemCollection c2 = dropDown.Items;
            for (int j = 0; j < c2.Count; j++) {
                // Separators are skipped by the type test, so they keep the renderer's default
                // look.
                if (c2[j] is ToolStripMenuItem) {
                    ToolStripMenuItem m = (ToolStripMenuItem)c2[j];
                    m.BackColor = Clr.MenuItemBgClr;
                    m.ForeColor = Clr.MenuItemFgClr;
                }
            }
        }
    }

    #endregion

    #region Status Support

    /// <summary>
    /// Short form that always pumps messages after setting the text.
    /// </summary>
    public void Status(string text) {
        Status(text, true);
    }

    /// <summary>
    /// Sets the status text and, when doEvents is true, processes pending messages so the text
    /// appears during long operations.
    /// </summary>
    public void Status(string text, bool doEvents) {
        // The old height is taken first because new text can make the status strip taller.
        int h = mainStatus.Height;
        statusLabel.Text = text;
        // The form grows by the same amount so the child area keeps its size. For example, a strip
        // growing from 23 to 41 pixels adds 18 pixels to the form height.
        if (mainStatus.Height != h) { // height has changed?
            this.Height += mainStatus.Height - h;
        }
        // Callers in tight loops can pass false to avoid re-entrant message processing.
        if (doEvents) {
            Application.DoEvents();
        }
    }

    /// <summary>
    /// Returns what is shown in the status label, including text set by the child form.
    /// </summary>
    public string GetStatus() {
        return statusLabel.Text;
    }

    /// <summary>
    /// Reflects G.m_pgForm.ScriptRecording in the status bar: a fixed 60-pixel bordered "Recording"
    /// label while recording, otherwise an empty borderless label.
    /// </summary>
    public void DisplayScriptRecording() {
        if (G.m_pgForm.ScriptRecording) {
            // AutoSize must be off for the fixed Width to take effect.
            recordingLabel.AutoSize = false;
            recordingLabel.Width = 60;
            recordingLabel.ForeColor = Color.FromArgb(250, 190, 30);
            recordingLabel.Text = "Recording";
            recordingLabel.BorderSides = ToolStripStatusLabelBorderSides.Left | ToolStripStatusLabelBorderSides.Right;
        } else {
            recordingLabel.AutoSize = true;
            recordingLabel.Text = "";
            recordingLabel.BorderSides = ToolStripStatusLabelBorderSides.None;
            recordingLabel.ForeColor = Color.White;
        }
    }
    #endregion

    /// <summary>
    /// Attaches G.m_pgForm as an MDI child, initializes it with the given title base and shows it.
    /// It must run after MainForm_Load has created the child form.
    /// </summary>
    private void Init(string titleBase) {
        G.m_pgForm.MdiParent = this;
        G.m_pgForm.Init(titleBase, null);
        G.m_pgForm.Show();
        // The 130 pixels beyond the child's height leave room for the menu bar, status bar and
        // frame.
        this.Height = G.m_pgForm.Height + 130;
        // Shows the four-part assembly version, replacing the designer's placeholder text.
        versionLabel.Text = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        SetMenuColors();
        DisplayScriptRecording();
    }

    /// <summary>
    /// Pushes the Clr palette to this form, the child form, MsgBox defaults, the status bar and the
    /// menus. With colorEditing true, drawing is suspended around the updates so the form repaints
    /// once.
    /// </summary>
    public void UpdateColors(bool colorEditing) {
        // SuspendDrawing and ResumeDrawing must stay paired; both are gated by the same flag.
        if (colorEditing) this.SuspendDrawing();
        ColorMgr.UpdateColors(this);
        G.m_pgForm.UpdateColors(colorEditing);

        // MsgBox uses static colors, so message boxes shown afterwards pick up the palette.
        MsgBox.m_backColor = Clr.FormBgClr;
        MsgBox.m_foreColor = Clr.FormFgClr;
        MsgBox.m_buttonBackColor = Clr.ButtonBgClr;
        MsgBox.m_buttonForeColor = Clr.ButtonFgClr;

        mainStatus.ForeColor = Clr.MenuItemFgClr;
        mainStatus.BackColor = Clr.MenuBgClr;

        SetMenuColors();
        if (colorEditing) this.ResumeDrawing();
    }

    /// <summary>
    /// Shows "DPhyGenCtl - name.cfg" using only the file name, or plain "DPhyGenCtl" when
    /// m_configFileName is "", as after default.cfg is loaded.
    /// </summary>
    private void SetAppTitle() {
        string fn = System.IO.Path.GetFileName(m_configFileName);
        if (fn != "") {
            this.Text = "DPhyGenCtl - " + fn;
        } else {
            this.Text = "DPhyGenCtl";
        }
    }

    #region Close Support

    /// <summary>
    /// Close path used by RPC. It skips G.m_pgForm.OkayToClose, the Control-key prompt and
    /// WriteAppSettings, but disconnects, saves the MRU list and disposes the debug dialog before
    /// calling Close.
    /// </summary>
    public void RPCClose() {
        this.Status("Closing...");
        Disconnect(true);
        mruMenu.SaveToRegistry(mruRegKey + "\\MRU");
        if (m_debugDlg != null) {
            m_debugDlg.Close();
            m_debugDlg.Dispose();
            m_debugDlg = null;
        }
        m_closedAlready = true;
        this.Close();
    }

    /// <summary>
    /// User-driven close. The child form can veto it, and the app settings are saved unless Control
    /// is held and confirmed, or this instance is a slave.
    /// </summary>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
        // When the child form refuses, the close is cancelled before anything is saved or
        // disconnected.
        if (!G.m_pgForm.OkayToClose()) {
            e.Cancel = true;
            return;
        }
        this.Status("Closing...");

        // Holding Control while closing offers to skip saving App.Config. Answering No saves as
        // usual.
        bool noParms = Util.IsControlKeyPressed();
        if (noParms) {
            noParms = MsgBox.YesNo("Because the control key is pressed, do you want to exit without saving the current application configuration?");
        }
        // A slave instance never writes App.Config, so it cannot overwrite the master's saved
        // settings.
        if (!noParms && !G.m_pgForm.IsSlave()) {
            WriteAppSettings(); // writes App.Config to app data folder
        }

        // Disconnect(true) also cleans up the slave, as asked by the true argument passed to
        // CleanUpPG.
        Disconnect(true);
        mruMenu.SaveToRegistry(mruRegKey + "\\MRU");
        if (m_debugDlg != null) { 
            m_debugDlg.Close();
            m_debugDlg.Dispose();
            m_debugDlg = null;
        }
        m_closedAlready = true;
        base.OnClosing(e);
    }

    /// <summary>
    /// Recent-file click handler. The number is the entry's position in the MRU menu and is passed
    /// back to RemoveFile or SetFirstFile.
    /// </summary>
    private void OnMruFile(int number, string filename) {
        // ReadCfgFile returns true without loading when the child form refuses to close, so that
        // case moves the entry to the top.
        if (!ReadCfgFile(filename, false)) {
            if (MsgBox.YesNo("Error reading " + filename + "\nOkay to remove filename from recent list?", "Error", MsgBox.YESNOOPT.MSGBOX3_YN)) {
                mruMenu.RemoveFile(number);
            }
        } else {
            // A successful load moves the file to the top of the recent list.
            mruMenu.SetFirstFile(number);
        }
    }
    #endregion

    #region App-Settings Support

    /// <summary>
    /// Reads App.Config from the per-machine data folder, or DefaultApp.Config next to the
    /// executable when useDefault is true. It returns false when the file is missing or the read
    /// fails.
    /// </summary>
    private bool ReadAppSettings(bool useDefault) {
        string appFn;
        if (useDefault) {
            appFn = Application.StartupPath + "\\" + "DefaultApp.Config";
        } else {
            // Application.CommonAppDataPath ends in a version-numbered folder. Taking its parent
            // keeps one App.Config shared across versions.
            appFn = Directory.GetParent(Application.CommonAppDataPath).FullName + "\\" + "App.Config";
        }
        // Cfg info is never included here, so a plain settings read leaves the command setup to
        // the later .cfg load.
        bool ret = XferAppSettings(appFn, false, useDefault, false);
        
        // update colors
        UpdateColors(false);
        return ret;
    }

    /// <summary>
    /// Saves App.Config to the same parent-of-CommonAppDataPath folder ReadAppSettings reads from.
    /// </summary>
    private bool WriteAppSettings() {
        string appFn = Directory.GetParent(Application.CommonAppDataPath).FullName + "\\" + "App.Config";
        bool ret = XferAppSettings(appFn, true, false, false);
        // Called even when the write failed. It grants full access on the file after writing.
        FileIO.GrantFullAccess(appFn);
        return ret;
    }

    /// <summary>
    /// check to see if this app settings app has the optional cfg info
    /// </summary>
    private bool IsCfgInfoPresent(string appFn) {
        // Reads only the first value of an app settings file, its section flags, and tests the 512
        // bit, which XferAppSettings sets when a file carries .cfg data. It returns false for a
        // missing file or a read error.
        int cfgPresentFlag = 512;
        int sectionFlags = 0;
        if (!File.Exists(appFn)) {
            return false;
        }
        // SerialCfg is opened for reading (false) and closed before m_error is checked.
        SerialCfg cfg = new SerialCfg(appFn, false);
        cfg.Xfer(ref sectionFlags);
        cfg.Close();
        if (cfg.m_error) {
            return false;
        }
        return ((sectionFlags & cfgPresentFlag) != 0);
    }

    /// <summary>
    /// Reads or writes an app settings file with one fixed sequence of Xfer calls, so the order of
    /// the calls below is the file layout. Each new value must go after the existing ones, and
    /// older files are handled by the flag test before the DebugDlg state. The 512 bit of the first
    /// value records whether the file also carries .cfg data at its end.
    /// </summary>
    private bool XferAppSettings(string appFn, bool write, bool isDefault, bool includeCfgInfo) {
        int cfgPresentFlag = 512;
        // The base section value 2 marks files that include the DebugDlg state. Writing with cfg
        // info gives 2 | 512 = 514.
        int sectionFlags = 2;
        if (includeCfgInfo) {
            sectionFlags |= cfgPresentFlag;
        }
        // A missing file is reported as false for reading only. Writing creates it.
        if (!write) {
            if (!File.Exists(appFn)) {
                return false;
            }
        }
        SerialCfg cfg = new SerialCfg(appFn, write);
        if (write) {
            // Restores the saved colors before writing, per the inline comment, in case colors are
            // being edited.
            G.m_pgForm.RestoreColors(); // ensure we write out original colors in case colors are being edited
        }
        // On write this stores the flags. On read it is expected to replace them with the file's
        // value, so everything after depends on the file.
        cfg.Xfer(ref sectionFlags);
        // The cfg block is handled only if the caller asked for it and the flags carry the 512
        // bit. For example, a caller asking with a file storing 2 gives false.
        includeCfgInfo &= sectionFlags.IsFlagSet(cfgPresentFlag);
        // Clearing the 512 bit leaves only the base value for the version test below. For example,
        // 514 becomes 2, so the DebugDlg state is still read.
        sectionFlags &= ~cfgPresentFlag;  // turn off flag
        // The serial number is persisted, so the next launch can reconnect to the same instrument.
        cfg.Xfer(ref G.m_serNum);
        // When cfg data is embedded, an empty string is written in place of the .cfg path, since
        // the settings carry that data themselves. On read, or without embedded data, the path
        // field goes to m_configFileName, keeping the same slot in both cases.
        if (includeCfgInfo && write) {
            string dummy = "";
            cfg.Xfer(ref dummy);
        } else {
            cfg.Xfer(ref m_configFileName);
        }
        // The 13 palette colors follow in a fixed order, then the last file names of the firmware
        // dialog. Reordering them would make existing files load wrong colors.
        cfg.Xfer(ref Clr.FormBgClr);
        cfg.Xfer(ref Clr.FormFgClr);
        cfg.Xfer(ref Clr.ButtonBgClr);
        cfg.Xfer(ref Clr.ButtonFgClr);
        cfg.Xfer(ref Clr.MenuBgClr);
        cfg.Xfer(ref Clr.MenuItemBgClr);
        cfg.Xfer(ref Clr.MenuItemFgClr);
        cfg.Xfer(ref Clr.MenuItemHiliteBgClr);
        cfg.Xfer(ref Clr.MenuItemHiliteFgClr);
        cfg.Xfer(ref Clr.TabTextClr);
        cfg.Xfer(ref Clr.TabBgClr);
        cfg.Xfer(ref Clr.TabHiliteBgClr);
        cfg.Xfer(ref Clr.TabHiliteTextClr);
        cfg.Xfer(ref FirmwareDlg.m_lastRbfFn);
        cfg.Xfer(ref FirmwareDlg.m_lastSecurityFn);
        cfg.Xfer(ref FirmwareDlg.m_lastFirmwareFn);

        // 0.2.0 additions
        cfg.Xfer(ref m_outputFn);

        // 0.2.8 additions
        if (sectionFlags >= 2) {
            // Files whose base flag value is below 2 end before this field, so it is skipped for
            // them.
            cfg.Xfer(ref DebugDlg.m_state);
        }
        // The child form appends its own app settings after the ones above. isDefault tells it the
        // source is DefaultApp.Config.
        G.m_pgForm.XferAppSettings(cfg, isDefault);
        // Embedded cfg data always comes last, which is why IsCfgInfoPresent can decide from the
        // first value alone.
        if (includeCfgInfo) {
            G.m_pgForm.XferCfgSettings(cfg);
        }
        // Closed before m_error is read, so errors raised while closing are included in the
        // result.
        cfg.Close();
        return !cfg.m_error;
    }
    #endregion

    #region Cfg-Settings Support

    /// <summary>
    /// Applies an already-opened cfg stream to the child form, then reconfigures a connected
    /// instrument and updates the remembered file name and title. The result is false when the
    /// stream reported an error.
    /// </summary>
    public bool ReadCfgInfo(SerialCfg cfg, string configFileName) {
        // On a stream error, no settings are transferred, but the instrument setup and file-name
        // update below still run.
        if (!cfg.m_error) {
            G.m_pgForm.XferCfgSettings(cfg);
            cfg.Close();
        }
        // negotiate with instrument
        if (G.m_serNum > 0) {
            // Controls are disabled (first argument false) around SetupInst and re-enabled (true,
            // true) afterwards, so the user cannot act while the instrument is being configured.
            G.m_pgForm.EnableAllControlsAndAbort(false, false);
            G.m_pgForm.SetupInst();
            G.m_pgForm.EnableAllControlsAndAbort(true, true);
        }
        // default.cfg is never remembered as the config file. The title stays plain and the next
        // launch does not treat it as the user's file.
        if (Path.GetFileName(configFileName) != "default.cfg")
            m_configFileName = configFileName;
        else
            m_configFileName = "";
        SetAppTitle();
        return !cfg.m_error;
    }

    /// <summary>
    /// Opens a .cfg file for reading and passes it to ReadCfgInfo. With verbose true, the result is
    /// reported in the status bar.
    /// </summary>
    public bool ReadCfgFile(string fn, bool verbose) {
        // When the child form refuses to let its state be replaced, nothing is loaded and true is
        // returned, so callers treat it as no error.
        if (!G.m_pgForm.OkayToClose()) {
            return true;
        }
        Status("");
        // A missing or unreadable file is expected to show up as cfg.m_error, which ReadCfgInfo
        // returns as false.
        SerialCfg cfg = new SerialCfg(fn, false);
        bool ret = ReadCfgInfo(cfg, fn);
        cfg.Close();
        if (verbose) {
            if (!ret) {
                Status("Error reading " + fn);
            } else {
                Status(fn + " loaded.");
            }
        }
        return ret;
    }

    /// <summary>
    /// Writes the child form's cfg settings to fn and makes fn the current config and top recent
    /// file. It returns false on a write error.
    /// </summary>
    public bool SaveCfgFile(string fn) {
        Status("");
        // Opened for writing (true). Only the child form's settings go into a .cfg file; the
        // palette and app settings go to App.Config instead.
        SerialCfg cfg = new SerialCfg(fn, true);
        G.m_pgForm.XferCfgSettings(cfg);
        cfg.Close();
        // The current file name and recent list are updated before the error check, so they change
        // even when the save failed.
        m_configFileName = fn;
        mruMenu.AddFile(m_configFileName);
        if (cfg.m_error) {
            // Only a failure on a file named default.cfg gets the read-only explanation. Other
            // failures just get the status line.
            if (Path.GetFileName(fn) == "default.cfg") {
                MsgBox.OK("This file is read-only and is used as the default configuration for DPhyGenCtl.  " +
                    "Please select different file name other than \"default.cfg\"", "Error");
            }
            Status("Error saving " + fn);
        } else {
            Status(fn + " saved.");
        }
        return (!cfg.m_error);
    }

    #endregion

    #region App-Config Support

    /// <summary>
    /// Loads an app config file chosen by the user. The embedded cfg data is included only when the
    /// file has it and the user (or includeCfgInfo, when queryUser is false) agrees. It then
    /// disconnects and refreshes the child form and colors.
    /// </summary>
    public bool ReadAppConfigFile(string fn, bool queryUser, bool includeCfgInfo, bool verbose) {
        // Same veto rule as ReadCfgFile: a refusal counts as success and nothing changes.
        if (!G.m_pgForm.OkayToClose()) {
            return true;
        }
        Status("");
        // The file decides first. A file without the 512 bit forces includeCfgInfo off, and the
        // user is not asked.
        if (IsCfgInfoPresent(fn)) {
            if (queryUser) {
                includeCfgInfo = MsgBox.YesNo("Do you want to also load CFG file info (i.e. Cmds, Buttons) from the file?");
            }
        } else {
            includeCfgInfo = false;
        }
        // This can replace G.m_serNum and m_configFileName, which is why a disconnect follows.
        bool ret = XferAppSettings(fn, false, false, includeCfgInfo);
        // Disconnects after every load, whether or not it succeeded.
        Disconnect(true);
        // Lets the child form refresh itself after the newly read settings.
        G.m_pgForm.UpdateAfterCfgLoad();
        UpdateColors(false);
        if (verbose) {
            if (ret) {
                Status(fn + " loaded.");
            } else {
                Status("Error loading app config file: " + fn);
            }
        }
        return ret;
    }

    /// <summary>
    /// Writes the current app settings to fn. When queryUser is true, the user's answer replaces
    /// includeCfgInfo and decides whether the child form's cfg data is embedded.
    /// </summary>
    public bool SaveAppConfigFile(string fn, bool queryUser, bool includeCfgInfo) {
        Status("");
        if (queryUser) {
            includeCfgInfo = MsgBox.YesNo("Do you want to also save CFG file info (i.e. Cmds, Buttons) to the app config file?");
        }
        // Unlike WriteAppSettings, no access change is made on this file.
        bool ok = XferAppSettings(fn, true, false, includeCfgInfo);
        if (ok) {
            Status(fn + " saved.");
        } else {
            Status("Error saving app config file:" + fn);
        }
        return ok;
    }

    #endregion

    /// <summary>
    /// Deferred launch step. It restores a hidden window's position, loads a .cfg file, then
    /// connects. Holding Control at this moment loads default.cfg only and skips the connect.
    /// </summary>
    private void MsgTimerTick(object o, EventArgs e) {
        // Stopping first makes the timer one-shot, even if this handler takes longer than 500 ms.
        m_schedTimer.Stop();
        // The window becomes invisible before moving back, so the restored position is never
        // shown.
        if (m_hideAtLaunch) {
            this.Visible = false;
            this.Location = m_startupLocation;
        }
        // default.cfg sits next to the executable and is the fallback whenever the remembered file
        // cannot be read.
        string defCfgFn = Application.StartupPath + "\\" + "default.cfg";

        // check for a control key press to suppress auto-initialization
        if (BelriTia.Util.IsControlKeyPressed()) {
            // The Control key path still loads default.cfg, but leaves the instrument unconnected
            // and auto-disconnect off.
            ReadCfgFile(defCfgFn, false);
            Status("Suppressing auto-initialization because control key is pressed.");
            return;
        }
        bool ret = false;

        // The remembered file from App.Config is tried first.
        if (m_configFileName != "") {
            ret = ReadCfgFile(m_configFileName, false);
        }
        // The fallback runs when there is no remembered file or it failed. The warning is shown
        // only if a name was remembered; a missing default.cfg is always reported.
        if (!ret) {
            // try default fn
            if (ReadCfgFile(defCfgFn, false)) {
                if (m_configFileName != "") {
                    Status("Can't open config file. Using default.cfg");
                }
            } else { 
                Status("Can't open default.cfg");
            }
        }
        // This runs after the config load, so SetupInst in ReadCfgInfo only runs when G.m_serNum
        // was already non-zero.
        Connect(G.m_serNum, m_queryConnectAtLaunch);
        // Set only after the first connect attempt. The launch itself never triggers an
        // auto-disconnect.
        G.m_pgForm.m_allowAutoDisconnect = true;
    }

    #region Instrument Support
    /// <summary>
    /// Three paths. A non-zero serNum connects directly. Otherwise queryUser shows the connect
    /// dialog. Otherwise the call just disconnects. Each path ends in UpdatePostConnect, which
    /// reads the resulting device and sets up the child form.
    /// </summary>
    public int Connect(int serNum, bool queryUser) {
        int rc = 0;
        // The two numeric arguments are the same pair UpdatePostConnect later passes to Open.
        ConnectDlg dlg = new ConnectDlg(34678, 21559, true);
        // serNum != 0 means a serial given on the command line or loaded from App.Config.
        if (serNum != 0) { // specify sernum from command line
            Status("Connecting to instrument serial #" + serNum.ToString() + "...");
            if (!dlg.ValidateAndAcquireSerNum(serNum)) {
                string msg = "Connection to instrument serial #" + serNum.ToString() + " failed... setting offline";
                Status(msg);
                // On a failed acquire, UpdatePostConnect still runs so the status bar and child
                // form show the offline state, but its code is replaced by the -1 error.
                rc = UpdatePostConnect(dlg.m_fwUpdateOnly);
                // ERR.RErr is given -1 and the message, and its result is returned as Connect's
                // code.
                return ERR.RErr(-1, msg);
            }
        } else if (queryUser) {
            // The dialog's result is not checked. UpdatePostConnect reads whatever device list the
            // dialog left behind.
            dlg.ShowDialog();
        } else {
            // This path is taken at launch when a command-line serial is 0 (m_queryConnectAtLaunch
            // is false).
            return Disconnect(true); // user requests connection pop-up bypassed, so just disconnect
        }
        // m_fwUpdateOnly from the dialog limits setup to a firmware-update connection.
        rc = UpdatePostConnect(dlg.m_fwUpdateOnly);
        return rc;
    }

    /// <summary>
    /// Cleans up the child form (and the slave when slaveAlso is true), fills the current device
    /// list from a one-element array, and then reuses UpdatePostConnect to show the offline state.
    /// </summary>
    public int Disconnect(bool slaveAlso) {
        G.m_pgForm.CleanUpPG(slaveAlso);
        // The one-element array is expected to hold 0 after acquiring, so the following
        // GetCurDevList()[0] reads serial 0 and the form goes offline.
        int[] devList = new int[1];
        G.m_commSupport.AcquireCurDevList(devList);
        return UpdatePostConnect(false);
    }

    /// <summary>
    /// Takes the first entry of the comm support's device list as the connected serial. It opens
    /// comms, labels the device with its FPGA version, and lets the child form set up when there
    /// was no error. It returns 0 on success or the first error code.
    /// </summary>
    private int UpdatePostConnect(bool fwUpdateOnly) {
        int rc = 0;
        if (fwUpdateOnly) {
            Status("Connecting to instrument only for firmware update...");
        } else {
            Status("Initializing communication to instrument...");
        }
        // Only the first list entry is used. 0 means no instrument.
        G.m_serNum = G.m_commSupport.GetCurDevList()[0];
        // Open is called even for serial 0, so the comm object is always set to the current
        // device.
        G.m_commSupport.m_pelnofenComm.Open(34678, 21559, G.m_serNum);
        // Serial 0 skips InitComm and leaves rc at 0, so an offline state still ends in "Ready.".
        if (G.m_serNum == 0) {
            devLabel.Text = "Offline";
        } else {
            devLabel.Text = G.m_serNum.ToString();
            // A firmware-update-only connection skips the version query, so the label ends in " --
            // v0.0".
            rc = G.m_commSupport.m_pelnofenComm.InitComm(fwUpdateOnly, false, "");
            float ver = 0;
            string suffix = "";
            // The version is read only after a successful InitComm on a normal connection.
            if (!fwUpdateOnly && rc == 0) {
                rc = G.m_commSupport.m_pelnofenComm.GetFPGAVersion(0, ref ver);
                // The "B" suffix is added only when the version read succeeded and the instrument
                // reports revision B.
                if (rc == 0 && G.m_inst.IsRevB()) {
                    suffix = "B";
                }
            }
            // For example, serial 1234 with version 3 on a revision B unit shows "1234 -- v3.0B".
            // Any error shows "1234 -- ???".
            if (rc == 0) {
                devLabel.Text += " -- v" + ver.ToString("F1") + suffix;
            } else {
                devLabel.Text += " -- ???";
            }
        }
        // A firmware-only link or a negative code marks the child form's connection as unusable,
        // which skips its own post-connect setup below.
        G.m_pgForm.m_errorConnection = fwUpdateOnly || rc < 0;
        if (!G.m_pgForm.m_errorConnection) {
            // The child form's setup result replaces rc. Codes -102 and -202 from it also mark the
            // connection as failed.
            rc = G.m_pgForm.UpdatePostConnect();
            G.m_pgForm.m_errorConnection |= (rc == -102 || rc == -202);
        }
        // The final status uses the child form's code when its setup ran, otherwise the comm code.
        if (rc == 0) {
            Status("Ready.");
        } else {
            Status(ERR.ErrID(rc) + " communicating with instrument");
        }
        return rc;
    }
    #endregion

    /// <summary>
    /// update menu checkmarks and messages
    /// </summary>
    public void UpdateMenus() {
        // Refreshes the enabled state, check marks and captions of every dynamic menu item from
        // G.m_pgForm and G.m_serNum. Each drop-down calls it on opening, so menus show current
        // state without needing update calls elsewhere.
        bool isDSI = G.m_pgForm.m_isDSI, isCSI = G.m_pgForm.m_isCSI;
        bool isSlave = G.m_pgForm.IsSlave();
        // A slave instance locks its File, Options, Standard and Script menus, leaving Connect and
        // About usable.
        fileMenu.Enabled = !isSlave;
        optionsMenu.Enabled = !isSlave;
        standardMenu.Enabled = !isSlave;
        scriptMenu.Enabled = !isSlave;
        
        // connect menu
        disconnectToolStripMenuItem.Enabled = G.m_serNum != 0;
        // The caption shows the current RPC port, for example "Enable RPC... (port 5000)".
        enableRPCToolStripMenuItem.Checked = G.m_pgForm.GetRPCEnable();
        enableRPCToolStripMenuItem.Text = string.Format("Enable RPC... (port {0})", G.m_pgForm.GetRPCPort());
        
        bool isSlaveConnected = G.m_pgForm.IsSlaveConnected();

        // set master/slave menu items
        syncWithSlaveToolStripMenuItem.Checked = isSlaveConnected;
        syncWithSlaveToolStripMenuItem.Enabled = true;
        // The non-short-circuit & and | still evaluate both sides. The result is enabled only on a
        // non-slave unit whose hardware supports master/slave, or that already has a slave
        // connected.
        syncWithSlaveToolStripMenuItem.Enabled = !G.m_pgForm.m_hwConfig.isSlave &
            (G.m_pgForm.HWSupportsMasterSlave() | isSlaveConnected);
        syncWithSlaveToolStripMenuItem.Text = string.Format("Sync with Slave... (port {0})", G.m_pgForm.m_slaveRPCPort);
        // The slave GUI is shown as checked only while a slave is actually connected, whatever
        // m_slaveGUIVisible says.
        showSlaveGUIToolStripMenuItem.Checked = G.m_pgForm.m_slaveGUIVisible & G.m_pgForm.IsSlaveConnected();
        showSlaveGUIToolStripMenuItem.Enabled = G.m_pgForm.IsSlaveConnected();
        // The Bayer index is clamped into the names table before it is used as an index below. For
        // example, with 4 names, a stored 7 becomes 3 and -1 becomes 0.
        G.m_pgForm.m_bayerType = Util.ClipVal<int>(0, FrameConvert.BAYER_TYPE_NAMES.Length-1, G.m_pgForm.m_bayerType);
        encodeRAWFormatAsBayerToolStripMenuItem.Text =
            String.Format("Encode RAW format as Bayer... ({0})", FrameConvert.BAYER_TYPE_NAMES[G.m_pgForm.m_bayerType]);

        // standard and options menus
        dSIToolStripMenuItem.Checked = false;
        dSIToolStripMenuItem.Checked = isDSI;
        cSIToolStripMenuItem.Checked = false;
        cSIToolStripMenuItem.Checked = isCSI;
        loopCommandToolStripMenuItem.Checked = G.m_pgForm.m_loop;
        int loopCnt = G.m_pgForm.m_loopCnt;
        // A loop count of 0 is shown as "Infinite", matching the entry prompt "0 for infinite".
        string loopCntStr = loopCnt == 0 ? "Infinite" : loopCnt.ToString();
        loopCommandToolStripMenuItem.Text = String.Format("Loop commands... ({0})", loopCntStr);
        enableCommandInsertionDuringVideoToolStripMenuItem.Enabled = true;
        enableCommandInsertionDuringVideoToolStripMenuItem.Checked = G.m_pgForm.m_insertOK;
        loopInHSonlyToolStripMenuItem.Checked = G.m_pgForm.m_loopInHSOnly;

        // connect menu
        updateFirmwareToolStripMenuItem.Enabled = G.m_serNum > 0;
        
        // These check marks only mirror the child form's fields. The click handlers below flip the
        // fields through OptionCheck.
        disableEventTimeoutToolStripMenuItem.Checked = G.m_pgForm.m_disableEventTimeout;
        startOnExtEventToolStripMenuItem.Checked = G.m_pgForm.m_runPGOnExtEvt;
        clkOnBeforeCmdToolStripMenuItem.Checked = G.m_pgForm.m_clkOnBeforeCmd;
        clkOffAfterHSBurstToolStripMenuItem.Checked = G.m_pgForm.m_clkOffAfterHSBurst;
        enableVideoModeInMacrosToolStripMenuItem.Checked = G.m_pgForm.m_enableVideoModeInMacro;
        allowImageRescalingToolStripMenuItem.Checked = G.m_pgForm.m_allowImageRescaling;
        enableHoldTrailTestModeToolStripMenuItem.Checked = G.m_pgForm.m_enableHoldTrailTestMode;
        sendBTAOnAllActiveLanesToolStripMenuItem.Checked = G.m_pgForm.m_sendBTAOnAllActiveLanes;

        // items rendered irrelevant when in CSI mode
        sendSinglePacketPerHSBurstToolStripMenuItem.Enabled = isDSI;
        // In CSI mode the item is disabled but always shown checked. In DSI mode it shows the
        // stored flag.
        sendSinglePacketPerHSBurstToolStripMenuItem.Checked = isCSI ||
            G.m_pgForm.m_singlePktPerHSBurst;
        // The remaining DSI-only or CSI-only items are disabled in the other standard and shown
        // unchecked there, but their stored flags are kept.
        enableEoTPacketsToolStripMenuItem.Enabled = isDSI;
        enableEoTPacketsToolStripMenuItem.Checked = isDSI && G.m_pgForm.m_enableEoTp;
        sendPPSWithCompressedVideoToolStripMenuItem.Enabled = isDSI;
        sendPPSWithCompressedVideoToolStripMenuItem.Checked = isDSI && G.m_pgForm.m_autoSendPPS;
        enableDSIScramblingToolStripMenuItem.Enabled = isDSI;
        enableDSIScramblingToolStripMenuItem.Checked = isDSI && G.m_pgForm.m_enableDSIScrambling;
        enableCSIPerlaneScramblingToolStripMenuItem.Enabled = isCSI;
        enableCSIPerlaneScramblingToolStripMenuItem.Checked = isCSI && G.m_pgForm.m_enableCSIScrambling;
        configureDSCToolStripMenuItem.Enabled = isDSI;
        encodeRAWFormatAsBayerToolStripMenuItem.Enabled = isCSI;
        encodeRAWFormatAsBayerToolStripMenuItem.Checked = isCSI && G.m_pgForm.m_rawIsBayer;
        alwaysUsePredictor1ForCompressionToolStripMenuItem.Enabled = isCSI;
        alwaysUsePredictor1ForCompressionToolStripMenuItem.Checked = isCSI && G.m_pgForm.m_compressExceptionUsePred1;

        // This depends on the DSI item's check mark set a few lines above, so it must stay after
        // that assignment.
        configureWriteMemoryBehaviorToolStripMenuItem.Enabled = dSIToolStripMenuItem.Checked;

        // scripting menu
        startRecordingToolStripMenuItem.Enabled = !G.m_pgForm.ScriptRecording;
        // Only one of Start and End Recording is enabled at a time.
        endRecordingToolStripMenuItem.Enabled = G.m_pgForm.ScriptRecording;
        writeAllStateToolStripMenuItem.Enabled = true;

        bool anyLaneUncal = false;
        // voltUncalSettings may be null, in which case the item stays unchecked.
        if (G.m_pgForm.m_hwConfig.voltUncalSettings != null) {
            // The item is checked if any of the five lanes 0 to 4 is uncalibrated. uncalLane needs
            // at least five entries.
            for (int i = 0; i < 5; i++) {
                anyLaneUncal |= G.m_pgForm.m_hwConfig.voltUncalSettings.uncalLane[i];
            }
        }
        uncalVoltageToolStripMenuItem.Checked = anyLaneUncal;
    }
    #region Event Handlers

    /// <summary>
    /// Asks for a .pg file name and has the child form write the current commands there instead of
    /// to the instrument.
    /// </summary>
    private void sendCmdToFileToolStripMenuItem_Click(object sender, EventArgs e) {
        string fn ="";
        if (FileIO.BrowseSaveFile("", ".pg", false, ref fn, new string[] { "pg" })) {
            G.m_pgForm.RunToFile(fn);
        }
    }

    /// <summary>
    /// The File menu does not call UpdateMenus. It only renames the Save items after the current
    /// .cfg file, for example "Save setup.cfg" and "Save setup.cfg As...".
    /// </summary>
    private void fileMenu_DropDownOpening(object sender, EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        sendCmdToFileToolStripMenuItem.Enabled = true;
        fileSaveMenu.Enabled = m_configFileName != null;
        // With no current file, Path.GetFileName("") gives "", so the items read "Save " and "Save
        // As...".
        string cfg = Path.GetFileName(m_configFileName);
        fileSaveMenu.Text = "Save " + cfg;
        fileSaveAsMenu.Text = "Save " + cfg + " As...";
    }

    /// <summary>
    /// The Connect, Standard, Options, Script, Debug and About menus all refresh the child form's
    /// status message and then the menu state when they open.
    /// </summary>
    void connectMenu_DropDownOpening(object sender, System.EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        UpdateMenus();
    }

    private void standardMenu_DropDownOpening(object sender, System.EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        UpdateMenus();
    }

    private void optionsMenu_DropDownOpening(object sender, System.EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        UpdateMenus();
    }

    void scriptMenu_DropDownOpening(object sender, System.EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        UpdateMenus();
    }

    void debugMenu_DropDownOpening(object sender, System.EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        UpdateMenus();
    }

    private void aboutMenu_DropDownOpening(object sender, System.EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        UpdateMenus();
    }

    /// <summary>
    /// Same action as the Ctrl+K shortcut in ProcessCmdKey.
    /// </summary>
    void keyboardShortcutsToolStripMenuItem_Click(object sender, System.EventArgs e) {
        G.m_pgForm.ShowKeyOptions();
    }

    private void aboutAboutMenu_Click(object sender, EventArgs e) {
        AboutBox aboutBox = new AboutBox();
        aboutBox.ShowDialog(this);
    }

    /// <summary>
    /// Browses from the current config path with a .cfg filter. A file is added to the recent list
    /// only if it loaded.
    /// </summary>
    private void fileOpenCfgMenu_Click(object sender, EventArgs e) {
        string fn = "";
        string filter = "DPhyGenCtl Config Files (*.cfg)|*.cfg|All Files (*.*)|*.*";
        if (FileIO.BrowseOpenFile(m_configFileName, true, filter, ref fn)) {
            // verbose is true, so success or failure is shown in the status bar.
            if (ReadCfgFile(fn, true)) {
                mruMenu.AddFile(fn);
            }
        }
    }

    /// <summary>
    /// Save falls through to Save As when no config file is current, so the user must first pick a
    /// name.
    /// </summary>
    private void fileSaveCfgMenu_Click(object sender, EventArgs e) {
        if (m_configFileName == "") {
            fileSaveAsMenu_Click(null, null);
        } else {
            SaveCfgFile(m_configFileName);
        }
    }

    /// <summary>
    /// The title changes only after a successful save; SaveCfgFile has already updated
    /// m_configFileName and the recent list.
    /// </summary>
    private void fileSaveAsMenu_Click(object sender, EventArgs e) {
        string fn = "";
        if (FileIO.BrowseSaveFile(m_configFileName, ".cfg", ref fn, new string[] { "cfg" })) {
            if (SaveCfgFile(fn)) {
                SetAppTitle();
            }
        }
    }

    /// <summary>
    /// Goes through OnClosing, so the veto, Control-key prompt and settings save all apply.
    /// </summary>
    private void fileExitMenu_Click(object sender, EventArgs e) {
        this.Close();
    }

    /// <summary>
    /// Loads a .config file. The user is asked about embedded cfg data, and the result is reported.
    /// </summary>
    private void loadAppConfigToolStripMenuItem_Click(object sender, EventArgs e) {
        String fn = "";
        if (FileIO.BrowseOpenFile("", true, ref fn, new string[] { "config" })) {
            ReadAppConfigFile(fn, true, false, true);
        } else {
            Status("Load canceled.");
        }
    }

    /// <summary>
    /// Saves a .config file. The user is asked whether to embed the cfg data.
    /// </summary>
    private void saveAppConfigToolStripMenuItem_Click(object sender, EventArgs e) {
        String fn = "";
        if (FileIO.BrowseSaveFile("", ".config", ref fn, new string[] { "config" })) {
            SaveAppConfigFile(fn, true, false);
        } else {
            Status("Save canceled.");
        }
    }

    /// <summary>
    /// Serial 0 with queryUser true always shows the connect dialog.
    /// </summary>
    private void connectToolStripMenuItem_Click(object sender, EventArgs e) {
        Connect(0, true);
    }

    /// <summary>
    /// Disconnects the slave as well.
    /// </summary>
    private void disconnectToolStripMenuItem_Click(object sender, EventArgs e) {
        Disconnect(true);
    }

    /// <summary>
    /// Uses the first device in the current list. The status timer of the child form is stopped
    /// before the firmware dialog opens.
    /// </summary>
    private void updateFirmwareToolStripMenuItem_Click(object sender, EventArgs e) {
        int serNum = G.m_commSupport.GetCurDevList()[0];
        if (serNum == 0) {
            MessageBox.Show("Please connect to an instrument to update its firmware");
            return;
        }
        // The timer is not restarted here. UpdatePostConnect runs only when the dialog sets
        // m_didSOF.
        G.m_pgForm.m_statusTimer.Stop();
        FirmwareDlg dlg = new FirmwareDlg(serNum, G.m_commSupport, true);
        dlg.ShowDialog();
        if (dlg.m_didSOF) {
            UpdatePostConnect(false);
        }
    }

    /// <summary>
    /// Clearing the recent list needs confirmation; the MSGBOX2_NO option is passed to this prompt.
    /// </summary>
    private void clearMRUFilesToolStripMenuItem_Click(object sender, System.EventArgs e) {
        if (!MsgBox.YesNo("Are you sure you want to clear the most-recently used file list?",
            "Warning", MsgBox.YESNOOPT.MSGBOX2_NO)) {
            return;
        }
        mruMenu.RemoveAll();
    }

    /// <summary>
    /// Standard 0 is DSI and 1 is CSI, matching the m_standard test in
    /// viewDataTypesToolStripMenuItem1_Click.
    /// </summary>
    private void dSIToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.SetStandard(0, true, false);
        UpdateMenus();
    }

    private void cSIToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.SetStandard(1, true, false);
        UpdateMenus();
    }

    /// <summary>
    /// Clicking the Script header refreshes status and menus just as opening it does.
    /// </summary>
    private void scriptMenu_Click(object sender, System.EventArgs e) {
        G.m_pgForm.UpdateStatusMsg();
        UpdateMenus();
    }

    /// <summary>
    /// Shared toggle for the checkable option items. It clears the status, flips the clicked item's
    /// check mark and returns the new state for the caller to store. It assumes sender is a
    /// ToolStripMenuItem.
    /// </summary>
    public bool OptionCheck(object sender) {
        Status("");
        ToolStripMenuItem item = (ToolStripMenuItem)sender;
        // The new state comes from the current check mark, which UpdateMenus keeps in step with
        // the stored field each time the menu opens.
        bool set = !item.Checked;
        item.Checked = set;
        return set;
    }

    private void sendBTAOnAllActiveLanesToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_sendBTAOnAllActiveLanes = OptionCheck(sender);
    }

    private void startOnExtEventToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_runPGOnExtEvt = OptionCheck(sender);
    }

    private void alwaysUsePredictor1ForCompressionToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_compressExceptionUsePred1 = OptionCheck(sender);
    }

    private void enableCommandInsertionDuringVideoToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_insertOK = OptionCheck(sender);
    }

    private void sendSinglePacketPerHSBurstToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_singlePktPerHSBurst = OptionCheck(sender);
    }

    private void clkOnBeforeCmdToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_clkOnBeforeCmd = OptionCheck(sender);
    }

    private void clkOffAfterHSBurstToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_clkOffAfterHSBurst = OptionCheck(sender);
    }

    private void enableVideoModeInMacrosToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_enableVideoModeInMacro = OptionCheck(sender);
    }

    private void enableEoTPacketsToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_enableEoTp = OptionCheck(sender);
    }

    private void sendPPSWithCompressedVideoToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_autoSendPPS = OptionCheck(sender);
    }

    private void enableDSIScramblingToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_enableDSIScrambling = OptionCheck(sender);
    }

    private void enableCSIPerlaneScramblingToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_enableCSIScrambling = OptionCheck(sender);
    }

    /// <summary>
    /// Toggles looping. When turned on, it asks for a loop count from 0 (infinite) to 8388607,
    /// which is 2^23 - 1.
    /// </summary>
    private void loopNonvideoCommandToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_loop = OptionCheck(sender);
        if (G.m_pgForm.m_loop) {
            // The dialog starts with the current count.
            TextFieldEntry dlg = new TextFieldEntry("Loop Count", "Enter loop count (0 for infinite):", "Loop Count", 1, G.m_pgForm.m_loopCnt);
            dlg.ShowDialog(this);
            // The entered value is cast to int before the range check.
            int newVal = (int)dlg.m_value;
            if (newVal < 0 || newVal > 8388607) {
                // An out-of-range count calls this handler again, which flips the check back off
                // and sets m_loop to false, and then reports the error. For example, entering
                // 9000000 leaves looping off.
                loopNonvideoCommandToolStripMenuItem_Click(sender, e);
                Status("Error: loop count must be between 0 and 8 million");
                return;
            }
            // Only a changed value is stored. An unchanged or cancelled entry also re-enters the
            // handler and turns looping back off.
            if (dlg.m_changed) {
                G.m_pgForm.m_loopCnt = newVal;
            } else {
                loopNonvideoCommandToolStripMenuItem_Click(sender, e);
            }
        }
    }
    
    private void allowImageRescalingToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_allowImageRescaling = OptionCheck(sender);
    }

    /// <summary>
    /// Goes through SetDisableEventTimeout instead of assigning the field directly like the other
    /// toggles.
    /// </summary>
    private void disableEventTimeoutToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.SetDisableEventTimeout(OptionCheck(sender));
    }

    private void loopInHSonlyToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_loopInHSOnly = OptionCheck(sender);
    }

    private void enableHoldTrailTestModeToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_enableHoldTrailTestMode = OptionCheck(sender);
    }

    /// <summary>
    /// When turned on, a combo dialog offers the Bayer format names. The index is stored only if
    /// the choice changed; turning it off keeps the previous index.
    /// </summary>
    private void encodeRAWFormatAsBayerToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.m_rawIsBayer = OptionCheck(sender);
        if (G.m_pgForm.m_rawIsBayer) {
            ComboFieldEntry dlg = new ComboFieldEntry("Set Parameter", "Select Bayer Format:", "Bayer Format",
                FrameConvert.BAYER_TYPE_NAMES, G.m_pgForm.m_bayerType);
            dlg.ShowDialog(this);
            if (dlg.m_changed) {
                G.m_pgForm.m_bayerType = dlg.m_value;
            }
        }
    }

    // Dialogs

    private void configureDPhyTimingToolStripMenuItem_Click(object sender, EventArgs e) {
        // The configure items only hand over to dialogs in the child form.
        G.m_pgForm.ConfigDPhyTiming();
    }

    private void configureWriteMemoryBehaviorToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.ConfigWriteMemory();
    }

    private void configureDSCToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.ConfigDSC();
    }

    /// <summary>
    /// Takes the new state from the current check mark, then sets the mark from the actual slave
    /// connection, so a failed sync stays unchecked.
    /// </summary>
    private void syncWithSlaveToolStripMenuItem_Click(object sender, EventArgs e) {
        bool connect = !syncWithSlaveToolStripMenuItem.Checked;
        G.m_pgForm.SyncWithSlave(connect);
        syncWithSlaveToolStripMenuItem.Checked = G.m_pgForm.IsSlaveConnected();
    }

    private void showSlaveGUIToolStripMenuItem_Click(object sender, EventArgs e) {
        // The GUI is shown only while a slave is connected, even if the check mark says otherwise.
        // A negative return code is reported.
        bool show = OptionCheck(sender) & G.m_pgForm.IsSlaveConnected();
        int rc = G.m_pgForm.ShowSlaveGUI(show);
        if (rc < 0) {
            Status("Error " + rc + " communicating with slave GUI");
        }
    }
    
    /// <summary>
    /// Turning RPC on asks for a port. Cancelling leaves the current state. Turning it off needs no
    /// prompt.
    /// </summary>
    private void enableRPCToolStripMenuItem_Click(object sender, EventArgs e) {
        bool enable = !enableRPCToolStripMenuItem.Checked;
        if (enable) {
            TextFieldEntry portNum = new TextFieldEntry("Define Port",
                "Enter RPC server port number:", "Port", 1, G.m_pgForm.GetRPCPort());
            portNum.ShowDialog(this);
            // m_changed false means the dialog was cancelled or left unchanged; the return below
            // skips updating the check mark.
            if (portNum.m_changed) {
                // A negative EnableRPC result leaves the item unchecked and shows ERR.m_errorMsg.
                if (G.m_pgForm.EnableRPC((int)portNum.m_value) < 0) {
                    enable = false;
                    Status(ERR.m_errorMsg);
                } else {
                    Status(string.Format("RPC enabled on port {0}.", portNum.m_value));
                }
            } else {
                return;
            }
        } else {
            G.m_pgForm.DisableRPC();
            Status("RPC disabled.");
        }
        // Set from the outcome, not the click, so a failed enable stays unchecked.
        enableRPCToolStripMenuItem.Checked = enable;
    }

    /// <summary>
    /// Runs a .txt script through the child form's RPC script processor with verbose output.
    /// </summary>
    private void runScriptToolStripMenuItem_Click(object sender, EventArgs e) {
        string scriptFn = "";
        Status("");
        if (FileIO.BrowseOpenFile("", true, ref scriptFn, new string[] {"txt"})) {
            G.m_pgForm.ProcessRPCScriptVerbose(scriptFn, true);
        } else {
            Status("Canceled.");
        }
    }

    #endregion
    #region ProcessCmdKey support

    /// <summary>
    /// Necessary override to allow hotkeys for main form menu items to work - PGForm captures all hotkeys and only
    /// passes along hotkeys corresponding to playback and pause
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
        // The abort flag is cleared on every key before the shortcuts are tested.
        bool handled = false;
        G.m_dsiToPG.SetAbort(false);
        // Ctrl+F1 is tested on its own. The if chain below cannot also match, so only one action
        // runs per key.
        if (keyData == (Keys.F1 | Keys.Control)) {
            G.m_pgForm.ShowPPS();
            handled = true;
        }
        if (keyData == (Keys.D | Keys.Control)) {
            // Ctrl+D opens the debug dialog only with an instrument online, and initializes it on
            // first use.
            if (G.m_inst.IsOffline()) {
                Status("Can't open Debug dialog:  no instrument connected.");
            } else {
                // Init runs once per dialog instance; it needs G.m_comm and this form as owner.
                if (!m_debugDlg.m_initialized) {
                    m_debugDlg.Init(G.m_comm, this);
                }
                if (!m_debugDlg.Visible)
                    m_debugDlg.Show(this);
                // An existing dialog is restored from minimized and brought forward instead of
                // opening a second one.
                if (m_debugDlg.WindowState == FormWindowState.Minimized)
                    m_debugDlg.WindowState = FormWindowState.Normal;
                m_debugDlg.BringToFront();
                m_debugDlg.Activate();
                // Status updates in the child form are turned off while the debug dialog is open.
                G.m_pgForm.EnableStatusUpdate(false);
            }
            handled = true;
        } else if (keyData == (Keys.K | Keys.Control)) {
            G.m_pgForm.ShowKeyOptions();
            handled = true;
        } else if (keyData == (Keys.L | Keys.Control)) {
            // Ctrl+L flips looping without the loop-count prompt; the menu check mark catches up
            // when the menu next opens.
            G.m_pgForm.m_loop = !G.m_pgForm.m_loop;
            handled = true;
        } else if (keyData == (Keys.I | Keys.Control)) {
            G.m_pgForm.ShowImageKeyPress();
            handled = true;
        } else if (keyData == (Keys.C | Keys.Control)) {
            // DSC compress (Ctrl+C) and decompress (Ctrl+U) need a connected instrument, detected
            // by a non-zero G.m_serNum.
            if (G.m_serNum == 0) {
                Status("DSC encoding function available only when connected to instrument");
            } else {
                G.m_pgForm.DSCCompressFile();
            }
            handled = true;
        } else if (keyData == (Keys.U | Keys.Control)) {
            if (G.m_serNum == 0) {
                Status("DSC decoding function available only when connected to instrument");
            } else {
                G.m_pgForm.DSCUncompressFile();
            }
            handled = true;
        } else if (keyData == (Keys.T | Keys.Control)) {
            G.m_pgForm.ShowTestPatOptions();
            handled = true;
        } else if (keyData == (Keys.P | Keys.Control)) {
            G.m_pgForm.ShowPacket(null);
            handled = true;
        } else if (keyData == (Keys.H | Keys.Control)) {
            helpToolStripMenuItem_Click(null, null);
            handled = true;
        } else if (keyData == (Keys.ShiftKey | Keys.Shift)) {
            // Shift sets m_shiftDown but is not marked handled, so the key still goes to base
            // processing.
            m_shiftDown = true;
            G.m_pgForm.UpdateSendButtonLabel();
        }
        // Unhandled keys, including Shift, go to the base class so menu shortcuts keep working.
        return handled || base.ProcessCmdKey(ref msg, keyData);
    }
    #endregion

    private void helpFileCommandToolStripMenuItem_Click(object sender, EventArgs e) {
         // The help files use ".\" paths, which are resolved against the current working
         // directory.
         Help.ShowHelp(this, ".\\FileCommand.chm", HelpNavigator.TableOfContents);   
    }

    private void helpToolStripMenuItem_Click(object sender, EventArgs e) {
         Help.ShowHelp(this, ".\\DPhyGenCtlUsersManual.chm", HelpNavigator.TableOfContents);   
    }
    
    private void helpRPCToolStripMenuItem_Click(object sender, EventArgs e) {
        Help.ShowHelp(this, ".\\DPhyGenCtlRPC.chm", HelpNavigator.TableOfContents);   
    }
    
    /// <summary>
    /// Starts the PDF by file name through Process.Start. Any exception, such as a missing file, is
    /// caught and reported in a message box.
    /// </summary>
    private void helpRPCCommandsToolStripMenuItem_Click(object sender, EventArgs e) {
        try {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo();
            p.StartInfo = info;
            // Only the file name is set, so opening it relies on the shell's file association.
            info.FileName = "." + "\\" + "DPhyGenCtlRPCCommands.pdf";
            p.Start();
        } catch {
            // The message names the PDF file.
            MsgBox.OK("Error: can't find application to open " + "DPhyGenCtlRPCCommands.pdf");
        }
    }

    /// <summary>
    /// The color dialog receives UpdateColors as a callback, so it can apply colors to this form
    /// while open.
    /// </summary>
    private void configureColorOptionsTooLStripMenuItem_Click(object sender, EventArgs e) {
        ColorOptionsDlg dlg = new ColorOptionsDlg(this, new Util.CallbackB(UpdateColors));
        dlg.ShowDialog();
        // The child form is refreshed again in color-editing mode after the dialog closes.
        G.m_pgForm.UpdateColors(true);
    }

    /// <summary>
    /// Passing null and true to StartScriptRecording.
    /// </summary>
    void startRecordingToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.StartScriptRecording(null, true);
    }

    void endRecordingToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.EndScriptRecording(true);
    }

    /// <summary>
    /// Writes the current commands into the script. Passing null as the name is handled inside the
    /// child form.
    /// </summary>
    private void writeCurrentCmdsToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.ScriptWriteCurrentCmds(null, true, true, true);
    }

    /// <summary>
    /// The cast picks the string overload of ScriptWriteCurrentState.
    /// </summary>
    void writeCurrentStateToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.ScriptWriteCurrentState((string)null);
    }

    private void gUIOptionsToolStripMenuItem_Click(object sender, EventArgs e) {
        G.m_pgForm.ShowGUIOptionsDlg();
    }

    /// <summary>
    /// Debug item, created disabled in InitializeComponent. A changed result is copied into a new
    /// FileNamePlus instead of keeping the dialog's object.
    /// </summary>
    private void testTextFileEditDlgToolStripMenuItem_Click(object sender, EventArgs e) {
        TextFileEditDlg dlg = new TextFileEditDlg("Edit File", m_fileNamePlus);
        dlg.ShowDialog();
        if (dlg.m_changed) {
            m_fileNamePlus = new FileNamePlus(dlg.m_fileNamePlus);
        }
    }

    /// <summary>
    /// Receives messages from the DSC pipe and writes them to the console.
    /// </summary>
    public void DSCCallback(object obj) {
        Console.WriteLine("DSCCallback: received message " + obj.ToString());
    }

    /// <summary>
    /// Debug item, created disabled in InitializeComponent. It starts a process with a pipe name
    /// argument, connects, sends two messages, waits 1000 through SleepDoEvents so replies can
    /// arrive, then kills the process.
    /// </summary>
    private void startDSCServerToolStripMenuItem_Click(object sender, EventArgs e) {
        MyProcess newProc = new MyProcess(true);
        string fn = "C:\\jobs\\DigRF\\Software\\DSCServer\\bin\\x86\\Debug\\DSCServer.exe";
        string pipeName = "DSCPipe";
        // A negative start result reports the error and returns before any pipe is created.
        if (newProc.StartProcess(fn, new string[] { pipeName }) < 0) {
            Status("Error starting DSC process.");
            return;
        }
        // DSCCallback is registered for incoming messages; 5000 is passed as the last argument.
        PipeMgr pipe = new PipeMgr(pipeName, false, new Util.CallbackO(DSCCallback),5000);
        // The finally block kills the process and disconnects the pipe on every path, including
        // the not-connected return.
        try {
            if (!pipe.IsConnected()) {
                Status("Error connecting to DSC process");
                return;
            }
            pipe.SendMsg("Message 1");
            pipe.SendMsg("Message 2");
            Util.SleepDoEvents(1000);
        } finally {
            newProc.KillProcess();
            pipe.Disconnect();
        }
    }

    /// <summary>
    /// After confirmation, reloads DefaultApp.Config and then default.cfg. The app settings are
    /// replaced even if default.cfg then fails.
    /// </summary>
    private void restoreFactoryDefaultsToolStripMenuItem_Click(object sender, EventArgs e) {
        if (!MsgBox.OKCancel("Are you sure you want to discard the current " +
            "configuration and restore factory defaults?", "Restore Factory Defaults")) {
            Status("Canceled.");
            return;
        }
        // ReadAppSettings also reapplies colors. The serial number and config name from
        // DefaultApp.Config replace the current ones, and loading default.cfg then clears
        // m_configFileName.
        ReadAppSettings(true);
        string defCfgFn = Application.StartupPath + "\\" + "default.cfg";
        if (ReadCfgFile(defCfgFn, false)) {
            Status("Restored factory defaults.");
        } else {
            Status("Error restoring factory defaults.");
        }
    }

    /// <summary>
    /// Same action as ShowTipDialog.
    /// </summary>
    private void tipsToolStripMenuItem_Click(object sender, EventArgs e) {
        CustomControls.TipDlg dlg = new CustomControls.TipDlg(m_tips);
        dlg.ShowDialog();
    }

    /// <summary>
    /// The two debug items share one routine; the flag picks License.GenLicenseStringForPG or
    /// License.GenLicenseString.
    /// </summary>
    private void generatePGLicenseStringsToolStripMenuItem_Click(object sender, EventArgs e) {
        generateLicenseStrings(true);
    }

    private void generateLicenseStringsToolStripMenuItem_Click(object sender, EventArgs e) {
        generateLicenseStrings(false);
    }

    /// <summary>
    /// Three steps: asks for a list of serial numbers, then a list of option numbers, then writes
    /// one line per pair. For example, serials "100 101" and options "10 11" give four lines, in
    /// the order 100/10, 100/11, 101/10, 101/11. The text goes to the clipboard and, if a file is
    /// chosen, to that file.
    /// </summary>
    private void generateLicenseStrings(bool forPG) {
        // get serial numbers
        TextFieldEntry dlg = new TextFieldEntry("Step 1", "Enter serial numbers:", "Serial Numbers", 2, "");
        // Width is set before showing; the following dialog is 400 wide.
        dlg.Width = 300;
        dlg.ShowDialog(this);
        if (!dlg.m_changed) {
            Status("Canceled.");
            return;
        }
        int[] serNumList = null;
        // Both lists are parsed with radix 10. A parse failure shows ERR.m_errorMsg and stops.
        if (Util.ParseIntList((string)dlg.m_value, "Can't parse serial numbers", 10, ref serNumList) < 0) {
            Status(ERR.m_errorMsg);
            return;
        }
        // get option bits
        dlg = new TextFieldEntry("Step 2", "Enter options (e.g. ULTRA_HS = 10, DSC = 11):", "Option Numbers", 2, "");
        dlg.Width = 400;
        dlg.ShowDialog(this);
        if (!dlg.m_changed) {
            Status("Canceled.");
            return;
        }
        int[] optionNumList = null;
        // Same parse and failure rule as the serial numbers.
        if (Util.ParseIntList((string)dlg.m_value, "Can't parse option numbers", 10, ref optionNumList) < 0) {
            Status(ERR.m_errorMsg);
            return;
        }
        // generate license strings
        string licenseString = "";
        // Serial numbers form the outer loop, so each serial's options are grouped together.
        for (int i = 0; i < serNumList.Length; i++) {
            for (int j = 0; j < optionNumList.Length; j++) {
                string licStr;
                if (forPG) {
                    licStr = License.GenLicenseStringForPG(serNumList[i], optionNumList[j]);
                } else {
                    licStr = License.GenLicenseString(serNumList[i], optionNumList[j]);
                }
                // Each line ends with Environment.NewLine, including the last.
                licenseString += licStr + Environment.NewLine;
            }
        }
        // The clipboard is filled before the file prompt, so cancelling still leaves the strings
        // there.
        Clipboard.SetText(licenseString);
        // optionally write to file
        String fn = "";
        // Suggests PELNOFENLicense.txt as the file name.
        if (!FileIO.BrowseSaveFile("PELNOFENLicense.txt", "", false, ref fn, new string[] {"txt"})) {
            Status("Canceled (license strings copied to clipboard).");
            return;
        }
        if (File.Exists(fn)) {
            // Yes deletes the existing file so the append below writes a fresh file; No appends to
            // it.
            if (MsgBox.YesNo("Click Yes to overwrite, No to append")) {
                FileIO.Delete(fn);
            }
        }
        // The true argument is passed to FileAppendString.
        FileIO.FileAppendString(fn, licenseString, true);
        Clipboard.SetText(licenseString);
    }
    
    /// <summary>
    /// The dialog edits m_configSet. The result replaces the field only when the dialog reports a
    /// change.
    /// </summary>
    private void pPSConfigToolStripMenuItem_Click(object sender, EventArgs e) {
        PPSConfigDlg dlg = new PPSConfigDlg(m_configSet);
        dlg.ShowDialog(this);
        if (dlg.m_changed) {
            m_configSet = dlg.m_configSet;
        }
    }
    
    private void uncalVoltageToolStripMenuItem_Click(object sender, EventArgs e) {
        // Uses the current check mark to pick the new state. UpdateMenus later sets the mark from
        // the per-lane uncal flags.
        bool uncal = !uncalVoltageToolStripMenuItem.Checked;
        G.m_pgForm.UncalVolt(uncal);
        uncalVoltageToolStripMenuItem.Checked = uncal;
    }

    /// <summary>
    /// License entry is refused while the pattern generator runs. The string is appended to the
    /// license file, and a new instrument session is started afterwards.
    /// </summary>
    private void enterLicenseToolStripMenuItem_Click(object sender, EventArgs e) {
        // This check comes first, so nothing is written while the pattern generator runs.
        if (G.m_inst.IsPGRunning()) {
            Status("Please stop PG before entering new license.");
            return;
        }
        TextFieldEntry dlg = new TextFieldEntry("License Entry", "", "License", 3, "");
        dlg.ShowDialog(this);
        if (!dlg.m_changed) {
            Status("License entry canceled.");
            return;
        }
        // The null argument is passed with the entered text.
        int rc = License.AddLicenseStringToLicenseFile((string)dlg.m_value, null);
        if (rc < 0) {
            Status ("Error " + rc + " writing license");
        } else {
            Status("License written.");
        }
        // Runs after both a failed and a successful write.
        G.m_inst.NewSession();
    }

    /// <summary>
    /// Computes the 6-bit ECC of a three-value header. The first value may carry two extra bits
    /// above the data type. For example, "129h 10 0" gives vc = (0x129 &gt;&gt; 8) &amp; 3 = 1 and
    /// first header byte 0x29.
    /// </summary>
    private void computeECCToolStripMenuItem1_Click(object sender, EventArgs e) {
        TextFieldEntry dlg = new TextFieldEntry("Calculate ECC", "Enter header data (append 'h' for hex):", "Header Data", 2, "");
        dlg.Width = 400;
        dlg.ShowDialog(this);
        if (!dlg.m_changed) {
            Status("Canceled.");
            return;
        }
        int[] list = null;
        // Values are parsed with base 10, and the prompt tells the user to append 'h' for hex.
        if (Util.ParseIntList((string)dlg.m_value, "Error: can't parse header bytes", 10, ref list) < 0) {
            Status(ERR.m_errorMsg);
            return;
        }
        // Exactly three values are required. Two or four are rejected before any range check.
        if (list.Length != 3) {
            Status("Error: expected three bytes to compute ECC.");
            return;
        }
        byte[] hdr = new byte[3];
        // Bits 8 to 9 of the first value become the virtual channel passed to ComputeECC. Values
        // up to 0x3ff keep these bits in range.
        int vc = (list[0] >> 8) & 3;
        for (int i = 0; i < 3; i++) {
            // The first value may go up to 0x3ff and the other two up to 0xff. Any negative or
            // larger value is rejected with its index.
            int max = i == 0 ? 0x3ff : 0xff;
            if (list[i] < 0 || list[i] > max) {
                Status("Error: data [" + i + "] out of range (" + list[i] + ")");
                return;
            }
            // Only the low byte is stored. For the first value, its upper bits travel separately
            // as vc.
            hdr[i] = (byte)(list[i] & 0xff);
        }
        // Only the low 6 bits of the result are shown.
        int ecc = MIPISupport.ComputeECC(hdr, 0, vc) & 0x3f;
        Status(string.Format("ECC of ({0}) == {1:X2}h", (string)dlg.m_value, ecc));
    }

    /// <summary>
    /// Computes the CRC over any number of bytes. Each value must be between 0 and 255, and the
    /// first value out of range stops with its index.
    /// </summary>
    private void computeCRCToolStripMenuItem1_Click(object sender, EventArgs e) {
        TextFieldEntry dlg = new TextFieldEntry("Calculate CRC", "Enter payload bytes (append 'h' for hex):", "Payload Bytes", 2, "");
        dlg.Width = 500;
        dlg.ShowDialog(this);
        if (!dlg.m_changed) {
            Status("Canceled.");
            return;
        }
        int[] list = null;
        if (Util.ParseIntList((string)dlg.m_value, "Error: can't parse payload bytes", 10, ref list) < 0) {
            Status(ERR.m_errorMsg);
            return;
        }
        // The buffer length equals the parsed count, so the CRC covers every entered byte.
        byte[] data = new byte[list.Length];
        for (int i = 0; i < list.Length; i++) {
            if (list[i] < 0 || list[i] > 0xff) {
                Status("Error: data [" + i + "] out of range (" + list[i] + ")");
                return;
            }
            data[i] = (byte)(list[i] & 0xff);
        }
        int crc = MIPISupport.ComputeCRC(data, 0, data.Length);
        // Shown as four hex digits, for example "CRC == 1A2Bh".
        Status(string.Format("CRC == {0:X4}h", crc));
    }

    /// <summary>
    /// Shows a modeless reference list of packet data types: the DSI list when m_standard is 0,
    /// otherwise the CSI list. Each list is built only on the first request.
    /// </summary>
    private void viewDataTypesToolStripMenuItem1_Click(object sender, EventArgs e) {
        List<MyTuple<string, string>> keysAndValues = new List<MyTuple<string, string>>();
        string formName;
        // Any non-zero standard gets the CSI list.
        if (G.m_pgForm.m_standard == 0) {
            // The list is filled only while the dialog is null. Later calls reuse the dialog and
            // leave keysAndValues empty.
            if (m_DSIDataTypesDlg == null) {
                formName = "DSI Data Types";
                keysAndValues.Add(new MyTuple<string, string>("VSync Start", "0x01"));
                keysAndValues.Add(new MyTuple<string, string>("VSync End", "0x11"));
                keysAndValues.Add(new MyTuple<string, string>("HSync Start", "0x21"));
                keysAndValues.Add(new MyTuple<string, string>("HSync End", "0x31"));
                keysAndValues.Add(new MyTuple<string, string>("Compression Mode", "0x07"));
                keysAndValues.Add(new MyTuple<string, string>("End of Transmission Packet", "0x08"));
                keysAndValues.Add(new MyTuple<string, string>("Color Mode Off", "0x02"));
                keysAndValues.Add(new MyTuple<string, string>("Color Mode On", "0x12"));
                keysAndValues.Add(new MyTuple<string, string>("Shut Down Peripheral", "0x22"));
                keysAndValues.Add(new MyTuple<string, string>("Turn On Peripheral", "0x32"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Short Write (0 param)", "0x03"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Short Write (1 param)", "0x13"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Short Write (2 param)", "0x23"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Long Write", "0x29"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Read (0 param)", "0x04"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Read (1 param)", "0x14"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Read (2 param)", "0x24"));
                keysAndValues.Add(new MyTuple<string, string>("DCS Short Write (0 param)", "0x05"));
                keysAndValues.Add(new MyTuple<string, string>("DCS Short Write (1 param)", "0x15"));
                keysAndValues.Add(new MyTuple<string, string>("DCS Long Write", "0x39"));
                keysAndValues.Add(new MyTuple<string, string>("DCS Read", "0x06"));
                keysAndValues.Add(new MyTuple<string, string>("Execute Queue", "0x16"));
                keysAndValues.Add(new MyTuple<string, string>("Set Maximum Return Packet Size", "0x37"));
                keysAndValues.Add(new MyTuple<string, string>("Scrambling Mode", "0x27"));
                keysAndValues.Add(new MyTuple<string, string>("Null Packet", "0x09"));
                keysAndValues.Add(new MyTuple<string, string>("Blanking Packet", "0x19"));
                keysAndValues.Add(new MyTuple<string, string>("Picture Parameter Set", "0x0A"));
                keysAndValues.Add(new MyTuple<string, string>("Compressed Pixel Stream", "0x0B"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (16-bit RGB, 5-6-5)  ", "0x0E"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (18-bit RGB, 6-6-6)  ", "0x1E"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (24-bit RGB, 8-8-8)  ", "0x3E"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (30-bit RGB, 10-10-10)  ", "0x0D"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (36-bit RGB, 12-12-12)  ", "0x1D"));
                keysAndValues.Add(new MyTuple<string, string>("Loosely Packed Pixel Stream (18-bit RGB, 6-6-6)  ", "0x2E"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (24-bit YCbCr, 4:2:2)  ", "0x1C"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (16-bit YCbCr, 4:2:2)  ", "0x2C"));
                keysAndValues.Add(new MyTuple<string, string>("Packed Pixel Stream (12-bit YCbCr, 4:2:0)  ", "0x3D"));
                keysAndValues.Add(new MyTuple<string, string>("Loosely Packed Pixel Stream (20-bit YCbCr, 4:2:2)  ", "0x0C"));
                // The blank row separates host-sent types from peripheral responses, which reuse
                // some of the same values.
                keysAndValues.Add(new MyTuple<string, string>(" ", " "));
                keysAndValues.Add(new MyTuple<string, string>("Acknowledge and Error Report  (Periph)", "0x02"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Read Response (1 byte) (Periph)", "0x11"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Read Response (2 byte)  (Periph)", "0x12"));
                keysAndValues.Add(new MyTuple<string, string>("Generic Long Read Response (Periph)", "0x1A"));
                keysAndValues.Add(new MyTuple<string, string>("DCS Short Read Response (1 byte) (Periph)", "0x21"));
                keysAndValues.Add(new MyTuple<string, string>("DCS Short Read Response (2 byte) (Periph)", "0x22"));
                keysAndValues.Add(new MyTuple<string, string>("DCS Long Read Response  (Periph)", "0x1C"));
                // The column titles are given as "Command" and "Description".
                m_DSIDataTypesDlg = new CustomControls.KeyHelpDlg(formName, keysAndValues, new string[2] { "Command", "Description" });
                // Modeless, so the list can stay open while the user works in the main form.
                m_DSIDataTypesDlg.m_modal = false;
            }
            // Reused dialogs are brought forward and un-minimized instead of being created again.
            m_DSIDataTypesDlg.BringToFront();
            m_DSIDataTypesDlg.Show();
            Util.UnMinimize(m_DSIDataTypesDlg);
        } else {
            // Same lazy build for CSI, kept in its own field so switching standards keeps both
            // dialogs.
            if (m_CSIDataTypesDlg == null) {
                formName = "CSI Data Types";
                keysAndValues.Add(new MyTuple<string, string>("Frame Start", "0x00"));
                keysAndValues.Add(new MyTuple<string, string>("Frame End", "0x01"));
                keysAndValues.Add(new MyTuple<string, string>("Line Start", "0x02"));
                keysAndValues.Add(new MyTuple<string, string>("Line End", "0x03"));
                keysAndValues.Add(new MyTuple<string, string>("Null", "0x10"));
                keysAndValues.Add(new MyTuple<string, string>("Blanking", "0x11"));
                keysAndValues.Add(new MyTuple<string, string>("Embedded 8-bit non Image Data", "0x12"));
                keysAndValues.Add(new MyTuple<string, string>("YUV420 8-bit", "0x18"));
                keysAndValues.Add(new MyTuple<string, string>("YUV420 10-bit", "0x19"));
                keysAndValues.Add(new MyTuple<string, string>("Legacy YUV420 8-bit", "0x1A"));
                keysAndValues.Add(new MyTuple<string, string>("YUV420 8-bit (Chroma Shifted)", "0x1C"));
                keysAndValues.Add(new MyTuple<string, string>("YUV420 10-bit (Chroma Shifted)", "0x1D"));
                keysAndValues.Add(new MyTuple<string, string>("YUV422 8-bit", "0x1E"));
                keysAndValues.Add(new MyTuple<string, string>("YUV422 10-bit", "0x1F"));
                keysAndValues.Add(new MyTuple<string, string>("RGB444", "0x20"));
                keysAndValues.Add(new MyTuple<string, string>("RGB555", "0x21"));
                keysAndValues.Add(new MyTuple<string, string>("RGB565", "0x22"));
                keysAndValues.Add(new MyTuple<string, string>("RGB666", "0x23"));
                keysAndValues.Add(new MyTuple<string, string>("RGB888", "0x24"));
                keysAndValues.Add(new MyTuple<string, string>("Raw6", "0x28"));
                keysAndValues.Add(new MyTuple<string, string>("Raw7", "0x29"));
                keysAndValues.Add(new MyTuple<string, string>("Raw8", "0x2A"));
                keysAndValues.Add(new MyTuple<string, string>("Raw10", "0x2B"));
                keysAndValues.Add(new MyTuple<string, string>("Raw12", "0x2C"));
                keysAndValues.Add(new MyTuple<string, string>("Raw14", "0x2D"));
                keysAndValues.Add(new MyTuple<string, string>("Raw16", "0x2E"));
                keysAndValues.Add(new MyTuple<string, string>("Raw20", "0x2F"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 1   ", "0x30"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 2   ", "0x31"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 3   ", "0x32"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 4   ", "0x33"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 5   ", "0x34"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 6   ", "0x35"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 7   ", "0x36"));
                keysAndValues.Add(new MyTuple<string, string>("User Defined 8-bit Data Type 8   ", "0x37"));
                m_CSIDataTypesDlg = new CustomControls.KeyHelpDlg(formName, keysAndValues, new string[2] { "Command", "Description" });
                m_CSIDataTypesDlg.m_modal = false;
            }
            m_CSIDataTypesDlg.BringToFront();
            m_CSIDataTypesDlg.Show();
            Util.UnMinimize(m_CSIDataTypesDlg);
        }
    }
    /// <summary>
    /// Shows a modeless reference of the file-command syntax, built once and reused like the
    /// data-type dialogs.
    /// </summary>
    private void fileCommandSummaryToolStripMenuItem_Click(object sender, EventArgs e) {
        // Rows with empty keys act as spacers between groups: commands, flow control, modes,
        // buffers, messages, argument forms, constants, functions and operators.
        if (m_FileCommandSyntaxDlg == null) {
            List<MyTuple<string, string>> keysAndValues = new List<MyTuple<string, string>>();
            string formName = "File Component Commands";
            keysAndValues.Add(new MyTuple<string, string>("HS_PACKET [SCRAMBLE]", "Send packet data in HS burst"));
            keysAndValues.Add(new MyTuple<string, string>("HS_PACKET_PLUS_CRC [SCRAMBLE] <dataID>", "Send long packet in HS burst (given just payload data)"));
            keysAndValues.Add(new MyTuple<string, string>("HS_BYTES <lgwd> [SCRAMBLE]", "Send HS packet bytes"));
            keysAndValues.Add(new MyTuple<string, string>("HS_BITS <lgwd>", "Send HS bits"));
            keysAndValues.Add(new MyTuple<string, string>("HS_ZERO <lg> <dur>", "Send HS-0 bits"));
            keysAndValues.Add(new MyTuple<string, string>("HS_ONE <lg> <dur>", "Send HS-1 bits"));
            keysAndValues.Add(new MyTuple<string, string>("HS_BURST_ENTRY", "Send HS burst entry on active lanes"));
            keysAndValues.Add(new MyTuple<string, string>("HS_BURST_EXIT", "Send HS burst exit on active lanes "));
            keysAndValues.Add(new MyTuple<string, string>("LP_STATES [ACT] [<dur>]", "Send LP states"));
            keysAndValues.Add(new MyTuple<string, string>("LP_ESC_BYTES [<dur>]", "Send bytes in escape mode"));
            keysAndValues.Add(new MyTuple<string, string>("LPDT_PACKET [<dur>]", "Send LPDT packet"));
            keysAndValues.Add(new MyTuple<string, string>("CLOCK_ON", "If clock is off, turn clock on"));
            keysAndValues.Add(new MyTuple<string, string>("CLOCK_OFF", "If clock is on, turn clock off"));
            keysAndValues.Add(new MyTuple<string, string>("BTA", "Send BTA sequence then Hi-Z, wait for BTA Ack and return BTA"));
            keysAndValues.Add(new MyTuple<string, string>("WAIT_BTA", "Send Hi-Z, wait for return BTA"));
            keysAndValues.Add(new MyTuple<string, string>("ASSERT_TRIG <dur> <LPValue[9:0]> <trigCmd>", "Assert TrigOut"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("IF <flag>", "Define start of IF conditional execution block"));
            keysAndValues.Add(new MyTuple<string, string>("ELSE", "Define start of ELSE conditional execution block"));
            keysAndValues.Add(new MyTuple<string, string>("ENDIF", "End conditional execution block"));
            keysAndValues.Add(new MyTuple<string, string>("LOOP_START <loop count>", "Define start of looping block"));
            keysAndValues.Add(new MyTuple<string, string>("LOOP_END", "Define end of looping block"));
            keysAndValues.Add(new MyTuple<string, string>("SUB <subName> [<argName1>...<argNameN>]", "Define start of subroutine"));
            keysAndValues.Add(new MyTuple<string, string>("ENDSUB", "Define end of subroutine"));
            keysAndValues.Add(new MyTuple<string, string>("CALL <subName> [<arg1>...<argN>]", "Call subroutine"));
            keysAndValues.Add(new MyTuple<string, string>("FILE <fn>", "Call FILE script"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("CSI_SCRAMBLING <flag>", "Set CSI_Scramgling mode"));
            keysAndValues.Add(new MyTuple<string, string>("DSI_SCRAMBLING <flag>", "Set DSI Scrambling mode"));
            keysAndValues.Add(new MyTuple<string, string>("RADIX <radix>", "Set data line radix"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("[LOCAL] BUF <bufName>", "Define buffer array"));
            keysAndValues.Add(new MyTuple<string, string>("[LOCAL] LOAD_FRAME <fn> <bufName> [<dataType> <HAct> <VAct>]", "Load image file into buffer (optional format convert and rescale)"));
            keysAndValues.Add(new MyTuple<string, string>("[LOCAL] LOAD_BUF <fn> <bufName>", "Load binary file into buffer"));
            keysAndValues.Add(new MyTuple<string, string>("SAVE_BUF <bufName> <fn>", "Save buffer data to binary file"));
            keysAndValues.Add(new MyTuple<string, string>("STREAM <bufName> [<startInx> <byteCnt>]", "Stream buffer as data line associated with current command"));
            keysAndValues.Add(new MyTuple<string, string>("CONVERT <bufName> [<srcX> <srcY> <dstDataType> <bayerFmt> <RGBBitOrder>]", "Convert a RGB888 frame buffer to another video format"));
            keysAndValues.Add(new MyTuple<string, string>("RESCALE <bufName> <srcX> <srcY> [<dstX> <dstY>]", "Rescale a RGB888 frame buffer to different dimensions"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("MSGBOX [<arg1>...<argN>]", "Display message box"));
            keysAndValues.Add(new MyTuple<string, string>("ASSERT <flag> [<arg1>...<argN>]", "Display message box on !<flag> condition"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("<lg>", "ACT | 0 | 1 | 2 | 3"));
            keysAndValues.Add(new MyTuple<string, string>("<lgwd>", "ACT | 0 | 1 | 2 | 3 | DEMUX"));
            keysAndValues.Add(new MyTuple<string, string>("<dur>", "Duration in ns or UI (e.g. \"100UI\")"));
            keysAndValues.Add(new MyTuple<string, string>("<flag>", "Integer value for Boolean (0 == false, 1 == true)"));
            keysAndValues.Add(new MyTuple<string, string>("<fn>", "String value containing file path"));
            keysAndValues.Add(new MyTuple<string, string>("<radix>", "10 | 16 | HEX | DEC"));
            keysAndValues.Add(new MyTuple<string, string>("<trigCmd>", "1 (Low), 2 (High), 3 (Toggle), 4 (Pulse)"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("System Constants", ""));
            keysAndValues.Add(new MyTuple<string, string>("SYS_LANE_CNT", "current Lane Cnt setting"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_UI_PS", "current HS Bit Rate setting in ps"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_TLPX_NS", "current LP Freq setting in ns"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_HACTIVE", "current HActive setting in timing configuration"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_VACTIVE", "current VActive setting in timing configuration"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_IS_SLAVE", "master/slave status (0/1)"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_DUAL_INTERFACE_MODE", "dual-interface mode setting"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_BAYER_FMT", "Bayer format setting for RAW images"));
            keysAndValues.Add(new MyTuple<string, string>("SYS_RGB_BIT_ORDER", "WriteMemory RGB bit order setting (0/1)"));
            keysAndValues.Add(new MyTuple<string, string>("CMD_DATA_TYPE", "data type of current command"));
            keysAndValues.Add(new MyTuple<string, string>("CMD_FRAME_NUM", "frame number in video sequence for current command"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("System Functions", ""));
            keysAndValues.Add(new MyTuple<string, string>("Length(<bufName>)", "Returns length of buffer"));
            keysAndValues.Add(new MyTuple<string, string>("ECC(<bufName>, [<startInx>, <byteCnt>] ", "Return ECC of given buffer/buffer segment"));
            keysAndValues.Add(new MyTuple<string, string>("CRC(<bufName>, [<startInx>, <byteCnt>] ", "Return CRC of given buffer/buffer segment"));
            keysAndValues.Add(new MyTuple<string, string>("", ""));
            keysAndValues.Add(new MyTuple<string, string>("Operators", ""));
            keysAndValues.Add(new MyTuple<string, string>("*, /, +, -", "Arithmetic operators: multiply, divide, add, subtract"));
            keysAndValues.Add(new MyTuple<string, string>("|, &, ^, ~", "Bit-wise operators: OR, AND, XOR, NOT"));
            keysAndValues.Add(new MyTuple<string, string>("<<, >>", "Shift operators: left shift, right shift"));
            keysAndValues.Add(new MyTuple<string, string>("%", "Modulo"));
            keysAndValues.Add(new MyTuple<string, string>("==, !=, <, <=, >, >=, !", "Comparison operators"));
            // The same two column titles as the data-type dialogs.
            m_FileCommandSyntaxDlg = new CustomControls.KeyHelpDlg(formName, keysAndValues, new string[2] { "Command", "Description" });
            m_FileCommandSyntaxDlg.m_modal = false;
        }
        // Each later call only brings back the existing dialog, restoring it if minimized.
        m_FileCommandSyntaxDlg.BringToFront();
        m_FileCommandSyntaxDlg.Show();
        Util.UnMinimize(m_FileCommandSyntaxDlg);
    }
}
}
