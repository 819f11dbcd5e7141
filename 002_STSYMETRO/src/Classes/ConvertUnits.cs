namespace ST.SYMETRO.Classes
{
  using System;
  using System.Globalization;

  /// <summary>
  /// Units convert functions.
  /// </summary>
  internal class ConvertUnits
  {
    #region Private data

    /// <summary>
    /// Kilometers in mile.
    /// </summary>
    private const double kmInMile = 1.609;

    /// <summary>
    /// Meters in foot.
    /// </summary>
    private const double metersInFoot = 0.3048;

    #endregion


    #region Public methods

    /// <summary>
    /// Kilometers to miles.
    /// </summary>
    /// <param name="val">Input.</param>
    /// <returns>Result</returns>
    public static double Km2Miles(double val)
    {
      // This uses 1.609 km per mile, so 10 km gives about 6.215 miles.
      return val / kmInMile;
    }

    /// <summary>
    /// Miles to kilometers .
    /// </summary>
    /// <param name="val">Input.</param>
    /// <returns>Result.</returns>
    public static double Miles2Km(double val)
    {
      return val * kmInMile;
    }

    /// <summary>
    /// Converts meters to feet.
    /// </summary>
    /// <param name="val">Input.</param>
    /// <returns>Result</returns>
    public static double Meters2Feet(double val)
    {
      return val / metersInFoot;
    }
    /// <summary>
    /// The cast truncates toward zero, so 100 m gives 328.08 ft and returns 328.
    /// </summary>
    public static int Meters2Feet(int val)
    {
      return (int)(val / metersInFoot);
    }

    /// <summary>
    /// Gets kilometers in mile.
    /// </summary>
    public static double KmInMile
    {
      get { return kmInMile; }
    }

    /// <summary>
    /// Gets DMS representation of coordinate.
    /// </summary>
    /// <param name="val">Value.</param>   
    /// <returns>DMS representation</returns>
    public static string GetDmsRepresentation(double val)
    {
      // The sign is dropped, so the caller must show the hemisphere. For example, 12.5 or -12.5
      // both give 12°30'0".
      double val1 = Math.Abs(val);
      double d = Math.Floor(val1);
      val1 -= d;
      val1 *= 60.0;
      double m = Math.Floor(val1);
      val1 -= m;
      val1 *= 60.0;
      double s = Math.Round(val1);
      // Seconds that round up to 60 carry into the minutes, and 60 minutes into the degrees.
      if (s >= 60) { s -= 60; m++; }
      if (m >= 60) { m -= 60; d++; }
      // The invariant culture keeps the output the same whatever the device locale.
      return String.Format(CultureInfo.InvariantCulture.NumberFormat, "{0:F0}°{1:F0}'{2:F0}\"", d, m, s);
    }
    /// <summary>
    /// Gets DMS representation of coordinate.
    /// </summary>
    /// <param name="val">Value.</param>   
    /// <returns>DMS representation</returns>
    public static string GetPreciseDmsRepresentation(double val)
    {
      double val1 = Math.Abs(val);
      double d = Math.Floor(val1);
      val1 -= d;
      val1 *= 60.0;
      double m = Math.Floor(val1);
      val1 -= m;
      val1 *= 60.0;
      // Seconds keep two decimals here, where GetDmsRepresentation rounds them to whole seconds.
      double s = Math.Round(val1,2);
      if (s >= 60) { s -= 60; m++; }
      if (m >= 60) { m -= 60; d++; }
      return String.Format(CultureInfo.InvariantCulture.NumberFormat, "{0:F0}°{1:F0}'{2:F2}\"", d, m, s);
    }

    #endregion
  }
}
