/*
 * Positions WinForms controls, paints Panel borders and renders QR codes. Two static helpers place
 * a child control inside a parent, either centred or offset from the parent's right and bottom
 * edges. An instance method draws chosen one-pixel sides of a Panel, and is meant to run inside
 * that panel's Paint handler. For QR codes, the short overload forwards to the long one with a
 * black foreground. The long overload normalises the text, configures a fresh ZXing BarcodeWriter,
 * encodes the text to a module matrix and renders it to a Bitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ZXing;
using ZXing.QrCode;
using ZXing.QrCode.Internal;
using System.Drawing.Drawing2D;

namespace Common
{
    public class FrmUIDesign
    {
        /// <summary>
        /// 使目标控件居中显示
        /// </summary>
        /// <param name="sonCtrl">目标控件</param>
        /// <param name="fatherCtrl">父控件</param>
        /// <param name="cenStyle">H:水平方向，V:垂直方向,A:上面两个方向</param>
        public static void AlignmentCenter(Control sonCtrl, Control fatherCtrl, string cenStyle = "A")
        {
            // Any cenStyle other than exactly "H" or "V" takes the final branch and centres both
            // ways, including null, lowercase or the default "A". Integer division truncates: a
            // parent 101 wide with a child 50 wide gives Left = 25. A child larger than its parent
            // gets a negative offset.
            if (cenStyle == "H")
                sonCtrl.Left = (fatherCtrl.Width - sonCtrl.Width) / 2;
            else if (cenStyle == "V")
                sonCtrl.Top = (fatherCtrl.Height - sonCtrl.Height) / 2;
            else
            {
                sonCtrl.Left = (fatherCtrl.Width - sonCtrl.Width) / 2;
                sonCtrl.Top = (fatherCtrl.Height - sonCtrl.Height) / 2;
            }
        }
        /// <summary>
        /// 定位目标控件居坐标点,如果要固定哪个参数就给哪个参数赋值，不需要给定的参数就传递为0
        /// </summary>
        /// <param name="sonCtrl">目标控件</param>
        /// <param name="fatherCtrl">父控件</param>
        /// <param name="right">右侧距离</param>
        /// <param name="bottom">底部间距</param>
        public static void LocateRightBottom(Control sonCtrl, Control fatherCtrl, int right = 0, int bottom = 0)
        {
            // A zero argument means "leave this coordinate alone", so a gap of exactly 0 cannot be
            // requested. Example: a parent 300 wide, a child 80 wide and right = 10 give Left =
            // 210.
            if (right != 0)
                sonCtrl.Left = fatherCtrl.Width - right - sonCtrl.Width;
            if (bottom != 0)
                sonCtrl.Top = fatherCtrl.Height - bottom - sonCtrl.Height;
        }


        #region panel绘制边框
        /// <summary>
        /// 当前panel调用改方法
        /// </summary>
        /// <param name="curObject">当前调用本方法的panel</param>
        /// <param name="colorR">以RGB三个参数设置边框颜色</param>
        /// <param name="bian">边框应用边。如果不传这个参数，则4个边框均为应用，LTRB</param>
        public void SetPanelBorder(Panel curObject, PaintEventArgs e, int colorR = 0xca, int colorG = 0xce, int colorB = 0xdb, string bian = "A", ButtonBorderStyle style = ButtonBorderStyle.Solid)
        {

            // Border widths of the four sides; 1 draws that side and 0 hides it.
            int leftWidth, topWidth, rightWidth, bottomWidth;
            // All four sides start enabled, and each single-letter code switches the other three
            // off. Any other value keeps all four, whether that is the default "A" or a
            // combination such as "LT".
            leftWidth = topWidth = rightWidth = bottomWidth = 1;
            if (bian == "L")
            {
                topWidth = rightWidth = bottomWidth = 0;
            }
            if (bian == "T")
            {
                leftWidth = rightWidth = bottomWidth = 0;
            }
            if (bian == "R")
            {
                leftWidth = topWidth = bottomWidth = 0;
            }
            if (bian == "B")
            {
                leftWidth = topWidth = rightWidth = 0;
            }

            //定义颜色
            Color MyColor = Color.FromArgb(colorR, colorG, colorB);
            // Draws on the Graphics from the caller's PaintEventArgs, so the border only lasts if
            // this is called on every paint. A zero width suppresses that side.
            ControlPaint.DrawBorder(e.Graphics, curObject.ClientRectangle,
            MyColor, leftWidth, style,//Left  
            MyColor, topWidth, style,//Top  
            MyColor, rightWidth, style,//Right  
            MyColor, bottomWidth, style);//Bottom  
        }
        #endregion

        #region 生成二维码
        public Image intQrCode(string strCode0, int size = 120)
        {
            // The default foreground is black, as HTML hex text parsed by the overload below.
            return intQrCode(strCode0, size, "#000000");
        }
        public Image intQrCode(string strCode0, int size, string foreColor)
        {
            // A malformed colour string makes FromHtml throw here, before any encoding work is
            // done.
            Color foreColor0 = System.Drawing.ColorTranslator.FromHtml(foreColor);//前景色，色彩越深越容易识别
            // Null or whitespace-only input becomes empty and is replaced by a fixed default
            // payload rather than producing an error.
            string strCode = (strCode0 ?? "").Trim();
            if (strCode == "") strCode = "http://pay.example/pay.php?iname=demo";
            BarcodeWriter zx = new BarcodeWriter();
            zx.Renderer = new ZXing.Rendering.BitmapRenderer()//图片展示样式（黑白,二进制）  
            {
                Background = Color.White,//二维码白背景
                Foreground = foreColor0 //二维码前景色，采用标准颜色( System.Drawing.Color;)
            };
            zx.Format = ZXing.BarcodeFormat.QR_CODE;//设置编码格式  
            // The writer is created anew on every call, so adding these hints never collides with
            // entries from an earlier call.
            zx.Options.Hints.Add(ZXing.EncodeHintType.CHARACTER_SET, "gb2312");//设置中文编码 
            zx.Options.Hints.Add(EncodeHintType.ERROR_CORRECTION, ErrorCorrectionLevel.M);//指定容错率
            // The width and height are the same pixel count, so the bitmap is square. Margin sets
            // the blank border left around the symbol.
            zx.Options.Height = zx.Options.Width = size; //设置宽高，正方形，因为二维码图片只能是正方形的  
            zx.Options.Margin = 2; //设置二维码位置（与四周边距距离）  
            // Encode builds the QR module matrix from the text, and Write renders it with the
            // colours set above. The Bitmap returned belongs to the caller.
            ZXing.Common.BitMatrix bitMatrix = zx.Encode(strCode);
            Bitmap image = zx.Write(bitMatrix); //bitMatrix写入的二维码对应的数据,输出为图片  

            return image;
        }
        #endregion



    }
}
