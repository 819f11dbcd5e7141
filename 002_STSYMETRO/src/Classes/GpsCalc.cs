using System;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Great-circle calculations on a spherical earth; distances in kilometres, angles in degrees.
    /// </summary>
    public static class GpsCalc
    {
        private const double EarthRadiusKm = 6371.0;

        public static double DegreeToRadian(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public static double RadianToDegree(double radian)
        {
            return radian * 180.0 / Math.PI;
        }

        /// <summary>
        /// Haversine distance between two points in km; 0 for equal points.
        /// </summary>
        public static double CalcDistanceForCoordinates(GpsCoordinate a, GpsCoordinate b)
        {
            double dLat = DegreeToRadian(b.Latitude - a.Latitude);
            double dLon = DegreeToRadian(b.Longitude - a.Longitude);
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                Math.Cos(DegreeToRadian(a.Latitude)) * Math.Cos(DegreeToRadian(b.Latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadiusKm * Math.Atan2(Math.Sqrt(h), Math.Sqrt(1 - h));
        }

        /// <summary>
        /// Initial bearing from one point to another, in degrees from north, in [0, 360).
        /// </summary>
        public static double CalcBearing(GpsCoordinate from, GpsCoordinate to)
        {
            double lat1 = DegreeToRadian(from.Latitude);
            double lat2 = DegreeToRadian(to.Latitude);
            double dLon = DegreeToRadian(to.Longitude - from.Longitude);
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (RadianToDegree(Math.Atan2(y, x)) + 360.0) % 360.0;
        }

        /// <summary>
        /// The point reached from start after distanceKm along the given initial bearing.
        /// </summary>
        public static GpsCoordinate CalcCoordinateFromStartPoint(GpsCoordinate start, double distanceKm, double bearing)
        {
            double angular = distanceKm / EarthRadiusKm;
            double lat1 = DegreeToRadian(start.Latitude);
            double lon1 = DegreeToRadian(start.Longitude);
            double course = DegreeToRadian(bearing);
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(angular) + Math.Cos(lat1) * Math.Sin(angular) * Math.Cos(course));
            double lon2 = lon1 + Math.Atan2(Math.Sin(course) * Math.Sin(angular) * Math.Cos(lat1),
                Math.Cos(angular) - Math.Sin(lat1) * Math.Sin(lat2));
            return new GpsCoordinate(RadianToDegree(lat2), RadianToDegree(lon2));
        }
    }
}
