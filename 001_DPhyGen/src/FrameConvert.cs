using System;
using System.IO;
using System.Linq;

using WELRONO;
using BelriTia;

public class FrameConvert
   {
   //
   // Names of the BAYER laytout types
   //
   public static string[] BAYER_TYPE_NAMES = { "GRBG", "RGGB", "BGGR", "GBRG", "Monochrome" };

   //
   // Test pattern names and the pattern codes they map to
   //
   public static string[] m_patNames = { "ZEROS", "SOLID", "RAMP", "GRID", "CTS_COLORBARS", "COLORS", "CCS_BARS", "CCS_BARS_FADE", "CCS_BARS_TILE", "CCS_PN9", "CCS_RAMP" };
   public static int[] m_patCodes = { 1, 0, 2, 3, 4, 5, 7, 8, 9, 10, 11 };

   //
   // Test pattern codes
   //
   private const int m_name_solid = 0;
   private const int m_name_zeros = 1;
   private const int m_name_ramp = 2;
   private const int m_name_grid = 3;
   private const int m_name_cts_colorbars = 4;
   private const int m_name_colors = 5;
   private const int m_name_native_ramp = 6;
   private const int m_name_ccs_bars = 7;
   private const int m_name_ccs_bars_fade = 8;
   private const int m_name_ccs_bars_tile = 9;
   private const int m_name_ccs_pn9 = 10;
   private const int m_name_ccs_ramp = 11;

   //
   // Value of FrameData.RGBBitOrder selecting Annex A bit ordering
   //
   private const int RGB_BIT_ORDER_ANNEXA = 1;

   //
   // Sizes of some pattern generator images
   //
   public static int m_maxX = 0;
   public static int m_maxY = 0;

   //
   // Integer constants corresponding to video formats
   // must track video_formats enum in frameconvert.h
   //
   public const int NONVIDEO = 1000;
   
   public const int RGB565_16        = 1;
   public const int RGB666_18        = 2;
   public const int RGB666_24        = 3;
   public const int RGB888_24        = 4;
   public const int BGR444_16        = 5;
   public const int BGR555_16        = 6;
   public const int BGR565_16        = 7;
   public const int BGR666_18        = 8;
   public const int BGR888_24        = 9;
   public const int YUV420L_8        = 10;
   public const int YUV420_8         = 11;
   public const int YUV420S_8        = 12;
   public const int YUV422_8         = 13;
   public const int YUV422_10        = 14;
   public const int YUV420_10        = 15;
   public const int YUV420S_10       = 16;
   public const int RAW6             = 17;
   public const int RAW7             = 18;
   public const int RAW8             = 19;
   public const int RAW10            = 20;
   public const int RAW12            = 21;
   public const int RAW14            = 22;
   public const int RGB101010_30     = 23;
   public const int RGB121212_36     = 24;
   public const int YUV422_10_12     = 25;
   public const int YUV422_12        = 26;
   public const int RAW6_BAYER       = 27;
   public const int RAW7_BAYER       = 28;
   public const int RAW8_BAYER       = 29;
   public const int RAW10_BAYER      = 30;
   public const int RAW12_BAYER      = 31;
   public const int RAW14_BAYER      = 32;
   public const int DSC_COMPRESSED   = 33;
   public const int RAW16            = 34;
   public const int RAW16_BAYER      = 35;
   public const int RAW20            = 36;
   public const int RAW20_BAYER      = 37;

   //
   // Not actually video formats, but useful constants anyway
   public const int BAYER_GRBG = 0;
   public const int BAYER_RGGB = 1;
   public const int BAYER_BGGR = 2;
   public const int BAYER_GBRG = 3;
   public const int MONOCHROME = 4;

   // Rotate a 24bit/pixel frame image by -90 degrees
   public static int RotateFrameNeg90(FrameData frame)
      {
      // cnt is 0, so the output is written from the start of the new buffer.
      int cnt = 0;

      // Only 24-bit frames are handled. A short buffer is rejected before X and Y are swapped, so
      // the frame is left unchanged on error.
      if (frame.pixels.Length < frame.X * frame.Y * 3)
         {
         return ERR.RErr(-1, "RotateFrame90: pixel buffer too small.");
         }

      // Swap X and Y in frame image format.

      int saveX = frame.X;
      int saveY = frame.Y;
      byte[] sbuff = frame.pixels;
      int inx = 0;
      int L = 3 * saveX;

      frame.X = saveY;
      frame.Y = saveX;

      frame.pixels = new byte[sbuff.Length];
      int inx1 = cnt;

      // Source columns are read from right to left, and each becomes one output line read top to
      // bottom. The rightmost column becomes the first line.
      for (int X = saveX - 1; X >= 0; X--)
         {
         inx = 3 * X;  // 3 byte stride on line 0

         for (int Y = 0; Y < saveY; Y++)
            {
            frame.pixels[inx1++] = sbuff[inx];
            frame.pixels[inx1++] = sbuff[inx + 1];
            frame.pixels[inx1++] = sbuff[inx + 2];

            // Moving down a column steps one full source line of 3*saveX bytes.
            inx += L;  //  L byte stride for following lines of image
            }
         }

      return 0;  // No error
      }

   //
   //
   // Swap the red blue values in a 24bit/pixel image.  Must have same X and Y dimensions.
   //
   public static int SwapRGB(byte[] src, int W, int H, ref byte[] dst)
      {
      int inx = 0;
      int onx = 0;

      // The swap goes through separate dst writes. It works in place only because R, G and B are
      // all read first.
      byte R, G, B;
            
      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W; X++)
            {
            R = src[inx++];
            G = src[inx++];
            B = src[inx++];

            dst[onx++] = B;
            dst[onx++] = G;
            dst[onx++] = R;
            }
         }

      return 0;
      }

   //
   // SwapRGB888Components - Swap R/B components in a buffer of 24bit RGB888 pixels
   //
   public static void SwapRGB888Components(byte[] src, int W, int H, bool inPlace, ref byte[] dst)
      {
      //
      // Normal indexing
      // 
      int si = 0;

      //
      // Set up target buffer if not doing in-place replacement 
      //
      if (inPlace)
         {
         // In place, dst aliases src. src[si] is saved in t before dst[si] overwrites it.
         dst = src;
         }
      else
         {
         dst = new byte[src.Length];
         }

      //
      // Swapping
      // 
      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W; X++)
            {
            // Swap B and R components
            byte t;

            t = src[si];
            dst[si] = src[si + 2];
            dst[si + 1] = src[si + 1];
            dst[si + 2] = t;

            // Next pixel
            si += 3;
            }
         }
      }

   //
   // RGB888_24_To_RGB666_18
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a Red,Blue,Green image
   // of 18bits/pix arranged as specified by WELRONO.  Bits 0,1 of each 8 bit component
   // are dropped.  Components are neither swapped nor reordered.
   //
   // Requires image X resolution to be multiple of 4 unless padding is requested.
   // 
   public static int RGB888_24_To_RGB666_18(byte[] src, int W, int H, bool pad, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int ux = 0;

      ulong pixel;
      ulong[] LP = new ulong[4];

      if (W % 4 != 0)
         {
         if (!pad)
            {
            return -130;  // Width must be a multiple of 4
            }
         else
            {
            // ux is the number of pixels in the final partial group (1 to 3). The rest of that
            // group is zero-filled.
            ux = W & 3;
            }
         }

      byte r, g, b;

      // Each group of 4 pixels takes 72 bits, i.e. 9 bytes. A partial group is padded to a full
      // one, e.g. W=6 gives 2 groups, 18 bytes per line.
      int dinxPerLine = 9 * ((W + 3) / 4);

      dst = new byte[H * dinxPerLine];

      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W / 4; X++)
            {
            //
            // Convert to 18bit/pixel PELNOFEN format
            //
            for (int i = 0; i < 4; i++)
               {
               r = (byte)((src[sinx++] >> 2) & 0xff);
               g = (byte)((src[sinx++] >> 2) & 0xff);
               b = (byte)((src[sinx++] >> 2) & 0xff);

               // Each 18-bit pixel holds r in bits 0-5, g in 6-11 and b in 12-17, taken from the
               // top 6 bits of each 8-bit component.
               LP[i] = (ulong)(r | (g << 6) | (b << 12));
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel = LP[0] | (LP[1] << 18) | (LP[2] << 36) | ((LP[3] & 0x3ff) << 54);

            for (int i = 0; i < 8; i++)
               {
               dst[dinx++] = (byte)(pixel & 0xff);
               pixel = pixel >> 8;
               }

            // This is the ninth byte: bits 10-17 of the fourth pixel.
            dst[dinx++] = (byte)((LP[3] >> 10) & 0xff);
            }

         if (ux > 0)
            {
            for (int i = 0; i < 4; i++)
               {
               if (i < ux)
                  {
                  r = (byte)((src[sinx++] >> 2) & 0xff);
                  g = (byte)((src[sinx++] >> 2) & 0xff);
                  b = (byte)((src[sinx++] >> 2) & 0xff);

                  LP[i] = (ulong)(r | (g << 6) | (b << 12));
                  }
               else
                  {
                  LP[i] = 0;
                  }
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel = LP[0] | (LP[1] << 18) | (LP[2] << 36) | ((LP[3] & 0x3ff) << 54);

            for (int i = 0; i < 8; i++)
               {
               dst[dinx++] = (byte)(pixel & 0xff);
               pixel = pixel >> 8;
               }

            dst[dinx++] = (byte)((LP[3] >> 10) & 0xff);
            }
         }

      return dinxPerLine;  // number of bytes per line
      }

   //
   // RGB888_24_To_RGB101010_30
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a Red,Blue,Green image
   // of 30bits/pixel arranged as specified by WELRONO.  Bits 0,1 of each 10 bit component
   // are zero.  Components are neither swapped nor reordered.
   // 
   public static int RGB888_24_To_RGB101010_30(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong pixel0, pixel1;
      ulong[] LP = new ulong[4];

      ulong r, g, b;

      // W & 3 is the number of pixels left after whole 4-pixel groups.
      int ux = W & 3;

      // A partial group is cut to the whole bytes its bits need. For example, 1 pixel is 30 bits
      // and takes 4 bytes, 2 pixels take 8, and 3 pixels take 12.
      int blk1 = (ux * 30 + 7) / 8;

      // Whole groups are 120 bits, i.e. 15 bytes. For example, W=1922 gives 480*15 + 8 = 7208
      // bytes per line.
      int dinxPerLine = ((W / 4) * 15) + blk1;

      dst = new byte[H * dinxPerLine];

      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W / 4; X++)
            {
            //
            // Convert to 30bit/pixel PELNOFEN format
            //
            for (int i = 0; i < 4; i++)
               {
               r = (ulong)(src[sinx++] << 2);
               g = (ulong)(src[sinx++] << 2);
               b = (ulong)(src[sinx++] << 2);

               // Components are placed at 10-bit spacing with the 8-bit value in bits 2-9, so the
               // two low bits of each component are zero.
               LP[i] = r | (g << 10) | (b << 20);
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[0] | (LP[1] << 30) | ((LP[2] & 0xf) << 60);
            // The second word holds the remaining 26 bits of pixel 2 and all 30 of pixel 3. That
            // is 56 bits, written as 7 bytes after the 8 of pixel0.
            pixel1 = (LP[2] >> 4) | (LP[3] << 26);

            for (int i = 0; i < 8; i++)
               {
               dst[dinx++] = (byte)(pixel0 & 0xff);
               pixel0 = pixel0 >> 8;
               }

            for (int i = 0; i < 7; i++)
               {
               dst[dinx++] = (byte)(pixel1 & 0xff);
               pixel1 = pixel1 >> 8;
               }
            }


         //
         // If there are uneven pixels left over
         // 
         if (ux > 0)
            {
            for (int i = 0; i < 4; i++)
               {
               if (i < ux)
                  {
                  r = (ulong)(src[sinx++] << 2);
                  g = (ulong)(src[sinx++] << 2);
                  b = (ulong)(src[sinx++] << 2);

                  LP[i] = r | (g << 10) | (b << 20);

                  }
               else
                  {
                  LP[i] = 0;
                  }
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[0] | (LP[1] << 30) | ((LP[2] & 0xf) << 60);
            pixel1 = (LP[2] >> 4) | (LP[3] << 26);

            // Bytes past blk1 are not written, but the shifts still run so that the byte order
            // matches a full group.
            int end = dinx + blk1;

            for (int i = 0; i < 8; i++)
               {
               if (dinx < end)
                  {
                  dst[dinx++] = (byte)(pixel0 & 0xff);
                  }

               pixel0 = pixel0 >> 8;
               }

            for (int i = 0; i < 7; i++)
               {
               if (dinx < end)
                  {
                  dst[dinx++] = (byte)(pixel1 & 0xff);
                  }

               pixel1 = pixel1 >> 8;
               }

            }
         }

      return dinxPerLine;

      }

   //
   // RGB888_24_To_RGB121212_36
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a Red,Blue,Green image
   // of 36bits/pixel arranged as specified by WELRONO.  Bits 0:3 of each 12 bit component
   // are zero.  Components are neither swapped nor reordered.
   // 
   public static int RGB888_24_To_RGB121212_36(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong pixel0;
      ulong[] LP = new ulong[4];

      ulong r, g, b;

      // With 2 pixels per 9-byte group, only one pixel can be left over.
      int ux = W & 1;

      // One leftover 36-bit pixel takes 5 bytes.
      int blk1 = ((ux * 36) + 7) / 8;

      int dinxPerLine = (9 * (W / 2)) + blk1;

      dst = new byte[H * dinxPerLine];

      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W / 2; X++)
            {
            //
            // Convert to 36bit/pixel PELNOFEN format
            //
            pixel0 = 0;

            for (int i = 0; i < 2; i++)
               {
               r = (ulong)(src[sinx++] << 4);
               g = (ulong)(src[sinx++] << 4);
               b = (ulong)(src[sinx++] << 4);

               LP[i] = (ulong)(r | (g << 12) | (b << 24));
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[0] | ((LP[1] & 0xfffffff) << 36);

            for (int i = 0; i < 8; i++)
               {
               dst[dinx++] = (byte)(pixel0 & 0xff);
               pixel0 = pixel0 >> 8;
               }

            dst[dinx++] = (byte)((LP[1] >> 28) & 0xff);
            }

         //
         // If uneven pixels left over
         //
         if (ux > 0)
            {
            pixel0 = 0;

            for (int i = 0; i < 2; i++)
               {
               if (i < ux)
                  {
                  r = (ulong)(src[sinx++] << 4);
                  g = (ulong)(src[sinx++] << 4);
                  b = (ulong)(src[sinx++] << 4);

                  LP[i] = (ulong)(r | (g << 12) | (b << 24));
                  }
               else
                  {
                  LP[i] = 0;
                  }
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[0] | ((LP[1] & 0xfffffff) << 36);

            int end = dinx + blk1;

            for (int i = 0; i < 8; i++)
               {
               if (dinx < end)
                  {
                  dst[dinx++] = (byte)(pixel0 & 0xff);
                  }

               pixel0 = pixel0 >> 8;
               }

            // With one leftover pixel, blk1 is 5, so only the first 5 bytes of pixel0 are written
            // and this branch never runs. It does run for a full group.
            if (dinx < end)
               {
               dst[dinx++] = (byte)((LP[1] >> 28) & 0xff);
               }
            }

         }

      return dinxPerLine;

      }

   //
   // RGB888_24_To_RGB_16_AnnexA
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a 16 bit/pixel image
   // in Annex A order: red in the high bits, most significant byte first.
   // 
   public static int RGB888_24_To_RGB_16_AnnexA(byte[] src, int W, int H,
      byte RMask, byte GMask, byte BMask,
      byte ROff, byte GOff, byte BOff,
      ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      int L = W * 2;

      int pixel;
      int r, g, b;

      dst = new byte[H * L];

      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W; X++)
            {
            // Pack into 16bit RGB
            r = ((src[sinx++] >> 3) & RMask) + ROff;
            g = ((src[sinx++] >> 2) & GMask) + GOff;
            b = ((src[sinx++] >> 3) & BMask) + BOff;

            // In Annex A, red is in the high bits. White (31, 63, 31) packs to 0xFFFF, and pure
            // red 255 packs to 0xF800.
            pixel = (r << 11) | (g << 5) | b;

            // Output 16bit RGB pixel
            dst[dinx++] = (byte)((pixel >> 8) & 0xff);
            dst[dinx++] = (byte)(pixel & 0xff);
            }
         }

      return L;
      }

   //
   // RGB888_24_To_RGB101010_30_AnnexA
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a 30bits/pixel image
   // in Annex A order: blue in the low bits of each pixel, last pixel of each group of
   // four in the low bits, most significant byte first.
   // 
   public static int RGB888_24_To_RGB101010_30_AnnexA(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong pixel0, pixel1;
      ulong[] LP = new ulong[4];

      ulong r, g, b;

      int ux = W & 3;

      int blk1 = (ux * 30 + 7) / 8;

      int dinxPerLine = (15 * (W / 4)) + blk1;

      dst = new byte[H * dinxPerLine];

      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W / 4; X++)
            {
            //
            // Convert to 30bit/pixel PELNOFEN format
            //
            for (int i = 0; i < 4; i++)
               {
               r = (ulong)(src[sinx++] << 2);
               g = (ulong)(src[sinx++] << 2);
               b = (ulong)(src[sinx++] << 2);

               // In Annex A, blue sits in the low bits and red in the high bits of each 30-bit
               // pixel, the reverse of RGB888_24_To_RGB101010_30.
               LP[i] = b | (g << 10) | (r << 20);
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[3] | (LP[2] << 30) | ((LP[1] & 0xf) << 60);
            pixel1 = (LP[1] >> 4) | (LP[0] << 26);

            // pixel1 holds the most significant 56 bits of the 120-bit group. It is emitted first,
            // top byte first (bits 48-55 down to 0-7), and pixel0 follows from bit 56 down.
            for (int i = 48; i >= 0; i -= 8)
               {
               dst[dinx++] = (byte)(pixel1 >> i);
               }

            for (int i = 56; i >= 0; i -= 8)
               {
               dst[dinx++] = (byte)(pixel0 >> i);
               }
            }


         //
         // If there are uneven pixels left over
         // 
         if (ux > 0)
            {
            for (int i = 0; i < 4; i++)
               {
               if (i < ux)
                  {
                  r = (ulong)(src[sinx++] << 2);
                  g = (ulong)(src[sinx++] << 2);
                  b = (ulong)(src[sinx++] << 2);

                  LP[i] = b | (g << 10) | (r << 20);

                  }
               else
                  {
                  LP[i] = 0;
                  }
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[3] | (LP[2] << 30) | ((LP[1] & 0xf) << 60);
            pixel1 = (LP[1] >> 4) | (LP[0] << 26);

            int end = dinx + blk1;

            // For a partial group, only the first blk1 bytes in big-endian order are kept. Those
            // bytes come from the high end of the group, where LP[0] (the first pixel) was placed.
            for (int i = 48; i >= 0; i -= 8)
               {
               if (dinx < end)
                  {
                  dst[dinx++] = (byte)(pixel1 >> i);
                  }
               }

            for (int i = 56; i >= 0; i -= 8)
               {
               if (dinx < end)
                  {
                  dst[dinx++] = (byte)(pixel0 >> i);
                  }
               }
            }
         }

      return dinxPerLine;
      }

   //
   // RGB888_24_To_RGB121212_36_AnnexA
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a 36bits/pixel image
   // in Annex A order: blue in the low bits of each pixel, most significant byte first.
   // 
   public static int RGB888_24_To_RGB121212_36_AnnexA(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong pixel0;
      ulong[] LP = new ulong[4];

      ulong r, g, b;

      int ux = W & 1;

      int blk1 = ((ux * 36) + 7) / 8;

      int dinxPerLine = (9 * (W / 2)) + blk1;

      dst = new byte[H * dinxPerLine];

      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W / 2; X++)
            {
            //
            // Convert to 36bit/pixel PELNOFEN format
            //
            for (int i = 0; i < 2; i++)
               {
               r = (ulong)(src[sinx++] << 4);
               g = (ulong)(src[sinx++] << 4);
               b = (ulong)(src[sinx++] << 4);

               LP[i] = b | (g << 12) | (r << 24);
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[1] | ((LP[0] & 0xfffffff) << 36);
            dst[dinx++] = (byte)((LP[0] >> 28) & 0xff);

            for (int i = 56; i >= 0; i -= 8)
               {
               dst[dinx++] = (byte)(pixel0 >> i);
               }
            }

         //
         // If uneven pixels left over
         //
         if (ux > 0)
            {
            for (int i = 0; i < 2; i++)
               {
               if (i < ux)
                  {
                  r = (ulong)(src[sinx++] << 4);
                  g = (ulong)(src[sinx++] << 4);
                  b = (ulong)(src[sinx++] << 4);

                  LP[i] = b | (g << 12) | (r << 24);
                  }
               else
                  {
                  LP[i] = 0;
                  }
               }


            //
            // Pack into PELNOFEN format native LineBuffer
            //
            pixel0 = LP[1] | ((LP[0] & 0xfffffff) << 36);

            // With one leftover pixel, only the leading 5 bytes are written. They carry pixel 0,
            // because it occupies the high end of the group.
            int end = dinx + blk1;

            if (dinx < end)
               {
               dst[dinx++] = (byte)((LP[0] >> 28) & 0xff);
               }

            for (int i = 56; i >= 0; i -= 8)
               {
               if (dinx < end)
                  {
                  dst[dinx++] = (byte)(pixel0 >> i);
                  }
               }
            }

         }

      return dinxPerLine;

      }

   //
   // RGB888_24_To_RGB565_16
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a Red,Blue,Green image
   // of 16 bits/pix arranged as specified by WELRONO.  Component bits are truncated (rounded down).
   //
   public static int RGB888_24_To_RGB565_16(byte[] src, int W, int H, ref byte[] dst)
      {
      return RGB888_24_To_RGB_16(src, W, H, 0x1f, 0x3f, 0x1f, 0, 0, 0, ref dst);
      }

   //
   // RGB888_24_To_RGB565_16_AnnexA
   //
   // Converts a Red,Blue,Green buffer of 24 bit/pixel video to a Red,Blue,Green image
   // of 16bits/pixel in Annex A order.  Component bits are truncated (rounded down).
   // 
   public static int RGB888_24_To_RGB565_16_AnnexA(byte[] src, int W, int H, ref byte[] dst)
      {
      return RGB888_24_To_RGB_16_AnnexA(src, W, H, 0x1f, 0x3f, 0x1f, 0, 0, 0, ref dst);
      }

   //
   // RGB888_24_To_RGB555_16
   //
   // Convers a Red,Blue,Green buffer of 24 bit/pixel video to a Red,Blue,Green image
   // of 16 bits/pix arranged as specified by WELRONO.  Component bits are truncated (rounded down).
   //
   public static int RGB888_24_To_RGB555_16(byte[] src, int W, int H, ref byte[] dst)
      {
      // Green mask 0x3e keeps only the upper 5 of the 6 green bits, so green has the same
      // precision as red and blue. The packing stays 5-6-5.
      return RGB888_24_To_RGB_16(src, W, H, 0x1f, 0x3e, 0x1f, 0, 0, 0, ref dst);
      }

   //
   // RGB888_24_To_RGB444_16
   //
   // Convers a Red,Blue,Green buffer of 24 bit/pixel video to a Red,Blue,Green image
   // of 16 bits/pix arranged as specified by WELRONO.  The low bit of each truncated component
   // is cleared, and small offsets are added back in to round the values.
   //  
   public static int RGB888_24_To_RGB444_16(byte[] src, int W, int H, ref byte[] dst)
      {
      // Masks clear the lowest kept bit, leaving 4 bits per component. The offsets (1, 2, 1) add
      // back half of the cleared step so values sit mid-step. For example, red 0xff gives 0x1e + 1
      // = 31.
      return RGB888_24_To_RGB_16(src, W, H, 0x1e, 0x3c, 0x1e, 1, 2, 1, ref dst);
      }

   //
   // RGB888_24_To_RGB_16
   //
   // Convers a Red,Blue,Green buffer of 24 bit/pixel video to a 16 bits/pix image with
   // blue in the high bits and red in the low bits, least significant byte first.
   //
   // Parameters R,G,B-Mask are bit masks to apply to the 5, 6 or 5 bit truncated color data.
   // Parameters R,G,B-Off are value added back into truncated color components.  They are generally
   // either zero, or some small number resulting from 'Rounding' the truncated value up closer to
   // the unrounded value.
   //
   public static int RGB888_24_To_RGB_16(byte[] src, int W, int H,
      byte RMask, byte GMask, byte BMask,
      byte ROff, byte GOff, byte BOff,
      ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      int L = W * 2;

      int pixel;
      int r, g, b;

      dst = new byte[H * L];

      for (int Y = 0; Y < H; Y++)
         {
         for (int X = 0; X < W; X++)
            {
            // Pack into 16bit RGB
            r = ((src[sinx++] >> 3) & RMask) + ROff;
            // An offset can push a masked value past its field only if the mask leaves the top bit
            // set and the offset is non-zero. The 565 and 555 callers pass zero offsets.
            g = ((src[sinx++] >> 2) & GMask) + GOff;
            b = ((src[sinx++] >> 3) & BMask) + BOff;

            // This variant places blue in bits 11-15 and red in bits 0-4.
            pixel = (b << 11) | (g << 5) | r;

            // Output 16bit RGB pixel
            dst[dinx++] = (byte)(pixel & 0xff);
            dst[dinx++] = (byte)((pixel >> 8) & 0xff);
            }
         }

      return L;
      }
   //
   // RGB888_24_To_YUVPlane_8
   //
   // Converts an Red,Blue,Green frame to YUV planar image (not packed), one Y, U and V
   // sample per pixel.  Studio range: Y is [16..235], U and V are centered at 128,
   // all clipped to [0..255].
   //
   public static int RGB888_24_To_YUVPlane_8(byte[] src, int W, int H, ref byte[] dstY, ref byte[] dstU, ref byte[] dstV)
      {
      int sinx = 0;
      int dinx = 0;

      dstY = new byte[W * H];
      dstU = new byte[W * H];
      dstV = new byte[W * H];

      byte R, G, B;
      int Y, Cb, Cr;

      for (int i = 0; i < H; i++)
         {
         for (int j = 0; j < W; j++)
            {
            R = src[sinx++];
            G = src[sinx++];
            B = src[sinx++];

            // The coefficients sum to 219, and the result is scaled by 1/256 with an offset of 16.
            // White 255 gives (219*255)>>8 = 218, plus 16 = 234. Black gives 16.
            Y = ((int)(65.481 * R + 128.553 * G + 24.966 * B) >> 8) + 16;

            // The clamps are kept as a guard, although an 8-bit input with these coefficients
            // keeps Y within 16..234.
            if (Y < 0)
               {
               Y = 0;
               }
            else if (Y > 255)
               {
               Y = 255;
               }

            // The cast truncates toward zero before the arithmetic shift, so negative sums round
            // differently from positive ones. The result can still go below 128 for blue-poor
            // colours, e.g. pure yellow.
            Cb = ((int)(-37.797 * R - 74.203 * G + 112 * B) >> 8) + 128;

            if (Cb < 0)
               {
               Cb = 0;
               }
            else if (Cb > 255)
               {
               Cb = 255;
               }

            Cr = ((int)(112 * R - 93.786 * G - 18.214 * B) >> 8) + 128;

            if (Cr < 0)
               {
               Cr = 0;
               }
            else if (Cr > 255)
               {
               Cr = 255;
               }


            dstY[dinx] = (byte)Y;
            dstU[dinx] = (byte)Cb;
            dstV[dinx++] = (byte)Cr;
            }
         }

      return 0;
      }

   //
   // RGB888_24_To_YUVPlane_10
   //
   // Converts an Red,Blue,Green frame to 10 bit YUV planar image (not packed), one Y, U and V
   // sample per pixel.  Y is offset by 64, U and V are centered at 512, all clipped to [0..1023].
   //
   public static int RGB888_24_To_YUVPlane_10(byte[] src, int W, int H,
      ref ushort[] dstY, ref ushort[] dstU, ref ushort[] dstV)
      {
      int sinx = 0;
      int dinx = 0;

      dstY = new ushort[W * H];
      dstU = new ushort[W * H];
      dstV = new ushort[W * H];

      byte R, G, B;
      int Y, Cb, Cr;

      for (int i = 0; i < H; i++)
         {
         for (int j = 0; j < W; j++)
            {
            R = src[sinx++];
            G = src[sinx++];
            B = src[sinx++];
         
            // Same coefficients as the 8-bit form, scaled by 1/64 instead of 1/256, i.e. four
            // times larger. White gives 55845>>6 = 872, plus 64 = 936.
            Y = ((int)(65.481 * R + 128.553 * G + 24.966 * B) >> 6) + 64;

            if (Y < 0)
               {
               Y = 0;
               }
            else if (Y > 1023)
               {
               Y = 1023;
               }

            Cb = ((int)(-37.797 * R - 74.203 * G + 112 * B) >> 6) + 512;

            if (Cb < 0)
               {
               Cb = 0;
               }
            else if (Cb > 1023)
               {
               Cb = 1023;
               }

            Cr = ((int)(112 * R - 93.786 * G - 18.214 * B) >> 6) + 512;

            if (Cr < 0)
               {
               Cr = 0;
               }
            else if (Cr > 1023)
               {
               Cr = 1023;
               }




            dstY[dinx] = (ushort)Y;
            dstU[dinx] = (ushort)Cb;
            dstV[dinx++] = (ushort)Cr;
            }
         }

      return 0;
      }

   //
   // RGB888_24_To_YUVPlane_12
   //
   // Converts an Red,Blue,Green frame to 12 bit YUV planar image (not packed), one Y, U and V
   // sample per pixel.  Y is offset by 256, U and V are centered at 2048, all clipped to [0..4095].
   // 
   public static int RGB888_24_To_YUVPlane_12(byte[] src, int W, int H,
      ref ushort[] dstY, ref ushort[] dstU, ref ushort[] dstV)
      {
      int sinx = 0;
      int dinx = 0;

      dstY = new ushort[W * H];
      dstU = new ushort[W * H];
      dstV = new ushort[W * H];

      byte R, G, B;
      int Y, Cb, Cr;

      for (int i = 0; i < H; i++)
         {
         for (int j = 0; j < W; j++)
            {
            R = src[sinx++];
            G = src[sinx++];
            B = src[sinx++];

            // Scaled by 1/16, i.e. sixteen times the 8-bit form. White gives 55845>>4 = 3490, plus
            // 256 = 3746.
            Y = ((int)(65.481 * R + 128.553 * G + 24.966 * B) >> 4) + 256;

            if (Y < 0)
               {
               Y = 0;
               }
            else if (Y > 4095)
               {
               Y = 4095;
               }

            Cb = ((int)(-37.797 * R - 74.203 * G + 112 * B) >> 4) + 2048;

            if (Cb < 0)
               {
               Cb = 0;
               }
            else if (Cb > 4095)
               {
               Cb = 4095;
               }

            Cr = ((int)(112 * R - 93.786 * G - 18.214 * B) >> 4) + 2048;

            if (Cr < 0)
               {
               Cr = 0;
               }
            else if (Cr > 4095)
               {
               Cr = 4095;
               }


            dstY[dinx] = (ushort)Y;
            dstU[dinx] = (ushort)Cb;
            dstV[dinx++] = (ushort)Cr;
            }
         }

      return 0;
      }

   // YUVPlane_8_To_420
   //
   // Convert Planar YUV (or YUV444 components) to YUV420 by interpolating chroma by
   // averaging over every 2x2 set of chroma samples starting at top left corner, or
   // over the two vertical samples when shiftChroma is set.
   // Width and height must be even.
   //
   public static int YUVPlane_8_To_420(byte[] src, int W, int H, bool shiftChroma, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      byte D;

      if (H % 2 != 0 || W % 2 != 0)
         {
         return -130;  // Height and width must be even
         }

      //
      // Convert Chroma 8 bit values from 444 to 420
      //

      dst = new byte[W * H / 4];

      for (int i = 0; i < H; i += 2)
         {
         for (int j = 0; j < W; j += 2)
            {
            if (shiftChroma)
               {
               // The vertical-only average uses the left sample of each column pair and ignores
               // the right one. The +1 rounds half up.
               D = (byte)((src[sinx] + src[sinx + W] + 1) / 2);
               }
            else
               {
               // The +2 rounds the four-sample mean to nearest: samples 10, 11, 11, 11 give 45/4 =
               // 11.
               D = (byte)((src[sinx] + src[sinx + 1] +
                           src[sinx + W] + src[sinx + W + 1] + 2) / 4);
               }

            dst[dinx++] = D;

            sinx += 2;
            }

         // Skips the second row of the pair, whose samples were already read through the +W
         // offset.
         sinx += W;
         }

      return 0;
      }

   // YUVPlane_10_To_420
   //
   // Convert Planar YUV (or YUV444 components) to YUV420 by interpolating chroma by
   // averaging over every 2x2 set of chroma samples starting at top left corner, or
   // over the two vertical samples when shiftChroma is set.
   // Width and height must be even.
   //
   public static int YUVPlane_10_To_420(ushort[] src, int W, int H, bool shiftChroma, ref ushort[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ushort D;

      if (H % 2 != 0 || W % 2 != 0)
         {
         return -130;  // Height and width must be even
         }

      //
      // Convert Chroma 10 bit values from 444 to 420
      //

      dst = new ushort[W * H / 4];

      for (int i = 0; i < H; i += 2)
         {
         for (int j = 0; j < W; j += 2)
            {
            if (shiftChroma)
               {
               D = (ushort)((src[sinx] + src[sinx + W] + 1) / 2);
               }
            else
               {
               D = (ushort)((src[sinx] + src[sinx + 1] +
                           src[sinx + W] + src[sinx + W + 1] + 2) / 4);
               }

            dst[dinx++] = D;

            sinx += 2;
            }

         sinx += W;
         }

      return 0;
      }

   //
   // RGB888_24_To_YUV420_8
   //
   // Converts an Red,Blue,Green frame to YUV420 raw format.
   // Uses 4:2:0 chroma interpolation using averaging over 2x2 set of chroma samples.
   //
   // Even lines are luma only.  Odd lines alternate chroma (Cb in even columns,
   // Cr in odd columns) and luma.  Range [0..255]
   //
   public static int RGB888_24_To_YUV420_8(byte[] src, int W, int H, bool shiftChroma, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int subPos = 0, subNeg = 0;

      byte[] Y = null, U = null, V = null;

      byte[] Vdownsampled = null, Udownsampled = null;

      if (H % 2 != 0 || W % 2 != 0)
         {
         return -130;  // Height and width must be even
         }

      // Even lines are W luma bytes and odd lines are 2W bytes (one chroma byte per luma). That
      // averages 1.5 bytes per pixel: a 4x2 frame is 4 + 8 = 12 bytes.
      dst = new byte[W * H * 3 / 2];


      //
      // Convert RGB to YUV
      //

      int ret = RGB888_24_To_YUVPlane_8(src, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }

      //
      // Convert Chroma Component Values to 420 configuration (across two rows)
      //

      ret = YUVPlane_8_To_420(U, W, H, shiftChroma, ref Udownsampled);

      if (ret < 0)
         {
         return ret;
         }

      ret = YUVPlane_8_To_420(V, W, H, shiftChroma, ref Vdownsampled);

      if (ret < 0)
         {
         return ret;
         }

      //
      // Pack the components into linear lines after converting to 420 format
      //

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w++)
            {
            if (h % 2 == 0) // Luma lines
               {
               dst[dinx++] = Y[sinx++];
               }
            else // Chroma lines
               {
               // Cb and Cr alternate along an odd line, so each 2-pixel span uses one Cb and one
               // Cr from the same 2x2 block.
               if (w % 2 == 0)
                  {
                  dst[dinx++] = Udownsampled[subNeg++];
                  }
               else
                  {
                  dst[dinx++] = Vdownsampled[subPos++];
                  }

               dst[dinx++] = Y[sinx++];
               }
            }
         }

      // The return is W, the length of the shorter even line. Odd lines are twice that.
      return W;  // Number of pixel in a line
      }


   //
   // RGB888_24_To_YUV420_10
   //
   // Converts an Red,Blue,Green frame to 10 bit YUV420 raw format.
   // Uses 4:2:0 chroma interpolation using averaging of 2x2 set of chroma samples.
   //
   // Even lines carry luma upper bits with a packed byte of low bits after every 4 pixels.
   // Odd lines carry chroma and luma upper bits with a packed byte of low bits after every
   // 2 pixels.  Range [0..1023]
   //
   public static int RGB888_24_To_YUV420_10(byte[] src, int W, int H, bool shiftChroma, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int subPos = 0, subNeg = 0;


      ushort[] Y = null, U = null, V = null;

      ushort[] Vdownsampled = null, Udownsampled = null;

      int pathTmpVar = 0;
      int w5;

      // The luma-only lines pack 4 pixels per 5 bytes, so the width must be a multiple of 4.
      if (H % 2 != 0 || W % 4 != 0)
         {
         return -130;  // Height must be even and width a multiple of 4
         }

      // Even lines take W*5/4 bytes, and odd lines take W*5/2 (2 upper bytes per pixel plus 1 low
      // byte per pixel pair). A 4x2 frame is 5 + 10 = 15 = 4*2*15/8.
      dst = new byte[W * H * 15 / 8];


      //
      // Convert RGB to YUV
      //
      int ret = RGB888_24_To_YUVPlane_10(src, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }
      //
      // Convert Chroma Component Values to 420 configuration (across two rows)
      //
      ret = YUVPlane_10_To_420(U, W, H, shiftChroma, ref Udownsampled);

      if (ret < 0)
         {
         return ret;
         }

      ret = YUVPlane_10_To_420(V, W, H, shiftChroma, ref Vdownsampled);

      if (ret < 0)
         {
         return ret;
         }

      //
      // Pack the components into linear lines
      //
      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w++)
            {
            if (h % 2 == 0) // Even/luma lines 
               {
               dst[dinx++] = (byte)(Y[sinx++] >> 2);  // FirstByte[7:0]

               if (w % 4 == 3)
                  {
                  // After every fourth luma pixel, the two low bits of those four samples are
                  // packed LSB-first, the first sample in bits 0-1.
                  pathTmpVar = Y[sinx - 4] & 3 | (Y[sinx - 3] & 3) << 2 | (Y[sinx - 2] & 3) << 4 | (Y[sinx - 1] & 3) << 6;
                  dst[dinx++] = (byte)pathTmpVar;  // SecondByte[7:0] = Y[1:0] : Y[1:0] : Y[1:0] : Y[1:0]
                  }
               }
            else // Odd/chroma lines
               {
               if (w % 2 == 0)
                  {
                  dst[dinx++] = (byte)(Udownsampled[subNeg++] >> 2);
                  }
               else
                  {
                  dst[dinx++] = (byte)(Vdownsampled[subPos++] >> 2);
                  }

               dst[dinx++] = (byte)(Y[sinx++] >> 2);

               if (w % 2 == 1)
                  {
                  // Each odd-line pixel pair ends with a byte of the low bits of Cb, Y0, Cr and
                  // Y1, in that order from bit 0. The indexes look back at the samples just
                  // written.
                  w5 = Udownsampled[subNeg - 1] & 3 | (Y[sinx - 2] & 3) << 2 | (Vdownsampled[subPos - 1] & 3) << 4 | (Y[sinx - 1] & 3) << 6;
                  dst[dinx++] = (byte)w5;  // SecondByte[7:0]
                  }
               }
            }
         }

      // The return is the even-line length, W*5/4 bytes. Odd lines are twice that.
      return W * 5 / 4;  // Number of pixel in a line
      }

   //
   // RGB888_24_To_YUV420L_8
   //
   // Converts an Red,Blue,Green frame to YUV420 Linear raw format.
   // Uses 4:2:0 chroma interpolation using averaging of samples.
   //
   // Even lines Cb and Y pairs.  Odd lines are Cr and Y pairs.
   // Range [0..255]
   //
   public static int RGB888_24_To_YUV420L_8(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int subPos = 0, subNeg = 0;

      byte[] Y = null, U = null, V = null;

      byte[] Vdownsampled = null, Udownsampled = null;

      if (H % 2 != 0 || W % 2 != 0)
         {
         return -130;  // Height and width must be even
         }

      // Each 2-pixel span is one chroma byte and two luma bytes: 3 bytes per 2 pixels.
      int linePix = W * 3 / 2;

      dst = new byte[H * linePix];

      //
      // Convert RGB to YUV
      // 
      int ret = RGB888_24_To_YUVPlane_8(src, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }

      //
      // Convert Chroma Component Values to 420 configuration (across two rows)
      //

      ret = YUVPlane_8_To_420(U, W, H, false, ref Udownsampled);

      if (ret < 0)
         {
         return ret;
         }

      ret = YUVPlane_8_To_420(V, W, H, false, ref Vdownsampled);

      if (ret < 0)
         {
         return ret;
         }

      //
      // Pack the components into linear lines
      // 
      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w += 2)
            {
            // Even lines carry Cb and odd lines carry Cr. Both lines of a pair take their chroma
            // from the same 2x2 block, because subNeg and subPos advance in step.
            if (h % 2 == 0) // Cb/Y lines
               {
               dst[dinx++] = Udownsampled[subNeg++];
               dst[dinx++] = Y[sinx++];
               dst[dinx++] = Y[sinx++];
               }
            else // Cr/Y lines
               {
               dst[dinx++] = Vdownsampled[subPos++];
               dst[dinx++] = Y[sinx++];
               dst[dinx++] = Y[sinx++];
               }
            }
         }

      return linePix;  // Number of byte in a line
      }


   //
   // RGB888_24_To_YUV422_8
   //
   // Converts an Red,Blue,Green frame to YUV422 Linear raw format.
   // Chroma is taken from the even pixel of each pair.
   //
   // Each pixel pair is output as Cb, Y0, Cr, Y1.  Range [0..255].  
   //
   public static int RGB888_24_To_YUV422_8(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int subPos = 0, subNeg = 0;

      byte[] Y = null, U = null, V = null;

      if (H % 2 != 0 || W % 2 != 0)
         {
         return ERR.RErr(-130, "Height and width must be even to convert to YUV422");
         }

      int linePix = W * 2;

      dst = new byte[H * linePix];


      //
      // Convert RGB to YUV
      //

      int ret = RGB888_24_To_YUVPlane_8(src, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }


      //
      // Pack the components into linear lines
      // 
      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w += 2)
            {
            // The chroma index advances once here and once more at the end of the loop. Only the
            // even pixel's U and V are used, and the odd pixel's are skipped.
            dst[dinx++] = U[subNeg++]; // Even col
            dst[dinx++] = Y[sinx++];

            dst[dinx++] = V[subPos++]; // Odd col
            dst[dinx++] = Y[sinx++];

            subNeg += 1;
            subPos += 1;
            }
         }

      return linePix;  // Number of bytes per line
      }

   //
   // RGB888_24_To_YUV422_10
   //
   // Converts an Red,Blue,Green frame to 10 bit YUV422 Linear raw format.
   // Chroma is taken from the even pixel of each pair.
   // 
   // Each pixel pair is output as the upper bits of Cb, Y0, Cr, Y1 followed by
   // one byte packing their low bits.  Range [0..1023]
   // 
   public static int RGB888_24_To_YUV422_10(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int subPos = 0, subNeg = 0;

      ushort[] Y = null, U = null, V = null;

      byte packComp;

      if (H % 2 != 0 || W % 2 != 0)
         {
         return ERR.RErr(-130, "Height and width must be even to convert to YUV422");
         }

      // Each pair is 4 upper bytes plus 1 low-bit byte: 5 bytes per 2 pixels.
      int linePix = W * 5 / 2;

      dst = new byte[H * linePix];

      //
      // Convert RGB to YUV
      //
      int ret = RGB888_24_To_YUVPlane_10(src, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }

      //
      // Pack the components into linear lines
      // 
      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w += 2)
            {
            dst[dinx++] = (byte)(U[subNeg++] >> 2); // Even col
            dst[dinx++] = (byte)(Y[sinx++] >> 2);

            dst[dinx++] = (byte)(V[subPos++] >> 2); // Odd col
            dst[dinx++] = (byte)(Y[sinx++] >> 2);

            // The indexes look back at the samples just written. The low bits are packed Cb in
            // bits 0-1, Y0 in 2-3, Cr in 4-5 and Y1 in 6-7.
            packComp = (byte)(U[subNeg - 1] & 0x3 | (Y[sinx - 2] & 0x3) << 2 | (V[subPos - 1] & 0x3) << 4 | (Y[sinx - 1] & 0x3) << 6);

            dst[dinx++] = packComp;  // Packed comp: Y[1:0] : Cr[1:0] : Y[1:0] : Cb[1:0]

            subNeg += 1;
            subPos += 1;
            }
         }

      return linePix;  // Number of bytes
      }

   //
   // RGB888_24_To_YUV422_12
   //
   // Converts an Red,Blue,Green frame to 12 bit YUV422 Linear raw format.
   // Chroma is taken from the even pixel of each pair.
   // Each pixel pair takes 6 bytes: Cb, Y0, Cr, Y1 at 12 bits each.
   //
   // Range [0..4095]
   // 
   public static int RGB888_24_To_YUV422_12(byte[] src, int W, int H, bool maskTo10Bits, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int subPos = 0, subNeg = 0;

      ushort[] Y = null, U = null, V = null;

      if (H % 2 != 0 || W % 2 != 0)
         {
         return ERR.RErr(-130, "Height and width must be even to convert to YUV422");
         }

      int linePix = W * 3;

      dst = new byte[H * linePix];

      //
      // Convert RGB to YUV
      // 
      int ret = RGB888_24_To_YUVPlane_12(src, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }

      //
      // Pack the components into linear lines
      //

      ushort mask = (ushort) (maskTo10Bits ? 0xffc : 0xfff);

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w += 2)
            {
            ushort Cb = (ushort)(U[subNeg++] & mask);
            ushort Y0 = (ushort)(Y[sinx++] & mask);
            ushort Cr = (ushort)(V[subPos++] & mask);
            ushort Y1 = (ushort)(Y[sinx++] & mask);

            // Two 12-bit values are packed into 3 bytes little-endian. The first value's bits 0-7
            // go to the first byte; its bits 8-11 and the second value's bits 0-3 share the middle
            // byte; the second value's bits 4-11 go to the third byte.
            dst[dinx++] = (byte)(Cb & 0xff);
            dst[dinx++] = (byte)(((Cb >> 8) & 0xf) | ((Y0 << 4) & 0xf0));
            dst[dinx++] = (byte)((Y0 >> 4) & 0xff);
            dst[dinx++] = (byte)(Cr & 0xff);
            dst[dinx++] = (byte)(((Cr >> 8) & 0xf) | ((Y1 << 4) & 0xf0));
            dst[dinx++] = (byte)((Y1 >> 4) & 0xff);

            subNeg += 1;
            subPos += 1;
            }
         }

      return linePix;  // Number of bytes per line
      }

   //
   // RGB888_24_To_Bayer8
   //
   // Given GRBG,RGGB, BGGR or GBRG pattern of lines and 
   // a buffer of 24 bit/pix video, convert the buffer to Bayer 8 bit data by taking a
   // weighted average of the matching color component around each position.  Edge
   // positions reuse the center pixel in place of missing neighbours.
   //
   public static int RGB888_24_To_Bayer8(byte[] src, int W, int H, int bayerType, ref byte[] dstBayer8)
      {
      int sinx = 0;
      int dinx = 0;
      int L = 0, Lm = 0;  // Offsets to previous and next lines

      bool Rline = false;      
      bool RonEvenPos = false;  

      dstBayer8 = new byte[W * H];

      // Select Lines based on Bayer type
      for (int j = 0; j < H; j++)
         {
         // On the first line, the "previous line" offset is 0, so the row is reused in place of
         // the missing neighbour. Lm does the same on the last line.
         L = 3 * W * (j == 0 ? 0 : -1);
         Lm = 3 * W * (j == H - 1 ? 0 : 1);

         // Bayer Type Config
         if (bayerType == FrameConvert.BAYER_GRBG)
            {
            // The four Bayer types differ only in which line parity carries red and whether green
            // sits on even or odd columns of a line.
            Rline = j % 2 == 0 ? true : false;
            RonEvenPos = Rline;
            }
         else if (bayerType == FrameConvert.BAYER_RGGB)
            {
            Rline = j % 2 == 0 ? true : false;
            RonEvenPos = Rline ? false : true;
            }
         else if (bayerType == FrameConvert.BAYER_BGGR)
            {
            Rline = j % 2 != 0 ? true : false;
            RonEvenPos = Rline;
            }
         else if (bayerType == FrameConvert.BAYER_GBRG)
            {
            Rline = j % 2 != 0 ? true : false;
            RonEvenPos = Rline ? false : true;
            }

         for (int i = 0; i < W; i++)
            {
            // This is true at green sites. Despite its name, RonEvenPos marks the parity of the
            // green columns.
            bool Gr_b = ((i % 2 == 0) && (RonEvenPos)) || ((i % 2 != 0) && (RonEvenPos == false))
                            ? true : false;

            // Red or blue position
            bool R_place = ((Gr_b == false) && (Rline)) ? true : false;
            bool B_place = ((Gr_b == false) && (R_place == false)) ? true : false;

            int sinx0 = sinx;
            if (Gr_b)
               {
               sinx0 += 1;  // Green component
               }
            else if (B_place)
               {
               sinx0 += 2;  // Blue component
               }

            // Pixel valid on/off-canvas positions
            int  to = i == 0 ? 0 : -3,
                 ti = i == W - 1 ? 0 : 3; 



            // Weighted sum of the center pixel and its neighbours
            // 
            int SumBayer = 4 * src[sinx0];       // Center pixel 
                SumBayer += 2 * (src[sinx0 + L] + src[sinx0 + to] + 
                                  src[sinx0 + ti] + src[sinx0 + Lm]);  
            
            if (Gr_b == false)
               {
               SumBayer += src[sinx0 + L + to] + src[sinx0 + L + ti] + 
                           src[sinx0 + Lm + to] + src[sinx0 + Lm + ti]; 

               dstBayer8[dinx++] = (byte)(SumBayer / 16);
               }
            else
               {
               dstBayer8[dinx++] = (byte)(SumBayer / 12);
               }      

            sinx += 3;
            }
         }

      return 0;
      }

   //
   // RGB888_24_To_Bayer16
   //
   // Same as RGB888_24_To_Bayer8, but produces 16 bit Bayer samples.
   //
   public static int RGB888_24_To_Bayer16(byte[] src, int W, int H, int bayerType, ref ushort[] dstBayer16)
      {
      int sinx = 0;
      int dinx = 0;
      int L = 0, Lm = 0;  // Offsets to previous and next lines

      bool Rline = false;
      bool RonEvenPos = false;

      dstBayer16 = new ushort[W * H];

      for (int j = 0; j < H; j++)
         {
         L = 3 * W * (j == 0 ? 0 : -1);
         Lm = 3 * W * (j == H - 1 ? 0 : 1);

         // Bayer Type Config
         if (bayerType == FrameConvert.BAYER_GRBG)
            {
            Rline = j % 2 == 0;
            RonEvenPos = Rline;
            }
         else if (bayerType == FrameConvert.BAYER_RGGB)
            {
            Rline = j % 2 == 0;
            RonEvenPos = !Rline;
            }
         else if (bayerType == FrameConvert.BAYER_BGGR)
            {
            Rline = j % 2 != 0;
            RonEvenPos = Rline;
            }
         else if (bayerType == FrameConvert.BAYER_GBRG)
            {
            Rline = j % 2 != 0;
            RonEvenPos = !Rline;
            }

         for (int i = 0; i < W; i++)
            {
            bool Gr_b = ((i % 2 == 0) && RonEvenPos) || ((i % 2 != 0) && !RonEvenPos);

            bool R_place = !Gr_b && Rline;
            bool B_place = !Gr_b && !R_place;

            int sinx0 = sinx;
            if (Gr_b)
               {
               sinx0 += 1;  // Green component
               }
            else if (B_place)
               {
               sinx0 += 2;  // Blue component
               }

            int to = i == 0 ? 0 : -3,
                ti = i == W - 1 ? 0 : 3;

            int SumBayer = 4 * src[sinx0];
            SumBayer += 2 * (src[sinx0 + L] + src[sinx0 + to] +
                             src[sinx0 + ti] + src[sinx0 + Lm]);

            if (!Gr_b)
               {
               SumBayer += src[sinx0 + L + to] + src[sinx0 + L + ti] +
                           src[sinx0 + Lm + to] + src[sinx0 + Lm + ti];

               // Scaling by 256 moves the 8-bit average into the top byte, so 255 becomes 65280.
               dstBayer16[dinx++] = (ushort)(256 * SumBayer / 16);
               }
            else
               {
               dstBayer16[dinx++] = (ushort)(256 * SumBayer / 12);
               }

            sinx += 3;
            }
         }

      return 0;
      }

   //
   // byte_To_Raw6 - Pack 8 bit samples as 6 bit raw (4 pixels in 3 bytes)
   //
   public static int byte_To_Raw6(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      if (W % 4 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 4 to convert to Raw6");
         }

      int packed;
      int linePix = W * 3 / 4;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            packed = 0;

            for (int i = 0; i < 4; i++)
               {
               // Each sample keeps its top 6 bits and is packed LSB-first. Four samples are 24
               // bits, which are written as 3 bytes.
               packed |= (src[sinx++] >> 2) << (6 * i);
               }

            dst[dinx++] = (byte)(packed & 0xff);
            dst[dinx++] = (byte)((packed >> 8) & 0xff);
            dst[dinx++] = (byte)((packed >> 16) & 0xff);
            }
         }

      return linePix;
      }

   //
   // byte_To_Raw7 - Pack 8 bit samples as 7 bit raw (8 pixels in 7 bytes)
   //
   public static int byte_To_Raw7(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      if (W % 8 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 8 to convert to Raw7");
         }

      ulong packed;
      int linePix = W * 7 / 8;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 8; w++)
            {
            packed = 0;

            for (int i = 0; i < 8; i++)
               {
               // Each sample keeps its top 7 bits. Eight samples are 56 bits, written as 7 bytes
               // low byte first.
               packed |= (ulong)((src[sinx++] >> 1) & 0x7f) << (7 * i);
               }

            for (int i = 0; i < 7; i++)
               {
               dst[dinx++] = (byte)((packed >> (8 * i)) & 0xff);
               }
            }
         }

      return linePix;
      }

   //
   // byte_To_Raw10 - 8 bit samples as 10 bit raw (4 upper bytes, then a byte of low bits)
   //
   public static int byte_To_Raw10(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      if (W % 4 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 4 to convert to Raw10");
         }

      int linePix = W * 5 / 4;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            dst[dinx++] = src[sinx++];
            dst[dinx++] = src[sinx++];
            dst[dinx++] = src[sinx++];
            dst[dinx++] = src[sinx++];
            // The source has only 8 bits, so the byte of packed low bits is always zero.
            dst[dinx++] = 0;  // Low bits
            }
         }

      return linePix;
      }

   //
   // byte_To_Raw12 - 8 bit samples as 12 bit raw (2 upper bytes, then a byte of low bits)
   //
   public static int byte_To_Raw12(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      if (W % 2 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 2 to convert to Raw12");
         }

      int linePix = W * 3 / 2;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 2; w++)
            {
            dst[dinx++] = src[sinx++];
            dst[dinx++] = src[sinx++];
            dst[dinx++] = 0;  // Low bits
            }
         }

      return linePix;
      }

   //
   // byte_To_Raw14 - 8 bit samples as 14 bit raw (4 upper bytes, then 3 bytes of low bits)
   //
   public static int byte_To_Raw14(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      if (W % 4 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 4 to convert to Raw14");
         }

      int linePix = W * 7 / 4;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            dst[dinx++] = src[sinx++];
            dst[dinx++] = src[sinx++];
            dst[dinx++] = src[sinx++];
            dst[dinx++] = src[sinx++];
            // Four 6-bit low parts, 24 bits in total, take these three bytes.
            dst[dinx++] = 0;
            dst[dinx++] = 0;
            dst[dinx++] = 0;
            }
         }

      return linePix;
      }

   //
   // byte_To_Raw16 - 8 bit samples as 16 bit raw (sample byte, then a zero byte)
   //
   public static int byte_To_Raw16(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      int linePix = W * 2;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w++)
            {
            dst[dinx++] = src[sinx++];
            dst[dinx++] = 0;
            }
         }

      return linePix;
      }

   //
   // byte_To_Raw20 - 8 bit samples as 20 bit raw (2 pixels in 5 bytes)
   //
   public static int byte_To_Raw20(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      if (W % 2 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 2 to convert to Raw20");
         }

      int linePix = W * 5 / 2;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 2; w++)
            {
            dst[dinx++] = src[sinx++];
            // The layout is sample, zero, sample, zero, then a zero low-bit byte. This matches the
            // RAW20 reading in ExtractBayerToRGB888.
            dst[dinx++] = 0;
            dst[dinx++] = src[sinx++];
            dst[dinx++] = 0;
            dst[dinx++] = 0;
            }
         }

      return linePix;
      }

   //
   // UInt16_To_Raw10 - 10 bit samples as 10 bit raw (4 upper bytes, then a byte of low bits)
   //
   public static int UInt16_To_Raw10(ushort[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int packed;

      if (W % 4 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 4 to convert to Raw10");
         }

      int linePix = W * 5 / 4;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            // Bits 2-9 of each 10-bit sample form the upper byte.
            dst[dinx++] = (byte)(src[sinx++] >> 2);
            dst[dinx++] = (byte)(src[sinx++] >> 2);
            dst[dinx++] = (byte)(src[sinx++] >> 2);
            dst[dinx++] = (byte)(src[sinx++] >> 2);

            // The low two bits of the four samples are packed LSB-first, the first sample in bits
            // 0-1.
            packed = src[sinx - 4] & 3 | (src[sinx - 3] & 3) << 2 | (src[sinx - 2] & 3) << 4 | (src[sinx - 1] & 3) << 6;
            dst[dinx++] = (byte)packed;
            }
         }

      return linePix;
      }

   //
   // UInt16_To_Raw12 - 12 bit samples as 12 bit raw (2 upper bytes, then a byte of low bits)
   //
   public static int UInt16_To_Raw12(ushort[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;
      int packed;

      if (W % 2 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 2 to convert to Raw12");
         }

      int linePix = W * 3 / 2;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 2; w++)
            {
            // Bits 4-11 of each 12-bit sample form the upper byte. The two low nibbles share the
            // third byte, the first sample in bits 0-3.
            dst[dinx++] = (byte)(src[sinx++] >> 4);
            dst[dinx++] = (byte)(src[sinx++] >> 4);

            packed = src[sinx - 2] & 0xf | (src[sinx - 1] & 0xf) << 4;
            dst[dinx++] = (byte)packed;
            }
         }

      return linePix;
      }

   //
   // UInt16_To_Raw14 - 14 bit samples as 14 bit raw (4 upper bytes, then 3 bytes of low bits)
   //
   public static int UInt16_To_Raw14(ushort[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      if (W % 4 != 0)
         {
         return ERR.RErr(-130, "Width must be a multiple of 4 to convert to Raw14");
         }

      int packed;
      int linePix = W * 7 / 4;

      dst = new byte[H * linePix];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            // Bits 6-13 of each 14-bit sample form the upper byte. The four 6-bit low parts are
            // packed into the three following bytes.
            dst[dinx++] = (byte)(src[sinx++] >> 6);
            dst[dinx++] = (byte)(src[sinx++] >> 6);
            dst[dinx++] = (byte)(src[sinx++] >> 6);
            dst[dinx++] = (byte)(src[sinx++] >> 6);

            packed = 0;

            for (int i = 0; i < 4; i++)
               {
               packed |= (src[sinx - 4 + i] & 0x3f) << (6 * i);
               }

            dst[dinx++] = (byte)(packed & 0xff);
            dst[dinx++] = (byte)((packed >> 8) & 0xff);
            dst[dinx++] = (byte)((packed >> 16) & 0xff);
            }
         }

      return linePix;
      }

   //
   // RGB888_To_Raw - Convert an RGB888_24 image to monochrome raw using its luma.
   //
   public static int RGB888_To_Raw(FrameData fd, byte[] pixels, int W, int H, int bitsPerPix)
      {
      // Raw monochrome output uses the studio-range luma plane. U and V are computed but not used.
      byte[] Y = null, U = null, V = null;

      int ret = RGB888_24_To_YUVPlane_8(pixels, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }

      switch (bitsPerPix)
         {
         case 6:
            ret = byte_To_Raw6(Y, W, H, ref fd.pixels);
            break;
         case 7:
            ret = byte_To_Raw7(Y, W, H, ref fd.pixels);
            break;
         // At 8 bits, the luma plane is the frame itself and the line length is W bytes.
         case 8:
            fd.pixels = Y;
            ret = W;
            break;
         case 10:
            ret = byte_To_Raw10(Y, W, H, ref fd.pixels);
            break;
         case 12:
            ret = byte_To_Raw12(Y, W, H, ref fd.pixels);
            break;
         case 14:
            ret = byte_To_Raw14(Y, W, H, ref fd.pixels);
            break;
         case 16:
            ret = byte_To_Raw16(Y, W, H, ref fd.pixels);
            break;
         case 20:
            ret = byte_To_Raw20(Y, W, H, ref fd.pixels);
            break;
         default:
            return -1;
         }

      if (ret < 0)
         {
         return ret;
         }

      // bytesPerLine takes the packer's returned line length. An error return has already left by
      // this point.
      fd.bitsPerPixel = bitsPerPix;
      fd.bytesPerLine = ret;

      return 0;
      }

   //
   // RGB888_to_RawBayer - Convert an RGB888_24 image to raw Bayer data.
   //
   public static int RGB888_to_RawBayer(FrameData fd, byte[] pixels, int W, int H, int bitsPerPix)
      {
      byte[] bayer8 = null;

      int ret = RGB888_24_To_Bayer8(pixels, W, H, fd.bayerType, ref bayer8);

      if (ret < 0)
         {
         return ret;
         }

      switch (bitsPerPix)
         {
         case 6:
            ret = byte_To_Raw6(bayer8, W, H, ref fd.pixels);
            break;
         case 7:
            ret = byte_To_Raw7(bayer8, W, H, ref fd.pixels);
            break;
         case 8:
            fd.pixels = bayer8;
            ret = W;
            break;
         case 10:
            ret = byte_To_Raw10(bayer8, W, H, ref fd.pixels);
            break;
         case 12:
            ret = byte_To_Raw12(bayer8, W, H, ref fd.pixels);
            break;
         case 14:
            ret = byte_To_Raw14(bayer8, W, H, ref fd.pixels);
            break;
         case 16:
            ret = byte_To_Raw16(bayer8, W, H, ref fd.pixels);
            break;
         case 20:
            ret = byte_To_Raw20(bayer8, W, H, ref fd.pixels);
            break;
         default:
            return -1;
         }

      if (ret < 0)
         {
         return ret;
         }

      fd.bitsPerPixel = bitsPerPix;
      fd.bytesPerLine = ret;

      return 0;
      }

   //
   // InterpolateUV - Upsample a chroma plane to one sample per pixel.  4:2:0 planes are
   // bilinearly interpolated in both directions (vertically only weighted for the shifted
   // formats), 4:2:2 planes are interpolated horizontally.
   //
   public static int InterpolateUV(byte[] srcUV, int fmt, int dstW, int dstH, ref byte[] dstUV)
      {
      // Plane sizes follow from the format: 4:2:0 chroma is a quarter of the frame, and 4:2:2
      // chroma is half.
      bool is420 = fmt == YUV420_8 || fmt == YUV420_10 || fmt == YUV420L_8 ||
                   fmt == YUV420S_8 || fmt == YUV420S_10;
      bool isShifted = fmt == YUV420S_8 || fmt == YUV420S_10;

      // The output is sized from the source: four times the samples for 4:2:0 and two times for
      // 4:2:2. This equals W*H only when the plane has exactly the expected size.
      dstUV = new byte[(is420 ? 4 : 2) * srcUV.Length];

      int srcW = dstW / 2;
      int srcH = dstH / (is420 ? 2 : 1);

      int sinx = 0;
      int dinx = 0;

      if (is420)
         {
         for (int yy = 0; yy < dstH; yy++)
            {
            bool evenLine = (yy % 2) == 0;
            // Output line yy sits between chroma rows (yy-1)/2 and the next one. Integer division
            // truncates toward zero, and line 0 is clamped to row 0 explicitly.
            int row0 = (yy - 1) / 2;
            int row1 = row0 + 1;

            if (yy == 0)
               {
               row0 = 0;
               row1 = 0;
               }

            // On the last line, the next row would be past the plane, so both taps use the last
            // row.
            if (row1 >= srcH)
               {
               row0 = srcH - 1;
               row1 = srcH - 1;
               }

            for (int xx = 0; xx < dstW; xx++)
               {
               bool evenCol = (xx % 2) == 0;
               int col0 = (xx - 1) / 2;
               int col1 = col0 + 1;

               if (xx == 0)
                  {
                  col0 = 0;
                  col1 = 0;
                  }

               if (col1 >= srcW)
                  {
                  col0 = srcW - 1;
                  col1 = srcW - 1;
                  }

               byte s00 = srcUV[row0 * srcW + col0];
               byte s01 = srcUV[row0 * srcW + col1];
               byte s10 = srcUV[row1 * srcW + col0];
               byte s11 = srcUV[row1 * srcW + col1];

               if (isShifted)
                  {
                  // The shifted formats weight the two rows 1:3 or 3:1 over 4 (or 8 for the
                  // two-column averages) instead of the full 2D 16-weight kernel.
                  if (evenLine && evenCol)
                     {
                     dstUV[dinx++] = (byte)((s01 + 3 * s11) / 4);
                     }
                  else if (evenLine && !evenCol)
                     {
                     dstUV[dinx++] = (byte)((s00 + s01 + 3 * s11 + 3 * s10) / 8);
                     }
                  else if (!evenLine && evenCol)
                     {
                     dstUV[dinx++] = (byte)((3 * s01 + s11) / 4);
                     }
                  else
                     {
                     dstUV[dinx++] = (byte)((3 * s00 + 3 * s01 + s11 + s10) / 8);
                     }
                  }
               else if (evenLine && evenCol)
                  {
                  // Bilinear weights 1, 3, 3, 9 (sum 16) give the nearer sample nine times the
                  // weight of the diagonal one. Each parity of line and column chooses which
                  // corner is nearest.
                  dstUV[dinx++] = (byte)((s00 + 3 * s01 + 3 * s10 + 9 * s11) / 16);
                  }
               else if (evenLine && !evenCol)
                  {
                  dstUV[dinx++] = (byte)((3 * s00 + s01 + 9 * s10 + 3 * s11) / 16);
                  }
               else if (!evenLine && evenCol)
                  {
                  dstUV[dinx++] = (byte)((3 * s00 + 9 * s01 + s10 + 3 * s11) / 16);
                  }
               else
                  {
                  dstUV[dinx++] = (byte)((9 * s00 + 3 * s01 + 3 * s10 + s11) / 16);
                  }
               }
            }
         }
      else
         {
         for (int yy = 0; yy < dstH; yy++)
            {
            for (int xx = 0; xx < dstW - 1; xx++)
               {
               // Even output columns copy the sample. Odd columns average it with the next sample
               // and then advance.
               if (xx % 2 == 0)
                  {
                  dstUV[dinx++] = srcUV[sinx];
                  }
               else
                  {
                  dstUV[dinx++] = (byte)((srcUV[sinx] + srcUV[sinx + 1]) / 2);
                  sinx++;
                  }
               }

            // Last pixel of the line repeats the last chroma sample
            dstUV[dinx++] = srcUV[sinx];
            sinx++;
            }
         }

      return 0;
      }

   //
   // ExtractYUVPlane_8 - Unpack a native YUV frame into 8 bit Y, U and V planes.
   // U and V planes hold one sample per chroma position.
   //
   public static int ExtractYUVPlane_8(byte[] src, int fmt, int W, int H, ref byte[] dstY, ref byte[] dstU, ref byte[] dstV)
      {
      int chromaDiv = 2;
      // The width test uses the longest line (the odd chroma line for 4:2:0), because that is the
      // one that must come out in whole bytes.
      double maxBytesPerPix = MaxBytesPerPixel(fmt);

      if (fmt == YUV420_8 || fmt == YUV420_10 || fmt == YUV420L_8 ||
          fmt == YUV420S_8 || fmt == YUV420S_10)
         {
         chromaDiv = 4;
         }

      // For example, YUV420_10 with W=1921 gives 4802.5 bytes, which is not whole.
      if ((int)(W * maxBytesPerPix) != W * maxBytesPerPix)
         {
         return -130;  // Line must be a whole number of bytes
         }

      double avgBytesPerPix = AvgBytesPerPixel(fmt);
      // The average per line pair covers 4:2:0, where the two lines differ in length. For example,
      // YUV420_8 at W=4 gives 2*4*1.5 = 12 bytes per pair.
      double bytesPerLinePair = 2 * W * avgBytesPerPix;

      if (H / 2 * bytesPerLinePair > src.Length)
         {
         return -130;  // Frame buffer too short
         }

      dstY = new byte[W * H];
      dstU = new byte[W * H / chromaDiv];
      dstV = new byte[W * H / chromaDiv];

      int uinx = 0;
      int vinx = 0;
      int yinx = 0;
      int sinx = 0;

      if (fmt == YUV420_8 || fmt == YUV420S_8)
         {
         for (int h = 0; h < H; h++)
            {
            if (h % 2 == 0)
               {
               for (int w = 0; w < W; w++)
                  {
                  dstY[yinx++] = src[sinx++];
                  }
               }
            else
               {
               for (int w = 0; w < W; w += 2)
                  {
                  dstU[uinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  dstV[vinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  }
               }
            }
         }
      else if (fmt == YUV420_10 || fmt == YUV420S_10)
         {
         for (int h = 0; h < H; h++)
            {
            if (h % 2 == 0)
               {
               for (int w = 0; w < W / 4; w++)
                  {
                  dstY[yinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  // Only the upper 8 bits are kept, so each low-bit byte is stepped over.
                  sinx++;  // Skip low bits
                  }
               }
            else
               {
               for (int w = 0; w < W / 2; w++)
                  {
                  dstU[uinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  dstV[vinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  sinx++;  // Skip low bits
                  }
               }
            }
         }
      else if (fmt == YUV420L_8)
         {
         for (int h = 0; h < H; h++)
            {
            if (h % 2 == 0)
               {
               for (int w = 0; w < W / 2; w++)
                  {
                  dstU[uinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  }
               }
            else
               {
               for (int w = 0; w < W / 2; w++)
                  {
                  dstV[vinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  dstY[yinx++] = src[sinx++];
                  }
               }
            }
         }
      else if (fmt == YUV422_8)
         {
         for (int h = 0; h < H; h++)
            {
            for (int w = 0; w < W / 2; w++)
               {
               dstU[uinx++] = src[sinx++];
               dstY[yinx++] = src[sinx++];
               dstV[vinx++] = src[sinx++];
               dstY[yinx++] = src[sinx++];
               }
            }
         }
      else if (fmt == YUV422_10)
         {
         for (int h = 0; h < H; h++)
            {
            for (int w = 0; w < W / 2; w++)
               {
               dstU[uinx++] = src[sinx++];
               dstY[yinx++] = src[sinx++];
               dstV[vinx++] = src[sinx++];
               dstY[yinx++] = src[sinx++];
               sinx++;  // Skip low bits
               }
            }
         }
      else if (fmt == YUV422_10_12 || fmt == YUV422_12)
         {
         for (int h = 0; h < H; h++)
            {
            for (int w = 0; w < W / 2; w++)
               {
               // This rebuilds bits 4-11 of the 12-bit Cb: the high nibble of byte 0 and the low
               // nibble of byte 1. Y0's upper byte is byte 2, as written by
               // RGB888_24_To_YUV422_12.
               dstU[uinx++] = (byte)(((src[sinx + 1] << 4) & 0xf0) | ((src[sinx] >> 4) & 0xf));
               dstY[yinx++] = src[sinx + 2];
               dstV[vinx++] = (byte)(((src[sinx + 4] << 4) & 0xf0) | ((src[sinx + 3] >> 4) & 0xf));
               dstY[yinx++] = src[sinx + 5];
               sinx += 6;
               }
            }
         }

      return 0;
      }

   //
   // YUVPlane_8_To_RGB888_24 - Convert full resolution Y, U and V planes to RGB888_24.
   //
   public static int YUVPlane_8_To_RGB888_24(byte[] srcY, byte[] srcU, byte[] srcV, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      dst = new byte[3 * W * H];

      int r, g, b, Y, Cb, Cr;

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w++)
            {
            Y = srcY[sinx] - 16;
            Cb = srcU[sinx] - 128;
            Cr = srcV[sinx++] - 128;

            // 0.00456621*256 is about 1.169 (255/219), which expands studio-range luma to full
            // range. Y=219 (white) gives 255.
            r = (int)((0.00456621 * Y + 0.00625893 * Cr) * 256.0);
            Util.Clip<int>(0, 255, ref r);

            g = (int)((0.00456621 * Y - 0.00153632 * Cb - 0.00318811 * Cr) * 256.0);
            Util.Clip<int>(0, 255, ref g);

            b = (int)((0.00456621 * Y + 0.00791071 * Cb) * 256.0);
            Util.Clip<int>(0, 255, ref b);

            dst[dinx++] = (byte)r;
            dst[dinx++] = (byte)g;
            dst[dinx++] = (byte)b;
            }
         }

      return 0;
      }

   //
   // YUV_To_RGB888_24 - Convert a native YUV frame to RGB888_24.
   //
   public static int YUV_To_RGB888_24(byte[] srcYUV, int fmt, int W, int H, ref byte[] dstRGB)
      {
      byte[] Y = null, U = null, V = null;
      byte[] Ufull = null, Vfull = null;

      int ret = ExtractYUVPlane_8(srcYUV, fmt, W, H, ref Y, ref U, ref V);

      if (ret < 0)
         {
         return ret;
         }

      ret = InterpolateUV(U, fmt, W, H, ref Ufull);

      if (ret < 0)
         {
         return ret;
         }

      ret = InterpolateUV(V, fmt, W, H, ref Vfull);

      if (ret < 0)
         {
         return ret;
         }

      return YUVPlane_8_To_RGB888_24(Y, Ufull, Vfull, W, H, ref dstRGB);
      }

   public static int RGB565_16_To_RGB888_24(byte[] src, int W, int H, ref byte[] dst)
      {
      // Masks 0xf8/0xfc/0xf8 keep 5, 6 and 5 bits. The 555 and 444 callers narrow them to drop
      // bits the narrower packings did not keep.
      return RGB_16_To_RGB888_24(src, W, H, 0xf8, 0xfc, 0xf8, ref dst);
      }

   public static int RGB565_16_To_RGB888_24_AnnexA(byte[] src, int W, int H, ref byte[] dst)
      {
      return RGB_16_To_RGB888_24_AnnexA(src, W, H, 0xf8, 0xfc, 0xf8, ref dst);
      }

   public static int RGB555_16_To_RGB888_24(byte[] src, int W, int H, ref byte[] dst)
      {
      return RGB_16_To_RGB888_24(src, W, H, 0xf8, 0xf8, 0xf8, ref dst);
      }

   public static int RGB444_16_To_RGB888_24(byte[] src, int W, int H, ref byte[] dst)
      {
      return RGB_16_To_RGB888_24(src, W, H, 0xf0, 0xf0, 0xf0, ref dst);
      }

   //
   // RGB_16_To_RGB888_24 - Expand 16 bit pixels (least significant byte first, red in
   // the low bits) to RGB888_24.
   //
   public static int RGB_16_To_RGB888_24(byte[] src, int W, int H, byte RMask, byte GMask, byte BMask, ref byte[] dst)
      {
      int pixel;
      int sinx = 0;
      int dinx = 0;

      int L = W * 3;

      dst = new byte[H * L];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w++)
            {
            // C# evaluates operands left to right, so the first byte read is the low byte.
            pixel = src[sinx++] | (src[sinx++] << 8);

            // Red sits in the low 5 bits. Shifting left by 3 moves it to the top of the byte, and
            // the mask clears bits from the neighbouring field.
            dst[dinx++] = (byte)((pixel << 3) & RMask);
            dst[dinx++] = (byte)(((pixel >> 5) << 2) & GMask);
            dst[dinx++] = (byte)(((pixel >> 11) << 3) & BMask);
            }
         }

      return L;
      }

   //
   // RGB666_18_To_RGB888_24 - Unpack 18 bit/pixel video (4 pixels in 9 bytes).
   //
   public static int RGB666_18_To_RGB888_24(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong[] LP = new ulong[2];

      if (W % 4 != 0)
         {
         return -130;  // Width must be a multiple of 4
         }

      int L = 3 * W;

      dst = new byte[H * L];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            LP[0] = 0;

            for (int i = 0; i < 8; i++)
               {
               // The first 8 bytes of each 9-byte group form a 64-bit little-endian word.
               LP[0] |= (ulong)src[sinx++] << (8 * i);
               }

            LP[1] = src[sinx++];

            for (int i = 0; i < 4; i++)
               {
               dst[dinx++] = (byte)((LP[0] & 0x3f) << 2);
               dst[dinx++] = (byte)(((LP[0] >> 6) & 0x3f) << 2);
               dst[dinx++] = (byte)(((LP[0] >> 12) & 0x3f) << 2);

               // After each pixel the word drops 18 bits, and the ninth byte is merged in above
               // the remaining bits. By the fourth pixel, its bits sit in place as the top of that
               // pixel.
               LP[0] = (LP[0] >> 18) | ((LP[1] & 0x3ffff) << 46);
               }
            }
         }

      return L;
      }

   //
   // RGB101010_30_To_RGB888_24 - Unpack 30 bit/pixel video (4 pixels in 15 bytes).
   //
   public static int RGB101010_30_To_RGB888_24(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong[] LP = new ulong[2];

      if (W % 4 != 0)
         {
         return -130;  // Width must be a multiple of 4
         }

      int L = 3 * W;

      dst = new byte[H * L];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            LP[0] = 0;

            for (int i = 0; i < 8; i++)
               {
               LP[0] |= (ulong)src[sinx++] << (8 * i);
               }

            LP[1] = 0;

            for (int i = 0; i < 7; i++)
               {
               LP[1] |= (ulong)src[sinx++] << (8 * i);
               }

            for (int i = 0; i < 4; i++)
               {
               // Each 10-bit component is reduced to its top 8 bits.
               dst[dinx++] = (byte)((LP[0] & 0x3ff) >> 2);
               dst[dinx++] = (byte)(((LP[0] >> 10) & 0x3ff) >> 2);
               dst[dinx++] = (byte)(((LP[0] >> 20) & 0x3ff) >> 2);

               // 30 bits are consumed per pixel. The second word's bits are moved down to refill
               // the first.
               LP[0] = (LP[0] >> 30) | ((LP[1] & 0x3fffffff) << 34);
               LP[1] = LP[1] >> 30;
               }
            }
         }

      return L;
      }

   //
   // RGB121212_36_To_RGB888_24 - Unpack 36 bit/pixel video (2 pixels in 9 bytes).
   //
   public static int RGB121212_36_To_RGB888_24(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong[] LP = new ulong[2];

      if (W % 2 != 0)
         {
         return -130;  // Width must be even
         }

      int L = 3 * W;

      dst = new byte[H * L];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 2; w++)
            {
            LP[0] = 0;

            for (int i = 0; i < 8; i++)
               {
               LP[0] |= (ulong)src[sinx++] << (8 * i);
               }

            LP[1] = src[sinx++];

            for (int i = 0; i < 2; i++)
               {
               dst[dinx++] = (byte)((LP[0] & 0xfff) >> 4);
               dst[dinx++] = (byte)(((LP[0] >> 12) & 0xfff) >> 4);
               dst[dinx++] = (byte)(((LP[0] >> 24) & 0xfff) >> 4);

               // After the first pixel, 28 bits of the word remain, and the ninth byte is merged
               // above them to complete pixel 1.
               LP[0] = (LP[0] >> 36) | (LP[1] << 28);
               }
            }
         }

      return L;
      }

   //
   // RGB101010_30_To_RGB888_24_AnnexA - Unpack Annex A ordered 30 bit/pixel video.
   //
   public static int RGB101010_30_To_RGB888_24_AnnexA(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong[] LP = new ulong[2];

      if (W % 4 != 0)
         {
         return -130;  // Width must be a multiple of 4
         }

      int L = 3 * W;

      dst = new byte[H * L];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 4; w++)
            {
            LP[0] = 0;

            // Annex A is big-endian, so the first byte becomes bits 56-63.
            for (int i = 7; i >= 0; i--)
               {
               LP[0] |= (ulong)src[sinx++] << (8 * i);
               }

            LP[1] = 0;

            // The next 7 bytes fill bits 8-63 of the second word, so it continues directly below
            // the first: 120 bits in all.
            for (int i = 7; i >= 1; i--)
               {
               LP[1] |= (ulong)src[sinx++] << (8 * i);
               }

            for (int i = 0; i < 4; i++)
               {
               // The first pixel is at the top of the group: red at bits 54-63, green at 44-53,
               // blue at 34-43.
               dst[dinx++] = (byte)(((LP[0] >> 54) & 0x3ff) >> 2);
               dst[dinx++] = (byte)(((LP[0] >> 44) & 0x3ff) >> 2);
               dst[dinx++] = (byte)(((LP[0] >> 34) & 0x3ff) >> 2);

               // The group is shifted up 30 bits so that the next pixel moves to the top.
               LP[0] = (LP[0] << 30) | (LP[1] >> 34);
               LP[1] = LP[1] << 30;
               }
            }
         }

      return L;
      }

   //
   // RGB121212_36_To_RGB888_24_AnnexA - Unpack Annex A ordered 36 bit/pixel video.
   //
   public static int RGB121212_36_To_RGB888_24_AnnexA(byte[] src, int W, int H, ref byte[] dst)
      {
      int sinx = 0;
      int dinx = 0;

      ulong[] LP = new ulong[2];

      if (W % 2 != 0)
         {
         return -130;  // Width must be even
         }

      int L = 3 * W;

      dst = new byte[H * L];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W / 2; w++)
            {
            LP[0] = 0;

            for (int i = 7; i >= 0; i--)
               {
               LP[0] |= (ulong)src[sinx++] << (8 * i);
               }

            // The ninth byte goes to the top of the second word, so that shifting pixel 1 up
            // brings it in below.
            LP[1] = (ulong)src[sinx++] << 56;

            for (int i = 0; i < 2; i++)
               {
               dst[dinx++] = (byte)(((LP[0] >> 52) & 0xfff) >> 4);
               dst[dinx++] = (byte)(((LP[0] >> 40) & 0xfff) >> 4);
               dst[dinx++] = (byte)(((LP[0] >> 28) & 0xfff) >> 4);

               LP[0] = (LP[0] << 36) | (LP[1] >> 28);
               }
            }
         }

      return L;
      }

   //
   // RGB_16_To_RGB888_24_AnnexA - Expand 16 bit pixels (most significant byte first, red in
   // the high bits) to RGB888_24.
   //
   public static int RGB_16_To_RGB888_24_AnnexA(byte[] src, int W, int H, byte RMask, byte GMask, byte BMask, ref byte[] dst)
      {
      int pixel;
      int sinx = 0;
      int dinx = 0;

      int L = W * 3;

      dst = new byte[H * L];

      for (int h = 0; h < H; h++)
         {
         for (int w = 0; w < W; w++)
            {
            pixel = (src[sinx++] << 8) | src[sinx++];

            dst[dinx++] = (byte)(((pixel >> 11) << 3) & RMask);
            dst[dinx++] = (byte)(((pixel >> 5) << 2) & GMask);
            dst[dinx++] = (byte)((pixel << 3) & BMask);
            }
         }

      return L;
      }

   //
   // Reflect indices that fall off the top/left (RFZ), right (RFX) or bottom (RFY) edges
   //
   public static int RFZ(int x)
      {
      // Mirrors a negative index about zero: -1 maps to 1.
      if (x >= 0)
         {
         return x;
         }

      return -x;
      }

   /// <summary>
   /// Mirrors an index past m_maxX back inside: with m_maxX=9, index 10 maps to 8.
   /// </summary>
   public static int RFX(int x)
      {
      if (x <= m_maxX)
         {
         return x;
         }

      return 2 * m_maxX - x;
      }

   public static int RFY(int y)
      {
      if (y <= m_maxY)
         {
         return y;
         }

      return 2 * m_maxY - y;
      }

   //
   // ExtractBayerToRGB888
   //
   // Given GRBG,RGGB, BGGR or GBRG pattern of lines and 
   // a buffer of raw Bayer video, convert the buffer to an RGB frame of the same WxH pix resolution, by interpolating
   // as specified by the Bayer type.
   // 
   // Only the upper 8 bits of each sample are used for 10, 12, 14, 16 and 20 bit raw data.
   //
   public static int ExtractBayerToRGB888(byte[] src, int W, int H, int bayerType, int srcBitsPerPix, ref byte[] dst)
      {
      bool Rline = false;      // Line holds red samples
      bool RonEvenPos = false; // Green samples are on even positions

      // The check is on the nominal bit width per line. For example, W=1922 at 10 bits gives 19220
      // bits, which is a whole number of bytes.
      if ((W * srcBitsPerPix) % 8 != 0)
         {
         return -130;  // Line must be a whole number of bytes
         }

      int[,,] Bayer = new int[H,W,3];

      // Samples are read LSB-first from a 32-bit bit reservoir. It is primed with the first four
      // bytes, so the source must hold at least four bytes.
      uint linebuffer = (uint)(src[0]) | ((uint)(src[1]) << 8) | ((uint)(src[2]) << 16) | ((uint)(src[3]) << 24);
      int src_inx = 4;
      // BCountr counts the valid bits left in linebuffer. The loops below top it up a byte at a
      // time whenever fewer than refillBits (24) remain, so one sample of up to 8 bits can always
      // be taken.
      int BCountr = 32;
      const int refillBits = 24;

      // RFX and RFY reflect against these static limits. They must be set before the interpolation
      // pass and are shared by every caller of the class.
      m_maxX = W - 1;
      m_maxY = H - 1;

      //
      // For raw formats wider than 8 bits, take the upper byte of each sample
      // and skip the bytes holding the low bits.
      //
      int  nbits = srcBitsPerPix;
      // grinc and msolinc describe the packed-low-bits layouts. After every grinc samples, msolinc
      // whole bytes are dropped. For RAW10, 4 upper bytes are kept and 1 is skipped: 5 bytes per 4
      // pixels.
      int  grinc = 0;     // Number of pixels before low bit bytes are skipped
      int  msolinc = 0;   // Number of low bit bytes to skip
      // Set for the 16 and 20 bit layouts, where each kept byte is followed by one more byte that
      // is discarded.
      bool signExtD8 = false; // Each sample is followed by a byte to skip
 
      if (nbits == 10)
         {
         // RAW10: 4 upper bytes, then 1 byte of low bits
         nbits = 8;
         msolinc = 1;
         grinc = 4;
         }
      else if (nbits == 12)
         {
         // RAW12: 2 upper bytes, then 1 byte of low bits
         nbits = 8;
         msolinc = 1;
         grinc = 2;
         }
      else if (nbits == 14)
         {
         // RAW14: 4 upper bytes, then 3 bytes of low bits
         nbits = 8;
         msolinc = 3;
         grinc = 4;
         }
      else if (nbits == 16)
         {
         // RAW16: every sample takes 2 bytes
         nbits = 8;
         // RAW16 has no low-bit group (grinc stays 0, so the skip branch never fires). Each sample
         // is one kept byte and one skipped byte.
         signExtD8 = true;
         }
      else if (nbits == 20)
         {
         // RAW20: 2 samples of 2 bytes, then 1 byte of low bits
         nbits = 8;
         // RAW20 combines both skips: byte, skip, byte, skip, then one more byte after each pair.
         // That is 5 bytes per 2 pixels, matching byte_To_Raw20.
         msolinc = 1;
         grinc = 2;
         signExtD8 = true;
         }

      // Once nbits has been forced to 8, Mask is 0xff. For RAW6 and RAW7 it stays 0x3f or 0x7f.
      int Mask = ((1 << nbits) - 1 );
      // Monochrome copies each sample to all three components and skips interpolation entirely.
      bool Bayer8Native = bayerType == FrameConvert.MONOCHROME;

      for (int j = 0; j < H; j++)
         {
         // Line based Bayer type config
         if (bayerType == FrameConvert.BAYER_GRBG)
            {
            Rline = j % 2 == 0 ? true : false;
            RonEvenPos = Rline;
            }
         else if (bayerType == FrameConvert.BAYER_RGGB)
            {
            Rline = j % 2 == 0 ? true : false;
            RonEvenPos = Rline ? false : true;
            }
         else if (bayerType == FrameConvert.BAYER_BGGR)
            {
            Rline = j % 2 != 0 ? true : false;
            RonEvenPos = Rline;
            }
         else if (bayerType == FrameConvert.BAYER_GBRG)
            {
            Rline = j % 2 != 0 ? true : false;
            RonEvenPos = Rline ? false : true;
            }

         int grline = 0;

         for (int i = 0; i < W; i++)
            {
            bool Gr_b = ((i % 2 == 0) && (RonEvenPos)) || ((i % 2 != 0) && (RonEvenPos == false))
                            ? true : false;
            bool b_r = ((Gr_b == false) && (Rline)) ? true : false;
            // The sample is taken before the shift. The shift and refill below then prepare the
            // next pixel.
            int bayer_data = (int)(linebuffer & Mask);

            linebuffer >>= nbits;
            BCountr -= nbits;

            // Skip the second byte of a two byte sample
            if (signExtD8)
               linebuffer >>= 8;

            BCountr -= (signExtD8 ? 8 : 0);

            // Shift in next bits
            while (src_inx < src.Length && BCountr < refillBits)
               {
               linebuffer |= (uint)(src[src_inx++]) << BCountr;
               BCountr += 8;
               }


            if (Bayer8Native)
               {
               Bayer[j, i, 0] = bayer_data;
               Bayer[j, i, 1] = bayer_data;
               Bayer[j, i, 2] = bayer_data;
               }
            else if (b_r)
               {
               Bayer[j, i, 0] = bayer_data;
               }
            else if (Gr_b)
               {
               Bayer[j, i, 1] = bayer_data;
               }
            else
               {
               Bayer[j, i, 2] = bayer_data;
               }

            // grline counts pixels since the last low-bit group. With grinc 0 it never equals
            // grinc after the increment, so no bytes are skipped.
            if (++grline == grinc)
               {
               // Skip the bytes holding the low bits
               linebuffer >>= msolinc * 8;
               BCountr -= msolinc * 8;

               while (src_inx < src.Length && BCountr < refillBits)
                  {
                  linebuffer |= (uint)(src[src_inx++]) << BCountr;
                  BCountr += 8;
                  }

               grline = 0;
               }
            }
         }

      // If not using Monochrome, then missing components are interpolated.
      if (Bayer8Native == false)
         {

         // The site type per line must be recomputed here with the same rules as the extraction
         // pass. Otherwise interpolation would read the wrong planes.
         for (int j = 0; j < H; j++)
            {  // Line based Bayer order
            if (bayerType == FrameConvert.BAYER_GRBG)
               {
               Rline = j % 2 == 0 ? true : false;
               RonEvenPos = Rline;
               }
            else if (bayerType == FrameConvert.BAYER_RGGB)
               {
               Rline = j % 2 == 0 ? true : false;
               RonEvenPos = Rline ? false : true;
               }
            else if (bayerType == FrameConvert.BAYER_BGGR)
               {
               Rline = j % 2 != 0 ? true : false;
               RonEvenPos = Rline;
               }
            else if (bayerType == FrameConvert.BAYER_GBRG)
               {
               Rline = j % 2 != 0 ? true : false;
               RonEvenPos = Rline ? false : true;
               }

            for (int i = 0; i < W; i++)
               {
               // Determine Bayer Position
               bool Gr_b = ((i % 2 == 0) && (RonEvenPos)) || ((i % 2 != 0) && (RonEvenPos == false))
                               ? true : false;
               bool b_r = ((Gr_b == false) && (Rline)) ? true : false;


               // Border pixels go through RFZ, RFX and RFY so that neighbours off the frame are
               // mirrored back inside. For example, column -1 reads column 1, and column W reads
               // column W-2. Interior pixels index neighbours directly.
               if (j == 0 || j == H - 1 || i == 0 || i == W - 1)
                  {
                  if (b_r)
                     {
                     // At a red or blue site, green is the mean of the four orthogonal neighbours,
                     // and the opposite colour is the mean of the four diagonals.
                     Bayer[j, i, 1] = (Bayer[RFZ(j - 1), i, 1] + Bayer[RFY(j + 1), i, 1] + Bayer[j, RFZ(i - 1), 1] + Bayer[j, RFX(i + 1), 1]) / 4;
                     Bayer[j, i, 2] = (Bayer[RFZ(j - 1), RFZ(i - 1), 2] + Bayer[RFZ(j - 1), RFX(i + 1), 2] + Bayer[RFY(j + 1), RFZ(i - 1), 2] + Bayer[RFY(j + 1), RFX(i + 1), 2]) / 4;
                     }
                  else if (Gr_b)
                     {
                     // At a green site on a red line, red lies left and right and blue lies above
                     // and below. On a blue line the directions swap.
                     if (Rline)
                        {
                        Bayer[j, i, 0] = (Bayer[j, RFZ(i - 1), 0] + Bayer[j, RFX(i + 1), 0]) / 2;
                        Bayer[j, i, 2] = (Bayer[RFZ(j - 1), i, 2] + Bayer[RFY(j + 1), i, 2]) / 2;
                        }
                     else
                        {
                        Bayer[j, i, 0] = (Bayer[RFZ(j - 1), i, 0] + Bayer[RFY(j + 1), i, 0]) / 2;
                        Bayer[j, i, 2] = (Bayer[j, RFZ(i - 1), 2] + Bayer[j, RFX(i + 1), 2]) / 2;
                        }
                     }
                  else
                     {
                     Bayer[j, i, 0] = (Bayer[RFZ(j - 1), RFZ(i - 1), 0] + Bayer[RFZ(j - 1), RFX(i + 1), 0] + Bayer[RFY(j + 1), RFZ(i - 1), 0] + Bayer[RFY(j + 1), RFX(i + 1), 0]) / 4;
                     Bayer[j, i, 1] = (Bayer[RFZ(j - 1), i, 1] + Bayer[RFY(j + 1), i, 1] + Bayer[j, RFZ(i - 1), 1] + Bayer[j, RFX(i + 1), 1]) / 4;
                     }
                  }
               else
                  {
                  if (b_r)
                     {
                     Bayer[j, i, 1] = (Bayer[j - 1, i, 1] + Bayer[j + 1, i, 1] + Bayer[j, i - 1, 1] + Bayer[j, i + 1, 1]) / 4;
                     Bayer[j, i, 2] = (Bayer[j - 1, i - 1, 2] + Bayer[j - 1, i + 1, 2] + Bayer[j + 1, i - 1, 2] + Bayer[j + 1, i + 1, 2]) / 4;
                     }
                  else if (Gr_b)
                     {
                     if (Rline)
                        {
                        Bayer[j, i, 0] = (Bayer[j, i - 1, 0] + Bayer[j, i + 1, 0]) / 2;
                        Bayer[j, i, 2] = (Bayer[j - 1, i, 2] + Bayer[j + 1, i, 2]) / 2;
                        }
                     else
                        {
                        Bayer[j, i, 0] = (Bayer[j - 1, i, 0] + Bayer[j + 1, i, 0]) / 2;
                        Bayer[j, i, 2] = (Bayer[j, i - 1, 2] + Bayer[j, i + 1, 2]) / 2;
                        }
                     }
                  else
                     {
                     Bayer[j, i, 0] = (Bayer[j - 1, i - 1, 0] + Bayer[j - 1, i + 1, 0] + Bayer[j + 1, i - 1, 0] + Bayer[j + 1, i + 1, 0]) / 4;
                     Bayer[j, i, 1] = (Bayer[j - 1, i, 1] + Bayer[j + 1, i, 1] + Bayer[j, i - 1, 1] + Bayer[j, i + 1, 1]) / 4;
                     }
                  }
               }
            }
         }
      //
      // Output the pixels to the destination, scaled to 8 bits per component.
      // 
      int gs = 0;  // Shift amount
      int k = 0;

      dst = new byte[3 * W * H];

      // Wide formats were cut to their upper byte above, so nbits is 8 and gs is 0. RAW6 and RAW7
      // are shifted left to fill 8 bits, e.g. 6-bit 0x3f becomes 0xfc.
      if (nbits >= 8)
         {
         gs = nbits - 8;
         for (int j = 0; j < H; j++)
            for (int i = 0; i < W; i++)
               for (int n = 0; n < 3; n++)
                  {
                  dst[k++] = (byte)(Bayer[j, i, n] >> gs);
                  }
         }
      else
         {
         gs = 8 - nbits;
         for (int j = 0; j < H; j++)
            for (int i = 0; i < W; i++)
               for (int n = 0; n < 3; n++)
                  {
                  dst[k++] = (byte)(Bayer[j, i, n] << gs);
                  }
         }

      return 0;
      }

   static public bool IsBMPOrJPG(string fileName)
      {
      string ext = System.IO.Path.GetExtension(fileName);

      // The extension test is case-insensitive. ".jpeg" does not match.
      return ext.ToUpper() == ".BMP" || ext.ToUpper() == ".JPG";
      }

   static public bool IsBGROrder(int format)
      {
      return format == FrameConvert.BGR444_16 || format == FrameConvert.BGR555_16 || format == FrameConvert.BGR565_16 || format == FrameConvert.BGR666_18 || format == FrameConvert.BGR888_24;
      }

   static public int ReadBMPOrJPG(FrameData frameData, string fileName)
      {
      return ReadBMPOrJPGIntoBuffer(frameData, fileName, FrameConvert.IsBGROrder(frameData.videoFormat));
      }

   static public int ReadBMPOrJPG(FrameData frameData, string fileName, bool convert)
      {
      return ReadBMPOrJPG(frameData, fileName, 0, 0, 0, convert);
      }

   static public int ReadBMPOrJPG(FrameData frameData, string fileName, int resizeX, int resizeY, double degRotate, bool convert)
      {
      return ReadBMPOrJPG(frameData, fileName, resizeX, resizeY, degRotate, false, 0, convert);
      }

   static public int ReadBMPOrJPG(FrameData frameData, string fileName, int resizeX, 
      int resizeY, double degRotate, bool overlapEnable, int overlap, bool convert)
      {
      int ret = ReadBMPOrJPG(frameData, fileName);

      if (ret < 0)
         {
         return ret;
         }

      //
      // If resize has been requested
      //
      if (degRotate > 0 || (resizeX > 0 && resizeY > 0 && (resizeX != frameData.X || resizeY != frameData.Y)) )
         {
         FrameConvert.ResizeFrame(frameData, resizeX, resizeY, degRotate);
         }

      //
      // Crib together overlapping multiple LR images into one image
      //
      if (overlapEnable == true)
         {
         ret = FrameConvert.BuildOverlapFrame(frameData, overlap);

         if (ret < 0)
            {
            return ret;
            }
         }

      //
      // Convert the image to the frame's native format
      // 
      if (convert)
         {
         ret = FrameConvert.RGB888_To_FrameFormat(frameData);
         }

      return ret;
      }

   // 
   // Split up a side by side 3D image
   //
   public static int SplitImageBufferLR(FrameData frameData, bool rightImage)
      {
      int srcInx = 0;
      int dstInx = 0;

      int X = frameData.X;
      int Y = frameData.Y;
      // This function and SplitImageBufferEO work only on 24-bit frames, 3 bytes per pixel.
      int L = 3 * X;

      if (frameData.pixels.Length < Y * L)
         {
         return ERR.RErr(-1, "SplitImageBufferLR: frame too small");
         }

      if (0x1 == (X & 0x1))
         {
         return ERR.RErr(-1, "SplitImageBufferLR: line length in pixels must be even");
         }

      byte[] oldBuf = frameData.pixels;
      byte[] newBuf = new byte[Y * L / 2];

      if (rightImage)
         {
         // The right half starts half a line in. After each half-line copy, the other half is
         // skipped.
         srcInx += (L / 2);
         }

      for (int j = 0; j < Y; j++)
         {
         for (int i = 0; i < X / 2; i++)
            {
            newBuf[dstInx++] = oldBuf[srcInx++];
            newBuf[dstInx++] = oldBuf[srcInx++];
            newBuf[dstInx++] = oldBuf[srcInx++];
            }

         srcInx += L / 2;
         }

      frameData.X = X / 2;
      frameData.pixels = newBuf;
      // bytesPerLine is set to L / 2, the byte count of the new half-width line.
      frameData.bytesPerLine = L / 2;

      return 0;
      }

   // 
   // Split up a pixel interleaved 3D image
   //
   public static int SplitImageBufferEO(FrameData frameData, bool oddPixels)
      {
      int srcInx = 0;
      int dstInx = 0;

      int X = frameData.X;
      int Y = frameData.Y;
      int L = 3 * X;

      if (frameData.pixels.Length < Y * L)
         {
         return ERR.RErr(-1, "SplitImageBufferEO: frame too small");
         }

      if (0x1 == (X & 0x1))
         {
         return ERR.RErr(-1, "SplitImageBufferEO: line length in pixels must be even");
         }

      byte[] oldBuf = frameData.pixels;
      byte[] newBuf = new byte[Y * L / 2];

      if (oddPixels)
         {
         // Odd pixels start one pixel in. Each step copies one pixel and skips the next.
         srcInx += 3;
         }

      for (int j = 0; j < Y; j++)
         {
         for (int i = 0; i < X / 2; i++)
            {
            newBuf[dstInx++] = oldBuf[srcInx++];
            newBuf[dstInx++] = oldBuf[srcInx++];
            newBuf[dstInx++] = oldBuf[srcInx++];
            srcInx += 3;
            }
         }

      frameData.X = X / 2;
      frameData.pixels = newBuf;
      frameData.bytesPerLine = L / 2;

      return 0;
      }
   //
   // Write R,G,B buffer to a Windows BMP file.
   // 
   public static int WriteBMPFromBuffer(FrameData frameData, string fileName)
      {
      byte[] BGRbuf;
      System.Drawing.Bitmap BmpImg;

      System.Drawing.Imaging.BitmapData BmpData;

      try
         {
         //
         // Convert the buffer from R,G,B to B,G,R order for the bitmap
         //
         BGRbuf = new byte[frameData.pixels.Length];

         FrameConvert.SwapRGB(frameData.pixels, frameData.X, frameData.Y, ref BGRbuf);

         // Make a new bitmap
         BmpImg = new System.Drawing.Bitmap(frameData.X, frameData.Y, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

         // Lock the bitmap
         BmpData = BmpImg.LockBits(new System.Drawing.Rectangle(0, 0, BmpImg.Width, BmpImg.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, BmpImg.PixelFormat);

         // Get the address of the bitmap
         IntPtr ptr = BmpData.Scan0;

         // Copy the RGB pixel data into the bitmap
         for (int i = 0; i < frameData.Y; i++)
            {
            IntPtr rowPtr = new IntPtr(ptr.ToInt64() + (i * BmpData.Stride));
            System.Runtime.InteropServices.Marshal.Copy(BGRbuf, i * 3 * frameData.X, rowPtr, 3 * frameData.X);
            }

      
         // Unlock the bits
         BmpImg.UnlockBits(BmpData);

          // Write the file
          using (System.Drawing.Bitmap tempBmp = BmpImg.Clone(new System.Drawing.Rectangle(0, 0, BmpImg.Width, BmpImg.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb))
         {
         tempBmp.Save(fileName, System.Drawing.Imaging.ImageFormat.Bmp);
         }
         }
      catch
         {
         return ERR.RErr(-1, "WriteBMPFromBuffer: can't write BMP file"); // File error.
         }

      return 0;  // No error
      }

   //
   // Read a BMP or JPG into a pixel buffer to build a frame.
   // BGROrder selects B,G,R or R,G,B component order in the buffer.
   // 
   public static int ReadBMPOrJPGIntoBuffer(FrameData frameData, string fileName, bool BGROrder)
      {
      System.Windows.Media.Imaging.BitmapSource readBS;

      if (System.IO.File.Exists(fileName) == false)
         {
         return ERR.RErr(-105, "Can't open image file: " + fileName);
         }
      try
         {
         //
         // Decode with PreservePixelFormat/OnLoad, then convert to 24 bit pixels.
         //
         Uri uri = new Uri(fileName, UriKind.RelativeOrAbsolute);

         string ext = System.IO.Path.GetExtension(fileName);

         if (ext.ToUpper() == ".BMP")
            {
            readBS = new System.Windows.Media.Imaging.BmpBitmapDecoder(uri,
               System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
               System.Windows.Media.Imaging.BitmapCacheOption.OnLoad).Frames[0];
            }
         else if (ext.ToUpper() == ".JPG")
            {
            readBS = new System.Windows.Media.Imaging.JpegBitmapDecoder(uri,
               System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
               System.Windows.Media.Imaging.BitmapCacheOption.OnLoad).Frames[0];
            }
         else
            {
            return ERR.RErr(-1, "Image file must have .bmp or .jpg extension");
            }

         System.Windows.Media.Imaging.FormatConvertedBitmap converter = 
            new System.Windows.Media.Imaging.FormatConvertedBitmap();

         // BeginInit
         converter.BeginInit();

         // Set the source
         converter.Source = readBS;

         // Set the new format
         if (BGROrder)
            {
            converter.DestinationFormat = System.Windows.Media.PixelFormats.Bgr24;
            }
         else
            {
            converter.DestinationFormat = System.Windows.Media.PixelFormats.Rgb24;
            }

         // End initialization
         converter.EndInit();

         int W = converter.PixelWidth;
         int H = converter.PixelHeight;

         frameData.X = W;
         frameData.Y = H;

         // The converter output is always Bgr24 or Rgb24, so this is 24 bits and bytesPerLine is
         // 3*W.
         frameData.bitsPerPixel = converter.Format.BitsPerPixel;
         frameData.bytesPerLine = (frameData.X * frameData.bitsPerPixel) / 8;

         int bytesPerPix = (frameData.bitsPerPixel + 7) / 8;

         //
         // Extract pixel buffer
         // 
         byte[] cBuffer = new byte[W * H * bytesPerPix];
                 
         // The stride is W*3 with no padding, so the buffer matches the tight layout the
         // converters expect.
         converter.CopyPixels(cBuffer, W * bytesPerPix, 0);
         
         // The frame's pixels are replaced only after the modified date is read, so a failure
         // leaves the old buffer in place.
         if (FileIO.FileModifiedDate(fileName, out frameData.lastModifiedTime) < 0)
            {
            return ERR.RErr(-105, "Can't read file modified date for: " + fileName);
            }

         frameData.pixels = cBuffer;
         }
      catch
         {
         return ERR.RErr(-1, "Error reading file: " + fileName);
         }

      return 0; // No error
      }

   //
   // Build a Windows BMP image from an image frame
   // 
   public static int BuildBMPFromFrameData(FrameData fd, ref System.Drawing.Bitmap bmp)
      {
      byte[] outBuf;

      try
         {
         outBuf = new byte[fd.pixels.Length];

         // Swap Red and Blue components
         FrameConvert.SwapRGB(fd.pixels, fd.X, fd.Y, ref outBuf);

         // Make a new bitmap
         bmp = new System.Drawing.Bitmap(fd.X, fd.Y, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

         System.Drawing.Imaging.BitmapData BmpData =
            bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height),
            System.Drawing.Imaging.ImageLockMode.WriteOnly, bmp.PixelFormat);

         int LByte = 3 * fd.X;  // Bytes per line

         // GDI+ bitmap rows are padded to a multiple of 4 bytes. When 3*X is already a multiple of
         // 4, the buffer and the bitmap share a layout and one block copy works.
         if ((LByte & 0x3) != 0)
            {
            // Need to copy one line at a time as stride may be wider
            for (int i = 0; i < fd.Y; i++)
               {
               // Otherwise each line is copied to its own Stride-spaced row.
               IntPtr ptr = new IntPtr(BmpData.Scan0.ToInt64() + (i * BmpData.Stride));
               System.Runtime.InteropServices.Marshal.Copy(outBuf, i * LByte, ptr, LByte);
               }
            }
         else
            {
            System.Runtime.InteropServices.Marshal.Copy(outBuf, 0, BmpData.Scan0, fd.pixels.Length);
            }

         bmp.UnlockBits(BmpData);


         return 0; //no error
         }
      catch
         {
         return ERR.RErr(-1, "BuildBMPFromFrameData: error building BMP from frame data.");
         }
      }

   //
   // Load a Windows Bitmap into a set of framedata. Loads in R,G,B ordering.
   //
   public static int LoadBMPIntoFrameData(System.Drawing.Bitmap bmp, FrameData fd)
      {
      System.Drawing.Imaging.BitmapData BmpData;

      try
         {
         // Rows are copied out the same way. Line padding from the bitmap is dropped, so fd.pixels
         // is tightly packed.
         BmpData = bmp.LockBits(new System.Drawing.Rectangle(0, 0, bmp.Width, bmp.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);

         int NP = bmp.Width * bmp.Height * 3;

         fd.pixels = new byte[NP];
         fd.bytesPerLine = (3 * bmp.Width);
         fd.X = bmp.Width;
         fd.Y = bmp.Height;

         if ((fd.bytesPerLine & 0x3) != 0)
            {
            // Need to copy one line at a time as stride may be wider
            for (int i = 0; i < fd.Y; i++)
               {
               IntPtr ptr = new IntPtr(BmpData.Scan0.ToInt64() + (i * BmpData.Stride));
               System.Runtime.InteropServices.Marshal.Copy(ptr, fd.pixels, i * fd.bytesPerLine, fd.bytesPerLine);
               }
            }
         else
            {
            System.Runtime.InteropServices.Marshal.Copy(BmpData.Scan0, fd.pixels, 0, (int)(fd.pixels.Length));
            }

         bmp.UnlockBits(BmpData);

         // SwapRGB reads all three bytes of a pixel before writing any, so source and destination
         // can be the same array.
         SwapRGB(fd.pixels, fd.X, fd.Y, ref fd.pixels);

         return 0; // No error
         }
      catch
         {
         return ERR.RErr(-1, "LoadBMPIntoFrameData: error building frame data structure.");
         }
      }

   //
   // Just a debug routine to try to write a BMP, compare color formats between .BMP
   // reading and .BMP writing.
   //
   private void TestSaveBMP()
      {
      int X = 640;
      int Y = 480;
      int L = 2 * X;

      byte[] testBufa = new byte[L * Y];

      // Checkerboard of 10x10 pixel squares
      for (int i = 0; i < X; i++)
         {
         for (int j = 0; j < Y; j++)
            {
            if ((i / 10 & 0x1) == 0)
               {
               if ((j / 10 & 0x1) == 0)
                  {
                  testBufa[2 * X * j + 2 * i] = 0xff;
                  testBufa[2 * X * j + 2 * i + 1] = 0xff;
                  }
               else
                  {
                  testBufa[2 * X * j + 2 * i] = 0xf8;
                  testBufa[2 * X * j + 2 * i + 1] = 0x00;
                  }
               }
            else
               {
               if ((j / 10 & 0x1) == 0)
                  {
                  testBufa[2 * X * j + 2 * i] = 0x07;
                  testBufa[2 * X * j + 2 * i + 1] = 0xe0;
                  }
               else
                  {
                  testBufa[2 * X * j + 2 * i] = 0x00;
                  testBufa[2 * X * j + 2 * i + 1] = 0x1f;
                  }
               }

            }

         }
      System.Windows.Media.Imaging.BitmapPalette btp;

      btp = new System.Windows.Media.Imaging.BitmapPalette(new System.Collections.Generic.List<System.Windows.Media.Color>() {
               System.Windows.Media.Colors.Red,
               System.Windows.Media.Colors.Blue,
               System.Windows.Media.Colors.Green
                });

      System.Windows.Media.Imaging.BitmapSource bms =
         System.Windows.Media.Imaging.BitmapSource.Create(X, Y, 96.0, 96.0,
         System.Windows.Media.PixelFormats.Bgr565, btp, testBufa, L);

      var stream1 = new System.IO.FileStream("pelnofen640x480_565_2.bmp", System.IO.FileMode.Create);

      System.Windows.Media.Imaging.BmpBitmapEncoder encoder1 = new System.Windows.Media.Imaging.BmpBitmapEncoder();

      encoder1.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(bms));

      encoder1.Save(stream1);
      }

   // ResizeFrame - Support for digital zoom.  Resize frame in requested direction(s), 
   // and optionally rotate the image.
   //
   public static int ResizeFrame(FrameData srcFd, int newWidth, int newHeight, double degRotate)
      {
      // With one frame given, the result is written back into the source frame.
      return ResizeFrame(srcFd, newWidth, newHeight, degRotate, srcFd);
      }

   public static int ResizeFrame(FrameData srcFd, int newWidth, int newHeight, double degRotate, FrameData dstFd)
      {
      System.Drawing.Bitmap bmp = null;

      try
         {
         int ret = BuildBMPFromFrameData(srcFd, ref bmp);

         if (ret < 0)
            {
            return ret;
            }

         if (srcFd.X != newWidth || srcFd.Y != newHeight || degRotate != 0)
            {
            // Resize/rotate image
            bmp = (System.Drawing.Bitmap)(ImageHandling.ResizeImage(bmp, newWidth, newHeight, degRotate));
            }

         // Light-up data structures with new image
         return LoadBMPIntoFrameData(bmp, dstFd);
         }
      catch
         {
         return ERR.RErr(-1, "ResizeFrame: error resizing image frame.");
         }
      }

   public static double MaxBytesPerPixel(int format)
      {
      // For 4:2:0, the widest line is the odd chroma line: 2 bytes per pixel, or 2.5 at 10 bits.
      if (format == FrameConvert.YUV420_8 ||
         format == FrameConvert.YUV420S_8)
         {
         return 2.0;
         }
      else if (format == FrameConvert.YUV420_10 ||
         format == FrameConvert.YUV420S_10)
         {
         return 2.5;
         }
      else
         {
         return FrameConvert.AvgBytesPerPixel(format);
         }
      }

   public static double AvgBytesPerPixel(int format)
      {
      if (format == FrameConvert.NONVIDEO)
         {
         return 1;
         }
      else if (format == FrameConvert.BGR444_16 ||
         format == FrameConvert.BGR555_16 ||
         format == FrameConvert.BGR565_16 ||
         format == FrameConvert.RGB565_16)
         {
         return 2;
         }
      else if (format == FrameConvert.RGB666_18 || format == FrameConvert.BGR666_18)
         {
         return 2.25;
         }
      else if (format == FrameConvert.RGB666_24 || format == FrameConvert.BGR888_24 || format == FrameConvert.RGB888_24)
         {
         return 3;
         }
      else if (format == FrameConvert.RGB101010_30)
         {
         return 3.75;
         }
      else if (format == FrameConvert.RGB121212_36)
         {
         return 4.5;
         }
      else if (format == FrameConvert.YUV422_10_12)
         {
         return 3;
         }
      else if (format == FrameConvert.YUV422_12)
         {
         return 3;
         }
      else if (format == FrameConvert.YUV420_8)
         {
         return 1.5;
         }
      else if (format == FrameConvert.YUV420_10)
         {
         return 1.875;
         }
      else if (format == FrameConvert.YUV420S_8)
         {
         return 1.5;
         }
      else if (format == FrameConvert.YUV420S_10)
         {
         return 1.875;
         }
      else if (format == FrameConvert.YUV420L_8)
         {
         return 1.5;
         }
      else if (format == FrameConvert.YUV422_8)
         {
         return 2;
         }
      else if (format == FrameConvert.YUV422_10)
         {
         return 2.5;
         }
      else if (format == FrameConvert.RAW6)
         {
         return 0.75;
         }
      else if (format == FrameConvert.RAW7)
         {
         return 0.875;
         }
      else if (format == FrameConvert.RAW8)
         {
         return 1;
         }
      else if (format == FrameConvert.RAW10)
         {
         return 1.25;
         }
      else if (format == FrameConvert.RAW12)
         {
         return 1.5;
         }
      else if (format == FrameConvert.RAW14)
         {
         return 1.75;
         }
      else if (format == FrameConvert.RAW16)
         {
         return 2;
         }
      else if (format == FrameConvert.RAW20)
         {
         return 2.5;
         }
      else if (format == FrameConvert.RAW6_BAYER)
         {
         return 0.75;
         }
      else if (format == FrameConvert.RAW7_BAYER)
         {
         return 0.875;
         }
      else if (format == FrameConvert.RAW8_BAYER)
         {
         return 1;
         }
      else if (format == FrameConvert.RAW10_BAYER)
         {
         return 1.25;
         }
      else if (format == FrameConvert.RAW12_BAYER)
         {
         return 1.5;
         }
      else if (format == FrameConvert.RAW14_BAYER)
         {
         return 1.75;
         }
      else if (format == FrameConvert.RAW16_BAYER)
         {
         return 2;
         }
      else if (format == FrameConvert.RAW20_BAYER)
         {
         return 2.5;
         }
      else
         {
         // Zero marks an unknown format. Callers dividing by or multiplying with this value get 0.
         return 0; // Unknown format
         }
      }

   // This function returns true if the video format is a bayer format 
   static public bool IsBayer(int format)
      {
      // RAW6_BAYER is not listed, so it is not reported as Bayer or raw by these tests.
      return (new int[] {
            FrameConvert.RAW7_BAYER,
            FrameConvert.RAW8_BAYER,
            FrameConvert.RAW10_BAYER,
            FrameConvert.RAW12_BAYER,
            FrameConvert.RAW14_BAYER,
            FrameConvert.RAW16_BAYER,
            FrameConvert.RAW20_BAYER
         }.Contains(format)
         );
      }

   static public bool IsRaw(int format)
      {
      return (new int[] {
            FrameConvert.RAW7,
            FrameConvert.RAW8,
            FrameConvert.RAW10,
            FrameConvert.RAW12,
            FrameConvert.RAW14,
            FrameConvert.RAW16,
            FrameConvert.RAW20
         }.Contains(format)
         ) | IsBayer(format);
      }

   // This assumes image buffers that cannot support 10 bit pixels
   static public bool IsNonStandardSize(int format, int HActive)
      {
      if (format == FrameConvert.RGB666_18)
         {
         // Bit 2 of the width is tested (values 4, 12, 20, ...).
         return (HActive & 0x4) != 0;
         }
      else if (format == FrameConvert.RGB101010_30)
         {
         return (HActive & 0x4) != 0;
         }
      else if (format == FrameConvert.RGB121212_36)
         {
         // Bit 1 of the width is tested for the 36-bit packing.
         return (HActive & 0x2) != 0;
         }
      else
         {
         return false;
         }
      }

   // This function indicates if the video format is one of the RGB/BGR formats other than RGB565_16
   static public bool IsRGB(int format)
      {
      return (new int[] {
            FrameConvert.RGB666_18,
            FrameConvert.RGB666_24,
            FrameConvert.RGB888_24,
            FrameConvert.BGR444_16,
            FrameConvert.BGR555_16,
            FrameConvert.BGR565_16,
            FrameConvert.BGR666_18,
            FrameConvert.BGR888_24,
            FrameConvert.RGB101010_30,
            FrameConvert.RGB121212_36,
         }.Contains(format)
         );
      }

   //
   // Given a Video Format, returns bits per pixel...
   //
   static public int BitsPerPixel(int format)
      {
      if (format == FrameConvert.BGR444_16 ||
         format == FrameConvert.BGR555_16 ||
         format == FrameConvert.BGR565_16 ||
         format == FrameConvert.RGB565_16)
         {
         return 16;
         }
      else if (format == FrameConvert.BGR666_18 || format == FrameConvert.RGB666_18)
         {
         return 18;
         }
      else if (format == FrameConvert.RGB666_24 || format == FrameConvert.BGR888_24 || format == FrameConvert.RGB888_24)
         {
         return 24;
         }
      else if (format == FrameConvert.RGB101010_30)
         {
         return 30;
         }
      else if (format == FrameConvert.RGB121212_36)
         {
         return 36;
         }
      else if (format == FrameConvert.YUV422_10_12)
         {
         return 20;
         }
      else if (format == FrameConvert.YUV422_12)
         {
         return 24;
         }
      else if (format == FrameConvert.YUV420_8)
         {
         // Even and odd 4:2:0 lines differ in length, so there is no single bit count. Callers
         // store -1 in bitsPerPixel.
         return -1; // Differs between even and odd lines
         }
      else if (format == FrameConvert.YUV420_10)
         {
         return -1;
         }
      else if (format == FrameConvert.YUV420S_8)
         {
         return -1;
         }
      else if (format == FrameConvert.YUV420S_10)
         {
         return -1;
         }
      else if (format == FrameConvert.YUV420L_8)
         {
         return 12;
         }
      else if (format == FrameConvert.YUV422_8)
         {
         return 16;
         }
      else if (format == FrameConvert.YUV422_10)
         {
         return 20;
         }
      else if (format == FrameConvert.RAW6)
         {
         return 6;
         }
      else if (format == FrameConvert.RAW7)
         {
         return 7;
         }
      else if (format == FrameConvert.RAW8)
         {
         return 8;
         }
      else if (format == FrameConvert.RAW10)
         {
         return 10;
         }
      else if (format == FrameConvert.RAW12)
         {
         return 12;
         }
      else if (format == FrameConvert.RAW14)
         {
         return 14;
         }
      else if (format == FrameConvert.RAW16)
         {
         return 16;
         }
      else if (format == FrameConvert.RAW20)
         {
         return 20;
         }
      else if (format == FrameConvert.RAW6_BAYER)
         {
         return 6;
         }
      else if (format == FrameConvert.RAW7_BAYER)
         {
         return 7;
         }
      else if (format == FrameConvert.RAW8_BAYER)
         {
         return 8;
         }
      else if (format == FrameConvert.RAW10_BAYER)
         {
         return 10;
         }
      else if (format == FrameConvert.RAW12_BAYER)
         {
         return 12;
         }
      else if (format == FrameConvert.RAW14_BAYER)
         {
         return 14;
         }
      else if (format == FrameConvert.RAW16_BAYER)
         {
         return 16;
         }
      else if (format == FrameConvert.RAW20_BAYER)
         {
         return 20;
         }
      else 
         {
         return 0;  // invalid format
         }
      }

   //
   // BuildOverlapFrame - Take overlapped camera output stream, and crib out and assemble
   // the overlapped portion resulting in an image that expresses the overlap twice
   //
   public static int BuildOverlapFrame(FrameData frameData, int overlap)
      {
      int X = frameData.X;
      int Y = frameData.Y;
      byte[] src = frameData.pixels;

      if (overlap == 0)
         {
         return 0;  // nothing to do
         }

      if (overlap < 0)
         {
         return ERR.RErr(-108, "Overlap setting cannot be negative");
         }

      if (overlap > X / 2)
         {
         return ERR.RErr(-108, "Overlap setting is too large");
         }

      // Each output line is X + 2*overlap pixels: the centre 2*overlap pixels appear in both
      // halves.
      byte[] dst = new byte[3 * (X + (2 * overlap)) * Y];

      // Example: X=8, overlap=1. The left pass copies pixels 0-4. The pointer then rewinds 2
      // pixels to pixel 3, and the right pass copies pixels 3-7, giving 10 pixels per line.
      int srcinxLdata = (0);
      int srcinxRdata = 3 * ((X / 2) - overlap);

      int dstinx = 0;

      for (int yy = 0; yy < Y; yy++)
         {
         // Copy in left overlapped half-image
         for (int xx = 0; xx < 3 * ((X / 2) + overlap); xx++)
            {
            dst[dstinx++] = src[srcinxLdata++];
            }

         // Reset source pointer for repeat pass thru R data
         srcinxLdata -= 3 * (2 * overlap);

         // Copy in right overlapped half-image
         for (int xx = srcinxRdata; xx < 3 * X; xx++)
            {
            dst[dstinx++] = src[srcinxLdata++];
            }
         }

      frameData.pixels = dst;
      frameData.X += (2 * overlap);
      return 0;
      }

   public static int RGB888_To_FrameFormat(FrameData fd, int videoFormat)
      {
      fd.videoFormat = videoFormat;

      return RGB888_To_FrameFormat(fd);
      }
   
   //
   // RGB888_To_FrameFormat - Convert a RGB888_24 frame to a different native format.
   //
   public static int RGB888_To_FrameFormat(FrameData fd)
      {
      int ret;

      int videoFormat = fd.videoFormat;
      byte[] buf = fd.pixels;
      int X = fd.X;
      int Y = fd.Y;

      //
      // If picture is already in native form, only check the buffer size
      // 
      if (fd.noConvert)
         {
         // check if buffer is big enough for what we expect
         int exp_size = (Y * (((X * fd.bitsPerPixel) + 7) / 8));

         if (buf.Length < exp_size)
            {
            return ERR.RErr(-1, "RGB888_To_FrameFormat: noConvert frame is too short ");
            }

         return 0;
         }

      try
         {
         // All four 16-bit formats are packed the same way here. RGBBitOrder selects the byte and
         // field order, not the format code.
         if (videoFormat == FrameConvert.BGR444_16 ||
            videoFormat == FrameConvert.BGR555_16 ||
            videoFormat == FrameConvert.BGR565_16 ||
            videoFormat == FrameConvert.RGB565_16)
            {
            if (fd.RGBBitOrder == RGB_BIT_ORDER_ANNEXA)
               {
               ret = FrameConvert.RGB888_24_To_RGB565_16_AnnexA(buf, X, Y, ref fd.pixels);
               }
            else
               {
               ret = FrameConvert.RGB888_24_To_RGB565_16(buf, X, Y, ref fd.pixels);
               }

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 16;

            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.BGR666_18 || videoFormat == FrameConvert.RGB666_18)
            {
            // Padding an odd width up to a 4-pixel group is allowed only for RGB666_18. BGR666_18
            // needs a width that is a multiple of 4.
            ret = FrameConvert.RGB888_24_To_RGB666_18(buf, X, Y, (videoFormat == FrameConvert.RGB666_18), ref fd.pixels);

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 18;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.RGB666_24 ||
            videoFormat == FrameConvert.BGR888_24 ||
            videoFormat == FrameConvert.RGB888_24)
            {
            // These 24-bit formats share the RGB888 buffer. Any BGR order came from loading or
            // building with components reversed.
            fd.bitsPerPixel = 24;
            fd.bytesPerLine = 3 * X;

            fd.pixels = buf;
            }
         else if (videoFormat == FrameConvert.RGB101010_30)
            {
            if (fd.RGBBitOrder == RGB_BIT_ORDER_ANNEXA)
               {
               ret = FrameConvert.RGB888_24_To_RGB101010_30_AnnexA(buf, X, Y, ref fd.pixels);
               }
            else
               {
               ret = FrameConvert.RGB888_24_To_RGB101010_30(buf, X, Y, ref fd.pixels);
               }

            if (ret < 0)
               {
               return ret;
               }
 
            fd.bitsPerPixel = 30;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.RGB121212_36)
           {
            if (fd.RGBBitOrder == RGB_BIT_ORDER_ANNEXA)
               {
               ret = FrameConvert.RGB888_24_To_RGB121212_36_AnnexA(buf, X, Y, ref fd.pixels);
               }
            else
               {
               ret = FrameConvert.RGB888_24_To_RGB121212_36(buf, X, Y, ref fd.pixels);
               }

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 36;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV422_10_12)
            {
            // YUV422_10_12 and YUV422_12 share the 12-bit packing and differ only in the mask.
            ret = FrameConvert.RGB888_24_To_YUV422_12(buf, X, Y, true, ref fd.pixels);

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 24;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV422_12)
            {
            ret = FrameConvert.RGB888_24_To_YUV422_12(buf, X, Y, false, ref fd.pixels);

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 24;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV420_8)
            {
            ret = FrameConvert.RGB888_24_To_YUV420_8(buf, X, Y, false, ref fd.pixels); // Scale 255.

            if (ret < 0)
               {
               return ret;
               }

            // -1 marks a layout whose lines differ in length, matching BitsPerPixel.
            fd.bitsPerPixel = -1;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV420_10)
            {
            ret = FrameConvert.RGB888_24_To_YUV420_10(buf, X, Y, false, ref fd.pixels); // Scale 1023.

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = -1;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV420S_8)
            {
            ret = FrameConvert.RGB888_24_To_YUV420_8(buf, X, Y, true, ref fd.pixels); // Scale 255.

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = -1;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV420S_10)
            {
            ret = FrameConvert.RGB888_24_To_YUV420_10(buf, X, Y, true, ref fd.pixels); // Scale 1023.

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = -1;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV420L_8)
            {
            ret = FrameConvert.RGB888_24_To_YUV420L_8(buf, X, Y, ref fd.pixels); //Scale 255.

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 12;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV422_8)
            {
            ret = FrameConvert.RGB888_24_To_YUV422_8(buf, X, Y, ref fd.pixels); // scale 255

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 16;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == FrameConvert.YUV422_10)
            {
            ret = FrameConvert.RGB888_24_To_YUV422_10(buf, X, Y, ref fd.pixels); // scale 1023.

            if (ret < 0)
               {
               return ret;
               }

            fd.bitsPerPixel = 20;
            fd.bytesPerLine = ret;
            }
         else if (videoFormat == RAW6)
            {
            // RGB888_To_Raw sets bitsPerPixel and bytesPerLine itself, so this branch and the
            // others below do not.
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 6);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW7)
            {
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 7);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW8)
            {
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 8);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW10)
            {
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 10);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW12)
            {
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 12);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW14)
            {
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 14);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW16)
            {
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 16);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW20)
            {
            ret = FrameConvert.RGB888_To_Raw(fd, buf, X, Y, 20);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW6_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 6);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW7_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 7);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW8_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 8);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW10_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 10);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW12_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 12);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW14_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 14);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW16_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 16);

            if (ret < 0)
               {
               return ret;
               }
            }
         else if (videoFormat == RAW20_BAYER)
            {
            ret = FrameConvert.RGB888_to_RawBayer(fd, buf, X, Y, 20);

            if (ret < 0)
               {
               return ret;
               }
            }
         else
            {
            return -1;
            }

         return 0;
         }
      catch
         {
         return -1;
         }
      }

   //
   // VideoFormatDecodeSupported - returns true for the RGB/BGR formats that can be
   // converted to screen form
   //
   public static bool VideoFormatDecodeSupported(int format)
      {
      // Only the RGB and BGR formats are listed. YUV and raw formats are absent, although
      // FrameFormat_To_RGB888 can convert them.
      if (format == FrameConvert.BGR444_16 ||
         format == FrameConvert.BGR555_16 ||
         format == FrameConvert.BGR565_16 ||
         format == FrameConvert.RGB565_16 ||
         format == FrameConvert.BGR888_24 ||
         format == FrameConvert.RGB888_24 ||
         format == FrameConvert.RGB666_24 ||
         format == FrameConvert.RGB666_18 ||
         format == FrameConvert.BGR666_18 ||
         format == FrameConvert.RGB101010_30 ||
         format == FrameConvert.RGB121212_36
         )
         {
         return true;
         }

      return false;
      }

   //
   // DeinterleaveRGB888Frame - Separate the even and odd pixels (or lines) of a frame
   // into its left and right halves (or upper and lower halves).  leftFirst selects
   // whether the even pixels/lines go first.
   // 
   public static int DeinterleaveRGB888Frame(FrameData fd, bool leftFirst, 
      bool pixDeinterleave, bool lineDeinterleave)
      {
      int X = fd.X;
      int Y = fd.Y;
      byte[] SrcBuf = fd.pixels;

      // Only tightly packed 24-bit frames are accepted. The buffer length must equal 3*X*Y
      // exactly.
      if ((3 * X * Y) != SrcBuf.Length)
         {
         return ERR.RErr(-1, "DeinterleaveRGB888Frame: error inconsistent FrameData settings");
         }

      if(pixDeinterleave == lineDeinterleave)
         {
         return ERR.RErr(-1, "DeinterleaveRGB888Frame: error inconsistent deinterleave arguments");
         }

      byte[] DstBuf = new byte[SrcBuf.Length];

      if (pixDeinterleave)
         {
         // Even/Odd Pixel Deinterleave

         if ((X & 0x1) != 0)
            {
            return ERR.RErr(-1, "DeinterleaveRGB888Frame: frame width must be an even number of pixels");
            }

         for (int yy = 0; yy < Y; yy++)
            {
            // Even pixels start at byte 0 of the line, odd pixels at byte 3. Each step moves both
            // indexes over two pixels.
            int Spnx0 = (3 * X * yy); // Index thru original image
            int Spnx1 = Spnx0 + 3;

            int Dpnx0 = 3 * X * yy;
            // The two halves of the line hold X/2 pixels each, so the second half starts 3*X/2
            // bytes in.
            int Dpnx1 = Dpnx0 + ((3 * X) / 2);

            // Swap even and odd destinations if odd pixels go first
            Util.Swap<int>(ref Dpnx0, ref Dpnx1, !leftFirst);

            for (int xx = 0; xx < (X / 2); xx++)
               {
               //
               // copy one pixel (3 bytes) into deinterleaved frame,
               // scooting the even pixels to one half of their line,
               // and the odd pixels to the other half of their line.
               //
               for (int cplt = 0; cplt < 3; cplt++)
                  {
                  DstBuf[Dpnx0++] = SrcBuf[Spnx0++];
                  DstBuf[Dpnx1++] = SrcBuf[Spnx1++];
                  }

               Spnx0 += 3;  // point to next even pixel
               Spnx1 += 3;  // point to next odd pixel
               }
            }
         }
      else if (lineDeinterleave)
         {
         // Even/Odd Line Deinterleave
         if ((Y & 0x1) != 0)
            {
            return ERR.RErr(-1, "DeinterleaveRGB888Frame: frame height must be an even number of pixels");
            }

         for(int yy=0; yy < Y/2; yy++)
            {
            // Source of even, odd lines
            int src0 = 3 * X * (2 * yy);
            int src1 = src0 + (3 * X);
            
            // Dest of even, odd lines
            int dst0 = 3 * X * yy;
            // Even lines fill the upper half of the frame and odd lines the lower half, unless
            // leftFirst swaps them.
            int dst1 = dst0 + ((3 * X * Y) / 2);

            Util.Swap<int>(ref dst0, ref dst1, !leftFirst);

            Array.Copy(SrcBuf, src0, DstBuf, dst0, 3 * X);
            Array.Copy(SrcBuf, src1, DstBuf, dst1, 3 * X);
            }
         }

      fd.pixels = DstBuf;

      return 0;
      }


   //
   // FrameFormat_To_RGB888 - Convert a frame in native format to RGB888_24 format.
   //
   public static int FrameFormat_To_RGB888(FrameData fd, int videoFormat, bool inPlaceOK)
      {
      fd.videoFormat = videoFormat;

      return FrameFormat_To_RGB888(fd, inPlaceOK);
      }

   public static int FrameFormat_To_RGB888(FrameData fd, bool inPlaceOK)
      {
      int ret = 0;

      int videoFormat = fd.videoFormat;
      byte[] buf = fd.pixels;
      int X = fd.X;
      int Y = fd.Y;

      try
         {
         // RGB888_24 needs no conversion. With inPlaceOK false, a copy is made so that the
         // caller's buffer is not shared.
         if (videoFormat == FrameConvert.RGB888_24)
            {
            // nothing to do except copy

            if (!inPlaceOK)
               {
               fd.pixels = new byte[buf.Length];
               Array.Copy(buf, fd.pixels, buf.Length);
               }
            }
         else if (videoFormat == FrameConvert.RGB666_24)
            {
            // RGB666_24 has same packing as RGB888_24
            if (!inPlaceOK)
               {
               fd.pixels = new byte[buf.Length];
               Array.Copy(buf, fd.pixels, buf.Length);
               }
            }
         else if (videoFormat == FrameConvert.RGB666_18)
            {
            ret = RGB666_18_To_RGB888_24(buf, X, Y, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RGB101010_30)
            {
            if (fd.RGBBitOrder == RGB_BIT_ORDER_ANNEXA)
               {
               ret = RGB101010_30_To_RGB888_24_AnnexA(buf, X, Y, ref fd.pixels);
               }
            else
               {
               ret = RGB101010_30_To_RGB888_24(buf, X, Y, ref fd.pixels);
               }
            }
         else if (videoFormat == FrameConvert.RGB121212_36)
            {
            if (fd.RGBBitOrder == RGB_BIT_ORDER_ANNEXA)
               {
               ret = RGB121212_36_To_RGB888_24_AnnexA(buf, X, Y, ref fd.pixels);
               }
            else
               {
               ret = RGB121212_36_To_RGB888_24(buf, X, Y, ref fd.pixels);
               }
            }
         else if (videoFormat == FrameConvert.RGB565_16)
            {
            if (fd.RGBBitOrder == RGB_BIT_ORDER_ANNEXA)
               {
               ret = RGB565_16_To_RGB888_24_AnnexA(buf, X, Y, ref fd.pixels);
               }
            else
               {
               ret = RGB565_16_To_RGB888_24(buf, X, Y, ref fd.pixels);
               }
            }
         else if (videoFormat == FrameConvert.BGR444_16)
            {
            ret = RGB444_16_To_RGB888_24(buf, X, Y, ref fd.pixels);
            // The 16-bit and 18-bit BGR formats are unpacked as RGB, then red and blue are swapped
            // in the new buffer, once the unpacking has succeeded.
            if (ret >= 0) SwapRGB888Components(fd.pixels, X, Y, true, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.BGR555_16)
            {
            ret = RGB555_16_To_RGB888_24(buf, X, Y, ref fd.pixels);
            if (ret >= 0) SwapRGB888Components(fd.pixels, X, Y, true, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.BGR565_16)
            {
            ret = RGB565_16_To_RGB888_24(buf, X, Y, ref fd.pixels);
            if (ret >= 0) SwapRGB888Components(fd.pixels, X, Y, true, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.BGR666_18)
            {
            ret = RGB666_18_To_RGB888_24(buf, X, Y, ref fd.pixels);
            if (ret >= 0) SwapRGB888Components(fd.pixels, X, Y, true, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.BGR888_24)
            {
            if (!inPlaceOK)
               {
               fd.pixels = new byte[buf.Length];
               }

            SwapRGB888Components(buf, X, Y, inPlaceOK, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW6_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 6, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW7_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 7, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW8_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 8, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW10_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 10, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW12_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 12, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW14_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 14, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW16_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 16, ref fd.pixels);
            }
         else if (videoFormat == FrameConvert.RAW20_BAYER)
            {
            ret = ExtractBayerToRGB888(buf, X, Y, fd.bayerType, 20, ref fd.pixels);
            }
        else if (videoFormat == FrameConvert.YUV420_8 ||
            videoFormat == FrameConvert.YUV420_10 ||
            videoFormat == FrameConvert.YUV420S_8 ||
            videoFormat == FrameConvert.YUV420S_10 ||
            videoFormat == FrameConvert.YUV420L_8 ||
            videoFormat == FrameConvert.YUV422_8 ||
            videoFormat == FrameConvert.YUV422_10 ||
            videoFormat == FrameConvert.YUV422_10_12 ||
            videoFormat == FrameConvert.YUV422_12)
            {
            ret = FrameConvert.YUV_To_RGB888_24(buf, videoFormat, X, Y, ref fd.pixels);
            }
         else
            {
            return -196;  // Invalid video format
            }

         // The frame is stamped as RGB888_24 once any known format has been converted without
         // error. An unknown format returns -196 before this point.
         if (ret >= 0)
            {
            fd.videoFormat = FrameConvert.RGB888_24;
            fd.bitsPerPixel = 24;
            fd.bytesPerLine = 3 * X;
            }
         }
      catch
         {
         return -1;
         }

      return ret;
      }

   // Parse a test pattern name into its pattern code and numeric arguments
   static public bool ParseTestPatName(string fullPatName, ref int patCode, ref int[] args)
      {
      if (fullPatName == null)
         {
         ERR.RErr(-1, "Error: null test pattern name.");

         return false;
         }

      // The match is case-insensitive and ignores surrounding spaces.
      string patName = fullPatName.Trim().ToUpper();

      int i = 0;

      //
      // Match test pattern name
      //
      int best = -1;

      for (i = 0; i < m_patNames.Length; i++)
         {
         // This is a prefix match that takes the longest matching name, so a name wins over any
         // shorter name that is its prefix.
         if (patName.StartsWith(m_patNames[i]) && (best < 0 || m_patNames[i].Length > m_patNames[best].Length))
            {
            best = i;
            }
         }

      i = (best < 0) ? m_patNames.Length : best;

      if (i == m_patNames.Length)
         {
         // We ran past the end of the array of valid names.  
         ERR.RErr(-1, "Error: unknown test pattern name: " + fullPatName);

         return false;
         }

      // i now holds the index of the name in the list
      patCode = m_patCodes[i];

      // No arguments to extract ?
      args = new int[0];

      // We DID match the start of the name.  Now
      // extract and verify the suffix.
      string[] AParam = fullPatName.SafeEndString(m_patNames[i].Length).Split('_');

      if (AParam == null || AParam.Length < 1)
         {
         // No args to check
         return true;
         }

      // A non-empty first entry means extra text followed the name without an underscore, e.g.
      // "SOLIDX".
      if (AParam[0] != "")
         {
         // String didn't end properly
         ERR.RErr(-1, "Error: unknown test pattern name: " + fullPatName);

         return false;
         }

      args = new int[AParam.Length - 1];

      for (int j = 1; j < AParam.Length; j++)
         {
         if (!Util.ParseIntRadix(AParam[j], ref args[j - 1]))
            {
            ERR.RErr(-1, "Error: invalid test pattern name argument: " + AParam[j]);

            return false;
            }
         }

      return true;  // No errors
      }

   // Check that a name presented as a test pattern name is a match.
   static public bool IsTestPatName(string patName)
      {
      int patCode = 0;
      int[] args = null;

      bool ret = ParseTestPatName(patName, ref patCode, ref args);

      if(!ret)
         {
         ERR.RErr(0, "");
         }

      return ret;
      }

   // Return true if name is a pattern name.  If so, TestPatDesc is filled in.
   static public bool IsTestPatName(string patName, int videoFormat, out TestPatDesc desc)
      {
      desc = new TestPatDesc();

      if (!ParseTestPatName(patName, ref desc.testPat, ref desc.iarg))
         {
         return false;
         }

      desc.name = patName;   // take time to put original name in test pattern descriptor

      switch (desc.testPat)
         {
         case m_name_zeros:
            {
            // ZEROS is turned into SOLID with three zero components.
            desc.testPat = m_name_solid;
            desc.iarg = new int[3];  // zero fill

            return true;
            }
         case m_name_solid:
            {
            if (desc.iarg.Length == 0)
               {
               desc.iarg = new int[3];  // zero fill
               }
            else if (desc.iarg.Length == 1)
               {
               // A single argument is used for all three components (grey), and two arguments
               // leave blue at 0.
               desc.iarg = new int[] { desc.iarg[0], desc.iarg[0], desc.iarg[0] };
               }
            else if (desc.iarg.Length == 2)
               {
               desc.iarg = new int[] { desc.iarg[0], desc.iarg[1], 0 };
               }

            return true;
            }
         case m_name_colors:
            {
            if (desc.iarg.Length == 0)
               {
               // The defaults are low 0 and high 255. A single argument sets the high value to -1,
               // which BuildColorPanel replaces by the line number.
               desc.iarg = new int[] { 0, 255 };
               }
            else if (desc.iarg.Length == 1)
               {
               desc.iarg = new int[] { desc.iarg[0], -1 };
               }

            return true;
            }
         case m_name_ramp:
            {
            if (desc.iarg.Length == 0)
               {
               // The default {2, 7} steps one code per pixel from 0 on every line, in white.
               desc.iarg = new int[] { 2, 7 };
               }
            else if (desc.iarg.Length == 1)
               {
               desc.iarg = new int[] { desc.iarg[0], 7 };
               }

            return true;
            }
         case m_name_grid:
            {
            if (desc.iarg.Length == 0)
               {
               // The default is 1-pixel stripes every 10 pixels, with 1 solid line and then 9
               // striped lines.
               desc.iarg = new int[] { 1, 9, 1, 9 };
               }
            else if (desc.iarg.Length == 1)
               {
               desc.iarg = new int[] { desc.iarg[0], desc.iarg[0], desc.iarg[0], desc.iarg[0] };
               }
            else if (desc.iarg.Length == 2)
               {
               desc.iarg = new int[] { desc.iarg[0], desc.iarg[1], desc.iarg[0], desc.iarg[1] };
               }

            return true;
            }
         case m_name_native_ramp:
            {
            // Not supported for YUV formats
            if (FrameConvert.IsRaw(videoFormat))
               {
               if (desc.iarg.Length == 0)
                  {
                  desc.iarg = new int[] { 0, 0, 0, 0 };
                  }
               else if (desc.iarg.Length == 1)
                  {
                  desc.iarg = new int[] { desc.iarg[0], desc.iarg[0], desc.iarg[0], desc.iarg[0] };
                  }
               else if (desc.iarg.Length == 2)
                  {
                  desc.iarg = new int[] { desc.iarg[0], desc.iarg[1], desc.iarg[0], desc.iarg[1] };
                  }
               else if (desc.iarg.Length == 3)
                  {
                  desc.iarg = new int[] { desc.iarg[0], desc.iarg[1], desc.iarg[2], desc.iarg[1] };
                  }

               return true;
               }
            else if (FrameConvert.IsRGB(videoFormat))
               {
               if (desc.iarg.Length == 0)
                  {
                  desc.iarg = new int[] { 0, 0, 0 };
                  }
               else if (desc.iarg.Length == 1)
                  {
                  desc.iarg = new int[] { desc.iarg[0], desc.iarg[0], desc.iarg[0] };
                  }
               else if (desc.iarg.Length == 2)
                  {
                  desc.iarg = new int[] { desc.iarg[0], desc.iarg[1], 0 };
                  }

               return true;
               }
            else
               {
               ERR.RErr(-1, "Error: test pattern (" + patName + ") is not supported for current video format");

               return false;
               }
            }
         case m_name_ccs_bars:
            {
            return true;
            }
         case m_name_ccs_bars_fade:
            {
            if (desc.iarg.Length == 0)
               {
               desc.iarg = new int[] { 1 };
               }
            return true;
            }
         case m_name_ccs_bars_tile:
            {
            return true;
            }
         case m_name_ccs_pn9:
            {
            return true;
            }
         case m_name_ccs_ramp:
            {
            return true;
            }
         default:
            {
            return true;
            }
         }
      }

   // Least common multiple of two positive numbers.
   public static int LCM(int x, int y)
      {
      // Repeated addition of the larger value until it divides by the smaller. Both values must be
      // positive, or the loop does not end. LCM(18, 8) = 72.
      int min = Math.Min(x, y);

      int start1 = (x == min) ? y : x;
      int z = start1;

      while (z % min != 0)
         {
         z = z + start1;
         }

      return z;
      }

   public static void BuildCTSLkupTables(out int[] bytesPerWord, out int[] pixPerWord)
      {
      // 
      // Precalc size of buffer
      //
      bytesPerWord = new int[40];
      pixPerWord = new int[40];

      for (int bpp = 4; bpp < 40; bpp++)
         {
         // Get bytes & pixels per word
         int memCount = LCM(bpp, 8);

         bytesPerWord[bpp] = memCount / 8;
         pixPerWord[bpp] = memCount / bpp;
         }
      }

   public static byte[] BuildCTSTestImageBuffer(int HActive, int VActive, int bitsPerPix)
      {
      int memCount = LCM(bitsPerPix, 8);
      int bytesPerWord = memCount / 8;
      int pixPerWord = memCount / bitsPerPix;

      // Example: 1920 pixels at 24 bits give 1920 one-pixel words and 240 words per segment.
      // Segments 0-6 are 720 bytes each, and the last gets the remainder, also 720.
      int WordsPerLine = HActive / pixPerWord;
      int SegsPerLine = WordsPerLine / 8;
      int bytePerSegA = SegsPerLine * bytesPerWord;
      // The last segment absorbs any words left over from the division by 8, so the line fills
      // exactly WordsPerLine words.
      int bytePerSegB = (WordsPerLine - (7 * SegsPerLine)) * bytesPerWord;

      // Byte value for each of the 8 bar segments
      byte[] testPatByteBits = new byte[]{ 0xaa, 0x33, 0xf0, 0x7f, 0x55, 0xcc, 0x0f, 0x80 };

      byte[] buf = new byte[WordsPerLine * bytesPerWord * VActive];

      int outinx = 0;

      for (int ln = 0; ln < VActive; ln++)
         {
         for (int seg = 0; seg < 8; seg++)
            {
            int outbound = (seg < 7) ? bytePerSegA : bytePerSegB;

            for (int oo = 0; oo < outbound; oo++, outinx++)
               {
               buf[outinx] = testPatByteBits[seg];
               }
            }
         }

      return buf;
      }

   //
   // Driver pattern generation for various patterns.
   //
   public static void AddRGB(byte[] pix, ref int inx, int R, int G, int B, bool reverseRGB)
      {
      // Swap components as necessary for video format.
      Util.Swap<int>(ref R, ref B, reverseRGB);

      // The cast to byte keeps only the low 8 bits, so values above 255 wrap. For example, a ramp
      // reaching 256 restarts at 0.
      pix[inx++] = (byte)R;
      pix[inx++] = (byte)G;
      pix[inx++] = (byte)B;
      }


   //
   // PELNOFEN Test Pattern 0 - SOLID
   //  Solid field of color, default black			
   //
   public static void BuildSolid(byte[] buf, int X, int Y, TestPatDesc desc, bool reverseRGB)
      {
      int inx = 0;

      for (int yy = 0; yy < Y; yy++)
         {
         for (int xx = 0; xx < X; xx++)
            {
            AddRGB(buf, ref inx, desc.iarg[0], desc.iarg[1], desc.iarg[2], reverseRGB);
            }
         }
      }

   //
   // PELNOFEN Test Pattern 2 - RAMP	
   //  Horizontal ramp in the requested color.
   //   First argument: bit 1 steps the ramp by one code per pixel,
   //                   bit 0 starts each line at the line number.
   //   Second argument: color bits 4 = Red, 2 = Green, 1 = Blue (7 = White).
   //
   public static void BuildRamp(byte[] buf, int X, int Y, TestPatDesc desc, bool reverseRGB)
      {
      int outinx = 0;

      int mult = desc.iarg[0];
      int color = desc.iarg[1];

      // Bit 0 of the first argument starts each line at its line number, and bit 1 adds 1 per
      // pixel. With both bits clear, the whole frame is black.
      int oddcol = mult & 0x1;
      int rcomp = (mult >> 1) & 0x1;
      // Each colour bit acts as a 0/1 multiplier on the ramp value for its component.
      int ccomp = (color >> 2) & 0x1;
      int gcomp = (color >> 1) & 0x1;
      int bcomp = color & 0x1;

      for (int yy = 0; yy < Y; yy++)
         {
         int rampvalue = yy * oddcol;  // Start at black or at the line number

         for (int xx = 0; xx < X; xx++)
            {
            AddRGB(buf, ref outinx, ccomp * rampvalue, gcomp * rampvalue, bcomp * rampvalue, reverseRGB);

            rampvalue += rcomp;
            }
         }
      }

   //
   // PELNOFEN Test Pattern 3 - GRID		
   //  Bands of white lines alternating with bands of lines carrying
   //  white/black vertical stripes.
   //   Arguments: stripe width, gap width, white band height, striped band height.
   //
   public static void BuildGrid(byte[] buf, int X, int Y, TestPatDesc desc, bool reverseRGB)
      {
      int inx = 0;

      // Solid lines use a 100-pixel period with no gap, so they are always white.
      int solidWidth = 100;
      int solidGap = 0;
      int stripeWidth = desc.iarg[0];
      int stripeGap = desc.iarg[1];

      int solidStart = 0;
      int stripeStart = 0;

      int solidHeight = desc.iarg[2];
      int stripeHeight = desc.iarg[3];

      int yOffset = 0;

      int solidPeriod = solidWidth + solidGap;
      int stripePeriod = stripeWidth + stripeGap;
      int vPeriod = solidHeight + stripeHeight;

      int[,] colors = new int[,] { { 255, 255, 255 }, { 0, 0, 0 } };

      for (int yy = 0; yy < Y; yy++)
         {
         // yOffset is 0, so a line is solid for the first solidHeight lines of each vPeriod.
         // vPeriod must be non-zero for the modulo.
         bool solidLine = (yy + yOffset) % vPeriod + yOffset < solidHeight;

         int xpos = solidLine ? solidStart : stripeStart;
         int width = solidLine ? solidWidth : stripeWidth;
         int period = solidLine ? solidPeriod : stripePeriod;

         for (int xx = 0; xx < X; xx++)
            {
            int c = xpos < width ? 0 : 1;

            AddRGB(buf, ref inx, colors[c, 0], colors[c, 1], colors[c, 2], reverseRGB);

            // xpos cycles through the period. The first width pixels of each period are white and
            // the rest are black.
            xpos = (xpos + 1) % period;
            }
         }
      }

   //
   // PELNOFEN Test Pattern 5 - Simple Color Panel
   //  Eight slanted color bars built from a low and a high component value.
   //  A value of -1 is replaced by the line number.
   //
   public static void BuildColorPanel(byte[] buf, int X, int Y, TestPatDesc desc, bool reverseRGB)
      {
      //
      // Set up color band boundaries - we use double floating point math to calculate the 
      // X coordinates of the color panel at each line, as this is less messy for
      // non-divisible screen resolutions.
      //
      int r = 0;
      int g = 0;
      int b = 0;

      int pnx = 0;

      double[] COLORBOUND = new double[8];
      double[] COLORBOUND2 = new double[8];
      double[] COLORSTEP = new double[8];

      // Band boundaries are at multiples of X/8, offset left or right by X/32
      double X8 = (double)X / 8.0;

      // Boundaries alternate between leaning right and leaning left. For X=1920, the first
      // boundary moves from 300 on line 0 toward 180 at the bottom, and the second from 420 toward
      // 540.
      double fcolbandsep = 0.25 * X8;

      for (int bnd = 0; bnd < 8; bnd++)
         {
         COLORBOUND[bnd] = (bnd + 1) * X8 + fcolbandsep;   // Boundary on first line
         COLORBOUND2[bnd] = (bnd + 1) * X8 - fcolbandsep;  // Boundary on last line
         // The per-line step moves each boundary from its top to its bottom position over Y lines,
         // giving the slant.
         COLORSTEP[bnd] = (COLORBOUND2[bnd] - COLORBOUND[bnd]) / (double)Y;
         fcolbandsep = -fcolbandsep;
         }

      int signL = desc.iarg[0];
      int signH = desc.iarg[1];

      int[,] colortab = new int[8,3];

      // The bar order is red, green, blue, yellow, magenta, cyan, white, then black, each made
      // from the high and low values.
      colortab[0,0] = signH;
      colortab[0,1] = signL;
      colortab[0,2] = signL;

      colortab[1,0] = signL;
      colortab[1,1] = signH;
      colortab[1,2] = signL;

      colortab[2,0] = signL;
      colortab[2,1] = signL;
      colortab[2,2] = signH;

      colortab[3,0] = signH;
      colortab[3,1] = signH;
      colortab[3,2] = signL;

      colortab[4,0] = signH;
      colortab[4,1] = signL;
      colortab[4,2] = signH;

      colortab[5,0] = signL;
      colortab[5,1] = signH;
      colortab[5,2] = signH;

      colortab[6,0] = signH;
      colortab[6,1] = signH;
      colortab[6,2] = signH;

      colortab[7,0] = signL;
      colortab[7,1] = signL;
      colortab[7,2] = signL;

      for (int yy = 0; yy < Y; yy++)
         {
         int band = -1;

         for (int cb = 0; cb < X; cb++)
            {
            //
            // Find next color band by checking position against (shifting) boundary.
            //
            if (band == -1 || (band < COLORBOUND.Length - 1 && cb >= COLORBOUND[band]))
               {
               band++;

               r = colortab[band,0];
               g = colortab[band,1];
               b = colortab[band,2];

               //
               // Gradient components follow the line number
               //
               if (r == -1)
                  {
                  r = yy;
                  }

               if (g == -1)
                  {
                  g = yy;
                  }

               if (b == -1)
                  {
                  b = yy;
                  }
               }

            //
            // Store the color value as is appropriate for video format
            //
            AddRGB(buf, ref pnx, r, g, b, reverseRGB);
            }

         //
         // Update color boundaries for next line in frame
         // 
         for (int pX = 0; pX < 8; pX++)
            {
            COLORBOUND[pX] += COLORSTEP[pX];
            }
         }
      }

   //
   // Build a test pattern according to the pattern name into a frame buffer.
   // Native patterns are built directly in the frame's video format; all others are
   // built as 24bit/pix RGB images to be converted later.
   //
   public static int BuildTestPatFrame(FrameData frameData, string patName)
      {
      return BuildTestPatFrame(patName, frameData, FrameConvert.IsBGROrder(frameData.videoFormat));
      }

   public static int InitNative(TestPatDesc desc, FrameData frameData, out int bitsPerPix)
      {
      bitsPerPix = FrameConvert.BitsPerPixel(frameData.videoFormat);

      if (!FrameConvert.IsRaw(frameData.videoFormat) && !FrameConvert.IsRGB(frameData.videoFormat))
         {
         string str = desc.name + " cannot be constructed for the current video format";

         return ERR.RErr(-1, str);
         }

      if (FrameConvert.IsNonStandardSize(frameData.videoFormat, frameData.X))
         {
         string str = desc.name + " cannot be constructed for the current video format and pixel count";

         return ERR.RErr(-1, str);
         }

      // noConvert makes RGB888_To_FrameFormat check the buffer size instead of converting.
      frameData.noConvert = true;
      frameData.bitsPerPixel = bitsPerPix;
      // Integer division drops partial bytes. IsNonStandardSize has already rejected some widths
      // whose lines would not come out whole.
      frameData.bytesPerLine = frameData.X * bitsPerPix / 8;

      return 0;  // No error
      }

   public static int BuildTestPatFrame(string patName, FrameData frameData, bool reverseRGB)
      {
      int bitsPerPix;

      int W = frameData.X;
      int H = frameData.Y;

      TestPatDesc desc;

      if (FrameConvert.IsTestPatName(patName, frameData.videoFormat, out desc) == false)
         {
         return -1;
         }

      // These patterns are built directly in the native format and skip the RGB buffer and later
      // conversion. Only CTS_COLORBARS fills pixels here.
      if (Enumerable.Contains(new int[] { 
            m_name_cts_colorbars, 
            m_name_native_ramp,
            m_name_ccs_bars,
            m_name_ccs_bars_fade,
            m_name_ccs_bars_tile, 
            m_name_ccs_pn9, 
            m_name_ccs_ramp}, 
         desc.testPat))
         {
         // Native format pattern
         int cr = InitNative(desc, frameData, out bitsPerPix);

         if (cr < 0)
            {
            return cr;
            }

         if (desc.testPat == m_name_cts_colorbars)
            {
            // fill data buffer with DSI native colorbars
            frameData.pixels = BuildCTSTestImageBuffer(W, H, bitsPerPix);
            }

         return 0; // No error
         }

      // 
      // Build a test pattern (to be converted later to screen format)
      // 
      byte[] buf = new byte[3 * W * H];

      if (desc.testPat == m_name_solid)
         {
         BuildSolid(buf, W, H, desc, reverseRGB);
         }
      else if (desc.testPat == m_name_ramp)
         {
         BuildRamp(buf, W, H, desc, reverseRGB);
         }
      else if (desc.testPat == m_name_grid)
         {
         BuildGrid(buf, W, H, desc, reverseRGB);
         }
      else if (desc.testPat == m_name_colors)
         {
         BuildColorPanel(buf, W, H, desc, reverseRGB);
         }

      frameData.pixels = buf;

      return 0;  // No error
      }
   }
