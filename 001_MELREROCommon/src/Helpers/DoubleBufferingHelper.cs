using System;
using System.Drawing;
using System.Windows.Forms;

namespace ST.Common.Helpers
{
    /// <summary>
    /// Back buffer for flicker-free painting: controls draw into Graphics, then Render copies the
    /// whole buffer to the screen at once. Valid from construction; a zero size keeps a 1x1 buffer.
    /// </summary>
    public class DoubleBufferingHelper
    {
        private Bitmap image;
        private Graphics graphics;

        public DoubleBufferingHelper()
        {
            ProcessResize(1, 1);
        }

        public Graphics Graphics
        {
            get { return graphics; }
        }

        public Image Image
        {
            get { return image; }
        }

        public void ProcessResize(Control control)
        {
            ProcessResize(control.ClientSize.Width, control.ClientSize.Height);
        }

        public void ProcessResize(int width, int height)
        {
            width = Math.Max(width, 1);
            height = Math.Max(height, 1);
            if (image != null && image.Width == width && image.Height == height)
            {
                return;
            }
            if (graphics != null)
            {
                graphics.Dispose();
                image.Dispose();
            }
            image = new Bitmap(width, height);
            graphics = Graphics.FromImage(image);
        }

        public void Render(Graphics target)
        {
            target.DrawImage(image, 0, 0);
        }
    }
}
