/*
 * Provides the checksum and scrambling routines for building MIPI packets. These are a header ECC
 * built from a syndrome table, a 16-bit CRC with and without scrambling, and XOR scrambling of DSI
 * and CSI payloads. The payload scramblers use byte sequences generated once by the static
 * constructor: one DSI sequence and one per CSI lane, each 65600 bytes long. The CSI sequences are
 * static and shared, so calling InitScramblingLFSRSeqs with new seeds changes them for all later
 * scrambling.
 */
namespace BelriTia
{
	public class MIPISupport
	{
		public static byte[] m_DSILFSRSeq = null;
		/// <summary>
		/// One sequence for each of four CSI lanes; lane indexes passed to the scramblers must be 0
		/// to 3.
		/// </summary>
		public static byte[][] m_CSILFSRSeq = new byte[4][];

		public static byte[] ECCSyndromes = new byte[]
		{
		  7, 11, 13, 14, 19, 21, 22, 25, 26, 28, 35, 37, 38, 41, 42, 44, 49, 50, 52, 56, 31,
		  47, 55, 59, 61, 62, 70, 73, 74, 76, 81, 82, 84, 88, 97, 98, 100, 104, 112, 131, 133,
		  134, 137, 138, 78, 69, 79, 87, 140, 145, 146, 148, 152, 161, 162, 164, 168, 176, 193,
		  194, 196, 200, 208, 224
		};


		static MIPISupport()
		{
			//pre-compute LFSR sequences for scrambling
			//taken from MIPI test
			InitScramblingLFSRSeqs(0xFFFF, new int[] { 0x810, 0x990, 0xA51, 0xBD0 });
		}

		/// <summary>
		/// Reverses the low 16 bits and ignores higher ones; for example, 0x0001 becomes 0x8000.
		/// </summary>
		public static int InvertSeed(int seed)
		{
			int invSeed = 0;
			for (int i = 0; i < 16; i++)
				invSeed |= ((seed >> i) & 1) << (15 - i);
			return invSeed;
		}

        public static void InitScramblingLFSRSeqs(int DSISeed, int[] CSISeeds)
        {
            GenScramblingLFSRSeq(65600, InvertSeed(DSISeed), ref m_DSILFSRSeq);
            for (int i = 0; i < 4; i++)
            {
                GenScramblingLFSRSeq(65600, InvertSeed(CSISeeds[i]), ref m_CSILFSRSeq[i]);
            }
        }



        //
        // The following routines support the MIPISimulator
        //

        public static byte ComputeECC(byte[] data, int startOff)
        {
            return ComputeECC(data, startOff, 0);
        }

        /// <summary>
        /// Each of the 24 bits of the three header bytes, taken LSB first, XORs the syndrome entry
        /// at its bit position when set. The two VCX bits use entries 24 and 25. The masked VCX
        /// value is then ORed into bits 6 and 7 of the result. Reads data[startOff] to
        /// data[startOff + 2].
        /// </summary>
        public static byte ComputeECC(byte[] data, int startOff, int VCX)
        {
            int ECCInx;
            byte headerByte;
            byte ECCByte = 0;
            ECCInx = 0;
            for (int i = 0; i < 3; i++)
            {
                headerByte = data[startOff + i];
                for (int bit = 0; bit < 8; bit++)
                {
                    if ((headerByte & 1) == 1)
                        ECCByte ^= ECCSyndromes[ECCInx];
                    ECCInx++;
                    headerByte >>= 1;
                }

            }
            VCX &= 3;
            if ((VCX & 1) == 1)
                ECCByte ^= ECCSyndromes[ECCInx];
            ECCInx++;  //increment syndrome inx even on 1

            if ((VCX & 2) == 2)
                ECCByte ^= ECCSyndromes[ECCInx];
            return (byte)((VCX << 6) | ECCByte);

        }


