/*
 * Declares the callback signatures shared across the assembly for browser download, navigation and
 * new-window events, for changes to functions, members and values in a script, and for a closing
 * custom form. It also declares the contract an action form implements. All the delegates return
 * void, so several handlers can be combined on one event without losing a result.
 */
using System.Windows.Forms;
using ElroLor.CalriRen;
using ElroLor;

namespace WebAutomationReferences
{
    public delegate void DownloadBeginEventHandler();
    public delegate void DownloadEndEventHandler();
    public delegate void ParametersChanged_EventHandler();
    public delegate void ScriptLevelVarHasChanged_EventHandler();
  
    public delegate void DocumentCompleteEventHandler();
    public delegate void NavigateCompleteEventHandler(string url);
    /// <summary>
    /// Parameters passed by ref let each handler change URL or set Cancel. When several handlers
    /// are combined, each one sees the values the previous one left.
    /// </summary>
    public delegate void BeforeNavigateCompleteEventHandler(object pDisp, ref object URL, ref object objMissing, ref object objMissing2, ref object objMissing3, ref object objMissing4, ref bool Cancel);   
    public delegate void NewWindow2_EventHandler(ref object ppDisp, ref bool Cancel);
    public delegate void NewWindow3_EventHandler(ref object ppDisp, ref bool Cancel, uint dwFlags, string bstrUrlContext, string bstrUrl);
    public delegate void BrowserClosed_EventHandler();
   
    public delegate void OnFunctionChange_EventHandler(FunctionC myFunctionC);
    public delegate void OnUpdatedFunctionCStruct_EventHandler(FunctionC myFunctionC);
    public delegate void OnMemberRemoved_EventHandler(MemberStruct myMemberStruct);
    public delegate void OnUpdatedMemberStruct_EventHandler(MemberStruct myMemberStruct);
    public delegate void OnUpdatedValueStruct_EventHandler(ValueStruct myValueStruct);
    public delegate void OnValueRemove_EventHandler(ValueStruct myValueStruct);
    public delegate void OnValueRemoved_EventHandler(ValueStruct myValueStruct);
    public delegate void OnUpdatedValue_EventHandler(int nIndex);
    public delegate void SetFunctionAsActive_EventHandler(int nIndex);
    public delegate void OnValueUpdated_EventHandler(int nIndex);
    public delegate void OnValueAdd_EventHandler(int nIndex);
    public delegate void OnValueAdded_EventHandler(int nIndex);
    public delegate void BeforeValueRemove_EventHandler(int nIndex);
    public delegate void BeforeValueRemoved_EventHandler(int nIndex);
    public delegate void OnValueInsert_EventHandler(int nIndex);
    public delegate void OnValueInserted_EventHandler(int nIndex);    

    /// <summary>
    /// TreeNode is fully qualified because System.Windows.Forms, imported above, also has a
    /// TreeNode type, which would make the bare name ambiguous.
    /// </summary>
    public delegate void CustomFormClosed_EventHandler(DialogResult dialogResult, ElroLor.CalriRen.TreeNode treeNode);

    public delegate void ThingsChanged_EventHandler(bool bThingsChanged, string strSampleText);

    /// <summary>
    /// The interface is internal, so only code in this assembly can implement or reference it.
    /// </summary>
    internal interface IActionForm
    {
        bool LoadAction(ElroLor.CalriRen.TreeNode treeNode);

        string ActionDescription(ActionC myActionC);
    }
}
