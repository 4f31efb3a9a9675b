using System;
using System.Linq;
using CyUSB;
using System.Threading;
using System.Windows.Forms;
using DPhyGenCtlRPC;

namespace BelriTia
{
   /// <summary>
   /// Board-level operations layered on the USBComm register primitives. Methods return 0 on
   /// success and a negative code on failure, and the first failing step ends the sequence.
   /// </summary>
   public class PELNOFENComm : USBComm
   {
      /// <summary>
      /// Test point selection saved by ArmStreamCapt and written back by EndStreamCapt, so each arm
      /// must be paired with one end before the next arm.
      /// </summary>
      private int m_saveTPSel;

      /// <summary>
      /// Waits up to 1000 polls of 100 ms (about 100 s) for more than 128 records, then drains the
      /// FIFO into the shared m_captData buffer. Test point select and the stream register are
      /// restored even when a step fails.
      /// </summary>
      public int ReadStreamCapt(int streamRegInx, bool resetFirst, int captEnSelInx, int captPrefillInx,
                                 ref UInt64[] captData)
      {
         //
         // Save TPSelect
         //
         int saveTPSel = 0;
         uint saveStreamCapt = 0;
         int res = 0;
         int recCnt = 0;

         // Register 20 is saved from the shadow copy so the finally block can put it back however
         // the capture ends.
         res = GetShadowReg(20, ref saveTPSel);
         if (res < 0) return res;

         // Now set TPSelect to BGND
         res = SetReg(20, 126L); // Turn off test point select
         if (res < 0) return res;

         // Every return inside this try still runs the finally block, so the stream register is
         // disabled on error paths too.
         try
         {
            //
            // Now set control to include 64/32b capture mode and length 
            //
            int rval = 252; // DPHY capture clocking selection, 64b mode, no reset

            // Bits 8-11 hold the capture enable select, so only the low four bits of captEnSelInx
            // are used.
            rval |= (captEnSelInx & 15) << 8;

            // Bits 12-13 hold the prefill index, so only 0 to 3 fit.
            rval |= (captPrefillInx & 3) << 12;

            res = SetReg(streamRegInx, rval);
            if (res < 0) return res;

            if (resetFirst)
            {
               res = CaptReset(streamRegInx);
               if (res < 0) return res;
            }

            //
            // Now give it some time to gather data
            //
            for (int j = 0; j < 1000; j++)
            {
               Thread.Sleep(100);

               // Check the processing status to see how many records are in the fifo
               res = ReadFPGAWord(140L, ref saveStreamCapt);
               if (res < 0)
                  return res;

               // Bit 16 of the status forces a count of 256; otherwise the count is the low 10
               // bits (0 to 1023).
               if ((saveStreamCapt & 0x10000) != 0)
                  recCnt = 256;
               else
                  recCnt = (int)saveStreamCapt & 1023;

               if (recCnt > 128) // Complete, don't wait
                  break;
            }

            // Clear array and assign local array
            for (int i = 0; i < m_captData.Length; i++)
               m_captData[i] = 0;
            //
            // Now read one record at a time from the capture data FIFO
            //
            // Set back to 64 b mode without reset
            res = SetReg(streamRegInx, 64L);

            if (res < 0)
               return res;

            // The caller gets a reference to the shared member buffer rather than a copy, so the
            // next capture overwrites it.
            captData = m_captData;

            // Index 0 is never written and stays zero. Each record takes two entries, so 256
            // records reach index 512 within the 1200-entry buffer, but a raw count near 1023
            // would run past the end.
            int captInx = 1;

            for (int i = 0; i < recCnt; i++)
            {
               res = ReadFPGAWord(140L, ref saveStreamCapt);
               if (res < 0) return res;
               // Each 64-bit entry is a low word from the even register and a high word from the
               // odd one.
               captData[captInx] = saveStreamCapt;

               res = ReadFPGAWord(141L, ref saveStreamCapt);
               if (res < 0) return res;
               captData[captInx++] |= (UInt64)saveStreamCapt << 32;

               res = ReadFPGAWord(142L, ref saveStreamCapt);
               if (res < 0) return res;
               captData[captInx] = saveStreamCapt;

               res = ReadFPGAWord(143L, ref saveStreamCapt);
               if (res < 0) return res;
               captData[captInx++] |= (UInt64)saveStreamCapt << 32;

               // Toggling bit 1 advances the FIFO to the next record. Its result is not checked.
               res = ToggleReg(streamRegInx, 2L); // Toggle read
            }
         }
         finally
         {
            // Disable stream capture
            SetReg(streamRegInx, 0L);
            //
            // Write back TPSelect
            //
            SetReg(20, (UInt32)saveTPSel); // Restore test point selection
         }
         return 0;
      }

      // Check PLD firmware version
      public int GetPLDVersion(ref float version)
      {
         int res;
         byte pldVersion = 0;
         res = ReadPLD(3, ref pldVersion);
         if (res < 0) return res;
         // The high nibble is the major version and the low nibble tenths, so 0x12 gives 1.2.
         version = (pldVersion >> 4) + ((pldVersion & 0xF) / 10.0f);
         return 0;
      }

