using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PhotoVvd
{
	public class DownView : UserControl
	{
		private PictureBox pictureBox1;

		private ContextMenuStrip contextMenuStrip1;

		private ToolStripMenuItem whiteBalanceToolStripMenuItem;

		private PictureBox pictureBox2;

		private ToolTip toolTip1;

		private ToolStripMenuItem 色相ToolStripMenuItem;

		private ToolStripMenuItem 色相移動ToolStripMenuItem;

		private ToolStripMenuItem 色相回転ToolStripMenuItem;

		private ToolStripMenuItem 色相部分回転ToolStripMenuItem1;

		private ToolStripMenuItem 色相分割ToolStripMenuItem;

		private ToolStripMenuItem 彩度ToolStripMenuItem;

		private ToolStripMenuItem 彩度伸縮ToolStripMenuItem;

		private ToolStripMenuItem 彩度部分伸縮ToolStripMenuItem;

		private ToolStripMenuItem 彩度心縁伸縮ToolStripMenuItem;

		private ToolStripMenuItem 辺縁伸長ToolStripMenuItem1;

		private ToolStripMenuItem 中心伸長ToolStripMenuItem1;

		private ToolStripMenuItem 辺縁圧縮ToolStripMenuItem1;

		private ToolStripMenuItem 中心圧縮ToolStripMenuItem1;

		private IContainer components;

		public bool shown;

		public int radius;

		public Point center_of_top;

		public Bitmap obmp;

		public Rectangle rect;

		public IntPtr ptr;

		public unsafe byte* data;

		public int Stride;

		public System.Drawing.Imaging.BitmapData bmpData;

		public int m_Mode;

		public Point startPoint1;

		public Point endPoint1;

		public Point startPoint2;

		public Point endPoint2;

		public bool whiteBack;

		public int posX;

		public int posY;

		public int posX_pinned;

		public int posY_pinned;

		public Point curPoint;

		public Point valPoint;

		public bool mousePress;

		public double desi_x;

		public double desi_y;

		public double desi_x0;

		public double desi_y0;

		public double blen;

		public double len;

		public double rat;

		public Point FirstP;

		public Point vP;

		public double start_angle;

		public double sweep_angle;

		public Pen frameWorkPen;

		public Pen guidePen;

		public Pen arrowPen;

		public Point endOnStartLine;

		public Point startPtoCenter;

		public Point endPtoCenter;

		public DownView()
		{
			bool done = false;
			try
			{
				InitializeComponent();
				whiteBalanceToolStripMenuItem.Text = getMsg("msgWhiteBalance");
				彩度伸縮ToolStripMenuItem.Text = getMsg("downHueResize");
				彩度部分伸縮ToolStripMenuItem.Text = getMsg("downHueResizePart");
				色相回転ToolStripMenuItem.Text = getMsg("downHueRotate");
				色相分割ToolStripMenuItem.Text = getMsg("downHueSplit");
				辺縁伸長ToolStripMenuItem1.Text = getMsg("downEdgeExtend");
				中心伸長ToolStripMenuItem1.Text = getMsg("downCeterExtend");
				辺縁圧縮ToolStripMenuItem1.Text = getMsg("downEdgeCompress");
				中心圧縮ToolStripMenuItem1.Text = getMsg("downCenterCompress");
				toolTip1.SetToolTip(pictureBox2, getMsg("downRightClick"));
				色相部分回転ToolStripMenuItem1.Text = getMsg("downHuePartialRotate");
				色相移動ToolStripMenuItem.Text = getMsg("downHueMove");
				Controls.Remove(pictureBox2);
				pictureBox1.Controls.Add(pictureBox2);
				pictureBox2.SetBounds(0, 0, pictureBox1.Width, pictureBox1.Height);
				posX_pinned = 0;
				posY_pinned = 0;
				shown = false;
				done = true;
			}
			finally
			{
				if (!done)
				{
					base.Dispose(true);
				}
			}
		}

		private void disposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.whiteBalanceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.色相ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.色相移動ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.色相回転ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.色相部分回転ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.色相分割ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.彩度ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.彩度伸縮ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.彩度部分伸縮ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.彩度心縁伸縮ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.辺縁伸長ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.中心伸長ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.辺縁圧縮ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.中心圧縮ToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox1
			// 
			this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox1.ContextMenuStrip = this.contextMenuStrip1;
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(180, 180);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			this.pictureBox1.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
			this.pictureBox1.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
			this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.whiteBalanceToolStripMenuItem,
            this.色相ToolStripMenuItem,
            this.彩度ToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(171, 70);
			// 
			// whiteBalanceToolStripMenuItem
			// 
			this.whiteBalanceToolStripMenuItem.Name = "whiteBalanceToolStripMenuItem";
			this.whiteBalanceToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.whiteBalanceToolStripMenuItem.Text = "ホワイトバランス";
			this.whiteBalanceToolStripMenuItem.Click += new System.EventHandler(this.whiteBalanceToolStripMenuItem_Click);
			// 
			// 色相ToolStripMenuItem
			// 
			this.色相ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.色相移動ToolStripMenuItem,
            this.色相回転ToolStripMenuItem,
            this.色相部分回転ToolStripMenuItem1,
            this.色相分割ToolStripMenuItem});
			this.色相ToolStripMenuItem.Name = "色相ToolStripMenuItem";
			this.色相ToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.色相ToolStripMenuItem.Text = "色相";
			// 
			// 色相移動ToolStripMenuItem
			// 
			this.色相移動ToolStripMenuItem.Name = "色相移動ToolStripMenuItem";
			this.色相移動ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.色相移動ToolStripMenuItem.Text = "色相移動";
			this.色相移動ToolStripMenuItem.Click += new System.EventHandler(this.移動ToolStripMenuItem_Click);
			// 
			// 色相回転ToolStripMenuItem
			// 
			this.色相回転ToolStripMenuItem.Name = "色相回転ToolStripMenuItem";
			this.色相回転ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.色相回転ToolStripMenuItem.Text = "色相回転";
			this.色相回転ToolStripMenuItem.Click += new System.EventHandler(this.rotateHueToolStripMenuItem_Click);
			// 
			// 色相部分回転ToolStripMenuItem1
			// 
			this.色相部分回転ToolStripMenuItem1.Name = "色相部分回転ToolStripMenuItem1";
			this.色相部分回転ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.色相部分回転ToolStripMenuItem1.Text = "色相部分回転";
			this.色相部分回転ToolStripMenuItem1.Click += new System.EventHandler(this.色相部分回転ToolStripMenuItem_Click);
			// 
			// 色相分割ToolStripMenuItem
			// 
			this.色相分割ToolStripMenuItem.Name = "色相分割ToolStripMenuItem";
			this.色相分割ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.色相分割ToolStripMenuItem.Text = "色相分割";
			this.色相分割ToolStripMenuItem.Click += new System.EventHandler(this.splitHueToolStripMenuItem_Click);
			// 
			// 彩度ToolStripMenuItem
			// 
			this.彩度ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.彩度伸縮ToolStripMenuItem,
            this.彩度部分伸縮ToolStripMenuItem,
            this.彩度心縁伸縮ToolStripMenuItem});
			this.彩度ToolStripMenuItem.Name = "彩度ToolStripMenuItem";
			this.彩度ToolStripMenuItem.Size = new System.Drawing.Size(170, 22);
			this.彩度ToolStripMenuItem.Text = "彩度";
			// 
			// 彩度伸縮ToolStripMenuItem
			// 
			this.彩度伸縮ToolStripMenuItem.Name = "彩度伸縮ToolStripMenuItem";
			this.彩度伸縮ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.彩度伸縮ToolStripMenuItem.Text = "彩度伸縮";
			this.彩度伸縮ToolStripMenuItem.Click += new System.EventHandler(this.resizeSatulationToolStripMenuItem_Click);
			// 
			// 彩度部分伸縮ToolStripMenuItem
			// 
			this.彩度部分伸縮ToolStripMenuItem.Name = "彩度部分伸縮ToolStripMenuItem";
			this.彩度部分伸縮ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.彩度部分伸縮ToolStripMenuItem.Text = "彩度部分伸縮";
			this.彩度部分伸縮ToolStripMenuItem.Click += new System.EventHandler(this.changeSatulationPartiallyToolStripMenuItem_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.BackColor = System.Drawing.Color.Transparent;
			this.pictureBox2.Location = new System.Drawing.Point(0, 0);
			this.pictureBox2.Margin = new System.Windows.Forms.Padding(0);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(180, 180);
			this.pictureBox2.TabIndex = 1;
			this.pictureBox2.TabStop = false;
			this.toolTip1.SetToolTip(this.pictureBox2, "右クリックでコマンドメニューが表示されます");
			this.pictureBox2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseDown);
			this.pictureBox2.MouseEnter += new System.EventHandler(this.pictureBox1_MouseEnter);
			this.pictureBox2.MouseLeave += new System.EventHandler(this.pictureBox1_MouseLeave);
			this.pictureBox2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseMove);
			this.pictureBox2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.pictureBox1_MouseUp);
			// 
			// 彩度心縁伸縮ToolStripMenuItem
			// 
			this.彩度心縁伸縮ToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.辺縁伸長ToolStripMenuItem1,
            this.中心伸長ToolStripMenuItem1,
            this.辺縁圧縮ToolStripMenuItem1,
            this.中心圧縮ToolStripMenuItem1});
			this.彩度心縁伸縮ToolStripMenuItem.Name = "彩度心縁伸縮ToolStripMenuItem";
			this.彩度心縁伸縮ToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.彩度心縁伸縮ToolStripMenuItem.Text = "彩度心縁伸縮";
			// 
			// 辺縁伸長ToolStripMenuItem1
			// 
			this.辺縁伸長ToolStripMenuItem1.Name = "辺縁伸長ToolStripMenuItem1";
			this.辺縁伸長ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.辺縁伸長ToolStripMenuItem1.Text = "辺縁伸長";
			this.辺縁伸長ToolStripMenuItem1.Click += new System.EventHandler(this.edgeExtendToolStripMenuItem_Click);
			// 
			// 中心伸長ToolStripMenuItem1
			// 
			this.中心伸長ToolStripMenuItem1.Name = "中心伸長ToolStripMenuItem1";
			this.中心伸長ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.中心伸長ToolStripMenuItem1.Text = "中心伸長";
			this.中心伸長ToolStripMenuItem1.Click += new System.EventHandler(this.centerExtendToolStripMenuItem_Click);
			// 
			// 辺縁圧縮ToolStripMenuItem1
			// 
			this.辺縁圧縮ToolStripMenuItem1.Name = "辺縁圧縮ToolStripMenuItem1";
			this.辺縁圧縮ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.辺縁圧縮ToolStripMenuItem1.Text = "辺縁圧縮";
			this.辺縁圧縮ToolStripMenuItem1.Click += new System.EventHandler(this.edgeCompressToolStripMenuItem_Click);
			// 
			// 中心圧縮ToolStripMenuItem1
			// 
			this.中心圧縮ToolStripMenuItem1.Name = "中心圧縮ToolStripMenuItem1";
			this.中心圧縮ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.中心圧縮ToolStripMenuItem1.Text = "中心圧縮";
			this.中心圧縮ToolStripMenuItem1.Click += new System.EventHandler(this.centerCompressToolStripMenuItem_Click);
			// 
			// DownView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.pictureBox1);
            this.Name = "DownView";
			this.Size = new System.Drawing.Size(180, 180);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.ResumeLayout(false);

		}

		public Bitmap getBmp(bool part)
		{
			return ((MyForm)Application.OpenForms["MyForm"]).getBmp(part);
		}

		public void doInvalidate(bool part)
		{
			((MyForm)Application.OpenForms["MyForm"]).doInvalidate(part);
		}

		public void doReset()
		{
			((MyForm)Application.OpenForms["MyForm"]).resetDisp();
		}

		public void parentShow()
		{
			((MyForm)Application.OpenForms["MyForm"]).cp2.showUp(false);
		}

		public string fOutImage(string fcc)
		{
			return ((MyForm)Application.OpenForms["MyForm"]).fOutImage(fcc);
		}

		public void setfNameToIdx(string fn)
		{
			((MyForm)Application.OpenForms["MyForm"]).setfNameToIdx(fn);
		}

		public void showParam(double p1, double p2, double p3, double p4, double p5, double p6, double p7)
		{
			((MyForm)Application.OpenForms["MyForm"]).cp2.showParam(p1, p2, p3, p4, p5, p6, p7);
		}

		public double getDispParam(int pos)
		{
			return ((MyForm)Application.OpenForms["MyForm"]).cp2.getDispParam(pos);
		}

		public bool useDispParam()
		{
			return ((MyForm)Application.OpenForms["MyForm"]).cp2.useDispParam();
		}

		public void pushBmp()
		{
			((MyForm)Application.OpenForms["MyForm"]).single.pushBmp();
		}

		public void pictureBox2Visible()
		{
			((MyForm)Application.OpenForms["MyForm"]).single.pictureBox2Visible();
		}

		public string getMsg(string key)
		{
			return ((MyForm)Application.OpenForms["MyForm"]).msgs.getMsg(key);
		}

		public void clear_pos_pinned_sv()
		{
			((MyForm)Application.OpenForms["MyForm"]).cp2.sv.clear_pos_pinned();
		}

		public int getValPos()
		{
			return ((MyForm)Application.OpenForms["MyForm"]).cp2.sv.getValPos();
		}

		public void clear()
		{
			pictureBox1.Image = null;
			pictureBox1.Invalidate();
			pictureBox2.Image = null;
			pictureBox2.Invalidate();
			posX_pinned = 0;
			posY_pinned = 0;
		}

		// 画像の画素のうち輝度が getValPos() 以下のものを、色相と彩度の位置に描く
		public unsafe void drawCylinder(Bitmap bmp)
		{
			int w = pictureBox1.Width;
			int h = pictureBox1.Height;
			radius = Math.Min(w, h) / 2 - 2;
			center_of_top = new Point(w / 2, h / 2);
			if (frameWorkPen == null)
			{
				frameWorkPen = new Pen(Color.Gray, 1f);
				guidePen = new Pen(Color.Yellow, 1f);
				arrowPen = new Pen(Color.Red, 2f);
				arrowPen.EndCap = System.Drawing.Drawing2D.LineCap.ArrowAnchor;
			}
			obmp = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			rect = new Rectangle(0, 0, w, h);
			bmpData = obmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, obmp.PixelFormat);
			ptr = bmpData.Scan0;
			data = (byte*)ptr.ToPointer();
			Stride = bmpData.Stride;
			int valPos = getValPos();
			double armlen = 0.0;
			System.Drawing.Imaging.BitmapData src = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			for (int j = 0; j < src.Height; j++)
			{
				byte* p = (byte*)src.Scan0.ToPointer() + j * src.Stride;
				for (int i = 0; i < src.Width; i++, p += 3)
				{
					if (p[0] + p[1] + p[2] > valPos * 3)
					{
						continue;
					}
					Module1.vvd_RGBTopInCircle(p[2], p[1], p[0]);
					double x = Module1.vvd_PointInCylinder_x;
					double y = Module1.vvd_PointInCylinder_y;
					armlen = Math.Max(armlen, Math.Sqrt(x * x + y * y));
					setRGBtoView(Module1.vvd_RR, (int)x, -(int)y, p[2], p[1], p[0]);
				}
			}
			bmp.UnlockBits(src);
			obmp.UnlockBits(bmpData);
			Module1.vvd_armlen = (int)armlen;
			IDisposable old = pictureBox1.Image;
			// libgdiplus does not paint a 24-bit image in a PictureBox, so a 32-bit copy is shown.
			pictureBox1.Image = new Bitmap(obmp);
			if (old != null)
			{
				old.Dispose();
			}
			shown = true;
			writeDetail();
		}

		private unsafe void setRGBtoView(double r, int x, int y, int R, int G, int B)
		{
			int px = (int)(center_of_top.X + radius * x / r);
			int py = (int)(center_of_top.Y + radius * y / r);
			byte* p = data + py * Stride + px * 3;
			p[0] = (byte)B;
			p[1] = (byte)G;
			p[2] = (byte)R;
		}

		private unsafe void callVvd(int fc)
		{
			pushBmp();
			Bitmap bitmap = getBmp(true);
			Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, 
                System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
			byte* ptr = (byte*)bitmapData.Scan0.ToPointer();
			int stride = bitmapData.Stride;
            Point endP = new Point((int)getDispParamInRect(2), (int)getDispParamInRect(3));
            Point startP = new Point((int)getDispParamInRect(0), (int)getDispParamInRect(1));
            blen = Math.Sqrt(Math.Pow(startP.X - center_of_top.X, 2) + Math.Pow(startP.Y - center_of_top.Y, 2));
            drawLineX(startP, endP);
            if (fc == 1)
            {
                Module1.vvd_Rotate_Hue(0.0, sweep_angle, 0.0, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 2)
            {
                Module1.vvd_PlusMinusSatulation_Partial(desi_x, -desi_y, rat, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 3)
            {
                Module1.vvd_SplitSatulation(desi_x, -desi_y, (Math.PI - Math.PI / rat) * -0.5, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 4)
            {
                Module1.vvd_PlusMinusSatulationX(vP.X, vP.Y, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 5)
            {
                Module1.vvd_Funcs(87, ptr, bitmapData.Width, bitmapData.Height, stride, 512);
            }
            else if (fc == 6)
            {
                Module1.vvd_contrastSatulation(1, len / radius, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 7)
            {
                Module1.vvd_contrastSatulation(2, len / radius, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 8)
            {
                Module1.vvd_contrastSatulation(3, len / radius, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 9)
            {
                Module1.vvd_contrastSatulation(4, len / radius, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 10)
            {
                Module1.vvd_Rotate_Hue(start_angle, sweep_angle, Math.PI / 3.0, ptr, bitmapData.Width, bitmapData.Height, stride);
            }
            else if (fc == 11)
            {
                Module1.vvd_totalMove(ptr, bitmapData.Width, bitmapData.Height, stride,
                    endPtoCenter.X - startPtoCenter.X, startPtoCenter.Y - endPtoCenter.Y);
            }
          bitmap.UnlockBits(bitmapData);
			posX_pinned = 0;
			posY_pinned = 0;
			clear_pos_pinned_sv();
		}

		private void doWithParam(int mode)
		{
			Cursor.Current = Cursors.WaitCursor;
			callVvd(mode);
			doInvalidate(true);
			parentShow();
			Cursor.Current = Cursors.Default;
			pictureBox1.Cursor = Cursors.Default;
		}

		public double getDispParamInRect(int pos)
		{
			double num = getDispParam(pos);
			if (pos == 0)
			{
				return center_of_top.X + radius * num;
			}
			if (pos == 1)
			{
				return center_of_top.Y - radius * num;
			}
			if (pos == 2)
			{
				return center_of_top.X + radius * num;
			}
			if (pos == 3)
			{
				return center_of_top.Y - radius * num;
			}
			if (pos == 4)
			{
				return num;
			}
			if (pos == 5)
			{
				return num;
			}
			if (pos == 6)
			{
				return num;
			}
			return 0;
		}

		private void whiteBalanceToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				Cursor.Current = Cursors.WaitCursor;
				callVvd(5);
				doInvalidate(true);
				parentShow();
				string value = fOutImage("5");
				setfNameToIdx(value);
				Cursor.Current = Cursors.Default;
				pictureBox1.Cursor = Cursors.Default;
			}
		}

		private void rotateHueToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				if ((Module1.GetKeyState((int)Keys.ControlKey) & 32768) != 0)
				{
					m_Mode = 10;
					pictureBox1.Cursor = Cursors.Cross;
					if (useDispParam())
					{
						doWithParam(m_Mode);
						m_Mode = 0;
					}
				}
				else
				{
					m_Mode = 1;
					pictureBox1.Cursor = Cursors.Cross;
					if (useDispParam())
					{
						doWithParam(m_Mode);
						m_Mode = 0;
					}
				}
			}
		}

		private void changeSatulationPartiallyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 2;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void splitHueToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 3;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void resizeSatulationToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 4;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void edgeExtendToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 6;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void centerExtendToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 7;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void edgeCompressToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 8;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void centerCompressToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 9;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void rotateHuePartiallyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 10;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void pictureBox1_MouseEnter(object sender, EventArgs e)
		{
			startPoint1.X = 0;
			startPoint1.Y = 0;
			endPoint1.X = 0;
			endPoint1.Y = 0;
			startPoint2.X = 0;
			startPoint2.Y = 0;
			endPoint2.X = 0;
			endPoint2.Y = 0;
		}

		private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
		{
			if (m_Mode != 0 && e.Button == MouseButtons.Left)
			{
				mousePress = true;
				curPoint = new Point(e.X, e.Y);
				FirstP = curPoint;
				drawLineX(FirstP, curPoint);

                desi_x = curPoint.X - center_of_top.X;
				desi_x0 = desi_x;
				desi_y = curPoint.Y - center_of_top.Y;
				desi_y0 = desi_y;

                blen = Math.Sqrt(desi_x*desi_x + desi_y * desi_y);
				len = blen;
			}
		}

		private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
		{
			if (mousePress)
			{
				curPoint = new Point(e.X, e.Y);
				drawLineX(FirstP, curPoint);
			}
		}

		private void pictureBox1_MouseUp(object sender, MouseEventArgs e)
		{
			if (m_Mode != 0 && mousePress)
			{
				mousePress = false;
				Cursor.Current = Cursors.WaitCursor;
				if (curPoint.X != 0 || curPoint.Y != 0)
				{
					drawLineX(new Point(0, 0), new Point(0, 0));
					curPoint.X = 0;
					curPoint.Y = 0;
				}
				curPoint = new Point(e.X, e.Y);
				drawLineX(FirstP, curPoint);
				callVvd(m_Mode);
				doInvalidate(true);
				parentShow();
				string value = fOutImage(m_Mode.ToString());
				setfNameToIdx(value);
				Cursor.Current = Cursors.Default;
				pictureBox1.Cursor = Cursors.Default;
				m_Mode = 0;
			}
		}

		private void pictureBox1_MouseLeave(object sender, EventArgs e)
		{
			mousePress = false;
			if (curPoint.X != 0 || curPoint.Y != 0)
			{
				drawLineX(new Point(0, 0), new Point(0, 0));
				curPoint.X = 0;
				curPoint.Y = 0;
			}
		}

		public void drawCircleBySideView(int radius)
		{
			if (posX_pinned != 0 || posY_pinned != 0 || radius != 0)
			{
				Bitmap bitmap = new Bitmap(pictureBox2.Width, pictureBox2.Height);
				Graphics graphics = Graphics.FromImage(bitmap);
				Pen pen = new Pen(Color.Yellow, 1f);
				graphics.DrawEllipse(pen, posX_pinned - radius,
                    posY_pinned - radius, radius * 2, radius * 2);
				drawFrame(graphics);
				IDisposable disposable = pictureBox2.Image;
				if (disposable != null)
				{
					disposable.Dispose();
				}
				pictureBox2.Image = bitmap;
				if (graphics != null)
				{
					graphics.Dispose();
				}
				if (pen != null)
				{
					pen.Dispose();
				}
			}
		}

		public void drawLineX(Point startP, Point endP)
		{
			if (startP.X != 0 || startP.Y != 0 || endP.X != 0 || endP.Y != 0)
			{
                desi_x = endP.X - center_of_top.X;
                desi_y = endP.Y - center_of_top.Y;
                len = Math.Sqrt(desi_x * desi_x + desi_y * desi_y);
                rat = len / blen;
                vP.X = (int)(blen * Module1.vvd_depthOfCube / radius);
                vP.Y = (int)(len * Module1.vvd_depthOfCube / radius);
                pictureBox2.Refresh();
                Graphics graphics = pictureBox2.CreateGraphics();
                startPtoCenter = new Point(startP.X - center_of_top.X, startP.Y - center_of_top.Y);
                endPtoCenter = new Point(endP.X - center_of_top.X, endP.Y - center_of_top.Y);
                if (startPtoCenter.X == 0)
                {
                    startPtoCenter.X = 1;
                }
                endOnStartLine = new Point(endPtoCenter.X, endPtoCenter.X * startPtoCenter.Y / startPtoCenter.X);
                showParam(startPtoCenter.X / (double)radius,
                    -startPtoCenter.Y / (double)radius,
                    endPtoCenter.X / (double)radius,
                    -endPtoCenter.Y / (double)radius, 0, 0, 0);

                if (m_Mode == 1)
                {
                    comp2Vectors(startPtoCenter, endPtoCenter);
                    int startDeg = (int)(start_angle * 180.0 / Math.PI);
                    int sweepDeg = (int)(sweep_angle * 180.0 / Math.PI);
                    int diameter = radius * 2 + 2;
                    graphics.DrawArc(arrowPen, center_of_top.X - radius - 1,
                        center_of_top.Y - radius - 1, diameter, diameter, -startDeg, -sweepDeg);
                }
                else if (m_Mode == 2)
                {
                    endPtoCenter = endOnStartLine;
                    graphics.DrawLine(arrowPen, startP.X, startP.Y,
                        endPtoCenter.X + center_of_top.X, endPtoCenter.Y + center_of_top.Y);
                    float endLen = (float)Math.Sqrt(endPtoCenter.X * endPtoCenter.X + endPtoCenter.Y * endPtoCenter.Y);
                    float step = (float)((radius / (double)endLen - 1.0) / 5.0);
                    Point[] array = new Point[6]
					{
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0)
					};
                    double angle = 0.0;
                    int i = 0;
                    do
                    {
                        double cos = Math.Cos(angle);
                        int x = (int)(endPtoCenter.X * cos - endPtoCenter.Y * Math.Sin(angle));
                        int y = (int)(endPtoCenter.Y * cos + endPtoCenter.X * Math.Sin(angle));
                        double scale = i * (double)step + 1.0;
                        array[i] = new Point((int)(center_of_top.X + x * scale),
                            (int)(center_of_top.Y + y * scale));
                        angle += Math.PI * 2.0 / 20.0;
                        i++;
                    } while (i <= 5);
                    graphics.DrawLines(guidePen, array);
                    angle = 0.0;
                    int j = 0;
                    do
                    {
                        double cos = Math.Cos(angle);
                        int x = (int)(endPtoCenter.X * cos -
                                          endPtoCenter.Y * Math.Sin(angle));
                        int y = (int)(endPtoCenter.Y * cos +
                                          endPtoCenter.X * Math.Sin(angle));
                        double scale = j * (double)step + 1.0;
                        array[j] = new Point((int)(center_of_top.X + x * scale),
                                            (int)(center_of_top.Y + y * scale));
                        angle -= Math.PI * 2.0 / 20.0;
                        j++;
                    } while (j <= 5);
                    graphics.DrawLines(guidePen, array);
                }
                else if (m_Mode == 3)
                {
                    graphics.DrawLine(arrowPen, startP.X, startP.Y, endOnStartLine.X + center_of_top.X,
                                    endOnStartLine.Y + center_of_top.Y);
                    if (startP.X == endP.X && startP.Y == endP.Y)
                    {
                        graphics.DrawLine(guidePen, startP.X, startP.Y, center_of_top.X, center_of_top.Y);
                    }
                    else
                    {
                        double angle = Math.Atan2(startP.Y - center_of_top.Y, startP.X - center_of_top.X);
                        if (angle < 0.0)
                        {
                            angle = angle + Math.PI + Math.PI;
                        }

                        double spread = Math.PI - Math.PI / rat;
                        int diameter = radius * 2;
                        graphics.DrawPie(guidePen, center_of_top.X - radius, center_of_top.Y - radius,
                                 diameter, diameter, (int)((angle - spread * 0.5) * 180.0 / Math.PI),
                                 (int)(spread * 180.0 / Math.PI));
                    }
                }
                else if (m_Mode == 4)
                {
                    graphics.DrawLine(arrowPen, startP.X, startP.Y, endOnStartLine.X + center_of_top.X,
                                    endOnStartLine.Y + center_of_top.Y);
                    int endLen = (int)Math.Sqrt(endPtoCenter.X * endPtoCenter.X + endPtoCenter.Y * endPtoCenter.Y);
                    graphics.DrawEllipse(guidePen, center_of_top.X - endLen, center_of_top.Y - endLen, endLen * 2,
                                        endLen * 2);
                    graphics.DrawEllipse(guidePen, center_of_top.X - endLen / 2, center_of_top.Y - endLen / 2, endLen,
                                        endLen);
                    graphics.DrawEllipse(guidePen, center_of_top.X - (radius + endLen) / 2,
                                        center_of_top.Y - (radius + endLen) / 2, endLen + radius, endLen + radius);
                }
                else if (m_Mode == 6)
                {
                    int endLen = (int)Math.Sqrt(endPtoCenter.X * endPtoCenter.X + endPtoCenter.Y * endPtoCenter.Y);
                    Point rim = endLen == 0 ? Point.Empty : new Point(endPtoCenter.X * radius / endLen, endPtoCenter.Y * radius / endLen);
                    graphics.DrawLine(arrowPen, endP.X, endP.Y, center_of_top.X + rim.X,
                                    center_of_top.Y + rim.Y);
                    graphics.DrawEllipse(guidePen, center_of_top.X - endLen, center_of_top.Y - endLen, endLen * 2,
                                        endLen * 2);
                }
                else if (m_Mode == 7)
                {
                    graphics.DrawLine(arrowPen, endP.X, endP.Y, center_of_top.X, center_of_top.Y);
                    int endLen = (int)Math.Sqrt(endPtoCenter.X * endPtoCenter.X + endPtoCenter.Y * endPtoCenter.Y);
                    graphics.DrawEllipse(guidePen, center_of_top.X - endLen, center_of_top.Y - endLen, endLen * 2, endLen * 2);
                }
                else if (m_Mode == 8)
                {
                    int endLen = (int)Math.Sqrt(endPtoCenter.X * endPtoCenter.X + endPtoCenter.Y * endPtoCenter.Y);
                    Point rim = endLen == 0 ? Point.Empty : new Point(endPtoCenter.X * radius / endLen, endPtoCenter.Y * radius / endLen);
                    graphics.DrawLine(arrowPen, center_of_top.X + rim.X, center_of_top.Y + rim.Y, endP.X, endP.Y);
                    graphics.DrawEllipse(guidePen, center_of_top.X - endLen, center_of_top.Y - endLen, endLen * 2, endLen * 2);
                }
                else if (m_Mode == 9)
                {
                    graphics.DrawLine(arrowPen, center_of_top.X, center_of_top.Y, endP.X, endP.Y);
                    int endLen = (int)Math.Sqrt(endPtoCenter.X * endPtoCenter.X + endPtoCenter.Y * endPtoCenter.Y);
                    graphics.DrawEllipse(guidePen, center_of_top.X - endLen, center_of_top.Y - endLen, endLen * 2, endLen * 2);
                }
                else if (m_Mode == 10)
                {
                    comp2Vectors(startPtoCenter, endPtoCenter);
                    if (sweep_angle != 0.0)
                    {
                        int startDeg = (int)(start_angle * 180.0 / Math.PI);
                        int sweepDeg = (int)(sweep_angle * 180.0 / Math.PI);
                        int diameter = radius * 2;
                        graphics.DrawPie(arrowPen, center_of_top.X - radius, center_of_top.Y - radius, diameter,
                                         diameter, -60 - startDeg, 120);
                        if (sweepDeg > 0)
                        {
                            double edgeDeg = (Math.PI / 3.0 - sweep_angle) * 0.5 * 180.0 / Math.PI;
                            graphics.DrawPie(arrowPen, center_of_top.X - radius, center_of_top.Y - radius, diameter,
                                             diameter, (int)(-(sweepDeg + startDeg) - edgeDeg),
                                             (int)edgeDeg);
                        }
                        else
                        {
                            double edgeDeg = -((sweep_angle + Math.PI / 3.0) * 0.5) * 180.0 / Math.PI;
                            graphics.DrawPie(arrowPen, center_of_top.X - radius, center_of_top.Y - radius, diameter,
                                             diameter, (int)(-(sweepDeg + startDeg) - edgeDeg),
                                             (int)edgeDeg);
                        }
                    }
                }
                else if (m_Mode == 11)
                {
                    int dy = endPtoCenter.Y - startPtoCenter.Y;
                    int dx = endPtoCenter.X - startPtoCenter.X;
                    graphics.DrawLine(arrowPen, center_of_top.X, center_of_top.Y, center_of_top.X + dx, center_of_top.Y + dy);
                    int diameter = radius * 2;
                    int top = center_of_top.Y - radius - startPtoCenter.Y;
                    int left = center_of_top.X - radius - startPtoCenter.X;
                    graphics.DrawEllipse(arrowPen, endPtoCenter.X + left, endPtoCenter.Y + top, diameter, diameter);
                }
                drawFrame(graphics);
				if (graphics != null)
				{
					graphics.Dispose();
				}
			}
		}

		private void comp2Vectors(Point startPtoCenter, Point endPtoCenter)
		{
			startPtoCenter.Y = -startPtoCenter.Y;
			endPtoCenter.Y = -endPtoCenter.Y;
			double x = startPtoCenter.Y * 0.0 + startPtoCenter.X * 10.0;
			start_angle = Math.Atan2(startPtoCenter.Y * 10.0 - startPtoCenter.X * 0.0, x);
			double y = startPtoCenter.Y * endPtoCenter.Y + startPtoCenter.X * endPtoCenter.X;
			sweep_angle = Math.Atan2(startPtoCenter.X * endPtoCenter.Y - startPtoCenter.Y * endPtoCenter.X, y);
		}

		private void drawFrame(Graphics g)
		{
			Font font = new Font("MS UI Gothic", 8f);
			int vvd_armlen = Module1.vvd_armlen;
			g.DrawString(vvd_armlen.ToString(), font, Brushes.YellowGreen, center_of_top.X - radius, center_of_top.Y - radius);
			int valPos = getValPos();
			g.DrawString("< " + valPos, font, Brushes.YellowGreen, center_of_top.X + radius * 3 / 4, center_of_top.Y - radius);
			int diameter = radius * 2;
			g.DrawEllipse(frameWorkPen, center_of_top.X - radius, center_of_top.Y - radius, diameter, diameter);
			int armRadius = (int)(radius * Module1.vvd_armlen / Module1.vvd_RR);
			g.DrawEllipse(frameWorkPen, center_of_top.X - armRadius, center_of_top.Y - armRadius, armRadius * 2, armRadius * 2);
			if (posX != 0 || posY != 0)
			{
				g.DrawLine(frameWorkPen, posX - 5, posY - 5, posX + 5, posY + 5);
				g.DrawLine(frameWorkPen, posX + 5, posY - 5, posX - 5, posY + 5);
			}
			if (posX_pinned != 0 || posY_pinned != 0)
			{
				g.DrawLine(frameWorkPen, posX_pinned - 5, posY_pinned, posX_pinned + 5, posY_pinned);
				g.DrawLine(frameWorkPen, posX_pinned, posY_pinned - 5, posX_pinned, posY_pinned + 5);
			}
			if (font != null)
			{
				font.Dispose();
			}
		}

		private void writeDetail()
		{
			Bitmap bitmap = new Bitmap(pictureBox2.Width, pictureBox2.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			drawFrame(graphics);
			IDisposable disposable = pictureBox2.Image;
			if (disposable != null)
			{
				disposable.Dispose();
			}
			pictureBox2.Image = bitmap;
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}

		public void setPosOnCylinder(Color clr)
		{
			Module1.vvd_RGBTopInCircle(clr.R, clr.G, clr.B);
			posX = center_of_top.X + (int)(radius * Module1.vvd_PointInCylinder_x / Module1.vvd_RR);
			posY = center_of_top.Y - (int)(radius * Module1.vvd_PointInCylinder_y / Module1.vvd_RR);
			writeDetail();
		}

		public void pinPosOnCylinder()
		{
			posX_pinned = posX;
			posY_pinned = posY;
		}

		public void clear_pos_pinned()
		{
			posX_pinned = 0;
			posY_pinned = 0;
		}

		private void 色相部分回転ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 10;
				pictureBox1.Cursor = Cursors.Cross;
				if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		private void 移動ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (getBmp(true) != null)
			{
				pictureBox2Visible();
				m_Mode = 11;
                pictureBox1.Cursor = Cursors.Cross;
                if (useDispParam())
				{
					doWithParam(m_Mode);
					m_Mode = 0;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                try
                {
                    disposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
		}
	}
}
