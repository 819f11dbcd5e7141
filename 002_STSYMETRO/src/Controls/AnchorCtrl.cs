/*
 * Shows the distance to an anchor and the anchor's bearing relative to the current heading, as
 * text and on a compass. PositionUpdated reads the values from DataManager and refreshes the
 * labels only while the anchor view is visible. OnResize stacks the five child controls at full
 * width, with fixed pixel sizes chosen by screen form factor.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ST.Common;
using ST.Common.Controls;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Controls
{
    public class AnchorCtrl : Control
    {
        AlignLabel bearingTextlabel;
        AlignLabel bearingValuelabel;
        AlignLabel distanceTextlabel;
        AlignLabel distanceValuelabel;
        SimpleCompassCtrl compassCtrl;

        public AnchorCtrl()
        {
            bearingTextlabel = new AlignLabel();
            bearingTextlabel.VerticalTextAlign = VerticalContentAlignment.Center;
            bearingTextlabel.HorizontalTextAlign = HorizontalContentAlignment.Middle;
            bearingTextlabel.Font = PaintResources.DisplayTitleFont;
            bearingTextlabel.Text = Strings.Bearing_Colon;

            bearingValuelabel = new AlignLabel();
            bearingValuelabel.VerticalTextAlign = VerticalContentAlignment.Center;
            bearingValuelabel.HorizontalTextAlign = HorizontalContentAlignment.Middle;
            bearingValuelabel.Font = PaintResources.DisplayValueFont;
            bearingValuelabel.Text = "-.-";

            distanceTextlabel = new AlignLabel();
            distanceTextlabel.VerticalTextAlign = VerticalContentAlignment.Center;
            distanceTextlabel.HorizontalTextAlign = HorizontalContentAlignment.Middle;
            distanceTextlabel.Font = PaintResources.DisplayTitleFont;
            distanceTextlabel.Text = Strings.Distance_Colon;

            distanceValuelabel = new AlignLabel();
            distanceValuelabel.VerticalTextAlign = VerticalContentAlignment.Center;
            distanceValuelabel.HorizontalTextAlign = HorizontalContentAlignment.Middle;
            distanceValuelabel.Font = PaintResources.DisplayValueFont;
            distanceValuelabel.Text = "-.-";

            compassCtrl = new SimpleCompassCtrl();
            // The compass margin is 10 on QVGA screens and 20 on others.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                compassCtrl.Margin = 10;
            else
                compassCtrl.Margin = 20;

            Controls.Add(bearingTextlabel);
            Controls.Add(bearingValuelabel);
            Controls.Add(distanceTextlabel);
            Controls.Add(distanceValuelabel);
            Controls.Add(compassCtrl);
        }

        /// <summary>
        /// Must be set before PositionUpdated runs while the anchor view is visible; otherwise that
        /// call throws.
        /// </summary>
        public DataManager DataManager { get; set; }

        public void PositionUpdated()
        {
            // When the view is hidden nothing is updated, and the labels keep their last text.
            if (!Program.MainForm.MainPanel.IsAnchorViewVisible)
                return;

            string bearing = "-.-";
            string distance = "-.-";
            double? distanceKm = DataManager.AnchorDistance;
            double? relativeBearing = null;

            // With no anchor distance, both values show "-.-" and the compass gets null.
            if (distanceKm.HasValue)
            {
                // A unit setting other than Metric or Imperial leaves the distance at "-.-". For
                // example, 1.23456 km shows as "1.235km".
                if (Settings.Units == Program.Units.Metric)
                    distance = string.Format(CultureInfo.InvariantCulture, "{0:F3}km", distanceKm.Value);
                else if (Settings.Units == Program.Units.Imperial)
                    distance = string.Format(CultureInfo.InvariantCulture, "{0:F3}mi", ConvertUnits.Km2Miles(distanceKm.Value));

                // Below 0.01 km (10 m) the bearing stays "-.-" and the compass gets null.
                if (distanceKm.Value >= 0.01)
                {
                    double? anchorBearing = DataManager.AnchorBearing;
                    double? heading = DataManager.Heading;
                    if (anchorBearing.HasValue && heading.HasValue)
                    {
                        // The difference is not wrapped to a range. For example, an anchor bearing
                        // of 10 and a heading of 350 show "-340.0°".
                        relativeBearing = anchorBearing.Value - heading.Value;
                        bearing = string.Format(CultureInfo.InvariantCulture, "{0:F1}°", relativeBearing);
                    }
                }
            }

            compassCtrl.Bearing = relativeBearing;
            bearingValuelabel.Text = bearing;
            distanceValuelabel.Text = distance;
        }

        /// <summary>
        /// Layouts, top to bottom: distance title, distance value, bearing title, bearing value,
        /// compass. On non-QVGA screens the compass runs from y 280 to 460, so a shorter client
        /// area cuts it off.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
            {
                if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
                {
                    distanceTextlabel.Size = new Size(ClientSize.Width, 15);
                    distanceTextlabel.Location = new Point(0, 5);
                    distanceValuelabel.Size = new Size(ClientSize.Width, 30);
                    distanceValuelabel.Location = new Point(0, 25);
                    bearingTextlabel.Size = new Size(ClientSize.Width, 15);
                    bearingTextlabel.Location = new Point(0, 65);
                    bearingValuelabel.Size = new Size(ClientSize.Width, 40);
                    bearingValuelabel.Location = new Point(0, 85);
                    compassCtrl.Size = new Size(ClientSize.Width, 90);
                    compassCtrl.Location = new Point(0, 130);
                }
                else
                {
                    distanceTextlabel.Size = new Size(ClientSize.Width, 15);
                    distanceTextlabel.Location = new Point(0, 5);
                    distanceValuelabel.Size = new Size(ClientSize.Width, 40);
                    distanceValuelabel.Location = new Point(0, 25);
                    bearingTextlabel.Size = new Size(ClientSize.Width, 15);
                    bearingTextlabel.Location = new Point(0, 75);
                    bearingValuelabel.Size = new Size(ClientSize.Width, 40);
                    bearingValuelabel.Location = new Point(0, 95);
                    compassCtrl.Size = new Size(ClientSize.Width, 90);
                    compassCtrl.Location = new Point(0, 140);
                }
            }
            else
            {
                distanceTextlabel.Size = new Size(ClientSize.Width, 30);
                distanceTextlabel.Location = new Point(0, 10);
                distanceValuelabel.Size = new Size(ClientSize.Width, 80);
                distanceValuelabel.Location = new Point(0, 50);
                bearingTextlabel.Size = new Size(ClientSize.Width, 30);
                bearingTextlabel.Location = new Point(0, 150);
                bearingValuelabel.Size = new Size(ClientSize.Width, 80);
                bearingValuelabel.Location = new Point(0, 190);
                compassCtrl.Size = new Size(ClientSize.Width, 180);
                compassCtrl.Location = new Point(0, 280);
            }
        }

        /// <summary>
        /// Has no body, so calling it has no effect.
        /// </summary>
        public void Shown()
        {
        }
    }
}