      //  Check enable FPGA access
      public int EnableFPGAComm(bool enable)
      {
         int val = enable ? 1 : 0;
         // Bit 4 is set when the link is USB 2.
         if (IsUSB2) val |= 16;
         // The write result is ignored, so this method always returns 0.
         WritePLD(8, val);

         return 0;
      }

      //  Check PLD corrupted values
      public int CheckPLDMagicNumber()
      {
         int res;
         byte pldMagic = 0;
         res = ReadPLD(7, ref pldMagic);
         if (res < 0) return res;
         // A value other than 163 is reported as -110.
         if (pldMagic != 163) return -110; // Communication could not be established

         return 0;
      }
      // Check FPGA firmware version
      public int GetFPGAVersion(int FPGAInx, ref float version)
      {
         int res;
         uint fpgaVer = 0;
         // The FPGAInx argument is not used. Register 129 is always read.
         res = GetReg(129, ref fpgaVer);
         if (res < 0) return res;
         // A low nibble of 10 or more is read as hundredths, so 0x1A gives 1.10 and 0x15 gives
         // 1.5.
         if ((fpgaVer & 0x0F) >= 10) // Two digit revision
            version = (fpgaVer >> 4) + ((fpgaVer & 0xF) / 100.0f);
         else
            version = (fpgaVer >> 4) + ((fpgaVer & 0xF) / 10.0f);
         return 0;

      }

      // Check FPGA firmware version
      public int GetFPGAVersion(int[] FPGAs, float[] versions)
      {
         int res;
         uint fpgaVer = 0;
         // Fails with -108 when versions has fewer slots than FPGAs.
         if (versions.GetUpperBound(0) < FPGAs.GetUpperBound(0)) return -108;

         for (int i = 0; i <= FPGAs.GetUpperBound(0); i++)
         {
            res = GetReg(129, ref fpgaVer);
            if (res < 0) return res;
            // Every element gets the same register value, and unlike the single-FPGA overload, the
            // low nibble is always read as tenths.
            versions[i] = (fpgaVer >> 4) + ((fpgaVer & 0xF) / 10.0f);
         }
         return 0;
      }

      // Check FPGA Magic number
      public int CheckFPGAMagicNumber(int FPGAInx)
      {
         int res;
         uint fpgaMagic = 0;
         res = GetReg(128, ref fpgaMagic);
         if (res < 0) return res;
         if (fpgaMagic != 0xC182B9A3) return -110;

         return 0;
      }

      // Check FPGA Magic number
      public int CheckFPGAMagicNumber(int[] FPGAs)
      {
         int res;
         uint fpgaMagic = 0;
         foreach (int fpga in FPGAs)
         {
            res = GetReg(128, ref fpgaMagic);
            if (res < 0) return res;
            if (fpgaMagic != 0xC182B9A3) return -110;
         }
         return 0;
      }

      //
      //*****************************************
      ///
      /// Things that have to happen in order to initialize the PELNOFEN
      ///  Also used to implement all functions for supporting PELNOFEN_Comm
      ///                  
      public int InitComm(bool firmwareUpdate, bool SOFBoot, string SOFFN)
      {
         int res;
         float pldVer = 0;
         // Get PLD version, setup PLD for flash upgrades
         res = GetPLDVersion(ref pldVer);

         // The flash mode is set from the version before the read result is checked, so a failed
         // read still selects first-generation flash, since pldVer stays 0.
         SetNewFlash(pldVer >= 1.2F); // Indicate second generation (SPI is not used after reboot)

         if (res < 0)
         {
            return res;
         }

         res = CheckPLDMagicNumber();
         if (res < 0)
         {
            return res;
         }
         //
         // Clear the PLD FwUpdate Register
         // Start by asserting reset
         //
         res = WritePLD(11, 4);
         if (res < 0) return res;
         //
         // Access remote FPGA - loads FPGA config registers
         //
         res = WritePLD(11, 1);
         if (res < 0) return res;
         //
         // Now de-assert for FPGA reset
         //
         res = WritePLD(11, 2); // FPGA reset
         if (res < 0) return res;

         res = WritePLD(11, 0); // FPGA reset
         if (res < 0) return res;

         if (SOFBoot)
         {
            res = SOF(0, SOFFN); // Assume FPGA 0
            if (res < 0) return res;
         }

         // FPGA access is left disabled during a firmware update, and the version and magic checks
         // are skipped because they need that access.
         res = EnableFPGAComm(!firmwareUpdate);
         if (res < 0) return res;

         // Don't perform any additional operations if firmwareUpdate is true.

         if (firmwareUpdate) return 0;

         // Check FPGA firmware version
         float fpgaVer = 0;
         res = GetFPGAVersion(0, ref fpgaVer);
         if (res < 0) return res;
         // Check FPGA Magic number - quick make sure we have something valid
         res = CheckFPGAMagicNumber(0);
         if (res < 0) return res;

         return 0;

      }
      //
      // Reset PHY and other logic
      //
      public int Reset(int FPGAInx)
      {
         int res;
         //
         // Just put reset bit high in the appropriate address space for 
         //  FPGAInx.

         res = OrReg(4, 1L); // Assert Reset
         if (res < 0) return res;

         res = AndNotReg(4, 1L); // Deassert Reset
         return res;
      }

