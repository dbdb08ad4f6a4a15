/*
 * Displays text passed in through InnerText in a resizable tool window that opens centered on its
 * parent, with a read-only text box that stretches with the window.
 */
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;

using Common;
using Buttons;


namespace WebAutomationReferences
{
	/// <summary>
	/// Read-only viewer. Text keeps its lines unwrapped and scrolls both ways.
	/// </summary>
	public class frmTextDisplay : System.Windows.Forms.Form
	{
        private System.Windows.Forms.TextBox txtInnerText;

        public string InnerText
        {
            // Returns the text box contents as they are now, the same text last assigned.
            get { return txtInnerText.Text; }                 
            // Puts the caret at the start with nothing selected after each assignment.
            set { txtInnerText.Text = value; txtInnerText.Select(0,0); }
        }

        private System.ComponentModel.Container components = null;

        public frmTextDisplay() { InitializeComponent();}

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

		#region Windows Form Designer generated code
		/// <summary>
		/// The window icon is read from this form's resources under the "$this.Icon" key.
		/// </summary>
		private void InitializeComponent() 
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmTextDisplay));
            this.txtInnerText = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtInnerText
            // 
            this.txtInnerText.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right));
            this.txtInnerText.BackColor = System.Drawing.Color.White;
            this.txtInnerText.Location = new System.Drawing.Point(8, 8);
            this.txtInnerText.Multiline = true;
            this.txtInnerText.Name = "txtInnerText";
            this.txtInnerText.ReadOnly = true;
            this.txtInnerText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtInnerText.Size = new System.Drawing.Size(504, 312);
            this.txtInnerText.TabIndex = 0;
            this.txtInnerText.Text = "";
            this.txtInnerText.WordWrap = false;
            // 
            // frmTextDisplay
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(520, 326);
            this.Controls.Add(this.txtInnerText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(528, 352);
            this.Name = "frmTextDisplay";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Text Display";
            this.ResumeLayout(false);

		}
		#endregion
	}
}
