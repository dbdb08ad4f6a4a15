/*
 * Holds one pixel as three byte channels, declared in blue, green, red order.
 */
namespace GreyScaleImage
{
	public struct PixelData
	{
		public byte blue;
		public byte green;
		public byte red;
	}
}
