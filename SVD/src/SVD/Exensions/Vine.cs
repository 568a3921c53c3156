/*
 * Exposes a Vine-style video source as a pluggable extension that turns a page address or a tag
 * search into VideoInfo records. GetVideo(Uri) pulls a post id out of the page and builds a post
 * address. Search builds a tag-timeline address. Both hand that address to getVines, which
 * downloads JSON and yields one VideoInfo per record. All three are iterators, so no download
 * happens until the caller starts enumerating.
 */
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SVD.Exensions
{
    /// <summary>
    /// The MEF Export attribute lets a composition container discover this class as an
    /// IExtensionContract.
    /// </summary>
    [Export(typeof(IExtensionContract))]
    public class Vine : IExtensionContract
    {
        public string Password
        {
            set;
            get;
        }

        public string UserName
        {
            set;
            get;
        }

        public bool IsAdult
        {
            get
            {
                return false;
            }
        }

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

        public string Extension
        {
            get
            {
                return ".mp4";
            }
        }

        public string UID
        {
            get
            {
                return "Vine";
            }
        }

        public string Name
        {
            get
            {
                return "Vine";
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
                return "Vine is a short-form video sharing service. Founded in June 2012, it was acquired by microblogging website Twitter in October 2012, just prior to its official launch.";
            }
        }

        public string[] Domains
        {
            get
            {
                return new string[] { "vine.com", "vine.co", "www.vine.co", "www.vine.com" };
            }
        }

        public void GetFavicon()
        {
        }


        /// <summary>
        /// The page download, the regex and the API request all run on the first MoveNext. Any
        /// exception surfaces there rather than at the call.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            var postUrl = "";
            try
            {
                string pageHTML;
                using (var webClient = new System.Net.WebClient())
                    pageHTML = webClient.DownloadString(url);
                // Lookbehind and lookahead capture only the text between `postIdStr": "` and the
                // nearest following `",`, with (?s) letting . cross newlines. For example,
                // `"postIdStr": "123",` yields 123.
                var pagePattern = @"(?s)(?<=postIdStr"": "").+?(?="",)";
                // With no match postUrl stays empty, and getVines is then called with an empty
                // address instead of stopping here.
                if (System.Text.RegularExpressions.Regex.IsMatch(pageHTML, pagePattern))
                    postUrl = string.Format("https://api.vineapp.com/timelines/posts/{0}", System.Text.RegularExpressions.Regex.Match(pageHTML, pagePattern).Value);
            }
            catch (Exception)
            {
                throw;
            }
            // The loop sits outside the try because C# does not allow yield return inside a try
            // block that has a catch clause.
            foreach (var video in getVines(postUrl))
            {
                yield return video;
            }

        }

        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            var searchUrl = "";
            try
            {
                // The query is percent-escaped so spaces or '#' cannot break the path, while count
                // is inserted as given. For example, "cats" and 10 give .../tags/cats?size=10.
                searchUrl = string.Format("https://api.vineapp.com/timelines/tags/{0}?size={1}", Uri.EscapeDataString(query), count);
            }
            catch (Exception)
            {
                throw;
            }
            foreach (var video in getVines(searchUrl))
            {
                yield return video;
            }

        }

        public bool PreferList
        {
            get;
            set;
        }

        public VideoQuality Quality
        {
            get;
            set;
        }

        private IEnumerable<VideoInfo> getVines(string configUrl)
        {
            string JSONString;
            using (var webClient = new System.Net.WebClient())
                JSONString = webClient.DownloadString(configUrl);
            // Dynamic access expects data.records to be an array whose items carry description,
            // permalinkUrl and videoUrl. A different shape fails at run time, during enumeration.
            dynamic jsonObj = JsonConvert.DeserializeObject(JSONString);
            foreach (var item in jsonObj.data.records)
            {
                // .Value unwraps each JValue to its raw string, and description fills two of the
                // constructor's arguments.
                yield return new VideoInfo(this, item.description.Value, "", new Uri(item.permalinkUrl.Value), item.description.Value, item.videoUrl.Value);
            }
        }

        public ExtensionStatus ExtensionStatus
        {
            get
            {
                return default(ExtensionStatus);
            }
        }

        public Bitmap Favicon
        {
            get
            {
                return SelriRex.Properties.Resources.vine;
            }
        }
    }
}
