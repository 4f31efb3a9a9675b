// Part of the CyUSB stand-in (see CyUSB.cs): one simulated DPhyGen instrument. It decodes the request frames of
// BelriTia.USBComm (the definition there is the reference; this is a copy):
//
//   request  byte 0      command: 1 FPGA write, 2 FPGA read, 3 PLD write, 4 PLD read, 5 flash erase,
//                                 6 flash write, 7 flash read, 8 FPGA configuration (SOF) data
//            byte 1      flags:   bit 0 new-generation flash (flash commands), bit 1 last chunk (SOF)
//            byte 2      FPGA index (0 on this instrument), byte 3 zero
//            bytes 4-7   address, little-endian
//            bytes 8-11  byte count, little-endian
//            bytes 12-   count data bytes (write commands only)
//   reply    bytes 0-3   status, little-endian: 0 or a negative error code
//            bytes 4-    count data bytes (read commands with status 0 only)
//
//   FPGA addresses: 0-255 are the 32-bit registers (word address = register index, a count of 4n writes or reads
//   n registers from there); ramID << 24 is the data window of memory ramID. Window 24 writes DDR: an 8-byte
//   header (DDR byte address, byte count) and then that many data bytes; window 25 reads DDR from the address in
//   register 36, latched when bit 2 of register 35 rises. Other windows stream into or out of the RAM selected by
//   the strobe bit 0x200 of register 19, starting at the record number in register 74 (WDATA).
//   PLD addresses are its 8-bit registers. Flash addresses are image slot << 24 | byte offset. SOF addresses are
//   the byte offset in the configuration image.
//   Device error codes: -1 unknown command, -108 bad address or count, -110 FPGA access not enabled (PLD reg 8 bit 0).
//
// Power-on and computed answers, taken from the checks the program makes (PELNOFENComm.cs, DPhyGenInst.cs):
//   PLD reg 3 = 0x12 (version 1.2, new flash), reg 7 = 163 (PLD magic number).
//   FPGA reg 128 = 0xC182B9A3 (magic), reg 129 = 0x23 (version 2.3: rev B, master/slave and HS idle capable).
//   Reg 134 status: bit 0 HS PLL locked once a serial clock has been programmed; bit 2 PG front end waiting
//   for start, bit 3 running (reg 30 bit 0); cross cable (bit 16) when CrossCabled; jumpers (bits 12-15) and
//   GP inputs 0.
//   Reg 160 = 0x5F (DDR controller ready), reg 162 bit 6 = DDR write complete, bit 8 = DDR test write done.
//   Regs 140-149 (RDATA) show what the read-select bit held in a control register routes there: reg 53 bit 3
//   clock counter (bits 5-8) / reg 35 bit 3 DDR status 0x06 / reg 68 bit 1 DUT response FIFO (count << 16 |
//   first word; bit 0 of reg 68 pops, bit 2 empties) / reg 4 bit 28 EEPROM byte at reg 28 / reg 4 bit 5
//   contention (none) / reg 65 bit 24 wait status / reg 67 bit 6 insert status / reg 88 bit 17 IO expander /
//   reg 84 bit 5 sync capture (word 0 channel 0, word 1 channel 1) / otherwise 0.
//   Clock counters over the gate (reg 53 bit 0 high): counters 0 and 15 count the 40 MHz reference, counter 1
//   the serial clock / 32. The serial clock is worked out from the DDS word (reg 74 at the reg 4 bit 6 strobe)
//   and the VCO range (reg 60 bits 0-3 at the reg 60 bit 8 strobe), as SetBitRate programs them:
//   f = word * 200 MHz / (19 * 2^32) * ndiv[range] * 133.
//   Wait status: 0x10 (waiting at end) when the PG runs with host exit (reg 30 bit 7) set: the simulated program
//   reaches its exit at once. Else 0.
//   Sync capture (reg 84): the sync pulse train, a rising edge every 128 bits at the same place on both channels,
//   on channel 0 always and on channel 1 when it is looped back (bit 1) or comes from the cabled instrument;
//   a rising bit 4 moves to the next capture word, a rising bit 2 (capture) starts again from word 0.
//   Insert status (latched until reset by reg 67 bit 5): bit 0 insertion code seen, whenever the PG runs (the
//   simulated program reaches an insertion point at once); bit 1 inserted, when insertion is enabled (bit 0) in a
//   running PG or forced (bit 7).
//   DUT: a simulated DUT answers each PG start (reg 30 bit 0 rising) made with the DUT response FIFO enabled
//   (reg 68 bit 3) with the words of DutWords, taken from the environment variable DPHYGEN_SIM_DUT_RESP
//   (comma-separated, decimal or 0x hex, e.g. "0x21,0x5"). Unset: no DUT answers and the FIFO stays empty.
//   EEPROM: 2048 bytes holding the rev B default calibration of DPhyInstEEPROMData, in the layout
//   ReadEEPROMData reads; written through the reg 4 bit 29 strobe with the byte in reg 74.
//   The last SOF chunk (a new FPGA configuration) resets the FPGA registers to power-on values; memories keep
//   their contents.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CyUSB
{
    public class SimDevice
    {
        private static Dictionary<int, SimDevice> s_devices = new Dictionary<int, SimDevice>();

        /// <summary>
        /// The simulated instrument with this serial number, made on first use and kept for the life of the
        /// process, so its contents survive a new device list or a reconnect.
        /// </summary>
        public static SimDevice Get(int serial)
        {
            lock (s_devices)
            {
                SimDevice dev;
                if (!s_devices.TryGetValue(serial, out dev))
                {
                    dev = new SimDevice(serial);
                    s_devices[serial] = dev;
                }
                return dev;
            }
        }

        /// <summary>
        /// The simulated instrument with this serial number, or null if none has been listed.
        /// </summary>
        public static SimDevice Find(int serial)
        {
            lock (s_devices)
            {
                SimDevice dev;
                s_devices.TryGetValue(serial, out dev);
                return dev;
            }
        }

        private static readonly int[] NDIV = { 32, 32, 32, 40, 40, 40, 40, 50, 50, 50, 50, 50, 50 };

        public readonly int Serial;
        public readonly uint[] Regs = new uint[256];     // FPGA registers as last written
        public readonly byte[] Pld = new byte[16];
        public readonly byte[] Eeprom = new byte[2048];
        public double SerialClockHz;                     // serial clock worked out from the PLL registers
        public List<int> DutWords = new List<int>();     // what the simulated DUT sends back on each PG start
        public bool CrossCabled;                         // joined to another instrument by the cross cable

        private Dictionary<int, List<byte>> m_rams = new Dictionary<int, List<byte>>();
        private Dictionary<int, List<byte>> m_flash = new Dictionary<int, List<byte>>();
        private List<byte> m_ddr = new List<byte>();
        private List<byte> m_sof = new List<byte>();
        private byte[] m_reply;

        private uint m_ddsWord;
        private int m_ramPtr;
        private long m_ddrWrAddr;
        private long m_ddrWrLeft;
        private long m_ddrRdAddr;
        private uint[] m_clkCnt = new uint[16];
        private Stopwatch m_gate = new Stopwatch();
        private int m_insertStatus;
        private uint m_ioExp;
        private Queue<int> m_dutFifo = new Queue<int>();
        private int m_syncWord;

        private SimDevice(int serial)
        {
            Serial = serial;
            Pld[3] = 0x12;
            Pld[7] = 163;
            for (int i = 0; i < Eeprom.Length; i++)
                Eeprom[i] = 0xFF;
            WriteDefaultCal();
            foreach (string item in (Environment.GetEnvironmentVariable("DPHYGEN_SIM_DUT_RESP") ?? "").Split(','))
            {
                string s = item.Trim();
                int word;
                if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ?
                    int.TryParse(s.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out word) :
                    int.TryParse(s, out word))
                    DutWords.Add(word & 0xFFFF);
            }
        }

        public bool Running { get { return (Regs[30] & 1) != 0; } }

        /// <summary>
        /// Copy of what memory ramID holds (21 = sequence table, 15 = insert block memory).
        /// </summary>
        public byte[] Ram(int ramID)
        {
            lock (this)
            {
                List<byte> mem;
                return m_rams.TryGetValue(ramID, out mem) ? mem.ToArray() : new byte[0];
            }
        }

        /// <summary>
        /// len bytes of DDR program memory from addr; bytes never written read 0.
        /// </summary>
        public byte[] Ddr(long addr, int len)
        {
            lock (this)
            {
                byte[] data = new byte[len];
                CopyOut(m_ddr, addr, data, 0, len, 0);
                return data;
            }
        }

        internal void HandleFrame(byte[] buf, int len)
        {
            lock (this)
            {
                byte[] data = null;
                int status;
                if (len < 12)
                    status = -108;
                else
                {
                    int cmd = buf[0];
                    int flags = buf[1];
                    long addr = BitConverter.ToUInt32(buf, 4);
                    int cnt = BitConverter.ToInt32(buf, 8);
                    bool isWrite = cmd == 1 || cmd == 3 || cmd == 6 || cmd == 8;
                    if (cnt < 0 || (isWrite && len < 12 + cnt))
                        status = -108;
                    else
                    {
                        if (!isWrite)
                            data = new byte[cnt];
                        status = Execute(cmd, flags, addr, cnt, buf, data);
                    }
                }
                int replyLen = 4 + (status == 0 && data != null ? data.Length : 0);
                m_reply = new byte[replyLen];
                Array.Copy(BitConverter.GetBytes(status), m_reply, 4);
                if (replyLen > 4)
                    Array.Copy(data, 0, m_reply, 4, data.Length);
            }
        }

        internal bool TakeReply(byte[] buf, ref int len)
        {
            lock (this)
            {
                if (m_reply == null)
                {
                    len = 0;
                    return false;
                }
                len = Math.Min(len, m_reply.Length);
                Array.Copy(m_reply, buf, len);
                m_reply = null;
                return true;
            }
        }

        // wr holds the request frame (data from byte 12); rd receives read data.
        private int Execute(int cmd, int flags, long addr, int cnt, byte[] wr, byte[] rd)
        {
            switch (cmd)
            {
                case 1:
                case 2:
                    if ((Pld[8] & 1) == 0)
                        return -110;
                    if (addr < 256)
                    {
                        if ((cnt & 3) != 0 || addr + cnt / 4 > 256)
                            return -108;
                        for (int i = 0; i < cnt / 4; i++)
                        {
                            if (cmd == 1)
                                WriteReg((int)addr + i, BitConverter.ToUInt32(wr, 12 + 4 * i));
                            else
                                Array.Copy(BitConverter.GetBytes(ReadReg((int)addr + i)), 0, rd, 4 * i, 4);
                        }
                        return 0;
                    }
                    if ((addr & 0xFFFFFF) != 0)
                        return -108;
                    return cmd == 1 ? WriteWindow((int)(addr >> 24), wr, cnt) : ReadWindow((int)(addr >> 24), rd);
                case 3:
                    if (addr >= Pld.Length || cnt != 1)
                        return -108;
                    Pld[addr] = wr[12];
                    return 0;
                case 4:
                    if (addr >= Pld.Length || cnt != 1)
                        return -108;
                    rd[0] = Pld[addr];
                    return 0;
                case 5:
                    m_flash[(int)(addr >> 24)] = new List<byte>();
                    return 0;
                case 6:
                case 7:
                {
                    List<byte> slot;
                    if (!m_flash.TryGetValue((int)(addr >> 24), out slot))
                    {
                        slot = new List<byte>();
                        m_flash[(int)(addr >> 24)] = slot;
                    }
                    if (cmd == 6)
                        CopyIn(slot, addr & 0xFFFFFF, wr, 12, cnt, 0xFF);
                    else
                        CopyOut(slot, addr & 0xFFFFFF, rd, 0, cnt, 0xFF);
                    return 0;
                }
                case 8:
                    if (addr == 0)
                        m_sof.Clear();
                    if (addr != m_sof.Count)
                        return -108;
                    for (int i = 0; i < cnt; i++)
                        m_sof.Add(wr[12 + i]);
                    if ((flags & 2) != 0)
                        ResetFPGA();
                    return 0;
            }
            return -1;
        }

        private int WriteWindow(int ramID, byte[] wr, int cnt)
        {
            if (ramID == 25)
                return -108;
            if (ramID == 24)
            {
                if (m_ddrWrLeft == 0)
                {
                    if (cnt != 8)
                        return -108;
                    m_ddrWrAddr = BitConverter.ToUInt32(wr, 12);
                    m_ddrWrLeft = BitConverter.ToUInt32(wr, 16);
                    return 0;
                }
                int n = (int)Math.Min(cnt, m_ddrWrLeft);
                CopyIn(m_ddr, m_ddrWrAddr, wr, 12, n, 0);
                m_ddrWrAddr += n;
                m_ddrWrLeft -= n;
                return 0;
            }
            List<byte> mem;
            if (!m_rams.TryGetValue(ramID, out mem))
            {
                mem = new List<byte>();
                m_rams[ramID] = mem;
            }
            CopyIn(mem, m_ramPtr, wr, 12, cnt, 0);
            m_ramPtr += cnt;
            return 0;
        }

        private int ReadWindow(int ramID, byte[] rd)
        {
            if (ramID == 24)
                return -108;
            if (ramID == 25)
            {
                CopyOut(m_ddr, m_ddrRdAddr, rd, 0, rd.Length, 0);
                m_ddrRdAddr += rd.Length;
                return 0;
            }
            List<byte> mem;
            if (!m_rams.TryGetValue(ramID, out mem))
                mem = new List<byte>();
            CopyOut(mem, m_ramPtr, rd, 0, rd.Length, 0);
            m_ramPtr += rd.Length;
            return 0;
        }

        private void WriteReg(int inx, uint val)
        {
            uint rise = val & ~Regs[inx];
            uint fall = Regs[inx] & ~val;
            Regs[inx] = val;

            switch (inx)
            {
                case 4:
                    if ((rise & 0x40) != 0)
                        m_ddsWord = Regs[74];
                    if ((rise & 0x20000000) != 0 && Regs[28] < Eeprom.Length)
                        Eeprom[Regs[28]] = (byte)Regs[74];
                    break;
                case 19:
                    if ((rise & 0x200) != 0)
                    {
                        // Records are 20 bytes in the sequence RAM (21) and 32 bytes in the insert memory (15).
                        int ramID = (int)(val & 0xFF);
                        int recSize = ramID == 21 ? 20 : ramID == 15 ? 32 : 4;
                        m_ramPtr = (int)Regs[74] * recSize;
                    }
                    break;
                case 30:
                    if ((rise & 0x1) != 0 && (Regs[68] & 0x8) != 0)
                        DutWords.ForEach(w => m_dutFifo.Enqueue(w));
                    break;
                case 35:
                    if ((rise & 0x1) != 0)
                        m_ddrWrLeft = 0;
                    if ((rise & 0x4) != 0)
                        m_ddrRdAddr = Regs[36];
                    break;
                case 53:
                    if ((rise & 0x1) != 0)
                        m_gate.Restart();
                    if ((fall & 0x1) != 0)
                    {
                        double t = m_gate.Elapsed.TotalSeconds;
                        m_clkCnt[0] = m_clkCnt[15] = (uint)(40e6 * t);
                        m_clkCnt[1] = (uint)(SerialClockHz / 32 * t);
                    }
                    break;
                case 60:
                    if ((rise & 0x100) != 0)
                    {
                        int range = (int)(val & 0xF);
                        SerialClockHz = range < NDIV.Length ?
                            m_ddsWord * 200e6 / (19.0 * 4294967296.0) * NDIV[range] * 133 : 0;
                    }
                    break;
                case 67:
                    if ((rise & 0x80) != 0)
                        m_insertStatus |= 2;
                    if ((rise & 0x20) != 0)
                        m_insertStatus = 0;
                    break;
                case 68:
                    if ((rise & 0x4) != 0)
                        m_dutFifo.Clear();
                    if ((rise & 0x1) != 0 && m_dutFifo.Count > 0)
                        m_dutFifo.Dequeue();
                    break;
                case 84:
                    if ((rise & 0x4) != 0)
                        m_syncWord = 0;
                    if ((rise & 0x10) != 0)
                        m_syncWord++;
                    break;
                case 88:
                    if ((rise & 0x10000) != 0)
                        m_ioExp = val & 0xFFFF;
                    break;
            }
        }

        private uint ReadReg(int inx)
        {
            switch (inx)
            {
                case 128: return 0xC182B9A3;
                case 129: return 0x23;
                case 134: return (SerialClockHz > 0 ? 1u : 0) | (Running ? 0x8u : 0x4u) | (CrossCabled ? 0x10000u : 0);
                case 160: return 0x5F;
                case 162: return (m_ddrWrLeft == 0 ? 0x40u : 0) | ((Regs[33] & 2) != 0 ? 0x100u : 0);
            }
            if (inx < 140 || inx >= 150)
                return Regs[inx];

            int i = inx - 140;
            if ((Regs[53] & 0x8) != 0)
                return i == 0 ? m_clkCnt[(Regs[53] >> 5) & 0xF] : 0;
            if ((Regs[35] & 0x8) != 0)
                return i == 0 ? 0x06u : 0;
            if ((Regs[68] & 0x2) != 0)
                return i == 0 ? (uint)(m_dutFifo.Count << 16 | (m_dutFifo.Count > 0 ? m_dutFifo.Peek() : 0)) : 0;
            if ((Regs[4] & 0x10000000) != 0)
                return i == 0 && Regs[28] < Eeprom.Length ? Eeprom[Regs[28]] : 0u;
            if ((Regs[65] & 0x1000000) != 0)
                return i == 0 && Running && (Regs[30] & 0x80) != 0 ? 0x10u : 0;
            if ((Regs[67] & 0x40) != 0)
            {
                if (Running)
                    m_insertStatus |= (Regs[67] & 1) != 0 ? 3 : 1;
                return i == 0 ? (uint)m_insertStatus : 0;
            }
            if ((Regs[88] & 0x20000) != 0)
                return i == 0 ? m_ioExp : 0;
            if ((Regs[84] & 0x20) != 0)
                return (i == 0 || (i == 1 && ((Regs[84] & 0x2) != 0 || CrossCabled))) && m_syncWord % 4 == 1 ? 0xFFFFu : 0;
            return 0;
        }

        private void ResetFPGA()
        {
            Array.Clear(Regs, 0, Regs.Length);
            m_ddsWord = 0;
            SerialClockHz = 0;
            m_ddrWrLeft = 0;
            m_insertStatus = 0;
            m_ioExp = 0;
            m_dutFifo.Clear();
            Array.Clear(m_clkCnt, 0, m_clkCnt.Length);
        }

        // Rev B defaults of DPhyInstEEPROMData, per lane: 15 amplitude points, 4 offsets, min and max delay,
        // 13 step-gain points, each a little-endian 16-bit value.
        private void WriteDefaultCal()
        {
            int[] amp = { 633, 614, 577, 530, 482, 429, 377, 325, 270, 213, 161, 107, 66, 35, 16 };
            int[] off = { -200, 0, 385, 0 };
            int addr = 0;
            for (int lane = 0; lane < 5; lane++)
            {
                List<int> vals = new List<int>(amp);
                vals.AddRange(off);
                vals.Add(0);
                vals.Add(5000);
                for (int i = 0; i < 13; i++)
                    vals.Add((int)(120 * Math.Pow(10, (-2 + i) / 20.0)));
                foreach (int v in vals)
                {
                    Eeprom[addr++] = (byte)v;
                    Eeprom[addr++] = (byte)(v >> 8);
                }
            }
        }

        private static void CopyIn(List<byte> mem, long addr, byte[] src, int srcOff, int cnt, byte fill)
        {
            if (addr == mem.Count)
            {
                mem.AddRange(new ArraySegment<byte>(src, srcOff, cnt));
                return;
            }
            while (mem.Count < addr + cnt)
                mem.Add(fill);
            for (int i = 0; i < cnt; i++)
                mem[(int)addr + i] = src[srcOff + i];
        }

        private static void CopyOut(List<byte> mem, long addr, byte[] dst, int dstOff, int cnt, byte fill)
        {
            for (int i = 0; i < cnt; i++)
                dst[dstOff + i] = addr + i < mem.Count ? mem[(int)addr + i] : fill;
        }
    }
}
