namespace SelriRex
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Web;
    using SVD.Extensions;

    public class YouTubeUri
    {
        public Uri Uri { get; set; }
    }

    /// <summary>
    /// Finds the address of a YouTube video's stream from the video's info, a form-encoded reply
    /// whose url_encoded_fmt_stream_map lists the streams as form-encoded "quality=...&amp;url=..."
    /// entries separated by commas.
    /// </summary>
    public static class YouTubeGetter
    {
        /// <summary>
        /// The stream of the highest quality not above the one asked. Throws when the video has
        /// none. The user name and password are not sent.
        /// </summary>
        public static async Task<YouTubeUri> GetVideoUriAsync(string id, VideoQuality quality, string userName = null, string password = null)
        {
            using (WebClient client = new WebClient())
            {
                var info = HttpUtility.ParseQueryString(await client.DownloadStringTaskAsync("https://www.youtube.com/get_video_info?video_id=" + Uri.EscapeDataString(id)));
                if (info["status"] != "ok")
                    throw new InvalidOperationException("YouTube gives no streams of " + id + ": " + info["reason"]);
                var stream = info["url_encoded_fmt_stream_map"].Split(',')
                    .Select(entry => HttpUtility.ParseQueryString(entry))
                    .Select(entry => new { Quality = (VideoQuality)Enum.Parse(typeof(VideoQuality), entry["quality"]), Url = entry["url"] })
                    .Where(entry => entry.Quality <= quality)
                    .OrderByDescending(entry => entry.Quality)
                    .FirstOrDefault();
                if (stream == null)
                    throw new InvalidOperationException("YouTube has no stream of " + id + " at " + quality + " or below");
                return new YouTubeUri { Uri = new Uri(stream.Url) };
            }
        }
    }
}
