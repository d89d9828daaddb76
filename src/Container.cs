/*
 * Holds an ordered list of child elements and passes traversal, property substitution, animation,
 * drawing, dumping, cloning and initial-value fixing on to each child. Children sit in the
 * container's own coordinates: PaintRect offsets their union by Left and Top, while ChildRect does
 * not. AddChild and Clone keep each child's parent link pointing at its container.
 */
using System.Collections.Generic;
using System;
using System.Drawing;

namespace ALBELOR.AV.Animation
{
	using Newtonsoft.Json;
	using SkiaSharp;

	[JsonObject(MemberSerialization.OptIn)]
	public class Container : Element
	{
		public List<Element> Children = new List<Element>();

		public override void ForEach(Action<Element> action)
		{
			// Pre-order traversal: the container is visited before its descendants.
			base.ForEach(action);

			if (Children != null)
				foreach (Element c in Children) c.ForEach(action);
		}

		public override RectangleF ChildRect
		{
			get
			{
				// When Children is non-null, the container's own rectangle is replaced by the
				// children's bounding box, not merged with it.
				RectangleF result = base.ChildRect;

				if (Children != null)
				{
					float top = int.MaxValue;
					float left = int.MaxValue;
					float bottom = int.MinValue;
					float right = int.MinValue;

					Children.ForEach(c =>
					{
						RectangleF childRect = c.Rect;

						if (childRect.Left < left) left = childRect.Left;
						if (childRect.Right > right) right = childRect.Right;
						if (childRect.Top < top) top = childRect.Top;
						if (childRect.Bottom > bottom) bottom = childRect.Bottom;
					});

					result = new RectangleF(left, top, right - left, bottom - top);
				}
				return result;
			}
		}

		public override bool Equals(object obj)
		{
			Container container = obj as Container;

			if (container == null) return false;

			// A null list counts as empty, so null and empty child lists compare equal.
			int cnt1 = Children?.Count ?? 0;
			int cnt2 = container.Children?.Count ?? 0;

			if (cnt1 != cnt2) return false;

			for (int i = 0; i < cnt1; ++i)
				if (!Children[i].Equals(container.Children[i])) return false;

			// Children are compared in order before the base check of box, color and opacity.
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			// The base hash covers exactly the fields that base Equals compares, so equal
			// containers hash alike.
			return base.GetHashCode();
		}

		internal override void SetProperties(IPropertyMap properties)
		{
			// Children are handled before the container itself, and AnimateTo keeps the same
			// order.
			Children?.ForEach(c => c.SetProperties(properties));
			base.SetProperties(properties);
		}

		public override void Dump()
		{
			base.Dump();

			if (Children != null)
				Children.ForEach(c => c.Dump());
		}

		internal override void AnimateTo(float pos)
		{
			Children?.ForEach(c => c.AnimateTo(pos));
			base.AnimateTo(pos);
		}

		public override Element Clone()
		{
			Container copy = (Container)base.Clone();

			// MemberwiseClone shares the list, so the children are cloned into a new list and
			// re-parented to the copy.
			copy.Children = Children.ConvertAll(c => c.Clone());

			copy.Children.ForEach(c => c._Parent = copy);

			return copy;
		}

		public void AddChild(Element childelement)
		{
			Children.Add(childelement);
			childelement._Parent = this;
		}

		public override void Draw(SKCanvas dc)
		{
			if (Children != null && Children.Count > 0)
				foreach (Element c in Children) c.Draw(dc);
		}

		public override RectangleF PaintRect
		{
			get
			{
				// A transparent container has nothing of its own to paint. Its paint area is
				// therefore the union of its children's, shifted from local to parent coordinates.
				if (Color == Color.Transparent)
				{
					float top = int.MaxValue;
					float left = int.MaxValue;
					float bottom = int.MinValue;
					float right = int.MinValue;

					foreach (Element c in Children)
					{
						RectangleF childRect = c.PaintRect;

						if (childRect.Left < left) left = childRect.Left;
						if (childRect.Right > right) right = childRect.Right;
						if (childRect.Top < top) top = childRect.Top;
						if (childRect.Bottom > bottom) bottom = childRect.Bottom;
					}

					return new RectangleF(Left + left, Top + top, right - left, bottom - top);
				}
				else
				{
					return base.PaintRect;
				}
			}
		}

		public override void FixInitialValues()
		{
			base.FixInitialValues();
			foreach (var ch in Children) ch.FixInitialValues();
		}
	}
}
