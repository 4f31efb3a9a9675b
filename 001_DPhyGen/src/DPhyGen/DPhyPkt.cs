/*
 * Builds MIPI DSI and CSI-2 packets into byte buffers, and converts between packet data-type codes
 * and the program's video format numbers. BuildPkt is the entry point. It picks a branch by
 * command code and standard, gathers parameter bytes from the argument list or a payload (via
 * ReadPayloadFile and ReadHexFile), then calls AddShortPkt, AddPeripheralPkt or AddLongPkt. All of
 * these funnel into AddPktHdr for the four header bytes. Each Add method writes at a caller-given
 * start offset and returns the next free offset, or a negative error code with its text left in
 * ERR. Bit-error injection, header overrides and DSI scrambling are applied to the finished bytes
 * afterwards.
 */
using System;

namespace DPhyGen
{
	public class DPhyPkt
	{
		/// <summary>
		/// Called by ReadPayloadFile for command code 10 when the named file is not binary; it
		/// fills ppsBuf, and its return value becomes ReadPayloadFile's result unchanged.
		/// </summary>
		public delegate int GenPPSFromFileDelegate(string fn, ref byte[] ppsBuf);
		/// <summary>
		/// Stays null when the constructor is given null; the PPS path in ReadPayloadFile then
		/// reports an error instead of calling it.
		/// </summary>
		public GenPPSFromFileDelegate GenPPSFromFile = null;
        public FrameData m_frameData = new FrameData();
        public DPhyData m_phyData = new DPhyData(1, 1, 1e+08, 1e+07);
        /// <summary>
        /// Four header bytes: data ID, two word-count or parameter bytes, and the ECC byte written
        /// by AddPktHdr.
        /// </summary>
        public int m_pktHdrOvh = 4;
        /// <summary>
        /// Header plus the two CRC bytes that follow a long packet's payload; AddLongPkt requires
        /// pktStart + 6 + payloadLen bytes in the destination.
        /// </summary>
        public int m_longPktOvh = 6;
        public int m_shortPktLen = 4;
        //************************************************************************************************
        public DPhyPkt(GenPPSFromFileDelegate genPPSFromFile)
        {
            this.GenPPSFromFile = genPPSFromFile;
        }
        //************************************************************************************************
		public bool DSIVideoFormatToCmdCode(int format, ref int cmdCode)
		{
			// Inverse of DSIVideoCmdCodeToFormat for the same ten formats; any other format sets
			// cmdCode to -1 and returns false, so callers must test the result before using
			// cmdCode.
			switch (format)
			{
				case 1: cmdCode = 0xe; break;			//VideoDataFormat_RGB888_24BPP
                case 2: cmdCode = 0x1e; break;			//VideoDataFormat_RGB666PPacked
				case 3: cmdCode = 0x2e; break;		//VideoDataFormat_RGB666LPacked
				case 4: cmdCode = 0x3e; break;			//VideoDataFormat_RGB565
				//! Supplementals
                case 23: cmdCode = 0xd; break;		//VideoDataFormat_RGB101010_30BPP
                case 24: cmdCode = 0x1d; break;		//VideoDataFormat_RGB121212_36BPP
                case 25: cmdCode = 0xc; break;		//VideoDataFormat_RGB161616_48BPP
                case 13: cmdCode = 0x2c; break;		//VideoDataFormat_RGB666PPackedMP
                case 26: cmdCode = 0x1c; break;		//VideoDataFormat_RGB666LPackedMP
                case 33: cmdCode = 0xb; break;		//VideoDataFormat_RGB888_12BPP
				default: cmdCode = -1; return false;
			}
			return true;
		}
		//************************************************************************************************
		public bool IsVideoCmd(Cmd cmd, int standard)
		{
			// Only the success flag matters here; rawIsBayer changes which format number is
			// reported for CSI raw codes, not whether the code counts as video.
			int format = 0;
			return GetVideoFormat(cmd, standard, false, ref format);
		}
		//************************************************************************************************
		public bool GetVideoFormat(Cmd cmd, int standard, bool rawIsBayer, ref int format)
		{
			// A null command, or a standard that is neither DSI nor CSI, returns false with format
			// untouched; DSI peripheral commands are rejected with format -1 before any code
			// lookup.
			if (cmd == null)
				return false;
			int cmdCode = cmd.cmdDef.cmdCode;
			if (standard == G.DSI_STD)
			{
				if (CmdDefs.IsPeripheralCmd(cmd))
				{
					format = -1;
					return false;
				}
				return DSIVideoCmdCodeToFormat(cmdCode, ref format);
			}
			else if (standard == G.CSI_STD)
				return CSIVideoCmdCodeToFormat(cmdCode, rawIsBayer, ref format);
			else
				return false;
		}
		//************************************************************************************************
		public bool DSIVideoCmdCodeToFormat(int cmdCode, ref int format)
		{
            // Only these ten DSI data-type codes count as DSI video; anything else sets format to
            // -1 and returns false.
            if (cmdCode == 0xE)
            {
                format = 1;		//VideoDataFormat_RGB888_24BPP
            }
            else if (cmdCode == 0x1E)
            {
                format = 2;		//VideoDataFormat_RGB666PPacked
            }
            else if (cmdCode == 0x2E)
            {
                format = 3;		//VideoDataFormat_RGB666LPacked
            }
            else if (cmdCode == 0x3E)
            {
                format = 4;		//VideoDataFormat_RGB565
            }
            else if (cmdCode == 0xD)
            {
                format = 23;	//VideoDataFormat_RGB101010_30BPP
            }
            else if (cmdCode == 0x1D)
            {
                format = 24;	//VideoDataFormat_RGB121212_36BPP
            }
            else if (cmdCode == 0xC)
            {
                format = 25;	//VideoDataFormat_RGB161616_48BPP
            }
            else if (cmdCode == 0x2C)
            {
                format = 13;	//VideoDataFormat_RGB666PPackedMP
            }
            else if (cmdCode == 0x1C)
            {
                format = 26;	//VideoDataFormat_RGB666LPackedMP
            }
            else if (cmdCode == 0xB)
            {
                format = 33;	//VideoDataFormat_RGB888_12BPP
            }
            else
			{
				format = -1;
				return false;
			}
			return true;
		}

