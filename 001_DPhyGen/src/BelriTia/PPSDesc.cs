/*
 * Models a DSC picture parameter set and converts it to and from its packed 128-byte form in
 * ppsBuf. ParsePPSBuf reads every field out of ppsBuf; BuildPPSBuf clears the buffer and writes
 * the fields back, so the two invert each other for values that fit their bit widths. Multi-byte
 * fields are big-endian, and narrow fields are masked on read. The rate-control thresholds are
 * stored scaled down by 64, and each range's QP limits and offset are packed into one word. The
 * fields marked calculated start at -1 until ParsePPSBuf or a caller sets them.
 */
using System;

namespace BelriTia
{
    public class PPSDesc
    {
        public PPSDesc()
        {
        }

        public PPSDesc(PPSDesc src)
        {
        }

        public PPSDesc(byte[] ppsBuf)
        {
        }
        public int flags = 0;
        public const int FLAG_FIRST_LINE_BPG_OFFSET_PRESENT = 0x1;
        public int ppsID = 0;
        public int bitsPerComponent = 8;
        public bool simple422 = false;
        public bool vbrEnable = false;
        public bool native420 = false;
        public bool native422 = false;
        // Note from Section 3.2.2 of DSC 1.2 SCR spec:
        // For YCbCr 4:2:0 formats, (same as YCbCr 4:2:2), there can be trade-offs between buffer size and visual quality.
        // For example, choosing a smaller value for second_line_bpg_offset (below 12) tends to lower (and sometimes make slightly noisier)
        // visual quality; whereas choosing a larger value for second_line_bpg_offset (above 12) tends to increase buffer size in the decoder.
        public byte[] ppsBuf = new byte[128];
        /// <summary>
        /// Major and minor version share byte 0 as two nibbles, so major 1 and minor 2 become 0x12.
        /// </summary>
        public int dscVersionMajor = 1;
        public int dscVersionMinor = 2;
        public int secondLineBpgOffset = 0;
        public int nslBpgOffset = 0;      //for 1.2 spec, non-zero indicates "not_second_line_bpg_offser" is used.
        /// <summary>
        /// Stored in 4 bits, where 16 is written as 0; bitsPerComponent shares the same byte and
        /// the same convention.
        /// </summary>
        public int lineBufDepth = 16;
        public bool blockPredEnable = true;
        public bool convertRGB = true;
        /// <summary>
        /// Kept as a double so fractional rates survive; the PPS stores the rate in sixteenths of a
        /// bit.
        /// </summary>
        public double bitsPerPixel = 8.0;
        public int picHeight = 480;
        public int picWidth = 640;
        public int sliceHeight = 8;
        public int sliceWidth = 640;
        public int chunkSize = 640;
        public int initialXmitDelay = 512;
        /// <summary>
        /// If a two-byte field like this is still -1 when BuildPPSBuf runs, it is written as 0xFF
        /// 0xFF.
        /// </summary>
        public int initialDecDelay = -1;      // calculated
        public int initialScaleValue = -1;    // calculated
        public int scaleIncrementInterval = -1;       // calculated
        public int scaleDecrementInterval = -1;       // calculated
        public int firstLineBpgOffset = -1;   // for 1.2 spec, bpg_offset is inserted as bits 5:0 in first_line_bpg_offset
        public int nflBpgOffset = -1;     // for 1.2 spec, non_first_line_bpg_offset is a 16-bit field with leading 6 bits reserved as 0.
        public int secondLineOffsetAdj = 0;   //for 1.2 spec, see Table 3-11 in the spec
        public int sliceBpgOffset = -1;       // calculated
        public int initialOffset = 6144;
        public int finalOffset = -1;          // calculated
        public int flatnessMinQp = 3;
        public int flatnessMaxQp = 12;
        public int flatnessDetThresh = 2;
        public int rcModelSize = 8192;
        public int rcEdgeFactor = 6;
        public int rcQuantIncrLimit0 = 11;
        public int rcQuantIncrLimit1 = 11;
        public int rcTgtOffsetHi = 3;
        public int rcTgtOffsetLo = 3;

