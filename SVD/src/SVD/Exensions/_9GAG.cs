/*
 * Resolves pages of the sites in Domains whose video is hosted elsewhere: it reads a provider flag
 * and an id from data attributes and passes a watch address to the YouTube extension. Get returns
 * the first item that extension yields, or null. GetVideo(Uri) wraps that single result, and
 * Search yields nothing. The async GetVideo(VideoInfo) separately downloads vi.VideoUrl and
 * replaces it with the first "file" string value found there.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Drawing;


namespace SVD.Exensions
{
    [System.ComponentModel.Composition.Export (typeof(SVD.Extensions.IExtensionContract ))]
    public class _9GAG : SVD.Extensions.IExtensionContract
    {
        public bool PreferList { get; set; }
        public async System.Threading.Tasks.Task GetVideo(SVD.Extensions.VideoInfo vi)
        {

            try
            {
                String content;
                // The method has no await, so a failed download faults the returned Task instead
                // of throwing at the call.
                using (WebClient DC = new WebClient())
                    content = DC.DownloadString(vi.VideoUrl);

                

                // Takes the text between "file":" and the next quote, so "file":"v/a.mp4" gives
                // v/a.mp4.
                String urlpattern = "(?s)(?<=" + Regex.Escape("\"file\":\"") + ").+?(?=" + Regex.Escape("\"") + ")";

                // No match leaves VideoUrl unchanged.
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
        

        public SVD.Extensions.VideoQuality Quality { get; set; }

        public string Extension
        {
            get { return ".mp4"; }
        }

        public SVD.Extensions.ExtensionStatus ExtensionStatus
        {
            get { return SVD.Extensions.ExtensionStatus.ENABLED; }
        }

        public string UID
        {
            get { return "9GAG"; }
        }

        public string Name
        {
            get { return "9GAG"; }
        }

        public override string ToString()
        {
            return this.Name;
        }

        public string Description
        {
            get { return "You are looking at the 9GAG.tv! 9GAG.tv is the easiest way to have fun!"; }
        }

        public string[] Domains
        {
            get 
            {
                return new string[2] {"9gag.tv", "www.9gag.tv" };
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

            

            // Yields a single element, which is null when the page has no matching provider flag.
            yield return Get(url);
            

        }
        public SVD.Extensions.VideoInfo Get(Uri url)
        {
            string content;
            using (WebClient DC = new WebClient())
                content = DC.DownloadString(url);

            // Only the first data-external-provider value is read, and the YouTube path runs only
            // when it is exactly "1"; any other value, or none, returns null.
            String urlpattern = "(?s)(?<=" + Regex.Escape("data-external-provider=\"") +").+?(?=" + Regex.Escape("\"") + ")";

            if (Regex.IsMatch(content, urlpattern) && Regex.Match(content, urlpattern).Value == "1")
            {
                SVD.Exensions.YouTube youtube = new SVD.Exensions.YouTube();
                // The same variable is reused for the id pattern, and a missing id attribute
                // leaves the watch address ending in v= with no id.
                urlpattern = "(?s)(?<=" + Regex.Escape("data-external-id=\"") + ").+?(?=" + Regex.Escape("\"") + ")";
                
                foreach (var item in youtube.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}",Regex.Match(content, urlpattern).Value))))
			    {
			         // Only the first yielded item is returned, and leaving the loop disposes the
			         // enumerator.
			         return item;
			    }

            }
            return null;



            
        }

        public IEnumerable<SVD.Extensions.VideoInfo> Search(string query, int count)
        {
          

            // Yields an empty sequence without downloading anything, whatever the query and count
            // are.
            yield break;
            
        }

        public Bitmap Favicon
        {
            get
            {
                return SelriRex.Properties.Resources._9gag;
            }
        }
    }
}
