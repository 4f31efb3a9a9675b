namespace DPhyGen
{
    partial class FirmwareDlg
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
            this.encodeButton = new System.Windows.Forms.Button();
            this.programButton = new System.Windows.Forms.Button();
            this.verifyButton = new System.Windows.Forms.Button();
            this.closeButton = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.rbfFileName1 = new BelriTia.MyTextBox();
            this.browseRbf1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.browseSecurity = new System.Windows.Forms.Button();
            this.securityFileName = new BelriTia.MyTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.browseFirmware = new System.Windows.Forms.Button();
            this.firmwareFileName = new BelriTia.MyTextBox();
            this.password = new BelriTia.MyTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.SOFButton = new System.Windows.Forms.Button();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.ProgramIICButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.browseIICButton = new System.Windows.Forms.Button();
            this.IICFileNameTextBox = new BelriTia.MyTextBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // encodeButton
            // 
            this.encodeButton.Location = new System.Drawing.Point(18, 280);
            this.encodeButton.Name = "encodeButton";
            this.encodeButton.Size = new System.Drawing.Size(81, 53);
            this.encodeButton.TabIndex = 15;
            this.encodeButton.Text = "Encode";
            this.encodeButton.UseVisualStyleBackColor = true;
            this.encodeButton.Click += new System.EventHandler(this.encodeButton_Click);
            // 
            // programButton
            // 
            this.programButton.Location = new System.Drawing.Point(289, 280);
            this.programButton.Name = "programButton";
            this.programButton.Size = new System.Drawing.Size(81, 53);
            this.programButton.TabIndex = 18;
            this.programButton.Text = "Program";
            this.programButton.UseVisualStyleBackColor = true;
            this.programButton.Click += new System.EventHandler(this.programButton_Click);
            // 
            // verifyButton
            // 
            this.verifyButton.Location = new System.Drawing.Point(378, 280);
            this.verifyButton.Name = "verifyButton";
            this.verifyButton.Size = new System.Drawing.Size(81, 53);
            this.verifyButton.TabIndex = 19;
            this.verifyButton.Text = "Verify";
            this.verifyButton.UseVisualStyleBackColor = true;
            this.verifyButton.Click += new System.EventHandler(this.verifyButton_Click);
            // 
            // closeButton
            // 
            this.closeButton.Location = new System.Drawing.Point(467, 280);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new System.Drawing.Size(81, 53);
            this.closeButton.TabIndex = 20;
            this.closeButton.Text = "Close";
            this.closeButton.UseVisualStyleBackColor = true;
            this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 356);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(586, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusLabel
            // 
            this.statusLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(540, 17);
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "statusLabel";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbfFileName1
            // 
            this.rbfFileName1.Location = new System.Drawing.Point(17, 130);
            this.rbfFileName1.Name = "rbfFileName1";
            this.rbfFileName1.Size = new System.Drawing.Size(451, 21);
            this.rbfFileName1.TabIndex = 7;
            // 
            // browseRbf1
            // 
            this.browseRbf1.AutoSize = true;
            this.browseRbf1.Location = new System.Drawing.Point(479, 126);
            this.browseRbf1.Name = "browseRbf1";
            this.browseRbf1.Size = new System.Drawing.Size(88, 30);
            this.browseRbf1.TabIndex = 8;
            this.browseRbf1.Text = "Browse...";
            this.browseRbf1.UseVisualStyleBackColor = true;
            this.browseRbf1.Click += new System.EventHandler(this.browseRbf1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 111);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(86, 15);
            this.label1.TabIndex = 6;
            this.label1.Text = "RBF Filename";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 166);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(105, 15);
            this.label2.TabIndex = 9;
            this.label2.Text = "Security Filename";
            // 
            // browseSecurity
            // 
            this.browseSecurity.AutoSize = true;
            this.browseSecurity.Location = new System.Drawing.Point(478, 181);
            this.browseSecurity.Name = "browseSecurity";
            this.browseSecurity.Size = new System.Drawing.Size(88, 30);
            this.browseSecurity.TabIndex = 11;
            this.browseSecurity.Text = "Browse...";
            this.browseSecurity.UseVisualStyleBackColor = true;
            this.browseSecurity.Click += new System.EventHandler(this.browseSecurity_Click);
            // 
            // securityFileName
            // 
            this.securityFileName.Location = new System.Drawing.Point(17, 185);
            this.securityFileName.Name = "securityFileName";
            this.securityFileName.Size = new System.Drawing.Size(451, 21);
            this.securityFileName.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 219);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(114, 15);
            this.label3.TabIndex = 12;
            this.label3.Text = "Firmware Filename";
            // 
            // browseFirmware
            // 
            this.browseFirmware.AutoSize = true;
            this.browseFirmware.Location = new System.Drawing.Point(478, 234);
            this.browseFirmware.Name = "browseFirmware";
            this.browseFirmware.Size = new System.Drawing.Size(88, 30);
            this.browseFirmware.TabIndex = 14;
            this.browseFirmware.Text = "Browse...";
            this.browseFirmware.UseVisualStyleBackColor = true;
            this.browseFirmware.Click += new System.EventHandler(this.browseFirmware_Click);
            // 
            // firmwareFileName
            // 
            this.firmwareFileName.Location = new System.Drawing.Point(17, 238);
            this.firmwareFileName.Name = "firmwareFileName";
            this.firmwareFileName.Size = new System.Drawing.Size(451, 21);
            this.firmwareFileName.TabIndex = 13;
            // 
            // password
            // 
            this.password.Location = new System.Drawing.Point(101, 26);
            this.password.Name = "password";
            this.password.Size = new System.Drawing.Size(100, 21);
            this.password.TabIndex = 1;
            this.password.TextChanged += new System.EventHandler(this.password_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 15);
            this.label4.TabIndex = 0;
            this.label4.Text = "Password:";
            // 
            // SOFButton
            // 
            this.SOFButton.Location = new System.Drawing.Point(107, 280);
            this.SOFButton.Name = "SOFButton";
            this.SOFButton.Size = new System.Drawing.Size(81, 53);
            this.SOFButton.TabIndex = 16;
            this.SOFButton.Text = "SOF";
            this.SOFButton.UseVisualStyleBackColor = true;
            this.SOFButton.Click += new System.EventHandler(this.SOFButton_Click);
            // 
            // checkBox5
            // 
            this.checkBox5.AutoSize = true;
            this.checkBox5.Location = new System.Drawing.Point(-116, 153);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new System.Drawing.Size(15, 14);
            this.checkBox5.TabIndex = 21;
            this.checkBox5.UseVisualStyleBackColor = true;
            // 
            // checkBox6
            // 
            this.checkBox6.AutoSize = true;
            this.checkBox6.Location = new System.Drawing.Point(-116, 206);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new System.Drawing.Size(15, 14);
            this.checkBox6.TabIndex = 26;
            this.checkBox6.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(207, 27);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(108, 15);
            this.label5.TabIndex = 2;
            this.label5.Text = "(Internal Use Only)";
            // 
            // ProgramIICButton
            // 
            this.ProgramIICButton.AutoSize = true;
            this.ProgramIICButton.Location = new System.Drawing.Point(196, 280);
            this.ProgramIICButton.Name = "ProgramIICButton";
            this.ProgramIICButton.Size = new System.Drawing.Size(85, 53);
            this.ProgramIICButton.TabIndex = 17;
            this.ProgramIICButton.Text = "Prog IIC";
            this.ProgramIICButton.UseVisualStyleBackColor = true;
            this.ProgramIICButton.Click += new System.EventHandler(this.ProgramIICButton_Click);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 57);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(76, 15);
            this.label6.TabIndex = 3;
            this.label6.Text = "IIC Filename";
            // 
            // browseIICButton
            // 
            this.browseIICButton.AutoSize = true;
            this.browseIICButton.Location = new System.Drawing.Point(480, 73);
            this.browseIICButton.Name = "browseIICButton";
            this.browseIICButton.Size = new System.Drawing.Size(88, 30);
            this.browseIICButton.TabIndex = 5;
            this.browseIICButton.Text = "Browse...";
            this.browseIICButton.UseVisualStyleBackColor = true;
            this.browseIICButton.Click += new System.EventHandler(this.browseIICButton_Click);
            // 
            // IICFileNameTextBox
            // 
            this.IICFileNameTextBox.Location = new System.Drawing.Point(17, 77);
            this.IICFileNameTextBox.Name = "IICFileNameTextBox";
            this.IICFileNameTextBox.Size = new System.Drawing.Size(451, 21);
            this.IICFileNameTextBox.TabIndex = 4;
            // 
            // FirmwareDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.LightGray;
            this.ClientSize = new System.Drawing.Size(586, 378);
            this.ControlBox = false;
            this.Controls.Add(this.label6);
            this.Controls.Add(this.browseIICButton);
            this.Controls.Add(this.IICFileNameTextBox);
            this.Controls.Add(this.ProgramIICButton);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.checkBox6);
            this.Controls.Add(this.checkBox5);
            this.Controls.Add(this.SOFButton);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.password);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.browseFirmware);
            this.Controls.Add(this.firmwareFileName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.browseSecurity);
            this.Controls.Add(this.securityFileName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.browseRbf1);
            this.Controls.Add(this.rbfFileName1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.closeButton);
            this.Controls.Add(this.verifyButton);
            this.Controls.Add(this.programButton);
            this.Controls.Add(this.encodeButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "FirmwareDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update Firmware";
            this.Load += new System.EventHandler(this.FirmwareDlg_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button encodeButton;
        private System.Windows.Forms.Button programButton;
        private System.Windows.Forms.Button verifyButton;
        private System.Windows.Forms.Button closeButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private BelriTia.MyTextBox rbfFileName1;
        private System.Windows.Forms.Button browseRbf1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button browseSecurity;
        private BelriTia.MyTextBox securityFileName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button browseFirmware;
        private BelriTia.MyTextBox firmwareFileName;
        private BelriTia.MyTextBox password;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.Button SOFButton;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button ProgramIICButton;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button browseIICButton;
        private BelriTia.MyTextBox IICFileNameTextBox;
    }
}