        /// <summary>
        /// The PPS stores each threshold divided by 64, so only multiples of 64 round-trip: 896 is
        /// written as 14 and read back as 896.
        /// </summary>
        public int[] rcBufThresh = new int[] { 896, 1792, 2688, 3584, 4480, 5376, 6272, 6720, 7168, 7616, 7744, 7872, 8000, 8064 };

        /// <summary>
        /// Holds fifteen ranges, one more than the thresholds. The minQp, maxQp and offset of range
        /// i are packed into one 16-bit word.
        /// </summary>
        public int[] rcMinQp = new int[] { 0, 0, 1, 1, 3, 3, 3, 3, 3, 3, 5, 5, 5, 9, 12 };

        public int[] rcMaxQp = new int[] { 4, 4, 5, 6, 7, 7, 7, 8, 9, 10, 10, 11, 11, 12, 13 };

        /// <summary>
        /// Offsets are signed and stored in 6 bits, so they must lie in -32..31.
        /// </summary>
        public int[] rcOffset = new int[] { 2, 0, 0, -2, -4, -6, -8, -8, -8, -10, -10, -12, -12, -12, -12 };

        /// <summary>
        /// Overwrites the rate-control arrays in place, so they must already hold 14 and 15
        /// entries. Only bytes 0..93 of ppsBuf are read. Returns 0 unconditionally.
        /// </summary>
        public int ParsePPSBuf()
        {
            dscVersionMajor = ppsBuf[0] >> 4;
            dscVersionMinor = ppsBuf[0] & 0x0F;
            ppsID = ppsBuf[1];
            bitsPerComponent = ppsBuf[3] >> 4;
            // A stored 0 means 16, matching the encoding in BuildPPSBuf.
            if (bitsPerComponent == 0) bitsPerComponent = 16;
            lineBufDepth = ppsBuf[3] & 0x0F;
            if (lineBufDepth == 0) lineBufDepth = 16;
            // Byte 4 holds four flags in bits 5..2 and the top two bits of the rate in bits 1..0.
            blockPredEnable = ExtensionMethods.IsBitSet(ppsBuf[4], 5);
            convertRGB = ExtensionMethods.IsBitSet(ppsBuf[4], 4);
            simple422 = ExtensionMethods.IsBitSet(ppsBuf[4], 3);
            vbrEnable = ExtensionMethods.IsBitSet(ppsBuf[4], 2);
            // The field is 10 bits in sixteenths of a bit, so the fraction is kept:
            // 0x0C0 (192) reads back as 12.0, while 0x0C8 (200) reads back as 12.5.
            bitsPerPixel = ((ppsBuf[4] & 0x03) << 8 | ppsBuf[5]) / 16.0;
            picHeight = ppsBuf[6] << 8 | ppsBuf[7];
            picWidth = ppsBuf[8] << 8 | ppsBuf[9];
            sliceHeight = ppsBuf[10] << 8 | ppsBuf[11];
            sliceWidth = ppsBuf[12] << 8 | ppsBuf[13];
            chunkSize = ppsBuf[14] << 8 | ppsBuf[15];
            initialXmitDelay = ppsBuf[16] << 8 | ppsBuf[17];
            initialDecDelay = ppsBuf[18] << 8 | ppsBuf[19];
            // Only the low 6 bits of byte 21 are kept.
            initialScaleValue = ppsBuf[21] & 0x3F;
            scaleIncrementInterval = ppsBuf[22] << 8 | ppsBuf[23];
            scaleDecrementInterval = ppsBuf[24] << 8 | ppsBuf[25];
            // Only the low five bits of byte 27 are kept.
            firstLineBpgOffset = ppsBuf[27] & 0x1F;
            nflBpgOffset = ppsBuf[28] << 8 | ppsBuf[29];
            sliceBpgOffset = ppsBuf[30] << 8 | ppsBuf[31];
            initialOffset = ppsBuf[32] << 8 | ppsBuf[33];
            finalOffset = ppsBuf[34] << 8 | ppsBuf[35];
            flatnessMinQp = ppsBuf[36] & 0x1F;
            flatnessMaxQp = ppsBuf[37] & 0x1F;
            rcModelSize = (ppsBuf[38] << 8 | ppsBuf[39]);
            rcEdgeFactor = ppsBuf[40] & 0x0F;
            rcQuantIncrLimit0 = ppsBuf[41] & 0x1F;
            rcQuantIncrLimit1 = ppsBuf[42] & 0x1F;
            rcTgtOffsetHi = ppsBuf[43] >> 4;
            rcTgtOffsetLo = ppsBuf[43] & 0x0F;
            for (int i = 0; i < 14; i++)
                rcBufThresh[i] = ppsBuf[44 + i] << 6;
            for (int i = 0; i < 15; i++)
            {
                // Each range is a big-endian word with minQp in bits 15..11, maxQp in bits 10..6
                // and the offset in bits 5..0.
                int val = ppsBuf[58 + 2 * i] << 8 | ppsBuf[58 + 2 * i + 1];
                rcMinQp[i] = (val >> 11) & 0x1F;
                rcMaxQp[i] = (val >> 6) & 0x1F;
                // Sign-extends the 6-bit offset: a stored 54 gives 54 ^ 32 = 22, then 22 - 32 =
                // -10, while a stored 2 stays 2.
                rcOffset[i] = ((val & 0x3F) ^ 0x20) - 0x20;
            }
            // Byte 88 bit 1 marks native 4:2:0 and bit 0 marks native 4:2:2.
            native420 = ExtensionMethods.IsBitSet(ppsBuf[88], 1);
            native422 = ExtensionMethods.IsBitSet(ppsBuf[88], 0);
            secondLineBpgOffset = ppsBuf[89] & 0x1F;
            nslBpgOffset = ppsBuf[90] << 8 | ppsBuf[91];
            secondLineOffsetAdj = ppsBuf[92] << 8 | ppsBuf[93];
            return 0;
        }

