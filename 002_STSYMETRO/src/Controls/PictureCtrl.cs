/*
 * Draws Picture scaled uniformly to fit the client area and centred; ResizeRedraw makes every
 * resize repaint it at the new scale, and nothing is drawn while Picture is null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ST.SYMETRO.Controls
{
    /// <summary>
    /// Shows Picture as large as fits, centred, with its aspect ratio kept.
    /// </summary>
    public class PictureCtrl : Control
    {
        private Image picture;

        public PictureCtrl()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public Image Picture
        {
            get { return picture; }
            set { picture = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (picture != null)
            {
                // The smaller of the two ratios makes the image fit both ways. Example: a 400x100
                // picture in a 200x100 control gives scale 0.5, so it is drawn 200x50 at (0, 25).
                float scale = Math.Min((float)ClientSize.Width / picture.Width, (float)ClientSize.Height / picture.Height);
                int width = (int)(picture.Width * scale);
                int height = (int)(picture.Height * scale);
                e.Graphics.DrawImage(picture, new Rectangle((ClientSize.Width - width) / 2, (ClientSize.Height - height) / 2, width, height));
            }
            base.OnPaint(e);
        }
    }
}
