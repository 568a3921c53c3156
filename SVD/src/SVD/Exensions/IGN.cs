/*
 * Scrapes IGN video pages and IGN video search results into VideoInfo objects, and is exported
 * through MEF as an IExtensionContract. Get downloads one page and pulls the video address, title
 * and description out of meta content attributes with lookaround regexes. GetVideo(Uri) wraps that
 * one result in a sequence. Search downloads a search page, cuts it at the results list and hands
 * every third video link to Get, so each result costs a further download.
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
    public class IGN : IExtensionContract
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
            get { return "IGN"; }
        }

        public string Name
        {
            get { return "IGN"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get
            {
                return "IGN is your site for Xbox 360, PS3, Wii, PC, 3DS, PS Vita & iPhone games with expert reviews, news, previews, trailers, cheat codes, wiki guides & walkthroughs.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[]
				{
					"ign.com",
					"www.ign.com"
				};
            }
        }

        public void GetFavicon()
        {
        }

        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            // Get returns null when the page has no video attribute, so this sequence can hold one
            // null item rather than being empty.
            yield return this.Get(url);
            yield break;
        }


        public VideoInfo Get(Uri url)
        {
            string html;
            using (WebClient wbc = new WebClient())
                html = wbc.DownloadString(url);
            // (?s) lets . cross newlines, and the lazy .+? stops at the first following quote; the
            // lookarounds keep the markers out of Value, so for video" content="clip.mp4" the
            // match is clip.mp4, and only the first such attribute in the page is used.
            string re1 = "(?s)(?<=" + Regex.Escape("video\" content=\"") + ").+?(?=" + Regex.Escape("\"") + ")";
            string re2 = "(?s)(?<=" + Regex.Escape("title\" content=\"") + ").+?(?=\")";
            string re3 = "(?s)(?<=description\" content=\").+?(?=\")";
            // Only the video address decides success; a missing title or description gives an
            // empty Match.Value, which becomes an empty string instead of an error.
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
        /// Runs lazily as an iterator: nothing is downloaded until the caller starts enumerating,
        /// and each further item triggers its own page download in Get.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            string html = null;
            try
            {
                WebClient wbc = new WebClient();

                // The count argument is not sent here; the request always carries the fixed page
                // size written in the query string, and only the query text is URL-encoded.
                html = wbc.DownloadString(string.Format("http://www.ign.com/search?q={0}&page=0&count=10&type=video&filter=videos&", HttpUtility.UrlEncode(query)));


                // Trims everything before the results list so links elsewhere on the page are not
                // matched; a page without the list has no results.
                if (html.IndexOf("search-list") < 0)
                    yield break;
                html = html.Substring(html.IndexOf("search-list"), html.Length - html.IndexOf("search-list"));


                string re1 = "(?s)(?<=" + Regex.Escape("<a href=\"http://www.ign.com/videos/") + ").+?(?=\")";
                if (Regex.IsMatch(html, re1))
                {
                    MatchCollection mc = Regex.Matches(html, re1);
                    int found = 0;
                    // Uses matches 0, 3, 6 and so on and skips the two in between; with 10 matches
                    // and count 2, items come from matches 0 and 3. A count of zero or less never
                    // equals found, so every third match is fetched.
                    for (int x = 0; x < mc.Count; x += 3)
                    {
                        yield return this.Get(new Uri(string.Format("http://www.ign.com/videos/{0}", mc[x].Value)));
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
            get { return Resources.ign; }
        }

    }
}
