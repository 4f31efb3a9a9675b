using System;
using System.IO;
using System.Threading;
using DPhyGen;

namespace BelriTia
{
   /// <summary>
   /// Register, memory, PLD and flash primitives over the bulk endpoints of USBIO. Every method returns 0 on
   /// success and a negative code on failure. With no instrument open (SerNum 0, offline) the register and FPGA
   /// memory calls work on the shadow copy only and succeed: reads give the shadow value or zeros. PLD, flash
   /// and SOF calls need an instrument and give -100 offline.
   ///
   /// Wire framing (the simulated instrument in stubs/CyUSB/SimDevice.cs keeps a copy of this definition):
   ///   request  byte 0      command: 1 FPGA write, 2 FPGA read, 3 PLD write, 4 PLD read, 5 flash erase,
   ///                                 6 flash write, 7 flash read, 8 FPGA configuration (SOF) data
   ///            byte 1      flags:   bit 0 new-generation flash (flash commands), bit 1 last chunk (SOF)
   ///            byte 2      FPGA index (0 on this instrument), byte 3 zero
   ///            bytes 4-7   address, little-endian
   ///            bytes 8-11  byte count, little-endian
   ///            bytes 12-   count data bytes (write commands only)
   ///   reply    bytes 0-3   status, little-endian: 0 or a negative error code
   ///            bytes 4-    count data bytes (read commands with status 0 only)
   ///   FPGA addresses: 0-255 are the 32-bit registers (word address = register index); ramID &lt;&lt; 24 is the
   ///   data window of memory ramID, which streams from the position the caller set up in the registers. PLD
   ///   addresses are its 8-bit registers. Flash addresses are image slot &lt;&lt; 24 | byte offset. SOF addresses
   ///   are the byte offset in the configuration image. A frame carries at most MAX_XFER data bytes; longer
   ///   window transfers are split into several frames at the same window address.
   /// </summary>
   public class USBComm : USBIO
   {
      private const int CMD_FPGA_WRITE = 1;
      private const int CMD_FPGA_READ = 2;
      private const int CMD_PLD_WRITE = 3;
      private const int CMD_PLD_READ = 4;
      private const int CMD_FLASH_ERASE = 5;
      private const int CMD_FLASH_WRITE = 6;
      private const int CMD_FLASH_READ = 7;
      private const int CMD_SOF = 8;
      private const int HDR_LEN = 12;
      private const int MAX_XFER = 1 << 20;
      private const int FLASH_CHUNK = 1 << 16;
      private const int TIMEOUT_MS = 3000;

      // Data words for SetWData go to WDATA (reg 74 on), words for GetRData come from RDATA (reg 140 on).
      private const int WDATA_INX = 74;
      private const int RDATA_INX = 140;
      private const int DATA_REG_CNT = 10;

      private uint[] m_shadow = new uint[256];
      private bool m_newFlash;

      private bool Offline { get { return SerNum == 0; } }

      /// <summary>
      /// Sends one frame and takes its reply. For reads, cnt reply bytes go to rdData at rdOff.
      /// </summary>
      private int Transact(int cmd, int flags, int fpga, long addr, int cnt, byte[] wrData, long wrOff,
                           byte[] rdData, long rdOff)
      {
         int wrLen = rdData == null ? cnt : 0;
         byte[] frame = new byte[HDR_LEN + wrLen];
         frame[0] = (byte)cmd;
         frame[1] = (byte)flags;
         frame[2] = (byte)fpga;
         Array.Copy(BitConverter.GetBytes((uint)addr), 0, frame, 4, 4);
         Array.Copy(BitConverter.GetBytes(cnt), 0, frame, 8, 4);
         if (wrLen > 0)
            Array.Copy(wrData, wrOff, frame, HDR_LEN, wrLen);

         byte[] reply = new byte[4 + (rdData == null ? 0 : cnt)];
         int res;
         lock (this)
         {
            res = Write(frame, frame.Length, TIMEOUT_MS);
            if (res < 0) return res;
            res = Read(reply, reply.Length, TIMEOUT_MS);
         }
         if (res < 0) return res;
         if (res < 4) return -102;

         int status = BitConverter.ToInt32(reply, 0);
         if (status < 0) return status;
         if (rdData != null)
         {
            if (res < reply.Length) return -102;
            Array.Copy(reply, 4, rdData, rdOff, cnt);
         }
         return 0;
      }

      #region Registers

