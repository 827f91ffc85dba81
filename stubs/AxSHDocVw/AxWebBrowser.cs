// Stand-in for the Internet Explorer ActiveX control wrapper (AxSHDocVw.AxWebBrowser): shows the body as plain text.
using System.ComponentModel;
using System.Windows.Forms;

namespace AxSHDocVw
{
	public class AxWebBrowser : TextBox, ISupportInitialize
	{
		private mshtml.HTMLDocument doc;
		private AxHost.State ocxState;

		public AxWebBrowser()
		{
			Multiline = true;
			ReadOnly = true;
			ScrollBars = ScrollBars.Both;
			doc = new mshtml.HTMLDocument(this);
		}

		/// <summary>
		/// The loaded page; cast it to mshtml.IHTMLDocument2.
		/// </summary>
		public object Document
		{
			get { return doc; }
		}

		public AxHost.State OcxState
		{
			get { return ocxState; }
			set { ocxState = value; }
		}

		/// <summary>
		/// Only about:blank is opened: an empty page.
		/// </summary>
		public void Navigate(string URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
		{
			Text = "";
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
