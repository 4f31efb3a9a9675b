/*
 * Builds a bitmap from a command's file name and shows it in a scrolling window, or shows why it
 * could not be built. The constructor calls BuildImage, which fills a 24-bit RGB FrameData either
 * from a test pattern or from an image file (a .dsc or .dpx file goes through a temporary .bmp
 * first) and turns it into m_bmp. A negative result leaves its text in ERR.m_errorMsg, which the
 * constructor reads. The form holds m_bmp and disposes it with itself.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using BelriTia;

namespace DPhyGen
{
    /// <summary>
    /// Shows the picture a command's file name stands for: a test pattern built at width x height,
    /// or a .bmp/.jpg image (a .dsc file is decoded first, a .dpx file converted first) scaled to
    /// width x height. If the picture can't be built, the dialog shows why.
    /// </summary>
    public class ImageViewDlg : Form
    {
        private Bitmap m_bmp;

        public ImageViewDlg(Util.CallbackS status, string msg, string fileName, string name, int width, int height, bool rec709)
        {
            string errMsg = "";
            // A negative result means failure; the message comes from ERR.m_errorMsg, which
            // BuildImage clears before it starts.
            if (BuildImage(status, msg, fileName, width, height, rec709) < 0)
            {
                errMsg = string.Format("Can't display \"{0}\": {1}", fileName, ERR.m_errorMsg);
            }

            // The title shows the picture's real size only when there is a picture.
            Text = m_bmp != null ? string.Format("{0} ({1} x {2})", name, m_bmp.Width, m_bmp.Height) : name;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            Panel panel = new Panel();
            panel.Dock = DockStyle.Fill;
            panel.AutoScroll = true;
            Controls.Add(panel);

            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            if (m_bmp != null)
            {
                PictureBox pictureBox = new PictureBox();
                pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
                // Mono's PictureBox leaves a 24 bpp bitmap blank; a 32 bpp ARGB copy (new Bitmap) shows.
                using (Bitmap bmp24 = m_bmp) m_bmp = new Bitmap(bmp24);
                pictureBox.Image = m_bmp;
                panel.Controls.Add(pictureBox);
                // The window fits the picture but stays within 90% of the primary screen's working
                // area, e.g. a 3840 x 2160 picture on a 1920 x 1040 area gives a 1728 x 936 client
                // area, and the panel scrolls the rest.
                ClientSize = new Size(Math.Min(m_bmp.Width, area.Width * 9 / 10), Math.Min(m_bmp.Height, area.Height * 9 / 10));
            }
            else
            {
                Label label = new Label();
                label.Dock = DockStyle.Fill;
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Text = errMsg;
                panel.Controls.Add(label);
                ClientSize = new Size(400, 120);
            }
        }

        private int BuildImage(Util.CallbackS status, string msg, string fileName, int width, int height, bool rec709)
        {
            FrameData fd = new FrameData();
            // The frame asks for 24-bit RGB at the command's size; ReadBMPOrJPG is given the same
            // width and height to scale to.
            fd.videoFormat = FrameConvert.RGB888_24;
            fd.X = width;
            fd.Y = height;
            ERR.m_errorMsg = "";
            int rc;
            if (FrameConvert.IsTestPatName(fileName))
            {
                rc = FrameConvert.BuildTestPatFrame(fd, fileName);
            }
            else
            {
                string ext = Path.GetExtension(fileName).ToUpper();
                string imageFn = fileName;
                string tmpFn = null;
                // rc stays 0 for a .bmp or .jpg file, which is read directly.
                rc = 0;
                if (ext == ".DSC" || ext == ".DPX")
                {
                    // The decoded or converted picture goes to a temporary .bmp that ReadBMPOrJPG
                    // then reads like any other image.
                    tmpFn = FileIO.TempFileWithExt(".bmp");
                    imageFn = tmpFn;
                    if (ext == ".DSC")
                        rc = DSCCodec.DSCDecodeToImageFile(status, msg, fileName, tmpFn, rec709);
                    else
                        rc = DSCCodec.FileConvertImage(fileName, tmpFn);
                }
                else if (!FrameConvert.IsBMPOrJPG(fileName))
                {
                    rc = ERR.RErr(-1, "not an image file or test pattern");
                }
                if (rc >= 0)
                {
                    rc = FrameConvert.ReadBMPOrJPG(fd, imageFn, width, height, 0, false);
                }
                // The temporary file is deleted whether the conversion or the read succeeded or
                // not.
                if (tmpFn != null && File.Exists(tmpFn))
                {
                    FileIO.Delete(tmpFn);
                }
            }
            if (rc < 0)
            {
                return rc;
            }
            // The frame must hold 3 bytes per pixel to be shown as RGB, e.g. 1920 x 1080 needs at
            // least 6,220,800 bytes.
            if (fd.pixels == null || fd.pixels.Length < 3 * fd.X * fd.Y)
            {
                return ERR.RErr(-1, "the pattern has no RGB picture to show");
            }
            return FrameConvert.BuildBMPFromFrameData(fd, ref m_bmp);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && m_bmp != null)
            {
                m_bmp.Dispose();
                m_bmp = null;
            }
            base.Dispose(disposing);
        }
    }
}
