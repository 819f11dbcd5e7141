/*
 * Keeps a map viewport as a top-left GpsCoordinate plus a width and height in degrees, and zooms
 * or pans it in place. ZoomIn and ZoomOut halve or double the extent about its centre, and refuse
 * any step that would leave the MaxZoom to MinZoom range. Move turns a pixel drag into degrees
 * using the current extent per pixel. All three change the shared TopLeft object itself, so every
 * holder of that reference sees the new position.
 */
namespace ST.SYMETRO.Classes
{
    public class MapCalc
    {
        public GpsCoordinate TopLeft { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double MaxZoom { get; set; }
        public double MinZoom { get; set; }

        public MapCalc()
        {
            // MaxZoom is the smallest extent and MinZoom the largest. A width of 0.001 halves to
            // 0.0005, which is below 0.00053, so ZoomIn refuses that step.
            MaxZoom = 0.00053;
            MinZoom = 1;
        }

        public GpsCoordinate BottomRight
        {
            get
            {
                if (TopLeft == null)
                    return null;
                return new GpsCoordinate(TopLeft.Latitude - Height, TopLeft.Longitude + Width);
            }
        }

        public void ZoomIn()
        {
            if (TopLeft == null || BottomRight == null)
                return;
            double newWidth = Width / 2;
            double newHeight = Height / 2;
            if (newWidth < MaxZoom || newHeight < MaxZoom)
                return;

            // Moving TopLeft in by a quarter of the old extent keeps the centre fixed. With Width
            // 0.4, newWidth is 0.2 and da is 0.1, so the centre stays 0.2 from the old left edge.
            double da = (Width - newWidth) / 2;
            double db = (Height - newHeight) / 2;

            TopLeft.Latitude = TopLeft.Latitude - db;
            TopLeft.Longitude = TopLeft.Longitude + da;

            Width = newWidth;
            Height = newHeight;
        }

        public void ZoomOut()
        {
            if (TopLeft == null || BottomRight == null)
                return;
            double newWidth = Width * 2;
            double newHeight = Height * 2;
            if (newWidth > MinZoom || newHeight > MinZoom)
                return;

            // Here da and db are negative, so the same updates move TopLeft up and to the left.
            double da = (Width - newWidth) / 2;
            double db = (Height - newHeight) / 2;

            TopLeft.Latitude = TopLeft.Latitude - db;
            TopLeft.Longitude = TopLeft.Longitude + da;

            Width = newWidth;
            Height = newHeight;
        }

        public void Move(int dx, int dy, int width, int height)
        {
            if (TopLeft == null || BottomRight == null)
                return;
            if (width == 0 || height == 0)
                return;

            // This is pixels times degrees per pixel. Width 0.02 over 200 px with dx 10 gives
            // 0.001.
            double deltaXMap = dx * Width / width;
            double deltaYMap = dy * Height / height;

            TopLeft.Longitude -= deltaXMap;
            TopLeft.Latitude += deltaYMap;
        }
    }
}
