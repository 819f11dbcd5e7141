/*
 * Shows one item of a list at a time, with its text centered and an optional picture, plus left
 * and right arrow buttons that step the selection back and forth. The item collection is built
 * with a reference to this control, and ItemAdded, ItemsCleared and ItemChanged are the hooks that
 * keep selectedIndex and the display in step; items call ItemChanged through their Parent when
 * their text or picture changes. A press on an arrow is recorded in OnMouseDown and acted on in
 * OnMouseUp only if released over the same arrow, and SelectedIndexChanged fires only when that
 * step really moved the index. Each paint goes into a double buffer that is copied out at the end.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Imaging;
using ST.SYMETRO.Classes;
using ST.Common.Helpers;

namespace ST.SYMETRO.Controls
{
    /// <summary>
    /// SpinLabel Control.
    /// </summary>
    public class SpinLabelCtrl : Control
    {
        /// <summary>
        /// Left and right button images.
        /// </summary>
        private Image normalButtonImage = ST.SYMETRO.Properties.Resources.Zoom_Normal_50x50;

        /// <summary>
        /// Left and right button images.
        /// </summary>
        private Image pressedButtonImage = ST.SYMETRO.Properties.Resources.Zoom_Pressed_50x50;

        /// <summary>
        /// Left arrow maks image.
        /// </summary>
        private Image leftForegroundImage = ST.SYMETRO.Properties.Resources.Arrow_Left_Foreground;

        /// <summary>
        /// Right arrow mask image.
        /// </summary>
        private Image rightForegroundImage = ST.SYMETRO.Properties.Resources.Arrow_Right_Foreground;

        /// <summary>
        /// Brush to paint rext.
        /// </summary>
        private Brush brush = new SolidBrush(Color.Black);

        /// <summary>
        /// Pen to paint border.
        /// </summary>
        private Pen pen = new Pen(Color.Black, 1);

        /// <summary>
        /// Items.
        /// </summary>
        private SpinLabelCtrlItems items;

        /// <summary>
        /// Selected item index.
        /// </summary>
        private int selectedIndex = -1;

        /// <summary>
        /// Left down.
        /// </summary>
        private bool leftButtonDown = false;

        /// <summary>
        /// Right down.
        /// </summary>
        private bool rightButtonDown = false;

        /// <summary>
        /// Left button rectangle.
        /// </summary>
        private Rectangle leftButtonRect = Rectangle.Empty;

        /// <summary>
        /// Right button rectangle.
        /// </summary>
        private Rectangle rightButtonRect = Rectangle.Empty;

        /// <summary>
        /// Picture rectangle.
        /// </summary>
        private Rectangle pictureRect = Rectangle.Empty;

        /// <summary>
        /// Border.
        /// </summary>
        private bool border = true;

        /// <summary>
        /// Double buffering image.
        /// </summary>
        private DoubleBufferingHelper dbh = new DoubleBufferingHelper();

        /// <summary>
        /// Image attributes.
        /// </summary>
        private ImageAttributes attr = new ImageAttributes();

        /// <summary>
        /// Constructor.
        /// </summary>
        public SpinLabelCtrl()
        {
            this.items = new SpinLabelCtrlItems(this);
            // Pixels of the key color in any image drawn with these attributes are left
            // transparent, so the button and arrow images cover only their own shapes.
            this.attr.SetColorKey(PaintResources.KeyColor, PaintResources.KeyColor);
        }

        /// <summary>
        /// Items.
        /// </summary>
        public SpinLabelCtrlItems Items
        {
            // Read-only: the collection object stays the same for the control's life, and only its
            // contents change.
            get { return this.items; }
        }

        /// <summary>
        /// Border.
        /// </summary>
        public bool Border
        {
            get { return this.border; }
            // Only decides whether the frame around the text area is drawn; the layout is the same
            // either way.
            set
            {
                this.border = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Selected index.
        /// </summary>
        public int SelectedIndex
        {
            get { return this.selectedIndex; }
            // Out-of-range values are clamped, not rejected: with 3 items, 5 becomes 2 and -1
            // becomes 0, and with no items any value gives -1. Setting this property repaints but
            // does not raise SelectedIndexChanged; only the arrow buttons do.
            set
            {
                if (this.items.Count == 0)
                {
                    this.selectedIndex = -1;
                }
                else if (value < 0)
                {
                    this.selectedIndex = 0;
                }
                else if (value >= this.items.Count)
                {
                    this.selectedIndex = this.items.Count - 1;
                }
                else
                {
                    this.selectedIndex = value;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Selected item.
        /// </summary>
        public SpinLabelCtrlItem SelectedItem
        {
            get
            {
                // An index of -1 means no selection, so the getter returns null instead of
                // indexing the list.
                if (this.SelectedIndex == -1)
                {
                    return null;
                }
                return this.items[this.SelectedIndex];
            }
            set
            {
                // Matches by reference; an item not in the list leaves the selection unchanged.
                for (int idx = 0; idx < this.items.Count; idx++)
                {
                    if (this.items[idx] == value)
                    {
                        this.SelectedIndex = idx;
                        this.Invalidate();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Called when an intem is added.
        /// </summary>
        internal void ItemAdded()
        {
            // Every addition moves the selection back to the first item, whatever was selected
            // before, and raises no SelectedIndexChanged.
            this.selectedIndex = 0;
            this.Invalidate();
        }

        /// <summary>
        /// CAlled when items are cleared.
        /// </summary>
        internal void ItemsCleared()
        {
            // -1 marks an empty selection; the SelectedItem getter then returns null and OnPaint
            // draws no text.
            this.selectedIndex = -1;
            this.Invalidate();
        }

        /// <summary>
        /// Called when a property of an item is changed.
        /// </summary>
        internal void ItemChanged()
        {
            // Called from the SpinLabelCtrlItem setters; a repaint is enough because the index is
            // not affected.
            this.Invalidate();
        }

        /// <summary>
        /// Selected index changed event.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Called when this control is resized
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnResize(EventArgs e)
        {
            int width = ClientSize.Width;
            int height = ClientSize.Height;
                    // Buttons are square, 25 pixels on QVGA devices and 50 otherwise, flush with
                    // the left and right edges and centered vertically: a 60-pixel-high control
                    // with 50-pixel buttons puts both at y = 5.
                    if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                this.leftButtonRect = new Rectangle(0, (height-25) / 2, 25, 25);
                this.rightButtonRect = new Rectangle(width - 25, (height-25) / 2, 25, 25);
            }
            else
            {
                this.leftButtonRect = new Rectangle(0, (height - 50) / 2, 50, 50);
                this.rightButtonRect = new Rectangle(width - 50, (height - 50) / 2, 50, 50);
            }
            // OnPaint, OnMouseDown and OnMouseUp all read the rectangles set above, so drawing and
            // hit testing share one layout.
            this.dbh.ProcessResize(this);
            base.OnResize(e);
        }

        /// <summary>
        /// Called when the background needs painting.
        /// </summary>
        /// <param name="pevent">Event data.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // do nothing
        }

        /// <summary>
        /// Called when this control needs painting.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.dbh.Graphics.Clear(Color.White);
            int width = ClientSize.Width;
            int height = ClientSize.Height;
            // Text area between the buttons, with a 2-pixel gap on each side; height - 1 keeps the
            // bottom border line inside the control. For a 300-pixel-wide control with 50-pixel
            // buttons it starts at x = 52 and is 196 wide. The button widths are reserved even
            // when a button is hidden.
            Rectangle rect = new Rectangle(this.leftButtonRect.Width + 2, 0, width - this.leftButtonRect.Width - this.rightButtonRect.Width - 4, height - 1);
            if (this.border)
            {
                this.dbh.Graphics.DrawRectangle(this.pen, rect);
            }
            // Set again below only while a picture is shown, so a click finds no picture otherwise.
            this.pictureRect = Rectangle.Empty;
            if (this.items.Count > 0 && this.selectedIndex != -1)
            {
                string text = this.items[this.selectedIndex].Text;
                // Measured with the screen Graphics but drawn into the buffer; the text is
                // centered on the whole control, not only on the framed area.
                SizeF size = e.Graphics.MeasureString(text, this.Font);
                this.dbh.Graphics.DrawString(text, this.Font, this.brush, (width - size.Width) / 2, (height - size.Height) / 2);

                // draw picture if present
                Image img = this.items[this.selectedIndex].Picture;
                if (img != null)
                {
                    try
                    {
                        // The picture fills the full height and keeps its aspect ratio: a 40x20
                        // image in a 60-pixel-high control is drawn 120 wide, starting 10 pixels
                        // right of the left button. A failure while drawing skips the picture
                        // without stopping the paint.
                        double imgratio = (double)img.Width / (double)img.Height;
                        int imgheight = height;
                        int imgwidth = (int)(imgheight * imgratio);
                        this.pictureRect = new Rectangle(this.leftButtonRect.Right + 10, 0, imgwidth, imgheight);
                        this.dbh.Graphics.DrawImage(img, this.pictureRect, new Rectangle(0, 0, img.Width, img.Height), GraphicsUnit.Pixel);
                    }
                    catch
                    {
                        // nothing can be done.
                    }
                }
            }

            // Arrows appear only with two or more items, and each only when it can move: the left
            // one when not on the first item, the right one when not on the last.
            if (this.items.Count > 1)
            {
                if (this.selectedIndex > 0)
                {
                    // The pressed or normal background is drawn first and the arrow image over it,
                    // both with the key-color attributes, so the lower image shows through the
                    // transparent parts.
                    if (this.leftButtonDown)
                    {
                        this.dbh.Graphics.DrawImage(this.pressedButtonImage, this.leftButtonRect, 0, 0,
                            this.pressedButtonImage.Width, this.pressedButtonImage.Height, GraphicsUnit.Pixel, this.attr);
                    }
                    else
                    {
                        this.dbh.Graphics.DrawImage(this.normalButtonImage, this.leftButtonRect, 0, 0,
                            this.normalButtonImage.Width, this.normalButtonImage.Height, GraphicsUnit.Pixel, this.attr);
                    }
                    this.dbh.Graphics.DrawImage(this.leftForegroundImage, this.leftButtonRect, 0, 0,
                        this.leftForegroundImage.Width, this.leftForegroundImage.Height, GraphicsUnit.Pixel, this.attr);
                }

                if (this.selectedIndex < this.items.Count - 1)
                {
                    if (this.rightButtonDown)
                    {
                        this.dbh.Graphics.DrawImage(this.pressedButtonImage, this.rightButtonRect, 0, 0,
                            this.pressedButtonImage.Width, this.pressedButtonImage.Height, GraphicsUnit.Pixel, this.attr);
                    }
                    else
                    {
                        this.dbh.Graphics.DrawImage(this.normalButtonImage, this.rightButtonRect, 0, 0,
                            this.normalButtonImage.Width, this.normalButtonImage.Height, GraphicsUnit.Pixel, this.attr);
                    }
                    this.dbh.Graphics.DrawImage(this.rightForegroundImage, this.rightButtonRect, 0, 0,
                        this.rightForegroundImage.Width, this.rightForegroundImage.Height, GraphicsUnit.Pixel, this.attr);
                }
            }

            // Everything above went into the buffer; this copies it to the screen in one step
            // before the base class raises Paint.
            this.dbh.Render(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// Called when the mouse is down.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Point pt = new Point(e.X, e.Y);
            // Buttons are tested before the picture, so where the picture overlaps a button
            // rectangle the button wins. The rectangles are hit even while that arrow is hidden;
            // the clamped step in OnMouseUp then leaves the index unchanged and no event fires.
            if (this.leftButtonRect.Contains(pt))
            {
                this.leftButtonDown = true;
                this.rightButtonDown = false;
                this.Invalidate();
            }
            else if (this.rightButtonRect.Contains(pt))
            {
                this.leftButtonDown = false;
                this.rightButtonDown = true;
                this.Invalidate();
            }
            else if (this.pictureRect.Contains(pt))
            {
                // The picture click fires on press, not on release, and relies on the pictureRect
                // from the last paint.
                if (this.PictureClick != null)
                {
                    this.PictureClick(this, new EventArgs());
                }
            }
            else
            {
                this.leftButtonDown = false;
                this.rightButtonDown = false;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Called when the mouse is up.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            Point pt = new Point(e.X, e.Y);
            // A step happens only when the release lands on the same arrow that was pressed;
            // sliding off before releasing cancels it.
            if (this.leftButtonDown && this.leftButtonRect.Contains(pt))
            {
                int oldIndex = this.SelectedIndex;
                this.SelectedIndex--;
                // Comparing with oldIndex suppresses the event when clamping stopped the move:
                // pressing left while on index 0 leaves the index at 0.
                if (this.SelectedIndexChanged != null && oldIndex != this.SelectedIndex)
                {
                    this.SelectedIndexChanged(this, new EventArgs());
                }
            }
            else if (this.rightButtonDown && this.rightButtonRect.Contains(pt))
            {
                int oldIndex = this.SelectedIndex;
                this.SelectedIndex++;
                if (this.SelectedIndexChanged != null && oldIndex != this.SelectedIndex)
                {
                    this.SelectedIndexChanged(this, new EventArgs());
                }
            }
            // Both flags are reset on every release so the pressed image never sticks, and the
            // repaint shows the arrows in their normal state.
            this.leftButtonDown = false;
            this.rightButtonDown = false;
            this.Invalidate();

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Occures when the picture is clicked.
        /// </summary>
        public event EventHandler PictureClick;
    }

    /// <summary>
    /// SpinLabelCtrl Item.
    /// </summary>
    public class SpinLabelCtrlItem
    {
        /// <summary>
        /// Text.
        /// </summary>
        private string text = string.Empty;

        /// <summary>
        /// Picture.
        /// </summary>
        private Image picture;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SpinLabelCtrlItem()
        {
        }

        /// <summary>
        /// Text.
        /// </summary>
        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                // Without a Parent the change is only stored; once attached, the owning control
                // repaints to show it.
                if (this.Parent != null)
                {
                    this.Parent.ItemChanged();
                }
            }
        }

        /// <summary>
        /// Picture.
        /// </summary>
        public Image Picture
        {
            get { return this.picture; }
            set
            {
                this.picture = value;
                // Same notification as Text, so a new or removed picture shows on the next paint
                // of the owning control.
                if (this.Parent != null)
                {
                    this.Parent.ItemChanged();
                }
            }
        }

        /// <summary>
        /// Parent.
        /// </summary>
        internal SpinLabelCtrl Parent { get; set; }
    }
}
