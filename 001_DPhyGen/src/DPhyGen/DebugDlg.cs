/*
 * Register read and write tool. Init must run before use: it stores the comm link and main form
 * that every button needs and fills the boxes from the static m_state, so the last address and
 * value carry over between openings. Read and Write parse the address into m_state, call GetReg or
 * SetReg, and report through Status, which writes to the dialog's own label and to the main form's
 * status. Negative return codes are treated as errors and named through ERR.ErrID.
 */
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
    public class DebugDlg : DlgBase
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

        /// <summary>
        /// Static, so every instance shares the one saved state.
        /// </summary>
        public static DebugState m_state = new DebugState();
        /// <summary>
        /// Becomes true when Init completes.
        /// </summary>
        public bool m_initialized = false;

        private PELNOFENComm m_comm;
        private MainForm m_mainForm;

        private TextBox RegAddrTB;
        private TextBox RegValTB;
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
            // Values show as eight hex digits with an h suffix, e.g. 255 as 000000FFh.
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
            // Parsed directly into m_state.regAddr; negative addresses are rejected.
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
            // The saved value changes only after a successful read.
            m_state.regVal = val;
            RegValTB.Text = val.ToString("X8") + "h";
            Status(string.Format("Register {0} = {1:X8}h", m_state.regAddr, val));
        }

        private void WriteButton_Click(object sender, EventArgs e)
        {
            if (!ParseAddr()) return;
            int val = 0;
            // The value parses as an int; a negative entry becomes a large uint, e.g. -1 stores
            // FFFFFFFFh, and widening to long keeps it non-negative.
            if (!Util.ParseIntRadix(RegValTB.Text, ref val))
            {
                Status("Can't parse register value (" + RegValTB.Text + ")");
                return;
            }
            // m_state keeps this value even if the write then fails.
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
            // Modal and owned by this dialog, so this dialog waits until calibration closes.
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
            // Other close reasons, such as the application shutting down, are not cancelled here
            // and close the dialog for real.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
                G.m_pgForm.EnableStatusUpdate(true);
            }
        }

        private void InitializeComponent()
        {
            BeginLayout();
            AddLabel("Register", 15, 15);
            RegAddrTB = AddTextBox("RegAddrTB", 80, 15, 60);
            AddLabel("Value", 15, 45);
            RegValTB = AddTextBox("RegValTB", 80, 45, 100);
            AddButton("Read", "ReadButton", 195, 12, new EventHandler(ReadButton_Click), 70);
            AddButton("Write", "WriteButton", 195, 42, new EventHandler(WriteButton_Click), 70);

            AddButton("Calibration...", "CalButton", 15, 82, new EventHandler(CalButton_Click), 120);
            AddButton("Close", "CloseButton", 195, 82, new EventHandler(CloseButton_Click), 70);

            StatusLabel = new Label();
            StatusLabel.Name = "StatusLabel";
            StatusLabel.Location = new Point(15, 120);
            StatusLabel.Size = new Size(250, 20);
            Controls.Add(StatusLabel);

            EndLayout(280, 150, true, "DebugDlg", "Debug");
        }
    }
}
