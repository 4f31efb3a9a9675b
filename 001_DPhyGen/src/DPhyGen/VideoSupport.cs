/*
 * Precomputes, for one video link, the serializer UI budget of a line and of its blanking, plus
 * the blanking payload that fits in it, and compiles short and blanking packets into HS bursts.
 * Init must run first. It builds its own FrameTiming, halves the horizontal timing in split-image
 * mode and stores the PHY and packet objects. It then derives the budgets through the conversion
 * helpers, which all go through m_phyData and m_dphyPkt, and returns 0 or a negative code from
 * ERR.RErr. Both Compile methods build a packet in m_pktBuf at offset 0 and pass it to m_phyData
 * as one burst.
 */
namespace DPhyGen
{
	using System;

	public class VideoSupport
	{
		/// <summary>
		/// Blanking mode values; Init tests HSyncBlankMode against 2, the value of HS_BLANK_MODE.
		/// </summary>
		public const int AUTO_BLANK_MODE = 0;
		public const int LP11_BLANK_MODE = 1;
		public const int HS_BLANK_MODE = 2;

		public const int SEG_SYNC = 0;
		public const int SEG_HBP = 1;
		public const int SEG_HFP = 2;
		public const int SEG_VBLANK = 3;
		public const int SEG_VBLANK_INTERLACE1 = 4;
		public const int SEG_VBLANK_INTERLACE2 = 5;
		public const int SEG_CNT = 6;

		public int m_VC;
		public int m_standard;
		public bool m_DSIScrambling;

		public bool m_CSIScrambling; /* Currently always 0 */
		public bool m_autoSendPPS;

		public int m_dupFrameCnt = 1;

		public int[] m_implSegBlankMode = new int[SEG_CNT];

		public int[] m_segBlankBytes = new int[SEG_CNT];

		public bool[] m_implSegClkOnOff = new bool[SEG_CNT];  
		public int[] m_segSerUIInLP11 = new int[SEG_CNT];

		/*
		 * For DSC, indicates the number of compressed chunks
		 * in each scan-line
		 */
		public int m_dscPktsPerLine = 1;

		/*
		 * Other helper values that can be precomputed
		 * when initializing.
		 */
		public int m_bitsPerPix;
		public int m_firstActLineInx;
		public int m_firstVFPLineInx;
		public int m_lineSerUI;
		public int m_shortPktBurstSerUI;
		public int m_clkOnOffSerUI;
		public int m_actPayloadBytes;

		/// <summary>
		/// Blanking long-packet payload bytes that fit in horizontal blanking, with and without
		/// room for one more short packet. The value is negative when even the packet overhead does
		/// not fit.
		/// </summary>
		public int m_hblankPayloadBytesWithFSFE;
		public int m_hblankPayloadBytes;
		public int m_hblankSerUIWithFSFE;
		public int m_hblankSerUI;
		public int m_vblankSerUI;
		public bool m_clkOnOffDuringVBlank;

		public bool m_clkOnOffDuringHBlank;
		public bool m_interlaced;
		public int m_realUIPerLine; 

		public bool m_isDSC;

		public int m_dscPayloadLen;

		public byte[] m_pktBuf;

		/*
		 * Current frame ndx information.
		 */
		public FrameData m_frameData;
		public FrameTiming m_frameTiming;
		public int m_frameInx;
		public int m_lineInx;
		public int m_actLineInx;
		public DPhyData m_phyData;
		public DPhyPkt m_dphyPkt;
		public int m_subLinkInx;

