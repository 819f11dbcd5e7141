using System.Globalization;

namespace ST.Common.Map
{
    public static class ConvertHelper
    {
        /// <summary>
        /// Parses a number written in the current culture, as the program formats it; false on
        /// any other text.
        /// </summary>
        public static bool TryParseDouble(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
        }
    }
}
