using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Common;

namespace WebAutomationReferences
{
	/// <summary>
	/// Binds a value to a script or local variable. A stored value (a return) takes the variable
	/// name as its Name; any other value is switched to Extract and reads the variable named in
	/// VariableName. The value is changed in place, and only on OK.
	/// </summary>
	public class VariableList : System.Windows.Forms.Form
	{
		private ScriptMgr m_ScriptMgr = null;
		private ValueStruct m_ValueStruct = null;
		private bool m_bForceExtraction = false;
		private bool m_bLoading = false;
		private DialogResult m_DialogResult = DialogResult.Cancel;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cmbVariable;
		private System.Windows.Forms.RadioButton rdbScript;
		private System.Windows.Forms.RadioButton rdbLocal;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Panel panel1;
		private Buttons.Button btnOK;
		private Buttons.Button btnCancel;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// OK or Cancel, as the dialog was left.
		/// </summary>
		public DialogResult Return
		{
			get { return m_DialogResult; }
		}

		/// <summary>
		/// The value given to LoadLastValue, bound to the chosen variable after OK.
		/// </summary>
		public ValueStruct Value
		{
			get { return m_ValueStruct; }
		}

		public VariableList()
		{
			InitializeComponent();
		}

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
			this.label1 = new System.Windows.Forms.Label();
			this.cmbVariable = new System.Windows.Forms.ComboBox();
			this.rdbScript = new System.Windows.Forms.RadioButton();
			this.rdbLocal = new System.Windows.Forms.RadioButton();
			this.lblType = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnOK = new Buttons.Button();
			this.btnCancel = new Buttons.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Variable:";
			// 
			// cmbVariable
			// 
			this.cmbVariable.Location = new System.Drawing.Point(8, 24);
			this.cmbVariable.Name = "cmbVariable";
			this.cmbVariable.Size = new System.Drawing.Size(264, 21);
			this.cmbVariable.Sorted = true;
			this.cmbVariable.TabIndex = 1;
			// 
			// rdbScript
			// 
			this.rdbScript.Location = new System.Drawing.Point(8, 56);
			this.rdbScript.Name = "rdbScript";
			this.rdbScript.Size = new System.Drawing.Size(128, 16);
			this.rdbScript.TabIndex = 2;
			this.rdbScript.Text = "Script variable";
			this.rdbScript.CheckedChanged += new System.EventHandler(this.rdbLocation_CheckedChanged);
			// 
			// rdbLocal
			// 
			this.rdbLocal.Location = new System.Drawing.Point(144, 56);
			this.rdbLocal.Name = "rdbLocal";
			this.rdbLocal.Size = new System.Drawing.Size(128, 16);
			this.rdbLocal.TabIndex = 3;
			this.rdbLocal.Text = "Local variable";
			this.rdbLocal.CheckedChanged += new System.EventHandler(this.rdbLocation_CheckedChanged);
			// 
			// lblType
			// 
			this.lblType.Location = new System.Drawing.Point(8, 80);
			this.lblType.Name = "lblType";
			this.lblType.Size = new System.Drawing.Size(264, 16);
			this.lblType.TabIndex = 4;
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.BackColor = System.Drawing.Color.DimGray;
			this.panel1.Location = new System.Drawing.Point(4, 104);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(272, 2);
			this.panel1.TabIndex = 5;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.BackColor = System.Drawing.Color.Transparent;
			this.btnOK.ButtonSize = Buttons.enSize.Medium;
			this.btnOK.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnOK.Location = new System.Drawing.Point(150, 112);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(59, 28);
			this.btnOK.State = Buttons.enButtonState.Normal;
			this.btnOK.TabIndex = 6;
			this.btnOK.text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.ButtonSize = Buttons.enSize.Medium;
			this.btnCancel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnCancel.Location = new System.Drawing.Point(214, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(59, 28);
			this.btnCancel.State = Buttons.enButtonState.Normal;
			this.btnCancel.TabIndex = 7;
			this.btnCancel.text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// VariableList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(280, 144);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.lblType);
			this.Controls.Add(this.rdbLocal);
			this.Controls.Add(this.rdbScript);
			this.Controls.Add(this.cmbVariable);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "VariableList";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = " Variables";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shows the variable the value is bound to now, if any. With bForceExtraction a stored
		/// value is bound as an extracted one too (a ValueStruct loop variable is handed over by
		/// reference).
		/// </summary>
		public void LoadLastValue(ScriptMgr scriptMgr, ValueStruct valueStruct, bool bForceExtraction)
		{
			m_ScriptMgr = scriptMgr;
			m_ValueStruct = valueStruct;
			m_bForceExtraction = bForceExtraction;
			m_DialogResult = DialogResult.Cancel;

			m_bLoading = true;
			if (m_ValueStruct.ArrayLocation == ValueStruct.enArrayLocation.Local)
				rdbLocal.Checked = true;
			else
				rdbScript.Checked = true;
			m_bLoading = false;

			LoadVariables();

			if (StoresByName)
				cmbVariable.Text = m_ValueStruct.Name;
			else
				cmbVariable.Text = m_ValueStruct.VariableName;

			lblType.Text = "Type: " + m_ValueStruct.TypeStruct.TypeDescription;
		}

		/// <summary>
		/// Places the dialog at the given screen point instead of over its owner.
		/// </summary>
		public void SetLoadLocation(int nX, int nY)
		{
			StartPosition = FormStartPosition.Manual;
			Location = new Point(nX, nY);
		}

		private bool StoresByName
		{
			get { return m_ValueStruct.Store && !m_bForceExtraction; }
		}

		private ValueStructerCollection SelectedArray
		{
			get
			{
				if (m_ScriptMgr == null)
					return null;
				if (rdbLocal.Checked)
					return m_ScriptMgr.LocalVarArray;
				return m_ScriptMgr.ScriptVarArray;
			}
		}

		/// <summary>
		/// Fills the drop-down with the names in the chosen list, keeping the typed text.
		/// </summary>
		private void LoadVariables()
		{
			string strText = cmbVariable.Text;
			ValueStructerCollection varArray = SelectedArray;

			cmbVariable.Items.Clear();
			if (varArray != null)
				for (int i = 0; i < varArray.Count; i++)
					if (varArray[i].Name.Length > 0 && !cmbVariable.Items.Contains(varArray[i].Name))
						cmbVariable.Items.Add(varArray[i].Name);

			cmbVariable.Text = strText;
		}

		private void rdbLocation_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_bLoading || !((RadioButton)sender).Checked)
				return;
			LoadVariables();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			string strName = Parser.GoodString(cmbVariable.Text).Trim();

			// Without a name there is nothing to bind to, so the dialog stays open.
			if (strName.Length == 0)
				return;

			if (StoresByName)
				m_ValueStruct.Name = strName;
			else
			{
				m_ValueStruct.Extract = true;
				m_ValueStruct.VariableName = strName;
			}

			if (rdbLocal.Checked)
				m_ValueStruct.ArrayLocation = ValueStruct.enArrayLocation.Local;
			else
				m_ValueStruct.ArrayLocation = ValueStruct.enArrayLocation.Script;

			m_DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			m_DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
