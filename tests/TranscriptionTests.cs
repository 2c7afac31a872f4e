/*
 * Tests that run the main window through a transcriber's work: restarting, adding transcribers,
 * scans and tag colours, editing and validation, read-only rules, check mode, inserting tags,
 * auto-completion, memory slots, navigation and zoom, settings, import and exit. Each test opens
 * the window with StartFormTests.OpenFolio or Ui.Start and sets up answers to expected dialogs
 * ahead of time. It then drives menu items and controls, or calls handlers by name, and checks the
 * controls, the folio's XML or the saved files. Timers from Ui.AnswerAll answer every message and
 * record its text, so an empty record shows that no message appeared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Transcribent.Tests
{
	/// <summary>
	/// The jobs of a transcriber, run through the main window as a person would.
	/// </summary>
	public class TranscriptionTests
	{
		/// <summary>
		/// Indexes count within the first inventory: 0 is folio 001 and 1 is folio 002.
		/// </summary>
		static StartForm Open(int folio = 0)
		{
			return StartFormTests.OpenFolio(folio);
		}

		static void Click(StartForm form, string item)
		{
			Ui.Get<MenuItem>(form, item).PerformClick();
			// Pumps messages so the work started by the menu item is done before the test checks
			// anything.
			Application.DoEvents();
		}

		[Fact]
		public void RestartSelectsTheLastTranscriberAndFolio()
		{
			// Closing after opening folio 002 must store the selection. The fresh window from
			// Ui.Show should restore Anna Bakker, the archive and folio 002 with its text.
			StartForm form = Open(1);
			Ui.Close(form);
			form = Ui.Show();
			Assert.Equal("Anna Bakker", Ui.Get<ComboBox>(form, "transcribentBox").SelectedItem);
			Assert.Equal("Oud archief Zoëlen", Ui.Get<ComboBox>(form, "archiefBox").SelectedItem);
			Assert.Equal("002", Ui.Get<ComboBox>(form, "folioBox").SelectedItem);
			Assert.Contains("Door", Ui.Box(form).Text);
			Ui.Close(form);
		}

		[Fact]
		public void NameTypedInTheTranscriberBoxIsAddedAsTranscriber()
		{
			StartForm form = Ui.Start(StartFormTests.Archive);
			ComboBox names = Ui.Get<ComboBox>(form, "transcribentBox");
			// The lowercase letters and double space must become "Els Van Dam". The answers Yes
			// and then OK are prepared for the messages shown while the name is added.
			names.Text = "els  van dam";
			Ui.AnswerMessage(DialogResult.Yes, DialogResult.OK);
			// Moving the mouse out of the box is what adds the typed name and selects it, with EVD
			// as the code made from its initials.
			Ui.Call(form, "transcribentBox_MouseLeave", names, EventArgs.Empty);
			Assert.Equal("Els Van Dam", names.SelectedItem);
			Assert.Equal("EVD", Ui.Get<string>(form, "transcribentCode"));
			Ui.Close(form);
		}

		[Fact]
		public void FolioOfASubShowsItsScanAndColouredTags()
		{
			// A 40 by 60 image saved as scan.png, the Locatie of folio 1r, so its width proves the
			// scan was loaded.
			using (Bitmap scan = new Bitmap(40, 60)) scan.Save(Ui.Folder + "scan.png");
			List<string> asked = new List<string>();
			// Every message gets OK and its text recorded. Moving between the two folios must show
			// no message at all.
			Timer answers = Ui.AnswerAll(DialogResult.OK, asked);
			StartForm form = Open(0);
			Ui.Get<ComboBox>(form, "inventarisBox").SelectedIndex = 1;
			Ui.Get<ComboBox>(form, "subBox").SelectedIndex = 0;
			Ui.Get<ComboBox>(form, "folioBox").SelectedIndex = 0;
			Assert.Equal(40, Ui.Get<PictureBox>(form, "pictureBox").Image.Width);
			Ui.Get<ComboBox>(form, "inventarisBox").SelectedIndex = 0;
			Ui.Get<ComboBox>(form, "folioBox").SelectedIndex = 0;
			RichTextBox box = Ui.Box(form);
			// The tag's own characters are coloured Tomato, while the text between tags stays
			// black.
			box.Select(box.Text.IndexOf("<Persoon>"), 1);
			Assert.Equal(Color.Tomato.ToArgb(), box.SelectionColor.ToArgb());
			box.Select(box.Text.IndexOf("Hendrick"), 1);
			Assert.Equal(Color.Black.ToArgb(), box.SelectionColor.ToArgb());
			// text that XML escapes is shown escaped, and opening the folio keeps it
			Assert.Contains("</Plaats> &amp; Gendringen", box.Text);
			Assert.Contains("</Plaats> &amp; Gendringen", Ui.Folio(form).SelectSingleNode("Transcriptie/p[2]").InnerXml);
			answers.Stop();
			Assert.Empty(asked);
			Ui.Close(form);
		}

		[Fact]
		public void ValidEditIsWrittenAndInvalidEditIsRefused()
		{
			StartForm form = Open(0);
			RichTextBox box = Ui.Box(form);
			// Replacing the box's text triggers validation. A valid change is written into the
			// folio at once, with AB as transcriber and a Gewijzigd stamp starting with the
			// current date and hour.
			box.Text = box.Text.Replace("Eerst", "Eerste");
			Assert.Equal("Eerste", Ui.Folio(form).SelectSingleNode("Transcriptie/p[1]").InnerText.Trim());
			Assert.Equal("AB", Ui.Folio(form).Attributes["Transcriptie"].Value);
			Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd HH:"), Ui.Folio(form).Attributes["Gewijzigd"].Value);
			bool refused = false;
			Ui.Answer(f => f.Text == "Error", f => { refused = true; f.DialogResult = DialogResult.OK; });
			// Dorp is refused, so the Error dialog appears, the folio keeps its Plaats and the box
			// gets its old tags back.
			box.Text = box.Text.Replace("<Plaats>", "<Dorp>").Replace("</Plaats>", "</Dorp>");
			Assert.True(refused);
			Assert.Equal("Varsseveld", Ui.Folio(form).SelectSingleNode("Transcriptie/p[2]/Plaats").InnerText);
			Assert.Contains("<Plaats>", box.Text);
			Ui.Close(form, DialogResult.No);
		}

		[Fact]
		public void TypingAtTheStartOfAParagraphKeepsEveryLetterInOneColour()
		{
			StartForm form = Open(0);
			RichTextBox box = Ui.Box(form);
			List<string> asked = new List<string>();
			Timer answers = Ui.AnswerAll(DialogResult.OK, asked);
			// Position 3 is right after the opening "<p>", before the line break that precedes
			// Eerst.
			box.Select(3, 0);
			Ui.Type(box, "Anno ");
			answers.Stop();
			Assert.Empty(asked);
			// The typed text lands in front of the paragraph's line break, so the paragraph starts
			// with "Anno \nEerst".
			Assert.StartsWith("Anno \nEerst", Ui.Folio(form).SelectSingleNode("Transcriptie/p[1]").InnerText);
			// not every second letter in the colour of the tags
			Assert.Single(Enumerable.Range(3, 5).Select(i => { box.Select(i, 1); return box.SelectionColor; }).Distinct());
			Ui.Close(form, DialogResult.No);
		}

		[Fact]
		public void FolioOfAnotherTranscriberOrACheckedOneIsReadOnly()
		{
			StartForm form = Open(1);
			// Folio 002 belongs to CD while AB is selected, so its box is read-only and its label
			// names CD.
			Assert.True(Ui.Box(form).ReadOnly);
			Assert.Contains("door CD", Ui.Get<Label>(form, "transcriptieLabel").Text);
			Ui.Get<ComboBox>(form, "folioBox").SelectedIndex = 0;
			Assert.False(Ui.Box(form).ReadOnly);
			// In check mode folio 003, which AB has already checked, is read-only too.
			form.appState.Controle = true;
			Ui.Get<ComboBox>(form, "folioBox").SelectedIndex = 2;
			Assert.True(Ui.Box(form).ReadOnly);
			Assert.Contains("Wijzigingen niet toegestaan", Ui.Get<Label>(form, "transcriptieLabel").Text);
			// an empty folio opened after it takes its own codes, and viewing it changes nothing
			Ui.Get<ComboBox>(form, "inventarisBox").SelectedIndex = 1;
			Ui.Get<ComboBox>(form, "subBox").SelectedIndex = 0;
			Ui.Get<ComboBox>(form, "folioBox").SelectedIndex = 0;
			Assert.False(Ui.Box(form).ReadOnly);
			Assert.Equal("Transcriptie:", Ui.Get<Label>(form, "transcriptieLabel").Text);
			// No Gewijzigd attribute and a false changedTranscriptie show that opening the empty
			// folio wrote nothing back.
			Assert.Null(Ui.Folio(form).Attributes["Gewijzigd"]);
			Assert.False(Ui.Get<bool>(form, "changedTranscriptie"));
			Ui.Close(form);
		}

		[Fact]
		public void ControleModeChecksAFolioOfAnother()
		{
			StartForm form = Open(1);
			form.appState.Controle = true;
			CheckBox check = Ui.Get<CheckBox>(form, "checkBox");
			check.Checked = true;
			// The handler is called directly after setting Checked, as a click would do. Checking
			// writes AB into Controle and locks the box; unchecking empties Controle and unlocks
			// it.
			Ui.Call(form, "checkBox_Click", check, EventArgs.Empty);
			Assert.Equal("AB", Ui.Folio(form).Attributes["Controle"].Value);
			Assert.True(Ui.Box(form).ReadOnly);
			check.Checked = false;
			Ui.Call(form, "checkBox_Click", check, EventArgs.Empty);
			Assert.Equal("", Ui.Folio(form).Attributes["Controle"].Value);
			Assert.False(Ui.Box(form).ReadOnly);
			Ui.Close(form);
		}

		[Fact]
		public void TagsAreInsertedFromInvoegenTheRightClickMenuAndByTypingALessThan()
		{
			StartForm form = Open(0);
			RichTextBox box = Ui.Box(form);
			// Invoegen wraps the double-clicked word, without its space, in the tag
			Ui.DoubleClick(box, box.Text.IndexOf("Compareerde") + 3);
			// Item 3 of the Invoegen menu is the Plaats tag here, as the assertion on the text
			// shows.
			Ui.Get<MenuItem>(form, "insertItem").MenuItems[3].PerformClick();
			Assert.Contains("<Plaats>Compareerde</Plaats> <Persoon>", box.Text);
			// typing "<" inside a paragraph offers its tags in the context menu
			ContextMenu menu = Ui.Get<ContextMenu>(form, "contextMenu");
			string offered = null;
			Ui.AnswerMenu(form, menu, m => offered = m.MenuItems[0].Text);
			box.Select(box.Text.IndexOf(" in "), 0);
			// The key-down for Shift plus comma is sent before the "<" itself is entered, as
			// typing would do. The menu then offers the paragraph's tags with Persoon first, and
			// the text must not end up with a doubled "<<".
			Ui.Call(form, "transcriptieBox_KeyDown", box, new KeyEventArgs(Keys.Oemcomma | Keys.Shift));
			box.SelectedText = "<";
			Assert.Equal("Persoon (Persoon)", offered);
			Assert.DoesNotContain("<<", box.Text);
			// inside a tag the menu offers its attributes
			box.Select(box.Text.IndexOf("<Plaats>") + 3, 0);
			Ui.AnswerMenu(form, menu, m => m.MenuItems[0].PerformClick());
			// A right click with the cursor inside <Plaats> offers that tag's attributes. Picking
			// the first adds an empty Norm attribute both in the text and in the folio.
			Ui.Call(form, "transcriptieBox_MouseDown", box, new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));
			Assert.Contains("<Plaats Norm=\"\">", box.Text);
			Assert.NotNull(Ui.Folio(form).SelectSingleNode("Transcriptie/p[2]/Plaats[1]/@Norm"));
			Ui.Close(form, DialogResult.No);
		}

		[Fact]
		public void AutoCompletionSuggestsTheEarlierNameOfTheClosestContext()
		{
			StartForm form = Open(0);
			// Moves to the empty folio 1r so its text can be set freely, while folio 001 of the
			// other inventory still holds "Hendrick Jansen".
			Ui.Get<ComboBox>(form, "inventarisBox").SelectedIndex = 1;
			Ui.Get<ComboBox>(form, "subBox").SelectedIndex = 0;
			Ui.Get<ComboBox>(form, "folioBox").SelectedIndex = 0;
			RichTextBox box = Ui.Box(form);
			box.Text = "<p>\n<Persoon>Henric Smit</Persoon> en <Persoon>Hen</Persoon>\n</p>";
			box.Select(box.Text.LastIndexOf("Hen") + 3, 0);
			// A key-up after the third letter asks for a completion. The completion is inserted
			// after the cursor and left selected.
			Ui.Call(form, "transcriptieBox_KeyUp", box, new KeyEventArgs(Keys.N));
			// "Hendrick Jansen" of another inventory is found first, but this folio's name is closer
			Assert.Equal("ric Smit", box.SelectedText);
			// every preceding character that is the same counts: "Bart Hen" shares six with "Gert Hen", "Geus Hen" four
			box.Text = "<p>\n<Persoon>Bart Henriks</Persoon> en <Persoon>Geus Hendrik</Persoon> en <Persoon>Gert Hen</Persoon>\n</p>";
			box.Select(box.Text.LastIndexOf("Hen") + 3, 0);
			Ui.Call(form, "transcriptieBox_KeyUp", box, new KeyEventArgs(Keys.N));
			// "Gert Hen" takes its ending from "Bart Henriks", which shares more preceding
			// characters, and not from "Geus Hendrik".
			Assert.Equal("riks", box.SelectedText);
			Ui.Close(form, DialogResult.No);
		}

		[Fact]
		public void MemoryKeepsTheSelectionAndInsertsIt()
		{
			StartForm form = Open(0);
			RichTextBox box = Ui.Box(form);
			// Eleven characters select exactly "Compareerde".
			box.Select(box.Text.IndexOf("Compareerde"), 11);
			MenuItem memory = Ui.Get<MenuItem>(form, "memoryItem");
			// Item 1 stores the selection, and its text then shows it as slot 1. The later items
			// are checked only through the text they leave in the box.
			memory.MenuItems[1].PerformClick();
			Assert.Equal("1: Compareerde", memory.MenuItems[1].Text);
			box.Select(box.Text.IndexOf("Eerst") + 5, 0);
			memory.MenuItems[15].PerformClick();
			Assert.Contains("Eerst\n", box.Text);
			memory.MenuItems[11].PerformClick();
			Assert.Contains("EerstCompareerde", box.Text);
			Ui.Close(form, DialogResult.No);
		}

		[Fact]
		public void PreviousNextScrollAndZoom()
		{
			// A tall 400 by 4000 scan gives the vertical scroll bar room to move.
			using (Bitmap scan = new Bitmap(400, 4000)) scan.Save(Ui.Folder + "scan.png");
			StartForm form = Open(1);
			// Next on folio 003, the last one, stays on 003. Two clicks on Previous go back to
			// 001.
			Click(form, "nextItem");
			Assert.Equal("003", Ui.Get<ComboBox>(form, "folioBox").SelectedItem);
			Click(form, "nextItem");
			Assert.Equal("003", Ui.Get<ComboBox>(form, "folioBox").SelectedItem);
			Click(form, "prevItem");
			Click(form, "prevItem");
			Assert.Equal("001", Ui.Get<ComboBox>(form, "folioBox").SelectedItem);
			// Folio 001 has no Locatie, so the scan is loaded directly before scrolling.
			form.showImage("scan.png");
			form.Refresh();
			VScrollBar bar = Ui.Get<VScrollBar>(form, "vScrollBar");
			Click(form, "downItem");
			int down = bar.Value;
			Assert.True(down > 0);
			Click(form, "upItem");
			Assert.True(bar.Value < down);
			Ui.Call(form, "pictureBox_Click", form, EventArgs.Empty);
			PictureBox zoom = Ui.Get<PictureBox>(form, "zoomBox");
			Assert.True(zoom.Visible);
			System.Drawing.Point before = zoom.Location;
			// The private lastUpdate is set 1100 ms in the past before the mouse moves to the zoom
			// box's lower right corner. After the move the zoom box must have changed position,
			// and a click hides it.
			form.GetType().GetField("lastUpdate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(form, DateTime.Now.AddMilliseconds(-1100));
			Ui.Call(form, "zoomBox_MouseMove", zoom, new MouseEventArgs(MouseButtons.None, 0, zoom.Width, zoom.Height, 0));
			Assert.NotEqual(before, zoom.Location);
			Ui.Call(form, "zoomBox_Click", form, EventArgs.Empty);
			Assert.False(Ui.Get<PictureBox>(form, "zoomBox").Visible);
			Ui.Close(form);
		}

		[Fact]
		public void SettingsAppliedInInstellingenAreShownAndSaved()
		{
			StartForm form = Open(0);
			List<string> asked = new List<string>();
			// Yes answers any message and its text is recorded. Applying the settings must ask
			// nothing.
			Timer answers = Ui.AnswerAll(DialogResult.Yes, asked);
			Ui.Answer<OptionForm>(f =>
			{
				Ui.Get<CheckBox>(f, "controlBox").Checked = true;
				Ui.Get<CheckBox>(f, "showHtmlBox").Checked = true;
				Ui.Press(f, "applyButton");
			});
			Click(form, "optionItem");
			Assert.Empty(asked);
			Assert.True(Ui.Get<Label>(form, "controleLabel").Visible);
			// Check mode makes its label visible and is saved as <Controle>true</Controle> in
			// Transcribent.xml.
			Assert.Contains("<Controle>true</Controle>", File.ReadAllText(Ui.Folder + "Xml/Transcribent.xml"));
			// the preview and the transcription side by side within the window
			RichTextBox box = Ui.Box(form);
			// With the preview on, the browser ends left of the text box, and the box ends within
			// the window's client area.
			Assert.True(Ui.Get<Control>(form, "myWebBrowser").Right <= box.Left && box.Right <= form.ClientSize.Width);
			// closing the dialog without applying still asks
			Ui.Answer<OptionForm>(f => Ui.Press(f, "exitButton"));
			Click(form, "optionItem");
			answers.Stop();
			// Leaving through the exit button without applying asks exactly one question, about
			// losing the changes.
			Assert.Equal(new[] { "Uw wijzigingen gaan verloren. Wilt u doorgaan?" }, asked);
			Ui.Close(form);
		}

		[Fact]
		public void FontChosenInInstellingenIsShownOnItsLabelAndApplied()
		{
			StartForm form = Open(0);
			Font shown = null;
			Exception painting = null;
			Ui.Answer<OptionForm>(f =>
			{
				Label label = Ui.Get<Label>(f, "fontLabel");
				FontDialog dialog = Ui.Get<FontDialog>(f, "fontDialog");
				Ui.Answer(d => d.Text == "Font", d =>
				{
					// Selecting item 1 of the style list and size 14 must give 14-point Bold, as
					// the assertions check.
					Ui.Get<ListBox>(dialog, "fontstyleListBox").SelectedIndex = 1;
					ListBox sizes = Ui.Get<ListBox>(dialog, "fontsizeListBox");
					sizes.SelectedIndex = sizes.FindStringExact("14");
					// A colour with no name, used to check that an arbitrary ARGB value survives
					// applying.
					dialog.Color = Color.FromArgb(10, 20, 30);
					// the label is painted while the dialog changes its font
					try { label.DrawToBitmap(new Bitmap(label.Width, label.Height), label.ClientRectangle); }
					catch (Exception e) { painting = e; }
					Ui.Get<Button>(dialog, "okButton").PerformClick();
				});
				Ui.Press(f, "fontButton");
				// The label's font is read right after the font dialog closes and before the
				// settings are applied.
				shown = label.Font;
				Ui.Press(f, "applyButton");
			});
			Click(form, "optionItem");
			// Any exception thrown while painting the label during the font change is caught
			// above, so it must be null here.
			Assert.Null(painting);
			Assert.Equal("14 Bold", shown.Size + " " + shown.Style);
			Assert.Equal("14 Bold", Ui.Box(form).Font.Size + " " + Ui.Box(form).Font.Style);
			// a colour that has no name is kept too
			Ui.Box(form).Select(Ui.Box(form).Text.IndexOf("Eerst"), 1);
			Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), Ui.Box(form).SelectionColor.ToArgb());
			Ui.Close(form);
		}

		[Fact]
		public void ImportedXmlArchiveIsAddedAndSaved()
		{
			StartForm form = Open(0);
			string file = Path.Combine(Ui.Folder, "import.xml");
			// In the imported archive Hendrick is plain text and Cor Varsseveld is already tagged.
			// After importing and saving, Hendrick must be the first Persoon, and the existing tag
			// must be kept unchanged as the second.
			File.WriteAllText(file, "<Archief><Naam>Nieuw</Naam><Omschrijving/><Inventaris><Nummer>9</Nummer><Datum/><Naam/><Omschrijving/>"
				+ "<Folio Nummer=\"1\" Transcriptie=\"\" Controle=\"\"><Transcriptie><p>Compareerde Hendrick <Persoon>Cor Varsseveld</Persoon></p></Transcriptie></Folio></Inventaris></Archief>");
			Ui.AnswerFile(Ui.Get<OpenFileDialog>(form, "openFileDialog"), file);
			Ui.Call(form, "importItem_Click", form, EventArgs.Empty);
			Click(form, "saveItem");
			XmlDocument saved = new XmlDocument();
			saved.Load(Ui.Folder + "Xml/Archieven.xml");
			Assert.Equal("Hendrick", saved.SelectSingleNode("//Archief[Naam='Nieuw']//p/Persoon").InnerText);
			// the tags already there stay as they are
			Assert.Equal("Cor Varsseveld", saved.SelectSingleNode("//Archief[Naam='Nieuw']//p/Persoon[2]").InnerXml);
			// The saved file must hold exactly one Transcribenten element after the import.
			Assert.Single(saved.SelectNodes("/Archieven/Transcribenten"));
			Ui.Close(form);
		}

		[Fact]
		public void AfsluitenAsksToSaveChanges()
		{
			StartForm form = Open(0);
			RichTextBox box = Ui.Box(form);
			box.Text = box.Text.Replace("Eerst", "Als eerste");
			// Cancel on the save question stops the exit, so the window stays visible.
			Ui.AnswerMessage(DialogResult.Cancel);
			Click(form, "exitItem");
			Assert.True(form.Visible);
			List<string> asked = new List<string>();
			// On the second exit, Yes to the only question asked saves the edit into
			// Archieven.xml.
			Timer answers = Ui.AnswerAll(DialogResult.Yes, asked);
			Click(form, "exitItem");
			answers.Stop();
			Assert.Equal(new[] { "Wilt u de transcripties nog opslaan?" }, asked);
			Assert.Contains("Als eerste", File.ReadAllText(Ui.Folder + "Xml/Archieven.xml"));
		}
	}
}
