/*
 * Plugs a video site into the extension system: Get scrapes a video page for its id, title and
 * description and builds a VideoInfo pointing at the site's embed page. GetVideo(VideoInfo) then
 * downloads that embed page and swaps VideoUrl for the quoted file address it finds, so Get must
 * run first. Search scrapes the results page for video slugs and feeds each into Get.
 */
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.Drawing;
using SelriRex.Properties;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.Web;

namespace SVD.Exensions
{
    /// <summary>
    /// The MEF export lets a composition container discover this class as an IExtensionContract.
    /// </summary>
    [Export(typeof(IExtensionContract))]
    public class StupidVideos :IExtensionContract
    {
        public bool PreferList { get; set; }
        /// <summary>
        /// When the page has no `file: "` text, VideoUrl is left as it was.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                WebClient wc = new WebClient();
                string data = wc.DownloadString(vi.VideoUrl);
                // The lookbehind and lookahead keep the delimiters out of Value, the lazy .+?
                // stops at the first closing quote, and (?s) lets it cross newlines; `file:
                // "a.flv"` yields a.flv.
                string regex = @"(?s)(?<=" + Regex.Escape("file: \"") + ").+?(?=" + Regex.Escape("\"") + ")";
                if (Regex.IsMatch(data, regex))
                {
                    vi.VideoUrl = Regex.Match(data, regex).Value;
                }


            }
            catch (Exception ex)
            {
                throw;
            }
        }

        public VideoQuality Quality { get; set; }

        public string Extension
        {
            get
            {
                return ".flv";
            }
        }

        public ExtensionStatus ExtensionStatus
        {
            get
            {
                return ExtensionStatus.ENABLED;
            }
        }

        public string UID
        {
            get
            {
                return "StupidVideos";
            }
        }

        public string Name
        {
            get
            {
                return "StupidVideos";
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get
            {
                return "StupidVideos.com presents funny and stupid videos from around the web and television.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[]{ "stupidvideos.com", "www.stupidvideos.com" };
            }
        }

        public void GetFavicon()
        {
            
        }

        /// <summary>
        /// As an iterator, this does nothing until enumerated and then yields exactly one item,
        /// which is null when Get finds no videoID.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        /// <summary>
        /// A failed Match has an empty Value, so a missing title or description becomes an empty
        /// string; `videoID = '42'` gives the embed URL with video=42.
        /// </summary>
        public VideoInfo Get(Uri url)
        {
            WebClient wc = new WebClient();
            string data = wc.DownloadString(url);
            string regex = @"(?s)(?<=" + Regex.Escape("videoID = '") + ").+?(?=" + Regex.Escape("'") + ")";
            string titleRegex = @"(?s)(?<=" + Regex.Escape("name=\"title\" content=\"") + ").+?(?=\")";
            // Doubled quotes in the verbatim string match `description" content="`.
            string descRegex = @"(?s)(?<=description"" content="").+?(?="")";
            if (Regex.IsMatch(data, regex))
                return new VideoInfo(this,
                    HttpUtility.HtmlDecode(Regex.Match(data, titleRegex).Value),
                    "", 
                    url,
                    HttpUtility.HtmlDecode(Regex.Match(data, descRegex).Value), 
                    string.Format("http://www.stupidvideos.com/embed/?video={0}",Regex.Match(data,regex).Value));
            else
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
            get { return false; }
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            MatchCollection matches = null;
            
            try
            {


                WebClient wc = new WebClient();
                string data = wc.DownloadString(string.Format("http://www.stupidvideos.com/search/{0}", Uri.EscapeDataString(query)));
                // Each match is the slug between `/video/` and the next quote, reused to build the
                // video page URL.
                string regex = @"(?s)(?<=" + Regex.Escape("<p><a href=\"/video/") + ").+?(?=\")";
                if(Regex.IsMatch(data, regex)){
                    matches = Regex.Matches(data, regex);
                }
                
            }
            catch (Exception ex)
            {
                throw;
            }

            // Being an iterator, the search download and any exception from it happen on the first
            // MoveNext, not at the call.
            if (matches == null) yield break;
            int i=0;
            foreach (Match m in matches)
            {
                
                // Each result triggers its own page download through Get, which returns null
                // when the page has no videoID, so callers may get null items.
                yield return Get(new Uri(string.Format("http://www.stupidvideos.com/video/{0}",m.Value)));
                i++;
                // The check follows the increment, so count 2 stops after two results, while zero
                // or a negative count never matches and every result is yielded.
                if (count == i) break;
            }
        }

        public Bitmap Favicon
        {
            get { return Resources.stupidvideos; }
        }
    }
}
