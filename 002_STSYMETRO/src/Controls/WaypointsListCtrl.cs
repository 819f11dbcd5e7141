/*
 * Shows waypoint entries as a paged list of fixed-height rows, with a footer of back, next, rename
 * and delete image buttons, all drawn by hand into an off-screen buffer. InitVisibleItems turns
 * the current page of Items into ItemInternal records that hold each row's precomputed rectangles
 * and selection flag. OnPaint draws those records and the footer, and the mouse handlers hit-test
 * against the same rectangles. A press selects a row and remembers which footer button it landed
 * on; the release acts only if it ends on that same button. Selection, picture taps and button
 * releases reach the owner through the four events.
 */
namespace ST.SYMETRO.Controls {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Windows.Forms;
    using ST.Common.Helpers;
    using ST.SYMETRO.Classes;
    using ST.SYMETRO.Controls;
    using ST.SYMETRO.Properties;

    /// <summary>
    /// Owner-drawn list control; callers fill Items and handle the events, while paging and
    /// selection are kept internally in currentPage and visibleItems.
    /// </summary>
    public class WaypointsListCtrl : Control {
        public event EventHandler<WaypointsListCtrlEventArgs> SelectionChanged;
        public event EventHandler<WaypointsListCtrlEventArgs> RenameButtonClick;
        public event EventHandler<WaypointsListCtrlEventArgs> DeleteButtonClick;
        public event EventHandler<WaypointsListCtrlEventArgs> PictureClick;

        private Brush whiteBrush = new SolidBrush(Color.White);
        private Brush grayBrush = new SolidBrush(Color.FromArgb(240, 240, 240));
        private Brush blackBrush = new SolidBrush(Color.Black);
        private Brush greenBrush = new SolidBrush(Color.LightGreen);
        private Brush backgroundBrush = new SolidBrush(Color.FromArgb(128, 128, 128));
        private Brush footerBackgroundBrush = new SolidBrush(Color.White);
        private Image normalImage = Resources.Button_Normal_80x50;
        private Image pressedImage = Resources.Button_Pressed_80x50;
        private Image backNormalImage = Resources.Back_Normal;
        private Image backPressedImage = Resources.Back_Pressed;
        private Image nextNormalImage = Resources.Next_Normal;
        private Image nextPressedImage = Resources.Next_Pressed;
        private Image deleteNormalImage = Resources.Delete_Normal;
        private Image deletePressedImage = Resources.Delete_Pressed;
        private Image renameNormalImage = Resources.Rename_Normal;
        private Image renamePressedImage = Resources.Rename_Pressed;
        private Pen blackPen = new Pen(Color.Black, 1);
        /// <summary>
        /// Layout sizes in pixels for the full-size form factor; the constructor halves them for
        /// QVGA.
        /// </summary>
        private int footerHeight = 70;
        private int leftTextMargin = 5;
        private int rightTextMargin = 5;
        private int topTextMargin = 5;
        private int bottomTextMargin = 5;
        private int leftFooterMargin = 10;
        private int rightFooterMargin = 10;
        private int pageItemsCount = 10;
        private Font textFont;
        private Font itemTextFont;
        private int itemHeight;
        /// <summary>
        /// Zero-based page index; InitVisibleItems clamps it to the range 0..MaxPage.
        /// </summary>
        private int currentPage = 0;
        /// <summary>
        /// Footer button rectangles stay Empty until the first DrawFooter call fills them, and they
        /// are not recomputed after that.
        /// </summary>
        private Rectangle leftButtonRect = Rectangle.Empty;
        private Rectangle rightButtonRect = Rectangle.Empty;
        private Rectangle renameButtonRect = Rectangle.Empty;
        private Rectangle deleteButtonRect = Rectangle.Empty;
        /// <summary>
        /// Rectangle of the footer button under the last press, or Empty; buttons are matched by
        /// value against this to choose the pressed image and to confirm a click on release.
        /// </summary>
        private Rectangle mouseDownRect = Rectangle.Empty;
        private WaypointsListCtrlItems items;
        /// <summary>
        /// Rows of the current page only, rebuilt as new objects by InitVisibleItems; null until
        /// the first build, which OnPaint triggers.
        /// </summary>
        private List<ItemInternal> visibleItems;
        private DoubleBufferingHelper dbh = new DoubleBufferingHelper();
        /// <summary>
        /// Colour-key attributes so PaintResources.KeyColor pixels in the button images come out
        /// transparent.
        /// </summary>
        private ImageAttributes attr = new ImageAttributes();

