// Stand-in for the outside CyUSB library (USB access to Cypress FX2/FX3 devices). It is a plain stand-in written
// from its only caller, BelriTia/USBIO.cs, and has only the members that file uses. It drives no USB hardware:
// the devices it lists are simulated instruments (SimDevice.cs).
//
// Setting: environment variable DPHYGEN_SIM_SERIALS = comma-separated serial numbers (1..65535), e.g. "1234" or
// "1234,1235". Each serial becomes one simulated instrument with VendorID 0x8776, ProductID 0x5437 and
// BcdDevice = serial; two or more listed together count as joined by the master/slave cross cable. With the
// variable unset or empty the device list is empty, so the program runs offline as with no instrument plugged in. The variable is read when a USBDeviceList is built and by USBDeviceList.Add().
// A second variable, DPHYGEN_SIM_DUT_RESP, gives the words a simulated DUT answers with (see SimDevice.cs).
//
// Tests and people reach the simulated instruments, with their registers and memories, through
// SimDevice.Find(serial).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace CyUSB
{
    public delegate void App_PnP_Callback(IntPtr pnpEvent, IntPtr hRemovedDevice);

    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 1;
        // Windows device-change event codes, as handed to the PnP callback.
        public static readonly IntPtr DBT_DEVICEARRIVAL = (IntPtr)0x8000;
        public static readonly IntPtr DBT_DEVICEREMOVECOMPLETE = (IntPtr)0x8004;
    }

    public enum FX3_FWDWNLOAD_MEDIA_TYPE
    {
        RAM
    }

    public enum FX3_FWDWNLOAD_ERROR_CODE
    {
        SUCCESS,
        FAILED
    }

    /// <summary>
    /// The simulated instruments named by DPHYGEN_SIM_SERIALS. The callback is never called: simulated
    /// instruments are not plugged or unplugged.
    /// </summary>
    public class USBDeviceList : IEnumerable, IDisposable
    {
        public const string SERIALS_ENV = "DPHYGEN_SIM_SERIALS";

        private List<CyUSBDevice> m_devices = new List<CyUSBDevice>();

        public USBDeviceList(byte deviceMask, App_PnP_Callback pnpCallback)
        {
            Add();
        }

        /// <summary>
        /// Adds the listed instruments that are not in the list yet.
        /// </summary>
        public void Add()
        {
            string setting = Environment.GetEnvironmentVariable(SERIALS_ENV) ?? "";
            List<int> serials = new List<int>();
            foreach (string item in setting.Split(','))
            {
                int serial;
                if (int.TryParse(item.Trim(), out serial) && serial >= 1 && serial <= 0xFFFF && !serials.Contains(serial))
                    serials.Add(serial);
            }
            foreach (int serial in serials)
            {
                // instruments listed together are cabled to each other (master/slave cross cable)
                SimDevice.Get(serial).CrossCabled = serials.Count > 1;
                if (!m_devices.Exists(d => d.BcdDevice == serial))
                    m_devices.Add(new CyFX3Device(SimDevice.Get(serial)));
            }
        }

        public void Remove(IntPtr hDevice)
        {
            m_devices.RemoveAll(d => d.Handle == hDevice);
        }

        public void Dispose()
        {
            m_devices.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return m_devices.GetEnumerator();
        }
    }

    public class CyUSBDevice
    {
        internal SimDevice m_sim;
        private CyBulkEndPoint m_outEP;
        private CyBulkEndPoint m_inEP;

        internal CyUSBDevice(SimDevice sim)
        {
            m_sim = sim;
            m_outEP = new CyBulkEndPoint(sim, false);
            m_inEP = new CyBulkEndPoint(sim, true);
        }

        public ushort VendorID { get { return 0x8776; } }
        public ushort ProductID { get { return 0x5437; } }
        public ushort BcdDevice { get { return (ushort)m_sim.Serial; } }
        // The simulated instrument sits on a USB 3 port, so it is not a USB 2 high-speed device.
        public bool bHighSpeed { get { return false; } }

        internal IntPtr Handle { get { return (IntPtr)m_sim.Serial; } }

        /// <summary>
        /// 0x01 is the bulk OUT endpoint and 0x81 the bulk IN endpoint; other addresses give null.
        /// </summary>
        public CyBulkEndPoint EndPointOf(byte addr)
        {
            if (addr == 0x01) return m_outEP;
            if (addr == 0x81) return m_inEP;
            return null;
        }
    }

    public class CyFX2Device : CyUSBDevice
    {
        internal CyFX2Device(SimDevice sim) : base(sim) { }

        /// <summary>
        /// Reads the .iic file; the simulated boot EEPROM keeps nothing of it.
        /// </summary>
        public bool LoadEEPROM(string fileName)
        {
            try
            {
                File.ReadAllBytes(fileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class CyFX3Device : CyFX2Device
    {
        internal CyFX3Device(SimDevice sim) : base(sim) { }

        /// <summary>
        /// Reads the boot image; the simulated controller keeps nothing of it.
        /// </summary>
        public FX3_FWDWNLOAD_ERROR_CODE DownloadFw(string fileName, FX3_FWDWNLOAD_MEDIA_TYPE media)
        {
            try
            {
                File.ReadAllBytes(fileName);
                return FX3_FWDWNLOAD_ERROR_CODE.SUCCESS;
            }
            catch (Exception)
            {
                return FX3_FWDWNLOAD_ERROR_CODE.FAILED;
            }
        }
    }

    /// <summary>
    /// An OUT transfer hands one request frame to the simulated instrument; an IN transfer takes its reply.
    /// </summary>
    public class CyBulkEndPoint
    {
        private SimDevice m_sim;
        private bool m_in;

        public uint TimeOut;
        public int XferSize;

        internal CyBulkEndPoint(SimDevice sim, bool isIn)
        {
            m_sim = sim;
            m_in = isIn;
        }

        /// <summary>
        /// Returns false, with len set to 0, when an IN transfer finds no reply waiting (a timeout).
        /// </summary>
        public bool XferData(ref byte[] buf, ref int len)
        {
            if (m_in)
                return m_sim.TakeReply(buf, ref len);

            m_sim.HandleFrame(buf, len);
            return true;
        }
    }
}
