/*
 * Keeps the ordered list of FunctionC steps that belong to one ActionC and tells listeners about
 * each change. All Add overloads funnel into Add(FunctionC). Overloads taking a FunctionStruct
 * first build a FunctionC with its own XML node under the action's node, then load it with
 * argument values, using cloned defaults where none are given. Add(FunctionC) links the item to
 * the owning action, names an unnamed return value and subscribes to the item's update event.
 * Removal cleans the item up between the before-remove and after-remove events.
 */
using System;
using System.Collections;
using WebAutomationReferences;
using Common;

namespace WebAutomationReferences
{
	/// <summary>
	/// Summary description for FunctionStructCollection
	/// </summary>
	public class FunctionStructCollection : CollectionBase
	{
        protected internal event OnValueInserted_EventHandler OnFunctionCInsert_Event;
        protected internal event OnValueAdded_EventHandler OnFunctionCAdd_Event;
        protected internal event BeforeValueRemoved_EventHandler BeforeFunctionCRemoved_EventHandler;
        protected internal event OnFunctionChange_EventHandler OnFunctionCRemove_Event;
        protected internal event OnFunctionChange_EventHandler OnFunctionCUpdate_Event;

		private ActionC m_ActionC = null;

		public FunctionStructCollection(ActionC myActionC)//Constructor
		{
			m_ActionC = myActionC;
		}

