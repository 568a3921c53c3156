/*
 * Provides a MEF-exported extension that turns LiveLeak page addresses into video entries.
 * GetVideo(Uri) and Search both go through getLeak. getLeak downloads the page and uses regular
 * expressions to scrape a direct clip address, title and description. When only an embedded
 * YouTube player is found, it hands the video id to a new YouTube extension and passes that
 * extension's results on. GetVideo(VideoInfo) later rewrites a chosen clip address to match the
 * Quality setting.
 */
#region Usings

using Newtonsoft.Json;
using SVD.Extensions;
using SVD.Exensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Net;
using System.Threading.Tasks;
using System.ServiceModel.Syndication;
using SelriRex.Properties;
using System.Web;

#endregion

namespace BRAVERO.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class LiveLeak : IExtensionContract
    {
        #region Properties

        public string Password { get; set; }
        public string UserName { get; set; }
        public bool IsAdult
        {
            get { return false; }
        }

        public ExtensionStatus ExtensionStatus
        {
            get { return ExtensionStatus.ENABLED; }
        }
        public string Name
        {
            get { return "LiveLeak"; }
        }
        public string UID
        {
            get { return "LiveLeak"; }
        }
        public override string ToString()
        {
            return this.Name;
        }
        public string Description
        {
            get { return "LiveLeak is a UK-based video sharing website that lets users post and share videos."; }
        }

        public string[] Domains
        {
            get { return new string[] { "liveleak.com", "www.liveleak.com" }; }
        }

        public Bitmap Favicon
        {
            get { return Resources.liveleak; }
        }
        #endregion


        #region Methods

        /// <summary>
        /// Both this method and getLeak are iterators, so the page is not downloaded until the
        /// caller starts enumerating.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            foreach (var item in getLeak(url))
            {
                yield return item;
            }
        }
        private IEnumerable<VideoInfo> getLeak(Uri url)
        {

            string page;
            using (WebClient webClient = new WebClient())
                page = webClient.DownloadString(url);

            // The clip address is the text between `file: "` and the next `",`. The lookarounds
            // keep the quotes and markers out of the match value, and (?s) lets a match span line
            // breaks.
            string Regx = "(?s)(?<=file: \").+?(?=\",)";
            string RegxYTnew = "(?s)(?<="
                + Regex.Escape("src=\"http://www.youtube.com/embed/") + ")[^?\"]+";
            string RegxTitle = "(?s)(?<=<title>).+?(?=</title>)";
            string RegxDescr = "(?s)(?<=description\" content=\").+?(?=\">)";
            // A direct clip takes priority over an embed, and a page matching neither pattern
            // yields nothing. A missing title or description gives an empty string, because a
            // failed Regex.Match has an empty Value.
            if (Regex.IsMatch(page, Regx))
                yield return new VideoInfo(this, Regex.Match(page, RegxTitle).Value, "", url, Regex.Match(page, RegxDescr).Value, Regex.Match(page, Regx).Value);
            else if (Regex.IsMatch(page, RegxYTnew))
            {
                YouTube youtube = new YouTube();
                foreach (VideoInfo info in youtube.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}", Regex.Match(page, RegxYTnew).Value))))
                {
                    yield return info;
                }
            }
        
}

        public VideoQuality Quality { get; set; }
        public bool PreferList { get; set; }
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                // The listed low qualities select the 270p stream; any other value selects 720p. A
                // clip address lacking either marker is left as it is.
                if (Quality == VideoQuality.QualityLow || Quality == VideoQuality.Quality360P || Quality == VideoQuality.Quality480P)
                {
                    vi.VideoUrl = vi.VideoUrl.Replace("h264_720p", "h264_270p");
                }
                else
                {
                    if (vi.VideoUrl.Contains("h264_270p"))
                        vi.VideoUrl = vi.VideoUrl.Replace("h264_270p", "h264_720p");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public string Extension
        {
            get { return ".mp4"; }
        }
        #endregion


        #region Search
      
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            MatchCollection matches = null;
            try
            {
                WebClient webClient = new WebClient();
                string page = webClient.DownloadString(string.Format("http://www.liveleak.com/browse?q={0}", HttpUtility.UrlEncode(query)));
                // Each result id is the text following item_li_ up to the next quote.
                string Regx1 = "(?s)(?<=item_li_).+?(?=\")";
                // When no id is found, matches stays null and the search yields nothing.
                if (Regex.IsMatch(page, Regx1))
                    matches = Regex.Matches(page, Regx1);
            }
            catch (Exception)
            {
                throw;
            }
            if (matches != null)
            {
                // Counts result ids, not yielded videos. An id may yield zero or several entries,
                // and a count of zero or less never equals c, so every id is then processed.
                int c = 0;
                foreach (Match m in matches)
                {
                    // Each id is expanded through the same page scraping used for a direct
                    // address.
                    foreach (VideoInfo item in getLeak(new Uri(string.Format("http://www.liveleak.com/view?i={0}", m.Value))))
                    {
                        yield return item;
                    }
                    c++;
                    if (count == c)
                    {
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
