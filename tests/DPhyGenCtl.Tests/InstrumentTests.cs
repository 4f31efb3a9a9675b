/*
 * Connects the running program to instruments made available with Ui.PlugIn and checks device
 * choice, sharing between program instances, command download, the form's control buttons and the
 * loss of USB communication. Each test gives its instrument its own serial number, connects
 * through ConnectDlg or MainForm.Connect, and disconnects in a finally block so the next test
 * starts offline.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BelriTia;
using CyUSB;
using DPhyGen;
using Xunit;

// The instrument jobs through the running program, against the simulated instruments of the CyUSB stand-in.
public class InstrumentTests {
    /// <summary>
    /// The status-bar device label: "Offline" when not connected, otherwise the serial number and
    /// version.
    /// </summary>
    static string DevLabel() { return ((ToolStripStatusLabel)TestApp.Get(TestApp.Main, "devLabel")).Text; }

    [Fact]
    public void ConnectMenuConnectsAndDisconnectGoesOffline() {
        var main = TestApp.Main;
        Ui.PlugIn(4201);
        string[] offered = null;
        Ui.When<ConnectDlg>(d => {
            ComboBox cb = Ui.Ctl<ComboBox>(d, "DevCB");
            offered = cb.Items.Cast<object>().Select(o => o.ToString()).ToArray();
            // Picks the entry by its text, because the list also offers other plugged-in
            // instruments and Offline.
            cb.SelectedIndex = Array.IndexOf(offered, "4201");
            Ui.Click(d, "OKButton");
        });
        try {
            TestApp.Call(main, "connectToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(4201, G.m_serNum);
            Assert.Equal("4201 -- v2.3B", DevLabel());
            Assert.Equal("Ready.", main.GetStatus());
        } finally {
            // Disconnects through the menu handler, so the checks after the block test that path.
            TestApp.Call(main, "disconnectToolStripMenuItem_Click", null, EventArgs.Empty);
        }
        Assert.Equal(0, G.m_serNum);
        Assert.Equal("Offline", DevLabel());
        // The serial number is released on disconnect, so another program instance can take it.
        Assert.False(G.m_commSupport.HaveSema(4201));
    }

    [Fact]
    public void HeldInstrumentRefusedAndConnectDlgOfflineChoiceLeavesSerialZero() {
        var main = TestApp.Main;
        Ui.PlugIn(4213);
        Ui.PlugIn(4211);
        var other = new PELNOFENCommSupport("DPhyGenSema");     // another program instance holds 4213
        Assert.True(other.AcquireCurDevList(4213));
        string[] offered = null;
        try {
            // Fails with a negative result while another instance holds 4213, and the program
            // stays offline.
            Assert.True(main.Connect(4213, false) < 0);
            Assert.Equal(0, G.m_serNum);
            Assert.Equal("Offline", DevLabel());
            Assert.Equal(0, main.Connect(4211, false));
            Ui.When<ConnectDlg>(d => {
                ComboBox cb = Ui.Ctl<ComboBox>(d, "DevCB");
                offered = cb.Items.Cast<object>().Select(o => o.ToString()).ToArray();
                cb.SelectedIndex = Array.IndexOf(offered, "Offline");
                Ui.Click(d, "OKButton");
            });
            TestApp.Call(main, "connectToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Contains("4211 (current)", offered);
            Assert.Contains("Offline", offered);
            // The held instrument is not offered at all, and the connected one is marked as
            // current.
            Assert.DoesNotContain("4213", offered);
            // Choosing Offline drops the device list and releases 4211's hold.
            Assert.Equal(0, G.m_commSupport.GetFirstDev());
            Assert.Equal(0, G.m_serNum);
            Assert.False(G.m_commSupport.HaveSema(4211));
        } finally {
            main.Disconnect(true);
            other.ReleaseCurDevList(new int[0]);
        }
    }

    [Fact]
    public void SendDownloadsCommandAndPGButtonsDriveInstrument() {
        var main = TestApp.Main;
        var f = TestApp.Form;
        Environment.SetEnvironmentVariable("DPHYGEN_SIM_DUT_RESP", "0x21,0x5");
        // Set only around the plug-in and cleared in finally, so the response bytes 21h and 05h
        // are given to this instrument alone.
        try { Ui.PlugIn(4203); } finally { Environment.SetEnvironmentVariable("DPHYGEN_SIM_DUT_RESP", null); }
        SimDevice dev = SimDevice.Find(4203);
        Assert.Equal(0, main.Connect(4203, false));
        try {
            f.SendButton_Click(null, EventArgs.Empty);
            Assert.StartsWith("Command sent", main.GetStatus());
            Assert.True(dev.Running);
            // The data of every DDR block must match the instrument memory at that block's
            // address.
            foreach (DDRBlock b in G.m_inst.m_blocks)
                Assert.Equal(b.m_data, dev.Ddr(b.m_addr, b.m_byteLen));
            // 20-byte sequencer records; word 0 = block address / 64 | length / 64 << 28 | loop count << 56
            byte[] seq = dev.Ram(21);
            // One 20-byte record per sequencer line.
            Assert.Equal(20 * G.m_inst.m_seq.Count, seq.Length);
            SeqLine l0 = G.m_inst.m_seq[0];
            DDRBlock b0 = G.m_inst.m_blocks.Find(b => b.m_blockName == l0.m_blockName);
            Assert.Equal(b0.m_addr / 64 | (long)(b0.m_byteLen / 64) << 28 | (long)(l0.m_loopCnt[0] & 0xff) << 56, BitConverter.ToInt64(seq, 0));

            TestApp.Call(f, "GetDUTRespButton_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { 0x21, 0x5 }, G.m_dsiToPG.m_DUTRespData);
            Assert.Contains("DUT Resp: 21h 05h", ((Label)TestApp.Get(f, "MasterDUTRespLabel")).Text);
            string shown = null;
            // The callback registration only lasts for the using block, around the single handler
            // call.
            using (Ui.When<DataDisplayDlg>(d => shown = d.Text + ": " + d.Controls[0].Text)) Ui.Do("MasterViewDUTResponseButton_Click");
            Assert.StartsWith("Local DUT Response: 21h 05h", shown);

            TestApp.Call(f, "PGAbortButton_Click", null, EventArgs.Empty);
            Assert.False(dev.Running);
            TestApp.Call(f, "RestartButton_Click", null, EventArgs.Empty);
            Assert.True(dev.Running);
            TestApp.Call(f, "StatusResetButton_Click", null, EventArgs.Empty);
            // A status reset also clears the stored DUT response.
            Assert.Empty(G.m_dsiToPG.m_DUTRespData);
            Assert.Equal("Status reset.", main.GetStatus());

            // rev B default calibration: a 0.45 V amplitude lies between points 4 (482 mV) and 5 (429 mV)
            G.m_inst.SetCalData(new DPhyInstEEPROMData(true));
            Assert.Equal(0, G.m_inst.SetDACVoltage(0, 0, 0.45));
            // The DAC code is read as the 12-bit field that starts at bit 2 of register 74.
            Assert.Equal(2660u, (dev.Regs[74] >> 2) & 0xFFF);
        } finally {
            main.Disconnect(true);
        }
        // After the disconnect the instrument no longer runs.
        Assert.False(dev.Running);
    }

    [Fact]
    public void UnpluggedInstrumentSwitchesToOffline() {
        var main = TestApp.Main;
        Ui.PlugIn(4205);
        Assert.Equal(0, main.Connect(4205, false));
        try {
            Ui.Unplug(4205);
            // The status timer tick is where a lost instrument is noticed; it switches the program
            // offline.
            TestApp.Call(TestApp.Form, "statusTimerTick", null, EventArgs.Empty);
            Assert.Equal(0, G.m_serNum);
            Assert.Equal("Offline", DevLabel());
            Assert.StartsWith("USB communication with instrument has been interrupted", main.GetStatus());
        } finally {
            main.Disconnect(true);
        }
    }
}
