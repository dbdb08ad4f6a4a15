/*
 * Shows a dialog that checks a web service for a newer release and lets the user start the update.
 * On load, NewVersionAvailable fetches the upgrade response and parses it into m_XmlMgr, which it
 * caches. The load handler then reads the release type, version, feature text, download base and
 * install flag from that cached response. Hovering over the current or new version panels switches
 * which one is highlighted and which feature text is shown. Clicking Update Now first refreshes
 * the external update manager's own files, then either opens a browser or launches the update
 * manager, and closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Product;
using Common;

using WebAutomationReferences;


namespace FunctionalTester
{
	public class DownloadForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label lblCurrentTitle;
		private System.Windows.Forms.Label lblCurrentVersion;
		private System.Windows.Forms.Panel pnlCurrentVersion;
		private System.Windows.Forms.Panel pnlUpdateNowButton;
		private System.Windows.Forms.Label lblUpdateNow;
		private System.Windows.Forms.Label lblNewVersion;
		private System.Windows.Forms.Label lblNewTitle;
		private System.Windows.Forms.Panel pnlNewVersion;
		private System.Windows.Forms.Label lblFeatureDesc;
		private System.Windows.Forms.Label lblNoNewUpdates;
		/// <summary>
		/// Set from the NeedToInstall value during load; when true, the click handler sends the
		/// user to m_strWWWBase in a browser instead of running the update manager.
		/// </summary>
		private bool m_bRequiresInstall = false;
		private System.Windows.Forms.LinkLabel lnkNewFeatures;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds the release type read during load, which chooses the label prefix in
		/// UpdateVersion; the load handler falls back to 1 when ReleaseType is absent.
		/// </summary>
		private int m_nReleaseType = 1;
		private double m_dblNewVersion = 0;
		private string m_strNewFeatures = "";
		/// <summary>
		/// Built during load as the product domain followed by the response's WWWBase value; used
		/// as the browser URL and as the WWWBase argument on the update command line.
		/// </summary>
		private string m_strWWWBase = "";

		/// <summary>
		/// Cached parsed upgrade response; null means it has not been fetched yet or the last
		/// attempt threw, and NewVersionAvailable only requests the web page while it is null.
		/// </summary>
		private XmlMgr.XmlMgr m_XmlMgr = null;

		#region Start Area
		public DownloadForm()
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
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Methods
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DownloadForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.lnkNewFeatures = new System.Windows.Forms.LinkLabel();
			this.lblFeatureDesc = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblCurrentTitle = new System.Windows.Forms.Label();
			this.lblCurrentVersion = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.pnlCurrentVersion = new System.Windows.Forms.Panel();
			this.pnlUpdateNowButton = new System.Windows.Forms.Panel();
			this.lblUpdateNow = new System.Windows.Forms.Label();
			this.lblNewVersion = new System.Windows.Forms.Label();
			this.lblNewTitle = new System.Windows.Forms.Label();
			this.pnlNewVersion = new System.Windows.Forms.Panel();
			this.lblNoNewUpdates = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.pnlUpdateNowButton.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
			this.panel1.Controls.Add(this.lnkNewFeatures);
			this.panel1.Controls.Add(this.lblFeatureDesc);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Location = new System.Drawing.Point(168, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(310, 151);
			this.panel1.TabIndex = 0;
			// 
			// lnkNewFeatures
			// 
			this.lnkNewFeatures.BackColor = System.Drawing.Color.Transparent;
			this.lnkNewFeatures.Location = new System.Drawing.Point(104, 134);
			this.lnkNewFeatures.Name = "lnkNewFeatures";
			this.lnkNewFeatures.Size = new System.Drawing.Size(200, 16);
			this.lnkNewFeatures.TabIndex = 14;
			this.lnkNewFeatures.TabStop = true;
			this.lnkNewFeatures.Text = "View Detailed Feature Descriptions";
			this.lnkNewFeatures.Visible = false;
			this.lnkNewFeatures.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkNewFeatures_LinkClicked);
			// 
			// lblFeatureDesc
			// 
			this.lblFeatureDesc.BackColor = System.Drawing.Color.Transparent;
			this.lblFeatureDesc.Font = new System.Drawing.Font("Verdana", 9.75F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.lblFeatureDesc.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(83)), ((System.Byte)(83)), ((System.Byte)(83)));
			this.lblFeatureDesc.Location = new System.Drawing.Point(8, 40);
			this.lblFeatureDesc.Name = "lblFeatureDesc";
			this.lblFeatureDesc.Size = new System.Drawing.Size(296, 96);
			this.lblFeatureDesc.TabIndex = 1;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(296, 32);
			this.label1.TabIndex = 0;
			this.label1.Text = "New Features For Selected Version";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Verdana", 14.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(0, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(168, 24);
			this.label3.TabIndex = 1;
			this.label3.Text = "Update Manager";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblCurrentTitle
			// 
			this.lblCurrentTitle.BackColor = System.Drawing.Color.White;
			this.lblCurrentTitle.Font = new System.Drawing.Font("Verdana", 9.75F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.lblCurrentTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(83)), ((System.Byte)(83)), ((System.Byte)(83)));
			this.lblCurrentTitle.Location = new System.Drawing.Point(16, 46);
			this.lblCurrentTitle.Name = "lblCurrentTitle";
			this.lblCurrentTitle.Size = new System.Drawing.Size(136, 16);
			this.lblCurrentTitle.TabIndex = 2;
			this.lblCurrentTitle.Text = "Current Version";
			this.lblCurrentTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblCurrentTitle.MouseEnter += new System.EventHandler(this.pnlCurrentVersion_MouseEnter);
			// 
			// lblCurrentVersion
			// 
			this.lblCurrentVersion.BackColor = System.Drawing.Color.White;
			this.lblCurrentVersion.Font = new System.Drawing.Font("Verdana", 9.75F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.lblCurrentVersion.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(83)), ((System.Byte)(83)), ((System.Byte)(83)));
			this.lblCurrentVersion.Location = new System.Drawing.Point(16, 60);
			this.lblCurrentVersion.Name = "lblCurrentVersion";
			this.lblCurrentVersion.Size = new System.Drawing.Size(136, 17);
			this.lblCurrentVersion.TabIndex = 3;
			this.lblCurrentVersion.Text = "Alpha ?.XX";
			this.lblCurrentVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblCurrentVersion.MouseEnter += new System.EventHandler(this.pnlCurrentVersion_MouseEnter);
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(135)), ((System.Byte)(135)), ((System.Byte)(135)));
			this.panel2.Location = new System.Drawing.Point(6, 32);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(158, 1);
			this.panel2.TabIndex = 4;
			// 
			// pnlCurrentVersion
			// 
			this.pnlCurrentVersion.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlCurrentVersion.BackgroundImage")));
			this.pnlCurrentVersion.Location = new System.Drawing.Point(3, 44);
			this.pnlCurrentVersion.Name = "pnlCurrentVersion";
			this.pnlCurrentVersion.Size = new System.Drawing.Size(168, 34);
			this.pnlCurrentVersion.TabIndex = 5;
			this.pnlCurrentVersion.MouseEnter += new System.EventHandler(this.pnlCurrentVersion_MouseEnter);
			// 
			// pnlUpdateNowButton
			// 
			this.pnlUpdateNowButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlUpdateNowButton.BackgroundImage")));
			this.pnlUpdateNowButton.Controls.Add(this.lblUpdateNow);
			this.pnlUpdateNowButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pnlUpdateNowButton.Location = new System.Drawing.Point(6, 117);
			this.pnlUpdateNowButton.Name = "pnlUpdateNowButton";
			this.pnlUpdateNowButton.Size = new System.Drawing.Size(157, 42);
			this.pnlUpdateNowButton.TabIndex = 7;
			this.pnlUpdateNowButton.Visible = false;
			this.pnlUpdateNowButton.Click += new System.EventHandler(this.pnlUpdateNowButton_Click);
			this.pnlUpdateNowButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlUpdateNowButton_MouseUp);
			this.pnlUpdateNowButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlUpdateNowButton_MouseDown);
			// 
			// lblUpdateNow
			// 
			this.lblUpdateNow.BackColor = System.Drawing.Color.Transparent;
			this.lblUpdateNow.Font = new System.Drawing.Font("Verdana", 9.75F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Bold)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.lblUpdateNow.Location = new System.Drawing.Point(4, 14);
			this.lblUpdateNow.Name = "lblUpdateNow";
			this.lblUpdateNow.Size = new System.Drawing.Size(104, 17);
			this.lblUpdateNow.TabIndex = 0;
			this.lblUpdateNow.Text = "Update Now";
			this.lblUpdateNow.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblUpdateNow.Click += new System.EventHandler(this.pnlUpdateNowButton_Click);
			this.lblUpdateNow.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlUpdateNowButton_MouseUp);
			this.lblUpdateNow.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlUpdateNowButton_MouseDown);
			// 
			// lblNewVersion
			// 
			this.lblNewVersion.BackColor = System.Drawing.Color.White;
			this.lblNewVersion.Font = new System.Drawing.Font("Verdana", 9.75F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.lblNewVersion.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(83)), ((System.Byte)(83)), ((System.Byte)(83)));
			this.lblNewVersion.Location = new System.Drawing.Point(16, 96);
			this.lblNewVersion.Name = "lblNewVersion";
			this.lblNewVersion.Size = new System.Drawing.Size(136, 17);
			this.lblNewVersion.TabIndex = 8;
			this.lblNewVersion.Text = "Alpha ?.XX";
			this.lblNewVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblNewVersion.Visible = false;
			this.lblNewVersion.MouseEnter += new System.EventHandler(this.pnlNewVersion_MouseEnter);
			// 
			// lblNewTitle
			// 
			this.lblNewTitle.BackColor = System.Drawing.Color.White;
			this.lblNewTitle.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold);
			this.lblNewTitle.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(83)), ((System.Byte)(83)), ((System.Byte)(83)));
			this.lblNewTitle.Location = new System.Drawing.Point(16, 82);
			this.lblNewTitle.Name = "lblNewTitle";
			this.lblNewTitle.Size = new System.Drawing.Size(136, 17);
			this.lblNewTitle.TabIndex = 9;
			this.lblNewTitle.Text = "Update Version";
			this.lblNewTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblNewTitle.Visible = false;
			this.lblNewTitle.MouseEnter += new System.EventHandler(this.pnlNewVersion_MouseEnter);
			// 
			// pnlNewVersion
			// 
			this.pnlNewVersion.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlNewVersion.BackgroundImage")));
			this.pnlNewVersion.Location = new System.Drawing.Point(3, 80);
			this.pnlNewVersion.Name = "pnlNewVersion";
			this.pnlNewVersion.Size = new System.Drawing.Size(168, 34);
			this.pnlNewVersion.TabIndex = 10;
			this.pnlNewVersion.Visible = false;
			this.pnlNewVersion.MouseEnter += new System.EventHandler(this.pnlNewVersion_MouseEnter);
			// 
			// lblNoNewUpdates
			// 
			this.lblNoNewUpdates.Font = new System.Drawing.Font("Verdana", 9.75F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.lblNoNewUpdates.Location = new System.Drawing.Point(0, 80);
			this.lblNoNewUpdates.Name = "lblNoNewUpdates";
			this.lblNoNewUpdates.Size = new System.Drawing.Size(168, 48);
			this.lblNoNewUpdates.TabIndex = 11;
			this.lblNoNewUpdates.Text = "Currently running the latest version.";
			this.lblNoNewUpdates.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblNoNewUpdates.Visible = false;
			// 
			// DownloadForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(482, 168);
			this.Controls.Add(this.lblNewVersion);
			this.Controls.Add(this.lblNewTitle);
			this.Controls.Add(this.lblCurrentVersion);
			this.Controls.Add(this.lblCurrentTitle);
			this.Controls.Add(this.pnlUpdateNowButton);
			this.Controls.Add(this.pnlCurrentVersion);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pnlNewVersion);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblNoNewUpdates);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, ((System.Drawing.FontStyle)(System.Drawing.FontStyle.Regular)), ((System.Drawing.GraphicsUnit)(System.Drawing.GraphicsUnit.Point)), ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "DownloadForm";
			this.ShowInTaskbar = false;
			this.Text = " Update Manager";
			this.Load += new System.EventHandler(this.DownloadForm_Load);
			this.panel1.ResumeLayout(false);
			this.pnlUpdateNowButton.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void pnlCurrentVersion_MouseEnter(object sender, System.EventArgs e)
		{
			// Runs only when the current panel is not already the highlighted one, so exactly one
			// of the two version panels ends up visible; the other pair of labels gets the Control
			// colour.
			if(pnlCurrentVersion.Visible == false || pnlNewVersion.Visible == true)
			{
				lnkNewFeatures.Visible = false;
				pnlCurrentVersion.Visible = true;
				this.lblCurrentVersion.BackColor = Color.White;
				this.lblCurrentTitle.BackColor = Color.White;
				this.lblFeatureDesc.Text = Globals.g_WebAutomation.CurrentFeatures;

				pnlNewVersion.Visible = false;
				this.lblNewVersion.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
				this.lblNewTitle.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
			}
		}

		private void pnlNewVersion_MouseEnter(object sender, System.EventArgs e)
		{
			// Mirror of the current-version handler; the detailed features link is shown only
			// while the new version is highlighted.
			if(pnlNewVersion.Visible == false || pnlCurrentVersion.Visible == true)
			{
				lnkNewFeatures.Visible = true;
				pnlNewVersion.Visible = true;
				this.lblNewVersion.BackColor = Color.White;
				this.lblNewTitle.BackColor = Color.White;
				this.lblFeatureDesc.Text = m_strNewFeatures;

				pnlCurrentVersion.Visible = false;
				this.lblCurrentVersion.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
				this.lblCurrentTitle.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);

			}
		}
		#endregion

		#region Events
		private void DownloadForm_Load(object sender, System.EventArgs e)
		{
			string strErrorMessage = "";
			bool bNeedUpgrade = false;

			try
			{
				// On failure, strErrorMessage holds the text set by NewVersionAvailable, and the
				// feature area falls back to the current version's features.
				if(!NewVersionAvailable(ref bNeedUpgrade, ref strErrorMessage))
				{
					System.Windows.Forms.MessageBox.Show(this, strErrorMessage, 
						"Problem while checking for an updated version.", 
						MessageBoxButtons.OK, MessageBoxIcon.Error);
                    lblFeatureDesc.Text = Globals.g_WebAutomation.CurrentFeatures;
                    return;
				}

				// With no upgrade, the "latest version" label is shown in the space where the
				// hidden new-version panel would sit.
				if(!bNeedUpgrade)
				{
					lblNoNewUpdates.Visible =true;
					return;
				}

				m_bRequiresInstall = false;
				// Each read passes a fallback of the wanted type, for example 1 for ReleaseType
				// and an empty string for WWWBase.
				m_nReleaseType = m_XmlMgr.GetValue("ReleaseType", 1);
				m_dblNewVersion = m_XmlMgr.GetValue("NewVersion", m_dblNewVersion);
				m_strNewFeatures = m_XmlMgr.GetValue("NewFeature", "");		
				m_strWWWBase = Product.ProductInformation.IxmerioDomain + m_XmlMgr.GetValue("WWWBase", "");
				if(m_XmlMgr.GetValue("NeedToInstall", false))
					m_bRequiresInstall = true;

				//present to user
				pnlNewVersion.Visible = true;
				lblNewTitle.Visible = true;
				lblNewVersion.Visible = true;
				pnlUpdateNowButton.Visible = true;
				// Called with null arguments to force the highlight; the guard passes because the
				// current panel is still visible at this point, so the current panel is hidden.
				pnlNewVersion_MouseEnter(null,null);

				UpdateVersion(this.lblNewVersion, m_nReleaseType, m_dblNewVersion);
				lblFeatureDesc.Text = m_strNewFeatures;
			}
			catch(Exception ex)
			{
                Globals.ShowError(ex, "DownloadForm_Load");
			}
		}

		/// <summary>
		/// Formats the version with two decimals, for example Beta with 1.5 gives "Beta 1.50"; any
		/// release type other than Alpha or Beta shows only the number.
		/// </summary>
		private void UpdateVersion(Label label, int nReleaseType, double dblVersion)
		{
			if(nReleaseType == (int)Product.ProductInformation.VersionReleaseTypes.Alpha)
				label.Text = "Alpha " + dblVersion.ToString("0.00");
			else if(nReleaseType == (int)Product.ProductInformation.VersionReleaseTypes.Beta)
				label.Text = "Beta " + dblVersion.ToString("0.00");
			else
				label.Text = dblVersion.ToString("0.00");
		}
		#endregion

		#region Buttons
		private void pnlUpdateNowButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The panel and its label share these handlers; the down image plus a one-pixel label
			// shift make the button look pressed.
			pnlUpdateNowButton.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.DownloadButtonDown.gif"));

			lblUpdateNow.Top = lblUpdateNow.Top + 1;
			lblUpdateNow.Left = lblUpdateNow.Left + 1;
		}

		private void pnlUpdateNowButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Reverses MouseDown exactly, so the two handlers must stay paired or the label drifts
			// by one pixel per click.
			pnlUpdateNowButton.BackgroundImage = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.DownloadButton.gif"));

			lblUpdateNow.Top = lblUpdateNow.Top - 1;
			lblUpdateNow.Left= lblUpdateNow.Left - 1;
		}

		private void pnlUpdateNowButton_Click(object sender, System.EventArgs e)
		{
			string strCommandLine = "";
			string strUpdateExe = "";
			// The globals are updated before anything is launched, so the rest of the application
			// sees no pending update even if the launch below fails.
			Globals.g_WebAutomation.CurrentFeatures = m_strNewFeatures;
			Globals.g_WebAutomation.NewVersionAvailable = false;

			// The result is ignored; any failure has already been reported to the user inside the
			// call.
			CheckIfUpdateManagerNeedsUpdating();

			if(m_bRequiresInstall)
			{
				LaunchInstallToUpdate();
				this.Close();
				return;
			}

			// Builds name="value" pairs separated by spaces; quotes are stripped from WWWBase so a
			// quote in the server value cannot end its quoted field early.
			strCommandLine += "ProductNameDesc=\"FunctionalTester\" ";
			strCommandLine += "DestinationFolder=\"" + ProductInformation.PATH_BasePath + "\" ";
			strCommandLine += "WWWBase=\"" + m_strWWWBase.Replace("\"", "") + "\" ";
			strCommandLine += "LaunchExe=\"" + System.Windows.Forms.Application.ExecutablePath + "\" ";
			strCommandLine += "Title=\"Updating Ixmerio Functional Tester\" ";

			// The update manager lives in a folder that sits beside the base path.
			strUpdateExe = ProductInformation.PATH_BasePath + @"\..\Update Manager\MidaniaUpdateManager.exe";
			FileInfo fi = new FileInfo(strUpdateExe);
			// If the executable is missing, the form stays open after the warning so the user can
			// retry.
			if(fi.Exists)
			{
				System.Diagnostics.Process.Start(fi.FullName, strCommandLine);
				this.Close();
			}
			else 			
			{
				System.Windows.Forms.MessageBox.Show(this, "Could not find Update Manager: '" + fi.FullName + "'. Try reinstalling the application and trying again.", 
					"Problem finding application", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}
		#endregion

		#region Update the Update Manager
		/// <summary>
		/// Reads the update manager's own settings file as XML to get its name, type and version,
		/// then asks the server whether it needs an upgrade. If so, it downloads three files in
		/// sequence, deriving each URL by replacing the previous file name. It returns false on any
		/// failure and true when nothing is needed or all downloads succeed.
		/// </summary>
		private bool CheckIfUpdateManagerNeedsUpdating()
		{
			string strRequestURL = "";
			int nProductType = -1;
			double dblProductVersion = 0;
			string strWebResult = "", strProductName = "", strWWWBase = "";
			XmlMgr.XmlMgr xmlMgr = new XmlMgr.XmlMgr();

			// With no settings file it returns false silently, and the caller continues with the
			// update.
			if(!xmlMgr.OpenXmlFile(ProductInformation.PATH_BasePath + @"\..\Update Manager\MidaniaUpdateManager.ini"))
				return false;

			strProductName = xmlMgr.GetValue("ProductName", strProductName);
			nProductType = xmlMgr.GetValue("ProductType", nProductType);
			dblProductVersion = xmlMgr.GetValue("ProductVersion", dblProductVersion);

			strRequestURL = ProductInformation.CreateRequestURL("Upgrade", strProductName, nProductType, dblProductVersion);
			if( WebConnection.GetWebPage(strRequestURL, ref strWebResult) != Common.WebConnection.SatusReturn.Ok)
			{
				System.Windows.Forms.MessageBox.Show(this, "Had a problem checking for update. Make sure you are connected to the internet and try again.", 
					"Problem downloading", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			// When parsing fails, the raw response itself is passed to the error display.
			if(!xmlMgr.LoadXmlStr(strWebResult))
			{
                Globals.ShowError(strWebResult, "CheckIfUpdateManagerNeedsUpdating");				
                return false;
			}

			// No upgrade is needed, so this counts as success.
			if(!xmlMgr.GetValue("NeedToUpgrade", false))
				return true;

			// download the new file!

			strWWWBase = ProductInformation.IxmerioDomain + xmlMgr.GetValue("WWWBase", "");
			
			// MidaniaUpdateManager.exe
			if(WebConnection.DownloadFile(strWWWBase, ProductInformation.PATH_BasePath + @"\..\Update Manager\MidaniaUpdateManager.exe") != Common.WebConnection.SatusReturn.Ok)
			{
				System.Windows.Forms.MessageBox.Show(this, "Had a problem downloading file '" + strWWWBase + "'. Make sure you are connected to the internet and try again. \r\n\r\nIf this persist, please contact Ixmerio Technologies support.", 
					"Problem downloading", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;				
			}

			// Common.dll
			strWWWBase = strWWWBase.Replace(@"MidaniaUpdateManager.exe", @"Common.dll");
			if(WebConnection.DownloadFile(strWWWBase, ProductInformation.PATH_BasePath + @"\..\Update Manager\Common.dll") != Common.WebConnection.SatusReturn.Ok)
			{
				System.Windows.Forms.MessageBox.Show(this, "Had a problem downloading file '" + strWWWBase + "'. Make sure you are connected to the internet and try again. \r\n\r\nIf this persist, please contact Ixmerio Technologies support.", 
					"Problem downloading", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;				
			}
			
			// Buttons.dll
			strWWWBase = strWWWBase.Replace(@"Common.dll", @"Buttons.dll");
			if(WebConnection.DownloadFile(strWWWBase, ProductInformation.PATH_BasePath + @"\..\Update Manager\Buttons.dll") != Common.WebConnection.SatusReturn.Ok)
			{
				System.Windows.Forms.MessageBox.Show(this, "Had a problem downloading file '" + strWWWBase + "'. Make sure you are connected to the internet and try again. \r\n\r\nIf this persist, please contact Ixmerio Technologies support.", 
					"Problem downloading", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;				
			}

			return true;
		}
		#endregion

		#region LaunchInstallToUpdate
		// This method launches the browser and takes the user
		// to the URL supplied.
		private void LaunchInstallToUpdate()
		{
			// Opens the default browser at the download base read during load.
			Common.Common.LoachDefaultBrowser(m_strWWWBase);
		}
		#endregion

		#region NewVersionAvailable
		// This method represents a public way for getting the
		// application states of if there is a new version available
		public bool NewVersionAvailable(ref bool bNeedUpdating)
		{
			// Convenience overload that discards the error message.
			string strErrorMessage = "";
			return NewVersionAvailable(ref bNeedUpdating, ref strErrorMessage);
		}
		#endregion

		private void lnkNewFeatures_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			 Globals.ShowCurrentFeatureUpdates();
		}

		public bool NewVersionAvailable(ref bool bNeedUpdating, ref string ErrorMsg)
		{
			string strRequestURL ="";
			string strWebResult = "";

			try
			{
				// Only the first call, or the first call after a failure, contacts the server;
				// later calls reuse the cached response.
				if(m_XmlMgr == null)
				{
					// Resets the highlight to the current version and labels it as Alpha with the
					// running version number.
					pnlCurrentVersion_MouseEnter(null,null);
					UpdateVersion(lblCurrentVersion, (int)Product.ProductInformation.VersionReleaseTypes.Alpha, Globals.VERSION);

					strRequestURL = ProductInformation.CreateRequestURL("Upgrade");
					if( WebConnection.GetWebPage(strRequestURL, ref strWebResult) != Common.WebConnection.SatusReturn.Ok)
					{
						ErrorMsg = "Had a problem checking for update. Make sure you are connected to the internet and try again.";
						return false;
					}

					m_XmlMgr = new XmlMgr.XmlMgr();

					if(!m_XmlMgr.LoadXmlStr(strWebResult))
					{
						ErrorMsg = "Had a problem loading update result.  Please contact Ixmerio Technologies support.";
						return false;
					}
				}
				// Read from the cached response on every call and published globally, so other
				// code sees the same answer.
				bNeedUpdating = m_XmlMgr.GetValue("NeedToUpgrade", false);
				Globals.g_WebAutomation.NewVersionAvailable = bNeedUpdating;
			}
			catch(Exception ex)
			{
                Globals.ShowError(ex, "NewVersionAvailable");
				ErrorMsg = "Had a problem loading update result.  Please contact Ixmerio Technologies support.";
				// Clearing the cache makes the next call fetch again instead of reusing a partial
				// result.
				m_XmlMgr = null;
				return false;
			}
			return true;
		}
	}

}
