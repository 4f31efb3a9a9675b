/*
 * Dialog for editing seven on/off GUI options. The caller passes the current values to the
 * constructor, which loads them into check boxes through Init, and the user then toggles the
 * boxes. OK copies every box into its matching property, sets m_changed and closes, while Cancel
 * closes without copying. The properties are filled only on OK, so after Cancel they stay false
 * whatever was passed in, and callers should check m_changed before using them.
 */
using System;
using System.Windows.Forms;

namespace DPhyGen
{
    public partial class GUIOptionsDlg : Form
    {
        public bool SuppressDiscardCmdMsg
        {
            get;
            set;
        }

        public bool SuppressDiscardTimingMsg
        {
            get;
            set;
        }

        public bool SuppressStopPGMsg
        {
            get;
            set;
        }

        public bool DontAskForCompCmdNames
        {
            get;
            set;
        }

        public bool SuppressReplaceCmdMsg
        {
            get;
            set;
        }

        public bool SaveHSBitRateWithPGFile
        {
            get;
            set;
        }

        public bool AutoDefineCmdAfterRunToFile
        {
            get;
            set;
        }

        /// <summary>
        /// Starts false and becomes true only in the OK handler; Cancel or closing the window
        /// leaves it false.
        /// </summary>
        public bool m_changed;

        /// <summary>
        /// The argument order differs from the on-screen order: stop-PG comes second and
        /// discard-timing third, so positional calls must follow this signature.
        /// </summary>
        public GUIOptionsDlg(bool suppressDiscardCmdMsg, bool suppressStopPGMsg, bool suppressDiscardTimingMsg, bool dontAskForMacroCompCmdNames,
            bool suppressReplaceCmdMsg, bool saveHSBitRateWithPGFile, bool autoDefineCmdAfterRunToFile)
        {
            InitializeComponent();

            StartPosition = FormStartPosition.CenterParent;
            BelriTia.ColorMgr.UpdateColors(this);
            // Must run after InitializeComponent, because the check boxes it sets only exist from
            // that point.
            Init(suppressDiscardCmdMsg, suppressStopPGMsg, suppressDiscardTimingMsg, dontAskForMacroCompCmdNames, suppressReplaceCmdMsg, saveHSBitRateWithPGFile, autoDefineCmdAfterRunToFile);
        }

        /// <summary>
        /// Sets only the check boxes, not the properties, so calling it again commits nothing.
        /// </summary>
        public void Init(bool suppressDiscardCmdMsg, bool suppressStopPGMsg, bool suppressDiscardTimingMsg, bool dontAskForMacroCompCmdNames,
            bool suppressReplaceCmdMsg, bool saveHSBitRateWithPGFile, bool autoDefineCmdAfterRunToFile)
        {
            SuppressDiscardMsgCheckBox.Checked = suppressDiscardCmdMsg;
            SuppressDiscardTimingMsgCheckBox.Checked = suppressDiscardTimingMsg;
            SuppressStopPGMsgCheckBox.Checked = suppressStopPGMsg;
            DontAskCompCmdNamesCheckBox.Checked = dontAskForMacroCompCmdNames;
            SuppressReplaceCmdMsgCheckBox.Checked = suppressReplaceCmdMsg;
            SaveHSBitRateWithPGFileCheckBox.Checked = saveHSBitRateWithPGFile;
            AutoDefineCmdForPGFileCheckBox.Checked = autoDefineCmdAfterRunToFile;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            SuppressDiscardCmdMsg = SuppressDiscardMsgCheckBox.Checked;
            SuppressDiscardTimingMsg = SuppressDiscardTimingMsgCheckBox.Checked;
            SuppressStopPGMsg = SuppressStopPGMsgCheckBox.Checked;
            DontAskForCompCmdNames = DontAskCompCmdNamesCheckBox.Checked;
            SuppressReplaceCmdMsg = SuppressReplaceCmdMsgCheckBox.Checked;
            SaveHSBitRateWithPGFile = SaveHSBitRateWithPGFileCheckBox.Checked;
            AutoDefineCmdAfterRunToFile = AutoDefineCmdForPGFileCheckBox.Checked;
            m_changed = true;
            Close();
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void CkAllButton_Click(object sender, EventArgs e)
        {
            // Checks every box; nothing is committed until OK is pressed.
            Init(true, true, true, true, true, true, true);
        }

        private void UnckAllButton_Click(object sender, EventArgs e)
        {
            // Clears every box; pressing Cancel afterwards still discards the change.
            Init(false, false, false, false, false, false, false);
        }

        private void AutoDefineCmdForPGFileCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
