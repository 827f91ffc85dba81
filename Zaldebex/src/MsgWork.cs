using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using scutil;

namespace Zaldebex
{
    public partial class MsgWork
    {       
        /// <summary>
        /// Shared state for the mail client. Many methods reuse the single msgList below, so each
        /// one clears it before loading.
        /// </summary>
        public Log              ULog = new Log();
        public XMLmsgList       msgList = new XMLmsgList();
        public InitSet          iniSet = new InitSet();
        public string           AddrBookFile = "";
        public RadmSockFn       radmWork = new RadmSockFn();
        public string           ProgRootKey = "";                       

        public FiltersArray     MsgFltArr = new FiltersArray();
        public AftTasksArray    AftTasksArr = new AftTasksArray();
        public ConnProfArray    ConnProfArr = new ConnProfArray();        
        public UsersArray       UsrsArr = new UsersArray();
        public string           Err = "";


        #region Shell Icons...

        /// <summary>
        /// Flags for SHGetFileInfo. SHGFI_LARGEICON is zero, so it only means "not small".
        /// </summary>
        public const uint SHGFI_DISPLAYNAME = 0x000000200;
        public const uint SHGFI_TYPENAME    = 0x000000400;
        public const uint SHGFI_ICON        = 0x000000100; // get icon
        public const uint SHGFI_LARGEICON   = 0x000000000; // get large icon
        public const uint SHGFI_SMALLICON   = 0x000000001; // get small icon

        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
        [DllImport("user32.dll")]
        public static extern bool DestroyIcon(IntPtr hIcon);

        #endregion

        public MsgWork()
        {
        }        
        
