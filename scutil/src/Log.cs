using System;
using System.IO;
using System.Globalization;
using System.Windows;
using System.Windows.Forms;
using System.Threading;

namespace scutil
{
	/// <summary>
	/// A daily log named &lt;FnamePref&gt;&lt;yyyyMMdd&gt;[n].log in LogDir. Messages are written
	/// only when their Level is at or below InitLevel.
	/// </summary>
	public class Log
	{
		public int InitLevel;
		public string LogDir = "";
		public string FnamePref = ""; // префикс файла log

		/// <summary>
		/// This is a limit in units of 1000 bytes. A value of 0 or less turns off rollover.
		/// </summary>
		public int MaxSize; // макимальный размер одного файла

		public string TmpLogBuf = "";
		public string BufPref = "";

		public Log()
		{
			
		}

		// PutLog - функция записи сообщений в лог
		public void PutLog(string InBuf, int Level)
		{
            // test level
            if (Level > InitLevel)
                return;

            // формат времен лога
            DateTime dt = DateTime.Now;
            string tt = dt.ToString("T", DateTimeFormatInfo.InvariantInfo);

			string Push = string.Format("{0}\t{1} {2}",tt,BufPref,InBuf);

			// получение текущего имени фир лога по дате
            string fExt = dt.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
            // Index [0] is always the first file of the day. Rollover only starts from an existing
            // [0].
            string fname = string.Format("{0}\\{1}{2}[0].log", LogDir, FnamePref, fExt);


			// проверяем наличие такого файла
			if (!File.Exists(fname))
			{
				// если его нет то создаем и записываем строку
                for (int i = 0; i < 100; i++)
                {
                    // Up to 100 attempts 10 ms apart ride out another writer holding the file.
                    // After that the line is dropped without notice.
                    try
                    {
                        StreamWriter file = File.CreateText(fname);
                        file.WriteLine(Push);
                        file.Close();
                    }
                    catch (Exception exp)
                    {
                        Console.Write("error write log file=" + exp.ToString());
                        Thread.Sleep(10);
                        continue;
                    }
                    break;
                }
				return;
			}

			// контроль размера - если max размера для файла не 0
            if (MaxSize > 0)
            {
                FileInfo fileFormat = new FileInfo(fname);
                // Integer division by 1000 means that with MaxSize 5, rollover begins only once
                // the file reaches 6000 bytes.
                int length = (int)fileFormat.Length / 1000;

                // сравниваем с max значением
                if (length > MaxSize)
                {
                    // нужен новый файл - ищем следующий по порядку
                    for (int i = 0; i < 1000; i++)
                    {
                        // формируем новое имя по губерниверности
                        fname = string.Format("{0}\\{1}{2}[{3}].log", LogDir, FnamePref, fExt,i);

                        // проверяем наличие такого файла
                        if (!File.Exists(fname))
                            break;

                        // есть файл - смотрим его размер
                        fileFormat = new FileInfo(fname);
                        // The search stops at the first missing index or at the first file under
                        // MaxSize. If none is found after 1000 tries, the last name, [999], is
                        // used regardless of its size.
                        length = (int)fileFormat.Length / 1000;

                        // сравниваем с max значением
                        if (length < MaxSize)
                            break;
                    }
                }
            }

            // добавляем его в файл
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // добавление строки в файл
                    StreamWriter file = File.AppendText(fname);
                    file.WriteLine(Push);
                    file.Close();
                }
                catch (Exception exp)
                {
                    Console.Write("cnt-{0}, exception write log file err={1}\n", i, exp.Message);
                    Thread.Sleep(10);
                    continue;
                }
                break;
            }
		}


        // PutLog - функция записи сообщений в лог
        public void PutLog(string InBuf, int Level, int ShowMsg)
        {
            // test level
            if (Level > InitLevel)
                return;

            // формат времен лога
            DateTime dt = DateTime.Now;
            string tt = dt.ToString("T", DateTimeFormatInfo.InvariantInfo);

            string Push = string.Format("{0}{1}{2}", tt, "\t", InBuf);

            // получение текущего имени фир лога по дате
            string fExt = dt.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
            string fname = string.Format("{0}\\{1}{2}[0].log", LogDir, FnamePref, fExt);


            // проверяем наличие такого файла
            if (!File.Exists(fname))
            {
                // если его нет то создаем и записываем строку
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        StreamWriter file = File.CreateText(fname);
                        file.WriteLine(Push);
                        file.Close();
                    }
                    catch (Exception exp)
                    {
                        Console.Write("error write log file=" + exp.ToString());
                        Thread.Sleep(10);
                        continue;
                    }
                    break;
                }
                
            }
            else
            {
                // контроль размера - если max размера для файла не 0
                if (MaxSize > 0)
                {
                    FileInfo fileFormat = new FileInfo(fname);
                    int length = (int)fileFormat.Length / 1000;

                    // сравниваем с max значением
                    if (length > MaxSize)
                    {
                        // нужен новый файл - ищем следующий по порядку
                        for (int i = 0; i < 1000; i++)
                        {
                            // формируем новое имя по губерниверности
                            fname = string.Format("{0}\\{1}{2}[{3}].log", LogDir, FnamePref, fExt, i);

                            // проверяем наличие такого файла
                            if (!File.Exists(fname))
                                break;

                            // есть файл - смотрим его размер
                            fileFormat = new FileInfo(fname);
                            length = (int)fileFormat.Length / 1000;

                            // сравниваем с max значением
                            if (length < MaxSize)
                                break;
                        }
                    }
                }

                // добавляем его в файл
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        // добавление строки в файл
                        StreamWriter file = File.AppendText(fname);
                        file.WriteLine(Push);
                        file.Close();
                    }
                    catch (Exception)
                    {
                        Thread.Sleep(10);
                        continue;
                    }
                    break;
                }
                
            }

            if (ShowMsg > 0)
            {
                // The message box blocks the calling thread until the user closes it, and it is
                // shown only after the log write.
                MessageBox.Show(InBuf, "FleetMail", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        // PutLogBuf - функция записи сообщений в лог
        public void PutLogBuf(byte[] InBuf, int Len)
        {
            // формат времен лога
            DateTime dt = DateTime.Now;
            string fExt = dt.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo);
            string fname = string.Format("{0}\\{1}{2}[0].log", LogDir, FnamePref, fExt);


            // проверяем наличие такого файла
            if (!File.Exists(fname))
            {
                // если его нет то создаем и записываем строку
                for (int i = 0; i < 100; i++)
                {
                    try
                    {
                        // The bytes go to BaseStream, bypassing the writer's encoding. Stored
                        // content is therefore copied byte for byte, with no conversion.
                        StreamWriter file = new StreamWriter(fname, false, System.Text.Encoding.UTF8); 
                        file.BaseStream.Write(InBuf, 0, Len);
                        file.Close();
                    }
                    catch (Exception exp)
                    {
                        Console.Write("error write log file=" + exp.ToString());
                        Thread.Sleep(10);
                        continue;
                    }
                    break;
                }
                return;
            }

            // контроль размера - если max размера для файла не 0
            if (MaxSize > 0)
            {
                FileInfo fileFormat = new FileInfo(fname);
                int length = (int)fileFormat.Length / 1000;

                // сравниваем с max значением
                if (length > MaxSize)
                {
                    // нужен новый файл - ищем следующий по порядку
                    for (int i = 0; i < 1000; i++)
                    {
                        // формируем новое имя по губерниверности
                        fname = string.Format("{0}\\{1}{2}[{3}].log", LogDir, FnamePref, fExt, i);

                        // проверяем наличие такого файла
                        if (!File.Exists(fname))
                            break;

                        // есть файл - смотрим его размер
                        fileFormat = new FileInfo(fname);
                        length = (int)fileFormat.Length / 1000;

                        // сравниваем с max значением
                        if (length < MaxSize)
                            break;
                    }
                }
            }

            // добавляем его в файл
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    // добавление строки в файл
                    StreamWriter file = new StreamWriter(fname, true, System.Text.Encoding.UTF8);

                    file.BaseStream.Write(InBuf, 0, Len);
                    file.Close();
                }
                catch (Exception exp)
                {
                    Console.Write("cnt-{0}, exception write log file err={1}\n", i, exp.Message);
                    Thread.Sleep(10);
                    continue;
                }
                break;
            }
        }

		// PutLogTmp - запись временного лога в файл через запись в темп файл по ID
		public void PutLogTmp(string InBuf, string ID, int Level = 1)
		{
			// test level
			if (Level > InitLevel)
				return;

			// проверяем id
			if (ID == null || ID.Length <= 0)
			{
				PutLog(InBuf, Level);
				return;
			}

			// формат времен лога
			DateTime dt = DateTime.Now;
			string tt = dt.ToString("T", DateTimeFormatInfo.InvariantInfo);
			

			// An empty ID goes to the main log instead, so the temp file always has a non-empty ID
			// in its name.
			string Push = string.Format("{0}{1}[{2}] - {3}", tt, "\t", ID, InBuf);

			// файл временного лога
			string fname = string.Format("{0}\\{1}{2}.tmp", LogDir, FnamePref, ID);

			// TmpLogBuf accumulates every line written since the last PutTmpToLog and is cleared
			// there.
			TmpLogBuf += string.Format("{0}\r\n",Push);

			// проверяем наличие такого файла
			if (!File.Exists(fname))
			{
				// если его нет то создаем и записываем строку
				for (int i = 0; i < 100; i++)
				{
					try
					{
						StreamWriter file = File.CreateText(fname);
						file.WriteLine(Push);
						file.Close();
					}
					catch (Exception exp)
					{
						Console.Write("error write log file=" + exp.ToString());
						Thread.Sleep(10);
						continue;
					}
					break;
				}
				return;
			}

			// добавляем его в файл
			for (int i = 0; i < 100; i++)
			{
				try
				{
					// добавление строки в файл
					StreamWriter file = File.AppendText(fname);
					file.WriteLine(Push);
					file.Close();
				}
				catch (Exception exp)
				{
					Console.Write("cnt-{0}, exception write log file err={1}\n", i, exp.Message);
					Thread.Sleep(10);
					continue;
				}
				break;
			}
		}

		// файл временного лога в директории : Имя файла < ID >
		public void PutTmpToLog(string ID)
		{
			// An empty ID merges every temp file with this prefix. A null ID throws on the Length
			// check.
			string ftempl = string.Format("{0}{1}.tmp",FnamePref, ID);
			if (ID.Length < 1)
			{
				ftempl = string.Format("{0}*.tmp",FnamePref);
			}

      DirectoryInfo dir = new DirectoryInfo(LogDir);
      TmpLogBuf = "";

			// получение информации о файлах с заданным именем
			FileInfo[] files = dir.GetFiles(ftempl);

			if (files.Length > 0)
			{
        byte[] arr;
        FileStream file;
        int Rezs; // результат чтения файла
					
        
				// читаем все файлы и добавляем их в лог
				foreach(FileInfo file_one in files)
				{
          arr = new byte[file_one.Length];
          
					try
					{
						// A temp file is deleted only after it has been appended. Any error skips
						// that file silently and leaves it for a later merge.
						file = File.OpenRead(file_one.FullName);
						Rezs = file.Read(arr, 0, (int)file_one.Length);

						if (Rezs > 0)
						{
							// добавляем строку в лог
							PutLogBuf(arr, Rezs);
						}

						// закрытие файла
						file.Close();

						// delete temp log
						File.Delete(file_one.FullName);
					}
					catch(Exception)
					{
					}
				}
			}
		}

    }
}
