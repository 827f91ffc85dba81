/*
 * Moves received transport messages into the inbox, keeps each mail folder's msglist.xml index in
 * step with the .msg files on disk, and reads the block-structured .msg files. CheckFromTranspMsg
 * first unpacks .paq archives in the transfer directory, then converts each .msg file there
 * through ProcessMsgFromTransp and rewrites the inbox list. The folder readers load a folder's
 * index from msglist.xml into MsgInfo objects, and rebuild it with ReadMessage over each .msg file
 * when the row count differs from the number of files. ReadMessage, ReadMessageHeader and
 * ReadMessageBody all locate data through GetMsgNextBlock, which reads the length mark in front of
 * a block and leaves the stream at that block's first byte, so a read must follow it directly.
 * CheckAFTtaskForImport matches a message against the enabled AFT tasks and applies each task that
 * matches.
 */
using System;
using System.Text;
using scutil;
using Zaldebex;

namespace Zaldebex
{
    public partial class MsgWork
    {
        /// <summary>
        /// Walks AftTasksArr in order and tests each enabled task on one criterion, chosen by the
        /// first flag that is set: BySender, then ByRcp, then BySubj. Because the checks sit in an
        /// else chain, a task with BySender set never goes on to recipient or subject matching,
        /// even when no sender template matches. Every matching task is applied, so one message can
        /// receive several imports, in list order.
        /// </summary>
        public void CheckAFTtaskForImport(ref MsgInfo msgInf, string ID, string hdrFname)
        {
            int i = 0;
            int j = 0;
            int k = 0;
            string templ = "", val = "";
            bool fnd;


            for (i = 0; i < AftTasksArr.GetCount(); i++)
            {
                if (AftTasksArr.GetItem(i).Enable == false)
                {
                    continue;
                }

                AftInf aft = AftTasksArr.GetItem(i);

                fnd = false;

                if (aft.BySender == true)
                {
                    // The first template that matches msgInf.fromEmail ends the search; how a
                    // template matches is decided by DataString.CompareEmailTempl.
                    for (j = 0; j < aft.FltSenders.Count; j++)
                    {
                        templ = (string)aft.FltSenders[j];
                        
                        if (DataString.CompareEmailTempl(msgInf.fromEmail, templ) == true)
                        {
                            ULog.PutLog(string.Format("For incoming message ID <{0}> found AFT import task <{1}> to apply, (sender found)", ID, aft.Name), 1, 0);                       
                            fnd = true;
                            break;
                        }
                    }
                }
                else
                {
                    if (fnd == false & aft.ByRcp == true)
                    {
                        // In this branch the templates from FltSenders are compared with every
                        // recipient address in rcpArr. The inner break only leaves the recipient
                        // loop, so the fnd check after it is what stops the template loop.
                        for (j = 0; j < aft.FltSenders.Count; j++)
                        {
                            templ = (string)aft.FltSenders[j];
                            
                            for (k = 0; k < msgInf.rcpArr.GetCount(); k++)
                            {
                                if (DataString.CompareEmailTempl(msgInf.rcpArr.GetItem(k).Email, templ) == true)
                                {
                                    ULog.PutLog(string.Format("For incoming message ID <{0}> found AFT import task  <{1}> to apply (recipient found)", ID, aft.Name), 1, 0);                                    
                                    fnd = true;
                                    break;
                                }
                            }
                            if (fnd == true) break;
                        }
                    }
                    else
                    {
                        if (fnd == false & aft.BySubj == true)
                        {
                            // Subjects are matched with CompareStringTempl, not the e-mail
                            // template matcher.
                            for (j = 0; j < aft.FltSubjects.Count; j++)
                            {
                                templ = (string)aft.FltSubjects[j];
                             
                                if (DataString.CompareStringTempl(msgInf.Subject, templ) == true)
                                {
                                    ULog.PutLog(string.Format("For incoming message ID <{0}> found AFT import task <{1}> to apply, (subject found)", ID, aft.Name), 1, 0);                                    
                                    fnd = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // fnd is reset for every task, so a match only applies the task just tested.
                if (fnd == true)
                {
                    // After applying, the loop continues, so later tasks are tested against the
                    // same msgInf, including any changes ApplyAftImportTask made to it through
                    // ref.
                    ApplyAftImportTask(ref msgInf, ID, hdrFname, ref aft);
                }
            }
        }


        // Update progress bar
        public void SetProgress(int cnt)
        {
            // Forwards the count to delegComprProgressWnd; CheckFromTranspMsg registers this
            // method as the decompression progress callback through SetPtrComprProgress.
            delegComprProgressWnd(cnt);
        }

        // Check and uncompress received messages
        public int CheckFromTranspMsg(ref MsgsArray msgArr)
        {
            // i numbers archives for the progress title and later counts converted .msg files, j
            // counts successful unpacks, and k counts messages added to msgArr across both passes,
            // which is the return value.
            int i = 0, j = 0, k = 0;
            int sres;
            string msgHdrFname = "";
            string dcompr_Dir = iniSet.TransDecomprDir;
            string msgTitle = "", str;
            string badpath;

            string recvD_Path = string.Format("{0}\\inbox", iniSet.FoldersDir);
            FldNodeSet inbFldSet = new FldNodeSet();
            // The inbox folder set is looked up once and passed by ref to every
            // ProcessMsgFromTransp call; a result other than 1 means no set was found.
            sres = delegGetFolderSet(ref inbFldSet, recvD_Path);

            if (sres != 1)
            {
                ULog.PutLog(string.Format("CheckFromTranspMsg error, Failed find Folder Set for path <{0}>", recvD_Path), 1, 1);
                // Blanking FldName is what later keeps WriteXMLmsgListFile from running, because
                // that call requires a non-empty name.
                inbFldSet.FldName = "";
            }

            // Check and Uncompress *.paq
            System.IO.DirectoryInfo di;
            System.IO.FileInfo[] rgFiles;

            di = new System.IO.DirectoryInfo(dcompr_Dir);
            // First pass: .paq archives in the transfer decompression directory are unpacked into
            // that same directory.
            rgFiles = di.GetFiles("*.paq");

            if (rgFiles.Length > 0)
            {
                // The callback is stored in the delegComprProgress field and registered before any
                // archive is unpacked.
                delegComprProgress = new ComprProgress(SetProgress);
                // Set callback function for progress bar
                SetPtrComprProgress (delegComprProgress);

                foreach (System.IO.FileInfo fi in rgFiles)
                {
                    // Files that cannot be opened for writing are skipped and left in place; they
                    // are not counted in j, so they also trigger the summary message box below.
                    if (FilesWork.TryToOpenForWrite(fi.FullName, 20, ref Err) == false)
                    {
                        ULog.PutLog(string.Format("File <{0}> found to uncompress is busy, error: <{1}>", fi.FullName, Err), 1, 1);
                        continue;
                    }

                    str = fi.Name;
                    // The base name, for example abc123 from abc123.paq, is used as the message ID
                    // and to build the path of the .msg file expected from the unpack.
                    str = str.Substring(0, str.Length - 4);  // remove file extension
                    // The pre-increment makes the first title read 1 of N.
                    msgTitle = string.Format("Uncompressing message {0} of {1}, size:", ++i, rgFiles.Length);

                    // The archive length is cast to int; it sizes the progress window and is
                    // stored as the message's compressed size.
                    int fsize = (int)(fi.Length);
                    delegSetUnComprWnd(msgTitle, fsize);

                    // A result of 1 means success; any other value is logged as the error code.
                    sres = DecompressToDirPaq(fi.FullName, iniSet.TransDecomprDir, 1);

                    if (sres == 1)
                    {
                        j++;
                        // The archive is deleted only after a successful unpack; a failed one goes
                        // to the bad directory in the else branch.
                        System.IO.File.Delete(fi.FullName);
                        ULog.PutLog(string.Format("Success uncompressed received file - <{0}>", fi.FullName), 1, 0);

                        msgHdrFname = string.Format("{0}\\{1}.msg",dcompr_Dir, str);
                        MsgInfo msgInf = new MsgInfo(null);
                        // The compressed size is written into the .msg header before
                        // ProcessMsgFromTransp reads that file; the write result is only logged,
                        // never checked.
                        int wres = SetMsgCompressedSizeHdrParam(msgHdrFname, str, fsize);
                        ULog.PutLog(string.Format("File <{0}> set compr size {1}, result {2}", msgHdrFname,fsize, wres), 1, 0);

                        // Only a result of 1 adds msgInf to msgArr and counts it in k.
                        sres = ProcessMsgFromTransp(msgHdrFname, str, ref msgInf, ref inbFldSet);
                        string wildFilename = string.Format("{0}.*", str);
                        if (sres == 1)
                        {
                            msgArr.Add(msgInf);
                            k++;
                        }
                    }
                    else
                    {
                        ULog.PutLog(string.Format("ERROR: Failed to uncompress received file <{0}>, error: <{1}>",fi.FullName, sres), 1, 1);

                        // A failed archive is copied into BadDir, overwriting any file of the same
                        // name, and then deleted from the transfer directory; if either step
                        // throws, the error is logged and the loop goes on.
                        badpath = string.Format("{0}\\{1}",iniSet.BadDir, fi.Name);

                        try
                        {
                            System.IO.File.Copy(fi.FullName, badpath, true);
                            System.IO.File.Delete(fi.FullName);
                        }
                        catch (Exception ex)
                        {
                            ULog.PutLog(string.Format("ERROR: Failed copy/delete BAD to uncompress received file <{0}> to BAD folder <{1}>, error: <{2}>", 
                                fi.FullName, badpath, ex.Message), 1, 1);
                        }

                    }
                }

                // Example: 3 archives with one busy and one failing leave j = 1, and the box
                // reports 3 and 1.
                if (rgFiles.Length != j)
                {
                    Mbox(string.Format("Not all files uncompressed. Files to uncompress <{0}>, uncompressed <{1}>", rgFiles.Length, j));
                }

            }

            // Check and Convert message from system view
            i = 0;
            // Second pass: takes whatever .msg files are in the directory at this point; i is
            // reset so it counts only this pass's conversions.
            di = new System.IO.DirectoryInfo(iniSet.TransDecomprDir);
            rgFiles = di.GetFiles("*.msg");

            if (rgFiles.Length > 0)
            {
                foreach (System.IO.FileInfo fi in rgFiles)
                {
                    // As in the first pass, a busy file is skipped and counts against the summary
                    // below.
                    if (FilesWork.TryToOpenForWrite(fi.FullName, 20, ref Err) == false)
                    {
                        ULog.PutLog(string.Format("File <{0}> found to move to Inbox is busy, error: <{1}>", fi.FullName, Err), 1, 1);
                        continue;
                    }

                    str = fi.Name;
                    str = str.Substring(0, str.Length - 4);  // remove file extension

                    MsgInfo msgInf = new MsgInfo(null);
                    // Same conversion as in the first pass, with the file's own full path as the
                    // header file name.
                    sres = ProcessMsgFromTransp(fi.FullName, str, ref msgInf, ref inbFldSet);

                    string wildFilename = string.Format("{0}.*", str);
                    string to_bad_dir = "";

                    if (sres == 1)
                    {
                        ULog.PutLog(string.Format("Success converted to Inbox format received file <{0}>", fi.FullName), 1, 0);
                        msgArr.Add(msgInf);
                        k++;
                        i++;
                    }
                    else
                    {
                        ULog.PutLog(string.Format("ERROR: Failed to convert to Inbox received file <{0}>, error: <{1}>", fi.FullName, sres), 1, 1);

                        // On failure every file sharing the base name, matched by the name.*
                        // pattern, is moved to BadDir; to_bad_dir receives the error text if that
                        // move fails.
                        if (FilesWork.MoveFilesToDir(iniSet.TransDecomprDir, wildFilename, iniSet.BadDir, ref to_bad_dir) == false)
                        {
                            ULog.PutLog(string.Format("ERROR: Failed move to BAD dir uncompressed files, error: <{0}>", to_bad_dir), 1, 1);
                        }
                    }
                }

                // Busy and failed files both leave i below the file count and raise this message
                // box.
                if (rgFiles.Length != i)
                {
                    Mbox(string.Format("Not all files moved to Inbox. Files to move to Inbox <{0}>, moved <{1}>", rgFiles.Length, i));
                }
            }

            // The inbox list file is rewritten once, after both passes, and only when at least one
            // message was added and the inbox folder set was found.
            if (k > 0 & inbFldSet.FldName.Length > 0)
            {
                WriteXMLmsgListFile (ref inbFldSet);
            }

            return k;
        }

        /// <summary>
        /// Rebuilds msglist.xml for fldPath from scratch: the old list is deleted, an empty one is
        /// created, and each .msg file that can be opened and parsed by ReadMessage is appended to
        /// both msgArr and the list. Returns the number of records written to the list, or 0 when
        /// the folder is missing or the list cannot be deleted or created.
        /// </summary>
        public int ReadFldMsgsToXmlList(ref MsgsArray msgArr, string fldPath)
        {
            int k = 0;

            // Read all *.msg files in folder -> recreate msgList.xml
            string lst_path = string.Format("{0}\\msglist.xml", fldPath);

            // check folder
            if (System.IO.Directory.Exists(fldPath) == false)
            {
                ULog.PutLog(string.Format("Failed read messages from folder <{0}>, folder is not exist",
                    fldPath), 1, 1);
                return 0;
            }

            // delete old xml list file
            if (FilesWork.TryDelFile(lst_path, ref Err) == false)
            {
                ULog.PutLog(string.Format("Failed read messages from folder <{0}>, error: <{1}>",
                    fldPath, Err), 1, 1);
                return 0;
            }

            // create xml list file
            if (CreateXmlMsgListFile(lst_path) != 1)
            {
                return 0;
            }

            System.IO.DirectoryInfo di;
            System.IO.FileInfo[] rgFiles;

            di = new System.IO.DirectoryInfo(fldPath);
            // Only files ending in .msg are indexed; other files in the folder are ignored.
            rgFiles = di.GetFiles("*.msg");

            if (rgFiles.Length > 0)
            {
                foreach (System.IO.FileInfo fi in rgFiles)
                {
                    // Busy files are skipped and are missing from the rebuilt list until the next
                    // rebuild.
                    if (FilesWork.TryToOpenForWrite(fi.FullName, 20, ref Err) == false)
                    {
                        ULog.PutLog(string.Format("Message <{0}> found in folder is busy to read, error: <{1}>",
                            fi.FullName, Err), 1, 1);
                        continue;
                    }
                    
                    string str = fi.Name;
                    // The file name without .msg becomes the message ID, and ReadMessage opens the
                    // file by fNameFull, so both must be set before the call.
                    str = str.Substring(0, str.Length - 4);  // remove file extension

                    MsgInfo msgInf = new MsgInfo(null);
                    msgInf.fNameFull = fi.FullName;
                    msgInf.fName = fi.Name;
                    msgInf.ID = str;
                    string hdr = "";
                    
                    // A message is added to msgArr as soon as it parses, even if AddMsgRecXmlList
                    // then fails, so msgArr can gain more entries than the returned count.
                    if (ReadMessage(ref msgInf, ref hdr) == 1)
                    {
                        msgArr.Add(msgInf);
                        
                        if (AddMsgRecXmlList(ref msgInf, fldPath) == 1)
                        {
                            k++;
                        }
                    }
                }
            }

            // Busy, unparsable and unlisted files all leave k below the file count and raise this
            // message box.
            if (rgFiles.Length != k)
            {
                Mbox(string.Format("Not all files found in folder <{0}> success added to mesage list. Found <{1}> added <{2}>",
                        fldPath, rgFiles.Length, k));
            }

            return k;
        }

        /// <summary>
        /// Compares the number of .msg files in fldPath with XmlMsgCnt, the row count of the list
        /// the caller already loaded. When they match it returns 0 and leaves msgArr alone; when
        /// they differ, or there are no .msg files, it deletes and recreates the list and returns
        /// the count from ReadFldMsgsToXmlList, which also fills msgArr. Example: 5 files against 4
        /// rows triggers a rebuild that returns up to 5, while 5 against 5 returns 0. An empty
        /// folder also returns 0, after rebuilding an empty list.
        /// </summary>
        public int CheckFldMsgsListCons(string fldPath, int XmlMsgCnt, ref MsgsArray msgArr)
        {
            int k = 0;

            // Read all *.msg files in folder -> recreate msgList.xml
            string lst_path = string.Format("{0}\\msglist.xml", fldPath);

            // check folder
            if (System.IO.Directory.Exists(fldPath) == false)
            {
                ULog.PutLog(string.Format("Failed read messages from folder <{0}>, folder is not exist", fldPath), 1, 1);
                return 0;
            }

            System.IO.DirectoryInfo di;
            System.IO.FileInfo[] rgFiles;

            di = new System.IO.DirectoryInfo(fldPath);
            rgFiles = di.GetFiles("*.msg");

            // The single | evaluates both comparisons; either one being true forces the rebuild.
            if (rgFiles.Length < 1 | rgFiles.Length != XmlMsgCnt)
            {
                if (System.IO.File.Exists(lst_path))
                {
                    System.IO.File.Delete(lst_path);
                }

                CreateXmlMsgListFile(lst_path);

                k = ReadFldMsgsToXmlList(ref msgArr, fldPath);

                return k;
            }

            return k;
        }


        /// <summary>
        /// Loads a folder's messages into msgArr, preferring the msglist.xml index over parsing
        /// each .msg file. A missing list is rebuilt from the files, a list that cannot be read
        /// returns 0, and a list whose row count no longer matches the files is rebuilt by
        /// CheckFldMsgsListCons, whose result is returned. Only when the counts agree are the list
        /// rows converted into MsgInfo objects. The class field msgList holds the parsed list and
        /// is cleared first, so each call replaces its content.
        /// </summary>
        public int ReadFldMessagesList(ref MsgsArray msgArr, string fldPath)
        {
            int i = 0, k = 0;
            MsgInfo msgInf;
            SplitArrayList spltArr, splt2cml;
            int spltCnt, j;
            string strToSplt, subCml;

            string lst_path = string.Format("{0}\\msglist.xml", fldPath);

            // check folder
            if (System.IO.Directory.Exists(fldPath) == false)
            {
                ULog.PutLog(string.Format("Failed read messages from folder <{0}>, folder is not exist", fldPath), 1, 1);
                return 0;
            }

            if (System.IO.File.Exists(lst_path) == false)
            {
                // The rebuild fills msgArr itself, so its count is returned directly.
                i = ReadFldMsgsToXmlList(ref msgArr, fldPath);
                return i;
            }

            msgList.Clear();

            try
            {
                msgList.ReadXml(lst_path);
            }
            catch (System.Exception ex)
            {
                // i is still 0 here, so an unreadable list returns 0 with msgArr untouched.
                ULog.PutLog(string.Format("Failed read messages from folder <{0}>, error: <{1}>", fldPath, ex.Message), 1, 1);
                return i;
            }

            // A result above 0 means the list was rebuilt and msgArr already holds the messages,
            // so the rows in msgList must not be added again.
            i = CheckFldMsgsListCons(fldPath, msgList.message.Count, ref msgArr);

            // The file count is compared once more so that a mismatch with a result of 0, such as
            // a rebuild that added nothing, returns before stale rows are converted.
            if (i > 0 || System.IO.Directory.GetFiles(fldPath, "*.msg").Length != msgList.message.Count)
            {
                return i;
            }

            try
            {
                // Scalar fields are copied one to one; the list column MsgType maps to MsgHdrType
                // and origMsgIDifReport to OrigMsgIDifReport.
                for (k = 0; k < msgList.message.Count; k++)
                {
                    msgInf = new MsgInfo(null);

                    msgInf.ID = msgList.message[k].ID;
                    msgInf.fNameFull = msgList.message[k].fNameFull;
                    msgInf.fName = msgList.message[k].fName;
                    msgInf.charSet = msgList.message[k].charSet;
                    msgInf.Forwarded = msgList.message[k].Forwarded;
                    msgInf.fromEmail = msgList.message[k].fromEmail;
                    msgInf.fromName = msgList.message[k].fromName;
                    msgInf.mailerReceived = msgList.message[k].mailerReceived;
                    msgInf.mailerSent = msgList.message[k].mailerSent;
                    msgInf.msgCreatedDate = msgList.message[k].msgCreatedDate;
                    msgInf.Priority = msgList.message[k].Priority;
                    msgInf.Read = msgList.message[k].Read;
                    msgInf.Replied = msgList.message[k].Replied;
                    msgInf.RequestRead = msgList.message[k].RequestRead;
                    msgInf.ServerArrived = msgList.message[k].ServerArrived;
                    msgInf.Size = msgList.message[k].Size;
                    msgInf.MsgHdrType = msgList.message[k].MsgType;
                    msgInf.MsgStatusType = msgList.message[k].MsgStatusType;
                    msgInf.CompressedSize = msgList.message[k].CompressedSize;
                    msgInf.Subject = msgList.message[k].Subject;

                    msgInf.OrigMsgIDifReport = msgList.message[k].origMsgIDifReport;
                    msgInf.reportMsgID = msgList.message[k].reportMsgID;

                    // Attaches holds entries separated by ';', each of the form name:size.
                    // Example: a.txt:120;b.png:4096 gives two BprtInf with sizes 120 and 4096. An
                    // entry whose name part is empty is dropped, and a size that does not convert
                    // leaves bprt.size as constructed.
                    spltArr = new SplitArrayList(msgList.message[k].Attaches, ";");
                    spltCnt = spltArr.GetCount();
                    j = 0;
                    strToSplt = "";

                    for (j = 0; j < spltCnt; j++)
                    {
                        strToSplt = spltArr.GetItem(j);
                        if (strToSplt.Length > 0)
                        {
                            BprtInf bprt = new BprtInf();
                            splt2cml = new SplitArrayList(strToSplt, ":");

                            for (int y = 0; y < splt2cml.GetCount(); y++)
                            {
                                strToSplt = splt2cml.GetItem(y);

                                if (strToSplt.Length > 0)
                                {
                                    if (y == 0)
                                    {
                                        bprt.attachName = strToSplt;
                                    }
                                    else if (y == 1)
                                    {
                                        subCml = "";
                                        int attSz = 0;
                                        // ConvertStrToInt reports success by returning true; its
                                        // text output in subCml is not used here.
                                        if (DataString.ConvertStrToInt(strToSplt, ref attSz, ref subCml) == true)
                                        {
                                            bprt.size = attSz;
                                        }
                                    }
                                }
                            }

                            if (bprt.attachName.Length > 0)
                            {
                                msgInf.bprtArr.Add(bprt);
                            }
                        }
                    }

                    // Recipient
                    spltArr = new SplitArrayList(msgList.message[k].Recipients, ";");
                    spltCnt = spltArr.GetCount();
                    j = 0;
                    strToSplt = "";

                    for (j = 0; j < spltCnt; j++)
                    {
                        strToSplt = spltArr.GetItem(j);
                        if (strToSplt.Length > 0)
                        {
                            RcpInf rcp = new RcpInf();

                            // Mode
                            splt2cml = new SplitArrayList(strToSplt, ":");

                            for (int y = 0; y < splt2cml.GetCount(); y++)
                            {
                                strToSplt = splt2cml.GetItem(y);

                                if (strToSplt.Length > 0)
                                {
                                    if (y == 0)
                                    {
                                        if (strToSplt == "1")
                                        {
                                            rcp.mode = 1;
                                        }
                                        else if (strToSplt == "2")
                                        {
                                            rcp.mode = 2;
                                        }
                                        else
                                        {
                                            rcp.mode = 0;
                                        }
                                    }
                                    else if (y == 1)
                                    {
                                        rcp.Email = strToSplt;
                                    }
                                    else if (y == 2)
                                    {
                                        rcp.Name = strToSplt;
                                    }
                                }
                            }

                            // Every non-empty entry adds an RcpInf, even when its email part is
                            // empty.
                            msgInf.rcpArr.Add(rcp);
                        }
                    }

                    msgArr.Add(msgInf);
                    i++;
                }
            }
            catch (System.Exception ex)
            {
                // An exception stops the loop; messages already added stay in msgArr, and their
                // count is returned.
                ULog.PutLog(string.Format("Error while read messages from folder <{0}>, error: <{1}>", fldPath, ex.Message), 1, 1);
                return i;
            }

            return i;
        }

        /// <summary>
        /// Per-folder variant that keeps its results in the FldNodeSet: the parsed list in
        /// fldSet.msgList, the messages in msgArrLoaded and the unread count in MsgCntUnread, all
        /// reset before reading. Unlike ReadFldMessagesList, a missing msglist.xml is only created
        /// empty; that empty list then fails the count comparison, so the folder is rebuilt in
        /// memory and written back with WriteXml. Returns the number of messages loaded, or 0 when
        /// the folder is missing, the list cannot be created or read, or there are no .msg files.
        /// </summary>
        public int ReadFldMessagesList_1(ref FldNodeSet fldSet)
        {
            int i = 0, k = 0;
            MsgInfo msgInf;
            SplitArrayList spltArr, splt2cml;
            int spltCnt, j;
            string strToSplt, subCml;

            string lst_path = string.Format("{0}\\msglist.xml", fldSet.FldMboxPath);

            // check folder
            if (System.IO.Directory.Exists(fldSet.FldMboxPath) == false)
            {
                ULog.PutLog(string.Format("Failed read messages from folder <{0}>, folder is not exist", fldSet.FldMboxPath), 1, 1);
                return 0;
            }

            // A list created here has no rows, so any .msg files make the counts differ below and
            // lead to a rebuild.
            if (System.IO.File.Exists(lst_path) == false)
            {
                if (CreateXmlMsgListFile(lst_path) != 1)
                {
                    return 0;
                }
            }

            fldSet.msgList.Clear();
            fldSet.msgArrLoaded.Clear();
            fldSet.MsgCntUnread = 0;

            try
            {
                fldSet.msgList.ReadXml(lst_path);
            }
            catch (System.Exception ex)
            {
                ULog.PutLog(string.Format("Failed read messages from folder <{0}>, error: <{1}>", fldSet.FldMboxPath, ex.Message), 1, 1);
                return 0;
            }

            System.IO.DirectoryInfo di;
            System.IO.FileInfo[] rgFiles;

            di = new System.IO.DirectoryInfo(fldSet.FldMboxPath);
            rgFiles = di.GetFiles("*.msg");

            // With no .msg files the folder is treated as empty whatever the list says; state is
            // cleared again because ReadXml has already filled msgList.
            if (rgFiles.Length < 1)
            {
                fldSet.msgList.Clear();
                fldSet.msgArrLoaded.Clear();
                fldSet.MsgCntUnread = 0;
                return 0;
            }

            // On a count mismatch the list is rebuilt in memory: AdMsgInfToXMLlist adds rows
            // straight into fldSet.msgList, which then overwrites the file, so the file on disk
            // matches what was loaded.
            if (rgFiles.Length != fldSet.msgList.message.Count)
            {
                fldSet.msgList.Clear();
                fldSet.msgArrLoaded.Clear();
                fldSet.MsgCntUnread = 0;

                foreach (System.IO.FileInfo fi in rgFiles)
                {
                    // Busy files are skipped here too and are left out of the written list.
                    if (FilesWork.TryToOpenForWrite(fi.FullName, 20, ref Err) == false)
                    {
                        ULog.PutLog(string.Format("Message <{0}> found in folder is busy to read, error: <{1}>",
                            fi.FullName, Err), 1, 1);
                        continue;
                    }

                    string str = fi.Name;
                    str = str.Substring(0, str.Length - 4);  // remove file extension

                    MsgInfo msgInf1 = new MsgInfo(null);
                    msgInf1.fNameFull = fi.FullName;
                    msgInf1.fName = fi.Name;
                    msgInf1.ID = str;
                    string hdr = "";

                    if (ReadMessage(ref msgInf1, ref hdr) == 1)
                    {
                        fldSet.msgArrLoaded.Add(msgInf1);
                        AdMsgInfToXMLlist(ref msgInf1, ref fldSet);
                        i++;
                    }
                }

                if (rgFiles.Length != i)
                {
                    Mbox(string.Format("Not all files found in folder <{0}> success added to mesage list. Found <{1}> added <{2}>",
                            fldSet.FldMboxPath, rgFiles.Length, i));
                }

                fldSet.msgList.WriteXml(lst_path);
                return i;
            }

            i = 0;

            // With the counts equal at this point, CheckFldMsgsListCons rebuilds only if the
            // folder's file count changed after rgFiles was taken; a positive result means that
            // rebuild has already filled msgArrLoaded.
            i = CheckFldMsgsListCons(fldSet.FldMboxPath, fldSet.msgList.message.Count, ref fldSet.msgArrLoaded);

            if (i > 0)
            {
                return i;
            }

            try
            {
                for (k = 0; k < fldSet.msgList.message.Count; k++)
                {
                    msgInf = new MsgInfo(null);

                    msgInf.ID = fldSet.msgList.message[k].ID;
                    msgInf.fNameFull = fldSet.msgList.message[k].fNameFull;
                    msgInf.fName = fldSet.msgList.message[k].fName;
                    msgInf.charSet = fldSet.msgList.message[k].charSet;
                    msgInf.Forwarded = fldSet.msgList.message[k].Forwarded;
                    msgInf.fromEmail = fldSet.msgList.message[k].fromEmail;
                    msgInf.fromName = fldSet.msgList.message[k].fromName;
                    msgInf.mailerReceived = fldSet.msgList.message[k].mailerReceived;
                    msgInf.mailerSent = fldSet.msgList.message[k].mailerSent;
                    msgInf.msgCreatedDate = fldSet.msgList.message[k].msgCreatedDate;
                    msgInf.Priority = fldSet.msgList.message[k].Priority;
                    msgInf.Read = fldSet.msgList.message[k].Read;
                    msgInf.Replied = fldSet.msgList.message[k].Replied;
                    msgInf.RequestRead = fldSet.msgList.message[k].RequestRead;
                    msgInf.ServerArrived = fldSet.msgList.message[k].ServerArrived;
                    msgInf.Size = fldSet.msgList.message[k].Size;
                    msgInf.MsgHdrType = fldSet.msgList.message[k].MsgType;
                    msgInf.MsgStatusType = fldSet.msgList.message[k].MsgStatusType;
                    msgInf.CompressedSize = fldSet.msgList.message[k].CompressedSize;
                    msgInf.Subject = fldSet.msgList.message[k].Subject;

                    msgInf.OrigMsgIDifReport = fldSet.msgList.message[k].origMsgIDifReport;
                    msgInf.reportMsgID = fldSet.msgList.message[k].reportMsgID;

                    // Same name:size format as in ReadFldMessagesList plus an optional third part,
                    // stored in bprt.fName; for example a.txt:120:x.dat sets all three fields.
                    spltArr = new SplitArrayList(fldSet.msgList.message[k].Attaches, ";");
                    spltCnt = spltArr.GetCount();
                    j = 0;
                    strToSplt = "";

                    for (j = 0; j < spltCnt; j++)
                    {
                        strToSplt = spltArr.GetItem(j);
                        if (strToSplt.Length > 0)
                        {
                            BprtInf bprt = new BprtInf();
                            splt2cml = new SplitArrayList(strToSplt, ":");

                            for (int y = 0; y < splt2cml.GetCount(); y++)
                            {
                                strToSplt = splt2cml.GetItem(y);

                                if (strToSplt.Length > 0)
                                {
                                    if (y == 0)
                                    {
                                        bprt.attachName = strToSplt;
                                    }
                                    else if (y == 1)
                                    {
                                        subCml = "";
                                        int attSz = 0;
                                        if (DataString.ConvertStrToInt(strToSplt, ref attSz, ref subCml) == true)
                                        {
                                            bprt.size = attSz;
                                        }
                                    }
                                    else if (y == 2)
                                    {
                                        bprt.fName = strToSplt;
                                    }
                                }
                            }

                            if (bprt.attachName.Length > 0)
                            {
                                msgInf.bprtArr.Add(bprt);
                            }
                        }
                    }

                    // Recipient
                    spltArr = new SplitArrayList(fldSet.msgList.message[k].Recipients, ";");
                    spltCnt = spltArr.GetCount();
                    j = 0;
                    strToSplt = "";

                    for (j = 0; j < spltCnt; j++)
                    {
                        strToSplt = spltArr.GetItem(j);
                        if (strToSplt.Length > 0)
                        {
                            RcpInf rcp = new RcpInf();

                            // Mode
                            splt2cml = new SplitArrayList(strToSplt, ":");

                            for (int y = 0; y < splt2cml.GetCount(); y++)
                            {
                                strToSplt = splt2cml.GetItem(y);

                                if (strToSplt.Length > 0)
                                {
                                    if (y == 0)
                                    {
                                        if (strToSplt == "1")
                                        {
                                            rcp.mode = 1;
                                        }
                                        else if (strToSplt == "2")
                                        {
                                            rcp.mode = 2;
                                        }
                                        else
                                        {
                                            rcp.mode = 0;
                                        }
                                    }
                                    else if (y == 1)
                                    {
                                        rcp.Email = strToSplt;
                                    }
                                    else if (y == 2)
                                    {
                                        rcp.Name = strToSplt;
                                    }
                                }
                            }

                            msgInf.rcpArr.Add(rcp);
                        }
                    }

                    fldSet.msgArrLoaded.Add(msgInf);

                    // Only rows with Read false add to MsgCntUnread.
                    if (msgInf.Read == false)
                    {
                        fldSet.MsgCntUnread++;
                    }

                    i++;
                }
            }
            catch (System.Exception ex)
            {
                // An exception stops the loop; rows already converted stay in msgArrLoaded, and
                // their count is returned.
                ULog.PutLog(string.Format("Error while read messages from folder <{0}>, error: <{1}>", fldSet.FldMboxPath, ex.Message), 1, 1);
                return i;
            }

            return i;
        }

        /// <summary>
        /// Opens the file with no sharing, reads block 0 (the header) through GetMsgNextBlock,
        /// decodes it as UTF-8, splits it into non-empty CRLF lines and lets ParsMsgHeader fill
        /// msgInf. Returns 1 on success, -1 if the file cannot be opened or the header block is
        /// missing or empty, and -2 if ParsMsgHeader rejects the lines; hdr receives the raw header
        /// text before parsing.
        /// </summary>
        public int ReadMessage(ref MsgInfo msgInf, ref string hdr)
        {
            System.IO.FileStream fs;

            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                    System.IO.FileShare.None);
            }
            catch (System.Exception ex)
            {
                ULog.PutLog(string.Format("Failed read message ID <{0}>, error: <{1}>", msgInf.ID,ex.Message), 1, 1);
                return -1;
            }

            // After this call the stream sits just past the length mark, so the read below starts
            // at the first header byte.
            int sz = GetMsgNextBlock(fs, 0, msgInf.ID);

            // A header size of 0 counts as a failure here, while ReadMessageHeader returns it as a
            // plain 0.
            if (sz < 1)
            {
                fs.Close();
                ULog.PutLog(string.Format("Failed read message ID <{0}>", msgInf.ID), 1, 1);
                return -1;
            }

            int headSz = sz;
            long ePos = fs.Position;

            byte[] buf = new byte[headSz];
            fs.Read(buf, 0, headSz);

            Encoding encoding = Encoding.UTF8;
            string hdrStr = new string(encoding.GetChars(buf));
            SplitArrayList headcml = new SplitArrayList(hdrStr, "\r\n");
            string str = "";
            hdr = hdrStr;
            System.Collections.ArrayList sl = new System.Collections.ArrayList();

            // Empty items are dropped so ParsMsgHeader sees only lines with content.
            for (int i = 0; i < headcml.GetCount(); i++)
            {
                str = headcml.GetItem(i);

                if (str.Length > 0)
                {
                    sl.Add(str);
                }
            }

            if (ParsMsgHeader(sl, ref msgInf) == false)
            {
                fs.Close();
                ULog.PutLog(string.Format("Failed read message ID <{0}>, incorrect message header", msgInf.ID), 1, 1);
                return -2;
            }

            fs.Close();
            return 1;
        }


        // Read mail message header 
        // Return: - if no error - length of header
        //         - if error - value < 0 - error code
        public int ReadMessageHeader(ref MsgInfo msgInf, ref string body)
        {
            System.IO.FileStream fs;

            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                                 System.IO.FileShare.None);
            }
            catch (System.Exception ex)
            {
                ULog.PutLog(string.Format("Failed read header of message ID <{0}>, error: <{1}>", msgInf.ID, ex.Message), 1, 1);
                return -1;
            }

            // Block 0 is the header. Unlike ReadMessage, an empty header returns 0 instead of an
            // error and leaves body unchanged, and body receives the header text rather than the
            // message body.
            int sz = GetMsgNextBlock(fs, 0, msgInf.ID);

            if (sz < 0)
            {
                fs.Close();
                ULog.PutLog(string.Format("Failed read header of message ID <{0}>", msgInf.ID), 1, 1);
                return -1;
            }

            if (sz == 0)
            {
                fs.Close();
                return sz;
            }

            byte[] buf = new byte[sz];

            if (sz > 0)
            {
                fs.Read(buf, 0, sz);
                body = new string(Encoding.UTF8.GetChars(buf));
            }

            fs.Close();

            return sz;
        }

        // Read mail message body 
        // Return: - if no error - length of the last block read
        //         - if error - value < 0 - error code
        public int ReadMessageBody(ref MsgInfo msgInf, ref string body, ref string htmlBody)
        {
            System.IO.FileStream fs;

            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull, System.IO.FileMode.Open, System.IO.FileAccess.Read,
                                 System.IO.FileShare.None);
            }
            catch (System.Exception ex)
            {
                ULog.PutLog(string.Format("Failed read body of message ID <{0}>, error: <{1}>", msgInf.ID, ex.Message), 1, 1);
                return -1;
            }

