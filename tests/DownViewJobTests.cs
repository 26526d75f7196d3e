using System.Drawing;
using System.Linq;
using PhotoVvd;
using Xunit;
using static PhotoVvd.Tests.Ui;

namespace PhotoVvd.Tests
{
    // Jobs 3 to 10: the top view's edits, chosen from its menu and dragged on it. A drag that starts
    // half a radius right of the centre names hue 0 (red) and chroma 127.5.
    public class DownViewJobTests
    {
        static readonly Color reddish = Color.FromArgb(150, 100, 100);     // hue 0, chroma 50
        static readonly Color cyanish = Color.FromArgb(100, 150, 150);     // hue 180
        static readonly Color orange = Color.FromArgb(200, 150, 100);      // hue +30
        static readonly Color purple = Color.FromArgb(200, 100, 150);      // hue -30

        // Chooses the menu item, drags from half a radius right of the centre by (dx, dy) radii,
        // and returns the edited pixels.
        static Color[] Edit(string item, double dx, double dy, int width, params Color[] pixels)
        {
            MyForm f = Open(Image(width, pixels));
            try
            {
                DownView dv = f.cp2.dv;
                Point c = dv.center_of_top;
                int r = dv.radius;
                Click(dv, item);
                Drag(dv, c.X + r / 2, c.Y, c.X + r / 2 + (int)(dx * r), c.Y + (int)(dy * r));
                Bitmap bmp = f.getBmp(true);
                return Enumerable.Range(0, pixels.Length).Select(i => bmp.GetPixel(i % width, i / width)).ToArray();
            }
            finally { Close(f); }
        }

        [Fact]
        public void WhiteBalanceTakesTheCastOfTheBrightestPixelsFromAll()
        {
            // 512 bright pixels with a warm cast and 128 dark grey ones: only the bright ones are measured.
            Color[] px = Enumerable.Repeat(Color.FromArgb(240, 230, 200), 512).Concat(Enumerable.Repeat(Color.FromArgb(40, 40, 40), 128)).ToArray();
            MyForm f = Open(Image(32, px));
            try
            {
                Click(f.cp2.dv, "whiteBalanceToolStripMenuItem");
                Near(Color.FromArgb(223, 223, 223), f.getBmp(true).GetPixel(0, 0));
                Near(Color.FromArgb(23, 33, 63), f.getBmp(true).GetPixel(31, 19));
            }
            finally { Close(f); }
        }

        [Fact]
        public void HueMoveShiftsEveryColourByTheDrag()
        {
            Color[] px = Edit("色相移動ToolStripMenuItem", 0.5, -0.5, 1, Color.FromArgb(100, 100, 100));
            Near(Color.FromArgb(139, 114, 46), px[0]);
        }

        [Fact]
        public void HueRotateTurnsEveryHueByTheDraggedAngle()
        {
            Color[] px = Edit("色相回転ToolStripMenuItem", -0.5, -0.5, 2, reddish, Color.FromArgb(90, 90, 90));
            Near(Color.FromArgb(117, 146, 88), px[0]);
            Assert.Equal(Color.FromArgb(90, 90, 90).ToArgb(), px[1].ToArgb());
        }

        [Fact]
        public void HuePartialRotateTurnsOnlyHuesNearTheDragStart()
        {
            Color blue = Color.FromArgb(100, 100, 150);
            Color[] px = Edit("色相部分回転ToolStripMenuItem1", -0.5, -0.5, 2, reddish, blue);
            Near(Color.FromArgb(117, 146, 88), px[0]);
            Assert.Equal(blue.ToArgb(), px[1].ToArgb());
        }

        [Fact]
        public void HueSplitPartsHuesNearTheDraggedDirection()
        {
            // Dragging out to twice the start length parts the hues by 45 degrees: +30 goes to +67.5.
            Color[] px = Edit("色相分割ToolStripMenuItem", 0.5, 0, 3, orange, purple, reddish);
            Near(Color.FromArgb(172, 185, 93), px[0]);
            Near(Color.FromArgb(172, 93, 185), px[1]);
            Assert.Equal(reddish.ToArgb(), px[2].ToArgb());
        }

        [Fact]
        public void SaturationResizeScalesEveryChroma()
        {
            Color[] px = Edit("彩度伸縮ToolStripMenuItem", 0.5, 0, 1, reddish);
            Near(Color.FromArgb(184, 83, 83), px[0]);
        }

        [Fact]
        public void ARightClickInADragModeOnlyOpensTheMenu()
        {
            MyForm f = Open(Image(1, reddish));
            try
            {
                DownView dv = f.cp2.dv;
                Click(dv, "色相移動ToolStripMenuItem");
                RightClick(dv, dv.center_of_top.X + dv.radius / 2, dv.center_of_top.Y);
                Assert.Empty(f.single.undoStack);
                Assert.NotEqual(0, dv.m_Mode);
            }
            finally { Close(f); }
        }

        [Fact]
        public void SaturationPartialResizeScalesOnlyHuesNearTheDrag()
        {
            Color[] px = Edit("彩度部分伸縮ToolStripMenuItem", 0.5, 0, 2, reddish, cyanish);
            Near(Color.FromArgb(183, 83, 83), px[0]);
            Assert.Equal(cyanish.ToArgb(), px[1].ToArgb());
        }

        [Theory]
        [InlineData("辺縁伸長ToolStripMenuItem1", 0, 183, 83, 83)]
        [InlineData("中心伸長ToolStripMenuItem1", 0, 117, 117, 117)]
        [InlineData("辺縁圧縮ToolStripMenuItem1", 0, 133, 108, 108)]
        [InlineData("中心圧縮ToolStripMenuItem1", 0, 218, 66, 66)]
        [InlineData("辺縁伸長ToolStripMenuItem1", -0.5, 255, 32, 32)]
        [InlineData("辺縁圧縮ToolStripMenuItem1", -0.5, 117, 117, 117)]
        public void SaturationEdgeAndCentreWorkAboutTheDraggedCircle(string item, double dx, int r, int g, int b)
        {
            // The drag ends half a radius from the centre, the circle of chroma 127.5, or on the
            // centre itself, the smallest circle.
            Color[] px = Edit(item, dx, 0, 1, reddish);
            Near(Color.FromArgb(r, g, b), px[0]);
        }
    }
}
