/*
 * Static built-in functions for a browser automation script player that drives Internet Explorer
 * through the mshtml and SHDocVw COM interfaces. They check titles and page text, find and test
 * elements, act on elements and drop-downs, navigate and wait on the browser, run shell commands
 * and click dialog buttons. Most methods report success as a bool and append the reason for any
 * failure to the shared m_ErrorMessage log. Element lookup runs from a recorded
 * HtmlElementStruct.BASE through ExtractMatchingDocument, then GetMatchingElements, then
 * ReturnXthHtmlElmFromTop. The myGlobals reference must be assigned before any method that reaches
 * g_BrowserMgr is called.
 */
using WebAutomationReferences;
using BrowserUtils;
using Common;
using System;
using mshtml;
using SHDocVw;
using System.IO;

using System.Diagnostics;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Threading;
using System.Collections.Generic;
using System.Collections;

namespace BuiltInFunctions
{
    /// <summary>
    /// All members are static, so the error log, the random generator and the globals reference are
    /// shared by every caller of the class.
    /// </summary>
    public class Exposed
    { 
        #region Searching Methods
        #region -- Browser Searches --
        /// <summary>
        /// Compares the current browser title with strTitle using one of four conditionals:
        /// contains, equals, not equal or not contained. The title is read once, before any
        /// lowercasing, so both sides of the compare come from the same moment.
        /// </summary>
        public static bool Title(string strTitle, string strConditional, string strCaseSensitive)
        {
            bool bRtn = false;
            bool bCaseSensitive = Parser.BooleanParser(strCaseSensitive,true);
            string tmp        = "Using a case sensitive compare.";
            string strMyTitle = myGlobals.g_BrowserMgr.Title;

            // The conditional is run through Parser.GoodString and then matched in lowercase by
            // the switch, so "Contains" and "contains" select the same case.
            strConditional = Parser.GoodString(strConditional);

            // A case-insensitive compare lowercases both the search text and the title. The error
            // messages then show the lowercased forms.
            if (bCaseSensitive == false)
            {
                strTitle = strTitle.ToLower();
                strMyTitle = strMyTitle.ToLower();
                tmp= "Using a case insensitive compare.";
            }
       
            // An unknown conditional logs an error and falls through with bRtn still false, so the
            // step fails.
            switch (strConditional.ToLower())
            {
                case "contains":
                    bRtn = (strMyTitle.IndexOf(strTitle) >= 0);
                    if (bRtn == false)
                        m_ErrorMessage.Add(Globals.enState.Error,"'" + strTitle + "' could not be found within the browser title '" + strMyTitle + "'. " + tmp);
                    break;

                case "equals":
                    bRtn = (strMyTitle == strTitle);
                    if (bRtn == false)
                        m_ErrorMessage.Add(Globals.enState.Error,"'" + strTitle + "' is not equal to the browser title '" + strMyTitle + "'. " + tmp);
                    break;

                case "not equal":
                    bRtn = (strMyTitle != strTitle);
                    if (bRtn == false)
                        m_ErrorMessage.Add(Globals.enState.Error,"'" + strTitle + "' is equal to the browser title '" + strMyTitle + "'. " + tmp);
                    break;

                case "not contained":
                    bRtn = (strMyTitle.IndexOf(strTitle) == -1);
                    if (bRtn == false)
                        m_ErrorMessage.Add(Globals.enState.Error,"'" + strTitle + "' is within the browser title '" + strMyTitle + "'. " + tmp);
                    break;

                default:
                    m_ErrorMessage.Add(Globals.enState.Error,"'" + strConditional + "' is not a valid conditional.");
                    break;
            }
          
            return bRtn;
        }

        /// <summary>
        /// Checks whether every line of strSearch occurs in strText in order, then applies
        /// "contains" or "not contained" to that result. For example, with text "one two three" and
        /// the lines "two" then "three", "two" is found at 4 and "three" is then looked for from 4
        /// and found at 8, so the result is true. With the lines in reverse order, "three" is found
        /// at 8, "two" is not found from 8, and the result is false.
        /// </summary>
        private static bool MultiLineSearch(string strText, string strSearch, string strConditional, string strCaseSensitive)
        {
            bool bRtn = true;
            int nLastIndex=0;
            string[] astrSearch;
            string strCompare;
            string strErrPostFix;
            bool bCaseSensitive = Parser.BooleanParser(strCaseSensitive,true);

            strText        = Parser.GoodString(strText);
            strSearch      = Parser.GoodString(strSearch);
            strConditional = Parser.GoodString(strConditional);

            if (bCaseSensitive == true)
            {
                strCompare   = strText;
                strErrPostFix = "Using a case sensitive compare.";
            }
            else
            {
                strCompare    = strText.ToLower();
                strSearch     = strSearch.ToLower();
                strErrPostFix = "Using a case insensitive compare.";
            }

            // Splitting on '\n' and then removing '\r' from each piece lets both Windows and Unix
            // line endings in the search text work.
            astrSearch = strSearch.Split('\n');
            // The loop stops at the first line that is missing. Each later line is searched from
            // the index where the previous line started, not where it ended. An empty line matches
            // at the current position.
            for (int i=0; bRtn == true && i < astrSearch.Length; i++)
            {
                astrSearch[i] = astrSearch[i].Replace("\r","");
                nLastIndex = strCompare.IndexOf(astrSearch[i],nLastIndex);
                if (nLastIndex >= 0)
                    bRtn = true;
                else
                    bRtn = false;
            }

            // The in-order result above is turned into the final answer here. With "not
            // contained", a full match becomes false and a miss becomes true.
            switch (strConditional.ToLower())
            {
                case "contains":
                    if (bRtn == false)
                    {
                        m_ErrorMessage.Add(Globals.enState.Error,"Could not find search text. " + strErrPostFix);
                        bRtn = false;
                    }
                    break;

                case "not contained":
                    if (bRtn == true)
                    {
                        m_ErrorMessage.Add(Globals.enState.Error,"Search text was found. " + strErrPostFix);
                        bRtn = false;
                    }
                    else
                        bRtn = true;
                    break;

                default:
                    m_ErrorMessage.Add(Globals.enState.Error,"'" + strConditional + "' is not a valid conditional.");
                    bRtn = false;
                    break;
            }

            return bRtn;
        }

        /// <summary>
        /// Runs the multi-line search against the innerText of the current page, as supplied by the
        /// browser manager.
        /// </summary>
        public static bool InnerText(string strSearch, string strConditional, string strCaseSensitive)
        {
            return MultiLineSearch(myGlobals.g_BrowserMgr.innerText,strSearch,strConditional,strCaseSensitive);
        }
 
        /// <summary>
        /// Same as InnerText, but searches the page's HTML markup, so tags and attributes can match
        /// as well.
        /// </summary>
        public static bool InnerHtml(string strSearch, string strConditional, string strCaseSensitive)
        {
            return MultiLineSearch(myGlobals.g_BrowserMgr.innerHTML,strSearch,strConditional,strCaseSensitive);
        }

        /// <summary>
        /// Counts every element on the current page that matches the recorded structure and
        /// compares that count with nTotal. strCompare must be one of the exact, case-sensitive
        /// names in the switch.
        /// </summary>
        public static bool TotalNumberOfElements(HtmlElementStruct.BASE HtmlBaseStruct,int nTotal,string strCompare)
        {
            // Only negative totals are rejected. A total of zero is accepted, for example "Equal"
            // with 0 to assert that no such element exists.
            if (nTotal < 0)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Total number has to be greater then zero in order to ever be true.");
                return false;
            }

