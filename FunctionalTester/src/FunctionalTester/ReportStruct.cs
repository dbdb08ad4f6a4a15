using System;

namespace FunctionalTester
{
	/// <summary>
	/// What the report list keeps on each report node.
	/// </summary>
	public struct ReportStruct
	{
		public string	ReportFilename;
		public DateTime	CreationTime;
	}
}
