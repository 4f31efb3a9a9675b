/*
 * Implements 8b/10b line coding with a running disparity, plus the bit-stream handling around it.
 * The encoder takes 9-bit symbol words (a data byte plus control flag bit 8, with optional escape
 * and forced-disparity bits above). It builds each 10-bit code from the 5b6b and 3b4b sub-block
 * tables. The decoder instead looks codes up in full 10-bit tables that the static constructor
 * parses from binary strings, and marks symbol and disparity errors in bits 16 and 17. Codes are
 * spread into one-byte-per-bit arrays (MSB first per code) and optionally packed LSB-first into
 * bytes; decoding reverses this, finds a start code from a fixed set and decodes from there.
 * Running disparity is a bool (false negative, true positive) passed by ref, so calls can be
 * chained.
 */
using System;
using System.Linq;


namespace BelriTia
{
    /// <summary>
    /// Every member is static, so the parsed lookup tables are shared by all callers and filled
    /// once by the static constructor before any member is first used.
    /// </summary>
    public class Codec8b10b
    {
        /// <summary>
        /// Besides marking a control word, 0x100 = 256 is the size of the data tables and the first
        /// index that means control in the 512-entry encode table.
        /// </summary>
        public const int CTL10b       = 0x100;  // ctl bit 0
        /// <summary>
        /// When this bit is set, Enc8b10bSym skips all encoding and returns the low 10 bits
        /// unchanged; for example 0x13FF is sent as 0x3FF.
        /// </summary>
        public const int ESC10b       = 0x1000; //ctl bit 2
        /// <summary>
        /// Enc8b10bSym reads the field as (word &gt;&gt; 13) &amp; 3 before encoding; for example a
        /// word with 0x2000 set gives 1, DISP_FORCE_NEG, which starts that symbol at negative
        /// disparity.
        /// </summary>
        public const int DISP_FORCE_SHIFT = 13; // force disparity bits 13 - 14. 0x6000
        public const int DISP_NO_FORCE = 0;
        public const int DISP_FORCE_NEG = 1;
        public const int DISP_FORCE_POS = 2;
        /// <summary>
        /// Inverts the incoming disparity, and also stops the 5b6b stage from toggling it
        /// afterwards; only the 3b4b stage can still change it.
        /// </summary>
        public const int DISP_FORCE_INV = 3;

        /// <summary>
        /// Both error flags sit above the 9-bit decoded value, so one int carries value and flags
        /// together; callers test them with IsFlagSet or mask with 0x1ff to get the value back.
        /// </summary>
        public const int SYMERR10b = 0x10000;    // sym error bit 16
        /// <summary>
        /// Set by Dec8b10bSym when a code matches only under the opposite starting disparity, in
        /// which case it also returns -405.
        /// </summary>
        public const int DISPERR10b = 0x20000;   // disparity error bit 17

        // control symbols
        public const int K28_0 = 0x11C;
        /// <summary>
        /// Each control constant is 0x100 plus the byte, with bits 0-4 holding x and bits 5-7
        /// holding y of Kx.y; for example K28_1 = 0x13C gives 0x13C &amp; 0x1F = 28 and (0x13C
        /// &gt;&gt; 5) &amp; 7 = 1.
        /// </summary>
        public const int K28_1 = 0x13C;
        public const int K28_2 = 0x15C;
        public const int K28_3 = 0x17C;
        public const int K28_4 = 0x19C;
        public const int K28_5 = 0x1BC;
        public const int K28_6 = 0x1DC;
        public const int K28_7 = 0x1FC;
        public const int K23_7 = 0x1F7;
        public const int K27_7 = 0x1FB;
        public const int K29_7 = 0x1FD;
        public const int K30_7 = 0x1FE;

        /// <summary>
        /// Decode-side tables filled by Build8b10bTables: column 0 holds the 10-bit value, and
        /// column 1 holds its count of ones minus zeros. Find10bMatch keeps the disparity when the
        /// count is 0 and flips it otherwise. Data rows are indexed by byte value, and control rows
        /// by position in m_encCtrl8b.
        /// </summary>
        public static int[,] m_encData10bNeg;
        public static int[,] m_encData10bPos;
        public static int[,] m_encCtrl10bNeg;
        public static int[,] m_encCtrl10bPos;

        /// <summary>
        /// 256 ten-character binary strings, MSB first, indexed by data byte; parsed into
        /// m_encData10bNeg and matched against codes received while the running disparity is
        /// negative.
        /// </summary>
        public static string[] encData10bNegStr
       = new string[]
         {
            "1001110100","0111010100","1011010100","1100011011","1101010100","1010011011","0110011011","1110001011",
            "1110010100","1001011011","0101011011","1101001011","0011011011","1011001011","0111001011","0101110100",
            "0110110100","1000111011","0100111011","1100101011","0010111011","1010101011","0110101011","1110100100",
            "1100110100","1001101011","0101101011","1101100100","0011101011","1011100100","0111100100","1010110100",
            "1001111001","0111011001","1011011001","1100011001","1101011001","1010011001","0110011001","1110001001",
            "1110011001","1001011001","0101011001","1101001001","0011011001","1011001001","0111001001","0101111001",
            "0110111001","1000111001","0100111001","1100101001","0010111001","1010101001","0110101001","1110101001",
            "1100111001","1001101001","0101101001","1101101001","0011101001","1011101001","0111101001","1010111001",
            "1001110101","0111010101","1011010101","1100010101","1101010101","1010010101","0110010101","1110000101",
            "1110010101","1001010101","0101010101","1101000101","0011010101","1011000101","0111000101","0101110101",
            "0110110101","1000110101","0100110101","1100100101","0010110101","1010100101","0110100101","1110100101",
            "1100110101","1001100101","0101100101","1101100101","0011100101","1011100101","0111100101","1010110101",
            "1001110011","0111010011","1011010011","1100011100","1101010011","1010011100","0110011100","1110001100",
            "1110010011","1001011100","0101011100","1101001100","0011011100","1011001100","0111001100","0101110011",
            "0110110011","1000111100","0100111100","1100101100","0010111100","1010101100","0110101100","1110100011",
            "1100110011","1001101100","0101101100","1101100011","0011101100","1011100011","0111100011","1010110011",
            "1001110010","0111010010","1011010010","1100011101","1101010010","1010011101","0110011101","1110001101",
            "1110010010","1001011101","0101011101","1101001101","0011011101","1011001101","0111001101","0101110010",
            "0110110010","1000111101","0100111101","1100101101","0010111101","1010101101","0110101101","1110100010",
            "1100110010","1001101101","0101101101","1101100010","0011101101","1011100010","0111100010","1010110010",
            "1001111010","0111011010","1011011010","1100011010","1101011010","1010011010","0110011010","1110001010",
            "1110011010","1001011010","0101011010","1101001010","0011011010","1011001010","0111001010","0101111010",
            "0110111010","1000111010","0100111010","1100101010","0010111010","1010101010","0110101010","1110101010",
            "1100111010","1001101010","0101101010","1101101010","0011101010","1011101010","0111101010","1010111010",
            "1001110110","0111010110","1011010110","1100010110","1101010110","1010010110","0110010110","1110000110",
            "1110010110","1001010110","0101010110","1101000110","0011010110","1011000110","0111000110","0101110110",
            "0110110110","1000110110","0100110110","1100100110","0010110110","1010100110","0110100110","1110100110",
            "1100110110","1001100110","0101100110","1101100110","0011100110","1011100110","0111100110","1010110110",
            "1001110001","0111010001","1011010001","1100011110","1101010001","1010011110","0110011110","1110001110",
            "1110010001","1001011110","0101011110","1101001110","0011011110","1011001110","0111001110","0101110001",
            "0110110001","1000110111","0100110111","1100101110","0010110111","1010101110","0110101110","1110100001",
            "1100110001","1001101110","0101101110","1101100001","0011101110","1011100001","0111100001","1010110001"
        };

