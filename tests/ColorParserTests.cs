/*
 * Checks colour parsing through ColorParser.Parse, comparing only red, green and blue, and the HSV
 * round trip.
 */
using System;
using System.Drawing;
using ALBELOR.AV.Animation;
using Xunit;

namespace ALBELOR.AV.Animation.Tests
{
	public class ColorParserTests
	{
		[Theory]
		[InlineData("red", 255, 0, 0)]
		[InlineData("red;l20;c-10", 229, 45, 45)]
		[InlineData("rgb(10,20,30)", 10, 20, 30)]
		[InlineData("rgb(100+50*2,0,0)", 200, 0, 0)]
		[InlineData("mix(red,blue,25)", 191, 0, 63)]
		[InlineData("hsv(0,255,255)", 255, 0, 0)]
		[InlineData("rgb(scale(0,200,50),0,0)", 100, 0, 0)]
		[InlineData("rgb(red(orange),0,0)", 255, 0, 0)]
		[InlineData("gray(red)", 78, 78, 78)]
		[InlineData("lum(red,20)", 255, 51, 51)]
		public void ParsesNamesAndExpressions(string s, int r, int g, int b)
		{
			Color c = ColorParser.Parse(s);
			Assert.Equal((r, g, b), (c.R, c.G, c.B));
		}

		[Fact]
		public void EmptyAndFaultyColours()
		{
			Assert.Equal(Color.Empty, ColorParser.Parse(""));
			// A modifier whose amount is not a number fails as a format error.
			Assert.Throws<FormatException>(() => ColorParser.Parse("red;lx"));
			// An unknown function fails when evaluated, not when parsed.
			Assert.Throws<NotSupportedException>(() => ColorParser.Parse("rgb(nosuch(1),0,0)"));
		}

		[Fact]
		public void HSVConversions()
		{
			HSV blue = HSV.RGBtoHSV(0, 0, 255);
			// Hue runs 0 to 255, so blue's 240 degrees becomes 170.
			Assert.Equal((170, 255, 255), (blue.Hue, blue.Saturation, blue.Value));
			RGB rgb = HSV.HSVtoRGB(blue);
			Assert.Equal((0, 0, 255), (rgb.Red, rgb.Green, rgb.Blue));
			Assert.Equal(0, HSV.RGBtoHSV(90, 90, 90).Saturation);
		}
	}
}
