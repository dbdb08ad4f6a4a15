/*
 * Borrows the TypeStruct's current control, fills the panel with it and hands the ValueStruct to
 * the TypeStruct. OK and Cancel only record a result in Return and close, and Closing takes the
 * control back out of the panel. Neither button copies or restores the value itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using nsTypesCollection;

namespace WebAutomationReferences
{
	/// <summary>
	/// Dialog that hosts one type control of the variable editor (the TypeStruct's current
	/// control) so a single value can be edited on its own, for example an array item or a
	/// string format. The control edits the value in place; the control is handed back to its
	/// owner when the dialog closes.
	/// </summary>
	public class ControlHolder : System.Windows.Forms.Form
	{
		private TypeStruct m_TypeStruct = null;
		private ValueStruct m_ValueStruct = null;
		/// <summary>
		/// Starts as Cancel, so closing by the window's close box also reports Cancel.
		/// </summary>
		private DialogResult m_DialogResult = DialogResult.Cancel;

		private System.Windows.Forms.Label lblDescription;
		private System.Windows.Forms.Panel pnlDisplay;
		private System.Windows.Forms.Panel panel1;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// OK or Cancel, as the dialog was left.
		/// </summary>
		public DialogResult Return
		{
			get { return m_DialogResult; }
		}

		/// <summary>
		/// valueStruct is taken by ref but never reassigned here; only the reference is kept.
		/// </summary>
		public ControlHolder(TypeStruct typeStruct, string strDescription, ref ValueStruct valueStruct)
		{
			InitializeComponent();

			m_TypeStruct = typeStruct;
			m_ValueStruct = valueStruct;

			lblDescription.Text = strDescription;

			// Fill makes the control take up the whole of pnlDisplay.
			m_TypeStruct.CurrentUserControlType.Dock = DockStyle.Fill;
			pnlDisplay.Controls.Add(m_TypeStruct.CurrentUserControlType);
			m_TypeStruct.Value = m_ValueStruct;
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
			// Once Closing has removed the type control, it is no longer a child here, so
			// base.Dispose does not dispose it with the form's controls.
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDescription = new System.Windows.Forms.Label();
			this.pnlDisplay = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.SuspendLayout();
			// 
			// lblDescription
			// 
			this.lblDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblDescription.Location = new System.Drawing.Point(8, 8);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(256, 32);
			this.lblDescription.TabIndex = 0;
			// 
			// pnlDisplay
			// 
			this.pnlDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlDisplay.Location = new System.Drawing.Point(8, 40);
			this.pnlDisplay.Name = "pnlDisplay";
			this.pnlDisplay.Size = new System.Drawing.Size(256, 192);
			this.pnlDisplay.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(4, 240);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(264, 2);
			this.panel1.TabIndex = 2;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Medium;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(142, 248);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 3;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Medium;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(206, 248);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 4;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ControlHolder
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(272, 280);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.pnlDisplay);
			this.Controls.Add(this.lblDescription);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "ControlHolder";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Value";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ControlHolder_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Close raises Closing, which frees the type control; Return then reads OK.
		/// </summary>
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			m_DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_DialogResult = DialogResult.Cancel;
			Close();
		}

		private void ControlHolder_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The type control belongs to its owner, so it is taken out before this dialog goes.
			pnlDisplay.Controls.Remove(m_TypeStruct.CurrentUserControlType);
		}
	}
}
