/*
 * Resolves GrindTV pages, which often only wrap a player hosted elsewhere. Get probes the
 * downloaded HTML in a fixed order: a YouTube id, then a Vimeo id, then an EpicTV iframe, then a
 * GrindTV /embed/ iframe. The first three hand off to the YouTube, Vimeo or EpicTV extension. The
 * last builds a VideoInfo whose video link is the embed page, and GetVideo(VideoInfo) can later
 * download that page and pick a media file from the JSON list it contains. Search scrapes the
 * site's search results and passes each hit through Get.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using SVD.Extensions;

using System;
using System.Threading.Tasks;

using System.Web;

using System.Xml.Linq;
using SVD;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelriRex.Properties;


namespace SVD.Exensions
{
    [Export(typeof(SVD.Extensions.IExtensionContract))]
    public class GrindTV : IExtensionContract
    {
        public bool PreferList { get; set; }
        /// <summary>
        /// Downloads the page at vi.VideoUrl and overwrites VideoUrl in place instead of returning
        /// a value, so it expects VideoUrl to hold a page containing a [{"..."}] JSON array.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                var web = new WebClient();
                var feed = web.DownloadString(vi.VideoUrl);

                // Captures the text between the first [{" and the next "}]; the delimiters fall
                // outside the match, so the next line adds them back to form a parseable array.
                // Any object in the array that has no file member, or malformed JSON, throws.
                var patt = @"(?s)(?<="+Regex.Escape("[{\"")+").+?(?="+Regex.Escape("\"}]")+")";
                dynamic items = JsonConvert.DeserializeObject("[{\"" + Regex.Match(feed, patt).Value + "\"}]");
                // The first entry's file becomes the link for every quality.
                vi.VideoUrl = items[0].file.Value;

                // For Quality2160P, Quality1080P, QualityHigh and QualityLow the second entry is
                // tried instead.
                if (Quality == VideoQuality.Quality2160P || Quality == VideoQuality.Quality1080P || Quality == VideoQuality.QualityHigh || Quality == VideoQuality.QualityLow)
                {
                    try
                    {
                        vi.VideoUrl = items[1].file.Value;
                    }
                    catch (Exception)
                    {

                        // A list with only one entry lands here, and the first entry's link set
                        // above is kept.
                        return;
                    }
                }

            }
            catch (Exception)
            {

                throw;
            }
        }


        public VideoQuality Quality { get; set; }
        public string Extension { get { return ".mp4"; } }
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
                return "GrindTV"; 
            }
        }
        public string Name
        {
            get
            {
                return "GrindTV";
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
                return "The worldwide leader in Adventure, Action Sports, Lifestyle, Travel. GrindTV - In Association with Yahoo! Sports.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[]{ "grindtv.com", "www.grindtv.com" };
            }
        }

        public string Password { get; set; }

        public string UserName { get; set; }

        public void GetFavicon()
        {
        }

        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        public VideoInfo Get(Uri url)
        {
            var web = new WebClient();
            var feed = web.DownloadString(url);



            // The id is the text after the a.videoLinkEmbed.videoYouTube- marker up to the next
            // quote.
            var patt = @"(?s)(?<=" + Regex.Escape("a.videoLinkEmbed.videoYouTube-") + ").+?(?=" + Regex.Escape("\"") + ")";
            if (Regex.IsMatch(feed, patt))
            {
                var yt = new YouTube();
                // A new YouTube instance builds a watch URL from the id and returns its first
                // result. If that sequence is empty, the loop falls through to return null.
                foreach (var item in yt.GetVideo(new Uri(String.Format("https://www.youtube.com/watch?v={0}", Regex.Match(feed,patt).Value))))
                {
                    return item;
                }
            }
            else
            {
                // Only tried when no YouTube marker exists; the text after the Vimeo marker is
                // appended to the vimeo.com root.
                patt = @"(?s)(?<=" + Regex.Escape("a.videoLinkEmbed.videoVimeo-") + ").+?(?=" + Regex.Escape("\"") + ")";
                if (Regex.IsMatch(feed, patt))
                {
                    var vimeo = new Vimeo();
                    foreach (var item in vimeo.GetVideo(new Uri(String.Format("https://vimeo.com/{0}", Regex.Match(feed, patt).Value))))
                    {
                        return item;
                    }
                }
                else
                {
                    // The path after the epictv.com root in an iframe src is reused to rebuild the
                    // full EpicTV URL.
                    patt = @"(?s)(?<=" + Regex.Escape("<iframe src=\"http://www.epictv.com/") + ").+?(?=" + Regex.Escape("\"") + ")";
                    if (Regex.IsMatch(feed, patt))
                    {
                        // This instance's Quality is not copied to the new EpicTV object, so that
                        // object chooses its link with its own Quality value.
                        var epicTV = new EpicTV();
                        foreach (var item in epicTV.GetVideo(new Uri(String.Format("http://www.epictv.com/{0}", Regex.Match(feed, patt).Value))))
                        {
                            return item;
                        }
                    }
                    else
                    {

                        // The text after a relative /embed/ iframe src is kept as an id and
                        // expanded to an absolute grindtv.com embed URL below.
                        patt = @"(?s)(?<=" + Regex.Escape("<iframe src=\"/embed/") + ").+?(?=" + Regex.Escape("\"") + ")";
                        var pattTitle = @"(?s)(?<=" + Regex.Escape("title\" content=\"") + ").+?(?=\")";
                        var pattDescription = @"(?s)(?<=description"" content="").+?(?="")";

                        if (Regex.IsMatch(feed, patt))
                        {
                            // The title and description come from meta tags on the GrindTV page
                            // itself, not the embed page, and are HTML-decoded.
                            return new VideoInfo(this, 
                                System.Web.HttpUtility.HtmlDecode( Regex.Match(feed,pattTitle).Value), ""
                                , url
                                , System.Web.HttpUtility.HtmlDecode( Regex.Match(feed, pattDescription).Value)
                                , String.Format("http://www.grindtv.com/embed/{0}",Regex.Match(feed, patt).Value))
                                ;
                        }
                    }

                }
            }

            
            // Reached when none of the four markers is present, or when a delegate extension
            // yields nothing.
            return null;

            
        }

        public bool IsAdult
        {
            get {
                return false;
            }
        }


        /// <summary>
        /// Iterator: nothing is downloaded until enumeration starts, and each result downloads
        /// another page through Get, which can yield null items.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
                var web = new WebClient();
                string feed = "";
                MatchCollection matches = null;
                try
                {
                    // The query is percent-escaped and placed as one path segment, for example
                    // "big wave" becomes /search/big%20wave/.
                    feed = web.DownloadString(String.Format("http://www.grindtv.com/search/{0}/", Uri.EscapeDataString(query)));

                    // Each hit is the href that directly follows a closing </p>, up to the next
                    // quote, and is expected to be a site-relative path.
                    var patt = @"(?s)(?<=" + Regex.Escape("</p><a href=\"") + ").+?(?=\")";
                    if (Regex.IsMatch(feed, patt))
                    {
                        matches = Regex.Matches(feed, patt);
                    }
                    
                }
                catch (Exception)
                {
                    throw;
                }

                // No matching href produces an empty sequence instead of an error.
                if (matches == null)
                {
                    yield break;
                }

                int i = 0;
                foreach (Match item in matches)
                {
                    yield return Get(new Uri(String.Format("http://www.grindtv.com{0}", item.Value)));
                    
                    i++;
                    // The check runs after the increment, so count 3 yields three items. A count
                    // of zero or less never equals i, so every match is yielded.
                    if (count == i)
                    {
                        yield break;
                    }
                }

        }

        public Bitmap Favicon
        {
            get { return Resources.grindtv; }
        }



    }
}
