/*
 * Holds product identity constants and process-wide path settings, and builds the query URL used
 * to send a request to the product web server.
 */
using System;
using System.Timers;
using System.Windows.Forms;

using Timer = System.Timers.Timer;

namespace Product
{
	public	class	ProductInformation
	{
		public  const	int		myProductType			= -1;
		public	const	string	myProduct				= "FunctionalTester";
		public	const	double	myProductVersion		= 2.27;
		public	const	string	myCompanyName			= "Ixmerio Technologies";

		public	enum	VersionReleaseTypes
		{
			Alpha,
			Beta,
			Release
		}

		/// <summary>
		/// Static paths shared by the whole process. PATH_ExposedDLLPath is concatenated directly
		/// with a DLL file name elsewhere in this code, so it needs a trailing directory separator.
		/// </summary>
		public	static	string	PATH_BasePath;
		public	static	string	PATH_ScriptPath;
		public	static	string	PATH_ExposedDLLPath;
		public	static	string	PATH_TypesDLLPath;
		public	static	string	PATH_ReportPath;
		public	static	string	PATH_BackupPath;
    
		public	static	DateTime myExpireDate			= new DateTime(2014, 02, 10); // year, month, day
		public	static	string	strGuid					= "YOUR_PRODUCT_GUID";
		public	static	string	IxmerioDomain		= "http://ixmerio.example/Request.aspx";
		public	static	string	IxmerioSupport		= "http://communities.infragistics.com/forums/p/9206/103603.aspx";
		public	static	string	CreateRequestURL(string strRequest)
		{
			return CreateRequestURL(strRequest, myProduct, myProductType, myProductVersion);
		}
		/// <summary>
		/// Appends each value unescaped, in a fixed order. For example, request "Update" with the
		/// defaults gives ?Interest=Update&amp;guid=…&amp;product=…&amp;ReleaseType=-1&amp;vs=…,
		/// and a version of 2.3 is written as 2.30.
		/// </summary>
		public	static	string	CreateRequestURL(string strRequest, string strProductName, int nProductType, double dblVersion)
		{
			string strVal	= "";
		
			// Build the request address for the web server
			strVal		+= IxmerioDomain;
			strVal		+= "?Interest="			+ strRequest;
			strVal		+= "&guid="				+ strGuid;
			strVal		+= "&product="			+ strProductName;
			strVal		+= "&ReleaseType="		+ nProductType.ToString();
			strVal		+= "&vs="				+ dblVersion.ToString("0.00");


			return strVal;
		}
	}
}
