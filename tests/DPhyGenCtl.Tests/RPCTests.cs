using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using DPhyGen;
using DPhyGenCtlRPC;
using Xunit;

/// <summary>
/// RPC: the program's own server (DPhyGenForm.EnableRPC with the callback it installs) driven through the client
/// library, RPC scripts, and a master driving a slave process. Everything binds to 127.0.0.1 (DPHYGEN_RPC_HOST).
/// </summary>
public class RPCTests {
    static RPCTests() { Environment.SetEnvironmentVariable("DPHYGEN_RPC_HOST", "127.0.0.1"); }

    static DPhyGenForm Form { get { return TestApp.Form; } }

    static int FreePort() {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Runs a client call off the UI thread and pumps the UI thread meanwhile: the server hands most
    /// commands to the UI thread through Invoke.</summary>
    static T Rpc<T>(Func<T> call) {
        T result = default(T);
        Exception err = null;
        var t = new Thread(() => { try { result = call(); } catch (Exception e) { err = e; } });
        t.Start();
        var end = DateTime.Now.AddSeconds(20);
        while (t.IsAlive && DateTime.Now < end)
            TestApp.Pump(20);
        Assert.False(t.IsAlive, "RPC call did not return");
        if (err != null) throw err;
        return result;
    }

    /// <summary>Starts the program's RPC server on a free port, runs body, and turns RPC off again.</summary>
    static void WithServer(Action<int> body) {
        int port = FreePort();
        Assert.Equal(0, Form.EnableRPC(port));
        try {
            body(port);
        } finally {
            Form.DisableRPC();
        }
    }

    [Fact]
    public void ClientCommandChangesStateAndReplies() {
        double oldRate = Form.m_hsBitRate;
        WithServer(port => {
            Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners(),
                ep => ep.Port == port && !IPAddress.IsLoopback(ep.Address));
            var client = new DPhyGenCtlRPCClient();
            Assert.Equal(0, Rpc(() => client.Connect("", port)));
            string e = "", s = "";
            try {
                Assert.Equal(0, Rpc(() => client.RPCCmdF(RPCCmds.SET_HS_BIT_RATE, 1.25e9f, ref e, ref s)));
                Assert.Equal(1.25e9, Form.m_hsBitRate);

                // a rate out of range: error code and its text come back
                int rc = Rpc(() => client.RPCCmdF(RPCCmds.SET_HS_BIT_RATE, 9e12f, ref e, ref s));
                Assert.Equal(-169, rc);
                Assert.Contains("out-of-range", e);

                float ver = 0;
                Assert.Equal(0, Rpc(() => client.RPCQuery(RPCCmds.GET_GUI_VERSION, ref ver, ref e, ref s)));
                Version v = typeof(DPhyGenForm).Assembly.GetName().Version;
                Assert.Equal((float)(v.Major + v.Minor / 10.0), ver);

                // GET_DEVICE_STATUS replies the status a sent command left in the status bar
                Assert.Equal(0, Rpc(() => client.RPCCmd(RPCCmds.RUN_TO_FILE, 1, TestApp.File("status.pg"), ref e, ref s)));
                Assert.Equal(0, Rpc(() => client.MIPICmd(RPCDefs.DCS_SHORT_WRITE, RPCDefs.SET_DISPLAY_ON, false,
                                                         RPCDefs.DT_LP, 0, 0, 0, 0, "", null, ref e, ref s)));
                string status = "";
                Assert.Equal(0, Rpc(() => client.RPCQuery(RPCCmds.GET_DEVICE_STATUS, ref status, ref e, ref s)));
                Assert.Contains("sent to file", status);
            } finally {
                Rpc(() => client.RPCCmd(RPCCmds.RUN_TO_FILE, 0, "", ref e, ref s));
                client.Disconnect();
                Call("SetHSBitRate", oldRate, false, false);
            }
        });
    }