        /// <summary>
        /// Each byte is XORed with the low byte of the scramble LFSR before entering the CRC, and
        /// the LFSR advances eight steps per byte. Afterwards both CRC bytes are XORed with
        /// successive LFSR states. Null data leaves every byte zero and unscrambled.
        /// </summary>
        public static int ComputeScrambledCRC(byte[] data, int payloadStart, int payloadLen)
        {
            byte payloadByte;
            int CRC = 0xFFFF;
            int scrambleSeed = 0xFFFF;
            payloadByte = 0;
            for (int ptr = 0; ptr < payloadLen; ptr++)
            {
                if (data != null)
                {
                    payloadByte = data[payloadStart + ptr];
                    payloadByte ^= (byte)(scrambleSeed & 0xFF);
                }
                for (int i = 0; i < 8; i++)
                {
                    int resultBit;
                    resultBit = (CRC & 1) ^ (payloadByte & 1);
                    CRC = (CRC >> 1) ^ (resultBit << 15 | resultBit << 10 | resultBit << 3);
                    int LFSRBit = scrambleSeed & 1;
                    scrambleSeed = (scrambleSeed >> 1) ^ (LFSRBit << 15 | LFSRBit << 12 | LFSRBit << 11 | LFSRBit << 10);
                    payloadByte >>= 1;
                }
            }
            CRC = CRC ^ ((scrambleSeed & 0xFF) << 8);
            int SLFSRBit = scrambleSeed & 1;
            scrambleSeed = (scrambleSeed >> 1) ^ (SLFSRBit << 15 | SLFSRBit << 12 | SLFSRBit << 11 | SLFSRBit << 10);
            CRC = CRC ^ (scrambleSeed & 0xFF);
            return CRC;
        }

        /// <summary>
        /// Scrambles bit by bit with LFSR bit 0 instead of byte by byte; for non-null data this
        /// gives the same result as ComputeScrambledCRC. Unlike that method, null data is still
        /// scrambled.
        /// </summary>
        public static int ComputeScrambledCRC2(byte[] data, int payloadStart, int payloadLen)
        {
            byte payloadByte;
            int CRC = 0xFFFF;
            int scrambleSeed = 0xFFFF;
            payloadByte = 0;
            for (int ptr = 0; ptr < payloadLen; ptr++)
            {
                if (data != null)
                    payloadByte = data[payloadStart + ptr];
                for (int i = 0; i < 8; i++)
                {
                    int resultBit;
                    resultBit = (CRC & 1) ^ (payloadByte & 1) ^ (scrambleSeed & 1);
                    CRC = (CRC >> 1) ^ (resultBit << 15 | resultBit << 10 | resultBit << 3);
                    int LFSRBit = scrambleSeed & 1;
                    scrambleSeed = (scrambleSeed >> 1) ^ (LFSRBit << 15 | LFSRBit << 12 | LFSRBit << 11 | LFSRBit << 10);
                    payloadByte >>= 1;
                }
            }
            CRC = CRC ^ ((scrambleSeed & 0xFF) << 8);
            int SLFSRBit = scrambleSeed & 1;
            scrambleSeed = (scrambleSeed >> 1) ^ (SLFSRBit << 15 | SLFSRBit << 12 | SLFSRBit << 11 | SLFSRBit << 10);
            CRC = CRC ^ (scrambleSeed & 0xFF);
            return CRC;
        }


        /// <summary>
        /// Continues from a caller-supplied CRC, so a payload split across buffers can be chained;
        /// null data counts as payloadLen zero bytes.
        /// </summary>
        public static int ComputeCRC(int CRC, byte[] data, int payloadStart, int payloadLen)
        {
            byte payloadByte = 0;
            for (int ptr = 0; ptr < payloadLen; ptr++)
            {
                if (data != null)
                    payloadByte = data[payloadStart + ptr];
                for (int i = 0; i < 8; i++)
                {
                    int resultBit;
                    resultBit = (CRC & 1) ^ (payloadByte & 1);
                    CRC = (CRC >> 1) ^ (resultBit << 15 | resultBit << 10 | resultBit << 3);
                    payloadByte >>= 1;
                }

            }
            return CRC;
        }