		/*
		 * Precompute manipulations required for syncs and blank.
		 * Store as universal variables, so no overhead at runtime.
		 */
		public int Init(int standard, bool DSIScrambling, bool autoSendPPS, int bitsPerPixel, int activeBytesPerLine,
			FrameTiming timing, DPhyData phyData, DPhyPkt dphyPkt, int subLinkInx)
		{
			m_standard = standard;
			// Only standard 0 may scramble; any other standard forces it off.
			if (standard != 0)
			{
				m_DSIScrambling = false;
			}
			else
			{
				m_DSIScrambling = DSIScrambling;
			}
			m_autoSendPPS = autoSendPPS;
			m_VC = timing.GetVirtChan();

			// Halving changes only m_frameTiming, while timing is still read below for full-width
			// values.
			m_frameTiming = new FrameTiming(timing);
			if (m_frameTiming.SplitImageMode())
			{
				if (m_standard == 0)
				{
					if ((m_frameTiming.HSyncPix & 1) == 1)
						return ERR.RErr(-108, "Error: HSync must be even in a split-image mode using dual instruments");
					if ((m_frameTiming.HBackPorchPix & 1) == 1)
						return ERR.RErr(-108, "Error: HBackPorch must be even in a split-image mode using dual instruments");
					if ((m_frameTiming.HFrontPorchPix & 1) == 1)
						return ERR.RErr(-108, "Error: HFrontPorch must be even in a split-image mode using dual instruments");
					m_frameTiming.HSyncPix /= 2;
					m_frameTiming.HBackPorchPix /= 2;
					m_frameTiming.HFrontPorchPix /= 2;
				}
				else
				{
					// Other standards fold all horizontal blanking into HSync. With HTotal 2200
					// and HActive 1920, cnt is 280, so HSync becomes 140 and both porches 0; after
					// the halving below, HActive is 960 and HTotal 1100.
					int cnt = timing.HTotalPix - timing.HActivePix;
					if ((cnt & 1) == 1)
					{
						return ERR.RErr(-136, "Error: HBlanking (HSync + HBP + HFP) must be even in a split-image mode using dual instruments");
					}
					m_frameTiming.HSyncPix = cnt / 2;
					m_frameTiming.HBackPorchPix = 0;
					m_frameTiming.HFrontPorchPix = 0;
				}
				if ((m_frameTiming.HActivePix & 1) == 1)
					return ERR.RErr(-136, "Error: HActive must be even in a split-image mode using dual instruments");
				m_frameTiming.HActivePix /= 2;
				m_frameTiming.HTotalPix /= 2;
				m_frameTiming.pixClk /= 2;
			}
			m_phyData = phyData;
			m_dphyPkt = dphyPkt;
			m_bitsPerPix = bitsPerPixel;
			m_dupFrameCnt = timing.dupFrameCnt;
			m_subLinkInx = subLinkInx;

			// Scratch buffer shared by both Compile methods, always written from offset 0.
			m_pktBuf = new byte[500000];

			// One line budget in serializer UI, measured as an HS burst of HTotal pixels; the
			// blanking budgets are carved out of it.
			m_lineSerUI = SerUIFromPix(m_frameTiming.HTotalPix);
			m_shortPktBurstSerUI = SerUIInHSBurst(0);
			m_clkOnOffSerUI = phyData.ClkOnOffSerUI();

			int HFP = m_frameTiming.HFrontPorchPix;
			int HSync = m_frameTiming.HSyncPix;
			int HBP = m_frameTiming.HBackPorchPix;
			m_actPayloadBytes = activeBytesPerLine;

			int lastVBlankLine = m_frameTiming.VSyncLines + m_frameTiming.VBackPorchLines + m_frameTiming.VFrontPorchLines;
			if (m_standard == 1)
			{

				if (lastVBlankLine < 2)
					return ERR.RErr(-1, "Error: Vertical blanking must have at least 2 lines");

				// With VSync 3, VBP 2, VFP 5 and VTotal 750, the first active line is 9 and the
				// first VFP line is 749.
				m_firstActLineInx = lastVBlankLine - 1;
				m_firstVFPLineInx = m_frameTiming.VTotalLines - 1;
				// Each vertical blanking line carries a long packet as large as an active line.
				// Whatever that burst leaves of the line budget becomes the horizontal blanking.
				int vblankPayloadBytes = activeBytesPerLine;

				/* 
				* CSI DSI - check that we can support the desired
				* LP11 blanking.
				*/
				int vblankHeaderAndPayloadPixCnt = SerUIInHSBurst(vblankPayloadBytes);
				m_hblankSerUI = m_lineSerUI - vblankHeaderAndPayloadPixCnt;
				if (timing.useLSLE)
				{
					/*
					 * LS+LE should not intersect the blanking
					 */
					m_hblankSerUI -= 2 * m_shortPktBurstSerUI;
				}
              
				m_hblankSerUIWithFSFE = m_hblankSerUI - m_shortPktBurstSerUI;
				int eotSerUI = m_phyData.SOTEOTSerUI();
				// To get payload capacity, remove the SOT/EOT time, truncate to whole HS bytes,
				// then remove the long packet overhead.
				int payloadSerUI = m_hblankSerUI - eotSerUI;
				int payloadBytes = HSBytesFromSerUI(payloadSerUI);
				m_hblankPayloadBytes = payloadBytes - m_dphyPkt.m_longPktOvh;
				payloadSerUI = m_hblankSerUIWithFSFE - eotSerUI;
				payloadBytes = HSBytesFromSerUI(payloadSerUI);
                m_hblankPayloadBytesWithFSFE = payloadBytes-m_dphyPkt.m_longPktOvh;

				/*
				 * Reduce HBlank region to accommodate clk-on-off overhead.
				 * The overhead has to be moved to a separate segment.
				 */
				if (m_frameTiming.turnClkOnOffDuringLP11)
				{
					// Clock on/off is used only if its overhead fits strictly inside the smaller
					// WithFSFE budget; it is then taken out of both budgets.
					m_clkOnOffDuringHBlank = m_clkOnOffSerUI < m_hblankSerUIWithFSFE;
					if (m_clkOnOffDuringHBlank)
					{
						m_hblankSerUI -= m_clkOnOffSerUI;
						m_hblankSerUIWithFSFE -= m_clkOnOffSerUI;
					}
				}
				m_vblankSerUI = vblankHeaderAndPayloadPixCnt;
				if (m_frameTiming.turnClkOnOffDuringLP11)
				{
					m_clkOnOffDuringVBlank = m_clkOnOffSerUI < m_vblankSerUI;
					if (m_clkOnOffDuringVBlank)
					{
						m_vblankSerUI -= m_clkOnOffSerUI;
					}
				}
				if (m_frameTiming.HSyncBlankMode == 2)
				{
					if (m_hblankPayloadBytesWithFSFE < 0)
					{
						// Suggested extra pixels: 3 plus the byte deficit converted to pixels,
						// e.g. a 12-byte deficit at 24 bits per pixel gives 3 + 96 / 24 = 7. A
						// correction is added: the ratio r of those pixels to HTotal is turned
						// into r + r² + r³ times the SOT/EOT time, expressed in bytes.
						int pixCnt = 3 + (-m_hblankPayloadBytesWithFSFE * 8) / m_bitsPerPix;
						double ired = (double)pixCnt / m_frameTiming.HTotalPix;
						int pixCnt2 = 1 + HSBytesFromSerUI((int)((ired + ired * ired + ired * ired * ired) * eotSerUI));
						pixCnt += pixCnt2;
						return ERR.RErr(-1, "Error: HSync is too short to implement HS blanking (need approx. " + pixCnt.ToString() + " more pixels)");
					}
				}
				else if (m_hblankSerUIWithFSFE < phyData.SERIALIZER_CMD_REPL)
				{
					// Other modes need at least SERIALIZER_CMD_REPL serializer UI of LP11 time;
					// the estimate starts from the pixels covering the shortfall.
					int pixCnt = 1 + PixFromSerUICeil(phyData.SERIALIZER_CMD_REPL - m_hblankSerUIWithFSFE);
					double ired = (double)pixCnt / m_frameTiming.HTotalPix;
					int pixCnt2 = 1 + HSBytesFromSerUI((int)((ired + ired * ired + ired * ired * ired) * eotSerUI));
					pixCnt += pixCnt2;
					return ERR.RErr(-1, "Error: HSync is too short to implement LP11 blanking (need approx. " + pixCnt.ToString() + " more pixels)");
				}
				if (m_vblankSerUI < 0)
					return ERR.RErr(-108, "HActive is too short to implement LP11 period for vertical blanking with clock on/off overhead");
			}
			else
			{
				// Here active lines start after VSync and VBP, and VFP takes the last
				// VFrontPorchLines lines.
				m_firstActLineInx = m_frameTiming.VSyncLines + m_frameTiming.VBackPorchLines;
				m_firstVFPLineInx = m_frameTiming.VTotalLines - m_frameTiming.VFrontPorchLines;
			}
			return 0;
		}

