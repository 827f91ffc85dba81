/*
 * Holds one user's account record; new records start enabled, with MaxMsgSize zero, AllowExtSend
 * false and empty strings.
 */
using System;
using System.Windows.Forms;
using scutil;

namespace Zaldebex
{
    public class SrvUserInf
    {
        public String Email = "";
        public String Name = "";
        public String MboxPath = "";
        public String Password = "";
        public bool Enable = true;
        public int MaxMsgSize = 0;
        public bool AllowExtSend = false;
    }
}
