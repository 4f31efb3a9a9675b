/*
 * Converts lines of 10- or 12-bit pixel samples to and from 8-, 7- or 6-bit predictive codes, and
 * packs or unpacks code and raw sample streams as bytes. Each CompressLine method walks a line in
 * index order. For every pixel it takes a prediction from GetPred, encodes the pixel with the
 * matching Encode method, and decodes the code straight away into a local line. Later predictions
 * therefore use the same reconstructed values that an UncompressLine call will produce from the
 * codes. GetUsePred1Flag picks between the two-back predictor and ComputePred2 for a format pair,
 * and DebugBuildFrame fills a raw test frame.
 */
namespace DPhyGen
{
    using System;
    using System.IO.Ports;
    using System.Linq;
    using System.Windows.Forms;
    using CyUSB;
    using DPhyGenCtlRPC;

    unsafe partial class DPhyGenForm : Form
    {
        // pack data line
        public int PackLineToRaw6(int[] src, int W, byte[] dst, int dstStartInx)
        {
            // Packs W 6-bit values four at a time into three bytes, lowest value first, writing
            // 3*W/4 bytes from dstStartInx. src is always read from index 0. For example, src {1,
            // 2, 3, 4} gives 1 | 2<<6 | 3<<12 | 4<<18 = 0x103081, stored as bytes 0x81, 0x30,
            // 0x10.
            int t = 0;
            int dstInx = dstStartInx;
            int encVal;

            // A partial group of four cannot be packed, so such widths return -130 before anything
            // is written.
            if (W % 4 != 0)
            {
                return (-130);
            }
            for (int x = 0; x < (W / 4); x++)
            {
                encVal = 0;
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // Value i lands in bits 6*i to 6*i+5; the mask keeps a larger value from
                        // spilling into its neighbour's field.
                        encVal |= ((src[t++] & 0x3f) << (i * 6));
                    }
                    // The 24 packed bits are stored little-endian, the same order UnpackSyms6
                    // reads them back in.
                    dst[dstInx++] = (byte)((encVal >> 0) & 0xff);
                    dst[dstInx++] = (byte)((encVal >> 8) & 0xff);
                    dst[dstInx++] = (byte)((encVal >> 16) & 0xff);
                }
            }
            return (0);
        }

        // pack data line
        public int PackLineToRaw7(int[] src, int W, byte[] dst, int dstStartInx)
        {
            // Packs eight 7-bit values into 56 bits and stores them as seven bytes, lowest byte
            // first, so dst grows by 7*W/8 bytes from dstStartInx. Eight values of 0x7f fill all
            // seven bytes with 0xff.
            int t = 0;
            int dstInx = dstStartInx;

            if (W % 8 != 0)
            {
                return (-130);
            }
            for (int x = 0; x < (W / 8); x++)
            {
                // A ulong is needed because a group is 56 bits wide. The cast before the shift
                // keeps fields above bit 31 from being lost.
                ulong encVal = 0;
                {
                    for (int i = 0; i < 8; i++)
                    {
                        encVal |= (((ulong)src[t++] & 0x7f) << (i * 7));
                    }
                    // Only seven bytes are written, because the top byte of encVal is always zero
                    // here.
                    for (int i = 0; i < 7; i++)
                    {
                        dst[dstInx++] = (byte)((encVal >> (i * 8)) & 0xff);
                    }
                }
            }
            return (0);
        }

        private int UnpackSyms6(byte[] src, int srcStartInx, int symCnt, ref int[] dst)
        {
            // Reverses PackLineToRaw6: it reads symCnt/4 three-byte groups from srcStartInx and
            // writes symbols to dst from index 0. dst is not allocated here, so it must already
            // hold at least symCnt entries.
            int srcInx = srcStartInx;
            int t;
            int dstInx = 0;

            // One group carries exactly four symbols, so other counts return -130 with dst
            // untouched.
            if (symCnt % 4 != 0)
            {
                return (-130);
            }
            // loop through 3-byte chunks
            for (int x = 0; x < (symCnt / 4); x++)
            {
                // read 4 symbols from 3-byte chunk
                t = 0;
                {
                    // read one chunk into 3 bytes, LSB first
                    for (int i = 0; i < 3; i++)
                    {
                        // add each byte, LSB first
                        t |= (src[srcInx++] << (i * 8));
                    }
                    // decode 4 symbols, LSB first
                    for (int i = 0; i < 4; i++)
                    {
                        // Symbol i is bits 6*i to 6*i+5. For example, bytes 0x81, 0x30, 0x10 form
                        // 0x103081 and give symbols 1, 2, 3, 4.
                        dst[dstInx++] = ((t >> (i * 6)) & 0x3f);
                    }
                }
            }
            return (0);
        }

        private int UnpackSyms7(byte[] src, int srcStartInx, int symCnt, ref int[] dst)
        {
            // Reverses PackLineToRaw7: every seven source bytes become eight 7-bit symbols,
            // written to dst from index 0. dst must already have room for symCnt values.
            int srcInx = srcStartInx;
            int dstInx = 0;

            if (symCnt % 8 != 0)
            {
                return (-130);
            }
            // loop through 7-byte chunks
            for (int x = 0; x < (symCnt / 8); x++)
            {
                // Seven bytes form a 56-bit little-endian value. Each byte is widened to ulong
                // before shifting so that bytes 4 to 6 keep their place above bit 31.
                ulong t64 = 0;
                {
                    // read one chunk into 7 bytes, LSB first
                    for (int i = 0; i < 7; i++)
                    {
                        // add each byte, LSB first
                        t64 |= ((ulong)src[srcInx++] << (i * 8));
                    }
                    // decode 8 symbols, LSB first
                    for (int i = 0; i < 8; i++)
                    {
                        dst[dstInx++] = (int)((t64 >> (i * 7)) & 0x7f);
                    }
                }
            }
            return (0);
        }

        // unpack data line
        private int UnpackSyms10(byte[] src, int srcStartInx, int symCnt, ref int[] dstData)
        {
            // Reads raw 10-bit samples packed four to five bytes. The first four bytes carry the
            // upper eight bits of each sample, and the fifth carries the low two bits of all four,
            // with the first sample in bits 0-1. Counts that are not a multiple of four return
            // -130.
            if (symCnt % 4 != 0)
            {
                return (-130);
            }
            // The whole span of symCnt*5/4 bytes must fit in src before reading starts, so a short
            // buffer returns -130 instead of failing partway through the line.
            if ((srcStartInx + ((symCnt * 5) / 4)) > src.Length)
            {
                return (-130);
            }

            int srcInx = srcStartInx;
            int dstInx = 0;

            // A null destination is allocated with symCnt entries and handed back through ref. A
            // supplied array is reused and must hold at least symCnt values.
            if (dstData == null)
            {
                dstData = new int[symCnt];
            }

            for (int x = 0; x < (symCnt / 4); x++)
            {

                // Each of these four bytes is the high part of its own sample, shifted up to leave
                // room for two low bits.
                dstData[dstInx++] = src[srcInx++] << 2;
                dstData[dstInx++] = src[srcInx++] << 2;
                dstData[dstInx++] = src[srcInx++] << 2;
                dstData[dstInx++] = src[srcInx++] << 2;

                // srcInx now points at the shared fifth byte and advances only on the last read.
                // For example, a high byte of 0x80 with low bits 3 gives 0x203.
                dstData[dstInx - 4] |= (src[srcInx] >> 0) & 0x3;
                dstData[dstInx - 3] |= (src[srcInx] >> 2) & 0x3;
                dstData[dstInx - 2] |= (src[srcInx] >> 4) & 0x3;
                dstData[dstInx - 1] |= (src[srcInx++] >> 6) & 0x3;
            }
            return (0);
        }

        // unpack data line
        private int UnpackSyms12(byte[] src, int srcStartInx, int symCnt, ref int[] dstData)
        {
            // Reads raw 12-bit samples packed two to three bytes. The first two bytes are the
            // upper eight bits of each sample, and the third holds both low nibbles, with the
            // first sample in the lower nibble. Odd counts return -130.
            if (symCnt % 2 != 0)
            {
                return (-130);
            }
            // Requires symCnt*3/2 bytes to remain from srcStartInx, so the loop never reads past
            // the end of src.
            if ((srcStartInx + ((symCnt * 3) / 2)) > src.Length)
            {
                return (-130);
            }

            int srcInx = srcStartInx;
            int dstInx = 0;

            // The array is allocated only when the caller passes null; otherwise the caller's
            // array of at least symCnt entries is overwritten.
            if (dstData == null)
            {
                dstData = new int[symCnt];
            }

            for (int x = 0; x < (symCnt / 2); x++)
            {

                dstData[dstInx++] = (src[srcInx++] << 4);
                dstData[dstInx++] = (src[srcInx++] << 4);

                // For bytes 0xAB, 0xCD, 0xEF the two samples become 0xABF and 0xCDE.
                dstData[dstInx - 2] |= (src[srcInx] >> 0) & 0x0f;
                dstData[dstInx - 1] |= (src[srcInx++] >> 4) & 0x0f;
            }
            return (0);
        }

        private int Encode10_8_10_Pix(bool usePred, int pred, int x)
        {
            // Maps a 10-bit pixel to an 8-bit code. Without prediction the code is the pixel's top
            // eight bits. With prediction, the absolute difference from pred picks a band, coarser
            // for larger differences, and a sign bit is set when the pixel is below pred.
            // Differences past the last band fall back to a flag bit plus the pixel's top seven
            // bits.
            int enc = 0;
            int dif = 0;
            bool difLTPred = false;
            bool difOddND = false;

            if (!usePred)
            {
                // ensure top 5 bits are not zero
                enc = (x >> 2);
                // Zero is replaced by 1, so pixel values 0 to 3 all encode as 1 and decode as (1
                // << 2) + 2 = 6.
                if (enc == 0)
                {
                    enc = 1;
                }
            }
            else
            {
                difLTPred = x < pred;
                // difOddND also counts equality, so in the exact band a zero difference carries
                // the sign bit.
                difOddND = x <= pred;

                dif = Math.Abs(x - pred);
                if (dif < TOKEN_TYPE_3D_MODE)
                {
                    enc = (difOddND ? TOKEN_TYPE_3D_MODE : 0x00) | dif;
                }
                else if (dif < TOKEN_TYPE_3D_FORMAT)
                {
                    // In this band the difference is stored halved and loses its lowest bit; the
                    // decoder adds back a fixed offset.
                    enc = TOKEN_TYPE_3D_FORMAT |
                          (difLTPred ? 0x10 : 0x00) |
                          ((dif - TOKEN_TYPE_3D_MODE) / 2);
                }
                else if (dif < TOKEN_TYPE_OPTION)
                {
                    enc = 0x60 |
                          (difLTPred ? 0x10 : 0x00) |
                          ((dif - TOKEN_TYPE_3D_FORMAT) / 4);
                }
                else
                {
                    // Beyond the banded range, the pixel itself, truncated to its top seven bits,
                    // replaces the difference.
                    enc = 0x80 | (x >> 3);
                }
            }
            return (enc);
        }

        private int Encode10_7_10_Pix(bool usePred, int pred, int x)
        {
            // Uses the same scheme with 7-bit codes. Without prediction it keeps the top seven
            // bits. With prediction the difference is exact below 8, halved below 16, quartered up
            // to the TOKEN_TYPE_3D_MODE limit, and divided by eight below 0xa0; otherwise the
            // pixel's top six bits are stored. Example: pred 500 and x 497 give dif 3 and code 0x8
            // | 3 = 0xB, which decodes back to 497.
            int enc = 0;
            int dif = 0;
            bool difLTPred = false;
            bool difOddND = false;

            if (!usePred)
            {
                // ensure top 5 bits are not zero
                enc = (x >> 3);
                if (enc == 0)
                {
                    enc = 1;
                }
            }
            else
            {
                difLTPred = x < pred;
                difOddND = x <= pred;

                dif = Math.Abs(x - pred);
                if (dif < 0x8)
                {
                    enc = (difOddND ? 0x8 : 0x0) | dif;
                }
                else if (dif < 0x10)
                {
                    enc = 0x10 |
                          (difLTPred ? 0x4 : 0x00) |
                          ((dif - 0x8) / 2);
                }
                else if (dif < TOKEN_TYPE_3D_MODE)
                {
                    enc = 0x18 |
                          (difLTPred ? 0x4 : 0x00) |
                          ((dif - 0x10) / 4);
                }
                else if (dif < 0xa0)
                {
                    enc = TOKEN_TYPE_3D_MODE |
                          (difLTPred ? 0x10 : 0x00) |
                          ((dif - TOKEN_TYPE_3D_MODE) / 8);
                }
                else
                {
                    enc = TOKEN_TYPE_3D_FORMAT | (x >> 4);
                }
            }
            return (enc);
        }

        private int Encode10_6_10_Pix(bool usePred, int pred, int x)
        {
            // 6-bit variant: without prediction it keeps the top six bits. With prediction each
            // band widens: zero, then 1 to 2, then 3 to 10 in steps of 4, 11 to 42 in steps of 8,
            // 43 to 170 in steps of 16, and otherwise the pixel's top five bits. Example: pred 100
            // and x 95 give dif 5 and code 0x4 | 2 | 0 = 6.
            int enc = 0;
            int dif = 0;
            bool difLTPred = false;

            if (!usePred)
            {
                // ensure top 5 bits are not zero
                enc = (x >> 4);
                if (enc == 0)
                {
                    enc = 1;
                }
            }
            else
            {
                difLTPred = x < pred;

                dif = Math.Abs(x - pred);
                // A zero difference has no sign, so it takes the single code 1; the decoder then
                // returns pred unchanged.
                if (dif < 1)
                {
                    enc = 1;
                }
                else if (dif < 3)
                {
                    enc = 0x2 |
                          ((difLTPred ? 1 : 0));
                }
                else if (dif < 11)
                {
                    enc = 0x4 |
                          ((difLTPred ? 2 : 0)) |
                          ((dif - 3) / 4);
                }
                else if (dif < 43)
                {
                    enc = 0x8 |
                          ((difLTPred ? 4 : 0)) |
                          ((dif - 11) / 8);
                }
                else if (dif < 171)
                {
                    enc = 0x10 |
                          ((difLTPred ? 8 : 0)) |
                          ((dif - 43) / 16);
                }
                else
                {
                    // Large differences store the pixel's top five bits under the 0x20 flag; for
                    // example, x 600 gives 0x20 | 18 = 50.
                    enc = 0x20 | (x >> 5);
                }
            }
            return (enc);
        }

        private int Encode12_8_12_Pix(bool usePred, int pred, int x)
        {
            // 12-bit to 8-bit variant: without prediction the code is the top eight bits. With
            // prediction, differences 0-7 are exact, 8-39 are halved, 40-103 quartered, 104-231
            // divided by 8, and 232-359 divided by 16. Larger differences store the pixel's top
            // seven bits with bit 0x80. Example: pred 1000 and x 1010 give dif 10 and code 0x60 |
            // 1 = 0x61.
            int enc = 0;
            int dif = 0;
            bool difLTPred = false;
            bool difOddND = false;

            if (!usePred)
            {
                // ensure top 5 bits are not zero
                enc = (x >> 4);
                if (enc == 0)
                {
                    enc = 1;
                }
            }
            else
            {
                difLTPred = x < pred;
                difOddND = x <= pred;

                dif = Math.Abs(x - pred);
                if (dif < 0x8)
                {
                    enc = (difOddND ? 0x8 : 0x0) | dif;
                }
                else if (dif < 0x28)
                {
                    enc = 0x60 |
                          (difLTPred ? 0x10 : 0x00) |
                          ((dif - 0x8) / 2);
                }
                else if (dif < 0x68)
                {
                    enc = 0x40 |
                          (difLTPred ? 0x10 : 0x00) |
                          ((dif - 0x28) / 4);
                }
                else if (dif < 0xE8)
                {
                    enc = 0x20 |
                          (difLTPred ? 0x10 : 0x00) |
                          ((dif - 0x68) / 8);
                }
                else if (dif < 0x168)
                {
                    enc = 0x10 |
                          (difLTPred ? 0x8 : 0x00) |
                          ((dif - 0xE8) / 0x10);
                }
                else
                {
                    enc = 0x80 | (x >> 5);
                }
            }
            return (enc);
        }

        private int Encode12_7_12_Pix(bool usePred, int pred, int x)
        {
            // 12-bit to 7-bit variant: without prediction it keeps the top seven bits. With
            // prediction the bands are 0-3 exact, 4-11 by 2, 12-27 by 4, 28-91 by 8, 92-219 by 16
            // and 220-347 by 32; otherwise it stores the top six bits with bit 0x40. Example: pred
            // 2000 and x 2020 give dif 20 and code 0x10 | 2 = 0x12.
            int enc = 0;
            int dif = 0;
            bool difLTPred = false;
            bool difOddND = false;

            if (!usePred)
            {
                // ensure top 5 bits are not zero
                enc = (x >> 5);
                if (enc == 0)
                {
                    enc = 1;
                }
            }
            else
            {
                difLTPred = x < pred;
                difOddND = x <= pred;

                dif = Math.Abs(x - pred);
                if (dif < 0x4)
                {
                    enc = (difOddND ? 0x4 : 0x0) | dif;
                }
                else if (dif < 0x0C)
                {
                    enc = 0x8 |
                          (difLTPred ? 0x4 : 0x00) |
                          ((dif - 0x4) / 2);
                }
                else if (dif < 0x1C)
                {
                    enc = 0x10 |
                          (difLTPred ? 0x4 : 0x00) |
                          ((dif - 0x0C) / 4);
                }
                else if (dif < 0x5C)
                {
                    enc = 0x20 |
                          (difLTPred ? 0x8 : 0x00) |
                          ((dif - 0x1C) / 8);
                }
                else if (dif < 0xDC)
                {
                    enc = 0x30 |
                          (difLTPred ? 0x8 : 0x00) |
                          ((dif - 0x5C) / 0x10);
                }
                else if (dif < 0x15C)
                {
                    enc = 0x18 |
                          (difLTPred ? 0x4 : 0x00) |
                          ((dif - 0xDC) / 0x20);
                }
                else
                {
                    enc = 0x40 | (x >> 6);
                }
            }
            return (enc);
        }

        private int Encode12_6_12_Pix(bool usePred, int pred, int x)
        {
            // 12-bit to 6-bit variant: without prediction it keeps the top six bits. With
            // prediction the bands are 0-1 exact, 2-9 by 4, 10-41 by 8, 42-73 by 16, 74-201 by 32
            // and 202-329 by 64; otherwise it stores the top five bits with bit 0x20. Example:
            // pred 1000 and x 990 give dif 10 and code 0x10 | 4 | 0 = 0x14.
            int enc = 0;
            int dif = 0;
            bool difLTPred = false;
            bool difOddND = false;

            if (!usePred)
            {
                // ensure top 5 bits are not zero
                enc = (x >> 6);
                if (enc == 0)
                {
                    enc = 1;
                }
            }
            else
            {
                difLTPred = x < pred;
                difOddND = x <= pred;

                dif = Math.Abs(x - pred);
                if (dif < 0x2)
                {
                    enc = (difOddND ? 0x2 : 0x0) | dif;
                }
                else if (dif < 0x0a)
                {
                    enc = 0x4 |
                          (difLTPred ? 0x2 : 0x00) |
                          ((dif - 0x2) / 4);
                }
                else if (dif < 0x2a)
                {
                    enc = 0x10 |
                          (difLTPred ? 0x4 : 0x00) |
                          ((dif - 0x0A) / 8);
                }
                else if (dif < 0x4a)
                {
                    enc = 0x8 |
                          (difLTPred ? 0x2 : 0x00) |
                          ((dif - 0x2a) / 0x10);
                }
                else if (dif < 0xca)
                {
                    enc = 0x18 |
                          (difLTPred ? 0x4 : 0x00) |
                          ((dif - 0x4A) / 0x20);
                }
                else if (dif < 0x14a)
                {
                    enc = 0xc |
                          (difLTPred ? 0x2 : 0x0) |
                          ((dif - 0xca) / 0x40);
                }
                else
                {
                    enc = 0x20 | (x >> 7);
                }
            }
            return (enc);
        }

        private int Decode10_8_10_Pix(bool usePred, int pred, int enc)
        {
            // Inverts Encode10_8_10_Pix. With prediction, the code's high bits select the band,
            // and the stored difference is scaled back with an offset inside its step. The sign
            // bit then decides whether the difference is subtracted from or added to pred.
            int x = 0;
            int dif = 0;
            bool difOdd = false;

            if (!usePred)
            {
                // Adding 2 puts the result in the middle of the four values a code covers; for
                // example, 513 encodes to 128 and decodes to 514.
                return (enc << 2) + 2;
            }
            // With bits 0xc0 clear the code is in the exact band, and the difference sits in its
            // low five bits.
            if ((enc & 0xc0) == 0)
            {
                difOdd = enc.IsFlagSet(TOKEN_TYPE_3D_MODE);
                dif = enc & 0x1f;
            }
            else if ((enc & 0xe0) == TOKEN_TYPE_3D_FORMAT)
            {
                difOdd = enc.IsFlagSet(0x10);
                dif = ((enc & 0xf) << 1) + 0x20;

            }
            else if ((enc & 0xe0) == 0x60)
            {
                difOdd = enc.IsFlagSet(0x10);
                dif = ((enc & 0xf) << 2) + 0x40 + 1;
            }
            else
            {
                // Escape code: the top seven bits come back as an absolute value, plus 3 when it
                // lies above pred and plus 4 otherwise.
                dif = ((enc & 0x7f) << 3);
                if (dif > pred)
                {
                    return (dif + 3);
                }
                return (dif + 4);
            }
            if (difOdd)
            {
                x = pred - dif;
            }
            else
            {
                x = pred + dif;
            }
            // pred plus or minus dif can leave the 10-bit range, so the result goes through Clip
            // with 0 and 0x3ff.
            x = x.Clip(0, 0x3ff);
            return (x);
        }

        private int Decode10_7_10_Pix(bool usePred, int pred, int enc)
        {
            // Inverts Encode10_7_10_Pix. Masks on the upper code bits pick the band: with bits
            // 0x70 clear the difference is exact, then come the halved and quartered bands and the
            // 0x20 band scaled by eight. The final case treats the low six bits as the pixel's top
            // bits plus 7 or 8.
            int x = 0;
            int dif = 0;
            bool difOdd = false;

            if (!usePred)
            {
                // Without prediction the result is the middle of an eight-value step; for example,
                // code 12 decodes to 100.
                return (enc << 3) + 4;
            }
            if ((enc & 0x70) == 0)
            {
                dif = enc & (0x7);
                difOdd = enc.IsFlagSet(0x8);
            }
            else if ((enc & BUTTON_TOTAL_COUNT) == 0x10)
            {
                dif = ((enc & 3) << 1) + 8;
                difOdd = enc.IsFlagSet(0x4);

            }
            else if ((enc & BUTTON_TOTAL_COUNT) == 0x18)
            {
                // The added 1 sits inside the four-wide step, so the reconstruction lands near the
                // middle of the quartered range.
                dif = ((enc & 3) << 2) + 0x10 + 1;
                difOdd = enc.IsFlagSet(0x4);
            }
            else if ((enc & 0x60) == 0x20)
            {
                dif = ((enc & 0xf) << 3) + 0x20 + 3;
                difOdd = enc.IsFlagSet(0x10);
            }
            else
            {
                dif = ((enc & 0x3f) << 4);
                if (dif > pred)
                {
                    return (dif + 7);
                }
                return (dif + 8);
            }
            if (difOdd)
            {
                x = pred - dif;
            }
            else
            {
                x = pred + dif;
            }
            x = x.Clip(0, 0x3ff);
            return (x);
        }

        private int Decode10_6_10_Pix(bool usePred, int pred, int enc)
        {
            int x = 0;
            int dif = 0;
            bool difOdd = false;

            // Inverts Encode10_6_10_Pix by testing shorter and shorter runs of leading code bits.
            // With bits 0x3e clear the difference is zero and pred is returned. The other bands
            // rebuild differences of 1, 4 or 8, 14 to 38 and 50 to 162. For code 6 with pred 100,
            // the sign bit 0x2 is set and dif is 0*4 + 3 + 1 = 4, giving 96.
            if (!usePred)
            {
                return (enc << 4) + 8;
            }
            if ((enc & 0x3e) == 0)
            {
                return (pred);
            }
            else if ((enc & 0x3e) == 0x2)
            {
                difOdd = enc.IsFlagSet(0x1);
                dif = 1;
            }
            else if ((enc & 0x3c) == 0x4)
            {
                difOdd = enc.IsFlagSet(0x2);
                dif = ((enc & 0x1) << 2) + 3 + 1;
            }
            else if ((enc & 0x38) == 0x8)
            {
                difOdd = enc.IsFlagSet(0x4);
                dif = ((enc & 0x3) << 3) + 11 + 3;
            }
            else if ((enc & 0x30) == 0x10)
            {
                difOdd = enc.IsFlagSet(0x8);
                dif = ((enc & 0x7) << 4) + 43 + 7;
            }
            else
            {
                // Escape case: code 50 gives 18 << 5 = 576, returned as 591 when above pred and
                // 592 otherwise.
                dif = ((enc & 0x1f) << 5);
                if (dif > pred)
                {
                    return (dif + 15);
                }
                return (dif + 16);
            }
            if (difOdd)
            {
                x = pred - dif;
            }
            else
            {
                x = pred + dif;
            }
            x = x.Clip(0, 0x3ff);
            return (x);
        }

        private int Decode12_8_12_Pix(bool usePred, int pred, int enc)
        {
            // Inverts Encode12_8_12_Pix. With bits 0xf0 clear the difference is exact; the 0x60,
            // TOKEN_TYPE_3D_FORMAT and TOKEN_TYPE_3D_MODE prefixes give scaled bands with their
            // base offsets, 0x10 gives the sixteenth band, and anything else is the escape. Code
            // 0x61 with pred 1000 takes the 0x60 branch: the sign is clear and dif is (1 << 1) + 8
            // = 10, giving 1010.
            int x = 0;
            int dif = 0;
            bool difOdd = false;

            if (!usePred)
            {
                return (enc << 4) + 8;
            }
            if ((enc & 0xf0) == 0)
            {
                difOdd = enc.IsFlagSet(0x8);
                dif = (enc & 0x7);
            }
            else if ((enc & 0xe0) == 0x60)
            {
                difOdd = enc.IsFlagSet(0x10);
                dif = ((enc & 0xf) << 1) + 8;
            }
            else if ((enc & 0xe0) == TOKEN_TYPE_3D_FORMAT)
            {
                difOdd = enc.IsFlagSet(0x10);
                dif = ((enc & 0xf) << 2) + 0x28 + 1;
            }
            else if ((enc & 0xe0) == TOKEN_TYPE_3D_MODE)
            {
                difOdd = enc.IsFlagSet(0x10);
                dif = ((enc & 0xf) << 3) + 0x68 + 3;
            }
            else if ((enc & 0xf0) == 0x10)
            {
                difOdd = enc.IsFlagSet(0x8);
                dif = ((enc & 0x7) << 4) + 0xe8 + 7;
            }
            else
            {
                dif = ((enc & 0x7f) << 5);
                if (dif > pred)
                {
                    return (dif + 15);
                }
                return (dif + 16);
            }
            if (difOdd)
            {
                x = pred - dif;
            }
            else
            {
                x = pred + dif;
            }
            // The 12-bit result is held to 0..0xfff through Clip.
            x = x.Clip(0, 0xfff);
            return (x);
        }

        private int Decode12_7_12_Pix(bool usePred, int pred, int enc)
        {
            // Inverts Encode12_7_12_Pix, telling bands apart by the bits under 0x78 or 0x70. The
            // 0x18 prefix is tested last and stands for the 220-347 band. Code 0x12 with pred 2000
            // masks to 0x10, the sign bit 0x4 is clear and dif is (2 << 2) + 12 + 1 = 21, giving
            // 2021.
            int x = 0;
            int dif = 0;
            bool difOdd = false;

            if (!usePred)
            {
                // Without prediction, the top seven bits come back with 16 added, the middle of a
                // 32-value step.
                return (enc << 5) + 16;
            }
            if ((enc & 0x78) == 0)
            {
                difOdd = enc.IsFlagSet(0x4);
                dif = (enc & 0x3);
            }
            else if ((enc & 0x78) == 0x8)
            {
                difOdd = enc.IsFlagSet(0x4);
                dif = ((enc & 0x3) << 1) + 4;
            }
            else if ((enc & 0x78) == 0x10)
            {
                difOdd = enc.IsFlagSet(0x4);
                dif = ((enc & 0x3) << 2) + 0xC + 1;
            }
            else if ((enc & 0x70) == 0x20)
            {
                difOdd = enc.IsFlagSet(0x8);
                dif = ((enc & 0x7) << 3) + 0x1C + 3;
            }
            else if ((enc & 0x70) == 0x30)
            {
                difOdd = enc.IsFlagSet(0x8);
                dif = ((enc & 0x7) << 4) + 0x5C + 7;
            }
            else if ((enc & 0x78) == 0x18)
            {
                difOdd = enc.IsFlagSet(0x4);
                dif = ((enc & 0x3) << 5) + 0xDC + 15;
            }
            else
            {
                dif = ((enc & 0x3f) << 6);
                if (dif > pred)
                {
                    return (dif + 31);
                }
                return (dif + 32);
            }
            if (difOdd)
            {
                x = pred - dif;
            }
            else
            {
                x = pred + dif;
            }
            x = x.Clip(0, 0xfff);
            return (x);
        }
        private int Decode12_6_12_Pix(bool usePred, int pred, int enc)
        {
            // Inverts Encode12_6_12_Pix, telling bands apart by the bits under 0x3c or 0x38. Code
            // 0x14 with pred 1000 fails the first two tests and masks with 0x38 to 0x10. The sign
            // bit 0x4 is set and dif is 0 + 10 + 3 = 13, giving 987.
            int x = 0;
            int dif = 0;
            bool difOdd = false;

            if (!usePred)
            {
                // Adding 32 puts the result in the middle of the 64 pixel values one code covers.
                return (enc << 6) + 32;
            }
            if ((enc & 0x3c) == 0)
            {
                difOdd = enc.IsFlagSet(0x2);
                dif = (enc & 0x1);
            }
            else if ((enc & 0x3c) == 0x4)
            {
                difOdd = enc.IsFlagSet(0x2);
                dif = ((enc & 0x1) << 2) + 2 + 1;
            }
            else if ((enc & 0x38) == 0x10)
            {
                difOdd = enc.IsFlagSet(0x4);
                dif = ((enc & 0x3) << 3) + 0xa + 3;
            }
            else if ((enc & 0x3c) == 0x8)
            {
                difOdd = enc.IsFlagSet(0x2);
                dif = ((enc & 0x1) << 4) + 0x2a + 7;
            }
            else if ((enc & 0x38) == 0x18)
            {
                difOdd = enc.IsFlagSet(0x4);
                dif = ((enc & 0x3) << 5) + 0x4a + 15;
            }
            else if ((enc & 0x3c) == 0xc)
            {
                difOdd = enc.IsFlagSet(0x2);
                dif = ((enc & 0x1) << 6) + 0xca + 31;
            }
            else
            {
                // Escape case: the top five bits are shifted back by 7, then 63 or 64 is added
                // depending on whether the value lies above pred.
                dif = ((enc & 0x1f) << 7);
                if (dif > pred)
                {
                    return (dif + 63);
                }
                return (dif + 64);
            }
            if (difOdd)
            {
                x = pred - dif;
            }
            else
            {
                x = pred + dif;
            }
            x = x.Clip(0, 0xfff);
            return (x);
        }

        private int ComputePred2(int[] decLineData, int i)
        {
            // Chooses a predictor from up to four already decoded pixels before index i. At i 0 to
            // 2 it falls back to 0, the previous pixel, and the pixel two back. If the last three
            // pixels run monotonically it takes the previous one. Otherwise, from i 4 on, it takes
            // the two-back pixel when both interleaved pairs move the same way, and the rounded-up
            // mean of pixels i-2 and i-4 when they do not.
            int pred = 0;

            if (i == 0)
            {
                pred = 0;
            }
            else if (i == 1)
            {
                pred = decLineData[i - 1];
            }
            else if (i == 2)
            {
                pred = decLineData[i - 2];
            }
            else if (i == 3)
            {
                // At i 3 only three earlier pixels exist, so only the monotonic test is possible,
                // with the two-back pixel as the fallback.
                if (((decLineData[i - 1] <= decLineData[i - 2]) && (decLineData[i - 2] <= decLineData[i - 3])) ||
                    ((decLineData[i - 1] >= decLineData[i - 2]) && (decLineData[i - 2] >= decLineData[i - 3])))
                {
                    pred = decLineData[i - 1];
                }
                else
                {
                    pred = decLineData[i - 2];
                }
            }
            else
            {
                if (((decLineData[i - 1] <= decLineData[i - 2]) && (decLineData[i - 2] <= decLineData[i - 3])) ||
                    ((decLineData[i - 1] >= decLineData[i - 2]) && (decLineData[i - 2] >= decLineData[i - 3])))
                {
                    pred = decLineData[i - 1];
                }
                else if (((decLineData[i - 1] <= decLineData[i - 3]) && (decLineData[i - 2] <= decLineData[i - 4])) ||
                    ((decLineData[i - 1] >= decLineData[i - 3]) && (decLineData[i - 2] >= decLineData[i - 4])))
                {
                    // Example: 10, 20, 12, 22 at i-4..i-1 is not monotonic, but 22 >= 20 and 12 >=
                    // 10, so pred is 12.
                    pred = decLineData[i - 2];
                }
                else
                {
                    // Example: 10, 20, 14, 18 fails both tests, so pred is (14 + 10 + 1) >> 1 =
                    // 12.
                    pred = (decLineData[i - 2] + decLineData[i - 4] + 1) >> 1;
                }
            }
            return (pred);
        }

        private bool GetPred(bool usePred1, int inx, int[] decLineData, ref int pred)
        {
            // Returns whether pixel inx is coded against a prediction, and sets pred when it is.
            // With usePred1, indexes 0 and 1 are sent without prediction and pred keeps its old
            // value, which every Encode and Decode method ignores in that case. decLineData must
            // hold reconstructed values for all earlier indexes.
            bool usePred = false;

            if (usePred1)
            {
                usePred = inx >= 2;
                if (usePred)
                {
                    pred = decLineData[inx - 2];
                }
            }
            else
            {
                usePred = inx >= 1;
                // From index 1 on, ComputePred2 supplies the prediction; at index 0 it yields 0,
                // which is not used.
                pred = ComputePred2(decLineData, inx);
            }
            return (usePred);
        }

        private int UncompressLine10_8_10(bool usePred1, int[] encLineData, ref int[] decLineData)
        {
            // Decodes in index order, because each prediction reads pixels already written to
            // decLineData earlier in the same loop. A null decLineData is allocated to the code
            // count; a supplied array must be at least that long. Always returns 0.
            bool usePred = false;
            int pred = 0;

            if (decLineData == null)
            {
                decLineData = new int[encLineData.Length];
            }

            for (int x = 0; x < encLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                decLineData[x] = Decode10_8_10_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int UncompressLine10_7_10(bool usePred1, int[] encLineData, ref int[] decLineData)
        {
            // In-order decode of 7-bit codes into 10-bit pixels; decLineData is allocated only if
            // null.
            bool usePred = false;
            int pred = 0;

            if (decLineData == null)
            {
                decLineData = new int[encLineData.Length];
            }

            for (int x = 0; x < encLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                decLineData[x] = Decode10_7_10_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int UncompressLine10_6_10(bool usePred1, int[] encLineData, ref int[] decLineData)
        {
            // In-order decode of 6-bit codes into 10-bit pixels; earlier entries feed later
            // predictions.
            bool usePred = false;
            int pred = 0;

            if (decLineData == null)
            {
                decLineData = new int[encLineData.Length];
            }

            for (int x = 0; x < encLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                decLineData[x] = Decode10_6_10_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int UncompressLine12_8_12(bool usePred1, int[] encLineData, ref int[] decLineData)
        {
            // In-order decode of 8-bit codes into 12-bit pixels through Decode12_8_12_Pix.
            bool usePred = false;
            int pred = 0;

            if (decLineData == null)
            {
                decLineData = new int[encLineData.Length];
            }

            for (int x = 0; x < encLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                decLineData[x] = Decode12_8_12_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int UncompressLine12_7_12(bool usePred1, int[] encLineData, ref int[] decLineData)
        {
            // In-order decode of 7-bit codes into 12-bit pixels through Decode12_7_12_Pix.
            bool usePred = false;
            int pred = 0;

            if (decLineData == null)
            {
                decLineData = new int[encLineData.Length];
            }

            for (int x = 0; x < encLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                decLineData[x] = Decode12_7_12_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int UncompressLine12_6_12(bool usePred1, int[] encLineData, ref int[] decLineData)
        {
            // In-order decode of 6-bit codes into 12-bit pixels through Decode12_6_12_Pix.
            bool usePred = false;
            int pred = 0;

            if (decLineData == null)
            {
                decLineData = new int[encLineData.Length];
            }

            for (int x = 0; x < encLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                decLineData[x] = Decode12_6_12_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int CompressLine10_8_10(bool usePred1, int[] srcLineData, ref int[] encLineData)
        {
            // Predictions must come from decoded pixels, not from srcLineData. Otherwise the
            // encoder and an UncompressLine10_8_10 call would use different predictors, and errors
            // would build up along the line. encLineData is not allocated here and must already
            // hold srcLineData.Length entries.
            bool usePred = false;
            int pred = 0;
            // A fresh zeroed reconstruction is created for each call and discarded when the method
            // returns.
            int[] decLineData = new int[srcLineData.Length];

            for (int x = 0; x < srcLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                encLineData[x] = Encode10_8_10_Pix(usePred, pred, srcLineData[x]);
                // Decoding the code just produced gives exactly the value the receiver will
                // reconstruct, and the next GetPred call reads it.
                decLineData[x] = Decode10_8_10_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int CompressLine10_7_10(bool usePred1, int[] srcLineData, ref int[] encLineData)
        {
            // Same encode-then-decode loop for 7-bit codes of 10-bit pixels; encLineData must be
            // preallocated.
            bool usePred = false;
            int pred = 0;
            int[] decLineData = new int[srcLineData.Length];

            for (int x = 0; x < srcLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                encLineData[x] = Encode10_7_10_Pix(usePred, pred, srcLineData[x]);
                decLineData[x] = Decode10_7_10_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int CompressLine10_6_10(bool usePred1, int[] srcLineData, ref int[] encLineData)
        {
            // Same loop for 6-bit codes; the local reconstruction keeps the predictor in step with
            // the decoder.
            bool usePred = false;
            int pred = 0;
            int[] decLineData = new int[srcLineData.Length];

            for (int x = 0; x < srcLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                encLineData[x] = Encode10_6_10_Pix(usePred, pred, srcLineData[x]);
                decLineData[x] = Decode10_6_10_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int CompressLine12_8_12(bool usePred1, int[] srcLineData, ref int[] encLineData)
        {
            // Same loop for 8-bit codes of 12-bit pixels, using Encode12_8_12_Pix and
            // Decode12_8_12_Pix.
            bool usePred = false;
            int pred = 0;
            int[] decLineData = new int[srcLineData.Length];

            for (int x = 0; x < srcLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                encLineData[x] = Encode12_8_12_Pix(usePred, pred, srcLineData[x]);
                decLineData[x] = Decode12_8_12_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int CompressLine12_7_12(bool usePred1, int[] srcLineData, ref int[] encLineData)
        {
            // Same loop for 7-bit codes of 12-bit pixels, paired with Decode12_7_12_Pix.
            bool usePred = false;
            int pred = 0;
            int[] decLineData = new int[srcLineData.Length];

            for (int x = 0; x < srcLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                encLineData[x] = Encode12_7_12_Pix(usePred, pred, srcLineData[x]);
                decLineData[x] = Decode12_7_12_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int CompressLine12_6_12(bool usePred1, int[] srcLineData, ref int[] encLineData)
        {
            // Same loop for 6-bit codes of 12-bit pixels, paired with Decode12_6_12_Pix.
            bool usePred = false;
            int pred = 0;
            int[] decLineData = new int[srcLineData.Length];

            for (int x = 0; x < srcLineData.Length; x++)
            {
                usePred = GetPred(usePred1, x, decLineData, ref pred);

                encLineData[x] = Encode12_6_12_Pix(usePred, pred, srcLineData[x]);
                decLineData[x] = Decode12_6_12_Pix(usePred, pred, encLineData[x]);
            }
            return (0);
        }

        private int DebugBuildFrame(
                FrameTiming timing,
                FrameData frameData,
                int debugCodeType,
                ref byte[] srcData)
        {
            // Builds a VActiveLines by HActivePix frame of source samples in S, row by row, then
            // packs it into srcData. Pattern 0 repeats the line index and pattern 1 repeats it in
            // two bit fields. Pattern 2 combines the line index with the column's low five bits.
            // Pattern 3 draws values below 2^bits from a fixed-seed generator, so each call yields
            // the same frame. Other pattern codes leave the samples zero.
            int W = timing.HActivePix;
            int srcBitsPerPixel = frameData.bitsPerPixel;
            int srcBytesPerLine = frameData.bytesPerLine;
            int dstBitsPerPixel = frameData.CSICompressBitsPerPixel;
            int dstBytesPerLine = ((W * dstBitsPerPixel) / 8);
            ushort[] S = new ushort[(timing.VActiveLines * W)];
            int Sx = 0;
            // srcMask keeps every sample within the source bit depth, for example 0x3ff for 10
            // bits, so larger line indexes wrap around.
            int srcMask = ((1 << srcBitsPerPixel) - 1);
            Random rand = new Random(0x1234);

            for (int lineInx = 0; lineInx < timing.VActiveLines; lineInx++)
            {
                for (int i = 0; i < W; i++)
                {
                    if (debugCodeType == 0) // LCNT
                    {
                        S[Sx++] = (ushort)((lineInx >> 0) & srcMask);
                    }
                    else if (debugCodeType == 1) // LVLD
                    {
                        if (srcBitsPerPixel == 10)
                        {
                            S[Sx++] = (ushort)((lineInx << 5 | lineInx) & srcMask);
                        }
                        else
                        {
                            S[Sx++] = (ushort)((lineInx << 6 | lineInx) & srcMask);
                        }
                    }
                    else if (debugCodeType == 2) // ZPTN
                    {
                        S[Sx++] = (ushort)((lineInx << 5 | ((i >> 0) & (0x1f))) & srcMask);
                    }
                    else if (debugCodeType == 3) // RND
                    {
                        S[Sx++] = (ushort)(rand.Next(srcMask + 1));
                    }
                }
            }

            if (srcBitsPerPixel == 10)
            {
                // srcData is passed by ref, so the caller sees whatever array the converter leaves
                // there.
                FrameConvert.UInt16_To_Raw10(S, W, timing.VActiveLines, ref srcData);
            }
            else if (srcBitsPerPixel == 12)
            {
                FrameConvert.UInt16_To_Raw12(S, W, timing.VActiveLines, ref srcData);
            }
            else
            {
                // Bit depths other than 10 and 12 return -1 after the samples are generated,
                // leaving srcData as it was.
                return (-1);
            }
            return (0);
        }

        private bool GetUsePred1Flag(int srcBitsPerPixel, int dstBitsPerPixel)
        {
            // Selects the predictor for a pair of source and code bit depths: true means the
            // two-back predictor in GetPred, false means ComputePred2. The pairs 10 to 8, 10 to 7
            // and 12 to 8 always use the two-back predictor; 10 to 6, 12 to 7 and 12 to 6 follow
            // m_compressExceptionUsePred1.
            if ((srcBitsPerPixel == 10) && (dstBitsPerPixel == 8))
            {
                return (true);
            }
            else if ((srcBitsPerPixel == 10) && (dstBitsPerPixel == 7))
            {
                return (true);
            }
            else if ((srcBitsPerPixel == 10) && (dstBitsPerPixel == 6))
            {
                return (m_compressExceptionUsePred1);
            }
            else if ((srcBitsPerPixel == 12) && (dstBitsPerPixel == 8))
            {
                return (true);
            }
            else if ((srcBitsPerPixel == 12) && (dstBitsPerPixel == 7))
            {
                return (m_compressExceptionUsePred1);
            }
            else if ((srcBitsPerPixel == 12) && (dstBitsPerPixel == 6))
            {
                return (m_compressExceptionUsePred1);
            }
            // Any other pair, including unsupported bit depths, defaults to the two-back
            // predictor.
            return (true);
        }
    }
}
