using System;
using System.IO;
using DPhyGen;
using Xunit;

/// <summary>
/// The File Command language and hex-ASCII payload files, run through DPhyPkt.ReadHexFile (the path of
/// long-packet payload files and script frames) and the File Command packet sent to a PG file.
/// </summary>
public class FileCommandTests {
    static int n;

    // Writes text to a scratch file and reads it as a payload file, as ReadPayloadFile does.
    static int Read(string text, out byte[] data, out bool ascii) {
        var main = TestApp.Main;
        string fn = TestApp.File("payload" + (n++) + ".txt");
        File.WriteAllText(fn, text);
        bool fileCmd = false, internalFile = false;
        ascii = false;
        data = null;
        ERR.Reset();
        return G.m_dphyPkt.ReadHexFile(fn, G.m_pgForm.InitFileCmdSysState(), ref ascii, ref fileCmd, ref internalFile, ref data, 0);
    }

    static byte[] Bytes(string text) {
        byte[] data; bool ascii;
        int rc = Read(text, out data, out ascii);
        Assert.True(rc == 0, ERR.m_errorMsg);
        Assert.False(ascii);
        return data;
    }

    static string Error(string text) {
        byte[] data; bool ascii;
        Assert.True(Read(text, out data, out ascii) < 0);
        return ERR.m_errorMsg;
    }

    [Fact]
    public void ConstAssignmentAndIfGiveTheRightBytes() {
        Assert.Equal(new byte[] { 1, 2, 7, 0x0E, 0x13 }, Bytes(
            "# CONST N = 3\n# x = N * 2 + 1\n# IF ((x == 7) & (N < 4))\n1 2 x x<<1\n# ELSE\n0EE\n# ENDIF\n" +
            "# IF (x != 7)\n0EE\n# ELSE\n(x%4)|0x10\n# ENDIF\n"));
        // a condition that folds to 0 while the file is read: the ELSE branch is the one that runs
        Assert.Equal(new byte[] { 2, 3 }, Bytes("# CONST N = 3\n# IF (N > 5)\n1\n# ELSE\n2 N\n# ENDIF\n"));
    }

    [Fact]
    public void CrcEccAndLengthOfABuffer() {
        // MIPI CRC-16 (poly 8408h reflected, init FFFFh) of 01..05 and of 02..05; Hamming ECC of header 15h 03 00 (data lines are decimal)
        int crc = 0xDD13, crcFrom1 = 0xE5FE, ecc = 0x1F;
        // CRC(pl,1) runs from index 1 to the end of the buffer
        byte[] data = Bytes("# BUF hdr\n21 03 00\n# BUF pl\n01 02 03 04 05\n# cr = CRC(pl,1)\n" +
                            "Length(pl) ECC(hdr) CRC(pl)&0FFh CRC(pl)>>8 cr&0FFh cr>>8 CRC(pl,1,4)&0FFh");
        Assert.Equal(new byte[] { 5, (byte)ecc, (byte)crc, (byte)(crc >> 8), (byte)crcFrom1, (byte)(crcFrom1 >> 8), (byte)crcFrom1 }, data);
        Assert.Contains("CRC buffer indexes are out of range", Error("# BUF pl\n01 02\n# cr = CRC(pl,1,2)\ncr"));
    }

    [Fact]
    public void RadixHexChangesHowBareNumbersRead() {
        Assert.Equal(new byte[] { 10, 0x10, 0x10, 0xFF, 0x10, 10 }, Bytes("10 10h\n# RADIX HEX\n10 FF 0x10\n# RADIX DEC\n10"));
    }

    [Fact]
    public void SyntaxErrorsAreReportedWithTheirLine() {
        string msg = Error("# x = 1\n1 2 12G\n");
        Assert.Contains("at line 2", msg);
        Assert.Contains("Can't parse data value as integer: 12G", msg);
        Assert.Contains("can't evaluate expression for constant or variable: x", Error("# x = 1 +\n1"));
        Assert.Contains("unsupported component command for payload definition: HS_BYTES", Error("# HS_BYTES ACT\n1"));
        Assert.Contains("need ENDIF", Error("# IF 1\n1\n"));
        Assert.Contains("invalid variable name (is valid hexadecimal value): abc", Error("# abc = 1\n"));
    }

