/*
 * Keeps a SpinLabelCtrl's items in a list and calls back into that control after each add or
 * clear. Enumeration, indexing and Count read the list directly.
 */
using System.Collections;
using System.Collections.Generic;

namespace ST.SYMETRO.Controls
{
    public class SpinLabelCtrlItems : IEnumerable<SpinLabelCtrlItem>
    {
        private SpinLabelCtrl parent = null;
        private List<SpinLabelCtrlItem> data = new List<SpinLabelCtrlItem>();

        public SpinLabelCtrlItems(SpinLabelCtrl parent)
        {
            this.parent = parent;
        }

        public void Add(SpinLabelCtrlItem item)
        {
            // The item is attached and stored before ItemAdded runs, so the control's callback can
            // already find it.
            item.Parent = parent;
            data.Add(item);
            parent.ItemAdded();
        }

        public void Clear()
        {
            data.Clear();
            // Only the list is emptied; removed items keep their Parent.
            parent.ItemsCleared();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        IEnumerator<SpinLabelCtrlItem> IEnumerable<SpinLabelCtrlItem>.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        public SpinLabelCtrlItem this[int index]
        {
            // An index outside 0 to Count-1 throws ArgumentOutOfRangeException.
            get { return data[index]; }
        }

        public int Count
        {
            get { return data.Count; }
        }
    }
}
