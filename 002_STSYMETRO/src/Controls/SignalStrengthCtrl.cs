/*
 * Draws twelve satellite signal bars from DataManager.SatelliteSignalStrength into an off-screen
 * buffer, then copies the buffer to the screen. OnResize keeps the buffer matched to the client
 * size, and PositionUpdated invalidates the control so it repaints. Bars are green when
 * DataManager.GpsOk is true and red otherwise. DataManager must be set before the first paint.
 */
using System;
using System.Windows.Forms;
using ST.SYMETRO.Classes;
using System.Drawing;
using ST.Common.Helpers;

namespace ST.SYMETRO.Controls
{
    public class SignalStrengthCtrl : Control
    {
        DoubleBufferingHelper doubleBufferHelper = new DoubleBufferingHelper();
        private Brush satelliteRedBrush = new SolidBrush(Color.Red);
        private Brush satelliteGreenBrush = new SolidBrush(Color.Green);
        private Brush satelliteBackgroundBrush = new SolidBrush(Color.FromArgb(48, 48, 48));

        public SignalStrengthCtrl()
        {
        }

        /// <summary>
        /// Background erasing is skipped, because OnPaint clears and redraws the whole client area
        /// through the buffer.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        protected override void OnResize(EventArgs e)
        {
            this.doubleBufferHelper.ProcessResize(this.ClientSize.Width, this.ClientSize.Height);
            base.OnResize(e);
        }

        public DataManager DataManager { get; set; }

        public void PositionUpdated()
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            doubleBufferHelper.Graphics.Clear(Color.White);
            int i = 0;
            SatelliteSignalStrengthData sss = DataManager.SatelliteSignalStrength;
            foreach (int? signal in sss)
            {
                int scaledSignal = 0;
                // The strongest reading fills the full height. With height 100, Max 40 and a
                // signal of 20, the bar is 50 px. Checking Max against zero avoids dividing by
                // zero, and an empty slot draws no bar.
                if (sss.Max != 0 && signal != null)
                    scaledSignal = this.ClientSize.Height * signal.Value / sss.Max;
                // Columns are ClientSize.Width / 12 wide, in integer pixels. At width 240, each
                // column is 20 px: it starts 1 px in and is 19 px wide, leaving a 1 px gap.
                Rectangle backgroundRectangle = new Rectangle(i * (this.ClientSize.Width / 12) + 1, 0, this.ClientSize.Width / 12 - 1, this.ClientSize.Height);
                doubleBufferHelper.Graphics.FillRectangle(satelliteBackgroundBrush, backgroundRectangle);
                Rectangle r = new Rectangle(i * (this.ClientSize.Width / 12) + 1, this.ClientSize.Height - scaledSignal, this.ClientSize.Width / 12 - 1, scaledSignal);
                if (DataManager.GpsOk)
                    doubleBufferHelper.Graphics.FillRectangle(satelliteGreenBrush, r);
                else
                    doubleBufferHelper.Graphics.FillRectangle(satelliteRedBrush, r);
                i++;
            }

            doubleBufferHelper.Render(e.Graphics);
            base.OnPaint(e);
        }
    }
}