            // A null list means the document could not be found or had no elements with that tag.
            // The reason is already logged, so no further message is added.
            ArrayList arMatchingList = GetMatchingElements(HtmlBaseStruct);
            if (arMatchingList == null)
                return false;

            // Each case returns true as soon as its test holds. A failed test breaks out to the
            // shared error message below, which reports the actual count.
            switch (strCompare)
            {
                case "LessThen":
                    if (arMatchingList.Count < nTotal)
                        return true;
                    break;

                case "LessThenEqual":
                    if (arMatchingList.Count <= nTotal)
                        return true;
                    break;

                case "Equal":
                    if (arMatchingList.Count == nTotal)
                        return true;
                    break;

                case "GreaterThen":
                    if (arMatchingList.Count > nTotal)
                        return true;
                    break;

                case "GreaterThenEqual":
                    if (arMatchingList.Count >= nTotal)
                        return true;
                    break;

                default:
                    m_ErrorMessage.Add(Globals.enState.Error,"'" + strCompare + "' is not a valid comparison type.");
                    return false;
            }
            m_ErrorMessage.Add(Globals.enState.Error,"Total number of html elements is '" + arMatchingList.Count + "' and is not '" + strCompare + "' to the passed in value '" + nTotal + "'.");
            return false;
        }

        /// <summary>
        /// Filters the given list in place, keeping only elements near which some element's
        /// innerText contains strText. "Near" means within nX positions in the document's all
        /// collection, counted by sourceIndex. The same ArrayList instance is returned, and a null
        /// list gives null.
        /// </summary>
        public static ArrayList InnerTextWithinXElm(ArrayList arhtmlElm,string strText,int nX,string strPosition)
        {
            if (arhtmlElm == null)
                return null;
            
            int nStart    = 0;
            int nEnd      = 0;
            string strBigText = "";
            string strSmallText = "";
            bool bMatch = false;
            IHTMLElement htmlElmText;
            HTMLDocument doc;


            // Removing an element shifts the later items down by one, so i is stepped back after
            // each removal to keep the loop on the next unvisited item.
            for(int i=0 ; i < arhtmlElm.Count ; i++)
            {
                bMatch = false;
                htmlElmText = (IHTMLElement)arhtmlElm[i];               
                doc = (HTMLDocument)htmlElmText.document;
                strBigText = doc.body.innerText;
                
                //The two starting points in which we are going to be searching.
                if (strPosition == "Before")
                {
                    // Worked example: an element with sourceIndex 40 and nX 5 searches positions
                    // 35 to 40 for "Before", 40 to 45 for "After" and 35 to 45 for "Either". Each
                    // window includes the element itself.
                    nStart = htmlElmText.sourceIndex - nX;
                    nEnd = htmlElmText.sourceIndex;
                }
                else if (strPosition == "After")
                {
                    nStart = htmlElmText.sourceIndex;
                    nEnd = htmlElmText.sourceIndex + nX;
                }
                else if (strPosition == "Either")
                {
                    nStart = htmlElmText.sourceIndex -nX;
                    nEnd = htmlElmText.sourceIndex + nX;
                }

                //Make sure that we are not starting at a negitive index.
                nStart = Math.Max(nStart,0);
                //Make sure we are not ending at a place outside of the current HtmlElements range.
                nEnd = Math.Min(nEnd,doc.all.length);


                // The loop bound is inclusive, and nEnd can equal doc.all.length. Any position for
                // which item returns null is skipped by the null check below.
                for(int j=nStart ; j <= nEnd ; j++)
                {
                    IHTMLElement htmlElm = (IHTMLElement)doc.all.item(j,null);

                    if (htmlElm != null)
                    {
                        strSmallText =  htmlElm.innerText;
                        if (strSmallText != null && strText != null)
                        {
                            // The match is a case-sensitive substring test. The first element in
                            // the window that contains the text keeps the candidate, and scanning
                            // stops there.
                            if (strSmallText.IndexOf(strText) >= 0)
                            {
                                bMatch = true;
                                break;
                            }
                        }
                    }
                }

                if (bMatch == false)
                {
                    arhtmlElm.RemoveAt(i);
                    i--;
                }
            }

            return arhtmlElm;
        }

        /// <summary>
        /// Filters the list in place, keeping each element whose surrounding body markup contains
        /// strText within nX characters before, after or on either side of the element. Distances
        /// are counted from where the element's id attribute appears in body.innerHTML.
        /// </summary>
        public static ArrayList HtmlCanBeFoundWithinXChar(ArrayList arhtmlElm,string strText,int nX,string strPosition)
        {
            if (arhtmlElm == null)
                return null;

            int nStart = 0;
            int nIndex = 0;
            string strBigText = "";
            IHTMLElement htmlElm;
            HTMLDocument doc;

            for(int i=0 ; i < arhtmlElm.Count ; i++)
            {
                htmlElm = (IHTMLElement)arhtmlElm[i];
                doc = (HTMLDocument)htmlElm.document;

                //Temporarily set a marker id so we can find the htmlelm in the string.
                string id = htmlElm.id;
                // The marker id must be in place when innerHTML is read, so the element's position
                // can be located in the markup string. The original id is put back straight after
                // the read.
                htmlElm.id = "~$#@$%~";
                strBigText = doc.body.innerHTML;
                htmlElm.id = id;

                // nStart is the character offset of the marker inside the body markup, or -1 if
                // the marker cannot be found.
                nStart = strBigText.IndexOf("~$#@$%~");
                // The window stops at the ends of the markup; a marker that is not found matches
                // nothing.
                int nBefore = Math.Min(nX, nStart);
                // The window is clipped to the string. For example, with nStart 10 and nX 50,
                // nBefore is 10, so "Before" searches 10 characters from offset 0. nBefore and
                // nAfter are only used once nStart is known to be non-negative.
                int nAfter = Math.Min(nX, strBigText.Length - nStart);

                if (nStart < 0)
                    nIndex = -1;
                else if (strPosition == "Before")
                    nIndex = strBigText.IndexOf(strText,nStart-nBefore,nBefore);
                else if (strPosition == "After")
                    nIndex = strBigText.IndexOf(strText,nStart,nAfter);
                else if (strPosition == "Either")
                    nIndex = strBigText.IndexOf(strText,nStart-nBefore,nBefore+nAfter);


                // An element whose window lacks the text is removed, and the index is stepped back
                // for the same reason as in InnerTextWithinXElm.
                if (nIndex < 0)
                {
                    arhtmlElm.RemoveAt(i);
                    i--;
                }
            }

            return arhtmlElm;
        }
        #endregion   //-- Browser Searches --

        #region -- Element Searches --
        /// <summary>
        /// Inverts a boolean so that a script can negate the result of another call.
        /// </summary>
        public static Boolean Not(bool b)
        {
            return !b;
        }

