using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;


namespace ElroLor.TelnoTro
{
	/// <summary>
	/// This ListViewSubItem is a column of a ListViewItem.  Set the text information here,
	///		and width.
	/// </summary>
	public class ListViewSubItem
	{
		#region Delegates And EventHandlers

		/// <summary>
		/// UpdateText_delegate is used to call UpdateText in the main UI thread
		/// </summary>
		private delegate void UpdateText_Delegate (string strUpdatedText);

		/// <summary>
		/// Called when the ListViewSubItem has been updated
		/// </summary>
		protected internal event OnInternalSubItemUpdatedValue_EventHandler 
			OnInternalSubItemUpdatedValue_Event;

		/// <summary>
		/// Called after this ListViewSubItem has had a Control added to it.
		/// </summary>
		protected internal event OnInternalSubItemControlAdd_EventHandler 
			OnInternalSubItemControlAdd_Event;

		#endregion Delegates And EventHandlers

		/// <summary>
		/// This is the name of the ListViewSubItemPanel
		/// </summary>
		internal const string cListViewSubItemPanel = "ListViewSubItemPanel";

		#region Public Methods

		/// <summary>
		/// The text of the ListViewSubItem.  This creates a subItemControl that you
		///		can access directly.  Uses XML formatting.
		///		<code>
		///		HiHo.SpecialFont (12)<B>Hi</B></code>
		///		Creates a text cell that can be accessed using
		///		<code>
		///		Report.Items[0].SubItems[0].SubItemControls[0].FormatText</code>
		///		<code>
		///		Report.Items[0].SubItems[0].SubItemControls[1].FormatText</code>
		///		<code>											 Is
		///		<font color=Red><B>Report.Items[0].SubItems[0].SubItemControls[0].FormatText.SetFormatAsSpecialFont (12); 
		///		//Or...
		///		Report.Items[0].SubItems[0].SubItemControls[1].FormatText.ForeColor = Color.Red;</B></font></code>
		///		<code>											 and </code>
		///		<code>
		///						Report.Items[0].SubItems[0].SubItemControls[1].FormatText.SetBold (true);</code>
		///
		///		(Of course, the ListViewItem needs to be in a ListView)
		///		
		///		Note: instead of setting text "&", use "&amp;".
		/// </summary>
		public string Text
		{
			get 
			{
				string strReturn = "";
				// When controls exist, the text is rebuilt from them, so edits made straight on
				// the controls show up here.
				if (SubItemControls.Count > 0)
				{
					m_strText="";
					for (int i=0;i<SubItemControls.Count;i++)
						m_strText += ((ListViewSubItemControl)SubItemControls[i]).Text;
				}
				// The CDATA wrappers that UpdateText inserts around runs of spaces are stripped
				// here, so callers get plain text back.
				strReturn = m_strText.Replace("<text><![CDATA[","");
				strReturn = strReturn.Replace("]]></text>","");
				return strReturn;
			}
			set 
			{
				// The setter rebuilds every control from the cleaned string and then raises the
				// update event.
				m_strText = Parser.GoodString (value);
				UpdateText (m_strText);
				ValueWasUpdated ();
			}
		}

		/// <summary>
		/// Present for coder convenience.  Contains any string of text for the seller.
		/// 
		/// Uses.  Maybe for information like the Bid date or some such thing.
		/// </summary>
		public string Alt
		{
			get {return m_strAlt;}
			set {m_strAlt = value;}
		}


		/// <summary>
		/// Give a subItem an id.  Can be useful when you have a lot of stuff to parse through.
		/// </summary>
		public string id
		{
			get {return m_strID;}
			set {m_strID = value;}
		}

		/// <summary>
		/// Returns the bounds in client coordinates.  Where it really exists.  
		/// </summary>
		public Rectangle Bounds
		{
			get 
			{
				// Panel.Bounds is relative to the row panel; the row's X and the markers width are
				// added to turn it into list coordinates.
				Rectangle rResultBounds = Panel.Bounds;
				if (Panel.Parent != null)
					rResultBounds.X += Panel.Parent.Bounds.X;
				//Add in additional width for the markers
				if (listView != null)
					rResultBounds.X += listView.MarkersWidth;
				return rResultBounds;
			}
		}

