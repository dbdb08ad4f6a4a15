/*
 * Shows one list row in a small borderless, topmost, 75% opaque window that stays out of the
 * taskbar. The listView property builds the inner list on first use and adds it to the form.
 * LoadRow fills that list with a copy of a row, sizes the window to the row and shows it. The last
 * row loaded is remembered, so a repeat call for that row while the window is visible does
 * nothing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ElroLor.TelnoTro;
namespace ElroLor
{
	public class DragBar : System.Windows.Forms.Form
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components = null;
		/// <summary>
		/// Stays null until the listView getter first runs and creates it.
		/// </summary>
		private TelnoTro.ListView m_listView=null;

		public DragBar()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public TelnoTro.ListView listView
		{
			get
			{
				// Later reads reuse this one list, so the form only ever holds a single instance.
				if(m_listView!=null)
					return m_listView;

				m_listView = new TelnoTro.ListView(true);
				m_listView.AltVisable = false;
				m_listView.AllowDrop = true;
				// Using the form's TransparencyKey as the background colour lets the list
				// background show as transparent wherever the form applies that key.
				m_listView.BackColor = this.TransparencyKey;
				m_listView.BorderStyle = System.Windows.Forms.BorderStyle.None;
				m_listView.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
				m_listView.Dock = System.Windows.Forms.DockStyle.None;
				m_listView.DropMarker = '0';
				m_listView.DropMarkerArrowsColor = System.Drawing.Color.Black;
				m_listView.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
				m_listView.DropMarkerColor = System.Drawing.Color.Gray;
				m_listView.DropMarkerInvalidColor = System.Drawing.Color.Red;
				m_listView.DropMarkerLeftArrow = '0';
				m_listView.DropMarkerRightArrow = '"';
				m_listView.FullRowSelect = false;
				m_listView.Location = new System.Drawing.Point(0, 0);
				m_listView.MouseOverPreSelect = false;
				m_listView.MultiSelect = false;
				m_listView.Name = "listView";
				m_listView.Selectable = true;
				m_listView.SelectedItem = null;
				m_listView.ShowAsInvalidDropZone = false;
				m_listView.ShowColumnHeader = false;
				m_listView.Size = new System.Drawing.Size(292, 40);
				m_listView.SmallImageList = null;
				m_listView.TabIndex = 0;
				m_listView.ViewablePoint = new System.Drawing.Point(0, 0);

				// Reading the property again here returns m_listView at once, because it is
				// already set, so there is no recursion.
				this.Controls.Add(listView);
				return m_listView;
			}
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(48, 8);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "DragBar";
			this.Opacity = 0.75;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.Load += new System.EventHandler(this.DragBar_Load);
		}
		#endregion

		/// <summary>
		/// The row last passed to LoadRow, which is compared against the next call to skip a
		/// rebuild.
		/// </summary>
		TelnoTro.ListViewItem m_LastListViewItem = null;
		public void LoadRow(TelnoTro.ListViewItem listViewItem)
		{
			try
			{
				//must check for visible cause on top of other apps will not redraw
				//until this check is removed.
				if((this.Visible)&&(m_LastListViewItem==listViewItem))
					return;
				// On the first call, reading listView here creates the list.
				listView.Items.Clear();
				m_LastListViewItem=listViewItem;
				if(listViewItem!=null)
				{
					// The edits below are made to the clone, not to the row the caller passed in.
					TelnoTro.ListViewItem lvi = listViewItem.Clone();
					// A row whose Tag is a CalriRen.TreeNode loses its first subitem before it is
					// shown.
					if(lvi.Tag!=null)
						if(lvi.Tag is CalriRen.TreeNode)
							lvi.SubItems.RemoveAt(0);
					listView.Items.Add(lvi);
					lvi.Selected = false;
					lvi.BackgroundImage = null;
					// The form and list take the row's size: a row with TrueWidth 150 and Height
					// 18 turns the initial 48 by 8 window into 150 by 18.
					if(this.Width!=lvi.TrueWidth)
						this.Width = listView.Width = lvi.TrueWidth;
					if(this.Height!=lvi.Height)
						this.Height = listView.Height = lvi.Height;
					listView.ScrollBars = false;
					this.Show();
				}
			}
			catch(Exception err)
			{
				// Failures are reported through Globals.ShowError and are not passed on to the
				// caller.
				Globals.ShowError(err,"LoadRow");
			}
		}
		private void DragBar_Load(object sender, System.EventArgs e)
		{
			// The window starts hidden at the screen origin until LoadRow shows it.
			this.Hide();
			this.Location = new Point(0,0);
		}

		private void DragBar_VisibleChanged(object sender, System.EventArgs e)
		{
			// Clearing the remembered row when the window is hidden lets the next LoadRow for the
			// same row rebuild it.
			if(!this.Visible)
				m_LastListViewItem = null;
		}
	}
}
