using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PhotoVvd;
using Xunit;
using static PhotoVvd.Tests.Ui;

namespace PhotoVvd.Tests
{
    // Jobs 11 to 14: the side view's value edits. Heights are taken at quarters of the frame, where
    // the value is exact: a quarter from the top is 191.25, the middle 127.5, a quarter from the
    // bottom 63.75.
    public class SideViewJobTests
    {
        static Color grey(int v)
        {
            return Color.FromArgb(v, v, v);
        }

        static int quarter(SideView sv, int n)
        {
            return sv.tl_of_bottom.Y + sv.w_h * n / 4;
        }

        static int[] values(MyForm f, int count)
        {
            return Enumerable.Range(0, count).Select(i => (int)f.getBmp(true).GetPixel(i, 0).R).ToArray();
        }

        // Chooses the menu item and drags from the middle of the frame to quarter n from the top.
        static int[] Edit(string item, int n, params int[] greys)
        {
            MyForm f = Open(Image(greys.Length, greys.Select(grey).ToArray()));
            try
            {
                SideView sv = f.cp2.sv;
                int x = sv.tl_of_bottom.X + sv.w_h / 2;
                Click(sv, item);
                Drag(sv, x, quarter(sv, 2), x, quarter(sv, n));
                return values(f, greys.Length);
            }
            finally { Close(f); }
        }

        static void Near(int[] expected, int[] actual)
        {
            for (int i = 0; i < expected.Length; i++)
                Assert.True(Math.Abs(expected[i] - actual[i]) <= 1, "value " + i + ": expected " + expected[i] + ", got " + actual[i]);
        }

        [Fact]
        public void ChangeValueMovesTheDraggedLevelToTheDragEnd()
        {
            // Level 127 goes to 191; below it scales by 191/127, above it the rest of the range follows.
            Near(new[] { 150, 228, 255 }, Edit("changeValueToolStripMenuItem", 1, 100, 201, 255));
            // A right click, or a press released after the pointer left the view, edits nothing.
            MyForm f = Open(Image(1, grey(100)));
            try
            {
                SideView sv = f.cp2.sv;
                int x = sv.tl_of_bottom.X + sv.w_h / 2;
                Click(sv, "changeValueToolStripMenuItem");
                RightClick(sv, x, quarter(sv, 2));
                Call(sv, "pictureBox1_MouseDown", null, At(x, quarter(sv, 2)));
                Call(sv, "pictureBox1_MouseUp", null, At(x, -10));
                Assert.Equal(new[] { 100 }, values(f, 1));
                Assert.Empty(f.single.undoStack);
            }
            finally { Close(f); }
        }

        [Fact]
        public void PartialValueChangeLightensOnlyColoursNearThePin()
        {
            Color near = Color.FromArgb(150, 100, 100);
            Color far = Color.FromArgb(60, 60, 200);
            MyForm f = Open(Image(3, far, near, near, near, near, near, near, near, near));
            try
            {
                // Pin the colour under the middle of the image, then Ctrl + Change value.
                PictureBox pic = f.single.pictureBox1;
                Call(f.single, "pictureBox1_MouseMove", null, At(pic.Width / 2, pic.Height / 2));
                Call(f.single, "pictureBox1_MouseClick", null, At(pic.Width / 2, pic.Height / 2));
                SideView sv = f.cp2.sv;
                Call(sv, "updownPinnedPartToolStripMenuItem_Click", null, EventArgs.Empty);
                // A quarter of the frame up from the pin, and a quarter across: height 63.75, radius 127.5.
                int x = sv.posX_pinned, y = sv.posY_pinned;
                Drag(sv, x, y, x + sv.w_h / 4, y - sv.w_h / 4);
                Ui.Near(Color.FromArgb(214, 164, 164), f.getBmp(true).GetPixel(1, 1));
                Assert.Equal(far.ToArgb(), f.getBmp(true).GetPixel(0, 0).ToArgb());
                // The edit cleared the pin, so the same drag again does nothing until a new pin.
                Color once = f.getBmp(true).GetPixel(1, 1);
                Call(sv, "updownPinnedPartToolStripMenuItem_Click", null, EventArgs.Empty);
                Drag(sv, x, y, x + sv.w_h / 4, y - sv.w_h / 4);
                Assert.Equal(once.ToArgb(), f.getBmp(true).GetPixel(1, 1).ToArgb());
            }
            finally { Close(f); }
        }

        [Fact]
        public void HighPartExtendsToWhiteOrSqueezesWhiteDown()
        {
            // The drag ends at 191: extend stretches 191 to white, squeeze lowers white to 191.
            Near(new[] { 134, 255, 255 }, Edit("引き伸しToolStripMenuItem", 1, 100, 200, 255));
            Near(new[] { 75, 150, 191 }, Edit("圧縮ToolStripMenuItem", 1, 100, 200, 255));
        }

        [Fact]
        public void LowPartExtendsToBlackOrSqueezesBlackUp()
        {
            // The drag ends at 63: extend stretches 63 to black, squeeze raises black to 63.
            Near(new[] { 0, 0, 49, 255 }, Edit("引き伸しToolStripMenuItem1", 3, 0, 40, 100, 255));
            Near(new[] { 63, 93, 138, 255 }, Edit("圧縮ToolStripMenuItem1", 3, 0, 40, 100, 255));
        }
    }
}
