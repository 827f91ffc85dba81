/*
 * Sends and receives mail messages through a remote transport server and loads two client config
 * sections into settings and the registry. CompressMessage packs a message from TempDir into a
 * .paq archive in TransOutDir, records the compressed size and copies the message into the outbox
 * folder. SendMsgToSrvLight uploads a whole message file in three steps: a header command, the raw
 * bytes, then a closing OK or ERR sent through FinalizeSendMsgToSrvLight.
 * ReceiveFromRemoteTranspMsg writes each downloaded message to TransDecomprDir as ID.msg, and
 * ProcessRecvdFromRemoteTranspMsg later parses those files into Inbox. The config loaders read
 * lines up to the next "[" header and return the line that stopped them.
 */
using System;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using scutil;

namespace Zaldebex
{
	public partial class MsgWork
	{
		// ========================= Send/Receive messages =========================

		  
		/// Compress one message into temp dir and move to Outbox folder
		public bool CompressMessage(ref MsgInfo msgInf, int ComprLevel, ref string err)
		{
            // The message file must exist. This early exit deletes nothing, while the later
            // failures remove the source file.
            if (File.Exists(msgInf.fNameFull) == false)
            {
                err = string.Format("File <{0}> not exist", msgInf.fNameFull);
                return false;
            }
			
			// The target is FoldersDir\outbox plus the message's short file name. An existing file
			// there is not overwritten: the source temp file is deleted and the method fails, so
			// the caller cannot retry from that file.
			string destfname = string.Format("{0}\\outbox\\{1}", iniSet.FoldersDir, msgInf.fName);
			string srcfname = msgInf.fNameFull;
			
			// проверим есть ли уже такой файл
			if (File.Exists(destfname) == true)
			{
	            err = string.Format("Failed create local message file ID <{0}>, message file <{1}> already exist", msgInf.ID, destfname );
				// удаляем temp файл
				if (File.Exists(srcfname) == true) File.Delete(srcfname);
				return false;
			}
			
			// установим указатель для window progress
			delegComprProgress = new ComprProgress(SetProgress);
			// передадим указатель на функцию - индикатор прогресса в библиотеку
			SetPtrComprProgress(delegComprProgress);
			// временый файл с архивом сообщения
			string tmpArch = string.Format("{0}\\{1}.paq", iniSet.TransOutDir, msgInf.ID);
			// упакуем fname в архив
			int ret = 0;
			// The compressor gets TempDir and only the file name of srcfname, so the message is
			// found only when fNameFull lies directly in TempDir.
			try
			{
				ret = CompressFromDirPaq(iniSet.TempDir, Path.GetFileName(srcfname), tmpArch, ComprLevel, 1);
			}
            catch (Exception errf)
            {
                err = string.Format("Failed compress message file ID <{0}>, error: <{1}>", msgInf.ID, errf.Message);
                goto FailedToZip;
            }
            // A return value of 1 means success. Any other code is put into err, and the method
            // jumps to the shared cleanup.
            if (ret != 1)
			{
                err = string.Format("Failed compress message file ID <{0}>, error: <{1}>", msgInf.ID, ret);
                goto FailedToZip;
			}
			// проверим размер запакованного файла
			string tmpStr = "";
			// A size of zero or less counts as failure; on error, GetFileSize fills tmpStr. The
			// size goes into msgInf and the header before the copy below.
			long comprsize = FilesWork.GetFileSize(tmpArch, ref tmpStr );
			if (comprsize > 0 )
			{
				// The header update is applied to fNameFull before File.Copy, so whatever it
				// changes in that file also reaches the outbox copy.
				msgInf.CompressedSize = (int) comprsize;
				// и изменим размер в заголовке файла
				SetMsgCompressedSizeHdrParam(msgInf.fNameFull, msgInf.ID, (int) comprsize);
			}
			else
			{
                err = string.Format("Failed get size of compressed message ID <{0}>", msgInf.ID);
                goto FailedToZip;
			}
			try
			{
				// Copying with overwrite and then deleting the source at the end works as a move.
				// fNameFull is redirected only after the copy succeeds, so later log lines name
				// the outbox file.
				File.Copy(srcfname, destfname, true);
				// и устанавливаем новый имя для добавления в лог
				msgInf.fNameFull = destfname;
			}
            catch (Exception errm1)
            {
                err = string.Format("Failed move message ID <{0}> to folder \"Outbox\", error: <{1}>", msgInf.ID, errm1.Message);
                goto FailedToZip;
            }
			// log this operation
			ULog.PutLog(string.Format("Message ID <{0}> success compressed, size <{1}>, file <{2}>", 
			                                      msgInf.ID, comprsize, tmpArch), 1, 0);
			
			// Recipients are joined with two spaces, for example ["a","b"] gives "a  b".
			string rcpstr = "";
			for (int trt=0; trt < msgInf.Xrcp.Count; trt++)
			{
				if (rcpstr.Length < 1) rcpstr += string.Format("{0}",msgInf.Xrcp[trt]);
				else rcpstr += string.Format("  {0}", msgInf.Xrcp[trt]);
			}
            ULog.PutLog(string.Format("Message ID <{0}>, subject <{1}>, recipients <{2}>, date <{3}>", 
			                                      msgInf.ID, msgInf.Subject, rcpstr, msgInf.mailerReceived), 1, 0);
			// удаляем temp файл
			if (File.Exists(srcfname) == true) File.Delete(srcfname);
			return true;
			
// This is the shared failure path after the duplicate check. It removes both the source file and
// any partial archive, only logs a deletion error, and still returns false.
FailedToZip:
			try
			{
				// удаляем файлы
				if (File.Exists(srcfname) == true) File.Delete(srcfname);
				if (File.Exists(tmpArch) == true) File.Delete(tmpArch);
			}
            catch (Exception errf)
            {
                ULog.PutLog(string.Format("Failed remove files, error: <{0}>", errf.Message), 1, 1);
            }
			return false;
		}

		  
		/// Send file to FleetMail Server Light Transport server
		public bool SendMsgToSrvLight(ref MsgInfo msgInf, ref InitSet iniSet)
		{
			// открываем файл
			long filesize=0;
			// The file is opened read-only with FileShare.Read. It is closed on the reply-failure
			// exit and again after the bytes are read.
			FileStream chngFile;    // файл состояния
			
			try
			{
				chngFile = new FileStream(msgInf.fNameFull , FileMode.Open, FileAccess.Read, FileShare.Read);
			}
            catch (Exception errf)
            {
                Mbox("Failed open file <{0}>, error: <{1}>", msgInf.fNameFull, errf.Message);
                return false;
            }
			// размер файла
			filesize = chngFile.Length;
			// получатели
			string Rcpts = "";
			// Recipients with an empty Email are skipped, and the rest are joined with \x01. For
			// example "a@x" and "b@y" give "a@x\x01b@y".
			for(int k=0; k < msgInf.rcpArr.GetCount(); k++)
			{
				if (msgInf.rcpArr.GetItem(k).Email.Length > 0) 
				{
					if (Rcpts.Length < 1) Rcpts += msgInf.rcpArr.GetItem(k).Email;
					else Rcpts += string.Format("\x01{0}", msgInf.rcpArr.GetItem(k).Email);
				}
			}
		    // отправляем "прыгун"
			ULog.PutLog(string.Format("Sending message ID [{0}],  size [{1}] to Server Light", msgInf.ID, filesize ), 2, 0);
			// The header is the command code "011", then \x05, then ID, size, subject and sender
			// separated by \x01. A \x02 precedes the recipient list, for example
			// "011\x05ID\x01512\x01Subj\x01me@x\x02a@x".
			string sndBuf = string.Format("011\x05{0}\x01{1}\x01{2}\x01{3}\x02{4}",
			                             msgInf.ID, filesize, msgInf.Subject, msgInf.fromEmail, Rcpts);

			string answBuf = "";
			// Only a return code of 1 lets the upload go on. Any other value aborts before any
			// file bytes are sent.
			int retcode = radmWork.ProcessCmd(sndBuf, ref answBuf);
			if (retcode != 1)
			{
				chngFile.Close();
				Mbox("Failed get correct reply from FleetMail Server Light, error: {0}", radmWork.retErr);
                return false;
			}

			// прочитали файл
            byte[] buf = new Byte[filesize];
			// The whole file is read into memory in one call. The stream is closed before the
			// network transfer starts.
			chngFile.Read(buf, 0, ( int ) filesize);
			chngFile.Close();
			// отправляем файл
			DlgProgress dlg = new DlgProgress();
			// The progress dialog is reused for sending. Its decompression labels get send
			// captions from the app settings, and the counters show 1 file to send.
			dlg.Text = (string) configurationAppSettings.GetValue("dlgNameProgrSndMsg.Text", typeof(string));
			dlg.lblFilesToUncompr.Text = (string) configurationAppSettings.GetValue("lblFilesToSend.Text", typeof(string)); 
			dlg.lblFilesUncompressed.Text = (string) configurationAppSettings.GetValue("lblFilesSent.Text", typeof(string));
			dlg.tbFilesToUncompr.Text = "1"; dlg.tbUncompressed.Text = "0";
			// The bar's maximum is the file's byte count. SetRcvdProgr advances it through the
			// transport callback, which DodelegSndRcvBytes enables only for the duration of
			// SendBytesBuf.
			dlg.prgrBar.Maximum = (int) filesize;
			// делегат прогресса соединения
			radmWork.delegSndRcvBytes = new RadmSockFn.SndRcvBytes(dlg.SetRcvdProgr);
			radmWork.DodelegSndRcvBytes = true;
          	// ------- отправка файла ------
          	dlg.Show();
	      	// DoEvents lets the dialog paint before the blocking send starts.
	      	Application.DoEvents();
			retcode = radmWork.SendBytesBuf(buf, (int) filesize);
			dlg.tbUncompressed.Text = "1";
			radmWork.DodelegSndRcvBytes = false;
          	// --- отправка файла end-----
			dlg.Close();

			// Only this failure sets the Err field and disconnects. The other failures here show a
			// message box and keep the connection.
			if (retcode != 1)
			{
				Err = string.Format("Failed send file to FleetMail Server Light, error: {0}", radmWork.retErr);
                radmWork.Disconnect();
                return false;
			}
          	// после отправки
           	retcode = radmWork.ProcessCmd("", ref answBuf);
			if (retcode != 1)
			{
				Mbox("Failed get correct reply from FleetMail Server Light, error: {0}", radmWork.retErr);
				dlg.Close();
                return false;
			}
			
			// устанавливаем дату отправки
	    	string tmpStr = string.Format("{0}", DateTime.Now.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture));
		    msgInf.mailerSent = tmpStr;
		    //  move message file or copy to "Outbox" folder
		    string destfname = string.Format("{0}\\outbox\\{1}", iniSet.FoldersDir, msgInf.fName);
		    string commres = "";
			// проверим есть ли уже такой файл
			if (File.Exists(destfname) == true)
			{
				Mbox("Failed create local message file ID <{0}>, message file <{1}> already exist", msgInf.ID, destfname);
				ULog.PutLog(string.Format("Failed create local message file ID <{0}>, message file <{1}> already exist", 
				                          msgInf.ID, destfname), 1, 0);
				commres = "ERR\x05";
				FinalizeSendMsgToSrvLight(commres);
				return false;
			}

