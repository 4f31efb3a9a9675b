using System;
using System.IO;
using DPhyGen;
using Xunit;

/// <summary>
/// Video frames: test patterns, format conversion, rotation, and the licensed compression paths, through
/// the BuildFrameData methods that sending a video command and LOAD_FRAME use.
/// </summary>
public class VideoTests {
    static DPhyGenForm Form { get { return TestApp.Form; } }

    // A video command as the editor holds it: arguments by name, the rest "0".
    static Cmd VideoCmd(int code, string fileName, string frameCount) {
        var cmd = new Cmd { cmdDef = CmdDefs.FindCmdDef(code, Form.m_standard), fileName = fileName, name = "video" };
        for (int i = 0; i < cmd.cmdDef.argCnt; i++)
            cmd.argVals[i] = cmd.cmdDef.argNames[i] == "Frame Count" ? frameCount : "0";
        return cmd;
    }

    // Builds the frames of a video command the way SendCommand does, with an active area of X x Y.
    static int BuildFrames(Cmd cmd, int X, int Y, out FrameData[] frames) {
        var form = Form;
        int oldX = form.m_frameTiming.HActivePix, oldY = form.m_frameTiming.VActiveLines;
        form.m_frameTiming.HActivePix = X;
        form.m_frameTiming.VActiveLines = Y;
        try {
            int videoFmt = -1;
            G.m_dphyPkt.GetVideoFormat(cmd, form.m_standard, form.m_rawIsBayer, ref videoFmt);
            var argList = (ArgList)TestApp.Call(form, "BuildBaseCmdArgList", cmd);
            frames = null;
            ERR.Reset();
            return form.BuildFrameData(cmd, argList, videoFmt, ref frames);
        }
        finally {
            form.m_frameTiming.HActivePix = oldX;
            form.m_frameTiming.VActiveLines = oldY;
        }
    }

    static FrameData Pattern(string name, int dataType, int X, int Y) {
        FrameData fd = null;
        ERR.Reset();
        Assert.True(Form.BuildFrameData(name, dataType, X, Y, true, ref fd) == 0, ERR.m_errorMsg);
        return fd;
    }

    static byte[] Pixel(FrameData fd, int x, int y) {
        int i = y * fd.bytesPerLine + 3 * x;
        return new[] { fd.pixels[i], fd.pixels[i + 1], fd.pixels[i + 2] };
    }

    [Fact]
    public void VideoCommandBuildsTestPatternFrames() {
        FrameData[] frames;
        Assert.True(BuildFrames(VideoCmd(0x3E, "RAMP", "2"), 8, 4, out frames) == 0, ERR.m_errorMsg);
        Assert.Equal(2, frames.Length);
        Assert.Equal(8, frames[1].X);
        Assert.Equal(4, frames[1].Y);
        Assert.Equal(new byte[] { 3, 3, 3 }, Pixel(frames[1], 3, 2));

        Assert.True(BuildFrames(VideoCmd(0x3E, TestApp.File("missing.xyz"), "1"), 8, 4, out frames) < 0);
        Assert.Contains("can't find file", ERR.m_errorMsg);
        Assert.True(BuildFrames(VideoCmd(0x3E, "RAMP", "0"), 8, 4, out frames) < 0);
        Assert.Contains("FrameCnt must be greater than zero", ERR.m_errorMsg);
    }

    [Fact]
    public void NegativeFrameCountRotatesThePattern() {
        FrameData[] frames;
        Assert.True(BuildFrames(VideoCmd(0x3E, "RAMP", "-4"), 8, 8, out frames) == 0, ERR.m_errorMsg);
        Assert.Equal(4, frames.Length);
        // the ramp runs along each line; a quarter turn makes each line one value
        Assert.NotEqual(Pixel(frames[0], 2, 3), Pixel(frames[0], 5, 3));
        Assert.Equal(Pixel(frames[1], 2, 3), Pixel(frames[1], 5, 3));
        Assert.NotEqual(Pixel(frames[1], 2, 2), Pixel(frames[1], 2, 5));
    }

