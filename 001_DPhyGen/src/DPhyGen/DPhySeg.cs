/*
 * Stores one segment of a generated D-PHY lane stream, chosen by which constructor builds it:
 * either high-speed bits kept per lane in BitPack buffers, or low-power states kept as a growing
 * array of packed 64-bit entries. Writers append HS bytes round-robin across lanes or to a single
 * lane, or append LP symbols with a repeat count and command word. Close then finalizes the
 * buffers. Readers call InitReadOut, then pull LP entries or HS bits in 24-bit chunks through the
 * shared per-lane read indexes. The position in serial unit intervals is tracked from the segment
 * start.
 */
using System;
using System.Linq;
using BelriTia;

namespace DPhyGen
{
    public class DPhySeg
    {
        /// <summary>
        /// An LP entry packs the symbol state in bits 0 to 15, the command word in bits 16 to 31
        /// and the repeat count from bit 32 upward; the count is read back with the 31-bit mask, so
        /// the sign bit of the long stays clear.
        /// </summary>
        public const int LP_ENC_SHIFT_STATE = 0;
        public const int LP_ENC_SHIFT_CMD = 16;
        public const int LP_ENC_SHIFT_REPL_CNT = 32;
        public const int LP_ENC_STATE_MASK = (0x0000ffff << LP_ENC_SHIFT_STATE);
        public const int LP_ENC_CMD_MASK = (0x0000ffff);
        public const int LP_ENC_REPL_MASK = (0x7fffffff);

        public const int LP_REC_SPLIT_MIN_REPL = (128);

        public const int MAX_LP_REPL_CNT = 65535;
        public const int MAX_EXT_LP_REPL_CNT = int.MaxValue; // 0x7fffffff

        /// <summary>
        /// Command word layout: bits 0 to 2 hold a wait code from 1 to 7 and the value 8 is the
        /// clock-on flag; 0x10 and 0x30 are insert codes; bits 6 to 8 hold a trigger code; bits 9
        /// to 11 are single flags. All of it fits in the 16-bit command field of an LP entry.
        /// </summary>
        public const int LP_CMD_SHIFT = (0);
        public const int LP_CMD_MASK = (0x000f << LP_CMD_SHIFT);
        public const int LP_CMD_WAIT_ACK_AND_BTA = (1 << LP_CMD_SHIFT);
        public const int LP_CMD_WAIT_EVT = (2 << LP_CMD_SHIFT);
        public const int LP_CMD_WAIT_HOST = (3 << LP_CMD_SHIFT);
        public const int LP_CMD_WAIT_BTA = (4 << LP_CMD_SHIFT);
        public const int LP_CMD_WAIT_END = (5 << LP_CMD_SHIFT);
        public const int LP_CMD_WAIT_ULPS = (6 << LP_CMD_SHIFT);
        public const int LP_CMD_WAIT_SYNC = (7 << LP_CMD_SHIFT);
        public const int LP_CMD_CLK_ON_DURING_WAIT = (8 << LP_CMD_SHIFT);
        public const int LP_CMD_INSERT = (0x10 << LP_CMD_SHIFT);
        public const int LP_CMD_INSERT_DISCARD = (0x30 << LP_CMD_SHIFT);

        public const int TRIG_CMD_SHIFT = (6);
        public const int TRIG_CMD_MASK = (0x07 << TRIG_CMD_SHIFT);
        public const int TRIG_CMD_SET_LOW = (1 << TRIG_CMD_SHIFT);
        public const int TRIG_CMD_SET_HIGH = (2 << TRIG_CMD_SHIFT);
        public const int TRIG_CMD_TOGGLE = (3 << TRIG_CMD_SHIFT);
        public const int TRIG_CMD_PULSE = (4 << TRIG_CMD_SHIFT);

        public const int SINGLE_SYM_FLAG = (1 << 9);
        public const int LP_CMD_ESC = (1 << 10);
        public const int LP_CMD_WAIT_CROSS = (1 << 11);

