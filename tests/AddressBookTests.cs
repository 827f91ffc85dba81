using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AddressBookDll;
using Xunit;

public class AddressBookTests : IDisposable
{
	const string Xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><AddressBook><Groups>"
		+ "<Group><Name>Friends</Name><UIN>1</UIN><Parent>0</Parent><Contacts>"
		+ "<Contact><FIO>Bob Ray</FIO><Name>Bob</Name><Emails><Email>bob@x.org</Email></Emails><Phone>2</Phone><Fax/><Company>Zeta</Company></Contact>"
		+ "<Contact><FIO>Ann Lee</FIO><Name>Ann</Name><Emails><Email>ann@x.org</Email><Email>ann2@x.org</Email></Emails><Phone>1</Phone><Fax/><Company>Acme</Company></Contact>"
		+ "</Contacts></Group><Group><Name>Work</Name><UIN>4</UIN><Parent>0</Parent><Contacts>"
		+ "<Contact><FIO>Cid</FIO><Name>Cid</Name><Emails><Email>cid@x.org</Email></Emails><Phone/><Fax/><Company/></Contact>"
		+ "</Contacts></Group></Groups></AddressBook>";

	string dir = Path.Combine(Path.GetTempPath(), "abtest-" + Guid.NewGuid().ToString("N"));
	public void Dispose() { if (Directory.Exists(dir)) Directory.Delete(dir, true); }

