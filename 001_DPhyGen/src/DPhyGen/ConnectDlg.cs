using System;
using System.Collections.Generic;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Picks the instrument to connect to. The choice is left as the current device of
    /// G.m_commSupport (0 = offline), where MainForm.UpdatePostConnect reads it.
    /// </summary>
    public class ConnectDlg : DlgBase
    {
        public int m_VID;
        public int m_PID;
        public bool m_fwUpdateOnly = false;
        public List<int> m_devIDs = new List<int>();
        public PELNOFENCommSupport m_commSupport;

        private ComboBox DevCB;
        private CheckBox FwUpdateOnlyCheck;

        /// <summary>
        /// allowFwUpdateOnly shows the check box for a connection made only to update firmware.
        /// </summary>
        public ConnectDlg(int VID, int PID, bool allowFwUpdateOnly)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            m_VID = VID;
            m_PID = PID;
            m_commSupport = G.m_commSupport;
            FwUpdateOnlyCheck.Visible = allowFwUpdateOnly;
            Load += new EventHandler(ConnectDlg_Load);
        }

        private void ConnectDlg_Load(object sender, EventArgs e)
        {
            ColorMgr.UpdateColors(this);
            Scan();
        }

        /// <summary>
        /// Makes serNum the current device: it must be found on the bus and its semaphore taken.
        /// Serial 0, or a failure, releases the current devices, which leaves the app offline.
        /// </summary>
        public bool ValidateAndAcquireSerNum(int serNum)
        {
            if (serNum == 0)
            {
                m_commSupport.ReleaseCurDevList(new int[0]);
                return true;
            }
            List<int> devIDs = m_commSupport.m_pelnofenComm.FindDeviceIDs(m_VID, m_PID, -1);
            if (devIDs.Contains(serNum) && m_commSupport.AcquireCurDevList(serNum))
                return true;
            m_commSupport.ReleaseCurDevList(new int[0]);
            return false;
        }

        private void Scan()
        {
            SyncWithSlaveDlg.Scan(m_commSupport, m_VID, m_PID, true, DevCB, m_devIDs);
            int inx = m_devIDs.IndexOf(m_commSupport.GetFirstDev());
            DevCB.SelectedIndex = inx < 0 ? 0 : inx;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            int serNum = m_devIDs[DevCB.SelectedIndex];
            if (!ValidateAndAcquireSerNum(serNum))
            {
                MsgBox.OK("Can't connect to instrument serial #" + serNum.ToString() + ".  Please select another instrument.", "Connection Error");
                Scan();
                return;
            }
            m_fwUpdateOnly = FwUpdateOnlyCheck.Visible && FwUpdateOnlyCheck.Checked && serNum != 0;
            Close();
        }

        private void ScanButton_Click(object sender, EventArgs e)
        {
            Scan();
        }

        private void InitializeComponent()
        {
            BeginLayout();
            AddLabel("Instrument Serial #", 17, 17);
            DevCB = AddComboBox("DevCB", 18, 41, 130);
            AddButton("Scan", "ScanButton", 156, 39, new EventHandler(ScanButton_Click), 63);
            FwUpdateOnlyCheck = AddCheck("Connect for firmware update only", "FwUpdateOnlyCheck", 18, 78);
            AddOKCancel(40, 127, 115, new EventHandler(OKButton_Click), 69, 40);
            EndLayout(240, 172, true, "ConnectDlg", "Connect");
        }
    }
}
