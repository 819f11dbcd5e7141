/*
 * Turns a provider choice and a tile's zoom, X and Y into the URL of that tile's image, and gives
 * each provider a display name. GenerateUrl builds the address from a fixed template per provider.
 * ProviderDescription maps the same values to names for display. Both fall back to a default for
 * an integer cast to Provider that matches no member: GenerateUrl returns an empty string and
 * ProviderDescription returns "<Unknown>".
 */
namespace ST.SYMETRO.Classes
{
    public class MapProvider
    {
        public enum Provider { Mapnik, Osmarender, Cyclemap, Cloudmade1, Cloudmade2, Cloudmade3, Cloudmade4, GoogleEarth, GoogleMaps }

        /// <summary>
        /// The tile is read only inside a matching branch. An unmatched provider returns the empty
        /// string without touching tile, while a matched one needs a non-null tile.
        /// </summary>
        public static string GenerateUrl(Provider provider, Tile tile)
        {
            string url = string.Empty;

            if (provider == Provider.Mapnik)
            {
                // Path-style templates take zoom, X and Y in that order as path segments.
                url = string.Format("http://tile.openstreetmap.org/{0}/{1}/{2}.png", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.Osmarender)
            {
                url = string.Format("http://a.tah.openstreetmap.org/Tiles/tile/{0}/{1}/{2}.png", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.Cyclemap)
            {
                url = string.Format("http://andy.sandbox.cloudmade.com/tiles/cycle/{0}/{1}/{2}.png", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.Cloudmade1)
            {
                // The four numbered variants differ only in the path segment that carries their
                // own number.
                url = string.Format("http://b.tile.cloudmade.com/YOUR_CLOUDMADE_API_KEY/1/256/{0}/{1}/{2}.png", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.Cloudmade2)
            {
                url = string.Format("http://b.tile.cloudmade.com/YOUR_CLOUDMADE_API_KEY/2/256/{0}/{1}/{2}.png", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.Cloudmade3)
            {
                url = string.Format("http://b.tile.cloudmade.com/YOUR_CLOUDMADE_API_KEY/3/256/{0}/{1}/{2}.png", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.Cloudmade4)
            {
                url = string.Format("http://b.tile.cloudmade.com/YOUR_CLOUDMADE_API_KEY/4/256/{0}/{1}/{2}.png", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.GoogleEarth)
            {
                // The format indexes are reordered, so the query lists X, then Y, then the zoom.
                url = string.Format("http://khm2.google.com/kh/v=61&x={1}&y={2}&z={0}", tile.Zoom, tile.X, tile.Y);
            }
            else if (provider == Provider.GoogleMaps)
            {
                url = string.Format("http://mt3.google.com/vt/x={1}&y={2}&z={0}", tile.Zoom, tile.X, tile.Y);
            }

            return url;
        }

        public static string ProviderDescription(Provider provider)
        {
            string description = "<Unknown>";
            // Every enum member has a case. The default text is left in place only for values
            // outside the enum.
            switch (provider)
            {
                case Provider.Mapnik:
                    description = "Mapnik";
                    break;
                case Provider.Osmarender:
                    description = "Osmarender";
                    break;
                case Provider.Cyclemap:
                    description = "CycleMap";
                    break;
                case Provider.Cloudmade1:
                    description = "Cloudmade 1";
                    break;
                case Provider.Cloudmade2:
                    description = "Cloudmade 2";
                    break;
                case Provider.Cloudmade3:
                    description = "Cloudmade 3";
                    break;
                case Provider.Cloudmade4:
                    description = "Cloudmade 4";
                    break;
                case Provider.GoogleEarth:
                    description = "Google Earth";
                    break;
                case Provider.GoogleMaps:
                    description = "Google Maps";
                    break;
            }
            return description;
        }
    }
}
