/*
 * Classifies the primary screen into a form factor from its pixel bounds, and recomputes this on
 * every read of FormFactor.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ST.Common.Helpers
{
    class DeviceHelper
    {
        public enum DeviceFormFactor
        {
            Unknown,
            QVGA,
            VGA,
            WVGA
        };

        public static DeviceFormFactor FormFactor
        {
            get
            {
                DeviceFormFactor ff = DeviceFormFactor.Unknown;
                Rectangle screenRect = Screen.PrimaryScreen.Bounds;
                // Tests run largest first and need both minimums. A 640 by 480 landscape screen
                // fails the 640-pixel height test and lands on QVGA, and anything below 240 by 320
                // is Unknown.
                if (screenRect.Width >= 480 && screenRect.Height >= 800)
                {
                    ff = DeviceFormFactor.WVGA;
                }
                else if (screenRect.Width >= 480 && screenRect.Height >= 640)
                {
                    ff = DeviceFormFactor.VGA;
                }
                else if (screenRect.Width >= 240 && screenRect.Height >= 320)
                {
                    ff = DeviceFormFactor.QVGA;
                }
                return ff;
            }
        }
    }
}
