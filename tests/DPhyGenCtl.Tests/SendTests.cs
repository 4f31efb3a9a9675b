using System;
using System.IO;
using BelriTia;
using DPhyGen;
using Xunit;

public class SendTests {
    [Fact]
    public void SendAndRestartAreRefusedOffline() {
        Ed.Run(() => {
            Ed.Define("st send", "Null Packet");
            Ed.F.SendButton_Click(null, null);
            Assert.Equal(-124, ERR.m_errorCode);
            Assert.Equal("No instrument connected.", Ed.Status);
            Assert.False(Ed.Fld<bool>("m_sendingCmd"));

            Ed.Click("RestartButton_Click");
            Assert.Equal(-170, ERR.m_errorCode);
        }, "st send");
    }

    [Fact]
    public void StopResetAndDutResponseRunOffline() {
        Ed.Click("PGAbortButton_Click");
        Assert.Equal("PG Stopped.", Ed.Status);
        Ed.Click("StatusResetButton_Click");
        Assert.Equal("Status reset.", Ed.Status);
        Ed.Click("GetDUTRespButton_Click");
        string title = null;
        using (Ed.OnDialog<DataDisplayDlg>(d => { title = d.Text; d.Close(); }))
            Ed.Click("MasterViewDUTResponseButton_Click");
        Assert.Equal("Local DUT Response", title);
    }

    [Fact]
    public void RunToFileWritesPGFileOfflineThatReadsBackAndDefinesPGFileCmd() {
        string fn = TestApp.File("st_null.pg");
        string hs0 = Ed.Fld<System.Windows.Forms.TextBox>("HSBitRateTextBox").Text;
        Ed.Run(() => {
            Ed.Fld<System.Windows.Forms.TextBox>("HSBitRateTextBox").Text = "400";
            Ed.Click("HSBitRateTextBox_Leave");
            Ed.Define("st null", "Null Packet");
            Ed.F.RunToFile(fn);
            Assert.False(G.m_runToFile);
            Assert.Equal("Command (st null) sent to file " + fn + ".", Ed.Status);
            var written = G.m_inst.m_blocks;
            var seq = G.m_inst.m_seq;

            DPhyGenInst.PGFile pg;
            Assert.Equal(0, G.m_inst.ReadPGFile(fn, out pg));
            Assert.Equal(G.DSI_STD, pg.m_standard);
            Assert.Equal(400e6, pg.m_hsBitRate);
            Assert.NotEmpty(pg.m_blocks);
            Assert.Equal(written.Count, pg.m_blocks.Count);
            for (int i = 0; i < written.Count; i++) {
                Assert.Equal(written[i].m_addr, pg.m_blocks[i].m_addr);
                Assert.Equal(written[i].m_data, pg.m_blocks[i].m_data);
            }
            Assert.Equal(seq.ConvertAll(s => s.m_blockName + s.m_flags), pg.m_seq.ConvertAll(s => s.m_blockName + s.m_flags));

            // The file is defined as a PG File command, whose playback needs the instrument.
            Cmd play = Ed.Cmds.Find(c => c.name == "PGFile st_null");
            Assert.True(play.IsPGFileCmd());
            Assert.Equal(fn, play.fileName);
            Ed.F.SendCommand(play);
            Assert.Equal(-124, ERR.m_errorCode);

            Ed.Select("st null");
            Ed.F.RunToFile(fn);
            Assert.NotNull(Ed.Cmds.Find(c => c.name == "PGFile st_null 1"));
        }, "st null", "PGFile st_null", "PGFile st_null 1");
        Ed.Fld<System.Windows.Forms.TextBox>("HSBitRateTextBox").Text = hs0;
        Ed.Click("HSBitRateTextBox_Leave");
    }

    [Fact]
    public void RunToFileIntoMissingFolderReportsErrorAndDefinesNothing() {
        string fn = TestApp.File(Path.Combine("no_such_dir", "x.pg"));
        Ed.Run(() => {
            Ed.Define("st bad", "Null Packet");
            int count = Ed.Cmds.Count;
            Ed.F.RunToFile(fn);
            Assert.False(File.Exists(fn));
            Assert.StartsWith("Error writing PG program", Ed.Status);
            Assert.Equal(count, Ed.Cmds.Count);
        }, "st bad");
    }
}
