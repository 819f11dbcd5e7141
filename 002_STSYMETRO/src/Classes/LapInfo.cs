namespace ST.SYMETRO.Classes
{
  using System;

  /// <summary>
  /// Contains lap information.
  /// </summary>
  public class LapInfo
  {
    #region Public properties

    /// <summary>
    /// Gets or sets number of lap.
    /// </summary>
    public int Number
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets distance of lap.
    /// </summary>
    public double Distance
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets maximum altitude on lap.
    /// </summary>
    public double? MaxAlt
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets minimum altitude on lap.
    /// </summary>
    public double? MinAlt
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets upwhile.
    /// </summary>
    public double Up
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets downwhile.
    /// </summary>
    public double Down
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets max speed.
    /// </summary>
    public double MaxSpeed
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets average speed.
    /// </summary>
    public double AvgSpeed
    {
      get;
      set;
    }

    /// <summary>
    /// Gets or sets the duration.
    /// </summary>
    public TimeSpan Time
    {
      get;
      set;
    }

    #endregion


    #region Constructors
    
    /// <summary>
    /// Constructs class with initial values.
    /// </summary>
    public LapInfo()
    {
      // Altitudes start as null, meaning no altitude was recorded yet. Time starts at
      // TimeSpan.MinValue rather than zero, so code reading it must handle that value apart from a
      // real duration.
      this.Number = 0;
      this.Distance = 0;
      this.MaxAlt = null;
      this.MinAlt = null;
      this.Up = 0;
      this.Down = 0;
      this.MaxSpeed = 0;
      this.AvgSpeed = 0;
      this.Time = TimeSpan.MinValue;
    }

    #endregion
  }
}
