/*
 * Extends GpsCoordinate with an elevation and a timestamp for one recorded track point.
 */
using System;

namespace ST.SYMETRO.Classes
{
    public class TrackPoint : GpsCoordinate
    {
        /// <summary>
        /// Elevation defaults to 0 when a constructor does not supply one.
        /// </summary>
        private double elevation = 0;
        /// <summary>
        /// Left at default(DateTime), which is DateTime.MinValue, unless the four-argument
        /// constructor or the setter provides a time.
        /// </summary>
        private DateTime time;

        public TrackPoint() : base()
        {
            
        }

        public TrackPoint(double latitude, double longitude)
            : base(latitude, longitude)
        {
        }

        public TrackPoint(double latitude, double longitude, double elevation)
            : base(latitude, longitude)
        {
            this.elevation = elevation;
        }

        public TrackPoint(double latitude, double longitude, double elevation, DateTime time)
            : base(latitude, longitude)
        {
            this.elevation = elevation;
            this.time = time;
        }

        public double Elevation
        {
            get { return elevation; }
            set { elevation = value; }
        }

        public DateTime Time
        {
            get { return time; }
            set { time = value; }
        }
    }
}
