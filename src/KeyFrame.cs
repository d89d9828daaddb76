/*
 * A value at an integer frame index, parsed from and printed as value@frame text.
 */
using System.Globalization;
using System;

namespace ALBELOR.AV.Animation
{
	public class KeyFrame : IComparable<KeyFrame>
	{
		public int FrameIndex;
		public float Value;

		public override string ToString()
		{
			return Value + "@" + FrameIndex;
		}

		public static KeyFrame FromString(string s)
		{
			int idx = s.IndexOf("@");

			// A missing '@' or an empty value part yields null. Unparsable numbers stay 0, so
			// "1.5@x" gives Value 1.5 at frame 0.
			if (idx < 1) return null;

			KeyFrame k = new KeyFrame();
			int.TryParse(s.Substring(idx + 1), out k.FrameIndex);
			float.TryParse(s.Substring(0, idx), NumberStyles.Any, CultureInfo.InvariantCulture, out k.Value);

			return k;
		}

		public int CompareTo(KeyFrame other)
		{
			return FrameIndex.CompareTo(other.FrameIndex);
		}

		internal KeyFrame DuplicateWithOffset(int offset)
		{
			return new KeyFrame
			{
				FrameIndex = FrameIndex + offset,
				Value = Value
			};
		}
	}
}
