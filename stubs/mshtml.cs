// Stand-in for mshtml, the document of the Internet Explorer control (COM), which these machines
// lack. It holds the page's HTML; setting body.innerHTML shows that HTML's text in the control.
// execScript runs no script: this stand-in has no script engine.
using System.Text.RegularExpressions;

namespace mshtml
{
	public interface IHTMLDocument2
	{
		IHTMLElement body { get; }
		IHTMLWindow2 parentWindow { get; }
	}

	public interface IHTMLElement
	{
		string innerHTML { get; set; }
	}

	public interface IHTMLWindow2
	{
		object execScript(string code, string language);
	}

	public class HTMLDocument : IHTMLDocument2, IHTMLElement, IHTMLWindow2
	{
		private AxSHDocVw.AxWebBrowser browser;
		private string html;

		internal HTMLDocument(AxSHDocVw.AxWebBrowser browser, string page)
		{
			this.browser = browser;
			Match m = Regex.Match(page, @"<body[^>]*>(.*)</body>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			innerHTML = m.Success ? m.Groups[1].Value : page;
		}

		public IHTMLElement body
		{
			get { return this; }
		}

		public IHTMLWindow2 parentWindow
		{
			get { return this; }
		}

		public string innerHTML
		{
			get { return html; }
			set
			{
				html = value;
				browser.Show(html);
			}
		}

		public object execScript(string code, string language)
		{
			return null;
		}

		/// <summary>
		/// The text a reader sees: block ends become line breaks, tags go, entities are read.
		/// </summary>
		internal static string TextOf(string html)
		{
			string text = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<(br|/p|/div|/h\d|/li|/tr)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, "<[^>]*>", "");
			text = Regex.Replace(text, @" *\r\n *", "\r\n");
			return System.Net.WebUtility.HtmlDecode(text).Trim();
		}
	}
}
