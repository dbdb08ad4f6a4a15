/*
 * Backs the main form's settings and menus. Recording settings are read and written through the
 * form's XML INI file. Handlers cover drag-and-drop and node moves on the recorder tree, inserting
 * validation, conditional and scriptlet actions, recent files, help and admin menus, and building
 * a support folder. Most handlers work on the shared RecorderTreeView selection, CurrentScriptMgr
 * and Globals.g_RecordMgr. Popup handlers recompute each item's enabled, checked and text state
 * every time a menu opens. The support folder is built on a separate thread held in
 * m_GeneratePageThread.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Net.Sockets;
using ParseCommandLine;

using mshtml;
using SHDocVw;
using ElroLor;

using Common;
using Buttons;
using WebAutomationReferences;
using XmlMgr;

namespace FunctionalTester
{
	public partial class FunctionalTester : System.Windows.Forms.Form
	{
		/// <summary>
		/// The constants are key names for top-level INI values. The nested Settings struct exposes
		/// static properties that map onto paths under Settings/Recording in the form's INI file.
		/// </summary>
		public struct INIValues
		{
			public const string LastUpdateCheck = "LastUpdateCheck";
			public const string NewVersionAvail = "NewVersionAvail";
			public const string SentRegistration = "SentRegistration";

			public const string CheckUpdateEveryXDays = "CheckUpdateEveryXDays";
			/// <summary>
			/// All setters, and the SmartRecording and RecordAll getters, need
			/// Globals.g_FunctionalTester and its m_MyXmlINIFile to exist. The other three getters
			/// return a built-in fallback when either is null, so they can be read before the form
			/// is built.
			/// </summary>
			public struct Settings
			{
				public static bool SmartRecording
				{
					get { return Globals.g_FunctionalTester.m_MyXmlINIFile.GetValue("Settings/Recording/SmartRecording",true); }
					set { Globals.g_FunctionalTester.m_MyXmlINIFile.SetValue ("Settings/Recording/SmartRecording",value); }
				}
				public static bool RecordAll
				{
					get { return Globals.g_FunctionalTester.m_MyXmlINIFile.GetValue("Settings/Recording/RecordAll",true); }
					set { Globals.g_FunctionalTester.m_MyXmlINIFile.SetValue ("Settings/Recording/RecordAll",value); }
				}
				/// <summary>
				/// Reports true when the form or its INI file is not yet available.
				/// </summary>
				public static bool AttachedToLeft
				{
					get
					{
						if (Globals.g_FunctionalTester == null || Globals.g_FunctionalTester.m_MyXmlINIFile == null )
							return true;
						else
							return Globals.g_FunctionalTester.m_MyXmlINIFile.GetValue("Settings/Recording/AttachedToLeft",true);
					}
					set		{ Globals.g_FunctionalTester.m_MyXmlINIFile.SetValue ("Settings/Recording/AttachedToLeft",value); }
				}

				/// <summary>
				/// Without the form or INI file, the current runtime value g_ImageBuffer is
				/// returned; that value is also passed to GetValue along with the path.
				/// </summary>
				public static int ImageBuffer
				{
					get
					{
						if (Globals.g_FunctionalTester == null || Globals.g_FunctionalTester.m_MyXmlINIFile == null )
							return WebAutomationReferences.Globals.g_ImageBuffer;
						else
							return Globals.g_FunctionalTester.m_MyXmlINIFile.GetValue("Settings/Recording/ImageBuffer",WebAutomationReferences.Globals.g_ImageBuffer);
					}
					set
					{
						// Clamps to the range 0..1000: -5 becomes 0, 2500 becomes 1000, 300 stays
						// 300. The clamped value goes to both the INI file and the runtime global
						// so they agree.
						value = Math.Max(0,value);
						value = Math.Min(1000,value);
						Globals.g_FunctionalTester.m_MyXmlINIFile.SetValue ("Settings/Recording/ImageBuffer",value);
						WebAutomationReferences.Globals.g_ImageBuffer = value; 
					}
				}
				public static long CompressionOfImage
				{
					get
					{
						if (Globals.g_FunctionalTester == null || Globals.g_FunctionalTester.m_MyXmlINIFile == null )
							return WebAutomationReferences.Globals.g_CompressionsOfImage;
						else
							return Globals.g_FunctionalTester.m_MyXmlINIFile.GetValue("Settings/Recording/CompressionsOfImage",WebAutomationReferences.Globals.g_CompressionsOfImage);
					}
					set
					{
						// Clamps to the range 1..100: 0 becomes 1, 150 becomes 100. Both the INI
						// file and g_CompressionsOfImage receive the same value.
						value = Math.Max(1,value);
						value = Math.Min(100,value);
						Globals.g_FunctionalTester.m_MyXmlINIFile.SetValue ("Settings/Recording/CompressionsOfImage",value);
						WebAutomationReferences.Globals.g_CompressionsOfImage = value; 
					}
				}
			}
		};

		/// <summary>
		/// A valid dropped file is handled in one of two ways. Dropped on empty space (no list
		/// item), it is opened as the script, but only if CheckLoadedFile agrees. Dropped on a
		/// node, it is inserted as a scriptlet before or after that node. Cancel is set for every
		/// valid file drop, even when the load is declined.
		/// </summary>
		private void RecorderTreeView_DragDrop(object sender, System.Windows.Forms.DragEventArgs e,ElroLor.TelnoTro.ListViewItem DragItem,ElroLor.TelnoTro.OTTEventArgs ottEventArgs,ref bool Cancel)
		{
			ElroLor.CalriRen.TreeNode treeNode;
			string strFilename="";
			if (ValidDragFileName(e,ref strFilename))
			{
				if (ottEventArgs.listViewItem == null)
				{
					if (CheckLoadedFile())
						LoadScript(strFilename);
				}
				else
				{
					// The cursor is converted to tree coordinates so DropAfter can compare it with
					// the target node's position.
					Point pntMouse = this.RecorderTreeView.PointToClient(System.Windows.Forms.Cursor.Position);
					treeNode = (ElroLor.CalriRen.TreeNode)ottEventArgs.listViewItem.Tag;
					InsertScriptlet(treeNode, strFilename, ElroLor.CalriRen.TreeView.DropAfter(pntMouse,treeNode));
				}

				Cancel = true;
			}
		}


		/// <summary>
		/// Hands the move to TreeNodeMove and leaves Cancel untouched.
		/// </summary>
		private void RecorderTreeView_BeforeTreeNodeMove(object sender,System.Windows.Forms.DragEventArgs e, ElroLor.CalriRen.TreeNode FromTreeNode,ElroLor.CalriRen.TreeNode ToTreeNode,bool bDropAfter,bool bAsChild,ref bool Cancel)
		{
			TreeNodeMove(FromTreeNode,ToTreeNode,bDropAfter,bAsChild);
		}

		private void menuValidatedTitle_Click(object sender, System.EventArgs e)
		{
			// The title check is set up as "Contains" with True as the expected result. The title
			// is then regenerated so the node text matches the new parameters, and the values are
			// written to the action's XML. With no node selected nothing is added.
			ElroLor.CalriRen.TreeNode treeNode = AddBaseAction(WebAutomationReferences.Globals.BuiltInFunctions.TitleContains);
			if (treeNode == null)
				return;
			TreeViewStruct ts = (TreeViewStruct)treeNode.Tag;
			ts.actionC.Functions[0].Variables[0].obj = null;
			ts.actionC.Functions[0].Variables[1].obj = "Contains";
			ts.actionC.Functions[0].Variables[2].obj = "True";
			ts.actionC.UpdateGenericTitle();
			ts.actionC.RefreshXmlValues();
			treeNode.Text = ts.actionC.Title;
		}

		/// <summary>
		/// Each of these three handlers inserts a base action with its default parameters after the
		/// selection and ignores the returned node.
		/// </summary>
		private void menuValidatedText_Click(object sender, System.EventArgs e)
		{
			AddBaseAction(WebAutomationReferences.Globals.BuiltInFunctions.InnerText);
		}

		private void menuValidatedHtml_Click(object sender, System.EventArgs e)
		{
			AddBaseAction(WebAutomationReferences.Globals.BuiltInFunctions.InnerHtml);
		}

		private void menuValidatedTotalNumofElem_Click(object sender, System.EventArgs e)
		{
			AddBaseAction(WebAutomationReferences.Globals.BuiltInFunctions.TotalNumberOfElements);
		}


		/// <summary>
		/// Computes where a popup should appear below treeNode. X is the larger of the node's left
		/// edge plus 30 and the tree's left edge minus 11, each offset by the tree's screen origin.
		/// For example, with origin X 200, node left 40 and tree left 10: 270 beats 199, so nX is
		/// 270. nY is the node's bottom plus the origin Y.
		/// </summary>
		private void SetFormLocation(ElroLor.CalriRen.TreeNode treeNode, ref int nX, ref int nY)
		{
			Point nsFormLocation = this.PointToScreen(RecorderTreeView.Location);
			nX = (treeNode.Bounds.Left + nsFormLocation.X + 30 > RecorderTreeView.Bounds.Left + nsFormLocation.X - 11)?treeNode.Bounds.Left + nsFormLocation.X + 30:RecorderTreeView.Bounds.Left + nsFormLocation.X - 11;
			nY = treeNode.Bounds.Bottom + nsFormLocation.Y;
		}
		/// <summary>
		/// A blank placeholder is inserted after the selection so the "verify" action picker can
		/// open beneath it. When the user picks a function, the placeholder is removed and the
		/// chosen action is inserted in its place. When the user cancels, only the placeholder is
		/// removed.
		/// </summary>
		private void menuValidatedMore_Click(object sender, System.EventArgs e)
		{
			int nX=0;
			int nY=0;

			RecorderTreeView.SelectedNode = Globals.g_RecordMgr.InsertBlankAction(RecorderTreeView.SelectedNode,true);
			RecorderTreeView.ClearAllSelected();
			RecorderTreeView.SelectedNode.Selected = true;

			frmActions newActions;
			newActions = new frmActions();
			newActions.LoadBasedOffFilter("verify");
			SetFormLocation(RecorderTreeView.SelectedNode, ref nX, ref nY);
			newActions.Location = PointToScreen(new Point(nX,nY));
			newActions.ShowDialog();
			if (newActions.Updated)
			{
				ElroLor.CalriRen.TreeNode newTreeNode;
				bool After = true;
				TreeViewStruct currentNode = (TreeViewStruct)RecorderTreeView.SelectedNode.Tag;
				MemberStruct fs = (MemberStruct)(newActions.Value.Tag);
				// The neighbour must be captured before the placeholder is deleted. The previous
				// sibling is preferred, with insertion after it. With no previous sibling, the
				// next sibling is used with insertion before it.
				if (RecorderTreeView.SelectedNode.PrevNode != null)
				{
					newTreeNode = RecorderTreeView.SelectedNode.PrevNode;
					After = true;
				}
				else
				{
					newTreeNode = RecorderTreeView.SelectedNode.NextNode;
					After = false;
				}

				// menuDelete_Click is called while the placeholder is still the selected node.
				menuDelete_Click(null,null);

				RecorderTreeView.SelectedNode = Globals.g_RecordMgr.InsertBlankBaseAction(newTreeNode,After,fs.Function);
				RecorderTreeView.ClearAllSelected();
				RecorderTreeView.SelectedNode.Selected = true;
			}
			else
			{
				menuDelete_Click(null,null);
			}
			// Forms shown with ShowDialog are not disposed when closed, so it is disposed here
			// explicitly.
			newActions.Dispose();
		}

		/// <summary>
		/// Returns null, inserting nothing, when no node is selected or the selected node has no
		/// Tag. Otherwise the new action goes after the selection, becomes the only selected node
		/// and is returned.
		/// </summary>
		private ElroLor.CalriRen.TreeNode AddBaseAction(WebAutomationReferences.Globals.FunctionStruct Function)
		{
			if (RecorderTreeView.SelectedNode == null || RecorderTreeView.SelectedNode.Tag == null)
				return null;

			TreeViewStruct currentNode = (TreeViewStruct)RecorderTreeView.SelectedNode.Tag;
			RecorderTreeView.SelectedNode = Globals.g_RecordMgr.InsertBlankBaseAction(RecorderTreeView.SelectedNode,true,Function);
			RecorderTreeView.ClearAllSelected();
			RecorderTreeView.SelectedNode.Selected = true;
			return RecorderTreeView.SelectedNode;
		}

		private void InsertScriptlet(ElroLor.CalriRen.TreeNode treeNode, string strFileName, bool bAfter)
		{
			ScriptletC scriptletC;
			TreeViewStruct ts = (TreeViewStruct)(treeNode.Tag);

			// The comparison ignores case via ToLower, so the current script cannot be inserted
			// into itself under a differently cased path.
			if (strFileName.ToLower() == CurrentScriptMgr.Filename.ToLower())
			{
				MessageBox.Show(this,"Can not insert a scriptlet into itself. This would cause an infinite loop.","Ixmerio Functional Tester",MessageBoxButtons.OK,MessageBoxIcon.Information);
			}
			else
			{
				scriptletC = new ScriptletC();
				// The scriptlet loads with the target node's scriptMgr. If loading fails, an error
				// is shown and the tree is left unchanged.
				if (!scriptletC.LoadScriptlet(ts.scriptMgr,null, strFileName))
				{
					MessageBox.Show(this,"Had a problem loading scriptlet '" + strFileName + "'.","Ixmerio Functional Tester",MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
				else
				{
					Globals.g_RecordMgr.InsertScriptlet(treeNode,scriptletC,bAfter);
				}
			}
		}
		#region Recent Files
		/// <summary>
		/// The Save items stay disabled unless a script is loaded; their captions use the script
		/// name, or "Untitled" when the name is empty. The recent list is hidden entirely when the
		/// array is empty or its first entry is null. Otherwise each non-null entry is shown in its
		/// matching menu item.
		/// </summary>
		private void menuFile_Popup(object sender, System.EventArgs e)
		{
			string File = "";
			string [] strLines;
			MenuItem menuItem=null;
			menuSave.Enabled = false;
			menuSaveAs.Enabled = false;
			menuSaveAll.Enabled = false;
			if (CurrentScriptMgr != null)
			{
				menuSave.Enabled = true;
				menuSaveAs.Enabled = true;
				menuSaveAll.Enabled = true;
				File = CurrentScriptMgr.ScriptName;
				if (File.Length == 0)
					File = "Untitled";
				menuSave.Text = "&Save " + File;
				menuSaveAs.Text = "Save " + File + " &As...";
			}

			if (m_strarRecentFiles.Length == 0 || m_strarRecentFiles[0]== null)
			{
				menuRecent1.Visible = false;
				menuRecent2.Visible = false;
				menuRecent3.Visible = false;
				menuRecent4.Visible = false;
				menuRecentSep.Visible = false;
			}
			else
			{
				for(int n=0;n<m_strarRecentFiles.Length;n++)
				{
					if (m_strarRecentFiles[n]!= null)
					{
						// Indexes 0 to 3 map onto the four fixed recent-file menu items.
						switch(n)
						{
							case 0:
								menuItem = menuRecent1;
								break;
							case 1:
								menuItem = menuRecent2;
								break;
							case 2:
								menuItem = menuRecent3;
								break;
							case 3:
								menuItem = menuRecent4;
								break;
						}

						File = m_strarRecentFiles[n];
						// Paths splitting into more than four backslash parts keep the first two
						// and last two parts. For example, C:\Users\me\Projects\Web\Login.nscr has
						// six parts and becomes C:\Users\...\Web\Login.nscr. Shorter paths are
						// shown whole.
						strLines = File.Split('\\');
						if (strLines.Length > 4)
							File = strLines[0] + "\\" + strLines[1] + "\\...\\" + strLines[strLines.Length - 2] + "\\" + strLines[strLines.Length - 1];
						menuItem.Text = File;
						menuItem.Visible = true;
					}
				}
				menuRecentSep.Visible = true;
			}
		}

		/// <summary>
		/// Each recent handler opens the entry at its own index, but only after CheckLoadedFile
		/// agrees.
		/// </summary>
		private void menuRecent1_Click(object sender, System.EventArgs e)
		{
			if (CheckLoadedFile())
				LoadScript(m_strarRecentFiles[0]);
		}

		private void menuRecent2_Click(object sender, System.EventArgs e)
		{
			if (CheckLoadedFile())
				LoadScript( m_strarRecentFiles[1]);
		}

		private void menuRecent3_Click(object sender, System.EventArgs e)
		{
			if (CheckLoadedFile())
				LoadScript( m_strarRecentFiles[2]);
		}

		private void menuRecent4_Click(object sender, System.EventArgs e)
		{
			if (CheckLoadedFile())
				LoadScript( m_strarRecentFiles[3]);
		}
		#endregion
		
		/// <summary>
		/// The handler expects a selected node. Else If is enabled only when the previous sibling's
		/// base function is IF or ELSEIF. Else is then enabled too, unless the selected node's own
		/// base function is ELSEIF. Missing ActionC objects are built on demand from the node's
		/// scriptMgr and xmlNode so the base function can be read.
		/// </summary>
		private void menuInsertConditional_Select(object sender, System.EventArgs e)
		{
			string strIF;
			FunctionC functionC=null;
			TreeViewStruct ts;
			ElroLor.CalriRen.TreeNode treeNode = RecorderTreeView.SelectedNode;
			Debug.Assert(treeNode != null,"You should not be calling this is there is no node selected");

			menuElseIF.Enabled = false;
			menuElse.Enabled = false;
			if (null != treeNode.PrevNode)
			{
				ts = (TreeViewStruct)treeNode.PrevNode.Tag;
				if (ts.actionC == null)
					ts.actionC = new ActionC(ts.scriptMgr,ts.xmlNode);
				if ((functionC = ts.actionC.BaseFunction) != null)
				{
					strIF = functionC.FunctionName;
					if (strIF == WebAutomationReferences.Globals.BuiltInFunctions.IF.FunctionName ||
						strIF == WebAutomationReferences.Globals.BuiltInFunctions.ELSEIF.FunctionName)
						menuElseIF.Enabled = true;
				}
			}
			if (menuElseIF.Enabled)
			{
				menuElse.Enabled = true;
				ts = (TreeViewStruct)treeNode.Tag;
				if (ts.actionC == null)
					ts.actionC = new ActionC(ts.scriptMgr,ts.xmlNode);
				if ((functionC = ts.actionC.BaseFunction) != null)
				{
					strIF = functionC.FunctionName;
					if (strIF != WebAutomationReferences.Globals.BuiltInFunctions.ELSEIF.FunctionName)
						menuElse.Enabled = true;
					else
						menuElse.Enabled = false;
				}
			}
		}


		/// <summary>
		/// The download dialog is created once and reused on later calls. LastUpdateCheck is
		/// stamped with the current time after the dialog closes, whatever the user did.
		/// </summary>
		private void menuCheckForUpdate_Click(object sender, System.EventArgs e)
		{
			if (m_downloadForm == null)
				m_downloadForm = new DownloadForm();
			m_downloadForm.ShowDialog(this);
			m_MyXmlINIFile.SetValue (INIValues.LastUpdateCheck,DateTime.Now);
		}

		private void menuUserInfo_Click(object sender, System.EventArgs e)
		{
			SendUserInfoForm m_SendUserInfoForm = new SendUserInfoForm();
			m_SendUserInfoForm.ShowDialog();
			m_SendUserInfoForm.Dispose();
			// Only when the registration dialog set the global flag is the flag recorded and the
			// INI file saved immediately.
			if (Globals.RegisterValues.bSentRegistryData)
			{
				m_MyXmlINIFile.SetValue(INIValues.SentRegistration,true);				
				m_MyXmlINIFile.SaveXmlFile();
			}
		}

		

		#region Help Menu
		private void menuWelcomePage_Click(object sender, System.EventArgs e)
		{
			string strURL = Product.ProductInformation.CreateRequestURL("WelcomePage");
			Common.Common.LoachDefaultBrowser(strURL);
		}

		private void menuOnlineHelp_Click(object sender, System.EventArgs e)
		{
			Globals.ShowSupportPage();
		}

		private void menuQuickStart_Click(object sender, System.EventArgs e)
		{
			string strURL="";
			strURL = Product.ProductInformation.CreateRequestURL("QuickStart");
			// m_bToolbarActive is set before navigating, and the page opens in the application's
			// own browser manager rather than the default browser.
			Globals.g_RecordMgr.m_bToolbarActive = true;
			WebAutomationReferences.Globals.g_GlobalRefs.g_BrowserMgr.Navigate(strURL);
		}

		/// <summary>
		/// Runs the same path as the Check for Update menu item.
		/// </summary>
		private void DownloadNow_Click(object sender, System.EventArgs e)
		{
			menuCheckForUpdate_Click(null,null);
		}

		/// <summary>
		/// The caption follows the registration flag: "Register App" until data has been sent,
		/// "Update Registry Info" after.
		/// </summary>
		private void menuMainHelp_Popup(object sender, System.EventArgs e)
		{
			if (!Globals.RegisterValues.bSentRegistryData)
				menuUserInfo.Text = "Register App";
			else
				menuUserInfo.Text = "Update Registry Info";
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			Common.Aboutfrm m_AboutForm = new Common.Aboutfrm();
			m_AboutForm.ShowDialog();
			m_AboutForm.Dispose();
		}

		private void menuReportBug_Click(object sender, System.EventArgs e)
		{
			Globals.ShowReportABug();
		}

		private void menuRequestFeature_Click(object sender, System.EventArgs e)
		{
			Globals.ShowRequestAFeature();
		}

		private void menuWriteFeedback_Click(object sender, System.EventArgs e)
		{
			Globals.ShowSendFeedback();
		}
		#endregion

		/// <summary>
		/// Any domain other than the one fixed remote value is shown as local host.
		/// </summary>
		private void menuAdmin_Popup(object sender, System.EventArgs e)
		{
			if (Product.ProductInformation.IxmerioDomain == "http://www.vendor.example/")
			{
				menuLocalHost.Checked = false;
				menuDomainMidaNia.Checked = true;
			}
			else
			{
				menuLocalHost.Checked = true;
				menuDomainMidaNia.Checked = false;
			}
		}

		private void menuDomainMidaNia_Click(object sender, System.EventArgs e)
		{
			Product.ProductInformation.IxmerioDomain = "http://www.vendor.example/";
		}

		private void menuLocalHost_Click(object sender, System.EventArgs e)
		{
			Product.ProductInformation.IxmerioDomain = "http://localhost/";
		}

		private void menuAdminTurnOff_Click(object sender, System.EventArgs e)
		{
			ShowAdminTools(false);
		}

		/// <summary>
		/// Toggles the visibility of the three admin items and switches the domain with them:
		/// showing selects local host, hiding selects the remote domain.
		/// </summary>
		private void ShowAdminTools(bool bShow)
		{
			this.menuViewXml.Visible = bShow;
			this.menuShowDomsDoc.Visible = bShow;
			this.menuAdmin.Visible = bShow;
			if (bShow)
				menuLocalHost_Click(null,null);
			else
				menuDomainMidaNia_Click(null,null);
		}



		/// <summary>
		/// Does nothing unless a scriptlet node, its ScriptletC and a non-negative parameter index
		/// have all been recorded. On OK, the parameter is stored, the node's Description is
		/// refreshed from the scriptlet title, and the node is redrawn.
		/// </summary>
		private void menuSetVariable_Click(object sender, System.EventArgs e)
		{
			if (m_SelectedScriptletTreeNode == null ||
				m_SelectedScriptletC == null ||
				m_SelectedScriptletVariable < 0)
				return;
			ValueStruct vsValue;
			DialogResult dr;
			VariableList variableList = new VariableList();
			vsValue = m_SelectedScriptletC.GetParameter(m_SelectedScriptletVariable);
			variableList.LoadLastValue(CurrentScriptMgr,vsValue,false);
			variableList.SetLoadLocation(m_SelectedScripletVariableLocation.X,m_SelectedScripletVariableLocation.Y);
			variableList.ShowDialog();
			dr = variableList.Return;
			if (dr == DialogResult.OK)
			{
				m_SelectedScriptletC.SetParameter(m_SelectedScriptletVariable,variableList.Value);
				((TreeViewStruct)(m_SelectedScriptletTreeNode).Tag).Description = m_SelectedScriptletC.Title;
				Globals.g_TreeViewMgr.RefreshTreeNode(m_SelectedScriptletTreeNode);
			}
			variableList.Dispose();
		}

		private void menuEditParameter_Click(object sender, System.EventArgs e)
		{
			ValueStruct vsValue;
			DialogResult dr;
			// Relies on the same selected-scriptlet fields as menuSetVariable. Extraction, the
			// variable name and the array location are cleared so the editor treats the value as a
			// literal.
			vsValue = m_SelectedScriptletC.GetParameter(m_SelectedScriptletVariable);
			vsValue.Extract = false;
			vsValue.VariableName = "";
			vsValue.ArrayLocation = ValueStruct.enArrayLocation.None;
			WebAutomationReferences.Globals.g_myfrmVariableEditor.LoadView(vsValue,false);
			// The editor form is a shared global, so it is not disposed here.
			WebAutomationReferences.Globals.g_myfrmVariableEditor.ShowDialog();
			dr = WebAutomationReferences.Globals.g_myfrmVariableEditor.Return;
			if (dr == DialogResult.OK)
			{
				m_SelectedScriptletC.SetParameter(m_SelectedScriptletVariable,vsValue);
				((TreeViewStruct)(m_SelectedScriptletTreeNode).Tag).Description = m_SelectedScriptletC.Title;
				Globals.g_TreeViewMgr.RefreshTreeNode(m_SelectedScriptletTreeNode);
			}
		}

		private void TreeViewMenu_Popup(object sender, System.EventArgs e)
		{
			menuPaste.Enabled = true;
			string data = Common.ClipboardClass.GetData();
			// Paste is enabled only when the clipboard text starts with "<Action".
			if (data == null || !data.StartsWith("<Action"))
				menuPaste.Enabled = false;
		}

		private void menuTools_Popup(object sender, System.EventArgs e)
		{
			menuGenerateReport.Enabled = true;
			if (Globals.g_ImageDisplay.Visible)
				menuShowImageDisplay.Checked = true;
			else
				menuShowImageDisplay.Checked = false;
			if (Globals.g_ReportView.Visible)
				menuReportView.Checked = true;
			else
				menuReportView.Checked = false;
			// Report generation needs at least one node, and the first node's last run must have
			// returned true.
			if (RecorderTreeView.Nodes.Count == 0)
				menuGenerateReport.Enabled = false;
			else
			{
				TreeViewStruct ts = (TreeViewStruct)RecorderTreeView.Nodes[0].Tag;
				if (ts.LastReturnStruct.bActionReturn == false)
					menuGenerateReport.Enabled = false;
			}
		}

		/// <summary>
		/// Every item is first reset to disabled with an "Action" caption. Any selected node
		/// enables Edit, and captions use its node type. Scriptlets allow only deletion, shown as
		/// "Remove Scriptlet". Base node types also allow copy and paste.
		/// </summary>
		private void menuEdit_Popup(object sender, System.EventArgs e)
		{
			menuMainEdit.Enabled = false;
			menuMainCopy.Enabled = false;
			menuMainPaste.Enabled = false;
			menuMainDelete.Enabled = false;
			menuMainEdit.Text = "Edit Action";
			menuMainCopy.Text = "Copy Action";
			menuMainPaste.Text = "Paste Action";
			menuMainDelete.Text = "Delete Action";
			if (this.RecorderTreeView.SelectedNode == null)
				return;
			TreeViewStruct ts = (TreeViewStruct)this.RecorderTreeView.SelectedNode.Tag;
			menuMainEdit.Enabled = true;
			menuMainEdit.Text = "Edit " + ts.nodeType.ToString();
			menuMainCopy.Text = "Copy " + ts.nodeType.ToString();
			menuMainPaste.Text = "Paste " + ts.nodeType.ToString();
			menuMainDelete.Text = "Delete " + ts.nodeType.ToString();
			if (ts.nodeType == WebAutomationReferences.Globals.NodeType.Scriptlet)
			{
				menuMainDelete.Enabled = true;
				menuMainDelete.Text = "Remove Scriptlet";
			}
			else if (WebAutomationReferences.Globals.BaseNodeType(ts.nodeType))
			{
				menuMainCopy.Enabled = true;
				menuMainPaste.Enabled = true;
				menuMainDelete.Enabled = true;
			}
		}

		/// <summary>
		/// These four forwarders pass null sender and event args, so the handlers they call must
		/// not depend on either.
		/// </summary>
		private void menuMainEdit_Click(object sender, System.EventArgs e)
		{
			menuEditAction_Click(null,null);
		}

		private void menuMainCopy_Click(object sender, System.EventArgs e)
		{
			menuCopy_Click(null,null);
		}

		private void menuMainPaste_Click(object sender, System.EventArgs e)
		{
			menuPaste_Click(null,null);
		}

		private void menuMainDelete_Click(object sender, System.EventArgs e)
		{
			menuDelete_Click(null,null);
		}

		/// <summary>
		/// The thread is created on demand and a click is ignored while it is still running.
		/// GeneratePage clears the field when it finishes, so the next click builds a new Thread; a
		/// finished Thread cannot be started again.
		/// </summary>
		private void menuGeneratePage_Click(object sender, System.EventArgs e)
		{
			if (m_GeneratePageThread == null)
				m_GeneratePageThread = new Thread(new ThreadStart(GeneratePage));
			if (m_GeneratePageThread.IsAlive)
				return;
			m_GeneratePageThread.Start();
		}

		/// <summary>
		/// Confirms with the user first. It then writes into a fresh temp folder: a copy of the
		/// script, the selected action's XPath, the current page with its frames, and a report.
		/// Finally it opens the folder. Errors are shown through ShowError, and the thread field is
		/// always cleared in finally.
		/// </summary>
		private void GeneratePage()
		{
			try
			{
				if (DialogResult.OK != MessageBox.Show("In order to collect the necessary information to send in with your bug please, do each one of the following if possible:\r\n\r\n* Load the script that contains the action with the error\r\n* Run the script to the action with the error or manually navigate to the error web page\r\n* Select the action within the tree view\r\n* Once completed click OK","Generate files to be sent in with a bug",MessageBoxButtons.OKCancel))
					return;
				string strTempDir = System.IO.Path.GetTempPath() + "MidaNiaTemp\\";
				// Any earlier folder is deleted first so files from a previous run are not mixed
				// in.
				if (Directory.Exists(strTempDir))
					Directory.Delete(strTempDir,true);
				Common.Common.CreateDirectory(strTempDir);
				string strFilename = CurrentScriptMgr.ScriptName;
				string strScriptFile = CurrentScriptMgr.Filename;
				// Filename and NeedToSave are captured before SaveScriptAs and restored after it,
				// so the loaded script keeps its own path and unsaved state.
				bool bNeedToSave = CurrentScriptMgr.NeedToSave;
				if (strFilename.Length == 0)
					strFilename = "No_Script_Name";
				CurrentScriptMgr.SaveScriptAs(strTempDir + strFilename + ".nscr");
				CurrentScriptMgr.Filename = strScriptFile;
				CurrentScriptMgr.NeedToSave = bNeedToSave;
				Common.Common.SaveToFile(strTempDir + "SelectedAction.txt","XPath of selected action: " + CurrentScriptMgr.CurActionXPath);
				GeneratePages(strTempDir,WebAutomationReferences.Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc);
				ParseCommandLine.Arguments oldArguments = m_Arguments;
				bool bAutoLaunch = Globals.g_ReportView.AutoLaunch;
				// For the duration of CreateReport, m_Arguments is swapped for a parsed "/l"
				// argument naming Report.nrpt in the folder, and AutoLaunch is turned off. Both
				// are restored afterwards.
				m_Arguments = new Arguments(new string[]{"/l",strTempDir + "Report.nrpt"});
				Globals.g_ReportView.AutoLaunch = false;
				CreateReport();
				m_Arguments = oldArguments;
				Globals.g_ReportView.AutoLaunch = bAutoLaunch;
				System.Diagnostics.Process.Start(strTempDir);
				MessageBox.Show("Attach the contents of the folder '" + strTempDir + "' into an email and send it to support@vendor.example.\r\n\r\nPlease include what your expected result was for the selected action.","Send the results to support@vendor.example",MessageBoxButtons.OK);
			}
			catch (Exception ex)
			{
				WebAutomationReferences.Globals.ShowError(ex,"GeneratePage");
			}
			finally
			{
				m_GeneratePageThread = null;
			}
		}

		/// <summary>
		/// Returns null on every path. When the document or its body is null, or reading them
		/// throws, nothing is written. Otherwise the page with rewritten frame links is saved as
		/// Main.htm.
		/// </summary>
		public static mshtml.HTMLDocument GeneratePages(string strOutputDirectory, mshtml.HTMLDocument doc)
		{
			string strHtml;
			int nFrameIndex = 0;
			try
			{
				if (doc == null || doc.body == null)
					return null;
			}
			catch
			{
				return null;
			}
			strHtml = OuputFrame(doc, strOutputDirectory, ref nFrameIndex);
			Common.Common.SaveToFile(strOutputDirectory + "Main.htm", strHtml);
			return null;
		}

		/// <summary>
		/// Returns the document's outer HTML with each frame's src pointing at a local FrameN.htm,
		/// and writes those frame files. nFrameIndex is a counter shared across recursion, so
		/// nested frames get distinct numbers. The first loop reserves numbers for this document's
		/// frames; the second writes them, recursing into nested framesets. Example: two top
		/// frames, the second holding two frames, gives Frame0 and Frame1, then Frame2 and Frame3
		/// inside Frame1.htm.
		/// </summary>
		private static string OuputFrame(mshtml.HTMLDocument doc, string strOutputDirectory, ref int nFrameIndex)
		{
			string strHtml;
			string strFrameHtml;
			string strFrameFile;
			int nStartIndex = nFrameIndex;
			mshtml.HTMLDocument frameDoc = null;
			try
			{
				if (doc == null || doc.body == null || doc.documentElement == null)
					return null;
				strHtml = doc.documentElement.outerHTML;
				for (int n = 0; n < doc.frames.length; n++)
				{
					strFrameFile = "Frame" + (nStartIndex + n).ToString() + ".htm";
					mshtml.IHTMLElementCollection frameElements = doc.getElementsByTagName("Frame");
					// Only elements with the "Frame" tag are looked up, and element n is matched
					// to frames-collection entry n.
					mshtml.HTMLFrameElement frameElement = (mshtml.HTMLFrameElement)frameElements.item(n, null);
					if (frameElement != null)
						strHtml = strHtml.Replace(frameElement.outerHTML, frameElement.outerHTML.Replace(frameElement.src, strFrameFile));
					nFrameIndex++;
				}
				for (int n = 0; n < doc.frames.length; n++)
				{
					strFrameFile = "Frame" + (nStartIndex + n).ToString() + ".htm";
					frameDoc = BrowserUtils.BrowserUtil.ExtractDoc(doc, n);
					if (frameDoc != null)
					{
						if (frameDoc.frames.length > 0)
							strFrameHtml = OuputFrame(frameDoc, strOutputDirectory, ref nFrameIndex);
						else
							strFrameHtml = frameDoc.documentElement.outerHTML;
						Common.Common.SaveToFile(strOutputDirectory + strFrameFile, strFrameHtml);
					}
				}
			}
			catch (Exception ex)
			{
				// On any exception, an HTML page describing the error is returned in place of the
				// document's HTML.
				strHtml = "<html><body><b>Exception was through while getting frame:</b><br><br>" + ex.ToString() + "</body></html>";
			}
			return strHtml;
		}

		private delegate void AfterNodeRefresh_Delegate(ElroLor.CalriRen.TreeNode treeNode);
		private delegate void AfterSelect_Delegate(object sender, ElroLor.CalriRen.TreeNode treeNode);
		private delegate void FunctionStub();
		private delegate void SetState_Delegate(WebAutomationReferences.Globals.enCurrentState state);
	}
}
