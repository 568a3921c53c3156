using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;

namespace SVD.Exensions
{
    /// <summary>
    /// Provide funtions and information about MSN.com
    /// </summary>
    [Export(typeof(SVD.Extensions.IExtensionContract))]
    public class MSN : Extensions.IExtensionContract
    {
        #region IExtensionContract Members

        /// <summary>
        /// Gets or sets whether a list is preferred
        /// </summary>
        public bool PreferList { get; set; }

        /// <summary>
        /// Handles the given videoinformation
        /// </summary>
        public async Task GetVideo(Extensions.VideoInfo vi)
        {
            try
            {
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Defines the quality for the next Request
        /// </summary>
        public Extensions.VideoQuality Quality { get; set; }

        /// <summary>
        /// Gets the extension
        /// </summary>
        public string Extension { get { return ".mp4"; } }

        /// <summary>
        /// Gets the ExtensionStatus
        /// </summary>
        public Extensions.ExtensionStatus ExtensionStatus { get { return Extensions.ExtensionStatus.ENABLED; } }

        /// <summary>
        /// Gets the unique identifier of the extension
        /// </summary>
        public string UID { get { return "MSN"; } }

        /// <summary>
        /// Gets the name 
        /// </summary>
        public string Name { get { return "MSN"; } }

        /// <summary>
        /// Returnes the name of this class
        /// </summary>
        /// <returns>name of class</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Gets the description
        /// </summary>
        public string Description { get { return "The new MSN, Your customizable collection of the best in news, sports, entertainment, money, weather, travel, health, and lifestyle, combined with Outlook, Facebook, Twitter, Skype, and more."; } }

        /// <summary>
        /// Gets the ApplicationDomain
        /// </summary>
        public string[] Domains { get { return new string[] { "msn.com", "www.msn.com" }; } }

        /// <summary>
        /// Gets the Favicon
        /// </summary>
        public void GetFavicon()
        {
        }

        /// <summary>
        /// Extracts Videoinformation from an uri
        /// </summary>
        public IEnumerable<Extensions.VideoInfo> GetVideo(Uri url)
        {
            // Always yields exactly one item, which may be null when the page carries no metadata.
            yield return Get(url);
        }

        /// <summary>
        /// Downloads the page synchronously and builds the VideoInfo from the JSON embedded in its
        /// data-metadata attribute.
        /// </summary>
        public Extensions.VideoInfo Get(Uri url)
        {
            string wcResponse;
            using (System.Net.WebClient wc = new System.Net.WebClient())
                wcResponse = wc.DownloadString(url);

            // Captures the text between data-metadata=" and the next quote, lazily, so only the
            // first attribute's value is taken; (?s) lets it span line breaks.
            string pattern = @"(?s)(?<=" + System.Text.RegularExpressions.Regex.Escape("data-metadata=\"") + ").+?(?=" + System.Text.RegularExpressions.Regex.Escape("\"") + ")";
            if (System.Text.RegularExpressions.Regex.IsMatch(wcResponse, pattern))
            {
                // The attribute value is HTML-encoded inside the page, so it must be decoded
                // before JSON parsing or the quoted keys would not parse.
                dynamic obj = Newtonsoft.Json.JsonConvert.DeserializeObject(System.Web.HttpUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Match(wcResponse, pattern).Value));
                // The first entry of videoFiles is the default link, kept whenever no quality
                // branch matches or the chosen index is missing.
                string videoUrl = obj.videoFiles[0].url.Value;

                // Each quality maps to a fixed position in videoFiles, for example QualityHigh or 1080
                // reads index 4 and 720 reads index 3. If that position is absent, the exception
                // is swallowed and the default link from index 0 stays.
                try
                {

                    //1080
                    if (Quality == Extensions.VideoQuality.QualityHigh || Quality == Extensions.VideoQuality.Quality1080P || Quality == Extensions.VideoQuality.Quality1080P)
                    {
                        videoUrl = obj.videoFiles[4].url.Value;
                    }
                    //720
                    else if (Quality == Extensions.VideoQuality.QualityHigh || Quality == Extensions.VideoQuality.Quality720P)
                    {
                        videoUrl = obj.videoFiles[3].url.Value;
                    }
                    //480
                    else if (Quality == Extensions.VideoQuality.QualityHigh || Quality == Extensions.VideoQuality.Quality480P)
                    {
                        videoUrl = obj.videoFiles[0].url.Value;
                    }
                    //240
                    else if (Quality == Extensions.VideoQuality.QualityMedium || Quality == Extensions.VideoQuality.Quality240P || Quality == Extensions.VideoQuality.Quality240P)
                    {
                        videoUrl = obj.videoFiles[5].url.Value;
                    }
                    //180
                    else if (Quality == Extensions.VideoQuality.QualityMedium || Quality == Extensions.VideoQuality.Quality144P)
                    {
                        videoUrl = obj.videoFiles[2].url.Value;
                    }
                    //104
                    else if (Quality == Extensions.VideoQuality.QualityLow || Quality == Extensions.VideoQuality.QualityLow)
                    {
                        videoUrl = obj.videoFiles[1].url.Value;
                    }
                    //90
                    else if (Quality == Extensions.VideoQuality.QualityLow || Quality == Extensions.VideoQuality.Unknown)
                    {
                        videoUrl = obj.videoFiles[6].url.Value;
                    }
                }
                catch (Exception)
                {
                }



                // Title and description come straight from the metadata JSON; the page URL is
                // passed along with the chosen stream link.
                return new Extensions.VideoInfo(this, obj.title.Value, "", url, obj.description.Value, videoUrl);
            }

            // Pages without a data-metadata attribute yield null instead of a VideoInfo.
            return null;
        }

        /// <summary>
        /// Gets of sets the current password
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Gets of sets the current username
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Indicates whether an extension provides videoinformations taht may only be watched by adults/over 18+
        /// </summary>
        public bool IsAdult { get { return false; } }

        /// <summary>
        /// Searches for videoinformationens
        /// </summary>
        /// <param name="query">the search string</param>
        /// <param name="count">at least one the number of videos to find</param>
        public IEnumerable<SVD.Extensions.VideoInfo> Search(string query, int count)
        {
            System.Net.WebClient wc = null;
            string wcResponse = null;

            System.Text.RegularExpressions.MatchCollection matches = null;
            // Because Search is an iterator, this download only runs on the first enumeration, and
            // its exceptions surface there.
            try
            {
                wc = new System.Net.WebClient();
                wcResponse = wc.DownloadString(string.Format("http://www.msn.com/en-us/video/searchresults?q={0}", Uri.EscapeDataString(query)));

                // Captures each relative path after a href="/en-us/video/ up to the closing quote.
                String patternVideoIDs = @"(?s)(?<=" + System.Text.RegularExpressions.Regex.Escape("a href=\"/en-us/video/") + ").+?(?=\")";

                // Cuts the page down to start at the search results marker so links before it are
                // not matched. A page without the marker has no results.
                if (wcResponse.IndexOf("srchres") < 0)
                    yield break;
                wcResponse = wcResponse.Substring(wcResponse.IndexOf("srchres"), wcResponse.Length - wcResponse.IndexOf("srchres"));
                if (System.Text.RegularExpressions.Regex.IsMatch(wcResponse, patternVideoIDs))
                {
                    matches = System.Text.RegularExpressions.Regex.Matches(wcResponse, patternVideoIDs);
                }
            }
            catch (Exception)
            {
                throw;
            }

            // No matches leaves matches null, so the sequence is empty.
            if (matches != null)
            {
                int matchCounter = 0;
                foreach (System.Text.RegularExpressions.Match match in matches)
                {
                    // Every result costs one more page download; a result page without metadata
                    // yields null here.
                    yield return Get(new Uri(string.Format("http://www.msn.com/en-us/video/{0}", match.Value)));

                    matchCounter++;

                    // The check follows the increment, so a count of 1 returns one video, while a
                    // count of zero or less never matches and all results are returned.
                    if (count == matchCounter)
                    {
                        yield break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the Favicon
        /// </summary>
        public Bitmap Favicon { get { return SelriRex.Properties.Resources.msn; } }
        #endregion
    }
}