			// копируем файл в Outbox 
			try
			{
				// Unlike CompressMessage, the source file is copied here but never deleted.
				File.Copy(msgInf.fNameFull, destfname, true);
				// и устанавливаем новый имя для добавления в лог
				msgInf.fNameFull = destfname;
			}
            catch (Exception errm1)
            {
                ULog.PutLog(string.Format("Failed move message ID <{0}> to folder, error: <{1}>", msgInf.ID, errm1.Message), 1, 1);
                commres = "ERR\x05";
				FinalizeSendMsgToSrvLight(commres);
                return false;
            }
			
			// все хорошо ставим OK
			commres = "OK\x05";
			// If the final OK is not acknowledged, the outbox copy is deleted so no local copy
			// remains for a send the server did not confirm.
			if (FinalizeSendMsgToSrvLight(commres) == false)
			{
				// удаляем копию
				if (File.Exists(destfname)) File.Delete(destfname);
				ULog.PutLog(string.Format("Failed finalize sending process message ID <{0}>", msgInf.ID), 1, 1);
				return false;
			}

            ULog.PutLog(string.Format("Success sent message ID [{0}] to FleetMail Server Light, subject [{1}]", 
                                      msgInf.ID, msgInf.Subject ), 1, 0);
			return true;
		}


		  
		/// Send Finalize Send and sem move file answer
		public bool FinalizeSendMsgToSrvLight(string SndBuf)
		{
			string answBuf = "";
			string errmsg = "";
			// SndBuf is "OK\x05" or "ERR\x05" in the calls in this file. Only the return code 1
			// matters; the reply text in answBuf is not inspected.
			int retcode = radmWork.ProcessCmd(SndBuf, ref answBuf);
			if (retcode != 1)
			{
				errmsg = string.Format("Failed get correct reply from FleetMail Server Light, error: {0}", radmWork.retErr);
				Mbox(string.Format("Failed send to FleetMail Server Light, error: [{0}]", errmsg));
				ULog.PutLog(string.Format("Failed send to FleetMail Server Light, error: [{0}]", errmsg), 1, 0);
				return false;
			}
			
			return true;
		}
		
		  
		/// Receive messages load file to \Temp\ folder only
		public int ReceiveFromRemoteTranspMsg(string cmdBuf, int msgcnt, int totalSz, ref string err)
		{
			// tmpint counts messages written to disk and acknowledged, and it is the value
			// returned on every path after the first command. rcvd_files holds the field count of
			// a reply, not a number of files.
			int tmpint=0, rcvd_files=0;
			
			// отсылаем прыгун,  возвращает количество файлов
           	string sndBuf = string.Format("024\x05{0}", cmdBuf);
           	string answBuf="";
           	int retcode = radmWork.ProcessCmd(sndBuf, ref answBuf);
			// A negative code returns -1. A code of 0 or 2 means nothing to receive, and the
			// method returns 0 before the dialog is created. Codes 1 and 3 enter the loop.
			if (retcode < 0)
			{
                err = string.Format("Failed get correct reply from FleetMail Server Light, error: {0}", radmWork.retErr);
                return -1;
			}
           	if (retcode == 0 || retcode == 2) return 0;
           	// сообщения есть, теперь
			DlgProgress dlg = new DlgProgress();
			dlg.Text = (string) configurationAppSettings.GetValue("dlgNameProgrRcvMsg.Text", typeof(string));
			dlg.lblFilesToUncompr.Text = (string) configurationAppSettings.GetValue("lblFilesToRecv.Text", typeof(string));
			dlg.lblFilesUncompressed.Text = (string) configurationAppSettings.GetValue("lblFilesRecvd.Text", typeof(string));
	       	dlg.tbFilesToUncompr.Text = msgcnt.ToString();
           	dlg.tbUncompressed.Text = (0).ToString();
			// msgcnt and totalSz only feed the dialog. The loop ends by server return code, not by
			// count.
			dlg.prgrBar.Maximum=(int) totalSz;
			// Делегат индикации состояния соединения
			radmWork.delegSndRcvBytes = new RadmSockFn.SndRcvBytes(dlg.SetRcvdProgr);
          	dlg.Show();
	      	Application.DoEvents();
           	// цикл загрузки
           	while (retcode == 1 || retcode == 3)
			{
           		if (retcode == 3) 
           		{
					retcode = radmWork.ProcessCmd("", ref answBuf);
					continue;
				}
           		// For example, "M7\x014096" splits into two items: ID "M7" and size "4096". Fewer
           		// than two items gets an ERR reply.
           		SplitArrayList tmpAnswArr = new SplitArrayList(answBuf, "\x01" );
           		rcvd_files = tmpAnswArr.GetCount();
           		// проверим
           		if (rcvd_files < 2)
           		{
           			// ошибка
					err += string.Format("Failed recive message from FleetMail Server Light, error: Incorrect reply, elements [{0}] < 2", 
					                     rcvd_files );
					sndBuf = string.Format("ERR\x05 Incorrect reply, elements {0} < 2", rcvd_files);
					// When a reply to the server cannot be sent, the method returns the count
					// saved so far.
					if (radmWork.SendBuf(sndBuf) != 1)
					{
	                	return tmpint;
	                }
					retcode = radmWork.ProcessCmd("", ref answBuf);
					continue;
           		}
           		string tmpID = tmpAnswArr.GetItem(0);
           		string tmpSize = tmpAnswArr.GetItem(1);
           		// set int to receive
           		int recvsize=0;
           		// The header size only has to parse as an integer. recvsize is replaced below by
           		// the length the connection reports. err accumulates text across iterations.
           		if (DataString.ConvertStrToInt(tmpSize, ref recvsize, ref err) == false )
           		{
					// ошибка
					err += string.Format("Failed recive message ID [{0}] from FleetMail Server Light, error: Failed convert [{1}] to int", 
					                     tmpID, tmpAnswArr.GetItem(1));
					sndBuf = string.Format("ERR\x05 Failed convert {0} to int, erro: {1}", tmpAnswArr.GetItem(1), err);
					if (radmWork.SendBuf(sndBuf) != 1)
					{
	                	return tmpint;
	                }
					retcode = radmWork.ProcessCmd("", ref answBuf);
					continue;
           		}
           		// All Good send OK
           		sndBuf = string.Format("OK\x05");
           		if (radmWork.SendBuf(sndBuf) != 1)
				{
                	radmWork.DodelegSndRcvBytes = false;
                	return tmpint;
                }
				// получим ответ
	           	recvsize = radmWork.GetBufLenToRcv();
	           	if (recvsize <= 0 )
	           	{
	           		// ошибка
					err += string.Format("Failed recive message ID [{0}] from FleetMail Server Light, error: Size to load < 0", 
					                     tmpID);
					sndBuf = string.Format("ERR\x05 Size to load < 0");
					if (radmWork.SendBuf(sndBuf) != 1)
					{
	                	return tmpint;
	                }
					retcode = radmWork.ProcessCmd("", ref answBuf);
					continue;
	           	}
	           	// all right receive
	          	byte[] tmpBuf = new Byte[recvsize];
	           	// The progress callback is turned on only around ReceiveBytes. A receive failure
	           	// turns it off and returns the count.
	           	radmWork.DodelegSndRcvBytes = true;
	           	int rcvres = radmWork.ReceiveBytes(ref tmpBuf, recvsize);
	           	if (rcvres != 1)
	           	{
                	radmWork.DodelegSndRcvBytes = false;
	           		return tmpint;
	           	}
               	// записываем
	           	// try to write
                try
                {
               		// The server-supplied ID becomes a file name. Rejecting null, empty or any
               		// invalid file-name character, which includes path separators, keeps the write
               		// inside TransDecomprDir.
               		if (IsPlainFileName(tmpID) == false)
               		{
               			throw new IOException(string.Format("Invalid message ID [{0}]", tmpID));
               		}
               		string tmpFileName = string.Format("{0}\\{1}.msg", iniSet.TransDecomprDir, tmpID);
                    // A file left from an earlier download with the same ID is replaced.
                    if (File.Exists(tmpFileName))
                    {
                        File.Delete(tmpFileName);
                    }
                    try
                    {
                        // The raw bytes go through BaseStream, so the writer applies no text
                        // encoding. The whole buffer is written, then closed.
                        StreamWriter tmpFile = new StreamWriter(tmpFileName, false);
                        tmpFile.BaseStream.Write(tmpBuf, 0, recvsize);
                        tmpFile.Close();
                
                		// OK is sent only after the file is closed on disk, and the counter grows
                		// only after that OK is delivered.
                		sndBuf = "OK\x05";
                		if (radmWork.SendBuf(sndBuf) != 1)
						{
                			radmWork.DodelegSndRcvBytes = false;
	                		return tmpint;
		                }
                        // пишем в лог и увеличиваем счетчик сообщений
                        ULog.PutLog(string.Format("Received from Server Light incoming message ID [{0}]", tmpID ), 1, 0);
                        tmpint++;
                    }
                    catch (Exception errf)
                    {
                        // ошибка
						err += string.Format("Failed recive message ID [{0}] from FleetMail Server Light, error: {1}", 
						                     tmpID, errf.Message);
						sndBuf = "ERR\x05 failed write to disk";
						if (radmWork.SendBuf(sndBuf) != 1)
						{
	                		return tmpint;
	                	}
						// The inner catch reads the next code itself and continues, skipping the
						// read at the loop's end. The outer catch, reached for an invalid ID or a
						// failed delete, sends ERR and falls through to that read.
						retcode = radmWork.ProcessCmd("", ref answBuf);
						continue;
                    }
                }
                catch (Exception errex)
                {
						// ошибка
						err += string.Format("Failed recive message ID [{0}] from FleetMail Server Light, error: {1}", 
						                     tmpID, errex.Message);
                		sndBuf = "ERR\x05";
                		if (radmWork.SendBuf(sndBuf) != 1)
						{
                			radmWork.DodelegSndRcvBytes = false;
	                		return tmpint;
		                }
                }
				// This reads the next code and header for the following iteration.
				retcode = radmWork.ProcessCmd("", ref answBuf);
           	}// while (retcode == 1)
           	// Все получили или нет
			// закрывем делегат индикации 
			radmWork.DodelegSndRcvBytes = false;
			dlg.Close();
			return tmpint;
		}