      public int SetReg(int reg, long val)
      {
         if (reg < 0 || reg >= m_shadow.Length) return -108;
         if (!Offline)
         {
            int res = Transact(CMD_FPGA_WRITE, 0, 0, reg, 4, BitConverter.GetBytes((uint)val), 0, null, 0);
            if (res < 0) return res;
         }
         m_shadow[reg] = (uint)val;
         return 0;
      }

      public int GetReg(int reg, ref uint val)
      {
         if (reg < 0 || reg >= m_shadow.Length) return -108;
         return ReadFPGAWord(reg, ref val);
      }

      public int GetReg(int reg, ref int val)
      {
         uint uval = 0;
         int res = GetReg(reg, ref uval);
         if (res < 0) return res;
         val = (int)uval;
         return 0;
      }

      /// <summary>
      /// The value last written to reg from this program, without asking the instrument.
      /// </summary>
      public int GetShadowReg(int reg, ref int val)
      {
         if (reg < 0 || reg >= m_shadow.Length) return -108;
         val = (int)m_shadow[reg];
         return 0;
      }

      // OrReg, AndNotReg, ToggleReg and the field writes start from the shadow copy, so each is one write.
      public int OrReg(int reg, long bits)
      {
         if (reg < 0 || reg >= m_shadow.Length) return -108;
         return SetReg(reg, m_shadow[reg] | (uint)bits);
      }

      public int AndNotReg(int reg, long bits)
      {
         if (reg < 0 || reg >= m_shadow.Length) return -108;
         return SetReg(reg, m_shadow[reg] & ~(uint)bits);
      }

      /// <summary>
      /// Pulses the bits: sets them, then clears them.
      /// </summary>
      public int ToggleReg(int reg, long bits)
      {
         int res = OrReg(reg, bits);
         if (res < 0) return res;
         return AndNotReg(reg, bits);
      }

      /// <summary>
      /// Writes val into the width bits of reg starting at bit lsb; the other bits keep their value.
      /// </summary>
      public int SetRegField(int reg, long val, int lsb, int width)
      {
         if (reg < 0 || reg >= m_shadow.Length) return -108;
         uint mask = (uint)(((1L << width) - 1) << lsb);
         return SetReg(reg, (m_shadow[reg] & ~mask) | ((uint)(val << lsb) & mask));
      }

      public int SetOrClearRegField(int reg, long bits, bool set)
      {
         return set ? OrReg(reg, bits) : AndNotReg(reg, bits);
      }

      /// <summary>
      /// Writes the data words to WDATA (reg 74 on), then pulses wrBit in reg, which makes the instrument take
      /// them. A byte array is packed four bytes to a word, least significant first.
      /// </summary>
      public int SetWData(int reg, long wrBit, Array data)
      {
         long[] words;
         if (data is byte[])
         {
            byte[] bytes = (byte[])data;
            words = new long[(bytes.Length + 3) / 4];
            for (int i = 0; i < bytes.Length; i++)
               words[i / 4] |= (long)bytes[i] << (8 * (i % 4));
         }
         else
         {
            words = new long[data.Length];
            for (int i = 0; i < data.Length; i++)
               words[i] = Convert.ToInt64(data.GetValue(i));
         }
         if (words.Length > DATA_REG_CNT) return -108;

         for (int i = 0; i < words.Length; i++)
         {
            int res = SetReg(WDATA_INX + i, words[i]);
            if (res < 0) return res;
         }
         return ToggleReg(reg, wrBit);
      }

      /// <summary>
      /// Holds rdBit set in reg while the words are read from RDATA (reg 140 on), then clears it.
      /// </summary>
      private int GetRData(int reg, long rdBit, int waitMs, uint[] vals)
      {
         int res = OrReg(reg, rdBit);
         if (res < 0) return res;
         try
         {
            if (waitMs > 0) Thread.Sleep(waitMs);
            for (int i = 0; i < vals.Length; i++)
            {
               res = GetReg(RDATA_INX + i, ref vals[i]);
               if (res < 0) return res;
            }
         }
         finally
         {
            int clr = AndNotReg(reg, rdBit);
            if (res >= 0) res = clr;
         }
         return res;
      }

      public int GetRData(int reg, long rdBit, ref uint val)
      {
         uint[] vals = new uint[1];
         int res = GetRData(reg, rdBit, 0, vals);
         if (res >= 0) val = vals[0];
         return res;
      }

      public int GetRData(int reg, long rdBit, ref int val)
      {
         uint uval = 0;
         int res = GetRData(reg, rdBit, ref uval);
         if (res >= 0) val = (int)uval;
         return res;
      }