    [Fact]
    public void NewClientTakesOverAndEarlierGetsBusy() {
        WithServer(port => {
            var c1 = new DPhyGenCtlRPCClient();
            var c2 = new DPhyGenCtlRPCClient();
            string e = "", s = "";
            Assert.Equal(0, Rpc(() => c1.Connect("", port)));
            int count = Rpc(() => c1.RPCCmd(RPCCmds.USER_CMD_COUNT, ref e, ref s));
            Assert.Equal(Ui.Cmds.Count, count);

            // c1 never detaches (a crashed script): c2's ATTACH takes the session over
            Assert.Equal(0, Rpc(() => c2.Connect("", port)));
            Assert.Equal(RPCBaseErrs.SERVER_BUSY, Rpc(() => c1.RPCCmd(RPCCmds.USER_CMD_COUNT, ref e, ref s)));
            Assert.Equal(count, Rpc(() => c2.RPCCmd(RPCCmds.USER_CMD_COUNT, ref e, ref s)));
            c1.Disconnect();    // its DETACH is refused too, and leaves c2 attached
            Assert.Equal(count, Rpc(() => c2.RPCCmd(RPCCmds.USER_CMD_COUNT, ref e, ref s)));
            c2.Disconnect();
            Assert.Equal(RPCBaseErrs.NO_SERVER_CONNECTION, c2.RPCCommand(RPCCmds.USER_CMD_COUNT));

            // the server moves to another port while enabled (a second server in the same process)
            int port2 = FreePort();
            Assert.Equal(0, Form.EnableRPC(port2));
            Assert.Equal(0, Rpc(() => c2.Connect("", port2)));
            Assert.Equal(count, Rpc(() => c2.RPCCmd(RPCCmds.USER_CMD_COUNT, ref e, ref s)));
            c2.Disconnect();
        });
    }

    [Fact]
    public void MipiCommandMarshalledByClientDecodesIntoSameCmd() {
        WithServer(port => {
            var client = new DPhyGenCtlRPCClient();
            Assert.Equal(0, Rpc(() => client.Connect("", port)));
            string e = "", s = "";
            // a name of 130 characters takes a two-byte length prefix
            string name = "RPC long write " + new string('x', 115);
            byte[] data = { 0x00, 0x10, 0x01, 0x3F };
            try {
                int rc = Rpc(() => client.AddMIPICmd(name, RPCDefs.DCS_LONG_WRITE, RPCDefs.SET_COLUMN_ADDRESS, true,
                                                     RPCDefs.DT_HS, 2, 0, 0, 0, "", data, ref e, ref s));
                Assert.True(rc >= 0, e);
                Cmd cmd = Ui.Cmds.Last(c => c.name == name);
                Assert.Equal(0x39, cmd.cmdDef.cmdCode);
                Assert.Equal(RPCDefs.SET_COLUMN_ADDRESS, cmd.dcsCmdDef.DCSCmd);
                Assert.True(cmd.BTA);
                Assert.Equal(RPCDefs.DT_HS, cmd.DTMode);
                Assert.Equal("2", cmd.argVals[0]);
                Assert.Equal(data, cmd.payload);
                Assert.Equal("", cmd.fileName);
                byte[] pkt = null;
                Assert.Equal(G.OK, G.m_dphyPkt.ReadPayloadFile(cmd, null, G.DSI_STD, null, ref pkt));
                Assert.Equal(new byte[] { RPCDefs.SET_COLUMN_ADDRESS, 0x00, 0x10, 0x01, 0x3F }, pkt);

                string iname = "RPC impaired";
                rc = Rpc(() => client.AddImpairedMIPICmd(iname, RPCDefs.DCS_LONG_WRITE, RPCDefs.SET_COLUMN_ADDRESS, false,
                                                         RPCDefs.DT_LP, 0, 0, 0, 0, 0x55, 0x1234, 1, 0x80, "", data, ref e, ref s));
                Assert.True(rc >= 0, e);
                cmd = Ui.Cmds.Last(c => c.name == iname);
                Assert.Equal(0x15, cmd.customECC);
                Assert.Equal(0x1234, cmd.customCRC);
                Assert.Equal(1, cmd.errByteOff);
                Assert.Equal(0x80, cmd.errByteMask);
                Assert.Equal(Cmd.HDR_SET_ECC | Cmd.HDR_SET_CRC | Cmd.HDR_IMPAIR_BYTE, cmd.hdrSetFlags);
                Assert.Equal(data, cmd.payload);

                // a VC the standard cannot carry is refused before anything is sent
                Assert.Equal((int)PGCommLib.ErrorCodes.PARAM_VAL_OUT_OF_RANGE,
                    client.AddMIPICmd("bad vc", RPCDefs.DCS_LONG_WRITE, RPCDefs.SET_COLUMN_ADDRESS, false,
                                      RPCDefs.DT_HS, 4, 0, 0, 0, "", data, ref e, ref s));
            } finally {
                Rpc(() => client.RPCCmd(RPCCmds.DELETE_COMMAND, name, ref e, ref s));
                Rpc(() => client.RPCCmd(RPCCmds.DELETE_COMMAND, "RPC impaired", ref e, ref s));
                client.Disconnect();
            }
        });
    }

