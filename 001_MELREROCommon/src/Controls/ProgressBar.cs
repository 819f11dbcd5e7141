using System;
using System.Drawing;
using System.Windows.Forms;

namespace ST.Common.Controls
{
    /// <summary>
    /// Progress bar from 0 to 100: the filled part is tiled with Image (ForeColor where there is
    /// none) over BackColor, inside a 1-pixel frame in ForeColor.
    /// </summary>
    public class ProgressBar : Control
    {
        private int value = 0;
        private Image image;

        public int Value
        {
            get { return value; }
            set { this.value = Math.Max(0, Math.Min(100, value)); Invalidate(); }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            Rectangle filled = new Rectangle(0, 0, ClientSize.Width * value / 100, ClientSize.Height);
            if (filled.Width > 0)
            {
                using (Brush brush = image != null ? (Brush)new TextureBrush(image) : new SolidBrush(ForeColor))
                {
                    e.Graphics.FillRectangle(brush, filled);
                }
            }
            using (Pen pen = new Pen(ForeColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            }
            base.OnPaint(e);
        }
    }
}
