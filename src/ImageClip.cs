/*
 * Clip that shows one still image. The first RenderFrame after activation decodes the file, scales
 * it into the output frame using the target's pixel aspect, and returns it. Later calls return
 * null until Deactivate clears the flag. The stream comes from OpenStreamForPath, which defaults
 * to a shared read-only file stream and can be replaced.
 */
using System.Diagnostics;
using System;
using System.Drawing;
using System.IO;
using FFmpeg.AutoGen.Abstractions;

namespace ALBELOR.AV.Animation
{
	using Newtonsoft.Json;
	using SkiaSharp;

	[JsonObject(MemberSerialization.OptIn)]
	public class ImageClip : AnimationClip, IStreamProvidable
	{
		[IgnoreInTypeCheck, JsonIgnore]
		bool _Rendered = false;

		public String ImagePath;

		public override void Deactivate()
		{
			base.Deactivate();
			_Rendered = false;
		}

		public override bool HasVideo { get { return true; } }

		public override bool HasAudio { get { return false; } }

		public override string ToString()
		{
			return base.ToString() + " " + ImagePath;
		}

		protected ImageClip()
		{ }

		public ImageClip(String imagePath, double lengthInSeconds)
		: base(0, lengthInSeconds)
		{
			UseAlpha = false;
			ImagePath = imagePath;
			// A 1/1 time base, so timestamps count whole seconds.
			TimeBase = new AVRational { num = 1, den = 1 };
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		[JsonIgnore]
		Func<String, Stream> _FileStreamProvider;

		public override AVImage RenderFrame(int frameno, int total)
		{
			if (_Rendered) return null;

			try
			{
				using (Stream fs = OpenStreamForPath(ImagePath))
				using (SKImage image = SKImage.FromEncodedData(fs))
				{
					Size outputsize = this.VideoSize;

					AVImage imageDescriptor = CreateRGBImage(outputsize, true);

					SizeF ActualSize = new SizeF(image.Width, image.Height);

					Rectangle TargetRect = new Rectangle(0, 0, outputsize.Width, outputsize.Height);

					var paspect = Target.PixelAspectRatio;

					// Pixel aspect is passed as den by num, the reverse of the target ratio's
					// order.
					RectangleF TargetPicPosition =
						ActualSize.FitToRectangle(TargetRect, new Size(paspect.den, paspect.num));

					using (SKSurface surface = SKTools.SurfaceFromAVImage(imageDescriptor))
					using (SKCanvas dc = surface.Canvas)
					{
						// The canvas is shifted to the fit position and then scaled, so the
						// image's own pixels map onto the fitted rectangle.
						dc.Translate(TargetPicPosition.Left, TargetPicPosition.Top);
						dc.Scale(TargetPicPosition.Width / ActualSize.Width,
								  TargetPicPosition.Height / ActualSize.Height);

						dc.DrawImage(image, 0, 0);
						dc.Flush();

						_Rendered = true;

						return imageDescriptor;
					}
				}
			}
			catch (Exception ex)
			{
				// Failures are traced, not thrown: the method returns null and _Rendered stays
				// false.
				Trace.WriteLine($"cannot render imageclip frame for {ImagePath}: {ex.Message}");
			}
			return null;
		}

		public Func<String, Stream> OpenStreamForPath
		{
			get { return _FileStreamProvider ??= path => new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read); }
			set { _FileStreamProvider = value; }
		}

	}
}
