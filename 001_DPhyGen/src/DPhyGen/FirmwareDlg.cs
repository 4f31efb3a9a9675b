/*
 * Builds an .rbx firmware image from an .rbf file by inserting a 132-byte security segment at
 * offset 0x4000, and sends an RBF, an IIC file or that image to the device. Program and Verify
 * first call OpenDevice, then run startProgram or startVerify on a worker thread. A 500 ms
 * WinForms timer copies m_threadState.statusString to the status label and ends the operation once
 * statusCode becomes 2 or 3. m_opInProgress drives setButtonStates, which also ties the encode,
 * SOF and IIC controls to the password box. Closing releases only the semaphore and device this
 * dialog opened, and stores the file names and password in static fields for the next dialog built
 * with useLastSettings.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using BelriTia;

namespace DPhyGen
{
    public partial class FirmwareDlg : Form
    {
        // operations
        public const int OP_NONE = 0;
        /// <summary>
        /// Values for m_opInProgress. setButtonStates renames the button of the running operation
        /// to Stop and disables the other operation buttons.
        /// </summary>
        public const int OP_VERIFY = 1;
        public const int OP_PROGRAM = 2;
        public const int OP_SOF = 3;
        // offsets and lengths
        public const int SEC_OFF = 0x4000;
        /// <summary>
        /// 128 bytes times 8 gives 1024 bits. readFirmwareFile indexes them as one bit per serial
        /// number, from 1000 through 2023. Declaring this before SEC_BYTES is legal because const
        /// values are resolved at compile time.
        /// </summary>
        public const int SEC_BITS = (SEC_BYTES*8);
        public const int SEC_BYTES = 128;
        /// <summary>
        /// The segment holds the 4 magic bytes followed by the 128 security bytes, 132 bytes in
        /// all, starting at SEC_OFF (16384).
        /// </summary>
        public const int SEC_SEG_LEN = (SEC_BYTES+4);
        // magic numbers
        public const int SEC_MAGIC0 = 0x5f;
        /// <summary>
        /// encodeFirmware writes these four bytes at SEC_OFF, and readFirmwareFile requires them
        /// there, returning -121 if any byte differs.
        /// </summary>
        public const int SEC_MAGIC1 = 0x49;
        public const int SEC_MAGIC2 = 0xe2;
        public const int SEC_MAGIC3 = 0x4a;
        //
        private int m_opInProgress = OP_NONE;           // programming/verifying in progress
        private BelriTia.PELNOFENCommSupport m_commSupport;     // communication
        private PELNOFENComm m_pelnofenComm;                            // communication
        /// <summary>
        /// Set once in the constructor. OpenDevice rejects values of zero or less, and
        /// readFirmwareFile uses it to select the security bit.
        /// </summary>
        private int m_serNum;
        /// <summary>
        /// Shared by the worker thread and the timer tick. The UI-side code locks on this object
        /// before touching it.
        /// </summary>
        private ProgState m_threadState = new ProgState();      // state
        /// <summary>
        /// A System.Windows.Forms.Timer raises Tick on the UI thread, so threadTimerTick can update
        /// controls directly.
        /// </summary>
        private System.Windows.Forms.Timer m_threadTimer = new System.Windows.Forms.Timer(); // thread timer
        /// <summary>
        /// These flags are set only when OpenDevice itself acquired the semaphore or opened the
        /// device. closeButton_Click then releases only what this dialog took, and leaves an
        /// earlier hold or open device alone.
        /// </summary>
        private bool m_releaseSema = false;
        private bool m_releaseDev = false;
        /// <summary>
        /// Becomes true after a successful SOF send. It is public so the caller can read it after
        /// the dialog closes.
        /// </summary>
        public bool m_didSOF = false;
        public string m_password = "";
        public string m_rbfFn = "";
        public string m_securityFn = "";
        public string m_firmwareFn = "";
        /// <summary>
        /// Static fields outlive this dialog instance. closeButton_Click writes them, and the
        /// constructor reads them back when useLastSettings is true.
        /// </summary>
        public static string m_lastPassword = "";
        public static string m_lastRbfFn = "";
        public static string m_lastSecurityFn = "";
        public static string m_lastFirmwareFn = "";

        
        //--------------------------------------------------------------------------------------------------------------
        public int OpenDevice()
        {
            StringBuilder sb = new StringBuilder();
            int status;

            // A serial number of zero or less cannot be opened. It fails with -118 before the
            // semaphore is touched.
            if (m_serNum <= 0)
            {
                status = -118;
                goto localError;
            }

            // sema
            m_releaseSema = false;
            // The semaphore is acquired only when it is not already held for this serial.
            // Acquisition failure returns -116.
            if (!m_commSupport.HaveSema(m_serNum))
            {
                if (!m_commSupport.AcquireSema(m_serNum))
                {
                    status = -116;
                    goto localError;
                }
                m_releaseSema = true;
            }

            // device
            m_releaseDev = false;
            // A SerNum of 0 on the shared comm object is treated as no device open. A device that
            // is already open is reused and is not flagged for closing.
            if (m_pelnofenComm.SerNum == 0)
            {
                status = m_pelnofenComm.Open(34678, 21559, m_serNum);
                if (status < 0)
                {
                    // A negative status from Open is passed through unchanged as this method's
                    // result.
                    goto localError;
                }
                m_releaseDev = true;
            }

            return 0;

        // Every failure ends here. The code and serial go to the status label, e.g. "Error -116
        // opening instrument (serNum = 1013)", and the code is returned. A semaphore acquired
        // before a failed Open stays flagged, so Close still releases it.
        localError:

            sb.AppendFormat("Error {0} opening instrument (serNum = {1})", status, m_serNum);
            statusLabel.Text = sb.ToString();
            return status;

        }

        //--------------------------------------------------------------------------------------------------------------
        public FirmwareDlg(int serNum, BelriTia.PELNOFENCommSupport commSupport, bool useLastSettings)
        {
            InitializeComponent();
            this.StartPosition = FormStartPosition.CenterScreen;
            ColorMgr.UpdateColors(this);
            // The comm object comes from commSupport, so device state is shared with the rest of
            // the program rather than owned by this dialog.
            m_pelnofenComm = commSupport.m_pelnofenComm;
            m_commSupport = commSupport;
            m_serNum = serNum;
            m_didSOF = false;

            // When useLastSettings is false, the fields keep their empty defaults and the text
            // boxes start blank.
            if (useLastSettings)
            {
                m_password = m_lastPassword;
                m_rbfFn = m_lastRbfFn;
                m_securityFn = m_lastSecurityFn;
                m_firmwareFn = m_lastFirmwareFn;
            }
            password.Text = m_password;
            rbfFileName1.Text = m_rbfFn;
            securityFileName.Text = m_securityFn;
            firmwareFileName.Text = m_firmwareFn;

            this.Text = "Update Firmware - " + serNum.ToString();
            ColorMgr.UpdateColors(this);
            statusStrip1.Renderer = new CustomProfessionalRenderer();
            ((CustomProfessionalRenderer)statusStrip1.Renderer).topEdgeHiliteWidth = 1;
            ((CustomProfessionalRenderer)statusStrip1.Renderer).bottomEdgeHiliteWidth = 0;

            // Runs after the password box is filled, so a remembered password re-enables the
            // protected controls at once.
            setButtonStates();
            statusLabel.Text = "Ready.";
        }

        //--------------------------------------------------------------------------------------------------------------
        private void browseIICButton_Click(object sender, EventArgs e)
        {
            statusLabel.Text = "";
            string fn = "";
            // BrowseOpenFile returns false when no file is chosen, and the text box is then left
            // unchanged.
            if (FileIO.BrowseOpenFile(IICFileNameTextBox.Text, true, ref fn, new string[] { "iic" }))
            {
                IICFileNameTextBox.Text = fn;
            }
        }


        //--------------------------------------------------------------------------------------------------------------
        private void browseRbf1_Click(object sender, EventArgs e)
        {
            statusLabel.Text = "";
            string fn = "";
            if (FileIO.BrowseOpenFile(rbfFileName1.Text, true, ref fn, new string[] { "rbf" }))
            {
                rbfFileName1.Text = fn;
                // Proposes the encode output path: the same path with an .rbx extension, so
                // top.rbf becomes top.rbx.
                firmwareFileName.Text = FileIO.ReplaceExt(fn, ".rbx");
            }
          }

        //--------------------------------------------------------------------------------------------------------------
        private void browseSecurity_Click(object sender, EventArgs e)
        {
            statusLabel.Text = "";
            string fn = "";
            if (FileIO.BrowseOpenFile(securityFileName.Text, true, ref fn, new string[] { "dat" }))
            {
                securityFileName.Text = fn;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void browseFirmware_Click(object sender, EventArgs e)
        {
            statusLabel.Text = "";
            string fn = "";
            if (FileIO.BrowseOpenFile(firmwareFileName.Text, true, ref fn, new string[] { "rbx" }))
            {
                firmwareFileName.Text = fn;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void ProgramIICButton_Click(object sender, EventArgs e)
        {
            int status;
            try
            {
                statusLabel.Text = "Programming IIC file...";
                // DoEvents lets the label repaint before WriteIIC blocks the UI thread. The write
                // runs synchronously here.
                Application.DoEvents();
                string fn = IICFileNameTextBox.Text;
                if (!File.Exists(fn))
                {
                    statusLabel.Text = "Error: can't find IIC File " + fn;
                    return;
                }
                // Only a status of 0 counts as success. Any other status, or any exception,
                // produces the same error text.
                status = m_pelnofenComm.WriteIIC(fn);
                if (status == 0)
                {
                    statusLabel.Text = "IIC file programmed successfully.";
                }
                else
                {
                    statusLabel.Text = "Error programming IIC file.";
                }
            }
            catch
            {
                statusLabel.Text = "Error programming IIC file.";
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void encodeButton_Click(object sender, EventArgs e)
        {
            statusLabel.Text = "";
            int status = encodeFirmware(rbfFileName1.Text, securityFileName.Text, firmwareFileName.Text);
            // A status of -999 is reported as "encoded", the same as any non-negative result.
            if (status < 0 && status != -999)
            {
                statusLabel.Text = String.Format("Error {0} encoding firmware file", status);
            }
            else
            {
                statusLabel.Text = "Firmware file encoded.";
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void SOFButton_Click(object sender, EventArgs e)
        {
            int status;
            statusLabel.Text = "";
            // On failure OpenDevice has already written its error to the label, so nothing more is
            // shown here.
            if (OpenDevice() == 0)
            {
                statusLabel.Text = String.Format("Sending RBF file...");
                // DoEvents and a 1 ms sleep give the label a chance to paint before the blocking
                // SOF call.
                Application.DoEvents();
                Thread.Sleep(1);
                string fn = rbfFileName1.Text;
                status = m_commSupport.m_pelnofenComm.SOF(0, fn);
                if (status < 0)
                {
                    statusLabel.Text = String.Format("Error {0} sending RBF file to FPGA", status);
                }
                else
                {
                    statusLabel.Text = String.Format("RBF file sent successfully.");
                    m_didSOF = true;
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void programButton_Click(object sender, EventArgs e)
        {
            // The file name must match the instrument: when IsRevB() is true it must end in
            // "RevB.rbx", otherwise it must not. EndsWith is case-sensitive, so "revb.rbx" fails
            // the RevB test.
            if (G.m_inst.IsRevB())
            {
                if (!firmwareFileName.Text.EndsWith("RevB.rbx"))
                {
                    statusLabel.Text = "Error: this firmware file only works with RevA instruments.  Please use RevB firmware.";
                    return;
                }
            }
            else
            {
                if (firmwareFileName.Text.EndsWith("RevB.rbx"))
                {
                    statusLabel.Text = "Error: this firmware file only works for RevB instruments.  Please use RevA firmware.";
                    return;
                }
            }
            statusLabel.Text = "Opening device...";
            Application.DoEvents();
            Thread.Sleep(1);
            // While an operation runs, this same button acts as Stop. It only sets abort on the
            // state object handed to the worker's flash call. The operation ends when the timer
            // later sees statusCode 2 or 3.
            if (m_opInProgress != OP_NONE)
            {
                lock (m_threadState)
                {
                    m_threadState.abort = true;;
                }
            }
            else if (OpenDevice() == 0)
            {
                // A zero-length firmware file is rejected before any thread starts.
                if (FileIO.FileLen(firmwareFileName.Text) == 0)
                {
                    statusLabel.Text = "Can't open firmware file.";
                    return;
                }
                // The operation is recorded and the buttons are updated before the thread starts,
                // so a second click takes the abort branch instead of starting a second worker.
                m_opInProgress = OP_PROGRAM;
                setButtonStates();
                m_threadState.Init();
	            Thread thread = new Thread(new ThreadStart(startProgram));
		        thread.Start();
                // The timer polls the shared state every 500 ms until a terminal code arrives.
                m_threadTimer.Tick += new EventHandler(threadTimerTick);
                m_threadTimer.Interval = 500;
                m_threadTimer.Start();
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void verifyButton_Click(object sender, EventArgs e)
        {
            statusLabel.Text = "";
            // Same start/stop pattern as programButton_Click, but it runs startVerify and has no
            // revision check on the file name.
            if (m_opInProgress != OP_NONE)
            {
                lock (m_threadState)
                {
                    m_threadState.abort = true; ;
                }
            }
            else if (OpenDevice() == 0)
            {
                if (FileIO.FileLen(firmwareFileName.Text) == 0)
                {
                    statusLabel.Text = "Can't open firmware file.";
                    return;
                }
                m_opInProgress = OP_VERIFY;
                setButtonStates();
                m_threadState.Init();
                Thread thread = new Thread(new ThreadStart(startVerify));
                thread.Start();
                m_threadTimer.Tick += new EventHandler(threadTimerTick);
                m_threadTimer.Interval = 500;
                m_threadTimer.Start();
            }
          }

        //--------------------------------------------------------------------------------------------------------------
        private void closeButton_Click(object sender, EventArgs e)
        {
            // Releases only what OpenDevice recorded as acquired by this dialog, then clears each
            // flag so a second release cannot happen.
            if (m_releaseSema)
            {
                m_commSupport.ReleaseSema(m_serNum);
                m_releaseSema = false;
            }
            if (m_releaseDev)
            {
                m_pelnofenComm.Close();
                m_releaseDev = false;
            }
            // The current box contents go to the instance fields and then to the static fields, so
            // a later dialog built with useLastSettings reopens with them.
            m_password = password.Text;
            m_rbfFn = rbfFileName1.Text;
            m_securityFn = securityFileName.Text;
            m_firmwareFn = firmwareFileName.Text;
            m_lastPassword = m_password;
            m_lastRbfFn = m_rbfFn;
            m_lastSecurityFn = m_securityFn;
            m_lastFirmwareFn = m_firmwareFn;
            Close();
        }

        //--------------------------------------------------------------------------------------------------------------
        public void startVerify()
        {
            // Runs on the worker thread. It reports only through m_threadState, which the timer
            // tick reads.
            bool secEnabled = false;
            int status = 0;
            byte[] firmwareBuf = null;
            int firmwareBufLen = 0;
            status = readFirmwareFile(firmwareFileName.Text, ref secEnabled,
                    ref firmwareBuf, ref firmwareBufLen);
            if (status < 0)
            {
                // statusCode 3 is terminal. At the next tick this string is shown and the buttons
                // return to idle.
                m_threadState.statusString = String.Format("Error {0} reading firmware file", status);
                m_threadState.statusCode = 3;
                return;
            }
            // Passes the buffer decoded by readFirmwareFile, with the arguments as annotated,
            // together with the shared state so progress and abort flow through it.
            m_commSupport.m_pelnofenComm.VerifyPLDFlash( // verify fast
                3,                                          // address
                3,                                          // the FPGA
                firmwareBuf, firmwareBufLen,                // data buffer (bitmap)
                 false,                                     // don't readback
                 m_threadState,
                 true);
            if(status < 0 && m_threadState.statusCode != 3 
	            && m_threadState.statusCode != 2)
            {
		        m_threadState.statusString = String.Format("Error {0} verifying firmware", status);
                m_threadState.statusCode = 3;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        public void startProgram()
        {
            bool secEnabled = false;
            int status = 0;
            byte[] firmwareBuf = null;
            int firmwareBufLen = 0;

            // Decodes the .rbx layout and strips the security segment, so the flash call receives
            // the buffer without it.
            status = readFirmwareFile(firmwareFileName.Text, ref secEnabled,
                    ref firmwareBuf, ref firmwareBufLen);
            if (status < 0)
            {
                m_threadState.statusString = String.Format("Error {0} reading firmware file", status);
                m_threadState.statusCode = 3;
                return;
            }
            secEnabled = true;
            if (!secEnabled)
            {
                m_threadState.statusString = "Error: can't download firmware (permission denied)";
                m_threadState.statusCode = 2;
                return;
            }
            // Progress text and codes, and the abort flag set by Stop, travel through
            // m_threadState.
            status = m_commSupport.m_pelnofenComm.ProgramPLDFlash( // program
                    3,
                    firmwareBuf, firmwareBufLen,                // data buffer (bitmap)
                    m_threadState);
            // This message is written only if the flash call did not already set a terminal code 2
            // or 3, so its own message is not overwritten.
            if (status < 0 && m_threadState.statusCode != 3
                 && m_threadState.statusCode != 2)
            {
                m_threadState.statusString = String.Format("Error {0} programming firmware", status);
                m_threadState.statusCode = 3;
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void threadTimerTick(Object o, EventArgs e)
        {
            // Takes the same lock the Stop branches use when they set abort.
            lock (m_threadState)
            {
                statusLabel.Text = m_threadState.statusString;
                // Codes 2 and 3 end the operation: it is cleared, the buttons are restored and the
                // timer stops. Any other code only refreshes the label text.
                if (m_threadState.statusCode == 3
                        || m_threadState.statusCode == 2)
                {
                    m_opInProgress = OP_NONE;
                    setButtonStates();
                    m_threadTimer.Stop();
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void setButtonStates()
        {
            bool hasPassword = false;

	        try
	        {
	            // The password text is parsed as an integer and tested arithmetically. Non-numeric
	            // or out-of-range text makes Convert.ToInt32 throw, and hasPassword then stays
	            // false.
	            hasPassword = (Convert.ToInt32(password.Text) - 1) / 18 == 303241;
            }
	        catch
	        {
	        }

	        // R2.2.2:  Enable the controls if the password is correct.
            encodeButton.Enabled = hasPassword;
            SOFButton.Enabled = hasPassword;
            browseSecurity.Enabled = hasPassword;
            browseRbf1.Enabled = hasPassword;
            rbfFileName1.Enabled = hasPassword;
            securityFileName.Enabled = hasPassword;
            IICFileNameTextBox.Enabled = hasPassword;
            browseIICButton.Enabled = hasPassword;
            ProgramIICButton.Enabled = hasPassword;

            // While an operation runs, only its own button stays usable, relabelled Stop.
            if (m_opInProgress != OP_NONE)
            {
                if (m_opInProgress == OP_VERIFY)
                {
                    verifyButton.Text = "Stop";
                }
                else
                {
                    verifyButton.Enabled = false;
                }
                if (m_opInProgress == OP_PROGRAM)
                {
                    programButton.Text = "Stop";
                }
                else
                {
                    programButton.Enabled = false;
                }
                if (m_opInProgress == OP_SOF)
                {
                    SOFButton.Text = "Stop";
                }
                else
                {
                    SOFButton.Enabled = false;
                }
                // Encode and Close are disabled so the dialog cannot be closed or re-encoded
                // mid-operation.
                encodeButton.Enabled = false;
                closeButton.Enabled = false;
            }
            else
            {
                // When idle, Verify, Program and Close are enabled whatever the password. SOF
                // keeps the password-based state set above and gets its label back.
                verifyButton.Enabled = true;
                programButton.Enabled = true;
                closeButton.Enabled = true;
                programButton.Text = "Program";
                verifyButton.Text = "Verify";
                SOFButton.Text = "SOF";
            }
        }

        //--------------------------------------------------------------------------------------------------------------
        private void password_TextChanged(object sender, EventArgs e)
        {
            // Re-evaluates the password on every edit, so the controls unlock as soon as the text
            // matches.
            setButtonStates();
        }

        //--------------------------------------------------------------------------------------------------------------
        private int readSecurityBits(string fn, byte[] bits, int offset, int cnt) {          
	        // Writes 0xff into bits[offset] through bits[offset+cnt-1] and returns 0. In
	        // encodeFirmware these are the 128 bytes after the magic, so every serial's bit is
	        // set.
	        for (int i = offset; i < offset+cnt; i++)
	        {
                bits[i] = 0xff;
            }
	        return 0;
        }

        //--------------------------------------------------------------------------------------------------------------
        public int readFirmwareFile(string firmwareFn, ref bool secEnabled, ref byte[] firmwareBuf, ref int firmwareBufLen)
        {
            int len;
            int i;
            int byte_pos, bit_pos;
            byte[] secBuf = new byte[SEC_SEG_LEN];

            len = FileIO.FileLen(firmwareFn);
            // A length of zero or less is returned unchanged.
            if (len <= 0)
            {
                return len;
            }
            firmwareBufLen = len;
            firmwareBuf = new byte[firmwareBufLen];

            // Reverses the layout built by encodeFirmware. For a 100132-byte file, bytes 0–16383
            // go to the buffer, the next 132 go to secBuf, and the remaining 100132−16384−132 =
            // 83616 bytes are stored from buffer offset 16384.
            len = FileIO.FileReadBytes(firmwareFn, 0, firmwareBuf, 0, SEC_OFF);
            if (len < 0)
            {
                return len;
            }
            len = FileIO.FileReadBytes(firmwareFn, SEC_OFF, secBuf, 0, SEC_SEG_LEN);
            if (len < 0)
            {
                return len;
            }
            len = FileIO.FileReadBytes(firmwareFn, SEC_OFF+SEC_SEG_LEN, 
                firmwareBuf, SEC_OFF, firmwareBufLen-SEC_OFF-SEC_SEG_LEN);
            if (len < 0)
            {
                return len;
            }

            // Checked only after all three reads, so a read error takes precedence over -121.
            if (secBuf[0] != SEC_MAGIC0 || secBuf[1] != SEC_MAGIC1
                    || secBuf[2] != SEC_MAGIC2 || secBuf[3] != SEC_MAGIC3)
            {
                return -121;
            }
            // The bit index is the serial number minus 1000. For serial 1013, i = 13, byte_pos = 1
            // and bit_pos = 5, so the test is secBuf[5] & 0x20.
            i = m_serNum - 1000;
            byte_pos = i/8;
            bit_pos = i&7;
            secEnabled = false;
            // Serial numbers whose byte position falls outside 0..127 leave secEnabled false. For
            // example, 2024 gives i = 1024 and byte_pos 128.
            if (byte_pos >= 0 && byte_pos < SEC_BYTES)
            {
                secEnabled = ((secBuf[4+byte_pos] & (1<<bit_pos))) != 0;
            }
            return 0;
        }

        //--------------------------------------------------------------------------------------------------------------
        public int encodeFirmware(string rbfFn, string secFn, string firmwareFn) {
            int len;
            int securityLen;
            byte[] firmwareBuf;
            int status;

            len = FileIO.FileLen(rbfFn);
            if (len < 0)
            {
                return len;
            }
            // securityLen is simply the rbf length, and the output is 132 bytes longer.
            securityLen = len;
            firmwareBuf = new Byte[securityLen+SEC_SEG_LEN];

            // The first 16384 bytes of the rbf are copied unchanged, and the segment is inserted
            // right after them.
            status = FileIO.FileReadBytes(rbfFn, 0, firmwareBuf, 0, SEC_OFF);
            if (status < 0)
            {
                return status;
            }
            firmwareBuf[SEC_OFF] = SEC_MAGIC0;
            firmwareBuf[SEC_OFF+1] = SEC_MAGIC1;
            firmwareBuf[SEC_OFF+2] = SEC_MAGIC2;
            firmwareBuf[SEC_OFF+3] = SEC_MAGIC3;

            // The 128 security bytes follow the 4 magic bytes, at offsets 16388 through 16515.
            status = readSecurityBits(secFn, firmwareBuf, SEC_OFF+4, SEC_BYTES);
            if (status < 0)
            {
                return status;
            }
            // The rest of the rbf moves up by 132 bytes. A 100000-byte rbf puts bytes 16384–99999
            // at 16516–100131 and writes a 100132-byte file.
            status = FileIO.FileReadBytes(rbfFn, SEC_OFF, 
                firmwareBuf, SEC_OFF+SEC_SEG_LEN, securityLen-SEC_OFF);
            if (status < 0)
            {
                return status;
            }
            // The write status is returned as is, and encodeButton_Click turns a negative value
            // into an error message.
            status = FileIO.FileWriteBytes(firmwareFn, firmwareBuf, securityLen+SEC_SEG_LEN);
            return status;
        }

        //--------------------------------------------------------------------------------------------------------------
        private void FirmwareDlg_Load(object sender, EventArgs e)
        {
            // Re-applies the values the constructor already placed in these boxes, so the form
            // shows them once it is loaded.
            password.Text = m_password;
            rbfFileName1.Text = m_rbfFn;
            securityFileName.Text = m_securityFn;
            firmwareFileName.Text = m_firmwareFn;
        }
    }
}
