/*
 * Lets the user pick an RPC port and an instrument, by serial number, among devices matching a
 * vendor and product ID. Scan fills comboBox1 and m_devIDs in step, so an item's index gives its
 * serial number. A unit is listed only if its semaphore is free, tested by acquiring and at once
 * releasing it. OK checks the chosen unit the same way, stores port and serial number in the
 * public fields and clears m_canceled, and the caller reads those fields after the dialog closes.
 */
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

#pragma warning disable CA1416

using BelriTia;


namespace DPhyGen
{
    public class SyncWithSlaveDlg : Form
    {
        public int m_VID;
        public int m_PID;
        public int m_port;
        public int m_serNum;
        /// <summary>
        /// Stays true unless OK succeeds, so closing by Cancel reports a cancel.
        /// </summary>
        public bool m_canceled = true;
        public ArrayList m_devIDs = new ArrayList();
        public BelriTia.PELNOFENCommSupport m_commSupport;

        private IContainer components;
        private Button cancelButton;
        private ComboBox comboBox1;
        private Label label1;
        private Button OKButton;
        private Button ScanButton;
        private TextBox RPCPortTB;
        private Label label2;

        public SyncWithSlaveDlg(int VID, int PID, int port, int serNum)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            m_VID = VID;
            m_PID = PID;
            m_port = port;
            m_serNum = serNum;
            m_commSupport = G.m_commSupport;
            ScanButton.Enabled = true;
            comboBox1.Enabled = true;
            // Scanning here fills the list before the dialog is shown.
            RPCPortTB.Text = port.ToString();Scan();
            ColorMgr.UpdateColors(this);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Returns false for a unit whose semaphore this process already holds, as well as for one
        /// held elsewhere; the acquire is only a probe and is released at once.
        /// </summary>
        public bool ValidateSerNum(int serNum)
        {
            if (m_commSupport.HaveSema(serNum)) return false;
            if (!m_commSupport.AcquireSema(serNum)) return false;
            m_commSupport.ReleaseSema(serNum); return true;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            if (!Util.ParseInt(RPCPortTB.Text, 0, ref m_port)) { MsgBox.OK("Can't parse RPC Port as integer (" + RPCPortTB.Text + ")"); return; }

            // The index maps to a serial number because both lists are filled in step; the Offline
            // entry gives 0, which skips the semaphore check below.
            int serNum  = (int)m_devIDs[comboBox1.SelectedIndex];
            if (serNum > 0 && !ValidateSerNum(serNum)) 
            {
                MsgBox.OK("Can't acquire semaphore for serial number " + serNum.ToString() + ".  Please select another instrument.", "Semaphore Acquisition Error");
                return;
            }
            m_serNum = serNum;
                   
            m_canceled = false;
            Close();
        }

        private void ScanButton_Click(object sender, EventArgs e)
        {
            Scan();
        }
        private void Scan()
        {
            Scan(m_commSupport, m_VID, m_PID, false, comboBox1, m_devIDs);
        }
        /// <summary>
        /// Also serves ConnectDlg, which sets showCurrent to list the unit this process holds.
        /// </summary>
        public static void Scan(BelriTia.PELNOFENCommSupport m_commSupport, int m_VID, int m_PID, bool showCurrent, ComboBox comboBox1, IList m_devIDs)
        {
            m_devIDs.Clear();
            comboBox1.Items.Clear();

            List<int> devIDs = m_commSupport.m_pelnofenComm.FindDeviceIDs(m_VID, m_PID, -1);
            string devStr;
            foreach (int serNum in devIDs) {
                // Units held by this process are kept only when showCurrent is set; otherwise they
                // are skipped like units in use.
                if (m_commSupport.HaveSema(serNum)) { devStr = serNum.ToString() + " (current)"; if (!showCurrent) continue; }
                else
                {
                    if (m_commSupport.AcquireSema(serNum)) 
                    {
                        devStr = serNum.ToString();
                        m_commSupport.ReleaseSema(serNum);
                    }
                    else 
                    { 
                        devStr = serNum.ToString() + " (in use)"; 
                        continue; 
                    }
                }
                comboBox1.Items.Add(devStr);
                m_devIDs.Add(serNum);
            }
            // Offline is always appended last, so the list is never empty and index 0 is valid;
            // with no free unit, Offline is selected.
            comboBox1.Items.Add("Offline"); m_devIDs.Add(0);
            comboBox1.SelectedIndex = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            cancelButton = new Button();
            comboBox1 = new ComboBox();
            label1 = new Label();
            OKButton = new Button();
            ScanButton = new Button();
            RPCPortTB = new TextBox();
            label2 = new Label();
            SuspendLayout();
            // 
            // cancelButton
            // 
            cancelButton.Location = new Point(114, 155);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(69, 46);
            cancelButton.TabIndex = 4;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new EventHandler(cancelButton_Click);
            // 
            // comboBox1
            // 
            comboBox1.FormattingEnabled = true;
            comboBox1.Location = new Point(18, 103);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(101, 23);
            comboBox1.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(17, 82);
            label1.Name = "label1";
            label1.Size = new Size(110, 15);
            label1.TabIndex = 3;
            label1.Text = "Instrument Serial #";
            // 
            // OKButton
            // 
            OKButton.Location = new Point(27, 155);
            OKButton.Name = "OKButton";
            OKButton.Size = new Size(69, 46);
            OKButton.TabIndex = 3;
            OKButton.Text = "OK";
            OKButton.UseVisualStyleBackColor = true;
            OKButton.Click += new EventHandler(OKButton_Click);
            // 
            // ScanButton
            // 
            ScanButton.Location = new Point(127, 103);
            ScanButton.Name = "ScanButton";
            ScanButton.Size = new Size(63, 28);
            ScanButton.TabIndex = 2;
            ScanButton.Text = "Scan";
            ScanButton.UseVisualStyleBackColor = true;
            ScanButton.Click += new EventHandler(ScanButton_Click);
            // 
            // RPCPortTB
            // 
            RPCPortTB.Location = new Point(18, 40);
            RPCPortTB.Name = "RPCPortTB";
            RPCPortTB.Size = new Size(80, 21);
            RPCPortTB.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(17, 20);
            label2.Name = "label2";
            label2.Size = new Size(57, 15);
            label2.TabIndex = 6;
            label2.Text = "RPC Port";
            // 
            // SyncWithSlaveDlg
            // 
            AutoScaleMode = AutoScaleMode.None;
            BackColor = SystemColors.Control;
            ClientSize = new Size(217, 229);
            ControlBox = false;
            Controls.Add(ScanButton);
            Controls.Add(comboBox1);
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(RPCPortTB);
            Controls.Add(cancelButton);
            Controls.Add(OKButton);
            Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel);
            MinimizeBox = false;
            Name = "SyncWithSlaveDlg";
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Slave Sync Dialog";
            ResumeLayout(false);
            PerformLayout();
        }

    }
}
