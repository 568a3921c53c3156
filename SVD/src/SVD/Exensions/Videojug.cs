using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using SVD.Extensions;

namespace SVD.Exensions
{
    /// <summary>Defines a <see cref="Videojug"/> extension/>.</summary>
    [Export(typeof(IExtensionContract))]
    public class Videojug : IExtensionContract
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
                // URL-decodes the stored address, so "%3A" becomes ":". Decoding twice would also
                // alter any literal "%" sequences.
                vi.VideoUrl = HttpUtility.UrlDecode(vi.VideoUrl);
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
            get { return "Videojug"; }
        }

        public string Name
        {
            get { return "Videojug"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get { return "Videojug broadcasts fresh, original and social video content everyday. Watch just for fun or to learn how to do anything and everything with our 'How-To' guides!"; }
        }

        /// <summary>
        /// List of web domains supported by the extension.
        /// </summary>
        public string[] Domains
        {
            get
            {
                string[] a =
                {
                    "videojug.com",
                    "www.videojug.com"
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
        /// Downloads the film page and extracts its title, description and video address with
        /// regular expressions. Any network failure is thrown to the caller.
        /// </summary>
        public VideoInfo Get(Uri url)
        {
            //Extract video url from html source of a video page
            //http://www.Videojug.com/film/how-to-butterfly-stroke
            var wc = new WebClient();
            var html = wc.DownloadString(url);
            // Takes the value after "file=" up to the next double quote as the playable video
            // address. The VideoInfo is created only when this pattern matches.
            string pattern1 = @"(?s)(?<=file=).+?(?=\"")";
            string pattern2 = @"(?s)(?<=<title>).+?(?=<)";
            string pattern3 = @"(?s)(?<=description\"" content=\"").+?(?=\"")";
            if (Regex.IsMatch(html, pattern1))
            {
                // The title and description are taken from the first match of their patterns. If
                // either is missing, it becomes an empty string, since Match.Value is empty on
                // failure. All three values are HTML-decoded, so "&amp;" in the page becomes "&".
                return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(html, pattern2).Value), "", url, HttpUtility.HtmlDecode(Regex.Match(html, pattern3).Value), HttpUtility.HtmlDecode(Regex.Match(html, pattern1).Value));
            }
            // Null is returned when no "file=" value exists. That null is yielded unchanged by
            // GetVideo(Uri) and by Search.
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
                html = wc.DownloadString(String.Format("http://www.videojug.com/search?keywords={0}&tag=vj-home&content=Videos", HttpUtility.UrlEncode(query)));
                // Only links headed by "<h2>Film: " are taken. Each match is the film slug up to
                // the closing quote.
                string pattern1 = @"(?s)(?<=" + Regex.Escape(@"<h2>Film: <a href=""/film/") + @").+?(?=" + Regex.Escape(@"""") + ")";
                if (Regex.IsMatch(html, pattern1))
                {
                    mc = Regex.Matches(html, pattern1);
                }
            }
            catch (Exception) { throw; }

            if (mc != null)
            {
                int i = 0;
                // Enumeration is lazy. Each result triggers a separate page download when the
                // caller advances.
                foreach (Match m in mc)
                {
                    yield return Get(new Uri(String.Format("http://www.videojug.com/film/{0}", m.Value)));
                    // Stops once count results have been yielded. A count of zero or less never
                    // matches, so all matches are returned.
                    if (count == ++i)
                        break;
                }
            }
        }

        public Bitmap Favicon
        {
            get { return SelriRex.Properties.Resources.videojug; }
        }

        #endregion
    }
}