		public FunctionC this[int index]
		{
			get
			{
				return (FunctionC) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(FunctionC value)
		{
			int nIndex = 0;
			bool bFoundName = false;
			string strName = "";
					
			// The owner link is set before naming because the name search reads the action's
			// Functions.
			value.actionC = m_ActionC;

			if (value.RetStruct == null)
				throw new Exception("RetStruct should never be null.");

			// An unnamed return gets the first free ReturnN, starting from the count plus one.
			// With two functions named Return1 and Return3, the search tries Return3, finds it
			// taken and settles on Return4.
			if (value.RetStruct.Name.Length == 0)
			{
				int nNextReturn = m_ActionC.Functions.Count + 1;

				while (! bFoundName)
				{
					
					strName = "Return" + nNextReturn.ToString();
					bFoundName = true;

					for (int i = 0; i < m_ActionC.Functions.Count; i++)
						if (strName == m_ActionC.Functions[i].RetStruct.Name)
						{
							bFoundName = false;
							break;
						}

					nNextReturn++;
				}
				
				value.RetStruct.Name = strName;
			}

			// The subscription makes later edits to the item surface as OnFunctionCUpdate_Event.
			// The add event carries the new index.
			nIndex = List.Add(value);
			value.OnUpdatedFunctionCStruct_Event += new OnUpdatedFunctionCStruct_EventHandler(OnUpdatedFunctionCStruct_Event);

			if(OnFunctionCAdd_Event != null)
				OnFunctionCAdd_Event(nIndex);
			
			return nIndex;
		}

        /// <summary>
        /// Builds the arguments from the member's own variable list. Each ValueStruct is cloned so
        /// the new step does not share it, and its VariableName is cleared.
        /// </summary>
        public int Add(MemberStruct myMemberStruct)
        {
            object[] objArr = new object[myMemberStruct.Function.Variables.Count];
            for (int i = 0; i < myMemberStruct.Function.Variables.Count; i++)
            {             
                objArr[i] = (myMemberStruct.Function.Variables[i] as ValueStruct).Clone();
                ((ValueStruct)objArr[i]).VariableName = "";                
            }
            return Add(myMemberStruct.Function,null,objArr);
        }

        /// <summary>
        /// Supports the ability to not specify all the values of the FunctionStruct.Variables
        /// </summary>
        /// <param name="Function">see FunctionStruct</param>
        /// <param name="args">optional arguments that represent the ValueStructs.  Unspecified ValueStructs
        /// use the default ValueStructs from FunctionStructs.Variables</param>
        /// <returns>the integer index that this FunctionStruct was added</returns>
        public int Add(Globals.FunctionStruct Function, params object[] args)
        {
            // Defaults are taken from the matching entry in Globals.g_MemberArray, each cloned,
            // only when no arguments are given and the function has variables.
            if (args.Length == 0 && Function.Variables.Count > 0)
            {
                args = new object[Function.Variables.Count];

                MemberStruct msFound = WebAutomationReferences.Globals.g_MemberArray.Find(Function);
                
                for (int i = 0; i < msFound.Function.Variables.Count; i ++)
                {
                    args[i] = (msFound.Function.Variables[i] as ValueStruct).Clone();
                }
            }
            return Add( Function, null, args );
        }

        public int Add(Globals.FunctionStruct Function, string strConditional, params object[] args)
        {
            FunctionC myFunctionC = new FunctionC();
            myFunctionC.actionC = m_ActionC;
            // The XML node is named with the current count, which is the index this step is about
            // to receive; with two steps present it becomes Function[2].
            myFunctionC.FunctionXmlNode = myFunctionC.xmlMgr.CreateXmlNode(myFunctionC.actionC.ActionXmlNode, "Function[" + List.Count + "]");
            myFunctionC.LoadFunction(Function, strConditional, args);

            return Add(myFunctionC);
        }

		/// <summary>
		/// Replaces the item at nIndex and returns false instead of throwing when the index is out
		/// of range. The type check in OnSet still applies.
		/// </summary>
		public bool UpdateValue(int nIndex, FunctionC myFunctionC)
		{
			if (nIndex < 0 || List.Count <= nIndex)
				return false;

			List[nIndex] = myFunctionC;
			return true;
		}

		public FunctionC Find(int nIndex)
		{
			if (nIndex < 0 || List.Count <= nIndex)
				return null;

			return (FunctionC) List[nIndex];
		}

		private void OnUpdatedFunctionCStruct_Event(FunctionC myFunctionC)
		{
			if(OnFunctionCUpdate_Event != null)
				OnFunctionCUpdate_Event(myFunctionC);
		}

		public int IndexOf(FunctionC value)
		{			
			return(List.IndexOf(value));
		}

		public void Insert(int index, FunctionC value)
		{
			List.Insert(index, value);

			if(OnFunctionCInsert_Event != null)
				OnFunctionCInsert_Event(index);
		}

		/// <summary>
		/// Listeners first get the index, then the item is cleaned up and removed, and then they
		/// get the removed item. An item not in the list throws ArgumentException.
		/// </summary>
		public void Remove(FunctionC value)
		{
			int nIndex = List.IndexOf(value);

			
			if (nIndex < 0)
				throw new ArgumentException("Value is not within the collection.", "value");	

			if (BeforeFunctionCRemoved_EventHandler != null)
				BeforeFunctionCRemoved_EventHandler(nIndex);

			value.CleanUpFunction();
			
			List.Remove(value);

			if(OnFunctionCRemove_Event != null)
				OnFunctionCRemove_Event(value);
		}

		public void RemoveAt(int Index)
		{						
			Remove((FunctionC) List[Index]);
		}

		/// <summary>
		/// Clearing item by item from the front makes each removal run the full event and clean-up
		/// sequence.
		/// </summary>
		public void Clear()
		{
			while (List.Count > 0)
				RemoveAt(0);
		}

		public bool Contains(FunctionC value)
		{
			return(List.Contains(value));
		}

		private void OnUpdatedFunctionC_Event(FunctionC myFunctionC)
		{
			if(OnFunctionCUpdate_Event != null)
				OnFunctionCUpdate_Event(myFunctionC);
		}

		#region CollectionBase Overrides
		protected override void OnInsert(int index, Object value)
		{
		
			if(! (value is FunctionC))
				throw new ArgumentException("value must be of type FunctionC.", "value");
		}

		protected override void OnRemove(int index, Object value)
		{
		
			if(! (value is FunctionC))
				throw new ArgumentException("value must be of type FunctionC.", "value");
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
		
			if(! (newValue is FunctionC))
				throw new ArgumentException("newValue must be of type FunctionC.", "newValue");
		}

		/// <summary>
		/// CollectionBase calls this before every add, insert, remove and set, and null or any
		/// non-FunctionC value is rejected.
		/// </summary>
		protected override void OnValidate(Object value)
		{
		
			if(! (value is FunctionC))
				throw new ArgumentException("value must be of type FunctionC.");
		}
		#endregion
	}
}
