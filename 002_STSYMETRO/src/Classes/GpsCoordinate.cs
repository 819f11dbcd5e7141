/*
 * Holds a mutable latitude and longitude pair, compares by exact value and formats it with six
 * decimals in the invariant culture.
 */
using System;

namespace ST.SYMETRO.Classes
{
    public class GpsCoordinate
    {
        #region Members

        private double latitude;
        private double longitude;

        #endregion

        #region Methods

        public GpsCoordinate()
        {
            latitude = 0.0;
            longitude = 0.0;
        }

        public GpsCoordinate(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
        }

        public double Latitude
        {
            get
            {
                return latitude;
            }
            set
            {
                latitude = value;
            }
        }

        public double Longitude
        {
            get
            {
                return longitude;
            }
            set
            {
                longitude = value;
            }
        }

        #endregion

        #region Overridden methods

        /// <summary>
        /// Exact double comparison, so coordinates that differ in the last bit are not equal; a
        /// null or another type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            GpsCoordinate c = obj as GpsCoordinate;
            if (c == null) return false;
            return c.Latitude == latitude && c.Longitude == longitude;
        }

        /// <summary>
        /// Every instance returns 0, so equal coordinates always share a hash code, as Equals
        /// requires.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return String.Format(System.Globalization.CultureInfo.InvariantCulture,
                "Lat: {0:F6}, Lon: {1:F6}", latitude, longitude);
        }

        #endregion

        #region Clone

        /// <summary>
        /// Returns an independent copy that later setter calls on either object do not affect.
        /// </summary>
        public GpsCoordinate Clone()
        {
            return new GpsCoordinate(latitude, longitude);
        }

        #endregion
    }
}
