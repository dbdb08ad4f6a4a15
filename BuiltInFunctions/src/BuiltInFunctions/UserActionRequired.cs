/*
 * A topmost, screen-centred tool window: the caller sets ActionDescription, shows the form, then
 * reads ActionsReturnState once it has closed.
 */
using System;
using System.Windows.Forms;

namespace BuiltInFunctions
{
	/// <summary>
	/// Shows what the user has to do by hand during playback. Done sets ActionsReturnState true,
	/// Failed (or closing the window) leaves it false.
	/// </summary>
	public class UserActionRequired : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtDescription;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.Button btnFailed;

		private bool m_bActionsReturnState = false;
		public bool ActionsReturnState
		{
			get { return m_bActionsReturnState; }
		}

		public string ActionDescription
		{
			get { return txtDescription.Text; }
			// Select(0,0) leaves the caret at the start, so the new text is not shown highlighted.
			set { txtDescription.Text = value; txtDescription.Select(0,0); }
		}

		public UserActionRequired() { InitializeComponent(); }

		private void btnDone_Click(object sender, System.EventArgs e)
		{
			m_bActionsReturnState = true;
			Close();
		}

		/// <summary>
		/// Esc also lands here, since btnFailed is the CancelButton; Enter goes to Done as the
		/// AcceptButton.
		/// </summary>
		private void btnFailed_Click(object sender, System.EventArgs e)
		{
			m_bActionsReturnState = false;
			Close();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.btnDone = new System.Windows.Forms.Button();
			this.btnFailed = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(8, 8);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.ReadOnly = true;
			this.txtDescription.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtDescription.Size = new System.Drawing.Size(376, 120);
			this.txtDescription.TabIndex = 0;
			this.txtDescription.Text = "";
			// 
			// btnDone
			// 
			this.btnDone.Location = new System.Drawing.Point(224, 136);
			this.btnDone.Name = "btnDone";
			this.btnDone.TabIndex = 1;
			this.btnDone.Text = "Done";
			this.btnDone.Click += new System.EventHandler(this.btnDone_Click);
			// 
			// btnFailed
			// 
			this.btnFailed.Location = new System.Drawing.Point(308, 136);
			this.btnFailed.Name = "btnFailed";
			this.btnFailed.TabIndex = 2;
			this.btnFailed.Text = "Failed";
			this.btnFailed.Click += new System.EventHandler(this.btnFailed_Click);
			// 
			// UserActionRequired
			// 
			this.AcceptButton = this.btnDone;
			this.CancelButton = this.btnFailed;
			this.ClientSize = new System.Drawing.Size(392, 166);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.btnDone);
			this.Controls.Add(this.btnFailed);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "UserActionRequired";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = " User Action Required";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion
	}
}
