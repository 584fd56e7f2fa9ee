/*
 * Checks the FrmUIDesign layout helpers by exact positions computed from the sizes, and
 * SetPanelBorder by rendering panels whose Paint handlers call it and sampling pixels. It also
 * checks that intQrCode makes images of the requested size that ZXing decodes back to the input
 * text.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using ZXing;

namespace Common.Tests
{
    public class FrmUIDesignTests
    {
        [Fact]
        public void PlacesControls()
        {
            Panel parent = new Panel { Width = 300, Height = 200 };
            Button child = new Button { Width = 101, Height = 50, Left = 5, Top = 6 };
            // "H" centres only across: (300 - 101) / 2 = 99 in integer division, and Top stays 6.
            FrmUIDesign.AlignmentCenter(child, parent, "H");
            Assert.Equal(new Point(99, 6), child.Location);
            // "V" centres only down: (200 - 50) / 2 = 75, and Left stays 99.
            FrmUIDesign.AlignmentCenter(child, parent, "V");
            Assert.Equal(new Point(99, 75), child.Location);
            child.Location = new Point(0, 0);
            // With no direction given, both axes are centred.
            FrmUIDesign.AlignmentCenter(child, parent);
            Assert.Equal(new Point(99, 75), child.Location);
            // A zero margin leaves that axis alone.
            FrmUIDesign.LocateRightBottom(child, parent, 10);
            // Left becomes 300 - 101 - 10 = 189; Top stays 75.
            Assert.Equal(new Point(189, 75), child.Location);
            FrmUIDesign.LocateRightBottom(child, parent, 0, 20);
            // A 20-pixel bottom margin gives 200 - 50 - 20 = 130; Left stays 189.
            Assert.Equal(new Point(189, 130), child.Location);
        }

        [Fact]
        public void DrawsThePanelBorderFromAPaintHandler()
        {
            using (Form form = new Form())
            {
                Panel all = new Panel { Size = new Size(40, 30) };
                Panel left = new Panel { Size = new Size(40, 30), Top = 40 };
                // SetPanelBorder draws with the PaintEventArgs, so it must run inside a Paint
                // handler. With no side given, all four edges are drawn; "L" draws only the left
                // edge.
                all.Paint += (s, e) => new FrmUIDesign().SetPanelBorder(all, e, 255, 0, 0);
                left.Paint += (s, e) => new FrmUIDesign().SetPanelBorder(left, e, 0, 0, 255, "L");
                form.Controls.Add(all);
                form.Controls.Add(left);
                form.Show();
                Bitmap bmp = new Bitmap(40, 30);
                // DrawToBitmap raises Paint, which draws the border into the bitmap.
                all.DrawToBitmap(bmp, new Rectangle(0, 0, 40, 30));
                // The left edge and the bottom-right corner are red, while the centre is not.
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(0, 15).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), bmp.GetPixel(39, 29).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bmp.GetPixel(20, 15).ToArgb());
                left.DrawToBitmap(bmp, new Rectangle(0, 0, 40, 30));
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(0, 15).ToArgb());
                // With "L", the right edge is not painted blue.
                Assert.NotEqual(Color.Blue.ToArgb(), bmp.GetPixel(39, 15).ToArgb());
            }
        }

        [Fact]
        public void MakesAQrCodeThatReadsBack()
        {
            FrmUIDesign ui = new FrmUIDesign();
            // The default image is 120 pixels wide.
            Bitmap code = (Bitmap)ui.intQrCode("hello QR 123");
            Assert.Equal(120, code.Width);
            Assert.Equal("hello QR 123", new BarcodeReader().Decode(code).Text);
            // The size and a hex foreground colour can be given.
            Bitmap red = (Bitmap)ui.intQrCode("x", 200, "#FF0000");
            Assert.Equal(200, red.Height);
            // No text gives the default text.
            Assert.Equal("http://pay.example/pay.php?iname=demo", new BarcodeReader().Decode((Bitmap)ui.intQrCode("  ")).Text);
        }
    }
}