        /// <summary>
        /// Positive-disparity counterpart of encData10bNegStr with the same indexing, parsed into
        /// m_encData10bPos.
        /// </summary>
        public static string[] encData10bPosStr
        = new string[]
         {
            "0110001011","1000101011","0100101011","1100010100","0010101011","1010010100","0110010100","0001110100",
            "0001101011","1001010100","0101010100","1101000100","0011010100","1011000100","0111000100","1010001011",
            "1001001011","1000110100","0100110100","1100100100","0010110100","1010100100","0110100100","0001011011",
            "0011001011","1001100100","0101100100","0010011011","0011100100","0100011011","1000011011","0101001011",
            "0110001001","1000101001","0100101001","1100011001","0010101001","1010011001","0110011001","0001111001",
            "0001101001","1001011001","0101011001","1101001001","0011011001","1011001001","0111001001","1010001001",
            "1001001001","1000111001","0100111001","1100101001","0010111001","1010101001","0110101001","0001011001",
            "0011001001","1001101001","0101101001","0010011001","0011101001","0100011001","1000011001","0101001001",
            "0110000101","1000100101","0100100101","1100010101","0010100101","1010010101","0110010101","0001110101",
            "0001100101","1001010101","0101010101","1101000101","0011010101","1011000101","0111000101","1010000101",
            "1001000101","1000110101","0100110101","1100100101","0010110101","1010100101","0110100101","0001010101",
            "0011000101","1001100101","0101100101","0010010101","0011100101","0100010101","1000010101","0101000101",
            "0110001100","1000101100","0100101100","1100010011","0010101100","1010010011","0110010011","0001110011",
            "0001101100","1001010011","0101010011","1101000011","0011010011","1011000011","0111000011","1010001100",
            "1001001100","1000110011","0100110011","1100100011","0010110011","1010100011","0110100011","0001011100",
            "0011001100","1001100011","0101100011","0010011100","0011100011","0100011100","1000011100","0101001100",
            "0110001101","1000101101","0100101101","1100010010","0010101101","1010010010","0110010010","0001110010",
            "0001101101","1001010010","0101010010","1101000010","0011010010","1011000010","0111000010","1010001101",
            "1001001101","1000110010","0100110010","1100100010","0010110010","1010100010","0110100010","0001011101",
            "0011001101","1001100010","0101100010","0010011101","0011100010","0100011101","1000011101","0101001101",
            "0110001010","1000101010","0100101010","1100011010","0010101010","1010011010","0110011010","0001111010",
            "0001101010","1001011010","0101011010","1101001010","0011011010","1011001010","0111001010","1010001010",
            "1001001010","1000111010","0100111010","1100101010","0010111010","1010101010","0110101010","0001011010",
            "0011001010","1001101010","0101101010","0010011010","0011101010","0100011010","1000011010","0101001010",
            "0110000110","1000100110","0100100110","1100010110","0010100110","1010010110","0110010110","0001110110",
            "0001100110","1001010110","0101010110","1101000110","0011010110","1011000110","0111000110","1010000110",
            "1001000110","1000110110","0100110110","1100100110","0010110110","1010100110","0110100110","0001010110",
            "0011000110","1001100110","0101100110","0010010110","0011100110","0100010110","1000010110","0101000110",
            "0110001110","1000101110","0100101110","1100010001","0010101110","1010010001","0110010001","0001110001",
            "0001101110","1001010001","0101010001","1101001000","0011010001","1011001000","0111001000","1010001110",
            "1001001110","1000110001","0100110001","1100100001","0010110001","1010100001","0110100001","0001011110",
            "0011001110","1001100001","0101100001","0010011110","0011100001","0100011110","1000011110","0101001110"
        };

        /// <summary>
        /// Fixes the order of the 12 control words; row i of both control string tables belongs to
        /// entry i, and Find10bMatch maps a matched row back through this array.
        /// </summary>
        public static int[] m_encCtrl8b
        = new int[] { K28_0, K28_1, K28_2, K28_3, K28_4, K28_5, K28_6, K28_7, K23_7, K27_7, K29_7, K30_7 };

        /// <summary>
        /// Control codes for negative running disparity, one per m_encCtrl8b entry and in the same
        /// order; Build8b10bTables reads exactly 12 of them.
        /// </summary>
        public static string[] encCtrl10bNegStr
       = new string[] 
         {
            "0011110100","0011111001","0011110101","0011110011","0011110010","0011111010","0011110110","0011111000",
            "1110101000","1101101000","1011101000","0111101000",
         };

        /// <summary>
        /// Control codes for positive running disparity, in the same order as m_encCtrl8b.
        /// </summary>
        public static string[] encCtrl10bPosStr
        = new string[] 
         {
            "1100001011","1100000110","1100001010","1100001100","1100001101","1100000101","1100001001","1100000111",
            "0001010111","0010010111","0100010111","1000010111",
         };

        /// <summary>
        /// Rows are indexed by bits 5-7 of the word. The columns are {code used at negative
        /// disparity, code used at positive disparity, 1 if the code toggles disparity}. The chosen
        /// 4-bit code becomes the low nibble of the 10-bit result.
        /// </summary>
        public static int[,] encData3b4b = new int[,] {
                                            {11,4,1},  // 0
                                            {9,9,0},   // 1
                                            {5,5,0},   // 2
                                            {12,3,0},  // 3
                                            {0xD,2,1},  // 4
                                            {10,10,0}, // 5
                                            {6,6,0},   // 6
                                            {14,1,1},  // 7
                                         };

        /// <summary>
        /// Same as encData3b4b except row 7; used for data words when NeedAltEnc reports that the
        /// disparity after the 6-bit sub-block requires it.
        /// </summary>
        public static int[,] encData3b4bAlt = new int[,]{
                                                 {11,4,1},  // 0
                                                 {9,9,0},   // 1
                                                 {5,5,0},   // 2
                                                 {12,3,0},  // 3
                                                 {0xD,2,1},  // 4
                                                 {10,10,0}, // 5
                                                 {6,6,0},   // 6
                                                 {7,8,1},  // 7
                                              };

        /// <summary>
        /// Used for every control word regardless of disparity; the column layout matches
        /// encData3b4b.
        /// </summary>
        public static int[,] encCtl3b4b = new int[,] {
                                            {11,4,1},  // 0
                                            {6,9,0},   // 1
                                            {10,5,0},  // 2
                                            {12,3,0},  // 3
                                            {0xD,2,1},  // 4
                                            {5,10,0},   // 5
                                            {9,6,0},   // 6
                                            {7,8,1},  // 7
                                         };

