/*
 * Dialog for a DSC configuration: its rate-control file, slice size and mode flags, plus a list of
 * named configurations. ShowConfig pushes m_config into the controls under m_loading, and
 * ReadConfig pulls them back after validating both slice sizes. Selecting a list entry replaces
 * m_config with a new DSCConfig built from it; Save and OK call ReadConfig first, and Save and
 * Edit List go through DlgBase's SaveToList and EditList. UpdateEnables ties the native 4:2:2 and
 * 4:2:0 boxes to the DSC 1.2 box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

#pragma warning disable CA1416

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Edits a copy of the DSC configuration and of the list of defined configurations. The
    /// caller takes m_config, m_definedConfigs and m_sortConfigs back only if m_changed (OK).
    /// </summary>
    public class DSCConfigurationDlg : DlgBase
    {
        public bool m_changed = false;
        public bool m_sortConfigs = true;
        public DSCConfig m_config;
        public List<DSCConfig> m_definedConfigs;

        private TextBox ConfigFileTB;
        private TextBox SliceWidthTB;
        private TextBox SliceHeightTB;
        private CheckBox DSCVersion12Check, UseYUVInputCheck, UseRec709Check, Simple422Check, Native422Check,
            Native420Check, BlockPredictionCheck, OneChunkPerPacketCheck;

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
            // The six names are passed once with false and once with true as the third argument,
            // so entries from the first loop come before those of the second.
            string[] names = { "8bpc_8bpp", "8bpc_12bpp", "10bpc_8bpp", "10bpc_10bpp", "10bpc_12bpp", "12bpc_12bpp" };
            foreach (string name in names)
                PPSConfigDlg.AddDSCConfig(list, name, false, true);
            foreach (string name in names)
                PPSConfigDlg.AddDSCConfig(list, name, true, true);
            return list;
        }

        private void ConfigRenameCallback(DSCConfig config, string name)
        {
            config.name = name;
        }

        private void ShowList()
        {
            // The predicate picks the entry whose name matches the configuration being edited.
            ShowList(m_definedConfigs, x => x.name == m_config.name);
        }

        private void ShowConfig()
        {
            // m_loading keeps the DSC 1.2 handler and the list handler idle while the boxes are
            // set; UpdateEnables then runs once on the final state.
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
            // Running after the load also unchecks the native boxes of a configuration that has
            // them set without DSC 1.2, so saving it stores them false.
            UpdateEnables();
        }

        private void UpdateEnables()
        {
            // Native 4:2:2 and 4:2:0 exist only in DSC 1.2, as the RPC setters require.
            Native422Check.Enabled = Native420Check.Enabled = DSCVersion12Check.Checked;
            // Clearing here keeps ReadConfig from storing a native mode while DSC 1.2 is off.
            if (!DSCVersion12Check.Checked)
                Native422Check.Checked = Native420Check.Checked = false;
        }

        private bool ReadConfig()
        {
            // Both sizes are checked before any field is assigned, so a rejected entry leaves
            // m_config untouched.
            DSCConfig c = m_config;
            int sliceWidth = 0, sliceHeight = 0;
            // A slice width of 0 passes, while the slice height must be at least 1.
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
            // Trimming means names differing only by outer spaces save under the same entry.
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
            // Edits then work on a new DSCConfig built from the entry, not on the list entry
            // itself, until Save stores it.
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
            // ReadConfig runs first so the saved entry holds the controls' current values; if it
            // fails nothing is saved and the list is not redrawn.
            if (ReadConfig() && SaveToList(m_definedConfigs, new DSCConfig(m_config), x => x.name,
                "DSC Config list", ref m_sortConfigs, "DSC configuration", "DSC Configuration Error"))
                ShowList();
        }

        private void BrowseButton_Click(object sender, EventArgs e)
        {
            string fn = ConfigFileTB.Text;
            // An empty box opens the browser in the application folder.
            if (fn == "")
                fn = FileIO.AppDir();
            string fileSpec = "";
            // The text box changes only when the browser returns true; cfg is the one extension
            // offered.
            if (FileIO.BrowseOpenFile(fn, true, ref fileSpec, new string[] { "cfg" }))
                ConfigFileTB.Text = fileSpec;
        }

        private void EditListButton_Click(object sender, EventArgs e)
        {
            // The list and the sort flag are passed by ref; the list is redrawn only when EditList
            // returns true.
            if (EditList(ref m_definedConfigs, ref m_sortConfigs, ConfigRenameCallback, ConfigListDefaultCallback))
                ShowList();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // A validation failure keeps the dialog open and m_changed false.
            if (!ReadConfig()) return;
            m_changed = true;
            Close();
        }

        #region layout

        /// <summary>
        /// The DSC 1.2 box is the only check box wired to a change handler, which drives the
        /// native-mode enables.
        /// </summary>
        private void InitializeComponent()
        {
            BeginLayout();
            AddListRows("Defined Configs", 110, new EventHandler(DefinedCB_SelectedIndexChanged), new EventHandler(EditListButton_Click),
                new EventHandler(SaveButton_Click));

            AddLabel("Config File", 15, 81);
            ConfigFileTB = AddTextBox("ConfigFileTB", 110, 81, 220);
            AddButton("Browse...", "BrowseButton", 340, 78, new EventHandler(BrowseButton_Click));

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

            AddOKCancel(130, 230, 265, new EventHandler(OKButton_Click));
            EndLayout(440, 310, false, "DSCConfigurationDlg", "DSC Configuration");
        }

        #endregion
    }
}
