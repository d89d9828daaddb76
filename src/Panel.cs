/*
 * Container that paints its own fill, then draws its children inside a saved canvas state with
 * optional clipping, rotation, scroll offset and scaling.
 */
using System.Drawing;

namespace ALBELOR.AV.Animation
{
	using Newtonsoft.Json;
	using SkiaSharp;

	[JsonObject(MemberSerialization.OptIn)]
	public class Panel : Container
	{
		public float Angle;
		private bool ClipChildren;
		PointF ScrollBase = PointF.Empty;
		private bool ScaleChildren;
		float ScaleChildrenFactor = 1.0f;

		public override void Draw(SKCanvas dc)
		{
			Color color = ColorWithOpacity;

			if (color != Color.Transparent)
			{
				SKRect rect = new SKRect(Left, Top, Right, Bottom);
				using (SKPaint paint = new SKPaint() { Style = SKPaintStyle.Fill, Color = new SKColor(color.R, color.G, color.B, color.A) })
				{
					dc.DrawRect(rect, paint);
				}
			}

			if (Children != null && Children.Count > 0)
			{
				// Save and Restore keep the clip and transforms from reaching siblings drawn
				// later.
				dc.Save();
				OffsetScaleClipChildren(dc);
				base.Draw(dc);
				dc.Restore();
			}
		}

		public void OffsetScaleClipChildren(SKCanvas dc)
		{
			if (ClipChildren)
			{
				RectangleF rect = this.EffectiveClipChildrenRect;

				// Clipping comes first, in parent coordinates, before the transforms below change
				// them.
				dc.ClipRect(
					new SKRect(rect.Left, rect.Top, rect.Right, rect.Bottom),
					SKClipOperation.Intersect);
			}

			if (Angle != 0) dc.RotateDegrees(Angle);

			// Children draw relative to the panel's top-left, moved back by the scroll position.
			// The rotation above turns about the current origin, not the panel.
			dc.Translate(Left - ScrollBase.X, Top - ScrollBase.Y);

			if (ScaleChildren) dc.Scale(ScaleChildrenFactor);
		}

		public RectangleF EffectiveClipChildrenRect
		{
			get
			{
				return new RectangleF(Left, Top, Width, Height);
			}
		}
	}
}
