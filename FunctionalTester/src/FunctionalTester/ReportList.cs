/*
 * Shows saved test reports in a small tool window, grouped under script headings, and opens the
 * chosen one in a separate viewer program. Each time the window becomes visible it clears the tree
 * and rebuilds it from the report files on disk, using each file's script name and results. The
 * Show All link repeats that rebuild without the ten-file limit. AddReport, node selection, Delete
 * and View all share m_strSelectedReport: AddReport and selection set it, Delete clears it, and
 * View reads it. Closing only hides the form, so the same instance is reused.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using XmlMgr;
using ElroLor.CalriRen;

namespace FunctionalTester
{
	public class ReportList : System.Windows.Forms.Form
	{
		private Buttons.Button btnViewReport;
		private ElroLor.CalriRen.TreeView trvReportView;
		private Buttons.Button btnDelete;
		private System.Windows.Forms.ContextMenu menuReport;
		private System.Windows.Forms.MenuItem menuDelete;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.CheckBox chbAutoLaunch;
		private System.Windows.Forms.LinkLabel lnkShowAll;

		/// <summary>
		/// Reads and writes the checkbox directly. The checkbox starts checked, and this form never
		/// reads the value itself.
		/// </summary>
		public bool AutoLaunch
		{
			set { chbAutoLaunch.Checked = value; }
			get {  return chbAutoLaunch.Checked; }
		}
		private System.ComponentModel.IContainer components;

		public ReportList()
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
			this.components = new System.ComponentModel.Container();
			this.btnViewReport = new Buttons.Button();
			this.trvReportView = new ElroLor.CalriRen.TreeView();
			this.btnDelete = new Buttons.Button();
			this.menuReport = new System.Windows.Forms.ContextMenu();
			this.menuDelete = new System.Windows.Forms.MenuItem();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.lnkShowAll = new System.Windows.Forms.LinkLabel();
			this.chbAutoLaunch = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnViewReport
			// 
			this.btnViewReport.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnViewReport.BackColor = System.Drawing.Color.Transparent;
			this.btnViewReport.ButtonSize = Buttons.enSize.Small;
			this.btnViewReport.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.btnViewReport.Location = new System.Drawing.Point(216, 4);
			this.btnViewReport.Name = "btnViewReport";
			this.btnViewReport.Size = new System.Drawing.Size(59, 28);
			this.btnViewReport.State = Buttons.enButtonState.Up;
			this.btnViewReport.TabIndex = 26;
			this.btnViewReport.text = "View";
			this.toolTip.SetToolTip(this.btnViewReport, "View selected report");
			this.btnViewReport.Click += new System.EventHandler(this.btnViewReport_Click);
			// 
			// trvReportView
			// 
			this.trvReportView.AllowDrop = true;
			this.trvReportView.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.trvReportView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.trvReportView.DefaultBackColor = System.Drawing.Color.White;
			this.trvReportView.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
			this.trvReportView.DropMarker = ((byte)(48));
			this.trvReportView.DropMarkerArrowsColor = System.Drawing.Color.Black;
			this.trvReportView.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
			this.trvReportView.DropMarkerColor = System.Drawing.Color.Gray;
			this.trvReportView.DropMarkerInvalidColor = System.Drawing.Color.Red;
			this.trvReportView.DropMarkerLeftArrow = ((byte)(48));
			this.trvReportView.DropMarkerRightArrow = ((byte)(20));
			this.trvReportView.FullRowSelect = true;
			this.trvReportView.Location = new System.Drawing.Point(4, 4);
			this.trvReportView.Name = "trvReportView";
			this.trvReportView.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
			this.trvReportView.Selectable = false;
			this.trvReportView.SelectedNode = null;
			this.trvReportView.ShowAsInvalidDropZone = false;
			this.trvReportView.ShowMarkersColumn = false;
			this.trvReportView.Size = new System.Drawing.Size(210, 68);
			this.trvReportView.TabIndex = 28;
			this.trvReportView.DoubleClick += new ElroLor.CalriRen.DoubleClick_EventHandler(this.trvReportView_DoubleClick);
			this.trvReportView.AfterTreeNodeSelect += new ElroLor.CalriRen.AfterTreeNodeSelect_EventHandler(this.trvReportView_AfterTreeNodeSelect);
			this.trvReportView.MouseUp += new ElroLor.CalriRen.MouseUp_EventHandler(this.trvReportView_MouseUp);
			// 
			// btnDelete
			// 
			this.btnDelete.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnDelete.BackColor = System.Drawing.Color.Transparent;
			this.btnDelete.ButtonSize = Buttons.enSize.Small;
			this.btnDelete.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.btnDelete.Location = new System.Drawing.Point(216, 36);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(59, 28);
			this.btnDelete.State = Buttons.enButtonState.Up;
			this.btnDelete.TabIndex = 29;
			this.btnDelete.text = "Delete";
			this.toolTip.SetToolTip(this.btnDelete, "Delete selected report");
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// menuReport
			// 
			this.menuReport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuDelete});
			// 
			// menuDelete
			// 
			this.menuDelete.Index = 0;
			this.menuDelete.Text = "Delete";
			this.menuDelete.Click += new System.EventHandler(this.menuDelete_Click);
			// 
			// lnkShowAll
			// 
			this.lnkShowAll.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.lnkShowAll.Enabled = false;
			this.lnkShowAll.Location = new System.Drawing.Point(224, 76);
			this.lnkShowAll.Name = "lnkShowAll";
			this.lnkShowAll.Size = new System.Drawing.Size(56, 16);
			this.lnkShowAll.TabIndex = 31;
			this.lnkShowAll.TabStop = true;
			this.lnkShowAll.Text = "Show All";
			this.toolTip.SetToolTip(this.lnkShowAll, "Show all reports within the reports directory");
			this.lnkShowAll.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkShowAll_LinkClicked);
			// 
			// chbAutoLaunch
			// 
			this.chbAutoLaunch.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.chbAutoLaunch.Checked = true;
			this.chbAutoLaunch.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chbAutoLaunch.Location = new System.Drawing.Point(4, 74);
			this.chbAutoLaunch.Name = "chbAutoLaunch";
			this.chbAutoLaunch.Size = new System.Drawing.Size(212, 16);
			this.chbAutoLaunch.TabIndex = 30;
			this.chbAutoLaunch.Tag = "Automatically launch report viewer once script finishes running.";
			this.chbAutoLaunch.Text = "Automatically launch report viewer";
			// 
			// ReportList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(276, 94);
			this.Controls.Add(this.lnkShowAll);
			this.Controls.Add(this.chbAutoLaunch);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.trvReportView);
			this.Controls.Add(this.btnViewReport);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(284, 120);
			this.Name = "ReportList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Report Viewer";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ReportView_Closing);
			this.Load += new System.EventHandler(this.ReportView_Load);
			this.VisibleChanged += new System.EventHandler(this.ReportList_VisibleChanged);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Path of the report that View opens. An empty string means there is nothing to view.
		/// </summary>
		string m_strSelectedReport = "";

		/// <summary>
		/// Builds the node's display markup, then looks for a heading whose markup matches,
		/// ignoring case. If one exists, the report is inserted in creation order and selected.
		/// Otherwise a new heading is added at the end of the tree with the report as its only
		/// child.
		/// </summary>
		public void AddReport(string ScriptName, string strReportFilename, ReportView.OverAllResults overAllResults)
		{
			string[] strSplit; 
			ElroLor.CalriRen.TreeNode tmpTreeNode;
			ReportStruct stuReportStruct = new ReportStruct();
			string strDisplay;
			int idx, idx2, nNewNode;

			// The name is wrapped before the comparison below, so heading texts are compared as
			// markup. Names that differ only in case share one heading.
			ScriptName = @"<Font Style=""Bold"">" + ScriptName + @"</Font>";
			strSplit = strReportFilename.Split('\\');
			// Long paths are shortened to the root and the last two parts, for example
			// C:\a\b\c\r.nrpt becomes C:\...\c\r.nrpt. The full path is kept in the Alt attribute.
			if (strSplit.Length > 4)
				strDisplay = strSplit[0] + @"\...\" + strSplit[strSplit.Length-2] + @"\" + strSplit[strSplit.Length-1];
			else
				strDisplay = strReportFilename;

			strDisplay = @"<Font Alt=""" + strReportFilename + "  CREATION DATE: " + overAllResults.ReportCreationDate.ToString() + @""">" + strDisplay + @"</Font>";
			strDisplay = ReportView.ReportView.AddDisplayImage(overAllResults.OverallResult, strDisplay);

			stuReportStruct.ReportFilename = strReportFilename;
			stuReportStruct.CreationTime = overAllResults.ReportCreationDate;

			for (idx = 0; idx < trvReportView.Nodes.Count; idx++)
				if(trvReportView.Nodes[idx].Text.ToLower() == ScriptName.ToLower())
				{
					// If no child was created later, idx2 ends at Count and the report is
					// appended. For example, with children from 10:00 and 12:00, a report from
					// 11:00 stops at idx2 = 1 and lands between them.
					idx2 = 0;
					// Children stay in ascending creation order, so the new report goes before the
					// first existing one created later.
					for (idx2 = 0; idx2 < trvReportView.Nodes[idx].Nodes.Count; idx2++)
						if(((ReportStruct)trvReportView.Nodes[idx].Nodes[idx2].Tag).CreationTime > stuReportStruct.CreationTime)
							break;
					tmpTreeNode = new ElroLor.CalriRen.TreeNode();
					tmpTreeNode.Text = strDisplay;
					tmpTreeNode.Tag = stuReportStruct;
					nNewNode = trvReportView.Nodes[idx].Nodes.Insert(idx2, tmpTreeNode);
					// Makes a just-added report the one View opens, so ViewCurrentReport right
					// after AddReport shows it.
					m_strSelectedReport = strReportFilename;
					trvReportView.ExpandAll();
					trvReportView.Nodes[idx].Nodes[nNewNode].Selected = true;
					return;
				}
			
			// A script heading has a null Tag, and only report nodes carry a ReportStruct. The
			// selection and delete handlers rely on this.
			tmpTreeNode = trvReportView.Nodes.Add(ScriptName, null);
			tmpTreeNode.Nodes.Add(strDisplay, stuReportStruct);

			m_strSelectedReport = strReportFilename;

			trvReportView.ExpandAll();
		}

		public void ViewCurrentReport()
		{
			btnViewReport_Click(null, null);
		}

		private void btnViewReport_Click(object sender, System.EventArgs e)
		{
			string ExecPath = "";
			string strArgs = "";
			// The sender and e arguments are unused, so ViewCurrentReport and the double-click
			// handler can pass null. With no selected path nothing is launched.
			if (m_strSelectedReport != null && m_strSelectedReport.Length > 0)
			{
				// The viewer is looked for in the product base directory.
				ExecPath = System.IO.Path.Combine(Product.ProductInformation.PATH_BasePath, "ReportViewer.exe");
				// Quoted so a path with spaces reaches the viewer as one argument.
				strArgs = "\"" + m_strSelectedReport + "\"";
				System.Diagnostics.Process.Start(ExecPath, strArgs);
			}
		}

		private void trvReportView_AfterTreeNodeSelect(object sender, ElroLor.CalriRen.TreeNode treeNode)
		{
			// Selecting a script heading selects its first report instead.
			if (treeNode.Tag == null)
			{
				// A heading with no reports leaves the previous selection unchanged.
				if (treeNode.FirstNode == null)
					return;
				treeNode = treeNode.FirstNode;
			}

			m_strSelectedReport = ((ReportStruct)treeNode.Tag).ReportFilename;
		}

		private void trvReportView_DoubleClick(object sender, EventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs, ref bool Cancel)
		{
			ViewCurrentReport();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			DeleteReport(trvReportView.SelectedNode);
		}

		/// <summary>
		/// Deleting a heading deletes each of its reports. Removing the last report also removes
		/// the heading, and the heading itself then returns at the Parent check.
		/// </summary>
		private void DeleteReport(ElroLor.CalriRen.TreeNode treeNode)
		{
			ElroLor.CalriRen.TreeNode tmpTreeNode;
			string strPath = "";
			
			if (trvReportView.SelectedNode == null)
				return;

			// Children go first, from the last one, so removing nodes never shifts the ones still
			// to be visited.
			for (int nChild = treeNode.Nodes.Count - 1; nChild >= 0; nChild--)
				DeleteReport(treeNode.Nodes[nChild]);
		
			// Top-level nodes and nodes without a ReportStruct are not files, so they stop here.
			if(treeNode.Parent == null || treeNode.Tag == null)
				return;

			strPath = ((ReportStruct)treeNode.Tag).ReportFilename;

			// If the file is already gone, only the node is removed. If File.Delete throws, the
			// message is shown and the node stays, because Remove comes after the delete.
			try
			{
				if (File.Exists(strPath))
					File.Delete(strPath);

				tmpTreeNode = treeNode.Parent;
				treeNode.Remove();

				// A heading left with no reports is removed as well.
				if (tmpTreeNode != null && tmpTreeNode.Nodes.Count == 0)
					tmpTreeNode.Remove();
			}
			catch
			{
				MessageBox.Show("Had a problem deleting the report '" + strPath + "'.", "Problem deleting", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// After a delete nothing is selected, so View does nothing until a new node is chosen.
			m_strSelectedReport = "";
		}

		private void LoadAllPreviousReports(bool bShowAllReports)
		{
			int nIdx = 0;
			int tmpInt=0;
			int j = 0;
			string[] Files;
			XmlMgr.XmlMgr xml = new XmlMgr.XmlMgr();
			// Rebuilding from scratch drops anything added since the last load. The tree then
			// matches only what is on disk.
			trvReportView.Nodes.Clear();

			// Ensures the report directory exists before GetFiles reads it.
			Common.Common.CreateDirectory(Product.ProductInformation.PATH_ReportPath);
			Files = System.IO.Directory.GetFiles(Product.ProductInformation.PATH_ReportPath, "*.nrpt"); 
			lnkShowAll.Enabled = false;


			// Only when more than ten files exist and not all are wanted is the list cut to the
			// ten newest. The Show All link is enabled just in that case.
			if (!bShowAllReports && Files.Length > 10)
			{
				string[] tmpArray = new string[10];
				// Keys put the date first, in a fixed-width format, so sorting them as strings
				// sorts them by creation time. The four-digit index after the date breaks ties
				// between equal times.
				System.Collections.ArrayList arrDates = new System.Collections.ArrayList();
				//IN case there is already more files than 10
				for (nIdx = 0; nIdx<Files.Length; nIdx++)
					arrDates.Add(System.IO.Directory.GetCreationTime(Files[nIdx]).ToString("yyyy/MM/dd HH:mm:ss") + "_" + nIdx.ToString("0000"));

				arrDates.Sort();

				// Starting at the last key, the loop condition allows at most ten steps. For
				// example, with 15 files nIdx runs from 14 down to 5. Because Count is above 10,
				// the nIdx > 0 test never cuts this short.
				nIdx = arrDates.Count-1;
				// Walks from the newest key downwards, filling tmpArray newest first.
				for (j=0; nIdx>0 && nIdx>arrDates.Count-10-1; nIdx--)
				{
					// The last four characters of a key give back the position in Files, for
					// example "_0012" gives Files[12].
					tmpInt = Common.Parser.Int32Parser(((string)arrDates[nIdx]).Substring(((string)arrDates[nIdx]).Length-4, 4));
					// tmpArray is filled newest first. Headings are created in that order, while
					// AddReport still orders reports inside each heading by date.
					tmpArray[j] = Files[tmpInt];
					j++;
				}

				Files = tmpArray;
				lnkShowAll.Enabled = true;
			}

			for (nIdx = 0; nIdx<Files.Length; nIdx++)
			{
				// One parser is reused for every file. A file without ScriptName is filed under
				// "unKnown".
				xml.OpenXmlFile(Files[nIdx]);
				ReportView.OverAllResults overAllResults = new ReportView.OverAllResults(xml);
				AddReport(xml.GetValue("ScriptName", "unKnown"), Files[nIdx], overAllResults);
			}
		}

		private void ReportView_Load(object sender, System.EventArgs e)
		{
			ElroLortyles.ElroLortyles.SetVisualDefaults(trvReportView);
			// Registers the "Bold" style that the script heading markup in AddReport refers to.
			trvReportView.AddStyle("Bold", Color.Black, Color.White, new Font("Verdana", 8.25F, FontStyle.Bold), Cursors.Default);
			trvReportView.AllowDrop = false;
		}

		private void trvReportView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e, ElroLor.TelnoTro.OTTEventArgs ottEventArgs)
		{
			int X, Y;
			ElroLor.CalriRen.TreeNode selectedNode = null;
			// The menu only opens on a right click while a node is selected.
			if (e.Button != MouseButtons.Right || trvReportView.SelectedNodes.Length == 0)
				return;

			selectedNode = trvReportView.SelectedNode;

			// Puts the menu just below the selected node, clear of the markers column and the
			// header.
			X = Math.Max(selectedNode.Bounds.X, trvReportView.MarkersWidth) + 25;
			Y = Math.Max(selectedNode.Bounds.Y, trvReportView.ColumnsHeaderHeight) + selectedNode.Bounds.Height;
			menuReport.Show(trvReportView, new Point(X, Y));
		}

		private void menuDelete_Click(object sender, System.EventArgs e)
		{
			// Shares the button's path, so both act on the currently selected node.
			btnDelete_Click(null, null);
		}

		private void ReportView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Hiding instead of closing keeps the form reusable. Each time it is shown again,
			// VisibleChanged reloads only the ten newest.
			Hide();
			e.Cancel = true;

		}

		private void ReportList_VisibleChanged(object sender, System.EventArgs e)
		{
			// Reloading happens only on show, not on hide. Each reopening therefore returns to the
			// ten-file list and disables Show All again, unless ten or fewer files exist.
			if (Visible)
				LoadAllPreviousReports(false);
		}

		private void lnkShowAll_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			LoadAllPreviousReports(true);
		}

	}
}