      /// <summary>
      /// Waits waitMs with the read bit held before reading, for slow sources such as the EEPROM.
      /// </summary>
      public int GetRData(int reg, long rdBit, int waitMs, ref int val)
      {
         uint[] vals = new uint[1];
         int res = GetRData(reg, rdBit, waitMs, vals);
         if (res >= 0) val = (int)vals[0];
         return res;
      }

      public int GetRData(int reg, long rdBit, ref uint val0, ref uint val1)
      {
         uint[] vals = new uint[2];
         int res = GetRData(reg, rdBit, 0, vals);
         if (res < 0) return res;
         val0 = vals[0];
         val1 = vals[1];
         return 0;
      }

      public int GetRData(int reg, long rdBit, ref uint val0, ref uint val1, ref uint val2)
      {
         uint[] vals = new uint[3];
         int res = GetRData(reg, rdBit, 0, vals);
         if (res < 0) return res;
         val0 = vals[0];
         val1 = vals[1];
         val2 = vals[2];
         return 0;
      }

      #endregion

      #region FPGA memory

      /// <summary>
      /// Reads cnt bytes from FPGA address addr into data at dataOff. Registers (addr below 256) are read as
      /// cnt / 4 consecutive words; a memory window (ramID &lt;&lt; 24) streams in frames of at most MAX_XFER.
      /// </summary>
      public int ReadFPGA(long addr, int cnt, int fpgaInx, byte[] data, uint dataOff)
      {
         if (Offline)
         {
            for (int i = 0; i < cnt; i++)
               data[dataOff + i] = addr + i / 4 < m_shadow.Length ? (byte)(m_shadow[addr + i / 4] >> (8 * (i % 4))) : (byte)0;
            return 0;
         }
         for (int done = 0; done < cnt; )
         {
            int n = Math.Min(cnt - done, MAX_XFER);
            int res = Transact(CMD_FPGA_READ, 0, fpgaInx, addr, n, null, 0, data, dataOff + done);
            if (res < 0) return res;
            done += n;
         }
         return 0;
      }

      /// <summary>
      /// Writes cnt bytes of data from dataOff to FPGA address addr, as ReadFPGA reads them.
      /// </summary>
      public int WriteFPGA(long addr, int cnt, int fpgaInx, byte[] data, int dataOff)
      {
         if (Offline)
         {
            ShadowWords(addr, data, dataOff, cnt);
            return 0;
         }
         for (int done = 0; done < cnt; )
         {
            int n = Math.Min(cnt - done, MAX_XFER);
            int res = Transact(CMD_FPGA_WRITE, 0, fpgaInx, addr, n, data, dataOff + done, null, 0);
            if (res < 0) return res;
            done += n;
         }
         ShadowWords(addr, data, dataOff, cnt);
         return 0;
      }

      // Keeps the shadow copy of registers written through WriteFPGA.
      private void ShadowWords(long addr, byte[] data, int dataOff, int cnt)
      {
         for (int i = 0; i + 3 < cnt && addr + i / 4 < m_shadow.Length; i += 4)
            m_shadow[addr + i / 4] = BitConverter.ToUInt32(data, dataOff + i);
      }

      public int ReadFPGAWord(long addr, ref uint val)
      {
         byte[] b = new byte[4];
         int res = ReadFPGA(addr, 4, 0, b, 0);
         if (res < 0) return res;
         val = BitConverter.ToUInt32(b, 0);
         return 0;
      }

      #endregion

      #region PLD, flash and FPGA configuration

      public int ReadPLD(int reg, ref byte val)
      {
         if (Offline) return -100;
         byte[] b = new byte[1];
         int res = Transact(CMD_PLD_READ, 0, 0, reg, 1, null, 0, b, 0);
         if (res < 0) return res;
         val = b[0];
         return 0;
      }

      public int WritePLD(int reg, int val)
      {
         if (Offline) return -100;
         return Transact(CMD_PLD_WRITE, 0, 0, reg, 1, new byte[] { (byte)val }, 0, null, 0);
      }

      /// <summary>
      /// Selects the second-generation flash (PLD 1.2 and later); sent with every flash command.
      /// </summary>
      public void SetNewFlash(bool newFlash)
      {
         m_newFlash = newFlash;
      }

      private int FlashFlags { get { return m_newFlash ? 1 : 0; } }

