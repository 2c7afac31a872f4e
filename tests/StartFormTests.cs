/*
 * Tests of the main window's editing of a folio and of the dialogs it opens, plus helpers that the
 * other test classes share. Archive is the body of an archive file: two transcribers, one archive
 * whose first inventory holds three folios, and a second inventory whose sub has a folio with a
 * scan. OpenFolio starts the window on that archive and picks the first entry of each selection
 * box, then selects the requested folio.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Transcribent.Tests
{
	public class StartFormTests
	{
		/// <summary>
		/// Folio 001 has no transcriber and is the one the tests edit. Folio 002 is transcribed by
		/// CD, and 003 is transcribed by CD and checked by AB. The escaped ampersand tests how
		/// XML-escaped text is shown and kept.
		/// </summary>
		internal const string Archive = "<Transcribent Code=\"AB\">Anna Bakker</Transcribent><Transcribent Code=\"CD\">Cor Dekker</Transcribent></Transcribenten>"
			+ "<Archief><Naam>Oud archief Zoëlen</Naam><Omschrijving/><Inventaris><Nummer>1</Nummer><Datum>1650</Datum><Naam>Protocol</Naam><Omschrijving/>"
			+ "<Folio Nummer=\"001\" Transcriptie=\"\" Controle=\"\"><Transcriptie><p>Eerst</p><p>Compareerde <Persoon>Hendrick Jansen</Persoon> in <Plaats>Varsseveld</Plaats> &amp; Gendringen</p></Transcriptie></Folio>"
			+ "<Folio Nummer=\"002\" Transcriptie=\"CD\" Controle=\"\"><Transcriptie><p>Door <Persoon>Cor</Persoon></p></Transcriptie></Folio>"
			+ "<Folio Nummer=\"003\" Transcriptie=\"CD\" Controle=\"AB\"><Transcriptie><p>Klaar</p></Transcriptie></Folio>"
			+ "</Inventaris><Inventaris><Nummer>2</Nummer><Datum>1700</Datum><Naam>Schepenen 's-Heerenberg</Naam><Omschrijving/>"
			+ "<Sub><Nummer>1</Nummer><Naam>Akten</Naam><Datum>1701</Datum><Folio Nummer=\"1r\" Transcriptie=\"\" Controle=\"\"><Locatie>scan.png</Locatie><Transcriptie/></Folio></Sub>"
			+ "</Inventaris></Archief>";

		/// <summary>
		/// Messages are pumped after each box is set, so the handlers for one selection run before
		/// the next box changes.
		/// </summary>
		static void Pick(StartForm form, params string[] boxes)
		{
			foreach (string box in boxes)
			{
				Ui.Get<ComboBox>(form, box).SelectedIndex = 0;
				Application.DoEvents();
			}
		}

		internal static StartForm OpenFolio(int folio = 0)
		{
			StartForm form = Ui.Start(Archive);
			Pick(form, "transcribentBox", "archiefBox", "inventarisBox", "folioBox");
			// The folio index is set after the first folio was already picked, so OpenFolio(1)
			// loads 001 first and then 002.
			Ui.Get<ComboBox>(form, "folioBox").SelectedIndex = folio;
			return form;
		}

		[Fact]
		public void CursorInATagGivesItsPathWithSiblingCounts()
		{
			StartForm form = OpenFolio();
			RichTextBox box = Ui.Box(form);
			// The cursor sits two letters into Hendrick, inside the first Persoon of the second p,
			// which gives the sibling-counted path.
			box.SelectionStart = box.Text.IndexOf("Hendrick") + 2;
			Assert.Equal("Transcriptie/p[2]/Persoon[1]", Ui.Get<string>(form, "activeXpath"));
			Assert.Equal("Persoon", Ui.Get<string>(form, "activeTag"));
			Ui.Close(form);
		}

		[Fact]
		public void ReplaceFormReplacesTheSelectedTextInTheFolio()
		{
			StartForm form = OpenFolio();
			RichTextBox box = Ui.Box(form);
			box.Select(box.Text.IndexOf("Hendrick"), "Hendrick".Length);
			// The answer is registered before the menu handler opens the dialog. Only toBox is
			// changed here; fromBox stays as the form filled it.
			Ui.Answer<ReplaceForm>(f =>
			{
				Ui.Get<TextBox>(f, "toBox").Text = "Hendrik (?)";
				Ui.Press(f, "okButton");
			});
			Ui.Call(form, "replaceItem_Click", form, EventArgs.Empty);
			Assert.Equal("Hendrik (?) Jansen", Ui.Folio(form).SelectSingleNode("Transcriptie/p[2]/Persoon").InnerText);
			// The edit is made while AB is the selected transcriber, so AB becomes the folio's
			// transcriber.
			Assert.Equal("AB", Ui.Folio(form).Attributes["Transcriptie"].Value);
			// the marker of an illegible part is replaced as it stands, not read as a pattern
			box.Select(box.Text.IndexOf("(?)"), 3);
			Ui.Answer<ReplaceForm>(f =>
			{
				Ui.Get<TextBox>(f, "toBox").Text = "(Jan)";
				Ui.Press(f, "okButton");
			});
			Ui.Call(form, "replaceItem_Click", form, EventArgs.Empty);
			Assert.Equal("Hendrik (Jan) Jansen", Ui.Folio(form).SelectSingleNode("Transcriptie/p[2]/Persoon").InnerText);
			Ui.Close(form, DialogResult.No);
		}

		[Fact]
		public void NewTranscriberFromTheStartupDialogIsAddedAndSelected()
		{
			StartForm form = Ui.Start(Archive, d =>
			{
				// The lowercase letters and the double space test the name clean-up. The result
				// must be "Piet De Vries", with code PDV stored in Archieven.xml.
				Ui.Get<TextBox>(d, "nameBox").Text = "piet de  vries";
				Ui.AnswerMessage(DialogResult.OK);
				Ui.Press(d, "okButton");
			});
			Assert.Equal("Piet De Vries", Ui.Get<ComboBox>(form, "transcribentBox").SelectedItem);
			XmlDocument saved = new XmlDocument();
			saved.Load(Ui.Folder + "Xml/Archieven.xml");
			Assert.Equal("PDV", saved.SelectSingleNode("//Transcribent[.='Piet De Vries']/@Code").Value);
			Ui.Close(form);
		}

		[Fact]
		public void ImportedTextIsTaggedWithTheElementChosenInTheSuggestionForm()
		{
			StartForm form = OpenFolio();
			string file = Path.Combine(Ui.Folder, "import.txt");
			File.WriteAllText(file, "Klaas");
			// The file dialog returns import.txt, and the suggestion dialog marks the unknown word
			// Klaas as Persoon. The offered list is kept so the test can check that _all is not
			// among the choices.
			Ui.AnswerFile(Ui.Get<OpenFileDialog>(form, "openFileDialog"), file);
			string[] offered = null;
			Ui.Answer<SuggestionForm>(f =>
			{
				offered = (string[]) Ui.Get<ListBox>(f, "elementBox").DataSource;
				Ui.Get<ListBox>(f, "elementBox").SelectedItem = "Persoon";
				Ui.Press(f, "okButton");
			});
			Ui.Call(form, "importItem_Click", form, EventArgs.Empty);
			XmlDocument archieven = Ui.Get<XmlDocument>(form, "archieven");
			// The import creates a new archive named "Archief" followed by the file's path.
			Assert.Equal("Klaas", archieven.SelectSingleNode("//Archief[Naam='Archief " + file + "']//p/Persoon").InnerText);
			Assert.DoesNotContain("_all", offered);
			Ui.Close(form, DialogResult.No);
		}
	}
}
