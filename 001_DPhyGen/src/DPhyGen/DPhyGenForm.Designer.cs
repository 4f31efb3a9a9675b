using System.Windows.Forms;

namespace DPhyGen
{
    partial class DPhyGenForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cursor1Check = new System.Windows.Forms.CheckBox();
            this.cursor2Check = new System.Windows.Forms.CheckBox();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.CmdNameLabel = new System.Windows.Forms.Label();
            this.SaveButton = new System.Windows.Forms.Button();
            this.EditCmdListButton = new System.Windows.Forms.Button();
            this.CmdNameCombo = new System.Windows.Forms.ComboBox();
            this.ControlPanel = new System.Windows.Forms.Panel();
            this.MacroStatusLabel = new System.Windows.Forms.Label();
            this.CmdModifiedLabel = new System.Windows.Forms.Label();
            this.BrowseButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label10 = new System.Windows.Forms.Label();
            this.CmdDTModeCombo = new System.Windows.Forms.ComboBox();
            this.Arg10TextBox = new BelriTia.MyTextBox();
            this.PktTypeCombo = new BelriTia.MyComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.FileNameTextBox = new BelriTia.MyTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ArgLabel1 = new System.Windows.Forms.Label();
            this.ArgLabel2 = new System.Windows.Forms.Label();
            this.ArgLabel3 = new System.Windows.Forms.Label();
            this.ArgLabel4 = new System.Windows.Forms.Label();
            this.ArgLabel5 = new System.Windows.Forms.Label();
            this.ArgLabel6 = new System.Windows.Forms.Label();
            this.ArgLabel7 = new System.Windows.Forms.Label();
            this.DCSCmdCombo = new System.Windows.Forms.ComboBox();
            this.Arg1TextBox = new BelriTia.MyTextBox();
            this.Arg2TextBox = new BelriTia.MyTextBox();
            this.Arg3TextBox = new BelriTia.MyTextBox();
            this.Arg4TextBox = new BelriTia.MyTextBox();
            this.Arg5TextBox = new BelriTia.MyTextBox();
            this.Arg6TextBox = new BelriTia.MyTextBox();
            this.Arg7TextBox = new BelriTia.MyTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.BTACombo = new System.Windows.Forms.ComboBox();
            this.Arg8TextBox = new BelriTia.MyTextBox();
            this.Arg9TextBox = new BelriTia.MyTextBox();
            this.ArgLabel8 = new System.Windows.Forms.Label();
            this.ArgLabel9 = new System.Windows.Forms.Label();
            this.ArgLabel10 = new System.Windows.Forms.Label();
            this.SendButton = new System.Windows.Forms.Button();
            this.RestartButton = new System.Windows.Forms.Button();
            this.StopPGButton = new System.Windows.Forms.Button();
            this.ResetStatusButton = new System.Windows.Forms.Button();
            this.MasterPGRunningLabel = new System.Windows.Forms.Label();
            this.StatusPanel = new System.Windows.Forms.Panel();
            this.MasterStatusPanel = new System.Windows.Forms.Panel();
            this.MasterDataLabel = new System.Windows.Forms.Label();
            this.MasterContentionLabel = new System.Windows.Forms.Label();
            this.MasterDUTResp2Label = new System.Windows.Forms.Label();
            this.MasterDUTRespLabel = new System.Windows.Forms.Label();
            this.MasterViewDUTResponseButton = new System.Windows.Forms.Button();
            this.MasterHSBitRateLabel = new System.Windows.Forms.Label();
            this.SlaveStatusPanel = new System.Windows.Forms.Panel();
            this.SlavePGRunningLabel = new System.Windows.Forms.Label();
            this.SlaveDUTResp2Label = new System.Windows.Forms.Label();
            this.SlaveHSBitRateLabel = new System.Windows.Forms.Label();
            this.SlaveDataLabel = new System.Windows.Forms.Label();
            this.SlaveViewDUTResponseButton = new System.Windows.Forms.Button();
            this.SlaveContentionLabel = new System.Windows.Forms.Label();
            this.SlaveDUTRespLabel = new System.Windows.Forms.Label();
            this.ButtonStatusPanel = new System.Windows.Forms.Panel();
            this.GetDUTRespButton = new System.Windows.Forms.Button();
            this.Arg1CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg2CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg3CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg4CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg5CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg6CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg7CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg8CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg9CheckBox = new System.Windows.Forms.CheckBox();
            this.Arg10CheckBox = new System.Windows.Forms.CheckBox();
            this.CtlTabControl = new BelriTia.CustomTabControl();
            this.ConfigPage = new System.Windows.Forms.TabPage();
            this.ActiveLinksCB = new BelriTia.SafeComboBox();
            this.label13 = new System.Windows.Forms.Label();
            this.ActiveSublinkComboBox = new BelriTia.SafeComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.SubLinkCntComboBox = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.HostEvtButton = new System.Windows.Forms.Button();
            this.TrigEvtButton = new System.Windows.Forms.Button();
            this.TimingConfigButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.ConfigButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.LaneCntCB = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.HSBitRateTextBox = new BelriTia.MyTextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.LPFreqTextBox = new BelriTia.MyTextBox();
            this.DTModeCB = new BelriTia.SafeComboBox();
            this.MacroPage = new System.Windows.Forms.TabPage();
            this.LSLEButton = new System.Windows.Forms.Button();
            this.RenameMacroCmdButton = new System.Windows.Forms.Button();
            this.MacroButton = new System.Windows.Forms.Button();
            this.ClearMacroCmdButton = new System.Windows.Forms.Button();
            this.UpMacroCmdButton = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.MacroListBox = new System.Windows.Forms.ListBox();
            this.DeleteMacroCmdButton = new System.Windows.Forms.Button();
            this.DownMacroCmdButton = new System.Windows.Forms.Button();
            this.ButtonTabControl = new BelriTia.CustomTabControl();
            this.CmdPage1 = new System.Windows.Forms.TabPage();
            this.CmdPage2 = new System.Windows.Forms.TabPage();
            this.CmdPage3 = new System.Windows.Forms.TabPage();
            this.CmdPage4 = new System.Windows.Forms.TabPage();
            this.ControlPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.StatusPanel.SuspendLayout();
            this.MasterStatusPanel.SuspendLayout();
            this.SlaveStatusPanel.SuspendLayout();
            this.ButtonStatusPanel.SuspendLayout();
            this.CtlTabControl.SuspendLayout();
            this.ConfigPage.SuspendLayout();
            this.MacroPage.SuspendLayout();
            this.ButtonTabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // cursor1Check
            // 
            this.cursor1Check.Location = new System.Drawing.Point(0, 0);
            this.cursor1Check.Name = "cursor1Check";
            this.cursor1Check.Size = new System.Drawing.Size(104, 24);
            this.cursor1Check.TabIndex = 0;
            // 
            // cursor2Check
            // 
            this.cursor2Check.Location = new System.Drawing.Point(0, 0);
            this.cursor2Check.Name = "cursor2Check";
            this.cursor2Check.Size = new System.Drawing.Size(104, 24);
            this.cursor2Check.TabIndex = 0;
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Location = new System.Drawing.Point(0, 0);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(20, 80);
            this.vScrollBar1.TabIndex = 0;
            // 
            // CmdNameLabel
            // 
            this.CmdNameLabel.AutoSize = true;
            this.CmdNameLabel.Location = new System.Drawing.Point(14, 20);
            this.CmdNameLabel.Name = "CmdNameLabel";
            this.CmdNameLabel.Size = new System.Drawing.Size(70, 15);
            this.CmdNameLabel.TabIndex = 21;
            this.CmdNameLabel.Text = "Cmd Name";
            this.CmdNameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // SaveButton
            // 
            this.SaveButton.Location = new System.Drawing.Point(307, 12);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new System.Drawing.Size(69, 30);
            this.SaveButton.TabIndex = 2;
            this.SaveButton.Text = "Save";
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new System.EventHandler(this.SaveButton_Click);
            // 
            // EditCmdListButton
            // 
            this.EditCmdListButton.Location = new System.Drawing.Point(277, 15);
            this.EditCmdListButton.Name = "EditCmdListButton";
            this.EditCmdListButton.Size = new System.Drawing.Size(25, 24);
            this.EditCmdListButton.TabIndex = 1;
            this.EditCmdListButton.Text = "...";
            this.EditCmdListButton.UseVisualStyleBackColor = true;
            this.EditCmdListButton.Click += new System.EventHandler(this.EditCmdListButton_Click);
            // 
            // CmdNameCombo
            // 
            this.CmdNameCombo.DropDownHeight = 700;
            this.CmdNameCombo.FormattingEnabled = true;
            this.CmdNameCombo.IntegralHeight = false;
            this.CmdNameCombo.Location = new System.Drawing.Point(87, 16);
            this.CmdNameCombo.Name = "CmdNameCombo";
            this.CmdNameCombo.Size = new System.Drawing.Size(185, 23);
            this.CmdNameCombo.TabIndex = 0;
            this.CmdNameCombo.SelectedIndexChanged += new System.EventHandler(this.CmdNameCombo_SelectedIndexChanged);
            this.CmdNameCombo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CmdNameCombo_KeyPress);
            // 
            // ControlPanel
            // 
            this.ControlPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ControlPanel.Controls.Add(this.MacroStatusLabel);
            this.ControlPanel.Controls.Add(this.CmdModifiedLabel);
            this.ControlPanel.Controls.Add(this.BrowseButton);
            this.ControlPanel.Controls.Add(this.tableLayoutPanel1);
            this.ControlPanel.Location = new System.Drawing.Point(18, 45);
            this.ControlPanel.Name = "ControlPanel";
            this.ControlPanel.Size = new System.Drawing.Size(432, 427);
            this.ControlPanel.TabIndex = 4;
            // 
            // MacroStatusLabel
            // 
            this.MacroStatusLabel.AutoSize = true;
            this.MacroStatusLabel.Location = new System.Drawing.Point(10, 407);
            this.MacroStatusLabel.Name = "MacroStatusLabel";
            this.MacroStatusLabel.Size = new System.Drawing.Size(51, 15);
            this.MacroStatusLabel.TabIndex = 32;
            this.MacroStatusLabel.Text = "MACRO";
            this.MacroStatusLabel.Visible = false;
            // 
            // CmdModifiedLabel
            // 
            this.CmdModifiedLabel.AutoSize = true;
            this.CmdModifiedLabel.Location = new System.Drawing.Point(354, 407);
            this.CmdModifiedLabel.Name = "CmdModifiedLabel";
            this.CmdModifiedLabel.Size = new System.Drawing.Size(66, 15);
            this.CmdModifiedLabel.TabIndex = 31;
            this.CmdModifiedLabel.Text = "MODIFIED";
            // 
            // BrowseButton
            // 
            this.BrowseButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.BrowseButton.Location = new System.Drawing.Point(379, 117);
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Size = new System.Drawing.Size(38, 23);
            this.BrowseButton.TabIndex = 0;
            this.BrowseButton.Text = "...";
            this.BrowseButton.UseVisualStyleBackColor = true;
            this.BrowseButton.Click += new System.EventHandler(this.BrowseButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label10, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.CmdDTModeCombo, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.Arg10TextBox, 1, 14);
            this.tableLayoutPanel1.Controls.Add(this.PktTypeCombo, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.FileNameTextBox, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel1, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel2, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel3, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel4, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel5, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel6, 0, 10);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel7, 0, 11);
            this.tableLayoutPanel1.Controls.Add(this.DCSCmdCombo, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.Arg1TextBox, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.Arg2TextBox, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this.Arg3TextBox, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this.Arg4TextBox, 1, 8);
            this.tableLayoutPanel1.Controls.Add(this.Arg5TextBox, 1, 9);
            this.tableLayoutPanel1.Controls.Add(this.Arg6TextBox, 1, 10);
            this.tableLayoutPanel1.Controls.Add(this.Arg7TextBox, 1, 11);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.BTACombo, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.Arg8TextBox, 1, 12);
            this.tableLayoutPanel1.Controls.Add(this.Arg9TextBox, 1, 13);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel8, 0, 12);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel9, 0, 13);
            this.tableLayoutPanel1.Controls.Add(this.ArgLabel10, 0, 14);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 11);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 15;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(405, 393);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label10
            // 
            this.label10.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(59, 57);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(58, 15);
            this.label10.TabIndex = 36;
            this.label10.Text = "DT Mode";
            // 
            // CmdDTModeCombo
            // 
            this.CmdDTModeCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CmdDTModeCombo.DropDownHeight = 1000;
            this.CmdDTModeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CmdDTModeCombo.FormattingEnabled = true;
            this.CmdDTModeCombo.IntegralHeight = false;
            this.CmdDTModeCombo.Items.AddRange(new object[] {
            "Default",
            "LPDT",
            "HSDT"});
            this.CmdDTModeCombo.Location = new System.Drawing.Point(123, 55);
            this.CmdDTModeCombo.Name = "CmdDTModeCombo";
            this.CmdDTModeCombo.Size = new System.Drawing.Size(279, 23);
            this.CmdDTModeCombo.TabIndex = 2;
            this.CmdDTModeCombo.SelectedIndexChanged += new System.EventHandler(this.DTModeCombo_SelectedIndexChanged);
            // 
            // Arg10TextBox
            // 
            this.Arg10TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg10TextBox.Location = new System.Drawing.Point(123, 367);
            this.Arg10TextBox.Name = "Arg10TextBox";
            this.Arg10TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg10TextBox.TabIndex = 14;
            // 
            // PktTypeCombo
            // 
            this.PktTypeCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.PktTypeCombo.DropDownHeight = 1000;
            this.PktTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PktTypeCombo.FormattingEnabled = true;
            this.PktTypeCombo.IntegralHeight = false;
            this.PktTypeCombo.Location = new System.Drawing.Point(123, 3);
            this.PktTypeCombo.Name = "PktTypeCombo";
            this.PktTypeCombo.Size = new System.Drawing.Size(279, 23);
            this.PktTypeCombo.TabIndex = 0;
            this.PktTypeCombo.SelectedIndexChanged += new System.EventHandler(this.PktTypeCombo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(64, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = "Pkt Type";
            // 
            // FileNameTextBox
            // 
            this.FileNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.FileNameTextBox.Location = new System.Drawing.Point(123, 107);
            this.FileNameTextBox.Name = "FileNameTextBox";
            this.FileNameTextBox.Size = new System.Drawing.Size(243, 21);
            this.FileNameTextBox.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(56, 31);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 15);
            this.label2.TabIndex = 3;
            this.label2.Text = "DCS Cmd";
            // 
            // label4
            // 
            this.label4.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(53, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 15);
            this.label4.TabIndex = 4;
            this.label4.Text = "File Name";
            // 
            // ArgLabel1
            // 
            this.ArgLabel1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel1.AutoSize = true;
            this.ArgLabel1.Location = new System.Drawing.Point(85, 135);
            this.ArgLabel1.Name = "ArgLabel1";
            this.ArgLabel1.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel1.TabIndex = 5;
            this.ArgLabel1.Text = "Arg1";
            // 
            // ArgLabel2
            // 
            this.ArgLabel2.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel2.AutoSize = true;
            this.ArgLabel2.Location = new System.Drawing.Point(85, 161);
            this.ArgLabel2.Name = "ArgLabel2";
            this.ArgLabel2.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel2.TabIndex = 6;
            this.ArgLabel2.Text = "Arg2";
            // 
            // ArgLabel3
            // 
            this.ArgLabel3.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel3.AutoSize = true;
            this.ArgLabel3.Location = new System.Drawing.Point(85, 187);
            this.ArgLabel3.Name = "ArgLabel3";
            this.ArgLabel3.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel3.TabIndex = 7;
            this.ArgLabel3.Text = "Arg3";
            // 
            // ArgLabel4
            // 
            this.ArgLabel4.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel4.AutoSize = true;
            this.ArgLabel4.Location = new System.Drawing.Point(85, 213);
            this.ArgLabel4.Name = "ArgLabel4";
            this.ArgLabel4.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel4.TabIndex = 8;
            this.ArgLabel4.Text = "Arg4";
            // 
            // ArgLabel5
            // 
            this.ArgLabel5.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel5.AutoSize = true;
            this.ArgLabel5.Location = new System.Drawing.Point(85, 239);
            this.ArgLabel5.Name = "ArgLabel5";
            this.ArgLabel5.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel5.TabIndex = 9;
            this.ArgLabel5.Text = "Arg5";
            // 
            // ArgLabel6
            // 
            this.ArgLabel6.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel6.AutoSize = true;
            this.ArgLabel6.Location = new System.Drawing.Point(85, 265);
            this.ArgLabel6.Name = "ArgLabel6";
            this.ArgLabel6.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel6.TabIndex = 10;
            this.ArgLabel6.Text = "Arg6";
            // 
            // ArgLabel7
            // 
            this.ArgLabel7.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel7.AutoSize = true;
            this.ArgLabel7.Location = new System.Drawing.Point(85, 291);
            this.ArgLabel7.Name = "ArgLabel7";
            this.ArgLabel7.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel7.TabIndex = 11;
            this.ArgLabel7.Text = "Arg7";
            // 
            // DCSCmdCombo
            // 
            this.DCSCmdCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DCSCmdCombo.DropDownHeight = 700;
            this.DCSCmdCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DCSCmdCombo.FormattingEnabled = true;
            this.DCSCmdCombo.IntegralHeight = false;
            this.DCSCmdCombo.Location = new System.Drawing.Point(123, 29);
            this.DCSCmdCombo.Name = "DCSCmdCombo";
            this.DCSCmdCombo.Size = new System.Drawing.Size(279, 23);
            this.DCSCmdCombo.TabIndex = 1;
            this.DCSCmdCombo.SelectedIndexChanged += new System.EventHandler(this.DCSCmdCombo_SelectedIndexChanged);
            // 
            // Arg1TextBox
            // 
            this.Arg1TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg1TextBox.Location = new System.Drawing.Point(123, 133);
            this.Arg1TextBox.Name = "Arg1TextBox";
            this.Arg1TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg1TextBox.TabIndex = 5;
            // 
            // Arg2TextBox
            // 
            this.Arg2TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg2TextBox.Location = new System.Drawing.Point(123, 159);
            this.Arg2TextBox.Name = "Arg2TextBox";
            this.Arg2TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg2TextBox.TabIndex = 6;
            // 
            // Arg3TextBox
            // 
            this.Arg3TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg3TextBox.Location = new System.Drawing.Point(123, 185);
            this.Arg3TextBox.Name = "Arg3TextBox";
            this.Arg3TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg3TextBox.TabIndex = 7;
            // 
            // Arg4TextBox
            // 
            this.Arg4TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg4TextBox.Location = new System.Drawing.Point(123, 211);
            this.Arg4TextBox.Name = "Arg4TextBox";
            this.Arg4TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg4TextBox.TabIndex = 8;
            // 
            // Arg5TextBox
            // 
            this.Arg5TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg5TextBox.Location = new System.Drawing.Point(123, 237);
            this.Arg5TextBox.Name = "Arg5TextBox";
            this.Arg5TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg5TextBox.TabIndex = 9;
            // 
            // Arg6TextBox
            // 
            this.Arg6TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg6TextBox.Location = new System.Drawing.Point(123, 263);
            this.Arg6TextBox.Name = "Arg6TextBox";
            this.Arg6TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg6TextBox.TabIndex = 10;
            // 
            // Arg7TextBox
            // 
            this.Arg7TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg7TextBox.Location = new System.Drawing.Point(123, 289);
            this.Arg7TextBox.Name = "Arg7TextBox";
            this.Arg7TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg7TextBox.TabIndex = 11;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(88, 83);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 15);
            this.label3.TabIndex = 20;
            this.label3.Text = "BTA";
            // 
            // BTACombo
            // 
            this.BTACombo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BTACombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BTACombo.FormattingEnabled = true;
            this.BTACombo.Location = new System.Drawing.Point(123, 81);
            this.BTACombo.Name = "BTACombo";
            this.BTACombo.Size = new System.Drawing.Size(279, 23);
            this.BTACombo.TabIndex = 3;
            this.BTACombo.SelectedIndexChanged += new System.EventHandler(this.BTACombo_SelectedIndexChanged);
            // 
            // Arg8TextBox
            // 
            this.Arg8TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg8TextBox.Location = new System.Drawing.Point(123, 315);
            this.Arg8TextBox.Name = "Arg8TextBox";
            this.Arg8TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg8TextBox.TabIndex = 12;
            // 
            // Arg9TextBox
            // 
            this.Arg9TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.Arg9TextBox.Location = new System.Drawing.Point(123, 341);
            this.Arg9TextBox.Name = "Arg9TextBox";
            this.Arg9TextBox.Size = new System.Drawing.Size(279, 21);
            this.Arg9TextBox.TabIndex = 13;
            // 
            // ArgLabel8
            // 
            this.ArgLabel8.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel8.AutoSize = true;
            this.ArgLabel8.Location = new System.Drawing.Point(85, 317);
            this.ArgLabel8.Name = "ArgLabel8";
            this.ArgLabel8.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel8.TabIndex = 27;
            this.ArgLabel8.Text = "Arg8";
            // 
            // ArgLabel9
            // 
            this.ArgLabel9.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel9.AutoSize = true;
            this.ArgLabel9.Location = new System.Drawing.Point(85, 343);
            this.ArgLabel9.Name = "ArgLabel9";
            this.ArgLabel9.Size = new System.Drawing.Size(32, 15);
            this.ArgLabel9.TabIndex = 28;
            this.ArgLabel9.Text = "Arg9";
            // 
            // ArgLabel10
            // 
            this.ArgLabel10.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.ArgLabel10.AutoSize = true;
            this.ArgLabel10.Location = new System.Drawing.Point(78, 371);
            this.ArgLabel10.Name = "ArgLabel10";
            this.ArgLabel10.Size = new System.Drawing.Size(39, 15);
            this.ArgLabel10.TabIndex = 29;
            this.ArgLabel10.Text = "Arg10";
            // 
            // SendButton
            // 
            this.SendButton.Location = new System.Drawing.Point(381, 12);
            this.SendButton.Name = "SendButton";
            this.SendButton.Size = new System.Drawing.Size(69, 30);
            this.SendButton.TabIndex = 3;
            this.SendButton.Text = "Send";
            this.SendButton.UseVisualStyleBackColor = true;
            this.SendButton.Click += new System.EventHandler(this.SendButton_Click);
            // 
            // RestartButton
            // 
            this.RestartButton.Location = new System.Drawing.Point(3, 39);
            this.RestartButton.Name = "RestartButton";
            this.RestartButton.Size = new System.Drawing.Size(85, 30);
            this.RestartButton.TabIndex = 2;
            this.RestartButton.Text = "Restart PG";
            this.RestartButton.UseVisualStyleBackColor = true;
            this.RestartButton.Click += new System.EventHandler(this.RestartButton_Click);
            // 
            // StopPGButton
            // 
            this.StopPGButton.Location = new System.Drawing.Point(3, 5);
            this.StopPGButton.Name = "StopPGButton";
            this.StopPGButton.Size = new System.Drawing.Size(85, 30);
            this.StopPGButton.TabIndex = 0;
            this.StopPGButton.Text = "Stop PG";
            this.StopPGButton.UseVisualStyleBackColor = true;
            this.StopPGButton.Click += new System.EventHandler(this.PGAbortButton_Click);
            // 
            // ResetStatusButton
            // 
            this.ResetStatusButton.Location = new System.Drawing.Point(3, 73);
            this.ResetStatusButton.Name = "ResetStatusButton";
            this.ResetStatusButton.Size = new System.Drawing.Size(85, 30);
            this.ResetStatusButton.TabIndex = 3;
            this.ResetStatusButton.Text = "Reset Status";
            this.ResetStatusButton.UseVisualStyleBackColor = true;
            this.ResetStatusButton.Click += new System.EventHandler(this.StatusResetButton_Click);
            // 
            // MasterPGRunningLabel
            // 
            this.MasterPGRunningLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.MasterPGRunningLabel.AutoSize = true;
            this.MasterPGRunningLabel.Location = new System.Drawing.Point(3, 0);
            this.MasterPGRunningLabel.Name = "MasterPGRunningLabel";
            this.MasterPGRunningLabel.Size = new System.Drawing.Size(83, 15);
            this.MasterPGRunningLabel.TabIndex = 26;
            this.MasterPGRunningLabel.Text = "Master PG: ---";
            this.MasterPGRunningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // StatusPanel
            // 
            this.StatusPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.StatusPanel.Controls.Add(this.MasterStatusPanel);
            this.StatusPanel.Controls.Add(this.SlaveStatusPanel);
            this.StatusPanel.Controls.Add(this.ButtonStatusPanel);
            this.StatusPanel.Location = new System.Drawing.Point(460, 453);
            this.StatusPanel.Name = "StatusPanel";
            this.StatusPanel.Size = new System.Drawing.Size(342, 211);
            this.StatusPanel.TabIndex = 35;
            // 
            // MasterStatusPanel
            // 
            this.MasterStatusPanel.Controls.Add(this.MasterPGRunningLabel);
            this.MasterStatusPanel.Controls.Add(this.MasterDataLabel);
            this.MasterStatusPanel.Controls.Add(this.MasterContentionLabel);
            this.MasterStatusPanel.Controls.Add(this.MasterDUTResp2Label);
            this.MasterStatusPanel.Controls.Add(this.MasterDUTRespLabel);
            this.MasterStatusPanel.Controls.Add(this.MasterViewDUTResponseButton);
            this.MasterStatusPanel.Controls.Add(this.MasterHSBitRateLabel);
            this.MasterStatusPanel.Location = new System.Drawing.Point(4, 6);
            this.MasterStatusPanel.Name = "MasterStatusPanel";
            this.MasterStatusPanel.Size = new System.Drawing.Size(233, 99);
            this.MasterStatusPanel.TabIndex = 47;
            // 
            // MasterDataLabel
            // 
            this.MasterDataLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.MasterDataLabel.AutoSize = true;
            this.MasterDataLabel.Location = new System.Drawing.Point(3, 32);
            this.MasterDataLabel.Name = "MasterDataLabel";
            this.MasterDataLabel.Size = new System.Drawing.Size(92, 15);
            this.MasterDataLabel.TabIndex = 37;
            this.MasterDataLabel.Text = "Master Data: ---";
            this.MasterDataLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MasterContentionLabel
            // 
            this.MasterContentionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.MasterContentionLabel.AutoSize = true;
            this.MasterContentionLabel.Location = new System.Drawing.Point(3, 48);
            this.MasterContentionLabel.Name = "MasterContentionLabel";
            this.MasterContentionLabel.Size = new System.Drawing.Size(125, 15);
            this.MasterContentionLabel.TabIndex = 35;
            this.MasterContentionLabel.Text = "Master Contention: ---";
            // 
            // MasterDUTResp2Label
            // 
            this.MasterDUTResp2Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.MasterDUTResp2Label.AutoSize = true;
            this.MasterDUTResp2Label.Location = new System.Drawing.Point(9, 82);
            this.MasterDUTResp2Label.Name = "MasterDUTResp2Label";
            this.MasterDUTResp2Label.Size = new System.Drawing.Size(52, 15);
            this.MasterDUTResp2Label.TabIndex = 39;
            this.MasterDUTResp2Label.Text = "               ";
            this.MasterDUTResp2Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MasterDUTRespLabel
            // 
            this.MasterDUTRespLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.MasterDUTRespLabel.AutoSize = true;
            this.MasterDUTRespLabel.Location = new System.Drawing.Point(3, 64);
            this.MasterDUTRespLabel.Name = "MasterDUTRespLabel";
            this.MasterDUTRespLabel.Size = new System.Drawing.Size(111, 15);
            this.MasterDUTRespLabel.TabIndex = 38;
            this.MasterDUTRespLabel.Text = "Master DUT Resp: ";
            this.MasterDUTRespLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MasterViewDUTResponseButton
            // 
            this.MasterViewDUTResponseButton.Location = new System.Drawing.Point(204, 63);
            this.MasterViewDUTResponseButton.Name = "MasterViewDUTResponseButton";
            this.MasterViewDUTResponseButton.Size = new System.Drawing.Size(26, 21);
            this.MasterViewDUTResponseButton.TabIndex = 1;
            this.MasterViewDUTResponseButton.Text = "...";
            this.MasterViewDUTResponseButton.UseVisualStyleBackColor = true;
            this.MasterViewDUTResponseButton.Visible = false;
            this.MasterViewDUTResponseButton.Click += new System.EventHandler(this.MasterViewDUTResponseButton_Click);
            // 
            // MasterHSBitRateLabel
            // 
            this.MasterHSBitRateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.MasterHSBitRateLabel.AutoSize = true;
            this.MasterHSBitRateLabel.Location = new System.Drawing.Point(3, 16);
            this.MasterHSBitRateLabel.Name = "MasterHSBitRateLabel";
            this.MasterHSBitRateLabel.Size = new System.Drawing.Size(129, 15);
            this.MasterHSBitRateLabel.TabIndex = 45;
            this.MasterHSBitRateLabel.Text = "Master HS Bit Rate: ---";
            this.MasterHSBitRateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SlaveStatusPanel
            // 
            this.SlaveStatusPanel.Controls.Add(this.SlavePGRunningLabel);
            this.SlaveStatusPanel.Controls.Add(this.SlaveDUTResp2Label);
            this.SlaveStatusPanel.Controls.Add(this.SlaveHSBitRateLabel);
            this.SlaveStatusPanel.Controls.Add(this.SlaveDataLabel);
            this.SlaveStatusPanel.Controls.Add(this.SlaveViewDUTResponseButton);
            this.SlaveStatusPanel.Controls.Add(this.SlaveContentionLabel);
            this.SlaveStatusPanel.Controls.Add(this.SlaveDUTRespLabel);
            this.SlaveStatusPanel.Location = new System.Drawing.Point(4, 106);
            this.SlaveStatusPanel.Name = "SlaveStatusPanel";
            this.SlaveStatusPanel.Size = new System.Drawing.Size(233, 101);
            this.SlaveStatusPanel.TabIndex = 48;
            // 
            // SlavePGRunningLabel
            // 
            this.SlavePGRunningLabel.AutoSize = true;
            this.SlavePGRunningLabel.Location = new System.Drawing.Point(3, 2);
            this.SlavePGRunningLabel.Name = "SlavePGRunningLabel";
            this.SlavePGRunningLabel.Size = new System.Drawing.Size(75, 15);
            this.SlavePGRunningLabel.TabIndex = 46;
            this.SlavePGRunningLabel.Text = "Slave PG: ---";
            this.SlavePGRunningLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SlaveDUTResp2Label
            // 
            this.SlaveDUTResp2Label.AutoSize = true;
            this.SlaveDUTResp2Label.Location = new System.Drawing.Point(10, 84);
            this.SlaveDUTResp2Label.Name = "SlaveDUTResp2Label";
            this.SlaveDUTResp2Label.Size = new System.Drawing.Size(52, 15);
            this.SlaveDUTResp2Label.TabIndex = 50;
            this.SlaveDUTResp2Label.Text = "               ";
            this.SlaveDUTResp2Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SlaveHSBitRateLabel
            // 
            this.SlaveHSBitRateLabel.AutoSize = true;
            this.SlaveHSBitRateLabel.Location = new System.Drawing.Point(3, 18);
            this.SlaveHSBitRateLabel.Name = "SlaveHSBitRateLabel";
            this.SlaveHSBitRateLabel.Size = new System.Drawing.Size(121, 15);
            this.SlaveHSBitRateLabel.TabIndex = 52;
            this.SlaveHSBitRateLabel.Text = "Slave HS Bit Rate: ---";
            this.SlaveHSBitRateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SlaveDataLabel
            // 
            this.SlaveDataLabel.AutoSize = true;
            this.SlaveDataLabel.Location = new System.Drawing.Point(3, 34);
            this.SlaveDataLabel.Name = "SlaveDataLabel";
            this.SlaveDataLabel.Size = new System.Drawing.Size(84, 15);
            this.SlaveDataLabel.TabIndex = 48;
            this.SlaveDataLabel.Text = "Slave Data: ---";
            this.SlaveDataLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // SlaveViewDUTResponseButton
            // 
            this.SlaveViewDUTResponseButton.Location = new System.Drawing.Point(204, 65);
            this.SlaveViewDUTResponseButton.Name = "SlaveViewDUTResponseButton";
            this.SlaveViewDUTResponseButton.Size = new System.Drawing.Size(26, 21);
            this.SlaveViewDUTResponseButton.TabIndex = 5;
            this.SlaveViewDUTResponseButton.Text = "...";
            this.SlaveViewDUTResponseButton.UseVisualStyleBackColor = true;
            this.SlaveViewDUTResponseButton.Visible = false;
            this.SlaveViewDUTResponseButton.Click += new System.EventHandler(this.SlaveViewDUTResponseButton_Click);
            // 
            // SlaveContentionLabel
            // 
            this.SlaveContentionLabel.AutoSize = true;
            this.SlaveContentionLabel.Location = new System.Drawing.Point(3, 50);
            this.SlaveContentionLabel.Name = "SlaveContentionLabel";
            this.SlaveContentionLabel.Size = new System.Drawing.Size(117, 15);
            this.SlaveContentionLabel.TabIndex = 47;
            this.SlaveContentionLabel.Text = "Slave Contention: ---";
            // 
            // SlaveDUTRespLabel
            // 
            this.SlaveDUTRespLabel.AutoSize = true;
            this.SlaveDUTRespLabel.Location = new System.Drawing.Point(3, 66);
            this.SlaveDUTRespLabel.Name = "SlaveDUTRespLabel";
            this.SlaveDUTRespLabel.Size = new System.Drawing.Size(103, 15);
            this.SlaveDUTRespLabel.TabIndex = 49;
            this.SlaveDUTRespLabel.Text = "Slave DUT Resp: ";
            this.SlaveDUTRespLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ButtonStatusPanel
            // 
            this.ButtonStatusPanel.Controls.Add(this.StopPGButton);
            this.ButtonStatusPanel.Controls.Add(this.ResetStatusButton);
            this.ButtonStatusPanel.Controls.Add(this.RestartButton);
            this.ButtonStatusPanel.Controls.Add(this.GetDUTRespButton);
            this.ButtonStatusPanel.Location = new System.Drawing.Point(240, 34);
            this.ButtonStatusPanel.Name = "ButtonStatusPanel";
            this.ButtonStatusPanel.Size = new System.Drawing.Size(95, 149);
            this.ButtonStatusPanel.TabIndex = 47;
            // 
            // GetDUTRespButton
            // 
            this.GetDUTRespButton.Location = new System.Drawing.Point(3, 109);
            this.GetDUTRespButton.Name = "GetDUTRespButton";
            this.GetDUTRespButton.Size = new System.Drawing.Size(85, 30);
            this.GetDUTRespButton.TabIndex = 4;
            this.GetDUTRespButton.Text = "DUT Resp";
            this.GetDUTRespButton.UseVisualStyleBackColor = true;
            this.GetDUTRespButton.Click += new System.EventHandler(this.GetDUTRespButton_Click);
            // 
            // Arg1CheckBox
            // 
            this.Arg1CheckBox.AutoSize = true;
            this.Arg1CheckBox.Location = new System.Drawing.Point(415, 194);
            this.Arg1CheckBox.Name = "Arg1CheckBox";
            this.Arg1CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg1CheckBox.TabIndex = 36;
            this.Arg1CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg2CheckBox
            // 
            this.Arg2CheckBox.AutoSize = true;
            this.Arg2CheckBox.Location = new System.Drawing.Point(415, 220);
            this.Arg2CheckBox.Name = "Arg2CheckBox";
            this.Arg2CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg2CheckBox.TabIndex = 37;
            this.Arg2CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg3CheckBox
            // 
            this.Arg3CheckBox.AutoSize = true;
            this.Arg3CheckBox.Location = new System.Drawing.Point(415, 246);
            this.Arg3CheckBox.Name = "Arg3CheckBox";
            this.Arg3CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg3CheckBox.TabIndex = 38;
            this.Arg3CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg4CheckBox
            // 
            this.Arg4CheckBox.AutoSize = true;
            this.Arg4CheckBox.Location = new System.Drawing.Point(415, 272);
            this.Arg4CheckBox.Name = "Arg4CheckBox";
            this.Arg4CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg4CheckBox.TabIndex = 39;
            this.Arg4CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg5CheckBox
            // 
            this.Arg5CheckBox.AutoSize = true;
            this.Arg5CheckBox.Location = new System.Drawing.Point(415, 298);
            this.Arg5CheckBox.Name = "Arg5CheckBox";
            this.Arg5CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg5CheckBox.TabIndex = 40;
            this.Arg5CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg6CheckBox
            // 
            this.Arg6CheckBox.AutoSize = true;
            this.Arg6CheckBox.Location = new System.Drawing.Point(415, 324);
            this.Arg6CheckBox.Name = "Arg6CheckBox";
            this.Arg6CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg6CheckBox.TabIndex = 41;
            this.Arg6CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg7CheckBox
            // 
            this.Arg7CheckBox.AutoSize = true;
            this.Arg7CheckBox.Location = new System.Drawing.Point(415, 350);
            this.Arg7CheckBox.Name = "Arg7CheckBox";
            this.Arg7CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg7CheckBox.TabIndex = 42;
            this.Arg7CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg8CheckBox
            // 
            this.Arg8CheckBox.AutoSize = true;
            this.Arg8CheckBox.Location = new System.Drawing.Point(415, 376);
            this.Arg8CheckBox.Name = "Arg8CheckBox";
            this.Arg8CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg8CheckBox.TabIndex = 43;
            this.Arg8CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg9CheckBox
            // 
            this.Arg9CheckBox.AutoSize = true;
            this.Arg9CheckBox.Location = new System.Drawing.Point(415, 402);
            this.Arg9CheckBox.Name = "Arg9CheckBox";
            this.Arg9CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg9CheckBox.TabIndex = 44;
            this.Arg9CheckBox.UseVisualStyleBackColor = true;
            // 
            // Arg10CheckBox
            // 
            this.Arg10CheckBox.AutoSize = true;
            this.Arg10CheckBox.Location = new System.Drawing.Point(415, 428);
            this.Arg10CheckBox.Name = "Arg10CheckBox";
            this.Arg10CheckBox.Size = new System.Drawing.Size(15, 14);
            this.Arg10CheckBox.TabIndex = 45;
            this.Arg10CheckBox.UseVisualStyleBackColor = true;
            // 
            // CtlTabControl
            // 
            this.CtlTabControl.CollapseTabIndex = -1;
            this.CtlTabControl.Controls.Add(this.ConfigPage);
            this.CtlTabControl.Controls.Add(this.MacroPage);
            this.CtlTabControl.ItemSize = new System.Drawing.Size(0, 20);
            this.CtlTabControl.Location = new System.Drawing.Point(17, 482);
            this.CtlTabControl.Name = "CtlTabControl";
            this.CtlTabControl.RightToLeftLayout = true;
            this.CtlTabControl.SelectedIndex = 0;
            this.CtlTabControl.Size = new System.Drawing.Size(434, 184);
            this.CtlTabControl.TabIndex = 0;
            // 
            // ConfigPage
            // 
            this.ConfigPage.Controls.Add(this.ActiveLinksCB);
            this.ConfigPage.Controls.Add(this.label13);
            this.ConfigPage.Controls.Add(this.ActiveSublinkComboBox);
            this.ConfigPage.Controls.Add(this.label12);
            this.ConfigPage.Controls.Add(this.SubLinkCntComboBox);
            this.ConfigPage.Controls.Add(this.label11);
            this.ConfigPage.Controls.Add(this.HostEvtButton);
            this.ConfigPage.Controls.Add(this.TrigEvtButton);
            this.ConfigPage.Controls.Add(this.TimingConfigButton);
            this.ConfigPage.Controls.Add(this.label5);
            this.ConfigPage.Controls.Add(this.ConfigButton);
            this.ConfigPage.Controls.Add(this.label6);
            this.ConfigPage.Controls.Add(this.LaneCntCB);
            this.ConfigPage.Controls.Add(this.label7);
            this.ConfigPage.Controls.Add(this.HSBitRateTextBox);
            this.ConfigPage.Controls.Add(this.label8);
            this.ConfigPage.Controls.Add(this.LPFreqTextBox);
            this.ConfigPage.Controls.Add(this.DTModeCB);
            this.ConfigPage.Location = new System.Drawing.Point(4, 24);
            this.ConfigPage.Name = "ConfigPage";
            this.ConfigPage.Padding = new System.Windows.Forms.Padding(3);
            this.ConfigPage.Size = new System.Drawing.Size(426, 156);
            this.ConfigPage.TabIndex = 0;
            this.ConfigPage.Text = "Config";
            this.ConfigPage.UseVisualStyleBackColor = true;
            // 
            // ActiveLinksCB
            // 
            this.ActiveLinksCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ActiveLinksCB.FormattingEnabled = true;
            this.ActiveLinksCB.HandleSCEvent = true;
            this.ActiveLinksCB.Items.AddRange(new object[] {
            "Master",
            "Slave",
            "Master/Slave"});
            this.ActiveLinksCB.Location = new System.Drawing.Point(83, 34);
            this.ActiveLinksCB.Name = "ActiveLinksCB";
            this.ActiveLinksCB.SelectedIndexNE = 0;
            this.ActiveLinksCB.Size = new System.Drawing.Size(97, 23);
            this.ActiveLinksCB.TabIndex = 0;
            this.ActiveLinksCB.SelectedIndexChanged += new System.EventHandler(this.ActiveLinksCB_SelectedIndexChanged);
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(12, 38);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(70, 15);
            this.label13.TabIndex = 52;
            this.label13.Text = "Act Link(s)";
            this.label13.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ActiveSublinkComboBox
            // 
            this.ActiveSublinkComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ActiveSublinkComboBox.FormattingEnabled = true;
            this.ActiveSublinkComboBox.HandleSCEvent = true;
            this.ActiveSublinkComboBox.Location = new System.Drawing.Point(246, 129);
            this.ActiveSublinkComboBox.Name = "ActiveSublinkComboBox";
            this.ActiveSublinkComboBox.SelectedIndexNE = -1;
            this.ActiveSublinkComboBox.Size = new System.Drawing.Size(60, 23);
            this.ActiveSublinkComboBox.TabIndex = 6;
            this.ActiveSublinkComboBox.Visible = false;
            this.ActiveSublinkComboBox.SelectedIndexChanged += new System.EventHandler(this.ActiveSublinkComboBox_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(238, 99);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(69, 30);
            this.label12.TabIndex = 50;
            this.label12.Text = "Active Sublink(s)";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label12.Visible = false;
            // 
            // SubLinkCntComboBox
            // 
            this.SubLinkCntComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubLinkCntComboBox.FormattingEnabled = true;
            this.SubLinkCntComboBox.Location = new System.Drawing.Point(178, 129);
            this.SubLinkCntComboBox.Name = "SubLinkCntComboBox";
            this.SubLinkCntComboBox.Size = new System.Drawing.Size(58, 23);
            this.SubLinkCntComboBox.TabIndex = 5;
            this.SubLinkCntComboBox.Visible = false;
            this.SubLinkCntComboBox.SelectedIndexChanged += new System.EventHandler(this.SubLinkCntComboBox_SelectedIndexChanged);
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(179, 99);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(65, 30);
            this.label11.TabIndex = 48;
            this.label11.Text = "SubLink Cnt";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label11.Visible = false;
            // 
            // HostEvtButton
            // 
            this.HostEvtButton.Location = new System.Drawing.Point(328, 84);
            this.HostEvtButton.Name = "HostEvtButton";
            this.HostEvtButton.Size = new System.Drawing.Size(85, 30);
            this.HostEvtButton.TabIndex = 9;
            this.HostEvtButton.Text = "Host Event";
            this.HostEvtButton.UseVisualStyleBackColor = true;
            this.HostEvtButton.Click += new System.EventHandler(this.HostEvtButton_Click);
            // 
            // TrigEvtButton
            // 
            this.TrigEvtButton.Location = new System.Drawing.Point(328, 119);
            this.TrigEvtButton.Name = "TrigEvtButton";
            this.TrigEvtButton.Size = new System.Drawing.Size(85, 30);
            this.TrigEvtButton.TabIndex = 10;
            this.TrigEvtButton.Text = "Trig Event";
            this.TrigEvtButton.UseVisualStyleBackColor = true;
            this.TrigEvtButton.Click += new System.EventHandler(this.TrigEvtButton_Click);
            // 
            // TimingConfigButton
            // 
            this.TimingConfigButton.Location = new System.Drawing.Point(328, 48);
            this.TimingConfigButton.Name = "TimingConfigButton";
            this.TimingConfigButton.Size = new System.Drawing.Size(85, 30);
            this.TimingConfigButton.TabIndex = 8;
            this.TimingConfigButton.Text = "Timing Cfg...";
            this.TimingConfigButton.UseVisualStyleBackColor = true;
            this.TimingConfigButton.Click += new System.EventHandler(this.TimingConfigButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(18, 69);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(58, 15);
            this.label5.TabIndex = 26;
            this.label5.Text = "DT Mode";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ConfigButton
            // 
            this.ConfigButton.Location = new System.Drawing.Point(328, 14);
            this.ConfigButton.Name = "ConfigButton";
            this.ConfigButton.Size = new System.Drawing.Size(85, 30);
            this.ConfigButton.TabIndex = 7;
            this.ConfigButton.Text = "Inst Cfg...";
            this.ConfigButton.UseVisualStyleBackColor = true;
            this.ConfigButton.Click += new System.EventHandler(this.ConfigButton_Click);
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(191, 27);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(57, 33);
            this.label6.TabIndex = 28;
            this.label6.Text = "LP Freq (MHz)";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LaneCntCB
            // 
            this.LaneCntCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.LaneCntCB.FormattingEnabled = true;
            this.LaneCntCB.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4"});
            this.LaneCntCB.Location = new System.Drawing.Point(83, 99);
            this.LaneCntCB.Name = "LaneCntCB";
            this.LaneCntCB.Size = new System.Drawing.Size(72, 23);
            this.LaneCntCB.TabIndex = 2;
            this.LaneCntCB.SelectedIndexChanged += new System.EventHandler(this.LaneCntCB_SelectedIndexChanged);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(180, 64);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(79, 34);
            this.label7.TabIndex = 30;
            this.label7.Text = "HS Bit Rate (Mbps)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HSBitRateTextBox
            // 
            this.HSBitRateTextBox.Location = new System.Drawing.Point(259, 66);
            this.HSBitRateTextBox.Name = "HSBitRateTextBox";
            this.HSBitRateTextBox.Size = new System.Drawing.Size(54, 21);
            this.HSBitRateTextBox.TabIndex = 4;
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(29, 93);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(52, 33);
            this.label8.TabIndex = 32;
            this.label8.Text = "Lane Cnt";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LPFreqTextBox
            // 
            this.LPFreqTextBox.Location = new System.Drawing.Point(259, 34);
            this.LPFreqTextBox.Name = "LPFreqTextBox";
            this.LPFreqTextBox.Size = new System.Drawing.Size(54, 21);
            this.LPFreqTextBox.TabIndex = 3;
            // 
            // DTModeCB
            // 
            this.DTModeCB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DTModeCB.FormattingEnabled = true;
            this.DTModeCB.HandleSCEvent = true;
            this.DTModeCB.Items.AddRange(new object[] {
            "LPDT",
            "HSDT"});
            this.DTModeCB.Location = new System.Drawing.Point(83, 66);
            this.DTModeCB.Name = "DTModeCB";
            this.DTModeCB.SelectedIndexNE = 0;
            this.DTModeCB.Size = new System.Drawing.Size(72, 23);
            this.DTModeCB.TabIndex = 1;
            this.DTModeCB.SelectedIndexChanged += new System.EventHandler(this.DTModeCB_SelectedIndexChanged);
            // 
            // MacroPage
            // 
            this.MacroPage.Controls.Add(this.LSLEButton);
            this.MacroPage.Controls.Add(this.RenameMacroCmdButton);
            this.MacroPage.Controls.Add(this.MacroButton);
            this.MacroPage.Controls.Add(this.ClearMacroCmdButton);
            this.MacroPage.Controls.Add(this.UpMacroCmdButton);
            this.MacroPage.Controls.Add(this.label9);
            this.MacroPage.Controls.Add(this.MacroListBox);
            this.MacroPage.Controls.Add(this.DeleteMacroCmdButton);
            this.MacroPage.Controls.Add(this.DownMacroCmdButton);
            this.MacroPage.Location = new System.Drawing.Point(4, 24);
            this.MacroPage.Name = "MacroPage";
            this.MacroPage.Padding = new System.Windows.Forms.Padding(3);
            this.MacroPage.Size = new System.Drawing.Size(426, 156);
            this.MacroPage.TabIndex = 1;
            this.MacroPage.Text = "Macro";
            this.MacroPage.UseVisualStyleBackColor = true;
            // 
            // LSLEButton
            // 
            this.LSLEButton.Location = new System.Drawing.Point(273, 123);
            this.LSLEButton.Name = "LSLEButton";
            this.LSLEButton.Size = new System.Drawing.Size(46, 25);
            this.LSLEButton.TabIndex = 3;
            this.LSLEButton.Text = "LS/LE";
            this.LSLEButton.UseVisualStyleBackColor = true;
            this.LSLEButton.Click += new System.EventHandler(this.LSLEButton_Click);
            // 
            // RenameMacroCmdButton
            // 
            this.RenameMacroCmdButton.Location = new System.Drawing.Point(328, 82);
            this.RenameMacroCmdButton.Name = "RenameMacroCmdButton";
            this.RenameMacroCmdButton.Size = new System.Drawing.Size(85, 30);
            this.RenameMacroCmdButton.TabIndex = 6;
            this.RenameMacroCmdButton.Text = "Rename";
            this.RenameMacroCmdButton.UseVisualStyleBackColor = true;
            this.RenameMacroCmdButton.Click += new System.EventHandler(this.RenameMacroCmdButton_Click);
            // 
            // MacroButton
            // 
            this.MacroButton.Location = new System.Drawing.Point(328, 118);
            this.MacroButton.Name = "MacroButton";
            this.MacroButton.Size = new System.Drawing.Size(85, 30);
            this.MacroButton.TabIndex = 7;
            this.MacroButton.Text = "Start Macro";
            this.MacroButton.UseVisualStyleBackColor = true;
            this.MacroButton.Click += new System.EventHandler(this.MacroButton_Click);
            // 
            // ClearMacroCmdButton
            // 
            this.ClearMacroCmdButton.Location = new System.Drawing.Point(328, 14);
            this.ClearMacroCmdButton.Name = "ClearMacroCmdButton";
            this.ClearMacroCmdButton.Size = new System.Drawing.Size(85, 30);
            this.ClearMacroCmdButton.TabIndex = 4;
            this.ClearMacroCmdButton.Text = "Clear All";
            this.ClearMacroCmdButton.UseVisualStyleBackColor = true;
            this.ClearMacroCmdButton.Click += new System.EventHandler(this.ClearMacroCmdButton_Click);
            // 
            // UpMacroCmdButton
            // 
            this.UpMacroCmdButton.Location = new System.Drawing.Point(274, 35);
            this.UpMacroCmdButton.Name = "UpMacroCmdButton";
            this.UpMacroCmdButton.Size = new System.Drawing.Size(46, 25);
            this.UpMacroCmdButton.TabIndex = 1;
            this.UpMacroCmdButton.Text = "Up";
            this.UpMacroCmdButton.UseVisualStyleBackColor = true;
            this.UpMacroCmdButton.Click += new System.EventHandler(this.UpMacroCmdButton_Click);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(96, 15);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(77, 15);
            this.label9.TabIndex = 10;
            this.label9.Text = "Macro Cmds";
            // 
            // MacroListBox
            // 
            this.MacroListBox.FormattingEnabled = true;
            this.MacroListBox.ItemHeight = 15;
            this.MacroListBox.Location = new System.Drawing.Point(15, 32);
            this.MacroListBox.Name = "MacroListBox";
            this.MacroListBox.Size = new System.Drawing.Size(252, 109);
            this.MacroListBox.TabIndex = 0;
            this.MacroListBox.SelectedIndexChanged += new System.EventHandler(this.MacroListBox_SelectedIndexChanged);
            // 
            // DeleteMacroCmdButton
            // 
            this.DeleteMacroCmdButton.Location = new System.Drawing.Point(328, 48);
            this.DeleteMacroCmdButton.Name = "DeleteMacroCmdButton";
            this.DeleteMacroCmdButton.Size = new System.Drawing.Size(85, 30);
            this.DeleteMacroCmdButton.TabIndex = 5;
            this.DeleteMacroCmdButton.Text = "Delete";
            this.DeleteMacroCmdButton.UseVisualStyleBackColor = true;
            this.DeleteMacroCmdButton.Click += new System.EventHandler(this.DeleteMacroCmdButton_Click);
            // 
            // DownMacroCmdButton
            // 
            this.DownMacroCmdButton.Location = new System.Drawing.Point(274, 64);
            this.DownMacroCmdButton.Name = "DownMacroCmdButton";
            this.DownMacroCmdButton.Size = new System.Drawing.Size(46, 25);
            this.DownMacroCmdButton.TabIndex = 2;
            this.DownMacroCmdButton.Text = "Down";
            this.DownMacroCmdButton.UseVisualStyleBackColor = true;
            this.DownMacroCmdButton.Click += new System.EventHandler(this.DownMacroCmdButton_Click);
            // 
            // ButtonTabControl
            // 
            this.ButtonTabControl.CollapseTabIndex = -1;
            this.ButtonTabControl.Controls.Add(this.CmdPage1);
            this.ButtonTabControl.Controls.Add(this.CmdPage2);
            this.ButtonTabControl.Controls.Add(this.CmdPage3);
            this.ButtonTabControl.Controls.Add(this.CmdPage4);
            this.ButtonTabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.ButtonTabControl.HotTrack = true;
            this.ButtonTabControl.ItemSize = new System.Drawing.Size(0, 20);
            this.ButtonTabControl.Location = new System.Drawing.Point(457, 16);
            this.ButtonTabControl.Name = "ButtonTabControl";
            this.ButtonTabControl.SelectedIndex = 0;
            this.ButtonTabControl.Size = new System.Drawing.Size(345, 433);
            this.ButtonTabControl.TabIndex = 46;
            // 
            // CmdPage1
            // 
            this.CmdPage1.Location = new System.Drawing.Point(4, 24);
            this.CmdPage1.Name = "CmdPage1";
            this.CmdPage1.Padding = new System.Windows.Forms.Padding(3);
            this.CmdPage1.Size = new System.Drawing.Size(337, 405);
            this.CmdPage1.TabIndex = 0;
            this.CmdPage1.Text = "Cmds1";
            this.CmdPage1.UseVisualStyleBackColor = true;
            // 
            // CmdPage2
            // 
            this.CmdPage2.Location = new System.Drawing.Point(4, 24);
            this.CmdPage2.Name = "CmdPage2";
            this.CmdPage2.Padding = new System.Windows.Forms.Padding(3);
            this.CmdPage2.Size = new System.Drawing.Size(337, 405);
            this.CmdPage2.TabIndex = 1;
            this.CmdPage2.Text = "Cmds2";
            this.CmdPage2.UseVisualStyleBackColor = true;
            // 
            // CmdPage3
            // 
            this.CmdPage3.Location = new System.Drawing.Point(4, 24);
            this.CmdPage3.Name = "CmdPage3";
            this.CmdPage3.Size = new System.Drawing.Size(337, 405);
            this.CmdPage3.TabIndex = 2;
            this.CmdPage3.Text = "Cmds3";
            this.CmdPage3.UseVisualStyleBackColor = true;
            // 
            // CmdPage4
            // 
            this.CmdPage4.Location = new System.Drawing.Point(4, 24);
            this.CmdPage4.Name = "CmdPage4";
            this.CmdPage4.Size = new System.Drawing.Size(337, 405);
            this.CmdPage4.TabIndex = 3;
            this.CmdPage4.Text = "Cmds4";
            this.CmdPage4.UseVisualStyleBackColor = true;
            // 
            // DPhyGenForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(815, 682);
            this.ControlBox = false;
            this.Controls.Add(this.CtlTabControl);
            this.Controls.Add(this.ButtonTabControl);
            this.Controls.Add(this.Arg10CheckBox);
            this.Controls.Add(this.Arg9CheckBox);
            this.Controls.Add(this.Arg8CheckBox);
            this.Controls.Add(this.Arg7CheckBox);
            this.Controls.Add(this.Arg6CheckBox);
            this.Controls.Add(this.Arg5CheckBox);
            this.Controls.Add(this.Arg4CheckBox);
            this.Controls.Add(this.Arg3CheckBox);
            this.Controls.Add(this.Arg2CheckBox);
            this.Controls.Add(this.Arg1CheckBox);
            this.Controls.Add(this.StatusPanel);
            this.Controls.Add(this.ControlPanel);
            this.Controls.Add(this.SendButton);
            this.Controls.Add(this.CmdNameCombo);
            this.Controls.Add(this.EditCmdListButton);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.CmdNameLabel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.MinimizeBox = false;
            this.Name = "DPhyGenForm";
            this.Text = "Form";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.aPGRemoteForm_Resize);
            this.ControlPanel.ResumeLayout(false);
            this.ControlPanel.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.StatusPanel.ResumeLayout(false);
            this.MasterStatusPanel.ResumeLayout(false);
            this.MasterStatusPanel.PerformLayout();
            this.SlaveStatusPanel.ResumeLayout(false);
            this.SlaveStatusPanel.PerformLayout();
            this.ButtonStatusPanel.ResumeLayout(false);
            this.CtlTabControl.ResumeLayout(false);
            this.ConfigPage.ResumeLayout(false);
            this.ConfigPage.PerformLayout();
            this.MacroPage.ResumeLayout(false);
            this.MacroPage.PerformLayout();
            this.ButtonTabControl.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.CheckBox cursor1Check;
        private System.Windows.Forms.CheckBox cursor2Check;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.Label CmdNameLabel;
        private System.Windows.Forms.Button SaveButton;
        private System.Windows.Forms.Button EditCmdListButton;
        private System.Windows.Forms.ComboBox CmdNameCombo;
        private System.Windows.Forms.Panel ControlPanel;
        private System.Windows.Forms.Button SendButton;
        private System.Windows.Forms.Button BrowseButton;
        private BelriTia.MyTextBox FileNameTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button RestartButton;
        private System.Windows.Forms.Button StopPGButton;
        private System.Windows.Forms.Button ResetStatusButton;
        private System.Windows.Forms.Label MasterPGRunningLabel;
        private System.Windows.Forms.Panel StatusPanel;
        private System.Windows.Forms.Label MasterDataLabel;
        private System.Windows.Forms.Label MasterContentionLabel;
        private System.Windows.Forms.Label MasterDUTRespLabel;
        private System.Windows.Forms.Label CmdModifiedLabel;
        private System.Windows.Forms.Button GetDUTRespButton;
        private BelriTia.MyTextBox Arg10TextBox;
        private System.Windows.Forms.Label ArgLabel10;
        private BelriTia.MyTextBox Arg9TextBox;
        private System.Windows.Forms.Label ArgLabel9;
        private BelriTia.MyTextBox Arg8TextBox;
        private System.Windows.Forms.Label ArgLabel8;
        private BelriTia.MyTextBox Arg7TextBox;
        private System.Windows.Forms.Label ArgLabel7;
        private BelriTia.MyTextBox Arg6TextBox;
        private System.Windows.Forms.Label ArgLabel6;
        private BelriTia.MyTextBox Arg5TextBox;
        private System.Windows.Forms.Label ArgLabel5;
        private BelriTia.MyTextBox Arg4TextBox;
        private System.Windows.Forms.Label ArgLabel4;
        private System.Windows.Forms.Label ArgLabel3;
        private BelriTia.MyTextBox Arg3TextBox;
        private BelriTia.MyTextBox Arg2TextBox;
        private System.Windows.Forms.Label ArgLabel2;
        private System.Windows.Forms.Label ArgLabel1;
        private BelriTia.MyTextBox Arg1TextBox;
        private System.Windows.Forms.CheckBox Arg1CheckBox;
        private System.Windows.Forms.CheckBox Arg2CheckBox;
        private System.Windows.Forms.CheckBox Arg3CheckBox;
        private System.Windows.Forms.CheckBox Arg4CheckBox;
        private System.Windows.Forms.CheckBox Arg5CheckBox;
        private System.Windows.Forms.CheckBox Arg6CheckBox;
        private System.Windows.Forms.CheckBox Arg7CheckBox;
        private System.Windows.Forms.CheckBox Arg8CheckBox;
        private System.Windows.Forms.CheckBox Arg9CheckBox;
        private System.Windows.Forms.CheckBox Arg10CheckBox;
        private System.Windows.Forms.Label MasterHSBitRateLabel;
        private System.Windows.Forms.Label MasterDUTResp2Label;
        private System.Windows.Forms.Button MasterViewDUTResponseButton;
        private System.Windows.Forms.Label SlavePGRunningLabel;
        private System.Windows.Forms.Label SlaveDUTResp2Label;
        private System.Windows.Forms.Label SlaveHSBitRateLabel;
        private System.Windows.Forms.Label SlaveDataLabel;
        private System.Windows.Forms.Button SlaveViewDUTResponseButton;
        private System.Windows.Forms.Label SlaveContentionLabel;
        private System.Windows.Forms.Label SlaveDUTRespLabel;
        private System.Windows.Forms.Panel SlaveStatusPanel;
        private System.Windows.Forms.Panel MasterStatusPanel;
        private System.Windows.Forms.Panel ButtonStatusPanel;
        private BelriTia.MyComboBox PktTypeCombo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox DCSCmdCombo;
        private System.Windows.Forms.ComboBox BTACombo;
        private BelriTia.CustomTabControl CtlTabControl;
        private System.Windows.Forms.TabPage ConfigPage;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button ConfigButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox LaneCntCB;
        private System.Windows.Forms.Label label7;
        private BelriTia.MyTextBox HSBitRateTextBox;
        private System.Windows.Forms.Label label8;
        private BelriTia.MyTextBox LPFreqTextBox;
        private BelriTia.SafeComboBox DTModeCB;
        private System.Windows.Forms.TabPage MacroPage;
        private System.Windows.Forms.Button LSLEButton;
        private System.Windows.Forms.Button RenameMacroCmdButton;
        private System.Windows.Forms.Button MacroButton;
        private System.Windows.Forms.Button ClearMacroCmdButton;
        private System.Windows.Forms.Button UpMacroCmdButton;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ListBox MacroListBox;
        private System.Windows.Forms.Button DeleteMacroCmdButton;
        private System.Windows.Forms.Button DownMacroCmdButton;
        private BelriTia.CustomTabControl ButtonTabControl;
        private System.Windows.Forms.TabPage CmdPage1;
        private System.Windows.Forms.TabPage CmdPage2;
        private System.Windows.Forms.TabPage CmdPage3;
        private System.Windows.Forms.TabPage CmdPage4;
        private System.Windows.Forms.Label MacroStatusLabel;
        private TableLayoutPanel tableLayoutPanel1;
        private BelriTia.SafeComboBox ActiveLinksCB;
        private Label label13;
        private BelriTia.SafeComboBox ActiveSublinkComboBox;
        private Label label12;
        private ComboBox SubLinkCntComboBox;
        private Label label11;
        private Button HostEvtButton;
        private Button TrigEvtButton;
        private Button TimingConfigButton;
        private ComboBox CmdDTModeCombo;
        private Label label10;
    }
}
