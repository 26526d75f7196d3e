/*
 * Is the main window, holding the opened bitmap and a working copy that the edits change.
 * openImage loads a file into a new 24-bit bitmap and calls restore. restore clears the undo stack
 * and sends a copy of the original through setWorkBmp to the SingleView and the ColorPanel. Undo
 * and reset take the same path. The file list records every opened path, and a flag keeps
 * selections made by code from reopening files. fOutImage saves the working bitmap beside the
 * source file under a fresh number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace PhotoVvd
{
    // メインウィンドウ：画像（single）、ファイル一覧、メニュー。色立体のウィンドウ（cp2）を持つ。
    public class MyForm : Form
    {
        public Msgs msgs;
        public SingleView single;
        public ColorPanel cp2;
        public ListBox fileList;
        /// <summary>
        /// Kept parallel to fileList.Items: both are only ever appended together, so one index
        /// names the same file in each.
        /// </summary>
        private List<string> files = new List<string>();
        /// <summary>
        /// True while code changes the list selection, so the change handler does not reopen a
        /// file.
        /// </summary>
        private bool listing;
        private string startFile;
        private string fileName;
        /// <summary>
        /// The image as loaded; restore copies it, so edits to workBmp never reach it.
        /// </summary>
        private Bitmap openedBmp;
        private Bitmap workBmp;

        public MyForm(string fn)
        {
            this.msgs = new Msgs();
            this.startFile = fn;
            // Other classes look this form up by this name through Application.OpenForms.
            this.Name = "MyForm";
            this.Text = "PhotoVvd";
            this.ClientSize = new Size(900, 600);
            this.fileList = new ListBox();
            this.fileList.Dock = DockStyle.Left;
            this.fileList.Width = 180;
            this.fileList.SelectedIndexChanged += new EventHandler(this.fileList_SelectedIndexChanged);
            MenuStrip menuStrip1 = new MenuStrip();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem(this.msgs.getMsg("menuFile"));
            fileMenu.DropDownItems.Add(this.msgs.getMsg("menuOpen"), null, new EventHandler(this.openToolStripMenuItem_Click));
            fileMenu.DropDownItems.Add(this.msgs.getMsg("menuExif"), null, new EventHandler(this.exifToolStripMenuItem_Click));
            fileMenu.DropDownItems.Add(this.msgs.getMsg("menuJisColor"), null, new EventHandler(this.jisColorToolStripMenuItem_Click));
            ToolStripMenuItem editMenu = new ToolStripMenuItem(this.msgs.getMsg("menuEdit"));
            editMenu.DropDownItems.Add(this.msgs.getMsg("menuUndo"), null, new EventHandler(this.undoToolStripMenuItem_Click));
            editMenu.DropDownItems.Add(this.msgs.getMsg("menuReset"), null, new EventHandler(this.resetToolStripMenuItem_Click));
            menuStrip1.Items.Add(fileMenu);
            menuStrip1.Items.Add(editMenu);
            this.Controls.Add(this.fileList);
            this.Controls.Add(menuStrip1);
            this.MainMenuStrip = menuStrip1;
            this.Load += new EventHandler(this.MyForm_Load);
        }

        // ビューは Application.OpenForms["MyForm"] からこのフォームを探すので、Load 以降に作る
        private void MyForm_Load(object sender, EventArgs e)
        {
            this.single = new SingleView();
            this.single.Dock = DockStyle.Fill;
            this.Controls.Add(this.single);
            // The frontmost docked control is laid out last, so Fill takes what the list and menu
            // leave.
            this.single.BringToFront();
            this.cp2 = new ColorPanel();
            // An owned window stays above this form and closes along with it.
            this.cp2.Owner = this;
            if (this.startFile != null)
                this.openImage(this.startFile);
        }

        // ファイルをロックしないよう、読んだ画像を 24bit のビットマップに写して使う
        public void openImage(string fn)
        {
            Bitmap bmp;
            // The image is copied out while its stream is still open, so both can be disposed at
            // once.
            using (FileStream fs = File.OpenRead(fn))
            using (Image img = Image.FromStream(fs))
            {
                // Every source format becomes 24bpp, which is what Module1's 3-bytes-per-pixel
                // loops need.
                bmp = new Bitmap(img.Width, img.Height, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(bmp))
                    g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height));
            }
            // A full path lets the same file reached by different relative paths match one list
            // entry.
            this.fileName = Path.GetFullPath(fn);
            this.openedBmp = bmp;
            this.Text = "PhotoVvd - " + Path.GetFileName(this.fileName);
            this.setfNameToIdx(this.fileName);
            // renew clears pins left over from the previous image.
            this.restore(true);
        }

        public Bitmap getBmp(bool part)
        {
            // Both are null until a file has been opened.
            return part ? this.workBmp : this.openedBmp;
        }

        public void doInvalidate(bool part)
        {
            // part redraws only the picture; otherwise the whole form and its children are
            // redrawn.
            if (part)
                this.single.pictureBox1.Invalidate();
            else
                this.Invalidate(true);
        }

        public void resetDisp()
        {
            this.restore(false);
        }

        private void restore(bool renew)
        {
            // Undo entries belong to the image being replaced.
            this.single.undoStack.Clear();
            this.setWorkBmp(SingleView.copy(this.openedBmp), renew);
        }

        private void setWorkBmp(Bitmap bmp, bool renew)
        {
            // Stored before showUp, which reads the bitmap back through getBmp(true).
            this.workBmp = bmp;
            this.single.showBmp(bmp);
            this.cp2.showUp(renew);
        }

        // 開いたファイルと同じフォルダに「名前_番号_fcc.png」で書く。番号はまだ使われていないもの。
        public string fOutImage(string fcc)
        {
            string dir = Path.GetDirectoryName(this.fileName);
            string name = Path.GetFileNameWithoutExtension(this.fileName);
            int n = 1;
            // Any file of that number blocks it, whatever its fcc. Example: with photo_1_a.png
            // present, photo.jpg is saved as photo_2_fcc.png.
            while (Directory.GetFiles(dir, name + "_" + n + "_*.png").Length > 0)
                n++;
            string fn = Path.Combine(dir, name + "_" + n + "_" + fcc + ".png");
            this.workBmp.Save(fn, ImageFormat.Png);
            return fn;
        }

        // 一覧に加えて選ぶだけで、開き直さない
        public void setfNameToIdx(string fn)
        {
            this.listing = true;
            if (!this.files.Contains(fn))
            {
                this.files.Add(fn);
                this.fileList.Items.Add(Path.GetFileName(fn));
            }
            // Setting SelectedIndex raises SelectedIndexChanged, which the listing flag silences.
            this.fileList.SelectedIndex = this.files.IndexOf(fn);
            this.listing = false;
        }

        private void fileList_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.listing && this.fileList.SelectedIndex >= 0)
                this.openImage(this.files[this.fileList.SelectedIndex]);
        }

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = this.msgs.getMsg("openFilter");
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    this.openImage(dlg.FileName);
            }
        }

        private void exifToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.fileName == null)
                return;
            using (ExifInf exif = new ExifInf(this.fileName))
                exif.ShowDialog(this);
        }

        // jisColorBmp は作業フォルダに jisColorBmp.bmp を書く
        private void jisColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            new jisColorBmp();
            // This relative path resolves against the working directory.
            this.openImage("jisColorBmp.bmp");
        }

        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.single.undoStack.Count > 0)
                this.setWorkBmp(this.single.undoStack.Pop(), false);
        }

        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.openedBmp != null)
                this.resetDisp();
        }
    }
}
