using System;
using System.Collections;

namespace AddressBookDll
{
	/// <summary>
	/// One group of the book; Parent 0 marks a top-level group.
	/// </summary>
	public class AddrGroup
	{
		public string Name = "";
		public UInt32 UID = 0;
		public UInt32 Parent = 0;
		public Contacts AddrContacts = new Contacts();
	}

	/// <summary>
	/// One contact; the first of Emails is the one the lists show.
	/// </summary>
	public class AddrContact
	{
		public string FIO = "";
		public string Name = "";
		public string Phone = "";
		public string Fax = "";
		public string Company = "";
		public string[] Emails = new string[0];
	}

	/// <summary>
	/// Holds the contacts of a group as a flat list, the way Groups holds groups.
	/// </summary>
	public class Contacts
	{
		ArrayList ContactsList;
		public Contacts()
		{
			ContactsList = new ArrayList();
		}
		public void AddContact(AddrContact contact)
		{
			ContactsList.Add(contact);
		}
		public void RemoveContact(AddrContact contact)
		{
			ContactsList.Remove(contact);
		}
		public IEnumerator GetEnumerator()
		{
			return ContactsList.GetEnumerator();
		}
	}
}
