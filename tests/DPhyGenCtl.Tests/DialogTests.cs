using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelriTia;
using CyUSB;
using DPhyGen;
using Xunit;

/// <summary>Drives dialogs the program opens, and plugs in simulated instruments.</summary>
static class Dlg {
    /// <summary>Runs act on the open dialog of type T once it shows (from a timer, so it runs inside a modal loop).</summary>
    public static void When<T>(Action<T> act) where T : Form {
        var timer = new Timer { Interval = 50 };
        DateTime end = DateTime.Now.AddSeconds(15);
        timer.Tick += (s, e) => {
            T dlg = null;
            foreach (Form f in Application.OpenForms)
                if (f is T && f.Visible) dlg = (T)f;
            if (dlg == null && DateTime.Now < end) return;
            timer.Stop();
            timer.Dispose();
            if (dlg == null) return;
            // It shows as visible while its Load still runs, and a Load that pumps messages (DoEvents) lets this
            // timer in there: act once its own modal loop goes idle, i.e. after Load returned.
            EventHandler idle = null;
            idle = (s2, e2) => {
                Application.Idle -= idle;
                act(dlg);
                if (!dlg.IsDisposed && dlg.Visible) dlg.Close();    // a dialog act left open would block the test
            };
            Application.Idle += idle;
        };
        timer.Start();
    }

    public static T Ctl<T>(Form f, string name) where T : Control { return (T)f.Controls.Find(name, true)[0]; }

    public static void Set(Form f, string name, string text) { f.Controls.Find(name, true)[0].Text = text; }

    public static void Click(Form f, string name) { Ctl<Button>(f, name).PerformClick(); }