    [Fact]
    public void SlaveCasesServeTheCodesTheMasterSends() {
        HWConfig old = Form.m_hwConfig;
        WithServer(port => {
            var client = new DPhyGenCtlRPCClient();
            Assert.Equal(0, Rpc(() => client.Connect("", port)));
            string e = "", s = "";
            try {
                // 1536: the master's HW config, as SendHWConfigToSlave sends it
                HWConfig hw = old.SerializeToByteArray().Deserialize<HWConfig>();
                hw.laneMap = 0x01234;
                hw.trigPulseWidth = 2.5e-6;
                Assert.Equal(0, Rpc(() => client.RPCCmd(RPCCmds.SET_HW_CONFIG, hw.SerializeToByteArray(), ref e, ref s)));
                Assert.Equal(0x01234, Form.m_hwConfig.laneMap);
                Assert.Equal(2.5e-6, Form.m_hwConfig.trigPulseWidth);

                // 1546: read back as GetHWConfigFromSlave does
                byte[] buf = new byte[0];
                Assert.Equal(0, Rpc(() => client.RPCQuery(RPCCmds.GET_HW_CONFIG, ref buf, ref e, ref s)));
                Assert.Equal(0x01234, buf.Deserialize<HWConfig>().laneMap);
                // a lane map before CONFIGURE opened the config dialog: refused as not enabled
                Assert.Equal(-5, Rpc(() => client.RPCCmd(RPCCmds.SET_LANE_MAP, 0x01234, ref e, ref s)));

                // 1538: six status strings; 1542: no Rev B instrument offline
                Assert.Equal(0, Rpc(() => client.RPCQuery(RPCCmds.GET_PG_STATUS, ref buf, ref e, ref s)));
                Assert.Equal(6, buf.Deserialize<string[]>().Length);
                Assert.Equal(0, Rpc(() => client.RPCCmd(RPCCmds.GET_IS_X4, ref e, ref s)));

                // a slave port that refuses the connection is reported, not taken as a slave
                Assert.True(Form.SyncWithSlave(FreePort(), 0, false) < 0);
                Form.DisconnectFromSlave();

                // 100003: slave mode on and off
                Assert.Equal(0, Rpc(() => client.RPCCmd(RPCCmds.ENABLE_SLAVE_MODE, true, ref e, ref s)));
                Assert.True(Form.IsSlave());
                Assert.Equal(0, Rpc(() => client.RPCCmd(RPCCmds.ENABLE_SLAVE_MODE, false, ref e, ref s)));
                Assert.False(Form.IsSlave());
            } finally {
                client.Disconnect();
                Form.m_hwConfig = old;
            }
        });
    }

    [Fact]
    public void ScriptLinesWrittenByStateWriterReachTheirCases() {
        double oldRate = Form.m_hsBitRate;
        int oldMap = Form.m_hwConfig.laneMap;
        string fn = TestApp.File("state_script.txt");
        try {
            Call("SetHSBitRate", 1.1e9, false, false);
            Form.m_hwConfig.laneMap = 0x01234;
            Assert.Equal(0, Form.ScriptWriteCurrentState(fn));
            string text = File.ReadAllText(fn);
            Assert.Contains("# SET_HS_BIT_RATE 1100.00E+6", text);
            Assert.Contains("# SET_LANE_MAP 01234h", text);

            Call("SetHSBitRate", 1.3e9, false, false);
            Form.m_hwConfig.laneMap = 0x43210;
            int rc = Form.ProcessRPCScript(fn, true);
            Assert.True(rc == 0, ERR.m_errorMsg);
            Assert.Equal(1.1e9, Form.m_hsBitRate);
            Assert.Equal(0x01234, Form.m_hwConfig.laneMap);

            // an inline line, and a name no case serves: the script stops with an error
            Assert.Equal(0, Form.ProcessRPCScript("# SET_HS_BIT_RATE 1500.00E+6", false));
            Assert.Equal(1.5e9, Form.m_hsBitRate);
            Assert.True(Form.ProcessRPCScript("# SET_NO_SUCH_THING 1", false) < 0);
        } finally {
            Call("SetHSBitRate", oldRate, false, false);
            Form.m_hwConfig.laneMap = oldMap;
        }
    }

