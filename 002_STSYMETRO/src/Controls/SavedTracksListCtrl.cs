/*
 * Draws a paged, owner-drawn list of saved tracks with a footer holding back, next, export, rename
 * and delete buttons. Paint builds the rows of the current page lazily through InitVisibleItems,
 * which lays out each row's checkbox and two text lines; DrawFooter places the buttons once and
 * draws pressed or normal images according to the press recorded on mouse down. A press records
 * the footer button under the pointer, and release acts only if it lands on that same button,
 * changing the page or raising a button event with the selected item. Row clicks select a row, and
 * checkbox clicks keep at most one item checked, raising ItemChecked for every state change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using GpsDataProviderLib;
using ST.Common.Helpers;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;
using System.IO;
using ST.SYMETRO.Forms;

namespace ST.SYMETRO.Controls
{
    public class SavedTracksListCtrl : Control
    {
        /// <summary>
        /// Raised on a row click and also on every InitVisibleItems call, including paging, where
        /// the item is null.
        /// </summary>
        private EventHandler<SavedTracksListCtrlEventArgs> selectionChanged;
        private Font textFont;
        private Font itemTextFont;
        private int itemHeight;
        private int currentPage;
        /// <summary>
        /// Row count per page; it divides both the row height and the paging arithmetic.
        /// </summary>
        private int pageItemsCount = 10;
        /// <summary>
        /// Full list of items across all pages; visibleItems holds only the current page.
        /// </summary>
        private SavedTracksListCtrlItems items;

        /// <summary>
        /// Each footer button has a normal and a pressed image; the pressed one is drawn while
        /// mouseDownRect matches that button.
        /// </summary>
        private Image checkedImage = Resources.Checked;
        private Image uncheckedImage = Resources.Unchecked;
        private Image exportGpxNormalImage = Resources.GPX_Export_Normal;
        private Image exportGpxPressedImage = Resources.GPX_Export_Pressed;
        private Image deleteNormalImage = Resources.Delete_Normal;
        private Image deletePressedImage = Resources.Delete_Pressed;
        private Image renameNormalImage = Resources.Rename_Normal;
        private Image renamePressedImage = Resources.Rename_Pressed;
        private Image backNormalImage = Resources.Back_Normal;
        private Image backPressedImage = Resources.Back_Pressed;
        private Image nextNormalImage = Resources.Next_Normal;
        private Image nextPressedImage = Resources.Next_Pressed;

        private Brush whiteBrush = new SolidBrush(Color.White);
        private Brush grayBrush = new SolidBrush(Color.FromArgb(240, 240, 240));
        private Brush blackBrush = new SolidBrush(Color.Black);
        private Brush greenBrush = new SolidBrush(Color.LightGreen);
        private Brush backgroundBrush = new SolidBrush(Color.FromArgb(128, 128, 128));
        private Pen blackPen = new Pen(Color.Black, 1);

        /// <summary>
        /// Pixel sizes for full-size screens; the constructor halves most of them on QVGA devices.
        /// </summary>
        private int footerHeight = 70;
        private int leftCheckboxMargin = 10;
        private int leftTextMargin = 5;
        private int rightTextMargin = 5;
        private int topTextMargin = 5;
        private int bottomTextMargin = 5;
        private int leftFooterMargin = 10;
        private int rightFooterMargin = 10;

        /// <summary>
        /// Stay Empty until the first DrawFooter call computes them; Contains on an empty rectangle
        /// is false, so presses before then hit nothing.
        /// </summary>
        private Rectangle leftButtonRect = Rectangle.Empty;
        private Rectangle rightButtonRect = Rectangle.Empty;
        private Rectangle exportButtonRect = Rectangle.Empty;
        private Rectangle renameButtonRect = Rectangle.Empty;
        private Rectangle deleteButtonRect = Rectangle.Empty;
        /// <summary>
        /// Footer button that was under the pointer on mouse down, or Empty; it drives the pressed
        /// image and is compared on mouse up to confirm a click.
        /// </summary>
        private Rectangle mouseDownRect = Rectangle.Empty;

        /// <summary>
        /// Layout rows for the current page only, rebuilt by InitVisibleItems; null until the first
        /// paint or first call.
        /// </summary>
        private List<ItemInternal> visibleItems;

        private DoubleBufferingHelper dbh = new DoubleBufferingHelper();
        /// <summary>
        /// Shared by all footer image draws so pixels of the key colour are left transparent.
        /// </summary>
        private ImageAttributes attr = new ImageAttributes();

        public SavedTracksListCtrl()
        {
            // Sets itemHeight using the default footer height and the size at construction;
            // OnResize recomputes it later with the final values.
            PageItemsCount = 10;
            textFont = PaintResources.MessageBoxFont;
            itemTextFont = PaintResources.WindowFont;

            // Using the same colour as both low and high bound makes exactly that one colour
            // transparent.
            attr.SetColorKey(PaintResources.KeyColor, PaintResources.KeyColor);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                footerHeight = 35;
                leftCheckboxMargin = 5;
                leftTextMargin = 2;
                rightTextMargin = 2;
                topTextMargin = 2;
                bottomTextMargin = 2;
                leftFooterMargin = 5;
                rightFooterMargin = 5;
            }

            items = new SavedTracksListCtrlItems(this);
        }

        public event EventHandler<SavedTracksListCtrlEventArgs> SelectionChanged
        {
            // Synchronized accessors lock on the control instance while a handler is attached or
            // removed; the same pattern is used for every event here.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                selectionChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                selectionChanged -= value;
            }
        }

        private EventHandler<SavedTracksListCtrlEventArgs> itemChecked;

        public event EventHandler<SavedTracksListCtrlEventArgs> ItemChecked
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                itemChecked += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                itemChecked -= value;
            }
        }

        private EventHandler<SavedTracksListCtrlEventArgs> exportButtonClick;

        public event EventHandler<SavedTracksListCtrlEventArgs> ExportButtonClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                exportButtonClick += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                exportButtonClick -= value;
            }
        }

        private EventHandler<SavedTracksListCtrlEventArgs> deleteButtonClick;

        public event EventHandler<SavedTracksListCtrlEventArgs> DeleteButtonClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                deleteButtonClick += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                deleteButtonClick -= value;
            }
        }

        private EventHandler<SavedTracksListCtrlEventArgs> renameButtonClick;

        public event EventHandler<SavedTracksListCtrlEventArgs> RenameButtonClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                renameButtonClick += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                renameButtonClick -= value;
            }
        }

        public int PageItemsCount
        {
            get { return pageItemsCount; }
            set
            {
                pageItemsCount = value;
                
                // Integer division, so 400 pixels of height with a 70 pixel footer and 10 rows
                // gives 33 pixels per row; a value of 0 makes this division throw. The rows
                // already built keep their old rectangles until InitVisibleItems runs again.
                itemHeight = (ClientSize.Height - footerHeight) / PageItemsCount;
                
                Invalidate();
            }
        }

        public SavedTracksListCtrlItems Items
        {
            get { return items; }
        }

        /// <summary>
        /// Index of the last page, counted from 0.
        /// </summary>
        private int MaxPage
        {
            get
            {
                // With 10 rows per page, 25 items give 2 with a remainder, so pages 0 to 2; 20
                // items give 2 with no remainder, so the last page is 1.
                int result = items.Count() / PageItemsCount;

                if (items.Count() % PageItemsCount == 0)
                {
                    result--;
                }

                // With no items the division gives 0 and the exact-fit step drops it to -1, so
                // this keeps the last page at 0.
                if (result < 0) result = 0;

                return result;
            }
        }

        /// <summary>
        /// Empties the rows and returns to page 0. OnPaint rebuilds rows only when visibleItems is
        /// null, so no rows are drawn until InitVisibleItems is called again.
        /// </summary>
        internal void Clear()
        {
            if (visibleItems != null)
            {
                visibleItems.Clear();
            }

            currentPage = 0;
        }

        /// <summary>
        /// Left empty because OnPaint clears and fills the whole client area itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Builds the first page on the first paint, when no rows exist yet.
            if (visibleItems == null) InitVisibleItems(null);

            dbh.Graphics.Clear(Color.FromArgb(128, 128, 128));

            for (int i = 0; i < visibleItems.Count; i++)
            {
                Rectangle itemRect = new Rectangle(0, i * itemHeight, ClientSize.Width, itemHeight);

                // Row 0 and every even row get the white brush and odd rows get light gray, since
                // the flag is true for even indices.
                DrawItem(dbh.Graphics, visibleItems[i], i % 2 == 0);
            }

            DrawFooter(dbh.Graphics);

            // The border is drawn last so rows and footer cannot cover it.
            dbh.Graphics.DrawLine(blackPen, 0, 0, ClientSize.Width - 1, 0);
            dbh.Graphics.DrawLine(blackPen, ClientSize.Width - 1, 0, ClientSize.Width - 1, ClientSize.Height - 1);
            dbh.Graphics.DrawLine(blackPen, ClientSize.Width - 1, ClientSize.Height - 1, 0, ClientSize.Height - 1);
            dbh.Graphics.DrawLine(blackPen, 0, ClientSize.Height - 1, 0, 0);

            // All drawing goes to the helper's off-screen Graphics and is copied to the screen in
            // one step here.
            dbh.Render(e.Graphics);

            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            // Recomputes the row height for the new size, but existing rows keep their rectangles
            // until InitVisibleItems rebuilds them.
            itemHeight = (ClientSize.Height - footerHeight) / PageItemsCount;

            dbh.ProcessResize(this);

            base.OnResize(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            Point pointerInfo = new Point(e.X, e.Y);

            ItemInternal invokeSelectionChanged = null;
            SavedTracksListCtrlItem invokeItemChecked = null;

            // The checkbox test comes first because the checkbox lies inside the row, so a
            // checkbox hit both toggles the check and selects the row.
            foreach (ItemInternal item in visibleItems)
            {
                if (item.CheckboxRect.Contains(pointerInfo))
                {
                    invokeItemChecked = item.Item;
                    invokeSelectionChanged = item;
                    break;
                }

                if (item.ItemRect.Contains(pointerInfo))
                {
                    invokeSelectionChanged = item;
                    break;
                }
            }

            // Only the button under the press is recorded; nothing fires until release, which lets
            // OnMouseUp ignore a drag that starts on one button and ends on another.
            if (leftButtonRect.Contains(pointerInfo))
            {
                mouseDownRect = leftButtonRect;
            }
            else if (rightButtonRect.Contains(pointerInfo))
            {
                mouseDownRect = rightButtonRect;
            }
            else if (renameButtonRect.Contains(pointerInfo))
            {
                mouseDownRect = renameButtonRect;
            }
            else if (deleteButtonRect.Contains(pointerInfo))
            {
                mouseDownRect = deleteButtonRect;
            }
            else if (exportButtonRect.Contains(pointerInfo))
            {
                mouseDownRect = exportButtonRect;
            }

            // A checked box is simply unchecked; otherwise every other checked item is unchecked
            // first, so at most one item stays checked.
            if (invokeItemChecked != null)
            {
                if (invokeItemChecked.Checked == true)
                {
                    invokeItemChecked.Checked = false;

                    if (itemChecked != null)
                    {
                        itemChecked(this,
                            new SavedTracksListCtrlEventArgs()
                            {
                                Item = invokeItemChecked
                            });
                    }
                }
                else
                {
                    // Walks all items, not only the visible page, so a check on another page is
                    // cleared too, with one ItemChecked event per cleared item.
                    foreach (var item in items)
                    {
                        if (item.Checked)
                        {
                            item.Checked = false;

                            if (itemChecked != null)
                            {
                                itemChecked(this,
                                    new SavedTracksListCtrlEventArgs()
                                    {
                                        Item = item
                                    });
                            }
                        }
                    }

                    invokeItemChecked.Checked = true;

                    if (itemChecked != null)
                    {
                        itemChecked(this,
                            new SavedTracksListCtrlEventArgs()
                            {
                                Item = invokeItemChecked
                            });
                    }
                }
            }

            // Selection is stored on the row objects, so only one visible row is marked; rows on
            // other pages have no selection state.
            if (invokeSelectionChanged != null)
            {
                foreach (var item in visibleItems)
                {
                    item.Selected = (item == invokeSelectionChanged);
                }

                if (selectionChanged != null)
                {
                    selectionChanged(this,
                        new SavedTracksListCtrlEventArgs()
                        {
                            Item = invokeSelectionChanged.Item
                        });
                }
            }

            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            Point pointerInfo = new Point(e.X, e.Y);

            // The selected row, if any, supplies the item passed to the rename, delete and export
            // events.
            ItemInternal selectedItem = null;

            foreach (ItemInternal item in visibleItems)
            {
                if (item.Selected)
                {
                    selectedItem = item;
                    break;
                }
            }

            // The page buttons act even when their image is hidden; InitVisibleItems then clamps,
            // so back on page 0 goes to -1 and returns to 0.
            if (leftButtonRect.Contains(pointerInfo) && mouseDownRect == leftButtonRect)
            {
                currentPage--;

                InitVisibleItems(null);
            }
            else if (rightButtonRect.Contains(pointerInfo) && mouseDownRect == rightButtonRect)
            {
                currentPage++;

                InitVisibleItems(null);
            }
            else if (renameButtonRect.Contains(pointerInfo) && mouseDownRect == renameButtonRect)
            {
                // With no selected row on this page, handlers receive a null Item and must allow
                // for it.
                var invokeItem = selectedItem != null ? selectedItem.Item : null;

                if (renameButtonClick != null)
                {
                    renameButtonClick(this,
                        new SavedTracksListCtrlEventArgs()
                        {
                            Item = invokeItem
                        });
                }
            }
            else if (deleteButtonRect.Contains(pointerInfo) && mouseDownRect == deleteButtonRect)
            {
                var invokeItem = selectedItem != null ? selectedItem.Item : null;

                if (deleteButtonClick != null)
                {
                    deleteButtonClick(this,
                        new SavedTracksListCtrlEventArgs()
                        {
                            Item = invokeItem
                        });
                }
            }
            else if (exportButtonRect.Contains(pointerInfo) && mouseDownRect == exportButtonRect)
            {
                var invokeItem = selectedItem != null ? selectedItem.Item : null;

                if (exportButtonClick != null)
                {
                    exportButtonClick(this,
                        new SavedTracksListCtrlEventArgs()
                        {
                            Item = invokeItem
                        });
                }
            }

            // Clearing the press here makes the pressed image go back to normal on the repaint
            // that follows.
            mouseDownRect = Rectangle.Empty;

            Invalidate();
        }

        private void DrawItem(Graphics graphics, ItemInternal item, bool odd)
        {
            // The selected colour replaces the stripe colour for that row.
            if (item.Selected)
            {
                graphics.FillRectangle(greenBrush, item.ItemRect);
            }
            else
            {
                graphics.FillRectangle(odd ? whiteBrush : grayBrush, item.ItemRect);
            }

            DrawCheckBox(graphics, item);

            DrawText(graphics, item);
        }

        private void DrawCheckBox(Graphics graphics, ItemInternal item)
        {
            // A local ImageAttributes with the same colour key, disposed at the end of each call.
            ImageAttributes attr = new ImageAttributes();

            attr.SetColorKey(PaintResources.KeyColor, PaintResources.KeyColor);

            if (item.Item.Checked)
            {
                graphics.DrawImage(checkedImage,
                    new Rectangle(item.CheckboxRect.Left, item.CheckboxRect.Top, item.CheckboxRect.Width,
                        item.CheckboxRect.Height),
                    0,
                    0,
                    checkedImage.Width,
                    checkedImage.Height,
                    GraphicsUnit.Pixel,
                    attr);
            }
            else
            {
                graphics.DrawImage(uncheckedImage,
                    new Rectangle(item.CheckboxRect.Left, item.CheckboxRect.Top, item.CheckboxRect.Width,
                        item.CheckboxRect.Height),
                    0,
                    0,
                    uncheckedImage.Width,
                    uncheckedImage.Height,
                    GraphicsUnit.Pixel,
                    attr);
            }
            attr.Dispose();
        }

        private void DrawText(Graphics graphics, ItemInternal item)
        {
            // Each line is centred vertically in its half of the row: for a 25 pixel rect and 15
            // pixel text the line starts 5 pixels below the rect's top.
            var topTextSize = graphics.MeasureString(item.Item.TopText, itemTextFont);
            graphics.DrawString(item.Item.TopText, itemTextFont, blackBrush, item.TopTextRect.Left, (item.TopTextRect.Height - topTextSize.Height) / 2 + item.TopTextRect.Top);

            var bottomTextSize = graphics.MeasureString(item.Item.BottomText, itemTextFont);
            graphics.DrawString(item.Item.BottomText, itemTextFont, blackBrush, item.BottomTextRect.Left, (item.BottomTextRect.Height - bottomTextSize.Height) / 2 + item.BottomTextRect.Top);
        }

        private void DrawFooter(Graphics graphics)
        {
            // Button positions are computed once, on the first paint, from the client size at that
            // moment; later resizes do not move them.
            if (leftButtonRect == Rectangle.Empty)
            {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                {
                    // QVGA draws each image at half its size; each button is centred vertically in
                    // the footer, so a 70 pixel footer and a 50 pixel image put the top 10 pixels
                    // below the footer's top.
                    leftButtonRect = new Rectangle(leftFooterMargin, ClientRectangle.Bottom - footerHeight + (footerHeight - backNormalImage.Height / 2) / 2, backNormalImage.Width / 2, backNormalImage.Height / 2);
                    rightButtonRect = new Rectangle(ClientRectangle.Right - rightFooterMargin - nextNormalImage.Width / 2, ClientRectangle.Bottom - footerHeight + (footerHeight - nextNormalImage.Height / 2) / 2, nextNormalImage.Width / 2, nextNormalImage.Height / 2);

                    // Landscape draws each image at half size, so the group is centered at that size.
                    int buttonsWidth = exportGpxNormalImage.Width / 2 + renameNormalImage.Width / 2 + deleteNormalImage.Width / 2 + 4;

                    exportButtonRect = new Rectangle((ClientRectangle.Width - buttonsWidth) / 2, ClientRectangle.Bottom - footerHeight + (footerHeight - exportGpxNormalImage.Height / 2) / 2, exportGpxNormalImage.Width / 2, exportGpxNormalImage.Height / 2);
                    renameButtonRect = new Rectangle(exportButtonRect.Right + 2, ClientRectangle.Bottom - footerHeight + (footerHeight - renameNormalImage.Height / 2) / 2, renameNormalImage.Width / 2, renameNormalImage.Height / 2);
                    deleteButtonRect = new Rectangle(renameButtonRect.Right + 2, ClientRectangle.Bottom - footerHeight + (footerHeight - deleteNormalImage.Height / 2) / 2, deleteNormalImage.Width / 2, deleteNormalImage.Height / 2);
                }
                else
                {
                    leftButtonRect = new Rectangle(leftFooterMargin, ClientRectangle.Bottom - footerHeight + (footerHeight - backNormalImage.Height) / 2, backNormalImage.Width, backNormalImage.Height);
                    rightButtonRect = new Rectangle(ClientRectangle.Right - rightFooterMargin - nextNormalImage.Width, ClientRectangle.Bottom - footerHeight + (footerHeight - nextNormalImage.Height) / 2, nextNormalImage.Width, nextNormalImage.Height);

                    // The extra 10 pixels cover the two 5 pixel gaps between the three centre
                    // buttons, so the group is centred as a whole.
                    int buttonsWidth = exportGpxNormalImage.Width + renameNormalImage.Width + deleteNormalImage.Width + 10;

                    exportButtonRect = new Rectangle((ClientRectangle.Width - buttonsWidth) / 2, ClientRectangle.Bottom - footerHeight + (footerHeight - exportGpxNormalImage.Height) / 2, exportGpxNormalImage.Width, exportGpxNormalImage.Height);
                    renameButtonRect = new Rectangle(exportButtonRect.Right + 5, ClientRectangle.Bottom - footerHeight + (footerHeight - renameNormalImage.Height) / 2, renameNormalImage.Width, renameNormalImage.Height);
                    deleteButtonRect = new Rectangle(renameButtonRect.Right + 5, ClientRectangle.Bottom - footerHeight + (footerHeight - deleteNormalImage.Height) / 2, deleteNormalImage.Width, deleteNormalImage.Height);
                }
            }

            // Footer background is filled on every paint under the buttons.
            graphics.FillRectangle(backgroundBrush, new Rectangle(0, ClientRectangle.Bottom - footerHeight, ClientSize.Width, footerHeight));

            // Back is shown only past the first page, and next only before MaxPage.
            if (currentPage > 0)
            {
                if (mouseDownRect == leftButtonRect)
                {
                    graphics.DrawImage(backPressedImage, leftButtonRect, 0, 0, backPressedImage.Width, backPressedImage.Height, GraphicsUnit.Pixel, attr);
                }
                else
                {
                    graphics.DrawImage(backNormalImage, leftButtonRect, 0, 0, backNormalImage.Width, backNormalImage.Height, GraphicsUnit.Pixel, attr);
                }
            }

            if (currentPage < MaxPage)
            {
                if (mouseDownRect == rightButtonRect)
                {
                    graphics.DrawImage(nextPressedImage, rightButtonRect, 0, 0, nextPressedImage.Width, nextPressedImage.Height, GraphicsUnit.Pixel, attr);
                }
                else
                {
                    graphics.DrawImage(nextNormalImage, rightButtonRect, 0, 0, nextNormalImage.Width, nextNormalImage.Height, GraphicsUnit.Pixel, attr);
                }
            }

            // Export, rename and delete are drawn only when the list has items.
            if (Items.Count > 0)
            {
                if (mouseDownRect == exportButtonRect)
                {
                    graphics.DrawImage(exportGpxPressedImage, exportButtonRect, 0, 0, exportGpxPressedImage.Width, exportGpxPressedImage.Height, GraphicsUnit.Pixel, attr);
                }
                else
                {
                    graphics.DrawImage(exportGpxNormalImage, exportButtonRect, 0, 0, exportGpxNormalImage.Width, exportGpxNormalImage.Height, GraphicsUnit.Pixel, attr);
                }

                if (mouseDownRect == renameButtonRect)
                {
                    graphics.DrawImage(renamePressedImage, renameButtonRect, 0, 0, renamePressedImage.Width, renamePressedImage.Height, GraphicsUnit.Pixel, attr);
                }
                else
                {
                    graphics.DrawImage(renameNormalImage, renameButtonRect, 0, 0, renameNormalImage.Width, renameNormalImage.Height, GraphicsUnit.Pixel, attr);
                }

                if (mouseDownRect == deleteButtonRect)
                {
                    graphics.DrawImage(deletePressedImage, deleteButtonRect, 0, 0, deletePressedImage.Width, deletePressedImage.Height, GraphicsUnit.Pixel, attr);
                }
                else
                {
                    graphics.DrawImage(deleteNormalImage, deleteButtonRect, 0, 0, deleteNormalImage.Width, deleteNormalImage.Height, GraphicsUnit.Pixel, attr);
                }
            }
        }

        /// <summary>
        /// Finds the item by reference, moves to the page holding it and selects it; index 23 with
        /// 10 rows per page gives page 2. An unknown item leaves the page unchanged.
        /// </summary>
        public void FocusItem(SavedTracksListCtrlItem item)
        {
            int itemIndex = -1;

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] == item)
                {
                    itemIndex = i;
                    break;
                }
            }

            if (itemIndex != -1)
            {
                currentPage = itemIndex / PageItemsCount;
                InitVisibleItems(item);
            }

            Invalidate();
        }

        internal void InitVisibleItems(SavedTracksListCtrlItem toSelect)
        {
            // Clamps the page into the range 0 to MaxPage, so callers may step past either end.
            if (currentPage >= MaxPage)
            {
                currentPage = MaxPage;
            }

            if (currentPage <= 0)
            {
                currentPage = 0;
            }

            visibleItems = new List<ItemInternal>();

            int currentIndex = 0;

            // Takes at most PageItemsCount items starting at the first index of the page; the last
            // page may have fewer rows.
            for (int i = (currentPage * PageItemsCount); i < items.Count; i++)
            {
                if (currentIndex >= PageItemsCount) break;

                ItemInternal item = new ItemInternal();

                item.Item = items[i];
                item.ItemRect = new Rectangle(0, currentIndex * itemHeight, ClientSize.Width, itemHeight);

                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                {
                    // The checkbox is a 20 pixel square on QVGA and 40 pixels otherwise, centred
                    // in the row's height.
                    item.CheckboxRect = new Rectangle(leftCheckboxMargin, (itemHeight - 20) / 2 + item.ItemRect.Top, 20, 20);
                }
                else
                {
                    item.CheckboxRect = new Rectangle(leftCheckboxMargin, (itemHeight - 40) / 2 + item.ItemRect.Top, 40, 40);
                }

                item.TopTextRect = new Rectangle

                    (
                        item.CheckboxRect.Right + leftTextMargin, 
                        item.ItemRect.Top + topTextMargin, 
                        
                        item.ItemRect.Right - rightTextMargin - (item.CheckboxRect.Right + leftTextMargin), 
                        
                        (item.ItemRect.Top + item.ItemRect.Height / 2) - (item.ItemRect.Top + topTextMargin)
                    );
                
                item.BottomTextRect = new Rectangle

                    (
                        item.CheckboxRect.Right + leftTextMargin,

                        item.ItemRect.Top + item.ItemRect.Height / 2,

                        item.ItemRect.Right - rightTextMargin - (item.CheckboxRect.Right + leftTextMargin), 
                        
                        item.ItemRect.Bottom- bottomTextMargin - ( item.ItemRect.Top + item.ItemRect.Height / 2)
                    );

                // Only the requested item is marked selected; a null argument leaves every row
                // unselected.
                if (items[i] == toSelect)
                {
                    item.Selected = true;
                }

                visibleItems.Add(item);

                currentIndex++;
            }

            // Fires on every rebuild, so paging notifies listeners with a null Item.
            if (selectionChanged != null)
            {
                selectionChanged(this,
                    new SavedTracksListCtrlEventArgs()
                    {
                        Item = toSelect
                    });
            }
        }
    }

    /// <summary>
    /// Layout and selection state of one visible row; it exists only for rows on the current page.
    /// </summary>
    internal class ItemInternal
    {
        public ItemInternal()
        {
            ItemRect = Rectangle.Empty;
            CheckboxRect = Rectangle.Empty;
            TopTextRect = Rectangle.Empty;
            BottomTextRect = Rectangle.Empty;
        }

        public Rectangle ItemRect { get; set; }

        public Rectangle CheckboxRect { get; set; }

        public Rectangle TopTextRect { get; set; }

        public Rectangle BottomTextRect { get; set; }

        public bool Selected { get; set; }

        public SavedTracksListCtrlItem Item { get; set; }
    }

    /// <summary>
    /// One saved track entry as shown in the list, with two display lines and its file details.
    /// </summary>
    public class SavedTracksListCtrlItem
    {
        private bool checkedState;

        public SavedTracksListCtrlItem()
        {
            TopText = string.Empty;
            BottomText = string.Empty;

            ExportFile = string.Empty;
            File = string.Empty;
            TrackDescription = string.Empty;

            TrackInfo = null;
            Type = LogType.Unknown;
        }

        public bool Checked
        {
            get { return checkedState; }
            // Each change repaints the owning list when Parent is set.
            set
            {
                checkedState = value;

                if (Parent != null) Parent.Invalidate();
            }
        }

        public string TopText { get; set; }
        public string BottomText { get; set; }

        public string ExportFile { get; set; }
        public string File { get; set; }
        public string TrackDescription { get; set; }

        public SavedTrackInfo TrackInfo { get; set; }
        public LogType Type { get; set; }

        /// <summary>
        /// The list that is repainted when Checked changes; null leaves the item unlinked.
        /// </summary>
        internal SavedTracksListCtrl Parent { get; set; }

        public enum LogType
        {
            Unknown,
            Gst,
            Gpx
        }
    }

    /// <summary>
    /// Carries the item an event refers to, which can be null for page changes and button clicks
    /// with no selection.
    /// </summary>
    public class SavedTracksListCtrlEventArgs : EventArgs
    {
        public SavedTracksListCtrlEventArgs()
        {
        }

        public SavedTracksListCtrlItem Item { get; set; }
    }
}
