/*
 * Does colour math on a cylinder model and edits 24-bit pixel buffers in place. Each public edit
 * builds a rule on (x, y, z) and hands it to eachPixel. eachPixel turns every pixel's B, G, R
 * bytes into cylinder coordinates, runs the rule, and writes the result back rounded and clamped
 * to 0..255. When the rule returns false, the pixel's bytes are left untouched. Callers pass a
 * pointer to already locked pixel data with its width, height and stride. Public static fields
 * hold the cylinder size used by the curves and the last point computed by vvd_RGBTopInCircle.
 */
using System;
using System.Windows.Forms;

namespace PhotoVvd
{
    // 色立体（円柱）の計算と、24bit ビットマップ（1画素 B, G, R、行は stride バイトおき）の編集。
    // z = (R + G + B) / 3 が輝度、(x, y) の平面が色相と彩度：赤が 0 度、緑が +120 度、青が -120 度。
    public static class Module1
    {
        /// <summary>
        /// The top of the cylinder in z (white has z = 255); it is D in the value curves and the
        /// 100% mark in vvd_getPercentAtZ. Changing it changes every later call.
        /// </summary>
        public static double vvd_depthOfCube = 255.0;
        /// <summary>
        /// Cylinder radius used by vvd_contrastSatulation.
        /// </summary>
        public static double vvd_RR = 255.0;
        /// <summary>
        /// These three hold the result of the last vvd_RGBTopInCircle call and are overwritten by
        /// each call.
        /// </summary>
        public static double vvd_PointInCylinder_x;
        public static double vvd_PointInCylinder_y;
        public static double vvd_PointInCylinder_z;
        // 上面図が最後に描いた画素の最大彩度
        public static int vvd_armlen;

        private static readonly double sqrt3 = Math.Sqrt(3.0);

        // 画素の (x, y, z) を変える規則。変えなかった画素は false を返し、そのままのバイトで残る。
        private delegate bool PixelRule(ref double x, ref double y, ref double z);

        /// <summary>
        /// width is in pixels; each pixel is 3 bytes (p[0] = B, p[1] = G, p[2] = R).
        /// </summary>
        private static unsafe void eachPixel(byte* data, int width, int height, int stride, PixelRule rule)
        {
            for (int j = 0; j < height; j++)
            {
                // Each row starts at data + j * stride, so any padding bytes at a row's end are
                // skipped.
                byte* p = data + j * stride;
                for (int i = 0; i < width; i++, p += 3)
                {
                    // Example: R 150, G 100, B 100 gives x = 50, y = 0, z = 116.67, which is hue 0
                    // with chroma 50.
                    double x = p[2] - (p[1] + p[0]) / 2.0;
                    double y = sqrt3 / 2.0 * (p[1] - p[0]);
                    double z = (p[2] + p[1] + p[0]) / 3.0;
                    if (!rule(ref x, ref y, ref z))
                        continue;
                    // This inverts the forward transform: with z = 116.67 and x = 50, R = 116.67 +
                    // 33.33 = 150 and G = B = 116.67 - 16.67 = 100. An unaltered (x, y, z)
                    // therefore writes back the same bytes.
                    p[2] = toByte(z + 2.0 * x / 3.0);
                    p[1] = toByte(z - x / 3.0 + y / sqrt3);
                    p[0] = toByte(z - x / 3.0 - y / sqrt3);
                }
            }
        }

        private static byte toByte(double v)
        {
            // The negated test also sends NaN to 0; 127.5 rounds up to 128, and 254.5 or more is
            // capped before the cast.
            if (!(v >= 0.5))
                return 0;
            return v >= 254.5 ? (byte)255 : (byte)(v + 0.5);
        }

        // -pi より大きく pi 以下に揃えた角度
        private static double wrap(double a)
        {
            while (a > Math.PI) a -= 2.0 * Math.PI;
            while (a <= -Math.PI) a += 2.0 * Math.PI;
            // Example: -190 degrees in radians comes back as 170 degrees.
            return a;
        }

        private static void turn(ref double x, ref double y, double angle)
        {
            // Standard counter-clockwise rotation in the x-y plane: a positive angle moves red (0)
            // towards green (+120).
            double c = Math.Cos(angle), s = Math.Sin(angle);
            double nx = x * c - y * s;
            y = x * s + y * c;
            // nx is held aside because the new y still needs the old x.
            x = nx;
        }

        public static void vvd_RGBTopInCircle(double r, double g, double b)
        {
            // Same forward transform as eachPixel, but on any doubles, and the result is stored in
            // the static fields.
            vvd_PointInCylinder_x = r - (g + b) / 2.0;
            vvd_PointInCylinder_y = sqrt3 / 2.0 * (g - b);
            vvd_PointInCylinder_z = (r + g + b) / 3.0;
        }

        public static double vvd_getPercentAtZ(int z)
        {
            // Example: z = 51 with depth 255 gives 20.
            return z * 100.0 / vvd_depthOfCube;
        }