        /// <summary>
        /// Rows are indexed by bits 0-4 of the word, with the same {negative, positive, toggle}
        /// columns; the selected 6-bit code is shifted into bits 4-9 of the result.
        /// </summary>
        public static int[,] encData5b6b = new int[,] {
                                            {0x27,0x18,1},  // D0
                                            {0x1D,0x22,1},  // D1
                                            {0x2D,0x12,1},  // D2
                                            {0x31,0x31,0},  // D3
                                            {0x35,0xa,1},   // D4
                                            {0x29,0x29,0},  // D5
                                            {0x19,0x19,0},  // D6
                                            {0x38,7,0},     // D7
                                            {0x39,6,1},     // D8
                                            {0x25,0x25,0},  // D9
                                            {0x15,0x15,0},  // D10
                                            {0x34,0x34,0},  // D11
                                            {0xD,0xD,0},    // D12
                                            {0x2C,0x2C,0},  // D13
                                            {0x1C,0x1C,0},  // D14
                                            {0x17,0x28,1},  // D15
                                            {0x1B,0x24,1},  // D16
                                            {0x23,0x23,0},  // D17
                                            {0x13,0x13,0},  // D18
                                            {0x32,0x32,0},  // D19
                                            {0xb,0xb,0},    // D20
                                            {0x2a,0x2a,0},  // D21
                                            {0x1a,0x1a,0},  // D22
                                            {0x3a,5,1},     // D23
                                            {0x33,0xc,1},   // D24
                                            {0x26,0x26,0},  // D25
                                            {0x16,0x16,0},  // D26
                                            {0x36,9,1},     // D27
                                            {0xe,0xe,0},    // D28
                                            {0x2e,0x11,1},  // D29
                                            {0x1e,0x21,1},  // D30
                                            {0x2b,0x14,1},  // D31
                                         };

        /// <summary>
        /// Identical to encData5b6b except row 28, so only control words with x = 28 encode their
        /// 6-bit sub-block differently from data.
        /// </summary>
        public static int[,] encCtl5b6b = new int[,] {
                                            {0x27,0x18,1},  // D0
                                            {0x1D,0x22,1},  // D1
                                            {0x2D,0x12,1},  // D2
                                            {0x31,0x31,0},  // D3
                                            {0x35,0xa,1},   // D4
                                            {0x29,0x29,0},  // D5
                                            {0x19,0x19,0},  // D6
                                            {0x38,7,0},     // D7
                                            {0x39,6,1},     // D8
                                            {0x25,0x25,0},  // D9
                                            {0x15,0x15,0},  // D10
                                            {0x34,0x34,0},  // D11
                                            {0xD,0xD,0},    // D12
                                            {0x2C,0x2C,0},  // D13
                                            {0x1C,0x1C,0},  // D14
                                            {0x17,0x28,1},  // D15
                                            {0x1B,0x24,1},  // D16
                                            {0x23,0x23,0},  // D17
                                            {0x13,0x13,0},  // D18
                                            {0x32,0x32,0},  // D19
                                            {0xb,0xb,0},    // D20
                                            {0x2a,0x2a,0},  // D21
                                            {0x1a,0x1a,0},  // D22
                                            {0x3a,5,1},     // D23
                                            {0x33,0xc,1},   // D24
                                            {0x26,0x26,0},  // D25
                                            {0x16,0x16,0},  // D26
                                            {0x36,9,1},     // D27
                                            {0xF,0x30,1},   // D28
                                            {0x2e,0x11,1},  // D29
                                            {0x1e,0x21,1},  // D30
                                            {0x2b,0x14,1},  // D31
                                         };

        /// <summary>
        /// Static field initializers run before this body, so the string tables already exist when
        /// Build8b10bTables parses them.
        /// </summary>
        static Codec8b10b()
        {
            Build8b10bTables();
        }


        #region validation

        /// <summary>
        /// Round-trips a million random words through the encode and decode lookup tables alone,
        /// without calling the encoder directly, and counts mismatches in a local errCnt.
        /// </summary>
        public static void TestEncodeDecodeMIFs()
        {
            uint[] encodeTable = new uint[512];
            uint[] decodeTable = new uint[1024];

            Build8b10bEncodeMIF(null, encodeTable);
            Build8b10bDecodeMIF(null, decodeTable);

            int errCnt = 0;

            int testLen = 1000000;

            int[] data8bIn = new int[testLen];
            int[] data10b = new int[testLen];
            int[] data8bOut = new int[testLen];

            Random rnd = new Random();
            bool flipDisp = false;
            bool ctl = false;
            int data8bSym;

            for (int i = 0; i < testLen; i++)
            {
                // rnd.Next(268) yields 0..267; values below 256 are data bytes, the rest index the
                // control list, for example 266 picks m_encCtrl8b[10], K29_7.
                data8bSym = rnd.Next(CTL10b + m_encCtrl8b.Length);
                if (data8bSym < CTL10b)
                    data8bIn[i] = data8bSym;
                else
                    data8bIn[i] = m_encCtrl8b[data8bSym - CTL10b];

                // Entry layout: bits 0-9 hold the code for a negative start and bit 10 the
                // disparity after it; bits 12-21 and bit 22 hold the same for a positive start.
                // Bits 11 and 23 mark unused indices. flipDisp holds the current running
                // disparity, true meaning positive.
                uint data10bPair = encodeTable[(int)data8bIn[i]];
                if (flipDisp)
                {
                    data10b[i] = (int)(data10bPair >> 12) & 0x3ff;
                    flipDisp = ((int)data10bPair).IsBitSet(22);
                    ctl |= ((int)data10bPair).IsBitSet(23);
                }
                else
                {
                    data10b[i] = (int)(data10bPair) & 0x3ff;
                    flipDisp = ((int)data10bPair).IsBitSet(10);
                    ctl |= ((int)data10bPair).IsBitSet(11);
                }

            }

            flipDisp = false;
            ctl = false;
            uint data8bPair;
            for (int i = 0; i < testLen; i++)
            {
                // extract data
                data8bPair = decodeTable[(int)data10b[i]];
                // Bits 0-8 give the decoded word including the control bit; bit 14 is the
                // symbol-error flag and bits 15 and 16 the next disparity after a negative or
                // positive start.
                data8bOut[i] = (int)data8bPair & 0x1ff;

                ctl |= ((int)data8bPair).IsBitSet(14);
                if (!flipDisp)
                {
                    flipDisp = ((int)data8bPair).IsBitSet(15);
                }
                else
                {
                    flipDisp = ((int)data8bPair).IsBitSet(16);
                }

                // The decode table's value bits do not depend on the starting disparity, so the
                // comparison is valid whichever disparity flipDisp tracks.
                if (data8bIn[i] != data8bOut[i])
                {
                    errCnt++;
                }
            }
        }
        #endregion