      //
      // Reset PHY and other logic
      //
      public int Reset(int[] FPGAs)
      {
         int res;
         //
         // First set all FPGAS into reset

         foreach (int fpga in FPGAs)
         {
            res = OrReg(4, 1L); // Assert Reset
            if (res < 0) return res;
         }
         //
         // Now clear reset
         //
         foreach (int fpga in FPGAs)
         {
            res = AndNotReg(4, 1L); // Deassert Reset
            if (res < 0) return res;
         }
         return 0;

      }


      //
      // Toggle RESET bit in stream status register to reset capture logic counters but
      // not disable the capture process.
      //
      public int CaptReset(int streamRegInx)
      {
         //
         // Now reset the SPH stream capture logic - this does not disable, but
         //  does cause SPH capture to wait for next Vstart to fill data capture
         //  memory.
         //
         int res = ToggleReg(streamRegInx, 1L); // Toggle Reset
         // Holds the pulse for at least 1 ms before the caller goes on.
         Thread.Sleep(1); // This should be sufficient to assure the reset is asserted
         return res;
      }
      //
      // Arm the stream capture logic in preparation for section capture - 
      //
      public int ArmStreamCapt(int streamRegInx, bool resetFirst, int captEnSelInx, int captPrefillInx)
      {
         return ArmStreamCapt(streamRegInx, resetFirst, captEnSelInx, captPrefillInx, true);
      }

      /// <summary>
      /// When assertTP is set, bit 7 of the control word is also set and test point select is
      /// forced to 126. The saved value is restored only by EndStreamCapt.
      /// </summary>
      public int ArmStreamCapt(int streamRegInx, bool resetFirst, int captEnSelInx, int captPrefillInx, bool assertTP)
      {
         int res;
         int assertTPVal = 0;
         //
         // Save TPSelect
         //
         res = GetShadowReg(20, ref m_saveTPSel);
         if (res < 0) return res;
         if (assertTP)
         {
            // Now set TPSelect to BGND
            res = SetReg(20, 126L); // Turn off test point select
            if (res < 0) return res;
            // This value is ORed into the control word as bit 7.
            assertTPVal = 128;
         }

         //
         // Now disable any prior measurement
         //
         res = AndNotReg(73, 1L);

         //
         // Now set control to include 64/32b capture mode and length 
         //
         //
         int rval = (124 // Use 64/32b mode, DPHY capture clocking selection
                     | assertTPVal);

         rval |= (captEnSelInx & 15) << 8;

         rval |= (captPrefillInx & 3) << 12;

         res = SetReg(streamRegInx, rval);
         if (res < 0) return res;

         if (resetFirst)
         {
            res = CaptReset(streamRegInx);
            if (res < 0) return res;
         }
         // Now enable the capture
         res = OrReg(73, 1L);

         return 0;
      }

      //
      // EndStreamCapt - clear stream capt and enable bit
      //  Could combine this into the ArmStreamCapt, but having a separate call works
      //  also...
      public int EndStreamCapt(int streamRegInx, int captEnSelInx)
      {

         // Disable stream capture
         SetReg(streamRegInx, 0L);
         //
         // Write back TPSelect
         //
         SetReg(20, (UInt32)m_saveTPSel); // Restore test point selection
         //
         // Now disable this capture
         //
         AndNotReg(73, (UInt32)(1 << captEnSelInx));

         return 0;
      }
      // Read the capture - the returned recCnt could be zero if all were processed already
      //
      public int ReadStreamCapt(int streamRegInx, bool resetFirst, int captEnSelInx, int captPrefillInx,
                                 ref UInt64[] captData, ref int recCnt)
      {

         // Always arms before reading.
         return ReadStreamCapt(streamRegInx, resetFirst, true, captEnSelInx, captPrefillInx, ref captData, ref recCnt);

      }

