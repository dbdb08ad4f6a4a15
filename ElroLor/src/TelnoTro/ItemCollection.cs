using System;
using System.Collections;
using System.Drawing;

namespace ElroLor.TelnoTro
{
	public class ItemCollection : System.Collections.CollectionBase
	{
		#region Events and Event Handlers

		/// <summary>
		/// This is the event that is fired after an item has been inserted into
		///		the ItemCollection.
		/// 
		/// Added here and not in ListView so we can have Insert be called and still
		///		achieve the desired behavior.
		/// </summary>
		protected internal event AfterItemInsert_EventHandler AfterItemInsert_Event;

		/// <summary>
		/// This is the event that is fired after an item has been added to
		///		the ItemCollection.
		/// </summary>
		protected internal event AfterItemAdd_EventHandler AfterItemAdd_Event;

		/// <summary>
		/// This is the event that is fired after an item has been removed from
		///		the ItemCollection.
		/// </summary>
		protected internal event AfterItemRemove_EventHandler AfterItemRemove_Event;

		/// <summary>
		/// This is the event that is fired before an item is removed from
		///		the ItemCollection.
		/// </summary>
		protected internal event BeforeItemRemove_EventHandler BeforeItemRemove_Event;

		/// <summary>
		/// This is the event that is fired after any subItem has been given
		///		a control. See ListViewSubItem for more info.
		/// </summary>
		protected internal event AfterSubItemControlAdded_EventHandler 
			AfterSubItemControlAdded_Event;

		#endregion

		#region Public Methods

		// accessor for individual line items
		public ListViewItem this[int index]
		{
			get
			{
				return (ListViewItem)List[index];
			}
			set
			{
				ListViewItem oldItem = (ListViewItem)List[index];
				List[index] = value;
				oldItem.listView = null;
				oldItem.AfterSubItemControlAdded_Event -= new AfterSubItemControlAdded_EventHandler (AfterSubItemControlAdded);
				AddAfterAddInfo (value);
			}
		}

		/// <summary>
		/// Add an ListViewItem and fire the AfterItemAdd_Event.
		/// </summary>
		/// <param name="value"></param>
		/// <returns>The new ListViewItem</returns>
		public ListViewItem Add(ListViewItem value)
		{
			int newIndex = 0;
			// List.Add runs OnValidate and OnInsert first, so a non-ListViewItem throws here
			// before the item is hooked in or any event fires.
			newIndex = List.Add (value);
			// Hooking happens before AfterItemAdd_Event so handlers already see the item's
			// listView set.
			AddAfterAddInfo (value);
			if (AfterItemAdd_Event != null)
				AfterItemAdd_Event (newIndex);

			return value;
		}

		/// <summary>
		/// Called by any ListViewSubItem hooked into us, when the given
		///		ListViewSubItem adds it's SubItemControl.
		/// </summary>
		/// <param name="listViewSubItemControl"></param>
		private void AfterSubItemControlAdded (ListViewSubItemControl listViewSubItemControl)
		{
			if (AfterSubItemControlAdded_Event != null)
				AfterSubItemControlAdded_Event (listViewSubItemControl);
		}

		/// <summary>
		/// Creates a new ListViewItem with a height of DefaultHeight.
		/// Note: you can create a ListViewItem yourself and then call Add.  
		///		This is lots easier though.
		///		<code>
		///			MyReport.Items.Add ("Hello World!");
		///		</code>
		/// </summary>
		/// <param name="str">The text you want to add</param>
		/// <returns>The new ListViewItem</returns>
		public ListViewItem Add(string str)
		{
			return Add (str, m_nDefaultHeight);
		}

