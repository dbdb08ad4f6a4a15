using System;
using System.Collections;
using System.Windows.Forms;

namespace ElroLor.TelnoTro
{
	/// <summary>
	/// Collection of subItems
	/// </summary>
	public class SubItemCollection : System.Collections.CollectionBase
	{
		#region Const

		/// <summary>
		/// The full name of the ListViewSubItem class
		/// </summary>
		private const string cListViewSubItem = "ElroLor.TelnoTro.ListViewSubItem";
		#endregion

		#region Internal members
		internal ListViewItem m_listViewItem;
		#endregion Internal members

		#region Events and Event Handlers

		/// <summary>
		/// Used internally on an ListViewSubItemControl.  This is fired before a
		///		ListViewSubItemControl has been added
		/// </summary>
		protected internal event OnInternalSubItemInsert_EventHandler 
			OnInternalSubItemInsert_Event;

		/// <summary>
		/// This is fired when a ListViewSubItemControl has been added
		/// </summary>
		protected internal event OnInternalSubItemAdd_EventHandler 
			OnInternalSubItemAdd_Event;

		/// <summary>
		/// This is fired when a ListViewSubItemControl has been removed
		/// </summary>
		protected internal event OnInternalSubItemRemove_EventHandler 
			OnInternalSubItemRemove_Event;

		/// <summary>
		/// Called when a ListViewSubItemControl updates it's value
		/// </summary>
		protected internal event OnInternalSubItemUpdatedValue_EventHandler 
			OnInternalSubItemUpdatedValue_Event;

		/// <summary>
		/// This is called by ListViewSubItemControl objects when they are added to
		///		a ListViewSubitem.
		/// </summary>
		protected internal event OnInternalSubItemControlAdd_EventHandler 
			OnInternalSubItemControlAdd_Event;

		#endregion