    /// <summary>Lists serial as a simulated instrument and lets the program's USB layer see it plugged in.</summary>
    public static void PlugIn(int serial) {
        Environment.SetEnvironmentVariable(USBDeviceList.SERIALS_ENV, serial.ToString());
        typeof(USBIO).GetMethod("PnP_Event_Handler", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(G.m_comm, new object[] { CyConst.DBT_DEVICEARRIVAL, IntPtr.Zero });
    }

    /// <summary>Lets the program's USB layer see the simulated instrument unplugged.</summary>
    public static void Unplug(int serial) {
        typeof(USBIO).GetMethod("PnP_Event_Handler", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(G.m_comm, new object[] { CyConst.DBT_DEVICEREMOVECOMPLETE, (IntPtr)serial });
    }

    /// <summary>Runs body with message boxes answered by their default button, as during RPC.</summary>
    public static void NoMsgBox(Action body) {
        MsgBox.m_autoResponseEnable = true;
        try { body(); } finally { MsgBox.m_autoResponseEnable = false; }
    }
}

public class DialogTests {
    static DPhyGenForm Form { get { return TestApp.Form; } }

    [Fact]
    public void FrameTimingEditReachesFormAndDefinedList() {
        var f = Form;
        FrameTiming oldTiming = new FrameTiming(f.m_frameTiming);
        var oldList = f.m_definedFrameTimings;
        bool refusedZero = false;
        try {
            Dlg.NoMsgBox(() => {
                Dlg.When<TimingConfigurationDlg>(d => {
                    Dlg.Set(d, "NameTB", "T4201");
                    Dlg.Set(d, "HActiveTB", "0");
                    Dlg.Click(d, "OKButton");           // refused: H Active 0, dialog stays
                    refusedZero = d.Visible && !d.m_changed;
                    Dlg.Set(d, "HActiveTB", "800");
                    Dlg.Set(d, "VActiveTB", "600");
                    Dlg.Ctl<ComboBox>(d, "BaseParamCB").SelectedIndex = FrameTiming.BASE_PARAM_PIX_CLK;
                    Dlg.Set(d, "BaseValueTB", "40");
                    Dlg.Click(d, "SaveButton");
                    Dlg.Click(d, "OKButton");
                });
                TestApp.Call(f, "TimingConfigButton_Click", null, EventArgs.Empty);
            });
            Assert.True(refusedZero);
            Assert.Equal("T4201", f.m_frameTiming.name);
            Assert.Equal(800, f.m_frameTiming.HActivePix);
            Assert.Equal(600, f.m_frameTiming.VActiveLines);
            Assert.Equal(40e6, f.m_frameTiming.pixClk, 3);
            FrameTiming saved = f.m_definedFrameTimings.Find(t => t.name == "T4201");
            Assert.Equal(800, saved.HActivePix);
            Assert.Equal(oldList.Count + 1, f.m_definedFrameTimings.Count);
        } finally {
            f.m_definedFrameTimings = oldList;
            TestApp.Call(f, "SetFrameTiming", oldTiming);
        }
    }

    [Fact]
    public void TimingListDefaultsLoadedAndOneChosenReachesForm() {
        var f = Form;
        FrameTiming oldTiming = new FrameTiming(f.m_frameTiming);
        var oldList = f.m_definedFrameTimings;
        try {
            Dlg.When<TimingConfigurationDlg>(d => {
                Dlg.When<Form>(l => {                       // the list editor over it
                    l.Controls.OfType<Button>().First(b => b.Text == "Load Defaults").PerformClick();
                    l.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
                });
                Dlg.Click(d, "EditListButton");
                ComboBox cb = Dlg.Ctl<ComboBox>(d, "DefinedCB");
                cb.SelectedIndex = cb.Items.Cast<FrameTiming>().ToList().FindIndex(t => t.name == "1280x720p60");
                Dlg.Click(d, "OKButton");
            });
            TestApp.Call(f, "TimingConfigButton_Click", null, EventArgs.Empty);
            Assert.Equal("1280x720p60", f.m_frameTiming.name);
            Assert.Equal(1280, f.m_frameTiming.HActivePix);
            Assert.Equal(74.25e6, f.m_frameTiming.pixClk, 3);
            Assert.True(f.m_definedFrameTimings.Exists(t => t.name == "1920x1080p60"));
        } finally {
            f.m_definedFrameTimings = oldList;
            TestApp.Call(f, "SetFrameTiming", oldTiming);
        }
    }

    [Fact]
    public void TimingCancelAfterEditsLeavesForm() {
        var f = Form;
        int hActive = f.m_frameTiming.HActivePix;
        Dlg.NoMsgBox(() => {
            Dlg.When<TimingConfigurationDlg>(d => {
                Dlg.Set(d, "HActiveTB", (hActive + 16).ToString());
                Dlg.Click(d, "cancelButton");            // discard confirmed by the default answer
            });
            TestApp.Call(f, "TimingConfigButton_Click", null, EventArgs.Empty);
        });
        Assert.Equal(hActive, f.m_frameTiming.HActivePix);
    }

    [Fact]
    public void DscConfigSavedUnderExistingNameReplacesIt() {
        var f = Form;
        DSCConfig oldConfig = f.m_DSCConfig;
        var oldList = f.m_definedDSCConfigs;
        try {
            Dlg.When<DSCConfigurationDlg>(d => {
                Dlg.Set(d, "NameTB", "DSC4201");
                Dlg.Set(d, "SliceWidthTB", "64");
                Dlg.Click(d, "SaveButton");
                Dlg.Set(d, "SliceWidthTB", "96");
                Dlg.Click(d, "SaveButton");              // same name: replaces the entry just made
                Dlg.Click(d, "OKButton");
            });
            TestApp.Call(TestApp.Main, "configureDSCToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(oldList.Count + 1, f.m_definedDSCConfigs.Count);
            Assert.Equal(96, f.m_definedDSCConfigs.Single(c => c.name == "DSC4201").sliceWidth);
            Assert.Equal("DSC4201", f.m_DSCConfig.name);
            Assert.Equal(96, f.m_DSCConfig.sliceWidth);
        } finally {
            f.m_definedDSCConfigs = oldList;
            f.m_DSCConfig = oldConfig;
        }
    }

    [Fact]
    public void DPhyPresetChosenReachesFormAndNeedsSetup() {
        var f = Form;
        DPhyTiming oldTiming = f.m_DPhyTiming;
        var oldList = f.m_definedDPhyTimings;
        FieldInfo needSetup = typeof(DPhyGenForm).GetField("m_needSetupPG", BindingFlags.Instance | BindingFlags.NonPublic);
        needSetup.SetValue(f, false);
        try {
            Dlg.When<DPhyConfiguration>(d => {
                DataGridView grid = Dlg.Ctl<DataGridView>(d, "ParamGrid");
                grid.Rows[2].Cells[3].Value = "123";     // HS-ZERO, ns part
                Dlg.Set(d, "NameTB", "DP4201a");
                Dlg.Click(d, "SaveButton");
                grid.Rows[2].Cells[3].Value = "45";
                Dlg.Set(d, "NameTB", "DP4201b");
                Dlg.Click(d, "SaveButton");
                ComboBox cb = Dlg.Ctl<ComboBox>(d, "DefinedCB");
                cb.SelectedIndex = cb.Items.Cast<DPhyTiming>().ToList().FindIndex(t => t.m_name == "DP4201a");
                Dlg.Click(d, "OKButton");
            });
            TestApp.Call(TestApp.Main, "configureDPhyTimingToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("DP4201a", f.m_DPhyTiming.m_name);
            Assert.Equal(123, f.m_DPhyTiming.m_userSetInNs[2]);
            Assert.Equal(new[] { "DP4201a", "DP4201b" }, f.m_definedDPhyTimings.Select(t => t.m_name).Where(n => n.StartsWith("DP42")));
            Assert.True((bool)needSetup.GetValue(f));
        } finally {
            f.m_definedDPhyTimings = oldList;
            f.m_DPhyTiming = oldTiming;
        }
    }

    [Fact]
    public void WriteMemorySettingsReachFormAndBadLengthIsRefused() {
        var f = Form;
        int len = f.m_wmPartLen;
        double interval = f.m_wmPartInterval;
        bool refused = false;
        try {
            Dlg.NoMsgBox(() => {
                Dlg.When<ConfigWriteMemory>(d => {
                    Dlg.Set(d, "PartLenTB", "64001");
                    Dlg.Click(d, "OKButton");
                    refused = d.Visible && !d.m_changed;
                    Dlg.Set(d, "PartLenTB", "1000");
                    Dlg.Set(d, "PartIntervalTB", "5");
                    Dlg.Click(d, "OKButton");
                });
                TestApp.Call(TestApp.Main, "configureWriteMemoryBehaviorToolStripMenuItem_Click", null, EventArgs.Empty);
            });
            Assert.True(refused);
            Assert.Equal(1000, f.m_wmPartLen);
            Assert.Equal(5e-6, f.m_wmPartInterval, 12);
            Assert.Equal("WriteMemory configuration completed.", TestApp.Main.GetStatus());
        } finally {
            f.m_wmPartLen = len;
            f.m_wmPartInterval = interval;
        }
    }

    // Picks colour c in the colour dialog that the swatch button opens.
    static void PickColor(Form d, string button, Color c) {
        Dlg.When<Form>(cd => {
            ((ColorDialog)TestApp.Get(cd, "owner")).Color = c;
            cd.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
        });
        Dlg.Click(d, button);
    }

    [Fact]
    public void ColorChangeReachesClrAndMainFormCancelPutsBack() {
        var main = TestApp.Main;
        Color orig = Clr.FormBgClr, pick = Color.FromArgb(12, 34, 56);
        Color seenClr = Color.Empty, seenMsgBox = Color.Empty;
        try {
            Dlg.When<ColorOptionsDlg>(d => {
                PickColor(d, "ColorButton0", pick);
                seenClr = Clr.FormBgClr;
                seenMsgBox = MsgBox.m_backColor;          // set by MainForm.UpdateColors, the callback
                Dlg.Click(d, "cancelButton");
            });
            TestApp.Call(main, "configureColorOptionsTooLStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(pick.ToArgb(), seenClr.ToArgb());
            Assert.Equal(pick.ToArgb(), seenMsgBox.ToArgb());
            Assert.Equal(orig, Clr.FormBgClr);
            Assert.Equal(orig, main.BackColor);

            Dlg.When<ColorOptionsDlg>(d => {
                PickColor(d, "ColorButton0", pick);
                Dlg.Click(d, "OKButton");
            });
            TestApp.Call(main, "configureColorOptionsTooLStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(pick.ToArgb(), Clr.FormBgClr.ToArgb());
            Assert.Equal(pick.ToArgb(), G.m_pgForm.BackColor.ToArgb());
        } finally {
            Clr.FormBgClr = orig;
            main.UpdateColors(false);
        }
    }

    [Fact]
    public void ConnectDlgOffersFreeInstrumentsAndOfflineChoiceLeavesSerialZero() {
        var main = TestApp.Main;
        Dlg.PlugIn(4213);
        Dlg.PlugIn(4211);
        var other = new PELNOFENCommSupport("DPhyGenSema");     // another program instance holds 4213
        Assert.True(other.AcquireCurDevList(4213));
        Assert.Equal(0, main.Connect(4211, false));
        string[] offered = null;
        try {
            Dlg.When<ConnectDlg>(d => {
                ComboBox cb = Dlg.Ctl<ComboBox>(d, "DevCB");
                offered = cb.Items.Cast<object>().Select(o => o.ToString()).ToArray();
                cb.SelectedIndex = Array.IndexOf(offered, "Offline");
                Dlg.Click(d, "OKButton");
            });
            TestApp.Call(main, "connectToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Contains("4211 (current)", offered);
            Assert.Contains("Offline", offered);
            Assert.DoesNotContain("4213", offered);
            Assert.Equal(0, G.m_commSupport.GetFirstDev());
            Assert.Equal(0, G.m_serNum);
            Assert.False(G.m_commSupport.HaveSema(4211));
        } finally {
            main.Disconnect(true);
            other.ReleaseCurDevList(new int[0]);
        }
    }

    [Fact]
    public void DebugDlgOpensOnCtrlDOnlyWhenConnected() {
        var main = TestApp.Main;
        var debugDlg = (DebugDlg)TestApp.Get(main, "m_debugDlg");
        Message msg = new Message();
        TestApp.Call(main, "ProcessCmdKey", msg, Keys.Control | Keys.D);
        Assert.False(debugDlg.Visible);
        Assert.StartsWith("Can't open Debug dialog", main.GetStatus());

        Dlg.PlugIn(4212);
        Assert.Equal(0, main.Connect(4212, false));
        try {
            TestApp.Call(main, "ProcessCmdKey", msg, Keys.Control | Keys.D);
            Assert.True(debugDlg.Visible);
            Dlg.Set(debugDlg, "RegAddrTB", "129");
            Dlg.Click(debugDlg, "ReadButton");
            Assert.Equal("00000023h", Dlg.Ctl<TextBox>(debugDlg, "RegValTB").Text);
            Dlg.Set(debugDlg, "RegAddrTB", "47");
            Dlg.Set(debugDlg, "RegValTB", "5A5Ah");
            Dlg.Click(debugDlg, "WriteButton");
            Assert.Equal(0x5A5Au, SimDevice.Find(4212).Regs[47]);
            var statusTimer = G.m_pgForm.m_statusTimer;
            Assert.False(statusTimer.Enabled);               // no status polling while it is open
            Dlg.Click(debugDlg, "CloseButton");
            Assert.False(debugDlg.Visible);
            Assert.True(statusTimer.Enabled);
            TestApp.Call(main, "ProcessCmdKey", msg, Keys.Control | Keys.D);    // only hidden: opens again
            Assert.True(debugDlg.Visible);
            Dlg.Click(debugDlg, "CloseButton");
        } finally {
            if (debugDlg.Visible) debugDlg.Hide();
            main.Disconnect(true);
        }
    }

    [Fact]
    public void CalDlgFromDebugDlgShowsEEPROMChecksGridAndAppliesItOnClose() {
        var main = TestApp.Main;
        var debugDlg = (DebugDlg)TestApp.Get(main, "m_debugDlg");
        Dlg.PlugIn(4401);
        Assert.Equal(0, main.Connect(4401, false));
        object oldCal = TestApp.Get(G.m_inst, "m_calData");
        var eeprom = new DPhyInstEEPROMData(G.m_inst.m_isRevB);
        Assert.True(G.m_inst.ReadEEPROMData(eeprom) >= 0);
        int rows = 0;
        string loaded = null, badWrite = null, reread = null;
        try {
            TestApp.Call(main, "ProcessCmdKey", new Message(), Keys.Control | Keys.D);
            Dlg.NoMsgBox(() => {
                Dlg.When<DPhyGenInstCalDlg>(d => {
                    DataGridView grid = Dlg.Ctl<DataGridView>(d, "VoltCalGrid");
                    rows = grid.RowCount;
                    loaded = (string)grid.Rows[19].Cells[3].Value;       // Dly Min, lane 2
                    grid.Rows[19].Cells[3].Value = "x";
                    Dlg.Click(d, "WriteEEPROMButton");                   // refused: the cell does not parse
                    badWrite = ((ToolStripStatusLabel)TestApp.Get(d, "statusLabel")).Text;
                    Dlg.Click(d, "ReadEEPROMButton");                    // overwrite confirmed by the default answer
                    reread = (string)grid.Rows[19].Cells[3].Value;
                    grid.Rows[19].Cells[3].Value = (eeprom.minDly[2] + 7).ToString();
                });
                Dlg.Click(debugDlg, "CalButton");
            });
            Assert.Equal(G.m_inst.m_isRevB ? 34 : 21, rows);
            Assert.Equal(eeprom.minDly[2].ToString(), loaded);
            Assert.StartsWith("Error: can't parse Dly Min (ps) field for lane 2", badWrite);
            Assert.Equal(loaded, reread);
            Assert.Equal(eeprom.minDly[2] + 7, ((DPhyInstEEPROMData)TestApp.Get(G.m_inst, "m_calData")).minDly[2]);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is DPhyGenInstCalDlg && f.Visible);
            Assert.True(debugDlg.Visible);
        } finally {
            G.m_inst.SetCalData((DPhyInstEEPROMData)oldCal);
            if (debugDlg.Visible) debugDlg.Hide();
            main.Disconnect(true);
        }
    }
}
