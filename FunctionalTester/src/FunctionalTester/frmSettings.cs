/*
 * Fills the controls when the form loads and writes them back only on OK, then saves the settings
 * file and closes with DialogResult.OK; Cancel closes without writing anything. Paths, the report
 * choice, the update interval and the recent file count are read and written by key through the
 * static INIFile. The recording and image options go through FunctionalTester.INIValues.Settings
 * instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Product;

namespace FunctionalTester.Settings
{
	/// <summary>
	/// Tools > Options: edits the settings file keys the program reads (file locations, when a
	/// report is made, the recording options, the update check interval and the recent file
	/// count). File locations and the report choice are read at the next start.
	/// </summary>
	public class frmSettings : System.Windows.Forms.Form
	{
		/// <summary>
		/// This is shared by every instance and stays null until it is set, while Load and OK both
		/// use it, so it must be assigned before the form is shown.
		/// </summary>
		private static XmlMgr.XmlMgr m_INIFile = null;
		public static XmlMgr.XmlMgr INIFile
		{
			get { return m_INIFile; }
			set { m_INIFile = value; }
		}

		private System.Windows.Forms.Label lblScriptsPath;
		private System.Windows.Forms.TextBox txtScriptsPath;
		private System.Windows.Forms.Label lblReportPath;
		private System.Windows.Forms.TextBox txtReportPath;
		private System.Windows.Forms.Label lblGenerateReport;
		private System.Windows.Forms.ComboBox cboGenerateReport;
		private System.Windows.Forms.CheckBox chkSmartRecording;
		private System.Windows.Forms.CheckBox chkRecordAll;
		private System.Windows.Forms.CheckBox chkAttachedToLeft;
		private System.Windows.Forms.Label lblImageBuffer;
		private System.Windows.Forms.NumericUpDown numImageBuffer;
		private System.Windows.Forms.Label lblCompression;
		private System.Windows.Forms.NumericUpDown numCompression;
		private System.Windows.Forms.Label lblCheckUpdate;
		private System.Windows.Forms.NumericUpDown numCheckUpdate;
		private System.Windows.Forms.Label lblRecentFiles;
		private System.Windows.Forms.NumericUpDown numRecentFiles;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmSettings()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.lblScriptsPath = new System.Windows.Forms.Label();
			this.txtScriptsPath = new System.Windows.Forms.TextBox();
			this.lblReportPath = new System.Windows.Forms.Label();
			this.txtReportPath = new System.Windows.Forms.TextBox();
			this.lblGenerateReport = new System.Windows.Forms.Label();
			this.cboGenerateReport = new System.Windows.Forms.ComboBox();
			this.chkSmartRecording = new System.Windows.Forms.CheckBox();
			this.chkRecordAll = new System.Windows.Forms.CheckBox();
			this.chkAttachedToLeft = new System.Windows.Forms.CheckBox();
			this.lblImageBuffer = new System.Windows.Forms.Label();
			this.numImageBuffer = new System.Windows.Forms.NumericUpDown();
			this.lblCompression = new System.Windows.Forms.Label();
			this.numCompression = new System.Windows.Forms.NumericUpDown();
			this.lblCheckUpdate = new System.Windows.Forms.Label();
			this.numCheckUpdate = new System.Windows.Forms.NumericUpDown();
			this.lblRecentFiles = new System.Windows.Forms.Label();
			this.numRecentFiles = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblScriptsPath
			// 
			this.lblScriptsPath.Location = new System.Drawing.Point(8, 12);
			this.lblScriptsPath.Size = new System.Drawing.Size(130, 20);
			this.lblScriptsPath.Text = "Scripts folder:";
			// 
			// txtScriptsPath
			// 
			this.txtScriptsPath.Location = new System.Drawing.Point(140, 10);
			this.txtScriptsPath.Size = new System.Drawing.Size(250, 20);
			// 
			// lblReportPath
			// 
			this.lblReportPath.Location = new System.Drawing.Point(8, 38);
			this.lblReportPath.Size = new System.Drawing.Size(130, 20);
			this.lblReportPath.Text = "Reports folder:";
			// 
			// txtReportPath
			// 
			this.txtReportPath.Location = new System.Drawing.Point(140, 36);
			this.txtReportPath.Size = new System.Drawing.Size(250, 20);
			// 
			// lblGenerateReport
			// 
			this.lblGenerateReport.Location = new System.Drawing.Point(8, 64);
			this.lblGenerateReport.Size = new System.Drawing.Size(130, 20);
			this.lblGenerateReport.Text = "Generate report:";
			// 
			// cboGenerateReport
			// 
			this.cboGenerateReport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboGenerateReport.Items.AddRange(new object[] {
				Globals.ReportGenerateState.Always.ToString(),
				Globals.ReportGenerateState.Never.ToString(),
				Globals.ReportGenerateState.OnlyIfReportViewer.ToString()});
			this.cboGenerateReport.Location = new System.Drawing.Point(140, 62);
			this.cboGenerateReport.Size = new System.Drawing.Size(250, 21);
			// 
			// chkSmartRecording
			// 
			this.chkSmartRecording.Location = new System.Drawing.Point(8, 92);
			this.chkSmartRecording.Size = new System.Drawing.Size(380, 20);
			this.chkSmartRecording.Text = "Smart recording";
			// 
			// chkRecordAll
			// 
			this.chkRecordAll.Location = new System.Drawing.Point(8, 114);
			this.chkRecordAll.Size = new System.Drawing.Size(380, 20);
			this.chkRecordAll.Text = "Record all actions";
			// 
			// chkAttachedToLeft
			// 
			this.chkAttachedToLeft.Location = new System.Drawing.Point(8, 136);
			this.chkAttachedToLeft.Size = new System.Drawing.Size(380, 20);
			this.chkAttachedToLeft.Text = "Keep the browser attached to the window";
			// 
			// lblImageBuffer
			// 
			this.lblImageBuffer.Location = new System.Drawing.Point(8, 164);
			this.lblImageBuffer.Size = new System.Drawing.Size(200, 20);
			this.lblImageBuffer.Text = "Image border (pixels):";
			// 
			// numImageBuffer
			// 
			this.numImageBuffer.Location = new System.Drawing.Point(210, 162);
			this.numImageBuffer.Maximum = new decimal(1000);
			this.numImageBuffer.Minimum = new decimal(0);
			this.numImageBuffer.Size = new System.Drawing.Size(80, 20);
			// 
			// lblCompression
			// 
			this.lblCompression.Location = new System.Drawing.Point(8, 190);
			this.lblCompression.Size = new System.Drawing.Size(200, 20);
			this.lblCompression.Text = "Image compression (%):";
			// 
			// numCompression
			// 
			this.numCompression.Location = new System.Drawing.Point(210, 188);
			this.numCompression.Maximum = new decimal(100);
			this.numCompression.Minimum = new decimal(1);
			this.numCompression.Size = new System.Drawing.Size(80, 20);
			// 
			// lblCheckUpdate
			// 
			this.lblCheckUpdate.Location = new System.Drawing.Point(8, 216);
			this.lblCheckUpdate.Size = new System.Drawing.Size(200, 20);
			this.lblCheckUpdate.Text = "Check for updates every (days):";
			// 
			// numCheckUpdate
			// 
			this.numCheckUpdate.Location = new System.Drawing.Point(210, 214);
			this.numCheckUpdate.Maximum = new decimal(365);
			this.numCheckUpdate.Minimum = new decimal(0);
			this.numCheckUpdate.Size = new System.Drawing.Size(80, 20);
			// 
			// lblRecentFiles
			// 
			this.lblRecentFiles.Location = new System.Drawing.Point(8, 242);
			this.lblRecentFiles.Size = new System.Drawing.Size(200, 20);
			this.lblRecentFiles.Text = "Recent files:";
			// 
			// numRecentFiles
			// 
			this.numRecentFiles.Location = new System.Drawing.Point(210, 240);
			this.numRecentFiles.Maximum = new decimal(4);
			this.numRecentFiles.Minimum = new decimal(1);
			this.numRecentFiles.Size = new System.Drawing.Size(80, 20);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(234, 276);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(315, 276);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			// 
			// frmSettings
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(400, 310);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.lblScriptsPath, this.txtScriptsPath, this.lblReportPath, this.txtReportPath,
				this.lblGenerateReport, this.cboGenerateReport, this.chkSmartRecording, this.chkRecordAll,
				this.chkAttachedToLeft, this.lblImageBuffer, this.numImageBuffer, this.lblCompression,
				this.numCompression, this.lblCheckUpdate, this.numCheckUpdate, this.lblRecentFiles,
				this.numRecentFiles, this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSettings";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Options";
			this.Load += new System.EventHandler(this.frmSettings_Load);
			this.ResumeLayout(false);
		}

		private void frmSettings_Load(object sender, System.EventArgs e)
		{
			txtScriptsPath.Text = INIFile.GetValue("Settings/FileLocation/ScriptsPath", ProductInformation.PATH_ScriptPath);
			txtReportPath.Text = INIFile.GetValue("Settings/FileLocation/ReportPath", ProductInformation.PATH_ReportPath);
			// When the key is missing, the report state now in use is the default. A stored text
			// that matches none of the enum names added to the list leaves SelectedIndex at -1,
			// and the next line then falls back to OnlyIfReportViewer.
			cboGenerateReport.SelectedItem = INIFile.GetValue("Settings/Report/GenerateReport", Globals.g_ReportGenerateState.ToString());
			if (cboGenerateReport.SelectedIndex < 0)
				cboGenerateReport.SelectedItem = Globals.ReportGenerateState.OnlyIfReportViewer.ToString();

			chkSmartRecording.Checked = FunctionalTester.INIValues.Settings.SmartRecording;
			chkRecordAll.Checked = FunctionalTester.INIValues.Settings.RecordAll;
			chkAttachedToLeft.Checked = FunctionalTester.INIValues.Settings.AttachedToLeft;
			// Stored values are clamped to each control's Minimum and Maximum, because setting
			// NumericUpDown.Value outside that range throws. For example, a stored border of 1500
			// shows as 1000, and a compression of 0 shows as 1.
			numImageBuffer.Value = Math.Max(0, Math.Min(1000, FunctionalTester.INIValues.Settings.ImageBuffer));
			numCompression.Value = Math.Max(1, Math.Min(100, FunctionalTester.INIValues.Settings.CompressionOfImage));
			// Missing keys default to a 1-day update interval and 4 recent files.
			numCheckUpdate.Value = Math.Max(0, Math.Min(365, INIFile.GetValue(FunctionalTester.INIValues.CheckUpdateEveryXDays, 1)));
			numRecentFiles.Value = Math.Max(1, Math.Min(4, INIFile.GetValue("TotalRecentFiles", 4)));
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			INIFile.SetValue("Settings/FileLocation/ScriptsPath", txtScriptsPath.Text);
			INIFile.SetValue("Settings/FileLocation/ReportPath", txtReportPath.Text);
			// SelectedItem is not null here, because Load always selects an item and the drop-down
			// list allows no typed text.
			INIFile.SetValue("Settings/Report/GenerateReport", (string)cboGenerateReport.SelectedItem);

			FunctionalTester.INIValues.Settings.SmartRecording = chkSmartRecording.Checked;
			FunctionalTester.INIValues.Settings.RecordAll = chkRecordAll.Checked;
			FunctionalTester.INIValues.Settings.AttachedToLeft = chkAttachedToLeft.Checked;
			FunctionalTester.INIValues.Settings.ImageBuffer = (int)numImageBuffer.Value;
			FunctionalTester.INIValues.Settings.CompressionOfImage = (long)numCompression.Value;
			INIFile.SetValue(FunctionalTester.INIValues.CheckUpdateEveryXDays, (int)numCheckUpdate.Value);
			INIFile.SetValue("TotalRecentFiles", (int)numRecentFiles.Value);
			// All the keys above are written in one save, and the dialog result is set only after
			// the save returns.
			INIFile.SaveXmlFile();

			this.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.Close();
		}
	}
}
