using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using ST.Common.Helpers;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Set of maps.
    /// </summary>
    public class MapSet
    {
        /// <summary>
        /// Dictionary to store MapSubSets. Key=zoom.
        /// </summary>
        private Dictionary<int, MapSubSet> dict = new Dictionary<int, MapSubSet>();

        /// <summary>
        /// All tiles.
        /// </summary>
        private Dictionary<Tile, Tile> tiles = new Dictionary<Tile, Tile>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public MapSet()
        {
        }

        /// <summary>
        /// Available tiles.
        /// </summary>
        public Dictionary<Tile, Tile> Tiles { get { return this.tiles; } }

        /// <summary>
        /// Gets the zoom factor.
        /// </summary>
        /// <param name="coord">GPS Coordinate.</param>
        /// <param name="zoom">Zoom.</param>
        /// <returns>Zoom factor.</returns>
        public ZoomFactor GetZoomFactor(GpsCoordinate coord, int zoom)
        {
            Tile tile = SlippyMapCalc.WorldToTilePos(coord.Latitude, coord.Longitude, zoom);
            // A tile is 256 pixels across, so this gives degrees per pixel at the tile containing
            // the coordinate. Because of the projection, the Y value changes with latitude.
            double zoomX = (tile.Lon2 - tile.Lon1) / 256;
            double zoomY = (tile.Lat1 - tile.Lat2) / 256;
            return new ZoomFactor() { ZoomX = zoomX, ZoomY = zoomY };
        }

        /// <summary>
        /// Gets the min and max zoom.
        /// </summary>
        /// <param name="min">Min zoom.</param>
        /// <param name="max">Max zoom.</param>
        public void GetMinMaxZoom(out int min, out int max)
        {
            min = 0;
            max = 0;
            // With no maps loaded, both min and max are 0.
            if (this.dict.Keys.Count > 0)
            {
                min = this.dict.Keys.Min<int>();
                max = this.dict.Keys.Max<int>();
            }
        }

        /// <summary>
        /// Clears maps.
        /// </summary>
        public void Clear()
        {
            // Images are unloaded before the lists are dropped so that no loaded tile is left
            // behind.
            this.UnloadAll();
            this.dict.Clear();
            this.tiles.Clear();
        }

        /// <summary>
        /// Gets a map tile at the given position and zoom.
        /// </summary>
        /// <param name="coord">GPS Coordinate.</param>
        /// <param name="zoom">Zoom.</param>
        /// <returns>Map at the given position.</returns>
        public MapItem GetMapItem(GpsCoordinate coord, int zoom)
        {
            MapItem item = null;
            if (!this.dict.ContainsKey(zoom))
            {
                return item;
            }
            // This is a linear scan that returns the first tile containing the coordinate, or null
            // when nothing at that zoom contains it.
            foreach (MapItem i in this.dict[zoom])
            {
                if (i.Contains(coord))
                {
                    item = i;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Gets a map tile at the given position and zoom.
        /// </summary>
        /// <param name="x">X.</param>
        /// <param name="y">Y.</param>
        /// <param name="zoom">Zoom.</param>
        /// <returns>Map at the given position.</returns>
        public MapItem GetMapItem(int x, int y, int zoom)
        {
            MapItem item = null;
            if (!this.dict.ContainsKey(zoom))
            {
                return item;
            }
            foreach (MapItem i in this.dict[zoom])
            {
                if (i.X == x && i.Y == y)
                {
                    item = i;
                    break;
                }
            }
            return item;
        }

        /// <summary>
        /// Load all maps.
        /// </summary>
        public void LoadMaps()
        {
            Clear();
            string path = Settings.MapCacheDir;
            if (!Directory.Exists(path))
            {
                return;
            }
            string[] files = Directory.GetFiles(path);
            // Returns with no maps loaded when the cache folder is absent.
            if (files == null)
            {
                return;
            }
            foreach (string fileName in files)
            {
                string value = Path.GetFileNameWithoutExtension(fileName);
                // Only file names of the form zoom_x_y (extension ignored) are taken. Anything
                // else, or any non-numeric part, is skipped silently.
                string[] parts = value.Split('_');
                if (parts != null && parts.Length == 3)
                {
                    int zoom = 0;
                    int x = 0;
                    int y = 0;
                    try
                    {
                        zoom = int.Parse(parts[0]);
                        x = int.Parse(parts[1]);
                        y = int.Parse(parts[2]);

                        Tile tile = new Tile(x, y, zoom);
                        // The tile is keyed by itself, so loading a duplicate tile replaces the
                        // earlier entry, whereas the zoom list below gets another item.
                        this.tiles[tile] = tile;

                        MapItem item = new MapItem();
                        item.FileName = fileName;
                        // The tile's corner coordinates become the map bounds used by Contains.
                        item.TopLeft = new GpsCoordinate(tile.Lat1, tile.Lon1);
                        item.BottomRight = new GpsCoordinate(tile.Lat2, tile.Lon2);
                        item.X = x;
                        item.Y = y;
                        item.Zoom = zoom;
                        if (!this.dict.ContainsKey(zoom))
                        {
                            this.dict[zoom] = new MapSubSet();
                        }
                        this.dict[zoom].Add(item);
                    }
                    catch
                    {
                        // cannot load this file
                    }
                }
            }
        }

        /// <summary>
        /// Unloads images.
        /// </summary>
        public void UnloadAll()
        {
            foreach (MapSubSet subset in this.dict.Values)
            {
                subset.ForEach(item => { item.Unload(); });
            }
        }
    }

    /// <summary>
    /// A list of Map Items.
    /// </summary>
    public class MapSubSet : List<MapItem> { }
}
