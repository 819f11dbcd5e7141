namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Azimuths of the satellites in view, in the slots of SatelliteSignalStrengthData; null
    /// means no azimuth for that slot.
    /// </summary>
    public class SatelliteAzimuthData
    {
        private const int count = 12;
        private int?[] azimuth = new int?[count];

        public int Count
        {
            get { return count; }
        }

        public int? this[int index]
        {
            get { return azimuth[index]; }
            set { azimuth[index] = value; }
        }

        public void Clear()
        {
            for (int i = 0; i < count; i++)
                azimuth[i] = null;
        }
    }
}
