/*
 * Checks the main program end to end through MyForm, opened on temporary PNG or JPEG files written
 * by the Ui helpers. Each test opens a window, drives its menus, mouse handlers and parameter
 * boxes, and then reads pixels back from getBmp(true), the views' bitmaps, the file list or the
 * undo menu. Every test closes its window in a finally block, so a failed assertion still disposes
 * both windows before the next test runs.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PhotoVvd;
using Xunit;
using static PhotoVvd.Tests.Ui;

namespace PhotoVvd.Tests
{
    // Jobs 1, 2 and 15 to 22: opening, picking, the main window's menus and file list, and the
    // cylinder window's value button and typed parameters.
    public class ProgramJobTests
    {
        /// <summary>
        /// Its ARGB value is compared exactly after round trips through undo, reset and the file
        /// list.
        /// </summary>
        static readonly Color reddish = Color.FromArgb(150, 100, 100);

        /// <summary>
        /// Builds an array of n copies of one colour, so that a single colour fills a whole image,
        /// such as the 3 by 3 image of 9 pixels below.
        /// </summary>
        static Color[] fill(int n, Color c)
        {
            Color[] px = new Color[n];
            for (int i = 0; i < n; i++)
                px[i] = c;
            return px;
        }

        // A drag on the top view from half a radius right of the centre out to the rim: saturation x2.
        static void resizeSaturation(MyForm f)
        {
            DownView dv = f.cp2.dv;
            // The menu item picks the edit, and the drag is then passed through the view's own
            // mouse handlers.
            Click(dv, "彩度伸縮ToolStripMenuItem");
            Drag(dv, dv.center_of_top.X + dv.radius / 2, dv.center_of_top.Y, dv.center_of_top.X + dv.radius, dv.center_of_top.Y);
        }

        [Fact]
        public void StartWithAnImageShowsItAndItsColoursInBothViews()
        {
            MyForm f = Open(Image(2, reddish, Color.FromArgb(20, 200, 60)));
            try
            {
                // The picture box must show the very bitmap that getBmp(true) returns, not a copy
                // of it.
                Assert.Same(f.getBmp(true), f.single.pictureBox1.Image);
                Assert.True(f.cp2.Visible);
                // Each view puts its marker at the colour's point on the cylinder, and the pixel
                // drawn there must be that same colour in both bitmaps.
                f.cp2.dv.setPosOnCylinder(reddish);
                f.cp2.sv.setPosOnCylinder(reddish);
                Assert.Equal(reddish.ToArgb(), f.cp2.dv.obmp.GetPixel(f.cp2.dv.posX, f.cp2.dv.posY).ToArgb());
                Assert.Equal(reddish.ToArgb(), f.cp2.sv.obmp.GetPixel(f.cp2.sv.posX, f.cp2.sv.posY).ToArgb());
            }
            finally { Close(f); }
        }

        [Fact]
        public void MovingOverTheImageMarksItsColourAndAClickPinsIt()
        {
            // A 3 by 3 image of one colour, so any point over the picture box reads reddish.
            MyForm f = Open(Image(3, fill(9, reddish)));
            try
            {
                PictureBox pic = f.single.pictureBox1;
                DownView dv = f.cp2.dv;
                Call(f.single, "pictureBox1_MouseMove", null, At(pic.Width / 2, pic.Height / 2));
                Assert.Equal(new Point(dv.center_of_top.X + (int)(dv.radius * 50 / 255.0), dv.center_of_top.Y), new Point(dv.posX, dv.posY));
                // A pinned X of 0 means nothing is pinned yet, since only moving the mouse has
                // happened so far.
                Assert.Equal(0, dv.posX_pinned);
                Call(f.single, "pictureBox1_MouseClick", null, At(pic.Width / 2, pic.Height / 2));
                // The click copies the current marks into the pinned ones in both views.
                Assert.Equal(new Point(dv.posX, dv.posY), new Point(dv.posX_pinned, dv.posY_pinned));
                Assert.Equal(new Point(f.cp2.sv.posX, f.cp2.sv.posY), new Point(f.cp2.sv.posX_pinned, f.cp2.sv.posY_pinned));
                // 350 / 3 is the mean of the reddish channels, (150 + 100 + 100) / 3, and it is
                // checked to six decimal places.
                Assert.Equal(350 / 3.0, f.cp2.sv.pv_cpz, 6);
            }
            finally { Close(f); }
        }

        [Fact]
        public void TheValueButtonLimitsTheTopViewToDarkerPixels()
        {
            MyForm f = Open(Image(2, Color.FromArgb(255, 255, 0), Color.FromArgb(60, 0, 0)));
            try
            {
                SideView sv = f.cp2.sv;
                // Before the drag the level sits at the top of the range.
                Assert.InRange(Module1.vvd_armlen, 254, 255);
                // The cursor is warped onto the view, so the window is kept on the screen.
                f.cp2.Location = Point.Empty;
                Application.DoEvents();
                // pictureBox2 is private, so it is read by reflection to find its screen position.
                PictureBox overlay = (PictureBox)Field(sv, "pictureBox2");
                Cursor.Position = overlay.PointToScreen(new Point(0, overlay.Height / 2));
                // The press, move and release all pass (0, 0), so the level they set comes from
                // the cursor placed above, at the left edge and half the overlay's height.
                Call(sv, "valPosBtn_MouseDown", null, At(0, 0));
                Call(sv, "valPosBtn_MouseMove", null, At(0, 0));
                Call(sv, "valPosBtn_MouseUp", null, At(0, 0));
                // The yellow (value 170) is above the level now: only the dark red is plotted.
                Assert.InRange(sv.getValPos(), 60, 169);
                Assert.Equal(60, Module1.vvd_armlen);
            }
            finally { Close(f); }
        }

        [Fact]
        public void TypedParametersDriveTheEditAtOnce()
        {
            // A 2 by 1 image: the reddish pixel at (0, 0) and grey 100 at (1, 0).
            MyForm f = Open(Image(2, reddish, Color.FromArgb(100, 100, 100)));
            try
            {
                // Side view, Change value: level 127.5 to 191.25, typed; the boxes left empty read 0.
                string[] typed = { "0", "127.5", "0", "191.25", "", "", "" };
                for (int i = 0; i < 7; i++)
                    f.cp2.paramBoxes[i].Text = typed[i];
                // With the box checked, choosing a menu item applies the edit from the typed
                // values at once, with no drag.
                f.cp2.useParamBox.Checked = true;
                Click(f.cp2.sv, "changeValueToolStripMenuItem");
                // Grey 100 lies below level 127.5, so it scales by 191.25 / 127.5 = 1.5, giving
                // 150.
                Near(Color.FromArgb(150, 150, 150), f.getBmp(true).GetPixel(1, 0));
                // Top view, Saturation resize from radius 0.5 to 1; a box that is not a number reads 0.
                typed = new[] { "0.5", "x", "1", "", "", "", "" };
                for (int i = 0; i < 7; i++)
                    f.cp2.paramBoxes[i].Text = typed[i];
                // useParamBox is still checked, so this click also edits at once.
                Click(f.cp2.dv, "彩度伸縮ToolStripMenuItem");
                // The reddish pixel, made (209, 159, 159) by the value change, doubles its chroma.
                Near(Color.FromArgb(243, 142, 142), f.getBmp(true).GetPixel(0, 0));
            }
            finally { Close(f); }
        }

        [Fact]
        public void EachEditIsWrittenBesideTheImageAndListed()
        {
            // Image puts photo.png in a new folder of its own, so the files written beside it can
            // be checked by name.
            string fn = Image(1, reddish);
            MyForm f = Open(fn);
            try
            {
                resizeSaturation(f);
                string out1 = Path.Combine(Path.GetDirectoryName(fn), "photo_1_4.png");
                // The reader bitmap is disposed at once, so the file is not held open.
                using (Bitmap written = new Bitmap(out1))
                    Assert.Equal(f.getBmp(true).GetPixel(0, 0).ToArgb(), written.GetPixel(0, 0).ToArgb());
                SideView sv = f.cp2.sv;
                Click(sv, "changeValueToolStripMenuItem");
                // The side view drag goes from half the frame's height up to a quarter.
                Drag(sv, 20, sv.tl_of_bottom.Y + sv.w_h / 2, 20, sv.tl_of_bottom.Y + sv.w_h / 4);
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(fn), "photo_2_1.png")));
                // The list holds the opened file, then each written file in the order it was made.
                Assert.Equal(new object[] { "photo.png", "photo_1_4.png", "photo_2_1.png" }, f.fileList.Items.Cast<object>());
                Assert.Equal(2, f.fileList.SelectedIndex);
                // Choosing the first entry opens the image as it was.
                f.fileList.SelectedIndex = 0;
                Assert.Equal(reddish.ToArgb(), f.getBmp(true).GetPixel(0, 0).ToArgb());
            }
            finally { Close(f); }
        }

        [Fact]
        public void UndoBringsBackTheImageBeforeTheLastEdit()
        {
            MyForm f = Open(Image(1, reddish));
            try
            {
                resizeSaturation(f);
                Color once = f.getBmp(true).GetPixel(0, 0);
                resizeSaturation(f);
                // Edit menu, first item: undo.
                Menu(f, 1, 0);
                Assert.Equal(once.ToArgb(), f.getBmp(true).GetPixel(0, 0).ToArgb());
                Assert.Same(f.getBmp(true), f.single.pictureBox1.Image);
                // A second undo goes back past the first edit to the image as opened.
                Menu(f, 1, 0);
                Assert.Equal(reddish.ToArgb(), f.getBmp(true).GetPixel(0, 0).ToArgb());
            }
            finally { Close(f); }
        }

        [Fact]
        public void ResetBringsBackTheImageAsOpened()
        {
            MyForm f = Open(Image(1, reddish));
            try
            {
                resizeSaturation(f);
                resizeSaturation(f);
                // Edit menu, second item: reset.
                Menu(f, 1, 1);
                Assert.Equal(reddish.ToArgb(), f.getBmp(true).GetPixel(0, 0).ToArgb());
                // Nothing is left to undo.
                Menu(f, 1, 0);
                Assert.Equal(reddish.ToArgb(), f.getBmp(true).GetPixel(0, 0).ToArgb());
            }
            finally { Close(f); }
        }

        // A JPEG with an EXIF block holding Make "TestCam", Model "M1" and a GPS latitude and
        // longitude whose minutes have the denominator 100 (little-endian TIFF).
        static string cameraJpeg()
        {
            // Image is called only to get a new temporary folder, and camera.jpg is written into
            // it.
            string fn = Path.Combine(Path.GetDirectoryName(Image(1, reddish)), "camera.jpg");
            byte[] jpeg;
            // An 8 by 8 bitmap encoded as JPEG gives a valid stream, into which the EXIF segment
            // is then inserted.
            using (Bitmap bmp = new Bitmap(8, 8))
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Jpeg);
                jpeg = ms.ToArray();
            }
            byte[] tiff = {
                0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 3, 0,
                0x0F, 0x01, 2, 0, 8, 0, 0, 0, 50, 0, 0, 0,
                0x10, 0x01, 2, 0, 3, 0, 0, 0, (byte)'M', (byte)'1', 0, 0,
                0x25, 0x88, 4, 0, 1, 0, 0, 0, 58, 0, 0, 0,
                0, 0, 0, 0,
                (byte)'T', (byte)'e', (byte)'s', (byte)'t', (byte)'C', (byte)'a', (byte)'m', 0,
                // GPS: latitude 35 deg 4012/100 min, longitude 139 deg 4590/100 min.
                2, 0,
                2, 0, 5, 0, 3, 0, 0, 0, 88, 0, 0, 0,
                4, 0, 5, 0, 3, 0, 0, 0, 112, 0, 0, 0,
                0, 0, 0, 0,
                35, 0, 0, 0, 1, 0, 0, 0, 0xAC, 0x0F, 0, 0, 100, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0,
                139, 0, 0, 0, 1, 0, 0, 0, 0xEE, 0x11, 0, 0, 100, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0 };
            // The APP1 length field counts its own 2 bytes, the 6 bytes of "Exif" and its two zero
            // bytes, and the TIFF body.
            int len = 2 + 6 + tiff.Length;
            using (FileStream fs = File.Create(fn))
            {
                // The first two bytes are the JPEG start marker, and the APP1 segment has to
                // follow them directly.
                fs.Write(jpeg, 0, 2);
                // The APP1 marker, then the length written high byte first, then the Exif header.
                fs.Write(new byte[] { 0xFF, 0xE1, (byte)(len >> 8), (byte)len, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 }, 0, 10);
                fs.Write(tiff, 0, tiff.Length);
                // Then the rest of the encoded JPEG after its start marker.
                fs.Write(jpeg, 2, jpeg.Length - 2);
            }
            return fn;
        }

        [Fact]
        public void ExifListsTheTagsWithTheirTitles()
        {
            MyForm f = Open(cameraJpeg());
            try
            {
                string text = null;
                // A forms timer ticks on the UI thread every 100 ms while the EXIF window is
                // shown, so it can read that window and close it.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    Form exif = Application.OpenForms["ExifInf"];
                    // The window is not open yet, so the timer tries again on the next tick.
                    if (exif == null)
                        return;
                    timer.Stop();
                    // The text is copied before Close, so the assertions after Menu still have it
                    // once the window is gone.
                    text = ((TextBox)Field(exif, "textBox1")).Text;
                    exif.Close();
                };
                timer.Start();
                // File menu, second item: the EXIF window.
                Menu(f, 0, 1);
                Assert.Contains("Make:TestCam", text);
                Assert.Contains("Model:M1", text);
                // The hundredths of a minute are shown as seconds: 0.12 min is 7 s, 0.9 min is 54 s.
                Assert.Contains("Latitude:35°40 7", text);
                Assert.Contains("Longitude:139°45 54", text);
            }
            finally { Close(f); }
        }

        [Fact]
        public void TheJisColourChartIsWrittenAndOpened()
        {
            MyForm f = Open(Image(1, reddish));
            try
            {
                // The chart is written to the current folder, the output folder set by Ui.
                // Deleting it first means the Exists check proves that this run wrote it.
                File.Delete("jisColorBmp.bmp");
                Menu(f, 0, 2);
                Assert.True(File.Exists("jisColorBmp.bmp"));
                Assert.Equal(new Size(800, 1080), f.getBmp(true).Size);
                Assert.Equal(Color.FromArgb(245, 164, 184).ToArgb(), f.getBmp(true).GetPixel(50, 20).ToArgb());
                // The chart is also added to the file list and selected there.
                Assert.Equal("jisColorBmp.bmp", f.fileList.SelectedItem);
            }
            finally { Close(f); }
        }

        [Theory]
        [InlineData("ja-JP", "ファイル", "ホワイトバランス")]
        [InlineData("en-US", "File", "White balance")]
        public void MessagesFollowTheCulture(string culture, string file, string whiteBalance)
        {
            // The culture is saved here and set back in finally, so the tests that run after this
            // one keep their own culture.
            CultureInfo was = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            // The window opens with no image, which is enough to read the menu texts.
            MyForm f = Open(null);
            try
            {
                Assert.Equal(file, f.MainMenuStrip.Items[0].Text);
                // The view's menu item is private, so its text is read by reflection.
                Assert.Equal(whiteBalance, ((ToolStripItem)Field(f.cp2.dv, "whiteBalanceToolStripMenuItem")).Text);
            }
            finally
            {
                Close(f);
                Thread.CurrentThread.CurrentCulture = was;
            }
        }

        [Fact]
        public void WithNoImageOpenTheEditsAndMenusDoNothing()
        {
            MyForm f = Open(null);
            try
            {
                // Each edit and menu command is tried with no bitmap loaded.
                Click(f.cp2.dv, "whiteBalanceToolStripMenuItem");
                Click(f.cp2.dv, "色相回転ToolStripMenuItem");
                Click(f.cp2.sv, "changeValueToolStripMenuItem");
                Menu(f, 0, 1);
                Menu(f, 1, 0);
                Menu(f, 1, 1);
                Assert.Null(f.getBmp(true));
                // Mode 0 shows that the edit items left the top view in its first mode.
                Assert.Equal(0, f.cp2.dv.m_Mode);
                // With no image open, no file was opened or written, so the list stays empty.
                Assert.Empty(f.fileList.Items);
            }
            finally { Close(f); }
        }
    }
}
