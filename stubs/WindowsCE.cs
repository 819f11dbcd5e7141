// Stand-in for Microsoft.WindowsCE.Forms, the Windows Mobile host's forms library: the soft input
// panel, the screen orientation setting and the LOGFONT structure. Only the members the program calls.
using System.ComponentModel;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    /// <summary>The soft keyboard; a desktop has a real one, so only its state is kept.</summary>
    public class InputPanel : Component
    {
        public InputPanel(IContainer container)
        {
            container.Add(this);
        }

        public bool Enabled { get; set; }
    }

    /// <summary>The desktop screen does not rotate: the orientation is kept as set.</summary>
    public static class SystemSettings
    {
        public static ScreenOrientation ScreenOrientation { get; set; }
    }

    public enum LogFontCharSet { Default = 1 }

    public enum LogFontPrecision { Default = 0 }

    public enum LogFontClipPrecision { Default = 0 }

    public enum LogFontQuality { Default = 0, ClearType = 5 }

    public enum LogFontPitchAndFamily { Default = 0 }

    public class LogFont
    {
        public int Height;
        public int Escapement;
        public int Orientation;
        public string FaceName;
        public LogFontCharSet CharSet;
        public LogFontPrecision OutPrecision;
        public LogFontClipPrecision ClipPrecision;
        public LogFontQuality Quality;
        public LogFontPitchAndFamily PitchAndFamily;
    }
}
