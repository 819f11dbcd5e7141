/*
 * Holds a saved track's summary figures together with its laps and waypoints. The constructor
 * starts Date and Duration at their MinValue and the numbers at zero. The two lists are returned
 * directly, so callers share and can change them, while the Add methods are internal.
 */
using System;
using System.Collections.Generic;

namespace ST.SYMETRO.Classes
{
    public class SavedTrackInfo
    {
        List<LapInfo> lapInfo = new List<LapInfo>();
        List<Waypoint> waypoints = new List<Waypoint>();

        public SavedTrackInfo()
        {
            Date = DateTime.MinValue;
            IsTrack = true;
            MaxSpeed = 0;
            AvgSpeed = 0;
            Distance = 0;
            Up = 0;
            Down = 0;
            // Starts at TimeSpan.MinValue, a large negative value, not TimeSpan.Zero, so check for
            // it before showing or adding durations.
            Duration = TimeSpan.MinValue;
        }               

        public DateTime Date { get; set; }
        public bool IsTrack { get; set; }
        public double MaxSpeed { get; set; }
        public double AvgSpeed { get; set; }
        public double Distance { get; set; }
        public double Up { get; set; }
        public double Down { get; set; }
        public TimeSpan Duration { get; set; }
        
        public int WaypointsCount { get { return waypoints.Count; } }
        public int LapsCount { get { return lapInfo.Count; } }
        
        public List<LapInfo> LapInfo { get { return lapInfo; } }
        public List<Waypoint> Waypoints { get { return waypoints; } }

        internal void AddLapInfo(LapInfo li)
        {
            lapInfo.Add(li);
        }

        internal void AddWaypoint(Waypoint wpt)
        {
            waypoints.Add(wpt);
        }
    }
}
