/*
 * Watches a folder on a timer and turns each matching file into an outgoing message that carries
 * the file as its attachment. RunTask loops until Stop is set. After each interval it takes the
 * shared Mailer.AftTaskRunQueue lock and calls PerformTask. PerformTask scans aftInf.FindPath and
 * calls CreateAftMsg for each file. CreateAftMsg builds the message, hands it to delegSendAftMsg
 * and deletes the file once the send succeeds. StopTask sets Stop and waits for IsRunning to drop,
 * while Mailer.msgWork.MsgIsSending keeps a pass from starting during another send.
 */
using System;
using System.IO;

namespace mailer
{
    public class DoAftTask
    {
        /// <summary>
        /// Window handle passed to Mailer.ShowWindow before and after each send in CreateAftMsg.
        /// </summary>
        public IntPtr hCtrl = IntPtr.Zero;
        /// <summary>
        /// Send callback that CreateAftMsg depends on, so it must be set before any pass runs; a
        /// return of 1 counts as success and lets the source file be deleted.
        /// </summary>
        public SendAftMsg delegSendAftMsg;
        /// <summary>
        /// Settings of the task: folder, name patterns, originator, recipients, subject, interval
        /// and whether a session is requested after a pass.
        /// </summary>
        public Zaldebex.AftInf aftInf = new Zaldebex.AftInf(null);

        public System.Threading.Thread ThreadAft = null;
        
        public Boolean DoCompress = false;

        /// <summary>
        /// Folder joined with a backslash to each attachment's converted name in CreateAftMsg.
        /// </summary>
        public String TempDir = "";
        
        public delegate int SendAftMsg(Zaldebex.MsgInfo msgInf, String UID, ref String err);

        /// <summary>
        /// Stop is set by StopTask and polled by RunTask. IsRunning is true only while a pass holds
        /// the AftTaskRunQueue lock, so StopTask returns as soon as no pass is active, even if the
        /// loop is still sleeping.
        /// </summary>
        public Boolean Stop = false;
        public Boolean IsRunning = false;

        public DoAftTask()
        {
        }

