/*
 * Renders a block of 256-pixel map tiles, three columns by five rows, around a GPS position. Load
 * must come first: it rebuilds the grid with each cell's tile offset from the tile containing the
 * coordinate, then fetches each tile from MapSet. Render then places each loaded tile so that the
 * coordinate falls on the given screen point. It snaps neighboring tiles to exact 256-pixel
 * spacing and draws them over a white background. State is kept between Load and Render in the
 * matrix field.
 */
using System.Drawing;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Controls
{
  internal class MapMatrix
  {
    /// <summary>
    /// Column and row index of the middle cell, whose offsets are 0, 0 in FillMatrix.
    /// </summary>
    private const int centerX = 1;
    private const int centerY = 2;


    public MapMatrix()
    {
    }

    /// <summary>
    /// Must be assigned before Load, which reads tiles from it.
    /// </summary>
    public MapSet MapSet { get; set; }

    public void Load(GpsCoordinate coord, int zoom)
    {
      // Replaces every cell with a fresh object, so tiles from an earlier Load do not survive. A
      // cell whose tile is not found keeps MapItem null.
      FillMatrix();
      Tile tile = SlippyMapCalc.WorldToTilePos(coord.Latitude, coord.Longitude, zoom);
      for (int i = 0; i < 3; i++) 
      {
        for (int j = 0; j < 5; j++) 
        {
          // With center tile (100, 200), cell [0,0] has offsets (-1, -2) and requests tile (99,
          // 198).
          int tileX = matrix[i, j].TileRelativeX + tile.X;
          int tileY = matrix[i, j].TileRelativeY + tile.Y;
          MapItem mapItem = MapSet.GetMapItem(tileX, tileY, zoom);
          if (mapItem != null)
          {
            matrix[i, j].MapItem = mapItem;
          }
        }
      }
    }    

    public void Render(Graphics graphics, Point center, GpsCoordinate coord)
    {
      CalcRendering(center, coord);            
      AdjustLayout();
      RenderMaps(graphics);
    }    

    /// <summary>
    /// The first index is the column (x offset -1 to 1) and the second is the row (y offset -2 to
    /// 2).
    /// </summary>
    private MapItemEx[,] matrix = new MapItemEx[3, 5];

    private void FillMatrix()
    {
      matrix[0, 0] = new MapItemEx() { TileRelativeX = -1, TileRelativeY = -2 };
      matrix[1, 0] = new MapItemEx() { TileRelativeX = 0, TileRelativeY = -2 };
      matrix[2, 0] = new MapItemEx() { TileRelativeX = 1, TileRelativeY = -2 };
      matrix[0, 1] = new MapItemEx() { TileRelativeX = -1, TileRelativeY = -1 };
      matrix[1, 1] = new MapItemEx() { TileRelativeX = 0, TileRelativeY = -1 };
      matrix[2, 1] = new MapItemEx() { TileRelativeX = 1, TileRelativeY = -1 };
      matrix[0, 2] = new MapItemEx() { TileRelativeX = -1, TileRelativeY = 0 };
      matrix[1, 2] = new MapItemEx() { TileRelativeX = 0, TileRelativeY = 0 };
      matrix[2, 2] = new MapItemEx() { TileRelativeX = 1, TileRelativeY = 0 };
      matrix[0, 3] = new MapItemEx() { TileRelativeX = -1, TileRelativeY = 1 };
      matrix[1, 3] = new MapItemEx() { TileRelativeX = 0, TileRelativeY = 1 };
      matrix[2, 3] = new MapItemEx() { TileRelativeX = 1, TileRelativeY = 1 };
      matrix[0, 4] = new MapItemEx() { TileRelativeX = -1, TileRelativeY = 2 };
      matrix[1, 4] = new MapItemEx() { TileRelativeX = 0, TileRelativeY = 2 };
      matrix[2, 4] = new MapItemEx() { TileRelativeX = 1, TileRelativeY = 2 };
    }

    private void CalcRendering(Point center, GpsCoordinate coord)
    {
      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 5; j++)
        {
          MapItem mapItem = matrix[i, j].MapItem;
          if (mapItem != null)
          {
            // Passes the tile's edge longitudes and the 0 to 256 pixel range, so x is the
            // coordinate's horizontal position expressed in that tile's pixel space.
            double x = MathHelper.CalculateLinearProportion(mapItem.TopLeft.Longitude, mapItem.BottomRight.Longitude, 0, 256, coord.Longitude);
            double y = MathHelper.CalculateLinearProportion(mapItem.TopLeft.Latitude, mapItem.BottomRight.Latitude, 0, 256, coord.Latitude);                        
            // Subtracting that position from the screen center places the tile so the coordinate
            // lands on the center point. For the center tile this puts the coordinate exactly on
            // the center point.
            matrix[i, j].DestX = center.X - (int)x;
            matrix[i, j].DestY = center.Y - (int)y;
          }
        }
      }
    }

    /// <summary>
    /// Positions are computed per tile and truncated to int, so they may not be exactly 256 apart.
    /// This step chains each loaded tile to its loaded left or upper neighbor instead. Column 0 and
    /// row 0 act as anchors, and a missing tile breaks the chain, so the next tile keeps its own
    /// computed position.
    /// </summary>
    private void AdjustLayout()
    {
      for (int i = 0; i < 5; i++)
      {        
        if (matrix[1, i].MapItem != null && matrix[0, i].MapItem != null)
        {
          matrix[1, i].DestX = matrix[0, i].DestX + 256;          
        }
        if (matrix[2, i].MapItem != null && matrix[1, i].MapItem != null)
        {
          matrix[2, i].DestX = matrix[1, i].DestX + 256;          
        }
      }
      // Runs after the horizontal pass, so x positions are already chained when rows are aligned.
      for (int i = 0; i < 3; i++)
      {        
        if (matrix[i, 1].MapItem != null && matrix[i, 0].MapItem != null)
        {
          matrix[i, 1].DestY = matrix[i, 0].DestY + 256;          
        }
        if (matrix[i, 2].MapItem != null && matrix[i, 1].MapItem != null)
        {
          matrix[i, 2].DestY = matrix[i, 1].DestY + 256;          
        }
        if (matrix[i, 3].MapItem != null && matrix[i, 2].MapItem != null)
        {
          matrix[i, 3].DestY = matrix[i, 2].DestY + 256;          
        }
        if (matrix[i, 4].MapItem != null && matrix[i, 3].MapItem != null)
        {
          matrix[i, 4].DestY = matrix[i, 3].DestY + 256;          
        }
      }
    }
    
    private void RenderMaps(Graphics graphics)
    {
      // Each tile image is drawn whole from its 256 by 256 source area.
      Rectangle srcRect = new Rectangle(0, 0, 256, 256);

      //clear all excess map tiles.
      graphics.Clear(Color.White);           

      for (int i = 0; i < 3; i++)
      {
        for (int j = 0; j < 5; j++)
        {
          int destX = matrix[i, j].DestX;
          int destY = matrix[i, j].DestY;          
          MapItem mapItem = matrix[i, j].MapItem;
          if (mapItem != null)
          {
            // Load is called on every render before Image is checked. A tile whose image is still
            // null is skipped, and the white background shows in its place.
            mapItem.Load();
            if (mapItem.Image != null)
            {
              Rectangle rectDest = new Rectangle(destX, destY, 256, 256);
              graphics.DrawImage(mapItem.Image, rectDest, srcRect, GraphicsUnit.Pixel);
            }            
          }
        }
      }
    }

  }

  // used for displaying maps
  internal class MapItemEx
  {    
    /// <summary>
    /// Null when MapSet returned no tile for this cell. DestX and DestY are meaningful only after
    /// CalcRendering and AdjustLayout run.
    /// </summary>
    public MapItem MapItem { get; set; }

    public int DestX { get; set; }
    public int DestY { get; set; }
    public int TileRelativeX { get; set; }
    public int TileRelativeY { get; set; }    
  }

  
}
