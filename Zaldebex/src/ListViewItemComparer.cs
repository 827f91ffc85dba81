using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace Zaldebex
{
	/// <summary>
	/// Orders ListView items by sub-item col; sortType 0 - text, 1 - number, 2 - date "dd.MM.yyyy HH:mm".
	/// Values that do not parse are compared as text.
	/// </summary>
	public class ListViewItemComparer : IComparer
	{
		public int col = 0;
		public SortOrder order = SortOrder.Ascending;
		public int sortType = 0;

		public ListViewItemComparer()
		{
		}
		public ListViewItemComparer(int column, SortOrder sorder)
		{
			col = column;
			order = sorder;
		}
		public ListViewItemComparer(int column, SortOrder sorder, int stype) : this(column, sorder)
		{
			sortType = stype;
		}

		public int Compare(object x, object y)
		{
			ListViewItem a = (ListViewItem)(order == SortOrder.Descending ? y : x);
			ListViewItem b = (ListViewItem)(order == SortOrder.Descending ? x : y);
			string s1 = col < a.SubItems.Count ? a.SubItems[col].Text : "";
			string s2 = col < b.SubItems.Count ? b.SubItems[col].Text : "";
			if (sortType == 1)
			{
				long n1, n2;
				if (long.TryParse(s1.Trim(), out n1) && long.TryParse(s2.Trim(), out n2))
					return n1.CompareTo(n2);
			}
			else if (sortType == 2)
			{
				DateTime d1, d2;
				string[] fmt = { "dd.MM.yyyy HH:mm", "dd.MM.yyyy" };
				if (DateTime.TryParseExact(s1.Trim(), fmt, CultureInfo.InvariantCulture, DateTimeStyles.None, out d1)
					&& DateTime.TryParseExact(s2.Trim(), fmt, CultureInfo.InvariantCulture, DateTimeStyles.None, out d2))
					return d1.CompareTo(d2);
			}
			return string.Compare(s1, s2);
		}
	}
}
