/*
 * Runs recorded scripts, builds XML run reports, handles the file menu and drives the recorder
 * tree's selection, repainting and drag-and-drop. The Play button only changes the shared State
 * field; a background loop polls that State, runs the script through the global playback manager
 * and, once the active node becomes null, calls CreateReport on the UI thread. CreateReport walks
 * the tree with LogActionsToReport, which writes each node's last result, functions and errors to
 * XML and folds their states into one overall result. Saving goes through the currently displayed
 * script manager, which UpdateDisplayView switches whenever a node from another script or
 * scriptlet is selected. ConvertToValidDrop rewrites a requested drop target and position into one
 * the tree accepts before the drop marker is drawn.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using SHDocVw;
using WebAutomationReferences;
using Product;
using ElroLor;
using ElroLor.CalriRen;
using ElroLor.TelnoTro;
using XmlMgr;
using Common;
using FunctionalTester.Settings;
using ParseCommandLine;

namespace FunctionalTester
{
    public partial class FunctionalTester : System.Windows.Forms.Form
    {		
        #region btnPlay_Click
        /// <summary>
        /// Acts as a play/pause toggle. A click while Playing only sets Pause and returns. A click
        /// while Recording first stops recording and then starts playback. The script is not run
        /// here: PlaybackThread starts running it when it sees State become Playing.
        /// </summary>
        private void btnPlay_Click(object sender, System.EventArgs e)
        {
            try
            {
				// When the expired flag is set, everything is stopped and the message is shown,
				// and no play state is set.
				if (Globals.RegisterValues.bExpired)
				{
					btnStop_Click(null, null);
					ShowExpiredWindow();
					return;
				}

                if ( State == Globals.enCurrentState.Playing )
                {
                    SetState( Globals.enCurrentState.Pause );
                    return;
                }
                else if ( State == Globals.enCurrentState.Recording )
                {
                    // Recording is stopped before playback so the two states never overlap, and
                    // the tree selection is then cleared.
                    btnStop_Click( null, null );
                    RecorderTreeView.SelectedNode = null;
                }

                // With no top node there is nothing to run, so the state goes back to Nothing
                // instead of Playing.
                if ( Globals.g_TreeViewMgr.TopTreeNode == null )
                {
                    MessageBox.Show( this, "No script has been loaded:\r\n\r\n ● Open a script by clicking on File->Open.\r\n ● Or create your own by clicking on the record button.\r\n", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Information );
                    SetState( Globals.enCurrentState.Nothing );
                }
                else
                {
                    SetState( Globals.enCurrentState.Playing );
                    CloseOpenForm( null );
                }
            }
            catch( Exception exp )
            {
                // Errors are shown through Globals.ShowError, tagged with the handler name,
                // instead of escaping into the message loop.
                Globals.ShowError( exp, "btnPlay_Click" );
            }
        }
        #endregion
        #region PlaybackThread
        /// <summary>
        /// Loops for the life of the form and uses Invoke for UI work, so it runs off the UI
        /// thread. Each pass waits, checking State every 100 ms, until State is Playing or PlayOne.
        /// It then makes one RunScript call, creates a report if the run finished, and goes back to
        /// waiting. It returns only when State becomes ShuttingDown while it is waiting.
        /// </summary>
        private void PlaybackThread()
        {
            while(true)
            {
                while (State != Globals.enCurrentState.Playing && 
                    State != Globals.enCurrentState.PlayOne )
                {
                    // ShuttingDown is checked only inside the wait, so a shutdown during RunScript
                    // takes effect after that call returns.
                    if ( this.State == Globals.enCurrentState.ShuttingDown )
                        return;
                    Thread.Sleep(100);
                }
                
                try
                {
                    // when active node is null, it means we are starting from the beginning
                    // so clear everything.
                    if( Globals.g_TreeViewMgr.ActiveTreeNode == null )
                    {
                        // A null active node marks a fresh run. Each item's cached actionC is
                        // dropped so that later access rebuilds it from its xmlNode and the
                        // previous run's results are not reused.
                        for(int x=0; x<RecorderTreeView.Tree.Items.Count; x++)
                        { 
                            ElroLor.CalriRen.TreeNode treeNode = (ElroLor.CalriRen.TreeNode)RecorderTreeView.Tree.Items[x].Tag;
                            if( treeNode != null && treeNode.Tag != null )
                            {
                                TreeViewStruct tStruct = (TreeViewStruct)treeNode.Tag;
                                if( tStruct.actionC != null )
                                    tStruct.actionC = null;
                            }
                        }

                        // Every script variable re-reads its value at the start of a fresh run,
                        // not when a paused run resumes.
                        for( int x=0;x<TopLevelScriptMgr.ScriptVarArray.Count; x++)
                            TopLevelScriptMgr.ScriptVarArray[x].RefreshValue();
                    }

                    // When RunScript returns with ActiveTreeNode null, the script is taken to have
                    // reached its end; otherwise the run stopped partway, and no report is made.
                    Globals.g_ScriptPlaybackMgr.RunScript();
                    
                    // if ActiveTreeNode is null then we are finished. 
                    if( Globals.g_TreeViewMgr.ActiveTreeNode == null )
                    {
                        // A report is made when the 'l' command-line argument is present, when the
                        // setting is Always, or when it is OnlyIfReportViewer and the report
                        // viewer is visible. CreateReport works with controls, so it is run on the
                        // UI thread through Invoke.
                        if( m_Arguments["l"] != null || 
                            Globals.g_ReportGenerateState == Globals.ReportGenerateState.Always || 
                            (Globals.g_ReportGenerateState == Globals.ReportGenerateState.OnlyIfReportViewer && Globals.g_ReportView.Visible ))
                        {
                            FunctionStub function = new FunctionStub( this.CreateReport );
						    Invoke( function );
                        }
                    }
                }
			    catch(ThreadAbortException)
				{ }
				catch( InvalidOperationException)
				{ }
                catch(Exception exp)
                {
                    // ThreadAbortException and InvalidOperationException are swallowed silently.
                    // Any other exception is shown, and in both cases the loop carries on to its
                    // next wait.
                    Globals.ShowError( exp, "PlaybackThread");
                }

                // With the 'r' argument the form is closed on the UI thread after every pass,
                // whether or not the run reached the end.
                if( m_Arguments["r"] != null )
                    Invoke( new FunctionStub( this.Close ) );
            }
            
        }

        #endregion

		/// <summary>
		/// Blocks the calling thread for 100 ms and then gives the recorder tree's window handle
		/// the focus.
		/// </summary>
		public void SetPlayBackFocus()
		{
            // make the tree view the active window
            System.Threading.Thread.Sleep(100);
            // set the correct active window
			ActiveWindow.SetFormUtil.SetFocus(  RecorderTreeView.Handle );

		}

        #region CreateReport
        /// <summary>
        /// This is where we create a report for every funciton that has ran. 
        /// </summary>
        private void CreateReport()
        {
            // index is the numeric suffix tried when the plain report file name is already taken;
            // it starts at 1.
            int index = 1;
            string filename;
            string FullPath2 = "";
			
			XmlNode xmlOutPagesNode;
			XmlNode xmlActionsNode;
			XmlMgr.XmlMgr _xmlMgr;
			ReportView.OverAllResults overAll ;
			TimeSpan TotalTimeSpan;
			Globals.enState Overallstate = Globals.enState.Successful;

			try
            {

				// Every node of the report goes into this one XmlMgr document, which starts as an
				// empty script named "Report".
				_xmlMgr = new XmlMgr.XmlMgr();
				_xmlMgr.CreateEmptyScript("Report");

				TotalTimeSpan = new TimeSpan(0);

                // An empty tree returns early, so no report file is written and the report viewer
                // is not updated.
                if ( RecorderTreeView.AllNodes.Length == 0 )
                    return;

				// The first node's TreeViewStruct supplies the script manager whose name and file
				// path head the report. An empty name becomes "Untitled".
				TreeViewStruct ts = (TreeViewStruct) RecorderTreeView.AllNodes[0].Tag;

				ScriptMgr scriptMgr = ts.scriptMgr;
				filename = scriptMgr.ScriptName;
				if( filename.Length == 0 )
					filename = "Untitled";
				
				// The overall result starts as NotSet with zero time, and both are overwritten
				// after the tree walk below.
				overAll = new ReportView.OverAllResults(_xmlMgr);
				overAll.ScriptName = filename;
				overAll.ScriptLocation = scriptMgr.Filename;
				overAll.OverallResult = Globals.enState.NotSet;
				overAll.TotalTime = TimeSpan.Zero;
				overAll.ReportCreationDate = System.DateTime.Now;

				xmlActionsNode = _xmlMgr.CreateXmlNode("Actions");
				xmlOutPagesNode = _xmlMgr.CreateXmlNode("Pages");
				// The walk starts at Nodes[0] and covers its siblings and all their descendants.
				// It adds each node's run time into TotalTimeSpan by ref and returns the worst
				// state it saw.
				Overallstate = LogActionsToReport(_xmlMgr, xmlActionsNode, xmlOutPagesNode, RecorderTreeView.Nodes[0], ref TotalTimeSpan );

				overAll.TotalTime = TotalTimeSpan;
				overAll.OverallResult = Overallstate;
               
                try
                {
					// If the command lineparameter was included, then save it the name 
					// provided, otherwise set up the report in the report directory
					if( m_Arguments["l"] != null )
						FullPath2 =  m_Arguments["l"];
					else
					{
						// Without 'l', the report path is the report folder + name + ".nrpt". If
						// that file exists, index is appended, starting at 1: for a script named
						// Login, Login.nrpt is tried first, then Login1.nrpt, then Login2.nrpt,
						// until one is free.
						FullPath2 = Product.ProductInformation.PATH_ReportPath + filename + ".nrpt";
						while( File.Exists(FullPath2) )
						{
							FullPath2 = Product.ProductInformation.PATH_ReportPath + filename + index.ToString() + ".nrpt";
							Interlocked.Increment(ref index);
						}
					}
					 // A failed save is reported, but the viewer update below still runs with the
					 // chosen path.
					 _xmlMgr.SaveXmlAsFile( FullPath2 );

                }
                catch(Exception exp)
                {
					Globals.ShowError(exp, "CreateReport_SaveFile");
                }

				// The report is added to the viewer only when the viewer is visible and no 'l'
				// path was given. A fresh OverAllResults object is read back from the same
				// document for it.
				if(Globals.g_ReportView.Visible && (null == m_Arguments["l"]))
				{
					ReportView.OverAllResults tmpOverall = new ReportView.OverAllResults(_xmlMgr); 
					Globals.g_ReportView.AddReport(filename, FullPath2, tmpOverall);
					// With AutoLaunch set, the report just added is opened at once.
					if ( Globals.g_ReportView.AutoLaunch )
						Globals.g_ReportView.ViewCurrentReport();
				}

            }
            catch(Exception exp)
            {
                Globals.ShowError(exp, "CreateReport");
            }

        }

		/// <summary>
        /// This is a recursive function that will check for sub nodes of every node
        /// and all the sub nodes order info.
        /// </summary>
        private Globals.enState LogActionsToReport(XmlMgr.XmlMgr xmlMgr, XmlNode xmlActionNode, XmlNode xmlPagesNode, ElroLor.CalriRen.TreeNode treeNode, ref TimeSpan TotalTimeSpan)
        {			
			// Walks treeNode and every sibling that follows it, and recurses into each node's
			// children. Child Actions are nested under their parent's Action element, while every
			// Page goes flat under the one Pages node. It returns the worst state found across
			// these nodes and their subtrees.
			string fullpage;
			XmlNode xmlPageNode, xmlTempNode, xmlTempNode2, xmlErrorNode;
			FunctionC fc;
			TreeViewStruct ts;
			// overallstate is what gets returned.  It will be accumulted over the entire tree.  No success or not means
			// this tree failed
			Globals.enState overallState = Globals.enState.Successful;
			Globals.enState childState = Globals.enState.Successful;

			try
			{

				// Null inputs return Successful, so a node with no children never worsens its
				// parent's state.
				if( xmlActionNode == null || xmlPagesNode == null || treeNode == null)
					return Globals.enState.Successful;

				for( ; treeNode != null; treeNode = treeNode.NextNode)
				{
					ts = (TreeViewStruct) treeNode.Tag;

					// Each node gets one Page element and one Action element; the Action element
					// is then passed down as the parent for the children's Actions.
					xmlPageNode = xmlMgr.CreateNewXmlNode( xmlPagesNode, "", "Page");
					xmlTempNode2 = xmlMgr.CreateNewXmlNode( xmlActionNode, "", "Action");

					// CDATA start and end markers in the captured HTML are replaced, so the page
					// text can neither open nor close a CDATA section. A base tag carrying the
					// node's Domain is put in front so that relative links in the stored page
					// resolve against that domain.
					fullpage = ts.LastReturnStruct.HtmlPage.Replace("<![CDATA[", "**RESERVED XML STRING**").Replace("]]>", "**RESERVED XML STRING**");
					fullpage = "<html><head><base href='" + ts.LastReturnStruct.Domain + "'></head></html>\r\n\r\n" + fullpage;

					ReportView.ActionResults ar = new ReportView.ActionResults(xmlMgr, xmlTempNode2);
					ar.Successful = ts.LastReturnStruct.bActionReturn;
					ar.ReturnState = ts.LastReturnStruct.ReturnState;
					ar.Title = treeNode.Text;
					ar.StartTime = ts.LastReturnStruct.StartTime;
					ar.FinishTime = ts.LastReturnStruct.FinishTime;
					// Outpage holds the XPath of this node's Page element, which is how an action
					// is linked to its stored page.
					ar.Outpage = Common.XmlHelper.CreateXPath(xmlPageNode);
					ar.Domain = ts.LastReturnStruct.Domain;

					xmlMgr.SetValue( xmlPageNode, "Html", fullpage);
										
					// A node whose actionC is null gets no Function entries, but its page, times
					// and state are still written.
					if( ts.actionC != null )
					{
                        // If writing the functions fails, the error is reported and the node's run
                        // time and children are still logged.
                        try
                        {
							for( int x=0; x<ts.actionC.Functions.Count; x++)
							{
								xmlTempNode = xmlMgr.CreateNewXmlNode( xmlTempNode2, "Functions", "Function");
								// return struct
								fc = ts.actionC.Functions[x];
								
								xmlMgr.SetValue( xmlTempNode, "ReturnState", fc.OverallReturn.ToString());
								xmlMgr.SetValue( xmlTempNode, "Return", fc.ReturnEditableDescription);
								xmlMgr.SetValue( xmlTempNode, "Title", fc.EditableDescription);

								// Each of the function's error messages becomes its own Error
								// element with a State and a Description.
								for( int i=0; i<fc.ErrorMessages.Count; i++)
								{
									xmlErrorNode = xmlMgr.CreateNewXmlNode( xmlTempNode, "Errors", "Error");
									xmlMgr.SetValue( xmlErrorNode, "State", fc.ErrorMessages[i].State.ToString());
									xmlMgr.SetValue( xmlErrorNode, "Description", fc.ErrorMessages[i].Description);
								}
							}
						}
						catch(Exception exp)
                        {
							Globals.ShowError( exp, "LogActionsToReport_ForLoop");
                        }
					}

                    // Run times are summed in pre-order: the node first, then its whole subtree
                    // through the recursive call.
                    TotalTimeSpan += ts.LastReturnStruct.RunTime;

					// The recursion starts at this node's FirstNode. A node with no children
					// passes null, which returns Successful.
					childState = LogActionsToReport(xmlMgr, xmlTempNode2, xmlPagesNode, treeNode.FirstNode, ref TotalTimeSpan );

					// Nothing changes while both the node and its subtree passed. Otherwise the
					// worst state seen so far is kept: Exception, then Error, then Warning.
					if ( !(Globals.enState.Successful == childState && 
						ts.LastReturnStruct.ReturnState == Globals.enState.Successful ) )
					{
						// Example: a Successful node with a Warning child makes the result
						// Warning; a later sibling with Error raises it to Error; an Exception
						// anywhere makes it Exception. Error never replaces Exception, and Warning
						// only replaces Successful. A state such as NotSet enters this block but
						// matches no rule, so it leaves the result unchanged.
						if ( Globals.enState.Error == childState ||
							Globals.enState.Error == ts.LastReturnStruct.ReturnState )
						{
							if ( overallState != Globals.enState.Exception ) overallState = Globals.enState.Error;
						}

						if ( Globals.enState.Warning == childState ||
							Globals.enState.Warning == ts.LastReturnStruct.ReturnState )
						{
							if ( overallState == Globals.enState.Successful ) overallState = Globals.enState.Warning;
						}
						if ( Globals.enState.Exception == childState ||
							Globals.enState.Exception == ts.LastReturnStruct.ReturnState )
						{
							overallState = Globals.enState.Exception;
						}
					}
				}
			}
			catch(Exception exp)
			{
				// An exception stops the walk over the remaining siblings, and the state gathered
				// so far is returned.
				Globals.ShowError( exp, "LogActionsToReport");
			}

			return overallState;
            
        }


        #endregion

        #region RunCurrentlyActiveNode
        /// <summary>
        /// Run the current selected node.
        /// </summary>
        private void RunCurrentlyActiveNode()
        {
            // If nothing is selected, then have select the top node.
            if( Globals.g_TreeViewMgr.ActiveTreeNode == null )
                Globals.g_TreeViewMgr.SetActiveNode();

            Globals.g_ScriptPlaybackMgr.RunCurrentNode();
        }
        #endregion
		#region ShowExpiredWindow
		/// <summary>
		/// Shows a modal error box that has no owner window.
		/// </summary>
		private void ShowExpiredWindow()
		{
			MessageBox.Show( "Ixmerio Functional Tester has expired! \r\n\r\nYou need to update your version by clicking on Help->'Check For Updates'."
				,"Ixmerio Functional Tester has expired"
				, MessageBoxButtons.OK
				, MessageBoxIcon.Error );
		}
		#endregion

        #region menuNew_Click
        /// <summary>
        /// Starts a new script. If CheckLoadedFile returns false, New is abandoned. Otherwise the
        /// default script is loaded and shown, and recording is started.
        /// </summary>
        private void menuNew_Click(object sender, System.EventArgs e)
        {
            if (!CheckLoadedFile())
                return;

            CloseOpenForm(null);

            Globals.g_RecordMgr.LoadDefaultScript();
            // Passing null makes UpdateDisplayView always rebuild, because its early return needs
            // a non-null node.
            UpdateDisplayView(null);
            
            // Setup the NeedToSaveChangedEventHandler
            Globals.g_GlobalRefs.g_ScriptMgr.xmlMgr.NeedToSaveChanged_Event -=
                new XmlMgr.NeedToSaveChanged_EventHandler(this.NeedToSaveChanged);
            // The handler is removed before it is added, so choosing New again on the same manager
            // still leaves one subscription. Removing a delegate that was never added does
            // nothing.
            Globals.g_GlobalRefs.g_ScriptMgr.xmlMgr.NeedToSaveChanged_Event +=
                new XmlMgr.NeedToSaveChanged_EventHandler(this.NeedToSaveChanged);

            UpdateTitle();

            // Recording begins at once unless it is already running.
            if( this.State != Globals.enCurrentState.Recording )
                btnRecord_Click(null, null);

        }
        #endregion
        #region menuSaveAll_Click
        /// <summary>
        /// Saves the top-level script if it has changes, then the script manager of every Scriptlet
        /// node that has changes. The first save that fails or is cancelled stops the rest.
        /// </summary>
        private void menuSaveAll_Click(object sender, EventArgs e)
        {
            if (Globals.g_GlobalRefs.g_ScriptMgr.NeedToSave)
            {
                if (!this.Save(Globals.g_GlobalRefs.g_ScriptMgr))
                    return;
            }

            // loop through all the open scriptlets, saving each one.
            foreach (ElroLor.CalriRen.TreeNode node in RecorderTreeView.AllNodes)
            {
                TreeViewStruct tsStruct = (TreeViewStruct)node.Tag;
                if (tsStruct != null && tsStruct.nodeType == Globals.NodeType.Scriptlet)
                {
                    // A scriptlet node's Tag holds a ScriptletC, and its own scriptMgr is saved
                    // separately from the top-level script.
                    ScriptletC sc = (ScriptletC)tsStruct.Tag;
                    if (sc.scriptMgr.NeedToSave)
                    {
                        if (!this.Save(sc.scriptMgr))
                            return;
                    }
                }
            }
            
        }
        #endregion

        #region menuSave_Click
        private void menuSave_Click(object sender, System.EventArgs e)
        {
            this.Save();
        }
        #endregion
        #region menuSaveAs_Click
        private void menuSaveAs_Click(object sender, System.EventArgs e)
        {
            this.SaveAs();
        }
        #endregion
        #region Save/SaveAs Methods: Save, SaveAs
        /// <summary>
        /// Saves whichever script manager is currently displayed, which may be a scriptlet's.
        /// </summary>
        private bool Save()
        {
            return this.Save(this.CurrentScriptMgr);
        }
        /// <summary>
        /// Returns true only when the script was written. A null manager returns false. A manager
        /// with a file name is checked for read-only and then saved over that same file. An
        /// untitled manager goes through Save As.
        /// </summary>
        private bool Save(ScriptMgr scriptMgr)
        {
            if (scriptMgr == null)
                return false;
            else if (scriptMgr.Filename.Length > 0)
            {
                if (!this.CheckFileForReadOnly(scriptMgr.Filename))
                    return false;

                return scriptMgr.SaveScriptAs(scriptMgr.Filename);
            }
            // An untitled script other than the one being edited is saved itself.
            else if (scriptMgr != this.CurrentScriptMgr)
                return this.SaveAs(scriptMgr);
            else
                return this.SaveAs();
        }
        /// <summary>
        /// Runs Save As for the displayed manager. On success, if the display is inside a
        /// scriptlet, that scriptlet's Ref is set to the new file name and its XML values are
        /// refreshed, so the scriptlet node records the new path.
        /// </summary>
        private bool SaveAs()
        {
            bool bSuccess = false;
            ScriptletC sletC = null;
            bSuccess = this.SaveAs(this.CurrentScriptMgr);

            if (bSuccess && this.ScriptletTreeViewStruct != null)
            {
                sletC = (ScriptletC)this.ScriptletTreeViewStruct.Tag;
                sletC.Ref  = this.CurrentScriptMgr.Filename;
                sletC.RefreshXmlValues();
            }

            return bSuccess;
        }
        /// <summary>
        /// SaveScriptAs is given the manager and the dialog title. The title and the recent-files
        /// list are updated only when that call reports success.
        /// </summary>
        private bool SaveAs(ScriptMgr scriptMgr)
        {
            
            if (scriptMgr != null && this.SaveScriptAs(scriptMgr, "Save Script As"))
            {
                // Update the Title
                UpdateTitle();

                // Add to the recent files menu
                this.AddRecentFile(scriptMgr.Filename);

                return true;
            }

            return false;
        }
        #endregion
        #region menuOpen_Click
        /// <summary>
        /// Stops any playback or recording, lets CheckLoadedFile abandon the open, makes sure the
        /// script folder exists, and then shows the .nscr open dialog.
        /// </summary>
        private void menuOpen_Click(object sender, System.EventArgs e)
        {
            if (this.State != Globals.enCurrentState.Nothing)
                this.btnStop_Click(null, null);

            // check to see if we need to save current file first
            if (!CheckLoadedFile())
                return ;

            Common.Common.CreateDirectory(ProductInformation.PATH_ScriptPath);
            
            this.OpenScriptDialog.Title = "Open Script";
            this.OpenScriptDialog.Filter = "Nscr Files (*.nscr)|*.nscr";
            this.OpenScriptDialog.FileName = "";
            // The dialog starts in the current script's folder; when that gives an empty string,
            // the default script folder is used.
            this.OpenScriptDialog.InitialDirectory = Common.Common.JustDirectory(Globals.g_GlobalRefs.g_ScriptMgr.Filename);
            if (this.OpenScriptDialog.InitialDirectory.Length == 0)
                this.OpenScriptDialog.InitialDirectory = ProductInformation.PATH_ScriptPath;

            if( DialogResult.OK ==  this.OpenScriptDialog.ShowDialog(this) )
            {
                try
                {
                    // If loading fails, the exception text is shown and the loaded script is
                    // cleared.
                    LoadScript(this.OpenScriptDialog.FileName);
                }
                catch( Exception exp )
                {
                    MessageBox.Show(this, "Had a problem loading file '" +  OpenScriptDialog.FileName + "'. " +
                        "\r\nException:\r\n\r\n" +
                        exp.ToString(), "Problem loading file", MessageBoxButtons.OK, MessageBoxIcon.Warning );

                    Globals.g_GlobalRefs.g_ScriptMgr.ClearLoadedScript();
                }
            }
        }
        #endregion

        #region menuSlowPlay_Click
        /// <summary>
        /// Only flips the check mark; the menu item's Checked value is the setting itself.
        /// </summary>
        private void menuSlowPlay_Click(object sender, System.EventArgs e)
        {
            this.menuSlowPlay.Checked = !this.menuSlowPlay.Checked;
        }
        #endregion
        #region menuShowImageDisplay_Click
        /// <summary>
        /// Shows or hides the image display to match the new check state, then recalculates the
        /// report view's position after either change.
        /// </summary>
        private void menuShowImageDisplay_Click(object sender, System.EventArgs e)
        {
            this.menuShowImageDisplay.Checked = !this.menuShowImageDisplay.Checked;

            if (this.menuShowImageDisplay.Checked)
                Globals.g_ImageDisplay.Show();
            else
                Globals.g_ImageDisplay.Hide();

            this.SetReportViewLocation();
        }
        #endregion
        #region menuReportView_Click
        /// <summary>
        /// The report viewer's visibility set here is also what decides OnlyIfReportViewer report
        /// creation in PlaybackThread and the viewer update in CreateReport.
        /// </summary>
        private void menuReportView_Click(object sender, System.EventArgs e)
        {
            this.menuReportView.Checked = !this.menuReportView.Checked;

            if (this.menuReportView.Checked)
                Globals.g_ReportView.Show();
            else
                Globals.g_ReportView.Hide();
            
        }
        #endregion
        #region menuExit_Click
        private void menuExit_Click(object sender, System.EventArgs e)
        {
            this.Close ();
        }
        #endregion

        #region menuGenerateReport_Click
        /// <summary>
        /// Builds a report on demand from each node's last recorded results, using the same path as
        /// the end of playback.
        /// </summary>
        private void menuGenerateReport_Click(object sender, System.EventArgs e)
        {
            this.CreateReport();
        }

        #endregion

        #region menuSettings_Click
        private void menuSettings_Click(object sender, System.EventArgs e)
        {
            // The settings file is assigned through the frmSettings type itself before the shared
            // dialog instance is shown.
            frmSettings.INIFile = m_MyXmlINIFile;
            // TopMost is copied from this form so the modal settings dialog matches its topmost
            // setting.
            m_frmSettings.TopMost = this.TopMost;

            m_frmSettings.ShowDialog();
        }
        #endregion

        #region RecorderTreeView_AfterTreeNodeSelect
        /// <summary>
        /// Moves to the UI thread if needed, clears the image display, repaints the node, and
        /// switches the display to the node's script manager. For an Action node it then loads the
        /// image held by the first function's first BASE variable.
        /// </summary>
        private void RecorderTreeView_AfterTreeNodeSelect(object sender, ElroLor.CalriRen.TreeNode treeNode )
        {
            try
            {
                if (treeNode == null || treeNode.TreeView == null)
                    return;
                // if we are not in the main form thread, invoke another thread that is 
                if (treeNode.TreeView.InvokeRequired)
                {
                    // The handler re-invokes itself synchronously on the UI thread with the same
                    // arguments, and this call returns once that is done.
                    AfterSelect_Delegate After_TreeNodeSelect_Delegate = new AfterSelect_Delegate(this.RecorderTreeView_AfterTreeNodeSelect);
                    this.Invoke(After_TreeNodeSelect_Delegate, new object[] { sender, treeNode });
                    return;
                }

                // unload the current image
                Globals.g_ImageDisplay.LoadImage(null);
                this.AfterTreeNodeRefresh(treeNode);

                // Kind of wrong here, but for now we will consider the tag
                // to be a TreeViewStruct
                TreeViewStruct tStruct = (TreeViewStruct)treeNode.Tag;

                this.UpdateDisplayView(tStruct);

                // Non-action nodes stop here, so the image display stays empty for them.
                if (tStruct.nodeType != Globals.NodeType.Action)
                    return;

                // actionC is built lazily from the node's xmlNode the first time it is needed.
                if (tStruct.actionC== null)
                    tStruct.actionC = new ActionC(tStruct.scriptMgr, tStruct.xmlNode);

                if (tStruct.actionC.Functions.Count == 0)
                    return;

                FunctionC func = tStruct.actionC.Functions[0];
                // Only Functions[0] is searched. The first variable whose type string names the
                // nested BASE type ends the search, and its image is loaded only when its obj is
                // set.
                for (int i = 0; i < func.Variables.Count; i++)
                {
                    if (func.Variables[i].type == "WebAutomationReferences.HtmlElementStruct+BASE")
                    {
                        if (func.Variables[i].obj != null)
                        {
                            Globals.g_ImageDisplay.LoadImage(((HtmlElementStruct.BASE)func.Variables[i].obj).ImageString);
                        }
                        break;
                    }
                }

            }
            catch (Exception exp)
            {
                Globals.ShowError(exp, "RecorderTreeView_AfterTreeNodeSelect");
            }

        }
        #endregion

        #region UpdateDisplayView
        private void UpdateDisplayView(TreeViewStruct treeViewStruct)
        {
            // Nothing is rebuilt when the node belongs to the script manager already shown. No
            // node (a script just opened) shows the top-level script.
            if (treeViewStruct != null && this.CurrentScriptMgr == treeViewStruct.scriptMgr)
                return;

            // The new manager is stored and ScriptletTreeViewStruct is cleared before the search
            // below, so a top-level node leaves no scriptlet recorded.
            this.m_CurrentScriptMgr = (treeViewStruct == null) ? null : treeViewStruct.scriptMgr;
            this.ScriptletTreeViewStruct = null;

            // For a scriptlet manager, the loop climbs through Parent from the selected node,
            // starting with that node, to the first Scriptlet-type node. SaveAs later uses that
            // struct to update the scriptlet's Ref.
            if (this.CurrentScriptMgr.Scriptlet)
            {
                ElroLor.CalriRen.TreeNode treeNode = treeViewStruct.treeNode;
                TreeViewStruct tsStruct = null;
                do
                {
                    tsStruct = (TreeViewStruct)treeNode.Tag;

                    if (tsStruct.nodeType == Globals.NodeType.Scriptlet)
                    {
                        this.ScriptletTreeViewStruct = tsStruct;
                        break;
                    }
                    treeNode = treeNode.Parent;
                } while (treeNode != null);
            }
            
            // The title, variables and parameters are refreshed for the newly displayed manager.
            UpdateTitle();      
            this.RefreshScriptVar();
            this.RefreshParameters();
            
            // Captions read "Script" in black for the top-level script and "Scriptlet" in green
            // for anything else.
            if (CurrentScriptMgr == this.TopLevelScriptMgr)
            {
                this.lblScriptVariables.Text = "Script Variables";
                this.lblScriptParameters.Text = "Script Parameters";
                this.lblScriptVariables.ForeColor = Color.Black;
                this.lblScriptParameters.ForeColor = Color.Black;
            }
            else
            {
                this.lblScriptVariables.Text = "Scriptlet Variables";
                this.lblScriptParameters.Text = "Scriptlet Parameters";   
                this.lblScriptVariables.ForeColor = Color.Green;
                this.lblScriptParameters.ForeColor = Color.Green;
            }

        }
        #endregion

        #region AfterTreeNodeRefresh
        /// <summary>
        /// Repaints one tree node from its state, in priority order: active with a breakpoint,
        /// active, breakpoint, optional and failed, failed, and otherwise no marker. Tomato serves
        /// as a "not set" value for the colours, and such a colour is left as it was on the node.
        /// </summary>
        private void AfterTreeNodeRefresh(ElroLor.CalriRen.TreeNode treeNode)
        {
            FunctionC func;
            string cmdFunction;
            bool selected =  false;
            Color foreColor = Color.Tomato;
            Color backColor = Color.Tomato;
            System.Drawing.Image markerImage = ElroLor.TelnoTro.MarkerImages.None;
            // highlighted starts as the node's selection state. The active, breakpoint and red
            // failure branches turn it off so their colours are not covered by the highlight
            // bitmap.
            bool highlighted = treeNode.Selected;
            try
            {
                if (treeNode == null || treeNode.TreeView == null)
                    return;

                // A refresh raised on another thread is re-invoked on the UI thread. The tree's
                // nodes already hand the playback thread's refreshes over to it.
                if (treeNode.TreeView.InvokeRequired)
                {
                    // Re-invokes itself on the UI thread through Invoke and then returns.
                    AfterNodeRefresh_Delegate after_TreeNodeSelect_Delegate = new AfterNodeRefresh_Delegate(this.AfterTreeNodeRefresh);
                    this.Invoke(after_TreeNodeSelect_Delegate, new object[] { treeNode });
                    return;
                }


                
                TreeViewStruct tsStruct = (TreeViewStruct)treeNode.Tag;

                if (tsStruct == null)
                    return;

                // The action is built lazily here too, so BaseFunction can be read below.
                if (tsStruct.actionC == null)
                    tsStruct.actionC = new ActionC(tsStruct.scriptMgr, tsStruct.xmlNode);


                // "Active" means equal to the tree manager's ActiveTreeNode, the current playback
                // position, which can differ from the user's selection.
                selected = treeNode.Equals(Globals.g_TreeViewMgr.ActiveTreeNode);
                treeNode.BackgroundImage = null;
               
                // An active breakpoint sets only the yellow background and its marker; the text
                // colour is left unchanged.
                if (selected && tsStruct.Breakpoint)
                {
                    backColor = Color.Yellow;
                    markerImage = ElroLor.TelnoTro.MarkerImages.ActiveBreakPoint;
                }
                else if (selected)
                {
                    backColor = Color.Yellow;
                    foreColor = Color.Black;
                    markerImage = ElroLor.TelnoTro.MarkerImages.YellowArrow;
                    highlighted = false;
                }
                else if (tsStruct.Breakpoint)
                {
                    backColor = Color.DarkRed;
                    foreColor = Color.White;
                    markerImage = ElroLor.TelnoTro.MarkerImages.RedPoint;
                    highlighted = false;
                }
                else if (tsStruct.Optional && !tsStruct.LastReturnStruct.bActionReturn)
                {
                    // An optional node that failed only turns the first control in its second
                    // column red; the node's own colours are not changed.
                    treeNode.listViewItem.SubItems[1].SubItemControls[0].ForeColor = Color.Red;
                    markerImage = ElroLor.TelnoTro.MarkerImages.None;
                }
                else if (!tsStruct.LastReturnStruct.bActionReturn)
                {
                    // A failed node is painted red unless its base function is IF, ELSEIF or ELSE.
                    // A failed node with no base function gets no colour change and keeps its
                    // marker.
                    if ((func = tsStruct.actionC.BaseFunction) != null)
                    {
                        cmdFunction = func.FunctionName;
                        if (cmdFunction != Globals.BuiltInFunctions.IF.FunctionName
                                    && cmdFunction != Globals.BuiltInFunctions.ELSEIF.FunctionName
                                    && cmdFunction != Globals.BuiltInFunctions.ELSE.FunctionName)
                        {

                            backColor = Color.Red;
                            foreColor = Color.Black;
                            markerImage = ElroLor.TelnoTro.MarkerImages.None;
                            highlighted = false;
                        }
                    }
                }
                else
                {
                    markerImage = ElroLor.TelnoTro.MarkerImages.None;
                }



                // Example: a successful node that is neither active nor a breakpoint leaves both
                // colours Tomato, so it keeps its current colours and only gets the None marker.
                if (foreColor != Color.Tomato)
                    treeNode.ForeColor = foreColor;

                if (backColor != Color.Tomato)
                    treeNode.BackColor = backColor;

                // A highlighted node gets black text and the SelectedItem bitmap, which is loaded
                // from the embedded resources on every refresh.
                if (highlighted)
                {
                    treeNode.ForeColor = Color.Black;
                    treeNode.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.SelectedItem.bmp"), true);
                }

                // The marker image is assigned on every refresh, and None clears the marker from
                // an earlier state.
                treeNode.MarkerImage = markerImage;
            }
            catch
            {
            }


        }




        #endregion

        #region RecorderTreeView_BeforeTreeNodeSelect
        /// <summary>
        /// Runs before the selection changes. It records the node's XPath as the current action in
        /// the web automation's script manager. When moving to another node while a loaded form is
        /// visible, it closes the form and cancels the move.
        /// </summary>
        private void RecorderTreeView_BeforeTreeNodeSelect(object sender, ElroLor.CalriRen.TreeNode treeNode, ElroLor.TelnoTro.ListViewSubItem listViewSubItem, ElroLor.TelnoTro.ListViewSubItemControl listViewSubElem, ref bool Cancel)
        {
            // Debug.Assert only checks in debug builds; in release builds a null node or Tag
            // reaches the cast below.
            Debug.Assert(treeNode != null  && treeNode.Tag != null, "These need to be set");

            // get the current state and display in the textbox.
			TreeViewStruct tStruct = (TreeViewStruct)treeNode.Tag;

            Globals.g_WebAutomation.CurrentScriptMgr.CurActionXPath = tStruct.XPath;
			
			// Clicking the node that is already selected keeps LoadedForm as it is.
			if (treeNode != RecorderTreeView.SelectedNode)
			{
                // We need to check to see if we are on a different node and there is a form that is open. 
                if (this.LoadedForm != null)
                {
                    // if a form has been loaded and the mouse is moved to another treenode, close the form.
                    this.m_bTreeNodeMove = false;
                    // A visible form is closed and the selection change is cancelled. On the next
                    // click the form is no longer visible, so LoadedForm is cleared and the move
                    // goes ahead.
                    if (this.LoadedForm.Visible)
                    {
                        this.LoadedForm.Close();
                        Cancel = true;
                        return;
                    } 
                } 

                // Moving to another node with no visible form forgets the loaded form.
                this.LoadedForm = null;
			}

        }
        #endregion

        #region RecorderTreeView_DoubleClick
        /// <summary>
        /// Passes the selected node and the click details to DoubleClickOnTreeNode; Cancel is never
        /// changed.
        /// </summary>
        private void RecorderTreeView_DoubleClick(object sender, EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
        {
            // go into edit function form when double clicked on script

            try
            {
                this.DoubleClickOnTreeNode(this.RecorderTreeView.SelectedNode, ottEventArgs);
            }
            catch (Exception exp)
            {
                Globals.ShowError(exp, "RecorderTreeView_DoubleClick");
            }
        }

        #endregion

        #region RecorderTreeView_BeforeDropMarkMove
        /// <summary>
        /// Sets where the drop marker is drawn. Its arrows start at the target's left edge and span
        /// the dragged node's width, and they are indented 13 pixels when the drop would make a
        /// child. An invalid drop only sets ValidDrop to false; Y is never changed.
        /// </summary>
        private void RecorderTreeView_BeforeDropMarkMove( ElroLor.CalriRen.TreeNode FromTreeNode, ElroLor.CalriRen.TreeNode ToTreeNode, bool bDropAfter,bool bAsChild, System.Drawing.Point MouseLocation, ref int Y, ref int LeftArrowX, ref int RightArrowX, ref bool ValidDrop)
        {
            
            LeftArrowX = ToTreeNode.Bounds.X; 
            RightArrowX = LeftArrowX + FromTreeNode.Bounds.Width; 
            // ConvertToValidDrop may replace the target and flip the flags. These new values only
            // place the arrows and are not passed back to this handler's caller.
            if( ValidDrop && ToTreeNode != null && ConvertToValidDrop(FromTreeNode, ref ToTreeNode, ref bDropAfter, ref bAsChild))
            {	
                if( bAsChild )
                {
                    LeftArrowX = ToTreeNode.Bounds.X + 13; 
                    RightArrowX = LeftArrowX + FromTreeNode.Bounds.Width; 
                }
                else
                {
                    LeftArrowX = ToTreeNode.Bounds.X;  
                    RightArrowX = LeftArrowX + FromTreeNode.Bounds.Width; 
                }
            }
            else
                ValidDrop = false; 
        }


        /// <summary> Check to see moving ToNode in relation to FromNode is valid</summary>
        /// <param name="FromTreeNode">Node being moved.</param>
        /// <param name="ToTreeNode">Attached Node.</param>
        /// <param name="bDropAfter">Attach After is Set to true.</param>
        /// <param name="bAsChild">Attached as Child set to true.</param>
        private bool ConvertToValidDrop( ElroLor.CalriRen.TreeNode FromTreeNode, ref ElroLor.CalriRen.TreeNode ToTreeNode,  ref bool bDropAfter,  ref bool bAsChild )
        {
            // Turns a requested drop into one the tree allows, changing the target, bDropAfter and
            // bAsChild in place, or returns false. The first stage handles conditional targets and
            // drops before a node; the second stage sorts the final target by type.
            ElroLor.CalriRen.TreeNode parent;
            
            FunctionC ToNodeFunc = null, FromNodeFunc = null,nextFunc = null;
            TreeViewStruct ToNodeStruct = null, FromNodeStruct = null, nextStruct = null;
            Globals.NodeType ToNodeType, FromNodeType; 
            // make sure the from node is not in the treenode.
            for(parent = ToTreeNode; parent != null; parent = parent.Parent)
            {
                // If the dragged node is found while climbing from the target, the drop is
                // rejected, because a node cannot go inside its own subtree.
                if( FromTreeNode == parent )
                    return false;
            }

            FromNodeStruct = (TreeViewStruct)FromTreeNode.Tag;
            ToNodeStruct = (TreeViewStruct)ToTreeNode.Tag;

            // The target's action is built lazily so its base function can be checked.
            if (ToNodeStruct.actionC == null)
                ToNodeStruct.actionC = new ActionC(ToNodeStruct.scriptMgr, ToNodeStruct.xmlNode);
            ToNodeFunc = ToNodeStruct.actionC.BaseFunction;

            FromNodeType = FromNodeStruct.nodeType;
            ToNodeType = ToNodeStruct.nodeType;

            // Nothing may be dropped before the script title.
            if( !bDropAfter && ToNodeType == Globals.NodeType.ScriptTitle)
                return false;
            
            // Conditional target: a drop before it moves to after the previous visible node. A
            // non-base node dropped after it as a sibling becomes its child. A base node becomes a
            // child only when the next sibling is ELSEIF or ELSE; otherwise it stays a sibling and
            // is accepted at once.
            if( ToNodeFunc != null && Globals.ConditionalAction(ToNodeFunc.FunctionName))
            {
                if( !bDropAfter )
                {
                    ToTreeNode = ToTreeNode.PrevVisibleNode;
                    bAsChild = false;
                    bDropAfter = true;
                }
                else if( !bAsChild && !Globals.BaseNodeType(FromNodeStruct))
                    bAsChild = true; 
                else if( !bAsChild && ToTreeNode.NextNode != null)
                {
                    // With no next sibling, a base node dropped as a sibling is not decided here
                    // and falls through to the second stage.
                    nextStruct = (TreeViewStruct)ToTreeNode.NextNode.Tag;
                    if (nextStruct.actionC == null)
                        nextStruct.actionC = new ActionC(nextStruct.scriptMgr, nextStruct.xmlNode);
                    nextFunc = nextStruct.actionC.BaseFunction;

                    // A following comment or scriptlet has no function.
                    if(nextFunc != null && (nextFunc.FunctionName == Globals.BuiltInFunctions.ELSEIF.FunctionName 
                            || nextFunc.FunctionName == Globals.BuiltInFunctions.ELSE.FunctionName))
                        bAsChild = true;
                    else
                    {
                        // Example: a base node dropped after an IF that is followed by an ordinary
                        // action stays a sibling after the IF. If the IF were followed by ELSE,
                        // the node would become the IF's child instead of sitting between IF and
                        // ELSE.
                        bAsChild = false;
                        bDropAfter = true;
                        return true;
                    }
                }
            }
            else if (!bDropAfter)
            {
                // If the to node is not an if we are dropping after and we are droping a
                // function node, then we want to select the above non function node and
                // drop after it instead as a sibling
                if (FromNodeType == Globals.NodeType.Action)
                {
                    // Make sure if there is a Brother, that's the one that gets selected.
                    if (ToTreeNode.PrevNode != null)
                        ToTreeNode = ToTreeNode.PrevNode;
                    else
                        ToTreeNode = ToTreeNode.Parent;

                    ToNodeStruct = (TreeViewStruct)ToTreeNode.Tag;
                }
                else
                {
                    // A non-action node dropped before its target is moved to after the previous
                    // visible node instead.
                    ToTreeNode = ToTreeNode.PrevVisibleNode;
                    ToNodeStruct = (TreeViewStruct)ToTreeNode.Tag;
                }
                // Both before-drop paths end as a drop after the new target.
                bDropAfter = true;
            }
                        
            // The target is read again because the steps above may have replaced ToTreeNode.
            ToNodeStruct = (TreeViewStruct)ToTreeNode.Tag;
            if (ToNodeStruct.actionC == null)
                ToNodeStruct.actionC = new ActionC(ToNodeStruct.scriptMgr, ToNodeStruct.xmlNode);
            ToNodeFunc = ToNodeStruct.actionC.BaseFunction;
            ToNodeType = ToNodeStruct.nodeType;

            // The only nodes that can go after the ROOT node are:
            if(ToNodeType == Globals.NodeType.ScriptTitle)
            {
                // Anything dropped onto the script title becomes its child.
                bAsChild = true;
                bDropAfter = true;
            }
            // Only functions can be dropped onto a scriptlet
            else if (ToNodeType == Globals.NodeType.Scriptlet)
            {
                // A scriptlet accepts only Action nodes, always as children; any other type is
                // rejected.
                if (FromNodeType == Globals.NodeType.Action)
                {
                    bAsChild = true;
                    bDropAfter = true;
                }
                else
                    return false;
            }
            else if(CheckLevelElements(ToNodeStruct, FromNodeStruct))
            {
                // Everything else goes after other function nodes
                // unless it is an if, elseif, or else, then it can go as child
                if (bAsChild && bDropAfter != false && ToNodeFunc != null && Globals.ConditionalAction(ToNodeFunc.FunctionName))
                    bAsChild = true;
                else
                    bAsChild = false;
            }
            else if (FromNodeType == Globals.NodeType.Action && ToNodeFunc != null && Globals.ConditionalAction(ToNodeFunc.FunctionName))
            {
                // An Action dropped onto a conditional target becomes its child.
                bAsChild = true;
                bDropAfter = true;
            }
            else if(Globals.ConditionalAction(ToNodeStruct))
            {
                // A target that is conditional by its struct, even when its base-function check
                // above did not match, also takes the dragged node as a child.
                bAsChild = true;
                bDropAfter = true;
            }
            else if(ToNodeType == Globals.NodeType.Action && Globals.BaseNodeType(FromNodeStruct))
            {
                // A base node dropped onto an Action becomes the Action's child.
                bAsChild = true;
                bDropAfter = true;
            }
            else
                return false;

            // Every accepted case reaches here with the target and flags already rewritten through
            // the ref parameters.
            return true;
        }

       #endregion
       
    }

}
