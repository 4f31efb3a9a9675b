using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace WELRONO
{
    public static class ImageHandling
    {
        /// <summary>
        /// Scales image to newWidth x newHeight and rotates it by degRotate degrees (clockwise)
        /// about its centre; uncovered corners are black. Returns a new 24-bit RGB bitmap.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap image, int newWidth, int newHeight, double degRotate)
        {
            Bitmap result = new Bitmap(newWidth, newHeight, PixelFormat.Format24bppRgb);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.Clear(Color.Black);
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.HighQuality;
                if (degRotate != 0)
                {
                    g.TranslateTransform(newWidth / 2.0f, newHeight / 2.0f);
                    g.RotateTransform((float)degRotate);
                    g.TranslateTransform(-newWidth / 2.0f, -newHeight / 2.0f);
                }
                using (ImageAttributes attr = new ImageAttributes())
                {
                    // avoids the half-transparent edge that bicubic scaling leaves at the borders
                    attr.SetWrapMode(WrapMode.TileFlipXY);
                    g.DrawImage(image, new Rectangle(0, 0, newWidth, newHeight), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
                }
            }
            return result;
        }
    }
}