      //
      // Call with Reset true will arm and reset
      //
      public int ReadStreamCapt(int streamRegInx, bool resetFirst, ref UInt64[] captData)
      {
         //
         // Save TPSelect
         //
         int saveTPSel = 0;
         uint saveStreamCapt = 0;
         int res;
         int recCnt = 0;

         res = GetShadowReg(20, ref saveTPSel);
         if (res < 0) return res;

         // Now set TPSelect to BGND
         res = SetReg(20, 126L); // Turn off test point select
         if (res < 0) return res;
         try
         {
            //
            // Now set control to include 64/32b capture mode and length 
            //
            int rval = 252; // 64/32b mode, 128 entries/record, DPHY capture clocking selection

            res = SetReg(streamRegInx, rval);
            if (res < 0) return res;

            if (resetFirst)
            {
               res = CaptReset(streamRegInx);
               if (res < 0) return res;
            }

            // Check the processing status to see how many records are in the fifo
            res = ReadFPGAWord(140L, ref saveStreamCapt);
            if (res < 0)
               return res;

            if ((saveStreamCapt & 0x10000) != 0)
               recCnt = 256;
            else
               recCnt = (int)saveStreamCapt & 1023;

            // Clear array and assign local array
            for (int i = 0; i < m_captData.Length; i++)
               m_captData[i] = 0;
            //
            // Now read one record at a time from the capture data FIFO
            //
            // Set back to 64 b mode without reset
            res = SetReg(streamRegInx, 64L);

            if (res < 0)
               return res;

            captData = m_captData;

            int captInx = 1;

            for (int i = 0; i < recCnt; i++)
            {
               res = ReadFPGAWord(140L, ref saveStreamCapt);
               if (res < 0) return res;
               captData[captInx] = saveStreamCapt;

               res = ReadFPGAWord(141L, ref saveStreamCapt);
               if (res < 0) return res;
               captData[captInx++] |= (UInt64)saveStreamCapt << 32;

               res = ReadFPGAWord(142L, ref saveStreamCapt);
               if (res < 0) return res;
               captData[captInx] = saveStreamCapt;

               res = ReadFPGAWord(143L, ref saveStreamCapt);
               if (res < 0) return res;
               captData[captInx++] |= (UInt64)saveStreamCapt << 32;

               res = ToggleReg(streamRegInx, 2L); // Toggle read
            }
         }
         finally
         {
            // Disable stream capture
            SetReg(streamRegInx, 0L);
            //
            // Write back TPSelect
            //
            SetReg(20, (UInt32)saveTPSel); // Restore test point selection
         }
         return 0;
      }

      /// <summary>
      /// Polls for up to about 1 s. It stops early with more than 2 records when there is no
      /// prefill, or more than 128 with prefill. Each record is read as four 64-bit words per block
      /// through registers 140-147.
      /// </summary>
      public int ReadStreamCapt(int streamRegInx, bool resetFirst, bool arm, int captEnSelInx, int captPrefillInx,
                                 ref UInt64[] captData, ref int recCnt)
      {
         UInt32 streamStatus = 0, recBytes = 0;
         int res = 0;
         // Only block 0 is read. Each record then fills four buffer entries, so more than 299
         // records would overrun the 1200-entry buffer.
         int captBlockCnt = 1;

         // Disable the capture enable on the way out...
         try
         {
            if (arm)
            {
               // An arm failure is not returned here. The status read below decides the outcome.
               res = ArmStreamCapt(streamRegInx, resetFirst, captEnSelInx, captPrefillInx);
            }
            for (int j = 0; j < 10; j++)
            {
               Thread.Sleep(100);
               // Check the processing status to see how many records are in the fifo
               res = ReadFPGAWord(140L, ref streamStatus);
               if (res < 0)
                  return res;

               if ((streamStatus & 0x10000) != 0)
                  recCnt = 256;
               else
                  recCnt = (int)streamStatus & 1023;

               // && binds tighter than ||, so each prefill case has its own threshold.
               if (captPrefillInx == 0 && recCnt > 2 || captPrefillInx > 0 && recCnt > 128) break; // Complete, don't wait
            }

            // Clear array and assign local array
            for (int i = 0; i < m_captData.Length; i++)
               m_captData[i] = 0;
            //
            // Set back to 64 b mode without reset
            //
            res = SetReg(streamRegInx, 64L);
            if (res < 0)
               return res;

            captData = m_captData;

            int captInx = 1;

            for (int i = 0; i < recCnt; i++)
            {
               for (int j = 0; j < captBlockCnt; j++)
               {
                  // Bits 2 and up of the stream register select which block of a record appears in
                  // registers 140-147.
                  res = SetReg(streamRegInx, 64 | (j << 2)); // Toggle BlockSelect
                  if (res < 0)
                     return res;
                  res = ReadFPGAWord(140L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx] = recBytes;

                  res = ReadFPGAWord(141L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx++] |= (UInt64)recBytes << 32;

                  res = ReadFPGAWord(142L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx] = recBytes;

                  res = ReadFPGAWord(143L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx++] |= (UInt64)recBytes << 32;

                  res = ReadFPGAWord(144L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx] = recBytes;

                  res = ReadFPGAWord(145L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx++] |= (UInt64)recBytes << 32;

                  res = ReadFPGAWord(146L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx] = recBytes;

                  res = ReadFPGAWord(147L, ref recBytes);
                  if (res < 0) return res;
                  captData[captInx++] |= (UInt64)recBytes << 32;
               }
               res = ToggleReg(streamRegInx, 2L); // Toggle read
            }
         }
         finally
         {
            // Disables capture and restores test point select through the m_saveTPSel value saved
            // by ArmStreamCapt.
            EndStreamCapt(streamRegInx, captEnSelInx);
         }
         return 0;
      }

