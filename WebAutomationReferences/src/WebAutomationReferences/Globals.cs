/*
 * Holds the shared static state and helpers for a web-automation tool: the collection of members
 * loaded from BuiltInFunctions.dll, a descriptor for each built-in function, and reflection
 * helpers that find and invoke those functions or methods on forms. LoadAllMembers fills the
 * member collection once and attaches editor forms to its entries. The BuiltInFunctions properties
 * lazily build FunctionStruct descriptors (DLL, namespace, class, method name, parameter type
 * strings); ExtractMember matches a descriptor against the collection, and the ExecuteFunction
 * variants invoke the result as a static method. Failures mostly go through ShowError, which
 * always logs and opens only a limited number of dialogs. TakeASnapShot works out an element's
 * on-screen rectangle, including the offsets of nested frames, and captures it as a string that
 * LoadImage can turn back into an Image.
 */
using System;
using System.Xml;
using mshtml;
using System.Drawing;
using System.Collections;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Reflection.Emit;
using System.Diagnostics;

using Common;
using Win32Api;
using BrowserUtils;
using nsTypesCollection;
using VariableEditor;
using ImageTools;

namespace WebAutomationReferences
{
    public partial class Globals
    {
        #region public constants

        public const string g_MsgBoxAppTitle				        = "Ixmerio Functional Tester";
        /// <summary>
        /// Starts with a backslash, so it is meant to be appended to a folder path that has no
        /// trailing separator; the ".." step then climbs to that folder's parent before entering
        /// the update manager folder.
        /// </summary>
        public const string UpdateManagerDirectory                  = "\\..\\Update Manager\\";
        public const string UpdateManagerExe                        = "MidaniaUpdateManager.exe";
        public const string UpdateManagerIni                        = "MidaniaUpdateManager.ini";
        public const string UpdateManagerCommonDLL                  = "Common.dll";
        public const string UpdateManagerButtonDLL                  = "Buttons.dll";

        #endregion

        #region public statics
        
        /// <summary>
        /// Counts how many more error dialogs ShowError may open. Each shown dialog decrements it,
        /// and once it is 0 or below only calls tagged "Main" still get a dialog. Starting at 2,
        /// the first two reported errors show a dialog and later ones are only logged.
        /// </summary>
        public static int                                       g_nShowLimit                = 2;
        /// <summary>
        /// Margin that TakeASnapShot adds on every side of the element's rectangle: the origin
        /// moves up and left by 25 and width and height each grow by 50, before clamping.
        /// </summary>
        public static int                                       g_ImageBuffer               = 25;
        /// <summary>
        /// Passed unchanged as the last argument of ImageTools.TakeASnapShot.
        /// </summary>
        public static long                                      g_CompressionsOfImage       = 50; //50%
        /// <summary>
        /// Only its Height is read here, subtracted from the browser height to cap the snapshot
        /// height; until something assigns it, it is an empty rectangle with height 0.
        /// </summary>
        public static Rectangle                                 g_ToolBarRec;  
        /// <summary>
        /// Matches public and non-public, instance and static members, unlike the default binding
        /// flags that GetMember uses in the helpers below.
        /// </summary>
        public static BindingFlags                              flags                       = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        public static string                                    g_ParameterSectionXPath     = null;
        public static string                                    g_GlobalSectionXPath        = null;
        public static string                                    g_MembersSectionXPath       = null;
        /// <summary>
        /// Supplies the browser manager that isWithinAFrame reads; it must be assigned before that
        /// method is called.
        /// </summary>
        public static GlobalRefs                                g_GlobalRefs                = null;
        /// <summary>
        /// The view that SetDetailLocation moves; it must be assigned before that call.
        /// </summary>
        public static DetailedView                              g_myDetailedView            = null;
        /// <summary>
        /// Created when the class is first used; LoadAllTypes hands it the rebuilt types
        /// collection.
        /// </summary>
        public static frmVariableEditor                         g_myfrmVariableEditor       = new frmVariableEditor();
        /// <summary>
        /// Exposes the same collection that LoadAllMembers and ExtractMember fill. Assigning a new
        /// collection makes both work from it, and an empty one is loaded again on next use.
        /// </summary>
        public static MemberCollectionClass.MemberCollection    g_MemberArray                
        { get { return m_MemberArray; }
            set { m_MemberArray = value; }
        }

        public static ScriptUpgrade                             g_scriptUpgrade             = new ScriptUpgrade();
        public static enCurrentState                            g_State                     = enCurrentState.Nothing;
        /// <summary>
        /// Filled by LoadAllTypes, which clears it first.
        /// </summary>
        public static TypesCollection                           g_TypesCollection           = new TypesCollection();

        #endregion

        /// <summary>
        /// Backing store for g_MemberArray. It starts empty, which is what makes LoadAllMembers and
        /// ExtractMember load it on first use.
        /// </summary>
        private static MemberCollectionClass.MemberCollection m_MemberArray = new MemberCollectionClass.MemberCollection();

        /// <summary>
        /// Outcome levels with fixed integer values, so casting between enState and int always
        /// gives the listed number.
        /// </summary>
        public enum enState
        {
            NotSet = 0,
            Successful = 1,
            Error = 2,
            Exception = 3,
            Warning = 4,
            Informational = 5
        }

        /// <summary>
        /// Run state of the application. Members take implicit values from 0 (Nothing) to 9
        /// (Exception), so inserting a member renumbers every member after it.
        /// </summary>
        public enum enCurrentState
        {
            Nothing,
            Pause,
            Recording,
            Playing,
            PlayOne,
            Stopping,
            Successful,
            ShuttingDown,
            Error,
            Exception
        }

        /// <summary>
        /// Lets IsCtrlKeyDown and IsShiftKeyDown sample a key's state directly, without waiting for
        /// a window message.
        /// </summary>
        [DllImport("User32", EntryPoint = "GetAsyncKeyState", CharSet = CharSet.Auto)]
        static extern short GetAsyncKeyState(int vkey);

        /// <summary>
        /// Reads only nodeType; the rest of the struct is ignored.
        /// </summary>
        public static bool BaseNodeType(TreeViewStruct treeViewStruct)
        {
            return BaseNodeType(treeViewStruct.nodeType);
        }

        /// <summary>
        /// Only Section and ScriptTitle give false; Action, Scriptlet, Comment and Nothing all give
        /// true.
        /// </summary>
        public static bool BaseNodeType(Globals.NodeType nodeType)
        {
            if (nodeType == Globals.NodeType.Section || nodeType == Globals.NodeType.ScriptTitle)
                return false;
            return true;
        }

        /// <summary>
        /// Tree node kinds tested by BaseNodeType; implicit values run from ScriptTitle = 0 to
        /// Nothing = 5.
        /// </summary>
        public enum NodeType
        {
            ScriptTitle, Section, Action, Scriptlet, Comment, Nothing
        }

        /// <summary>
        /// Turns the exception into text with ToString, which includes type, message and stack
        /// trace, then reports that text.
        /// </summary>
        public static void ShowError(Exception exc, string strFunction)
        {
            ShowError(exc.ToString(), strFunction);
        }

