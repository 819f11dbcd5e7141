/*
 * Keeps an ordered list of track items and updates running statistics as each item is appended:
 * the coordinate bounding box, the altitude range, the maximum speed, the cumulative distance and
 * the total climb and descent. Add updates the extrema itself, appends the item, and then calls
 * Calculate, which compares only the newest item with the last remembered coordinate and altitude.
 * Because the totals are built up incrementally, the class offers only appending and Clear.
 * AverageSpeed and Elapsed are never computed here. Start, Finish and MaxSpeedCoord instead rescan
 * the whole list on each read and ignore waypoint items.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ST.SYMETRO.Classes
{
    public class Track : System.Collections.Generic.IEnumerable<TrackItem>
    {
        #region Поля

        /// <summary>
        /// Holds the coordinate of the most recent item that had one. Items without a coordinate
        /// are bridged over rather than breaking the sum: for items A, (none), C, Calculate adds
        /// the A→C leg.
        /// </summary>
        private GpsCoordinate lastCoord = null;
        /// <summary>
        /// Altitude counterpart of lastCoord, with the same bridging over items that have no
        /// altitude.
        /// </summary>
        private double? lastAlt = null;
        private double distance = 0;
        /// <summary>
        /// The bounds stay null until an item with a coordinate arrives, and TopLeft and
        /// BottomRight return null while they are unset.
        /// </summary>
        private double? minLat = null;
        private double? maxLat = null; 
        private double? minLon = null;
        private double? maxLon = null;
        /// <summary>
        /// Running totals of altitude gained and lost, both kept non-negative.
        /// </summary>
        private double up = 0;
        private double down = 0;
        private double? minAlt = null;
        private double? maxAlt = null;

        private List<TrackItem> data = new List<TrackItem>();

        /// <summary>
        /// Starts at 0, and Clear sets it back to 0. The first item's speed replaces it outright,
        /// and later speeds can only raise it.
        /// </summary>
        private double maxSpeed = 0;

        #endregion

        #region Внешний интерфейс

        public void Add(TrackItem trackItem)
        {
            // The first item seeds the extrema directly. The HasValue checks in the else branch
            // cover tracks whose earlier items lacked a coordinate or an altitude.
            if (this.data.Count == 0)
            {
                if (trackItem.Coordinate != null)
                {
                    this.minLat = trackItem.Coordinate.Latitude;
                    this.minLon = trackItem.Coordinate.Longitude;
                    this.maxLat = trackItem.Coordinate.Latitude;
                    this.maxLon = trackItem.Coordinate.Longitude;
                }
                if (trackItem.Altitude != null)
                {
                    this.minAlt = trackItem.Altitude.Value;
                    this.maxAlt = trackItem.Altitude.Value;
                }
                if (trackItem.Speed != null)
                {
                    this.maxSpeed = trackItem.Speed.Value;
                }
            }
            else
            {
                // Waypoint items are not excluded here, so they widen the bounding box and
                // altitude range, unlike Start, Finish and MaxSpeedCoord.
                if (trackItem.Coordinate != null)
                {
                    if (!this.minLat.HasValue)
                        this.minLat = trackItem.Coordinate.Latitude;
                    else
                        this.minLat = Math.Min(this.minLat.Value, trackItem.Coordinate.Latitude);

                    if (!this.minLon.HasValue)
                        this.minLon = trackItem.Coordinate.Longitude;
                    else
                        this.minLon = Math.Min(this.minLon.Value, trackItem.Coordinate.Longitude);

                    if (!this.maxLat.HasValue)
                        this.maxLat = trackItem.Coordinate.Latitude;
                    else
                        this.maxLat = Math.Max(this.maxLat.Value, trackItem.Coordinate.Latitude);

                    if (!this.maxLon.HasValue)
                        this.maxLon = trackItem.Coordinate.Longitude;
                    else
                        this.maxLon = Math.Max(this.maxLon.Value, trackItem.Coordinate.Longitude);
                }
                if (trackItem.Altitude != null)
                {
                    if (!this.minAlt.HasValue)
                        this.minAlt = trackItem.Altitude.Value;
                    else
                        this.minAlt = Math.Min(this.minAlt.Value, trackItem.Altitude.Value);

                    if (!this.maxAlt.HasValue)
                        this.maxAlt = trackItem.Altitude.Value;
                    else
                        this.maxAlt = Math.Max(this.maxAlt.Value, trackItem.Altitude.Value);
                }
                if (trackItem.Speed != null)
                {
                    this.maxSpeed = Math.Max(this.maxSpeed, trackItem.Speed.Value);
                }
            }

            // The item must be in the list before Calculate runs. Calculate reads the newest item
            // at index Count-1 and treats Count==1 as the first point.
            this.data.Add(trackItem);

            // The update costs a fixed amount of work per item, because only the newest item is
            // compared with the remembered last values.
            this.Calculate();
        }

        /// <summary>
        /// Resets every statistic, including AverageSpeed and Elapsed that callers set. A reused
        /// track therefore starts as if it were new.
        /// </summary>
        public void Clear()
        {
            this.data.Clear();
            this.distance = 0;
            this.minLat = null;
            this.maxLat = null;
            this.minLon = null;
            this.maxLon = null;
            this.maxSpeed = 0;
            this.lastCoord = null;
            this.minAlt = null;
            this.maxAlt = null;
            this.up = 0;
            this.down = 0;
            this.lastAlt = null;
            this.AverageSpeed = 0;
            this.Elapsed = TimeSpan.Zero;
        }

        public int Count
        {
            get
            {
                return this.data.Count;
            }
        }

        public double Distance
        {
            get
            {
                return this.distance;
            }
        }

        /// <summary>
        /// Not derived from the items; callers assign it. Only Clear touches it, setting it to 0.
        /// </summary>
        public double AverageSpeed { get; set; }

        /// <summary>
        /// Like AverageSpeed, it is set by callers and zeroed by Clear.
        /// </summary>
        public TimeSpan Elapsed { get; set; }

        /// <summary>
        /// North-west corner, built from the largest latitude and the smallest longitude. It
        /// returns null until some item has carried a coordinate.
        /// </summary>
        public GpsCoordinate TopLeft
        {
            get
            {
                if (this.maxLat == null || this.minLon == null)
                    return null;
                return new GpsCoordinate(this.maxLat.Value, this.minLon.Value);
            }
        }

        /// <summary>
        /// South-east corner, built from the smallest latitude and the largest longitude.
        /// </summary>
        public GpsCoordinate BottomRight
        {
            get
            {
                if (this.minLat == null || this.maxLon == null)
                    return null;
                return new GpsCoordinate(this.minLat.Value, this.maxLon.Value);
            }
        }

        /// <summary>
        /// Returns the first non-waypoint item that has a coordinate. It is null when the list is
        /// empty or no item qualifies.
        /// </summary>
        public GpsCoordinate Start
        {
            get
            {
                GpsCoordinate coord = null;
                for (int i = 0; i < this.data.Count; i++)
                {
                    if (this.data[i].Coordinate != null
                        && !this.data[i].IsWaypoint)
                    {
                        coord = this.data[i].Coordinate;
                        break;
                    }
                }
                return coord;
            }
        }

        /// <summary>
        /// Scans backwards for the last non-waypoint item with a coordinate. The early empty check
        /// gives the same result as a loop that never runs.
        /// </summary>
        public GpsCoordinate Finish
        {
            get
            {
                GpsCoordinate coord = null;
                if (this.data.Count == 0) return null;
                for (int i = this.data.Count - 1; i >= 0; i--)
                {
                    if (this.data[i].Coordinate != null
                        && !this.data[i].IsWaypoint)
                    {
                        coord = this.data[i].Coordinate;
                        break;
                    }
                }
                return coord;
            }
        }

        /// <summary>
        /// Rescans all items on each read. Waypoint items, items without a coordinate and speeds of
        /// zero or less are skipped, and on a tie the earliest item wins, so the result is null
        /// when no item qualifies.
        /// </summary>
        public GpsCoordinate MaxSpeedCoord
        {
            get
            {
                GpsCoordinate coord = null;
                double maxSpeed = 0;
                foreach (TrackItem item in this.data)
                {
                    if (item.Speed != null && !item.IsWaypoint && item.Coordinate != null)
                    {
                        if (item.Speed.Value > maxSpeed)
                        {
                            maxSpeed = item.Speed.Value;
                            coord = item.Coordinate.Clone();
                        }
                    }
                }
                return coord;
            }
        }

        public double Up
        {
            get
            {
                return this.up;
            }
        }

        public double Down
        {
            get
            {
                return this.down;
            }
        }

        public double? MaxAlt
        {
            get
            {
                return this.maxAlt;
            }
        }

        public double? MinAlt
        {
            get
            {
                return this.minAlt;
            }
        }

        public double MaxSpeed
        {
            get
            {
                return this.maxSpeed;
            }
        }

        #endregion

        #region Внутренние методы

        /// <summary>
        /// Updates distance, climb and descent by comparing the newest item with lastCoord and
        /// lastAlt. Add calls it exactly once per appended item, so calling it again would count
        /// the last leg twice.
        /// </summary>
        private void Calculate()
        {
            // ничего не делаем
            if (this.data.Count == 0)
                return;

            // это первая точка
            if (this.data.Count == 1)
            {
                this.distance = 0;

                if (this.data[0].Coordinate != null)
                    this.lastCoord = this.data[0].Coordinate;

                this.up = 0;
                this.down = 0;
                if (this.data[0].Altitude != null)
                    this.lastAlt = this.data[0].Altitude.Value;
            }
            else // не первая точка
            {
                // A newest item without a coordinate leaves both the distance and lastCoord
                // untouched.
                if (this.data[this.data.Count - 1].Coordinate != null)
                {
                    // lastCoord is still null if no earlier item had a coordinate. In that case
                    // this item only becomes the reference and adds no distance.
                    if (this.lastCoord != null)
                    {
                        this.distance += GpsCalc.CalcDistanceForCoordinates(this.lastCoord, this.data[this.data.Count - 1].Coordinate);
                    }

                    this.lastCoord = this.data[this.data.Count - 1].Coordinate;
                }

                if (this.data[this.data.Count - 1].Altitude != null)
                {
                    if (this.lastAlt != null)
                    {
                        // Altitudes 100, 120, 110 give Up = 20 and Down = 10. An equal altitude
                        // adds to neither total but still refreshes lastAlt.
                        if (this.data[this.data.Count - 1].Altitude.Value > this.lastAlt.Value)
                        {
                            this.up += this.data[this.data.Count - 1].Altitude.Value - this.lastAlt.Value;
                        }
                        else if (this.data[this.data.Count - 1].Altitude.Value < this.lastAlt.Value)
                        {
                            this.down += this.lastAlt.Value - this.data[this.data.Count - 1].Altitude.Value;
                        }
                    }
                    this.lastAlt = this.data[this.data.Count - 1].Altitude.Value;
                }
            }
        }

        /// <summary>
        /// Writes the summary values with four decimals and '\n' line endings, then lists every
        /// item under a dashed separator line.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Distance: {0:F4}\n", this.Distance);
            sb.AppendFormat("AverageSpeed: {0:F4}\n", this.AverageSpeed);
            sb.AppendFormat("MaxSpeed: {0:F4}\n", this.MaxSpeed);
            sb.AppendFormat("Elapsed: {0}\n", this.Elapsed.ToString());
            sb.AppendFormat("Up: {0:F4}\n", this.Up);
            sb.AppendFormat("Down: {0:F4}\n", this.Down);
            foreach (TrackItem item in this.data)
            {
                sb.Append("--------------- track item ------------------------------\n");
                sb.Append(item.ToString() + "\n");
            }

            return sb.ToString();
        }

       

        #endregion

        #region IEnumerable<TrackItem> Members

        /// <summary>
        /// Hands out the underlying list's enumerator. Calling Add or Clear during enumeration
        /// makes the next step throw InvalidOperationException.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.data.GetEnumerator();
        }

        System.Collections.Generic.IEnumerator<TrackItem> System.Collections.Generic.IEnumerable<TrackItem>.GetEnumerator()
        {
            return this.data.GetEnumerator();
        }

        /// <summary>
        /// Read-only access in insertion order. An index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public TrackItem this[int index]
        {
            get
            {
                return this.data[index];
            }
        }
        #endregion
    }
}
