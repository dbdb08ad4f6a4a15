/*
 * Starts a program under another account's credentials and checks whether a user name, password
 * and domain can log on, using Win32 calls declared through P/Invoke. Launch fills a STARTUPINFO,
 * calls CreateProcessWithLogonW and wraps the new process id in a Process object.
 * VerifyCredentials calls LogonUser and keeps only the success flag.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace Common 
{
    public class UserAccounts
    {
        const Int32 LOGON_WITH_PROFILE  = 0x00000001;
        const Int32 LOGON_NETCREDENTIALS_ONLY  = 0x00000002;
        const Int32 CREATE_SUSPENDED = 0x00000004;
        const Int32 CREATE_NEW_CONSOLE = 0x00000010;
        const Int32 CREATE_NEW_PROCESS_GROUP = 0x00000200;
        const Int32 CREATE_SEPARATE_WOW_VDM = 0x00000800;
        const Int32 CREATE_UNICODE_ENVIRONMENT = 0x00000400;
        const Int32 CREATE_DEFAULT_ERROR_MODE   = 0x04000000;

        // Class of priority for the process
        const Int32 NORMAL_PRIORITY_CLASS = 0x00000020;
        const Int32 IDLE_PRIORITY_CLASS = 0x00000040;
        const Int32 HIGH_PRIORITY_CLASS = 0x00000080;
        const Int32 REALTIME_PRIORITY_CLASS = 0x00000100;
        const Int32 BELOW_NORMAL_PRIORITY_CLASS = 0x00004000;
        const Int32 ABOVE_NORMAL_PRIORITY_CLASS = 0x00008000;
        // Startup flags
        const Int32 STARTF_USESHOWWINDOW = 0x00000000;
        const Int32 STARTF_USESIZE = 0x00000002;
        const Int32 STARTF_USEPOSITION = 0x00000004;
        const Int32 STARTF_USECOUNTCHARS = 0x00000008;
        const Int32 STARTF_USEFILLATTRIBUTE = 0x00000010;
        const Int32 STARTF_FORCEONFEEDBACK = 0x00000040;
        const Int32 STARTF_FORCEOFFFEEDBACK = 0x00000080;
        const Int32 STARTF_USESTDHANDLES = 0x00000100;
        const Int32 STARTF_USEHOTKEY = 0x00000200;

        /// <summary>
        /// Receives the new process's handles and ids from the native call; default sequential
        /// layout means field order must match the native structure.
        /// </summary>
        internal struct PROCESS_INFORMATION
        {
            internal IntPtr   hProcess;
            internal IntPtr   hThread;
            internal Int32    dwProcessId;
            internal Int32    dwThreadId;
        }

        // Functions for Win32
        [DllImport("advapi32.dll", SetLastError=true, CharSet=CharSet.Auto)]
	internal static extern bool CreateProcessWithLogonW(
		String			lpszUsername,
		String			lpszDomain,
		String			lpszPassword,
		Int32			dwLogonFlags,
		String			applicationName,
		StringBuilder	commandLine,
		Int32			creationFlags,
		IntPtr			environment,
		String			currentDirectory,
		ref STARTUPINFO	sui,
		out PROCESS_INFORMATION processInfo);

	/// <summary>
	/// Field order and types mirror the native STARTUPINFO, and cb must carry its marshalled size
	/// before any call; reordering fields corrupts what the API reads.
	/// </summary>
	internal struct STARTUPINFO
	{
		internal Int32		cb;
		[MarshalAs(UnmanagedType.LPTStr)]
		internal String		lpReserved;
		[MarshalAs(UnmanagedType.LPTStr)]
		internal String		lpDesktop;
		[MarshalAs(UnmanagedType.LPTStr)]
		internal String		lpTitle;
		internal Int32		dwX;
		internal Int32		dwY;
		internal Int32		dwXSize;
		internal Int32		dwYSize;
		internal Int32		dwXCountChars;
		internal Int32		dwYCountChars;
		internal Int32		dwFillAttribute;
		internal Int32		dwFlags;
		internal Int16		wShowWindow;
		internal Int16		cbReserved2;
		internal IntPtr	        lpReserved2;
		internal IntPtr		hStdInput;
		internal IntPtr		hStdOutput;
		internal IntPtr		hStdError;
	}


        [DllImport("advapi32.dll", CharSet=CharSet.Unicode)]
        static extern bool CreateProcessAsUser(
            IntPtr hToken,
            string lpApplicationName,
            StringBuilder lpCommandLine,
            IntPtr lpProcessAttributes,
            IntPtr lpThreadAttributes,
            bool bInheritHandles,
            UInt32 dwCreationFlags,
            IntPtr lpEnvironment,
            string lpCurrentDirectory,
            ref STARTUPINFO lpStartupInfo,
            out PROCESS_INFORMATION lpProcessInformation
        );

        [DllImport("kernel32")]
        static extern bool CloseHandle( IntPtr handle);

        /// <summary>
        /// Logon type 2 asks for an interactive logon, the same kind a user performs at the
        /// console.
        /// </summary>
        private const int LOGON32_LOGON_INTERACTIVE = 2;

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
        static extern bool LogonUser(String lpszUsername, String lpszDomain, String lpszPassword, 
            int dwLogonType, int dwLogonProvider, ref IntPtr phToken);

        /// <summary>
        /// Returns null when the native call fails; because the import sets SetLastError, the
        /// reason can be read with Marshal.GetLastWin32Error right after the call.
        /// </summary>
        public static Process Launch( string Username,string Password,string Domain,string Application,string Arguments)
        {
            bool Ret = false;
            string strUsername = Username;
            string Dom = Domain;
            string strPassword = Password;
            StringBuilder Args = new StringBuilder() ;
            // Passing null as applicationName makes Windows take the executable from the first
            // token of this command line, so an Application path containing spaces needs its own
            // quotes; the StringBuilder gives the API a writable buffer, which the Unicode call
            // may modify.
            Args.Append(Application +" "+ Arguments);
            PROCESS_INFORMATION p;
            p= new PROCESS_INFORMATION();
            STARTUPINFO si;
            si = new STARTUPINFO();
            si.cb=Marshal.SizeOf(si); 
            si.lpTitle = "This is a Command console";

            // With only this flag set, just the dwXCountChars and dwYCountChars fields are used:
            // they size a new console's screen buffer at 50 rows, while a width of 0 is passed as
            // is.
            si.dwFlags = STARTF_USECOUNTCHARS;
            si.dwYCountChars = 50;

            // LOGON_WITH_PROFILE loads the user's profile before the program starts, the creation
            // flags carry only the priority class, and the working directory is fixed to c:\.
            Ret = CreateProcessWithLogonW(
                strUsername,
                Dom,
                strPassword,
                LOGON_WITH_PROFILE,
                null,
                Args,
                NORMAL_PRIORITY_CLASS ,
                System.IntPtr.Zero,
                @"c:\",
                ref si,
                out p);

            if (!Ret) return null;
            // The lookup by id runs while hProcess is still open, and an open handle stops Windows
            // from reusing the id for another process.
            Process process = Win32Api.Win32Api.GetProcessById(p.dwProcessId);
            // The caller owns both handles in PROCESS_INFORMATION, so each non-zero one is closed
            // here to avoid leaking it.
            if (p.hThread != IntPtr.Zero) CloseHandle(p.hThread);
            if (p.hProcess != IntPtr.Zero) CloseHandle(p.hProcess);
            return process;
        }

        public static bool VerifyCredentials(String strUsername, String Password, String Domain)
        {
            bool oReturn = false;
            IntPtr hToken = IntPtr.Zero;

            // Provider 0 selects the default logon provider; the token is only needed to prove the
            // logon worked.
            oReturn = LogonUser(strUsername, Domain, Password, LOGON32_LOGON_INTERACTIVE, 0, ref hToken);
            // A failed logon leaves hToken at zero, so only a real token is closed, and the method
            // returns nothing but the success flag.
            if (hToken != IntPtr.Zero) CloseHandle(hToken);
            return oReturn;
        }
    }
}
