using System;
using System.Drawing.Imaging;


namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Tile data
    /// </summary>
    public class Tile
    {
        /// <summary>
        /// Tile constructor
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="zoom"></param>
        public Tile(int x, int y, int zoom)
        {
            X = x;
            Y = y;
            Zoom = zoom;

            Calculate();
        }

        /// <summary>
        /// Tile X number
        /// </summary>
        public int X { get; private set; }

        /// <summary>
        /// Tile Y number
        /// </summary>
        public int Y { get; private set; }

        /// <summary>
        /// Tile zoom
        /// </summary>
        public int Zoom { get; private set; }

        /// <summary>
        /// Tile left top latitude
        /// </summary>
        public double Lat1 { get; private set; }

        /// <summary>
        /// Tile left top longitude
        /// </summary>
        public double Lon1 { get; private set; }

        /// <summary>
        /// Tile right bottom latitude
        /// </summary>
        public double Lat2 { get; private set; }

        /// <summary>
        /// Tile right bottom longitude
        /// </summary>
        public double Lon2 { get; private set; }

        /// <summary>
        /// Equals override
        /// </summary>
        /// <param name="obj">Object to compare with</param>
        /// <returns>Result of comparison</returns>
        public override bool Equals(object obj)
        {
            // Tiles are equal by X, Y and Zoom only; the derived bounds are not compared.
            Tile tile = obj as Tile;
            if (tile == null)
            {
                return false;
            }

            return (tile.X == X && tile.Y == Y && tile.Zoom == Zoom);            
        }

        /// <summary>
        /// GetHashCode override
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A constant hash keeps equal tiles consistent with Equals, but every tile lands in
            // the same hash bucket.
            return 0;
        }

        /// <summary>
        /// Calculate tile info
        /// </summary>
        private void Calculate()
        {
            // The right-bottom corner is the left-top corner of the diagonal neighbour tile (X+1,
            // Y+1).
            GpsCoordinate c1 = SlippyMapCalc.TileToWorldPos(X, Y, Zoom);
            GpsCoordinate c2 = SlippyMapCalc.TileToWorldPos(X + 1, Y + 1, Zoom);

            Lat1 = c1.Latitude;
            Lon1 = c1.Longitude;
            Lat2 = c2.Latitude;
            Lon2 = c2.Longitude;
        }

        /// <summary>
        /// Name of tile file
        /// </summary>
        public string FileName
        {
            get
            {
                // File name pattern zoom_x_y.png; for example, zoom 12, x 2200, y 1343 gives
                // "12_2200_1343.png".
                return string.Format("{0}_{1}_{2}.png", Zoom, X, Y);
            }
        }
    }
}
