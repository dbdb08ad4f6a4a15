/*
 * Reads values from WMI through a shared ManagementScope and caches them. BASE holds the scope and
 * a loaded flag, and each derived class runs one query in a private LoadValues, copying fields
 * from the first returned object (or from each object, for processors). Every property getter
 * calls LoadValues first, so the query runs on first access and is skipped once the flag is set.
 * If the query returns no rows, the flag stays false, the getter returns null, false, -1 or 0, and
 * the next access queries again. CPUClass lets each per-processor entry trigger the parent's load
 * through an event.
 */
using System;
using System.Management;

namespace Common
{
	/// <summary>
	/// Base class for WMI
	/// </summary>
	public class BASE
	{
		/// <summary>
		/// Connection that every derived LoadValues queries through; it is set once by the
		/// constructor.
		/// </summary>
		protected ManagementScope m_managementScope; 
		public bool Loaded
		{
			get { return m_Loaded; }
		}
		/// <summary>
		/// Set only by a derived LoadValues; once true, getters return the cached fields and no
		/// query runs again.
		/// </summary>
		protected bool m_Loaded=false;

		public BASE(ManagementScope ms)
		{
			m_managementScope=ms;
		}
	}//end class

	public class IISClass : BASE
	{
		public bool IsInstalled
		{
			get 
			{
				// When no W3SVC service is found Loaded stays false, so false is returned here and
				// the query reruns on the next read.
				LoadValues();
				if(!Loaded) return false;
				return m_IsInstalled; 
			}
		}

		public bool IsRunning
		{
			get
			{
				LoadValues();
				if(!Loaded) return false;
				return m_IsRunning;
			}
		}
		private bool m_IsInstalled=false;
		private bool m_IsRunning=false;