        /// <summary>
        /// Serial UI position at which this segment begins; GetSerUIPos adds the UIs held in the
        /// segment to it.
        /// </summary>
        public int m_segStartSerUIPos;
        public int m_activeLaneCnt;
        public bool m_HSSeg;
        /// <summary>
        /// Stays 1 for LP segments, whose entries carry their own repeat counts.
        /// </summary>
        public int m_hsReplCnt = 1;    // replication factor of each HS symbol
        public BitPack[] m_hsData;
        public int m_hsCurLane;
        public int m_hsIdleUI;
        public long[] m_lpData;
        public int m_lpDataInx;        // current length of LP data
        /// <summary>
        /// When this is false, AddLPSym returns an error instead of doubling the array once it is
        /// full.
        /// </summary>
        public bool m_lpRealloc;       // whether LP buffer can be reallocated
        /// <summary>
        /// Sum of the repeat counts of every LP entry added, which is the length of an LP segment
        /// in serial UIs.
        /// </summary>
        public int m_serUIInLPSeg;

        // working fields for reading out
        public int[] m_readInx = new int[4];
        public ulong[] m_readStage = new ulong[4];
        public int[] m_readStageBitCnt = new int[4];

        /// <summary>
        /// Builds an LP segment with room for LPInitLen entries; the array doubles when full
        /// because reallocation starts enabled.
        /// </summary>
        public DPhySeg(int activeLaneCnt, int startSerUIPos, int LPInitLen)
        {
            m_segStartSerUIPos = startSerUIPos;
            m_activeLaneCnt = activeLaneCnt;
            m_HSSeg = false;
            m_lpDataInx = 0;
            m_serUIInLPSeg = 0;
            m_lpData = new long[LPInitLen];
            m_lpRealloc = true;
        }

        /// <summary>
        /// Builds an HS segment with one BitPack per active lane, each initialised for
        /// initByteCntPerLane bytes, and starts the round-robin lane pointer at lane 0.
        /// </summary>
        public DPhySeg(int activeLaneCnt, int serStartSerUI, int hsReplCnt, int initByteCntPerLane)
        {
            m_segStartSerUIPos = serStartSerUI;
            m_activeLaneCnt = activeLaneCnt;
            m_hsReplCnt = hsReplCnt;
            m_HSSeg = true;
            m_hsData = new BitPack[activeLaneCnt];
            for (int inx = 0; inx < activeLaneCnt; inx++)
            {
                m_hsData[inx] = new BitPack();
                m_hsData[inx].Init(initByteCntPerLane, true);
            }
            m_hsCurLane = 0;
        }

        /// <summary>
        /// Trimming the LP array to its used length leaves it exactly full, so a later AddLPSym has
        /// to grow it again.
        /// </summary>
        public void Close()
        {
            if (m_HSSeg)
            {
                for (int inx = 0; inx < m_activeLaneCnt; inx++)
                {
                    m_hsData[inx].Close(true, true, false);
                }
            }
            else
            {
                // release unused memory
                Array.Resize(ref m_lpData, m_lpDataInx);
            }
        }

        /// <summary>
        /// Takes an unshifted trigger code, keeps its low 3 bits and moves them to bits 6 to 8. For
        /// example, 4 becomes 0x100, equal to TRIG_CMD_PULSE, and 9 becomes 0x40 since only 1
        /// survives the mask.
        /// </summary>
        public static int EncodeTrigCmd(int trigCmd)
        {
            return (trigCmd & 7) << TRIG_CMD_SHIFT;
        }

        /// <summary>
        /// For HS this is the bit count of lane 0 only, and for LP it is the number of entries, not
        /// UIs, since each entry spans its repeat count.
        /// </summary>
        public int SymCnt()
        {
            if (m_HSSeg) return m_hsData[0].GetBitCnt();
            return m_lpDataInx;
        }

        /// <summary>
        /// Sets all four read indexes, whatever the lane count. For HS each index counts bytes into
        /// its lane; LP reads use only the first index, as an entry index.
        /// </summary>
        public void InitReadOut(int startReadInx)
        {
            for(int inx = 0; inx < 4; inx++) m_readInx[inx] = startReadInx;
        }   