    [Fact]
    public void MasterLaunchesSlaveAndDrivesIt() {
        // The master runs as its own process from the build folder, where LaunchSlave finds DPhyGenCtl.exe; both
        // get a simulated instrument. The test drives the master over RPC, as RPCExample does.
        // serials = the ports: no other program running here holds their instrument locks
        int mport = FreePort(), sport = FreePort(), masterSer = mport, slaveSer = sport;
        string dir = Path.GetDirectoryName(new Uri(typeof(DPhyGenForm).Assembly.CodeBase).LocalPath);   // not the shadow copy
        var psi = new ProcessStartInfo(Path.Combine(dir, "DPhyGenCtl.exe"), masterSer + " " + mport) {
            UseShellExecute = false, WorkingDirectory = dir };
        psi.EnvironmentVariables["DPHYGEN_SIM_SERIALS"] = masterSer + "," + slaveSer;
        Process master = Process.Start(psi);
        var client = new DPhyGenCtlRPCClient();
        string e = "", s = "";
        try {
            Assert.True(WaitListening(mport), "master did not start RPC");
            Assert.Equal(0, client.Connect("", mport));
            // the only RPC route to SyncWithSlave (launch and connect a slave on a port, with a serial)
            Assert.Equal(0, client.RPCCmd(RPCCmds.GET_FRAME_TIMING, sport, slaveSer, ref e, ref s));
            Assert.DoesNotContain(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners(),
                ep => ep.Port == sport && !IPAddress.IsLoopback(ep.Address));
            int slavePid = SlavePid(slaveSer, sport);
            Assert.True(slavePid > 0, "no slave process");

            // master and slave connect their instruments on a start-up timer: wait until each reports a Rev B one
            for (int target = 0; target <= 1; target++) {
                Assert.Equal(0, client.RPCCmd(DPhyAPICmds.FN_SET_RPC_TARGET, target, ref e, ref s));
                for (var end = DateTime.Now.AddSeconds(10); client.RPCCmd(RPCCmds.GET_IS_X4, ref e, ref s) != 1 && DateTime.Now < end; )
                    Thread.Sleep(200);
            }
            Assert.Equal(0, client.RPCCmd(DPhyAPICmds.FN_SET_RPC_TARGET, 0, ref e, ref s));

            // a command sent on the master with the slave as active link carries the master's state to the slave
            Assert.Equal(0, client.RPCCmdF(RPCCmds.SET_HS_BIT_RATE, 1.2e9f, ref e, ref s));
            Assert.Equal(0, client.RPCCmd(RPCCmds.SET_ACTIVE_LINKS, RPCDefs.ACTIVE_SLAVE, ref e, ref s));
            int rc = client.MIPICmd(RPCDefs.DCS_SHORT_WRITE, RPCDefs.SET_DISPLAY_ON, false, RPCDefs.DT_LP, 0,
                                    0, 0, 0, "", null, ref e, ref s);
            Assert.True(rc == 0, e);
            // the slave's instrument runs it, and keeps running past the master's status poll
            Assert.StartsWith("Master PG: Idle", PGStatus(client, 0));
            Assert.StartsWith("Slave PG: Running", PGStatus(client, 1));
            // both links: the master sends on its own instrument too, synchronised with the slave's
            Assert.Equal(0, client.RPCCmd(RPCCmds.SET_ACTIVE_LINKS, RPCDefs.ACTIVE_MASTER_SLAVE, ref e, ref s));
            rc = client.MIPICmd(RPCDefs.DCS_SHORT_WRITE, RPCDefs.SET_DISPLAY_ON, false, RPCDefs.DT_LP, 0, 0, 0, 0, "", null, ref e, ref s);
            Assert.True(rc == 0, e);
            Assert.StartsWith("Master PG: Running", PGStatus(client, 0));
            Assert.StartsWith("Slave PG: Running", PGStatus(client, 1));
            // Stop PG stops both
            Assert.Equal(0, client.RPCCmd(RPCCmds.PG_ABORT, ref e, ref s));
            Assert.StartsWith("Master PG: Idle", PGStatus(client, 0));
            Assert.StartsWith("Slave PG: Idle", PGStatus(client, 1));

            // commands forwarded to the slave (RPC target 1) are served by the slave process
            Assert.Equal(0, client.RPCCmd(DPhyAPICmds.FN_SET_RPC_TARGET, 1, ref e, ref s));
            Assert.Equal(slaveSer, client.RPCCmd(RPCCmds.GET_SERIAL_NUM, ref e, ref s));
            string fn = TestApp.File("slave_state.txt");
            Assert.Equal(0, client.RPCCmd(RPCCmds.WRITE_SCRIPT, fn, ref e, ref s));
            Assert.Contains("# SET_HS_BIT_RATE 1200.00E+6", File.ReadAllText(fn));
            Assert.Equal(0, client.RPCCmd(DPhyAPICmds.FN_SET_RPC_TARGET, 0, ref e, ref s));
            Assert.Equal(masterSer, client.RPCCmd(RPCCmds.GET_SERIAL_NUM, ref e, ref s));

            // port 0 disconnects, and the launched slave exits
            Assert.Equal(0, client.RPCCmd(RPCCmds.GET_FRAME_TIMING, 0, 0, ref e, ref s));
            for (var end = DateTime.Now.AddSeconds(15); Directory.Exists("/proc/" + slavePid) && DateTime.Now < end; )
                Thread.Sleep(100);
            Assert.False(Directory.Exists("/proc/" + slavePid), "slave did not exit");
        } finally {
            client.Disconnect();
            int pid = SlavePid(slaveSer, sport);
            if (pid > 0) Process.GetProcessById(pid).Kill();
            if (!master.HasExited) master.Kill();   // killed, not closed: a closing master writes the shared App.Config
        }
    }

