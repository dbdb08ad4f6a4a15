/*
 * Keeps the ListViewSubItemControl objects that belong to one ListViewSubItem. Add and Insert
 * first store an item, then attach it to the owning sub item, which builds and places its control,
 * and subscribe to its update event; Remove detaches it and unsubscribes. Each change raises one
 * internal event carrying the item's index. Update notifications from items are passed on through
 * the collection's own update event.
 */
using System;
using System.Collections;
using System.Windows.Forms;


namespace ElroLor.TelnoTro
{
	public class SubItemControlCollection : System.Collections.CollectionBase
	{
		#region private constants

		/// <summary>
		/// The validation hooks compare against this exact type, so subclasses of
		/// ListViewSubItemControl are rejected as well.
		/// </summary>
		private const string	cListViewSubItemControl = "ElroLor.TelnoTro.ListViewSubItemControl";

		#endregion

		#region Public events

		protected internal event OnInternalSubItemInsert_EventHandler OnInternalSubItemControlInsert_Event;
		protected internal event OnInternalSubItemAdd_EventHandler OnInternalSubItemControlAdd_Event;
		protected internal event OnInternalSubItemRemove_EventHandler OnInternalSubItemControlRemove_Event;
		protected internal event OnInternalSubItemUpdatedValue_EventHandler OnInternalSubItemControlUpdatedValue_Event;

		#endregion

		#region private members

		private	ListViewSubItem					m_listViewSubItem;
		private HorizontalAlignment				m_DefaultTextAlign= System.Windows.Forms.HorizontalAlignment.Left;

		#endregion

		#region Constructors

		public SubItemControlCollection(ListViewSubItem listViewSubItem)
		{
			m_listViewSubItem = listViewSubItem;
		}
		#endregion

		#region Properties

		public System.Windows.Forms.HorizontalAlignment DefaultTextAlign
		{
			get
			{
				return m_DefaultTextAlign;
			}

			set
			{
				m_DefaultTextAlign = value;
			}
		}

		/// <summary>
		/// Returns an ListViewSubItemControl at a desired index in the SubItemControl collection.
		/// </summary>
		public ListViewSubItemControl this[int index] 
		{
			get 
			{
				return (ListViewSubItemControl)List[index];
			}
			set 
			{
				List[index] = value;
			}
		}
		#endregion

		#region Methods

		public int	Add(ListViewSubItemControl value)
		{
			int		nIndex = 0;
 
			// The item is stored before it is attached so that it already has a list position when
			// its control is built and placed, because Index looks the item up in the sub item's
			// SubItemControls.
			nIndex = List.Add(value);
			AddAfterAddInfo(value);

			// Notify the subitem panel that it needs to repaint.
			if(OnInternalSubItemControlAdd_Event!=null)
				OnInternalSubItemControlAdd_Event(nIndex);
        
			return(nIndex);
		}

		public int	Add(string str)
		{
			return(Add(str, null));
		}
		public int	Add(string str, object obj)
		{
			ListViewSubItemControl		myListViewSubItemControl = new ListViewSubItemControl();
			
			// Setting Text here builds no control yet, since the new item has no sub item and so
			// no list view; the control is built when AddAfterAddInfo sets listViewSubItem.
			myListViewSubItemControl.Text = str;
			myListViewSubItemControl.Tag = obj;
			
			return(Add(myListViewSubItemControl));

		}

		public void Insert(int index, ListViewSubItemControl value)
		{
			List.Insert(index, value);
			AddAfterAddInfo(value);

			// Notify the subitem panel that it needs to repaint.
			if(OnInternalSubItemControlInsert_Event!=null)
				OnInternalSubItemControlInsert_Event(index);
		}

		private void AddAfterAddInfo(ListViewSubItemControl value)
		{
			// Setting listViewSubItem removes the control from any previous parent and rebuilds it
			// when a list view can be reached through the new owner.
			value.listViewSubItem = m_listViewSubItem;
			value.OnInternalSubItemUpdatedValue_Event += new OnInternalSubItemUpdatedValue_EventHandler(OnInternalSubItemUpdatedValue);
		}

		public void Remove(ListViewSubItemControl value)
		{
			int	nIndex = -1;

			// Get the index
			nIndex = value.Index;

			if(List.IndexOf(value) < 0)
				throw new ArgumentException("value must be within this collection.", "value");

			List.Remove(value);

			// Call the implicit remove
			value.listViewSubItem = null;

			// A fresh delegate still unsubscribes, because delegates compare equal when target and
			// method match.
			value.OnInternalSubItemUpdatedValue_Event -= new OnInternalSubItemUpdatedValue_EventHandler(OnInternalSubItemUpdatedValue);

			// Notify the subitem panel that it needs to repaint.
			if(OnInternalSubItemControlRemove_Event!=null)
				OnInternalSubItemControlRemove_Event(nIndex);
		}

		public int IndexOf(ListViewSubItemControl value)
		{
			return(List.IndexOf(value));
		}

		public bool Contains(ListViewSubItemControl value)
		{
			return(List.Contains(value));
		}

		#endregion

		#region implemented abstract events

		protected override void OnInsert(int index, object value) 
		{
			// Only valid objects for insert are ListViewSubItemControl objects.
			if (value.GetType() != System.Type.GetType(cListViewSubItemControl))
				throw new ArgumentException("value must be of type ListViewSubItemControl.", "value");
		}

		protected override void OnRemove(int index, Object value) 
		{
			// Only valid objects for remove are ListViewSubItemControl objects.
			if (value.GetType() != System.Type.GetType(cListViewSubItemControl))
				throw new ArgumentException("value must be of type ListViewSubItemControl.", "value");
		}

		protected override void OnSet(int index, Object oldValue, Object newValue) 
		{
			// Only valid objects for set are ListViewSubItemControl objects.
			if (newValue.GetType() != System.Type.GetType(cListViewSubItemControl))
				throw new ArgumentException("newValue must be of type ListViewSubItemControl.", "newValue");
		}


		/// <summary>
		/// A null value fails at GetType with a NullReferenceException, not the ArgumentException
		/// below.
		/// </summary>
		protected override void OnValidate(Object value) 
		{
			// Only valid objects to validate are ListViewSubItemControl objects.
			if (value.GetType() != System.Type.GetType(cListViewSubItemControl))
				throw new ArgumentException("value must be of type ListViewSubItemControl.");
		}

		#endregion

		#region	private events

		/// <summary>
		/// Passes on the index the item reported through its own Index property.
		/// </summary>
		private void OnInternalSubItemUpdatedValue(int nIndex)
		{

			// Notify the subitem panel that it needs to repaint.
			if(OnInternalSubItemControlUpdatedValue_Event != null)
				OnInternalSubItemControlUpdatedValue_Event(nIndex);
		}

		#endregion
    
	}
}
