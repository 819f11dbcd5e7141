/*
 * Maps a bearing in degrees to one of sixteen compass labels, and smooths altitude readings by
 * passing each one through a median filter and then a tolerance filter, whose current value is the
 * reported altitude.
 */
namespace ST.SYMETRO.Classes
{
	public class BearingHelper
	{
		public static string BearingToString(double value)
		{
			string s = "-";
			// Each label covers 22.5 degrees centred on its direction, so 200 falls in 191.25 to
			// 213.75 and gives SSW. North is split across both ends of the circle. Values below 0,
			// at or above 360, or NaN keep "-".
			if (value >= 0 && value < 11.25) s = "N";
			else if (value >= 11.25 && value < 33.75) s = "NNE";
			else if (value >= 33.75 && value < 56.25) s = "NE";
			else if (value >= 56.25 && value < 78.75) s = "ENE";
			else if (value >= 78.75 && value < 101.25) s = "E";
			else if (value >= 101.25 && value < 123.75) s = "ESE";
			else if (value >= 123.75 && value < 146.25) s = "SE";
			else if (value >= 146.25 && value < 168.75) s = "SSE";
			else if (value >= 168.75 && value < 191.25) s = "S";
			else if (value >= 191.25 && value < 213.75) s = "SSW";
			else if (value >= 213.75 && value < 236.25) s = "SW";
			else if (value >= 236.25 && value < 258.75) s = "WSW";
			else if (value >= 258.75 && value < 281.25) s = "W";
			else if (value >= 281.25 && value < 303.75) s = "WNW";
			else if (value >= 303.75 && value < 326.25) s = "NW";
			else if (value >= 326.25 && value < 348.75) s = "NNW";
			else if (value >= 348.75 && value < 360) s = "N";
			return s;
		}
	}

	public class AltitudeCorrector
	{
		private MedianFilter<double> medianFilter = new MedianFilter<double>();
		private ToleranceFilter toleranceFilter = new ToleranceFilter(10);

		public double? Altitude
		{
			get
			{
				return toleranceFilter.Value;
			}
		}

		public void Clear()
		{
			medianFilter.Clear();
			toleranceFilter.Clear();
		}

		public void SetDop(double best, double worst)
		{
			toleranceFilter.Reset(best, worst);
		}
		
		/// <summary>
		/// The median filter turns the reading and its DOP into a value with a probability, and
		/// both feed the tolerance filter that Altitude reads.
		/// </summary>
		public void Add(double value, double dop)
		{
			var probValue = medianFilter.Correct(value, dop);
			toleranceFilter.Add(probValue.Value, probValue.Probability);
		}
	}
}
