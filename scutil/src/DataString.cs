using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace scutil
{
	/// <summary>
	/// Static string helpers: numbers, dates, paths and e-mail address templates.
	/// </summary>
	public class DataString
	{
		// ConvertStrToInt - перевод строки в число; при ошибке val не меняется
		static public bool ConvertStrToInt(string s, ref int val, ref string err)
		{
			int res;
			if (s == null || !int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out res))
			{
				err = string.Format("Wrong number value <{0}>", s);
				return false;
			}
			val = res;
			return true;
		}

		static public string GetFnameFromPath(string path)
		{
			int pos = path.LastIndexOfAny(new char[] { '\\', '/' });
			return path.Substring(pos + 1);
		}

		// GetPathFromFname - папка файла без завершающего разделителя
		static public string GetPathFromFname(string fullName)
		{
			int pos = fullName.LastIndexOfAny(new char[] { '\\', '/' });
			return pos < 0 ? "" : fullName.Substring(0, pos);
		}

		static public bool ConvFromStrDDMMYYYY(ref DateTime dt, string s, ref string err)
		{
			return ParseDate(ref dt, s, 10, "dd.MM.yyyy", ref err);
		}

		static public bool ConvFromStrDDMMYYYY_HHMM(ref DateTime dt, string s, ref string err)
		{
			return ParseDate(ref dt, s, 16, "dd.MM.yyyy HH:mm", ref err);
		}

		static private bool ParseDate(ref DateTime dt, string s, int len, string fmt, ref string err)
		{
			DateTime res;
			s = (s == null) ? "" : s.Trim();
			if (s.Length < len || !DateTime.TryParseExact(s.Substring(0, len), fmt, CultureInfo.InvariantCulture, DateTimeStyles.None, out res))
			{
				err = string.Format("Wrong date <{0}>, expected format <{1}>", s, fmt);
				return false;
			}
			dt = res;
			return true;
		}

		static public bool CheckEmailAddrFmt(string addr)
		{
			return addr != null && Regex.IsMatch(addr.Trim(), @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}

		// CompareEmailTempl - сравнение адреса с шаблоном (* и ?), без учета регистра
		static public bool CompareEmailTempl(string email, string templ)
		{
			return CompareStringTempl(email == null ? null : email.Trim(), templ == null ? null : templ.Trim());
		}

		static public bool CompareStringTempl(string text, string templ)
		{
			if (text == null || templ == null)
				return false;
			string pattern = "^" + Regex.Escape(templ).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
			return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}
	}
}