		/// <summary>
		/// Creates a new ListViewItem with a height of DefaultHeight.
		/// Note: you can create a ListViewItem yourself and then call Add.  
		///		This is lots easier though.
		///		<code>
		///			MyReport.Items.Add ("Hello World!",objSomeObject);
		///		</code>
		/// </summary>
		/// <param name="str">The text you want to add</param>
		/// <param name="obj">User added object</param>
		/// <returns>The new ListViewItem</returns>
		public ListViewItem Add(string str,object obj)
		{
			return Add (str, m_nDefaultHeight, obj);
		}

		/// <summary>
		/// Creates a new ListViewItem.
		/// Note: you can create a ListViewItem yourself and then call Add.  
		///		This is lots easier though.
		///		<code>
		///			MyReport.Items.Add ("Hello World!",16);
		///		</code>
		/// </summary>
		/// <param name="str">The text you want to add</param>
		/// <param name="height">The height index of the ListViewItem that is 
		///		created</param>
		/// <returns>The new ListViewItem</returns>
		public ListViewItem Add(string str, int height)
		{
			return Add (str, height, null);
		}

		/// <summary>
		/// Creates a new ListViewItem
		/// Note: you can create a ListViewItem yourself and then call Add.  
		///		This is lots easier though.
		///		<code>
		///			MyReport.Items.Add ("Hello World!",16, objSomeObject);
		///		</code>
		/// </summary>
		/// <param name="str">The text you want to add</param>
		/// <param name="height">The height index of the ListViewItem that is 
		///		created</param>
		/// <param name="obj">User added object</param>
		/// <returns>The new ListViewItem</returns>
		public ListViewItem Add(string str, int height, object obj)
		{
			ListViewItem newItem = new ListViewItem ();
			newItem.Text = str;
			newItem.Height = height;
			newItem.Tag = obj;
			return Add (newItem);
		}

		/// <summary>
		/// Returns the index of the specified ListViewItem
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int IndexOf(ListViewItem value)
		{
			return List.IndexOf (value);
		}

		/// <summary>
		/// Inserts the item into the ItemCollection at the specified Index.  If the
		///		specified index is greater than the number of Items, then it is just
		///		added to the end of the list, like Add ()
		///		
		/// Calls the AfterItemInsert_Event event.
		/// </summary>
		/// <param name="nIndex">The (zero based) index to insert the item at</param>
		/// <param name="value">The item to insert</param>
		/// <returns>The index that the item was inserted at</returns>
		public int Insert(int nIndex,ListViewItem value)
		{
			// An index at or past Count appends instead of throwing; the returned index is then
			// where the item actually landed, e.g. Insert(10, x) on 3 items returns 3.
			if (nIndex < List.Count)
				List.Insert (nIndex ,value);
			else
				nIndex = List.Add (value);

			// The item is hooked to this collection's ListView before AfterItemInsert_Event, just
			// as in Add.
			AddAfterAddInfo (value);

			if (AfterItemInsert_Event != null)
				AfterItemInsert_Event (nIndex);

			return nIndex;
		}

		/// <summary>
		/// Remove the ListViewItem, and calls the BeforeItemRemove_Event event
		///		before removing, then Disconnects, then calls AfterItemRemove_Event event.
		/// </summary>
		/// <param name="value"></param>
		public void Remove(ListViewItem value)
		{
			// The index is looked up first so an item outside this collection throws before
			// BeforeItemRemove_Event fires.
			int nIndex = List.IndexOf (value);
			if (nIndex < 0)
				throw new System.ArgumentException ("value must be within this collection.", "value");

			// BeforeItemRemove_Event runs while the item is still in the list and still points at
			// the ListView.
			if (BeforeItemRemove_Event != null)
				BeforeItemRemove_Event (value);

			List.Remove (value);
			// Detaching the item and unhooking its event means a removed item no longer reports
			// subitem controls to this collection.
			value.listView = null;
			value.AfterSubItemControlAdded_Event -= new AfterSubItemControlAdded_EventHandler (AfterSubItemControlAdded);
			
			// AfterItemRemove_Event gets the item itself, not its index, because the item is no
			// longer in the list.
			if (AfterItemRemove_Event != null)
				AfterItemRemove_Event (value);
		}

