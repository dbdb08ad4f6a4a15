/*
 * A details window for one function. LoadFunction stores the function and builds a single
 * list-view row holding the return type, "=", and a declaration whose parts are font-tagged with
 * ids. It then fills the rich text box with a formatted summary via ShowFunctionDescription.
 * Clicking a tagged part looks its id up in the stored function and shows the matching text below.
 * The summary is first written with literal <b> and <i> markers, which BoldText and ItalicText
 * turn into styled runs. Gray panels drag-move and drag-resize the form, sharing one flag and one
 * pair of press coordinates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ElroLor.TelnoTro;
using ElroLortyles;

namespace WebAutomationReferences
{
	/// <summary>
	/// DocumentView shows the details of a function:
	/// its declaration in a table, and a formatted description
	/// of the function and its parameters below it.
	/// </summary>
	public class DocumentView : System.Windows.Forms.Form
	{
		#region Private Fields
		#region Fields
		#region Fields Declarations
		private System.Windows.Forms.Panel pnlResize;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Panel panel6;
		private System.Windows.Forms.Panel panel8;
		private System.Windows.Forms.Panel pnlBottomArea;
		private System.Windows.Forms.Panel pnlDetails;
		private System.Windows.Forms.Panel pnlBottomInside;
		private System.Windows.Forms.Panel pnlBottomOutside;
		private ElroLor.TelnoTro.ListView lstvDescription;
		private System.Windows.Forms.RichTextBox rtbDescription;
		// Required designer variable.
		private System.ComponentModel.Container components = null;
		#endregion

		#region Fields Defaults
		/// <summary>
		/// Set on mouse down and cleared on mouse up by both the move panel and the resize grip, so
		/// only one drag runs at a time.
		/// </summary>
		private bool    m_moveForm;
		/// <summary>
		/// Pointer position inside the pressed panel at mouse down, in panel coordinates; later
		/// moves compare against it.
		/// </summary>
		private int     m_XCord;
		private int     m_YCord;

		/// <summary>
		/// -1 means no function is recorded; ClearLoadedAction restores this value.
		/// </summary>
		private int m_ActiveFunctionIndex = -1;
		/// <summary>
		/// The function last passed to LoadFunction; stays null until then, and the click handler
		/// ignores clicks while it is null.
		/// </summary>
		private FunctionC m_myFunctionC = null;
		#endregion
		#endregion
		#endregion
		#region Public Properties

		/// <summary>
		/// Index of the function that was shown last.
		/// </summary>
		public int ActiveFunctionIndex
		{
			get{return m_ActiveFunctionIndex;}
		}
		#endregion

		#region Constructor
		// Constructor
		public DocumentView()
		{
			// Required designer support
			InitializeComponent();

			// Must follow InitializeComponent, because lstvDescription does not exist before that
			// call.
			ElroLortyles.ElroLortyles.SetVisualDefaults(lstvDescription);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlResize = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel3 = new System.Windows.Forms.Panel();
			this.pnlBottomInside = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.pnlBottomOutside = new System.Windows.Forms.Panel();
			this.panel8 = new System.Windows.Forms.Panel();
			this.pnlDetails = new System.Windows.Forms.Panel();
			this.rtbDescription = new System.Windows.Forms.RichTextBox();
			this.lstvDescription = new ElroLor.TelnoTro.ListView();
			this.pnlBottomArea = new System.Windows.Forms.Panel();
			this.pnlDetails.SuspendLayout();
			this.pnlBottomArea.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlResize
			// 
			this.pnlResize.BackColor = System.Drawing.Color.Gray;
			this.pnlResize.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.pnlResize.Location = new System.Drawing.Point(984, 704);
			this.pnlResize.Name = "pnlResize";
			this.pnlResize.Size = new System.Drawing.Size(5, 5);
			this.pnlResize.TabIndex = 5;
			this.pnlResize.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseUp);
			this.pnlResize.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseMove);
			this.pnlResize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseDown);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Gray;
			this.panel1.Cursor = System.Windows.Forms.Cursors.SizeAll;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(32, 8);
			this.panel1.TabIndex = 4;
			this.panel1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseUp);
			this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseMove);
			this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseDown);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(136, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "Description";
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(131)), ((System.Byte)(196)), ((System.Byte)(250)));
			this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(1, 341);
			this.panel2.TabIndex = 16;
			// 
			// panel3
			// 
			this.panel3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(131)), ((System.Byte)(196)), ((System.Byte)(250)));
			this.panel3.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel3.Location = new System.Drawing.Point(510, 1);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(1, 340);
			this.panel3.TabIndex = 17;
			// 
			// pnlBottomInside
			// 
			this.pnlBottomInside.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(131)), ((System.Byte)(196)), ((System.Byte)(250)));
			this.pnlBottomInside.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottomInside.Location = new System.Drawing.Point(1, 340);
			this.pnlBottomInside.Name = "pnlBottomInside";
			this.pnlBottomInside.Size = new System.Drawing.Size(509, 1);
			this.pnlBottomInside.TabIndex = 18;
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(131)), ((System.Byte)(196)), ((System.Byte)(250)));
			this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel5.Location = new System.Drawing.Point(1, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(511, 1);
			this.panel5.TabIndex = 19;
			// 
			// panel6
			// 
			this.panel6.BackColor = System.Drawing.Color.Navy;
			this.panel6.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel6.Location = new System.Drawing.Point(511, 1);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(1, 340);
			this.panel6.TabIndex = 20;
			// 
			// pnlBottomOutside
			// 
			this.pnlBottomOutside.BackColor = System.Drawing.Color.Navy;
			this.pnlBottomOutside.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlBottomOutside.Location = new System.Drawing.Point(0, 341);
			this.pnlBottomOutside.Name = "pnlBottomOutside";
			this.pnlBottomOutside.Size = new System.Drawing.Size(512, 1);
			this.pnlBottomOutside.TabIndex = 21;
			// 
			// panel8
			// 
			this.panel8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel8.BackColor = System.Drawing.Color.Black;
			this.panel8.Location = new System.Drawing.Point(8, 24);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(497, 1);
			this.panel8.TabIndex = 22;
			// 
			// pnlDetails
			// 
			this.pnlDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDetails.AutoScroll = true;
			this.pnlDetails.BackColor = System.Drawing.SystemColors.Control;
			this.pnlDetails.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlDetails.Controls.Add(this.rtbDescription);
			this.pnlDetails.Controls.Add(this.lstvDescription);
			this.pnlDetails.Location = new System.Drawing.Point(8, 32);
			this.pnlDetails.Name = "pnlDetails";
			this.pnlDetails.Size = new System.Drawing.Size(497, 296);
			this.pnlDetails.TabIndex = 23;
			// 
			// rtbDescription
			// 
			this.rtbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.rtbDescription.BackColor = System.Drawing.SystemColors.Control;
			this.rtbDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbDescription.Cursor = System.Windows.Forms.Cursors.Default;
			this.rtbDescription.Location = new System.Drawing.Point(8, 30);
			this.rtbDescription.Name = "rtbDescription";
			this.rtbDescription.ReadOnly = true;
			this.rtbDescription.Size = new System.Drawing.Size(480, 234);
			this.rtbDescription.TabIndex = 2;
			this.rtbDescription.Text = "";
			this.rtbDescription.WordWrap = false;
			// 
			// lstvDescription
			// 
			this.lstvDescription.AltVisable = true;
			this.lstvDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstvDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lstvDescription.DefaultBackColor = System.Drawing.Color.White;
			this.lstvDescription.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvDescription.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.lstvDescription.DropMarker = 48;
			this.lstvDescription.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.lstvDescription.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.lstvDescription.DropMarkerColor = System.Drawing.Color.Gray;
			this.lstvDescription.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.lstvDescription.DropMarkerLeftArrow = 48;
			this.lstvDescription.DropMarkerRightArrow = 16;
			this.lstvDescription.Location = new System.Drawing.Point(8, 8);
			this.lstvDescription.MouseOverPreSelect = false;
			this.lstvDescription.Name = "lstvDescription";
			this.lstvDescription.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvDescription.Selectable = false;
			this.lstvDescription.SelectedIndex = -1;
			this.lstvDescription.SelectedItem = null;
			this.lstvDescription.ShowAsInvalidDropZone = false;
			this.lstvDescription.ShowMarkersColumn = false;
			this.lstvDescription.Size = new System.Drawing.Size(480, 22);
			this.lstvDescription.SmallImageList = null;
			this.lstvDescription.TabIndex = 0;
			this.lstvDescription.ViewablePoint = new System.Drawing.Point(0, 0);
			// 
			// pnlBottomArea
			// 
			this.pnlBottomArea.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlBottomArea.Controls.Add(this.panel8);
			this.pnlBottomArea.Controls.Add(this.pnlDetails);
			this.pnlBottomArea.Controls.Add(this.label1);
			this.pnlBottomArea.Location = new System.Drawing.Point(1, 0);
			this.pnlBottomArea.Name = "pnlBottomArea";
			this.pnlBottomArea.Size = new System.Drawing.Size(510, 334);
			this.pnlBottomArea.TabIndex = 24;
			// 
			// DocumentView
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.ClientSize = new System.Drawing.Size(512, 342);
			this.Controls.Add(this.pnlBottomInside);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.panel6);
			this.Controls.Add(this.pnlResize);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pnlBottomOutside);
			this.Controls.Add(this.pnlBottomArea);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(520, 368);
			this.Name = "DocumentView";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DetailedView";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DetailedView_Closing);
			this.Load += new System.EventHandler(this.DetailedView_Load);
			this.pnlDetails.ResumeLayout(false);
			this.pnlBottomArea.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods
		#region Event Handles const
		/// <summary>
		/// Places the resize grip for the form's real size, then subscribes the list view's custom
		/// click delegate.
		/// </summary>
		private void DetailedView_Load(object sender, System.EventArgs e)
		{
			RefreshResizeLocation();
			lstvDescription.Click += new Click_EventHandler(lstvDescription_Click_Event);
		}
		#endregion


		#region Form dragged around using panels
		private void pnlMove_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_XCord=e.X;
			m_YCord=e.Y;
			this.Focus();
			m_moveForm=true;
		}


		private void pnlMove_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(m_moveForm==true)
			{
				// e.X is relative to the panel, which moves with the form, so e.X - m_XCord is the
				// pointer travel since the last move. Example: pressed at (10,4), now at (15,4):
				// the form shifts 5 right and the pointer is again at (10,4) in the panel.
				System.Drawing.Point pos=new System.Drawing.Point(this.Location.X + e.X -m_XCord, this.Location.Y + e.Y - m_YCord);
				if(this.Location!=pos)
					this.Location=pos;
			}
		}

		private void RefreshResizeLocation()
		{
			// Keeps the grip in the bottom-right corner; for a 520x368 form and a 5x5 grip it
			// lands at (513, 362).
			pnlResize.Location = new Point(this.Size.Width - pnlResize.Width -2, this.Size.Height - pnlResize.Height -1);
		}

		private void pnlMove_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_moveForm = false;
		}
		private void pnlResize_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_XCord=e.X;
			m_YCord=e.Y;
			this.Focus();
			m_moveForm=true;
		}


		private void pnlResize_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(m_moveForm)
			{
				// Works like moving: the grip is moved back under the pointer after each resize,
				// so the offset is a per-event delta. Both dimensions must meet MinimumSize or the
				// whole step is dropped. Example: 520x368 dragged 3 right and 2 up gives 523x366,
				// whose height is under 368, so nothing changes.
				System.Drawing.Size _Size=new System.Drawing.Size(this.Size.Width+e.X- m_XCord, this.Size.Height+e.Y-m_YCord);
				if(_Size!=this.Size)
					if(_Size.Width>= this.MinimumSize.Width)
						if(_Size.Height>=this.MinimumSize.Height)
						{
							this.Size=_Size;
							RefreshResizeLocation();
						}
			}
		}

		private void pnlResize_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_moveForm = false;
		}
		#endregion
		#region Hide when closing
		/// <summary>
		/// Cancelling the close keeps this instance and its loaded function alive, so a later Show
		/// reuses it.
		/// </summary>
		private void DetailedView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			//Hide window, cancel close
			this.Hide();
			e.Cancel = true;
		}
		#endregion

		#region SetLocation(System.Drawing.Point)
		/// <summary>
		/// Moves form to a location
		/// </summary>
		/// <param name="point">point to move form to</param>
		public void SetLocation(Point point)
		{
			this.Location = new Point(point.X, point.Y);
		}
		#endregion
		#endregion

		#region Methods
		#region Private Methods

		/// <summary>
		/// Builds the html for a variable, showing its type and carrying its description as alt text.
		/// </summary>
		/// <param name="valueStruct">Variable as a ValueStruct</param>
		/// <param name="strID">Id of the item in the list</param>
		/// <returns>Html description of parameter.</returns>
		private string CreateVarDisplay(ValueStruct valueStruct, string strID)
		{
			// The id is how the click handler maps a clicked part back to data: "0" for the return
			// value and "2" upward for parameters. The alt value carries the parameter's Alt text.
			return "<font style=\"BlueUnderline_Hand\" id=\"" + strID + "\" alt=\"" + valueStruct.Alt +"\">"
				+ valueStruct.objTypeStruct.TypeDescription + "</font>";
		}

		#endregion
		#endregion

		#region Public Methods
		/// <summary>
		/// Clears the index of the last loaded function.
		/// </summary>
		public void ClearLoadedAction()
		{
			m_ActiveFunctionIndex = -1;
		}
		
		#region LoadFunction(FunctionC)
		/// <summary>
		/// Gets the details of a Function and fills the Detail View with it.
		/// </summary>
		/// <param name="myFunctionC"></param>
		public void LoadFunction(FunctionC myFunctionC)
		{
			string txtDef = "";


			// Kept for the click handler, which resolves ids against this object.
			m_myFunctionC = myFunctionC;

			//Clear old items
			lstvDescription.Items.Clear();

			//Setup return
			lstvDescription.Items.Add(CreateVarDisplay(myFunctionC.RetStruct, "0"));


			//Add function
			txtDef = "<font style=\"Function\" id=\"" + 1 + "\" alt=\"" + Common.XmlHelper.XmlSafeStr(myFunctionC.memberStruct.Summary) +"\">"+ myFunctionC.FunctionName +"</font>(";
			// Parameter c gets id c+2, since 0 and 1 are taken by the return value and the
			// function name. Example: with two parameters the ids are "2" and "3".
			for(int c=0; c<myFunctionC.Variables.Count; c++)
			{
				if(c>0)
					txtDef += ", ";
                
				txtDef += CreateVarDisplay(myFunctionC.Variables[c],(c+2).ToString());
			}
			txtDef += ")";

			// Items[0] is the return-type item added above; the sub items follow it as "=", a
			// blank, the declaration and a blank.
			lstvDescription.Items[0].SubItems.Add("=");
			lstvDescription.Items[0].SubItems.Add("");
			lstvDescription.Items[0].SubItems.Add(txtDef);
			lstvDescription.Items[0].SubItems.Add("");
			
		
			ShowFunctionDescription(myFunctionC);
		}
		#endregion



		private void lstvDescription_Click_Event(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			string txt = "";

			// Clicks before any load, or outside a sub item, do nothing.
			if(m_myFunctionC == null || ottEventArgs.listViewItem == null || ottEventArgs.listViewSubItemControl == null)
				return;
			ottEventArgs.listViewItem.Refresh();
			// The same light blue goes on the clicked part and the text box, so the shown text
			// reads as belonging to that part.
			ottEventArgs.listViewSubItemControl.BackColor = Color.FromArgb(211,234,252);
			rtbDescription.BackColor = Color.FromArgb(211,234,252);
			if(ottEventArgs.listViewSubItemControl.id == "0")
				txt = m_myFunctionC.RetStruct.Text;
			else if(ottEventArgs.listViewSubItemControl.id == "1")
			{
				// The function name shows the full formatted summary instead of a single string,
				// so it returns before the plain-text assignment below.
				ShowFunctionDescription(m_myFunctionC);
				return;
			}
			else if(ottEventArgs.listViewSubItemControl.id != null && ottEventArgs.listViewSubItemControl.id.Length>0)
				txt = m_myFunctionC.Variables[Common.Parser.Int32Parser(ottEventArgs.listViewSubItemControl.id, 0)-2].Alt;
			rtbDescription.Text = txt;
		}

		private void ShowFunctionDescription(FunctionC myFunctionC)
		{
			string strDescription = "<b>Description: </b>";
			string strDll = "<b>Dll: </b>";
			string strNameSpace = "<b>NameSpace: </b>";
			string strClass = "<b>Class: </b>";
			string strReturn = "<b>Return: </b>";
			string strFunctionDec = "<b>Function Declaration: </b>";
			string strTmp = "";

			rtbDescription.Text = "";
			// Resets the whole box to regular so bold or italic runs from a previous call do not
			// carry over.
			rtbDescription.Font = new Font(rtbDescription.Font.FontFamily, rtbDescription.Font.Size, FontStyle.Regular);
			rtbDescription.Text = strDll + myFunctionC.memberStruct.Function.DllName + "    "
				+ strNameSpace + myFunctionC.memberStruct.Function.NameSpace + "    "
				+ strClass + myFunctionC.memberStruct.Function.ClassName + "\r\n\r\n"
				+ strFunctionDec + "\r\n";
			
			// The return type here comes from memberStruct.Function.Return, while the list view
			// row uses RetStruct.
			strTmp = "     " + myFunctionC.memberStruct.Function.Return.objTypeStruct.TypeDescription + " = " + myFunctionC.FunctionName + "(";
			for(int c=0; c<myFunctionC.Variables.Count; c++)
			{
				if(c>0)
					strTmp += ",";
                
				// Type names are wrapped in <i> markers that ItalicText later turns into italic
				// runs.
				strTmp += "<i>" + myFunctionC.Variables[c].objTypeStruct.TypeDescription + "</i> " + myFunctionC.Variables[c].VariableName;
			}
			strTmp += ")";

			rtbDescription.Text += strTmp;
			rtbDescription.Text += "\r\n\r\n" + strDescription + "\r\n";
			rtbDescription.Text += "     " + myFunctionC.memberStruct.Summary;
			rtbDescription.Text += "\r\n\r\n" + strReturn + "\r\n";
			rtbDescription.Text += "     " + myFunctionC.memberStruct.Function.Return.Alt;

			// Both passes search the box's current Text, so they must run after all text, with its
			// markers, has been appended.
			BoldText();
			ItalicText();
		}
		private void BoldText()
		{
			int  boldTxtStart = 0; //Starting point of bold text
			int  boldTxtEnd = 0; //Ending point of bold text

			// Each pass styles one <b>…</b> run and swaps each tag for a single space. Example:
			// "<b>Dll: </b>X" bolds "Dll: " and becomes " Dll:  X".
			while(boldTxtStart >= 0)
			{
				//Finds the beginning of the highlighted text
				boldTxtStart = rtbDescription.Text.IndexOf("<b>",boldTxtEnd);

				//If the beginning can not be found then exit.
				if(boldTxtStart<0)
				{
					return;
				}
				
				//Found the start of the word to be highlighted in HTML.
				//Now the text can be highlighted using the plain text.
				boldTxtStart += 3;

				//Finds the end of the highlighted part
				boldTxtEnd = rtbDescription.Text.IndexOf("</b>",boldTxtStart);						

				//If the end of the highlighted text isn't found then exit
				if(boldTxtEnd<0)
				{
					return;
				}

				//Selects the text using the indexes we found earlier
				rtbDescription.Select(boldTxtStart,boldTxtEnd-boldTxtStart);
				//Bold the text
				rtbDescription.SelectionFont = new Font(rtbDescription.Font.FontFamily, rtbDescription.Font.Size, FontStyle.Bold);

				//Erase the html tag characters
				rtbDescription.Select(boldTxtEnd,4);
				// The closing tag is replaced first, so boldTxtStart-3 still points at the opening
				// tag below. Each pair shortens the text by 5 characters.
				rtbDescription.SelectedText = " ";
				rtbDescription.Select(boldTxtStart-3,3);
				rtbDescription.SelectedText = " ";
			}
		}
		private void ItalicText()
		{
			int  italicTxtStart = 0; //Starting point of italic text
			int  italicTxtEnd = 0; //Ending point of italic text

			while(italicTxtStart >= 0)
			{
				//Finds the beginning of the highlighted text
				italicTxtStart = rtbDescription.Text.IndexOf("<i>",italicTxtEnd);

				//If the beginning can not be found then exit.
				if(italicTxtStart<0)
				{
					return;
				}

				//Found the start of the word to be highlighted in HTML.
				//Now the text can be highlighted using the plain text.
				italicTxtStart += 3;

				//Finds the end of the highlighted part
				italicTxtEnd = rtbDescription.Text.IndexOf("</i>",italicTxtStart);						

				//If the end of the highlighted text isn't found then exit
				if(italicTxtEnd<0)
				{
					return;
				}

				//Selects the text using the indexes we found earlier
				rtbDescription.Select(italicTxtStart,italicTxtEnd-italicTxtStart);
				//Italicize the text
				rtbDescription.SelectionFont = new Font(rtbDescription.Font.FontFamily, rtbDescription.Font.Size, FontStyle.Italic);

				//Erase the html tag characters
				rtbDescription.Select(italicTxtEnd,4);
				// The same order applies as in BoldText: the closing tag first, then the opening
				// tag, each replaced by one space.
				rtbDescription.SelectedText = " ";
				rtbDescription.Select(italicTxtStart-3,3);
				rtbDescription.SelectedText = " ";
			}
		}
		#endregion
	}
}
