/*
 * Loads the program's message filters, attachment tasks, connection profiles and users from
 * subkeys under ProgRootKey in HKEY_LOCAL_MACHINE into the MsgWork lists, and builds outgoing
 * message headers and printable message text. Each Load method follows the same path: open the
 * parent key, take its subkey names, clear the target list, then open each child key, read its
 * values into a new object and add it. Each returns the number added, or -1 when the parent key
 * cannot be opened. A failed value read is logged through ULog, and the object is still added with
 * whatever the failed fields held. CreateMessageForSend validates a MsgInfo, fills several of its
 * fields and hands the header and body to WriteMsgOutFile, while GetBufPrintMessage turns a
 * MsgInfo plus the text from ReadMessageBody into a printable string.
 */
using System;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Globalization;
using scutil;

namespace Zaldebex
{
    public partial class MsgWork
    {
        /// <summary>
        /// Rebuilds MsgFltArr from the subkeys of MessageFilters. Returns how many filters were
        /// added, 0 when there are no subkeys, or -1 when MessageFilters cannot be opened; in that
        /// last case the list is left untouched, because the clear comes after the open.
        /// </summary>
        public int LoadFilters()
        {
            RegistryKey rSoftKey;
            RegistryKey rSubKey;
            RegistryKey rKey;
            Filter flt;
            // err is shared by every registry read in the loop and passed by reference, so each
            // logged message shows whatever the last failing read put there.
            string err = "";

            // dw is a scratch value reused for each DWORD flag; a flag is only assigned when its
            // own read succeeds, so a value left from an earlier read never reaches another flag.
            int dw = 0;

            // The parent key is opened with write access but is only used to list subkey names
            // before being closed.
            rSoftKey = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\MessageFilters", ProgRootKey), true);
            if (rSoftKey == null)
            {
                ULog.PutLog(string.Format("Failed open registry key {0}\\MessageFilters", ProgRootKey), 1, 1);
                return -1;
            }
            // Subkey names are captured first so the parent key can be closed before any filter is
            // read.
            string[] FltKeyNames = rSoftKey.GetSubKeyNames();
            rSoftKey.Close();
            // Clearing here means a reload replaces, rather than appends to, the filters loaded
            // earlier.
            this.MsgFltArr.Clear();

            if (FltKeyNames.Length < 1)
                return 0;

            int fcount = 0;
            for (int i = 0; i < FltKeyNames.Length; i++)
            {
                // Each child is reopened read-only by its full path from HKEY_LOCAL_MACHINE, since
                // rSoftKey is already closed.
                string keyName = string.Format("{0}\\MessageFilters\\{1}", this.ProgRootKey, FltKeyNames[i]);
                rSubKey = Registry.LocalMachine.OpenSubKey(keyName);
                // A child key that cannot be opened is logged by its path alone and skipped; it is
                // not counted in fcount, so the return value can be smaller than the number of
                // subkeys.
                if (rSubKey == null)
                {
                    ULog.PutLog(keyName, 1, 1);
                    continue;
                }

                // The filter's name is the subkey name, not a stored value.
                flt = new Filter(null);
                flt.Name = FltKeyNames[i];
                // Read failures below are logged but never stop the filter from being added; a
                // field whose read failed keeps the value the new Filter already had.
                if (!WorkRegistry.GetStringVal(ref rSubKey, "Info", ref flt.Info, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                if (!WorkRegistry.GetDwordVal(ref rSubKey, "PlaceToFolder", ref flt.FltCpyFolder, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                // Any nonzero DWORD becomes true and zero becomes false; for example FltSubject =
                // 2 still sets BySubj.
                if (!WorkRegistry.GetDwordVal(ref rSubKey, "FltSubject", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    flt.BySubj = true;
                else
                    flt.BySubj = false;

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "FltReport", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    flt.ByReportType = true;
                else
                    flt.ByReportType = false;

                // FltSenders is read here as a DWORD value and opened further down as a subkey;
                // the registry keeps values and subkeys of the same name apart, so both exist side
                // by side.
                if (!WorkRegistry.GetDwordVal(ref rSubKey, "FltSenders", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    flt.BySender = true;
                else
                    flt.BySender = false;

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "Enabled", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    flt.Enable = true;
                else
                    flt.Enable = false;

                // Subjects and senders to match are stored as the names of subkeys under
                // FltSubjects and FltSenders, not as values; a missing subkey only logs an error
                // and adds nothing to that list.
                rKey = rSubKey.OpenSubKey("FltSubjects");
                if (rKey == null)
                    ULog.PutLog(string.Format("ERROR: failed open registry key <{0}\\FltSubjects>", keyName), 1, 1);
                else
                {
                    string[] subjNames = rKey.GetSubKeyNames();
                    foreach (string s in subjNames)
                        flt.FltSubjects.Add(s);
                    rKey.Close();
                }

                rKey = rSubKey.OpenSubKey("FltSenders");
                if (rKey == null)
                    ULog.PutLog(string.Format("ERROR: failed open registry key <{0}\\FltSenders>", keyName), 1, 1);
                else
                {
                    string[] sendNames = rKey.GetSubKeyNames();
                    foreach (string s in sendNames)
                        flt.FltSenders.Add(s);
                    rKey.Close();
                }

                // Folders holds name/path pairs: entries are separated by character 0x02 and the
                // name and path inside an entry by 0x01. For example "A" 0x01 "C:\in" 0x02 "B"
                // 0x01 "D:\out" yields two FldInf items, A with path C:\in and B with path D:\out.
                string tstr = "";
                if (!WorkRegistry.GetStringVal(ref rSubKey, "Folders", ref tstr, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else
                {
                    SplitArrayList spArr = new SplitArrayList(tstr, "\x2");
                    for (int j = 0; j < spArr.GetCount(); j++)
                    {
                        // Entries shorter than two characters are skipped without logging.
                        if (spArr.GetItem(j).Length < 2)
                            continue;
                        SplitArrayList sptst = new SplitArrayList(spArr.GetItem(j), "\x1");
                        // An entry without the 0x01 separator gives fewer than two parts and is
                        // logged and skipped; any parts after the second are ignored.
                        if (sptst.GetCount() < 2)
                        {
                            ULog.PutLog(string.Format("ERROR: Incorrect folder value <{0}> for filter <{1}>", spArr.GetItem(j), flt.Name, err), 1, 1);
                            continue;
                        }
                        FldInf fiItm = new FldInf();
                        fiItm.FldName = sptst.GetItem(0);
                        fiItm.FldPath = sptst.GetItem(1);
                    	flt.FldInfArr.Add(fiItm);
                    }
                }
                // The filter is added and counted once its child key is closed, whatever reads
                // failed above.
                rSubKey.Close();
                MsgFltArr.Add(flt);
                fcount++;
            }
            return fcount;
        }


        /// <summary>
        /// Rebuilds AftTasksArr from the subkeys of AftTasks in the same way as LoadFilters: -1
        /// when AftTasks cannot be opened (list left as it was), 0 when it has no subkeys,
        /// otherwise the number of tasks whose keys opened.
        /// </summary>
        public int LoadAft()
        {
            RegistryKey rSoftKey;
            RegistryKey rSubKey;
            RegistryKey rKey;
            AftInf aft;
            string err = "";

            int dw = 0;

            rSoftKey = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\AftTasks", this.ProgRootKey), true);
            if (rSoftKey == null)
            {
                ULog.PutLog(string.Format("Failed open registry key {0}\\AftTasks", ProgRootKey), 1, 1);
                return -1;
            }
            string[] FltKeyNames = rSoftKey.GetSubKeyNames();
            rSoftKey.Close();
            this.AftTasksArr.Clear();

            if (FltKeyNames.Length < 1)
                return 0;

            int fcount = 0;
            for (int i = 0; i < FltKeyNames.Length; i++)
            {
                string keyName = string.Format("{0}\\AftTasks\\{1}", this.ProgRootKey, FltKeyNames[i]);
                rSubKey = Registry.LocalMachine.OpenSubKey(keyName);
                if (rSubKey == null)
                {
                    ULog.PutLog(keyName, 1, 1);
                    continue;
                }

                // As with filters, the task name is the subkey name, and each failed value read is
                // logged while the field keeps the value the new AftInf had.
                aft = new AftInf(null);
                aft.Name = FltKeyNames[i];
                if (!WorkRegistry.GetStringVal(ref rSubKey, "Info", ref aft.Info, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                if (!WorkRegistry.GetStringVal(ref rSubKey, "FindPath", ref aft.FindPath, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                if (!WorkRegistry.GetStringVal(ref rSubKey, "Subject", ref aft.Subject, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "StartSess", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.StartSess = true;
                else
                    aft.StartSess = false;

                // RunMin is stored as the raw DWORD, with no conversion to a flag.
                if (!WorkRegistry.GetDwordVal(ref rSubKey, "RunMin", ref aft.RunMin, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "Enabled", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.Enable = true;
                else
                    aft.Enable = false;

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "AttachNameToSubj", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.AttachNameToSubj = true;
                else
                    aft.AttachNameToSubj = false;


                // AttachNames, InAttachNames, FltSubjects and FltSenders are each lists stored as
                // subkey names; a missing list key is logged and that list gets no items from it.
                rKey = rSubKey.OpenSubKey("AttachNames");
                if (rKey == null)
                    ULog.PutLog(string.Format("ERROR: failed open registry key <{0}\\AttachNames>", keyName), 1, 1);
                else
                {
                    string[] subjNames = rKey.GetSubKeyNames();
                    foreach (string s in subjNames)
                        aft.AttachNames.Add(s);
                    rKey.Close();
                }

                // Each recipient is a subkey named by its email address, whose values hold the
                // display name and the mode; the mode is what the message code later uses to tell
                // To (0) from copy recipients.
                rKey = rSubKey.OpenSubKey("Recipients");
                if (rKey == null)
                    ULog.PutLog(string.Format("ERROR: failed open registry key <{0}\\Recipients>", keyName), 1, 1);
                else
                {
                    string[] sendNames = rKey.GetSubKeyNames();
                    foreach (string s in sendNames)
                    {
                        RcpInf rcpi = new RcpInf();
                        rcpi.Email = s;

                        string keyName2 = string.Format("{0}\\Recipients\\{1}", keyName, s);
                        // The recipient key is reopened by full path from HKEY_LOCAL_MACHINE
                        // rather than through rKey; if that fails, the recipient is still added
                        // with only its email filled.
                        RegistryKey rrKey = Registry.LocalMachine.OpenSubKey(keyName2);
                        if (rrKey == null)
                            ULog.PutLog(string.Format("ERROR: failed open registry key <{0}>", keyName2), 1, 1);
                        else
                        {
                            if (!WorkRegistry.GetStringVal(ref rrKey, "Name", ref rcpi.Name, ref err))
                                ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                            if (!WorkRegistry.GetDwordVal(ref rrKey, "Mode", ref rcpi.mode, ref err))
                                ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                            rrKey.Close();
                        }
                        aft.rcpArr.Add(rcpi);

                    }
                    rKey.Close();
                }

                rKey = rSubKey.OpenSubKey("InAttachNames");
                if (rKey == null)
                    ULog.PutLog(string.Format("ERROR: failed open registry key <{0}\\InAttachNames>", keyName), 1, 1);
                else
                {
                    string[] anames = rKey.GetSubKeyNames();
                    foreach (string s in anames)
                        aft.InAttachNames.Add(s);
                    rKey.Close();
                }

                rKey = rSubKey.OpenSubKey("FltSubjects");
                if (rKey == null)
                    ULog.PutLog(string.Format("ERROR: failed open registry key <{0}\\FltSubjects>", keyName), 1, 1);
                else
                {
                    string[] subjNames = rKey.GetSubKeyNames();
                    foreach (string s in subjNames)
                        aft.FltSubjects.Add(s);
                    rKey.Close();
                }

                rKey = rSubKey.OpenSubKey("FltSenders");
                if (rKey == null)
                    ULog.PutLog(string.Format("ERROR: failed open registry key <{0}\\FltSenders>", keyName), 1, 1);
                else
                {
                    string[] sendNames = rKey.GetSubKeyNames();
                    foreach (string s in sendNames)
                        aft.FltSenders.Add(s);
                    rKey.Close();
                }

                if (!WorkRegistry.GetStringVal(ref rSubKey, "Originator", ref aft.Originator, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetStringVal(ref rSubKey, "DirSaveAttaches", ref aft.PathSaveAttach, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetStringVal(ref rSubKey, "DirSaveAsTxt", ref aft.PathSaveTxt, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                // SaveTxt, SaveAttach and SaveAllAttach follow the same rule as the other flags:
                // nonzero is true, zero false, and a failed read leaves the field as the new
                // AftInf had it.
                if (!WorkRegistry.GetDwordVal(ref rSubKey, "SaveAsTxtToDir", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.SaveTxt = true;
                else
                    aft.SaveTxt = false;

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "SaveAttachesToDir", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.SaveAttach = true;
                else
                    aft.SaveAttach = false;

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "SaveAllAttaches", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.SaveAllAttach = true;
                else
                    aft.SaveAllAttach = false;

                // FltSubject and FltSenders share their names with list subkeys opened above; here
                // they are read as DWORD values on the task key, which is a separate entry from a
                // subkey of the same name.
                if (!WorkRegistry.GetDwordVal(ref rSubKey, "FltSubject", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.BySubj = true;
                else
                    aft.BySubj = false;

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "FltSenders", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.BySender = true;
                else
                    aft.BySender = false;

                if (!WorkRegistry.GetDwordVal(ref rSubKey, "FltRcps", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else if (dw > 0)
                    aft.ByRcp = true;
                else
                    aft.ByRcp = false;
                rSubKey.Close();
                AftTasksArr.Add(aft);
                fcount++;
            }
            return fcount;
        }


        /// <summary>
        /// Rebuilds ConnProfArr from transport\profiles, then marks the default profile. Returns -1
        /// if the profiles key cannot be opened (list untouched), 0 when it has no subkeys, else
        /// the count of profiles whose keys opened; the default lookup never changes the return
        /// value.
        /// </summary>
        public int LoadProfiles()
        {
            RegistryKey rSoftKey;
            RegistryKey rKey;
            ConnectProfile cPrf;
            string err = "";

            rSoftKey = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\transport\\profiles", this.ProgRootKey), true);
            if (rSoftKey == null)
            {
                ULog.PutLog(string.Format("Failed open registry key {0}\\transport\\profiles", ProgRootKey), 1, 1);
                return -1;
            }
            string[] ProfKeyNames = rSoftKey.GetSubKeyNames();
            rSoftKey.Close();
            this.ConnProfArr.Clear();

            if (ProfKeyNames.Length < 1)
                return 0;

            int fcount = 0;
            int dw = 0;
            for (int i = 0; i < ProfKeyNames.Length; i++)
            {
                string keyName = string.Format("{0}\\transport\\profiles\\{1}", this.ProgRootKey, ProfKeyNames[i]);
                // Unlike the other loaders, each profile key is opened with write access, though
                // only reads follow.
                rKey = Registry.LocalMachine.OpenSubKey(keyName, true);
                if (rKey == null)
                {
                    ULog.PutLog(keyName, 1, 1);
                    continue;
                }

                cPrf = new ConnectProfile(null);
                cPrf.Name = ProfKeyNames[i];
                if (!WorkRegistry.GetStringVal(ref rKey, "UserName", ref cPrf.UserName, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetStringVal(ref rKey, "UserPassw", ref cPrf.UserPassw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                // DeviceType decides which extra values are read further down: 0 and 1 each have
                // their own group, and any other value is logged here, yet the profile is still
                // added with neither group read.
                if (!WorkRegistry.GetDwordVal(ref rKey, "DeviceType", ref cPrf.DeviceType, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                if ((cPrf.DeviceType != 1) && (cPrf.DeviceType != 0))
                    ULog.PutLog(string.Format("ERROR: not supported Device Type <{0}> for profile <{1}>", cPrf.DeviceType,cPrf.Name), 1, 1);

                if (!WorkRegistry.GetDwordVal(ref rKey, "TransfTimeout", ref cPrf.TransfTimeout, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetDwordVal(ref rKey, "TransfBlockSize", ref cPrf.TransfBlockSize, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetDwordVal(ref rKey, "AutoConnTimeout", ref cPrf.AutoConnTout, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                // dw is reset to 0 first and DoAutoConnect is assigned even when the read fails,
                // so a missing DoAutoConnect value gives false.
                dw = 0;
                if (!WorkRegistry.GetDwordVal(ref rKey, "DoAutoConnect", ref dw, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                if (dw > 0)
                    cPrf.DoAutoConnect = true;
                else
                    cPrf.DoAutoConnect = false;

                if (!WorkRegistry.GetDwordVal(ref rKey, "TransfSndBlockDelay", ref cPrf.TransfSndBlockDelay, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetDwordVal(ref rKey, "TransfUseCRCcheck", ref cPrf.TransfUseCRCcheck, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                // Device type 0 reads the COM port, modem, dial number and DialTone flag; the
                // server and TCP fields stay as the new ConnectProfile had them.
                if(cPrf.DeviceType == 0) 
                {
                    if (!WorkRegistry.GetStringVal(ref rKey, "ComPort", ref cPrf.ComPort, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: {0}", err), 1, 1);

                    if (!WorkRegistry.GetStringVal(ref rKey, "Modem", ref cPrf.Modem, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: {0}", err), 1, 1);

                    if (!WorkRegistry.GetStringVal(ref rKey, "DialNum", ref cPrf.DialNum, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1 , 1);

                    if (!WorkRegistry.GetDwordVal(ref rKey, "DialTone", ref dw, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1 , 1);
                    if (dw > 0)
                        cPrf.DialTone = true;
                    else
                        cPrf.DialTone = false;


                }
                else if (cPrf.DeviceType == 1) 
                {
                    // Device type 1 reads the server address and name, the RAS profile name, the
                    // TCP port and the UseRas flag, leaving the COM-port and modem fields
                    // untouched.
                    if (!WorkRegistry.GetStringVal(ref rKey, "ServerIP", ref cPrf.ServerIP, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                    if (!WorkRegistry.GetStringVal(ref rKey, "ServerName", ref cPrf.ServerName, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                    if (!WorkRegistry.GetStringVal(ref rKey, "RasProfileName", ref cPrf.RasProfileName, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                    if (!WorkRegistry.GetDwordVal(ref rKey, "TcpPort", ref cPrf.TcpPort, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                    if (!WorkRegistry.GetDwordVal(ref rKey, "UseRas", ref dw, ref err))
                        ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                    if (dw > 0)
                        cPrf.UseRas = true;
                    else
                        cPrf.UseRas = false;
                }
                rKey.Close();

                ConnProfArr.Add(cPrf);
                fcount++;
            }

            // The profiles key is opened a second time, after all profiles are in ConnProfArr, to
            // read the DefaultProfile value stored on the parent key itself. Failures here show
            // Mbox instead of logging and leave no profile marked as default.
            rSoftKey = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\transport\\profiles", this.ProgRootKey), true);
            if (rSoftKey == null)
            {
                Mbox("Failed open registry key {0}\\transport\\profiles", this.ProgRootKey);
            }
            else
            {
                string dprof = "";
                if (!WorkRegistry.GetStringVal(ref rSoftKey, "DefaultProfile", ref dprof, ref err))
                    Mbox(string.Format("Failed set registry value, error: {0}", err));
                else
                {
                    // An empty DefaultProfile marks no profile. The match ignores case and stops
                    // at the first hit, so at most one profile gets isDefault set here; for
                    // example a DefaultProfile of "office" marks a profile named "Office".
                    if (dprof.Length > 0)
                    {
                        for (int i = 0; i < this.ConnProfArr.GetCount(); i++)
                        {
                            if (string.Compare(dprof, this.ConnProfArr.GetItem(i).Name, true) == 0)
                            {
                                this.ConnProfArr.GetItem(i).isDefault = true;
                                break;
                            }
                        }
                    }
                }
            }

            return fcount;
        }


        /// <summary>
        /// Rebuilds UsrsArr from the Users subkeys with the same return values as the other
        /// loaders: -1 when Users cannot be opened, 0 when it is empty, otherwise the number of
        /// users whose keys opened.
        /// </summary>
        public int LoadUsers()
        {
            RegistryKey rSoftKey;
            RegistryKey rKey;
            UserInf uInf;
            string err = "";

            rSoftKey = Registry.LocalMachine.OpenSubKey(string.Format("{0}\\Users", this.ProgRootKey), true);
            if (rSoftKey == null)
            {
                ULog.PutLog(string.Format("Failed open registry key {0}\\Users", ProgRootKey), 1, 1);
                return -1;
            }
            string[] UserKeyNames = rSoftKey.GetSubKeyNames();
            rSoftKey.Close();
            UsrsArr.Clear();

            if (UserKeyNames.Length < 1)
                return 0;

            int fcount = 0;
            for (int i = 0; i < UserKeyNames.Length; i++)
            {
                string keyName = string.Format("{0}\\Users\\{1}", this.ProgRootKey, UserKeyNames[i]);
                rKey = Registry.LocalMachine.OpenSubKey(keyName);
                if (rKey == null)
                {
                    ULog.PutLog(keyName, 1, 1);
                    continue;
                }

                uInf = new UserInf(null);
                uInf.Name = UserKeyNames[i];
                if (!WorkRegistry.GetStringVal(ref rKey, "Email", ref uInf.Email, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                // FltIncomingMsg and FltSentMsg are kept as raw DWORDs; each can be forced to 0
                // below when no folder for it is parsed.
                if (!WorkRegistry.GetDwordVal(ref rKey, "FltIncomingMsg", ref uInf.FltInMsg, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                if (!WorkRegistry.GetDwordVal(ref rKey, "FltSentMsg", ref uInf.FltSentMsg, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);

                // Folders uses the same 0x02/0x01 pair format as a filter's Folders value and
                // fills the incoming-folder list.
                string tstr = "";
                if (!WorkRegistry.GetStringVal(ref rKey, "Folders", ref tstr, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else
                {
                    SplitArrayList spArr = new SplitArrayList(tstr, "\x2");
                    for (int j = 0; j < spArr.GetCount(); j++)
                    {
                        if (spArr.GetItem(j).Length < 2)
                            continue;
                        SplitArrayList sptst = new SplitArrayList(spArr.GetItem(j), "\x1");
                        if (sptst.GetCount() < 2)
                        {
                            ULog.PutLog(string.Format("ERROR: Incorrect folder value <{0}> for user <{1}>", spArr.GetItem(j), uInf.Name, err), 1, 1);
                            continue;
                        }
                        FldInf fiItm = new FldInf();
                        fiItm.FldName = sptst.GetItem(0);
                        fiItm.FldPath = sptst.GetItem(1);
                        uInf.FldInfArr.Add(fiItm);
                    }
                }
                // A user whose Folders value is missing, empty or holds no valid pair gets
                // FltInMsg set to 0, so incoming filtering is never left on without at least one
                // folder.
                if (uInf.FldInfArr.Count < 1)
                    uInf.FltInMsg = 0;

                // FoldersSent is parsed exactly like Folders, but into FldSentInfArr.
                tstr = "";
                if (!WorkRegistry.GetStringVal(ref rKey, "FoldersSent", ref tstr, ref err))
                    ULog.PutLog(string.Format("ERROR: failed read registry value, error: <{0}>", err), 1, 1);
                else
                {
                    SplitArrayList spArr = new SplitArrayList(tstr, "\x2");
                    for (int j = 0; j < spArr.GetCount(); j++)
                    {
                        if (spArr.GetItem(j).Length < 2)
                            continue;
                        SplitArrayList sptst = new SplitArrayList(spArr.GetItem(j), "\x1");
                        if (sptst.GetCount() < 2)
                        {
                            ULog.PutLog(string.Format("ERROR: Incorrect folder value <{0}> for user <{1}>", spArr.GetItem(j), uInf.Name, err), 1, 1);
                            continue;
                        }
                        FldInf fiItm = new FldInf();
                        fiItm.FldName = sptst.GetItem(0);
                        fiItm.FldPath = sptst.GetItem(1);
                        uInf.FldSentInfArr.Add(fiItm);
                    }
                }
                // Same rule for sent messages: with no parsed sent folder, FltSentMsg becomes 0;
                // for example FltSentMsg stored as 1 with an empty FoldersSent ends up 0.
                if (uInf.FldSentInfArr.Count < 1)
                    uInf.FltSentMsg = 0;

                rKey.Close();

                UsrsArr.Add(uInf);
                fcount++;
            }
            return fcount;
        }






        /// <summary>
        /// Builds a printable text of a message: header lines with ID, sender, recipients, subject
        /// and date, an attachment list, then the body text from ReadMessageBody. Returns an empty
        /// string, after an Mbox notice, when msgInf has no ID.
        /// </summary>
        public string GetBufPrintMessage(ref MsgInfo msgInf)
        {
            string bodyFile = "";
            string msg = "";
            int n = 0;

            // The ID is the only check; every other field is printed as it is, including empty
            // ones.
            if (msgInf.ID.Length < 1)
            {
                Mbox("Not selected message to print");
                return "";
            }
            msg += string.Format("\r\n\r\nMesage ID - {0}\r\n\r\n", msgInf.ID);
            msg += string.Format("From: \"{0}\"  {1}\r\n", msgInf.fromName, msgInf.fromEmail);
            // Recipients are listed in two passes so every To line (mode 0) comes before every CC
            // line, whatever their order in rcpArr; any nonzero mode prints as CC. For example,
            // rcpArr holding CC b then To a prints To a first, then CC b.
            for (n = 0; n < msgInf.rcpArr.GetCount(); n++)
            {
                RcpInf rc = msgInf.rcpArr.GetItem(n);
                if (rc.mode == 0)
                    msg += string.Format("To: \"{0}\"  {1}\r\n", rc.Name, rc.Email);
            }
            for (n = 0; n < msgInf.rcpArr.GetCount(); n++)
            {
                RcpInf rc = msgInf.rcpArr.GetItem(n);
                if (rc.mode != 0)
                    msg += string.Format("CC: \"{0}\"  {1}\r\n", rc.Name, rc.Email);
            }

            // Date prints msgCreatedDate, which CreateMessageForSend fills with the same text it
            // writes into its date header.
            msg += string.Format("Subject: {0}\r\nDate: {1}\r\n\r\n", msgInf.Subject, msgInf.msgCreatedDate);

            // The attachment block, with its count and one name and size line per attachment, is
            // written only when there is at least one attachment.
            if (msgInf.bprtArr.GetCount() > 0)
            {
                msg += string.Format("Attachments: {0}\r\n\r\n", msgInf.bprtArr.GetCount());
                for (n = 0; n < msgInf.bprtArr.GetCount(); n++)
                {
                    BprtInf bp = msgInf.bprtArr.GetItem(n);
                    msg += string.Format("Name: {0} Size: {1}\r\n", bp.attachName, bp.size);
                }
                msg += "\r\n\r\n";
            }

            // msgGuid is filled by ReadMessageBody but not used here. The body text is appended
            // only when ReadMessageBody returns a positive value; otherwise the result holds the
            // header part alone.
            string msgGuid = "";
            int bRet = ReadMessageBody(ref msgInf, ref bodyFile, ref msgGuid);
            if (bRet > 0)
                msg += bodyFile;

            return msg;
        }

        /// <summary>
        /// Checks that msgInf can be sent, builds its header text, sets its status, dates, size and
        /// read flags, and writes it through WriteMsgOutFile. Returns true on success, or false
        /// with a reason in err; msgInf may already be changed when a later check fails.
        /// </summary>
        public bool CreateMessageForSend(ref MsgInfo msgInf, ref string err)
        {
            int c = 0;
            int i = 0;

            // The ID and the sender address each need at least two characters; a one-character
            // value is rejected like an empty one.
            if(msgInf.ID.Length < 2) {
                err = "Not configured message ID";
                return false;
            }

            if (msgInf.fromEmail.Length < 2)
            {
                err = "Not configured mail address of sender";
                return false;
            }

            c = msgInf.rcpArr.GetCount();
            if (c < 1)
            {
                err = "Not exist any recipient";
                return false;
            }

            // At least one recipient must have mode 0 (To); a list made only of copy recipients is
            // rejected.
            bool exToRcp = false;
            for (i = 0; i < msgInf.rcpArr.GetCount(); i++)
                if (msgInf.rcpArr.GetItem(i).mode == 0)
                {
                    exToRcp = true;
                    break;
                }

            if (!exToRcp)
            {
                err = "Not exist any recipient in TO list";
                return false;
            }

            // MsgStatusType is set to 1 here because its value is written into the MSGSTATUSTYPE
            // header line further down.
            msgInf.MsgStatusType = 1;

            string body = "";

            // The header starts with a MSG line; the sender is written as "name" <email>, or as
            // <email> alone when there is no name.
            if (msgInf.fromName.Length > 0)
                body += string.Format("MSG\r\nfrom: \"{0}\" <{1}>\r\n", msgInf.fromName, msgInf.fromEmail);
            else
                body += string.Format("MSG\r\nfrom: <{0}>\r\n", msgInf.fromEmail);

            string indicateBody = "";
            string rcpText = "";

            // Every recipient gets an x-to line and is added to Xrcp whatever its mode, but only
            // modes 0 and 1 also get a to or cc line, so a recipient with another mode appears
            // only in x-to. A recipient with an empty email fails the whole call.
            for (i = 0; i < msgInf.rcpArr.GetCount(); i++)
            {
                RcpInf rci = msgInf.rcpArr.GetItem(i);

                if (rci.Email.Length < 1)
                {
                    err = string.Format("Not entered correct email address for recipient <{0}>", rci.Name);
                    return false;
                }
                indicateBody += string.Format("x-to: {0}\r\n", rci.Email);
                msgInf.Xrcp.Add(rci.Email);
                if (rci.mode == 0)
                {
                    // When the recipient has no name, its email fills both the quoted name and the
                    // angle brackets.
                    if (rci.Name.Length > 0)
                        rcpText += string.Format("to: \"{0}\" <{1}>\r\n", rci.Name, rci.Email);
                    else
                        rcpText += string.Format("to: \"{0}\" <{0}>\r\n", rci.Email);
                }
                else if (rci.mode == 1)
                {
                    if (rci.Name.Length > 0)
                        rcpText += string.Format("cc: \"{0}\" <{1}>\r\n", rci.Name, rci.Email);
                    else
                        rcpText += string.Format("cc: \"{0}\" <{0}>\r\n", rci.Email);
                }

            }

            // All x-to lines go into the header before the to and cc lines, and the subject line
            // follows them.
            if (indicateBody.Length > 0)
                body += indicateBody;
            else
            {
                err = "Not exist any recipient";
                return false;
            }

            if (rcpText.Length > 0)
                body += rcpText;

            body += string.Format("subject: {0}\r\n", msgInf.Subject);

            // The date joins an invariant-culture day, date and time with the UTC offset in whole
            // hours, padded to two digits and followed by "00": an offset of 3 hours gives "0300",
            // -5 hours gives "-0500", and 5:30 gives "0500" because the minutes are dropped. No
            // plus sign is written.
            string dateTime = string.Format("{0} {1:00}00",
                    DateTime.Now.ToString("ddd, d MMM yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                    TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours);

                
            msgInf.msgCreatedDate = dateTime;

            body += string.Format("date: {0}\r\n", dateTime);

            // Each attachment adds an attach line of converted name, attachment name and size
            // separated by semicolons, and adds its size to attachesSize, which feeds the Size
            // total below.
            int attachesSize = 0;
            for (i = 0; i < msgInf.bprtArr.GetCount(); i++)
            {
                BprtInf bp = msgInf.bprtArr.GetItem(i);
                body += string.Format("attach: {0};{1};{2}\r\n", bp.ConvertFname, bp.attachName, bp.size);
                attachesSize += bp.size;
            }

            body += string.Format("MSGTYPE: {0}\r\nMSGSTATUSTYPE: {1}\r\n", msgInf.MsgHdrType, msgInf.MsgStatusType);
            body += string.Format("PRIORITY: {0}\r\nREQUESTRAED: {1}\r\n", msgInf.Priority, msgInf.RequestRead ? 1 : 0);
                
                
            // CLIENTRECEIVED uses a day.month.year format different from the date line, and the
            // same text is stored in mailerReceived; CLIENTSENT is written as zeros in that same
            // format.
            dateTime = string.Format("{0}", DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
            msgInf.mailerReceived = dateTime;
            body += string.Format("CLIENTRECEIVED: {0}\r\n", dateTime);
            body += "CLIENTSENT: 00.00.0000 00:00\r\n";
            body += "SIZECOMPRESSED:          \r\n";

            // An empty body is replaced by a single space, so the body length used in Size is at
            // least 1.
            if(msgInf.BodyText.Length < 1)
                msgInf.BodyText = " ";

            // Size adds the attachment sizes, the header length so far, the body length and 40.
            // Example: attachments of 1000 and 200, a 350-character header and a 50-character body
            // give 1000 + 200 + 350 + 50 + 40 = 1640. The SIZE line and the read, forwarded and
            // replied line are appended after the length is taken, so they are not counted.
            msgInf.Size = attachesSize + body.Length + msgInf.BodyText.Length + 40;
            body += string.Format("SIZE: {0}\r\n", msgInf.Size);

            // The flags set on msgInf match the read: 1, forwarded: 0, replied: 0 line written
            // after them; that last header line has no trailing line break.
            msgInf.Read = true;
            msgInf.Replied = false;
            msgInf.Forwarded = false;
            body += string.Format("read: 1\r\nforwarded: 0\r\nreplied: 0");

            // WriteMsgOutFile must return exactly 1; any other value is reported as a failure to
            // create the local message file.
            if (WriteMsgOutFile(ref msgInf, body, msgInf.BodyText) != 1)
            {
                err = string.Format("Failed create local message file ID <{0}>", msgInf.ID);
                return false;
            }

            return true;
        }


    }
}
