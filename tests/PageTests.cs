/*
 * Tests that drive the main window into jobs that produce a page, then check the files written and
 * the page handed to the browser. The static constructor sets up the catching script once, before
 * any test in the class runs. WaitForPage reads one caught page and removes the record so the next
 * test starts clean. Browser reads the body HTML held by the window's embedded preview.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace Transcribent.Tests
{
	/// <summary>
	/// The jobs that end in a page: norm names, the preview, the website and the help. The pages
	/// handed to the browser are caught by a script in $BROWSER, the browser that xdg-open starts.
	/// </summary>
	public class PageTests
	{
		static readonly string Opened = Ui.Folder + "opened.txt";

		static PageTests()
		{
			string browser = Ui.Folder + "browser.sh";
			// The script appends one line per call, so pages opened before a read collect in one
			// file until WaitForPage deletes it.
			File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" >> \"" + Opened + "\"\n");
			Process.Start("chmod", "+x \"" + browser + "\"").WaitForExit();
			Environment.SetEnvironmentVariable("BROWSER", browser);
		}

		static string WaitForPage()
		{
			// Polls up to 100 times at 50 ms, about five seconds. The extra 50 ms after the file
			// appears gives the script time to finish writing. If the file never appears,
			// ReadAllText throws and the test fails.
			for (int i = 0; i < 100 && !File.Exists(Opened); i++) Thread.Sleep(50);
			Thread.Sleep(50);
			string page = File.ReadAllText(Opened).Trim();
			File.Delete(Opened);
			return page;
		}

		static string Browser(StartForm form)
		{
			mshtml.IHTMLDocument2 doc = (mshtml.IHTMLDocument2) Ui.Get<AxSHDocVw.AxWebBrowser>(form, "myWebBrowser").Document;
			return doc.body.innerHTML;
		}

		[Fact]
		public void NormNamesAreGroupedWrittenAndOpened()
		{
			// Removes any leftover record so the page read below is the one this test opens.
			File.Delete(Opened);
			StartForm form = StartFormTests.OpenFolio();
			// the editor keeps line breaks in a p
			Ui.Box(form).Text = Ui.Box(form).Text.Replace("Eerst", "Eerst\ngetuige");
			// Genereer normnamen works in the background; the status bar is still set on the window's thread
			int windowThread = Thread.CurrentThread.ManagedThreadId, statusThread = 0;
			// Records the thread of the last status bar change. The loop below runs at most 200
			// rounds of 50 ms, pumping messages, until a change happened and normItem is enabled
			// again.
			Ui.Get<StatusBar>(form, "statusBar").TextChanged += delegate { statusThread = Thread.CurrentThread.ManagedThreadId; };
			Ui.AnswerMessage(DialogResult.OK);
			MenuItem normItem = Ui.Get<MenuItem>(form, "normItem");
			normItem.PerformClick();
			for (int i = 0; i < 200 && (statusThread == 0 || !normItem.Enabled); i++) { Thread.Sleep(50); Application.DoEvents(); }
			Assert.Equal(windowThread, statusThread);
			XmlDocument groups = new XmlDocument();
			groups.Load(Ui.Folder + "Xml/Groups.xml");
			// The single Hendrick in folio 001 is grouped in lowercase. The line break added above
			// makes "getuige" a word of its own, with its own group.
			Assert.Equal("1", groups.SelectSingleNode("//Group[@name='hendrick']/Word/@count").Value);
			Assert.NotNull(groups.SelectSingleNode("//Group[@name='getuige']"));
			Assert.Contains("hendrick (1)", File.ReadAllText(Ui.Folder + "Html/Groups.html"));
			// The groups page is opened by its full path, unlike the website's relative
			// index.html.
			Assert.Equal(Ui.Folder + "Html/Groups.html", WaitForPage());
			Assert.StartsWith("Gevonden ", Ui.Get<StatusBar>(form, "statusBar").Text);
			Ui.Close(form, DialogResult.No);
		}

		[Fact]
		public void CheckedNormNamesAreFoundAgainAfterLoading()
		{
			// A checked groups file that puts jansen and janssen in one group named jansen. After
			// loading it, Normalize gives the Persoon "Hendrick Janssen" that group's name as its
			// Norm.
			File.WriteAllText(Ui.Folder + "checked.xml", "<WordGroups><Group name=\"jansen\"><Word name=\"jansen\" count=\"1\"/><Word name=\"janssen\" count=\"1\"/></Group></WordGroups>");
			Ontology ontology = new Ontology();
			ontology.Load(Ui.Folder + "checked.xml");
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Folio><Transcriptie><p><Persoon>Hendrick Janssen</Persoon></p></Transcriptie></Folio>");
			ontology.Normalize(doc);
			Assert.Equal("jansen", doc.SelectSingleNode("//Persoon/@Norm").Value);
		}

		[Fact]
		public void UnknownWordIsAddedToTheGroupNamedInGroupSuggestionForm()
		{
			StartForm form = Ui.Start(StartFormTests.Archive);
			// The answer is set up before AddNorm opens the dialog. The group is named eerste and
			// the stop box is ticked, so only one group is written, with eerst as its second word.
			Ui.Answer<GroupSuggestionForm>(f =>
			{
				Ui.Get<TextBox>(f, "suggestionBox").Text = "eerste";
				Ui.Get<CheckBox>(f, "stopBox").Checked = true;
				Ui.Press(f, "okButton");
			});
			Ui.Call(form, "AddNorm");
			XmlDocument groups = new XmlDocument();
			groups.Load(Ui.Folder + "Xml/GroupsChecked_new.xml");
			Assert.Equal("eerst", groups.SelectSingleNode("//Group[@name='eerste']/Word[2]/@name").Value);
			Assert.Single(groups.SelectNodes("//Group"));
			Ui.Close(form);
		}

		[Fact]
		public void PreviewShowsTheFolioAsHtmlWithItsTagsAsSpans()
		{
			StartForm form = StartFormTests.OpenFolio();
			// Before showHtml is switched on, the preview holds the start page, whose text carries
			// the program's title.
			Assert.Contains("Transcriptie tool voor archieven", Browser(form));
			form.appState.showHtml = true;
			Ui.Call(form, "showHtml");
			Assert.Contains("<span class=\"Persoon\">Hendrick Jansen</span>", Browser(form));
			Ui.Close(form);
		}

		[Fact]
		public void WebsiteIsMadeFromTheArchivesAndOpened()
		{
			// the test host leaves the slash off the program's folder, which generateHTML adds "Bin" to
			string bin = AppDomain.CurrentDomain.BaseDirectory + "Bin";
			// The link is made only when it is missing, so later runs reuse it. Putting the Bin
			// folder first in PATH makes its programs be found before any others.
			if (!Directory.Exists(bin)) Process.Start("ln", "-s \"" + Ui.Folder + "Bin\" \"" + bin + "\"").WaitForExit();
			Environment.SetEnvironmentVariable("PATH", Ui.Folder + "Bin:" + Environment.GetEnvironmentVariable("PATH"));
			File.Delete(Opened);
			File.Delete(Ui.Folder + "index.html");
			StartForm form = Ui.Start(StartFormTests.Archive);
			Ui.Call(form, "generateHTML");
			Assert.Equal("index.html", WaitForPage());
			string site = File.ReadAllText(Ui.Folder + "index.html");
			Assert.Contains("Folio 1r", site);
			Assert.Contains("<span class=\"Persoon\">Hendrick Jansen</span>", site);
			Ui.Close(form);
		}

		[Fact]
		public void HelpOpensTheManualAndTheWebsiteAndTellsTheEmail()
		{
			File.Delete(Opened);
			StartForm form = Ui.Start(StartFormTests.Archive);
			Ui.Get<MenuItem>(form, "manualItem").PerformClick();
			Assert.Equal("Html/Handleiding.html", WaitForPage());
			Ui.Get<MenuItem>(form, "websiteItem").PerformClick();
			Assert.StartsWith("http://", WaitForPage());
			string about = null;
			// The about box is recognised by its title. Its text is read from the field
			// msgbox_text before the box is closed with OK.
			Ui.Answer(f => f.Text == "Over deze tool", f => { about = Ui.Get<string>(f, "msgbox_text"); f.DialogResult = DialogResult.OK; });
			Ui.Get<MenuItem>(form, "aboutItem").PerformClick();
			Assert.Contains("versie 1.0.0", about);
			Assert.Contains(form.appState.helpEmail, about);
			Ui.Close(form);
		}
	}
}
