/*
 * Collects finished laps as LapInfo records, each built from a snapshot of a Track's distance,
 * altitude, speed and elapsed time.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ST.SYMETRO.Forms;

namespace ST.SYMETRO.Classes
{
	internal class LapManager
	{
		private List<LapInfo> laps = new List<LapInfo>();

		public void Clear()
		{
			laps.Clear();
		}

		/// <summary>
		/// Copies the track's values at the moment of the call, so later changes to the track do
		/// not alter stored laps; numbering starts at 1 and follows Count.
		/// </summary>
		public void NextLap(Track currentLap)
		{
			LapInfo lap = new LapInfo();

			lap.Number = laps.Count + 1;
			lap.Distance = currentLap.Distance;
			lap.MaxAlt = currentLap.MaxAlt;
			lap.MinAlt = currentLap.MinAlt;
			lap.Up = currentLap.Up;
			lap.Down = currentLap.Down;
			lap.MaxSpeed = currentLap.MaxSpeed;
			lap.AvgSpeed = currentLap.AverageSpeed;
			lap.Time = currentLap.Elapsed;

			Add(lap);
		}

		public void Add(LapInfo li)
		{
			laps.Add(li);
		}

		public int Count
		{
			get { return laps.Count; }
		}

		public LapInfo this[int index]
		{
			get
			{
				return laps[index];
			}
		}
	}
}
