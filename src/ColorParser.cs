/*
 * Turns color text into System.Drawing colors. Plain text is a color name followed by optional
 * separated modifiers for luminance and contrast. Text holding '(' is parsed as an expression and
 * evaluated recursively by Eval, whose functions extract channels or HSV components, mix, scale or
 * build colors. Leaf strings inside an expression go back through Parse, so names and modifiers
 * work as arguments.
 */
using System.Globalization;
using System.Drawing;
using ALBELOR.Math;
using Math = System.Math;

namespace ALBELOR.AV.Animation
{
	public class ColorParser
	{
		public static Color Parse(string s)
		{
			if ((s == null) || (s == string.Empty)) return Color.Empty;
			// The test is > 0, so a '(' at position 0 does not take the expression path.
			if (s.IndexOf("(") > 0) return ParseString(s);
			// Example: "red;l20" splits into the name "red" and the modifier "l20". Separators are
			// ';', ',' and '|'.
			string[] colorParts = s.Split(colorpartseparators);
			Color color;

			for (int i = 0; i < colorParts.Length; i++)
				colorParts[i] = colorParts[i].Trim().ToLower();

			s = colorParts[0];

			color = (Color)_ColorConverter.ConvertFromString(s);

			for (int i = 1; i < colorParts.Length; i++)
			{
				s = colorParts[i];

				// A modifier needs a letter plus a number. Unknown letters are ignored, and a
				// non-numeric rest makes int.Parse throw.
				if (s.Length < 2) continue;

				int p = int.Parse(s.Substring(1));

				switch (s[0])
				{
					case 'l':
						// 'l' adds a percent of 255 to every channel, so red with l20 becomes
						// (255, 51, 51).
						color = Luminance(color, p);

						break;

					case 'c':
						color = Contrast(color, p);

						break;
				}
			}

			return color;
		}
		const int MaxColorByte = 255;

		/// <summary>
		/// Clamps to 0..255. Used by ColorFromRGB and by the RGB and HSV constructors.
		/// </summary>
		public static int ColorByte(int c)
		{
			if (c < 0) c = 0;

			if (c > MaxColorByte) c = MaxColorByte;

			return c;
		}

		static Color ColorFromRGB(int r, int g, int b)
		{
			return Color.FromArgb(ColorByte(r), ColorByte(g), ColorByte(b));
		}

		static Color Contrast(Color color, int percent)
		{
			// Percent is relative to 100: c-50 scales each channel by 50/100, halving it, while
			// c50 multiplies by 1.5 and clamps.
			percent = 100 + percent;

			return ColorFromRGB(
				(color.R * percent) / 100,
				(color.G * percent) / 100,
				(color.B * percent) / 100);
		}

		/// <summary>
		/// Weights for the one-argument luminance. They sum to 1, so white maps to 255.
		/// </summary>
		public static float LuminosityRed = 0.3086F;
		public static float LuminosityGreen = 0.6094F;
		public static float LuminosityBlue = 0.0820F;

		static int Luminance(Color color)
		{
			return (int)((color.R * LuminosityRed) +
						  (color.G * LuminosityGreen) +
						  (color.B * LuminosityBlue)
					   );
		}

		static Color Gray(Color color)
		{
			int gray = Luminance(color);

			return ColorFromRGB(gray, gray, gray);
		}

		static Color Sixt(Color color)
		{
			return ColorFromRGB(Sixt(color.R), Sixt(color.G), Sixt(color.B));
		}

		static int Sixt(int i)
		{
			// Snaps a channel to the nearest multiple of 51, leaving six levels from 0 to 255.
			// Example: 100 gives 125/51*51 = 102.
			return (i + 25) / 51 * 51;
		}

		static Color Luminance(Color color, int percent)
		{
			// Here percent is additive: 20 becomes 20*255/100 = 51, added to each channel, and
			// negative values darken.
			percent = percent * MaxColorByte / 100;

			return ColorFromRGB(color.R + percent, color.G + percent, color.B + percent);
		}

		static int Hue(Color color)
		{
			return HSV.ColorToHSV(color).Hue;
		}

		static int Saturation(Color color)
		{
			return HSV.ColorToHSV(color).Saturation;
		}

		static int Value(Color color)
		{
			return HSV.ColorToHSV(color).Value;
		}

		static Color Hue(Color color, int percent)
		{
			HSV hsv = HSV.ColorToHSV(color);

			// Unlike luminance, percent multiplies here: 100 keeps the hue, and 150 turns hue 200
			// into 300 % 255 = 45.
			hsv.Hue = (hsv.Hue * percent / 100) % MaxColorByte;

			return HSV.HSVtoColor(hsv);
		}

		static Color Saturation(Color color, int percent)
		{
			HSV hsv = HSV.ColorToHSV(color);

			hsv.Saturation = (hsv.Saturation * percent / 100) % MaxColorByte;

			return HSV.HSVtoColor(hsv);
		}

