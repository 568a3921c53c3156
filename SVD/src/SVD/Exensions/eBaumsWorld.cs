/*
 * Turns eBaumsWorld video pages and search results into VideoInfo objects for an extension host
 * that finds this class through its MEF export. Get downloads a page, pulls the title, description
 * and player id out with regexes, and stores a player URL as the video URL. GetVideo(VideoInfo)
 * then downloads that player document as XML and swaps in its file value. Search extracts video
 * links from a results page and calls Get on each, so every result costs one more download.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using SVD.Extensions;

namespace SVD.Exensions
{
    [System.ComponentModel.Composition.Export(typeof(IExtensionContract))]
    public class eBaumsWorld : IExtensionContract
    {
        public bool PreferList { get; set; }

        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                var req = new WebClient();
                req.Headers.Add("user-agent", "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/39.0.2171.65 Safari/537.36");
                // The URL here is the player URL built by Get, and the response must parse as XML
                // with a file element.
                var player = req.DownloadString(vi.VideoUrl);
                dynamic xml = SelriRex.DynamicXml.Parse(player);
                // This overwrites the player URL, so it must run after Get and only once per
                // VideoInfo. A second call would download the resolved file URL instead of the
                // player document.
                vi.VideoUrl = xml.file; 
            }
            catch (Exception)
            {
               
                // A bare throw keeps the original stack trace, and any download or parse error
                // reaches the caller.
                throw;
            }
        }

        public VideoQuality Quality { get; set; }
        public string Extension
        {
            get { return ".mp4"; }
        }
        public ExtensionStatus ExtensionStatus { get { return ExtensionStatus.ENABLED; } }
        public string UID
        {
            get { return "eBaumsWorld"; }
        }
        public string Name
        {
            get { return "eBaumsWorld"; }
        }

        public override string ToString()
        {
            return Name;
        }
        public string Description { get { return "The Newest Funny Videos, Funny Pictures, Flash Games, Jokes."; } }
        public string[] Domains
        {
            get
            {
                return new[] { "ebaumsworld.com", "www.ebaumsworld.com" };   
            }
        }
        public string Password { get; set; }
        public string UserName { get; set; }

        public bool IsAdult
        {
            get { return false; }
        }

        public void GetFavicon()
        {

        }


        /// <summary>
        /// Yields exactly one item, which is null when Get finds no player id.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
            yield break;
        }
        public VideoInfo Get(Uri url)
        {
            var req = new WebClient();
           
            req.Headers.Add("user-agent", "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/39.0.2171.65 Safari/537.36");
            var htmlCode = req.DownloadString(url);
            // The lazy match takes text after 'id0' : ' up to the next single quote; for 'id0' :
            // '12345' it gives 12345. (?s) lets the dot cross newlines.
            string regex1 = "(?s)(?<='id0' : ').+?(?=')";
            // A missing meta tag gives an empty Value rather than an exception, so title and
            // description fall back to empty strings.
            string regex2 = "(?s)(?<=title\" content=\").+?(?=\")";
            string regex3 = "(?s)(?<=description\" content=\").+?(?=\")";
            // Only the player id decides success; without it the page yields null.
            if (System.Text.RegularExpressions.Regex.IsMatch(htmlCode, regex1))
                return new VideoInfo(this, HttpUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(htmlCode, regex2).Value), "", url, HttpUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(htmlCode, regex3).Value), string.Format("http://www.ebaumsworld.com/video/player/{0}", System.Text.RegularExpressions.Regex.Match(htmlCode, regex1).Value));
            return null;
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
                try
                {
                    var req = new WebClient();
                    req.Headers.Add("user-agent", "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/39.0.2171.65 Safari/537.36");
                    var html = req.DownloadString(string.Format("http://www.ebaumsworld.com/search/{0}/video", Uri.EscapeDataString(query)));
                    // Keeps only the text from the first "mediaListColumn" onward, so links above
                    // the result list are not matched. A page without the marker has no results.
                    if (html.IndexOf("mediaListColumn") < 0)
                        yield break;
                    html = html.Substring(html.IndexOf("mediaListColumn"),html.Length-html.IndexOf("mediaListColumn"));               

                    // Captures the path after <a href="/video/ up to the closing quote. Duplicate
                    // links are not removed, so one video can be fetched twice.
                    string regex = "(?s)(?<=" + System.Text.RegularExpressions.Regex.Escape("<a href=\"/video/") + ").+?(?=\")";
                   
                    System.Text.RegularExpressions.MatchCollection res = null;
                    if (System.Text.RegularExpressions.Regex.IsMatch(html, regex))
                        res = System.Text.RegularExpressions.Regex.Matches(html, regex);
                    if (res != null)
                    {
                        // With count 3, the loop stops after three Get calls. A count of zero or
                        // less never equals i after the increment, so every match is returned.
                        int i = 0;
                        foreach (System.Text.RegularExpressions.Match m in res)
                        {
                            // Get can return null here, and that null is yielded as a result.
                            yield return Get(new Uri(string.Format("http://www.ebaumsworld.com/video/{0}",m.Value)));
                            i++;
                            if (count == i)
                                yield break;
                        }
                    }
                    yield break;
                }
                finally
                {

                }    
        }
        public Bitmap Favicon { get { return SelriRex.Properties.Resources.ebaumsworld; } }
    }
}