      /// <summary>
      /// Stops DDR traffic, sets the host access bit, then waits up to about 50 ms for DDR status
      /// 0x5F. If bit 0 of the status is still clear after four more 20 ms checks, the VCO watchdog
      /// reset bit is pulsed.
      /// </summary>
      public void QuietFPGA(int FPGAInx, bool enableHostAccess)
      {
         // Turn off DDR accesses
         OrReg(33, 1L);
         AndNotReg(33, 2L);
         AndNotReg(33, 1L);

         SetReg(35, 1L);
         AndNotReg(35, 1L);

         SetOrClearRegField(31, 1L, enableHostAccess);

         uint ddrControlStaus = 0;

         // Bit 6 of register 31 is held only while polling, then cleared.
         OrReg(31, 64L);

         for (int i = 0; i < 50; i++)
         {
            GetReg(160, ref ddrControlStaus);

            if (ddrControlStaus == 0x5F)
               break;
            else
               Util.Sleep(1);
         }

         AndNotReg(31, 64L);

         GetReg(160, ref ddrControlStaus);

         // At this point, the ddr control state machine status is 0x5f.  
         // Status line bits 2,3 indicate issues with the sync bits from the PLL
         // Error can be cleared by toggling the VCOWDRST bit in reg 31
         if ((ddrControlStaus & 0x01) == 0)
         {
            // Wait a couple times
            int ix = 0;
            for (; ix < 4; ix++)
            {
               GetReg(160, ref ddrControlStaus);
               
               if ((ddrControlStaus & 0x01) == 1)
                  break;
               
               Util.Sleep(20);
            }
            
            // Reset if user interface still disabled
            if (ix == 4)
            {
               ToggleReg(31, 4L);
               Util.Sleep(50);
            }
         }

      }

      /// <summary>
      /// Address and count must be multiples of 32 bytes, otherwise -108 is returned. Reads are
      /// split into chunks of at most 0x7F00000 bytes, and abort is checked after each chunk.
      /// </summary>
      public int ReadDDR(int FPGAInx, Int64 DDRAddr, Int64 DDRCnt, byte[] data, Int64 dataOff, ref bool abort)
      {
         if (DDRCnt == 0) return 0;

         // Check for alignment
         if ((DDRAddr & 0x1F) != 0 || (DDRCnt & 0x1F) != 0)
            return -108;

         QuietFPGA(FPGAInx, true);

         int res, cnt;
         Int64 total, addr;
         total = DDRCnt;
         addr = DDRAddr;
         while (total > 0)
         {
            // Write the size/byte count register
            cnt = (int)Math.Min(total, 0x7F00000L);

            SetReg(36, (uint)addr);
            SetReg(37, (uint)cnt);

            int dummyRes = 0;
            // This read makes the earlier writes take effect before the command bit is set.
            res = GetReg(35, ref dummyRes); // These commands must be synchronous due to asynchronous nature of DDR timing generator.

            OrReg(35, 4L); // Invoke a DDRSAVE, this reads the values from the active DDR output
            // to the target state machine.
            // Now read the data

            res = ReadFPGA(0x19000000L, cnt, 0, data, (uint)(dataOff + DDRCnt - total));

            // The command bit is cleared before the result is checked, so a failed chunk does not
            // leave it set.
            AndNotReg(35, 4L); // Clear the command.

            if (res < 0) return res;

            if (abort) return -114;

            total -= cnt;
            addr += cnt;
         }
         //
         // Check for completion
         //

         int tercnt = 0;
         // Tries the status latch up to 10 times with no delay. Done is bits 1-3 equal to 011.
         for (int i = 0; i < 10; i++)
         {
            res = OrReg(35, 8L); // Latch DDR status into status register

            res = GetReg(140, ref tercnt);

            res = AndNotReg(35, 8L); // Clear status write
            if (res < 0) return -1; // Exception return

            if ((tercnt & 0x0E) == 0x06)
            {
               return 0; // Complete
            }
         }
         // Failed
         int d3stat = 0;
         int rdstat = 0;
         // Status registers 160 and 161 are read after a failure but are not used in the return
         // value.
         res = GetReg(160, ref d3stat);
         res = GetReg(161, ref rdstat);
         return -1; // Not observed
      }

      public void WriteIntToByteArray(Int32 val, byte[] byteArray, int offset)
      {
         byte[] valByte = BitConverter.GetBytes(val);
         for (int i = 0; i < 4; i++)
         {
             // BitConverter gives bytes in machine order, which is little-endian on the platform
             // used here.
             byteArray[offset + i] = valByte[i];
         }
      }