        /// <summary>
        /// Clears the whole buffer first, so unwritten bytes (2, 20, 26 and everything past 93) are
        /// 0 and the flag bits ORed into bytes 4 and 88 start from zero. Values are cast to byte
        /// without masking, so each field must fit its width for ParsePPSBuf to read it back
        /// unchanged. Returns 0 unconditionally.
        /// </summary>
        public int BuildPPSBuf()
        {
            Array.Clear(ppsBuf, 0, 128);
            ppsBuf[0] = (byte)(dscVersionMajor << 4 | dscVersionMinor);
            ppsBuf[1] = (byte)ppsID;
            // 16 does not fit in 4 bits, so it is encoded as 0.
            int lbd = lineBufDepth;
            if (lbd == 16) lbd = 0;
            int bpc = bitsPerComponent;
            if (bpc == 16) bpc = 0;
            ppsBuf[3] = (byte)(bpc << 4 | lbd);
            // Truncates to sixteenths: 12.5 gives 200 (0x0C8), whose top two bits go into byte 4
            // and low eight bits into byte 5. A rate of 64 or more would carry into the flag bits
            // of byte 4.
            int bpp = (int)(16.0 * bitsPerPixel);
            ppsBuf[4] = (byte)(bpp >> 8);
            if (blockPredEnable)
                ppsBuf[4] |= 0x20;
            if (convertRGB)
                ppsBuf[4] |= 0x10;
            if (simple422)
                ppsBuf[4] |= 0x08;
            if (vbrEnable)
                ppsBuf[4] |= 0x04;
            ppsBuf[5] = (byte)(bpp & 0xFF);
            ppsBuf[6] = (byte)(picHeight >> 8);
            ppsBuf[7] = (byte)(picHeight & 0xFF);
            ppsBuf[8] = (byte)(picWidth >> 8);
            ppsBuf[9] = (byte)(picWidth & 0xFF);
            ppsBuf[10] = (byte)(sliceHeight >> 8);
            ppsBuf[11] = (byte)(sliceHeight & 0xFF);
            ppsBuf[12] = (byte)(sliceWidth >> 8);
            ppsBuf[13] = (byte)(sliceWidth & 0xFF);
            ppsBuf[14] = (byte)(chunkSize >> 8);
            ppsBuf[15] = (byte)(chunkSize & 0xFF);
            ppsBuf[16] = (byte)(initialXmitDelay >> 8);
            ppsBuf[17] = (byte)(initialXmitDelay & 0xFF);
            ppsBuf[18] = (byte)(initialDecDelay >> 8);
            ppsBuf[19] = (byte)(initialDecDelay & 0xFF);
            // Must be 0..63 to read back unchanged, since ParsePPSBuf keeps only the low 6 bits.
            ppsBuf[21] = (byte)initialScaleValue;
            ppsBuf[22] = (byte)(scaleIncrementInterval >> 8);
            ppsBuf[23] = (byte)(scaleIncrementInterval & 0xFF);
            ppsBuf[24] = (byte)(scaleDecrementInterval >> 8);
            ppsBuf[25] = (byte)(scaleDecrementInterval & 0xFF);
            ppsBuf[27] = (byte)(firstLineBpgOffset);
            ppsBuf[28] = (byte)(nflBpgOffset >> 8);
            ppsBuf[29] = (byte)(nflBpgOffset & 0xFF);
            ppsBuf[30] = (byte)(sliceBpgOffset >> 8);
            ppsBuf[31] = (byte)(sliceBpgOffset & 0xFF);
            ppsBuf[32] = (byte)(initialOffset >> 8);
            ppsBuf[33] = (byte)(initialOffset & 0xFF);
            ppsBuf[34] = (byte)(finalOffset >> 8);
            ppsBuf[35] = (byte)(finalOffset & 0xFF);
            ppsBuf[36] = (byte)(flatnessMinQp);
            ppsBuf[37] = (byte)(flatnessMaxQp);
            ppsBuf[38] = (byte)(rcModelSize >> 8);
            ppsBuf[39] = (byte)(rcModelSize & 0xFF);
            ppsBuf[40] = (byte)(rcEdgeFactor);
            ppsBuf[41] = (byte)(rcQuantIncrLimit0);
            ppsBuf[42] = (byte)(rcQuantIncrLimit1);
            // The two 4-bit targets share one byte, with the high target in the upper nibble.
            ppsBuf[43] = (byte)(rcTgtOffsetHi << 4 | rcTgtOffsetLo);
            for (int i = 0; i < 14; i++)
                ppsBuf[44 + i] = (byte)(rcBufThresh[i] >> 6);
            for (int i = 0; i < 15; i++)
            {
                // Masking the offset to 6 bits stores negatives in two's complement. With range
                // 0's defaults (min 0, max 4, offset 2), the word is 4<<6 | 2 = 258, written as
                // bytes 0x01 and 0x02.
                int val = rcMinQp[i] << 11 | rcMaxQp[i] << 6 | (rcOffset[i] & 0x3F);
                ppsBuf[58 + 2 * i] = (byte)(val >> 8);
                ppsBuf[58 + 2 * i + 1] = (byte)(val & 0xFF);
            }
            // These bits are ORed onto the byte cleared at the start.
            if (native420)
                ppsBuf[88] |= 0x02;
            if (native422)
                ppsBuf[88] |= 0x01;
            ppsBuf[89] = (byte)(secondLineBpgOffset);
            ppsBuf[90] = (byte)(nslBpgOffset >> 8);
            ppsBuf[91] = (byte)(nslBpgOffset & 0xFF);
            ppsBuf[92] = (byte)(secondLineOffsetAdj >> 8);
            ppsBuf[93] = (byte)(secondLineOffsetAdj & 0xFF);
            return 0;
        }
    }

}
