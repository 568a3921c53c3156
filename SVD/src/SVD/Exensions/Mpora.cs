/*
 * Adds mpora.com as a video source, exported through MEF under IExtensionContract. Search
 * downloads the site's search page, pulls video paths out of the links and passes each page URL to
 * Get. Get downloads one video page and either hands an embedded YouTube link to the YouTube
 * extension or builds a VideoInfo whose URL is the page's embed address. The async GetVideo then
 * takes that VideoInfo, reads the JSON player settings from the embed page and replaces its URL
 * with a direct MP4 source picked by Quality, so Quality must be set before that call.
 */
using Newtonsoft.Json;
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace SVD.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class Mpora : IExtensionContract
    {
        #region IExtensionContract 成员

        public bool PreferList { get; set; }

		public async Task GetVideo(VideoInfo vi)
		{
			try
			{
				// get dataString
				WebClient wc = new WebClient();
				string videoString = wc.DownloadString(vi.VideoUrl);
				string jsonDataRegex = "(?s)(?<=" + Regex.Escape("{\"autoplay\"") + ").+?(?=" + Regex.Escape("}})") + ")";
				dynamic data = JsonConvert.DeserializeObject("{\"autoplay\"" + Regex.Match(videoString, jsonDataRegex).Value + "}}");
				// The mobile encoding is the default. It stays in place when Quality is neither
				// high, medium nor low. On a dynamic object a missing key throws here rather than
				// returning null.
				vi.VideoUrl = data.video.encodings.mobile.sources[0].src.Value;
				if (Quality == VideoQuality.QualityHigh || Quality == VideoQuality.QualityHigh || Quality == VideoQuality.QualityHigh || Quality == VideoQuality.QualityHigh)
				{
					vi.VideoUrl = data.video.encodings.hd.sources[0].src.Value;
				}
				else if (Quality == VideoQuality.QualityMedium || Quality == VideoQuality.QualityLow || Quality == VideoQuality.QualityLow)
				{
					vi.VideoUrl = data.video.encodings.sd.sources[0].src.Value;
				}
			}
			catch (Exception)
			{

				throw;
			}              
		}
				
		
		/// <summary>
		/// Read only by GetVideo(VideoInfo) when choosing the encoding.
		/// </summary>
		public VideoQuality Quality { get; set; }

        public string Extension
        {
            get { return ".mp4"; }
        }
        public ExtensionStatus ExtensionStatus
        {
            get
            {
               return ExtensionStatus.ENABLED;
            }
        }
        public string UID
        {
            get { return "Mpora"; }
        }
        public string Name
        {
            get { return "Mpora"; }
        }
        public override string ToString()
        {
            return Name;
        }
        public string Description
        {
            get { return "Mpora - The Best In Action Sports"; }
        }
        public string[] Domains
        {
            get { return new string[] { "mpora.com", "www.mpora.com" }; }
        }
       
        public string Password { get; set; }
        public string UserName { get; set; }
        
        public bool IsAdult
        {
            get {return false;  }
        }
        
        public void GetFavicon()
        {
        }
        
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            // Runs lazily, so no download happens until the sequence is enumerated.
            yield return Get(url);
        }
        
        public VideoInfo Get(Uri url)
        {
            WebClient wc = new WebClient();
            string videoString = wc.DownloadString(url);
            //Check if video is embedded? if Yes return to youtube
            string youTubeVideoRegex ="(?s)(?<=" + Regex.Escape("www.youtube.com/watch?v=") + ").+?(?=" + Regex.Escape(" ") + ")";
            if (Regex.IsMatch(videoString, youTubeVideoRegex))
            {

                YouTube youTube = new YouTube();
                var youTubeVideoInfo = youTube.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}",Regex.Match(videoString,youTubeVideoRegex).Value)));
                foreach (var item in youTubeVideoInfo)
                {
                    // Only the first result from the YouTube extension is returned. An empty
                    // result falls through to the null at the end.
                    return item;
                }
            }
            else
            {
             // get video id
              string videoIDRegex = "(?s)(?<=" + Regex.Escape("kvvid=") +
                                      ").+?(?=" + Regex.Escape(";") + ")";
             // get video Name
             string nameRegex ="(?s)(?<=" + Regex.Escape("rel=\"alternate\" title=\"") +
                                      ").+?(?=\")";
            // get video description
             string descriptionRegex = "(?s)(?<=" + Regex.Escape("title=\"") + ").+?(?=\")";
             if (Regex.IsMatch(videoString, videoIDRegex))
             {

                 // The name and description both come from the first text that each pattern
                 // matches, with HTML entities decoded. The last argument turns the kvvid value
                 // into an embed URL that GetVideo(VideoInfo) later resolves.
                 return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(videoString, nameRegex).Value), "", url, HttpUtility.HtmlDecode(Regex.Match(videoString, descriptionRegex).Value), string.Format("http://mpora.com/videos/{0}/embed",
                 Regex.Match(videoString, videoIDRegex).Value));

             }
             else
             {
                 return null;
             }
            }
            return null;
        }

       
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            string page = "";
            MatchCollection matches = null;
            try
            {
                WebClient wc = new WebClient();
                page = wc.DownloadString(string.Format("http://mpora.com/search/videos?q={0}", HttpUtility.UrlEncode(query)));
                string embedRegex = "(?s)(?<=" + Regex.Escape("<a href=\"/videos/") + ").+?(?=\")";
                if (Regex.IsMatch(page, embedRegex))
                {
                    matches = Regex.Matches(page, embedRegex);
                     
                }
              
            }
            catch (Exception)
            {

                throw;
            }
            if (matches != null)
            {
                // Only matches at even positions are used, and each odd one is skipped. j counts
                // yielded items. With a count of 0 or less, ++j never equals count, so every even
                // match is processed. Items can be null when Get finds no video id.
                for (int i = 0, j = 0; i < matches.Count; i += 2)
                {
                    yield return Get(new Uri(string.Format("http://mpora.com/videos/{0}", matches[i].Value)));
                    if (count == ++j) break;
                }
            }
        }
        public Bitmap Favicon
        {
            get { return SelriRex.Properties.Resources.mpora; }
        }
        #endregion
    }
}
