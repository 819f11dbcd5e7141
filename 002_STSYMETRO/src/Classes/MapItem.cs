/*
 * Describes one map image file together with the GPS coordinates of its top-left and bottom-right
 * corners. It lets callers test whether a coordinate falls inside the map and loads or releases
 * the bitmap on demand. Load and Unload change the single image field that Image and IsLoaded
 * read, so the image is absent until Load succeeds and again after Unload.
 */
namespace ST.SYMETRO.Classes
{
  using System;
  using System.Drawing;

  public class MapItem
  {
    #region Private data

    /// <summary>
    /// Width constant.
    /// </summary>
    private const int imageWidth = 256;

    /// <summary>
    /// Height contant.
    /// </summary>
    private const int imageHeight = 256;

    /// <summary>
    /// Image.
    /// </summary>
    private Image image = null;

    #endregion


    #region Public constructors

    /// <summary>
    /// Constructs class.
    /// </summary>
    public MapItem()
    {
    }

    #endregion


    #region Public properties

    public string FileName
    {
      get;
      set;
    }

    public Image Image
    {
      get
      {
        return this.image;
      }
    }

    public GpsCoordinate TopLeft
    {
      get;
      set;
    }

    public GpsCoordinate BottomRight
    {
      get;
      set;
    }

    public int Zoom
    {
      get;
      set;
    }

    public int X
    {
      get;
      set;
    }

    public int Y
    {
      get;
      set;
    }

    public bool IsLoaded
    {
      get
      {
        return this.image != null;
      }
    }

    #endregion


    #region Public methods

    /// <summary>
    /// Gets whether this map contains coordinayes.
    /// </summary>
    /// <param name="coord"></param>
    /// <returns></returns>
    public bool Contains(GpsCoordinate coord)
    {
      // Latitude falls from TopLeft to BottomRight while longitude rises, so the point must lie
      // between both pairs; points exactly on an edge count as inside.
      return
          this.TopLeft.Latitude >= coord.Latitude && this.BottomRight.Latitude <= coord.Latitude &&
          this.TopLeft.Longitude <= coord.Longitude && this.BottomRight.Longitude >= coord.Longitude;
    }

    /// <summary>
    /// Gets map's bounds.
    /// </summary>
    public RectangleF Bounds
    {
      get
      {
        // X is the western longitude and Y the southern latitude, so in this rectangle Y grows
        // northward rather than downward as it does on screen.
        return
            new RectangleF(
                (float)this.TopLeft.Longitude,
                (float)this.BottomRight.Latitude,
                (float)this.BottomRight.Longitude - (float)this.TopLeft.Longitude,
                (float)this.TopLeft.Latitude - (float)this.BottomRight.Latitude);
      }
    }

    /// <summary>
    /// Gets horizontal/vertical pixels ratio.
    /// </summary>
    public double Ratio
    {
      get
      {
        double lonRatio = imageWidth / (this.BottomRight.Longitude - this.TopLeft.Longitude);
        double latRatio = imageHeight / (this.TopLeft.Latitude - this.BottomRight.Latitude);

        // Pixels per degree of longitude divided by pixels per degree of latitude, using the fixed
        // 256 by 256 size rather than the loaded image's size: a span of 0.5 degrees longitude and
        // 0.25 latitude gives 512 / 1024 = 0.5.
        return lonRatio / latRatio;
      }
    }

    /// <summary>
    /// Loads image.
    /// </summary>
    public void Load()
    {
      // Already loaded: keep the existing bitmap instead of opening the file again.
      if (this.image != null)
        return;

      try
      {
        this.image = new Bitmap(this.FileName);
      }
      catch (Exception exception)
      {
        // A failed load is only logged, leaving the image null so IsLoaded stays false.
        Helper.LogException(LogEntryType.Error, "Exception during image loading", exception);
      }
    }

    /// <summary>
    /// Unloads image.
    /// </summary>
    public void Unload()
    {
      if (this.image != null)
      {
        this.image.Dispose();
        // Clearing the field lets a later Load open the file again.
        this.image = null;
      }
    }

    #endregion
  }
}
