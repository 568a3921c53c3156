#region Using Directives

using SVD.Extensions;

using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

using SelriRex.Properties;

using Newtonsoft.Json;

using Newtonsoft;

#endregion

namespace SVD.Exensions {

    /// <summary>
    /// Metacafe Extension for SVD - Video Downloader.
    /// </summary>
    [Export(typeof(IExtensionContract))]
    public class Metacafe : IExtensionContract {
        /// <summary>
        /// Metacafe Password 
        /// Not Applicable for Metacafe
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Metacafe UserName
        /// Not Applicable for Metacafe
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// True if Extension Supports Adult Video Download.
        /// </summary>
        public bool IsAdult {
            get { return false; }
        }

        /// <summary>
        /// Video Quality
        /// </summary>
        public VideoQuality Quality { get; set; }

        /// <summary>
        /// Prefer List
        /// </summary>
        public bool PreferList { get; set; }

        /// <summary>
        /// Main method of extension, to form VideoInfo.
        /// </summary>
        /// <param name="vi">VideoInfo</param>
        public async System.Threading.Tasks.Task GetVideo(VideoInfo vi) {
            try {
                // The pattern captures the text between "mediaData={" and the first "}&",
                // non-greedy and across lines; the braces are added back below so it parses as one
                // JSON object. At this point VideoUrl holds the flashvars text from getCafe, not a
                // link.
                String dataPattern = "(?s)(?<=" + Regex.Escape("mediaData={") + ").+?(?=" + Regex.Escape("}&") + ")";
                // If no mediaData block is found, the match is empty and this parses "{}", so both
                // lookups below fail and VideoUrl keeps the flashvars text.
                dynamic data = JsonConvert.DeserializeObject("{" + Regex.Match(vi.VideoUrl, dataPattern).Value + "}");

                // The standard MP4 link is set first so it stays as the fallback when no
                // high-definition entry exists; a missing key throws and is swallowed.
                try { vi.VideoUrl = data.MP4.mediaURL.Value; }
                catch (Exception) { }

                // Every quality other than these four keeps the standard MP4 link.
                if(Quality == VideoQuality.QualityHigh || Quality == VideoQuality.QualityMedium ||
                    Quality == VideoQuality.QualityHigh || Quality == VideoQuality.QualityHigh) {
                    try { vi.VideoUrl = data.highDefinitionMP4.mediaURL.Value; }
                    catch (Exception) { }
                }

                // The player data escapes slashes with backslashes; stripping every backslash
                // turns the value back into a usable link.
                vi.VideoUrl = vi.VideoUrl.Replace("\\", "");
            }
            catch (Exception) {
                throw;
            }
        }

        /// <summary>
        /// Extension.
        /// </summary>
        public string Extension {
            get { return ".mp4"; }
        }

        /// <summary>
        /// Unique Identifier for extensions.
        /// </summary>
        public string UID {
            get { return "Metacafe"; }
        }

        /// <summary>
        /// Name Of the Extension.
        /// </summary>
        public string Name {
            get { return "Metacafe"; }
        }

        /// <summary>
        /// Returns Name for the extension.
        /// </summary>
        /// <returns>String Name.</returns>
        public override string ToString() {
            return Name;
        }

        /// <summary>
        /// Description of that given extension.
        /// Must contain information about supported sites.
        /// </summary>
        public string Description {
            get { return "Metacafe is a video-sharing website that specializes in short-form video entertainment in the categories of movies, video games, sports, music and TV."; }
        }

        /// <summary>
        /// Some websites might have same extension, differentiate these extension
        /// from domains
        /// </summary>
        public string[] Domains {
            get { return new string[] { "metacafe.com", "www.metacafe.com" }; }
        }

        /// <summary>
        /// Extension Product Status
        /// Alpha - In Development and not stable.
        /// Dev   - Stable, but not completed.
        /// RC    - Testing And Completing Extension.
        /// Release - Releasable Version of Extension.
        /// </summary>
        public ExtensionStatus ExtensionStatus {
            get { return ExtensionStatus.ENABLED; }
        }

        /// <summary>
        /// 16px X 16px Bitmap.
        /// Represents ICO For that website.
        /// </summary>
        public Bitmap Favicon {
            get { return Resources.metacafe; }
        }

        /// <summary>
        /// Search Videos
        /// </summary>
        /// <param name="query">Query String</param>
        /// <param name="count">Total Result to list</param>
        /// <returns>IEnumerable VideoInfo</returns>
        public IEnumerable<VideoInfo> Search(String query, int count) {
            String page = "";

            String pattern = "(?s)(?<=Catalog1-Submitter).+?(?=\")";

            try {
                WebClient wc = new WebClient();
                page = wc.DownloadString(String.Format("http://www.metacafe.com/topics/{0}", Uri.EscapeDataString(query)));
            }
            catch (Exception) {
                throw;
            }

            // A page with no submitter markers yields nothing, not an error.
            if (Regex.IsMatch(page, pattern)) {

                var i = 0;

                foreach (Match match in Regex.Matches(page, pattern)) {

                    // Each capture is the text after "Catalog1-Submitter" up to the next quote,
                    // used as the watch path.
                    foreach (var video in this.getCafe(new Uri(String.Format("http://www.metacafe.com/watch/{0}", match.Value)))) {
                        yield return video;

                        // Counting happens per yielded video rather than per match, because one
                        // watch page can yield several results through the YouTube plug-in.
                        i = i + 1;

                        // A count of zero or less never equals i, so all matches are returned.
                        if (count == i) { yield break; }
                    }

                }
            }
        }

        /// <summary>
        /// Recived Video Info for given Url.
        /// </summary>
        /// <param name="url">Url to Process.</param>
        /// <returns>VideoInfo Enumarable: Extension interface used.</returns>
        public IEnumerable<VideoInfo> GetVideo(Uri url) {
            foreach (var video in this.getCafe(url)) { yield return video; }
        }

        /// <summary>
        /// Global: Main Source Fetch.
        /// </summary>
        /// <param name="url">URI</param>
        /// <returns>VideoInfo Enumarable</returns>
        private IEnumerable<VideoInfo> getCafe(Uri url) {

            String html;
            using (WebClient wc = new WebClient())
                html = wc.DownloadString(url);

            // Unescaping the whole page is needed because the flashvars value is percent-encoded;
            // the title and description are unescaped with it.
            var page = System.Uri.UnescapeDataString(html);

            String flashvarsPattern = "(?s)(?<=name=\"flashvars\" value=\").+?(?=/>)";
            String youtubePattern = "(?s)(?<=youtube.com/embed/).+?(?=\")";
            String titlePattern = "(?s)(?<=<title>).+?(?=</title>)";
            String descPattern = "(?s)(?<=description\" content=\").+?(?=\")";

            // Flashvars take precedence over an embedded YouTube player; a page with neither
            // yields no result.
            if (Regex.IsMatch(page, flashvarsPattern)) {
                // The raw flashvars text is handed on as the video link; GetVideo(VideoInfo) later
                // extracts the real MP4 link from it.
                yield return new VideoInfo(this, Regex.Match(page, titlePattern).Value, "", url,
                    Regex.Match(page, descPattern).Value, Regex.Match(page, flashvarsPattern).Value);
            }
            else if (Regex.IsMatch(page, youtubePattern)) {
                var youtube = new YouTube();

                foreach (VideoInfo video in youtube.GetVideo(new Uri(String.Format("https://www.youtube.com/watch?v={0}",
                    Regex.Match(page, youtubePattern).Value)))) {
                    yield return video;
                }
            }
        }
    }
}
