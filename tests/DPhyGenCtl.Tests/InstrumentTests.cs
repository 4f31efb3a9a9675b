using System;
using System.Linq;
using System.Windows.Forms;
using BelriTia;
using CyUSB;
using DPhyGen;
using Xunit;

// The instrument jobs through the running program, against the simulated instruments of the CyUSB stand-in.
public class InstrumentTests {
    static string DevLabel() { return ((ToolStripStatusLabel)TestApp.Get(TestApp.Main, "devLabel")).Text; }

    [Fact]
    public void ConnectMenuConnectsAndDisconnectGoesOffline() {
        var main = TestApp.Main;
        Dlg.PlugIn(4201);
        string[] offered = null;
        Dlg.When<ConnectDlg>(d => {
            ComboBox cb = Dlg.Ctl<ComboBox>(d, "DevCB");
            offered = cb.Items.Cast<object>().Select(o => o.ToString()).ToArray();
            cb.SelectedIndex = Array.IndexOf(offered, "4201");
            Dlg.Click(d, "OKButton");
        });
        try {
            TestApp.Call(main, "connectToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Contains("Offline", offered);
            Assert.Equal(4201, G.m_serNum);
            Assert.Equal("4201 -- v2.3B", DevLabel());
            Assert.Equal("Ready.", main.GetStatus());
        } finally {
            TestApp.Call(main, "disconnectToolStripMenuItem_Click", null, EventArgs.Empty);
        }
        Assert.Equal(0, G.m_serNum);
        Assert.Equal("Offline", DevLabel());
        Assert.False(G.m_commSupport.HaveSema(4201));
    }

    [Fact]
    public void SendDownloadsCommandAndPGButtonsDriveInstrument() {
        var main = TestApp.Main;
        var f = TestApp.Form;
        Environment.SetEnvironmentVariable("DPHYGEN_SIM_DUT_RESP", "0x21,0x5");
        try { Dlg.PlugIn(4203); } finally { Environment.SetEnvironmentVariable("DPHYGEN_SIM_DUT_RESP", null); }
        SimDevice dev = SimDevice.Find(4203);
        Assert.Equal(0, main.Connect(4203, false));
        try {
            f.SendButton_Click(null, EventArgs.Empty);
            Assert.StartsWith("Command sent", main.GetStatus());
            Assert.True(dev.Running);
            Assert.NotEmpty(G.m_inst.m_seq);
            Assert.Equal(20 * G.m_inst.m_seq.Count, dev.Ram(21).Length);
            foreach (DDRBlock b in G.m_inst.m_blocks)
                Assert.Equal(b.m_data, dev.Ddr(b.m_addr, b.m_byteLen));

            TestApp.Call(f, "GetDUTRespButton_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { 0x21, 0x5 }, G.m_dsiToPG.m_DUTRespData);
            Assert.Contains("DUT Resp: 21h 05h", ((Label)TestApp.Get(f, "MasterDUTRespLabel")).Text);

            TestApp.Call(f, "PGAbortButton_Click", null, EventArgs.Empty);
            Assert.False(dev.Running);
            TestApp.Call(f, "RestartButton_Click", null, EventArgs.Empty);
            Assert.True(dev.Running);
            TestApp.Call(f, "StatusResetButton_Click", null, EventArgs.Empty);
            Assert.Empty(G.m_dsiToPG.m_DUTRespData);
            Assert.Equal("Status reset.", main.GetStatus());
        } finally {
            main.Disconnect(true);
        }
        Assert.False(dev.Running);
    }

    [Fact]
    public void RestartRefusedOffline() {
        var main = TestApp.Main;
        Assert.Equal(0, G.m_serNum);
        Dlg.NoMsgBox(() => TestApp.Call(TestApp.Form, "RestartButton_Click", null, EventArgs.Empty));
        Assert.Contains("can't restart because no instrument connected", main.GetStatus());
    }

    [Fact]
    public void UnpluggedInstrumentSwitchesToOffline() {
        var main = TestApp.Main;
        Dlg.PlugIn(4205);
        Assert.Equal(0, main.Connect(4205, false));
        try {
            Dlg.Unplug(4205);
            TestApp.Call(TestApp.Form, "statusTimerTick", null, EventArgs.Empty);
            Assert.Equal(0, G.m_serNum);
            Assert.Equal("Offline", DevLabel());
            Assert.StartsWith("USB communication with instrument has been interrupted", main.GetStatus());
        } finally {
            main.Disconnect(true);
        }
    }

    [Fact]
    public void SecondHolderCannotTakeTheSameInstrument() {
        var main = TestApp.Main;
        Dlg.PlugIn(4204);
        var other = new PELNOFENCommSupport("DPhyGenSema");     // the semaphores of another program instance
        try {
            Assert.True(other.AcquireCurDevList(4204));
            Assert.True(main.Connect(4204, false) < 0);
            Assert.Equal(0, G.m_serNum);
            Assert.Equal("Offline", DevLabel());

            other.ReleaseCurDevList(new int[0]);
            Assert.Equal(0, main.Connect(4204, false));
            Assert.Equal(4204, G.m_serNum);
            Assert.False(other.AcquireCurDevList(4204));
            Assert.Equal(0, other.GetFirstDev());
        } finally {
            main.Disconnect(true);
            other.ReleaseCurDevList(new int[0]);
        }
        Assert.True(other.AcquireCurDevList(4204));     // released by Disconnect
        other.ReleaseCurDevList(new int[0]);
    }
}
