/*
 * Builds every image on demand: each property getter creates a new opaque bitmap of a fixed size
 * filled with one colour, grouped by where the images appear, and Ring builds a short WAV file in
 * memory. Nothing is cached, so every read allocates a new object that the caller then holds, and
 * two reads never return the same instance.
 */
using System.Drawing;
using System.IO;

namespace ST.SYMETRO.Properties
{
    /// <summary>
    /// The program's images and sound. The art is missing: each image is a blank placeholder, a
    /// flat opaque fill at the size the callers draw it, and Ring is a short silent WAV.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Shared fills: Normal for resting buttons, Pressed for pressed or highlighted ones,
        /// Disabled, Foreground for button glyphs and Panel for bar backgrounds; the three-argument
        /// FromArgb makes each fully opaque.
        /// </summary>
        private static readonly Color Normal = Color.FromArgb(72, 72, 72);
        private static readonly Color Pressed = Color.FromArgb(96, 96, 144);
        private static readonly Color Disabled = Color.FromArgb(48, 48, 48);
        private static readonly Color Foreground = Color.FromArgb(0, 112, 192);
        private static readonly Color Panel = Color.FromArgb(24, 24, 24);

        /// <summary>
        /// The Graphics is disposed once the fill is done; the bitmap itself goes to the caller.
        /// </summary>
        private static Bitmap Blank(int width, int height, Color color)
        {
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(color);
            }
            return bitmap;
        }

        // Dialog and list buttons
        internal static Bitmap Button_Normal_140x60 { get { return Blank(140, 60, Normal); } }
        /// <summary>
        /// Pressed and disabled variants share the size of their normal image, so the state images
        /// of one button match pixel for pixel in size.
        /// </summary>
        internal static Bitmap Button_Pressed_140x60 { get { return Blank(140, 60, Pressed); } }
        internal static Bitmap Button_Disabled_140x60 { get { return Blank(140, 60, Disabled); } }
        internal static Bitmap Button_Normal_180x60 { get { return Blank(180, 60, Normal); } }
        internal static Bitmap Button_Pressed_180x60 { get { return Blank(180, 60, Pressed); } }
        internal static Bitmap Button_Normal_80x50 { get { return Blank(80, 50, Normal); } }
        internal static Bitmap Button_Pressed_80x50 { get { return Blank(80, 50, Pressed); } }
        internal static Bitmap Zoom_Normal_50x50 { get { return Blank(50, 50, Normal); } }
        internal static Bitmap Zoom_Pressed_50x50 { get { return Blank(50, 50, Pressed); } }
        /// <summary>
        /// Navigation and list-action buttons are all 60x60; only the fill tells normal from
        /// pressed.
        /// </summary>
        internal static Bitmap Back_Normal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap Back_Pressed { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap Next_Normal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap Next_Pressed { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap Delete_Normal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap Delete_Pressed { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap Rename_Normal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap Rename_Pressed { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap GPX_Export_Normal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap GPX_Export_Pressed { get { return Blank(60, 60, Pressed); } }

        // Button foregrounds
        internal static Bitmap Arrow_Left_Foreground { get { return Blank(50, 50, Foreground); } }
        /// <summary>
        /// All button foregrounds are identical 50x50 squares in Foreground and differ only by the
        /// property read.
        /// </summary>
        internal static Bitmap Arrow_Right_Foreground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap ZoomInForeground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap ZoomOutForeground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap GreenFlagForeground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap CurrentPositionForeground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap BlueFlagForeground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap BlackWhiteFlagForeground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap DownloadForeground { get { return Blank(50, 50, Foreground); } }
        internal static Bitmap AnchorForeground { get { return Blank(50, 50, Foreground); } }

        // Map markers
        internal static Bitmap GreenFlag { get { return Blank(32, 32, Color.Green); } }
        /// <summary>
        /// Map markers are 32x32, each marker kind with its own named colour.
        /// </summary>
        internal static Bitmap BlueFlag { get { return Blank(32, 32, Color.Blue); } }
        internal static Bitmap BlackWhiteFlag { get { return Blank(32, 32, Color.Black); } }
        internal static Bitmap DownloadArrow { get { return Blank(32, 32, Color.Orange); } }
        internal static Bitmap CurrentPosition { get { return Blank(32, 32, Color.Red); } }
        internal static Bitmap LastKnownPosition { get { return Blank(32, 32, Color.Gray); } }
        internal static Bitmap Anchor { get { return Blank(32, 32, Color.Navy); } }

        // Bottom bar
        internal static Bitmap BottomPanelBackground { get { return Blank(480, 60, Panel); } }
        /// <summary>
        /// The bottom bar background is 480x60 and each of its buttons 60x60, with a normal and a
        /// highlighted fill.
        /// </summary>
        internal static Bitmap DashNormal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap DashHighlighted { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap MapNormal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap MapHighlighted { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap FolderNormal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap FolderHighlighted { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap SettingsNormal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap SettingsHighlighted { get { return Blank(60, 60, Pressed); } }
        internal static Bitmap ExitNormal { get { return Blank(60, 60, Normal); } }
        internal static Bitmap ExitHighlighted { get { return Blank(60, 60, Pressed); } }

        // Map view bar
        internal static Bitmap Map_Normal { get { return Blank(48, 48, Normal); } }
        /// <summary>
        /// View bar buttons are 48x48, normal and highlighted.
        /// </summary>
        internal static Bitmap Map_HighLight { get { return Blank(48, 48, Pressed); } }
        internal static Bitmap Diagram_Normal { get { return Blank(48, 48, Normal); } }
        internal static Bitmap Diagram_Highlight { get { return Blank(48, 48, Pressed); } }
        internal static Bitmap compass_normal { get { return Blank(48, 48, Normal); } }
        internal static Bitmap compass_highlight { get { return Blank(48, 48, Pressed); } }
        internal static Bitmap List_Normal { get { return Blank(48, 48, Normal); } }
        internal static Bitmap List_Highlight { get { return Blank(48, 48, Pressed); } }

        // Dash view bar
        internal static Bitmap Rec_Normal { get { return Blank(64, 64, Color.DarkRed); } }
        /// <summary>
        /// Record and Stop use dark red and red; the other dash buttons use Normal, and all share
        /// DashButton_Highlighted as their highlighted image.
        /// </summary>
        internal static Bitmap Stop_Normal { get { return Blank(64, 64, Color.Red); } }
        internal static Bitmap Waypoint_Normal { get { return Blank(64, 64, Normal); } }
        internal static Bitmap Photo_Normal { get { return Blank(64, 64, Normal); } }
        internal static Bitmap Lock_Normal { get { return Blank(64, 64, Normal); } }
        internal static Bitmap Light_Normal { get { return Blank(64, 64, Normal); } }
        internal static Bitmap DashButton_Highlighted { get { return Blank(64, 64, Pressed); } }

        // Header
        internal static Bitmap RecordingHeader { get { return Blank(32, 32, Color.Red); } }
        internal static Bitmap DeviceLockHeader { get { return Blank(32, 32, Color.Orange); } }
        internal static Bitmap AlwaysOnHeader { get { return Blank(32, 32, Color.Gold); } }
        /// <summary>
        /// The five battery levels are identical 48x48 fills of one colour.
        /// </summary>
        internal static Bitmap Battery0 { get { return Blank(48, 48, Color.LimeGreen); } }
        internal static Bitmap Battery25 { get { return Blank(48, 48, Color.LimeGreen); } }
        internal static Bitmap Battery50 { get { return Blank(48, 48, Color.LimeGreen); } }
        internal static Bitmap Battery75 { get { return Blank(48, 48, Color.LimeGreen); } }
        internal static Bitmap Battery100 { get { return Blank(48, 48, Color.LimeGreen); } }

        // Check box and panels
        internal static Bitmap Checked { get { return Blank(40, 40, Color.Green); } }
        /// <summary>
        /// Unchecked is light grey against the green of Checked, both 40x40.
        /// </summary>
        internal static Bitmap Unchecked { get { return Blank(40, 40, Color.LightGray); } }
        internal static Bitmap TopPanelBackground { get { return Blank(480, 40, Panel); } }
        /// <summary>
        /// A 25x25 tile; used as a ProgressBar Image, the TextureBrush repeats it across the filled
        /// part.
        /// </summary>
        internal static Bitmap ProgressBarPattern { get { return Blank(25, 25, Color.SteelBlue); } }

        // Map download previews
        internal static Bitmap CurrentTrackDownloadImage { get { return Blank(100, 40, Color.LightGray); } }
        /// <summary>
        /// All six download previews are the same 100x40 light-grey fill.
        /// </summary>
        internal static Bitmap BackgroundTrackDownloadImage { get { return Blank(100, 40, Color.LightGray); } }
        internal static Bitmap CurrentPositionDownloadImage { get { return Blank(100, 40, Color.LightGray); } }
        internal static Bitmap LastKnownPositionDownloadImage { get { return Blank(100, 40, Color.LightGray); } }
        internal static Bitmap DownloadPointDownloadImage { get { return Blank(100, 40, Color.LightGray); } }
        internal static Bitmap WrongActionImage { get { return Blank(100, 40, Color.LightGray); } }

        /// <summary>
        /// A tenth of a second of silence: 8 kHz, 8-bit mono PCM.
        /// </summary>
        internal static byte[] Ring
        {
            get
            {
                // 800 one-byte samples at 8000 per second last 0.1 s.
                const int samples = 800;
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);
                // Writes the canonical 44-byte RIFF/WAVE header; BinaryWriter writes each int and
                // short little-endian, as the format needs, and these char arrays as one ASCII
                // byte per character.
                writer.Write("RIFF".ToCharArray());
                // The RIFF size counts everything after this field: 4 bytes of "WAVE", 24 of the
                // fmt chunk and 8 of the data chunk header, so 36 plus the sample bytes, here 836.
                writer.Write(36 + samples);
                writer.Write("WAVEfmt ".ToCharArray());
                // "WAVEfmt " holds both the form type and the fmt chunk id; 16 is the length of
                // the fmt body for plain PCM.
                writer.Write(16);
                // Format tag 1 means uncompressed PCM, followed by a channel count of 1 for mono.
                writer.Write((short)1);
                writer.Write((short)1);
                // Sample rate 8000 Hz, then the byte rate, 8000 = rate x channels x bytes per
                // sample.
                writer.Write(8000);
                writer.Write(8000);
                // Block align is 1 byte per sample frame, followed by 8 bits per sample.
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write("data".ToCharArray());
                // The data length equals the sample count because each sample is one byte.
                writer.Write(samples);
                for (int i = 0; i < samples; i++)
                {
                    // 8-bit PCM is unsigned with 128 as the zero level, so every sample is
                    // silence.
                    writer.Write((byte)128);
                }
                // Flush makes sure every written byte has reached the stream before it is copied
                // out.
                writer.Flush();
                // ToArray copies the contents into a new array on each read, so a caller can keep
                // or change it without affecting later reads.
                return stream.ToArray();
            }
        }
    }
}
