using System;
using BelriTia;
using CyUSB;
using Xunit;

namespace DPhyGenCtl.Tests
{
    // Drives the register path against the simulated instrument of the CyUSB stand-in.
    public class UsbCommTests
    {
        [Fact]
        public void RegisterWrittenAndReadBack()
        {
            Environment.SetEnvironmentVariable(USBDeviceList.SERIALS_ENV, "4101");
            PELNOFENComm comm = new PELNOFENComm();
            try
            {
                Assert.Contains(4101, comm.FindDeviceIDs(34678, 21559, -1));
                Assert.Equal(0, comm.Open(34678, 21559, 4101));
                Assert.Equal(0, comm.InitComm(false, false, ""));
                Assert.Equal(0, comm.SetReg(47, 0x5A5A1234L));
                uint val = 0;
                Assert.Equal(0, comm.GetReg(47, ref val));
                Assert.Equal(0x5A5A1234u, val);
                Assert.Equal(0x5A5A1234u, SimDevice.Find(4101).Regs[47]);
                float ver = 0;
                Assert.Equal(0, comm.GetFPGAVersion(0, ref ver));
                Assert.Equal(0, comm.CheckFPGAMagicNumber(0));
            }
            finally
            {
                comm.Close();
                Environment.SetEnvironmentVariable(USBDeviceList.SERIALS_ENV, null);
            }
        }
    }
}
