/*
 * A dialog that asks which element should mark a word that fits no learned element. It shows the
 * word in red inside a sentence, with its context when there is one, and lists the offered element
 * names with none selected. OK copies the chosen name into suggestedElement and the state of the
 * stop check box into stopSuggestions. Cancel leaves both at their defaults.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Transcribent
{
	/// <summary>
	/// Gebruiker wordt gevraagd met welk element een woord gemarkeerd moet
	/// worden dat bij geen geleerd element past.
	/// </summary>
	public class SuggestionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox elementBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox stopBox;
		private System.Windows.Forms.RichTextBox wordLabel;
		public bool stopSuggestions=false;
		public string suggestedElement="";

		public SuggestionForm(string word, string[] elements, string elementName, string context)
		{
			InitializeComponent();

			//de woordlabel
			wordLabel.Text = "Het woord '" + word + "' ";
			// The text so far ends with the word, a quote and a space, so subtracting the word's
			// length plus 2 lands on its first letter. For "Jan", "Het woord 'Jan' " is 16 long,
			// so pos is 16-3-2 = 11, where J stands.
			int pos=wordLabel.Text.Length-word.Length-2;
			// The context is added only when it is longer than the word, so a context that is just
			// the word is not shown twice.
			if (context.Length>word.Length)
			{
				wordLabel.Text += "(zoals in "+elementName+" '" + context +"') ";
			}
			wordLabel.Text+="is een";
			wordLabel.SelectionStart = pos;
			wordLabel.SelectionLength = word.Length;
			wordLabel.SelectionColor = Color.Red;

			//de elementen waarmee het woord gemarkeerd kan worden
			elementBox.DataSource = elements;
			// With nothing preselected, clicking OK without picking an element sets
			// suggestedElement to null.
			elementBox.SelectedIndex = -1;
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
			this.stopBox = new System.Windows.Forms.CheckBox();
			this.elementBox = new System.Windows.Forms.ListBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.wordLabel = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// stopBox
			// 
			this.stopBox.Location = new System.Drawing.Point(16, 192);
			this.stopBox.Name = "stopBox";
			this.stopBox.Size = new System.Drawing.Size(144, 32);
			this.stopBox.TabIndex = 14;
			this.stopBox.Text = "Ik wil geen suggesties meer geven.";
			// 
			// elementBox
			// 
			this.elementBox.Location = new System.Drawing.Point(16, 80);
			this.elementBox.Name = "elementBox";
			this.elementBox.Size = new System.Drawing.Size(144, 69);
			this.elementBox.TabIndex = 13;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(96, 160);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(64, 24);
			this.cancelButton.TabIndex = 9;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(16, 160);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(64, 24);
			this.okButton.TabIndex = 8;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// wordLabel
			// 
			this.wordLabel.BackColor = System.Drawing.SystemColors.Control;
			this.wordLabel.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.wordLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.wordLabel.Location = new System.Drawing.Point(0, 0);
			this.wordLabel.Name = "wordLabel";
			this.wordLabel.ReadOnly = true;
			this.wordLabel.Size = new System.Drawing.Size(176, 80);
			this.wordLabel.TabIndex = 16;
			this.wordLabel.Text = "";
			// 
			// SuggestionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(178, 232);
			this.Controls.Add(this.wordLabel);
			this.Controls.Add(this.elementBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.stopBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SuggestionForm";
			this.Text = "Jouw suggestie...";
			this.ResumeLayout(false);

		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			suggestedElement = (string) elementBox.SelectedItem;
			stopSuggestions = stopBox.Checked;
		}
	}
}
