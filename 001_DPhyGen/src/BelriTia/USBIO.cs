using System;
using System.Collections.Generic;
using System.Linq;
using CyUSB;
using System.Collections;

namespace BelriTia
{
    /// <summary>
    /// Wraps one CyUSB device list and at most one open device. A serial number of 0 in m_nSerNum
    /// means no device is open.
    /// </summary>
    public class USBIO
    {

    // these members are specific to the USB driver
    private App_PnP_Callback m_EvHandler;
    private CyUSBDevice      m_USBDevice;   /* USBDevice object for accessing the C3 device */
    private USBDeviceList    m_USBDevList;/* List of Cypress devices connected to the system */
    private CyBulkEndPoint   m_USBOutEP;    /* NOTE: needed to access the associated USB endpoint */
    private CyBulkEndPoint   m_USBInEP;     /* NOTE: needed to access the associated USB endpoint */
    private int m_nVID;
    private int m_nPID;
    private int m_nSerNum;
    private bool m_isUSB2;                    /* True if USB2, else USB3 */
    private bool m_bDevPresent;
    private bool m_bDevRecon;	      /* TRUE on unplug event, FALSE when operating */


        public int SerNum { get{return m_nSerNum;} }
        public bool DevPresent { get { return m_bDevPresent; } }
        public bool DevRecon { get { return m_bDevRecon; } set { m_bDevRecon = value; } }
        public bool IsUSB2 { get { return m_isUSB2; } }


        /// <summary>
        /// Constructor for the USBIO class. Initializes the CyUSB device objects and hooks the connect/disconnect events
        /// </summary>
        public USBIO()
        {
            try
            {
                m_EvHandler = new App_PnP_Callback(PnP_Event_Handler);
                m_USBDevList = new USBDeviceList(CyConst.DEVICES_CYUSB, m_EvHandler);
            }
            catch { }
        }

        ~USBIO()
        {
            if (m_USBDevList != null)
                m_USBDevList.Dispose();
        }
        /// <summary>
        /// Handler for Plug and Play events in USB. Removes devices from the list when needed and sets DevReconnect to true if device was reconnected
        /// </summary>
        /// <param name="pnpEvent">Event being passed</param>
        /// <param name="hRemovedDevice">Handle of device that is being reset or removed</param>
        private void PnP_Event_Handler(IntPtr pnpEvent, IntPtr hRemovedDevice)
        {
            bool dev_present = false;

            if (pnpEvent.Equals(CyConst.DBT_DEVICEREMOVECOMPLETE))
            {
                m_USBDevList.Remove(hRemovedDevice);
            }

            if (pnpEvent.Equals(CyConst.DBT_DEVICEARRIVAL))
            {
                m_USBDevList.Add();
            }

            // Evaluate the presence and reconnect status of the device
            dev_present = (FindDevices(m_nVID, m_nPID, m_nSerNum).Count > 0);
            // The reconnect flag is set only on an absent-to-present transition, and cleared only
            // by Open or the DevRecon setter. Write and Read refuse with -101 while it is set.
            m_bDevRecon |= (!m_bDevPresent) & dev_present;		/* Set the reconnect flag on device 'plug-in' transition */
            m_bDevPresent = dev_present;
        }

        /// <summary>
        /// Throughout this class the "serial number" is the device's BcdDevice value. Anything that
        /// is not a CyUSBDevice gives 0, which Open treats as "open nothing".
        /// </summary>
        public static int GetSerNum(Object dev)
        {
            if (dev is CyUSBDevice)
            {
                return ((CyUSBDevice)dev).BcdDevice;
            }
            else
            {
                return 0;
            }

        }

        public ArrayList FindDevices(int p_nVID, int p_nPID, int p_nSerNum)
        {
            ArrayList objDev = new System.Collections.ArrayList();
            /* Clear the appropriate array list */
            objDev.Clear();
            foreach (CyUSBDevice dev in m_USBDevList)
            {
                // A value of -1 for VID, PID or serial number matches any device. Matches are
                // returned in device-list order.
                if (p_nVID == -1 || (dev.VendorID == p_nVID))
                {
                    if (p_nPID == -1 || (dev.ProductID == p_nPID))
                    {
                        if ((p_nSerNum == -1) || (dev.BcdDevice == p_nSerNum))
                        {
                            objDev.Add(dev);
                        }
                    }
                }
            }
            return objDev;
        }

        public List<int> FindDeviceIDs(int p_nVID, int p_nPID, int p_nSerNum)
        {
            List<int> objDevIDs = new List<int>();
            /* Clear the appropriate array list */
            objDevIDs.Clear();
            foreach (CyUSBDevice dev in m_USBDevList)
            {
                if (p_nVID == -1 || (dev.VendorID == p_nVID))
                {
                    if (p_nPID == -1 || (dev.ProductID == p_nPID))
                    {
                        if ((p_nSerNum == -1) || (dev.BcdDevice == p_nSerNum))
                        {
                            // Returns BcdDevice values, so two devices sharing one value give a
                            // duplicate entry.
                            objDevIDs.Add(dev.BcdDevice);
                        }
                    }
                }
            }
            return objDevIDs;
        }