      // Write to DDR
      public int WriteDDR(int FPGAInx, int DDRAddr, int DDRCnt, byte[] data, ref bool abort)
      {
         int res;

         uint statreg = 0;
         if (DDRCnt == 0) return 0;

         int wrLen, addr, total;

         // Check for alignment
         if ((DDRAddr & 0x3F) != 0 || (DDRCnt & 0x3F) != 0)
            return -108;

         // Start by putting into quiet mode
         QuietFPGA(FPGAInx, false);

         // Cycling host access off and then on resets the DDR path before writing.
         QuietFPGA(FPGAInx, true);

         total = DDRCnt;
         addr = DDRAddr;

         int offset = 0;

         try
         {
            while (total > 0)
            {
               // Write the size/byte count register
               wrLen = System.Math.Min(total, 0x1F00000);

               byte[] b1 = new byte[8];

               WriteIntToByteArray(addr, b1, 0);

               WriteIntToByteArray(wrLen, b1, 4);

               res = WriteFPGA(0x18000000L, 8, 0, b1, 0);
               if (res < 0) return res;

               // Now carry out the write
               res = WriteFPGA(0x18000000L, wrLen, 0, data, offset);
               if (res < 0) return res;

               // Ok, the transfer is complete; read the status
               res = GetReg(160, ref statreg); // Should show completion, if transaction is complete
               if (res < 0) return res;

               // Now poll for the write to end
               int nWaits = 0;
               for (; ; )
               {
                  res = GetReg(162, ref statreg);
                  if (res < 0) return res;

                  bool WDDRError = ((statreg & 0x80) != 0);
                  bool WComplete = ((statreg & 0x40) != 0);
                  int WributLstatus = ((int)statreg & 0x7); //  Test stream status bits

                  if (WDDRError) return -111; // Exception return 
                  // Done means bit 6 is set, bits 0-2 are clear, and error bit 7 is clear.
                  if (WComplete && WributLstatus == 0) // Complete with good status
                     break;
                  // Allows only one retry with a 1 ms sleep. The second failed check returns -112.
                  if (nWaits++ > 0) // Give it 1 ms to complete
                     return -112; // Exception return
                  Util.Sleep(1);
               }
               if (abort) return -114;

               total -= wrLen;
               addr += wrLen;
               offset += wrLen;
            }
         }
         finally
         {
            QuietFPGA(FPGAInx, false);
         }
         return 0;
      }

      /// <summary>
      /// Rates are bytes per second from Environment.TickCount in milliseconds. A run under one
      /// tick gives a zero time and an infinite rate. The pattern j+i changes each loop, so stale
      /// data fails the check with -113.
      /// </summary>
      public int TestDDRBW(int FPGAInx, int DDRAddr, int DDRCnt, int loopCnt, ref double avgReadRate,
         ref double avgWriteRate)
      {
         //
         // Test the DDR Read/Write Bandwidth
         //  Do a loop to write (sequential first time, byte wise next, then word wise final).  History
         //  has indicated that it is necessary to minimum 50MB of xfer to sustain rates
         //  Assume that size/alignment is good...

         int res, i, j;

         byte[] dWr = new byte[DDRCnt];
         byte[] dRd = new byte[DDRCnt];
         long start;
         long totReadTime = 0;
         long totWriteTime = 0;
         bool rwabort = false;

         for (j = 0; j < loopCnt; j++)
         {
            for (i = 0; i < DDRCnt / 4; i++)
            {
                WriteIntToByteArray(i + j, dWr, 4*i);
                WriteIntToByteArray(0, dRd, 4*i);
            }
            start = Environment.TickCount;
            res = WriteDDR(FPGAInx, DDRAddr, DDRCnt, dWr, ref rwabort);

            if (res < 0) return res;
            totWriteTime += Environment.TickCount - start;

            // Read it
            start = Environment.TickCount;
            res = ReadDDR(FPGAInx, DDRAddr, DDRCnt, dRd, 0, ref rwabort);

            if (res < 0)
               return res;
            totReadTime += Environment.TickCount - start;

            // Verify

            for (i = 0; i < DDRCnt; i++)
            {
               if (dWr[i] != dRd[i]) return -113;
            }
         }
         // Compute averages
         avgReadRate = DDRCnt * 1000.0 / ((double)totReadTime / loopCnt);
         avgWriteRate = DDRCnt * 1000.0 / ((double)totWriteTime / loopCnt);

         return 0;
      }

      public int PrintTestDDRBW(int FPGAInx)
      {
         int res;
         double readRate = 0;
         double writeRate = 0;

         // 1 MB over 10 loops, then one 128 MB pass. The 128 MB read takes two chunks.
         res = TestDDRBW(FPGAInx, 0, 1 << 20, 10, ref readRate, ref writeRate);

         if (res < 0)
         {
            Console.WriteLine("TestDDR returned error 0x{0,8:x}", res);
            return res;
         }

         Console.WriteLine("For 1 MB blocks:");
         Console.WriteLine("Avg read time = {0} MB/s", (readRate / 1.0E6).ToString("F1"));
         Console.WriteLine("Avg write time = {0} MB/s", (writeRate / 1.0E6).ToString("F1"));

         res = TestDDRBW(FPGAInx, 0, 1 << 27, 1, ref readRate, ref writeRate);

         if (res < 0)
         {
            Console.WriteLine("TestDDR returned error 0x{0,8:x}", res);
            return res;
         }

         Console.WriteLine("\nFor 128 MB blocks:");
         Console.WriteLine("Avg read time = {0} MB/s", (readRate / 1.0E6).ToString("F1"));
         Console.WriteLine("Avg write time = {0} MB/s", (writeRate / 1.0E6).ToString("F1"));

         return 0;
      }
      // Start and wait version of DDR test
      public int RunDDRTest(int FPGAInx, int DDRAddr, int DDRCnt, int testPat, uint[] counts, uint[] masks,
         bool[] testsPassed)
      {
         int res;

         res = StartDDRTestWriteAll(FPGAInx, DDRAddr, DDRCnt, testPat);

         if (res < 0)
            return res;

         // Now wait for write complete
         res = WaitForDDRTestWriteAll(FPGAInx);
         if (res < 0) return res;

         // Now start read
         res = StartDDRTestReadAll(FPGAInx, DDRAddr, DDRCnt, testPat);
         if (res < 0) return res;


         // Now wait to complet
         res = WaitForDDRTestReadAll(FPGAInx, counts, masks, testsPassed);
         if (res < 0) return res;

         return 0;

      }