    /// <summary>The PG line of the status of the master (target 0) or its slave (target 1).</summary>
    static string PGStatus(DPhyGenCtlRPCClient client, int target) {
        string e = "", s = "";
        byte[] buf = new byte[0];
        Assert.Equal(0, client.RPCCmd(DPhyAPICmds.FN_SET_RPC_TARGET, target, ref e, ref s));
        Assert.Equal(0, client.RPCQuery(RPCCmds.GET_PG_STATUS, ref buf, ref e, ref s));
        Assert.Equal(0, client.RPCCmd(DPhyAPICmds.FN_SET_RPC_TARGET, 0, ref e, ref s));
        return buf.Deserialize<string[]>()[0];
    }

    /// <summary>Waits until a port has a listener (Mono's listener list also holds connections).</summary>
    static bool WaitListening(int port) {
        for (var end = DateTime.Now.AddSeconds(15); DateTime.Now < end; Thread.Sleep(100))
            if (IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(ep => ep.Port == port))
                return true;
        return false;
    }

    /// <summary>The process started as "DPhyGenCtl.exe SER PORT 1" (LaunchSlave), 0 if none.</summary>
    static int SlavePid(int ser, int port) {
        foreach (string dir in Directory.GetDirectories("/proc"))
            try {
                if (File.ReadAllText(dir + "/cmdline").Contains("DPhyGenCtl.exe\0" + ser + "\0" + port + "\0"))
                    return int.Parse(Path.GetFileName(dir));
            } catch { }
        return 0;
    }

