/*
 * Shows a tabbed settings dialog that edits an AppState object in place. The constructor loads
 * every setting into a control, scaling numbers to fit the track bars. The apply handler scales
 * them back, writes them to the same AppState, sets the saved flag and then closes the form. The
 * closing handler asks for confirmation whenever the form closes while that flag is false. Font
 * and background colour choices skip this path and are written to AppState as soon as their
 * dialogs return.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Transcribent
{
	public class OptionForm : Form
	{
		private System.Windows.Forms.TabControl optionControl;
		private System.Windows.Forms.TabPage tabStyle;
		private AppState appState;
        private System.Windows.Forms.TabPage tabNorm;
		private System.Windows.Forms.TabPage tabMode;
        private System.Windows.Forms.Label drempelLabel;
        private System.Windows.Forms.CheckBox controlBox;
	    private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Button exitButton;
        /// <summary>
        /// Set only by the apply handler; while it is false, every way of closing the form leads to
        /// the confirmation prompt.
        /// </summary>
        private bool saved = false;
        private System.Windows.Forms.FontDialog fontDialog;
		private System.Windows.Forms.Button fontButton;
		private System.Windows.Forms.Label fontLabel;
		private System.Windows.Forms.Button colorButton;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.TabPage zoomPage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TrackBar drempelBar;
        private System.Windows.Forms.TrackBar zoomBar;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TrackBar sizeBar;
        private System.Windows.Forms.CheckBox autocompletionBox;
		private System.Windows.Forms.TrackBar bonusForSimilarPrecedingCharacterBar;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TrackBar thresholdPercentageBar;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TrackBar thresholdTotalBar;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TrackBar bonusForSimilarPrecedingTagsBar;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TrackBar bonusForSimilarContextElementBar;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TrackBar maxSearchDepthBar;
		private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox showHtmlBox;
        private System.ComponentModel.Container components = null;

		/// <summary>
		/// The appState values must fit the track bar ranges, because setting TrackBar.Value
		/// outside its range throws: zoomFactor 1 to 5, zoomSize 32 to 160, and Threshold times
		/// ten, thresholdPercentage divided by ten and the other integers within the default 0 to
		/// 10.
		/// </summary>
		public OptionForm(AppState appState)
		{
			InitializeComponent();
            this.appState = appState;
			fontDialog.ShowColor = true;
			// The font dialog starts from the current font, so the preview label can copy it
			// straight away.
			fontDialog.Font = new Font(this.appState.myFont,this.appState.myFontSize,this.appState.myFontStyle);
            // Colours are stored as HTML names (a colour name or #RRGGBB) and rebuilt here from them.
            fontDialog.Color = ColorTranslator.FromHtml(this.appState.myFontColor);
			colorDialog.Color = ColorTranslator.FromHtml(this.appState.myBackColor);
			fontLabel.Text = "Font: " + this.appState.myFont + " " + this.appState.myFontSize.ToString("0.0") + "pt";
			fontLabel.Font = (Font) fontDialog.Font.Clone();
			fontLabel.ForeColor = fontDialog.Color;
			fontLabel.BackColor = colorDialog.Color;
            // A Threshold of 0.7 becomes position 7, and 0.75 is truncated to 7 as well, so the
            // setting moves in steps of one tenth.
            drempelBar.Value = (int)(10 * this.appState.Threshold);
            zoomBar.Value = this.appState.zoomFactor;
            // Integer division: a zoomSize of 96 gives position 3, and 100 also gives 3, which
            // apply writes back as 96.
            sizeBar.Value = this.appState.zoomSize / 32;
			controlBox.Checked = this.appState.Controle;
			autocompletionBox.Checked = this.appState.autoCompletion;
			showHtmlBox.Checked = this.appState.showHtml;
			bonusForSimilarContextElementBar.Value = this.appState.bonusForSimilarContextElement;
			bonusForSimilarPrecedingCharacterBar.Value = this.appState.bonusForSimilarPrecedingCharacter;
			bonusForSimilarPrecedingTagsBar.Value = this.appState.bonusForSimilarPrecedingTags;
			maxSearchDepthBar.Value = this.appState.maxSearchDepth;
			// The value is kept in tens on the bar: 60 shows as position 6, and apply turns it
			// back into 60.
			thresholdPercentageBar.Value = this.appState.thresholdPercentage / 10;
			thresholdTotalBar.Value = this.appState.thresholdTotal;
			// Setting Checked to false raises no CheckedChanged when the box is already unchecked,
			// so the handler is called directly to bring the scoring bars' enabled state into
			// line.
			autocompletionBox_CheckedChanged(autocompletionBox, null);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.optionControl = new System.Windows.Forms.TabControl();
			this.tabStyle = new System.Windows.Forms.TabPage();
			this.colorButton = new System.Windows.Forms.Button();
			this.fontButton = new System.Windows.Forms.Button();
			this.fontLabel = new System.Windows.Forms.Label();
			this.tabNorm = new System.Windows.Forms.TabPage();
			this.drempelBar = new System.Windows.Forms.TrackBar();
			this.drempelLabel = new System.Windows.Forms.Label();
			this.tabMode = new System.Windows.Forms.TabPage();
			this.bonusForSimilarPrecedingCharacterBar = new System.Windows.Forms.TrackBar();
			this.label3 = new System.Windows.Forms.Label();
			this.thresholdPercentageBar = new System.Windows.Forms.TrackBar();
			this.label7 = new System.Windows.Forms.Label();
			this.thresholdTotalBar = new System.Windows.Forms.TrackBar();
			this.label8 = new System.Windows.Forms.Label();
			this.bonusForSimilarPrecedingTagsBar = new System.Windows.Forms.TrackBar();
			this.label6 = new System.Windows.Forms.Label();
			this.bonusForSimilarContextElementBar = new System.Windows.Forms.TrackBar();
			this.label5 = new System.Windows.Forms.Label();
			this.maxSearchDepthBar = new System.Windows.Forms.TrackBar();
			this.label4 = new System.Windows.Forms.Label();
			this.autocompletionBox = new System.Windows.Forms.CheckBox();
			this.controlBox = new System.Windows.Forms.CheckBox();
			this.zoomPage = new System.Windows.Forms.TabPage();
			this.sizeBar = new System.Windows.Forms.TrackBar();
			this.label2 = new System.Windows.Forms.Label();
			this.zoomBar = new System.Windows.Forms.TrackBar();
			this.label1 = new System.Windows.Forms.Label();
			this.applyButton = new System.Windows.Forms.Button();
			this.exitButton = new System.Windows.Forms.Button();
			this.fontDialog = new System.Windows.Forms.FontDialog();
			this.colorDialog = new System.Windows.Forms.ColorDialog();
			this.showHtmlBox = new System.Windows.Forms.CheckBox();
			this.optionControl.SuspendLayout();
			this.tabStyle.SuspendLayout();
			this.tabNorm.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.drempelBar)).BeginInit();
			this.tabMode.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bonusForSimilarPrecedingCharacterBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.thresholdPercentageBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.thresholdTotalBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bonusForSimilarPrecedingTagsBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bonusForSimilarContextElementBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.maxSearchDepthBar)).BeginInit();
			this.zoomPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sizeBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.zoomBar)).BeginInit();
			this.SuspendLayout();
			// 
			// optionControl
			// 
			this.optionControl.Controls.Add(this.tabStyle);
			this.optionControl.Controls.Add(this.tabNorm);
			this.optionControl.Controls.Add(this.tabMode);
			this.optionControl.Controls.Add(this.zoomPage);
			this.optionControl.Location = new System.Drawing.Point(0, 0);
			this.optionControl.Name = "optionControl";
			this.optionControl.SelectedIndex = 0;
			this.optionControl.Size = new System.Drawing.Size(392, 272);
			this.optionControl.TabIndex = 29;
			// 
			// tabStyle
			// 
			this.tabStyle.Controls.Add(this.colorButton);
			this.tabStyle.Controls.Add(this.fontButton);
			this.tabStyle.Controls.Add(this.fontLabel);
			this.tabStyle.Location = new System.Drawing.Point(4, 22);
			this.tabStyle.Name = "tabStyle";
			this.tabStyle.Size = new System.Drawing.Size(384, 246);
			this.tabStyle.TabIndex = 0;
			this.tabStyle.Text = "Stijl";
			// 
			// colorButton
			// 
			this.colorButton.Location = new System.Drawing.Point(200, 152);
			this.colorButton.Name = "colorButton";
			this.colorButton.Size = new System.Drawing.Size(80, 24);
			this.colorButton.TabIndex = 3;
			this.colorButton.Text = "Kleur...";
			this.colorButton.Visible = false;
			this.colorButton.Click += new System.EventHandler(this.colorButton_Click);
			// 
			// fontButton
			// 
			this.fontButton.Location = new System.Drawing.Point(288, 152);
			this.fontButton.Name = "fontButton";
			this.fontButton.Size = new System.Drawing.Size(80, 24);
			this.fontButton.TabIndex = 2;
			this.fontButton.Text = "Font...";
			this.fontButton.Click += new System.EventHandler(this.fontButton_Click);
			// 
			// fontLabel
			// 
			this.fontLabel.AutoSize = true;
			this.fontLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.fontLabel.Location = new System.Drawing.Point(16, 16);
			this.fontLabel.Name = "fontLabel";
			this.fontLabel.Size = new System.Drawing.Size(288, 23);
			this.fontLabel.TabIndex = 0;
			this.fontLabel.Text = "Font";
			this.fontLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tabNorm
			// 
			this.tabNorm.Controls.Add(this.drempelBar);
			this.tabNorm.Controls.Add(this.drempelLabel);
			this.tabNorm.Location = new System.Drawing.Point(4, 22);
			this.tabNorm.Name = "tabNorm";
			this.tabNorm.Size = new System.Drawing.Size(384, 246);
			this.tabNorm.TabIndex = 1;
			this.tabNorm.Text = "Normnamen";
			// 
			// drempelBar
			// 
			this.drempelBar.Location = new System.Drawing.Point(120, 16);
			this.drempelBar.Name = "drempelBar";
			this.drempelBar.Size = new System.Drawing.Size(152, 45);
			this.drempelBar.TabIndex = 4;
			// 
			// drempelLabel
			// 
			this.drempelLabel.Location = new System.Drawing.Point(16, 16);
			this.drempelLabel.Name = "drempelLabel";
			this.drempelLabel.TabIndex = 2;
			this.drempelLabel.Text = "Drempelwaarde";
			this.drempelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabMode
			// 
			this.tabMode.Controls.Add(this.showHtmlBox);
			this.tabMode.Controls.Add(this.bonusForSimilarPrecedingCharacterBar);
			this.tabMode.Controls.Add(this.label3);
			this.tabMode.Controls.Add(this.thresholdPercentageBar);
			this.tabMode.Controls.Add(this.label7);
			this.tabMode.Controls.Add(this.thresholdTotalBar);
			this.tabMode.Controls.Add(this.label8);
			this.tabMode.Controls.Add(this.bonusForSimilarPrecedingTagsBar);
			this.tabMode.Controls.Add(this.label6);
			this.tabMode.Controls.Add(this.bonusForSimilarContextElementBar);
			this.tabMode.Controls.Add(this.label5);
			this.tabMode.Controls.Add(this.maxSearchDepthBar);
			this.tabMode.Controls.Add(this.label4);
			this.tabMode.Controls.Add(this.autocompletionBox);
			this.tabMode.Controls.Add(this.controlBox);
			this.tabMode.Location = new System.Drawing.Point(4, 22);
			this.tabMode.Name = "tabMode";
			this.tabMode.Size = new System.Drawing.Size(384, 246);
			this.tabMode.TabIndex = 2;
			this.tabMode.Text = "Mode";
			// 
			// bonusForSimilarPrecedingCharacterBar
			// 
			this.bonusForSimilarPrecedingCharacterBar.Location = new System.Drawing.Point(48, 208);
			this.bonusForSimilarPrecedingCharacterBar.Name = "bonusForSimilarPrecedingCharacterBar";
			this.bonusForSimilarPrecedingCharacterBar.Size = new System.Drawing.Size(152, 45);
			this.bonusForSimilarPrecedingCharacterBar.TabIndex = 18;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(48, 192);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(160, 16);
			this.label3.TabIndex = 17;
			this.label3.Text = "Bonus preceding characters";
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// thresholdPercentageBar
			// 
			this.thresholdPercentageBar.Location = new System.Drawing.Point(48, 152);
			this.thresholdPercentageBar.Name = "thresholdPercentageBar";
			this.thresholdPercentageBar.Size = new System.Drawing.Size(152, 45);
			this.thresholdPercentageBar.TabIndex = 16;
			// 
			// label7
			// 
			this.label7.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label7.Location = new System.Drawing.Point(48, 136);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(160, 16);
			this.label7.TabIndex = 15;
			this.label7.Text = "Minimum percentage";
			this.label7.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// thresholdTotalBar
			// 
			this.thresholdTotalBar.Location = new System.Drawing.Point(48, 96);
			this.thresholdTotalBar.Name = "thresholdTotalBar";
			this.thresholdTotalBar.Size = new System.Drawing.Size(152, 45);
			this.thresholdTotalBar.TabIndex = 14;
			// 
			// label8
			// 
			this.label8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label8.Location = new System.Drawing.Point(48, 80);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(160, 16);
			this.label8.TabIndex = 13;
			this.label8.Text = "Minimum voorkomen";
			this.label8.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// bonusForSimilarPrecedingTagsBar
			// 
			this.bonusForSimilarPrecedingTagsBar.Location = new System.Drawing.Point(208, 208);
			this.bonusForSimilarPrecedingTagsBar.Name = "bonusForSimilarPrecedingTagsBar";
			this.bonusForSimilarPrecedingTagsBar.Size = new System.Drawing.Size(152, 45);
			this.bonusForSimilarPrecedingTagsBar.TabIndex = 12;
			// 
			// label6
			// 
			this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label6.Location = new System.Drawing.Point(208, 192);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(160, 16);
			this.label6.TabIndex = 11;
			this.label6.Text = "Bonus preceding siblings";
			this.label6.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// bonusForSimilarContextElementBar
			// 
			this.bonusForSimilarContextElementBar.Location = new System.Drawing.Point(208, 152);
			this.bonusForSimilarContextElementBar.Name = "bonusForSimilarContextElementBar";
			this.bonusForSimilarContextElementBar.Size = new System.Drawing.Size(152, 45);
			this.bonusForSimilarContextElementBar.TabIndex = 10;
			// 
			// label5
			// 
			this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label5.Location = new System.Drawing.Point(208, 136);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(160, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "Bonus parents";
			this.label5.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// maxSearchDepthBar
			// 
			this.maxSearchDepthBar.Location = new System.Drawing.Point(208, 96);
			this.maxSearchDepthBar.Name = "maxSearchDepthBar";
			this.maxSearchDepthBar.Size = new System.Drawing.Size(152, 45);
			this.maxSearchDepthBar.TabIndex = 8;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(208, 80);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(160, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Maximum zoekdiepte";
			this.label4.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			// 
			// autocompletionBox
			// 
			this.autocompletionBox.Location = new System.Drawing.Point(8, 48);
			this.autocompletionBox.Name = "autocompletionBox";
			this.autocompletionBox.TabIndex = 4;
			this.autocompletionBox.Text = "Auto completion";
			this.autocompletionBox.CheckedChanged += new System.EventHandler(this.autocompletionBox_CheckedChanged);
			// 
			// controlBox
			// 
			this.controlBox.Location = new System.Drawing.Point(8, 16);
			this.controlBox.Name = "controlBox";
			this.controlBox.TabIndex = 3;
			this.controlBox.Text = "Controle mode";
			// 
			// zoomPage
			// 
			this.zoomPage.Controls.Add(this.sizeBar);
			this.zoomPage.Controls.Add(this.label2);
			this.zoomPage.Controls.Add(this.zoomBar);
			this.zoomPage.Controls.Add(this.label1);
			this.zoomPage.Location = new System.Drawing.Point(4, 22);
			this.zoomPage.Name = "zoomPage";
			this.zoomPage.Size = new System.Drawing.Size(384, 246);
			this.zoomPage.TabIndex = 3;
			this.zoomPage.Text = "Zoom";
			// 
			// sizeBar
			// 
			this.sizeBar.LargeChange = 1;
			this.sizeBar.Location = new System.Drawing.Point(128, 56);
			this.sizeBar.Maximum = 5;
			this.sizeBar.Minimum = 1;
			this.sizeBar.Name = "sizeBar";
			this.sizeBar.Size = new System.Drawing.Size(160, 45);
			this.sizeBar.TabIndex = 7;
			this.sizeBar.Value = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 56);
			this.label2.Name = "label2";
			this.label2.TabIndex = 6;
			this.label2.Text = "Zoom afmeting";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// zoomBar
			// 
			this.zoomBar.LargeChange = 1;
			this.zoomBar.Location = new System.Drawing.Point(128, 16);
			this.zoomBar.Maximum = 5;
			this.zoomBar.Minimum = 1;
			this.zoomBar.Name = "zoomBar";
			this.zoomBar.Size = new System.Drawing.Size(160, 45);
			this.zoomBar.TabIndex = 5;
			this.zoomBar.Value = 1;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.TabIndex = 4;
			this.label1.Text = "Zoomfactor";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// applyButton
			// 
			this.applyButton.Location = new System.Drawing.Point(200, 280);
			this.applyButton.Name = "applyButton";
			this.applyButton.Size = new System.Drawing.Size(88, 24);
			this.applyButton.TabIndex = 30;
			this.applyButton.Text = "Toepassen";
			this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
			// 
			// exitButton
			// 
			this.exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.exitButton.Location = new System.Drawing.Point(296, 280);
			this.exitButton.Name = "exitButton";
			this.exitButton.Size = new System.Drawing.Size(88, 24);
			this.exitButton.TabIndex = 31;
			this.exitButton.Text = "Afsluiten";
			this.exitButton.Click += new System.EventHandler(this.exitButton_Click);
			// 
			// showHtmlBox
			// 
			this.showHtmlBox.Location = new System.Drawing.Point(136, 16);
			this.showHtmlBox.Name = "showHtmlBox";
			this.showHtmlBox.TabIndex = 19;
			this.showHtmlBox.Text = "Show HTML";
			// 
			// OptionForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(392, 310);
			this.Controls.Add(this.exitButton);
			this.Controls.Add(this.applyButton);
			this.Controls.Add(this.optionControl);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "OptionForm";
			this.Text = "Instellingen";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionForm_Closing);
			this.optionControl.ResumeLayout(false);
			this.tabStyle.ResumeLayout(false);
			this.tabNorm.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.drempelBar)).EndInit();
			this.tabMode.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bonusForSimilarPrecedingCharacterBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.thresholdPercentageBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.thresholdTotalBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bonusForSimilarPrecedingTagsBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bonusForSimilarContextElementBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.maxSearchDepthBar)).EndInit();
			this.zoomPage.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sizeBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.zoomBar)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		public AppState getAppState()
		{
			// Returns the same instance the constructor received, holding whatever apply and the
			// font and colour handlers wrote into it.
			return appState;
		}

		private void OptionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            try
            {
                // Apply sets saved before it closes the form, so only a close without applying reaches
                // this prompt.
                if (!saved){
                    DialogResult result = MessageBox.Show("Uw wijzigingen gaan verloren. Wilt u doorgaan?", "Afsluiten", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No){
						// Cancelling the close keeps the form open with its current control
						// values.
						e.Cancel = true;
					}
				}
			}
			catch{}
		}

        private void applyButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                appState.autoCompletion = this.autocompletionBox.Checked;
				appState.Controle = this.controlBox.Checked;
                // Position 7 gives 0.7; the clamps below hold the result between 0 and 1.
                appState.Threshold = this.drempelBar.Value / 10.0;
                appState.zoomFactor = this.zoomBar.Value;
                // Position 3 gives a zoomSize of 96.
                appState.zoomSize = this.sizeBar.Value * 32;
                if (appState.Threshold < 0)
                {
                    appState.Threshold = 0;
                }
                if (appState.Threshold > 1)
                {
                    appState.Threshold = 1;
                }
				appState.bonusForSimilarContextElement = this.bonusForSimilarContextElementBar.Value;
				appState.bonusForSimilarPrecedingCharacter = this.bonusForSimilarPrecedingCharacterBar.Value;
				appState.bonusForSimilarPrecedingTags = this.bonusForSimilarPrecedingTagsBar.Value;
				appState.maxSearchDepth = this.maxSearchDepthBar.Value;
				// Position 6 gives 60.
				appState.thresholdPercentage = 10 * this.thresholdPercentageBar.Value;
				appState.thresholdTotal = this.thresholdTotalBar.Value;
				appState.showHtml = showHtmlBox.Checked;
                // This must come before the DialogResult, because setting it closes the form and
                // raises the Closing handler that checks this flag.
                saved = true;
                DialogResult = DialogResult.OK;
            }
            catch
            {
                // If an assignment throws, the message is shown, and any settings assigned before
                // the failure remain in appState.
                MessageBox.Show("Ongeldige waarde ingevuld", "Fout!");
            }
        }
        private void exitButton_Click(object sender, System.EventArgs e)
        {
            // Passes through the Closing handler, which asks for confirmation unless apply has
            // already run.
            Close();
		}
		private void fontButton_Click(object sender, System.EventArgs e)
		{
			// Any result other than Cancel counts as accepting the chosen font.
			if (fontDialog.ShowDialog() != DialogResult.Cancel)
			{
				// The font is written to appState at once rather than on apply, so it remains even
				// if the form is closed without applying.
				appState.myFont = this.fontDialog.Font.Name;
				appState.myFontSize = this.fontDialog.Font.Size;
				appState.myFontStyle = this.fontDialog.Font.Style;
				appState.myFontColor = ColorTranslator.ToHtml(this.fontDialog.Color);
				fontLabel.Text = "Font: " + appState.myFont + " " + appState.myFontSize.ToString("0.0") + "pt";
				fontLabel.Font =  (Font) this.fontDialog.Font.Clone();
				fontLabel.ForeColor = this.fontDialog.Color;
			}
		}

		private void colorButton_Click(object sender, System.EventArgs e)
		{
			if (colorDialog.ShowDialog() != DialogResult.Cancel)
			{
				// Like the font, the colour goes straight into appState; the button that opens
				// this dialog is hidden in the designer.
				appState.myBackColor = ColorTranslator.ToHtml(colorDialog.Color);
				fontLabel.BackColor = this.colorDialog.Color;
			}
		}

		private void autocompletionBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Links the six scoring bars to the checkbox; apply still reads their values even
			// while they are disabled.
			bonusForSimilarContextElementBar.Enabled = autocompletionBox.Checked;
			bonusForSimilarPrecedingCharacterBar.Enabled = autocompletionBox.Checked;
			bonusForSimilarPrecedingTagsBar.Enabled = autocompletionBox.Checked;
			maxSearchDepthBar.Enabled = autocompletionBox.Checked;
			thresholdPercentageBar.Enabled = autocompletionBox.Checked;
			thresholdTotalBar.Enabled = autocompletionBox.Checked;
		}
	}
}
