/*
 * Plays back a script held as a tree of nodes, starting from the tree manager's active node.
 * RunScript calls RunCurrentNode repeatedly. For an action node, RunCurrentNode hands off to
 * RunAllFunctionsWithinAction, whose calls pass through RunFunction, RunThisFunction and
 * ExecuteFunction down to a reflective invoke. HandleReturn then stores each return value in the
 * script or local variable list. Movement through the tree happens only through the shared active
 * node, advanced with MoveToNextNode or MoveToNextSiblingNode, or cleared to stop. The instance's
 * stacks and the remembered wait-on-browser function carry state from one function or node to the
 * next, so calls must run in tree order.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Windows.Forms;
using WebAutomationReferences;
using mshtml;
using Globals = WebAutomationReferences.Globals;
using TesterGlobals = FunctionalTester.Globals;

namespace ScriptPlaybackMgr
{
	/// <summary>
	/// One instance holds the conditional, group and wait-on-browser state across every node it
	/// plays, so that state outlives a single action.
	/// </summary>
	public class ScriptPlaybackMgr
	{
		/// <summary>
		/// RunThisFunction pushes each IF or ELSEIF result here, and the next ELSE or ELSEIF pops
		/// it to decide whether its branch is skipped.
		/// </summary>
		Stack m_myConditionalStack = new Stack();
		/// <summary>
		/// Holds the functions that opened an and/or group. When the outermost one is popped, the
		/// combined result is written into that opener's local variable.
		/// </summary>
		Stack m_myGroupStack = new Stack();
		/// <summary>
		/// The last function of the most recent action that ended in a wait-on-browser call, used
		/// to jump back to that action when a later action fails.
		/// </summary>
		FunctionC m_LastWaitOnBrowserFunctionC = null;
		ElroLor.CalriRen.TreeNode m_LastWaitOnBrowserTreeNode = null;

		/// <summary>
		/// Stores a function's return value under its return variable and always returns true. It
		/// throws if RetStruct is null or Store is false.
		/// </summary>
		public bool HandleReturn(FunctionC myFunctionC, object objFunctionRet)
		{
			ScriptMgr myScriptMgr = myFunctionC.actionC.scriptMgr;			
			object obj = null;			
			//if anything used the return and didn't change it make sure it's data type is the same
			ValueStruct vs;			
			if (myFunctionC.RetStruct == null || !myFunctionC.RetStruct.Store)
				throw new Exception("Return Struct should never be null or Store should never be false.");

			// The value is put on RetStruct first, because RetStruct itself may be the entry added
			// below.
			myFunctionC.RetStruct.obj = objFunctionRet;
					
			if (myFunctionC.RetStruct.ArrayLocation == ValueStruct.enArrayLocation.Script)
			{
				vs = myScriptMgr.ScriptVarArray.FindByVarName(myFunctionC.RetStruct.Name);
				// A script variable that is not yet defined is added as the RetStruct object
				// itself, not as a copy of its fields.
				if (vs == null)
					myScriptMgr.ScriptVarArray.Add(myFunctionC.RetStruct);
				else
				{
					// When the types match, only the value is copied, so the existing entry keeps
					// its type.
					if (myFunctionC.RetStruct.objType == vs.objType)
						vs.obj = myFunctionC.RetStruct.obj;
					else
					{
						// When the types differ, the value is converted to the existing variable's
						// type, so a script variable keeps the type it already has.
						if (vs.objTypeStruct.SupportedTypes(myFunctionC.RetStruct.objType))
						{
							vs.objTypeStruct.ApplyFormat(myFunctionC.RetStruct.obj, myFunctionC.RetStruct.objType, vs.objType, null, out obj);
							vs.obj = obj;
						}
						else
						{ 
							throw new Exception("Convert is not supported, so you should never be here unles you removed the support for the converts from '" + vs.objType + "' to '" + myFunctionC.RetStruct.objType + "'" );
						}
					}
				}
			}
			else
			{
				// UpdateValue returns false when no local of that name exists, and the return
				// struct is then added as a new local.
				if (!myScriptMgr.LocalVarArray.UpdateValue(myFunctionC.RetStruct.Name,myFunctionC.RetStruct))
					myScriptMgr.LocalVarArray.Add(myFunctionC.RetStruct);
			}
			return true;
		}

		public void RunScript()
		{
			try
			{
				// With no active node, SetActiveNode picks the starting node before the loop.
				if (TesterGlobals.g_TreeViewMgr.ActiveTreeNode == null)
					TesterGlobals.g_TreeViewMgr.SetActiveNode();
				//if the state is set to stop, break
				while(RunCurrentNode())
				{
					// State can change on the window's thread or through a function, so it is
					// checked after each node.
					if (TesterGlobals.g_WebAutomation.State != Globals.enCurrentState.Playing && TesterGlobals.g_WebAutomation.State != Globals.enCurrentState.PlayOne)
						break;
					// The breakpoint is checked on the node that became active after the current
					// one ran, so playback stops before running a breakpointed node.
					if (TesterGlobals.g_TreeViewMgr.ActiveTreeNode != null && ((TreeViewStruct)TesterGlobals.g_TreeViewMgr.ActiveTreeNode.Tag).Breakpoint)
					{
						TesterGlobals.g_WebAutomation.SetState(Globals.enCurrentState.Stopping);
						break;
					}
					// Slow play adds 500 ms after each node.
					if (TesterGlobals.g_WebAutomation.menuSlowPlay.Checked)
						System.Threading.Thread.Sleep(500);	
					// PlayOne runs exactly one node, then pauses.
					if (TesterGlobals.g_WebAutomation.State == Globals.enCurrentState.PlayOne)
					{
						TesterGlobals.g_FunctionalTester.SetPlayBackFocus();
						TesterGlobals.g_WebAutomation.SetState(Globals.enCurrentState.Pause);
						break;
					}
				} //end while
				// A null active node means playback ran off the tree or a required action failed.
				// Failure sets Error or Exception state, so only Playing or Pause is turned into
				// Successful here.
				if (TesterGlobals.g_TreeViewMgr.ActiveTreeNode == null)
				{
					if (TesterGlobals.g_WebAutomation.State == Globals.enCurrentState.Playing ||TesterGlobals.g_WebAutomation.State == Globals.enCurrentState.Pause)
					{
						if (TesterGlobals.g_TreeViewMgr.ManagedTreeView.Nodes[0].Selected)
							TesterGlobals.g_TreeViewMgr.ManagedTreeView.Nodes[0].Selected = false;
						TesterGlobals.g_WebAutomation.SetState(Globals.enCurrentState.Successful);
					}
				}
			}
			catch(System.Threading.ThreadAbortException)
			{
			}
			catch(Exception exc)
			{
				// Errors raised during shutdown are not shown.
				if (TesterGlobals.g_WebAutomation.State != Globals.enCurrentState.ShuttingDown)
					Globals.ShowError(exc,"RunScript");
			}
			// If an exception ended a PlayOne step, the state still falls back to Pause.
			if (TesterGlobals.g_WebAutomation.State == Globals.enCurrentState.PlayOne)
				TesterGlobals.g_WebAutomation.SetState(Globals.enCurrentState.Pause);
		}

		/// <summary>
		/// Runs the active node and returns false to stop RunScript's loop. Timing is reported on
		/// the node even on failure.
		/// </summary>
		public bool RunCurrentNode()
		{
			bool bRun = false;
			ElroLor.CalriRen.TreeNode myActionTreeNode;
			TreeViewStruct myTreeViewStruct = null;

			myActionTreeNode = TesterGlobals.g_TreeViewMgr.ActiveTreeNode;
			// StartActionReport ignores a null node itself, so it is called before the null check.
			StartActionReport(myActionTreeNode);
			if (myActionTreeNode == null)
			{
				EndActionReport(myActionTreeNode,false);
				return false;
			}

			myTreeViewStruct = (TreeViewStruct)myActionTreeNode.Tag;
			if (myTreeViewStruct == null)
			{
				EndActionReport(myActionTreeNode,false);
				return false;
			}

			// For a scriptlet, the caller's parameters are copied into the scriptlet body, which
			// is the node's first child.
			if (myTreeViewStruct.nodeType == Globals.NodeType.Scriptlet)
			{
				ValueStruct vsParameterInScriplet = null;
				ValueStruct vsParameterInCaller = null;
				ValueStruct vsParameterInLocal = null;
				TreeViewStruct myScriptletTreeViewStruct = null;
				ScriptletC myscriptletC = (ScriptletC)myTreeViewStruct.Tag;
				TesterGlobals.g_TreeViewMgr.MoveToNextNode();
				if (myActionTreeNode.FirstNode != null)
					myScriptletTreeViewStruct = (TreeViewStruct)myActionTreeNode.FirstNode.Tag;
				// When there is no child, or the child has no tag, there is nothing to copy and
				// the node counts as a success.
				if (myScriptletTreeViewStruct == null)
				{
					EndActionReport(myActionTreeNode,true);
					return true;
				}
				// Each caller parameter is copied into the scriptlet's global named by the scriptlet's
				// own parameter, either from a global variable when extracted or as a literal.
				for (int i = 0; i < myscriptletC.ParmCount; i ++)
				{
					//I need to get the current value of my Parm
					vsParameterInCaller = myscriptletC.GetParameter(i);

					// An extracted parameter names a global in the caller's script. The name must
					// be non-empty and still defined, otherwise playback stops with a message.
					if (vsParameterInCaller.Extract)
					{
						if ( vsParameterInCaller.VariableName.Length == 0)
						{
							MessageBox.Show("Parameter '" + vsParameterInCaller.VariableName + "' has not been set.  All parameters need to be set before playing.","Ixmerio Functional Tester",MessageBoxButtons.OK,MessageBoxIcon.Error);
							EndActionReport(myActionTreeNode,false);
							return false;
						}
						vsParameterInLocal = myTreeViewStruct.scriptMgr.ScriptVarArray.FindByVarName(vsParameterInCaller.VariableName);
						if (vsParameterInLocal == null)
						{
							MessageBox.Show("Global list no longer contains a definision for variable '" + vsParameterInCaller.VariableName + "'","Ixmerio Functional Tester",MessageBoxButtons.OK,MessageBoxIcon.Error);
							EndActionReport(myActionTreeNode,false);
							return false;
						}
					}
					
					//vsArgumentInScriptlet should already be set up
					vsParameterInScriplet = myScriptletTreeViewStruct.scriptMgr.ScriptVarArray.FindByVarName(myscriptletC.scriptMgr.Parameters[i].VariableName);
					// The scriptlet must already define a global named after its own parameter i.
					if (vsParameterInScriplet == null)
					{
						MessageBox.Show("Scriptlet parameter value must have a value associated with parameter " + i.ToString(),"Ixmerio Functional Tester",MessageBoxButtons.OK,MessageBoxIcon.Error);
						EndActionReport(myActionTreeNode,false);
						return false;
					}
					
					// Only the obj reference is copied, not the ValueStruct.
					if (vsParameterInCaller.Extract)
						vsParameterInScriplet.obj = vsParameterInLocal.obj;
					else
						vsParameterInScriplet.obj = vsParameterInCaller.obj;
				}
			}

			// Every node that is not an Action, including a scriptlet after its parameters are
			// copied, reports success and advances without running functions.
			if (myTreeViewStruct.nodeType != Globals.NodeType.Action)
			{
				EndActionReport(myActionTreeNode,true);
				TesterGlobals.g_TreeViewMgr.MoveToNextNode();
				return true;
			}

			// Locals are cleared each time, so values from an earlier run of the same action never
			// carry over.
			myTreeViewStruct.scriptMgr.LocalVarArray.Clear();
			
			bRun = RunAllFunctionsWithinAction(myTreeViewStruct);
			EndActionReport(myActionTreeNode,bRun);
			return bRun;
		} //end RunCurrentNode()

		/// <summary>
		/// Returns one entry per IMG element of the browser's current document, in document order.
		/// An entry is null when the image was not downloaded or loading it failed.
		/// </summary>
		public System.Collections.ArrayList GetImageArray()
		{
			System.IO.Stream objBinDataStream = null;
			string strType;
			System.Drawing.Image image;
			IHTMLElementCollection imageCollection;
			HTMLImgClass img;
			System.Collections.ArrayList images = new System.Collections.ArrayList();
			imageCollection = ((DispHTMLDocument)Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc).getElementsByTagName("IMG");
			foreach(Object curImageObj in imageCollection)
			{
				image = null;
				img = (HTMLImgClass)curImageObj;
				// Only images whose fileSize parses to a positive number are downloaded.
				if (Common.Parser.Int32Parser( img.fileSize, -1) > 0)
				{
				try
				{
					strType = GetExtention(img.href);
					if (Common.WebConnection.DownloadFile( img.href, ref objBinDataStream) == Common.WebConnection.SatusReturn.Ok)
					{
						image = System.Drawing.Image.FromStream(objBinDataStream);
					}
				}
				catch(Exception exc)
				{
					// A failure for one image is shown and the loop continues with a null entry.
					Globals.ShowError(exc,"GetImageArray");
				}
				}
				images.Add(image);
			}
			return images;
		}


		/// <summary>
		/// Returns the text after the last dot, for example "a/b.gif": LastIndexOf gives 3, the
		/// start is 4, and the length 7-4=3 gives "gif". With no dot the start is 0, so the whole
		/// name comes back. A trailing dot gives "", and so do null and empty input.
		/// </summary>
		public static string GetExtention(string strFileName)
		{
			int lastIndexOfDot;
			string Extention="";
			
			if(strFileName == null || strFileName.Length == 0)
				return "";
			
			lastIndexOfDot = strFileName.LastIndexOf(".")+1;
			Extention = strFileName.Substring(lastIndexOfDot,strFileName.Length-lastIndexOfDot);
			
			return Extention;
		}

		/// <summary>
		/// Runs the action's functions in order and stops at the first one RunFunction reports as
		/// failed. It folds and/or group results, handles the wait-on-browser retry and advances
		/// the tree unless a function already moved it.
		/// </summary>
		public bool RunAllFunctionsWithinAction(TreeViewStruct myTreeViewStruct)
		{
			bool bRun = true;
			bool bConditionalValue;
			int nNumberOpeningGroupCount=0;
			bool bResult = false;
			bool bMoved = false;
			string strConditional = null;
			FunctionC myFunctionC = null;
			FunctionC myGroupFunctionC = null;

			// The ActionC is built from the node's XML the first time the action runs.
			if (myTreeViewStruct.actionC == null)
				myTreeViewStruct.actionC = new ActionC(myTreeViewStruct.scriptMgr,myTreeViewStruct.xmlNode);
			
			// The browser download counters restart for each action.
			Globals.g_GlobalRefs.g_BrowserMgr.m_nDownLoadsBegin = 0;
			Globals.g_GlobalRefs.g_BrowserMgr.m_nDownLoadsComplete = 0;
			for (int i = 0; i < myTreeViewStruct.actionC.Functions.Count;i++)
			{	
				myFunctionC = myTreeViewStruct.actionC.Functions[i];
				// The action's report is reset to success before each function, and RunFunction
				// downgrades it on failure.
				myTreeViewStruct.LastReturnStruct.bActionReturn = true;
				myTreeViewStruct.LastReturnStruct.ReturnState = Globals.enState.Successful;
				bRun = RunFunction(myTreeViewStruct,i,out bMoved);
				if (!bRun)
				{
					break;
				}
				nNumberOpeningGroupCount += myFunctionC.NumOfStartOfGroup;

				// Inside a group, each function's boolean return is joined to the running result
				// by the previous function's conditional. For example, A and B or C with A true
				// and B false gives true, then false, then C's value.
				if (nNumberOpeningGroupCount > 0)
				{
					// Every function inside a group must return a bool, or this cast throws.
					bConditionalValue = (bool)myFunctionC.RetStruct.obj;
					if (m_myGroupStack.Count == 0)
						bResult = bConditionalValue;
					else if (strConditional == "and")
						bResult = bResult == false ? false : bConditionalValue;
					else if (strConditional == "or")
						bResult = bResult == true ? true : bConditionalValue;
					else
						Debug.Assert(false, "Don't know how to interperate this conditional: " + myFunctionC.Conditional);
				
					//pair these two up
					if (myFunctionC.NumOfStartOfGroup > 0)
						m_myGroupStack.Push(myFunctionC);
					// This conditional joins the current result to the next function's result.
					strConditional = myFunctionC.Conditional;
					//pair these two up
					if (bConditionalValue == true && myFunctionC.Conditional == "or")
					{
						i++;
						for(; i < myTreeViewStruct.actionC.Functions.Count; i++)
						{
							myFunctionC = myTreeViewStruct.actionC.Functions[i];
							if (myFunctionC.NumOfEndOfGroup > 0 || myFunctionC.Conditional != "or")
								break;
						}
					}

					// Each group end pops one opener. Only when the outermost opener is popped is
					// bResult written to the local named by its return variable.
					for(int j = 0; j < myFunctionC.NumOfEndOfGroup;j ++)
					{
						myGroupFunctionC = (FunctionC)m_myGroupStack.Pop();
						if (m_myGroupStack.Count == 0)
						{
							ValueStruct vsArgument = myTreeViewStruct.scriptMgr.LocalVarArray.FindByVarName(myGroupFunctionC.RetStruct.VariableName);
							vsArgument.obj = bResult;
						}
					}
					nNumberOpeningGroupCount -= myFunctionC.NumOfEndOfGroup;
				}
			}
			// When the action failed on a non-wait function, and the remembered wait's first
			// variable holds an int above 0, playback jumps back to that wait's node instead of
			// stopping.
			if (!bRun && m_LastWaitOnBrowserTreeNode != null && m_LastWaitOnBrowserFunctionC != null && myFunctionC != null&& m_LastWaitOnBrowserFunctionC.Variables[0].obj != null &&
				(int)((ValueStruct)m_LastWaitOnBrowserFunctionC.Variables[0].obj).obj > 0 &&
				!myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowser) &&
				!myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserUntil))
			{				
				// A paused, successful or stopping run is not resumed by the retry.
				if (TesterGlobals.g_FunctionalTester.State == Globals.enCurrentState.Pause || TesterGlobals.g_FunctionalTester.State == Globals.enCurrentState.Successful || TesterGlobals.g_FunctionalTester.State == Globals.enCurrentState.Stopping)
				{
					return false;
				}
				TesterGlobals.g_FunctionalTester.SetState(Globals.enCurrentState.Playing);
				// Restoring the active node undoes RunFunction clearing it, and returning true
				// keeps RunScript's loop going.
				TesterGlobals.g_TreeViewMgr.ActiveTreeNode = m_LastWaitOnBrowserTreeNode;
				return true;
			}
			//just so we should continue if we don't find a wait on browser
			if (myFunctionC != null)
				if (myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowser) ||
					myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserUntil))
				{
					// An action that ends with a wait-on-browser call is remembered for later
					// retries.
					m_LastWaitOnBrowserFunctionC = myFunctionC;
					m_LastWaitOnBrowserTreeNode = myTreeViewStruct.treeNode;
				}
				else
				{
					// Any other final function forgets the wait and clears its inner value. The
					// next run of that wait then reloads the value from the base function.
					if (m_LastWaitOnBrowserFunctionC != null && m_LastWaitOnBrowserFunctionC.Variables[0].obj != null)
						((ValueStruct)m_LastWaitOnBrowserFunctionC.Variables[0].obj).obj = null;
					m_LastWaitOnBrowserFunctionC = null;
					m_LastWaitOnBrowserTreeNode = null;
				}

			// bMoved reflects only the last function run, and it is set when a branch skip or
			// failure already placed the active node.
			if (!bMoved)						
				TesterGlobals.g_TreeViewMgr.MoveToNextNode();

			return bRun;
		}

		/// <summary>
		/// Runs one function, and marks it as the base function when it is the action's last one. A
		/// failure is ignored when ConditionalAction accepts the name. Otherwise a required action
		/// stops playback, while an optional one ends as Warning and continues.
		/// </summary>
		public bool RunFunction(TreeViewStruct myTreeViewStruct ,int nFunctionToRun, out bool bAlreadyMoved)
		{
			bool bRun = true;
			FunctionC myFunctionC = myTreeViewStruct.actionC.Functions[nFunctionToRun];
			if (!RunThisFunction(myFunctionC,(nFunctionToRun+1) == myTreeViewStruct.actionC.Functions.Count,out bAlreadyMoved))
			{
				//signal that this function failed, this is the meat of the mess if the script works
				//it's easy x out if it doesn't.
				if (!Globals.ConditionalAction(myFunctionC.FunctionName))
				{
					myTreeViewStruct.LastReturnStruct.bActionReturn = false;
					myTreeViewStruct.LastReturnStruct.ReturnState = myFunctionC.OverallReturn;
					if (!myTreeViewStruct.Optional)
					{
						TesterGlobals.g_TreeViewMgr.ActiveTreeNode = null;
						if (myTreeViewStruct.LastReturnStruct.ReturnState == Globals.enState.Error)
							TesterGlobals.g_WebAutomation.SetState(Globals.enCurrentState.Error);
						else if (myTreeViewStruct.LastReturnStruct.ReturnState == Globals.enState.Exception)
							TesterGlobals.g_WebAutomation.SetState(Globals.enCurrentState.Exception);
						// The active node was cleared, so the caller must not advance it.
						bAlreadyMoved = true;
						bRun = false;
					}
					else 
						myTreeViewStruct.LastReturnStruct.ReturnState = Globals.enState.Warning;
				}
			}
			return bRun;
		}

		public bool RunThisFunction(FunctionC myFunctionC, bool bBaseFunction, out bool bAlreadyMoved)
		{
			bool bRun = true;
			bool bContinue = true;
			bool bConditionalValue = false;
			object objResult = null;
			bAlreadyMoved = false;

			// The browser is loaded before any function runs.
			Globals.g_GlobalRefs.g_BrowserMgr.EnsureBrowserIsLoaded(TesterGlobals.g_WebAutomation);

			if (myFunctionC == null)
				return false;


			// ELSE and ELSEIF pop the preceding IF or ELSEIF result. A true or missing result
			// skips this branch to the next sibling without running it. After IF true, ELSE pops
			// true and skips. After IF false, the IF's body was skipped and ELSE runs.
			if (myFunctionC.FunctionName == Globals.BuiltInFunctions.ELSE.FunctionName ||
				myFunctionC.FunctionName == Globals.BuiltInFunctions.ELSEIF.FunctionName)
			{
				if (m_myConditionalStack.Count > 0)
					bConditionalValue = (bool)m_myConditionalStack.Pop();
				else
					bConditionalValue = true;
				
				if (bConditionalValue)
				{
					TesterGlobals.g_TreeViewMgr.MoveToNextSiblingNode();
					bAlreadyMoved = true;
					bContinue = false;
				}
			}
			else if (myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowser) ||
					 myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.WaitOnBrowserUntil))
			{
				// A wait whose inner value was cleared refreshes the action and copies the base
				// function's first value back. Any failure in that copy is ignored.
				if (myFunctionC.Variables[0].obj != null)
				{
					if (((ValueStruct)myFunctionC.Variables[0].obj).obj == null)
					{						
						myFunctionC.actionC.RefreshScriptAction();
						try
						{
							((ValueStruct)myFunctionC.Variables[0].obj).obj = ((ValueStruct)myFunctionC.actionC.BaseFunction.Variables[0].obj).obj;
						}
						catch
						{
						}
					}
				}
			}

			if (bContinue)
			{
			objResult =  ExecuteFunction(myFunctionC);
			if (objResult != null && (myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.IF) ||
				myFunctionC.EqualsFunctionStruct(Globals.BuiltInFunctions.ELSEIF)))
			{
				// A false IF or ELSEIF also makes this method return false, besides skipping to
				// the next sibling.
				bRun = bConditionalValue = (bool)objResult;
				m_myConditionalStack.Push(bConditionalValue);
				if (!bConditionalValue)
				{
					TesterGlobals.g_TreeViewMgr.MoveToNextSiblingNode();
					bAlreadyMoved = true;
				}
			}
			else if (objResult != null && myFunctionC.FunctionName == Globals.BuiltInFunctions.ForEach.FunctionName)
			{
				// A false ForEach skips its body and clears its third variable.
				bConditionalValue = (bool)objResult;
				if (!bConditionalValue)
				{
					TesterGlobals.g_TreeViewMgr.MoveToNextSiblingNode();
					bAlreadyMoved = true;
					myFunctionC.Variables[2].obj = null;
				}
			}
			else if (objResult != null && myFunctionC.FunctionName == Globals.BuiltInFunctions.WHILE.FunctionName)
			{
				bConditionalValue = (bool)objResult;
				if (!bConditionalValue)
				{
						TesterGlobals.g_TreeViewMgr.MoveToNextSiblingNode();
					bAlreadyMoved = true;
				}
			}
			else if (bBaseFunction)
			{
				try
				{
				if (objResult == null || !((bool)objResult))
				{
					return false;
				}
				}
				catch(Exception exc)
				{
					Globals.ShowError(exc,"RunThisFunction");
				}
			}
			}
			//if the object function result is not null then we application specific with execution, so jump out
			if (objResult == null)
				return false;
			else 
				return bRun;
		}

		/// <summary>
		/// The argument array is built from each variable's GetValue. HandleReturn runs even when
		/// the call returned null.
		/// </summary>
		public object ExecuteFunction(FunctionC myFunctionC)
		{
			object objResult = null;
			object[] obj = null;
			ValueStruct vsArgument = null;

			ScriptMgr myScriptMgr = myFunctionC.actionC.scriptMgr;
			//create an object array for the action window function
			obj = new Object[myFunctionC.Variables.Count];

			for (int i = 0; i < obj.Length; i ++)
			{
				vsArgument = myFunctionC.Variables[i];
				obj[i] = myFunctionC.Variables[i].GetValue;
			}
			objResult = ExecuteFunction(myScriptMgr,myFunctionC,obj);
			HandleReturn(myFunctionC,objResult);
			return objResult;
		}

		/// <summary>
		/// Invokes the declared method as a static method, with a null target, on a copy of the
		/// arguments. It returns null, and records why, when the declaration is missing or the call
		/// throws.
		/// </summary>
		public object ExecuteFunction(ScriptMgr myScriptMgr, FunctionC myFunctionC,object[] objarray)
		{			
			object objResult = null; 
			object[] obj=null;
			MemberStruct ms = myFunctionC.memberStruct;

			if (ms == null || ms.type == null)
			{
				myFunctionC.ErrorMessages.Add(Globals.enState.Error,"Could not find this functions declaration.");
				return null;
			}

			//for many of the calls I'm making I'm going to have to change the paramaters, so copying the objarray.
			//because many of the examples that I've tried don't pass array data by ref, I can get away with this
			obj = new Object[objarray.Length];
			// Copying keeps any changes the callee makes to its array out of the caller's array.
			Array.Copy(objarray,obj,objarray.Length);
							
			// Earlier messages are dropped, so after the call the list holds only this call's
			// errors.
			myFunctionC.ErrorMessages.Clear();

			try
			{
				Globals.ClearErrorMessage(ms);
				objResult = ms.methodInfo.Invoke( null, obj);
				Globals.GetErrorMessage(ms ,ref myFunctionC.ErrorMessages);
			}
			catch(System.Threading.ThreadAbortException)
			{
				objResult = null;
			}
			catch (Exception exc)
			{								
					// MethodInfo.Invoke wraps a callee's exception in TargetInvocationException,
					// so the recorded text includes the inner exception.
					myFunctionC.ErrorMessages.Add(Globals.enState.Exception,"Exception has been thrown by action '" + ms.Function.FunctionName + "'.\r\n" + exc.ToString() );
					objResult = null;
			}			

			return objResult;
		}


		/// <summary>
		/// Records the start time, the page HTML and the domain on the node's report before it
		/// runs.
		/// </summary>
		private void StartActionReport(ElroLor.CalriRen.TreeNode treeNode)
		{

			if (treeNode == null)
				return;
			TreeViewStruct tvss = (TreeViewStruct)treeNode.Tag;
			tvss.LastReturnStruct.SetStartTimer();
			tvss.LastReturnStruct.HtmlPage = Globals.g_GlobalRefs.g_BrowserMgr.innerHTML;	

			tvss.LastReturnStruct.Domain = Globals.g_GlobalRefs.g_BrowserMgr.Domain;
		}

		private void EndActionReport(ElroLor.CalriRen.TreeNode treeNode,bool bRet)
		{
			if (treeNode == null)
				return;
			TreeViewStruct tvss = (TreeViewStruct)treeNode.Tag;
			tvss.LastReturnStruct.SetFinishTimer();
		}
	}
}
