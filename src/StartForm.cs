/*
 * Main window of a tool for transcribing archive folios. It loads the archive XML into one shared
 * document and lets the user narrow a chain of combo boxes from transcriber to archive, inventory,
 * optional sub-entry and folio. The chosen folio's Transcriptie element is shown as coloured tag
 * text next to its scanned image. Every edit passes through updateTranscriptie, which validates
 * the text against the XSD and writes it back into the shared document, while findActiveTag tracks
 * the caret's element for menus and autosuggestion. Import, preview and name normalisation work on
 * the same document, the long jobs on background threads.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Management;
using System.Diagnostics;
using System.Collections.Specialized;

namespace Transcribent
{
	public class StartForm : System.Windows.Forms.Form
	{

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.StatusBar statusBar;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem archievenItem;
		private System.Windows.Forms.MenuItem generateItem;
		private System.Windows.Forms.ComboBox archiefBox;
		private System.Windows.Forms.RichTextBox transcriptieBox;
		private System.Windows.Forms.ComboBox inventarisBox;
		private System.Windows.Forms.ComboBox subBox;
		private System.Windows.Forms.ComboBox folioBox;
		private System.Windows.Forms.Label archiefLabel;
		private System.Windows.Forms.Label inventarisLabel;
		private System.Windows.Forms.Label subLabel;
		private System.Windows.Forms.Label folioLabel;
		private System.Windows.Forms.ComboBox transcribentBox;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.MenuItem exitItem;
		private System.Windows.Forms.VScrollBar vScrollBar;
		private System.Windows.Forms.MenuItem saveItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem helpItem;
		private System.Windows.Forms.MenuItem aboutItem;
		private System.Windows.Forms.Label transcriptieLabel;
		private System.Windows.Forms.Label controleLabel;
		/// <summary>
		/// The whole archive file in memory. It is loaded and whitespace-collapsed in
		/// StartForm_Load, and saved to Xml/Archieven.xml by saveItem_Click. Every selection, edit
		/// and import reads or writes this one document.
		/// </summary>
		private XmlDocument archieven = null;
		/// <summary>
		/// The XSD is also kept as a plain XmlDocument, so XPath can read element declarations for
		/// the insert menus, the context menu and getNodeType.
		/// </summary>
		private XmlDocument schema = null;
		/// <summary>
		/// The scan currently on show. pictureBox and zoomBox both paint from it, and showImage
		/// disposes the previous one after replacing it.
		/// </summary>
		private System.Drawing.Image image = null;
		public AppState appState = null;
		/// <summary>
		/// Mouse position in pictureBox coordinates (py below holds the vertical part).
		/// zoomBox_MouseMove also writes it, translated from its own coordinates, so zoomBox_Paint
		/// and showZoom always work in pictureBox pixels.
		/// </summary>
		private int px = 0;
		/// <summary>
		/// Time of the last zoom box move; showZoom uses it to move the box at most once every 250
		/// ms unless forced.
		/// </summary>
		private DateTime lastUpdate = DateTime.Now;
		private System.Windows.Forms.MenuItem optiesItem;
		private System.Windows.Forms.CheckBox checkBox;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.MenuItem websiteItem;
		/// <summary>
		/// Set by a click on the picture and cleared by a click on the zoom box; showZoom does
		/// nothing while it is false.
		/// </summary>
		private bool showZoomBox = false;
		private System.Windows.Forms.MenuItem insertItem;
		private System.Windows.Forms.Label transcribentLabel;
		private System.Windows.Forms.MenuItem folioItem;
		private System.Windows.Forms.MenuItem prevItem;
		private System.Windows.Forms.MenuItem nextItem;
		private System.Windows.Forms.MenuItem upItem;
		private System.Windows.Forms.MenuItem downItem;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.MenuItem manualItem;
		private System.Windows.Forms.MenuItem normItem;
		private System.Windows.Forms.MenuItem optionItem;
		private System.Windows.Forms.PictureBox zoomBox;
		private int py = 0;
		string transcribentCode = String.Empty;
		int oldPos = 0;
		int oldPos2 = 0;
		/// <summary>
		/// Unsaved-changes flag: set by every accepted edit and by import, cleared only by a
		/// successful save, and asked about in StartForm_Closing.
		/// </summary>
		bool changedTranscriptie = false;
		/// <summary>
		/// While true, each fill method selects the item remembered in appState, and that selection
		/// fires the next box's handler, so the whole path is restored at startup. getFolio clears
		/// it after the first non-empty folio list.
		/// </summary>
		bool firstLoad = true;
		/// <summary>
		/// Together with ValidationErrors below, this is reset by Validate on each call and filled
		/// by ValidationCallback, so both describe only the most recent validation.
		/// </summary>
		private bool ValidationError = false;
		/// <summary>
		/// True while showText rebuilds the box. updateTranscriptie then does not treat the rebuild
		/// as a user edit, and the selection and preview handlers skip their work.
		/// </summary>
		private bool initMode = false;
		string ValidationErrors = "";
		/// <summary>
		/// One thread slot is shared by website generation and the HTML preview. A new thread
		/// starts only when the previous one has finished, so a click or edit during a running job
		/// starts nothing.
		/// </summary>
		private Thread xsltThread;
		private AxSHDocVw.AxWebBrowser myWebBrowser;
		private System.Xml.XmlNode activeFolio;
		/// <summary>
		/// Start and length of a character that the user typed as &lt;, &gt; or &amp;, recorded in
		/// KeyDown and removed by updateTranscriptie after the text changes. A start of -1 means
		/// there is nothing to remove.
		/// </summary>
		private int[] selection = new int[]{-1,0};
		/// <summary>
		/// Name of the innermost element around the caret, set by findActiveTag; at the top level
		/// it is "Transcriptie".
		/// </summary>
		private string activeTag = "";
		/// <summary>
		/// Path from the folio to the caret's element with positional predicates, for example
		/// Transcriptie/p[2]/Persoon[1]. Autosuggestion uses it to find the stored node being typed
		/// in.
		/// </summary>
		private string activeXpath = "";
		private string overruledSuggestion="";
		/// <summary>
		/// Set by findActiveTag: 1 means the caret is in element content, 2 means it is inside a
		/// tag's angle brackets. It decides between the child menu and the attribute menu, and how
		/// Backspace and Delete behave.
		/// </summary>
		private int activeTagPosition = 0;
		/// <summary>
		/// Start index and character length of the active element's full text, tags included, in
		/// the box. insertValidAttribute uses the start; Backspace and Delete inside a tag use both
		/// to remove the whole element.
		/// </summary>
		private int[] activeTagSelection = new int[]{-1,0};
		/// <summary>
		/// Cache of getNodeType results keyed by element name. The schema is loaded once, so
		/// entries never need to be refreshed.
		/// </summary>
		private HybridDictionary nodeTypes = new HybridDictionary();
		private System.Windows.Forms.ContextMenu contextMenu;
		/// <summary>
		/// Used with smallChars as the two arguments of XPath translate() for a case-insensitive
		/// contains. XPath translate removes characters that have no counterpart in the second
		/// string, so the punctuation after the 26 letters is stripped from the compared text.
		/// </summary>
		private string capChars = "QWERTYUIOPASDFGHJKLZXCVBNM,.?/;:[]{}=-_+|!@#$%^&*()";
		private string smallChars = "qwertyuiopasdfghjklzxcvbnm";
		private System.Windows.Forms.MenuItem importItem;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		/// <summary>
		/// Set by insertTag while it moves the selection to colour tags, so SelectionChanged does
		/// not run findActiveTag on those intermediate positions.
		/// </summary>
		private bool changeSelectionWithoutEvent = false;
		// Mono's RichTextBox fails on the colour of an empty selection
		private static readonly bool colourEmptySelection = Environment.OSVersion.Platform != PlatformID.Unix;
		/// <summary>
		/// Application folder; every data file (Xml, Xsd, Xsl, Html) is found by appending a
		/// relative path to it.
		/// </summary>
		string path = AppDomain.CurrentDomain.BaseDirectory;
		private System.Windows.Forms.MenuItem checknormItem;
		/// <summary>
		/// Import statistics: how often each lowercase word occurred in transcriptions.
		/// </summary>
		private Hashtable wordTable = new Hashtable();
		/// <summary>
		/// Import statistics keyed "word@element": how often the word occurred as text of that
		/// element.
		/// </summary>
		private Hashtable crossTable = new Hashtable();
		/// <summary>
		/// Import statistics: number of words counted per element name, plus a running total under
		/// the key "_all". findBestTag needs the "_all" key to exist.
		/// </summary>
		private Hashtable elementTable = new Hashtable();
		/// <summary>
		/// Ontology loaded from GroupsChecked.xml at startup; AddNorm applies it to a copy of the
		/// archives.
		/// </summary>
		private Ontology checkedOntology;
		private System.Windows.Forms.MenuItem memoryItem;
		/// <summary>
		/// Cleared when the user ticks "stop" in the suggestion dialog, which ends the dialogs for
		/// the rest of the session.
		/// </summary>
		private bool doSuggestions = true;
		/// <summary>
		/// Ten RTF snippets for the memory menu. memoryMax is static, so it is already 10 when this
		/// instance field is created, even though it is declared below.
		/// </summary>
		string[] memory = new string[memoryMax];
		static int memoryMax = 10;
		/// <summary>
		/// Enrich.xslt, loaded on first use by showHtml and kept for later previews.
		/// </summary>
		private System.Xml.Xsl.XslTransform xsltHtml;
		private System.Windows.Forms.MenuItem replaceItem;
		/// <summary>
		/// The last search and replacement strings, offered again the next time the replace dialog
		/// opens.
		/// </summary>
		private string toString,fromString;
		
		public StartForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Lets child controls such as the labels and the zoom box use a transparent background
			// colour.
			SetStyle(ControlStyles.SupportsTransparentBackColor,true);
		}
		#region dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a disposing call releases the designer's component container; a finaliser call
			// skips it.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StartForm));
			this.transcriptieBox = new System.Windows.Forms.RichTextBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.archievenItem = new System.Windows.Forms.MenuItem();
			this.saveItem = new System.Windows.Forms.MenuItem();
			this.generateItem = new System.Windows.Forms.MenuItem();
			this.normItem = new System.Windows.Forms.MenuItem();
			this.checknormItem = new System.Windows.Forms.MenuItem();
			this.importItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.exitItem = new System.Windows.Forms.MenuItem();
			this.folioItem = new System.Windows.Forms.MenuItem();
			this.prevItem = new System.Windows.Forms.MenuItem();
			this.nextItem = new System.Windows.Forms.MenuItem();
			this.upItem = new System.Windows.Forms.MenuItem();
			this.downItem = new System.Windows.Forms.MenuItem();
			this.insertItem = new System.Windows.Forms.MenuItem();
			this.memoryItem = new System.Windows.Forms.MenuItem();
			this.optiesItem = new System.Windows.Forms.MenuItem();
			this.optionItem = new System.Windows.Forms.MenuItem();
			this.helpItem = new System.Windows.Forms.MenuItem();
			this.manualItem = new System.Windows.Forms.MenuItem();
			this.websiteItem = new System.Windows.Forms.MenuItem();
			this.aboutItem = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.archiefLabel = new System.Windows.Forms.Label();
			this.archiefBox = new System.Windows.Forms.ComboBox();
			this.inventarisBox = new System.Windows.Forms.ComboBox();
			this.subBox = new System.Windows.Forms.ComboBox();
			this.folioBox = new System.Windows.Forms.ComboBox();
			this.inventarisLabel = new System.Windows.Forms.Label();
			this.subLabel = new System.Windows.Forms.Label();
			this.folioLabel = new System.Windows.Forms.Label();
			this.transcriptieLabel = new System.Windows.Forms.Label();
			this.transcribentLabel = new System.Windows.Forms.Label();
			this.transcribentBox = new System.Windows.Forms.ComboBox();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.vScrollBar = new System.Windows.Forms.VScrollBar();
			this.controleLabel = new System.Windows.Forms.Label();
			this.checkBox = new System.Windows.Forms.CheckBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.zoomBox = new System.Windows.Forms.PictureBox();
			this.myWebBrowser = new AxSHDocVw.AxWebBrowser();
			this.contextMenu = new System.Windows.Forms.ContextMenu();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.replaceItem = new System.Windows.Forms.MenuItem();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.myWebBrowser)).BeginInit();
			this.SuspendLayout();
			// 
			// transcriptieBox
			// 
			this.transcriptieBox.AutoWordSelection = true;
			this.transcriptieBox.BackColor = System.Drawing.Color.White;
			this.transcriptieBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.transcriptieBox.Location = new System.Drawing.Point(288, 88);
			this.transcriptieBox.Name = "transcriptieBox";
			this.transcriptieBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.transcriptieBox.Size = new System.Drawing.Size(616, 168);
			this.transcriptieBox.TabIndex = 2;
			this.transcriptieBox.Text = "";
			this.transcriptieBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.transcriptieBox_KeyDown);
			this.transcriptieBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.transcriptieBox_MouseDown);
			this.transcriptieBox.TextChanged += new System.EventHandler(this.transcriptieBox_TextChanged);
			this.transcriptieBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.transcriptieBox_KeyUp);
			this.transcriptieBox.SelectionChanged += new System.EventHandler(this.transcriptieBox_SelectionChanged);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.archievenItem,
																					 this.folioItem,
																					 this.insertItem,
																					 this.memoryItem,
																					 this.optiesItem,
																					 this.helpItem});
			// 
			// archievenItem
			// 
			this.archievenItem.Index = 0;
			this.archievenItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.saveItem,
																						  this.generateItem,
																						  this.normItem,
																						  this.checknormItem,
																						  this.importItem,
																						  this.menuItem2,
																						  this.exitItem});
			this.archievenItem.Text = "Archieven";
			// 
			// saveItem
			// 
			this.saveItem.Index = 0;
			this.saveItem.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.saveItem.Text = "Transcripties opslaan";
			this.saveItem.Click += new System.EventHandler(this.saveItem_Click);
			// 
			// generateItem
			// 
			this.generateItem.Index = 1;
			this.generateItem.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
			this.generateItem.Text = "Genereer web site met transcripties";
			this.generateItem.Click += new System.EventHandler(this.generateItem_Click);
			// 
			// normItem
			// 
			this.normItem.Index = 2;
			this.normItem.Text = "Genereer normnamen";
			this.normItem.Click += new System.EventHandler(this.normItem_Click);
			// 
			// checknormItem
			// 
			this.checknormItem.Index = 3;
			this.checknormItem.Text = "Voeg normnamen toe";
			this.checknormItem.Click += new System.EventHandler(this.checknormItem_Click);
			// 
			// importItem
			// 
			this.importItem.Index = 4;
			this.importItem.Text = "Importeer transcripties";
			this.importItem.Click += new System.EventHandler(this.importItem_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 5;
			this.menuItem2.Text = "-";
			// 
			// exitItem
			// 
			this.exitItem.Index = 6;
			this.exitItem.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.exitItem.Text = "Afsluiten";
			this.exitItem.Click += new System.EventHandler(this.exitItem_Click);
			// 
			// folioItem
			// 
			this.folioItem.Index = 1;
			this.folioItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.prevItem,
																					  this.nextItem,
																					  this.upItem,
																					  this.downItem,
																					  this.replaceItem});
			this.folioItem.Text = "Folio";
			// 
			// prevItem
			// 
			this.prevItem.Index = 0;
			this.prevItem.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftA;
			this.prevItem.Text = "Vorige";
			this.prevItem.Click += new System.EventHandler(this.prevItem_Click);
			// 
			// nextItem
			// 
			this.nextItem.Index = 1;
			this.nextItem.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftD;
			this.nextItem.Text = "Volgende";
			this.nextItem.Click += new System.EventHandler(this.nextItem_Click);
			// 
			// upItem
			// 
			this.upItem.Index = 2;
			this.upItem.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftW;
			this.upItem.Text = "Scroll omhoog";
			this.upItem.Click += new System.EventHandler(this.upItem_Click);
			// 
			// downItem
			// 
			this.downItem.Index = 3;
			this.downItem.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftX;
			this.downItem.Text = "Scroll omlaag";
			this.downItem.Click += new System.EventHandler(this.downItem_Click);
			// 
			// insertItem
			// 
			this.insertItem.Index = 2;
			this.insertItem.Text = "Invoegen";
			// 
			// memoryItem
			// 
			this.memoryItem.Index = 3;
			this.memoryItem.Text = "Geheugen";
			// 
			// optiesItem
			// 
			this.optiesItem.Index = 4;
			this.optiesItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.optionItem});
			this.optiesItem.Text = "Opties";
			// 
			// optionItem
			// 
			this.optionItem.Index = 0;
			this.optionItem.Text = "Instellingen";
			this.optionItem.Click += new System.EventHandler(this.optionItem_Click);
			// 
			// helpItem
			// 
			this.helpItem.Index = 5;
			this.helpItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.manualItem,
																					 this.websiteItem,
																					 this.aboutItem});
			this.helpItem.Text = "Help";
			// 
			// manualItem
			// 
			this.manualItem.Index = 0;
			this.manualItem.Text = "Transcriptiehandleiding";
			this.manualItem.Click += new System.EventHandler(this.manualItem_Click);
			// 
			// websiteItem
			// 
			this.websiteItem.Index = 1;
			this.websiteItem.Text = "Naar de website";
			this.websiteItem.Click += new System.EventHandler(this.websiteItem_Click);
			// 
			// aboutItem
			// 
			this.aboutItem.Index = 2;
			this.aboutItem.Text = "Over deze tool";
			this.aboutItem.Click += new System.EventHandler(this.aboutItem_Click);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(0, 544);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(1016, 22);
			this.statusBar.TabIndex = 4;
			this.statusBar.Text = "Welkom!";
			// 
			// archiefLabel
			// 
			this.archiefLabel.BackColor = System.Drawing.Color.Transparent;
			this.archiefLabel.Location = new System.Drawing.Point(160, 16);
			this.archiefLabel.Name = "archiefLabel";
			this.archiefLabel.Size = new System.Drawing.Size(75, 16);
			this.archiefLabel.TabIndex = 6;
			this.archiefLabel.Text = "Archief";
			this.archiefLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// archiefBox
			// 
			this.archiefBox.Location = new System.Drawing.Point(160, 32);
			this.archiefBox.Name = "archiefBox";
			this.archiefBox.Size = new System.Drawing.Size(176, 21);
			this.archiefBox.TabIndex = 7;
			this.archiefBox.Text = "-- selecteer --";
			this.archiefBox.SelectedIndexChanged += new System.EventHandler(this.archiefBox_SelectedIndexChanged);
			// 
			// inventarisBox
			// 
			this.inventarisBox.Location = new System.Drawing.Point(336, 32);
			this.inventarisBox.Name = "inventarisBox";
			this.inventarisBox.Size = new System.Drawing.Size(176, 21);
			this.inventarisBox.TabIndex = 8;
			this.inventarisBox.Text = "-- selecteer --";
			this.inventarisBox.SelectedIndexChanged += new System.EventHandler(this.inventarisBox_SelectedIndexChanged);
			// 
			// subBox
			// 
			this.subBox.Location = new System.Drawing.Point(512, 32);
			this.subBox.Name = "subBox";
			this.subBox.Size = new System.Drawing.Size(328, 21);
			this.subBox.TabIndex = 9;
			this.subBox.Text = "-- selecteer --";
			this.subBox.SelectedIndexChanged += new System.EventHandler(this.subBox_SelectedIndexChanged);
			// 
			// folioBox
			// 
			this.folioBox.Location = new System.Drawing.Point(840, 32);
			this.folioBox.Name = "folioBox";
			this.folioBox.Size = new System.Drawing.Size(88, 21);
			this.folioBox.TabIndex = 10;
			this.folioBox.Text = "-- selecteer --";
			this.folioBox.SelectedIndexChanged += new System.EventHandler(this.folioBox_SelectedIndexChanged);
			// 
			// inventarisLabel
			// 
			this.inventarisLabel.BackColor = System.Drawing.Color.Transparent;
			this.inventarisLabel.Location = new System.Drawing.Point(336, 16);
			this.inventarisLabel.Name = "inventarisLabel";
			this.inventarisLabel.Size = new System.Drawing.Size(75, 16);
			this.inventarisLabel.TabIndex = 11;
			this.inventarisLabel.Text = "Inventaris";
			this.inventarisLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// subLabel
			// 
			this.subLabel.BackColor = System.Drawing.Color.Transparent;
			this.subLabel.Location = new System.Drawing.Point(512, 16);
			this.subLabel.Name = "subLabel";
			this.subLabel.Size = new System.Drawing.Size(75, 16);
			this.subLabel.TabIndex = 12;
			this.subLabel.Text = "Toegang";
			this.subLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// folioLabel
			// 
			this.folioLabel.BackColor = System.Drawing.Color.Transparent;
			this.folioLabel.Location = new System.Drawing.Point(840, 16);
			this.folioLabel.Name = "folioLabel";
			this.folioLabel.Size = new System.Drawing.Size(75, 16);
			this.folioLabel.TabIndex = 13;
			this.folioLabel.Text = "Folio";
			this.folioLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// transcriptieLabel
			// 
			this.transcriptieLabel.Location = new System.Drawing.Point(296, 72);
			this.transcriptieLabel.Name = "transcriptieLabel";
			this.transcriptieLabel.Size = new System.Drawing.Size(616, 16);
			this.transcriptieLabel.TabIndex = 14;
			this.transcriptieLabel.Text = "Transcriptie";
			this.transcriptieLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			this.toolTip.SetToolTip(this.transcriptieLabel, "Markeer personen, plaatsen en jaartallen met de juiste tags, en eigen toevoeginge" +
				"n met rechte haken, bijvoorbeeld Hend[rick] of sch[epel], onleesbare delen met " +
				"[...] en onzekere delen met [?].");
			// 
			// transcribentLabel
			// 
			this.transcribentLabel.BackColor = System.Drawing.Color.Transparent;
			this.transcribentLabel.Location = new System.Drawing.Point(8, 16);
			this.transcribentLabel.Name = "transcribentLabel";
			this.transcribentLabel.Size = new System.Drawing.Size(152, 16);
			this.transcribentLabel.TabIndex = 19;
			this.transcribentLabel.Text = "Transcribent";
			this.transcribentLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// transcribentBox
			// 
			this.transcribentBox.ForeColor = System.Drawing.Color.Tomato;
			this.transcribentBox.Location = new System.Drawing.Point(8, 32);
			this.transcribentBox.Name = "transcribentBox";
			this.transcribentBox.Size = new System.Drawing.Size(152, 21);
			this.transcribentBox.TabIndex = 20;
			this.transcribentBox.Text = "-- type of kies  uw naam --";
			this.transcribentBox.SelectedIndexChanged += new System.EventHandler(this.transcribentBox_SelectedIndexChanged);
			this.transcribentBox.MouseLeave += new System.EventHandler(this.transcribentBox_MouseLeave);
			// 
			// pictureBox
			// 
			this.pictureBox.BackColor = System.Drawing.Color.White;
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pictureBox.Location = new System.Drawing.Point(8, 272);
			this.pictureBox.Name = "pictureBox";
			this.pictureBox.Size = new System.Drawing.Size(904, 208);
			this.pictureBox.TabIndex = 21;
			this.pictureBox.TabStop = false;
			this.pictureBox.Click += new System.EventHandler(this.pictureBox_Click);
			this.pictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox_Paint);
			this.pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox_MouseMove);
			// 
			// vScrollBar
			// 
			this.vScrollBar.LargeChange = 25;
			this.vScrollBar.Location = new System.Drawing.Point(912, 272);
			this.vScrollBar.Name = "vScrollBar";
			this.vScrollBar.Size = new System.Drawing.Size(17, 208);
			this.vScrollBar.SmallChange = 25;
			this.vScrollBar.TabIndex = 22;
			this.vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);
			// 
			// controleLabel
			// 
			this.controleLabel.BackColor = System.Drawing.Color.Red;
			this.controleLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.controleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.controleLabel.ForeColor = System.Drawing.Color.White;
			this.controleLabel.Location = new System.Drawing.Point(8, 72);
			this.controleLabel.Name = "controleLabel";
			this.controleLabel.Size = new System.Drawing.Size(104, 16);
			this.controleLabel.TabIndex = 23;
			this.controleLabel.Text = "Controle mode";
			this.controleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// checkBox
			// 
			this.checkBox.Location = new System.Drawing.Point(120, 72);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new System.Drawing.Size(96, 16);
			this.checkBox.TabIndex = 24;
			this.checkBox.Text = "Gecontroleerd";
			this.checkBox.Click += new System.EventHandler(this.checkBox_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.transcribentBox,
																					this.transcribentLabel,
																					this.archiefBox,
																					this.inventarisBox,
																					this.archiefLabel,
																					this.inventarisLabel,
																					this.subBox,
																					this.folioBox,
																					this.folioLabel,
																					this.subLabel});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(936, 64);
			this.groupBox1.TabIndex = 27;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Selecteer een folio ...";
			// 
			// zoomBox
			// 
			this.zoomBox.BackColor = System.Drawing.Color.Transparent;
			this.zoomBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.zoomBox.Cursor = System.Windows.Forms.Cursors.Cross;
			this.zoomBox.Location = new System.Drawing.Point(24, 288);
			this.zoomBox.Name = "zoomBox";
			this.zoomBox.Size = new System.Drawing.Size(250, 100);
			this.zoomBox.TabIndex = 29;
			this.zoomBox.TabStop = false;
			this.zoomBox.Visible = false;
			this.zoomBox.Click += new System.EventHandler(this.zoomBox_Click);
			this.zoomBox.Paint += new System.Windows.Forms.PaintEventHandler(this.zoomBox_Paint);
			this.zoomBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.zoomBox_MouseMove);
			this.zoomBox.MouseLeave += new System.EventHandler(this.zoomBox_MouseLeave);
			// 
			// myWebBrowser
			// 
			this.myWebBrowser.Enabled = true;
			this.myWebBrowser.Location = new System.Drawing.Point(8, 88);
			this.myWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("myWebBrowser.OcxState")));
			this.myWebBrowser.Size = new System.Drawing.Size(285, 168);
			this.myWebBrowser.TabIndex = 32;
			this.myWebBrowser.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.myWebBrowser_NavigateError);
			// 
			// replaceItem
			// 
			this.replaceItem.Index = 4;
			this.replaceItem.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.replaceItem.Text = "Vervang tekst";
			this.replaceItem.Click += new System.EventHandler(this.replaceItem_Click);
			// 
			// StartForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.LightSteelBlue;
			this.ClientSize = new System.Drawing.Size(1016, 566);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.myWebBrowser,
																		  this.zoomBox,
																		  this.groupBox1,
																		  this.checkBox,
																		  this.controleLabel,
																		  this.statusBar,
																		  this.vScrollBar,
																		  this.pictureBox,
																		  this.transcriptieLabel,
																		  this.transcriptieBox});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(800, 600);
			this.Name = "StartForm";
			this.Text = "Transcriptie tool voor archieven";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Resize += new System.EventHandler(this.StartForm_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.StartForm_Closing);
			this.Load += new System.EventHandler(this.StartForm_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.myWebBrowser)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region start
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// The single-threaded apartment set above is needed because the form hosts the ActiveX
			// web browser.
			Application.Run(new StartForm());
		}
		#endregion
		# region menu handlers
		private void generateItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A click while a preview or generation thread is still alive is ignored without a
				// message.
				if (xsltThread == null || !xsltThread.IsAlive)
				{
					xsltThread = new Thread(new ThreadStart(generateHTML));
					xsltThread.Priority = ThreadPriority.Normal;
					xsltThread.Start();
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"generateItem_Click");
			}
		}
		private void generateHTML()
		{
			// Runs on a background thread: it starts CreateHTML.bat in the Bin folder and blocks
			// until the batch ends, so index.html is opened only once it has been written.
			ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo();
			processInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory + "Bin";
			processInfo.FileName = @"CreateHTML.bat";
			processInfo.ErrorDialog = true;
			System.Diagnostics.Process proc = System.Diagnostics.Process.Start(processInfo);
			proc.WaitForExit();
			openPage(@"index.html");
		}
		private void aboutItem_Click(object sender, System.EventArgs e)
		{
			// The help e-mail comes from appState, so this needs the settings to have loaded.
			String text = Application.ProductName + ", versie "+ Application.ProductVersion + 
				"\n\nTranscriptie tool voor archieven"
				+"\n(c) J.W. Norrania 2003"
				+"\nE-mail: "+appState.helpEmail;
			MessageBox.Show(text,"Over deze tool", MessageBoxButtons.OK,MessageBoxIcon.Information);

		}

		private void exitItem_Click(object sender, System.EventArgs e)
		{
			Close();
		}
		private void saveItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Before the archives are loaded there is nothing to save. The whole document is
				// written as UTF-8 without indentation, and the changed flag is cleared only when
				// the write succeeds.
				if (archieven != null)
				{
					XmlTextWriter textWriter = new XmlTextWriter(path+"Xml/Archieven.xml",System.Text.Encoding.UTF8);
					textWriter.Formatting = Formatting.None;
					archieven.Save(textWriter);
					textWriter.Close();
					statusBar.Text = "Transcripties opgeslagen";
					changedTranscriptie = false;
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"saveItem_Click");
			}
		}
		/// <summary>
		/// Settings are stored first, so they are kept even when the user cancels the close. The
		/// save prompt offers Yes, No or Cancel; without pending changes a plain confirmation is
		/// asked instead.
		/// </summary>
		private void StartForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// no state when the settings file was corrupt: it stays deleted
			if (appState != null) SaveAppState();
			if (changedTranscriptie)
			{
				DialogResult r = MessageBox.Show("Wilt u de transcripties nog opslaan?","Opslaan", MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question);
				if (r == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
				else if (r == DialogResult.Yes)
				{
					saveItem_Click(sender,e);
				}
			}
			else
			{
				DialogResult r = MessageBox.Show("Wilt u echt afsluiten?","Afsluiten", MessageBoxButtons.OKCancel,MessageBoxIcon.Question);
				if (r == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
		}
		#endregion

		#region select functions
		private void transcribentBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			
			try
			{
				Clean(archiefBox);
				Clean(inventarisBox);
				Clean(subBox);
				Clean (folioBox);
				Clean (transcriptieBox);
				if (transcribentBox.SelectedIndex != -1)
				{
					string selecteditem = (string) transcribentBox.SelectedItem;
					XmlNode transcribent = archieven.SelectSingleNode("/Archieven/Transcribenten/Transcribent[text()='"+selecteditem+"']/@Code");
					transcribentCode = transcribent.InnerText;
					getArchief();
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"transcribentBox_SelectedIndexChanged");
			}
		}
		private void archiefBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// With no transcriber code set, the selection is undone and the exception carries
				// the message that handleError shows.
				if (transcribentCode.Equals(String.Empty) && archiefBox.SelectedItem != null) 
				{
						archiefBox.SelectedItem=null;
						archiefBox.Text="-- selecteer --";
						throw new Exception("Geef aub eerst uw naam op!");
				}
				Clean(inventarisBox);
				Clean(subBox);
				Clean(folioBox);
				Clean(transcriptieBox);
				// selectNode returns the deepest selected node; checking the name ensures that
				// only an Archief fills the inventory list.
				XmlNode archief = selectNode();
				if ((archief != null) && (archief.Name.Equals("Archief")))
				{
					getInventaris(archief);
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"archiefBox_SelectedIndexChanged");
			}
		}

		private void inventarisBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				Clean(subBox);
				Clean(folioBox);
				Clean(transcriptieBox);
				XmlNode inventaris = selectNode();
				if ((inventaris != null) && (inventaris.Name.Equals("Inventaris")))
				{
					// Both lists are filled: sub-entries of the inventory, and any folios placed
					// directly under the inventory.
					getSub(inventaris);
					getFolio(inventaris);
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"inventarisBox_SelectedIndexChanged");
			}
		}
		private void subBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				Clean(folioBox);
				Clean(transcriptieBox);
				XmlNode sub = selectNode();
				if ((sub != null) && (sub.Name.Equals("Sub")))
				{
					getFolio(sub);
				}
				toolTip.SetToolTip(subBox ,(string) subBox.SelectedItem);
			}
			catch(Exception ex)
			{
				handleError(ex,"subBox_SelectedIndexChanged");
			}
		}
		private void folioBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Rendering a folio also resets the caret to the top, loads its Locatie image or
				// the standard image, and remembers the full selection path in appState for the
				// next start.
				activeFolio = selectNode();
				if (activeFolio != null && activeFolio.Name.Equals("Folio"))
				{
					oldPos = 0;
					showText(activeFolio);
					transcriptieBox.SelectionStart = 0;
					transcriptieBox.ScrollToCaret();
					XmlNode locatie = activeFolio.SelectSingleNode("Locatie");
					if (locatie == null)
					{
						// A folio without Locatie shows the standard image only when that file
						// exists; otherwise the previous picture has already been cleared by the
						// cascade.
						if (System.IO.File.Exists(appState.standardImage))
						{
							showImage(appState.standardImage);
						}
					}
					else
					{
						showImage(locatie.InnerText);
					}
					appState.Fill((string) transcribentBox.SelectedItem, (string) archiefBox.SelectedItem, (string) inventarisBox.SelectedItem, (string) subBox.SelectedItem, (string) folioBox.SelectedItem);
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"folioBox_SelectedIndexChanged");
			}
		}
		#endregion
		#region fill functions
		/// <summary>
		/// Refills the transcriber list from the archive. The remembered name is selected only on
		/// the first load, and that selection starts the cascade that restores the last archive,
		/// inventory and folio.
		/// </summary>
		private void getTranscribent()
		{
			try
			{
				Clean(transcribentBox);
				transcribentBox.Text="-- type of kies uw naam --";
				XmlNodeList archives = archieven.SelectNodes("/Archieven/Transcribenten/Transcribent");
				int selectindex=-1;
				foreach (XmlNode archief in archives)
				{
					string naam = archief.InnerText;
					transcribentBox.Items.Add(naam);
					if (naam.Equals(appState.Transcribent)) {selectindex = transcribentBox.Items.Count-1;}
				}
				if (selectindex != -1 && firstLoad) {
					transcribentBox.SelectedIndex = selectindex;
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"getTranscribent");
			}
		}
		private void getArchief()
		{
			try
			{
				XmlNodeList archives = archieven.SelectNodes("/Archieven/Archief");
				int selectindex=-1;
				foreach (XmlNode archief in archives)
				{
					// Each Archief must have a Naam, or the exception stops the list part way. The
					// displayed text is the key that selectNode searches for later.
					string naam = archief.SelectSingleNode("Naam").InnerText;
					archiefBox.Items.Add(naam);
					if (naam.Equals(appState.Archief)) {selectindex = archiefBox.Items.Count-1;}
				}
				if (selectindex != -1 && firstLoad) {
					archiefBox.SelectedIndex = selectindex;
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"getArchief");
			}
		}

		private void getInventaris(XmlNode archief)
		{
			try
			{
				XmlNodeList inventarises = archief.SelectNodes("Inventaris");
				int selectindex=-1;
				foreach (XmlNode inventaris in inventarises)
				{
					// Display text "Nummer. Naam (Datum)"; selectNode rebuilds exactly this string
					// in XPath with concat, so the two formats must stay identical.
					string naam =  
						inventaris.SelectSingleNode("Nummer").InnerText+
						". "+
						inventaris.SelectSingleNode("Naam").InnerText+
						" ("+
						inventaris.SelectSingleNode("Datum").InnerText +")";
					inventarisBox.Items.Add(naam);
					if (naam.Equals(appState.Inventaris)) {selectindex = inventarisBox.Items.Count-1;}
				}
				if (selectindex != -1 && firstLoad) {
					inventarisBox.SelectedIndex = selectindex;
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"getInventaris");
			}
		}
		private void getSub(XmlNode inventaris)
		{
			try
			{
				XmlNodeList subs = inventaris.SelectNodes("Sub");
				// Without sub-entries, the sub box is hidden and the folio box and label move into
				// its place; otherwise they sit just right of the sub box.
				if (subs.Count == 0)
				{
					subBox.Visible = false;
					subLabel.Visible = false;
					folioLabel.Location =  new Point(subBox.Location.X,folioLabel.Location.Y);
					folioBox.Location = new Point(subBox.Location.X,folioBox.Location.Y);
				}
				else
				{
					int selectindex  = -1;
					foreach (XmlNode sub in subs)
					{
						string naam =  
							sub.SelectSingleNode("Nummer").InnerText+
							". "+
							sub.SelectSingleNode("Naam").InnerText+
							" ("+
							sub.SelectSingleNode("Datum").InnerText +")";
						subBox.Items.Add(naam);
						if (naam.Equals(appState.Sub)) {selectindex = subBox.Items.Count-1;}
					}
					if (selectindex != -1 && firstLoad) {
						subBox.SelectedIndex = selectindex;
					}
					subBox.Visible = true;
					subLabel.Visible = true;
					folioLabel.Location = new Point(subBox.Location.X+subBox.Width,folioLabel.Location.Y);
					folioBox.Location = new Point(subBox.Location.X+subBox.Width,folioBox.Location.Y);
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"getSub");
			}
		}
		private void getFolio(XmlNode sub)
		{
			try
			{
				XmlNodeList folios = sub.SelectNodes("Folio");
				if (folios.Count >0)
				{
					int selectindex = -1;
					foreach (XmlNode naam in folios)
					{
						// Folios are listed by their @Nummer attribute, which selectNode matches
						// to find the folio again.
						string text = naam.SelectSingleNode("@Nummer").InnerText;
						folioBox.Items.Add(text);
						if (text.Equals(appState.Folio)) {selectindex = folioBox.Items.Count-1;}
					}
					if (selectindex != -1 && firstLoad) {
						folioBox.SelectedIndex = selectindex;
					}
					// Cleared only after a non-empty folio list, so the remembered path is
					// restored once and later selections by the user are not overridden.
					firstLoad = false;
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"getFolio");
			}
		}

		#endregion
		#region drawing
		private void Clean(ComboBox cb)
		{
			// Removes items from the end, then shows the placeholder text.
			while (cb.Items.Count > 0)
			{
				cb.Items.RemoveAt(cb.Items.Count-1);
			}
			cb.Text="-- selecteer --";
		}
		private void Clean(RichTextBox rtb)
		{
			// Clearing the text view also drops the active folio, resets the browser to the help
			// page, removes the image and unticks the checkbox, so no stale folio stays editable.
			activeFolio=null;
			showStandardHtml();
			rtb.Clear();
			image = null;
			pictureBox.Image =image;
			transcriptieLabel.Text="Transcriptie:";
			checkBox.Checked=false;
		}
		/// <summary>
		/// Renders the children of a node into the box, recursing into block elements with 10 more
		/// units of indent. getNodeType picks the form: 1 gives open tag, text, close tag; 0 gives
		/// an empty tag and a newline; 3 gives an inline empty tag; anything else gives a block.
		/// </summary>
		private void showXml(XmlNode n, int indent)
		{
			int seq = 0;
			foreach (XmlNode child in n.ChildNodes)
			{
				// Whitespace is collapsed and &, < and > are escaped so that the box text parses
				// back into the same XML when it is written into the document.
				string fullText = System.Text.RegularExpressions.Regex.Replace(child.InnerText, @"[\t\n\r\s]+", " ").Replace("&","&amp;").Replace("<","&lt;").Replace(">","&gt;");
				seq++;
				// Text nodes have names beginning with '#', such as #text; they are shown in the
				// font colour.
				if (child.Name.Substring(0,1).Equals("#"))
				{
					AddText(fullText,ColorTranslator.FromHtml(appState.myFontColor),indent);
				}
				else if (getNodeType(child.Name)==1)
				{
					AddText("<"+child.Name,Color.FromName(appState.myTagColor),indent);
					// Norm is the only attribute rendered. Because showText writes the box text
					// back into the document, the rendered form is what the document keeps.
					if (child.Attributes.GetNamedItem("Norm")!=null)
					{
						AddText(" Norm=\""+child.Attributes.GetNamedItem("Norm").Value+"\"",Color.FromName(appState.myAttColor),indent);					
					}
					AddText(">",Color.FromName(appState.myTagColor),indent);
					AddText(fullText,ColorTranslator.FromHtml(appState.myFontColor),indent);
					AddText("</"+child.Name+">",Color.FromName(appState.myTagColor),indent);
				}
				else if (getNodeType(child.Name)==0)
				{
					AddText("<"+child.Name+"/>\n",Color.FromName(appState.myTagColor),indent);
				}
				else if (getNodeType(child.Name)==3)
				{
					AddText("<"+child.Name+"/>",Color.FromName(appState.myTagColor),indent);
				}
				else
				{
					AddText("<"+child.Name+">\n",Color.FromName(appState.myTagColor),indent+10);
					showXml(child,indent+10);
					AddText("\n</"+child.Name+">",Color.FromName(appState.myTagColor),indent);
				}
			}
			
		}
		private void AddText(string s, Color c, int indent)
		{
			// Appends at the end, sets the indent, then re-selects exactly the appended characters
			// to colour them. Each append changes the text, so it runs under initMode.
			transcriptieBox.Select(transcriptieBox.Text.Length,0);
			transcriptieBox.SelectedText = s;
			transcriptieBox.SelectionIndent = indent;
			transcriptieBox.Select(transcriptieBox.Text.Length-s.Length,s.Length);
			transcriptieBox.SelectionColor = c;
		}
		private void showText(XmlNode folio)
		{
			if (folio != null && folio.Name == "Folio")
			{
				// initMode keeps TextChanged from validating and storing every partial append
				// during the rebuild.
				initMode=true;
				transcriptieBox.Clear();
				showXml(folio.SelectSingleNode("Transcriptie"),0);
				// Writes the rendered text back, so the stored InnerXml equals the box text.
				// updateTranscriptie relies on that equality to tell real edits from re-renders.
				folio.SelectSingleNode("Transcriptie").InnerXml = transcriptieBox.Text;
				updateTranscriptie();
				initMode=false;
				// The caret goes back to oldPos2 when it is within the new text; otherwise it goes
				// to the start.
				if (oldPos2>0 && oldPos2 <= transcriptieBox.Text.Length) {
					transcriptieBox.SelectionStart=oldPos2;
				} else {
					transcriptieBox.SelectionStart = 0;
				}
				transcriptieBox.SelectionLength = 0;
				findActiveTag();
			}
		}

		#endregion
		#region errorhandling
		private void handleError(Exception exc, string module)
		{
			// The module name is split on '_'. For example, "transcriptieBox_KeyDown" is reported
			// as object transcriptieBox and event KeyDown, and a name without '_' gives only the
			// object line.
			string[] split = module.Split('_');
			string str = "Object: "+split[0]+"\n";
			if (split.Length>1)	
			{
				str+="Event: "+split[1]+"\n";
			}
			str+=exc.Message;
			// Messages of all inner exceptions are appended, outermost first.
			Exception child=exc.InnerException;
			while (child!=null)
			{
				str+="\n"+child.Message;
				child = child.InnerException;
			}
			str+="\nStuur bij fouten die je wilt melden de file ./Xml/ErrorLog.xml naar "+appState.helpEmail;
			String filename = path+"Xml/ErrorLog.xml";
			DateTime d = DateTime.Now;
			StreamWriter sw;
			// Each error is appended as an <Error> block, so the log file grows as a sequence of
			// blocks without a single root element.
			if (!File.Exists(filename))
			{
				sw = File.CreateText(filename);
			}
			else
			{
				sw = File.AppendText(filename);
			}
			sw.WriteLine("<Error>");
			sw.WriteLine(" <Date>"+d.ToShortDateString()+"</Date><Time>"+d.ToShortTimeString()+"</Time>");
			sw.WriteLine(" <Method>"+module+"</Method>");
			sw.WriteLine(" <Transcribent>"+transcribentCode+"</Transcribent>");
			sw.WriteLine(" <Version>"+ Application.ProductVersion +"</Version>");
			sw.WriteLine(" <Message>"+exc.Message+"</Message>");
			sw.WriteLine(" <StackTrace>"+exc.StackTrace+"</StackTrace>");
			sw.WriteLine("</Error>");
			sw.Close();
			MessageBox.Show(str,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
		}

		#endregion
		#region resize
		private void StartForm_Resize(object sender, System.EventArgs e)
		{
			try
			{
				// The top group and the sub box stretch with the window; the folio box follows the
				// sub box, or the inventory box when the sub box is hidden.
				groupBox1.Size = new Size(Size.Width-24,groupBox1.Height);
				subBox.Size = new Size(Width-subBox.Location.X-folioBox.Width-30,subBox.Height);
				
				if (subBox.Visible || (!subBox.Visible && !inventarisBox.Visible))
				{
					folioBox.Location = new Point(subBox.Location.X + subBox.Width,folioBox.Location.Y);
					folioLabel.Location =  new Point(subBox.Location.X + subBox.Width,folioLabel.Location.Y);
				}
				else
				{
					folioBox.Location = new Point(inventarisBox.Location.X + inventarisBox.Width,folioBox.Location.Y);
					folioLabel.Location =  new Point(inventarisBox.Location.X + inventarisBox.Width,folioLabel.Location.Y);			
				}

				// The text area gets 40% of the height left below it, with a minimum of 176. For
				// example, a height of 768 with the box at y 88 gives (768-88-110)*40/100 = 228.
				int h = (Size.Height-transcriptieBox.Location.Y-110)*40/100;
				if (h<176) h=176;
				// With the HTML preview switched on, the browser takes half the width; otherwise
				// it keeps a fixed 285 pixels for the help page.
				if (appState != null && appState.showHtml)
				{
					myWebBrowser.Width = (Size.Width-24)/2;
				}
				else
				{
					myWebBrowser.Width = 285;
				}
				myWebBrowser.Height = h;
				transcriptieBox.Location = new Point(myWebBrowser.Location.X+myWebBrowser.Width+8,transcriptieBox.Location.Y);
				transcriptieBox.Size = new Size( Size.Width -transcriptieBox.Location.X -16 , h);
				transcriptieLabel.Location =  new Point(transcriptieBox.Location.X,transcriptieLabel.Location.Y);
				transcriptieLabel.Size = new Size(transcriptieBox.Width,transcriptieLabel.Height);
				
				// The picture and the scroll bar fill the space under the text area; the constants
				// leave room for the menu, status bar and borders.
				pictureBox.Location = new Point(pictureBox.Location.X, transcriptieBox.Location.Y+h+16-11);
				vScrollBar.Location = new Point(Size.Width-vScrollBar.Size.Width-16,transcriptieBox.Location.Y+h+16-11);
				pictureBox.Size = new Size(Size.Width-vScrollBar.Size.Width-24,Size.Height-pictureBox.Location.Y-92+11);
				vScrollBar.Size = new Size(vScrollBar.Size.Width,Size.Height-vScrollBar.Location.Y-92+11);

				// Reassigning the image makes the picture box repaint at its new size.
				pictureBox.Image = image;
			}
			catch(Exception ex)
			{
				handleError(ex,"StartForm_Resize");
			}
		}

		#endregion
		#region select
		private XmlNode selectNode()
		{
			// Walks down the boxes and returns the deepest selected node: folio, sub, inventory or
			// archive, or null when no archive is chosen. Each step rebuilds its predicate from
			// the same display text that the fill methods produced.
			if (archiefBox.SelectedItem != null)
			{
				string selectedArchief = (string) archiefBox.SelectedItem;
				XmlNode archief = archieven.SelectSingleNode("/Archieven/Archief[Naam="+xpathLiteral(selectedArchief)+"]");

				if (inventarisBox.SelectedItem != null)
				{
					string selectedInventaris = (string) inventarisBox.SelectedItem;
					XmlNode inventaris = archief.SelectSingleNode("Inventaris[concat(Nummer,'. ',Naam,' (',Datum,')')="+xpathLiteral(selectedInventaris)+"]");

					if (subBox.SelectedItem != null)
					{
						string selectedSub = (string) subBox.SelectedItem;
						XmlNode sub = inventaris.SelectSingleNode("Sub[concat(Nummer,'. ',Naam,' (',Datum,')')="+xpathLiteral(selectedSub)+"]");

						if (folioBox.SelectedItem != null)
						{
							string selectedFolio = (string) folioBox.SelectedItem;
							XmlNode folio = sub.SelectSingleNode("Folio[@Nummer="+xpathLiteral(selectedFolio)+"]");
							return folio;
						}
						else
						{
							return sub;
						}
					}
					else
					{
						// With no sub-entry chosen, the folio is searched directly under the
						// inventory.
						if (folioBox.SelectedItem != null)
						{
							string selectedFolio = (string) folioBox.SelectedItem;
							XmlNode folio = inventaris.SelectSingleNode("Folio[@Nummer="+xpathLiteral(selectedFolio)+"]");
							return folio;
						}
						else
						{
							return inventaris;
						}
					}
				}
				else
				{
					return archief;
				}
			}
			else
			{
				return null;
			}
		}
		private static string xpathLiteral(string text)
		{
			// an XPath string can't hold its own quote, so the parts around each apostrophe are joined
			return "concat('"+text.Replace("'","',\"'\",'")+"','')";
		}
		#endregion
		#region checkBox
		private void transcribentBox_MouseLeave(object sender, System.EventArgs e)
		{
			try
			{
				string naam = transcribentBox.Text;
				// Runs when the pointer leaves the box. A typed name that is not in the list, and
				// is not the placeholder, is offered as a new transcriber.
				if (naam.IndexOf("type of kies") < 0 && transcribentBox.SelectedIndex < 0)
				{
					if (MessageBox.Show("Wilt u "+naam+" toevoegen als transcribent?","Transcribent toevoegen", MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.Yes)
					{
						// Only ASCII letter runs count as words. Each word is capitalised and its
						// first letter joins the code: "ab cd ef" becomes "Ab Cd Ef" with code
						// "ACE". Digits and accented letters are dropped.
						Regex r = new System.Text.RegularExpressions.Regex("[a-z]+", RegexOptions.IgnoreCase);
						string code = "";
						string result = "";
						for (Match m = r.Match(naam); m.Success; m = m.NextMatch())
						{
							string first=m.Value.Substring(0,1).ToUpper();
							string rest=m.Value.Substring(1).ToLower();	
							if (result != "")
							{
								result +=" ";
							}
							result += first+rest;
							code += first;
						}
						addTranscribent(code,result);
						getTranscribent();
					}
					else
					{
						// Declining re-runs the selection handler, which clears the lower boxes
						// for an unselected name.
						transcribentBox_SelectedIndexChanged(sender,e);
					}
				}
			}
			catch(Exception ex)
			{
				transcribentBox.Text = "-- type of kies uw naam --";
				handleError(ex,"transcribentBox_MouseLeave");
			}
		}
		private void addTranscribent(string initials, string name)
		{
			try
			{
				// Duplicates are detected by code only, so two different names with the same
				// initials collide. The existing transcriber then becomes the remembered one, and
				// nothing is added.
				XmlNodeList bestaand = archieven.SelectNodes("/Archieven/Transcribenten/Transcribent[@Code='"+initials+"']");
				if (bestaand.Count != 0)
				{
					MessageBox.Show("De transcribent met code "+initials+" bestaat reeds!","Transcribent niet toegevoegd",MessageBoxButtons.OK,MessageBoxIcon.Information);
					appState.Transcribent = archieven.SelectSingleNode("/Archieven/Transcribenten/Transcribent[@Code='"+initials+"']").InnerText;
				}
				else
				{
					XmlElement e = archieven.CreateElement("Transcribent");
					e.SetAttribute("Code",initials);
					e.InnerText = name;
					archieven.SelectSingleNode("/Archieven/Transcribenten").AppendChild(e);
					// A new transcriber is saved to disk at once, together with all pending
					// transcription changes.
					saveItem_Click(saveItem,null);
					MessageBox.Show("Transcribent '"+name+"' is toegevoegd","Transcribent toegevoegd",MessageBoxButtons.OK,MessageBoxIcon.Information);
					appState.Transcribent = name;
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"addTranscribent");
			}
		}
		private void checkBox_Click(object sender, System.EventArgs e)
		{
			try
			{
				activeFolio = selectNode();
				if (activeFolio != null && activeFolio.Name.Equals("Folio"))
				{
					// Both attributes must exist on the folio, or the exception is reported. A
					// folio can be marked checked only once it has a transcriber and no checker
					// yet.
					string transCode = activeFolio.SelectSingleNode("@Transcriptie").InnerText;
					string contCode = activeFolio.SelectSingleNode("@Controle").InnerText;
					if (checkBox.Checked)
					{
						if (!transCode.Equals(String.Empty) && contCode.Equals(String.Empty))
						{
							activeFolio.SelectSingleNode("@Controle").InnerText = transcribentCode;
						}
					}
					else
					{
						// Unchecking works only for the user who checked the folio.
						if (!transCode.Equals(String.Empty) && contCode.Equals(transcribentCode))
						{
							activeFolio.SelectSingleNode("@Controle").InnerText = String.Empty;
						}
					}
					// The re-render lets updateTranscriptie set the checkbox from @Controle again,
					// so a refused click shows as undone.
					showText(activeFolio);
				}
				else
				{
					checkBox.Checked = false;
				}
			}
			catch(Exception ex)
			{
				handleError(ex,"checkBox_Click");
			}
		}
		#endregion
		#region websiteItem
		private void websiteItem_Click(object sender, System.EventArgs e)
		{
			openPage("http://www.norrania.nl/varsseveld");
		}
		/// <summary>
		/// Geef een pagina of adres aan de browser; op Unix via xdg-open.
		/// </summary>
		private void openPage(string page)
		{
			// On Unix the page goes through xdg-open; elsewhere Process.Start opens files and web
			// addresses with the shell's default program.
			if (Environment.OSVersion.Platform == PlatformID.Unix)
			{
				System.Diagnostics.Process.Start("xdg-open", "\""+page+"\"");
			}
			else
			{
				System.Diagnostics.Process.Start(page);
			}
		}

		#endregion
		#region transcriptieLabel
		private void updateTranscriptie()
		{
			try
			{
				// Called on every text change and from showText. It stores a real edit in the
				// folio, then refreshes the label and read-only state.
				if (activeFolio != null && activeFolio.Name.Equals("Folio"))
				{
					string transCode = activeFolio.SelectSingleNode("@Transcriptie").InnerText;
					string contCode = activeFolio.SelectSingleNode("@Controle").InnerText;
					// A difference between the box text and the stored XML marks a user edit; a
					// re-render makes them equal and skips this block.
					if (!initMode && !transcriptieBox.Text.Equals(activeFolio.SelectSingleNode("Transcriptie").InnerXml))
					{
						

						// deal with the fake and invisible < tag
						if (selection[0] != -1 && selection[1]!=0)
						{
							// The raw <, > or & that the user typed (recorded in KeyDown) is taken
							// out again. A removed '<' instead opens the menu of elements allowed
							// at the caret, so tags are inserted through menus only.
							transcriptieBox.Select(selection[0],selection[1]);
							string s = transcriptieBox.SelectedText;
							transcriptieBox.SelectedText="";
							if (s.Equals("<"))
							{
								Point p = transcriptieBox.GetPositionFromCharIndex(transcriptieBox.SelectionStart);
								getAllowedNodes(activeTag);
								contextMenu.Show(this.transcriptieBox,p);
							}
						}
						// An edit that fails schema validation throws here. The catch then
						// re-renders the folio from the unchanged stored XML, which undoes the
						// edit.
						checkTranscriptie("<Transcriptie>"+transcriptieBox.Text+"</Transcriptie>");
						activeFolio.SelectSingleNode("Transcriptie").InnerXml = transcriptieBox.Text;
						changedTranscriptie = true;
						// Each accepted edit stamps @Gewijzigd as "yyyy-MM-dd HH:mm:ss", creating
						// the attribute on first change.
						if (activeFolio.SelectSingleNode("@Gewijzigd")==null)
						{
							XmlAttribute gewijzigd = archieven.CreateAttribute("Gewijzigd");
							gewijzigd.InnerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
							activeFolio.Attributes.Append(gewijzigd);
						}
						else
						{
							activeFolio.SelectSingleNode("@Gewijzigd").InnerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
						}
						// The first editor of an untranscribed folio becomes its transcriber;
						// emptying the text removes the transcriber again.
						if (transCode.Equals(String.Empty))
						{
							activeFolio.SelectSingleNode("@Transcriptie").InnerText = transcribentCode;
						}
						if (transcriptieBox.Text.Equals(String.Empty))
						{
							activeFolio.SelectSingleNode("@Transcriptie").InnerText = String.Empty;
						}
					}
					transCode = activeFolio.SelectSingleNode("@Transcriptie").InnerText;
					contCode = activeFolio.SelectSingleNode("@Controle").InnerText;
					// Example label: "Transcriptie (door AB, niet gecontroleerd):". A folio
					// without transcriber shows only "Transcriptie:".
					string text = "Transcriptie";
					if (!transCode.Equals(String.Empty))
					{
						text+=" (door "+transCode+", ";
						if (!contCode.Equals(String.Empty))
						{
							text+="controle door "+contCode+")";
						}
						else
						{
							text+="niet gecontroleerd)";
						}
					}
					checkBox.Checked = !contCode.Equals(String.Empty);
					// Editing is allowed for one's own or untranscribed folios, or for any folio
					// in control mode, and only while no checker is recorded. A checked folio is
					// always read-only.
					if (transCode.Equals(transcribentCode) || transCode.Equals(String.Empty) || appState.Controle)
					{
						if (contCode.Equals(String.Empty))
						{
							transcriptieBox.ReadOnly = false;
						}
						else
						{
							transcriptieBox.ReadOnly = true;
							text+=" (Wijzigingen niet toegestaan!)";
						}
					}
					else
					{
						transcriptieBox.ReadOnly = true;
						text+=" (Wijzigingen niet toegestaan!)";
					}
					transcriptieLabel.Text=text+":";
				}
			}
			catch(Exception ex)
			{
				showText(activeFolio);
				MessageBox.Show("Sorry, deze bewerking is niet toegestaan!\nDe volgende foutmelding vertelt in het Engels wat er precies niet toegestaan is.\n"+ex.Message,"Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
			// The pending character is forgotten in every case, even after an error, so it is
			// never removed twice.
			selection[0]= -1;
			selection[1]= 0;
		}
		#endregion
		public void showImage(string file)
		{
			Image old = image;
			// A missing or unreadable file throws here, and the caller's handler reports it. The
			// old image is disposed only after both boxes point to the new one.
			image = Bitmap.FromFile(file);
			vScrollBar.Value=0;
			pictureBox.Image = image;
			zoomBox.Image = image;
			if (old != null) old.Dispose();
		}
		#region portrait
		private void pictureBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				if (image != null)
				{
					// The image is drawn scaled to the box width. LargeChange makes the thumb
					// about 90% of the visible share of the image. With the default range 0 to
					// 100, an image of 2000x3000 in a 1000x400 box shows 800 source rows and gets
					// LargeChange 24.
					vScrollBar.LargeChange = ((vScrollBar.Maximum-vScrollBar.Minimum)*pictureBox.Height*9/10)/image.Height*image.Width/pictureBox.Width;
					vScrollBar.SmallChange = vScrollBar.LargeChange/2; 
					// Maps the scroll value to a source row offset. In the example above, value 50
					// gives 50*2200/77 = 1428, and the highest reachable value, 77, gives 2200,
					// the bottom of the image.
					int yup = vScrollBar.Value * (image.Height-(pictureBox.Height*image.Width/pictureBox.Width))/(vScrollBar.Maximum-vScrollBar.LargeChange+1);
					e.Graphics.DrawImage(image,new Rectangle(0,0,pictureBox.Width,pictureBox.Height),new Rectangle(0,yup,image.Width,pictureBox.Height*image.Width/pictureBox.Width),GraphicsUnit.Pixel);
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"pictureBox_Paint");
			}
		}
		#endregion
		#region navigate
		private void prevItem_Click(object sender, System.EventArgs e)
		{
			// Changing SelectedIndex fires folioBox_SelectedIndexChanged, which renders the folio;
			// at either end of the list nothing happens.
			if (folioBox.SelectedIndex > 0)
			{
				folioBox.SelectedIndex=folioBox.SelectedIndex-1;
			}
		}

		private void nextItem_Click(object sender, System.EventArgs e)
		{
			if (folioBox.SelectedIndex < folioBox.Items.Count-1)
			{
				folioBox.SelectedIndex=folioBox.SelectedIndex+1;
			}
		}

		private void upItem_Click(object sender, System.EventArgs e)
		{
			// Scrolls one page up, stopping at Minimum.
			int i = vScrollBar.Value-vScrollBar.LargeChange;
			if (i>=vScrollBar.Minimum)
			{
				vScrollBar.Value=i;
			}
			else
			{
				vScrollBar.Value=vScrollBar.Minimum;
			}
		}

		private void downItem_Click(object sender, System.EventArgs e)
		{
			int i = vScrollBar.Value+vScrollBar.LargeChange;
			// Maximum-LargeChange+1 is the highest value a user can reach with the scroll bar, so
			// paging down stops there too.
			if (i <= vScrollBar.Maximum-vScrollBar.LargeChange+1)
			{
				vScrollBar.Value=i;
			}
			else
			{
				vScrollBar.Value=vScrollBar.Maximum-vScrollBar.LargeChange+1;
			}
		}
		private void vScrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			// Reassigning the image makes the box repaint at the new scroll offset.
			pictureBox.Image=image;
		}
		#endregion
		#region validation
		private void checkTranscriptie(string xmlfragment)
		{
				try
				{
					// Validation errors are collected rather than thrown by Validate, so they are
					// raised here as one exception that lists every message.
					Validate(xmlfragment);
					if (ValidationError)
					{
						throw new Exception(ValidationErrors);
					}
				}		
				catch (Exception e)
				{
					throw new Exception(e.Message);
				}	
		}

		public void Validate(string xmltext)
		{
			StringReader sReader = new StringReader(xmltext);
			XmlTextReader xmlReader = new XmlTextReader(sReader);
			// No resolver is set on the reader or the settings, so no external DTDs or entities
			// are fetched while parsing.
			xmlReader.XmlResolver = null;

			// create validating settings for xml data
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.XmlResolver = null;
			XmlSchemaSet schemas = new XmlSchemaSet();
			ValidationError = false;
			ValidationErrors = "";

			ValidationEventHandler eventHandler = new ValidationEventHandler (ValidationCallback);

			try 
			{
				// add database XSD schema
				using (XmlTextReader schemaReader = new XmlTextReader(path+"Xsd/Archieven.xsd")) schemas.Add(null, schemaReader);
				settings.Schemas.Add( schemas );
				settings.ValidationType = ValidationType.Schema;
				settings.ValidationEventHandler += eventHandler;
				XmlReader reader = XmlReader.Create(xmlReader, settings);
			
				// read through XML data
				do{}
				while(reader.Read());
			}
			
			catch(Exception er ) 
			{
				throw new Exception(er.Message);
			}
		}
	
		private void ValidationCallback(object sender, ValidationEventArgs args)
		{
			// Every reported event marks the text invalid, and its message is added on a separate
			// line.
			ValidationError=true;
			ValidationErrors+= args.Message+"\n";
		}

		#endregion
		private void manualItem_Click(object sender, System.EventArgs e)
		{
			openPage("Html/Handleiding.html");
		}
		private void optionItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// on the main window's own thread: it changes the window's controls
				runOptions();
			}
			catch(Exception ex)
			{
				handleError(ex,"optionItem_Click");
			}
		}
		private void runOptions()
		{
			DialogResult dr;
			OptionForm optionForm = new OptionForm(appState);	
			// Only OK applies the settings: the dialog's copy replaces appState, is applied to the
			// window and is saved.
			dr = optionForm.ShowDialog();
			if (dr == DialogResult.OK)
			{
				appState = optionForm.getAppState();
				ExecuteAppState();
				SaveAppState();
			}
		}
		private  void SaveAppState()
		{
			// serializes the state into xml
			XmlSerializer serializer = new XmlSerializer(typeof(AppState));
           XmlTextWriter textWriter = new XmlTextWriter(path+"Xml/Transcribent.xml", System.Text.Encoding.UTF8);
           textWriter.Formatting = Formatting.None;
           serializer.Serialize(textWriter, appState); 
		   textWriter.Close();
	   }
		private AppState  LoadAppState()
		{
			// deserializes the xml into a new state
			if (System.IO.File.Exists(path+"Xml/Transcribent.xml"))
			{
				XmlSerializer serializer = new XmlSerializer(typeof(AppState));
				XmlTextReader textReader = new XmlTextReader(path+"Xml/Transcribent.xml");
				try
				{
					appState = (AppState) serializer.Deserialize(textReader);
				}
				finally
				{
					textReader.Close();
				}
			}
			else
			{
				appState = new AppState();
			}
			return appState;
		}
		private void ExecuteAppState()
		{
			// Colours and font are set before the folio handler re-renders the text, so the redraw
			// uses them.
			controleLabel.Visible = appState.Controle;
			checkBox.Visible = appState.Controle;
			BackColor = ColorTranslator.FromHtml(appState.myBackColor);
			transcriptieBox.Font = new Font(appState.myFont, appState.myFontSize, appState.myFontStyle);
			folioBox_SelectedIndexChanged(folioBox,null);
			// The zoom box keeps the picture box's aspect ratio at the configured height. A
			// zoomSize of 100 with a 900x200 picture gives a 450x100 box.
			zoomBox.Size = new Size(appState.zoomSize*pictureBox.Width/pictureBox.Height,appState.zoomSize);
			// Resizing is re-run because the preview option changes the browser width.
			StartForm_Resize(this,null);
			if (!appState.showHtml)
			{
				showStandardHtml();
			}
		}
		private void showStandardHtml()
		{
			try
			{
				object noByRefParam = null;
				// A failed navigation raises NavigateError, which falls back to the local help
				// page.
				myWebBrowser.Navigate(appState.helpUrl,ref noByRefParam, ref noByRefParam, ref noByRefParam, ref noByRefParam);
			}
			catch (Exception ex)
			{
				handleError(ex,"showStandardHtml");
			}
		}

		#region StartForm_Load
		/// <summary>
		/// Startup runs as a fixed series of guarded steps, and a failure in any step exits the
		/// application. Settings come first because almost everything reads appState; the schema
		/// must load before getTranscribent, whose cascade renders text through getNodeType.
		/// </summary>
		private void StartForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// check if only one transcribent runs on one machine
				string ThisProcess = Process.GetCurrentProcess().ProcessName;
				Process[] AllProcesses = Process.GetProcessesByName(ThisProcess);
				// Another process with the same name, which includes a second copy of this tool,
				// stops the start.
				if (AllProcesses.Length > 1)
				{
					throw new Exception("Er draait al een versie van de transcriptietool!");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message,"Opstartfout");
				Application.Exit();
				return;
			}
			try
			{
				// load application state :
				archiefBox.DropDownStyle = ComboBoxStyle.DropDownList;
				inventarisBox.DropDownStyle = ComboBoxStyle.DropDownList;
				subBox.DropDownStyle = ComboBoxStyle.DropDownList;
				folioBox.DropDownStyle = ComboBoxStyle.DropDownList;
				appState = LoadAppState();
				if (System.IO.File.Exists(appState.standardImage))
				{
					showImage(appState.standardImage);
				}
				ExecuteAppState();
				showStandardHtml();
			}
			catch (Exception ex)
			{
				MessageBox.Show("De configuratiefile was corrupt. Deze is verwijderd. Start nu de tool opnieuw. "+ex.Message, "Opstartfout");
				File.Delete(path+"Xml/Transcribent.xml");
				Application.Exit();
				return;
			}
			try
			{
				// load archieven
				archieven = new XmlDocument();
				archieven.Load(path+"Xml/Archieven.xml");
				// Whitespace runs are collapsed to single spaces across the whole document, so
				// line breaks inside transcriptions do not reach the display.
				String co = System.Text.RegularExpressions.Regex.Replace(archieven.InnerXml, @"[\t\n\r\s]+", " ");
				archieven.InnerXml=co;
			}
			catch 
			{
				MessageBox.Show("Er is iets mis met de file ./Xml/Archieven.xml. Deze is niet aanwezig in de directory of is corrupt!", "Opstartfout");
				Application.Exit();
				return;
			}
			try
			{
				// load schema
				schema = new XmlDocument();
				schema.Load(path+"Xsd/Archieven.xsd");
				populateMenu();
			}
			catch
			{
				MessageBox.Show("Er is iets mis met de file ./Xsd/Archieven.xsd. Deze is niet aanwezig in de directory of is corrupt!", "Opstartfout");
				Application.Exit();
				return;
			}
			try
			{
				// load ontologie for normalization
				checkedOntology = new Ontology();
				checkedOntology.Load(path+"Xml/GroupsChecked.xml");
			}
			catch
			{
				MessageBox.Show("Er is iets mis met de file ./Xml/GroupsChecked.xml. Deze is niet aanwezig in de directory of is corrupt!", "Opstartfout");
				Application.Exit();
				return;
			}

			try
			{
				// retrieve identifier of computer for security measurement

				SelectQuery sQuery = new SelectQuery("Win32_BaseBoard");
				ManagementObjectSearcher mgmtSearcher = new ManagementObjectSearcher (sQuery);
				ManagementObjectCollection moCollection = mgmtSearcher.Get(); 
				int i = 0; // only use first one
				foreach (ManagementObject mo in moCollection) 
				{
					if (mo.Properties["Product"]!=null && i==0) 
					{
						// The first baseboard's product and serial number are stored in
						// appState.CPU. A stored value that differs, other than the literal "xxx",
						// replaces the settings with defaults.
						String val = mo.Properties["Product"].Value.ToString()+" "+mo.Properties["SerialNumber"].Value.ToString();
						if (appState.CPU!="xxx" && appState.CPU != val)
						{
							appState = new AppState();
							ExecuteAppState();
						}
						appState.CPU = val;
						i++;
					}
				}
				// ask who is transcribent
				StartupDialog dialog = new StartupDialog(appState.Transcribent);
					DialogResult dr = dialog.ShowDialog();
					// Cancelling the startup dialog throws, and the catch exits silently; any
					// failure of the management query also ends the start here without a message.
					if (dr == DialogResult.Cancel)
					{
						throw new Exception("Wil niet opstarten!");
					}
					if (dialog.newname != "")
					{
						addTranscribent(dialog.newcode,dialog.newname);
					}
			}
			catch
			{
				Application.Exit();
				return;
			}
			try
			{
				// load archives in lists
				checkTranscriptie(archieven.OuterXml);
				getTranscribent();
			}
			catch
			{
				MessageBox.Show("De file ./Xml/Archieven.xml bevat structuurfouten. Stuur de file op naar "+appState.helpEmail+" voor correctie.", "Opstartfout");
				Application.Exit();
				return;
			}
			try
			{
				populateMemory();
			}
			catch (Exception ex)
			{
				handleError(ex,"populateMemory");
			}
		}
		#endregion
		private string cleanTag(string tag)
		{
			// split tags in array (remove spaces if it concerns the endtag
			string[] result = System.Text.RegularExpressions.Regex.Split(tag,@"\s+");
			string returnResult =result[0];
			if (result[0].Equals("/"))
			{
				returnResult = "/"+result[1];
			}
			if (result[result.Length-1].Equals("/"))
			{
				returnResult +="/";
			}
			return returnResult;
		}
		#region transcriptieBox_KeyDown : custom keyboard functions
		private void transcriptieBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			
			try
			{
				// no selection means operation on xml tags:
				
				if (transcriptieBox.SelectionLength ==0)
				{
					// Typing with an empty selection uses the plain font colour, so new text does
					// not pick up a neighbouring tag's colour. This is skipped where the colour of
					// an empty selection can't be set.
					if (colourEmptySelection) transcriptieBox.SelectionColor = ColorTranslator.FromHtml(appState.myFontColor);
					// key events for deletion tactiles:
					string s=transcriptieBox.Text;
					int pos=transcriptieBox.SelectionStart;
					if (e.KeyValue == (int) Keys.Back)
					{
						// Backspace just after '>' or Delete just before '<' recomputes the active
						// tag one character inside that tag. The deletion rule below then sees the
						// caret as being in the tag.
						if (pos>0 && s[pos-1]=='>')
						{
							pos--;
							findActiveTag(pos);
						}
					}

					if (e.KeyValue == (int) Keys.Delete)
					{
						if (pos <s.Length  && s[pos]=='<')
						{
							pos++;
							findActiveTag(pos);
						}
					}
	
					// trick with the > and < key
					if (e.KeyCode==Keys.OemPeriod && e.Shift)
					{
						selection[0]=pos;
						selection[1]=1;
					}
					if (e.KeyCode==Keys.Oemcomma && e.Shift)
					{
						selection[0]=pos;
						selection[1]=1;
					}
					if (e.KeyCode==Keys.D7 && e.Shift)
					{
						selection[0]=pos;
						selection[1]=1;
					}
					// trick with the delete key
					if (e.KeyValue == (int) Keys.Back || e.KeyValue == (int) Keys.Delete)
					{
						// Deleting inside a tag, outside its quoted attribute value, marks the
						// whole element for removal. The length is one less because the key itself
						// has already removed a character.
						if (activeTagPosition==2)
						{
							int firstOpen = s.Substring(0,pos).LastIndexOf('<');
							int firstClose = s.Substring(firstOpen+1).IndexOf('>');
							bool after = true;
							if (firstClose!=-1)
							{
								int firstQuote =	firstOpen+s.Substring(firstOpen,firstClose+1).IndexOf('"');
								int secondQuote =	firstOpen+s.Substring(firstOpen,firstClose+1).LastIndexOf('"');
								// A caret between the first and last quote of the tag is editing
								// an attribute value, so only the single character goes.
								if (pos >= firstQuote && pos <= secondQuote)	
								{
									after = false;
								}
							}
							if (after)
							{
								selection[0] = activeTagSelection[0];
								selection[1] = activeTagSelection[1]-1;
							}
						}
					}
					// CTRL arrow keys
					if (e.KeyValue == (int) Keys.Left && pos>0 && s[pos-1]=='>')
					{
						int l = s.Substring(0,pos-1).LastIndexOf('<');
						transcriptieBox.Select(l+1,0);
					}

					if (e.KeyValue == (int) Keys.Right && pos<s.Length && s[pos]=='<')
					{
						int r = s.Substring(pos).IndexOf('>');
						transcriptieBox.Select(pos+r,0);
					}


				}
				else
				{
					if (e.KeyValue >= (int) Keys.A && e.KeyValue <= (int) Keys.Z) 
					{
						// A letter typed over a selection, such as a completion offered by
						// autosuggestion, replaces it; the overwritten text is remembered.
						overruledSuggestion = transcriptieBox.SelectedText;
					}
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"transcriptieBox_KeyDown");
			}
		}
		#endregion

		private void pictureBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			px=e.X;
			py=e.Y;
		}
		#region zoombox
		private void zoomBox_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try
			{
				if (image != null)
				{
					// use same formula here
					int f = appState.zoomFactor;
					// Uses the same offset formula as pictureBox_Paint, so the zoom shows the part
					// of the image that is under the mouse.
					int yup = vScrollBar.Value * (image.Height-(pictureBox.Height*image.Width/pictureBox.Width))/(vScrollBar.Maximum-vScrollBar.LargeChange+1);
					// The mouse position is scaled to image pixels and the source rectangle is
					// centred on it, clamped inside the image. With factor 2, a 250x100 box and an
					// image twice the box width, px 500 gives x = 1000-62 = 938, and a 125x50
					// region is drawn at double size.
					int x = cutOff(px*image.Width/pictureBox.Width-zoomBox.Width/f/2,0,image.Width-zoomBox.Width/f);
					int y = cutOff(py*image.Width/pictureBox.Width+yup-zoomBox.Height/f/2,0,image.Height-zoomBox.Height/f);
					e.Graphics.DrawImage(image,new Rectangle(0,0,zoomBox.Width,zoomBox.Height),new Rectangle(x,y,zoomBox.Width/f,zoomBox.Height/f),GraphicsUnit.Pixel);
					using (Pen pen = new Pen(Color.Wheat,4)) e.Graphics.DrawRectangle(pen,0,0,zoomBox.Width-3,zoomBox.Height-3);
					using (Pen pen = new Pen(Color.Black,1)) e.Graphics.DrawRectangle(pen,3,3,zoomBox.Width-8,zoomBox.Height-8);
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"zoomBox_Paint");
			}
		}
		private void zoomBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The zoom box lies over the picture, so its mouse coordinates are translated back to
			// picture box coordinates.
			px = zoomBox.Location.X + e.X - pictureBox.Location.X ;
			py = zoomBox.Location.Y + e.Y - pictureBox.Location.Y ;
			showZoom(false);
		}
		
		private void showZoom(bool forced)
		{
			try
			{
				TimeSpan diff = DateTime.Now-lastUpdate;
				if (showZoomBox && image != null)
				{
					// Moves at most every 250 ms unless forced. The box is centred on the mouse
					// and kept 5 pixels inside the picture box; only a forced call makes it
					// visible.
					if (diff.TotalMilliseconds > 250 || forced)
					{
					zoomBox.BringToFront();
					int dx = cutOff(px - zoomBox.Size.Width/2,5,pictureBox.Size.Width-zoomBox.Size.Width-5);
					int dy = cutOff(py - zoomBox.Size.Height/2,5,pictureBox.Size.Height-zoomBox.Size.Height-5);

					zoomBox.Location = new Point(pictureBox.Location.X+dx,pictureBox.Location.Y+dy);
				
					zoomBox.Image=image;
					lastUpdate = DateTime.Now;
					if (forced)
					{
						zoomBox.Visible=true;
					}
					}
				}

			}
			catch (Exception ex)
			{
				handleError(ex,"populateMenu");
			}

		}
		private void zoomBox_MouseLeave(object sender, System.EventArgs e)
		{
			zoomBox.Visible=false;
		}

		private void zoomBox_Click(object sender, System.EventArgs e)
		{
			zoomBox.Visible=false;
			showZoomBox = false;
		}

		private void pictureBox_Click(object sender, System.EventArgs e)
		{
			showZoomBox = true;
			showZoom(true);
		}
		/// <summary>
		/// Clamps x to the range min to max. The upper bound is applied last, so it wins when min
		/// is larger than max: cutOff(30,5,20) gives 20 and cutOff(-3,5,20) gives 5.
		/// </summary>
		private int cutOff (int x, int min, int max)
		{
			int result=x;
			if (result <min) result = min;
			if (result >max) result = max;
			return result;
		}
		#endregion
		private void populateMemory()
		{
			try
			{
				memoryItem.MenuItems.Clear();
				for (int i=0;i<memoryMax;i++)
				{
					// Builds Ctrl+0 to Ctrl+9 items that store the selection. The slot number
					// before the colon in each item's text is how insertMemory and fromMemory find
					// their slot.
					Shortcut s = (Shortcut) Enum.Parse(typeof(Shortcut),"Ctrl"+i);
					MenuItem m = new MenuItem(i+": leeg",new EventHandler(insertMemory),s);
					memoryItem.MenuItems.Add(m);
				}
				for (int i=0;i<memoryMax;i++)
				{
					Shortcut s = (Shortcut) Enum.Parse(typeof(Shortcut),"Alt"+i);
					MenuItem m = new MenuItem(i+": copy",new EventHandler(fromMemory),s);
					// Alt+0 to Alt+9 paste items are kept out of the visible menu.
					m.Visible = false;
					memoryItem.MenuItems.Add(m);
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"populateMemory");
			}

		}
		private void populateMenu()
		{
			try
			{
				insertItem.MenuItems.Clear();
				NameTable nt = new NameTable ();
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
				nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
				// One menu item per global schema element that carries an annotation. The text
				// "explanation (name)" is parsed back by insertValidTag, so an annotation
				// containing '(' would break that lookup.
				foreach (XmlNode n in schema.SelectNodes("/xs:schema/xs:element[xs:annotation]",nsmgr))
				{
					string name = n.SelectSingleNode("./@name",nsmgr).InnerText;
					string expl = n.SelectSingleNode("./xs:annotation",nsmgr).InnerText;
					XmlNode attribute = n.SelectSingleNode("./@id",nsmgr);
					Shortcut s = Shortcut.None;
					if (attribute != null)
					{
						// The element's id attribute must be the name of a Shortcut enum member,
						// such as CtrlP; a wrong name throws and leaves the menu incomplete.
						s = (Shortcut) Enum.Parse(typeof(Shortcut),attribute.InnerText);
					}
					MenuItem m = new MenuItem(expl+" ("+name+")",new EventHandler(insertValidTag),s);
					insertItem.MenuItems.Add(m);
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"populateMenu");
			}
		}
		private ArrayList getAllowedNodes(string name)
		{
			try
			{
				ArrayList resultN = new ArrayList();
				// Rebuilds the context menu for the active element and returns the names of the
				// child elements it allows; the list is empty when the caret is inside a tag.
				contextMenu.MenuItems.Clear();
				NameTable nt = new NameTable ();
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
				nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
				if (this.activeTagPosition == 1)
				{
					XmlNode n = schema.SelectSingleNode("/xs:schema/xs:element[@name=\""+name+"\"]",nsmgr);
					if (n != null)
					{
						// Children are found as element references anywhere inside the
						// declaration; each referenced element must be declared globally with an
						// annotation.
						foreach (XmlNode c in n.SelectNodes(".//xs:element[@ref]",nsmgr))
						{
							string childn = c.SelectSingleNode("@ref",nsmgr).InnerText;
							string expl = schema.SelectSingleNode("/xs:schema/xs:element[@name=\""+childn+"\"]/xs:annotation",nsmgr).InnerText;
							XmlNode attribute = schema.SelectSingleNode("/xs:schema/xs:element[@name=\""+childn+"\"]/@id",nsmgr);
							Shortcut s = Shortcut.None;
							if (attribute != null)
							{
								s = (Shortcut) Enum.Parse(typeof(Shortcut),attribute.InnerText);
							}
						
							resultN.Add(childn);
							MenuItem m = new MenuItem(expl+" ("+childn+")",new EventHandler(insertValidTag),s);
							contextMenu.MenuItems.Add(m);
						}
					}
				}
				if (this.activeTagPosition == 2)
				{
					XmlNode n = schema.SelectSingleNode("/xs:schema/xs:element[@name=\""+name+"\"]",nsmgr);
					if (n != null)
					{
						// Inside a tag, the menu lists the element's declared attributes instead.
						foreach (XmlNode c in n.SelectNodes(".//xs:attribute[@name]",nsmgr))
						{
							string att = c.SelectSingleNode("@name",nsmgr).InnerText;
							MenuItem m = new MenuItem(att,new EventHandler(insertValidAttribute));
							contextMenu.MenuItems.Add(m);
						}
					}
				}
				return resultN;
			}
			catch (Exception ex)
			{
				handleError(ex,"getAllowedNodes");
				return null;
			}
		}
		private ArrayList getAllowedAttributes(string name)
		{
			ArrayList result = new ArrayList();
			NameTable nt = new NameTable ();
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
			nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
			XmlNode n = schema.SelectSingleNode("/xs:schema/xs:element[@name=\""+name+"\"]",nsmgr);
			if (n!=null)
			{
				// Attribute names of the element, sorted, for inserting empty attributes with a
				// new tag.
				foreach (XmlNode c in n.SelectNodes(".//xs:attribute[@name]",nsmgr))
				{
					result.Add(c.SelectSingleNode("@name",nsmgr).InnerText);
				}
			}

			result.Sort();
			return result;
		}
		private int getNodeType(string name)
		{
			// Classifies an element for rendering and insertion, and caches the result: 1 for text
			// content, 3 for nillable inline empty elements, 0 for empty elements that end a line,
			// 2 for blocks with child elements, -1 if none applies. An undeclared name throws on
			// the null node.
			if (nodeTypes.Contains(name))
			{
				return (int) nodeTypes[name];
			}
			int result=-1;
			NameTable nt = new NameTable ();
			XmlNamespaceManager nsmgr = new XmlNamespaceManager(nt);
			nsmgr.AddNamespace("xs", "http://www.w3.org/2001/XMLSchema");
			XmlNode n = schema.SelectSingleNode("/xs:schema/xs:element[@name=\""+name+"\"]",nsmgr);
			// The order matters: a type attribute or simple content wins over nillable, which wins
			// over the child-element checks.
			if (n.SelectNodes("./@type",nsmgr).Count==1)
			{
				result =1;
			} 
			else if (n.SelectNodes("./xs:complexType/xs:simpleContent",nsmgr).Count == 1)
			{
				result = 1;
			}
			else if (n.SelectNodes("./@nillable",nsmgr).Count==1)
			{
				result = 3;
			} 		
			else if (n.SelectNodes("./xs:complexType//xs:element",nsmgr).Count==0)
			{
				result = 0;
			} 
			else if (n.SelectNodes("./xs:complexType//xs:element",nsmgr).Count>0)
			{
				result=2;
			}
			nodeTypes.Add(name,result);
			return result;
		}
		private void myWebBrowser_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
		{
			try
			{
				object noByRefParam = null;
				// Any navigation failure, such as no network, replaces the page with the local
				// help file.
				myWebBrowser.Navigate("file://"+path+"Html/LocalHelp.html",ref noByRefParam, ref noByRefParam, ref noByRefParam, ref noByRefParam);
			}
			catch (Exception ex)
			{
				handleError(ex,"myWebBrowser_Navigate");
			}
		}

		#region findActiveTag
		private void findActiveTag()
		{
				// Uses the caret position as the point to analyse.
				findActiveTag(transcriptieBox.SelectionStart);
		}
		private void findActiveTag(int pos)
		{
			try
			{
				// A '<' after the last '>' before pos means the caret is inside a tag (position
				// 2). For an opening or empty tag, pos moves past its '>' so that tag counts as
				// enclosing the caret.
				int cursorOpenRight = transcriptieBox.Text.Substring(0,pos).LastIndexOf('<');
				int cursorCloseRight = transcriptieBox.Text.Substring(0,pos).LastIndexOf('>');
				string tag = "";
				if (cursorOpenRight >cursorCloseRight)
				{
					activeTagPosition=2;
					int cursorClose = transcriptieBox.Text.Substring(pos).IndexOf('>');
					if (cursorClose >= 0) 
					{
						tag = transcriptieBox.Text.Substring(cursorOpenRight+1);
						tag = tag.Substring(0,tag.IndexOfAny(new char[]{' ','>','<'})+1);
						tag = System.Text.RegularExpressions.Regex.Replace(tag,"[^a-z]","",RegexOptions.IgnoreCase);
						if (transcriptieBox.Text[cursorOpenRight+1]!='/' || transcriptieBox.Text[pos+cursorClose-1]=='/')
						{
							pos = pos + cursorClose + 1;
						}
					}
				}
				else
				{
					activeTagPosition=1;
				}

				Regex r = new System.Text.RegularExpressions.Regex("<[^>]+>", RegexOptions.IgnoreCase);
				ArrayList al = new ArrayList();
				ArrayList match = new ArrayList();
				int open=-1;
				activeTag = "Transcriptie";
				// Tags before pos are scanned backwards with a depth counter that starts at -1. A
				// closing tag lowers it, an opening tag raises it, and an empty tag leaves it
				// alone. Reaching 0 means an unclosed opening tag, which is an enclosing element
				// that is stored before the counter resets.
				for (Match m = r.Match(transcriptieBox.Text.Substring(0,pos)); m.Success; m = m.NextMatch())
				{
					match.Add(m.Value);
				}
				for (int q = match.Count-1;q>=0;q--)
				{
					string val = (string) match[q];
					string name = System.Text.RegularExpressions.Regex.Replace(val,"[</>]","");
					if (name.IndexOf(" ")>=0) name = name.Substring(0,name.IndexOf(" "));
					if (val.IndexOf("</") >= 0)
					{
						open=open-1;
					}
					else if (val.IndexOf("/>")<0)
					{
						open = open+1;
					}
					// Back at -1 after a closed sibling with the same name as the last stored
					// element, that element's position counter goes up. This gives the positional
					// index in the XPath.
					if (open == -1 && al.Count>0)
					{
						// earlier closing tag Count
						TagCounter tc = (TagCounter) (al[al.Count-1]);
						if (tc.Name.Equals(name))
						{
							tc.Add();
						}
					}
					if (open == 0 || (al.Count ==0 && activeTagPosition==2 && name ==tag))
					{
						al.Add(new TagCounter(name,1));
						open = -1;
					}
				}

				activeXpath = "Transcriptie";
				// Builds the path from outermost to innermost. For "<p>a</p><p>b <Persoon>c" with
				// the caret at the end, the result is Transcriptie/p[2]/Persoon[1] and the active
				// tag is Persoon.
				for (int q = al.Count-1;q>=0;q--)
				{
					TagCounter til = (TagCounter) (al[q]);
					activeXpath = activeXpath+"/"+til.Name+"["+til.Count+"]";
					if (q == 0) 
					{
						activeTag = til.Name;
					}
				}
				
				al.Clear();
				match.Clear();

				// Finds the start of the active element and its length up to the end of the
				// closing tag. For "<Jaar>1650</Jaar>", "</Jaar" lies 9 characters after the start
				// plus one, and 9+4+4 = 17, the full length.
				activeTagSelection[0]=transcriptieBox.Text.Substring(0,pos).LastIndexOf("<"+activeTag);
				activeTagSelection[1]=transcriptieBox.Text.Substring(activeTagSelection[0]+1).IndexOf("</"+activeTag);
				if (activeTagSelection[1] == -1 )
				{
					// search for /> if no closing tag is found
					activeTagSelection[1] = transcriptieBox.Text.Substring(activeTagSelection[0]+1).IndexOf(activeTag+"/>")-1;
				}
				if (activeTagSelection[1] >= -1 )
				{
					activeTagSelection[1] = activeTagSelection[1]+activeTag.Length+4;
				}
			} 
			catch (Exception ex)
			{
				handleError(ex,"findActiveTag");
			}
		}
		#endregion
		private void transcriptieBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The right-click menu lists what the schema allows at the caret's active tag and
			// opens at the mouse point.
			if (e.Button == MouseButtons.Right)
			{
				Point p = new Point(e.X,e.Y);
				getAllowedNodes(activeTag);
				contextMenu.Show(this.transcriptieBox,p);
			}
		}

		private void insertValidTag(object sender, System.EventArgs e)
		{
			MenuItem m = (MenuItem) sender;
			// name should be inside brackets
			int a = m.Text.IndexOf("(");
			int b = m.Text.IndexOf(")");
			insertTag(m.Text.Substring(a+1,b-a-1),false);
		}
		private void insertMemory(object sender, System.EventArgs e)
		{
			MenuItem m = (MenuItem) sender;
			int a = m.Text.IndexOf(":");
			// The slot number is read from the item text before the colon; the snippet is stored
			// as RTF, so colours come along.
			int pos = int.Parse(m.Text.Substring(0,a));
			memory[pos] = transcriptieBox.SelectedRtf;
			string text = transcriptieBox.SelectedText;
			// The label shows the selection with tags and other non-word characters removed, at
			// most 15 characters plus "...", or "leeg" when nothing is left.
			text = Regex.Replace(text,@"\<[^\>]+\>","");
			text = Regex.Replace(text,@"[^\w0-9\ ]","");
			if (text.Length > 15)
			{
				text=text.Substring(0,15)+"...";
			}
			if (text == String.Empty)
			{
				text="leeg";
			}
			m.Text = pos+": "+text;
		}

		private void fromMemory(object sender, System.EventArgs e)
		{
			MenuItem m = (MenuItem) sender;
			int a = m.Text.IndexOf(":");
			int pos = int.Parse(m.Text.Substring(0,a));
			if (memory[pos] != null)
			{
				// Pasting goes through TextChanged, so an invalid snippet is undone by validation.
				// An empty slot does nothing.
				transcriptieBox.SelectedRtf=memory[pos];
			}
		}
		private void insertValidAttribute(object sender, System.EventArgs e)
		{
			MenuItem m = (MenuItem) sender;
			// Inserts ` name=""` right after "<tag" of the active element, colours it, and puts
			// the caret between the quotes. The inserted text is name length plus 4 characters,
			// and the caret lands at name length plus 3.
			transcriptieBox.Select(this.activeTagSelection[0]+activeTag.Length+1,0);
			transcriptieBox.SelectedText=" "+m.Text+"=\"\"";
			transcriptieBox.Select(this.activeTagSelection[0]+activeTag.Length+1, m.Text.Length+4);
			transcriptieBox.SelectionColor = Color.FromName(appState.myAttColor);
			transcriptieBox.Select(this.activeTagSelection[0]+activeTag.Length+1+m.Text.Length+3,0);
			if (!transcriptieBox.Focused)
			{
				transcriptieBox.Focus();
			}
		}
		private void insertTag(string tag, bool withAttributes)
		{
			try
			{
				// Runs only for editable folios when the schema allows the tag under the active
				// element. Each change of the text goes through validation, so an insertion the
				// schema rejects is undone.
				ArrayList nodes = getAllowedNodes(activeTag);
				if (!transcriptieBox.ReadOnly)
				{
					if (activeTag == "" || nodes.IndexOf(tag) >=0 )
					{
						changeSelectionWithoutEvent = true;
						int type = getNodeType(tag);
	
						// Spaces at both ends of the selection are left outside the new tag.
						while (transcriptieBox.SelectionLength>0 && transcriptieBox.SelectedText[transcriptieBox.SelectionLength-1].Equals(' '))
						{
							transcriptieBox.Select(transcriptieBox.SelectionStart,transcriptieBox.SelectionLength-1);
						}
						while (transcriptieBox.SelectionLength>0 && transcriptieBox.SelectedText[0].Equals(' '))
						{
							transcriptieBox.Select(transcriptieBox.SelectionStart+1,transcriptieBox.SelectionLength-1);
						}

						int beginPosition = transcriptieBox.SelectionStart;
						int endPosition = beginPosition+transcriptieBox.SelectionLength;
						if (colourEmptySelection) transcriptieBox.SelectionColor = ColorTranslator.FromHtml(appState.myFontColor);
						switch (type)
						{
							case 0:
								// Empty elements are inserted only at a bare caret, never around a
								// selection.
								if (beginPosition == endPosition)
								{
									transcriptieBox.SelectedText = "<"+tag+"/>\n";
									transcriptieBox.SelectionStart = beginPosition;
									transcriptieBox.SelectionLength = tag.Length+3;
									transcriptieBox.SelectionColor = Color.FromName(appState.myTagColor);
									transcriptieBox.SelectionStart = beginPosition+tag.Length+4;
								}
								break;
							case 1:
								// Wraps the selection and colours both tags. For "1650" at b with
								// Jaar, the opening tag is b to b+6 and the closing tag starts at
								// b+4+4+2 = b+10 with length 7.
								transcriptieBox.SelectedText = "<"+tag+">"+transcriptieBox.SelectedText+"</"+tag+">";
								transcriptieBox.SelectionStart = beginPosition;
								transcriptieBox.SelectionLength = tag.Length+2;
								transcriptieBox.SelectionColor = Color.FromName(appState.myTagColor);
								transcriptieBox.SelectionStart = endPosition+tag.Length+2;
								transcriptieBox.SelectionLength = tag.Length+3;
								transcriptieBox.SelectionColor = Color.FromName(appState.myTagColor);
								break;
							case 2:
								// Block elements wrap the selection on separate lines and indent
								// the content by 10.
								transcriptieBox.SelectedText = "<"+tag+">\n"+transcriptieBox.SelectedText+"\n</"+tag+">";
								transcriptieBox.SelectionStart = beginPosition;
								transcriptieBox.SelectionLength = tag.Length+2;
								transcriptieBox.SelectionColor = Color.FromName(appState.myTagColor);
								transcriptieBox.SelectionStart = beginPosition+tag.Length+3;
								transcriptieBox.SelectionLength = endPosition-beginPosition;
								transcriptieBox.SelectionIndent+=10;							
								transcriptieBox.SelectionStart = endPosition+tag.Length+3;
								transcriptieBox.SelectionLength = tag.Length+4;
								transcriptieBox.SelectionColor = Color.FromName(appState.myTagColor);
								break;
							case 3:
								if (beginPosition == endPosition)
								{
									transcriptieBox.SelectedText = "<"+tag+"/>";
									transcriptieBox.SelectionStart = beginPosition;
									transcriptieBox.SelectionLength = tag.Length+3;
									transcriptieBox.SelectionColor = Color.FromName(appState.myTagColor);
									transcriptieBox.SelectionStart = beginPosition+tag.Length+3;
								}
								break;
						}
						if (withAttributes)
						{
							ArrayList attributes = getAllowedAttributes(tag);
							if (attributes.Count>0) 
							{
								int pos = beginPosition+tag.Length+1;
								foreach (string at in attributes)
								{
									transcriptieBox.Select(pos,0);
									transcriptieBox.SelectedText=" "+at+"=\"\"";
									transcriptieBox.Select(pos, at.Length+4);
									transcriptieBox.SelectionColor = Color.FromName(appState.myAttColor);
									pos = pos+at.Length+4;
								}
								// The caret is placed before the next '<' after the inserted
								// attributes.
								pos = pos+transcriptieBox.Text.Substring(pos).IndexOf('<');
								transcriptieBox.SelectionStart=pos;						
							}
						}
						changeSelectionWithoutEvent=false;
						transcriptieBox.SelectionLength=0;
						if (colourEmptySelection) transcriptieBox.SelectionColor = ColorTranslator.FromHtml(appState.myFontColor);
						// Stored so that a later re-render by showText puts the caret back where
						// the tag was inserted.
						oldPos2=beginPosition;
						if (!transcriptieBox.Focused)
						{
							transcriptieBox.Focus();
						}
					}
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"insertTag");
			}
		}


		private void transcriptieBox_SelectionChanged(object sender, System.EventArgs e)
		{
			try
			{
				if (!initMode)
				{
					// Remembers the caret for re-renders, updates the active tag unless insertTag
					// is moving the selection, and scrolls the preview in proportion: a caret at
					// 500 of 1000 characters scrolls to half the scrollable height.
					oldPos2 = transcriptieBox.SelectionStart;
					if (!changeSelectionWithoutEvent)
					{
						findActiveTag();
					}
					mshtml.IHTMLDocument2 doc =(mshtml.IHTMLDocument2) myWebBrowser.Document;
					if (doc != null) 
					{
						mshtml.IHTMLWindow2 window = doc.parentWindow;
						window.execScript("scrollTo(0,(document.body.scrollHeight-document.body.clientHeight)*"+transcriptieBox.SelectionStart+"/"+transcriptieBox.TextLength+");","javascript");
					}

				}
			}
			catch (Exception ex)
			{
				handleError(ex,"transcriptieBox_SelectionChanged");
			}

		}

		#region autoSuggest
		
		#region transcriptieBox_KeyUp: autoSuggest
		private void transcriptieBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				if (appState.autoCompletion)	
				{
					// Suggestions are offered only for plain letters typed in element content,
					// after TextChanged has already stored the edit.
					if (activeTagPosition==1 &&  e.KeyValue >= (int) Keys.A && e.KeyValue <= (int) Keys.Z && !e.Control && !e.Alt && !e.Shift)
					{
						statusBar.Text ="";
						string textBeforeCaret = transcriptieBox.Text.Substring(0,transcriptieBox.SelectionStart);
						// The stored node that the caret is in is found through activeXpath; its
						// text is reduced to letters, digits and spaces.
						XmlNode node = this.activeFolio.SelectSingleNode(activeXpath);
						string nodeText = System.Text.RegularExpressions.Regex.Replace(node.InnerXml,@"[^a-z0-9 ]","",RegexOptions.IgnoreCase);
						// Needs at least three letters just before the caret as the search term.
						Regex r = new System.Text.RegularExpressions.Regex("[a-z]{3,100}$", RegexOptions.IgnoreCase);
						Match m = r.Match(textBeforeCaret);
						if (m.Success)
						{

							string term =m.Value.ToLower();
							// Suggests only when the term is the last word stored in the element,
							// so typing in the middle of text is left alone.
							if (nodeText.Substring(nodeText.LastIndexOf(m.Value)).Replace(m.Value,"").Trim()==string.Empty)
							{
								// Every text of an element with the same name anywhere in the
								// archive that contains the term, compared in lowercase, is a
								// candidate.
								XmlNodeList nl = archieven.SelectNodes("//"+activeTag+"/text()[contains(translate(.,'"+capChars+"','"+smallChars+"'),'"+term+"')]");

								int best=0;
								ArrayList suggestions = new ArrayList();
								foreach (XmlNode child in nl)
								{
									string completeText = System.Text.RegularExpressions.Regex.Replace(child.InnerText,@"[^a-z0-9 ]","",RegexOptions.IgnoreCase);
									int pos = completeText.ToLower().IndexOf(term);
									if (pos >= 0)
									{
										string preceding = completeText.Substring(0,pos+term.Length);
										// The term must start a word in the candidate. The words
										// that follow it are kept for the candidates with the
										// highest similarity; ties are kept together.
										if (pos == 0 || preceding[pos-1]==' ' || preceding[pos-1]=='>')
										{
											int similarity = getSimilarity(nodeText,preceding,node,child);
											string suggestion = completeText.Substring(pos+term.Length);
											if (similarity>best)
											{
												best =similarity;
												suggestions.Clear();
												suggestions.Add(Regex.Split(suggestion,@"[\s]+"));
											}
											else if (similarity == best)
											{
												suggestions.Add(Regex.Split(suggestion,@"[\s]+"));
											}
										}
									}
								}

								statusBar.Text = statusBar.Text +"Current tag: "+activeTag+", "+nl.Count+" hits, "+suggestions.Count+" suggestions, maximum similarity="+best;
								string pred = bestSuggestion(suggestions);
								if (pred != string.Empty)
								{
									// The completion is inserted and left selected, so the next
									// letter typed replaces it.
									transcriptieBox.SelectedText=pred;
									transcriptieBox.SelectionStart = transcriptieBox.SelectionStart-pred.Length;
									transcriptieBox.SelectionLength = pred.Length;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"transcriptieBox_KeyUp");
			}
		}
		#endregion
		private void showHtml()
		{
			try
			{
				// Runs on the preview thread, and only with the preview option on and a folio
				// loaded.
				if (appState != null && appState.showHtml && !initMode && activeFolio != null)
				{
					// create xslt for html
					if (xsltHtml == null)
					{
						xsltHtml = new XslTransform();
						xsltHtml.Load(path+"Xsl/Enrich.xslt");
					}
					MemoryStream memstream = new MemoryStream();
					XmlDocument document = new XmlDocument();
					if (activeFolio.SelectSingleNode("Transcriptie")!=null)
					{
						String line = activeFolio.SelectSingleNode("Transcriptie").OuterXml;
						document.LoadXml(line);
						xsltHtml.Transform(document,null,memstream);
						memstream.Position = 0;
						string line2 = new UTF8Encoding().GetString(memstream.ToArray());

						string[] tags = new string[]{"Persoon","Plaats","Jaar","Trefwoord"};
						foreach (string t in tags)
						{
							// The four annotation elements become spans with the element name as
							// class, so the page's styles can mark them.
							line2 = line2.Replace("<"+t,"<span class=\""+t+"\"");
							line2 = line2.Replace("</"+t,"</span");
						}

						memstream.Close();
						if (myWebBrowser.Document != null)
						{
							mshtml.IHTMLDocument2 doc =(mshtml.IHTMLDocument2) myWebBrowser.Document;
							if (doc.body != null)
							{
								doc.body.innerHTML = line2;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"showHtml");
			}

		}
		private string bestSuggestion(ArrayList suggestions)
		{
			Hashtable result = new Hashtable();
			int index=0;
			ArrayList overall = new ArrayList();
			string best="";
			int threshholdperc = appState.thresholdPercentage;
			int threshhold = appState.thresholdTotal;
			int last=-1;
			bool found = true;
			// Chooses the completion word by word. At each position, only candidates that agree
			// with the words chosen so far count (".." matches anything), and the most frequent
			// word wins when its share exceeds thresholdPercentage. The loop ends once no
			// candidate has a word at that position.
			while (found)
			{
				int subbest = 0;
				int total=0;
				best = "";
				found = false;
				foreach (string[] s in suggestions)
				{
					if (index < s.Length)
					{
						found = true;
						bool same=true;
						for (int q=0; q<index;q++)
						{
							if (s[q]!=(string) overall[q] && (string) overall[q]!="..")
							{
								same=false;
							}
						}
						if (same)
						{
							total++;
							if (result[index+"_"+s[index]]==null)
							{
								result[index+"_"+s[index]]=0;
							}
							int score = (int) result[index+"_"+s[index]];
							score++;
							result[index+"_"+s[index]]=score;
							if (score>subbest)
							{
								subbest=score;
								best=s[index];
							}
						}	
					}
				}
				statusBar.Text = statusBar.Text+" "+subbest + "/" + total+",";
				// Fewer agreeing candidates than thresholdTotal after the first word adds "",
				// which no later word matches, so nothing beyond this point can be accepted.
				if (total < threshhold && index>0) 
				{
					overall.Add("");
					// too few results
				}
				else if (subbest*100 > threshholdperc*total)
				{
					// best word found, divides threshhold%
					last = index;
					// A winning word moves the end of the completion to this position. For
					// example, with candidates [koop,van], [koop,aan] and [koopt] at 50%, "koop"
					// wins with 2 of 3, the next position ties 1 of 2, and the result is "koop".
					overall.Add(best);
				}
				else
				{
					// no best result
					overall.Add("..");
				}
				index++;
			}
			result.Clear();
			string line ="";
			for (int q=0;q<=last;q++)
			{
				string word = (string) overall[q];
				// An empty first word means the candidate text had a space right after the term,
				// so the completion starts with a space; a lone space is returned as empty.
				if (line == "" && word=="") 
				{
					line = line+" ";
				}
				if (line.Trim()!="" && word!="")
				{
					line=line+" ";
				}
				line = line+word;
			}
			if (line==" ") line="";
			return line;
		}
		private int getSimilarity (string s1, string s2, XmlNode n1, XmlNode n2)
		{
			// Text of the element being typed in scores -1, so it never suggests itself.
			if (n1.Equals(n2.ParentNode))
			{
				return -1;
			}
			int charBonus = appState.bonusForSimilarPrecedingCharacter;
			int siblingBonus = appState.bonusForSimilarPrecedingTags;
			int contextBonus = appState.bonusForSimilarContextElement;
			int contextCounter = appState.maxSearchDepth;
			s1 = Regex.Replace(s1.Substring(s1.LastIndexOf('>')+1),@"[\s]+"," ").Trim().ToLower();
			s2 = Regex.Replace(s2.Substring(s2.LastIndexOf('>')+1),@"[\s]+"," ").Trim().ToLower();
			int l1=s1.Length-1;
			int l2=s2.Length-1;
			int t=0;
			// Counts the characters shared at the end of the text before and including the term,
			// compared after the last '>' in lowercase with collapsed whitespace. "zoon van" and
			// "dochter van" share 4; fully equal texts get 2 extra.
			while (l1-t >= 0 && l2-t >=0 && s1[l1-t]==s2[l2-t]) {t++;}
			if (t>0 && t==l1+1 && t==l2+1) {t=t+2;}
			t=t*charBonus;
			
			XmlNodeList c1 = n1.SelectNodes("*");
			XmlNodeList c2 = n2.SelectNodes("preceding-sibling::*");
			int i=0;
			// When the current element has as many child elements as the candidate has preceding
			// sibling elements, each same name at the same position adds the sibling bonus.
			if (c1.Count == c2.Count)
			{
				for(;i<c1.Count&&i<c2.Count;i++)
				{
					if (c1[i].Name==c2[i].Name)
					{
						t=t+siblingBonus;
					}
				}
			}
			XmlNodeList a1 = n1.SelectNodes("ancestor::*");
			XmlNodeList a2 = n2.SelectNodes("ancestor::*");
			// Ancestors are compared from the second level down, up to maxSearchDepth levels; each
			// shared node, such as the same archive or inventory, adds the context bonus.
			i=1;
			while (i<a1.Count && i<a2.Count && i<=contextCounter && a1[i].Equals(a2[i]))
			{
				i++;
				t=t+contextBonus;
			}
			return t;
		}
		#endregion

		private void importItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				openFileDialog.Filter = "Text files (*.txt)|*.txt|XML files (*.xml)|*.xml";
				if (openFileDialog.ShowDialog() == DialogResult.OK) 
				{
					string file = openFileDialog.FileName;
					// Read the file as one string.
					System.IO.StreamReader myFile = System.IO.File.OpenText(file); 
					String line = myFile.ReadToEnd();
					myFile.Close();
					// build intermezzo xml fragment in xml
					
					string intermezzo = "<Archieven><Transcribenten/>"+line+"</Archieven>";
					// first try to open as xml:
					Validate(intermezzo);
					XmlDocument output = new XmlDocument();
					output.XmlResolver = null;
					if (ValidationError)
					{
						// try to open as text with link to current folio
						// correct incorrectly interpreted characters like &
						line = line.Replace("&","&amp;");
						line = line.Replace("&amp;amp;","&amp;");
						line =Regex.Replace(line, @"\r*\n\r*\n[\r\n]*", @"</p><p>");
						line = Regex.Replace(line, @"[\r\n]+", @"<br/>");
						// Plain text gets a new archive named after the file, with one inventory
						// and one folio numbered 001 that has no transcriber.
						string begin="<Archieven><Transcribenten/><Archief><Naam>Archief "+file+"</Naam><Omschrijving></Omschrijving><Inventaris><Nummer>1</Nummer><Datum></Datum><Naam></Naam><Omschrijving>Inventaris</Omschrijving><Folio Nummer=\"001\" Transcriptie=\"\" Controle=\"\"><Transcriptie><p>";
						string end="</p></Transcriptie></Folio></Inventaris></Archief></Archieven>";
						intermezzo = begin+line+end;

						output.LoadXml(intermezzo);
						statusBar.Text="Loaded "+file+" as text.";
					} 
					else
					{
						output.LoadXml(intermezzo);
						statusBar.Text="Loaded "+file+" as XML.";
					}
					// parse existing archieven
					Parse(archieven.SelectSingleNode("/Archieven"));
					statusBar.Text="Parsed existing archives.";
					// analyze new archives
					Analyze(output.SelectSingleNode("/Archieven"));
					string newstring = output.InnerXml;
					// converts &gt; to >
					newstring = newstring.Replace("&gt;",">");
					newstring = newstring.Replace("&lt;","<");
					output.InnerXml = newstring;
					output.DocumentElement.RemoveChild(output.SelectSingleNode("/Archieven/Transcribenten"));
					// The imported archives are appended as XML text, which re-parses the whole
					// archive. The lists are then rebuilt for the current transcriber.
					archieven.SelectSingleNode("/Archieven").InnerXml = archieven.SelectSingleNode("/Archieven").InnerXml +  output.SelectSingleNode("/Archieven").InnerXml; 
					statusBar.Text="Analyzed "+file+" and added to archives.";
					transcribentBox_SelectedIndexChanged(transcribentBox,null);
				}
				changedTranscriptie= true;

			} 
			catch (Exception ex)
			{
				handleError(ex,"importItem_Click");
			} 

		}

		private void Analyze(XmlNode node)
		{
			// Tagging is applied only to text that sits directly in a p element.
			switch (node.NodeType)
			{
				case XmlNodeType.Element:
					foreach(XmlNode child in node.ChildNodes)
					{
						Analyze(child);
					}
					break;
				case XmlNodeType.Text :
					if (node.ParentNode.LocalName == "p")
					{
						AnalyzeText(node);// text directly in a p; tags already there stay as they are
					}
					break;
			}
		}

		private void AnalyzeText(XmlNode node)
		{
			string result = "";
			string buffer = "";
			string previous="";
			string deferred="";
			char deferredChar=' ';
			string found="";
			string allText = node.InnerText+" ";
			string[] chosenTags;
			SuggestionForm sf;
			foreach (char c in allText)
			{
				// Letters, square brackets and hyphens form a word; any other character ends the
				// word and is copied as a separator.
				if(Regex.Match(c.ToString(),"[a-z\\[\\]\\-]",RegexOptions.IgnoreCase).Success)
				{
					buffer = buffer+c;
				}
				else
				{
					found = findBestTag(buffer);
					// An unknown word of two or more characters asks the user for an element,
					// unless suggestions were stopped; the choice is learned at once through
					// ParseWord.
					if (doSuggestions && found=="" && buffer.Length>1)
					{
						chosenTags = new string[elementTable.Count];
						elementTable.Keys.CopyTo(chosenTags,0);
						chosenTags = Array.FindAll(chosenTags, t => t != "_all");
						sf = new SuggestionForm(buffer,chosenTags,node.ParentNode.LocalName,node.InnerText);
						if (sf.ShowDialog()==DialogResult.OK)
						{
							found = sf.suggestedElement;
							if (sf.stopSuggestions) {doSuggestions = false;}
						}
					}
					if (found == null) {found="";}
					if (found != "") 
					{
						ParseWord(buffer,found);
					}
					// Consecutive words with the same tag are joined into one element. The
					// separator after the last word is held back in deferredChar, so the closing
					// tag comes before it: "te Deventer in" with Deventer as Plaats becomes "te
					// <Plaats>Deventer</Plaats> in ".
					if (found!= previous && previous!="" && previous != node.ParentNode.LocalName)
					{
						result = result+deferred+"</"+previous+">"+deferredChar;
					}
					if (found != previous && found!="" && found != node.ParentNode.LocalName)
					{
						deferred="";
						result = result+"<"+found+">";
					}
					if (found == node.ParentNode.LocalName)
					{
						result = result+buffer+c;
					}
					else if (found == "")
					{
						result = result+buffer+c;
					}
					else if (found == previous)
					{
						deferred =deferred+deferredChar+buffer;
					}
					else
					{
						deferred = deferred+buffer;
					}
					previous = found;
					deferredChar=c;
					buffer = "";
				}
			}
			if (previous!="" && previous != node.ParentNode.LocalName)
			{
				result = result+deferred+"</"+previous+">"+deferredChar;
			}
			// Setting InnerText escapes the tags; importItem_Click turns them back into markup.
			node.InnerText=result;

		}
		private string findBestTag(string word)
		{
			// calculate score for all known elements, return best candidate
			word=Regex.Replace(word,@"[^a-z]","",RegexOptions.IgnoreCase);
			string best = "";
			if (word.Length > 1)
			{
				double maxS = 0d;
				if (wordTable[word.ToLower()]!=null)
				{
					int overall = (int) elementTable["_all"];
					int wI = (int) wordTable[word.ToLower()];
					foreach(string childName in elementTable.Keys)
					{
						int crossI = 0;
						if (crossTable[word.ToLower()+"@"+childName]!=null)
						{
							crossI = (int)crossTable[word.ToLower()+"@"+childName]; 
						}
						int cI = (int) elementTable[childName];
						// Log odds of the word belonging to the element: cross*(all-c) against
						// c*(w-cross). With all 1000, an element with 100 words, and a word seen
						// 10 times, 8 of them in that element, the score is ln(7200/200), about
						// 3.6. Only scores above 0 are chosen.
						double score = Math.Log(crossI*(overall-cI))-Math.Log(cI*(wI-crossI));
						// A word never seen in an element scores negative infinity, and "_all"
						// does too because all-c is 0. A word seen only in one element scores
						// positive infinity and wins.
						if (score > maxS)
						{						
							maxS=score;
							best=childName;
						}
					}
				}
			}
			return best;
		}
		#region parse
		private void Parse(XmlNode node)
		{
			switch (node.NodeType)
			{
				case XmlNodeType.Element:
					foreach(XmlNode child in node.ChildNodes)
					{
						Parse(child);
					}
					break;
				case XmlNodeType.Text :
					// Counts words of every text node inside a Transcriptie, under the name of its
					// direct parent element.
					if (node.SelectSingleNode("ancestor::Transcriptie")!=null)
					{
						ParseText(node);// works only for one-level trees
					}
					break;
			}
		}
		private void ParseText(XmlNode node)
		{
			string parentNode = node.ParentNode.LocalName;
			// Punctuation is removed and the text lowercased; only words longer than one character
			// are counted.
			string text = Regex.Replace(node.InnerText.Trim(),@"[^\w\s]","").ToLower();
			string[] words = Regex.Split(text,@"\s+");
			if (elementTable[parentNode]==null)
			{
				elementTable[parentNode] = 0;
			}
			if (elementTable["_all"]==null)
			{
				elementTable["_all"] = 0;
			}
			foreach (string w in words)
			{
				// ignore possible false elements
				if (w.Length>1)
				{				
					if (wordTable[w]==null) 
					{
						wordTable[w] = 0;
					} 
					if (crossTable[w+"@"+parentNode]==null)
					{
						crossTable[w+"@"+parentNode] = 0;
					}
				
					wordTable[w] = (int) wordTable[w]+1;
					crossTable[w+"@"+parentNode]= (int) crossTable[w+"@"+parentNode]+1;
					// elementTable counts words per element, not elements, and "_all" is the sum
					// over all elements.
					elementTable[parentNode] = (int) elementTable[parentNode]+1;
					elementTable["_all"] = (int) elementTable["_all"]+1;
				}
			}
		}
		
		private void ParseWord(string word, string element)
		{
			try
			{
				// Counts one user-chosen word under the chosen element, in the same way as
				// ParseText, so later words in the same import can use it.
				string parentNode = element;
				word = Regex.Replace(word.Trim(),@"[^\w]","").ToLower();
				if (word.Length > 1)
				{
					if (elementTable[parentNode]==null)
					{
						elementTable[parentNode] = 0;
					}
					if (elementTable["_all"]==null)
					{
						elementTable["_all"] = 0;
					}
				
					if (wordTable[word]==null) 
					{
						wordTable[word] = 0;
					} 
					if (crossTable[word+"@"+parentNode]==null)
					{
						crossTable[word+"@"+parentNode] = 0;
					}
				
					wordTable[word] = (int) wordTable[word]+1;
					crossTable[word+"@"+parentNode]= (int) crossTable[word+"@"+parentNode]+1;
					elementTable[parentNode] = (int) elementTable[parentNode]+1;
					elementTable["_all"] = (int) elementTable["_all"]+1;
				}
			} 
			catch (Exception ex)
			{
				throw new Exception("Error for word '"+word+"' in element '"+element+"'",ex);
			}
		}
		#endregion
		#region normItem
		private void normItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Each click starts a new thread; Normalize disables the menu item while it runs.
				Thread normThread = new Thread(new ThreadStart(Normalize));
				normThread.Priority = ThreadPriority.BelowNormal;
				normThread.Start();
			}
			catch(Exception ex)
			{
				handleError(ex,"normItem_Click");
			}
		}
		private void Normalize()
		{
			string name = "Groups";
			// the controls and the archives belong to the main window's thread: the work runs on a copy
			XmlDocument copy = null;
			// Invoke blocks until the UI thread has made the copy, so the copy is ready before the
			// long work starts.
			Invoke(new MethodInvoker(delegate { normItem.Enabled = false; copy = (XmlDocument) archieven.Clone(); }));
			MessageBox.Show("Ik start nu een achtergrondproces voor het vinden van normnamen.\nU kunt ondertussen gewoon doorwerken.\nDit kan meer dan 10 minuten duren.\nSluit echter het programma niet af voordat u de resultaten van de groepering ziet in een browser.","Normnamen vinden",MessageBoxButtons.OK,MessageBoxIcon.Information);
			Ontology ontology = new Ontology();
			ontology.CreateFrom(copy, appState.Threshold);
			ontology.Save(path+"Xml/"+name+".xml");
			Invoke(new MethodInvoker(delegate { statusBar.Text = ontology.Summary(); }));
			XslTransform xslt = new XslTransform();
			xslt.Load(path+"Xsl/"+name+".xslt");
			xslt.Transform(path+"Xml/"+name+".xml", path+"Html/"+name+".html");
			openPage(path+"Html/"+name+".html");
			Invoke(new MethodInvoker(delegate { normItem.Enabled = true; }));
		}
		#endregion
		#region checknormItem
		private void checknormItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				Thread normThread = new Thread(new ThreadStart(AddNorm));
				normThread.Priority = ThreadPriority.Normal;
				normThread.Start();
			}
			catch(Exception ex)
			{
				handleError(ex,"checknormItem_Click");
			}
		}
		private void AddNorm()
		{
			// as in Normalize: the controls on the main window's thread, the work on a copy of the archives
			XmlDocument copy = null;
			Invoke(new MethodInvoker(delegate { statusBar.Text = "Bezig met toevoegen normaalvormen..."; checknormItem.Enabled = false; copy = (XmlDocument) archieven.Clone(); }));
			// Results go to GroupsChecked_new.xml; the ontology file loaded at startup is left as
			// it is.
			checkedOntology.Parse(copy, appState.Threshold);
			checkedOntology.Save(path+"Xml/GroupsChecked_new.xml");
			Invoke(new MethodInvoker(delegate { statusBar.Text = "Gereed met toevoegen normaalvormen..."; checknormItem.Enabled = true; }));
		}
		public void ShowStatus(string text)
		{
			statusBar.Text = text;
		}
		#endregion



		private void transcriptieBox_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				updateTranscriptie();

				// Each change stores the edit and starts a preview refresh. An edit made while a
				// refresh is still running starts none, so the preview shows it only after a later
				// change.
				if (xsltThread == null || !xsltThread.IsAlive)
				{
					xsltThread = new Thread(new ThreadStart(showHtml));
					xsltThread.Priority = ThreadPriority.BelowNormal;
					xsltThread.Start();
				}
			}
			catch (Exception ex)
			{
				handleError(ex,"transcriptieBox_TextChanged");
			}
		}

		private void replaceItem_Click(object sender, System.EventArgs e)
		{
			// A selection becomes the search text and clears the replacement; otherwise the last
			// strings are offered.
			if (transcriptieBox.SelectedText!=String.Empty)
			{
				fromString=transcriptieBox.SelectedText;
				toString=String.Empty;
			}
			ReplaceForm rf = new ReplaceForm(fromString,toString);
			if (rf.ShowDialog()==DialogResult.OK && activeFolio != null)
			{
				toString=rf.toString;
				fromString=rf.fromString;
				// Replaces every case-insensitive literal match. $ is doubled so the replacement
				// is taken literally: "$5" gives "$5". Setting Text goes through validation, and
				// showText then restores the colours.
				transcriptieBox.Text= System.Text.RegularExpressions.Regex.Replace(transcriptieBox.Text,Regex.Escape(rf.fromString),rf.toString.Replace("$","$$"),RegexOptions.IgnoreCase);
				showText(activeFolio);
			}

		}

	}				   
}