        //************************************************************************************************
		public bool IsCSICompressionVideoCmd(int cmdCode, int standard, ref int dstBitCnt)
		{
			// Gives the bit count for CSI compressed codes 0xF4 to 0xF9, e.g. 0xF8 gives 7; on a
			// false return, including every non-CSI standard, dstBitCnt is left unchanged.
			if (standard != G.CSI_STD)
				return false;
			if (cmdCode == 0xF4)
				dstBitCnt = 8;
			else if (cmdCode == 0xF5)
				dstBitCnt = 7;
			else if (cmdCode == 0xF6)
				dstBitCnt = 6;
			else if (cmdCode == 0xF7)
				dstBitCnt = 8;
			else if (cmdCode == 0xF8)
				dstBitCnt = 7;
			else if (cmdCode == 0xF9)
				dstBitCnt = 6;
			else
				return false;
			return true;
		}
		//************************************************************************************************
		public bool CSIVideoCmdCodeToFormat(int cmdCode, bool rawIsBayer, ref int format)
		{
			// For 0x28 to 0x2F one code yields two format numbers chosen by rawIsBayer, e.g. 0x2A
			// gives 29 when true and 19 when false. The compressed codes 0xF4 to 0xF9 ignore the
			// flag and give only 30 or 31.
			switch (cmdCode)
			{
				case 0x28: format = rawIsBayer ? 27 : 17; break;
				case 0x29: format = rawIsBayer ? 28 : 18; break;
				case 0x2A: format = rawIsBayer ? 29 : 19; break;
				case 0x2B: format = rawIsBayer ? 30 : 20; break;
				case 0x2C: format = rawIsBayer ? 31 : 21; break;
				case 0x2D: format = rawIsBayer ? 32 : 22; break;
				case 0x2E: format = rawIsBayer ? 35 : 34; break;
				case 0x2F: format = rawIsBayer ? 37 : 36; break;
				case 0xF4: format = 30; break;
                case 0xF5: format = 30; break;
				case 0xF6: format = 30; break;
				case 0xF7: format = 31; break;
				case 0xF8: format = 31; break;
				case 0xF9: format = 31; break;
				case 0x20: format = 5; break;
				case 0x21: format = 6; break;
				case 0x22: format = 7; break;
				case 0x23: format = 8; break;
				case 0x24: format = 9; break;
				case 0x1A: format = 10; break;
				case 0x1E: format = 13; break;
				case 0x1F: format = 14; break;
				default: format = -1; return false;
			}
			return true;
		}
		//************************************************************************************************
		public bool CSIVideoFormatToCmdCode(int format, ref int cmdCode)
		{
			// Both members of each raw/Bayer pair give one code (17 and 27 both give 0x28), so the
			// flag must be supplied again when converting back. Formats 11, 15, 12 and 16 give
			// 0x18, 0x19, 0x1C and 0x1D, which CSIVideoCmdCodeToFormat has no case for, so those
			// four do not convert back.
			switch (format)
			{
				case 17: cmdCode = 0x28; break;
				case 18: cmdCode = 0x29; break;
				case 19: cmdCode = 0x2A; break;
				case 20: cmdCode = 0x2B; break;
				case 21: cmdCode = 0x2C; break;
				case 22: cmdCode = 0x2D; break;
				case 34: cmdCode = 0x2E; break;
				case 36: cmdCode = 0x2F; break;
				case 27: cmdCode = 0x28; break;
				case 28: cmdCode = 0x29; break;
				case 29: cmdCode = 0x2A; break;
				case 30: cmdCode = 0x2B; break;
				case 31: cmdCode = 0x2C; break;
				case 32: cmdCode = 0x2D; break;
				case 35: cmdCode = 0x2E; break;
				case 37: cmdCode = 0x2F; break;
				case 5: cmdCode = 0x20; break;
				case 6: cmdCode = 0x21; break;
				case 7: cmdCode = 0x22; break;
				case 8: cmdCode = 0x23; break;
				case 9: cmdCode = 0x24; break;
				case 11: cmdCode = 0x18; break;
				case 15: cmdCode = 0x19; break;
				case 10: cmdCode = 0x1A; break;
				case 12: cmdCode = 0x1C; break;
				case 16: cmdCode = 0x1D; break;
				case 13: cmdCode = 0x1E; break;
				case 14: cmdCode = 0x1F; break;
				default: cmdCode = -1; return false;
			}
			return true;
		}
		//************************************************************************************************
		public int BuildDataID(int VC, int standard, int pktType, int hdrArgsLen)
		{
			// The data ID puts VC in bits 6 to 9 and the type in the low bits, so it exceeds 0xFF
			// when VC is 4 or more; AddPktHdr stores only the low byte and hands the higher bits
			// to ComputeECC.
			int dataID;
			if (standard == G.DSI_STD)
			{
				// For DSI types 3, 4 and 5, bits 4 and 5 carry the parameter count and only four
				// type bits are kept. Type 5 stores one less than its argument count, so only 1 or
				// 2 arguments are accepted. Example: VC 1, type 5, two arguments gives
				// (1<<6)|(1<<4)|5 = 0x55.
				if ((pktType == 5 || pktType == 3 || pktType == 4))
				{
					if (pktType == 5)
					{
						hdrArgsLen--;
						if (hdrArgsLen != 0 && hdrArgsLen != 1)
							return ERR.RErr(G.ERR_FAIL, "Error: expected 0 or 1 parameter count for DCS Short Write packet (" + hdrArgsLen.ToString() + ")");
					}
					dataID = ((VC & 0x0f) << 6) | ((hdrArgsLen & 0x03) << 4) | (pktType & 0x0f);
				}
				else
					dataID = (VC & 0x0f) << 6 | ((pktType & 0x3f));
			}
			else
				dataID = (VC & 0x0f) << 6 | ((pktType & 0x3f));
			// Example of the plain encoding: VC 2 and type 0x2B give (2<<6)|0x2B = 0xAB.
			return dataID;
		}
		//************************************************************************************************
		public int AddLongPkt(int VC, int standard, int pktType, int payloadLen, bool DSIScrambling, byte[] pkt, int pktStart)
		{
			// The count is passed as 0, so DSI types 3 and 4 keep bits 4 and 5 clear, while type 5
			// becomes -1 inside BuildDataID and fails; that negative value is returned as is.
			int dataID = BuildDataID(VC, standard, pktType, 0);
			if (dataID < 0)
				return dataID;
			return AddLongPkt(dataID, payloadLen, DSIScrambling, pkt, pktStart);
		}
		//************************************************************************************************
		public int AddLongPkt(int dataID, int payloadLen, bool DSIScrambling, byte[] pkt, int pktStart)
		{
			// A null payload makes the full overload fill the payload area with zeros.
			return AddLongPkt(dataID, null, 0, payloadLen, DSIScrambling, pkt, pktStart);
		}
        //************************************************************************************************
		public int AddLongPkt(int VC, int standard, int pktType, byte[] payload, int payloadStart,
			int payloadLen, bool DSIScrambling, byte[] pkt, int pktStart)
		{
			int dataID = BuildDataID(VC, standard, pktType, 0);
			if (dataID < 0)
				return dataID;
			return AddLongPkt(dataID, payload, payloadStart, payloadLen, DSIScrambling, pkt, pktStart);
		}
		//************************************************************************************************
		public int AddLongPkt(int dataID, byte[] payload, int payloadStart, int payloadLen, bool DSIScrambling, byte[] pkt, int pktStart)
		{
			// All checks run before any byte is written, so a failed call leaves the buffer
			// unchanged; the 0xffff limit keeps the length within the two header bytes.
			if (pkt.Length < pktStart + m_longPktOvh + payloadLen)
				return ERR.RErr(G.ERR_ARRAY_INDEX, "AddLongPkt: Error: too few bytes in packet buffer");
			if (payload != null && payload.Length < payloadStart + payloadLen)
				return ERR.RErr(G.ERR_ARRAY_INDEX, "AddLongPkt:  Error: too few bytes in payload buffer");
			if (payloadLen > 0xffff)
			{
				ERR.m_errorMsg = string.Format("Error: long packet payload (0x{0}) is too large.  Must be less than 0xffff.", payloadLen.ToString("X"));
				ERR.m_errorCode = G.ERR_BIG_DESCAMBLE;
				return ERR.m_errorCode;
			}
			// The word count is split low byte first across the two header parameter bytes. For a
			// 300-byte payload the header gets 0x2C then 0x01, and the packet takes 4 + 300 + 2 =
			// 306 bytes, so the result is pktStart + 306.
			int offset = AddPktHdr(dataID, payloadLen & 0xff, payloadLen >> 8, pkt, pktStart);
			if (payload != null)
				for (int i = payloadStart; i < payloadStart + payloadLen; i++)
					pkt[offset++] = payload[i];
			else
				for (int i = 0; i < payloadLen; i++)
					pkt[offset++] = 0;
			// The two-byte CRC follows the payload, low byte first.
			int checkSum = BelriTia.MIPISupport.ComputeCRC(payload, payloadStart, payloadLen);
			pkt[offset++] = (byte)(checkSum & 0xff);
			pkt[offset++] = (byte)((checkSum >> 8) & 0xff);
			// Scrambling starts at pktStart + 4, which leaves the header bytes as written. It
			// happens only when the caller asks for it and the form is in DSI mode.
			if (DSIScrambling & G.m_pgForm.m_isDSI)
				BelriTia.MIPISupport.ScrambleDSIPkt(ref pkt, (pktStart + 4), offset);
			return offset;
		}
		//************************************************************************************************
		public int AddPktHdr(int dataID, int param1, int param2, byte[] pkt, int pktStart)
		{
			// Header order is data ID low byte, param1, param2, ECC; ComputeECC is given the
			// buffer at pktStart plus the data ID bits above the low byte, so the first three
			// bytes are written before it runs.
			int pktOff = pktStart;
			pkt[pktOff++] = (byte)dataID;
			pkt[pktOff++] = (byte)param1;
			pkt[pktOff++] = (byte)param2;
			pkt[pktOff++] = BelriTia.MIPISupport.ComputeECC(pkt, pktStart, dataID >> 8);
			return pktOff;
		}	
		//************************************************************************************************
		public int AddData(byte[] data, int dataStart, int dataLen, byte[] pkt, int pktStart)
		{
			// Copies dataLen bytes from dataStart and returns the offset after them; a destination
			// that is too short returns G.ERR_ARRAY_INDEX with nothing copied and no ERR message
			// set.
			int pktOff = pktStart;
            if (pkt.Length < pktStart + dataLen)
                return G.ERR_ARRAY_INDEX;
			for (int i = dataStart; i < dataStart + dataLen; i++)
				pkt[pktOff++] = data[i];
			return pktOff;
		}
        //*******************************************************************************************************************
		public int AddPeripheralPkt(int VC, int standard, int pktType,
		    byte[] hdrArgs, int hdrArgsLen, byte[] pkt, int pktStart)
		{
			// For DSI types 0x10 and 0x20 the final type comes from the argument count. Zero or
			// one argument adds 1, exactly two add 2, and more than two switch to 0x1A or 0x1C.
			// Example: 0x20 with two arguments becomes 0x22. Other standards and types pass
			// through unchanged.
			if (standard == G.DSI_STD && pktType == 0x10)
			{
				if (hdrArgsLen <= 2)
					if (hdrArgsLen == 2)
						pktType += 0x02;
					else
						pktType += 0x01;
				else
					pktType = 0x1A;
			}
			if (standard == G.DSI_STD && pktType == 0x20)
			{
				if (hdrArgsLen <= 2)
					if (hdrArgsLen == 2)
						pktType += 0x02;
					else
						pktType += 0x01;
				else
					pktType = 0x1C;
			}
			// BuildDataID gets the adjusted type with the original count; AddShortPkt then writes
			// a long packet when there are more than two arguments.
			int dataID = BuildDataID(VC, standard, pktType, hdrArgsLen);
			if (dataID < 0)
				return dataID;
			return AddShortPkt(dataID, hdrArgs, hdrArgsLen, pkt, pktStart);
		}
		//*******************************************************************************************************************
		public int AddShortPkt(int VC, int standard, int pktType, byte[] hdrArgs, int hdrArgsLen, byte[] pkt, int pktStart)
		{
			// A DSI type 0x03 with more than two arguments is sent as type 0x29, and the overload
			// below turns it into a long packet carrying the arguments.
			if (standard == G.DSI_STD && pktType == 0x03 && hdrArgsLen > 2)
				pktType = 0x29;

			int dataID = BuildDataID(VC, standard, pktType, hdrArgsLen);
			if (dataID < 0)
				return dataID;
			return AddShortPkt(dataID, hdrArgs, hdrArgsLen, pkt, pktStart);
		}
		//************************************************************************************************
		public int AddShortPkt(int dataID, byte[] hdrArgs, int hdrArgsLen, byte[] pkt, int pktStart)
		{
			// More than two arguments cannot fit the two parameter bytes, so they become an
			// unscrambled long packet with hdrArgs as payload. Otherwise unused parameter bytes
			// are zero: one argument 0x36 gives param1 0x36 and param2 0.
			if (hdrArgsLen > 2)
				return AddLongPkt(dataID, hdrArgs, 0, hdrArgsLen, false, pkt, pktStart);
			if (pkt.Length < pktStart + m_pktHdrOvh)
				return G.ERR_ARRAY_INDEX;
			int param1 = (hdrArgsLen < 1) ? 0 : hdrArgs[0];
			int param2 = (hdrArgsLen < 2) ? 0 : hdrArgs[1];
			return AddPktHdr(dataID, param1, param2, pkt, pktStart);
		}
		//************************************************************************************************
		public int ParseParms(string s, int startInx, ref byte[] parms, ref int pInx)
		{
			// Appends bytes at parms[startInx + pInx] and advances pInx, so successive calls
			// extend one list; parms is resized when the new tokens would not fit. Example: "18,
			// 7" with pInx 0 stores 18 and 7 and leaves pInx at 2. A null string resets pInx to 0
			// and succeeds.
			int val = 0;
			string[] tokens;
			char[] delims = { ' ', '\t', ',' };
			if (s == null)
			{
				pInx = 0;
				return 0;
			}
			tokens = s.Split(delims, System.StringSplitOptions.RemoveEmptyEntries);
			if (startInx + pInx + tokens.Length > parms.Length)
				System.Array.Resize(ref parms, startInx + pInx + tokens.Length);
			for (int i = 0; i < tokens.Length; i++)
			{
				// Each value must parse and lie in 0 to 255; at the first bad token, bytes already
				// stored stay in parms and pInx still counts them.
				if (!BelriTia.Util.ParseIntRadix(tokens[i], 0, ref val))
				{
					ERR.m_errorMsg = string.Format("Error: can't parse parameter {0} ({1})", i + 1, s);
					ERR.m_errorCode = G.ERR_FAIL;
					return ERR.m_errorCode;
				}
				if (val < 0 || val > 255)
				{
					ERR.m_errorMsg = string.Format("Error: parameter {0} is out-of-range ({1})", i + 1, tokens[i]);
					ERR.m_errorCode = G.ERR_FAIL;
					return ERR.m_errorCode;
				}
				parms[startInx + pInx++] = (byte)val;
			}
			return 0;
		}
		//************************************************************************************************
		public int ParseHexByteToken(string token, string baseErr, string lineLoc, ref byte dataByte)
		{
			// Values above 0xFF are rejected; the message joins baseErr, the reason and lineLoc,
			// so it names the file, the line number and the line text.
			int tokenVal = 0;
			if (!BelriTia.Util.ParseHexInt(token, ref tokenVal))
			{
				ERR.m_errorMsg = baseErr + string.Format("\nInvalid hex value: {0}\n", token) + lineLoc;
				ERR.m_errorCode = G.ERR_FAIL;
				return ERR.m_errorCode;
			}
			if (tokenVal > 0xff)
			{
				ERR.m_errorMsg = baseErr + string.Format("\nHex value too large: {0}\n", token) + lineLoc;
				ERR.m_errorCode = G.ERR_FAIL;
				return ERR.m_errorCode;
			}
			dataByte = (byte)tokenVal;
			return 0;
		}
		//************************************************************************************************
		public int ReadHexFile(string hexFn, FileCmdSysState fileCmdSysState, ref bool ASCIISyntax, ref bool fileCmdSyntax, ref bool internalFile,
								ref byte[] data, int startOff)
		{
			// A path that is neither an internal file nor an ASCII file returns G.OK with both
			// syntax flags false and data untouched; ReadPayloadFile then reads it as raw binary.
			int hexBufInx = 0;
			string[] lines;
			int lineIndex;
			ASCIISyntax = false;
			fileCmdSyntax = false;
			internalFile = BelriTia.FileIO.IsInternalFile(hexFn);
			if (!internalFile && !BelriTia.FileIO.IsASCIIFile(hexFn))
			{
				return G.OK;
			}
			string[] file;
			// For an internal file hexFn holds the text itself rather than a path; line endings
			// are normalised and a whitespace-only last line is added before splitting.
			if (internalFile)
				file = (hexFn.Replace("\r\n", "\n") + " \n ").Split('\n');
			else
			{
				file = BelriTia.FileIO.SplitFileByLine(hexFn);
				if (file == null)
					return G.ERR_FAIL;
			}
			//! First, look for either the syntax command at the beginning of the file, or the syntax
			//! specifier.  Look in either order.
			for (lineIndex = 0; lineIndex < file.Length; lineIndex++)
			{
				// Text after "//" is dropped before tokenising. "#ASCII" or "#" followed by
				// "ASCII" selects hex-ASCII mode, and a first token of exactly "#" ends the scan
				// in FileCmd mode. A token that is not an integer returns at once as if binary.
				// Lines of integers only are passed over, so a file with no "#" line ends in
				// FileCmd mode.
				string hexLine = file[lineIndex];
				int start = hexLine.IndexOf("//");
				if (start >= 0)
				{
					hexLine = hexLine.SafeBeginString(start);
				}
				lines = BelriTia.FileIO.SplitLineIntoTokens(hexLine, true);
				if (lines.Length >= 1)
				{
					if (lines[0] == "#ASCII" || (lines.Length > 1 && lines[0] == "#" && lines[1] == "ASCII"))
					{
						ASCIISyntax = true;
						break;
					}
					else if (lines[0] == "#")
						break;
					else
						for (int i = 0; i < lines.Length; i++)
						{
							int j = 0;
							if (!BelriTia.Util.ParseIntRadix(lines[i], ref j))
								return G.OK;
						}
				}
			}
			// FileCmd mode hands the whole file to m_phyData, takes data from
			// FileCmdGetPayloadBuffer at startOff, and returns the status of AddFileCmdTopLevel.
			fileCmdSyntax = !ASCIISyntax;
			if (fileCmdSyntax)
			{
				bool legacyFormat = false;
				int ret = m_phyData.AddFileCmdTopLevel(hexFn, fileCmdSysState, true, ref legacyFormat);
				data = m_phyData.FileCmdGetPayloadBuffer(startOff);
				return ret;
			}
			else
				lineIndex++;	//In Hex-Ascii-mode, increment past the syntax specifier line
			// Bytes are stored from startOff on, leaving the leading bytes zero for the caller to
			// fill. The buffer starts at 10000 bytes, doubles whenever it is full, and is trimmed
			// to the bytes written at the end.
			hexBufInx = startOff;
			data = new byte[10000];
			for (; lineIndex < file.Length; lineIndex++)
			{
				// Every token on a data line must be a single hex byte; empty lines and lines
				// whose first token starts with "//" are skipped, and the first bad token ends the
				// read with a message built from these two strings.
				string baseErr = String.Format("Error parsing file {0} at line {1}:", hexFn, (lineIndex + 1).ToString());
				string lineLoc = String.Format("\"{0}\"", file[lineIndex]);
				lines = BelriTia.FileIO.SplitLineIntoTokens(file[lineIndex], true);
				if (lines.Length == 0 || lines[0].StartsWith("//"))
					continue;
				for (int i = 0; i < lines.Length; i++)
				{
					if (hexBufInx == data.Length)
						System.Array.Resize(ref data, 2 * data.Length);
					if (ParseHexByteToken(lines[i], baseErr, lineLoc, ref data[hexBufInx++]) < 0)
						return ERR.m_errorCode;
				}
			}
			System.Array.Resize(ref data, hexBufInx);
			return G.OK;
		}
        //************************************************************************************************
        public FrameData GetCachedFrame()
		{
			return m_frameData;
		}