		/// Check that name is a single file name without folder parts
		private static bool IsPlainFileName(string name)
		{
			// For example, "M7" gives true, while "a\\b" and "" give false.
			return string.IsNullOrEmpty(name) == false && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
		}
		
		/// Parse received messages and move to Inbox
		public int ProcessRecvdFromRemoteTranspMsg(ref MsgsArray msgArr)
		{
			// Returns how many .msg files were converted; each parsed MsgInfo is added to msgArr.
			int rcvd = 0;
            string errstr = "";
            
            // add new received messages to Inbox
			string INBOXdir = string.Format("{0}\\inbox", iniSet.FoldersDir);
			FldNodeSet INBOXfldSet = new FldNodeSet();
			// If the Inbox folder set is not found, FldName is cleared. Conversion still runs with
			// that set, but the list file write at the end is skipped.
			int retcode = delegGetFolderSet(ref INBOXfldSet, INBOXdir);
            if (retcode != 1)
            {
                ULog.PutLog(string.Format("CheckFromTranspMsg error, Failed find Folder Set for path <{0}>", INBOXdir), 1, 1);
                INBOXfldSet.FldName = "";
			}
			// беме список файлов 
			DirectoryInfo dir = new DirectoryInfo(iniSet.TransDecomprDir);
			// Get only msg files
			FileInfo[] TaskFiles = dir.GetFiles("*.msg");
			if (TaskFiles.Length > 0)
			{

                foreach (FileInfo fileRec in TaskFiles)
                {
 					// A busy file is skipped and left in place for a later call. It still counts
 					// in TaskFiles.Length, so the summary box below appears.
 					if (FilesWork.TryToOpenForWrite(fileRec.FullName, 20, ref Err) == false )
					{
                        ULog.PutLog(string.Format("File <{0}> found to move to Inbox is busy, error: <{1}>", 
						                          fileRec.FullName, Err), 1, 1);
						continue;
					}
					// возьмем ID изфайла
					string tmpID = fileRec.Name;
					// The ".msg" extension (4 characters) is dropped, for example "M7.msg" gives
					// "M7".
					tmpID = tmpID.Substring(0, tmpID.Length - 4);

					// Get to move message to Inbox
					MsgInfo parsedInf = new MsgInfo(null);
                    retcode = ProcessMsgFromTransp(fileRec.FullName, 
					                          tmpID, ref parsedInf, ref INBOXfldSet );

                    // The pattern "ID.*" picks the message file and any other file with the same
                    // ID, so a failed message moves to BadDir together with its companions.
                    string tmpFileSet = string.Format("{0}.*", tmpID);

                    if (retcode == 1)
                    {
                        ULog.PutLog(string.Format("Success converted to Inbox format received file <{0}>", 
						                          fileRec.FullName ), 1, 0);
                        msgArr.Add(parsedInf);
                        rcvd++;
                    }
                    else
                    {
                        ULog.PutLog(string.Format("ERROR: Failed to convert to Inbox received file <{0}>, error: <{1}>", 
						                          fileRec.FullName , retcode ), 1, 1);
                        // переносим  в каталог Bad, файл с сообщением и все остальные файлы имеющие такой ID
						if(FilesWork.MoveFilesToDir(iniSet.TransDecomprDir, tmpFileSet, iniSet.BadDir, ref errstr) == false)
						{
                            ULog.PutLog(string.Format("ERROR: Failed move to BAD dir uncompressed files, error: <{0}>", 
							                          errstr), 1, 1);
                        }
                    }
				}
                // One summary box covers both skipped and failed files, for example 3 found and 2
                // moved.
                if (TaskFiles.Length != rcvd)
                {
                    Mbox(string.Format("Not all files moved to Inbox. Files to move to Inbox <{0}>, moved <{1}>", 
					     TaskFiles.Length, rcvd));
                }
			}
			
			// The Inbox list file is rewritten once, after the loop, only when something was added
			// and the folder set was found.
			if (rcvd > 0 && INBOXfldSet.FldName.Length > 0)
			{
				WriteXMLmsgListFile(ref INBOXfldSet);
			}
			
        	return rcvd;
        }
		
