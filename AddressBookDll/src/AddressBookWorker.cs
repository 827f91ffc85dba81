/*
 * Moves address book data between three forms: a semicolon-separated CSV whose columns are found
 * through alias lists in a config file, an XML file of groups that hold contacts, and a semicolon
 * CSV with a fixed seven-column header. GetContactsFromCSV matches each config line to a header
 * column with PosInHdr, then pulls each row's fields with GetCsvVal. GetAddressBookXML and
 * SaveAddressBookToXML are a pair: the loader reads child elements by position, so it depends on
 * the element order the saver writes. The class keeps no state between calls.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace AddressBookDll
{
	public class AddressBookWorker
	{
		#region ReadCSVFile
		private string ReadLineFromFile (ref FileStream csvread)
		{
			string retstr="";
			byte[] b = new byte[1];
			while ((csvread.Read(b, 0, 1) == 1) || (b[0] != (byte)13)) 
			{
				retstr += b.ToString();
			}
			return retstr;
		}

		/// <summary>
		/// Returns the nLang-th (zero-based) '='-separated segment of inistr by moving begPos and
		/// endPos forward one '=' per pass; for "a=b=c" and nLang 1 the first pass yields "a" and
		/// the second yields "b".
		/// </summary>
		private string ReadIniName (int nLang, string inistr)
		{			
			string retStr = "";
			int begPos = -1;
			int endPos = -1;

			for (int i=0; i<=nLang; i++)
			{
				begPos = endPos;
				endPos = inistr.IndexOf("=", begPos+1);
				if(endPos == -1) endPos = inistr.Length;
				retStr = inistr.Substring(begPos+1, endPos-begPos-1);
			}

			return retStr;
		}


		/// <summary>
		/// Returns the zero-based index of the first header column that equals any of the aliases,
		/// ignoring case; header columns are the outer loop, so the earliest matching column wins.
		/// For hdr "Name;E-mail;" and niks {"mail","e-mail"} the result is 1.
		/// </summary>
		public int PosInHdr(string hdr, string[] niks)
		{
			int i=0;
			int j=0;
			string[] sHdr = null;
			string term = ";";
			char[] sep = term.ToCharArray();

			if ((hdr == null)||(hdr.Length <= 0)) return -1;
			sHdr = hdr.Split(sep);
			for (i=0; (sHdr != null)&&(i < sHdr.Length); i++)
			{
				for (j=0; (niks != null)&&(j < niks.Length); j++)
				{
					if (niks[j].ToLower() == sHdr[i].ToLower()) return i;					
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the field at zero-based pos in a ';'-separated line, or null when the line is
		/// null or empty, pos is negative, or pos is past the last field; for "a;b;c", pos 2 gives
		/// "c" and pos 3 gives null.
		/// </summary>
		public string GetCsvVal(int pos, string line)
		{
			int i=0;
			string[] sLine = null;
			string term = ";";
			char[] sep = term.ToCharArray();

			if ((line == null)||(line.Length <= 0)) return null;
			if (pos < 0) return null;

			sLine = line.Split(sep);
			for (i=0; (sLine != null)&&(i < sLine.Length); i++)
			{
				if (i == pos) return sLine[i];					
			}
			return null;
		}


		public Contacts GetContactsFromCSV(string localpath, string configpath)
		{
			// Both the data file and the config file must exist; otherwise the caller gets null
			// rather than an empty Contacts.
			if ((!File.Exists(localpath)) || (!File.Exists(configpath))) return null;
			
			Contacts retContacts = new Contacts();
			// Encoding.Default is the system ANSI code page, so non-ASCII text reads correctly
			// only if the CSV was saved in that code page.
			StreamReader csvread = new StreamReader(localpath, System.Text.Encoding.Default);
			string csvline;
			// The header is the first line of the CSV, with an extra ';' that PosInHdr sees as one
			// more empty column; the loop below then reads the remaining lines as data rows.
			string hdr = csvread.ReadLine()+";";

			StreamReader inifile = new StreamReader(configpath, System.Text.Encoding.Default);
			string lineIni = "";
			int numLine = 0;
			string[] ini_nik = null;
			string[] ini_w = null;
			string[] ini_n = null;
			string[] ini_s = null;
			string[] ini_p = null;
			string[] ini_f = null;
			string[] ini_c = null;
			int pos_nik = -1;
			int pos_w = -1;
			int pos_n = -1;
			int pos_s = -1;
			int pos_p = -1;
			int pos_f = -1;
			int pos_c = -1;
			// Each config line is a '='-separated list of header aliases, and its line number
			// decides the field: 0 email, 1 and 2 the two FIO parts, 3 Name, 4 Phone, 5 Fax, 6
			// Company. Lines after the seventh are ignored, and any field with no line keeps
			// position -1, so GetCsvVal returns null for it and the field stays unset.
			while(inifile.Peek() >= 0)
			{
				lineIni = inifile.ReadLine();
				string term = "=";
				char[] sep = term.ToCharArray();
				switch (numLine)
				{
					case 0:
						ini_nik = lineIni.Split(sep);
						pos_nik = PosInHdr(hdr, ini_nik);
						break;
					case 1:
						ini_w = lineIni.Split(sep);
						pos_w = PosInHdr(hdr, ini_w);
						break;
					case 2:
						ini_n = lineIni.Split(sep);
						pos_n = PosInHdr(hdr, ini_n);
						break;
					case 3:
						ini_s = lineIni.Split(sep);
						pos_s = PosInHdr(hdr, ini_s);
						break;
					case 4:
						ini_p = lineIni.Split(sep);
						pos_p = PosInHdr(hdr, ini_p);
						break;
					case 5:
						ini_f = lineIni.Split(sep);
						pos_f = PosInHdr(hdr, ini_f);
						break;
					case 6:
						ini_c = lineIni.Split(sep);
						pos_c = PosInHdr(hdr, ini_c);
						break;
				}
				numLine++;
			}

			while (csvread.Peek() >= 0)
			{
				string retstr = "";
				csvline = csvread.ReadLine();
				AddrContact newContact = new AddrContact();
				retstr = GetCsvVal(pos_w, csvline);
				if ((retstr != null) && (retstr.Length > 0))
				{
					// FIO is built as the line-1 column, a space, then the line-2 column;
					// concatenating onto the initial null treats it as empty, so "Ivanov" and
					// "Ivan" give "Ivanov Ivan".
					newContact.FIO += retstr;
					newContact.FIO +=  " ";
				}
				retstr = GetCsvVal(pos_n, csvline);
				if ((retstr != null) && (retstr.Length > 0))
				{
					newContact.FIO += retstr;
				}
				retstr = GetCsvVal(pos_s, csvline);
				if ((retstr != null) && (retstr.Length > 0))
				{
					newContact.Name = retstr;
				}
				if (newContact.Name == null) newContact.Name = "";
				// Each imported contact gets exactly one email slot, which stays null when the row
				// has no email column value.
				newContact.Emails = new string[1];
				retstr = GetCsvVal(pos_nik, csvline);
				if ((retstr != null) && (retstr.Length > 0)) newContact.Emails[0] = retstr;
				retstr = GetCsvVal(pos_p, csvline);
				if ((retstr != null) && (retstr.Length > 0))
				{
					newContact.Phone = retstr;
				}
				retstr = GetCsvVal(pos_f, csvline);
				if ((retstr != null) && (retstr.Length > 0))
				{
					newContact.Fax = retstr;
				}
				retstr = GetCsvVal(pos_c, csvline);
				if ((retstr != null) && (retstr.Length > 0))
				{
					newContact.Company = retstr;
				}
				// A contact with no name takes its email as its display name, which can be null
				// when the email slot is empty.
				if ((newContact.Name != null)&&(newContact.Name.Length == 0)) 
					newContact.Name = newContact.Emails[0];

				retContacts.AddContact(newContact);
			}
			csvread.Close();
			inifile.Close();			
			return retContacts;

		}


		#endregion ReadCSVFile

		#region ReadWriteXML

		/// <summary>
		/// Builds Contacts from the child elements of a Contacts node and returns null when there
		/// are none. Each contact's properties are read by position (FIO, Name, Emails, Phone, Fax,
		/// Company), which is the order SaveAddressBookToXML writes; element names are not checked.
		/// </summary>
		private Contacts GetContactsXML( XmlNode ContactsXML)
		{

			XmlNodeList ContactsNodes = ContactsXML.ChildNodes;
			if (ContactsNodes.Count <= 0) return null;
			/* Creating Contacts and ArrayList for saving there contacts from file*/
			Contacts retcontacts = new Contacts();
			
			/* Cycle for reading data from file and putting it to ArrayList */
			for (int i = 0; i < ContactsNodes.Count; i++)
			{
				/* Every contact is subnodes of ContactsNodes, we are
				 * saving them and calling every particular parameter by index*/
				XmlNodeList ContactProperties = ContactsNodes[i].ChildNodes;

				AddrContact newContact = new AddrContact();

				
				//FIO subnode of every contact
				newContact.FIO = ContactProperties[0].InnerText;
				//NAME
				newContact.Name = ContactProperties[1].InnerText;
				//Email, may be there are few emails, so we call EmailChildNodes[j] for easy view
				if (ContactProperties[2].HasChildNodes)
				{
					XmlNodeList EmailChildNodes = ContactProperties[2].ChildNodes;
					// Every child of the Emails element becomes one address; an Emails element
					// with no children gives an empty array rather than null.
					newContact.Emails = new string[EmailChildNodes.Count];
					for (int j = 0; j < EmailChildNodes.Count; j++)
						newContact.Emails[j] = EmailChildNodes[j].InnerText;
				}
				else
				{
					newContact.Emails = new string[0];
				}

				//Phone
				newContact.Phone = ContactProperties[3].InnerText; 
				//Fax
				newContact.Fax = ContactProperties[4].InnerText; 
				//Company
				newContact.Company = ContactProperties[5].InnerText;
				
				retcontacts.AddContact(newContact);
			}

			return retcontacts;
		}

		public Groups GetAddressBookXML(string xmlpath)
		{
			// A missing file is first created as an empty book (AddressBook/Groups), so the load
			// below always has a file to read and a first call returns an empty Groups.
			if (!File.Exists(xmlpath))
			{
				//создадим пустую  адресную книжку
				XmlDocument xdoc = new XmlDocument();
				xdoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><AddressBook><Groups></Groups></AddressBook>");
				FileStream xfile = new FileStream(xmlpath, System.IO.FileMode.Create);
				XmlTextWriter w = new XmlTextWriter(xfile, Encoding.UTF8);
				xdoc.WriteTo(w);
				w.Close();
			}
			XmlDocument ownerDoc = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the file are not fetched.
			ownerDoc.XmlResolver = null;
			try
			{
				ownerDoc.Load (xmlpath); //загрузка XML-файла с диска
				// Group elements are collected from anywhere in the document in document order,
				// and their children are read by position: 0 Name, 1 UID, 2 Parent, 3 Contacts.
				XmlNodeList Groups = ownerDoc.GetElementsByTagName("Group");

				Groups retGroups = new Groups();
				if (Groups.Count > 0) 
				{
					for (int i=0; i<Groups.Count; i++)
					{
						XmlNodeList GroupChildNodes = Groups[i].ChildNodes;
						AddrGroup newGroup = new AddrGroup();
						newGroup.Name = GroupChildNodes[0].InnerText;
						// Convert.ToUInt32 throws FormatException or OverflowException for
						// non-numeric or out-of-range text; only XmlException is caught below.
						newGroup.UID = Convert.ToUInt32(GroupChildNodes[1].InnerText);
						newGroup.Parent = Convert.ToUInt32(GroupChildNodes[2].InnerText);
						if (GroupChildNodes[3].HasChildNodes) // если есть контакты, проверяем правильность заполнения.
						{
							newGroup.AddrContacts = GetContactsXML(GroupChildNodes[3]);
						}
						else
						{
							newGroup.AddrContacts = new Contacts();
						}
						// The bool from AddGroup is ignored, so a group whose parent is not
						// already loaded is silently dropped; the saver writes groups in insertion
						// order, which keeps parents ahead of children.
						retGroups.AddGroup(newGroup);
					}
				}
				return retGroups;
			}
			catch(XmlException ex)
			{
				throw ex;
			}
		}

		public void SaveAddressBookToXML(Groups AddressBook, string filename)
		{
			XmlDocument addrbook = new XmlDocument();
			addrbook.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\" ?><AddressBook><Groups></Groups></AddressBook>");
			// Groups are appended under the Groups element, the first child of the AddressBook
			// root.
			XmlNode xrootelement = addrbook.DocumentElement.FirstChild;

			//проходим по каждой группе
			//создаем корневой элемент груп
			foreach(AddrGroup addrg in AddressBook)
			{
				// The group element is named "UIN" but is read back by position, so only the
				// append order below matters.
				XmlElement xel = addrbook.CreateElement("Group");
				
				//заполнение параметров группы
				XmlElement xUID = addrbook.CreateElement("UIN");
				XmlElement xName = addrbook.CreateElement("Name");
				XmlElement xParent = addrbook.CreateElement("Parent");
				XmlElement xContacts = addrbook.CreateElement("Contacts");

				
				xUID.InnerText = Convert.ToString(addrg.UID);
				xName.InnerText = addrg.Name;
				xParent.InnerText = Convert.ToString(addrg.Parent);
				foreach(AddrContact AddrCont in addrg.AddrContacts)
				{
					XmlElement xContact = addrbook.CreateElement("Contact");
					//заполнение параметров контактов
					XmlElement xContactFIO = addrbook.CreateElement("FIO");
					XmlElement xContactName = addrbook.CreateElement("Name");
					XmlElement xContactEmails = addrbook.CreateElement("Emails");
					XmlElement xContactPhone = addrbook.CreateElement("Phone");
					XmlElement xContactFax = addrbook.CreateElement("Fax");
					XmlElement xContactCompany = addrbook.CreateElement("Company");


					xContactFIO.InnerText = AddrCont.FIO;
					xContact.AppendChild(xContactFIO);
					xContactName.InnerText =  AddrCont.Name; 
					xContact.AppendChild(xContactName);
					if ((AddrCont.Emails != null) && (AddrCont.Emails.Length > 0))
					{
						for (int i=0; i<AddrCont.Emails.Length; i++)
						{
							XmlElement xContactEmail = addrbook.CreateElement("Email");
							xContactEmail.InnerText = AddrCont.Emails[i];
							xContactEmails.AppendChild(xContactEmail);
						}
					}
					// Emails is appended even when empty, so Phone, Fax and Company keep positions
					// 3 to 5 for GetContactsXML.
					xContact.AppendChild(xContactEmails);
					xContactPhone.InnerText = AddrCont.Phone;
					xContact.AppendChild(xContactPhone);
					xContactFax.InnerText = AddrCont.Fax;
					xContact.AppendChild(xContactFax);
					xContactCompany.InnerText = AddrCont.Company; 
					xContact.AppendChild(xContactCompany);
					xContacts.AppendChild(xContact);

				}
				// Children must go in as Name, UID, Parent, Contacts because GetAddressBookXML
				// reads them by index in that order.
				xel.AppendChild(xName);
				xel.AppendChild(xUID);
				xel.AppendChild(xParent);
				xel.AppendChild(xContacts);
				
				xrootelement.AppendChild(xel);
			}
			// Save replaces any existing file at filename.
			addrbook.Save(filename);
		}
		#endregion

		#region Outlook CSV Line Ops
		/// <summary>
		/// Writes one row per email address, so a contact with three emails produces three rows
		/// that differ only in the email column. A contact without emails gets one row with an empty email column.
		/// </summary>
		public void SaveContactsToCSV(Contacts cnts, string path)
		{
			try
			{
				using (StreamWriter sw = new StreamWriter(path, false,  Encoding.Default))
				{
					sw.WriteLine("First Name;Last Name;Name;E-mail Address;Business Phone;Business Fax;Company");
					foreach (AddrContact cnt in cnts)
					{
						// A one-slot array with a null entry gives the single row for a contact
						// without emails; null concatenates as an empty column.
						string[] emails = ((cnt.Emails != null) && (cnt.Emails.Length > 0)) ? cnt.Emails : new string[1];
						for (int i=0; i<emails.Length;i++)
						{
							string FirstName = "";
							string LastName = "";
							//целый контакт в адрессбуке нет явомы разделения на фамилию имя-отчество
							//разделим на Имя и остальное
							if ((cnt.FIO.Length > 0)&&(cnt.FIO.LastIndexOf(" ") > 0))
							{
								int pos = cnt.FIO.LastIndexOf(" ");
								FirstName = cnt.FIO.Substring(0, pos);
								LastName = cnt.FIO.Substring(pos+1);
							}
							else if (cnt.FIO.Length > 0)
							{
								LastName = cnt.FIO;
							}

							sw.WriteLine(FirstName + ";" + LastName + ";" + cnt.Name + ";" + emails[i] +";" + cnt.Phone + ";" + cnt.Fax + ";" + cnt.Company);
						}
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
				

		}

		/// <summary>
		/// Returns the 1-based column number of Term in a ';'-separated header, for use by
		/// GetCSVValue, or -1 when either string is empty or none of the three checks below
		/// matches.
		/// </summary>
		private int SemicolonsCount(string SourceStr, string Term)
		{
			int countRes  = -1;
			if ((SourceStr.Length == 0) ||(Term.Length == 0))
				return countRes;
			int countSemicolons = 0;
			int posInSemicolon = 0;
			// Counts the ';' characters after index 0, plus one; for "A;B;C" the search finds 1,
			// then 3, then -1, giving 3.
			while (posInSemicolon != -1) 
			{	
				posInSemicolon = SourceStr.IndexOf(";", posInSemicolon+1);
				countSemicolons++;
			}
			// A header that starts with Term followed by ';' means the first column.
			if (SourceStr.IndexOf(Term + ";", 0) == 0) // value besides first value in string		First;value	
			{
				countRes = 1;
				return countRes;
			}
			// When the first ";Term" begins at the last ';', Term is the last column, so the field
			// count is its number: "A;B;C" with Term "C" gives 3.
			if (SourceStr.IndexOf(";" + Term, 0) == SourceStr.LastIndexOf(";")) // value besides last value in string
			{
				countRes = countSemicolons;
				return countRes;
			}
		
			posInSemicolon = -1;
			// For a middle column, counts ';' characters up to and including the one before Term:
			// "A;B;C" with Term "B" gives lastPos 1, then finds ';' at 1 and 3 and returns 2.
			int lastPos = SourceStr.LastIndexOf(";" + Term + ";");
			if (lastPos >= 0)
			{
				countRes = 0;
				do 
				{	
					posInSemicolon = SourceStr.IndexOf(";", posInSemicolon+1);
					countRes++;
				} 
				while (posInSemicolon <= lastPos);
			}
			return countRes;
		}

		/// <summary>
		/// Looks up fieldname's column number in header1 and returns that field of line, or "" when
		/// the column is not found.
		/// </summary>
		private string GetCSVValue(string header1, string fieldname, string line)
		{
			string retStr = "";
			int pos = 0;
			if ((pos = SemicolonsCount(header1, fieldname)) > 0)
			{
				int index = -1;
				// Moves index to the pos-th ';' in line, so the wanted field ends right before it;
				// for the last column the line needs a ';' after the field.
				for (int i=0; i<pos; i++)
				{
					index = line.IndexOf(";",index+1);
				}
				if (pos == 1)
				{
					retStr = line.Substring(0, index);
				}
				else
				{
					// For later columns, the field starts after the previous ';': with "x;y;z;"
					// and pos 2, index is 3, begin is 1, and the result is "y".
					int begin =  line.Substring(0, index).LastIndexOf(";");
					retStr = line.Substring(begin+1, index-begin-1);
				}
			}
			return retStr;
		}
		#endregion	
	}
}
