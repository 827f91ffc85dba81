/*
 * Handles message files on disk and the lists that describe them. It extracts and saves attachment
 * blocks, patches fixed-width values inside a message's header block, and updates the folder's
 * msglist.xml and in-memory folder sets. It also moves, copies and deletes message files, and
 * writes an outgoing header plus attachment copies. The file methods open the message file with
 * FileShare.None, ask GetMsgNextBlock for a block's byte length, read that many bytes from where
 * the call leaves the stream, and close the stream before returning. Attachment blocks are paired
 * with msgInf.bprtArr items by position, and the shared fields Err and msgList are reused from
 * call to call.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using scutil;

namespace Zaldebex
{
    public partial class MsgWork
    {

        /// <summary>
        /// Copies one attachment block into the temp folder and hands it to the shell to open.
        /// atachIndex is zero-based and selects both the block (passed as atachIndex + 2, so index
        /// 0 asks GetMsgNextBlock for block 2) and the bprtArr item that supplies the file name.
        /// Every failure is logged and ends the method without a result, so callers cannot tell
        /// success from failure.
        /// </summary>
        public void ExtractOpenAttach(ref MsgInfo msgInf, int atachIndex, string attachName)
        {
            System.IO.FileStream fs = null;
            int bsize = 0;
            // OPEN FILE
            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull,
             System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>, error: <{1}>",
                     msgInf.ID, er.Message), 1);
                return;
            }
            // A size below 1 means the block was not found or was empty; the stream is closed
            // before returning because nothing else will close it.
            bsize = GetMsgNextBlock(fs, (atachIndex + 2), msgInf.ID);
            if (bsize < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>",
                        msgInf.ID), 1);
                return;
            }
            byte[] bytes = new byte[bsize];
            int readLen = 0;
            // readLen, not bsize, is what gets written later, so a short read writes only the
            // bytes actually received.
            readLen = fs.Read(bytes, 0, bsize);
            fs.Close();
            string fullattachname = "";
            // The loop only checks i against atachIndex, so an index outside 0..GetCount()-1
            // leaves fullattachname empty and is caught by the length test below.
            for(int i=0; i<msgInf.bprtArr.GetCount(); i++)
            {
                if (i == atachIndex)
                {
                    // Only the last path segment of the stored name is used, so a name like
                    // "dir\a.txt" lands in the temp folder as "a.txt".
                    fullattachname = String.Format("{0}\\{1}", iniSet.TempDir, AttachFileName(msgInf.bprtArr.GetItem(i).attachName));
                    break;
                }
            }
            if (fullattachname.Length < 1)
            {
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>, error: not found name in attachments array",
                     msgInf.ID), 1);
                return;
            }
            // A failed delete is only logged; the CreateNew open below then throws because the
            // file still exists, and that failure is logged and ends the method.
            if (!FilesWork.TryDelFile(fullattachname, ref Err))
            {
                ULog.PutLog(String.Format("Failed delete temp file <{0}>, error: <{1}>",
                    fullattachname, Err), 1);
            }
            // OPEN FILE
            try
            {
                // CreateNew rather than Create: it fails instead of silently reusing a temp file
                // that the delete above could not remove.
                fs = System.IO.File.Open(fullattachname,
                    System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>, error: <{1}>",
                     msgInf.ID, er.Message), 1);
                return;
            }
            // WRITE
            try
            {
                fs.Write(bytes, 0, readLen);
            }
            catch (Exception er)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>, error: <{1}>",
                     msgInf.ID, er.Message), 1);
                return;
            }
            fs.Close();
            // OPEN
            try
            {
                // The temp file is not deleted after opening, because the launched program may
                // still be reading it; the next extraction of the same name removes it first.
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = fullattachname;
                // "Open" is the shell verb, so the program registered for the file's extension is
                // started, not the file itself as an executable path.
                p.StartInfo.Verb = "Open";
                p.StartInfo.CreateNoWindow = false;
                p.Start();
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed open attachment of message ID <{0}>, error: <{1}>",
                     msgInf.ID, er.Message), 1);
                return;
            }
        }

        /// <summary>
        /// Strips any directory or drive prefix by cutting after the last '\\', '/' or ':'. For
        /// "C:\mail\a.txt" the last separator is the '\\' at index 7, so the result is "a.txt";
        /// "x:y" gives "y"; a name with no separator comes back unchanged and null gives "".
        /// </summary>
        private static string AttachFileName(string attachName)
        {
            if (attachName == null) return "";
            // Cut is the index of the last separator, or -1 when there is none.
            int cut = attachName.LastIndexOfAny(new char[] { '\\', '/', ':' });
            return cut < 0 ? attachName : attachName.Substring(cut + 1);
        }

        /// <summary>
        /// Saves the attachments of a message into savePath, returning the number written, 0 when
        /// bprtArr is empty, or -1 when the file cannot be opened or a block cannot be found. Files
        /// are named through FilesWork.TryCreateFname and any existing file of that name is deleted
        /// first, with no prompt. When saveAll is false only items whose doSave is set are written,
        /// and each written item gets its fName set to the saved path.
        /// </summary>
        public int SaveAttachesFromAft(ref MsgInfo msgInf, string savePath, bool saveAll)
        {
            System.IO.FileStream fs = null;
            int bsize = 0;
            int bCounter = 0;
            int aCounter = 0;
            int sCounter = 0;
            int fcnt = 0;
            // OPEN FILE
            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull,
                     System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>, error: <{1}>",
                     msgInf.ID, er.Message), 1);
                return -1;
            }
            // Block 2 is the first attachment block, matching ExtractOpenAttach where index 0 maps
            // to block 2.
            bsize = GetMsgNextBlock(fs, 2, msgInf.ID);
            if (bsize < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>",
                        msgInf.ID), 1);
                return -1;
            }
            // The block is located before the count is checked, so a message whose file has no
            // attachment block returns -1 even when bprtArr is empty.
            fcnt = msgInf.bprtArr.GetCount();
            if (fcnt < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("No attachments in the message ID <{0}>",
                        msgInf.ID), 1);
                return 0;
            }
            // Every attachment's block is read and the next block fetched, a skipped attachment's
            // too, so the stream stays aligned with bprtArr. Here aCounter always equals bCounter.
            for (bCounter = 0; bCounter < fcnt; bCounter++)
            {
                byte[] bytes = new byte[bsize];
                int readLen = 0;
                // The block is read before the doSave test because skipping the read would leave
                // the stream before this block and misalign every later item.
                readLen = fs.Read(bytes, 0, bsize);
                if (!saveAll && !msgInf.bprtArr.GetItem(aCounter).doSave)
                {
                    goto NextBlock;
                }
                ///// CREATE FILE
                // full name
                string fullattachname = FilesWork.TryCreateFname(AttachFileName(msgInf.bprtArr.GetItem(aCounter).attachName), savePath);
                // A failed delete is only logged; the Create mode below truncates the existing
                // file anyway.
                if (System.IO.File.Exists(fullattachname))
                {
                    if (!FilesWork.TryDelFile(fullattachname, ref Err))
                    {
                        ULog.PutLog(String.Format("Failed remove existing file <{0}> when try save attachment of message ID <{1}>, error: <{2}>",
                            fullattachname, msgInf.ID, Err), 1);
                    }
                }
                // WRITE
                try
                {
                    System.IO.FileStream fs2 = System.IO.File.Open(fullattachname,
                                        System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                    fs2.Write(bytes, 0, readLen);
                    fs2.Close();
                    // Recording the saved path on the item lets callers find the file later; it
                    // happens only after the write and close succeed.
                    msgInf.bprtArr.GetItem(aCounter).fName = fullattachname;
                    ULog.PutLog(String.Format("Attachment <{0}> of message ID <{1}> saved to <{2}>",
                        msgInf.bprtArr.GetItem(aCounter).attachName, msgInf.ID, fullattachname), 1, 0);
                    sCounter++;
                }
                catch (Exception er)
                {
                    ULog.PutLog(String.Format("Failed save attachment <{0}> of message ID <{1}>, error: <{2}>",
                        msgInf.bprtArr.GetItem(aCounter).attachName, msgInf.ID, er.Message), 1);
                }
            // The last item needs no following block, so the loop ends here instead of asking
            // GetMsgNextBlock for a block that does not exist. For fcnt = 3, blocks are fetched
            // after items 0 and 1 only.
            NextBlock:
                if (bCounter == (fcnt - 1)) break;
                // The loop relies on GetMsgNextBlock with 0 returning the size of the block that
                // follows the bytes just read. A failure here returns -1 even though earlier
                // attachments may already be written to disk.
                bsize = GetMsgNextBlock(fs, 0, msgInf.ID);
                if (bsize < 1)
                {
                    fs.Close();
                    ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>",
                            msgInf.ID), 1);
                    return -1;
                }
                aCounter++;
            }
            fs.Close();
            // sCounter counts only files written successfully, so it can be smaller than fcnt when
            // items were skipped or failed.
            return sCounter;
        }

        /// <summary>
        /// Saves the attachments to savePath\name, returning the count written, 0 for no
        /// attachments or -1 on open/block failure. Unlike SaveAttachesFromAft it builds the target
        /// name directly and, when askOwerwrt is set, asks the user before replacing an existing
        /// file; when askOwerwrt is false an existing file is overwritten. A first attachment named
        /// "+++alt.html" is read but never saved.
        /// </summary>
        public int SaveAttaches(ref MsgInfo msgInf, string savePath, bool askOwerwrt, bool saveAll)
        {
            System.IO.FileStream fs = null;
            int bsize = 0;
            int bCounter = 0;
            int aCounter = 0;
            int sCounter = 0;
            int fcnt = 0;
            // OPEN FILE
            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull,
                     System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>, error: <{1}>",
                     msgInf.ID, er.Message), 1);
                return -1;
            }
            // The same block 2 start and one-block-per-item walk as SaveAttachesFromAft, so
            // bCounter and aCounter stay equal.
            bsize = GetMsgNextBlock(fs, 2, msgInf.ID);
            if (bsize < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed read attachment of message ID <{0}>",
                        msgInf.ID), 1);
                return -1;
            }
            fcnt = msgInf.bprtArr.GetCount();
            if (fcnt < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("No attachments in the message ID <{0}>",
                        msgInf.ID), 1);
                return 0;
            }
            for (bCounter = 0; bCounter < fcnt; bCounter++)
            {
                byte[] bytes = new byte[bsize];
                int readLen = 0;
                readLen = fs.Read(bytes, 0, bsize);
                // Level-2 trace of each block: bsize is the block length from GetMsgNextBlock, not
                // the length actually read.
                ULog.PutLog(string.Format("attachment [{0}] of message ID [{1}] len={2}, dosave={3}",
                            msgInf.bprtArr.GetItem(bCounter).attachName, msgInf.ID,
                            bsize, msgInf.bprtArr.GetItem(aCounter).doSave), 2, 0);
                // The name test ignores case and only applies to the first item (bCounter == 0),
                // so an item with that name in any later position is saved normally.
                bool skipAlt = bCounter == 0 && String.Compare(msgInf.bprtArr.GetItem(aCounter).attachName,
                      "+++alt.html", true) == 0;
                // Skipped items still had their block read above, which keeps the stream aligned
                // for the next item.
                if (!skipAlt && (saveAll || msgInf.bprtArr.GetItem(aCounter).doSave))
                {
                    // full name
                    string fullattachname = String.Format("{0}\\{1}", savePath,
                         AttachFileName(msgInf.bprtArr.GetItem(aCounter).attachName));
                    ///// CREATE FILE
                    bool doWrite = true;
                    // Without askOwerwrt, no prompt is shown and FileMode.Create below replaces
                    // any existing file.
                    if (askOwerwrt && System.IO.File.Exists(fullattachname))
                    {
                        // Answering No skips only this file; the loop continues with the next
                        // attachment. On Yes the delete result is ignored because Create truncates
                        // the file anyway.
                        if (MessageBox.Show(string.Format("File <{0}> already exist. Overwrite?", fullattachname),
                           "FleetMail", MessageBoxButtons.YesNo) != DialogResult.Yes)
                            doWrite = false;
                        else
                            FilesWork.TryDelFile(fullattachname, ref Err);
                    }
                    // WRITE
                    if (doWrite)
                    {
                        try
                        {
                            // A failed open or write is logged and the loop goes on, so one bad
                            // target does not stop the others.
                            System.IO.FileStream fs2 = System.IO.File.Open(fullattachname,
                                                System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None);
                            fs2.Write(bytes, 0, readLen);
                            fs2.Close();
                            msgInf.bprtArr.GetItem(aCounter).fName = fullattachname;
                            sCounter++;
                        }
                        catch (Exception er)
                        {
                            ULog.PutLog(String.Format("Failed save attachment <{0}> of message ID <{1}>, error: <{2}>",
                                fullattachname, msgInf.ID, er.Message), 1);
                        }
                    }
                }
                // No block is requested after the last item; for fcnt = 1 the loop runs once and
                // exits here.
                if (bCounter == ( fcnt - 1) ) break;
                // A missing next block aborts with -1 even though earlier files may already be
                // saved, and the logged name is that of the item just processed.
                bsize = GetMsgNextBlock(fs, 0, msgInf.ID);
                if (bsize < 1)
                {
                    fs.Close();
                    ULog.PutLog(String.Format("Failed read attachment [{0}]of message ID [{1}]",
                           msgInf.bprtArr.GetItem(bCounter).attachName,
                           msgInf.ID), 1);
                    return -1;
                }
                aCounter++;
            }
            fs.Close();
            return sCounter;
        }

        /// <summary>
        /// Overwrites 16 bytes directly after dtTxtFind in the message's header block and, when
        /// present, in the list through nothing else. dtval must hold at least 16 characters, and
        /// only the first 16 are written as ASCII, so any non-ASCII character becomes '?'. Because
        /// the header is lowercased before searching, dtTxtFind must be lowercase to match. Returns
        /// 1 when the key is absent as well, leaving the file unchanged.
        /// </summary>
        public int SetMsgHdrDate(ref MsgInfo msgInf, string dtval, string dtTxtFind)
        {
            // The length check guards the fixed 16-byte write below; a shorter value would index
            // past the end of gtbytes.
            if (dtval.Length < 16)
            {
                ULog.PutLog(String.Format("Failed set date {0} of message ID <{1}>, error: not correct date value <{2}>",
                      dtTxtFind, msgInf.ID, dtval), 1);
                return -1;
            }
            System.IO.FileStream fs = null;
            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull,
                    System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed set date {0} of message ID <{1}>, error: <{2}>",
                     dtTxtFind, msgInf.ID, er.Message), 1);
                return -1;
            }
            int blen = GetMsgNextBlock(fs, 0, msgInf.ID);
            if (blen < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed set date {0} of message ID <{1}>",
                        dtTxtFind,  msgInf.ID), 1); 
                return -1;
            }
            byte[] bytes = new byte[blen];
            // Position at the start of the header block; the key's byte offset is added to it
            // later to find the write position.
            int readedpos = (int)fs.Position;
            fs.Read(bytes, 0, blen);
            // Decoding as UTF-8 makes character indexes differ from byte offsets once a multi-byte
            // character precedes the key, which is why the offset is recomputed below.
            string hstr = new string((System.Text.Encoding.UTF8).GetChars(bytes));
            hstr = hstr.ToLower();
            int ind = hstr.IndexOf(dtTxtFind);
            // A match at index 0 is treated as not found, so the key must not start the block.
            if (ind > 0)
            {
                hstr = hstr.Substring(0, ind + dtTxtFind.Length);
                // Re-encoding the prefix up to the end of the key gives its byte length. If "é"
                // precedes a 6-character key at char index 10, the prefix is 16 characters but 17
                // bytes, and 17 is added to the block start.
                byte[] btstr = System.Text.Encoding.UTF8.GetBytes(hstr);
                ind = btstr.Length;
                readedpos += ind;
                try
                {
                    fs.Position = readedpos;
                    byte[] gtbytes = System.Text.Encoding.ASCII.GetBytes(dtval);
                    // Exactly 16 bytes are written over the existing value, so the old value must
                    // occupy 16 bytes or the bytes after it are overwritten.
                    for (int i = 0; i < 16; i++)
                    {
                        fs.WriteByte(gtbytes[i]);
                    }
                    fs.Flush();
                }
                catch (Exception er)
                {
                    fs.Close();
                    ULog.PutLog(String.Format("Failed set date {0} of message ID <{1}>, error: <{2}>",
                       dtTxtFind, msgInf.ID, er.Message), 1);
                    return -1;
                }
            }
            // Reaching here returns 1 whether or not the key was found.
            fs.Close();
            return 1;
        }

        /// <summary>
        /// Same in-place 16-byte overwrite as SetMsgHdrDate, with the key fixed to "clientsent: ".
        /// </summary>
        public int SetSentData(ref MsgInfo msgInf, string dtsent)
        {
            if (dtsent.Length < 16)
            {
                ULog.PutLog(String.Format("Failed set sent data of message ID <{0}>, error: not correct date value <{1}>",
                      msgInf.ID, dtsent), 1);
                return -1;
            }
            System.IO.FileStream fs = null;
            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull,
                    System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed set sent data of message ID <{0}>, error: <{1}>",
                     msgInf.ID, er.Message), 1);
                return -1;
            }
            int blen = GetMsgNextBlock(fs, 0, msgInf.ID);
            if (blen < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed sent data of message ID <{0}>",
                        msgInf.ID), 1);
                return -1;
            }
            byte[] bytes = new byte[blen];
            int readedpos = (int)fs.Position;
            fs.Read(bytes, 0, blen);
            // Lowercase because the header text is lowercased before searching.
            string fndtxt = "clientsent: ";
            string hstr = new string((System.Text.Encoding.UTF8).GetChars(bytes));
            hstr = hstr.ToLower();
            int ind = hstr.IndexOf(fndtxt);
            if (ind > 0)
            {
                hstr = hstr.Substring(0, ind + fndtxt.Length );
                byte[] btstr = System.Text.Encoding.UTF8.GetBytes(hstr);
                ind = btstr.Length;
                readedpos += ind;
                try
                {
                    fs.Position = readedpos;
                    byte[] gtbytes = System.Text.Encoding.ASCII.GetBytes(dtsent);
                    for (int i = 0; i < 16; i++)
                    {
                        fs.WriteByte(gtbytes[i]);
                    }
                    fs.Flush();
                }
                catch (Exception er)
                {
                    fs.Close();
                    ULog.PutLog(String.Format("Failed set sent data of message ID <{0}>, error: <{1}>",
                       msgInf.ID, er.Message), 1);
                    return -1;
                }
            }
            fs.Close();
            return 1;
        }

        /// <summary>
        /// Rewrites the number after "sizecompressed: " in the header block of the file Fname,
        /// padding with spaces to the old value's width. It works on a file name and ID rather than
        /// a MsgInfo. Returns -1 on open, block or write failure and 1 otherwise, including when
        /// the key is missing.
        /// </summary>
        public int SetMsgCompressedSizeHdrParam(string Fname, string msgID, int btval)
        {
            System.IO.FileStream fs = null;
            try
            {
                fs = System.IO.File.Open(Fname,
                    System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed set <SIZECOMPRESSED {0}> in header message ID <{1}>, error: <{2}>",
                     btval, msgID, er.Message), 1);
                return -1;
            }
            int blen = GetMsgNextBlock(fs, 0, msgID);
            if (blen < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed set <SIZECOMPRESSED {0}> in header message ID <{1}>",
                        btval, msgID), 1);
                return -1;
            }
            byte[] bytes = new byte[blen];
            int readedpos = (int)fs.Position;
            fs.Read(bytes, 0, blen);
            string hstr = new string((System.Text.Encoding.UTF8).GetChars(bytes));
            hstr = hstr.ToLower();
            // The leading CRLF makes the key match only at the start of a line, and it also keeps
            // a match from landing at index 0.
            string fndtxt = "\r\nsizecompressed: ";
            int ind = hstr.IndexOf(fndtxt);
            if (ind > 0)
            {
                // The old value runs to the end of its line; the new one is padded with spaces to that width.
                int vlen = hstr.IndexOf("\r\n", ind + fndtxt.Length) - ind - fndtxt.Length;
                // vlen is taken before this truncation, since the end of line cannot be found in
                // the shortened string.
                hstr = hstr.Substring(0, ind + fndtxt.Length );
                byte[] btstr = System.Text.Encoding.UTF8.GetBytes(hstr);
                ind = btstr.Length;
                readedpos += ind;
                fs.Position = readedpos;
                // With an old value "1234" (vlen 4) and btval 56, "56  " is written. If no CRLF
                // follows the value, vlen is negative and no padding is added.
                string vvlb = String.Format("{0}", btval);
                if (vlen > 0) vvlb = vvlb.PadRight(vlen);
                byte[] vvbytes = System.Text.Encoding.UTF8.GetBytes(vvlb);
                try
                {
                    // The digits are written over the old value, padded to its width. A number
                    // longer than the old value still overwrites the next bytes.
                    for (int i = 0; i < vvbytes.Length; i++)
                    {
                        fs.WriteByte(vvbytes[i]);
                    }
                    fs.Flush();
                }
                catch (Exception er)
                {
                    fs.Close();
                    ULog.PutLog(String.Format("Failed set <{0} {1}> in header message ID <{2}>, error: <{3}>",
                       fndtxt, btval,  msgID, er.Message), 1);
                    return -1;
                }
            }
            fs.Close();
            return 1;
        }

        /// <summary>
        /// Changes one field of the message's row in msglist.xml next to the message file, then
        /// writes the whole list back. mode selects the field: 0 Read, 1 Replied and 2 Forwarded
        /// become true when btval &gt; 0; 3 MsgType, 4 MsgStatusType and 5 CompressedSize take
        /// btval; 6 mailerSent takes strval. Any other mode, or no row with that ID, leaves the
        /// rows unchanged but the file is still rewritten.
        /// </summary>
        public void SetMsgInfoXmlParam(ref MsgInfo msgInf, int btval, string strval, int mode)
        {
            // The list file is looked for in the same directory as the message file.
            string stpath = String.Format("{0}\\msglist.xml", DataString.GetPathFromFname(msgInf.fNameFull));
            if (!System.IO.File.Exists(stpath))
            {
                ULog.PutLog(String.Format("Failed set parameter for message ID [{0}] in xml list file [{1}], file not exist",
                    msgInf.ID, stpath), 1, 0);
                return;
            }
            // The shared msgList is cleared first so rows from an earlier ReadXml are not merged
            // into this file's contents.
            msgList.Clear();
            try
            {
                msgList.ReadXml(stpath);
                for (int i = 0; i < msgList.message.Count; i++)
                {
                    // IDs compare without regard to case, and only the first matching row is
                    // changed.
                    if( String.Compare(msgList.message[i].ID, msgInf.ID, true) == 0)
                    {
                        if (mode == 0)
                        {
                            if (btval > 0) msgList.message[i].Read = true;
                            else msgList.message[i].Read = false;
                            break;
                        }
                        if (mode == 1)
                        {
                            if (btval > 0) msgList.message[i].Replied = true;
                            else msgList.message[i].Replied = false;
                            break;
                        }
                        if (mode == 2)
                        {
                            if (btval > 0) msgList.message[i].Forwarded = true;
                            else msgList.message[i].Forwarded = false;
                            break;
                        }
                        if (mode == 3)
                        {
                            msgList.message[i].MsgType = btval;
                            break;
                        }
                        if (mode == 4)
                        {
                            msgList.message[i].MsgStatusType = btval;
                            break;
                        }
                        if (mode == 5)
                        {
                            msgList.message[i].CompressedSize = btval;
                            break;
                        }
                        if (mode == 6)
                        {
                            msgList.message[i].mailerSent = strval;
                            break;
                        }
                        // A matching row with an unlisted mode stops the search without changing
                        // anything.
                        break;
                    }
                }
                // Written even when no ID matched, which rewrites the file with the data just
                // read.
                msgList.WriteXml(stpath);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed set parameter mode [{0}] in xml list file for message ID [{1}], error: {2}",
                   mode, msgInf.ID, er.Message), 1);
                return;
            }
        }

        /// <summary>
        /// Applies the same mode-numbered change as SetMsgInfoXmlParam to a folder's in-memory
        /// list, writes that list through WriteXMLmsgListFile, then mirrors the change on the
        /// matching loaded MsgInfo. It adds mode 7, which appends strval to reportMsgID, and mode
        /// 8, which appends an attachment. Mode 3 sets MsgType in the list but MsgHdrType on the
        /// loaded item.
        /// </summary>
        public void SetMsgInfoParamInFldSet(ref MsgInfo msgInf, int btval, string strval,
                    int mode, ref FldNodeSet fldSet)
        {
            // An empty list is taken to mean the folder's list was never loaded, so it is read
            // before searching.
            if (fldSet.msgList.message.Count < 1)
            {
                ReadFldMessagesList_1(ref fldSet);
            }
            for (int i = 0; i < fldSet.msgList.message.Count; i++)
            {
                if (String.Compare(fldSet.msgList.message[i].ID, msgInf.ID, true) == 0)
                {
                    if (mode == 0)
                    {
                        if (btval > 0) fldSet.msgList.message[i].Read = true;
                        else fldSet.msgList.message[i].Read = false;
                    }
                    else if (mode == 1)
                    {
                        if (btval > 0) fldSet.msgList.message[i].Replied = true;
                        else fldSet.msgList.message[i].Replied = false;
                    }
                    else if (mode == 2)
                    {
                        if (btval > 0) fldSet.msgList.message[i].Forwarded = true;
                        else fldSet.msgList.message[i].Forwarded = false;
                    }
                    else if (mode == 3)
                    {
                        fldSet.msgList.message[i].MsgType = btval;
                    }
                    else if (mode == 4)
                    {
                        fldSet.msgList.message[i].MsgStatusType = btval;
                    }
                    else if (mode == 5)
                    {
                        fldSet.msgList.message[i].CompressedSize = btval;
                    }
                    else if (mode == 6)
                    {
                        fldSet.msgList.message[i].mailerSent = strval;
                    }
                    else if (mode == 7)
                    {
                        // Modes 7 and 8 accumulate values joined by ';'; adding "B" to "A" gives
                        // "A;B".
                        if(fldSet.msgList.message[i].reportMsgID.Length < 1 )
                           fldSet.msgList.message[i].reportMsgID = strval;
                        else fldSet.msgList.message[i].reportMsgID += String.Format(";{0}",
                                strval);
                    }
                    else if (mode == 8)
                    {
                        if(fldSet.msgList.message[i].Attaches.Length < 1 )
                           fldSet.msgList.message[i].Attaches = strval;
                        else fldSet.msgList.message[i].Attaches += String.Format(";{0}",
                                strval);
                    }
                    // The list file is written only when a row with the ID was found, whatever the
                    // mode.
                    WriteXMLmsgListFile(ref fldSet);
                    break;
                }
            }
            // The loaded message array is searched separately, so the file list and the loaded
            // items are updated independently and either may lack the ID.
            for (int i = 0; i < fldSet.msgArrLoaded.GetCount(); i++)
            {
                if (String.Compare(fldSet.msgArrLoaded.GetItem(i).ID, msgInf.ID, true) == 0)
                {
                    if (mode == 0)
                    {
                        if (btval > 0) fldSet.msgArrLoaded.GetItem(i).Read = true;
                        else fldSet.msgArrLoaded.GetItem(i).Read = false;
                        break;                       
                    }
                    if (mode == 1)
                    {
                        if (btval > 0) fldSet.msgArrLoaded.GetItem(i).Replied = true;
                        else fldSet.msgArrLoaded.GetItem(i).Replied = false;
                        break;
                    }
                    if (mode == 2)
                    {
                        if (btval > 0) fldSet.msgArrLoaded.GetItem(i).Forwarded = true;
                        else fldSet.msgArrLoaded.GetItem(i).Forwarded = false;
                        break;
                    }
                    if (mode == 3)
                    {
                        // MsgHdrType here, where the list row above gets MsgType.
                        fldSet.msgArrLoaded.GetItem(i).MsgHdrType = btval;
                        break;
                    }
                    if (mode == 4)
                    {
                       fldSet.msgArrLoaded.GetItem(i).MsgStatusType = btval;
                       break;
                    }
                    if (mode == 5)
                    {
                        fldSet.msgArrLoaded.GetItem(i).CompressedSize = btval;
                        break;
                    }
                    if (mode == 6)
                    {
                        fldSet.msgArrLoaded.GetItem(i).mailerSent = strval;
                        break;
                    }
                    if (mode == 7)
                    {
                        if (fldSet.msgArrLoaded.GetItem(i).reportMsgID.Length < 1)
                           fldSet.msgArrLoaded.GetItem(i).reportMsgID = strval;
                        else fldSet.msgArrLoaded.GetItem(i).reportMsgID += String.Format(";{0}",
                                strval);
                        break;
                    }
                    if (mode == 8)
                    {
                        // In mode 8 the loaded item receives a parsed BprtInf rather than the raw
                        // text kept in the list.
                        BprtInf csingl = new BprtInf();
                        // strval is split on ':' into name, size and file name; "a.txt:120:b.txt"
                        // gives attachName "a.txt", size 120 when ConvertStrToInt accepts it, and
                        // fName "b.txt". Empty fields are skipped, and fields after the third are
                        // ignored.
                        SplitArrayList craw = new SplitArrayList(strval, ":");
                        for (int j = 0; j < craw.GetCount(); j++)
                        {
                            string svalue = craw.GetItem(j);
                            if (svalue.Length > 0)
                            {
                                if (j == 0) csingl.attachName = svalue;
                                else if (j == 1)
                                {
                                    string v = "";
                                    int z = 0;
                                    if (DataString.ConvertStrToInt(svalue, ref z, ref v)) csingl.size = z;
                                }
                                else if (j == 2) csingl.fName = svalue;
                            }
                        }
                        // An entry with no name is not added.
                        if (csingl.attachName.Length > 0)
                        {
                            fldSet.msgArrLoaded.GetItem(i).bprtArr.Add(csingl);
                            break;
                        }
                        else break;
                    }
                    break;
                }
            }
 
        }

        /// <summary>
        /// Writes one character, the first ASCII digit of btval, right after fndstr in the header
        /// block, then mirrors btval into msglist.xml through SetMsgInfoXmlParam with the same
        /// mode. Only btval 0 to 9 are written whole; 12 writes '1' and -1 writes '-'. fndstr must
        /// be lowercase because the header is lowercased, and a key at index 0 or not found leaves
        /// the file unchanged but still updates the list.
        /// </summary>
        public int SetMsgByteHdrParam(ref MsgInfo msgInf, int btval, string fndstr, int mode )
        {
            System.IO.FileStream fs = null;
            try
            {
                fs = System.IO.File.Open(msgInf.fNameFull,
                    System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed set <{0} {1}> in header message ID <{2}>, error: <{3}>",
                     fndstr, btval, msgInf.ID, er.Message), 1);
                return -1;
            }
            int blen = GetMsgNextBlock(fs, 0, msgInf.ID);
            if (blen < 1)
            {
                fs.Close();
                ULog.PutLog(String.Format("Failed set <{0} {1}> in header message ID <{2}>",
                        fndstr, btval, msgInf.ID), 1);
                return -1;
            }
            byte[] bytes = new byte[blen];
            int readedpos = (int)fs.Position;
            fs.Read(bytes, 0, blen);
            string hstr = new string((System.Text.Encoding.UTF8).GetChars(bytes));
            hstr = hstr.ToLower();
            int ind = hstr.IndexOf(fndstr);
            if (ind > 0)
            {
                hstr = hstr.Substring(0, ind + fndstr.Length );
                byte[] btstr = System.Text.Encoding.UTF8.GetBytes(hstr);
                ind = btstr.Length;
                readedpos += ind;
                fs.Position = readedpos;
                // The byte offset is computed as in SetMsgHdrDate by re-encoding the prefix up to
                // the end of the key.
                string vvlb = String.Format("{0}", btval);
                byte[] vvbytes = System.Text.Encoding.ASCII.GetBytes(vvlb);
                try
                {
                    fs.WriteByte(vvbytes[0]);
                    fs.Flush();
                }
                catch (Exception er)
                {
                    fs.Close();
                    ULog.PutLog(String.Format("Failed set <{0} {1}> in header message ID <{2}>, error: <{3}>",
                       fndstr, btval, msgInf.ID, er.Message), 1);
                    return -1;
                }
            }
            fs.Close();
            // A negative mode updates only the header and skips the list file.
            if (mode < 0) return 1;
            SetMsgInfoXmlParam(ref msgInf, btval, "", mode);
            return 1;
        }
        
        /// <summary>
        /// Removes a message's row from a folder set's in-memory list and its entry from the loaded
        /// array, matching IDs without regard to case and removing only the first match in each.
        /// The list file is not rewritten here. Returns -1 only when removing the row throws, in
        /// which case the loaded array and unread count are untouched.
        /// </summary>
        public int RemoveMsgItemByIDFromAll(ref MsgInfo msgInf, ref FldNodeSet fldSetFrom)
        {
            try
            {
                for (int i = 0; i < fldSetFrom.msgList.message.Count; i++)
                {
                    if (String.Compare(fldSetFrom.msgList.message[i].ID, msgInf.ID, true) == 0)
                    { 
                        // The loop breaks right after the removal, so the shift in row indexes
                        // caused by it does not matter.
                        fldSetFrom.msgList.message.RemovemessageRow(fldSetFrom.msgList.message[i]);
                        break;
                    }
                }
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed remove message ID <{0}> from folder messages list <{1}>, error: <{2}>",
                                    msgInf.ID, fldSetFrom.FldName, er.Message), 1);
                return -1;
            }
            for (int i = 0; i < fldSetFrom.msgArrLoaded.GetCount(); i++)
            { 
                if (String.Compare(fldSetFrom.msgArrLoaded.GetItem(i).ID, msgInf.ID, true) == 0)
                {
                    fldSetFrom.msgArrLoaded.DelAt(i);
                    break;
                }
            }
            // The unread count drops whenever msgInf is unread, even if no entry with its ID was
            // found in either collection.
            if (!msgInf.Read) fldSetFrom.MsgCntUnread--;
            return 1;
        }

        /// <summary>
        /// Copies or moves a message file into fldSetTo's mailbox path under the same file name and
        /// records it there as msgInfNew. Returns 1 on success, -1 when the user declines to
        /// overwrite an existing file, and -2 when the copy or move fails. After a move, the
        /// message is removed from fldSetFrom's in-memory collections as well.
        /// </summary>
        public int MoveCopyMsgToFolder(ref MsgInfo msgInf, bool move,
            ref FldNodeSet fldSetFrom, ref FldNodeSet fldSetTo, ref MsgInfo msgInfNew)
        {
            // Full file TO name
            string fullnewmsgname = String.Format("{0}\\{1}", fldSetTo.FldMboxPath, msgInf.fName);
            // Declining the overwrite returns -1 before anything is copied. Accepting it drops the
            // old file's record from the target too, so the target keeps one record for the file.
            // If the delete fails, Copy with overwrite still replaces the file, but Move would throw.
            if (System.IO.File.Exists(fullnewmsgname))
            {
                if (MessageBox.Show(string.Format("File <{0}> already exist. Overwrite?", fullnewmsgname),
                        "FleetMail", MessageBoxButtons.YesNo) != DialogResult.Yes) return -1;
                ///// TO DELETE
                if (!FilesWork.TryDelFile(fullnewmsgname, ref Err))
                {
                    ULog.PutLog(String.Format("Failed delete message file <{0}>, error: <{1}>",
                        fullnewmsgname, Err), 1);
                }
                RemoveMsgItemByIDFromAll(ref msgInfNew, ref fldSetTo);
            }
            // The new full name is assigned before the copy or move, so msgInfNew already points
            // at the target even when -2 is returned.
            msgInfNew.fNameFull = fullnewmsgname;
            try
            {
                // Copy passes overwrite true; Move has no such option and fails if the target
                // still exists.
                if (!move)
                {
                    System.IO.File.Copy(msgInf.fNameFull, fullnewmsgname, true);
                }
                else
                {
                    System.IO.File.Move(msgInf.fNameFull, fullnewmsgname);
                }
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed move/copy message ID <{0}> to folder <{1}>, error: <{2}>",
                    msgInf.ID, fldSetTo.FldMboxPath, er.Message), 1);
                return -2;
            }
            // The source set is updated only after a successful move, so a failed move leaves it
            // intact.
            if (move) RemoveMsgItemByIDFromAll(ref msgInf, ref fldSetFrom);

            ///// ADD TO ARRAYS
            if (fldSetTo.msgList.message.Count < 1)
            {
                // When the target list is empty it is read from disk instead, and on this path
                // msgInfNew is neither added to the list nor to msgArrLoaded here.
                ReadFldMessagesList_1(ref fldSetTo);
            }
            else
            {
                // Otherwise the new message is appended to both the target's list and its loaded
                // array.
                AdMsgInfToXMLlist(ref msgInfNew, ref fldSetTo);
                fldSetTo.msgArrLoaded.Add(msgInfNew);
            }
            return 1;
        }

        /// <summary>
        /// Deletes the message file and removes its row from msglist.xml in the same directory,
        /// through the shared msgList. Returns -1 only when the file delete fails, leaving the list
        /// untouched; a failure updating the list is logged and still returns 1 because the file is
        /// already gone. Folder sets in memory are not changed.
        /// </summary>
        public int DeleteMsgFromFolder(ref MsgInfo msgInf)
        {
            ///// TO DELETE
            if (!FilesWork.TryDelFile(msgInf.fNameFull, ref Err))
            {
                ULog.PutLog(String.Format("Failed delete message ID <{0}>, error: <{1}>",
                                    msgInf.ID, Err), 1);
                return -1;
            }
            // The list is only changed when it exists next to the message file.
            string stpath = String.Format("{0}\\msglist.xml", DataString.GetPathFromFname(msgInf.fNameFull));
            if (System.IO.File.Exists(stpath))
            {
                // Cleared so rows from an earlier ReadXml are not written into this folder's file.
                msgList.Clear();
                try
                {
                    msgList.ReadXml(stpath);
                    // No break here, so the scan continues past the first matching row.
                    for (int i = 0; i < msgList.message.Count; i++)
                    {
                        if (String.Compare(msgList.message[i].ID, msgInf.ID, true) == 0)
                        {
                            msgList.message.RemovemessageRow(msgList.message[i]);
                        }
                    }
                    msgList.WriteXml(stpath);
                }
                catch (Exception er)
                {
                    ULog.PutLog(String.Format("Failed remove message ID <{0}> from folder messages list <{1}>, error: <{2}>",
                                    msgInf.ID, stpath, er.Message), 1);
                }
            }

            // 1 means the message file was deleted, whether or not the list update succeeded.
            return 1;
        }

        /// <summary>
        /// Writes hdrBuf to TempDir\UID.hdr and copies each attachment from its fName to its
        /// ConvertFullName. Returns the header file size plus the bytes copied, or -1 at the first
        /// failure; files written before the failure stay on disk.
        /// </summary>
        public int WriteTransportOutFile(string UID, string hdrBuf, ref BprtArray attaches)
        {
            int retsize = 0;
            string tmps = "";

            // WRITE HDR

            string hdrFname = String.Format("{0}\\{1}.hdr", iniSet.TempDir, UID);
            System.IO.StreamWriter sw;
            try
            {
                // A StreamWriter given Encoding.UTF8 writes a byte-order mark before the text, and
                // that mark is part of the size added below.
                sw = new System.IO.StreamWriter(hdrFname, false,
                    System.Text.Encoding.UTF8);
                sw.Write(hdrBuf);
                sw.Close();
                // The header's contribution is its size on disk as FilesWork.GetFileSize reports
                // it, not hdrBuf.Length.
                retsize += (int)FilesWork.GetFileSize(hdrFname, ref tmps);
            }
            catch (Exception er)
            {
                ULog.PutLog(String.Format("Failed write outgoing message ID <{0}>, error: <{1}>",
                                    UID, er.Message), 1);
                return -1;
            }
            
            // Attachments are processed in array order and each one adds its byte count to
            // retsize.
            for (int i = 0; i < attaches.GetCount(); i++)
            {
                byte[] bytes;
                BprtInf atin = attaches.GetItem(i);
                ///// OPEN FILE
                try
                {
                    System.IO.FileStream fs1 = System.IO.File.Open(atin.fName,
                         System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
                    // CreateNew makes the copy fail, and the whole method return -1, when the
                    // converted file already exists.
                    System.IO.FileStream fs2 = System.IO.File.Open(atin.ConvertFullName,
                         System.IO.FileMode.CreateNew, System.IO.FileAccess.Write, System.IO.FileShare.None);
                    bytes = new byte[fs1.Length];
                    int readLen = fs1.Read(bytes, 0, (int)fs1.Length);
                    // An empty source file counts as a failure, since reading it returns 0.
                    if (readLen < 1)
                    {
                        fs1.Close();
                        fs2.Close();
                        ULog.PutLog(String.Format("Failed write outgoing message file ID <{0}>, error: read 0 from attachment <{1}>",
                                     UID, atin.fName), 1);
                        return -1;
                    }
                    retsize += readLen;
                    fs2.Write(bytes, 0, readLen);
                    fs1.Close();
                    fs2.Close();
                }
                catch (Exception er)
                {
                    ULog.PutLog(String.Format("Failed write outgoing message file ID <{0}>, error: <{1}>",
                                    UID, er.Message), 1);
                    return -1;
                }
            }
            // For a 300-byte header file and attachments of 1000 and 500 bytes, this returns 1800.
            return retsize;
        }
    }
}
