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
            XmlDocument document1 = new XmlDocument();
            using (SgmlReader reader1 = new SgmlReader
            {
                DocType = "HTML",
                WhitespaceHandling = WhitespaceHandling.All,
                CaseFolding = CaseFolding.ToLower
            })
            {
                using (StringReader reader2 = new StringReader(html))
                {
                    reader1.InputStream = reader2;
                    // Loading through SgmlReader lets HTML that is not well-formed XML still
                    // become a document.
                    document1.Load(reader1);
                }
            }
            return document1;
        }

        public static Dictionary<string, string> GetInputs(string html, string form)
        {
            // Tag names are lower-cased on load, so the lowercase "form" and "input" here match
            // any original case. Of inputs sharing a name (unnamed ones share the empty string),
            // the first one's value is kept.
            XmlNodeList list2 = LoadXml(html).SelectNodes(string.Format("//form[normalize-space(@id)='{0}']//input|//form[normalize-space(@name)='{0}']//input", form));
            return (from XmlNode k in list2 select new { 
                K = (k.Attributes["name"] == null) ? string.Empty : k.Attributes["name"].Value, 
                V = (k.Attributes["value"] == null) ? string.Empty : k.Attributes["value"].Value }).GroupBy(k => k.K).ToDictionary(g => g.Key, g => g.First().V);
        }

        public static string GetUrlEncodedData(Dictionary<string, string> data)
        {
            StringBuilder builder1 = new StringBuilder();
            foreach (KeyValuePair<string, string> pair1 in data)
            {
                builder1.Append("&");
                builder1.Append(pair1.Key);
                builder1.Append("=");
                builder1.Append(Uri.EscapeDataString(pair1.Value));
            }
            // Each pair is prefixed with "&" and the first one is dropped, so {a:"x y", b:"1"}
            // gives "a=x%20y&b=1". Empty data gives "".
            if (builder1.Length > 0)
            {
                builder1.Remove(0, 1);
            }
            return builder1.ToString();
        }
    }
}
