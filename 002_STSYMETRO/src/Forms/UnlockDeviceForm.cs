/*
 * Asks the user a yes/no question about unlocking the device and auto-dismisses after a short
 * countdown. The constructor builds and styles an OK button, a Cancel button and a centered label,
 * and sizes the buttons for the current form factor. OnLoad starts a one-second timer, then sizes
 * and centers the dialog and places the label and buttons from the final dialog size. The timer is
 * shared by the tick handler and both click handlers; whichever closes the dialog stops and
 * disposes it first. The result is OK from the OK button, Cancel from the Cancel button, or No
 * when the countdown runs out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ST.SYMETRO.Forms
{
    using Common.Controls;
    using Classes;
    using Properties;

    internal class UnlockDeviceForm : DialogFormBase
    {
        public UnlockDeviceForm(MainForm parentForm) : base(parentForm)
        {
            okButton = new ImageButton();
            cancelButton = new ImageButton();
            label = new AlignLabel();
            
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            Controls.Add(label);

            okButton.NormalImage = Resources.Button_Normal_140x60;
            okButton.PressedImage = Resources.Button_Pressed_140x60;
            okButton.KeyColor = PaintResources.KeyColor;
            okButton.Font = PaintResources.MessageBoxFont;
            okButton.BackColor = Color.White;
            okButton.ForeColor = Color.White;
            okButton.Text = Strings.Ok;
            okButton.Click += new EventHandler(okButton_Click);

            cancelButton.NormalImage = Resources.Button_Normal_140x60;
            cancelButton.PressedImage = Resources.Button_Pressed_140x60;
            cancelButton.KeyColor = PaintResources.KeyColor;
            cancelButton.Font = PaintResources.MessageBoxFont;
            cancelButton.BackColor = Color.White;
            cancelButton.ForeColor = Color.White;
            cancelButton.Text = Strings.Cancel;
            cancelButton.Click += new EventHandler(cancelButton_Click);

            // HVGA buttons are half the size of the 140x60 images they draw; VGA and WVGA use the
            // full image size. Any other form factor keeps the ImageButton default size.
            if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
            {
                okButton.Width = 70;
                okButton.Height = 30;
                cancelButton.Width = 70;
                cancelButton.Height = 30;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
            {
                okButton.Width = 140;
                okButton.Height = 60;
                cancelButton.Width = 140;
                cancelButton.Height = 60;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
            {
                okButton.Width = 140;
                okButton.Height = 60;
                cancelButton.Width = 140;
                cancelButton.Height = 60;
            }

            label.VerticalTextAlign = Common.VerticalContentAlignment.Center;
            label.HorizontalTextAlign = Common.HorizontalContentAlignment.Middle;
            label.ForeColor = Color.Black;
            label.BackColor = Color.White;
            label.Font = PaintResources.MessageBoxFont;
            label.Text = Strings.Unlock_Device_Question_Mark;
        }

        /// <summary>
        /// Stops the countdown first so a pending tick cannot close the dialog again with No. The
        /// timer is null only if OnLoad has not run. DialogResult is assigned after Close, so
        /// callers see OK.
        /// </summary>
        private void okButton_Click(Object sender, EventArgs e)
        {
            if (timer != null)
            {
                timer.Enabled = false;
                timer.Dispose();
            }
            this.Close();
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Same shutdown sequence as the OK handler, but with the Cancel result.
        /// </summary>
        private void cancelButton_Click(Object sender, EventArgs e)
        {
            if (timer != null)
            {
                timer.Enabled = false;
                timer.Dispose();
            }
            this.Close();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Layout is done here rather than in the constructor because it depends on this.Size,
        /// which is set below. The timer starts before the layout code, so the first tick comes
        /// about one second after load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.timer = new Timer();
            this.timer.Interval = 1000;
            this.timer.Enabled = true;
            this.timer.Tick += new EventHandler((_s, _e) => 
                {
                    // The countdown starts at timerCount = 5. The label shows 4 down to 0 over
                    // five ticks, and the sixth tick, about six seconds after load, closes the
                    // dialog with No; the timer is stopped and released first.
                    if (timerCount <= 0)
                    {
                        timer.Enabled = false;
                        timer.Dispose();
                        this.Close();
                        DialogResult = DialogResult.No;
                    }
                    else
                    {
                        timerCount--;
                        // Puts the remaining count after the caption, so the button reads like
                        // "Cancel (3)".
                        cancelButton.Text = String.Format("{1} ({0})", timerCount, Strings.Cancel);
                    }
                });

            // The dialog spans nearly the full screen width and is centered. For example, on a
            // 480x640 non-HVGA screen it is 470x240 and sits at (5, 200).
            if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
            {
                this.Size = new Size(Program.ScreenResolution.Width - 5, 120);
            }
            else
            {
                this.Size = new Size(Program.ScreenResolution.Width - 10, 240);
            }
            this.Location = new Point(
                (Program.ScreenResolution.Width - this.Size.Width) / 2,
                (Program.ScreenResolution.Height - this.Size.Height) / 2
            );

            if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
            {
                label.Location = new Point(5, 30);
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
            {
                label.Location = new Point(5, 70);
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
            {
                label.Location = new Point(5, 70);
            }
            // The label height stays 40, and its width leaves 20 pixels of margin inside the
            // dialog. On form factors other than the three checked, the label keeps its default
            // location.
            label.Size = new Size(this.Size.Width - 20, 40);

            // The two buttons are centered as a pair with an 8 or 15 pixel gap and sit 10 or 20
            // pixels above the bottom edge. For a 470x240 dialog with 140x60 buttons: x = (470 -
            // 295) / 2 = 87, y = 240 - 60 - 20 = 160, and Cancel starts at 227 + 15 = 242.
            if (Program.FormFactor == Program.DeviceFormFactor.HVGA)
            {
                int x = (this.Size.Width - (okButton.Width + cancelButton.Width + 8)) / 2;
                okButton.Location = new Point(x, this.Size.Height - okButton.Height - 10);
                cancelButton.Location = new Point(okButton.Right + 8, this.Size.Height - okButton.Height - 10);
            }
            else
            {
                int x = (this.Size.Width - (okButton.Width + cancelButton.Width + 15)) / 2;
                okButton.Location = new Point(x, this.Size.Height - okButton.Height - 20);
                cancelButton.Location = new Point(okButton.Right + 15, this.Size.Height - okButton.Height - 20);
            }
        }

        private ImageButton okButton;
        private ImageButton cancelButton;
        private AlignLabel label;
        /// <summary>
        /// Created in OnLoad, so it stays null until the form has loaded.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Counts down once per tick; when it reaches zero, the next tick closes the dialog.
        /// </summary>
        private Int32 timerCount = 5;
    }
}
