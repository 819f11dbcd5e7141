using System;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// The slippy-map tile numbering: 2^zoom tiles a side in the Web Mercator projection, x from
    /// longitude -180 eastwards, y from latitude 85.0511 southwards.
    /// </summary>
    public static class SlippyMapCalc
    {
        public static Tile WorldToTilePos(double lat, double lon, int zoom)
        {
            int n = 1 << zoom;
            double latRad = GpsCalc.DegreeToRadian(lat);
            int x = (int)Math.Floor((lon + 180.0) / 360.0 * n);
            int y = (int)Math.Floor((1.0 - Math.Log(Math.Tan(latRad) + 1.0 / Math.Cos(latRad)) / Math.PI) / 2.0 * n);
            return new Tile(Math.Max(0, Math.Min(n - 1, x)), Math.Max(0, Math.Min(n - 1, y)), zoom);
        }

        /// <summary>
        /// The north-west corner of tile x/y.
        /// </summary>
        public static GpsCoordinate TileToWorldPos(int x, int y, int zoom)
        {
            double n = Math.PI - 2.0 * Math.PI * y / (1 << zoom);
            double lon = x / (double)(1 << zoom) * 360.0 - 180.0;
            double lat = GpsCalc.RadianToDegree(Math.Atan(Math.Sinh(n)));
            return new GpsCoordinate(lat, lon);
        }
    }
}
