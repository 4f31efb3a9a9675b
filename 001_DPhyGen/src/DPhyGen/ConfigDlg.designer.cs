namespace DPhyGen
{
    partial class ConfigDlg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigDlg));
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.HSLowUpDown0 = new System.Windows.Forms.NumericUpDown();
            this.OKButton = new System.Windows.Forms.Button();
            this.CnclButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.HSPanel = new System.Windows.Forms.Panel();
            this.AutoSetClockDlyCB = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.DelayUpDown4 = new System.Windows.Forms.NumericUpDown();
            this.ClkHighUpDown = new System.Windows.Forms.NumericUpDown();
            this.ClkLowUpDown = new System.Windows.Forms.NumericUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.label25 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this.label27 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.DelayUpDown3 = new System.Windows.Forms.NumericUpDown();
            this.HSHighUpDown3 = new System.Windows.Forms.NumericUpDown();
            this.HSLowUpDown3 = new System.Windows.Forms.NumericUpDown();
            this.DelayUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.HSHighUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.HSLowUpDown2 = new System.Windows.Forms.NumericUpDown();
            this.DelayUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.HSHighUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.HSLowUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.DelayUpDown0 = new System.Windows.Forms.NumericUpDown();
            this.HSHighUpDown0 = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.DelayUpDown14 = new System.Windows.Forms.NumericUpDown();
            this.HighUpDown14 = new System.Windows.Forms.NumericUpDown();
            this.LowUpDown14 = new System.Windows.Forms.NumericUpDown();
            this.DelayUpDown13 = new System.Windows.Forms.NumericUpDown();
            this.HighUpDown13 = new System.Windows.Forms.NumericUpDown();
            this.LowUpDown13 = new System.Windows.Forms.NumericUpDown();
            this.DelayUpDown12 = new System.Windows.Forms.NumericUpDown();
            this.HighUpDown12 = new System.Windows.Forms.NumericUpDown();
            this.LowUpDown12 = new System.Windows.Forms.NumericUpDown();
            this.DelayUpDown11 = new System.Windows.Forms.NumericUpDown();
            this.HighUpDown11 = new System.Windows.Forms.NumericUpDown();
            this.LowUpDown11 = new System.Windows.Forms.NumericUpDown();
            this.AllHSCommonCheckBox = new System.Windows.Forms.CheckBox();
            this.LPPanel = new System.Windows.Forms.Panel();
            this.LPHighUpDown = new System.Windows.Forms.NumericUpDown();
            this.label15 = new System.Windows.Forms.Label();
            this.LPLowUpDown = new System.Windows.Forms.NumericUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.DefaultButton = new System.Windows.Forms.Button();
            this.BTAWaitTimeUpDown = new System.Windows.Forms.NumericUpDown();
            this.LP1ContUpDown = new System.Windows.Forms.NumericUpDown();
            this.LP0ContUpDown = new System.Windows.Forms.NumericUpDown();
            this.label21 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.ForceTestPatternCheckBox = new System.Windows.Forms.CheckBox();
            this.TermNoteLabel = new System.Windows.Forms.Label();
            this.label35 = new System.Windows.Forms.Label();
            this.TrigPulseWidthUpDown = new System.Windows.Forms.NumericUpDown();
            this.PhyLane0Combo = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label18 = new System.Windows.Forms.Label();
            this.PhyLane4Combo = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.PhyLane3Combo = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.PhyLane2Combo = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.PhyLane1Combo = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.LinkToSlaveCB = new System.Windows.Forms.CheckBox();
            this.SlaveCfgButton = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.uncalLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.PreemphasisCombo = new BelriTia.MyComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown0)).BeginInit();
            this.HSPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClkHighUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClkLowUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown0)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown14)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown11)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown11)).BeginInit();
            this.LPPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LPHighUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LPLowUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTAWaitTimeUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LP1ContUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LP0ContUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrigPulseWidthUpDown)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(5, 24);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(65, 15);
            this.label6.TabIndex = 96;
            this.label6.Text = "HS Lane 0";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(93, 6);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 15);
            this.label2.TabIndex = 97;
            this.label2.Text = "Low (V)";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(180, 6);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(51, 15);
            this.label3.TabIndex = 98;
            this.label3.Text = "High (V)";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(159, 491);
            this.OKButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(68, 38);
            this.OKButton.TabIndex = 8;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CnclButton
            // 
            this.CnclButton.Location = new System.Drawing.Point(236, 491);
            this.CnclButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.CnclButton.Name = "CnclButton";
            this.CnclButton.Size = new System.Drawing.Size(68, 38);
            this.CnclButton.TabIndex = 9;
            this.CnclButton.Text = "Cancel";
            this.CnclButton.UseVisualStyleBackColor = true;
            this.CnclButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(37, 69);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(111, 15);
            this.label5.TabIndex = 80;
            this.label5.Text = "BTA Wait Time (us)";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // HSLowUpDown0
            // 
            this.HSLowUpDown0.DecimalPlaces = 2;
            this.HSLowUpDown0.ForeColor = System.Drawing.SystemColors.WindowText;
            this.HSLowUpDown0.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSLowUpDown0.Location = new System.Drawing.Point(83, 22);
            this.HSLowUpDown0.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSLowUpDown0.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSLowUpDown0.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSLowUpDown0.Name = "HSLowUpDown0";
            this.HSLowUpDown0.Size = new System.Drawing.Size(66, 21);
            this.HSLowUpDown0.TabIndex = 0;
            // 
            // HSPanel
            // 
            this.HSPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.HSPanel.Controls.Add(this.AutoSetClockDlyCB);
            this.HSPanel.Controls.Add(this.label14);
            this.HSPanel.Controls.Add(this.DelayUpDown4);
            this.HSPanel.Controls.Add(this.ClkHighUpDown);
            this.HSPanel.Controls.Add(this.ClkLowUpDown);
            this.HSPanel.Controls.Add(this.label20);
            this.HSPanel.Controls.Add(this.label25);
            this.HSPanel.Controls.Add(this.label26);
            this.HSPanel.Controls.Add(this.label27);
            this.HSPanel.Controls.Add(this.label11);
            this.HSPanel.Controls.Add(this.label10);
            this.HSPanel.Controls.Add(this.label8);
            this.HSPanel.Controls.Add(this.DelayUpDown3);
            this.HSPanel.Controls.Add(this.HSHighUpDown3);
            this.HSPanel.Controls.Add(this.HSLowUpDown3);
            this.HSPanel.Controls.Add(this.DelayUpDown2);
            this.HSPanel.Controls.Add(this.HSHighUpDown2);
            this.HSPanel.Controls.Add(this.HSLowUpDown2);
            this.HSPanel.Controls.Add(this.DelayUpDown1);
            this.HSPanel.Controls.Add(this.HSHighUpDown1);
            this.HSPanel.Controls.Add(this.HSLowUpDown1);
            this.HSPanel.Controls.Add(this.DelayUpDown0);
            this.HSPanel.Controls.Add(this.HSHighUpDown0);
            this.HSPanel.Controls.Add(this.label7);
            this.HSPanel.Controls.Add(this.label6);
            this.HSPanel.Controls.Add(this.HSLowUpDown0);
            this.HSPanel.Controls.Add(this.label2);
            this.HSPanel.Controls.Add(this.label3);
            this.HSPanel.Location = new System.Drawing.Point(30, 54);
            this.HSPanel.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSPanel.Name = "HSPanel";
            this.HSPanel.Size = new System.Drawing.Size(481, 161);
            this.HSPanel.TabIndex = 4;
            // 
            // AutoSetClockDlyCB
            // 
            this.AutoSetClockDlyCB.AutoSize = true;
            this.AutoSetClockDlyCB.Location = new System.Drawing.Point(338, 125);
            this.AutoSetClockDlyCB.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.AutoSetClockDlyCB.Name = "AutoSetClockDlyCB";
            this.AutoSetClockDlyCB.Size = new System.Drawing.Size(118, 20);
            this.AutoSetClockDlyCB.TabIndex = 15;
            this.AutoSetClockDlyCB.Text = "Auto-Set Clk Dly";
            this.AutoSetClockDlyCB.UseVisualStyleBackColor = true;
            this.AutoSetClockDlyCB.CheckedChanged += new System.EventHandler(this.AutoSetClockDlyCB_CheckedChanged);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(13, 125);
            this.label14.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(55, 15);
            this.label14.TabIndex = 16;
            this.label14.Text = "Clk Lane";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DelayUpDown4
            // 
            this.DelayUpDown4.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown4.Location = new System.Drawing.Point(264, 124);
            this.DelayUpDown4.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.DelayUpDown4.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown4.Name = "DelayUpDown4";
            this.DelayUpDown4.Size = new System.Drawing.Size(66, 21);
            this.DelayUpDown4.TabIndex = 14;
            // 
            // ClkHighUpDown
            // 
            this.ClkHighUpDown.DecimalPlaces = 2;
            this.ClkHighUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.ClkHighUpDown.Location = new System.Drawing.Point(173, 124);
            this.ClkHighUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.ClkHighUpDown.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.ClkHighUpDown.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.ClkHighUpDown.Name = "ClkHighUpDown";
            this.ClkHighUpDown.Size = new System.Drawing.Size(66, 21);
            this.ClkHighUpDown.TabIndex = 13;
            // 
            // ClkLowUpDown
            // 
            this.ClkLowUpDown.DecimalPlaces = 2;
            this.ClkLowUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.ClkLowUpDown.Location = new System.Drawing.Point(83, 124);
            this.ClkLowUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.ClkLowUpDown.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.ClkLowUpDown.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.ClkLowUpDown.Name = "ClkLowUpDown";
            this.ClkLowUpDown.Size = new System.Drawing.Size(66, 21);
            this.ClkLowUpDown.TabIndex = 12;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(5, 262);
            this.label20.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(79, 15);
            this.label20.TabIndex = 17;
            this.label20.Text = "HS Ck2 Lane";
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(5, 233);
            this.label25.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(65, 15);
            this.label25.TabIndex = 89;
            this.label25.Text = "HS Lane 7";
            this.label25.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(5, 209);
            this.label26.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(65, 15);
            this.label26.TabIndex = 90;
            this.label26.Text = "HS Lane 6";
            this.label26.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(5, 182);
            this.label27.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(65, 15);
            this.label27.TabIndex = 91;
            this.label27.Text = "HS Lane 5";
            this.label27.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(5, 102);
            this.label11.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(65, 15);
            this.label11.TabIndex = 92;
            this.label11.Text = "HS Lane 3";
            this.label11.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(5, 76);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(65, 15);
            this.label10.TabIndex = 93;
            this.label10.Text = "HS Lane 2";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(5, 50);
            this.label8.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 15);
            this.label8.TabIndex = 94;
            this.label8.Text = "HS Lane 1";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DelayUpDown3
            // 
            this.DelayUpDown3.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown3.Location = new System.Drawing.Point(264, 97);
            this.DelayUpDown3.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.DelayUpDown3.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown3.Name = "DelayUpDown3";
            this.DelayUpDown3.Size = new System.Drawing.Size(66, 21);
            this.DelayUpDown3.TabIndex = 11;
            // 
            // HSHighUpDown3
            // 
            this.HSHighUpDown3.DecimalPlaces = 2;
            this.HSHighUpDown3.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSHighUpDown3.Location = new System.Drawing.Point(173, 97);
            this.HSHighUpDown3.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSHighUpDown3.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSHighUpDown3.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSHighUpDown3.Name = "HSHighUpDown3";
            this.HSHighUpDown3.Size = new System.Drawing.Size(66, 21);
            this.HSHighUpDown3.TabIndex = 10;
            // 
            // HSLowUpDown3
            // 
            this.HSLowUpDown3.DecimalPlaces = 2;
            this.HSLowUpDown3.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSLowUpDown3.Location = new System.Drawing.Point(83, 97);
            this.HSLowUpDown3.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSLowUpDown3.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSLowUpDown3.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSLowUpDown3.Name = "HSLowUpDown3";
            this.HSLowUpDown3.Size = new System.Drawing.Size(66, 21);
            this.HSLowUpDown3.TabIndex = 9;
            // 
            // DelayUpDown2
            // 
            this.DelayUpDown2.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown2.Location = new System.Drawing.Point(264, 72);
            this.DelayUpDown2.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.DelayUpDown2.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown2.Name = "DelayUpDown2";
            this.DelayUpDown2.Size = new System.Drawing.Size(66, 21);
            this.DelayUpDown2.TabIndex = 8;
            // 
            // HSHighUpDown2
            // 
            this.HSHighUpDown2.DecimalPlaces = 2;
            this.HSHighUpDown2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSHighUpDown2.Location = new System.Drawing.Point(173, 72);
            this.HSHighUpDown2.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSHighUpDown2.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSHighUpDown2.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSHighUpDown2.Name = "HSHighUpDown2";
            this.HSHighUpDown2.Size = new System.Drawing.Size(66, 21);
            this.HSHighUpDown2.TabIndex = 7;
            // 
            // HSLowUpDown2
            // 
            this.HSLowUpDown2.DecimalPlaces = 2;
            this.HSLowUpDown2.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSLowUpDown2.Location = new System.Drawing.Point(83, 72);
            this.HSLowUpDown2.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSLowUpDown2.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSLowUpDown2.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSLowUpDown2.Name = "HSLowUpDown2";
            this.HSLowUpDown2.Size = new System.Drawing.Size(66, 21);
            this.HSLowUpDown2.TabIndex = 6;
            // 
            // DelayUpDown1
            // 
            this.DelayUpDown1.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown1.Location = new System.Drawing.Point(264, 46);
            this.DelayUpDown1.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.DelayUpDown1.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown1.Name = "DelayUpDown1";
            this.DelayUpDown1.Size = new System.Drawing.Size(66, 21);
            this.DelayUpDown1.TabIndex = 5;
            // 
            // HSHighUpDown1
            // 
            this.HSHighUpDown1.DecimalPlaces = 2;
            this.HSHighUpDown1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSHighUpDown1.Location = new System.Drawing.Point(173, 46);
            this.HSHighUpDown1.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSHighUpDown1.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSHighUpDown1.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSHighUpDown1.Name = "HSHighUpDown1";
            this.HSHighUpDown1.Size = new System.Drawing.Size(66, 21);
            this.HSHighUpDown1.TabIndex = 4;
            // 
            // HSLowUpDown1
            // 
            this.HSLowUpDown1.DecimalPlaces = 2;
            this.HSLowUpDown1.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSLowUpDown1.Location = new System.Drawing.Point(83, 46);
            this.HSLowUpDown1.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSLowUpDown1.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSLowUpDown1.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSLowUpDown1.Name = "HSLowUpDown1";
            this.HSLowUpDown1.Size = new System.Drawing.Size(66, 21);
            this.HSLowUpDown1.TabIndex = 3;
            // 
            // DelayUpDown0
            // 
            this.DelayUpDown0.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown0.Location = new System.Drawing.Point(264, 22);
            this.DelayUpDown0.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.DelayUpDown0.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown0.Name = "DelayUpDown0";
            this.DelayUpDown0.Size = new System.Drawing.Size(66, 21);
            this.DelayUpDown0.TabIndex = 2;
            // 
            // HSHighUpDown0
            // 
            this.HSHighUpDown0.DecimalPlaces = 2;
            this.HSHighUpDown0.ForeColor = System.Drawing.SystemColors.WindowText;
            this.HSHighUpDown0.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HSHighUpDown0.Location = new System.Drawing.Point(173, 22);
            this.HSHighUpDown0.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.HSHighUpDown0.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HSHighUpDown0.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HSHighUpDown0.Name = "HSHighUpDown0";
            this.HSHighUpDown0.Size = new System.Drawing.Size(66, 21);
            this.HSHighUpDown0.TabIndex = 1;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(268, 6);
            this.label7.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(62, 15);
            this.label7.TabIndex = 95;
            this.label7.Text = "Delay (ps)";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DelayUpDown14
            // 
            this.DelayUpDown14.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown14.Location = new System.Drawing.Point(217, 224);
            this.DelayUpDown14.Margin = new System.Windows.Forms.Padding(2);
            this.DelayUpDown14.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown14.Name = "DelayUpDown14";
            this.DelayUpDown14.Size = new System.Drawing.Size(57, 26);
            this.DelayUpDown14.TabIndex = 88;
            // 
            // HighUpDown14
            // 
            this.HighUpDown14.DecimalPlaces = 2;
            this.HighUpDown14.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HighUpDown14.Location = new System.Drawing.Point(144, 224);
            this.HighUpDown14.Margin = new System.Windows.Forms.Padding(2);
            this.HighUpDown14.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HighUpDown14.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HighUpDown14.Name = "HighUpDown14";
            this.HighUpDown14.Size = new System.Drawing.Size(57, 26);
            this.HighUpDown14.TabIndex = 87;
            // 
            // LowUpDown14
            // 
            this.LowUpDown14.DecimalPlaces = 2;
            this.LowUpDown14.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LowUpDown14.Location = new System.Drawing.Point(71, 224);
            this.LowUpDown14.Margin = new System.Windows.Forms.Padding(2);
            this.LowUpDown14.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.LowUpDown14.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.LowUpDown14.Name = "LowUpDown14";
            this.LowUpDown14.Size = new System.Drawing.Size(57, 26);
            this.LowUpDown14.TabIndex = 86;
            // 
            // DelayUpDown13
            // 
            this.DelayUpDown13.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown13.Location = new System.Drawing.Point(217, 201);
            this.DelayUpDown13.Margin = new System.Windows.Forms.Padding(2);
            this.DelayUpDown13.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown13.Name = "DelayUpDown13";
            this.DelayUpDown13.Size = new System.Drawing.Size(57, 26);
            this.DelayUpDown13.TabIndex = 82;
            // 
            // HighUpDown13
            // 
            this.HighUpDown13.DecimalPlaces = 2;
            this.HighUpDown13.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HighUpDown13.Location = new System.Drawing.Point(144, 201);
            this.HighUpDown13.Margin = new System.Windows.Forms.Padding(2);
            this.HighUpDown13.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HighUpDown13.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HighUpDown13.Name = "HighUpDown13";
            this.HighUpDown13.Size = new System.Drawing.Size(57, 26);
            this.HighUpDown13.TabIndex = 81;
            // 
            // LowUpDown13
            // 
            this.LowUpDown13.DecimalPlaces = 2;
            this.LowUpDown13.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LowUpDown13.Location = new System.Drawing.Point(71, 201);
            this.LowUpDown13.Margin = new System.Windows.Forms.Padding(2);
            this.LowUpDown13.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.LowUpDown13.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.LowUpDown13.Name = "LowUpDown13";
            this.LowUpDown13.Size = new System.Drawing.Size(57, 26);
            this.LowUpDown13.TabIndex = 80;
            // 
            // DelayUpDown12
            // 
            this.DelayUpDown12.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown12.Location = new System.Drawing.Point(217, 178);
            this.DelayUpDown12.Margin = new System.Windows.Forms.Padding(2);
            this.DelayUpDown12.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown12.Name = "DelayUpDown12";
            this.DelayUpDown12.Size = new System.Drawing.Size(57, 26);
            this.DelayUpDown12.TabIndex = 79;
            // 
            // HighUpDown12
            // 
            this.HighUpDown12.DecimalPlaces = 2;
            this.HighUpDown12.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HighUpDown12.Location = new System.Drawing.Point(144, 178);
            this.HighUpDown12.Margin = new System.Windows.Forms.Padding(2);
            this.HighUpDown12.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HighUpDown12.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HighUpDown12.Name = "HighUpDown12";
            this.HighUpDown12.Size = new System.Drawing.Size(57, 26);
            this.HighUpDown12.TabIndex = 17;
            // 
            // LowUpDown12
            // 
            this.LowUpDown12.DecimalPlaces = 2;
            this.LowUpDown12.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LowUpDown12.Location = new System.Drawing.Point(71, 178);
            this.LowUpDown12.Margin = new System.Windows.Forms.Padding(2);
            this.LowUpDown12.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.LowUpDown12.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.LowUpDown12.Name = "LowUpDown12";
            this.LowUpDown12.Size = new System.Drawing.Size(57, 26);
            this.LowUpDown12.TabIndex = 16;
            // 
            // DelayUpDown11
            // 
            this.DelayUpDown11.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.DelayUpDown11.Location = new System.Drawing.Point(217, 155);
            this.DelayUpDown11.Margin = new System.Windows.Forms.Padding(2);
            this.DelayUpDown11.Maximum = new decimal(new int[] {
            2400,
            0,
            0,
            0});
            this.DelayUpDown11.Name = "DelayUpDown11";
            this.DelayUpDown11.Size = new System.Drawing.Size(57, 26);
            this.DelayUpDown11.TabIndex = 76;
            // 
            // HighUpDown11
            // 
            this.HighUpDown11.DecimalPlaces = 2;
            this.HighUpDown11.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.HighUpDown11.Location = new System.Drawing.Point(144, 155);
            this.HighUpDown11.Margin = new System.Windows.Forms.Padding(2);
            this.HighUpDown11.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.HighUpDown11.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.HighUpDown11.Name = "HighUpDown11";
            this.HighUpDown11.Size = new System.Drawing.Size(57, 26);
            this.HighUpDown11.TabIndex = 75;
            // 
            // LowUpDown11
            // 
            this.LowUpDown11.DecimalPlaces = 2;
            this.LowUpDown11.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LowUpDown11.Location = new System.Drawing.Point(71, 155);
            this.LowUpDown11.Margin = new System.Windows.Forms.Padding(2);
            this.LowUpDown11.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.LowUpDown11.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.LowUpDown11.Name = "LowUpDown11";
            this.LowUpDown11.Size = new System.Drawing.Size(57, 26);
            this.LowUpDown11.TabIndex = 74;
            // 
            // AllHSCommonCheckBox
            // 
            this.AllHSCommonCheckBox.AutoSize = true;
            this.AllHSCommonCheckBox.Location = new System.Drawing.Point(33, 26);
            this.AllHSCommonCheckBox.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.AllHSCommonCheckBox.Name = "AllHSCommonCheckBox";
            this.AllHSCommonCheckBox.Size = new System.Drawing.Size(147, 20);
            this.AllHSCommonCheckBox.TabIndex = 0;
            this.AllHSCommonCheckBox.Text = "Common HS Voltage";
            this.AllHSCommonCheckBox.UseVisualStyleBackColor = true;
            this.AllHSCommonCheckBox.CheckedChanged += new System.EventHandler(this.AllHSCommonCheckBox_CheckedChanged);
            // 
            // LPPanel
            // 
            this.LPPanel.AutoScroll = true;
            this.LPPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.LPPanel.Controls.Add(this.LPHighUpDown);
            this.LPPanel.Controls.Add(this.label15);
            this.LPPanel.Controls.Add(this.LPLowUpDown);
            this.LPPanel.Controls.Add(this.label16);
            this.LPPanel.Controls.Add(this.label17);
            this.LPPanel.Location = new System.Drawing.Point(30, 223);
            this.LPPanel.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.LPPanel.Name = "LPPanel";
            this.LPPanel.Size = new System.Drawing.Size(481, 57);
            this.LPPanel.TabIndex = 5;
            // 
            // LPHighUpDown
            // 
            this.LPHighUpDown.DecimalPlaces = 2;
            this.LPHighUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LPHighUpDown.Location = new System.Drawing.Point(173, 23);
            this.LPHighUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.LPHighUpDown.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.LPHighUpDown.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.LPHighUpDown.Name = "LPHighUpDown";
            this.LPHighUpDown.Size = new System.Drawing.Size(66, 21);
            this.LPHighUpDown.TabIndex = 1;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(5, 28);
            this.label15.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(59, 15);
            this.label15.TabIndex = 38;
            this.label15.Text = "LP Lanes";
            this.label15.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // LPLowUpDown
            // 
            this.LPLowUpDown.DecimalPlaces = 2;
            this.LPLowUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LPLowUpDown.Location = new System.Drawing.Point(83, 23);
            this.LPLowUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.LPLowUpDown.Maximum = new decimal(new int[] {
            65,
            0,
            0,
            65536});
            this.LPLowUpDown.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147418112});
            this.LPLowUpDown.Name = "LPLowUpDown";
            this.LPLowUpDown.Size = new System.Drawing.Size(66, 21);
            this.LPLowUpDown.TabIndex = 0;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(93, 7);
            this.label16.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(48, 15);
            this.label16.TabIndex = 39;
            this.label16.Text = "Low (V)";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(180, 7);
            this.label17.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(51, 15);
            this.label17.TabIndex = 40;
            this.label17.Text = "High (V)";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DefaultButton
            // 
            this.DefaultButton.Location = new System.Drawing.Point(310, 491);
            this.DefaultButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.DefaultButton.Name = "DefaultButton";
            this.DefaultButton.Size = new System.Drawing.Size(68, 38);
            this.DefaultButton.TabIndex = 10;
            this.DefaultButton.Text = "Defaults";
            this.DefaultButton.UseVisualStyleBackColor = true;
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            // 
            // BTAWaitTimeUpDown
            // 
            this.BTAWaitTimeUpDown.DecimalPlaces = 1;
            this.BTAWaitTimeUpDown.Location = new System.Drawing.Point(152, 66);
            this.BTAWaitTimeUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.BTAWaitTimeUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.BTAWaitTimeUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.BTAWaitTimeUpDown.Name = "BTAWaitTimeUpDown";
            this.BTAWaitTimeUpDown.Size = new System.Drawing.Size(86, 21);
            this.BTAWaitTimeUpDown.TabIndex = 2;
            this.BTAWaitTimeUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // LP1ContUpDown
            // 
            this.LP1ContUpDown.DecimalPlaces = 2;
            this.LP1ContUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LP1ContUpDown.Location = new System.Drawing.Point(152, 10);
            this.LP1ContUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.LP1ContUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.LP1ContUpDown.Name = "LP1ContUpDown";
            this.LP1ContUpDown.Size = new System.Drawing.Size(86, 21);
            this.LP1ContUpDown.TabIndex = 0;
            this.LP1ContUpDown.Value = new decimal(new int[] {
            55,
            0,
            0,
            131072});
            // 
            // LP0ContUpDown
            // 
            this.LP0ContUpDown.DecimalPlaces = 2;
            this.LP0ContUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.LP0ContUpDown.Location = new System.Drawing.Point(152, 38);
            this.LP0ContUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.LP0ContUpDown.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            65536});
            this.LP0ContUpDown.Name = "LP0ContUpDown";
            this.LP0ContUpDown.Size = new System.Drawing.Size(86, 21);
            this.LP0ContUpDown.TabIndex = 1;
            this.LP0ContUpDown.Value = new decimal(new int[] {
            45,
            0,
            0,
            131072});
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(14, 41);
            this.label21.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(135, 15);
            this.label21.TabIndex = 81;
            this.label21.Text = "LP Low Cont Thresh (V)";
            this.label21.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(12, 13);
            this.label22.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(138, 15);
            this.label22.TabIndex = 82;
            this.label22.Text = "LP High Cont Thresh (V)";
            this.label22.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ForceTestPatternCheckBox
            // 
            this.ForceTestPatternCheckBox.AutoSize = true;
            this.ForceTestPatternCheckBox.Location = new System.Drawing.Point(203, 26);
            this.ForceTestPatternCheckBox.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.ForceTestPatternCheckBox.Name = "ForceTestPatternCheckBox";
            this.ForceTestPatternCheckBox.Size = new System.Drawing.Size(126, 20);
            this.ForceTestPatternCheckBox.TabIndex = 1;
            this.ForceTestPatternCheckBox.Text = "Force test pattern";
            this.ForceTestPatternCheckBox.UseVisualStyleBackColor = true;
            this.ForceTestPatternCheckBox.CheckedChanged += new System.EventHandler(this.ForceClockPatternCheckBox_CheckedChanged);
            // 
            // TermNoteLabel
            // 
            this.TermNoteLabel.Location = new System.Drawing.Point(162, 284);
            this.TermNoteLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.TermNoteLabel.Name = "TermNoteLabel";
            this.TermNoteLabel.Size = new System.Drawing.Size(352, 15);
            this.TermNoteLabel.TabIndex = 82;
            this.TermNoteLabel.Text = "Note: all voltages are unternimated.";
            this.TermNoteLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label35
            // 
            this.label35.AutoSize = true;
            this.label35.Location = new System.Drawing.Point(29, 97);
            this.label35.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label35.Name = "label35";
            this.label35.Size = new System.Drawing.Size(120, 15);
            this.label35.TabIndex = 79;
            this.label35.Text = "Trig Pulse Width (us)";
            this.label35.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TrigPulseWidthUpDown
            // 
            this.TrigPulseWidthUpDown.DecimalPlaces = 1;
            this.TrigPulseWidthUpDown.Location = new System.Drawing.Point(152, 94);
            this.TrigPulseWidthUpDown.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.TrigPulseWidthUpDown.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.TrigPulseWidthUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.TrigPulseWidthUpDown.Name = "TrigPulseWidthUpDown";
            this.TrigPulseWidthUpDown.Size = new System.Drawing.Size(86, 21);
            this.TrigPulseWidthUpDown.TabIndex = 3;
            this.TrigPulseWidthUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // PhyLane0Combo
            // 
            this.PhyLane0Combo.FormattingEnabled = true;
            this.PhyLane0Combo.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "Clk"});
            this.PhyLane0Combo.Location = new System.Drawing.Point(118, 8);
            this.PhyLane0Combo.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.PhyLane0Combo.Name = "PhyLane0Combo";
            this.PhyLane0Combo.Size = new System.Drawing.Size(58, 23);
            this.PhyLane0Combo.TabIndex = 0;
            this.PhyLane0Combo.SelectedIndexChanged += new System.EventHandler(this.PhyLane0Combo_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.label18);
            this.panel1.Controls.Add(this.PhyLane4Combo);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.PhyLane3Combo);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.PhyLane2Combo);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.PhyLane1Combo);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.PhyLane0Combo);
            this.panel1.Location = new System.Drawing.Point(29, 314);
            this.panel1.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 160);
            this.panel1.TabIndex = 6;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(33, 130);
            this.label18.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(76, 15);
            this.label18.TabIndex = 0;
            this.label18.Text = "Clk Lane Src";
            this.label18.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PhyLane4Combo
            // 
            this.PhyLane4Combo.FormattingEnabled = true;
            this.PhyLane4Combo.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "Clk"});
            this.PhyLane4Combo.Location = new System.Drawing.Point(118, 124);
            this.PhyLane4Combo.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.PhyLane4Combo.Name = "PhyLane4Combo";
            this.PhyLane4Combo.Size = new System.Drawing.Size(58, 23);
            this.PhyLane4Combo.TabIndex = 4;
            this.PhyLane4Combo.SelectedIndexChanged += new System.EventHandler(this.PhyLane4Combo_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(19, 101);
            this.label12.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(89, 15);
            this.label12.TabIndex = 5;
            this.label12.Text = "Phy Lane 3 Src";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PhyLane3Combo
            // 
            this.PhyLane3Combo.FormattingEnabled = true;
            this.PhyLane3Combo.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "Clk"});
            this.PhyLane3Combo.Location = new System.Drawing.Point(118, 95);
            this.PhyLane3Combo.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.PhyLane3Combo.Name = "PhyLane3Combo";
            this.PhyLane3Combo.Size = new System.Drawing.Size(58, 23);
            this.PhyLane3Combo.TabIndex = 3;
            this.PhyLane3Combo.SelectedIndexChanged += new System.EventHandler(this.PhyLane3Combo_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(19, 72);
            this.label9.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(89, 15);
            this.label9.TabIndex = 6;
            this.label9.Text = "Phy Lane 2 Src";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PhyLane2Combo
            // 
            this.PhyLane2Combo.FormattingEnabled = true;
            this.PhyLane2Combo.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "Clk"});
            this.PhyLane2Combo.Location = new System.Drawing.Point(118, 66);
            this.PhyLane2Combo.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.PhyLane2Combo.Name = "PhyLane2Combo";
            this.PhyLane2Combo.Size = new System.Drawing.Size(58, 23);
            this.PhyLane2Combo.TabIndex = 2;
            this.PhyLane2Combo.SelectedIndexChanged += new System.EventHandler(this.PhyLane2Combo_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(19, 43);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 15);
            this.label4.TabIndex = 7;
            this.label4.Text = "Phy Lane 1 Src";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // PhyLane1Combo
            // 
            this.PhyLane1Combo.FormattingEnabled = true;
            this.PhyLane1Combo.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "Clk"});
            this.PhyLane1Combo.Location = new System.Drawing.Point(118, 37);
            this.PhyLane1Combo.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.PhyLane1Combo.Name = "PhyLane1Combo";
            this.PhyLane1Combo.Size = new System.Drawing.Size(58, 23);
            this.PhyLane1Combo.TabIndex = 1;
            this.PhyLane1Combo.SelectedIndexChanged += new System.EventHandler(this.PhyLane1Combo_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(19, 14);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 15);
            this.label1.TabIndex = 8;
            this.label1.Text = "Phy Lane 0 Src";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel2.Controls.Add(this.PreemphasisCombo);
            this.panel2.Controls.Add(this.label19);
            this.panel2.Controls.Add(this.LP1ContUpDown);
            this.panel2.Controls.Add(this.LP0ContUpDown);
            this.panel2.Controls.Add(this.label35);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.TrigPulseWidthUpDown);
            this.panel2.Controls.Add(this.label21);
            this.panel2.Controls.Add(this.BTAWaitTimeUpDown);
            this.panel2.Controls.Add(this.label22);
            this.panel2.Location = new System.Drawing.Point(239, 314);
            this.panel2.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(272, 160);
            this.panel2.TabIndex = 7;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(65, 125);
            this.label19.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(84, 15);
            this.label19.TabIndex = 78;
            this.label19.Text = "Pre-emphasis";
            this.label19.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.label19.Visible = false;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(29, 293);
            this.label13.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(63, 15);
            this.label13.TabIndex = 81;
            this.label13.Text = "Lane Map";
            // 
            // LinkToSlaveCB
            // 
            this.LinkToSlaveCB.AutoSize = true;
            this.LinkToSlaveCB.Location = new System.Drawing.Point(355, 26);
            this.LinkToSlaveCB.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.LinkToSlaveCB.Name = "LinkToSlaveCB";
            this.LinkToSlaveCB.Size = new System.Drawing.Size(99, 20);
            this.LinkToSlaveCB.TabIndex = 2;
            this.LinkToSlaveCB.Text = "Link to slave";
            this.LinkToSlaveCB.UseVisualStyleBackColor = true;
            this.LinkToSlaveCB.CheckedChanged += new System.EventHandler(this.LinkToSlaveCB_CheckedChanged);
            // 
            // SlaveCfgButton
            // 
            this.SlaveCfgButton.Location = new System.Drawing.Point(460, 22);
            this.SlaveCfgButton.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.SlaveCfgButton.Name = "SlaveCfgButton";
            this.SlaveCfgButton.Size = new System.Drawing.Size(82, 28);
            this.SlaveCfgButton.TabIndex = 3;
            this.SlaveCfgButton.Text = "Slave Cfg...";
            this.SlaveCfgButton.UseVisualStyleBackColor = true;
            this.SlaveCfgButton.Click += new System.EventHandler(this.SlaveCfgButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.uncalLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 535);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 16, 0);
            this.statusStrip1.Size = new System.Drawing.Size(553, 23);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(419, 32);
            this.statusLabel.Spring = true;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // uncalLabel
            // 
            this.uncalLabel.AutoSize = false;
            this.uncalLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.uncalLabel.ForeColor = System.Drawing.Color.White;
            this.uncalLabel.Name = "uncalLabel";
            this.uncalLabel.Size = new System.Drawing.Size(71, 32);
            // 
            // PreemphasisCombo
            // 
            this.PreemphasisCombo.FormattingEnabled = true;
            this.PreemphasisCombo.Items.AddRange(new object[] {
            "Off",
            "3.5 dB",
            "7.0 dB"});
            this.PreemphasisCombo.Location = new System.Drawing.Point(152, 122);
            this.PreemphasisCombo.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.PreemphasisCombo.Name = "PreemphasisCombo";
            this.PreemphasisCombo.Size = new System.Drawing.Size(87, 23);
            this.PreemphasisCombo.TabIndex = 4;
            this.PreemphasisCombo.Visible = false;
            // 
            // ConfigDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(553, 572);
            this.ControlBox = false;
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.SlaveCfgButton);
            this.Controls.Add(this.LinkToSlaveCB);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.TermNoteLabel);
            this.Controls.Add(this.ForceTestPatternCheckBox);
            this.Controls.Add(this.DefaultButton);
            this.Controls.Add(this.LPPanel);
            this.Controls.Add(this.AllHSCommonCheckBox);
            this.Controls.Add(this.HSPanel);
            this.Controls.Add(this.CnclButton);
            this.Controls.Add(this.OKButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
            this.Name = "ConfigDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Master Instrument Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigDlg_FormClosing);
            this.Load += new System.EventHandler(this.ConfigDlg_Load);
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown0)).EndInit();
            this.HSPanel.ResumeLayout(false);
            this.HSPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClkHighUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ClkLowUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSLowUpDown1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HSHighUpDown0)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown14)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.DelayUpDown11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.HighUpDown11)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LowUpDown11)).EndInit();
            this.LPPanel.ResumeLayout(false);
            this.LPPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LPHighUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LPLowUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BTAWaitTimeUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LP1ContUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LP0ContUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TrigPulseWidthUpDown)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CnclButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown HSLowUpDown0;
        private System.Windows.Forms.Panel HSPanel;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.NumericUpDown DelayUpDown3;
        private System.Windows.Forms.NumericUpDown HSHighUpDown3;
        private System.Windows.Forms.NumericUpDown HSLowUpDown3;
        private System.Windows.Forms.NumericUpDown DelayUpDown2;
        private System.Windows.Forms.NumericUpDown HSHighUpDown2;
        private System.Windows.Forms.NumericUpDown HSLowUpDown2;
        private System.Windows.Forms.NumericUpDown DelayUpDown1;
        private System.Windows.Forms.NumericUpDown HSHighUpDown1;
        private System.Windows.Forms.NumericUpDown HSLowUpDown1;
        private System.Windows.Forms.NumericUpDown DelayUpDown0;
        private System.Windows.Forms.NumericUpDown HSHighUpDown0;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox AllHSCommonCheckBox;
        private System.Windows.Forms.Panel LPPanel;
        private System.Windows.Forms.NumericUpDown LPHighUpDown;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.NumericUpDown LPLowUpDown;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Button DefaultButton;
        private System.Windows.Forms.NumericUpDown BTAWaitTimeUpDown;
        private System.Windows.Forms.NumericUpDown LP0ContUpDown;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.NumericUpDown LP1ContUpDown;
        private System.Windows.Forms.CheckBox ForceTestPatternCheckBox;
        private System.Windows.Forms.Label TermNoteLabel;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.NumericUpDown DelayUpDown14;
        private System.Windows.Forms.NumericUpDown HighUpDown14;
        private System.Windows.Forms.NumericUpDown LowUpDown14;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.NumericUpDown DelayUpDown13;
        private System.Windows.Forms.NumericUpDown HighUpDown13;
        private System.Windows.Forms.NumericUpDown LowUpDown13;
        private System.Windows.Forms.NumericUpDown DelayUpDown12;
        private System.Windows.Forms.NumericUpDown HighUpDown12;
        private System.Windows.Forms.NumericUpDown LowUpDown12;
        private System.Windows.Forms.NumericUpDown DelayUpDown11;
        private System.Windows.Forms.NumericUpDown HighUpDown11;
        private System.Windows.Forms.NumericUpDown LowUpDown11;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.NumericUpDown TrigPulseWidthUpDown;
        private System.Windows.Forms.ComboBox PhyLane0Combo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.ComboBox PhyLane3Combo;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox PhyLane2Combo;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox PhyLane1Combo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown DelayUpDown4;
        private System.Windows.Forms.NumericUpDown ClkHighUpDown;
        private System.Windows.Forms.NumericUpDown ClkLowUpDown;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.ComboBox PhyLane4Combo;
        private System.Windows.Forms.CheckBox AutoSetClockDlyCB;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.CheckBox LinkToSlaveCB;
        private System.Windows.Forms.Button SlaveCfgButton;
        private BelriTia.MyComboBox PreemphasisCombo;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripStatusLabel uncalLabel;
    }
}
