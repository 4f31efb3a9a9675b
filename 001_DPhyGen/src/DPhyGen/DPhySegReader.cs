namespace DPhyGen
{
	using System;

	/*
	 * This is for performance.  It picks-out the
	 * bits as needed from heterogeneous lanes
	 */
	public class DPhySegReader
	{
		private DPhySeg m_phySeg;
		private int m_activeLaneCnt;
		/*
		 * Indicates where the bit-mapper should expect records for
		 * each lane.  For 2 lane:
		 * 
		 * {0,0,1,1}
		 */
		public int[] m_laneMapPerRec;
		/// <summary>
		/// Per-lane staging of bits fetched from the segment but not yet placed into an output
		/// word. Sized for at most 4 lanes.
		/// </summary>
		private int[] m_stageBitCnt = new int[4];
		private int[] m_stage = new int[4];
		public const long BIT48_MASK = 0xffffffffffffL;


		public DPhySegReader(int activeLaneCnt)
		{
			m_activeLaneCnt = activeLaneCnt;
			// With 1 lane, the all-zero map below is replaced by the else branch, since 1 is not
			// 2.
			if (m_activeLaneCnt == 1)
			{
				m_laneMapPerRec = new int[4];
			}
			if (m_activeLaneCnt == 2)
			{
				/*
				 * Bits are stored the same as an HS word
				 */
				m_laneMapPerRec = new int[] { 0, 0, 1, 1 };
			}
			else
			{
				/* 
				 * Stored in order
				 */
				m_laneMapPerRec = new int[] { 0, 1, 2, 3 };
			}
		}
		public void NewSeg(DPhySeg seg)
		{
			this.m_phySeg = seg;
			for (int laneInx = 0; laneInx < m_activeLaneCnt; laneInx++)
			{
				m_stageBitCnt[laneInx] = 0;
				m_stage[laneInx] = 0; 
			}
		}

		/// <summary>
		/// Returns the current # of bits available without crossing a segment boundary
		/// </summary>
		/// <returns></returns>
		public int ReadBitsAvail()
		{
			return m_phySeg.ReadBitsAvail(0);
		}

		/// <summary>
		/// Returns enuf data to fill a HSWord.  //Also alters the
		/// segment state.//
		/// </summary>
		/// <param name="maxReqBitCntPerLane"></param>
		/// <param name="bits"></param>
		/// <param name="bitCntPerWord"></param>
		/// <param name="bitCntPerLane0"></param>
		/// <returns></returns>
		public bool ReadNextRecBits(int maxReqBitCntPerLane, 
			ulong[] bits, 
			int[] bitCntPerWord, ref int bitCntPerLane0)
		{
			int[] bitCnts = new int[m_activeLaneCnt];				
			int bitMapInx = 0;

			for (int laneInx = 0; laneInx < m_activeLaneCnt; laneInx++)
			{
				bitMapInx = laneInx;
				// With 2 lanes, lane 1 writes starting at word 2, so each lane owns two 48-bit
				// words.
				if (laneInx == 1 && m_activeLaneCnt == 2)
					bitMapInx = 2;
				bitCntPerWord[bitMapInx] = 0;
				bits[bitMapInx] = 0;
				/*
				 * Exit when there are no more bits available in this record
				 * or when we get the requested bitCnt
				 */
				while (!(m_stageBitCnt[laneInx] == 0 &&
					 !m_phySeg.ReadNextHSBits(laneInx, ref m_stage[laneInx], ref m_stageBitCnt[laneInx])))
				{
					/*
					 * This record has enuf available data
					 */
					int reqBitCnt = maxReqBitCntPerLane - bitCnts[laneInx];
					int bitCntToShift = 48 - bitCntPerWord[bitMapInx];
					int maskBitCnt = Math.Min(reqBitCnt, bitCntToShift);
					maskBitCnt = Math.Min(maskBitCnt, m_stageBitCnt[laneInx]);
					// The whole stage is shifted in, and only maskBitCnt of those bits count. Any
					// higher bits are overwritten or masked by the following slices.
					ulong slice64 = ((ulong)m_stage[laneInx]) << bitCntPerWord[bitMapInx];
					bits[bitMapInx] |= slice64 & BIT48_MASK;
					bitCntPerWord[bitMapInx] += maskBitCnt;
					m_stage[laneInx] >>= maskBitCnt;
					m_stageBitCnt[laneInx] -= maskBitCnt;
					bitCnts[laneInx] += maskBitCnt;
					if (bitCnts[laneInx] >= maxReqBitCntPerLane)
					{
						break;
					}
					/*
					 * Always sent out 4-nibble HSWords 
					 */
					if (bitCntPerWord[bitMapInx] == 48)
					{
						bitMapInx++;
						if (bitMapInx < bits.Length)
						{
							bits[bitMapInx] = 0;
							bitCntPerWord[bitMapInx] = 0;
						}
					}
				}
			}
			bitCntPerLane0 = bitCnts[0];
			// False means lane 0 received no bits, which marks the end of the segment.
			return (bitCntPerLane0 > 0);
		}
	}
}
