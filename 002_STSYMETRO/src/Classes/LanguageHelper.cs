using System;
using System.Linq;
using System.Xml;
using System.Reflection;
using ST.Common.Helpers;

namespace ST.SYMETRO.Classes
{
    /// <summary>
    /// Local language.
    /// </summary>
    public class LanguageHelper
    {
        /// <summary>
        /// Create default XML language file.
        /// </summary>
        public static void CreateDefaultLanguageXml()
        {
            XmlDocument doc = new XmlDocument();
            Strings.StringsElement = doc.CreateElement("strings");
            XmlAttribute attrib = doc.CreateAttribute("lang");
            attrib.Value = Language.DefaultLanguage;
            Strings.StringsElement.Attributes.Append(attrib);
            doc.AppendChild(Strings.StringsElement);
            Type type = typeof(Strings);
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (!property.CanWrite)
                {
                    // Reading each read-only property appears to be what adds its text to
                    // StringsElement while that element is set, so the order matters: set the
                    // element, read the properties, then save.
                    property.GetValue(null, null);
                }
            }

            // Resetting to null ends the collection so that later string reads do not write into
            // this document, even when the save below fails.
            Strings.StringsElement = null;
            doc.Save(Program.ProgramFolder + "language.xml");
        }

        /// <summary>
        /// Creates an XML file containing all missing strings.
        /// </summary>
        public static void CreateLostLanguageXml()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                Strings.LostStringsElement = doc.CreateElement("strings");
                XmlAttribute attrib = doc.CreateAttribute("lang");
                attrib.Value = Settings.CurrentLanguage;
                Strings.LostStringsElement.Attributes.Append(attrib);

                doc.AppendChild(Strings.LostStringsElement);

                Type type = typeof(Strings);
                PropertyInfo[] properties = type.GetProperties();
                foreach (PropertyInfo property in properties)
                {
                    if (!property.CanWrite)
                    {
                        property.GetValue(null, null);
                    }
                }

                // The file is written only when at least one translation was reported missing.
                if (Strings.LostStringsElement.ChildNodes.Count > 0)
                {
                    doc.Save(Settings.LanguageDir + "lost.xml");
                }
            }
            catch
            {
                // nothing can be done.
            }
            finally
            {
                // Resetting in finally keeps a failure from leaving lost strings collected into a
                // discarded document.
                Strings.LostStringsElement = null;
            }
        }
    }
}
