/*
 * Shows a fixed, topmost progress dialog with a message, a percentage bar and a Cancel button. The
 * caller updates ProgressMsg and PctComplete as work advances and can check WasCanceled. Cancel is
 * usable only when an abort callback is supplied. Clicking it raises the flag and then runs that
 * callback.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelriTia {
    public class ProgressDlg : Form {
        //===========================================================================
        public delegate void CancelHandler();
        /// <summary>
        /// Optional callback run on Cancel. When it is null the Cancel button stays disabled.
        /// </summary>
        private CancelHandler m_abortHandler;
        //===========================================================================
        private IContainer components;
        private Label progressMsg;
        private ProgressBar progressBar;
        private Button buttonCancel;
        //===========================================================================
        public String ProgressMsg {
            get => progressMsg.Text;
            set => progressMsg.Text = value;
        }
        //===========================================================================
        public int PctComplete {
            get => progressBar.Value;
            // The bar's Minimum and Maximum are left at their ProgressBar defaults of 0 and 100,
            // so values outside that range throw ArgumentOutOfRangeException.
            set => progressBar.Value = value;
        }
        //===========================================================================
        public bool WasCanceled { get; set; }
        //===========================================================================
        public ProgressDlg(string title, CancelHandler abortHandler, string progressMsg) {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;
            ProgressMsg = "";

            ColorMgr.UpdateColors(this);

            m_abortHandler = abortHandler;
            // With ControlBox off, the title bar has no close button, so an enabled Cancel is the
            // dialog's only built-in way to cancel.
            buttonCancel.Enabled = (m_abortHandler != null);
            ProgressMsg = progressMsg;
            PctComplete = 0;
            WasCanceled = false;

            Text = title;
        }
        //===========================================================================
        private void buttonCancel_Click(object sender, EventArgs e) {
            // The flag is set before the callback runs, so code reached from the callback already
            // sees WasCanceled as true.
            WasCanceled = true;
            if (m_abortHandler != null)
                m_abortHandler();
        }
        //===========================================================================
        protected override void Dispose(bool disposing) {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }
        //===========================================================================
        private void InitializeComponent() {
            progressMsg = new Label();
            progressBar = new ProgressBar();
            buttonCancel = new Button();
            SuspendLayout();

            progressMsg.AutoSize = true;
            progressMsg.Location = new Point(44, 25);
            progressMsg.Name = "progressMsg";
            progressMsg.Size = new Size(127, 13);
            progressMsg.TabIndex = 0;
            progressMsg.Text = "In progress, please wait...";

            progressBar.Location = new Point(47, 52);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(195, 23);
            progressBar.TabIndex = 1;

            buttonCancel.Location = new Point(167, 83);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 2;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(280, 127);
            ControlBox = false;
            Controls.Add(buttonCancel);
            Controls.Add(progressBar);
            Controls.Add(progressMsg);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "ProgressDlg";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Processing";
            TopMost = true;
            ResumeLayout(false);
            PerformLayout();
        }
        //===========================================================================
    }
}
