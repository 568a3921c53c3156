/*
 * Adapts blip.tv to the extension contract and is exported through MEF. Get downloads an episode
 * page and builds a VideoInfo from its title, meta description and data-posts-id value, with the
 * id passed as the last constructor argument. GetVideo(VideoInfo) then treats vi.VideoUrl as that
 * id, fetches the standard player page and replaces VideoUrl with its mediaUrl. Search scrapes the
 * search page for episode links and resolves each one through Get.
 */
using System;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using System.Web;
using SVD.Extensions;
using SelriRex.Properties;

namespace SVD.Exensions {

	[Export(typeof (IExtensionContract))]

	public class Blip : IExtensionContract {

		#region IExtensionContract Members

		public string Password { get; set; }
		public string UserName { get; set; }
		public bool IsAdult { get{return false;} }

	    public bool PreferList { get; set; }
	    /// <summary>
	    /// Changes vi in place and awaits nothing, so the returned task is already complete; if the
	    /// player page has no mediaUrl, VideoUrl keeps its old value.
	    /// </summary>
	    public async Task GetVideo(VideoInfo vi) {

			#region AddLog

			try {
				string page;
				using (var webClient = new WebClient())
					page = webClient.DownloadString("http://blip.tv/players/standard?no_wrap=1&id=" + vi.VideoUrl);


				// Lazily captures from after "mediaUrl":" up to the next quote, so
				// {"mediaUrl":"a.mp4"} gives a.mp4; only the first occurrence is used.
				string pattern1HD = "(?s)(?<=\"mediaUrl\":\").+?(?=\")";
				if (Regex.IsMatch(page, pattern1HD)) {
					vi.VideoUrl = Regex.Match(page, pattern1HD).Value + "?showplayer=20140930169447120141211175039";
				}

			}
			catch (Exception ex) {

				throw;
			}

			#endregion

		}
		public string Extension{get{return ".mp4";}}
		public ExtensionStatus ExtensionStatus{get{return ExtensionStatus.ENABLED;}}
		public string UID{get{return "Blip";}}
		public string Name{get{return "Blip";}}
		public override string ToString(){return Name;}
		public string Description{get{return "Blip is home to the best in original web series from professional and up-and-coming producers. Watch dramas, comedies and other online videos for free.";}}
		/// <summary>
		/// Supported Domains
		/// </summary>
		public string[] Domains {get{ return new [] { "blip.tv", "www.blip.tv"}; } }
		public void GetFavicon() { }
		public VideoQuality Quality { get; set; }
		public System.Collections.Generic.IEnumerable<VideoInfo> GetVideo(Uri url) {
			// GET VIDEO
			yield return Get(url);
		}
		#endregion

		#region Extension Methods

		private VideoInfo Get(Uri url) {
			var webClient = new WebClient();
			var page = webClient.DownloadString(url);
			var pattern2HD = "(?s)(?<=data-posts-id=\").+?(?=\")";
			var pattern3HD = "(?s)(?<=data-episode-title=\").+?(?=\")";
			var pattern4HD = "(?s)(?<=description\" content=\").+?(?=\")";
			// Without a data-posts-id attribute null is returned, and GetVideo(Uri) and Search
			// yield it as is; a missing title or description becomes an empty string.
			if (Regex.IsMatch(page, pattern2HD)) {
				var title = HttpUtility.HtmlDecode(Regex.Match(page, pattern3HD).Value);
				var strDesc = HttpUtility.HtmlDecode(Regex.Match(page, pattern4HD).Value);
				return new VideoInfo(this, title, string.Empty, url, strDesc, Regex.Match(page, pattern2HD).Value);
			}
			return null;
		}
		#endregion

		/// <summary>
		/// Runs as an iterator, so the search page is fetched only when enumeration starts.
		/// </summary>
		public System.Collections.Generic.IEnumerable<VideoInfo> Search(string query, int count) {

			#region AddLog

			MatchCollection matches0 = null;

			try {
				var adress = string.Format("http://blip.tv/search?q={0}",HttpUtility.UrlEncode(query));
				var webClient = new WebClient();
				webClient.Headers.Add("user-agent", "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/39.0.2171.65 Safari/537.36");
				var page = webClient.DownloadString(new Uri(adress));
				// Keeps only the text from the first episodeResults marker onward so that links
				// above it are not matched; a page without the marker has no results.
				if (page.IndexOf("episodeResults") < 0)
					yield break;
				page = page.Substring(page.IndexOf("episodeResults"), page.Length - page.IndexOf("episodeResults"));

				var pattern0 = Regex.Escape("<a href=\"/");
				// Captures each relative href after <a href="/ up to the closing quote, e.g. <a
				// href="/show/ep-1"> gives show/ep-1.
				string pattern1HD = "(?s)(?<=" + pattern0 + ").+?(?=\")";

				if (Regex.IsMatch(page, pattern1HD)) {
					matches0 = Regex.Matches(page, pattern1HD);
				}
			} catch (Exception ex) {
							throw;

				}
			#endregion

			if (matches0 != null) {
				var index = 0;
				foreach (Match match in matches0) {
					VideoInfo info = Get(new Uri(string.Format("http://blip.tv/{0}", match.Value)));
					yield return info;

					// Pre-increment stops after the count-th item: with count 3 the loop yields
					// three videos and breaks; a count of zero or below never equals index, so
					// every match is yielded.
					if (count == ++index) {
						break;
					}
				}
			}

			}

		public Bitmap Favicon { get { return Resources.blip; } }
	}
}
