/*
 * Keeps an ordered list of SrvUserInf records in an ArrayList, reached by index; GetPos turns a
 * user name into a position that callers can pass to GetItem or DelAt.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using scutil;
namespace Zaldebex
{
    public class SrvUsersArray
    {
        private ArrayList array;
        public SrvUsersArray()
        {
            array = new ArrayList();
        }
        public int GetCount() { return array.Count; }
        public int Add(SrvUserInf item) { return array.Add(item); }
        public SrvUserInf GetItem(int pos) { return (SrvUserInf)array[pos]; }
        /// <summary>
        /// Returns the index of the first user whose Name equals item ignoring case, or -1 if none
        /// matches.
        /// </summary>
        public int GetPos(String item) { for (int i = 0; i < array.Count; i++) if (String.Compare(GetItem(i).Name, item, true) == 0) return i; return -1; }
        public void Clear() { array.Clear(); }
        /// <summary>
        /// Positions at or past the end are ignored; a negative position still reaches RemoveAt,
        /// which throws.
        /// </summary>
        public void DelAt(int pos) { int e = array.Count; if (pos < e) array.RemoveAt(pos); }
    }
}