		static Color Value(Color color, int percent)
		{
			HSV hsv = HSV.ColorToHSV(color);

			hsv.Value = (hsv.Value * percent / 100) % MaxColorByte;

			return HSV.HSVtoColor(hsv);
		}

		private static Color ParseString(string s)
		{
			return (Color)Eval(Parser.ParseExpr(s, CultureInfo.InvariantCulture));
		}

		private static Color EvalColor(Expression expr)
		{
			return (Color)Eval(expr);
		}

		private static object Eval(Expression expr)
		{
			// A leaf holds either a decimal number or text. Text is parsed again as a color, so
			// "red;l20" works as an argument.
			if (expr.IsLeaf)
			{
				if (expr.Token is decimal) return expr.Token;
				else return Parse((string)expr.Token);
			}
			// Function names match case-insensitively. One-argument lum, hue, sat and val return
			// numbers, and their two-argument forms return adjusted colors. red, green and blue
			// return channel bytes.
			switch (((string)expr.Token).ToLower())
			{
				case "scale": return Scale(expr);
				case "mix": return Mix(expr);

				case "red": return EvalColor(expr.Lhs).R;
				case "green": return EvalColor(expr.Lhs).G;
				case "blue": return EvalColor(expr.Lhs).B;
				case "lum":
				case "luminance":
					if (expr.HasRhs) return Luminance(EvalColor(expr.Lhs), EvalInt(expr.Rhs));
					else return Luminance(EvalColor(expr.Lhs));
				case "con":
				case "contrast": return Contrast(EvalColor(expr.Lhs), EvalInt(expr.Rhs));
				case "hue":
					if (expr.HasRhs) return Hue(EvalColor(expr.Lhs), EvalInt(expr.Rhs));
					else return Hue(EvalColor(expr.Lhs));
				case "sat":
				case "saturation":
					if (expr.HasRhs) return Saturation(EvalColor(expr.Lhs), EvalInt(expr.Rhs));
					else return Saturation(EvalColor(expr.Lhs));
				case "value":
				case "val":
					if (expr.HasRhs) return Value(EvalColor(expr.Lhs), EvalInt(expr.Rhs));
					else return Value(EvalColor(expr.Lhs));
				case "hsv":
				case "hsvcolor": return HSVColor(expr);
				case "rgb":
				case "rgbcolor": return RGBColor(expr);

				case "gray": return Gray(EvalColor(expr.Lhs));
				case "sixt": return Sixt(EvalColor(expr.Lhs));
			}
			// Names not listed here fall through to the expression's own function.
			return expr.Function.Eval(expr);
		}

		private static int Scale(Expression expr)
		{
			int start = EvalInt(expr[0]);
			int end = EvalInt(expr[1]);
			int val = EvalInt(expr[2]);

			// Integer interpolation by percent: scale(0, 200, 25) gives 50.
			return start + (end - start) * val / 100;
		}

		private static Color RGBColor(Expression expr)
		{
			int red = EvalInt(expr[0]);
			int green = EvalInt(expr[1]);
			int blue = EvalInt(expr[2]);

			return ColorFromRGB(red, green, blue);
		}

		private static Color HSVColor(Expression expr)
		{
			int hue = EvalInt(expr[0]);
			int saturation = EvalInt(expr[1]);
			int value = EvalInt(expr[2]);

			return HSV.HSVtoColor(new HSV(hue, saturation, value));
		}

		private static Color Mix(Expression expr)
		{
			Color c1 = (Color)Eval(expr[0]);
			Color c2 = (Color)Eval(expr[1]);
			int percent = EvalInt(expr[2]);

			// A zero percent means an even mix. The percent weighs the second color, so mix(red,
			// blue, 25) gives R = 255*75/100 = 191 and B = 255*25/100 = 63.
			if (percent == 0) percent = 50;

			int antipercent = 100 - percent;

			return ColorFromRGB(
				(c1.R * antipercent + c2.R * percent) / 100,
				(c1.G * antipercent + c2.G * percent) / 100,
				(c1.B * antipercent + c2.B * percent) / 100);
		}

		private static int EvalInt(Expression expr)
		{
			// A leaf must hold a decimal. Nested results are converted from int, byte, decimal,
			// float or double, and any other type becomes 0.
			if (expr.IsLeaf) return (int)(decimal)expr.Token;
			else
			{
				object v = Eval(expr);

				if (v is int) return (int)v;
				if (v is byte) return (byte)v;
				if (v is decimal) return (int)(decimal)v;
				if (v is float) return (int)(float)v;
				if (v is double) return (int)(double)v;
				return 0;
			}
		}

		static char[] colorpartseparators = new char[] { ';', ',', '|' };
		static ColorConverter _ColorConverter = new ColorConverter();
	}
}
