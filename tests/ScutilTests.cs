using System;
using System.IO;
using scutil;
using Xunit;

public class ScutilTests
{
	[Fact]
	public void SplitKeepsEmptyItemsAndWholeSeparator()
	{
		SplitArrayList sal = new SplitArrayList("a\r\n\r\nb\nc", "\r\n");
		Assert.Equal(3, sal.GetCount());
		Assert.Equal("", sal.GetItem(1));
		Assert.Equal("b\nc", sal.GetItem(2));
		Assert.Equal(1, new SplitArrayList("", "|").GetCount());
		sal.Clear();
		Assert.Equal(0, sal.GetCount());
	}

	[Fact]
	public void ConvertStrToIntKeepsValueOnError()
	{
		int val = 7;
		string err = "";
		Assert.True(DataString.ConvertStrToInt("42 ", ref val, ref err));
		Assert.Equal(42, val);
		Assert.False(DataString.ConvertStrToInt("4x", ref val, ref err));
		Assert.Equal(42, val);
		Assert.NotEqual("", err);
	}

	[Fact]
	public void TemplatesMatchWildcardsWithoutCase()
	{
		Assert.True(DataString.CompareEmailTempl("Bob@Example.com", "*@example.com"));
		Assert.False(DataString.CompareEmailTempl("bob@example.org", "*@example.com"));
		Assert.True(DataString.CompareStringTempl("Report 2026", "report ????"));
		Assert.False(DataString.CheckEmailAddrFmt("no-at-sign"));
	}

	[Fact]
	public void DatesAndPaths()
	{
		DateTime dt = DateTime.MinValue;
		string err = "";
		Assert.True(DataString.ConvFromStrDDMMYYYY(ref dt, "05.03.2026 07:15", ref err));
		Assert.Equal(new DateTime(2026, 3, 5), dt);
		Assert.True(DataString.ConvFromStrDDMMYYYY_HHMM(ref dt, "05.03.2026 17:15", ref err));
		Assert.Equal(new DateTime(2026, 3, 5, 17, 15, 0), dt);
		Assert.Equal("c:\\mail\\Inbox", DataString.GetPathFromFname("c:\\mail\\Inbox\\msglist.xml"));
		Assert.Equal("a.log", DataString.GetFnameFromPath("c:\\logs\\a.log"));
	}

	[Fact]
	public void TmpLogMergesIntoDailyLog()
	{
		string dir = Path.Combine(Path.GetTempPath(), "scutil" + UID.GetID(8));
		Directory.CreateDirectory(dir);
		Log log = new Log();
		log.LogDir = dir;
		log.InitLevel = 1;
		string id = UID.GetID(8);
		log.PutLogTmp("session line", id);
		log.PutLogTmp("too detailed", id, 2);
		log.PutTmpToLog(id);
		Assert.Empty(Directory.GetFiles(dir, "*.tmp"));
		string text = File.ReadAllText(Directory.GetFiles(dir, "*.log")[0]);
		Assert.Contains("session line", text);
		Assert.DoesNotContain("too detailed", text);
	}
}