        /// <summary>
        /// Builds a 512-entry, 24-bit-wide table indexed by the 9-bit word, holding both disparity
        /// variants of each code. Example, i = 0: a negative start gives 0x274 ending negative; a
        /// positive start gives 0x18B ending positive. The entry is 0x274 | 0x18B000 | 1 &lt;&lt;
        /// 22 = 0x58B274.
        /// </summary>
        public static void Build8b10bEncodeMIF(string encodeFn, uint[] mifCodes)
        {
            uint mifCode = 0;
            int negWord = 0;
            int posWord = 0;
            bool negFlip = false;
            bool posFlip = false;

            // With a null array the table is built in a local copy that is only written to the
            // file, if a name is given.
            if (mifCodes == null)
                mifCodes = new uint[512];

            for (int i = 0; i < 512; i++)
            {
                // Indices 256-511 that are not listed control words get 0x800800, which sets only
                // the bits 11 and 23 markers and leaves both code fields zero.
                if ((i >= CTL10b) && (!m_encCtrl8b.Contains(i)))
                {
                    mifCode = 0x800800;
                }
                else
                {
                    Enc8b10bSym(i, false, ref negWord, ref negFlip);
                    Enc8b10bSym(i, true, ref posWord, ref posFlip);

                    // Shift binds tighter than OR, so this is negWord | (posWord << 12).
                    mifCode = (uint)(negWord | posWord << 12);
                    if (negFlip)
                        mifCode |= (1 << 10);
                    if (posFlip)
                        mifCode |= (1 << 22);
                }
                mifCodes[i] = mifCode;
            }

            if (encodeFn != null)
                FileIO.FileWriteMIF(encodeFn, 24, 512, mifCodes);
        }

        /// <summary>
        /// Builds a 1024-entry table indexed by every possible 10-bit code. Each entry holds the
        /// decoded word, both disparity-error flags, the symbol-error flag and the disparity after
        /// decoding from each start. Decoding goes through Dec8b10bSym, so a code valid only under
        /// one disparity still yields its value, flagged.
        /// </summary>
        public static void Build8b10bDecodeMIF(string decodeFn, uint[] mifCodes)
        {
            bool dispOutNeg = false;
            bool dispOutPos = false;
            int data8bNeg = 0;
            int data8bPos = 0;
            uint mifCode = 0;

            if (mifCodes == null)
                mifCodes = new uint[1024];

            for (int i = 0; i < 1024; i++)
            {
                Dec8b10bSym(i, false, ref data8bNeg, ref dispOutNeg);
                Dec8b10bSym(i, true, ref data8bPos, ref dispOutPos);

                // The value bits come from the negative-start decode only; for an invalid code
                // they are 0, because Find10bMatch stores SYMERR10b without any value bits.
                mifCode = (uint)(data8bNeg & 0x1ff);

                if (data8bNeg.IsFlagSet(DISPERR10b))
                    mifCode |= 1 << 12;

                if (data8bPos.IsFlagSet(DISPERR10b))
                    mifCode |= 1 << 13;

                // Dec8b10bSym sets SYMERR10b only after both disparities fail, so the
                // negative-start result is enough for this flag.
                if (data8bNeg.IsFlagSet(SYMERR10b))
                    mifCode |= 1 << 14;

                if (dispOutNeg)
                    mifCode |= 1 << 15;

                if (dispOutPos)
                    mifCode |= 1 << 16;

                mifCodes[i] = mifCode;
            }

            if (decodeFn != null)
                FileIO.FileWriteMIF(decodeFn, 16, 1024, mifCodes);
        }

        /// <summary>
        /// Splits a word into x = bits 0-4 and y = bits 5-7; for example 0x1BC gives 28 and 5 and,
        /// with bit 8 set, returns "K28.5".
        /// </summary>
        public static string Convert8bCodeToString(int code)
        {
            string num1;
            string num2;

            num1 = Convert.ToString(code & 0x1F);
            num2 = Convert.ToString((code >> 5) & 0x07);

            if ((code & CTL10b) != 0)
                return "K" + num1 + "." + num2;
            else
                return "D" + num1 + "." + num2;
        }

        /// <summary>
        /// Encodes code8b from both starting disparities and reports which variant code10b is: no
        /// suffix if both encodings equal it, "-" for the negative-start code, "+" for the
        /// positive-start one, "???" if neither.
        /// </summary>
        public static string Convert10bCodeToString(int code8b, int code10b)
        {
            int[] data8b = new int[] { code8b };
            bool disp;

            disp = false;
            int[] data10b;
            Enc8b10b(data8b, ref disp, out data10b);
            disp = true;
            int[] data10b1;
            Enc8b10b(data8b, ref disp, out data10b1);

            if ((data10b[0] == code10b) && (data10b1[0] == code10b))
                return Convert8bCodeToString(code8b);
            else if (data10b[0] == code10b)
                return Convert8bCodeToString(code8b) + "-";
            else if (data10b1[0] == code10b)
                return Convert8bCodeToString(code8b) + "+";
            else
                return "???";
        }

        /// <summary>
        /// Starts at negative disparity with no prepended bits and encodes the whole array.
        /// </summary>
        public static int EncodeTo8b10bBitStream(int[] symStream, out byte[] bitStream)
        {
            bool disp = false;
            return EncodeTo8b10bBitStream(symStream, symStream.Length, 0, ref disp, out bitStream);
        }

        /// <summary>
        /// Same as above but encodes only the first symCnt words.
        /// </summary>
        public static int EncodeTo8b10bBitStream(int[] symStream, int symCnt, out byte[] bitStream)
        {
            bool disp = false;
            return EncodeTo8b10bBitStream(symStream, symCnt, 0, ref disp, out bitStream);
        }

        /// <summary>
        /// Returns 0 or the first negative code from the helpers. disp is left at the running
        /// disparity after the last symbol, so a further call can continue the same line stream.
        /// </summary>
        public static int EncodeTo8b10bBitStream(int[] symStream, int symCnt, int prependBitCnt, ref bool disp, out byte[] bitStream)
        {
            bitStream = null;
            int retVal;
            int[] data10b;

            retVal = Enc8b10b(symStream, symCnt, ref disp, out data10b);
            if (retVal < 0)
                return retVal;

            // Each 10-bit code is written MSB first, so bit 9 of the first code follows the
            // prepended bits; the result is symCnt * 10 + prependBitCnt bytes, one bit per byte.
            retVal = SymToBitStream(data10b, 0, data10b.Length, 10, true, prependBitCnt, out bitStream);
            if (retVal < 0)
                return retVal;

            return 0;
        }

        /// <summary>
        /// Starts at negative disparity with no prepended bits.
        /// </summary>
        public static int EncodeTo8b10bPackedBitStream(int[] symStream, out byte[] packedByteStream)
        {
            bool disp = false;
            return EncodeTo8b10bPackedBitStream(symStream, symStream.Length, 0, ref disp, out packedByteStream);
        }

        public static int EncodeTo8b10bPackedBitStream(int[] symStream, int symCnt, int prependBitCnt, ref bool disp, out byte[] packedBitStream)
        {
            packedBitStream = null;
            int retVal;
            byte[] bitStream;

            retVal = EncodeTo8b10bBitStream(symStream, symCnt, prependBitCnt, ref disp, out bitStream);
            if (retVal < 0)
                return retVal;

            // Packs LSB first: bit-stream element 8k + j becomes bit j of byte k, and a final
            // partial byte is zero-padded.
            packedBitStream = PackBitStream(bitStream, false);
            return 0;
        }

        public static int DecodeFromPacked8b10bBitStream(byte[] packedBitStream, out int startBit, out int[] encSymStream, out int[] symStream)
        {
            // Unpacking must use the same LSB-first order as EncodeTo8b10bPackedBitStream, or the
            // codes would be read bit-reversed within each byte.
            return DecodeFrom8b10bBitStream(UnpackBitStream(packedBitStream, false), out startBit, out encSymStream, out symStream);
        }