		#region Public Methods
		// accessor for individual line items
		public ListViewSubItem this[int index]
		{
			get
			{
				return (ListViewSubItem)List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		/// <summary>
		/// Add an item
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int Add (ListViewSubItem value)
		{
			int nIndex=0;
			nIndex = List.Add (value);
			// Hooking happens before OnInternalSubItemAdd_Event, so handlers already see the
			// subitem attached to its row.
			AddAfterAddInfo (value);

			if (this.OnInternalSubItemAdd_Event != null)
				OnInternalSubItemAdd_Event (nIndex);
			return nIndex;
		}

		/// <summary>
		///  Add an item, using the current alignment settings
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public int Add (string str)
		{
			return Add(str, m_DefaultTextAlign, null);
		}

		/// <summary>
		/// Add an item specifying the text alignment.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="textAlign"></param>
		/// <returns></returns>
		public int Add (string str, HorizontalAlignment textAlign)
		{
			return Add (str, textAlign, null);
		}

		/// <summary>
		/// Add an item specifying the text alignment.
		/// </summary>
		/// <param name="str"></param>
		/// <param name="textAlign"></param>
		/// <returns></returns>
		public int Add (string str, HorizontalAlignment textAlign, object obj)
		{
			ListViewSubItem NewSubItem = new ListViewSubItem ();
			// Text is set before the subitem joins the row, so its controls are built while it
			// still has no row and takes its width from its own controls.
			NewSubItem.Text = str;
			NewSubItem.TextAlign = textAlign;
			NewSubItem.Tag = obj;
			return Add (NewSubItem);
		}

		/// <summary>
		/// Insert the item and call the OnInternalSubItemInsert_Event event
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public void Insert(int index, ListViewSubItem value)
		{
			// Insert has no bounds fallback; an index past Count throws from the underlying list.
			List.Insert (index, value);
			AddAfterAddInfo (value);

			if (this.OnInternalSubItemInsert_Event != null)
				OnInternalSubItemInsert_Event (index);
		}

		/// <summary>
		/// Hook in to the vents that the subItem needs to function how it needs to function
		/// </summary>
		/// <param name="value"></param>
		private void AddAfterAddInfo(ListViewSubItem value)
		{
			// Setting listViewItem puts the cell panel into the row panel when the row is already
			// in a ListView.
			value.listViewItem = m_listViewItem;
			value.OnInternalSubItemUpdatedValue_Event += new
				OnInternalSubItemUpdatedValue_EventHandler (OnInternalSubItemUpdatedValue);
			value.OnInternalSubItemControlAdd_Event += new
				OnInternalSubItemControlAdd_EventHandler (OnInternalSubItemControlAdd);
		}

		//If this is not inheriting collectionBase, looks odd to have to call this.

		/// <summary>
		/// This clears the collection.
		/// </summary>
		public void Clear()
		{
			// Clearing from the end uses Remove for every subitem, so each one leaves its row and
			// is unhooked.
			for (int i=(List.Count-1);i>=0;i--)
				Remove ((ListViewSubItem)List[i]);
		}

		/// <summary>
		/// Returns the indexof the ListViewSubItem
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf(ListViewSubItem value)
		{
			return List.IndexOf (value);
		}

		/// <summary>
		/// Removes the ListViewSubItem at the specified Index.  Calls Remove ()
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt (int index)
		{
			Remove ((ListViewSubItem)List[index]);
		}

		/// <summary>
		/// Removes the ListViewSubItem.  Calls the OnInternalSubItemRemove_Event event
		/// </summary>
		/// <param name="value"></param>
		public void Remove (ListViewSubItem value)
		{
			// The index is read while the subitem is still in the list;
			// OnInternalSubItemRemove_Event gets this old position.
			int nIndex = value.Index;
			if (List.IndexOf (value) < 0)
				throw new System.ArgumentException ("value must be within this collection.", "value");
			List.Remove (value);
			// Clearing listViewItem takes the cell panel out of the row and slides the cells after
			// it to the left.
			value.listViewItem = null;
			value.OnInternalSubItemUpdatedValue_Event -= 
				new OnInternalSubItemUpdatedValue_EventHandler (OnInternalSubItemUpdatedValue);
			value.OnInternalSubItemControlAdd_Event -= 
				new OnInternalSubItemControlAdd_EventHandler (OnInternalSubItemControlAdd);

			if (this.OnInternalSubItemRemove_Event != null)
				this.OnInternalSubItemRemove_Event (nIndex);
		}

		/// <summary>
		/// Returns wether or not the collection contains the specified ListViewSubItem
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool Contains (ListViewSubItem value)
		{
			return List.Contains (value);
		}

		#endregion

		#region Internal Methods
		/// <summary>
		/// Relays the updated value event to the listViewItem
		/// </summary>
		/// <param name="nIndex"></param>
		private void OnInternalSubItemUpdatedValue (int nIndex)
		{
			if (this.OnInternalSubItemUpdatedValue_Event != null)
				this.OnInternalSubItemUpdatedValue_Event (nIndex);
		}

		/// <summary>
		/// Relays the event to the listViewItem
		/// </summary>
		/// <param name="listViewSubItemControl"></param>
		private void OnInternalSubItemControlAdd (ListViewSubItemControl listViewSubItemControl)
		{
			if (OnInternalSubItemControlAdd_Event != null)
				this.OnInternalSubItemControlAdd_Event (listViewSubItemControl);
		}
		#endregion

		#region List Overrides

		protected override void OnInsert (int index, object value)
		{
			// Only the exact ListViewSubItem type passes; subclasses are rejected, and a null
			// value throws when GetType is called on it.
			if (value.GetType () != System.Type.GetType (cListViewSubItem) )
				throw new System.ArgumentException ("value must be of type ListViewSubItem.", "value");
		}
		protected override void OnRemove (int index, object value)
		{
			if (value.GetType () != System.Type.GetType (cListViewSubItem))
				throw new System.ArgumentException ("value must be of type ListViewSubItem.", "value");
		}
		protected override void OnSet (int index, object oldValue, object newValue)
		{
			if (newValue.GetType () != System.Type.GetType (cListViewSubItem))
				throw new System.ArgumentException ("value must be of type ListViewSubItem.", "newValue");
		}
		protected override void OnValidate (object value)
		{
			if (value.GetType () != System.Type.GetType (cListViewSubItem))
				throw new System.ArgumentException ("value must be of type ListViewSubItem.");
		} 
		#endregion

		#region Properties

		/// <summary>
		/// The default alignment of the text.  
		/// 
		/// Defaults to HorizonalAlignment.Left
		/// </summary>
		public HorizontalAlignment DefaultTextAlign
		{
			get {return m_DefaultTextAlign;}
			set {m_DefaultTextAlign = value;}
		}

		/// <summary>
		/// Private members
		/// </summary>
		private HorizontalAlignment m_DefaultTextAlign = HorizontalAlignment.Left;

		#endregion

		#region Constructor and Destructor

		public SubItemCollection(ListViewItem listViewItem)
		{
			// Every subitem added later is attached to this row.
			m_listViewItem = listViewItem;
		}
		#endregion
	}
}
