/*
 * Draws and hit-tests the overlay buttons shown on top of a SlippyMapCtrl, and forwards completed
 * clicks to that control. ProcessResize must run first to place the button rectangles for the
 * current client size. ProcessMouseDown records which rectangle was hit in pressedRect, and Render
 * draws that button with the pressed background. ProcessMouseUp then fires the matching click only
 * if the release is still inside the same rectangle, and clears the pressed state. The zoom
 * buttons depend on the control's availability flags. The other six buttons are drawn only when
 * Settings.KeepInCenter is off.
 */
using System.Drawing;
using System.Drawing.Imaging;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;

namespace ST.SYMETRO.Controls
{
  internal class MapButtons
  {
    #region Private fields

    /// <summary>
    /// Owner control: Render reads its zoom availability, and ProcessMouseUp calls its button click
    /// methods.
    /// </summary>
    private SlippyMapCtrl slippyMapCtrl;
    /// <summary>
    /// Every rectangle stays Rectangle.Empty until ProcessResize assigns it.
    /// </summary>
    private Rectangle zoomInRect;
    private Rectangle zoomOutRect;
    private Rectangle greenFlagRect;
    private Rectangle currentPositionRect;
    private Rectangle blueFlagRect;
    private Rectangle blackWhiteFlagRect;
    private Rectangle downloadRect;
    private Rectangle anchorRect;

    /// <summary>
    /// Each button is drawn in two layers: one shared background image (normal or pressed) and a
    /// foreground icon drawn over it.
    /// </summary>
    private Image normalImage = Resources.Zoom_Normal_50x50;
    private Image pressedImage = Resources.Zoom_Pressed_50x50;
    private Image zoomInImage = Resources.ZoomInForeground;
    private Image zoomOutImage = Resources.ZoomOutForeground;
    private Image greenFlagImage = Resources.GreenFlagForeground;
    private Image currentPositionImage = Resources.CurrentPositionForeground;
    private Image blueFlagImage = Resources.BlueFlagForeground;
    private Image blackWhiteFlagImage = Resources.BlackWhiteFlagForeground;
    private Image downloadImage = Resources.DownloadForeground;
    private Image anchorImage = Resources.AnchorForeground;

    /// <summary>
    /// Holds a copy of the pressed button's rectangle, or Rectangle.Empty when nothing is held.
    /// Buttons are identified by comparing rectangle values, not by reference.
    /// </summary>
    private Rectangle pressedRect = Rectangle.Empty;
    private ImageAttributes imageAttr;
    #endregion

    public MapButtons(SlippyMapCtrl slippyMapCtrl)
    {
      this.slippyMapCtrl = slippyMapCtrl;
      imageAttr = new ImageAttributes();
      // A color key with the same low and high bound makes exactly PaintResources.KeyColor
      // transparent, so pixels of that color in the button images let the map show through.
      imageAttr.SetColorKey(PaintResources.KeyColor, PaintResources.KeyColor);
    }

    #region Public properties

    /// <summary>
    /// Read-only view of the held button's rectangle, Empty when no button is down.
    /// </summary>
    public Rectangle PressedRect
    {
      get { return pressedRect; }
    }

    #endregion