        ///////////////////////////////////////////////////////////////////////////
        public bool IsRunSrvRadmSess                        = false;
        public bool IsMailerLight                           = false;
        /// <summary>
        /// Claims the single session flag that IsRunSrvRadmSess holds. This method sets the flag
        /// but never clears it, so whoever gets true must reset it when the session ends.
        /// </summary>
        public bool EnterRadmSess()
        {
            Cursor.Current = Cursors.WaitCursor;
            if (IsRunSrvRadmSess == false)
            {
                IsRunSrvRadmSess = true;
                return true;
            }
            // When the flag is taken, polls it up to 60 times at 100 ms each, so the caller blocks
            // for about 6 seconds before giving up.
            for (int i = 0; i < 60; i++)
            {
                if (IsRunSrvRadmSess == false)
                {
                    IsRunSrvRadmSess = true;
                    return true;
                }

                Thread.Sleep(100);
            }
            // Lets pending window messages run before the modal warning is shown.
            Application.DoEvents();
            Mbox("Currently you have another session with FleetMail Server Light. Please try later");
            return false;
        }

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Проверка и инициализация глобальных настроек программы
        /// </summary>
        /// <returns> i>=0  - всё Ok
        ///           i=-1 - грубая ошибка, дальнейшая работа не возможна
        /// </returns>
        public int FirstRunInit()
        {
            // Returns -1 when work cannot continue and 1 when it succeeded. Some failed reads,
            // such as the sender name and mail, only show a warning and the run goes on.
            string          s = "";

            // The key is opened writable because the GetSet helpers may write values back.
            RegistryKey     r9k = Registry.LocalMachine.OpenSubKey(ProgRootKey, true);
            if (r9k == null)
            {
                Mbox("Failed open registry key {0}", ProgRootKey);
                return -1;
            }
            // Every working folder is built under WorkDir, so failing to read it is fatal.
            if (WorkRegistry.GetStringVal(ref r9k, "WorkDir", ref iniSet.WorkDir, ref s) == false)
            {
                Mbox("ERROR: failed read registry value, error: <{0}>", s);
                r9k.Close();
                return -1;
            }
            string path = string.Format("{0}\\log", iniSet.WorkDir);
            iniSet.LogDir = path;
            // Directory.CreateDirectory also creates missing parent folders, so the nested
            // transport folders below work even on a first run.
            if (Directory.Exists(iniSet.LogDir) == false)
            {
                Directory.CreateDirectory(iniSet.LogDir);
            }
            // The log folder is set before LogLevel is read, so the logger gets its folder first.
            ULog.LogDir = iniSet.LogDir;

            path = string.Format("{0}\\folders", iniSet.WorkDir);
            iniSet.FoldersDir = path;
            if (Directory.Exists(iniSet.FoldersDir) == false)
            {
                Directory.CreateDirectory(iniSet.FoldersDir);
            }

            path = string.Format("{0}\\temp", iniSet.WorkDir);
            iniSet.TempDir = path;
            if (Directory.Exists(iniSet.TempDir) == false)
            {
                Directory.CreateDirectory(iniSet.TempDir);
            }           

            path = string.Format("{0}\\bad", iniSet.WorkDir);
            iniSet.BadDir = path;
            if (Directory.Exists(iniSet.BadDir) == false)
            {
                Directory.CreateDirectory(iniSet.BadDir);
            }

            path = string.Format("{0}\\transport", iniSet.WorkDir);
            iniSet.TransportDir = path;
            if (Directory.Exists(iniSet.TransportDir) == false)
            {
                Directory.CreateDirectory(iniSet.TransportDir);
            }
            path = string.Format("{0}\\out", iniSet.TransportDir);
            iniSet.TransOutDir = path;
            if (Directory.Exists(iniSet.TransOutDir) == false)
            {
                Directory.CreateDirectory(iniSet.TransOutDir);
            }
            path = string.Format("{0}\\in", iniSet.TransportDir);
            iniSet.TransInDir = path;
            if (Directory.Exists(iniSet.TransInDir) == false)
            {
                Directory.CreateDirectory(iniSet.TransInDir);
            }
            path = string.Format("{0}\\compress", iniSet.TransportDir);
            iniSet.TransComprDir = path;
            if (Directory.Exists(iniSet.TransComprDir) == false)
            {
                Directory.CreateDirectory(iniSet.TransComprDir);
            }
            path = string.Format("{0}\\decompress", iniSet.TransportDir);
            iniSet.TransDecomprDir = path;
            if (Directory.Exists(iniSet.TransDecomprDir) == false)
            {
                Directory.CreateDirectory(iniSet.TransDecomprDir);
            }

            
            if (WorkRegistry.GetSetDwordVal(ref r9k, "LogLevel", ref iniSet.LogLevel, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
            }
            ULog.InitLevel = iniSet.LogLevel;            

            this.AddrBookFile = string.Format("{0}\\addrbook.xml", iniSet.WorkDir);

            if (WorkRegistry.GetStringVal(ref r9k, "SenderName", ref iniSet.SenderName, ref s) == false)
            {
                Mbox("ERROR: failed read registry value, error: <{0}>", s);
            }
            if (WorkRegistry.GetStringVal(ref r9k, "SenderMail", ref iniSet.SenderMail, ref s) == false)
            {
                Mbox("ERROR: failed read registry value, error: <{0}>", s);
            }
            if (WorkRegistry.GetSetDwordVal(ref r9k, "SignPlaceType", ref iniSet.MsgSignType, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            if (WorkRegistry.GetSetStringVal(ref r9k, "SignText", ref iniSet.MsgSignatureText, ref s) == false)
            {
                Mbox("ERROR: failed read registry value, error: <{0}>", s);
                return -1;
            }

            if (WorkRegistry.GetSetDwordVal(ref r9k, "ListenRadm", ref iniSet.ListenRadm, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            // Print and editor font values fall back to Arial 12 and Tahoma 12 when they cannot be
            // read or written.
            if (WorkRegistry.GetSetDwordVal(ref r9k, "PrnFontSize", ref iniSet.PrnFntSize, ref s) == false)
            {
                iniSet.PrnFntSize = 12;                
            }
            if (WorkRegistry.GetSetStringVal(ref r9k, "PrnFontName", ref iniSet.PrnFntName, ref s) == false)
            {
                iniSet.PrnFntName = "Arial";
            }

            if (WorkRegistry.GetSetDwordVal(ref r9k, "MsgEditFontSize", ref iniSet.MsgEditFontSize, ref s) == false)
            {
                iniSet.MsgEditFontSize = 12;
            }
            if (WorkRegistry.GetSetStringVal(ref r9k, "MsgEditFontName", ref iniSet.MsgEditFontName, ref s) == false)
            {
                iniSet.MsgEditFontName = "Tahoma";
            }

            // Creates the WndSizePos subkey if it does not exist. The handle returned is not used
            // any further in this method.
            RegistryKey subKey = r9k.CreateSubKey("WndSizePos");
            if (subKey == null)
            {
                Mbox("ERROR: failed create subkey <WndSizePos>");
                return -1;
            }

            // Server Light connection values are read only in light mode. Only a port failure is
            // fatal.
            if (this.IsMailerLight)
            {
                if (WorkRegistry.GetStringVal(ref r9k, "SrvLightIP", ref iniSet.SrvLightIP, ref s) == false)
                {
                    Mbox("ERROR: failed read registry value, error: <{0}>", s);
                }
                if (WorkRegistry.GetStringVal(ref r9k, "SrvLightUserName", ref iniSet.SrvLightUser, ref s) == false)
                {
                    Mbox("ERROR: failed read registry value, error: <{0}>", s);
                }
                if (WorkRegistry.GetSetDwordVal(ref r9k, "SrvLightPort", ref iniSet.SrvLightPort, ref s) == false)
                {
                    Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                    return -1;
                }
            }
            r9k.Close();


            // Light mode returns here, so the transport key and its timeouts and ports are never
            // read or required.
            if (this.IsMailerLight == true)
            {
                return 1;
            }


            // The transport settings are a separate subkey, and every value in it is required.
            r9k = Registry.LocalMachine.OpenSubKey(ProgRootKey + "\\transport", true);
            if (r9k == null)
            {
                Mbox("Failed open registry key {0}\\transport", ProgRootKey);
                return -1;
            }
            if (WorkRegistry.GetSetDwordVal(ref r9k, "MaxRcvCmdTimeOut", ref iniSet.MaxRcvCmdTimeOut, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            if (WorkRegistry.GetSetDwordVal(ref r9k, "TransfTimeout", ref iniSet.TransfTimeout, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            if (WorkRegistry.GetSetDwordVal(ref r9k, "TransfBlockSize", ref iniSet.TransfBlockSize, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            if (WorkRegistry.GetSetDwordVal(ref r9k, "TransfMaxRepair", ref iniSet.TransfMaxRepair, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            if (WorkRegistry.GetSetDwordVal(ref r9k, "TcpPort", ref iniSet.TcpPort, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            if (WorkRegistry.GetSetDwordVal(ref r9k, "RadmTcpPort", ref iniSet.RadmTcpPort, ref s) == false)
            {
                Mbox("ERROR: failed write/read registry value, error: <{0}>", s);
                return -1;
            }
            r9k.Close();            

            return 1;
        }

        ///////////////////////////////////////////////////////////////////////////
        public bool IsValidEmail(string strIn)
        {
            // Accepts a local part made of word characters, '-' and '.', then either dotted domain
            // labels or a bracketed IPv4 form. The ending is 2 to 4 letters or 1 to 3 digits, so
            // longer top-level names fail.
            return Regex.IsMatch(strIn, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        }
        
        ///////////////////////////////////////////////////////////////////////////
        public Icon GetIconFromFname(string Fname)
        {
            if (Fname == null || Fname.Length <= 0)
            {
                return null;
            }

            // Names with no dot have no extension to look up, so no icon is returned.
            if (Fname.IndexOf(".") < 0)
            {
                return null;
            }
            string restr = Fname.Substring(Fname.LastIndexOf(".") + 1);
            if (restr == null || restr.Length <= 0)
            {
                return null;
            }

            // SHGetFileInfo is given a real file path, so one small file per extension is kept in
            // TempDir. The shell then picks the icon by that extension, for example "test.pdf" for
            // "a.b.pdf".
            string tempfname = iniSet.TempDir + "\\test." + restr;

            // The stub file is created once and reused on later calls for the same extension.
            if (File.Exists(tempfname) == false)
            {
                using (FileStream fs = File.Create(tempfname, 1024))
                {
                    Byte[] info = new UTF8Encoding(true).GetBytes("This is some text in the file.");
                    fs.Write(info, 0, info.Length);
                    fs.Close();
                }
            }

            SHFILEINFO shinfo = new SHFILEINFO();
            // Asks only for the small icon. The Icon is a copy, so the shell's handle is destroyed.
            SHGetFileInfo(tempfname, 0,  ref shinfo, (uint)Marshal.SizeOf(shinfo), SHGFI_ICON | SHGFI_SMALLICON);
            Icon ic = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            DestroyIcon(shinfo.hIcon);
            return ic;
        }

        ///////////////////////////////////////////////////////////////////////////
        public void GetEmailName(string str, ref string Email, ref string Name)
        {
            int ind1 = 0, ind2 = 0;
            if ((ind1 = str.IndexOf("<")) > 0)
            {
                if ((ind2 = str.IndexOf(">")) > 0)
                {
                    Email = str.Substring(ind1 + 1, ind2 - ind1 - 1);

                    string restr = str.Substring(0, ind1);
                    // When the name part holds quotes, only the text between the first pair is
                    // kept. Without quotes the whole prefix, spaces included, becomes the name.
                    if ((ind1 = restr.IndexOf("\"")) >= 0)
                    {
                        restr = restr.Substring(ind1 + 1);
                        if ((ind2 = restr.IndexOf("\"")) >= 0)
                        {
                            restr = restr.Substring(0, ind2);
                        }
                    }
                    Name = restr;
                    return;
                }
            }
            if ((ind1 = str.IndexOf("<")) >= 0)
            {
                if ((ind2 = str.IndexOf(">")) > 0)
                {
                    Email = str.Substring(ind1 + 1, ind2 - ind1 - 1);
                    return;
                }
            }
            // With no brackets the whole input is taken as the address and Name is left unchanged.
            Email = str;
        }

        ///////////////////////////////////////////////////////////////////////////
        public static void AdjustMenuButtonSize(ref ToolStripButton Btn)
        {
            // Buttons narrower than 65 are widened to 65, and AutoSize is turned off so that the
            // width stays.
            if (Btn.Width < 65)
            {
                Btn.AutoSize = false;
                Btn.Width = 65;
            }
            string s = Btn.Text;
            // Captions longer than 10 characters are split into two lines at the first space, for
            // example "Send and Receive" becomes "Send" and "and Receive". A space at index 0 is
            // not used for a split.
            if (s.Length > 10)
            {
                int ind = s.IndexOf(" ");
                if (ind > 0)
                {
                    Btn.Text = String.Format("{0}\n{1}", s.Substring(0, ind), s.Substring(ind+1));
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////////
        public static void Mbox(string format, params object[] args)
        {
            // Shows a warning box titled "FleetMail". The format is used only when every
            // placeholder from {0} up to the argument count appears in it. Otherwise the box shows
            // a "Not correct format" message naming the string.
            if (args.Length < 1)
            {
                MessageBox.Show(format, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (args.Length == 1)
            {
                if (format.IndexOf("{0}") >= 0)
                {
                    MessageBox.Show(
                        String.Format(format, args[0]),
                        "FleetMail",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("Not correct format for string [{0}]", format), "FleetMail",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else if (args.Length == 2)
            {
                if (format.IndexOf("{0}") >= 0 && format.IndexOf("{1}") >= 0)
                {
                    MessageBox.Show(
                        String.Format(format, args[0], args[1]),
                        "FleetMail",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("Not correct format for string [{0}]", format), "FleetMail",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else if (args.Length == 3)
            {
                if (format.IndexOf("{0}") >= 0 && format.IndexOf("{1}") >= 0 && format.IndexOf("{2}") >= 0)
                {
                    MessageBox.Show(
                        String.Format(format, args[0], args[1], args[2]),
                        "FleetMail",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("Not correct format for string [{0}]", format), "FleetMail",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else if (args.Length == 4)
            {
                if (format.IndexOf("{0}") >= 0 && format.IndexOf("{1}") >= 0 && format.IndexOf("{2}") >= 0 && format.IndexOf("{3}") >= 0)
                {
                    MessageBox.Show(
                        String.Format(format, args[0], args[1], args[2], args[3]),
                        "FleetMail",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("Not correct format for string [{0}]", format), "FleetMail",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                MessageBox.Show(format, "FleetMail",MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        
        #region Working with xml files

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Записать список колонок в xml-файл
        /// </summary>
        public int WriteFldColumns(ref FldNodeSet fldSet)
        {
            string fname = fldSet.FldMboxPath + "\\columns.xml";

            // Modes 21 and 22 are the server in and out views. Their column files live in WorkDir
            // and are shared, not stored per folder.
            if (fldSet.Mode == 21)
            {
                fname = this.iniSet.WorkDir + "\\srvincolumns.xml";
            }
            else if (fldSet.Mode == 22)
            {
                fname = this.iniSet.WorkDir + "\\srvoutcolumns.xml";
            }

            // Only modes below 20 are tied to a mailbox folder that has to exist. Modes of 20 and
            // above skip the check.
            if (fldSet.Mode < 20 && Directory.Exists(fldSet.FldMboxPath) == false)
            {
                this.ULog.PutLog(
                    String.Format("Failed write columns list for folder <{0}>, folder is not exist", fldSet.FldMboxPath),
                    1, 1);
                return -1;
            }

            // This writer never creates the file. LoadFldColumns has to have made it first,
            // otherwise the write fails with -1.
            if (File.Exists(fname) == false)
            {
                this.ULog.PutLog(
                    String.Format("Failed write columns list for folder, file <{0}> is not exist", fname),
                    1, 1);
                return -1;
            }

            fldSet.columnList.WriteXml(fname);

            return 1;
        }

        ///////////////////////////////////////////////////////////////////////////
        public int LoadFldColumns(ref FldNodeSet fldSet)
        {
            string fname = fldSet.FldMboxPath + "\\columns.xml";

            if (fldSet.Mode == 21)
            {
                fname = this.iniSet.WorkDir + "\\srvincolumns.xml";
            }
            else if (fldSet.Mode == 22)
            {
                fname = this.iniSet.WorkDir + "\\srvoutcolumns.xml";
            }

            if (fldSet.Mode < 20 && Directory.Exists(fldSet.FldMboxPath) == false)
            {
                this.ULog.PutLog(
                    String.Format("Failed read columns list for folder <{0}>, folder is not exist", fldSet.FldMboxPath),
                    1, 1);
                return -1;
            }


            int r = 0;
            // The column table is emptied before it is refilled from the file or from defaults.
            fldSet.columnList.Clear();
            if (File.Exists(fname) == false)
            {
                try
                {
                    // The empty table is written first so that the file exists even if building
                    // the defaults fails later.
                    FileStream file = new FileStream(fname, FileMode.Create);
                    XmlTextWriter mydata = new XmlTextWriter(file, System.Text.Encoding.UTF8);
                    fldSet.columnList.WriteXml(mydata);
                    mydata.Close();

                    // Default widths: column IDs 1 and 2 get 23, every other column gets 100. The
                    // result is saved right away, so later loads read it from the file.
                    for (r = 0; r < fldSet.columns.Count; r++)
                    {
                        int cID = (int)fldSet.columns[r];
                        XMLcolumList.columnRow colRow =
                            (XMLcolumList.columnRow)fldSet.columnList.column.NewcolumnRow();
                        colRow.ID = cID;
                        if (cID == 1 || cID == 2)
                        {
                            colRow.size = 23;
                        }
                        else
                        {
                            colRow.size = 100;
                        }
                        fldSet.columnList.column.AddcolumnRow(colRow);
                    }
                    fldSet.columnList.WriteXml(fname);
                    return 1;
                }
                catch (Exception e)
                {
                    this.ULog.PutLog(
                        String.Format("Failed create folder column list file <{0}>, error: <{1}>",
                        fname, e.Message), 1, 1);
                    return -1;
                }
            }

            try
            {
                fldSet.columnList.ReadXml(fname);
            }
            catch (Exception e)
            {
                this.ULog.PutLog(
                    String.Format("Failed read column list from file <{0}>, error: <{1}>",
                    fname, e.Message), 1, 1);
                return -1;
            }
            return 1;
        }

        ///////////////////////////////////////////////////////////////////////////
        public int CreateMsgXmlList(string fldPath, string msgListFname)
        {
            // The shared msgList is cleared, so any list loaded earlier is dropped.
            msgList.Clear();
            try
            {
                FileStream file = new FileStream(msgListFname, FileMode.Create);
                XmlTextWriter mydata = new XmlTextWriter(file, System.Text.Encoding.UTF8);
                // The file is first written with an empty list, then rewritten with one blank
                // message row added.
                msgList.WriteXml(mydata);
                mydata.Close();
                XMLmsgList.messageRow msgRow = (XMLmsgList.messageRow)msgList.message.NewmessageRow();
                msgList.message.AddmessageRow(msgRow);
                msgList.WriteXml(msgListFname);
            }
            catch (Exception e)
            {
                this.ULog.PutLog(
                    String.Format("Failed create folder messages list file <{0}>, error: <{1}>",
                    msgListFname, e.Message), 1, 1);
                return -1;
            }
            return 1;
        }

        ///////////////////////////////////////////////////////////////////////////
        public void RefreshFldMessages(string fldPath)
        {
            if (Directory.Exists(fldPath) == false)
            {
                this.ULog.PutLog(
                    String.Format("Failed refresh messages list in folder <{0}>, folder path not exist", fldPath),
                    1, 1);
                return;
            }
            string path = fldPath + "\\msglist.xml";

            // The old list file has to be removed before it is rebuilt. If it cannot be deleted,
            // the list is left as it was.
            if (FilesWork.TryDelFile(path, ref this.Err) == false)
            {
                this.ULog.PutLog(
                    String.Format("Failed refresh messages list in folder <{0}>, error: <{1}>",
                    fldPath, this.Err), 1, 1);
                return;
            }
            this.CreateMsgXmlList(fldPath, path);
        }

        ///////////////////////////////////////////////////////////////////////////
        public int CreateXmlMsgListFile(string fname)
        {
            FileStream file;
            try
            {
                file = new FileStream(fname, FileMode.Create);
            }
            catch (Exception e)
            {
                this.ULog.PutLog(
                    String.Format("Failed create folder messages list file <{0}>, error: <{1}>",
                    fname, e.Message), 1, 1);
                return -1;
            }

            // Writes a fresh empty list without touching the shared msgList.
            XMLmsgList msgListEmpty;
            XmlTextWriter mydata;
            try
            {
                msgListEmpty = new XMLmsgList();
                mydata = new XmlTextWriter(file, System.Text.Encoding.UTF8);
                msgListEmpty.WriteXml(mydata);
                mydata.Close();
            }
            catch (Exception e)
            {
                // Only the failure path closes the stream here. On success, closing the writer
                // closes the underlying file.
                file.Close();
                this.ULog.PutLog(
                    String.Format("Failed write folder messages list file <{0}>, error: <{1}>",
                    fname, e.Message), 1, 1);
                return -1;
            }
            return 1;
        }

        ///////////////////////////////////////////////////////////////////////////
        public int AddMsgRecXmlList(ref MsgInfo msgInf, string fldPath)
        {
            FldNodeSet fldSet = new FldNodeSet();
            bool fNoFound = true;
            int ret = 0, i = 0;

            // The folder has to be known to the folder lookup callback before any record is added.
            // A negative result stops the add.
            ret = this.delegGetFolderSet(ref fldSet, fldPath);
            if (ret < 0)
            {
                ULog.PutLog(
                    string.Format("Failed add msgRecord to folder messages list, err: failed find folder for path <{0}>", fldPath),
                    1, 1);
                return -1;
            }

            string path = fldPath + "\\msglist.xml";

            if (Directory.Exists(fldPath) == false)
            {
                ULog.PutLog(
                    String.Format("Failed add msgRecord to folder messages list <{0}>, folder path <{1}> not exist",
                    path, fldPath), 1, 1);
                return -1;
            }
            
            // A missing list file is created empty, and the in-memory list is cleared so that only
            // the new record gets written.
            if (File.Exists(path) == false)
            {
                if (CreateXmlMsgListFile(path) != 1)
                {
                    ULog.PutLog(
                        String.Format("Failed add msgRecord to folder messages list <{0}>", path),
                        1, 1);
                    return -1;
                }

                msgList.Clear();
            }
            else
            {
                // read msg list form file
                msgList.Clear();                
                try
                {
                    msgList.ReadXml(path);
                }
                catch (Exception e)
                {
                    ULog.PutLog(
                        String.Format("Failed add msgRecord to folder messages list <{0}>, error: <{1}>",
                        path, e.Message), 1, 1);
                    return -1;
                }
                // IDs are compared case-insensitively and empty IDs never match. A message already
                // in the list is not added again, yet the method still returns 1.
                for (i = 0; i < msgList.message.Count; i++)
                {
                    if (msgList.message[i].ID.Length >= 1 &&
                        string.Compare(msgList.message[i].ID, msgInf.ID, true) == 0)
                    {
                        fNoFound = false;
                        break;
                    }
                }
            }

            if (fNoFound == true)
            {
                RcpInf rInfo;
                XMLmsgList.messageRow msgRow = (XMLmsgList.messageRow)msgList.message.NewmessageRow();

                msgRow.ID = msgInf.ID;
                msgRow.fNameFull = msgInf.fNameFull;
                msgRow.fName = msgInf.fName;
                msgRow.charSet = msgInf.charSet;
                msgRow.Forwarded = msgInf.Forwarded;
                msgRow.fromEmail = msgInf.fromEmail;
                msgRow.fromName = msgInf.fromName;
                msgRow.mailerReceived = msgInf.mailerReceived;
                msgRow.mailerSent = msgInf.mailerSent;
                msgRow.msgCreatedDate = msgInf.msgCreatedDate;
                msgRow.Priority = msgInf.Priority;
                msgRow.Read = msgInf.Read;
                msgRow.Replied = msgInf.Replied;
                msgRow.RequestRead = msgInf.RequestRead;
                msgRow.ServerArrived = msgInf.ServerArrived;
                msgRow.Size = msgInf.Size;
                msgRow.MsgType = msgInf.MsgHdrType;
                msgRow.MsgStatusType = msgInf.MsgStatusType;
                msgRow.CompressedSize = msgInf.CompressedSize;
                msgRow.Subject = msgInf.Subject;
                msgRow.origMsgIDifReport = msgInf.OrigMsgIDifReport;
                // For header type 11 the report type is stored in reportMsgID instead of the
                // message's own reportMsgID.
                if (msgInf.MsgHdrType == 11)
                {
                    msgRow.reportMsgID = msgInf.ReportType;
                }
                else
                {
                    msgRow.reportMsgID = msgInf.reportMsgID;
                }

                // Attachments are stored as "name:size" pairs joined by ';', for example
                // "a.txt:120;b.png:4096". Parts with an empty name are skipped.
                string items = "";
                for (i = 0; i < msgInf.bprtArr.GetCount(); i++)
                {
                    string s = msgInf.bprtArr.GetItem(i).attachName;
                    if (s.Length >= 1)
                    {
                        if (items.Length < 1)
                        {
                            items += string.Format("{0}:{1}", s, msgInf.bprtArr.GetItem(i).size);
                        }
                        else
                        {
                            items += string.Format(";{0}:{1}", s, msgInf.bprtArr.GetItem(i).size);
                        }
                    }
                }
                msgRow.Attaches = items;

                // Recipients are stored as "mode:email:name" joined by ';'. Entries with an empty
                // address are skipped. Readers split on these separators, so an address or name
                // containing ':' or ';' shifts the fields.
                items = "";
                for (i = 0; i < msgInf.rcpArr.GetCount(); i++)
                {
                    rInfo = msgInf.rcpArr.GetItem(i);
                    if (rInfo.Email.Length >= 1)
                    {
                        if (items.Length < 1)
                        {
                            items += string.Format("{0}:{1}:{2}", rInfo.mode, rInfo.Email, rInfo.Name);
                        }
                        else
                        {
                            items += string.Format(";{0}:{1}:{2}", rInfo.mode, rInfo.Email, rInfo.Name);
                        }
                    }
                }

                msgRow.Recipients = items;

                try
                {
                    msgList.message.AddmessageRow(msgRow);
                    // The whole list, including the new row, is rewritten to the file.
                    msgList.WriteXml(path);
                }
                catch (Exception e)
                {
                    this.ULog.PutLog(
                        String.Format("Failed add msgRecord to folder messages list <{0}>, error: <{1}>",
                        path, e.Message), 1, 1);
                    return -1;
                }
            }

            return 1;
        }

        ///////////////////////////////////////////////////////////////////////////
        public int DelMsgRecXmlList(string msgID, string fldPath)
        {
            string path = fldPath + "\\msglist.xml";
            int i = 0;

            // A folder without a list file returns 0, not -1, so callers can tell "nothing to
            // delete" apart from a failure.
            if (File.Exists(path) == false)
            {
                return 0;
            }

            msgList.Clear();
            msgList.ReadXml(path);

            for (i = 0; i < msgList.message.Count; i++)
            {
                if (msgList.message[i].ID.Length >= 1 &&
                    string.Compare(msgList.message[i].ID, msgID, true) == 0)
                {
                    try
                    {
                        // delete message file
                        if (File.Exists(msgList.message[i].fNameFull))
                        {
                            File.Delete(msgList.message[i].fNameFull);
                        }
                    }
                    catch (Exception e)
                    {
                        this.ULog.PutLog(
                            String.Format("Failed remove msgRecord ID <{0}> from xml list <{1}>, error: <{2}>",
                            msgID, path, e.Message), 1, 1);
                        return -1;
                    }

                    try
                    {
                        msgList.message.RemovemessageRow(msgList.message[i]);
                        msgList.WriteXml(path);
                    }
                    catch (Exception e)
                    {
                        this.ULog.PutLog(
                            String.Format("Failed remove msgRecord ID <{0}> from xml list <{1}>, error: <{2}>",
                            msgID, path, e.Message), 1, 1);
                        return -1;
                    }
                    // xml reconstructed
                    msgList.Clear();
                    msgList.ReadXml(path);
                    this.ULog.PutLog(
                        String.Format("Success removed msgRecord ID <{0}> from xml list <{1}>, left messages {2}",
                            msgID, path, msgList.message.Count), 2, 0);
                    return 1;
                }
            }

            // No row matched the ID, or only rows with empty IDs were present.
            this.ULog.PutLog(
                String.Format("Failed remove msgRecord ID <{0}> from xml list <{1}>, error: Record not found",
                            msgID, path), 1, 1);
            return -1;
        }
        

        ///////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Записать массив сообщений в xml-файл
        /// </summary>
        public void WriteXMLmsgListFile(ref FldNodeSet fldSet)
        {
            string fname = fldSet.FldMboxPath + "\\msglist.xml";

            // The file is created only when missing. After that the folder's own list replaces the
            // whole content.
            if (File.Exists(fname) == false && CreateXmlMsgListFile(fname) != 1)
            {
                this.ULog.PutLog(
                    String.Format("Failed add msgRecord to folder messages list <{0}>", fname),
                    1, 1);
                return;
            }

            try
            {
                fldSet.msgList.WriteXml(fname);
            }
            catch (Exception e)
            {
                this.ULog.PutLog(
                    String.Format("Failed add msgRecord to folder messages list <{0}>, error: <{1}>",
                    fname, e.Message), 1, 1);
                return;
            }
        }
        #endregion


        // Шлюз для вызова процедуры компрессии пакета
        public ComprProgressWnd     delegComprProgressWnd = null;
        public SetUnComprWnd        delegSetUnComprWnd = null;
        public AddNewMsgToFolder    delegAddNewMsgToFolder = null;
        public DoTransferSession    delegDoTransferSession = null;
        public GetFolderSet         delegGetFolderSet = null;

        public bool MsgIsSending = false;

        // Dll export comprass
        [DllImport("exutil.dll")]
        public static extern void SetPtrComprProgress(ComprProgress prDeleg);

        /// <summary>
        /// Paths are marshalled as ANSI strings, so characters outside the system code page cannot
        /// be passed through.
        /// </summary>
        [DllImport("exutil.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int CompressFromDirPaq(
            [MarshalAs(UnmanagedType.LPStr)]string src_dir,
            [MarshalAs(UnmanagedType.LPStr)]string fname_templ,
            [MarshalAs(UnmanagedType.LPStr)]string dstfname,
            int level, int getProgress);

        [DllImport("exutil.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern int DecompressToDirPaq(
            [MarshalAs(UnmanagedType.LPStr)]string archfname,
            [MarshalAs(UnmanagedType.LPStr)]string dst_dir,
            int getProgress);

        public ComprProgress delegComprProgress = null;
    }
}
