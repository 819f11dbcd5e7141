/*
 * Holds one recorded or imported point. Its position, optional altitude, speed and time are fixed
 * at construction, while the waypoint flag, description, satellite count and picture file can be
 * changed later.
 */
using System.Text;

namespace ST.SYMETRO.Classes
{
    public class TrackItem
    {
        /// <summary>
        /// Altitude, speed and time may be null when the source lacks them. The settable members
        /// start as false, empty strings and 0.
        /// </summary>
        public TrackItem(GpsCoordinate coord, double? alt, double? speed, System.DateTime? dateTime)
        {
            Coordinate = coord;
            Altitude = alt;
            Speed = speed;
            Time = dateTime;
            IsWaypoint = false;
            Description = string.Empty;
            SatCount = 0;
            PictureFile = string.Empty;
        }

        public GpsCoordinate Coordinate { get; private set; }
        public double? Altitude { get; private set; }
        public double? Speed { get; private set; }
        public System.DateTime? Time { get; private set; }
        public bool IsWaypoint { get; set; }
        public string Description { get; set; }
        public int SatCount { get; set; }
        public string PictureFile { get; set; }

        /// <summary>
        /// Builds multi-line text with one line per member. Null values print as &lt;null&gt;,
        /// numbers print with four decimals in the current culture, and PictureFile is left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Coordinate: {0}\n", Coordinate != null ? Coordinate.ToString() : "<null>");
            sb.AppendFormat("Altitude: {0}\n", Altitude.HasValue ? Altitude.Value.ToString("F4") : "<null>");
            sb.AppendFormat("Speed: {0}\n", Speed.HasValue ? Speed.Value.ToString("F4") : "<null>");
            sb.AppendFormat("Time: {0}\n", Time.HasValue ? Time.Value.ToString() : "<null>");
            sb.AppendFormat("IsWaypoint: {0}\n", IsWaypoint);
            sb.AppendFormat("Description: {0}\n", Description);
            sb.AppendFormat("SatCount: {0}\n", SatCount);

            return sb.ToString();
        }
    }
}