        //Find the first start-of-frame received bit from the D-PHY symbol
        public static int FindFirstSOFBit(byte[] bitStream, ref int startBit, ref bool disp)
        {
            int retVal;
            int symInx = 0;

            // The four 10-bit values are tried at every bit offset of the whole stream, earliest
            // offset first; a not-found -400 is reported as -401, and other negative codes pass
            // through.
            int[] SOFList = new int[] { 250, 773, 248, 775 };
            retVal = FindSymInBitStream(bitStream, 0, bitStream.Length, SOFList, 10, true, ref symInx);
            if (retVal == -400)
                return -401;
            if (retVal < 0)
                return retVal;
            // startBit is the first bit of the matched code; matching set position 1 or 3 starts
            // decoding at positive disparity, and position 0 or 2 at negative.
            startBit = retVal;
            //symInx is the found index in our set
            disp = (symInx == 1) || (symInx == 3);
            return 0;
        }

        /// <summary>
        /// Searches for symbol alignment without a start code. It tries every bit offset 0-9 with
        /// both starting disparities, decodes up to 6 symbols from each, and keeps the pair with
        /// the fewest flagged symbols. Returns 0 with startBit and disp set, -402 for streams under
        /// 6 bits, or -403 when even the best pair has more than one error.
        /// </summary>
        public static int TryToFindSymStart(byte[] bitStream, ref int startBit, ref bool disp)
        {
            int maxSym = 6;
            int[] data10b = null;
            int[] data8b = null;

            if (bitStream.Length < maxSym)
                return -402;     // Not enough bits to try frame detection

            int bestStart = 0;
            bool bestDisp = false;
            int bestErrCnt = 10;             // any value > 5 will do here.
            startBit = 0;

            // Tries all 10 bit offsets and both disparities over the first 6 symbols from each
            // offset.
            while (startBit < 10)
            {
                for (int dispTest = 0; dispTest < 2; dispTest++)
                {
                    // dispTest 0 tries positive disparity first, so on equal error counts positive
                    // wins at each offset.
                    disp = (dispTest == 0);
                    // The window is 60 bits, clipped to the stream end. Streams shorter than 10
                    // bits decode to no symbols, so offset 0 with positive disparity wins with
                    // zero errors.
                    DecodeFrom8b10bBitStreamGivenStart(bitStream, startBit, startBit + maxSym * 10, disp, out data8b, out data10b);
                    // count errors
                    int errCnt = 0;
                    for (int i = 0; i < data10b.Length; i++)
                    {
                        // The decoded words carry the error flags; a symbol counts once even if
                        // both flags are set.
                        if (data10b[i].IsFlagSet(SYMERR10b) || (data10b[i].IsFlagSet(DISPERR10b)))
                            errCnt++;
                    }

                    // Strict less-than keeps the earliest offset among equal scores.
                    if (errCnt < bestErrCnt)
                    {
                        bestErrCnt = errCnt;
                        bestStart = startBit;
                        bestDisp = disp;
                    }
                }
                startBit++;
            }

            // At most one flagged symbol among those decoded is accepted as a lock.
            if (bestErrCnt <= 1)
            {
                startBit = bestStart;
                disp = bestDisp;
                return 0;
            }
            else
                return -403;
        }

        //Decodes the 8b10b encoded symbols of a bit stream starting at a given bit.
        public static int DecodeFrom8b10bBitStreamGivenStart(byte[] bitStream, int startBit, int endBitP1, bool disp, out int[] encSymStream, out int[] symStream)
        {
            encSymStream = null;
            symStream = null;

            // Clipping to the stream end means an overlong endBitP1 is harmless.
            if (endBitP1 > bitStream.Length)
                endBitP1 = bitStream.Length;
            int retVal;
            // Trailing bits that do not fill a whole code are dropped; for example bits 3 to 100
            // give (100 - 3) / 10 = 9 symbols covering bits 3-92.
            int symCnt = (endBitP1 - startBit) / 10;

            retVal = BitToSymStream(bitStream, startBit, symCnt, 10, true, out encSymStream);
            if (retVal < 0)
                return retVal;

            // Decoding begins at the given disparity; the running disparity reached at the end is
            // kept only in the local disp.
            retVal = Dec8b10b(encSymStream, disp, out symStream, ref disp);
            if (retVal < 0)
                return retVal;

            return 0;
        }
        //Decodes the bit stream into 8b10b symbols, starting at the first start-of-frame code.
        public static int DecodeFrom8b10bBitStream(byte[] bitStream, out int startBit, out int[] encSymStream, out int[] symStream)
        {
            int retVal;
            bool disp = false;

            startBit = 0;
            encSymStream = null;
            symStream = null;

            // A missing start code returns -401 here and leaves both output arrays null.
            retVal = FindFirstSOFBit(bitStream, ref startBit, ref disp);
            if (retVal < 0)
                return retVal;

            // Decodes from the start code to the end of the stream, so the start code itself is
            // the first decoded symbol.
            retVal = DecodeFrom8b10bBitStreamGivenStart(bitStream, startBit, bitStream.Length, disp, out encSymStream, out symStream);
            //encSymstream has 10 bit symbols
            //symstream is the resulted decoded stream. START code is also decoded
            return retVal;
        }

        /// <summary>
        /// Decodes every whole symbol that ends at or before the start code found at SOFBit,
        /// aligned so that the last decoded symbol is the one beginning at SOFBit.
        /// </summary>
        public static int Decode8b10bFromBitStreamBeforeSOF(byte[] bitStream, int SOFBit, out int startBit, out int[] encSymStream, out int[] symStream)
        {
            int[] SOFList = new int[] { 250, 773, 248, 775 };
            encSymStream = null;
            symStream = null;

            int retVal, ii;
            // Example: SOFBit = 37 gives symCnt = 4 and startBit = 7, so symbols start at bits 7,
            // 17, 27 and 37; startBit is always SOFBit mod 10.
            int symCnt = (SOFBit + 10) / 10; // add 1 for the 250 or 248 code
            startBit = SOFBit - (10 * (symCnt - 1));

            retVal = BitToSymStream(bitStream, startBit, symCnt, 10, true, out encSymStream);
            if (retVal < 0)
                return retVal;

            bool disp = false;
            retVal = Dec8b10b(encSymStream, disp, out symStream, ref disp);
            if (retVal < 0)
                return retVal;

            // The last raw symbol is compared with the 10b SOF values and its decode must carry no
            // error. If none match, the stream is decoded again assuming positive starting disparity.
            int lastBit = symStream[symStream.Length - 1];
            for (ii = 0; ii < SOFList.Length; ii++)
            {
                if ((encSymStream[encSymStream.Length - 1] == SOFList[ii]) && ((lastBit & (SYMERR10b | DISPERR10b)) == 0))
                    return 0;
            }

            // The retry result is returned as is; the start-code check is not repeated for it.
            disp = true;
            retVal = Dec8b10b(encSymStream, disp, out symStream, ref disp);
            return retVal;
        }

