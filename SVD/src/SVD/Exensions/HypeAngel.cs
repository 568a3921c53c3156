/*
 * Resolves pages of the sites in Domains by finding an embedded YouTube player and handing its id
 * to the YouTube extension, which builds the VideoInfo. Get downloads the page, extracts the embed
 * id and returns the first item that YouTube.GetVideo yields. GetVideo(Uri) wraps that single
 * result. Search scrapes a results page on a different host and calls Get for each link, so each
 * hit means two more lookups.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using System.Net;
using System.Drawing;

namespace SVD.Exensions
{
    [Export(typeof(SVD.Extensions.IExtensionContract))]
    public class HypeAngel : SVD.Extensions.IExtensionContract
    {
        public bool PreferList { get; set; }
      

        
        public async Task GetVideo(SVD.Extensions.VideoInfo vi)
        {
            try
            {
                
            }
            catch (Exception E)
            {
                throw;
            }
        }
        public SVD.Extensions.VideoQuality Quality { get; set; }
        public string Extension
        { 
            get 
            {
                return ".mp4";
            }
        }
        public SVD.Extensions.ExtensionStatus ExtensionStatus
        {
            get 
            {
                return SVD.Extensions.ExtensionStatus.ENABLED;
            }
        }
        public string UID 
        { 
            get 
            {
                return "HypeAngel";
            }
        }
        public string Name
        { 
            get 
            {
                return "HypeAngel";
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
                return "Hype Angel";
            }
        }
        public string[] Domains 
        { 
            get 
            {
                return new string[2] { "hypeangel.com",  "www.hypeangel.com" };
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

        public IEnumerable<SVD.Extensions.VideoInfo> GetVideo(Uri url)
        {


           // Yields one element, which is null when the page has no embed or the YouTube extension
           // yields nothing.
           yield return Get(url);
           

            yield break;
        }

        public SVD.Extensions.VideoInfo Get(Uri url)
        {
            string content;
            // The using block disposes the client as soon as the page string has been read.
            using (WebClient DC = new WebClient())
                content = DC.DownloadString(url);

           

            // The id runs up to the query string or the end of the address.
            String urlpattern = "(?s)(?<=" + Regex.Escape("//www.youtube.com/embed/") + ")[^?\"]+";

            // Only the first embed on the page is followed, and any further players are ignored.
            if (Regex.IsMatch(content, urlpattern))
            {
                SVD.Exensions.YouTube youtube = new SVD.Exensions.YouTube();
                // The id goes into a watch?v= address, so embed/abc?rel=0 leads to watch?v=abc,
                // and the YouTube extension does the rest of the lookup.
                foreach (var item in youtube.GetVideo(new Uri(string.Format("http://www.youtube.com/watch?v={0}",Regex.Match(content, urlpattern).Value))))
			    {
			         // Returning inside the loop takes the first item and disposes the enumerator,
			         // so later items are never produced.
			         return item;
			    }

            }
             // Reached when there is no embed or when the YouTube sequence is empty.
             return null;



            
        }

        public IEnumerable<SVD.Extensions.VideoInfo> Search(string query, int count)
        {
            string content = "";
            MatchCollection matches = null;

            WebClient DC = new WebClient();

            // Search runs on grindtv.com rather than on the domains listed above.
            content = DC.DownloadString(string.Format("http://www.grindtv.com/search/{0}/", Uri.EscapeDataString(query)));

            // Captures the href of each link that directly follows a closing paragraph tag, and
            // each value is appended to the host below, so /video/x becomes a full address.
            String urlpattern = "(?s)(?<=" + Regex.Escape("</p><a href=\"") + ").+?(?=\")";

            // When nothing matches, matches stays null and the iterator ends without yielding.
            if (Regex.IsMatch(content, urlpattern))
            {
                matches = Regex.Matches(content, urlpattern);
            }

            if (matches != null)
            {
                int i = 0;

                foreach (Match m in matches)
                {
                    yield return Get(new Uri(string.Format("http://www.grindtv.com{0}", m.Value)));

                    i++;

                    // Counting after each yield means a count of 0 or below never stops the loop
                    // early.
                    if (count == i) { break; }
                }
            }
        }

        public Bitmap Favicon
        {
            get
            {
                return SelriRex.Properties.Resources.hypeangel;
            }
        }
    }
}
