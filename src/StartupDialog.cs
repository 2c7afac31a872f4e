/*
 * A startup dialog that greets the last transcriber by name, if one is given, and lets a new
 * transcriber type a name. On OK the typed text is rebuilt into a capitalised name in newname and
 * a code of initials in newcode. Both fields stay empty on Cancel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace Transcribent
{
	/// <summary>
	/// Bij het opstarten wordt gevraagd wie er transcribeert: de laatste
	/// transcribent, of een nieuwe naam.
	/// </summary>
	public class StartupDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label transcribentLabel;
		private System.Windows.Forms.Label newLabel;
		private System.Windows.Forms.TextBox nameBox;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.ComponentModel.IContainer components = null;
		public string newname="";
		public string newcode="";

		public StartupDialog(string transcribent)
		{
			InitializeComponent();
			// An empty name keeps the default "Welkom!" greeting. A null argument throws here.
			if (transcribent.Length>0)
			{
				transcribentLabel.Text = "Welkom terug, "+transcribent+"!";
			}
			StartPosition=FormStartPosition.CenterScreen;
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
			this.transcribentLabel = new System.Windows.Forms.Label();
			this.newLabel = new System.Windows.Forms.Label();
			this.nameBox = new System.Windows.Forms.TextBox();
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// transcribentLabel
			// 
			this.transcribentLabel.Location = new System.Drawing.Point(16, 16);
			this.transcribentLabel.Name = "transcribentLabel";
			this.transcribentLabel.Size = new System.Drawing.Size(256, 24);
			this.transcribentLabel.TabIndex = 0;
			this.transcribentLabel.Text = "Welkom!";
			// 
			// newLabel
			// 
			this.newLabel.Location = new System.Drawing.Point(16, 48);
			this.newLabel.Name = "newLabel";
			this.newLabel.Size = new System.Drawing.Size(256, 16);
			this.newLabel.TabIndex = 1;
			this.newLabel.Text = "Nieuwe transcribent? Typ hier uw naam:";
			// 
			// nameBox
			// 
			this.nameBox.Location = new System.Drawing.Point(16, 64);
			this.nameBox.Name = "nameBox";
			this.nameBox.Size = new System.Drawing.Size(256, 20);
			this.nameBox.TabIndex = 2;
			this.nameBox.Text = "";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(128, 96);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(64, 24);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(208, 96);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(64, 24);
			this.cancelButton.TabIndex = 4;
			this.cancelButton.Text = "Cancel";
			// 
			// StartupDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(288, 136);
			this.Controls.Add(this.transcribentLabel);
			this.Controls.Add(this.newLabel);
			this.Controls.Add(this.nameBox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "StartupDialog";
			this.Text = "Transcriptie tool voor archieven";
			this.ResumeLayout(false);

		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// elk woord met een hoofdletter, de code uit de voorletters
			newname = "";
			newcode = "";
			// Only the letters a to z match, in either case, so digits, punctuation and accented
			// letters split or drop words. For example, "piet de  vries" gives newname "Piet De
			// Vries" and newcode "PDV". Text with no such letters leaves both fields empty.
			Regex r = new Regex("[a-z]+", RegexOptions.IgnoreCase);
			for (Match m = r.Match(nameBox.Text); m.Success; m = m.NextMatch())
			{
				if (newname != "")
				{
					newname += " ";
				}
				newname += m.Value.Substring(0,1).ToUpper()+m.Value.Substring(1).ToLower();
				newcode += m.Value.Substring(0,1).ToUpper();
			}
		}
	}
}