        //Matches the symbols of the bit stream with a set of codes and returns the bit index and the set index
        public static int FindSymInBitStream(byte[] bitStream, int startBit, int maxBitCnt, int[] symSet, int bitsPerSym, bool msbFirst, ref int symInx)
        {
            // Returns -404 when the search range runs past the stream, before any bits are read.
            if (startBit + maxBitCnt > bitStream.Length)
                return -404;

            int testSym;
            // Candidate offsets run from startBit up to, but not including, startBit + maxBitCnt -
            // bitsPerSym.
            for (int i = startBit; i < startBit + maxBitCnt - bitsPerSym; i++)
            {
                testSym = BuildSym(bitStream, i, bitsPerSym, msbFirst);
                // symInx is the ref parameter used as the loop variable, so on a match the caller
                // gets the matching set index, and on no match it is left at symSet.Length.
                for (symInx = 0; symInx < symSet.Length; symInx++)
                {
                    if (testSym == symSet[symInx])
                        // found matching sym
                        return i;
                }
            }

            //did not detect any matching symbol
            return -400;
        }

        //Used when a start bit index may be less than 0; those bits come from the preceding bit stream.
        public static int BuildSym(byte[] precBitStream, byte[] bitStream, int startBit, int bitsPerSym, bool msbFirst)
        {
            byte data0;
            int bitUsed;
            int resultSym = 0;

            // A negative bitUsed reads from the end of precBitStream: -3 reads
            // precBitStream[Length - 3], and the bits continue into bitStream[0] once bitUsed
            // reaches 0.
            bitUsed = startBit;
            for (int i = 0; i < bitsPerSym; i++)
            {
                if (bitUsed < 0)
                    data0 = precBitStream[precBitStream.Length + bitUsed];
                else
                    data0 = bitStream[bitUsed];
                bitUsed++;
                // The byte is shifted in as it is, so the stream must hold only 0 or 1; the
                // overload below ignores any value other than 1.
                if (msbFirst)
                    resultSym |= data0 << (bitsPerSym - i - 1);
                else
                    resultSym |= data0 << i;
            }

            return resultSym;
        }

        //Takes a byte array and returns an integer after shifting it
        public static int BuildSym(byte[] bitStream, int startBit, int bitsPerSym, bool msbFirst)
        {
            int bitUsed;
            int resultSym = 0;

            bitUsed = startBit;
            for (int i = 0; i < bitsPerSym; i++)
            {
                // Example with bits 1, 1, 0: MSB first gives 6, and LSB first gives 3.
                if (bitStream[bitUsed++] == 1)
                {
                    if (msbFirst)
                        resultSym |= (1 << (bitsPerSym - i - 1));
                    else
                        resultSym |= (1 << i);
                }
            }

            return resultSym;
        }

        public static byte[] PackBitStream(byte[] bitStream, bool msbFirst)
        {
            // Packs the whole stream starting at bit 0.
            return PackBitStream(bitStream, msbFirst, 0, bitStream.Length);
        }

        public static byte[] PackBitStream(byte[] bitStream, bool msbFirst, int startBitInx, int bitCnt)
        {
            byte curByte;
            int bitIndex = startBitInx;

            if (bitStream == null)
                return null;

            // Rounds up to whole bytes, for example 10 bits give 2 bytes.
            byte[] packedBitStream = new byte[(bitCnt + 7) / 8];

            for (int i = 0; i < packedBitStream.Length; i++)
            {
                curByte = 0;
                for (int j = 0; j < 8; j++)
                {
                    // Bits past the end of bitStream become zero padding; before that, the last
                    // byte is filled from whatever bits follow, so a partial final byte may take
                    // bits beyond bitCnt.
                    if (bitIndex < bitStream.Length)
                    {
                        if (bitStream[bitIndex++] == 1)
                        {
                            if (msbFirst)
                                curByte |= (byte)(1 << (7 - j));
                            else
                                curByte |= (byte)(1 << j);
                        }
                    }
                }
                packedBitStream[i] = curByte;
            }

            return packedBitStream;
        }

        /// <summary>
        /// Produces 8 elements per byte, each 0 or 1; for example 0x05 LSB first unpacks to
        /// 1,0,1,0,0,0,0,0.
        /// </summary>
        public static byte[] UnpackBitStream(byte[] packedBitStream, bool msbFirst)
        {
            int bitStreamInx = 0;

            if (packedBitStream == null)
                return null;

            byte[] bitStream = new byte[packedBitStream.Length * 8];

            for (int i = 0; i < packedBitStream.Length; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    byte curByte = packedBitStream[i];
                    if (msbFirst)
                        bitStream[bitStreamInx++] = (byte)((curByte >> (7 - j)) & 0x01);
                    else
                        bitStream[bitStreamInx++] = (byte)((curByte >> j) & 0x01);
                }
            }

            return bitStream;
        }

        /// <summary>
        /// Builds symCnt symbols starting at startBit; the start may be negative, in which case the
        /// first bits come from the end of precBitStream.
        /// </summary>
        public static int BitToSymStream(byte[] precBitStream, byte[] bitStream, int startBit, int symCnt, int bitsPerSym, bool msbFirst, out int[] symStream)
        {
            symStream = null;

            // Returns -404 and a null array if the negative start reaches before precBitStream or
            // the last symbol would end past bitStream.
            if (-startBit > precBitStream.Length)
                return -404;

            if (startBit + (bitsPerSym * symCnt) > bitStream.Length)
                return -404;

            symStream = new int[symCnt];
            int curBit = startBit;

            for (int i = 0; i < symCnt; i++)
            {
                symStream[i] = BuildSym(precBitStream, bitStream, curBit, bitsPerSym, msbFirst);
                curBit += bitsPerSym;
            }

            return 0;
        }

        /// <summary>
        /// Returns -404 and a null array if the requested symbols would run past the stream;
        /// otherwise reads consecutive symbols with no gaps.
        /// </summary>
        public static int BitToSymStream(byte[] bitStream, int startBit, int symCnt, int bitsPerSym, bool msbFirst, out int[] symStream)
        {
            symStream = null;

            if (startBit + (bitsPerSym * symCnt) > bitStream.Length)
                return -404;

            symStream = new int[symCnt];
            int curBit = startBit;

            for (int i = 0; i < symCnt; i++)
            {
                symStream[i] = BuildSym(bitStream, curBit, bitsPerSym, msbFirst);
                curBit += bitsPerSym;
            }

            return 0;
        }

        public static int SymToBitStream(int[] symStream, int startSym, int symCnt, int bitsPerSym, bool msbFirst, int prependBitCnt, out byte[] bitStream)
        {
            int symIndex;

            bitStream = null;

            // Returns -404 with a null stream when the requested symbols exceed the array.
            if (startSym + symCnt > symStream.Length)
                return -404;

            bitStream = new byte[(symCnt * bitsPerSym) + prependBitCnt];

            symIndex = 0;
            // The prepended bits alternate starting with 0, for example 3 bits give 0,1,0.
            for (int i = 0; i < prependBitCnt; i++)
                bitStream[symIndex++] = (byte)(i & 1);

            int curSym;
            for (int symi = 0; symi < symCnt; symi++)
            {
                curSym = symStream[symi];
                for (int bitNuma = 0; bitNuma < bitsPerSym; bitNuma++)
                {
                    if (msbFirst)
                        bitStream[symIndex++] = (byte)((curSym >> (bitsPerSym - bitNuma - 1)) & 0x01);
                    else
                        bitStream[symIndex++] = (byte)((curSym >> bitNuma) & 0x01);
                }
            }

            return 0;
        }

