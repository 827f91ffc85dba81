using System;
using System.IO;
using System.Text;
using System.Threading;

namespace scutil
{
	/// <summary>
	/// Static file helpers. Most report errors through a ref string, and some return -1 instead of
	/// throwing.
	/// </summary>
	public class FilesWork
	{
		// GetFileData - получение строки данных из файлов с заданным именем
		static public string GetFileData(string Fname, string Folder,ref string RetErr)
		{

				// This stays null when no files match, or when every matching file is empty, so
				// callers must handle a null result.
				string strOutput = null;
				// получение инормации о папке
				DirectoryInfo dir = new DirectoryInfo(Folder);
				
				// получение информации о файлах с заданным именем
				FileInfo[] files = dir.GetFiles(Fname);

	
				if (files.Length > 0)
				{
					
					byte[] arr;
					FileStream file;
					int Rezs; // результат чтения файла
					
					string str;
					
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo file_one in files)
					{
                        // The buffer is sized from the length seen at listing time. A file that
                        // grows before it is read is cut at that length.
                        arr = new byte[file_one.Length];
						try
						{

							// открытие файла 
                            file = File.OpenRead(file_one.FullName);
                            Rezs = file.Read(arr, 0, (int)file_one.Length);

							if (Rezs > 0)
							{
								// конвертирование в ASCII строку
								str = new string(Encoding.ASCII.GetChars(arr));
								strOutput += str;
							}

							// закрытие файла
							file.Close();
						}
						catch(Exception e)
						{
							// A failing file only sets RetErr. The loop goes on, so the result can
							// mix data from good files with an error text.
							RetErr = string.Format("ERROR: failed file {0}, error: {1}", file_one.Name, e);
						}
					}
				}
				

			return strOutput;
		}

		// MoveFilesToDir - move files from srcDir with src file template in files names, into dst dir,
		// was succesfull returmed true
		// if failed was created err description and returned false
		static public bool MoveFilesToDir(string srcDir, string srcTempl, string dstDir, ref string err)
		{
			string dstFullName = "";
			
            // получение инормации о папке
			DirectoryInfo dir = new DirectoryInfo(srcDir);
				
			// получение информации о файлах с заданным именем
			FileInfo[] files = dir.GetFiles(srcTempl);
	
			if (files.Length > 0)
			{
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo file_one in files)
					{
                        // The separator is a backslash, so dstDir must be given without a trailing
                        // slash. For example, "C:\out" with "a.txt" gives "C:\out\a.txt".
                        dstFullName = string.Format("{0}\\{1}", dstDir, file_one.Name);
						try
						{
							if (File.Exists(dstFullName))
							{
								// File.Move will not overwrite, so an existing target is deleted
								// first. If the move then fails, that target is already gone.
								File.Delete(dstFullName);
							}
							File.Move(file_one.FullName, dstFullName);
						}
						catch(Exception e)
						{
							// set error description
							err = string.Format("ERROR: failed move file <{0}> to <{1}>, error: <{2}>",file_one.FullName, dstFullName, e);
							return false;
						}
					}
			}
			 