        /// <summary>
        /// Same update as the chaining overload, starting from 0xFFFF.
        /// </summary>
        public static int ComputeCRC(byte[] data, int payloadStart, int payloadLen)
        {
            int CRC = 0xFFFF;
            byte payloadByte = 0;
            for (int ptr = 0; ptr < payloadLen; ptr++)
            {
                if (data != null)
                    payloadByte = data[payloadStart + ptr];
                for (int i = 0; i < 8; i++)
                {
                    int resultBit;
                    resultBit = (CRC & 1) ^ (payloadByte & 1);
                    CRC = (CRC >> 1) ^ (resultBit << 15 | resultBit << 10 | resultBit << 3);
                    payloadByte >>= 1;
                }

            }
            return CRC;
        }

        /// <summary>
        /// Each output byte is the current low byte; the register then advances eight steps,
        /// shifting right and XORing 0x9C00 when a 1 is shifted out. These taps match the inline
        /// scramble LFSR in the CRC routines.
        /// </summary>
        public static int GenScramblingLFSRSeq(int len, int seed, ref byte[] LFSRSeq)
        {
            LFSRSeq = new byte[len];
            int LFSR = seed;
            for (int i = 0; i < len; i++)
            {
                LFSRSeq[i] = (byte)(LFSR & 0xFF);
                for (int bit = 0; bit < 8; bit++)
                {
                    int outBit = LFSR & 1;
                    LFSR >>= 1;
                    if (outBit == 1)
                        LFSR = LFSR ^ 0x9C00;
                }
            }

            return 0;
        }


        /// <summary>
        /// Bytes are dealt round-robin across lanes. With laneCnt 2, bytes 0 and 1 use sequence
        /// byte 0 of lanes 0 and 1, and bytes 2 and 3 use byte 1 of each. laneCnt must be 1 to 4.
        /// </summary>
        public static int ScrambleCSIPkt(ref byte[] pkt, int payloadStart, int payloadEnd, int laneCnt)
        {
            int LFSRInx = 0;
            int lane = 0;

            for (int i = payloadStart; i < payloadEnd; i++)
            {
                pkt[i] = (byte)(pkt[i] ^ m_CSILFSRSeq[lane][LFSRInx]);
                if (++lane == laneCnt)
                {
                    lane = 0;
                    LFSRInx++;
                }
            }
            return 0;
        }

        /// <summary>
        /// Uses the single DSI sequence in order, so the payload must not exceed 65600 bytes.
        /// </summary>
        public static int ScrambleDSIPkt(ref byte[] pkt, int payloadStart, int payloadEnd)
        {
            int LFSRInx = 0;

            for (int i = payloadStart; i < payloadEnd; i++)
            {
                pkt[i] = (byte)(pkt[i] ^ m_DSILFSRSeq[LFSRInx++]);
            }
            return 0;
        }

        //scramble data in place starting at specified bit offset
        //continuing up to end bit offset, exclusive (BitPack passes its next free bit)
        public static int ScrambleCSIData(int lane, ref byte[] data, int startBitInx, int endBitInx)
        {
            //Need XOR of only bits in range
            int startByte = startBitInx >> 3;
            int startBit = startBitInx & 7;
            int endByte = endBitInx >> 3;
            int endBit = endBitInx & 7;

            int seedInx = 0;
            // Shifting by startBit aligns sequence bit 0 with startBitInx and leaves the bits
            // below it untouched. For example, startBitInx 3 XORs byte 0 with seq[0] << 3, then
            // byte 1 with (seq[0] >> 5) | (seq[1] << 3).
            int scrambleWord = (m_CSILFSRSeq[lane][seedInx++] << startBit);

            for (int i = startByte; i < endByte; i++)
            {
                data[i] = (byte)(data[i] ^ scrambleWord);
                scrambleWord = (scrambleWord >> 8) | (m_CSILFSRSeq[lane][seedInx++] << startBit);
            }
            //LSB's up to end bit
            data[endByte] = (byte)(data[endByte] ^ (scrambleWord & ((1 << endBit) - 1)));
            return 0;
        }
    }
}
