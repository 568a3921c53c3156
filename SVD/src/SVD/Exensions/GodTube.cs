/*
 * Resolves GodTube watch pages into VideoInfo entries for the extension host, which discovers the
 * class through a MEF export. Get downloads the page and reads a youtubecode attribute. A usable
 * code is handed to the YouTube extension. Otherwise the og:url video id builds a media-player XML
 * address. GetVideo(VideoInfo) later fetches that XML and replaces VideoUrl with its file element.
 * Search scrapes the results page for watch ids and runs each one through Get, so every result
 * costs one more page download.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Web;
using SVD.Extensions;
using SelriRex;

#endregion

namespace SVD.Exensions
{
    [Export(typeof (IExtensionContract))]
    public class GodTube : IExtensionContract
    {
        #region IExtensionContract Members

        public bool PreferList { get; set; }

        /// <summary>
        /// Expects vi.VideoUrl to hold the media-player XML address built by Get, and overwrites it
        /// with the XML's file value. Although marked async, it contains no await, so the download
        /// runs synchronously on the caller's thread.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                var wc = new WebClient();
                string content = wc.DownloadString(vi.VideoUrl);
                dynamic xml = DynamicXml.Parse(content);
                vi.VideoUrl = xml.file;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public VideoQuality Quality { get; set; }

        public string Extension
        {
            get { return ".mp4"; }
        }

        public ExtensionStatus ExtensionStatus
        {
            get { return ExtensionStatus.ENABLED; }
        }

        #endregion

        #region IExtensionContract Members

        public string UID
        {
            get { return "GodTube"; }
        }

        public string Name
        {
            get { return "GodTube"; }
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }

        #region IExtensionContract Members

        public string Description
        {
            get
            {
                return
                    "Share and watch family safe videos online at GodTube.com!  Upload and watch Christian, funny, inspirational, music, ministry, educational, cute and videos in Espanol FREE online!";
            }
        }

        public string[] Domains
        {
            get { return new[] {"godtube.com", "www.godtube.com"}; }
        }

        #endregion

        #region IExtensionContract Members

        public string Password { get; set; }

        public string UserName { get; set; }

        public bool IsAdult
        {
            get { return false; }
        }

        #endregion

        #region IExtensionContract Members

        public void GetFavicon()
        {
        }

        /// <summary>
        /// Always yields exactly one item, which is null when Get finds no usable id.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        #endregion

        public VideoInfo Get(Uri url)
        {
            var wc = new WebClient();
            string content = wc.DownloadString(url);
            // The lookbehind and lookahead capture only the text between youtubecode=" and the
            // next quote, and (?s) lets the match cross newlines.
            string videoRegex = @"(?s)(?<=youtubecode=\"").+?(?=\"")";

            if (Regex.IsMatch(content, videoRegex))
            {
                // Because .+? needs at least one character, youtubecode="" makes the match start
                // at the closing quote. The value then begins with a quote, so that case counts as
                // having no code, like an empty one.
                if (String.IsNullOrEmpty(Regex.Match(content, videoRegex).Value) ||
                    Regex.Match(content, videoRegex).Value.StartsWith("\""))
                {
                    // Fallback id source is the og:url meta tag. Regex.Escape keeps the ? and dots
                    // of the URL literal.
                    videoRegex = (
                        @"(?s)(?<=" +
                        Regex.Escape("property=\"og:url\" content=\"http://www.godtube.com/watch/?v=")
                        + @").+?(?=\"")");

                    const string TitleRegex = @"(?s)(?<=property=""og:title"" content="").+?(?=\"")";
                    const string DescriptionRegex = @"(?s)(?<=description"" content="").+?(?=\"")";

                    if (Regex.IsMatch(content, videoRegex))
                    {
                        // A missing title or description gives an empty Match.Value, so those
                        // fields become empty strings rather than failing.
                        return new VideoInfo(
                            this,
                            HttpUtility.HtmlDecode(Regex.Match(content, TitleRegex).Value),
                            "",
                            url,
                            HttpUtility.HtmlDecode(Regex.Match(content, DescriptionRegex).Value),
                            string.Format(
                                "http://www.godtube.com/resource/mediaplayer/{0}.xml",
                                Regex.Match(content, videoRegex).Value));
                    }
                }
                else
                {
                    // Returns the first item the YouTube extension yields. If it yields none,
                    // control falls through to return null.
                    var youtube = new YouTube();

                    foreach (var vi in youtube.GetVideo(
                        new Uri(string.Format("https://www.youtube.com/watch?v={0}",
                                              Regex.Match(content, videoRegex).Value))))
                    {
                        return vi;
                    }
                }
            }
            // Also reached when the page has no youtubecode attribute, or when the og:url fallback
            // finds no id.
            return null;
        }

        #region IExtensionContract Members

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            MatchCollection matches = null;
            try
            {
                var wc = new WebClient();
                string content = wc.DownloadString(string.Format("http://www.godtube.com/search/?q={0}", HttpUtility.UrlEncode(query)));
                // Cutting at "searchlist" skips name links elsewhere on the page; a page without
                // the marker has no results.
                if (content.IndexOf("searchlist") < 0)
                    yield break;
                // Keeps everything from the marker to the end of the page.
                content = content.Substring(content.IndexOf("searchlist"), content.Length - content.IndexOf("searchlist"));
                string regex = (@"(?s)(?<=" + Regex.Escape("class=\"name\" href=\"http://www.godtube.com/watch/?v=") + @").+?(?=\"")");
                if (Regex.IsMatch(content, regex))
                {
                    matches = Regex.Matches(content, regex);
                }
            }
            catch (Exception)
            {
                throw;
            }
            // matches stays null when the id pattern found nothing, so the search yields no items.
            if (matches != null)
            {
                var i = 0;
                foreach (Match match in matches)
                {
                    yield return Get(new Uri(string.Format("http://www.godtube.com/watch/?v={0}", match.Value)));
                    i++;
                    // The check runs after the increment, so count 3 stops after three Get calls.
                    // A count of zero or below never equals i, which is at least 1 here, so every
                    // match is returned.
                    if (count == i)
                        break;
                }
            }
        }

        #endregion

        #region IExtensionContract Members

        public Bitmap Favicon
        {
            // The icon comes from embedded resources, which is why GetFavicon has nothing to load.
            get { return SelriRex.Properties.Resources.godtube; }
        }

        #endregion
    }
}
