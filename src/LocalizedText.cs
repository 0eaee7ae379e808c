/*
 * Keeps a process-wide table of translated texts keyed by id, filled from XML language files, plus
 * a table of ids that were requested with a default but not found. Setting LanguageId loads the
 * matching file from the Lng folder beside the assembly; Get returns a loaded text or a fallback,
 * and Serialize writes both tables into one file in the same shape the loader reads, so missing
 * entries can be translated and loaded later.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace Bratazo
{
    public class LocalizedText
    {
        public static string LanguageId
        {
            get { return _langId; }
            // The path uses the upper-cased id, e.g. "de" loads Lng\LocalizedText_DE.xml; when the
            // file does not exist nothing is loaded and the id stays as set.
            set
            {
                _langId = value;
                string fName = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                    @".\Lng\LocalizedText_" + _langId.ToUpper() + ".xml");
                LoadXmlConfiguration(fName);
            }
        }

        public static void LoadXmlConfiguration(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName)) return;
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the file are not
                // fetched.
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlElement element = doc.DocumentElement;
                if (element != null)
                {
                    // The file's lang attribute replaces the current language id, even when it
                    // differs from the id used to find the file.
                    _langId = element.GetAttribute("lang");
                    foreach (XmlNode node in element.ChildNodes)
                    {
                        if (node is XmlElement)
                        {
                            XmlElement subElement = node as XmlElement;
                            string id = subElement.GetAttribute("id");
                            // The two characters backslash and n in a text become a real line
                            // break.
                            string text = subElement.InnerText.Replace(@"\n", "\n");

                            // Earlier loaded ids win: only new ids are added and the table is
                            // never cleared, so loading a second language keeps texts already
                            // present. Any load error is swallowed, keeping whatever entries were
                            // added before it.
                            if (!_texts.ContainsKey(id))
                            {
                                _texts.Add(id, text);
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// An empty id skips the lookup; each unknown id is recorded once, with the default from
        /// its first request, for Serialize to write out.
        /// </summary>
        public static string Get(string id, string defaultText)
        {
            if(!string.IsNullOrEmpty(id) && _texts.ContainsKey(id))
            {
                return _texts[id];
            }
            if(!_missingTexts.ContainsKey(id))
            {
                _missingTexts.Add(id, defaultText);
            }
            return defaultText;
        }

        /// <summary>
        /// Returns the id itself when no text is loaded and "" for an empty id; unlike the other
        /// overload, nothing is recorded as missing.
        /// </summary>
        public static string Get(string id)
        {
            if (string.IsNullOrEmpty(id)) { return ""; }
            if (_texts.ContainsKey(id))
            {
                return _texts[id];
            }
            return id;
        }

        /// <summary>
        /// Overwrites the file; line breaks in texts are written as real newlines, not turned back
        /// into "\n".
        /// </summary>
        public static void Serialize(string xmlFileName)
        {
            _trace.WriteLine("Serialize", "xmlFileName = '{0}'", xmlFileName);

            System.Xml.XmlTextWriter textWriter = new System.Xml.XmlTextWriter(xmlFileName, Encoding.UTF8);
            textWriter.Formatting = System.Xml.Formatting.Indented;
            textWriter.Indentation = 2;
            textWriter.IndentChar = ' ';
            textWriter.WriteStartDocument();
            textWriter.WriteStartElement("texts");
            textWriter.WriteAttributeString("lang", _langId);

            textWriter.WriteComment("available texts");
            foreach (string key in _texts.Keys)
            {
                textWriter.WriteStartElement("text");
                textWriter.WriteAttributeString("id", key);
                textWriter.WriteString(_texts[key]);
                textWriter.WriteEndElement();
            }

            textWriter.WriteComment("missing texts");
            foreach (string key in _missingTexts.Keys)
            {
                textWriter.WriteStartElement("text");
                textWriter.WriteAttributeString("id", key);
                textWriter.WriteString(_missingTexts[key]);
                textWriter.WriteEndElement();
            }

            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();
            textWriter.Close();
        }

        private static Dictionary<string, string> _texts = new Dictionary<string, string>();
        private static Dictionary<string, string> _missingTexts = new Dictionary<string, string>();
        private static Bratazo.Diagnostics.Trace _trace = new Bratazo.Diagnostics.Trace("DALI", "LocalizedText");

        private static string _langId = "EN";
    }
}
