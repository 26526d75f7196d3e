using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace PhotoVvd
{
    public class ExifInf : Form
    {
        public Msgs msgs; //メッセージクラスのインスタンス

        private TextBox textBox1;
        private System.ComponentModel.Container components;

        /// <summary>
        /// The dialog reads every property item of the image at fn once, at construction time.
        /// Nothing is refreshed after that.
        /// </summary>
        public ExifInf(string fn)
        {

            InitializeComponent();
            this.msgs = new Msgs();

            // This throws if the file cannot be opened or is not an image GDI+ can decode. Images
            // without metadata produce an empty PropertyItems array and an empty text box.
            System.Drawing.Bitmap objBmp = new System.Drawing.Bitmap(fn);
            //Exifデータ取得
            string valStr;

            foreach (PropertyItem pi in objBmp.PropertyItems)
            {
                // PropertyItem.Type follows the EXIF type codes: 1 byte, 2 ASCII, 3 short, 4 long.
                // Any other type, such as rational or undefined, falls through to the Id checks
                // further down. That means those Id checks are reached only when none of these
                // four types match.
                if (pi.Type == 2)   //ASCII
                {
                    // ASCII values keep whatever terminator bytes the file stores, so they are
                    // appended to the line as they are.
                    valStr = System.Text.Encoding.ASCII.GetString(pi.Value);
                }
                else if (pi.Type == 1)   //Byte
                {
                    // The thumbnail bytes are replaced with a marker so that the image data is not
                    // dumped as hex.
                    if (pi.Id == 0x501B) //ThumbnailData
                    {
                        valStr = "[THUMNAIL]";
                    }
                    else if (pi.Id == 0x02 || pi.Id == 0x04 || pi.Id == 0x03) //GPS
                    {
                        //緯度と経度がbyte型になっていたので変更した。
                        valStr = System.BitConverter.ToString(pi.Value);
                    }
                    else
                    {
                        // BitConverter.ToString gives dash-separated hex pairs. For example, bytes
                        // 1 and 2 show as "01-02".
                        valStr = System.BitConverter.ToString(pi.Value);
                    }
                }
                else if (pi.Type == 3)
                {
                    if (pi.Id == 0x8827)
                    {
                        //ISO感度が'iso22 - iso29 コードが不明です'となるので、強制的に型をあわせた。
                        valStr = System.BitConverter.ToString(pi.Value);
                    }
                    else
                    {
                        valStr = System.BitConverter.ToString(pi.Value);
                    }
                }
                else if (pi.Type == 4) //long
                {
                    if (pi.Id == 0xA005)//Interopration
                    {
                        valStr = System.BitConverter.ToString(pi.Value);
                    }
                    else
                    {
                        valStr = System.BitConverter.ToString(pi.Value);
                    }
                }
                else if (pi.Id == 0x927C)
                {
                    //MakerNote
                    //http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/makernote.html
                    valStr = msgs.getMsg("exifMakerNote");
                }
                else if (pi.Id == 0x2)
                {

                    //緯度
                    int tmp;
                    // Only GPS tags of a type other than 1 to 4 get here, which is the rational
                    // type: pairs of 32-bit unsigned numerator and denominator. Bytes 0-3 over
                    // bytes 4-7 give whole degrees, e.g. 35/1 gives 35. Integer division drops any
                    // fraction, and a zero denominator throws DivideByZeroException.
                    tmp = (int)(System.BitConverter.ToUInt32(pi.Value, 0) / System.BitConverter.ToUInt32(pi.Value, 4));
                    int m, s, x;
                    // A minutes denominator of 100 means the minutes carry a fraction and the
                    // seconds pair is not used. The fractional minutes are turned into seconds,
                    // truncated: for example, 4012/100 shows minute 40 and second 7.
                    if (System.BitConverter.ToUInt32(pi.Value, 12) == 100)
                    {
                        x = (int)(System.BitConverter.ToUInt32(pi.Value, 8) / System.BitConverter.ToUInt32(pi.Value, 12));
                        m = x;
                        s = (int)(System.BitConverter.ToUInt32(pi.Value, 8) % 100 * 60 / 100);
                    }
                    else
                    {
                        // Otherwise the minutes and seconds pairs are read as they stand. For
                        // example, 40/1 and 1234/100 give minute 40 and second 12, with the
                        // seconds truncated. This needs at least 24 bytes in Value, or
                        // BitConverter throws.
                        m = (int)(System.BitConverter.ToUInt32(pi.Value, 8) / System.BitConverter.ToUInt32(pi.Value, 12));
                        double dbls = System.BitConverter.ToUInt32(pi.Value, 16);
                        s = (int)(dbls / System.BitConverter.ToUInt32(pi.Value, 20));
                    }
                    // Renders as "35°40 12". The north/south or east/west reference is a separate
                    // tag on its own line.
                    valStr = string.Format("{0}°{1} {2}", tmp, m, s);

                }
                else if (pi.Id == 0x4)
                {


                    //経度
                    int tmpL;
                    // This mirrors the latitude branch for the longitude rational triple. Keep
                    // both branches in step when changing either one.
                    tmpL = (int)(System.BitConverter.ToUInt32(pi.Value, 0) / System.BitConverter.ToUInt32(pi.Value, 4));
                    int ml, sl, xl;
                    // A minutes denominator of 100 is handled the same way as for latitude: the
                    // fractional minutes are turned into truncated seconds.
                    if (System.BitConverter.ToUInt32(pi.Value, 12) == 100)
                    {
                        xl = (int)(System.BitConverter.ToUInt32(pi.Value, 8) / System.BitConverter.ToUInt32(pi.Value, 12));
                        ml = xl;
                        sl = (int)(System.BitConverter.ToUInt32(pi.Value, 8) % 100 * 60 / 100);
                    }
                    else
                    {
                        ml = (int)(System.BitConverter.ToUInt32(pi.Value, 8) / System.BitConverter.ToUInt32(pi.Value, 12));
                        double dbls = System.BitConverter.ToUInt32(pi.Value, 16);
                        sl = (int)(dbls / System.BitConverter.ToUInt32(pi.Value, 20));
                    }
                    valStr = string.Format("{0}°{1} {2}", tmpL, ml, sl);

                }
                else
                {
                    valStr = System.BitConverter.ToString(pi.Value);
                }

                // Each tag becomes one line of the form "title:value". Tags with no known title
                // show their decimal Id instead.
                textBox1.AppendText(string.Concat(string.Concat(getTitle(pi.Id.ToString()), ":"), valStr));
                textBox1.AppendText("\r\n");
            }


            // This clears any selection so the read-only box does not open with text highlighted.
            textBox1.SelectionLength = 0;

            // GDI+ keeps the file open while the Bitmap is alive, so the bitmap is disposed once
            // all properties have been copied into text.
            if (objBmp != null) objBmp.Dispose();

        }

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            //
            // textBox1
            //
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(13, 13);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox1.Size = new System.Drawing.Size(259, 237);
            this.textBox1.TabIndex = 0;
            //
            // ExifInf
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.textBox1);
            this.Name = "ExifInf";
            this.Text = "ExifInf";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            // components is never assigned in the code shown, so only the base disposal runs
            // unless a component container is added later.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //メッセージマスタの番号を指定
        private string getTitle(string id)
        {
            // The raw Id is the fallback title when no case below matches.
            string ret = id;

            if (id.Equals("271"))
            {
                //271 Make メーカー http://www.awaresystems.be/imaging/tiff/tifftags/make.html
                ret = msgs.getMsg("exifMakerName");
            }
            else if (id.Equals("272"))
            {
                //272 Model 撮影機種 http://www.awaresystems.be/imaging/tiff/tifftags/model.html
                ret = msgs.getMsg("exifMachineName");
            }
            else if (id.Equals("274"))
            {
                //274 Orientation 画像の回転 http://www.awaresystems.be/imaging/tiff/tifftags/primaryimageorientation.html
                ret = msgs.getMsg("exifImageDirection");
            }
            else if (id.Equals("296"))
            {
                //296 ResolutionUnit 解像度の単位 http://www.awaresystems.be/imaging/tiff/tifftags/resolutionunit.html
                ret = msgs.getMsg("exifResolutionUnit");
            }
            else if (id.Equals("306"))
            {
                //306 DateTime ファイル変更日時 http://www.awaresystems.be/imaging/tiff/tifftags/datetime.html
                ret = msgs.getMsg("exifChangeDate");
            }
            else if (id.Equals("531"))
            {
                //531 YCbCrPositioning 色差成分の位置 http://www.awaresystems.be/imaging/tiff/tifftags/YCbCrPositioning.html
                ret = msgs.getMsg("exifYCBCrp");
            }
            else if (id.Equals("34850"))
            {
                //34850 ExposureProgram 露出プログラム
                ret = msgs.getMsg("exifExpo");
            }
            else if (id.Equals("36867"))
            {
                //36867 DateTimeOriginal 撮影日時 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/datetimeoriginal.html
                ret = msgs.getMsg("exifDate");
            }
            else if (id.Equals("36868"))
            {
                //36868 DateTimeDigitized デジタルデータ作成日
                ret = msgs.getMsg("exifDateDigitized");
            }
            else if (id.Equals("282"))
            {
                //282 xResolution 解像度（幅方向の１インチあたりの画素密度）  http://www.awaresystems.be/imaging/tiff/tifftags/xresolution.html
                ret = msgs.getMsg("exifXreolution");
            }
            else if (id.Equals("283"))
            {
                //283 yResolution 解像度（高さ方向の１インチあたりの画素密度）  http://www.awaresystems.be/imaging/tiff/tifftags/yresolution.html
                ret = msgs.getMsg("exifYresolution");
            }
            else if (id.Equals("315"))
            {
                //315 xareist 著作者名 http://www.awaresystems.be/imaging/tiff/tifftags/artist.html
                ret = msgs.getMsg("exifArtist");
            }
            else if (id.Equals("33432"))
            {
                //33432 copyRight 著作権情報 http://www.awaresystems.be/imaging/tiff/tifftags/copyright.html
                ret = msgs.getMsg("exifCopyRight");
            }
            else if (id.Equals("33434"))
            {
                //33434 ExposureTime 露光時間 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/exposuretime.html
                ret = msgs.getMsg("exifExpoTime");
            }
            else if (id.Equals("33437"))
            {
                //33437 fnumber f値 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/fnumber.html
                ret = msgs.getMsg("exifFnumber");
            }
            else if (id.Equals("34855"))
            {
                //34855 iso SO感度 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/isospeedratings.html
                ret = msgs.getMsg("exifISO");
            }
            else if (id.Equals("36864"))
            {
                //36864 バージョンExif http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/exifversion.html
                ret = msgs.getMsg("exifVersion");
            }
            else if (id.Equals("37121"))
            {
                //37121 ComponesConfiguration http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/componentsconfiguration.html
                ret = msgs.getMsg("exifColorConf");
            }
            else if (id.Equals("37377"))
            {
                //37377 ShuttorSpeedValue シャッタースピード http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/shutterspeedvalue.html
                ret = msgs.getMsg("exifShutterSpeed");
            }
            else if (id.Equals("37378"))
            {
                //37378 ApertureVaue 絞り http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/aperturevalue.html
                ret = msgs.getMsg("exifApercher");
            }
            else if (id.Equals("37383"))
            {
                //37383 MassureMode 測光様式 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/meteringmode.html
                ret = msgs.getMsg("exifMeasureMode");
            }
            else if (id.Equals("37385"))
            {
                //37385 Flash フラッシュ http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/flash.html
                ret = msgs.getMsg("exifFlash");
            }
            else if (id.Equals("37500"))
            {
                //37500 makerNote http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/makernote.html
                ret = msgs.getMsg("exifMakerNote2");
            }
            else if (id.Equals("37380"))
            {
                //37380 露出補正値 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/exposurebiasvalue.html
                ret = msgs.getMsg("exifExpoComp");
            }
            else if (id.Equals("37510"))
            {
                //37510 ユーザーコメント http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/usercomment.html
                ret = msgs.getMsg("exifUserComm");
            }
            else if (id.Equals("37520"))
            {
                //37520 サブセックコンマンド http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/subsectime.html
                ret = msgs.getMsg("exifSubspec1");
            }
            else if (id.Equals("37521"))
            {
                //37521 サブセックオリジナルコンマンド http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/subsectimeoriginal.html
                ret = msgs.getMsg("exifSubspec2");
            }
            else if (id.Equals("37522"))
            {
                //37522 サブセックデジタルコンマンド http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/subsectimedigitized.html
                ret = msgs.getMsg("exifSubspec3");
            }
            else if (id.Equals("40960"))
            {
                //40960 FlashPicxV
                ret = msgs.getMsg("exifFlashPicxV");
            }
            else if (id.Equals("40961"))
            {
                //40961 色空間 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/colorspace.html
                ret = msgs.getMsg("exifColorSpace");
            }
            else if (id.Equals("40962"))
            {
                //40962 画像の幅 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/pixelxdimension.html
                ret = msgs.getMsg("exifWidth");
            }
            else if (id.Equals("40963"))
            {
                //40963 画像の高さ http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/pixelydimension.html
                ret = msgs.getMsg("exifHeight");
            }
            else if (id.Equals("41486"))
            {
                //41486 
                ret = msgs.getMsg("exifFPlaneXResolution");
            }
            else if (id.Equals("41487"))
            {
                //41487 
                ret = msgs.getMsg("exifFPlaneYResolution");
            }
            else if (id.Equals("41488"))
            {
                //41488 
                ret = msgs.getMsg("exifFPlaneUnit");
            }
            else if (id.Equals("41985"))
            {
                //41985 特殊処理 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/customrendered.html
                ret = msgs.getMsg("exifCustom");
            }
            else if (id.Equals("41986"))
            {
                //41986 露出モード http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/exposuremode.html
                ret = msgs.getMsg("exifExpoMode");
            }
            else if (id.Equals("41987"))
            {
                //41987 ホワイトバランス http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/whitebalance.html
                ret = msgs.getMsg("exifWhiteBalance");
            }
            else if (id.Equals("41990"))
            {
                //41990 被写体撮影距離範囲 http://www.awaresystems.be/imaging/tiff/tifftags/privateifd/exif/subjectdistancerange.html
                ret = msgs.getMsg("exifTakeType");
            }
            else if (id.Equals("513"))
            {
                //513
                ret = msgs.getMsg("exifThumOfst");
            }
            else if (id.Equals("514"))
            {
                //514
                ret = msgs.getMsg("exifThumLen");
            }
            else if (id.Equals("1"))
            {
                //1
                ret = msgs.getMsg("exifSouthNorth");
            }
            else if (id.Equals("2"))
            {
                //2 緯度
                ret = msgs.getMsg("exifLat");
            }
            else if (id.Equals("3"))
            {
                //3
                ret = msgs.getMsg("exifEastWest");
            }
            else if (id.Equals("4"))
            {
                //4 経度
                ret = msgs.getMsg("exifLon");
            }




            return ret;
        }

      
         

    }
}
