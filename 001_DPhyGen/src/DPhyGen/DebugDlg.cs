using System;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Debug dialog (Ctrl+D with an instrument connected): reads and writes instrument registers
    /// and opens the calibration dialog. It is created once by MainForm, initialized on first use
    /// and only hidden when closed.
    /// </summary>
    public class DebugDlg : Form
    {
        /// <summary>
        /// Last register address and value entered, saved with the app settings.
        /// </summary>
        [Serializable]
        public class DebugState
        {
            public int regAddr = 0;
            public uint regVal = 0;
        }

        public static DebugState m_state = new DebugState();
        public bool m_initialized = false;

        private PELNOFENComm m_comm;
        private MainForm m_mainForm;

        private TextBox RegAddrTB;
        private TextBox RegValTB;
        private Button ReadButton;
        private Button WriteButton;
        private Button CalButton;
        private Button CloseButton;
        private Label StatusLabel;

        public DebugDlg()
        {
            InitializeComponent();
        }

        public void Init(PELNOFENComm comm, MainForm mainForm)
        {
            m_comm = comm;
            m_mainForm = mainForm;
            StartPosition = FormStartPosition.CenterParent;
            RegAddrTB.Text = m_state.regAddr.ToString();
            RegValTB.Text = m_state.regVal.ToString("X8") + "h";
            ColorMgr.UpdateColors(this);
            m_initialized = true;
        }

        private void Status(string msg)
        {
            StatusLabel.Text = msg;
            m_mainForm.Status(msg);
        }

        private bool ParseAddr()
        {
            if (!Util.ParseIntRadix(RegAddrTB.Text, ref m_state.regAddr) || m_state.regAddr < 0)
            {
                Status("Can't parse register address (" + RegAddrTB.Text + ")");
                return false;
            }
            return true;
        }

        private void ReadButton_Click(object sender, EventArgs e)
        {
            if (!ParseAddr()) return;
            uint val = 0;
            int rc = m_comm.GetReg(m_state.regAddr, ref val);
            if (rc < 0)
            {
                Status(ERR.ErrID(rc) + " reading register " + m_state.regAddr.ToString());
                return;
            }
            m_state.regVal = val;
            RegValTB.Text = val.ToString("X8") + "h";
            Status(string.Format("Register {0} = {1:X8}h", m_state.regAddr, val));
        }

        private void WriteButton_Click(object sender, EventArgs e)
        {
            if (!ParseAddr()) return;
            int val = 0;
            if (!Util.ParseIntRadix(RegValTB.Text, ref val))
            {
                Status("Can't parse register value (" + RegValTB.Text + ")");
                return;
            }
            m_state.regVal = (uint)val;
            int rc = m_comm.SetReg(m_state.regAddr, (long)m_state.regVal);
            if (rc < 0)
                Status(ERR.ErrID(rc) + " writing register " + m_state.regAddr.ToString());
            else
                Status(string.Format("Register {0} set to {1:X8}h", m_state.regAddr, m_state.regVal));
        }

        private void CalButton_Click(object sender, EventArgs e)
        {
            DPhyGenInstCalDlg dlg = new DPhyGenInstCalDlg();
            dlg.ShowDialog(this);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closing only hides the dialog, so MainForm can show it again, and gives the status
        /// updates back that MainForm stopped while it is open.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
                G.m_pgForm.EnableStatusUpdate(true);
            }
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel);

            Label label1 = new Label();
            label1.AutoSize = true;
            label1.Location = new Point(15, 18);
            label1.Text = "Register";
            Controls.Add(label1);
            RegAddrTB = new TextBox();
            RegAddrTB.Name = "RegAddrTB";
            RegAddrTB.Location = new Point(80, 15);
            RegAddrTB.Size = new Size(60, 21);
            Controls.Add(RegAddrTB);

            Label label2 = new Label();
            label2.AutoSize = true;
            label2.Location = new Point(15, 48);
            label2.Text = "Value";
            Controls.Add(label2);
            RegValTB = new TextBox();
            RegValTB.Name = "RegValTB";
            RegValTB.Location = new Point(80, 45);
            RegValTB.Size = new Size(100, 21);
            Controls.Add(RegValTB);

            ReadButton = new Button();
            ReadButton.Name = "ReadButton";
            ReadButton.Location = new Point(195, 12);
            ReadButton.Size = new Size(70, 28);
            ReadButton.Text = "Read";
            ReadButton.Click += new EventHandler(ReadButton_Click);
            Controls.Add(ReadButton);
            WriteButton = new Button();
            WriteButton.Name = "WriteButton";
            WriteButton.Location = new Point(195, 42);
            WriteButton.Size = new Size(70, 28);
            WriteButton.Text = "Write";
            WriteButton.Click += new EventHandler(WriteButton_Click);
            Controls.Add(WriteButton);

            CalButton = new Button();
            CalButton.Name = "CalButton";
            CalButton.Location = new Point(15, 82);
            CalButton.Size = new Size(120, 28);
            CalButton.Text = "Calibration...";
            CalButton.Click += new EventHandler(CalButton_Click);
            Controls.Add(CalButton);
            CloseButton = new Button();
            CloseButton.Name = "CloseButton";
            CloseButton.Location = new Point(195, 82);
            CloseButton.Size = new Size(70, 28);
            CloseButton.Text = "Close";
            CloseButton.Click += new EventHandler(CloseButton_Click);
            Controls.Add(CloseButton);

            StatusLabel = new Label();
            StatusLabel.Name = "StatusLabel";
            StatusLabel.Location = new Point(15, 120);
            StatusLabel.Size = new Size(250, 20);
            Controls.Add(StatusLabel);

            ClientSize = new Size(280, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DebugDlg";
            Text = "Debug";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
