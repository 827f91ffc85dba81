using System;
using System.Data;

namespace Zaldebex
{
	/// <summary>
	/// Typed list of a folder's messages (msglist.xml). Every column has a default, so blank rows read back.
	/// </summary>
	public class XMLmsgList : DataSet
	{
		public messageDataTable message;

		public XMLmsgList()
		{
			DataSetName = "XMLmsgList";
			message = new messageDataTable();
			Tables.Add(message);
		}

		public class messageDataTable : DataTable
		{
			public messageDataTable() : base("message")
			{
				foreach (string c in new string[] { "ID", "fNameFull", "fName", "charSet", "fromEmail", "fromName", "mailerReceived", "mailerSent",
					"msgCreatedDate", "ServerArrived", "Subject", "origMsgIDifReport", "reportMsgID", "Attaches", "Recipients" })
					Columns.Add(c, typeof(string)).DefaultValue = "";
				foreach (string c in new string[] { "Forwarded", "Read", "Replied", "RequestRead" })
					Columns.Add(c, typeof(bool)).DefaultValue = false;
				foreach (string c in new string[] { "Priority", "Size", "CompressedSize", "MsgType", "MsgStatusType" })
					Columns.Add(c, typeof(int)).DefaultValue = 0;
			}
			public int Count { get { return Rows.Count; } }
			public messageRow this[int i] { get { return (messageRow)Rows[i]; } }
			public messageRow NewmessageRow() { return (messageRow)NewRow(); }
			public void AddmessageRow(messageRow row) { Rows.Add(row); }
			public void RemovemessageRow(messageRow row) { Rows.Remove(row); }
			protected override Type GetRowType() { return typeof(messageRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new messageRow(builder); }
		}

		public class messageRow : DataRow
		{
			internal messageRow(DataRowBuilder rb) : base(rb) { }
			private string S(string c) { return this[c] is string ? (string)this[c] : ""; }
			private int I(string c) { return this[c] is int ? (int)this[c] : 0; }
			private bool B(string c) { return this[c] is bool ? (bool)this[c] : false; }
			public string ID { get { return S("ID"); } set { this["ID"] = value; } }
			public string fNameFull { get { return S("fNameFull"); } set { this["fNameFull"] = value; } }
			public string fName { get { return S("fName"); } set { this["fName"] = value; } }
			public string charSet { get { return S("charSet"); } set { this["charSet"] = value; } }
			public string fromEmail { get { return S("fromEmail"); } set { this["fromEmail"] = value; } }
			public string fromName { get { return S("fromName"); } set { this["fromName"] = value; } }
			public string mailerReceived { get { return S("mailerReceived"); } set { this["mailerReceived"] = value; } }
			public string mailerSent { get { return S("mailerSent"); } set { this["mailerSent"] = value; } }
			public string msgCreatedDate { get { return S("msgCreatedDate"); } set { this["msgCreatedDate"] = value; } }
			public string ServerArrived { get { return S("ServerArrived"); } set { this["ServerArrived"] = value; } }
			public string Subject { get { return S("Subject"); } set { this["Subject"] = value; } }
			public string origMsgIDifReport { get { return S("origMsgIDifReport"); } set { this["origMsgIDifReport"] = value; } }
			public string reportMsgID { get { return S("reportMsgID"); } set { this["reportMsgID"] = value; } }
			public string Attaches { get { return S("Attaches"); } set { this["Attaches"] = value; } }
			public string Recipients { get { return S("Recipients"); } set { this["Recipients"] = value; } }
			public bool Forwarded { get { return B("Forwarded"); } set { this["Forwarded"] = value; } }
			public bool Read { get { return B("Read"); } set { this["Read"] = value; } }
			public bool Replied { get { return B("Replied"); } set { this["Replied"] = value; } }
			public bool RequestRead { get { return B("RequestRead"); } set { this["RequestRead"] = value; } }
			public int Priority { get { return I("Priority"); } set { this["Priority"] = value; } }
			public int Size { get { return I("Size"); } set { this["Size"] = value; } }
			public int CompressedSize { get { return I("CompressedSize"); } set { this["CompressedSize"] = value; } }
			public int MsgType { get { return I("MsgType"); } set { this["MsgType"] = value; } }
			public int MsgStatusType { get { return I("MsgStatusType"); } set { this["MsgStatusType"] = value; } }
		}
	}
}
