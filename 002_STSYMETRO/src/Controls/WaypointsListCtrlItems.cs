/*
 * Keeps a control's waypoint items in a private list that can be enumerated, indexed and counted;
 * Add and Clear change the list, then make the owning control rebuild its visible items and
 * repaint.
 */
using System.Collections.Generic;
using System.Collections;

namespace ST.SYMETRO.Controls
{
    public class WaypointsListCtrlItems : IEnumerable<WaypointsListCtrlItem>
    {
        private WaypointsListCtrl parent;

        public WaypointsListCtrlItems(WaypointsListCtrl parent)
        {
            this.parent = parent;
        }

        
        public void Add(WaypointsListCtrlItem item)
        {
            // The item is linked to the owning control before it is stored.
            item.Parent = parent;
            data.Add(item);

            parent.InitVisibleItems(null);
            parent.Invalidate();
        }

        public void Clear()
        {
            // The control's own Clear runs while the old items are still in the list.
            parent.Clear();

            data.Clear();

            parent.InitVisibleItems(null);
            parent.Invalidate();
        }
        
        #region IEnumerable<WaypointsListCtrlItem> Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        IEnumerator<WaypointsListCtrlItem> IEnumerable<WaypointsListCtrlItem>.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        public WaypointsListCtrlItem this[int index]
        {
            get
            {
                // An index outside 0 to Count-1 throws, as List<T> does.
                return data[index];
            }
        }

        public int Count
        {
            get
            {
                return data.Count;
            }
        }

        #endregion
        
        
        private List<WaypointsListCtrlItem> data = new List<WaypointsListCtrlItem>();

    }
}