			return true;
		}

		// CopyFilesToDir - copy files from srcDir with src file template in files names, into dst dir,
		// was succesfull returmed true
		// if failed was created err description and returned false
		static public bool CopyFilesToDir(string srcDir, string srcTempl, string dstDir, ref string err)
		{
			string dstFullName = "";
			
            // получение инормации о папке
			DirectoryInfo dir = new DirectoryInfo(srcDir);
				
			// получение информации о файлах с заданным именем
			FileInfo[] files = dir.GetFiles(srcTempl);
	
			if (files.Length > 0)
			{
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo file_one in files)
					{
                        dstFullName = string.Format("{0}\\{1}", dstDir, file_one.Name);
						try
						{
							// Overwrite is set to true, so existing targets are replaced. Files
							// copied before a failure stay in place.
							File.Copy(file_one.FullName, dstFullName, true);
						}
						catch(Exception e)
						{
							// set error description
                            err = string.Format("ERROR: failed copy file <{0}> to <{1}>, error: <{2}>", file_one.FullName, dstFullName, e);
							return false;
						}
					}
			}
			 
			return true;
		}

		// RemoveFilesFromDir - delete files from src dir with src template in names successfull contineer
		static public bool RemoveFilesFromDir(string srcDir, string srcTempl, ref string err)
		{
			DirectoryInfo dir = new DirectoryInfo(srcDir);
				
			// получение информации о файлах с заданным именем
			FileInfo[] files = dir.GetFiles(srcTempl);

			if (files.Length > 0)
			{
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo file_one in files)
					{
						try
						{
							File.Delete(file_one.FullName);
						}
						catch(Exception e)
						{
							// set error description
							err = string.Format("ERROR: failed delete file <{0}>, error: <{1}>", file_one.FullName, e);
							return false;
						}
					}
			}

			return true;
		}
		
		static public long GetFileSize(string Fname, ref string error)
		{
			long Size = 0;
			
			try
			{

				FileInfo fInfo = new FileInfo(Fname);
				Size = fInfo.Length;
			}
			catch (Exception e)
			{
				// The -1 result marks a failure, including a file that is missing, since
				// FileInfo.Length throws in that case.
				error = string.Format("ERROR: failed get size of file <{0}> to getsize, error <{1}>", Fname, e.Message.ToString());
				return -1;
			}

			
			return Size;
		}

		// GetDirSize - получение суммарного размера файлов в выбранной папке
		static public long GetDirSize(string Dir, string Ftempl, ref string err)
		{
			// A missing directory and an empty match both return 0, so only -1 marks an error.
			long Size = 0;
			if (!Directory.Exists(Dir))
				return 0;

			try
			{
				// получение инормации о папке
				DirectoryInfo dir = new DirectoryInfo(Dir);
				
				// получение информации о файлах с заданным именем
				FileInfo[] files = dir.GetFiles(Ftempl);

				if (files.Length > 0)
				{
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo file_one in files)
					{
						Size += file_one.Length;
					}
				}
				else
				{
					return 0;
				}

			}
			catch(Exception e)
			{
				err = string.Format("ERROR: error <{0}> ", e.Message.ToString());
				return -1;
			}
			
			return Size;
		}

		// GetMsgsNamesInDir - получение списка имен файлов в папке по шаблону
		static public int GetMsgsNamesInDir(string Dir, string Ftempl, ref string err)
		{
			// On success err carries the result, the matching names joined by ';'. For example,
			// "a.msg;b.msg" with a return of 2.
			string NamesStr = "";
			int num = 0;

			if (!Directory.Exists(Dir))
				return 0;

			try
			{
				// получение инормации о папке
				DirectoryInfo dir = new DirectoryInfo(Dir);
				
				// получение информации о файлах с заданным именем
				FileInfo[] files = dir.GetFiles(Ftempl);

				if (files.Length > 0)
				{
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo file_one in files)
					{
						num++;
						
						// забиваем имя в ответ
						if (NamesStr.Length < 1)
						{
							NamesStr += string.Format("{0}", file_one.Name);
						}
						else
						{
							NamesStr += string.Format(";{0}", file_one.Name);
						}
					}
				}
			}
			catch(Exception e)
			{
				err = string.Format("ERROR: error <{0}> ", e.Message.ToString());
				return -1;
			}

			err = NamesStr;
			return num;
		}

		// получение строки - посписка файлов в формате <fname;fsize\001>
		static public int GetFNamesSizeInDir(string Dir, string Ftempl, ref string err)
		{
			string NamesStr = "";
			int num = 0;

			if (!Directory.Exists(Dir))
				return 0;

			try
			{
				// получение инормации о папке
				DirectoryInfo dir = new DirectoryInfo(Dir);
				
				// получение информации о файлах с заданным именем
				FileInfo[] files = dir.GetFiles(Ftempl);

				if (files.Length > 0)
				{
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo file_one in files)
					{
						num++;
						
						// забиваем имя в ответ
						if (NamesStr.Length < 1)
						{
							NamesStr += string.Format("{0};{1}", file_one.Name, file_one.Length);
						}
						else
						{
							NamesStr += string.Format("\u0001{0};{1}", file_one.Name, file_one.Length);
						}
					}
				}
			}
			catch(Exception e)
			{
				err = string.Format("ERROR: error <{0}> ", e.Message.ToString());
				return -1;
			}

			err = NamesStr;
			return num;
		}

		// try to delete file
		static public bool TryDelFile(string fname, ref string err)
		{
			err = "";
			
			// check exist (not thow exception)
			if (!File.Exists(fname))
			{
				return true;
			}

			// try to delete
			try
			{
				File.Delete(fname);
				return true;
			}
			catch(Exception e)
			{
				err = string.Format("{0}", e.Message.ToString());
				return false;
			}
		}

		// CopyFile - (not thow exception)
		static public bool TryCopyFile(string fname1, string fname2, bool rewr, ref string err)
		{
			err = "";

			try
			{
				File.Copy(fname1, fname2, rewr);
				return true;
			}
			catch(Exception e)
			{
				err = string.Format("{0}", e.Message.ToString());
				return false;
			}
		}

		// тестирование на доступность файла для записи (не бросает исключения)

		static public bool TryToOpenForWrite(string fname, int timeout, ref string err)
		{
			err = "";


	
			// The timeout is a number of tries, 100 ms apart. For example, 30 means about 3 s. A
			// timeout of 0 or less returns false without trying.
			for (int i = 0; i< timeout; i++)
			{
				try
				{
					// File.OpenWrite creates the file if it is missing, so a successful probe can
					// leave an empty file behind.
					FileStream file = File.OpenWrite(fname);
					file.Close();

					return true;
				}
				catch(Exception e)
				{
					err = string.Format("{0}", e.Message.ToString());
					Thread.Sleep(100);
					continue;
				}
			}

			return false;
		}

		// получим имя файла или сгенерим
		static public string TryCreateFname(string fname, string path)
		{
			// разбор имени на часть с и без раширения
			string fName;
			string fExt = "";

			// выделяем часть без расширения
			fName = fname;

			int tmp = fname.LastIndexOf(".");
			// A dot at index 0, as in ".cfg", is not treated as an extension, so the whole name is
			// kept as the base.
			if (tmp > 0)
			{
				fName = fname.Substring(0, tmp);
				fExt = fname.Substring(tmp);
			}

			string fullname = string.Format("{0}\\{1}{2}",path, fName, fExt);

			// проверим есть ли файл
			if (!File.Exists(fullname))
			{
				// вернем целое имя
				return fullname;
			}

			// dublicate file - recreate name
			for (int j = 1; j < 10000; j++)
			{
				// Suffixes run from 1 to 9999. For example, "a.txt" becomes "a-1.txt". If all of
				// them are taken, the last candidate is returned even though it exists.
				fullname = string.Format("{0}\\{1}-{2}{3}",path, fName, j, fExt);

				// проверим есть ли файл
				if (!File.Exists(fullname))
				{
					// вернем целое имя
					return fullname;
				}
			}

			return fullname;
		}

		// разбираем строку на части, возвращаем 1/0/-1
		static public int GetFnameParsed(string srcFname, ref string fName, ref string fExt, ref string fID, ref string fDir)
		{
			if (!File.Exists(srcFname))
				return -1;
			
			FileInfo fInfo = new FileInfo(srcFname);

			int tmp = fInfo.Name.LastIndexOf(".");
			fName = fInfo.Name;
			fDir = fInfo.DirectoryName;
			// When the name has no dot, fID keeps the full source path, not the bare name.
			fID = srcFname;
			fExt = "";

			if (tmp > 0)
			{
				fID = fInfo.Name.Substring(0, tmp);
				// fExt is returned without the dot, unlike in TryCreateFname, which keeps the dot.
				fExt = fInfo.Name.Substring(tmp + 1);
			}

			return 1;
		}
		
		// delete_folders - удаляем папки
		static public int DelFolders(string srcName, ref string err)
		{
			// check if exist
			if (!Directory.Exists(srcName))
				return 1;

			// get catalogs
			string[] folders = Directory.GetDirectories(srcName, "*");

			// traverse with recursion
			foreach (string item in folders)
			{
				// Errors from the recursive calls are not checked. Directory.Delete with recursive
				// set to true then removes whatever remains.
				DelFolders(item, ref err);
			}

			// now to delete folder
			try
			{
				Directory.Delete(srcName, true);
			}
			catch(Exception e)
			{
				err = string.Format("delete folder error: {0}", e.Message);
				return -1;
			}
			return 1;
			
		}

		// move_file - перемещение файлов (не бросает исключения)
		static public int MoveFiles(string srcName, string dstName, ref string err)
		{
			DirectoryInfo dir = new DirectoryInfo(srcName);
				
			// получение информации о файлах с заданным именем
			FileInfo[] files = dir.GetFiles("*");

				
			string dstFName = "";

			if (files.Length > 0)			
			{
				try
				{
					// цикл по всем имеющимся в каталоге файлам
					foreach(FileInfo fInfo in files)
					{
						// подставляем новый директорий
						dstFName = string.Format("{0}\\{1}", dstName, fInfo.Name);
						// try to move
						if (!File.Exists(dstFName))
						{
							// Despite the name, files are copied rather than moved, and targets
							// that already exist are left untouched. The sources stay in place.
							File.Copy(fInfo.FullName, dstFName);
						}
					}
				
				}
				catch(Exception e)
				{
					err = string.Format("move files error: {0}", e.Message);
					return -1;
				}
			} // end of files exist

			return 1;
		}

		// move_folders - перенос папок
		static public int MoveFolders(string srcName, string dstName, ref string err)
		{
			// get catalogs
			string[] folders = Directory.GetDirectories(srcName, "*");

			// create new dir
			try
			{
				Directory.CreateDirectory(dstName);
				if (MoveFiles(srcName, dstName, ref err) < 0)
					return -1;
			}
			catch(Exception e)
			{
				err = string.Format("move folder error: {0}", e.Message);
				return -1;
			}

			string newFolder = dstName;

			// traverse with recursion
			for (int i = 0; i < folders.Length; i++)
			{
				try
				{
					// создаем новое имя только со словом после source directory
					string tmp = folders[i].Substring(srcName.Length);
			
					// приписываем к новой директории нужное имя
					newFolder = dstName + tmp;

					// создаем этот каталог
					Directory.CreateDirectory(newFolder);
				
					// запускаем перенос файлов из старой папки в новую
					if (MoveFiles(folders[i], newFolder, ref err) < 0)
						return -1;

					// запускаем перенос подкаталогов файлов
					if (MoveFolders(folders[i], newFolder, ref err) < 0)
						return -1;

				}
				catch(Exception e)
				{
					err = string.Format("move folder error: {0}", e.Message);
					return -1;
				}
			}
			return 1;
		}

	}
}