    /// <summary>
    /// For each visible button, draws the pressed or normal background and then the icon. Both are
    /// scaled from their full pixel size into the button rectangle, so images of any size fit the
    /// current layout.
    /// </summary>
    public void Render(Graphics graphics)
    {
      // The button is hidden when the control reports zooming is unavailable, but ProcessMouseDown
      // and ProcessMouseUp do not check this flag.
      if (slippyMapCtrl.ZoomInAvailable)
      {
        if (pressedRect == zoomInRect)
        {
          graphics.DrawImage(pressedImage, zoomInRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, zoomInRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);
        }

        graphics.DrawImage(zoomInImage, zoomInRect, 0, 0, zoomInImage.Width, zoomInImage.Height, GraphicsUnit.Pixel, imageAttr);
      }        

      if (slippyMapCtrl.ZoomOutAvailable)
      {
        if (pressedRect == zoomOutRect)
        {
          graphics.DrawImage(pressedImage, zoomOutRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, zoomOutRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);
        }

        graphics.DrawImage(zoomOutImage, zoomOutRect, 0, 0, zoomOutImage.Width, zoomOutImage.Height, GraphicsUnit.Pixel, imageAttr);
      }

      // The download, current-position, flag and anchor buttons are drawn only when KeepInCenter
      // is off, which matches the KeepInCenter checks in ProcessMouseUp.
      if (!Settings.KeepInCenter)
      {
        if (pressedRect == downloadRect)
        {
          graphics.DrawImage(pressedImage, downloadRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, downloadRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);              
        }
        graphics.DrawImage(downloadImage, downloadRect, 0, 0, downloadImage.Width, downloadImage.Height, GraphicsUnit.Pixel, imageAttr);
      }

      if (!Settings.KeepInCenter)
      {
        if (pressedRect == currentPositionRect)
        {
          graphics.DrawImage(pressedImage, currentPositionRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, currentPositionRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);              
        }
        graphics.DrawImage(currentPositionImage, currentPositionRect, 0, 0, currentPositionImage.Width, currentPositionImage.Height, GraphicsUnit.Pixel, imageAttr);
      }

      if (!Settings.KeepInCenter)
      {
        if (pressedRect == greenFlagRect)
        {
          graphics.DrawImage(pressedImage, greenFlagRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, greenFlagRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);              
        }
        graphics.DrawImage(greenFlagImage, greenFlagRect, 0, 0, greenFlagImage.Width, greenFlagImage.Height, GraphicsUnit.Pixel, imageAttr);

        if (pressedRect == blueFlagRect)
        {
          graphics.DrawImage(pressedImage, blueFlagRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, blueFlagRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);              
        }
        graphics.DrawImage(blueFlagImage, blueFlagRect, 0, 0, blueFlagImage.Width, blueFlagImage.Height, GraphicsUnit.Pixel, imageAttr);

        if (pressedRect == blackWhiteFlagRect)
        {
          graphics.DrawImage(pressedImage, blackWhiteFlagRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, blackWhiteFlagRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);              
        }
        graphics.DrawImage(blackWhiteFlagImage, blackWhiteFlagRect, 0, 0, blackWhiteFlagImage.Width, blackWhiteFlagImage.Height, GraphicsUnit.Pixel, imageAttr);

        if (pressedRect == anchorRect)
        {
          graphics.DrawImage(pressedImage, anchorRect, 0, 0, pressedImage.Width, pressedImage.Height, GraphicsUnit.Pixel, imageAttr);
        }
        else
        {
          graphics.DrawImage(normalImage, anchorRect, 0, 0, normalImage.Width, normalImage.Height, GraphicsUnit.Pixel, imageAttr);              
        }
        graphics.DrawImage(anchorImage, anchorRect, 0, 0, anchorImage.Width, anchorImage.Height, GraphicsUnit.Pixel, imageAttr);
      }
    }

    /// <summary>
    /// Lays out eight square buttons. QVGA devices get 25-pixel buttons with 5-pixel gaps, and
    /// other form factors get 50-pixel buttons with 10-pixel gaps. Zoom in sits top-left and zoom
    /// out top-right. Download sits bottom-left and anchor bottom-right. Four buttons form a
    /// centered row along the top.
    /// </summary>
    public void ProcessResize(Size clientSize)
    {
      if (ST.SYMETRO.Classes.Program.FormFactor == Program.DeviceFormFactor.QVGA)
      {
        zoomInRect = new Rectangle(5, 5, 25, 25);      
        zoomOutRect = new Rectangle(clientSize.Width - 5 - 25, 5, 25, 25);       
        // Width of the top row: four 25-pixel buttons plus three 5-pixel gaps is 115.
        int topRectsTotalWidth = 115;
        // Centers the top row. For example, a 240-pixel-wide client gives (240 - 115) / 2 = 62, so
        // the row spans 62 to 177 and each following button starts 5 pixels after the previous
        // one's Right.
        blueFlagRect = new Rectangle((clientSize.Width - topRectsTotalWidth) / 2, 5, 25, 25);
        blackWhiteFlagRect = new Rectangle(blueFlagRect.Right + 5, 5, 25, 25); 
        greenFlagRect = new Rectangle(blackWhiteFlagRect.Right + 5, 5, 25, 25);        
        currentPositionRect = new Rectangle(greenFlagRect.Right + 5, 5, 25, 25);        
        downloadRect = new Rectangle(5, clientSize.Height - 25 - 5, 25, 25);
        anchorRect = new Rectangle(clientSize.Width - 25 - 5, clientSize.Height - 25 - 5, 25, 25);        
      }
      else
      {
        zoomInRect = new Rectangle(10, 10, 50, 50);
        zoomOutRect = new Rectangle(clientSize.Width - 10 - 50, 10, 50, 50);  
        // Four 50-pixel buttons plus three 10-pixel gaps is 230. At a width of 480 the row starts
        // at 125 and ends at 355, leaving 125 pixels on each side.
        int topRectsTotalWidth = 230;
        blueFlagRect = new Rectangle((clientSize.Width - topRectsTotalWidth) / 2, 10, 50, 50);
        blackWhiteFlagRect = new Rectangle(blueFlagRect.Right + 10, 10, 50, 50); 
        greenFlagRect = new Rectangle(blackWhiteFlagRect.Right + 10, 10, 50, 50);        
        currentPositionRect = new Rectangle(greenFlagRect.Right + 10, 10, 50, 50);        
        // Bottom buttons are offset from clientSize.Height, so this must run again after every
        // resize to keep them on screen.
        downloadRect = new Rectangle(10, clientSize.Height - 50 - 10, 50, 50);
        anchorRect = new Rectangle(clientSize.Width - 50 - 10, clientSize.Height - 50 - 10, 50, 50);        
      }
    }