		/// Check local users for sent messages
		public int CheckLocalUsersForSentMsg(ref MsgInfo msgInf, string ID, ref FldNodeSet fldSetFrom)
		{
			// The result is 0 when nothing was copied, 1 when a copy was made for a user with
			// FltSentMsg 1, and 2 when copies were made only under other positive FltSentMsg
			// values.
			if (UsrsArr.GetCount() < 1) return 0;
			
			bool FoundFixedSentFld = false;
			int findall=0;

			for(int i=0; i < UsrsArr.GetCount(); i++)
			{
				UserInf CurUsr = UsrsArr.GetItem(i);
				// The address match ignores case. The user also needs FltSentMsg above 0 and at
				// least one sent folder.
				if (string.Compare(CurUsr.Email, msgInf.fromEmail, true) == 0 && 
                    CurUsr.FltSentMsg > 0 && CurUsr.FldSentInfArr.Count > 0 )
				{
					ULog.PutLog(string.Format("For sent message ID <{0}> found matching local user <{1}>", 
					                          ID, CurUsr.Email), 1, 0);
					// нашли совпадающий адрес нужно клонировать
					foreach (FldInf FldToSave in CurUsr.FldSentInfArr) 
					{
                    	// каталог куда поместить
                    	string toFld = FldToSave.FldPath;
						// Ищем нужный FldNodeSet
						FldNodeSet FoundSet = new FldNodeSet();
                        // A new MsgInfo built from msgInf is made for each target folder, and that
                        // same object is passed to MoveCopyMsgToFolder and to the new-message
                        // notification.
                        MsgInfo TmpMimf = new MsgInfo(msgInf); 

						int retSetToFld = delegGetFolderSet.Invoke(ref FoundSet, toFld);
            			if (retSetToFld != 1)
            			{
                            ULog.PutLog(string.Format("Failed write sent message ID <{0}> to folder <{1}>, error: not found Folder Set", 
						                              ID, toFld), 1, 1);
                        }
                        else
                        {
                        	// Перемещаем/Добавляем сообщения 
                        	retSetToFld = MoveCopyMsgToFolder(ref msgInf, false, ref fldSetFrom, ref FoundSet, ref TmpMimf);
                        }
                        // Обновим *.lst файлы, если сообщения перемещены нормально
                    	if (retSetToFld == 1)
                    	{
							// tell client about new message
							delegAddNewMsgToFolder(ref TmpMimf);
							if (CurUsr.FltSentMsg == 1)
							{
								FoundFixedSentFld = true;
							}
							findall++;
                    	}
                	}
               		// Only the first matching user is processed, even if more users share the
               		// address.
               		break;
				} // if (string.Compare(CurUsr.Email, msgInf.fromEmail, true) == 0 && CurUsr.FltSentMsg > 0)
				
			}
			if (findall < 1) return 0;
			if (FoundFixedSentFld == true) return 1;
			return 2;
		}
		// ====================   END Send/Receive messages section ====================



