/*
 * RGB and HSV value types whose constructors clamp each component to 0..255, with conversions
 * between them. Hue is stored on a 0..255 scale rather than in degrees. ColorParser uses these for
 * its hue, saturation and value functions.
 */
using System.Drawing;
using System;

namespace ALBELOR.AV.Animation
{
	public struct RGB
	{
		public int Red;
		public int Green;
		public int Blue;

		public RGB(int r, int g, int b)
		{
			Red = ColorParser.ColorByte(r);
			Green = ColorParser.ColorByte(g);
			Blue = ColorParser.ColorByte(b);
		}

		public override string ToString()
		{
			return $"({Red}, {Green}, {Blue})";
		}
	}

	public struct HSV
	{
		public int Hue;
		public int Saturation;
		public int Value;

		public HSV(int h, int s, int v)
		{
			Hue = ColorParser.ColorByte(h);
			Saturation = ColorParser.ColorByte(s);
			Value = ColorParser.ColorByte(v);
		}

		public override string ToString()
		{
			return $"({Hue}, {Saturation}, {Value})";
		}

		public static RGB HSVtoRGB(int H, int S, int V)
		{
			return HSVtoRGB(new HSV(H, S, V));
		}

		public static Color HSVtoColor(HSV hsv)
		{
			RGB rgb = HSVtoRGB(hsv);

			return Color.FromArgb(rgb.Red, rgb.Green, rgb.Blue);
		}

		public static Color HSVtoColor(int H, int S, int V)
		{
			return HSVtoColor(new HSV(H, S, V));
		}

		public static RGB HSVtoRGB(HSV HSV)
		{
			double h;
			double s;
			double v;

			double r = 0;
			double g = 0;
			double b = 0;
			// Hue is stretched back to degrees. 255 maps to 360, which % 360 turns into 0, the
			// same as hue 0.
			h = (double)(HSV.Hue) / 255 * 360 % 360;
			s = (double)(HSV.Saturation) / 255;
			v = (double)(HSV.Value) / 255;

			// Zero saturation gives a gray at the value level.
			if (s == 0) { r = v; g = v; b = v; }
			else
			{

				double p, q, t, f;

				double hTemp = h / 60;

				// i picks one of six 60-degree sectors and f the position within it. i is 0..5
				// because h stays below 360, so default covers sector 5.
				int i = (int)System.Math.Floor(hTemp);

				f = hTemp - i;

				p = v * (1.0 - s);
				q = v * (1.0 - (s * f));
				t = v * (1.0 - (s * (1.0 - f)));

				switch (i)
				{
					case 0:
						r = v;
						g = t;
						b = p;
						break;

					case 1:
						r = q;
						g = v;
						b = p;
						break;

					case 2:
						r = p;
						g = v;
						b = t;
						break;

					case 3:
						r = p;
						g = q;
						b = v;
						break;

					case 4:
						r = t;
						g = p;
						b = v;
						break;

					default:
						r = v;
						g = p;
						b = q;
						break;
				}
			}
			// Example: HSV (0, 255, 255) gives i = 0 and f = 0, so r = v, g = t = 0 and b = p = 0,
			// which is (255, 0, 0).
			return new RGB((int)(r * 255), (int)(g * 255), (int)(b * 255));
		}

		public static HSV ColorToHSV(Color color)
		{
			return RGBtoHSV(color.R, color.G, color.B);
		}

		public static HSV RGBtoHSV(int r, int g, int b)
		{
			return RGBtoHSV(new RGB(r, g, b));
		}

		public static HSV RGBtoHSV(RGB RGB)
		{
			double h;
			double s;
			double v;

			double r = (double)(RGB.Red) / 255;
			double g = (double)(RGB.Green) / 255;
			double b = (double)(RGB.Blue) / 255;

			double min = System.Math.Min(System.Math.Min(r, g), b);

			double max = System.Math.Max(System.Math.Max(r, g), b);

			v = max;

			double delta = max - min;

			// Black and grays have no defined hue, so they get hue and saturation 0.
			if (max == 0 || delta == 0)
			{
				s = 0;
				h = 0;
			}
			else
			{
				s = delta / max;

				if (r == max) h = (g - b) / delta;
				else if (g == max) h = 2.0 + (b - r) / delta;
				else h = 4.0 + (r - g) / delta;
			}

			h *= 60;

			if (h < 0) h += 360;

			// Example: pure blue gives h = 4 sixths, which is 240 degrees, stored as 170.
			// Truncation makes round trips lose small amounts.
			return new HSV((int)(h / 360d * 255),
							(int)(s * 255),
							(int)(v * 255));
		}
	}
}
