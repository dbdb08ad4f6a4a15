/*
 * Collects a name, an email address and a company, and Send requests a registration URL built from
 * them. The dialog closes only when GetWebPage reports Ok; any other status shows a warning and
 * leaves the fields filled in for another try. The flag set on success is the one
 * Globals.CheckRegAndExpTime writes to the registry the next time it runs. Enter acts as Send and
 * Escape as Remind Me Later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Product;

namespace FunctionalTester
{
	/// <summary>
	/// Help > Register App: sends the user's details to the vendor's server
	/// (CreateRequestURL("Register")). Globals.RegisterValues.bSentRegistryData is set once the
	/// server accepts them; Remind Me Later sets bRemindMeLater.
	/// </summary>
	public class SendUserInfoForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblInfo;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblCompany;
		private System.Windows.Forms.TextBox txtCompany;
		private System.Windows.Forms.Button btnSend;
		private System.Windows.Forms.Button btnRemindMeLater;

		public SendUserInfoForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblCompany = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.TextBox();
			this.btnSend = new System.Windows.Forms.Button();
			this.btnRemindMeLater = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInfo
			// 
			this.lblInfo.Location = new System.Drawing.Point(8, 8);
			this.lblInfo.Size = new System.Drawing.Size(344, 32);
			this.lblInfo.Text = "Please register Ixmerio Functional Tester.";
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(8, 48);
			this.lblName.Size = new System.Drawing.Size(80, 20);
			this.lblName.Text = "Name:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(96, 46);
			this.txtName.Size = new System.Drawing.Size(256, 20);
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(8, 74);
			this.lblEmail.Size = new System.Drawing.Size(80, 20);
			this.lblEmail.Text = "Email:";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(96, 72);
			this.txtEmail.Size = new System.Drawing.Size(256, 20);
			// 
			// lblCompany
			// 
			this.lblCompany.Location = new System.Drawing.Point(8, 100);
			this.lblCompany.Size = new System.Drawing.Size(80, 20);
			this.lblCompany.Text = "Company:";
			// 
			// txtCompany
			// 
			this.txtCompany.Location = new System.Drawing.Point(96, 98);
			this.txtCompany.Size = new System.Drawing.Size(256, 20);
			// 
			// btnSend
			// 
			this.btnSend.Location = new System.Drawing.Point(152, 132);
			this.btnSend.Size = new System.Drawing.Size(90, 23);
			this.btnSend.Text = "Send";
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
			// 
			// btnRemindMeLater
			// 
			this.btnRemindMeLater.Location = new System.Drawing.Point(250, 132);
			this.btnRemindMeLater.Size = new System.Drawing.Size(102, 23);
			this.btnRemindMeLater.Text = "Remind Me Later";
			this.btnRemindMeLater.Click += new System.EventHandler(this.btnRemindMeLater_Click);
			// 
			// SendUserInfoForm
			// 
			this.AcceptButton = this.btnSend;
			this.CancelButton = this.btnRemindMeLater;
			this.ClientSize = new System.Drawing.Size(360, 164);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lblInfo, this.lblName, this.txtName, this.lblEmail, this.txtEmail,
				this.lblCompany, this.txtCompany, this.btnSend, this.btnRemindMeLater});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SendUserInfoForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Register Ixmerio Functional Tester";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The request that carries the user's details, each value URL-encoded.
		/// </summary>
		public static string CreateRegisterURL(string strName, string strEmail, string strCompany)
		{
			// Each value is escaped with Uri.EscapeDataString, so a company such as "A & B" is
			// sent as "A%20%26%20B" and cannot add a query parameter of its own.
			return ProductInformation.CreateRequestURL("Register")
				+ "&name=" + Uri.EscapeDataString(strName)
				+ "&email=" + Uri.EscapeDataString(strEmail)
				+ "&company=" + Uri.EscapeDataString(strCompany);
		}

		private void btnSend_Click(object sender, System.EventArgs e)
		{
			string strReply = "";

			// Success is judged only by the returned status, not by the reply text.
			if (Common.WebConnection.GetWebPage(CreateRegisterURL(txtName.Text, txtEmail.Text, txtCompany.Text), ref strReply) == Common.WebConnection.SatusReturn.Ok)
			{
				Globals.RegisterValues.bSentRegistryData = true;
				this.Close();
			}
			else
				MessageBox.Show(this, "Could not send the registration to the server. Please try again later.", "Ixmerio Functional Tester", MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void btnRemindMeLater_Click(object sender, System.EventArgs e)
		{
			Globals.RegisterValues.bRemindMeLater = true;
			this.Close();
		}
	}
}