        /// <summary>
        /// Encodes the whole array; disp carries the running disparity in and out.
        /// </summary>
        public static int Enc8b10b(int[] data8b, ref bool disp, out int[] data10b)
        {
            return Enc8b10b(data8b, data8b.Length, ref disp, out data10b);
        }

        public static int Enc8b10b(int[] data8b, int data8bCnt, ref bool disp, out int[] data10b)
        {
            // disp threads through every symbol in order, so each code depends on all words before
            // it; the method always returns 0.
            data10b = new int[data8bCnt];

            for (int i = 0; i < data8bCnt; i++)
                Enc8b10bSym(data8b[i], ref disp, out data10b[i]);

            return 0;
        }

        /// <summary>
        /// Value-in, ref-out form used by the table builders, so the same starting disparity can be
        /// reused for every table entry.
        /// </summary>
        public static int Enc8b10bSym(int data8b, bool dispIn, ref int data10b, ref bool dispOut)
        {
            bool inOut = dispIn;
            int retVal = Enc8b10bSym(data8b, ref inOut, out data10b);
            dispOut = inOut;
            return retVal;
        }

        /// <summary>
        /// Trace for data word 0 at negative disparity: the 5b6b row 0 gives 0x27 and toggles to
        /// positive; the 3b4b row 0 at positive gives 4 and toggles back. The result is 0x27
        /// &lt;&lt; 4 | 4 = 0x274, ending negative.
        /// </summary>
        public static int Enc8b10bSym(int data8b, ref bool disp, out int data10b)
        {
            if ((data8b & ESC10b) == ESC10b)
            {
                data10b = data8b & 0x3ff;
                return 0;
            }

            bool isCtl = ((data8b & CTL10b) != 0);
            int inx2;

            int sym5b = data8b & 0x1f;
            int sym3b = (data8b >> 5) & 0x07;

            // Forcing applies only to this symbol's starting disparity; the toggles below then
            // continue from it, and later symbols inherit the result.
            int forceDisp = ((data8b >> DISP_FORCE_SHIFT) & 0x03);

            int procDisp;
            int[,] encTbl;

            if (forceDisp != DISP_NO_FORCE)
            {
                if (forceDisp == DISP_FORCE_NEG)
                    disp = false;
                else if (forceDisp == DISP_FORCE_POS)
                    disp = true;
                else // force invert
                    disp = !disp;
            }

            encTbl = isCtl ? encCtl5b6b : encData5b6b;
            // The 6-bit code is chosen by the disparity in effect before this sub-block.
            procDisp = disp ? encTbl[sym5b, 1] : encTbl[sym5b, 0];
            // Under DISP_FORCE_INV the toggle is skipped, so the inverted disparity carries
            // straight into the 3b4b stage.
            if ((encTbl[sym5b, 2] == 1) && (forceDisp != DISP_FORCE_INV))
                disp = !disp;

            if (isCtl)
                encTbl = encCtl3b4b;
            else
                if (NeedAltEnc(data8b, disp))
                encTbl = encData3b4bAlt;
            else
                encTbl = encData3b4b;

            // The 4-bit code is chosen by the disparity left after the 6-bit sub-block, and its
            // toggle flag sets the disparity passed to the next symbol.
            inx2 = disp ? encTbl[sym3b, 1] : encTbl[sym3b, 0];
            if (encTbl[sym3b, 2] == 1)
                disp = !disp;

            data10b = (procDisp << 4) | inx2;
            return 0;
        }

        /// <summary>
        /// Tries the expected disparity first. If that fails but the opposite one matches, the
        /// value is kept with DISPERR10b and -405 is returned. If neither matches, the result is
        /// SYMERR10b and -400, and dispOut keeps its incoming value.
        /// </summary>
        public static int Dec8b10bSym(int data10b, bool dispIn, ref int data8b, ref bool dispOut)
        {
            int retVal = Find10bMatch(data10b, dispIn, ref data8b, ref dispOut);
            if (retVal < 0)
            {
                // In this retry, dispOut is derived from the opposite disparity, so decoding
                // continues as if the sender had used that one.
                retVal= Find10bMatch(data10b, !dispIn, ref data8b, ref dispOut);
                if (retVal == 0)
                {
                    data8b |= DISPERR10b;
                    retVal = -405;
                }
                else
                    data8b |= SYMERR10b;
            }
            return retVal;
        }

        /// <summary>
        /// Every symbol is decoded even after errors. The running disparity is carried from symbol
        /// to symbol in the local inOut, and the return value is the negative code of the last
        /// failing symbol, or 0.
        /// </summary>
        public static int Dec8b10b(int[] data10b, bool dispIn, out int[] data8b, ref bool dispOut)
        {
            int retVal, retVal2 = 0;
            bool inOut = dispIn;
            data8b = new int[data10b.Length];

            for (int i = 0; i < data8b.Length; i++)
            {
                retVal = Dec8b10bSym(data10b[i], inOut, ref data8b[i], ref inOut);
                if (retVal < 0)
                    retVal2 = retVal;
            }

            return retVal2;
        }

