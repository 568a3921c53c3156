/*
 * Adapts clipchef.com to the extension contract and is exported through MEF. Get first checks the
 * page for an embedded YouTube player link and, if one is found, hands a watch URL to the YouTube
 * extension and returns its first result; otherwise it builds a direct FLV address from the page's
 * own video path. GetVideo(Uri) yields Get's result, and Search resolves each result link through
 * Get, up to count.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;
using System.Web;
using SVD.Extensions;
using SelriRex.Properties;

namespace SVD.Exensions {
	[Export(typeof (IExtensionContract))]

	public class ClipChef : IExtensionContract {

		#region IExtensionContract Members
		public bool PreferList { get; set; }
		public async Task GetVideo(VideoInfo vi) {

			#region AddLog

			try {
				}
        catch (Exception ex) {
				throw;
			}

			#endregion

		}
		public VideoQuality Quality { get; set; }
		public string Extension{get{return ".flv";}}
		public ExtensionStatus ExtensionStatus{get{return ExtensionStatus.ENABLED;}}
		public string UID{get{return "ClipChef";}}
		public string Name{get{return "ClipChef";}}
		public override string ToString(){return Name;}
		public string Description{get{return "Specializes in videos that show how to prepare recipes. Includes community features.";}}
		public string[] Domains{get{return new[]{"clipchef.com","www.clipchef.com"};}}
		public void GetFavicon() { }
		public System.Collections.Generic.IEnumerable<VideoInfo> GetVideo(Uri url) {
			// GET VIDEO
			yield return Get(url);
		}
		#endregion

		public VideoInfo Get(Uri url) {
			var webClient = new WebClient();
			var str = webClient.DownloadString(url);
			var regex1 = Regex.Escape("http://www.youtube.com/v/");
			var regex2 = Regex.Escape("&");
			var pattern2 = "(?s)(?<=" + regex1 + ").+?(?=" + regex2 + ")";


				if (Regex.IsMatch(str, pattern2)) {
					var youtube = new YouTube();
					// Returns on the first VideoInfo yielded; if the YouTube extension yields
					// none, control falls through to return null.
					foreach (var video in youtube.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}",Regex.Match(str, pattern2).Value)))) 	{
						return video;
					}
				}else
				{
					var clipChef = Regex.Escape("http://www.clipchef.com/video/");
					var clipChefSuffix = Regex.Escape("/");
					pattern2 = "(?s)(?<=" + clipChef + ").+?(?=" + clipChefSuffix + ")";
					var title_text = Regex.Escape("<span class=\"bookmark_text\">");
					var pattern3 = "(?s)(?<=" + title_text + ").+?(?=<)";
					var pattern4Value = "(?s)(?<=description\" content=\").+?(?=\")";
					if (Regex.IsMatch(str, pattern2)) {
					return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(str, pattern3).Value),
						string.Empty, url, HttpUtility.HtmlDecode(Regex.Match(str, pattern4Value).Value),
						string.Format("http://www.clipchef.com/flvideo/{0}.flv", Regex.Match(str, pattern2).Value));
					}
				}

			return null;
		}

		public string Password { get; set; }
		public string UserName { get; set; }
		public bool IsAdult { get{return false;} }

		public System.Collections.Generic.IEnumerable<VideoInfo> Search(string query, int count) {
			#region AddLog

			MatchCollection matches0 = null;

			try {
				var webClient = new WebClient();
				var str = webClient.DownloadString(string.Format("http://www.clipchef.com/search/?search_id={0}&search_type=search_videos&submit=+", HttpUtility.UrlEncode(query)));


				// Captures the rest of each result link after /video/ up to the quote, such as
				// 123/soup, which is rebuilt into a full page URL for Get.
				string pattern1HD = "(?s)(?<=" + Regex.Escape("<p class=\"video_title\"><a href=\"http://www.clipchef.com/video/") + ").+?(?=\")";

				if (Regex.IsMatch(str, pattern1HD)) {
					matches0 = Regex.Matches(str, pattern1HD);
				}

			}
			catch (Exception ex) {

				throw;
			}

			#endregion

			if (matches0 != null) {
				var index = 0;
				foreach (Match match in matches0) {
					yield return Get(new Uri(string.Format("http://www.clipchef.com/video/{0}", match.Value)));

					// With count 2 the loop breaks after the second yield; a count of zero or
					// below never matches, so all results are yielded.
					if (count == ++index) {
						break;
					}
				}
			}

		}

		public System.Drawing.Bitmap Favicon { get { return Resources.clipchef; } }
	}
}
