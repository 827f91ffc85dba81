// Stand-in for the outside RichTextBoxEx control library (EM_FORMATRANGE printing), drawn with GDI+.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace RichTextExLib
{
	public class RichTextBoxEx : RichTextBox
	{
		private StringFormat fmt;

		/// <summary>
		/// Lays out the text from charFrom up to charTo in the page's margin bounds, draws it
		/// unless measureOnly, and returns the index of the first character that did not fit.
		/// </summary>
		public int FormatRange(bool measureOnly, PrintPageEventArgs e, int charFrom, int charTo)
		{
			string txt = Text;
			if (charTo > txt.Length) charTo = txt.Length;
			if (charFrom >= charTo) return charTo;
			if (fmt == null) fmt = new StringFormat(StringFormatFlags.LineLimit);
			string part = txt.Substring(charFrom, charTo - charFrom);
			// laid out in points from the bounds' 1/100 inch: Mono's printer graphics draws its default
			// unit larger than it measures it, and drops what falls below the page
			GraphicsUnit unit = e.Graphics.PageUnit;
			e.Graphics.PageUnit = GraphicsUnit.Point;
			Rectangle m = e.MarginBounds;
			RectangleF rc = new RectangleF(m.X * 0.72f, m.Y * 0.72f, m.Width * 0.72f, m.Height * 0.72f);
			int chars, lines;
			e.Graphics.MeasureString(part, Font, rc.Size, fmt, out chars, out lines);
			// a page always takes at least one character, so printing ends
			if (chars < 1) chars = 1;
			if (!measureOnly)
				using (Brush br = new SolidBrush(ForeColor))
					e.Graphics.DrawString(part.Substring(0, chars), Font, br, rc, fmt);
			e.Graphics.PageUnit = unit;
			return charFrom + chars;
		}

		/// <summary>
		/// Frees the layout state kept between pages.
		/// </summary>
		public void FormatRangeDone()
		{
			if (fmt != null) fmt.Dispose();
			fmt = null;
		}
	}
}
