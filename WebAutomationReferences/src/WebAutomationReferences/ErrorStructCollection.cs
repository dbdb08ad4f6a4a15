/*
 * Holds error records, each pairing a Globals.enState value with a description, in a
 * CollectionBase list that accepts only ErrorStruct items. Descriptions pass through
 * XmlHelper.XmlSafeStr on the way in. Removal goes through Remove, so removing a missing item
 * throws.
 */
using System;
using System.Collections;
using WebAutomationReferences;
using Common;

namespace WebAutomationReferences
{
	/// <summary>
	/// Summary description for ErrorStruct.
	/// </summary>
	public class ErrorStruct
	{
		private string m_strErrorDescription;
		private Globals.enState m_State;
		
		public Globals.enState State
		{
			get
			{
				return m_State;
			}
		}
		public string Description
		{
			get
			{
				return m_strErrorDescription;
			}
		}
		
		public ErrorStruct(Globals.enState State, string strDescription)
		{
			m_strErrorDescription = strDescription;
			m_State = State;
		}
	}

	/// <summary>
	/// Summary description for ErrorStructCollection.
	/// </summary>
	public class ErrorStructCollection : CollectionBase
	{
		public ErrorStructCollection()  
		{
		}
        
		public ErrorStruct this[int index]
		{
			get
			{
				return (ErrorStruct) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Stores a new ErrorStruct whose description has been made XML-safe, and returns its
		/// position from List.Add.
		/// </summary>
		public int Add(Globals.enState State, string strDescription)
		{
			ErrorStruct myErrorStruct = new ErrorStruct(State, XmlHelper.XmlSafeStr(strDescription));
			return List.Add(myErrorStruct);
		}

		/// <summary>
		/// Copies the state and description into a new record through the other Add, so the stored
		/// object is not the one passed in. Because ErrorStruct compares by reference, IndexOf,
		/// Contains and Remove called with the original argument will not find it.
		/// </summary>
		public int Add(ErrorStruct errorStruct)
		{
			return this.Add(errorStruct.State,errorStruct.Description);
		}

		public int IndexOf(ErrorStruct value)
		{			
			return(List.IndexOf(value));
		}

		public void Insert(int index, ErrorStruct value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Throws ArgumentException when the item is absent, instead of ignoring it.
		/// </summary>
		public void Remove(ErrorStruct value)
		{
			int nIndex = List.IndexOf(value);

			if (nIndex < 0)
				throw new ArgumentException("Value is not within the collection.", "value");			

            List.Remove(value);
		}

		public void RemoveAt(int Index)
		{						
			this.Remove((ErrorStruct) List[Index]);
		}

		/// <summary>
		/// Removes items from the front one at a time, through RemoveAt and Remove.
		/// </summary>
		public void Clear()
		{
			while (List.Count > 0)
				RemoveAt(0);
		}

		public bool Contains(ErrorStruct value)
		{
			return(List.Contains(value));
		}

		private void OnUpdatedErrorStruct_Event(ErrorStruct myErrorStruct)
		{			
		}

		#region CollectionBase Overrides
		protected override void OnInsert(int index, Object value)
		{
		
			if(! (value is ErrorStruct))
				throw new ArgumentException("value must be of type ErrorStruct.", "value");
		}

		protected override void OnRemove(int index, Object value)
		{
		
			if(! (value is ErrorStruct))
				throw new ArgumentException("value must be of type ErrorStruct.", "value");
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
		
			if(! (newValue is ErrorStruct))
				throw new ArgumentException("newValue must be of type ErrorStruct.", "newValue");
		}

		/// <summary>
		/// CollectionBase calls this before every add, insert, remove and set, and a null or
		/// non-ErrorStruct value fails with ArgumentException.
		/// </summary>
		protected override void OnValidate(Object value)
		{
		
			if(! (value is ErrorStruct))
				throw new ArgumentException("value must be of type ErrorStruct.");
		}
		#endregion
	}
}
