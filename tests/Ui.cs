using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PhotoVvd;
using Xunit;

// The forms share one X display and Application.OpenForms, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PhotoVvd.Tests
{
    // Drives the program as Program.Main makes it: MyForm shown, so its Load makes the views.
    static class Ui
    {
        static Ui()
        {
            // The program runs in its output folder, where the message tables lie.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        // Writes a PNG of the given pixels, row by row, into a new folder and returns its path.
        public static string Image(int width, params Color[] pixels)
        {
            string dir = Path.Combine(Path.GetTempPath(), "pvvd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string fn = Path.Combine(dir, "photo.png");
            using (Bitmap bmp = new Bitmap(width, pixels.Length / width, PixelFormat.Format24bppRgb))
            {
                for (int i = 0; i < pixels.Length; i++)
                    bmp.SetPixel(i % width, i / width, pixels[i]);
                bmp.Save(fn, ImageFormat.Png);
            }
            return fn;
        }

        public static MyForm Open(string fn)
        {
            MyForm f = new MyForm(fn);
            f.Show();
            Application.DoEvents();
            return f;
        }

        public static void Close(MyForm f)
        {
            if (f.cp2 != null)
                f.cp2.Dispose();
            f.Dispose();
        }

        public static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void Call(object owner, string method, params object[] args)
        {
            try
            {
                owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        // A menu item of a view's context menu, chosen by its field name.
        public static void Click(object view, string item)
        {
            ((ToolStripItem)Field(view, item)).PerformClick();
        }

        // A menu item of the main window: menu m (0 File, 1 Edit), item i.
        public static void Menu(MyForm f, int m, int i)
        {
            ((ToolStripMenuItem)f.MainMenuStrip.Items[m]).DropDownItems[i].PerformClick();
        }

        public static MouseEventArgs At(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        // A left-button drag over a view's picture, through its own mouse handlers.
        public static void Drag(object view, int x0, int y0, int x1, int y1)
        {
            Call(view, "pictureBox1_MouseDown", null, At(x0, y0));
            Call(view, "pictureBox1_MouseMove", null, At(x1, y1));
            Call(view, "pictureBox1_MouseUp", null, At(x1, y1));
        }

        // A right-button click over a view's picture, as opening its menu there makes it.
        public static void RightClick(object view, int x, int y)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Right, 1, x, y, 0);
            Call(view, "pictureBox1_MouseDown", null, e);
            Call(view, "pictureBox1_MouseUp", null, e);
        }

        // Each channel of the pixel is within 1 of the expected colour (rounding).
        public static void Near(Color expected, Color actual)
        {
            Assert.True(Math.Abs(expected.R - actual.R) <= 1 && Math.Abs(expected.G - actual.G) <= 1 && Math.Abs(expected.B - actual.B) <= 1,
                "expected " + expected + ", got " + actual);
        }
    }
}