		public string Name
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strName;
			}
		}
		private string m_strName=null;

		public string StartMode
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strStartMode;
			}
		}
		private string m_strStartMode=null;

		public string StartName
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strStartName;
			}
		}
		private string m_strStartName=null;

		private bool LoadValues()
		{
			if(Loaded) return true;
			ManagementObjectSearcher searcher;
			// Matches only the service named W3SVC, and the loop below reads just the first match.
			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_Service WHERE Name = 'W3SVC'");
			searcher = new ManagementObjectSearcher(m_managementScope, query);

			ManagementObjectCollection queryCollection = searcher.Get();
			foreach (ManagementObject m in queryCollection)
			{
				m_IsInstalled=true;
				m_strName=(string)m["Name"];
				m_strStartMode=(string)m["StartMode"];
				m_strStartName=(string)m["StartName"];
				// Started comes back boxed, so it is compared with Equals instead of being cast;
				// any value other than true counts as not running.
				if(m["Started"].Equals(true))
					m_IsRunning=true;
				else
					m_IsRunning=false;
				m_Loaded=true;
				break;
			}
			return true;
		}

		public IISClass(ManagementScope ms) : base(ms)
		{
		}
	}//end class

	public class OperatingSystemClass : BASE
	{
		public string Caption
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strCaption;
			}
		}
		private string m_strCaption=null;

		public string Description
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strDescription;
			}
		}
		private string m_strDescription=null;

		public string Version
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strVersion;
			}
		}
		private string m_strVersion=null;

		public string BuildNumber
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strBuildNumber;
			}
		}
		private string m_strBuildNumber=null;

		public string WindowsDirectory
		{
			get
			{
				LoadValues();
				if(!Loaded) return null;
				return m_strWindowsDirectory;
			}
		}
		private string m_strWindowsDirectory=null;

		private bool LoadValues()
		{
			if(Loaded) return true;
			ManagementObjectSearcher searcher;
			// Only the first operating system object returned is read.
			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_OperatingSystem");
			searcher = new ManagementObjectSearcher(m_managementScope, query);

			ManagementObjectCollection queryCollection = searcher.Get();
			foreach (ManagementObject m in queryCollection)
			{
				m_strCaption=(string)m["Caption"];
				m_strDescription=(string)m["Description"];
				m_strVersion=(string)m["Version"];
				m_strBuildNumber=(string)m["BuildNumber"];
				m_strWindowsDirectory=(string)m["WindowsDirectory"];
				m_Loaded=true;
				break;
			}
			return true;
		}


		public OperatingSystemClass(ManagementScope ms) : base(ms)
		{
		}
	}//end class

	public class LogicalMemoryClass : BASE
	{
		private long m_TotalPageFileSpace;
		public long TotalPageFileSpace
		{
			get 
			{
				LoadValues();
				// -1 marks that nothing was loaded, so callers can tell it apart from a value that
				// was read.
				if(!Loaded) return -1;
				return m_TotalPageFileSpace; 
			}
		}

		private long m_TotalVirtualMemory;
		public long TotalVirtualMemory
		{
			get 
			{
				LoadValues();
				if(!Loaded) return -1;
				return m_TotalVirtualMemory; 
			}
		}

		private long m_TotalPhysicalMemory;
		public long TotalPhysicalMemory
		{
			get 
			{
				LoadValues();
				if(!Loaded) return -1;
				return m_TotalPhysicalMemory; 
			}
		}

		private bool LoadValues()
		{
			if(Loaded) return true;
			ManagementObjectSearcher searcher;
			ObjectQuery query = new ObjectQuery("SELECT * FROM CIM_OperatingSystem");
			searcher = new ManagementObjectSearcher(m_managementScope, query);

			ManagementObjectCollection queryCollection = searcher.Get();
			foreach (ManagementObject m in queryCollection)
			{
				// Values go through their string form so any numeric type WMI returns parses into
				// a long; if a property is null, ToString throws before m_Loaded is set.
				m_TotalPageFileSpace = 
					long.Parse(m["SizeStoredInPagingFiles"].ToString());
				m_TotalVirtualMemory = 
					long.Parse(m["TotalVirtualMemorySize"].ToString());
				m_TotalPhysicalMemory = 
					long.Parse(m["TotalVisibleMemorySize"].ToString());
				m_Loaded=true;
				break;
			}
			return true;
		}

		public LogicalMemoryClass(ManagementScope ms) : base(ms)
		{
		}
	}//end class

	public class CPUClass : BASE
	{
		/// <summary>
		/// Fixed size of the CPU array, whose entries are all created in the constructor so callers
		/// can index them before any query runs.
		/// </summary>
		public const int MAX_CPUs=10;
		/// <summary>
		/// Per-processor view filled by the enclosing CPUClass; its getters raise LoadValues_Event,
		/// so reading any entry loads all of them.
		/// </summary>
		public class CPUStruct
		{
			internal bool m_Loaded=false;
			public event Load LoadValues_Event;
			public bool Loaded
			{
				get { return m_Loaded; }
			}
			internal string m_Manufacturer;
			public string Manufacturer
			{
				get 
				{
					LoadValues();
					if(!Loaded) return null;
					return m_Manufacturer; 
				}
			}
			internal string m_Caption;
			public string Caption
			{
				get 
				{
					LoadValues();
					if(!Loaded) return null;
					return m_Caption; 
				}
			}
			internal long m_MaxClockSpeed;
			public long MaxClockSpeed
			{
				get 
				{
					LoadValues();
					if(!Loaded) return -1;
					return m_MaxClockSpeed; 
				}
			}
			internal long m_L2CacheSize;
			public long L2CacheSize
			{
				get 
				{
					LoadValues();
					if(!Loaded) return -1;
					return m_L2CacheSize; 
				}
			}
			/// <summary>
			/// With no handler attached nothing loads, and the getters keep returning null or -1.
			/// </summary>
			private void LoadValues()
			{
				if(LoadValues_Event!=null)
					LoadValues_Event();
			}
		}

		public CPUStruct[] CPU = new CPUStruct[MAX_CPUs];

		private bool LoadValues()
		{
			if(Loaded) return true;
			ManagementObjectSearcher searcher;
			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_processor");
			searcher = new ManagementObjectSearcher(m_managementScope, query);

			ManagementObjectCollection queryCollection = searcher.Get();
			int i=0;
			// Fills entries in the order WMI returns processors; entries past the last processor
			// keep m_Loaded false and report null or -1.
			foreach (ManagementObject m in queryCollection)
			{
				CPU[i].m_Manufacturer=(string)m["Manufacturer"];
				CPU[i].m_Caption=(string)m["Caption"];
				CPU[i].m_MaxClockSpeed=long.Parse(m["MaxClockSpeed"].ToString());
				CPU[i].m_L2CacheSize=long.Parse(m["L2CacheSize"].ToString());
				CPU[i].m_Loaded=true;
				i++;
			}
			// Set even when no processor was returned, so after one completed query no further
			// query runs.
			m_Loaded=true;
			return true;
		}
		public CPUClass(ManagementScope ms) : base(ms)
		{
			for(int i=0;i<CPU.Length;i++)
			{
				CPU[i] = new CPUStruct();
				// Every entry shares this handler, so the first read of any entry fills all
				// entries at once.
				CPU[i].LoadValues_Event+=new Load(CPUClass_LoadValues);
			}
		}
		private void CPUClass_LoadValues()
		{
			LoadValues();
		}
	}//end class

	/// <summary>
	/// Computes one processor-usage percentage from two raw counter samples and caches it.
	/// </summary>
	public class CPUPerfClass : BASE
	{
		private decimal m_PercentUserTime;
		public decimal PercentUserTime
		{
			get 
			{
				LoadValues();
				if(!Loaded) return 0;
				return m_PercentUserTime; 
			}
		}

		/// <summary>
		/// Previous raw samples. They start at zero, so the first pass computes against zero and
		/// its result is replaced by the second pass.
		/// </summary>
		private ulong u_oldCPU=0;
		private ulong u_oldNano=0;

		private bool LoadValues()
		{
			if(Loaded) return true;
			ulong t, d;
			decimal tt, dd, to, do_;
			ManagementObjectSearcher searcher;
			// Only the processor instance named '0' is sampled.
			ObjectQuery query = new ObjectQuery("SELECT * FROM Win32_PerfRawData_PerfOS_Processor WHERE Name='0'");
			searcher = new ManagementObjectSearcher(m_managementScope, query);

			ManagementObjectCollection queryCollection;
			// Two passes 100 ms apart: the first records a baseline and the second yields the
			// percentage from the differences.
			for(int i=0;i<2;i++)
			{
				queryCollection = searcher.Get();
				foreach (ManagementObject m in queryCollection)
				{
					t = (ulong)m["PercentProcessorTime"];
					d = (ulong)m["TimeStamp_Sys100NS"];

					tt = System.Convert.ToDecimal(t);
					dd = System.Convert.ToDecimal(d);
					to = System.Convert.ToDecimal(u_oldCPU);
					do_ = System.Convert.ToDecimal(u_oldNano);

					// For example, a counter rising by 600000 while the timestamp rises by 1000000
					// gives (1 - 0.6) * 100 = 40; a timestamp that did not advance gives 0 instead
					// of dividing by zero.
					if((dd-do_)>0)
						m_PercentUserTime = 
							(1-((tt-to)/(dd-do_)))*100;
					else
						m_PercentUserTime=0;

					u_oldCPU=t;
					u_oldNano=d;

					m_Loaded=true;
					break;
				}
				if(i==0)
					System.Threading.Thread.Sleep(100);
			}
			// Set even if neither pass returned a row, so the percentage is computed once per
			// instance and later reads return the cached value.
			m_Loaded=true;
			return true;
		}

		public CPUPerfClass(ManagementScope ms) : base(ms)
		{
		}

		private void CPUClass_LoadValues()
		{
			LoadValues();
		}
	}//end class
}
