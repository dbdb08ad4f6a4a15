/*
 * Reads the Domain property from the first Win32_ComputerSystem object through the scope held by
 * BASE, querying on first access and caching the result. Domain returns null while nothing has
 * loaded, and a query that returns no object is retried on the next read.
 */
using System.Management;

namespace Common
{
	/// <summary>
	/// Values from the WMI Win32_ComputerSystem class
	/// </summary>
	public class ComputerSystemClass : BASE
	{
		public ComputerSystemClass(ManagementScope ms) : base(ms)
		{
		}

		public string Domain
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strDomain;
			}
		}
		private string m_strDomain=null;

		private bool LoadValues()
		{
			if(Loaded) return true;
			ManagementObjectSearcher searcher;
			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_ComputerSystem");
			searcher = new ManagementObjectSearcher(m_managementScope, query);

			ManagementObjectCollection queryCollection = searcher.Get();
			foreach (ManagementObject m in queryCollection)
			{
				m_strDomain=(string)m["Domain"];
				m_Loaded=true;
				break;
			}
			return true;
		}
	}
}
