using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Net;
using SVD.Extensions;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Web;

namespace SVD.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class Videobash : IExtensionContract
    {
        public bool PreferList { get; set; }

        /// <summary>
        /// Runs synchronously because nothing is awaited, and percent-decodes VideoUrl, so "a%2Fb"
        /// becomes "a/b".
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                vi.VideoUrl = HttpUtility.UrlDecode(vi.VideoUrl);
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

        public string UID
        {
            get { return "Videobash"; }
        }

        public string Name
        {
            get
            {
                return "Videobash";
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
                return "Watch Funny Videos,Clips,Jokes and Pranks from around the world at Videobash.com. ";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[2]{
        "videobash.com",
        "www.videobash.com"
      };
            }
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

        public void GetFavicon()
        { }

        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        public VideoInfo Get(Uri url)
        {
            WebClient _WebClient = new WebClient();
            string data = _WebClient.DownloadString(url);
            string strFile = @"(?s)(?<=" + Regex.Escape("'http://' + '") + ").+?(?=')";
            // Both patterns take the first content attribute following a name ending in title" or
            // description"; this also matches meta tags such as og:title if those appear first.
            string title = @"(?s)(?<=title"" content=""" + ").+?(?=\")";
            string description = @"(?s)(?<=description"" content=""" + ").+?(?=\")";


            // Only the file pattern decides the result. A missing title or description gives an
            // empty string, not null.
            if (Regex.IsMatch(data, strFile))
            {
                return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(data, title).Value), "",
                             url, HttpUtility.HtmlDecode(Regex.Match(data, description).Value),
                             "http://" + HttpUtility.HtmlDecode(Regex.Match(data, strFile).Value)
                             );
            }
            // Returned when the page contains no concatenated file URL.
            return null;
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            WebClient _WebClient = new WebClient();
            string data = _WebClient.DownloadString(string.Format("http://www.videobash.com/search?search={0}", HttpUtility.UrlEncode(query)));

            // Captures the slug of each h3 result link after "video_show/", up to the closing
            // quote of the href.
            string strRegex = @"(?s)(?<=" + Regex.Escape(@"<h3><a href=""http://www.videobash.com/video_show/") + ").+?(?=\")";
            if (Regex.IsMatch(data, strRegex))
            {
                var matches = Regex.Matches(data, strRegex);
                if (matches != null)
                {
                    // Stops once count items have been yielded; count 0 or less yields every
                    // match, and each item triggers its own page download and may be null.
                    int i = 0;
                    foreach (Match match in matches)
                    {
                        yield return Get(new Uri(string.Format("http://www.videobash.com/video_show/{0}", match.Value)));
                        i++;
                        if (count == i)
                            break;

                    }
                }
            }
        }

        public Bitmap Favicon
        {
            get { return SelriRex.Properties.Resources.videobash; }
        }
    }
}