    [Fact]
    public void TestPatternNames() {
        Assert.Equal(new byte[] { 255, 0, 0 }, Pixel(Pattern("SOLID_255_0_0", 0x3E, 8, 4), 7, 3));
        FrameData grid = Pattern("GRID_1_3", 0x3E, 8, 8);
        Assert.Equal(new byte[] { 255, 255, 255 }, Pixel(grid, 5, 0));
        Assert.Equal(new byte[] { 0, 0, 0 }, Pixel(grid, 5, 1));
        Assert.True(FrameConvert.IsTestPatName("CCS_BARS_FADE"), ERR.m_errorMsg);   // not CCS_BARS with an argument
        FrameData bars = Pattern("CTS_COLORBARS", 0x3E, 8, 4);
        Assert.NotEqual(Pixel(bars, 0, 0), Pixel(bars, 1, 0));
        Assert.Equal(Pixel(bars, 1, 0), Pixel(bars, 1, 3));

        FrameData fd = null;
        Assert.True(Form.BuildFrameData("SOLIDX", 0x3E, 8, 4, true, ref fd) < 0);
        Assert.Contains("SOLIDX", ERR.m_errorMsg);
    }

    [Fact]
    public void FrameFormatConversions() {
        // RGB565: R in bits 0-4, G in 5-10, B in 11-15, low byte first
        FrameData fd = Pattern("SOLID_255_128_8", 0x0E, 4, 2);
        Assert.Equal(8, fd.bytesPerLine);
        Assert.Equal(new byte[] { 0x1F, 0x0C }, new[] { fd.pixels[0], fd.pixels[1] });
        // loosely packed RGB666: 18 bits per pixel, R in bits 0-5, G in 6-11, B in 12-17
        fd = Pattern("SOLID_255_128_8", 0x1E, 4, 2);
        Assert.Equal(9, fd.bytesPerLine);
        Assert.Equal(new byte[] { 0x3F, 0x28, 0xFC }, new[] { fd.pixels[0], fd.pixels[1], fd.pixels[2] });
        // RGB101010: 30 bits per pixel
        Assert.Equal(15, Pattern("SOLID_255_128_8", 0x0D, 4, 2).bytesPerLine);
        // YCbCr 4:2:2 as Cb Y Cr Y, video range
        fd = Pattern("SOLID_255_128_1", 0x2C, 4, 2);
        Assert.Equal(8, fd.bytesPerLine);
        Assert.InRange(fd.pixels[0], 0x33, 0x37);
        Assert.InRange(fd.pixels[1], 0x8F, 0x93);
        Assert.InRange(fd.pixels[2], 0xBE, 0xC2);
        Assert.Equal(fd.pixels[1], fd.pixels[3]);

        var form = Form;
        bool bayer = form.m_rawIsBayer;
        form.m_standard = G.CSI_STD;
        try {
            // CSI RAW10: 4 pixels in 5 bytes; Bayer RAW8: one byte per pixel
            form.m_rawIsBayer = false;
            Assert.Equal(5, Pattern("SOLID_255_255_255", 0x2B, 4, 2).bytesPerLine);
            form.m_rawIsBayer = true;
            fd = Pattern("SOLID_200_100_50", 0x2A, 4, 2);
            Assert.Equal(4, fd.bytesPerLine);
            Assert.Equal(FrameConvert.RAW8_BAYER, fd.videoFormat);
        }
        finally {
            form.m_standard = G.DSI_STD;
            form.m_rawIsBayer = bayer;
        }
    }

    [Fact]
    public void CompressionStopsAtTheLicenceCheck() {
        var form = Form;
        FrameData[] frames;
        // DSC: the configuration file is read first, then the licence is checked
        string cfg = TestApp.File("dsc.cfg");
        File.WriteAllText(cfg, "BITS_PER_PIXEL 8\n");
        string oldCfg = form.m_DSCConfig.configFn;
        form.m_DSCConfig.configFn = cfg;
        try {
            Assert.True(BuildFrames(VideoCmd(0x0B, "RAMP", "1"), 8, 8, out frames) < 0);
            Assert.Contains("not licensed for DSC compression", ERR.m_errorMsg);
        }
        finally {
            form.m_DSCConfig.configFn = oldCfg;
        }

        // Ctrl+F1 (Show PPS) reports the same refusal in the status bar
        ERR.Reset();
        form.ShowPPS("RAMP");
        Assert.Contains("not licensed for DSC compression", TestApp.Main.GetStatus());

        form.m_standard = G.CSI_STD;
        try {
            Assert.True(BuildFrames(VideoCmd(0xF4, "RAMP", "1"), 8, 2, out frames) < 0);
            Assert.Contains("not licensed for CSI compression", ERR.m_errorMsg);
        }
        finally {
            form.m_standard = G.DSI_STD;
        }
    }
}
