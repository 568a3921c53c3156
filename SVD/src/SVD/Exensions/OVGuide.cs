/*
 * Resolves an OVGuide page to a playable video by handing it off to another extension, and is
 * exported through MEF as an IExtensionContract. Get downloads the page HTML and first looks for a
 * YouTube watch link; only if none is found does it look for a Vimeo player clip id. It rebuilds a
 * canonical URL from the captured id and returns the first item from the YouTube or Vimeo class's
 * GetVideo(Uri). GetVideo(Uri) wraps Get in a one-item sequence, and Search yields nothing.
 */
using System;
using System.Collections.Generic;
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
    public class OVGuide : IExtensionContract
    {
        public bool PreferList { get; set; }

        /// <summary>
        /// Runs synchronously because nothing is awaited, and removes every backslash from
        /// VideoUrl, so "a\/b" becomes "a/b"; a null VideoUrl throws, and the exception propagates.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                vi.VideoUrl = vi.VideoUrl.Replace(@"\", "");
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
            get { return "OVGuide"; }
        }

        public string Name
        {
            get
            {
                return "OVGuide";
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
                return "OVGuide is the ultimate online video portal to the best Video Content on the web including Free Movies, TV Shows, Anime and More.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[2]{
        "ovguide.com",
        "www.ovguide.com"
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

        /// <summary>
        /// Yields exactly one item, which is null when Get finds no usable player; the page is only
        /// downloaded once the sequence is enumerated.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);

        }

        public VideoInfo Get(Uri url)
        {
            WebClient _WebClient = new WebClient();
            string data = _WebClient.DownloadString(url);
            // The lookbehind and lookahead capture the shortest text between the watch URL and the
            // next single quote, and (?s) lets that text span newlines; "watch?v=abc123'" captures
            // "abc123".
            string pattern = @"(?s)(?<=" + Regex.Escape(@"https://www.youtube.com/watch?v=") + ").+?(?=" + Regex.Escape(@"'") + ")";
            if (Regex.IsMatch(data, pattern))
            {
                YouTube yt = new YouTube();
                // Only the first match in the page is used. If the YouTube sequence is empty, the
                // loop ends without returning and control reaches the final return null.
                foreach (var video in yt.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}", Regex.Match(data, pattern).Value))))
                {
                    return video;
                }
            }
            else
            {
                // Reached only when no YouTube link exists: captures the clip id up to the next
                // double quote and turns it into a vimeo.com URL.
                pattern = @"(?s)(?<=" + Regex.Escape(@"http://vimeo.com/moogaloop.swf?clip_id=") + ").+?(?=" + Regex.Escape(@"""") + ")";
                if (Regex.IsMatch(data, pattern))
                {

                    Vimeo vm = new Vimeo();
                    foreach (var video in vm.GetVideo(new Uri(string.Format("https://vimeo.com/{0}", Regex.Match(data, pattern).Value))))
                    {
                        return video;
                    }
                }
            }
            // Returned when neither pattern matches or the delegated extension yields no video.
            return null;
        }

        /// <summary>
        /// Produces an empty sequence whatever the query or count.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            yield break;

        }

        public Bitmap Favicon
        {
            get { return SelriRex.Properties.Resources.ovguide; }
        }
    }
}