        /// <summary>
        /// Reports whether the recorded element can be located in the browser currently controlled,
        /// logging an error when it cannot.
        /// </summary>
        public static bool HtmlElmExist(HtmlElementStruct.BASE HtmlBaseStruct)
        {
            IHTMLElement htmlElm = null;

            htmlElm = FindHtmlElm(HtmlBaseStruct,myGlobals.g_BrowserMgr.IExplorer);

            if (htmlElm == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Could not find the html element on the page.");
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Returns the checked state of a located input element. False is returned both for an
        /// unchecked box and for failures, and only failures also log an error.
        /// </summary>
        public static bool HtmlElmChecked(HtmlElementStruct.BASE HtmlBaseStruct)
        {
            IHTMLElement htmlElm = null;

            htmlElm = FindHtmlElm(HtmlBaseStruct,myGlobals.g_BrowserMgr.IExplorer);

            if (htmlElm == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Could not find the html element on the page.");
                return false;
            }

            // Only IHTMLInputElement objects expose a checked property, so any other kind of
            // element is reported by its tag name and the call fails.
            if (!(htmlElm is IHTMLInputElement))
            {
                m_ErrorMessage.Add(Globals.enState.Error,"The html element found was not a Radio or CheckBox. Thus do know how to handle tag: '" + htmlElm.tagName);
                return false;
            }

            return ((IHTMLInputElement)htmlElm).@checked;

        }
        #endregion //-- Element Searches --
        #endregion //Searching Methods

        #region Controller Methods
        /// <summary>
        /// Advances a loop over arrayList. ValueStructIndex holds the next index to read and must
        /// hold a boxed int. Each call copies that item into ValueStructVar and stores index+1. For
        /// example, with a 3-item list and index 0, three calls yield items 0, 1 and 2 with the
        /// index rising to 3, and the fourth call returns false.
        /// </summary>
        public static bool ForEach(ArrayList arrayList, ValueStruct ValueStructVar, ValueStruct ValueStructIndex)
        {
            int nIndex = 0;

            if (ValueStructIndex == null || ValueStructVar == null)
                return false;

            // Unboxing with (int) requires the stored object to be exactly an int. Any other type
            // throws here instead of ending the loop.
            nIndex = (int)ValueStructIndex.obj;

            if (nIndex < 0 || arrayList == null || arrayList.Count <= nIndex)
                return false;

            ValueStructVar.obj = arrayList[nIndex];
            ValueStructIndex.obj = nIndex+1;

            return true;
        }

        /// <summary>
        /// While, IF, ELSEIF and ActionCollection each return their argument unchanged, and ELSE
        /// always returns true.
        /// </summary>
        public static bool While(bool bCondition)
        {return bCondition;}

        public static bool IF(bool bCondition)
        {return bCondition;}

        public static bool ELSEIF(bool bCondition)
        {return bCondition;}

        public static bool ELSE()
        {return true;}
        #endregion //Controller Methods

        #region Action Methods

        #region -- Element Actions --
        /// <summary>
        /// Clicks an element after firing OnFocus and outlining it with a border. A null element
        /// fails without logging anything.
        /// </summary>
        public static bool Click(IHTMLElement htmlElm)
        {
			//If we dont have an element return false.
            if (htmlElm == null)
                return false;
            
            PrivateCommon.FireEvent(htmlElm,"OnFocus",true);
            BrowserUtil.AddBorder(htmlElm);
            htmlElm.click();

            return true;
        }

        /// <summary>
        /// Submits a FORM element directly. Any other tag is rejected with its tag name in the log,
        /// and a pink border marks the form that was submitted.
        /// </summary>
        public static bool SubmitForm(IHTMLElement htmlElm)
        {
            if (htmlElm == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Must pass in an element.");
                return false;
            }

            // tagName is compared in uppercase, as the HTML DOM reports it.
            if (htmlElm.tagName != "FORM")
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Passed in html element is not of type FORM.  Passed in type '" + htmlElm.tagName + "'.");
                return false;
            }

            BrowserUtil.AddBorder(htmlElm,"Pink");
            ((IHTMLFormElement)htmlElm).submit();
            
            return true;
        }

        /// <summary>
        /// Sets a checkbox or radio to "checked", "unchecked", "toggle" or "random". The effect
        /// name is matched without regard to case.
        /// </summary>
        public static bool Checkable(IHTMLElement htmlElm,string DesiredEffect)
        {
            IHTMLInputElement InputElm=(IHTMLInputElement)htmlElm;
            
            if (htmlElm == null)
                return false;
            
            string lowerCheckType = DesiredEffect.ToLower();
        
            PrivateCommon.FireEvent(htmlElm,"OnFocus",true);
            BrowserUtil.AddBorder(htmlElm);
            
            // For "checked" and "unchecked", OnChange is fired only when the state will really
            // change, and it is fired before the new state is assigned.
            if (lowerCheckType == "checked")
            {
                if (InputElm.@checked == false)
                    PrivateCommon.FireEvent(htmlElm,"OnChange",true);
                InputElm.@checked = true;
            }
            else if (lowerCheckType == "unchecked")
            {
                if (InputElm.@checked == true)
                    PrivateCommon.FireEvent(htmlElm,"OnChange",true);
                InputElm.@checked = false;
            }
            else if (lowerCheckType == "toggle")
            {
                PrivateCommon.FireEvent(htmlElm,"OnChange",true);
                InputElm.@checked = !InputElm.@checked;
            }
            else if (lowerCheckType == "random")
            {
                // "random" picks one of the two states from the shared generator and calls this
                // method again. That repeats the focus event and the border and ignores the inner
                // result, so this branch always returns true.
                if (m_Random.Next(2) == 0)
                    Checkable((IHTMLElement)InputElm,"checked");
                else
                    Checkable((IHTMLElement)InputElm,"unchecked");
            }
            else
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Unknown desired effect '" + DesiredEffect + "'.");
                return false;
            }

			return true;
        }

        /// <summary>
        /// Writes text into an INPUT or TEXTAREA, with a background highlight, OnFocus before the
        /// write and OnChange after it. Elements with other tags still get the highlight and both
        /// events and still return true, but their value is left unchanged.
        /// </summary>
        public static bool SetText(IHTMLElement htmlElm,string strText)
        {
            if (htmlElm == null)
                return false;

            BrowserUtil.AddBackground(htmlElm);
            PrivateCommon.FireEvent(htmlElm,"OnFocus",true);

            if (htmlElm.tagName == "INPUT")
                ((IHTMLInputElement)htmlElm).value = strText;
            else if (htmlElm.tagName == "TEXTAREA")
                ((IHTMLTextAreaElement)htmlElm).value = strText;

            PrivateCommon.FireEvent(htmlElm,"OnChange",true);

            return true;
        }

        public static bool SetTextArea(IHTMLElement htmlElm,string strText)
        {
            return SetText(htmlElm, strText);
        }

        #region Drop Down Functions

        /// <summary>
        /// Returns the visible text of the currently selected option by passing selectedIndex to
        /// FindSelectOption. When nothing is selected, that index is -1 and the result is null.
        /// </summary>
        public static string FindSelectedOption(IHTMLElement htmlElm)
        {
            if (htmlElm == null)
                return null;

            IHTMLSelectElement selElm = (IHTMLSelectElement)htmlElm;
            return FindSelectOption(htmlElm,selElm.selectedIndex);

        }

