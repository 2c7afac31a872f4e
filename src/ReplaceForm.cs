/*
 * A fixed-size modal dialog that asks which text to replace and by what, with both boxes prefilled
 * from the constructor. Clicking OK copies the two boxes into the public fields fromString and
 * toString before the dialog closes with OK. Callers should read those fields only after an OK
 * result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Transcribent
{
	/// <summary>
	/// Vraagt welke tekst in de transcriptie door welke andere tekst vervangen wordt.
	/// </summary>
	public class ReplaceForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label fromLabel;
		private System.Windows.Forms.Label toLabel;
		private System.Windows.Forms.TextBox fromBox;
		private System.Windows.Forms.TextBox toBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.ComponentModel.IContainer components = null;
		public string fromString;
		/// <summary>
		/// Both fields stay null until OK is clicked. Cancel, or Escape through CancelButton,
		/// leaves them unset.
		/// </summary>
		public string toString;

		public ReplaceForm(string fromString, string toString)
		{
			InitializeComponent();
			fromBox.Text = fromString;
			toBox.Text = toString;
			StartPosition=FormStartPosition.CenterParent;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.fromLabel = new System.Windows.Forms.Label();
			this.toLabel = new System.Windows.Forms.Label();
			this.fromBox = new System.Windows.Forms.TextBox();
			this.toBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// fromLabel
			// 
			this.fromLabel.Location = new System.Drawing.Point(16, 16);
			this.fromLabel.Name = "fromLabel";
			this.fromLabel.Size = new System.Drawing.Size(64, 20);
			this.fromLabel.TabIndex = 0;
			this.fromLabel.Text = "Vervang";
			// 
			// fromBox
			// 
			this.fromBox.Location = new System.Drawing.Point(88, 16);
			this.fromBox.Name = "fromBox";
			this.fromBox.Size = new System.Drawing.Size(184, 20);
			this.fromBox.TabIndex = 1;
			this.fromBox.Text = "";
			// 
			// toLabel
			// 
			this.toLabel.Location = new System.Drawing.Point(16, 48);
			this.toLabel.Name = "toLabel";
			this.toLabel.Size = new System.Drawing.Size(64, 20);
			this.toLabel.TabIndex = 2;
			this.toLabel.Text = "door";
			// 
			// toBox
			// 
			this.toBox.Location = new System.Drawing.Point(88, 48);
			this.toBox.Name = "toBox";
			this.toBox.Size = new System.Drawing.Size(184, 20);
			this.toBox.TabIndex = 3;
			this.toBox.Text = "";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(128, 80);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(64, 24);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(208, 80);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(64, 24);
			this.cancelButton.TabIndex = 5;
			this.cancelButton.Text = "Cancel";
			// 
			// ReplaceForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(288, 120);
			this.Controls.Add(this.fromLabel);
			this.Controls.Add(this.fromBox);
			this.Controls.Add(this.toLabel);
			this.Controls.Add(this.toBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ReplaceForm";
			this.Text = "Vervang tekst";
			this.ResumeLayout(false);

		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			fromString = fromBox.Text;
			toString = toBox.Text;
		}
	}
}
