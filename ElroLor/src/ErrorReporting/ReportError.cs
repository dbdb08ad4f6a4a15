/*
 * Builds a fixed, centred error dialog entirely in its constructor: a read-only text box with a
 * header and the error, a link that opens the caller's address, and a Close button. Only the
 * address is kept, for the link handler.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ErrorReporting
{
	/// <summary>
	/// The error dialog that ElroLor, ReportViewer and WebAutomationReferences show: the error
	/// text, and a link to the support address given by the caller.
	/// </summary>
	public class ReportError : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtError;
		private System.Windows.Forms.LinkLabel lnkSend;
		private System.Windows.Forms.Button btnClose;
		private string m_strUrl;

		/// <summary>
		/// Passes exc.ToString(), which carries the exception type, message and stack trace, on to
		/// the string constructor.
		/// </summary>
		public ReportError(string strGuid, string strCompany, string strProduct, double dVersion, string strUrl, Exception exc, string strFunction)
			: this(strGuid, strCompany, strProduct, dVersion, strUrl, exc.ToString(), strFunction)
		{
		}

		public ReportError(string strGuid, string strCompany, string strProduct, double dVersion, string strUrl, string strError, string strFunction)
		{
			m_strUrl = strUrl;
			this.txtError = new System.Windows.Forms.TextBox();
			this.lnkSend = new System.Windows.Forms.LinkLabel();
			this.btnClose = new System.Windows.Forms.Button();
			this.txtError.Multiline = true;
			this.txtError.ReadOnly = true;
			this.txtError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtError.Location = new System.Drawing.Point(8, 8);
			this.txtError.Size = new System.Drawing.Size(416, 200);
			// Product line first, the function name on the next line, one blank line, then the
			// error; dVersion is formatted by the current culture, so 2.5 may appear as 2,5.
			this.txtError.Text = strCompany + " " + strProduct + " " + dVersion + "\r\n" + strFunction + "\r\n\r\n" + strError;
			this.lnkSend.Location = new System.Drawing.Point(8, 218);
			this.lnkSend.Size = new System.Drawing.Size(300, 16);
			this.lnkSend.Text = "Send this error to " + strUrl;
			this.lnkSend.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkSend_LinkClicked);
			this.btnClose.Location = new System.Drawing.Point(344, 214);
			this.btnClose.Text = "Close";
			// Closes the dialog with DialogResult.OK when it is shown modally; as AcceptButton,
			// Enter does the same.
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.AcceptButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(432, 244);
			this.Controls.Add(this.txtError);
			this.Controls.Add(this.lnkSend);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = strProduct + " Error";
		}

		private void lnkSend_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// The shell opens the string with its registered handler, such as a browser for a
				// web address.
				System.Diagnostics.Process.Start(m_strUrl);
			}
			catch(Exception exc)
			{
				// A failure to open it is reported in a message box and not passed on.
				MessageBox.Show(exc.Message);
			}
		}
	}
}
