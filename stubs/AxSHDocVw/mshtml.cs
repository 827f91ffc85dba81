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
		string innerHTML { get; set; }
		string innerText { get; set; }
	}

	public class HTMLDocument : IHTMLDocument2, IHTMLElement
	{
		private Control view;
		private string html = "";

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
			get { return html; }
			set
			{
				html = value ?? "";
				string t = Regex.Replace(html, @"<(script|style)[^>]*>.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
				t = Regex.Replace(t, @"\s*\n\s*", " ");
				t = Regex.Replace(t, @"<\s*(br|/p|/div|/tr|/h\d|/li)\b[^>]*>", "\r\n", RegexOptions.IgnoreCase);
				view.Text = WebUtility.HtmlDecode(Regex.Replace(t, "<[^>]*>", ""));
			}
		}

		public string innerText
		{
			get { return view.Text; }
			set
			{
				view.Text = value ?? "";
				html = WebUtility.HtmlEncode(view.Text);
			}
		}
	}
}