		/// Load client config file Main Section (configLogic i.e.)
		public string LoadClientConfigMainSec(StreamReader sr)
		{
			// The returned line is the "[" header that ended the section, the last line read at
			// the end of the stream, or, when the key is missing, the single next line.
			string line="", buf="", errstr="";

			try
			{
				// открываем раздел реестра
				RegistryKey hklm = 
				  Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ProgRootKey, true);
				// If the key cannot be opened for writing, the section is not parsed. One line is
				// consumed and returned.
				if (hklm == null)
				{
					Mbox("ERROR loading config [MAILSET] section, failed open registry key {0}", ProgRootKey);
					line = sr.ReadLine();
					return line;
				}

                while (sr.Peek() >= 0)
                {
                    line = sr.ReadLine();
                    // A line starting with "[" begins the next section and ends this loop. It is
                    // returned unprocessed.
                    if (string.Compare(line, 0, "[", 0, 1, true) == 0) break;
                    // [MAILSET]
					// SenderMail
                    // SenderName=Fleetmail client
					// SrvLightPassword - UNUSED
					// ListenRadm - port переучета
                    if (string.Compare(line, 0, "SenderMail=", 0, 11, true) == 0 && line.Length > 11)
                    {
                        buf = line.Substring(11);
						iniSet.SenderMail = buf;
						if ( WorkRegistry.SetStringVal(ref hklm, "SenderMail", iniSet.SenderMail, ref errstr) == false )
						{
							Mbox(string.Format("ERROR loading config [MAILSET] section: failed write registry value, err: {0}", errstr));
						}
					}

                    if (string.Compare(line, 0, "SenderName=", 0, 11, true) == 0 && line.Length > 11)
                    {
                        buf = line.Substring(11);
						iniSet.SenderName = buf;
						if ( WorkRegistry.SetStringVal(ref hklm, "SenderName", iniSet.SenderName, ref errstr) == false )
						{
							Mbox(string.Format("ERROR loading config [MAILSET] section: failed write registry value, err: {0}", errstr));
						}
					}

                    // This value is written only to the registry value "SrvLightPassword". It is
                    // not kept in iniSet.
                    if (string.Compare(line, 0, "SrvLightAdminPassword=", 0, 22, true) == 0 && line.Length > 22)
                    {
                        buf = line.Substring(22);
						if ( WorkRegistry.SetStringVal(ref hklm, "SrvLightPassword", buf, ref errstr) == false )
						{
							Mbox(string.Format("ERROR loading config [MAILSET] section: failed write registry value, err: {0}", errstr));
						}
					}

                    // The value is parsed as an integer and stored in both iniSet.ListenRadm and
                    // the registry.
                    if (string.Compare(line, 0, "ListenRadm=", 0, 11, true) == 0 && line.Length > 11)
                    {
                    	CfgSetIval(ref hklm, "ListenRadm", line.Substring(11), ref iniSet.ListenRadm);
					}
                }
				hklm.Close();
			}
			catch (Exception ex)
			{
				Mbox("ERROR loading config [MAILSET] section, err={0}", ex.Message);
			}
			return line;
		}
		
		/// set configurator int value
		public void CfgSetIval(ref RegistryKey regkey, string valName, string sval, ref int tosetVal )
		{
			// If parsing fails, neither the target nor the registry changes. The target is set
			// before the registry write, so a failed write leaves the two differing.
			int tmpint = 0;
			string errstr = "";
			if ( DataString.ConvertStrToInt(sval, ref tmpint, ref errstr) == false)
			{
				Mbox("Failed set value {0}, err: {1}", valName, errstr);
				return;
			}
			tosetVal = tmpint;
			if ( WorkRegistry.SetDwordVal( ref regkey, valName, tmpint, ref errstr) == false )
			{
				Mbox(string.Format("ERROR: failed write registry value {0}, err: {1}", valName, errstr ));
			}				
		}
		
		/// Load client config file Transport Section 
		public string LoadClientConfigTransportSec(StreamReader sr)
		{
			string line="";
			
			try
			{
				// Transport values live under the "transport" subkey of ProgRootKey, opened for
				// writing.
				RegistryKey hklm = 
				    Microsoft.Win32.Registry.LocalMachine.OpenSubKey(string.Format("{0}\\transport", ProgRootKey), true);
				if (hklm == null)
				{
					Mbox("ERROR loading config [TRANSPORT] section, failed open registry key {0}\\transport", ProgRootKey);
					line = sr.ReadLine();
					return line;
				}

				while (sr.Peek() >= 0)
				{
					line = sr.ReadLine();
					if (string.Compare(line, 0, "[", 0, 1, true ) == 0) break;
					
					// [TRANSPORT]
					// MaxRcvCmdTimeOut = 7200
					// TransfTimeout    = 60
					// TransfBlockSize = 44
					// TransfMaxRepair = 5
					// TcpPort=2510
					// RadmTcpPort=2511
					if (string.Compare(line, 0, "MaxRcvCmdTimeOut=", 0, 17, true ) == 0 && line.Length > 17)
					{
						CfgSetIval(ref hklm, "MaxRcvCmdTimeOut", line.Substring(17), ref iniSet.MaxRcvCmdTimeOut );
					}

					if (string.Compare(line, 0, "TransfTimeout=", 0, 14, true ) == 0 && line.Length > 14)
					{
						CfgSetIval(ref hklm, "TransfTimeout", line.Substring(14), ref iniSet.TransfTimeout );
					}

					if (string.Compare(line, 0, "TransfBlockSize=", 0, 16, true ) == 0 && line.Length > 16)
					{
						CfgSetIval(ref hklm, "TransfBlockSize", line.Substring(16), ref iniSet.TransfBlockSize );
					}
					
					if (string.Compare(line, 0, "TransfMaxRepair=", 0, 16, true ) == 0 && line.Length > 16)
					{
						CfgSetIval(ref hklm, "TransfMaxRepair", line.Substring(16), ref iniSet.TransfMaxRepair );
					}
					
					if (string.Compare(line, 0, "TcpPort=", 0, 8, true ) == 0 && line.Length > 8)
					{
						CfgSetIval(ref hklm, "TcpPort", line.Substring(8), ref iniSet.TcpPort );
					}
					
					// "RadmTcpPort=" is checked separately from "TcpPort=", because the TcpPort
					// prefix compares from the line's first character and cannot match it.
					if (string.Compare(line, 0, "RadmTcpPort=", 0, 12, true ) == 0 && line.Length > 12)
					{
						CfgSetIval(ref hklm, "RadmTcpPort", line.Substring(12), ref iniSet.RadmTcpPort );
					}
				}
				hklm.Close();
			}
			catch (Exception ex)
			{
				Mbox("ERROR loading config [TRANSPORT] section, err={0}", ex.Message);
			}
			// As in the main section loader, this returns the line that ended the loop, or the
			// last line read.
			return line;
		}
		
		
	}
}
