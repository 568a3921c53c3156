/*
 * Parses HTML into an XmlDocument, reads the name/value pairs of one form's input elements, and
 * joins such pairs back into a URL-encoded string. GetInputs parses its HTML through LoadXml. Its
 * dictionary can be edited and then passed to GetUrlEncodedData to build a form body.
 */
namespace SelriRex
{
    using Sgml;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml;

    internal class Utility
    {
        public static XmlDocument LoadXml(string html)
        {
            XmlDocument document = new XmlDocument();
            // SgmlReader lets loosely written HTML load as XML. Lower-case folding makes tag names
            // predictable for XPath, and all whitespace nodes are kept.
            using (SgmlReader sgmlReader = new SgmlReader
            {
                DocType = "HTML",
                WhitespaceHandling = WhitespaceHandling.All,
                CaseFolding = CaseFolding.ToLower
            })
            {
                using (StringReader stringReader = new StringReader(html))
                {
                    sgmlReader.InputStream = stringReader;
                    // The document loads from the reader while both readers are still open, so
                    // loading must happen inside the using blocks.
                    document.Load(sgmlReader);
                }
            }
            return document;
        }

        public static Dictionary<string, string> GetInputs(string html, string form)
        {
            // Tag names are lower-cased on load, so the lowercase "form" and "input" here match
            // any original case. Of inputs sharing a name (unnamed ones share the empty string),
            // the first one's value is kept.
            XmlNodeList inputs = LoadXml(html).SelectNodes(string.Format("//form[normalize-space(@id)='{0}']//input|//form[normalize-space(@name)='{0}']//input", form));
            // A missing name or value attribute becomes an empty string. For example, inputs a=1,
            // a=2 and b with no value give {a:"1", b:""}.
            return (from XmlNode k in inputs select new { 
                K = (k.Attributes["name"] == null) ? string.Empty : k.Attributes["name"].Value, 
                V = (k.Attributes["value"] == null) ? string.Empty : k.Attributes["value"].Value }).GroupBy(k => k.K).ToDictionary(g => g.Key, g => g.First().V);
        }

        /// <summary>
        /// Only values are escaped, so keys must already be safe. For example, {x:"a b", y:"1"}
        /// gives "x=a%20b&amp;y=1".
        /// </summary>
        public static string GetUrlEncodedData(Dictionary<string, string> data)
        {
            StringBuilder builder = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in data)
            {
                builder.Append("&");
                builder.Append(pair.Key);
                builder.Append("=");
                builder.Append(Uri.EscapeDataString(pair.Value));
            }
            // Removes the leading "&". An empty dictionary returns an empty string.
            if (builder.Length > 0)
            {
                builder.Remove(0, 1);
            }
            return builder.ToString();
        }
    }
}
