using System;

namespace scutil
{
	/// <summary>
	/// Unique IDs of upper-case hex digits; they name files and messages.
	/// </summary>
	public class UID
	{
		static public string GetID(int len)
		{
			string id = "";
			while (id.Length < len)
				id += Guid.NewGuid().ToString("N").ToUpper();
			return id.Substring(0, len);
		}

		static public string GetUID(string prefix)
		{
			return prefix + DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N").ToUpper();
		}
	}
}
