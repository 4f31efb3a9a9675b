/*
 * Describes one frame source and reads frames from it: a named user frame slot, a test pattern, a
 * script, an image file, a raw binary file, or a caller-supplied payload. Init first calls
 * ParseFileType to classify the name, then derives bits per pixel and line length from the video
 * format. It then checks that the source exists and detects left/right stereo pairs, A/B
 * dual-image pairs and numbered multi-file sequences, rewriting the stored name parts to match.
 * ReadFrame then builds each frame's file name with BuildFrameFn and dispatches on the flags Init
 * set. Values passed to InitOtherFields are copied into every output frame, so it must run before
 * ReadFrame for them to take effect.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;

namespace BelriTia
{
	public class FrameFileInfo
	{
		/// <summary>
		/// Run by ReadFrame for script sources; it fills the pre-sized frame it is given and
		/// returns a negative value on failure.
		/// </summary>
		public delegate int ScriptHandler(FrameData fd);

		/// <summary>
		/// Slot i is addressed by the name "USERFRAME" + i; Init rejects names whose slot is null
		/// or beyond the array, and ReadFrame returns a copy made with the FrameData constructor.
		/// </summary>
		public FrameData[] m_userFrames; //array to hold N frames that can be used as source for script

		public string       m_fileNameIn    = "";
		public string       m_dirName       = "";
		/// <summary>
		/// Set by ParseFileType, then shortened by one character when a stereo 'L' or dual-image
		/// 'A' suffix is found, so it holds the name shared by both files of a pair.
		/// </summary>
		public string       m_fileNameNoExt = "";
		public string       m_fileExt       = "";
		/// <summary>
		/// Name part before the trailing frame number when m_isMultiFn is set, otherwise the whole
		/// name without extension.
		/// </summary>
		public string       m_fileBase      = "";
		/// <summary>
		/// Trailing number of the input name; frame n of a sequence is numbered m_firstIndex + n.
		/// </summary>
		public int          m_firstIndex;
		public int          m_frameCnt;
		public ScriptHandler m_scriptHandler;
		
		public bool     m_isDualImageFn;
		public bool     m_isStereoFn;
		public bool     m_isTestPat;
		public bool     m_isScript;
		public bool     m_isInternalFile;
		public bool     m_isImage;
		public bool     m_isVideo;
		public bool     m_isMultiFn;
		public bool     m_isBinary;
		public bool     m_isFrameBuf;
		public bool     m_isPPS;
		public bool     m_isDSC;
		public bool     m_isDPX;
		/// <summary>
		/// True only when no payload was given and the source is an image, video or binary file
		/// whose name must be opened.
		/// </summary>
		public bool     m_usesFile;
		public int      m_videoFormat;
		public int      m_X;
		public int      m_Y;
		public int      m_bitsPerPixel;
		public int      m_lineInBytes;

		public bool		m_stereoOK;
		public int      m_stereoImX;
		public int		m_stereoImY;

		/// <summary>
		/// Slot in m_userFrames chosen by Init for USERFRAME sources.
		/// </summary>
		public int      m_frameBufInx;
		/// <summary>
		/// When non-null, binary frame data is copied from this buffer and the file name is
		/// ignored.
		/// </summary>
		public byte[]   m_payload;

		public const int DUAL_IF_MODE_CLONE_IMAGE   = 0;
		public const int DUAL_IF_MODE_DUAL_IMAGE    = 1;
		public const int DUAL_IF_MODE_LEFT_RIGHT_IMAGE = 2;
		public const int DUAL_IF_MODE_EVEN_ODD_PIXEL  = 3;
		public const int USER_FRAME_CNT               = 4;
		public int m_dualInterfaceMode;
		public bool m_isSlave;

		public DSCConfig m_dscConfig;
		public double m_rotDegPerFrame;
		public bool m_interlaced;
		public int m_dataType;
		public int m_bayerType;
		public int m_videoErr;
		public int m_RGBBitOrder;
		public bool m_dscCompression;

		public bool m_CSICompressEnable;
		public int  m_CSICompressBitsPerPixel;

		public FrameFileInfo()
		{
		}

		public FrameFileInfo(FrameData[] userFrames)
		{
			this.m_userFrames = userFrames;
		}

		/// <summary>
		/// Shorter overloads default to no stereo, clone mode (0) and master side.
		/// </summary>
		public int Init(ref int frameCnt, string fn, int videoFormat, int X, int Y,
			byte[] payload, DSCConfig dscConfig)
		{ return Init(ref frameCnt, fn, false, 0, 0, videoFormat, X, Y, 0, false, payload, dscConfig); }

		public int Init(ref int frameCnt, string fn, int videoFormat, int X, int Y,
			int dualInterfaceMode, bool isSlave, byte[] payload, DSCConfig dscConfig)
		{ return Init(ref frameCnt, fn, false, 0, 0, videoFormat, X, Y, dualInterfaceMode, isSlave, payload, dscConfig); }

		public int Init(ref int frameCnt, string fn, bool stereoOK, int stereoImX, int stereoImY,
			int videoFormat, int X, int Y,
			byte[] payload, DSCConfig dscConfig)
		{ return Init(ref frameCnt, fn, stereoOK, stereoImX, stereoImY, videoFormat, X, Y, 0, false, payload, dscConfig); }

		public int Init(ref int frameCnt, string fn, bool stereoOK, int stereoImX, int stereoImY, 
			int videoFormat, int X, int Y, int dualInterfaceMode, bool isSlave, byte[] payload, DSCConfig dscConfig)
		{
			int err = 0;

			try
			{
				// A payload or video format 1000 makes the source binary before any extension
				// check.
				ParseFileType(fn, payload != null, videoFormat == 1000);
				m_frameCnt = frameCnt;
				m_videoFormat = videoFormat;
				m_X = X;
				m_Y = Y;
				m_dualInterfaceMode = dualInterfaceMode;
				m_isSlave = isSlave;
				m_stereoOK = stereoOK;
				m_stereoImX = stereoImX;
				m_stereoImY = stereoImY;
				this.m_payload = payload;

				m_dscConfig = dscConfig;
				// Video format 33 takes bits per pixel from the DSC configuration instead of the
				// FrameConvert table.
				m_dscCompression = videoFormat == 33;

				//GetFileInfo
				double avgBytesPerPixel = 0;
				
				if (m_dscCompression)
				{
					if (dscConfig==null)
						return ERR.RErr(-1, "Error: null compression configuration ");

					int trueBitsPerPixel=0;
					ERR.Reset();
					if (!dscConfig.ParseConfigForTrueBitsPerPixel(ref trueBitsPerPixel))
						return ERR.m_errorCode;
					// For example, 12 true bits per pixel gives 1.5 average bytes per pixel.
					avgBytesPerPixel = ((double)trueBitsPerPixel)/8.0;
				}
				else
				{
					avgBytesPerPixel = FrameConvert.AvgBytesPerPixel(videoFormat);
				
					if (avgBytesPerPixel == 0)
						return ERR.RErr(-1, String.Format("Error: unknown video format code " + videoFormat));
				}

				// Both values round to nearest: 1.5 bytes per pixel gives 12 bits, and X = 1920
				// gives 2880 bytes per line.
				m_bitsPerPixel = (int) (avgBytesPerPixel * 8 + .5);
				m_lineInBytes  = (int)(X * avgBytesPerPixel + .5);

				m_isStereoFn   = false;
				m_isMultiFn    = false;

				if (m_isFrameBuf)
				{
					// Case-insensitive match: "userframe2" selects slot 2, while "USERFRAME10"
					// needs at least eleven slots.
					string ucfn = m_fileNameIn.ToUpper();
					bool found = false;
					if (this.m_userFrames != null)
					{
						for (int i=0; i<m_userFrames.Length; i++)
						{
							if (ucfn == "USERFRAME" + i)
							{
								if (m_userFrames[i] == null)
									return ERR.RErr(-1, "Error: user frame " + m_fileNameIn + " has not been loaded.");
								m_frameBufInx = i;
								found = true;
								break;
							}
						}
					}
					if (!found)
						return ERR.RErr(-1, "Invalid user frame reference " + m_fileNameIn);
				}
				else if (m_isVideo)
					return ERR.RErr(-1, "Error: video file decoding is no longer supported.");
				else if (m_usesFile)
				{
					if (!File.Exists(fn))
						return ERR.RErr(-1, "Error: can't find file " + fn);

					if (!m_isBinary)
					{
						err = CheckStereoFnFormat(stereoOK);
						if (err < 0)
							return err;
					}
					if(m_dualInterfaceMode==DUAL_IF_MODE_DUAL_IMAGE)
					{
						err = CheckDualImageFnFormat();
						if (err < 0)
							return err;
					}
					// Runs on the name already stripped of any L/A suffix, so "clip007L.bmp" is
					// searched as "clip007".
					err = CheckMultiFnFormat(frameCnt);
					if (err < 0)
						return err;
				}
			}
			catch
			{
				// Any exception during classification or file checks is reported as this single
				// open error.
				return ERR.RErr(-1, "Error: can't open file " + fn);
			}

			return 0;
		}

		public void InitOtherFields(double rotDegPerFrame, bool interlaced, int dataType, int bayerType, int videoErr, int RGBBitOrder, bool CSICompressEnable, int CSICompressBitsPerPixel)
		{
			this.m_rotDegPerFrame = rotDegPerFrame;
			this.m_interlaced = interlaced;
			this.m_dataType = dataType; 
			this.m_bayerType = bayerType;
			this.m_videoErr = videoErr;
			this.m_RGBBitOrder = RGBBitOrder;
			this.m_CSICompressEnable = CSICompressEnable;
			this.m_CSICompressBitsPerPixel = CSICompressBitsPerPixel;
		}

		/// <summary>
		/// Only these two modes divide one image between two interfaces; clone and dual-image modes
		/// leave frames whole.
		/// </summary>
		public bool SplitImageMode(int dualInterfaceMode)
		{ return (dualInterfaceMode==DUAL_IF_MODE_EVEN_ODD_PIXEL ||dualInterfaceMode==DUAL_IF_MODE_LEFT_RIGHT_IMAGE); }

		public void ParseFileType(string fn, bool cmdHasPayload, bool forceBinary)
		{
			string[] imageExt = { ".BMP", ".JPG", ".DSC" , ".DPX"};
			string[] videoExt = { ".MPEG", ".MPG", ".MP2", ".MP3", ".MP4", ".M2V",
								  ".WMV", ".FLV", ".F4V",  "MOV",  "MKV", "AVI"};

			m_fileNameIn    = fn;
			m_dirName       = "";

			m_isBinary = cmdHasPayload || forceBinary;

			m_isTestPat   = 
			m_isScript    = 
			m_isFrameBuf  = 
			m_isImage     = 
			m_isVideo     = 
			m_isDSC    = 
			m_isPPS       = 
			false;

			m_isInternalFile = FileIO.IsInternalFile(fn);

			if (!m_isInternalFile)
			{
				m_fileExt       = Path.GetExtension(fn);
				m_fileNameNoExt = Path.GetFileNameWithoutExtension(fn);
			}
			if (!m_isBinary)
			{
				m_isTestPat  = FrameConvert.IsTestPatName(fn);
				m_isFrameBuf = fn.ToUpper().StartsWith("USERFRAME");
				m_isVideo    = videoExt.Contains(m_fileExt.ToUpper());
				m_isPPS      = (m_fileExt.ToUpper() == ".PPS");
				m_isImage    = imageExt.Contains(m_fileExt.ToUpper());
				m_isDSC      = (m_fileExt.ToUpper() == ".DSC");
				m_isDPX      = (m_fileExt.ToUpper() == ".DPX");

				// An unrecognised name becomes a script if it is internal or ASCII text, and
				// binary otherwise; a payload or forced binary skips all of these checks.
				if (!(m_isTestPat || m_isFrameBuf || m_isImage || m_isVideo || m_isPPS))
				{
					m_isInternalFile = FileIO.IsInternalFile(fn);
					m_isScript       = m_isInternalFile || FileIO.IsASCIIFile(fn);
					m_isBinary       = !m_isScript;
				}
			}

			//ignore file name if command payload has been specified
			m_usesFile = !cmdHasPayload && 
				(m_isImage || m_isVideo || m_isBinary);

			if (m_usesFile)
				m_dirName = FileIO.GetDir(fn);
		}

		/// <summary>
		/// For example, "shotL.bmp" with "shotR.bmp" in the same directory sets m_isStereoFn and
		/// stores "shot". A missing 'R' file is not an error; the source is then read as a single
		/// file, so this always returns 0.
		/// </summary>
		int CheckStereoFnFormat(bool stereoOK)
		{
			if (!stereoOK)
				return 0;

			//does file have 'L' suffix?
			if (!m_fileNameNoExt.EndsWith("L"))
				return 0;

			//is there a corresponding 'R' file?
			string newFnNoExt = m_fileNameNoExt.Substring(0, m_fileNameNoExt.Length-1);
			if (!File.Exists(m_dirName + newFnNoExt + "R" + m_fileExt))
				return 0;

			m_isStereoFn    = true;
			m_fileNameNoExt = newFnNoExt;

			return 0;
		}

		/// <summary>
		/// Unlike the stereo check, a missing 'A' suffix or a missing 'B' companion is an error.
		/// For example, "panelA.bmp" requires "panelB.bmp" and is stored as "panel".
		/// </summary>
		int CheckDualImageFnFormat()
		{
			if (!m_fileNameNoExt.EndsWith("A"))
				return ERR.RErr(-1, "Error: dual-image filename must end in 'A' and have companion file ending in 'B'");

			string newFnNoExt = m_fileNameNoExt.Substring(0, m_fileNameNoExt.Length - 1);
			string bFn = m_dirName + newFnNoExt + "B" + m_fileExt;
			if (!File.Exists(bFn))
				return ERR.RErr(-1, "Error: dual-image mode requires companion file: " + bFn);

			m_isDualImageFn = true;
			m_fileNameNoExt = newFnNoExt;
			return 0;
		}

		/// <summary>
		/// Only used when more than one frame is requested. For "clip007.bmp", the last number
		/// "007" sets m_firstIndex to 7 and m_fileBase to "clip". The sequence is kept only if the
		/// file for frame 1 exists; otherwise the name is treated as one file.
		/// </summary>
		int CheckMultiFnFormat(int frameCnt)
		{
			m_fileBase = m_fileNameNoExt;
			m_isMultiFn   = false;

			if (frameCnt > 1)
			{
				Regex r = new Regex("[0-9]+");
				MatchCollection mc = null;
				
				//check if last character is a digit
				mc = r.Matches(m_fileNameNoExt, m_fileNameNoExt.Length - 1);
				if (mc.Count <= 0)
					return 0;

				//find beginning of trailing number sequence
				mc = r.Matches(m_fileNameNoExt);
				if (mc.Count <= 0)
					return 0;
				
				GroupCollection gc = mc[mc.Count - 1].Groups;
				m_firstIndex = Convert.ToInt32(gc[0].Value);
				m_fileBase   = m_fileNameNoExt.Substring(0, gc[0].Index);
				m_isMultiFn  = true;

				//see if multi-file sequence exists
				if (!File.Exists(BuildFrameFn(1, 0)))
				{
					m_fileBase  = m_fileNameNoExt;
					m_isMultiFn = false; 
				}
			}
			return 0;
		}

		/// <summary>
		/// Video and script sources use the input name unchanged. For a sequence with base "clip",
		/// index 7, frameInx 1 and ".bmp", this tries clip8.bmp, clip08.bmp and so on up to
		/// clip000008.bmp. If none exists it returns clip8.bmp. The dual-image suffix overrides the
		/// stereo suffix.
		/// </summary>
		public string BuildFrameFn(int frameInx, int lrInx)
		{
			if (m_isVideo)
				return m_fileNameIn;
	
			if (m_isScript)
				return m_fileNameIn;

			//determine left-right suffix if any
			string suffix = "";
			if (m_isStereoFn)
			    suffix = (lrInx==0) ? "L" : "R";
			if (m_isDualImageFn)
				suffix = (m_isSlave) ? "B" : "A";
			
			if (m_isMultiFn)
			{
				string newPart = (m_firstIndex + frameInx) + suffix + m_fileExt;

				//allow for removal of leading zeros from file number
				string zeros = "";
				for (int i=0; i<6; i++)
				{
					string fn1 = m_dirName + m_fileBase + zeros + newPart;
					if (File.Exists(fn1))
						return fn1;
					zeros += "0";
				}
				return m_dirName + m_fileBase + newPart;
			}
			else
				return m_dirName + m_fileNameNoExt + suffix + m_fileExt;
		}

		/// <summary>
		/// The new frame carries the geometry and attributes from Init and InitOtherFields, and has
		/// no pixels yet.
		/// </summary>
		public FrameData InitOutputFrame()
		{
			return new FrameData()
			{
				srcFileName = "",
			    videoFormat = m_videoFormat, X = m_X, Y = m_Y, bitsPerPixel = m_bitsPerPixel,
			    bytesPerLine = m_lineInBytes, interlaced = m_interlaced, dataType = m_dataType,
			    CSICompressEnable = m_CSICompressEnable, CSICompressBitsPerPixel = m_CSICompressBitsPerPixel,
				bayerType = m_bayerType, videoErr = m_videoErr, RGBBitOrder = m_RGBBitOrder
			};
		}

		public int SplitFrameIfNecessary(FrameData fd)
		{
			if (this.SplitImageMode(m_dualInterfaceMode))
				if (m_dualInterfaceMode == DUAL_IF_MODE_LEFT_RIGHT_IMAGE)
					return FrameConvert.SplitImageBufferLR(fd, m_isSlave);
				else
					return FrameConvert.SplitImageBufferEO(fd, m_isSlave);
			return 0;
		}

		/// <summary>
		/// Replaces fd with a new frame; user frame sources ignore frameInx and lrInx and return a
		/// copy of their slot.
		/// </summary>
		public int ReadFrame(int frameInx, int lrInx, bool validateDim, ref FrameData fd)
		{
			int err = 0;
			if (m_isFrameBuf) //USERFRAMExx
			{
				fd = new FrameData(this.m_userFrames[m_frameBufInx]);
				return 0;
			}

			fd = InitOutputFrame();

			string fn = BuildFrameFn(frameInx, lrInx);
			fd.srcFileName = fn;

			try
			{
				if (m_isDSC)
					err = DSCCodec.ReadDSC(fn, false, ref fd);
				else if (m_isDPX)
					return ERR.RErr(-1, "Error: DPX frames are only supported for DSC compression");
				else if (m_isImage)
					err = FrameConvert.ReadBMPOrJPG(fd, fn);
				else if (m_isVideo)
					return ERR.RErr(-1, "Error: video file decoding is not supported");
				else if (m_isTestPat || m_isScript)
				{
					//pre-set dimensions in case scripts or test patterns want to know frame dims
					if (m_stereoOK)
					{
						// Stereo scripts and test patterns are laid out side by side, so width is
						// twice one image.
						fd.X = 2 * m_stereoImX;
						fd.Y = m_stereoImY;
					}

					if (m_isTestPat)
						err = FrameConvert.BuildTestPatFrame(fd, fn);
					else if (m_scriptHandler == null)
						return ERR.RErr(-1, "ReadFrame: no handler for running script");
					else
						err = m_scriptHandler(fd);
				}
				else if (m_isBinary)
				{
					if (fd.CSICompressEnable)
					{
						// This is the compressed line length in bits. For example, 3840 bytes per
						// line at 16 bits per pixel compressed to 8 gives 8*3840*8/16 = 15360
						// bits, or 1920 bytes. A length that is not a whole number of bytes only
						// sets a message; reading continues with the truncated length.
						int uncompressedPixels = 8 * fd.bytesPerLine * fd.CSICompressBitsPerPixel / fd.bitsPerPixel;

						//set line applicable to compressed data
						fd.bitsPerPixel = fd.CSICompressBitsPerPixel;
						if ((uncompressedPixels & 7) != 0)
							ERR.m_errorMsg = "Invalid compressed line length.  Must be integral number of bytes.";

						fd.bytesPerLine = uncompressedPixels / 8;
					}

					err = GetBinaryImageData(this.m_payload, fd, fn, validateDim);
				}
				else
					return ERR.RErr(-1, "ReadFrame: unknown frame type");
			}
			catch (Exception E)
			{
				// Out of memory gets its own code, -198, so callers can tell it apart from other
				// read failures.
				if (E is OutOfMemoryException)
					return ERR.RErr(-198, "Error: out of memory.");
				else
					return ERR.RErr(-1, "ReadFrame: error building frame buffer");
			}
			
			return err;
		}

		/// <summary>
		/// From a file, the whole file is read and may be longer than Y * bytesPerLine. From a
		/// payload, validateDim copies exactly Y * bytesPerLine bytes (1080 * 2880 = 3110400);
		/// without it the whole payload is copied.
		/// </summary>
		public int GetBinaryImageData(byte[] payload, FrameData fd, string fileName, bool validateDim)
		{
			//set payload attrbutes
			int imageDataLen = fd.Y * fd.bytesPerLine;

			if (payload == null)
				{
				fd.srcFileName = fileName;
				if (FileIO.FileReadBytes(fileName, out fd.pixels) < 0)
					return ERR.RErr(-104, "Error reading image file: " + fileName);

				//file may legitimately be longer than image
				if (validateDim && fd.pixels.Length < imageDataLen)
					return ERR.RErr(-106, "Error: file is too short for current timing configuration: " + fileName);
				}
			else
			{
				//check that payload big enough
				if (validateDim && imageDataLen > payload.Length)
					return ERR.RErr(-177, "Error: payload data is too short for current timing configuration");

				//payload buffer may be bigger than component payload data,
				//so don't take any unnecessary trailing bytes.
				if (!validateDim)
					imageDataLen = payload.Length;

				//copy class data to frame buffer
				fd.pixels = new byte[imageDataLen];
				Array.Copy(payload, 0, fd.pixels, 0, imageDataLen);
			}
			return 0;
		}

	}
}
