using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Edits a copy of the DSC configuration and of the list of defined configurations. The
    /// caller takes m_config, m_definedConfigs and m_sortConfigs back only if m_changed (OK).
    /// </summary>
    public class DSCConfigurationDlg : Form
    {
        public bool m_changed = false;
        public bool m_sortConfigs = true;
        public DSCConfig m_config;
        public List<DSCConfig> m_definedConfigs;

        private bool m_loading = false;

        private ComboBox DefinedCB;
        private Button EditListButton;
        private TextBox NameTB;
        private Button SaveButton;
        private TextBox ConfigFileTB;
        private Button BrowseButton;
        private TextBox SliceWidthTB;
        private TextBox SliceHeightTB;
        private CheckBox DSCVersion12Check, UseYUVInputCheck, UseRec709Check, Simple422Check, Native422Check,
            Native420Check, BlockPredictionCheck, OneChunkPerPacketCheck;
        private Button OKButton;
        private Button cancelButton;

        public DSCConfigurationDlg(DSCConfig config, List<DSCConfig> definedConfigs)
        {
            InitializeComponent();
            StartPosition = FormStartPosition.CenterParent;
            m_config = new DSCConfig(config);
            m_definedConfigs = definedConfigs.ConvertAll(x => new DSCConfig(x));
            ShowList();
            ShowConfig();
            ColorMgr.UpdateColors(this);
        }

        /// <summary>
        /// The default list: RGB and YUV 4:4:4 configurations for the common rate-control files
        /// rc_*bpc_*bpp.cfg in the application folder. Never empty: the caller takes
        /// entry 0 as the current configuration.
        /// </summary>
        public List<DSCConfig> ConfigListDefaultCallback()
        {
            List<DSCConfig> list = new List<DSCConfig>();
            string[] names = { "8bpc_8bpp", "8bpc_12bpp", "10bpc_8bpp", "10bpc_10bpp", "10bpc_12bpp", "12bpc_12bpp" };
            foreach (string name in names)
                AddDSCConfig(list, name, false, true);
            foreach (string name in names)
                AddDSCConfig(list, name, true, true);
            return list;
        }

        /// <summary>
        /// Adds a configuration whose name encodes the format: "foo_420" becomes "YUV_420_foo"
        /// with file rc_foo_420.cfg in the application folder; the 420 and 422 suffixes force YUV
        /// input. A name already listed is not added again.
        /// </summary>
        private static void AddDSCConfig(List<DSCConfig> list, string name, bool YUV, bool rec709)
        {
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
            else if (YUV)
            {
                config.name = "YUV_444_" + name;
                config.useYUVInput = true;
                config.useRec709 = rec709;
            }
            else
                config.name = "RGB_444_" + name;
            if (list.Find(x => x.name == config.name) == null)
                list.Add(config);
        }

        private void ConfigRenameCallback(DSCConfig config, string name)
        {
            config.name = name;
        }

        private void ShowList()
        {
            m_loading = true;
            DefinedCB.Items.Clear();
            foreach (DSCConfig config in m_definedConfigs)
                DefinedCB.Items.Add(config);
            DefinedCB.SelectedIndex = m_definedConfigs.FindIndex(x => x.name == m_config.name);
            m_loading = false;
        }

        private void ShowConfig()
        {
            m_loading = true;
            DSCConfig c = m_config;
            NameTB.Text = c.name;
            ConfigFileTB.Text = c.configFn;
            SliceWidthTB.Text = c.sliceWidth.ToString();
            SliceHeightTB.Text = c.sliceHeight.ToString();
            DSCVersion12Check.Checked = c.dscVersion12;
            UseYUVInputCheck.Checked = c.useYUVInput;
            UseRec709Check.Checked = c.useRec709;
            Simple422Check.Checked = c.simple422;
            Native422Check.Checked = c.native422;
            Native420Check.Checked = c.native420;
            BlockPredictionCheck.Checked = c.useBlockPrediction;
            OneChunkPerPacketCheck.Checked = c.oneChunkPerPacket;
            m_loading = false;
            UpdateEnables();
        }

        private void UpdateEnables()
        {
            // Native 4:2:2 and 4:2:0 exist only in DSC 1.2, as the RPC setters require.
            Native422Check.Enabled = Native420Check.Enabled = DSCVersion12Check.Checked;
            if (!DSCVersion12Check.Checked)
                Native422Check.Checked = Native420Check.Checked = false;
        }

        private bool ReadConfig()
        {
            DSCConfig c = m_config;
            int sliceWidth = 0, sliceHeight = 0;
            if (!Util.ParseInt(SliceWidthTB.Text, ref sliceWidth) || sliceWidth < 0)
            {
                MsgBox.OK("Can't parse Slice Width as a non-negative integer (" + SliceWidthTB.Text + ")", "DSC Configuration Error");
                return false;
            }
            if (!Util.ParseInt(SliceHeightTB.Text, ref sliceHeight) || sliceHeight <= 0)
            {
                MsgBox.OK("Can't parse Slice Height as a positive integer (" + SliceHeightTB.Text + ")", "DSC Configuration Error");
                return false;
            }
            c.name = NameTB.Text.Trim();
            c.configFn = ConfigFileTB.Text.Trim();
            c.sliceWidth = sliceWidth;
            c.sliceHeight = sliceHeight;
            c.dscVersion12 = DSCVersion12Check.Checked;
            c.useYUVInput = UseYUVInputCheck.Checked;
            c.useRec709 = UseRec709Check.Checked;
            c.simple422 = Simple422Check.Checked;
            c.native422 = Native422Check.Checked;
            c.native420 = Native420Check.Checked;
            c.useBlockPrediction = BlockPredictionCheck.Checked;
            c.oneChunkPerPacket = OneChunkPerPacketCheck.Checked;
            return true;
        }

        private void DefinedCB_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_loading || DefinedCB.SelectedIndex < 0) return;
            m_config = new DSCConfig(m_definedConfigs[DefinedCB.SelectedIndex]);
            ShowConfig();
        }

        private void DSCVersion12Check_CheckedChanged(object sender, EventArgs e)
        {
            if (!m_loading) UpdateEnables();
        }

        /// <summary>
        /// Stores the present configuration in the list under the name typed; an entry of the
        /// same name is replaced.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (!ReadConfig()) return;
            if (m_config.name == "")
            {
                MsgBox.OK("Please enter a name for the DSC configuration.", "DSC Configuration Error");
                return;
            }
            DSCConfig copy = new DSCConfig(m_config);
            int inx = m_definedConfigs.FindIndex(x => x.name == copy.name);
            if (inx >= 0)
                m_definedConfigs[inx] = copy;
            else
                Util.AddItemToSortedList<DSCConfig>(copy, m_definedConfigs, "DSC Config list", false, ref m_sortConfigs);
            ShowList();
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            string fn = ConfigFileTB.Text;
            if (fn == "")
                fn = FileIO.AppDir();
            string fileSpec = "";
            if (FileIO.BrowseOpenFile(fn, true, ref fileSpec, new string[] { "cfg" }))
                ConfigFileTB.Text = fileSpec;
        }

        private void EditListButton_Click(object sender, EventArgs e)
        {
            var listDlg = new ListDlg<DSCConfig>(m_definedConfigs, m_sortConfigs,
                new ListDlg<DSCConfig>.RenameCallback(ConfigRenameCallback),
                new ListDlg<DSCConfig>.DefaultCallback(ConfigListDefaultCallback));
            listDlg.ShowDialog(this);
            if (!listDlg.m_cancel)
            {
                m_definedConfigs = new List<DSCConfig>(listDlg.m_list);
                m_sortConfigs = listDlg.m_sort;
                ShowList();
            }
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            if (!ReadConfig()) return;
            m_changed = true;
            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region layout

        private Label AddLabel(string text, int x, int y)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Location = new Point(x, y + 3);
            label.Text = text;
            Controls.Add(label);
            return label;
        }

        private TextBox AddTextBox(string name, int x, int y, int width)
        {
            TextBox tb = new TextBox();
            tb.Name = name;
            tb.Location = new Point(x, y);
            tb.Size = new Size(width, 21);
            Controls.Add(tb);
            return tb;
        }

        private CheckBox AddCheck(string text, string name, int x, int y)
        {
            CheckBox check = new CheckBox();
            check.AutoSize = true;
            check.Name = name;
            check.Location = new Point(x, y);
            check.Text = text;
            Controls.Add(check);
            return check;
        }

        private Button AddButton(string text, string name, int x, int y, EventHandler click)
        {
            Button button = new Button();
            button.Name = name;
            button.Location = new Point(x, y);
            button.Size = new Size(80, 28);
            button.Text = text;
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel);

            AddLabel("Defined Configs", 15, 15);
            DefinedCB = new ComboBox();
            DefinedCB.Name = "DefinedCB";
            DefinedCB.DropDownStyle = ComboBoxStyle.DropDownList;
            DefinedCB.Location = new Point(110, 15);
            DefinedCB.Size = new Size(220, 23);
            DefinedCB.SelectedIndexChanged += new EventHandler(DefinedCB_SelectedIndexChanged);
            Controls.Add(DefinedCB);
            EditListButton = AddButton("Edit List...", "EditListButton", 340, 12, new EventHandler(EditListButton_Click));

            AddLabel("Name", 15, 48);
            NameTB = AddTextBox("NameTB", 110, 48, 220);
            SaveButton = AddButton("Save", "SaveButton", 340, 45, new EventHandler(SaveButton_Click));

            AddLabel("Config File", 15, 81);
            ConfigFileTB = AddTextBox("ConfigFileTB", 110, 81, 220);
            BrowseButton = AddButton("Browse...", "BrowseButton", 340, 78, new EventHandler(BrowseButton_Click));

            AddLabel("Slice Width", 15, 114);
            SliceWidthTB = AddTextBox("SliceWidthTB", 110, 114, 70);
            AddLabel("Slice Height", 200, 114);
            SliceHeightTB = AddTextBox("SliceHeightTB", 285, 114, 70);

            DSCVersion12Check = AddCheck("DSC Version 1.2", "DSCVersion12Check", 15, 150);
            DSCVersion12Check.CheckedChanged += new EventHandler(DSCVersion12Check_CheckedChanged);
            UseYUVInputCheck = AddCheck("YUV Input", "UseYUVInputCheck", 15, 175);
            UseRec709Check = AddCheck("Rec. 709", "UseRec709Check", 15, 200);
            BlockPredictionCheck = AddCheck("Block Prediction", "BlockPredictionCheck", 15, 225);
            Simple422Check = AddCheck("Simple 4:2:2", "Simple422Check", 200, 150);
            Native422Check = AddCheck("Native 4:2:2", "Native422Check", 200, 175);
            Native420Check = AddCheck("Native 4:2:0", "Native420Check", 200, 200);
            OneChunkPerPacketCheck = AddCheck("One Chunk per Packet", "OneChunkPerPacketCheck", 200, 225);

            OKButton = AddButton("OK", "OKButton", 130, 265, new EventHandler(OKButton_Click));
            cancelButton = AddButton("Cancel", "cancelButton", 230, 265, new EventHandler(cancelButton_Click));
            AcceptButton = OKButton;
            CancelButton = cancelButton;

            ClientSize = new Size(440, 310);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "DSCConfigurationDlg";
            Text = "DSC Configuration";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
