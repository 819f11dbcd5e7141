using System.Drawing.Imaging;
using System.Drawing;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Writes a copy of an image with a line of text stamped near its bottom-left corner.
    /// </summary>
    public class ImageHelper
    {
        public static void OverlayText(string sourceFile,string targetFile, string text)
        {            
            // A missing source or an unwritable target throws to the caller; the image, and so
            // its file, and the graphics are released either way.
            Graphics graph = null;
            System.Drawing.Image sourceImg = null;
            try
            {
                sourceImg = new Bitmap(sourceFile);
                graph = Graphics.FromImage(sourceImg);
                graph.DrawImage(sourceImg, 0, 0);                
                SizeF textSize = graph.MeasureString(text, PaintResources.WindowFont);                
                // Baseline sits 10 pixels above the bottom edge; with a 20-pixel text height on a
                // 240-pixel image the text starts at y = 210.
                graph.DrawString(text, PaintResources.WindowFont, PaintResources.YellowBrush, 10, sourceImg.Height - textSize.Height - 10);
                sourceImg.Save(targetFile, ImageFormat.Jpeg);
            }
            finally
            {
                if (graph != null)
                    graph.Dispose();
                if (sourceImg != null)
                    sourceImg.Dispose();
            }
        }
    }
}