		/// <summary>
		/// Returns the number of pixels that will fill serUI when
		/// rounded up to a packet byte granularity.  Rounded up to 
		/// pix granularity to ease indexing.
		/// </summary>
		/// <param name="serUI"></param>
		/// <returns></returns>
		public int PixFromSerUICeil(int serUI)
		{
			// Dividing by m_hsReplCnt drops any remainder below one HS UI. The pixel count rounds
			// up: 10 bytes at 24 bits per pixel is 3.33, giving 4.
			int HSUI = serUI / m_phyData.m_hsReplCnt;
			/*
			 * Does not include EOT and IDLE
			 */
			int pktBytes = m_phyData.PktBytesInUICeil(HSUI);
			return (int)Math.Ceiling(8.0 * pktBytes / m_bitsPerPix);
		}

		/// <summary>
		/// Returns next serUI larger than pix
		/// </summary>
		/// <param name="pix"></param>
		/// <returns></returns>
		public int SerUIFromPix(int pix)
		{
			// The byte count truncates: 3 pixels at 18 bits per pixel are 54 bits, counted as 6
			// bytes.
			return m_phyData.m_hsReplCnt * m_phyData.UIInPktCeil(pix * m_bitsPerPix / 8);
		}

		public int HSBytesFromSerUI(int serUI)
		{
			/* 
			 * Truncate serUI to serUI that fits into complete HS bytes
			 */
			return m_phyData.PktBytesInUITrunc(serUI / m_phyData.m_hsReplCnt);
		}

