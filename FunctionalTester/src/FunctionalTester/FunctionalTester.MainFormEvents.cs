/*
 * Starts the tester's main window and wires up its startup, shutdown and layout. Main runs the
 * form. Its Load handler creates the shared Globals objects, reads the XML ini file, hooks the
 * tree and list events, and starts the playback and user-input threads. Settings flow from the ini
 * into ProductInformation paths, Globals flags and form bounds in RefreshSettings, and back out
 * through SaveSettings when the form closes. LoadScript takes a script through the shared
 * ScriptMgr and, when needed, an upgrade pass, then refreshes the tree, title and recent-files
 * list. MoveOverlayingForms keeps the image display and report view stacked under the main form on
 * every move and resize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Xml;

using ActiveWindow;
using ElroLor.CalriRen;
using ElroLor.TelnoTro;
using Product;
using Common;
using WebAutomationReferences;
using XmlMgr;

namespace FunctionalTester
{
	public partial class FunctionalTester : System.Windows.Forms.Form
	{
		#region Main
		
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the UI thread. Any exception that
		/// escapes the form's message loop is reported through Globals.ShowError.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			try
			{
				Application.Run(new FunctionalTester(args));
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "Main");
			}
		}

		#endregion Main

	#region Main Form Events

		private void FunctionalTester_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Counts ini open attempts that throw. After five failures the app reports the
				// problem and exits.
				int nTries = 5;

				Globals.g_WebAutomation = this;

				//Force Form to load so Form_Activated is fired, so the zorder of the child forms is order properly.
				this.Visible = true;

				// Must come before the ini filename below, because it sets
				// ProductInformation.PATH_BasePath from the executable's folder.
				LoadInitialSetting();


				// Open the setting ini and set them out to the main form, if the ini file doesn't exist save the default values to create the ini file
				AppMessageFilter myFilter;

				String strSettingsFilename = ProductInformation.PATH_BasePath + "\\FunctionalTester.ini";

				// When OpenXmlFile returns false, the file is created and the loop tries to open
				// it again; only a successful open leaves the loop. Each exception costs one try
				// and waits one second, so a locked file gets about five seconds before the app
				// gives up.
				while(true)
				{
					
					try
					{
						if(!m_MyXmlINIFile.OpenXmlFile(strSettingsFilename))
							m_MyXmlINIFile.CreateXmlFile(strSettingsFilename, "INI");
						else break;
					}
					catch
					{
						nTries -= 1;
						if(nTries <= 0)
						{
							MessageBox.Show("Had a problem loading the ini file '" + strSettingsFilename + "'.", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Error);
							Application.Exit();
							return;
						}

						Thread.Sleep(1000);
					}
				}


				// Read before CheckRegAndExpTime so that call sees whether registration data was
				// already sent. The node is then removed from the ini a few steps later.
				Globals.RegisterValues.bSentRegistryData = m_MyXmlINIFile.GetValue("SentRegistration", false);

				ProductInformation.PATH_ScriptPath = m_MyXmlINIFile.GetValue("Settings/FileLocation/ScriptsPath", ProductInformation.PATH_ScriptPath);
				ProductInformation.PATH_ReportPath = m_MyXmlINIFile.GetValue("Settings/FileLocation/ReportPath", ProductInformation.PATH_ReportPath);
				// Any stored text other than Always or Never, including a misspelled value, falls
				// through to OnlyIfReportViewer.
				String strReportLevel = m_MyXmlINIFile.GetValue("Settings/Report/GenerateReport", Globals.g_ReportGenerateState.ToString());
				if(strReportLevel == Globals.ReportGenerateState.Always.ToString() )
					Globals.g_ReportGenerateState = Globals.ReportGenerateState.Always;
				else if (strReportLevel == Globals.ReportGenerateState.Never.ToString() )
					Globals.g_ReportGenerateState = Globals.ReportGenerateState.Never;
				else
					Globals.g_ReportGenerateState = Globals.ReportGenerateState.OnlyIfReportViewer;

				Globals.CheckRegAndExpTime();

				m_MyXmlINIFile.DeleteXmlNode("SentRegistration");

				RefreshSettings();

				// On a first run the browser is launched by CheckForUserInput instead, which also
				// removes the FirstTimeLoaded flag.
				if(!m_MyXmlINIFile.GetValue("FirstTimeLoaded", false)) LoadMainBrowser();

				tmrRefreshScriptVar.Start();

				// Link up eventhandler for Detailed view
				Globals.g_myDetailedView.SetFunctionAsActive_Event += new WebAutomationReferences.SetFunctionAsActive_EventHandler(this.g_myDetailedView_SetFunctionAsActive_Event);
				Globals.g_myDetailedView.UpdateFunction_Event += new WebAutomationReferences.CustomFormClosed_EventHandler(this.DetailViewUpdate);

				// Link up listview/treeview events
				lstvwParms.DragDrop += new ElroLor.TelnoTro.DragDrop_EventHandler(this.lstvwParms_DragDrop);
				lstvwParms.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(this.lstvwParms_MouseUp);
				lstvwParms.ShowDragBar = false;

				lstvwScriptVariable.DoubleClick += new ElroLor.TelnoTro.DoubleClick_EventHandler(this.lstvwScriptVariable_DoubleClick);
				lstvwScriptVariable.MouseUp += new ElroLor.TelnoTro.MouseUp_EventHandler(this.lstvwScriptVariable_MouseUp);
				lstvwScriptVariable.AfterItemMoved += new ElroLor.TelnoTro.AfterItemMove_EventHandler(this.lstvwScriptVariable_AfterItemMoved);
				lstvwScriptVariable.ShowDragBar = false;

				RecorderTreeView.MouseUp += new ElroLor.CalriRen.MouseUp_EventHandler(this.RecorderTreeView_MouseUp);
				RecorderTreeView.DoubleClick += new ElroLor.CalriRen.DoubleClick_EventHandler(this.RecorderTreeView_DoubleClick);
				RecorderTreeView.DragDrop += new ElroLor.CalriRen.DragDrop_EventHandler(this.RecorderTreeView_DragDrop);
				RecorderTreeView.DragEnter += new ElroLor.CalriRen.DragEnter_EventHandler(this.RecorderTreeView_DragEnter);
				RecorderTreeView.BeforeTreeNodeMove += new ElroLor.CalriRen.BeforeTreeNodeMove_EventHandler(this.RecorderTreeView_BeforeTreeNodeMove);
				RecorderTreeView.BeforeDropMarkMove += new ElroLor.CalriRen.BeforeDropMarkMove_EventHandler(this.RecorderTreeView_BeforeDropMarkMove);
				RecorderTreeView.BeforeTreeNodePreSelect += new ElroLor.CalriRen.BeforeTreeNodePreSelect_EventHandler(this.RecorderTreeView_BeforeTreeNodePreSelect);
				RecorderTreeView.BeforeTreeNodeSelect += new ElroLor.CalriRen.BeforeTreeNodeSelect_EventHandler(this.RecorderTreeView_BeforeTreeNodeSelect);
				RecorderTreeView.AfterTreeNodeRefresh += new ElroLor.CalriRen.AfterTreeNodeRefresh_EventHandler(this.AfterTreeNodeRefresh);
				RecorderTreeView.AfterTreeNodeSelect += new ElroLor.CalriRen.AfterTreeNodeSelect_EventHandler(this.RecorderTreeView_AfterTreeNodeSelect);
				RecorderTreeView.AltVisable = true;
				RecorderTreeView.ShowMarkersColumn = true;
				RecorderTreeView.FullRowSelect = true;

				// Set up Form changing filter
				myFilter = new AppMessageFilter();
				// The filter sees mouse messages for the whole application and routes button down
				// and up to Apps_KeyDown and Apps_KeyUp.
				myFilter.MouseDown += new Mouse_EventHandler(this.Apps_KeyDown);
				myFilter.MouseUp += new Mouse_EventHandler(this.Apps_KeyUp);
				Application.AddMessageFilter(myFilter);


				// Quick Launch File
				if(m_strQuickLaunchFile != null)
				{
					// Loaded before the member table is set up below. A load failure is reported
					// inside LoadScript and startup carries on.
					LoadScript(m_strQuickLaunchFile);
				}

				
				if(!Globals.LoadAllMembers())
				{
					MessageBox.Show("Had a problem loading all the members, this will most likely cause problems running and recording scripts.", "Problem loading all the members", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Member slot 0 is prepared here and released in FunctionalTester_Closing, which
				// prepares it again if the close is cancelled.
				Globals.SetupMemberStruct(Globals.g_MemberArray[0]);

				lstvwParms.ShowDropMarker = false;

				this.Activate();

				try
				{
					// Both threads start only after the form, settings and event wiring are in
					// place.
					m_PlaybackThread = new Thread(new ThreadStart(PlaybackThread));
					m_PlaybackThread.Start();

					m_CheckForUserInputThread = new Thread(new ThreadStart(CheckForUserInputThread));
					m_CheckForUserInputThread.Start();
				}
				catch(Exception ex)
				{
					Globals.ShowError(ex, "FunctionalTester_Load " + "Thread Loading");
				}

				
				CheckForAndUpdate();

				// Check the command line params
				if(m_Arguments["r"] != null)
				{
					// With the r argument the script is played at once; without a quick-launch
					// file, a close is requested before the play call.
					if(m_strQuickLaunchFile == null)
						this.Close();
					btnPlay_Click(null, null);
				}
				// Drops onto the tree are accepted only once loading has finished.
				RecorderTreeView.AllowDrop = true;

			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "FunctionalTester_Load");
			}
		}

		private void SetButtonsToDefualts()
		{
			// Each button gets its own Image from a fresh resource stream, so the three
			// backgrounds are separate objects; the play picture then gets the play image.
			string strImagePath = "FunctionalTester.Images.Button.gif";
			this.picRecordButton.Top = 3;
			this.picPlayButton.Top = 3;
			this.picStopButton.Top = 3;
			this.btnRecord.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(strImagePath), true);
			this.btnPlay.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(strImagePath), true);
			this.btnStop.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(strImagePath), true);

			strImagePath = "FunctionalTester.Images.PlayButton.gif";
			this.picPlayButton.Image = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(strImagePath), true);
		}

		private void CheckForAndUpdate()
		{
			// A pending update already recorded in the ini skips the check entirely.
			NewVersionAvailable = m_MyXmlINIFile.GetValue("NewVersionAvail", false);
			if(!NewVersionAvailable)
			{
				// With no stored date, the year-one default makes the day difference huge, so the
				// first run always checks.
				DateTime dtLastDate = m_MyXmlINIFile.GetValue("LastUpdateCheck", new DateTime(1,1,1));
				int nDateDiff;

				int nValue = m_MyXmlINIFile.GetValue("CheckUpdateEveryXDays", 1);
				// Example: a last check 3 days ago with a 1-day interval gives 3 >= 1, so it
				// checks. A clock moved back gives a negative difference, which also forces a
				// check.
				nDateDiff = (DateTime.Now - dtLastDate).Days;
				if(   nDateDiff < 0		// if the days is negatve the current date was before the date the last update was checked
					|| nDateDiff >= nValue )
				{
					bool bNewVersionAvailable = false;
					if(m_downloadForm == null)
						m_downloadForm = new DownloadForm();

					// The date and interval are written only when the query itself succeeds, so a
					// failed query is tried again on the next start. The ini is saved here only in
					// auto-play mode; otherwise SaveSettings writes it when the form closes.
					if(m_downloadForm.NewVersionAvailable(ref bNewVersionAvailable))
					{
						m_MyXmlINIFile.SetValue("LastUpdateCheck", DateTime.Now);
						m_MyXmlINIFile.SetValue("CheckUpdateEveryXDays", nValue);
						NewVersionAvailable = bNewVersionAvailable;
						if(m_bAutoPlay)
							m_MyXmlINIFile.SaveXmlFile();
					}
				}
			}
		}

		private void LoadMainBrowser()
		{
			Globals.g_GlobalRefs.g_BrowserMgr.LaunchABrowser();
			// Places the browser window flush against the main form's right edge, aligned with its
			// top.
			ActiveWindow.SetFormUtil.MoveFormTo(Globals.g_GlobalRefs.g_BrowserMgr.HWND, new Point(this.Location.X + this.Width, this.Location.Y));
		}

		private void CheckForUserInputThread()
		{
			try
			{
				// A false result means registration is required but unsent, so the application is
				// shut down from this thread.
				if(!CheckForUserInput())
				{
					Close();
					Application.Exit();
				}
				
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "CheckForUserInputThread");
			}
		}

		private bool CheckForUserInput()
		{
			string strResult;
			
			try
			{
				// The first-run flag is removed and saved before the browser opens, so the welcome
				// page is shown once even if the steps below fail.
				if(m_MyXmlINIFile.GetValue("FirstTimeLoaded", false))
				{
					strResult = "";
					m_MyXmlINIFile.DeleteXmlNode("FirstTimeLoaded");
					m_MyXmlINIFile.SaveXmlFile();

					strResult = ProductInformation.CreateRequestURL("JustInstalled");

					LoadMainBrowser();
					try
					{
						// Falls back to the default browser when starting iexplore throws.
						System.Diagnostics.Process.Start("iexplore", strResult);
					}
					catch
					{
						Common.Common.LoachDefaultBrowser(strResult);
					}
				}
				
				// An expired registration shows the expired window and skips the registration
				// prompt below.
				if(Globals.RegisterValues.bExpired)
					ShowExpiredWindow();
				else if(		Globals.RegisterValues.bRemindMeLater == false
							&& !Globals.RegisterValues.bSentRegistryData 
							&& Globals.RegisterValues.nTotalUsage > 3	)
				{
					// Example: with no reminder opt-out and nothing sent, usage 4 shows the
					// user-info dialog and carries on. Usage of 7 or more with data still unsent
					// after the dialog returns false and closes the app.
					menuUserInfo_Click(null, null);
					if(!Globals.RegisterValues.bSentRegistryData && Globals.RegisterValues.nTotalUsage >= 7) 
						return false;
				}
			}
			catch(Exception ex)
			{
				Globals.ShowError(ex, "CheckForUserInput");
			}
			return true;
		}

		#endregion Main Form Events

		#region Load Settings

		///
		/// Load the initial global settings of the form, only to be done once on load
		/// 
		private void LoadInitialSetting()
		{
			// Creates the shared managers in Globals. The tree-view manager is bound to this
			// form's tree and two lists, so it must exist before any script loads.
			Globals.g_GlobalRefs = new WebAutomationReferences.GlobalRefs();
			Globals.g_GlobalRefs.g_BrowserMgr = new WebAutomationReferences.BrowserMgr();
			Globals.g_GlobalRefs.g_ScriptMgr = new WebAutomationReferences.ScriptMgr();

			Globals.g_ScriptPlaybackMgr = new ScriptPlaybackMgr.ScriptPlaybackMgr();
			Globals.g_RecordMgr = new RecordMgr.RecordMgr();

			Globals.g_TreeViewMgr = new TreeViewMgr.TreeViewMgr(RecorderTreeView, lstvwParms, lstvwScriptVariable);
			Globals.g_ReportView = new ReportList();
			Globals.g_FunctionalTester = this;
			Globals.g_ImageDisplay = new ImageDisplay();
			Globals.g_myDetailedView = new DetailedView();

			// sets the parent for these forms the the main form
			Globals.g_ImageDisplay.Owner = null;
			// Both child forms are owned by the main form, so they stay above it and minimize with
			// it.
			Globals.g_ImageDisplay.Owner = this;
			Globals.g_ReportView.Owner = null;
			Globals.g_ReportView.Owner = this;

			ElroLortyles.ElroLortyles.SetVisualDefaults(RecorderTreeView);
			ElroLortyles.ElroLortyles.SetVisualDefaults(lstvwParms);
			ElroLortyles.ElroLortyles.SetVisualDefaults(lstvwScriptVariable);

			// The base path is the executable's folder. For C:\Tools\FT.exe the last separator is
			// at index 8, giving C:\Tools.
			int nFindStr = System.Reflection.Assembly.GetExecutingAssembly().Location.LastIndexOfAny(new char[] {'\\', '/'});
			ProductInformation.PATH_BasePath = System.Reflection.Assembly.GetExecutingAssembly().Location.Substring(0, nFindStr);

			// The script, report, backup and type folders all derive from the base path; the ini
			// can later override the script and report paths in Load.
			ProductInformation.PATH_ScriptPath = ProductInformation.PATH_BasePath + "\\Scripts\\";
			ProductInformation.PATH_ReportPath = ProductInformation.PATH_BasePath + "\\Reports\\";
			ProductInformation.PATH_BackupPath = ProductInformation.PATH_ScriptPath + "BackUp\\";
			ProductInformation.PATH_ExposedDLLPath = ProductInformation.PATH_BasePath + "\\";
			ProductInformation.PATH_TypesDLLPath = ProductInformation.PATH_BasePath + "\\Types\\";

			Globals.LoadAllTypes();
		}

		///
		/// Load (or Reload) the settings of the current form
		/// 
		private void RefreshSettings()
		{
			XmlNode objNode;
			string strTemp = "";
			Rectangle myRect;
			// Starts from the current size, seeded with position 10,10, before the ini lookup.
			// Negative coordinates are reset to 10 so the main form can't open past the top or
			// left edge; the two child forms get no such clamp.
			myRect = this.Bounds;

			// set default location
			myRect.X = 10;
			myRect.Y = 10;

			m_MyXmlINIFile.GetFormValue("FormLocation/MainForm", ref myRect);
			if(myRect.X < 0) myRect.X = 10;
			if(myRect.Y < 0) myRect.Y = 10;
			this.Bounds = myRect;

			myRect = Globals.g_ImageDisplay.Bounds;
			m_MyXmlINIFile.GetFormValue("FormLocation/ImageDisplay", ref myRect);
			Globals.g_ImageDisplay.Bounds = myRect;

			myRect = Globals.g_ReportView.Bounds;
			m_MyXmlINIFile.GetFormValue("FormLocation/ReportView", ref myRect);
			Globals.g_ReportView.Bounds = myRect;

			ShowNoPopUpMessage = m_MyXmlINIFile.GetValue("ShowNoPopUpMessage", ShowNoPopUpMessage);

			if(m_MyXmlINIFile.GetValue("Admin", false)	== true)
				ShowAdminTools(true);
			
			// Both child windows stay hidden in auto-play mode, whatever the ini says.
			if(m_MyXmlINIFile.GetValue("ImageDisplayVisable", true) == true && m_bAutoPlay == false)
				Globals.g_ImageDisplay.Show();
			if(m_MyXmlINIFile.GetValue("ReportViewVisable", true) == true && m_bAutoPlay == false)
				Globals.g_ReportView.Show();

			int nRecentFileCount = m_MyXmlINIFile.GetValue("TotalRecentFiles", 4);


			int i = 0;
			// The array length comes from TotalRecentFiles, default 4. Slots the ini does not fill
			// stay null.
			m_strarRecentFiles = new string[nRecentFileCount];

			// Entries are read from the last index down, and each AddRecentFile puts its file on
			// top, so the ini's first entry ends up first again. The loop stops at the first index
			// with no node, and stored paths that no longer exist are skipped.
			i = nRecentFileCount - 1;
			while(true)
			{
				objNode = m_MyXmlINIFile.GetNthNode_XmlNode("RecentFiles", "RecentFile", i);

				if(objNode == null)
					break;
				
				strTemp = m_MyXmlINIFile.GetValue(objNode, (string)null);
				if(strTemp != null && strTemp.Length != 0 && File.Exists(strTemp))
					AddRecentFile(strTemp);
				
				i--;
			}


			// Stamps the ini with product name, type and version 2.27 whenever the stored version
			// differs, including when it is missing and reads as -1.
			if(m_MyXmlINIFile.GetValue("ProductInfo/ProductVersion", -1) != 2.27)
			{
				m_MyXmlINIFile.SetValue("ProductInfo/ProductName", "FunctionalTester");
				m_MyXmlINIFile.SetValue("ProductInfo/ProductType", (int)-1);
				m_MyXmlINIFile.SetValue("ProductInfo/ProductVersion", 2.27);
				m_MyXmlINIFile.SaveXmlFile();

			}

			Globals.g_ReportView.AutoLaunch = m_MyXmlINIFile.GetValue("AutoLaunch_ReportViewer", Globals.g_ReportView.AutoLaunch);

			// Repositions the child windows after the bounds read above have moved the main form.
			MoveOverlayingForms();
		}

		/// <summary>
		/// Saves the settings set for form, so they can be reload later
		/// </summary>
		private void SaveSettings()
		{
			string strNode;
			m_MyXmlINIFile.SetValue("ShowNoPopUpMessage", ShowNoPopUpMessage);
			// Bounds are stored only when X and Y are both above zero, so a form at or past the
			// screen edge keeps its previously saved position.
			if(this.Bounds.X > 0 && this.Bounds.Y > 0)
				m_MyXmlINIFile.SetFormValue("FormLocation/MainForm", this.Bounds);

			if(Globals.g_ImageDisplay.Bounds.X > 0 && Globals.g_ImageDisplay.Bounds.Y > 0)
				m_MyXmlINIFile.SetFormValue("FormLocation/ImageDisplay", Globals.g_ImageDisplay.Bounds);

			if(Globals.g_ReportView.Bounds.X > 0 && Globals.g_ReportView.Bounds.Y > 0)
				m_MyXmlINIFile.SetFormValue("FormLocation/ReportView", Globals.g_ReportView.Bounds);

			// The RecentFiles node is rebuilt from scratch in array order, which is the order
			// RefreshSettings restores.
			m_MyXmlINIFile.DeleteXmlNode("RecentFiles");
			for(int i=0; i<m_strarRecentFiles.Length; i++)
			{
				strNode = m_MyXmlINIFile.CreateNewXmlNode_XPath("RecentFiles", "RecentFile");
				m_MyXmlINIFile.SetValue(strNode, m_strarRecentFiles[i]);
			}

			m_MyXmlINIFile.SetValue("ImageDisplayVisable", Globals.g_ImageDisplay.Visible);
			m_MyXmlINIFile.SetValue("ReportViewVisable", Globals.g_ReportView.Visible);
			m_MyXmlINIFile.SetValue("AutoLaunch_ReportViewer", Globals.g_ReportView.AutoLaunch);
			m_MyXmlINIFile.SaveXmlFile();
		}
		#endregion Load Settings

		#region Tasks

		private bool LoadScript(string strFilename)
		{
			bool bResultBool = false;

			// Upgrade state and any loaded script are cleared first, so even a missing file leaves
			// no script loaded.
			Globals.g_scriptUpgrade.Clear();

			Globals.g_GlobalRefs.g_ScriptMgr.ClearLoadedScript();

			if(!System.IO.File.Exists(strFilename))
			{
				MessageBox.Show(this, "The file '" + strFilename + "' does not exist.", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return false;
			}

			// Open detail forms are closed and the state reset before the manager loads the new
			// file.
			CloseOpenForm(null);
			SetState(Globals.enCurrentState.Nothing);
			
			bResultBool = Globals.g_GlobalRefs.g_ScriptMgr.LoadScript(strFilename);

			// A failed load and an outdated script both go through UpdateScript; on success the
			// file is loaded again from disk. A failed upgrade clears the script and returns false
			// without a message of its own.
			if(!bResultBool || Globals.g_scriptUpgrade.DoesScriptNeedUpgrading(Globals.g_GlobalRefs.g_ScriptMgr))
				if(Globals.g_scriptUpgrade.UpdateScript(Globals.g_GlobalRefs.g_ScriptMgr))
				{
					Globals.g_GlobalRefs.g_ScriptMgr.ClearLoadedScript();
					bResultBool = Globals.g_GlobalRefs.g_ScriptMgr.LoadScript(strFilename);
					if(bResultBool)
						MessageBox.Show("Successfully converted the script '" + strFilename + "' to version " + 2.27.ToString("0.00") + ".\r\n"
											+ "\r\nIf you notice any problems while playing the script back, try editing the action or delete it and record the action again.\r\n"
											+ "Or if you have purchased the product already or are planning to, you can send the script '" + ProductInformation.PATH_BackupPath + Common.Common.JustFilename(strFilename, true) + "' to support@vendor.example and we will try our best to convert it for you."
											, "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					Globals.g_GlobalRefs.g_ScriptMgr.ClearLoadedScript();
					return false;
				}
			
			if(!bResultBool)
			{
				MessageBox.Show(this, "Had a problem loading script '" + strFilename + "'.", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			
			// A script saved by a version newer than 2.27 loads only if the user answers Yes.
			if(Globals.g_GlobalRefs.g_ScriptMgr.AppVersion > 2.27 )
				if(MessageBox.Show(this, "Script '" + strFilename + "' was create using a later version then the one you have leaded. This can lead to playback problems.\r\n"
												+ "To get the latest versio of this application click Help->'Check For Updates'.\r\n\r\nContinue to load anyways?"
												, "Ixmerio Functional Tester", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No )
					return false;

			// Removing before adding keeps exactly one NeedToSaveChanged subscription when scripts
			// are loaded one after another.
			Globals.g_GlobalRefs.g_ScriptMgr.xmlMgr.NeedToSaveChanged_Event -= new XmlMgr.NeedToSaveChanged_EventHandler(this.NeedToSaveChanged);
			Globals.g_GlobalRefs.g_ScriptMgr.xmlMgr.NeedToSaveChanged_Event += new XmlMgr.NeedToSaveChanged_EventHandler(this.NeedToSaveChanged);
			UpdateTitle();

			if(!Globals.g_TreeViewMgr.RefreshTreeView()) return false;

			AddRecentFile(Globals.g_GlobalRefs.g_ScriptMgr.Filename);

			// Cleared after the tree refresh and recent-file update, so a freshly loaded script
			// counts as unchanged.
			Globals.g_GlobalRefs.g_ScriptMgr.NeedToSave = false;

			UpdateDisplayView(null);
			this.RecorderTreeView.ExpandAll();

			return true;
		}

		//
		// Add a file path the top of thelist of last used files, all last used file will now move one down on the list
		//
		private void AddRecentFile(string strFileName)
		{
			// The array is kept most-recent first at a fixed length.
			int i;
			if(strFileName == null || strFileName.Length == 0)
				return;

			// Defaults to the last slot, so a new file pushes the oldest entry off the end.
			// Example: a,b,c,d plus e gives e,a,b,c. Adding c instead finds it at index 2 and
			// gives c,a,b,d. A file already at index 0 leaves the list as it is.
			int nIndex = m_strarRecentFiles.Length - 1;

			//see if the file is already on the list, if it is move it to the top of the list
			for(i=0; i<m_strarRecentFiles.Length; i++)
				if(strFileName == m_strarRecentFiles[i])
				{
					if(i == 0)
						return;
					nIndex = i;
					break;
				}

			// move all items 1 spot down
			for(i=nIndex; i>0; i--)
			{
				string strTemp = m_strarRecentFiles[i-1];
				m_strarRecentFiles[i] = strTemp;
			}

			//move the new item to the 1st position
			m_strarRecentFiles[0] = strFileName;
		}

		private void UpdateTitle()
		{
			if(CurrentScriptMgr == null) return;

			// An asterisk after the script name marks unsaved changes. With no script name, only
			// the base title shows.
			if(CurrentScriptMgr.ScriptName.Length > 0)
				if(CurrentScriptMgr.NeedToSave)
					this.Text = CurrentScriptMgr.ScriptName + "* - " + m_strTitleBar;
				else
					this.Text = CurrentScriptMgr.ScriptName + " - " + m_strTitleBar;
			else
				this.Text = m_strTitleBar;
		}

		public void RefreshParameters()
		{ RefreshParameters(CurrentScriptMgr); }

		public void RefreshParameters(WebAutomationReferences.ScriptMgr scriptMgr)
		{
			string strTemp = "";
			
			// The list is emptied even when no manager is given.
			lstvwParms.RemoveAll();
			if(scriptMgr == null) return;

			// All parameters share one row. The first creates the item with icon 20, and each
			// later one becomes a sub-item with a leading comma, so a and b read as "a, b".
			for(int i=0; i < scriptMgr.Parameters.Count; i++)
			{
				strTemp = "<Font Style=\"Parameters \">" + scriptMgr.Parameters[i].VariableName + "</Font>";
				if(i == 0)
					lstvwParms.Items.Add(strTemp, 20);
				else
					lstvwParms.Items[0].SubItems.Add(", " + strTemp);
			}
		}

		public void RefreshScriptVar()
		{ RefreshScriptVar(CurrentScriptMgr); }

		public void RefreshScriptVar(WebAutomationReferences.ScriptMgr scriptMgr)
		{
			lstvwScriptVariable.RemoveAll();
			if(scriptMgr == null) return;

			lstvwScriptVariable.Items.Clear();
			for(int i=0; i < scriptMgr.ScriptVarArray.Count; i++)
			{
				// The ValueStruct is stored as the item's tag, and two blank sub-items are added
				// so RefreshScriptVariableItem can write columns 1 and 2.
				ElroLor.TelnoTro.ListViewItem lvItem = lstvwScriptVariable.Items.Add("", 14, scriptMgr.ScriptVarArray[i]);
				lvItem.SubItems.Add("");
				lvItem.SubItems.Add("");
				RefreshScriptVariableItem(i);
			}
		}
	
		public void RefreshScriptVariableItem(int nIndex)
		{
			ValueStruct objStruct;

			// Out-of-range indexes return without changing anything.
			if(nIndex < 0 || lstvwScriptVariable.Items.Count <= nIndex) return;

			// Name, comment text and type are rebuilt from the tag on every call, so changes to
			// the struct show once this runs.
			objStruct = (ValueStruct)lstvwScriptVariable.Items[nIndex].Tag;

			lstvwScriptVariable.Items[nIndex].SubItems[0].Text = "<Font Style=\"Variable\">" + Common.XmlHelper.XmlSafeStr(objStruct.Name) + "</Font>";
			// Alt and Text are both escaped, as the list reads the Font markup as XML.
			lstvwScriptVariable.Items[nIndex].SubItems[1].Text = "<Font Style=\"Comment\" Alt=\"" + Common.XmlHelper.XmlSafeStr(objStruct.Alt) + "\">"  + Common.XmlHelper.XmlSafeStr(objStruct.Text) + "</Font>";
			lstvwScriptVariable.Items[nIndex].SubItems[2].Text = "<Font Style=\"VariableType\">" + Common.XmlHelper.XmlSafeStr(objStruct.objTypeStruct.TypeDescription) + "</Font>";
		}

		private void FunctionalTester_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Member slot 0 is released first and set up again below if the close is cancelled.
			Globals.CleanUpMemberStruct(Globals.g_MemberArray[0]);

			btnStop_Click(null, null);
			SetState(Globals.enCurrentState.ShuttingDown);

			// The playback thread is aborted before the unsaved-changes check. A cancelled close
			// starts again what was stopped here.
			m_PlaybackThread.Abort();

			// Interactive sessions check for unsaved work, save settings and close the child
			// windows. Auto-play sessions skip all of that and, with the l argument, write a
			// report instead.
			if(!m_bAutoPlay)
			{
				if(!CheckLoadedFile())
				{
					// Cancelling restores the idle state, member slot 0 and a new playback thread,
					// undoing the shutdown steps above.
					e.Cancel = true;
					SetState(Globals.enCurrentState.Nothing);
					Globals.SetupMemberStruct(Globals.g_MemberArray[0]);
					m_PlaybackThread = new Thread(new ThreadStart(PlaybackThread));
					m_PlaybackThread.Start();
					return;
				}

				SaveSettings();

				Globals.g_ImageDisplay.Close();
				Globals.g_ReportView.Close();
			}
			else if(m_Arguments["l"] != null)
				CreateReport();
				
			// Reached on every close that is not cancelled.
			Globals.g_GlobalRefs.g_BrowserMgr.CloseBrowser();
		}

		private void FunctionalTester_Activated(object sender, System.EventArgs e)
		{
			MemberStruct objMember;
			FunctionC objWAFunction=null;

			// While the main form's top is above -100 and the detail view shows no visible action,
			// the browser is made visible without taking focus.
			if(this.Location.Y > -100)
				if(Globals.g_myDetailedView == null || Globals.g_myDetailedView.LoadedAction == null || !Globals.g_myDetailedView.Visible)
					ActiveWindow.SetFormUtil.SetVisibleNotActivate(Globals.g_GlobalRefs.g_BrowserMgr.HWND);
				else if(Globals.g_myDetailedView != null && !Globals.g_myDetailedView.Visible)
				{
					objWAFunction = Globals.g_myDetailedView.LoadedAction.BaseFunction;
					objMember = Globals.g_MemberArray.Find(objWAFunction );

					if(objMember == null || objMember.ActionForm == null || !objMember.ActionForm.Visible)
						ActiveWindow.SetFormUtil.SetVisibleNotActivate(Globals.g_GlobalRefs.g_BrowserMgr.HWND);
				}
		}

		#endregion Tasks

		#region Update Subview location

		private void FunctionalTester_Move(object sender, System.EventArgs e)
		{
			MoveOverlayingForms();
		}

		private void FunctionalTester_Resize(object sender, System.EventArgs e)
		{
			MoveOverlayingForms();
		}

		private void MoveOverlayingForms()
		{
			// Placement uses the tree-view manager's active node if there is one, otherwise the
			// tree's selected node.
			ElroLor.CalriRen.TreeNode objNode = null;
			if(Globals.g_TreeViewMgr != null && Globals.g_TreeViewMgr.ActiveTreeNode != null)
				objNode = Globals.g_TreeViewMgr.ActiveTreeNode;
			else if(this.RecorderTreeView.SelectedNode != null)
				objNode = RecorderTreeView.SelectedNode;

			SetImageViewLocation();
			SetReportViewLocation();
			SetViewLocation(objNode);

			// The browser follows the main form's right edge only when the AttachedToLeft setting
			// is on.
			if(INIValues.Settings.AttachedToLeft)
				if(Globals.g_GlobalRefs != null && Globals.g_GlobalRefs.g_BrowserMgr != null)
						ActiveWindow.SetFormUtil.MoveFormTo(Globals.g_GlobalRefs.g_BrowserMgr.HWND, new Point(this.Location.X + this.Width, this.Location.Y));
		}

		private void SetImageViewLocation()
		{
			if(Globals.g_ImageDisplay != null)
			{
				int nX = this.Bounds.Left;
				// The image display sits directly under the main form at the same width.
				int nY = this.Bounds.Bottom;
				Globals.g_ImageDisplay.Location = new Point(nX, nY);
				Globals.g_ImageDisplay.Width = this.Width;
			}
		}

		private void SetReportViewLocation()
		{
			if(Globals.g_ReportView != null)
			{
				int nX = this.Bounds.Left;
				int nY = this.Bounds.Bottom;
				// The report view stacks below the image display when that is visible, otherwise
				// directly under the main form.
				if(Globals.g_ImageDisplay.Visible)
				{
					nX = Globals.g_ImageDisplay.Left;
					nY = Globals.g_ImageDisplay.Bottom;
				}

				Globals.g_ReportView.Location = new Point(nX, nY);
				Globals.g_ReportView.Width = this.Width;
			}
		}
		#endregion Update Subview location

		#region Buttons
		private void btnRecord_Click(object sender, System.EventArgs e)
		{
			// disable recording if the script is expired
			if(Globals.RegisterValues.bExpired)
			{
				// Recording is refused once the registration has expired: activity is stopped and
				// the expired notice is shown. A press while already recording just returns to
				// idle.
				btnStop_Click(null, null);
				ShowExpiredWindow();
			}
			else if(this.State == Globals.enCurrentState.Recording)
				SetState(Globals.enCurrentState.Nothing);
			else
			{
				// Any current activity is stopped and a browser is made available before recording
				// starts.
				btnStop_Click(null, null);
				Globals.g_GlobalRefs.g_BrowserMgr.EnsureBrowserIsLoaded(this);
				if(Globals.g_TreeViewMgr.TopTreeNode == null)
				{
					// Kinda of has to do it this way cause
					// menuNew_Click() also uncheck the Record/Play/Stop buttons
					menuNew_Click(null, null);
				}
				else
				{
					// The state is set to Recording before StartRecording is called.
					SetState(Globals.enCurrentState.Recording);
					Globals.g_RecordMgr.StartRecording();
				}
			}
		}

		private void btnStop_Click(object sender, System.EventArgs e)
		{
			ClearStatusWindow();
			// The active node is cleared in every state except Recording, so stopping a recording
			// keeps its active node.
			if(State == Globals.enCurrentState.Pause)
				Globals.g_TreeViewMgr.ActiveTreeNode = null;
			else if(State != Globals.enCurrentState.Recording)
				Globals.g_TreeViewMgr.ActiveTreeNode = null;

			// StopRecording is called in every state, so Stop also ends a recording.
			SetState(Globals.enCurrentState.Nothing);
			Globals.g_RecordMgr.StopRecording();

		}

		#endregion Buttons
	}
}