        /// <summary>
        /// Downloads the boot image into the RAM of the first matching FX3 device and
        /// rebuilds the device list once the device has renumerated.
        /// </summary>
        public int OpenAndRenumerate(int p_nVID, int p_nPID, int p_nSerNum, string bootImageFn)
        {

            // m_nSerNum > 0 means a device is open; it is closed first so its endpoints are not
            // reused.
            if (m_nSerNum > 0)
            {
                Close();
            }

            ArrayList devices = FindDevices(p_nVID, p_nPID, p_nSerNum);
            if (devices.Count == 0)
            {
                // -100 means no matching device; -1 means the firmware download failed.
                return -100;
            }
            CyFX3Device obj = (devices[0] as CyUSBDevice) as CyFX3Device;
            if (obj.DownloadFw(bootImageFn, FX3_FWDWNLOAD_MEDIA_TYPE.RAM) != FX3_FWDWNLOAD_ERROR_CODE.SUCCESS)
            {
                return -1;
            }

            // After a RAM download the device renumerates. The wait gives it time to reappear
            // before the list is rebuilt with the same PnP handler.
            Util.Sleep(2000);

            if (m_USBDevList != null)
                m_USBDevList.Dispose();
            m_USBDevList = new USBDeviceList(CyConst.DEVICES_CYUSB, m_EvHandler);
            return 0;
        }

        /// <summary>
        /// Opens the first device matching the given VID, PID and serial number and
        /// sets up its bulk in/out endpoints.
        /// </summary>
        public int Open(int p_nVID, int p_nPID, int p_nSerNum)
        {
            if (m_nSerNum > 0)
            {
                Close();
            }

            // A serial number of 0 only closes the current device and reports success.
            if (p_nSerNum == 0)
            {
                return 0;

            }
            else
            {
                ArrayList devices = FindDevices(p_nVID, p_nPID, p_nSerNum);
                if (devices.Count == 0)
                {
                    return -1;
                }
                m_USBDevice = (devices[0] as CyUSBDevice);

                m_nVID = p_nVID;
                m_nPID = p_nPID;
                // Stores the opened device's own value, so with a -1 wildcard the PnP handler
                // afterwards tracks this one device.
                m_nSerNum = m_USBDevice.BcdDevice;
                m_isUSB2 = m_USBDevice.bHighSpeed;
                p_nSerNum = m_nSerNum;
                m_bDevPresent = true;
                m_bDevRecon = false;

                // USB endpoint addresses: 0x01 is bulk OUT and 0x81 (direction bit 7 set) is bulk
                // IN.
                m_USBOutEP = m_USBDevice.EndPointOf(0x01) as CyBulkEndPoint;
                m_USBInEP = m_USBDevice.EndPointOf(0x81) as CyBulkEndPoint;

                
                /* Set transfer timeout for the device */
                if (m_USBOutEP != null) m_USBOutEP.TimeOut = 3000; //ms
                if (m_USBInEP != null) m_USBInEP.TimeOut = 3000;

                /* Set the Number of Packets per transfer */
                if (m_USBOutEP != null) m_USBOutEP.XferSize = 1024*1024;

            }

            return 0;
        }



	/* Closes the device */
        public int Close()
        {
            // Only drops the references and the serial number; the device list and DevPresent are
            // left unchanged.
            m_nSerNum = 0;
            m_USBInEP = null;
            m_USBOutEP = null;
            m_USBDevice = null;

            return 0;
        }


        private void GetDevEP(out CyBulkEndPoint p_EPIn, out CyBulkEndPoint p_EPOut)
        {
            p_EPIn = m_USBInEP;
            p_EPOut = m_USBOutEP;
        }
	/* Loads an I2C descriptor file (.iic) to the Cypress device EEPROM */
        public int WriteIIC(string iicFileName)
        {
            if (!((CyFX2Device)m_USBDevice).LoadEEPROM(iicFileName))
            {
                return -1;
            }

            return 0;
        }
	/// <summary>
	/// Returns 0 only if all p_nLen bytes were sent. It returns -101 without a device, while a
	/// reconnect is pending, or when the endpoints are missing, and -102 on a failed or short
	/// transfer. The timeout stays set on the endpoint.
	/// </summary>
	protected int Write( byte[] p_aBuf, int p_nLen, int p_nTimeOut )
{
	CyBulkEndPoint EPIn, EPOut;
	int nTotByteCnt = p_nLen;
    if (!DevPresent || DevRecon)
    {
        return -101;
    }
	GetDevEP( out EPIn, out EPOut );
	if( EPIn == null || EPOut == null ) return -101;  // C3 device must have left the chain
	EPOut.TimeOut = (uint)p_nTimeOut;

	if( !EPOut.XferData( ref p_aBuf, ref nTotByteCnt ) || nTotByteCnt != p_nLen ) return -102;   // should have transmitted all bytes
	return 0;
}

	/// <summary>
	/// Returns the number of bytes actually received, which can be less than p_nLen. Error codes
	/// are the same as Write.
	/// </summary>
	protected int Read( byte[] p_aBuf, int p_nLen, int p_nTimeOut )
{
	CyBulkEndPoint EPIn, EPOut;
	int nTotByteCnt = p_nLen;
    if (!DevPresent || DevRecon)
    {
        return -101;
    }
	GetDevEP( out EPIn, out EPOut );
	if( EPIn == null || EPOut == null ) return -101;  // C3 device must have left the chain
	EPIn.TimeOut = (uint)p_nTimeOut;
	if( !EPIn.XferData( ref p_aBuf, ref nTotByteCnt ) ) return -102;
	return nTotByteCnt;
}

    }
}
