// Stand-in for Microsoft.WindowsMobile.Forms' CameraCaptureDialog, the device's camera: a small
// window with Take and Cancel. Take writes a JPEG showing the time of the shot to exactly
// InitialDirectory + DefaultFileName; Cancel writes nothing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.Forms
{
    public enum CameraCaptureMode { Still }

    public enum CameraCaptureStillQuality { High }

    public class CameraCaptureDialog : System.ComponentModel.Component
    {
        public string Title { get; set; }
        public CameraCaptureMode Mode { get; set; }
        public CameraCaptureStillQuality StillQuality { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultFileName { get; set; }

        public DialogResult ShowDialog()
        {
            using (Form form = new Form())
            {
                form.Text = Title;
                form.ClientSize = new Size(240, 80);
                form.StartPosition = FormStartPosition.CenterScreen;
                Button take = new Button { Text = "Take", DialogResult = DialogResult.OK, Bounds = new Rectangle(10, 20, 100, 40) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(130, 20, 100, 40) };
                form.Controls.Add(take);
                form.Controls.Add(cancel);
                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                    TakePicture(InitialDirectory + DefaultFileName);
                return result;
            }
        }

        private static void TakePicture(string path)
        {
            // This stub ignores Mode and StillQuality and always saves a 640x480 still with no
            // camera involved, whereas the real dialog captures from the device camera in the mode
            // and quality set.
            using (Bitmap picture = new Bitmap(640, 480))
            using (Graphics graphics = Graphics.FromImage(picture))
            using (Font font = new Font(FontFamily.GenericSansSerif, 24))
            {
                graphics.Clear(Color.SteelBlue);
                graphics.DrawString(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), font, Brushes.White, 20, 200);
                picture.Save(path, ImageFormat.Jpeg);
            }
        }
    }
}
