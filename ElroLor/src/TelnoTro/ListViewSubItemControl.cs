using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ElroLor.TelnoTro
{
	/// <summary>
	/// Summary description for ListViewSubItemControl.
	/// </summary>
	public class ListViewSubItemControl
	{
		#region private members

		private string					m_strText;
		private string					m_strType;
		private string					m_strAlt;
		private string					m_strID;
		private int						m_nWidth;
		private int						m_nHeight;
		private bool					m_bShowSelect;
		private StyleStruct				m_StyleStruct;
		private object					m_TagObj;
		private Control					m_ElementControl;
		private ListViewSubItem			m_listViewSubItem;
		private StyleStruct				m_DefaultStyle;

		#endregion

		#region Public events

		protected internal event OnInternalSubItemUpdatedValue_EventHandler OnInternalSubItemUpdatedValue_Event;

		#endregion

		#region public properties

		public string Text
		{
			get{return m_strText;}
			set
			{
				m_strText = Parser.GoodString(value);
				UpdateControl();
			}
		}
		
		public string Type
		{
			get{return m_strType;}
			set{m_strType = value;}
		}

		public string Alt
		{
			get{return m_strAlt;}
			set{m_strAlt = value;}
		}

		public StyleStruct Style
		{
			get{return m_StyleStruct;}
			set
			{
				m_StyleStruct = value;
				ValueWasUpdated();
			}
		}

		public string id
		{
			get{return m_strID;}
			set{m_strID = value;}
		}

		public int Width
		{
			get
			{
				// When a control exists, its live width wins over the stored value, and the stored
				// value is refreshed from it.
				if(Control == null)
					return m_nWidth;
				else
				{
					m_nWidth = Control.Width;
					return m_nWidth;
				}
			}
			set
			{
				m_nWidth = value;
				if(Control != null)
					Control.Width = value;
			}
		}

		public int Height
		{
			get{return m_nHeight;}
			set
			{
				// Negative heights are stored as zero.
				if(value < 0)
					value = 0;
				m_nHeight = value;
				ValueWasUpdated();
			}
		}

		public int Index
		{
			get
			{
				int index = -1;
				if(listViewSubItem != null)
					index = listViewSubItem.SubItemControls.IndexOf(this);
				// If this item is not in its owner's collection, this falls back to the control's
				// position among its parent's children, and otherwise gives -1.
				if(index < 0 && Control != null && Control.Parent != null)
					index = Control.Parent.Controls.IndexOf(Control);
				return index;
			}
		}

		public object Tag
		{
			get{return(m_TagObj);}
			set {m_TagObj = value;}
		}
		public Color ForeColor
		{
			get
			{
				if(Control != null)
					return(Control.ForeColor);
				else
					return(Color.Black);
			}
			set
			{
				// ComboBox colours are left alone when set through this property.
				if(Control != null && !(Control is System.Windows.Forms.ComboBox))
					Control.ForeColor = value;
			}
		}
		public Color BackColor
		{
			get
			{
				if(Control != null)
					return(Control.BackColor);
				else
					return(Color.White);
			}
			set
			{
				if(Control != null && !(Control is System.Windows.Forms.ComboBox))
					Control.BackColor = value;
			}
		}
		public Image BackgroundImage
		{
			get
			{
				if(Control != null)
					return(Control.BackgroundImage);
				else
					return(null);
			}
			set
			{
				if(Control != null)
					Control.BackgroundImage = value;
			}
		}
		public Font Font
		{
			get
			{
				if(Control != null)
					return(Control.Font);
				else
					return(null);
			}
			set
			{
				if(Control != null)
					Control.Font = value;
			}
		}

		/// <summary>
		/// This is true when the item in the subitem control should show selected, false otherwise.
		/// </summary>
		public bool ShowSelect
		{
			get{return(m_bShowSelect);}
			set{m_bShowSelect = value;}
		}

		/// <summary>
		/// This returns the control that is used to draw this element.
		/// </summary>
		public Control Control
		{
			get{return(m_ElementControl);}
		}
		/// <summary>
		/// This returns the Bounds of the element within this subitem control.  
		/// </summary>
		public Rectangle Bounds
		{
			get
			{
				// This throws when no control has been built, for example after UpdateControl
				// returned early.
				Rectangle	elementBounds = Control.Bounds;
                
				// Everything is relative to the sub item panel left border though.
				// So we need to find the sub item elements bounds relative to the Sub Items Panel Left border.
				// Control.Bounds give the bounds relative to the immediate parent (the sub item panel in this case).
				// So we need to take into account the panels left position.
				// We use this panels left position that gets added to the Control.Bounds value in the X member.
				if(Control.Parent != null)
					elementBounds.X += Control.Parent.Bounds.X;
                
				// Then we also need to take into account the list view left marker width because that effects the bounds 
				// as well.
				if(listView != null)
					elementBounds.X += listView.MarkersWidth;
                
                
				return(elementBounds);
			}
		}
		public ListViewSubItem listViewSubItem
		{
			get{return(m_listViewSubItem);}
			set
			{
				// Check wether or not we are moving this SubItemControl to a new SubItem.
				if(m_listViewSubItem == null || !m_listViewSubItem.Equals(value))
					// Remove the old control and then add another one after we get all the other variables set.
					// This will allow us to insert an item at a certain index with no problems.
					RemoveControl();

				m_listViewSubItem = value;

				if(listView != null)
				{
					UpdateControl();
					if(Control != null)
					{
                        try
                        {
                            // Any exception from setting AllowDrop is swallowed, so the control is
                            // still kept.
                            Control.AllowDrop = ((Control)listView).AllowDrop;
                        }
                        catch(Exception)
                        {
                            //some controls cannot do this!!
                        }
					}
				}

			}
		}

		#endregion

		#region private functions

		private void RemoveControl()
		{
			if(Control != null && Control.Parent != null)
				Control.Parent.Controls.Remove(Control);

		}

		private void RemoveControlFromSubItem()
		{
			int	nControlIndex = 0;
			if(Control != null &&  Control.Parent != null && listView!=null)
			{
				// Get current control index in the collection.
				nControlIndex = Index;
				// Remove the control from the sub item panel.
				listViewSubItem.Panel.Controls.Remove(Control);

				// Now set all the control positions again to position this control correctly and 
				// any other controls up again.
				SetControlsLocations(nControlIndex);
			}
		}

		private void AddControlToSubItem()
		{
			int	nControlIndex = 0;
			try
			{
				if(Control != null &&  Control.Parent == null && listView != null)
				{
					listView.AddControl(listViewSubItem.Panel, Control);

					// Get current control index in the collection since we are not sure if it has been inserted or added.
					nControlIndex = Index;
					// The control is moved to the same child index as the element's index in the
					// collection, so panel order follows collection order, which
					// SetCommonControlProperties relies on.
					listViewSubItem.Panel.Controls.SetChildIndex(Control, nControlIndex);
				
					// Now set all the control positions again to position this control correctly and 
					// any other controls up again.
					SetControlsLocations(nControlIndex);
				}
			}
			catch(Exception e)
			{
				Globals.ShowError(e, "AddControlToSubItem");
			}
		}

		private	void	SetControlsLocations(int nIndex)
		{
			int nLeft = 0;
			// Make sure we have a panel control already.
			if(listViewSubItem == null)
				return;

			// Each attached control is placed at the Right of the nearest earlier attached
			// control. For example, if the element at index 1 has no parent, index 2 starts at the
			// Right of index 0, and at 0 when nothing earlier is attached.
			for(int i = nIndex; i < listViewSubItem.SubItemControls.Count; i++)
			{
				if(listViewSubItem.SubItemControls[i].Control != null && listViewSubItem.SubItemControls[i].Control.Parent != null)
				{
					for(int j = i - 1; j >= 0; j--)
					{
						if(listViewSubItem.SubItemControls[j].Control != null && listViewSubItem.SubItemControls[j].Control.Parent != null)
						{
							nLeft = listViewSubItem.SubItemControls[j].Control.Right;
							break;
						}
					}
					listViewSubItem.SubItemControls[i].Control.Left=nLeft;
				}
			}
		}

		public		ListViewItem	listViewItem
		{
			get
			{
				if(listViewSubItem != null)
					return(listViewSubItem.listViewItem);
				else
					return(null);
			}
		}

		public		ListView	listView
		{
			get
			{
				if(listViewItem != null)
					return(listViewItem.listView);
				else
					return(null);
			}
		}

		private void	ValueWasUpdated()
		{
			if(OnInternalSubItemUpdatedValue_Event != null)
				OnInternalSubItemUpdatedValue_Event(Index);
		}
		#endregion

		#region private functions

		/// <summary>
		/// Reapplies all info that is passed into this object in Text to the control member of this class.
		/// </summary>
		/// <returns></returns>
		private	bool	UpdateControl()
		{
			XmlNode			xmlNode = null;
			string			strType = "";
			XmlDocument			xmlDoc = null;
			// The markup in Text has a single root element: text/font, img, select, or anything
			// else, which is then shown as plain text.
			XmlAttributeCollection	xmlAttributes = null;
			IMGStruct		myIMGStruct= new IMGStruct();
			string			strXML="";
			string			strInnerText = null;
			Image			myIMG = null;

			// Cannot be cleared in the RemoveControl()!!!!  This is somehow called in the
			//  UpdateControl function and we would loose the Index of the control and it
			//  would not get moved to the correct index when it gets added.
			myIMG = this.BackgroundImage;
			// Colour and background image are read from the old control before it is dropped, and
			// are copied onto the new one after parsing.
			Color	myBackColor = this.BackColor;
			
			// Remove the previous item.
			RemoveControl();

			// Cleared before parsing, so on any early return or exception below the element has no
			// control and Control-based properties fall back to their defaults.
			m_ElementControl = null;

			// Make sure we passed in a valid ListView!!!  We cannot do anything without one.
			if(listView == null)
				return(false);

			// Allocate the XML document for parsing.
			strXML = Text;
			xmlDoc = new XmlDocument();
			
			// In case we did not pass in xml element tags in the Text.  This can
			//  happen since the '<' and '>' symbols are special characters in XML.
			// You have to export the "XML special characters" first to use them.
			if(!strXML.StartsWith("<text><![CDATA[ "))
				strXML = strXML.Replace("<text><![CDATA[ ", " ").Replace(" ]]></text>", " ");
			//Put a dummy element tag around it.
			xmlDoc.LoadXml("<Top>" + strXML + "</Top>");

			// Get the first child (our Top element).
			xmlNode = xmlDoc.FirstChild;

			// Make sure we have a <Top> element for our document to parse.
			if(xmlNode == null || xmlNode.FirstChild == null)
				return(false);

			// Get our real first XML element
			xmlNode = xmlNode.FirstChild;

			// Make sure we only have one element.
			if(xmlNode.NextSibling != null)
				throw new Exception("The passed in expression '" + strXML + "' contained to many elements for one control.");
     
			// Get Elements attributes
			xmlAttributes = xmlNode.Attributes;
			if(xmlAttributes != null)
			{
				for(int i = 0; i < xmlAttributes.Count; i++)
				{
					XmlNode curAttr = xmlAttributes[i];
					switch(curAttr.Name.ToLower())
					{
						case "alt":
							Alt = XmlHelper.RevertXmlSafeStr(curAttr.Value);
							break;
						case "id":
							id = curAttr.Value;
							break;
						case "type":
							Type = curAttr.Value;
							break;
					}
				}
			}

			// Get what the first tag was the .Name.
			strType = xmlNode.Name.ToLower();

			// Proccess the requested tag in our specialized manner.
			switch(strType)
			{
				case "font":
				case "text":	// Text or Label.
				
						// Make sure we know which listview we are using to find the style so we can get the proper colors.
						
						// Lets get the Styles
						if(listView != null)
							Style = this.listView.FindStyle(xmlNode);
						else
							Style = m_DefaultStyle;

						// We might of only put an element tag in the text so, just fill strValue with a 
						// space if it has no value.
						if(xmlNode.FirstChild != null)
							strInnerText = xmlNode.FirstChild.InnerText;
						else
							strInnerText = " ";

						strInnerText = XmlHelper.RevertXmlSafeStr(strInnerText);

						// Pass on this text to our AddText method.
						if(!AddText(strInnerText))
							throw new Exception("Had a problem parsing the innertext '" + strInnerText + "' of type font.");

						break;
				case "img":	// Image.

						// Find our IMG tag
						if(FindIMG(xmlNode, ref myIMGStruct))
						{
							// Lets put it in!!!
							AddImage(myIMGStruct.IMG);
						}
						break;
				case "select":
						// Add a drop list.
						if(!AddComboBox(xmlNode))
							throw new Exception("Had a problem parsing the xml '" + xmlNode.OuterXml + "' of type select.");
						break;
				default:
					
						// The default case rebuilds the label from the whole Text string, not from
						// the parsed node.
						Style = m_DefaultStyle;	
						
						// Get the text pure text without any element tags.
						strInnerText = XmlHelper.RevertXmlSafeStr(Text);

						// We are just a pure text, label control.
						if(!AddText(strInnerText))
							throw new Exception("Had a problem parsing the text '" + strInnerText + "'.");
						break;
			}

			// Now put all the common control properties in this control like Font, Fore color, Back color.
		
			this.BackgroundImage = myIMG;
			this.BackColor = myBackColor;
			
			//put the control onto the collection here.
			AddControlToSubItem();

			// Now set the proper common attributes.
			SetCommonControlProperties();

			ValueWasUpdated();

			return true;
		}

		private	bool	AddText(string strText)
		{
			int				w = 0, h = 0;
			Graphics		g = null;
			string			strSpace = "";

			m_ElementControl = new Label();
			((System.Windows.Forms.Label)m_ElementControl).Text = "";

			if(strText == null || strText.Length <= 0)
				return true;

			Label	theLabel = (Label)m_ElementControl;

			// Do a string fix for ampersands.
			// If you don't replace it with two ampersands then
			// ListViewSubItemControl only shows one ampersand.
			// Windows Forms always treats one ampersand as a hot key
			// and displays nothing.
			strText = strText.Replace("&", "&&");
			
			//See what the label says.
			theLabel.Font = Style.Font;
			theLabel.ForeColor = Style.ForeColor;
			theLabel.BackColor = Style.BackColor;
			theLabel.Cursor = this.Style.Cursor;
			theLabel.Name = "myNewLabel";
			theLabel.Text = strText;
			theLabel.TextAlign = ContentAlignment.MiddleLeft;

			// Measure with the spaces replaced so that they get counted in the width.
			strSpace = strText.Replace(" ", "!");

			try
			{
				// Dynamically "Grow" its width to the text length. 
				g = theLabel.CreateGraphics();
				
				w = ((int)(g.MeasureString(strSpace, theLabel.Font).Width) + 2);
				
				h = ((int)(g.MeasureString(strSpace, theLabel.Font).Height) ) ;

				//Set the labels size now
				theLabel.Size = new Size(w, h) ;
              
				g.Dispose();
			}
			catch
			{
				//This happens with a control that returns the control like an image or a combo box
				if(m_ElementControl != null)
					h = m_ElementControl.Height;
				else
					h = theLabel.Height;
				// The fallback width is 12 pixels per character, so a 10-character string gets 120
				// pixels.
				theLabel.Size = new Size(strText.Length * 12, h) ; //assume 12 pixels is ave. char width
			}

			return(true);
		}

		private	bool	AddImage(Image IMG)
		{
			int				py = 0;
			PictureBox	myNewPictureBox = null;

			m_ElementControl = new PictureBox();
			myNewPictureBox = (PictureBox)m_ElementControl;
			
			myNewPictureBox.Location = new System.Drawing.Point(py, 0);
			myNewPictureBox.Name = "myNewPicBox";
			myNewPictureBox.Image = IMG;
			if(myNewPictureBox.Image != null)
				myNewPictureBox.Size = new Size(myNewPictureBox.Image.Width, myNewPictureBox.Image.Height);
			else
				myNewPictureBox.Size = new Size(0, 0);

			return(true);
		}

		private	bool	AddComboBox(XmlNode xmlNode)
		{
			string			strElementName = "";
			string			strText = "";
			string			strMaxStrWidth = "";
			string[]		strOptionValues;
			XmlNode			xmlOptNode;
			XmlNode			xmlOption = null;

			m_ElementControl = new ComboBox();

			xmlOption = xmlNode.FirstChild;

			// The values array is indexed by child node position, including non-option children,
			// so its slots line up with child nodes and not with combo items.
			strOptionValues = new string[xmlNode.ChildNodes.Count];

			int i = 0;
			while(xmlOption != null)
			{
				strElementName = xmlOption.Name;
				if(strElementName.ToLower() == "option")
				{
					strText = "";
					if(xmlOption.FirstChild != null)
						strText = XmlHelper.RevertXmlSafeStr(xmlOption.FirstChild.InnerText);
					((ComboBox)Control).Items.Add(strText);

					XmlAttributeCollection xmlAttr = xmlOption.Attributes;
					for(int j = 0; j < xmlAttr.Count; j++)
					{
						xmlOptNode = xmlAttr[j];
						if(xmlOptNode.Name.ToLower() == "selected")
							((ComboBox)Control).Text=strText;
						else if(xmlOptNode.Name.ToLower() == "value")
							strOptionValues[i] = xmlOptNode.Value;
					}
					// The widest option is picked by character count, not by measured pixel width.
					if(strMaxStrWidth.Length < strText.Length)
						strMaxStrWidth = strText;
				}
				xmlOption = xmlOption.NextSibling;
				i++;
			}
			((ComboBox)Control).DropDownStyle = ComboBoxStyle.DropDownList;
			((ComboBox)Control).Name = "newComboBox";;
			((ComboBox)Control).Tag = strOptionValues;
			Graphics g = Control.CreateGraphics();
			// We need to add 35 to the width.  For some reason it is not wide enough.
			// Possibly because having a neverending dropdown list.
			Control.Size = new Size((int)(g.MeasureString(strMaxStrWidth, Control.Font).Width + 35), Control.Height);
			g.Dispose();
			return(true);
		}

		private		void	SetCommonControlProperties()
		{
			int	nIndex = Index;
			int nLeft = 0;

			if(Control == null)
				return;

			// Set up the default cusror
			if(Style.Cursor != null)
				Control.Cursor = Style.Cursor;
			else
				Control.Cursor = Cursors.Default;

			// Adjust all the control locations of the control we are on and all other
			// controls after this control.
			if(listViewSubItem != null)
			{
				for(int i = nIndex; i < listViewSubItem.SubItemControls.Count; i++)
                { 
					if(listViewSubItem.SubItemControls[i].Control != null)
					{
						// This reads the panel's child list by the collection index, so it assumes
						// both lists have the same order.
						if(i > 0)
							nLeft = listViewSubItem.Panel.Controls[i - 1].Right;
						listViewSubItem.SubItemControls[i].Control.Left=nLeft;
					}
				}
			}
		}

		private		bool		FindIMG(XmlNode xmlNode, ref IMGStruct myIMGStruct)
		{
			string	strImageName = "";
			bool	bFound = false;

			// Clear it up just in case.
			myIMGStruct.Clear();
			
			// We cannot know about the images that are being passed in if we don't have a listview we were
			// initialized with, so abort if we don't have one
			if(listView == null)
				return(false);

			// Get Elements attributes
			XmlAttributeCollection xmlAttributes = xmlNode.Attributes;
			for(int i = 0; xmlAttributes != null && i < xmlAttributes.Count; i++)
			{
				XmlNode curAttr = xmlAttributes[i];

				if(curAttr.Name.ToLower() == "name")
				{
					strImageName = curAttr.Value;
					// A name that cannot be found throws. An img tag with no name attribute
					// returns false, and no control is built.
					if(!listView.LookupIMG(strImageName, ref myIMGStruct))
						throw new Exception("Could not find image '" + strImageName + "'.");
					bFound = true;
				}
			}

			return(bFound);
		}

		#endregion

	}
}
