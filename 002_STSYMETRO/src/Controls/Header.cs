/*
 * Draws a status strip into an off-screen buffer and copies it to the screen: satellite signal
 * bars on the left, always-on, lock and recording icons with a caption beside them, and a battery
 * icon with its percentage on the right. The public setters and PositionUpdated only store values
 * and call Invalidate, so every change reaches the screen through OnPaint. OnResize sizes the
 * buffer that OnPaint draws into. A tap inside the bar area raises SatelliteClick, and bar data is
 * read from the DataManager property at paint time.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ST.SYMETRO.Classes;
using ST.Common.Helpers;
using ST.SYMETRO.Properties;

namespace ST.SYMETRO.Controls
{
    public class Header : Control
    {
        Brush batteryFontBrush = new SolidBrush(Color.White);
        Pen satellitePen = new Pen(Color.Gray, 1);
        /// <summary>
        /// Light fill for the signal part of each bar; the two brushes below fill the whole bar
        /// slot, dark without a fix and green when DataManager reports GpsOk.
        /// </summary>
        Brush satelliteBrush = new SolidBrush(Color.FromArgb(224, 224, 224));
        Brush satelliteBackgroundBrush = new SolidBrush(Color.FromArgb(48, 48, 48));
        Brush satelliteGreenBackgroundBrush = new SolidBrush(Color.DarkGreen);

        Font batteryFont;

        Image recordingImage = Resources.RecordingHeader;
        Image deviceLockImage = Resources.DeviceLockHeader;
        Image alwaysOnImage = Resources.AlwaysOnHeader;

        /// <summary>
        /// DrawBattery picks one of these by whether the capacity falls in 0–11, 12–36, 37–61,
        /// 62–86 or none of those.
        /// </summary>
        Image battery0 = Resources.Battery0;
        Image battery25 = Resources.Battery25;
        Image battery50 = Resources.Battery50;
        Image battery75 = Resources.Battery75;
        Image battery100 = Resources.Battery100;

        int batteryCapacity = 0;
        bool deviceLock = false;
        bool alwaysOn = false;
        bool recording = false;
        /// <summary>
        /// Set once in the constructor by form factor; satelliteWidth reserves room for 12 bars
        /// with a one-pixel gap between each, and OnMouseDown's hit test uses the same width and
        /// height.
        /// </summary>
        int satelliteBarWidth;
        int satelliteBarHeight;
        int satelliteWidth;
        int satelliteHeight;

        /// <summary>
        /// ProcessResize in OnResize sizes this surface, OnPaint draws into its Graphics, and
        /// Render copies it to the screen.
        /// </summary>
        DoubleBufferingHelper doubleBufferHelper = new DoubleBufferingHelper();

        public event EventHandler SatelliteClick;

        public Header() {
            // Bar width is the only difference between the two QVGA cases: 3 px gives 3*12+11 = 47
            // px on non-square screens, 4 px gives 59 px on square ones; other form factors use 6
            // by 30 px bars, giving 83 px.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                if (Program.ScreenProportion != Program.DeviceScreenProportion.Square) {
                    satelliteBarWidth = 3;
                    satelliteBarHeight = 15;
                    satelliteWidth = satelliteBarWidth * 12 + 11;
                    satelliteHeight = satelliteBarHeight;
                }
                else {
                    satelliteBarWidth = 4;
                    satelliteBarHeight = 15;
                    satelliteWidth = satelliteBarWidth * 12 + 11;
                    satelliteHeight = satelliteBarHeight;
                }
            }
            else {
                satelliteBarWidth = 6;
                satelliteBarHeight = 30;
                satelliteWidth = satelliteBarWidth * 12 + 11;
                satelliteHeight = satelliteBarHeight;
            }

            BackColor = Color.FromArgb(32, 32, 32);
            ForeColor = Color.White;

            batteryFont = PaintResources.BatteryFont;
            Font = PaintResources.HeaderFont;
        }

        /// <summary>
        /// Each setter repaints even when the value is unchanged.
        /// </summary>
        public bool DeviceLock {
            get { return deviceLock; }
            set { deviceLock = value; Invalidate(); }
        }

        public bool AlwaysOn {
            get { return alwaysOn; }
            set { alwaysOn = value; Invalidate(); }
        }

        public bool Recording {
            get { return recording; }
            set { recording = value; Invalidate(); }
        }

        public int BatteryCapacity {
            get { return batteryCapacity; }
            set { batteryCapacity = value; Invalidate(); }
        }

        /// <summary>
        /// Only repaints: DrawSatellites rereads DataManager's signal data and GPS state, so this
        /// is enough to show new data that DataManager already holds.
        /// </summary>
        public void PositionUpdated() {
            Invalidate();
        }

        /// <summary>
        /// The whole strip is redrawn each time: the buffer is cleared to BackColor, each part is
        /// drawn into it, and the finished image is copied to e.Graphics in one step.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            doubleBufferHelper.Graphics.Clear(BackColor);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                // QVGA layout uses 5-px margins and a 24-px battery icon; on a 240-px wide client,
                // batteryX = 240-24-5 = 211, and with 47-px bars infoX = 5+47+5 = 57.
                int satellitesX = 5;
                int batteryX = ClientRectangle.Width - 24 - 5;
                int infoX = satellitesX + satelliteWidth + 5;

                DrawBattery(batteryX, doubleBufferHelper.Graphics);
                DrawSatellites(satellitesX, doubleBufferHelper.Graphics);
                DrawInfo(infoX, doubleBufferHelper.Graphics);
                // The caption starts after the three 16-px icon slots and their gaps (16+5+16+5+16
                // = 58) plus 5 px, hence 63; the other layout doubles these to 126.
                DrawRecording(infoX + 63, doubleBufferHelper.Graphics);
            }
            else {
                int satellitesX = 10;
                int batteryX = ClientRectangle.Width - 48 - 10;
                int infoX = satellitesX + satelliteWidth + 10;

                DrawBattery(batteryX, doubleBufferHelper.Graphics);
                DrawSatellites(satellitesX, doubleBufferHelper.Graphics);
                DrawInfo(infoX, doubleBufferHelper.Graphics);
                DrawRecording(infoX + 126, doubleBufferHelper.Graphics);
            }

            doubleBufferHelper.Render(e.Graphics);
            base.OnPaint(e);
        }

        /// <summary>
        /// Left empty so the screen is not erased before each paint; OnPaint clears the buffer
        /// itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
        }

        private void DrawBattery(int x, Graphics graphics) {
            // Negative values fail every range test, as do values of 87 and up, so both reach the
            // final branch and show the full icon.
            if (batteryCapacity >= 0 && batteryCapacity < 12) {
                // The icon is scaled from its full source size into a 24-px (QVGA) or 48-px
                // square, vertically centered; a 30-px high client gives y = (30-24)/2 = 3.
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA) 
                    graphics.DrawImage(battery0, new Rectangle(x, (ClientRectangle.Height - 24) / 2, 24, 24), new Rectangle(0, 0, battery0.Width, battery0.Height), GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(battery0, new Rectangle(x, (ClientRectangle.Height - 48) / 2, 48, 48), new Rectangle(0, 0, battery0.Width, battery0.Height), GraphicsUnit.Pixel);
            }
            else if (batteryCapacity >= 12 && batteryCapacity < 37) {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                    graphics.DrawImage(battery25, new Rectangle(x, (ClientRectangle.Height - 24) / 2, 24, 24), new Rectangle(0, 0, battery25.Width, battery25.Height), GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(battery25, new Rectangle(x, (ClientRectangle.Height - 48) / 2, 48, 48), new Rectangle(0, 0, battery25.Width, battery25.Height), GraphicsUnit.Pixel);
            }
            else if (batteryCapacity >= 37 && batteryCapacity < 62) {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                    graphics.DrawImage(battery50, new Rectangle(x, (ClientRectangle.Height - 24) / 2, 24, 24), new Rectangle(0, 0, battery50.Width, battery50.Height), GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(battery50, new Rectangle(x, (ClientRectangle.Height - 48) / 2, 48, 48), new Rectangle(0, 0, battery50.Width, battery50.Height), GraphicsUnit.Pixel);
            }
            else if (batteryCapacity >= 62 && batteryCapacity < 87) {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                    graphics.DrawImage(battery75, new Rectangle(x, (ClientRectangle.Height - 24) / 2, 24, 24), new Rectangle(0, 0, battery75.Width, battery75.Height), GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(battery75, new Rectangle(x, (ClientRectangle.Height - 48) / 2, 48, 48), new Rectangle(0, 0, battery75.Width, battery75.Height), GraphicsUnit.Pixel);
            }
            else {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                    graphics.DrawImage(battery100, new Rectangle(x, (ClientRectangle.Height - 24) / 2, 24, 24), new Rectangle(0, 0, battery100.Width, battery100.Height), GraphicsUnit.Pixel);
                else
                    graphics.DrawImage(battery100, new Rectangle(x, (ClientRectangle.Height - 48) / 2, 48, 48), new Rectangle(0, 0, battery100.Width, battery100.Height), GraphicsUnit.Pixel);
            }

            // The text sits left of the icon, its right edge 5 px (10 px off QVGA) before it,
            // centered within the icon's height: 14-px high text beside a 24-px icon gives textY =
            // 5.
            string capacityText = string.Format("{0}%", batteryCapacity);
            var textSize = graphics.MeasureString(capacityText, batteryFont);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                int textY = (24 - (int)textSize.Height) / 2;

                graphics.DrawString(capacityText, batteryFont, batteryFontBrush, x - (int)textSize.Width - 5, ((ClientRectangle.Height - 24) / 2) + textY);
            }
            else {
                int textY = (48 - (int)textSize.Height) / 2;
                graphics.DrawString(capacityText, batteryFont, batteryFontBrush, x - (int)textSize.Width - 10, ((ClientRectangle.Height - 48) / 2) + textY);
            }
        }

        private void DrawSatellites(int x, Graphics graphics) {
            // Bars are vertically centered; nothing but the cleared background appears here when
            // DataManager is unset or Settings.Gps is off.
            int y = (ClientSize.Height - satelliteHeight) / 2;

            if (DataManager != null && Settings.Gps) {
                int index = 0;

                var satelliteSS = DataManager.SatelliteSignalStrength;

                bool gpsOk = DataManager.GpsOk;
                
                int barHeight;

                // One bar per entry; entry i sits at x + i*(barWidth+1), leaving one pixel between
                // bars.
                foreach (int? satellite in satelliteSS) {
                    barHeight = 0;

                    // Height is scaled against the strongest signal, multiplying before the
                    // integer divide: with height 15, value 20 and Max 40, 15*20/40 = 7. A Max of
                    // 0 or a null entry leaves a zero-height bar, yet its background slot is still
                    // drawn.
                    if (satelliteSS.Max != 0 && satellite.HasValue)
                        barHeight = this.satelliteHeight * satellite.Value / satelliteSS.Max;


                    Rectangle borderrect = new Rectangle(x + (index * satelliteBarWidth + index), y, satelliteBarWidth, satelliteBarHeight);

                    if (gpsOk)
                        graphics.FillRectangle(satelliteGreenBackgroundBrush, borderrect);
                    else
                        graphics.FillRectangle(satelliteBackgroundBrush, borderrect);

                    // The filled part grows upward from the slot's bottom edge.
                    Rectangle rect = new Rectangle(x + (index * satelliteBarWidth + index), y + (satelliteBarHeight - barHeight), satelliteBarWidth, barHeight);

                    graphics.FillRectangle(satelliteBrush, rect);

                    index++;
                }
            }
        }

        /// <summary>
        /// Each icon has a fixed slot, so hidden icons leave gaps instead of shifting the others:
        /// always-on at x, lock at x+21 and recording at x+42 on QVGA, or x, x+42 and x+84
        /// otherwise. Drawing goes to the buffer's Graphics, the same surface OnPaint passes in.
        /// </summary>
        private void DrawInfo(int x, Graphics graphics) {
            if (AlwaysOn) {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                    doubleBufferHelper.Graphics.DrawImage(alwaysOnImage, new Rectangle(x, (ClientSize.Height - 16) / 2, 16, 16), new Rectangle(0, 0, alwaysOnImage.Width, alwaysOnImage.Height), GraphicsUnit.Pixel);
                else
                    doubleBufferHelper.Graphics.DrawImage(alwaysOnImage, new Rectangle(x, (ClientSize.Height - 32) / 2, 32, 32), new Rectangle(0, 0, alwaysOnImage.Width, alwaysOnImage.Height), GraphicsUnit.Pixel);
            }

            if (DeviceLock) {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                    doubleBufferHelper.Graphics.DrawImage(deviceLockImage, new Rectangle(x + 16 + 5, (ClientSize.Height - 16) / 2, 16, 16), new Rectangle(0, 0, deviceLockImage.Width, deviceLockImage.Height), GraphicsUnit.Pixel);
                else
                    doubleBufferHelper.Graphics.DrawImage(deviceLockImage, new Rectangle(x + 32 + 10, (ClientSize.Height - 32) / 2, 32, 32), new Rectangle(0, 0, deviceLockImage.Width, deviceLockImage.Height), GraphicsUnit.Pixel);
            }

            if (Recording) {
                if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                    doubleBufferHelper.Graphics.DrawImage(recordingImage, new Rectangle(x + 16 + 5 + 16 + 5, (ClientSize.Height - 16) / 2, 16, 16), new Rectangle(0, 0, recordingImage.Width, recordingImage.Height), GraphicsUnit.Pixel);
                else
                    doubleBufferHelper.Graphics.DrawImage(recordingImage, new Rectangle(x + 32 + 10 + 32 + 10, (ClientSize.Height - 32) / 2, 32, 32), new Rectangle(0, 0, recordingImage.Width, recordingImage.Height), GraphicsUnit.Pixel);

            }
        }

        private void DrawRecording(int x, Graphics graphics) {
            if (Recording) {
                // Drawn only while Recording is set, in the control's Font and ForeColor, centered
                // vertically by its measured height.
                string recText = Strings.Rec;

                var textSize = graphics.MeasureString(recText, Font);

                using (Brush foreBrush = new SolidBrush(ForeColor))
                    doubleBufferHelper.Graphics.DrawString(recText, Font, foreBrush, x, (ClientSize.Height - textSize.Height) / 2);
            }
        }


        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            // The hit area starts where the bars are drawn: x = 5 on QVGA, 10 otherwise.
            Rectangle rect = new Rectangle(Program.FormFactor == Program.DeviceFormFactor.QVGA ? 5 : 10, (ClientSize.Height - satelliteHeight) / 2, satelliteWidth, satelliteHeight);
            Point point = new Point(e.X, e.Y);

            // Taps elsewhere get only the base handling, and the event fires only if a handler is
            // attached.
            if (rect.Contains(point)) {
                if (SatelliteClick != null)
                    SatelliteClick(this, new EventArgs());
            }
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);

            // Keeps the buffer the size of the client area so OnPaint's clear and Render cover it
            // exactly.
            doubleBufferHelper.ProcessResize(ClientSize.Width, ClientSize.Height);
        }

        /// <summary>
        /// Source of satellite strengths and GPS state; while null, DrawSatellites draws no bars.
        /// </summary>
        public DataManager DataManager { get; set; }
    }
}