      /// <summary>
      /// FPGAInx -1 means both FPGAs 0 and 1, and any other value means only that FPGA. The three
      /// sibling methods use the same rule.
      /// </summary>
      public int StartDDRTestWriteAll(int FPGAInx, int DDRAddr, int DDRCnt, int testPat)
      {
         int res;
         int fpgaStart = (FPGAInx == -1) ? 0 : FPGAInx;
         int fpgaEnd = (FPGAInx == -1) ? 1 : FPGAInx;

         for (int i = fpgaStart; i <= fpgaEnd; i++)
         {
            res = StartDDRTestWrite(i, DDRAddr, DDRCnt, testPat);
            if (res < 0) return res;
         }

         return 0;
      }


      public int WaitForDDRTestWriteAll(int FPGAInx)
      {
         int res;
         int fpgaStart = (FPGAInx == -1) ? 0 : FPGAInx;
         int fpgaEnd = (FPGAInx == -1) ? 1 : FPGAInx;
         for (int i = fpgaStart; i <= fpgaEnd; i++)
         {
            res = WaitForDDRTestWrite(i);
            if (res < 0) return res;
         }

         return 0;
      }

      public int StartDDRTestReadAll(int FPGAInx, int DDRAddr, int DDRCnt, int testPat)
      {
         int res;
         int fpgaStart = (FPGAInx == -1) ? 0 : FPGAInx;
         int fpgaEnd = (FPGAInx == -1) ? 1 : FPGAInx;
         for (int i = fpgaStart; i <= fpgaEnd; i++)
         {
            res = StartDDRTestRead(i, DDRAddr, DDRCnt, testPat);
            if (res < 0) return res;
         }

         return 0;
      }

      public int WaitForDDRTestReadAll(int FPGAInx, uint[] counts, uint[] masks, bool[] testsPassed)
      {
         int res;
         // Result arrays need at least two slots because -1 covers indices 0 and 1.
         if (counts.Length < 2) return -1;
         if (masks.Length < 2) return -1;
         if (testsPassed.Length < 2) return -1;

         int fpgaStart = (FPGAInx == -1) ? 0 : FPGAInx;
         int fpgaEnd = (FPGAInx == -1) ? 1 : FPGAInx;
         for (int i = fpgaStart; i <= fpgaEnd; i++)
         {
            testsPassed[i] = false;
            res = WaitForDDRTestRead(i, ref counts[i], ref masks[i], ref testsPassed[i]);
            if (res < 0) return res;
         }

         return 0;
      }

      //
      // DDRHardReset
      //
      public int DDRHardReset()
      {
         int res = ToggleReg(31, 4L);
         Util.Sleep(50);
         return res;
      }
      // Keep these routines for diagnostic only
      public int StartDDRTestWrite(int FPGAInx, int DDRAddr, int DDRCnt, int testPat)
      {
         if (DDRCnt == 0) return 0;

         // Check for alignment - 64b/512 addresses, but allow it to be ok with 64byte/512bit
         if ((DDRAddr & 0x3F) != 0 || (DDRCnt & 0x3F) != 0)
            return -108;
         DDRHardReset();

         if (SetReg(32, testPat) < 0)
         {
            return -1;
         }

         // Now start a transfer
         QuietFPGA(FPGAInx, true);

         // Write the address and byte count

         //
         // Second part assumes byte rather than word addressing...
         //
         byte[] b1;
         b1 = new byte[8];
         WriteIntToByteArray(DDRAddr, b1, 0);
         WriteIntToByteArray(DDRCnt, b1, 4);
         if (WriteFPGA(0x18000000L, 8, 0, b1, 0) < 0)
         {
            return -1; // Exception return
         }

         // Bit 1 of register 33 starts the pattern write. QuietFPGA clears it again afterwards.
         if (OrReg(33, 2L) < 0)
         {
            return -1;
         }
         return 0;
      }

