/*
 * Holds the version stamp written to the settings file and the executable's folder.
 */
namespace DownloadUpdates
{
	public class Globals
	{
		public const int myProductType		= 1;
		public const string myProduct		= "UpdateManager";
		public const double myProductVersion = 1.07;

		public static string PATH_BasePath = "";

		public Globals()
		{
		}
	}
}
