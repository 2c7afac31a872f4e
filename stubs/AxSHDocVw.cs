// Stand-in for AxSHDocVw, the Internet Explorer ActiveX control (COM), which these machines lack.
// It shows local pages only: a file:// address loads that file and shows its text in the control;
// any other address raises NavigateError, as a browser that cannot reach the host does. It makes
// no network call and runs no scripts.
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);

	public class DWebBrowserEvents2_NavigateErrorEvent
	{
		public object uRL;
		public object statusCode;
		public bool cancel;

		public DWebBrowserEvents2_NavigateErrorEvent(object uRL, object statusCode)
		{
			this.uRL = uRL;
			this.statusCode = statusCode;
		}
	}

	public class AxWebBrowser : Control, ISupportInitialize
	{
		private TextBox view = new TextBox();
		private mshtml.HTMLDocument document;

		public AxHost.State OcxState;
		public event DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;

		public AxWebBrowser()
		{
			view.Multiline = true;
			view.ReadOnly = true;
			view.ScrollBars = ScrollBars.Vertical;
			view.Dock = DockStyle.Fill;
			Controls.Add(view);
		}

		public object Document
		{
			get { return document; }
		}

		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			if (!URL.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				// no host can be reached from here; 0x800C0005 is INET_E_RESOURCE_NOT_FOUND
				if (NavigateError != null) NavigateError(this, new DWebBrowserEvents2_NavigateErrorEvent(URL, unchecked((int) 0x800C0005)));
				return;
			}
			string file = new Uri(URL).LocalPath;
			document = new mshtml.HTMLDocument(this, File.Exists(file) ? File.ReadAllText(file) : "");
		}

		/// <summary>
		/// Shows the text of the page; called by the document when its body changes.
		/// </summary>
		internal void Show(string html)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<string>(Show), html);
				return;
			}
			view.Text = mshtml.HTMLDocument.TextOf(html);
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
