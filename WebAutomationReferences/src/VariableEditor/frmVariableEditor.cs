/*
 * Runs a reusable dialog that edits one script variable: its name, whether it lives in the script
 * or local array, and which type control formats it. The caller assigns myTypesCollection first,
 * because that fills lstbTypes and subscribes to every type control's ThingsChanged_Event. The
 * caller then calls one of the LoadView overloads, shows the form, and reads Return and Value.
 * Picking a type in lstbTypes hosts that type's control in pnlDisplay with the value, and the
 * control sends sample text back to lstvSample. OK checks the name against the ScriptMgr arrays
 * and then adds the value or updates it under its old name. The m_bLoading flag and the
 * ThingsHaveChanged flag are shared across the handlers, so list rebuilds and radio updates during
 * loading do not count as user edits.
 */
using WebAutomationReferences;
using System;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Common;
using ElroLor.TelnoTro;
using nsTypesCollection;

namespace VariableEditor
{
/// <summary>
/// Dialog for editing one script variable. The instance is meant to be reused: closing only hides
/// it, and each LoadView call resets the state from the last use.
/// </summary>
public class frmVariableEditor : System.Windows.Forms.Form
{
     #region Global Variables

     /// <summary>
     /// Owner of ScriptVarArray and LocalVarArray. btnOK_Click uses it for duplicate-name checks
     /// and to store the result, so both LoadView overloads reject null.
     /// </summary>
     ScriptMgr                          m_ScriptMgr = null;

     /// <summary>
     /// Created fresh by ShowValidType whenever no compatible type matches the value's format. It
     /// shows the raw value in pnlDisplay.
     /// </summary>
     ctrlUnknown                        m_ctrlUnknown;
     /// <summary>
     /// The value being edited. It is null for a new variable until the first type selection
     /// creates it. After OK on a wrapped value, it holds the wrapper.
     /// </summary>
     ValueStruct                        m_ValueStruct = null;
     /// <summary>
     /// Non-null only when the loaded value's objType names ValueStruct, meaning the real value
     /// sits in its obj.
     /// </summary>
     ValueStruct                        m_ValueStructRef = null;

     /// <summary>
     /// Set by the name, radio and type-selection handlers. UpdateValueView saves and restores it
     /// so that loading does not count as a change.
     /// </summary>
     bool                               m_bThingsHaveChanged = false;
     /// <summary>
     /// True only while ShowValidType rebuilds the list. It stops the selection handler from
     /// clearing Format and stops the radio handlers from flagging a change.
     /// </summary>
     bool                               m_bLoading = false;

     /// <summary>
     /// The enum's zero value is DialogResult.None, so Return starts as None.
     /// </summary>
     DialogResult                       m_DialogResult = new DialogResult();
     TypesCollection                    m_TypesCollection = new TypesCollection();
     /// <summary>
     /// The scope used for a new variable. The selection handler copies it into the ValueStruct it
     /// creates.
     /// </summary>
     ValueStruct.enArrayLocation        m_ArrayLocation = ValueStruct.enArrayLocation.None;

     #endregion

     #region Properties

     public ValueStruct Value
     {
          // After OK on a wrapped value this returns the wrapper, not the inner value that was
          // edited.
          get{ return m_ValueStruct ; }
     }

     /// <summary>
     /// None leaves both scope buttons unchecked. In that case btnOK_Click adds the variable to
     /// neither list.
     /// </summary>
     public ValueStruct.enArrayLocation ArrayLocation
     {
          set
          { 
               // Setting Checked on a radio raises its CheckedChanged handler, which sets
               // ThingsHaveChanged unless m_bLoading is set.
               m_ArrayLocation = value;
               if( m_ArrayLocation == ValueStruct.enArrayLocation.Script )
                    rdbScript.Checked = true;
               else if( m_ArrayLocation == ValueStruct.enArrayLocation.Local )
                    rdbLocal.Checked = true;
               else
               {
                    // With both cleared, neither scope branch in btnOK_Click runs.
                    rdbScript.Checked = false;
                    rdbLocal.Checked = false;
               }
          }
          get
          {
               return m_ArrayLocation ;
          }

     }

     public TypesCollection myTypesCollection
     {
          set 
          { 
               // Assign this before LoadView. Both overloads build the list from this collection,
               // and an empty collection leaves only headers.
               m_TypesCollection = value;
               // Fills the list with plain entries and wires the change events. LoadView later
               // rebuilds the list with grouped markup.
               LoadAllTypes();
          }
          get{ return m_TypesCollection ; }

     }


     public bool ThingsHaveChanged
     {
          get{ return m_bThingsHaveChanged ; }
          set{ m_bThingsHaveChanged = value ; }
     }

     /// <summary>
     /// Callers read the outcome here rather than from Form.DialogResult, which the Close of the
     /// OK and Cancel buttons sets to Cancel.
     /// </summary>
     public DialogResult Return
     {
          get{ return m_DialogResult ; }
          set{ m_DialogResult = value ; }
     }

     public string Description
     {
          // The selection handler overwrites this with the chosen TypeStruct's Description on each
          // selection.
          get{ return this.lblTypeDescription.Text ; }
          set{ this.lblTypeDescription.Text = value ; }
     }

     #endregion
     
