namespace DPhyGen
{
    partial class GUIOptionsDlg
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
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.SuppressDiscardMsgCheckBox = new System.Windows.Forms.CheckBox();
            this.SuppressDiscardTimingMsgCheckBox = new System.Windows.Forms.CheckBox();
            this.SuppressStopPGMsgCheckBox = new System.Windows.Forms.CheckBox();
            this.DontAskCompCmdNamesCheckBox = new System.Windows.Forms.CheckBox();
            this.SuppressReplaceCmdMsgCheckBox = new System.Windows.Forms.CheckBox();
            this.CkAllButton = new System.Windows.Forms.Button();
            this.UnckAllButton = new System.Windows.Forms.Button();
            this.AutoDefineCmdForPGFileCheckBox = new System.Windows.Forms.CheckBox();
            this.SaveHSBitRateWithPGFileCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // OKButton
            // 
            this.OKButton.Location = new System.Drawing.Point(233, 248);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(83, 48);
            this.OKButton.TabIndex = 9;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(328, 248);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(83, 48);
            this.CancelButton.TabIndex = 10;
            this.CancelButton.Text = "Cancel";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // SuppressDiscardMsgCheckBox
            // 
            this.SuppressDiscardMsgCheckBox.AutoSize = true;
            this.SuppressDiscardMsgCheckBox.Location = new System.Drawing.Point(32, 37);
            this.SuppressDiscardMsgCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SuppressDiscardMsgCheckBox.Name = "SuppressDiscardMsgCheckBox";
            this.SuppressDiscardMsgCheckBox.Size = new System.Drawing.Size(402, 19);
            this.SuppressDiscardMsgCheckBox.TabIndex = 0;
            this.SuppressDiscardMsgCheckBox.Text = "Suppress confirmation message when discarding current macro/cmd";
            this.SuppressDiscardMsgCheckBox.UseVisualStyleBackColor = true;
            // 
            // SuppressDiscardTimingMsgCheckBox
            // 
            this.SuppressDiscardTimingMsgCheckBox.AutoSize = true;
            this.SuppressDiscardTimingMsgCheckBox.Location = new System.Drawing.Point(32, 88);
            this.SuppressDiscardTimingMsgCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SuppressDiscardTimingMsgCheckBox.Name = "SuppressDiscardTimingMsgCheckBox";
            this.SuppressDiscardTimingMsgCheckBox.Size = new System.Drawing.Size(409, 19);
            this.SuppressDiscardTimingMsgCheckBox.TabIndex = 2;
            this.SuppressDiscardTimingMsgCheckBox.Text = "Suppress confirmation message when discarding current frame timing";
            this.SuppressDiscardTimingMsgCheckBox.UseVisualStyleBackColor = true;
            // 
            // SuppressStopPGMsgCheckBox
            // 
            this.SuppressStopPGMsgCheckBox.AutoSize = true;
            this.SuppressStopPGMsgCheckBox.Location = new System.Drawing.Point(32, 114);
            this.SuppressStopPGMsgCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SuppressStopPGMsgCheckBox.Name = "SuppressStopPGMsgCheckBox";
            this.SuppressStopPGMsgCheckBox.Size = new System.Drawing.Size(306, 19);
            this.SuppressStopPGMsgCheckBox.TabIndex = 3;
            this.SuppressStopPGMsgCheckBox.Text = "Suppress confirmation message when stopping PG";
            this.SuppressStopPGMsgCheckBox.UseVisualStyleBackColor = true;
            // 
            // DontAskCompCmdNamesCheckBox
            // 
            this.DontAskCompCmdNamesCheckBox.AutoSize = true;
            this.DontAskCompCmdNamesCheckBox.Location = new System.Drawing.Point(32, 140);
            this.DontAskCompCmdNamesCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.DontAskCompCmdNamesCheckBox.Name = "DontAskCompCmdNamesCheckBox";
            this.DontAskCompCmdNamesCheckBox.Size = new System.Drawing.Size(388, 19);
            this.DontAskCompCmdNamesCheckBox.TabIndex = 4;
            this.DontAskCompCmdNamesCheckBox.Text = "Don\'t ask for component command names during macro definition";
            this.DontAskCompCmdNamesCheckBox.UseVisualStyleBackColor = true;
            // 
            // SuppressReplaceCmdMsgCheckBox
            // 
            this.SuppressReplaceCmdMsgCheckBox.AutoSize = true;
            this.SuppressReplaceCmdMsgCheckBox.Location = new System.Drawing.Point(32, 63);
            this.SuppressReplaceCmdMsgCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SuppressReplaceCmdMsgCheckBox.Name = "SuppressReplaceCmdMsgCheckBox";
            this.SuppressReplaceCmdMsgCheckBox.Size = new System.Drawing.Size(396, 19);
            this.SuppressReplaceCmdMsgCheckBox.TabIndex = 1;
            this.SuppressReplaceCmdMsgCheckBox.Text = "Suppress confirmation message when replacing current macro/cmd";
            this.SuppressReplaceCmdMsgCheckBox.UseVisualStyleBackColor = true;
            // 
            // CkAllButton
            // 
            this.CkAllButton.Location = new System.Drawing.Point(34, 234);
            this.CkAllButton.Name = "CkAllButton";
            this.CkAllButton.Size = new System.Drawing.Size(75, 35);
            this.CkAllButton.TabIndex = 7;
            this.CkAllButton.Text = "Ck All";
            this.CkAllButton.UseVisualStyleBackColor = true;
            this.CkAllButton.Click += new System.EventHandler(this.CkAllButton_Click);
            // 
            // UnckAllButton
            // 
            this.UnckAllButton.Location = new System.Drawing.Point(34, 279);
            this.UnckAllButton.Name = "UnckAllButton";
            this.UnckAllButton.Size = new System.Drawing.Size(75, 35);
            this.UnckAllButton.TabIndex = 8;
            this.UnckAllButton.Text = "Unck All";
            this.UnckAllButton.UseVisualStyleBackColor = true;
            this.UnckAllButton.Click += new System.EventHandler(this.UnckAllButton_Click);
            // 
            // AutoDefineCmdForPGFileCheckBox
            // 
            this.AutoDefineCmdForPGFileCheckBox.AutoSize = true;
            this.AutoDefineCmdForPGFileCheckBox.Location = new System.Drawing.Point(32, 192);
            this.AutoDefineCmdForPGFileCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.AutoDefineCmdForPGFileCheckBox.Name = "AutoDefineCmdForPGFileCheckBox";
            this.AutoDefineCmdForPGFileCheckBox.Size = new System.Drawing.Size(408, 19);
            this.AutoDefineCmdForPGFileCheckBox.TabIndex = 6;
            this.AutoDefineCmdForPGFileCheckBox.Text = "Auto-define new \"PG File\" Cmd after \"Send Cmd To PG File\" operation ";
            this.AutoDefineCmdForPGFileCheckBox.UseVisualStyleBackColor = true;
            this.AutoDefineCmdForPGFileCheckBox.CheckedChanged += new System.EventHandler(this.AutoDefineCmdForPGFileCheckBox_CheckedChanged);
            // 
            // SaveHSBitRateWithPGFileCheckBox
            // 
            this.SaveHSBitRateWithPGFileCheckBox.AutoSize = true;
            this.SaveHSBitRateWithPGFileCheckBox.Location = new System.Drawing.Point(32, 166);
            this.SaveHSBitRateWithPGFileCheckBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.SaveHSBitRateWithPGFileCheckBox.Name = "SaveHSBitRateWithPGFileCheckBox";
            this.SaveHSBitRateWithPGFileCheckBox.Size = new System.Drawing.Size(183, 19);
            this.SaveHSBitRateWithPGFileCheckBox.TabIndex = 5;
            this.SaveHSBitRateWithPGFileCheckBox.Text = "Save HS Bit Rate with PG file";
            this.SaveHSBitRateWithPGFileCheckBox.UseVisualStyleBackColor = true;
            // 
            // GUIOptionsDlg
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(480, 333);
            this.Controls.Add(this.AutoDefineCmdForPGFileCheckBox);
            this.Controls.Add(this.SaveHSBitRateWithPGFileCheckBox);
            this.Controls.Add(this.UnckAllButton);
            this.Controls.Add(this.CkAllButton);
            this.Controls.Add(this.SuppressReplaceCmdMsgCheckBox);
            this.Controls.Add(this.DontAskCompCmdNamesCheckBox);
            this.Controls.Add(this.SuppressStopPGMsgCheckBox);
            this.Controls.Add(this.SuppressDiscardTimingMsgCheckBox);
            this.Controls.Add(this.SuppressDiscardMsgCheckBox);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.OKButton);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Name = "GUIOptionsDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "GUI Options";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.CheckBox SuppressDiscardMsgCheckBox;
        private System.Windows.Forms.CheckBox SuppressDiscardTimingMsgCheckBox;
        private System.Windows.Forms.CheckBox SuppressStopPGMsgCheckBox;
        private System.Windows.Forms.CheckBox DontAskCompCmdNamesCheckBox;
        private System.Windows.Forms.CheckBox SuppressReplaceCmdMsgCheckBox;
        private System.Windows.Forms.Button CkAllButton;
        private System.Windows.Forms.Button UnckAllButton;
        private System.Windows.Forms.CheckBox AutoDefineCmdForPGFileCheckBox;
        private System.Windows.Forms.CheckBox SaveHSBitRateWithPGFileCheckBox;
    }
}
