/*
 * Reads text or any named format from the system clipboard and places objects on it. Any exception
 * is turned into a null or false result instead of reaching the caller.
 */
using System.Windows;
using System.Windows.Forms;

namespace Common
{
	/// <summary>
	/// receive clipboard data.  need to reference "System.Windows.Forms" 
	/// </summary>
	public class ClipboardClass
	{
		public static string GetData()
		{
			return (string) GetData(DataFormats.Text);			
		}

		public static object GetData(string format)
		{
			object objRet = null;
			IDataObject iData;
			try
			{
				iData = Clipboard.GetDataObject();
				if (iData != null && iData.GetDataPresent( format ))
				{
					// The data is cast to string, so a format whose data is not a string throws
					// InvalidCastException, and the catch turns that into null.
					objRet = (string) iData.GetData(format);					
				}
			}
			catch 
			{
				objRet = null;
			}
			return objRet;
		}

		public static bool SetData(object data)
		{
			try
			{
				Clipboard.SetDataObject(data);
			}
			catch
			{
				return false;
			}
			return true;
		}
	}
}
