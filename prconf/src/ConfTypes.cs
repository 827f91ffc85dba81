/*
 * Plain data holders for the configuration tool. They are an ArrayList-backed list of modem
 * settings looked up by name, a modem settings record with serial defaults, a ListView column
 * comparer and a folder-node settings record. The types share no state, and callers fill and read
 * their fields directly.
 */
using System;
using System.Timers;
using System.Windows.Forms;
using System.Collections;

namespace prconf
{
    /// <summary>
    /// Wraps an untyped ArrayList that holds ModemInf entries; positions are zero-based and shift
    /// down after DelAt.
    /// </summary>
    public class ModemsArray
    {
        ArrayList array = null;
        public ModemsArray()
        {
            array = new ArrayList();
        }
        public int GetCount()
        {
            return array.Count;
        }
        public int Add( ModemInf item)
        {
            return array.Add(item);
        }
        /// <summary>
        /// Casts the stored object back; an out-of-range pos makes the ArrayList indexer throw.
        /// </summary>
        public ModemInf GetItem(int pos)
        {
            return (ModemInf)array[pos];
        }
        /// <summary>
        /// Linear, case-sensitive search on Name that returns the first match, so with duplicate
        /// names the later entries are never found; returns -1 when no entry matches.
        /// </summary>
        public int GetPos(string item)
        {
            for( int i = 0; i < array.Count; i++ )
                if( ((ModemInf)array[i]).Name == item )
                    return i;
            return -1;
        }
        public void Clear()
        {
            array.Clear();
        }
        /// <summary>
        /// A pos at or past the count is ignored, while a negative pos still reaches RemoveAt,
        /// which throws.
        /// </summary>
        public void DelAt(int pos)
        {
            int amount = array.Count;
            if( pos < amount )
                array.RemoveAt(pos);
        }
    }

    /// <summary>
    /// The defaults describe 9600 baud, 8 data bits and 1 stop bit; Parity and FlowControl are
    /// stored as int codes.
    /// </summary>
    public class ModemInf
    {
        public string Name = "";
        public string InitStr = "";
        public int Speed = 9600;
        public int DataBits = 8;
        public int StopBits = 1;
        public int Parity = 0;
        public int FlowControl = 1;
        public int ConnectTimeout = 0;
        public bool checkCTS = true;
        public bool checkDSR = true;

        /// <summary>
        /// Copies from inf when one is given; a null inf leaves every field at its default, so new
        /// ModemInf(null) gives a fresh default record.
        /// </summary>
        public ModemInf( ModemInf inf)
        {
            if( inf == null )
                return;
            
            Name = inf.Name;
            InitStr=inf.InitStr;
            Speed=inf.Speed;
            DataBits=inf.DataBits;
            StopBits=inf.StopBits;
            Parity=inf.Parity;
            FlowControl=inf.FlowControl;
            ConnectTimeout=inf.ConnectTimeout;
        }
    }

    public class ListViewItemComparer : IComparer
    {
        public int col;
        public SortOrder order;
        public ListViewItemComparer()
        {
            col = 0;
        }
        public ListViewItemComparer( int column, SortOrder sorder)
        {
            col = column;
            order = sorder;
        }
        
        /// <summary>
        /// Compares the Text of subitem col in two ListViewItems. Any order other than Ascending,
        /// including the None left by the parameterless constructor, swaps the arguments and sorts
        /// descending. A col past either item's subitems throws.
        /// </summary>
        public int Compare(object x, object y)
        {
            if( order == SortOrder.Ascending)
                return string.Compare(
                    ((ListViewItem)x).SubItems[col].Text,
                    ((ListViewItem)y).SubItems[col].Text);
            else
                return string.Compare(
                    ((ListViewItem)y).SubItems[col].Text,
                    ((ListViewItem)x).SubItems[col].Text);
        }
    }

    public class FldNodeSet
    {
        public int MsgCnt = 0;
        public int ImgIndex = 0;
        public int Mode = 0;
        public string FldName = "";
        public string FldMboxPath = "";
        public string FldFullName = "";
        public ArrayList columns = new ArrayList();
    }

    public class ConfWnd1
    {
        public ConfWnd1()
        {
        }
    }
}
