/*
 * Scrapes TED talk pages and TED talk search results into VideoInfo objects, and is exported
 * through MEF as an IExtensionContract. Get downloads one page and takes the first "file" value as
 * the video address and the <title> text for both title and description. GetVideo(Uri) wraps that
 * one result in a sequence. Search requests a results page sized by count, collects /talks/ links
 * and passes every second one to Get, which downloads each talk page in turn.
 */
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Drawing;
using SelriRex.Properties;

namespace SVD.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class TED : IExtensionContract
    {
        public bool PreferList
        {
            get;
            set;
        }

        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
            }
            catch
            {
                throw;
            }
        }


        public VideoQuality Quality
        {
            get;
            set;
        }

        public string Extension
        {
            get { return ".mp4"; }
        }

        public ExtensionStatus ExtensionStatus
        {
            get { return ExtensionStatus.ENABLED; }
        }

        public string UID
        {
            get { return "TED"; }
        }

        public string Name
        {
            get { return "TED"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get
            {
                return "TED: Ideas worth spreading";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[]
				{
					"ted.com",
					"www.ted.com"
				};
            }
        }

        public void GetFavicon()
        {
        }

        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            // Yields null when Get finds no "file" value, so callers can receive one null item
            // rather than an empty sequence.
            yield return this.Get(url);
            yield break;
        }


        public VideoInfo Get(Uri url)
        {
            WebClient wbc = new WebClient();
            string html = wbc.DownloadString(url);
            string re1 = "(?s)(?<=" + Regex.Escape("\"file\":\"") + ").+?(?=" + Regex.Escape("\"") + ")";
            string re2 = "(?s)(?<=" + Regex.Escape("<title>") + ").+?(?=<)";
            // Same pattern as re2, so the description passed to VideoInfo is the page title again.
            string re3 = "(?s)(?<=" + Regex.Escape("<title>") + ").+?(?=<)";
            // The video address is used exactly as captured, without HTML decoding, while both
            // title texts are decoded.
            if (Regex.IsMatch(html, re1))
            {
                return new VideoInfo(this,
                    HttpUtility.HtmlDecode(Regex.Match(html, re2).Value),
                    "",
                    url,
                    HttpUtility.HtmlDecode(Regex.Match(html, re3).Value),
                    Regex.Match(html, re1).Value);
            }
            return null;
        }

        public string Password
        {
            get;
            set;
        }

        public string UserName
        {
            get;
            set;
        }

        public bool IsAdult
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Lazy iterator: the search page is only downloaded once enumeration starts, and each
        /// yielded item costs another page download.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            string html = null;
            try
            {
                WebClient wbc = new WebClient();
                // count is sent as per_page and also caps the loop below; the query is URL-encoded
                // before it is inserted.
                html = wbc.DownloadString(string.Format("http://www.ted.com/search?cat=talks&per_page={1}&q={0}", HttpUtility.UrlEncode(query), count.ToString()));
                // Matches only the talk links, so navigation links on the page are not fetched.
                string re1 = "(?s)(?<=" + Regex.Escape("<a href=\"/talks/") + ").+?(?=\")";
                if (Regex.IsMatch(html, re1))
                {
                    MatchCollection mc = Regex.Matches(html, re1);
                    int found = 0;
                    // Takes matches 0, 2, 4 and so on; with 6 matches and count 5 only three items
                    // come out because the matches run out first. A count of zero or less never
                    // equals found, so every even-index match is fetched.
                    for (int x = 0; x < mc.Count; x += 2)
                    {
                        // The captured path is the talk's name, appended after "/talks/".
                        yield return this.Get(new Uri(string.Format("http://www.ted.com/talks/{0}", mc[x].Value)));
                        found++;
                        if (count == found)
                            break;
                    }

                }
            }
            finally
            {
            }

        }

        public Bitmap Favicon
        {
            get { return Resources.ted; }
        }

    }
}