        public WaypointsListCtrl() {
            // Runs the setter before the QVGA footer height is applied, so this first itemHeight
            // comes from the default footer and current size; OnResize recomputes it.
            PageItemsCount = 10;

            this.textFont = PaintResources.MessageBoxFont;
            this.itemTextFont = PaintResources.WindowFont;
            this.attr.SetColorKey(PaintResources.KeyColor, PaintResources.KeyColor);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                this.footerHeight = 35;
                this.leftTextMargin = 2;
                this.rightTextMargin = 2;
                this.topTextMargin = 2;
                this.bottomTextMargin = 2;
                this.leftFooterMargin = 5;
                this.rightFooterMargin = 5;
            }

            // Created last and handed this control as owner.
            this.items = new WaypointsListCtrlItems(this);
        }

        /// <summary>
        /// Rows per page; the setter divides by it, so it expects a positive value.
        /// </summary>
        public int PageItemsCount {
            get { return this.pageItemsCount; }
            set {
                this.pageItemsCount = value;
                // Example: client height 570, footer 70 and 10 rows give 50 pixels per row. Rows
                // already built keep their old rectangles until InitVisibleItems runs again.
                this.itemHeight = (this.ClientSize.Height - this.footerHeight) / this.PageItemsCount;
                this.Invalidate();
            }
        }

        public WaypointsListCtrlItems Items { get { return this.items; } }
        /// <summary>
        /// Index of the last page, never below 0. Example with 10 per page: 25 items give 25/10 =
        /// 2; 20 items give 2, reduced to 1 because the last page would be empty; 0 items give -1,
        /// clamped to 0.
        /// </summary>
        private int MaxPage {
            get {
                int res = this.items.Count() / this.PageItemsCount;
                if (this.items.Count() % this.PageItemsCount == 0) {
                    res--;
                }
                if (res < 0) {
                    res = 0;
                }
                return res;
            }
        }

        /// <summary>
        /// Leaves an empty, non-null list, so OnPaint draws no rows until InitVisibleItems is
        /// called again; it also neither repaints nor raises events.
        /// </summary>
        internal void Clear() {
            if (this.visibleItems != null) {
                this.visibleItems.Clear();
            }
            this.currentPage = 0;
        }

