/*
 * Hosts a report viewer window that loads an XML run report into a tree of actions and shows an
 * HTML page and a function list for whichever action is selected. LoadReport walks the XML
 * recursively through LoadTreeView, tallying error, warning and informational states, then
 * replaces the root node's Tag with an OverAllResults summary that later casts depend on. Pages
 * are written once into a per-instance temporary folder and reused on later selections. That
 * folder is emptied whenever another report is opened, and removed when the window closes. The
 * browser control only follows navigations started through Navigate.
 */
using System;
using System.Drawing;
using System.Xml;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using ElroLor;

using ReportView;
using Buttons;
using Common;
using XmlMgr;
using WebAutomationReferences;
using Win32Api;
using AxSHDocVw;

namespace ReportViewer
{
	public class ReportViewer : System.Windows.Forms.Form
	{
		/// <summary>
		/// Embedded browser that shows the generated HTML pages; it is guarded by
		/// m_AllowNavigation.
		/// </summary>
		private AxSHDocVw.AxWebBrowser webMain;
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Per-load tallies; LoadReport resets them and LoadTreeView increments them, and
        /// ShowOverallResults writes them into the summary page.
        /// </summary>
        private int m_nTotalErrors = 0;
        private int m_nTotalWarnings = 0;
        private int m_nTotalInformationals = 0;
        private Panel pnlBottomRightCorner;
        private Panel pnlTopPanelRounded;
        private Panel pnlBottomLine;
        private Panel pnlBottomLeftCorner;
        private Panel pnlRightLine;
        private Label label1;
        private Label lblTotalTime;
		private Panel pnlExpander;
        private Panel pnlDecriptiveTop;
		private ElroLor.CalriRen.TreeView ReporterTreeView;
		private Panel LeftLine;
        /// <summary>
        /// Holds the viewer's own settings file, kept apart from m_xmlMgr, which holds the open
        /// report.
        /// </summary>
        private XmlMgr.XmlMgr m_MyXmlINIFile = new XmlMgr.XmlMgr();
		/// <summary>
		/// Starts true to match the designer's 64-pixel header; ReportViewer_Load collapses it
		/// through the property.
		/// </summary>
		private bool m_Expaned = true;
        /// <summary>
        /// Setting this swaps the arrow image, sets the header to 64 or 30 pixels, moves the
        /// function panel directly below it and resizes the outer container.
        /// </summary>
        private bool Expaned
		{
			get{ return m_Expaned; }
			set
			{
				m_Expaned = value;
				if(m_Expaned)
				{
					pnlExpander.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ReportViewer.Images.ArrowsDown.gif"));
                    pnlDecriptiveTop.Height = 64;
				}
				else
				{
					pnlExpander.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("ReportViewer.Images.ArrowsRight.gif"));
					pnlDecriptiveTop.Height = 30;
				}
                // Without this the function panel would stay where it was and overlap or leave a
                // gap after the header height changes.
                pnlUnderlyingFunctions.Top = pnlDecriptiveTop.Bottom;
				RefreshMainDescHeight();
			}
		}
		/// <summary>
		/// One-shot permission: Navigate sets it and webMain_BeforeNavigate2 consumes it, so each
		/// call lets exactly one navigation through.
		/// </summary>
		private bool m_AllowNavigation = false;
		private string PATH_BasePath = "";
		private string PATH_ImagePath = "";
		/// <summary>
		/// Per-instance folder of the form BasePath\Temp\NNNNN\; the trailing separator lets file
		/// names be appended directly.
		/// </summary>
		private string PATH_TempPath = "";
		private string m_strTitleBar = "";
		/// <summary>
		/// Stays null when no arguments are given, which is how ReportViewer_Load decides whether
		/// to open a file at startup.
		/// </summary>
		private string m_strQuickLaunchFile = null;
		/// <summary>
		/// Seeded from the current millisecond and used only to pick the temporary folder name.
		/// </summary>
		private System.Random m_Random = new Random(System.DateTime.Now.Millisecond);
		/// <summary>
		/// Holds the currently opened report document; tree nodes keep XPaths that are resolved
		/// against it later.
		/// </summary>
		private XmlMgr.XmlMgr m_xmlMgr = new XmlMgr.XmlMgr();
		private Splitter mainSplitter;
		private MainMenu mainMenu1;
		private MenuItem menuItem1;
		private MenuItem menuOpen;
		private MenuItem menuItem2;
		private MenuItem menuAbout;
		private System.Windows.Forms.OpenFileDialog OpenReportDialog;
        private LinkLabel lnkViewFunctions;
        /// <summary>
        /// Setting this colors the header by state: green, yellow, red or white; Exception,
        /// Informational and any other state leave the previous color.
        /// </summary>
        private WebAutomationReferences.Globals.enState ActionResult
		{
			get{ return m_ActionResult; }
			set
			{
				m_ActionResult = value;
				switch(m_ActionResult)
				{
					case WebAutomationReferences.Globals.enState.Successful:
						pnlDecriptiveTop.BackColor = Color.LightGreen;
						break;
					case WebAutomationReferences.Globals.enState.Warning:
						pnlDecriptiveTop.BackColor = Color.Yellow;
						break;
					case WebAutomationReferences.Globals.enState.Error:
						pnlDecriptiveTop.BackColor = Color.Red;
						break;
					case WebAutomationReferences.Globals.enState.NotSet:
						pnlDecriptiveTop.BackColor = Color.White;
						break;
				}
			}
		}
		/// <summary>
		/// Starts as Successful to match the LightGreen the designer gives the header.
		/// </summary>
		private WebAutomationReferences.Globals.enState m_ActionResult = WebAutomationReferences.Globals.enState.Successful;
        private Panel pnlMainDiscripter;
        private Panel pnlUnderlyingFunctions;
        private Panel panel2;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        private Panel panel6;
        private Panel panel7;
        private Panel panel8;
        private Panel panel9;
        private Panel panel10;
        private Panel panel11;
        private ElroLor.TelnoTro.ListView lvwFunctions;
        private Label label2;
        private Label label3;
        private Label lbStartTime;
        private Label lbFinishTime;
        private System.ComponentModel.IContainer components;
        private Panel panel12;

        /// <summary>
        /// Arguments are joined with spaces so that a path split into several arguments still forms
        /// one file name; for example {"My", "Run.nrpt"} becomes "My Run.nrpt ", and
        /// ReportViewer_Load trims the trailing space.
        /// </summary>
        public ReportViewer(string[] args)
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Keeps the designer title so that later captions can be rebuilt as "file - title" and
			// CheckAnotherApp can look for it.
			m_strTitleBar = this.Text;

