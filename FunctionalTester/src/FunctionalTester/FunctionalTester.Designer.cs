using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ElroLor.CalriRen;
using ElroLor.TelnoTro;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Drawing.Drawing2D;
using WebAutomationReferences;

namespace FunctionalTester
{
	public partial class FunctionalTester : System.Windows.Forms.Form
	{
		/// <summary>
		/// Each button is a Panel with a PictureBox child, both wired to the same click,
		/// double-click and mouse handlers, so clicking the icon acts like clicking the button.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FunctionalTester));
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuNew = new System.Windows.Forms.MenuItem();
			this.menuOpen = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuSave = new System.Windows.Forms.MenuItem();
			this.menuSaveAs = new System.Windows.Forms.MenuItem();
			this.menuSaveAll = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuRecent1 = new System.Windows.Forms.MenuItem();
			this.menuRecent2 = new System.Windows.Forms.MenuItem();
			this.menuRecent3 = new System.Windows.Forms.MenuItem();
			this.menuRecent4 = new System.Windows.Forms.MenuItem();
			this.menuRecentSep = new System.Windows.Forms.MenuItem();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
			this.menuItem12 = new System.Windows.Forms.MenuItem();
			this.menuItem15 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.menuMainEdit = new System.Windows.Forms.MenuItem();
			this.menuMainCopy = new System.Windows.Forms.MenuItem();
			this.menuMainPaste = new System.Windows.Forms.MenuItem();
			this.menuMainDelete = new System.Windows.Forms.MenuItem();
			this.menuTools = new System.Windows.Forms.MenuItem();
			this.menuReportView = new System.Windows.Forms.MenuItem();
			this.menuShowImageDisplay = new System.Windows.Forms.MenuItem();
			this.menuSlowPlay = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuGenerateReport = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.menuSettings = new System.Windows.Forms.MenuItem();
			this.menuMainHelp = new System.Windows.Forms.MenuItem();
			this.menuOnlineHelp = new System.Windows.Forms.MenuItem();
			this.menuQuickStart = new System.Windows.Forms.MenuItem();
			this.menuWelcomePage = new System.Windows.Forms.MenuItem();
			this.menuItem13 = new System.Windows.Forms.MenuItem();
			this.menuReportBug = new System.Windows.Forms.MenuItem();
			this.menuGeneratePage = new System.Windows.Forms.MenuItem();
			this.menuRequestFeature = new System.Windows.Forms.MenuItem();
			this.menuWriteFeedback = new System.Windows.Forms.MenuItem();
			this.menuUserInfo = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuCheckForUpdate = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.menuAdmin = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.menuLocalHost = new System.Windows.Forms.MenuItem();
			this.menuDomainMidaNia = new System.Windows.Forms.MenuItem();
			this.menuAdminTurnOff = new System.Windows.Forms.MenuItem();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.btnRecord = new System.Windows.Forms.Panel();
			this.picRecordButton = new System.Windows.Forms.PictureBox();
			this.btnPlay = new System.Windows.Forms.Panel();
			this.picPlayButton = new System.Windows.Forms.PictureBox();
			this.btnStop = new System.Windows.Forms.Panel();
			this.picStopButton = new System.Windows.Forms.PictureBox();
			this.lblNewVersionAvaliable = new System.Windows.Forms.LinkLabel();
			this.pnlNowAvlArrow = new System.Windows.Forms.Panel();
			this.TreeViewMenu = new System.Windows.Forms.ContextMenu();
			this.menuEditAction = new System.Windows.Forms.MenuItem();
			this.menuCopy = new System.Windows.Forms.MenuItem();
			this.menuPaste = new System.Windows.Forms.MenuItem();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuInsertAction = new System.Windows.Forms.MenuItem();
			this.menuInsertScriptlet = new System.Windows.Forms.MenuItem();
			this.menuInsertBlankScriptlet = new System.Windows.Forms.MenuItem();
			this.mnuNewSection = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuInsertValidation = new System.Windows.Forms.MenuItem();
			this.menuValidatedTitle = new System.Windows.Forms.MenuItem();
			this.menuValidatedText = new System.Windows.Forms.MenuItem();
			this.menuValidatedHtml = new System.Windows.Forms.MenuItem();
			this.menuValidatedTotalNumofElem = new System.Windows.Forms.MenuItem();
			this.menuItem11 = new System.Windows.Forms.MenuItem();
			this.menuValidatedMore = new System.Windows.Forms.MenuItem();
			this.menuInsertConditional = new System.Windows.Forms.MenuItem();
			this.menuIF = new System.Windows.Forms.MenuItem();
			this.menuElseIF = new System.Windows.Forms.MenuItem();
			this.menuElse = new System.Windows.Forms.MenuItem();
			this.menuForEach = new System.Windows.Forms.MenuItem();
			this.menuWhile = new System.Windows.Forms.MenuItem();
			this.mnuConvertToActionC = new System.Windows.Forms.MenuItem();
			this.menuConvertToScriptLet = new System.Windows.Forms.MenuItem();
			this.menuConditionalsSeperator = new System.Windows.Forms.MenuItem();
			this.menuViewXml = new System.Windows.Forms.MenuItem();
			this.menuShowDomsDoc = new System.Windows.Forms.MenuItem();
			this.menuOptional = new System.Windows.Forms.MenuItem();
			this.menuComment = new System.Windows.Forms.MenuItem();
			this.menuSetBreakpoint = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuPlayNext = new System.Windows.Forms.MenuItem();
			this.OpenScriptDialog = new System.Windows.Forms.OpenFileDialog();
			this.SaveScriptDialog = new System.Windows.Forms.SaveFileDialog();
			this.lstvwScriptVariable = new ElroLor.TelnoTro.ListView();
			this.tmrRefreshScriptVar = new System.Windows.Forms.Timer(this.components);
			this.ScriptVariableMenu = new System.Windows.Forms.ContextMenu();
			this.menuEditVariable = new System.Windows.Forms.MenuItem();
			this.menuCreateVariable = new System.Windows.Forms.MenuItem();
			this.menuItem14 = new System.Windows.Forms.MenuItem();
			this.menuRunOnce = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuRemoveGlobal = new System.Windows.Forms.MenuItem();
			this.lstvwParms = new ElroLor.TelnoTro.ListView();
			this.ParmMenu = new System.Windows.Forms.ContextMenu();
			this.mnuRemoveParm = new System.Windows.Forms.MenuItem();
			this.RecorderTreeView = new ElroLor.CalriRen.TreeView();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
			this.statusPanel = new System.Windows.Forms.StatusBarPanel();
			this.lblScriptVariables = new System.Windows.Forms.Label();
			this.lblScriptParameters = new System.Windows.Forms.Label();
			this.ScriptletsMenu = new System.Windows.Forms.ContextMenu();
			this.menuEditParameter = new System.Windows.Forms.MenuItem();
			this.menuSetVariable = new System.Windows.Forms.MenuItem();
			this.ImageOfficeList = new System.Windows.Forms.ImageList(this.components);
			this.btnRecord.SuspendLayout();
			this.btnPlay.SuspendLayout();
			this.btnStop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPanel)).BeginInit();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFile,
																					 this.menuEdit,
																					 this.menuTools,
																					 this.menuMainHelp,
																					 this.menuAdmin});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuNew,
																					 this.menuOpen,
																					 this.menuItem4,
																					 this.menuSave,
																					 this.menuSaveAs,
																					 this.menuSaveAll,
																					 this.menuItem2,
																					 this.menuRecent1,
																					 this.menuRecent2,
																					 this.menuRecent3,
																					 this.menuRecent4,
																					 this.menuRecentSep,
																					 this.menuExit});
			this.menuFile.Text = "&File";
			this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
			// 
			// menuNew
			// 
			this.menuNew.Index = 0;
			this.menuNew.Text = "&New";
			this.menuNew.Click += new System.EventHandler(this.menuNew_Click);
			// 
			// menuOpen
			// 
			this.menuOpen.Index = 1;
			this.menuOpen.Text = "&Open";
			this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// menuSave
			// 
			this.menuSave.Index = 3;
			this.menuSave.Text = "&Save";
			this.menuSave.Click += new System.EventHandler(this.menuSave_Click);
			// 
			// menuSaveAs
			// 
			this.menuSaveAs.Index = 4;
			this.menuSaveAs.Text = "Save &As...";
			this.menuSaveAs.Click += new System.EventHandler(this.menuSaveAs_Click);
			// 
			// menuSaveAll
			// 
			this.menuSaveAll.Index = 5;
			this.menuSaveAll.Text = "Save A&ll";
			this.menuSaveAll.Click += new System.EventHandler(this.menuSaveAll_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 6;
			this.menuItem2.Text = "-";
			// 
			// menuRecent1
			// 
			this.menuRecent1.Index = 7;
			this.menuRecent1.Text = "";
			this.menuRecent1.Visible = false;
			this.menuRecent1.Click += new System.EventHandler(this.menuRecent1_Click);
			// 
			// menuRecent2
			// 
			this.menuRecent2.Index = 8;
			this.menuRecent2.Text = "";
			this.menuRecent2.Visible = false;
			this.menuRecent2.Click += new System.EventHandler(this.menuRecent2_Click);
			// 
			// menuRecent3
			// 
			this.menuRecent3.Index = 9;
			this.menuRecent3.Text = "";
			this.menuRecent3.Visible = false;
			this.menuRecent3.Click += new System.EventHandler(this.menuRecent3_Click);
			// 
			// menuRecent4
			// 
			this.menuRecent4.Index = 10;
			this.menuRecent4.Text = "";
			this.menuRecent4.Visible = false;
			this.menuRecent4.Click += new System.EventHandler(this.menuRecent4_Click);
			// 
			// menuRecentSep
			// 
			this.menuRecentSep.Index = 11;
			this.menuRecentSep.Text = "-";
			this.menuRecentSep.Visible = false;
			// 
			// menuExit
			// 
			this.menuExit.Index = 12;
			this.menuExit.Text = "E&xit";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuEdit
			// 
			this.menuEdit.Index = 1;
			this.menuEdit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItem12,
																					 this.menuItem15,
																					 this.menuItem10,
																					 this.menuMainEdit,
																					 this.menuMainCopy,
																					 this.menuMainPaste,
																					 this.menuMainDelete});
			this.menuEdit.Text = "&Edit";
			this.menuEdit.Popup += new System.EventHandler(this.menuEdit_Popup);
			// 
			// menuItem12
			// 
			this.menuItem12.Index = 0;
			this.menuItem12.Text = "&Undo";
			this.menuItem12.Visible = false;
			// 
			// menuItem15
			// 
			this.menuItem15.Index = 1;
			this.menuItem15.Text = "&Redo";
			this.menuItem15.Visible = false;
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 2;
			this.menuItem10.Text = "-";
			this.menuItem10.Visible = false;
			// 
			// menuMainEdit
			// 
			this.menuMainEdit.Index = 3;
			this.menuMainEdit.Text = "&Edit";
			this.menuMainEdit.Click += new System.EventHandler(this.menuMainEdit_Click);
			// 
			// menuMainCopy
			// 
			this.menuMainCopy.Index = 4;
			this.menuMainCopy.Text = "&Copy";
			this.menuMainCopy.Click += new System.EventHandler(this.menuMainCopy_Click);
			// 
			// menuMainPaste
			// 
			this.menuMainPaste.Index = 5;
			this.menuMainPaste.Text = "&Paste";
			this.menuMainPaste.Click += new System.EventHandler(this.menuMainPaste_Click);
			// 
			// menuMainDelete
			// 
			this.menuMainDelete.Index = 6;
			this.menuMainDelete.Text = "&Delete";
			this.menuMainDelete.Click += new System.EventHandler(this.menuMainDelete_Click);
			// 
			// menuTools
			// 
			this.menuTools.Index = 2;
			this.menuTools.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuReportView,
																					  this.menuShowImageDisplay,
																					  this.menuSlowPlay,
																					  this.menuItem5,
																					  this.menuGenerateReport,
																					  this.menuItem16,
																					  this.menuSettings});
			this.menuTools.Text = "&Tools";
			this.menuTools.Popup += new System.EventHandler(this.menuTools_Popup);
			// 
			// menuReportView
			// 
			this.menuReportView.Index = 0;
			this.menuReportView.Text = "Show Report Display";
			this.menuReportView.Click += new System.EventHandler(this.menuReportView_Click);
			// 
			// menuShowImageDisplay
			// 
			this.menuShowImageDisplay.Index = 1;
			this.menuShowImageDisplay.Text = "Show Image Display";
			this.menuShowImageDisplay.Click += new System.EventHandler(this.menuShowImageDisplay_Click);
			// 
			// menuSlowPlay
			// 
			this.menuSlowPlay.Index = 2;
			this.menuSlowPlay.Text = "Slow Play";
			this.menuSlowPlay.Click += new System.EventHandler(this.menuSlowPlay_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 3;
			this.menuItem5.Text = "-";
			// 
			// menuGenerateReport
			// 
			this.menuGenerateReport.Index = 4;
			this.menuGenerateReport.Text = "&Generate Report";
			this.menuGenerateReport.Click += new System.EventHandler(this.menuGenerateReport_Click);
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 5;
			this.menuItem16.Text = "-";
			// 
			// menuSettings
			// 
			this.menuSettings.Index = 6;
			this.menuSettings.Text = "&Options...";
			this.menuSettings.Click += new System.EventHandler(this.menuSettings_Click);
			// 
			// menuMainHelp
			// 
			this.menuMainHelp.Index = 3;
			this.menuMainHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuOnlineHelp,
																						 this.menuQuickStart,
																						 this.menuWelcomePage,
																						 this.menuItem13,
																						 this.menuReportBug,
																						 this.menuGeneratePage,
																						 this.menuRequestFeature,
																						 this.menuWriteFeedback,
																						 this.menuUserInfo,
																						 this.menuItem3,
																						 this.menuCheckForUpdate,
																						 this.menuAbout});
			this.menuMainHelp.Text = "&Help";
			this.menuMainHelp.Popup += new System.EventHandler(this.menuMainHelp_Popup);
			// 
			// menuOnlineHelp
			// 
			this.menuOnlineHelp.Index = 0;
			this.menuOnlineHelp.Text = "Online &Help";
			this.menuOnlineHelp.Click += new System.EventHandler(this.menuOnlineHelp_Click);
			// 
			// menuQuickStart
			// 
			this.menuQuickStart.Index = 1;
			this.menuQuickStart.Text = "Quick Start Site";
			this.menuQuickStart.Click += new System.EventHandler(this.menuQuickStart_Click);
			// 
			// menuWelcomePage
			// 
			this.menuWelcomePage.Index = 2;
			this.menuWelcomePage.Text = "Quick Start Videos";
			this.menuWelcomePage.Click += new System.EventHandler(this.menuWelcomePage_Click);
			// 
			// menuItem13
			// 
			this.menuItem13.Index = 3;
			this.menuItem13.Text = "-";
			// 
			// menuReportBug
			// 
			this.menuReportBug.Index = 4;
			this.menuReportBug.Text = "Report a Bug";
			this.menuReportBug.Click += new System.EventHandler(this.menuReportBug_Click);
			// 
			// menuGeneratePage
			// 
			this.menuGeneratePage.Index = 5;
			this.menuGeneratePage.Text = "Capture Page for Bug";
			this.menuGeneratePage.Click += new System.EventHandler(this.menuGeneratePage_Click);
			// 
			// menuRequestFeature
			// 
			this.menuRequestFeature.Index = 6;
			this.menuRequestFeature.Text = "Request a Feature";
			this.menuRequestFeature.Click += new System.EventHandler(this.menuRequestFeature_Click);
			// 
			// menuWriteFeedback
			// 
			this.menuWriteFeedback.Index = 7;
			this.menuWriteFeedback.Text = "Write Feedback";
			this.menuWriteFeedback.Click += new System.EventHandler(this.menuWriteFeedback_Click);
			// 
			// menuUserInfo
			// 
			this.menuUserInfo.Index = 8;
			this.menuUserInfo.Text = "Update Registry Info";
			this.menuUserInfo.Click += new System.EventHandler(this.menuUserInfo_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 9;
			this.menuItem3.Text = "-";
			// 
			// menuCheckForUpdate
			// 
			this.menuCheckForUpdate.Index = 10;
			this.menuCheckForUpdate.Text = "Chec&k for Updates...";
			this.menuCheckForUpdate.Click += new System.EventHandler(this.menuCheckForUpdate_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Index = 11;
			this.menuAbout.Text = "About Functional Tester";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// menuAdmin
			// 
			this.menuAdmin.Index = 4;
			this.menuAdmin.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuItem8,
																					  this.menuAdminTurnOff});
			this.menuAdmin.Text = "Admin";
			this.menuAdmin.Visible = false;
			this.menuAdmin.Popup += new System.EventHandler(this.menuAdmin_Popup);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 0;
			this.menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menuLocalHost,
																					  this.menuDomainMidaNia});
			this.menuItem8.Text = "Domain";
			// 
			// menuLocalHost
			// 
			this.menuLocalHost.Index = 0;
			this.menuLocalHost.Text = "Localhost";
			this.menuLocalHost.Click += new System.EventHandler(this.menuLocalHost_Click);
			// 
			// menuDomainMidaNia
			// 
			this.menuDomainMidaNia.Index = 1;
			this.menuDomainMidaNia.Text = "IxmerioTech.example";
			this.menuDomainMidaNia.Click += new System.EventHandler(this.menuDomainMidaNia_Click);
			// 
			// menuAdminTurnOff
			// 
			this.menuAdminTurnOff.Index = 1;
			this.menuAdminTurnOff.Text = "Turn Off Admin";
			this.menuAdminTurnOff.Click += new System.EventHandler(this.menuAdminTurnOff_Click);
			// 
			// btnRecord
			// 
			this.btnRecord.BackColor = System.Drawing.Color.Transparent;
			this.btnRecord.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRecord.BackgroundImage")));
			this.btnRecord.Controls.Add(this.picRecordButton);
			this.btnRecord.Location = new System.Drawing.Point(96, 8);
			this.btnRecord.Name = "btnRecord";
			this.btnRecord.Size = new System.Drawing.Size(84, 28);
			this.btnRecord.TabIndex = 21;
			this.toolTip1.SetToolTip(this.btnRecord, "Record script");
			this.btnRecord.Click += new System.EventHandler(this.btnRecord_Click);
			this.btnRecord.MouseEnter += new System.EventHandler(this.btnMouseEnter);
			this.btnRecord.DoubleClick += new System.EventHandler(this.btnRecord_Click);
			this.btnRecord.MouseLeave += new System.EventHandler(this.btnMouseLeave);
			this.btnRecord.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMouseDown);
			// 
			// picRecordButton
			// 
			this.picRecordButton.BackColor = System.Drawing.Color.Transparent;
			this.picRecordButton.Image = ((System.Drawing.Image)(resources.GetObject("picRecordButton.Image")));
			this.picRecordButton.Location = new System.Drawing.Point(32, 3);
			this.picRecordButton.Name = "picRecordButton";
			this.picRecordButton.Size = new System.Drawing.Size(21, 21);
			this.picRecordButton.TabIndex = 21;
			this.picRecordButton.TabStop = false;
			this.toolTip1.SetToolTip(this.picRecordButton, "Record script");
			this.picRecordButton.Click += new System.EventHandler(this.btnRecord_Click);
			this.picRecordButton.MouseEnter += new System.EventHandler(this.btnMouseEnter);
			this.picRecordButton.DoubleClick += new System.EventHandler(this.btnRecord_Click);
			this.picRecordButton.MouseLeave += new System.EventHandler(this.btnMouseLeave);
			this.picRecordButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMouseDown);
			// 
			// btnPlay
			// 
			this.btnPlay.BackColor = System.Drawing.Color.Transparent;
			this.btnPlay.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlay.BackgroundImage")));
			this.btnPlay.Controls.Add(this.picPlayButton);
			this.btnPlay.Location = new System.Drawing.Point(8, 8);
			this.btnPlay.Name = "btnPlay";
			this.btnPlay.Size = new System.Drawing.Size(84, 28);
			this.btnPlay.TabIndex = 22;
			this.toolTip1.SetToolTip(this.btnPlay, "Play loaded script");
			this.btnPlay.Click += new System.EventHandler(this.btnPlay_Click);
			this.btnPlay.MouseEnter += new System.EventHandler(this.btnMouseEnter);
			this.btnPlay.DoubleClick += new System.EventHandler(this.btnPlay_Click);
			this.btnPlay.MouseLeave += new System.EventHandler(this.btnMouseLeave);
			this.btnPlay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMouseDown);
			// 
			// picPlayButton
			// 
			this.picPlayButton.BackColor = System.Drawing.Color.Transparent;
			this.picPlayButton.Image = ((System.Drawing.Image)(resources.GetObject("picPlayButton.Image")));
			this.picPlayButton.Location = new System.Drawing.Point(37, 3);
			this.picPlayButton.Name = "picPlayButton";
			this.picPlayButton.Size = new System.Drawing.Size(13, 20);
			this.picPlayButton.TabIndex = 22;
			this.picPlayButton.TabStop = false;
			this.toolTip1.SetToolTip(this.picPlayButton, "Play loaded script");
			this.picPlayButton.Click += new System.EventHandler(this.btnPlay_Click);
			this.picPlayButton.MouseEnter += new System.EventHandler(this.btnMouseEnter);
			this.picPlayButton.DoubleClick += new System.EventHandler(this.btnPlay_Click);
			this.picPlayButton.MouseLeave += new System.EventHandler(this.btnMouseLeave);
			this.picPlayButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMouseDown);
			// 
			// btnStop
			// 
			this.btnStop.BackColor = System.Drawing.Color.Transparent;
			this.btnStop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnStop.BackgroundImage")));
			this.btnStop.Controls.Add(this.picStopButton);
			this.btnStop.Location = new System.Drawing.Point(184, 8);
			this.btnStop.Name = "btnStop";
			this.btnStop.Size = new System.Drawing.Size(84, 28);
			this.btnStop.TabIndex = 23;
			this.toolTip1.SetToolTip(this.btnStop, "Stop current activity");
			this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
			this.btnStop.MouseEnter += new System.EventHandler(this.btnMouseEnter);
			this.btnStop.DoubleClick += new System.EventHandler(this.btnStop_Click);
			this.btnStop.MouseLeave += new System.EventHandler(this.btnMouseLeave);
			this.btnStop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMouseDown);
			// 
			// picStopButton
			// 
			this.picStopButton.BackColor = System.Drawing.Color.Transparent;
			this.picStopButton.Image = ((System.Drawing.Image)(resources.GetObject("picStopButton.Image")));
			this.picStopButton.Location = new System.Drawing.Point(32, 3);
			this.picStopButton.Name = "picStopButton";
			this.picStopButton.Size = new System.Drawing.Size(21, 20);
			this.picStopButton.TabIndex = 22;
			this.picStopButton.TabStop = false;
			this.toolTip1.SetToolTip(this.picStopButton, "Stop current activity");
			this.picStopButton.Click += new System.EventHandler(this.btnStop_Click);
			this.picStopButton.MouseEnter += new System.EventHandler(this.btnMouseEnter);
			this.picStopButton.DoubleClick += new System.EventHandler(this.btnStop_Click);
			this.picStopButton.MouseLeave += new System.EventHandler(this.btnMouseLeave);
			this.picStopButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnMouseDown);
			// 
			// lblNewVersionAvaliable
			// 
			this.lblNewVersionAvaliable.ActiveLinkColor = System.Drawing.Color.Blue;
			this.lblNewVersionAvaliable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblNewVersionAvaliable.BackColor = System.Drawing.Color.Transparent;
			this.lblNewVersionAvaliable.Location = new System.Drawing.Point(128, 3);
			this.lblNewVersionAvaliable.Name = "lblNewVersionAvaliable";
			this.lblNewVersionAvaliable.Size = new System.Drawing.Size(128, 16);
			this.lblNewVersionAvaliable.TabIndex = 26;
			this.lblNewVersionAvaliable.TabStop = true;
			this.lblNewVersionAvaliable.Text = "New Update Available";
			this.toolTip1.SetToolTip(this.lblNewVersionAvaliable, "Download Now");
			this.lblNewVersionAvaliable.Visible = false;
			this.lblNewVersionAvaliable.Click += new System.EventHandler(this.DownloadNow_Click);
			// 
			// pnlNowAvlArrow
			// 
			this.pnlNowAvlArrow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlNowAvlArrow.BackColor = System.Drawing.Color.Transparent;
			this.pnlNowAvlArrow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlNowAvlArrow.BackgroundImage")));
			this.pnlNowAvlArrow.Location = new System.Drawing.Point(256, 1);
			this.pnlNowAvlArrow.Name = "pnlNowAvlArrow";
			this.pnlNowAvlArrow.Size = new System.Drawing.Size(16, 16);
			this.pnlNowAvlArrow.TabIndex = 27;
			this.toolTip1.SetToolTip(this.pnlNowAvlArrow, "Download Now");
			this.pnlNowAvlArrow.Visible = false;
			this.pnlNowAvlArrow.Click += new System.EventHandler(this.DownloadNow_Click);
			// 
			// TreeViewMenu
			// 
			this.TreeViewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.menuEditAction,
																						 this.menuCopy,
																						 this.menuPaste,
																						 this.menuDelete,
																						 this.menuItem1,
																						 this.menuInsertAction,
																						 this.menuInsertScriptlet,
																						 this.menuInsertBlankScriptlet,
																						 this.mnuNewSection,
																						 this.menuItem6,
																						 this.menuInsertValidation,
																						 this.menuInsertConditional,
																						 this.menuForEach,
																						 this.menuWhile,
																						 this.mnuConvertToActionC,
																						 this.menuConvertToScriptLet,
																						 this.menuConditionalsSeperator,
																						 this.menuViewXml,
																						 this.menuShowDomsDoc,
																						 this.menuOptional,
																						 this.menuComment,
																						 this.menuSetBreakpoint,
																						 this.menuItem9,
																						 this.menuPlayNext});
			this.TreeViewMenu.Popup += new System.EventHandler(this.TreeViewMenu_Popup);
			// 
			// menuEditAction
			// 
			this.menuEditAction.DefaultItem = true;
			this.menuEditAction.Index = 0;
			this.menuEditAction.Text = "Edit Action";
			this.menuEditAction.Click += new System.EventHandler(this.menuEditAction_Click);
			// 
			// menuCopy
			// 
			this.menuCopy.Index = 1;
			this.menuCopy.Text = "Copy Action";
			this.menuCopy.Click += new System.EventHandler(this.menuCopy_Click);
			// 
			// menuPaste
			// 
			this.menuPaste.Index = 2;
			this.menuPaste.Text = "Paste Action";
			this.menuPaste.Click += new System.EventHandler(this.menuPaste_Click);
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 3;
			this.menuDelete.Text = "Delete Action";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.Text = "-";
			// 
			// menuInsertAction
			// 
			this.menuInsertAction.Index = 5;
			this.menuInsertAction.Text = "Insert Base Action";
			this.menuInsertAction.Click += new System.EventHandler(this.menuInsertAction_Click);
			// 
			// menuInsertScriptlet
			// 
			this.menuInsertScriptlet.Index = 6;
			this.menuInsertScriptlet.Text = "Insert Scriptlet";
			this.menuInsertScriptlet.Click += new System.EventHandler(this.menuInsertScriptlet_Click);
			// 
			// menuInsertBlankScriptlet
			// 
			this.menuInsertBlankScriptlet.Index = 7;
			this.menuInsertBlankScriptlet.Text = "Insert Blank Scriptlet";
			this.menuInsertBlankScriptlet.Click += new System.EventHandler(this.menuInsertBlankScriptlet_Click);
			// 
			// mnuNewSection
			// 
			this.mnuNewSection.Index = 8;
			this.mnuNewSection.Text = "Insert Section";
			this.mnuNewSection.Click += new System.EventHandler(this.mnuNewSection_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 9;
			this.menuItem6.Text = "-";
			// 
			// menuInsertValidation
			// 
			this.menuInsertValidation.Index = 10;
			this.menuInsertValidation.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.menuValidatedTitle,
																								  this.menuValidatedText,
																								  this.menuValidatedHtml,
																								  this.menuValidatedTotalNumofElem,
																								  this.menuItem11,
																								  this.menuValidatedMore});
			this.menuInsertValidation.Text = "Insert Verification";
			// 
			// menuValidatedTitle
			// 
			this.menuValidatedTitle.Index = 0;
			this.menuValidatedTitle.Text = "Title Contains";
			this.menuValidatedTitle.Click += new System.EventHandler(this.menuValidatedTitle_Click);
			// 
			// menuValidatedText
			// 
			this.menuValidatedText.Index = 1;
			this.menuValidatedText.Text = "Text Contains";
			this.menuValidatedText.Click += new System.EventHandler(this.menuValidatedText_Click);
			// 
			// menuValidatedHtml
			// 
			this.menuValidatedHtml.Index = 2;
			this.menuValidatedHtml.Text = "Html Contains";
			this.menuValidatedHtml.Click += new System.EventHandler(this.menuValidatedHtml_Click);
			// 
			// menuValidatedTotalNumofElem
			// 
			this.menuValidatedTotalNumofElem.Index = 3;
			this.menuValidatedTotalNumofElem.Text = "Total # of Html Elements";
			this.menuValidatedTotalNumofElem.Click += new System.EventHandler(this.menuValidatedTotalNumofElem_Click);
			// 
			// menuItem11
			// 
			this.menuItem11.Index = 4;
			this.menuItem11.Text = "-";
			// 
			// menuValidatedMore
			// 
			this.menuValidatedMore.Index = 5;
			this.menuValidatedMore.Text = "More ...";
			this.menuValidatedMore.Click += new System.EventHandler(this.menuValidatedMore_Click);
			// 
			// menuInsertConditional
			// 
			this.menuInsertConditional.Index = 11;
			this.menuInsertConditional.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.menuIF,
																								  this.menuElseIF,
																								  this.menuElse});
			this.menuInsertConditional.Text = "Insert Conditional";
			this.menuInsertConditional.Select += new System.EventHandler(this.menuInsertConditional_Select);
			// 
			// menuIF
			// 
			this.menuIF.Index = 0;
			this.menuIF.Text = "If";
			this.menuIF.Click += new System.EventHandler(this.menuIF_Click);
			// 
			// menuElseIF
			// 
			this.menuElseIF.Index = 1;
			this.menuElseIF.Text = "Else If";
			this.menuElseIF.Click += new System.EventHandler(this.menuElseIF_Click);
			// 
			// menuElse
			// 
			this.menuElse.Index = 2;
			this.menuElse.Text = "Else";
			this.menuElse.Click += new System.EventHandler(this.menuElse_Click);
			// 
			// menuForEach
			// 
			this.menuForEach.Index = 12;
			this.menuForEach.Text = "Foreach";
			this.menuForEach.Visible = false;
			this.menuForEach.Click += new System.EventHandler(this.menuForEach_Click);
			// 
			// menuWhile
			// 
			this.menuWhile.Index = 13;
			this.menuWhile.Text = "Insert While Loop";
			this.menuWhile.Click += new System.EventHandler(this.menuWhile_Click);
			// 
			// mnuConvertToActionC
			// 
			this.mnuConvertToActionC.Index = 14;
			this.mnuConvertToActionC.Text = "Convert to WebAutomationReferences.ActionC";
			this.mnuConvertToActionC.Visible = false;
			this.mnuConvertToActionC.Click += new System.EventHandler(this.mnuConvertToActionC_Click);
			// 
			// menuConvertToScriptLet
			// 
			this.menuConvertToScriptLet.Index = 15;
			this.menuConvertToScriptLet.Text = "Convert Selected to ScriptLet";
			this.menuConvertToScriptLet.Visible = false;
			this.menuConvertToScriptLet.Click += new System.EventHandler(this.menuConvertToScriptLet_Click);
			// 
			// menuConditionalsSeperator
			// 
			this.menuConditionalsSeperator.Index = 16;
			this.menuConditionalsSeperator.Text = "-";
			// 
			// menuViewXml
			// 
			this.menuViewXml.Index = 17;
			this.menuViewXml.Text = "HIDE View Xml";
			this.menuViewXml.Visible = false;
			this.menuViewXml.Click += new System.EventHandler(this.menuViewXml_Click);
			// 
			// menuShowDomsDoc
			// 
			this.menuShowDomsDoc.Index = 18;
			this.menuShowDomsDoc.Text = "HIDE Show dom\'s Doc";
			this.menuShowDomsDoc.Visible = false;
			this.menuShowDomsDoc.Click += new System.EventHandler(this.menuShowDomsDoc_Click);
			// 
			// menuOptional
			// 
			this.menuOptional.Index = 19;
			this.menuOptional.Text = "Set as Optional";
			this.menuOptional.Click += new System.EventHandler(this.menuOptional_Click);
			// 
			// menuComment
			// 
			this.menuComment.Index = 20;
			this.menuComment.Text = "Insert Comment";
			this.menuComment.Click += new System.EventHandler(this.menuComment_Click);
			// 
			// menuSetBreakpoint
			// 
			this.menuSetBreakpoint.Index = 21;
			this.menuSetBreakpoint.Text = "Insert Breakpoint";
			this.menuSetBreakpoint.Click += new System.EventHandler(this.menuSetBreakpoint_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 22;
			this.menuItem9.Text = "-";
			// 
			// menuPlayNext
			// 
			this.menuPlayNext.Index = 23;
			this.menuPlayNext.Text = "Set Next Action";
			this.menuPlayNext.Click += new System.EventHandler(this.menuPlayNext_Click);
			// 
			// SaveScriptDialog
			// 
			this.SaveScriptDialog.FileName = "doc1";
			// 
			// lstvwScriptVariable
			// 
			this.lstvwScriptVariable.AllowDrop = true;
			this.lstvwScriptVariable.AltVisable = true;
			this.lstvwScriptVariable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstvwScriptVariable.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lstvwScriptVariable.DefaultBackColor = System.Drawing.Color.White;
			this.lstvwScriptVariable.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvwScriptVariable.DefaultSelectedColor = System.Drawing.Color.RoyalBlue;
			this.lstvwScriptVariable.DropMarker = ((ElroLor.TelnoTro.SystemCursors)(48));
			this.lstvwScriptVariable.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvwScriptVariable.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvwScriptVariable.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvwScriptVariable.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvwScriptVariable.DropMarkerLeftArrow = ((ElroLor.TelnoTro.SystemCursors)(448));
			this.lstvwScriptVariable.DropMarkerRightArrow = ((ElroLor.TelnoTro.SystemCursors)(-880));
			this.lstvwScriptVariable.Location = new System.Drawing.Point(8, 96);
			this.lstvwScriptVariable.Name = "lstvwScriptVariable";
			this.lstvwScriptVariable.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvwScriptVariable.SelectedIndex = -1;
			this.lstvwScriptVariable.SelectedItem = null;
			this.lstvwScriptVariable.ShowAsInvalidDropZone = false;
			this.lstvwScriptVariable.ShowColumnHeader = true;
			this.lstvwScriptVariable.ShowMarkersColumn = false;
			this.lstvwScriptVariable.Size = new System.Drawing.Size(260, 76);
			this.lstvwScriptVariable.SmallImageList = null;
			this.lstvwScriptVariable.TabIndex = 24;
			this.lstvwScriptVariable.ViewablePoint = new System.Drawing.Point(0, 0);
			// 
			// tmrRefreshScriptVar
			// 
			this.tmrRefreshScriptVar.Enabled = true;
			this.tmrRefreshScriptVar.Tick += new System.EventHandler(this.tmrRefreshScriptVar_Tick);
			// 
			// ScriptVariableMenu
			// 
			this.ScriptVariableMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.menuEditVariable,
																							   this.menuCreateVariable,
																							   this.menuItem14,
																							   this.menuRunOnce,
																							   this.menuItem7,
																							   this.menuRemoveGlobal});
			// 
			// menuEditVariable
			// 
			this.menuEditVariable.DefaultItem = true;
			this.menuEditVariable.Index = 0;
			this.menuEditVariable.Text = "Edit Variable";
			this.menuEditVariable.Click += new System.EventHandler(this.menuEditVariable_Click);
			// 
			// menuCreateVariable
			// 
			this.menuCreateVariable.Index = 1;
			this.menuCreateVariable.Text = "Create Variable";
			this.menuCreateVariable.Click += new System.EventHandler(this.menuCreateVariable_Click);
			// 
			// menuItem14
			// 
			this.menuItem14.Index = 2;
			this.menuItem14.Text = "-";
			// 
			// menuRunOnce
			// 
			this.menuRunOnce.Index = 3;
			this.menuRunOnce.Text = "Run Once";
			this.menuRunOnce.Click += new System.EventHandler(this.menuRunOnce_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Index = 4;
			this.menuItem7.Text = "-";
			// 
			// menuRemoveGlobal
			// 
			this.menuRemoveGlobal.Index = 5;
			this.menuRemoveGlobal.Text = "Delete Variable";
			this.menuRemoveGlobal.Click += new System.EventHandler(this.menuRemoveGlobal_Click);
			// 
			// lstvwParms
			// 
			this.lstvwParms.AllowDrop = true;
			this.lstvwParms.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstvwParms.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lstvwParms.DefaultBackColor = System.Drawing.Color.White;
			this.lstvwParms.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvwParms.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.lstvwParms.DropMarker = ((ElroLor.TelnoTro.SystemCursors)(48));
			this.lstvwParms.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvwParms.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvwParms.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvwParms.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvwParms.DropMarkerLeftArrow = ((ElroLor.TelnoTro.SystemCursors)(448));
			this.lstvwParms.DropMarkerRightArrow = ((ElroLor.TelnoTro.SystemCursors)(-870));
			this.lstvwParms.Location = new System.Drawing.Point(8, 56);
			this.lstvwParms.MouseOverPreSelect = false;
			this.lstvwParms.Name = "lstvwParms";
			this.lstvwParms.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvwParms.Selectable = false;
			this.lstvwParms.SelectedIndex = -1;
			this.lstvwParms.SelectedItem = null;
			this.lstvwParms.ShowAsInvalidDropZone = false;
			this.lstvwParms.ShowMarkersColumn = false;
			this.lstvwParms.Size = new System.Drawing.Size(260, 24);
			this.lstvwParms.SmallImageList = null;
			this.lstvwParms.TabIndex = 25;
			this.lstvwParms.ViewablePoint = new System.Drawing.Point(0, 0);
			// 
			// ParmMenu
			// 
			this.ParmMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuRemoveParm});
			this.ParmMenu.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			// 
			// mnuRemoveParm
			// 
			this.mnuRemoveParm.Index = 0;
			this.mnuRemoveParm.Text = "Remove";
			this.mnuRemoveParm.Click += new System.EventHandler(this.mnuRemoveParm_Click);
			// 
			// RecorderTreeView
			// 
			this.RecorderTreeView.AllowDrop = true;
			this.RecorderTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.RecorderTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.RecorderTreeView.DefaultBackColor = System.Drawing.Color.White;
			this.RecorderTreeView.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.RecorderTreeView.DropMarker = ((ElroLor.CalriRen.SystemCursors)(48));
			this.RecorderTreeView.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.RecorderTreeView.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.RecorderTreeView.DropMarkerColor = System.Drawing.Color.Gray;
			this.RecorderTreeView.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.RecorderTreeView.DropMarkerLeftArrow = ((ElroLor.CalriRen.SystemCursors)(448));
			this.RecorderTreeView.DropMarkerRightArrow = ((ElroLor.CalriRen.SystemCursors)(-886));
			this.RecorderTreeView.Location = new System.Drawing.Point(0, 176);
			this.RecorderTreeView.Name = "RecorderTreeView";
			this.RecorderTreeView.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.RecorderTreeView.Selectable = false;
			this.RecorderTreeView.SelectedNode = null;
			this.RecorderTreeView.ShowAsInvalidDropZone = false;
			this.RecorderTreeView.ShowMarkersColumn = false;
			this.RecorderTreeView.Size = new System.Drawing.Size(276, 264);
			this.RecorderTreeView.TabIndex = 12;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 439);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.statusBarPanel1,
																						  this.statusPanel});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(276, 22);
			this.statusBar1.TabIndex = 13;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel1.Width = 160;
			// 
			// lblScriptVariables
			// 
			this.lblScriptVariables.BackColor = System.Drawing.Color.Transparent;
			this.lblScriptVariables.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScriptVariables.Location = new System.Drawing.Point(8, 80);
			this.lblScriptVariables.Name = "lblScriptVariables";
			this.lblScriptVariables.Size = new System.Drawing.Size(136, 14);
			this.lblScriptVariables.TabIndex = 14;
			this.lblScriptVariables.Text = "Script Variables";
			// 
			// lblScriptParameters
			// 
			this.lblScriptParameters.BackColor = System.Drawing.Color.Transparent;
			this.lblScriptParameters.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblScriptParameters.Location = new System.Drawing.Point(8, 40);
			this.lblScriptParameters.Name = "lblScriptParameters";
			this.lblScriptParameters.Size = new System.Drawing.Size(136, 16);
			this.lblScriptParameters.TabIndex = 15;
			this.lblScriptParameters.Text = "Script Parameters";
			// 
			// ScriptletsMenu
			// 
			this.ScriptletsMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						   this.menuEditParameter,
																						   this.menuSetVariable});
			// 
			// menuEditParameter
			// 
			this.menuEditParameter.DefaultItem = true;
			this.menuEditParameter.Index = 0;
			this.menuEditParameter.Text = "Edit Parameter";
			this.menuEditParameter.Click += new System.EventHandler(this.menuEditParameter_Click);
			// 
			// menuSetVariable
			// 
			this.menuSetVariable.Index = 1;
			this.menuSetVariable.Text = "Set Parameter With Variable";
			this.menuSetVariable.Click += new System.EventHandler(this.menuSetVariable_Click);
			// 
			// ImageOfficeList
			// 
			this.ImageOfficeList.ImageSize = new System.Drawing.Size(16, 15);
			this.ImageOfficeList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageOfficeList.ImageStream")));
			this.ImageOfficeList.TransparentColor = System.Drawing.Color.Silver;
			// 
			// FunctionalTester
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(276, 461);
			this.Controls.Add(this.lstvwParms);
			this.Controls.Add(this.btnStop);
			this.Controls.Add(this.btnPlay);
			this.Controls.Add(this.btnRecord);
			this.Controls.Add(this.RecorderTreeView);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.lblScriptParameters);
			this.Controls.Add(this.lblScriptVariables);
			this.Controls.Add(this.lstvwScriptVariable);
			this.Controls.Add(this.pnlNowAvlArrow);
			this.Controls.Add(this.lblNewVersionAvaliable);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.MainMenu;
			this.MinimumSize = new System.Drawing.Size(284, 360);
			this.Name = "FunctionalTester";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Ixmerio Functional Tester";
			this.Resize += new System.EventHandler(this.FunctionalTester_Resize);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FunctionalTester_Closing);
			this.Load += new System.EventHandler(this.FunctionalTester_Load);
			this.Move += new System.EventHandler(this.FunctionalTester_Move);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.FunctionalTester_DragDrop);
			this.Activated += new System.EventHandler(this.FunctionalTester_Activated);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.FunctionalTester_DragEnter);
			this.btnRecord.ResumeLayout(false);
			this.btnPlay.ResumeLayout(false);
			this.btnStop.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statusPanel)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
