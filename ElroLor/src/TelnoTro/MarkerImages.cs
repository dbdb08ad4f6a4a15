/*
 * Supplies marker images loaded from resources embedded in the executing assembly. Each property
 * read builds a new Image from a fresh resource stream, so callers get separate instances, and a
 * resource name that does not match an embedded one makes the read fail. None returns null to mean
 * no marker.
 */
using System.Drawing;
using ElroLor;

namespace ElroLor.TelnoTro
{
	#region Images
	public struct MarkerImages
	{
		public static Image RedPoint
		{
			get{return Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElroLor.Images.FlagImage.BreakPoint.gif"));}
		}
		public static Image ActiveBreakPoint
		{
			get{return Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElroLor.Images.FlagImage.ActiveBreakPoint.gif"));}
		}
		public static Image YellowArrow
		{
			get{return Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElroLor.Images.FlagImage.YellowArrow.gif"));}
		}
		public static Image BlueArrow
		{
			get{return Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElroLor.Images.FlagImage.BlueArrow.gif"));}
		}
		public static Image GreenTriangle
		{
			get{return Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("ElroLor.Images.FlagImage.GreenTriangle.gif"));}
		}
		public static Image None
		{
			get{return null;}
		}
	}
	#endregion
}
