/*
 * Draws a row of image buttons, each placed by its own rectangle, and reports which one was
 * pressed. A press records the button under the pointer in pushedIndex and pushedRect and sets
 * mouseDown. The release raises Click with that index and clears the record. OnPaint composes
 * everything in the helper's off-screen Graphics: the background image, then each button's checked
 * or normal image, then the highlighted image over the pressed button while the mouse is down.
 * SetCheck and GetCheck read and write a button's Checked flag by index.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ST.Common.Helpers;

namespace ST.Common.Controls
{
    public class ButtonBar:Control
    {
        /// <summary>
        /// Hides Control.Click with an event that carries the button index, so only handlers
        /// attached through a ButtonBar reference receive it.
        /// </summary>
        public new event EventHandler<ButtonBarClickEventArgs> Click;

        private ButtonBarButtons buttons = new ButtonBarButtons();
        /// <summary>
        /// Rectangle and index of the button under the last press; Empty and -1 mean no button was
        /// hit.
        /// </summary>
        private Rectangle pushedRect = Rectangle.Empty;
        private int pushedIndex = -1;
        private DoubleBufferingHelper dbh = new DoubleBufferingHelper();

        public ButtonBar()
        {
        }

        public ButtonBarButtons Buttons
        {
            get
            {
                return buttons;
            }
        }

        public Image BackgroundImage
        {
            get;
            set;
        }

        /// <summary>
        /// Indexes outside 0..Count-1 are ignored, and a valid change repaints the bar at once.
        /// </summary>
        public void SetCheck(int index, bool check)
        {
            if (index < 0 || index >= buttons.Count)
            {
                return;
            }
            buttons[index].Checked = check;
            this.Invalidate();
        }

        /// <summary>
        /// Returns false for any index outside the list instead of throwing.
        /// </summary>
        public bool GetCheck(int index)
        {
            if (index < 0 || index >= buttons.Count)
            {
                return false;
            }
            return buttons[index].Checked;
        }

        bool mouseDown = false;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Point ptCurrent = new Point(e.X, e.Y);
            pushedRect = Rectangle.Empty;
            pushedIndex = -1;
            // The loop does not stop at the first hit, so where rectangles overlap, the last
            // matching button in list order wins; a button with an Empty rectangle never matches.
            for (int i = 0; i < buttons.Count; ++i)
            {
                if (buttons[i].Rectangle.Contains(ptCurrent))
                {
                    pushedRect = buttons[i].Rectangle;
                    pushedIndex = i;
                }
            }
            mouseDown = true;
            this.Invalidate();
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            mouseDown = false;
            this.Invalidate();
            // Click fires with the index recorded at press time, and the position where the
            // pointer is released is not checked.
            if (pushedRect != Rectangle.Empty && pushedIndex != -1 && Click != null)
            {
                ButtonBarClickEventArgs args = new ButtonBarClickEventArgs();
                args.Index = pushedIndex;
                Click(this, args);
            }
            pushedRect = Rectangle.Empty;
            pushedIndex = -1;
            base.OnMouseUp(e);
        }

        protected override void OnResize(EventArgs e)
        {
            dbh.ProcessResize(this);
            base.OnResize(e);
        }

        /// <summary>
        /// Left empty so no separate background erase happens; OnPaint clears the whole buffer
        /// itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            dbh.Graphics.Clear(this.BackColor);
            if (BackgroundImage != null)
            {
                // The background image is stretched to fill the client area, whatever its own
                // size.
                dbh.Graphics.DrawImage(BackgroundImage, new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height),
                    new Rectangle(0, 0, BackgroundImage.Width, BackgroundImage.Height), GraphicsUnit.Pixel);
            }
            foreach (ButtonBarButton button in buttons)
            {
                if (button.Checked)
                {
                    if (button.CheckedImage != null)
                    {
                        if (!button.Rectangle.IsEmpty)
                        {
                            dbh.Graphics.DrawImage(button.CheckedImage, button.Rectangle,
                                new Rectangle(0, 0, button.CheckedImage.Width, button.CheckedImage.Height), GraphicsUnit.Pixel);
                        }
                    }
                }
                else
                {
                    if (button.NormalImage != null)
                    {
                        if (!button.Rectangle.IsEmpty)
                        {
                            dbh.Graphics.DrawImage(button.NormalImage, button.Rectangle,
                                new Rectangle(0, 0, button.NormalImage.Width, button.NormalImage.Height), GraphicsUnit.Pixel);
                        }
                    }
                }
                // The pressed highlight is matched by rectangle, not by index, so any button that
                // shares the pressed rectangle is overlaid as well.
                if (mouseDown && button.Rectangle == pushedRect && button.HighlightedImage != null)
                {
                    if (!button.Rectangle.IsEmpty)
                    {
                        dbh.Graphics.DrawImage(button.HighlightedImage, button.Rectangle,
                        new Rectangle(0, 0, button.HighlightedImage.Width, button.HighlightedImage.Height), GraphicsUnit.Pixel);
                    }
                }
            }
            dbh.Render(e.Graphics);
            base.OnPaint(e);
        }
    }

    public class ButtonBarButtons:System.Collections.Generic.List<ButtonBarButton>
    {
    }

    public class ButtonBarButton
    {
        public Image NormalImage
        {
            get;
            set;
        }
        public Image CheckedImage
        {
            get;
            set;
        }

        public Image HighlightedImage
        {
            get;
            set;
        }

        public Rectangle Rectangle
        {
            get;
            set;
        }

        public bool Checked
        {
            get;
            set;
        }

        /// <summary>
        /// An Empty rectangle keeps a new button from being drawn or hit until a position is
        /// assigned.
        /// </summary>
        public ButtonBarButton()
        {
            Rectangle = Rectangle.Empty;
        }
    }

    public class ButtonBarClickEventArgs:EventArgs
    {
        public int Index
        {
            get;set;
        }
    }
}
