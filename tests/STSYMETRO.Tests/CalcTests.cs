/*
 * Checks the map and position arithmetic with fixed inputs: great-circle distance and bearing
 * between two cities, tile numbering both ways, and a filter that drops poor samples and weighs
 * the rest.
 */
using ST.SYMETRO.Classes;
using Xunit;

namespace STSYMETRO.Tests
{
    public class CalcTests
    {
        [Fact]
        public void GpsCalcGivesGreatCircleDistanceAndBearing()
        {
            GpsCoordinate prague = new GpsCoordinate(50.0755, 14.4378);
            GpsCoordinate vienna = new GpsCoordinate(48.2082, 16.3738);

            // The range implies kilometres, as the two points lie about 252 km apart.
            Assert.InRange(GpsCalc.CalcDistanceForCoordinates(prague, vienna), 250.0, 254.0);
            Assert.Equal(0.0, GpsCalc.CalcDistanceForCoordinates(prague, prague));
            Assert.InRange(GpsCalc.CalcBearing(prague, vienna), 143.0, 147.0);
            Assert.InRange(GpsCalc.CalcBearing(vienna, prague), 325.0, 328.0);
            GpsCoordinate east = GpsCalc.CalcCoordinateFromStartPoint(prague, 10, 90);
            Assert.InRange(GpsCalc.CalcDistanceForCoordinates(prague, east), 9.999, 10.001);
            Assert.InRange(GpsCalc.CalcBearing(prague, east), 89.9, 90.1);
        }

        [Fact]
        public void SlippyMapCalcNumbersTilesBothWays()
        {
            Tile tile = SlippyMapCalc.WorldToTilePos(50.0755, 14.4378, 10);
            // 553 = floor((14.4378 + 180) / 360 × 2^10) = floor(553.07); 346 is the Mercator row,
            // about 346.95 before flooring.
            Assert.Equal(553, tile.X);
            Assert.Equal(346, tile.Y);

            GpsCoordinate corner = SlippyMapCalc.TileToWorldPos(tile.X, tile.Y, 10);
            // The returned corner is the tile's north-west one, so the point lies south and east
            // of it.
            Assert.True(corner.Latitude >= 50.0755 && corner.Longitude <= 14.4378);
            Tile same = SlippyMapCalc.WorldToTilePos(corner.Latitude - 1e-9, corner.Longitude + 1e-9, 10);
            Assert.Equal(tile, same);
            // At zoom 1 the rows are 0 and 1, so the top edge of row 1 is the equator.
            Assert.Equal(0.0, SlippyMapCalc.TileToWorldPos(1, 1, 1).Latitude, 9);
        }

        [Fact]
        public void ToleranceFilterRefusesSamplesWorseThanItsLimitAndWeighsTheRest()
        {
            ToleranceFilter filter = new ToleranceFilter(5);
            filter.Reset(0, 2.5);
            filter.Add(10, 3.0);
            Assert.Null(filter.Value);

            filter.Add(10, 0.0);
            filter.Add(20, 2.0);
            // The range needs a mean pulled toward 10, so the sample given 0.0 must weigh more
            // than the one given 2.0, and neither may be dropped.
            Assert.InRange(filter.Value.Value, 10.1, 14.9);

            filter.Clear();
            Assert.Null(filter.Value);
        }
    }
}