        //************************************************************************************************
        public int ReadAndCacheImageFile(string fileName, int dstPixFormat)
        {
            // Only BMP or JPG files with a non-negative target format are loaded; anything else
            // returns G.OK with the cache unchanged. The file is decoded again only when the
            // format or file name differs from the cached ones, or the file is newer than
            // lastModifiedTime, so repeated calls for an unchanged file skip the read.
            if (dstPixFormat >= 0)
                if (FrameConvert.IsBMPOrJPG(fileName))
                {
                    DateTime modTime;
                    if (BelriTia.FileIO.FileModifiedDate(fileName, out modTime) < 0)
                        return G.ERR_FILE;
                    if (m_frameData.videoFormat != dstPixFormat || m_frameData.srcFileName != fileName || modTime > m_frameData.lastModifiedTime)
                    {
                        m_frameData.videoFormat = dstPixFormat;
                        // videoFormat is stored before the read, which is given m_frameData;
                        // srcFileName is updated only after a successful read.
                        int readRet = FrameConvert.ReadBMPOrJPG(m_frameData, fileName, true);
                        if (readRet < 0)
                            return readRet;
                        m_frameData.srcFileName = fileName;
                    }
                }
            return G.OK;
        }
        //*******************************************************************************************************************
		public int ReadPayloadFile(Cmd cmd, ArgList argList, int standard, FileCmdSysState fileCmdSysState, ref byte[] payloadBuf)
		{
			bool internalFile = false;
			int ret = 0;
			int cmdCode = 0;
			payloadBuf = new byte[1];
			try
			{
				// For DSI command 0x39 the DCS command byte goes at index 0. Each payload source
				// below writes from dcsCmdLen on to leave that byte free, and it is filled in at
				// the end.
				if (standard == G.DSI_STD && cmd.cmdDef.cmdCode == 0x39)
				{
					cmdCode = cmd.dcsCmdDef.DCSCmd;
				}
				int dcsCmdLen = cmdCode != 0 ? 1 : 0;
				if (cmd.payload != null)
				{
					// An inline payload is used as is when no segment is set and no DCS byte is
					// needed. Otherwise the segment, or the whole payload when payloadSegLen is 0
					// or less, is copied after the DCS byte. Example: offset 10 and length 20 with
					// a DCS byte give a 21-byte buffer.
					if (cmd.payloadSegLen <= 0 && cmdCode == 0)
						payloadBuf = cmd.payload;
					else
					{
						int segOff = cmd.payloadSegLen <= 0 ? 0 : cmd.payloadSegOff;
						int segLen = cmd.payloadSegLen <= 0 ? cmd.payload.Length : cmd.payloadSegLen;
						if (segOff + segLen > cmd.payload.Length)
							return ERR.RErr(G.ERR_FAIL, "Payload buffer index out-of-bounds for Cmd: " + cmd.name);
						payloadBuf = new byte[segLen + dcsCmdLen];
						System.Array.Copy(cmd.payload, segOff, payloadBuf, dcsCmdLen, segLen);
					}
				}
				else
				{
					// Names starting with CONST or INCR, in any case, are generated patterns
					// rather than files: CONST_4_170 gives four bytes of 170, and INCR_300 gives 0
					// to 255 and then 0 to 43.
					if (cmd.fileName == null || cmd.fileName == "")
						return ERR.RErr(G.ERR_FILE_OPEN, string.Format("Error: null filename"));
					else if (cmd.fileName.ToUpper().StartsWith("CONST"))
					{
						string[] parts = cmd.fileName.Split('_');
						if (parts.Length != 3)
							return ERR.RErr(G.ERR_FILE_OPEN, string.Format("Error: unknown test pattern: " + cmd.fileName));
						int numPayloads = 0;
						if (!BelriTia.Util.ParseInt(parts[1], ref numPayloads))
							return ERR.RErr(G.ERR_FILE_OPEN, string.Format("Error: unknown test pattern: " + cmd.fileName));
						int constVal = 0;
						if (!BelriTia.Util.ParseInt(parts[2], ref constVal))
							return ERR.RErr(G.ERR_FILE_OPEN, string.Format("Error: unknown test pattern: " + cmd.fileName));
						payloadBuf = new byte[dcsCmdLen + numPayloads];
						for (int i = dcsCmdLen; i < dcsCmdLen + numPayloads; i++)
							payloadBuf[i] = (byte)constVal;
					}
                    else if (cmd.fileName.ToUpper().StartsWith("INCR"))
                    {
                        string[] parts = cmd.fileName.Split('_');
                        if (parts.Length != 2)
                            return ERR.RErr(G.ERR_FILE_OPEN, string.Format("Error: unknown test pattern: " + cmd.fileName));
                        int numPayloads = 0;
                        if (!BelriTia.Util.ParseInt(parts[1], ref numPayloads))
                            return ERR.RErr(G.ERR_FILE_OPEN, string.Format("Error: unknown test pattern: " + cmd.fileName));
                        payloadBuf = new byte[dcsCmdLen + numPayloads];
                        for (int i = dcsCmdLen; i < dcsCmdLen + numPayloads; i++)
                           payloadBuf[i] = (byte)((i-dcsCmdLen) & 0xff);
                    }
					else
					{
						bool ASCIISyntax = false, fileCmdSyntax = false;
						// Hex-ASCII and FileCmd files are parsed here; when ReadHexFile finds
						// neither syntax it leaves both flags false and the file is read as raw
						// bytes below.
						ret = ReadHexFile(cmd.fileName, fileCmdSysState, ref ASCIISyntax, ref fileCmdSyntax, ref internalFile, ref payloadBuf, dcsCmdLen);
						if (ret < 0)
						{
							string errFile = internalFile ? "internalFile" : cmd.fileName;
							if (ASCIISyntax)
								return ERR.RErr(ret, "ReadPayloadFile: error parsing ASCII file for Cmd " + errFile + "\n" + ERR.m_errorMsg);
							else if (fileCmdSyntax)
								return ERR.RErr(ret, "ReadPayloadFile: error parsing FileCmd syntax for Cmd " + errFile + "\n" + ERR.m_errorMsg);
							else
								return ret;
						}

						if (ASCIISyntax == false && fileCmdSyntax == false)
						{

                            // For command code 10 a non-binary file is turned into a payload by
                            // GenPPSFromFile, and that result is returned directly, so no DCS byte
                            // is written on this path.
                            if (cmd.cmdDef.cmdCode == 10)	//Picture Parameter Set-type command 
                            {
                                string fileName = (cmd.fileName == null) ? "RAMP" : cmd.fileName;
                                BelriTia.FrameFileInfo ffi = new BelriTia.FrameFileInfo();
                                ffi.ParseFileType(fileName, false, false);
                                if (!ffi.m_isBinary)	//if it isn't binary, then it is ASCII:
                                {
                                    if (GenPPSFromFile == null)
                                        return ERR.RErr(G.ERR_FAIL, "ReadPayloadFile: can't generate PPS from file (null delegate)");
                                    return GenPPSFromFile(fileName, ref payloadBuf);
                                }
                            }
							int payloadFileLen = BelriTia.FileIO.FileLen(cmd.fileName);
							if (payloadFileLen <= 0)
								return ERR.RErr(G.ERR_FILE_OPEN, "Error: nonexistent or zero-length file " + cmd.fileName);
							// Raw file contents plus the DCS byte must stay below 65536 bytes so
							// the length fits a 16-bit word count.
							if (payloadFileLen + dcsCmdLen >= 65536)
								return ERR.RErr(G.ERR_FAIL, "Payload length to long for Cmd: " + cmd.name + " (" + payloadFileLen.ToString() + " bytes)");
							payloadBuf = new byte[payloadFileLen + dcsCmdLen];
							ret = BelriTia.FileIO.FileReadBytes(cmd.fileName, 0, payloadBuf, dcsCmdLen, payloadFileLen);
							if (ret < 0)
								return ERR.RErr(ret, string.Format("Error: can't read file {0}", cmd.fileName));
						}
					}
				}
				// Done last because every branch above allocates a new payloadBuf with index 0
				// left free.
				if (cmdCode != 0)
					payloadBuf[0] = (byte)cmdCode;
			}
			catch
			{
				// Any exception in the block is reported as one general read/parse error naming
				// the file, or "internalFile" for inline text.
				string errFile = internalFile ? "internalFile" : cmd.fileName;
				return ERR.RErr(G.ERR_FAIL, "ReadPayloadFile: error reading/parsing payload (" + errFile + ")");
			}
			return G.OK;
		}
		//************************************************************************************************
		public int BuildPkt(Cmd cmd, ArgList argList, int standard, bool scramble, FileCmdSysState fileCmdSysState,
			out byte[] pkt, ref int dataID, ref int wordCount, ref int ECC, ref int checkSum)
		{
			// Buffer size depends on the branch. With an inline payload it is the payload length
			// plus 2000 spare bytes. With a file payload it is 65536 + 6, room for a payload under
			// 65536 bytes plus header and CRC. Otherwise it is WordCount[15:0] plus 2000.
			pkt = null;
			if (cmd.cmdDef.enableFn)
			{
				if (cmd.payload != null)
					pkt = new byte[2000 + cmd.payload.Length];	//Note, need extra buffer in case cmd is "Escape"
				else
					pkt = new byte[65536+6];
			}
			else
			{
				int pktLen = argList.ParseIntRadixArg("WordCount[15:0]", 0);
				if (pktLen >= 65536)
					return ERR.RErr(G.ERR_BIG_DESCAMBLE, "Error packet WordCount is greater than 64 KB: " + pktLen.ToString());
				pkt = new byte[pktLen + 2000];
			}
			return BuildPkt(cmd, argList, standard, scramble, fileCmdSysState, pkt, 0, ref dataID, ref wordCount, ref ECC, ref checkSum);
		}
		//************************************************************************************************
		public int BuildPkt(Cmd cmd, ArgList argList, int standard, bool scramble, FileCmdSysState fileCmdSysState, 
			byte[]pkt, int pktStart)
		{
			int dataID = 0, wordCount = 0, ECC = 0, checkSum = 0;
			return BuildPkt(cmd, argList, standard, scramble, fileCmdSysState, pkt, pktStart, ref dataID, ref wordCount, ref ECC, ref checkSum);
		}
		//************************************************************************************************
		public int BuildPkt(Cmd cmd, ArgList argList, int standard, bool scramble, FileCmdSysState fileCmdSysState, 
			byte[] pkt, int pktStart, ref int dataID, ref int wordCount, ref int ECC, ref int checkSum)
		{
			bool wordCountNotNeeded = true;
			int pktOffs = pktStart;
			int parmCnt = 0;
			int val = 0;
			byte[] parms = new byte[200];
			// The command code, cut to a byte, doubles as the packet type except for 0xfc and
			// 0xf3, which take their data ID from the first argument later. Each of dataID,
			// wordCount, ECC and checkSum starts at -1, or at its custom value when the matching
			// hdrSetFlags bit is set.
			byte cmdCode = (byte)cmd.cmdDef.cmdCode;
			byte[] payloadBuf = null;
			dataID = -1;
			if (cmdCode != 0xfc && cmdCode != 0xf3)
				dataID = cmdCode;
			if ((cmd.hdrSetFlags & G.SET_DATA_ID) != 0)
				dataID = cmd.customDataID;
			wordCount = -1;
			if ((cmd.hdrSetFlags & G.SET_WORD_COUNT) != 0)
				wordCount = cmd.customWordCount;
			ECC = -1;
			if ((cmd.hdrSetFlags & G.SET_ECC) != 0)
				ECC = cmd.customECC;
			checkSum = -1;
			if ((cmd.hdrSetFlags & G.SET_CHECK_SUM) != 0)
				checkSum = cmd.customCRC;
            int VC = 0;
			argList.ParseIntRadixArg("VC", false, ref VC);
			// Command 0xFE writes no bytes and returns G.OK with dataID -1.
			if (cmd.cmdDef.cmdCode == 0xFE)
			{
				dataID = -1;
				return G.OK;
			}

            // These four command and standard pairs send a long packet of WordCount zero bytes;
            // WordCount must be below 65536.
            if ((standard == G.DSI_STD && ((cmd.cmdDef.cmdCode == 0x09) || (cmd.cmdDef.cmdCode == 0x19))) ||
                (standard == G.CSI_STD && ((cmd.cmdDef.cmdCode == 0x10) || (cmd.cmdDef.cmdCode == 0x11))))
			{
				if ((argList.ParseIntRadixArg("WordCount[15:0]", ref wordCount) < 0))
					return ERR.m_errorCode;
                if (wordCount >= 65536)
                    return ERR.RErr(G.ERR_BIG_DESCAMBLE, "Error packet WordCount is greater than 64 KB: " + wordCount.ToString());
                payloadBuf = new byte[wordCount];
				pktOffs = AddLongPkt(VC, standard, dataID, payloadBuf, 0, payloadBuf.Length, false, pkt, pktOffs);
			}
            else if (cmd.cmdDef.enableFn)       //This is for payload read out commands
            {
                if (ReadPayloadFile(cmd, argList, standard, fileCmdSysState, ref payloadBuf) < 0)
                    return ERR.m_errorCode;
                if (cmdCode == 0xf3)
                {
                    if (argList.ParseIntRadixArg(0, ref val) < 0)
                        return ERR.m_errorCode;
                    dataID = val & 0x3f;  //...and just rip that header back in there.
                    VC = (val >> 6);
                }
                pktOffs = AddLongPkt(VC, standard, dataID, payloadBuf, 0, payloadBuf.Length, false, pkt, pktOffs);
			}
			else
			{
				// DSI types 0x03 and 0x04 take their bytes from the text of the second argument;
				// AddShortPkt turns 0x03 with more than two bytes into type 0x29.
				if (standard == G.DSI_STD && (cmdCode == 0x03 || cmdCode == 0x04))
				{
					if (ParseParms(cmd.argVals[1], 0, ref parms, ref parmCnt) < 0)
						return ERR.m_errorCode;
					pktOffs = AddShortPkt(VC, standard, cmdCode, parms, parmCnt, pkt, pktOffs);
				}
				else if ((standard == G.DSI_STD && cmdCode == 0x10) || cmdCode == 0x20)
				{
					if (ParseParms(cmd.argVals[1], 0, ref parms, ref parmCnt) < 0)
						return ERR.m_errorCode;
					pktOffs = AddPeripheralPkt(VC, standard, cmdCode, parms, parmCnt, pkt, pktOffs);
				}
				else if (standard == G.DSI_STD && (cmdCode == 0x05 || cmdCode == 0x06 || cmdCode == 0x39))
				{
					if (argList.ParseIntRadixArg("DCSCmd[7:0]", ref val) < 0)
						return ERR.m_errorCode;
					parms[parmCnt++] = (byte)val;
					if (cmd.dcsCmdDef == null)
					{
						ERR.m_errorMsg = "Error: DCSCmdDesc is null";
						return G.ERR_FAIL;
					}
					for (int i = cmd.cmdDef.argCnt; i < cmd.cmdDef.argCnt + cmd.dcsCmdDef.argCnt; i++)
					{
						Arg arg = argList[i];
						if (arg.m_name == "Params[]")
						{
							if (ParseParms(arg.m_value, 0, ref parms, ref parmCnt) < 0)
								return ERR.m_errorCode;
						}
						else
						{
							if (argList.ParseIntRadixArg(i, ref val) < 0)
								return ERR.m_errorCode;
							if (arg.m_name.EndsWith("[15:0]"))
								parms[parmCnt++] = (byte)((val >> 8) & 0xff);
							parms[parmCnt++] = (byte)(val & 0xff);
						}
					}
					pktOffs = AddShortPkt(VC, standard, cmdCode, parms, parmCnt, pkt, pktOffs);
				}
				else if (cmdCode == 0xfc || cmdCode == 0xf3)
				{
					if (argList.ParseIntRadixArg(0, ref val) < 0)
						return ERR.m_errorCode;
					dataID = val;
					if (cmd.payload == null)
					{
						if (cmdCode == 0xfc)
						{
							if (ParseParms(argList[1].m_value, 0, ref parms, ref parmCnt) < 0)
								return ERR.m_errorCode;
						}
						else
						{
							parms = new byte[0];
							parmCnt = 0;
						}
					}
					else
					{
						parms = cmd.payload;
						parmCnt = parms.Length;
					}
					if (cmdCode == 0xf3)
						pktOffs = AddLongPkt(dataID, parms, 0, parmCnt, false, pkt, pktOffs);
					else
						pktOffs = AddShortPkt(dataID, parms, parmCnt, pkt, pktOffs);
				}
				else
				{
					// Other commands build a short packet from arguments 1 upward, each as its low
					// byte followed, for [15:0] names, by the high byte, the reverse of the DCS
					// order. DSI type 0x08 instead uses two fixed 0x0f bytes.
					if (standard == G.DSI_STD && cmd.cmdDef.cmdCode == 0x08)
					{
						parms[parmCnt++] = 0x0f;
						parms[parmCnt++] = 0x0f;
					}
					else
						for (int i = 1; i < cmd.cmdDef.argCnt; i++)
						{
							if (argList.ParseIntRadixArg(i, ref val) < 0)
								return ERR.m_errorCode;
							parms[parmCnt++] = (byte) (val & 0xff);
							if (argList[i].m_name.EndsWith("[15:0]"))
								parms[parmCnt++] = (byte) ((val >> 8) & 0xff);
						}
					pktOffs = AddShortPkt(VC, standard, cmdCode, parms, parmCnt, pkt, pktOffs);
				}
			}
			// A negative offset from any builder is returned before the post-processing below.
			if (pktOffs < 0)
				return pktOffs;
			// Bit-error injection XORs errByteMask into one byte when errByteOff lies inside the
			// packet just built. It runs before the read-back and scrambling, so the reported
			// header fields show the altered bytes.
			if ((cmd.hdrSetFlags & G.SET_BIT_ERR) != 0)
			{
				int totLen = pktOffs - pktStart;
				if (cmd.errByteOff < totLen)
					pkt[pktStart + cmd.errByteOff] ^= (byte)cmd.errByteMask;
			}
			// For commands that are neither video nor write-memory, the header fields are read
			// back from the bytes, and custom ECC, word count and CRC are written over the
			// computed ones. The data ID gets the top two ECC-byte bits at bit 8 and up, mirroring
			// the dataID >> 8 that AddPktHdr hands to ComputeECC. ECC keeps the low six bits.
			if (wordCountNotNeeded && !IsVideoCmd(cmd, G.m_pgForm.m_standard) && !cmd.IsWriteMemCmd(G.m_pgForm.m_standard))
			{
				//! Read out the packet header in case it was overriden via the "Custom" fields:
				int dt = pkt[pktStart + 3] >> 6;
				dataID = pkt[pktStart] | dt << 8;
				if ((cmd.hdrSetFlags & G.SET_ECC) != 0)
					pkt[pktStart + 3] = (byte)cmd.customECC;
				ECC = pkt[pktStart+3] & 0x3F;
                // Only packets longer than the four header bytes carry a word count and CRC, both
                // low byte first: header bytes 0x2C, 0x01 read back as 300, and a custom CRC of
                // 0x1234 is stored as 0x34 then 0x12 in the last two bytes.
                if (pktOffs - pktStart > 4)
				{
					if ((cmd.hdrSetFlags & G.SET_WORD_COUNT) != 0)
					{
						pkt[pktStart + 2] = (byte)((cmd.customWordCount >> 8) & 0xff);
						pkt[pktStart + 1] = (byte)(cmd.customWordCount & 0xff);
					}
					wordCount = (pkt[pktStart + 2] << 8) + pkt[pktStart + 1];
					if ((cmd.hdrSetFlags & G.SET_CHECK_SUM) != 0)
					{
						pkt[pktOffs - 1] = (byte)((cmd.customCRC >> 8) & 0xff);
						pkt[pktOffs - 2] = (byte)(cmd.customCRC & 0xff);
					}
					checkSum = (pkt[pktOffs - 1] << 8) + pkt[pktOffs - 2];
				}
			}
			// Scrambling runs last so it covers any overridden CRC bytes; it starts after the four
			// header bytes at pktStart, which stay as written.
			if (scramble & G.m_pgForm.m_isDSI)
				BelriTia.MIPISupport.ScrambleDSIPkt(ref pkt, pktStart + 4, pktOffs);

			return pktOffs;
		}
	}
}
