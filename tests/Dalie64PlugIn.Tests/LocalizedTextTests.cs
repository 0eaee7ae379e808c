/*
 * Switches the shared text language to German and checks lookups, fallbacks and the dump of texts
 * that the language file lacks. The language setting is static, so it stays German after this
 * test.
 */
using System.Diagnostics;
using System.IO;
using System.Xml;
using BRATAZO.Dalie64PlugIn.Templates;
using Bratazo;
using Xunit;

namespace Dalie64PlugIn.Tests
{
    public class LocalizedTextTests
    {
        [Fact]
        public void GermanTextsLoadFromTheLanguageFileAndMissingOnesAreSerialized()
        {
            Tpl tpl = new Tpl(0);
            Assert.Equal("Template 1", tpl.Name);

            // The id is upper-cased, and names are built from "Vorlage " plus a number, which is 1
            // for Tpl(0).
            LocalizedText.LanguageId = "de";
            Assert.Equal("DE", LocalizedText.LanguageId);
            Assert.Equal("Vorlage 1", tpl.Name);
            Assert.Equal("Vorlage ", LocalizedText.Get("TEMPLATE"));
            Assert.Equal("NO_SUCH_TEXT", LocalizedText.Get("NO_SUCH_TEXT"));
            Assert.Equal("Fallback", LocalizedText.Get("MISSING_TEXT", "Fallback"));

            string file = Path.GetTempFileName();
            StringWriter trace = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(trace);
            // The listener catches the trace line that Serialize writes, and the finally block
            // removes it even if Serialize fails.
            Trace.Listeners.Add(listener);
            try
            {
                LocalizedText.Serialize(file);
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            Assert.Contains("LocalizedText.Serialize: xmlFileName = '" + file + "'", trace.ToString());

            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            File.Delete(file);
            Assert.Equal("DE", doc.DocumentElement.GetAttribute("lang"));
            // Only a lookup made with a default is written, under the missing-texts comment and
            // with that default as its text.
            XmlNode missing = doc.SelectSingleNode("/texts/comment()[.='missing texts']/following-sibling::text[@id='MISSING_TEXT']");
            Assert.Equal("Fallback", missing.InnerText);
            Assert.Null(doc.SelectSingleNode("/texts/text[@id='NO_SUCH_TEXT']"));
        }
    }
}