      /// <summary>
      /// Erases flash image slot addr, writes the first len bytes of data and reads them back. Progress goes
      /// to state.statusString; state.abort stops it with -114. On success statusCode becomes 3 (finished);
      /// on failure the code is returned and the caller reports it.
      /// </summary>
      public int ProgramPLDFlash(int addr, byte[] data, int len, ProgState state)
      {
         if (Offline) return -100;
         long slotAddr = (long)addr << 24;
         int res = Transact(CMD_FLASH_ERASE, FlashFlags, 0, slotAddr, 0, null, 0, null, 0);
         if (res < 0) return res;

         for (int off = 0; off < len; off += FLASH_CHUNK)
         {
            lock (state)
            {
               if (state.abort) return -114;
               state.statusString = String.Format("Programming firmware... {0}%", 100L * off / len);
            }
            int n = Math.Min(FLASH_CHUNK, len - off);
            res = Transact(CMD_FLASH_WRITE, FlashFlags, 0, slotAddr | (long)off, n, data, off, null, 0);
            if (res < 0) return res;
         }

         byte[] rd = new byte[FLASH_CHUNK];
         for (int off = 0; off < len; off += FLASH_CHUNK)
         {
            lock (state)
            {
               if (state.abort) return -114;
               state.statusString = String.Format("Checking firmware... {0}%", 100L * off / len);
            }
            int n = Math.Min(FLASH_CHUNK, len - off);
            res = Transact(CMD_FLASH_READ, FlashFlags, 0, slotAddr | (long)off, n, null, 0, rd, 0);
            if (res < 0) return res;
            for (int i = 0; i < n; i++)
            {
               if (rd[i] != data[off + i]) return -113;
            }
         }

         lock (state)
         {
            state.statusString = "Firmware programmed successfully.";
            state.statusCode = 3;
         }
         return 0;
      }

      /// <summary>
      /// Reads flash image slot addr. With readback the flash contents are copied into data; otherwise they are
      /// compared with data, and fast stops at the first difference where a full check counts them all. The
      /// result goes to state.statusString with statusCode 3 (finished). The fpga argument is not used: the
      /// slot alone names the image.
      /// </summary>
      public void VerifyPLDFlash(int addr, int fpga, byte[] data, int len, bool readback, ProgState state, bool fast)
      {
         string result;
         long slotAddr = (long)addr << 24;
         byte[] rd = new byte[FLASH_CHUNK];
         int diffCnt = 0;
         int firstDiff = -1;
         int res = Offline ? -100 : 0;

         for (int off = 0; res == 0 && off < len && !(fast && diffCnt > 0); off += FLASH_CHUNK)
         {
            lock (state)
            {
               if (state.abort)
               {
                  res = -114;
                  break;
               }
               state.statusString = String.Format("Verifying firmware... {0}%", 100L * off / len);
            }
            int n = Math.Min(FLASH_CHUNK, len - off);
            res = Transact(CMD_FLASH_READ, FlashFlags, 0, slotAddr | (long)off, n, null, 0, rd, 0);
            if (res < 0) break;
            if (readback)
            {
               Array.Copy(rd, 0, data, off, n);
               continue;
            }
            for (int i = 0; i < n; i++)
            {
               if (rd[i] != data[off + i])
               {
                  if (diffCnt++ == 0) firstDiff = off + i;
                  if (fast) break;
               }
            }
         }

         if (res < 0)
            result = String.Format("Error {0} verifying firmware", res);
         else if (readback)
            result = "Firmware read back.";
         else if (diffCnt == 0)
            result = "Firmware verified successfully.";
         else if (fast)
            result = String.Format("Firmware verify failed (first difference at byte {0}).", firstDiff);
         else
            result = String.Format("Firmware verify failed ({0} bytes differ, first at byte {1}).", diffCnt, firstDiff);

         lock (state)
         {
            state.statusString = result;
            state.statusCode = 3;
         }
      }

      /// <summary>
      /// Sends the FPGA configuration file fn (.rbf) to FPGA fpga; the last chunk makes the FPGA load it.
      /// </summary>
      public int SOF(int fpga, string fn)
      {
         if (Offline) return -100;
         byte[] image;
         try
         {
            image = File.ReadAllBytes(fn);
         }
         catch (Exception)
         {
            return -1;
         }

         int off = 0;
         do
         {
            int n = Math.Min(MAX_XFER, image.Length - off);
            int flags = off + n == image.Length ? 2 : 0;
            int res = Transact(CMD_SOF, flags, fpga, off, n, image, off, null, 0);
            if (res < 0) return res;
            off += n;
         } while (off < image.Length);
         return 0;
      }

      #endregion
   }
}
