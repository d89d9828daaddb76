/*
 * Base of the animated scene tree: a box anchored at X and Y, whose meaning depends on XAlign and
 * YAlign, plus color, opacity and an optional list of animated properties. The Left/CenterX/Right
 * and Top/CenterY/Bottom properties turn the anchor into edges. Their setters switch the alignment
 * so that the written edge stays fixed. Virtual hooks for drawing, substitution, animation and
 * cloning are overridden by Container and its subclasses.
 */
using System.Drawing;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ALBELOR.AV.Animation
{
	using Newtonsoft.Json;
	using SkiaSharp;

	[JsonObject(MemberSerialization.OptIn)]
	public class Element
	{
		[IgnoreInTypeCheck, JsonIgnore]
		protected internal Element _Parent;

		public String Id;
		public float X;
		public float Y;

		public Aligns XAlign;
		public Aligns YAlign;

		public float Width;
		public float Height;

		/// <summary>
		/// Created on the first Animate call and stays null for static elements.
		/// </summary>
		private List<AnimationProperty> AnimationProperties;

		/// <summary>
		/// Percent from 0 to 100, mapped to alpha by ColorWithOpacity.
		/// </summary>
		public float Opacity = 100;
		public Color Color = Color.Transparent;

		public virtual void ForEach(Action<Element> action)
		{
			action.Invoke(this);
		}

		public virtual RectangleF ChildRect { get { return new RectangleF(Left, Top, Width, Height); } }

		public override string ToString()
		{
			return $"{GetType().Name} {Left}:{Top}:{Width}:{Height}";
		}

		public Element Parent
		{
			get { return _Parent; }
		}

		public virtual void Dump()
		{
			Trace.WriteLine(ToString());
		}

		public override bool Equals(object obj)
		{
			Element element = obj as Element;

			// Compares derived edges, not raw X and Y, so a centered element and a left-aligned
			// one covering the same box are equal. Non-elements fall back to object equality.
			return element == null ? base.Equals(obj) :
					this.Left == element.Left &&
					this.Top == element.Top &&
					this.Width == element.Width &&
					this.Height == element.Height &&
					this.Color == element.Color &&
					this.Opacity == element.Opacity;
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(Left, Top, Width, Height, Color, Opacity);
		}

		public void Animate(string propname, string keyframes)
		{
			if (AnimationProperties == null) AnimationProperties = new List<AnimationProperty>();

			AnimationProperties.Add(new AnimationProperty(propname, keyframes));
		}

		internal virtual void AnimateTo(float pos)
		{
			// Properties apply in the order added, so a later one for the same name wins.
			AnimationProperties?.ForEach(ap => ap.Animate(this, pos));
		}

		/// <summary>
		/// Replaces each ${name} with its mapped value, or with nothing when the map returns null.
		/// With name mapped to "x", "a${name}b" becomes "axb".
		/// </summary>
		protected static string SetProp(string text, IPropertyMap properties)
		{
			int index = 0;
			while (index < text.Length)
			{
				index = text.IndexOf("${", index);
				if (index < 0) break;
				int end = text.IndexOf("}", index);
				// An unclosed "${" ends the scan and leaves the rest of the text unchanged.
				if (end < 0) break;
				string propertyname = text.Substring(index + "${".Length, end - index - "${".Length);
				String propertyvalue = properties[propertyname] ?? string.Empty;

				text = text.Substring(0, index) + propertyvalue + text.Substring(end + 1, text.Length - end - 1);
				// Skipping past the inserted value keeps placeholders inside values from being
				// expanded.
				index += propertyvalue.Length;
			}
			return text;
		}

		public virtual Element Clone()
		{
			Element copy = (Element)MemberwiseClone();
			// The animation list is copied, so Animate on the clone leaves the original alone.
			copy.AnimationProperties = AnimationProperties == null ? null : new List<AnimationProperty>(AnimationProperties);
			return copy;
		}

		public float Left
		{
			get
			{
				float x;
				switch (XAlign)
				{
					case Aligns.LeftOrTop: x = X; break;
					// Example: X = 100 and Width = 40 with centered alignment give Left = 80.
					case Aligns.Center: x = X - Width / 2; break;
					case Aligns.RightOrBottom: x = X - Width; break;
					default: x = X; break;
				}

				return x;
			}
			set
			{
				// After this switch, a later Width change moves Right, not Left.
				XAlign = Aligns.LeftOrTop;
				X = value;
			}
		}

		public float CenterX
		{
			get
			{
				float x;
				switch (XAlign)
				{
					case Aligns.LeftOrTop: x = X + Width / 2; break;
					case Aligns.Center: x = X; break;
					case Aligns.RightOrBottom: x = X - Width / 2; break;
					default: x = X; break;
				}

				return x;
			}
			set
			{
				XAlign = Aligns.Center;
				X = value;
			}
		}

		public float Right
		{
			get
			{
				float x;
				switch (XAlign)
				{
					case Aligns.LeftOrTop: x = X + Width; break;
					case Aligns.Center: x = X + Width / 2; break;
					case Aligns.RightOrBottom: x = X; break;
					default: x = X; break;
				}

				return x;
			}
			set
			{
				XAlign = Aligns.RightOrBottom;
				X = value;
			}
		}

		public float Top
		{
			get
			{
				float y;
				switch (YAlign)
				{
					case Aligns.LeftOrTop: y = Y; break;
					case Aligns.Center: y = Y - Height / 2; break;
					case Aligns.RightOrBottom: y = Y - Height; break;
					default: y = Y; break;
				}

				return y;
			}
			set
			{
				YAlign = Aligns.LeftOrTop;
				Y = value;
			}
		}

		public float CenterY
		{
			get
			{
				float y;
				switch (YAlign)
				{
					case Aligns.LeftOrTop: y = Y + Height / 2; break;
					case Aligns.Center: y = Y; break;
					case Aligns.RightOrBottom: y = Y - Height / 2; break;
					default: y = Y; break;
				}

				return y;
			}
			set
			{
				YAlign = Aligns.Center;
				Y = value;
			}
		}

		public float Bottom
		{
			get
			{
				float y;
				switch (YAlign)
				{
					case Aligns.LeftOrTop: y = Y + Height; break;
					case Aligns.Center: y = Y + Height / 2; break;
					case Aligns.RightOrBottom: y = Y; break;
					default: y = Y; break;
				}

				return y;
			}
			set
			{
				YAlign = Aligns.RightOrBottom;
				Y = value;
			}
		}

		public float Scale
		{
			set
			{
				ScaleX = value;
				ScaleY = value;
			}
		}

		/// <summary>
		/// Percent scaling that compounds: setting ScaleX to 50 twice leaves a quarter of the
		/// width.
		/// </summary>
		public float ScaleX { set { Width = Width * value / 100F; } }

		public float ScaleY { set { Height = Height * value / 100F; } }

		public Color ColorWithOpacity
		{
			get
			{
				if (Color == Color.Transparent)
				{
					return Color;
				}
				else
				{
					// Opacity 50 gives alpha (int)127.5 = 127, keeping the same RGB.
					return Color.FromArgb((int)(this.Opacity * 255f / 100f), this.Color);
				}
			}
		}

		public RectangleF Rect
		{
			get { return new RectangleF(Left, Top, Width, Height); }
			set
			{
				// The Top and Left setters reset both alignments to LeftOrTop, so X and Y become
				// the given corner.
				Top = value.Top;
				Left = value.Left;
				Width = value.Width;
				Height = value.Height;
			}
		}

		/// <summary>
		/// Hooks: a plain element draws nothing, substitutes nothing and fixes nothing.
		/// </summary>
		public virtual void Draw(SKCanvas dc)
		{ }

		internal virtual void SetProperties(IPropertyMap properties) { }

		public virtual void FixInitialValues() { }

		public virtual RectangleF PaintRect
		{
			get
			{
				return Rect;
			}
		}

		public enum Aligns
		{
			LeftOrTop, Center, RightOrBottom
		}
	}
}