        /// <summary>
        /// Any failure inside is swallowed, so reporting an error can never raise a second one.
        /// Example with the start value 2: two errors show dialogs and leave the limit at 0. A
        /// third error from "GetMethodInfo" is only logged, while one from "Main" still shows a
        /// dialog and takes the limit to -1.
        /// </summary>
        public static void ShowError(string exc, string strFunction)
        {
            try
            {
                //This should get logged no matter whether it should be shown or not.
                Debugging.WriteErrorEvent("FunctionalTester", "Please send this exception to: support@vendor.example \r\n\r\n" + "EXCEPTION FunctionalTester " + 2.27 + ":\r\n" + exc.ToString());

                //if not allowed to (over the limit) then just don't do it.
                if (Globals.g_nShowLimit <= 0 && strFunction != "Main")
                        return;

                //decrement the show limit by one.
                Interlocked.Decrement(ref Globals.g_nShowLimit);

                //create the form.
                ErrorReporting.ReportError rpeErrorReport = new ErrorReporting.ReportError(Product.ProductInformation.strGuid, "Ixmerio Technologies", "FunctionalTester", 2.27, Product.ProductInformation.IxmerioDomain, exc, strFunction);
                // ShowDialog blocks the calling thread until the user closes the report. A form
                // shown modally is not disposed when closed, so Dispose frees it here.
                rpeErrorReport.ShowDialog();
                rpeErrorReport.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Expects treeViewStruct.actionC to be set. An action with no BaseFunction counts as not
        /// conditional.
        /// </summary>
        public static bool ConditionalAction(TreeViewStruct treeViewStruct)
        {
            FunctionC bf = treeViewStruct.actionC.BaseFunction;
            if (bf != null)
                return ConditionalAction(bf.FunctionName);
            return false;
        }

        /// <summary>
        /// Matches FunctionName with case-sensitive string equality against the names of IF,
        /// ELSEIF, ELSE, ForEach and WHILE, which are "IF", "ELSEIF", "ELSE", "ForEach" and
        /// "While". So "while" or "If" give false. Reading those properties builds their
        /// descriptors if they are not cached yet.
        /// </summary>
        public static bool ConditionalAction(string strFunctionName)
        {
            if (strFunctionName == Globals.BuiltInFunctions.IF.FunctionName ||
                strFunctionName == Globals.BuiltInFunctions.ELSEIF.FunctionName ||
                strFunctionName == Globals.BuiltInFunctions.ELSE.FunctionName ||
                strFunctionName == Globals.BuiltInFunctions.ForEach.FunctionName ||
                strFunctionName == Globals.BuiltInFunctions.WHILE.FunctionName)

                return true;

            return false;
        }

        /// <summary>
        /// Calls a static Setup method on the member's type with no arguments and a null target. A
        /// type with no public member named Setup is skipped silently. Failures, including an
        /// exception thrown inside Setup, go to ShowError and are not rethrown.
        /// </summary>
        public static void SetupMemberStruct(MemberStruct memberStruct)
        {
            try 
            {
                //Call the actually function within the dll.  The way we
                //dynamically load the dll, the use can't ever get to it!
                MemberInfo[] mi = memberStruct.type.GetMember("Setup");
                // GetMember with default flags finds only public members, so a non-public Setup is
                // treated as missing.
                if (mi != null && mi.Length > 0)
                    memberStruct.type.InvokeMember("Setup", BindingFlags.InvokeMethod, null, null, null);
            }
            catch (Exception exc) 
            {
                Globals.ShowError(exc, "SetupMemberStruct");
            }
        }

        /// <summary>
        /// Uses the same pattern as SetupMemberStruct, for a static CleanUp method. A type without
        /// it is skipped silently.
        /// </summary>
        public static void CleanUpMemberStruct(MemberStruct memberStruct)
        {
            try 
            {
                //Call the actually function within the dll.  The way we
                //dynamically load the dll, the use can't ever get to it!
                MemberInfo[] mi = memberStruct.type.GetMember("CleanUp");
                if (mi != null && mi.Length > 0)
                    memberStruct.type.InvokeMember("CleanUp", BindingFlags.InvokeMethod, null, null, null);
            }
            catch (Exception exc) 
            {
                Globals.ShowError(exc, "CleanUpMemberStruct");
            }
        }

        /// <summary>
        /// Uses the same pattern for a static ClearErrorMessage method; errors are reported, not
        /// rethrown.
        /// </summary>
        public static void ClearErrorMessage(MemberStruct memberStruct)
        {
            try 
            {
                //Call the actually function within the dll.  The way we
                //dynamically load the dll, the use can't ever get to it!
                MemberInfo[] mi = memberStruct.type.GetMember("ClearErrorMessage");
                if (mi != null && mi.Length > 0)
                    memberStruct.type.InvokeMember("ClearErrorMessage", BindingFlags.InvokeMethod, null, null, null);
            }
            catch (Exception exc) 
            {
                Globals.ShowError(exc, "ClearErrorMessage");
            }
        }

        /// <summary>
        /// Reads a static ErrorMessage property from the member's type and copies its entries into
        /// ErrorArray. On a reflection failure it returns false and leaves ErrorArray untouched.
        /// Otherwise it returns true, and ErrorArray then holds exactly the property's items, or
        /// nothing when the type lacks the property or it returns null. ErrorArray is passed by ref
        /// so that a null one can be replaced by a new collection.
        /// </summary>
        public static bool GetErrorMessage(MemberStruct memberStruct, ref ErrorStructCollection ErrorArray)
        {
            //A function can call this to generate error messages.
            //pass this error up to the calling program.  It then
            //corrlates the source of the error (which object), and
            //fills in the bug meant for the user to know.
            ErrorStructCollection ar = null;

            try 
            {
                //Call the actually function within the dll.  The way we
                //dynamically load the dll, the use can't ever get to it!
                MemberInfo[] mi = memberStruct.type.GetMember("ErrorMessage");
                // GetProperty with a null target reads a static property. The result is cast, so a
                // value of another type throws and ends in the catch.
                if (mi != null && mi.Length > 0)
                    ar = (ErrorStructCollection)memberStruct.type.InvokeMember("ErrorMessage", BindingFlags.GetProperty, null, null, null);
            }
            catch (Exception exc) 
            {
                Globals.ShowError(exc, "GetErrorMessage");
                return false;
            }

            //if Error ArrayList is null then create one
            if (ErrorArray == null)
                ErrorArray = new ErrorStructCollection();
            
            //Delete what we have
            ErrorArray.Clear();

            //Fill in everything from the above arraylist
            if (ar != null)
                for (int i = 0; i < ar.Count; i++)
                    ErrorArray.Add(ar[i]);

            return true;
        }

        /// <summary>
        /// Loads the built-in members once and attaches the editor forms that each function uses. A
        /// non-empty collection returns true at once without attaching forms, so if ExtractMember
        /// filled the collection first, the forms are never attached; call this first. If Find
        /// returns null, the next dereference throws; that is reported and gives false, and any
        /// forms already set stay set.
        /// </summary>
        public static bool LoadAllMembers()
        {
            if (m_MemberArray.Count != 0)
                return true;

            // Members come from the Exposed class of BuiltInFunctions.dll. If loading fails, no
            // forms are attached and false is returned.
            if (!m_MemberArray.LoadMembers(BuiltInFunctions.BuiltInDllFileName, BuiltInFunctions.BuiltInNameSpace, BuiltInFunctions.BuiltInFunctionClass))
                return false;

            //GENERATED CODE
            try 
            {
                // Functions not named in this block, such as ELSE, GoBack or RandomlySelect, get
                // no form from this method.
                m_MemberArray.Find(Globals.BuiltInFunctions.Click).ActionForm = new WebAutomationReferences.frmClickElm();
                m_MemberArray.Find(Globals.BuiltInFunctions.ForEach).ActionForm = new WebAutomationReferences.frmForEach();
                m_MemberArray.Find(Globals.BuiltInFunctions.SetText).ActionForm = new WebAutomationReferences.frmSetText();
                m_MemberArray.Find(Globals.BuiltInFunctions.Checkable).ActionForm = new WebAutomationReferences.frmCheckable();
                m_MemberArray.Find(Globals.BuiltInFunctions.NavigateTo).ActionForm = new WebAutomationReferences.frmNavigateTo();
                m_MemberArray.Find(Globals.BuiltInFunctions.SubmitForm).ActionForm = new WebAutomationReferences.ActionForms.frmSubmitForm();
                m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowser).ActionForm = new WebAutomationReferences.frmWaitOnBrowser();
                // Reads WaitOnBrowser's form back from the collection instead of creating a new
                // one. The four WaitOnBrowser variants therefore share a single form instance, so
                // state left on it is seen by all of them.
                m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowserUntil).ActionForm = m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowser).ActionForm;
                m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowserWithPushPageOption).ActionForm = m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowser).ActionForm;
                m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowserWithTitleCheck).ActionForm = m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowser).ActionForm;
                m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowserMinTime).ActionForm = m_MemberArray.Find(Globals.BuiltInFunctions.WaitOnBrowser).ActionForm;
                m_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDown).ActionForm = new WebAutomationReferences.ActionForms.frmDropDown();
                // The three SelectDropDown variants likewise share SelectDropDown's single
                // frmDropDown instance.
                m_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDownRandom).ActionForm = m_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDown).ActionForm;
                m_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDownIndexed).ActionForm = m_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDown).ActionForm;
                m_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDownVariable).ActionForm = m_MemberArray.Find(Globals.BuiltInFunctions.SelectDropDown).ActionForm;
                // ActionCollection, IF, ELSEIF and WHILE each get their own frmActionEditForm
                // instance, not a shared one.
                m_MemberArray.Find(Globals.BuiltInFunctions.ActionCollection).ActionForm = new WebAutomationReferences.frmActionEditForm();
                m_MemberArray.Find(Globals.BuiltInFunctions.IF).ActionForm = new WebAutomationReferences.frmActionEditForm();
                m_MemberArray.Find(Globals.BuiltInFunctions.ELSEIF).ActionForm = new WebAutomationReferences.frmActionEditForm();
                m_MemberArray.Find(Globals.BuiltInFunctions.WHILE).ActionForm = new WebAutomationReferences.frmActionEditForm();
                // TitleContains, InnerText and InnerHtml get an ActionForm here and a separate
                // FunctionForm instance below, so the two roles never share one object.
                m_MemberArray.Find(Globals.BuiltInFunctions.TitleContains).ActionForm = new WebAutomationReferences.frmTitleContains();
                m_MemberArray.Find(Globals.BuiltInFunctions.InnerText).ActionForm = new WebAutomationReferences.frmInnerText();
                m_MemberArray.Find(Globals.BuiltInFunctions.InnerHtml).ActionForm = new WebAutomationReferences.frmInnerText();
            } 
