/*
 * Exported through MEF as an IExtensionContract, this class turns YouTube page URLs and search
 * queries into VideoInfo entries by downloading HTML and pulling values out with regular
 * expressions. Search and the playlist branch of GetVideo(Uri) both reduce their input to bare
 * video ids and feed each one back into GetVideo(Uri) as a watch URL. The entries it yields carry
 * title, id, source URL and description. A later call to GetVideo(VideoInfo) fills in the stream
 * URL, using the Quality property. PreferList changes which URL form GetVideo(Uri) checks first.
 */
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Syndication;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SVD.Extensions
{
    [Export(typeof(IExtensionContract))]
    public class YouTube : IExtensionContract
    {
        private const string vidRegExp = @"(?<=v=)[a-zA-Z0-9-]+(?=&)|(?<=v\/)[^&\n]+|(?<=v=)[^&\n]+|(?<=youtu.be/)[^&\n]+";
        /// <summary>
        /// A URL containing "list=" followed by at least one character other than "&amp;" or a
        /// newline matches through the third alternative.
        /// </summary>
        private const string listRegExp = @"#(?<=list=)[a-zA-Z0-9-]+(?=&)|(?<=list\/)[^&\n]+|(?<=list=)[^&\n]+|(?<=youtu.be/)[^&\n]+#";
        public bool IsAdult { get { return false; } }

        public string UID
        {
            get
            {
                return @"YouTube";
            }
        }

        public SVD.Extensions.ExtensionStatus ExtensionStatus
        {
            get { return SVD.Extensions.ExtensionStatus.Working; }
        }

        public string Name
        {
            get { return @"YouTube"; }
        }

        public string Description
        {
            get { return @"YouTube is a video-sharing website headquartered in San Bruno, California. The service was created by three former PayPal employees in February 2005 and has been owned by Google since late 2006."; }
        }

        public string[] Domains
        {
            get
            {
                return new string[] { @"youtube.com", @"www.youtube.com" };
            }
        }

        public void GetFavicon() { }


        /// <summary>
        /// The method is an iterator, so no request is made until enumeration starts. Each id found
        /// then costs a second download inside GetVideo(Uri).
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            /* Search YouTube */
            var url = string.Format("https://www.youtube.com/results?search_query={0}&lclk=video&filters=video", HttpUtility.UrlEncode(query));
            MatchCollection mc = null;
            try
            {
                var wc = new WebClient();
                var sourcecode = wc.DownloadString(url);
                // The pattern captures the text between `tile" data-context-item-id="` and the
                // next quote. (?s) lets the lazy .+? cross newlines.
                var strRegex = @"(?s)(?<=" + Regex.Escape(@"tile"" data-context-item-id=""") + @").+?(?=" + Regex.Escape(@"""") + @")";
                // If nothing matches, mc stays null and the search yields nothing.
                if (Regex.IsMatch(sourcecode, strRegex))
                    mc = Regex.Matches(sourcecode, strRegex);
            }
            catch (Exception)
            {
                throw;
            }

            if (mc != null)
            {
                int c = 0;
                foreach (Match m in mc)
                {
                    foreach (var item in GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}", m.Value))))
                        yield return item;
                    c++;
                    // c is compared only after it is incremented, so a count of 0 or less never
                    // matches and every id found is yielded. With count 3, the loop stops after
                    // the third id.
                    if (count == c)
                        break;
                }
            }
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

        /// <summary>
        /// The configured Quality is tried first and any failure there is ignored. If no URI comes
        /// back, Highest is requested, and an exception from that second attempt reaches the
        /// caller.
        /// </summary>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                YouTubeUri ytUri = null;
                try
                {
                    ytUri = await YouTubeGetter.GetVideoUriAsync(vi.id, Quality);
                }
                catch (Exception)
                {
                    /* Ignore */
                }
                if (ytUri == null)
                    ytUri = await YouTubeGetter.GetVideoUriAsync(vi.id, VideoQuality.Highest);
                vi.VideoUrl = ytUri.Uri.OriginalString;
            }
            catch (Exception ex)
            {
                ex.ToString();
                throw;
            }
        }

        public string Extension
        {
            get { return @".mp4"; }
        }

        /// <summary>
        /// With "watch?v=abc&amp;list=PL1", PreferList false gives the single video "abc", and
        /// PreferList true takes the playlist branch instead.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            bool list = false;
            if (PreferList)
            {
                list = Regex.IsMatch(url.OriginalString, listRegExp);
            }

            if (!list && Regex.IsMatch(url.OriginalString, vidRegExp))
            {

                // If the page has no meta title, the entry is built with an empty title and
                // description.
                var ytTitle = "";
                var ytVidId = "";
                var ytDesc = "";
                try
                {
                    var client = new WebClient();
                    client.Encoding = System.Text.Encoding.UTF8;
                    client.Headers.Add("User-Agent", "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-GB; rv:1.9.2.12) Gecko/20101026 Firefox/3.6.12");
                    client.Headers.Add("Accept", "*/*");
                    client.Headers.Add("Accept-Language", "en-gb,en;q=0.5");
                    client.Headers.Add("Accept-Charset", "ISO-8859-1,utf-8;q=0.7,*;q=0.7");
                    ytVidId = Regex.Match(url.OriginalString, vidRegExp).Value;


                    // The page is fetched again through a canonical watch URL built from the id,
                    // whatever form the input URL had, for example a youtu.be link.
                    string yt1080Link = "https://www.youtube.com/watch?v=" + ytVidId;
                    string sourcecode = client.DownloadString(yt1080Link);
                    
                    var strRegex = @"(?s)(?<=" + Regex.Escape(@"<meta name=""title"" content=""") + @").+?(?=" + Regex.Escape(@"""") + @")";
                    if (Regex.IsMatch(sourcecode, strRegex))
                    {
                        // The meta title is HTML-decoded, for example "&amp;" becomes "&". It
                        // serves as both title and description.
                        ytDesc = ytTitle = HttpUtility.HtmlDecode(Regex.Match(sourcecode, strRegex).Value);
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // Only metadata is set here. The stream URL is added separately by
                // GetVideo(VideoInfo).
                yield return new VideoInfo(this, ytTitle, ytVidId, url, ytDesc);
            }
            else if (Regex.IsMatch(url.OriginalString, listRegExp))
            {
                MatchCollection mc = null;
                var wc = new WebClient();
                // The playlist page is downloaded from the URL as given, without the browser
                // headers used for single videos.
                var sourcecode = wc.DownloadString(url.OriginalString);
                var strRegex = @"(?s)(?<=" + Regex.Escape(@"data-video-id=""") + @").+?(?=" + Regex.Escape(@"""") + @")";
                if (Regex.IsMatch(sourcecode, strRegex))
                    mc = Regex.Matches(sourcecode, strRegex);

                if (mc != null)
                {
                    foreach (Match m in mc)
                    {
                        // The recursive call receives a watch URL with no list marker, so it takes
                        // the single-video branch. An id that appears twice on the page is yielded
                        // twice.
                        foreach (var item in GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}", m.Value))))
                            yield return item;
                    }
                }
            }
            else
            {
                // Reached when neither the video pattern nor the list pattern matches the URL.
                throw new SystemException(this.Name + " cant parse URL: " + url.OriginalString);
            }
        }


        public bool PreferList { get; set; }
        /// <summary>
        /// This is the first choice for GetVideo(VideoInfo), which falls back to Highest.
        /// </summary>
        public VideoQuality Quality { get; set; }

        /// <summary>
        /// The feed at the given address is read with SyndicationFeed. For each item, the
        /// description comes from the media RSS "group" element extension and the id comes from the
        /// item's first link.
        /// </summary>
        IEnumerable<VideoInfo> ParseGDataFeed(string gdataLink)
        {
            SyndicationFeed meta = null;
            try
            {
                using (XmlReader reader = XmlReader.Create(gdataLink))
                {
                    meta = SyndicationFeed.Load(reader);
                }
            }
            catch (Exception)
            {
                throw;
            }

            // Declared outside the loop; the description is emptied for each item.
            var vidId = "";
            var title = "";
            var desc = "";
            foreach (SyndicationItem item in meta.Items)
            {
                desc = "";
                try
                {
                    var ee = item.ElementExtensions.FirstOrDefault(ee2 => ee2.OuterName == @"group");
                    if (ee != null)
                    {
                        var content = ee.GetObject<XElement>();
                        XPathNavigator nav = new XPathDocument(ee.GetReader()).CreateNavigator();
                        XmlNamespaceManager mrss = new XmlNamespaceManager(nav.NameTable);
                        mrss.AddNamespace("media", "http://search.yahoo.com/mrss/");
                        var descNavigator = nav.Select("//media:description", mrss);
                        // If several media:description nodes exist, the last one wins.
                        foreach (XPathNavigator xItem in descNavigator)
                        {
                            desc = xItem.Value;
                        }
                    }
                    // This throws when an item has no links. When the first link does not match
                    // vidRegExp, the id is an empty string.
                    vidId = Regex.Match(item.Links[0].Uri.OriginalString, vidRegExp).Value;
                }
                catch (Exception)
                {
                    throw;
                }


                // The item's own title and first link are used as they are.
                yield return new VideoInfo(this, item.Title.Text, vidId, item.Links[0].Uri, desc);
            }
        }


        public override string ToString()
        {
            return this.Name;
        }


        public Bitmap Favicon
        {
            get { return SelriRex.Properties.Resources.youtube; }
        }
    }
}
