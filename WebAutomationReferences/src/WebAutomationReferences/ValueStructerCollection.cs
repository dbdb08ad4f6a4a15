using System;
using System.Collections;
using WebAutomationReferences;
using Common;

namespace WebAutomationReferences
{
	/// <summary>
	/// Summary description for ValueStructerCollection.
	/// </summary>
	public class ValueStructerCollection : CollectionBase
	{
		public event OnValueAdded_EventHandler OnParameterAdd_Event;
		public event OnValueUpdated_EventHandler OnParameterUpdate_Event;
		public event OnValueRemoved_EventHandler OnParameterRemoved_Event;

		// The name each value was stored under, so a value renamed before UpdateValue is found by it.
		private Hashtable m_StoredNames = new Hashtable();

		public ValueStructerCollection()
		{
		}

		public ValueStruct this[int index]
		{
			get
			{
				return (ValueStruct) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(ValueStruct value)
		{
			int nIndex = List.Add(value);

			if(OnParameterAdd_Event != null)
				OnParameterAdd_Event(nIndex);

			return nIndex;
		}

		public int Add(string strType, object obj)
		{
			return Add(new ValueStruct(strType, obj));
		}

		/// <summary>
		/// One value per argument, each typed by the argument's own type.
		/// </summary>
		public void Add(object[] objArray)
		{
			for (int i = 0; i < objArray.Length; i++)
				Add(objArray[i].GetType().ToString(), objArray[i]);
		}

		/// <summary>
		/// A variable is known by its Name; one without a Name is known by its VariableName. It is
		/// also known by the name it was stored under (Add, Insert, UpdateValue), as a caller that
		/// renamed it looks it up by its old name.
		/// </summary>
		public ValueStruct FindByVarName(string strVarName)
		{
			int nIndex = IndexOfVarName(strVarName);
			if (nIndex < 0)
				return null;

			return (ValueStruct) List[nIndex];
		}

		/// <summary>
		/// Replaces the variable called strVarName with myValueStruct; false when there is none.
		/// </summary>
		public bool UpdateValue(string strVarName, ValueStruct myValueStruct)
		{
			int nIndex = IndexOfVarName(strVarName);
			if (nIndex < 0)
				return false;

			ValueStruct oldValueStruct = (ValueStruct) List[nIndex];
			List[nIndex] = myValueStruct;

			if(oldValueStruct != myValueStruct && OnParameterRemoved_Event != null)
				OnParameterRemoved_Event(oldValueStruct);

			if(OnParameterUpdate_Event != null)
				OnParameterUpdate_Event(nIndex);

			return true;
		}

		private int IndexOfVarName(string strVarName)
		{
			strVarName = Parser.GoodString(strVarName);

			for (int i = 0; i < List.Count; i++)
			{
				if (NameOf((ValueStruct) List[i]) == strVarName || (string) m_StoredNames[List[i]] == strVarName)
					return i;
			}
			return -1;
		}

		private static string NameOf(ValueStruct myValueStruct)
		{
			return (myValueStruct.Name.Length > 0) ? myValueStruct.Name : myValueStruct.VariableName;
		}

		public int IndexOf(ValueStruct value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, ValueStruct value)
		{
			List.Insert(index, value);
		}

		public void Remove(ValueStruct value)
		{
			int nIndex = List.IndexOf(value);

			if (nIndex < 0)
				throw new ArgumentException("Value is not within the collection.", "value");

			List.Remove(value);

			if(OnParameterRemoved_Event != null)
				OnParameterRemoved_Event(value);
		}

		public void RemoveAt(int Index)
		{
			this.Remove((ValueStruct) List[Index]);
		}

		/// <summary>
		/// Empties the list one item at a time, from the front, through Remove.
		/// </summary>
		public void Clear()
		{
			while (List.Count > 0)
				RemoveAt(0);
		}

		#region CollectionBase Overrides
		/// <summary>
		/// These overrides restrict the inherited untyped IList to ValueStruct.
		/// </summary>
		protected override void OnInsert(int index, Object value)
		{
			if(! (value is ValueStruct))
				throw new ArgumentException("value must be of type ValueStruct.", "value");
		}

		protected override void OnRemove(int index, Object value)
		{
			if(! (value is ValueStruct))
				throw new ArgumentException("value must be of type ValueStruct.", "value");
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			if(! (newValue is ValueStruct))
				throw new ArgumentException("newValue must be of type ValueStruct.", "newValue");
		}

		protected override void OnInsertComplete(int index, Object value)
		{
			m_StoredNames[value] = NameOf((ValueStruct) value);
		}

		protected override void OnSetComplete(int index, Object oldValue, Object newValue)
		{
			m_StoredNames.Remove(oldValue);
			m_StoredNames[newValue] = NameOf((ValueStruct) newValue);
		}

		protected override void OnRemoveComplete(int index, Object value)
		{
			m_StoredNames.Remove(value);
		}

		protected override void OnValidate(Object value)
		{
			if(! (value is ValueStruct))
				throw new ArgumentException("value must be of type ValueStruct.");
		}
		#endregion
	}
}
