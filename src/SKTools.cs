using System.Drawing;
using System.Runtime.InteropServices;

namespace ALBELOR.AV.Animation
{
	using SkiaSharp;

	public static class SKTools
	{
		/// <summary>
		/// A surface that draws straight into the image's bytes.
		/// </summary>
		public static SKSurface SurfaceFromAVImage(AVImage image)
		{
			SKImageInfo info = new SKImageInfo(image.Width, image.Height, SKColorType.Rgba8888,
				image.Alpha ? SKAlphaType.Premul : SKAlphaType.Opaque);

			return SKSurface.Create(info, Marshal.UnsafeAddrOfPinnedArrayElement(image.Data, 0), image.Stride);
		}

		/// <summary>
		/// The largest rectangle of the size's shape, its width scaled by the pixel aspect, that
		/// fits in the target, centred in it.
		/// </summary>
		public static RectangleF FitToRectangle(this SizeF size, Rectangle target, Size pixelAspect)
		{
			float width = size.Width * pixelAspect.Width / pixelAspect.Height;
			float scale = System.Math.Min(target.Width / width, target.Height / size.Height);

			width *= scale;
			float height = size.Height * scale;

			return new RectangleF(target.Left + (target.Width - width) / 2, target.Top + (target.Height - height) / 2, width, height);
		}
	}
}
