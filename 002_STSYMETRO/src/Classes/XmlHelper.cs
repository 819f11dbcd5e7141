using System.Xml;
using System.Globalization;
using System;
using System.Linq;

using ST.Common.Helpers;
using ST.SYMETRO.Classes;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Helper functions for XML files.
    /// </summary>
    class XmlHelper
    {
        // GPX element names, as GpxLogWriter writes them.
        public const string TRK = "trk";
        public const string TRKSEG = "trkseg";
        public const string TRKPT = "trkpt";
        public const string WPT = "wpt";
        public const string NAME = "name";
        public const string ELE = "ele";
        public const string DESC = "desc";
        public const string SPEED = "speed";

        /// <summary>
        /// Reads an string value from an attribute.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="name">Attribute name.</param>
        /// <returns>Integer value.</returns>
        public static int ReadAttributeInt(XmlElement element, string name)
        {
            // A missing, empty or malformed attribute yields 0, so a real 0 cannot be told apart
            // from an absent value.
            string value = XmlHelper.ReadAttributeString(element, name);
            int result = 0;
            try
            {
                result = int.Parse(value);
            }
            catch
            {
                // nothing to do
            }
            return result;
        }

        /// <summary>
        /// Reads an string value from an attribute.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="name">Attribute name.</param>
        /// <returns>String value.</returns>
        public static string ReadAttributeString(XmlElement element, string name)
        {
            XmlAttribute attrib = element.Attributes[name];
            if (attrib == null)
            {
                // A missing attribute is returned as an empty string, never null.
                return string.Empty;
            }
            return attrib.Value;
        }

        /// <summary>
        /// Reads an string value from an attribute.
        /// </summary>
        /// <param name="element">Element.</param>
        /// <param name="name">Attribute name.</param>
        /// <returns>Double value.</returns>
        public static double ReadAttributeDouble(XmlElement element, string name)
        {
            string value = XmlHelper.ReadAttributeString(element, name);
            double result = 0;
            try
            {
                // The invariant culture means the decimal separator is always '.', whatever the
                // device locale. Any parse failure yields 0.
                result = double.Parse(value, CultureInfo.InvariantCulture.NumberFormat);
            }
            catch
            {
                // nothing to do
            }
            return result;
        }
    }
}
