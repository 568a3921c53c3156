/*
 * Turns an EpicTV page into a single VideoInfo by scraping the raw HTML with regular expressions
 * rather than parsing it. Get downloads the page and collects every quoted value that follows a
 * "file" key. The Quality property chooses which of those links is used, and the page's title and
 * description meta tags supply the text fields. GetVideo(Uri) wraps that one result in a sequence.
 * Search yields nothing, so this extension only resolves links it is given.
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
using SelriRex.Properties;


namespace SVD.Exensions
{
    /// <summary>
    /// MEF exports the class under IExtensionContract, so a composition container can find it
    /// without any direct reference.
    /// </summary>
    [Export(typeof(SVD.Extensions.IExtensionContract))]
    public class EpicTV : IExtensionContract
    {
        public bool PreferList { get; set; }
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                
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
                return "EpicTV"; 
            }
        }
        public string Name
        {
            get
            {
                return "EpicTV";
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
                return "EpicTV Here you&#039;ll find the best, original, extreme sports web series online, featuring surfing, climbing, wingsuit, BASE, mountain biking, adventure sports, snowboarding, skiing, kayaking videos and more.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[]{ "epictv.com", "www.epictv.com" };
            }
        }

        public void GetFavicon()
        {
        }

        /// <summary>
        /// Iterator: the page is not downloaded until the sequence is enumerated, and it yields
        /// exactly one element, which is null when Get finds no file link.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        public VideoInfo Get(Uri url)
        {
            var web = new WebClient();
            var feed = web.DownloadString(url);

            // Lazily takes the text after "file":" up to the next quote, with (?s) letting the dot
            // cross newlines; each match is one candidate media link.
            var patt = @"(?s)(?<=" + Regex.Escape("\"file\":\"") + ").+?(?=" + Regex.Escape("\"") + ")";
            // Reads the value of the first attribute that follows text ending in title" content=",
            // up to the next quote.
            var pattTitle = @"(?s)(?<=" + Regex.Escape("title\" content=\"") + ").+?(?=\")";
            var pattDescription = @"(?s)(?<=description"" content="").+?(?="")";

            if (Regex.IsMatch(feed, patt))
            {
                if (!Regex.IsMatch(feed, pattTitle))
                {
                    // When no title meta tag exists, both title and description fall back to the
                    // text between <title> and the next '<', so the two fields end up equal.
                    pattTitle = pattDescription = @"(?s)(?<=" + Regex.Escape("<title>") + ").+?(?=<)";
                }

                var matches = Regex.Matches(feed, patt);

                // The first link is the default, kept for any quality none of the branches below
                // lists.
                var result = matches[0].Value;

                try
                {
                    // Branches are tested in order, so Quality1080P always selects the second link and
                    // never reaches the later branches that also list it.
                    if (Quality == VideoQuality.Quality1080P || Quality == VideoQuality.Quality240P)
                    {
                        // Quality240P takes the second link.
                        result = matches[1].Value;
                    }
                    else if (Quality == VideoQuality.Quality1080P || Quality == VideoQuality.Quality720P)
                    {
                        // Only Quality720P reaches this branch; it takes the third link.
                        result = matches[2].Value;
                    }
                    else if (Quality == VideoQuality.Quality1080P || Quality == VideoQuality.QualityHigh || Quality == VideoQuality.Quality480P)
                    {
                        // QualityHigh and Quality480P take the fourth link.
                        result = matches[3].Value;
                    }
                    else if (Quality == VideoQuality.Quality1080P || Quality == VideoQuality.Quality2160P)
                    {
                        // Quality2160P takes the fifth link.
                        result = matches[4].Value;
                    }
                    else if (Quality == VideoQuality.Quality520P || Quality == VideoQuality.Quality360P || Quality == VideoQuality.QualityMedium)
                    {
                        // Quality520P, Quality360P and QualityMedium select the sixth link.
                        result = matches[5].Value;
                    }
                }
                catch (Exception)
                {

                }

                return new VideoInfo(this, 
                    System.Web.HttpUtility.HtmlDecode(Regex.Match(feed,pattTitle).Value), ""
                    , url
                    , System.Web.HttpUtility.HtmlDecode(Regex.Match(feed,pattDescription).Value)
                    , result.Replace("\\",""))
                    ;
            }
            // Pages without any "file" value produce null, not an exception.
            return null;
        }

        /// <summary>
        /// Yields an empty sequence for any query and count.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            yield break;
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

        public bool IsAdult
        {
            get
            {
                return false;
            }
        }

        public Bitmap Favicon
        {
            get { return Resources.epictv; }
        }
    }
}
