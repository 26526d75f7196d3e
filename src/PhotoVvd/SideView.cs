/*
 * Plots every pixel of an image as a side view of a cylinder, with x taken from
 * Module1.vvd_PointInCylinder_x and height from vvd_PointInCylinder_z, and lets the user apply
 * value edits to the main bitmap from a context menu or by dragging. drawCylinder paints the plot
 * into pictureBox1, while pictureBox2, a transparent child laid over it, carries the frame, the
 * colour crosses and the drag guides. A menu click sets m_Mode. If the main form's display
 * parameters are in use, the edit runs at once; otherwise MouseDown, MouseMove and MouseUp track a
 * drag, showParamInRect writes its ends into those parameters, and callVvd reads them back. A
 * pixel position whose coordinates are both zero means none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PhotoVvd
{
    public class SideView : UserControl
    {
        private PictureBox pictureBox1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem changeValueToolStripMenuItem;
        private PictureBox pictureBox2;
        private ToolStripMenuItem 高輝度部分変更ToolStripMenuItem;
        private ToolStripMenuItem 引き伸しToolStripMenuItem;
        private ToolStripMenuItem 圧縮ToolStripMenuItem;
        private ToolStripMenuItem 低輝度部分変更ToolStripMenuItem;
        private ToolStripMenuItem 引き伸しToolStripMenuItem1;
        private ToolStripMenuItem 圧縮ToolStripMenuItem1;
        private ToolTip toolTip1;
        private Button valPosBtn;
        private IContainer components;
        /// <summary>
        /// Width of pictureBox1, stored by SideView_SizeChanged and used to keep valPosBtn against
        /// the right edge.
        /// </summary>
        public int width;
        public int height;
        /// <summary>
        /// Side in pixels of the square frame, always radius * 2; vertical pixel distances are
        /// scaled against it to get value depths.
        /// </summary>
        public int w_h;
        public int xofs;
        public bool shown;
        public int radius;
        /// <summary>
        /// Top-left corner of the square frame. Its Y is a tenth of the box height, halved, so 9
        /// for a 180-pixel box.
        /// </summary>
        public Point tl_of_bottom;
        public Point center_of_pbx;
        public Bitmap obmp;
        public Rectangle rect;
        public IntPtr ptr;
        /// <summary>
        /// Points into obmp's pixels only while drawCylinder holds it locked; after UnlockBits it
        /// must not be dereferenced.
        /// </summary>
        public unsafe byte* data;
        public int Stride;
        public BitmapData bmpData;
        /// <summary>
        /// 0 when idle. The menu handlers set 1 and 3 to 7, and the value selects both the callVvd
        /// edit and the shape drawLineX draws.
        /// </summary>
        public int m_Mode;
        public bool whiteBack;
        /// <summary>
        /// Pixel of the colour last given to setPosOnCylinder; (0,0) means none, and drawFrame then
        /// draws no cross.
        /// </summary>
        public int posX;
        public int posY;
        /// <summary>
        /// Copied from posX/posY by pinPosOnCylinder; (0,0) means nothing is pinned, which blocks
        /// mode 7.
        /// </summary>
        public int posX_pinned;
        public int posY_pinned;
        /// <summary>
        /// Latest drag end; (0,0) means no drag line is drawn.
        /// </summary>
        public Point curPoint;
        public bool mousePress;
        public double desi_x;
        public double desi_y;
        public double desi_x0;
        public double desi_y0;
        public double blen;
        public double len;
        public double rat;
        /// <summary>
        /// Where the left button went down; it is the start of the drag line.
        /// </summary>
        public Point FirstP;
        public Point SecondP;
        public Point vP;
        public Point startPoint1;
        public Point endPoint1;
        public Point startPoint2;
        public Point endPoint2;
        /// <summary>
        /// Cylinder coordinates of the colour last given to setPosOnCylinder; they reach pv_* only
        /// when pinned.
        /// </summary>
        public double ppv_cpx;
        public double ppv_cpy;
        public double ppv_cpz;
        /// <summary>
        /// Centre used by mode 7. It comes from pinPosOnCylinder, or from display parameters 4 to 6
        /// in callVvd.
        /// </summary>
        public double pv_cpx;
        public double pv_cpy;
        public double pv_cpz;
        /// <summary>
        /// Radius and height of the mode-7 region, derived by drawLineX from the drag end's
        /// position relative to the pin.
        /// </summary>
        public double pv_radius;
        public double pv_height;
        public Pen frameWorkPen;
        public Pen guidePen;
        public Pen arrowPen;
        /// <summary>
        /// True while valPosBtn is held, so that its mouse moves drag it vertically.
        /// </summary>
        public bool valPosAct;
        public int cut_y;

        public SideView()
        {
            // The getMsg calls reach the open form named MyForm. If none is open, mainForm returns
            // null, a call throws, and the finally disposes the half-built control.
            bool initialized = false;
            try
            {
                this.InitializeComponent();
                this.changeValueToolStripMenuItem.Text = this.getMsg("SideChangeValue");
                this.高輝度部分変更ToolStripMenuItem.Text = this.getMsg("SideChangeHighPart");
                this.引き伸しToolStripMenuItem.Text = this.getMsg("SideExtension");
                this.圧縮ToolStripMenuItem.Text = this.getMsg("SideSqueeze");
                this.低輝度部分変更ToolStripMenuItem.Text = this.getMsg("SideChangeLowPart");
                this.引き伸しToolStripMenuItem1.Text = this.getMsg("SideExtension");
                this.圧縮ToolStripMenuItem1.Text = this.getMsg("SideSqueeze");
                this.toolTip1.SetToolTip(this.pictureBox2, this.getMsg("SideRightClick"));
                // pictureBox2 becomes a child of pictureBox1, so its transparent background shows
                // pictureBox1's plot beneath the overlay. Its bounds are then reset to fill the
                // new parent.
                this.Controls.Remove(this.pictureBox2);
                this.pictureBox1.Controls.Add(this.pictureBox2);
                this.pictureBox2.SetBounds(0, 0, this.pictureBox1.Width, this.pictureBox1.Height);
                this.posX_pinned = 0;
                this.posY_pinned = 0;
                this.shown = false;
                this.valPosAct = false;
                this.valPosBtn.Visible = false;
                initialized = true;
            }
            finally
            {
                if (!initialized)
                    base.Dispose(true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the context menu and the tooltip. base.Dispose runs in finally, so
            // the control's own resources are released even if disposing the container throws.
            if (disposing)
            {
                try
                {
                    if (this.components != null)
                        this.components.Dispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }

        /// <summary>
        /// Both boxes are 180 pixels square and anchored on all sides, and both are wired to the
        /// same mouse handlers. The first submenu's two items set modes 6 and 3, and the second
        /// submenu's two items set modes 5 and 4.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.pictureBox1 = new PictureBox();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.changeValueToolStripMenuItem = new ToolStripMenuItem();
            this.高輝度部分変更ToolStripMenuItem = new ToolStripMenuItem();
            this.引き伸しToolStripMenuItem = new ToolStripMenuItem();
            this.圧縮ToolStripMenuItem = new ToolStripMenuItem();
            this.低輝度部分変更ToolStripMenuItem = new ToolStripMenuItem();
            this.引き伸しToolStripMenuItem1 = new ToolStripMenuItem();
            this.圧縮ToolStripMenuItem1 = new ToolStripMenuItem();
            this.pictureBox2 = new PictureBox();
            this.toolTip1 = new ToolTip(this.components);
            this.valPosBtn = new Button();
            ((ISupportInitialize)this.pictureBox1).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize)this.pictureBox2).BeginInit();
            this.SuspendLayout();
            this.pictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox1.ContextMenuStrip = this.contextMenuStrip1;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(180, 180);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox1.MouseEnter += new EventHandler(this.pictureBox1_MouseEnter);
            this.pictureBox1.MouseLeave += new EventHandler(this.pictureBox1_MouseLeave);
            this.pictureBox1.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox1.MouseUp += new MouseEventHandler(this.pictureBox1_MouseUp);
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[3]
            {
        (ToolStripItem) this.changeValueToolStripMenuItem,
        (ToolStripItem) this.高輝度部分変更ToolStripMenuItem,
        (ToolStripItem) this.低輝度部分変更ToolStripMenuItem
            });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(159, 70);
            this.changeValueToolStripMenuItem.Name = "changeValueToolStripMenuItem";
            this.changeValueToolStripMenuItem.Size = new Size(158, 22);
            this.changeValueToolStripMenuItem.Text = "輝度変更";
            this.changeValueToolStripMenuItem.Click += new EventHandler(this.changeValueToolStripMenuItem_Click);
            this.高輝度部分変更ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[2]
            {
        (ToolStripItem) this.引き伸しToolStripMenuItem,
        (ToolStripItem) this.圧縮ToolStripMenuItem
            });
            this.高輝度部分変更ToolStripMenuItem.Name = "高輝度部分変更ToolStripMenuItem";
            this.高輝度部分変更ToolStripMenuItem.Size = new Size(158, 22);
            this.高輝度部分変更ToolStripMenuItem.Text = "高輝度部分変更";
            this.引き伸しToolStripMenuItem.Name = "引き伸しToolStripMenuItem";
            this.引き伸しToolStripMenuItem.Size = new Size(122, 22);
            this.引き伸しToolStripMenuItem.Text = "引き伸し";
            this.引き伸しToolStripMenuItem.Click += new EventHandler(this.extendTopPartToolStripMenuItem_Click);
            this.圧縮ToolStripMenuItem.Name = "圧縮ToolStripMenuItem";
            this.圧縮ToolStripMenuItem.Size = new Size(122, 22);
            this.圧縮ToolStripMenuItem.Text = "圧縮";
            this.圧縮ToolStripMenuItem.Click += new EventHandler(this.reduceTopPartToolStripMenuItem_Click);
            this.低輝度部分変更ToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[2]
            {
        (ToolStripItem) this.引き伸しToolStripMenuItem1,
        (ToolStripItem) this.圧縮ToolStripMenuItem1
            });
            this.低輝度部分変更ToolStripMenuItem.Name = "低輝度部分変更ToolStripMenuItem";
            this.低輝度部分変更ToolStripMenuItem.Size = new Size(158, 22);
            this.低輝度部分変更ToolStripMenuItem.Text = "低輝度部分変更";
            this.引き伸しToolStripMenuItem1.Name = "引き伸しToolStripMenuItem1";
            this.引き伸しToolStripMenuItem1.Size = new Size(122, 22);
            this.引き伸しToolStripMenuItem1.Text = "引き伸し";
            this.引き伸しToolStripMenuItem1.Click += new EventHandler(this.extendBottomPartToolStripMenuItem_Click);
            this.圧縮ToolStripMenuItem1.Name = "圧縮ToolStripMenuItem1";
            this.圧縮ToolStripMenuItem1.Size = new Size(122, 22);
            this.圧縮ToolStripMenuItem1.Text = "圧縮";
            this.圧縮ToolStripMenuItem1.Click += new EventHandler(this.reduceBottomPartToolStripMenuItem_Click);
            this.pictureBox2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.pictureBox2.BackColor = Color.Transparent;
            this.pictureBox2.Location = new Point(0, 0);
            this.pictureBox2.Margin = new Padding(0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Size(180, 180);
            this.pictureBox2.TabIndex = 1;
            this.pictureBox2.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBox2, "右クリックでコマンドメニューが表示されます");
            this.pictureBox2.MouseDown += new MouseEventHandler(this.pictureBox1_MouseDown);
            this.pictureBox2.MouseEnter += new EventHandler(this.pictureBox1_MouseEnter);
            this.pictureBox2.MouseLeave += new EventHandler(this.pictureBox1_MouseLeave);
            this.pictureBox2.MouseMove += new MouseEventHandler(this.pictureBox1_MouseMove);
            this.pictureBox2.MouseUp += new MouseEventHandler(this.pictureBox1_MouseUp);
            this.valPosBtn.Anchor = AnchorStyles.Right;
            this.valPosBtn.Location = new Point(171, 0);
            this.valPosBtn.Name = "valPosBtn";
            this.valPosBtn.Size = new Size(9, 9);
            this.valPosBtn.TabIndex = 0;
            this.valPosBtn.Text = "button1";
            this.valPosBtn.UseVisualStyleBackColor = true;
            this.valPosBtn.MouseDown += new MouseEventHandler(this.valPosBtn_MouseDown);
            this.valPosBtn.MouseLeave += new EventHandler(this.valPosBtn_MouseLeave);
            this.valPosBtn.MouseMove += new MouseEventHandler(this.valPosBtn_MouseMove);
            this.valPosBtn.MouseUp += new MouseEventHandler(this.valPosBtn_MouseUp);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add((Control)this.valPosBtn);
            this.Controls.Add((Control)this.pictureBox2);
            this.Controls.Add((Control)this.pictureBox1);
            this.Name = "SideView";
            this.Size = new Size(180, 180);
            this.SizeChanged += new EventHandler(this.SideView_SizeChanged);
            ((ISupportInitialize)this.pictureBox1).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize)this.pictureBox2).EndInit();
            this.ResumeLayout(false);
        }

        private MyForm mainForm()
        {
            // The main form is looked up by name on every call. The indexer yields null when no
            // such form is open, and every helper below would then throw.
            return (MyForm)Application.OpenForms["MyForm"];
        }

        private Bitmap getBmp(bool part)
        {
            // getBmp(true) supplies the bitmap that callVvd edits in place, and the menu handlers
            // test it for null before they start.
            return this.mainForm().getBmp(part);
        }

        private void doInvalidate(bool part)
        {
            this.mainForm().doInvalidate(part);
        }

        private void doReset()
        {
            this.mainForm().resetDisp();
        }

        private void parentShow()
        {
            this.mainForm().cp2.showUp(false);
        }

        private string fOutImage(string fcc)
        {
            return this.mainForm().fOutImage(fcc);
        }

        private void setfNameToIdx(string fn)
        {
            this.mainForm().setfNameToIdx(fn);
        }

        private void drawCircleBySideView(int radius)
        {
            this.mainForm().cp2.dv.drawCircleBySideView(radius);
        }

        private void showParam(double p1, double p2, double p3, double p4, double p5, double p6, double p7)
        {
            this.mainForm().cp2.showParam(p1, p2, p3, p4, p5, p6, p7);
        }

        private double getDispParam(int pos)
        {
            return this.mainForm().cp2.getDispParam(pos);
        }

        private bool useDispParam()
        {
            // Decides whether a menu choice applies at once from the displayed values or waits for
            // a drag.
            return this.mainForm().cp2.useDispParam();
        }

        private void pushBmp()
        {
            this.mainForm().single.pushBmp();
        }

        private void pictureBox2Visible()
        {
            this.mainForm().single.pictureBox2Visible();
        }

        private string getMsg(string key)
        {
            return this.mainForm().msgs.getMsg(key);
        }

        private void clear_pos_pinned_dv()
        {
            this.mainForm().cp2.dv.clear_pos_pinned();
        }

        /// <summary>
        /// Empties both images and unpins the colour, but leaves posX/posY, m_Mode and shown as
        /// they were.
        /// </summary>
        public void clear()
        {
            this.pictureBox1.Image = (Image)null;
            this.pictureBox1.Invalidate();
            this.pictureBox2.Image = (Image)null;
            this.pictureBox2.Invalidate();
            this.posX_pinned = 0;
            this.posY_pinned = 0;
        }

        // Each pixel of the image is drawn where setPosOnCylinder places its colour: x across, value
        // up.
        public unsafe void drawCylinder(Bitmap bmp)
        {
            int w = this.pictureBox1.Width;
            int h = this.pictureBox1.Height;
            this.tl_of_bottom.Y = h / 10 / 2;
            // The diameter fits the smaller of the width less two button widths and the height
            // less the top and bottom margins. For 180×180 with a 9-pixel button, min(162, 162) /
            // 2 gives a radius of 81, a w_h of 162 and an X offset of (180 − 9 − 162) / 2 = 4.
            this.radius = Math.Min(w - this.valPosBtn.Width * 2, h - this.tl_of_bottom.Y * 2) / 2;
            this.w_h = this.radius * 2;
            this.tl_of_bottom.X = (w - this.valPosBtn.Width - this.w_h) / 2;
            // The pens are made on the first draw only and are kept for drawFrame and drawLineX.
            if (this.frameWorkPen == null)
            {
                this.frameWorkPen = new Pen(Color.Gray, 1f);
                this.guidePen = new Pen(Color.Yellow, 1f);
                this.arrowPen = new Pen(Color.Red, 2f);
                this.arrowPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
            }
            this.obmp = new Bitmap(w, h, PixelFormat.Format24bppRgb);
            this.rect = new Rectangle(0, 0, w, h);
            this.bmpData = this.obmp.LockBits(this.rect, ImageLockMode.ReadWrite, this.obmp.PixelFormat);
            this.ptr = this.bmpData.Scan0;
            this.data = (byte*)this.ptr.ToPointer();
            this.Stride = this.bmpData.Stride;
            // The source is read as 24-bit whatever its own format, so p steps 3 bytes per pixel
            // in blue, green, red order.
            BitmapData src = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            for (int j = 0; j < src.Height; j++)
            {
                byte* p = (byte*)src.Scan0.ToPointer() + j * src.Stride;
                for (int i = 0; i < src.Width; i++, p += 3)
                {
                    // vvd_RGBTopInCircle takes red, green and blue, hence p[2], p[1], p[0]. Its
                    // results are read back from Module1's static fields on the next two lines.
                    Module1.vvd_RGBTopInCircle(p[2], p[1], p[0]);
                    // x is the frame centre plus radius * x / RR. For y, z = 0 lands on the bottom
                    // edge at 9 + 162 = 171, and z = depthOfCube lands on the top edge at 9.
                    int x = this.w_h / 2 + (int)(this.radius * Module1.vvd_PointInCylinder_x / Module1.vvd_RR) + this.tl_of_bottom.X;
                    int y = (int)(this.tl_of_bottom.Y + this.w_h - this.w_h * Module1.vvd_PointInCylinder_z / Module1.vvd_depthOfCube);
                    // Pixels that map to the same x and y overwrite one another, so the last one
                    // in scan order is kept.
                    byte* q = this.data + y * this.Stride + x * 3;
                    q[0] = p[0];
                    q[1] = p[1];
                    q[2] = p[2];
                }
            }
            bmp.UnlockBits(src);
            this.obmp.UnlockBits(this.bmpData);
            ((IDisposable)this.pictureBox1.Image)?.Dispose();
            // libgdiplus does not paint a 24-bit image in a PictureBox, so a 32-bit copy is shown.
            this.pictureBox1.Image = new Bitmap(this.obmp);
            // Once a plot exists, the value button appears, and writeDetail redraws the overlay
            // with the frame and crosses.
            this.shown = true;
            this.valPosBtn.Visible = true;
            this.writeDetail();
        }

        private void pictureBox1_MouseEnter(object sender, EventArgs e)
        {
            this.startPoint1.X = 0;
            this.startPoint1.Y = 0;
            this.endPoint1.X = 0;
            this.endPoint1.Y = 0;
            this.startPoint2.X = 0;
            this.startPoint2.Y = 0;
            this.endPoint2.X = 0;
            this.endPoint2.Y = 0;
        }

        private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
        {
            // While the left button is held in modes 1 to 7, this redraws the preview from FirstP
            // to the pointer and publishes both ends through showParamInRect, so the main form's
            // display follows the drag.
            switch (this.m_Mode)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    if (!this.mousePress)
                        break;
                    if (this.curPoint.X != 0 || this.curPoint.Y != 0)
                        this.drawLineX(new Point(0, 0), new Point(0, 0));
                    this.curPoint = new Point(e.X, e.Y);
                    this.drawLineX(this.FirstP, this.curPoint);
                    this.showParamInRect(this.FirstP.X, this.FirstP.Y, this.curPoint.X, this.curPoint.Y, this.pv_cpx, this.pv_cpy, this.pv_cpz);
                    break;
            }
        }

        private void pictureBox1_MouseLeave(object sender, EventArgs e)
        {
            switch (this.m_Mode)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    // Leaving the control cancels the drag: MouseUp then finds mousePress false and
                    // applies no edit.
                    this.mousePress = false;
                    // curPoint returns to (0,0), so the next drag starts with no previous end.
                    if (this.curPoint.X != 0 || this.curPoint.Y != 0)
                    {
                        this.drawLineX(new Point(0, 0), new Point(0, 0));
                        this.curPoint.X = 0;
                        this.curPoint.Y = 0;
                    }
                    break;
            }
        }

        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            switch (this.m_Mode)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    // Only the left button drags; a right press opens the menu.
                    if (e.Button != MouseButtons.Left)
                        break;
                    this.mousePress = true;
                    this.FirstP = new Point(e.X, e.Y);
                    break;
            }
        }

        private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
        {
            switch (this.m_Mode)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    // A release outside the view ends the drag as leaving it does, so no edit is
                    // applied.
                    if (!this.pictureBox1.ClientRectangle.Contains(e.Location))
                        this.pictureBox1_MouseLeave(sender, e);
                    if (!this.mousePress)
                        break;
                    this.mousePress = false;
                    if (this.curPoint.X != 0 || this.curPoint.Y != 0)
                        this.drawLineX(new Point(0, 0), new Point(0, 0));
                    // The final preview and showParamInRect must come before callVvd, because
                    // callVvd reads the points back from the display parameters, not from FirstP
                    // or curPoint.
                    this.curPoint = new Point(e.X, e.Y);
                    this.drawLineX(this.FirstP, this.curPoint);
                    this.showParamInRect(this.FirstP.X, this.FirstP.Y, this.curPoint.X, this.curPoint.Y, this.pv_cpx, this.pv_cpy, this.pv_cpz);
                    this.callVvd(this.m_Mode);
                    // fOutImage receives the mode number as text, and its result goes to
                    // setfNameToIdx. Only the drag path does this; menu edits applied at once skip
                    // it.
                    string fn = this.fOutImage(this.m_Mode.ToString());
                    this.setfNameToIdx(fn);
                    // Mode 0 makes further moves and clicks inert until another menu choice.
                    this.m_Mode = 0;
                    break;
            }
        }

        private unsafe void callVvd(int fc)
        {
            // pushBmp runs before the bitmap is fetched and locked, so it sees the pixels as they
            // were before this edit.
            Cursor.Current = Cursors.WaitCursor;
            this.pushBmp();
            Bitmap bitmap = this.getBmp(true);
            Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            byte* ptr = (byte*)bitmapData.Scan0.ToPointer();
            int stride = bitmapData.Stride;
            // The display values are converted back to pixels by getDispParamInRect, so the edit
            // uses whatever the display holds, whether typed or dragged.
            Point point1 = new Point((int)this.getDispParamInRect(0), (int)this.getDispParamInRect(1));
            Point point2 = new Point((int)this.getDispParamInRect(2), (int)this.getDispParamInRect(3));
            int endHeight = this.w_h - point2.Y;
            int startHeight = this.w_h - point1.Y;
            Point depths = new Point((int)((this.tl_of_bottom.Y + startHeight) * Module1.vvd_depthOfCube / this.w_h), (int)((this.tl_of_bottom.Y + endHeight) * Module1.vvd_depthOfCube / this.w_h));
            // Value depth of the drag end: point2.Y equal to tl_of_bottom.Y gives depthOfCube, and
            // point2.Y equal to tl_of_bottom.Y + w_h gives 0.
            int endDepth = (int)(Module1.vvd_depthOfCube - (point2.Y - this.tl_of_bottom.Y) * Module1.vvd_depthOfCube / this.w_h);
            this.pv_cpx = this.getDispParamInRect(4);
            this.pv_cpy = this.getDispParamInRect(5);
            this.pv_cpz = this.getDispParamInRect(6);
            // This must run before the mode-7 call, because for mode 7 drawLineX recomputes
            // pv_radius and pv_height from point2, and vvd_PlusMinusValuePartially then reads
            // them.
            this.drawLineX(point1, point2);
            // The first argument differs per mode. Mode 1 passes the two depths, modes 3 and 6
            // pass the distance from the top (depthOfCube − endDepth), and modes 4 and 5 pass
            // endDepth itself.
            if (fc == 1)
            {
                Module1.vvd_PlusMinusValue(0, 0, depths.X, depths.Y, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 3)
            {
                int fp1 = (int)(Module1.vvd_depthOfCube - endDepth);
                Module1.vvd_PlusMinusValue(5, fp1, 0, 0, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 4)
            {
                Module1.vvd_PlusMinusValue(6, endDepth, 0, 0, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 5)
            {
                Module1.vvd_PlusMinusValue(7, endDepth, 0, 0, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 6)
            {
                int fp1 = (int)(Module1.vvd_depthOfCube - endDepth);
                Module1.vvd_PlusMinusValue(8, fp1, 0, 0, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 7)
                Module1.vvd_PlusMinusValuePartially(this.pv_cpx, this.pv_cpy, this.pv_cpz, this.pv_radius, this.pv_height, ptr, bitmapData.Width, bitmapData.Height, stride);
            // The bitmap is unlocked before the invalidate so that the main form repaints from the
            // edited pixels.
            bitmap.UnlockBits(bitmapData);
            this.doInvalidate(true);
            this.parentShow();
            Cursor.Current = Cursors.Default;
            this.pictureBox1.Cursor = Cursors.Default;
            // The pin is cleared here and in the other view after each edit, so mode 7 needs a new
            // pin before it can run again.
            this.posX_pinned = 0;
            this.posY_pinned = 0;
            this.clear_pos_pinned_dv();
        }

        private void changeValueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.getBmp(true) == null)
                return;
            this.pictureBox2Visible();
            // The high bit of GetKeyState means the Control key is held down, so a Control+click
            // chooses the pinned-part mode 7 in place of the plain value change.
            if ((Module1.GetKeyState((int)Keys.ControlKey) & 32768) != 0)
            {
                // Mode 7 works around the pin, so it is not chosen while no colour is pinned.
                if (this.posX_pinned == 0 && this.posY_pinned == 0)
                    return;
                this.m_Mode = 7;
                this.pictureBox1.Cursor = Cursors.Cross;
                // When useDispParam returns false, m_Mode stays set and the cross cursor remains;
                // the edit then waits for a drag to finish in pictureBox1_MouseUp.
                if (!this.useDispParam())
                    return;
                this.callVvd(this.m_Mode);
                this.m_Mode = 0;
            }
            else
            {
                this.m_Mode = 1;
                this.pictureBox1.Cursor = Cursors.Cross;
                if (!this.useDispParam())
                    return;
                this.callVvd(this.m_Mode);
                this.m_Mode = 0;
            }
        }

        /// <summary>
        /// Follows the same steps as the value change with mode 6: with no bitmap nothing happens,
        /// otherwise it runs at once or waits for a drag. The next three handlers differ only in
        /// mode: 5, 3 and 4.
        /// </summary>
        private void extendTopPartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.getBmp(true) == null)
                return;
            this.pictureBox2Visible();
            this.pictureBox1.Cursor = Cursors.Cross;
            this.m_Mode = 6;
            if (!this.useDispParam())
                return;
            this.callVvd(this.m_Mode);
            this.m_Mode = 0;
        }

        private void extendBottomPartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.getBmp(true) == null)
                return;
            this.pictureBox2Visible();
            this.m_Mode = 5;
            this.pictureBox1.Cursor = Cursors.Cross;
            if (!this.useDispParam())
                return;
            this.callVvd(this.m_Mode);
            this.m_Mode = 0;
        }

        private void reduceTopPartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.getBmp(true) == null)
                return;
            this.pictureBox2Visible();
            this.m_Mode = 3;
            this.pictureBox1.Cursor = Cursors.Cross;
            if (!this.useDispParam())
                return;
            this.callVvd(this.m_Mode);
            this.m_Mode = 0;
        }

        private void reduceBottomPartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.getBmp(true) == null)
                return;
            this.pictureBox2Visible();
            this.m_Mode = 4;
            this.pictureBox1.Cursor = Cursors.Cross;
            if (!this.useDispParam())
                return;
            this.callVvd(this.m_Mode);
            this.m_Mode = 0;
        }

        private void updownPinnedPartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.getBmp(true) == null || (this.posX_pinned == 0 && this.posY_pinned == 0))
                return;
            this.pictureBox2Visible();
            this.m_Mode = 7;
            this.pictureBox1.Cursor = Cursors.Cross;
            if (!this.useDispParam())
                return;
            this.callVvd(this.m_Mode);
            this.m_Mode = 0;
        }

        private void drawFrame(Graphics g)
        {
            // Draws the frame square of side 2 * radius at tl_of_bottom, a 10-pixel diagonal cross
            // at the current colour, and an upright cross at the pinned colour.
            var diam = this.radius * 2;
            g.DrawRectangle(this.frameWorkPen, this.tl_of_bottom.X, this.tl_of_bottom.Y, diam, diam);
            if (this.posX != 0 || this.posY != 0)
            {
                g.DrawLine(this.frameWorkPen, this.posX - 5, this.posY - 5, this.posX + 5, this.posY + 5);
                g.DrawLine(this.frameWorkPen, this.posX + 5, this.posY - 5, this.posX - 5, this.posY + 5);
            }
            if (this.posX_pinned == 0 && this.posY_pinned == 0)
                return;
            g.DrawLine(this.frameWorkPen, this.posX_pinned - 5, this.posY_pinned, this.posX_pinned + 5, this.posY_pinned);
            g.DrawLine(this.frameWorkPen, this.posX_pinned, this.posY_pinned - 5, this.posX_pinned, this.posY_pinned + 5);
        }

        public void drawLineX(Point startP, Point endP)
        {
            // Four zero coordinates draw nothing.
            if (startP.X == 0 && startP.Y == 0 && endP.X == 0 && endP.Y == 0)
                return;
            // Refresh repaints pictureBox2 from its Image, which writeDetail keeps as just the
            // frame, wiping the previous preview. The lines below go straight to the screen and
            // are not stored, so the next refresh removes them.
            this.pictureBox2.Refresh();
            Graphics g = this.pictureBox2.CreateGraphics();
            switch (this.m_Mode)
            {
                default:
                    // The arrow runs down the frame's right edge between the two y values. Guides
                    // mark the end row and the midpoints above and below it. With tl_of_bottom.Y
                    // 9, w_h 162 and end 89, endFromTop is 80 and the guides sit at 49, 89 and 9 +
                    // 80 + 41 = 130.
                    g.DrawLine(this.arrowPen, this.radius * 2 + this.tl_of_bottom.X, startP.Y, this.radius * 2 + this.tl_of_bottom.X, endP.Y);
                    int endFromTop = endP.Y - this.tl_of_bottom.Y;
                    int y = endFromTop / 2;
                    g.DrawLine(this.guidePen, this.tl_of_bottom.X, this.tl_of_bottom.Y + y, this.radius * 2 + this.tl_of_bottom.X, this.tl_of_bottom.Y + y);
                    g.DrawLine(this.guidePen, this.tl_of_bottom.X, endP.Y, this.radius * 2 + this.tl_of_bottom.X, endP.Y);
                    g.DrawLine(this.guidePen, this.tl_of_bottom.X, (this.w_h - endFromTop) / 2 + (endFromTop + this.tl_of_bottom.Y), this.radius * 2 + this.tl_of_bottom.X, (this.w_h - endFromTop) / 2 + (endFromTop + this.tl_of_bottom.Y));
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                    g.DrawLine(this.guidePen, this.tl_of_bottom.X, endP.Y, this.radius * 2 + this.tl_of_bottom.X, endP.Y);
                    // Called with the end row's value depth, using the same formula as endDepth in
                    // callVvd.
                    Module1.vvd_getPercentAtZ((int)(Module1.vvd_depthOfCube - (endP.Y - this.tl_of_bottom.Y) * Module1.vvd_depthOfCube / this.w_h));
                    switch (this.m_Mode)
                    {
                        // The arrow runs from the top to the end for mode 3, from the bottom to
                        // the end for mode 4, from the end to the bottom for mode 5, and from the
                        // end to the top for mode 6.
                        case 3:
                            g.DrawLine(this.arrowPen, this.radius * 2 + this.tl_of_bottom.X, this.tl_of_bottom.Y, this.radius * 2 + this.tl_of_bottom.X, endP.Y);
                            break;
                        case 4:
                            g.DrawLine(this.arrowPen, this.radius * 2 + this.tl_of_bottom.X, this.tl_of_bottom.Y + this.w_h, this.radius * 2 + this.tl_of_bottom.X, endP.Y);
                            break;
                        case 5:
                            g.DrawLine(this.arrowPen, this.radius * 2 + this.tl_of_bottom.X, endP.Y, this.radius * 2 + this.tl_of_bottom.X, this.tl_of_bottom.Y + this.w_h);
                            break;
                        case 6:
                            g.DrawLine(this.arrowPen, this.radius * 2 + this.tl_of_bottom.X, endP.Y, this.radius * 2 + this.tl_of_bottom.X, this.tl_of_bottom.Y);
                            break;
                    }
                    break;
                case 7:
                    int left;
                    int right;
                    // The pinned x is the axis; the drag end is mirrored across it, so left is
                    // always the left edge and right the right edge of a symmetric span.
                    if (endP.X > this.posX_pinned)
                    {
                        // With the pin at x 90 and the end at 110, left is 180 − 110 = 70 and
                        // right is 110, so the span is 40 and halfSpan is 20.
                        left = (this.posX_pinned << 1) - endP.X;
                        right = endP.X;
                    }
                    else
                    {
                        left = endP.X;
                        right = (this.posX_pinned << 1) - endP.X;
                    }
                    // The guides form a tent: flat along the pinned row to left, up to the apex at
                    // the pinned x and end row, down to right, then flat to the frame's right
                    // edge.
                    g.DrawLine(this.guidePen, this.tl_of_bottom.X, this.posY_pinned, left, this.posY_pinned);
                    g.DrawLine(this.guidePen, left, this.posY_pinned, this.posX_pinned, endP.Y);
                    g.DrawLine(this.guidePen, this.posX_pinned, endP.Y, right, this.posY_pinned);
                    g.DrawLine(this.guidePen, right, this.posY_pinned, this.tl_of_bottom.X + this.w_h, this.posY_pinned);
                    int halfSpan = (right - left) / 2;
                    this.drawCircleBySideView(halfSpan);
                    // halfSpan is scaled from pixels to RR units, the reverse of drawCylinder's x
                    // mapping. pv_height is positive when the end is above the pin: pin 100 and
                    // end 60 with w_h 162 give 40 * depthOfCube / 162.
                    this.pv_radius = halfSpan * Module1.vvd_RR / this.radius;
                    this.pv_height = (this.posY_pinned - endP.Y) * Module1.vvd_depthOfCube / this.w_h;
                    break;
            }
            // The frame and crosses are drawn last, on top of the guides.
            this.drawFrame(g);
            if (g == null)
                return;
            ((IDisposable)g).Dispose();
        }

        private void writeDetail()
        {
            // new Bitmap(w, h) is 32-bit ARGB and starts fully transparent, so only the frame and
            // crosses cover pictureBox1's plot.
            Bitmap image = new Bitmap(this.pictureBox2.Width, this.pictureBox2.Height);
            Graphics graphics = Graphics.FromImage((Image)image);
            this.drawFrame(graphics);
            ((IDisposable)this.pictureBox2.Image)?.Dispose();
            this.pictureBox2.Image = (Image)image;
            if (graphics == null)
                return;
            ((IDisposable)graphics).Dispose();
        }

        public void setPosOnCylinder(Color clr)
        {
            // Uses the same mapping as drawCylinder, so the cross lands where pixels of that
            // colour were plotted. writeDetail stores the cross in the overlay Image, so it
            // survives drawLineX's refreshes.
            Module1.vvd_RGBTopInCircle(clr.R, clr.G, clr.B);
            int x = (int)(this.radius * Module1.vvd_PointInCylinder_x / Module1.vvd_RR);
            this.posX = this.w_h / 2 + (x + this.tl_of_bottom.X);
            this.posY = (int)(this.tl_of_bottom.Y + this.w_h - this.w_h * Module1.vvd_PointInCylinder_z / Module1.vvd_depthOfCube);
            this.writeDetail();
            this.ppv_cpx = Module1.vvd_PointInCylinder_x;
            this.ppv_cpy = Module1.vvd_PointInCylinder_y;
            this.ppv_cpz = Module1.vvd_PointInCylinder_z;
        }

        public void pinPosOnCylinder()
        {
            // Meaningful only after setPosOnCylinder. The pixel and cylinder coordinates of that
            // colour become the pin used by mode 7.
            this.posX_pinned = this.posX;
            this.posY_pinned = this.posY;
            this.pv_cpx = this.ppv_cpx;
            this.pv_cpy = this.ppv_cpy;
            this.pv_cpz = this.ppv_cpz;
        }

        public void showParamInRect(double p1, double p2, double p3, double p4, double p5, double p6, double p7)
        {
            // This is the inverse of getDispParamInRect for x and depth, and p5 to p7 pass through
            // unchanged. With tl_of_bottom.X 4 and w_h 162, p1 = 85 gives 85 − 4 − 81 = 0, the
            // centre. p2 = 9 gives depthOfCube, and p2 = 171 gives 0.
            double x1 = p1 - this.tl_of_bottom.X - this.w_h / 2;
            double z1 = (this.w_h - (p2 - this.tl_of_bottom.Y)) * Module1.vvd_depthOfCube / this.w_h;
            double x2 = p3 - this.tl_of_bottom.X - this.w_h / 2;
            double z2 = (this.w_h - (p4 - this.tl_of_bottom.Y)) * Module1.vvd_depthOfCube / this.w_h;
            this.showParam(x1, z1, x2, z2, p5, p6, p7);
        }

        public double getDispParamInRect(int pos)
        {
            // Positions 0 and 2 are x offsets and 1 and 3 are depths, each turned into pixels.
            // Positions 4 to 6 come back unchanged, and any other position gives 0. An x of 0
            // gives 4 + 81 = 85, and a depth of depthOfCube / 2 gives 9 + 81 = 90.
            double value = this.getDispParam(pos);
            if (pos == 0 || pos == 2)
                return this.tl_of_bottom.X + value + this.w_h / 2;
            if (pos == 1 || pos == 3)
            {
                double h = this.w_h;
                return this.tl_of_bottom.Y + (h - h * value / Module1.vvd_depthOfCube);
            }
            if (pos == 4 || pos == 5 || pos == 6)
                return value;
            return 0.0;
        }

        public void clear_pos_pinned()
        {
            this.posX_pinned = 0;
            this.posY_pinned = 0;
        }

        private void valPosBtn_MouseDown(object sender, MouseEventArgs e)
        {
            this.valPosAct = true;
        }

        private void valPosBtn_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the button ends its drag without notifying the main form, unlike a release.
            if (!this.valPosAct)
                return;
            this.valPosAct = false;
        }

        private void valPosBtn_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.valPosAct)
                return;
            // The pointer's y is taken in pictureBox2 coordinates. Moves outside 0 to height − 2
            // button heights are ignored, not clamped, which gives 0 to 162 for a 180-pixel box
            // and a 9-pixel button.
            int y = this.pictureBox2.PointToClient(Cursor.Position).Y;
            if (y < 0)
                return;
            if (y > this.pictureBox2.Size.Height - this.valPosBtn.Size.Height * 2)
                return;
            this.valPosBtn.Location = new Point(this.valPosBtn.Location.X, y);
        }

        private void valPosBtn_MouseUp(object sender, MouseEventArgs e)
        {
            if (!this.valPosAct)
                return;
            // Only a release on the button tells the main form to read the new position.
            this.parentShow();
            this.valPosAct = false;
        }

        public int getValPos()
        {
            this.height = this.pictureBox1.Size.Height;
            this.tl_of_bottom.Y = this.height / 10 / 2;
            // Maps the button's bottom edge linearly onto 255 down to 0. For a 180-pixel box and a
            // 9-pixel button the divisor is 171: Y = 162 gives 255 − 171 * 255 / 171 = 0, and Y =
            // 81 gives 255 − 22950 / 171 = 255 − 134 = 121.
            if (0 <= this.valPosBtn.Location.Y && this.valPosBtn.Size.Height + this.valPosBtn.Location.Y < this.tl_of_bottom.Y)
                return byte.MaxValue;
            int scaledBottom = (this.valPosBtn.Location.Y + this.valPosBtn.Size.Height) * byte.MaxValue;
            return byte.MaxValue - scaledBottom / (this.pictureBox2.Size.Height - this.valPosBtn.Size.Height);
        }

        private void SideView_SizeChanged(object sender, EventArgs e)
        {
            this.width = this.pictureBox1.Size.Width;
            // Each resize puts the button back at the top right, which resets the value getValPos
            // reports.
            this.valPosBtn.Location = new Point(this.width - this.valPosBtn.Size.Width, 0);
        }
    }
}
