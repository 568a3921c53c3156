/*
 * Scrapes pages from one video site and exposes them as VideoInfo objects through the
 * IExtensionContract plugin interface. getBreak downloads a page and uses lookaround regexes to
 * pull the embed video URL, title and description out of meta tags. GetVideo(Uri) wraps getBreak
 * in a one-item sequence. Search downloads a results page, rebuilds a full video URL from each
 * link it finds and feeds it back through getBreak. GetVideo(VideoInfo) instead rewrites an
 * existing item's VideoUrl from a JSON object embedded in a script block.
 */
namespace SVD.Exensions
{
    #region

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Net;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Web;

    using Newtonsoft.Json;

    using SVD.Extensions;

    using SelriRex.Properties;

    #endregion

    /// <summary>
    /// The Export attribute lets MEF composition find this class as an IExtensionContract
    /// implementation.
    /// </summary>
    [Export(typeof(IExtensionContract))]
    public class Break : IExtensionContract
    {
        #region Properties

        public string Password { get; set; }

        public string UserName { get; set; }

        public bool IsAdult
        {
            get
            {
                return false;
            }
        }

        public bool PreferList { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Takes the text after "var embedVars = " up to the first closing script tag,
        /// URL-unescapes it and parses it as JSON. If the pattern is absent, vi is left unchanged,
        /// and any download or parse exception propagates.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                var sw = new WebClient();
                var pagesrc = sw.DownloadString(vi.VideoUrl);
                var regx = @"(?s)(?<=" + Regex.Escape("var embedVars = ") + ").+?(?=</script>)";
                if (Regex.IsMatch(pagesrc, regx))
                {
                    // The object is dynamic, so a missing videoUri member fails only at run time,
                    // with a binder exception.
                    dynamic embedVars = JsonConvert.DeserializeObject(Uri.UnescapeDataString(Regex.Match(pagesrc, regx).Value));
                    vi.VideoUrl = embedVars.videoUri.Value;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
        #region IExtensionContract Members

        /// <summary>
        /// Always reports ".mp4", whatever the page actually serves.
        /// </summary>
        public string Extension
        {
            get
            {
                return ".mp4";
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
                return "Break";
            }
        }

        public string Name
        {
            get
            {
                return "Break";
            }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public string Description
        {
            get
            {
                return "Watch funny videos and video clips at Break.com. Our editors find the best funny videos, clips and pictures for you to watch right now.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new[] { "break.com", "www.break.com" };
            }
        }

        public void GetFavicon()
        {
        }

        /// <summary>
        /// As an iterator, nothing is downloaded until enumeration starts, and the single item
        /// yielded is null when the page has no embed URL.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return this.getBreak(url);
        }


        public VideoInfo getBreak(Uri url)
        {
            string pagesrc;
            using (var sw = new WebClient())
                pagesrc = sw.DownloadString(url);
            // Each pattern reads a meta tag's content value lazily up to the first quote-bracket,
            // so name="embed_video_title" content="Cat Falls"> yields "Cat Falls".
            var regx = @"(?s)(?<=name=""embed_video_url"" content="").+?(?="">)";
            var vtitle = @"(?s)(?<=name=""embed_video_title"" content="").+?(?="">)";
            var desc = @"(?s)(?<=name=""description"" content="").+?(?="">)";
            // Only the embed URL decides success. A missing title or description gives an empty
            // Match.Value, which passes on as an empty string.
            if (Regex.IsMatch(pagesrc, regx))
            {
                return new VideoInfo(
                    this,
                    HttpUtility.HtmlDecode(Regex.Match(pagesrc, vtitle).Value),
                    string.Empty,
                    url,
                    HttpUtility.HtmlDecode(Regex.Match(pagesrc, desc).Value),
                    Regex.Match(pagesrc, regx).Value);
            }
            return null;
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            MatchCollection mc = null;
            try
            {
                string pagesrc;
                using (var sw = new WebClient())
                    pagesrc = sw.DownloadString(string.Format("http://www.break.com/findall/?q={0}", HttpUtility.UrlEncode(query)));
                var regx = @"(?s)(?<=" + Regex.Escape("<h1><a href=\"http://www.break.com/video") + ").+?(?=\")";

                if (Regex.IsMatch(pagesrc, regx))
                {
                    mc = Regex.Matches(pagesrc, regx);
                }
            }
            catch (Exception)
            {
                throw;
            }


            // mc stays null when nothing matched, which yields an empty sequence.
            if (mc != null)
            {
                // i counts items already yielded. With count 3 and five matches, three come back.
                // A count of zero or less never equals i, so every match is returned, and any item
                // may be null.
                var i = 0;
                foreach ( Match match in mc )
                {
                    yield return this.getBreak(new Uri(string.Format("http://www.break.com/video{0}", match.Value)));
                    i++;
                    if (count == i)
                    {
                        break;
                    }
                }
            }
        }

        public VideoQuality Quality { get; set; }

        public Bitmap Favicon
        {
            get
            {
                return Resources._break;
            }
        }

        #endregion
    }
}
