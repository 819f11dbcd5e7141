/*
 * Paints a frame with its caption set into the top edge. Everything is composed in an off-screen
 * buffer, and OnResize hands the client size to that buffer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ST.Common.Helpers;

namespace ST.Common.Controls
{
    public class GroupBox: Control
    {
        DoubleBufferingHelper dbHelper = new DoubleBufferingHelper();
        float penWidth = 1.5f;

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush brush = new SolidBrush(this.BackColor))
            {
                dbHelper.Graphics.FillRectangle(brush, this.ClientRectangle);
            }
            // The frame is inset 10 pixels at the left and top but 20 at the right and bottom: for
            // a 200 by 100 client it runs from (10,10) to (180,80). The last point repeats the
            // first.
            Point[] points = new Point[]{
                    new Point(10, 10),
                    new Point(this.ClientSize.Width - 20, 10),
                    new Point(this.ClientSize.Width - 20, this.ClientSize.Height - 20),
                    new Point(10, this.ClientSize.Height - 20),
                    new Point(10, 10)
            };
            using (Pen pen = new Pen(this.ForeColor, penWidth))
            {
                dbHelper.Graphics.DrawPolygon(pen, points);
            }
            //画图例边框矩形
            if (this.Text.Length != 0)
            {
                //得到文件集体的大小
                SizeF strSize = dbHelper.Graphics.MeasureString(this.Text, this.Font);
                //画BackColor属性的实例对象
                using (Brush brush = new SolidBrush(this.BackColor))
                {
                    // This strip blanks the frame line behind the caption. It is centered on y =
                    // 10 and starts at x = 15, 5 pixels before the text at x = 20, with 5 pixels
                    // to spare after it.
                    dbHelper.Graphics.FillRectangle(brush, 15, 10 - (int)(strSize.Height / 2), (int)strSize.Width + 10, (int)strSize.Height);
                }
                using (Brush brush = new SolidBrush(this.ForeColor))
                {
                    dbHelper.Graphics.DrawString(this.Text, this.Font, brush, 20, 10 - strSize.Height / 2);
                }
            }

            dbHelper.Render(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnResize(EventArgs e)
        {
            dbHelper.ProcessResize(ClientSize.Width, ClientSize.Height);
            base.OnResize(e);
        }

        public float PenWidth
        {
            get
            {
                return this.penWidth;
            }
            // No repaint is requested here, so a new width shows at the next paint.
            set
            {
                this.penWidth = value;
            }
        }
    }
}
