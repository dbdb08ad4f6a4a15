/*
 * Static helpers that connect a script editor's list views, dialogs and live browser to the
 * FunctionC and ValueStruct objects behind them. List rows are built from FunctionC objects, which
 * the click, double-click and combo handlers read back from the row's Tag and edit through the
 * shared variable editor, a VariableList dialog or a per-member function form found by reflection.
 * Member XML is turned into display markup and function signatures. The element picker polls a
 * browser until Esc or a click; the mouse-over handler and the picker share the static m_htmlElm,
 * m_strHtmlTag and m_bChangeHtmlElement fields.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.Drawing;
using Common;
using ElroLor.TelnoTro;

namespace WebAutomationReferences
{	 
   public partial class CommonOTTView
   {
      /// <summary>
      /// Rebuilds the list from an action's functions, keeping only those whose FunctionType equals
      /// strFunctionType. The list is cleared first, so a null action leaves it empty and returns
      /// false. Each added function has its FunctionType overwritten with "Criteria" by the add
      /// helper.
      /// </summary>
      public static bool LoadCriteria(ElroLor.TelnoTro.ListView listView, 
        WebAutomationReferences.ActionC myActionC,
        string strFunctionType)
      {
         int idx;
         FunctionC functionC = null;
	      
	      listView.Items.Clear();
	      
	      if (myActionC == null) return false;
	      
	      for (idx = 0;idx < myActionC.Functions.Count;idx++)
	      {
            functionC = ((FunctionC) myActionC.Functions [idx]);
     	      	
   		   //only add if it is a criteria.
   		   if (functionC.FunctionType == strFunctionType)
      	   HandleGeneric_AddFunctionToView(listView,functionC,"Criteria");
	      }
	      
	      return true;
      }

      /// <summary>
      /// Single-click handler for label cells. It acts only on "Variable" or "ReturnVariable" cells
      /// of a row whose Tag is a FunctionC. It opens either the full value editor or the variable
      /// picker, depending on bEditValueStruct. Exceptions are reported through Globals.ShowError,
      /// and the method then returns false.
      /// </summary>
      public static bool HandleGeneric_LabelClicked(ElroLor.TelnoTro.ListView myOTTView,
         ElroLor.TelnoTro.OTTEventArgs ottEventArgs,
         bool bEditValueStruct)
      {
         bool bResult = false;
         
         // Non-label controls are ignored here; HandleGeneric_LabelDoubleClick handles those
         // instead.
         if (ottEventArgs.listViewSubItemControl.Control as Label == null) return false;
         
         FunctionC functionC = (FunctionC) ottEventArgs.listViewItem.Tag;
            
         if (functionC == null) return false;
                     
         try
         {

            // The cell's Type string selects the action, and its id carries the parameter index as
            // text.
            if (ottEventArgs.listViewSubItemControl.Type == "Variable" ||
               ottEventArgs.listViewSubItemControl.Type == "ReturnVariable")
            {
               if (bEditValueStruct)
                  bResult = EditValueStruct(functionC, 
                          ottEventArgs.listViewSubItemControl.Type, 
                          ottEventArgs.listViewSubItemControl.id);
               else
                  bResult = ChangeValueWithVariable(functionC, 
                          ottEventArgs.listViewSubItemControl.Type, 
                          ottEventArgs.listViewSubItemControl.id);
            }
            else
               bResult = false;
            
         }
         catch (Exception e)
         {
            Globals.ShowError(e,"HandleGeneric_LabelClicked");
         }
		
         return bResult;
      }
      
      /// <summary>
      /// Double-click handler for cells that are not labels: variable cells open the value editor,
      /// and "Function" cells open the member's function form. True means the dialog reported OK.
      /// </summary>
      public static bool HandleGeneric_LabelDoubleClick(ElroLor.TelnoTro.ListView myOTTView,
         ElroLor.TelnoTro.OTTEventArgs ottEventArgs,
         Form owner)
      {
         bool bResult = false;
         
         if (ottEventArgs.listViewSubItemControl.Control as Label != null) return false;
         
         FunctionC functionC = (FunctionC) ottEventArgs.listViewItem.Tag;
            
         if (functionC == null) return false;
                     
         if (ottEventArgs.listViewSubItemControl.Type == "Variable" ||
                  ottEventArgs.listViewSubItemControl.Type == "ReturnVariable")
         {
            bResult = EditValueStruct(functionC, 
                                ottEventArgs.listViewSubItemControl.Type, 
                                ottEventArgs.listViewSubItemControl.id);
         }
         else if (ottEventArgs.listViewSubItemControl.Type == "Function")
         {
            bResult = false;
            if (CommonOTTView.HandleFunctionClick(functionC,owner) == DialogResult.OK)
               bResult = true;
         }
         else
            bResult = false;
		
         return bResult;
      }
      
      /// <summary>
      /// Applies a combo box choice to the string parameter whose index is in the cell id. The
      /// combo's Tag must be an array parallel to its items, holding the stored text for each item
      /// index. Returns true only when the stored value actually changes, so selecting the current
      /// value again returns false.
      /// </summary>
      public static bool HandleGeneric_ComboBoxValueChanged(ElroLor.TelnoTro.ListView myOTTView,
         ComboBox ChangedCombo,
         ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
      {
         int nIndex = 0;
         string strTxtAssociatedToItemIndex;
         
         if (ottEventArgs.listViewSubItemControl == null) return false;
         
         
         FunctionC functionC = (FunctionC) ottEventArgs.listViewItem.Tag;
            
         if (functionC == null) return false;
            
         // An unparsable id becomes -1, and together with the range check this rejects ids outside
         // Variables.
         nIndex = Common.Parser.Int32Parser(ottEventArgs.listViewSubItemControl.id,-1);
         if (nIndex < 0 || nIndex >= functionC.Variables.Count) return false;
         
         ValueStruct myVar = functionC.Variables[nIndex];
         
		   strTxtAssociatedToItemIndex = (string)((Array)ChangedCombo.Tag).GetValue(ChangedCombo.SelectedIndex);
		   
		   if (myVar.type == "System.String")
		   {
			   if ((string) myVar.obj != strTxtAssociatedToItemIndex)
		      {
		   	   myVar.obj = strTxtAssociatedToItemIndex;
               return true;
            }
         }
         else
         {
            // Only System.String parameters can be driven by a combo box; any other type asserts
            // in debug builds and returns false.
            Debug.Assert(false,"Type is not supported");
            return false;
         }
            
         return false;
      }
      
      /// <summary>
      /// Shows the function form registered for this function's member, modally. If the form type
      /// has a LoadFunction member, it is invoked first with the FunctionC, and any exception from
      /// that call is swallowed. Returns Cancel when there is no function or no registered form.
      /// </summary>
      public static DialogResult HandleFunctionClick(FunctionC functionC,
                           Form owner)
      {
         Type FormType = null;
         MemberInfo[] memberInfoArray;
         
         if (functionC == null) return DialogResult.Cancel;
         
         MemberStruct memberStruct = Globals.g_MemberArray.Find(functionC); 
     
         if (memberStruct == null || memberStruct.FunctionForm == null) return DialogResult.Cancel;
         
         FormType = memberStruct.FunctionForm.GetType();
         
         DialogResult frmResult;
         try
         { 
            memberInfoArray = FormType.GetMember("LoadFunction");
            if (memberInfoArray != null && memberInfoArray.Length > 0)
            {
               FormType.InvokeMember("LoadFunction",
                                 BindingFlags.InvokeMethod,
                                 null,
                                 memberStruct.FunctionForm,new object[] {functionC});
            }
         }
         catch {}
       
         // Clearing Owner before assigning it detaches the shared form from any earlier owner, so
         // it can be shown again under a different window.
         memberStruct.FunctionForm.Owner = null;
         memberStruct.FunctionForm.Owner = owner;
         frmResult = memberStruct.FunctionForm.ShowDialog(owner);
         
         // The ShowDialog result is replaced by OK. It is used only if the form also exposes a
         // ReturnDialogResult member, which is then read as a property and becomes the result.
         frmResult = DialogResult.OK;
         memberInfoArray = FormType.GetMember("ReturnDialogResult");
         if (memberInfoArray != null && memberInfoArray.Length > 0)
            frmResult = (DialogResult) FormType.InvokeMember("ReturnDialogResult",
                              BindingFlags.GetProperty, 
                              null,
                              memberStruct.FunctionForm,
                              null);         

         return frmResult;
      }
      
      /// <summary>
      /// Resolves an extract-mode value to the named variable it refers to. Script or Local
      /// location selects the script manager's collection, and any other location finds nothing.
      /// Stored values look up their own Name; otherwise VariableName is used. Returns false when
      /// Extract is off, there is no script manager, the name is empty or no match is found.
      /// </summary>
      public static bool GetExtractValue(ValueStruct valueStruct,
                              out ValueStruct ReferenceValueStruct)
      {
         string strVarName;
         ValueStructerCollection valueStructerCollection = null;
         ReferenceValueStruct = null;
         
         if (valueStruct == null || valueStruct.scriptMgr == null ||
            (valueStruct.Extract == false))
            return false;
         
         if (valueStruct.ArrayLocation == ValueStruct.enArrayLocation.Script)
            valueStructerCollection = valueStruct.scriptMgr.ScriptVarArray;
         else if (valueStruct.ArrayLocation == ValueStruct.enArrayLocation.Local)
            valueStructerCollection = valueStruct.scriptMgr.LocalVarArray;
                     
	      if (valueStructerCollection != null)
	      {               
            if (valueStruct.Store)
               strVarName = valueStruct.Name;
            else
               strVarName = valueStruct.VariableName;
            
            if (strVarName.Length > 0)
               ReferenceValueStruct = valueStructerCollection.FindByVarName(strVarName);
         }
            
         return (ReferenceValueStruct != null);
      }
      
      /// <summary>
      /// Resolves a row and a selected index to its function and value: -1 means the return value
      /// and 0 or more means a parameter. Indexes below -1 assert and return false, and the out
      /// values are null whenever false is returned for a missing row.
      /// </summary>
      public static bool ExtractInformation(ElroLor.TelnoTro.OTTEventArgs ottEventArgs, int nSelectedIndex,
                                          out FunctionC functionC,
                                          out ValueStruct myVar)
      {
         functionC = null; myVar = null;
                  
         if (ottEventArgs.listViewItem == null || ottEventArgs.listViewItem.Tag == null)
            return false;
            
         functionC = (FunctionC) ottEventArgs.listViewItem.Tag;
         
         if (nSelectedIndex == -1)
            myVar = functionC.RetStruct;
         else if (nSelectedIndex >= 0)
            myVar = functionC.Variables[nSelectedIndex];
         else
         {
            Debug.Assert(false,"Unknown variable.");
            return false;
         }

         return true;
	   }
	   
	   /// <summary>
	   /// Opens the shared variable editor on one value of a function. bResult doubles as an "is
	   /// return value" flag that is passed to LoadView and also picks the description source. On
	   /// OK the edit stays; on cancel RefreshValue reloads the value.
	   /// </summary>
	   public static bool EditValueStruct(FunctionC functionC, string strType, string strIndex)
	   {
		   int	nIndex = 0;
		   ValueStruct	myVar;
		   bool			bResult = false;
		   System.Windows.Forms.DialogResult frmResult			= DialogResult.Cancel;
		
		   if (functionC == null) return false;
		   
		   if (strType == "ReturnVariable")
		   {
    		   myVar = functionC.RetStruct;
   			   bResult = true;
		   }
		   else
		   {
			   nIndex = Common.Parser.Int32Parser(strIndex);
			   if (nIndex < 0) return false;
			
			   myVar = functionC.Variables[nIndex];
		   }
		
		   if (myVar == null) return false;
		   
		   // The location before editing is kept so that a move from Local to Script can be
		   // detected once the editor closes.
		   ValueStruct.enArrayLocation enCurArrayLocation = myVar.ArrayLocation;
         
            Globals.g_myfrmVariableEditor.LoadView(myVar, bResult);

         // Work around to display description  
         if (functionC.memberStruct != null)
            Globals.g_myfrmVariableEditor.Description = bResult ? functionC.memberStruct.Function.Return.Description : functionC.memberStruct.Function.Variables[nIndex].Description;
			
         // The editor is one global form instance, so its result is read from its Return property
         // instead of from ShowDialog.
         Globals.g_myfrmVariableEditor.ShowDialog();

	      frmResult = Globals.g_myfrmVariableEditor.Return;

         if (frmResult == System.Windows.Forms.DialogResult.OK)
         {
            // work around to cause current localvar to be removed from LocalVar collection, where
            // it is held (a return not yet played is not)
            if (bResult && (enCurArrayLocation != myVar.ArrayLocation) &&
               enCurArrayLocation == ValueStruct.enArrayLocation.Local &&
               myVar.ArrayLocation == ValueStruct.enArrayLocation.Script &&
               myVar.scriptMgr.LocalVarArray.IndexOf(myVar) >= 0)
            {
               myVar.scriptMgr.LocalVarArray.Remove(myVar);
            }

            return true;
         }
         
         myVar.RefreshValue();
         
         return false;
	   }
      
      /// <summary>
      /// Lets the user bind a parameter or the return value to a variable through a new
      /// VariableList dialog. The dialog is disposed once its result has been read. On anything but
      /// OK, RefreshValue undoes partial changes and false is returned.
      /// </summary>
      public static bool ChangeValueWithVariable(FunctionC functionC, string strType, string strIndex)
		{
			int			nIndex = 0;
			ValueStruct valueStruct, myVar;
			System.Windows.Forms.DialogResult frmResult = DialogResult.Cancel;
         VariableList frmVariableList = new VariableList();
			
			if (functionC == null) return false;
			
			if (strType == "ReturnVariable")
				valueStruct = functionC.RetStruct;
			else
			{
				nIndex = Common.Parser.Int32Parser(strIndex);
				if (nIndex < 0) return false;
				
				valueStruct = functionC.Variables[nIndex];
			}
			
			if (valueStruct == null) return false;
			
			myVar = valueStruct;
			
         // inits list after testing if global varibale exists
         frmVariableList.LoadLastValue(functionC.scriptMgr,myVar,false);
         
         frmVariableList.ShowDialog();
			
			frmResult = frmVariableList.Return;
			frmVariableList.Dispose();
			
      
			if (frmResult != DialogResult.OK)
			{
				// release the extract variable manually
                myVar.RefreshValue();

				return false;
			}
			
         return true;
		}
		
      /// <summary>
      /// Appends a row made of three cells: the return description, "=", and the editable
      /// description. The FunctionC is passed with the text so that the row's Tag holds it for the
      /// handlers in this class to read back. Returns the new row index, and each row is given a
      /// fixed height of 20.
      /// </summary>
      public static int HandleGeneric_AddFunctionToView(ElroLor.TelnoTro.ListView listView,
         FunctionC myFunctionC,
         string strFunctionType)
      {
   		myFunctionC.FunctionType = strFunctionType;

         int idx = listView.Items.Add(myFunctionC.ReturnEditableDescription,myFunctionC).Index;
   		
		   listView.Items[idx].Height = 20;
		   
		   //add the operator too
		   listView.Items[idx].SubItems.Add("=");
         
		   //add the value colum.
         listView.Items[idx].SubItems.Add(myFunctionC.EditableDescription);
               
         listView.Columns[2].Width = -1;
      
   		return idx;
      }
      
      /// <summary>
      /// Builds a fresh FunctionC from a member row, whose Tag must be a MemberStruct, and adds it
      /// to the target list.
      /// </summary>
      public static int HandleGeneric_AddFunctionToView(ElroLor.TelnoTro.ListView listView,
         ElroLor.TelnoTro.ListViewItem listViewItem,
         string strFunctionType)
      {
         FunctionC myFunctionC = new FunctionC();

         MemberStruct memberStruct = (MemberStruct) listViewItem.Tag;
         
         //function object is passed by reference.   
         myFunctionC.LoadFunction(memberStruct); 
      		
      	return HandleGeneric_AddFunctionToView(listView,myFunctionC,strFunctionType);
      }
      
      /// <summary>
      /// Rewrites the three cells of one row from its FunctionC after an edit. Out-of-range indexes
      /// and a null list are ignored.
      /// </summary>
      public static void HandleGeneric_RefreshView(ElroLor.TelnoTro.ListView listView,int nIndex)
      {
         if (listView == null || listView.Items.Count <= nIndex || nIndex < 0) return;
         
         FunctionC functionC = (FunctionC) listView.Items[nIndex].Tag;
         
   	   listView.Items[nIndex].SubItems[0].Text = functionC.ReturnEditableDescription;
         listView.Items[nIndex].SubItems[1].Text = "=";
         listView.Items[nIndex].SubItems[2].Text = functionC.EditableDescription;

         listView.Columns[2].Width = -1;
      }
      
      /// <summary>
      /// Parses one member entry of documentation XML into a function signature. For example,
      /// 'name="M:NS.Cls.Run(System.String,System.Int32)"' gives FunctionName "Run", NameSpace
      /// "NS", ClassName "Cls", and two ValueStructs typed System.String and System.Int32.
      /// </summary>
      public static Globals.FunctionStruct ExtractFunction(string strDllName,
                                                                 string MemberXml)
      {
	
         string[] strBufferArray;
         string strFunctionName = "", strParameters = "";
         char[] comma = {','};
         Type[] nameTypeArray = null;
         ValueStruct newValueStruct;
         
         Globals.FunctionStruct newFunction = new Globals.FunctionStruct();
         
         string[] parameterArray = new string[0];
         
         // "M:" must appear after the first character, as it does inside an attribute; otherwise
         // the entry is not treated as a method.
         if (MemberXml.IndexOf("M:") <= 0) return null;
         
         if (MemberXml.IndexOf("(") > 0)
         {
            strFunctionName = Common.Parser.GetBetween(0,MemberXml,"M:","(");
            strParameters = Common.Parser.GetBetween(0,MemberXml,"(",")");
             
	            if (strParameters.Length > 0)
	            {
	               // Parameters are split on commas with no nesting awareness. Any type that
	               // cannot be resolved throws, either in the lookup or on ToString of a null
	               // type, and the whole entry is then rejected with null.
	               string[] strParametersArray = strParameters.Split(comma); 
                  nameTypeArray = new Type[strParametersArray.Length];
	               for (Int32 nIdx = 0;nIdx < strParametersArray.Length;nIdx++)
	               {
	                  try
	                  {
	                     nameTypeArray[nIdx] = GetTypeBasedOffString(strParametersArray[nIdx]);
	                     newValueStruct = new ValueStruct(nameTypeArray[nIdx].ToString(),null);
	                     newFunction.Variables.Add(newValueStruct);
	                  }
	                  catch
	                  {
	                     return null; 
	                  }
	               }
	            }
	         }
	         else
	            strFunctionName = Common.Parser.GetBetween(0,MemberXml,"M:","\">");
   		      	       
   	      newFunction.DllName = strDllName;
	      	       
	      newFunction.FunctionName = strFunctionName.Substring(strFunctionName.LastIndexOf(".")+1);
	      // Everything before the last dot is the qualified owner. Only its first two
	      // dot-separated parts are used, as namespace and class, so at least two parts are
	      // needed.
	      string strNameSpace = strFunctionName.Substring(0,strFunctionName.Length - (newFunction.FunctionName.Length +1));
	      strBufferArray = strNameSpace.Split('.');
	      newFunction.NameSpace = strBufferArray[0];
	      newFunction.ClassName = strBufferArray[1];	    
   		    
   		    return newFunction;
      }
   	// Removes 'extract'.
   	   public static void ConvertValueStructFromExtractToLocal(ValueStruct valueStruct)
      {
         valueStruct.Extract = false;
         valueStruct.ArrayLocation = ValueStruct.enArrayLocation.None;
         valueStruct.VariableName = null;
   	     	
   	     valueStruct.FormatType = null;
   	     valueStruct.Format = null;
      }
   	  
      /// <summary>
      /// Maps a parameter type name to a Type. "@" is turned into "&amp;" so that by-reference
      /// names resolve. Names the runtime cannot resolve are matched by prefix against the browser
      /// and element types listed, and any other name throws. Null or empty input returns null.
      /// </summary>
      public static System.Type GetTypeBasedOffString(string strType)
      {
	      Type myType = null;
			
   		if (strType == null || strType.Length == 0) return null;
   		
	      myType = System.Type.GetType(strType.Replace("@","&"));
	
	      if (myType == null)
	      {
   	      if (strType.StartsWith("WebAutomationReferences.HtmlElementStruct"))
   	         myType = typeof(WebAutomationReferences.HtmlElementStruct.BASE);
   	      else if (strType.StartsWith("SHDocVw.InternetExplorer"))
   	         myType = typeof(SHDocVw.InternetExplorer);
   	      else if (strType.StartsWith("mshtml.HTMLDocument"))
   	         myType = typeof(mshtml.HTMLDocument);
   	      else if (strType.StartsWith("mshtml.IHTMLElement"))
   	         myType = typeof(mshtml.IHTMLElement);
   	      else if (strType.StartsWith("mshtml.IHTMLSelectElement"))
   	         myType = typeof(mshtml.IHTMLSelectElement);
   	      else
   	         throw new Exception("This type is not supported: " + strType + ".  You need to add it.");
		
   	   }
	      
	      return myType;
      }
      /// <summary>
      /// Converts display text to the stored object for a type name. A ValueStruct type wraps the
      /// text as a new string-valued ValueStruct, and unknown types throw.
      /// </summary>
      public static object GetValueStructObjectBasedOffString(string strType,string str)
      {
         switch (strType)
         {
            case "System.String":
               return str;
            case "System.Int32":
               return Common.Parser.Int32Parser(str);
            case "System.Boolean":
               return Common.Parser.BooleanParser(str);
            case "WebAutomationReferences.ValueStruct":
   	         ValueStruct myVarStruct = new ValueStruct("System.String",Common.Parser.GoodString(str));
               return myVarStruct;
         }
         
         throw new Exception("'" + strType + "' is not supported.");
      }
      
      
      
      
      
      /// <summary>
      /// Builds rich display markup for a function from its member XML "expose/description"
      /// children. "use" children become variable markup through AddUseElem, "text" children become
      /// Function-styled font runs, and any other child is skipped. If either expose node is
      /// missing, false is returned and strOutput is left unchanged.
      /// </summary>
      public static bool CreateExposedDescription(ValueStructerCollection Variables, WebAutomationReferences.MemberStruct memberStruct,
                                 ref string strOutput, bool bComplexView)
      {  
	      System.Xml.XmlNode		structurElm = null;
	      System.Xml.XmlNode		exposeElm = null;
	      System.Xml.XmlNode		xmlExpose = null;
	      bool					   bResult = false;
			
	      string					strOut = "";
	
	      exposeElm = memberStruct.xmlMgr.GetXmlNode("expose");
	      xmlExpose = memberStruct.xmlMgr.GetXmlNode("expose/description");
	      
	      if (xmlExpose == null || exposeElm == null) return bResult;

	      structurElm = xmlExpose.FirstChild;
	      strOutput = "";
	      while (structurElm != null)
	      {
		      switch (structurElm.Name.ToLower())
		      {
			      case "use":
		            strOut = AddUseElem(Variables,memberStruct,exposeElm, structurElm,bComplexView);
		            strOutput += strOut;
				      break;
		      
			      case "text":
   					strOut = @"<Font Type=""Function"">" + structurElm.InnerText + @"</Font>";
   					strOutput += strOut;
			         break;
		      }
		      structurElm = structurElm.NextSibling;
	      }	
	      
	      return true;    
      }
      
      // builds the markup for a use element, called within
      // CreateExposedDescription()
      private static string AddUseElem(ValueStructerCollection Variables, WebAutomationReferences.MemberStruct memberStruct, 
         System.Xml.XmlNode myExpose, System.Xml.XmlNode xmlNode,bool bComplexView)
      {
	      int						nLoop = 0;
	      System.Xml.XmlNode		declareElm;
	      System.Xml.XmlNode		paramElm;
	      System.Xml.XmlNode		structTop;
	      string				   strDisplay, strVarName, strAlt = "", strId = "";
	      int					   cnt = 0;
	      int					   totalParms = 0;
	
	      WebAutomationReferences.ValueStruct retValueStruct = null;
	      
         // The param lookups below search the member's top XML node, while the declare lookups
         // search the expose node.
         structTop = memberStruct.xmlMgr.TopXmlNode;

	      Debug.Assert(!(myExpose == null),"Should not be null");
	      Debug.Assert(!(structTop == null),"Should not be null");
	      Debug.Assert(!(xmlNode == null),"Should not be null");

	      strDisplay = m_XmlMgr.GetAttributeValue(xmlNode, "description", "");
	      strVarName = m_XmlMgr.GetAttributeValue(xmlNode, "name", "");
	
	      Debug.Assert(!(strVarName.Length == 0),"There has to be a name or else there is nothing to tie this to");
   
	   	// The first param whose name matches supplies the alt text shown for this variable.
	   	totalParms = m_XmlMgr.GetTotalNode_XPath(structTop,"param");
   		
   	for (nLoop = 0; nLoop < totalParms; nLoop++)
      {
         paramElm = m_XmlMgr.GetNthNode_XmlNode(structTop,"","param",nLoop);
         if (paramElm != null)
         {
				if (strVarName == m_XmlMgr.GetAttributeValue(paramElm, "name", ""))
            {
         	   strAlt = paramElm.InnerText;
	            break;
            }
			}
		}
         
	   cnt = m_XmlMgr.GetTotalNode_XPath(myExpose,"declare");
      strId = "-1";
      
   	// The value is looked up by name in the supplied collection first. Failing that, it is found
   	// in the member definition, and the entry at the same position in Variables is used when that
   	// position exists. strId stays "-1" when neither lookup finds it.
   	retValueStruct = Variables.FindByVarName(strVarName);
   	if (retValueStruct == null)
   	   {
      	retValueStruct = memberStruct.Function.Variables.FindByVarName(strVarName);
      	if (retValueStruct != null)
      	{
      	   int nIndex = 0;
      	   strId = memberStruct.Function.Variables.IndexOf(retValueStruct).ToString();	  
      	   nIndex = Common.Parser.Int32Parser(strId,-1);
   	   	if (nIndex >= 0 && nIndex < Variables.Count)      	   
   	   	   retValueStruct = Variables[nIndex];
   	   }
   	   }
      else  
         strId = Variables.IndexOf(retValueStruct).ToString();
         
	   // Only the first declare element with a matching name produces markup, and it returns right
	   // away; without a match, the plain value markup at the end is used.
	   for(nLoop = 0;nLoop < cnt;nLoop++)
	   {
		   declareElm = m_XmlMgr.GetNthNode_XmlNode(myExpose,"","declare",nLoop);
		
		   if (declareElm != null)
		   {
   		   if (strVarName == m_XmlMgr.GetAttributeValue(declareElm, "name", ""))
   		   {
      	      System.Xml.XmlNode		descriptionElm = null;
      	      System.Xml.XmlNode		selectElm = null;

      	      if (strDisplay.Length == 0)
               {
   		      	descriptionElm = m_XmlMgr.GetXmlNode(declareElm,"description");
   		      	if (descriptionElm != null)
      		      	strDisplay = "<Font Type=\"Variable\" Style=\"BlueUnderline_Hand\" Description=\"" + descriptionElm.InnerText + "\" id=\"" + strId + "\" alt=\"" + strAlt + "\">" + descriptionElm.InnerText.ToString() + "</Font>";
   	         }
   	         
   	         // Must add in if this has a select option.
   	         selectElm = m_XmlMgr.GetXmlNode(declareElm,"Select");   	        
   	         if (selectElm != null)
   	         {
   	         	// Complex view renders a select list. Its XML is stored in the value's Tag, and
   	         	// each option becomes an Option tag.
   	         	if (bComplexView)
   	         	{
   	         		strDisplay = "<Select Type=\"Variable\" id=\"" + strId + "\">";
   	         		if (retValueStruct != null)
   	         		   retValueStruct.Tag = selectElm.OuterXml;
   	         		paramElm = selectElm.FirstChild;
   	         		while (paramElm != null)
   	         		{
   	      		      if (paramElm.Name.ToLower() == "option")
		   	   	      {	
   		   	   	      string strValue = "";
   			   	   	   bool bSelected = false;
      			   	   XmlAttributeCollection myCollection = paramElm.Attributes;
      				   
         					strValue = m_XmlMgr.GetValue(paramElm, "");
		   	   		      // An option is selected when it carries a "selected" attribute and the
		   	   		      // value has no object yet, or when the string value equals any of its
		   	   		      // attribute values. A "value" attribute overrides the option text as the
		   	   		      // option value.
		   	   		      for (int i = 0;i < myCollection.Count;i++)
		   	   		      {
		   	   	   	      XmlAttribute myAttr = myCollection[i];
			   	   	      
		   			         if (myAttr.Name.ToLower() == "value")
		   			         {
		   			            strValue = myAttr.Value;
		   			         }
		   			         else if (retValueStruct == null || retValueStruct.obj == null)
		   			         {
		   		               //Need to know which was selected
		   		               if (myAttr.Name.ToLower() == "selected")
		   		                  bSelected = true;
		   		            }
		   		            
		   		            if (retValueStruct != null && retValueStruct.obj != null &&
		   		                  retValueStruct.type == "System.String" && (string) retValueStruct.obj == myAttr.Value)
		   		               bSelected = true;
		   		         }
		   		         strDisplay +=  "<Option value=\"" + strValue + "\" ";
		   		         if (bSelected)
		   		         {
		   		            // When the value is still empty, the first selected option's value
		   		            // becomes its default, so later renders match by value.
		   		            if (retValueStruct != null && retValueStruct.obj == null)
		   		               retValueStruct.obj = strValue;
		   		            strDisplay += "Selected=\"true\"";
		   		         }
		   		         
		   		         strDisplay +=  ">" + paramElm.InnerText + "</Option>";
		   	      }	
		   	      paramElm = paramElm.NextSibling;
         		}
         		strDisplay +=  "</Select>";
						}
						else
						  strDisplay = "<Font Type=\"Variable\" Style=\"ComboBox\" Description=\"" + (descriptionElm != null ? descriptionElm.InnerText : strDisplay) + "\" id=\"" + strId + "\" alt=\"" + strAlt + "\">" + (descriptionElm != null ? descriptionElm.InnerText : strDisplay) + "</Font>";
   		      return strDisplay;
   		   }
	         }
	      }
      }

	   // The current value's text, XML-escaped, replaces the description whenever a value exists.
	   // For example, an obj whose Text is "a<b" displays as "a&lt;b".
	   if (retValueStruct != null && retValueStruct.obj != null)
	      strDisplay = Common.XmlHelper.XmlSafeStr(retValueStruct.Text);
	   
      strDisplay = "<Font Type=\"Variable\" Style=\"BlueUnderline_Hand\" id=\"" + strId + "\" alt=\"" + strAlt + "\">" + strDisplay + "</Font>";
     return strDisplay;
      }

      /// <summary>
      /// Builds the multi-line tooltip for a parameter (nIndex 0 or more) or for the return value
      /// (any negative nIndex). The sections appear in this order: description, binding line, user
      /// value, format type, parameter name. Returns an empty string when the function has no
      /// member definition.
      /// </summary>
      public static string CreateDetailedViewAlt(FunctionC functionC,int nIndex)
      {
         object obj = null;
         string strAlt =  "", strVarType="", strValue="", strVariableType = "",strAltDescription="",strDescription="",strLocation="";
         ValueStruct myValueStruct= null;
              
         if (functionC == null || functionC.memberStruct == null) return "";
         
         if (nIndex >= 0)
         {
         	myValueStruct = functionC.Variables[nIndex];
			   if (functionC.memberStruct.Function.Variables[nIndex].Description.Length > 0)
		      	strDescription = functionC.memberStruct.Function.Variables[nIndex].Description + "\r\n\r\n";
			   if (functionC.memberStruct.Function.Variables[nIndex].Name.Length > 0)
			      strAltDescription = "Parameter Name:  " + functionC.memberStruct.Function.Variables[nIndex].Name + "  (" + myValueStruct.objTypeStruct.TypeDescription + ")";
         }
         else
         {
		      myValueStruct = functionC.RetStruct;
			   if (functionC.memberStruct.Function.Return.Description.Length > 0)
		         strDescription = functionC.memberStruct.Function.Return.Description + "\r\n\r\n";		   
         }
      
         // The value shown is the string formatting when possible, then "null (No Value)", then
         // GetAlt, and "Problem Creating Alt" when GetAlt returns null.
         if (myValueStruct.objTypeStruct.SupportedTypes("System.String") &&
             myValueStruct.objTypeStruct.ApplyFormat(myValueStruct.obj,myValueStruct.objType,"System.String",null,out obj))
            strValue = (string) obj;
         else if (myValueStruct.obj == null)
            strValue = "null (No Value)";
         else if ((strValue = myValueStruct.objTypeStruct.GetAlt(myValueStruct.obj,null)) == null)
            strValue = "Problem Creating Alt";

         
         if (strValue != null && strValue.Length > 0)
         {
            // Continuation lines are indented to line up under the label; a newline at position 0
            // is not treated this way.
            if(strValue.IndexOf("\n") > 0)
               strValue = strValue.Replace("\r\n","\r\n                             ");
            strValue = "User Value:           " + strValue +  "\r\n";
         }

   // variable type
         if (myValueStruct.FormatTypeStruct.TypeDescription.Length > 0)
         {
            strVarType = "Format Type:         " +myValueStruct.FormatTypeStruct.TypeDescription;
            if (strAltDescription.Length > 0)
               strVarType += "\r\n";
         }
                  
         // A bound value shows its location and name. For example, Extract with VariableName "x"
         // at Script gives "(Script Variable) x = " followed by its Alt; an unbound value gives
         // "Parameter = " followed by its Alt.
         if (myValueStruct.Extract || myValueStruct.Store)
   			strLocation = "(" + myValueStruct.ArrayLocation + " Variable) ";

         if (myValueStruct.Extract == true)
            strVariableType = myValueStruct.VariableName;
         else if (myValueStruct.Store == true)
            strVariableType = myValueStruct.Name;                  
         
         if (strVariableType.Length > 0)
            strVariableType = strLocation + strVariableType + " = " + myValueStruct.Alt + "\r\n\r\n";
         else
            strVariableType = "Parameter = " + myValueStruct.Alt + "\r\n\r\n";
   	
         strAlt = strDescription + strVariableType + strValue + strVarType + strAltDescription;
         return strAlt;          
      }
      
      /// <summary>
      /// Shortens text for a list cell, with 25 characters as the default limit.
      /// </summary>
      public static string DisplayString(string strText)
      {
         return DisplayString(strText, 25);
      }
      /// <summary>
      /// Keeps only the first line and truncates it to nLength characters, ending in "...". For
      /// example, a 30-character line with nLength 25 becomes its first 22 characters plus "...".
      /// nLength must be at least 3. Text ending in a quote gets a closing quote back after any
      /// cut, and multi-line text gets " + ..." appended.
      /// </summary>
      public static string DisplayString(string strText, int nLength)
      {
         string[] strArray;
   	      
         bool bLeadingQuote = false;
         bool bBreak = false;
         bool bSplit = false;
         
   	      if (strText == null) return "";
        
         bLeadingQuote = strText.EndsWith("\"");
         
         strArray = strText.Split('\r');
   	      if (strArray.Length > 1)
         {
         	bBreak = true;
            strText = strArray[0];
         }

         if (strText.Length >= nLength)
         {
            strText = strText.Substring(0,nLength-3) + "...";
            bSplit = true;
         }
         
         if (bLeadingQuote)
            if (bSplit || bBreak)
               strText += "\"";
		   if (bBreak)
                strText += " + ...";
                
		return strText;
      }
      
      /// <summary>
      /// Opens a VariableList dialog so the user can bind the clicked cell's value to a variable. A
      /// parameter has Extract switched on before the dialog opens and restored if the user
      /// cancels. The return value, id -1, is never flagged. On OK the value's XML is refreshed.
      /// </summary>
      public static bool SetValueWithVariable(Form owner, ElroLor.TelnoTro.OTTEventArgs ottEventArgs,
            out ValueStruct myVar)
      {
         bool bResult = true;
      
         VariableList frmVariableList = new VariableList();
         myVar = null;
         bool bPrevExtract = false;
   	      
         Debug.Assert(ottEventArgs.listViewItem != null && ottEventArgs.listViewItem.Tag != null,
           "The last row needs to be set before calling this function");
         
         FunctionC functionC = (FunctionC) ottEventArgs.listViewItem.Tag;
         int nIndex = Common.Parser.Int32Parser(ottEventArgs.listViewSubItemControl.id);
         
         if (nIndex == -1)
         	myVar = functionC.RetStruct;
         else if (nIndex >= 0)
         {
   	         myVar = functionC.Variables[nIndex];
   	         bPrevExtract = myVar.Extract;
   	         myVar.Extract = true;
   	     }
         else
         	return false;
         
         //check to see if there already is a extract value
         frmVariableList.LoadLastValue(functionC.scriptMgr,myVar,false);
         
         frmVariableList.Owner = null;
         frmVariableList.Owner = owner;
         
         frmVariableList.ShowDialog(owner);
         
         if (frmVariableList.Return == DialogResult.OK)
    	   {
    		   myVar.RefreshXmlValues();
    		   bResult = true;
    	   }
    	   else
    	   {
    	      if (nIndex >= 0)
    	         myVar.Extract = bPrevExtract;
			   bResult = false;
    	   }
         frmVariableList.Dispose();

         return bResult;
      }

      

      /// <summary>
      /// Finds a member in the global member table and registers it with the script unless an equal
      /// member is already there, so nothing is added twice. If there is no global match, it falls
      /// back to the script's own table. The global object is preferred in the return value.
      /// </summary>
      public static MemberStruct FindAndAddMemberStruct(ScriptMgr scriptMgr,string strDLLName,
                           string strNameSpace,string strClass,string strFunctionName,
                           ValueStructerCollection VariableCollection)
      {
      	MemberStruct member = null, foundMember = null;
      	
         member = Globals.g_MemberArray.Find(strDLLName,strNameSpace,strClass,strFunctionName,VariableCollection);
         if (member != null && scriptMgr != null)
         {
            foundMember = scriptMgr.MemberArray.Find(strDLLName,strNameSpace,strClass,strFunctionName,VariableCollection);
         	if (foundMember == null)
         		scriptMgr.MemberArray.Add(member);
         }
       
      	if (member == null && scriptMgr != null)
      		member = scriptMgr.MemberArray.Find(strDLLName,strNameSpace,strClass,strFunctionName,VariableCollection);
         		
   		return member;
      }
      

      /// <summary>
      /// A private script manager exists only to supply the XML helper used by AddUseElem.
      /// </summary>
      private static ScriptMgr m_ScriptMgr = new ScriptMgr();   
      private static XmlMgr.XmlMgr m_XmlMgr = m_ScriptMgr.xmlMgr;
      
      /// <summary>
      /// The element under the mouse during picking. HtmlDocEvent_onmouseover moves it, and
      /// ChangeHtmlElement reads it once the user clicks.
      /// </summary>
      private static mshtml.IHTMLElement m_htmlElm = null;
      /// <summary>
      /// Guards ChangeHtmlElement against re-entry while its polling loop is pumping messages.
      /// </summary>
      private static bool m_bChangeHtmlElement = false;
      /// <summary>
      /// When set, hovering climbs to the nearest ancestor with this tag name; null means any
      /// element is accepted.
      /// </summary>
      private static string m_strHtmlTag = null;
      
      /// <summary>
      /// Asks the member's action form for a description by invoking its ActionDescription method,
      /// if it has one, with the function's action. Errors are shown, and null is returned whenever
      /// no description is produced.
      /// </summary>
      public static string GetActionDescription(FunctionC functionC)
      {
         string strDescription;
         Type FormType = null;
         MemberStruct memberStruct;
         MemberInfo[] memberInfoArray = null;
         
         if (functionC == null)
            return null;
         
         memberStruct = Globals.g_MemberArray.Find(functionC);
         
         if (memberStruct != null && memberStruct.ActionForm != null)
         {
            try
            {
               FormType = memberStruct.ActionForm.GetType();
               memberInfoArray = FormType.GetMember("ActionDescription");
               if (memberInfoArray != null && memberInfoArray.Length > 0)
               {
                  strDescription = (string) FormType.InvokeMember("ActionDescription",
                                       BindingFlags.InvokeMethod,
                                       null,
                                       memberStruct.ActionForm,
                                       new object[] {functionC.actionC});
                  return strDescription;
               }
            }
            catch (Exception ex) {
               Globals.ShowError(ex,"GetActionDescription");
            }
         }
         
         return null;
      } // GetActionDescription
      
      /// <summary>
      /// Same as GetActionDescription, but it invokes FunctionDescription on the function form and
      /// passes the FunctionC itself.
      /// </summary>
      public static string GetFunctionDescription(FunctionC functionC)
      {
         string strDescription;
         Type FormType = null;
         MemberStruct memberStruct;
         MemberInfo[] memberInfoArray = null;
         
         if (functionC == null)
            return null;
         
         memberStruct = Globals.g_MemberArray.Find(functionC);
         
         if (memberStruct != null && memberStruct.FunctionForm != null)
         {
            try
            {
               FormType = memberStruct.FunctionForm.GetType();
               memberInfoArray = FormType.GetMember("FunctionDescription");
               if (memberInfoArray != null && memberInfoArray.Length > 0)
               {
                  strDescription = (string) FormType.InvokeMember("FunctionDescription",
                                       BindingFlags.InvokeMethod,
                                       null,
                                       memberStruct.FunctionForm,
                                       new object[] {functionC});
                  return strDescription;
               }
            }
            catch (Exception ex) {
               Globals.ShowError(ex,"GetFunctionDescription");
            }
         }
         
         return  null;
      } // GetFunctionDescription
	
	  /// <summary>
	  /// Centers the picture in the panel with a minimum 2-pixel margin. For example, a 100-wide
	  /// picture in a 200-wide panel sits at 50, while a 300-wide picture is clamped to 2.
	  /// </summary>
	  public static void ChangeImageLocation(Panel pnlHolder,PictureBox picbImageDisplay)
	  {
		 int nLeft, nTop;
		 nLeft = (pnlHolder.Width/2) - (picbImageDisplay.Width/2); 	
		 nTop = (pnlHolder.Height/2) - (picbImageDisplay.Height/2); 	

		 nLeft = Math.Max(2,nLeft); 	
		 nTop = Math.Max(2,nTop); 	
         picbImageDisplay.Location = new Point(nLeft, nTop);
      }

      /// <summary>
      /// Shows the element's stored snapshot at its natural size, or clears the picture for a null
      /// element.
      /// </summary>
      public static void RefreshImageDisplay(HtmlElementStruct.BASE myBaseStruct,Panel pnlHolder,PictureBox picbImageDisplay)
      {
         if (myBaseStruct == null)
         {
            picbImageDisplay.Image = null;
         }
         else
         {
            picbImageDisplay.Image  = Globals.LoadImage(myBaseStruct.ImageString);
		      if (picbImageDisplay.Image != null)
		      {
			      picbImageDisplay.Size = picbImageDisplay.Image.Size;  	
			      ChangeImageLocation(pnlHolder,picbImageDisplay);
			   }
         }
      }
      
      /// <summary>
      /// Reads the display text of every option of a select element located in the live browser.
      /// Returns null when there is no element or it cannot be found.
      /// </summary>
      public static string[] PullSelectOptions(HtmlElementStruct.BASE myBaseStruct)
      {
         object obj;
         string[] strArray = null;
         
         if (myBaseStruct == null) return null;
         
         obj = Globals.ExecuteFunction(Globals.BuiltInFunctions.FindHtmlElm, new object[] {myBaseStruct});
         if (obj == null)
            return null;
        
         
         mshtml.IHTMLSelectElement IHTMLSelectElement = (mshtml.IHTMLSelectElement) obj;
         strArray = new String[IHTMLSelectElement.length];
         
         for (int nIdx = 0;nIdx < strArray.Length;nIdx++)
         {
           strArray[nIdx] = (string) Globals.ExecuteBuiltInFunction("FindSelectOption", new object[] {IHTMLSelectElement, nIdx});
         }
         
         return strArray;

      } // PullSelectOptions
      
      /// <summary>
      /// Like PullSelectOptions but reads option values; the two arrays line up by option index.
      /// </summary>
      public static string[] PullSelectOptionValues(HtmlElementStruct.BASE myBaseStruct)
      {
         object obj = null;
         string[] strArray = null;
         
         if (myBaseStruct == null) return null;
         
         obj = Globals.ExecuteFunction(Globals.BuiltInFunctions.FindHtmlElm, new object[] {myBaseStruct});
         if (obj == null)
            return null;
        
         
         mshtml.IHTMLSelectElement IHTMLSelectElement = (mshtml.IHTMLSelectElement) obj;
         strArray = new String[IHTMLSelectElement.length];
         
         for (int nIdx = 0;nIdx < strArray.Length;nIdx++)
         {
           strArray[nIdx] = (string) Globals.ExecuteBuiltInFunction("FindSelectOptionValue", new object[] {IHTMLSelectElement, nIdx});
         }
         
         return strArray;

      } // PullSelectOptionsValues
      
      /// <summary>
      /// Scrolls the element into view and flashes its border yellow and white three times, then
      /// leaves it red. The flashing sleeps for about three seconds on the calling thread. If the
      /// element is missing, a message is shown; if it is not an IHTMLElement, the method returns
      /// silently.
      /// </summary>
      public static void ShowElement(HtmlElementStruct.BASE myBaseStruct)
      {
		  if (myBaseStruct == null)
			 return;

		  object obj = Globals.ExecuteFunction(Globals.BuiltInFunctions.FindHtmlElm, new object[] {myBaseStruct});

		  if (obj == null)
			  System.Windows.Forms.MessageBox.Show("Could not find element within browser.");
		  else
		  {
			  mshtml.IHTMLElement ihtmlElement;
			  
			  try
			  {
				ihtmlElement = (mshtml.IHTMLElement) obj;
			  }
			  catch
			  {
				return;
			  }
			  
			  ihtmlElement.scrollIntoView(null);

			  for (int i = 0; i < 3; i++)
			  {
				  BrowserUtils.BrowserUtil.AddBorder(ihtmlElement,"Yellow");
				  System.Threading.Thread.Sleep(500);
				  BrowserUtils.BrowserUtil.AddBorder(ihtmlElement,"white");
				  System.Threading.Thread.Sleep(500);
			  }

			  BrowserUtils.BrowserUtil.AddBorder(ihtmlElement,"Red");
		  }
  	  }
  	  
      /// <summary>
      /// Outlines in red every element matching the description. Entries that are not HTML elements
      /// are skipped.
      /// </summary>
      public static void ShowAllHtmlElements(HtmlElementStruct.BASE myBaseStruct)
      {
		  object obj = Globals.ExecuteFunction(Globals.BuiltInFunctions.GetMatchingElements, new object[] {myBaseStruct});
		  if (obj == null)
			  System.Windows.Forms.MessageBox.Show("Could not find element within browser.");
		  else
		  {
			  System.Collections.ArrayList eleList = (System.Collections.ArrayList) obj;
			  
			  for (int i = 0; i < eleList.Count; i++)
			  {
				  mshtml.IHTMLElement ihtmlElement;
				  
				  try
				  {
					ihtmlElement = (mshtml.IHTMLElement) eleList[i];
					BrowserUtils.BrowserUtil.AddBorder(ihtmlElement,"Red");
				  }
				  catch
				  {
				  }
			  }
		  }
  	  }
  	  
   
      
      /// <summary>
      /// Lets the user pick a new element in the browser. The method polls every 100 ms, pumping
      /// messages, until Esc cancels or a left click lands while the browser is the active window.
      /// With bRequireSameType, only an element with the original tag is accepted. On success the
      /// element is snapshotted, myBaseStruct is replaced and the preview refreshed; navigation is
      /// blocked while picking.
      /// </summary>
      public static bool ChangeHtmlElement(Form frm, ref HtmlElementStruct.BASE myBaseStruct,Panel pnlHolder,PictureBox picbImageDisplay,bool bRequireSameType)
      {
         string strImage = "";
		 bool bResult = true;

		 // A picker that is already running makes a nested call return false at once.
		 if (m_bChangeHtmlElement)
			 return false;
			 
		 m_bChangeHtmlElement = true;
		 bool bEventsLoaded = false;
		 try
		 {
      	 Globals.g_GlobalRefs.g_BrowserMgr.EnsureBrowserIsLoaded(null);
         Cursor.Current = Cursors.NoMove2D;

         
		 ActiveWindow.SetFormUtil.SetFocus(Globals.g_GlobalRefs.g_BrowserMgr.HWND);
		 
         Globals.g_GlobalRefs.g_BrowserMgr.DisallowNavigate = true;
         
         m_strHtmlTag = null;
         if (bRequireSameType)
         	m_strHtmlTag = myBaseStruct.TagName;

		   // Events are attached before the loop so mouse-over can track m_htmlElm; the flag lets
		   // the finally block detach them only if the loop did not already do so.
		   LoadEvents(Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc);
		   bEventsLoaded = true;
		   
         while (true)
         {
            System.Threading.Thread.Sleep(100);
			   Application.DoEvents();

            if (Common.Common.IsEscKeyDown)
            {
               Cursor.Current = System.Windows.Forms.Cursors.Default;
               // Toggling TopMost brings the form back in front without leaving it always on top.
               frm.TopMost = true;
               frm.TopMost = false;

               bResult = false;
               break;
            }

            if (Common.Common.IsLeftMouseButtonDown &&
               (IntPtr) Globals.g_GlobalRefs.g_BrowserMgr.HWND == ActiveWindow.ActiveWindow.FormHandle)
               break;
         }
         
		   UnloadEvents(Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc);	
         bEventsLoaded = false;
         BrowserUtils.BrowserUtil.RemoveBorder(m_htmlElm);
         Cursor.Current = System.Windows.Forms.Cursors.Default;

         if (bResult == false)
         {
            Globals.g_GlobalRefs.g_BrowserMgr.DisallowNavigate = false;
         	m_bChangeHtmlElement = false;
            return false;
         }

         // If no element was tracked by mouse-over, the active element of the browser's active
         // document is used instead.
         if (m_htmlElm == null)
         {
            //This became necessary due to a problem during testing for area elements
            mshtml.HTMLDocument htmlDoc = BrowserUtils.BrowserUtil.ExtractActiveDoc(Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc);
            if (htmlDoc != null)
               m_htmlElm = ((mshtml.DispHTMLDocument)htmlDoc).activeElement;
         }

         if (myBaseStruct != null)
         {
            if (bRequireSameType  && (m_htmlElm == null || m_htmlElm.tagName != myBaseStruct.TagName))
            {
               if (frm != null)
               {
				   frm.TopMost = true;
				   frm.TopMost = false;
			   }
               MessageBox.Show("Selected element is not of the correct type.",
                                 "Incorrect Html Element selected",
                                 MessageBoxButtons.OK,
                                 MessageBoxIcon.Error);
               Globals.g_GlobalRefs.g_BrowserMgr.DisallowNavigate = false;
               m_bChangeHtmlElement = false;
               return false;
            }
         }
         
         strImage = Globals.TakeASnapShot(Globals.g_GlobalRefs.g_BrowserMgr,m_htmlElm);
		   
		   if (frm != null)
		   {
			   frm.TopMost = true;
			   frm.TopMost = false;
		   }
		   
		   // The new description replaces the caller's struct only after all checks pass, so a
		   // cancel or a wrong type leaves it unchanged.
		   HtmlElementStruct.BASE newBaseStruct = HtmlElementStruct.CreateStruct(m_htmlElm,0);
         newBaseStruct.ImageString = strImage;
         newBaseStruct.ImageBuffer = Globals.g_ImageBuffer;
		   
		   myBaseStruct = newBaseStruct;
         RefreshImageDisplay(myBaseStruct,pnlHolder,picbImageDisplay);
         
         Globals.g_GlobalRefs.g_BrowserMgr.DisallowNavigate = false;
         m_bChangeHtmlElement = false;
         
         return true;
		 }
		 finally
		 {
			 // The finally block also restores navigation and the re-entry flag when an exception
			 // escapes, not only on the normal returns.
			 if (bEventsLoaded)
				 UnloadEvents(Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc);
			 Globals.g_GlobalRefs.g_BrowserMgr.DisallowNavigate = false;
			 m_bChangeHtmlElement = false;
		 }
      } // ChangeHtmlElement
      
      /// <summary>
      /// Moves the highlight to the element now under the mouse. With a tag filter, it climbs
      /// parents until the tag matches; if none matches, m_htmlElm ends up null and nothing is
      /// highlighted.
      /// </summary>
      private static void HtmlDocEvent_onmouseover(mshtml.IHTMLEventObj pEvtObj)
      {
			BrowserUtils.BrowserUtil.RemoveBorder(m_htmlElm);
			m_htmlElm = pEvtObj.toElement;
			if (m_strHtmlTag != null && m_htmlElm != null && m_htmlElm.tagName != m_strHtmlTag)
			{
				do
				{
					m_htmlElm = m_htmlElm.parentElement;
				}
				while (m_htmlElm != null && m_htmlElm.tagName != m_strHtmlTag);

				if (m_htmlElm == null)
				   return;
			}
			BrowserUtils.BrowserUtil.AddBorder(m_htmlElm);
      } // HtmlDocEvent_onmouseover

   } // CommonOTTView
}
