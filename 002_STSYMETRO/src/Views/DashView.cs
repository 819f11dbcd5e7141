/*
 * Builds and drives a dashboard control for a GPS tracking screen: a header, a row of latitude,
 * heading and longitude labels, three DashCtrl panels for speed, distance with time, and altitude,
 * and a button bar. Callers assign the DataManager first, then call PositionUpdated after each
 * position change. It reads the manager's coordinates, speed and either whole-track or per-lap
 * statistics and pushes them through write-only properties, which format them by Settings.Gps,
 * Settings.Units and Settings.UseDms and turn values red when the manager flags them invalid.
 * UnitsChanged and ColorSchemeChanged refresh titles and colours after those settings change.
 * Clicking the speed panel toggles it between speed and pace, button bar clicks become the view's
 * public events, and OnResize stacks the children top to bottom with sizes chosen by screen form
 * factor.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ST.Common;
using ST.Common.Controls;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Controls;

namespace ST.SYMETRO.Views
{
	/// <summary>
	/// The main dash view.
	/// </summary>
	public class DashView : Control
	{
    #region Fields (14) 

    private AlignLabel lonLabel;
    private Header header;
    private AlignLabel latLabel;
    private AlignLabel headingLabel;
    private DashViewButtonBar buttonBar;
    private DashCtrl speed;
    private DashCtrl distanceTime;
    private DashCtrl altitude;
    /// <summary>
    /// When true the speed panel shows pace (time to cover one km or mile) instead of speed; only
    /// speed_Click flips it, and CurrentSpeed and UnitsChanged read it.
    /// </summary>
    private bool timeInsteadOfSpeed;
    /// <summary>
    /// All four fonts are copied from PaintResources in Init: coordFont for the two coordinate
    /// labels, normalFont for the heading and most panel texts, largeFont only for the distance
    /// panel's bottom line, displayFont for the large panel values.
    /// </summary>
    private Font coordFont;
    private Font normalFont;
    private Font largeFont;
    private Font displayFont;
    /// <summary>
    /// Assigned through the DataManager property; the GPS setters and PositionUpdated dereference
    /// it, so it must be set before the first update while GPS is enabled.
    /// </summary>
    private DataManager dataManager;

    #endregion Fields 

    #region Events (6) 

      /// <summary>
      /// Raised by buttonBar_Click for button index 0 unless Settings.DeviceLock is set; the sender
      /// is this view, not the button bar.
      /// </summary>
      public event EventHandler RecClick;

      public event EventHandler AddWaypointClick;

      public event EventHandler AddFotoClick;

      /// <summary>
      /// Raised for button index 3 even while Settings.DeviceLock is set, the only button event the
      /// lock does not block.
      /// </summary>
      public event EventHandler LockDeviceClick;

      public event EventHandler ToggleLightClick;

      /// <summary>
      /// Raised from header_Click on every header click, with no lock check.
      /// </summary>
      public event EventHandler HeaderClick;
      
      #endregion Events 

    #region Constructors (1) 

		/// <summary>
		/// Children are created and added before Init runs, because Init sets their fonts, colours
		/// and texts and hooks their click handlers; their sizes and positions come later from
		/// OnResize.
		/// </summary>
		public DashView()
		{
      header = new Header();
      latLabel = new AlignLabel();
      lonLabel = new AlignLabel();
      headingLabel = new AlignLabel();
      speed = new DashCtrl();
      distanceTime = new DashCtrl();
      altitude = new DashCtrl();
      buttonBar = new DashViewButtonBar();

      Controls.Add(header);
      Controls.Add(latLabel);
      Controls.Add(lonLabel);
      Controls.Add(headingLabel);
      Controls.Add(speed);
      Controls.Add(distanceTime);
      Controls.Add(altitude);
      Controls.Add(buttonBar);

      Init();
		  
      // Only the view itself gets FormBackColor; the one-pixel gaps OnResize leaves between
      // children show this colour, while the children use SchemedBackColor.
      BackColor = PaintResources.FormBackColor;
		}

    #endregion Constructors 

    #region Properties (16) 

    /// <summary>
    /// Setting the manager also passes it to the header, so both read the same instance.
    /// </summary>
    public DataManager DataManager
    {
      get { return dataManager; }
      set
      {
        dataManager = value;
        header.DataManager = value;
      }
    }
    /// <summary>
    /// Sets the latitude.
    /// </summary>
    public double? Latitude
    {
      set
      {
        // With GPS disabled the label shows a placeholder and returns before DataManager is read,
        // so this path works even with no manager assigned.
        if (!Settings.Gps)
        {
          latLabel.ForeColor = PaintResources.SchemedTextColor;
          latLabel.Text = string.Format("{0}: -.-", Strings.Lat);
          return;
        }

        if (value.HasValue)
        {
          // Red marks a coordinate the manager flags as not valid; the number is still shown.
          latLabel.ForeColor = DataManager.CoordinateValid ? PaintResources.SchemedTextColor : Color.Red;

          // The sign becomes the hemisphere letter and only the magnitude is printed, so 0.0
          // counts as north. For -12.345678 the value part reads "S 12.3457°" on QVGA (F4) and "S
          // 12.34568°" on other screens (F5).
          string latPrefix = (value.Value >= 0) ? "N" : "S";
          // InvariantCulture keeps a decimal point whatever the device locale, so the decimal text
          // looks the same everywhere; the DMS branch leaves all formatting of the magnitude to
          // ConvertUnits.
          if (!Settings.UseDms)
          {
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
              latLabel.Text = string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2:F4}°", Strings.Lat, latPrefix,
                                            Math.Abs(value.Value));
            else
              latLabel.Text = string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2:F5}°", Strings.Lat, latPrefix,
                                            Math.Abs(value.Value));
          }

          else
            latLabel.Text = string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2}", Strings.Lat, latPrefix,
                                          ConvertUnits.GetDmsRepresentation(Math.Abs(value.Value)));
        }

        else
        {
          latLabel.ForeColor = PaintResources.SchemedTextColor;
          latLabel.Text = string.Format("{0}: -.-", Strings.Lat);
        }
      }
    }
    /// <summary>
    /// Sets the longitude.
    /// </summary>
    public double? Longitude
    {
      set
      {
        if (!Settings.Gps)
        {
          lonLabel.ForeColor = PaintResources.SchemedTextColor;
          lonLabel.Text = string.Format("{0}: -.-", Strings.Lon);
          return;
        }

        if (value.HasValue)
        {
          lonLabel.ForeColor = DataManager.CoordinateValid ? PaintResources.SchemedTextColor : Color.Red;

          // Same rules as Latitude: E for zero and above, W below zero, four or five decimals by
          // form factor, or DMS text.
          string lonPrefix = (value.Value >= 0) ? "E" : "W";
          if (!Settings.UseDms)
          {
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
              lonLabel.Text = string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2:F4}°", Strings.Lon, lonPrefix,
                                            Math.Abs(value.Value));
            else
              lonLabel.Text = string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2:F5}°", Strings.Lon, lonPrefix,
                                            Math.Abs(value.Value));
          }

          else
            lonLabel.Text = string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2}", Strings.Lon, lonPrefix,
                                          ConvertUnits.GetDmsRepresentation(Math.Abs(value.Value)));
        }

        else
        {
          lonLabel.ForeColor = PaintResources.SchemedTextColor;
          lonLabel.Text = string.Format("{0}: -.-", Strings.Lon);
        }
      }
    }
    /// <summary>
    /// Sets the heading.
    /// </summary>
    public double? Heading
    {
      set
      {
        if (!Settings.Gps)
        {
          headingLabel.ForeColor = PaintResources.SchemedTextColor;
          headingLabel.Text = "-";
          return;
        }

        // Heading colour follows CoordinateValid, not a heading-specific flag.
        if (value.HasValue)
        {
          headingLabel.ForeColor = DataManager.CoordinateValid ? PaintResources.SchemedTextColor : Color.Red;
          // The bearing is passed unchanged; its text form comes entirely from
          // BearingHelper.BearingToString.
          headingLabel.Text = BearingHelper.BearingToString(value.Value);
        }

        else
        {
          headingLabel.ForeColor = PaintResources.SchemedTextColor;
          headingLabel.Text = "-";
        }
      }
    }
    /// <summary>
    /// Sets the current speed.
    /// </summary>
    public double? CurrentSpeed
    {
      set
      {
        if (!Settings.Gps)
        {
          headingLabel.ForeColor = PaintResources.SchemedTextColor;
          speed.DisplayColor = PaintResources.SchemedTextColor;
          // The placeholder matches the current mode, so pace mode shows a time-like dash pattern
          // and speed mode a decimal one.
          if (timeInsteadOfSpeed)
            speed.DisplayText = "-:-:-";
          else
            speed.DisplayText = "-.-";
          return;
        }

        if (value.HasValue)
        {
          // Validity comes from SpeedValid. The input is treated as km/h by both pace branches and
          // by the mph conversion.
          speed.DisplayColor = DataManager.SpeedValid ? PaintResources.SchemedTextColor : Color.Red;

          if (timeInsteadOfSpeed)
          {
            // At zero speed 1/value would be infinite, which TimeSpan.FromHours cannot hold, so
            // the placeholder is shown instead.
            if (value.Value == 0.0)
              speed.DisplayText = "-:-:-";
            else if (Settings.Units == Program.Units.Metric)
            {
              // Metric pace is the time to cover one kilometre: 1 / km/h gives hours per km. For
              // example, 12 km/h gives 1/12 h = 5 minutes, shown as "00:05:00" (h:m:s).
              double d = 1.0 / value.Value;
              TimeSpan t = TimeSpan.FromHours(d);
              speed.DisplayText = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
            else if (Settings.Units == Program.Units.Imperial)
            {
              // Dividing ConvertUnits.KmInMile by the speed in km/h gives hours per mile, shown in
              // the same two-digit h:m:s form as the metric pace.
              double d = ConvertUnits.KmInMile / value.Value;
              TimeSpan t = TimeSpan.FromHours(d);
              speed.DisplayText = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            }
          }

          else
          {
            // Speed is shown with one decimal, converted through Km2Miles for imperial; if Units
            // matches neither value, the text is left unchanged.
            if (Settings.Units == Program.Units.Metric)
              speed.DisplayText = string.Format(CultureInfo.InvariantCulture, "{0:F1}", value.Value);
            else if (Settings.Units == Program.Units.Imperial)
              speed.DisplayText = string.Format(CultureInfo.InvariantCulture, "{0:F1}", ConvertUnits.Km2Miles(value.Value));
          }
        }

        else
        {
          speed.DisplayColor = PaintResources.SchemedTextColor;
          if (timeInsteadOfSpeed)
            speed.DisplayText = "-:-:-";
          else
            speed.DisplayText = "-.-";
        }
      }
    }
    /// <summary>
    /// Sets the average speed.
    /// </summary>
    public double AverageSpeed
    {
      set
      {
        // Writes the speed panel's top line. MaxSpeed below writes the bottom line the same way.
        // Both take km/h, convert for imperial, and have no GPS check, so they update even with
        // GPS off.
        if (Settings.Units == Program.Units.Metric)
          speed.TopText = string.Format(CultureInfo.InvariantCulture, "{0}: {1:F1}", Strings.Avg, value);
        else if (Settings.Units == Program.Units.Imperial)
          speed.TopText = string.Format(CultureInfo.InvariantCulture, "{0}: {1:F1}", Strings.Avg, ConvertUnits.Km2Miles(value));
      }
    }
    /// <summary>
    /// Sets the maximum speed.
    /// </summary>
    public double MaxSpeed
    {
      set
      {
        if (Settings.Units == Program.Units.Metric)
          speed.BottomText = string.Format(CultureInfo.InvariantCulture, "{0}: {1:F1}", Strings.Max, value);
        else if (Settings.Units == Program.Units.Imperial)
          speed.BottomText = string.Format(CultureInfo.InvariantCulture, "{0}: {1:F1}", Strings.Max, ConvertUnits.Km2Miles(value));
      }
    }
    /// <summary>
    /// Sets the altitude.
    /// </summary>
    public double? Altitude
    {
      set
      {
        if (!Settings.Gps)
        {
          altitude.DisplayColor = PaintResources.SchemedTextColor;
          altitude.DisplayText = "-";
          return;
        }

        if (value.HasValue)
        {
          // Altitude has its own validity flag, AltitudeValid. Metres are shown as whole numbers
          // or converted to feet; F0 output has no decimal separator, so no culture is passed.
          altitude.DisplayColor = DataManager.AltitudeValid ? PaintResources.SchemedTextColor : Color.Red;

          if (Settings.Units == Program.Units.Metric)
            altitude.DisplayText = string.Format("{0:F0}", value.Value);
          else if (Settings.Units == Program.Units.Imperial)
            altitude.DisplayText = string.Format("{0:F0}", ConvertUnits.Meters2Feet(value.Value));
        }

        else
        {
          altitude.DisplayColor = PaintResources.SchemedTextColor;
          altitude.DisplayText = "-";
        }
      }
    }
    /// <summary>
    /// Sets the distance.
    /// </summary>
    public double Distance
    {
      set
      {
        // Distance is taken in km and shown with three decimals, e.g. 12.5 gives "12.500", or is
        // first converted to miles for imperial.
        if (Settings.Units == Program.Units.Metric)
          distanceTime.DisplayText = string.Format(CultureInfo.InvariantCulture, "{0:F3}", value);
        else if (Settings.Units == Program.Units.Imperial)
          distanceTime.DisplayText = string.Format(CultureInfo.InvariantCulture, "{0:F3}", ConvertUnits.Km2Miles(value));
      }
    }
    /// <summary>
    /// Sets the current time.
    /// </summary>
    public DateTime CurrentTime
    {
      set
      {
        // HH gives a 24-hour clock, e.g. 14:05:09 rather than 02:05:09.
        distanceTime.TopText = string.Format("{0}: {1}", Strings.Time, value.ToString("HH:mm:ss", CultureInfo.InvariantCulture));
      }
    }
    /// <summary>
    /// Sets the duration.
    /// </summary>
    public TimeSpan Duration
    {
      set
      {
        // Written to the distance panel's bottom line, the one drawn with largeFont; 1 h 2 min 3 s
        // shows as 01:02:03.
        distanceTime.BottomText = string.Format("{0:D2}:{1:D2}:{2:D2}", value.Hours, value.Minutes, value.Seconds);
      }
    }
    /// <summary>
    /// Sets the total duration.
    /// </summary>
    public TimeSpan TotalDuration
    {
      set
      {
        // The manager's lap flag, not the value, decides the layout. In lap mode the panel gets a
        // middle line with the lap number and this total time; otherwise it drops back to two
        // lines and the value is ignored.
        if (DataManager.LapMode)
        {
          distanceTime.Mode = DashCtrl.DashCtrlMode.ThreeLines;
          // Placeholders 4 and 3 come first in the text: with lap 3 and 1 h 2 min 3 s the line is
          // the Lap string followed by ": 3 - 01:02:03".
          distanceTime.MiddleText = string.Format("{4}: {3} - {0:D2}:{1:D2}:{2:D2}", value.Hours, value.Minutes,
            value.Seconds,
            DataManager.CurrentLap, Strings.Lap);
        }

        else
          distanceTime.Mode = DashCtrl.DashCtrlMode.TwoLines;
      }
    }
    /// <summary>
    /// Sets the total ascent.
    /// </summary>
    public double Up
    {
      set
      {
        // Ascent in metres, shown as a whole number or converted to feet. Down below writes the
        // panel's bottom line the same way.
        if (Settings.Units == Program.Units.Metric)
          altitude.TopText = string.Format("{0}: {1:F0}", Strings.Up, value);
        else if (Settings.Units == Program.Units.Imperial)
          altitude.TopText = string.Format("{0}: {1:F0}", Strings.Up, ConvertUnits.Meters2Feet(value));
      }
    }
    /// <summary>
    /// Sets the total descent.
    /// </summary>
    public double Down
    {
      set
      {
        if (Settings.Units == Program.Units.Metric)
          altitude.BottomText = string.Format("{0}: {1:F0}", Strings.Down, value);
        else if (Settings.Units == Program.Units.Imperial)
          altitude.BottomText = string.Format("{0}: {1:F0}", Strings.Down, ConvertUnits.Meters2Feet(value));
      }
    }
    /// <summary>
    /// Sets the battery capacity.
    /// </summary>
    public int BatteryCapacity
    {
      set
      {
        // Forwarded to the header, which draws it; nothing is stored in this view.
        header.BatteryCapacity = value;
      }
    }
    /// <summary>
    /// Sets the header text.
    /// </summary>
    public string HeaderText
    {
      set
      {
        header.Text = value;
      }
    }
    #endregion Properties 

    #region Methods 

    // Public Methods (5) 

    /// <summary>
    /// Updates the display after a position change.
    /// </summary>
    public void PositionUpdated()
    {
      // The header is refreshed first. The live values then take the manager's fixed coordinates
      // and altitude, plus its raw speed and heading.
      header.PositionUpdated();
      Latitude = DataManager.LatitudeFixed;
      Longitude = DataManager.LongitudeFixed;
      Altitude = DataManager.AltitudeFixed;
      CurrentSpeed = DataManager.Speed;
      Heading = DataManager.Heading;

      // While tracking, the panels show either whole-track or current-lap statistics. In lap mode
      // the whole-track elapsed time goes to TotalDuration, which is the only path that shows the
      // middle line.
      if (DataManager.Tracking)
      {
        if (!DataManager.LapMode)
        {
          MaxSpeed = DataManager.TotalMaxSpeed;
          AverageSpeed = DataManager.TotalAverageSpeed;
          Up = DataManager.TotalUp;
          Down = DataManager.TotalDown;
          Distance = DataManager.TotalDistance;
          Duration = DataManager.TotalElapsed;
          // The zero span matters only for its side effect: TotalDuration sees LapMode off and
          // switches the distance panel back to two lines.
          TotalDuration = new TimeSpan();
        }
        else
        {
          MaxSpeed = DataManager.LapMaxSpeed;
          AverageSpeed = DataManager.LapAverageSpeed;
          Up = DataManager.LapUp;
          Down = DataManager.LapDown;
          Distance = DataManager.LapDistance;
          Duration = DataManager.LapElapsed;
          TotalDuration = DataManager.TotalElapsed;
        }
      }

      else
      {
        // When not tracking, every statistic is set to zero, so the panels show zeros rather than
        // the last track's figures.
        MaxSpeed = 0.0;
        AverageSpeed = 0.0;
        Up = 0.0;
        Down = 0.0;
        Distance = 0.0;
        Duration = new TimeSpan();
        TotalDuration = new TimeSpan();
      }
    }
    /// <summary>
    /// Units changed.
    /// </summary>
    public void UnitsChanged()
    {
      // Only titles are rewritten here. Values already on screen keep their old units until the
      // next PositionUpdated pushes them again, so call this after Settings.Units changes.
      if (Settings.Units == Program.Units.Metric)
      {
        altitude.TitleText = string.Format("{0} ({1}):", Strings.Altitude, Strings.M);
      }
      else if (Settings.Units == Program.Units.Imperial)
      {
        altitude.TitleText = string.Format("{0} ({1}):", Strings.Altitude, Strings.Ft);
      }

      if (Settings.Units == Program.Units.Metric)
      {
        distanceTime.TitleText = string.Format("{0} ({1}):", Strings.Distance, Strings.Km);
      }
      else if (Settings.Units == Program.Units.Imperial)
      {
        distanceTime.TitleText = string.Format("{0} ({1}):", Strings.Distance, Strings.Mile);
      }



      // The speed title depends on the pace toggle as well as on the units, which is why
      // speed_Click calls this method.
      if (timeInsteadOfSpeed)
      {
        if (Settings.Units == Program.Units.Metric)
        {
          speed.TitleText = Strings.To_Pass_One_Km;
        }
        else if (Settings.Units == Program.Units.Imperial)
        {
          speed.TitleText = Strings.To_Pass_One_Mile;
        }
      }
      else
      {
        if (Settings.Units == Program.Units.Metric)
        {
          speed.TitleText = string.Format("{0} ({1}):", Strings.Speed, Strings.Km_H);
        }
        else if (Settings.Units == Program.Units.Imperial)
        {
          speed.TitleText = string.Format("{0} ({1}):", Strings.Speed, Strings.Mph);
        }
      }
    }
    /// <summary>
    /// Color schemes changed.
    /// </summary>
    public void ColorSchemeChanged()
    {
      // Resets every label and panel to the scheme colours. Any red validity marking is cleared
      // until the next update sets it again. The header and button bar are not recoloured here.
      latLabel.ForeColor = PaintResources.SchemedTextColor;
      latLabel.BackColor = PaintResources.SchemedBackColor;
      lonLabel.ForeColor = PaintResources.SchemedTextColor;
      lonLabel.BackColor = PaintResources.SchemedBackColor;
      headingLabel.ForeColor = PaintResources.SchemedTextColor;
      headingLabel.BackColor = PaintResources.SchemedBackColor;
      speed.ForeColor = PaintResources.SchemedTextColor;
      speed.DisplayColor = PaintResources.SchemedTextColor;
      speed.BackColor = PaintResources.SchemedBackColor;
      altitude.ForeColor = PaintResources.SchemedTextColor;
      altitude.DisplayColor = PaintResources.SchemedTextColor;
      altitude.BackColor = PaintResources.SchemedBackColor;
      distanceTime.ForeColor = PaintResources.SchemedTextColor;
      distanceTime.DisplayColor = PaintResources.SchemedTextColor;
      distanceTime.BackColor = PaintResources.SchemedBackColor;
    }
    /// <summary>
    /// Shows the rec button.
    /// </summary>
    public void ShowRecButton()
    {
      // Which button is shown is left to the button bar; the view keeps no record of it.
      buttonBar.ShowRecButton();
    }
    /// <summary>
    /// Shows the stop button.
    /// </summary>
    public void ShowStopButton()
    {
      buttonBar.ShowStopButton();
    }

    /// <summary>
    /// Called once from the constructor. It sets fonts, placeholder texts and unit-dependent titles
    /// that match what UnitsChanged produces, and subscribes to the header, speed panel and button
    /// bar clicks.
    /// </summary>
    private void Init()
    {
      coordFont = PaintResources.ButtonFont;
      normalFont = PaintResources.DisplayTitleFont;
      largeFont = PaintResources.LargeDisplayTitleFont;
      displayFont = PaintResources.DisplayValueFont;

      // Every form-factor branch sets the header's battery capacity to 0, so the start value is
      // the same on all screens until BatteryCapacity is assigned from outside.
      if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
      {
        if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
        {
          header.BatteryCapacity = 0;
        }
        else
        {
          header.BatteryCapacity = 0;
        }
      }
      else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
      {
        header.BatteryCapacity = 0;
      }
      else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
      {
        header.BatteryCapacity = 0;
      }

      header.Click += header_Click;

      // Longitude
      lonLabel.BackColor = PaintResources.SchemedBackColor;
      lonLabel.ForeColor = PaintResources.SchemedTextColor;
      lonLabel.Font = coordFont;
      lonLabel.HorizontalTextAlign = HorizontalContentAlignment.Left;
      lonLabel.Text = string.Format("{0}: -.-", Strings.Lon);

      // Latitude
      latLabel.BackColor = PaintResources.SchemedBackColor;
      latLabel.ForeColor = PaintResources.SchemedTextColor;
      latLabel.Font = coordFont;
      latLabel.HorizontalTextAlign = HorizontalContentAlignment.Left;
      latLabel.Text = string.Format("{0}: -.-", Strings.Lat);

      // Heading
      headingLabel.BackColor = PaintResources.SchemedBackColor;
      headingLabel.ForeColor = PaintResources.SchemedTextColor;
      headingLabel.Font = normalFont;
      headingLabel.HorizontalTextAlign = HorizontalContentAlignment.Middle;
      headingLabel.Text = "-";

      // Altitude
      altitude.BackColor = PaintResources.SchemedBackColor;
      altitude.ForeColor = PaintResources.SchemedTextColor;
      altitude.DisplayColor = PaintResources.SchemedTextColor;
      altitude.DisplayText = "-";
      if (Settings.Units == Program.Units.Metric)
      {
        altitude.TitleText = string.Format("{0} ({1}):", Strings.Altitude, Strings.M);
      }
      else if (Settings.Units == Program.Units.Imperial)
      {
        altitude.TitleText = string.Format("{0} ({1}):", Strings.Altitude, Strings.Ft);
      }
      // The start texts match what the Up and Down setters produce for 0.0 with F0, so the first
      // update causes no visible jump.
      altitude.TopText = string.Format("{0}: 0", Strings.Up);
      altitude.BottomText = string.Format("{0}: 0", Strings.Down);
      altitude.DisplayFont = displayFont;
      altitude.TitleFont = normalFont;
      altitude.TopTextFont = normalFont;
      altitude.MiddleTextFont = normalFont;
      altitude.BottomTextFont = normalFont;

      // Distancetime
      distanceTime.BackColor = PaintResources.SchemedBackColor;
      distanceTime.ForeColor = PaintResources.SchemedTextColor;
      distanceTime.DisplayColor = PaintResources.SchemedTextColor;
      distanceTime.DisplayText = "0.000";
      if (Settings.Units == Program.Units.Metric)
      {
        distanceTime.TitleText = string.Format("{0} ({1}):", Strings.Distance, Strings.Km);
      }
      else if (Settings.Units == Program.Units.Imperial)
      {
        distanceTime.TitleText = string.Format("{0} ({1}):", Strings.Distance, Strings.Mile);
      }
      distanceTime.TopText = string.Format("{0}: 00:00:00", Strings.Time);
      distanceTime.BottomText = "00:00:00";
      distanceTime.DisplayFont = displayFont;
      distanceTime.TitleFont = normalFont;
      distanceTime.TopTextFont = normalFont;
      distanceTime.MiddleTextFont = normalFont;
      // The bottom line shows Duration and is the only panel text given largeFont.
      distanceTime.BottomTextFont = largeFont;

      // Speed
      speed.BackColor = PaintResources.SchemedBackColor;
      speed.ForeColor = PaintResources.SchemedTextColor;
      speed.DisplayColor = PaintResources.SchemedTextColor;
      if (Settings.Units == Program.Units.Metric)
      {
        speed.TitleText = string.Format("{0} ({1}):", Strings.Speed, Strings.Km_H);
      }
      else if (Settings.Units == Program.Units.Imperial)
      {
        speed.TitleText = string.Format("{0} ({1}):", Strings.Speed, Strings.Mph);
      }
      speed.DisplayText = "-.-";
      speed.TopText = string.Format("{0}: 0.0", Strings.Avg);
      speed.BottomText = string.Format("{0}: 0.0", Strings.Max);
      speed.DisplayFont = displayFont;
      speed.TitleFont = normalFont;
      speed.TopTextFont = normalFont;
      speed.MiddleTextFont = normalFont;
      speed.BottomTextFont = normalFont;
      // Clicking the speed panel toggles pace mode through speed_Click.
      speed.Click += speed_Click;

      buttonBar.Click += buttonBar_Click;
    }
    // Private Methods 

    private void header_Click(object sender, EventArgs e)
    {
      if (HeaderClick != null)
        HeaderClick(this, new EventArgs());
    }

    private void speed_Click(object sender, EventArgs e)
    {
      // After the mode flips, titles are refreshed and the value is replaced by the new mode's
      // placeholder until the next CurrentSpeed update fills it in.
      timeInsteadOfSpeed = !timeInsteadOfSpeed;
      UnitsChanged();
      if (timeInsteadOfSpeed)
        speed.DisplayText = "-:-:-";
      else
        speed.DisplayText = "-.-";
    }

    private void buttonBar_Click(object sender, ButtonBarClickEventArgs e)
    {
      // Button index maps to event: 0 record, 1 waypoint, 2 photo, 3 lock, 4 light; other indexes
      // are ignored. Each event fires only when it has a subscriber.
      if (e.Index == 0)
      {
        if (RecClick != null && !Settings.DeviceLock)
          RecClick(this, new EventArgs());
      }
      else if (e.Index == 1)
      {
        if (AddWaypointClick != null && !Settings.DeviceLock)
          AddWaypointClick(this, new EventArgs());
      }
      else if (e.Index == 2)
      {
        if (AddFotoClick != null && !Settings.DeviceLock)
          AddFotoClick(this, new EventArgs());
      }
      else if (e.Index == 3)
      {
        if (LockDeviceClick != null)
          LockDeviceClick(this, new EventArgs());
      }
      else if (e.Index == 4)
      {
        if (ToggleLightClick != null && !Settings.DeviceLock)
          ToggleLightClick(this, new EventArgs());
      }
    }

    protected override void OnResize(EventArgs e)
    {
      // y ends up as the height shared by the three panels. It stays 0 if the form factor matches
      // none of the listed values, leaving the panels zero pixels high.
      int y = 0;
      if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
      {
        if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
        {
          header.Size = new Size(ClientSize.Width, 25);
          header.Location = new Point(0, 0);

          // The heading label sits between the two coordinate labels with one-pixel gaps. For a
          // 240-pixel width: (240-40-2)/2 = 99, so latitude covers 0-98, heading 100-139 and
          // longitude 141-239.
          const int headingLabelWidth = 40;
          int labelsWidth = (ClientSize.Width - headingLabelWidth - 2) / 2;
          latLabel.Size = new Size(labelsWidth, 20);
          latLabel.Location = new Point(0, header.Bottom + 1);
          headingLabel.Size = new Size(headingLabelWidth, 20);
          headingLabel.Location = new Point(latLabel.Right + 1, header.Bottom + 1);
          lonLabel.Size = new Size(labelsWidth, 20);
          lonLabel.Location = new Point(headingLabel.Right + 1, header.Bottom + 1);
        }

        else//Not square
        {
          header.Size = new Size(ClientSize.Width, 25);
          header.Location = new Point(0, 0);

          const int headingLabelWidth = 30;
          // Same split with a 30-pixel heading; with an odd remainder the integer division leaves
          // the longitude label one pixel short of the right edge.
          int labelsWidth = (ClientSize.Width - headingLabelWidth - 2) / 2;
          latLabel.Size = new Size(labelsWidth, 20);
          latLabel.Location = new Point(0, header.Bottom + 1);
          headingLabel.Size = new Size(headingLabelWidth, 20);
          headingLabel.Location = new Point(latLabel.Right + 1, header.Bottom + 1);
          lonLabel.Size = new Size(labelsWidth, 20);
          lonLabel.Location = new Point(headingLabel.Right + 1, header.Bottom + 1);
        }
      }
      else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
      {
        header.Size = new Size(ClientSize.Width, 50);
        header.Location = new Point(0, 0);

        const int headingLabelWidth = 70;
        // VGA doubles the header height and uses taller, 35-pixel coordinate labels, splitting the
        // width around a 70-pixel heading label.
        int labelsWidth = (ClientSize.Width - headingLabelWidth - 2) / 2;
        latLabel.Size = new Size(labelsWidth, 35);
        latLabel.Location = new Point(0, header.Bottom + 1);
        headingLabel.Size = new Size(headingLabelWidth, 35);
        headingLabel.Location = new Point(latLabel.Right + 1, header.Bottom + 1);
        lonLabel.Size = new Size(labelsWidth, 35);
        lonLabel.Location = new Point(headingLabel.Right + 1, header.Bottom + 1);
      }
      else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
      {
        header.Size = new Size(ClientSize.Width, 50);
        header.Location = new Point(0, 1);

        const int headingLabelWidth = 80;
        int labelsWidth = (ClientSize.Width - headingLabelWidth - 2) / 2;
        latLabel.Size = new Size(labelsWidth, 35);
        latLabel.Location = new Point(0, header.Bottom + 1);
        headingLabel.Size = new Size(headingLabelWidth, 35);
        headingLabel.Location = new Point(latLabel.Right + 1, header.Bottom + 1);
        lonLabel.Size = new Size(labelsWidth, 35);
        lonLabel.Location = new Point(headingLabel.Right + 1, header.Bottom + 1);
      }

      // The panels share what remains after the button bar (40 or 80), the five one-pixel gaps
      // between stacked children, the coordinate row and the header. On QVGA square with height
      // 320: 320-40-5-20-25 = 230.
      if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
        y = ClientSize.Height - 40 - 5 - latLabel.Height - header.Height;
      else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
        y = ClientSize.Height - 80 - 5 - latLabel.Height - header.Height;
      else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
        y = ClientSize.Height - 80 - 5 - latLabel.Height - header.Height;
      // Speed gets 30% and distance 40% by integer arithmetic, and altitude takes the rest, so any
      // rounding loss lands there. For y = 230 the heights are 69, 92 and 69.
      int speedHeight = y * 300 / 1000;
      int distTimeHeight = y * 400 / 1000;
      int altitudeHeight = y - speedHeight - distTimeHeight;

      speed.Location = new Point(0, latLabel.Bottom + 1);
      speed.Size = new Size(ClientSize.Width, speedHeight);
      distanceTime.Location = new Point(0, speed.Bottom + 1);
      distanceTime.Size = new Size(ClientSize.Width, distTimeHeight);
      altitude.Location = new Point(0, distanceTime.Bottom + 1);
      altitude.Size = new Size(ClientSize.Width, altitudeHeight);

      // The bar follows the last panel, and its height matches the amount subtracted for it in y,
      // so it ends at the bottom of the client area.
      buttonBar.Location = new Point(0, altitude.Bottom + 1);
      if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
        buttonBar.Size = new Size(ClientSize.Width, 40);
      else
        buttonBar.Size = new Size(ClientSize.Width, 80);

      // The base call comes after the layout, so Resize handlers see the children already placed.
      base.OnResize(e);
    }

    #endregion Methods 

    /// <summary>
    /// Exposes the button bar directly, in addition to ShowRecButton and ShowStopButton.
    /// </summary>
    public DashViewButtonBar ButtonBar
    {
      get { return buttonBar; }
    }

    /// <summary>
    /// Exposes the header instance that also receives the DataManager and battery capacity.
    /// </summary>
    public Header Header
    {
      get { return header; }
    }
    
	}
}
