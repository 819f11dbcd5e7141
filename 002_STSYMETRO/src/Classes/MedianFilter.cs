/*
 * Smooths a stream of values by returning the median of the last three inputs, together with the
 * probability that came with that value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ST.SYMETRO.Classes
{
    class MedianFilter<T>
    {
        List<ProbableValue<T>> data = new List<ProbableValue<T>>();

        public void Clear()
        {
            data.Clear();
        }

        /// <summary>
        /// Keeps at most the three newest inputs. Ordering uses only Value, so from the second
        /// input on, T must be comparable with the default comparer, and the probability simply
        /// travels with its value. With two inputs the older one is counted twice, so the middle of
        /// the three is always the older value. Inputs 10, 50, 12 sort to 10, 12, 50 and return 12.
        /// The result is a new object, not a stored entry.
        /// </summary>
        public ProbableValue<T> Correct(T val, Double probability)
        {
            data.Add(new ProbableValue<T>() { Value = val, Probability = probability });
            while (data.Count > 3)
            {
                data.RemoveAt(0);
            }
            ProbableValue<T> arg;
            if (data.Count == 1)
                arg = new ProbableValue<T>() { Value = val, Probability = probability };
            else if (data.Count == 2)
            {
                var tmp = (from pv in new ProbableValue<T>[] {
                    new ProbableValue<T> { Value = data[0].Value, Probability = data[0].Probability },
                    new ProbableValue<T> { Value = data[0].Value, Probability = data[0].Probability },
                    new ProbableValue<T> { Value = data[1].Value, Probability = data[1].Probability },
                }
                          orderby pv.Value
                          select pv).ToArray();
                arg = tmp[1];
            }
            else if (data.Count == 3)
            {
                var tmp = (from pv in new ProbableValue<T>[] { 
                    new ProbableValue<T> { Value = data[0].Value, Probability = data[0].Probability },
                    new ProbableValue<T> { Value = data[1].Value, Probability = data[1].Probability },
                    new ProbableValue<T> { Value = data[2].Value, Probability = data[2].Probability },
                }
                          orderby pv.Value
                          select pv).ToArray();
                arg = tmp[1];
            } else
                arg = new ProbableValue<T>() { Value = val, Probability = probability };
            return arg;
        }
    }

    class ProbableValue<T>
    {
        public T Value { get; set; }
        public Double Probability { get; set; }
    }
}
