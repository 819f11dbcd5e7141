/*
 * Paints Text itself inside the client rectangle, turning the two alignment enums into
 * StringFormat settings on every paint. Each property setter and each text change invalidates the
 * control, so the next paint shows the new state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ST.Common.Controls
{
    /// <summary>
    /// Label that places its text by HorizontalTextAlign and VerticalTextAlign inside its fixed
    /// size, with an optional 1-pixel frame in the text colour.
    /// </summary>
    public class AlignLabel : Control
    {
        private HorizontalContentAlignment horizontalTextAlign = HorizontalContentAlignment.Left;
        private VerticalContentAlignment verticalTextAlign = VerticalContentAlignment.Top;
        private bool border = false;

        public AlignLabel()
        {
            // Without ResizeRedraw only newly exposed areas repaint after a resize, and the text
            // would stay aligned to the old size.
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public HorizontalContentAlignment HorizontalTextAlign
        {
            get { return horizontalTextAlign; }
            set { horizontalTextAlign = value; Invalidate(); }
        }

        public VerticalContentAlignment VerticalTextAlign
        {
            get { return verticalTextAlign; }
            set { verticalTextAlign = value; Invalidate(); }
        }

        public bool Border
        {
            get { return border; }
            set { border = value; Invalidate(); }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (StringFormat format = new StringFormat())
            using (Brush brush = new SolidBrush(ForeColor))
            {
                // Left maps to Near and Middle to Center, and any other value falls through to
                // Far; the vertical mapping below works the same way with Top and Center.
                format.Alignment = horizontalTextAlign == HorizontalContentAlignment.Left ? StringAlignment.Near
                    : horizontalTextAlign == HorizontalContentAlignment.Middle ? StringAlignment.Center : StringAlignment.Far;
                format.LineAlignment = verticalTextAlign == VerticalContentAlignment.Top ? StringAlignment.Near
                    : verticalTextAlign == VerticalContentAlignment.Center ? StringAlignment.Center : StringAlignment.Far;
                // Text wider than the rectangle wraps onto further lines, and the whole block is
                // then aligned.
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
            }
            if (border)
            {
                using (Pen pen = new Pen(ForeColor))
                {
                    // A pen rectangle covers width+1 by height+1 pixels, so subtracting 1 keeps
                    // the right and bottom edges on the last visible column and row.
                    e.Graphics.DrawRectangle(pen, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
                }
            }
            base.OnPaint(e);
        }
    }
}