		/// <summary>
		/// The width of the category.
		/// 
		/// If the ListViewSubItem is in a ListViewItem, which is in a List, set's the Width
		///		to be the width of the Column, overwriting any attempt you make at setting
		///		the Width.  
		///		
		/// In order to override this, call CanSetWidth and
		///		set it to true.  
		///		
		///		Note that the ListView may resize it
		///		
		/// Note: to get the width that the columns really are, call 
		///		<code>
		///		ListViewItem.listView.Columns[Index].Width
		///		</code>
		/// Where ListViewItem is the ListViewItem this ListViewSubItem is in, and the index
		///		is the ListViewSubItem's index in the collection.
		///		<code> 
		///		MyListView.Items[i].SubItems[j].listView.Columns[j].Width
		///		</code>
		/// </summary>
		public int Width
		{
			get 
			{
				return Panel.Width;
			}
			set 
			{
				int move = 0;
				// Set it to be >= 0.  Can't have a negative width.  :)
				value = Math.Max(value,0);
				// A positive move means the cell got narrower, so each later cell in the row
				// shifts left by that amount; e.g. going from 100 to 80 moves them 20 to the left.
				move = this.Width - value;

				if (this.listViewItem != null)
				{
					for (int i=this.Index+1;i<listViewItem.SubItems.Count;i++)
						if (listViewItem.SubItems[i].Panel != null)
							((Control)listViewItem.SubItems[i].Panel).Left -= move;
				}
				((Control)Panel).Width = value;

				CheckForDotDotDot ();
			}
		}

		/// <summary>
		/// The width of the subitem.  Sometimes there are controls in the subitem that
		///		goes off the width of the subitem.  This value returns the true width
		///		of the subitem, based upon the controls.
		/// </summary>
		public int TrueWidth
		{
			get 
			{
				// With no controls, or a last entry without a control, the true width is 0.
				if (SubItemControls.Count == 0 || SubItemControls[SubItemControls.Count-1].Control == null)
					return 0;
				// The last control is taken to be the rightmost one.
				return SubItemControls[SubItemControls.Count-1].Control.Right;
			}
		}

		/// <summary>
		/// The alignment of the text
		/// </summary>
		public HorizontalAlignment TextAlign
		{
			get {return m_TextAlign;}
			set 
			{
				m_TextAlign = value;
				ValueWasUpdated ();
			}
		}

		/// <summary>
		/// Returns the index of this ListViewSubItem
		/// </summary>
		public int Index
		{
			get
			{
				int nReturnIndex = -1;
				if (listViewItem != null)
					nReturnIndex  = listViewItem.SubItems.IndexOf (this);

				// I suppose this can happen.  It shouldn't.
				if (nReturnIndex < 0 && Panel != null && Panel.Parent != null)
					nReturnIndex = Panel.Parent.Controls.IndexOf (Panel);
				return nReturnIndex;
			}
		}

		/// <summary>
		/// User defined object.
		/// </summary>
		public object Tag
		{
			get {return m_TagObj;}
			set {m_TagObj = value;}
		}

		/// <summary>
		/// Background color for all of the ListViewSubItemControls (and the text).
		/// </summary>
		public Color BackColor
		{
			get {return m_BGColor;}
			set 
			{
				m_BGColor = value;
				for (int i=0;i<SubItemControls.Count;i++)
					SubItemControls[i].BackColor = m_BGColor;
				if (Panel != null)
					Panel.BackColor = m_BGColor;
			}
		}

		/// <summary>
		/// Foreground color for all of the ListViewSubItemControls (and the 
		///		text).
		/// </summary>
		public Color ForeColor
		{
			get {return m_FGColor;}
			set 
			{
				m_FGColor = value;
				for (int i=0;i<SubItemControls.Count;i++)
					SubItemControls[i].ForeColor = m_FGColor;
				if (Panel != null)
					Panel.ForeColor = m_FGColor;
			}
		}

		/// <summary>
		/// Get/Set the background image (for all of the subItemControls, and 
		///		the backdrop for the text).
		/// </summary>
		public Image BackgroundImage
		{
			get 
			{
				if (Panel != null)
					return Panel.BackgroundImage;
				return null;
			}
			set 
			{
				for (int i=0;i<this.SubItemControls.Count;i++)
					this.SubItemControls[i].BackgroundImage = value;
				if (Panel != null)
					Panel.BackgroundImage = value;
			}
		}

		/// <summary>
		/// Returns true if this ListViewSubItem will have it's background color changed
		///		when the ListViewItem is Selected.
		///		
		/// Is true by default
		/// </summary>
		public bool ShowSelect
		{
			get {return m_bShowSelect;}
			set {m_bShowSelect = value;}
		}

