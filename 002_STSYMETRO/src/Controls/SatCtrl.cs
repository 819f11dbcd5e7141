/*
 * Draws a GPS sky plot: an outline circle with one dot per satellite placed by its azimuth, green
 * when its signal strength is above 10 and white otherwise, with the strength written beside it.
 * All drawing goes to an off-screen buffer in the double-buffering helper, which is copied to the
 * screen at the end of OnPaint. OnResize resizes that buffer to the client area. Callers set the
 * two data properties and call PositionUpdated to repaint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ST.Common.Helpers;

using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Controls
{
    public class SatCtrl : Control
    {
        #region Fields

        private Font satFont;
        private int offset = 20;

        private Brush activeBrush = new SolidBrush(Color.LightGreen);
        private Brush brush = new SolidBrush(Color.White);
        #endregion

        #region Properties

        public SatelliteAzimuthData SatelliteAzimuth { get; set; }

        public SatelliteSignalStrengthData SatelliteSignalStrength { get; set; }

        #endregion

        #region Constructors

        public SatCtrl()
        {
            this.satFont = PaintResources.SatelliteGraphFont;
            // The constructor always replaces the field's initial 20, so the margin between the
            // control edge and the circle is 15 on QVGA and 25 on every other form factor.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) offset = 15; else offset = 25;
        }

        #endregion

        #region Methods

        public void PositionUpdated()
        {
            Invalidate();
        }

        DoubleBufferingHelper doubleBufferingHelper = new Common.Helpers.DoubleBufferingHelper();

        /// <summary>
        /// Left empty so the base class does not clear the screen before OnPaint, because the
        /// background is filled in the buffer instead.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);



            using (Brush backColorBrush = new SolidBrush(BackColor))
            {
                doubleBufferingHelper.Graphics.FillRectangle(backColorBrush, ClientRectangle);
            }


            using (Pen penOrb = new Pen(ForeColor, 1f))
            {

                // The circle is sized from the height alone, while the dot radius below uses the
                // smaller of width and height.
                doubleBufferingHelper.Graphics.DrawEllipse(penOrb, new Rectangle(offset, offset, ClientSize.Height - 2 * offset, ClientSize.Height - 2 * offset));
            }


            int diameter = Math.Min(ClientSize.Width, ClientSize.Height);
            int radius = diameter / 2 - offset;

            // With no data, or with GPS turned off in Settings, only the background and the empty
            // circle are copied to the screen.
            if (SatelliteAzimuth == null || SatelliteSignalStrength == null || !Settings.Gps)
            {
                doubleBufferingHelper.Render(e.Graphics);

                return;
            }

            for (int i = 0; i < SatelliteAzimuth.Count; i++)
            {
                if (SatelliteAzimuth[i] != null)
                {
                    // Only azimuth is used, so every satellite is placed on the rim of the circle.
                    // Zero degrees (north) points up and 90 (east) to the right; screen Y grows
                    // downward.
                    int satX = (int)Math.Round((Math.Sin((double)SatelliteAzimuth[i] * Math.PI / 180d)) * radius, 0) + radius + offset;
                    // Example: azimuth 90, radius 100 and offset 25 give satX = 100 + 100 + 25 =
                    // 225 and satY = 0 + 100 + 25 = 125, the rightmost point of the rim.
                    int satY = (int)Math.Round((-Math.Cos((double)SatelliteAzimuth[i] * Math.PI / 180d)) * radius, 0) + radius + offset;

                    int satSize = 10;
                    if (Program.FormFactor == Program.DeviceFormFactor.QVGA) satSize = 6; else if (Program.FormFactor == Program.DeviceFormFactor.VGA) satSize = 10; else if (Program.FormFactor == Program.DeviceFormFactor.WVGA) satSize = 10;

                    // Strength is read at the same index as the azimuth, so the strength
                    // collection needs an entry for every index below SatelliteAzimuth.Count.
                    int strength = SatelliteSignalStrength[i].Value;

                    if (strength > 10)
                        doubleBufferingHelper.Graphics.FillEllipse(activeBrush, new Rectangle(satX - satSize / 2, satY - satSize / 2, satSize, satSize));
                    else
                        doubleBufferingHelper.Graphics.FillEllipse(brush, new Rectangle(satX - satSize / 2, satY - satSize / 2, satSize, satSize));

                    doubleBufferingHelper.Graphics.DrawString(strength.ToString(), satFont, brush, satX + 6, satY + 6);
                }
            }

            doubleBufferingHelper.Render(e.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            doubleBufferingHelper.ProcessResize(ClientSize.Width, ClientSize.Height);
        }

        #endregion
    }
}
