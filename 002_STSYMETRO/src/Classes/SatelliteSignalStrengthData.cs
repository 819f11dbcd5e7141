/*
 * Holds nullable signal strengths for a fixed set of twelve satellite slots, where null means no
 * reading. Enumeration yields all twelve slots in index order, nulls included. Max gives the
 * largest reading, which SignalStrengthCtrl uses to scale its bars.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Container класс для хранения данных сигнала спутника.
    /// </summary>
    public class SatelliteSignalStrengthData : IEnumerable
    {
        private const int count = 12;
        private int?[] signal = new int?[count];

        public SatelliteSignalStrengthData()
        {
            for (int i = 0; i < count; i++)
                signal[i] = null;
        }

        public int Count
        {
            get { return count; }
        }

        /// <summary>
        /// An index outside 0 to 11 throws the array's IndexOutOfRangeException.
        /// </summary>
        public int? this[int index]
        {
            get { return signal[index]; }
            set { signal[index] = value; }
        }

        public IEnumerator GetEnumerator()
        {
            return signal.GetEnumerator();
        }

        public void Clear()
        {
            for (int i = 0; i < count; i++)
                signal[i] = null;
        }

        public int Max
        {
            get
            {
                // Starting from 0 means negative readings never win, and Max is 0 when no reading
                // is positive. For example, {null, 30, 45} gives 45.
                int max = 0;
                for (int i = 0; i < count; i++)
                    if (signal[i] != null && signal[i] > max)
                        max = signal[i].Value;
                return max;
            }
        }
    }
}
