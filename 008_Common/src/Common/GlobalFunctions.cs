using System;
using System.Windows.Forms;
using Microsoft.Win32;


namespace Common {
    public class RegistryUtil {
        // Asigna un nuevo valor al valor o valores asociados a una clave del Registry
        public static void SetRegistryValue (string Key, string Name, object Value) {
            try {
                // CreateSubKey creates the key if it is missing; every failure is swallowed, so
                // the caller cannot tell whether the write happened.
                RegistryKey MyReg = Registry.CurrentUser.CreateSubKey(Key);
                if (MyReg != null) MyReg.SetValue(Name, Value);
            } catch {}
        }

        // Elimina un valor asociado a una clave del Registry
        public static void DeleteRegistryValue (string Key, string Name) {
            try {
                RegistryKey MyReg = Registry.CurrentUser.CreateSubKey(Key);
                // Passing true makes a missing value throw, and the catch then ignores it.
                if (MyReg != null) MyReg.DeleteValue(Name, true);
            } catch {}
        }

        // Elimina una subclave del registry
        public static void DeleteSubKey (string Key) {
            try {
                Registry.CurrentUser.DeleteSubKeyTree(Key);
            } catch {}
        }

        // Devuelve un valor boolean del Registry si existe, de lo contrario devuelve un valor por defecto
        public static bool GetRegistryBool (string strKey, string strName, bool fDefualt) {
            // The default is stored as its string form ("True"/"False"), and a value read back
            // that is not a string makes the cast throw out of this method.
            return Parser.BooleanParser((string)GetRegistryValue(strKey, strName, fDefualt.ToString()));
        }

        // Devuelve un objeto del Registry si existe, de lo contrario devuelve un objeto por defecto
        public static object GetRegistryValue (string strKey, string strName, object objDefault) {
            try {
                RegistryKey MyReg = Registry.CurrentUser.OpenSubKey(strKey);
                if (MyReg != null) {
                    object objValue = MyReg.GetValue(strName);
                    if (objValue != null) {
                        return objValue;
                    }
                }

                // Si no existe lo inicializamos al valor por defecto
                SetRegistryValue (strKey, strName, objDefault);
            } catch {}

            return objDefault;
        }

        // Devuelve un valor string del Registry si existe, de lo contrario devuelve un valor por defecto
        public static string GetRegistryStr (string strKey, string strName, string strDefault) {
            return (string)GetRegistryValue (strKey, strName, strDefault);
        }

        // Devuelve todos los valores de un subkey
        public static string[] GetAllRegistryValues(string strKey) {
            try {
                RegistryKey MyReg = Registry.CurrentUser.OpenSubKey(strKey);
                if (MyReg != null) {
                    // Returns only value names, not data; null means the key could not be opened.
                    String[] names = (String[])MyReg.GetValueNames();
                    return names;
                }

            } catch {}

            return null;
        }

        // Devuelve un valor dword del Registry si existe, de lo contrario devuelve un valor por defecto
        public static int GetRegistryDWord (string strKey, string strName, int nDefualt) {
            object intValue = GetRegistryValue (strKey, strName, nDefualt);
            // Values stored as a non-int type, for example a string, fall back to the default
            // instead of throwing.
            if (intValue is int)
                return (int)intValue;
            else
                return nDefualt;
        }

        // Devuelve TRUE si existe la clave + nombre, FALSE de lo contrario
        public static bool RegistryValueExist(string strKey, String strName) {
            RegistryKey MyReg = Registry.CurrentUser.OpenSubKey(strKey);
            if (MyReg == null)
                return false;

            // Si se ha pasado un nombre, comprobamos que el valor exista en la clave indicada
            if (strName != null && strName.Length>0) {
                Object objValue = MyReg.GetValue(strName);
                if (objValue == null)
                    return false;
            }

            return true;
        }
    }


    public class CountTimer {
        /// <summary>
        /// These fields start at zero and nothing in this class sets them.
        /// </summary>
        public TimeSpan TimeStart = new TimeSpan(0);
        public TimeSpan TimeFinish = new TimeSpan(0);
        public TimeSpan myTimeSpan = new TimeSpan(0);
        private string m_strDescription = "";
            
        public CountTimer () 
        { }

        public CountTimer (string description) {
            if (description == null) description = "";
            m_strDescription = description;
        }
    }
}
