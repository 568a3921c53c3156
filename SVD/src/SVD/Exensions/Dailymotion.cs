/*
 * Resolves Dailymotion page, playlist and search requests into VideoInfo objects, and later turns
 * a chosen VideoInfo into a direct stream address. GetVideo(Uri) and Search both build a list of
 * video page URLs, either from the public API or from the URL itself, and pass it to getMotions.
 * getMotions downloads each page, parses its embedded JSON and yields one VideoInfo per page.
 * GetVideo(VideoInfo) then downloads vi.VideoUrl, reads the stream table there and overwrites
 * vi.VideoUrl with a stream picked by the Quality property, so Quality should be set before that
 * call.
 */
using Newtonsoft.Json;
using SVD.Extensions;
using SelriRex.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace SVD.Exensions
{
    /// <summary>
    /// The MEF Export attribute lets a composition container discover this class as an
    /// IExtensionContract.
    /// </summary>
    [Export(typeof (IExtensionContract))]
    public class Dailymotion : IExtensionContract
    {
        public string Password { get; set; }
        public string UserName { get; set; }
        public bool IsAdult { get { return false; } }
        public bool PreferList { get; set; }
        /// <summary>
        /// Nothing inside is awaited, so the download and parsing finish before the returned task
        /// completes. If the page lacks the info block, or every stream key is null, vi.VideoUrl
        /// keeps the page address it came in with.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                WebClient wc = new WebClient();
                string html = wc.DownloadString(vi.VideoUrl);
                // The match starts right after "var info = " and ends lazily at the first comma
                // followed by a newline, so the JSON object must close on ",\n". (?s) lets the
                // match cross line breaks.
                string pattern = @"(?s)(?<=var info = ).+?(?=,\n)";
                if (Regex.IsMatch(html, pattern))
                {
                    // The matched text is percent-unescaped before parsing. Each stream key is
                    // then read through dynamic JSON access, and its .Value is compared with null.
                    dynamic motions = JsonConvert.DeserializeObject(Uri.UnescapeDataString(Regex.Match(html, pattern).Value));
                    // Each quality band first tries its matching stream. If that stream is null it
                    // falls back to the highest stream available, not the next lower one. For
                    // example, Quality480P with no stream_h264_url may get hd1080 if present.
                    if ((Quality == VideoQuality.Quality1080P) || (Quality == VideoQuality.Quality2160P) || (Quality == VideoQuality.Quality2160P))
                    {
                        // Both the 1080P and 2160P settings map to the hd1080 stream, because no
                        // higher key is read.
                        if ((motions.stream_h264_hd1080_url.Value != null))
                        {
                            vi.VideoUrl = motions.stream_h264_hd1080_url.Value;
                        }
                        else
                        {
                            GetDefaultVideoQ(vi, motions);
                        }
                    }
                    else
                    {
                        // The 720P and QualityHigh settings share the hd stream.
                        if ((Quality == VideoQuality.Quality720P) || (Quality == VideoQuality.QualityHigh))
                        {
                            if ((motions.stream_h264_hd_url.Value != null))
                            {
                                vi.VideoUrl = motions.stream_h264_hd_url.Value;
                            }
                            else
                            {
                                GetDefaultVideoQ(vi, motions);
                            }
                        }
                        else
                        {
                            // The 520P setting maps to the hq stream.
                            if ((Quality == VideoQuality.Quality520P))
                            {
                                if ((motions.stream_h264_hq_url.Value != null))
                                {
                                    vi.VideoUrl = motions.stream_h264_hq_url.Value;
                                }
                                else
                                {

                                    GetDefaultVideoQ(vi, motions);
                                }
                            }
                            else
                            {
                                // The 480P and 360P settings share the plain h264 stream.
                                if ((Quality == VideoQuality.Quality480P) || (Quality == VideoQuality.Quality360P))
                                {
                                    if ((motions.stream_h264_url.Value != null))
                                    {
                                        vi.VideoUrl = motions.stream_h264_url.Value;
                                    }
                                    else
                                    {
                                        GetDefaultVideoQ(vi, motions);
                                    }
                                }
                                else
                                {
                                    // Any Quality value not matched above, including the default
                                    // enum value, asks for the ld stream.
                                    if (((motions.stream_h264_ld_url.Value != null)))
                                    {
                                        vi.VideoUrl = motions.stream_h264_ld_url.Value;
                                    }
                                    else
                                    {
                                        GetDefaultVideoQ(vi, motions);
                                    }
                                }

                            }

                        }

                    }

                }

            }
            catch (Exception ex)
            {
                // A bare throw rethrows the exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Takes the first non-null key in the order hd1080, hd, hq, hls, h264, ld, so an HLS
        /// address wins over the plain and ld MP4 streams. If all keys are null, vi is left
        /// unchanged.
        /// </summary>
        private static void GetDefaultVideoQ(VideoInfo vi, dynamic motions)
        {
            if ((motions.stream_h264_hd1080_url.Value != null))
            {
                vi.VideoUrl = motions.stream_h264_hd1080_url.Value;
            }
            else
            {
                if ((motions.stream_h264_hd_url.Value != null))
                {
                    vi.VideoUrl = motions.stream_h264_hd_url.Value;
                }
                else
                {
                    if ((motions.stream_h264_hq_url.Value != null))
                    {
                        vi.VideoUrl = motions.stream_h264_hq_url.Value;
                    }
                    else
                    {
                        if ((motions.stream_hls_url.Value != null))
                        {
                            vi.VideoUrl = motions.stream_hls_url.Value;
                        }
                        else
                        {
                            if ((motions.stream_h264_url.Value != null))
                            {
                                vi.VideoUrl = motions.stream_h264_url.Value;
                            }
                            else
                            {
                                if ((motions.stream_h264_ld_url.Value != null))
                                {
                                    vi.VideoUrl = motions.stream_h264_ld_url.Value;
                                }
                            }
                        }

                    }

                }

            }

        }

        /// <summary>
        /// The extension is fixed at .mp4, even when an HLS address was chosen.
        /// </summary>
        public string Extension { get { return ".mp4"; } }
        public ExtensionStatus ExtensionStatus { get { return ExtensionStatus.ENABLED; } }

        /// <summary>
        /// UID and Name return the same string, and ToString shows that name.
        /// </summary>
        public string UID { get { return "Dailymotion"; } }

        public string Name { get { return "Dailymotion"; } }
        public override string ToString() { return Name; }
        public string Description
        {
            get
            {
                return
                    ("Dailymotion is a video-sharing website on which users can upload, watch and share videos. It is one of" +
                        " the biggest video platforms in the world, offering a mix of content from users, independent creators" +
                        " and premium partners.");
            }
        }

        /// <summary>
        /// The hosts this extension claims, with and without www, include the short-link domain.
        /// </summary>
        public string[] Domains { get { return (new[]{"dailymotion.com", "dai.ly", "www.dai.ly", "www.dailymotion.com"}); } }
        public void GetFavicon()
        {
        }
        public VideoQuality Quality { get; set; }
        /// <summary>
        /// This is an iterator, so nothing here runs until enumeration starts, and errors from the
        /// playlist request surface then. The playlist id is the text between "playlist/" and the
        /// first underscore. For example, .../playlist/x5abc_my-list gives x5abc.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(System.Uri url)
        {
            List<string> motionUlrs = new List<string>();
            try
            {
                string pattern3 = @"(?s)(?<=playlist/).+?(?=_)";
                if (Regex.IsMatch(url.OriginalString, pattern3))
                {
                    string apiUrl =
                        String.Format("https://api.dailymotion.com/playlist/{0}/videos",
                            Regex.Match(url.OriginalString, pattern3).Value);
                    // Fills the list with one page URL for each video returned by the playlist
                    // endpoint.
                    getMotionsFromAPI(new Uri(apiUrl), motionUlrs);
                }
                else
                {
                    motionUlrs.Add(url.OriginalString);
                }
            }
            catch (Exception)
            {
                
                throw;
            }
            // Pages are downloaded one at a time as the caller pulls each item.
            foreach (VideoInfo vi in getMotions(motionUlrs))
            {
                yield return vi;
            }
        }

        private static void getMotionsFromAPI(Uri url, List<string> motionUlrs )
        {
            WebClient wc = new WebClient();
            string ret = wc.DownloadString(url);
            dynamic pl = JsonConvert.DeserializeObject(ret);
            foreach (dynamic motion in pl.list)
            {
                motionUlrs.Add(string.Format("http://www.dailymotion.com/video/{0}", motion.id));
            }
        }

        /// <summary>
        /// Uses a fresh WebClient for each URL. A page whose HTML lacks the sequence block is
        /// skipped silently, so fewer items than URLs may be yielded.
        /// </summary>
        private IEnumerable<VideoInfo> getMotions(List<string> motionUlrs)
        {
            foreach (string url in motionUlrs)
            {
                WebClient wc = new WebClient();
                string html = wc.DownloadString(url);
                // Captures everything after "sequence=" up to the closing "/></object>' text of
                // the embed markup, across line breaks.
                string pattern = "(?s)(?<=sequence=).+?(?=\"/></object>')";
                if (Regex.IsMatch(html, pattern))
                {
                    dynamic sequence = JsonConvert.DeserializeObject(Uri.UnescapeDataString(Regex.Match(html, pattern).Value));
                    // UnescapeDataString decodes percent escapes but leaves '+' as-is. The replace
                    // below turns the form-style '+' into spaces, so "My+clip%21" becomes "My
                    // clip!".
                    String title =
                        Uri.UnescapeDataString(sequence.config.metadata.title.Value);
                    title = title.Replace("+", " ");
                    dynamic config = sequence.config;
                    yield return new VideoInfo(this, title, config.media_id.Value,
                        new Uri(url)
                        , title,
                        String.Format("http://www.dailymotion.com/embed/video/{0}", config.media_id.Value));
                }

            }
        }

        /// <summary>
        /// Also deferred until enumeration. UrlEncode turns spaces into '+' and '&amp;' into %26,
        /// so "cats &amp; dogs" with count 5 becomes search=cats+%26+dogs&amp;limit=5.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            List<string> motionUlrs = new List<string>();
            try
            {
                string url =
                    string.Format("https://api.dailymotion.com/videos?search={0}&limit={1}",
                        HttpUtility.UrlEncode(query), count);
                getMotionsFromAPI(new Uri(url), motionUlrs);

            }
            catch (Exception)
            {

                throw;
            }
            foreach (VideoInfo vi in getMotions(motionUlrs))
            {
                yield return vi;
            }
        }
        public Bitmap Favicon
        {
            // The icon is read from the compiled resources rather than fetched from the site.
            get { return (Resources.dailymotion); }
        }
    }
}