     private System.Windows.Forms.GroupBox groupBox1;
     private System.Windows.Forms.GroupBox groupBox2;
     private System.Windows.Forms.GroupBox groupBox3;
     private System.Windows.Forms.Label label3;
     private System.Windows.Forms.Panel pnlDisplay;
     private System.Windows.Forms.Label lblTypeDescription;
     private System.Windows.Forms.Label label1;
     private System.Windows.Forms.Label label2;
     private System.Windows.Forms.Panel panel1;
     private System.Windows.Forms.Panel panel2;
     private System.Windows.Forms.TextBox txtName;
     private System.Windows.Forms.RadioButton rdbLocal;
      private ElroLor.TelnoTro.ListView lstbTypes;
     private System.Windows.Forms.RadioButton rdbScript;
     private Buttons.Button btnOK;
     private Buttons.Button btnCancel;
    private ElroLor.TelnoTro.ListView lstvSample;
    private System.Windows.Forms.Panel panel3;
     /// <summary> 
     /// Required designer variable.
     /// </summary>
     private System.ComponentModel.Container components = null;

     #region Constructor, Destructor, InitializeComponent

     public frmVariableEditor()
     {
          // Must run first, because the style and visual calls below act on controls created here.
          InitializeComponent();


          // These style names must match the <Font Style="..."> markup used when the type list
          // items are built.
          this.lstbTypes.AddStyle("Header"  , Color.RoyalBlue, Color.White , new Font("Verdana", 8.25f, FontStyle.Italic|FontStyle.Underline), Cursors.Default); 
          // NotValid styles the greyed entries in the Not_Allowed group, and Type styles the
          // selectable ones.
          this.lstbTypes.AddStyle("NotValid"  , Color.Gray, Color.White , new Font("Verdana", 8.25f, FontStyle.Regular|FontStyle.Italic), Cursors.Default); 
          this.lstbTypes.AddStyle("Type"  , Color.Black, Color.White , new Font("Verdana", 8.25f, FontStyle.Regular|FontStyle.Italic), Cursors.Default); 

          // The shared defaults are applied first, and the BackColor is set after them so that the
          // sample row blends into the form instead of keeping the default colour.
          ElroLortyles.ElroLortyles.SetVisualDefaults(lstvSample);
          this.lstvSample.BackColor = this.BackColor;

     }

     /// <summary>
     /// Disposes the designer container when called explicitly, then lets the base form dispose
     /// itself and its child controls.
     /// </summary>
     protected override void Dispose( bool disposing )
     {
          if( disposing )
          {
               if(components != null)
                    components.Dispose();
          }
          base.Dispose( disposing );
     }

     #endregion

     #region Windows Form Designer generated code

