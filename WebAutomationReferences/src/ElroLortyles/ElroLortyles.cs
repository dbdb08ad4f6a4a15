/*
 * Registers a fixed set of named text styles and status images on a list view, so that rows can
 * later be drawn by key instead of by an explicit font, colour and cursor. The tree view overload
 * forwards its Tree member to SetVisualDefaults. The Styles constants are the keys handed to
 * AddStyle, so code that applies a style must use the same constants. Images are read from
 * resources embedded in the executing assembly, each named by one shared prefix plus a file name.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Drawing;
using System.Drawing.Text;

using ElroLor;
using ErrorReporting;
using Common;
using ElroLor.TelnoTro;

namespace ElroLortyles
{
	public class ElroLortyles
	{
    /// <summary>
    /// Lets a tree view share the same styles and images by passing its Tree member on; nothing
    /// else is set here.
    /// </summary>
    public static void SetVisualDefaults(ElroLor.CalriRen.TreeView treeView)
    {
        SetVisualDefaults(treeView.Tree);
    }
		public static void SetVisualDefaults(ElroLor.TelnoTro.ListView listView)
		{
			// Used only as the manifest resource name prefix: each embedded image is looked up as
			// prefix + "." + file name, so it must match the names the resources were embedded
			// under.
			string strMethodName	= "WebAutomationReferences.Ref.Images";

			// Every style below uses Verdana on a white background. They differ only in foreground
			// colour, size (7.25, 8.25, 9.25 or 10 points), font style and cursor, and the first
			// argument is the key stored for the style.
			listView.AddStyle(Styles.Default
				, Color.Black
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Regular)
				, Cursors.Default);

			listView.AddStyle(Styles.BlueUnderline
				, System.Drawing.SystemColors.Highlight
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Underline)
				, Cursors.Default);

			// Same colours and font as BlueUnderline; only the cursor differs, Hand instead of
			// Default.
			listView.AddStyle(Styles.BlueUnderline_Hand
				, System.Drawing.SystemColors.Highlight
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Underline)
				, Cursors.Hand);

      listView.AddStyle(Styles.ComboBox
        , Color.DarkGray
        , Color.White
        , new Font("Verdana",8.25F, FontStyle.Bold|FontStyle.Italic)
        , Cursors.Default);

			listView.AddStyle(Styles.Title
				, Color.Black
				, Color.White
				, new Font("Verdana",10F, FontStyle.Bold)
				, Cursors.Default);

			listView.AddStyle(Styles.Scriptlet
				, Color.Green
				, Color.White
				, new Font("Verdana",10F, FontStyle.Bold)
				, Cursors.Default);

			listView.AddStyle(Styles.SectionTitle
				, Color.Gray
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Bold)
				, Cursors.Default);

			listView.AddStyle(Styles.Function
				, Color.Black
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Bold|FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.Conditional
				, Color.Blue
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Bold)
				, Cursors.Default);

			listView.AddStyle(Styles.Boolean
				, Color.Blue
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Bold|FontStyle.Italic)
				, Cursors.Default);

			// Comment, Error, HtmlElmType, DescriptiveText and ErrorComment all use the smaller
			// 7.25 point size.
			listView.AddStyle(Styles.Comment
				, Color.Gray
				, Color.White
				, new Font("Verdana",7.25F, FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.Error
				, Color.Red
				, Color.White
				, new Font("Verdana",7.25F, FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.HtmlElm
				, Color.FromArgb(51,51,51)
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.HtmlElmType
				, Color.FromArgb(102,102,102)
				, Color.White
				, new Font("Verdana",7.25F, FontStyle.Bold)
				, Cursors.Default);

			listView.AddStyle(Styles.VariableType
				, Color.Blue
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.Variable
				, Color.FromArgb(128,128,255)
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Bold|FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.Parameters
				, Color.DimGray
				, Color.White
				, new Font("Verdana",9.25F, FontStyle.Bold|FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.Optional
				, Color.Gray
				, Color.White
				, new Font("Verdana",8.25F, FontStyle.Italic)
				, Cursors.Default);

			listView.AddStyle(Styles.DescriptiveText
				, Color.FromArgb(62,62,62)
				, Color.White
				, new Font("Verdana",7.25F, FontStyle.Italic|FontStyle.Bold)
				, Cursors.Default);

			listView.AddStyle(Styles.ErrorComment
				, Color.Red
				, Color.White
				, new Font("Verdana",7.25F, FontStyle.Italic|FontStyle.Bold)
				, Cursors.Default);

			// Image keys match the Name values that ReportView.AddDisplayImage writes into its IMG
			// tags. If a resource name does not resolve, GetManifestResourceStream returns null
			// and Image.FromStream throws, so the images after it are never registered.
			listView.AddIMG("Exception"
				, System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strMethodName + ".ExceptionBall.gif"), true));
			
			listView.AddIMG("Error"
				, System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strMethodName + ".ErrorBall.gif"), true));

			listView.AddIMG("Warning"
				, System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strMethodName + ".Warning.gif"), true));

			listView.AddIMG("Informational"
				, System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strMethodName + ".Informational.gif"), true));

			listView.AddIMG("Verify"
				, System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strMethodName + ".Verify.gif"), true));

			listView.AddIMG("Success"
				, System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(strMethodName + ".GreenCheck.gif"), true));
	
			// Registers a key with no image, so "None" can be requested like the other keys.
			listView.AddIMG("None", null);
		}


		/// <summary>
		/// Keys passed to AddStyle above; the constant's value, not the member name, is what gets
		/// stored.
		/// </summary>
		public class Styles
		{
			public const string ComboBox		= "ComboBox";
			public const string Default			= "Default";
			public const string BlueUnderline	= "BlueUnderline";
			public const string BlueUnderline_Hand	= "BlueUnderline_Hand";
			public const string Title			= "Title";
			public const string Scriptlet		= "Scriptlet";
			public const string SectionTitle	= "SectionTitle";
			public const string Function		= "Function";
			public const string Conditional		= "Conditional";
			public const string Boolean			= "Boolean";
			public const string Comment			= "Comment";
			public const string Error			= "Error";
			public const string HtmlElm			= "HtmlElm";
			public const string HtmlElmType		= "HtmlElmType";
			public const string Variable		= "Variable";
			public const string VariableType	= "VariableType";
			/// <summary>
			/// The value carries a trailing space, so the style is registered as "Parameters ";
			/// lookups must go through this constant rather than a typed literal.
			/// </summary>
			public const string Parameters		= "Parameters ";
			public const string Optional		= "Optional";
			public const string DescriptiveText	= "DescriptiveText";
			public const string ErrorComment	= "ErrorComment";
		}
	}
}
