/*
 * Draws a compass: a black circle with N, E, S and W labels around it and, when a bearing is set,
 * a blue needle turned about the center by that bearing. Painting goes into a double-buffering
 * helper that OnResize keeps in step with the client size, and the finished image is copied to the
 * screen in one Render call at the end of OnPaint. Setting Bearing invalidates the control, so the
 * needle follows each new value, and null removes it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using ST.SYMETRO.Classes;
using ST.Common.Helpers;

namespace ST.SYMETRO.Controls
{
    /// <summary>
    /// Simple compass control.
    /// </summary>
    public class SimpleCompassCtrl : Control
    {
        /// <summary>
        /// Bearing.
        /// </summary>
        private double? bearing = null;

        /// <summary>
        /// Double buffering helper object.
        /// </summary>
        private DoubleBufferingHelper doubleBufferingHelper = new DoubleBufferingHelper();

        /// <summary>
        /// Constructor.
        /// </summary>
        public SimpleCompassCtrl()
        {
            // Default gap in pixels between the circle and the edge of the square the letters sit
            // in; the Margin setter does not invalidate, so a later change shows only on the next
            // repaint.
            this.Margin = 20;
        }

        /// <summary>
        /// Bearing.
        /// </summary>
        public double? Bearing
        {
            get { return this.bearing; }
            // Any assignment, including null, repaints; a null bearing draws the circle and
            // letters with no needle.
            set
            {
                this.bearing = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Margin.
        /// </summary>
        public int Margin { get; set; }

        /// <summary>
        /// Called when the background needs painting.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Called when the control needs painting.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The buffer is cleared to white here, not in OnPaintBackground, which is left empty,
            // so each frame starts from a blank image.
            this.doubleBufferingHelper.Graphics.Clear(Color.White);
            // Worked example for a 200x150 client and Margin 20: size is 150, circleSize is 110,
            // and the circle's bounding box starts at (45, 20), so it is centered in both
            // directions.
            int size = Math.Min(this.ClientSize.Width, this.ClientSize.Height);
            int circleSize = size - 2 * this.Margin;
            int x = this.ClientSize.Width / 2;
            int y = this.ClientSize.Height / 2;
            this.doubleBufferingHelper.Graphics.DrawEllipse(PaintResources.BlackPen, new Rectangle((this.ClientSize.Width - circleSize) / 2, (this.ClientSize.Height - circleSize) / 2, circleSize, circleSize));
            SizeF sizeN = doubleBufferingHelper.Graphics.MeasureString("N", PaintResources.MapTextFont);
            // Each letter sits at the inner edge of a centered square of side size and is offset
            // by its measured size so it stays inside: in the example, N starts at y = 75 - 75 = 0
            // and S ends at y = 150.
            this.doubleBufferingHelper.Graphics.DrawString("N", PaintResources.MapTextFont, PaintResources.BlackBrush, this.ClientSize.Width / 2 - sizeN.Width / 2, y - size / 2);
            SizeF sizeE = doubleBufferingHelper.Graphics.MeasureString("E", PaintResources.MapTextFont);
            this.doubleBufferingHelper.Graphics.DrawString("E", PaintResources.MapTextFont, PaintResources.BlackBrush, x + size / 2 - sizeE.Width, this.ClientSize.Height / 2 - sizeE.Height / 2);
            SizeF sizeS = doubleBufferingHelper.Graphics.MeasureString("S", PaintResources.MapTextFont);
            this.doubleBufferingHelper.Graphics.DrawString("S", PaintResources.MapTextFont, PaintResources.BlackBrush, this.ClientSize.Width / 2 - sizeS.Width / 2, y + size / 2 - sizeS.Height);
            SizeF sizeW = doubleBufferingHelper.Graphics.MeasureString("W", PaintResources.MapTextFont);
            this.doubleBufferingHelper.Graphics.DrawString("W", PaintResources.MapTextFont, PaintResources.BlackBrush, x - size / 2, this.ClientSize.Height / 2 - sizeE.Height / 2);

            // draw bearing pointer
            if (this.bearing.HasValue)
            {
                // The needle is a quadrilateral 2 pixels wide at the top end and 10 pixels wide at
                // the bottom end, both ends 5 pixels beyond the circle; in the example, center
                // (100, 75) gives a top y of 15 and a bottom y of 135.
                Point center = new Point(this.ClientSize.Width / 2, this.ClientSize.Height / 2);
                Point top = new Point(center.X - 1, center.Y - circleSize / 2 - 5);
                Point top1 = new Point(center.X + 1, center.Y - circleSize / 2 - 5);
                Point bottom = new Point(center.X - 5, center.Y + circleSize / 2 + 5);
                Point bottom1 = new Point(center.X + 5, center.Y + circleSize / 2 + 5);
                // All four corners turn about the same center by the same angle; the bearing is
                // held in degrees and converted to radians for the rotation.
                top = MathHelper.Rotate(top, center, GpsCalc.DegreeToRadian(this.bearing.Value));
                top1 = MathHelper.Rotate(top1, center, GpsCalc.DegreeToRadian(this.bearing.Value));
                bottom = MathHelper.Rotate(bottom, center, GpsCalc.DegreeToRadian(this.bearing.Value));
                bottom1 = MathHelper.Rotate(bottom1, center, GpsCalc.DegreeToRadian(this.bearing.Value));
                // The corner order walks around the outline, top pair then bottom pair reversed,
                // so the fill and the border form one quadrilateral with no crossing edges.
                Point[] poly = new Point[4] { top, top1, bottom1, bottom };
                this.doubleBufferingHelper.Graphics.FillPolygon(PaintResources.BlueBrush, poly);
                this.doubleBufferingHelper.Graphics.DrawPolygon(PaintResources.BlackPen, poly);
            }
            this.doubleBufferingHelper.Render(e.Graphics);
        }

        /// <summary>
        /// Called when the control is resized.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Passes the new client size to the buffering helper whose Graphics OnPaint draws
            // into.
            this.doubleBufferingHelper.ProcessResize(this.ClientSize.Width, this.ClientSize.Height);
        }
    }
}