     /// <summary>
     /// Designer layout: the type list on the left, the sample row and the hosted type panel on the
     /// right, the scope buttons and description below, and OK and Cancel at the bottom right. It
     /// also wires the handlers for the name box, radios, type list, buttons, Closing and Load.
     /// </summary>
     private void InitializeComponent()
     {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmVariableEditor));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lstvSample = new ElroLor.TelnoTro.ListView();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.lblTypeDescription = new System.Windows.Forms.Label();
            this.pnlDisplay = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtName = new System.Windows.Forms.TextBox();
            this.rdbLocal = new System.Windows.Forms.RadioButton();
            this.lstbTypes = new ElroLor.TelnoTro.ListView();
            this.rdbScript = new System.Windows.Forms.RadioButton();
            this.btnOK = new Buttons.Button();
            this.btnCancel = new Buttons.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.lstvSample);
            this.groupBox2.Location = new System.Drawing.Point(192, 40);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(256, 36);
            this.groupBox2.TabIndex = 8;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Sample";
            // 
            // lstvSample
            // 
            this.lstvSample.AltVisable = true;
            this.lstvSample.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lstvSample.DefaultBackColor = System.Drawing.Color.White;
            this.lstvSample.DefaultFont = new System.Drawing.Font("Verdana", 8.25F);
            this.lstvSample.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
            this.lstvSample.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstvSample.DropMarker = 48;
            this.lstvSample.DropMarkerArrowsColor = System.Drawing.Color.Black;
            this.lstvSample.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
            this.lstvSample.DropMarkerColor = System.Drawing.Color.Gray;
            this.lstvSample.DropMarkerInvalidColor = System.Drawing.Color.Red;
            this.lstvSample.DropMarkerLeftArrow = 48;
            this.lstvSample.DropMarkerRightArrow = 32;
            this.lstvSample.Location = new System.Drawing.Point(3, 17);
            this.lstvSample.MouseOverPreSelect = false;
            this.lstvSample.Name = "lstvSample";
            this.lstvSample.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
            this.lstvSample.ScrollBars = false;
            this.lstvSample.Selectable = false;
            this.lstvSample.SelectedIndex = -1;
            this.lstvSample.SelectedItem = null;
            this.lstvSample.ShowAsInvalidDropZone = false;
            this.lstvSample.ShowDragBar = false;
            this.lstvSample.ShowDropMarker = false;
            this.lstvSample.ShowMarkersColumn = false;
            this.lstvSample.Size = new System.Drawing.Size(250, 16);
            this.lstvSample.SmallImageList = null;
            this.lstvSample.TabIndex = 1;
            this.lstvSample.ViewablePoint = new System.Drawing.Point(0, 0);
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            // 
            // label3
            // 
            this.label3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label3.Location = new System.Drawing.Point(4, 13);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 16);
            this.label3.TabIndex = 2;
            this.label3.Text = "Name:";
            // 
            // lblTypeDescription
            // 
            this.lblTypeDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTypeDescription.Location = new System.Drawing.Point(4, 288);
            this.lblTypeDescription.Name = "lblTypeDescription";
            this.lblTypeDescription.Size = new System.Drawing.Size(445, 32);
            this.lblTypeDescription.TabIndex = 1;
            // 
            // pnlDisplay
            // 
            this.pnlDisplay.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDisplay.BackColor = System.Drawing.SystemColors.Control;
            this.pnlDisplay.Location = new System.Drawing.Point(192, 80);
            this.pnlDisplay.Name = "pnlDisplay";
            this.pnlDisplay.Size = new System.Drawing.Size(256, 192);
            this.pnlDisplay.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label1.Location = new System.Drawing.Point(4, 272);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 11;
            this.label1.Text = "Description:";
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.label2.Location = new System.Drawing.Point(4, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "Types:";
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.BackColor = System.Drawing.Color.DimGray;
            this.panel1.Location = new System.Drawing.Point(4, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(441, 1);
            this.panel1.TabIndex = 13;
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel2.BackColor = System.Drawing.Color.DimGray;
            this.panel2.Location = new System.Drawing.Point(4, 320);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(445, 1);
            this.panel2.TabIndex = 14;
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(52, 8);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(397, 21);
            this.txtName.TabIndex = 15;
            this.txtName.Text = "";
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // rdbLocal
            // 
            this.rdbLocal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rdbLocal.Location = new System.Drawing.Point(4, 250);
            this.rdbLocal.Name = "rdbLocal";
            this.rdbLocal.Size = new System.Drawing.Size(64, 16);
            this.rdbLocal.TabIndex = 17;
            this.rdbLocal.Text = "Local";
            this.rdbLocal.CheckedChanged += new System.EventHandler(this.rdbLocal_CheckedChanged);
            // 
            // lstbTypes
            // 
            this.lstbTypes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lstbTypes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lstbTypes.DefaultBackColor = System.Drawing.Color.White;
            this.lstbTypes.DefaultFont = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.lstbTypes.DefaultSelectedColor = System.Drawing.Color.FromArgb(((System.Byte)(49)), ((System.Byte)(106)), ((System.Byte)(197)));
            this.lstbTypes.DropMarker = 48;
            this.lstbTypes.DropMarkerArrowsColor = System.Drawing.Color.Black;
            this.lstbTypes.DropMarkerArrowsInvalidColor = System.Drawing.Color.LightGray;
            this.lstbTypes.DropMarkerColor = System.Drawing.Color.Gray;
            this.lstbTypes.DropMarkerInvalidColor = System.Drawing.Color.Red;
            this.lstbTypes.DropMarkerLeftArrow = 48;
            this.lstbTypes.DropMarkerRightArrow = -56;
            this.lstbTypes.FullRowSelect = true;
            this.lstbTypes.Location = new System.Drawing.Point(4, 56);
            this.lstbTypes.MouseOverPreSelect = false;
            this.lstbTypes.Name = "lstbTypes";
            this.lstbTypes.PreSelectColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(228)), ((System.Byte)(181)));
            this.lstbTypes.SelectedIndex = -1;
            this.lstbTypes.SelectedItem = null;
            this.lstbTypes.ShowAsInvalidDropZone = false;
            this.lstbTypes.ShowMarkersColumn = false;
            this.lstbTypes.Size = new System.Drawing.Size(184, 192);
            this.lstbTypes.SmallImageList = null;
            this.lstbTypes.TabIndex = 19;
            this.lstbTypes.ViewablePoint = new System.Drawing.Point(0, 0);
            this.lstbTypes.SelectedIndexChanged += new System.EventHandler(this.lstbTypes_SelectedIndexChanged);
            // 
            // rdbScript
            // 
            this.rdbScript.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rdbScript.Location = new System.Drawing.Point(80, 250);
            this.rdbScript.Name = "rdbScript";
            this.rdbScript.Size = new System.Drawing.Size(64, 16);
            this.rdbScript.TabIndex = 21;
            this.rdbScript.Text = "Script";
            this.rdbScript.CheckedChanged += new System.EventHandler(this.rdbScript_CheckedChanged);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.ButtonSize = Buttons.enSize.Large;
            this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(320, 326);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(59, 28);
            this.btnOK.State = Buttons.enButtonState.active;
            this.btnOK.TabIndex = 22;
            this.btnOK.text = "Ok";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.ButtonSize = Buttons.enSize.Large;
            this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.btnCancel.Location = new System.Drawing.Point(385, 326);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(59, 28);
            this.btnCancel.State = Buttons.enButtonState.active;
            this.btnCancel.TabIndex = 23;
            this.btnCancel.text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.panel3.BackColor = System.Drawing.Color.DimGray;
            this.panel3.Location = new System.Drawing.Point(4, 283);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(250, 1);
            this.panel3.TabIndex = 24;
            // 
            // frmVariableEditor
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(452, 359);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.rdbScript);
            this.Controls.Add(this.rdbLocal);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pnlDisplay);
            this.Controls.Add(this.lblTypeDescription);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.lstbTypes);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(460, 385);
            this.Name = "frmVariableEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Variable Editor";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmVariableEditor_Closing);
            this.Load += new System.EventHandler(this.frmVariableEditor_Load);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

     }
     #endregion

     #region Public

     /// <summary>
     /// Starts a new variable in a scope fixed by the caller. No ValueStruct exists until the user
     /// picks a type in lstbTypes.
     /// </summary>
     public bool LoadView( ScriptMgr scriptMgr, ValueStruct.enArrayLocation arrayLocation )
     {
          // Drops the value and wrapper from the last use, so that the first type selection
          // creates a new ValueStruct.
          m_ValueStructRef = null;
          m_ValueStruct = null;

          // This must run before m_ScriptMgr is assigned, because ResetDefaultValue clears it.
          ResetDefaultValue();
          // Assigned only after the reset, which would otherwise null it again.
          m_ScriptMgr = scriptMgr;

          if( m_ScriptMgr == null )
               throw( new System.Exception("m_ScriptMgr can not be null") );

          // This uses the property rather than the field so that the matching radio button is also
          // checked.
          ArrayLocation = arrayLocation;

          // With m_ValueStruct null, no item is preselected, and every listed type is offered as
          // selectable.
          AllowAllTypes(); 

          // The scope was fixed by the caller, so both radios are disabled. txtName stays enabled.
          SetAllowArrayLocationChange(false);

          // Always true. Failures surface as exceptions instead.
          return true;
     }

     /// <summary>
     /// If the value is a wrapper whose objType is ValueStruct, the inner value is edited instead.
     /// On OK the edited value is written back into the wrapper, and Value then returns the
     /// wrapper.
     /// </summary>
     public bool LoadView( ValueStruct valueStruct, bool AllowArrayLocationChange )
     {
          // valueStruct must be non-null. Its scriptMgr supplies the arrays used on OK. This
          // overload does not call ResetDefaultValue; UpdateValueView refreshes the name and scope
          // from the value instead.
          m_ScriptMgr = valueStruct.scriptMgr;
          // Cleared so that an OK from a previous use does not carry over.
          this.Return = DialogResult.None;
          if( m_ScriptMgr == null )
               throw( new System.Exception("m_ScriptMgr can not be null") );

          // An exact string comparison on the stored type name. Any other objType is edited
          // directly.
          if( valueStruct.objType != "WebAutomationReferences.ValueStruct" )
          {
               m_ValueStructRef = null;
               m_ValueStruct = valueStruct;
          }
          else
          {
               m_ValueStructRef = valueStruct;
               m_ValueStruct = (ValueStruct)valueStruct.obj;
          }


          // Calls ShowValidType, fills txtName and sets the radios from the value's own scope.
          UpdateValueView();
		
          this.txtName.Focus();

          // Runs after UpdateValueView, so passing false disables both radios even when the value
          // is extracted or stored.
          SetAllowArrayLocationChange( AllowArrayLocationChange );

          // Rebuilds the list once more and reselects the matching type, which re-hosts its
          // control with the value.
          ShowValidType();

          return true;
     }

     #endregion

     #region Private

     /// <summary>
     /// Touches only the scope radios. The name box keeps its own enabled state.
     /// </summary>
     private void  SetAllowArrayLocationChange( bool bAllow )
     {
          this.rdbScript.Enabled = bAllow;
          this.rdbLocal.Enabled = bAllow;
     }

     /// <summary>
     /// Lists every type under one disabled header, all enabled. Types whose control is a
     /// ctrlValueStruct or ctrlArrayList are left out. There is no Not_Allowed group here, because
     /// there is no value yet to test against SupportedTypes.
     /// </summary>
     public void AllowAllTypes()
     {
          int        lv, idx;
          int        iSelected = -1;

          this.lstbTypes.Items.Clear();

          // The header is disabled so it cannot be selected. The selection handler casts each
          // item's Tag to a TypeStruct, and the header has none.
          idx = this.lstbTypes.Items.Add( "<Font Style=\"Header\">Interchangeable_Type_____</Font>", 14).Index;
          this.lstbTypes.Items[idx].Enabled = false;
          for( lv=0; lv<this.myTypesCollection.Count; lv++ )
          {
               // don't include ctrlValueStruct
               if( this.myTypesCollection[lv].CurrentUserControlType is ctrlValueStruct || this.myTypesCollection[lv].CurrentUserControlType is ctrlArrayList  )
                    continue;

               idx = this.lstbTypes.Items.Add( "  <Font Style=\"Type\">" + XmlHelper.XmlSafeStr( this.myTypesCollection[lv].TypeDescription ) + "</Font>", 13, this.myTypesCollection[lv] ).Index;
               if( this.m_ValueStruct != null && this.m_ValueStruct.FormatType == this.myTypesCollection[lv].type ) 
                    iSelected = idx;

               this.lstbTypes.Items[idx].ForeColor =  Color.Black;
               this.lstbTypes.Items[idx].Enabled   = true;
          }
     }

     /// <summary>
     /// Clears the name, sample, scope, selection and hosted control. It also nulls m_ScriptMgr, so
     /// callers must assign or restore it afterwards, as LoadView and UpdateValueView do.
     /// </summary>
     private void ResetDefaultValue()
     {
          m_ScriptMgr = null;
          this.Return = DialogResult.None;

          this.SetText("");

          this.txtName.Text = "";
          // Re-enables the inputs in case the previous load disabled them for a value that was
          // neither extracted nor stored.
          this.txtName.Enabled = true;
          this.rdbScript.Enabled = true;
          this.rdbLocal.Enabled = true;

          this.rdbScript.Enabled = true;
          this.rdbLocal.Enabled = true;

          // This sets the field directly, so the radio buttons keep whatever state they had.
          // LoadView sets the property afterwards.
          this.m_ArrayLocation = ValueStruct.enArrayLocation.None;

          // If this raises the selection handler, it clears the sample, description and panel and
          // then returns at its negative-index check.
          this.lstbTypes.SelectedIndex = -1;
          // Only detaches the hosted type control. The controls themselves live on in the types
          // collection for reuse.
          this.pnlDisplay.Controls.Clear();
     }

     private void UpdateValueView()
     {
          // Setting the name and radio buttons fires change handlers that set ThingsHaveChanged.
          // The flag is saved here and restored below so that loading alone does not mark the
          // variable as changed.
          bool bThingsHaveChanged = this.ThingsHaveChanged;

          SetText("");

          if( m_ValueStruct == null )
          {
               // ResetDefaultValue nulls m_ScriptMgr, so it is saved here and put back after the
               // reset.
               ScriptMgr scriptMgr = m_ScriptMgr;
               ResetDefaultValue();
               m_ScriptMgr = scriptMgr;
          }
          else
          {
               // Builds the list and hosts the type control before the name and scope are set
               // below.
               ShowValidType();

               this.txtName.Text = m_ValueStruct.Name;

               this.txtName.Enabled = true;
               this.rdbScript.Enabled = true;
               this.rdbLocal.Enabled = true;

               // Both are cleared first, so only the value's own scope ends up checked. For
               // example, a stored value with Local scope leaves rdbLocal checked and rdbScript
               // clear.
               this.rdbScript.Checked = false;
               this.rdbLocal.Checked = false;
               // A value that is neither extracted nor stored has no name or scope to edit. With
               // txtName disabled, btnOK_Click skips all name validation.
               if( this.m_ValueStruct.Extract || this.m_ValueStruct.Store )
               {
                    if( m_ValueStruct.ArrayLocation == ValueStruct.enArrayLocation.Script )
                         this.rdbScript.Checked = true;
                    else if( m_ValueStruct.ArrayLocation == ValueStruct.enArrayLocation.Local )
                         this.rdbLocal.Checked = true;
                    else
                    {
                         this.rdbScript.Checked = false;
                         this.rdbLocal.Checked = false;
                    }

               }
               else
               {
                    // Both radios then stay unchecked, so btnOK_Click writes the name and format
                    // type back but adds the value to neither array.
                    this.rdbScript.Enabled = false;
                    this.rdbLocal.Enabled = false;
                    this.txtName.Enabled = false;
               }

               // Undoes the change flag set by the txtName and radio handlers above. Those radio
               // changes happen after ShowValidType has cleared m_bLoading.
               this.ThingsHaveChanged = bThingsHaveChanged;
          }
     }

     /// <summary>
     /// The handler is removed before it is added, so assigning myTypesCollection more than once
     /// leaves a single subscription per control. Each control type must expose a
     /// ThingsChanged_Event reachable with Globals.flags.
     /// </summary>
     private void LoadAllTypes()
     {
          int          lv;
          Type         t1;
          EventInfo     e1;

          // Entries here are plain escaped text without Font markup. LoadView replaces them with
          // the grouped list.
          this.lstbTypes.Items.Clear();

          for( lv=0; lv<this.myTypesCollection.Count; lv++ )
          {
               this.lstbTypes.Items.Add( XmlHelper.XmlSafeStr( this.myTypesCollection[lv].TypeDescription ), 13, this.myTypesCollection[lv] );

               // Reflects on each control's runtime type, so each control class can declare its
               // own ThingsChanged_Event.
               t1 = this.myTypesCollection[lv].CurrentUserControlType.GetType();
               e1 = (EventInfo) t1.GetEvent("ThingsChanged_Event", Globals.flags);
               // Removing a new delegate with the same target and method removes an earlier
               // subscription, because delegates compare equal by target and method.
               e1.RemoveEventHandler( this.myTypesCollection[lv].CurrentUserControlType, new ThingsChanged_EventHandler( this.ThingsChanged_Event ) );
               e1.AddEventHandler( this.myTypesCollection[lv].CurrentUserControlType, new ThingsChanged_EventHandler( this.ThingsChanged_Event ) );
          }       
     }

     /// <summary>
     /// Rebuilds the list in two groups. First come the types that SupportedTypes accepts for the
     /// value's runtime type, selectable. Then come the rest, greyed out and disabled. Headers and
     /// the spacer are disabled so they cannot be selected.
     /// </summary>
     private void ShowValidType()
     {
          int       lv, idx;
          bool      bFound = false;
          int       iSelected = -1;
          string    type = "";

          if( this.m_ValueStruct == null )
               return;
        
          // While this is set, the selection change raised below does not reset Format or
          // FormatType, and the radio handlers do not flag a change.
          this.m_bLoading = true;

          this.lstbTypes.Items.Clear();
          idx = this.lstbTypes.Items.Add( "<Font Style=\"Header\">Interchangeable_Type_____</Font>", 14).Index;
          this.lstbTypes.Items[idx].Enabled = false;

          for( lv=0; lv<this.myTypesCollection.Count; lv++ )
          {
               // don't include ctrlValueStruct
               if( this.myTypesCollection[lv].CurrentUserControlType is ctrlValueStruct || this.myTypesCollection[lv].CurrentUserControlType is ctrlArrayList  )
                    continue;
               // Tests the value's runtime type, not its FormatType. The second loop makes the
               // same test, so each listed type lands in exactly one group.
               bFound = this.myTypesCollection[lv].SupportedTypes( this.m_ValueStruct.type );
               if( bFound )
               {
                    idx = this.lstbTypes.Items.Add( "  <Font Style=\"Type\">" + XmlHelper.XmlSafeStr( this.myTypesCollection[lv].TypeDescription ) + "</Font>", 13, this.myTypesCollection[lv] ).Index;

                    type = this.m_ValueStruct.FormatType;
                    // An ArrayList is matched on its runtime type and not on FormatType.
                    if( this.m_ValueStruct.type == "System.Collections.ArrayList" )
                         type = this.m_ValueStruct.type;

                    // For example, a value whose FormatType equals this entry's type string makes
                    // this entry the one to reselect. If several entries match, the last one wins.
                    if( type == this.myTypesCollection[lv].type ) 
                         iSelected = idx;

                    this.lstbTypes.Items[idx].ForeColor =  Color.Black;
                    this.lstbTypes.Items[idx].Enabled = true;
               }
          }

          // An empty, disabled spacer row separates the two groups.
          idx = this.lstbTypes.Items.Add( "", 8).Index;
          this.lstbTypes.Items[idx].Enabled = false;

          idx = this.lstbTypes.Items.Add( "<Font Style=\"Header\">Not_Allowed_____________</Font>", 14).Index;
          this.lstbTypes.Items[idx].Enabled = false;

          for( lv=0; lv<this.myTypesCollection.Count; lv++ )
          {
               // don't include ctrlValueStruct
               if( this.myTypesCollection[lv].CurrentUserControlType is ctrlValueStruct || this.myTypesCollection[lv].CurrentUserControlType is ctrlArrayList  )
                    continue;
               bFound = this.myTypesCollection[lv].SupportedTypes( this.m_ValueStruct.type );
               if( !bFound )
               {
                    idx = this.lstbTypes.Items.Add( "  <Font Style=\"NotValid\">" + XmlHelper.XmlSafeStr( this.myTypesCollection[lv].TypeDescription ) + "</Font>", 13, this.myTypesCollection[lv] ).Index;

                    this.lstbTypes.Items[idx].ForeColor =  Color.Gray;
                    this.lstbTypes.Items[idx].Enabled = false;
               }
          }

          // If no compatible type matches the current format, ctrlUnknown shows the raw value in
          // place of a type control.
          if( iSelected >= 0 ) 
               this.lstbTypes.SelectedIndex = iSelected;
          else
          {
               this.pnlDisplay.Controls.Clear();

               // A new ctrlUnknown is built on each such rebuild. The previous one was already
               // detached by the Clear above.
               this.m_ctrlUnknown = new ctrlUnknown(); 
               m_ctrlUnknown.Value = m_ValueStruct;
               m_ctrlUnknown.Dock = DockStyle.Fill;

               this.pnlDisplay.Controls.Add(m_ctrlUnknown);
          }

          // Cleared only after the reselection above has re-entered the selection handler.
          m_bLoading = false;
     }

     /// <summary>
     /// The sample list holds exactly one item, trimmed to the list's width. The text is escaped
     /// because the list renders items as markup.
     /// </summary>
     private void SetText( string strText )
     {
          // Cleared first, so Items[0] below is always the single row just added.
          this.lstvSample.Items.Clear();
          this.lstvSample.Items.Add( XmlHelper.XmlSafeStr(CommonOTTView.DisplayString( strText, this.lstvSample.Width )) );
          // Matches the form's background so that the row reads as text rather than a list item.
          this.lstvSample.Items[0].BackColor = this.BackColor;
          this.lstvSample.ScrollBars = false;
     }

     #endregion

     #region Buttons, Event Handlers Etc


     /// <summary>
     /// The first selection for a new variable creates the ValueStruct with Store set and the
     /// dialog's scope. ShowValidType then rebuilds the list. If it reselects the type, this
     /// handler runs again with m_bLoading set and takes the else branch.
     /// </summary>
     private void lstbTypes_SelectedIndexChanged(object sender, System.EventArgs e)
     {
          // The sample, description and hosted control are cleared before the index check, so a
          // deselection leaves all three empty.
          this.SetText("");

          this.lblTypeDescription.Text = "";

          this.pnlDisplay.Controls.Clear();

          if( this.lstbTypes.SelectedIndex < 0  )
               return;

          TypeStruct         ts;

          // Headers and the spacer are disabled, so a valid selection always carries a TypeStruct
          // in its Tag.
          ts = (TypeStruct)this.lstbTypes.Items[this.lstbTypes.SelectedIndex].Tag;

          if( this.m_ValueStruct == null )
          {
               // Built from the chosen TypeStruct's type. This branch does not host a control;
               // that happens when ShowValidType reselects the entry.
               this.m_ValueStruct = new ValueStruct( ts.type, null );

               // With Store set, a later load through UpdateValueView keeps the name and scope
               // editable.
               this.m_ValueStruct.Store = true;
               this.m_ValueStruct.ArrayLocation = this.ArrayLocation;

               this.ShowValidType();
          }
          else
          {
               try
               {
                    // A type chosen by the user discards the previous Format. A selection made
                    // while ShowValidType loads keeps it.
                    if( !this.m_bLoading )
                    {
                         // For example, switching a value from one type to another clears Format
                         // and sets FormatType to the new type string.
                         this.m_ValueStruct.Format = null;
                         this.m_ValueStruct.FormatType = ts.type;
                    }

                    // Hands the value to the type's control through the TypeStruct, which may
                    // throw if the stored object does not fit that type.
                    ts.Value = m_ValueStruct;
               }
               catch( System.Exception fve )
               {
                    string       str = "Null";
                    string       strType = "Value is Null";

                    if( this.m_ValueStruct != null )
                    {
                         // Value returns m_ValueStruct here, because no wrapper swap happens until
                         // OK.
                         strType = this.Value.type;
                         if( this.m_ValueStruct.obj != null )
                              str = this.m_ValueStruct.obj.ToString();
                    }

                    Globals.ShowError("Had a problem setting the value of type '" + strType + "' with object = '" + str + "' and this should not happen.\r\n\r\nException:\r\n" + fve, "lstbTypes_SelectedIndexChanged" );

                    // The value is retried with obj cleared, so the type control can still be
                    // shown.
                    if( this.m_ValueStruct != null )
                    {
                         this.m_ValueStruct.obj = null;
                         // This retry is outside any try block, so if it throws too, the exception
                         // leaves the handler.
                         ts.Value = m_ValueStruct;
                    }
               }

               try
               {
                    // Gives the type the browser's base HTML document. A failure is reported, and
                    // the control is still shown below.
                    ts.BaseHtmlDoc = Globals.g_GlobalRefs.g_BrowserMgr.BaseHtmlDoc;
               }
               catch( System.Exception e1 )
               {
                    Globals.ShowError("Had a problem loading the base browser to type '" + this.Value.type + "'\r\n\r\nException:\r\n" + e1, "lstbTypes_SelectedIndexChanged" );
               }

               this.lblTypeDescription.Text = ts.Description;

               // The same control instance is reused on each selection. The Controls.Clear above
               // detaches it from the panel first.
               ts.CurrentUserControlType.Dock = DockStyle.Fill;
               this.pnlDisplay.Controls.Add( ts.CurrentUserControlType );

               // This is also set when the selection comes from ShowValidType while loading.
               // UpdateValueView saves and restores the flag around its own call.
               this.ThingsHaveChanged = true;
          }
     }

     /// <summary>
     /// Only ASCII letters, digits, space, hyphen and underscore are allowed. For example, "my
     /// var-1" passes and "a.b" fails. An empty string returns true, so the caller checks for a
     /// blank name separately.
     /// </summary>
     private bool CheckForValidVarName( string str )
     {
          int      lv;
          
          // Checks character by character and stops at the first disallowed one. Letters outside
          // ASCII, such as 'é', fail.
          for( lv=0; lv<str.Length; lv++ )
          {
               if( (str[lv] >= '0' && str[lv] <= '9') || 
                    (str[lv] >= 'A' && str[lv] <= 'Z') || 
                    (str[lv] >= 'a' && str[lv] <= 'z') || 
                    str[lv] == ' ' || str[lv] == '-' || str[lv] == '_'     
                    )
                    continue;
               else
                    return false;
          }

          return true;
     }

     private void btnOK_Click(object sender, System.EventArgs e)
     {
          string         oldName = "";

          // Without a type, the dialog stays open and nothing is written.
          if( this.lstbTypes.SelectedIndex == -1 )
          {
               MessageBox.Show("You have to select a type.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information );
               this.lstbTypes.Focus();
          }
          else
          {
               // A disabled name box means the value is neither extracted nor stored, so the name
               // is taken as is.
               if( this.txtName.Enabled )
               {
                    // is Name blank ?
                    if( this.txtName.Text.Length == 0  )
                    {
                         MessageBox.Show("You must have a name associated  with with variable.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information );
                         this.txtName.Focus();
                         return;
                    }

                    // Check for valid var name
                    if( !this.CheckForValidVarName( this.txtName.Text ) )
                    {
                         MessageBox.Show("Invalid characters used to create variable name. \r\n\r\nValid characters:\r\n ● [a-z], [A-Z]\r\n ● [0-9]\r\n ● [' ' , '_' , '-']", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information );
                         this.txtName.Focus();
                         return;
                    }

                    //
                    // We only error if the name or the scope is different, if its the same we can previously created like in the case of a multi selected vars editor
                    //
                    if( this.Value.Name != this.txtName.Text || this.Value.ArrayLocation != (this.rdbScript.Checked ? ValueStruct.enArrayLocation.Script : ValueStruct.enArrayLocation.Local) )
                    {
                              //
                              // also if they have ticked the script or local then dont allow override
                              //
                              if( this.rdbScript.Checked )
                              {
                                   // Duplicates are checked only in the array chosen now, and only
                                   // when the name or scope differs from the loaded value. For
                                   // example, renaming "a" to "b" with "b" already in the script
                                   // array shows this warning.
                                   if( this.m_ScriptMgr.ScriptVarArray.FindByVarName( this.txtName.Text ) != null  )
                                   {
                                        MessageBox.Show("Variable name '" + this.txtName.Text + "' is already taken within the script level variables.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                        this.txtName.Focus();
                                        return;
                                   }
                              }
                              else if( this.rdbLocal.Checked )
                              {
                                   if( this.m_ScriptMgr.LocalVarArray.FindByVarName( this.txtName.Text ) != null  )
                                   {
                                        MessageBox.Show("Variable name '" + this.txtName.Text + "' is already taken within the local variables.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
                                        this.txtName.Focus();
                                        return;
                                   }
                              }
                    }
               }

               // save the old name
               oldName = this.Value.Name;                              

               // When txtName is disabled, its text is the name loaded from the value, so the name
               // does not change.
               this.Value.Name = this.txtName.Text;
               // Written even when txtName was disabled, so the stored format always follows the
               // selected type.
               this.Value.FormatType = ((TypeStruct)this.lstbTypes.Items[this.lstbTypes.SelectedIndex].Tag).type;

               if( this.rdbScript.Checked )
               {
                    this.Value.ArrayLocation = ValueStruct.enArrayLocation.Script;

                    // Looked up by the name from before the edit. For example, renaming "a" to "b"
                    // finds "a" and replaces it in place; if no entry has the old name, the value
                    // is appended.
                    if( this.m_ScriptMgr.ScriptVarArray.FindByVarName( oldName ) == null  )
                         this.m_ScriptMgr.ScriptVarArray.Add( this.Value );
                    else
                         this.m_ScriptMgr.ScriptVarArray.UpdateValue( oldName, this.Value );
               }
               else if( this.rdbLocal.Checked )
               {
                    this.Value.ArrayLocation = ValueStruct.enArrayLocation.Local;

                    if( this.m_ScriptMgr.LocalVarArray.FindByVarName( oldName ) == null  )
                         this.m_ScriptMgr.LocalVarArray.Add( this.Value );
                    else
                         this.m_ScriptMgr.LocalVarArray.UpdateValue( oldName, this.Value );
               }
               

               // The wrapper gets the edited inner value, and Value from then on returns the
               // wrapper, as LoadView received it.
               if( this.m_ValueStructRef != null )
               {
                    this.m_ValueStructRef.obj = this.m_ValueStruct;

                    this.m_ValueStruct = this.m_ValueStructRef;
               }

               // Set before Close, because callers read Return, and Close runs the Closing handler
               // below.
               this.Return = DialogResult.OK;
               this.Close();
          }
     }

     private void btnCancel_Click(object sender, System.EventArgs e)
     {
          // Recorded in Return rather than Form.DialogResult, like OK. Close then ends or hides
          // the dialog through the Closing handler.
          this.Return = DialogResult.Cancel;
          this.Close();
     }

     private void ThingsChanged_Event( bool bThingsChanged, string strSampleText  )
     {
          // Only the sample text is used. The bThingsChanged argument is ignored, and
          // ThingsHaveChanged is not set here.
          this.SetText( strSampleText );
     }

     /// <summary>
     /// A modal close ends the dialog and only hides the form, as ShowDialog does; any other
     /// close is cancelled and hides it. Either way the form and its loaded type controls stay
     /// alive for the next LoadView.
     /// </summary>
     private void frmVariableEditor_Closing(object sender, System.ComponentModel.CancelEventArgs e)
     {
          if( this.Modal )
               return;
          this.Hide();
          e.Cancel = true;
     }

     /// <summary>
     /// Only a text that differs from the stored name counts as a change.
     /// </summary>
     private void txtName_TextChanged(object sender, System.EventArgs e)
     {
          // Value is null for a new variable with no type chosen yet, so typing a name then is not
          // flagged.
          if( this.Value == null || this.Value.Name == 	this.txtName.Text )
               return;

          this.ThingsHaveChanged = true;
     }

     private void rdbGlobal_CheckedChanged(object sender, System.EventArgs e)
     {
          this.ThingsHaveChanged = true;
     }

     private void rdbLocal_CheckedChanged(object sender, System.EventArgs e)
     {
          // m_bLoading is set only inside ShowValidType. Radio changes made later by
          // UpdateValueView are undone by its saved-flag restore.
          if( this.m_bLoading )
               return;

          this.ThingsHaveChanged = true;
     }

     private void rdbScript_CheckedChanged(object sender, System.EventArgs e)
     {
          if( this.m_bLoading )
               return;

          this.ThingsHaveChanged = true;
     }

     /// <summary>
     /// Nothing runs on first show. All setup is done by myTypesCollection and LoadView.
     /// </summary>
     private void frmVariableEditor_Load(object sender, System.EventArgs e)
     {
     }

     #endregion

}
}
