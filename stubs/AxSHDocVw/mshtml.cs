// Stand-in for the Internet Explorer HTML document interfaces (mshtml): the body text goes to the AxWebBrowser stand-in.
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace mshtml
{
	public interface IHTMLDocument2
	{
		IHTMLElement body { get; }
	}

	public interface IHTMLElement
	{
		string innerHTML { set; }
		string innerText { set; }
	}

	public class HTMLDocument : IHTMLDocument2, IHTMLElement
	{
		private Control view;

		public HTMLDocument(Control v)
		{
			view = v;
		}

		public IHTMLElement body
		{
			get { return this; }
		}

		public string innerHTML
		{
			set
			{
				string t = Regex.Replace(value ?? "", @"<(script|style)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				t = Regex.Replace(t, @"\s*\n\s*", " ");
				t = Regex.Replace(t, @"<\s*(br|/p|/div|/tr|/h\d|/li)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
				view.Text = WebUtility.HtmlDecode(Regex.Replace(t, "<[^>]*>", ""));
			}
		}

		public string innerText
		{
			set { view.Text = value ?? ""; }
		}
	}
}