        /// <summary>
        /// Walks the direct child nodes of the select element, counts only OPTION nodes, and
        /// returns the text of the nIndex-th one (zero-based). The text is taken from its first
        /// child node, or "" if the option is empty. Null means the element could not be read or
        /// the index is not among its options.
        /// </summary>
        public static string FindSelectOption(IHTMLElement htmlElm,int nIndex)
        {
            HTMLSelectElementClass SelectClass = null;
            int nOptionCountDown = nIndex;
            IHTMLDOMNode node = null;
            IHTMLSelectElement selElm;

            if (htmlElm == null)
                return null;

            selElm = (IHTMLSelectElement)htmlElm;
            try
            {
                // Any failure to cast the options collection to the select class ends the lookup
                // with null and no log entry.
                SelectClass = (HTMLSelectElementClass)selElm.options;
            }
            catch
            {
                return null;
            }

            // acquire the first node of select element
            try
            {
                Debug.Assert(SelectClass.nodeName == "SELECT","If this value is not set to SELECT you have a problem parsing the option value. Node name: '" + ((HTMLSelectElementClass)selElm.options).nodeName + "'.");
                node = SelectClass.firstChild;
            }
            catch(UnauthorizedAccessException)
            {
                return null;
            }
            // Example: for the children text, OPTION "A", text, OPTION "B" and index 1, the text
            // nodes are skipped, "A" brings the countdown from 1 to 0, and "B" is returned. A
            // negative index never reaches zero and gives null.
            while (node != null)
            {
                // pick out the OPTION nodes
                if (node.nodeName == "OPTION")
                {
                    // if nOptionCountDown is zero, we've found the corresponding option item, so let's emit it
                    if (nOptionCountDown == 0)
                    {
                        if (node.firstChild != null)
                            return (string)node.firstChild.nodeValue;
                        else
                            return "";
                    }
                    else
                        nOptionCountDown--;
                }
                try
                {
                    node = node.nextSibling;
                }
                catch
                {
                    return null;
                }
            }

            return null;
        }
        /// <summary>
        /// Reads the value attribute of the option at nIndex by selecting it for a moment and then
        /// restoring the previous selectedIndex. OnFocus and OnChange are still fired around the
        /// change. Null means the index could not be selected.
        /// </summary>
        public static string FindSelectOptionValue(IHTMLElement htmlElm,int nIndex)
        {
            int nSelected;
            string strValue = null;
             
 
            if (htmlElm == null)
                return null;
     
            IHTMLSelectElement selElm = (IHTMLSelectElement)htmlElm;
            PrivateCommon.FireEvent(htmlElm,"OnFocus",true);
            nSelected = selElm.selectedIndex;

            selElm.selectedIndex = nIndex;
            if (selElm.selectedIndex != -1)
                strValue = selElm.value;
            
            selElm.selectedIndex = nSelected;
            PrivateCommon.FireEvent(htmlElm,"OnChange",true);

            return strValue;
        }

        /// <summary>
        /// Returns the zero-based position, among the OPTION child nodes, of the first option whose
        /// text equals strOption, or -1 if none does. The position counts OPTION nodes only, so it
        /// lines up with the index FindSelectOption(element, int) expects.
        /// </summary>
        public static int FindSelectOption(IHTMLElement htmlElm,string strOption,bool bSensitive)
        {
            HTMLSelectElementClass SelectClass = null;
            string strValue;
            IHTMLDOMNode node = null;
            IHTMLSelectElement selElm;
            int nIndex = 0;

            if (htmlElm == null)
                return -1;

            selElm = (IHTMLSelectElement)htmlElm;
            try
            {
                SelectClass = (HTMLSelectElementClass)selElm.options;
            }
            catch
            {
                return -1;
            }

            // acquire the first node of select element
            try
            {
                Debug.Assert(SelectClass.nodeName == "SELECT","If this value is not set to SELECT you have a problem parsing the option value. Node name: '" + ((HTMLSelectElementClass)selElm.options).nodeName + "'.");
                node = SelectClass.firstChild;
            }
            catch(UnauthorizedAccessException)
            {
                return -1;
            }

            // For a case-insensitive search, both the wanted text and each option's text are
            // lowercased before the exact comparison.
            if (bSensitive == false)
                strOption = strOption.ToLower();

            for(;node != null;node = node.nextSibling)
			{
                // pick out the OPTION nodes
                if (node.nodeName == "OPTION")
                {
                    if (node.firstChild != null)
                        strValue = (string)node.firstChild.nodeValue;
                    else
                        strValue  = "";

                    if (bSensitive == false)
                        strValue = strValue.ToLower();

                    if (strValue == strOption)
                        return nIndex;
            		
                    nIndex++;
                }
            }

            return -1;                    
        }

        /// <summary>
        /// Finds the option whose value attribute equals strValue and returns its index, or -1.
        /// With case sensitivity, the browser is told to select the value and reports the resulting
        /// selectedIndex.
        /// </summary>
        public static int FindSelectValue(IHTMLElement htmlElm,string strValue,bool bSensitive)
        {
            if (htmlElm == null)
                return -1;

            IHTMLSelectElement selElm = (IHTMLSelectElement)htmlElm;

            if (bSensitive == true)
            {
                selElm.value = strValue;
                return selElm.selectedIndex;
            }
            else
            {
                strValue = strValue.ToLower();

                // Without case sensitivity, each option is selected in turn and its value compared
                // in lowercase. The selection is left on the option where the loop stopped.
                // SelectDropDown assigns its own index afterwards.
                for (int i = 0; i < selElm.length; i++)
                {
                    selElm.selectedIndex = i;
                    if (selElm.value.ToLower() == strValue)
                        return selElm.selectedIndex;
                }
                return -1;
            }
        }
        #region SelectDropDown
        /// <summary>
        /// Selects from a recorded SELECT structure, using its recorded option text and value with
        /// a case-sensitive compare. Structures of other kinds are rejected with their tag name.
        /// </summary>
        public static bool SelectDropDown(IHTMLElement htmlElm,HtmlElementStruct.BASE HtmlBaseStruct)
        {
            if (!(HtmlBaseStruct is HtmlElementStruct.SELECT))
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Html Base Structure is not of type SELECT, it is of type " + HtmlBaseStruct.TagName);
                return false;
            }

            HtmlElementStruct.SELECT SelectStruct = (HtmlElementStruct.SELECT)HtmlBaseStruct;

