/*
 * Runs a Windows Forms updater that fetches a file list as XML from a web base, downloads the
 * files it needs into a staging folder beside the executable, then copies them into a destination
 * folder and can start a program. Command-line key=value pairs set the folders and URL. The Load
 * handler checks for another instance, then calls StartTheDownload, which loads the list, compares
 * it with the saved list, downloads, checks for a running program, copies and cleans up, in that
 * order on the UI thread. Each file's progress flags live on the web list's XML nodes, and that
 * list is saved into the staging folder on close so a later run can skip finished work. Cancel and
 * pause are shared flags that the loops poll, while Application.DoEvents keeps the buttons
 * responsive.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using System.IO;
using System.Net;
using XmlMgr;
using Common;

using System.Diagnostics;

namespace DownloadUpdates
{
	public class DownloadUpdate : System.Windows.Forms.Form
	{
		/// <summary>
		/// Name of the list copy saved in the staging folder; CheckForExistingFiles reads its flags
		/// back and the Closing handler rewrites it.
		/// </summary>
		private const string LIST_FILENAME = "WebList.xml";
		/// <summary>
		/// Byte count for each network read in DownloadFile; each read advances the file progress
		/// bar by the bytes actually read.
		/// </summary>
		private const int   BUFFER_SIZE = 1000;

		private Thread		m_MessangerThread = null;

		private ArrayList	m_arlistWebFiles = null;

		/// <summary>
		/// Settings file beside the executable, stamped with the product version in the Load
		/// handler.
		/// </summary>
		XmlMgr.XmlMgr	INIXmlMgr		 = new XmlMgr.XmlMgr();
		/// <summary>
		/// Holds the downloaded list; FileStruct setters write into its nodes, so this document
		/// carries each file's progress and is what gets saved on close.
		/// </summary>
		XmlMgr.XmlMgr	m_WebListXmlMgr  = new XmlMgr.XmlMgr();

		/// <summary>
		/// One list entry. The name and date are copied values, while the two flags read and write
		/// the shared XML node, so a copied struct still updates the list. A flag with no stored
		/// value reads as true, meaning download and copy.
		/// </summary>
		private struct FileStruct
		{
			private DateTime	m_date;
			private string		m_strFileName;

			private XmlMgr.XmlMgr	m_XmlMgr;
			private System.Xml.XmlNode m_XmlNode;

			public DateTime dateTime{ get{ return m_date; } }
			public string	FileName{ get{ return m_strFileName; } }
			
			public bool NeedToDownload				
			{ 
				get{ return m_XmlMgr.GetValue(m_XmlNode, "NeedToDownload", true); }
				set{ m_XmlMgr.SetValue(m_XmlNode, "NeedToDownload", value); }
			}

			public bool NeedToCopyToDestination			
			{ 
				get{ return m_XmlMgr.GetValue(m_XmlNode, "NeedToCopyToDestination", true); }
				set{ m_XmlMgr.SetValue(m_XmlNode, "NeedToCopyToDestination", value); }
			}

			public FileStruct(XmlMgr.XmlMgr xmlMgr, System.Xml.XmlNode xmlNode, DateTime dateTime, string strFileName) 
			{ 
				m_XmlMgr		= xmlMgr;
				m_XmlNode		= xmlNode;
				m_date			= dateTime; 
				m_strFileName	= strFileName;
			}
		}

		/// <summary>
		/// Polled by the download and copy loops and by StartTheDownload; set by Cancel, Exit, a
		/// declined prompt, or missing required arguments.
		/// </summary>
		bool	m_bCancel = false;
		/// <summary>
		/// While true the download loops sleep in 100 ms steps and pump messages until resumed or
		/// cancelled.
		/// </summary>
		bool	m_bPause  = false;

		string	m_strProductName	    = "Ixmerio Technologies";
		string	m_strDestinationFolder	= "";
		string	m_strWebSiteFileBase	= "";
		/// <summary>
		/// Staging folder: the executable's folder plus the product name plus a backslash, set in
		/// StartTheDownload and empty until then.
		/// </summary>
		string	m_strBaseOutputPath		= "";
		string	m_strLaunchExe			= "";

		private System.Windows.Forms.ProgressBar prgbarTotalDownloads;
		private System.Windows.Forms.ProgressBar prgbarFileDownloadFile;
        private Buttons.Button btnCancel;
        private Buttons.Button btnPause;
		private System.Windows.Forms.CheckBox chbSlowDown;
		private System.Windows.Forms.Label lblDescription;
      private System.Windows.Forms.Label lblDownloadProgress;
      private System.Windows.Forms.Label lblFileProgress;
      private System.Windows.Forms.MainMenu mainMenu1;
      private System.Windows.Forms.MenuItem menuItem1;
      private System.Windows.Forms.MenuItem menuExit;
      private System.Windows.Forms.MenuItem menuItem2;
      private System.Windows.Forms.MenuItem menuAbout;
		
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Each argument is split around '=' into a key matched case-insensitively and a trimmed
		/// value, and unknown keys are ignored. A missing wwwbase or destinationfolder leaves
		/// m_bCancel set, which makes the Load handler close the form without downloading.
		/// </summary>
		public DownloadUpdate( string[] args )
		{
			bool	bTitile = true;
			string  strItem = "";
			string  strData = "";

			InitializeComponent();

			// Extract any call-in params
			for ( int i=0; i<args.Length; i++ )
			{
				strItem = Common.Parser.GetBetween(0, args[i], null, "=").Trim();
				strData = Common.Parser.GetBetween(0, args[i], "=", null).Trim();

			
				switch( strItem.ToLower() )
				{
					case "productnamedesc"   : m_strProductName		 = strData; break;
					case "destinationfolder" : m_strDestinationFolder = strData; break;
					case "wwwbase"			 : m_strWebSiteFileBase  = strData; break;
					case "launchexe"		 : m_strLaunchExe		 = strData; break;
					case "title"			 : this.Text			 = strData; bTitile = false; break;
					default : break;
				}
			}

			// Check to see if required params exist

			if ( m_strWebSiteFileBase.Length==0 || m_strDestinationFolder.Length==0 )
				m_bCancel = true;
			else
			{
				// Fix destination params

				if ( !m_strDestinationFolder.EndsWith("\\") )
					m_strDestinationFolder += "\\";

				// Fix website params
				if ( !m_strWebSiteFileBase.EndsWith("/") )
					m_strWebSiteFileBase += "/";

			
				// A title argument overrides the default 'Updating' caption.
				if ( bTitile )
					this.Text = "Updating " + m_strProductName;
			}
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DownloadUpdate));
			this.prgbarTotalDownloads = new System.Windows.Forms.ProgressBar();
			this.prgbarFileDownloadFile = new System.Windows.Forms.ProgressBar();
			this.btnCancel = new Buttons.Button();
			this.btnPause = new Buttons.Button();
			this.lblDownloadProgress = new System.Windows.Forms.Label();
			this.lblFileProgress = new System.Windows.Forms.Label();
			this.chbSlowDown = new System.Windows.Forms.CheckBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// prgbarTotalDownloads
			// 
			this.prgbarTotalDownloads.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.prgbarTotalDownloads.Location = new System.Drawing.Point(8, 24);
			this.prgbarTotalDownloads.Name = "prgbarTotalDownloads";
			this.prgbarTotalDownloads.Size = new System.Drawing.Size(426, 24);
			this.prgbarTotalDownloads.TabIndex = 0;
			// 
			// prgbarFileDownloadFile
			// 
			this.prgbarFileDownloadFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.prgbarFileDownloadFile.Location = new System.Drawing.Point(8, 72);
			this.prgbarFileDownloadFile.Name = "prgbarFileDownloadFile";
			this.prgbarFileDownloadFile.Size = new System.Drawing.Size(426, 24);
			this.prgbarFileDownloadFile.TabIndex = 1;
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(352, 104);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(85, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 2;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnPause
			// 
			this.btnPause.BackColor = System.Drawing.Color.Transparent;
			this.btnPause.Enabled = false;
			this.btnPause.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnPause.Location = new System.Drawing.Point(256, 104);
			this.btnPause.Name = "btnPause";
			this.btnPause.Selectable = true;
			this.btnPause.Size = new System.Drawing.Size(85, 28);
			this.btnPause.State = Buttons.enButtonState.Normal;
			this.btnPause.TabIndex = 3;
			this.btnPause.text = "Pause";
			this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
			// 
			// lblDownloadProgress
			// 
			this.lblDownloadProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDownloadProgress.Location = new System.Drawing.Point(296, 8);
			this.lblDownloadProgress.Name = "lblDownloadProgress";
			this.lblDownloadProgress.Size = new System.Drawing.Size(138, 16);
			this.lblDownloadProgress.TabIndex = 4;
			this.lblDownloadProgress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblFileProgress
			// 
			this.lblFileProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblFileProgress.Location = new System.Drawing.Point(8, 56);
			this.lblFileProgress.Name = "lblFileProgress";
			this.lblFileProgress.Size = new System.Drawing.Size(426, 16);
			this.lblFileProgress.TabIndex = 7;
			this.lblFileProgress.Text = "Currently downloading:";
			// 
			// chbSlowDown
			// 
			this.chbSlowDown.Location = new System.Drawing.Point(8, 104);
			this.chbSlowDown.Name = "chbSlowDown";
			this.chbSlowDown.Size = new System.Drawing.Size(112, 16);
			this.chbSlowDown.TabIndex = 10;
			this.chbSlowDown.Text = "Slow Down ";
			this.chbSlowDown.Visible = false;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(8, 8);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(288, 16);
			this.lblDescription.TabIndex = 11;
			this.lblDescription.Text = "Downloading \' \' Updates";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem1,
																					  this.menuItem2});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuExit});
			this.menuItem1.Text = "File";
			// 
			// menuExit
			// 
			this.menuExit.Index = 0;
			this.menuExit.Text = "Exit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 1;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuAbout});
			this.menuItem2.Text = "Help";
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 0;
			this.menuAbout.Text = "About";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// DownloadUpdate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(442, 139);
			this.Controls.Add(this.lblDescription);
			this.Controls.Add(this.chbSlowDown);
			this.Controls.Add(this.lblFileProgress);
			this.Controls.Add(this.lblDownloadProgress);
			this.Controls.Add(this.btnPause);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.prgbarFileDownloadFile);
			this.Controls.Add(this.prgbarTotalDownloads);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(1000, 191);
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(448, 191);
			this.Name = "DownloadUpdate";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Download Updates";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DownloadUpdate_Closing);
			this.Load += new System.EventHandler(this.DownloadUpdate_Load);
			this.ResumeLayout(false);

		}
		
		/// <summary>
		/// Windows Forms needs the UI thread to run as STA.
		/// </summary>
		[STAThread]
		static void Main( string [] args )
		{
			Application.Run(new DownloadUpdate(args));
		}

		/// <summary>
		/// Leaves only a Close button after a failed or cancelled step.
		/// </summary>
		private void DisplayProblem()
		{
			this.btnPause.Visible	= false;
			this.btnCancel.text		= "Close";
		}

		/// <summary>
		/// When a launch program is set and already running, shows a modal window whose Cancel
		/// result is copied into m_bCancel. It returns true in every case, so callers must check
		/// m_bCancel afterwards.
		/// </summary>
		private bool CheckForLoadedExe()
		{
			if ( m_strLaunchExe == null || m_strLaunchExe.Length==0 )
				return true;
			
			CloseAppWindow closeAppWindow = new CloseAppWindow();

			if( closeAppWindow.AppIsRunning( m_strLaunchExe ))
			{
				closeAppWindow.ShowDialog(this);
				m_bCancel = closeAppWindow.Cancel;
			}
			closeAppWindow.Dispose();

			return true;
		}

		/// <summary>
		/// Starts the configured program after a finished install, or tells the user the path does
		/// not exist.
		/// </summary>
		private void LaunchExe()
		{
			if ( m_strLaunchExe == null || m_strLaunchExe.Length==0 )
				return;

			if ( !File.Exists(m_strLaunchExe) )
				MessageBox.Show(this, "Could not lauch file '" + m_strLaunchExe + "' becuase it does not exist.", "Problem launching file", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				Process.Start( m_strLaunchExe );
		}

		/// <summary>
		/// Removes the staging subfolders but keeps files at the staging root, such as the saved
		/// list.
		/// </summary>
		private void CleanUpAndMarkedAsFinished()
		{
			ClearOutSubDir(m_strBaseOutputPath);

			this.prgbarFileDownloadFile.Value = 0;
			this.lblDescription.Text	= "Finshed installing.";
			this.lblFileProgress.Text	= "Currently installing: ";

			this.btnPause.Visible	= false;
			this.btnCancel.text		= "Finished";
		}

		/// <summary>
		/// Resolves both paths and tests a case-insensitive prefix match against the folder plus a
		/// trailing separator, so C:\out\a.dll matches C:\out but C:\outside\a.dll does not. '..'
		/// segments are resolved first, and any path error gives false.
		/// </summary>
		private static bool IsPathInFolder( string strFolder, string strPath )
		{
			try
			{
				string strFullFolder = Path.GetFullPath(strFolder);
				if ( !strFullFolder.EndsWith(Path.DirectorySeparatorChar.ToString()) )
					strFullFolder += "\\";

				return Path.GetFullPath(strPath).StartsWith(strFullFolder, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Deletes every subdirectory recursively but no files directly in the given folder; a null
		/// or empty path does nothing.
		/// </summary>
		public static void ClearOutSubDir( string strDirectoryPath )
		{
			if( strDirectoryPath == null || strDirectoryPath.Length == 0 )
				return;

			string [] dirs = Directory.GetDirectories(strDirectoryPath);

			for ( int i=0; i<dirs.Length; i++ )
				Directory.Delete(dirs[i], true);
		}

		/// <summary>
		/// Moves each staged file that is flagged for copying into the destination folder,
		/// returning false only when the user aborts or the update is cancelled.
		/// </summary>
		private bool CopyFilesToDestination()
		{
			int i=0;
			int iTotalFiles = 0;
			int iCurrentFilesCopied=0;
			int iRetry = 3;

			// Calc total files to copy
			for ( i=0; i<m_arlistWebFiles.Count; i++ )
				if ( ((FileStruct)m_arlistWebFiles[i]).NeedToCopyToDestination )
					iTotalFiles++;
			
			// Set up the progress bar
			this.lblDescription.Text      = "Installing " + m_strProductName + " Updates.";
			this.prgbarTotalDownloads.Value   = 0;
			this.prgbarTotalDownloads.Minimum = 0;
			this.prgbarTotalDownloads.Maximum = iTotalFiles;
			
			iRetry = 3;
			for ( i=0; i<m_arlistWebFiles.Count; i++ )
			{
				this.lblDownloadProgress.Text = iCurrentFilesCopied.ToString() + " of " + iTotalFiles.ToString() + " total.";

				FileStruct fileStruct = (FileStruct)m_arlistWebFiles[i];
			
				// Check to see if the files have been downloaded
				if ( fileStruct.NeedToCopyToDestination )
				{
					// Names are relative list paths with any '.Remove.dll' text dropped, e.g.
					// 'bin\a.dll.Remove.dll' becomes 'bin\a.dll'. Here strSource is in the
					// destination folder and strDestination in staging, and the copy below runs
					// from staging into the destination folder.
					string strSource		= m_strDestinationFolder + fileStruct.FileName.Replace(".Remove.dll", "");
					string strDestination	= m_strBaseOutputPath    + fileStruct.FileName.Replace(".Remove.dll", "");

					// Entries that would escape either folder are skipped without being counted.
					if ( !IsPathInFolder(m_strDestinationFolder, strSource) || !IsPathInFolder(m_strBaseOutputPath, strDestination) )
						continue;
				
					// Show the current file being copied.
					this.lblFileProgress.Text = "Currently installing: " + Common.Common.JustFilename(strSource, true);

					Common.Common.CreateDirectory(strSource);
			
					// If the user declines the read-only prompt, the copy is skipped but the file
					// still counts as installed.
					try
					{
						// Skip the copy if the user won't overwrite a read only file
						if ( CheckFileForReadOnly(strSource) )
						{
							// Slow down copying
							if( chbSlowDown.Checked )
								Thread.Sleep(100);
						
							// Sanity check before I delete it
							if( !System.IO.File.Exists(strDestination) || fileStruct.NeedToDownload )
								continue;

							// Copy and delete the file					
							System.IO.File.Copy(strDestination, strSource, true);
							// The staged copy is removed only after the copy succeeds. An entry
							// still flagged for download, or with no staged file, was skipped
							// uncounted by the continue above.
							System.IO.File.Delete(strDestination);		

							// Clearing the flag on the shared node stops a later run from copying
							// this file again.
							fileStruct.NeedToCopyToDestination = false;
						}

						iCurrentFilesCopied++;
						iRetry = 3;
					}
					catch(Exception e)
					{
						// A failed copy waits 5 s and silently retries the same index. Starting
						// from 3, the checks see 3, 2 and 1, so only the fourth failure in a row
						// prompts; a success resets the count.
						if( iRetry-- <= 0 )
						{
							// Keeps the entry pending so the saved list retries it on the next
							// run.
							fileStruct.NeedToCopyToDestination = true;

							DialogResult dlgResult = MessageBox.Show(this, "Had a problem copying " +
								"an updated file to the below destination.  Ensure that the file is " +
								"not in use.\r\n\r\n" +
								"File: '" + strSource + "'\r\n\r\n" + "Exception:\r\n " + e.ToString() + "", 
								"Problem copying file.", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Warning);
					
							// Retry repeats this index, and because the counter is now below zero
							// any further failure prompts at once. Ignore moves on without
							// counting the file.
							if ( dlgResult == DialogResult.Retry )
								i--;
							else if ( dlgResult == DialogResult.Abort )
							{
								// Abort stops the loop and makes the method return false.
								m_bCancel = true;
								break;
							}
						}
						else
						{
							Thread.Sleep(5000);
							i--;
						}
					}
				}
				this.prgbarTotalDownloads.Value = iCurrentFilesCopied;
			}
			
			this.lblDownloadProgress.Text = iCurrentFilesCopied.ToString() + " of " + iTotalFiles.ToString() + " total.";
			
			return !m_bCancel;
		}

		private bool CheckFileForReadOnly( string strFileName )
		{
			// Check to see if file exists and is read only
			if ( File.Exists(strFileName) )
			{
				FileAttributes attributes	= File.GetAttributes(strFileName);

				if( (FileAttributes.ReadOnly & attributes) == FileAttributes.ReadOnly )
				{
					if ( DialogResult.Yes != MessageBox.Show(this, "The file '" + strFileName + "' is mark as read only. \r\n\r\nWould you like to proceed anyways?", "File marked as read only", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning) )
						return false;
					
					File.SetAttributes(strFileName, FileAttributes.Normal);
				}
			}

			return true;
		}

		/// <summary>
		/// Compares the web list with the list saved by an earlier run, matching entries by both
		/// name and date.
		/// </summary>
		private void CheckForExistingFiles()
		{
			XmlMgr.XmlMgr   localXmlMgr = new XmlMgr.XmlMgr();
			localXmlMgr.OpenXmlFile(m_strBaseOutputPath + LIST_FILENAME);

			ArrayList		localArrayList	= LoadFiles(localXmlMgr);
			
			for ( int i=0; i<m_arlistWebFiles.Count; i++ )
			{
				FileStruct webFileStruct;
				FileStruct localFileStruct;

				webFileStruct = (FileStruct)m_arlistWebFiles[i];

				for ( int j=0; j<localArrayList.Count; j++ )
				{
					localFileStruct = (FileStruct)localArrayList[j];
				
					if ( webFileStruct.FileName == localFileStruct.FileName &&
						 webFileStruct.dateTime == localFileStruct.dateTime )
					{						
						// Fully installed before and present in the destination folder: nothing to
						// do.
						if ( !localFileStruct.NeedToDownload && !localFileStruct.NeedToCopyToDestination &&
							  File.Exists(m_strDestinationFolder + webFileStruct.FileName.Replace(".Remove.dll", "")) )
						{
							webFileStruct.NeedToDownload              = false;
							webFileStruct.NeedToCopyToDestination     = false;
						}
						else if ( !localFileStruct.NeedToDownload &&  localFileStruct.NeedToCopyToDestination &&
								   File.Exists(m_strBaseOutputPath + localFileStruct.FileName.Replace(".Remove.dll", "")) )
						{
							// Downloaded but not yet copied and still in staging: skip the
							// download and copy only. Any other match keeps the web list's flags.
							webFileStruct.NeedToDownload              = false;
							webFileStruct.NeedToCopyToDestination     = true;
						}
						// Only the first matching local entry is used.
						break;
					}
				}
			}
		}

		/// <summary>
		/// Downloads every entry flagged for download, stopping early on cancel. Failed downloads
		/// stay flagged, and the method returns false only on cancel.
		/// </summary>
		private bool DownloadWebFiles()
		{
			int i=0;
			int iTotalFiles = 0;
			int iDownloadedFiles=0;
			
			// Calc total files to download
			for ( i=0; i<m_arlistWebFiles.Count; i++ )
				if ( ((FileStruct)m_arlistWebFiles[i]).NeedToDownload )
					iTotalFiles++;
			
			// Set up the progress bar
			this.lblDescription.Text      = "Downloading " + m_strProductName + " Updates.";
			this.prgbarTotalDownloads.Value   = 0;
			this.prgbarTotalDownloads.Minimum = 0;
			this.prgbarTotalDownloads.Maximum = iTotalFiles;
			
			for ( i=0; i<m_arlistWebFiles.Count && !m_bCancel; i++ )
			{
				this.lblDownloadProgress.Text = iDownloadedFiles.ToString() + " of " + iTotalFiles.ToString() + " total.";

				FileStruct fileStruct = (FileStruct)m_arlistWebFiles[i];

				// Pausing waits here before each file, pumping messages so the Resume and Cancel
				// clicks are handled.
				while( m_bPause && !m_bCancel )
				{
					System.Threading.Thread.Sleep(100);
					Application.DoEvents();
				}

				// Check to see if the files have been downloaded
				if ( fileStruct.NeedToDownload )
				{					
					// Download the file
					if ( DownloadFile(fileStruct.FileName) )
					{
						// Written to the XML node, so the saved list records the finished
						// download.
						fileStruct.NeedToDownload = false;

						iDownloadedFiles++;
						prgbarTotalDownloads.Value = iDownloadedFiles;
					}
				}
			}

			this.lblDownloadProgress.Text = iDownloadedFiles.ToString() + " of " + iTotalFiles.ToString() + " total.";
			prgbarFileDownloadFile.Value = 0;
			this.lblFileProgress.Text = "";

			return !m_bCancel;
		}
		
		/// <summary>
		/// Streams one file from the web base into staging, returning true only when the stream
		/// ended with no error and no cancel.
		/// </summary>
		private bool DownloadFile( string strFileName )
		{
			Stream		strNetworkStream	= null;

			int			iBytesSize		= 0;
			bool		bSucess			= true;
			
			string		strOutputFile	= "";
			string		strWebFile		= "";
			Stream		strStreamWriter	= null;
			
			byte[]		byteBuffer = new byte[BUFFER_SIZE];
			
			try
			{
				// The URL keeps the full name with backslashes turned into slashes; the local name
				// drops '.Remove.dll'.
				strWebFile    = m_strWebSiteFileBase + strFileName.Replace("\\", "/");
				strOutputFile = m_strBaseOutputPath + strFileName.Replace(".Remove.dll","");

				// The throw lands in the catch below, so a path outside staging is handled like a
				// failed download.
				if ( !IsPathInFolder(m_strBaseOutputPath, strOutputFile) )
					throw new IOException("The file path lies outside the output folder.");

				this.lblFileProgress.Text = "Downloading file: " + Common.Common.JustFilename(strOutputFile, true);
				
				// Make sure the directory exists, copy the network stream to the local stream
				Common.Common.CreateDirectory(strOutputFile);

				WebRequest	webRequestObj  = WebRequest.Create(strWebFile);
				WebResponse webResponseObj = webRequestObj.GetResponse();
				
				// FileMode.Create truncates any earlier partial copy.
				strStreamWriter    = new FileStream(strOutputFile, FileMode.Create);
				strNetworkStream   = webResponseObj.GetResponseStream();
				
				this.prgbarFileDownloadFile.Value = 0;
				this.prgbarFileDownloadFile.Minimum = 0;
				this.prgbarFileDownloadFile.Maximum = (int)webResponseObj.ContentLength;
				
				// Read returns 0 at end of stream, which ends the loop. A cancel also ends it,
				// leaving a partial file that the return value marks as failed.
				while ( !m_bCancel && (iBytesSize = strNetworkStream.Read(byteBuffer, 0, BUFFER_SIZE)) > 0 )
				{
					this.prgbarFileDownloadFile.Value = this.prgbarFileDownloadFile.Value + iBytesSize;

					strStreamWriter.Write(byteBuffer, 0, iBytesSize);

					if( chbSlowDown.Checked )
						Thread.Sleep(100);

					while( m_bPause && !m_bCancel )
					{
						Thread.Sleep(100);
						Application.DoEvents();
					}
                    
                    // Pumps messages after each chunk so Pause and Cancel clicks reach their
                    // handlers on this UI thread.
                    Application.DoEvents();
				}
			}
			catch (Exception )
			{
				// Answering No cancels the whole update; either answer marks this file as failed.
				if ( DialogResult.No == MessageBox.Show(this, "Had a problem " +
					         "downloading the file '" + Common.Common.JustFilename(strOutputFile, true) +"' " +
							 "would you like to continue?", 
							 "Problem downloading", MessageBoxButtons.YesNo, MessageBoxIcon.Information) )
					m_bCancel = true;

				bSucess = false;
			}
			
			if( strStreamWriter != null )
				strStreamWriter.Close();

			if( strNetworkStream != null )
				strNetworkStream.Close();

			if ( m_bCancel )
				bSucess = false;

			return bSucess;
		}

		/// <summary>
		/// Fetches the web base page and parses it as the file list. If the fetch or the parse
		/// fails, it shows an error and returns false without setting arrayList.
		/// </summary>
		private bool LoadWebFiles( ref ArrayList arrayList, ref XmlMgr.XmlMgr xmlMgr )
		{
			string		 strReturnData = "";
			
			byte[]		 byteBuffer = new byte[BUFFER_SIZE];
			
			this.lblDescription.Text = "Connecting to the internet...";

			if ( Common.WebConnection.SatusReturn.Ok != Common.WebConnection.GetWebPage( this.m_strWebSiteFileBase, ref strReturnData))
			{
				this.lblDescription.Text = "Had a problem connecting to the internet.";
				MessageBox.Show(this, "Had a problem connecting to the internet and collecting necessary information. Close this application and try again later.", "Downloading File", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
			}

			try
			{
				// Loads the XML file
				xmlMgr.LoadXmlStr(strReturnData);
			}
			catch (Exception )
			{
				MessageBox.Show(this, "Had a problem loading file. Close this application and try again later. \r\n\r\nIf this persist, please contact Ixmerio Technologies support.", "Loading File", MessageBoxButtons.OK, MessageBoxIcon.Stop);
					return false;
			}

			// Convert the Xml to a FileStructure Array
			arrayList = LoadFiles(xmlMgr);
			return true;
		}

		/// <summary>
		/// Builds a FileStruct for the files/file node and each sibling after it; a missing date
		/// defaults to DateTime.MinValue.
		/// </summary>
		private ArrayList LoadFiles( XmlMgr.XmlMgr xmlMgr )
		{
			string		 strReturnData = "";
			string       strWebSiteBase = "";
			DateTime     dtTemp;
			System.Xml.XmlNode	xmlNode;

			ArrayList arrayList = new ArrayList();

			
			// For later use
			strWebSiteBase = xmlMgr.GetValue("base", "");

			// Cycle through the nodes
			for ( xmlNode = xmlMgr.GetXmlNode("files/file") ; xmlNode != null; xmlNode=xmlNode.NextSibling)
			{
				// Each node element will strore a structure
				dtTemp = Common.Parser.DateTimeParser(xmlMgr.GetValue(xmlNode, "date", DateTime.MinValue.ToString("MM/dd/yyyy")));
				// The base value plus one separator character is cut from the front, e.g. base
				// 'app' turns 'app/bin/a.dll' into 'bin/a.dll'. An empty base still removes one
				// character.
				strReturnData = xmlMgr.GetValue(xmlNode, "filename", "");

				// Strip off the base
				strReturnData = strReturnData.Remove(0, strWebSiteBase.Length + 1);

				// Add the filestruct
				arrayList.Add(new FileStruct(xmlMgr, xmlNode, dtTemp, strReturnData));
			}

			return arrayList;
		}

		/// <summary>
		/// Close raises the Closing handler, which saves the list.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_bCancel = true;
			this.Close();
		}

		/// <summary>
		/// Toggles pause from the custom button's state at click time; the download loops poll
		/// m_bPause.
		/// </summary>
		private void btnPause_Click(object sender, System.EventArgs e)
		{
            if (this.btnPause.State == Buttons.enButtonState.Highlight)
            {
                m_bPause = true;
                this.btnPause.text = "Resume";
            }
            else
            {
                m_bPause = false;
                this.btnPause.text = "Pause";
            }
		}

		/// <summary>
		/// Sets the base path and stamps the settings file. It then closes, hands off to another
		/// running instance, or starts the work.
		/// </summary>
		private void DownloadUpdate_Load(object sender, System.EventArgs e)
		{
			string strPath;

			// Initialize Program paths
			int iIndexOFForwardSlash = Application.ExecutablePath.LastIndexOf(Path.DirectorySeparatorChar);

			// Looks for a window with this title. If the first match is this form, the next window
			// with the same title is taken; a different window means another update is already
			// running.
			IntPtr hWnd = Win32Api.Win32Api.FindWindow(null, this.Text);
			
			Globals.PATH_BasePath	   = Application.ExecutablePath.Substring(0, iIndexOFForwardSlash);
		
			// Get the INI path, ensure it's there
			 strPath = Globals.PATH_BasePath + "\\" + "MidaniaUpdateManager.ini";

			// Creates the settings file when it cannot be opened.
			if ( !INIXmlMgr.OpenXmlFile(strPath) )
				INIXmlMgr.CreateXmlFile(strPath, "INI");

			// The settings are rewritten only when the stored version differs; -1 is the value
			// used when no version is stored.
			if ( INIXmlMgr.GetValue("ProductVersion", -1) != Globals.myProductVersion )
			{
				INIXmlMgr.SetValue("ProductName",    Globals.myProduct);
				INIXmlMgr.SetValue("ProductType",	 Globals.myProductType);
				INIXmlMgr.SetValue("ProductVersion", Globals.myProductVersion);

				INIXmlMgr.SaveXmlFile();
			}

			// Set by the constructor when required arguments were missing.
			if ( m_bCancel )
			{
				this.Close();
				return;
			}

			if ( hWnd!=IntPtr.Zero && hWnd == Handle )
				hWnd=Win32Api.Win32Api.FindWindowEx (IntPtr.Zero, hWnd, null, this.Text);

			if ( hWnd!=IntPtr.Zero && hWnd != Handle )
			{
				MessageBox.Show(this, "Update already in progress.", m_strProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				
				ActiveWindow.SetFormUtil.SetToRestore(hWnd);
				ActiveWindow.SetFormUtil.SetFocus(hWnd);

				this.Close();
			}
			else
				StartTheDownload();
		}

		/// <summary>
		/// Runs the whole update synchronously. Each step must succeed before the next one starts,
		/// and any failure or cancel ends in DisplayProblem.
		/// </summary>
		private void StartTheDownload()
		{
			// Fix destination params

			if ( !m_strDestinationFolder.EndsWith("\\") )
				m_strDestinationFolder += "\\";

			// Fix website params
			if ( !m_strWebSiteFileBase.EndsWith("/") )
				m_strWebSiteFileBase += "/";

			this.btnPause.Enabled = true;
			m_bCancel = false;
			m_bPause = false;

			// Compute the output path
			m_strBaseOutputPath = Common.Common.JustDirectory(Application.ExecutablePath) + "\\" + 
				m_strProductName + "\\";

			// Load up the files
			if( !LoadWebFiles(ref m_arlistWebFiles, ref m_WebListXmlMgr) )
				DisplayProblem();
			else
			{
				// A local list is present, so begin the elimatation process
				if ( File.Exists(m_strBaseOutputPath + LIST_FILENAME) )
					CheckForExistingFiles();

				// The running-program check sits between download and copy, so files are copied
				// only after that check and any cancel it sets.
				if ( DownloadWebFiles() == false)
					DisplayProblem();
				else if ( CheckForLoadedExe() == false)
					DisplayProblem();	
				else if ( m_bCancel )
					DisplayProblem();
				else if ( CopyFilesToDestination() == false )
					DisplayProblem();
				else
				{	
					CleanUpAndMarkedAsFinished();
					LaunchExe();	
				}
			}
		}

		/// <summary>
		/// Saves the web list with its updated flags into staging after success, failure or cancel,
		/// so that the next run's CheckForExistingFiles can skip finished files.
		/// </summary>
		private void DownloadUpdate_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Save the list
			if ( m_WebListXmlMgr != null )
				m_WebListXmlMgr.SaveXmlAsFile( m_strBaseOutputPath + LIST_FILENAME );
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			m_strLaunchExe = @"C:\Program Files\Ixmerio Technologies\Functional Tester\FunctionalTester.exe";
			CheckForLoadedExe();
		}

        private void menuExit_Click(object sender, System.EventArgs e)
        {
            this.m_bCancel = true;
            this.Close();
        }

        private void menuAbout_Click(object sender, System.EventArgs e)
        {
            Aboutfrm dlgAbout = new Aboutfrm();
            dlgAbout.ShowDialog();
            dlgAbout.Dispose();
        }

	}
}
