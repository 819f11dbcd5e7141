/*
 * Records a series of altitude samples and keeps running totals of climb and descent, which are
 * recomputed from the whole list after every Add or Clear. Up sums every rise between consecutive
 * samples and Down sums every fall; Max and Min scan the list on each read. The samples can be
 * enumerated or indexed in the order they were added.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Linq;

namespace ST.SYMETRO.Classes
{
    public class AltitudeData : IEnumerable<double>
    {
        /// <summary>
        /// Samples in the order they were added; Up and Down depend on this order because only
        /// neighbouring values are compared.
        /// </summary>
        private List<double> data = new List<double>();

        /// <summary>
        /// Cached totals, refreshed by Calculate on every change, so reading Up or Down does not
        /// rescan the list.
        /// </summary>
        private double up = 0;
        private double down = 0;
        
        public void Clear()
        {
            data.Clear();
            Calculate();
        }

        public void Add(double value)
        {
            data.Add(value);
            Calculate();
        }

        public int Count
        {
            get { return data.Count; }
        }

        public double Up
        {
            get { return up; }
        }

        public double Down
        {
            get { return down; }
        }

        public double Max
        {
            get
            {
                // An empty list reports 0 instead of letting LINQ Max throw on an empty sequence.
                if (data.Count == 0) return 0;
                
                return data.Max();
            }
        }

        public double Min
        {
            get
            {
                if (data.Count == 0) return 0;
                
                return data.Min();
            }
        }

        public double this[int index]
        {
            get
            {
                return data[index];
            }
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        IEnumerator<double> IEnumerable<double>.GetEnumerator()
        {
            return data.GetEnumerator();
        }

        /// <summary>
        /// Runs after each Add and Clear, so each Add rescans every sample; an empty list resets
        /// both totals to 0.
        /// </summary>
        private void Calculate()
        {
            if (data.Count > 0)
            {
                up = GetUp();
                down = GetDown();
            }
            else
            {
                up = 0;
                down = 0;
            }
        }

        /// <summary>
        /// Adds only positive steps between neighbours, so samples 100, 110, 105, 120 give 10 + 15
        /// = 25, and the 5 metre drop is ignored here.
        /// </summary>
        private double GetUp()
        {
            if (Count == 0) return 0;

            double result = 0;
            double previousValue = data[0];

            for (int i = 1; i < Count; i++)
            {
                if (data[i] > previousValue)
                {
                    result = result + (data[i] - previousValue);
                }

                // The previous value moves forward on every step, rising or not, so each
                // difference is measured against the sample just before it.
                previousValue = data[i];
            }

            return result;
        }

        /// <summary>
        /// Mirrors GetUp for falling steps: samples 100, 110, 105, 120 give a descent of 5.
        /// </summary>
        private double GetDown()
        {
            if (Count == 0) return 0;

            double result = 0;
            double previousValue = data[0];

            for (int i = 1; i < Count; i++)
            {
                if (data[i] < previousValue)
                {
                    result = result + (previousValue - data[i]);
                }

                previousValue = data[i];
            }

            return result;
        }
    }
}