        /// <summary>
        /// Gives the bits still unread on the lane, counting whole bytes passed. Because
        /// ReadNextHSBits steps by 3 bytes even on a short final read, the result can go negative:
        /// 20 bits with the index at 3 gives 20 - 24 = -4.
        /// </summary>
        public int ReadBitsAvail(int laneInx)
        {            
            int availBitCnt = m_hsData[laneInx].GetBitCnt();
            int curBitCnt = 8 * m_readInx[laneInx];
            return (availBitCnt - curBitCnt);
        }

        /// <summary>
        /// With peek set, the entry is decoded but the index stays put, so the next call returns
        /// the same entry; false means every entry has been read.
        /// </summary>
        public bool ReadNextLPSym(bool peek, ref int LPSym, ref int repl, ref int LPCmd)
        {
            if (m_readInx[0] >= m_lpDataInx) return false;
            long nextSym = m_lpData[m_readInx[0]];
            if (!peek) m_readInx[0]++;
            repl = (int)(nextSym >> LP_ENC_SHIFT_REPL_CNT) & int.MaxValue;
            LPSym = ((int)nextSym & 0xffff);
            LPCmd = ((int)((int)(nextSym >> LP_ENC_SHIFT_CMD) & 0xffff));
            return true;
        }

        /// <summary>
        /// Returns the next 24 bits of the lane packed least-significant byte first: bytes below
        /// GetBytePos are read whole, and the byte at that position comes from GetLastPartialByte.
        /// Near the end, bitCnt comes from the lane's total bit count. For example, with 37 bits,
        /// GetBytePos returning 4 and the index at 3, the result is one whole byte plus the partial
        /// one, and bitCnt is 37 - 24 = 13.
        /// </summary>
        public bool ReadNextHSBits(int laneInx, ref int nextBits, ref int bitCnt)
        {
            int byteCnt = m_hsData[laneInx].GetBytePos();
            int readInx = m_readInx[laneInx];
            if (readInx > byteCnt) // end of data segment
            {
                nextBits = 0;
                bitCnt = 0;
                return false;
            }
            nextBits = 0;
            if (readInx > byteCnt - 3)
            { // unpack nextBits and set bitCnt from remaining bytes
                if (readInx == byteCnt - 2)
                {
                    nextBits = m_hsData[laneInx].UnckGetByte(readInx) | (m_hsData[laneInx].UnckGetByte(readInx + 1) << 8)
                    | (m_hsData[laneInx].GetLastPartialByte() << 16);
                }
                else if (readInx == byteCnt - 1)
                {
                    nextBits = m_hsData[laneInx].UnckGetByte(readInx) | (m_hsData[laneInx].GetLastPartialByte() << 8);
                }
                else
                {
                    nextBits = m_hsData[laneInx].GetLastPartialByte();
                }
                bitCnt = m_hsData[laneInx].GetBitCnt() - 8 * readInx;
            }
            else
            {
                nextBits = m_hsData[laneInx].UnckGetByte(readInx)
                    | (m_hsData[laneInx].UnckGetByte(readInx + 1) << 8)
                    | (m_hsData[laneInx].UnckGetByte(readInx + 2) << 16);
                bitCnt = 8 * 3;
            }
            // The index always moves by 3, so after a short final read it passes GetBytePos and
            // the next call returns false.
            m_readInx[laneInx] += 3;
            return true;
        }

        public int CurLane()
        {
            return m_hsCurLane;
        }

        /// <summary>
        /// An HS segment counts as aligned only when the round-robin pointer is back at lane 0, so
        /// bytes striped since lane 0 form whole rows across the lanes; LP segments are always
        /// aligned.
        /// </summary>
        public bool IsAligned()
        {
            if (m_HSSeg && m_hsCurLane != 0) return false;
            return true;
        }

        public byte[] LastHSState()
        {
            byte[] state = new byte[m_activeLaneCnt];
            for (int inx = 0; inx < m_activeLaneCnt; inx++)
            {
                state[inx] = (byte)m_hsData[inx].PrevBit(8);
            }
            return state;
        }
        
