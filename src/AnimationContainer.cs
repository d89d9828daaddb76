/*
 * Container whose size starts at zero and is filled in from its children's extent on its first
 * animation step.
 */
using System.Drawing;

namespace ALBELOR.AV.Animation
{
	using Newtonsoft.Json;

	[JsonObject(MemberSerialization.OptIn)]
	public class AnimationContainer : Container
	{
		public double Length;
		public double Overlap = -1;
		public double Fadetime = -1;

		public AnimationContainer()
		{
			Width = 0.0f;
			Height = 0.0f;
		}

		internal override void AnimateTo(float pos)
		{
			base.AnimateTo(pos);
			// Runs only while both dimensions are zero. Right and Bottom are measured from the
			// origin, not from the children's left or top edges.
			if (Width == 0 && Height == 0)
			{
				RectangleF br = ChildRect;
				Width = br.Right;
				Height = br.Bottom;
			}
		}
	}
}
