/*
 * Provides Vimeo support as an extension exported through MEF (Managed Extensibility Framework).
 * Looking up a video by URL and searching both go through a VimeoClient API wrapper, which
 * produces VideoInfo entries built from the API's video id, title and description. The async
 * GetVideo overload then sets the entry's VideoUrl to a direct MP4 address. It gets that address
 * from the player's JSON config for vi.id, picking an h264 rendition according to Quality.
 */
using Newtonsoft.Json;
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Xml.XPath;
using Vimeo.API;

namespace SVD.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class Vimeo : IExtensionContract
    {
        /// <summary>
        /// One client is shared by both the URL lookup and the search, and it is created once for
        /// each extension instance.
        /// </summary>
        private VimeoClient _vimeoClient = new VimeoClient("YOUR_VIMEO_CONSUMER_KEY", "YOUR_VIMEO_CONSUMER_SECRET", "delete");

        public string Password { get; set; }

        public string UserName { get; set; }

        public bool IsAdult { get { return false; } }

        public VideoQuality Quality { get; set; }

        /// <summary>
        /// The body contains no await, so the config download blocks the caller and the returned
        /// task is already complete when the method returns.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            using (WebClient _WebClient = new WebClient())
            {
                string _VimeoVideoConfig = _WebClient.DownloadString(string.Format(@"http://player.vimeo.com/video/{0}/config", vi.id));
                // The config is parsed as dynamic JSON, and the null checks below depend on a
                // missing rendition reading as null.
                dynamic _vimeoVideoData = JsonConvert.DeserializeObject(_VimeoVideoConfig);
                // Quality tiers map onto the player config's h264 entries: 1080P, 720P, 2160P
                // and QualityHigh ask for "hd"; 360P, Unknown, 520P and QualityMedium ask for
                // "mobile"; any other value asks for "sd".
                if (Quality == VideoQuality.Quality1080P || Quality == VideoQuality.Quality720P || Quality == VideoQuality.Quality2160P || Quality == VideoQuality.QualityHigh)
                {
                    if (_vimeoVideoData.request.files.h264.hd != null)
                    {
                        vi.VideoUrl = _vimeoVideoData.request.files.h264.hd.url.Value;
                    }
                    else
                    {
                        GetDefaultVideoQ(vi, _vimeoVideoData);
                    }
                }
                else if (Quality == VideoQuality.Quality360P || Quality == VideoQuality.Unknown || Quality == VideoQuality.Quality520P || Quality == VideoQuality.QualityMedium)
                {
                    if (_vimeoVideoData.request.files.h264.mobile != null)
                    {
                        vi.VideoUrl = _vimeoVideoData.request.files.h264.mobile.url.Value;
                    }
                    else
                    {
                        GetDefaultVideoQ(vi, _vimeoVideoData);
                    }
                }
                else
                {
                    if (_vimeoVideoData.request.files.h264.sd != null)
                    {
                        vi.VideoUrl = _vimeoVideoData.request.files.h264.sd.url.Value;
                    }
                    else
                    {
                        GetDefaultVideoQ(vi, _vimeoVideoData);
                    }
                }
            }
        }

        /// <summary>
        /// Used when the requested rendition is absent; it tries hd, then sd, then mobile. For
        /// example, with Quality360P and no mobile entry, hd is used if present, otherwise sd.
        /// Mobile is read without any check, so the config must contain at least one of the three.
        /// </summary>
        private static void GetDefaultVideoQ(VideoInfo vi, dynamic vimeos)
        {
            if (vimeos.request.files.h264.hd != null)
            {
                vi.VideoUrl = vimeos.request.files.h264.hd.url.Value;
            }
            else if (vimeos.request.files.h264.sd != null)
            {
                vi.VideoUrl = vimeos.request.files.h264.sd.url.Value;
            }
            else
            {
                vi.VideoUrl = vimeos.request.files.h264.mobile.url.Value;
            }
        }

        public bool PreferList { get; set; }

        public string Extension { get { return ".mp4"; } }

        public string UID { get { return "Vimeo"; } }

        public string Name { get { return "Vimeo"; } }

        public override string ToString()
        {
            return Name;
        }

        public string Description { get { return "Vimeo is a video-sharing website in which users can upload, share and view videos."; } }

        /// <summary>
        /// A new array is allocated on every read, so callers may change the array they receive.
        /// </summary>
        public string[] Domains { get { return new string[] { "vimeo.com", "www.vimeo.com" }; } }

        public void GetFavicon()
        {
        }

        /// <summary>
        /// This is an iterator, so the id parsing and API call run only when the result is first
        /// enumerated, and any exception rethrown here appears at that point. It yields exactly one
        /// entry, using the first URL the API returns for the video.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            Video video = null;
            string videoID = "";
            try
            {
                videoID = AdvancedAPI.GetVimeoVideoIdFromURL(url.OriginalString);
                video = _vimeoClient.vimeo_videos_getInfo(videoID);
            }
            catch (Exception)
            {
                throw;
            }
            yield return new VideoInfo(this, video.title, video.id, new Uri(video.urls[0].Value), video.description, "");
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            Videos found;

            try
            {
                // This requests page 1 with count as the page size, sorted by relevance, so count
                // limits how many results can be yielded.
                found = _vimeoClient.vimeo_videos_search(true, 1, count, query, VimeoClient.VideosSortMethod.relevant, "");
            }
            catch (Exception)
            {
                throw;
            }

            if (found != null)
            {
                foreach (Video v in found)
                {
                    // The page URL is built from the video id rather than taken from the API
                    // response.
                    yield return new VideoInfo(this, v.title, v.id, new Uri(string.Format(@"https://vimeo.com/{0}", v.id)), v.description, "");
                }
            }
        }

        public ExtensionStatus ExtensionStatus { get { return ExtensionStatus.ENABLED; } }

        public Bitmap Favicon { get { return SelriRex.Properties.Resources.vimeo; } }
    }
}
