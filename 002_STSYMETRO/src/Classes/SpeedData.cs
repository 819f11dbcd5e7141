/*
 * Tracks the highest value passed to Process since the last Clear, starting from 0.
 */
using System.Windows.Forms;

namespace ST.SYMETRO.Classes
{
    public class SpeedData
    {
        private double max = 0;
        
        public void Clear()
        {
            max = 0;
        }

        public void Process(double value)
        {
            if (value > max) max = value;
        }

        public double Max
        {
            get { return max; }
        }
    }
}
