using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace FunctionalTester
{
	/// <summary>
	/// Read-only view of a node's XML (View Xml) or of the page's HTML (Show dom's Doc).
	/// </summary>
	public class XmlView : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtOutput;
		private System.Windows.Forms.Label lblXPath;

		public XmlView()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.txtOutput = new System.Windows.Forms.TextBox();
			this.lblXPath = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblXPath
			// 
			this.lblXPath.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblXPath.Name = "lblXPath";
			this.lblXPath.Size = new System.Drawing.Size(500, 20);
			// 
			// txtOutput
			// 
			this.txtOutput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtOutput.Font = new System.Drawing.Font("Courier New", 9F);
			this.txtOutput.Multiline = true;
			this.txtOutput.Name = "txtOutput";
			this.txtOutput.ReadOnly = true;
			this.txtOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtOutput.WordWrap = false;
			// 
			// XmlView
			// 
			this.ClientSize = new System.Drawing.Size(500, 400);
			this.Controls.Add(this.txtOutput);
			this.Controls.Add(this.lblXPath);
			this.Name = "XmlView";
			this.ShowInTaskbar = false;
			this.Text = "Xml View";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.XmlView_Closing);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shows the XML indented, with the XPath it was taken from above it.
		/// </summary>
		public void LoadOutput(string strXml, string strXPath)
		{
			XmlDocument xmlDoc = new XmlDocument();
			StringWriter stringWriter = new StringWriter();
			XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

			lblXPath.Text = strXPath;
			try
			{
				xmlDoc.LoadXml(strXml);
				xmlWriter.Formatting = Formatting.Indented;
				xmlDoc.WriteTo(xmlWriter);
				xmlWriter.Flush();
				txtOutput.Text = stringWriter.ToString().Replace("\n", "\r\n").Replace("\r\r\n", "\r\n");
			}
			catch (XmlException)
			{
				txtOutput.Text = strXml;
			}
		}

		public void LoadOutput(string strHtml)
		{
			lblXPath.Text = "";
			txtOutput.Text = strHtml;
		}

		// The view is kept for the next use, so closing only hides it.
		private void XmlView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}
	}
}
