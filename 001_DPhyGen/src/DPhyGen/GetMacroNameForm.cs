/*
 * Modal dialog that asks for a macro name. After it closes, the caller reads name and buttonInx,
 * where 0 is OK, 1 is Cancel and 2 is Discard Edits. Only OK validates, and it keeps the dialog
 * open with a status message on failure.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DPhyGen {
	//*************************************************************************
	public class GetMacroNameForm : Form {
		/// <summary>
		/// A name is refused only when it matches a plain command, one whose macroList is null, so
		/// an existing macro name can be reused to overwrite it.
		/// </summary>
		private List<Cmd>				m_curCmdList;

		private System.ComponentModel.IContainer	components = null;
		private Button					OKButton;
		private Button					CancelButton;
		private Button					DiscardButton;
		private Label					label1;
		private BelriTia.MyTextBox	MacroName;
		private StatusStrip				mainStatus;
		private ToolStripStatusLabel	statusLabel;

		public int buttonInx;
		/// <summary>
		/// The caller can set this before showing the dialog to prefill the text box.
		/// </summary>
		public string name = "";

		//*************************************************************************
		public GetMacroNameForm( List<Cmd> curCmdList ) {
			InitializeComponent();
			m_curCmdList = curCmdList;
			StartPosition = FormStartPosition.CenterParent;
			BelriTia.ColorMgr.UpdateColors( this );
			mainStatus.Renderer = new BelriTia.CustomProfessionalRenderer();
			((BelriTia.CustomProfessionalRenderer)mainStatus.Renderer).topEdgeHiliteWidth = 1.0f;
			((BelriTia.CustomProfessionalRenderer)mainStatus.Renderer).bottomEdgeHiliteWidth = 0.0f;
			statusLabel.Text = "";
		}

		//*************************************************************************
		private void OKButton_Click( object sender, EventArgs e ) {
			name = MacroName.Text;
			buttonInx = 0;
			// A blank or whitespace-only name leaves the dialog open, although name already holds
			// the raw text.
			if ( name.Trim() == "" ) {
				statusLabel.Text = "Invalid macro name.";
				return;
			}
			foreach ( Cmd cmd in m_curCmdList ) {
				// The match is exact and case-sensitive, so "Run" does not collide with "run".
				if ( cmd.name == name && cmd.macroList == null ) {
					statusLabel.Text = "Macro cannot overwrite existing command.";
					return;
				}
			}

			Close();
		} // OKButton_Click()

		//*************************************************************************
		private void CancelButton_Click( object sender, EventArgs e ) {
			name = MacroName.Text;
			buttonInx = 1;
			Close();
		} // CancelButton_Click()

		//*************************************************************************
		private void DiscardButton_Click( object sender, EventArgs e ) {
			name = MacroName.Text;
			buttonInx = 2;
			Close();
		} // DiscardButton_Click()

		//*************************************************************************
		private void GetMacroNameForm_Load( object sender, EventArgs e ) {
			// Wired to Shown rather than Load, so a name preset by the caller is already in place.
			MacroName.Text = name;
			MacroName.Focus();
		}

		//*************************************************************************
		private void MacroName_KeyDown( object sender, KeyEventArgs e ) {
			if ( e.KeyCode == Keys.Return ) {
				// Pressing Enter goes through the same checks as clicking OK.
				OKButton_Click( null, null );
			}
		}

		//*************************************************************************
		protected override void Dispose( bool disposing ) {
			if ( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		//*************************************************************************
		private void InitializeComponent() {
			OKButton = new Button();
			CancelButton = new Button();
			DiscardButton = new Button();
			label1 = new Label();
			MacroName = new BelriTia.MyTextBox();
			mainStatus = new StatusStrip();
			statusLabel = new ToolStripStatusLabel();
			mainStatus.SuspendLayout();
			SuspendLayout();
			//
			// OKButton
			//
			OKButton.Location = new Point( 68, 105 );
			OKButton.Name = "OKButton";
			OKButton.Size = new Size( 80, 51 );
			OKButton.TabIndex = 0;
			OKButton.Text = "OK";
			OKButton.UseVisualStyleBackColor = true;
			OKButton.Click += new EventHandler( OKButton_Click );
			//
			// CancelButton
			//
			CancelButton.Location = new Point( 161, 105 );
			CancelButton.Name = "CancelButton";
			CancelButton.Size = new Size( 80, 51 );
			CancelButton.TabIndex = 1;
			CancelButton.Text = "Cancel";
			CancelButton.UseVisualStyleBackColor = true;
			CancelButton.Click += new EventHandler( CancelButton_Click );
			//
			// DiscardButton
			//
			DiscardButton.Location = new Point( 252, 105 );
			DiscardButton.Name = "DiscardButton";
			DiscardButton.Size = new Size( 80, 51 );
			DiscardButton.TabIndex = 2;
			DiscardButton.Text = "Discard Edits";
			DiscardButton.UseVisualStyleBackColor = true;
			DiscardButton.Click += new EventHandler( DiscardButton_Click );
			//
			// label1
			//
			label1.AutoSize = true;
			label1.Location = new Point( 64, 32 );
			label1.Name = "label1";
			label1.Size = new Size( 91, 15 );
			label1.TabIndex = 3;
			label1.Text = "Save macro as:";
			//
			// MacroName
			//
			MacroName.Location = new Point( 68, 55 );
			MacroName.Name = "MacroName";
			MacroName.Size = new Size( 248, 21 );
			MacroName.TabIndex = 4;
			MacroName.KeyDown += new KeyEventHandler( MacroName_KeyDown );
			//
			// mainStatus
			//
			mainStatus.Font = new Font( "Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Pixel );
			mainStatus.ImageScalingSize = new Size( 24, 24 );
			mainStatus.Items.AddRange( new ToolStripItem[] { statusLabel } );
			mainStatus.Location = new Point( 0, 186 );
			mainStatus.Name = "mainStatus";
			mainStatus.Padding = new Padding( 2, 0, 15, 0 );
			mainStatus.Size = new Size( 390, 22 );
			mainStatus.TabIndex = 7;
			//
			// statusLabel
			//
			statusLabel.Name = "statusLabel";
			statusLabel.Size = new Size( 123, 17 );
			statusLabel.Text = "toolStripStatusLabel1";
			//
			// GetMacroNameForm
			//
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size( 390, 208 );
			ControlBox = false;
			Controls.Add( mainStatus );
			Controls.Add( MacroName );
			Controls.Add( label1 );
			Controls.Add( DiscardButton );
			Controls.Add( CancelButton );
			Controls.Add( OKButton );
			Font = new Font( "Microsoft Sans Serif", 12f, FontStyle.Regular, GraphicsUnit.Pixel );
			FormBorderStyle = FormBorderStyle.FixedSingle;
			Name = "GetMacroNameForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Name Macro";
			Shown += new EventHandler( GetMacroNameForm_Load );
			mainStatus.ResumeLayout( false );
			mainStatus.PerformLayout();
			ResumeLayout( false );
			PerformLayout();
		}
	} // class GetMacroNameForm
} // namespace DPhyGen
