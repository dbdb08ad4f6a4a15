/*
 * Reads and writes values under HKEY_CURRENT_USER, and swallows registry exceptions in all but
 * RegistryValueExist. GetRegistryValue, which the Str, Bool and DWord getters build on, writes the
 * default back when a key or value is missing. The first read therefore seeds the registry, and
 * later reads return the stored value.
 */
using Microsoft.Win32;

namespace Common
{
	public class RegistryUtil
	{
		public static void SetRegistryValue(string Key, string Name, object Value)
		{
			try
			{
				// CreateSubKey opens the key for writing and creates any missing part of the path.
				RegistryKey k = Registry.CurrentUser.CreateSubKey(Key);
				if (k != null)
					k.SetValue(Name, Value);
			}
			catch
			{
			}
		}

		public static void DeleteRegistryValue(string Key, string Name)
		{
			try
			{
				RegistryKey k = Registry.CurrentUser.CreateSubKey(Key);
				// Passing true makes a missing value throw ArgumentException, which the empty
				// catch discards.
				if (k != null)
					k.DeleteValue(Name, true);
			}
			catch
			{
			}
		}

		public static void DeleteSubKey(string Key)
		{
			try
			{
				Registry.CurrentUser.DeleteSubKeyTree(Key);
			}
			catch
			{
			}
		}

		public static bool GetRegistryBool(string strKey, string strName, bool fDefualt)
		{
			// The default is stored as the text "True" or "False", which BooleanParser reads back.
			// Stored text that does not parse gives false rather than fDefualt.
			return Parser.BooleanParser((string)GetRegistryValue(strKey, strName, fDefualt.ToString()));
		}

		public static object GetRegistryValue(string strKey, string strName, object objDefault)
		{
			try
			{
				RegistryKey k = Registry.CurrentUser.OpenSubKey(strKey);
								
				if (k != null)
				{					
					object obj = k.GetValue(strName);
					if (obj != null) 
						return obj;
				}
				// This is reached when the key or the value is missing, and it writes the default
				// so that the next read finds it.
				SetRegistryValue(strKey, strName, objDefault);
			}
			catch
			{
			}

			return objDefault;
		}

		public static string GetRegistryStr(string strKey, string strName, string strDefault)
		{
			return (string)GetRegistryValue(strKey, strName, strDefault);
		}

		public static string[] GetAllRegistryValues(string strKey)
		{
			try
			{
				RegistryKey k = Registry.CurrentUser.OpenSubKey(strKey);
				
				if (k != null)
					return k.GetValueNames();
			}
			catch
			{
			}
			return null;
		}

		public static int GetRegistryDWord(string strKey, string strName, int nDefualt)
		{
			object obj = GetRegistryValue(strKey, strName, nDefualt);
			// A DWORD comes back as a boxed int. Any other stored type, such as a string, gives
			// the default.
			if (obj is int)
				return (int)obj;

			return nDefualt;
		}

		public static bool RegistryValueExist(string strKey, string strName)
		{
			// This is outside any try, so OpenSubKey exceptions reach the caller. A null or empty
			// strName tests only that the key exists.
			RegistryKey k = Registry.CurrentUser.OpenSubKey(strKey);

			if (k == null) return false;

			if (strName != null && strName.Length>0 )
			{
				object obj = k.GetValue(strName);
				if (obj == null) return false;				
			}

			return true;			
		}

	}
}