		/// <summary>
		/// This is the panel that holds all of the user created controls.  You are adding
		///		your controls to this panel.  
		/// </summary>
		public Panel Panel 
		{
			get {return m_Panel;}
		}

		/// <summary>
		/// The height of the subItem.
		/// </summary>
		public int Height
		{
			get 
			{
				return Panel.Height;
			}
			set 
			{
				// Make sure it's an OK height
				value = Math.Max(0,value);

				// Don't need to update anything if it's the same
				if (Panel.Height == value)
					return;

				Panel.Height = value;

				// Controls are kept lined up with the panel's bottom edge when the height changes.
				for (int i=0;i<SubItemControls.Count;i++)
					if (SubItemControls[i].Control != null)
						SubItemControls[i].Control.Location = new Point (SubItemControls[i].Control.Left,Panel.Bottom - SubItemControls[i].Control.Height);
			}
		}

		/// <summary>
		/// This is the colelction of subItemControls.  Your various ListViewSubItemControls
		///		are added to this collection.
		/// </summary>
		public SubItemControlCollection SubItemControls;

		/// <summary>
		/// The ListViewItem which contains this ListViewSubItem (if any).  When set, adds
		///		this ListViewSubItem to the ListViewItem.  
		/// </summary>
		public ListViewItem listViewItem
		{
			get {return m_listViewItem;}
			set 
			{
				int nIndex=0;
				// The cell leaves its old row's panel only when the row really changes; being set
				// to the same row again keeps the panel where it is.
				if (m_listViewItem == null || !m_listViewItem.Equals (value))
					RemoveSubItemFromListViewItem ();
				m_listViewItem = value;
				AddSubItemToTheListViewItem ();
			
				//Just be sure that all of the ListViewSubItemControls share the same ListViewSubItem
				for (int i=0;i<SubItemControls.Count;i++)
					SubItemControls[i].listViewSubItem = this;

				nIndex = Index;
				// Once the row is in a ListView that has a column at this index, the column width
				// wins over any width set earlier.
				if (listViewItem != null && listViewItem.listView != null && listViewItem.listView.Columns.Count > nIndex)
					Width = listViewItem.listView.Columns[nIndex].Width;
				// Otherwise, just be sure the width is at least the Length of the TextWidth
				else if (TrueWidth > Width)
					Width = TrueWidth;
			}
		}
		/// <summary>
		/// A convenience for accessing the ListView.
		/// </summary>
		public ListView listView 
		{
			get 
			{
				if (listViewItem != null)
					return listViewItem.listView;
				return null;
			}
		}
		#endregion

		#region Private Members
		
		/// <summary>
		/// Text of the subItem
		/// </summary>
		private string m_strText="";

		/// <summary>
		/// Alt tag of the subItem
		/// </summary>
		private string m_strAlt="";

		/// <summary>
		/// id of the subItem
		/// </summary>
		private string m_strID="";


		/// <summary>
		/// Whether or not to show the color changes for being selected
		/// </summary>
		private bool m_bShowSelect=true;

		/// <summary>
		/// Panel that holds all the controls
		/// </summary>
		private Panel m_Panel=null;

		/// <summary>
		/// The alignment of the text (default is Left)
		/// </summary>
		private HorizontalAlignment m_TextAlign = HorizontalAlignment.Left;

		/// <summary>
		/// The user tag
		/// </summary>
		private object m_TagObj=null;

		/// <summary>
		/// The color of the background of the sub items.
		/// </summary>
		private Color m_BGColor = Color.White;

		/// <summary>
		/// The color of the forground of the sub items.
		/// </summary>
		private Color m_FGColor = Color.Black;

		/// <summary>
		/// This label is set when the ...  is not shown
		/// </summary>
		private Label m_DotDotDotLabel = new Label ();

		/// <summary>
		/// The ListViewItem which contains this ListViewSubItem (if any)
		/// </summary>
		private ListViewItem m_listViewItem=null;

		#endregion


		#region Misc Methods
		/// <summary>
		/// Returns a clone of this ListViewSubItem.  Which is currently broke 
		///		(it doesn't do all of the deep cloning of each subItemControl).
		/// </summary>
		/// <returns></returns>
		public ListViewSubItem Clone ()
		{
			ListViewSubItem newCopy = new ListViewSubItem ();
			newCopy.BackColor = BackColor;
			newCopy.ForeColor = ForeColor;
			newCopy.Tag = Tag;
			newCopy.TextAlign = this.TextAlign;
			newCopy.Width = this.Width;
			newCopy.ShowSelect = ShowSelect;
			newCopy.Alt = Alt;
			newCopy.BackgroundImage = BackgroundImage;

			//Add each subItemControl to the new one
			for (int i=0;i<SubItemControls.Count;i++)
				newCopy.SubItemControls.Add (SubItemControls[i].Text);

			return newCopy;
		}

