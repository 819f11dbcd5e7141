/*
 * Draws a dashboard tile and a five-button bar for the dash view. DashCtrl splits its client area
 * into a left column, with a title over a larger value, and a right column of two or three stacked
 * lines chosen by Mode. Every property setter stores its value and calls Invalidate, so each
 * change leads to a full repaint. Painting goes into the dbh off-screen Graphics: first the
 * parent's background slice in OnPaintBackground, then the texts in OnPaint, and Render passes the
 * result to the screen at the end. DashViewButtonBar fills the inherited button list and lays it
 * out on resize; while Locked, it passes mouse events on only over the lock button.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using ST.Common;
using ST.Common.Helpers;

namespace ST.SYMETRO.Controls
{
  /// <summary>
  /// Fonts and colour start as the control's own Font and ForeColor at construction. The fields
  /// keep those references, so a later change to Font or ForeColor does not reach them.
  /// </summary>
  internal class DashCtrl : System.Windows.Forms.Control
  {
    /// <summary>
    /// Selects whether the right column is split into halves (top and bottom text) or thirds (top,
    /// middle and bottom text).
    /// </summary>
    public enum DashCtrlMode
    {
      TwoLines,
      ThreeLines,
    }

    private DashCtrlMode mode;
    private Color        displayColor;
    private Font         displayFont;
    private Font         titleFont;
    private Font         topTextFont;
    private Font         middleTextFont;
    private Font         bottomTextFont;
    private string       titleText = string.Empty;
    private string       displayText = string.Empty;
    private string       topText = string.Empty;
    private string       bottomText = string.Empty;
    private string       middleText = string.Empty;

    /// <summary>
    /// Off-screen drawing target. It is resized in OnResize, drawn into by both paint overrides,
    /// and passed to the screen by Render at the end of OnPaint.
    /// </summary>
    ST.Common.Helpers.DoubleBufferingHelper dbh = new ST.Common.Helpers.DoubleBufferingHelper();

    public DashCtrl()
    {
      displayFont = Font;
      titleFont = Font;
      topTextFont = Font;
      middleTextFont = Font;
      bottomTextFont = Font;

      displayColor = ForeColor;
    }

    public DashCtrlMode Mode
    {
      get { return mode; }
      set
      {
        mode = value;
        Invalidate();
      }
    }
    public Color DisplayColor // default is ForeColor
    {
      get { return displayColor; }
      set
      {
        displayColor = value;
        Invalidate();
      }
    }
    public Font DisplayFont // default is Control.Font
    {
      get { return displayFont; }
      set
      {
        displayFont = value;
        Invalidate();
      }
    }
    public Font TitleFont // default is Control.Font
    {
      get { return titleFont; }
      set
      {
        titleFont = value;
        Invalidate();
      }
    }
    public Font TopTextFont // default is Control.Font
    {
      get { return topTextFont; }
      set
      {
        topTextFont = value;
        Invalidate();
      }
    }
    public Font MiddleTextFont // default is Control.Font
    {
      get { return middleTextFont; }
      set
      {
        middleTextFont = value;
        Invalidate();
      }
    }
    public Font BottomTextFont // default is Control.Font
    {
      get { return bottomTextFont; }
      set
      {
        bottomTextFont = value;
        Invalidate();
      }
    }
    public string TitleText // default is string.Empty
    {
      get { return titleText; }
      set
      {
        titleText = value;
        Invalidate();
      }
    }
    public string DisplayText  // default is string.Empty
    {
      get { return displayText; }
      set
      {
        displayText = value;
        Invalidate();
      }
    }
    public string TopText  // default is string.Empty
    {
      get { return topText; }
      set
      {
        topText = value;
        Invalidate();
      }
    }
    public string BottomText  // default is string.Empty
    {
      get { return bottomText; }
      set
      {
        bottomText = value;
        Invalidate();
      }
    }
    public string MiddleText // default is string.Emtpy
    {
      get { return middleText; }
      set
      {
        middleText = value;
        Invalidate();
      }
    }
    protected override void OnResize(EventArgs e)
    {
      // Resizes the buffer before the base handler runs, so the buffer already matches the new
      // client size when any later paint draws into it.
      dbh.ProcessResize(this);
      base.OnResize(e);
    }
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // When the parent supplies a background image, the part lying under this control is drawn
      // into the buffer at 0,0, using Bounds, in the parent's coordinates, as the source
      // rectangle. base.OnPaintBackground is not called, so nothing else fills the background
      // here.
      ITransparentControlBackground bgInterface = Parent as ITransparentControlBackground;
      if (bgInterface != null && bgInterface.BackgroundImage != null)
        dbh.Graphics.DrawImage(bgInterface.BackgroundImage, 0, 0, Bounds, GraphicsUnit.Pixel);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      // The left column is Width/2.2, truncated. Example: a 220x90 client gives widgetPart 100 and
      // lineHeight 30, so the title gets 0,0,100,30 and the value gets 0,30,100,60.
      int widgetPart = (int)(ClientSize.Width / 2.2);
      int lineHeight = ClientSize.Height / 3;
      
      Rectangle displayTitleRect  = new Rectangle(0,
        0, widgetPart, lineHeight);
      Rectangle displayTextRect   = new Rectangle(0,
        displayTitleRect.Bottom, widgetPart, ClientSize.Height - lineHeight);

      Rectangle displayTopRect    = Rectangle.Empty,
               displayMiddleRect  = Rectangle.Empty,
               displayBottomRect  = Rectangle.Empty;

      if (mode == DashCtrlMode.TwoLines)
      {
        displayTopRect    = new Rectangle(displayTitleRect.Right,
          0, ClientSize.Width - widgetPart, ClientSize.Height / 2);
        displayBottomRect = new Rectangle(displayTitleRect.Right,
          displayTopRect.Bottom, ClientSize.Width - widgetPart, ClientSize.Height / 2);
      }
      else if (mode == DashCtrlMode.ThreeLines)
      {
        displayTopRect    = new Rectangle(displayTitleRect.Right,
          0, ClientSize.Width - widgetPart, ClientSize.Height / 3);
        displayMiddleRect = new Rectangle(displayTitleRect.Right,
          displayTopRect.Bottom, ClientSize.Width - widgetPart, ClientSize.Height / 3);
        displayBottomRect = new Rectangle(displayTitleRect.Right,
          displayMiddleRect.Bottom, ClientSize.Width - widgetPart, ClientSize.Height / 3);
      }

      ITransparentControlBackground bgInterface = Parent as ITransparentControlBackground;
      // Clears only when no parent image was drawn in OnPaintBackground; clearing every time would
      // paint over that image.
      if (bgInterface == null || bgInterface.BackgroundImage == null)
        dbh.Graphics.Clear(BackColor);
      using (Brush foreBrush = new SolidBrush(ForeColor))
      {
        using (Brush displayBrush = new SolidBrush(displayColor))
        {
          // Each text is skipped when null or empty, and otherwise centred in its rectangle: x =
          // (rect width − text width)/2 + left, and likewise for y. The title and side lines use
          // ForeColor; only the main value uses DisplayColor.
          if (titleText != null && titleText.Length != 0)
          {
            SizeF sizeDT = dbh.Graphics.MeasureString(titleText, titleFont);
            dbh.Graphics.DrawString(titleText, titleFont,
              foreBrush, (displayTitleRect.Width - sizeDT.Width) / 2 + displayTitleRect.Left, (lineHeight - sizeDT.Height) / 2 + displayTitleRect.Top);
          }

          if (displayText != null && displayText.Length != 0)
          {
            SizeF sizeD = dbh.Graphics.MeasureString(displayText, displayFont);
            dbh.Graphics.DrawString(displayText, displayFont,
              displayBrush, (displayTextRect.Width - sizeD.Width) / 2 + displayTextRect.Left, (displayTextRect.Height - sizeD.Height) / 2 + displayTextRect.Top);
          }
          if (topText != null && topText.Length != 0)
          {
            SizeF size1 = dbh.Graphics.MeasureString(topText, topTextFont);
            dbh.Graphics.DrawString(topText, topTextFont,
              foreBrush, (displayTopRect.Width - size1.Width) / 2 + displayTopRect.Left, (displayTopRect.Height - size1.Height) / 2 + displayTopRect.Top);
          }
          // Middle text is drawn only in ThreeLines mode, because in TwoLines its rectangle is
          // empty.
          if (middleText != null && middleText.Length != 0 && mode == DashCtrlMode.ThreeLines)
          {
            SizeF size2 = dbh.Graphics.MeasureString(middleText, middleTextFont);
            dbh.Graphics.DrawString(middleText, middleTextFont,
              foreBrush, (displayMiddleRect.Width - size2.Width) / 2 + displayMiddleRect.Left, (displayMiddleRect.Height - size2.Height) / 2 + displayMiddleRect.Top);
          }
          if (bottomText != null && bottomText.Length != 0)
          {
            SizeF size3 = dbh.Graphics.MeasureString(bottomText, bottomTextFont);
            dbh.Graphics.DrawString(bottomText, bottomTextFont,
              foreBrush, (displayBottomRect.Width - size3.Width) / 2 + displayBottomRect.Left, (displayBottomRect.Height - size3.Height) / 2 + displayBottomRect.Top);
          }
        }
      }

      // Runs after all drawing into the buffer is finished, so the screen receives the completed
      // frame.
      dbh.Render(e.Graphics);
      base.OnPaint(e);
    }
  }

  /// <summary>
  /// Button indices follow the construction order. ShowRecButton, ShowStopButton and the lock test
  /// in the mouse handlers rely on 0 being rec and 3 being lock.
  /// </summary>
  public class DashViewButtonBar : Common.Controls.ButtonBar
  {
    /// <summary>
    /// Five buttons in this order: 0 rec (its checked image is stop), 1 waypoint, 2 photo,
    /// 3 lock, 4 light.
    /// </summary>
    public DashViewButtonBar()
    {
      // Every button shares the same highlighted image; only the normal image differs.
      Image[] images = { Properties.Resources.Rec_Normal, Properties.Resources.Waypoint_Normal, Properties.Resources.Photo_Normal,
        Properties.Resources.Lock_Normal, Properties.Resources.Light_Normal };
      foreach (Image image in images)
      {
        Common.Controls.ButtonBarButton button = new Common.Controls.ButtonBarButton();
        button.NormalImage = image;
        button.HighlightedImage = Properties.Resources.DashButton_Highlighted;
        Buttons.Add(button);
      }
      Buttons[0].CheckedImage = Properties.Resources.Stop_Normal;
      BackColor = Classes.PaintResources.BackColor;
    }

    public void ShowRecButton()
    {
      // Clears the checked state of button 0, the button whose checked image is stop.
      SetCheck(0, false);
    }

    public void ShowStopButton()
    {
      SetCheck(0, true);
    }

    /// <summary>
    /// Five equal cells with a square button centred in each, as high as the bar less a margin.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      int partWidth = ClientSize.Width / Buttons.Count;
      // Example: a 240x40 bar gives partWidth 48 and size min(48,40)−8 = 32, so button i sits at x
      // = i*48+8, y = 4. Math.Max with 0 stops size from going negative on bars under 8 pixels.
      // Integer division can leave a few pixels unused at the right edge.
      int size = Math.Max(0, Math.Min(partWidth, ClientSize.Height) - 8);
      for (int i = 0; i < Buttons.Count; i++)
        Buttons[i].Rectangle = new Rectangle(i * partWidth + (partWidth - size) / 2, (ClientSize.Height - size) / 2, size, size);
    }

    /// <summary>
    /// When true, mouse presses and releases outside button 3 (lock) are not passed to the base
    /// bar, so only the lock button still reacts.
    /// </summary>
    public bool Locked
    {
      get;
      set;
    }
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
      Point pt = new Point(e.X, e.Y);
      bool isLockButton = Buttons[3].Rectangle.Contains(pt);
      // Down and up are filtered separately, each by the pointer position at that moment. A press
      // on lock followed by a release elsewhere passes the down event but not the up.
      if (!Locked || isLockButton==true)
        base.OnMouseDown(e);
    }

    protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
    {
      Point pt = new Point(e.X, e.Y);
      bool isLockButton = Buttons[3].Rectangle.Contains(pt);
      if (!Locked || isLockButton == true)
        base.OnMouseUp(e);
    }
  }
}
