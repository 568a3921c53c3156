using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using SVD.Extensions;

namespace SVD.Exensions
{
    /// <summary>Defines a <see cref="StreetFire"/> extension/>.</summary>
    [Export(typeof(IExtensionContract))]
    public class StreetFire : IExtensionContract
    {
        #region IExtensionContract Members

        public bool PreferList
        {
            get; set;
        }

        public async System.Threading.Tasks.Task GetVideo(VideoInfo vi)
        {
            try
            {
                vi.VideoUrl = vi.VideoUrl.Replace("\\", "");
            }
            catch (Exception) { throw; }
        }

        public VideoQuality Quality
        {
            get; set;
        }

        public string Extension
        {
            get { return ".mp4"; }
        }

        public ExtensionStatus ExtensionStatus
        {
            get { return ExtensionStatus.ENABLED; }
        }

        /// <summary>
        /// The extension ID.
        /// </summary>
        public string UID
        {
            get { return "StreetFire"; }
        }

        public string Name
        {
            get { return "StreetFire"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get { return "Watch car video, car crash videos, race car videos and more at StreetFire."; }
        }

        /// <summary>
        /// List of web domains supported by the extension.
        /// </summary>
        public string[] Domains
        {
            get
            {
                // A new array is built on each read, so a caller that modifies it affects only its
                // own copy.
                string[] a =
                {
                    "streetfire.com",
                    "streetfire.net",
                    "www.streetfire.net",
                    "www.streetfire.com"
                };
                return a;
            }
        }

        /// <summary>
        /// Login password for a given extension.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Login username for a given extension.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Whether we should be warning users about the adult content or not.
        /// </summary>
        public bool IsAdult
        {
            get { return false; }
        }

        /// <summary>
        /// Make sure the favicon is in the 'Favicon' folder with the same name as the plugin dll.
        /// The method should be empty for those that dont require loading from an url.
        /// </summary>
        public void GetFavicon()
        {
        }


        /// <summary>
        /// Enumerates the video by the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Retrieves a list of urls.</returns>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        /// <summary>
        /// Gets the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>Retrieves the info related to the url.</returns>
        public VideoInfo Get(Uri url)
        {
            //Extract the embedded YouTube video id from the html source of a video page
            //http://www.streetfire.net/video/sword-in-the-stone_63933.htm
            var wc = new WebClient();
            // Any failure to download the page propagates to the caller, because no exception
            // handling wraps this call.
            var html = wc.DownloadString(url);
            string pattern1 = @"(?s)(?<=" + Regex.Escape(@"http://www.youtube.com/v/") + @").+?(?=" + Regex.Escape(@"&") + ")";
            if (Regex.IsMatch(html, pattern1))
            {
                YouTube y = new YouTube();
                // The work is handed to the YouTube extension, and only the first item it yields
                // is returned. If it yields nothing, the method falls through to return null.
                foreach (var item in y.GetVideo(new Uri(String.Format("https://www.youtube.com/watch?v={0}", Regex.Match(html, pattern1).Value))))
                    return item;
            }
            // Null is returned when the page holds no embedded player link. Callers of
            // GetVideo(Uri) and Search can therefore receive null items.
            return null;
        }

        /// <summary>
        /// Searches the specified query.
        /// </summary>
        /// <param name="query">The search query.</param>
        /// <param name="count">The search count.</param>
        /// <returns>Retrieves a list of urls.</returns>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            string html = "";
            MatchCollection mc = null;

            try
            {
                WebClient wc = new WebClient();
                html = wc.DownloadString(String.Format("http://www.streetfire.net/videos/?t={0}", Uri.EscapeDataString(query)));
                // Captures each relative video path between "/video/" and the closing quote.
                // Duplicate links on the page produce duplicate results.
                string pattern1 = @"(?s)(?<=" + Regex.Escape(@"<a href=""/video/") + @").+?(?=" + Regex.Escape(@"""") + ")";
                if (Regex.IsMatch(html, pattern1))
                {
                    mc = Regex.Matches(html, pattern1);
                }
            }
            catch (Exception) { throw; }

            if (mc != null)
            {
                int i = 0;
                // The iterator is lazy. Each page is fetched only as the caller enumerates, one
                // request per result.
                foreach (Match m in mc)
                {
                    yield return Get(new Uri(String.Format("http://www.streetfire.net/video/{0}", m.Value)));
                    // The counter is pre-incremented, so with count 3 the loop stops after the
                    // third yield. If count is zero or negative, the equality never holds and
                    // every match is returned.
                    if (count == ++i)
                        break;
                }
            }
        }

        public Bitmap Favicon
        {
            get { return SelriRex.Properties.Resources.streetfire; }
        }

        #endregion
    }
}
