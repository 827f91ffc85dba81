using System;
using Microsoft.Win32;

namespace scutil 
{
	/// <summary>
	/// Static helpers over an open RegistryKey. Each reports failure through the bool result and
	/// the err text instead of throwing.
	/// </summary>
	public class WorkRegistry
	{
		// GetDwordVal - проверка наличия в реестре значения DWORD (не бросает исключения)
		static public bool GetDwordVal(ref RegistryKey regkey, string valName, ref int RetVal, ref string err)
		{
			// check if null
			if (regkey.GetValue(valName) == null)
			{
				// A missing value and a value with no data both come back as null here, so both
				// count as "not exist".
				err = string.Format("ERROR: registry value <{0}\\{1}> not exist", regkey.Name, valName);
				return false;
			}

			// check if type is DWORD
			if (!regkey.GetValue(valName).GetType().Equals(Type.GetType("System.Int32")))
			{
				// A REG_DWORD is read back as a boxed Int32, so any other stored kind, such as
				// REG_SZ or REG_QWORD, is rejected here.
				err = string.Format("ERROR: registry value <{0}\\{1}> not type of DWORD", regkey.Name, valName);
				return false;
			}

			// RetVal is written only on success, so on failure the caller's value stays as it was.
			RetVal = (int)regkey.GetValue(valName);

			return true;
		}
				
		// GetStringVal - проверка наличия в реестре значения STRING (не бросает исключения)
		static public bool GetStringVal(ref RegistryKey regkey, string valName, ref string RetVal, ref string err)
		{
			// check if null
			if (regkey.GetValue(valName) == null)
			{
				// This message omits the key name, unlike the DWORD variant, so the caller must
				// add context if it is needed.
				err = string.Format("ERROR: registry value <{0}> not exist", valName);
				return false;
			}

			// check if type is STRING
			if (!regkey.GetValue(valName).GetType().Equals(Type.GetType("System.String")))
			{
				err = string.Format("ERROR: registry value <{0}> not type of STRING", valName);
				return false;
			}

			RetVal = (string)regkey.GetValue(valName);

			return true;
		}
		
		// GetSetStringVal - пытаемся вернуть или установить (при отсутствии) значение типа STRING (не бросает исключения)
		static public bool GetSetStringVal(ref RegistryKey regkey, string valName, ref string RetVal, ref string err)
		{
			// check if null
			if (regkey.GetValue(valName) == null)
			{
				// The incoming RetVal doubles as the default that is written when the value is
				// absent.
				try
				{
					// SetValue with a string argument stores REG_SZ, so the type check below
					// passes right after this write.
					regkey.SetValue(valName, RetVal);
				}
				catch(Exception e)
				{
					err = string.Format("ERROR: failed set value <{0}\\{1}>, error: {2}", regkey.Name, valName, e);
					return false;
				}
			}
			
			// check if type is STRING
			if (!regkey.GetValue(valName).GetType().Equals(Type.GetType("System.String")))
			{
				err = string.Format("ERROR: registry value <{0}\\{1}> not type of STRING", regkey.Name, valName);
				return false;
			}

			RetVal = (string)regkey.GetValue(valName);

			return true;
		}
		
		// GetSetDwordVal - пытаемся вернуть или установить (при отсутствии) значение типа DWORD (не бросает исключения)
		static public bool GetSetDwordVal(ref RegistryKey regkey, string valName, ref int RetVal, ref string err)
		{
			// check if null
			if (regkey.GetValue(valName) == null)
			{
				try
				{
					// SetValue with an int argument stores REG_DWORD, so a value just written
					// passes the DWORD check.
					regkey.SetValue(valName, RetVal);
				}
				catch (Exception e)
				{
					err = string.Format("ERROR: failed set value <{0}\\{1}>, error: {2}", regkey.Name, valName, e);
					return false;
				}
			}
		
			// check if type is DWORD
			if (!regkey.GetValue(valName).GetType().Equals(Type.GetType("System.Int32")))
			{
				err = string.Format("ERROR: registry value <{0}\\{1}> not type of DWORD", regkey.Name, valName);
				return false;
			}

			RetVal = (int)regkey.GetValue(valName);

			return true;
		}
		
		// SetDwordVal - пытаемся установить значение типа DWORD (не бросает исключения)
		static public bool SetDwordVal(ref RegistryKey regkey, string valName, int SetVal, ref string err)
		{
			// check if null
			if (regkey.GetValue(valName) != null)
			{
				// check if type is DWORD
				if (!regkey.GetValue(valName).GetType().Equals(Type.GetType("System.Int32")))
				{
					err = string.Format("ERROR: registry value <{0}\\{1}> not type of DWORD", regkey.Name, valName);
					return false;
				}
			}

			// The overwrite happens only when the value is absent or already a DWORD, so a value
			// of another type is never replaced by this method.
			try
			{
				regkey.SetValue(valName, SetVal);
			}
			catch (Exception e)
			{
				err = string.Format("ERROR: failed set value <{0}\\{1}>, error: {2}", regkey.Name, valName, e);
				return false;
			}

			return true;
		}
		