			if(args.Length > 0)
			{
				// Concatenating onto the initial null works because C# treats a null string
				// operand as empty.
				for(int i = 0; i < args.Length; i++)
					m_strQuickLaunchFile += args[i] + " ";
			}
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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReportViewer));
            this.ReporterTreeView = new ElroLor.CalriRen.TreeView();
            this.webMain = new AxSHDocVw.AxWebBrowser();
            this.mainSplitter = new System.Windows.Forms.Splitter();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pnlMainDiscripter = new System.Windows.Forms.Panel();
            this.pnlUnderlyingFunctions = new System.Windows.Forms.Panel();
            this.lvwFunctions = new ElroLor.TelnoTro.ListView();
            this.panel11 = new System.Windows.Forms.Panel();
            this.panel10 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.panel7 = new System.Windows.Forms.Panel();
            this.panel8 = new System.Windows.Forms.Panel();
            this.panel9 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.pnlDecriptiveTop = new System.Windows.Forms.Panel();
            this.pnlExpander = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblTotalTime = new System.Windows.Forms.Label();
            this.LeftLine = new System.Windows.Forms.Panel();
            this.pnlRightLine = new System.Windows.Forms.Panel();
            this.pnlTopPanelRounded = new System.Windows.Forms.Panel();
            this.pnlBottomLine = new System.Windows.Forms.Panel();
            this.pnlBottomRightCorner = new System.Windows.Forms.Panel();
            this.pnlBottomLeftCorner = new System.Windows.Forms.Panel();
            this.lbFinishTime = new System.Windows.Forms.Label();
            this.lbStartTime = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel12 = new System.Windows.Forms.Panel();
            this.lnkViewFunctions = new System.Windows.Forms.LinkLabel();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuOpen = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuAbout = new System.Windows.Forms.MenuItem();
            this.OpenReportDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.webMain)).BeginInit();
            this.panel1.SuspendLayout();
            this.pnlMainDiscripter.SuspendLayout();
            this.pnlUnderlyingFunctions.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlDecriptiveTop.SuspendLayout();
            this.pnlTopPanelRounded.SuspendLayout();
            this.SuspendLayout();
            // 
            // ReporterTreeView
            // 
            this.ReporterTreeView.AllowDrop = true;
            this.ReporterTreeView.AltVisable = true;
            this.ReporterTreeView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ReporterTreeView.DefaultBackColor = System.Drawing.Color.White;
            this.ReporterTreeView.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
            this.ReporterTreeView.Dock = System.Windows.Forms.DockStyle.Left;
            this.ReporterTreeView.DropMarker = 48;
            this.ReporterTreeView.DropMarkerArrowsColor = System.Drawing.Color.Black;
            this.ReporterTreeView.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
            this.ReporterTreeView.DropMarkerColor = System.Drawing.Color.Gray;
            this.ReporterTreeView.DropMarkerInvalidColor = System.Drawing.Color.Red;
            this.ReporterTreeView.DropMarkerLeftArrow = 48;
            this.ReporterTreeView.DropMarkerRightArrow = -16;
            this.ReporterTreeView.FullRowSelect = true;
            this.ReporterTreeView.Location = new System.Drawing.Point(0, 0);
            this.ReporterTreeView.Name = "ReporterTreeView";
            this.ReporterTreeView.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
            this.ReporterTreeView.Selectable = false;
            this.ReporterTreeView.SelectedNode = null;
            this.ReporterTreeView.ShowAsInvalidDropZone = false;
            this.ReporterTreeView.ShowDropMarker = false;
            this.ReporterTreeView.ShowMarkersColumn = false;
            this.ReporterTreeView.Size = new System.Drawing.Size(200, 481);
            this.ReporterTreeView.TabIndex = 0;
            this.ReporterTreeView.BeforeTreeNodeMove += new ElroLor.CalriRen.BeforeTreeNodeMove_EventHandler(this.ReporterTreeView_BeforeTreeNodeMove);
            this.ReporterTreeView.AfterTreeNodeSelect += new ElroLor.CalriRen.AfterTreeNodeSelect_EventHandler(this.ReporterTreeView_AfterTreeNodeSelect);
            this.ReporterTreeView.AfterTreeNodeRefresh += new ElroLor.CalriRen.AfterTreeNodeRefresh_EventHandler(this.ReporterTreeView_AfterTreeNodeRefresh);
            // 
            // webMain
            // 
            this.webMain.ContainingControl = this;
            this.webMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webMain.Enabled = true;
            this.webMain.Location = new System.Drawing.Point(0, 96);
            this.webMain.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("webMain.OcxState")));
            this.webMain.Size = new System.Drawing.Size(589, 385);
            this.webMain.TabIndex = 1;
            this.webMain.DownloadBegin += new System.EventHandler(this.webMain_DownloadBegin);
            this.webMain.TitleChange += new AxSHDocVw.DWebBrowserEvents2_TitleChangeEventHandler(this.webMain_TitleChange);
            this.webMain.BeforeNavigate2 += new AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2EventHandler(this.webMain_BeforeNavigate2);
            // 
            // mainSplitter
            // 
            this.mainSplitter.Location = new System.Drawing.Point(200, 0);
            this.mainSplitter.Name = "mainSplitter";
            this.mainSplitter.Size = new System.Drawing.Size(3, 481);
            this.mainSplitter.TabIndex = 2;
            this.mainSplitter.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.webMain);
            this.panel1.Controls.Add(this.pnlMainDiscripter);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(203, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(589, 481);
            this.panel1.TabIndex = 3;
            // 
            // pnlMainDiscripter
            // 
            this.pnlMainDiscripter.Controls.Add(this.pnlUnderlyingFunctions);
            this.pnlMainDiscripter.Controls.Add(this.pnlDecriptiveTop);
            this.pnlMainDiscripter.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlMainDiscripter.Location = new System.Drawing.Point(0, 0);
            this.pnlMainDiscripter.Name = "pnlMainDiscripter";
            this.pnlMainDiscripter.Size = new System.Drawing.Size(589, 96);
            this.pnlMainDiscripter.TabIndex = 3;
            // 
            // pnlUnderlyingFunctions
            // 
            this.pnlUnderlyingFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlUnderlyingFunctions.BackColor = System.Drawing.Color.White;
            this.pnlUnderlyingFunctions.Controls.Add(this.lvwFunctions);
            this.pnlUnderlyingFunctions.Controls.Add(this.panel11);
            this.pnlUnderlyingFunctions.Controls.Add(this.panel10);
            this.pnlUnderlyingFunctions.Controls.Add(this.panel6);
            this.pnlUnderlyingFunctions.Controls.Add(this.panel2);
            this.pnlUnderlyingFunctions.Location = new System.Drawing.Point(0, 64);
            this.pnlUnderlyingFunctions.Name = "pnlUnderlyingFunctions";
            this.pnlUnderlyingFunctions.Size = new System.Drawing.Size(589, 32);
            this.pnlUnderlyingFunctions.TabIndex = 3;
            // 
            // lvwFunctions
            // 
            this.lvwFunctions.AltVisable = true;
            this.lvwFunctions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lvwFunctions.DefaultBackColor = System.Drawing.Color.White;
            this.lvwFunctions.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
            this.lvwFunctions.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
            this.lvwFunctions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvwFunctions.DropMarker = 48;
            this.lvwFunctions.DropMarkerArrowsColor = System.Drawing.Color.Black;
            this.lvwFunctions.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
            this.lvwFunctions.DropMarkerColor = System.Drawing.Color.Gray;
            this.lvwFunctions.DropMarkerInvalidColor = System.Drawing.Color.Red;
            this.lvwFunctions.DropMarkerLeftArrow = 48;
            this.lvwFunctions.DropMarkerRightArrow = 22;
            this.lvwFunctions.FullRowSelect = true;
            this.lvwFunctions.Location = new System.Drawing.Point(1, 7);
            this.lvwFunctions.MouseOverPreSelect = false;
            this.lvwFunctions.Name = "lvwFunctions";
            this.lvwFunctions.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
            this.lvwFunctions.Selectable = false;
            this.lvwFunctions.SelectedIndex = -1;
            this.lvwFunctions.SelectedItem = null;
            this.lvwFunctions.ShowAsInvalidDropZone = false;
            this.lvwFunctions.ShowMarkersColumn = false;
            this.lvwFunctions.Size = new System.Drawing.Size(587, 18);
            this.lvwFunctions.SmallImageList = null;
            this.lvwFunctions.TabIndex = 6;
            this.lvwFunctions.ViewablePoint = new System.Drawing.Point(0, 0);
            // 
            // panel11
            // 
            this.panel11.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(100)));
            this.panel11.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel11.Location = new System.Drawing.Point(0, 7);
            this.panel11.Name = "panel11";
            this.panel11.Size = new System.Drawing.Size(1, 18);
            this.panel11.TabIndex = 5;
            // 
            // panel10
            // 
            this.panel10.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(100)));
            this.panel10.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel10.Location = new System.Drawing.Point(588, 7);
            this.panel10.Name = "panel10";
            this.panel10.Size = new System.Drawing.Size(1, 18);
            this.panel10.TabIndex = 4;
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.panel7);
            this.panel6.Controls.Add(this.panel8);
            this.panel6.Controls.Add(this.panel9);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(589, 7);
            this.panel6.TabIndex = 3;
            // 
            // panel7
            // 
            this.panel7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(100)));
            this.panel7.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel7.Location = new System.Drawing.Point(7, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(575, 1);
            this.panel7.TabIndex = 1;
            // 
            // panel8
            // 
            this.panel8.BackColor = System.Drawing.Color.Transparent;
            this.panel8.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel8.BackgroundImage")));
            this.panel8.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel8.Location = new System.Drawing.Point(582, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(7, 7);
            this.panel8.TabIndex = 0;
            // 
            // panel9
            // 
            this.panel9.BackColor = System.Drawing.Color.Transparent;
            this.panel9.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel9.BackgroundImage")));
            this.panel9.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel9.Location = new System.Drawing.Point(0, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(7, 7);
            this.panel9.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel3);
            this.panel2.Controls.Add(this.panel4);
            this.panel2.Controls.Add(this.panel5);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 25);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(589, 7);
            this.panel2.TabIndex = 2;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(100)));
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(7, 6);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(575, 1);
            this.panel3.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.Transparent;
            this.panel4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel4.BackgroundImage")));
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(582, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(7, 7);
            this.panel4.TabIndex = 0;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Transparent;
            this.panel5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel5.BackgroundImage")));
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(7, 7);
            this.panel5.TabIndex = 2;
            // 
            // pnlDecriptiveTop
            // 
            this.pnlDecriptiveTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDecriptiveTop.BackColor = System.Drawing.Color.LightGreen;
            this.pnlDecriptiveTop.Controls.Add(this.pnlExpander);
            this.pnlDecriptiveTop.Controls.Add(this.label1);
            this.pnlDecriptiveTop.Controls.Add(this.lblTotalTime);
            this.pnlDecriptiveTop.Controls.Add(this.LeftLine);
            this.pnlDecriptiveTop.Controls.Add(this.pnlRightLine);
            this.pnlDecriptiveTop.Controls.Add(this.pnlTopPanelRounded);
            this.pnlDecriptiveTop.Controls.Add(this.lbFinishTime);
            this.pnlDecriptiveTop.Controls.Add(this.lbStartTime);
            this.pnlDecriptiveTop.Controls.Add(this.label3);
            this.pnlDecriptiveTop.Controls.Add(this.label2);
            this.pnlDecriptiveTop.Controls.Add(this.panel12);
            this.pnlDecriptiveTop.Controls.Add(this.lnkViewFunctions);
            this.pnlDecriptiveTop.Location = new System.Drawing.Point(0, 0);
            this.pnlDecriptiveTop.Name = "pnlDecriptiveTop";
            this.pnlDecriptiveTop.Size = new System.Drawing.Size(589, 64);
            this.pnlDecriptiveTop.TabIndex = 2;
            // 
            // pnlExpander
            // 
            this.pnlExpander.BackColor = System.Drawing.Color.Transparent;
            this.pnlExpander.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlExpander.BackgroundImage")));
            this.pnlExpander.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pnlExpander.Location = new System.Drawing.Point(8, 9);
            this.pnlExpander.Name = "pnlExpander";
            this.pnlExpander.Size = new System.Drawing.Size(12, 12);
            this.pnlExpander.TabIndex = 5;
            this.pnlExpander.Click += new System.EventHandler(this.pnlExpander_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(24, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Total Time:";
            // 
            // lblTotalTime
            // 
            this.lblTotalTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTotalTime.Location = new System.Drawing.Point(104, 8);
            this.lblTotalTime.Name = "lblTotalTime";
            this.lblTotalTime.Size = new System.Drawing.Size(328, 16);
            this.lblTotalTime.TabIndex = 6;
            // 
            // LeftLine
            // 
            this.LeftLine.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(100)));
            this.LeftLine.Dock = System.Windows.Forms.DockStyle.Left;
            this.LeftLine.Location = new System.Drawing.Point(0, 0);
            this.LeftLine.Name = "LeftLine";
            this.LeftLine.Size = new System.Drawing.Size(1, 56);
            this.LeftLine.TabIndex = 3;
            // 
            // pnlRightLine
            // 
            this.pnlRightLine.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(100)));
            this.pnlRightLine.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlRightLine.Location = new System.Drawing.Point(588, 0);
            this.pnlRightLine.Name = "pnlRightLine";
            this.pnlRightLine.Size = new System.Drawing.Size(1, 56);
            this.pnlRightLine.TabIndex = 2;
            // 
            // pnlTopPanelRounded
            // 
            this.pnlTopPanelRounded.Controls.Add(this.pnlBottomLine);
            this.pnlTopPanelRounded.Controls.Add(this.pnlBottomRightCorner);
            this.pnlTopPanelRounded.Controls.Add(this.pnlBottomLeftCorner);
            this.pnlTopPanelRounded.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlTopPanelRounded.Location = new System.Drawing.Point(0, 56);
            this.pnlTopPanelRounded.Name = "pnlTopPanelRounded";
            this.pnlTopPanelRounded.Size = new System.Drawing.Size(589, 8);
            this.pnlTopPanelRounded.TabIndex = 1;
            // 
            // pnlBottomLine
            // 
            this.pnlBottomLine.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(67)), ((System.Byte)(100)));
            this.pnlBottomLine.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottomLine.Location = new System.Drawing.Point(8, 7);
            this.pnlBottomLine.Name = "pnlBottomLine";
            this.pnlBottomLine.Size = new System.Drawing.Size(573, 1);
            this.pnlBottomLine.TabIndex = 1;
            // 
            // pnlBottomRightCorner
            // 
            this.pnlBottomRightCorner.BackColor = System.Drawing.Color.Transparent;
            this.pnlBottomRightCorner.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlBottomRightCorner.BackgroundImage")));
            this.pnlBottomRightCorner.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlBottomRightCorner.Location = new System.Drawing.Point(581, 0);
            this.pnlBottomRightCorner.Name = "pnlBottomRightCorner";
            this.pnlBottomRightCorner.Size = new System.Drawing.Size(8, 8);
            this.pnlBottomRightCorner.TabIndex = 0;
            // 
            // pnlBottomLeftCorner
            // 
            this.pnlBottomLeftCorner.BackColor = System.Drawing.Color.Transparent;
            this.pnlBottomLeftCorner.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlBottomLeftCorner.BackgroundImage")));
            this.pnlBottomLeftCorner.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlBottomLeftCorner.Location = new System.Drawing.Point(0, 0);
            this.pnlBottomLeftCorner.Name = "pnlBottomLeftCorner";
            this.pnlBottomLeftCorner.Size = new System.Drawing.Size(8, 8);
            this.pnlBottomLeftCorner.TabIndex = 2;
            // 
            // lbFinishTime
            // 
            this.lbFinishTime.Location = new System.Drawing.Point(168, 42);
            this.lbFinishTime.Name = "lbFinishTime";
            this.lbFinishTime.Size = new System.Drawing.Size(120, 12);
            this.lbFinishTime.TabIndex = 11;
            // 
            // lbStartTime
            // 
            this.lbStartTime.Location = new System.Drawing.Point(24, 42);
            this.lbStartTime.Name = "lbStartTime";
            this.lbStartTime.Size = new System.Drawing.Size(120, 12);
            this.lbStartTime.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(168, 26);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(120, 12);
            this.label3.TabIndex = 9;
            this.label3.Text = "Finish Time:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(24, 26);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 12);
            this.label2.TabIndex = 8;
            this.label2.Text = "Start Time:";
            // 
            // panel12
            // 
            this.panel12.Location = new System.Drawing.Point(0, 0);
            this.panel12.Name = "panel12";
            this.panel12.Size = new System.Drawing.Size(104, 24);
            this.panel12.TabIndex = 12;
            // 
            // lnkViewFunctions
            // 
            this.lnkViewFunctions.ActiveLinkColor = System.Drawing.Color.Blue;
            this.lnkViewFunctions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkViewFunctions.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lnkViewFunctions.LinkColor = System.Drawing.Color.Blue;
            this.lnkViewFunctions.Location = new System.Drawing.Point(432, 8);
            this.lnkViewFunctions.Name = "lnkViewFunctions";
            this.lnkViewFunctions.Size = new System.Drawing.Size(152, 16);
            this.lnkViewFunctions.TabIndex = 7;
            this.lnkViewFunctions.TabStop = true;
            this.lnkViewFunctions.Text = "Hide Underlying Functions";
            this.lnkViewFunctions.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkViewFunctions_LinkClicked);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem2});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuOpen});
            this.menuItem1.Text = "File";
            // 
            // menuOpen
            // 
            this.menuOpen.Index = 0;
            this.menuOpen.Text = "Open";
            this.menuOpen.Click += new System.EventHandler(this.menuOpen_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuAbout});
            this.menuItem2.Text = "Help";
            // 
            // menuAbout
            // 
            this.menuAbout.Index = 0;
            this.menuAbout.Text = "About";
            this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
            // 
            // ReportViewer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(792, 481);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.mainSplitter);
            this.Controls.Add(this.ReporterTreeView);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.MinimumSize = new System.Drawing.Size(500, 336);
            this.Name = "ReportViewer";
            this.Text = "Ixmerio Report Viewer";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ReportViewer_Closing);
            this.Load += new System.EventHandler(this.ReportViewer_Load);
            this.Closed += new System.EventHandler(this.ReportViewer_Closed);
            ((System.ComponentModel.ISupportInitialize)(this.webMain)).EndInit();
            this.panel1.ResumeLayout(false);
            this.pnlMainDiscripter.ResumeLayout(false);
            this.pnlUnderlyingFunctions.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlDecriptiveTop.ResumeLayout(false);
            this.pnlTopPanelRounded.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// The ActiveX browser and Windows Forms require a single-threaded apartment on the UI
		/// thread.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			try
			{
				Application.Run(new ReportViewer(args));
			}
			catch(Exception objException)
			{
				// Any exception that escapes the message loop is reported here instead of ending
				// the process with an unhandled error.
				Globals.ShowError(objException, "Main");
			}
		}

		/// <summary>
		/// Order matters here: paths must exist before settings are read and before a startup
		/// report writes pages into the temporary folder.
		/// </summary>
		private void ReportViewer_Load(object sender, System.EventArgs e)
		{
			int nLastBackSlash = Application.ExecutablePath.LastIndexOf(Path.DirectorySeparatorChar);
			this.PATH_BasePath = Application.ExecutablePath.Substring(0, nLastBackSlash);
			this.PATH_ImagePath = PATH_BasePath + "\\images\\";
			do
			{
				// Next(10000, 99999) yields five-digit names from 10000 to 99998, and the loop
				// retries until the name is not already taken by another instance.
				this.PATH_TempPath = this.PATH_BasePath + @"\Temp\" + m_Random.Next(10000, 99999).ToString() + @"\";
			}
			while( System.IO.Directory.Exists( this.PATH_TempPath ) );
			Common.Common.CreateDirectory(PATH_TempPath);
			LoadSettings();
			ElroLortyles.ElroLortyles.SetVisualDefaults(ReporterTreeView);
			ElroLortyles.ElroLortyles.SetVisualDefaults(lvwFunctions);

			if(m_strQuickLaunchFile != null)
				LoadReport(m_strQuickLaunchFile.Trim());

			// Three columns match the three sub-items that LoadFunctions fills on each row; their
			// widths are set per sub-item.
			this.lvwFunctions.Columns.Add("", 1);
			this.lvwFunctions.Columns.Add("", 1);
			this.lvwFunctions.Columns.Add("", 1);

			// The designer leaves the function panel visible, so this toggle hides it and sets the
			// link text to "View Underlying Functions".
			lnkViewFunctions_LinkClicked(null, null);
			Expaned = false;
		}

		/// <summary>
		/// Creates the settings file on first run; after that, stored values override the defaults
		/// passed in.
		/// </summary>
		private void LoadSettings()
		{
			if(!m_MyXmlINIFile.OpenXmlFile(PATH_BasePath + @"\ReportViewer.ini"))
				m_MyXmlINIFile.CreateXmlFile(PATH_BasePath + @"\ReportViewer.ini", "INI");

			Rectangle rBounds = this.Bounds;
			// The current bounds act as the default; only the stored width and height are applied,
			// not the position.
			m_MyXmlINIFile.GetFormValue("FormLocation/MainForm", ref rBounds);
			this.Height = rBounds.Height;
			this.Width = rBounds.Width;

			mainSplitter.SplitPosition = m_MyXmlINIFile.GetValue("FormLocation/SplitPosition", mainSplitter.SplitPosition);
		}

        /// <summary>
        /// Restores the empty state after a failed load: base title, no nodes, blank labels, no
        /// function rows and a blank page.
        /// </summary>
        private void ClearDisplay()
		{
			this.Text = m_strTitleBar;
			ReporterTreeView.Nodes.Clear();
			lblTotalTime.Text = "";
			lbStartTime.Text = "";
			lbFinishTime.Text = "";
			lvwFunctions.Items.Clear();
			Navigate("about:blank");
		}

        /// <summary>
        /// Returns false and reports the problem when the file is missing, cannot be parsed, or has
        /// no top-level Action node. Counters are reset before any checks, so they never carry over
        /// from the previous report.
        /// </summary>
        private bool LoadReport(string strFilename)
		{
			m_nTotalErrors = 0;
			m_nTotalWarnings = 0;
			m_nTotalInformationals = 0;
			if(!File.Exists(strFilename))
			{
				MessageBox.Show("Could not find file '" + strFilename + "'.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}			
			if(!m_xmlMgr.OpenXmlFile(strFilename))
			{
				ProblemLoadingFile(strFilename);
				return false;
			}
			ReporterTreeView.Nodes.Clear();
			this.Text = Common.Common.JustFilename(m_xmlMgr.Filename) + " - " + m_strTitleBar;
			// The tallies must be complete before LoadOverallResults and ShowOverallResults read
			// them.
			if(!LoadTreeView(m_xmlMgr.GetXmlNode("Actions/Action"), null))
			{
				ProblemLoadingFile(strFilename);
				return false;
			}

			LoadOverallResults();

			ReporterTreeView.ExpandAll();
			// Drops are turned off once loaded; BeforeTreeNodeMove also cancels every move.
			ReporterTreeView.AllowDrop = false;
			ShowOverallResults();
			if(ReporterTreeView.Nodes.Count > 0)
			{
				
				ReporterTreeView.Nodes[0].Selected = true;
				// The event handler is called directly so the first node's page and labels are
				// shown without waiting for a UI event.
				this.ReporterTreeView_AfterTreeNodeSelect(null, ReporterTreeView.Nodes[0]);
			}

            return true;
		}

        private void ProblemLoadingFile(string strFilename)
		{
			MessageBox.Show("Had a problem loading '" + strFilename + "'.\r\n\r\nCheck to ensure that it is of the format of Ixmerio Functional Report.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			ClearDisplay();
		}

        /// <summary>
        /// Builds the summary from the whole document and takes its start time from the first
        /// action that ran and its finish time from the last one. Storing it in Nodes[0].Tag
        /// replaces that node's ActionResults, so later code must cast the root's Tag to
        /// OverAllResults.
        /// </summary>
        private void LoadOverallResults()
		{
			if(ReporterTreeView.Nodes.Count <= 0)
				return;

			ElroLor.CalriRen.TreeNode[] arTreeNodes;
			ElroLor.CalriRen.TreeNode TreeNode;
			ActionResults actionResults;
            OverAllResults overallTotalResults = new OverAllResults(m_xmlMgr);
						
			arTreeNodes = ReporterTreeView.AllNodes;

			TreeNode = ReturnFirstRunAction(arTreeNodes);
			if(TreeNode != null)
			{
				actionResults = (ActionResults)TreeNode.Tag;
				overallTotalResults.StartTime = actionResults.StartTime;
			}

			TreeNode = ReturnLastRunAction(arTreeNodes);
			if(TreeNode != null)
			{
				actionResults = (ActionResults)TreeNode.Tag;
				overallTotalResults.FinishTime = actionResults.FinishTime;
			}

			ReporterTreeView.Nodes[0].Tag = overallTotalResults;
		}

        private void ShowOverallResults()
		{
			string strHTML = "";
			ElroLor.CalriRen.TreeNode[] arTreeNodes;
			OverAllResults overallResults;
			// Fixed name inside the per-instance folder, so the summary is built once per opened
			// report and reused afterwards.
			string strFilename = PATH_TempPath + "OverAllResults.htm";
			
			this.lvwFunctions.Items.Clear();
			this.RefreshFuntionDisplay();

			arTreeNodes = ReporterTreeView.AllNodes;
			// With one node or none there is nothing to summarise, and the blank page is shown
			// instead.
			if(arTreeNodes.Length <= 1)
				Navigate("about:blank");
			else
			{
				overallResults = (OverAllResults)ReporterTreeView.Nodes[0].Tag;
				this.ActionResult = overallResults.OverallResult;
				lbStartTime.Text = overallResults.StartTime.ToString();
				lbFinishTime.Text = overallResults.FinishTime.ToString();

				if(File.Exists(strFilename))
				{
					Navigate(strFilename);
					lblTotalTime.Text =  Globals.FormatTimeSpan(overallResults.TotalTime);
				}
				else
				{
					lblTotalTime.Text =  Globals.FormatTimeSpan(overallResults.TotalTime);
					// Fills the embedded template by swapping comment placeholders for values. The
					// displayed total is wall-clock time (finish minus start), and the summed
					// action time follows it in parentheses.
					strHTML = GetFile(Assembly.GetExecutingAssembly().GetManifestResourceStream("ReportViewer.OverallResults.htm"));
					strHTML = strHTML.Replace("<!--ScriptName-->", overallResults.ScriptName);
					strHTML = strHTML.Replace("<!--ScriptLocation-->", overallResults.ScriptLocation);
					strHTML = strHTML.Replace("<!--OverallResult-->", overallResults.OverallResult.ToString());
					strHTML = strHTML.Replace("<!--TotalTime-->", "<span title='Total time to complete running. NOTE: Using break points or manually stepping through increases this time.'>" + Globals.FormatTimeSpan(overallResults.FinishTime - overallResults.StartTime) + "</span> <span title='Total time spent to run each action.'><font size=1>(<b><i>Action Time:</i></b>" + Globals.FormatTimeSpan(overallResults.TotalTime) + ")</font></span>");
					strHTML = strHTML.Replace("<!--StartTime-->", overallResults.StartTime.ToString());
					strHTML = strHTML.Replace("<!--FinishTime-->", overallResults.FinishTime.ToString());
					strHTML = strHTML.Replace("<!--ImageDirectory-->", PATH_ImagePath);
					strHTML = strHTML.Replace("<!--TotalErrors-->", m_nTotalErrors.ToString());
					strHTML = strHTML.Replace("<!--TotalWarnings-->", m_nTotalWarnings.ToString());
					strHTML = strHTML.Replace("<!--TotalInformationals-->", m_nTotalInformationals.ToString());
					Common.Common.SaveToFile(strFilename, strHTML);
					Navigate(strFilename);
				}
			}			
		}

        /// <summary>
        /// Starts at index 1, skipping index 0, and returns the first node whose state is not
        /// NotSet, meaning the action actually ran; it returns null when none ran.
        /// </summary>
        private ElroLor.CalriRen.TreeNode ReturnFirstRunAction(ElroLor.CalriRen.TreeNode[] arTreeNodes)
		{
			if(arTreeNodes == null)
				return null;

			ActionResults actionResults;
			for(int i = 1; i < arTreeNodes.Length; i++)
				if(arTreeNodes[i] != null)
				{
					actionResults = (ActionResults)arTreeNodes[i].Tag;
					if(actionResults.ReturnState != WebAutomationReferences.Globals.enState.NotSet)
						return arTreeNodes[i];
				}
			return null;
		}

        /// <summary>
        /// The mirror of ReturnFirstRunAction: it scans backwards down to index 1 and returns the
        /// last action that ran, or null.
        /// </summary>
        private ElroLor.CalriRen.TreeNode ReturnLastRunAction(ElroLor.CalriRen.TreeNode[] arTreeNodes)
		{
			if(arTreeNodes == null)
				return null;
			
			ActionResults actionResults;
			for(int i = arTreeNodes.Length - 1; i >= 1; i--)
				if(arTreeNodes[i] != null)
				{
					actionResults = (ActionResults)arTreeNodes[i].Tag;
					if(actionResults.ReturnState != WebAutomationReferences.Globals.enState.NotSet)
						return arTreeNodes[i];
				}
			return null;
		}

        /// <summary>
        /// Reads the stream in 1000-byte chunks and decodes each chunk as UTF-8, appending to the
        /// result until Read returns 0.
        /// </summary>
        private string GetFile(Stream stream)
		{
			int nRead = 0;
			string strResourceString = "";
			int nSectionSize = 1000;
			byte[] buffer = new byte[nSectionSize];

			while((nRead = stream.Read(buffer, 0, nSectionSize)) > 0)
				strResourceString += Encoding.UTF8.GetString(buffer, 0, nRead);
			return strResourceString;
		}

        private void pnlExpander_Click(object sender, System.EventArgs e)
		{			
			Expaned = !Expaned;
		}

        /// <summary>
        /// Adds xmlNode and each of its following siblings under treeNode, or at the top level when
        /// treeNode is null, then recurses into each node's child Action elements. It returns false
        /// only when the starting node or the report is missing; the recursive call's result is
        /// ignored, so leaf actions simply yield no children.
        /// </summary>
        private bool LoadTreeView(XmlNode xmlNode, ElroLor.CalriRen.TreeNode treeNode)
		{
			string strNodeName;
			ElroLor.CalriRen.TreeNode newNode = null;
			ActionResults actionResults = null;

			if(m_xmlMgr == null || xmlNode == null)
				return false;

			while(xmlNode != null)
			{
				actionResults = new ActionResults(m_xmlMgr, xmlNode);
				// The node caption is the Title with a state image prefix, and that prefixed text
				// is then stored back as the result's Title.
				strNodeName = ReportView.ReportView.AddDisplayImage(actionResults.ReturnState, m_xmlMgr.GetValue(xmlNode, "Title", ""));
				if(treeNode == null)
					newNode = ReporterTreeView.Nodes.Add(strNodeName);
				else
					newNode = treeNode.Nodes.Add(strNodeName);
				switch(actionResults.ReturnState)
				{
					// Exception results are counted as errors alongside Error.
					case WebAutomationReferences.Globals.enState.Error:
					case WebAutomationReferences.Globals.enState.Exception:
						m_nTotalErrors++;
						break;
					case WebAutomationReferences.Globals.enState.Warning:
						m_nTotalWarnings++;
						break;
					case WebAutomationReferences.Globals.enState.Informational:
						m_nTotalInformationals++;
						break;
				}
				actionResults.Title = newNode.Text;
				newNode.Tag = actionResults;
				LoadTreeView(m_xmlMgr.GetXmlNode(xmlNode, "Action"), newNode);

				xmlNode = xmlNode.NextSibling;
			}
			return true;
		}

        /// <summary>
        /// Cancels every drag move so the report tree stays read-only.
        /// </summary>
        private void ReporterTreeView_BeforeTreeNodeMove(object sender, System.Windows.Forms.DragEventArgs e, ElroLor.CalriRen.TreeNode FromTreeNode, ElroLor.CalriRen.TreeNode ToTreeNode, bool bDropAfter, bool bAsChild, ref bool Cancel)
		{
			Cancel = true;
		}

        /// <summary>
        /// Selecting the root shows the summary and immediately deselects the root. Any other node
        /// shows that action's timing, header color and function rows, plus its page cached as
        /// TreeIndex.htm in the temporary folder.
        /// </summary>
        private void ReporterTreeView_AfterTreeNodeSelect(object sender, ElroLor.CalriRen.TreeNode treeNode)
		{
			string strHTmlFilename;
			if(ReporterTreeView.Nodes[0] == treeNode)
			{
				ShowOverallResults();
				ReporterTreeView.Nodes[0].Selected = false;
				return;
			}

			strHTmlFilename = PATH_TempPath + treeNode.TreeIndex.ToString() + ".htm";
			ActionResults actionResults = (ActionResults)treeNode.Tag;
			// Actions left at NotSet never ran, so they have no meaningful start or finish times
			// to show.
			if(actionResults.ReturnState != WebAutomationReferences.Globals.enState.NotSet)
			{
				lblTotalTime.Text = Globals.FormatTimeSpan(actionResults.FinishTime - actionResults.StartTime);
				lbStartTime.Text = actionResults.StartTime.ToString();
				lbFinishTime.Text = actionResults.FinishTime.ToString();
			}
			else
			{
				lblTotalTime.Text =  "Didn't run";
				lbStartTime.Text = "";
				lbFinishTime.Text = "";
			}
			this.ActionResult = actionResults.ReturnState;
			LoadFunctions(actionResults.XPath);
			if(File.Exists(strHTmlFilename))
				Navigate(strHTmlFilename);
			else
			{
				// The page HTML is stored inside the report under the action's Outpage path; it is
				// extracted to disk once so the browser can load it as a file.
				Common.Common.SaveToFile(strHTmlFilename, m_xmlMgr.GetValue(actionResults.Outpage + "/Html", ""));
				Navigate(strHTmlFilename);
			}            
		}

        /// <summary>
        /// Rebuilds the function list for one action: one row per Function, followed by indented
        /// rows for each of its errors. Enum.Parse is case-insensitive here and throws on a value
        /// that is not an enState name.
        /// </summary>
        private void LoadFunctions(string XPath)
		{
			XmlNode xmlNode = m_xmlMgr.GetXmlNode(XPath + "/Functions/Function");
			WebAutomationReferences.Globals.enState enFunctionState;
			string strDescription, strFunctionDesc;
			XmlNode xmlErrorNode;
			int nRow;

			lvwFunctions.Items.Clear();
			while(xmlNode != null)
			{
				enFunctionState = (WebAutomationReferences.Globals.enState)Enum.Parse(typeof(WebAutomationReferences.Globals.enState), m_xmlMgr.GetValue(xmlNode, "ReturnState", WebAutomationReferences.Globals.enState.NotSet.ToString()), true);
				strFunctionDesc = m_xmlMgr.GetValue(xmlNode, "Return", "");
				strDescription = m_xmlMgr.GetValue(xmlNode, "Title", "");

				// Each row is 15 pixels high; RefreshFuntionDisplay uses the same 15 when sizing
				// the panel.
				nRow = lvwFunctions.Items.Add("", 15).Index;
				lvwFunctions.Items[nRow].SubItems.Add("");
				lvwFunctions.Items[nRow].SubItems.Add("");
				lvwFunctions.Items[nRow].SubItems[0].Width = 35;
				lvwFunctions.Items[nRow].SubItems[1].Text = strFunctionDesc + " =";
				lvwFunctions.Items[nRow].SubItems[1].SetWidthEqualToText();
				lvwFunctions.Items[nRow].SubItems[2].Text = strDescription;
				lvwFunctions.Items[nRow].SubItems[2].SetWidthEqualToText();
				lvwFunctions.Items[nRow].Refresh();
				xmlErrorNode = m_xmlMgr.GetXmlNode(xmlNode, "/Errors/Error");
				while(xmlErrorNode != null)
				{
					// Any function error forces the panel open, even if the user had hidden it.
					if(!FunctionsDisplay)
						FunctionsDisplay = true;
					enFunctionState = (WebAutomationReferences.Globals.enState)Enum.Parse(typeof(WebAutomationReferences.Globals.enState), m_xmlMgr.GetValue(xmlErrorNode, "State", WebAutomationReferences.Globals.enState.NotSet.ToString()), true);
					strDescription = Common.XmlHelper.RevertXmlSafeStr(m_xmlMgr.GetValue(xmlErrorNode, "Description", ""));
					nRow = lvwFunctions.Items.Add("", 15).Index;
					lvwFunctions.Items[nRow].SubItems.Add("");
					lvwFunctions.Items[nRow].SubItems.Add("");
					lvwFunctions.Items[nRow].SubItems[0].Width = 45;
					lvwFunctions.Items[nRow].SubItems[1].Text = ReportView.ReportView.AddDisplayImage(enFunctionState, "");
					lvwFunctions.Items[nRow].SubItems[1].Width = 25;
					if(strDescription.Length > 0)
					{
						// Multi-line descriptions become one row per line, and empty lines are
						// skipped. For example "Timeout\r\n\r\nRetry" splits into ["Timeout", "",
						// "Retry"], which gives the error row plus one continuation row "Retry". A
						// '~' already present in the text also splits.
						string[] strArr = strDescription.Replace("\r\n", "~").Split('~');
						lvwFunctions.Items[nRow].SubItems[2].Text = strArr[0];
						lvwFunctions.Items[nRow].SubItems[2].SetWidthEqualToText();
						lvwFunctions.Items[nRow].Refresh();
						for(int n = 1; n < strArr.Length; n++)
							if(strArr[n].Length > 0)
							{
								nRow = lvwFunctions.Items.Add("", 15).Index;
								lvwFunctions.Items[nRow].SubItems.Add("");
								lvwFunctions.Items[nRow].SubItems.Add("");
								lvwFunctions.Items[nRow].SubItems[0].Width = 45;
								lvwFunctions.Items[nRow].SubItems[1].Width = 25;
								lvwFunctions.Items[nRow].SubItems[2].Text = strArr[n];
								lvwFunctions.Items[nRow].SubItems[2].SetWidthEqualToText();
								lvwFunctions.Items[nRow].Refresh();
							}
					}			
					xmlErrorNode = xmlErrorNode.NextSibling;
				}

				xmlNode = xmlNode.NextSibling;
			}
			this.RefreshFuntionDisplay();		
		}

        private void RefreshFuntionDisplay()
		{
			// Height is 15 per row plus 34, capped at 134; for example 0 rows gives 34, 3 rows
			// gives 79, and 7 rows gives 139, which is capped to 134.
			pnlUnderlyingFunctions.Height = Math.Min(Math.Max(lvwFunctions.Items.Count * 15 + 34, 22), 134);
			this.RefreshMainDescHeight();
		}

        private void menuOpen_Click(object sender, System.EventArgs e)
		{
			OpenReportDialog.Title = "Open Report";
			OpenReportDialog.Filter = "Nrpt Files (*.nrpt)|*.nrpt";
			OpenReportDialog.FileName = "";
			if(DialogResult.OK == OpenReportDialog.ShowDialog(this))
			{
				// Wipes the previous report's cached pages, which share names such as
				// OverAllResults.htm and TreeIndex.htm, so the new report never shows stale HTML.
				System.IO.Directory.Delete(PATH_TempPath, true);
				Common.Common.CreateDirectory(PATH_TempPath);
				LoadReport(OpenReportDialog.FileName);
			}
		}

        /// <summary>
        /// Walks all top-level windows from GetTopWindow(0) using GetWindow with 2 (GW_HWNDNEXT).
        /// It returns true when another window's title contains this viewer's base title and its
        /// executable path equals this one.
        /// </summary>
        private bool CheckAnotherApp()
		{
			IntPtr hWnd;
			string strFileName;
			hWnd = Win32Api.Win32Api.GetTopWindow((IntPtr)0);
			while (hWnd != (IntPtr)0)
			{
				if(hWnd != this.Handle)
				{
					if(Win32Api.Win32Api.GetWindowTitle(hWnd).IndexOf(this.m_strTitleBar) >= 0)
					{
						strFileName = Win32Api.Win32Api.GetAppsFileName(hWnd);
						if(strFileName == Application.ExecutablePath)
							return true;
					}
				}
				hWnd = Win32Api.Win32Api.GetWindow(hWnd, 2u);
			}
			return false;
		}

        /// <summary>
        /// Sets the flag first so that the BeforeNavigate2 raised by this call is allowed through.
        /// </summary>
        private void Navigate(string URL)
		{
			m_AllowNavigation = true;
			webMain.Navigate(URL);
		}

        /// <summary>
        /// Any navigation not started through Navigate, such as a link clicked inside a shown page,
        /// is cancelled.
        /// </summary>
        private void webMain_BeforeNavigate2(object sender, AxSHDocVw.DWebBrowserEvents2_BeforeNavigate2Event e)
		{
			if(m_AllowNavigation)
				m_AllowNavigation = false;
			else
				e.cancel = true;
		}

        /// <summary>
        /// Saves size, position and splitter width on every close; LoadSettings reads them back on
        /// the next start.
        /// </summary>
        private void ReportViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_MyXmlINIFile.SetFormValue("FormLocation/MainForm", this.Bounds);
			m_MyXmlINIFile.SetValue("FormLocation/SplitPosition", mainSplitter.SplitPosition);
			m_MyXmlINIFile.SaveXmlFile();
		}
        
        private void ReportViewer_Closed(object sender, System.EventArgs e)
		{
			try
			{
				// PATH_TempPath ends in a separator, so appending "..\" names the shared Temp
				// parent. That whole folder is removed when no other viewer instance is found;
				// otherwise only this instance's own folder is removed. Failures are ignored.
				if(!CheckAnotherApp())
				{
					System.IO.Directory.Delete(PATH_TempPath + @"..\", true);
				}
				else
				{
					System.IO.Directory.Delete(PATH_TempPath, true);
				}
			}
			catch{}
		}

        private void lnkViewFunctions_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			FunctionsDisplay = !FunctionsDisplay;
		}
        /// <summary>
        /// Visibility of the function panel; setting it also resizes the outer container and flips
        /// the link text between View and Hide.
        /// </summary>
        public bool FunctionsDisplay
		{
			get
			{
				return pnlUnderlyingFunctions.Visible;
			}
			set
			{
				pnlUnderlyingFunctions.Visible = value;
				if(!pnlUnderlyingFunctions.Visible)
				{
					pnlMainDiscripter.Height = pnlDecriptiveTop.Height;
					lnkViewFunctions.Text =  "View Underlying Functions";					
				}
				else
				{
					pnlUnderlyingFunctions.Top = pnlDecriptiveTop.Bottom;
					pnlMainDiscripter.Height = pnlUnderlyingFunctions.Bottom;
					lnkViewFunctions.Text =  "Hide Underlying Functions";				
				}
			}
		}

        /// <summary>
        /// Keeps the outer container exactly as tall as its visible content, which lets the browser
        /// below fill the remaining space.
        /// </summary>
        private void RefreshMainDescHeight()
		{
			if(pnlUnderlyingFunctions.Visible)
				pnlMainDiscripter.Height = pnlUnderlyingFunctions.Bottom;
			else
				pnlMainDiscripter.Height = pnlDecriptiveTop.Height;
		}

        /// <summary>
        /// Colors the root by the overall result: red for Error or Exception and yellow for
        /// Warning. It relies on LoadOverallResults having already put an OverAllResults in the
        /// root's Tag.
        /// </summary>
        private void ReporterTreeView_AfterTreeNodeRefresh(ElroLor.CalriRen.TreeNode treeNode)
		{
			if(treeNode == ReporterTreeView.Nodes[0])
			{
				switch(((OverAllResults)ReporterTreeView.Nodes[0].Tag).OverallResult)
				{
					case WebAutomationReferences.Globals.enState.Error:
					case WebAutomationReferences.Globals.enState.Exception:
						ReporterTreeView.Nodes[0].BackColor = Color.Red;
						break;
					case WebAutomationReferences.Globals.enState.Warning:
						ReporterTreeView.Nodes[0].BackColor = Color.Yellow;
						break;
				}
			}
		}

        /// <summary>
        /// Cancels pre-selection for the root node only.
        /// </summary>
        private void ReporterTreeView_BeforePreSelect(ElroLor.CalriRen.TreeNode treeNode, ref bool Cancel)
		{
			if(treeNode == ReporterTreeView.Nodes[0])
				Cancel = true;
		}

        private void menuAbout_Click(object sender, System.EventArgs e)
        {
            Aboutfrm frm = new Aboutfrm();
            frm.ShowDialog();
            // Disposed right after the modal dialog returns, since a dialog shown with ShowDialog
            // is not disposed when it closes.
            frm.Dispose();

        }

        private void webMain_DownloadBegin(object sender, System.EventArgs e)
        {
        }

        private void webMain_TitleChange(object sender, AxSHDocVw.DWebBrowserEvents2_TitleChangeEvent e)
        {
        }

	}
}
