/*
 * Scrapes ThatsHow pages into VideoInfo objects, and is exported through MEF as an
 * IExtensionContract. Get downloads a page and delegates to the YouTube class when the page embeds
 * a YouTube player. Otherwise it builds a VideoInfo itself from the site's own video id, using a
 * direct .flv URL, the title from a bookmark span and the description meta tag. Search downloads a
 * results page, extracts video ids and calls Get for each one, stopping after count items.
 * GetVideo(VideoInfo) leaves the VideoInfo unchanged.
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
    public class ThatsHow : IExtensionContract
    {
        public bool PreferList { get; set; }

        /// <summary>
        /// Does nothing to the VideoInfo, because the URL Get builds already points straight at the
        /// .flv file.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
            }
            catch (Exception)
            {
                throw;
            }
        }

        public VideoQuality Quality { get; set; }

        public string Extension
        {
            get { return ".flv"; }
        }

        public ExtensionStatus ExtensionStatus
        {
            get { return ExtensionStatus.ENABLED; }
        }

        public string UID
        {
            get { return "ThatsHow"; }
        }

        public string Name
        {
            get
            {
                return "ThatsHow";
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
                return "Video do-it-yourself tutorials on topics including home improvement, gardening, arts and crafts, automotive, and electronics.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[2]{
        "thatshow.com",
        "www.thatshow.com"
      };
            }
        }

        public void GetFavicon()
        { }

        /// <summary>
        /// Yields one item, possibly null, and downloads lazily on enumeration.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);

        }

        public VideoInfo Get(Uri url)
        {
            WebClient _WebClient = new WebClient();
            string data = _WebClient.DownloadString(url);

            string YTparams = @"(?s)(?<=" + Regex.Escape("http://www.youtube.com/v/") + ").+?(?=" + Regex.Escape("&") + ")";
            if (Regex.IsMatch(data, YTparams))
            {
                YouTube yt = new YouTube();
                // Returns the first video from YouTube; if that sequence is empty, control falls
                // through to return null instead of trying the site's own player.
                foreach (var video in yt.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}", Regex.Match(data, YTparams).Value))))
                {
                    return video;
                }
            }
            else
            {
                // The variable is reused for the site's own video id, which is the text between
                // "/video/" and the next "/".
                YTparams = @"(?s)(?<=" + Regex.Escape("http://www.thatshow.com/video/") + ").+?(?=" + Regex.Escape("/") + ")";
                // The title runs from the bookmark_text span to the next tag, and the description
                // is the meta content up to the closing quote. An unmatched pattern gives an empty
                // Value, so the VideoInfo simply gets an empty title or description.
                string titlePattern = @"(?s)(?<=" + Regex.Escape(@"<span class=""bookmark_text"">") + ").+?(?=<)";
                string description = @"(?s)(?<=description"" content=""" + ").+?(?=\")";
                if (Regex.IsMatch(data, YTparams))
                {

                    return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(data, titlePattern).Value), "",
                                 url, HttpUtility.HtmlDecode(Regex.Match(data, description).Value),
                                 string.Format("http://www.thatshow.com/flvideo/{0}.flv", Regex.Match(data, YTparams).Value)
                                 );
                }
            }

            // Returned when the page has neither a YouTube embed nor a site video link.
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

            WebClient _WebClient = new WebClient();
            // The query is URL-encoded, so "fix tap" is sent as "fix+tap"; this request runs on
            // the first enumeration, not when Search is called.
            string data = _WebClient.DownloadString(string.Format("http://www.thatshow.com/search/?search_id={0}&search_type=search_videos&submit=+", HttpUtility.UrlEncode(query)));

            // Each match is the path segment of a result title link after "/video/", up to the
            // closing quote of the href.
            string strRegex = @"(?s)(?<=" + Regex.Escape(@"<p class=""video_title""><a href=""http://www.thatshow.com/video/") + ").+?(?=\")";
            if (Regex.IsMatch(data, strRegex))
            {
                var matches = Regex.Matches(data, strRegex);
                if (matches != null)
                {

                    // i counts yielded items, and the loop stops when it equals count, so count 3
                    // with 5 matches yields 3. A count of 0 or less never equals i after the
                    // increment, so every match is yielded. Each item costs a separate page
                    // download in Get and may be null.
                    int i = 0;
                    foreach (Match match in matches)
                    {
                        yield return Get(new Uri(string.Format("http://www.thatshow.com/video/{0}", match.Value)));
                        i++;
                        if (count == i)
                            break;

                    }
                }
            }

        }

        public Bitmap Favicon
        {
            get { return SelriRex.Properties.Resources.thatshow; }
        }
    }
}
