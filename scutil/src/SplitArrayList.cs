using System;
using System.Collections;

namespace scutil
{
	/// <summary>
	/// The items of a string split on a whole separator string. Empty items are kept, so an
	/// empty string gives one empty item.
	/// </summary>
	public class SplitArrayList
	{
		private ArrayList items = new ArrayList();

		public SplitArrayList(string buf, string sep)
		{
			if (buf == null)
				buf = "";
			items.AddRange(buf.Split(new string[] { sep }, StringSplitOptions.None));
		}

		public int GetCount()
		{
			return items.Count;
		}

		public string GetItem(int i)
		{
			if (i < 0 || i >= items.Count)
				return "";
			return (string)items[i];
		}

		public void Clear()
		{
			items.Clear();
		}
	}
}
