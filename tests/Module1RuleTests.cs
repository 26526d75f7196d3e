using System;
using System.Drawing;
using System.Drawing.Imaging;
using PhotoVvd;
using Xunit;
using static PhotoVvd.Tests.Ui;

namespace PhotoVvd.Tests
{
    // The rules under the edits, on a bitmap of rows of three pixels (so rows are padded), checked
    // against values worked out by hand from the cylinder model.
    public unsafe class Module1RuleTests
    {
        delegate void Edit(byte* data, int width, int height, int stride);

        static Color[] apply(Edit edit, params Color[] pixels)
        {
            using (Bitmap bmp = new Bitmap(3, (pixels.Length + 2) / 3, PixelFormat.Format24bppRgb))
            {
                for (int i = 0; i < pixels.Length; i++)
                    bmp.SetPixel(i % 3, i / 3, pixels[i]);
                BitmapData d = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadWrite, bmp.PixelFormat);
                edit((byte*)d.Scan0, d.Width, d.Height, d.Stride);
                bmp.UnlockBits(d);
                Color[] result = new Color[pixels.Length];
                for (int i = 0; i < pixels.Length; i++)
                    result[i] = bmp.GetPixel(i % 3, i / 3);
                return result;
            }
        }

        static Color grey(int v)
        {
            return Color.FromArgb(v, v, v);
        }

        static void same(Color expected, Color actual)
        {
            Assert.Equal(expected.ToArgb(), actual.ToArgb());
        }

        static readonly double deg = Math.PI / 180;

        [Fact]
        public void ValueCurvesFollowTheirFunctionCodes()
        {
            // fc 0 through (0,0), (100,200), (255,255); a knee at 0 lifts black to the new level.
            Color[] px = apply((p, w, h, s) => Module1.vvd_PlusMinusValue(0, 0, 100, 200, p, w, h, s), grey(50), grey(100), grey(155), grey(255));
            same(grey(100), px[0]);
            same(grey(200), px[1]);
            same(grey(220), px[2]);
            same(grey(255), px[3]);
            same(grey(80), apply((p, w, h, s) => Module1.vvd_PlusMinusValue(0, 0, 0, 80, p, w, h, s), grey(0))[0]);
            // 5, 6, 7, 8 with p1 = 51: the ends are clamped to 0 and 255.
            same(grey(160), apply((p, w, h, s) => Module1.vvd_PlusMinusValue(5, 51, 0, 0, p, w, h, s), grey(200))[0]);
            same(grey(51), apply((p, w, h, s) => Module1.vvd_PlusMinusValue(6, 51, 0, 0, p, w, h, s), grey(0))[0]);
            px = apply((p, w, h, s) => Module1.vvd_PlusMinusValue(7, 51, 0, 0, p, w, h, s), grey(20), grey(153));
            same(grey(0), px[0]);
            same(grey(128), px[1]);
            px = apply((p, w, h, s) => Module1.vvd_PlusMinusValue(8, 51, 0, 0, p, w, h, s), grey(102), grey(250));
            same(grey(128), px[0]);
            same(grey(255), px[1]);
            // Drawn to the bottom, the extend has nothing to divide by: black stays black.
            same(grey(0), apply((p, w, h, s) => Module1.vvd_PlusMinusValue(8, 255, 0, 0, p, w, h, s), grey(0))[0]);
            // Any other code changes nothing.
            same(grey(90), apply((p, w, h, s) => Module1.vvd_PlusMinusValue(2, 51, 0, 0, p, w, h, s), grey(90))[0]);
        }

        [Fact]
        public void PartialValueChangeFallsOffWithDistanceAndNeedsARadius()
        {
            // Centre grey 100 (x = y = 0, z = 100), radius 40: a grey at distance 20 gets half the height.
            Color[] px = apply((p, w, h, s) => Module1.vvd_PlusMinusValuePartially(0, 0, 100, 40, 30, p, w, h, s), grey(100), grey(120), grey(140), Color.FromArgb(160, 100, 100));
            same(grey(130), px[0]);
            same(grey(135), px[1]);
            same(grey(140), px[2]);
            same(Color.FromArgb(160, 100, 100), px[3]);
            same(grey(100), apply((p, w, h, s) => Module1.vvd_PlusMinusValuePartially(0, 0, 100, 0, 30, p, w, h, s), grey(100))[0]);
        }

        [Fact]
        public void HueRotationWrapsAroundAndClampsChannels()
        {
            // Start -170 degrees, width 60: cyan (hue 180) is 10 degrees away across the wrap and
            // turns by 60 * 5/6 = 50 degrees; red (hue 0) is out of reach and keeps its bytes.
            Color[] px = apply((p, w, h, s) => Module1.vvd_Rotate_Hue(-170 * deg, 60 * deg, 60 * deg, p, w, h, s), Color.FromArgb(100, 150, 150), Color.FromArgb(150, 100, 100));
            Near(Color.FromArgb(112, 122, 166), px[0]);
            same(Color.FromArgb(150, 100, 100), px[1]);
            // A full turn of 90 degrees takes red past the cube: blue is clamped to 0.
            Near(Color.FromArgb(67, 182, 0), apply((p, w, h, s) => Module1.vvd_Rotate_Hue(0, 90 * deg, 0, p, w, h, s), Color.FromArgb(200, 0, 0))[0]);
        }

        [Fact]
        public void SaturationRulesKeepGreysAndHuesOutsideTheirReach()
        {
            Color[] px = apply((p, w, h, s) => Module1.vvd_PlusMinusSatulation_Partial(1, 0, 2, p, w, h, s), Color.FromArgb(100, 150, 150), grey(90));
            same(Color.FromArgb(100, 150, 150), px[0]);
            same(grey(90), px[1]);
            // A split with a > 0 closes the hues within a onto the direction: +30 becomes 0.
            px = apply((p, w, h, s) => Module1.vvd_SplitSatulation(1, 0, 60 * deg, p, w, h, s), Color.FromArgb(200, 150, 100), Color.FromArgb(100, 150, 150));
            Near(Color.FromArgb(208, 121, 121), px[0]);
            same(Color.FromArgb(100, 150, 150), px[1]);
            same(Color.FromArgb(150, 100, 100), apply((p, w, h, s) => Module1.vvd_PlusMinusSatulationX(0, 100, p, w, h, s), Color.FromArgb(150, 100, 100))[0]);
            // A circle of radius 0 is kept inside the cylinder: the edge extend saturates, no NaN.
            Near(Color.FromArgb(255, 32, 32), apply((p, w, h, s) => Module1.vvd_contrastSatulation(1, 0, p, w, h, s), Color.FromArgb(150, 100, 100))[0]);
            same(grey(90), apply((p, w, h, s) => Module1.vvd_contrastSatulation(4, 0.5, p, w, h, s), grey(90))[0]);
        }

        [Fact]
        public void WhiteBalanceMeasuresExactlyTheBrightestPixels()
        {
            // p = 2: the neutral 230 grey and, of the two tied at 640, the first one only (x = 40).
            Color[] px = apply((p, w, h, s) => Module1.vvd_Funcs(87, p, w, h, s, 2), Color.FromArgb(240, 200, 200), Color.FromArgb(200, 240, 200), grey(230), grey(50));
            Near(Color.FromArgb(217, 237, 237), px[2]);
            Near(Color.FromArgb(37, 57, 57), px[3]);
            same(grey(50), apply((p, w, h, s) => Module1.vvd_Funcs(86, p, w, h, s, 2), grey(50))[0]);
        }
    }
}
