/*
 * A dialog that waits until no other process runs a given program, and records whether the user
 * gave up. AppIsRunning has to be called before the dialog is shown, because it stores the file
 * name and writes the message that Continue relies on. Continue checks again and closes only once
 * no match is left. Cancel sets the flag and closes.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace DownloadUpdates
{
	/// <summary>
	/// Asks the user to close the running program before the update manager copies the new files
	/// over it. Cancel is true when the user gives up the update.
	/// </summary>
	public class CloseAppWindow : System.Windows.Forms.Form
	{
		private string m_strAppName = "";
		private bool   m_bCancel	= false;

		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.Button btnContinue;
		private System.Windows.Forms.Button btnCancel;

		public bool Cancel { get{ return m_bCancel; } }

		public CloseAppWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// True when a process other than this one runs the given program. A program run by Mono
		/// shows the runtime as its process, so its command line names the .exe.
		/// </summary>
		public bool AppIsRunning( string strExePath )
		{
			m_strAppName = Path.GetFileName(strExePath);
			this.lblMessage.Text = "Please close " + m_strAppName + " so that the updates can be installed, then press Continue.";

			int iCurrentId = Process.GetCurrentProcess().Id;
			foreach ( Process process in Process.GetProcesses() )
			{
				string strName = "";
				// On Linux this file holds the arguments separated by NUL characters, so
				// "mono\0/opt/x/Foo.exe" yields "Foo.exe".
				string strCmdLine = "/proc/" + process.Id + "/cmdline";
				try
				{
					strName = process.ProcessName + ".exe";
					if ( File.Exists(strCmdLine) )
						foreach ( string strArg in File.ReadAllText(strCmdLine).Split('\0') )
							if ( strArg.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) )
							{
								strName = Path.GetFileName(strArg);
								break;
							}
				}
				catch (Exception) { continue; }	// the process ended meanwhile

				// The comparison ignores case, and it skips this process.
				if ( process.Id != iCurrentId && string.Compare(strName, m_strAppName, true) == 0 )
					return true;
			}
			return false;
		}

		private void btnContinue_Click(object sender, System.EventArgs e)
		{
			// The stored name has no directory, so GetFileName returns it unchanged.
			if ( AppIsRunning(m_strAppName) )
				MessageBox.Show(this, m_strAppName + " is still running.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_bCancel = true;
			this.Close();
		}

		private void InitializeComponent()
		{
			this.lblMessage = new System.Windows.Forms.Label();
			this.btnContinue = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Location = new System.Drawing.Point(12, 12);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(320, 44);
			this.lblMessage.TabIndex = 0;
			// 
			// btnContinue
			// 
			this.btnContinue.Location = new System.Drawing.Point(176, 64);
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.Size = new System.Drawing.Size(75, 24);
			this.btnContinue.TabIndex = 1;
			this.btnContinue.Text = "Continue";
			this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(257, 64);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 24);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// CloseAppWindow
			// 
			this.ClientSize = new System.Drawing.Size(344, 98);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnContinue);
			this.Controls.Add(this.lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CloseAppWindow";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Close the running program";
			this.ResumeLayout(false);
		}
	}
}
