/*
 * Turns pages of the sites in Domains into VideoInfo objects: it downloads the page HTML with
 * WebClient and pulls out values with lookaround regular expressions. Get reads a video page's
 * title, description and id, and GetVideo(Uri) wraps that one result. Search fetches a results
 * page and calls Get for each listed video, so every hit costs another download. The async
 * GetVideo(VideoInfo) is a separate step that replaces vi.VideoUrl with the FLVPath value found on
 * the page at that address.
 */
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Net;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Resources;
using System.Web;

namespace SVD.Exensions
{
    [Export (typeof(IExtensionContract))]
    public class ClipMoon : IExtensionContract
    {
        public bool PreferList { get; set; }
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                WebClient DC = new WebClient();

                // The method has no await and runs synchronously, so a failed download faults the
                // returned Task instead of throwing at the call.
                String content = DC.DownloadString(vi.VideoUrl);

                // The lookbehind and lookahead keep the markers out of Value, (?s) lets the dot
                // cross line breaks, and the lazy .+? stops at the first quote, so FLVPath"
                // Value="a/b.flv" gives a/b.flv.
                String urlpattern = "(?s)(?<=" + Regex.Escape("FLVPath\" Value=\"") + ").+?(?=" + Regex.Escape("\"") + ")";

                // With no match, VideoUrl keeps the address it already had.
                if (Regex.IsMatch(content, urlpattern))
                {
                    vi.VideoUrl = Regex.Match(content, urlpattern).Value;
                }
            }
            catch (Exception E)
            {
                throw;
            }
        }
        public VideoQuality Quality { get; set; }
        public string Extension { 
            get 
            {
                return ".flv";
            }
        }
        public ExtensionStatus ExtensionStatus
        {
            get 
            {
                return ExtensionStatus.ENABLED;
            }
        }
        public string UID { 
            get 
            {
                return "ClipMoon";
            }
        }
        public string Name 
        { 
            get 
            {
                return "ClipMoon";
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
                return "Your online video sharing community portal. Watch, upload and share videos. Get unlimited video hosting space. It is easy, funny and free.";
            }
        }
        public string[] Domains 
        { 
            get 
            {
                return new string[2] { "clipmoon.com",  "www.clipmoon.com" };
            }
        }
        public void GetFavicon()
        {
        }
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {


           // Yields exactly one element, and that element is null when Get finds no video link.
           yield return Get(url);
           


        }
        public VideoInfo Get(Uri url)
        {
            

            WebClient DC = new WebClient();

            String content = DC.DownloadString(url);
           

            
           

            // Takes the path segment between the videos/ prefix and the next slash, so
            // .../videos/123/name gives 123; only the first such link on the page counts.
            String urlpattern2 = "(?s)(?<=" + Regex.Escape("http://www.clipmoon.com/videos/") + ").+?(?=" + Regex.Escape("/") + ")";

            
            // A missing title or description gives an empty string, because a failed Match has an
            // empty Value.
            String Titleurlpattern = "(?s)(?<=" + Regex.Escape("Title\" CONTENT=\"") + ").+?(?=\")";

            String Descurlpattern = "(?s)(?<=Description\" CONTENT=\").+?(?=\")";

            if (Regex.IsMatch(content, urlpattern2))
            {
                // Both texts are HTML-decoded, and the id becomes the viewkey of the player
                // address passed as the last argument.
                return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(content, Titleurlpattern).Value), "", url, HttpUtility.HtmlDecode(Regex.Match(content, Descurlpattern).Value),string.Format("http://www.clipmoon.com/flvplayer.php?viewkey={0}",Regex.Match(content, urlpattern2).Value));
            }
            else
            {
                return null;
            }

          



        }

        public string Password { get; set; }

        public string UserName { get; set; }

        public bool IsAdult
        {
            get { return false; }
        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            WebClient DC = new WebClient();

            // Because Search is an iterator, even this results page is fetched only when
            // enumeration begins.
            String content = DC.DownloadString(string.Format("http://www.clipmoon.com/search_result2.php?search_id={0}&search_typ=search_videos&x=0&y=0", HttpUtility.UrlEncode(query)));

            String urlpattern2 = "(?s)(?<=" + Regex.Escape("<TD><A href=\"http://www.clipmoon.com/videos/") + ").+?(?=\")";
            
            if (Regex.IsMatch(content, urlpattern2))
            {


                MatchCollection matches = Regex.Matches(content, urlpattern2);

                 int i = 0;
                
                foreach (Match m in matches)
                {
                    
                    // Each yielded item costs one page download in Get and may be null.
                    yield return Get(new Uri(string.Format("http://www.clipmoon.com/videos/{0}",m.Value)));
        
                    
                    i++;

                    // The check runs after the increment, so count 3 stops after three items,
                    // while a count of 0 or below never equals i and every match is yielded.
                    if (count == i) { break; }




                }


            }

            

             

            


        }

        public System.Drawing.Bitmap Favicon
        {
            get
            {
                return SelriRex.Properties.Resources.clipmoon;
            }
        }
    }
}
