/*
 * Exercises the script side of the shared running program through the TestApp and Ui helpers.
 * Handlers are invoked by name through reflection, and file dialogs and message boxes are answered
 * from timers. ProcessRPCScript gets either a file path (second argument true) or literal script
 * text (false). Recording and writing command lists produce files that are then run back through
 * that same entry point, so each test checks both the writer and the reader. Commands a test
 * defines are deleted by Ui.NoMsgBox cleanup, and the simulated instrument is unplugged in a
 * finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelriTia;
using DPhyGen;
using Xunit;

/// <summary>
/// The Script menu (recording, writing the command lists) and the script-side RPC cases: frame buffers and
/// the user message, run through ProcessRPCScript as File › Run Script does; the Sync With Slave dialog.
/// </summary>
public class ScriptTests {
    /// <summary>
    /// Resolved on every access, so the first use starts the shared offline program through
    /// TestApp.Main.
    /// </summary>
    static DPhyGenForm F { get { return TestApp.Form; } }
    /// <summary>
    /// TestApp.Call matches by name and argument count, so the null sender plus EventArgs.Empty
    /// selects the usual two-parameter menu handler.
    /// </summary>
    static void MainMenu(string handler) { TestApp.Call(TestApp.Main, handler, null, EventArgs.Empty); }

    [Fact]
    public void RecordingWritesHeaderAndSentCmdsThatRunBack() {
        string fn = TestApp.File("rec.txt"), pg = TestApp.File("rec.pg");
        Ui.NoMsgBox(() => {
            Ui.Define("sc rec", "Null Packet");
            // The Save As answer is queued before the click because the dialog opens modally
            // inside the handler, where only a timer can reach it.
            Ui.FileDialog("Save As", fn);
            MainMenu("startRecordingToolStripMenuItem_Click");
            Assert.True(F.ScriptRecording);
            var label = (ToolStripStatusLabel)TestApp.Get(TestApp.Main, "recordingLabel");
            Assert.Equal("Recording", label.Text);
            F.RunToFile(pg);                                // offline, sending goes to a PG file only
            MainMenu("endRecordingToolStripMenuItem_Click");
            Assert.False(F.ScriptRecording);
            Assert.Equal("", label.Text);
            string[] lines = File.ReadAllLines(fn);
            Assert.StartsWith("// Script file created", lines[0]);
            Assert.Contains("// No DPhy Generator instrument connected", lines);
            // Exactly one SEND_MIPI_CMD line, matching the single RunToFile made while recording.
            Assert.Single(lines, l => l.StartsWith("# SEND_MIPI_CMD"));

            // run back: refused offline, then sent to a PG file
            File.Delete(pg);
            // With no instrument and run-to-file off, the replay must fail with a negative code
            // and an Error -124 message.
            int rc0 = F.ProcessRPCScript(fn, true);
            Assert.True(rc0 < 0);
            Assert.Contains("Error -124", ERR.m_errorMsg);
            // Turning run-to-file on through the globals sends the replay into pg, which was
            // deleted above so File.Exists proves the replay wrote it.
            G.m_runToFile = true;
            G.m_runToFileFn = pg;
            int rc = F.ProcessRPCScript(fn, true);
            Assert.True(rc == 0, ERR.m_errorMsg);
            Assert.True(File.Exists(pg));
        }, "sc rec", "PGFile rec", "PGFile rec 1");
    }

    [Fact]
    public void WrittenCmdsRunBackIntoTheSameList() {
        string fn = TestApp.File("cmds.txt");
        Ui.NoMsgBox(() => {
            Cmd a = Ui.Define("sc dcs", "Set Tear Scanline", "2");
            Ui.Define("sc null", "Null Packet");
            Ui.FileDialog("Save As", fn);
            // Writing the current list emits one ADD_MIPI_CMD line per command, quoted by name.
            MainMenu("writeCurrentCmdsToolStripMenuItem_Click");
            string text = File.ReadAllText(fn);
            Assert.Contains("# ADD_MIPI_CMD \"sc dcs\"", text);
            Assert.Contains("# ADD_MIPI_CMD \"sc null\"", text);

            // Deleting both commands before the replay means any match found afterwards was
            // created by the script.
            TestApp.Call(F, "DelCmd", "sc dcs", false, false);
            TestApp.Call(F, "DelCmd", "sc null", false, false);
            int rc = F.ProcessRPCScript(fn, true);
            Assert.True(rc == 0, ERR.m_errorMsg);
            // Single also proves the replay added no duplicate; code, DCS command and first
            // argument are compared with the editor-defined command.
            Cmd b = Ui.Cmds.Single(c => c.name == "sc dcs");
            Assert.Equal(a.cmdDef.cmdCode, b.cmdDef.cmdCode);
            Assert.Equal(a.dcsCmdDef.DCSCmd, b.dcsCmdDef.DCSCmd);
            Assert.Equal(a.argVals[0], b.argVals[0]);
            Assert.Single(Ui.Cmds, c => c.name == "sc null");
        }, "sc dcs", "sc null");
    }

    [Fact]
    public void FrameBufferHeldForVideoCmdsAndUserMessageAborts() {
        // The array is fetched once, so the later checks rely on the script updating slots of this
        // same array.
        var frames = (FrameData[])TestApp.Get(F, "m_userFrames");
        int rc = F.ProcessRPCScript("# SET_FRAMEBUF 2 62 \"RAMP\"", false);
        Assert.True(rc == 0, ERR.m_errorMsg);
        Assert.NotNull(frames[2]);
        // A buffer loaded from script takes its width from the current frame timing's active pixel
        // count.
        Assert.Equal(F.m_frameTiming.HActivePix, frames[2].X);
        // Slot 4 is refused with Error -108 while slot 2 was accepted.
        Assert.True(F.ProcessRPCScript("# SET_FRAMEBUF 4 62 \"RAMP\"", false) < 0);
        Assert.Contains("Error -108", ERR.m_errorMsg);
        // a video frame named USERFRAME2 reads the buffer
        FrameData fd = null;
        // The pixel contents must equal what the script loaded into slot 2.
        Assert.True(F.BuildFrameData("USERFRAME2", 0x3E, F.m_frameTiming, false, ref fd) == 0, ERR.m_errorMsg);
        Assert.Equal(frames[2].pixels, fd.pixels);
        Assert.Equal(0, F.ProcessRPCScript("# CLEAR_FRAMEBUF 2", false));
        Assert.Null(frames[2]);
        Assert.True(F.BuildFrameData("USERFRAME2", 0x3E, F.m_frameTiming, false, ref fd) < 0);
        Assert.Contains("has not been loaded", ERR.m_errorMsg);

        // OK and Cancel on the server's screen, even while message boxes auto-answer
        Ui.NoMsgBox(() => {
            // The dialog is answered by button even with auto-response on, because this dialog
            // waits for a real press.
            Ui.Press("RPC User Message", "OK");
            Assert.Equal(0, F.ProcessRPCScript("# USER_MESSAGE_W_ABORT \"Ready?\"", false));
            Ui.Press("RPC User Message", "Cancel");
            // Cancel comes back as the -114 return code.
            Assert.Equal(-114, F.ProcessRPCScript("# USER_MESSAGE_W_ABORT \"Ready?\"", false));
            Assert.True(MsgBox.m_autoResponseEnable);
        });
    }

    [Fact]
    public void SyncDialogListsFreeSerialsAndOfflineAndChecksPort() {
        var f = F;
        // The simulated serial is registered with the USB layer before the dialog opens, so it
        // appears in the serial list.
        Ui.PlugIn(4711);
        try {
            string[] items = null;
            bool stayedOpen = false;
            using (Ui.When<SyncWithSlaveDlg>(d => {
                items = Ui.Ctl<ComboBox>(d, "comboBox1").Items.Cast<object>().Select(o => o.ToString()).ToArray();
                // A non-numeric port makes OK fail; auto-response is on only around that click so
                // the error box closes itself.
                Ui.Set(d, "RPCPortTB", "x12");
                MsgBox.m_autoResponseEnable = true;
                Ui.Click(d, "OKButton");
                MsgBox.m_autoResponseEnable = false;
                // Still visible after OK means the bad port was refused.
                stayedOpen = d.Visible;
                Ui.Click(d, "cancelButton");
            }))
                Assert.Equal(0, F.SyncWithSlave(true));
            Assert.Contains("4711", items);                 // instruments plugged in by earlier tests may be listed too
            Assert.Equal("Offline", items[items.Length - 1]);
            Assert.True(stayedOpen);
            Assert.False(F.IsSlaveConnected());
        } finally {
            // Unplug runs in finally so a failed assertion doesn't leave the instrument listed for
            // later tests.
            Ui.Unplug(4711);
        }
    }
}