      /// <summary>
      /// Polls for up to about 10 s for done bit 8, pumping UI events meanwhile. Quiet mode is left
      /// even on timeout.
      /// </summary>
      private int WaitForDDRTestWrite(int FPGAInx)
      {
         int tercnt2 = 0, k;
         k = 0;
         for (; k < 1000; k++)
         {
            if (GetReg(162, ref tercnt2) < 0)
               return -1;
            if ((tercnt2 & 0x100) != 0) break;
            Util.SleepDoEvents(10);
         }

         QuietFPGA(FPGAInx, false);

         if (k == 1000) return -1; // Failed
         return 0;

      }

      private int StartDDRTestRead(int FPGAInx, int DDRAddr, int DDRCnt, int testPat)
      {
         // Write the DDR address and length - it will execute immediately
         if (DDRCnt == 0) return 0;

         // Check for alignment
         if ((DDRAddr & 0x3F) != 0 || (DDRCnt & 0x3F) != 0)
            return -108;

         SetReg(34, testPat);

         // Now start a transfer
         QuietFPGA(FPGAInx, true);

         SetReg(36, DDRAddr);
         SetReg(37, DDRCnt);

         // The save bit is set before the start bit, the same order used in ReadDDR.
         OrReg(35, 2L); // Invoke a DDRSAVE
         OrReg(35, 4L); // Start transfer
         return 0;
      }

      private int WaitForDDRTestRead(int FPGAInx, ref uint count, ref uint mask, ref bool testPassed)
      {
         int k;
         int compRes = 0;
         int lastRes = 0;
         uint tercnt2 = 0;
         try
         {
            if (OrReg(35, 8L) < 0) // Halt completion
            {
               return -1;
            }

            // Now poll for the read complete
            for (k = 0; k < 1000; k++)
            {
               // A failed read here leaves tercnt2 unchanged and the loop keeps polling.
               GetReg(140, ref tercnt2);
               if ((tercnt2 & 0x2) != 0 || (tercnt2 & 0x1) != 0) break;
               Util.SleepDoEvents(10);
            }

            if (k == 1000) return -1;

            // Give the completion count time to end
            Thread.Sleep(1);

            // Read results
            if (GetReg(140, ref compRes) < 0)
            {
               return -1;
            }
            if (GetReg(141, ref count) < 0)
            {
               return -1;
            }
            if (GetReg(142, ref mask) < 0)
            {
               return -1;
            }
            if (GetReg(143, ref lastRes) < 0)
            {
               return -1;
            }

            // Bit 0 of the result register set means a mismatch.
            testPassed = (compRes & 0x1) == 0;
            if (!testPassed)
            {
               // On failure the count includes three extra words, which are subtracted. The count
               // is unsigned, so a count below 3 wraps.
               count = count - 3;  // count includes DDRXR, COMPCNT and COMPMASK 
            }


            // Converts 32-bit words to bytes, so 10 words become 40 bytes.
            count = 4 * count;
         }
         finally
         {
            QuietFPGA(FPGAInx, false);
         }
         return 0;
      }

      /// <summary>
      /// Counts 16 clocks over a 5 ms gate. Slot 15 holds the 40 MHz reference count, so slot 15's
      /// own result is close to 40 MHz.
      /// </summary>
      public int GetClkFreqs(out double[] freqs, out uint[] cnts)
      {
         int tercnt = 16;
         int res;
         // Make 16

         cnts = new uint[tercnt];
         freqs = new double[tercnt];

         double divider = 4.0E7;  // Changed to 40 MHz reference
         int millis = 5;
         int lowreg = 0;

         try
         {
            bool HCCMode = false;
            for (int j = 0; j < 1; j++)
            {
               res = SetReg(53, HCCMode ? 4 : 0);
               if (res < 0) return res;
               res = ToggleReg(53, 2L);
               if (res < 0) return res;
               res = OrReg(53, 1L);
               if (res < 0) return res;
               Thread.Sleep(millis);
               res = AndNotReg(53, 1L);
               if (res < 0) return res;
               // Now read the counters, reference is last
               res = SetReg(53, 8L);
               for (int i = 0; i < tercnt; i++)
               {
                  res = SetRegField(53, (UInt32)i, 5, 4);

                  res = GetReg(140, ref cnts[i]);
                  if (res < 0) return res;
               }
               // Compute frequency
               for (int i = 0; i < tercnt; i++)
               {
                  // The +1 avoids division by zero. For example, 200000 counts against a reference
                  // of 199999 gives 4.0E7 Hz.
                  freqs[i] = divider * cnts[i] / (1 + cnts[tercnt - 1]);
                  // Truncates to hundredths of MHz while keeping the value in MHz, so 40000000
                  // becomes 40.00 and 12345678 becomes 12.34.
                  freqs[i] = (int)(freqs[i] * 1.0E-4) / 1.0E2;
               }
            }
         }
         finally
         {
            // Register 53 is always cleared when leaving, and the value read just before is not
            // used.
            res = GetReg(53, ref lowreg);
            res = SetReg(53, 0L);
         }
         return 0;
      }

      /// <summary>
      /// Shared buffer handed out by every ReadStreamCapt overload.
      /// </summary>
      UInt64[] m_captData = new UInt64[1200];

   }
}
