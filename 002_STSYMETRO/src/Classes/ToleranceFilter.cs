using System.Collections.Generic;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Weighted mean of the latest accepted samples. The probability of a sample is its DOP:
    /// samples worse than the worst allowed DOP are refused, better ones weigh more.
    /// </summary>
    public class ToleranceFilter
    {
        private readonly int window;
        private readonly List<KeyValuePair<double, double>> samples = new List<KeyValuePair<double, double>>();
        private double best = 0.0;
        private double worst = double.MaxValue;

        public ToleranceFilter(int window)
        {
            this.window = window;
        }

        /// <summary>
        /// Null until a sample is accepted.
        /// </summary>
        public double? Value
        {
            get
            {
                if (samples.Count == 0)
                {
                    return null;
                }
                double sum = 0.0, weights = 0.0;
                foreach (KeyValuePair<double, double> sample in samples)
                {
                    sum += sample.Key * sample.Value;
                    weights += sample.Value;
                }
                return sum / weights;
            }
        }

        public void Clear()
        {
            samples.Clear();
        }

        /// <summary>
        /// Sets the range of DOP values and drops the samples taken under the old one.
        /// </summary>
        public void Reset(double best, double worst)
        {
            this.best = best;
            this.worst = worst;
            Clear();
        }

        public void Add(double value, double probability)
        {
            if (probability > worst)
            {
                return;
            }
            // A sample at the best DOP weighs 1; each unit of DOP above it lowers the weight.
            double weight = 1.0 / (1.0 + System.Math.Max(0.0, probability - best));
            samples.Add(new KeyValuePair<double, double>(value, weight));
            if (samples.Count > window)
            {
                samples.RemoveAt(0);
            }
        }
    }
}
