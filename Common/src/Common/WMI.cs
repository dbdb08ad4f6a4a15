/*
 * Builds one ManagementScope for the local machine or a named one and hands it to a set of WMI
 * reader objects that all share it. The parameterless constructor targets the local root\cimv2
 * namespace. The other sets the user name and password in ConnectionOptions and addresses
 * \\machine\root\cimv2. Both create the readers through LoadStructures, so the public fields are
 * non-null after construction, and no query runs until a reader's property is read.
 */
using System.Management;

namespace Common
{
	public class WMI
	{
		private ManagementScope m_managementScope; 

		private string m_strMachineName="localhost";
		public string MachineName
		{
			get { return m_strMachineName; }
		}

		ConnectionOptions m_connectionOptions = new ConnectionOptions();

		public IISClass IIS;
		public OperatingSystemClass OS;
		public LogicalMemoryClass LogicalMemory;
		public CPUClass CPUs;
		public CPUPerfClass CPUPerfs; 
		public ComputerSystemClass ComputerSystem;

		public WMI() 
		{
			m_managementScope = new ManagementScope(@"\root\cimv2");
			LoadStructures();
		}

		public WMI(string strMachineName, string strUsername, string strPassword)
		{
			m_strMachineName = strMachineName;
			m_connectionOptions.Username=strUsername;
			m_connectionOptions.Password=strPassword;

			m_managementScope = new ManagementScope
				(@"\\" + strMachineName + @"\root\cimv2", m_connectionOptions);
			LoadStructures();
		}

		private void LoadStructures()
		{
			IIS=new IISClass(m_managementScope);
			OS=new OperatingSystemClass(m_managementScope);
			LogicalMemory=new LogicalMemoryClass(m_managementScope);
			CPUs=new CPUClass(m_managementScope);
			CPUPerfs=new CPUPerfClass(m_managementScope);
			ComputerSystem=new ComputerSystemClass(m_managementScope);
		}

	}//end class
}//end namespace
