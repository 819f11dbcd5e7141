/*
 * Keeps a SavedTracksListCtrl's items in a list, and after each Add or Clear has the owning
 * control rebuild its visible items and repaint; enumeration, indexing and Count read the list
 * directly.
 */
using System.Collections.Generic;

namespace ST.SYMETRO.Controls {
		public class SavedTracksListCtrlItems : IEnumerable<SavedTracksListCtrlItem> {
			private SavedTracksListCtrl parent;
			private List<SavedTracksListCtrlItem> data=new List<SavedTracksListCtrlItem>();

			public SavedTracksListCtrlItems(SavedTracksListCtrl parent) { this.parent=parent; }

			/// <summary>
			/// The item gets its Parent before it is stored, and the control refreshes only after
			/// the list has grown.
			/// </summary>
			public void Add(SavedTracksListCtrlItem item) { item.Parent=parent; data.Add(item); parent.InitVisibleItems(null); parent.Invalidate(); }
			/// <summary>
			/// The control's own Clear runs while the items are still in the list; the refresh
			/// follows once the list is empty.
			/// </summary>
			public void Clear() { parent.Clear(); data.Clear(); parent.InitVisibleItems(null); parent.Invalidate(); }

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return data.GetEnumerator(); }
			IEnumerator<SavedTracksListCtrlItem> IEnumerable<SavedTracksListCtrlItem>.GetEnumerator() { return data.GetEnumerator(); }

			/// <summary>
			/// The indexer is read-only, and an index outside 0 to Count-1 throws
			/// ArgumentOutOfRangeException as List does.
			/// </summary>
			public SavedTracksListCtrlItem this[int index] { get { return data[index]; } }
			public int Count { get { return data.Count; } }
		}
}
