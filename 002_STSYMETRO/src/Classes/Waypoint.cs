using System;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Waypoint class.
    /// </summary>
    public class Waypoint : GpsCoordinate
    {
        /// <summary>
        /// Name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Altitude.
        /// </summary>
        public double? Altitude { get; set; }

        /// <summary>
        /// Speed.
        /// </summary>
        public double? Speed { get; set; }

        /// <summary>
        /// Time.
        /// </summary>
        public DateTime? Time { get; set; }

        /// <summary>
        /// Waypoint picture file.
        /// </summary>
        public string PictureFile { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Waypoint()
        {
            // do nothing
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Waypoint"/> class.
        /// </summary>
        /// <param name="latitude">Latitude.</param>
        /// <param name="longitude">Longitude.</param>
        /// <param name="name">Name.</param>
        public Waypoint(double latitude, double longitude, string name)
            : base(latitude, longitude)
        {
            this.Name = name;
            this.Altitude = null;
            this.Speed = null;
            this.Time = null;
            // A waypoint made by this constructor has an empty picture file, not null. The
            // parameterless constructor leaves it null.
            this.PictureFile = string.Empty;
        }

        /// <summary>
        /// Indicates whether the current object is the same instance as another object.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>
        /// True is equal, else false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equality is by reference only, so two waypoints with identical data are still
            // different.
            return obj == this;
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>Hash value.</returns>
        public override int GetHashCode()
        {
            // A constant hash agrees with reference equality but puts every waypoint in the same
            // hash bucket.
            return 0;
        }
    }
}
