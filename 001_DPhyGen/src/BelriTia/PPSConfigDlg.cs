/*
 * A modal dialog for editing four DSC picture parameter set tables held in a PPSConfigSet, and for
 * writing them out as one binary PPS file. SetData copies the configuration into the controls, and
 * GetData parses the controls back into it. Most edits pass through CheckDefaultConfig, which
 * parses into a new set, adopts it only if every field parsed, and then redisplays it. While
 * SetData is running, the m_settingData flag blocks these calls, so the CheckedChanged events
 * raised by SetData's own writes do not recurse. Controls for each table are found by name, using
 * a base name plus a suffix from 1 to 4.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

namespace BelriTia
{
	public class PPSConfigDlg : System.Windows.Forms.Form
	{
        /// <summary>
        /// Working configuration that the dialog edits; the constructor replaces this 640x480
        /// default with a set built from the caller's set.
        /// </summary>
        public PPSConfigSet m_configSet = new PPSConfigSet(640, 480);
        /// <summary>
        /// The caller's own set, kept so that Cancel can hand it back unchanged.
        /// </summary>
        public PPSConfigSet m_origConfigSet;
        /// <summary>
        /// Set only by OK after a successful parse, so the caller can tell whether m_configSet
        /// should be taken.
        /// </summary>
        public bool m_changed = false;
        /// <summary>
        /// Reentrancy guard raised for the length of SetData; CheckDefaultConfig and SetData both
        /// return early while it is set.
        /// </summary>
        public bool m_settingData = false;
        public string m_lastPPSFile = null;

        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CnclButton;
        private System.Windows.Forms.TextBox SliceHeightTextBox1;
        private System.Windows.Forms.Label HBPorchLabel;
        private System.Windows.Forms.TextBox SliceWidthTextBox1;
        private System.Windows.Forms.Label HSyncLabel;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox UseYUVInputCheckBox1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.CheckBox BlockPredEnableCheckBox1;
        private System.Windows.Forms.Button BrowseButton1;
        private System.Windows.Forms.TextBox ConfigFileTextBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox DSCV12CheckBox1;
        private System.Windows.Forms.RadioButton Sel444Radio1;
        private System.Windows.Forms.RadioButton SelSimple422Radio1;
        private System.Windows.Forms.RadioButton SelNative420Radio1;
        private System.Windows.Forms.RadioButton SelNative422Radio1;
        private System.Windows.Forms.GroupBox PPSGroup1;
        private System.Windows.Forms.TextBox PictureHeightTextBox1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox PictureWidthTextBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox PPSGroup2;
        private System.Windows.Forms.TextBox PictureHeightTextBox2;
        private System.Windows.Forms.CheckBox UseYUVInputCheckBox2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox PictureWidthTextBox2;
        private System.Windows.Forms.TextBox SliceWidthTextBox2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox SliceHeightTextBox2;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.RadioButton Sel444Radio2;
        private System.Windows.Forms.CheckBox BlockPredEnableCheckBox2;
        private System.Windows.Forms.RadioButton SelNative422Radio2;
        private System.Windows.Forms.Button BrowseButton2;
        private System.Windows.Forms.RadioButton SelSimple422Radio2;
        private System.Windows.Forms.TextBox ConfigFileTextBox2;
        private System.Windows.Forms.CheckBox DSCV12CheckBox2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.RadioButton SelNative420Radio2;
        private System.Windows.Forms.GroupBox PPSGroup3;
        private System.Windows.Forms.TextBox PictureHeightTextBox3;
        private System.Windows.Forms.CheckBox UseYUVInputCheckBox3;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.TextBox PictureWidthTextBox3;
        private System.Windows.Forms.TextBox SliceWidthTextBox3;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox SliceHeightTextBox3;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.RadioButton Sel444Radio3;
        private System.Windows.Forms.CheckBox BlockPredEnableCheckBox3;
        private System.Windows.Forms.RadioButton SelNative422Radio3;
        private System.Windows.Forms.Button BrowseButton3;
        private System.Windows.Forms.RadioButton SelSimple422Radio3;
        private System.Windows.Forms.TextBox ConfigFileTextBox3;
        private System.Windows.Forms.CheckBox DSCV12CheckBox3;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.RadioButton SelNative420Radio3;
        private System.Windows.Forms.GroupBox PPSGroup4;
        private System.Windows.Forms.TextBox PictureHeightTextBox4;
        private System.Windows.Forms.CheckBox UseYUVInputCheckBox4;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox PictureWidthTextBox4;
        private System.Windows.Forms.TextBox SliceWidthTextBox4;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox SliceHeightTextBox4;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.RadioButton Sel444Radio4;
        private System.Windows.Forms.CheckBox BlockPredEnableCheckBox4;
        private System.Windows.Forms.RadioButton SelNative422Radio4;
        private System.Windows.Forms.Button BrowseButton4;
        private System.Windows.Forms.RadioButton SelSimple422Radio4;
        private System.Windows.Forms.TextBox ConfigFileTextBox4;
        private System.Windows.Forms.CheckBox DSCV12CheckBox4;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.RadioButton SelNative420Radio4;
        private System.Windows.Forms.CheckBox AllCommonCheckBox;
        private System.Windows.Forms.Label BPPLabel1;
        private System.Windows.Forms.Label BPPLabel2;
        private System.Windows.Forms.Label BPPLabel3;
        private System.Windows.Forms.Label BPPLabel4;
        private System.Windows.Forms.Button WritePPSButton;
        
        // The required designer variable.
		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Every one of the 20 text boxes (five base names times tables 1 to 4) gets the same Leave
        /// and KeyDown handlers. Editing then goes to a new PPSConfigSet built from configSet, and
        /// that set is shown at once.
        /// </summary>
        public PPSConfigDlg(PPSConfigSet configSet)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            ColorMgr.UpdateColors(this);
            string[] argNames = { "ConfigFileTextBox", "SliceWidthTextBox", "SliceHeightTextBox", "PictureWidthTextBox", "PictureHeightTextBox" };
            for(int i = 1; i <= 4; i++)
                for(int j = 0; j < argNames.Length; j++)
                {
                    string id = argNames[j] + i.ToString();
                    TextBox tBox = (TextBox)GetControl(id);
                    tBox.Leave += new System.EventHandler(ArgTextBox_Leave);
                    tBox.KeyDown += new System.Windows.Forms.KeyEventHandler(ArgTextBox_KeyDown);
                }
            m_origConfigSet = configSet;
            m_configSet = new PPSConfigSet(configSet);
            SetData(m_configSet);
        }

        /// <summary>
        /// Searches child controls recursively, so controls inside the PPSGroup boxes are found. It
        /// returns the first match, or null if none matches; callers cast the result directly and
        /// so rely on every generated name existing.
        /// </summary>
        public Control GetControl(string name)
        {
            Control[] controls = Controls.Find(name, true); 
            if (controls.Length > 0) 
                return controls[0];
            return null;
        }

        /// <summary>
        /// Revalidates the form on a working copy, so a field that fails to parse leaves
        /// m_configSet untouched. On success, SetData runs again, which reapplies the rules that
        /// controls enforce (for example, YUV input forced on for 4:2:x modes) and reloads any
        /// .pps/.dsc file. Returns false while SetData is running or on a parse error;
        /// WritePPSButton_Click depends on that result.
        /// </summary>
        private bool CheckDefaultConfig() {
            statusLabel.Text = "";
            if (m_settingData)
                return false;
            PPSConfigSet newConfigSet = new PPSConfigSet(m_configSet);
            if (!GetData(newConfigSet, true))
                return false;
            m_configSet = newConfigSet;         // Got it right this time
            SetData(m_configSet);
            return true;
        }

        /************************************************************************************/

        private void ArgTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Pressing Enter moves focus to the next control, which raises Leave on this box and
            // so revalidates the form.
            if (e.KeyCode == Keys.Return)
                SelectNextControl((Control)sender, true, true, false, true);
        }

        /// <summary>
        /// Parses into a copy first; on a parse error the dialog stays open and the error remains
        /// in the status bar.
        /// </summary>
        private void OKButton_Click(object sender, System.EventArgs e)
        {
            PPSConfigSet newConfigSet = new PPSConfigSet(m_configSet);
            if (!GetData(newConfigSet, true))
                return;
            m_configSet = newConfigSet;
            m_changed = true;
            Close();
        }

        /// <summary>
        /// Restores the caller's original object, so the edited copy is discarded even though
        /// m_changed stays false.
        /// </summary>
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            m_configSet = m_origConfigSet;
            Close();
        }

        /// <summary>
        /// Because printErr is passed by ref and cleared on the first failure, only the first bad
        /// field of a whole GetData pass is reported. Later failures still leave printErr false,
        /// which is how GetData signals failure.
        /// </summary>
        private void CheckParseErr(bool success, ref bool printErr, string fieldName) {
		    if (!success & printErr)
		    {
		        printErr = false;
		        statusLabel.Text = "Error parsing " + fieldName + ".";
		    }
        }
        
        /// <summary>
        /// Same single-report rule as CheckParseErr, but with a free-form message instead of a
        /// field name.
        /// </summary>
        private void CheckFieldVal(bool success, ref bool printErr, string errMsg)
        {
		    if (!success & printErr)
		    {
		        printErr = false;
		        statusLabel.Text = "Error: "+errMsg+".";
		    }
        }

        /// <summary>
        /// Builds the control name from the base name and table number, for example
        /// "SliceWidthTextBox" and 2 give "SliceWidthTextBox2". The field's current value is passed
        /// to Util.ParseInt along with the ref that receives the parsed result.
        /// </summary>
        public void ParseTextBox(string textBoxName, int PPSNum, string paramName, ref int val, ref bool printErr)
        {
            string id = textBoxName + PPSNum.ToString();
            TextBox tBox = (TextBox)GetControl(id);
            bool parseErr = !Util.ParseInt(tBox.Text, val, ref val);
            CheckParseErr(!parseErr, ref printErr, paramName + PPSNum.ToString());
        }

        /// <summary>
        /// Returns true only if every text box parsed; the returned value is the printErr flag that
        /// the parse helpers clear on the first error. Because config refers to the entry stored in
        /// configSet.m_dscConfigs, writes through it land directly in configSet.
        /// </summary>
        private bool GetData(PPSConfigSet configSet, bool printErr) {
            CheckBox checkBox;
            TextBox tBox;
            configSet.m_allCommon = AllCommonCheckBox.Checked;
            for (int i = 1; i <= 4; i++)
            {
                DSCConfig config = configSet.m_dscConfigs[i-1];
                // With All Common on, table 1 is parsed on the first pass, so tables 2 to 4
                // receive a new DSCConfig made from the values just parsed and their own controls
                // are not read.
                if (configSet.m_allCommon && (i > 1))
                {
                    config = configSet.m_dscConfigs[0];
                    configSet.m_dscConfigs[i - 1] = new DSCConfig(config);
                }
                else
                {
                    ParseTextBox("SliceWidthTextBox", i, "Slice Width", ref config.sliceWidth, ref printErr);
                    ParseTextBox("SliceHeightTextBox", i, "Slice Height", ref config.sliceHeight, ref printErr);
                    ParseTextBox("PictureWidthTextBox", i, "Picture Width", ref config.pictureWidth, ref printErr);
                    ParseTextBox("PictureHeightTextBox", i, "Picture Height", ref config.pictureHeight, ref printErr);
                    checkBox = (CheckBox)GetControl("UseYUVInputCheckBox" + i.ToString());
                    config.useYUVInput = checkBox.Checked;
                    checkBox = (CheckBox)GetControl("DSCV12CheckBox" + i.ToString());
                    config.dscVersion12 = checkBox.Checked;
                    checkBox = (CheckBox)GetControl("BlockPredEnableCheckBox" + i.ToString());
                    config.useBlockPrediction = checkBox.Checked;
                    RadioButton rButton;
                    rButton = (RadioButton)GetControl("SelSimple422Radio" + i.ToString());
                    config.simple422 = rButton.Checked;
                    rButton = (RadioButton)GetControl("SelNative422Radio" + i.ToString());
                    config.native422 = rButton.Checked;
                    rButton = (RadioButton)GetControl("SelNative420Radio" + i.ToString());
                    config.native420 = rButton.Checked;
                    // These two settings have no controls on this form and are forced on every
                    // parse.
                    config.useRec709 = true;
                    config.oneChunkPerPacket = false;       // Might be confusing...
                    tBox = (TextBox)GetControl("ConfigFileTextBox" + i.ToString());
                    config.configFn = tBox.Text;
                }
            }
            return printErr;
        }
        
        /// <summary>
        /// Fills all four table groups from configSet, and also normalizes configSet in place (All
        /// Common copies, cleared 4:2:x flags, forced YUV). configOK is indexed 1 to 4, so slot 0
        /// is unused. It marks tables whose .pps/.dsc file parsed; their values come from the file
        /// and their editing controls are disabled.
        /// </summary>
        private void SetData(PPSConfigSet configSet) {
            Boolean[] configOK = new Boolean[5];
            DSCImage dscImage = new DSCImage();
            // Setting Checked or Text below raises change events that call CheckDefaultConfig;
            // this flag makes those calls return immediately instead of recursing.
            if (m_settingData)
                return;
            m_settingData = true;
            statusLabel.Text = "";
            AllCommonCheckBox.Checked = configSet.m_allCommon;
            for (int i = 1; i <= 4; i++)
            {
                bool enabled = true;
                DSCConfig config = configSet.m_dscConfigs[i - 1];
                // Tables 2 to 4 mirror table 1 and are greyed out, and each gets its own DSCConfig
                // made from table 1's.
                if (configSet.m_allCommon){
                    config = configSet.m_dscConfigs[0];
                    if (i > 1){
                        enabled = false;
                        configSet.m_dscConfigs[i - 1] = new DSCConfig(config);
                    }
                }
                TextBox tBox = (TextBox)GetControl("ConfigFileTextBox" + i.ToString());
                tBox.Text = config.configFn;
                tBox.SelectionStart = config.configFn.Length;
                tBox.Enabled = enabled;
                string str = config.configFn;
                // Only .pps and .dsc names are read here; any other name, such as a .cfg, leaves
                // the values typed in the fields as they are.
                if((str.EndsWith(".pps") || str.EndsWith(".dsc"))) {
                    Byte[] ppsBuff = new Byte[128];
                    // Reads or builds the 128-byte PPS with zero sizes and no config, so the file
                    // alone supplies the contents. A negative return means failure; only the first
                    // error across the four tables is shown, because a later error is written only
                    // while the status text is still empty.
                    if(DSCCodec.GetOrGeneratePPS(str, 0, 0, null, i, ref ppsBuff) < 0) {
                        if(statusLabel.Text == "")
                            statusLabel.Text = "Error parsing PPS/DSC file for PPS Table " + i.ToString()+": "+ERR.m_errorMsg;
                    }
                    else if(DSCCodec.ParsePPS(ppsBuff, 0, ref dscImage) < 0) {
                        if(statusLabel.Text == "")
                            statusLabel.Text = "Error parsing PPS Table " + i.ToString() + ": " + ERR.m_errorMsg;
                    }
                    else {
                        configOK[i] = true;
                        config.sliceHeight = dscImage.sliceHeight;
                        config.sliceWidth = dscImage.sliceWidth;
                        config.pictureHeight = dscImage.picHeight;
                        config.pictureWidth = dscImage.picWidth;
                        // A minor version of 2 is treated as DSC 1.2; any other minor version
                        // clears the 1.2 box.
                        config.dscVersion12 = (dscImage.dscMinorVersion == 2);
                        config.useYUVInput = !dscImage.convertRGB;
                        config.useBlockPrediction = dscImage.blockPredEnable;
                        config.simple422 = dscImage.simple422;
                        config.native420 = dscImage.native420;
                        config.native422 = dscImage.native422;
                    }
                }
                Label bppLabel = (Label)GetControl("BPPLabel" + i.ToString());
                // dscImage is shared across the loop, so its BPP and BPC values are meaningful
                // only for a table whose file parsed; the label is hidden for every other table.
                bppLabel.Visible = configOK[i];
                bppLabel.Text = string.Format("BPP = {0}; BPC = {1}", dscImage.bitsPerPixel, dscImage.bitsPerComponent);
                Button bButton = (Button)GetControl("BrowseButton" + i.ToString());
                bButton.Enabled = enabled;
                TextBox sliceWBox = (TextBox)GetControl("SliceWidthTextBox" + i.ToString());
                sliceWBox.Text = config.sliceWidth.ToString();
                sliceWBox.Enabled = (enabled & !configOK[i]);
                TextBox sliceHBox = (TextBox)GetControl("SliceHeightTextBox" + i.ToString());
                sliceHBox.Text = config.sliceHeight.ToString();
                sliceHBox.Enabled = (enabled & !configOK[i]);
                TextBox picWBox = (TextBox)GetControl("PictureWidthTextBox" + i.ToString());
                picWBox.Text = config.pictureWidth.ToString();
                picWBox.Enabled = (enabled & !configOK[i]);
                TextBox picHBox = (TextBox)GetControl("PictureHeightTextBox" + i.ToString());
                picHBox.Text = config.pictureHeight.ToString();
                picHBox.Enabled = (enabled & !configOK[i]);
                RadioButton simple422BBox = (RadioButton)GetControl("SelSimple422Radio" + i.ToString());
                RadioButton native422BBox = (RadioButton)GetControl("SelNative422Radio" + i.ToString());
                RadioButton native420BBox = (RadioButton)GetControl("SelNative420Radio" + i.ToString());
                RadioButton native444BBox = (RadioButton)GetControl("Sel444Radio" + i.ToString());
                // Clearing the flags before the radios are set means a table that is not 1.2 falls
                // back to the Simple 4:2:2 or 4:4:4 radio instead of showing a disabled checked
                // radio.
                if (!config.dscVersion12)
                {            // The three modes below only work with DSC version 1.2
                    config.native420 = false;
                    config.native422 = false;
                }
                native422BBox.Enabled = (config.dscVersion12 && enabled & !configOK[i]);
                native420BBox.Enabled = (config.dscVersion12 && enabled & !configOK[i]);
                simple422BBox.Enabled = (enabled & !configOK[i]);
                native444BBox.Enabled = (enabled & !configOK[i]);
                native422BBox.Checked = config.native422;
                native420BBox.Checked = config.native420;
                simple422BBox.Checked = config.simple422;
                // 4:4:4 has no flag of its own; it is shown whenever none of the other three modes
                // is set.
                native444BBox.Checked = (!config.simple422 & !config.native420 & !config.native422);
                CheckBox checkBox = (CheckBox)GetControl("UseYUVInputCheckBox" + i.ToString());
                if(config.simple422 || config.native422 || config.native420)
                {       // YUV input is implied in these modes
                    config.useYUVInput = true;
                    checkBox.Enabled = false;
                }else
                    checkBox.Enabled = (enabled & !configOK[i]);
                checkBox.Checked = config.useYUVInput;
                checkBox = (CheckBox)GetControl("DSCV12CheckBox" + i.ToString());
                checkBox.Checked = config.dscVersion12;
                checkBox.Enabled = (enabled & !configOK[i]);
                checkBox = (CheckBox)GetControl("BlockPredEnableCheckBox" + i.ToString());
                checkBox.Checked = config.useBlockPrediction;
                checkBox.Enabled = (enabled & !configOK[i]);
            }
            m_settingData = false;
        }
        /*******************************************************************************/
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Frees designer-created components only on an explicit Dispose, then lets the base
            // Form release its own resources.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// SetData fills the controls, then CheckDefaultConfig parses them back and redisplays, so
        /// the first view already reflects the normalized values and any file load.
        /// </summary>
        private void ConfigDlg_Load(object sender, System.EventArgs e)
        {
            SetData(m_configSet);
            CheckDefaultConfig();
        }

        /// <summary>
        /// The table number is the last character of the button's name minus 48 (the code of '0');
        /// for "BrowseButton3", '3' is 51, giving 3. This only works for single-digit suffixes.
        /// </summary>
        private void BrowseButton_Click(object sender, System.EventArgs e)
        {
            string fileSpec = "";
            string id = ((Button)sender).Name;
            int index = (int)id[id.Length - 1] - 48;
            TextBox tBox = (TextBox)GetControl("ConfigFileTextBox" + index.ToString());
            string fn = tBox.Text;
            // With no current file, the dialog starts in the application directory.
            if (fn == "")
                fn = FileIO.AppDir();
            if (FileIO.BrowseOpenFile(fn, true, ref fileSpec, new string[] { "cfg", "pps", "dsc" }))
            {
                tBox.Text = fileSpec;
                tBox.SelectionStart = fileSpec.Length;
            }
            // Runs even when browsing is cancelled; after a new .pps/.dsc pick it loads that file
            // and locks the table's fields.
            CheckDefaultConfig();
        }

        /// <summary>
        /// Builds a DSCConfig from a rate-control file stem and adds it to list unless an entry
        /// with the same display name exists. A trailing "420" or "422" selects that native mode
        /// and forces YUV; the stem drops the last four characters, for example "abc_420" gives
        /// "YUV_420_abc". Otherwise YUV picks the YUV_444_ or RGB_444_ prefix; rec709 is applied
        /// only to YUV names.
        /// </summary>
        public static void AddDSCConfig(List<DSCConfig> list, string name, bool YUV, bool rec709) {
            DSCConfig config = new DSCConfig();
            config.configFn = FileIO.AppDir() + "\\rc_" + name + ".cfg";
            if (name.EndsWith("420"))
            {
                config.name = "YUV_420_" + name.Substring(0, name.Length - 4);
                config.useYUVInput = true;
                config.native420 = true;
                config.useRec709 = rec709;
            }
            else if (name.EndsWith("422"))
            {
                config.name = "YUV_422_" + name.Substring(0, name.Length - 4);
                config.useYUVInput = true;
                config.native422 = true;
                config.useRec709 = rec709;
            }
            else if(YUV) {
                config.name = "YUV_444_" + name;
                config.useYUVInput = true;
                config.useRec709 = rec709;
            }else
                config.name = "RGB_444_" + name;
            // Duplicate names are skipped, so calling this twice with the same arguments adds one
            // entry.
            if(list.Find(x => x.name == config.name) == null)
                list.Add(config);
        }
        #endregion

        private void ArgTextBox_Leave(object sender, System.EventArgs e)
        {
            CheckDefaultConfig();
        }

        private void UseYUVInputCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckDefaultConfig();
        }

        private void BlockPredEnableCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            CheckDefaultConfig();
        }

        /// <summary>
        /// Changing the selection raises CheckedChanged on both the old and the new radio; acting
        /// only on the newly checked one revalidates once per change.
        /// </summary>
        private void Radio_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                CheckDefaultConfig();
            }
        }

        private void DSCV12CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckDefaultConfig();
        }

        /// <summary>
        /// Revalidating here runs SetData, which copies table 1 into tables 2 to 4 and greys them
        /// out, or enables them again when the box is cleared.
        /// </summary>
        private void AllCommonCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckDefaultConfig();
        }

        /*************************************************************************************/

        private void WritePPSButton_Click(object sender, EventArgs e)
        {
            // Writes the current tables as consecutive 128-byte PPS records into a file the user
            // chooses. Nothing is written unless every table builds first.
            int res;
            string fileName = null;
            // Aborts on any parse error; on success m_configSet reflects the controls as shown.
            if (!CheckDefaultConfig())
                return;
            // Indexed 1 to 4 to match the table numbers, so slot 0 stays null.
            byte[][] ppsBuffs = new byte[5][];
            for (int i = 1; i <= 4; i++)            // Tables 1-4
            {
                DSCConfig config = m_configSet.m_dscConfigs[i-1];
                // Zero or negative picture sizes are rejected here, before any buffer is built.
                if ((config.pictureWidth <= 0) || (config.pictureHeight <= 0))
                {
                    statusLabel.Text = "Invalid picture dimensions for PPS buffer "+i.ToString();
                    return;
                }
                fileName = config.configFn;
                // Names other than .pps/.dsc are replaced with "ramp" before being passed to
                // GetOrGeneratePPS, together with the picture size and the config.
                if (!fileName.EndsWith(".pps") && !fileName.EndsWith(".dsc"))
                    fileName = "ramp";
                res = DSCCodec.GetOrGeneratePPS(fileName, config.pictureWidth, config.pictureHeight, config, i, ref ppsBuffs[i]);
                if (res < 0)
                {
                    statusLabel.Text = string.Format("Error {0} constructing PPS buffer {1}: {2}",
                        res, i, ERR.m_errorMsg);
                    return;
                }
                // With All Common on, only table 1 is built and later written, giving a 128-byte
                // file.
                if (m_configSet.m_allCommon)
                    break;
            }
            // Cancelling the save dialog leaves everything as it was, with no status message.
            if(!FileIO.BrowseSaveFile("", "PPS Files (*.pps)|*.pps", "pps", true, ref fileName))
                return;
            for (int i = 1; i <= 4; i++)
            {
                // Table 1 creates or truncates the file and later tables append to it. Offsets are
                // 128*(i-1), so for example table 3 starts at byte 256 and four tables make 512
                // bytes.
                FileMode fMode = i == 1 ? FileMode.Create : FileMode.Append;
                res = FileIO.FileWriteBytes(fileName, 128 * (i-1), ppsBuffs[i], 0, 128, fMode);
                if (res < 0)
                {
                    statusLabel.Text = string.Format("Error {0} writing PPS Table {1} file", res, i);
                    return;
                }
                if (m_configSet.m_allCommon)
                    break;
            }
            // Reported only after every required table was written without a negative result.
            statusLabel.Text = "PPS file created (" + fileName + ")";
        }

        /* Form Designer generated code *************************************************/

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PPSConfigDlg));
            this.OKButton = new System.Windows.Forms.Button();
            this.CnclButton = new System.Windows.Forms.Button();
            this.SliceHeightTextBox1 = new System.Windows.Forms.TextBox();
            this.HBPorchLabel = new System.Windows.Forms.Label();
            this.SliceWidthTextBox1 = new System.Windows.Forms.TextBox();
            this.HSyncLabel = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.UseYUVInputCheckBox1 = new System.Windows.Forms.CheckBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.BlockPredEnableCheckBox1 = new System.Windows.Forms.CheckBox();
            this.BrowseButton1 = new System.Windows.Forms.Button();
            this.ConfigFileTextBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.DSCV12CheckBox1 = new System.Windows.Forms.CheckBox();
            this.Sel444Radio1 = new System.Windows.Forms.RadioButton();
            this.SelSimple422Radio1 = new System.Windows.Forms.RadioButton();
            this.SelNative420Radio1 = new System.Windows.Forms.RadioButton();
            this.SelNative422Radio1 = new System.Windows.Forms.RadioButton();
            this.PPSGroup1 = new System.Windows.Forms.GroupBox();
            this.BPPLabel1 = new System.Windows.Forms.Label();
            this.PictureHeightTextBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.PictureWidthTextBox1 = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.PPSGroup2 = new System.Windows.Forms.GroupBox();
            this.BPPLabel2 = new System.Windows.Forms.Label();
            this.PictureHeightTextBox2 = new System.Windows.Forms.TextBox();
            this.UseYUVInputCheckBox2 = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.PictureWidthTextBox2 = new System.Windows.Forms.TextBox();
            this.SliceWidthTextBox2 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.SliceHeightTextBox2 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.Sel444Radio2 = new System.Windows.Forms.RadioButton();
            this.BlockPredEnableCheckBox2 = new System.Windows.Forms.CheckBox();
            this.SelNative422Radio2 = new System.Windows.Forms.RadioButton();
            this.BrowseButton2 = new System.Windows.Forms.Button();
            this.SelSimple422Radio2 = new System.Windows.Forms.RadioButton();
            this.ConfigFileTextBox2 = new System.Windows.Forms.TextBox();
            this.DSCV12CheckBox2 = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.SelNative420Radio2 = new System.Windows.Forms.RadioButton();
            this.PPSGroup3 = new System.Windows.Forms.GroupBox();
            this.BPPLabel3 = new System.Windows.Forms.Label();
            this.PictureHeightTextBox3 = new System.Windows.Forms.TextBox();
            this.UseYUVInputCheckBox3 = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.PictureWidthTextBox3 = new System.Windows.Forms.TextBox();
            this.SliceWidthTextBox3 = new System.Windows.Forms.TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.SliceHeightTextBox3 = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.Sel444Radio3 = new System.Windows.Forms.RadioButton();
            this.BlockPredEnableCheckBox3 = new System.Windows.Forms.CheckBox();
            this.SelNative422Radio3 = new System.Windows.Forms.RadioButton();
            this.BrowseButton3 = new System.Windows.Forms.Button();
            this.SelSimple422Radio3 = new System.Windows.Forms.RadioButton();
            this.ConfigFileTextBox3 = new System.Windows.Forms.TextBox();
            this.DSCV12CheckBox3 = new System.Windows.Forms.CheckBox();
            this.label16 = new System.Windows.Forms.Label();
            this.SelNative420Radio3 = new System.Windows.Forms.RadioButton();
            this.PPSGroup4 = new System.Windows.Forms.GroupBox();
            this.BPPLabel4 = new System.Windows.Forms.Label();
            this.PictureHeightTextBox4 = new System.Windows.Forms.TextBox();
            this.UseYUVInputCheckBox4 = new System.Windows.Forms.CheckBox();
            this.label17 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.PictureWidthTextBox4 = new System.Windows.Forms.TextBox();
            this.SliceWidthTextBox4 = new System.Windows.Forms.TextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.label20 = new System.Windows.Forms.Label();
            this.SliceHeightTextBox4 = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.Sel444Radio4 = new System.Windows.Forms.RadioButton();
            this.BlockPredEnableCheckBox4 = new System.Windows.Forms.CheckBox();
            this.SelNative422Radio4 = new System.Windows.Forms.RadioButton();
            this.BrowseButton4 = new System.Windows.Forms.Button();
            this.SelSimple422Radio4 = new System.Windows.Forms.RadioButton();
            this.ConfigFileTextBox4 = new System.Windows.Forms.TextBox();
            this.DSCV12CheckBox4 = new System.Windows.Forms.CheckBox();
            this.label22 = new System.Windows.Forms.Label();
            this.SelNative420Radio4 = new System.Windows.Forms.RadioButton();
            this.AllCommonCheckBox = new System.Windows.Forms.CheckBox();
            this.WritePPSButton = new System.Windows.Forms.Button();
            this.statusStrip1.SuspendLayout();
            this.PPSGroup1.SuspendLayout();
            this.PPSGroup2.SuspendLayout();
            this.PPSGroup3.SuspendLayout();
            this.PPSGroup4.SuspendLayout();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(323, 593);
            this.OKButton.Margin = new System.Windows.Forms.Padding(2);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(66, 43);
            this.OKButton.TabIndex = 12;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CnclButton
            // 
            this.CnclButton.Location = new System.Drawing.Point(399, 593);
            this.CnclButton.Margin = new System.Windows.Forms.Padding(2);
            this.CnclButton.Name = "CnclButton";
            this.CnclButton.Size = new System.Drawing.Size(69, 43);
            this.CnclButton.TabIndex = 13;
            this.CnclButton.Text = "Cancel";
            this.CnclButton.UseVisualStyleBackColor = true;
            this.CnclButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // SliceHeightTextBox1
            // 
            this.SliceHeightTextBox1.Location = new System.Drawing.Point(305, 73);
            this.SliceHeightTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.SliceHeightTextBox1.Name = "SliceHeightTextBox1";
            this.SliceHeightTextBox1.Size = new System.Drawing.Size(62, 21);
            this.SliceHeightTextBox1.TabIndex = 6;
            // 
            // HBPorchLabel
            // 
            this.HBPorchLabel.AutoSize = true;
            this.HBPorchLabel.Location = new System.Drawing.Point(196, 76);
            this.HBPorchLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.HBPorchLabel.Name = "HBPorchLabel";
            this.HBPorchLabel.Size = new System.Drawing.Size(110, 15);
            this.HBPorchLabel.TabIndex = 58;
            this.HBPorchLabel.Text = "Slice Height (lines)";
            this.HBPorchLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SliceWidthTextBox1
            // 
            this.SliceWidthTextBox1.Location = new System.Drawing.Point(305, 51);
            this.SliceWidthTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.SliceWidthTextBox1.Name = "SliceWidthTextBox1";
            this.SliceWidthTextBox1.Size = new System.Drawing.Size(62, 21);
            this.SliceWidthTextBox1.TabIndex = 5;
            // 
            // HSyncLabel
            // 
            this.HSyncLabel.AutoSize = true;
            this.HSyncLabel.Location = new System.Drawing.Point(209, 54);
            this.HSyncLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.HSyncLabel.Name = "HSyncLabel";
            this.HSyncLabel.Size = new System.Drawing.Size(95, 15);
            this.HSyncLabel.TabIndex = 56;
            this.HSyncLabel.Text = "Slice Width (pix)";
            this.HSyncLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 21);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(109, 15);
            this.label11.TabIndex = 84;
            this.label11.Text = "CFG/PPS/DSC File";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UseYUVInputCheckBox1
            // 
            this.UseYUVInputCheckBox1.AutoSize = true;
            this.UseYUVInputCheckBox1.Enabled = false;
            this.UseYUVInputCheckBox1.Location = new System.Drawing.Point(421, 69);
            this.UseYUVInputCheckBox1.Name = "UseYUVInputCheckBox1";
            this.UseYUVInputCheckBox1.Size = new System.Drawing.Size(104, 19);
            this.UseYUVInputCheckBox1.TabIndex = 8;
            this.UseYUVInputCheckBox1.Text = "Use YUV Input";
            this.UseYUVInputCheckBox1.UseVisualStyleBackColor = true;
            this.UseYUVInputCheckBox1.CheckedChanged += new System.EventHandler(this.UseYUVInputCheckBox_CheckedChanged);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 658);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(771, 22);
            this.statusStrip1.TabIndex = 108;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(756, 17);
            this.statusLabel.Spring = true;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // BlockPredEnableCheckBox1
            // 
            this.BlockPredEnableCheckBox1.AutoSize = true;
            this.BlockPredEnableCheckBox1.Location = new System.Drawing.Point(421, 89);
            this.BlockPredEnableCheckBox1.Name = "BlockPredEnableCheckBox1";
            this.BlockPredEnableCheckBox1.Size = new System.Drawing.Size(139, 19);
            this.BlockPredEnableCheckBox1.TabIndex = 9;
            this.BlockPredEnableCheckBox1.Text = "Use Block Prediction";
            this.BlockPredEnableCheckBox1.UseVisualStyleBackColor = true;
            this.BlockPredEnableCheckBox1.CheckedChanged += new System.EventHandler(this.BlockPredEnableCheckBox_CheckedChanged);
            // 
            // BrowseButton1
            // 
            this.BrowseButton1.Location = new System.Drawing.Point(652, 15);
            this.BrowseButton1.Name = "BrowseButton1";
            this.BrowseButton1.Size = new System.Drawing.Size(59, 24);
            this.BrowseButton1.TabIndex = 4;
            this.BrowseButton1.Text = "Browse...";
            this.BrowseButton1.UseVisualStyleBackColor = true;
            this.BrowseButton1.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // ConfigFileTextBox1
            // 
            this.ConfigFileTextBox1.Location = new System.Drawing.Point(113, 18);
            this.ConfigFileTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.ConfigFileTextBox1.Name = "ConfigFileTextBox1";
            this.ConfigFileTextBox1.Size = new System.Drawing.Size(528, 21);
            this.ConfigFileTextBox1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(185, 100);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(232, 15);
            this.label1.TabIndex = 130;
            this.label1.Text = "(Set to zero for full picture width or height)";
            // 
            // DSCV12CheckBox1
            // 
            this.DSCV12CheckBox1.AutoSize = true;
            this.DSCV12CheckBox1.Location = new System.Drawing.Point(421, 49);
            this.DSCV12CheckBox1.Name = "DSCV12CheckBox1";
            this.DSCV12CheckBox1.Size = new System.Drawing.Size(92, 19);
            this.DSCV12CheckBox1.TabIndex = 131;
            this.DSCV12CheckBox1.Text = "DSC Ver 1.2";
            this.DSCV12CheckBox1.UseVisualStyleBackColor = true;
            this.DSCV12CheckBox1.CheckedChanged += new System.EventHandler(this.DSCV12CheckBox_CheckedChanged);
            // 
            // Sel444Radio1
            // 
            this.Sel444Radio1.AutoSize = true;
            this.Sel444Radio1.Location = new System.Drawing.Point(577, 47);
            this.Sel444Radio1.Name = "Sel444Radio1";
            this.Sel444Radio1.Size = new System.Drawing.Size(89, 19);
            this.Sel444Radio1.TabIndex = 132;
            this.Sel444Radio1.TabStop = true;
            this.Sel444Radio1.Text = "Native 4:4:4";
            this.Sel444Radio1.UseVisualStyleBackColor = true;
            this.Sel444Radio1.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // SelSimple422Radio1
            // 
            this.SelSimple422Radio1.AutoSize = true;
            this.SelSimple422Radio1.Location = new System.Drawing.Point(577, 66);
            this.SelSimple422Radio1.Name = "SelSimple422Radio1";
            this.SelSimple422Radio1.Size = new System.Drawing.Size(94, 19);
            this.SelSimple422Radio1.TabIndex = 133;
            this.SelSimple422Radio1.TabStop = true;
            this.SelSimple422Radio1.Text = "Simple 4:2:2";
            this.SelSimple422Radio1.UseVisualStyleBackColor = true;
            this.SelSimple422Radio1.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // SelNative420Radio1
            // 
            this.SelNative420Radio1.AutoSize = true;
            this.SelNative420Radio1.Location = new System.Drawing.Point(577, 104);
            this.SelNative420Radio1.Name = "SelNative420Radio1";
            this.SelNative420Radio1.Size = new System.Drawing.Size(89, 19);
            this.SelNative420Radio1.TabIndex = 134;
            this.SelNative420Radio1.TabStop = true;
            this.SelNative420Radio1.Text = "Native 4:2:0";
            this.SelNative420Radio1.UseVisualStyleBackColor = true;
            this.SelNative420Radio1.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // SelNative422Radio1
            // 
            this.SelNative422Radio1.AutoSize = true;
            this.SelNative422Radio1.Location = new System.Drawing.Point(577, 85);
            this.SelNative422Radio1.Name = "SelNative422Radio1";
            this.SelNative422Radio1.Size = new System.Drawing.Size(89, 19);
            this.SelNative422Radio1.TabIndex = 136;
            this.SelNative422Radio1.TabStop = true;
            this.SelNative422Radio1.Text = "Native 4:2:2";
            this.SelNative422Radio1.UseVisualStyleBackColor = true;
            this.SelNative422Radio1.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // PPSGroup1
            // 
            this.PPSGroup1.Controls.Add(this.BPPLabel1);
            this.PPSGroup1.Controls.Add(this.PictureHeightTextBox1);
            this.PPSGroup1.Controls.Add(this.UseYUVInputCheckBox1);
            this.PPSGroup1.Controls.Add(this.label2);
            this.PPSGroup1.Controls.Add(this.HSyncLabel);
            this.PPSGroup1.Controls.Add(this.PictureWidthTextBox1);
            this.PPSGroup1.Controls.Add(this.SliceWidthTextBox1);
            this.PPSGroup1.Controls.Add(this.label3);
            this.PPSGroup1.Controls.Add(this.HBPorchLabel);
            this.PPSGroup1.Controls.Add(this.SliceHeightTextBox1);
            this.PPSGroup1.Controls.Add(this.label11);
            this.PPSGroup1.Controls.Add(this.Sel444Radio1);
            this.PPSGroup1.Controls.Add(this.BlockPredEnableCheckBox1);
            this.PPSGroup1.Controls.Add(this.SelNative422Radio1);
            this.PPSGroup1.Controls.Add(this.BrowseButton1);
            this.PPSGroup1.Controls.Add(this.SelSimple422Radio1);
            this.PPSGroup1.Controls.Add(this.ConfigFileTextBox1);
            this.PPSGroup1.Controls.Add(this.DSCV12CheckBox1);
            this.PPSGroup1.Controls.Add(this.label1);
            this.PPSGroup1.Controls.Add(this.SelNative420Radio1);
            this.PPSGroup1.Location = new System.Drawing.Point(27, 45);
            this.PPSGroup1.Name = "PPSGroup1";
            this.PPSGroup1.Size = new System.Drawing.Size(724, 130);
            this.PPSGroup1.TabIndex = 142;
            this.PPSGroup1.TabStop = false;
            this.PPSGroup1.Text = "PPS Table 1";
            // 
            // BPPLabel1
            // 
            this.BPPLabel1.AutoSize = true;
            this.BPPLabel1.Location = new System.Drawing.Point(29, 103);
            this.BPPLabel1.Name = "BPPLabel1";
            this.BPPLabel1.Size = new System.Drawing.Size(101, 15);
            this.BPPLabel1.TabIndex = 147;
            this.BPPLabel1.Text = "BPP = 8; BPC = 8";
            // 
            // PictureHeightTextBox1
            // 
            this.PictureHeightTextBox1.Location = new System.Drawing.Point(113, 72);
            this.PictureHeightTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.PictureHeightTextBox1.Name = "PictureHeightTextBox1";
            this.PictureHeightTextBox1.Size = new System.Drawing.Size(62, 21);
            this.PictureHeightTextBox1.TabIndex = 144;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 77);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 15);
            this.label2.TabIndex = 146;
            this.label2.Text = "Pic Height (lines)";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PictureWidthTextBox1
            // 
            this.PictureWidthTextBox1.Location = new System.Drawing.Point(113, 50);
            this.PictureWidthTextBox1.Margin = new System.Windows.Forms.Padding(2);
            this.PictureWidthTextBox1.Name = "PictureWidthTextBox1";
            this.PictureWidthTextBox1.Size = new System.Drawing.Size(62, 21);
            this.PictureWidthTextBox1.TabIndex = 143;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(27, 55);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(85, 15);
            this.label3.TabIndex = 145;
            this.label3.Text = "Pic Width (pix)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PPSGroup2
            // 
            this.PPSGroup2.Controls.Add(this.BPPLabel2);
            this.PPSGroup2.Controls.Add(this.PictureHeightTextBox2);
            this.PPSGroup2.Controls.Add(this.UseYUVInputCheckBox2);
            this.PPSGroup2.Controls.Add(this.label4);
            this.PPSGroup2.Controls.Add(this.label5);
            this.PPSGroup2.Controls.Add(this.PictureWidthTextBox2);
            this.PPSGroup2.Controls.Add(this.SliceWidthTextBox2);
            this.PPSGroup2.Controls.Add(this.label6);
            this.PPSGroup2.Controls.Add(this.label7);
            this.PPSGroup2.Controls.Add(this.SliceHeightTextBox2);
            this.PPSGroup2.Controls.Add(this.label8);
            this.PPSGroup2.Controls.Add(this.Sel444Radio2);
            this.PPSGroup2.Controls.Add(this.BlockPredEnableCheckBox2);
            this.PPSGroup2.Controls.Add(this.SelNative422Radio2);
            this.PPSGroup2.Controls.Add(this.BrowseButton2);
            this.PPSGroup2.Controls.Add(this.SelSimple422Radio2);
            this.PPSGroup2.Controls.Add(this.ConfigFileTextBox2);
            this.PPSGroup2.Controls.Add(this.DSCV12CheckBox2);
            this.PPSGroup2.Controls.Add(this.label9);
            this.PPSGroup2.Controls.Add(this.SelNative420Radio2);
            this.PPSGroup2.Location = new System.Drawing.Point(27, 181);
            this.PPSGroup2.Name = "PPSGroup2";
            this.PPSGroup2.Size = new System.Drawing.Size(724, 130);
            this.PPSGroup2.TabIndex = 143;
            this.PPSGroup2.TabStop = false;
            this.PPSGroup2.Text = "PPS Table 2";
            // 
            // BPPLabel2
            // 
            this.BPPLabel2.AutoSize = true;
            this.BPPLabel2.Location = new System.Drawing.Point(29, 103);
            this.BPPLabel2.Name = "BPPLabel2";
            this.BPPLabel2.Size = new System.Drawing.Size(101, 15);
            this.BPPLabel2.TabIndex = 148;
            this.BPPLabel2.Text = "BPP = 8; BPC = 8";
            // 
            // PictureHeightTextBox2
            // 
            this.PictureHeightTextBox2.Location = new System.Drawing.Point(113, 72);
            this.PictureHeightTextBox2.Margin = new System.Windows.Forms.Padding(2);
            this.PictureHeightTextBox2.Name = "PictureHeightTextBox2";
            this.PictureHeightTextBox2.Size = new System.Drawing.Size(62, 21);
            this.PictureHeightTextBox2.TabIndex = 144;
            // 
            // UseYUVInputCheckBox2
            // 
            this.UseYUVInputCheckBox2.AutoSize = true;
            this.UseYUVInputCheckBox2.Enabled = false;
            this.UseYUVInputCheckBox2.Location = new System.Drawing.Point(421, 69);
            this.UseYUVInputCheckBox2.Name = "UseYUVInputCheckBox2";
            this.UseYUVInputCheckBox2.Size = new System.Drawing.Size(104, 19);
            this.UseYUVInputCheckBox2.TabIndex = 8;
            this.UseYUVInputCheckBox2.Text = "Use YUV Input";
            this.UseYUVInputCheckBox2.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 77);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 15);
            this.label4.TabIndex = 146;
            this.label4.Text = "Pic Height (lines)";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(209, 54);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(95, 15);
            this.label5.TabIndex = 56;
            this.label5.Text = "Slice Width (pix)";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PictureWidthTextBox2
            // 
            this.PictureWidthTextBox2.Location = new System.Drawing.Point(113, 50);
            this.PictureWidthTextBox2.Margin = new System.Windows.Forms.Padding(2);
            this.PictureWidthTextBox2.Name = "PictureWidthTextBox2";
            this.PictureWidthTextBox2.Size = new System.Drawing.Size(62, 21);
            this.PictureWidthTextBox2.TabIndex = 143;
            // 
            // SliceWidthTextBox2
            // 
            this.SliceWidthTextBox2.Location = new System.Drawing.Point(305, 51);
            this.SliceWidthTextBox2.Margin = new System.Windows.Forms.Padding(2);
            this.SliceWidthTextBox2.Name = "SliceWidthTextBox2";
            this.SliceWidthTextBox2.Size = new System.Drawing.Size(62, 21);
            this.SliceWidthTextBox2.TabIndex = 5;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(27, 55);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(85, 15);
            this.label6.TabIndex = 145;
            this.label6.Text = "Pic Width (pix)";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(196, 76);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(110, 15);
            this.label7.TabIndex = 58;
            this.label7.Text = "Slice Height (lines)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SliceHeightTextBox2
            // 
            this.SliceHeightTextBox2.Location = new System.Drawing.Point(305, 73);
            this.SliceHeightTextBox2.Margin = new System.Windows.Forms.Padding(2);
            this.SliceHeightTextBox2.Name = "SliceHeightTextBox2";
            this.SliceHeightTextBox2.Size = new System.Drawing.Size(62, 21);
            this.SliceHeightTextBox2.TabIndex = 6;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 21);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(109, 15);
            this.label8.TabIndex = 84;
            this.label8.Text = "CFG/PPS/DSC File";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Sel444Radio2
            // 
            this.Sel444Radio2.AutoSize = true;
            this.Sel444Radio2.Location = new System.Drawing.Point(577, 47);
            this.Sel444Radio2.Name = "Sel444Radio2";
            this.Sel444Radio2.Size = new System.Drawing.Size(89, 19);
            this.Sel444Radio2.TabIndex = 132;
            this.Sel444Radio2.TabStop = true;
            this.Sel444Radio2.Text = "Native 4:4:4";
            this.Sel444Radio2.UseVisualStyleBackColor = true;
            this.Sel444Radio2.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // BlockPredEnableCheckBox2
            // 
            this.BlockPredEnableCheckBox2.AutoSize = true;
            this.BlockPredEnableCheckBox2.Location = new System.Drawing.Point(421, 89);
            this.BlockPredEnableCheckBox2.Name = "BlockPredEnableCheckBox2";
            this.BlockPredEnableCheckBox2.Size = new System.Drawing.Size(139, 19);
            this.BlockPredEnableCheckBox2.TabIndex = 9;
            this.BlockPredEnableCheckBox2.Text = "Use Block Prediction";
            this.BlockPredEnableCheckBox2.UseVisualStyleBackColor = true;
            // 
            // SelNative422Radio2
            // 
            this.SelNative422Radio2.AutoSize = true;
            this.SelNative422Radio2.Location = new System.Drawing.Point(577, 85);
            this.SelNative422Radio2.Name = "SelNative422Radio2";
            this.SelNative422Radio2.Size = new System.Drawing.Size(89, 19);
            this.SelNative422Radio2.TabIndex = 136;
            this.SelNative422Radio2.TabStop = true;
            this.SelNative422Radio2.Text = "Native 4:2:2";
            this.SelNative422Radio2.UseVisualStyleBackColor = true;
            this.SelNative422Radio2.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // BrowseButton2
            // 
            this.BrowseButton2.Location = new System.Drawing.Point(652, 15);
            this.BrowseButton2.Name = "BrowseButton2";
            this.BrowseButton2.Size = new System.Drawing.Size(59, 24);
            this.BrowseButton2.TabIndex = 4;
            this.BrowseButton2.Text = "Browse...";
            this.BrowseButton2.UseVisualStyleBackColor = true;
            this.BrowseButton2.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // SelSimple422Radio2
            // 
            this.SelSimple422Radio2.AutoSize = true;
            this.SelSimple422Radio2.Location = new System.Drawing.Point(577, 66);
            this.SelSimple422Radio2.Name = "SelSimple422Radio2";
            this.SelSimple422Radio2.Size = new System.Drawing.Size(94, 19);
            this.SelSimple422Radio2.TabIndex = 133;
            this.SelSimple422Radio2.TabStop = true;
            this.SelSimple422Radio2.Text = "Simple 4:2:2";
            this.SelSimple422Radio2.UseVisualStyleBackColor = true;
            this.SelSimple422Radio2.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // ConfigFileTextBox2
            // 
            this.ConfigFileTextBox2.Location = new System.Drawing.Point(113, 18);
            this.ConfigFileTextBox2.Margin = new System.Windows.Forms.Padding(2);
            this.ConfigFileTextBox2.Name = "ConfigFileTextBox2";
            this.ConfigFileTextBox2.Size = new System.Drawing.Size(528, 21);
            this.ConfigFileTextBox2.TabIndex = 3;
            // 
            // DSCV12CheckBox2
            // 
            this.DSCV12CheckBox2.AutoSize = true;
            this.DSCV12CheckBox2.Location = new System.Drawing.Point(421, 49);
            this.DSCV12CheckBox2.Name = "DSCV12CheckBox2";
            this.DSCV12CheckBox2.Size = new System.Drawing.Size(92, 19);
            this.DSCV12CheckBox2.TabIndex = 131;
            this.DSCV12CheckBox2.Text = "DSC Ver 1.2";
            this.DSCV12CheckBox2.UseVisualStyleBackColor = true;
            this.DSCV12CheckBox2.CheckedChanged += new System.EventHandler(this.DSCV12CheckBox_CheckedChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(185, 100);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(232, 15);
            this.label9.TabIndex = 130;
            this.label9.Text = "(Set to zero for full picture width or height)";
            // 
            // SelNative420Radio2
            // 
            this.SelNative420Radio2.AutoSize = true;
            this.SelNative420Radio2.Location = new System.Drawing.Point(577, 104);
            this.SelNative420Radio2.Name = "SelNative420Radio2";
            this.SelNative420Radio2.Size = new System.Drawing.Size(89, 19);
            this.SelNative420Radio2.TabIndex = 134;
            this.SelNative420Radio2.TabStop = true;
            this.SelNative420Radio2.Text = "Native 4:2:0";
            this.SelNative420Radio2.UseVisualStyleBackColor = true;
            this.SelNative420Radio2.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // PPSGroup3
            // 
            this.PPSGroup3.Controls.Add(this.BPPLabel3);
            this.PPSGroup3.Controls.Add(this.PictureHeightTextBox3);
            this.PPSGroup3.Controls.Add(this.UseYUVInputCheckBox3);
            this.PPSGroup3.Controls.Add(this.label10);
            this.PPSGroup3.Controls.Add(this.label12);
            this.PPSGroup3.Controls.Add(this.PictureWidthTextBox3);
            this.PPSGroup3.Controls.Add(this.SliceWidthTextBox3);
            this.PPSGroup3.Controls.Add(this.label13);
            this.PPSGroup3.Controls.Add(this.label14);
            this.PPSGroup3.Controls.Add(this.SliceHeightTextBox3);
            this.PPSGroup3.Controls.Add(this.label15);
            this.PPSGroup3.Controls.Add(this.Sel444Radio3);
            this.PPSGroup3.Controls.Add(this.BlockPredEnableCheckBox3);
            this.PPSGroup3.Controls.Add(this.SelNative422Radio3);
            this.PPSGroup3.Controls.Add(this.BrowseButton3);
            this.PPSGroup3.Controls.Add(this.SelSimple422Radio3);
            this.PPSGroup3.Controls.Add(this.ConfigFileTextBox3);
            this.PPSGroup3.Controls.Add(this.DSCV12CheckBox3);
            this.PPSGroup3.Controls.Add(this.label16);
            this.PPSGroup3.Controls.Add(this.SelNative420Radio3);
            this.PPSGroup3.Location = new System.Drawing.Point(27, 317);
            this.PPSGroup3.Name = "PPSGroup3";
            this.PPSGroup3.Size = new System.Drawing.Size(724, 130);
            this.PPSGroup3.TabIndex = 144;
            this.PPSGroup3.TabStop = false;
            this.PPSGroup3.Text = "PPS Table 3";
            // 
            // BPPLabel3
            // 
            this.BPPLabel3.AutoSize = true;
            this.BPPLabel3.Location = new System.Drawing.Point(29, 103);
            this.BPPLabel3.Name = "BPPLabel3";
            this.BPPLabel3.Size = new System.Drawing.Size(101, 15);
            this.BPPLabel3.TabIndex = 148;
            this.BPPLabel3.Text = "BPP = 8; BPC = 8";
            // 
            // PictureHeightTextBox3
            // 
            this.PictureHeightTextBox3.Location = new System.Drawing.Point(113, 72);
            this.PictureHeightTextBox3.Margin = new System.Windows.Forms.Padding(2);
            this.PictureHeightTextBox3.Name = "PictureHeightTextBox3";
            this.PictureHeightTextBox3.Size = new System.Drawing.Size(62, 21);
            this.PictureHeightTextBox3.TabIndex = 144;
            // 
            // UseYUVInputCheckBox3
            // 
            this.UseYUVInputCheckBox3.AutoSize = true;
            this.UseYUVInputCheckBox3.Enabled = false;
            this.UseYUVInputCheckBox3.Location = new System.Drawing.Point(421, 69);
            this.UseYUVInputCheckBox3.Name = "UseYUVInputCheckBox3";
            this.UseYUVInputCheckBox3.Size = new System.Drawing.Size(104, 19);
            this.UseYUVInputCheckBox3.TabIndex = 8;
            this.UseYUVInputCheckBox3.Text = "Use YUV Input";
            this.UseYUVInputCheckBox3.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(12, 77);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(100, 15);
            this.label10.TabIndex = 146;
            this.label10.Text = "Pic Height (lines)";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(209, 54);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(95, 15);
            this.label12.TabIndex = 56;
            this.label12.Text = "Slice Width (pix)";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PictureWidthTextBox3
            // 
            this.PictureWidthTextBox3.Location = new System.Drawing.Point(113, 50);
            this.PictureWidthTextBox3.Margin = new System.Windows.Forms.Padding(2);
            this.PictureWidthTextBox3.Name = "PictureWidthTextBox3";
            this.PictureWidthTextBox3.Size = new System.Drawing.Size(62, 21);
            this.PictureWidthTextBox3.TabIndex = 143;
            // 
            // SliceWidthTextBox3
            // 
            this.SliceWidthTextBox3.Location = new System.Drawing.Point(305, 51);
            this.SliceWidthTextBox3.Margin = new System.Windows.Forms.Padding(2);
            this.SliceWidthTextBox3.Name = "SliceWidthTextBox3";
            this.SliceWidthTextBox3.Size = new System.Drawing.Size(62, 21);
            this.SliceWidthTextBox3.TabIndex = 5;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(27, 55);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(85, 15);
            this.label13.TabIndex = 145;
            this.label13.Text = "Pic Width (pix)";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(196, 76);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(110, 15);
            this.label14.TabIndex = 58;
            this.label14.Text = "Slice Height (lines)";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SliceHeightTextBox3
            // 
            this.SliceHeightTextBox3.Location = new System.Drawing.Point(305, 73);
            this.SliceHeightTextBox3.Margin = new System.Windows.Forms.Padding(2);
            this.SliceHeightTextBox3.Name = "SliceHeightTextBox3";
            this.SliceHeightTextBox3.Size = new System.Drawing.Size(62, 21);
            this.SliceHeightTextBox3.TabIndex = 6;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(3, 21);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(109, 15);
            this.label15.TabIndex = 84;
            this.label15.Text = "CFG/PPS/DSC File";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Sel444Radio3
            // 
            this.Sel444Radio3.AutoSize = true;
            this.Sel444Radio3.Location = new System.Drawing.Point(577, 47);
            this.Sel444Radio3.Name = "Sel444Radio3";
            this.Sel444Radio3.Size = new System.Drawing.Size(89, 19);
            this.Sel444Radio3.TabIndex = 132;
            this.Sel444Radio3.TabStop = true;
            this.Sel444Radio3.Text = "Native 4:4:4";
            this.Sel444Radio3.UseVisualStyleBackColor = true;
            this.Sel444Radio3.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // BlockPredEnableCheckBox3
            // 
            this.BlockPredEnableCheckBox3.AutoSize = true;
            this.BlockPredEnableCheckBox3.Location = new System.Drawing.Point(421, 89);
            this.BlockPredEnableCheckBox3.Name = "BlockPredEnableCheckBox3";
            this.BlockPredEnableCheckBox3.Size = new System.Drawing.Size(139, 19);
            this.BlockPredEnableCheckBox3.TabIndex = 9;
            this.BlockPredEnableCheckBox3.Text = "Use Block Prediction";
            this.BlockPredEnableCheckBox3.UseVisualStyleBackColor = true;
            // 
            // SelNative422Radio3
            // 
            this.SelNative422Radio3.AutoSize = true;
            this.SelNative422Radio3.Location = new System.Drawing.Point(577, 85);
            this.SelNative422Radio3.Name = "SelNative422Radio3";
            this.SelNative422Radio3.Size = new System.Drawing.Size(89, 19);
            this.SelNative422Radio3.TabIndex = 136;
            this.SelNative422Radio3.TabStop = true;
            this.SelNative422Radio3.Text = "Native 4:2:2";
            this.SelNative422Radio3.UseVisualStyleBackColor = true;
            this.SelNative422Radio3.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // BrowseButton3
            // 
            this.BrowseButton3.Location = new System.Drawing.Point(652, 15);
            this.BrowseButton3.Name = "BrowseButton3";
            this.BrowseButton3.Size = new System.Drawing.Size(59, 24);
            this.BrowseButton3.TabIndex = 4;
            this.BrowseButton3.Text = "Browse...";
            this.BrowseButton3.UseVisualStyleBackColor = true;
            this.BrowseButton3.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // SelSimple422Radio3
            // 
            this.SelSimple422Radio3.AutoSize = true;
            this.SelSimple422Radio3.Location = new System.Drawing.Point(577, 66);
            this.SelSimple422Radio3.Name = "SelSimple422Radio3";
            this.SelSimple422Radio3.Size = new System.Drawing.Size(94, 19);
            this.SelSimple422Radio3.TabIndex = 133;
            this.SelSimple422Radio3.TabStop = true;
            this.SelSimple422Radio3.Text = "Simple 4:2:2";
            this.SelSimple422Radio3.UseVisualStyleBackColor = true;
            this.SelSimple422Radio3.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // ConfigFileTextBox3
            // 
            this.ConfigFileTextBox3.Location = new System.Drawing.Point(113, 18);
            this.ConfigFileTextBox3.Margin = new System.Windows.Forms.Padding(2);
            this.ConfigFileTextBox3.Name = "ConfigFileTextBox3";
            this.ConfigFileTextBox3.Size = new System.Drawing.Size(528, 21);
            this.ConfigFileTextBox3.TabIndex = 3;
            // 
            // DSCV12CheckBox3
            // 
            this.DSCV12CheckBox3.AutoSize = true;
            this.DSCV12CheckBox3.Location = new System.Drawing.Point(421, 49);
            this.DSCV12CheckBox3.Name = "DSCV12CheckBox3";
            this.DSCV12CheckBox3.Size = new System.Drawing.Size(92, 19);
            this.DSCV12CheckBox3.TabIndex = 131;
            this.DSCV12CheckBox3.Text = "DSC Ver 1.2";
            this.DSCV12CheckBox3.UseVisualStyleBackColor = true;
            this.DSCV12CheckBox3.CheckedChanged += new System.EventHandler(this.DSCV12CheckBox_CheckedChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(185, 100);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(232, 15);
            this.label16.TabIndex = 130;
            this.label16.Text = "(Set to zero for full picture width or height)";
            // 
            // SelNative420Radio3
            // 
            this.SelNative420Radio3.AutoSize = true;
            this.SelNative420Radio3.Location = new System.Drawing.Point(577, 104);
            this.SelNative420Radio3.Name = "SelNative420Radio3";
            this.SelNative420Radio3.Size = new System.Drawing.Size(89, 19);
            this.SelNative420Radio3.TabIndex = 134;
            this.SelNative420Radio3.TabStop = true;
            this.SelNative420Radio3.Text = "Native 4:2:0";
            this.SelNative420Radio3.UseVisualStyleBackColor = true;
            this.SelNative420Radio3.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // PPSGroup4
            // 
            this.PPSGroup4.Controls.Add(this.BPPLabel4);
            this.PPSGroup4.Controls.Add(this.PictureHeightTextBox4);
            this.PPSGroup4.Controls.Add(this.UseYUVInputCheckBox4);
            this.PPSGroup4.Controls.Add(this.label17);
            this.PPSGroup4.Controls.Add(this.label18);
            this.PPSGroup4.Controls.Add(this.PictureWidthTextBox4);
            this.PPSGroup4.Controls.Add(this.SliceWidthTextBox4);
            this.PPSGroup4.Controls.Add(this.label19);
            this.PPSGroup4.Controls.Add(this.label20);
            this.PPSGroup4.Controls.Add(this.SliceHeightTextBox4);
            this.PPSGroup4.Controls.Add(this.label21);
            this.PPSGroup4.Controls.Add(this.Sel444Radio4);
            this.PPSGroup4.Controls.Add(this.BlockPredEnableCheckBox4);
            this.PPSGroup4.Controls.Add(this.SelNative422Radio4);
            this.PPSGroup4.Controls.Add(this.BrowseButton4);
            this.PPSGroup4.Controls.Add(this.SelSimple422Radio4);
            this.PPSGroup4.Controls.Add(this.ConfigFileTextBox4);
            this.PPSGroup4.Controls.Add(this.DSCV12CheckBox4);
            this.PPSGroup4.Controls.Add(this.label22);
            this.PPSGroup4.Controls.Add(this.SelNative420Radio4);
            this.PPSGroup4.Location = new System.Drawing.Point(27, 453);
            this.PPSGroup4.Name = "PPSGroup4";
            this.PPSGroup4.Size = new System.Drawing.Size(724, 130);
            this.PPSGroup4.TabIndex = 145;
            this.PPSGroup4.TabStop = false;
            this.PPSGroup4.Text = "PPS Table 4";
            // 
            // BPPLabel4
            // 
            this.BPPLabel4.AutoSize = true;
            this.BPPLabel4.Location = new System.Drawing.Point(29, 103);
            this.BPPLabel4.Name = "BPPLabel4";
            this.BPPLabel4.Size = new System.Drawing.Size(101, 15);
            this.BPPLabel4.TabIndex = 149;
            this.BPPLabel4.Text = "BPP = 8; BPC = 8";
            // 
            // PictureHeightTextBox4
            // 
            this.PictureHeightTextBox4.Location = new System.Drawing.Point(113, 72);
            this.PictureHeightTextBox4.Margin = new System.Windows.Forms.Padding(2);
            this.PictureHeightTextBox4.Name = "PictureHeightTextBox4";
            this.PictureHeightTextBox4.Size = new System.Drawing.Size(62, 21);
            this.PictureHeightTextBox4.TabIndex = 144;
            // 
            // UseYUVInputCheckBox4
            // 
            this.UseYUVInputCheckBox4.AutoSize = true;
            this.UseYUVInputCheckBox4.Enabled = false;
            this.UseYUVInputCheckBox4.Location = new System.Drawing.Point(421, 69);
            this.UseYUVInputCheckBox4.Name = "UseYUVInputCheckBox4";
            this.UseYUVInputCheckBox4.Size = new System.Drawing.Size(104, 19);
            this.UseYUVInputCheckBox4.TabIndex = 8;
            this.UseYUVInputCheckBox4.Text = "Use YUV Input";
            this.UseYUVInputCheckBox4.UseVisualStyleBackColor = true;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(12, 77);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(100, 15);
            this.label17.TabIndex = 146;
            this.label17.Text = "Pic Height (lines)";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(209, 54);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(95, 15);
            this.label18.TabIndex = 56;
            this.label18.Text = "Slice Width (pix)";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PictureWidthTextBox4
            // 
            this.PictureWidthTextBox4.Location = new System.Drawing.Point(113, 50);
            this.PictureWidthTextBox4.Margin = new System.Windows.Forms.Padding(2);
            this.PictureWidthTextBox4.Name = "PictureWidthTextBox4";
            this.PictureWidthTextBox4.Size = new System.Drawing.Size(62, 21);
            this.PictureWidthTextBox4.TabIndex = 143;
            // 
            // SliceWidthTextBox4
            // 
            this.SliceWidthTextBox4.Location = new System.Drawing.Point(305, 51);
            this.SliceWidthTextBox4.Margin = new System.Windows.Forms.Padding(2);
            this.SliceWidthTextBox4.Name = "SliceWidthTextBox4";
            this.SliceWidthTextBox4.Size = new System.Drawing.Size(62, 21);
            this.SliceWidthTextBox4.TabIndex = 5;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(27, 55);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(85, 15);
            this.label19.TabIndex = 145;
            this.label19.Text = "Pic Width (pix)";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(196, 76);
            this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(110, 15);
            this.label20.TabIndex = 58;
            this.label20.Text = "Slice Height (lines)";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SliceHeightTextBox4
            // 
            this.SliceHeightTextBox4.Location = new System.Drawing.Point(305, 73);
            this.SliceHeightTextBox4.Margin = new System.Windows.Forms.Padding(2);
            this.SliceHeightTextBox4.Name = "SliceHeightTextBox4";
            this.SliceHeightTextBox4.Size = new System.Drawing.Size(62, 21);
            this.SliceHeightTextBox4.TabIndex = 6;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(3, 21);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(109, 15);
            this.label21.TabIndex = 84;
            this.label21.Text = "CFG/PPS/DSC File";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Sel444Radio4
            // 
            this.Sel444Radio4.AutoSize = true;
            this.Sel444Radio4.Location = new System.Drawing.Point(577, 47);
            this.Sel444Radio4.Name = "Sel444Radio4";
            this.Sel444Radio4.Size = new System.Drawing.Size(89, 19);
            this.Sel444Radio4.TabIndex = 132;
            this.Sel444Radio4.TabStop = true;
            this.Sel444Radio4.Text = "Native 4:4:4";
            this.Sel444Radio4.UseVisualStyleBackColor = true;
            this.Sel444Radio4.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // BlockPredEnableCheckBox4
            // 
            this.BlockPredEnableCheckBox4.AutoSize = true;
            this.BlockPredEnableCheckBox4.Location = new System.Drawing.Point(421, 89);
            this.BlockPredEnableCheckBox4.Name = "BlockPredEnableCheckBox4";
            this.BlockPredEnableCheckBox4.Size = new System.Drawing.Size(139, 19);
            this.BlockPredEnableCheckBox4.TabIndex = 9;
            this.BlockPredEnableCheckBox4.Text = "Use Block Prediction";
            this.BlockPredEnableCheckBox4.UseVisualStyleBackColor = true;
            // 
            // SelNative422Radio4
            // 
            this.SelNative422Radio4.AutoSize = true;
            this.SelNative422Radio4.Location = new System.Drawing.Point(577, 85);
            this.SelNative422Radio4.Name = "SelNative422Radio4";
            this.SelNative422Radio4.Size = new System.Drawing.Size(89, 19);
            this.SelNative422Radio4.TabIndex = 136;
            this.SelNative422Radio4.TabStop = true;
            this.SelNative422Radio4.Text = "Native 4:2:2";
            this.SelNative422Radio4.UseVisualStyleBackColor = true;
            this.SelNative422Radio4.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // BrowseButton4
            // 
            this.BrowseButton4.Location = new System.Drawing.Point(652, 15);
            this.BrowseButton4.Name = "BrowseButton4";
            this.BrowseButton4.Size = new System.Drawing.Size(59, 24);
            this.BrowseButton4.TabIndex = 4;
            this.BrowseButton4.Text = "Browse...";
            this.BrowseButton4.UseVisualStyleBackColor = true;
            this.BrowseButton4.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // SelSimple422Radio4
            // 
            this.SelSimple422Radio4.AutoSize = true;
            this.SelSimple422Radio4.Location = new System.Drawing.Point(577, 66);
            this.SelSimple422Radio4.Name = "SelSimple422Radio4";
            this.SelSimple422Radio4.Size = new System.Drawing.Size(94, 19);
            this.SelSimple422Radio4.TabIndex = 133;
            this.SelSimple422Radio4.TabStop = true;
            this.SelSimple422Radio4.Text = "Simple 4:2:2";
            this.SelSimple422Radio4.UseVisualStyleBackColor = true;
            this.SelSimple422Radio4.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // ConfigFileTextBox4
            // 
            this.ConfigFileTextBox4.Location = new System.Drawing.Point(113, 18);
            this.ConfigFileTextBox4.Margin = new System.Windows.Forms.Padding(2);
            this.ConfigFileTextBox4.Name = "ConfigFileTextBox4";
            this.ConfigFileTextBox4.Size = new System.Drawing.Size(528, 21);
            this.ConfigFileTextBox4.TabIndex = 3;
            // 
            // DSCV12CheckBox4
            // 
            this.DSCV12CheckBox4.AutoSize = true;
            this.DSCV12CheckBox4.Location = new System.Drawing.Point(421, 49);
            this.DSCV12CheckBox4.Name = "DSCV12CheckBox4";
            this.DSCV12CheckBox4.Size = new System.Drawing.Size(92, 19);
            this.DSCV12CheckBox4.TabIndex = 131;
            this.DSCV12CheckBox4.Text = "DSC Ver 1.2";
            this.DSCV12CheckBox4.UseVisualStyleBackColor = true;
            this.DSCV12CheckBox4.CheckedChanged += new System.EventHandler(this.DSCV12CheckBox_CheckedChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(185, 100);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(232, 15);
            this.label22.TabIndex = 130;
            this.label22.Text = "(Set to zero for full picture width or height)";
            // 
            // SelNative420Radio4
            // 
            this.SelNative420Radio4.AutoSize = true;
            this.SelNative420Radio4.Location = new System.Drawing.Point(577, 104);
            this.SelNative420Radio4.Name = "SelNative420Radio4";
            this.SelNative420Radio4.Size = new System.Drawing.Size(89, 19);
            this.SelNative420Radio4.TabIndex = 134;
            this.SelNative420Radio4.TabStop = true;
            this.SelNative420Radio4.Text = "Native 4:2:0";
            this.SelNative420Radio4.UseVisualStyleBackColor = true;
            this.SelNative420Radio4.CheckedChanged += new System.EventHandler(this.Radio_CheckedChanged);
            // 
            // AllCommonCheckBox
            // 
            this.AllCommonCheckBox.AutoSize = true;
            this.AllCommonCheckBox.Location = new System.Drawing.Point(27, 18);
            this.AllCommonCheckBox.Name = "AllCommonCheckBox";
            this.AllCommonCheckBox.Size = new System.Drawing.Size(93, 19);
            this.AllCommonCheckBox.TabIndex = 146;
            this.AllCommonCheckBox.Text = "All Common";
            this.AllCommonCheckBox.UseVisualStyleBackColor = true;
            this.AllCommonCheckBox.CheckedChanged += new System.EventHandler(this.AllCommonCheckBox_CheckedChanged);
            // 
            // WritePPSButton
            // 
            this.WritePPSButton.Location = new System.Drawing.Point(672, 593);
            this.WritePPSButton.Margin = new System.Windows.Forms.Padding(2);
            this.WritePPSButton.Name = "WritePPSButton";
            this.WritePPSButton.Size = new System.Drawing.Size(66, 43);
            this.WritePPSButton.TabIndex = 147;
            this.WritePPSButton.Text = "Write PPS";
            this.WritePPSButton.UseVisualStyleBackColor = true;
            this.WritePPSButton.Click += new System.EventHandler(this.WritePPSButton_Click);
            // 
            // PPSConfigDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(771, 680);
            this.ControlBox = false;
            this.Controls.Add(this.WritePPSButton);
            this.Controls.Add(this.AllCommonCheckBox);
            this.Controls.Add(this.PPSGroup4);
            this.Controls.Add(this.PPSGroup3);
            this.Controls.Add(this.PPSGroup2);
            this.Controls.Add(this.PPSGroup1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.CnclButton);
            this.Controls.Add(this.OKButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "PPSConfigDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = " ";
            this.Load += new System.EventHandler(this.ConfigDlg_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.PPSGroup1.ResumeLayout(false);
            this.PPSGroup1.PerformLayout();
            this.PPSGroup2.ResumeLayout(false);
            this.PPSGroup2.PerformLayout();
            this.PPSGroup3.ResumeLayout(false);
            this.PPSGroup3.PerformLayout();
            this.PPSGroup4.ResumeLayout(false);
            this.PPSGroup4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
