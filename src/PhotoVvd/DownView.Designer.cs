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

		public Point ep2;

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
			this.彩度伸縮ToolStripMenuItem.Click += new System.EventHandler(this.contrastSatulationToolStripMenuItem_Click);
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
			this.辺縁伸長ToolStripMenuItem1.Click += new System.EventHandler(this.edgeToolStripMenuItem_Click);
			// 
			// 中心伸長ToolStripMenuItem1
			// 
			this.中心伸長ToolStripMenuItem1.Name = "中心伸長ToolStripMenuItem1";
			this.中心伸長ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.中心伸長ToolStripMenuItem1.Text = "中心伸長";
			this.中心伸長ToolStripMenuItem1.Click += new System.EventHandler(this.edge99ToolStripMenuItem_Click);
			// 
			// 辺縁圧縮ToolStripMenuItem1
			// 
			this.辺縁圧縮ToolStripMenuItem1.Name = "辺縁圧縮ToolStripMenuItem1";
			this.辺縁圧縮ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.辺縁圧縮ToolStripMenuItem1.Text = "辺縁圧縮";
			this.辺縁圧縮ToolStripMenuItem1.Click += new System.EventHandler(this.center2ToolStripMenuItem_Click);
			// 
			// 中心圧縮ToolStripMenuItem1
			// 
			this.中心圧縮ToolStripMenuItem1.Name = "中心圧縮ToolStripMenuItem1";
			this.中心圧縮ToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
			this.中心圧縮ToolStripMenuItem1.Text = "中心圧縮";
			this.中心圧縮ToolStripMenuItem1.Click += new System.EventHandler(this.center1ToolStripMenuItem_Click);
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
			data = (byte*)(void*)ptr;
			Stride = bmpData.Stride;
			int valPos = getValPos();
			double armlen = 0.0;
			System.Drawing.Imaging.BitmapData src = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
				System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			for (int j = 0; j < src.Height; j++)
			{
				byte* p = (byte*)(void*)src.Scan0 + j * src.Stride;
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
			int num = (int)(center_of_top.X + radius * x / r);
			int num2 = (int)(center_of_top.Y + radius * y / r);
			int num3 = num * 3;
			byte* intPtr = data + num2 * Stride + num3;
			*intPtr = (byte)B;
			intPtr[1] = (byte)G;
			intPtr[2] = (byte)R;
		}

		private unsafe void callVvd(int fc)
		{
			pushBmp();
			Bitmap bitmap = getBmp(true);
			Rectangle value = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(value, 
                System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
			IntPtr scan = bitmapData.Scan0;
			byte* ptr = (byte*)(void*)scan;
			int stride = bitmapData.Stride;
            Point parameter = new Point((int)getDispParamInRect(2), (int)getDispParamInRect(3));
            Point parameter2 = new Point((int)getDispParamInRect(0), (int)getDispParamInRect(1));
            blen = Math.Sqrt(Math.Pow(parameter2.X - center_of_top.X, 2) + Math.Pow(parameter2.Y - center_of_top.Y, 2));
            drawLineX(parameter2, parameter);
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

		private void doWithParam(int Mode)
		{
			Cursor.Current = Cursors.WaitCursor;
			callVvd(Mode);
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

		private void contrastSatulationToolStripMenuItem_Click(object sender, EventArgs e)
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

		private void edgeToolStripMenuItem_Click(object sender, EventArgs e)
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

		private void edge99ToolStripMenuItem_Click(object sender, EventArgs e)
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

		private void center2ToolStripMenuItem_Click(object sender, EventArgs e)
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

		private void center1ToolStripMenuItem_Click(object sender, EventArgs e)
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
				Point point = new Point(e.X, e.Y);
				curPoint = point;
				FirstP = curPoint;
				Point point2 = center_of_top;
				drawLineX(FirstP, curPoint);

                double num = curPoint.X - point2.X;
				desi_x = num;
				desi_x0 = num;
				double num2 = curPoint.Y - point2.Y;
				desi_y = num2;
				desi_y0 = num2;

                double num3 = Math.Sqrt(desi_x*desi_x + num2 * num2);
				blen = num3;
				len = num3;
			}
		}

		private void pictureBox1_MouseMove(object sender, MouseEventArgs e)
		{
			if (mousePress)
			{
				Point point = new Point(e.X, e.Y);
				curPoint = point;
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
					Point point = new Point(0, 0);
					Point point2 = new Point(0, 0);
					drawLineX(point2, point);
					curPoint.X = 0;
					curPoint.Y = 0;
				}
				Point firstP = new Point(e.X, e.Y);
				curPoint = firstP;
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
				Point point = new Point(0, 0);
				Point point2 = new Point(0, 0);
				drawLineX(point2, point);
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
                Point point = center_of_top;
                desi_x = (double)endP.X - (double)point.X;
                double num = (double)endP.Y - (double)point.Y;
                desi_y = num;
                double num2 = Math.Sqrt(desi_x * desi_x + num * num);
                len = num2;
                double num3 = blen;
                rat = num2 / num3;
                vP.X = (int)(num3 * Module1.vvd_depthOfCube / (double)radius);
                vP.Y = (int)(len * Module1.vvd_depthOfCube / (double)radius);
                pictureBox2.Refresh();
                Graphics graphics = pictureBox2.CreateGraphics();
                Point point2 = new Point(startP.X - center_of_top.X, startP.Y - center_of_top.Y);
                startPtoCenter = point2;
                Point point3 = new Point(endP.X - center_of_top.X, endP.Y - center_of_top.Y);
                endPtoCenter = point3;
                if (startPtoCenter.X == 0)
                {
                    startPtoCenter.X = 1;
                }
                int num4 = endPtoCenter.X * startPtoCenter.Y;
                Point point4 = new Point(endPtoCenter.X, num4 / startPtoCenter.X);
                ep2 = point4;
                showParam((double)startPtoCenter.X / (double)radius,
                    (double)(-startPtoCenter.Y) / (double)radius,
                    (double)endPtoCenter.X / (double)radius,
                    (double)(-endPtoCenter.Y) / (double)radius, 0, 0, 0);

                int num17 = m_Mode;
                if (num17 == 1)
                {
                    Point parameter2 = startPtoCenter;
                    Point parameter3 = endPtoCenter;
                    comp2Vectors(parameter2, parameter3);
                    int num18 = (int)(start_angle * 180.0 / Math.PI);
                    int num19 = (int)(sweep_angle * 180.0 / Math.PI);
                    int num20 = radius * 2 + 2;
                    graphics.DrawArc(arrowPen, center_of_top.X - radius - 1,
                        center_of_top.Y - radius - 1, num20, num20, -num18, -num19);
                }
                else if (num17 == 2)
                {
                    endPtoCenter = ep2;
                    graphics.DrawLine(arrowPen, startP.X, startP.Y,
                        endPtoCenter.X + center_of_top.X, endPtoCenter.Y + center_of_top.Y);
                    int num21 = endPtoCenter.X * endPtoCenter.X;
                    float num22 = (float)Math.Sqrt((double)(endPtoCenter.Y * endPtoCenter.Y + num21));
                    float num23 = (float)(((double)(float)radius / (double)num22 - 1.0) / 5.0);
                    Point[] array = new Point[6]
					{
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0),
						new Point(0, 0)
					};
                    double num24 = 0.0;
                    int num25 = 0;
                    do
                    {
                        double num26 = Math.Cos(num24);
                        int num28 = (int)(endPtoCenter.X * num26 - endPtoCenter.Y * Math.Sin(num24));
                        int num29 = (int)(endPtoCenter.Y * num26 + endPtoCenter.X * Math.Sin(num24));
                        double num30 = (float)num25 * (double)num23 + 1.0;
                        Point point5 = new Point((int)((float)center_of_top.X + (float)num28 * num30),
                            (int)((float)center_of_top.Y + (float)num29 * num30));
                        array[num25] = point5;
                        num24 += Math.PI * 2.0 / 20.0;
                        num25++;
                    } while (num25 <= 5);
                    graphics.DrawLines(guidePen, array);
                    num24 = 0.0;
                    int num32 = 0;
                    do
                    {
                        double num33 = Math.Cos(num24);
                        int num27 = (int)((double)endPtoCenter.X * num33 -
                                          (double)endPtoCenter.Y * Math.Sin(num24));
                        int num35 = (int)((double)endPtoCenter.Y * num33 +
                                          (double)endPtoCenter.X * Math.Sin(num24));
                        double num36 = (float)num32 * (double)num23 + 1.0;
                        Point point5 = new Point((int)((float)center_of_top.X + (float)num27 * num36),
                                            (int)((float)center_of_top.Y + (float)num35 * num36));
                        array[num32] = point5;
                        num24 -= Math.PI * 2.0 / 20.0;
                        num32++;
                    } while (num32 <= 5);
                    graphics.DrawLines(guidePen, array);
                }
                else if (num17 == 3)
                {
                    graphics.DrawLine(arrowPen, startP.X, startP.Y, ep2.X + center_of_top.X,
                                    ep2.Y + center_of_top.Y);
                    if (startP.X == endP.X && startP.Y == endP.Y)
                    {
                        graphics.DrawLine(guidePen, startP.X, startP.Y, center_of_top.X, center_of_top.Y);
                    }
                    else
                    {
                        double num37 = Math.Atan2(startP.Y - point.Y, startP.X - point.X);
                        if (num37 < 0.0)
                        {
                            num37 = num37 + Math.PI + Math.PI;
                        }

                        double num39 = Math.PI - Math.PI / rat;
                        int num38 = radius * 2;
                        graphics.DrawPie(guidePen, center_of_top.X - radius, center_of_top.Y - radius,
                                 num38, num38, (int)((num37 - num39 * 0.5) * 180.0 / Math.PI),
                                 (int)(num39 * 180.0 / Math.PI));
                    }
                }
                else if (num17 == 4)
                {
                    graphics.DrawLine(arrowPen, startP.X, startP.Y, ep2.X + center_of_top.X,
                                    ep2.Y + center_of_top.Y);
                    int num46 = endPtoCenter.X * endPtoCenter.X;
                    int num47 = (int)Math.Sqrt((double)(endPtoCenter.Y * endPtoCenter.Y + num46));
                    int num48 = num47 * 2;
                    graphics.DrawEllipse(guidePen, center_of_top.X - num47, center_of_top.Y - num47, num48,
                                        num48);
                    int num49 = num47 / 2;
                    graphics.DrawEllipse(guidePen, center_of_top.X - num49, center_of_top.Y - num49, num47,
                                        num47);
                    int num50 = num47 + radius;
                    graphics.DrawEllipse(guidePen, center_of_top.X - (radius + num47) / 2,
                                        center_of_top.Y - (radius + num47) / 2, num50, num50);
                }
                else if (num17 == 6)
                {
                    int num51 = endPtoCenter.X * endPtoCenter.X;
                    int num52 = (int)Math.Sqrt((double)(endPtoCenter.Y * endPtoCenter.Y + num51));
                    Point point7 = num52 == 0 ? Point.Empty : new Point(endPtoCenter.X * radius / num52, endPtoCenter.Y * radius / num52);
                    graphics.DrawLine(arrowPen, endP.X, endP.Y, center_of_top.X + point7.X,
                                    center_of_top.Y + point7.Y);
                    int num53 = num52 * 2;
                    graphics.DrawEllipse(guidePen, center_of_top.X - num52, center_of_top.Y - num52, num53,
                                        num53);
                }
                else if (num17 == 7)
                {
                    graphics.DrawLine(arrowPen, endP.X, endP.Y, center_of_top.X, center_of_top.Y);
                    int num54 = endPtoCenter.X * endPtoCenter.X;
                    int num55 = (int)Math.Sqrt((double)(endPtoCenter.Y * endPtoCenter.Y + num54));
                    int num56 = num55 * 2;
                    graphics.DrawEllipse(guidePen, center_of_top.X - num55, center_of_top.Y - num55, num56, num56);
                }
                else if (num17 == 8)
                {
                    int num57 = endPtoCenter.X * endPtoCenter.X;
                    int num58 = (int)Math.Sqrt((double)(endPtoCenter.Y * endPtoCenter.Y + num57));
                    Point point8 = num58 == 0 ? Point.Empty : new Point(endPtoCenter.X * radius / num58, endPtoCenter.Y * radius / num58);
                    Point point9 = new Point(center_of_top.X + point8.X, center_of_top.Y + point8.Y);
                    graphics.DrawLine(arrowPen, point9.X, point9.Y, endP.X, endP.Y);
                    int num59 = num58 * 2;
                    graphics.DrawEllipse(guidePen, center_of_top.X - num58, center_of_top.Y - num58, num59, num59);
                }
                else if (num17 == 9)
                {
                    graphics.DrawLine(arrowPen, center_of_top.X, center_of_top.Y, endP.X, endP.Y);
                    int num60 = endPtoCenter.X * endPtoCenter.X;
                    int num61 = (int)Math.Sqrt((double)(endPtoCenter.Y * endPtoCenter.Y + num60));
                    int num62 = num61 * 2;
                    graphics.DrawEllipse(guidePen, center_of_top.X - num61, center_of_top.Y - num61, num62, num62);
                }
                else if (num17 == 10)
                {
                    Point parameter5 = startPtoCenter;
                    Point parameter6 = endPtoCenter;
                    comp2Vectors(parameter5, parameter6);
                    double num66 = sweep_angle;
                    if (num66 != 0.0)
                    {
                        int num67 = (int)(start_angle * 180.0 / Math.PI);
                        int num68 = (int)(num66 * 180.0 / Math.PI);
                        int num63 = radius * 2;
                        graphics.DrawPie(arrowPen, center_of_top.X - radius, center_of_top.Y - radius, num63,
                                         num63, -60 - num67, 120);
                        if (num68 > 0)
                        {
                            double num69 = (Math.PI / 3.0 - sweep_angle) * 0.5;
                            double num70 = num69 * 180.0 / Math.PI;
                            int num64 = radius * 2;
                            graphics.DrawPie(arrowPen, center_of_top.X - radius, center_of_top.Y - radius, num64,
                                             num64, (int)(-(num68 + num67) - num70),
                                             (int)num70);
                        }
                        else
                        {
                            double num71 = -((sweep_angle + Math.PI / 3.0) * 0.5);
                            double num72 = num71 * 180.0 / Math.PI;
                            int num65 = radius * 2;
                            graphics.DrawPie(arrowPen, center_of_top.X - radius, center_of_top.Y - radius, num65,
                                             num65, (int)(-(num68 + num67) - num72),
                                             (int)num72);
                        }
                    }
                }
                else if (num17 == 11)
                {
                    int num73 = endPtoCenter.Y - startPtoCenter.Y;
                    int num74 = endPtoCenter.X - startPtoCenter.X;
                    graphics.DrawLine(arrowPen, center_of_top.X, center_of_top.Y, center_of_top.X + num74, center_of_top.Y + num73);
                    int num75 = radius * 2;
                    int num76 = center_of_top.Y - radius - startPtoCenter.Y;
                    int num77 = center_of_top.X - radius - startPtoCenter.X;
                    graphics.DrawEllipse(arrowPen, endPtoCenter.X + num77, endPtoCenter.Y + num76, num75, num75);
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
			double num = startPtoCenter.X * 10.0;
			double x = startPtoCenter.Y * 0.0 + num;
			double num2 = startPtoCenter.Y * 10.0;
			double num3 = Math.Atan2(num2 - startPtoCenter.X * 0.0, x);
			int num4 = startPtoCenter.X * endPtoCenter.X;
			double y = startPtoCenter.Y * endPtoCenter.Y + num4;
			double num5 = Math.Atan2(startPtoCenter.X * endPtoCenter.Y - startPtoCenter.Y * endPtoCenter.X, y);
			start_angle = num3;
			sweep_angle = num5;
		}

		private void drawFrame(Graphics g)
		{
			Font font = new Font("MS UI Gothic", 8f);
			int vvd_armlen = Module1.vvd_armlen;
			g.DrawString(vvd_armlen.ToString(), font, Brushes.YellowGreen, center_of_top.X - radius, center_of_top.Y - radius);
			int valPos = getValPos();
			g.DrawString("< " + valPos, font, Brushes.YellowGreen, center_of_top.X + radius * 3 / 4, center_of_top.Y - radius);
			Pen pen = new Pen(Color.Yellow, 1f);
			int num = radius * 2;
			g.DrawEllipse(frameWorkPen, center_of_top.X - radius, center_of_top.Y - radius, num, num);
			int num2 = (int)(radius * Module1.vvd_armlen / Module1.vvd_RR);
			int num3 = num2 * 2;
			g.DrawEllipse(frameWorkPen, center_of_top.X - num2, center_of_top.Y - num2, num3, num3);
			int num4 = posX;
			if (num4 != 0 || posY != 0)
			{
				int num5 = posY;
				g.DrawLine(frameWorkPen, num4 - 5, num5 - 5, num4 + 5, num5 + 5);
				num5 = posY;
				num4 = posX;
				g.DrawLine(frameWorkPen, num4 + 5, num5 - 5, num4 - 5, num5 + 5);
			}
			num4 = posX_pinned;
			if (num4 != 0 || posY_pinned != 0)
			{
				int y = posY_pinned;
				g.DrawLine(frameWorkPen, num4 - 5, y, num4 + 5, y);
				y = posY_pinned;
				num4 = posX_pinned;
				g.DrawLine(frameWorkPen, num4, y - 5, num4, y + 5);
			}
			if (font != null)
			{
				font.Dispose();
			}
			pen.Dispose();
		}

		private void writeDetail()
		{
			Bitmap bitmap = new Bitmap(pictureBox2.Width, pictureBox2.Height);
			Graphics graphics = Graphics.FromImage(bitmap);
			Pen pen = null;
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

		public void setPosOnCylinder(Color clr)
		{
			Module1.vvd_RGBTopInCircle(clr.R, clr.G, clr.B);
			double num = radius;
			int num2 = (int)(num * Module1.vvd_PointInCylinder_x / Module1.vvd_RR);
			int num3 = (int)(num * Module1.vvd_PointInCylinder_y / Module1.vvd_RR);
			posX = center_of_top.X + num2;
			posY = center_of_top.Y - num3;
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
