/*
 * Holds one snapshot of GPS position, motion, satellite and receiver-state readings in a mutable
 * container, where a null reading means no value has been set. The constructor calls Clear, so a
 * new instance and a cleared one start in the same state. One object can be reused for a new
 * reading by calling Clear before filling it in.
 */
using System;

namespace ST.SYMETRO.Classes
{
    public class GpsData
    {
        public GpsData() { Clear(); }

        public void Clear()
        {
            // initialize fields
            ProviderName = string.Empty;
            // Readings reset to null rather than zero, because zero is a real longitude, latitude,
            // speed or altitude.
            Longitude = null;
            Latitude = null;
            Heading = null;
            Altitude = null;
            EllipsoidAltitude = null;
            Speed = null;
            Time = null;
            SatelliteCount = null;
            SatelliteInViewCount = null;
            PositionDilutionOfPrecision = null;
            HorizontalDilutionOfPrecision = null;
            VerticalDilutionOfPrecision = null;
            // Both service states get enum value -1, not the default zero, so a reset object
            // differs from one holding the zero member.
            DeviceState = (GpsDataProviderLib.GpsServiceState)(-1);
            ServiceState = (GpsDataProviderLib.GpsServiceState)(-1);
            // Fix type, selection and quality reset to their Unknown members.
            GpsFixType = GpsFixType.Unknown;
            GpsFixSelection = GpsFixSelection.Unknown;
            GpsFixQuality = GpsFixQuality.Unknown;
        }

        public double? Longitude { get; set; }

        public double? Latitude { get; set; }

        public double? Heading { get; set; }

        public double? Altitude { get; set; }

        public double? EllipsoidAltitude { get; set; }

        public double? Speed { get; set; }

        public DateTime? Time { get; set; }

        public GpsDataProviderLib.GpsServiceState DeviceState { get; set; }

        public GpsDataProviderLib.GpsServiceState ServiceState { get; set; }

        public string ProviderName { get; set; }

        public int? SatelliteCount { get; set; }

        public int? SatelliteInViewCount { get; set; }

        public double? PositionDilutionOfPrecision { get; set; }

        public double? HorizontalDilutionOfPrecision { get; set; }

        public double? VerticalDilutionOfPrecision { get; set; }

        public GpsFixType GpsFixType { get; set; }

        public GpsFixSelection GpsFixSelection { get; set; }

        public GpsFixQuality GpsFixQuality { get; set; }
    }
}