//ENDGENERATED CODE
            catch (Exception exc) 
            {
                Globals.ShowError(exc, "LoadAllMembers_LoadingActionForm");
                return false;
            }

            //GENERATED CODE
            try
            {
                // Only these three functions get a FunctionForm, and each one is a new instance
                // distinct from its ActionForm.
                m_MemberArray.Find(Globals.BuiltInFunctions.TitleContains).FunctionForm = new WebAutomationReferences.frmTitleContains();
                m_MemberArray.Find(Globals.BuiltInFunctions.InnerText).FunctionForm = new WebAutomationReferences.frmInnerText();
                m_MemberArray.Find(Globals.BuiltInFunctions.InnerHtml).FunctionForm = new WebAutomationReferences.frmInnerText();
            } 
//ENDGENERATED CODE
            catch (Exception exc) 
            {
                Globals.ShowError(exc, "LoadAllMembers_LoadingFunctionForm");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Places g_myDetailedView directly under ctrl, with the same left edge and width. It uses
        /// ctrl.Bounds, which is in the coordinates of ctrl's parent. Example: a control at (10,
        /// 40) sized 300 by 20 puts the view at (10, 60) with width 300.
        /// </summary>
        public static void SetDetailLocation(Control ctrl)
        {
            int left = ctrl.Bounds.Left;
            int top = ctrl.Bounds.Bottom;

            g_myDetailedView.Location = new System.Drawing.Point(left, top);
            g_myDetailedView.Width = ctrl.Width;
        }

        /// <summary>
        /// Rebuilds g_TypesCollection from scratch with one TypeStruct per editor control, in the
        /// listed order, then gives the collection to the variable editor. Each call creates nine
        /// new control instances; the previous ones are dropped from the collection, not disposed.
        /// </summary>
        public static void LoadAllTypes()
        {
            int Count = 0;
            g_TypesCollection.Clear();
            nsTypesCollection.TypeStruct typeStruct;
            Control[] controls = new Control[] {
                new ctrlArrayList(),
                new ctrlBoolean(),
                new ctrlDate(),
                new ctrlHtmElement(),
                new ctrlHtmlStruct(),
                new ctrlInt32(),
                new ctrlString(),
                new ctrlTextArea(),
                new ctrlValueStruct()
            };

            for (Count = 0; Count < controls.Length; Count++)
            {
                typeStruct = new nsTypesCollection.TypeStruct();
                typeStruct.CurrentUserControlType = controls[Count];
                g_TypesCollection.Add(typeStruct);
            }

            g_myfrmVariableEditor.myTypesCollection = g_TypesCollection;
        }

        /// <summary>
        /// Category words; the same words tag the BuiltInFunctions properties in their trailing
        /// comments.
        /// </summary>
        public class FilterTypes
        {
            public const string BASE            = "base";
            public const string FILTER          = "filter";
            public const string VERIFY          = "verify";
            public const string ALL             = "all";
        }

        /// <summary>
        /// Default captions for new section and title nodes. They are mutable statics, so an
        /// assignment changes them for every later use.
        /// </summary>
        public class DefaultStrings
        {
            public static string Section                = "New Section";
            public static string ScriptTitle            = "Script Title";
        }

        /// <summary>
        /// Descriptors of the functions exported by the Exposed class in BuiltInFunctions.dll. Each
        /// property builds its FunctionStruct on first read and caches it in the matching private
        /// field. The setter replaces the cache, and setting null makes the next read build a fresh
        /// default. The parameter type strings become the descriptor's Variables, which
        /// GetMethodInfo resolves to pick the right overload.
        /// </summary>
        public class BuiltInFunctions
        {
            /// <summary>
            /// GetMethodInfo joins this namespace and the class name as "BuiltInFunctions.Exposed"
            /// to find the class.
            /// </summary>
            public const string BuiltInNameSpace                                            = "BuiltInFunctions";
            public const string BuiltInFunctionClass                                        = "Exposed";
            /// <summary>
            /// GetMethodInfo loads this file from the product's exposed-DLL path on every lookup.
            /// </summary>
            public const string BuiltInDllFileName                                          = "BuiltInFunctions.dll";

            #region private variables
            /// <summary>
            /// Cache fields, where null means the descriptor is not built yet. Some field names
            /// differ from their properties: m_TitleTest backs TitleContains, and
            /// m_FindAndCountIdenticalElements backs GetMatchingElements.
            /// </summary>
            private static FunctionStruct m_CreateHtmlStruct                                = null;
            private static FunctionStruct m_FindHtmlElm                                     = null;
            private static FunctionStruct m_SelectedOption                                  = null;
            private static FunctionStruct m_Click                                           = null;
            private static FunctionStruct m_SubmitForm                                      = null;
            private static FunctionStruct m_Checkable                                       = null;
            private static FunctionStruct m_NavigateTo                                      = null;
            private static FunctionStruct m_GoBack                                          = null;
            private static FunctionStruct m_WaitOnBrowser                                   = null;
            private static FunctionStruct m_WaitOnBrowserMinTime                            = null;
            private static FunctionStruct m_WaitOnBrowserUntil                              = null;
            private static FunctionStruct m_WaitOnBrowserWithPushPageOption                 = null;
            private static FunctionStruct m_WaitOnBrowserWithTitleCheck                     = null;
            private static FunctionStruct m_FindAndCountIdenticalElements                   = null;
            private static FunctionStruct m_HtmlCanBeFoundWithinXChar                       = null;
            private static FunctionStruct m_ReturnXthHtmlElmFromBottom                      = null;
            private static FunctionStruct m_ReturnXthHtmlElmFromTop                         = null;
            private static FunctionStruct m_RandomlySelect                                  = null;
            private static FunctionStruct m_SelectDropDown                                  = null;
            private static FunctionStruct m_SelectDropDownVariable                          = null;
            private static FunctionStruct m_SelectDropDownIndexed                           = null;
            private static FunctionStruct m_SelectDropDownRandom                            = null;
            private static FunctionStruct m_SetText                                         = null;
            private static FunctionStruct m_ForEach                                         = null;
            private static FunctionStruct m_While                                           = null;
            private static FunctionStruct m_IF                                              = null;
            private static FunctionStruct m_ELSE                                            = null;
            private static FunctionStruct m_ELSEIF                                          = null;
            private static FunctionStruct m_ActionCollection                                = null;
            private static FunctionStruct m_TitleTest                                       = null;
            private static FunctionStruct m_InnerText                                       = null;
            private static FunctionStruct m_InnerHtml                                       = null;
            private static FunctionStruct m_TotalNumberOfElements                           = null;

            //End Auto Gen

            #endregion

            public static FunctionStruct CreateHtmlStruct //base
            {
                // The first read builds the descriptor; later reads return the same object, so
                // changes to its Variables or Return persist for every caller.
                get 
                {
                    if (m_CreateHtmlStruct != null)
                        return m_CreateHtmlStruct; 
                    m_CreateHtmlStruct = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "CreateHtmlStruct", new string[] {"System.String"}); 
                    return m_CreateHtmlStruct; 
                }
                set { m_CreateHtmlStruct = value; }
            }

            public static FunctionStruct FindHtmlElm //base
            {
                get 
                {
                    if (m_FindHtmlElm != null)
                        return m_FindHtmlElm; 
                    // HtmlElementStruct+BASE is the reflection name of a nested type BASE inside
                    // HtmlElementStruct, the same form that TypeFriendly reduces element type
                    // names to.
                    m_FindHtmlElm = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "FindHtmlElm", new string[] {"WebAutomationReferences.HtmlElementStruct+BASE"}); 
                    return m_FindHtmlElm; 
                }
                set { m_FindHtmlElm = value; }
            }

            public static FunctionStruct FindSelectedOption //filter
            {
                get 
                {
                    if (m_SelectedOption != null)
                        return m_SelectedOption; 
                    // mshtml.IHTMLElement is the canonical element type string that TypeFriendly
                    // produces from any mshtml type name.
                    m_SelectedOption = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "FindSelectedOption", new string[] {"mshtml.IHTMLElement"});
                    return m_SelectedOption; 
                }
                set { m_SelectedOption = value; }
            }

            public static FunctionStruct NavigateTo //verify
            {
                get 
                {
                    if (m_NavigateTo != null)
                        return m_NavigateTo; 
                    m_NavigateTo = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "NavigateTo", new string[] {"System.String"});
                    return m_NavigateTo; 
                }
                set { m_NavigateTo = value; }
            }

            public static FunctionStruct Click //filter
            {
                get 
                {
                    if (m_Click != null)
                        return m_Click; 
                    m_Click = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "Click", new string[] {"mshtml.IHTMLElement"});
                    return m_Click; 
                }
                set { m_Click = value; }
            }

            public static FunctionStruct SubmitForm //filter
            {
                get 
                {
                    if (m_SubmitForm != null)
                        return m_SubmitForm; 
                    m_SubmitForm = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "SubmitForm", new string[] {"mshtml.IHTMLElement"});
                    return m_SubmitForm; 
                }
                set { m_SubmitForm = value; }
            }

            public static FunctionStruct Checkable //filter
            {
                get 
                {
                    if (m_Checkable != null)
                        return m_Checkable; 
                    // Takes two parameters, an element and then a string. The order matters
                    // because GetMethodInfo builds its Type[] in the same order.
                    m_Checkable = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "Checkable", new string[] {"mshtml.IHTMLElement", "System.String"});
                    return m_Checkable; 
                }
                set { m_Checkable = value; }
            }

            public static FunctionStruct InnerText //verify
            {
                get 
                {
                    if (m_InnerText != null)
                        return m_InnerText; 
                    m_InnerText = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "InnerText", new string[] {"TextArea", "System.String", "System.String"});
                    return m_InnerText; 
                }
                set { m_InnerText = value; }
            }

            public static FunctionStruct InnerHtml //verify
            {
                get 
                {
                    if (m_InnerHtml != null)
                        return m_InnerHtml; 
                    m_InnerHtml = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "InnerHtml", new string[] {"TextArea", "System.String", "System.String"});
                    return m_InnerHtml; 
                }
                set { m_InnerHtml = value; }
            }

            public static FunctionStruct TotalNumberOfElements //verify
            {
                get 
                {
                    if (m_TotalNumberOfElements != null)
                        return m_TotalNumberOfElements; 
                    m_TotalNumberOfElements = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "TotalNumberOfElements", new string[] {"WebAutomationReferences.HtmlElementStruct+BASE", "System.Int32", "System.String"});
                    return m_TotalNumberOfElements; 
                }
                set { m_TotalNumberOfElements = value; }
            }

            public static FunctionStruct TitleContains //verify
            {
                get 
                {
                    if (m_TitleTest != null)
                        return m_TitleTest; 
                    // The exported method is named Title, not TitleContains; FunctionName holds
                    // Title, and that is the name reflection looks up.
                    m_TitleTest = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "Title", new string[] {"System.String", "System.String", "System.String"});
                    return m_TitleTest; 
                }
                set { m_TitleTest = value; }
            }

            public static FunctionStruct SetText //verify
            {
                get 
                {
                    if (m_SetText != null)
                        return m_SetText; 
                    m_SetText = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "SetText", new string[] {"mshtml.IHTMLElement", "System.String"});
                    return m_SetText; 
                }
                set { m_SetText = value; }
            }

            public static FunctionStruct SelectDropDown //filter
            {
                get 
                {
                    if (m_SelectDropDown != null)
                        return m_SelectDropDown; 
                    // SelectDropDown, SelectDropDownVariable, SelectDropDownRandom and
                    // SelectDropDownIndexed all name the same method, "SelectDropDown", and differ
                    // only in their parameter type lists, with four, two, one and three entries.
                    // GetMethodInfo passes that list to GetMethod, which is how each one reaches
                    // its own overload.
                    m_SelectDropDown = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "SelectDropDown", new string[] {"mshtml.IHTMLElement", "System.String", "System.String", "System.Boolean"});
                    return m_SelectDropDown; 
                }
                set { m_SelectDropDown = value; }
            }

            public static FunctionStruct SelectDropDownVariable //filter
            {
                get 
                {
                    if (m_SelectDropDownVariable != null)
                        return m_SelectDropDownVariable; 
                    m_SelectDropDownVariable = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "SelectDropDown", new string[] {"mshtml.IHTMLElement", "WebAutomationReferences.HtmlElementStruct+BASE"});
                    return m_SelectDropDownVariable; 
                }
                set { m_SelectDropDownVariable = value; }
            }

            public static FunctionStruct SelectDropDownRandom //filter
            {
                get 
                {
                    if (m_SelectDropDownRandom != null)
                        return m_SelectDropDownRandom; 
                    m_SelectDropDownRandom = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "SelectDropDown", new string[] {"mshtml.IHTMLElement"});
                    return m_SelectDropDownRandom; 
                }
                set { m_SelectDropDownRandom = value; }
            }

            public static FunctionStruct SelectDropDownIndexed //filter
            {
                get 
                {
                    if (m_SelectDropDownIndexed != null)
                        return m_SelectDropDownIndexed; 
                    m_SelectDropDownIndexed = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "SelectDropDown", new string[] {"mshtml.IHTMLElement", "System.Int32", "System.Boolean"});
                    return m_SelectDropDownIndexed; 
                }
                set { m_SelectDropDownIndexed = value; }
            }

            public static FunctionStruct HtmlCanBeFoundWithinXChar //filter
            {
                get 
                {
                    if (m_HtmlCanBeFoundWithinXChar != null)
                        return m_HtmlCanBeFoundWithinXChar; 
                    // Takes four parameters, in order: a list, a string, an integer and a string.
                    m_HtmlCanBeFoundWithinXChar = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "HtmlCanBeFoundWithinXChar", new string[] {"System.Collections.ArrayList", "System.String", "System.Int32", "System.String"});
                    return m_HtmlCanBeFoundWithinXChar; 
                }
                set { m_HtmlCanBeFoundWithinXChar = value; }
            }

            public static FunctionStruct WaitOnBrowser //base
            {
                get 
                {
                    if (m_WaitOnBrowser != null)
                        return m_WaitOnBrowser; 
                    // WaitOnBrowser and WaitOnBrowserUntil both take one ValueStruct and differ
                    // only by method name.
                    m_WaitOnBrowser = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "WaitOnBrowser", new string[] {"WebAutomationReferences.ValueStruct"});
                    return m_WaitOnBrowser; 
                }
                set { m_WaitOnBrowser = value; }
            }

            public static FunctionStruct WaitOnBrowserMinTime //base
            {
                get 
                {
                    if (m_WaitOnBrowserMinTime != null)
                        return m_WaitOnBrowserMinTime; 
                    m_WaitOnBrowserMinTime = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "WaitOnBrowserMintime", new string[] {"System.Int32"});
                    return m_WaitOnBrowserMinTime; 
                }
                set { m_WaitOnBrowserMinTime = value; }
            }

            public static FunctionStruct WaitOnBrowserUntil //base
            {
                get 
                {
                    if (m_WaitOnBrowserUntil != null)
                        return m_WaitOnBrowserUntil; 
                    m_WaitOnBrowserUntil = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "WaitOnBrowserUntil", new string[] {"WebAutomationReferences.ValueStruct"});
                    return m_WaitOnBrowserUntil; 
                }
                set { m_WaitOnBrowserUntil = value; }
            }

            public static FunctionStruct WaitOnBrowserWithPushPageOption //base
            {
                get 
                {
                    if (m_WaitOnBrowserWithPushPageOption != null)
                        return m_WaitOnBrowserWithPushPageOption; 
                    // Built with the four-argument constructor, so Variables is empty and
                    // GetMethodInfo looks up WaitOnBrowserPushPage by name alone. That lookup
                    // throws if the class has several methods of that name; GetMethodInfo reports
                    // the exception and returns null.
                    m_WaitOnBrowserWithPushPageOption = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "WaitOnBrowserPushPage");
                    return m_WaitOnBrowserWithPushPageOption; 
                }
                set { m_WaitOnBrowserWithPushPageOption = value; }
            }

            public static FunctionStruct WaitOnBrowserWithTitleCheck //base
            {
                get 
                {
                    if (m_WaitOnBrowserWithTitleCheck != null)
                        return m_WaitOnBrowserWithTitleCheck; 
                    m_WaitOnBrowserWithTitleCheck = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "WaitOnBrowserTitleCheck", new string[] {"System.String"});
                    return m_WaitOnBrowserWithTitleCheck; 
                }
                set { m_WaitOnBrowserWithTitleCheck = value; }
            }

            public static FunctionStruct GoBack //verify
            {
                get 
                {
                    if (m_GoBack != null)
                        return m_GoBack; 
                    // Has no parameters, so it is also looked up by name alone.
                    m_GoBack = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "GoBack");
                    return m_GoBack; 
                }
                set { m_GoBack = value; }
            }

            public static FunctionStruct GetMatchingElements //filter
            {
                get 
                {
                    if (m_FindAndCountIdenticalElements != null)
                        return m_FindAndCountIdenticalElements; 
                    m_FindAndCountIdenticalElements = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "GetMatchingElements", new string[] {"WebAutomationReferences.HtmlElementStruct+BASE"});
                    return m_FindAndCountIdenticalElements; 
                }
                set { m_FindAndCountIdenticalElements = value; }
            }

            public static FunctionStruct ReturnXthHtmlElmFromBottom //filter
            {
                get 
                {
                    if (m_ReturnXthHtmlElmFromBottom != null)
                        return m_ReturnXthHtmlElmFromBottom; 
                    // ReturnXthHtmlElmFromBottom and ReturnXthHtmlElmFromTop share the signature
                    // of a list plus an Int32 position and differ only by method name.
                    m_ReturnXthHtmlElmFromBottom = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "ReturnXthHtmlElmFromBottom", new string[] {"System.Collections.ArrayList", "System.Int32"});
                    return m_ReturnXthHtmlElmFromBottom; 
                }
                set { m_ReturnXthHtmlElmFromBottom = value; }
            }

            public static FunctionStruct ReturnXthHtmlElmFromTop //filter
            {
                get 
                {
                    if (m_ReturnXthHtmlElmFromTop != null)
                        return m_ReturnXthHtmlElmFromTop; 
                    m_ReturnXthHtmlElmFromTop = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "ReturnXthHtmlElmFromTop", new string[] {"System.Collections.ArrayList", "System.Int32"});
                    return m_ReturnXthHtmlElmFromTop; 
                }
                set { m_ReturnXthHtmlElmFromTop = value; }
            }

            public static FunctionStruct RandomlySelect //filter
            {
                get 
                {
                    if (m_RandomlySelect != null)
                        return m_RandomlySelect; 
                    m_RandomlySelect = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "RandomlySelect", new string[] {"System.Collections.ArrayList"});
                    return m_RandomlySelect; 
                }
                set { m_RandomlySelect = value; }
            }

            public static FunctionStruct ForEach
            {
                get 
                {
                    if (m_ForEach != null)
                        return m_ForEach; 
                    // Takes three parameters: a list followed by two ValueStruct values. ForEach
                    // is one of the names that ConditionalAction treats as conditional.
                    m_ForEach = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "ForEach", new string[] {"System.Collections.ArrayList", "WebAutomationReferences.ValueStruct", "WebAutomationReferences.ValueStruct"});
                    return m_ForEach; 
                }
                set { m_ForEach = value; }
            }

            public static FunctionStruct WHILE
            {
                get 
                {
                    if (m_While != null)
                        return m_While; 
                    // The method name is "While" in mixed case, and ConditionalAction compares
                    // against this exact string.
                    m_While = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "While", new string[] {"System.Boolean"});
                    return m_While; 
                }
                set { m_While = value; }
            }

            public static FunctionStruct IF
            {
                get 
                {
                    if (m_IF != null)
                        return m_IF; 
                    // IF, ELSEIF and ActionCollection, like WHILE, take a single Boolean.
                    m_IF = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "IF", new string[] {"System.Boolean"});
                    return m_IF; 
                }
                set { m_IF = value; }
            }

            public static FunctionStruct ELSEIF
            {
                get 
                {
                    if (m_ELSEIF != null)
                        return m_ELSEIF; 
                    m_ELSEIF = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "ELSEIF", new string[] {"System.Boolean"});
                    return m_ELSEIF; 
                }
                set { m_ELSEIF = value; }
            }

            public static FunctionStruct ELSE
            {
                get 
                {
                    if (m_ELSE != null)
                        return m_ELSE; 
                    // ELSE has no parameters, so its descriptor has empty Variables, and
                    // LoadAllMembers gives it no form.
                    m_ELSE = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "ELSE");
                    return m_ELSE; 
                }
                set { m_ELSE = value; }
            }

            public static FunctionStruct ActionCollection
            {
                get 
                {
                    if (m_ActionCollection != null)
                        return m_ActionCollection; 
                    m_ActionCollection = new FunctionStruct(BuiltInDllFileName, BuiltInNameSpace, BuiltInFunctionClass, "ActionCollection", new string[] {"System.Boolean"});
                    return m_ActionCollection; 
                }
                set { m_ActionCollection = value; }
            }

