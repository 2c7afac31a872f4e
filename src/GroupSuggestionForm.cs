/*
 * Modal dialog that shows a word, highlighted in red, with optional context and a list of
 * candidate groups, then reports the user's choice through public fields. Clicking a list item
 * stores that group in suggestedGroup and closes the dialog with OK at once. Typing a name and
 * pressing OK sets suggestedGroupName instead. The caller reads these fields after ShowDialog
 * returns.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Transcribent
{
	/// <summary>
	/// Gebruiker wordt gevraagd een bestaande groep te kiezen waar een woord bij
	/// zou moeten horen.
	/// </summary>
	public class GroupSuggestionForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox elementBox;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Button okButton;
		private System.ComponentModel.IContainer components = null;
		public WordGroup suggestedGroup;
		private System.Windows.Forms.TextBox suggestionBox;
		private System.Windows.Forms.CheckBox stopBox;
		private System.Windows.Forms.RichTextBox wordLabel;
		public bool stopSuggestions=false;
		public string suggestedGroupName="";
		public string word="";

		public GroupSuggestionForm()
		{
			InitializeComponent();
		}

		public GroupSuggestionForm(string word, ArrayList elements, string elementName, string context)
		{
			InitializeComponent();
			
			//de woordlabel
			wordLabel.Text = "Een "+elementName.ToLower()+" met de naam ";
			// The opening built from the element name is replaced entirely when that name is
			// empty.
			if (elementName.Length==0) wordLabel.Text = "Het woord ";
			wordLabel.Text += "'" + word + "' ";
			// The text now ends with quote, word, quote, space, so the word starts at Length minus
			// word length minus 2; for "Het woord 'kas' " that gives 16-3-2 = 11.
			int pos=wordLabel.Text.Length-word.Length-2;
			int lengte = word.Length;
			if (context.Length>word.Length)
			{
				wordLabel.Text += "(zoals in '" + context +"') ";
			}
			wordLabel.Text+="lijkt het meeste op";
			// Colouring comes after the text is complete, because each Text assignment replaces
			// the content.
			wordLabel.SelectionStart = pos;
			wordLabel.SelectionLength = lengte;
			wordLabel.SelectionColor = Color.Red;
			this.word=word;

			//de groepen waar het woord misschien bij zou moeten
			elementBox.DataSource = elements;
			// Clears the default selection made by data binding, so no group is chosen until the
			// user clicks one.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(GroupSuggestionForm));
			this.stopBox = new System.Windows.Forms.CheckBox();
			this.elementBox = new System.Windows.Forms.ListBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.suggestionBox = new System.Windows.Forms.TextBox();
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
			this.stopBox.CheckedChanged += new System.EventHandler(this.stopBox_CheckedChanged);
			// 
			// elementBox
			// 
			this.elementBox.Location = new System.Drawing.Point(16, 80);
			this.elementBox.Name = "elementBox";
			this.elementBox.Size = new System.Drawing.Size(144, 56);
			this.elementBox.TabIndex = 13;
			this.elementBox.SelectedIndexChanged += new System.EventHandler(this.elementBox_SelectedIndexChanged);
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
			// suggestionBox
			// 
			this.suggestionBox.Location = new System.Drawing.Point(16, 136);
			this.suggestionBox.Name = "suggestionBox";
			this.suggestionBox.Size = new System.Drawing.Size(144, 20);
			this.suggestionBox.TabIndex = 15;
			this.suggestionBox.Text = "";
			this.suggestionBox.Enter += new System.EventHandler(this.suggestionBox_Enter);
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
			// GroupSuggestionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(178, 232);
			this.Controls.Add(this.wordLabel);
			this.Controls.Add(this.suggestionBox);
			this.Controls.Add(this.elementBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.stopBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GroupSuggestionForm";
			this.Text = "Jouw suggestie...";
			this.ResumeLayout(false);

		}


		private void elementBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (elementBox.SelectedIndex>=0)
			{
				suggestionBox.Text = "";
				suggestedGroup = (WordGroup) elementBox.SelectedItem;
				DialogResult = DialogResult.OK;
			}
		}

		private void stopBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Once set, stopSuggestions stays true even if the box is unchecked again.
			if (stopBox.Checked) stopSuggestions=true;
		}

		private void suggestionBox_Enter(object sender, System.EventArgs e)
		{
			// Pre-fills the word, so pressing OK unchanged proposes a new group named after the
			// word itself.
			suggestionBox.Text = word;
		}

		private void okButton_Click(object sender, System.EventArgs e)
		{
			// An empty box leaves suggestedGroupName empty, which the caller treats as no new
			// group.
			if (suggestionBox.Text!="")
			{
				suggestedGroupName=suggestionBox.Text;
			} 
		}
	}
}