        /// <summary>
        /// Reports whether a data word needs the alternate row 7 of the 3b4b table: x = 11, 13 or
        /// 14 at positive disparity, or x = 17, 18 or 20 at negative. Only bits 0-4 are examined,
        /// so the same x triggers it whatever y is, and the table differs from encData3b4b only for
        /// y = 7.
        /// </summary>
        public static bool NeedAltEnc(int data, bool disp)
        {
            int sym5b = data & 0x1F;

            if (disp == true)
            {
                switch (sym5b)
                {
                    case 11:
                    case 13:
                    case 14:
                        return true;
                }
            }
            else
            {
                if ((sym5b == 17) || (sym5b == 18) || (sym5b == 20))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads exactly the first 10 characters, MSB first (s[0] becomes bit 9). Any character
        /// other than '1' counts as 0. disp receives ones minus zeros, for example 0 for five ones
        /// and +2 for six.
        /// </summary>
        public static void Parse10bString(string s, ref int val, ref int disp)
        {
            disp = 0;
            val = 0;
            for (int i = 0; i < 10; i++)
            {
                if (s[i] == '1')
                {
                    disp++;
                    val |= (1 << (9 - i));
                }
                else
                    disp--;
            }
        }

        /// <summary>
        /// Control tables are searched before data tables, so a code present in both decodes as
        /// control. The search is linear over 12 and then 256 rows. On a match code8b gets the word
        /// with bit 8 set for control, and dispOut keeps or flips dispIn by the row's balance;
        /// otherwise code8b = SYMERR10b and -400 is returned.
        /// </summary>
        public static int Find10bMatch(int code10b, bool dispIn, ref int code8b, ref bool dispOut)
        {
            int[,] encTbl = dispIn ? m_encCtrl10bPos : m_encCtrl10bNeg;

            int i;

            for (i = 0; i <= encTbl.GetUpperBound(0); i++)
            {
                if (code10b == encTbl[i, 0])
                {
                    // The m_encCtrl8b entries already contain 0x100, so the OR leaves them
                    // unchanged.
                    code8b = m_encCtrl8b[i] | CTL10b;
                    dispOut = (encTbl[i, 1] == 0) ? dispIn : !dispIn;
                    return 0;
                }
            }

            encTbl = dispIn ? m_encData10bPos : m_encData10bNeg;
            for (i = 0; i <= encTbl.GetUpperBound(0); i++)
            {
                if (code10b == encTbl[i, 0])
                {
                    code8b = i;
                    dispOut = (encTbl[i, 1] == 0) ? dispIn : !dispIn;
                    return 0;
                }
            }


            code8b = SYMERR10b;
            return -400 ;
        }

        /// <summary>
        /// Allocates fresh arrays and parses all 256 data strings per disparity, plus the first 12
        /// control strings during the same loop.
        /// </summary>
        public static void Build8b10bTables()
        {
            m_encData10bNeg = new int[CTL10b, 2];
            m_encData10bPos = new int[CTL10b, 2];
            m_encCtrl10bNeg = new int[12, 2];
            m_encCtrl10bPos = new int[12, 2];

            for (int i = 0; i < CTL10b; i++)
            {
                if (i < 12)
                {
                    Parse10bString(encCtrl10bNegStr[i], ref m_encCtrl10bNeg[i, 0], ref m_encCtrl10bNeg[i, 1]);
                    Parse10bString(encCtrl10bPosStr[i], ref m_encCtrl10bPos[i, 0], ref m_encCtrl10bPos[i, 1]);
                }

                Parse10bString(encData10bNegStr[i], ref m_encData10bNeg[i, 0], ref m_encData10bNeg[i, 1]);
                Parse10bString(encData10bPosStr[i], ref m_encData10bPos[i, 0], ref m_encData10bPos[i, 1]);
            }
        }

        /// <summary>
        /// Packs fields at bit 7, 4, 1 and 0 without masking, so an oversized field spills into its
        /// neighbour; for example (0, 1, 0, 1) gives 0x11.
        /// </summary>
        public static int buildDigRFHdr(int rti, int cri, int xlc_id, int lci)
        {
            return (rti << 7) | (cri << 4) | (xlc_id << 1) | lci;
        }

        /// <summary>
        /// Runs a bit-serial 16-bit CRC from 0xFFFF over payloadLen words, taking bits 7..0 of each
        /// word in that order. With a null array it processes payloadLen zero bytes. The register
        /// is then bit-reversed and complemented, and the low 16 bits are returned.
        /// </summary>
        public static int ComputeCRC(int[] data, int payloadStart, int payloadLen)
        {
            int CRC = 0xFFFF;
            int curByte;
            int lsb;
            int fcs;

            int i;
            int j;

            curByte = 0;
            for (i = 0; i < payloadLen; i++)
            {
                if (data != null)
                    curByte = data[payloadStart + i];
                for (j = 7; j >= 0; j--)
                {
                    // The feedback bit is the register's bit 0 XOR the input bit; it is folded
                    // back at bits 15, 10 and 3 after the right shift.
                    lsb = ((CRC & 1) ^ ((curByte >> j) & 1));
                    CRC = (CRC >> 1) ^ ((lsb << 15) | (lsb << 10) | (lsb << 3));
                }
            }

            fcs = 0;
            // Reverses the 16 bits, so register bit 15 becomes bit 0 of fcs.
            for (i = 0; i < 16; i++)
                fcs |= ((CRC >> (15 - i) & 1) << i);

            return (~fcs & 0xFFFF);
        }

        /// <summary>
        /// Produces a test symbol sequence seeded from the clock, so every call differs. The fixed
        /// writes need len of at least 16.
        /// </summary>
        public static int[] GenData(int len)
        {
            bool firstEsc = true;
            Random r = new Random((int)DateTime.Now.Ticks);
            int dataWord = 0x00;

            int[] K = new int[] { K28_0, K28_1, K28_2, K28_3, K28_4, K28_5, K28_6, K28_7, K23_7, K27_7, K29_7, K30_7};
            int crc = 0;

            int[] data = new int[len];
            double[] randData = new double[len];

            int dataIndex = 0;

            crc = ComputeCRC(new int[] { 213, 3, 168, 25, 180, 47, 5, 59, 68, 70, 56, 86, 25, 102, 196, 118, 43, 134, 161, 150, 1, 166, 153, 182, 129, 198, 39, 214, 93, 230, 63, 246, 108 }, 0, 33);

            dataIndex = 0;
            // 0x13FF and 0x1155 carry ESC10b, so the encoder emits their low 10 bits verbatim
            // instead of encoding them.
            data[dataIndex++] = 0x13FF;
            data[dataIndex++] = 0x13FF;
            data[dataIndex++] = 0x1155;
            data[dataIndex++] = 0x1155;
            data[dataIndex++] = 0x1155;
            data[dataIndex++] = K[5];
            data[dataIndex++] = buildDigRFHdr(0, dataWord++, 0, 1);
            for (int i = 0; i < 9; i++)
                data[dataIndex++] = ((i + 1) << 4) | ((i + 2) << 4);

            // The loop starts at index 2, so it replaces every entry written after the first two.
            for (int i = 2; i < len; i++)
            {
                // r.Next(0xFF) returns 0..254.
                data[i] = r.Next(0xFF);
                randData[i] = r.NextDouble();
                // About 1 in 100 positions becomes a control word: K28_5 the first time, then one
                // of K[0]..K[10], because r.Next(11) never yields 11.
                if (randData[i] < 0.01)
                {
                    if (firstEsc)
                        data[i] = K[5];
                    else
                        data[i] = K[r.Next(11)];
                    firstEsc = false;
                }
            }

            return data;
        }

        public static int EncodeTest8b10bPackedBitStream(int len, out int[] symStream, out byte[] packedByteStream)
        {
            // The generated symbols are returned too, so a caller can compare them with the
            // decoded output.
            symStream = GenData(len);
            return EncodeTo8b10bPackedBitStream(symStream, out packedByteStream);
        }

        /// <summary>
        /// Repeats a generate, encode, pack, unpack and decode round trip iter times. It returns
        /// the first negative code from those steps, otherwise 0, and counts mismatches only in a
        /// local errCnt.
        /// </summary>
        public static int Test(int testLen, int iter)
        {
            int retVal;

            int[] data8bIn = null;
            int[] data8bOut = null;
            int[] encData10b = null;

            byte[] OofBits = null;
            int startBit = 0;

            for (int i = 0; i < iter; i++)
            {
                data8bIn = null;
                retVal = EncodeTest8b10bPackedBitStream(testLen, out data8bIn, out OofBits);
                
                if (retVal < 0)
                    return retVal;

                retVal = DecodeFromPacked8b10bBitStream(OofBits, out startBit, out encData10b, out data8bOut);
                if (retVal < 0)
                    return retVal;

                // No bits are prepended when encoding, so the start code's bit index divided by 10
                // is its index in the input words, which aligns decoded symbol j with input
                // startSym + j.
                int startSym = startBit / 10;

                int errCnt = 0;
                for (int j = 0; j < data8bOut.Length; j++)
                {
                    if (data8bOut[j] != data8bIn[startSym + j])
                    {
                        errCnt++;
                    }
                }
            }

            return 0;
        }
    }
}