    [Fact]
    public void LoopsSubsAndIncludedFiles() {
        string inc = TestApp.File("included.txt");
        File.WriteAllText(inc, "# y = 5\ny\n");
        Assert.Equal(new byte[] { 10, 20, 30, 4, 4, 5, 6, 5, 6 }, Bytes(
            "# i = 0\n# LOOP_START 3\n# i = i + 1\ni*10\n# LOOP_END\n" +
            "# SUB s1\n# LOCAL q = 4\nq\n# ENDSUB\n# CALL s1\n# CALL s1\n" +
            "# FILE included.txt\ny+1\n# FILE " + inc + "\ny+1"));
        Assert.Contains("sub nope is not defined", Error("# CALL nope\n"));
        Assert.Contains("need LOOP_END", Error("# LOOP_START 2\n1\n"));
    }

    [Fact]
    public void FrameBuffersLoadConvertAndRescale() {
        // a 2x2 RGB888 test-pattern frame, the same frame scaled to 8x8, and two RGB888 pixels converted to RGB565
        Assert.Equal(new byte[] { 12, 1, 3, 192, 1, 2, 3, 4, 0x41, 0x08 }, Bytes(
            "# LOAD_FRAME \"SOLID_1_2_3\" fr 0x3E 2 2\n# n1 = Length(fr)\n# s0 = fr(0)\n# s2 = fr(2)\n" +
            "# RESCALE fr 2 2 8 8\n# n2 = Length(fr)\n# k = 3 * (8 * 3 + 3)\n# t0 = fr(k)\n# t1 = fr(k+1)\n# t2 = fr(k+2)\n" +
            "# BUF px\n0 0 0 8 8 8\n# CONVERT px 0x0E 2 1 0 0\n# n3 = Length(px)\n" +
            "n1 s0 s2 n2 t0 t1 t2 n3 px(2) px(3)"));
        Assert.Contains("buffer fr is not defined", Error("# RESCALE fr 2 2 4 4\n"));
    }

    [Fact]
    public void HexAsciiFileGivesBytesAndRejectsWideValues() {
        byte[] data; bool ascii;
        Assert.Equal(0, Read("#ASCII\n01 02 0A ff\n// comment\n10\n", out data, out ascii));
        Assert.True(ascii);
        Assert.Equal(new byte[] { 1, 2, 0x0A, 0xFF, 0x10 }, data);
        Assert.True(Read("#ASCII\n01 100\n", out data, out ascii) < 0);
        Assert.Contains("Hex value too large: 100", ERR.m_errorMsg);
    }

    [Fact]
    public void FileCommandSentToPGFileWritesTheProgram() {
        var form = TestApp.Form;
        string script = TestApp.File("segments.txt");
        var cmd = new Cmd { cmdDef = CmdDefs.FindNonPktCmdCmdDef(DSIToPG.FILE_COMMAND), fileName = script, name = "fc" };
        string pg = TestApp.File("fc.pg");
        File.WriteAllText(script, "# CLK_ON\n# HS_PACKET\n29 02 00\n# HS_BYTES ACT\n01 02 03 04\n# LP_STATES ACT\n1 0 3\n# CLK_OFF\n");
        G.m_runToFile = true;
        G.m_runToFileFn = pg;
        form.SendCommand(cmd);
        Assert.True(File.Exists(pg), TestApp.Main.GetStatus());
        Assert.Contains("sent to file", TestApp.Main.GetStatus());

        File.WriteAllText(script, "# CLK_ON\n# HS_BYTES 7\n01\n");
        G.m_runToFile = true;
        G.m_runToFileFn = pg + "2";
        form.SendCommand(cmd);
        Assert.False(G.m_runToFile);
        Assert.False(File.Exists(pg + "2"));
        Assert.Contains("invalid <lane_group>: 7", TestApp.Main.GetStatus());
    }
}
