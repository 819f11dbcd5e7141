/*
 * Smooths a stream of GPS fixes. Add sends the latitude and the longitude, each with the same DOP,
 * through its own median filter; each median filter returns a value with a probability, which is
 * then fed to that axis's tolerance filter. Latitude and Longitude read the tolerance filters, so
 * they are nullable and reflect only what those filters currently hold. SetDop reconfigures only
 * the tolerance filters, and Clear empties all four filters.
 */
namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// GPS coordinate filter
    /// </summary>    
    public class CoordinateCorrector
    {
        /// <summary>
        /// Corrected latitude
        /// </summary>
        public double? Latitude
        {
            get
            {
                // Reads the tolerance filter's current value rather than the last input, so
                // callers may get null.
                return latToleranceFilter.Value;
            }
        }

        /// <summary>
        /// Corrected longitude
        /// </summary>
        public double? Longitude
        {
            get
            {
                return lonToleranceFilter.Value;
            }
        }

        /// <summary>
        /// Clearing data
        /// </summary>
        public void Clear()
        {
            latToleranceFilter.Clear();
            lonToleranceFilter.Clear();

            latMedianFilter.Clear();
            lonMedianFilter.Clear();
        }

        /// <summary>
        /// Only the tolerance filters are reset with the new best and worst bounds; the median
        /// filters keep their history, so call Clear as well when a fully fresh start is needed.
        /// </summary>
        public void SetDop(double best, double worst)
        {
            latToleranceFilter.Reset(best, worst);
            lonToleranceFilter.Reset(best, worst);
        }

        /// <summary>
        /// Add a new value
        /// </summary>
        /// <param name="lat">Source latitude</param>
        /// <param name="lon">Source longitude</param>
        /// <param name="dop">Dilution of precision (DOP) value</param>
        public void Add(double lat, double lon, double dop)
        {
            // The median stage runs first because its probability output is the weight that the
            // tolerance stage needs on the next lines.
            ProbableValue<double> vLat = latMedianFilter.Correct(lat, dop);
            ProbableValue<double> vLon = lonMedianFilter.Correct(lon, dop);

            latToleranceFilter.Add(vLat.Value, vLat.Probability);
            lonToleranceFilter.Add(vLon.Value, vLon.Probability);
        }

        /// <summary>
        /// One filter per axis, so the latitude and longitude histories never mix.
        /// </summary>
        MedianFilter<double> latMedianFilter = new MedianFilter<double>();
        MedianFilter<double> lonMedianFilter = new MedianFilter<double>();

        ToleranceFilter latToleranceFilter = new ToleranceFilter(5);
        ToleranceFilter lonToleranceFilter = new ToleranceFilter(5);
    }
}