		/// <summary>
		/// This removes the ListViewSubItem from the current ListViewItem.
		/// </summary>
		private void RemoveSubItemFromListViewItem ()
		{
			int nIndex=0;
			// The cell only leaves a panel it is actually in; the later cells then close the gap
			// it leaves.
			if (Panel.Parent != null && listView != null && listViewItem != null)
			{
				nIndex = Index;
				listViewItem.Panel.Controls.Remove (Panel);
				SetSubItemsLocation (nIndex);
			}
		}

		/// <summary>
		/// This Method adds the subItem into the specified ListViewItem, and calls 
		///		ThisValueUpdated if it can (when the ListViewItem has been added
		///		to the ListView).
		/// </summary>
		private void AddSubItemToTheListViewItem ()
		{
			int nIndex=0;
			// The cell panel is only added once, when it has no parent and the row is already in a
			// ListView; it is placed at its index so the panel's z-order follows the SubItems
			// order.
			if (Panel.Parent == null && listView != null && listViewItem != null)
			{
				nIndex = Index;
				listView.AddControl (listViewItem.Panel, Panel);
				listViewItem.Panel.Controls.SetChildIndex (Panel, nIndex);
				// A newly placed cell takes the row height.
				Height = listViewItem.Height;
				SetSubItemsLocation (nIndex);
			}
		}


		/// <summary>
		/// This method sets the Locations (Left only) of the subItems which
		///		come after the specified subItem.  This function is called when
		///		a new subItem has been added, or when a subItem has been removed.
		/// </summary>
		/// <param name="nIndex"></param>
		private void SetSubItemsLocation (int nIndex)
		{
			int nLeft = 0;
			
			if (listViewItem == null)
				return;

			// Loop through each following subItem
			for (int j=nIndex;j<listViewItem.SubItems.Count;j++)
			{
				//Figure out how far from the left we should be
				for (int i=j-1;i>=0;i--)
				{
					if (listViewItem.SubItems[i].Panel.Parent != null)
					{
						nLeft = listViewItem.SubItems[i].Panel.Right;
						break;
					}
				}

				// Now, move the control
				listViewItem.SubItems[j].Panel.Left = nLeft;
			}
		}

