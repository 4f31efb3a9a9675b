using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DPhyGen
{
public partial class VoltUncalDlg : Form
{
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}

		base.Dispose(disposing);
		}

	private void InitializeComponent()
	{
			this.OKButton = new System.Windows.Forms.Button();
			this.AnalogVoltDAC = new System.Windows.Forms.Label();
			this.UncalLane0CB = new System.Windows.Forms.CheckBox();
			this.UncalLane1CB = new System.Windows.Forms.CheckBox();
			this.UncalLane2CB = new System.Windows.Forms.CheckBox();
			this.UncalLane3CB = new System.Windows.Forms.CheckBox();
			this.AnalogVoltDACUD = new System.Windows.Forms.NumericUpDown();
			this.StepGainUD = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.OffsetVoltDACUD = new System.Windows.Forms.NumericUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.UncalClkLaneCB = new System.Windows.Forms.CheckBox();
			this.ForceTestPatternCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.AnalogVoltDACUD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.StepGainUD)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.OffsetVoltDACUD)).BeginInit();
			this.SuspendLayout();
			// 
			// OKButton
			// 
			this.OKButton.Location = new System.Drawing.Point(237, 127);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(81, 46);
			this.OKButton.TabIndex = 3;
			this.OKButton.Text = "OK";
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// AnalogVoltDAC
			// 
			this.AnalogVoltDAC.AutoSize = true;
			this.AnalogVoltDAC.Location = new System.Drawing.Point(167, 30);
			this.AnalogVoltDAC.Name = "AnalogVoltDAC";
			this.AnalogVoltDAC.Size = new System.Drawing.Size(95, 15);
			this.AnalogVoltDAC.TabIndex = 6;
			this.AnalogVoltDAC.Text = "Analog Volt DAC";
			// 
			// UncalLane0CB
			// 
			this.UncalLane0CB.AutoSize = true;
			this.UncalLane0CB.Location = new System.Drawing.Point(25, 25);
			this.UncalLane0CB.Name = "UncalLane0CB";
			this.UncalLane0CB.Size = new System.Drawing.Size(99, 19);
			this.UncalLane0CB.TabIndex = 7;
			this.UncalLane0CB.Text = "Uncal Lane 0";
			this.UncalLane0CB.UseVisualStyleBackColor = true;
			this.UncalLane0CB.CheckedChanged += new System.EventHandler(this.UncalLane0CB_CheckedChanged);
			// 
			// UncalLane1CB
			// 
			this.UncalLane1CB.AutoSize = true;
			this.UncalLane1CB.Location = new System.Drawing.Point(25, 46);
			this.UncalLane1CB.Name = "UncalLane1CB";
			this.UncalLane1CB.Size = new System.Drawing.Size(99, 19);
			this.UncalLane1CB.TabIndex = 8;
			this.UncalLane1CB.Text = "Uncal Lane 1";
			this.UncalLane1CB.UseVisualStyleBackColor = true;
			this.UncalLane1CB.CheckedChanged += new System.EventHandler(this.UncalLane1CB_CheckedChanged);
			// 
			// UncalLane2CB
			// 
			this.UncalLane2CB.AutoSize = true;
			this.UncalLane2CB.Location = new System.Drawing.Point(25, 67);
			this.UncalLane2CB.Name = "UncalLane2CB";
			this.UncalLane2CB.Size = new System.Drawing.Size(99, 19);
			this.UncalLane2CB.TabIndex = 9;
			this.UncalLane2CB.Text = "Uncal Lane 2";
			this.UncalLane2CB.UseVisualStyleBackColor = true;
			this.UncalLane2CB.CheckedChanged += new System.EventHandler(this.UncalLane2CB_CheckedChanged);
			// 
			// UncalLane3CB
			// 
			this.UncalLane3CB.AutoSize = true;
			this.UncalLane3CB.Location = new System.Drawing.Point(25, 88);
			this.UncalLane3CB.Name = "UncalLane3CB";
			this.UncalLane3CB.Size = new System.Drawing.Size(99, 19);
			this.UncalLane3CB.TabIndex = 10;
			this.UncalLane3CB.Text = "Uncal Lane 3";
			this.UncalLane3CB.UseVisualStyleBackColor = true;
			this.UncalLane3CB.CheckedChanged += new System.EventHandler(this.UncalLane3CB_CheckedChanged);
			// 
			// AnalogVoltDACUD
			// 
			this.AnalogVoltDACUD.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.AnalogVoltDACUD.Location = new System.Drawing.Point(305, 26);
			this.AnalogVoltDACUD.Maximum = new decimal(new int[] {
            4095,
            0,
            0,
            0});
			this.AnalogVoltDACUD.Name = "AnalogVoltDACUD";
			this.AnalogVoltDACUD.Size = new System.Drawing.Size(67, 21);
			this.AnalogVoltDACUD.TabIndex = 11;
			this.AnalogVoltDACUD.ValueChanged += new System.EventHandler(this.AnalogVoltDACUD_ValueChanged);
			// 
			// StepGainUD
			// 
			this.StepGainUD.Location = new System.Drawing.Point(305, 52);
			this.StepGainUD.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
			this.StepGainUD.Name = "StepGainUD";
			this.StepGainUD.Size = new System.Drawing.Size(67, 21);
			this.StepGainUD.TabIndex = 13;
			this.StepGainUD.ValueChanged += new System.EventHandler(this.StepGainUD_ValueChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(171, 56);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(94, 15);
			this.label1.TabIndex = 12;
			this.label1.Text = "Step Gain Index";
			// 
			// OffsetVoltDACUD
			// 
			this.OffsetVoltDACUD.Increment = new decimal(new int[] {
            50,
            0,
            0,
            0});
			this.OffsetVoltDACUD.Location = new System.Drawing.Point(305, 78);
			this.OffsetVoltDACUD.Maximum = new decimal(new int[] {
            4095,
            0,
            0,
            0});
			this.OffsetVoltDACUD.Name = "OffsetVoltDACUD";
			this.OffsetVoltDACUD.Size = new System.Drawing.Size(67, 21);
			this.OffsetVoltDACUD.TabIndex = 15;
			this.OffsetVoltDACUD.ValueChanged += new System.EventHandler(this.OffsetVoltDACUD_ValueChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(174, 82);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 15);
			this.label2.TabIndex = 14;
			this.label2.Text = "Offset Volt DAC";
			// 
			// UncalClkLaneCB
			// 
			this.UncalClkLaneCB.AutoSize = true;
			this.UncalClkLaneCB.Location = new System.Drawing.Point(25, 109);
			this.UncalClkLaneCB.Name = "UncalClkLaneCB";
			this.UncalClkLaneCB.Size = new System.Drawing.Size(109, 19);
			this.UncalClkLaneCB.TabIndex = 16;
			this.UncalClkLaneCB.Text = "Uncal Clk Lane";
			this.UncalClkLaneCB.UseVisualStyleBackColor = true;
			this.UncalClkLaneCB.CheckedChanged += new System.EventHandler(this.UncalClkLane_CheckedChanged);
			// 
			// ForceTestPatternCheckBox
			// 
			this.ForceTestPatternCheckBox.AutoSize = true;
			this.ForceTestPatternCheckBox.Location = new System.Drawing.Point(25, 149);
			this.ForceTestPatternCheckBox.Name = "ForceTestPatternCheckBox";
			this.ForceTestPatternCheckBox.Size = new System.Drawing.Size(125, 19);
			this.ForceTestPatternCheckBox.TabIndex = 17;
			this.ForceTestPatternCheckBox.Text = "Force Test Pattern";
			this.ForceTestPatternCheckBox.UseVisualStyleBackColor = true;
			this.ForceTestPatternCheckBox.CheckedChanged += new System.EventHandler(this.ForceTestPatternCheckBox_CheckedChanged);
			// 
			// VoltUncalDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(398, 207);
			this.ControlBox = false;
			this.Controls.Add(this.ForceTestPatternCheckBox);
			this.Controls.Add(this.UncalClkLaneCB);
			this.Controls.Add(this.OffsetVoltDACUD);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.StepGainUD);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.AnalogVoltDACUD);
			this.Controls.Add(this.UncalLane3CB);
			this.Controls.Add(this.UncalLane2CB);
			this.Controls.Add(this.UncalLane1CB);
			this.Controls.Add(this.UncalLane0CB);
			this.Controls.Add(this.AnalogVoltDAC);
			this.Controls.Add(this.OKButton);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
			this.MinimizeBox = false;
			this.Name = "VoltUncalDlg";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Uncal Voltage Dialog";
			((System.ComponentModel.ISupportInitialize)(this.AnalogVoltDACUD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.StepGainUD)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.OffsetVoltDACUD)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

	}

	private CheckBox UncalLane0CB;
	private CheckBox UncalLane1CB;
	private CheckBox UncalLane2CB;
	private CheckBox UncalLane3CB;
	private NumericUpDown AnalogVoltDACUD;
	private NumericUpDown StepGainUD;
	private Label label1;
	private NumericUpDown OffsetVoltDACUD;
	private Label label2;
	private CheckBox UncalClkLaneCB;
	private CheckBox ForceTestPatternCheckBox;
	private Button OKButton;
	private Label AnalogVoltDAC;
	private IContainer components;
	}
}