    [Fact]
    public void RecordedMacroStepsAreFoundWhenBuiltAndPlayed() {
        int oldHSync = Form.m_frameTiming.HSyncPix;
        string pg = TestApp.File("rpc_macro.pg");
        WithServer(port => {
            var client = new DPhyGenCtlRPCClient();
            Assert.Equal(0, Rpc(() => client.Connect("", port)));
            string e = "", s = "";
            try {
                // no macro started: define and send are refused
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_SEND, ref e, ref s)) < 0);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_DEFINE, "rpc macro", ref e, ref s)) < 0);

                // a non-MIPI command and a MIPI command are recorded, not run
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_START, ref e, ref s)) == 0, e);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.SET_TIMING_HSYNC, oldHSync + 3, ref e, ref s)) == 0, e);
                Assert.True(Rpc(() => client.MIPICmd(RPCDefs.DCS_SHORT_WRITE, RPCDefs.SET_DISPLAY_ON, false,
                                                        RPCDefs.DT_LP, 0, 0, 0, 0, "", null, ref e, ref s)) == 0, e);
                Assert.Equal(oldHSync, Form.m_frameTiming.HSyncPix);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_DEFINE, "rpc macro", ref e, ref s)) == 0, e);
                Cmd macro = Ui.Cmds.Single(c => c.name == "rpc macro");
                Assert.Equal(2, macro.macroList.Count);
                Assert.Equal(CTL.INTERNAL_MACRO, macro.macroList[0].cmdDef.cmdCode);

                // offline the recorded macro is refused; run to file, BuildMacro runs the tagged step
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_START, ref e, ref s)) == 0, e);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.SET_TIMING_HSYNC, oldHSync + 3, ref e, ref s)) == 0, e);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_SEND, ref e, ref s)) < 0);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RUN_TO_FILE, 1, pg, ref e, ref s)) == 0, e);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_START, ref e, ref s)) == 0, e);
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.SET_TIMING_HSYNC, oldHSync + 3, ref e, ref s)) == 0, e);
                Assert.True(Rpc(() => client.MIPICmd(RPCDefs.DCS_SHORT_WRITE, RPCDefs.SET_DISPLAY_ON, false,
                                                        RPCDefs.DT_LP, 0, 0, 0, 0, "", null, ref e, ref s)) == 0, e);
                int rc = Rpc(() => client.RPCCmd(RPCCmds.RPC_MACRO_SEND, ref e, ref s));
                Assert.True(rc == 0, e);
                Assert.Equal(oldHSync + 3, Form.m_frameTiming.HSyncPix);
                Assert.True(File.Exists(pg));
            } finally {
                Rpc(() => client.RPCCmd(RPCCmds.RUN_TO_FILE, 0, "", ref e, ref s));
                Rpc(() => client.RPCCmd(RPCCmds.DELETE_COMMAND, "rpc macro", ref e, ref s));
                Rpc(() => client.RPCCmd(RPCCmds.SET_TIMING_HSYNC, oldHSync, ref e, ref s));
                client.Disconnect();
            }
        });
    }

    [Fact]
    public void OptionSetOverRPCReachesFlagAndReadsBack() {
        bool old = Form.GetOption(RPCDefs.OPT_CLOCK_OFF_AFTER_HS_BURST);
        WithServer(port => {
            var client = new DPhyGenCtlRPCClient();
            Assert.Equal(0, Rpc(() => client.Connect("", port)));
            string e = "", s = "";
            try {
                Assert.Equal(0, Rpc(() => client.RPCCmd(RPCCmds.SET_OPTION, RPCDefs.OPT_CLOCK_OFF_AFTER_HS_BURST, !old, ref e, ref s)));
                Assert.Equal(!old, Form.m_clkOffAfterHSBurst);
                Assert.Equal(old ? 0 : 1, Rpc(() => client.RPCCmd(RPCCmds.GET_OPTION, RPCDefs.OPT_CLOCK_OFF_AFTER_HS_BURST, ref e, ref s)));
                // an option code no flag has is refused
                Assert.True(Rpc(() => client.RPCCmd(RPCCmds.SET_OPTION, 99, true, ref e, ref s)) < 0);
            } finally {
                Form.SetOption(RPCDefs.OPT_CLOCK_OFF_AFTER_HS_BURST, old);
                client.Disconnect();
            }
        });
    }

    static void Call(string method, params object[] args) { TestApp.Call(Form, method, args); }
}
