/*
 * Checks the main window's startup, file and option menus against the one shared program instance.
 * Configuration files are saved and loaded through menus, with file dialogs answered by Ui timers,
 * and through MainForm methods called directly or by reflection. Status-bar text from GetStatus
 * and the window title are the main observables, along with DPhyGenForm fields read by name. The
 * constructor starts the program and turns on message-box auto-response; Dispose reloads the
 * shipped default.cfg so commands added by one test do not leak into the next. Tests that change
 * the loop count, standard, Bayer or option flags set them back in finally blocks or at their end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelriTia;
using DPhyGen;
using Xunit;

/// <summary>
/// xUnit creates a new instance for each test, so the constructor and Dispose bracket every test.
/// </summary>
public class StartupTests : IDisposable {
    // test output folder: holds the built program and the DefaultApp.Config and default.cfg the build copies next to it
    static readonly string ExeDir = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// Reloaded by Dispose after each test as the baseline command set.
    /// </summary>
    static readonly string DefCfg = Path.Combine(ExeDir, "default.cfg");

    MainForm M { get { return TestApp.Main; } }
    DPhyGenForm F { get { return TestApp.Form; } }

    /// <summary>
    /// Touching TestApp.Main starts the program if no earlier test did.
    /// </summary>
    public StartupTests() { var m = TestApp.Main; MsgBox.m_autoResponseEnable = true; }

    public void Dispose() {
        // Auto-response is on during the reload so any prompt it raises is answered, then switched
        // off for the next test.
        MsgBox.m_autoResponseEnable = true;
        M.ReadCfgFile(DefCfg, false);   // back to the shipped command set, bare title
        MsgBox.m_autoResponseEnable = false;
    }

    /// <summary>
    /// Two reflected reads: the recent-files menu object on MainForm, then its m_files list, whose
    /// index 0 is the most recently loaded file.
    /// </summary>
    static List<string> Mru() { return (List<string>)TestApp.Get(TestApp.Get(TestApp.Main, "mruMenu"), "m_files"); }

    [Fact]
    public void StartsOfflineAndShippedDefaultsLoadThroughTheStartPath() {
        Assert.Same(M, G.mainFrm);
        // Serial 0 shows the program started offline.
        Assert.Equal(0, G.m_serNum);
        Assert.True((bool)TestApp.Call(M, "XferAppSettings", Path.Combine(ExeDir, "DefaultApp.Config"), false, true, false));
        Assert.True(M.ReadCfgFile(DefCfg, false));
        Assert.Equal("DPhyGenCtl", M.Text);   // default.cfg never becomes the current file
        Assert.Equal("Offline", ((ToolStripStatusLabel)TestApp.Get(M, "devLabel")).Text);
    }

    [Fact]
    public void AppConfigSavedAndLoadedThroughMenusAndAtExitAndStart() {
        string fn = TestApp.File("app1");
        // App.Config sits in the parent of the common app-data folder; it is deleted in finally so
        // written settings don't reach later runs.
        string app = Path.Combine(Directory.GetParent(Application.CommonAppDataPath).FullName, "App.Config");
        // The loop count is the probe: saved as 1234, overwritten with 7, then expected back as
        // 1234 after each load.
        int old = F.m_loopCnt;
        try {
            F.m_loopCnt = 1234;
            Ui.FileDialog("Save As", fn);
            Ui.Menu("saveAppConfigToolStripMenuItem");   // "also save CFG info?" answered Yes
            Assert.Equal(fn + ".config saved.", M.GetStatus());
            Assert.Equal(DPhyTiming.PARAM_CNT2, F.m_DPhyTiming.m_userSetInUI.Length);   // still in use after the save
            F.m_loopCnt = 7;
            Ui.FileDialog("Open", fn + ".config");
            Ui.Menu("loadAppSettingsToolStripMenuItem");
            Assert.Equal(1234, F.m_loopCnt);
            Assert.Equal(fn + ".config loaded.", M.GetStatus());
            // the exit writes App.Config, which the start reads
            Assert.True((bool)TestApp.Call(M, "WriteAppSettings"));
            F.m_loopCnt = 7;
            Assert.True((bool)TestApp.Call(M, "ReadAppSettings", false));
            Assert.Equal(1234, F.m_loopCnt);
        } finally { F.m_loopCnt = old; File.Delete(app); }
    }

    [Fact]
    public void AppConfigCarriesCmdsOnlyWhenSavedWithThem() {
        string withCmds = TestApp.File("with.config"), without = TestApp.File("without.config");
        List<Cmd> list = (List<Cmd>)TestApp.Get(F, "m_DSICmdList");
        // The marker is removed before either file is read, so its reappearance proves it came
        // from the file.
        list.Add(new Cmd { name = "InAppConfig" });
        // The third argument chooses whether commands are written: true here, false for the second
        // file.
        Assert.True(M.SaveAppConfigFile(withCmds, false, true));
        Assert.True(M.SaveAppConfigFile(without, false, false));
        list.RemoveAll(c => c.name == "InAppConfig");
        Assert.True(M.ReadAppConfigFile(without, false, true, false));   // asked for cmds, file has none
        Assert.DoesNotContain(((List<Cmd>)TestApp.Get(F, "m_DSICmdList")), c => c.name == "InAppConfig");
        Assert.True(M.ReadAppConfigFile(withCmds, false, true, false));
        Assert.Contains(((List<Cmd>)TestApp.Get(F, "m_DSICmdList")), c => c.name == "InAppConfig");
    }

    [Fact]
    public void BadAppConfigFilesAreReported() {
        string good = TestApp.File("full.config"), cut = TestApp.File("cut.config");
        // A file that doesn't exist returns false and leaves an error status.
        Assert.False(M.ReadAppConfigFile(TestApp.File("missing.config"), false, false, true));
        Assert.StartsWith("Error loading app config file: ", M.GetStatus());
        Assert.True(M.SaveAppConfigFile(good, false, false));
        byte[] b = File.ReadAllBytes(good);
        // Half the bytes of a valid file give a truncated config that must also be refused.
        File.WriteAllBytes(cut, b.Take(b.Length / 2).ToArray());
        Assert.False(M.ReadAppConfigFile(cut, false, false, true));
        // The failed read leaves the serial at 0.
        Assert.Equal(0, G.m_serNum);
    }

    [Fact]
    public void CfgSaveAsLoadAndSaveThroughMenus() {
        string fn = TestApp.File("set1");
        List<Cmd> list = (List<Cmd>)TestApp.Get(F, "m_DSICmdList");
        list.Add(new Cmd { name = "Saved1" });
        Ui.FileDialog("Save As", fn);
        // Save As adds .cfg to the typed name and puts the file name in the title.
        Ui.Menu("fileSaveAsMenu");
        Assert.Equal(fn + ".cfg saved.", M.GetStatus());
        Assert.Equal("DPhyGenCtl - set1.cfg", M.Text);
        list.RemoveAll(c => c.name == "Saved1");
        // Reloading default.cfg resets the title, so the title after Open proves the Open.
        Assert.True(M.ReadCfgFile(DefCfg, true));
        Assert.Equal("DPhyGenCtl", M.Text);
        Ui.FileDialog("Open", fn + ".cfg");
        Ui.Menu("fileOpenMenu");
        Assert.Equal(fn + ".cfg loaded.", M.GetStatus());
        Assert.Equal("DPhyGenCtl - set1.cfg", M.Text);
        // The opened file goes first in the recent-files list.
        Assert.Equal(fn + ".cfg", Mru()[0]);
        Assert.Contains(((List<Cmd>)TestApp.Get(F, "m_DSICmdList")), c => c.name == "Saved1");
        // File > Save writes back to the current file
        ((List<Cmd>)TestApp.Get(F, "m_DSICmdList")).Add(new Cmd { name = "Saved2" });
        // No dialog is queued: Save writes straight to the current file.
        Ui.Menu("fileSaveMenu");
        Assert.Equal(fn + ".cfg saved.", M.GetStatus());
        // Reading the file back directly checks that Saved2 reached disk.
        Assert.True(M.ReadCfgFile(fn + ".cfg", false));
        Assert.Contains(((List<Cmd>)TestApp.Get(F, "m_DSICmdList")), c => c.name == "Saved2");
    }

    [Fact]
    public void BadCfgFilesAreReported() {
        string junk = TestApp.File("junk.cfg");
        // Text that isn't a command set makes ReadCfgFile return false with "Error reading" plus
        // the path.
        File.WriteAllText(junk, "not a command set");
        Assert.False(M.ReadCfgFile(junk, true));
        Assert.Equal("Error reading " + junk, M.GetStatus());
        // A path under a folder that doesn't exist makes the save fail.
        string ro = Path.Combine(TestApp.Scratch, "no_such_dir", "default.cfg");
        Assert.False(M.SaveCfgFile(ro));
        Assert.Equal("Error saving " + ro, M.GetStatus());
    }

    [Fact]
    public void RestoreFactoryDefaultsAsksAndReloads() {
        // Auto-response is off so the confirmation waits for the queued Cancel press.
        MsgBox.m_autoResponseEnable = false;
        Ui.Press("Restore Factory Defaults", "Cancel");
        Ui.Menu("restoreFactoryDefaultsToolStripMenuItem");
        Assert.Equal("Canceled.", M.GetStatus());
        MsgBox.m_autoResponseEnable = true;
        // With auto-response on the confirmation takes its default answer, so the restore runs.
        Ui.Menu("restoreFactoryDefaultsToolStripMenuItem");
        // the program reads the files from its start folder (under the test host that is the host's folder)
        bool shipped = File.Exists(Path.Combine(Application.StartupPath, "default.cfg"));
        Assert.Equal(shipped ? "Restored factory defaults." : "Error restoring factory defaults.", M.GetStatus());
        Assert.Equal("DPhyGenCtl", M.Text);
    }

    [Fact]
    public void LoadedCfgAppearsInRecentFilesAndLoadsFromIt() {
        string a = TestApp.File("r_a"), b = TestApp.File("r_b");
        // Each file is saved then opened, so b is opened last and leads the list.
        foreach (string fn in new[] { a, b }) {
            Assert.True(M.SaveCfgFile(fn + ".cfg"));
            Ui.FileDialog("Open", fn + ".cfg");
            Ui.Menu("fileOpenMenu");
        }
        Assert.Equal("DPhyGenCtl - r_b.cfg", M.Text);
        // The recent entry is found by its tooltip, which holds the full path.
        ToolStripMenuItem recent = ((ToolStripMenuItem)TestApp.Get(M, "fileMenu")).DropDownItems
            .OfType<ToolStripMenuItem>().First(mi => mi.ToolTipText == a + ".cfg");
        // Clicking it loads a and moves it to the front of the list.
        recent.PerformClick();
        Assert.Equal("DPhyGenCtl - r_a.cfg", M.Text);
        Assert.Equal(a + ".cfg", Mru()[0]);
    }

    [Fact]
    public void StandardMenuSwitchesStandardAndOptionEnables() {
        // Choosing CSI checks it, unchecks DSI and swaps which scrambling option is enabled.
        Ui.Menu("cSIToolStripMenuItem");
        Assert.True(F.m_isCSI);
        Assert.True(Ui.Item("cSIToolStripMenuItem").Checked);
        Assert.False(Ui.Item("dSIToolStripMenuItem").Checked);
        Assert.True(Ui.Item("enableCSIPerlaneScramblingToolStripMenuItem").Enabled);
        Assert.False(Ui.Item("enableDSIScramblingToolStripMenuItem").Enabled);
        Ui.Menu("dSIToolStripMenuItem");
        Assert.True(F.m_isDSI);
        Assert.False(Ui.Item("enableCSIPerlaneScramblingToolStripMenuItem").Enabled);
    }

    [Fact]
    public void OptionFlagItemTogglesItsFlag() {
        bool old = F.m_enableEoTp;
        // Each click inverts the flag, so two clicks restore the original.
        Ui.Menu("enableEoTPacketsToolStripMenuItem");
        Assert.Equal(!old, F.m_enableEoTp);
        Ui.Menu("enableEoTPacketsToolStripMenuItem");
        Assert.Equal(old, F.m_enableEoTp);
    }

    [Fact]
    public void LoopOptionAsksCountAndRejectsOutOfRange() {
        int oldCnt = F.m_loopCnt;
        try {
            // The count prompt is answered ahead of time because it opens modally inside the
            // handler.
            Ui.TypeIn("5");
            Ui.Menu("loopCommandToolStripMenuItem");
            Assert.True(F.m_loop);
            Assert.Equal(5, F.m_loopCnt);
            // UpdateMenus refreshes the item text, which shows the loop count in parentheses.
            M.UpdateMenus();
            Assert.Equal("Loop commands... (5)", Ui.Item("loopCommandToolStripMenuItem").Text);
            Ui.Menu("loopCommandToolStripMenuItem");   // unticking asks nothing
            Assert.False(F.m_loop);
            // Above the 8 million limit, so looping stays off and the count keeps 5.
            Ui.TypeIn("9000000");
            Ui.Menu("loopCommandToolStripMenuItem");
            Assert.False(F.m_loop);
            Assert.Equal(5, F.m_loopCnt);
            Assert.Equal("Error: loop count must be between 0 and 8 million", M.GetStatus());
            Assert.False(Ui.Item("loopCommandToolStripMenuItem").Checked);
        } finally { F.m_loop = false; F.m_loopCnt = oldCnt; M.UpdateMenus(); }
    }

    [Fact]
    public void RawAsBayerAsksBayerType() {
        int oldType = F.m_bayerType;
        bool oldRaw = F.m_rawIsBayer;
        F.m_rawIsBayer = false;
        Ui.Menu("cSIToolStripMenuItem");   // the item is enabled in CSI only
        try {
            // Index 2 is chosen and OK pressed; the menu text below shows index 2 as BGGR.
            Ui.When<ComboFieldEntry>(f => {
                f.Controls.OfType<ComboBox>().First().SelectedIndex = 2;
                f.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });
            Ui.Menu("encodeRAWFormatAsBayerToolStripMenuItem");
            Assert.True(F.m_rawIsBayer);
            Assert.Equal(2, F.m_bayerType);
            M.UpdateMenus();
            Assert.Equal("Encode RAW format as Bayer... (BGGR)", Ui.Item("encodeRAWFormatAsBayerToolStripMenuItem").Text);
            Ui.Menu("encodeRAWFormatAsBayerToolStripMenuItem");   // unticking asks nothing
            Assert.False(F.m_rawIsBayer);
        } finally { F.m_rawIsBayer = oldRaw; F.m_bayerType = oldType; Ui.Menu("dSIToolStripMenuItem"); }
    }

    [Fact]
    public void GuiOptionsDialogSetsFlagsOnOkOnly() {
        // Closing the dialog without OK must leave the flag false.
        Assert.False(F.m_suppressStopPGMsg);
        Ui.When<GUIOptionsDlg>(f => f.Close());
        Ui.Menu("gUIOptionsToolStripMenuItem");
        Assert.False(F.m_suppressStopPGMsg);
        Ui.When<GUIOptionsDlg>(f => {
            ((CheckBox)TestApp.Get(f, "SuppressStopPGMsgCheckBox")).Checked = true;
            ((Button)TestApp.Get(f, "OKButton")).PerformClick();
        });
        Ui.Menu("gUIOptionsToolStripMenuItem");
        Assert.True(F.m_suppressStopPGMsg);
        // Reset by hand because the test has no finally block.
        F.m_suppressStopPGMsg = false;
    }

    [Fact]
    public void ComputeEccShowsEccOrInputError() {
        Ui.TypeIn("05h 11h 00h");   // DCS short write exit_sleep_mode: 05 11 00 36
        Ui.Menu("computeECCToolStripMenuItem1");
        Assert.Equal("ECC of (05h 11h 00h) == 36h", M.GetStatus());
        // Two bytes are refused: exactly three are needed.
        Ui.TypeIn("05h 11h");
        Ui.Menu("computeECCToolStripMenuItem1");
        Assert.Equal("Error: expected three bytes to compute ECC.", M.GetStatus());
        // Each value must fit a byte; 100h is 256 and is reported with its index 1.
        Ui.TypeIn("05h 100h 00h");
        Ui.Menu("computeECCToolStripMenuItem1");
        Assert.Equal("Error: data [1] out of range (256)", M.GetStatus());
    }

    [Fact]
    public void ComputeCrcShowsCrcOrInputError() {
        Ui.TypeIn("31h 32h 33h 34h 35h 36h 37h 38h 39h");   // "123456789": CRC-16 x^16+x^12+x^5+1, init FFFFh, LSB first
        Ui.Menu("computeCRCToolStripMenuItem1");
        Assert.Equal("CRC == 6F91h", M.GetStatus());
        // Values without an h suffix are read as decimal; 300 at index 2 exceeds a byte.
        Ui.TypeIn("1 2 300");
        Ui.Menu("computeCRCToolStripMenuItem1");
        Assert.Equal("Error: data [2] out of range (300)", M.GetStatus());
    }

    [Fact]
    public void ReferenceTablesOpenAndReopenAfterClose() {
        Ui.Menu("viewDataTypesToolStripMenuItem1");
        Form dsi = Application.OpenForms.Cast<Form>().First(f => f.Text == "DSI Data Types");
        Assert.True(dsi.Visible);
        dsi.Close();
        // Pumping lets the close finish before the menu is used again.
        TestApp.Pump(100);
        Ui.Menu("viewDataTypesToolStripMenuItem1");   // kept and shown again
        Assert.True(dsi.Visible);
        dsi.Close();
        Ui.Menu("fileCommandSummaryToolStripMenuItem");
        Form fc = Application.OpenForms.Cast<Form>().First(f => f.Text == "File Component Commands");
        Assert.True(fc.Visible);
        fc.Close();
    }

    [Fact]
    public void HelpDialogsOpenAndClose() {
        var seen = new List<string>();
        foreach (string item in new[] { "keyboardShortcutsToolStripMenuItem", "tipsToolStripMenuItem", "aboutAboutMenu" }) {
            // A new match is queued per item because each When fires once; dialog type names are
            // collected in order.
            Ui.When(f => f.Modal, f => { seen.Add(f.GetType().Name); f.Close(); });
            Ui.Menu(item);
        }
        Assert.Equal(new[] { "KeyHelpDlg", "TipDlg", "AboutBox" }, seen);
    }

    [Fact]
    public void LicenceEntryCanceled() {
        // Closing the entry without OK counts as canceling.
        Ui.When<TextFieldEntry>(f => f.Close());
        Ui.Menu("enterLicenseToolStripMenuItem");
        Assert.Equal("License entry canceled.", M.GetStatus());
    }
}