		/// <summary>
		/// Remoave the ListViewItem at the specified Index using Remove ()
		/// </summary>
		/// <param name="Index"></param>
		public void RemoveAt(int Index)
		{
			Remove ((ListViewItem)List[Index]);
		}

		/// <summary>
		/// Clear the list of items (uses RemoveAt (Index))
		/// </summary>
		public void Clear()
		{
			// Clearing from the end goes through Remove for each item, so every item gets both
			// remove events and is unhooked, which CollectionBase.Clear alone would skip.
			while (List.Count >0)
				RemoveAt (List.Count-1);
		}

		/// <summary>
		/// Hook in the ListViewItem.  This sets the listView of the ListViewItem, and then
		///		hooks in to some events.
		/// </summary>
		/// <param name="value"></param>
		private void AddAfterAddInfo(ListViewItem value)
		{
			// Every item added or inserted is pointed at the owning ListView given to the
			// constructor.
			value.listView = m_listView;
			value.AfterSubItemControlAdded_Event += new AfterSubItemControlAdded_EventHandler 
				(AfterSubItemControlAdded);
		}

		/// <summary>
		/// Called when the value has subItemControl added
		/// </summary>
		/// <param name="listViewItem"></param>
		/// <param name="listViewSubItem"></param>
		/// <param name="listViewSubItemControl"></param>
		private void value_OnSubItemControlAdded_Event (ListViewItem listViewItem, 
			ListViewSubItem listViewSubItem, 
			ListViewSubItemControl listViewSubItemControl)
		{
		}

		/// <summary>
		/// Returns wether or not the specified ListViewItem is in the collection 
		/// (just uses .Contains (Value))
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool Contains (ListViewItem value)
		{
			return List.Contains (value);
		}

		#endregion
		
		#region List Overrides

		protected override void OnInsert (int index, object value)
		{
			// Null or any other type is rejected, so the collection only ever holds ListViewItem
			// objects.
			if (! (value is ListViewItem))
				throw new System.ArgumentException ("value must be of type ListViewItem.", "value");
		}
		protected override void OnRemove (int index, object value)
		{
			if (! (value is ListViewItem))
				throw new System.ArgumentException ("value must be of type ListViewItem.", "value");
		}
		protected override void OnSet (int index, object oldValue, object newValue)
		{
			if (! (newValue is ListViewItem))
				throw new System.ArgumentException ("newValue must be of type ListViewItem.", "newValue");
		}
		protected override void OnValidate (object value)
		{
			if (! (value is ListViewItem))
				throw new System.ArgumentException ("value must be of type ListViewItem.");
		}

		#endregion

		#region Properties

		/// <summary>
		/// The default text alignment for added ListViewItem
		/// </summary>
		public System.Drawing.ContentAlignment DefaultTextAlign
		{
			get {return m_DefaultTextAlign;}
			set {m_DefaultTextAlign = value;}
		}


		/// <summary>
		/// The default height for added ListViewItem
		/// </summary>
		public int DefaultHeight
		{
			get {return m_nDefaultHeight;}
			set 
			{
				// Negative heights are clamped to 0 instead of throwing.
				if (value < 0)
					value = 0;
				m_nDefaultHeight = value;
			}

		}
		#endregion

		#region Public Members
		private int m_nDefaultHeight = 14;

		/// <summary>
		/// The parent ListView
		/// </summary>
		private ListView m_listView = null;

		/// <summary>
		/// The alignment for the text
		/// </summary>
		private System.Drawing.ContentAlignment m_DefaultTextAlign = ContentAlignment.MiddleLeft;
	

		#endregion

		#region Constructor and Destructor

		/// <summary>
		/// The ListView passed in is handed to every item added later; it is never changed
		/// afterwards.
		/// </summary>
		public ItemCollection(ListView listView)
		{
			m_listView = listView;
		}
		#endregion
	}
}