        /// <summary>
        /// Same as LastHSState with each value bit-inverted before the byte cast, so a PrevBit
        /// result of 0 gives 0xFF and 1 gives 0xFE.
        /// </summary>
        public byte[] HSTrailState()
        {
            byte[] state = new byte[m_activeLaneCnt];
            for (int inx = 0; inx < m_activeLaneCnt; inx++)
            {
                state[inx] = (byte)(~m_hsData[inx].PrevBit(8));
            }
            return state;
        }

        /// <summary>
        /// Scrambles lane by lane, passing the lane index. The first negative result is returned at
        /// once, leaving lower lanes already processed.
        /// </summary>
        public int ScrambleCSIDataIfReq()
        {
            int ret = 0;
            for (int laneInx = 0; laneInx < m_activeLaneCnt; laneInx++)
            {
                ret = m_hsData[laneInx].ScrambleCSIDataIfReq(laneInx);
                if (ret < 0) return ret;
            }
            return 0;
        }

        public int AddHSBit(int HSBit, int replCnt, int laneInx)
        {
            return m_hsData[laneInx].ReplAddData(HSBit, 1, replCnt);
        }

        /// <summary>
        /// Adds the bit to every active lane; on a negative result from one lane, the lanes before
        /// it already hold the bit.
        /// </summary>
        public int AddHSBit(int HSBit, int replCnt)
        {
            int ret = 0;
            for (int laneInx = 0; laneInx < m_activeLaneCnt; laneInx++)
            {
                ret = m_hsData[laneInx].ReplAddData(HSBit, 1, replCnt);
                if (ret < 0) return ret;
            }
            return 0;
        }

        /// <summary>
        /// Returns the lane the next byte belongs to and advances the pointer cyclically, so with 4
        /// lanes it yields 0, 1, 2, 3, 0.
        /// </summary>
        public int GetAndAdvanceCurLane() // use this when adding HS data...
        {
            int retsave = m_hsCurLane++;
            if (m_hsCurLane == m_activeLaneCnt) m_hsCurLane = 0;
            return retsave;
        }

        /// <summary>
        /// Writes one byte to the current lane and rotates, so consecutive bytes stripe across
        /// lanes: with 4 lanes starting at lane 0, bytes 0 and 4 go to lane 0 and bytes 1 and 5 to
        /// lane 1. The pointer advances even when the write returns an error.
        /// </summary>
        public int AddHSDataByte(byte data8) // assumes all lanes are started...
        {
            int ret = m_hsData[m_hsCurLane++].AddDataByte(data8);
            if (m_hsCurLane == m_activeLaneCnt) m_hsCurLane = 0;
            return ret;
        }

        /// <summary>
        /// Writes straight to one lane and leaves the round-robin pointer unchanged; it stops at
        /// the first error with the earlier bytes already stored.
        /// </summary>
        public int AddHSDataToLane(int laneInx, byte[] data, int cnt)
        {
            int ret = 0;
            for (int inx = 0; inx < cnt; inx++)
            {
                ret = m_hsData[laneInx].AddDataByte(data[inx]);
                if (ret < 0) return ret;
            }
            return 0;
        }

        public int AddHSDataToLane(int laneInx, ulong data, int bitCnt)
        {
            return m_hsData[laneInx].AddData(data, bitCnt);
        }

        /// <summary>
        /// Stripes cnt bytes starting from whichever lane the pointer currently names, which is not
        /// necessarily lane 0.
        /// </summary>
        public int AddHSData(byte[] data, int cnt)
        {
            int ret = 0;
            for (int inx = 0; inx < cnt; inx++)
            {
                ret = AddHSDataByte(data[inx]);
                if (ret < 0) return ret;
            }
            return 0;
        }

        /// <summary>
        /// Copies the 2-bit LPSym into the slot of every active lane, lane n at bits 2n, and fills
        /// the slots of the remaining lanes up to four with 3. With 2 active lanes and LPSym 1,
        /// lanes 0 and 1 get 01 and lanes 2 and 3 get 11, giving 0xF5; the clock-on overload then
        /// turns this into 0xFF5. A zero repeat count adds nothing.
        /// </summary>
        public int AddActLPSym(int LPSym, int replCnt)
        {
            if (replCnt == 0) return 0;
            int allLanesSym = 0;
            for (int laneInx = 0; laneInx < 4; laneInx++)
            {
                if (laneInx < m_activeLaneCnt)
                {
                    allLanesSym = allLanesSym | (LPSym << (2 * laneInx));
                }
                else
                { // higher lanes are stopped
                    allLanesSym = allLanesSym | (3 << (2 * laneInx));
                }
            }
            return AddLPSym(allLanesSym, replCnt, 0, true); // clock not stopped 
        }