		// SetDwordValFromStr - пытаемся установить значение типа DWORD (не бросает исключения)
		static public bool SetDwordValFromStr(ref RegistryKey regkey, string valName, string SetVal,ref string err)
		{
			// The string is parsed before the registry is touched, so bad text leaves the key
			// unchanged.
			int val = 0;

			if (!DataString.ConvertStrToInt(SetVal, ref val, ref err))
			{
				return false;
			}

			// check if null
			if (regkey.GetValue(valName) != null)
			{
				// check if type is DWORD
				if (!regkey.GetValue(valName).GetType().Equals(Type.GetType("System.Int32")))
				{
					err = string.Format("ERROR: registry value <{0}\\{1}> not type of DWORD", regkey.Name, valName);
					return false;
				}
			}

			try
			{
				regkey.SetValue(valName, val);
			}
			catch (Exception e)
			{
				err = string.Format("ERROR: failed set value <{0}\\{1}>, error: {2}", regkey.Name, valName, e);
				return false;
			}
			return true;
		}

		// SetStringVal - пытаемся установить значение типа STRING (не бросает исключения)
		static public bool SetStringVal(ref RegistryKey regkey, string valName, string SetVal, ref string err)
		{
			// check if null
			if (regkey.GetValue(valName) != null)
			{
				// check if type is STRING
				if (!regkey.GetValue(valName).GetType().Equals(Type.GetType("System.String")))
				{
					err = string.Format("ERROR: registry value <{0}\\{1}> not type of STRING", regkey.Name, valName);
					return false;
				}
			}

			// Like SetDwordVal, this refuses to overwrite a value that exists with a non-string
			// type.
			try
			{
				regkey.SetValue(valName, SetVal);
			}
			catch (Exception e)
			{
				err = string.Format("ERROR: failed set value <{0}\\{1}>, error: {2}", regkey.Name, valName, e);
				return false;
			}

			return true;
		}
		
		// DeleteKeySubKeys - удаление подключ рекурсивно (не бросает исключения)
		static public bool DeleteKeySubKeys(ref RegistryKey regkey, string Name, ref string err)
		{
			
			
			// RegistryKey.DeleteSubKey fails on a key that has children, so the children are
			// removed depth-first before the key itself.
			try
			{
				RegistryKey delkey;

				// пытаемся открыть ключ в режиме R/W
				delkey = regkey.OpenSubKey(Name, true);
				if (delkey == null)
				{
					err = string.Format("Failed delete registry subkey <{0}>, failed open", Name);
					return false;
				}

				// проверка наличия подключей
				if (delkey.SubKeyCount > 0)
				{
					string[] subkeys;
			
					// получаем список подключей
					subkeys = delkey.GetSubKeyNames();
				
					foreach(string subkeyname in subkeys)
					{
						// Recursion opens each child relative to delkey. The first failure stops
						// the walk, and the keys already deleted stay deleted.
						if (!DeleteKeySubKeys(ref delkey, subkeyname, ref err))
						{
							delkey.Close();
							return false;
						}
					}
				}
				
				// The handle is closed before deleting so that the open key does not hold up the
				// removal.
				delkey.Close();

				// удаляем ключ
				regkey.DeleteSubKey(Name);
			}
			catch(Exception e)
			{
				err = string.Format("Failed delete registry subkey <{0}>, error: <{1}>", Name, e.Message);
				return false;
			}

			return true;
		}

		// проверяем наличие ключа в реестре (не бросает исключения)
		static public bool CheckSubKeyExist(ref RegistryKey regkey, string Name)
		{
			// The name match ignores case, in the same way that registry key names do. Only direct
			// children are searched, not nested paths.
			if (regkey.SubKeyCount > 0)
			{
				string[] subkeys;
			
				// получаем список подключей
				subkeys = regkey.GetSubKeyNames();
				
				foreach(string subkeyname in subkeys)
				{
					if (string.Compare(subkeyname, Name,true) == 0)
					{
						return true; // key exist
					}
				}
			}
			// reach if not found or not exist

			return false;
		}

		// DeleteKeySubKeysArray - удаление массива подключей в контексте каждого из которых вызывается рекурсивное удаление подключей (не бросает исключения)
		static public bool DeleteKeySubKeysArray(ref RegistryKey regkey, string[] Names, ref string err)
		{

			// Names that are not present are skipped silently. Deletion stops at the first one
			// that fails, leaving later names untouched.
			foreach(string Name in Names)
			{
				if (CheckSubKeyExist(ref regkey, Name))
				{
					if (!DeleteKeySubKeys(ref regkey, Name, ref err))
					{
						return false;
					}
				}
			}

			return true;
		}

    }
}
