using System;
using Product;
using Common;

namespace FunctionalTester
{
	/// <summary>
	/// The tester's own globals. Everything shared with the other parts stays in
	/// WebAutomationReferences.Globals, which this class extends.
	/// </summary>
	public class Globals : WebAutomationReferences.Globals
	{
		public const double VERSION = ProductInformation.myProductVersion;

		public enum ReportGenerateState
		{
			Always,
			Never,
			OnlyIfReportViewer
		}

		public static FunctionalTester						g_WebAutomation			= null;
		public static FunctionalTester						g_FunctionalTester		= null;
		public static TreeViewMgr.TreeViewMgr				g_TreeViewMgr			= null;
		public static ScriptPlaybackMgr.ScriptPlaybackMgr	g_ScriptPlaybackMgr		= null;
		public static RecordMgr.RecordMgr					g_RecordMgr				= null;
		public static ReportList							g_ReportView			= null;
		public static ImageDisplay							g_ImageDisplay			= null;
		public static bool									g_bRefreshScriptVar		= false;
		public static ReportGenerateState					g_ReportGenerateState	= ReportGenerateState.OnlyIfReportViewer;

		public class RegisterValues
		{
			public static bool	bExpired			= false;
			public static bool	bRemindMeLater		= false;
			public static bool	bSentRegistryData	= false;
			public static int	nTotalUsage			= 0;
		}

		/// <summary>
		/// Where the usage count and the registration flag are kept between runs. The settings
		/// file loses its SentRegistration node at every start, so the flag read from it is kept
		/// here.
		/// </summary>
		public const string RegistryKey = "Software\\" + ProductInformation.myCompanyName + "\\" + ProductInformation.myProduct;

		/// <summary>
		/// Counts this start, keeps the registration flag, and marks the program expired once
		/// today is past ProductInformation.myExpireDate.
		/// </summary>
		public static void CheckRegAndExpTime()
		{
			if (RegisterValues.bSentRegistryData)
				RegistryUtil.SetRegistryValue(RegistryKey, "SentRegistration", true.ToString());
			else
				RegisterValues.bSentRegistryData = RegistryUtil.GetRegistryBool(RegistryKey, "SentRegistration", false);

			RegisterValues.nTotalUsage = RegistryUtil.GetRegistryDWord(RegistryKey, "TotalUsage", 0) + 1;
			RegistryUtil.SetRegistryValue(RegistryKey, "TotalUsage", RegisterValues.nTotalUsage);

			RegisterValues.bExpired = DateTime.Now > ProductInformation.myExpireDate;
		}

		public static void ShowSupportPage()
		{
			Common.Common.LoachDefaultBrowser(ProductInformation.IxmerioSupport);
		}

		public static void ShowReportABug()
		{
			Common.Common.LoachDefaultBrowser(ProductInformation.CreateRequestURL("ReportABug"));
		}

		public static void ShowRequestAFeature()
		{
			Common.Common.LoachDefaultBrowser(ProductInformation.CreateRequestURL("RequestAFeature"));
		}

		public static void ShowSendFeedback()
		{
			Common.Common.LoachDefaultBrowser(ProductInformation.CreateRequestURL("SendFeedback"));
		}

		public static void ShowCurrentFeatureUpdates()
		{
			Common.Common.LoachDefaultBrowser(ProductInformation.CreateRequestURL("CurrentFeatureUpdates"));
		}
	}
}
