/*
 * Wraps a native DSC compression library and an external image-conversion executable to encode
 * images into DSC files, decode DSC files back to DPX or other image formats, and read or write
 * the DSC container and its 128-byte PPS header. Encode and decode both build a codec command
 * line, start a worker thread that calls CodecMain, and poll from the calling thread. While
 * polling, the code reports progress read from a shared status file and watches the static m_abort
 * flag. Every public entry point that touches DSC data first passes the instrument licence check.
 * The temp status file path, the abort flag and the loaded-library flag are static state shared by
 * all callers, so one codec run at a time is the working assumption.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;

namespace BelriTia
{
    class DSCCodec
    {
        /// <summary>
        /// Returns one header value from the native library. The selector is one of the INFO_TYPE
        /// constants below.
        /// </summary>
        [DllImport("DSC.dll")]
        static extern Int32 GetFrameInfo(Int32 infoType);
        public const int INFO_TYPE_DSC_VERSION_MINOR = 1;
        public const int INFO_TYPE_BITS_PER_PIXEL = 2;
        public const int INFO_TYPE_BITS_PER_COMPONENT = 3;
        public const int INFO_TYPE_BLOCK_PRED_ENABLE = 4;
        public const int INFO_TYPE_CONVERT_RGB = 5;
        public const int INFO_TYPE_NATIVE_420 = 6;
        public const int INFO_TYPE_NATIVE_422 = 7;
        public const int INFO_TYPE_PIC_WIDTH = 8;
        public const int INFO_TYPE_PIC_HEIGHT = 9;
        public const int INFO_TYPE_SLICE_WIDTH = 10;
        public const int INFO_TYPE_SLICE_HEIGHT = 11;
        public const int INFO_TYPE_CHUNK_SIZE = 12;

        // use for decodes (that have progress)
        public static Util.CallbackS m_printStatusCallback = null;

        // load library once to prevent multithreaded access violation problems
        public static bool m_libLoaded = false;

        // file to communicate forcedAbort flag to DSC codec.
        static string m_statusFn = FileIO.TempFile();
        /// <summary>
        /// Volatile because Abort() sets it on the caller's thread, while the polling loop in
        /// DSCCallThread and the worker in DSCThreadFunc read it on others.
        /// </summary>
        public static volatile bool m_abort = false;

        [DllImport("DSC.dll")]
        static extern int CodecMain(int argc, string[] argv);

        [DllImport("DSC.dll")]
        static extern int CodecTest();
        public static MyProcess m_dscProcess = null;
        public static PipeMgr m_dscPipeMgr = null;
        public static bool m_dscProcessSpawnFailed = false;

	    /// <summary>
	    /// Registers the cleanup handler once, when the type is first used, so a helper process or
	    /// pipe that is still open is torn down when the process exits.
	    /// </summary>
	    static DSCCodec()
	    {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(DSCCodec_Cleanup);
	    }

        /// <summary>
        /// Kills the helper process and disconnects the pipe manager if either is set. Each field
        /// is nulled afterwards, so a second call does nothing.
        /// </summary>
        public static void DSCCodec_Cleanup(object sender, EventArgs e)
        {

            if (m_dscProcess != null)
            {
                m_dscProcess.KillProcess();
                m_dscProcess = null;
            }

            if (m_dscPipeMgr != null)
            {
                m_dscPipeMgr.Disconnect();
                m_dscPipeMgr = null;
            }
        }
        /// <summary>
        /// Reads the first line of the status file that the codec writes and parses it as an
        /// integer. It returns 0 when the file is missing or empty or the text does not parse, so
        /// the first polls of a fresh run show 0%.
        /// </summary>
        static public int GetCodecProgress()
        {
            int progress = 0;
            string[] lines = FileIO.SplitFileByLine(m_statusFn);
            if (lines != null && lines.Length > 0)
            {
                Util.ParseInt(lines[0], 0, ref progress);
            }

            return progress;
        }

        /// <summary>
        /// Only sets the flag. The polling loop in DSCCallThread does the actual abort work on its
        /// next pass.
        /// </summary>
        public static void Abort()
        {
            m_abort = true;
        }

        /// <summary>
        /// Tries up to 10 times to delete the status file, sleeping between tries and ignoring
        /// IOException while the codec holds the file open. It returns 0 as soon as the file is
        /// gone, or the abort error code if it still exists after all 10 tries.
        /// </summary>
        private static int ImplementAbort()
        {
            for (int i = 0; i < 10; i++)
            {
                if (!File.Exists(m_statusFn))
                {
                    return 0;
                }

                try
                {
                    File.Delete(m_statusFn);
                }
                catch (IOException)
                {
                }
                Util.Sleep(1);
            }

            return (int)ALDEVIK_ERR.ALDEVIK_ABORT;
        }

        /// <summary>
        /// Shows a dialog and returns an internal error when the required C++ runtime is not
        /// detected. Otherwise it returns 0.
        /// </summary>
        public static int CheckForRuntime()
        {
            if (!Util.HasVS2015Runtine())
            {
                MsgBox.OK("Image file conversion support requires the Visual Studio 2015 C++ runtime library to be installed on this machine. The runtime can be downloaded from the microsoft web site using the following link: https://www.microsoft.com/en-us/download/details.aspx?id=48145");
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "Error: need VS 2015 Runtime library for image file conversion.");
            }

            return 0;
        }

        /// <summary>
        /// Keeps the directory and base name, replaces only the extension, and converts into that
        /// path. For example, a.dpx with "bmp" gives a.bmp in the same folder.
        /// </summary>
        public static int FileConvertImageByExt(string fn, string newExt)
        {
            string newFn = FileIO.ReplaceExt(fn, newExt);

            return FileConvertImage(fn, newFn);
        }

        /// <summary>
        /// Runs the converter executable from the application folder with the input and output
        /// paths as its two arguments. Success means the process started and exited within 2000 ms.
        /// </summary>
        public static int FileConvertImage(string fnIn, string fnOut)
        {
            MyProcess proc = new MyProcess(true);            

            string execPath = System.IO.Path.Combine(FileIO.AppDir(), "ImageMagickServer.exe");
            if (!File.Exists(execPath))
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_FILE_NOT_FOUND, "Can't find ImageMagickServer");
            }

            // Quoting keeps paths that contain spaces as single arguments.
            string argFnIn = "\"" + fnIn + "\"";
            string argFnOut = "\"" + fnOut + "\"";

            if (proc.StartProcess(execPath, new string[] { argFnIn, argFnOut }) < 0)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "Error starting ImageMagickServer");
            }

            if (!proc.WaitForExit(2000))
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "Timeout waiting for ImageMagickServer to complete");
            }

            return 0;
        }
        /// <summary>
        /// Checks licence option 11 against the instrument serial number G.m_serNum.
        /// </summary>
        public static bool IsLicensed()
        {
            bool pwDisabled = false;
            return License.CheckLicenseOption(G.m_serNum, 11, pwDisabled);
        }

        /// <summary>
        /// Converts the licence result into the project's error convention: a negative code on
        /// failure, 0 on success.
        /// </summary>
        public static int CheckLicense()
        {
            if (!IsLicensed())
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_LICENSE, "Error: instrument is not licensed for DSC compression support");
            }

            return 0;
        }
        /// <summary>
        /// Produces the 128-byte PPS in ppsBuf by a route that depends on the file type. A DSC file
        /// gives its stored PPS, and a DPX file is encoded with ppsOnly set. A raw PPS file is read
        /// directly. Any other file type leads to a generated frame being encoded. Binary files are
        /// rejected. It returns 0 or a negative error, and ppsBuf is only replaced on success.
        /// </summary>
        public static int GetOrGeneratePPS(string fn, int X, int Y, DSCConfig dscConfig, int ppsNum, ref byte[] ppsBuf)
        {
            int retVal = 0;
            FrameData fd = new FrameData();

            retVal = CheckLicense();
            if (retVal < 0)
            {
                return retVal;
            }

            // figure out what kind of file it is.
            FrameFileInfo pi = new FrameFileInfo();
            // Classifies the file from its name and contents into the m_isBinary, m_isDSC, m_isDPX
            // and m_isPPS flags used by the branches below.
            pi.ParseFileType(fn, false, false);

            if (pi.m_isBinary)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "Error: can't generate PPS from binary file");
            }

            string dscOrImageFn = fn;
            if (pi.m_isDSC)
            {
                DSCImage img = null;
                // Passes ppsOnly so only the header is parsed, and the chunk data checks in
                // ParseDSCFile are skipped.
                retVal = ParseDSCFile(dscOrImageFn, true, ref img);
                if (retVal < 0)
                {
                    return retVal;
                }

                ppsBuf = img.ppsBuf;
            }
            else if (pi.m_isDPX)
            {
                // Encodes the DPX file with the given config and ppsOnly set, then takes the PPS
                // from the decoded result.
                retVal = CompressFrame(null, "", fn, dscConfig, true, ref fd);

                if (retVal < 0)
                {
                    return retVal;
                }

                ppsBuf = fd.dscImage.ppsBuf;
            }
            else if (pi.m_isPPS)
            {
                int len = FileIO.FileLen(fn);
                // A 128-byte file holds exactly one PPS.
                if (len == 128)
                {
                    retVal = FileIO.FileReadBytes(fn, out ppsBuf);
                    if (retVal < 0)
                    {
                        return retVal;
                    }
                }
                else if (len == 512)
                {
                    if (ppsNum < 1)
                    {
                        ppsNum = 1;
                    }
                    else if (ppsNum > 4)
                    {
                        ppsNum = 4; // clamp at 4
                    }

                    // For example, ppsNum 3 gives offset 256, which reads bytes 256 to 383.
                    int offset = (ppsNum - 1) * 128;
                    retVal = FileIO.FileReadBytes(fn, offset, 128, out ppsBuf);

                    if (retVal < 0)
                    {
                        return retVal;
                    }

                }
                else
                {
                    return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "Error: unexpected PPS file length: " + len.ToString());
                }
                
            }
            else // assume it's an image file
            {
                // The frame size comes from the X and Y arguments, not from the file.
                fd.X = X;
                fd.Y = Y;

                // Fills fd with a RAMP test pattern at X by Y, which is then compressed in
                // PPS-only mode to obtain the PPS for these dimensions and this config.
                retVal = FrameConvert.BuildTestPatFrame("RAMP", fd, false);
                if (retVal < 0)
                {
                    return retVal;
                }
                
                
                retVal = CompressFrame(null, "", fd, dscConfig, true, ref fd);

                if (retVal < 0)
                {
                    return retVal;
                }                

                ppsBuf = fd.dscImage.ppsBuf;
            }

            return 0;
        }
        
        /// <summary>
        /// Parses a DSC file into fd.dscImage and marks fd as DSC format. fd must be non-null
        /// because its dscImage field is passed by reference. With ppsOnly set, only the header
        /// fields are filled and the pixel fields of fd are left as they were.
        /// </summary>
        public static int ReadDSC(string dscFileName, bool ppsOnly, ref FrameData fd)
        {
            int retVal = CheckLicense();
            if (retVal < 0)
            {
                return retVal;
            }
            
            retVal = ParseDSCFile(dscFileName, ppsOnly, ref fd.dscImage);
            if (retVal < 0)
            {
                return retVal;
            }

            // The format is set even in PPS-only mode.
            fd.videoFormat = (int) Framer.DEFINES.FMT_DSC;
            if (!ppsOnly)
            {
                fd.pixels = fd.dscImage.chunkData;
                fd.X = fd.dscImage.picWidth;
                fd.Y = fd.dscImage.picHeight;
                fd.bitsPerPixel = fd.dscImage.TrueBitsPerPixel();
                // One line of the frame holds one chunk per slice column. For example, 2 chunks
                // per line of 720 bytes each gives 1440 bytes per line.
                fd.bytesPerLine = fd.dscImage.chunksPerLine * fd.dscImage.chunkSize;
            }

            return 0;
        }
        /// <summary>
        /// Encodes an image file into a temporary .dsc and reads that file back into fdOut,
        /// creating fdOut when it is null. The temporary .dsc is deleted after it has been read
        /// back.
        /// </summary>
        public static int CompressFrame(Util.CallbackS printStatusCallback, string baseStatusMsg, string imageFn, DSCConfig dscConfig, bool ppsOnly, ref FrameData fdOut)
        {

            // if image is a DPX file, swap R & B
            bool rbSwap = (Path.GetExtension(imageFn).ToUpper() != ".DPX");
            string[] overrideArgs = BuildDSCEncodeOverrideArgs(dscConfig, ppsOnly, rbSwap);

            // create temp DSC file name, and encode
            string dscFn = FileIO.TempFileWithExt(".dsc");
            int retVal = DSCEncode(printStatusCallback, baseStatusMsg, imageFn, dscConfig.configFn, dscFn, overrideArgs);
            if (retVal < 0)
            {
                return retVal;
            }

            // read compressed DSC file into the returned FrameData struct
            if (fdOut == null)
            {
                fdOut = new FrameData();
            }
            retVal = ReadDSC(dscFn, ppsOnly, ref fdOut);

            // cleanup and return status;
            FileIO.Delete(dscFn);
            return retVal;
        }

        /// <summary>
        /// Writes the frame buffer to a temporary BMP, then encodes it through the file overload.
        /// Because the extension is .bmp, that path always asks for an R/B swap. The BMP is deleted
        /// whether or not encoding succeeds.
        /// </summary>
        public static int CompressFrame(Util.CallbackS printStatusCallback, string baseStatusMsg, FrameData fdIn, DSCConfig dscConfig, bool ppsOnly, ref FrameData fdOut)
        {
            int retVal = 0;
            string bmpFn;
            retVal = CheckLicense();
            if (retVal < 0)
            {
                return retVal;
            }

            bmpFn = FileIO.TempFileWithExt(".bmp");
            retVal = FrameConvert.WriteBMPFromBuffer(fdIn, bmpFn);
            if (retVal < 0)
            {
                return retVal;
            }

            retVal = CompressFrame(printStatusCallback, baseStatusMsg, bmpFn, dscConfig, ppsOnly, ref fdOut);
            FileIO.Delete(bmpFn);
            return retVal;
        }
        /// <summary>
        /// Writes the container that ParseDSCFile reads: a 4-byte "DSCF" tag, the PPS buffer, then
        /// the raw chunk data. It requires the chunk data length to equal chunkSize × chunksPerLine
        /// × picHeight exactly, and it only accepts a .dsc extension.
        /// </summary>
        public static int WriteDSCFile(DSCImage image, string dscFn)
        {
            if (Path.GetExtension(dscFn).ToUpper() != ".DSC")
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "WriteDSCFile: output file " + dscFn + " must have .dsc extension");
            }

            if (image.chunkSize * image.chunksPerLine * image.picHeight != image.chunkData.Length)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "WriteDSCFile: DSC image data is too short for the current PPS"); 
            }

            // Removes any existing file before the first write, so the appends that follow start
            // from a new file.
            FileIO.Delete(dscFn);

            byte [] header = new byte[4];
            header[0] = 0x44; //D
            header[1] = 0x53; //S
            header[2] = 0x43; //C
            header[3] = 0x46; //F

            if (FileIO.FileWriteBytes(dscFn, header, (int)header.Length) < 0)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "WriteDSCFile: can't write file " + dscFn); 
            }

            if (FileIO.FileAppendBytes(dscFn, image.ppsBuf, (int)image.ppsBuf.Length) < 0)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "WriteDSCFile: can't write file " + dscFn); 
            }

            if (FileIO.FileAppendBytes(dscFn, image.chunkData, (int)image.chunkData.Length) < 0)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "WriteDSCFile: can't write file " + dscFn); 
            }

            return 0;
        }
        /// <summary>
        /// Decodes the PPS that starts at ppsByteOff into a new DSCImage. Multi-byte fields are
        /// big-endian. At least 88 bytes must be available, and up to 128 are copied. Bytes missing
        /// from a short buffer stay zero. Any exception, such as division by a zero sliceWidth,
        /// becomes an internal error.
        /// </summary>
        public static int ParsePPS(byte [] dscData, int ppsByteOff, ref DSCImage image)
        {
            // The caller's reference is replaced even when parsing fails later.
            image = new DSCImage();
            

            if (dscData.Length < ppsByteOff + 88)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParsePPS: error dscData buffer too small"); 
            }

            try
            {
                image.ppsBuf = new byte[128];
                // For example, if only 100 bytes remain after the offset, 100 are copied and bytes
                // 100 to 127 of ppsBuf stay zero.
                int copyLen = (dscData.Length < ppsByteOff + 128) ? dscData.Length - ppsByteOff : 128;

                Array.Copy(dscData, ppsByteOff, image.ppsBuf, 0, copyLen);

                // The minor version is the low nibble of byte 0. The major version, checked below,
                // is the high nibble.
                image.dscMinorVersion = (int) (image.ppsBuf[0] & 0xF);
                image.bitsPerComponent = (int) ((image.ppsBuf[3] >> 4) & 0xF);
                if (image.bitsPerComponent == 0)
                {
                    // 0 == 16.
                    image.bitsPerComponent = 16;
                }

                image.blockPredEnable = ((image.ppsBuf[4] >> 5) & 1) != 0;
                image.convertRGB = ((image.ppsBuf[4] >> 4) & 1) != 0;
                image.simple422 = ((image.ppsBuf[4] >> 3) & 1) != 0;
                image.vbrEnable = ((image.ppsBuf[2] >> 3) & 1) != 0;

                // Q4 format
                image.bitsPerPixel = (((image.ppsBuf[4] & 3) << 8) | image.ppsBuf[5]) >> 4;
                image.picHeight = (int) image.ppsBuf[6] << 8 | image.ppsBuf[7];
                image.picWidth = (int) image.ppsBuf[8] << 8 | image.ppsBuf[9];
                image.sliceHeight = (int) image.ppsBuf[10] << 8 | image.ppsBuf[11];
                image.sliceWidth = (int) image.ppsBuf[12] << 8 | image.ppsBuf[13];
                image.chunkSize = (int) image.ppsBuf[14] << 8 | image.ppsBuf[15];
                // This is a ceiling division giving slices per line. For example, width 1920 with
                // slice width 960 gives 2, and width 1921 gives 3.
                image.chunksPerLine = (image.picWidth + image.sliceWidth - 1) / image.sliceWidth;

                // Byte 88 is read only when the minor version is 2.
                if (image.dscMinorVersion == 2)
                {
                    image.native420 = ((image.ppsBuf[88] >> 1) & 1) != 0;
                    image.native422 = ((image.ppsBuf[88] >> 0) & 1) != 0;
                }

                int dsc_version_major = image.ppsBuf[0] >> 4;

                // The fields above are already filled when this check fails, but the caller gets
                // an error.
                if (dsc_version_major != 1)
                {
                    /* If we didn't see version 1, we can't guarantee that the PPS has the appropriate
                       values and layout for v1.1. Return 0 without decoding the PPS to ensure that
                       we set the decoder up right. */
                    return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, string.Format("ParsePPS: error invalid PPS version ({0}).  Expected major version = 1", dsc_version_major)); 
                }
            }
            catch
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParsePPS: error parsing PPS"); 
            }

            return 0;
        }
        /// <summary>
        /// Reads the whole file, checks the "DSCF" tag and minimum length, then parses the PPS at
        /// offset 4. Unless ppsOnly is set, it also validates and copies the chunk data that
        /// follows byte 132. Each check returns an internal error. A new DSCImage is assigned
        /// first, so the caller always receives a fresh object.
        /// </summary>
        public static int ParseDSCFile(string dscFn, bool ppsOnly, ref DSCImage image)
        {
            image = new DSCImage();
            int retVal = CheckLicense();
            if (retVal < 0)
            {
                return retVal;
            }

            if (Path.GetExtension(dscFn).ToUpper() != ".DSC")
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: input file " + dscFn + " must have .dsc extension");
            }

            byte[] dscData = null;
            retVal = FileIO.FileReadBytes(dscFn, out dscData);
            if (retVal < 0)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: error reading file " + dscFn);
            }

            // file starts with "DSCF"
            if (dscData.Length < 4 || dscData[0] != 0x44 || dscData[1] != 0x53 || dscData[2] != 0x43 || dscData[3] != 0x46)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: invalid DSC file header in file " + dscFn);
            }

            // header + PPS
            if (dscData.Length < 132)
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: invalid DSC file length for file " + dscFn);
            }

            retVal = ParsePPS(dscData, 4, ref image);
            if (retVal < 0)
            {
                return retVal;
            }

            if (!ppsOnly)
            {
                if (image.vbrEnable)
                {
                    return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: vbr parsing is not supported");
                }

                // For example, 1920 × 1080 with slice width 960 and chunk size 720 needs 2 × 1080
                // = 2160 chunks, or 1,555,200 bytes after the header.
                int dataLen = dscData.Length - 132;
                image.chunkCnt = dataLen / image.chunkSize;

                if (image.picHeight % image.sliceHeight != 0)
                {
                    return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: picHeight is not multiple of sliceHeight");
                }

                if (image.picWidth % image.sliceWidth != 0)
                {
                    return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: picWidth is not multiple of sliceWidth");
                }

                if (image.chunkCnt != image.chunksPerLine * image.picHeight)
                {
                    return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: unexpected chunk count in DSC file");
                }

                // This rejects any trailing bytes that do not form a whole chunk, since the
                // division above drops the remainder.
                if (dataLen != image.chunkCnt * image.chunkSize)
                {
                    return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "ParseDSCFile: invalid DSC file length");
                }

                image.chunkData = new byte[dataLen];
                Array.Copy(dscData, 132, image.chunkData, 0, dataLen);
            }

            return 0;
        }
        
        /// <summary>
        /// Loads DSC.dll from the x86 or x64 subfolder of the application directory, chosen by the
        /// bitness of the process. The DllImport declarations above name only DSC.dll, and they
        /// bind to this already loaded module. On failure it shows a message and leaves m_libLoaded
        /// false, so the next call tries again.
        /// </summary>
        public static void LoadDSCDll()
        {
            if (m_libLoaded)
            {
                return;
            }

            string w = Util.Is32BitProcess() ? "x86" : "x64";
            string d = Path.Combine(FileIO.AppDir(), w);
            string fn = Path.Combine(d, "DSC.dll");
            if (NativeMethods.LoadLibrary(fn) != IntPtr.Zero)
            {
                m_libLoaded = true;
            }
            else
            {
                MsgBox.OK("Can't find/load DSC dll " + fn);
            }
        }

        /// <summary>
        /// Worker thread body. Slot 1 of the array holds argv, and slot 0 receives the codec's
        /// return value, which the polling thread reads after the worker ends. An exception such as
        /// a missing DLL becomes -1.
        /// </summary>
        public static void DSCThreadFunc(Object argObjArray)
        {
            Object[] argArray = (Object[])argObjArray;
            string[] argv = (string[])argArray[1];


            try
            {
                LoadDSCDll();
                argArray[0] = CodecMain(argv.Length, argv);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                argArray[0] = -1;
            }
            
            // DSCEncode forcedAbort check.
            if (m_abort)
            {
                argArray[0] = (int)ALDEVIK_ERR.ALDEVIK_ABORT;
            }
        }


        /// <summary>
        /// Runs CodecMain on a worker thread and blocks until it ends, returning the value left in
        /// argArray[0]. While waiting, each pass either reports progress or, after Abort(), signals
        /// the codec by deleting the status file. After more than 10 aborting passes it aborts the
        /// thread. Each pass waits up to 100 ms on Join and pumps UI events, so the caller's window
        /// stays responsive.
        /// </summary>
        public static int DSCCallThread(Util.CallbackS printStatusCallback, string baseStatusMsg, string[] argv)
        {
            // The flag is cleared at the start of every run, so an earlier abort does not cancel
            // this run.
            m_abort = false;

            Object[] argArray = new Object[2];
            argArray[0] = 1; // guilty until proven innocent.
            argArray[1] = argv;

            Thread t = new Thread(new ParameterizedThreadStart(DSCThreadFunc));
            t.Start(argArray);

            // This spins until the thread has left the Unstarted state, so the IsAlive test that
            // ends the loop below is not checked before the thread is running.
            do
            {
            } while((t.ThreadState & ThreadState.Unstarted) != 0);

            int abortCntr = 0;
            do
            {
                if (m_abort )
                {
                    // Notify user 
                    if (printStatusCallback != null)
                    {
                        printStatusCallback("Aborting...");
                    }

                    // Call Codec's file-based abort method.
                    ImplementAbort();

                    // if we've been aborting for 10 seconds, abort thread.
                    if (++abortCntr > 10)
                    {
                        t.Abort();
                    }
                }
                else
                {
                    // get progress from the codec           
                    int prog = GetCodecProgress();
                    if (printStatusCallback != null)
                    {
                        printStatusCallback(baseStatusMsg + "   " + prog.ToString() + "% complete.");
                    }
                }

                t.Join(100);
                Util.SleepDoEvents(1);
            }
            while (t.IsAlive);
            
            return (int) argArray[0];
        }
        
        /// <summary>
        /// Decodes to a temporary DPX with line padding and RGB888/R-B swap output, then converts
        /// that file to the format implied by imageFn's extension. The temporary DPX is deleted
        /// after the conversion whatever its result.
        /// </summary>
        public static int DSCDecodeToImageFile(Util.CallbackS printStatusCallback, string baseStatusMsg, string dscFn, string imageFn, bool rec709)
        {
            int retVal;
            string dpxFile = FileIO.TempFileWithExt(".dpx");


            retVal = DSCDecode(printStatusCallback, baseStatusMsg, dscFn, dpxFile, true, true, rec709);
            if (retVal < 0)
            {
                return retVal;
            }

            retVal = FileConvertImage(dpxFile, imageFn);

            FileIO.Delete(dpxFile);
            if (retVal < 0)
            {
                return ERR.RErr(retVal, "Error: can't save image to " + imageFn);
            }

            return 0;
        }
        
        /// <summary>
        /// Decodes a .dsc file into a .dpx file through the native codec on a worker thread. The
        /// PPS is parsed first only to pass its bits per component to the codec. Temporary
        /// error-output, log and status files are removed on every path that reaches the codec
        /// call. It returns 0, the codec's error, or the abort error.
        /// </summary>
        public static int DSCDecode(Util.CallbackS printStatusCallback, string baseStatusMsg, string fnIn, string fnOut, bool padLineEnds, bool tgtNotDPX, bool rec709)
        {
            int retVal = CheckLicense();
            if (retVal < 0)
            {
                return retVal;
            }

            if (Path.GetExtension(fnIn).ToUpper() != ".DSC")
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "DSCDecode: input file " + fnIn + " must have .dsc extension"); 
            }
            if (Path.GetExtension(fnOut).ToUpper() != ".DPX")
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "DSCDecode: output file " + fnOut + " must have .dpx extension"); 
            }


            DSCImage image = null;
            retVal = ParseDSCFile(fnIn, true, ref image);
            if (retVal < 0)
            {
                return retVal;
            }


            string ofn = FileIO.TempFile();
            string logFn = FileIO.TempFile();
            // The status file is recreated empty, so progress polling starts at 0 and not at a
            // previous run's value.
            FileIO.Delete(m_statusFn);
            FileIO.FileAppendString(m_statusFn, "", false);

            int argc = 0;
            // The array is sized generously and trimmed to argc before the call.
            string[] argv = new string[100];
            argv[argc++] = "DSC";
            argv[argc++] = "-E";
            argv[argc++] = ofn;
            argv[argc++] = fnIn;
            argv[argc++] = fnOut;
            argv[argc++] = "-O";
            // The option that selects the operation is FUNCTION 2 here and FUNCTION 1 in
            // DSCEncode.
            argv[argc++] = "FUNCTION 2";
            argv[argc++] = "-log";
            argv[argc++] = logFn;
            argv[argc++] = "-status";
            argv[argc++] = m_statusFn;
            argv[argc++] = "-bpc";
            argv[argc++] = image.bitsPerComponent.ToString();
            argv[argc++] = "-dpxwdo";
            argv[argc++] = "1";
            argv[argc++] = "-dpxwfp";
            argv[argc++] = "0";
            argv[argc++] = "-dpxwbs";
            argv[argc++] = "0";

            argv[argc++] = "-rec709";
            argv[argc++] = rec709 ? "1" : "0";

            // convert to RGB888
            if (tgtNotDPX)
            {
                argv[argc++] = "-dpxToRGB888";
                argv[argc++] = "1";
            }

            if (padLineEnds)
            {
                argv[argc++] = "-dpxwpad";
                argv[argc++] = "1";
            }

     
            // dpxWriter expects a BGR input, so swap R and B if not writing a DPX output.
            if (tgtNotDPX)
            {
                argv[argc++] = "-rbswpo";
                argv[argc++] = "1";
            }

            Array.Resize(ref argv, argc);
            retVal = DSCCallThread(printStatusCallback, baseStatusMsg, argv);

            // Only negative codec results are turned into error messages. The text is built from a
            // copy of the codec's error-output file.
            if (retVal < 0)
            {
                if (retVal == (int)ALDEVIK_ERR.ALDEVIK_ABORT)
                {
                    retVal = ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_ABORT, "Aborted.");
                }
                else
                {
                    // prudent thing to do here is copy the ofn for diag purposes. 
                    string dupOfn = ofn + "_Dup";
                    FileIO.Copy(ofn, dupOfn);
                    retVal = ERR.RErr(retVal, BuildCodecError(dupOfn));
                    FileIO.Delete(dupOfn, false);
                }
            }

            // perform cleanup
            FileIO.Delete(ofn, false);
            FileIO.Delete(logFn, false);
            FileIO.Delete(m_statusFn, false);

            return retVal;
        }

        /// <summary>
        /// Builds the option pairs that DSCEncode appends after its fixed arguments. Every config
        /// flag is written as 1 or 0, and the slice size as a number. A line-buffer depth pair and
        /// an R/B swap pair are added only under the conditions below. The array is trimmed to the
        /// pairs actually written.
        /// </summary>
        public static string[] BuildDSCEncodeOverrideArgs(DSCConfig dscConfig, bool ppsOnly, bool rbSwap)
        {
            string[] overrideArgs = new string[50];
            int argc = 0;

            overrideArgs[argc++] = "-dvm";
            overrideArgs[argc++] = dscConfig.dscVersion12 ? "2" : "1";

            overrideArgs[argc++] = "-s422";
            overrideArgs[argc++] = dscConfig.simple422 ? "1" : "0";
            
            overrideArgs[argc++] = "-n422";
            overrideArgs[argc++] = dscConfig.native422 ? "1" : "0";
            
            overrideArgs[argc++] = "-n420";
            overrideArgs[argc++] = dscConfig.native420 ? "1" : "0";

            overrideArgs[argc++] = "-rec709";
            overrideArgs[argc++] = dscConfig.useRec709 ? "1" : "0";

            overrideArgs[argc++] = "-nsh";
            overrideArgs[argc++] = dscConfig.sliceWidth.ToString();
            
            overrideArgs[argc++] = "-nsv";
            overrideArgs[argc++] = dscConfig.sliceHeight.ToString();
            
            overrideArgs[argc++] = "-uyi";
            overrideArgs[argc++] = dscConfig.useYUVInput ? "1" : "0";

            overrideArgs[argc++] = "-bpe";
            overrideArgs[argc++] = dscConfig.useBlockPrediction ? "1" : "0";
       
            overrideArgs[argc++] = "-ppso";
            overrideArgs[argc++] = ppsOnly ? "1" : "0";

            // make sure line buffer depth is 1 bpc deeper than input file.
            int lbBpc = 0;
            int bpc = 0;

            // Only when the config does not already set LINE_BUFFER_BPC and does set
            // BITS_PER_COMPONENT. For example, 8 gives 9, 10 gives 11, and 16 stays 16 because of
            // the cap.
            if(!dscConfig.ParseConfigForSetting("LINE_BUFFER_BPC", false, ref lbBpc) &&
                dscConfig.ParseConfigForSetting("BITS_PER_COMPONENT", false, ref bpc))

            {
                overrideArgs[argc++] = "-lbpc";
                int newBpc = bpc + 1;
                if(newBpc > 16)
                {
                    newBpc = 16;
                }
                overrideArgs[argc++] = newBpc.ToString();
            
            }

            // No swap option is emitted at all for DPX input, where rbSwap arrives false.
            if (rbSwap)
            {
                // DSC encoder expects incoming memory to be arranged B, G, R, so swap R & B if it's not like that already
                int swapRB = 0; // could try to derive by looking at PPS RGB bits, but may not exist.
                if (dscConfig.ParseConfigForSetting("SWAP_R_AND_B", false, ref swapRB))
                {
                    // A config value of SWAP_R_AND_B that is not zero cancels the requested swap,
                    // so the option becomes 0. A value of 0, or a missing setting, leaves it 1.
                    rbSwap ^= (swapRB != 0);
                }

                overrideArgs[argc++] = "-rbswp";
                overrideArgs[argc++] = rbSwap ? "1" : "0";
            }
            

            Array.Resize(ref overrideArgs, argc);
            return overrideArgs;
        }

        /// <summary>
        /// Encodes an image into a .dsc file with the given codec config file. A non-DPX input is
        /// first converted to a temporary DPX file. The override arguments follow the fixed ones.
        /// The codec runs through DSCCallThread, and temporary files are cleaned up after it
        /// returns. It returns 0, a negative codec error, or the abort error.
        /// </summary>
        public static int DSCEncode(Util.CallbackS printStatusCallback, string baseStatusMsg, string fnIn, string cfgFn, string fnOut, string [] overrideArgs)
        {
            int retVal = 0;

            // DSC's DPX reader expects a 10bit image stored internally right-justified with 16bits per pixel.
            // convert input to appropriate format if necessary.

            bool erase = false;
            string extIn = Path.GetExtension(fnIn);
            string dpxIn = fnIn;
            retVal = CheckLicense();
            if (retVal < 0)
            {
                return retVal;
            }


            // The temporary DPX is marked for deletion, and it is removed at the end of the
            // method.
            if (extIn.ToUpper() != ".DPX")
            {
                dpxIn = FileIO.TempFileWithExt(".dpx");
                erase = true;
                retVal = FileConvertImage(fnIn, dpxIn);
                if (retVal < 0)
                {
                    return ERR.RErr(retVal, "DCSEncode: can't convert " + fnIn + " to DPX file");
                }
            }

            string extOut = Path.GetExtension(fnOut);
            if (extOut.ToUpper() != ".DSC") 
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "DSCEncode: output file must have .dsc extension: " + fnOut); 
            }
            if (!File.Exists(cfgFn)) 
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "DSCEncode: configuration file does not exist: " + cfgFn); 
            }
            if (!File.Exists(dpxIn)) 
            {
                return ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_INTERNAL_ERR, "DSCEncode: DPX file does not exist:" + dpxIn); 
            }
            // This file is passed with -E and is where the error text comes from when the codec
            // fails.
            string ofn = FileIO.TempFile();

            string logFn = FileIO.TempFile();
            // Resetting the status file here keeps the first progress reads at 0.
            FileIO.Delete(m_statusFn);
            FileIO.FileAppendString(m_statusFn, "", false);

            int argc = 0;
            string[] argv = new string[100];
            argv[argc++] = "DSC";
            argv[argc++] = "-E";
            argv[argc++] = ofn;
            argv[argc++] = "-F";
            argv[argc++] = cfgFn;
            argv[argc++] = dpxIn;
            argv[argc++] = fnOut;
            argv[argc++] = "-O";

            argv[argc++] = "FUNCTION 1";

            argv[argc++] = "-log";
            argv[argc++] = logFn;
            argv[argc++] = "-status";
            argv[argc++] = m_statusFn;
            argv[argc++] = "-dpxrpad";
            argv[argc++] = "1";       
            argv[argc++] = "-dpxrdo";
            argv[argc++] = "1";       

            // apply overrideArgs
            if (overrideArgs != null)
            {
                for (int i = 0; i < overrideArgs.Length; i++)
                {
                    argv[argc++] = overrideArgs[i];
                }
            }


            Array.Resize(ref argv, argc);
            retVal = DSCCallThread(printStatusCallback, baseStatusMsg, argv);

            if (retVal < 0)
            {
                if (retVal == (int)ALDEVIK_ERR.ALDEVIK_ABORT)
                {
                    retVal = ERR.RErr((int)ALDEVIK_ERR.ALDEVIK_ABORT, "Aborted.");
                }
                else
                {
                    // prudent thing to do here is copy the ofn for diag purposes. 
                    string dupOfn = ofn + "_Dup";
                    FileIO.Copy(ofn, dupOfn);
                    retVal = ERR.RErr(retVal, BuildCodecError(dupOfn));
                    FileIO.Delete(dupOfn, false);
                }
            }


            // perform cleanup
            FileIO.Delete(ofn, false);
            FileIO.Delete(logFn, false);
            FileIO.Delete(m_statusFn, false);

            // Only the temporary DPX made from a non-DPX input is deleted. The caller's own file
            // is never removed.
            if (erase)
            {
                FileIO.Delete(dpxIn, false);
            }
            return retVal;
        }




        // on detected exception from codec, map the codec error log into
        // a human-readable string and return that as the error string.
        public static string BuildCodecError(string errLogFn)
        {

            string sOut = "DSC Codec error: \n";
            if (File.Exists(errLogFn))
            {
                string[] sLines = FileIO.SplitFileByLine(errLogFn);
                if (sLines != null)
                {
                    for (int i = 0; i < sLines.Length; i++)
                    {
                        if (sLines[i] != " " && sLines[i] != "" && sLines[i].Length > 0 && sLines[i][0] != 0)
                        {
                            if (i > 0)
                            {
                                sOut += "\n";
                            }
                            sOut += "   " + sLines[i];
                        }
                    }
                }
                else
                {
                    sOut += "   (Reference encoder failed without error message)";
                }
            }

            return sOut;
        }
    }
}