            return SelectDropDown(htmlElm,SelectStruct.SelectedOption,SelectStruct.SelectedValue,true);
        }

        /// <summary>
        /// "~NotSet~", or an empty text as the drop-down form leaves a box, marks an argument as not
        /// supplied, and at least one must be given. The option text is tried first. The value is
        /// tried only if the text search found nothing.
        /// </summary>
        public static bool SelectDropDown(IHTMLElement htmlElm,string strOption,string strValue,bool bSensitive)
        {
            IHTMLSelectElement selElm = null;
            int nIndex = -1;
            string MAGIC  = "~NotSet~";

            if (htmlElm == null)
                return false;

            strValue  = Parser.GoodString(strValue);
            strOption = Parser.GoodString(strOption);

            if (strOption == MAGIC && strValue == MAGIC)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"You need to look for at least one of the values.");
                return false;
            }

            selElm = (IHTMLSelectElement)htmlElm;
            BrowserUtil.AddBackground(htmlElm);
            PrivateCommon.FireEvent(htmlElm,"OnFocus",true);

            // The text search runs first. A miss is only a warning, because the value search below
            // may still find the option.
            if (strOption != MAGIC && strOption.Length > 0)
            {
                nIndex = FindSelectOption((IHTMLElement)selElm,strOption,bSensitive);
                if (nIndex < 0)
                    m_ErrorMessage.Add(Globals.enState.Warning,"Could not find the option value '" + strOption + "' with case sensitive set to: " + bSensitive + ".");
            }

            // The value is searched only when the text search left nIndex negative, so a match by
            // text takes priority over a match by value.
            if (strValue != MAGIC && strValue.Length > 0 && nIndex < 0)
            {
                nIndex = FindSelectValue((IHTMLElement)selElm,strValue,bSensitive);
                if (nIndex < 0)
                    m_ErrorMessage.Add(Globals.enState.Warning,"Could not find the select value '" + strValue + "' with case sensitive set to: " + bSensitive + ".");
            }

            // If neither search matched, nIndex is still -1. Assigning it clears the selection,
            // and the check below turns that into an error.
            selElm.selectedIndex = nIndex;
            if (selElm.selectedIndex == -1)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Could not find the appropriate option to meet your search criteria.");
                return false;
            }

            // A value mismatch after a match by text is logged as a warning and does not fail
            // the step.
            if (strValue.Length > 0)
                if ((bSensitive == true && selElm.value != strValue) || (bSensitive == false && selElm.value.ToLower() != strValue.ToLower()))
                    m_ErrorMessage.Add(Globals.enState.Warning,"The value '" + strValue + "' does not match the selected option's value '" + selElm.value + "' with case sensitive set to: " + bSensitive + ".");

            PrivateCommon.FireEvent(htmlElm,"OnChange",true);

            return true;
        }

        /// <summary>
        /// Selects the option at a zero-based position, counted from the top or from the bottom.
        /// The range check runs before any bottom-up flip, so both directions accept only 0 to
        /// length-1.
        /// </summary>
        public static bool SelectDropDown(IHTMLElement htmlElm,int nIndex,bool bFromTheTop)
        {
            IHTMLSelectElement selElm = (IHTMLSelectElement)htmlElm;

            if (htmlElm == null)
                return false;
            
            if (nIndex < 0 || nIndex >= selElm.length)
                return false;

            PrivateCommon.FireEvent(htmlElm,"OnFocus",true);

            if (bFromTheTop == false)
            {
                // Example: with 5 options, position 0 from the bottom becomes index 4, and
                // position 4 becomes index 0.
                nIndex = selElm.length-nIndex-1;
            }

            selElm.selectedIndex = nIndex;

            BrowserUtil.AddBackground(htmlElm);

            PrivateCommon.FireEvent(htmlElm,"OnChange"); 

            return true;
        }

        /// <summary>
        /// Picks a random option. m_Random.Next(length) yields 0 to length-1. For an empty list it
        /// yields 0, which fails the range check in the overload above, so false is returned.
        /// </summary>
        public static bool SelectDropDown(IHTMLElement htmlElm)
        {
            int i = 0;
            IHTMLSelectElement selElm = (IHTMLSelectElement)htmlElm;

            if (htmlElm == null)
                return false;

            i = m_Random.Next(selElm.length);
            return SelectDropDown(htmlElm,i,true);
        }
        #endregion //SelectDropDown
        #endregion //Drop Down Functions
        #endregion //-- Element Actions --
        
        #region -- Browser Actions --
        /// <summary>
        /// GoBack and GoForward log an error and fail when no browser is attached. Otherwise they
        /// pass the request to the browser's history.
        /// </summary>
        public static bool GoBack()
        {
            if (myGlobals.g_BrowserMgr == null || myGlobals.g_BrowserMgr.IExplorer == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Browser is not currently on a page.");
                return false;
            }

            myGlobals.g_BrowserMgr.IExplorer.GoBack();

            return true;
        }

        public static bool GoForward()
        {
            if (myGlobals.g_BrowserMgr == null || myGlobals.g_BrowserMgr.IExplorer == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Browser is not currently on a page.");
                return false;
            }

            myGlobals.g_BrowserMgr.IExplorer.GoForward();

            return true;
        }

        /// <summary>
        /// Navigation is delegated to the browser manager, and this method always reports success.
        /// </summary>
        public static bool NavigateTo(string url)
        {
            myGlobals.g_BrowserMgr.Navigate(url);
            return true;
        }

        /// <summary>
        /// Sleeps for at least nMinTime milliseconds before waiting on the browser. A negative time
        /// is treated as zero.
        /// </summary>
        public static bool WaitOnBrowserMintime(int nMinTime)
        {
            nMinTime = Math.Max(0,nMinTime);
            Thread.Sleep(nMinTime);

            return myGlobals.g_BrowserMgr.WaitOnBrowser();
        }

        /// <summary>
        /// Repeatedly waits on the browser until its title contains strTitle, ignoring case, or
        /// until the timeout passes. The timeout is only checked after each wait returns, so the
        /// total time can run past it by up to one wait.
        /// </summary>
        public static bool WaitOnBrowserTitleCheck(string strTitle)
        {
            const long MILLISECONDSTIMEOUT = 180000; //3 minutes 3*60*1000
            TimeSpan span;
            TimeSpan startTime = new TimeSpan(DateTime.Now.Ticks);
            string strTitleToLower;

            strTitleToLower = strTitle.ToLower();

            while (true)
            {
                myGlobals.g_BrowserMgr.WaitOnBrowser(false);
                if (myGlobals.g_BrowserMgr.Title.ToLower().IndexOf(strTitleToLower) >= 0)
                    return true;

                // The elapsed time is taken from the difference between the current tick count and
                // the tick count at the start.
                span = new TimeSpan(DateTime.Now.Ticks-startTime.Ticks);
                if (span.TotalMilliseconds > MILLISECONDSTIMEOUT)
                {
                    m_ErrorMessage.Add(Globals.enState.Error,"Max wait time has been reach and the title '" + myGlobals.g_BrowserMgr.Title + "' still does not contain the string '" + strTitle + "'.");
                    return false;
                }
            }
        }

        /// <summary>
        /// Waits on the browser with the flag set to true. WaitOnBrowser and WaitOnBrowserUntil
        /// pass false.
        /// </summary>
        public static bool WaitOnBrowserPushPage()
        {
            return myGlobals.g_BrowserMgr.WaitOnBrowser(true);
        }

        /// <summary>
        /// Uses nRetryCount as a counter that goes down by one on each call. With no counter, it
        /// simply waits. Starting from 2, the calls wait with the counter moving 2→1, 1→0 and 0→-1,
        /// and the next call sees -1, sets the counter to null and returns false.
        /// </summary>
        public static bool WaitOnBrowser(ValueStruct nRetryCount)
        {
            int nLimit;
            if (nRetryCount == null || nRetryCount.obj == null)
            {
                return myGlobals.g_BrowserMgr.WaitOnBrowser(false);
            }

            if (nRetryCount.type != "System.Int32")
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Value Structure of type '" + nRetryCount.type + "' is not supported.");
                return false;
            }
            
            // Only a counter whose type is "System.Int32" gets this far, so unboxing to int is
            // valid.
            nLimit = (int)nRetryCount.GetValue;
            if (nLimit < 0)
            {
                nRetryCount.obj = null;
                m_ErrorMessage.Add(Globals.enState.Informational,"Retry count has been exceeded.");
                return false;
            }
            nLimit--;

            nRetryCount.obj = nLimit;

            return myGlobals.g_BrowserMgr.WaitOnBrowser(false);
        }

        /// <summary>
        /// Treats nMaxWait as a budget of milliseconds left, and takes away the time each wait
        /// actually took. For example, a budget of 5000 and a wait of 1200 ms leaves 3800. A budget
        /// below zero is set to null and fails once, and a null budget then keeps failing.
        /// </summary>
        public static bool WaitOnBrowserUntil(ValueStruct nMaxWait)
        {
            if (nMaxWait == null || nMaxWait.obj == null)
            {
                return false;
            }

            if (nMaxWait.type != "System.Int32")
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Value Structure of type '" + nMaxWait.type + "' is not supported.");
                return false;
            }
            
            int nLimit = (int)nMaxWait.GetValue;
            if (nLimit < 0)
            {
                nMaxWait.obj = null;
                m_ErrorMessage.Add(Globals.enState.Informational,"Max wait has been exceeded.");
                return false;
            }

            DateTime start = DateTime.Now;
            bool retVal = myGlobals.g_BrowserMgr.WaitOnBrowser(false);
            // The elapsed wait time is truncated to whole milliseconds before it is taken from the
            // budget.
            nLimit -= (int)(DateTime.Now - start).TotalMilliseconds;
            nMaxWait.obj = nLimit;

            return retVal;
        }
        #endregion //-- Browser Actions --
        #endregion //Action Methods

        #region User Defined Custom Methods
        public static bool ActionCollection(bool bCondition)
        {return bCondition;}
        #endregion //User Defined Custom Methods

        #region Utility Methods
        #region -- Element Utils --

        /// <summary>
        /// Finds the recorded element in the current browser and fires the named event on it. Bad
        /// arguments are logged, while a missing element returns false and leaves its message from
        /// FindHtmlElm.
        /// </summary>
        public static bool FireEvent(HtmlElementStruct.BASE HtmlBaseStruct,string Event)
        {
            IHTMLElement element=null;

            if (HtmlBaseStruct == null || Event == null || Event.Length == 0)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Invalid parameter.");
                return false;
            }

            element = FindHtmlElm(HtmlBaseStruct,myGlobals.g_BrowserMgr.IExplorer);

            if (element == null)
                return false;

            return PrivateCommon.FireEvent(element,Event);
        }
        #endregion //-- Element Utils --
        #region -- General Utils --

        /// <summary>
        /// Runs a command without the shell, taking everything before the first space as the
        /// program and the rest as its arguments. For example, "ping -n 1 host" runs "ping" with
        /// "-n 1 host". Both output streams are captured and logged, and the optional
        /// VerifyReturnString must occur in that output, case-sensitively.
        /// </summary>
        public static bool ExecuteShellCommand(string Command,string VerifyReturnString)
        {
            string strBatch;
            Process p;

            VerifyReturnString = Parser.GoodString(VerifyReturnString);

            // A blank command is treated as a step with nothing to do: it logs a warning but
            // returns true.
            if (Command == null || Command.Length==0)
            {
                m_ErrorMessage.Add(Globals.enState.Warning,"Command is blank.");
                return true;
            }

            //Get the command out: it is the first portion of the commandline
            string [] arrayCmd = Command.Split(' ');
            //Since the command is the first portion of the commandline take it out.
            string strArguments = Command.Length > arrayCmd[0].Length ? Command.Remove(0,arrayCmd[0].Length+1) : "";

            //Launch the command line.
            p = new Process();
            // Output can only be redirected when UseShellExecute is false. No window is created,
            // so the command runs out of sight.
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.FileName = arrayCmd[0];
            p.StartInfo.Arguments = strArguments;
            p.Start();
            //Read the stdout and stderr; stderr is read alongside, so a full stderr pipe cannot
            //block the command while stdout is read.
            System.Threading.Tasks.Task<string> stdErr = p.StandardError.ReadToEndAsync();
            strBatch  = p.StandardOutput.ReadToEnd();
            strBatch += stdErr.Result;
            //Wait for the last bit of output.
            p.WaitForExit();

            // The logged output is stdout followed by all of stderr, not the two streams
            // interleaved in time.
            m_ErrorMessage.Add(Globals.enState.Informational,"Command's Standard Out:\r\n" + strBatch);

            if (VerifyReturnString.Length > 0 && strBatch.IndexOf(VerifyReturnString) <= -1)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Could not find '" + VerifyReturnString + "' within the standard out.");
                return false;
            }
            return true;
        }	

        /// <summary>
        /// Shows a modal dialog describing a manual step and returns the state the dialog reports
        /// when it closes. The form is disposed only after that state has been read.
        /// </summary>
        public static bool UserActionRequired(string ActionDescription)
        {
            UserActionRequired ActionsRequiredGUI = new UserActionRequired();
            ActionsRequiredGUI.ActionDescription = ActionDescription;
            ActionsRequiredGUI.ShowDialog();
            bool bActionsReturnState = ActionsRequiredGUI.ActionsReturnState;
            ActionsRequiredGUI.Dispose();
            return bActionsReturnState;
        }

        /// <summary>
        /// Looks for a dialog window whose parent is the browser's window and clicks the child
        /// button whose caption equals Button. Up to 10 passes are made, one second apart, while
        /// the dialog has not appeared yet.
        /// </summary>
        public static bool MessageBoxClick(string Button)
        {            
            IntPtr MessageBox = IntPtr.Zero;
            IntPtr ButtonWindow = IntPtr.Zero;
            IntPtr AfterButton = IntPtr.Zero;
            string strCaption;
            int nTries;

            for (nTries=0; nTries < 10 ; nTries++)
            {
                do
                {
                    // FindWindowEx is called again with the last window found, so each call
                    // returns the next top-level window of that class until it returns zero.
                    MessageBox = Win32Api.Win32Api.FindWindowEx(IntPtr.Zero,MessageBox,"#32770",null);
                    // Once a dialog owned by the browser is found, its buttons decide the result.
                    // A missing button returns false straight away, without the remaining retries.
                    if (MessageBox != IntPtr.Zero && (IntPtr)m_myGlobals.g_BrowserMgr.HWND == Win32Api.Win32Api.GetParent(MessageBox))
                    {
                        do
                        {
                            AfterButton = ButtonWindow;
                            ButtonWindow = Win32Api.Win32Api.FindWindowEx(MessageBox,AfterButton,"Button",null);
                            strCaption = Win32Api.Win32Api.GetTextBoxCaption(ButtonWindow);
                            // Removing '&' drops the accelerator markers from the caption, so
                            // "&OK" compares equal to "OK".
                            strCaption = strCaption.Replace("&","");
                            if (strCaption == Button)
                            {
                                Win32Api.Win32Api.Click(ButtonWindow);
                                return true;
                            }
                        }
                        while (ButtonWindow != IntPtr.Zero);
                        // button not found
                        return false;
                    }
                }
                while (MessageBox != IntPtr.Zero);
                
                System.Threading.Thread.Sleep(1000);
            }

            return false;
        }

        /// <summary>
        /// Builds a string from an expression of parts joined by '+'. A part may be a quoted
        /// literal, DateTime("format") for the current time, or the name of a local or script
        /// variable converted to a string. Null means a variable was missing or could not be
        /// converted, and the reason is logged.
        /// </summary>
        private static string ParseTogetherString(string ParseString)
        {
            object objValue = null;
            string strRtn = "";
            string strFormat = "";
            string strPart = "";
            string[] astrParts = null;
            ValueStruct varStruct;

            // Example: "\"a+b\" + name" splits into "\"a", "b\" " and " name". The first two
            // pieces are joined back into the literal a+b, and name is then looked up as a
            // variable.
            astrParts = Regex.Split(ParseString,"\\+");
            if (astrParts != null)
            {
                for (int i=0; i < astrParts.Length; i++)
                {
                    strPart = astrParts[i].TrimStart();
                    if (strPart.StartsWith("\""))
                    {
                        strPart = strPart.Substring(1,strPart.Length-1);
                        //A quoted string may contain '+', so put the pieces back together.
                        if (!strPart.Trim().EndsWith("\""))
                        {
                            // The inner loop advances the same index i as the outer loop, so
                            // pieces that were joined into a literal are not processed again.
                            for (i++; i < astrParts.Length; i++)
                            {
                                strPart = strPart + "+" + astrParts[i];
                                if (strPart.Trim().EndsWith("\""))
                                    break;
                            }
                        }
                        strPart = strPart.TrimEnd();
                        // Removes the closing quote once trailing spaces have been trimmed,
                        // leaving only the literal text.
                        strPart = strPart.Substring(0,strPart.Length-1);
                    }
                    else if (strPart.StartsWith("DateTime"))
                    {
                        // The text between ("  and ") is used as a .NET date format string applied
                        // to the current local time.
                        strFormat = Parser.GetBetween(0,strPart,"(\"","\")");
                        strPart = DateTime.Now.ToString(strFormat);
                    }
                    else
                    {
                        strPart = strPart.Trim();
                        // Local variables are looked up before script variables, so a local name
                        // hides a script variable with the same name.
                        varStruct = m_myGlobals.g_ScriptMgr.LocalVarArray.FindByVarName(strPart);
                        if (varStruct == null)
                            varStruct = m_myGlobals.g_ScriptMgr.ScriptVarArray.FindByVarName(strPart);

                        if (varStruct == null)
                        {
                            m_ErrorMessage.Add(Globals.enState.Error,"Could not find the variable '" + strPart + "'");
                            return null;
                        }

                        if (!varStruct.objTypeStruct.SupportedTypes("System.String"))
                        {
                            m_ErrorMessage.Add(Globals.enState.Error,"Convert Type '" + varStruct.objTypeStruct.TypeDescription + "' to a string is not supported.");
                            return null;
                        }

                        varStruct.objTypeStruct.ApplyFormat(varStruct.obj,varStruct.type,"System.String",varStruct.Format,out objValue);
                        strPart = (string)objValue;
                    }

                    // Escaped quotes are unescaped in every part, literal or not, before it is
                    // appended.
                    strPart = strPart.Replace("\\\"","\"");
                    strPart = strPart.Replace("\\'","'");
                    strRtn += strPart;
                }
            }

            return strRtn;
        }
        #endregion //-- General Utils --
        #endregion //Utility Methods

        #region Data Properties
        /// <summary>
        /// Shared by every random choice in this class. Its seed comes from the current
        /// millisecond, so it is one of only 1000 possible values.
        /// </summary>
        private static Random m_Random = new Random(DateTime.Now.Millisecond);
        #endregion Data Properties


        #region Extension Methods
        #region -- Properties --
        /// <summary>
        /// Returns the text of the embedded resource BuiltInFunctions.Exposed.xml. A new reader is
        /// opened on each get.
        /// </summary>
        public static string Expose
        {
            get
            {
                StreamReader strmReader = new StreamReader(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("BuiltInFunctions.Exposed.xml"));
                return strmReader.ReadToEnd();
            }
        }

        /// <summary>
        /// Global Variables that can be called by any method.
        /// </summary>
        /// <value></value>
        private static GlobalRefs m_myGlobals = null;

        /// <summary>
        /// The ErrorStructCollection.  Thie class is used for logging purposes to the user.
        /// </summary>
        private static ErrorStructCollection m_ErrorMessage = new ErrorStructCollection();
        /// <summary>
        /// Exposes the shared log that the methods fill. Entries build up until ClearErrorMessage
        /// is called.
        /// </summary>
        public static ErrorStructCollection ErrorMessage
        {
            get { return m_ErrorMessage; }
        }

        /// <summary>
        /// Used by the extension dll that contains the methods to call.
        /// </summary>
        public static GlobalRefs myGlobals
        {
            get {return m_myGlobals;}
            set {m_myGlobals = value;}
        }

        #endregion
        #region -- Methods -- 

        /// <summary>
        /// When/If the extension dll is reloaded by the player this method gets called first.
        /// </summary>
        public static void Setup()
        {
            //Start the thread that will communicate to other applications.
            PrivateCommon.StartEventThread();
        }

        /// <summary>
        /// Before the extension dll is unloaded by the player this method is called first.
        /// </summary>
        public static void CleanUp()
        {
            //Stop the thread that communicates to other applications.
            PrivateCommon.StopEventThread();
        }

        /// <summary>
        /// Used by the methods to clear the ErrorMessage log.
        /// </summary>
        public static void ClearErrorMessage()
        {
            // Empties the shared log. Any messages a caller has not read yet are discarded.
            m_ErrorMessage.Clear();
        }
        #endregion
        #endregion

        #region Element Find Methods
        /// <summary>
        /// Given a string in the XML form and returns the appropriate html element structure.
        /// </summary>
        /// <param name="strXmlElm"></param>
        /// <returns></returns>
        public static HtmlElementStruct.BASE CreateHtmlStruct(string strXmlElm)
        {   
            return HtmlElementStruct.CreateStruct(strXmlElm);
        }

        /// <summary>
        /// Returns the first matching Html Element via the passed in struct that is in XML form.
        /// </summary>
        /// <param name="strXmlElm"></param>
        /// <returns></returns>
        public static IHTMLElement FindHtmlElm(string strXmlElm)
        {
            return FindHtmlElm(HtmlElementStruct.CreateStruct(strXmlElm));
        }


        /// <summary>
        /// Returns the IHTMLElement found using the unique structure parameter.
        /// </summary>
        /// <param name="HtmlBaseStruct"></param>
        /// <returns></returns>
        public static IHTMLElement FindHtmlElm(HtmlElementStruct.BASE HtmlBaseStruct)
        {
            return FindHtmlElm(HtmlBaseStruct,myGlobals.g_BrowserMgr.IExplorer);
        }


        /// <summary>
        /// Returns the IHTMLElement found using the unique structure parameter.  Note: This
        /// function does not necessarily use the current explorer that is being controlled.
        /// </summary>
        /// <param name="HtmlBaseStruct"></param>
        /// <param name="IExplorer"></param>
        /// <returns></returns>
        public static IHTMLElement FindHtmlElm(HtmlElementStruct.BASE HtmlBaseStruct,InternetExplorer IExplorer)
        {
            // Locates the right document, collects matches up to the recorded IdenticalIndex, and
            // returns the match at that 1-based position. For example, with an IdenticalIndex of
            // 2, the search stops after the second match and that element is returned. With fewer
            // matches, the out-of-range error is logged and null is returned.
            int nTmp = 0;
            ArrayList alMatchingElements;
            HTMLDocument doc = null;
            
            //Find the document in which the element resids.
            doc = ExtractMatchingDocument(HtmlBaseStruct,IExplorer);
            if (doc == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Could not extract the element.");
                return null;
            }

            //Get an array of matching elements.  The search stops at the identical index, hence JustFind==true.
            alMatchingElements = GetMatchingElements(HtmlBaseStruct,doc,true,ref nTmp);

            return ReturnXthHtmlElmFromTop(alMatchingElements,HtmlBaseStruct.IdenticalIndex);
        }
        #endregion //Element Find Methods

        #region Parsing Methods
        /// <summary>
        /// Given an array of html elements and a number X, it will return
        /// the html element at the end of the arrayList minus X.  IE: given
        /// an arrayList and the number 1.  It will return the last element in
        /// the list.         
        /// </summary>
        /// <param name="arhtmlElm"></param>
        /// <param name="nXth"></param>
        /// <returns></returns>
        public static IHTMLElement ReturnXthHtmlElmFromBottom(ArrayList arhtmlElm,int nXth)
        {
            // Example: with 5 elements and nXth 2, the call becomes position 4 from the top, which
            // is the second-to-last element.
            return ReturnXthHtmlElmFromTop(arhtmlElm,arhtmlElm.Count-nXth+1);
        }

        /// <summary>
        /// Takes an array list and picks out the xth element.
        /// </summary>
        /// <param name="arhtmlElm"></param>
        /// <param name="nXth"></param>
        /// <returns></returns>
        public static IHTMLElement ReturnXthHtmlElmFromTop(ArrayList arhtmlElm,int nXth)
        {
            if (arhtmlElm == null)
            {
                m_ErrorMessage.Add(Globals.enState.Warning,"Array list is empty.");
                return null;
            }

            // Positions are 1-based, so valid values run from 1 to Count and 0 is rejected.
            if (nXth <= 0 || nXth > arhtmlElm.Count)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Index is out of range. Total # of elements '" + arhtmlElm.Count + "'.  Passed in index '" + nXth + "'");
                return null;
            }

            IHTMLElement htmlElement;
            try
            {
                htmlElement = (IHTMLElement)arhtmlElm[nXth-1];    
            }
            catch
            {
                htmlElement = null;
            }

            return htmlElement;
        }

        public static IHTMLElement RandomlySelect(ArrayList arrayHtmlElements)
        {
            int nCount = 0;
            if (arrayHtmlElements == null || arrayHtmlElements.Count == 0)
            {
                m_ErrorMessage.Add(Globals.enState.Warning,"Array list is empty.");
                return null;
            }
            else
            {
                // Next(Count) yields 0 to Count-1, and adding 1 converts that to the 1-based
                // position that ReturnXthHtmlElmFromTop expects.
                nCount = (m_Random.Next(arrayHtmlElements.Count)+1);
                return ReturnXthHtmlElmFromTop(arrayHtmlElements,nCount);
            }
        }

        /// <summary>
        /// Converts each element into a struct built by HtmlElementStruct.CreateStruct with 0 as
        /// its second argument. If any item is not an IHTMLElement, null is returned for the whole
        /// list.
        /// </summary>
        public static ArrayList ConvertArrayList(ArrayList arrayList)
        {
            IHTMLElement htmlElm;
            ArrayList arrayRtn = new ArrayList();

            for (int i=0; i < arrayList.Count; i++)
            {
                try
                {
                    htmlElm = (IHTMLElement)arrayList[i];
                }
                catch
                {
                    return null;
                }
            
                arrayRtn.Add(HtmlElementStruct.CreateStruct(htmlElm,0));
            }

            return arrayRtn;
        }

        /// <summary>
        /// Copies at most the first Num items into a new list. A Num of zero or less gives an empty
        /// list.
        /// </summary>
        public static ArrayList ReduceArrayList(ArrayList arrayList,int Num)
        {
            ArrayList alRtn = new ArrayList();

            for (int i=0 ; i < arrayList.Count && i < Num ; i++)
                alRtn.Add(arrayList[i]);

            return alRtn;
        }
        #endregion //Parsing Methods

        #region HTML Helper Methods

        //Public GetMatchingElements 
        public static ArrayList GetMatchingElements(HtmlElementStruct.BASE HtmlBaseStruct)
        {
            // Collects every match in the current browser: JustFind is false, so the search does
            // not stop at the identical index.
            HTMLDocument doc = null;
            int nTmp=0;

            //Find the document in which the element resids.
            doc = ExtractMatchingDocument(HtmlBaseStruct,myGlobals.g_BrowserMgr.IExplorer);
            if (doc == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Could not extract document.");
                return null;
            }

            return GetMatchingElements(HtmlBaseStruct,doc,false,ref nTmp);
        }


        //GetMatchingElements within a given document.
        public static ArrayList GetMatchingElements(HtmlElementStruct.BASE HtmlBaseStruct,HTMLDocument doc,bool bJustFind,ref int nTotalMatchingCount)
        {
            // Returns the elements of the recorded tag that pass HtmlElementStruct.QuickCompare,
            // in document order. With bJustFind set, it returns as soon as the IdenticalIndex-th
            // match is found. nTotalMatchingCount is reset and then holds the number of matches
            // collected.
            ArrayList ALmatchingHtmlElm = new ArrayList();
            IHTMLElement htmlElm;
            IHTMLElementCollection HtmlElms = null;
            object HtmlElmsObj;
            //Counts the matching elements in the document.
            nTotalMatchingCount=0;

            if (doc == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"Document can not be null.");
                return null;
            }
            // Only elements with the recorded tag name are ever compared, so the tag acts as the
            // first filter.
            HtmlElmsObj = ((DispHTMLDocument)doc).getElementsByTagName(HtmlBaseStruct.TagName);

            if (HtmlElmsObj == null)
            {
                m_ErrorMessage.Add(Globals.enState.Error,"No elements could be found with the tag name '" + HtmlBaseStruct.TagName + "'");
                return null;
            }


            // The result is used only when it is a COM object. Otherwise HtmlElms stays null and
            // an empty list is returned.
            if (HtmlElmsObj.GetType().ToString() == "System.__ComObject")
                HtmlElms = (IHTMLElementCollection)HtmlElmsObj;

            // if getElementsByTagName() succeeded.
            if (HtmlElms != null)
            {
                // A differing element count from recording is logged as a warning and does
                // not stop the search.
                if (HtmlBaseStruct.Quantity != HtmlElms.length)
                    m_ErrorMessage.Add(Globals.enState.Warning,"The number of elements found is different then when recorded. When recorded '" + HtmlBaseStruct.Quantity + "' Current page '" + HtmlElms.length + "'");
                
                foreach (object element in HtmlElms)
                {
                    htmlElm = (IHTMLElement)element;
                    //Check to see if the element passed in matches the passed in unique id structure.
                    if (HtmlElementStruct.QuickCompare(htmlElm,HtmlBaseStruct))
                    {
                        nTotalMatchingCount++;
                        ALmatchingHtmlElm.Add(htmlElm);
                        if (bJustFind == true && HtmlBaseStruct.IdenticalIndex == nTotalMatchingCount)
                            return ALmatchingHtmlElm;
                    }
                }
            }

            // This informational note is written only when the scan runs to the end. An early
            // return for bJustFind skips it.
            if (ALmatchingHtmlElm.Count != HtmlBaseStruct.TotalIdenticalIndex)
                m_ErrorMessage.Add(Globals.enState.Informational,"Did not find the element with the elements properties, but it was found by its ID.");

            return ALmatchingHtmlElm;
        }
        
        /// <summary>
        /// Returns the document that holds the recorded element. For an element outside frames,
        /// this is the manager's base document, whatever explorer was passed. For an element inside
        /// frames, the documents are entered from frame TotalFrames-1 down to frame 0, using each
        /// frame's index. Null means the explorer, its document or the struct was missing, or a
        /// frame could not be entered.
        /// </summary>
        public static HTMLDocument ExtractMatchingDocument(HtmlElementStruct.BASE HtmlBaseStruct,InternetExplorer IExplorer)
        {
            if (IExplorer == null || IExplorer.Document == null || HtmlBaseStruct == null)
                return null;

            HTMLDocument HtmlDoc = (HTMLDocument)IExplorer.Document;

            //If the element is not within a frame then return back the current browser's html document.
            if (HtmlBaseStruct.LOCATION.WithinAFrame == false)
                return myGlobals.g_BrowserMgr.BaseHtmlDoc;

            // The loop also stops as soon as ExtractDoc gives null, so a frame that cannot be
            // entered returns null rather than a wrong document.
            for (int i=HtmlBaseStruct.LOCATION.TotalFrames-1 ; i >= 0 && HtmlDoc != null ; i--)
                HtmlDoc = BrowserUtil.ExtractDoc(HtmlDoc,HtmlBaseStruct.LOCATION.GetFrame(i).FrameIndex);

            return HtmlDoc;
        }

        #endregion
    }
}
