/*
 * Holds a plain list of waypoints with add, remove, clear, indexed access and enumeration. The
 * bounding box corners are computed on demand by scanning every waypoint with LINQ Min and Max.
 * Nothing is cached, so removing a waypoint is allowed and the corners always reflect the current
 * contents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace ST.SYMETRO.Classes
{
    public class Waypoints : IEnumerable<Waypoint>
    {
        private List<Waypoint> data = new List<Waypoint>();

        public void Add(Waypoint wpt)
        {
            this.data.Add(wpt);
        }

        public void Clear()
        {
            this.data.Clear();
        }

        public GpsCoordinate TopLeft
        {
            get
            {
                // This guard is required because Enumerable.Max and Enumerable.Min throw
                // InvalidOperationException on an empty double sequence.
                if (this.Count == 0) return null;

                // Two separate passes over the list produce the north-west corner from the largest
                // latitude and the smallest longitude.
                double lat = this.data.Max(new Func<Waypoint, double>(delegate(Waypoint wpt) { return wpt.Latitude; }));
                double lon = this.data.Min(new Func<Waypoint, double>(delegate(Waypoint wpt) { return wpt.Longitude; }));
                return new GpsCoordinate(lat, lon);
            }
        }

        public GpsCoordinate BottomRight
        {
            get
            {
                if (this.Count == 0) return null;

                // The south-east corner uses the smallest latitude and the largest longitude.
                double lat = this.data.Min(new Func<Waypoint, double>(delegate(Waypoint wpt) { return wpt.Latitude; }));
                double lon = this.data.Max(new Func<Waypoint, double>(delegate(Waypoint wpt) { return wpt.Longitude; }));
                return new GpsCoordinate(lat, lon);
            }
        }

        public int Count 
        { 
            get 
            { 
                return this.data.Count; 
            } 
        }

        #region IEnumerable<Waypoint> Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.data.GetEnumerator();
        }

        IEnumerator<Waypoint> IEnumerable<Waypoint>.GetEnumerator()
        {
            return this.data.GetEnumerator();
        }

        public Waypoint this[int index]
        {
            get
            {
                return this.data[index];
            }
        }

        #endregion

        /// <summary>
        /// List.Remove drops only the first entry equal to the argument and does nothing if there
        /// is none.
        /// </summary>
        public void Remove(Waypoint wpt)
        {
            this.data.Remove(wpt);
        }
    }
}
