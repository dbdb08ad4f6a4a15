using System;
using System.IO;
using System.Net.Sockets;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
#if !testharness
using FunctionalTester;
#endif

namespace FunctionalTester
{
	/// <summary>
	/// Summary description for FunctionalTester.
	/// </summary>
	public partial class FunctionalTester : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ContextMenu TreeViewMenu;
		
		private System.Windows.Forms.MenuItem menuViewXml;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.OpenFileDialog OpenScriptDialog;
		private System.Windows.Forms.SaveFileDialog SaveScriptDialog;

		private Point m_SelectedScripletVariableLocation = new System.Drawing.Point(0,0);
		private System.Windows.Forms.MenuItem menuPlayNext;
		private System.Windows.Forms.MenuItem menuInsertAction;
		private ParseCommandLine.Arguments m_Arguments;
		private WebAutomationReferences.ActionC m_myActionC=null;
		private System.Windows.Forms.Form LoadedForm
		{
			get
			{
				return m_LoadedForm; 
			}
			set
			{
				if (m_LoadedForm != value)
				{
					// Dispose of loaded form - to make it slient
					if ( m_LoadedForm != null)
					{
						if (m_LoadedForm.Visible==true)
							m_LoadedForm.Close();
						m_LoadedForm = null;

					}
				}
				m_LoadedForm = value;
			}
		}

		private bool m_bAutoPlay = false;
		private ElroLor.TelnoTro.ListView lstvwScriptVariable;
		private System.Windows.Forms.Timer tmrRefreshScriptVar;
		private System.Windows.Forms.ContextMenu ScriptVariableMenu;
		private System.Windows.Forms.MenuItem menuRemoveGlobal;
		private System.Windows.Forms.MenuItem menuItem7;
		private WebAutomationReferences.ScriptletC m_SelectedScriptletC = null; 
		private int m_SelectedScriptletVariable = -1; 
		private ElroLor.CalriRen.TreeNode m_SelectedScriptletTreeNode = null;
		private string[] m_strarRecentFiles;
		private ElroLor.TelnoTro.ListViewSubItemControl m_SelectedParmSubItem = null;
		private ElroLor.TelnoTro.ListView lstvwParms;
		private System.Windows.Forms.MenuItem mnuConvertToActionC;
		private System.Windows.Forms.MenuItem menuInsertScriptlet;
		private System.Windows.Forms.MenuItem mnuNewSection;
		private System.Windows.Forms.MenuItem menuCreateVariable;
		private System.Windows.Forms.ContextMenu ParmMenu;
		private System.Windows.Forms.MenuItem menuConvertToScriptLet;
		private ElroLor.CalriRen.TreeView RecorderTreeView;
		private System.Windows.Forms.MenuItem menuSetBreakpoint;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPanel1;
		private System.Windows.Forms.MenuItem menuInsertBlankScriptlet;
		private bool m_bTreeNodeMove = true; 

		private global::FunctionalTester.Settings.frmSettings m_frmSettings = new global::FunctionalTester.Settings.frmSettings();
		private System.Windows.Forms.MenuItem menuNew;
		private System.Windows.Forms.MenuItem menuOpen;
		private System.Windows.Forms.MenuItem menuSave;
		private System.Windows.Forms.MenuItem menuSaveAs;
		private System.Windows.Forms.MenuItem menuExit;
		public System.Windows.Forms.MenuItem menuSlowPlay;
		private System.Windows.Forms.PictureBox picRecordButton;
		private System.Windows.Forms.Panel btnRecord;
		private System.Windows.Forms.Panel btnPlay;
		private System.Windows.Forms.Panel btnStop;
		private System.Windows.Forms.PictureBox picPlayButton;
		private System.Windows.Forms.PictureBox picStopButton;
		private System.Windows.Forms.MenuItem menuShowImageDisplay;
		private bool m_bShowNoPopUpMessage = true; 
		public bool ShowNoPopUpMessage
		{
			get { return m_bShowNoPopUpMessage; }
			set { m_bShowNoPopUpMessage = value; }
		}
		

		private System.Threading.Thread m_FlashRecordingThread=null;
		private System.Threading.Thread m_PlaybackThread=null;
		private System.Threading.Thread m_GeneratePageThread=null;

		private System.Threading.Thread m_CheckForUserInputThread=null;
		private System.Windows.Forms.MenuItem menuIF;
		private System.Windows.Forms.MenuItem menuElseIF;
		private System.Windows.Forms.MenuItem menuElse;
		private System.Windows.Forms.MenuItem menuForEach;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuOptional;
		private System.Windows.Forms.MenuItem menuComment;
		private System.Windows.Forms.MenuItem menuValidatedTitle;
		private System.Windows.Forms.MenuItem menuValidatedText;
		private System.Windows.Forms.MenuItem menuValidatedHtml;
		private System.Windows.Forms.MenuItem menuValidatedTotalNumofElem;
		private System.Windows.Forms.MenuItem menuValidatedMore;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem menuItem11;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuRecent1;
		private System.Windows.Forms.MenuItem menuRecent2;
		private System.Windows.Forms.MenuItem menuRecent3;
		private System.Windows.Forms.MenuItem menuRecent4;
		private System.Windows.Forms.MenuItem menuRecentSep;
		private System.Windows.Forms.MenuItem menuShowDomsDoc;
		private System.ComponentModel.IContainer components;