        public static void Mbox(string buf)
        {
            System.Windows.Forms.MessageBox.Show(buf, "FleetMail", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Builds one message whose only attachment is fiTemp and hands it to delegSendAftMsg.
        /// </summary>
        public void CreateAftMsg(FileInfo fiTemp)
        {
            Zaldebex.MsgInfo msgInf = new Zaldebex.MsgInfo(null);
            
            msgInf.fromEmail = aftInf.Originator;
            msgInf.rcpArr = aftInf.rcpArr;

            msgInf.MsgHdrType = 3;
            
            // With the flag set, the file name leads the subject; for example, report.txt with
            // subject Daily gives report.txt Daily.
            if (aftInf.AttachNameToSubj == true)
                msgInf.Subject = String.Format("{0} {1}", fiTemp.Name, aftInf.Subject);
            else
                msgInf.Subject = String.Format("{0}", aftInf.Subject);

            Zaldebex.BprtInf bprtInf = new Zaldebex.BprtInf();
            bprtInf.fName = fiTemp.FullName;
            Int32 fSize = 0;
            String fSizeErr = "";
            // The size is set only when it is positive, so for an empty file or a read error
            // bprtInf.size is left unset.
            fSize = (Int32)scutil.FilesWork.GetFileSize(fiTemp.FullName, ref fSizeErr);
            if (fSize > 0)
                bprtInf.size = (int)fSize;

            // The same ID serves as the message ID and names the converted attachment in TempDir.
            String UID = scutil.UID.GetID(8);
            msgInf.ID = UID;
            
            bprtInf.attachName = fiTemp.Name;
            bprtInf.ConvertFname = String.Format("{0}.{000}", UID);
            bprtInf.ConvertFullName = String.Format("{0}\\{1}", this.TempDir, bprtInf.ConvertFname);
            msgInf.bprtArr.Add(bprtInf);

            Mailer.msgWork.ULog.PutLog(String.Format("For AFT Tasks <{0}> found message file <{1}>, try create outgoing message", aftInf.Name, fiTemp.Name), 1, 0);
            Mailer.ShowWindow(hCtrl, 5);
            // fSizeErr is reused here to receive the send error that the failure log reports.
            int rt = delegSendAftMsg(msgInf, UID, ref fSizeErr);
            // A file that is not deleted, after either a failed send or a failed delete, stays in
            // FindPath and is matched again on the next pass.
            if (rt == 1)
            {
                String rterr1 = "";
                if (scutil.FilesWork.TryDelFile(fiTemp.FullName, ref rterr1) == false)
                {
                    Mailer.msgWork.ULog.PutLog(String.Format("For AFT Tasks <{0}> failed delete processed message file <{1}>, error: <{2}>", aftInf.Name, fiTemp.Name, rterr1), 1, 0);
                }
            }
            else
            {
                Mailer.msgWork.ULog.PutLog(String.Format("For AFT Tasks <{0}> failed create message for file <{1}>, error: <{2}>", aftInf.Name, fiTemp.Name, fSizeErr), 1, 0);
            }
            
            Mailer.ShowWindow(hCtrl, 0);
            

        }

        /// <summary>
        /// Sends one message per file that matches a pattern in AttachNames; when the list is
        /// empty, every file in the folder matches.
        /// </summary>
        public void PerformTask()
        {
            DirectoryInfo di = new System.IO.DirectoryInfo(aftInf.FindPath);
            
            // The whole pass is skipped while another send is in progress; RunTask simply tries
            // again after its next interval.
            if (Mailer.msgWork.MsgIsSending == true)
                return;
            
            // Cleared again below after all files are handled, also when an exception is thrown.
            Mailer.msgWork.MsgIsSending = true;
            Boolean startSess = false;
            try
            {

            if (aftInf.AttachNames.Count > 0)
            {
                foreach (String attName in aftInf.AttachNames)
                {
                    FileInfo[] filesInAttDir = di.GetFiles(attName);

                    if (filesInAttDir.Length > 0)
                    {
                        foreach (FileInfo fiTemp in filesInAttDir)
                        {
                            CreateAftMsg(fiTemp);
                            startSess = true;
                        }
                    }
                }
            }
            else
            {
                FileInfo[] filesInAttDir = di.GetFiles("*");
                if (filesInAttDir.Length > 0)
                {
                    foreach (FileInfo fiTemp in filesInAttDir)
                    {
                        CreateAftMsg(fiTemp);
                        startSess = true;
                    }
                }
            }

            }
            finally
            {
                Mailer.msgWork.MsgIsSending = false;
            }
            // The session request is raised only if at least one file was handed on and the task
            // asks for it. An exception during the scan goes straight to RunTask's catch and skips
            // this step.
            if (aftInf.StartSess == true && startSess == true)
            {
                Mailer.DoRemSessRequest = true;
            }
         }

        /// <summary>
        /// Waits at most 600 times 100 ms, about 60 seconds, for a pass to end; if the pass is
        /// still running after that, the method returns without logging the stop.
        /// </summary>
        public void StopTask()
        {
            Stop = true;
            for (int i = 0; i < 600; i++)
            {
                if (this.IsRunning == false)
                {
                    Mailer.msgWork.ULog.PutLog(String.Format("AFT Tasks <{0}> stopped", aftInf.Name), 1, 0);
                    break;
                }

                System.Threading.Thread.Sleep(100);
                // a running pass sends through this (the window's) thread
                System.Windows.Forms.Application.DoEvents();
            }

        }

        public void RunTask()
        {
            // Each loop turn sleeps about one second, so the interval in seconds is RunMin times
            // 10. For example, RunMin 3 gives waitMSec 30, and a pass runs roughly every 30
            // seconds, the first one after 30 turns.
            Int32 waitMSec = aftInf.RunMin * 10;
            
            Mailer.msgWork.ULog.PutLog(String.Format("AFT Tasks <{0}> started, interval <{1}> sec.", aftInf.Name, waitMSec), 1, 0);
            int wCounter = 0;
            while (Stop == false)
            {
                // With an interval of zero or less no pass ever runs; the loop only checks Stop
                // once a second.
                if (waitMSec < 1)
                {
                    System.Threading.Thread.Sleep(1000);
                    if (Stop == true)
                    {
                        this.IsRunning = false;
                        return;
                    }
                    else
                        continue;
                }

                if (wCounter == waitMSec)
                {
                    // Only one task performs a pass at a time. If another task holds the lock,
                    // this turn is skipped, and because wCounter is reset below, the task waits a
                    // full interval again.
                    if (System.Threading.Monitor.TryEnter(Mailer.AftTaskRunQueue) == true)
                    {
                        this.IsRunning = true;
                        try
                        {
                            PerformTask();
                        }
                        catch (Exception ex)
                        {
                            // An exception ends only this pass; the loop keeps going.
                            Mailer.msgWork.ULog.PutLog(String.Format("AFT Tasks <{0}> failed, error: <{1}>", aftInf.Name, ex.Message), 1, 0);
                        }
                        finally
                        {
                            System.Threading.Monitor.Exit(Mailer.AftTaskRunQueue);
                            this.IsRunning = false;
                        }
                    }

                    wCounter = 0;
                }

                // Sleeping in ten slices of 100 ms lets a Stop request end the loop within about
                // 100 ms.
                for (int sleepCount = 0; sleepCount < 10; sleepCount++)
                {
                    System.Threading.Thread.Sleep(100);
                    if (Stop == true)
                    {
                        this.IsRunning = false;
                        return;
                    }
                }

                wCounter++;

            }

            this.IsRunning = false;
        }

    }
}
