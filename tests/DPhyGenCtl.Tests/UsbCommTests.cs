using System;
using BelriTia;
using CyUSB;
using DPhyGen;
using Xunit;

namespace DPhyGenCtl.Tests
{
    // Drives the register and download paths against the simulated instrument of the CyUSB stand-in.
    public class UsbCommTests
    {
        private static PELNOFENComm Connect(int serial)
        {
            Environment.SetEnvironmentVariable(USBDeviceList.SERIALS_ENV, serial.ToString());
            PELNOFENComm comm = new PELNOFENComm();
            Assert.Contains(serial, comm.FindDeviceIDs(34678, 21559, -1));
            Assert.Equal(0, comm.Open(34678, 21559, serial));
            Assert.Equal(0, comm.InitComm(false, false, ""));
            return comm;
        }

        [Fact]
        public void RegisterWrittenAndReadBack()
        {
            PELNOFENComm comm = Connect(4101);
            Assert.Equal(0, comm.SetReg(47, 0x5A5A1234L));
            uint val = 0;
            Assert.Equal(0, comm.GetReg(47, ref val));
            Assert.Equal(0x5A5A1234u, val);
            Assert.Equal(0x5A5A1234u, SimDevice.Find(4101).Regs[47]);
            float ver = 0;
            Assert.Equal(0, comm.GetFPGAVersion(0, ref ver));
            Assert.Equal(0, comm.CheckFPGAMagicNumber(0));
            comm.Close();
        }

        [Fact]
        public void DownloadRecordsWhatInstBuilt()
        {
            PELNOFENComm comm = Connect(4102);
            G.m_serNum = 4102;
            try
            {
                DPhyGenInst inst = new DPhyGenInst(comm);
                inst.InitCompile();
                byte[] a = new byte[128], b = new byte[192];
                new Random(3).NextBytes(a);
                new Random(4).NextBytes(b);
                Assert.Equal(0, inst.DefineBlock("A", a, a.Length));
                Assert.Equal(0, inst.DefineBlock("B", b, b.Length));
                Assert.Equal(0, inst.CompileSeqLine("L0", "A"));
                Assert.Equal(0, inst.CompileSeqLine("L1", "B", 3, 0));
                Assert.Equal(0, inst.Download());
                Assert.Equal(0, inst.WriteSeq());

                SimDevice dev = SimDevice.Find(4102);
                foreach (DDRBlock block in inst.m_blocks)
                    Assert.Equal(block.m_data, dev.Ddr(block.m_addr, block.m_byteLen));
                // WriteSeq's 20-byte records: word 0 = block address / 64 | length / 64 << 28 | loop count << 56.
                byte[] seq = dev.Ram(21);
                Assert.Equal(40, seq.Length);
                Assert.Equal(0L | 2L << 28, BitConverter.ToInt64(seq, 0));
                Assert.Equal(2L | 3L << 28 | 3L << 56, BitConverter.ToInt64(seq, 20));
            }
            finally
            {
                G.m_serNum = 0;
                comm.Close();
            }
        }
    }
}
