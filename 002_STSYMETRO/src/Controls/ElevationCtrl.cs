/*
 * Draws an altitude and speed profile of the current and the background track as a double-buffered
 * control. OnResize sizes the buffer and the plotting rectangle, and Shown, PositionUpdated and
 * OnResize call Calculate. Calculate picks rounded axis ranges, then turns the track samples into
 * pixel segments and waypoint points, which it stores in the six lists and the graph range fields.
 * OnPaint only draws what those lists and fields hold, plus axes, ticks, labels and a legend.
 * DataManager must be set before anything calls Calculate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using ST.Common.Helpers;
using ST.SYMETRO.Classes;
using Font = System.Drawing.Font;

namespace ST.SYMETRO.Controls
{
    public class ElevationCtrl:Control
    {
        /// <summary>
        /// OnResize sizes this off-screen buffer, OnPaint draws everything into its Graphics, and
        /// Render then copies the finished frame to the screen in one step.
        /// </summary>
        readonly DoubleBufferingHelper doubleBufferHelper = new DoubleBufferingHelper();
        /// <summary>
        /// The plotting area inside the margins, in pixels. It stays empty until OnResize runs, and
        /// every curve, tick and axis is placed relative to it.
        /// </summary>
        private Rectangle viewRect;
        /// <summary>
        /// Created on the first paint and then reused for every waypoint label.
        /// </summary>
        private Font waypointFont;
        /// <summary>
        /// Pixel segments built by Calculate and only read by OnPaint. The lists hold altitude and
        /// speed segments and waypoint points for the current track and the background track.
        /// </summary>
        private readonly List<DrawLine> currentTrack = new List<DrawLine>();
        private readonly List<DrawLine> backgroundTrack = new List<DrawLine>();
        private readonly List<DrawLine> currentSpeed = new List<DrawLine>();
        private readonly List<DrawLine> backgroundSpeed = new List<DrawLine>();
        private readonly List<NamedDrawPoint> currentWaypoints = new List<NamedDrawPoint>();
        private readonly List<NamedDrawPoint> backgroundWaypoints = new List<NamedDrawPoint>();
        /// <summary>
        /// Null means neither track had altitude data at the last Calculate. OnPaint then draws
        /// unlabelled ticks instead of the altitude and speed scales.
        /// </summary>
        private int? minGraphAltitude = null;
        private int? maxGraphAltitude = null;
        private int? graphAltitudeScale = null;
        /// <summary>
        /// Speed axis top and tick step, in display units. The speed axis always starts at zero.
        /// graphSpeedScale is 0 only before the first Calculate, because CalculateSpeedZoom sets it
        /// to at least 1.
        /// </summary>
        private int maxGraphSpeed;
        private int graphSpeedScale;

        public ElevationCtrl()
        {
        }

        /// <summary>
        /// Recalculates only while the altitude view is visible, but always invalidates. While the
        /// view is hidden, the lists keep their old contents until Shown recomputes them.
        /// </summary>
        public void PositionUpdated()
        {
            if (Program.MainForm.MainPanel.IsAltViewVisible)
            {
                Calculate();
            }
            Invalidate();
        }

        /// <summary>
        /// Source of both tracks. Calculate reads it without a null check, so it must be assigned
        /// before Shown or PositionUpdated. OnResize skips calculating while it is null.
        /// </summary>
        public DataManager DataManager { get; set; }

        /// <summary>
        /// Margins leave room for the altitude labels on the left, the speed labels on the right
        /// and the legend at the bottom. The QVGA values are half of the others.
        /// </summary>
        private int LeftMargin => Program.FormFactor == Program.DeviceFormFactor.QVGA ? 25 : 50;
        private int RightMargin => Program.FormFactor == Program.DeviceFormFactor.QVGA ? 35 : 70;
        private int TopMargin => Program.FormFactor == Program.DeviceFormFactor.QVGA ? 5 : 10;
        private int BottomMargin => Program.FormFactor == Program.DeviceFormFactor.QVGA ? 50 : 100;

        /// <summary>
        /// Unlike PositionUpdated, this recomputes unconditionally, so the graph is brought up to
        /// date when it appears.
        /// </summary>
        public void Shown()
        {
            Calculate();
            Invalidate();
        }

        /// <summary>
        /// Converts track samples into pixel lines in viewRect. viewRect must already be set by
        /// OnResize, otherwise every point maps into an empty rectangle. DataManager must be
        /// assigned before this is called.
        /// </summary>
        private void Calculate()
        {
            currentTrack.Clear();
            currentWaypoints.Clear();
            backgroundTrack.Clear();
            backgroundWaypoints.Clear();
            currentSpeed.Clear();
            backgroundSpeed.Clear();

            // Min and max altitude are null when a track has no usable altitude, and that decides
            // which branch below runs.
            double? currentMinAlt = DataManager.CurrentTrack.MinAlt;
            double? currentMaxAlt = DataManager.CurrentTrack.MaxAlt;
            double? backgroundMinAlt = DataManager.BackgroundTrack.MinAlt;
            double? backgroundMaxAlt = DataManager.BackgroundTrack.MaxAlt;
            // The shared speed maximum is in stored units here. It is converted before being
            // rounded, so both speed curves use one axis in the displayed units.
            double maxSpeed = Math.Max(DataManager.CurrentTrack.MaxSpeed, DataManager.BackgroundTrack.MaxSpeed);

            // These are cleared first so a scale from an earlier call can't survive when the
            // altitude data is now missing. In that case only the speed curves and the plain ticks
            // get drawn.
            minGraphAltitude = null;
            maxGraphAltitude = null;
            graphAltitudeScale = null;
            // Speed is scaled and computed regardless of altitude data, so speed curves appear
            // even when no track has altitudes.
            CalculateSpeedZoom(ConvertSpeedToCurrentUnits(maxSpeed),out maxGraphSpeed, out graphSpeedScale);
            CalculateCurrentSpeed(maxGraphSpeed);
            CalculateBackgroundSpeed(maxGraphSpeed);
            // With both tracks present, the altitude range covers both, so the two curves share
            // one axis and can be compared directly.
            if (currentMinAlt != null && currentMaxAlt != null && backgroundMinAlt != null && backgroundMaxAlt != null)
            {
                double min = Math.Min(ConvertAltitudeToCurrentUnits(currentMinAlt.Value), ConvertAltitudeToCurrentUnits(backgroundMinAlt.Value));
                double max = Math.Max(ConvertAltitudeToCurrentUnits(currentMaxAlt.Value), ConvertAltitudeToCurrentUnits(backgroundMaxAlt.Value));
                CalculateZoom(min, max, out int minAlt, out int maxAlt, out int alScale);
                CalculateCurrentTrack(minAlt, maxAlt);
                CalculateBackgroundTrack(minAlt, maxAlt);
                minGraphAltitude = minAlt;
                maxGraphAltitude = maxAlt;
                graphAltitudeScale = alScale;
            }
            else if (currentMinAlt != null && currentMaxAlt != null)
            {
                CalculateZoom(ConvertAltitudeToCurrentUnits(currentMinAlt.Value), ConvertAltitudeToCurrentUnits(currentMaxAlt.Value), out int minAlt, out int maxAlt, out int alScale);
                CalculateCurrentTrack(minAlt, maxAlt);
                minGraphAltitude = minAlt;
                maxGraphAltitude = maxAlt;
                graphAltitudeScale = alScale;
            }
            else if (backgroundMinAlt != null && backgroundMaxAlt != null)
            {
                CalculateZoom(ConvertAltitudeToCurrentUnits(backgroundMinAlt.Value), ConvertAltitudeToCurrentUnits(backgroundMaxAlt.Value), out int minAlt, out int maxAlt, out int alScale);
                CalculateBackgroundTrack(minAlt, maxAlt);
                minGraphAltitude = minAlt;
                maxGraphAltitude = maxAlt;
                graphAltitudeScale = alScale;
            }
        }

        /// <summary>
        /// Builds one segment per pair of neighbouring samples that both have a speed. A missing
        /// speed on either end leaves a gap in the curve.
        /// </summary>
        private void CalculateCurrentSpeed(double maxGraphSpeed)
        {
            Track track = DataManager.CurrentTrack;
            // A single sample can't form a segment, and Count - 1 would be zero as the x range
            // below.
            if (track.Count >= 2)
            {
                for (int i = 1; i < track.Count; i++)
                {
                    if (track[i - 1].Speed != null && track[i].Speed != null)
                    {
                        // X is placed by sample index and not by time or distance. The first
                        // sample lands on viewRect.Left and the last on viewRect.Right, so samples
                        // are evenly spaced however far apart they were recorded.
                        int x1 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i - 1);
                        int x2 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i);
                        // The range is given as max to 0 against Top to Bottom, so higher speeds
                        // sit higher. For example, with maxGraphSpeed 50, Top 10 and Bottom 500, a
                        // speed of 25 lands halfway, near 255.
                        int y1 = (int)MathHelper.CalculateLinearProportion(maxGraphSpeed, 0, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertSpeedToCurrentUnits(track[i - 1].Speed.Value));
                        int y2 = (int)MathHelper.CalculateLinearProportion(maxGraphSpeed, 0, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertSpeedToCurrentUnits(track[i].Speed.Value));
                        // Segments that collapse to a single pixel are dropped. With long tracks
                        // on a narrow view, many neighbouring samples share the same pixel, so
                        // this keeps the number of lines drawn down.
                        if (x1 != x2 || y1 != y2)
                        {
                            currentSpeed.Add(new DrawLine { X1 = x1, X2 = x2, Y1 = y1, Y2 = y2 });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as CalculateCurrentSpeed but for the background track, filling backgroundSpeed.
        /// </summary>
        private void CalculateBackgroundSpeed(double maxGraphSpeed)
        {
            Track track = DataManager.BackgroundTrack;
            if (track.Count >= 2)
            {
                for (int i = 1; i < track.Count; i++)
                {
                    if (track[i - 1].Speed != null && track[i].Speed != null)
                    {
                        int x1 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i - 1);
                        int x2 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i);
                        int y1 = (int)MathHelper.CalculateLinearProportion(maxGraphSpeed, 0, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertSpeedToCurrentUnits(track[i - 1].Speed.Value));
                        int y2 = (int)MathHelper.CalculateLinearProportion(maxGraphSpeed, 0, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertSpeedToCurrentUnits(track[i].Speed.Value));
                        if (x1 != x2 || y1 != y2)
                        {
                            backgroundSpeed.Add(new DrawLine { X1 = x1, X2 = x2, Y1 = y1, Y2 = y2 });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the altitude segments of the current track and collects its waypoints at their
        /// pixel positions.
        /// </summary>
        private void CalculateCurrentTrack(double minGraphAlt, double maxGraphAlt)
        {
            Track track = DataManager.CurrentTrack;
            if (track.Count >= 2)
            {
                for (int i = 1; i < track.Count; i++)
                {
                    if (track[i - 1].Altitude != null && track[i].Altitude != null)
                    {
                        int x1 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i - 1);
                        int x2 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i);
                        // maxGraphAlt maps to Top and minGraphAlt to Bottom, so higher altitudes
                        // are drawn higher up. The bounds come from CalculateZoom, so every sample
                        // lies inside them.
                        int y1 = (int)MathHelper.CalculateLinearProportion(maxGraphAlt, minGraphAlt, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertAltitudeToCurrentUnits(track[i - 1].Altitude.Value));
                        int y2 = (int)MathHelper.CalculateLinearProportion(maxGraphAlt, minGraphAlt, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertAltitudeToCurrentUnits(track[i].Altitude.Value));
                        if (x1 != x2 || y1 != y2)
                        {
                            currentTrack.Add(new DrawLine { X1 = x1, X2 = x2, Y1 = y1, Y2 = y2 });
                        }

                        // A waypoint is placed at the end point of its segment. Because the loop
                        // starts at 1, sample 0 is never marked. A waypoint is recorded only when
                        // both ends have an altitude, even if the segment itself was dropped as
                        // one pixel.
                        if (track[i].IsWaypoint)
                        {
                            currentWaypoints.Add(new NamedDrawPoint { Name = track[i].Description, X = x2, Y = y2 });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as CalculateCurrentTrack but for the background track, filling backgroundTrack and
        /// backgroundWaypoints.
        /// </summary>
        private void CalculateBackgroundTrack(double minGraphAlt, double maxGraphAlt)
        {
            Track track = DataManager.BackgroundTrack;
            if (track.Count >= 2)
            {
                for (int i = 1; i < track.Count; i++)
                {
                    if (track[i - 1].Altitude != null && track[i].Altitude != null)
                    {
                        int x1 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i - 1);
                        int x2 = MathHelper.CalculateLinearProportion(0, track.Count - 1, viewRect.Left, viewRect.Right, i);
                        int y1 = (int)MathHelper.CalculateLinearProportion(maxGraphAlt, minGraphAlt, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertAltitudeToCurrentUnits(track[i - 1].Altitude.Value));
                        int y2 = (int)MathHelper.CalculateLinearProportion(maxGraphAlt, minGraphAlt, Convert.ToDouble(viewRect.Top), Convert.ToDouble(viewRect.Bottom), ConvertAltitudeToCurrentUnits(track[i].Altitude.Value));
                        if (x1 != x2 || y1 != y2)
                        {
                            backgroundTrack.Add(new DrawLine { X1 = x1, X2 = x2, Y1 = y1, Y2 = y2 });
                        }

                        if (track[i].IsWaypoint)
                        {
                            backgroundWaypoints.Add(new NamedDrawPoint { Name = track[i].Description, X = x2, Y = y2 });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks a tick step from the size of the range, then widens the range by about one step on
        /// each side and rounds both ends to multiples of the step.
        /// </summary>
        private void CalculateZoom(double minValue, double maxValue, out int minY, out int maxY, out int scale)
        {
            // A range of 0 still gives a step of 10 and a height of 20, so the mapping never gets
            // equal bounds.
            double range = maxValue - minValue;
            double y = 10;
            // Each band uses a 1-2-5 step, which gives roughly 5 to 10 ticks per range.
            if (range < 100)
            {
                y = 10;
            }
            else if (range >= 100 && range < 200)
            {
                y = 20;
            }
            else if (range >= 200 && range < 500)
            {
                y = 50;
            }
            else if (range >= 500 && range < 1000)
            {
                y = 100;
            }
            else if (range >= 1000 && range < 2000)
            {
                y = 200;
            }
            else if (range >= 2000 && range < 5000)
            {
                y = 500;
            }
            else if (range >= 5000 && range < 10000)
            {
                y = 1000;
            }
            else if (range >= 10000 && range < 20000)
            {
                y = 2000;
            }
            else if (range >= 20000 && range < 50000)
            {
                y = 5000;
            }
            else if (range >= 50000 && range < 100000)
            {
                y = 10000;
            }
            else if (range >= 100000 && range < 200000)
            {
                y = 20000;
            }
            else if (range >= 200000 && range < 500000)
            {
                y = 50000;
            }
            else if (range >= 500000)
            {
                y = 100000;
            }

            // Convert.ToInt32 rounds to the nearest integer. Example: min 123 and max 456 give
            // range 333 and step 50. minY is ToInt32(73.5 / 50 = 1.47) = 1, times 50 = 50. maxY is
            // ToInt32(506.5 / 50 = 10.13) = 10, times 50 = 500. With min -20 and step 10, (-29.5 /
            // 10) rounds to -3, giving -30.
            minY = Convert.ToInt32((((minValue - y) + 0.5) / y)) * Convert.ToInt32(y);
            maxY = Convert.ToInt32((((maxValue + y) + 0.5) / y)) * Convert.ToInt32(y);
            scale = Convert.ToInt32(y);
        }

        /// <summary>
        /// Rounds the top speed up to the next 1-2-5 boundary and uses a tenth of it as the tick
        /// step. For example, 37 gives top 50 and step 5, and 0 gives top 10 and step 1. Every
        /// branch sets both values, so the defaults above never reach the caller.
        /// </summary>
        private void CalculateSpeedZoom(double maxValue, out int maxY, out int scale)
        {
            double y = 10;
            maxY = 100;
            if (maxValue < 10)
            {
                y = 1;
                maxY = 10;
            }
            else if (maxValue >= 10 && maxValue < 20)
            {
                y = 2;
                maxY = 20;
            }
            else if (maxValue >= 20 && maxValue < 50)
            {
                y = 5;
                maxY = 50;
            }
            else if (maxValue >= 50 && maxValue < 100)
            {
                y = 10;
                maxY = 100;
            }
            else if (maxValue >= 100 && maxValue < 200)
            {
                y = 20;
                maxY = 200;
            }
            else if (maxValue >= 200 && maxValue < 500)
            {
                y = 50;
                maxY = 500;
            }
            else if (maxValue >= 500 && maxValue < 1000)
            {
                y = 100;
                maxY = 1000;
            }
            else if (maxValue >= 1000 && maxValue < 2000)
            {
                y = 200;
                maxY = 2000;
            }
            else if (maxValue >= 2000 && maxValue < 5000)
            {
                y = 500;
                maxY = 5000;
            }
            else
            {
                y = 1000;
                maxY = 10000;
            }

            scale = Convert.ToInt32(y);
        }

        /// <summary>
        /// The pen colours here and in the other Draw methods have to match the sample lines in
        /// DrawLegend.
        /// </summary>
        private void DrawCurrentSpeed(Graphics graphics)
        {
            foreach (DrawLine line in currentSpeed)
            {
                graphics.DrawLine(PaintResources.GrayBoldPen, line.X1, line.Y1, line.X2, line.Y2);
            }
        }

        private void DrawBackgroundSpeed(Graphics graphics)
        {
            foreach (DrawLine line in backgroundSpeed)
            {
                graphics.DrawLine(PaintResources.BlackBoldPen, line.X1, line.Y1, line.X2, line.Y2);
            }
        }

        private void DrawCurrentTrack(Graphics graphics)
        {
            foreach (DrawLine line in currentTrack)
            {
                graphics.DrawLine(PaintResources.RedBoldPen, line.X1, line.Y1, line.X2, line.Y2);
            }
            // The red dot is 6 px across and centred on the point. The label's X is moved left by
            // half the text height, because after the 90 degree turn the text height runs
            // horizontally, and this centres the upright label on the dot. The label starts 10 px
            // above the dot.
            foreach (NamedDrawPoint point in currentWaypoints)
            {
                graphics.FillEllipse(PaintResources.RedBrush, point.X - 3, point.Y - 3, 6, 6);
                SizeF textSize = graphics.MeasureString(point.Name, waypointFont);
                RectangleF namePos = new RectangleF(point.X - textSize.Height / 2, point.Y - 10, textSize.Width + 10, -(textSize.Width + 10));
                // DrawRotatedString uses only the X and Y of namePos, so the width and height
                // given here have no effect on the output.
                DrawRotatedString(graphics, point.Name, PaintResources.RedBrush, namePos);
            }
        }

        private void DrawBackgroundTrack(Graphics graphics)
        {
            foreach (DrawLine line in backgroundTrack)
            {
                graphics.DrawLine(PaintResources.BlueBoldPen, line.X1, line.Y1, line.X2, line.Y2);
            }
            foreach (NamedDrawPoint point in backgroundWaypoints)
            {
                graphics.FillEllipse(PaintResources.BlueBrush, point.X - 3, point.Y - 3, 6, 6);
                SizeF textSize = graphics.MeasureString(point.Name, waypointFont);
                RectangleF namePos = new RectangleF(point.X - textSize.Height / 2, point.Y - 10, textSize.Width + 10, -(textSize.Width + 10));
                DrawRotatedString(graphics, point.Name, PaintResources.BlueBrush, namePos);
            }
        }

        /// <summary>
        /// Draws the bottom axis and both sides. The left side carries the altitude scale and the
        /// right side the speed scale. There is no top line.
        /// </summary>
        private void DrawAxes(Graphics graphics)
        {
            graphics.DrawLine(PaintResources.BlackPen, viewRect.Left, viewRect.Bottom, viewRect.Right, viewRect.Bottom);
            graphics.DrawLine(PaintResources.BlackPen, viewRect.Left, viewRect.Top, viewRect.Left, viewRect.Bottom);
            graphics.DrawLine(PaintResources.BlackPen, viewRect.Right, viewRect.Top, viewRect.Right, viewRect.Bottom);
        }

        /// <summary>
        /// Fallback ticks when there is no altitude scale: ten unlabelled marks on each side for i
        /// = 0..9. They run from Top down to one tenth above Bottom, so the bottom itself gets no
        /// mark.
        /// </summary>
        private void DrawLines(Graphics graphics)
        {
            for (int i = 0; i < 10; i++)
            {
                int y = MathHelper.CalculateLinearProportion(0, 10, viewRect.Top, viewRect.Bottom, i);
                graphics.DrawLine(PaintResources.BlackPen, viewRect.Left - 2, y, viewRect.Left + 2, y);
                graphics.DrawLine(PaintResources.BlackPen, viewRect.Right - 2, y, viewRect.Right + 2, y);
            }
        }

        /// <summary>
        /// One tick per step from min to max, inclusive. For example, min 50, max 500 and step 50
        /// give 10 ticks.
        /// </summary>
        private void DrawAltitudeLines(Graphics graphics, int minGraphAlt, int maxGraphAlt, int scale)
        {
            for (int i = minGraphAlt; i <= maxGraphAlt; i += scale)
            {
                // The tick position maps min to Top. The label below is worked back from y with
                // max at Top, so it matches the curves, which put the maximum at the top.
                int y = MathHelper.CalculateLinearProportion(minGraphAlt, maxGraphAlt, viewRect.Top, viewRect.Bottom, i);
                graphics.DrawLine(PaintResources.BlackPen, viewRect.Left - 2, y, viewRect.Left + 2, y);
                // Only every other tick gets a label, at multiples of twice the step. With steps
                // of 10 or 20 every tick is labelled. In the example above, the labels are 100,
                // 200, ..., 500.
                if (i % (scale * 2) == 0 || scale == 10 || scale == 20)
                {
                    int val = MathHelper.CalculateLinearProportion(viewRect.Top, viewRect.Bottom, maxGraphAlt, minGraphAlt, y);
                    // The label is rounded to the nearest multiple of the step to absorb the pixel
                    // rounding of the back-conversion. Otherwise a tick could read, say, 249
                    // instead of 250.
                    val = Convert.ToInt32((Convert.ToDouble(val) + 0.5) / Convert.ToDouble(scale)) * scale;
                    string text = Settings.Units == Program.Units.Metric ? "{0}m" : "{0}ft";
                    SizeF textSize = graphics.MeasureString(string.Format(text, val), PaintResources.ElevationGraphFont);
                    // The label is right-aligned 5 px left of the left axis and centred vertically
                    // on its tick.
                    graphics.DrawString(string.Format(text, val), PaintResources.ElevationGraphFont, PaintResources.BlackBrush, viewRect.Left - textSize.Width - 5, y - textSize.Height / 2);
                }
            }
        }

        /// <summary>
        /// Ticks on the right axis run from 0 to maxGraphSpeed in steps of scale. For example, top
        /// 50 and step 5 give 11 ticks, and labels at 0, 10, ..., 50 are drawn 5 px right of the
        /// axis.
        /// </summary>
        private void DrawSpeedLines(Graphics graphics, int maxGraphSpeed, int scale)
        {
            for (int i = 0; i <= maxGraphSpeed; i += scale)
            {
                int y = MathHelper.CalculateLinearProportion(0, maxGraphSpeed, viewRect.Top, viewRect.Bottom, i);
                graphics.DrawLine(PaintResources.BlackPen, viewRect.Right - 2, y, viewRect.Right + 2, y);
                if (i % (scale * 2) == 0)
                {
                    // The value is worked back from y with maxGraphSpeed at Top, matching the
                    // orientation of the speed curves.
                    int val = MathHelper.CalculateLinearProportion(viewRect.Top, viewRect.Bottom, maxGraphSpeed, 0, y);
                    val = Convert.ToInt32((Convert.ToDouble(val) + 0.5) / Convert.ToDouble(scale)) * scale;
                    string text = Settings.Units == Program.Units.Metric ? "{0}km/h" : "{0}mph";
                    SizeF textSize = graphics.MeasureString(string.Format(text, val), PaintResources.ElevationGraphFont);
                    graphics.DrawString(string.Format(text, val), PaintResources.ElevationGraphFont, PaintResources.BlackBrush, viewRect.Right + 5, y - textSize.Height / 2);
                }
            }
        }

        /// <summary>
        /// Four rows share the bottom margin below the plot. ySpace is (100 - 10) / 4 = 22 px
        /// normally and (50 - 10) / 4 = 10 px on QVGA. The first row is centred half a space below
        /// Height - BottomMargin + 5.
        /// </summary>
        private void DrawLegend(Graphics graphics)
        {
            int ySpace = (BottomMargin - 10) / 4;
            string currentLabel = Strings.Altitude_Dash_Current_Track;
            string speedLabel = Strings.Speed_Dash_Current_Track;
            string backgroundLabel = Strings.Altitude_Dash_Background_Track;
            string speedBackgroundLabel = Strings.Speed_Dash_Background_Track;
            SizeF currentLabelSize = graphics.MeasureString(currentLabel, PaintResources.ElevationGraphFont);
            SizeF speedLabelSize = graphics.MeasureString(speedLabel, PaintResources.ElevationGraphFont);
            SizeF backgroundLabelSize = graphics.MeasureString(backgroundLabel, PaintResources.ElevationGraphFont);
            SizeF speedBackgroundLabelSize = graphics.MeasureString(speedBackgroundLabel, PaintResources.ElevationGraphFont);
            int y = ClientSize.Height - BottomMargin + 5 + ySpace / 2;
            // Each row has a 40 px sample line in the curve's pen, with the label starting 60 px
            // from the margin.
            graphics.DrawLine(PaintResources.RedBoldPen, LeftMargin, y, LeftMargin + 40, y);
            graphics.DrawString(currentLabel, PaintResources.ElevationGraphFont, PaintResources.BlackBrush, LeftMargin + 60, y - currentLabelSize.Height / 2);
            y += ySpace;
            graphics.DrawLine(PaintResources.GrayBoldPen, LeftMargin, y, LeftMargin + 40, y);
            graphics.DrawString(speedLabel, PaintResources.ElevationGraphFont, PaintResources.BlackBrush, LeftMargin + 60, y - speedLabelSize.Height / 2);
            y += ySpace;
            graphics.DrawLine(PaintResources.BlueBoldPen, LeftMargin, y, LeftMargin + 40, y);
            graphics.DrawString(backgroundLabel, PaintResources.ElevationGraphFont, PaintResources.BlackBrush, LeftMargin + 60, y - backgroundLabelSize.Height / 2);
            y += ySpace;
            graphics.DrawLine(PaintResources.BlackBoldPen, LeftMargin, y, LeftMargin + 40, y);
            graphics.DrawString(speedBackgroundLabel, PaintResources.ElevationGraphFont, PaintResources.BlackBrush, LeftMargin + 60, y - speedBackgroundLabelSize.Height / 2);
        }

        private void CreateWaypointFont(Graphics graphics)
        {
            // Only FaceName and the negated Height are used below. The escapement and orientation
            // of 900, which are tenths of a degree, do not reach the created Font.
            LogFont logFont = new LogFont();
            float emSize = PaintResources.MapTextFont.Size;
            logFont.Height = -12;
            logFont.Escapement = 900;
            logFont.Orientation = 900;
            logFont.FaceName = PaintResources.MapTextFont.Name;
            logFont.CharSet = LogFontCharSet.Default;
            logFont.OutPrecision = LogFontPrecision.Default;
            logFont.ClipPrecision = LogFontClipPrecision.Default;
            logFont.Quality = LogFontQuality.ClearType;
            logFont.PitchAndFamily = LogFontPitchAndFamily.Default;
            // The rotation is applied when drawing (DrawRotatedString), so the font only takes
            // the face and the character height.
            waypointFont = new Font(logFont.FaceName, -logFont.Height, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Draws the text rotated by 90 degrees, running upwards from the corner rect starts at.
        /// </summary>
        private void DrawRotatedString(Graphics graphics, string text, Brush brush, RectangleF rect)
        {
            // The origin moves to the label's start and the axes turn, so the text is drawn at
            // 0,0. ResetTransform clears every transform on the Graphics, not just the ones set
            // here, so callers must not rely on one surviving this call.
            graphics.TranslateTransform(rect.X, rect.Y);
            graphics.RotateTransform(-90);
            graphics.DrawString(text, waypointFont, brush, 0, 0);
            graphics.ResetTransform();
        }

        /// <summary>
        /// Altitudes are treated as stored in meters. Only the Imperial setting converts them to
        /// feet, and any other setting returns the value unchanged.
        /// </summary>
        private double ConvertAltitudeToCurrentUnits(double value)
        {
            if (Settings.Units != Program.Units.Imperial)
            {
                return value;
            }
            return ConvertUnits.Meters2Feet(value);
        }

        /// <summary>
        /// Speeds are treated as stored in km/h, and only Imperial converts them to mph, matching
        /// the km/h and mph labels in DrawSpeedLines.
        /// </summary>
        private double ConvertSpeedToCurrentUnits(double value)
        {
            if (Settings.Units != Program.Units.Imperial)
            {
                return value;
            }
            return ConvertUnits.Km2Miles(value);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            Program.DeviceFormFactor formFactor = Program.FormFactor;
            doubleBufferHelper.ProcessResize(ClientSize.Width, ClientSize.Height);
            // The plotting area follows the size, so Shown() can compute before the first paint,
            // and the curves are computed again in the new area.
            viewRect.X = LeftMargin;
            // Example: a control 480 px wide and 600 px high, not QVGA, gives viewRect X 50, width
            // 480 - 70 - 50 = 360, Y 10 and height 600 - 100 - 10 = 490.
            viewRect.Width = Width - RightMargin - LeftMargin;
            viewRect.Y = TopMargin;
            viewRect.Height = Height - BottomMargin - TopMargin;
            if (DataManager != null)
                Calculate();
        }

        /// <summary>
        /// Background erasing is skipped on purpose. OnPaint fills the whole buffer white and
        /// copies it in one step, so a separate erase is not needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            doubleBufferHelper.Graphics.Clear(Color.White);
            // The font is created lazily on the first paint and kept from then on.
            if (waypointFont == null)
            {
                CreateWaypointFont(doubleBufferHelper.Graphics);
            }

            DrawAxes(doubleBufferHelper.Graphics);
            // Speed curves are drawn before altitude curves, so altitude lines and waypoint labels
            // sit on top of them.
            DrawCurrentSpeed(doubleBufferHelper.Graphics);
            DrawBackgroundSpeed(doubleBufferHelper.Graphics);
            DrawCurrentTrack(doubleBufferHelper.Graphics);
            DrawBackgroundTrack(doubleBufferHelper.Graphics);

            // The full altitude and speed scales appear only after Calculate has found altitude
            // data. graphSpeedScale is 0 only before the first Calculate. Otherwise the plain
            // ticks are drawn.
            if (maxGraphAltitude != null && minGraphAltitude != null && graphAltitudeScale != null && graphSpeedScale != 0)
            {
                DrawAltitudeLines(doubleBufferHelper.Graphics, minGraphAltitude.Value, maxGraphAltitude.Value, graphAltitudeScale.Value);
                DrawSpeedLines(doubleBufferHelper.Graphics, maxGraphSpeed, graphSpeedScale);
            }
            else
            {
                DrawLines(doubleBufferHelper.Graphics);
            }
            DrawLegend(doubleBufferHelper.Graphics);
            // Copies the finished frame from the buffer onto the screen.
            doubleBufferHelper.Render(e.Graphics);
            base.OnPaint(e);
        }
    }
}
