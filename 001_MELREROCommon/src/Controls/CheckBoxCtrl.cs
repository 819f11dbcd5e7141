/*
 * Owner-drawn check box that paints a checked or unchecked image followed by its text, and flips
 * its state when clicked. The size is chosen once in the constructor from the screen form factor.
 * A press followed by a release toggles the state and raises CheckStateChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using ST.Common.Helpers;
using ST.SYMETRO.Properties;

namespace ST.Common.Controls
{
    public class CheckBoxCtrl:Control
    {
        DoubleBufferingHelper dbh = new DoubleBufferingHelper();
        ImageAttributes attr = new ImageAttributes();
        private int imageSize = 40;
        Brush brush = new SolidBrush(Color.Black);
        Image normalImage = Resources.Unchecked;
        Image checkedImage = Resources.Checked;

        public CheckBoxCtrl()
        {
            // Pixels of exactly this color in both images are drawn transparent.
            attr.SetColorKey(Color.FromArgb(255, 255, 0), Color.FromArgb(255, 255, 0));
            // Only QVGA gets the 20-pixel image and height; VGA, WVGA and Unknown all use 40.
            if (DeviceHelper.FormFactor == DeviceHelper.DeviceFormFactor.QVGA)
            {
                imageSize = 20;
                this.Height = 20;
            }
            else
            {
                imageSize = 40;
                this.Height = 40;
            }
        }

        bool checkedState;
        public bool Checked
        {
            get { return checkedState; }
            // Setting Checked in code repaints but does not raise CheckStateChanged; only a click
            // does.
            set
            {
                checkedState = value;
                this.Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            dbh.ProcessResize(this);
            base.OnResize(e);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            dbh.Graphics.Clear(Color.White);
            if (checkedState)
            {
                dbh.Graphics.DrawImage(checkedImage, new Rectangle(0, 0, imageSize, imageSize),
                0, 0, checkedImage.Width, checkedImage.Height, GraphicsUnit.Pixel, attr);
            }
            else
            {
                dbh.Graphics.DrawImage(normalImage, new Rectangle(0, 0, imageSize, imageSize),
                0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, attr);
            }
            int gap = 5; //间隔
            if (DeviceHelper.FormFactor == DeviceHelper.DeviceFormFactor.QVGA)
            {
                gap = 2;
            }
            
            SizeF size = dbh.Graphics.MeasureString(Text, this.Font);
            // Text starts to the right of the image plus the gap and is centered vertically: with
            // Height 40 and a string 14 pixels high, it is drawn at y = 13.
            dbh.Graphics.DrawString(Text, this.Font, brush, imageSize + gap, (this.Height - size.Height) / 2);
            dbh.Render(e.Graphics);
            base.OnPaint(e);
        }

        bool mouseDown = false;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDown = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The toggle needs a press seen by this control first. It writes the field directly,
            // so the event is raised before the repaint is requested.
            if (mouseDown)
            {
                checkedState = !checkedState;
                if (CheckStateChanged != null)
                {
                    CheckStateChanged(this, new EventArgs());
                }
                this.Invalidate();
            }
            mouseDown = false;
            base.OnMouseUp(e);
        }

        public event EventHandler CheckStateChanged;
    }
}
