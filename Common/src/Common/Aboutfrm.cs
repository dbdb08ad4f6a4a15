/*
 * A fixed About dialog that fills its title and label from Application.ProductName and
 * ProductVersion; OK closes it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Common
{
	/// <summary>
	/// Plain About box: the running program's name and version.
	/// </summary>
	public class Aboutfrm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Button btnOK;

		public Aboutfrm()
		{
			InitializeComponent();

			// Runs after InitializeComponent, which creates lblProduct.
			this.Text = "About " + Application.ProductName;
			this.lblProduct.Text = Application.ProductName + "\r\nVersion " + Application.ProductVersion;
		}

		private void InitializeComponent()
		{
			this.lblProduct = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProduct
			// 
			this.lblProduct.Location = new System.Drawing.Point(12, 12);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(268, 40);
			this.lblProduct.TabIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(205, 60);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 24);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// Aboutfrm
			// 
			this.AcceptButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(292, 94);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lblProduct);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Aboutfrm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
