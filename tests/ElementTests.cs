/*
 * Checks elements, clips and containers directly, and renders one small scene to read pixels back.
 * It covers key-frame interpolation, timed clip windows, alignment and scale, deep cloning and
 * placeholder expansion. Pixel is shared with the render tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ALBELOR.AV.Animation;
using Xunit;

namespace ALBELOR.AV.Animation.Tests
{
	public class ElementTests
	{
		/// <summary>
		/// Returns null for a missing name, as IPropertyMap expects.
		/// </summary>
		class Map : Dictionary<string, string>, IPropertyMap
		{
			string IPropertyMap.this[string name] { get { return TryGetValue(name, out string v) ? v : null; } }
		}

		/// <summary>
		/// Exposes the protected SetProp so the test can call it.
		/// </summary>
		class Text : Element
		{
			public static string Expand(string text, IPropertyMap properties) { return SetProp(text, properties); }
		}

		internal static Color Pixel(AVImage image, int x, int y)
		{
			// Pixels are RGBA, 4 bytes each, so (15, 5) in a 40-wide image starts at 5 × 160 + 60
			// = 860.
			int i = y * image.Stride + x * 4;
			return Color.FromArgb(image.Data[i + 3], image.Data[i], image.Data[i + 1], image.Data[i + 2]);
		}

		[Fact]
		public void KeyFramesInterpolateAndDropTokensWithoutValue()
		{
			Element e = new Element();
			// The valueless "@5" is dropped, leaving 0@0 and 100@10, so 0.5 gives 50.
			e.Animate("X", "0@0 @5 100@10");

			e.AnimateTo(0.5f);
			Assert.Equal(50, e.X);
			e.AnimateTo(1);
			Assert.Equal(100, e.X);

			// Animating a clone leaves the original's Y at 0.
			e.Clone().Animate("Y", "5@0");
			e.AnimateTo(0);
			Assert.Equal(0, e.Y);

			KeyFrame k = KeyFrame.FromString("5@10").DuplicateWithOffset(3);
			Assert.Equal("5@13", k.ToString());
		}

		[Fact]
		public void LateboundSetsPrivateMembersAndRefusesUnknownNames()
		{
			Panel panel = new Panel { X = 10, Y = 0, Width = 10, Height = 10 };
			panel.AddChild(new Panel { Width = 100, Height = 10, Color = Color.Red });
			// "1" is converted to the member's type by name; the 100-wide red child is cut to the
			// panel's 10 to 20, so x 30 stays transparent.
			panel.Animate("ClipChildren", "1@0");
			AnimationContainer scene = new AnimationContainer();
			scene.AddChild(panel);
			AnimationClip clip = new AnimationClip(0, 1) { Animation = scene, Target = new RenderTarget { VideoSize = new Size(40, 10) } };

			AVImage image = clip.RenderFrame(0, 1);

			Assert.Equal(Color.Red.ToArgb(), Pixel(image, 15, 5).ToArgb());
			Assert.Equal(0, Pixel(image, 30, 5).A);

			Element element = new Element();
			element.Animate("NoSuchMember", "1@0");
			// The unknown name is only looked up when animating, not when the key frame is added.
			Assert.Throws<MissingMemberException>(() => element.AnimateTo(0));
		}

		[Fact]
		public void ClipAnimatesChildrenInsideItsWindowOnly()
		{
			Clip outer = new Clip { Length = 100 };
			Clip inner = new Clip { Start = 20, Length = 30 };
			Element child = new Element();
			child.Animate("X", "0@0 100@10");
			inner.AddChild(child);
			outer.AddChild(inner);

			Clip frame = (Clip)outer.Clone();
			// Position 0.35 of outer's 100 is 35, halfway through inner's window from 20 to 50, so
			// the child reaches X 50.
			frame.AnimateTo(0.35f);
			Assert.Equal(50, ((Clip)frame.Children[0]).Children[0].X, 3);

			frame = (Clip)outer.Clone();
			// At 10, before inner's start of 20, its children are gone.
			frame.AnimateTo(0.1f);
			Assert.Empty(((Clip)frame.Children[0]).Children);

			Assert.Equal(inner, inner.Clone());
		}

		[Fact]
		public void ElementAnchorsAndScale()
		{
			Element e = new Element { X = 100, Width = 40, Height = 20, XAlign = Element.Aligns.Center, Color = Color.Red, Opacity = 50 };
			// Centre alignment puts Left at 100 − 40 / 2 = 80.
			Assert.Equal(80, e.Left);

			e.Right = 200;
			Assert.Equal(Element.Aligns.RightOrBottom, e.XAlign);
			Assert.Equal(new RectangleF(160, 0, 40, 20), e.Rect);

			// Scaling twice compounds: 50% of 50% turns 40 × 20 into 10 × 5.
			e.Scale = 50;
			e.Scale = 50;
			Assert.Equal(new SizeF(10, 5), e.Rect.Size);
			// Opacity 50 of alpha 255 gives 127.
			Assert.Equal(127, e.ColorWithOpacity.A);
		}

		[Fact]
		public void ContainerBoundsAndDeepClone()
		{
			Container c = new Container();
			c.AddChild(new Element { Width = 10, Height = 10 });
			c.AddChild(new Element { X = 20, Y = 5, Width = 10, Height = 10 });
			// The union of both children, from (0, 0) to (30, 15).
			Assert.Equal(new RectangleF(0, 0, 30, 15), c.ChildRect);

			Container copy = (Container)c.Clone();
			Assert.Equal(c, copy);
			Assert.NotSame(c.Children[0], copy.Children[0]);
			Assert.Same(copy, copy.Children[1].Parent);

			AnimationContainer scene = new AnimationContainer();
			scene.AddChild(new Element { X = 10, Y = 10, Width = 30, Height = 20 });
			// The scene sizes itself to its children's far edges: 10 + 30 and 10 + 20.
			scene.AnimateTo(0);
			Assert.Equal(new SizeF(40, 30), new SizeF(scene.Width, scene.Height));
		}

		[Fact]
		public void SetPropReplacesPlaceholders()
		{
			Map map = new Map { { "name", "world" } };
			Assert.Equal("hello world, !", Text.Expand("hello ${name}, ${missing}!", map));
		}
	}
}