            // Block number 1 skips the header block and returns the size of the body block, with
            // the stream at its first byte.
            int sz = GetMsgNextBlock(fs, 1, msgInf.ID);

            if (sz < 0)
            {
                fs.Close();
                ULog.PutLog(string.Format("Failed read body of message ID <{0}>", msgInf.ID), 1, 1);
                return -1;
            }

            // An empty body returns 0 before the HTML check, so no HTML block is read in that
            // case.
            if (sz == 0)
            {
                fs.Close();
                return sz;
            }

            byte[] buf = new byte[sz];

            if (sz > 0)
            {
                fs.Read(buf, 0, sz);
                body = new string(Encoding.UTF8.GetChars(buf));
            }

            int attCnt = msgInf.bprtArr.GetCount();

            // check alt.html
            if (attCnt > 0 && string.Compare(msgInf.bprtArr.GetItem(0).attachName, "+++alt.html", true) == 0)
            {
                sz = GetMsgNextBlock(fs, 0, msgInf.ID);
                if (sz < 0)
                {
                    fs.Close();
                    ULog.PutLog(string.Format("Failed read htmlbody of message ID <{0}>", msgInf.ID), 1, 0);
                }

                if (sz > 0)
                {
                    buf = new byte[sz];
                    fs.Read(buf, 0, sz);
                    htmlBody = new string(Encoding.UTF8.GetChars(buf));
                }
            }