        /// <summary>
        /// Left empty because OnPaint fills the whole area through the buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent) { }
        protected override void OnPaint(PaintEventArgs e) {
            // The first paint builds page rows lazily; this also raises SelectionChanged with a
            // null item.
            if (this.visibleItems == null) {
                InitVisibleItems(null);
            }

            // Same grey as backgroundBrush; it shows below the last row when a page is not full.
            dbh.Graphics.Clear(Color.FromArgb(128, 128, 128));

            for (int i = 0; i < this.visibleItems.Count; i++) {
                Rectangle itemRect = new Rectangle(0, i * this.itemHeight, this.ClientSize.Width, this.itemHeight);
                // The flag is true for rows 0, 2, 4..., which DrawItem paints white, and grey for
                // the others.
                this.DrawItem(dbh.Graphics, this.visibleItems[i], i % 2 == 0);
            }

            DrawFooter(dbh.Graphics);
            // The border is drawn after the footer so it stays on top, then the buffer is copied
            // to the screen in one step.
            dbh.Graphics.DrawLine(blackPen, 0, 0, this.ClientSize.Width - 1, 0);
            dbh.Graphics.DrawLine(blackPen, this.ClientSize.Width - 1, 0, this.ClientSize.Width - 1, this.ClientSize.Height - 1);
            dbh.Graphics.DrawLine(blackPen, this.ClientSize.Width - 1, this.ClientSize.Height - 1, 0, this.ClientSize.Height - 1);
            dbh.Graphics.DrawLine(blackPen, 0, this.ClientSize.Height - 1, 0, 0);
            dbh.Render(e.Graphics);

            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e) {
            // Row height follows the new size, but visibleItems and the cached footer rectangles
            // are not rebuilt here.
            itemHeight = (this.ClientSize.Height - this.footerHeight) / this.PageItemsCount;
            dbh.ProcessResize(this);
            base.OnResize(e);
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            // visibleItems is walked directly, so it must already have been built by a paint or by
            // InitVisibleItems.
            Point downPoint = new Point(e.X, e.Y);
            ItemInternal pickedItem = null;
            foreach (ItemInternal item in this.visibleItems) {
                var itemRect = item.ItemRect;
                if (itemRect.Contains(downPoint)) {
                    pickedItem = item;
                    break;
                }
            }
            // Buttons are hit-tested even when DrawFooter hides them; paging past either end is
            // undone by the clamp in InitVisibleItems.
            if (this.leftButtonRect.Contains(downPoint)) {
                this.mouseDownRect = this.leftButtonRect;
            } else if (this.rightButtonRect.Contains(downPoint)) {
                this.mouseDownRect = this.rightButtonRect;
            } else if (this.renameButtonRect.Contains(downPoint)) {
                this.mouseDownRect = this.renameButtonRect;
            } else if (this.deleteButtonRect.Contains(downPoint)) {
                this.mouseDownRect = this.deleteButtonRect;
            }

            if (pickedItem != null) {
                // Single selection: every visible row is reset except the picked one.
                foreach (ItemInternal item in this.visibleItems) {
                    item.Selected = pickedItem == item;
                }

                if (this.SelectionChanged != null) {
                    this.SelectionChanged(this, new WaypointsListCtrlEventArgs() { Item=pickedItem.Item});
                }
            }

            // PictureRect lies inside its row's ItemRect, so a picture hit always belongs to
            // pickedItem. Rows without a picture keep an Empty rectangle, which contains no point.
            if (pickedItem != null) {
                foreach (ItemInternal item in this.visibleItems) {
                    if (item.PictureRect.Contains(downPoint)) {
                        if (this.PictureClick == null) {
                            break;
                        }

                        this.PictureClick(this, new WaypointsListCtrlEventArgs() { Item=pickedItem.Item});
                        break;
                    }
                }
            }
            this.Invalidate();
        }
        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);

            Point upPoint = new Point(e.X, e.Y);
            ItemInternal selectedItem = null;
            // The first selected visible row, or null when nothing on this page is selected.
            foreach (ItemInternal item in this.visibleItems) {
                if (item.Selected) {
                    selectedItem = item;
                    break;
                }
            }

            // A button acts only when the press and the release both fall on it; sliding off
            // before release cancels. InitVisibleItems then rebuilds the rows, which drops the
            // selection and raises SelectionChanged with null.
            if (this.leftButtonRect.Contains(upPoint) && this.mouseDownRect == this.leftButtonRect) {
                this.currentPage--;
                InitVisibleItems(null);
            } else if (this.rightButtonRect.Contains(upPoint) && this.mouseDownRect == this.rightButtonRect) {
                this.currentPage++;
                InitVisibleItems(null);
            } else if (this.renameButtonRect.Contains(upPoint) && this.mouseDownRect == this.renameButtonRect) {
                // Rename and Delete are raised even with no selection, passing a null item, so
                // handlers must accept null.
                WaypointsListCtrlItem item = selectedItem != null ? selectedItem.Item : null;
                if (this.RenameButtonClick != null) {
                    this.RenameButtonClick(this, new WaypointsListCtrlEventArgs() { Item=item});
                }
            } else if (this.deleteButtonRect.Contains(upPoint) && this.mouseDownRect == this.deleteButtonRect) {
                WaypointsListCtrlItem item = selectedItem != null ? selectedItem.Item : null;
                if (this.DeleteButtonClick != null) {
                    this.DeleteButtonClick(this, new WaypointsListCtrlEventArgs() { Item=item});
                }
            }
            // Cleared after every release so that no button stays drawn as pressed.
            this.mouseDownRect = Rectangle.Empty;
            this.Invalidate();
        }

        /// <summary>
        /// Selection colour overrides the alternating row colours; the picture is drawn after the
        /// text, so it covers any text under it.
        /// </summary>
        private void DrawItem(Graphics graphics, ItemInternal item, bool odd) {
            if (item.Selected) {
                graphics.FillRectangle(this.greenBrush, item.ItemRect);
            } else {
                if (odd) {
                    graphics.FillRectangle(this.whiteBrush, item.ItemRect);
                } else {
                    graphics.FillRectangle(this.grayBrush, item.ItemRect);
                }
            }
            this.DrawText(graphics, item);
            if (item.Item.Picture != null) {
                this.DrawPicture(graphics, item);
            }
        }
        private void DrawText(Graphics graphics, ItemInternal item) {
            SizeF topTextSize = graphics.MeasureString(item.Item.TopText, this.itemTextFont);
            // Each line is left-aligned and centred vertically in its half-row. Example: rect top
            // 55, height 20, text height 14 gives y = 55 + 3 = 58. Width is not measured, so long
            // text runs on under the picture.
            graphics.DrawString(item.Item.TopText, this.itemTextFont, this.blackBrush, item.TopTextRect.Left, (item.TopTextRect.Height - topTextSize.Height) / 2f + item.TopTextRect.Top);
            SizeF bottomTextSize = graphics.MeasureString(item.Item.BottomText, this.itemTextFont);
            graphics.DrawString(item.Item.BottomText, this.itemTextFont, this.blackBrush, item.BottomTextRect.Left, (item.BottomTextRect.Height - bottomTextSize.Height) / 2f + item.BottomTextRect.Top);
        }
        private void DrawPicture(Graphics graphics, ItemInternal item) {
            // Scales the whole bitmap into PictureRect, whose aspect ratio InitVisibleItems
            // already matched.
            graphics.DrawImage(item.Item.Picture, item.PictureRect, new Rectangle(0,0,item.Item.Picture.Width,item.Item.Picture.Height), GraphicsUnit.Pixel);
        }
        private void DrawFooter(Graphics graphics) {
            if (this.leftButtonRect == Rectangle.Empty) {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                    // QVGA uses the images at half size with 5-pixel gaps. Each button is centred
                    // vertically in the footer band: y = Bottom - footerHeight + (footerHeight -
                    // height) / 2.
                    this.leftButtonRect = new Rectangle(leftFooterMargin, this.ClientRectangle.Bottom - footerHeight + (footerHeight - backNormalImage.Height / 2) / 2, backNormalImage.Width/2, backNormalImage.Height/2);
                    this.rightButtonRect = new Rectangle(this.ClientRectangle.Right - rightFooterMargin - nextNormalImage.Width/2, this.ClientRectangle.Bottom - footerHeight + (footerHeight - nextNormalImage.Height/2) / 2, nextNormalImage.Width/2, nextNormalImage.Height/2);
                    int buttonsWidth = renameNormalImage.Width/2 + deleteNormalImage.Width/2 + 5;
                    this.renameButtonRect = new Rectangle((ClientRectangle.Width - buttonsWidth)/2, this.ClientRectangle.Bottom - footerHeight + (footerHeight - renameNormalImage.Height/2)/2, renameNormalImage.Width/2, renameNormalImage.Height/2);
                    this.deleteButtonRect = new Rectangle(renameButtonRect.Right + 5, this.ClientRectangle.Bottom - footerHeight + (footerHeight - deleteNormalImage.Height/2)/2, deleteNormalImage.Width/2, deleteNormalImage.Height/2);
                } else {
                    this.leftButtonRect = new Rectangle(leftFooterMargin, this.ClientRectangle.Bottom - footerHeight + (footerHeight - backNormalImage.Height) / 2, backNormalImage.Width, backNormalImage.Height);
                    this.rightButtonRect = new Rectangle(this.ClientRectangle.Right - rightFooterMargin - nextNormalImage.Width, this.ClientRectangle.Bottom - footerHeight + (footerHeight - nextNormalImage.Height) / 2, nextNormalImage.Width, nextNormalImage.Height);
                    // Rename and delete are centred as a pair. Example: width 480 and two 80-pixel
                    // images with a 10-pixel gap give buttonsWidth 170, rename at x 155 and delete
                    // at 245.
                    int buttonsWidth = renameNormalImage.Width + deleteNormalImage.Width + 10;
                    this.renameButtonRect = new Rectangle((ClientRectangle.Width - buttonsWidth)/2, this.ClientRectangle.Bottom - footerHeight + (footerHeight - renameNormalImage.Height)/2, renameNormalImage.Width, renameNormalImage.Height);
                    this.deleteButtonRect = new Rectangle(renameButtonRect.Right + 10, this.ClientRectangle.Bottom - footerHeight + (footerHeight - deleteNormalImage.Height)/2, deleteNormalImage.Width, deleteNormalImage.Height);
                }
            }

            // Back is shown only past the first page, next only before MaxPage, and rename/delete
            // only when there are items.
            if (this.currentPage > 0) {
                if (this.mouseDownRect == this.leftButtonRect) {
                    graphics.DrawImage(this.backPressedImage, this.leftButtonRect, 0, 0, this.backPressedImage.Width, this.backPressedImage.Height, GraphicsUnit.Pixel, this.attr);
                } else {
                    graphics.DrawImage(this.backNormalImage, this.leftButtonRect, 0, 0, this.backNormalImage.Width, this.backNormalImage.Height, GraphicsUnit.Pixel, this.attr);
                }
            }
            if (this.currentPage < this.MaxPage) {
                if (this.mouseDownRect == this.rightButtonRect) {
                    graphics.DrawImage(this.nextPressedImage, this.rightButtonRect, 0, 0, this.nextPressedImage.Width, this.nextPressedImage.Height, GraphicsUnit.Pixel, this.attr);
                } else {
                    graphics.DrawImage(this.nextNormalImage, this.rightButtonRect, 0, 0, this.nextNormalImage.Width, this.nextNormalImage.Height, GraphicsUnit.Pixel, this.attr);
                }
            }

            if (this.Items.Count > 0) {
                if (this.mouseDownRect == this.renameButtonRect) {
                    graphics.DrawImage(this.renamePressedImage, this.renameButtonRect, 0, 0, this.renamePressedImage.Width, this.renamePressedImage.Height, GraphicsUnit.Pixel, this.attr);
                } else {
                    graphics.DrawImage(this.renameNormalImage, this.renameButtonRect, 0, 0, this.renameNormalImage.Width, this.renameNormalImage.Height, GraphicsUnit.Pixel, this.attr);
                }

                if (this.mouseDownRect == this.deleteButtonRect) {
                    graphics.DrawImage(this.deletePressedImage, this.deleteButtonRect, 0, 0, this.deletePressedImage.Width, this.deletePressedImage.Height, GraphicsUnit.Pixel, this.attr);
                } else {
                    graphics.DrawImage(this.deleteNormalImage, this.deleteButtonRect, 0, 0, this.deleteNormalImage.Width, this.deleteNormalImage.Height, GraphicsUnit.Pixel, this.attr);
                }
            }
        }

        public void FocusItem(WaypointsListCtrlItem item) {
            int index = -1;
            // Finds the item by reference, since WaypointsListCtrlItem defines no equality of its
            // own.
            for (int i = 0; i < this.items.Count; i++) {
                if (this.items[i] == item) {
                    index = i;
                    break;
                }
            }
            if (index != -1) {
                // Example: index 23 with 10 rows per page moves to page 2, where the item is the
                // fourth row. InitVisibleItems then selects it and raises SelectionChanged with
                // it.
                this.currentPage = index / this.PageItemsCount;
                InitVisibleItems(item);
            }
            // An item not in the list leaves the page and selection unchanged and only repaints.
            this.Invalidate();
        }
        internal void InitVisibleItems(WaypointsListCtrlItem toSelect) {
            // Clamps the page first to MaxPage and then to 0; MaxPage is never negative, so the
            // result is a valid page.
            if (this.currentPage >= this.MaxPage) {
                this.currentPage = this.MaxPage;
            }
            if (this.currentPage <= 0) {
                this.currentPage = 0;
            }
            // New ItemInternal objects replace the old ones, so any earlier selection is lost
            // unless it is toSelect.
            this.visibleItems = new List<ItemInternal>();
            int ypos = 0;
            for (int i = this.currentPage * this.PageItemsCount; i < this.items.Count; i++) {
                if (ypos >= this.PageItemsCount) {
                    break;
                }

                ItemInternal item = new ItemInternal();
                item.Item = this.items[i];
                item.ItemRect = new Rectangle(0, ypos * this.itemHeight, this.ClientSize.Width, this.itemHeight);
                // Splits the row at its midpoint into two text bands inside the margins. Example:
                // row top 50, height 50, margins 5 gives a top band at y 55, height 20, and a
                // bottom band at y 75, height 20.
                item.TopTextRect = new Rectangle(this.leftTextMargin, item.ItemRect.Top + this.topTextMargin, item.ItemRect.Width - this.rightTextMargin - this.leftTextMargin, item.ItemRect.Top + item.ItemRect.Height / 2 - (item.ItemRect.Top + this.topTextMargin));
                item.BottomTextRect = new Rectangle(this.leftTextMargin, item.ItemRect.Top + item.ItemRect.Height / 2, item.ItemRect.Width - this.rightTextMargin - this.leftTextMargin, item.ItemRect.Bottom - this.bottomTextMargin - (item.ItemRect.Top + item.ItemRect.Height / 2));
                if (item.Item.Picture != null) {
                    try {
                        var img = item.Item.Picture;
                        // Keeps the picture's aspect ratio at the row's inner height. Example: a
                        // 64x32 bitmap in a 50-pixel row gets height 40 and width 80, placed 5
                        // pixels from the right edge.
                        var factor = (double)img.Width / (double)img.Height;
                        var height = item.ItemRect.Height - this.topTextMargin - this.bottomTextMargin;
                        var width = (int)(height * factor);
                        item.PictureRect = new Rectangle(item.ItemRect.Right - width - this.rightTextMargin, item.ItemRect.Top + this.topTextMargin, width, height);
                    } catch { }
                }

                if (this.items[i] == toSelect) {
                    item.Selected = true;
                }
                this.visibleItems.Add(item);
                ypos++;
            }

            // Raised on every rebuild, with null when nothing was asked to be selected.
            if (this.SelectionChanged != null) {
                this.SelectionChanged(this, new WaypointsListCtrlEventArgs() { Item = toSelect });
            }
        }

        /// <summary>
        /// Per-row layout and selection state for one visible item; its rectangles are in control
        /// coordinates and valid only for the row height current when it was built.
        /// </summary>
        private class ItemInternal {
            public ItemInternal() {
                this.ItemRect = Rectangle.Empty;
                this.TopTextRect = Rectangle.Empty;
                this.BottomTextRect = Rectangle.Empty;
                this.PictureRect = Rectangle.Empty;
                this.Selected = false;
            }
            public Rectangle ItemRect { get; set; }
            public Rectangle TopTextRect { get; set; }
            public Rectangle BottomTextRect { get; set; }
            public Rectangle PictureRect { get; set; }
            public bool Selected { get; set; }
            public WaypointsListCtrlItem Item { get; set; }
        }
    }

    /// <summary>
    /// Data for one row; the two text lines start empty and Picture is optional. Standalone and Tag
    /// are not read by the control.
    /// </summary>
    public class WaypointsListCtrlItem {
        public WaypointsListCtrlItem() {
            this.TopText = string.Empty;
            this.BottomText = string.Empty;
            this.Standalone = false;
        }
        public string TopText { get; set; }
        public string BottomText { get; set; }
        public bool Standalone { get; set; }
        public object Tag { get; set; }
        public Bitmap Picture { get; set; }
        internal WaypointsListCtrl Parent { get; set; }
    }
    /// <summary>
    /// Item may be null for selection changes from paging or rebuilds, and for rename or delete
    /// with nothing selected.
    /// </summary>
    public class WaypointsListCtrlEventArgs : EventArgs {
        public WaypointsListCtrlItem Item { get; set; }
    }
}
