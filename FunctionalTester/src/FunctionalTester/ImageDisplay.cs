/*
 * A borderless window that decodes a base64-encoded image, carried as the text of an XML element,
 * and shows it in a scrolling panel. LoadImage parses the string, copies the decoded bytes into a
 * memory stream, builds the Image and sizes the picture box to match it.
 * CommonOTTView.ChangeImageLocation is called with the panel and picture box on load, after each
 * resize and after each new image. Dragging the caption label or the form body moves the window,
 * and dragging the corner grip resizes it. Both drags share one flag and one anchor point. Closing
 * only hides the form, so one instance can be shown again.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Reflection;
using WebAutomationReferences;

namespace FunctionalTester
{
	/// <summary>
	/// Stand-alone form that displays an image. This form will find an image that is
	/// based on an image string passed in, and then display as much of the image as the form will
	/// show based on its size.
	/// </summary>
	public class ImageDisplay : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set on mouse down and cleared on mouse up by both the move and resize handlers. m_XCord
		/// and m_YCord hold the pointer position at mouse down, relative to the control that was
		/// pressed.
		/// </summary>
		private bool	m_moveForm = false;
		private int		m_XCord   = 0;
		private int		m_YCord   = 0;

		private System.Windows.Forms.PictureBox picbImageDisplay;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox picResize;
		private System.Windows.Forms.Panel pnlHolder;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel btnClose;

		public ImageDisplay()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImageDisplay));
			this.picbImageDisplay = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.picResize = new System.Windows.Forms.PictureBox();
			this.pnlHolder = new System.Windows.Forms.Panel();
			this.btnClose = new System.Windows.Forms.Panel();
			this.pnlHolder.SuspendLayout();
			this.SuspendLayout();
			// 
			// picbImageDisplay
			// 
			this.picbImageDisplay.BackColor = System.Drawing.Color.Transparent;
			this.picbImageDisplay.Location = new System.Drawing.Point(0, 0);
			this.picbImageDisplay.Name = "picbImageDisplay";
			this.picbImageDisplay.Size = new System.Drawing.Size(24, 24);
			this.picbImageDisplay.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.picbImageDisplay.TabIndex = 0;
			this.picbImageDisplay.TabStop = false;
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
			this.label1.Location = new System.Drawing.Point(20, -1);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(112, 14);
			this.label1.TabIndex = 3;
			this.label1.Text = "Snapshot Image";
			this.label1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseUp);
			this.label1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseMove);
			this.label1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseDown);
			// 
			// picResize
			// 
			this.picResize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.picResize.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.picResize.Image = ((System.Drawing.Image)(resources.GetObject("picResize.Image")));
			this.picResize.Location = new System.Drawing.Point(270, 106);
			this.picResize.Name = "picResize";
			this.picResize.Size = new System.Drawing.Size(12, 12);
			this.picResize.TabIndex = 4;
			this.picResize.TabStop = false;
			this.picResize.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseUp);
			this.picResize.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseMove);
			this.picResize.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlResize_MouseDown);
			// 
			// pnlHolder
			// 
			this.pnlHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlHolder.AutoScroll = true;
			this.pnlHolder.BackColor = System.Drawing.Color.White;
			this.pnlHolder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlHolder.Controls.Add(this.picbImageDisplay);
			this.pnlHolder.Location = new System.Drawing.Point(12, 12);
			this.pnlHolder.Name = "pnlHolder";
			this.pnlHolder.Size = new System.Drawing.Size(260, 96);
			this.pnlHolder.TabIndex = 5;
			// 
			// btnClose
			// 
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClose.BackgroundImage")));
			this.btnClose.Location = new System.Drawing.Point(272, 2);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(11, 11);
			this.btnClose.TabIndex = 8;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnClose.MouseUp += new System.Windows.Forms.MouseEventHandler(this.btnClose_MouseUp);
			this.btnClose.MouseEnter += new System.EventHandler(this.btnClose_MouseEnter);
			this.btnClose.MouseLeave += new System.EventHandler(this.btnClose_MouseLeave);
			this.btnClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnClose_MouseDown);
			// 
			// ImageDisplay
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(211)), ((System.Byte)(234)), ((System.Byte)(252)));
			this.ClientSize = new System.Drawing.Size(284, 120);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pnlHolder);
			this.Controls.Add(this.picResize);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MinimumSize = new System.Drawing.Size(96, 64);
			this.Name = "ImageDisplay";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "ImageDisplay";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.ImageDisplay_Closing);
			this.Load += new System.EventHandler(this.ImageDisplay_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseUp);
			this.Activated += new System.EventHandler(this.ImageDisplay_Activated);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pnlMove_MouseMove);
			this.Deactivate += new System.EventHandler(this.ImageDisplay_Deactivate);
			this.pnlHolder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void ImageDisplay_Load(object sender, EventArgs e)
		{
			CommonOTTView.ChangeImageLocation(pnlHolder, picbImageDisplay);
		}

		private void pnlResize_MouseDown(object sender, MouseEventArgs e)
		{
			m_XCord		= e.X;
			m_YCord		= e.Y;

			Focus();

			m_moveForm	= true;
		}


		private void pnlResize_MouseMove(object sender, MouseEventArgs e)
		{
			Size tmpSize;

			if(m_moveForm == true)
			{
				// The grip is anchored bottom-right and moves with the corner, so the pointer
				// stays near the anchor. The difference is therefore the growth since the last
				// event; e.g. 284x120, pressed at (5,5), moved to (15,8), gives 294x123.
				tmpSize = new Size(Size.Width + (e.X - m_XCord), Size.Height + (e.Y - m_YCord));

				if(tmpSize != Size)
				{
					// Sizes below MinimumSize (96x64) are ignored rather than clamped, so the form
					// stops following the grip at that limit.
					if(tmpSize.Width >= MinimumSize.Width)
					{
						if(tmpSize.Height >= MinimumSize.Height)
						{
							Size = tmpSize;
							CommonOTTView.ChangeImageLocation(pnlHolder, picbImageDisplay);
						}
					}
				}
			}
		}


		private void pnlResize_MouseUp(object sender, MouseEventArgs e)
		{
			m_moveForm = false;
		}


		private void pnlMove_MouseDown(object sender, MouseEventArgs e)
		{
			m_XCord		= e.X;
			m_YCord		= e.Y;

			Focus();

			m_moveForm	= true;
		}


		private void pnlMove_MouseMove(object sender, MouseEventArgs e)
		{
			Point tmpPoint;

			if(m_moveForm == true)
			{
				// The form follows the pointer, so the offset from the grab point is the distance
				// moved since the last event.
				tmpPoint = new Point(Location.X + (e.X - m_XCord), Location.Y + (e.Y - m_YCord));

				if(Location != tmpPoint)
				{
					Location = tmpPoint;
				}
			}
		}


		private void pnlMove_MouseUp(object sender, MouseEventArgs e)
		{
			m_moveForm = false;
		}

		private void ImageDisplay_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling keeps the form and its image alive, so the close button in btnClose_Click
			// also only hides it.
			Hide();

			e.Cancel = true;
		}

		public void LoadImage(string ImageString)
		{
			int i		= 0;
			// j is the chunk size and matches the 0x1000-byte buffer.
			int j		= 4096;
			byte[] buf	= new byte[0x1000];

			if(ImageString == null || ImageString.Length == 0)
			{
				picbImageDisplay.Image = null;
			}
			else
			{
				try
				{
					// Encoding.Default turns the string into bytes with the system code page
					// before XML parsing.
					MemoryStream myMemoryStream = new MemoryStream(Encoding.Default.GetBytes(ImageString));
					MemoryStream strm = new MemoryStream();
					BinaryWriter writer = new BinaryWriter(strm);
					myMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
					XmlTextReader reader = new XmlTextReader(myMemoryStream);
					reader.XmlResolver = null;

					if(reader == null)
					{
						picbImageDisplay.Image = null;
						return;
					}

					try
					{
						// Skips the declaration and whitespace to the element. If parsing fails
						// here, the method returns and the previous image stays shown.
						reader.MoveToContent();
					}
					catch
					{
						return;
					}

					do
					{
						// A read shorter than j means the content is used up; e.g. 10000 bytes
						// arrive as 4096, 4096 and 1808. An exact multiple of j ends with one
						// extra read that returns 0.
						i = reader.ReadBase64(buf, 0, j);
						writer.Write(buf, 0, i);
					} while(i >= j);

					writer.Flush();
					strm.Seek(0, System.IO.SeekOrigin.Begin);
					picbImageDisplay.Image = Image.FromStream(strm);

					// Matching the image size lets pnlHolder's AutoScroll scroll over images
					// larger than the panel.
					picbImageDisplay.Size = picbImageDisplay.Image.Size;

					CommonOTTView.ChangeImageLocation(pnlHolder, picbImageDisplay);
				}
				catch(Exception ex)
				{
					// Any decode or image-format error clears the picture and reports through
					// Globals.ShowError.
					picbImageDisplay.Image = null;

					Globals.ShowError(ex, "LoadImage");
				}
			}
		}

		private void ImageDisplay_Activated(object sender, System.EventArgs e)
		{
			// Activated and Deactivate switch the background color to show whether the window has
			// focus.
			this.BackColor = Color.FromArgb(134, 201, 254);
		}

		private void ImageDisplay_Deactivate(object sender, System.EventArgs e)
		{
			this.BackColor = Color.FromArgb(158, 211, 253);
		}

		private void btnClose_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Each press, release, enter or leave loads a fresh Image for the close button from an
			// embedded resource stream.
			this.btnClose.BackgroundImage = System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.SmallCloseMouseDown.gif"));
		}

		private void btnClose_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.btnClose.BackgroundImage = System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.SmallClose.gif"));
		}

		private void btnClose_MouseEnter(object sender, System.EventArgs e)
		{
			this.btnClose.BackgroundImage = System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.SmallCloseMouseOver.gif"));
		}

		private void btnClose_MouseLeave(object sender, System.EventArgs e)
		{
			this.btnClose.BackgroundImage = System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("FunctionalTester.Images.SmallClose.gif"));
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
