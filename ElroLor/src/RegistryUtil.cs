/*
 * Reads and writes values under the current user's registry hive. Writes and deletes swallow every
 * exception, and GetRegistryValue stores the default when a value is missing, so a first read also
 * creates it; the typed getters all go through that method. CountTimer only holds three public
 * time spans and a description that is never null.
 */
using System;
using Microsoft.Win32;

namespace ElroLor
{
	public class RegistryUtil
	{
		public static void SetRegistryValue(string Key,string Name,Object Value)
		{
			try
			{
				// CreateSubKey opens or creates the key path, so setting a value also creates
				// missing keys.
				RegistryKey aKey = Registry.CurrentUser.CreateSubKey(Key);
				if(aKey != null)
					aKey.SetValue(Name,Value);
			}
			catch{}	
		}
		
		public static void DeleteRegistryValue(string Key,string Name)
		{
			try
			{
				RegistryKey aKey = Registry.CurrentUser.CreateSubKey(Key);
				// Also creates the key if absent; DeleteValue with true throws for a missing
				// value, and the catch hides it.
				if(aKey != null)
					aKey.DeleteValue(Name,true);
			}
			catch{}	
		}

		public static void DeleteSubKey(string Key)
		{
			try
			{
				Registry.CurrentUser.DeleteSubKeyTree(Key);
			}
			catch{}
		}
		
		public static bool GetRegistryBool(string strKey,string strName,bool fDefualt)
		{
			// The default goes in as "True" or "False" text, so BooleanParser can read either the
			// stored string or the default.
			return Parser.BooleanParser((string)GetRegistryValue(strKey,strName,fDefualt.ToString()));
		}

		public static object GetRegistryValue(string strKey,string strName,object objDefault)
		{
			try
			{
				RegistryKey aKey = Registry.CurrentUser.OpenSubKey(strKey);
				if(aKey != null)
				{
					object objTemp = aKey.GetValue(strName);
					if(objTemp != null)
						return objTemp;
				}
				// Reached when the key or value is missing: the default is stored so later reads
				// find it.
				SetRegistryValue(strKey,strName,objDefault);	
			}
			catch{}
			return objDefault;
		}
		public static string GetRegistryStr(string strKey,string strName,string strDefault)
		{
			return (string)GetRegistryValue(strKey,strName,strDefault);
		}

		public static string[] GetAllRegistryValues(string strKey)
		{
			try
			{
				RegistryKey aKey = Registry.CurrentUser.OpenSubKey(strKey);
				if(aKey != null)
				{
					string[] aStrReturn = aKey.GetValueNames();
					return aStrReturn;
				}
			}
			catch{}
			// Null means the key is missing or unreadable, not that it has no values.
			return null;
		}
		public static int GetRegistryDWord(string strKey,string strName,int nDefualt)
		{
			object objReturn = GetRegistryValue(strKey,strName,nDefualt);
			// DWORD values come back as Int32; any other stored type gives the default.
			if(objReturn is System.Int32)
				return (int)objReturn;
			return nDefualt;
		}
		public static bool RegistryValueExist(string strKey,string strName)
		{
			RegistryKey aKey = Registry.CurrentUser.OpenSubKey(strKey);	
			if(aKey == null)
				return false;
			// With a null or empty name, only the key's existence is tested.
			if(strName != null && strName.Length > 0)
			{
				object objTemp = aKey.GetValue(strName);
				if(objTemp == null)
					return false;
			}
			return true;
		}
	}

	public class CountTimer
	{
		public TimeSpan TimeStart;
		public TimeSpan TimeFinish;
		public TimeSpan myTimeSpan;
		private string m_strDescription="";

		public CountTimer()
		{
		}

		public CountTimer(string description)
		{
			if(description == null)
				description = "";
			m_strDescription = description;
		}
	}
}
