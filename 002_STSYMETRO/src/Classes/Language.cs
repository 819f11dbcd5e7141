/*
 * Loads user-interface translations from XML files in the language folder. Every file except
 * lost.xml adds its language to the list, but strings are loaded only for the current language,
 * and only when it isn't English. Translate throws KeyNotFoundException for an unknown language or
 * key, so English, which has no loaded strings, throws unless AddString was used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ST.SYMETRO.Classes
{
    public class Language
    {
        public Language()
        {
            // English is always listed first, whatever files exist.
            availableLanguages.Add(DefaultLanguage);

            LoadLanguages();
        }

        public static string DefaultLanguage
        {
            get { return "English"; }
        }
       
        /// <summary>
        /// An unknown language throws here, and an unknown key throws from the LocalizedStrings
        /// indexer.
        /// </summary>
        public string Translate(string lang, string key)
        {
            string str = string.Empty;

            if (dict.ContainsKey(lang))
            {
                LocalizedStrings strings = dict[lang];

                str = strings[key];
            }
            else
            {
                throw new KeyNotFoundException();
            }
            return str;
        }

        /// <summary>
        /// Creates the language's table on first use; a repeated key overwrites the earlier text.
        /// </summary>
        public void AddString(string lang,string key, string str)
        {
            if (!dict.ContainsKey(lang))
                dict[lang] = new LocalizedStrings();

            LocalizedStrings strings = dict[lang];
            strings[key] = str;
        }

        private void LoadLanguages()
        {
            string[] files = Directory.GetFiles(Settings.LanguageDir, "*.xml");
            if (files == null)
                return;

            foreach(var f in files)
            {
                string file = Path.GetFileName(f);
                // The file name is compared without regard to case.
                if (file.Equals("lost.xml", StringComparison.InvariantCultureIgnoreCase))
                    continue;

                ParseLangFile(f);
            }
        }

        private void ParseLangFile(string file)
        {
            // An unreadable or malformed file is skipped silently. A failure partway through keeps
            // the language listed and the strings added up to that point.
            try
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(file);

                XmlElement docRoot = xml.DocumentElement;

                if (docRoot.Name == "strings")
                {
                    string lang = XmlHelper.ReadAttributeString(docRoot, "lang");
                    // The list is not checked for duplicates, so a language named in two files
                    // appears twice.
                    if (lang != DefaultLanguage)
                        availableLanguages.Add(lang);

                    if (lang == Settings.CurrentLanguage && lang != DefaultLanguage)
                    {                        
                        XmlNodeList stringNodes = docRoot.GetElementsByTagName("string");
                        foreach (XmlElement sNode in stringNodes)
                        {
                            string key = XmlHelper.ReadAttributeString(sNode, "key");
                            string str = sNode.InnerText;
                            AddString(lang, key, str);
                        }
                    }
                }
            }
            catch
            {
            }
        }

        Dictionary<string, LocalizedStrings> dict = new Dictionary<string, LocalizedStrings>();
        List<string> availableLanguages = new List<string>();

        public List<string> AvailableLanguages { get { return availableLanguages; } }
    }

    /// <summary>
    /// Key-to-text table for one language; reading a missing key throws KeyNotFoundException.
    /// </summary>
    class LocalizedStrings
    {
        Dictionary<string, string> strings = new Dictionary<string, string>();

        public string this[string key]
        {
            get
            {
                return strings[key];
            }
            set
            {
                strings[key] = value;
            }
        }

        public Dictionary<string, string>.KeyCollection Keys
        {
            get { return strings.Keys; }
        }
    }
}
