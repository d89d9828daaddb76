using System;

namespace ALBELOR.AV.Animation
{
	/// <summary>
	/// A frame of RGBA pixels, 4 bytes each, premultiplied when Alpha is set.
	/// </summary>
	public class AVImage
	{
		public readonly int Width;
		public readonly int Height;
		public readonly int Stride;
		public readonly bool Alpha;
		public readonly byte[] Data;

		public AVImage(int width, int height, bool alpha)
		{
			Width = width;
			Height = height;
			Stride = width * 4;
			Alpha = alpha;
			// Pinned, so a surface can draw straight into the bytes.
			Data = GC.AllocateArray<byte>(Stride * height, pinned: true);
		}
	}
}
