using System;
using System.Drawing;
using FFmpeg.AutoGen.Abstractions;

namespace ALBELOR.AV.Animation
{
	using SkiaSharp;

	/// <summary>
	/// The output that frames are made for.
	/// </summary>
	public class RenderTarget
	{
		public Size VideoSize;
		public AVRational PixelAspectRatio;
	}

	/// <summary>
	/// Plays an animation scene as frames of the Target's video size.
	/// </summary>
	public class AnimationClip : IDisposable
	{
		public double Start;
		public double Length;
		public bool UseAlpha = true;
		public AVRational TimeBase;
		public RenderTarget Target;
		public AnimationContainer Animation;
		public IPropertyMap Properties;

		protected AnimationClip()
		{ }

		public AnimationClip(double start, double length)
		{
			Start = start;
			Length = length;
		}

		public Size VideoSize { get { return Target.VideoSize; } }

		public virtual bool HasVideo { get { return true; } }

		public virtual bool HasAudio { get { return false; } }

		public virtual void Deactivate()
		{ }

		public virtual void Dispose()
		{ }

		protected AVImage CreateRGBImage(Size size, bool alpha)
		{
			return new AVImage(size.Width, size.Height, alpha);
		}

		public virtual AVImage RenderFrame(int frameno, int total)
		{
			// Clips clear their children and scales compound, so every frame starts from a clone
			// of the untouched scene.
			AnimationContainer scene = (AnimationContainer)Animation.Clone();

			if (Properties != null) scene.SetProperties(Properties);

			scene.AnimateTo((float)frameno / total);

			AVImage image = CreateRGBImage(VideoSize, UseAlpha);

			using (SKSurface surface = SKTools.SurfaceFromAVImage(image))
			{
				scene.Draw(surface.Canvas);
				surface.Flush();
			}

			return image;
		}
	}
}
