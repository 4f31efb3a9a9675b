/*
 * Turns image, binary and script sources into arrays of FrameData ready for transmission, and
 * manages a macro of RPC commands. BuildFrameData reads each frame through FrameFileInfo, resizes
 * and rotates images, converts RGB888 to the target format, then optionally applies DSC
 * compression or the per-line CSI compression in CSICompressFrame; 3D requests are routed to
 * BuildStereoFrameData, which splits, rotates and recombines left and right eye images. CallThread
 * runs a worker such as ThreadCompressFrame on its own thread while pumping UI events and
 * forwarding the abort flag. The RPC macro methods share m_RPCMacro and m_definingRPCMacro, so
 * RPCMacroStart must run before any add, define, measure or send, and errors travel through the
 * shared ERR code and message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using System.Runtime.Remoting;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Soap;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

using DPhyGenCtlRPC;

using BelriTia;
namespace DPhyGen
{
    internal partial class DPhyGenForm : Form // no need for public
    {
        /// <summary>
        /// Recompresses a frame whose pixels are already packed at 10 or 12 bits: each active line
        /// is unpacked to int symbols, compressed with the predictor choice from GetUsePred1Flag,
        /// and packed at dstBits into a new buffer that replaces frameData.pixels, bitsPerPixel and
        /// bytesPerLine. Returns 0, or -1 with ERR set.
        /// </summary>
        private int CSICompressFrame( FrameTiming frameTiming, FrameData frameData )
        {
            int err;
            int hActive = frameTiming.HActivePix;
            Byte[] pixels = frameData.pixels;
            int srcBits= frameData.bitsPerPixel;
            int srcBytesPerLine = frameData.bytesPerLine;
            int dstBits = frameData.CSICompressBitsPerPixel;
            // Line length is counted in bits. For example, 1920 pixels at 7 bits gives 13440 bits,
            // which is 1680 bytes; 1921 pixels at 7 bits gives 13447 bits and is rejected below.
            int compressedLineLength = hActive * dstBits;
            int compressedBytesPerLine = compressedLineLength / 8;

            // Must be an integral number of bytes
            if (( compressedLineLength & 0x07) != 0) {
                ERR.m_errorCode = -1;
                ERR.m_errorMsg = "Error: invalid compressed line length.  Must be integral number of bytes.";
                return( ERR.m_errorCode );
            }

            // Only active lines are kept. Source lines are read at k * srcBytesPerLine, so the
            // source stride may differ from the packed output stride.
            Byte[] pixelsout = new Byte[frameTiming.VActiveLines * compressedBytesPerLine];

            // Computed once, so every line of the frame uses the same predictor choice.
            bool usePred1Flag = GetUsePred1Flag( srcBits, dstBits );

            int[] activeLineSrc = null;
            int[] activeLineDst = null;
            // Scratch buffers of one line each, reused for every line and filled by reference.
            activeLineSrc = new int[hActive];
            activeLineDst = new int[hActive];
            for (int k = 0; k < frameTiming.VActiveLines; k++) {

                // Only six source/destination bit-depth pairs are accepted. Any other pair fails
                // on the first line, before frameData is modified. With zero active lines the pair
                // is never checked, and an empty buffer is installed.
                if (srcBits == 10 && dstBits == 8) {
                    err = UnpackSyms10(pixels, (k * srcBytesPerLine), hActive, ref activeLineSrc);
                    err = CompressLine10_8_10(usePred1Flag, activeLineSrc, ref activeLineDst);
                }
                else if (srcBits == 10 && dstBits == 7) {
                    err = UnpackSyms10(pixels, (k * srcBytesPerLine), hActive, ref activeLineSrc);
                    err = CompressLine10_7_10(usePred1Flag, activeLineSrc, ref activeLineDst);
                }
                else if (srcBits == 10 && dstBits == 6) {
                    err = UnpackSyms10(pixels, (k * srcBytesPerLine), hActive, ref activeLineSrc);
                    err = CompressLine10_6_10(usePred1Flag, activeLineSrc, ref activeLineDst);
                }
                else if (srcBits == 12 && dstBits == 8) {
                    err = UnpackSyms12(pixels, (k * srcBytesPerLine), hActive, ref activeLineSrc);
                    err = CompressLine12_8_12(usePred1Flag, activeLineSrc, ref activeLineDst);
                }
                else if (srcBits == 12 && dstBits == 7) {
                    err = UnpackSyms12(pixels, (k * srcBytesPerLine), hActive, ref activeLineSrc);
                    err = CompressLine12_7_12(usePred1Flag, activeLineSrc, ref activeLineDst);
                }
                else if (srcBits == 12 && dstBits == 6) {
                    err = UnpackSyms12(pixels, (k * srcBytesPerLine), hActive, ref activeLineSrc);
                    err = CompressLine12_6_12(usePred1Flag, activeLineSrc, ref activeLineDst);
                }
                else {
                    ERR.m_errorCode = -1;
                    ERR.m_errorMsg = "Error: unsupported compression parameters (srcBits = " + srcBits.ToString() + ", dstBits = " + dstBits.ToString() + ")";
                    return( ERR.m_errorCode );
                }

                // The end-of-loop check sees the last value assigned to err: the pack result for 7
                // and 6 bits, and the compress result for 8 bits.
                int dstIndex = k * compressedBytesPerLine;
                // At 8 bits each symbol fills exactly one byte, so compressedBytesPerLine equals
                // hActive and symbols are copied straight in.
                if (dstBits == 8) {
                    for (int i = 0; i < compressedBytesPerLine; i++) {
                        pixelsout[dstIndex + i] = (byte)(activeLineDst[i]);
                    }
                }
                else if (dstBits == 7) { 
                    // At 7 and 6 bits the symbols are bit-packed into pixelsout starting at this
                    // line's byte offset.
                    err = PackLineToRaw7(activeLineDst, hActive, pixelsout, dstIndex);
                }
                else if (dstBits == 6) {
                    err = PackLineToRaw6(activeLineDst, hActive, pixelsout, dstIndex);
                }
                else {
                    ERR.m_errorCode = -1;
                    ERR.m_errorMsg = "Error: unsupported compression parameters (srcBits = " + srcBits.ToString() + ", dstBits = " + dstBits.ToString() + ")";
                    return (ERR.m_errorCode);
                }
                if (err < 0) {
                    ERR.m_errorCode = -1;
                    ERR.m_errorMsg = "Error: compressed line length must be an integral number of bytes";
                    return (ERR.m_errorCode);
                }
            }

            // The frame descriptor changes only after every line has succeeded, so any error
            // return leaves the original pixels and format fields untouched.
            frameData.pixels = pixelsout;
            frameData.bitsPerPixel = dstBits;
            frameData.bytesPerLine = compressedBytesPerLine;
            return (0);
        }
        
        // Setup image to be displayed
        public int RotateFrame90( FrameData frame )
        {
            // Rotates an RGB888 image 90 degrees clockwise in place on the descriptor. Output row
            // x is source column x read from the bottom row up. For example, with X=2 and Y=3, the
            // result is 3 wide and 2 tall, and its first row holds source pixels (row 2, col 0),
            // (row 1, col 0), (row 0, col 0).
            if (frame.pixels.Length < (frame.X * frame.Y * 3)) {
                return ERR.RErr(-1, "RotateFrame90: pixel buffer too small.");
            }
            int X = frame.X;
            int Y = frame.Y;
            Byte[] oldPixels = frame.pixels;
            int iin = 0;
            // Step of one source row upward, in bytes (3 bytes per pixel).
            int dIn = -3 * X;
            // Byte offset of the start of the bottom source row, where every output row begins
            // reading.
            int iinRowOffset = 3 * (Y - 1) * X;

            frame.X = Y;
            frame.Y = X;
            // The new buffer has the old length, so any bytes beyond X*Y*3 stay zero.
            frame.pixels = new Byte[oldPixels.Length];

            int iout = 0;
            for (int x = 0; x < X; x++) {
                iin = iinRowOffset + (3 * x);
                for (int y = Y - 1; y >= 0; y--) {
                    frame.pixels[iout++] = oldPixels[iin];
                    frame.pixels[iout++] = oldPixels[iin + 1];
                    frame.pixels[iout++] = oldPixels[iin + 2];
                    iin += dIn;
                }
            }
            return (0);
        }
        public int GeneratePPSFromFile( string fn, ref Byte[] ppsBuf )
        {
            // Builds or loads the DSC picture parameter set for the current active size and
            // m_DSCConfig, and writes it into ppsBuf.
            return (BelriTia.DSCCodec.GetOrGeneratePPS( fn, m_frameTiming.HActivePix, m_frameTiming.VActiveLines, this.m_DSCConfig, 0, ref ppsBuf ));
        }
        public int StereoSplitFrame( FrameData fullFrame, FrameData LFrame, FrameData RFrame )
        {
            // Splits a pixel-interleaved RGB888 frame into left and right images of half width:
            // even-indexed pixels go to LFrame and odd-indexed ones to RFrame.
            if (fullFrame.pixels.Length < (fullFrame.X * fullFrame.Y * 3)) {
                return ERR.RErr(-1, "StereoSplitFrame: pixel buffer too small.");
            }
            // The parity test uses p, the pixel index across the whole frame. This matches column
            // parity only when X is even, because then every row starts on an even p. For example,
            // with X=4, each row goes L,R,L,R.
            if ((fullFrame.X &1) == 1) {
                return ERR.RErr(-1, "StereoSplitFrame: expected frame with even number of pixels in a line.");
            }

            // Reinit physical sizes so we keep going
            LFrame.X = fullFrame.X / 2;
            LFrame.Y = fullFrame.Y;
            LFrame.pixels = new Byte[LFrame.X * LFrame.Y * 3];
            RFrame.X = fullFrame.X / 2;
            RFrame.Y = fullFrame.Y;
            RFrame.pixels = new Byte[RFrame.X * RFrame.Y * 3];

            int fi = 0;
            int li = 0;
            int ri = 0;
            for (int p = 0; p < (fullFrame.X * fullFrame.Y); p++) {
                if ((p & 0x01) == 0) {
                    LFrame.pixels[li++] = fullFrame.pixels[fi++];
                    LFrame.pixels[li++] = fullFrame.pixels[fi++];
                    LFrame.pixels[li++] = fullFrame.pixels[fi++];
                }
                else {
                    RFrame.pixels[ri++] = fullFrame.pixels[fi++];
                    RFrame.pixels[ri++] = fullFrame.pixels[fi++];
                    RFrame.pixels[ri++] = fullFrame.pixels[fi++];
                }
            }
            return (0);
        }
        public int BuildCompositeStereoBuf( FrameTiming frameTiming, FrameData LFrame, FrameData RFrame, FrameData compositeFrame )
        {
            // Eye order comes from the timing, so the same builder handles both left-first and
            // right-first output.
            FrameData firstFrame = LFrame;
            FrameData secondFrame = RFrame;
            if (frameTiming.IsRightEyeFirst()) {
                firstFrame = RFrame;
                secondFrame = LFrame;
            }

            // Check that both frames are the same width & height (assert pixels array length is correct)
            int frameSz = 3 * LFrame.X * LFrame.Y;
            // Only LFrame's dimensions are used for the size, so RFrame must hold exactly the same
            // number of bytes.
            if ((LFrame.pixels.Length != frameSz) || (RFrame.pixels.Length != frameSz)) {
                return ERR.RErr(-1, "BuildCompositeStereoBuf: unexpected frame buffer length");
            }
            // Blank lines between the eyes exist only when VSync3D is off. Their size is
            // interFrameVAct lines of compositeFrame.X RGB888 pixels. The buffer includes this
            // space in every mode, but only frame mode writes into it; in the other modes the tail
            // stays zero.
            int linkBlankSz = frameTiming.VSync3D ? 0 : (3 * compositeFrame.X * frameTiming.interFrameVAct);

            Byte[] p = new Byte[2 * frameSz + linkBlankSz];
            int fi = 0;
            int li = 0;
            int ri = 0;

            // Build a long vertical frame.   First Frame then Second Frame
            if (frameTiming.IsLRFrameMode()) {
                // Frame mode: first eye, then the blank lines, then second eye, all end to end in
                // one tall buffer.
                int op = 0;
                Array.Copy(firstFrame.pixels, 0, p, op, frameSz); op += frameSz;
                if (!frameTiming.VSync3D) {
                    // Inter-frame blanking in 2-wire mode
                    for (int i = 0; i < frameTiming.interFrameVAct; i++) {
                        // The new array is already zero; this loop mainly advances op past the
                        // blank region so the second eye lands after it.
                        for (int k = 0; k < (3 * compositeFrame.X); k++) {
                            p[op++] = 0;
                        }
                    }
                }
                Array.Copy(secondFrame.pixels, 0, p, op, frameSz);
            }
            // Build a long vertical frame, interleave lines of the first frame, then the second frame
            else if (frameTiming.IsLRLineMode()) {
                // Line mode: each source row i writes a full first-eye row followed immediately by
                // the matching second-eye row.
                for (int i = 0; i < firstFrame.Y; i++) {
                    for (int k = 0; k < (3 * firstFrame.X); k++) {
                        p[fi++] = firstFrame.pixels[li++];
                    }
                    for (int k = 0; k < (3 * secondFrame.X); k++) {
                        p[fi++] = secondFrame.pixels[ri++];
                    }
                }
                
            }
            // Build a wide frame, interleave pixels from the first and second frames
            else if (frameTiming.IsLRPixelMode()) {
                // Pixel mode: each output step writes one first-eye pixel and then one second-eye
                // pixel, 6 bytes in total.
                for (int i = 0; i < firstFrame.Y; i++) {
                    for (int k = 0; k < firstFrame.X; k++) {
                        p[fi++] = firstFrame.pixels[li++]; p[fi++] = firstFrame.pixels[li++]; p[fi++] = firstFrame.pixels[li++];
                        p[fi++] = secondFrame.pixels[ri++]; p[fi++] = secondFrame.pixels[ri++]; p[fi++] = secondFrame.pixels[ri++];
                    }
                }
            }
            else {
                // Any other stereo mode fails without setting an ERR message.
                return( -1 );
            }
            compositeFrame.pixels = p;
            // The composite is still RGB888 at this point and is converted to compositeFrame's own
            // format. The conversion result becomes the return value.
            return( FrameConvert.RGB888_To_FrameFormat( compositeFrame ) );
        }
        public void GetStereoDims(FrameTiming frameTiming, ref int stereoImX, ref int stereoImY)
        {
            // Computes the size of one eye's image from the active timing. Frame mode with VSync3D
            // uses the full active size, because each eye is sent as its own frame. Without
            // VSync3D, the two eyes and the blank lines share the height; for example, (2205 - 45)
            // / 2 gives 1080 lines per eye.
            int imX = frameTiming.HActivePix;
            int imY = frameTiming.VActiveLines;

            // Composite images are the full image.
            // If Vsync doesn't cover the whole frame, we create a frame in memory with Vsync covering the whole frame

            if (frameTiming.IsLRFrameMode()) {

                if (frameTiming.VSync3D) {
                    stereoImX = imX;
                    stereoImY = imY;
                }
                else {
                    stereoImX = imX;
                    stereoImY = (imY - frameTiming.interFrameVAct) / 2;
                }

                // Cross orientation stores each eye on its side, so width and height swap;
                // RotateFrame90 later turns each eye back.
                if (frameTiming.IsCrossOrientation()) {
                    int t = stereoImX;
                    stereoImX = stereoImY;
                    stereoImY = t;
                }
            }
            else {
                if (frameTiming.IsCrossOrientation()) {
                    // Weird arrangement of pixels... Composite frame is a wide frame on its side.
                    //
                    //   L R 
                    //   L R
                    // < L R
                    //   L R
                    //   L R
                    //
                    // But compressed image is a tall frame
                    //
                    //   L R 
                    //   L R
                    //   L R
                    //   L R
                    //   L R
                    stereoImX = imY / 2;
                    // Line and pixel modes place two eyes side by side, so each eye gets half the
                    // active width, or half the active height when it lies on its side.
                    stereoImY = imX;
                }
                else {
                    // For example, 3840 active pixels in line or pixel mode give 1920 pixels per
                    // eye.
                    stereoImX = imX / 2;
                    stereoImY = imY;
                }
            }
        }
        public int BuildStereoFrameData(Cmd cmd, int srcFrameCnt, int videoFormat, int dataType, bool interlaced, int videoErr, 
                                FrameTiming timing, ref FrameData[] dstFrameData )
        {
            FrameData srcFrame = null;
            // Stereo building is refused for multi-link split images, for left/right pixel split
            // mode, for DSC and for script sources. These checks return through PSError before any
            // frame is read.
            if (m_hwConfig.subLinkCnt > 1 && timing.subLinkImageMode != 0) {
                return (PSError(-1, "Error: 3D frame support is not available in other than image clone mode."));
            }
            if (timing.SplitImageMode()) {
                return (PSError(-1, "Error: 3D frame support is not available in left/right image pixel mode."));
            }

            int imX = 0;
            int imY = 0;
            // imX and imY are per-eye sizes, already swapped for cross orientation.
            GetStereoDims(timing, ref imX, ref imY );

            BelriTia.FrameFileInfo ffi = new BelriTia.FrameFileInfo(null);
            if (ffi.Init(ref srcFrameCnt, cmd.fileName, true, imX, imY, videoFormat, timing.HActivePix, timing.VActiveLines, 0, false, cmd.payload, m_DSCConfig) < 0) {
                return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
            }
            if (ffi.m_dscCompression || ffi.m_isDSC) {
                return (PSError(-1, "Error: DSC compression is not supported in stereoscopic mode."));
            }
            if (ffi.m_isScript) {
                return (PSError(-1, "Error: script files are not supported in stereoscopic mode."));
            }
            // Stereo frames get no rotation, no RGB bit-order override and no CSI compression.
            ffi.InitOtherFields( 0, interlaced, dataType, m_bayerType, videoErr, 0, false, 0);

            // When each eye is its own VSync3D frame, two outputs are produced per source frame;
            // for example, 3 source frames fill 6 entries. Binary sources are passed through one
            // per source frame.
            bool separateFrames = !ffi.m_isBinary && timing.IsLRFrameMode() && timing.VSync3D;
            
            int frameNum = 0;
            int srcFrameNum = srcFrameCnt;
            if (separateFrames) {
                srcFrameNum *= 2;
            }
            dstFrameData = new FrameData[srcFrameNum];
            for (int frameIdx = 0; frameIdx < srcFrameCnt; frameIdx++) {
                // Lets the UI process events, so the Stop button can set the abort flag checked
                // next.
                Application.DoEvents();
                if (m_dsiToPG.m_abort) {
                    return (ERR.RErr(-114, "User aborted."));
                }

                G.mainFrm.Status("Building frame " + frameIdx.ToString());
                if (ffi.ReadFrame( frameIdx, 0, true, ref srcFrame) < 0) {
                    return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                }
                // Frames flagged noConvert cannot be split or resized, so they are rejected here.
                if (srcFrame.noConvert) {
                    return (ERR.RErr(-114, "The CTS_COLORBARS frame cannot be used for stereo images."));
                }

                if (ffi.m_isBinary) {
                    dstFrameData[frameNum++] = srcFrame;
                }
                else {
                    // All three start as copies of the frame just read. LFrame keeps that content
                    // when a separate right-eye file exists.
                    FrameData compFrame = new FrameData(srcFrame);
                    FrameData LFrame = new FrameData(srcFrame);
                    FrameData RFrame = new FrameData(srcFrame);
                    if (ffi.m_isStereoFn) {
                        // Source index 1 is the right-eye image of a stereo file pair. Both eyes
                        // are then scaled to the per-eye size recorded by FrameFileInfo.
                        if (ffi.ReadFrame( frameIdx, 1, true, ref RFrame) < 0) {
                            return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                        }

                        if ((LFrame.X != ffi.m_stereoImX) || (LFrame.Y != ffi.m_stereoImY)) { 
                            if (FrameConvert.ResizeFrame(LFrame, ffi.m_stereoImX, ffi.m_stereoImY, 0) < 0) {
                                return (this.PSError(-1, "BuildStereoFrameData: error resizing left input frame "));
                            }
                        }
                        if ((RFrame.X != ffi.m_stereoImX) || (RFrame.Y != ffi.m_stereoImY)) { 
                            if (FrameConvert.ResizeFrame(RFrame, ffi.m_stereoImX, ffi.m_stereoImY, 0) < 0) {
                                return (this.PSError(-1, "BuildStereoFrameData: error resizing right input frame "));
                            }
                        }
                    }
                    else {
                        // A single side-by-side source is scaled to two eye widths before being
                        // split into halves.
                        if ((compFrame.X != (2 * imX)) || (compFrame.Y != imY)) {
                            if (FrameConvert.ResizeFrame(compFrame, 2 * imX, imY, 0) < 0) {
                                return (this.PSError(-1, "BuildStereoFrameData: error resizing input frame "));
                            }
                        }
                        
                        // Split interleaved L/R image into separate L and R images
                        if (StereoSplitFrame( compFrame, LFrame, RFrame ) < 0) {
                            return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                        }
                    }
                    // After rotation, each eye's X and Y swap, returning to the timing's
                    // orientation.
                    if (timing.IsCrossOrientation() ) {
                        if (RotateFrame90(LFrame) < 0) {
                            return (this.PSError(-1, "BuildStereoFrameData: error rotating left input frame "));
                        }
                        if (RotateFrame90(RFrame) < 0) {
                            return (this.PSError(-1, "BuildStereoFrameData: error rotating right input frame "));
                        }
                    }
                    // Create a composite output frame to be displayed as "first" under WM control.
                    // If desired, split it into two output frames to be displayed as "first" and "second" by DVGen timing
                    if (separateFrames) {
                        // Convert to raw format before copying into one long buffer or transmitting separately
                        if (FrameConvert.RGB888_To_FrameFormat(LFrame, ffi.m_videoFormat) < 0) {
                            return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                        }
                        if (FrameConvert.RGB888_To_FrameFormat(RFrame, ffi.m_videoFormat) < 0) {
                            return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                        }

                        // Build separate versions of the LFrame and RFrame, each having VSync High for its whole frame
                        // Must content enough pixel data to fit between InterFrame Sync timing events
                        byte[] firstFramePixels = timing.IsRightEyeFirst() ? RFrame.pixels : LFrame.pixels;
                        byte[] secondFramePixels = timing.IsRightEyeFirst() ? LFrame.pixels : RFrame.pixels;
                        // InitOutputFrame supplies a fresh output descriptor, and the converted
                        // eye pixels are attached to it in the order the timing requires.
                        dstFrameData[frameNum] = ffi.InitOutputFrame();
                        dstFrameData[frameNum++].pixels = firstFramePixels;
                        dstFrameData[frameNum] = ffi.InitOutputFrame();
                        dstFrameData[frameNum++].pixels = secondFramePixels;
                    }
                    else {
                        // Composite path: one output per source frame, with format conversion done
                        // inside BuildCompositeStereoBuf.
                        dstFrameData[frameNum] = ffi.InitOutputFrame();
                        if (BuildCompositeStereoBuf( timing, LFrame, RFrame, dstFrameData[frameNum++]) < 0) {
                            return (PSError(-1, "BuildStereoFrameData: error building composite stereo buffer"));
                        }
                    }
                }
            }
            return (0);
        }
        public int ThreadCompressFrameStatusCallback( string baseStatusMsg, bool abort ) 
        {
            // Status callback polled by CallThread about every 10 ms. When abort is requested it
            // tells the codec to abort; otherwise it shows the codec's progress percentage after
            // the base message. Always returns 0.
            if (abort) {
                BelriTia.DSCCodec.Abort();
            }
            else {
                int progress = BelriTia.DSCCodec.GetCodecProgress();
                G.mainFrm.Status( baseStatusMsg + "   " + progress.ToString() + "% complete." );
            }
            return 0;
        }
        // obj Argument consists of:
        //   objArgArray[0] = status code [out]
        //   objArgArray[1] = status Msg [out]
        //   objArgArray[2] = src fileName or src frame
        //   objArgArray[3] = dscConfig
        //   objArgArray[4] = frameOut
        public void ThreadCompressFrame(object argObjArray)
        {
            // Worker-thread body that runs DSC compression on either an in-memory frame or a file
            // name taken from slot 2. Status and ERR.m_errorMsg are written back to slots 0 and 1
            // before the thread ends, and CallThread reads them from there.
            int status = 0;
            object[] objArgArray = (object[])argObjArray;
            BelriTia.DSCConfig dscConfig = (BelriTia.DSCConfig)objArgArray[3];
            FrameData frameOut = (FrameData)objArgArray[4];

            // The source type decides which CompressFrame overload runs. No progress callback is
            // passed, because CallThread's status function reports progress instead.
            if (objArgArray[2] is FrameData) {
                FrameData frameIn = (FrameData)objArgArray[2];
                status = BelriTia.DSCCodec.CompressFrame((BelriTia.Util.CallbackS)null, "", frameIn, dscConfig, false, ref frameOut);
            }
            else if (objArgArray[2] is string) {
                string fileNameIn = (string)objArgArray[2];
                status = BelriTia.DSCCodec.CompressFrame((BelriTia.Util.CallbackS)null, "", fileNameIn, dscConfig, false, ref frameOut);
            }
            else {
                status = -1;
                objArgArray[1] = "ThreadCompressFrame: internal error: unexpected argument type.";
            }
            // Slot 0 must hold an int when the thread ends, because CallThread casts it directly.
            objArgArray[0] = status;
            objArgArray[1] = ERR.m_errorMsg;
        }
        // Object arrays consist of parameters that must be passed through this top-level
        // function into the thread call back function
        public int CallThread(ParameterizedThreadStart threadFunc, BelriTia.Util.CallbackSBRetI statusFunc, string baseStatusMsg, params object[] args)
        {
            // Copy our args into an array with location 2 to put the result status code and message
            object[] objA = new object[2 + args.Length];
            // Only the first three arguments are copied into slots 2 to 4, so args must contain at
            // least three items.
            objA[2] = args[0];
            objA[3] = args[1];
            objA[4] = args[2];
            Thread thread = new Thread( threadFunc );

            // The loop below spins without sleeping until the thread is alive or has left the
            // Unstarted state, so that a thread which finishes instantly does not hang the wait.
            thread.Start(objA);
            // This is a busy-wait with no sleep until the thread reports alive or has already finished.
            do {
                // Wait for thread to get ready to run.
                // Can only shutdown thread while it is running.
                // It can be in a non-running state momentarily when the thread starts.
            } while (!thread.IsAlive && (thread.ThreadState & ThreadState.Unstarted) != 0);
            // Polls every 10 ms while the worker runs. It forwards the abort flag to the status
            // function and pumps UI events, so the Stop button stays responsive during long
            // compressions.
            do {
                if (m_dsiToPG.m_abort) {
                    G.mainFrm.Status( "Aborting... " );
                }
                if (statusFunc != null) {
                    statusFunc( baseStatusMsg, m_dsiToPG.m_abort );
                }
                Application.DoEvents();
                BelriTia.Util.Sleep(10);
            } while (thread.IsAlive);
            // The worker's status and message are republished through ERR.RErr, so the caller sees
            // them as its own result.
            return( ERR.RErr((int)objA[0], (string)objA[1]));
        }
        public int ValidateDim(bool validateDim, FrameData fd, int X, int Y )
        {
            // Does nothing when validation is off. Otherwise width is checked before height, and
            // only the first mismatch is reported.
            if (validateDim) {
                if (fd.X != X) {
                    return (PSError(-1, string.Format("Error {0} must have a line length of {1} pixels (dim: {2} x {3})", fd.srcFileName, X, fd.X, fd.Y)));
                }
                if (fd.Y != Y) {
                    return (PSError(-1, string.Format("Error {0} must have {1} lines (dim: {2} x {3})", fd.srcFileName, Y, fd.X, fd.Y)));
                }
            }
            return (0);
        }
        public void SetAbortProcessState(bool enable)
        {
            // Enabling clears any earlier abort, saves the previous enabled state and turns the
            // Stop button on. Disabling restores the saved state, so nested build calls leave the
            // outer call's state intact. Every enable must be matched by exactly one disable.
            if (enable) {
                m_dsiToPG.SetAbort( false );
                m_abortEnableStack.Push(m_abortEnabledProcessing);
                m_abortEnabledProcessing = true;
                StopPGButton.Enabled = true;
            }
            else {
                m_abortEnabledProcessing = m_abortEnableStack.Pop();
                StopPGButton.Enabled = m_abortEnabledProcessing;
            }
        }
        public int FileScriptHandler(FrameData fd)
        {
            // Installed as FrameFileInfo's script handler in BuildFrameData. It parses the source
            // through ReadHexFile, using the m_fileCmdSysState prepared by InitFileCmdSysState,
            // and fills fd.pixels.
            bool isHexFile = false;
            bool asciiParseErr = false;
            bool cmdFileErr = false;
            // Could be internal script, enable to indicate file transfer.   Don't convert name to upper case.
            int err = m_dphyPkt.ReadHexFile(fd.srcFileName, m_fileCmdSysState, ref asciiParseErr, ref cmdFileErr, 
                                                ref isHexFile, ref fd.pixels, 0 );
            if (err < 0) {
                // When the content came from a hex file, the generic name "internalFile" is
                // reported. The flags then pick which kind of parse error the message names.
                string name = isHexFile ? "internalFile" : fd.srcFileName;
                if (asciiParseErr) {
                    return (ERR.RErr(err, "FileScriptHandler: error parsing ASCII file for Cmd " + name + "\n" + ERR.m_errorMsg));
                }
                else if (cmdFileErr) {
                    return (ERR.RErr(err, "FileScriptHandler: error parsing FileCmd syntax for Cmd " + name + "\n" + ERR.m_errorMsg));
                }
                else {
                    return (ERR.RErr(err, "FileScriptHandler: error parsing script file " + name + "\n" + ERR.m_errorMsg));
                }
            }
            return( 0 );
        }
        public int BuildFrameData( string fileName, int dataType, int HAct, int VAct, bool allowImageRescaling, ref FrameData frameDataOut )
        {
            // Builds a minimal timing containing only the active size, then defers to the
            // timing-based overload.
            FrameTiming timing = new FrameTiming(); ;
            timing.HActivePix = HAct;
            timing.VActiveLines = VAct;
            return( BuildFrameData(  fileName, dataType, timing, allowImageRescaling, ref frameDataOut ) );
        }
        public int BuildFrameData( string fileName, int dataType, FrameTiming frameTiming, bool allowImageRescaling, ref FrameData frameDataOut )
        {
            // Only the low six bits select the command; for example, 0x6A becomes 0x2A.
            dataType = dataType & 0x3F;
            Cmd cmd = new Cmd();
            cmd.cmdDef = CmdDefs.FindCmdDef(dataType, m_standard);
            if (cmd.cmdDef == null) {
                return( ERR.RErr(-108,String.Format("Error: unknown dataType {0:X2}h",  dataType )) );
            }
            cmd.fileName = fileName;

            int videoFormat = 0;
            // GetVideoFormat reports an unmappable data type as a negative format.
            m_dphyPkt.GetVideoFormat( cmd, m_standard, m_rawIsBayer, ref videoFormat );
            if (videoFormat < 0) {
                return( ERR.RErr(-108,String.Format("Error: can't map dataType {0:X2}h to video format",  dataType )) );
            }
            FrameData[] frameData = null;
            // Builds exactly one frame, with no interlace, no CSI compression, no injected video
            // error, 3D disabled and no dimension validation, then returns the first element.
            int err = BuildFrameData( cmd, 1, videoFormat, dataType, false, false, 0, 0, false, allowImageRescaling, false, frameTiming, ref frameData );
            if (err < 0) {
                return (err);
            }
            frameDataOut = frameData[0];
            return (err);
        }
        public FileCmdSysState InitFileCmdSysState()
        {
            // Uses the form's current timing, with command data type and frame number both set to
            // 0.
            return InitFileCmdSysState(m_frameTiming, 0, 0);
        }

        public FileCmdSysState InitFileCmdSysState(FrameTiming timing, int cmdDataType, int cmdFrameNum)
        {
            // This redundant stuff to maintain different30 possible behaviors
            m_fileCmdSysState.laneCnt = m_hwConfig.laneCnt;
            m_fileCmdSysState.hsBitRate = m_hsBitRate;
            m_fileCmdSysState.lpFreq = m_lpClkFreq;
            m_fileCmdSysState.HActive = timing.HActivePix;
            m_fileCmdSysState.VActive = timing.VActiveLines;
            // If we're not MasterSlave, set our expected config to 'normal'  
            // If we are MasterSlave, set it to the form's value
            if (m_hwConfig.MasterSlave()) {
                // The timing's dual-interface mode is used only in master/slave hardware;
                // otherwise 0 is recorded.
                m_fileCmdSysState.dualInterfaceMode = timing.dualInterfaceMode;
            }
            else {
                m_fileCmdSysState.dualInterfaceMode = 0;
            }
            m_fileCmdSysState.isSlave = IsSlave();
            m_fileCmdSysState.bayerFmt = m_bayerType;
            m_fileCmdSysState.RGBBitOrder = m_wmRGBBitOrder;

            m_fileCmdSysState.cmdDataType = cmdDataType;
            m_fileCmdSysState.cmdFrameNum = cmdFrameNum;
            return (m_fileCmdSysState);
        }
        private int BuildFrameData(Cmd cmd, int frameCnt, int videoFormat, int dataType, bool interlaced,
                        bool CSICompressEnable, int CSICompressBitsPerPixel, int videoErr, bool disable3D, 
                        bool allowImageRescaling, bool validateDim, 
                        FrameTiming timing, ref FrameData[] frameData)
        {
            // The finally block restores the abort state on every exit path, including early
            // returns and the stereo branch.
            try {
                SetAbortProcessState(true);
                // Stereo building runs only when 3D is enabled in the timing, not disabled by the
                // caller, and m_isDSI is set.
                if (!disable3D && timing.enable3D && m_isDSI) {
                    return (BuildStereoFrameData(cmd, frameCnt, videoFormat, dataType, interlaced, videoErr, timing, ref frameData));
                }

                int err = 0;
                FrameData fd = null;
                // First Init uses ValidateSrcFrameCnt=false.   
                // Later use will determine frameCnt and verify valid frameCnt in file
                BelriTia.FrameFileInfo ffi = new BelriTia.FrameFileInfo(m_userFrames);
                double rotDegPerFrame = 0;
                int HAct = timing.HActivePix;
                int VAct = timing.VActiveLines;

                // Special case: frameCnt is a flag to select 360 degree rotation and requested frame count
                if (cmd.payload==null && frameCnt < 0) {
                    frameCnt = -frameCnt;
                    rotDegPerFrame = 360.0 / frameCnt;
                }

                // Init may change frameCnt to the number of frames the source actually provides,
                // so the array below is sized after this call.
                err = ffi.Init(ref frameCnt, cmd.fileName,  videoFormat, HAct, VAct, timing.dualInterfaceMode, IsSlave(), cmd.payload, m_DSCConfig);
                if (err < 0) {
                    return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                }

                // Ignore RGBBitOrder setting unless it's a raw RGB888 data type < 0x30
                int RGBBitOrder = cmd.IsWriteMemCmd(m_standard) ? m_wmRGBBitOrder : 0;

                ffi.InitOtherFields(rotDegPerFrame, interlaced, dataType, m_bayerType, videoErr, RGBBitOrder, CSICompressEnable, CSICompressBitsPerPixel);

                // The shared script state must be ready before any frame read, because
                // FileScriptHandler uses it.
                InitFileCmdSysState(timing, dataType, 0);
                ffi.m_scriptHandler = this.FileScriptHandler;

                frameData = new FrameData[frameCnt];
                for (int frameIdx = 0; frameIdx < frameCnt; frameIdx++) {
                    Application.DoEvents();     // Let other stuff run in support of asynchronous File Commands
                    if (m_dsiToPG.m_abort) {
                        return (ERR.RErr(-114, "User aborted."));
                    }

                    string statusMsg = "";
                    if (ffi.m_dscCompression ) {
                        statusMsg = "Building DSC frame " + frameIdx.ToString() + "...";
                    }
                    else {
                        statusMsg = "Building frame " + frameIdx.ToString() + "...";
                    }
                    G.mainFrm.Status(statusMsg);

                    
                    // A DPX source with DSC compression is compressed by the codec directly from
                    // its file name, skipping ReadFrame and RGB conversion. Dimensions are
                    // validated on the descriptor from InitOutputFrame.
                    if(ffi.m_isDPX && ffi.m_dscCompression ) {
                        fd = ffi.InitOutputFrame();
                        err = ValidateDim(validateDim, fd, HAct, VAct);
                        if (err < 0) {
                            return (err);
                        }
                        string fn = ffi.BuildFrameFn(frameIdx, 0);
                        err = BelriTia.DSCCodec.CompressFrame(G.mainFrm.Status, statusMsg, fn, ffi.m_dscConfig, false, ref fd);
                        if (err < 0) {
                            return (PSError(err, ERR.m_errorMsg));
                        }
                    }
                    else {
                        // Cmd handler may read script inputs, mostly stuff from Debug form
                        m_fileCmdSysState.cmdFrameNum = frameIdx;

                        err = ffi.ReadFrame( frameIdx, 0, validateDim, ref fd);
                        if (err < 0) {
                            return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                        }

                        // Change image size to match formatter settings...  For now ignore stereo mode & use first formatter

                        if (!(ffi.m_isBinary || ffi.m_isFrameBuf || ffi.m_isDSC || ffi.m_isScript)) {
                            // Scale and rotate images, unless asked not to.
                            if (allowImageRescaling && !(fd.noConvert)) {
                                // Rotation accumulates with the frame index, so frame i is turned
                                // i times the per-frame step. Resizing runs only when size or
                                // angle actually differ.
                                double rotDegOnFrame = ffi.m_rotDegPerFrame * frameIdx;
                                if ((fd.X != HAct) || (fd.Y != VAct) || (rotDegOnFrame != 0)) {
                                    err = FrameConvert.ResizeFrame(fd, HAct, VAct, rotDegOnFrame);
                                    if (err < 0) {
                                        return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                                    }
                                }
                            }
                            err = ValidateDim(validateDim, fd, HAct, VAct);
                            if (err < 0) {
                                return (err);
                            }

                            // DSC compression replaces the RGB888 frame directly, so the RGB
                            // conversion is skipped on this path.
                            if (ffi.m_dscCompression) {
                                err = BelriTia.DSCCodec.CompressFrame(G.mainFrm.Status, statusMsg, fd, ffi.m_dscConfig, false, ref fd);
                                if (err < 0) {
                                    return (PSError(err, ERR.m_errorMsg));
                                }
                            }
                            else {

                                // CSI compression is license-checked before any conversion work.
                                // The conversion must come first because CSICompressFrame expects
                                // packed raw pixels.
                                if (fd.CSICompressEnable) {
                                    err = m_dsiToPG.CheckLicense(true);
                                    if (err < 0) {
                                        return (PSError(ERR.m_errorCode, ERR.m_errorMsg));
                                    }
                                }
                                // Convert our RGB888 to selected frame format
                                err = FrameConvert.RGB888_To_FrameFormat(fd);
                                if (err < 0) {
                                    return (PSError(err, ERR.m_errorMsg));
                                }
                                // Compress into a smaller size
                                if (fd.CSICompressEnable) {
                                    err = CSICompressFrame(timing, fd);
                                    if (err < 0) {
                                        return (PSError(err, String.Format("Error {0} compressing CSI frame: {1}", err, ERR.m_errorMsg)));
                                    }
                                }
                            }
                        }
                        // Binary files don't get CSI compression, just dims matching the expected compressed values
                        else if (ffi.m_isBinary) {
                            if (fd.CSICompressEnable) {
                                fd.bitsPerPixel = fd.CSICompressBitsPerPixel;
                                int compressedLineLength = timing.HActivePix * fd.bitsPerPixel;
                                // Must be an integral number of bytes
                                if ((compressedLineLength & 0x07) != 0) {
                                    ERR.m_errorMsg = "Invalid compressed line length.  Must be integral number of bytes.";
                                    return (PSError(-1, String.Format("Error -1 compressing CSI frame: {0}", ERR.m_errorMsg)));
                                }
                                fd.bytesPerLine = compressedLineLength / 8;
                            }
                        }

                        if (ffi.m_dscCompression) {
                            G.mainFrm.Status("DSC frame(s) built.");
                        }
                        else {
                            G.mainFrm.Status("Frame(s) built.");
                        }
                    }
                    // Script output is marked binary as well as binary files.
                    fd.isBinary = ffi.m_isBinary || ffi.m_isScript;
                    frameData[frameIdx] = fd;
                }
            }
            finally {
                SetAbortProcessState(false);
            }
            return (0);
        }
        private int CheckInMacro()
        {
            // Both conditions are required: definition mode must be on and a macro container must
            // exist.
            if (!m_definingRPCMacro | (m_RPCMacro == null)) {
                return ERR.RErr(-1, "Error: START_MACRO must be called first.");
            }
            return (0);
        }
        private void RPCMacroStart()
        {
            // Construct a dummy Cmd to pass Cmd.macroList around.  The real macro will have a data type.
            m_RPCMacro = new Cmd();
            m_RPCMacro.name = "RPC Macro";
            m_RPCMacro.cmdDef = new CmdDef(true);
            m_RPCMacro.cmdDef.name = "InternalMacro";
            m_RPCMacro.cmdDef.cmdCode = 0xFD;
            m_RPCMacro.macroList = new List<Cmd>();
            m_definingRPCMacro = true;
        }
        private int RPCMacroAddCmd(Cmd cmd)
        {
            // Commands are appended in call order, and that is the order the macro keeps.
            int err = CheckInMacro();
            if (err < 0) {
                return (err);
            }
            m_RPCMacro.macroList.Add(cmd);
            return (0);
        }

        private int RPCAddCmd(Cmd newCmd, bool autoDelete, bool setAsCurrent)
        {
            // Insert Cmd into our Cmd list
            int index = m_curCmdList.FindIndex(x => x.name == newCmd.name);
            if (index >= 0) {
                if (autoDelete) {
                    m_curCmdList.RemoveAt(index);
                }
                else {
                    return (ERR.RErr(-1, "Error adding new command (" + newCmd.name + " already exists)."));
                }
            }
            // An unnamed command is not inserted into the list, but the UI update below still
            // runs.
            if (newCmd.name != "") {
                BelriTia.Util.AddItemToSortedList<Cmd>(newCmd, m_curCmdList, "Cmd list", false, ref this.m_sortCmdList);
            }

            // Update the UI, form's main thread
            object[] args = new object[2];
            args[0] = newCmd;
            args[1] = setAsCurrent;
            this.Invoke(new UIUpdateCmdDelegate(UIUpdateCmdInfo), args );
            return (0);
        }
        private void UIUpdateCmdInfo(Cmd newCmd, bool setAsCurrent)
        {
            UpdateCmdButtonLabels();
            UpdateCmdNameCombo(newCmd, setAsCurrent);
        }

        private void RPCMacroAbort()
        {
            m_definingRPCMacro = false;
            m_RPCMacro = null;
        }
        private int RPCMacroDefine(string macroName, bool autoDelete)
        {
            // Ends definition, trims the name and adds the macro as the current command.
            // m_RPCMacro is cleared whether or not the add succeeds, so another define needs a new
            // RPCMacroStart.
            int err = CheckInMacro();
            if (err < 0) {
                return (err);
            }
            m_definingRPCMacro = false;
            macroName = macroName.Trim();
            m_RPCMacro.name = macroName;
            err = RPCAddCmd(m_RPCMacro, autoDelete, true);
            m_RPCMacro = null;
            if (err < 0) {
                G.mainFrm.Status(String.Format("Error defining macro ({0}).", macroName));
                return (err);
            }
            G.mainFrm.Status(String.Format("Macro defined ({0}).", macroName));
            return (0);
        }
        private int RPCMacroMeasure()
        {
            int err = CheckInMacro();
            if (err < 0) {
                return (err);
            }
            // Setup is attempted only when needed, and its result is ignored, because PlayMacro
            // reports an unready instrument itself.
            if (m_needSetupPG) {
                // Ignore 'err', if we haven't been setup we'll get an error in PlayMacro
                SetupInst();
            }
            // Measure and Send both end definition mode while keeping the macro. After either one,
            // further adds, defines, measures or sends fail CheckInMacro until RPCMacroStart runs
            // again.
            m_definingRPCMacro = false;
            err = PlayMacro(m_RPCMacro, 1, true);
            // An ERR code of -999 left by playback is reported as -1.
            if (ERR.m_errorCode == -999) {
                ERR.m_errorCode = -1;
            }
            return (err);
        }
        private int RPCMacroSend()
        {
            int err = CheckInMacro();
            if (err < 0) {
                return (err);
            }
            m_definingRPCMacro = false;
            // The return value of SendCommand is not used. The result comes from ERR.m_errorCode
            // after the send.
            SendCommand(m_RPCMacro, false, m_loop, false);
            if (ERR.m_errorCode == -999) {
                ERR.m_errorCode = -1;
            }
            return (ERR.m_errorCode);
        }
    }
}
