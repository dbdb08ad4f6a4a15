/*
 * Dialog for picking one action from the loaded members. Call LoadBasedOffFilter before showing
 * it: it clears any earlier choice and refills the list with the members that match the filter. OK
 * and a double click both go through SelectAction, which stores the row, sets Updated and closes
 * the form. Cancel clears both values. The caller checks Updated first and then reads the
 * MemberStruct from Value.Tag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WebAutomationReferences
{
	/// <summary>
	/// Action picker: lists the loaded members whose filter matches the one asked for (base,
	/// verify, all, ...). Each row's Tag is its MemberStruct.
	/// </summary>
	public class frmActions : System.Windows.Forms.Form
	{
		/// <summary>
		/// Stays false until SelectAction runs. LoadBasedOffFilter and Cancel reset it, so a form
		/// that is shown again does not report an earlier pick.
		/// </summary>
		private bool m_bUpdated = false;
		private ElroLor.TelnoTro.ListViewItem m_Value = null;

		private ElroLor.TelnoTro.ListView lstvActions;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;
		private System.Windows.Forms.Panel panel1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// True only when a row was chosen with OK or a double click.
		/// </summary>
		public bool Updated
		{
			get { return m_bUpdated; }
		}

		/// <summary>
		/// The chosen row; its Tag is the MemberStruct.
		/// </summary>
		public ElroLor.TelnoTro.ListViewItem Value
		{
			get { return m_Value; }
		}

		public frmActions()
		{
			InitializeComponent();

			ElroLortyles.ElroLortyles.SetVisualDefaults(lstvActions);
		}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lstvActions = new ElroLor.TelnoTro.ListView();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// lstvActions
			// 
			this.lstvActions.AltVisable = true;
			this.lstvActions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstvActions.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lstvActions.DefaultBackColor = System.Drawing.Color.White;
			this.lstvActions.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
			this.lstvActions.DefaultSelectedColor = System.Drawing.Color.RoyalBlue;
			this.lstvActions.FullRowSelect = true;
			this.lstvActions.Location = new System.Drawing.Point(8, 8);
			this.lstvActions.MouseOverPreSelect = true;
			this.lstvActions.MultiSelect = false;
			this.lstvActions.Name = "lstvActions";
			this.lstvActions.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.lstvActions.Selectable = true;
			this.lstvActions.SelectedIndex = -1;
			this.lstvActions.SelectedItem = null;
			this.lstvActions.ShowColumnHeader = false;
			this.lstvActions.ShowMarkersColumn = false;
			this.lstvActions.Size = new System.Drawing.Size(424, 248);
			this.lstvActions.TabIndex = 0;
			this.lstvActions.DoubleClick += new ElroLor.TelnoTro.DoubleClick_EventHandler(this.lstvActions_DoubleClick);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Medium;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(308, 272);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 1;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Medium;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(372, 272);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 2;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(4, 264);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(432, 2);
			this.panel1.TabIndex = 3;
			// 
			// frmActions
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(440, 304);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lstvActions);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.Name = "frmActions";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = " Actions";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills the list with every loaded member whose filter list holds strFilter (see
		/// Globals.FilterTypes), in load order, and clears any earlier choice.
		/// </summary>
		public void LoadBasedOffFilter(string strFilter)
		{
			MemberStruct memberStruct;

			m_bUpdated = false;
			m_Value = null;
			lstvActions.Items.Clear();

			for (int i = 0; i < Globals.g_MemberArray.Count; i++)
			{
				memberStruct = Globals.g_MemberArray[i];
				// ValidFilter decides which members are listed. Each row shows BaseDescription and
				// carries the member itself as its Tag.
				if (memberStruct.ValidFilter(strFilter))
					lstvActions.Items.Add(memberStruct.BaseDescription, memberStruct);
			}
		}

		/// <summary>
		/// OK and a double click both end here, so a choice is committed the same way whichever is
		/// used.
		/// </summary>
		private void SelectAction(ElroLor.TelnoTro.ListViewItem listViewItem)
		{
			// Nothing chosen leaves the picker open.
			if (listViewItem == null)
				return;

			m_Value = listViewItem;
			m_bUpdated = true;
			Close();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			SelectAction(lstvActions.SelectedItem);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_bUpdated = false;
			m_Value = null;
			Close();
		}

		private void lstvActions_DoubleClick(object sender, System.EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			// The double-clicked row comes from the event args rather than from SelectedItem.
			SelectAction(ottEventArgs.listViewItem);
		}
	}
}
