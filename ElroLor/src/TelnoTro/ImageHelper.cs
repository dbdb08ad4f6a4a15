using System;
using System.IO;
using System.Drawing;

namespace ElroLor.TelnoTro
{
	/// <summary>
	/// This class helps with a solution to the hornet nest of problems that come up with the 
	/// Image.FromFile(stringFileName) when you cannot find the file you are loading.
	/// This raises an OUT OF MEMORY error even though that has nothing to do with the actual 
	/// error.
	/// </summary>
	public class ImageHelper
	{
		/// <summary>
		/// Checks to see if the file exists b4 it actually creates the Image from file at the
		/// specified path.
		/// </summary>
		/// <param name="strImageFileName">This is the full path and the filename you want to load.</param>
		/// <returns>An .NET Image Object.</returns>
		public static Image LoadImage(string	strImageFileName)
		{
			// A missing file returns null instead of throwing, because Image.FromFile reports a
			// missing file as an out-of-memory error.
			if(strImageFileName == null || strImageFileName.Length <= 0)
				return(null);
			else
				if(File.Exists(strImageFileName) == false)
					return(null);
				else
					return(Image.FromFile(strImageFileName));
		}
	}
}
