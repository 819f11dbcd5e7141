namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Zoom factors.
    /// </summary>
    public class ZoomFactor
    {
        /// <summary>
        /// Zoom X (degrees/pixel).
        /// </summary>
        public double ZoomX { get; set; }

        /// <summary>
        /// Zoom Y (degrees/pixel).
        /// </summary>
        public double ZoomY { get; set; }
    }
}
