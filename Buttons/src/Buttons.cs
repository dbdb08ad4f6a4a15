/*
 * Draws a Windows Forms button from GIF images embedded in the assembly, swapping the panel's
 * background image as mouse events move it between normal, hover, pressed and selected looks. The
 * label and the panel send their mouse and click events to the same handlers, so the whole surface
 * acts as one button. The State setter loads the image and offsets the label for each look.
 * ButtonSize picks which set of resource names State loads, and the Resize handler snaps the
 * control to the current image's size. A click updates the state first and then raises the
 * control's own Click event.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;

namespace Buttons
{
    /// <summary>
    /// Several names are aliases that share one of the four underlying values, so code cannot tell
    /// an alias from the value it aliases.
    /// </summary>
    public enum enButtonState
    {
        Normal = 0,
        MouseOver = 1,
        MouseDown = 2,
        Selected = 3,
        Up = Normal,
        BtnStateNormal = Normal,
        OutOfFocus = Normal,
        active = Normal,
        Down = Selected,
        BtnStatePressed = Selected,
        ForcedDown = Selected,
        /// <summary>
        /// Hover equals Selected, not MouseOver, so assigning Hover shows the selected image and
        /// sets the selected flag.
        /// </summary>
        Hover = Selected,
        Highlight = Selected
    }

    public enum enSize
    {
        Small = 0,
        Medium = 1,
        Large = 2,
        /// <summary>
        /// SizeOne and Normal are aliases of Small and Medium.
        /// </summary>
        SizeOne = Small,
        Normal = Medium
    }

    public class Button : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Backing delegate for the Click event below; only CustomButton_Click invokes it.
        /// </summary>
        private EventHandler m_Click;		// Custom Event
        /// <summary>
        /// Prefix of the manifest resource names, so the full name reads like
        /// "Buttons.Images.ButtonSmall.gif".
        /// </summary>
        private const string cLocation = "Buttons.Images.";

        /// <summary>
        /// True while the selected image is shown; while it is set, mouse enter, leave and up leave
        /// the look alone.
        /// </summary>
        private bool m_bSelected = false;
        /// <summary>
        /// Backing field for Selectable; when true, a click toggles the selected look.
        /// </summary>
        private bool m_bSelectState = false;
        private enButtonState m_State = enButtonState.Normal;
        private enSize m_Size = enSize.Medium;
        
        /// <summary>
        /// Resource names for each look at the current size; ButtonSize rewrites all five together.
        /// </summary>
        private string m_strMouseDown = cLocation + "ButtonMouseDown.gif";
        private string m_strMouseOver = cLocation + "ButtonMouseOver.gif";
        private string m_strSelected = cLocation + "ButtonSelected.gif";
        private string m_strNormalDisabled = cLocation + "ButtonDisabled.gif";
        private string m_strNormal = cLocation + "Button.gif";

        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.Panel pnlButton;
        private System.ComponentModel.Container components = null;

        #region Properties
        /// <summary>
        /// The accessors are synchronized, so they lock on the control instance while subscribers
        /// are added or removed.
        /// </summary>
        public event System.EventHandler Click
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { m_Click += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { m_Click -= value; }
        }

        [Category("Appearance")]
        [Description("Designates the size of the button.")]
        [DefaultValue(enSize.Medium)]
        public enSize ButtonSize
        {
            get { return m_Size; }
            set 
            { 
                m_Size = value;

                if (m_Size == enSize.Small)
                {
                    m_strMouseDown = cLocation + "ButtonSmallMouseDown.gif";
                    m_strMouseOver = cLocation + "ButtonSmallMouseOver.gif";
                    m_strSelected = cLocation + "ButtonSmallSelected.gif";
                    m_strNormalDisabled = cLocation + "ButtonSmallDisabled.gif";
                    m_strNormal = cLocation + "ButtonSmall.gif";
                }
                else if (m_Size == enSize.Medium)
                {
                    m_strMouseDown = cLocation + "ButtonMouseDown.gif";
                    m_strMouseOver = cLocation + "ButtonMouseOver.gif";
                    m_strSelected = cLocation + "ButtonSelected.gif";
                    m_strNormalDisabled = cLocation + "ButtonDisabled.gif";
                    m_strNormal = cLocation + "Button.gif";
                }
                else if (m_Size == enSize.Large)
                {
                    m_strMouseDown = cLocation + "ButtonLargeMouseDown.gif";
                    m_strMouseOver = cLocation + "ButtonLargeMouseOver.gif";
                    m_strSelected = cLocation + "ButtonLargeSelected.gif";
                    m_strNormalDisabled = cLocation + "ButtonLargeDisabled.gif";
                    m_strNormal = cLocation + "ButtonLarge.gif";
                }

                // Shows the normal image directly rather than through State, so m_State and the
                // selected flag are unchanged and the Enabled check is skipped.
                pnlButton.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(m_strNormal), true);
                // The Resize handler ignores its arguments, so passing nulls just resizes the
                // control and label to the newly loaded image.
                this.CustomButton_Resize(null, null);
            }
        }

        [DefaultValue("CustomButton")]
        [Description("The text contained in the button.")]
        [Category("Appearance")]
        public string text
        {
            get { return lblText.Text; }
            set { lblText.Text = value; }
        }

        [Category("Appearance")]
        [Description("If set to true, the button will show the selected state.")]
        [DefaultValue(false)]
        public bool Selectable
        {
            get { return m_bSelectState; }
            set { m_bSelectState = value; }
        }

        [Browsable(false)]
        public enButtonState State
        {
            get { return m_State; }
            set
            {
                m_State = value;

                switch (value)
                {
                    case enButtonState.Normal :
                        // Normal puts the label back at the origin; the pressed and selected looks
                        // shift it one pixel so the text appears pushed in.
                        lblText.Top = 0;
                        lblText.Left = 0;

                        // A disabled control gets the disabled image, which is how EnabledChanged
                        // changes the look.
                        if (this.Enabled == true)
                        {
                            pnlButton.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(m_strNormal), true);
                        }
                        else
                        {
                            pnlButton.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(m_strNormalDisabled), true);
                        }
                        m_bSelected = false;
                        break;
                    // MouseDown does not touch the selected flag, so pressing a selected button
                    // keeps it flagged as selected.
                    case enButtonState.MouseDown :
                        lblText.Top = 1;
                        lblText.Left = 1;
                        pnlButton.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(m_strMouseDown), true);
                        break;
                    case enButtonState.Selected : 
                        lblText.Top = 1;
                        lblText.Left = 1;
                        pnlButton.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(m_strSelected), true);
                        m_bSelected = true;
                        break;
                    // MouseOver leaves the label where the previous state put it.
                    case enButtonState.MouseOver :
                        pnlButton.BackgroundImage = System.Drawing.Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(m_strMouseOver), true);
                        break;
                }
            }
        }
        #endregion

        public Button()
        {
            InitializeComponent();
            // Windows Forms rejects a transparent BackColor unless this style is enabled, so the
            // style must be set before the next line.
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = System.Drawing.Color.Transparent;
        }

        // Dispose our components.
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

        #region Designer Code
        /// <summary>
        /// The panel fills the control and holds the label. Focus Enter and Leave, as well as mouse
        /// enter and leave, go to the hover handlers. DoubleClick goes to the click handler too.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Button));
            this.lblText = new System.Windows.Forms.Label();
            this.pnlButton = new System.Windows.Forms.Panel();
            this.pnlButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblText
            // 
            this.lblText.BackColor = System.Drawing.Color.Transparent;
            this.lblText.Location = new System.Drawing.Point(0, 0);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(85, 28);
            this.lblText.TabIndex = 0;
            this.lblText.Text = "Custom Button";
            this.lblText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblText.Click += new System.EventHandler(this.CustomButton_Click);
            this.lblText.DoubleClick += new System.EventHandler(this.CustomButton_Click);
            this.lblText.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomButton_MouseDown);
            this.lblText.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CustomButton_MouseUp);
            this.lblText.MouseEnter += new System.EventHandler(this.CustomButton_MouseEnter);
            this.lblText.MouseLeave += new System.EventHandler(this.CustomButton_MouseLeave);
            // 
            // pnlButton
            // 
            this.pnlButton.BackColor = System.Drawing.Color.Transparent;
            this.pnlButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlButton.BackgroundImage")));
            this.pnlButton.Controls.Add(this.lblText);
            this.pnlButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButton.Location = new System.Drawing.Point(0, 0);
            this.pnlButton.Name = "pnlButton";
            this.pnlButton.Size = new System.Drawing.Size(85, 28);
            this.pnlButton.TabIndex = 1;
            this.pnlButton.Click += new System.EventHandler(this.CustomButton_Click);
            this.pnlButton.DoubleClick += new System.EventHandler(this.CustomButton_Click);
            this.pnlButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomButton_MouseDown);
            this.pnlButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CustomButton_MouseUp);
            this.pnlButton.Enter += new System.EventHandler(this.CustomButton_MouseEnter);
            this.pnlButton.MouseEnter += new System.EventHandler(this.CustomButton_MouseEnter);
            this.pnlButton.Leave += new System.EventHandler(this.CustomButton_MouseLeave);
            this.pnlButton.MouseLeave += new System.EventHandler(this.CustomButton_MouseLeave);
            // 
            // Button
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.pnlButton);
            this.Name = "Button";
            this.Size = new System.Drawing.Size(85, 28);
            this.EnabledChanged += new System.EventHandler(this.Button_EnabledChanged);
            this.Resize += new System.EventHandler(this.CustomButton_Resize);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomButton_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CustomButton_MouseUp);
            this.MouseEnter += new System.EventHandler(this.CustomButton_MouseEnter);
            this.MouseLeave += new System.EventHandler(this.CustomButton_MouseLeave);
            this.pnlButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Shows the pressed look even when the button is selected.
        /// </summary>
        private void CustomButton_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.State = enButtonState.MouseDown;
        }

        private void CustomButton_MouseEnter(object sender, System.EventArgs e)
        {
            if (m_bSelected == false)
                this.State = enButtonState.MouseOver;
        }

        private void CustomButton_MouseLeave(object sender, System.EventArgs e)
        {
            if (m_bSelected == false)
                this.State = enButtonState.Normal;
        }

        /// <summary>
        /// Windows Forms raises MouseUp before Click, so for a click this Normal look is then
        /// replaced by whatever the click handler picks.
        /// </summary>
        private void CustomButton_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (m_bSelected == false)
                this.State = enButtonState.Normal;
        }

        /// <summary>
        /// With Selectable true, the first click selects (flag false, so Selected) and the next
        /// click clears (flag true, so Normal). With Selectable false, every click ends in Normal.
        /// </summary>
        private void CustomButton_Click(object sender, System.EventArgs e)
        {
            if (m_bSelectState == true && m_bSelected == false)
                this.State = enButtonState.Selected;
            else
                this.State = enButtonState.Normal;

            if (m_Click != null) // Check to see if any objects are subscribed to the event.
            m_Click(this, e);
        }


        private void CustomButton_Resize(object sender, System.EventArgs e)
        {
            // Setting Size raises Resize again and re-enters this method; on that pass the sizes
            // match, so the recursion stops after one level.
            if (pnlButton.BackgroundImage.Size != this.Size)
                this.Size = pnlButton.BackgroundImage.Size;

            // The label covers the whole button so its centred text sits in the middle of the
            // image.
            lblText.Size = this.Size;
        }

        private void Button_EnabledChanged(object sender, System.EventArgs e)
        {
            // Re-applying Normal picks the enabled or disabled image and clears any selection.
            this.State = enButtonState.Normal;
        }
    }
}
