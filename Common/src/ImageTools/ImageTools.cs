using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ImageTools
{
	/// <summary>
	/// Snapshots of a part of a window, kept as JPEG inside a small XML document.
	/// </summary>
	public class ImageTools
	{
		/// <summary>
		/// Copies the area (nX, nY, nWidth, nHeight), relative to the window hWnd, from the screen
		/// and returns it as &lt;Image&gt; holding the JPEG in base64, compressed to lQuality percent.
		/// Null when the window or the area can't be had.
		/// </summary>
		public static string TakeASnapShot(IntPtr hWnd, int nX, int nY, int nHeight, int nWidth, long lQuality)
		{
			Rectangle windowRect;

			if (nHeight <= 0 || nWidth <= 0 || !Win32Api.Win32Api.GetHWndWindowRect(hWnd, out windowRect))
				return null;

			using (Bitmap bitmap = new Bitmap(nWidth, nHeight))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
					graphics.CopyFromScreen(windowRect.X + nX, windowRect.Y + nY, 0, 0, new Size(nWidth, nHeight));

				ImageCodecInfo jpegCodec = null;
				foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
					if (codec.MimeType == "image/jpeg")
						jpegCodec = codec;

				EncoderParameters encoderParameters = new EncoderParameters(1);
				encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, lQuality);

				MemoryStream stream = new MemoryStream();
				bitmap.Save(stream, jpegCodec, encoderParameters);

				return "<?xml version=\"1.0\" encoding=\"utf-8\"?><Image>" + Convert.ToBase64String(stream.ToArray()) + "</Image>";
			}
		}
	}
}
