/*
 * Shows a dialog with a centered message and two buttons side by side, and records which button
 * closed it. The constructor creates and styles the label and buttons and sets button sizes by
 * form factor; OnLoad then sizes the form from the screen resolution, centers it, and places the
 * label and buttons. A caller reads DialogResult, of this class's own AskDialogResult type, after
 * the form closes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using ST.Common.Helpers;
using ST.Common.Controls;
using ST.SYMETRO.Classes;
using ST.SYMETRO.Properties;

namespace ST.SYMETRO.Forms
{
    class AskMessageBoxForm : DialogFormBase
    {
        /// <summary>
        /// LeftButton is the enum's default value, so DialogResult also holds it if neither button
        /// was pressed.
        /// </summary>
        public enum AskDialogResult
        {
            LeftButton,
            RightButton
        }

        ImageButton leftButton;
        ImageButton rightButton;

        AlignLabel label;

        /// <summary>
        /// Button captions and the message are fixed here; nothing in the class changes them later.
        /// </summary>
        public AskMessageBoxForm(MainForm parentForm, String text, String leftButtonText, String rightButtonText) : base(parentForm) {
            leftButton = new ImageButton();
            rightButton = new ImageButton();
            label = new AlignLabel();

            Controls.Add(leftButton);
            Controls.Add(rightButton);
            Controls.Add(label);

            leftButton.NormalImage = Resources.Button_Normal_140x60;
            leftButton.PressedImage = Resources.Button_Pressed_140x60;
            leftButton.KeyColor = PaintResources.KeyColor;
            leftButton.Font = PaintResources.MessageBoxFont;
            leftButton.BackColor = Color.White;
            leftButton.ForeColor = Color.White;
            leftButton.Text = leftButtonText;
            leftButton.Click += new EventHandler(leftButton_Click);

            rightButton.NormalImage = Resources.Button_Normal_140x60;
            rightButton.PressedImage = Resources.Button_Pressed_140x60;
            rightButton.KeyColor = PaintResources.KeyColor;
            rightButton.Font = PaintResources.MessageBoxFont;
            rightButton.BackColor = Color.White;
            rightButton.ForeColor = Color.White;
            rightButton.Text = rightButtonText;
            rightButton.Click += new EventHandler(rightButton_Click);

            // Form factors other than these three keep the buttons' default size.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                leftButton.Width = 70;
                leftButton.Height = 30;

                rightButton.Width = 70;
                rightButton.Height = 30;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA) {
                leftButton.Width = 140;
                leftButton.Height = 60;

                rightButton.Width = 140;
                rightButton.Height = 60;
            }
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA) {
                leftButton.Width = 140;
                leftButton.Height = 60;

                rightButton.Width = 140;
                rightButton.Height = 60;
            }
                        
            label.VerticalTextAlign = ST.Common.VerticalContentAlignment.Center;
            label.HorizontalTextAlign = ST.Common.HorizontalContentAlignment.Middle;
            label.ForeColor = Color.Black;
            label.BackColor = Color.White;
            label.Font = PaintResources.MessageBoxFont;
            label.Text = text;
        }

        /// <summary>
        /// Set only by the two click handlers.
        /// </summary>
        public AskDialogResult DialogResult {
            get;
            private set;
        }

        void leftButton_Click(object sender, EventArgs e) {
            // The result is stored after Close returns, so it is in place only once the close call
            // has finished.
            Close();
            DialogResult = AskDialogResult.LeftButton;
        }

        void rightButton_Click(object sender, EventArgs e) {
            Close();
            DialogResult = AskDialogResult.RightButton;
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Both QVGA branches give a 120-px high form whatever the screen proportion; a 240x320
            // screen gives 235x120, placed at (2, 100) to center it.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                Size formSize = Program.ScreenResolution;
                int width = formSize.Width - 5;

                if (Program.ScreenProportion == Program.DeviceScreenProportion.Square)
                    Size = new Size(width, 120);
                else
                    Size = new Size(width, 120);
            }
            else {
                Size formSize = Program.ScreenResolution;
                int width = formSize.Width - 10;
                
                Size = new Size(width, 240);
            }

            Location = new Point((Program.ScreenResolution.Width - Size.Width) / 2, (Program.ScreenResolution.Height- Size.Height) /2);

            // Other form factors leave the label where it was; its width is the form width less
            // 20, at 40 px high.
            if (Program.FormFactor == Program.DeviceFormFactor.QVGA)
                label.Location = new Point(5, 30);
            else if (Program.FormFactor == Program.DeviceFormFactor.VGA)
                label.Location = new Point(5, 70);
            else if (Program.FormFactor == Program.DeviceFormFactor.WVGA)
                label.Location = new Point(5, 70);

            label.Size = new Size(Size.Width - 20, 40);

            if (Program.FormFactor == Program.DeviceFormFactor.QVGA) {
                // Buttons are centered as a pair with an 8-px gap (16 px off QVGA) and sit 10 px
                // (20 px) above the bottom: for a 235x120 form, buttonX = (235-148)/2 = 43 and y =
                // 120-30-10 = 80.
                int buttonX = (Size.Width - (leftButton.Width + rightButton.Width + 8)) / 2;

                leftButton.Location = new Point(buttonX, Size.Height - leftButton.Height - 10);
                rightButton.Location = new Point(leftButton.Right + 8, Size.Height - leftButton.Height - 10);
            }
            else {
                int buttonX = (Size.Width - (leftButton.Width + rightButton.Width + 16)) / 2;

                leftButton.Location = new Point(buttonX, Size.Height - leftButton.Height - 20);
                rightButton.Location = new Point(leftButton.Right + 16, Size.Height - leftButton.Height - 20);
            }
        }
    }
}