    /// <summary>
    /// Tests the rectangles in a fixed order and takes the first match, returning true when any
    /// button was hit. The test ignores KeepInCenter and zoom availability, so a hidden button's
    /// area still captures the press.
    /// </summary>
    public bool ProcessMouseDown(Point pt)
    {
      if (zoomInRect.Contains(pt))
      {
        pressedRect = zoomInRect;
        return true;
      }
      else if (zoomOutRect.Contains(pt))
      {
        pressedRect = zoomOutRect;
        return true;
      } 
      else if (currentPositionRect.Contains(pt))
      {
        pressedRect = currentPositionRect;
        return true;
      }     
      else if (greenFlagRect.Contains(pt))
      {
        pressedRect = greenFlagRect;
        return true;
      }
      else if (blueFlagRect.Contains(pt))
      {
        pressedRect = blueFlagRect;
        return true;
      }
      else if (blackWhiteFlagRect.Contains(pt))
      {
        pressedRect = blackWhiteFlagRect;
        return true;
      }
      else if (anchorRect.Contains(pt))
      {
        pressedRect = anchorRect;
        return true;
      }
      else if (downloadRect.Contains(pt))
      {
        pressedRect = downloadRect;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Matches the held rectangle against each button in turn. Releasing outside the held button
    /// cancels the click but still returns true, so the gesture stays with the buttons. It returns
    /// false only when no known button was held.
    /// </summary>
    public bool ProcessMouseUp(Point pt)
    {
      if (pressedRect == zoomInRect)
      {
        if (zoomInRect.Contains(pt))
        {
          slippyMapCtrl.ZoomInButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }
      else if (pressedRect == zoomOutRect)
      {
        if (zoomOutRect.Contains(pt))
        {
          slippyMapCtrl.ZoomOutButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }			
      else if (pressedRect == currentPositionRect)
      {
        // KeepInCenter is checked again at release, so buttons hidden in that mode never fire
        // their action even though their area can be pressed.
        if (currentPositionRect.Contains(pt) && !Settings.KeepInCenter)
        {
          slippyMapCtrl.CurrentPositionButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }			
      else if (pressedRect == greenFlagRect)
      {
        if (greenFlagRect.Contains(pt) && !Settings.KeepInCenter)
        {
          slippyMapCtrl.GreenFlagButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }
      else if (pressedRect == blueFlagRect)
      {
        if (blueFlagRect.Contains(pt) && !Settings.KeepInCenter)
        {
          slippyMapCtrl.BlueFlagButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }
      else if (pressedRect == blackWhiteFlagRect)
      {
        if (blackWhiteFlagRect.Contains(pt) && !Settings.KeepInCenter)
        {
          slippyMapCtrl.BlackWhiteFlagButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }
      else if (pressedRect == downloadRect)
      {
        if (downloadRect.Contains(pt) && !Settings.KeepInCenter)
        {
          slippyMapCtrl.DownloadButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }
      else if (pressedRect == anchorRect)
      {
        if (anchorRect.Contains(pt) && !Settings.KeepInCenter)
        {
          slippyMapCtrl.AnchorButtonClick();
        }
        pressedRect = Rectangle.Empty;
        return true;
      }			            
      // Reached when nothing was held. Resetting here keeps pressedRect Empty after any mouse-up.
      pressedRect = Rectangle.Empty;
      return false;
    }
  }
}