        // 輝度だけを変える。0: (0,0), (p2,p3), (D,D) を結ぶ折れ線、5: 高輝度部分の圧縮、8: 高輝度部分の引き伸し、
        // 6: 低輝度部分の圧縮、7: 低輝度部分の引き伸し。
        public static unsafe void vvd_PlusMinusValue(int fc, int p1, int p2, int p3, byte* data, int width, int height, int stride)
        {
            // Only z changes, so all three channels move by the same amount; clamping at 0 or 255
            // can still shift the hue.
            double D = vvd_depthOfCube;
            Func<double, double> curve;
            // Example for fc 0 with p2 = 100 and p3 = 200: z = 155 lies above the knee, giving 200
            // + 55 * 55 / 155 = 219.5, written as 220. With p2 = 0, z = 0 takes the p3 branch, so
            // no division by zero occurs and black is lifted to p3.
            if (fc == 0)
                curve = z => z <= p2 ? (p2 > 0 ? z * p3 / p2 : p3) : p3 + (z - p2) * (D - p3) / (D - p2);
            else if (fc == 5)
                curve = z => z * (D - p1) / D;
            else if (fc == 8)
                curve = z => Math.Min(D, z * D / (D - p1));
            else if (fc == 6)
                curve = z => p1 + z * (D - p1) / D;
            else if (fc == 7)
                curve = z => Math.Max(0.0, (z - p1) * D / (D - p1));
            else
                return;
            // Examples with p1 = 51: fc 5 maps 200 to 160; fc 6 maps 0 to 51; fc 7 maps 153 to
            // 127.5 (written 128) and 20 to 0; fc 8 maps 102 to 127.5. With fc 8 and p1 = D, black
            // gives 0/0 = NaN, and toByte writes that as 0.
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                z = curve(z);
                return true;
            });
        }

        // (cx, cy, cz) から radius 未満の画素だけ、近いほど大きく height だけ輝度を上下する。
        public static unsafe void vvd_PlusMinusValuePartially(double cx, double cy, double cz, double radius, double height, byte* data, int bmpWidth, int bmpHeight, int stride)
        {
            // Returns early, which also avoids dividing by a zero radius.
            if (radius <= 0)
                return;
            eachPixel(data, bmpWidth, bmpHeight, stride, (ref double x, ref double y, ref double z) =>
            {
                // The distance is taken in full (x, y, z) space, so colour as well as brightness
                // decides whether a pixel is reached.
                double d = Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy) + (z - cz) * (z - cz));
                if (d >= radius)
                    return false;
                // Linear fall-off: centre grey 100, radius 40, height 30 gives +15 to grey 120 at
                // distance 20 and nothing at distance 40 or more.
                z += height * (1.0 - d / radius);
                return true;
            });
        }

        // 色相を sweep だけ回す。width が 0 なら全体、正なら start から width 以内の色相だけを、離れるほど少なく。
        public static unsafe void vvd_Rotate_Hue(double start, double sweep, double width, byte* data, int bmpWidth, int bmpHeight, int stride)
        {
            eachPixel(data, bmpWidth, bmpHeight, stride, (ref double x, ref double y, ref double z) =>
            {
                double angle = sweep;
                // A width of 0 or below skips this block, so every pixel turns by the full sweep.
                if (width > 0)
                {
                    // Wrapping lets hues across ±180 count as near: start -170 and hue 180 differ
                    // by 350, which wraps to -10, so d = 10; with width 60 the turn is sweep *
                    // 5/6.
                    double d = Math.Abs(wrap(Math.Atan2(y, x) - start));
                    if (d >= width)
                        return false;
                    angle = sweep * (1.0 - d / width);
                }
                turn(ref x, ref y, angle);
                return true;
            });
        }

        // (x, y) の向きから 90 度以内の色相だけ、向きに近いほど rat 倍に近く彩度を変える。
        public static unsafe void vvd_PlusMinusSatulation_Partial(double x0, double y0, double rat, byte* data, int width, int height, int stride)
        {
            // t is the target direction; each hue's offset from it is wrapped into (-pi, pi].
            double t = Math.Atan2(y0, x0);
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                double d = wrap(Math.Atan2(y, x) - t);
                if ((x == 0 && y == 0) || Math.Abs(d) >= Math.PI / 2)
                    return false;
                // k equals rat when d = 0 and falls to 1 at 90 degrees, so the change fades out at
                // the edge of reach. Example: rat 2 and d = 60 degrees give k = 1.5.
                double k = 1.0 + (rat - 1.0) * Math.Cos(d);
                x *= k;
                y *= k;
                return true;
            });
        }

        // (x, y) の向きの色相を両側へ分ける（a <= 0）、または a 以内の色相をその向きへ寄せる（a > 0）。
        public static unsafe void vvd_SplitSatulation(double x0, double y0, double a, byte* data, int width, int height, int stride)
        {
            double t = Math.Atan2(y0, x0);
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                // Greys have no hue, so they are left alone.
                if (x == 0 && y == 0)
                    return false;
                double d = wrap(Math.Atan2(y, x) - t);
                double nd;
                // Maps |d| in 0..pi onto -a..pi, so hues beside the direction are pushed apart by
                // |a| while the opposite hue stays put. Example: a = -45 degrees turns +30 into 45
                // + 30 * 135/180 = 67.5. Math.Sign(0) is 0, so the exact direction itself stays.
                if (a <= 0)
                    nd = Math.Sign(d) * (-a + Math.Abs(d) * (Math.PI + a) / Math.PI);
                else
                    nd = Math.Sign(d) * Math.Max(0.0, Math.Abs(d) - a) * Math.PI / (Math.PI - a);
                turn(ref x, ref y, nd - d);
                return true;
            });
        }

        // 全体の彩度を to / from 倍にする。
        public static unsafe void vvd_PlusMinusSatulationX(double from, double to, byte* data, int width, int height, int stride)
        {
            // Also avoids dividing by zero.
            if (from <= 0)
                return;
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                x = x * to / from;
                y = y * to / from;
                return true;
            });
        }

        // 半径 p = r * RR の円を境に彩度を 1: 辺縁伸長、2: 中心伸長、3: 辺縁圧縮、4: 中心圧縮。
        public static unsafe void vvd_contrastSatulation(int type, double r, byte* data, int width, int height, int stride)
        {
            double RR = vvd_RR;
            // The circle radius is kept within 1..RR-1, so neither p nor RR - p is zero in the
            // curves. Example: r = 0 gives p = 1, and r = 0.5 gives 127.5.
            double p = Math.Min(RR - 1.0, Math.Max(1.0, r * RR));
            Func<double, double> curve;
            // Type 1 with p = 127.5 doubles chroma 50 to 100 (R 150, G 100, B 100 becomes R 183, G
            // 83, B 83). Type 2 turns chroma below p grey, type 3 scales chroma down by p/RR, and
            // type 4 lifts all chroma to at least p.
            if (type == 1)
                curve = c => Math.Min(RR, c * RR / p);
            else if (type == 2)
                curve = c => Math.Max(0.0, (c - p) * RR / (RR - p));
            else if (type == 3)
                curve = c => c * p / RR;
            else if (type == 4)
                curve = c => p + c * (RR - p) / RR;
            else
                return;
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                double c = Math.Sqrt(x * x + y * y);
                // Greys are skipped, which also keeps type 4 from giving them a hue.
                if (c == 0)
                    return false;
                // Scaling x and y by the same k changes chroma but keeps the hue angle.
                double k = curve(c) / c;
                x *= k;
                y *= k;
                return true;
            });
        }

        // 全体の (x, y) を (dx, dy) だけ動かす。
        public static unsafe void vvd_totalMove(byte* data, int width, int height, int stride, int dx, int dy)
        {
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                // The same offset is added to every pixel, so greys take on the tint too.
                x += dx;
                y += dy;
                return true;
            });
        }

        // 87: ホワイトバランス。輝度の高い方から p 画素の (x, y) の平均を、全画素から引く。
        public static unsafe void vvd_Funcs(int fc, byte* data, int width, int height, int stride, int p)
        {
            if (fc != 87)
                return;
            // R + G + B ごとの画素数から、上位 p 画素に入る境の値 top と、その値から取る数 rest を求める
            int[] count = new int[766];
            for (int j = 0; j < height; j++)
            {
                byte* q = data + j * stride;
                for (int i = 0; i < width; i++, q += 3)
                    count[q[0] + q[1] + q[2]]++;
            }
            int top = 765;
            int rest = p;
            // Walks down from the brightest sum. Example with p = 2 and sums 690, 640, 640, 150:
            // at 690 rest becomes 1, and the loop stops at top = 640 with rest = 1. So 690 is
            // taken along with the first 640 in scan order. When p is 0 or less, top stays 765
            // with rest 0, nothing is selected, and the image is unchanged.
            while (top > 0 && rest > count[top])
                rest -= count[top--];
            double sx = 0, sy = 0;
            int n = 0;
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                // z * 3 recovers the byte sum; rounding absorbs floating error. Ties at top are
                // taken in row-by-row order while rest lasts.
                int s = (int)Math.Round(z * 3.0);
                if (s > top || (s == top && rest-- > 0))
                {
                    sx += x;
                    sy += y;
                    n++;
                }
                // The measuring pass returns false so that no bytes are rewritten.
                return false;
            });
            if (n == 0)
                return;
            double mx = sx / n, my = sy / n;
            // Subtracting the mean (x, y) of the selected pixels from all pixels moves their
            // average cast to grey; z is untouched.
            eachPixel(data, width, height, stride, (ref double x, ref double y, ref double z) =>
            {
                x -= mx;
                y -= my;
                return true;
            });
        }

        // Win32 の GetKeyState の代わり（Mono には user32 がない）：Keys.ControlKey が押されていれば上位ビット 0x8000。
        public static int GetKeyState(int key)
        {
            // Any key other than ControlKey reports 0.
            return key == (int)Keys.ControlKey && (Control.ModifierKeys & Keys.Control) != 0 ? 0x8000 : 0;
        }
    }
}
