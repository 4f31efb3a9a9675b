/*
 * Checks sending and Run to File without an instrument, driving the running program through the Ui
 * and TestApp helpers. Most tests wrap their steps in Ui.NoMsgBox, which answers message boxes by
 * their default button and deletes the named commands afterwards. Run to File output is checked by
 * reading the PG file back and comparing it with the blocks and sequence that G.m_inst holds after
 * the write.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BelriTia;
using DPhyGen;
using Xunit;

public class SendTests {
    [Fact]
    public void SendAndRestartAreRefusedOffline() {
        Ui.NoMsgBox(() => {
            Ui.Define("st send", "Null Packet");
            Ui.F.SendButton_Click(null, null);
            // Offline, Send fails with -124 and clears m_sendingCmd, so a later send is not
            // blocked.
            Assert.Equal(-124, ERR.m_errorCode);
            Assert.Equal("No instrument connected.", Ui.Status);
            Assert.False(Ui.Fld<bool>("m_sendingCmd"));

            Ui.Do("RestartButton_Click");
            Assert.Equal(-170, ERR.m_errorCode);
            Assert.Contains("can't restart because no instrument connected", Ui.Status);
        }, "st send");
    }

    [Fact]
    public void RunToFileWritesPGFileOfflineThatReadsBackAndDefinesPGFileCmd() {
        string fn = TestApp.File("st_null.pg");
        Ui.NoMsgBox(() => {
            Ui.Define("st null", "Null Packet");
            Ui.F.RunToFile(fn);
            // The flag must be back to false after the write, or later sends would keep going to
            // the file.
            Assert.False(G.m_runToFile);
            Assert.Equal("Command (st null) sent to file " + fn + ".", Ui.Status);
            var written = G.m_inst.m_blocks;
            var seq = G.m_inst.m_seq;

            DPhyGenInst.PGFile pg;
            Assert.Equal(0, G.m_inst.ReadPGFile(fn, out pg));
            Assert.Equal(G.DSI_STD, pg.m_standard);
            Assert.Equal(Ui.F.m_hsBitRate, pg.m_hsBitRate);
            Assert.NotEmpty(pg.m_blocks);
            Assert.Equal(written.Count, pg.m_blocks.Count);
            for (int i = 0; i < written.Count; i++) {
                Assert.Equal(written[i].m_addr, pg.m_blocks[i].m_addr);
                Assert.Equal(written[i].m_data, pg.m_blocks[i].m_data);
            }
            // Sequence entries are compared by block name joined with their flags, one string per
            // entry.
            Assert.Equal(seq.ConvertAll(s => s.m_blockName + s.m_flags), pg.m_seq.ConvertAll(s => s.m_blockName + s.m_flags));

            // The file is defined as a PG File command, whose playback needs the instrument.
            Cmd play = Ui.Cmds.Find(c => c.name == "PGFile st_null");
            Assert.True(play.IsPGFileCmd());
            Assert.Equal(fn, play.fileName);
            // Playing the file back is an ordinary send, so offline it fails with the same -124 as
            // any command.
            Ui.F.SendCommand(play);
            Assert.Equal(-124, ERR.m_errorCode);

            Ui.Select("st null");
            // A second write for the same file defines a new command named with the suffix " 1"
            // rather than reusing "PGFile st_null".
            Ui.F.RunToFile(fn);
            Assert.NotNull(Ui.Cmds.Find(c => c.name == "PGFile st_null 1"));
        }, "st null", "PGFile st_null", "PGFile st_null 1");
    }

    [Fact]
    public void BTAOnLaneZeroAfterBTAOnAllLanesStaysOnLaneZero() {
        string fn = TestApp.File("st_bta.pg");
        ComboBox lanes = Ui.Fld<ComboBox>("LaneCntCB");
        int oldLanes = lanes.SelectedIndex;
        bool allLanes = Ui.F.m_sendBTAOnAllActiveLanes;
        Func<bool, object> bta = all => {
            // UpdateMenus first brings the menu item into line with the flag, so the click below
            // toggles it from a known state.
            TestApp.Main.UpdateMenus();
            if (Ui.F.m_sendBTAOnAllActiveLanes != all) Ui.Menu("sendBTAOnAllActiveLanesToolStripMenuItem");
            Assert.Equal(all, Ui.F.m_sendBTAOnAllActiveLanes);
            Ui.F.RunToFile(fn);
            return G.m_inst.m_blocks.ConvertAll(b => b.m_data);
        };
        Ui.NoMsgBox(() => {
            // Index 3 selects 4 lanes, so the all-lanes output can differ from the lane-zero one.
            lanes.SelectedIndex = 3;                    // 4 lanes
            Ui.Define("st bta", "Send BTA");
            object laneZero = bta(false);
            Assert.NotEqual(laneZero, bta(true));
            // Switching back must give exactly the first output, so the all-lanes setting leaves
            // nothing behind.
            Assert.Equal(laneZero, bta(false));
        }, "st bta");
        // Restored outside NoMsgBox, which does not reset these settings.
        Ui.F.m_sendBTAOnAllActiveLanes = allLanes;
        lanes.SelectedIndex = oldLanes;
    }

    [Fact]
    public void GenFileHeaderAndSingleSymbolLPRecordReadAsWritten() {
        string fn = TestApp.File("st.gen");
        // The call returns 40 for this header, and ReadGenFile must return the same sample rate
        // and HS bit rate.
        Assert.Equal(40, DPhyData.WriteBinGenFileHdr(fn, G.DSI_STD, 2e9, 1.5e9, 4, 2, 3));
        var hdr = new RecParseArgs();
        Assert.Equal(0, G.m_dsiToPG.m_phyData.ReadGenFile(fn, hdr));
        Assert.Equal(2e9, hdr.hdrSampleRate);
        Assert.Equal(1.5e9, hdr.hdrHSBitRate);

        // a hold count above 16 bits in a single-symbol record
        var bp = new BitPack();
        bp.Init(64, true);
        int recInx = 0;
        var data = new DPhyData(4, 1, 1e9, 1e7);
        // 0x1234567 is 19088743, more than 16 bits can hold.
        Assert.Equal(0, data.AddSingleSymRec(bp, ref recInx, DPhyData.LP11_L0, 0x1234567, false));
        var rec = new RecParseArgs { recData = bp.Close(false, true, false), recCnt = 1, decStr = new StringBuilder() };
        Assert.Equal(0, DPhyData.WriteRecords(rec));
        Assert.Contains("Flags: SingleSym" + Environment.NewLine, rec.decStr.ToString());
        // The decoded count is the hold count divided by m_hsReplCnt, with integer division.
        Assert.Contains("Symbol Repls: " + 0x1234567 / data.m_hsReplCnt + Environment.NewLine, rec.decStr.ToString());
    }

    [Fact]
    public void RunToFileIntoMissingFolderReportsErrorAndDefinesNothing() {
        string fn = TestApp.File(Path.Combine("no_such_dir", "x.pg"));
        Ui.NoMsgBox(() => {
            Ui.Define("st bad", "Null Packet");
            int count = Ui.Cmds.Count;
            Ui.F.RunToFile(fn);
            Assert.False(File.Exists(fn));
            Assert.StartsWith("Error writing PG program", Ui.Status);
            // The count is unchanged, so a failed write defines no PG File command.
            Assert.Equal(count, Ui.Cmds.Count);
        }, "st bad");
    }
}