		/// <summary>
		/// Update the Text
		/// </summary>
		/// <param name="strUpdatedText"></param>
		private void UpdateText (string strUpdatedText)
		{
			#region Multi-Threading Minor Pain
			// Make sure we're not a multi-threading problem
			if (Panel.InvokeRequired)
			{
				UpdateText_Delegate MyDelegate = new UpdateText_Delegate (UpdateText);

				Panel.Invoke (MyDelegate, new object [] {strUpdatedText});
				// HOW to shut down this multi threaded beast!
				return;
			} // end if this is a multi-threaded problem
			#endregion

			string[] strParsed;
			XmlNode iterNode = null;
			XmlDocument myXmlDocumentObj=null;
			int nImAt=0;
			int nLeftTags=0;
			int nTagCharInARow=0;
			int nIndex=0;

			//clear out any existing controls
			SubItemControls.Clear ();
			// Incase this is an update.
			Panel.Controls.Clear ();

			// Null or empty text leaves the cell with no controls at all.
			if (strUpdatedText == null || strUpdatedText.Length == 0)
				return;

			myXmlDocumentObj = new XmlDocument();
			// With no resolver, the XML parser never loads external resources while reading the
			// cell text.
			myXmlDocumentObj.XmlResolver = null;

			// No tags were found.  Create one!
			if (strUpdatedText.IndexOf (" ") >= 0)
			{
				//Break up the text into words, and figure out where to put the <text> tags in there
				strParsed = strUpdatedText.Split (' ');
				nImAt=0;
				nLeftTags=0;
				nTagCharInARow=0;

				// Accomodate how split seems to work
				for (int j=0;j<strParsed.Length;j++)
				{
					// A --. will be seperated into --. and ''.  So, we want to record
					//		how many ''s there were
					if (strParsed [j] == "")
					{
						// Split turns each extra space into an empty entry, so this counts how
						// many spaces are in a row.
						nTagCharInARow ++;
					}
					else //we gots something
					{
						// check to see if we need to add the <text> stuff
						if (nTagCharInARow > 0 && nLeftTags == 0)
						{
							if (nImAt-nTagCharInARow>0)
								nTagCharInARow++;
							strUpdatedText = strUpdatedText.Insert (nImAt,"]]></text>");
							strUpdatedText = strUpdatedText.Insert (nImAt-nTagCharInARow,"<text><![CDATA[");
							// Both inserted markers together are 25 characters long, so the scan
							// position moves past them.
							nImAt += 25; //add the length of out tags.  It is okay if this is wrong
						}

						// Check for the "&" problem, which arises from some attempt to use the &amp;
						if (nLeftTags == 0 && strParsed [j].IndexOf ("&") >= 0)
						{
							string strTemp = strParsed[j];
							strUpdatedText = strUpdatedText.Remove  (nImAt,strParsed[j].Length);
							strUpdatedText = strUpdatedText.Insert (nImAt,strTemp);
							nImAt += MathCalcs.Delta (strParsed[j].Length,strTemp.Length);
						}
						// This basically checks for a tag
						nLeftTags += strParsed[j].Split ('<').Length -1;//++;
						nLeftTags -= strParsed[j].Split ('>').Length -1;//--;
						//Reset us back to finding non-extra spaces
						nTagCharInARow =0;
					} 
					// Plus one for the space that Split removed.
					nImAt+=strParsed[j].Length+1;
				}
			} // end if spaces were found

			// Just be sure
			if (nTagCharInARow > 0 && strUpdatedText.Length-nTagCharInARow > 0)
			{
				strUpdatedText = strUpdatedText.Insert (strUpdatedText.Length-nTagCharInARow,"<text><![CDATA[");
				strUpdatedText += "]]></text>";
			}

			// Make sure the ""<Top>...</Top>"" tags are before and after.
			try
			{
				// Wrapping the text in a Top element lets text made of several sibling elements or
				// plain text still load as one document.
				myXmlDocumentObj.LoadXml("<Top>"+strUpdatedText+"</Top>");
			}
			catch (System.Exception ex)
			{
				// The text that would not load is put into the message to help track down bad cell
				// text.
				System.Exception throwEx = new Exception ("Had a problem loading the xml '" + strUpdatedText + "'. \r\n\r\nMore"
					+ " Information: \r\n\r\n" + ex.ToString ());
				throw throwEx;
			}

			// Loop and create all the store the information

			// the first child is the <Top> node, we need it's first child to get going
			iterNode = myXmlDocumentObj.FirstChild;
			if (iterNode == null)
				return;
			iterNode = iterNode.FirstChild; // Grab the first node now

			// Loop through all of the nodes and add their xml to our collection
			while (iterNode != null)
			{
				// Each top-level node, text or element, becomes its own subitem control, kept in
				// document order.
				SubItemControls.Add (iterNode.OuterXml);
				iterNode = iterNode.NextSibling;
			}

			// The width will not get set unless we do this here (where the Index is valid)
			nIndex = Index;
			// The width is set only after the controls exist, so TrueWidth can measure them.
			if (this.listViewItem != null && this.listViewItem.listView != null 
				&& this.listViewItem.listView.Columns.Count > nIndex)
				this.Width = listViewItem.listView.Columns[nIndex].Width;
			else
				this.Width = TrueWidth;

			// This actually sets the back colors of the Panel and Controls
			BackColor = BackColor;

			//4-7-2006 Added in
			if (listViewItem != null && listViewItem.Selected == true)
				this.SetAsSelected (true);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Checks to see if the subItem is too wide to be displayed, in which case
		///		the ... is put in the appropriate place, and all of the controls too
		///		far to the right are hidden.
		/// 		
		/// Can't just call this, because there has to be at least one control in the
		///		subItem, and the width of the subItem has to already be set.
		/// </summary>
		internal void CheckForDotDotDot ()
		{
			int nRight =0;

			if (Panel == null || Panel.Controls.Count == 0)
				return;

			// get teh right hand side of the one of __ x ___ ... boxed beast
			nRight = Panel.Controls[Panel.Controls.Count-1].Right;

			// When the last control runs past the cell width, the "..." label is laid over the
			// right edge; otherwise it is taken off.
			if (nRight > Width)
			{
				if (m_DotDotDotLabel.Parent == null)
				{
					// Make it the full height
					m_DotDotDotLabel.Height = Panel.Height;
					// The label is added only once; after that it is just moved and brought to the
					// front.
					if (listView != null)
						listView.AddControl (Panel, m_DotDotDotLabel);
					else
						Panel.Controls.Add (m_DotDotDotLabel);
				}

				m_DotDotDotLabel.Location = new Point (Width - m_DotDotDotLabel.Width,0);
				m_DotDotDotLabel.BringToFront ();
			}
			else if (m_DotDotDotLabel.Parent != null)
				Panel.Controls.Remove (m_DotDotDotLabel);
		}

		/// <summary>
		/// A convenience for background/foreground color (of the text) changes for being
		///		selected.
		/// </summary>
		/// <param name="Selected"></param>
		public void SetAsSelected (bool Selected)
		{
			System.Drawing.Color convFore=Color.Black;
			System.Drawing.Color convBack = Color.White;
			System.Drawing.Font convFont=null;

			// This needs the cell to be in a row; listViewItem is used without a null check.
			if (Selected == true)
				convBack = listViewItem.DefaultSelectedColor;
			else
				convBack = listViewItem.DefaultBackColor;

			// Set the background (changes the subItemControls and the panel)
			this.BackColor = convBack;

			// Loop through setting the state of all of the controls
			for (int j=0;j<this.SubItemControls.Count;j++)
			{
				if (Selected == true)
				{
					// Each control takes the selected or normal colors and font from its own
					// style, overriding the cell color set above.
					convFore = SubItemControls[j].Style.SelectedForeColor;
					convBack = SubItemControls[j].Style.SelectedBackColor;
					convFont = SubItemControls[j].Style.SelectedFont;
				}
				else
				{
					convFore = SubItemControls[j].Style.ForeColor;
					convBack = SubItemControls[j].Style.BackColor;
					convFont = SubItemControls[j].Style.Font;
				}				
				SubItemControls[j].BackColor = convBack;
				SubItemControls[j].ForeColor = convFore;
				SubItemControls[j].Font = convFont;
			}

			// Also try to set the Panel's background
			if (Panel != null)
				Panel.BackColor = convBack;

			ValueWasUpdated ();
		}

		/// <summary>
		/// Sets the Width equal to the width of the last Control in the Panel
		/// </summary>
		public void SetWidthEqualToText ()
		{
			int nLastCntrolIndex = 0;

			// In this case, has not effect
			if (Panel == null || Panel.Controls.Count == 0)
				return;

			nLastCntrolIndex = Panel.Controls.Count-1;

			// Set the width
			this.Width = Panel.Controls[nLastCntrolIndex].Left + Panel.Controls[nLastCntrolIndex].Width;
		}
		#endregion

		#region Events and Event Handlers

		/// <summary>
		/// This method gets called when the ListViewSubItem  gets updated, and then
		///		notifies ListViewItem's ListView.
		/// </summary>
		private void ValueWasUpdated ()
		{
			// The "..." marker is checked before the row is told about any change.
			CheckForDotDotDot ();
			if (OnInternalSubItemUpdatedValue_Event != null)
				OnInternalSubItemUpdatedValue_Event (Index);
		}

		/// <summary>
		/// If the ListViewSubItem has an event hooked into it, this gets called when the SubItemControl
		///		is added.
		/// </summary>
		/// <param name="nControlIndex"></param>
		private void OnInternalSubItemControlAdd (int nControlIndex)
		{
			if (OnInternalSubItemControlAdd_Event != null)
				this.OnInternalSubItemControlAdd_Event ((ListViewSubItemControl)
					SubItemControls[nControlIndex]);
		}
		
		#endregion
		#region Constructor and Destructor
		/// <summary>
		/// Creates a new ListViewSubItem
		/// </summary>
		public ListViewSubItem ()
		{
			m_Panel = new Panel ();
			m_Panel.Name = cListViewSubItemPanel;
			// Setting the width now also runs the "..." check on the empty panel, before any
			// controls exist.
			Width = 0; // This will resize us completely

			m_DotDotDotLabel.Width = 14;
			m_DotDotDotLabel.Text = "...";
			// The label is 14 wide and anchored right, so it stays at the cell's right edge when
			// the panel is resized.
			m_DotDotDotLabel.Font = new Font ("Verdana", 6.25f);
			m_DotDotDotLabel.TextAlign = ContentAlignment.BottomLeft;
			m_DotDotDotLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;


			// The control collection is made after Width is set, so the setter must not touch
			// SubItemControls.
			SubItemControls = new SubItemControlCollection (this);
			SubItemControls.OnInternalSubItemControlAdd_Event += 
				new OnInternalSubItemAdd_EventHandler (OnInternalSubItemControlAdd);
		}
		#endregion
	}
}
