/*
 * Renders a short animation and one picture as PNG files in the output folder, and returns 2 for a
 * wrong argument count, 1 when the picture cannot be rendered and 0 otherwise. Each frame goes
 * from the scene through a clip's RenderFrame, which clones the scene, animates the clone and
 * draws it into a fresh pixel buffer. Save then wraps that buffer in a surface and encodes it.
 */
using System;
using System.Drawing;
using System.IO;
using ALBELOR.AV.Animation;
using FFmpeg.AutoGen.Abstractions;
using SkiaSharp;

namespace ALBELOR.AV.Animation.Example
{
	/// <summary>
	/// Renders a panel moving across as frame0.png to frame4.png, and the given image centred in a
	/// wide frame as image.png.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: <image file> <output folder>");
				return 2;
			}

			Directory.CreateDirectory(args[1]);
			RenderTarget target = new RenderTarget { VideoSize = new Size(160, 90), PixelAspectRatio = new AVRational { num = 1, den = 1 } };

			Panel panel = new Panel { Y = 25, Width = 40, Height = 40, Color = ColorParser.Parse("mix(red,blue,25)") };
			// Key frames are value@position pairs; frame k of 4 animates to k/4, so frame 2 lands
			// halfway, at X 60.
			panel.Animate("X", "0@0 120@10");
			AnimationContainer scene = new AnimationContainer();
			scene.AddChild(panel);
			AnimationClip clip = new AnimationClip(0, 1) { Animation = scene, Target = target };

			const int total = 4;
			// The bound is inclusive, giving five frames, the last at position 1.
			for (int frame = 0; frame <= total; frame++)
				Save(clip.RenderFrame(frame, total), Path.Combine(args[1], $"frame{frame}.png"));

			using (ImageClip image = new ImageClip(args[0], 1) { Target = target })
			{
				AVImage rendered = image.RenderFrame(0, 1);
				// ImageClip yields null rather than throwing when the picture cannot be opened.
				if (rendered == null)
				{
					Console.Error.WriteLine($"cannot render {args[0]}");
					return 1;
				}
				Save(rendered, Path.Combine(args[1], "image.png"));
			}

			return 0;
		}

		/// <summary>
		/// Reads the image's bytes through a surface, snapshots them and writes a PNG at quality
		/// 100.
		/// </summary>
		static void Save(AVImage image, string path)
		{
			using (SKSurface surface = SKTools.SurfaceFromAVImage(image))
			using (SKImage picture = surface.Snapshot())
			using (SKData png = picture.Encode(SKEncodedImageFormat.Png, 100))
			using (FileStream file = File.Create(path))
				png.SaveTo(file);

			Console.WriteLine(path);
		}
	}
}
