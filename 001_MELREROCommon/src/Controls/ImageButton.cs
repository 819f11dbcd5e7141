/*
 * Button drawn from bitmaps: a pressed, normal or disabled image chosen by state, an optional
 * foreground image over it, and centered text. Mouse down and up only set or clear the pressed
 * flag and repaint; click handling is left to the SmartClickingControl base. Every property setter
 * invalidates, so a change appears at once. Painting goes through an off-screen helper that is
 * sized in OnResize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using ST.Common.Helpers;

namespace ST.Common.Controls
{
    public class ImageButton : SmartClickingControl
    {
        Bitmap normalImage;
        Bitmap pressedImage;
        Bitmap disabledImage;
        Bitmap foregroundImage;
        bool pressed = false;
        Color keyColor;
        Color disabledColor;

        DoubleBufferingHelper doubleBufferingHelper = new DoubleBufferingHelper();

        public ImageButton()
        {
            // The key and disabled colors are copied once from BackColor and ForeColor as they are
            // at construction; later changes to those properties do not update them.
            keyColor = this.BackColor;
            disabledColor = this.ForeColor;
        }

        public Bitmap NormalImage
        {
            get
            {
                return this.normalImage;
            }
            set
            {
                this.normalImage = value;
                this.Invalidate();
            }
        }

        public Bitmap PressedImage
        {
            get
            {
                return this.pressedImage;
            }
            set
            {
                this.pressedImage = value;
                this.Invalidate();
            }
        }

        public Bitmap DisabledImage
        {
            get
            {
                return this.disabledImage;
            }
            set
            {
                this.disabledImage = value;
                this.Invalidate();
            }
        }

        public Bitmap ForegroundImage
        {
            get
            {
                return this.foregroundImage;
            }
            set
            {
                this.foregroundImage = value;
                this.Invalidate();
            }
        }

        public Color KeyColor
        {
            get
            {
                return this.keyColor;
            }
            set
            {
                this.keyColor = value;
                this.Invalidate();
            }
        }

        public Color DisabledColor
        {
            get
            {
                return this.disabledColor;
            }
            set
            {
                this.disabledColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Hiding Enabled and Text with new adds the repaint, but only when they are set through an
        /// ImageButton reference.
        /// </summary>
        public new bool Enabled
        {
            get
            {
                return base.Enabled;
            }
            set
            {
                base.Enabled = value;
                this.Invalidate();
            }
        }

        public new String Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                this.Invalidate();
            }
        }


        protected override void OnMouseDown(MouseEventArgs e)
        {
            // pressed is set on any mouse button and cleared on any release, wherever the pointer
            // is at that moment.
            pressed = true;
            this.Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            pressed = false;
            this.Invalidate();
            base.OnMouseUp(e);
        }


        protected override void OnResize(EventArgs e)
        {
            // Here the base handler, and so any Resize subscribers, run before the helper gets the
            // new client size.
            base.OnResize(e);
            doubleBufferingHelper.ProcessResize(this.ClientSize.Width, this.ClientSize.Height);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush brush = new SolidBrush(this.BackColor))
            {
                doubleBufferingHelper.Graphics.FillRectangle(brush, this.ClientRectangle);
            }

            ImageAttributes ia = new ImageAttributes();
            // A fresh attribute set for each paint makes KeyColor pixels transparent in every
            // image drawn below, and it is disposed once the images are done.
            ia.SetColorKey(this.keyColor, this.keyColor);
            // Image choice falls through in order: a pressed button needs a pressed image;
            // otherwise an enabled button uses the normal image and a disabled one the disabled
            // image. An enabled button without a normal image shows only the back color.
            if (this.pressed && this.pressedImage != null)
            {
                doubleBufferingHelper.Graphics.DrawImage(this.pressedImage, this.ClientRectangle,
                    0, 0, this.pressedImage.Width, this.pressedImage.Height, GraphicsUnit.Pixel, ia);
            }
            else if (this.Enabled && this.normalImage != null)
            {
                doubleBufferingHelper.Graphics.DrawImage(this.normalImage, this.ClientRectangle,
                    0, 0, this.normalImage.Width, this.normalImage.Height, GraphicsUnit.Pixel, ia);
            }
            else if (!this.Enabled && this.disabledImage != null)
            {
                doubleBufferingHelper.Graphics.DrawImage(this.disabledImage, this.ClientRectangle,
                    0, 0, this.disabledImage.Width, this.disabledImage.Height, GraphicsUnit.Pixel, ia);
            }

            // The foreground image is stretched over the whole client area, on top of whichever
            // state image was drawn, with the same color key.
            if (this.foregroundImage != null)
            {
                doubleBufferingHelper.Graphics.DrawImage(this.foregroundImage, this.ClientRectangle,
                    0, 0, this.foregroundImage.Width, this.foregroundImage.Height, GraphicsUnit.Pixel, ia);
            }
            ia.Dispose();

            if (this.Text != null && this.Text.Length > 0)
            {
                SizeF stringSize = doubleBufferingHelper.Graphics.MeasureString(this.Text, this.Font);

                // Text uses ForeColor when the button is enabled and DisabledColor otherwise.
                Color color = this.Enabled ? this.ForeColor : this.DisabledColor;
                using (Brush brush = new SolidBrush(color))
                {
                    // Pressed text shifts one pixel right and down: a 40-pixel-wide string in a
                    // 100-pixel-wide button is drawn at x = 30, or at x = 31 while pressed.
                    if (this.pressed)
                    {
                        doubleBufferingHelper.Graphics.DrawString(this.Text, this.Font, brush, (this.ClientSize.Width - stringSize.Width) / 2 + 1,
                            (this.ClientSize.Height - stringSize.Height) / 2 + 1);
                    }
                    else
                    {
                        doubleBufferingHelper.Graphics.DrawString(this.Text, this.Font, brush, (this.ClientSize.Width - stringSize.Width) / 2,
                            (this.ClientSize.Height - stringSize.Height) / 2);
                    }
                }
            }

            doubleBufferingHelper.Render(e.Graphics);
            base.OnPaint(e);
        }
    }
}
