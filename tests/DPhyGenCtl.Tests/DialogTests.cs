/*
 * Drives the program's configuration dialogs through their real click handlers and checks that the
 * choices reach the shared form and main-window state. Each test first registers a callback with
 * Ui.When for the dialog type it expects, then calls the handler that opens that dialog through
 * TestApp.Call, and the callback acts on the dialog once it is shown. Ui.NoMsgBox wraps runs in
 * which a refusal or confirmation message box appears, so that box closes with its default answer.
 * The state touched here lives on Ui.F, Clr, G and connected instruments and is shared by every
 * test, so tests that change it put the saved values back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using BelriTia;
using CyUSB;
using DPhyGen;
using Xunit;

public class DialogTests {
    [Fact]
    public void FrameTimingEditOrListChoiceReachesFormAndDefinedList() {
        // Ui.F is the one form all tests share, so whatever this test leaves in it is seen by the
        // next test.
        var f = Ui.F;
        // Saved so the finally block can restore it through SetFrameTiming.
        FrameTiming oldTiming = new FrameTiming(f.m_frameTiming);
        var oldList = f.m_definedFrameTimings;
        var listed = new FrameTiming { name = "T4202", HActivePix = 1280, HFrontPorchPix = 110, HSyncPix = 40,
            HBackPorchPix = 220, VActiveLines = 720, VFrontPorchLines = 5, VSyncLines = 5, VBackPorchLines = 20,
            baseParamInx = FrameTiming.BASE_PARAM_PIX_CLK, pixClk = 74.25e6 };
        // A new list holding the old entries plus T4202, so the original list object stays
        // untouched and can be put back as it was in finally.
        f.m_definedFrameTimings = new List<FrameTiming>(oldList) { listed };
        bool refusedZero = false;
        try {
            Ui.NoMsgBox(() => {
                Ui.When<TimingConfigurationDlg>(d => {
                    Ui.Set(d, "NameTB", "T4201");
                    Ui.Set(d, "HActiveTB", "0");
                    Ui.Click(d, "OKButton");           // refused: H Active 0, dialog stays
                    // True only if pressing OK with H Active 0 left the dialog open and did not
                    // mark it changed.
                    refusedZero = d.Visible && !d.m_changed;
                    Ui.Set(d, "HActiveTB", "800");
                    Ui.Set(d, "VActiveTB", "600");
                    // With the pixel clock as base parameter, BaseValueTB is read as the pixel
                    // clock: "40" is expected back as 40e6 below, so the field is in MHz.
                    Ui.Ctl<ComboBox>(d, "BaseParamCB").SelectedIndex = FrameTiming.BASE_PARAM_PIX_CLK;
                    Ui.Set(d, "BaseValueTB", "40");
                    // Save adds T4201 to the defined list, and OK then applies the same values to
                    // the form.
                    Ui.Click(d, "SaveButton");
                    Ui.Click(d, "OKButton");
                });
                TestApp.Call(f, "TimingConfigButton_Click", null, EventArgs.Empty);
            });
            Assert.True(refusedZero);
            Assert.Equal("T4201", f.m_frameTiming.name);
            Assert.Equal(800, f.m_frameTiming.HActivePix);
            Assert.Equal(600, f.m_frameTiming.VActiveLines);
            // Compared to 3 decimal places, as a double.
            Assert.Equal(40e6, f.m_frameTiming.pixClk, 3);
            FrameTiming saved = f.m_definedFrameTimings.Find(t => t.name == "T4201");
            Assert.Equal(800, saved.HActivePix);
            // Two more than before: T4202 added by the test and T4201 saved from the dialog.
            Assert.Equal(oldList.Count + 2, f.m_definedFrameTimings.Count);

            // a timing chosen from the defined list
            Ui.NoMsgBox(() => {
                Ui.When<TimingConfigurationDlg>(d => {
                    ComboBox cb = Ui.Ctl<ComboBox>(d, "DefinedCB");
                    // Selects the entry by name rather than by position, because the list also
                    // holds whatever timings were defined before the test.
                    cb.SelectedIndex = cb.Items.Cast<FrameTiming>().ToList().FindIndex(t => t.name == "T4202");
                    Ui.Click(d, "OKButton");
                });
                TestApp.Call(f, "TimingConfigButton_Click", null, EventArgs.Empty);
            });
            Assert.Equal("T4202", f.m_frameTiming.name);
            Assert.Equal(1280, f.m_frameTiming.HActivePix);
            Assert.Equal(74.25e6, f.m_frameTiming.pixClk, 3);
        } finally {
            f.m_definedFrameTimings = oldList;
            // Restores the form's timing through its own setter, so more than the field itself is
            // brought back.
            TestApp.Call(f, "SetFrameTiming", oldTiming);
        }
    }

    [Fact]
    public void TimingCancelAfterEditsLeavesForm() {
        var f = Ui.F;
        int hActive = f.m_frameTiming.HActivePix;
        Ui.NoMsgBox(() => {
            Ui.When<TimingConfigurationDlg>(d => {
                // H Active is edited by 16 before cancelling, so an applied edit would show up as
                // a different value in the assertion below.
                Ui.Set(d, "HActiveTB", (hActive + 16).ToString());
                Ui.Click(d, "cancelButton");            // discard confirmed by the default answer
            });
            TestApp.Call(f, "TimingConfigButton_Click", null, EventArgs.Empty);
        });
        Assert.Equal(hActive, f.m_frameTiming.HActivePix);
    }

    [Fact]
    public void DscConfigSavedUnderExistingNameReplacesIt() {
        var f = Ui.F;
        DSCConfig oldConfig = f.m_DSCConfig;
        var oldList = f.m_definedDSCConfigs;
        try {
            Ui.When<DSCConfigurationDlg>(d => {
                Ui.Set(d, "NameTB", "DSC4201");
                Ui.Set(d, "SliceWidthTB", "64");
                Ui.Click(d, "SaveButton");
                Ui.Set(d, "SliceWidthTB", "96");
                Ui.Click(d, "SaveButton");              // same name: replaces the entry just made
                Ui.Click(d, "OKButton");
            });
            // The DSC dialog is opened from the main window's menu handler, not from the form.
            TestApp.Call(TestApp.Main, "configureDSCToolStripMenuItem_Click", null, EventArgs.Empty);
            // Only one new entry, although Save was pressed twice with the same name.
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
        var f = Ui.F;
        DPhyTiming oldTiming = f.m_DPhyTiming;
        var oldList = f.m_definedDPhyTimings;
        // Cleared first, so the final assertion shows that choosing the preset sets it again.
        Ui.SetFld("m_needSetupPG", false);
        try {
            Ui.When<DPhyConfiguration>(d => {
                DataGridView grid = Ui.Ctl<DataGridView>(d, "ParamGrid");
                grid.Rows[2].Cells[3].Value = "123";     // HS-ZERO, ns part
                Ui.Set(d, "NameTB", "DP4201a");
                Ui.Click(d, "SaveButton");
                grid.Rows[2].Cells[3].Value = "45";
                Ui.Set(d, "NameTB", "DP4201b");
                Ui.Click(d, "SaveButton");
                ComboBox cb = Ui.Ctl<ComboBox>(d, "DefinedCB");
                // Chooses the first saved preset while the grid still holds 45; the checks expect
                // 123, so OK applies the selected list entry and not the grid's last edit.
                cb.SelectedIndex = cb.Items.Cast<DPhyTiming>().ToList().FindIndex(t => t.m_name == "DP4201a");
                Ui.Click(d, "OKButton");
            });
            TestApp.Call(TestApp.Main, "configureDPhyTimingToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("DP4201a", f.m_DPhyTiming.m_name);
            Assert.Equal(123, f.m_DPhyTiming.m_userSetInNs[2]);
            // Both saved presets are kept in the order they were saved; the DP42 prefix filters
            // out entries defined before the test.
            Assert.Equal(new[] { "DP4201a", "DP4201b" }, f.m_definedDPhyTimings.Select(t => t.m_name).Where(n => n.StartsWith("DP42")));
            Assert.True(Ui.Fld<bool>("m_needSetupPG"));
        } finally {
            f.m_definedDPhyTimings = oldList;
            f.m_DPhyTiming = oldTiming;
        }
    }

    [Fact]
    public void WriteMemorySettingsReachFormAndBadLengthIsRefused() {
        var f = Ui.F;
        int len = f.m_wmPartLen;
        double interval = f.m_wmPartInterval;
        bool refused = false;
        try {
            Ui.NoMsgBox(() => {
                Ui.When<ConfigWriteMemory>(d => {
                    // A length of 64001 is refused; the 1000 entered afterwards is accepted.
                    Ui.Set(d, "PartLenTB", "64001");
                    Ui.Click(d, "OKButton");
                    refused = d.Visible && !d.m_changed;
                    Ui.Set(d, "PartLenTB", "1000");
                    // "5" comes back as 5e-6, so the interval field is in microseconds.
                    Ui.Set(d, "PartIntervalTB", "5");
                    Ui.Click(d, "OKButton");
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
        // The callback is registered before the swatch click, so it is already in place when the
        // click opens the colour dialog.
        Ui.When<Form>(cd => {
            ((ColorDialog)TestApp.Get(cd, "owner")).Color = c;
            cd.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick();
        });
        Ui.Click(d, button);
    }

    [Fact]
    public void ColorChangeReachesClrAndMainFormCancelPutsBack() {
        var main = TestApp.Main;
        Color orig = Clr.FormBgClr, pick = Color.FromArgb(12, 34, 56);
        Color seenClr = Color.Empty, seenMsgBox = Color.Empty;
        try {
            Ui.When<ColorOptionsDlg>(d => {
                PickColor(d, "ColorButton0", pick);
                // Read while the options dialog is still open: the new colour is already applied
                // before OK or Cancel is pressed.
                seenClr = Clr.FormBgClr;
                seenMsgBox = MsgBox.m_backColor;          // set by MainForm.UpdateColors, the callback
                Ui.Click(d, "cancelButton");
            });
            TestApp.Call(main, "configureColorOptionsTooLStripMenuItem_Click", null, EventArgs.Empty);
            // ToArgb compares only the colour value, because Color equality also compares names
            // and known-colour flags.
            Assert.Equal(pick.ToArgb(), seenClr.ToArgb());
            Assert.Equal(pick.ToArgb(), seenMsgBox.ToArgb());
            // Here the whole Color is compared, so Cancel must put back the very same value that
            // was there before.
            Assert.Equal(orig, Clr.FormBgClr);
            Assert.Equal(orig, main.BackColor);

            Ui.When<ColorOptionsDlg>(d => {
                PickColor(d, "ColorButton0", pick);
                Ui.Click(d, "OKButton");
            });
            TestApp.Call(main, "configureColorOptionsTooLStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(pick.ToArgb(), Clr.FormBgClr.ToArgb());
            // After OK the colour also reaches the form that holds the program's controls.
            Assert.Equal(pick.ToArgb(), G.m_pgForm.BackColor.ToArgb());
        } finally {
            Clr.FormBgClr = orig;
            // Pushes the restored colour out to the open windows again.
            main.UpdateColors(false);
        }
    }

    [Fact]
    public void DebugDlgOpensOnCtrlDOnlyWhenConnected() {
        var main = TestApp.Main;
        var debugDlg = (DebugDlg)TestApp.Get(main, "m_debugDlg");
        Message msg = new Message();
        // Ctrl+D while offline: the dialog stays hidden and only the status line reports the
        // refusal.
        TestApp.Call(main, "ProcessCmdKey", msg, Keys.Control | Keys.D);
        Assert.False(debugDlg.Visible);
        Assert.StartsWith("Can't open Debug dialog", main.GetStatus());

        Ui.PlugIn(4212);
        // Connect returns 0 on success.
        Assert.Equal(0, main.Connect(4212, false));
        try {
            TestApp.Call(main, "ProcessCmdKey", msg, Keys.Control | Keys.D);
            Assert.True(debugDlg.Visible);
            Ui.Set(debugDlg, "RegAddrTB", "129");
            Ui.Click(debugDlg, "ReadButton");
            Assert.Equal("00000023h", Ui.Ctl<TextBox>(debugDlg, "RegValTB").Text);
            // The address is read as decimal (it lands in Regs[47]), while the value's trailing h
            // makes it hex, 0x5A5A.
            Ui.Set(debugDlg, "RegAddrTB", "47");
            Ui.Set(debugDlg, "RegValTB", "5A5Ah");
            Ui.Click(debugDlg, "WriteButton");
            Assert.Equal(0x5A5Au, SimDevice.Find(4212).Regs[47]);
            var statusTimer = G.m_pgForm.m_statusTimer;
            Assert.False(statusTimer.Enabled);               // no status polling while it is open
            Ui.Click(debugDlg, "CloseButton");
            Assert.False(debugDlg.Visible);
            Assert.True(statusTimer.Enabled);
            TestApp.Call(main, "ProcessCmdKey", msg, Keys.Control | Keys.D);    // only hidden: opens again
            Assert.True(debugDlg.Visible);
            Ui.Click(debugDlg, "CloseButton");
        } finally {
            // Hidden here so that later tests start with the dialog closed.
            if (debugDlg.Visible) debugDlg.Hide();
            main.Disconnect(true);
        }
    }

    [Fact]
    public void DscPipeReceiverReadsStringMessagesAndRefusesOtherTypes() {
        var ms = new MemoryStream();
        // Two objects go into one stream: a string, then an ArrayList.
        new BinaryFormatter().Serialize(ms, "Message 1");
        new BinaryFormatter().Serialize(ms, new System.Collections.ArrayList { 1 });
        ms.Position = 0;
        BinaryFormatter receiver = new PipeReceiver().m_formatter;
        Assert.Equal("Message 1", receiver.Deserialize(ms));
        // The same formatter reads the string but throws on the ArrayList that follows it.
        Assert.Throws<SerializationException>(() => receiver.Deserialize(ms));
    }

    [Fact]
    public void CalDlgFromDebugDlgShowsEEPROMChecksGridAndAppliesItOnClose() {
        var main = TestApp.Main;
        var debugDlg = (DebugDlg)TestApp.Get(main, "m_debugDlg");
        Ui.PlugIn(4401);
        Assert.Equal(0, main.Connect(4401, false));
        object oldCal = TestApp.Get(G.m_inst, "m_calData");
        var eeprom = new DPhyInstEEPROMData(G.m_inst.m_isRevB);
        // Read straight from the instrument, so the grid's values can be compared with what the
        // EEPROM holds.
        Assert.True(G.m_inst.ReadEEPROMData(eeprom) >= 0);
        int rows = 0;
        string loaded = null, badWrite = null, reread = null;
        try {
            TestApp.Call(main, "ProcessCmdKey", new Message(), Keys.Control | Keys.D);
            Ui.NoMsgBox(() => {
                Ui.When<DPhyGenInstCalDlg>(d => {
                    DataGridView grid = Ui.Ctl<DataGridView>(d, "VoltCalGrid");
                    rows = grid.RowCount;
                    loaded = (string)grid.Rows[19].Cells[3].Value;       // Dly Min, lane 2
                    grid.Rows[19].Cells[3].Value = "x";
                    Ui.Click(d, "WriteEEPROMButton");                   // refused: the cell does not parse
                    badWrite = ((ToolStripStatusLabel)TestApp.Get(d, "statusLabel")).Text;
                    Ui.Click(d, "ReadEEPROMButton");                    // overwrite confirmed by the default answer
                    reread = (string)grid.Rows[19].Cells[3].Value;
                    // The callback ends without pressing a button; after it returns, the checks
                    // expect the dialog closed and this value applied to m_calData.
                    grid.Rows[19].Cells[3].Value = (eeprom.minDly[2] + 7).ToString();
                });
                Ui.Click(debugDlg, "CalButton");
            });
            // The grid has 34 rows on a rev B instrument and 21 on any other.
            Assert.Equal(G.m_inst.m_isRevB ? 34 : 21, rows);
            Assert.Equal(eeprom.minDly[2].ToString(), loaded);
            Assert.StartsWith("Error: can't parse Dly Min (ps) field for lane 2", badWrite);
            // Reading the EEPROM again replaces the bad "x" with the stored value.
            Assert.Equal(loaded, reread);
            Assert.Equal(eeprom.minDly[2] + 7, ((DPhyInstEEPROMData)TestApp.Get(G.m_inst, "m_calData")).minDly[2]);
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is DPhyGenInstCalDlg && f.Visible);
            Assert.True(debugDlg.Visible);
        } finally {
            // Puts back the calibration data the instrument had before the test.
            G.m_inst.SetCalData((DPhyInstEEPROMData)oldCal);
            if (debugDlg.Visible) debugDlg.Hide();
            main.Disconnect(true);
        }
    }
}
