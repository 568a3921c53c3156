/*
 * Implements a site extension that reads a video page's `<source src="...">` tags and stores two
 * candidate addresses in a single '|'-joined string. GetVideo(VideoInfo) later URL-decodes that
 * string and keeps one part, chosen by Quality. The title and the description are both taken from
 * the page's `<title>` text, so the two are always equal. Search downloads the site's search page,
 * collects the `/videos/` link paths, and lazily calls Get for each one.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.ComponentModel.Composition;
using System.Drawing;
using SVD.Extensions;
using System.Xml.XPath;
using System.Collections;
using System.IO.Compression;
using System.ServiceModel;
using SelriRex;
using System.Windows.Forms;
using System.Windows;

namespace SVD.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class FunnyOrDie : IExtensionContract
    {
        public bool PreferList { get; set; }
        /// <summary>
        /// Decoding happens before the split, so an encoded %7C also becomes a separator.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                vi.VideoUrl = HttpUtility.UrlDecode(vi.VideoUrl);
                string[] parts = vi.VideoUrl.Split('|');
                // Any of the four named qualities picks the part before '|'. Every other quality
                // picks the part after it. Both parts come from the '|' form built in Get, so
                // a value without '|' leaves only parts[0].
                if (Quality == VideoQuality.QualityHigh || Quality == VideoQuality.QualityMedium || Quality == VideoQuality.QualityLow || Quality == VideoQuality.QualityHigh)
                {
                    vi.VideoUrl = parts[0];
                    return;
                }
                else
                {
                    // Without a '|', parts has one element, so this line throws
                    // IndexOutOfRangeException, which is rethrown.
                    vi.VideoUrl = parts[1];
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public VideoQuality Quality { get; set; }

        public string Extension { get { return ".mp4"; } }

        public ExtensionStatus ExtensionStatus { get { return ExtensionStatus.ENABLED; } }
        public string UID { get { return "FunnyOrDie"; } }

        public string Name
        {
            get { return "FunnyOrDie"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get { return "funny videos, funny video clips, funny pictures - Funny videos, funny pictures, funny jokes, top ten lists, caption contests, and funny articles featuring celebrities, comedians, and you."; }
        }

        public string[] Domains
        {
            get { return new[] { "funnyordie.com", "www.funnyordie.com" }; }
        }

        public string Password { get; set; }

        public string UserName { get; set; }

        public bool IsAdult { get { return false; } }

        public void GetFavicon() { }

        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            // Yields exactly one item, and that item is null when the page has no source tag.
            yield return Get(url);
        }

        public VideoInfo Get(Uri url)
        {
            WebClient wc = new WebClient();
            string html = wc.DownloadString(url);
            // The pattern captures each src value of a source tag up to the closing quote. Every
            // match is kept, not just the first.
            string url_pattern = @"(?s)(?<=<source src=\" + "\"" + @").+?(?=\" + "\")";
            string title_pattern = @"(?s)(?<=<title>).+?(?=<)";
            string desc_pattern = @"(?s)(?<=<title>).+?(?=<)";
            if (Regex.IsMatch(html, url_pattern))
            {
                MatchCollection url_match = Regex.Matches(html, url_pattern);
                int count = url_match.Count - 1;
                // Stores two addresses joined by '|' for GetVideo to choose from later: the second
                // source tag and the last one. For example, with four source tags the value is
                // match[1]|match[3]; with one source tag, both parts are that tag.
                return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(html, title_pattern).Value), "", url, HttpUtility.HtmlDecode(Regex.Match(html, desc_pattern).Value), string.Format("{0}|{1}", HttpUtility.HtmlDecode(url_match[Math.Min(1, count)].Value), HttpUtility.HtmlDecode(url_match[count].Value)));

            }
            return null;
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            MatchCollection matches = null;
            try
            {
                WebClient wc = new WebClient();
                // HttpUtility.UrlEncode writes a space as '+', and the result fills the
                // search_term parameter.
                string html = wc.DownloadString(string.Format("http://www.funnyordie.com/search/a?search_term={0}", HttpUtility.UrlEncode(query)));
                string pattern = @"(?s)(?<=" + Regex.Escape("<a href=\"/videos/") + ").+?(?=\")";
                if (Regex.IsMatch(html, pattern))
                {
                    matches = Regex.Matches(html, pattern);
                }
            }
            catch (Exception)
            {
                throw;
            }
            if (matches != null)
            {
                int i = 0;
                // Null results from Get are yielded and counted toward count. With count 3, for
                // example, the first three matches are produced even if some are null. A count of
                // zero or less never equals i after its increment, so every match is processed.
                foreach (Match match in matches)
                {
                    yield return this.Get(new Uri(string.Format("http://www.funnyordie.com/videos/{0}", match.Value)));
                    i++;
                    if (i == count)
                    {
                        break;
                    }
                }
            }
        }

        public Bitmap Favicon
        {
            // The icon comes from embedded resources, and GetFavicon does nothing.
            get { return SelriRex.Properties.Resources.funnyordie; }

        }
    }
}
