using System;
using System.Data;

namespace Zaldebex
{
	/// <summary>
	/// Typed list of a folder's list view columns (columns.xml): column ID and width.
	/// </summary>
	public class XMLcolumList : DataSet
	{
		public columnDataTable column;

		public XMLcolumList()
		{
			DataSetName = "XMLcolumList";
			column = new columnDataTable();
			Tables.Add(column);
		}

		public class columnDataTable : DataTable
		{
			public columnDataTable() : base("column")
			{
				Columns.Add("ID", typeof(int)).DefaultValue = 0;
				Columns.Add("size", typeof(int)).DefaultValue = 0;
			}
			public int Count { get { return Rows.Count; } }
			public columnRow this[int i] { get { return (columnRow)Rows[i]; } }
			public columnRow NewcolumnRow() { return (columnRow)NewRow(); }
			public void AddcolumnRow(columnRow row) { Rows.Add(row); }
			protected override Type GetRowType() { return typeof(columnRow); }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new columnRow(builder); }
		}

		public class columnRow : DataRow
		{
			internal columnRow(DataRowBuilder rb) : base(rb) { }
			public int ID { get { return this["ID"] is int ? (int)this["ID"] : 0; } set { this["ID"] = value; } }
			public int size { get { return this["size"] is int ? (int)this["size"] : 0; } set { this["size"] = value; } }
		}
	}
}
