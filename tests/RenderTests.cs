/*
 * Renders through the clip classes and reads pixels back, using a target with square pixels. It
 * checks that an animated panel moves between frames. It also checks that a picture is centred and
 * drawn once until the clip is deactivated.
 */
using System.Drawing;
using System.IO;
using ALBELOR.AV.Animation;
using FFmpeg.AutoGen.Abstractions;
using SkiaSharp;
using Xunit;

namespace ALBELOR.AV.Animation.Tests
{
	public class RenderTests
	{
		static RenderTarget Target(int width, int height)
		{
			return new RenderTarget { VideoSize = new Size(width, height), PixelAspectRatio = new AVRational { num = 1, den = 1 } };
		}

		[Fact]
		public void AnimationClipDrawsThePanelWhereItIsAnimated()
		{
			Panel panel = new Panel { Width = 20, Height = 20, Color = ColorParser.Parse("#ff8800") };
			// The 20-wide panel covers x 0 to 20 at frame 0 and x 80 to 100 at frame 2 of 2.
			panel.Animate("X", "0@0 80@10");
			AnimationContainer scene = new AnimationContainer();
			scene.AddChild(panel);
			AnimationClip clip = new AnimationClip(0, 1) { Animation = scene, Target = Target(100, 20) };

			AVImage first = clip.RenderFrame(0, 2);
			AVImage last = clip.RenderFrame(2, 2);

			Assert.Equal(Color.FromArgb(255, 0xff, 0x88, 0), ElementTests.Pixel(first, 10, 10));
			Assert.Equal(0, ElementTests.Pixel(first, 90, 10).A);
			Assert.Equal(Color.FromArgb(255, 0xff, 0x88, 0), ElementTests.Pixel(last, 90, 10));
			Assert.Equal(0, ElementTests.Pixel(last, 10, 10).A);
		}

		[Fact]
		public void ImageClipCentresThePictureOncePerActivation()
		{
			byte[] png;
			// Builds a 10 × 10 blue PNG in memory.
			using (SKBitmap bitmap = new SKBitmap(10, 10))
			{
				bitmap.Erase(SKColors.Blue);
				png = bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
			}
			// The stream callback supplies the PNG bytes, so nothing is read from disk.
			ImageClip clip = new ImageClip("memory.png", 1) { OpenStreamForPath = path => new MemoryStream(png), Target = Target(30, 10) };

			// A 10 × 10 picture fits a 30 × 10 target at scale 1, centred from x 10 to 20.
			AVImage image = clip.RenderFrame(0, 1);

			Assert.Equal(Color.FromArgb(255, 0, 0, 255), ElementTests.Pixel(image, 15, 5));
			Assert.Equal(0, ElementTests.Pixel(image, 5, 5).A);
			Assert.Equal(0, ElementTests.Pixel(image, 25, 5).A);
			// A second render returns null until Deactivate.
			Assert.Null(clip.RenderFrame(1, 1));
			clip.Deactivate();
			Assert.NotNull(clip.RenderFrame(1, 1));

			// A missing file gives null rather than an exception.
			Assert.Null(new ImageClip("/no/such/picture.png", 1) { Target = Target(30, 10) }.RenderFrame(0, 1));
		}
	}
}
