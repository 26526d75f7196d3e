/*
 * Builds a tool window beside the main form that holds the top and side views of the colour
 * cylinder, seven parameter text boxes and a check box. It finds the main form through
 * Application.OpenForms["MyForm"], so it can only be constructed once that form is open. showUp
 * redraws both views from the working bitmap and shows the window. A close by the user only hides
 * it, so the same instance and its controls stay in use. showParam and getDispParam pass numbers
 * in and out through the boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhotoVvd
{
    // 色立体のウィンドウ：上面図（dv）と側面図（sv）、7つのパラメータ欄と「このパラメータを使う」。
    public class ColorPanel : Form
    {
        public DownView dv;
        public SideView sv;
        public TextBox[] paramBoxes = new TextBox[7];
        public CheckBox useParamBox;

        public ColorPanel()
        {
            // Relies on MyForm having set its Name to "MyForm" and being open, which holds because
            // MyForm builds this panel in its Load handler.
            MyForm mainForm = (MyForm)Application.OpenForms["MyForm"];
            this.Text = mainForm.msgs.getMsg("cpTitle");
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            // The window starts against the main form's right edge, top-aligned; this position is
            // set once, at construction.
            this.Location = new Point(mainForm.Right, mainForm.Top);
            this.ClientSize = new Size(488, 300);
            this.dv = new DownView();
            this.dv.SetBounds(0, 0, 240, 240);
            this.sv = new SideView();
            this.sv.SetBounds(248, 0, 240, 240);
            this.Controls.Add(this.dv);
            this.Controls.Add(this.sv);
            for (int i = 0; i < this.paramBoxes.Length; i++)
            {
                this.paramBoxes[i] = new TextBox();
                // Boxes are 65 wide at a 69 pitch, so box i starts at 4 + 69i and the last one (i
                // = 6) ends at 483, inside the 488 client width.
                this.paramBoxes[i].SetBounds(4 + i * 69, 246, 65, 20);
                this.Controls.Add(this.paramBoxes[i]);
            }
            this.useParamBox = new CheckBox();
            this.useParamBox.Text = mainForm.msgs.getMsg("cpUseParam");
            this.useParamBox.SetBounds(4, 272, 300, 24);
            this.Controls.Add(this.useParamBox);
            this.FormClosing += new FormClosingEventHandler(this.ColorPanel_FormClosing);
        }

        // 閉じても捨てずに隠す。次の showUp でまた表示する。
        private void ColorPanel_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only a close from the title bar is turned into a hide; other close reasons, such as
            // the owner closing, pass through so the application can shut down.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            e.Cancel = true;
            this.Hide();
        }

        public void showParam(double p1, double p2, double p3, double p4, double p5, double p6, double p7)
        {
            // Box i receives parameter p(i+1), the same position that getDispParam(i) reads back.
            double[] p = { p1, p2, p3, p4, p5, p6, p7 };
            for (int i = 0; i < p.Length; i++)
                this.paramBoxes[i].Text = p[i].ToString();
        }

        // 数でない欄は 0
        public double getDispParam(int pos)
        {
            double value;
            // pos must be 0 to 6, or the array index throws.
            return double.TryParse(this.paramBoxes[pos].Text, out value) ? value : 0.0;
        }

        public bool useDispParam()
        {
            return this.useParamBox.Checked;
        }

        // 作業中の画像の色を両ビューに描く。renew は新しく開いた画像のとき（ピンなどを消してから描く）
        public void showUp(bool renew)
        {
            // getBmp(true) is the working bitmap, null before any image is opened; then only the
            // optional clear and Show happen.
            Bitmap bmp = ((MyForm)Application.OpenForms["MyForm"]).getBmp(true);
            if (renew)
            {
                this.dv.clear();
                this.sv.clear();
            }
            if (bmp != null)
            {
                this.sv.drawCylinder(bmp);
                this.dv.drawCylinder(bmp);
            }
            this.Show();
        }
    }
}
