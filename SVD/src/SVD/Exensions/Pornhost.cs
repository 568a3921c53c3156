/*
 * Implements a site extension, flagged as adult content, that turns a page into a VideoInfo. Get
 * takes the `file: "` address as the video address, and uses the text of the `h1` with class
 * video-title for both title and description. GetVideo(VideoInfo) only URL-decodes that stored
 * address. Search downloads a results page sorted by hits, collects paths from links that have
 * target="_top", and calls Get lazily for each one.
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
    public class Pornhost : IExtensionContract
    {
        public bool PreferList { get; set; }
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                // The address stored by Get is already direct, so only URL-decoding is left
                // to do here and Quality is not consulted.
                vi.VideoUrl = HttpUtility.UrlDecode(vi.VideoUrl);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public VideoQuality Quality { get; set; }

        public string Extension { get { return ".mp4"; } }

        public ExtensionStatus ExtensionStatus { get { return ExtensionStatus.ENABLED; } }
        public string UID { get { return "Pornhost"; } }

        public string Name
        {
            get { return "Pornhost"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get { return "pornhost.com - free file hosting with a twist"; }
        }

        public string[] Domains
        {
            get { return new[] { "pornhost.com", "www.pornhost.com" }; }
        }

        public string Password { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Of the three extensions here, this is the only one that returns true.
        /// </summary>
        public bool IsAdult { get { return true; } }

        public void GetFavicon() { }

        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            // Yields exactly one item, and that item is null when the page has no `file: "`
            // address.
            yield return Get(url);
        }

        public VideoInfo Get(Uri url)
        {
            WebClient wc = new WebClient();
            string html = wc.DownloadString(url);
            string url_pattern = @"(?s)(?<=" + Regex.Escape("file: \"") + ").+?(?=\")";
            // The pattern captures the heading text up to the first "</", so markup nested inside
            // the heading ends the capture early. The description pattern is identical, so the
            // description equals the title.
            string title_pattern = @"(?s)(?<=<h1 class=\" + "\"" + "video-title" + @"\" + "\"" + ">).+?(?=</)";
            string desc_pattern = @"(?s)(?<=<h1 class=\" + "\"" + "video-title" + @"\" + "\"" + ">).+?(?=</)";
            if (Regex.IsMatch(html, url_pattern))
            {
                // The title is HTML-decoded but the address is not. The address is only
                // URL-decoded later, in GetVideo.
                return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(html, title_pattern).Value), "", url, HttpUtility.HtmlDecode(Regex.Match(html, desc_pattern).Value), Regex.Match(html, url_pattern).Value);
            }
            return null;
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            MatchCollection matches = null;
            try
            {
                WebClient wc = new WebClient();
                // Uri.EscapeDataString encodes a space as %20, not '+'.
                string html = wc.DownloadString(string.Format("http://www.pornhost.com/search.html?search={0}&type=0&sort=hits", Uri.EscapeDataString(query)));
                string pattern = @"(?s)(?<=" + Regex.Escape("<a target=\"_top\" href=\"/") + ").+?(?=\")";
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
                // Null results from Get are yielded and counted toward count. A count of zero or
                // less never equals i, so every match is fetched.
                foreach (Match match in matches)
                {
                    yield return this.Get(new Uri(string.Format("http://www.pornhost.com/{0}", match.Value)));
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
            get { return SelriRex.Properties.Resources.pornhost; }

        }
    }
}