		public void SetState(WebAutomationReferences.Globals.enCurrentState state) 
		{
			if (InvokeRequired) 
			{
				SetState_Delegate del = new SetState_Delegate(SetState);
				Invoke(del, new Object[] {state});
			}
			else 
			{
				try
				{
					WebAutomationReferences.Globals.g_State =  state;
					if (RecorderTreeView.Nodes.Count > 0 ) RecorderTreeView.Nodes[0].BackColor = Color.White;
					if (WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Recording )
					{
						picRecordButton.Top = 4;
						btnRecord.BackgroundImage =  Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(@"FunctionalTester.Images.ButtonSelected.gif"), true);
						StartFlashStatusWindows("Recording","FunctionalTester.Images.RecordButtonIcon.ico");
	
					}
					else if (WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Playing || 
						WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Playing)
					{
						picPlayButton.Top = 4;
						btnPlay.BackgroundImage =  Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(@"FunctionalTester.Images.ButtonSelected.gif"), true);
						picPlayButton.Image =  Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(@"FunctionalTester.Images.PauseButton.gif"), true);
						StartFlashStatusWindows("Playing","FunctionalTester.Images.PlayButtonIcon.ico");
						toolTip1.SetToolTip(btnPlay, "Pause Playback");
						toolTip1.SetToolTip(picPlayButton, "Pause Playback");
	
					}
					else if (WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Stopping )
					{
						picStopButton.Top = 4;
						btnStop.BackgroundImage =  Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(@"FunctionalTester.Images.ButtonMouseDown.gif"), true);
						SetStatusWindows("Stopping","FunctionalTester.Images.StopButtonIcon.ico");
	
					}
					else if (WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Successful )
					{	
						SetButtonsToDefualts();		
						Globals.g_TreeViewMgr.ManagedTreeView.Nodes[0].BackColor = System.Drawing.Color.LightGreen;	
						ClearStatusWindow();
					}
					else if (WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Pause  || 
						WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Nothing || 
						WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.PlayOne || WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.ShuttingDown )
					{
						SetButtonsToDefualts();
						if(WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Pause)
						{
							StartFlashStatusWindows("Paused","FunctionalTester.Images.PauseButtonIcon.ico");
							toolTip1.SetToolTip(btnPlay, "Play loaded script");
							toolTip1.SetToolTip(picPlayButton, "Play loaded script");
						}
						
						else
						{
							ClearStatusWindow();
						}
					}
					else if(WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Error)
					{
						SetButtonsToDefualts();
						StartFlashStatusWindows("Error","FunctionalTester.Images.ErrorBallIcon.ico");

					}
					else if(WebAutomationReferences.Globals.g_State==WebAutomationReferences.Globals.enCurrentState.Exception)
					{
						SetButtonsToDefualts();
						StartFlashStatusWindows("Exception","FunctionalTester.Images.ErrorBallIcon.ico");

					}
					else
						System.Diagnostics.Debug.Assert(false,"State " + WebAutomationReferences.Globals.g_State + " is not recognized.");

				}
				catch(Exception ex)
				{
					WebAutomationReferences.Globals.ShowError(ex,"enState State");
				}
			}
		}
		public WebAutomationReferences.Globals.enCurrentState State
		{
			get { return WebAutomationReferences.Globals.g_State; }
		}
		public bool NewVersionAvailable
		{
			get { return lblNewVersionAvaliable.Visible; }
			set
			{
				m_MyXmlINIFile.SetValue("NewVersionAvail", value);
				if (value && !lblNewVersionAvaliable.Visible)
				{
					lblNewVersionAvaliable.Visible = true;
					pnlNowAvlArrow.Visible = true;
					int nOffset = lblNewVersionAvaliable.Height;
					btnPlay.Top += nOffset;
					btnRecord.Top += nOffset;
					btnStop.Top += nOffset;
					lblScriptParameters.Top += nOffset;
					lstvwParms.Top += nOffset;
					lblScriptVariables.Top += nOffset;
					lstvwScriptVariable.Top += nOffset;
					RecorderTreeView.Top += nOffset;
					RecorderTreeView.Height -= nOffset;
				}
			}
		}
		public string CurrentFeatures
		{
			get { return m_MyXmlINIFile.GetValue("CurrentFeatures", ""); }
			set { m_MyXmlINIFile.SetValue("CurrentFeatures", value); }
		}
		public WebAutomationReferences.ScriptMgr CurrentScriptMgr
		{
			get
			{
				if (m_CurrentScriptMgr == null)
					return TopLevelScriptMgr;
				else
					return m_CurrentScriptMgr;
			}
		}
		public WebAutomationReferences.ScriptMgr TopLevelScriptMgr
		{
			get
			{
				if (WebAutomationReferences.Globals.g_GlobalRefs == null)
					return null;
				else
					return WebAutomationReferences.Globals.g_GlobalRefs.g_ScriptMgr;
			}
		}
		private System.Windows.Forms.Label lblScriptVariables;
		private System.Windows.Forms.Label lblScriptParameters;
		private System.Windows.Forms.MenuItem menuSaveAll;
		private System.Windows.Forms.MenuItem menuEditAction;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuInsertConditional;
		private System.Windows.Forms.MenuItem menuInsertValidation;
		private System.Windows.Forms.MenuItem menuConditionalsSeperator;
		private System.Windows.Forms.StatusBarPanel statusPanel;
		private System.Windows.Forms.MenuItem menuItem3;

		private System.Windows.Forms.MenuItem menuEditVariable;
		private System.Windows.Forms.MenuItem mnuRemoveParm;
		private System.Windows.Forms.MenuItem menuCheckForUpdate;
		private System.Windows.Forms.MenuItem menuUserInfo;
		private System.Windows.Forms.MenuItem menuItem13;
		private System.Windows.Forms.LinkLabel lblNewVersionAvaliable;

		public XmlMgr.XmlMgr m_MyXmlINIFile = new XmlMgr.XmlMgr();
		private XmlView m_myXmlView = new XmlView();
		private string m_strTitleBar = "";
		private string m_strQuickLaunchFile = null;
		private ElroLor.CalriRen.TreeNode m_LastLoadedTreeNode = null;
		private System.Windows.Forms.Panel pnlNowAvlArrow;
		private System.Windows.Forms.MenuItem menuMainHelp;
		private System.Windows.Forms.MenuItem menuAbout;
		private System.Windows.Forms.MenuItem menuReportBug;
		private System.Windows.Forms.MenuItem menuRequestFeature;
		private System.Windows.Forms.MenuItem menuWriteFeedback;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuLocalHost;
		private System.Windows.Forms.MenuItem menuDomainMidaNia;
		private System.Windows.Forms.MenuItem menuAdminTurnOff;
		private System.Windows.Forms.MenuItem menuAdmin;
		private System.Windows.Forms.MenuItem menuOnlineHelp;
		private System.Windows.Forms.MenuItem menuWelcomePage;
		private System.Windows.Forms.MenuItem menuQuickStart;
		private System.Windows.Forms.MenuItem menuReportView;
		private System.Windows.Forms.ContextMenu ScriptletsMenu;
		private System.Windows.Forms.MenuItem menuSetVariable;
		private System.Windows.Forms.MenuItem menuEditParameter;
		private System.Windows.Forms.MenuItem menuGenerateReport;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuWhile;
		private System.Windows.Forms.MenuItem menuCopy;
		private DownloadForm m_downloadForm=null;
		private System.Windows.Forms.MenuItem menuRunOnce;
		private System.Windows.Forms.MenuItem menuItem14;
		private System.Windows.Forms.Form m_LoadedForm = null;
		private System.Windows.Forms.MenuItem menuSettings;
		private System.Windows.Forms.ImageList ImageOfficeList;
		private System.Windows.Forms.MenuItem menuEdit;
		private System.Windows.Forms.MenuItem menuTools;
		private System.Windows.Forms.MenuItem menuMainCopy;
		private System.Windows.Forms.MenuItem menuMainPaste;
		private System.Windows.Forms.MenuItem menuMainDelete;
		private System.Windows.Forms.MenuItem menuMainEdit;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem menuItem12;
		private System.Windows.Forms.MenuItem menuItem15;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuGeneratePage;
		private System.Windows.Forms.MenuItem menuPaste;
		private WebAutomationReferences.TreeViewStruct ScriptletTreeViewStruct = null;
		private WebAutomationReferences.ScriptMgr m_CurrentScriptMgr = null;

		public FunctionalTester(string[] args)
		{
			
			//
			// Required for Windows Form Designer support
			//
			try 
			{
				InitializeComponent();	
		    }
		    catch(Exception e)
			{
				WebAutomationReferences.Globals.ShowError(e,"FunctionalTester Initialize");
			}
			
			try
			{
				lstvwScriptVariable.Columns.Add("Variable Name", 105);
				lstvwScriptVariable.Columns.Add("Value", 85);
				lstvwScriptVariable.Columns.Add("Type",66);  
				m_strTitleBar = this.Text;
				m_Arguments = new ParseCommandLine.Arguments(args);  
				if (args.Length>0)
				{
					for(int counter=0; counter<args.Length;counter++)
						m_strQuickLaunchFile = m_strQuickLaunchFile + args[counter] + " ";
					m_strQuickLaunchFile = m_strQuickLaunchFile.TrimEnd();
					if(!File.Exists(m_strQuickLaunchFile))
					{
						m_strQuickLaunchFile = null;
						m_strQuickLaunchFile = m_Arguments["s"];
					}
				}
				m_bAutoPlay = Common.Parser.BooleanParser(m_Arguments["r"],false);
			}
			catch(Exception e)
			{
				WebAutomationReferences.Globals.ShowError(e,"FunctionalTester Args");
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
	}
}