            fs.Close();

            // The returned size is that of the HTML block when one was looked for, otherwise that
            // of the body block.
            return sz;
        }

        /// <summary>
        /// Reads the nine-byte text length mark in front of a block and returns the block size,
        /// leaving the stream at the block's first byte. bnum says how many blocks to skip: for
        /// each one it moves past the current block's data and reads the next mark. Returns 0 for a
        /// size of 0 or less and -1 when a mark cannot be read or parsed or a block would run past
        /// the end of the file. Example: with no BOM and a 120-byte header, bnum 1 reads the mark
        /// at 0, moves to 9 + 120 = 129, reads the next mark and returns the body size with the
        /// stream at 138.
        /// </summary>
        public int GetMsgNextBlock(System.IO.FileStream fs, int bnum, string ID)
        {
            byte[] buf = new byte[20];
            int size = 0, rdlen = 0, currpos;
            string outStr1 = "", outStr2 = "";
            System.Text.Encoding enc = Encoding.ASCII;

            currpos = (int)fs.Position;

            // set correct reading pos - skip UTF-8 BOM if it add
            if (currpos == 0)
            {
                rdlen = fs.Read(buf, 0, 3);
                if (buf[0] == 0xEF && buf[1] == 0xBB && buf[2] == 0xBF)
                {
                    // UTF-8
                    enc = Encoding.UTF8;
                    rdlen = fs.Read(buf, 0, 9);
                }
                else
                {
                    rdlen += fs.Read(buf, 3, 6);
                }
            }
            else
            {
                rdlen = fs.Read(buf, 0, 9);
            }

            // At position 0 without a BOM, rdlen is the sum of both reads, so a file shorter than
            // nine bytes fails here.
            if (rdlen < 9)
            {
                ULog.PutLog(string.Format("Failed read data block of message ID <{0}>, error: failed read mark of block lenght", ID), 1, 1);
                return -1;
            }

            if (fs.CanRead == false)
            {
                ULog.PutLog(string.Format("Failed read data block of message ID <{0}>", ID), 1, 1);
                return -1;
            }

            // The whole 20-byte buffer is decoded, but only its first nine bytes are ever filled;
            // the rest stay zero.
            outStr1 = new string(enc.GetChars(buf));

            if (DataString.ConvertStrToInt(outStr1, ref size, ref outStr2) == false)
            {
                ULog.PutLog(string.Format("Failed read data block lenght of message ID <{0}>, error: <{1}>", ID, outStr2), 1, 1);
                return -1;
            }

            // ReadMessage treats this 0 as a failure, while the header and body readers return it
            // unchanged.
            if (size <= 0)
            {
                return 0;
            }

            // The block must fit between the current position and the end of the file.
            if (size + fs.Position > fs.Length)
            {
                ULog.PutLog(string.Format("Failed read data block lenght of message ID <{0}>, set file position {1} > file lenght {2}", ID, size + fs.Position, fs.Length), 1, 1);
                return -1;
            }

            // With bnum 0 the stream is left at the start of the first block read from the current
            // position.
            if (bnum < 1)
            {
                return size;
            }

            for (int i = 0; i < bnum; i++)
            {
                // Skips the data of the current block; the stream is then at the next block's
                // length mark.
                fs.Position += size;

                // There must be room for the next nine-byte mark before it is read.
                if (9 + fs.Position > fs.Length)
                {
                    ULog.PutLog(string.Format("Failed read data block lenght of message ID <{0}>, set file position {1} > file lenght {2}", ID, size + fs.Position, fs.Length), 1, 1);
                    return -1;
                }

                fs.Read(buf, 0, 9);
                currpos = (int)fs.Position;

                outStr1 = new string(enc.GetChars(buf));

                if (DataString.ConvertStrToInt(outStr1, ref size, ref outStr2) == false)
                {
                    ULog.PutLog(string.Format("Failed read data block lenght of message ID <{0}>, error: <{1}>", ID, outStr2), 1, 1);
                    return -1;
                }

                if (size <= 0)
                {
                    return 0;
                }

                if (size + fs.Position > fs.Length)
                {
                    ULog.PutLog(string.Format("Failed read data block lenght of message ID <{0}>, set file position {1} > file lenght {2}", ID, size + fs.Position, fs.Length), 1, 1);
                    return -1;
                }
            }

            // size is that of the last block reached, and the stream sits at that block's first
            // byte.
            return size;
        }

    }
}
