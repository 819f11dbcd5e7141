/*
 * Hosts TabPageCtrl children and draws their captions itself. Adding to Pages goes through
 * TabPageCtrls.InsertItem to PageAdded, which hides the page, makes it a child, selects the first
 * page ever added and reruns the layout. LayoutPages builds the caption rectangles in page order,
 * so an index into captions is also an index into pages, and both hit-testing and painting rely on
 * that. SelectedIndex swaps page visibility and calls Hidden and Shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace ST.Common.Controls
{
    /// <summary>
    /// Tab control for TabPageCtrl pages: a strip of captions on top, wrapped into as many rows as
    /// the width needs so every caption stays reachable, and the selected page fills the rest. On a
    /// change the old page gets Hidden() and the new one Shown().
    /// </summary>
    public class TabCtrl : Control
    {
        private readonly TabPageCtrls pages;
        /// <summary>
        /// Caption hit areas, one per page in page order, rebuilt by every LayoutPages.
        /// </summary>
        private readonly List<Rectangle> captions = new List<Rectangle>();
        /// <summary>
        /// -1 until the first page is added; after that the setter keeps it inside the page range.
        /// </summary>
        private int selectedIndex = -1;
        private int stripHeight = 0;

        public TabCtrl()
        {
            pages = new TabPageCtrls(this);
            TabHeight = 50;
            LeftPadding = 0;
        }

        public TabPageCtrls Pages
        {
            get { return pages; }
        }

        public int TabHeight { get; set; }

        public int LeftPadding { get; set; }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Out-of-range and unchanged values are ignored silently rather than throwing.
                if (value == selectedIndex || value < 0 || value >= pages.Count)
                {
                    return;
                }
                TabPageCtrl old = selectedIndex >= 0 ? pages[selectedIndex] : null;
                selectedIndex = value;
                pages[selectedIndex].Visible = true;
                // On the very first selection there is no old page, so neither Hidden nor Shown
                // runs; TabCtrl.Shown exists to announce that first page.
                if (old != null)
                {
                    old.Visible = false;
                    old.Hidden();
                    pages[selectedIndex].Shown();
                }
                Invalidate();
            }
        }

        public void Shown()
        {
            if (selectedIndex >= 0)
            {
                pages[selectedIndex].Shown();
            }
        }

        internal void PageAdded(TabPageCtrl page)
        {
            // New pages start hidden so only the selected one shows; the first page added is made
            // visible by the selection below.
            page.Visible = false;
            Controls.Add(page);
            if (selectedIndex < 0)
            {
                SelectedIndex = 0;
            }
            LayoutPages();
        }

        private void LayoutPages()
        {
            captions.Clear();
            int x = LeftPadding, y = 0;
            foreach (TabPageCtrl page in pages)
            {
                int width = TextRenderer.MeasureText(page.Text, Font).Width + 20;
                // A caption that doesn't fit starts a new row, unless it is already first in its
                // row, so an overwide caption gets a row of its own instead of leaving an empty
                // row above it. Example with width 200 and no padding: widths 80, 90 and 60 give a
                // row at 0-80 and 80-170, then 60 wraps to y 50, and stripHeight becomes 100.
                if (x + width > ClientSize.Width && x > LeftPadding)
                {
                    x = LeftPadding;
                    y += TabHeight;
                }
                captions.Add(new Rectangle(x, y, width, TabHeight));
                x += width;
            }
            stripHeight = pages.Count > 0 ? y + TabHeight : 0;
            foreach (TabPageCtrl page in pages)
            {
                // Every page gets the same area below the strip; Math.Max keeps the height from
                // going negative when the strip is taller than the control.
                page.Bounds = new Rectangle(0, stripHeight, ClientSize.Width, Math.Max(0, ClientSize.Height - stripHeight));
            }
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutPages();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Because captions are in page order, the hit index is the page index; a press outside
            // every caption finds -1 and changes nothing.
            int index = captions.FindIndex(delegate(Rectangle r) { return r.Contains(e.X, e.Y); });
            if (index >= 0)
            {
                SelectedIndex = index;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                for (int i = 0; i < captions.Count; i++)
                {
                    if (i == selectedIndex)
                    {
                        e.Graphics.FillRectangle(Brushes.White, captions[i]);
                    }
                    e.Graphics.DrawRectangle(Pens.Gray, captions[i]);
                    e.Graphics.DrawString(pages[i].Text, Font, i == selectedIndex ? Brushes.Black : Brushes.White, captions[i], format);
                }
            }
            base.OnPaint(e);
        }
    }

    /// <summary>
    /// Collection that reports each insert to the TabCtrl given at construction; only code in this
    /// assembly can construct it.
    /// </summary>
    public class TabPageCtrls : Collection<TabPageCtrl>
    {
        private readonly TabCtrl owner;

        internal TabPageCtrls(TabCtrl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, TabPageCtrl item)
        {
            base.InsertItem(index, item);
            // The base insert runs first, so the page is already counted when PageAdded selects
            // index 0 and lays out.
            owner.PageAdded(item);
        }
    }
}