//End Auto Gen


        }
        /// <summary>
        /// Describes one callable: the DLL file, namespace, class, method name, the parameter slots
        /// in Variables and an optional return value. Variables holds one ValueStruct per parameter
        /// in call order. ExtractMember uses it to find the member, and GetMethodInfo uses it to
        /// build the Type[] that selects the overload.
        /// </summary>
        public class FunctionStruct
        {
            public string                       DllName             = null;
            public string                       NameSpace           = null;
            public string                       ClassName           = null;
            public string                       FunctionName        = null;
            public ValueStructerCollection      Variables            = new ValueStructerCollection();
            /// <summary>
            /// Public field behind the Return property; both read and write the same value.
            /// </summary>
            public ValueStruct                  m_Return            = null;

            public ValueStruct Return
            {
                get { return m_Return; }
                set { m_Return = value; }
            }

            /// <summary>
            /// Variables starts empty from its initializer, so this form describes a method with no
            /// parameters.
            /// </summary>
            public FunctionStruct(string strDllName, string strNameSpace, string strClassName, string strFunctionName)
            {
                DllName = strDllName;
                NameSpace = strNameSpace;
                ClassName = strClassName;
                FunctionName = strFunctionName;
                Variables.Clear();
            }

            /// <summary>
            /// Adds one ValueStruct per entry of SupportedArray, each holding the type string and a
            /// null value, in the same order. An empty array gives no Variables, and a null array
            /// throws.
            /// </summary>
            public FunctionStruct(string strDllName, string strNameSpace, string strClassName, string strFunctionName, string[] SupportedArray)
            {
                DllName = strDllName;
                NameSpace = strNameSpace;
                ClassName = strClassName;
                FunctionName = strFunctionName;

                ValueStruct vs;

				for (int xx=0; xx < SupportedArray.Length; xx++)
				{
					vs = new ValueStruct(SupportedArray[xx].ToString(), null);
					Variables.Add(vs);
				}
			}

            /// <summary>
            /// Leaves every name null and Variables empty.
            /// </summary>
            public FunctionStruct()
            {
                DllName = null;
                NameSpace = null;
                ClassName = null;
                FunctionName = null;
                Variables.Clear();
            }
        }

        /// <summary>
        /// Turns each parameter's TypeStruct.BaseType string into a Type through
        /// CommonOTTView.GetTypeBasedOffString, then asks the string-based overload for the method.
        /// A descriptor with no Variables passes null types, so the method is found by name alone.
        /// </summary>
        public static System.Reflection.MethodInfo GetMethodInfo(FunctionStruct functionStruct)
        {
            System.Type[] newParmTypes = null;

            if (functionStruct.Variables.Count > 0)
            {
                newParmTypes = new System.Type[functionStruct.Variables.Count];
                    
                for (int Count = 0; Count < newParmTypes.Length; Count++)
                {
                    newParmTypes[Count] = CommonOTTView.GetTypeBasedOffString(functionStruct.Variables[Count].TypeStruct.BaseType);

                    // Stops at the first unresolved type, because a null entry in the Type[] would
                    // make GetMethod throw.
                    if (newParmTypes[Count] == null)
                        return null;
                }
            }

            return GetMethodInfo(functionStruct.NameSpace, functionStruct.ClassName, functionStruct.FunctionName, newParmTypes);
        }

        /// <summary>
        /// Looks up strNameSpace + "." + strClass in BuiltInFunctions.dll, whatever DLL the
        /// caller's descriptor names, and returns null if the class or method is missing. With
        /// types, it matches that exact parameter list. Without types, GetMethod throws
        /// AmbiguousMatchException when overloads share the name; the catch reports that and null
        /// is returned.
        /// </summary>
        public static System.Reflection.MethodInfo GetMethodInfo(string strNameSpace, string strClass, string strFunctionName, System.Type[] types)
        {
            System.Type classType = null;
            System.Reflection.MethodInfo Method = null;
            
            // LoadFrom sits outside the try, so a DLL that cannot be loaded throws to the caller
            // instead of going to ShowError.
            System.Reflection.Assembly scriptAssembly = System.Reflection.Assembly.LoadFrom(Product.ProductInformation.PATH_ExposedDLLPath+BuiltInFunctions.BuiltInDllFileName);
            try
            {
                // Example: namespace "BuiltInFunctions" and class "Exposed" give the type name
                // "BuiltInFunctions.Exposed".
                classType = scriptAssembly.GetType(strNameSpace + "." + strClass);

                if (classType == null)
                    return null;

                if (types != null)
                    Method = classType.GetMethod(strFunctionName, types);
                else
                    Method = classType.GetMethod(strFunctionName);

                if (Method == null)
                    return null;
            }
            catch(Exception exc)
            {
                Globals.ShowError(exc, "GetMethodInfo");
            }
            return Method;
        }

        /// <summary>
        /// Checks only that the form's runtime type has a public member with that name, of any
        /// kind; a property or field of that name also counts, and parameters are not compared. A
        /// null form or a failed lookup gives false.
        /// </summary>
        public static bool MethodExists(Form form, string strFunctionName)
        {
            MemberInfo[] mi = null;
            Type classType = null;

            if (form == null)
                return false;

            classType = form.GetType();
            if (classType == null)
                return false;

            // See if the finction exists, let's worry about the Param 
            // types later.
            try
            {
                mi = classType.GetMember(strFunctionName);
            }
            catch
            {
              return false;
            }

            // GetMember returns an empty array, not null, when nothing matches, so only the count
            // is checked.
            return (mi.Length > 0);
		}

		/// <summary>
		/// Calls the named method with no arguments.
		/// </summary>
		public static object ExecuteFunction(Form from, string strFunctionName)
		{
			return  ExecuteFunction(from, strFunctionName, null);
		}

		/// <summary>
		/// Invokes a public instance method of the form by name, with objarray as the arguments. A
		/// missing name returns null without error, which looks the same as a method that returns
		/// null or void. Exceptions from the call or a wrong argument list are not caught here. The
		/// Assert fires only in debug builds, so in release a null form throws at GetType.
		/// </summary>
		public static object ExecuteFunction(Form form, string strFunctionName, object[] objarray)
		{
			object returnObj = null;
			Type classType = null;

            System.Diagnostics.Debug.Assert(form != null, "Form can not be null.");

            classType = form.GetType();

            // See if the finction exists, let's worry about the Param 
            // types later.

            MemberInfo[] mi = classType.GetMember(strFunctionName);
            if (mi != null && mi.Length > 0)
                returnObj = classType.InvokeMember(strFunctionName, BindingFlags.InvokeMethod, null, form, objarray);

		    return returnObj;
		}	
	
		/// <summary>
		/// Finds the member for the descriptor, then invokes Function.FunctionName as a static
		/// method on its type. In release builds a missing member makes the call throw inside the
		/// try; that is reported through ShowError and gives null, as does any failure of the call
		/// itself.
		/// </summary>
		public static object ExecuteFunction(Globals.FunctionStruct Function, object[] objarray)
		{
			object returnObj = null;

            MemberStruct ms = Globals.ExtractMember(Function);

            System.Diagnostics.Debug.Assert(ms != null && ms.type != null, "Function is not within the dll, this is a problem, fix it");

			try
			{
				// InvokeMember picks the overload from the runtime types of objarray, not from
				// Function.Variables.
				returnObj = ms.type.InvokeMember(Function.FunctionName, BindingFlags.InvokeMethod, null, null, objarray);
			}
			catch(Exception exc)
			{
				Globals.ShowError(exc, "ExecuteFunction");
				returnObj = null;
			}

			return returnObj;
		}

        /// <summary>
        /// Invokes a built-in static method by name. The argument values are wrapped into a
        /// ValueStructerCollection so that ExtractMember can match them against the loaded members.
        /// If nothing matches, it throws an exception naming the function, DLL, namespace and class
        /// instead of reporting. objarray must not be null, since its Length is read.
        /// </summary>
        public static object ExecuteBuiltInFunction(string strFunctionName, object[] objarray)
        {
            object returnObj = null;
            object[] objcpy = null;
            MemberStruct ms = null;

            ValueStructerCollection vsc = new ValueStructerCollection();

            vsc.Add(objarray);

            ms = Globals.ExtractMember(BuiltInFunctions.BuiltInDllFileName, BuiltInFunctions.BuiltInNameSpace, BuiltInFunctions.BuiltInFunctionClass, strFunctionName, vsc);

            if(ms == null || ms.type == null)
                throw new System.Exception("Could not find the passed in function to execute. \r\n\r\n" + 
                                                                                     "\tFunction Name: \t" + strFunctionName + "\r\n" +
                                                                                     "\tDLL: \t" + BuiltInFunctions.BuiltInDllFileName +"\r\n" +
                                                                                     "\tName Space: \t" + BuiltInFunctions.BuiltInNameSpace + "\r\n" +
                                                                                     "\tClass: \t" + BuiltInFunctions.BuiltInFunctionClass +"\r\n");

            // InvokeMember writes by-ref and out parameter values back into the array it is given,
            // so invoking on a copy keeps the caller's objarray unchanged.
            objcpy = new object[objarray.Length];

            Array.Copy(objarray, objcpy, objarray.Length);	
            
            try
            {
                returnObj = ms.type.InvokeMember(strFunctionName, BindingFlags.InvokeMethod, null, null, objcpy);
            }
            catch(Exception exc)
            {
                Globals.ShowError(exc, "ExecuteFunction");
                returnObj = null;
            }
            return returnObj;
        }

        /// <summary>
        /// Forwards the descriptor's parts, including its Variables, to the full overload.
        /// </summary>
        public static MemberStruct ExtractMember(Globals.FunctionStruct Function)
        {
            return ExtractMember(Function.DllName, Function.NameSpace, Function.ClassName, Function.FunctionName, Function.Variables); 
        }

        /// <summary>
        /// Returns the loaded member that matches the DLL, namespace, class, function name and
        /// Variables, or null. When the collection is empty, it first runs the same LoadMembers
        /// call as LoadAllMembers but without the form assignments. A failed load returns null.
        /// </summary>
        public static MemberStruct ExtractMember(string strDllName, string strNameSpace, string strClassName, string strFunctionName, ValueStructerCollection Variables)
        {
            MemberStruct result = null;

            // The && short-circuits, so LoadMembers runs only when the collection is empty.
            if (g_MemberArray.Count == 0 && !g_MemberArray.LoadMembers(strDllName, strNameSpace, strClassName))
                return null;

            result = g_MemberArray.Find(strDllName, strNameSpace, strClassName, strFunctionName, Variables);

            if (result == null)
                return null;
            
            return result;
        }

		//This is how we take a snapshot of the webpage.
		//This is used everywhere :) anyway look at the method
		public static string TakeASnapShot(BrowserMgr browserMgr, IHTMLElement HtmlElm)
		{
			// Captures the screen area around HtmlElm and returns it as the string that ImageTools
			// produces. It returns null only when there is no base document or body. Every later
			// failure, including a null HtmlElm or a failed capture, returns the fixed XMLData
			// string instead.
			int pntY = 0;
			int pntX = 0;
			int height = 0;
			int width = 0;
			// Margin for each side, read once per call from g_ImageBuffer.
			int iMinBorder = g_ImageBuffer;
			Rectangle requested;
			string strImage = null;
            HTMLBody htmlBody = null;
            // An XML string with an <Image> root, the same shape LoadImage parses; it is returned
            // whenever the capture cannot be made.
            string XMLData = @"<?xml version=""1.0"" encoding=""utf-8""?><Image>/9j/4AAQSkZJRgABAQEAYABgAAD/2wBDABALDA4MChAODQ4SERATGCgaGBYWGDEjJR0oOjM9PDkzODdASFxOQERXRTc4UG1RV19iZ2hnPk1xeXBkeFxlZ2P/2wBDARESEhgVGC8aGi9jQjhCY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2NjY2P/wAARCAB3AHcDASIAAhEBAxEB/8QAHwAAAQUBAQEBAQEAAAAAAAAAAAECAwQFBgcICQoL/8QAtRAAAgEDAwIEAwUFBAQAAAF9AQIDAAQRBRIhMUEGE1FhByJxFDKBkaEII0KxwRVS0fAkM2JyggkKFhcYGRolJicoKSo0NTY3ODk6Q0RFRkdISUpTVFVWV1hZWmNkZWZnaGlqc3R1dnd4eXqDhIWGh4iJipKTlJWWl5iZmqKjpKWmp6ipqrKztLW2t7i5usLDxMXGx8jJytLT1NXW19jZ2uHi4+Tl5ufo6erx8vP09fb3+Pn6/8QAHwEAAwEBAQEBAQEBAQAAAAAAAAECAwQFBgcICQoL/8QAtREAAgECBAQDBAcFBAQAAQJ3AAECAxEEBSExBhJBUQdhcRMiMoEIFEKRobHBCSMzUvAVYnLRChYkNOEl8RcYGRomJygpKjU2Nzg5OkNERUZHSElKU1RVVldYWVpjZGVmZ2hpanN0dXZ3eHl6goOEhYaHiImKkpOUlZaXmJmaoqOkpaanqKmqsrO0tba3uLm6wsPExcbHyMnK0tPU1dbX2Nna4uPk5ebn6Onq8vP09fb3+Pn6/9oADAMBAAIRAxEAPwDtqM0UUAFAoo6UAFFIWCjLHA9TUZuYR/H+QzQBKKKiW5hPRx+PFSAg4oAWgUfnRQAZooooAKM96KO1AFLQNVbUYWEgw6dTRWZ4M+/cfT+tFAHQUflRWTDrayGZWiKvGpK/N97FBSi3sa1Vpbgh/LiG5/X0qBNR8/TxcbDGWJAA5xUEDywXISQg+ZzxQ2KxcWAE5lYu36VOqqvCqo+gqtdyNHASrEHOMiq888qeViRh8gY80rgkaLRxuOVU/hzULQvBloCSvUxnkfhVdrh3vVCuwXcBjNLeyv5u1GYBBzii47F6GRZUDL3/AE9qeKy5bs2eZ1QtG6hio7Enj9c0611R5bhIbi2eIvypOcGmHKzS/Kj8KyX1mUXMkMdqXKEgkP8A/WrRtpWmgSR08tm5Kk9KAcWtyWjt+FAo7fhQSc94M+/P9P60UeDPv3H0/rRQB0OK5ldJuHimdomWRWDIM/eHQitzUbr7HaNLgM3RQe5qGyv3u7KWVY1EqZ+TtQaRckroz4reZLGOB02yLztJ9yf/AGUVahjlkuBLOANvQVCL43MK3BVVkBIK5445/kT+VTzzNHCpHDtj8KQne5LdI8sIVBk5zUclu7sny/KI8Hnvg0RTs1mzk5cDrTTdSi1jcP8AMzEE4HSkCuPitZVkiYr0OW596cLSaRpHY7S3bPWrYbC5bsMmqUF8xmbzG/d4OBxTC7Ip4ZGtpoSuWWPgA9fSoEivptRiuHgkjXcNw3ccY7elXbqV7e1aYqGldgxUnHAOf8/UVFNq7rYRXCQjLsVKk9MelMqPNbQpT2Nwb6dzZtKjOSvzlfx4rdsd/wBjiDxmIqMbc5x+NNuZzBZvOoBKqGwTx2qhaapdXMkf+jxbXPJDjIHfjNANykvQ2KO34Uf/AFqO34UGRz3gz79x9P60UeDPvz/T+tFAFzV7W5vJYY4QBGvJYkcHoOKbp1pdWl/K0gVo5OSykAZ+la+OaKC+d2sYK6TMNTyPlt9+4EEcemKLhZIpUVxjB+Td0b6H+ntW9imSwxzRtHKgdW6gjrQJybMWJmWCaMg7sjjFLKCLaEYPGSeKdNocin/Qr2WFeyOSyj6VVbRtYbj7dGB6qSP5ClYOYtz6iFtZPOxECMAnIz64qpaXiTzKFwAvALDr3pYfCoaTzLy5eQ88L3z7mpLzw6iHztPJjdeSjMSGx70JCuJdw3l3dOWgjkXbiMFhgD1HPWnT6ZdnTIYQA7q5bGR8o7Dmo7XUSsKQLIrTYBZs5CfT3rVsZfLiVJZN5ycSY689PamWqjKpXUZ7WWGeJANmEwRycj3NVrKwu7eaJjZxZU8vu5xnnv6V0FFAud2sFHb8KKO34UEHPeDPv3H0/rRR4M+/cfT+tFAHQ0UCjNABRRQKACijNFABRjIxQKKAMDV9MECm7soyuDmRFPbPUfSoLG/4wTkHqK6YjPHrXLa1pjWMpurVf9HbJZQM7D/hQBuwTcAp8y/3fT6f4VaRlZQwII9a5iwv+Rz6dq3IJg/zxnDEcg9G/wDr0AXfwo7fhTUcOMjj1B6j2p3agDnvBn35/p/WijwZ9+4+n9aKAOhooooAKKKKACiiigAooooAKRlDKVIBBGD6EUtAoA5fVdEe0kNzYqWizl4+cr7j2qHT7/GPmHSuu7VlX+hw3LGWE+RMepH3W+o/rQBNBcCUBkID9PqPSrkcgkTI49R6VzgW7sXxcIwAzhwcj862LCUzFnA+XbyfU/5/pQBmeDPv3H0/rRR4M+/cfT+tFAHQ0ZpFYMAQciloAKBRRQAZooooABRmiigAoFFFABmiiigAwDx2+tHagVBeXcVlAZZnC4HA7k0AY3gz79x9KKTwZ96f6UUAamr6FFqLiQNsf1rL/wCEQb/n4H60UUAH/CIN/wA/A/Wj/hEG/wCfgfrRRQAf8Ig3/PwP1o/4RBv+fgfrRRQAf8Ig3/PwP1o/4RBv+fgfrRRQAf8ACIN/z8D9aP8AhEG/5+B+tFFAB/wiDf8APwP1o/4RBv8An4H60UUAH/CIN/z8Cl/4RA5/4+Bj6UUUAbelaZHpsJRDuY9TRRRQB//Z</Image>";

			try
			{
				if (browserMgr.BaseHtmlDoc == null ||
					browserMgr.BaseHtmlDoc.body == null)
					return null;

                // The cast of the body can throw while the page is still loading, so the code
                // tries up to three times with 300 ms pauses, about 0.9 s in the worst case.
                for (int Count = 0; Count < 3; Count++)
                {
                    try
                    {
                        htmlBody = (HTMLBody)browserMgr.BaseHtmlDoc.body;
                        break;
                    }
                    catch
                    {
                        //still not loaded
                        System.Threading.Thread.Sleep(300);
                    }
                }
                // All three attempts failed, so XMLData is returned rather than null.
                if (htmlBody == null)
                    return XMLData;

				// Starts from the negative scroll position plus 2 and from the element's offset
				// size plus 1. Frame and element offsets are then applied through the ref
				// parameters. Example: with scrollTop 500, pntY starts at -498.
				pntX = -(int)htmlBody.scrollLeft + 2;
				pntY = -(int)htmlBody.scrollTop + 2;
				width = (int)HtmlElm.offsetWidth + 1;
				height = (int)HtmlElm.offsetHeight + 1;

				//Get Offset of Frame if Element is Within Frame
				DetermineFrameOffSet(browserMgr.BaseHtmlDoc, (HTMLDocument)HtmlElm.document, ref pntX, ref pntY, ref height, ref width);

				// Receives the values by ref after the frame offsets have been applied.
				GetCalculateOffset(HtmlElm, ref pntX, ref pntY, ref height, ref width);

				Win32Api.Win32Api.GetHWndWindowRect(browserMgr.BrowserDocHwnd, out requested);

				// Pads by the margin and clamps. Example with margin 25: pntX 10 becomes 0 rather
				// than -15, and pntX 140 becomes 115. An element 300 wide becomes 350 wide, unless
				// the browser width minus 8 is smaller. Height is capped at the browser height
				// minus the toolbar height minus 8, so a browser 700 high with a toolbar 100 high
				// allows at most 592.
				pntX = Math.Max(0, pntX - iMinBorder);
				pntY = Math.Max(0, pntY - iMinBorder);
				height = Math.Min(((SHDocVw.IWebBrowser2)browserMgr.IExplorer).Height - g_ToolBarRec.Height - 8 , height + iMinBorder*2);
				width = Math.Min(((SHDocVw.IWebBrowser2)browserMgr.IExplorer).Width - 8 , width + iMinBorder*2);

				// Note the argument order: height comes before width.
				strImage = ImageTools.ImageTools.TakeASnapShot(browserMgr.BrowserDocHwnd, pntX, pntY, height, width, g_CompressionsOfImage);

				// A null capture also falls back to XMLData.
				if (strImage == null)
                    strImage = XMLData;
            }
            catch(Exception)
            {
                // Any COM, cast or null-reference failure in the offset arithmetic or the capture
                // ends here.
                return XMLData;
            }
			return strImage;
		}

        /// <summary>
        /// Tells whether the element belongs to a document other than the base document, by
        /// comparing document elements. A null element or a missing base document gives false, as
        /// does any failure while reading them. g_GlobalRefs and its g_BrowserMgr must already be
        /// set, because they are dereferenced before the try.
        /// </summary>
        public static bool isWithinAFrame(IHTMLElement htmlElm)
        {
            bool result = false;
            
            if (htmlElm == null || g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc == null)
                return false;

            //Have to do this, it uses [object].equals to determine if they are the same
            try
            {
                HTMLDocument doc = (HTMLDocument)htmlElm.document;
                result = !g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc.documentElement.Equals(doc.documentElement);
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Searches doc's frames, recursively, for the one whose document is ElmDoc, and applies
        /// the offsets of each hosting frame element on the way. Returns true when ElmDoc is doc
        /// itself or is found at any depth; otherwise returns false with the offsets unchanged.
        /// Null documents give false.
        /// </summary>
        private static bool DetermineFrameOffSet(HTMLDocument doc, HTMLDocument ElmDoc, ref int offsetLeft, ref int offsetTop, ref int offsetHeight, ref int offsetWidth)
        {
            IHTMLElementCollection col = null;
            int Count = 0;
            HTMLDocument NDoc = null;

            if (doc == null || ElmDoc == null)
                return false;
            
            //Already set to the correct doc, no need to change offsets
            if (doc == ElmDoc)
                return true;


            // Frame index Count is mapped to the element at the same position in the IFRAME list,
            // or in the FRAME list when the document has no IFRAME; the two must therefore be in
            // the same order.
            for (Count = 0; Count < doc.frames.length; Count++)
            {
                NDoc = BrowserUtil.ExtractDoc(doc, Count);
                // == compares the COM wrapper references, so this finds the frame whose document
                // is ElmDoc itself.
                if (NDoc == ElmDoc)
                {
                    //Determine if it is an Iframe Or Frame
                    col = doc.getElementsByTagName("IFRAME");
                    
                    //Then it is a Frame
                    if (col.length == 0)
                        col = doc.getElementsByTagName("FRAME");

                    // Counts Count down to reach that frame's element. Count is modified here, but
                    // the method returns right after.
                    foreach (IHTMLElement loopElm in col)
                    {
                        if (Count-- == 0)
                        {
                            GetCalculateOffset(loopElm, ref offsetLeft, ref offsetTop, ref offsetHeight, ref offsetWidth);
                            break;
                        }
                    }
                    return true;
                }

                // Searches deeper first. If the document is found inside NDoc, this level's frame
                // element offset is added after the inner ones, so nested frames build up from the
                // innermost outward. Example: an element in the second iframe of the page's first
                // iframe gets that inner iframe's offset first, then the first iframe's.
                if (DetermineFrameOffSet(NDoc, ElmDoc, ref offsetLeft, ref offsetTop, ref offsetHeight, ref offsetWidth))
                {
                    // Add the position of the frame element in doc that hosts NDoc.
                    col = doc.getElementsByTagName("IFRAME");
                    if (col.length == 0)
                        col = doc.getElementsByTagName("FRAME");
                    // A copy of Count is decremented, so the loop index itself is left alone.
                    int Index = Count;
                    foreach (IHTMLElement loopElm in col)
                    {
                        if (Index-- == 0)
                        {
                            GetCalculateOffset(loopElm, ref offsetLeft, ref offsetTop, ref offsetHeight, ref offsetWidth);
                            break;
                        }
                    }
                    return true;
                }
            }
            // Not found in any frame at any depth; no offset was applied.
            return false;
        }

        /// <summary>
        /// GetAsyncKeyState's low bit records a press since its previous call, so the first call
        /// clears that bit. The second result is nonzero when the key is down now or was pressed
        /// between the two calls.
        /// </summary>
        public static bool IsCtrlKeyDown
        {
            get
            {
                //checking to see if ctrl has been pressed before
                GetAsyncKeyState(0x11);

                //check to see if it is pressed
                return (GetAsyncKeyState(0x11) != 0x0);
            }
        }
        
        /// <summary>
        /// Uses the same two-call pattern as IsCtrlKeyDown, for the Shift key.
        /// </summary>
        public static bool IsShiftKeyDown
        {
            get
            {
                //checking to see if shift has been pressed before
                GetAsyncKeyState(0x10);

                //restore successful if currently pressed
                return (GetAsyncKeyState(0x10) != 0x0);
            }
        }

        /// <summary>
        /// Maps a runtime type name to the canonical parameter type strings used in
        /// BuiltInFunctions. Any name starting with the HtmlElementStruct prefix, or with
        /// "mshtml.", is collapsed. Any other name comes back unchanged, and a null name throws.
        /// </summary>
        public static string TypeFriendly(string strType)
	    {
		    //sometimes the strType is of the following form: 
		    // WebAutomationReferences.HtmlElementStruct+BASE+BUTTON
		    // just cut it down to:
		    // WebAutomationReferences.HtmlElementStruct+BASE
 
		    if (strType.StartsWith("WebAutomationReferences.HtmlElementStruct"))
			    strType = "WebAutomationReferences.HtmlElementStruct+BASE";

		    //the strType can also be of the form:
		    //mshtml.HTMLButtonElementClass
		    //Just cut it down to: mshtml.IHTMLElement
		    else if (strType.StartsWith("mshtml."))
			    strType = "mshtml.IHTMLElement";

		    return strType;
	    }

	    ///////////////////////////////////////////////////////////////
	    //
	    //	Takes in the Image string (on parsed string ignoring xml) 
	    //	then turns it into a bitmap
	    //
	    /////////////////////////////////////////////////////////////// 
        //GENERATED CODE
	    public static System.Drawing.Image LoadImage(string ImageString)
        {
            // Parses ImageString as XML, decodes the base64 content of its root element and builds
            // an Image from the bytes. Null or empty input, malformed XML, or bytes that are not
            // an image all give null.
            int intBytes = 0;
            System.Drawing.Image returnMem = null;
            const int BUFFERSIZE = 4096;
            byte[] bBuffer = new byte[BUFFERSIZE];

            if (ImageString == null || ImageString.Length == 0)
                return null;

            try
            {
                MemoryStream strStr = new MemoryStream(Encoding.Default.GetBytes(ImageString));

                MemoryStream mStr = new MemoryStream();

                BinaryWriter binWriter = new BinaryWriter(mStr);

                strStr.Seek(0, SeekOrigin.Begin);
                XmlTextReader xtr = new XmlTextReader(strStr);
                // With DTDs prohibited, the reader throws on a DOCTYPE, and the catch turns that
                // into null.
                xtr.DtdProcessing = DtdProcessing.Prohibit;

                // MoveToContent skips the XML declaration and whitespace and stops on the root
                // element, whose text ReadBase64 then decodes.
                xtr.MoveToContent();

                do
                {
                    // Decodes up to 4096 bytes per pass and stops after the first short read.
                    // Example: 10,000 bytes arrive as 4096, 4096 and 1808. Exactly 8192 bytes take
                    // a third pass that returns 0.
                    intBytes = xtr.ReadBase64(bBuffer, 0, BUFFERSIZE);
                    binWriter.Write(bBuffer, 0, intBytes);
                }
                while (intBytes >= BUFFERSIZE);

                binWriter.Flush();
                // Rewinds before FromStream. The memory stream is left open because an Image
                // created from a stream needs that stream for its whole lifetime.
                mStr.Seek(0, SeekOrigin.Begin);
                returnMem = System.Drawing.Image.FromStream(mStr);

            }
            catch(Exception)
            {
                returnMem = null;
            }

            return returnMem;
        }
//ENDGENERATED CODE
   }
}
