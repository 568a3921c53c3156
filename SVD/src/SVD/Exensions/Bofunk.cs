/*
 * Adapts bofunk.com to the extension contract and is exported through MEF. GetVideo(Uri) yields
 * whatever Get returns; Get downloads the page, reads an embed id from a content URL under /e/ and
 * builds a direct FLV address from it. Search offers no results.
 */
using System;
using System.Drawing;
using System.Net;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Linq;
using System.ComponentModel.Composition;
using System.Web;
using SVD.Extensions;
using SelriRex.Properties;

namespace SVD.Exensions {

	[Export(typeof (IExtensionContract))]

	public class Bofunk : IExtensionContract {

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
		public string UID{get{return "Bofunk";}}
		public string Name{get{return "Bofunk";}}
		public override string ToString(){return Name;}
		public string Description{
			get{
				return "Funny Videos, Funny Clips, Funny Stuff, Crazy Videos, Funny Pictures - Bofunk.com";
			}
		}
		public string[] Domains{get{return new[]{"bofunk.com","www.bofunk.com"};}}
		public string Password { get; set; }
		public string UserName { get; set; }
		public bool IsAdult { get{return false;} }
		public void GetFavicon() { }
		public System.Collections.Generic.IEnumerable<VideoInfo> GetVideo(Uri url) {
			// GET VIDEO
			yield return Get(url);
		}
		#endregion

		public VideoInfo Get(Uri url) {
			var webClient = new WebClient();
			string str = webClient.DownloadString(url);
			string pattern = "(?s)(?<=" + Regex.Escape("content=\"http://www.bofunk.com/e/") + ").+?(?=\")";
			string pattern2 = "(?s)(?<=title\" content=\").+?(?=\")";
			string pattern3 = "(?s)(?<=description\" content=\").+?(?=\")";
			// Without that embed id null is returned, which GetVideo(Uri) yields unchanged.
			bool flag = !Regex.IsMatch(str, pattern);
			VideoInfo result;
			if (flag) {
				result = null;
			} else {
				// Title comes from the first title" content= attribute and description from the
				// first description" content= one, both HTML-decoded; a missing one becomes an
				// empty string.
				result = new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(str, pattern2).Value),
					string.Empty, url, HttpUtility.HtmlDecode(Regex.Match(str, pattern3).Value),
					string.Format("http://media.bofunk.com/media/flvs/{0}.flv", Regex.Match(str, pattern).Value));
			}

			return result;
		}

		public System.Collections.Generic.IEnumerable<VideoInfo> Search(string query, int count) {
			// Yields nothing whatever the query or count.
			return Enumerable.Empty<VideoInfo>();
		}

		public Bitmap Favicon { get { return Resources.bofunk; } }
	}
}
