/*
 * Holds the product's identity constants and reports errors. Each report is logged through
 * Debugging.WriteErrorEvent with the product name and version. A ReportError dialog is then shown
 * while a shared counter allows it.
 */
using System;
using System.Windows.Forms;
using ErrorReporting;

namespace ElroLor
{
	public class Globals
	{
		public const int myProductType = -1;
		public const string myProduct = "TreeListView";
		public const double myProductVersion = 1.05;
		public const string myCompanyName = "Ixmerio Technologies";

		public static void ShowError(Exception exc,string strFunction)
		{
			ShowError(exc.ToString(),strFunction);
		}
		/// <summary>
		/// Every dialog shown decrements this, including those for "Main", so an early "Main" error
		/// uses up one of the two dialogs the other callers get.
		/// </summary>
		static int g_nShowLimit = 2;
		/// <summary>
		/// Always logs the error, but shows the dialog only for the first two calls, apart from
		/// those from "Main".
		/// </summary>
		public static void ShowError(string exc,string strFunction)
		{
			// Any failure while logging or showing the dialog is swallowed, so reporting an error
			// does not throw to the caller.
			try
			{
				Debugging.WriteErrorEvent(Globals.myProduct,"Please send this exception to: Support@vendor.example \r\n\r\nEXCEPTION "+ Globals.myProduct + " " + Globals.myProductVersion+":\r\n" +exc.ToString());
				if(g_nShowLimit <= 0 && strFunction != "Main")
					return;
				g_nShowLimit--;
				ReportError aError = new ReportError("",myCompanyName,myProduct,myProductVersion,"http://www.vendor.example/",exc,strFunction);
				aError.ShowDialog();
				aError.Dispose();
			}
			catch{}
		}
	}
}
