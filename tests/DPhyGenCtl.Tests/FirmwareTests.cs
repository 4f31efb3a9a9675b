/*
 * Drives the firmware update dialog, the instrument configuration dialog and the host/trigger
 * event buttons against simulated instruments, plus one main-window hot key. Each instrument test
 * plugs in a simulated device under its own serial (4501 to 4503), connects the main window to it,
 * and disconnects in a finally block. Dialog tests register a handler with Ui.When before the
 * click that opens the modal dialog. The handler works the controls and records what it sees into
 * locals, and the assertions run after the dialog closes. Shared state the tests change, such as
 * the last firmware file and password, the HW config and the status timer, is saved first and
 * restored afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CustomControls;
using CyUSB;
using DPhyGen;
using Xunit;

// Update Firmware, Inst Cfg, Host/Trig Event with a simulated instrument, and the main window hot keys.
public class FirmwareTests {
    /// <summary>
    /// Reads the dialog's status strip text through its private field "statusLabel".
    /// </summary>
    static string Status(Form d) { return ((ToolStripStatusLabel)TestApp.Get(d, "statusLabel")).Text; }

    /// <summary>
    /// Pumps the UI between polls of m_opInProgress until it returns to OP_NONE or 400 rounds pass,
    /// so a program or verify click has finished before its status is read.
    /// </summary>
    static void Idle(FirmwareDlg d) {
        for (int i = 0; i < 400 && (int)TestApp.Get(d, "m_opInProgress") != FirmwareDlg.OP_NONE; i++) TestApp.Pump(50);
    }

    [Fact]
    public void FirmwareDlgProgramsAndVerifiesFlashOfMatchingRevision() {
        var main = TestApp.Main;
        // .rbx: 16 KB of image, the security segment (magic, 128 bytes of bits), then the rest of the image
        byte[] rbx = new byte[FirmwareDlg.SEC_OFF + FirmwareDlg.SEC_SEG_LEN + 70000];
        // The fixed seed gives the same image on every run, and only the four magic bytes at
        // SEC_OFF are set explicitly.
        new Random(7).NextBytes(rbx);
        rbx[FirmwareDlg.SEC_OFF] = FirmwareDlg.SEC_MAGIC0; rbx[FirmwareDlg.SEC_OFF + 1] = FirmwareDlg.SEC_MAGIC1;
        rbx[FirmwareDlg.SEC_OFF + 2] = FirmwareDlg.SEC_MAGIC2; rbx[FirmwareDlg.SEC_OFF + 3] = FirmwareDlg.SEC_MAGIC3;
        // revB and revA hold identical bytes, so the RevA refusal expected in st[0] comes from the
        // file name alone.
        string revB = TestApp.File("fwRevB.rbx"), revA = TestApp.File("fw.rbx"), bad = TestApp.File("fwBadRevB.rbx");
        File.WriteAllBytes(revB, rbx);
        File.WriteAllBytes(revA, rbx);
        // Changing the first magic byte leaves the security segment unrecognised, and error -121
        // is expected for that file.
        rbx[FirmwareDlg.SEC_OFF] ^= 0xFF;
        File.WriteAllBytes(bad, rbx);
        string oldFn = FirmwareDlg.m_lastFirmwareFn, oldPw = FirmwareDlg.m_lastPassword;
        // Records whether the status timer was running, so the finally block restarts it only in
        // that case.
        bool timerOn = Ui.F.m_statusTimer.Enabled;
        FirmwareDlg.m_lastFirmwareFn = revA;
        FirmwareDlg.m_lastPassword = "123";
        string[] st = new string[4];
        bool encodeEnabled = true, sofEnabled = true;
        Ui.PlugIn(4501);
        Assert.Equal(0, main.Connect(4501, false));
        try {
            // The handler's first program click uses fw.rbx, taken from m_lastFirmwareFn set
            // above. Then it tries the bad file, then revB, then verifies, waiting in Idle after
            // each of the last three.
            Ui.When<FirmwareDlg>(d => {
                encodeEnabled = Ui.Ctl<Button>(d, "encodeButton").Enabled;
                sofEnabled = Ui.Ctl<Button>(d, "SOFButton").Enabled;
                Ui.Click(d, "programButton");
                st[0] = Status(d);
                Ui.Set(d, "firmwareFileName", bad);
                Ui.Click(d, "programButton");
                Idle(d);
                st[3] = Status(d);
                Ui.Set(d, "firmwareFileName", revB);
                Ui.Click(d, "programButton");
                Idle(d);
                st[1] = Status(d);
                Ui.Click(d, "verifyButton");
                Idle(d);
                st[2] = Status(d);
                Ui.Click(d, "closeButton");
            });
            // Opens the dialog through the private menu handler, which returns only after
            // closeButton has closed it.
            TestApp.Call(main, "updateFirmwareToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.False(encodeEnabled);        // wrong password: encode and SOF stay off
            Assert.False(sofEnabled);
            Assert.StartsWith("Error: this firmware file only works with RevA", st[0]);
            Assert.Equal("Error -121 reading firmware file", st[3]);
            Assert.Equal("Firmware programmed successfully.", st[1]);
            Assert.Equal("Firmware verified successfully.", st[2]);
            // A successful program stores the chosen file as the last firmware file.
            Assert.Equal(revB, FirmwareDlg.m_lastFirmwareFn);
            Assert.True(G.m_commSupport.HaveSema(4501));
        } finally {
            main.Disconnect(true);
            FirmwareDlg.m_lastFirmwareFn = oldFn;
            FirmwareDlg.m_lastPassword = oldPw;
            if (timerOn) Ui.F.m_statusTimer.Start();
        }
    }

    [Fact]
    public void InstCfgLaneMapReachesInstrumentAndHSSwingIsClipped() {
        var main = TestApp.Main;
        var f = Ui.F;
        HWConfig old = f.m_hwConfig;
        Ui.PlugIn(4502);
        SimDevice dev = SimDevice.Find(4502);
        Assert.Equal(0, main.Connect(4502, false));
        try {
            Ui.When<ConfigDlg>(d => {
                Ui.Ctl<ComboBox>(d, "PhyLane0Combo").SelectedIndex = 1;
                Ui.Ctl<ComboBox>(d, "PhyLane1Combo").SelectedIndex = 0;
                NumericUpDown hi = Ui.Ctl<NumericUpDown>(d, "HSHighUpDown0");
                hi.Value = Ui.Ctl<NumericUpDown>(d, "HSLowUpDown0").Value;     // no swing: below the minimum
                Ui.Click(d, "OKButton");
            });
            Ui.Do("ConfigButton_Click");
            // The two combo choices give a map whose low 20 bits are 0x43201. OK also writes the
            // whole map to simulator register 70.
            Assert.Equal(0x43201, f.m_hwConfig.laneMap & 0xfffff);
            Assert.Equal((uint)f.m_hwConfig.laneMap, dev.Regs[70]);
            // With equal high and low levels, the swing is raised to USER_HS_DELTAV_MIN, compared
            // to six decimal places.
            Assert.Equal(DPhyGenInst.USER_HS_DELTAV_MIN, f.m_hwConfig.HSHighVoltages[0] - f.m_hwConfig.HSLowVoltages[0], 6);
        } finally {
            f.m_hwConfig = old;
            main.Disconnect(true);
        }
    }

    [Fact]
    public void HostAndTrigEventButtonsPulseInstrumentAndTrigReportsLostUsb() {
        var main = TestApp.Main;
        Ui.PlugIn(4503);
        SimDevice dev = SimDevice.Find(4503);
        Assert.Equal(0, main.Connect(4503, false));
        try {
            Ui.Do("HostEvtButton_Click");
            Assert.Equal("Host event sent.", main.GetStatus());
            Assert.Equal(0u, dev.Regs[65] & 0x40);      // pulsed, then cleared
            Assert.Equal(0x1001u, dev.Regs[74]);        // host wait mask cleared through WDATA
            Ui.Do("TrigEvtButton_Click");
            Assert.Equal("Trigger pulse sent.", main.GetStatus());
            Assert.Equal(1u, dev.Regs[74]);             // trigger command 4, then 1
            Ui.Unplug(4503);                            // (offline, writes only reach the register shadow)
            // After the unplug, the trigger button must report a send error.
            Ui.Do("TrigEvtButton_Click");
            Assert.Equal("Error sending trigger pulse.", main.GetStatus());
        } finally {
            main.Disconnect(true);
        }
    }

    /// <summary>
    /// Invokes the private ProcessCmdKey with an empty Message and Ctrl plus the key, and returns
    /// whether the key was handled.
    /// </summary>
    static bool Key(Keys k) { return (bool)TestApp.Call(TestApp.Main, "ProcessCmdKey", new Message(), Keys.Control | k); }

    [Fact]
    public void HotKeyShowsTestPatternNamingTable() {
        string seen = null;
        // The When registration is disposed as soon as the key press returns.
        using (Ui.When<KeyHelpDlg>(d => seen = d.Text))
            Assert.True(Key(Keys.T));
        Assert.Equal("Test Pattern Naming Syntax", seen);
    }
}
