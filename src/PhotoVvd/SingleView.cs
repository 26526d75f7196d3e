/*
 * Shows the working bitmap zoomed in pictureBox1 and, on request, a snapshot of it in pictureBox2
 * on the left half. Mouse moves and clicks are mapped from display coordinates to a bitmap pixel.
 * That pixel's colour goes to both cylinder views of the main form's panel, and a click also pins
 * it. undoStack holds copies of the working bitmap pushed by pushBmp; MyForm pops and clears it.
 * The main form is looked up afresh on each use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PhotoVvd
{
    // 作業中の画像を表示する。マウスの下の色を色立体の両ビューに示し、クリックでその色をピン留めする。
    public class SingleView : UserControl
    {
        public PictureBox pictureBox1;
        // 編集前の画像（比較用）
        public PictureBox pictureBox2;
        public Stack<Bitmap> undoStack = new Stack<Bitmap>();

        public SingleView()
        {
            this.pictureBox1 = new PictureBox();
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseClick += new MouseEventHandler(this.pictureBox1_MouseClick);
            this.pictureBox2 = new PictureBox();
            this.pictureBox2.Dock = DockStyle.Left;
            this.pictureBox2.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox2.Visible = false;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.pictureBox2);
        }

        private MyForm mainForm()
        {
            return (MyForm)Application.OpenForms["MyForm"];
        }

        public static Bitmap copy(Bitmap bmp)
        {
            return bmp.Clone(new Rectangle(0, 0, bmp.Width, bmp.Height), bmp.PixelFormat);
        }

        public void showBmp(Bitmap bmp)
        {
            // Any new bitmap hides the comparison view.
            this.pictureBox2.Visible = false;
            this.pictureBox1.Image = bmp;
        }

        public void pushBmp()
        {
            this.undoStack.Push(copy(this.mainForm().getBmp(true)));
        }

        public void pictureBox2Visible()
        {
            IDisposable old = this.pictureBox2.Image;
            this.pictureBox2.Image = copy(this.mainForm().getBmp(true));
            // The old snapshot is disposed only after replacement, so the box never shows a
            // disposed image.
            if (old != null)
                old.Dispose();
            // The width is set to half of the control at call time and is not updated on resize.
            this.pictureBox2.Width = this.Width / 2;
            this.pictureBox2.Visible = true;
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            this.pickColor(e.Location, false);
        }

        private void pictureBox1_MouseClick(object sender, MouseEventArgs e)
        {
            this.pickColor(e.Location, true);
        }

        // 表示（Zoom）上の点を画像の画素に直して、その色を両ビューへ
        private void pickColor(Point p, bool pin)
        {
            Bitmap bmp = this.mainForm().getBmp(true);
            if (bmp == null)
                return;
            Size s = this.pictureBox1.ClientSize;
            // Zoom scales by the smaller ratio and centres the image. Example: a 400x300 box and a
            // 200x100 bitmap give k = 2, with the image at y offset 50, so point (100, 150) maps
            // to pixel (50, 50).
            double k = Math.Min((double)s.Width / bmp.Width, (double)s.Height / bmp.Height);
            int x = (int)Math.Floor((p.X - (s.Width - bmp.Width * k) / 2) / k);
            int y = (int)Math.Floor((p.Y - (s.Height - bmp.Height * k) / 2) / k);
            // Points in the empty margins fall outside the bitmap and are ignored.
            if (x < 0 || y < 0 || x >= bmp.Width || y >= bmp.Height)
                return;
            Color clr = bmp.GetPixel(x, y);
            ColorPanel cp2 = this.mainForm().cp2;
            cp2.dv.setPosOnCylinder(clr);
            cp2.sv.setPosOnCylinder(clr);
            if (!pin)
                return;
            // Pinning the colour on both views comes after it has been set on both.
            cp2.dv.pinPosOnCylinder();
            cp2.sv.pinPosOnCylinder();
            // ピンの印（+）を描き直す
            cp2.dv.setPosOnCylinder(clr);
            cp2.sv.setPosOnCylinder(clr);
        }
    }
}
