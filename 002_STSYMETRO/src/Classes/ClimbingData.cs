using System.Collections.Generic;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// A class for calculating climbing when riding.
    /// </summary>
    public class ClimbingData
    {

        /* For the current strategy of looking at the last 5 seconds:
         *  - Select the first (1st second) and last (5th second) points.
         *  - Calculate the height difference between 5th and 1st, that's
         *    one part of the climbing equation.
         *  - Then calculate the distance covered for each consecutive pair of
         *    coordinates (1-2, 2-3, 3-4, 4-5) and add them up.
         *  - Calculating the height difference divided by the path covered gives
         *    the climbing in this 5 second interval
         */

        /// <summary>
        /// Contains the last 5 seconds of coordinates and heights
        /// </summary>
        private List<TrackPoint> data = new List<TrackPoint>();

        private double climbing;	// Climbing in percent



        public void Clear()	{
            data.Clear();
            // Recalculating here drops Climbing to 0 at once.
            Calculate();
        }

        public void Add(double lat, double lon, double alt)	{
            data.Add(new TrackPoint(lat, lon, alt));

            // Oldest point goes first, keeping only the last five.
            while (data.Count > 5) {
                data.RemoveAt(0);
            }

            Calculate();
        }

        public int Count	{
            get { return data.Count; }
        }

        public double Climbing {
            get { return this.climbing; }
        }

        private void Calculate()	{
            // Reset first, so every early return leaves Climbing at 0.
            climbing = 0.0;
            if (data.Count != 5) {
                // Not enough data
                return;
            }

            TrackPoint p1 = data[0];    // Coordinates five seconds ago
            TrackPoint p2 = data[4];    // Coordinates now
            double height = p2.Elevation - p1.Elevation;

            double dist_m = 0.0;    // Cumulative distance so far, in m

            TrackPoint prev = data[0];  // Point at second 1
            // Sums the four legs between consecutive points, so a winding path counts its full
            // length.
            for (int i=1; i<5; i++)	{
                // Calculate distance between second i and second i+1
                dist_m += GpsCalc.CalcDistanceForCoordinates(prev, data[i]) * 1000.0;
                prev = data[i];
            }

            // Standing still gives zero distance, so Climbing stays 0 instead of dividing by zero.
            // For example, 4 m gained over 80 m gives 5 percent.
            if (dist_m != 0.0) {
                // Climbing in percent
                climbing = height * 100.0 / dist_m;
            }
        }
    }
}