        /// <summary>
        /// Keeps the 8 lane bits and sets bits 8 and 9 in both cases, adding bits 10 and 11 only
        /// when clkIsOn is true. So 0x55 becomes 0xF55 with the clock on and 0x355 with it off.
        /// </summary>
        public int AddLPSym(int LPSym, int replCnt, int LPCmd, bool clkIsOn)
        {
            LPSym = LPSym & 0xff;
            if (clkIsOn) LPSym = LPSym | 0xf00;
            else LPSym = LPSym | 0x300;
            return (AddLPSym(LPSym, replCnt, LPCmd));
        }

        public int AddLPSym(int LPSym, int replCnt, bool clkIsOn)
        {
            LPSym = LPSym & 0xff;
            if (clkIsOn) LPSym = LPSym | 0xf00;
            else LPSym = LPSym | 0x300;
            return (AddLPSym(LPSym, replCnt, 0));
        }

        /// <summary>
        /// Stores LPSym unmasked with no clock bits added, unlike the clkIsOn overloads.
        /// </summary>
        public int AddLPSym(int LPSym, int replCnt)
        {
            return AddLPSym(LPSym, replCnt, 0);
        }

        /// <summary>
        /// Appends one packed entry and adds replCnt to the segment's UI total; a zero count stores
        /// nothing and returns 0. When the array is full it doubles if reallocation is allowed;
        /// otherwise an error is returned. The escape flag must be the whole command word:
        /// LP_CMD_ESC alone passes, but LP_CMD_ESC combined with any other bit is rejected.
        /// </summary>
        public int AddLPSym(int LPSym, int replCnt, int LPCmd)
        {
            if (replCnt == 0) return 0;
            if (m_lpDataInx >= m_lpData.Length)
            {
                if (!m_lpRealloc) return ERR.RErr(-1, "Error: LP buffer size too small (AddLPSym)");
                Array.Resize(ref m_lpData, 2 * m_lpData.Length);
            }
            if (replCnt > MAX_EXT_LP_REPL_CNT) return ERR.RErr(-1, "Error: length of LP symbol time is too long ()");
            if (ExtensionMethods.IsFlagSet(LPCmd, LP_CMD_ESC) && LPCmd != LP_CMD_ESC)
            {
                return ERR.RErr(-1, "Error: escape mode symbol cannot have other commands (AddLPSym)");
            }
            // Example: LPSym 0xF55, replCnt 10 and no command pack to 0x0000000A00000F55.
            long LPEncData = (long)replCnt << LP_ENC_SHIFT_REPL_CNT
                | (long)LPCmd << LP_ENC_SHIFT_CMD | (LPSym << LP_ENC_SHIFT_STATE);
            m_lpData[m_lpDataInx++] = LPEncData;
            m_serUIInLPSeg += replCnt;
            return 0;
        }

        public int GetSymCnt(int laneInx) // in BITs for HS segment
        {
            if (m_HSSeg) return m_hsData[laneInx].GetBitCnt();
            return m_lpDataInx;
        }

        /// <summary>
        /// HS length is lane bits times the replication factor, so 80 bits at factor 2 is 160 UIs;
        /// an LP segment ignores laneInx and returns its summed repeat counts.
        /// </summary>
        public int GetSerUIInSeg(int laneInx)
        {
            if (m_HSSeg) return m_hsReplCnt * GetSymCnt(laneInx);
            return m_serUIInLPSeg;
        }

        /// <summary>
        /// For example, a segment starting at UI 1000 and holding 160 UIs puts the lane at 1160.
        /// </summary>
        public int GetSerUIPos(int laneInx)
        {
            return (m_segStartSerUIPos + GetSerUIInSeg(laneInx));
        }
        
    } // class DPhySeg

} // namespace DPhyGen