	/// <summary>Opens the window the way the mailer's Contacts button does (book file in the work folder).</summary>
	AddressBook Open(string xml, bool ret = false)
	{
		Directory.CreateDirectory(dir);
		if (xml != null) File.WriteAllText(Path.Combine(dir, "addrbook.xml"), xml);
		AddressBook book = ret ? new AddressBook(true) : new AddressBook();
		book.AddrBookPath = string.Format("{0}\\addrbook.xml", dir);
		book.ConfigAddrLangPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "addrlang.ini");
		book.Show();
		return book;
	}

	/// <summary>Answers the next modal dialogs in turn, once each has settled.</summary>
	static void Answer(params Action<Form>[] acts)
	{
		int i = 0, seen = 0;
		Form last = null;
		Timer t = new Timer();
		t.Interval = 250;
		t.Tick += (s, e) =>
		{
			Form f = null;
			foreach (Form ff in Application.OpenForms) if (ff.Modal && ff != last) f = ff;
			if (f == null || ++seen < 2) return;
			seen = 0; last = f;
			if (i == acts.Length - 1) t.Stop();
			acts[i++](f);
		};
		t.Start();
	}
	static readonly Action<Form> Yes = f => f.DialogResult = DialogResult.Yes;
	static readonly Action<Form> Accept = f => f.AcceptButton.PerformClick();

	static void Select(AddressBook book, int group, int item = -1)
	{
		book.GroupView.SelectedNode = book.GroupView.Nodes[group];
		if (item >= 0) book.ContactView.Items[item].Selected = true;
	}

	static string[] Names(AddressBook book)
	{
		string[] res = new string[book.ContactView.Items.Count];
		for (int i = 0; i < res.Length; i++) res[i] = book.ContactView.Items[i].Text;
		return res;
	}

	static AddrGroup Group(AddressBook book, int i) { return (AddrGroup)book.GroupView.Nodes[i].Tag; }

	[Fact]
	public void LoadsAndSavesBookInWorkFolder()
	{
		AddressBook book = Open(Xml);
		Assert.Equal(new[] { "Friends", "Work" }, new[] { book.GroupView.Nodes[0].Text, book.GroupView.Nodes[1].Text });
		Select(book, 0);
		Assert.Equal("ann@x.org", book.ContactView.Items[1].SubItems[1].Text);
		Group(book, 1).Name = "Office";
		book.Close();
		Groups saved = new AddressBookWorker().GetAddressBookXML(Path.Combine(dir, "addrbook.xml"));
		AddrGroup[] grps = new AddrGroup[2];
		int n = 0;
		foreach (AddrGroup g in saved) grps[n++] = g;
		Assert.Equal("Office", grps[1].Name);
		Assert.Equal(4u, grps[1].UID);
		foreach (AddrContact c in grps[0].AddrContacts) if (c.Name == "Ann") Assert.Equal(new[] { "ann@x.org", "ann2@x.org" }, c.Emails);
	}

	[Fact]
	public void AddsAndDeletesGroups()
	{
		AddressBook book = Open(null);
		Assert.True(File.Exists(Path.Combine(dir, "addrbook.xml")));
		Answer(f => { ((AddGroup)f).txtName.Text = "Friends"; Accept(f); });
		book.AddrAddGroup();
		Answer(f => { ((AddGroup)f).txtName.Text = "Work"; Accept(f); });
		book.AddrAddGroup();
		Assert.Equal(2u, Group(book, 1).UID);
		Select(book, 0);
		Answer(Yes);
		book.AddrDeleteGroup();
		Assert.Single(book.GroupView.Nodes);
		Assert.Equal("Work", book.GroupView.Nodes[0].Text);
		book.Close();
		Assert.Contains("<Name>Work</Name>", File.ReadAllText(Path.Combine(dir, "addrbook.xml")));
	}

	[Fact]
	public void AddsEditsAndDeletesContacts()
	{
		AddressBook book = Open(Xml);
		Select(book, 1);
		Answer(f => { ContactForm c = (ContactForm)f; c.txtName.Text = "Dan"; c.txtPhone.Text = "5"; c.txtEmail.Text = "dan@x.org"; Accept(f); });
		book.AddrAddContact();
		Assert.Equal(new[] { "Cid", "Dan" }, Names(book));
		book.ContactView.Items[1].Selected = true;
		Answer(f => { ContactForm c = (ContactForm)f; Assert.Equal("Dan", c.txtName.Text); c.txtCompany.Text = "Delta"; c.txtEmail.Text = "d2@x.org"; Accept(f); });
		book.AddrContactProperties();
		AddrContact dan = (AddrContact)book.ContactView.Items[1].Tag;
		Assert.Equal(new[] { "dan@x.org", "d2@x.org" }, dan.Emails);
		Assert.Equal("Delta", dan.Company);
		book.ContactView.Items[0].Selected = true;
		Answer(Yes);
		book.AddrDeleteContact();
		Assert.Equal(new[] { "Dan" }, Names(book));
		book.Close();
	}

	[Fact]
	public void DragMovesContactToAnotherGroup()
	{
		AddressBook book = Open(Xml);
		Select(book, 0, 1);
		Type t = typeof(AddressBook);
		System.Drawing.Point p = book.GroupView.PointToScreen(book.GroupView.Nodes[1].Bounds.Location + new System.Drawing.Size(3, 3));
		DragEventArgs e = new DragEventArgs(new DataObject("System.Windows.Forms.ListView", book.ContactView), 0, p.X, p.Y, DragDropEffects.Move, DragDropEffects.None);
		foreach (string h in new[] { "Groups_DragEnter", "GroupView_DragOver", "GroupView_DragDrop" })
			t.GetMethod(h, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(book, new object[] { book.GroupView, e });
		Assert.Equal(new[] { "Bob" }, Names(book));
		Assert.Same(book.GroupView.Nodes[0], book.GroupView.SelectedNode);
		Select(book, 1);
		Assert.Equal(new[] { "Cid", "Ann" }, Names(book));
		book.Close();
	}

	[Fact]
	public void SortsByColumnBothWays()
	{
		AddressBook book = Open(Xml);
		Select(book, 0);
		book.ContactView_ColumnClick(book.ContactView, new ColumnClickEventArgs(2));
		Assert.Equal(new[] { "Ann", "Bob" }, Names(book));
		book.ContactView_ColumnClick(book.ContactView, new ColumnClickEventArgs(2));
		Assert.Equal(new[] { "Bob", "Ann" }, Names(book));
		book.Close();
	}

	[Fact]
	public void ExportsAllGroupsOrSelectedOne()
	{
		AddressBook book = Open(Xml);
		Select(book, 1);
		book.savecsv.FileName = Path.Combine(dir, "all.csv");
		Answer(Yes, Accept);
		book.menuItem10.PerformClick();
		string[] all = File.ReadAllLines(Path.Combine(dir, "all.csv"));
		Assert.Equal("First Name;Last Name;Name;E-mail Address;Business Phone;Business Fax;Company", all[0]);
		Assert.Equal(5, all.Length);
		Assert.Equal("Ann;Lee;Ann;ann2@x.org;1;;Acme", all[3]);
		book.savecsv.FileName = Path.Combine(dir, "one.csv");
		Answer(f => f.DialogResult = DialogResult.No, Accept);
		book.menuItem10.PerformClick();
		string[] one = File.ReadAllLines(Path.Combine(dir, "one.csv"));
		Assert.Equal(new[] { all[0], ";Cid;Cid;cid@x.org;;;" }, one);
		book.Close();
	}

	[Fact]
	public void ImportsCsvIntoSelectedGroup()
	{
		AddressBook book = Open(Xml);
		File.WriteAllText(Path.Combine(dir, "in.csv"), "Company;e-mail address;Last Name;First Name;Name\r\nOrb;eve@x.org;Fox;Eve;\r\n");
		Select(book, 1);
		book.opencsv.FileName = Path.Combine(dir, "in.csv");
		Answer(Accept);
		book.menuItem2.PerformClick();
		Assert.Equal(new[] { "Cid", "eve@x.org" }, Names(book));
		AddrContact eve = (AddrContact)book.ContactView.Items[1].Tag;
		Assert.Equal("Eve Fox", eve.FIO);
		Assert.Equal("Orb", eve.Company);
		book.Close();
	}

	[Fact]
	public void ReturnsPickedContactAddresses()
	{
		AddressBook book = Open(Xml, true);
		Select(book, 0, 1);
		book.ContactView_ItemActivate(book.ContactView, EventArgs.Empty);
		Assert.Equal(new[] { "ann@x.org,Ann", "ann2@x.org,Ann" }, book.ContactAcc);
		Assert.Equal(DialogResult.OK, book.DialogResult);
	}
}