		public int UIInHSBurst(int pktPayloadBytes)
		{
			return SerUIInHSBurst(pktPayloadBytes) / m_phyData.m_hsReplCnt;
		}

		/// <summary>
		/// A payload of zero means a short packet, and any other size means a long packet with its
		/// overhead. SOT/EOT time is added after scaling to serializer UI.
		/// </summary>
		public int SerUIInHSBurst(int pktPayloadBytes)
		{
			int HSUI = 0;
			if (pktPayloadBytes == 0)
			{
				/* Don't add long pkt overhead */
				HSUI = m_phyData.UIInPktCeil(m_dphyPkt.m_shortPktLen);
			}
			else
			{
				HSUI = m_phyData.UIInPktCeil(m_dphyPkt.m_longPktOvh + pktPayloadBytes);
			}
			return HSUI * m_phyData.m_hsReplCnt + m_phyData.SOTEOTSerUI();
		}

		public int CompileShortHSPacket(int hdrArg, int cmdCode, bool addSOT, bool addEOT)
		{
			byte[] pay = new byte[2];
			// hdrArg goes low byte first, so 0x1234 gives {0x34, 0x12}.
			pay[0] = (byte)(hdrArg & 0xff);
			pay[1] = (byte)((hdrArg & 0xff00) >> 8);

			int cnt = m_dphyPkt.AddShortPkt(m_VC, m_standard, cmdCode, pay, 2, m_pktBuf, 0);
			// A negative count from the packet builder is returned as the error before any burst
			// is added.
			if (cnt < 0)
				return cnt;
			return m_phyData.AddHSBurst(m_pktBuf, cnt, addSOT, addEOT);

		}

		public int CompileBlankingPacket(int payloadLen, bool addSOT, bool addEOT)
		{
			int cmdCode = (m_standard == 0) ? 0x19 : 0x11;
			// The payload is all zero bytes; m_DSIScrambling is passed through, and Init sets it
			// only for standard 0.
			byte[] pay = new byte[payloadLen];
			int cnt = m_dphyPkt.AddLongPkt(m_VC, m_standard, cmdCode, pay, 0, payloadLen, m_DSIScrambling, m_pktBuf, 0);
			if (cnt < 0)
				return cnt;
			return m_phyData.AddHSBurst(m_pktBuf, cnt, addSOT, addEOT);
		}
	}
}
