/*
 * Two MEF-exported site extensions that turn a page URL into a VideoInfo by downloading the page
 * HTML and extracting values with lookbehind/lookahead regexes, so each match holds only the text
 * between two delimiters. Search downloads a site search page, collects video links from it and
 * lazily calls Get on each one, stopping after count results. Get returns null when its video
 * pattern does not match. FishingVideo's Get hands embedded YouTube or Vimeo players to those
 * extensions, and its async GetVideo later replaces a stored VideoUrl with a "file" value found on
 * that page.
 */
using System;
using System.Drawing;
using System.ServiceModel;
using System.Net;
using System.Text.RegularExpressions;
using SVD.Extensions;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace SVD.Exensions
{
	#region vidmax
	/// <summary>
	/// The Export attribute registers the class with MEF as an IExtensionContract, so a composition
	/// container can discover it.
	/// </summary>
	[Export(typeof(IExtensionContract))]
	public class Vidmax : IExtensionContract
	{
		#region IExtensionContract Members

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
			get { return ExtensionStatus.ENABLED; }
		}

		public string UID
		{
			get { return "Vidmax"; }
		}

		public string Name
		{
			get { return "Vidmax"; }
		}

		public override string ToString() { return Name; }

		public string Description
		{
			get { return "Watch funny, fail, prank and war videos that are Safe For Work (SFW). Our 10000+ video collection is updated on daily basis."; }
		}

		public string[] Domains
		{
			get { return new string[] { "vidmax.com", "www.vidmax.com" }; }
		}

		public void GetFavicon()
		{
		}

		/// <summary>
		/// Wraps Get in a one-item sequence; that item is null when the page has no matching video.
		/// </summary>
		public IEnumerable<VideoInfo> GetVideo(Uri url)
		{
			yield return Get(url);
		}

		/// <summary>
		/// The (?s) flag lets . cross newlines, and the lazy .+? stops at the first closing quote.
		/// Title and description that do not match give an empty Value, which HtmlDecode passes
		/// through.
		/// </summary>
		public VideoInfo Get(Uri url)
		{
			string downloadPage;
			using (WebClient wc = new WebClient())
				downloadPage = wc.DownloadString(url);

			//Get short video url
			var pattern = "(?s)(?<=" + Regex.Escape(@"video"" content=""") + ").+?(?=" + Regex.Escape(@"""") + ")";

			//Title
			var titlePattern = "(?s)(?<=" + Regex.Escape("title\" content=\"") + ").+?(?=\")";

			//Description
			var descPattern = "(?s)(?<=description\" content=\").+?(?=\")";

			// Only the video pattern decides whether a VideoInfo is built, so a page without title
			// or description metadata still returns one.
			if (Regex.IsMatch(downloadPage, pattern))
			{
				return new VideoInfo(this,
					HttpUtility.HtmlDecode(Regex.Match(downloadPage, titlePattern).Value),
					"",
					url,
					HttpUtility.HtmlDecode(Regex.Match(downloadPage, descPattern).Value),
					Regex.Match(downloadPage, pattern).Value
					);
			}
			return null;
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
			get { return false; }
		}

		/// <summary>
		/// Because this is an iterator, nothing is downloaded until enumeration starts.
		/// EscapeDataString turns "cat fail" into "cat%20fail" in the search URL.
		/// </summary>
		public IEnumerable<VideoInfo> Search(string query, int count)
		{
			MatchCollection listItem = null;

			try
			{
				WebClient wc = new WebClient();
				string downloadPage = wc.DownloadString(string.Format("http://vidmax.com/search/{0}", Uri.EscapeDataString(query)));

				var pattern = "(?s)(?<=" + Regex.Escape(@"<h2><a href=""/video/") + ").+?(?=\")";

				if (Regex.IsMatch(downloadPage, pattern))
				{
					listItem = Regex.Matches(downloadPage, pattern);
				}
			}
			catch (Exception)
			{

				throw;
			}

			if (listItem != null)
			{
				int i = 0;

				foreach (Match m in listItem)
				{

					// Each result costs another page download through Get, and yielded items can
					// be null.
					yield return Get(new Uri(string.Format("http://vidmax.com/video/{0}", m.Value)));

					i++;
					// The counter is checked after it is incremented, so count 3 yields three
					// items; a count of zero or less never equals i and every match is yielded.
					if (count == i) yield break;
				}
			}
		}

		public Bitmap Favicon
		{
			get { return SelriRex.Properties.Resources.vidmax; }
		}
		#endregion
	}

	#endregion

	#region FishingVideo.com
	[Export(typeof(IExtensionContract))]
	public class FishingVideo : IExtensionContract
	{
		#region IExtensionContract Members

		public bool PreferList { get; set; }

		/// <summary>
		/// Downloads the page at vi.VideoUrl and, if a "file":"..." value is present, replaces
		/// VideoUrl with it; otherwise VideoUrl stays unchanged. There is no await, so the work
		/// runs synchronously.
		/// </summary>
		public async Task GetVideo(VideoInfo vi)
		{
			try
			{
				WebClient wc = new WebClient();

				string downloadPage = wc.DownloadString(vi.VideoUrl);
				var pattern = "(?s)(?<=" + Regex.Escape(@"""file"":""") + ").+?(?=" + Regex.Escape(@"""") + ")";
				var match = Regex.Match(downloadPage, pattern);
				if (match.Success)
				{
					vi.VideoUrl = match.Value;
				}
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
			get { return ExtensionStatus.ENABLED; }
		}

		public string UID
		{
			get { return "FishingVideo"; }
		}

		public string Name
		{
			get { return "FishingVideo"; }
		}

		public override string ToString() { return Name; }

		public string Description
		{
			get { return "The Best Fishing Videos. Latest videos. wash off fishing video The Wash Off!"; }
		}

		public string[] Domains
		{
			get { return new string[] { "video-fishing.com", "www.video-fishing.com" }; }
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
			get { return false; }
		}

		public void GetFavicon()
		{
		}

		public IEnumerable<VideoInfo> GetVideo(Uri url)
		{
			yield return Get(url);
		}

		/// <summary>
		/// Sources are tried in a fixed order: YouTube link, then Vimeo player, then a direct mp4
		/// source. Each later one is reached only when the earlier pattern is absent.
		/// </summary>
		public VideoInfo Get(Uri url)
		{
			string downloadPage;
			using (WebClient wc = new WebClient())
				downloadPage = wc.DownloadString(url);

			var pattern = "(?s)(?<=" + Regex.Escape(@"www.youtube.com/watch?") + ").+?(?=" + Regex.Escape("\"") + ")";

			if (Regex.IsMatch(downloadPage, pattern))
			{
				YouTube yt = new YouTube();

				// Only the first item is returned. If the sequence is empty, the Vimeo and mp4
				// branches are not tried and the method returns null.
				foreach (VideoInfo yvi in yt.GetVideo(new Uri(string.Format("http://www.youtube.com/watch?{0}", Regex.Match(downloadPage, pattern).Value))))
				{
					return yvi;
				}
			}

			else
			{
				pattern = "(?s)(?<=" + Regex.Escape(@"src=""//player.vimeo.com/video/") + ").+?(?=" + Regex.Escape(@"""") + ")";

				if (Regex.IsMatch(downloadPage, pattern))
				{
					//I did this way so that regular GetVideo
					//can handle videos

					Vimeo vm = new Vimeo();

					foreach (VideoInfo yvi in vm.GetVideo(new Uri(string.Format("https://vimeo.com/{0}", Regex.Match(downloadPage, pattern).Value))))
					{
						return yvi;
					}
				}
				else
				{
					//Get movie
					pattern = "(?s)(?<=" + Regex.Escape(@"type=""video/mp4"" src=""") + ").+?(?=" + Regex.Escape(@"""") + ")";
							
					//Title
					var titlePattern = "(?s)(?<=" + Regex.Escape("title\" content=\"") + ").+?(?=\")";

					//Description
					var descPattern = "(?s)(?<=description\" content=\").+?(?=\")";

					if (Regex.IsMatch(downloadPage, pattern))
					{
						return new VideoInfo(this,
							HttpUtility.HtmlDecode(Regex.Match(downloadPage, titlePattern).Value),
							"",
							url,
							HttpUtility.HtmlDecode(Regex.Match(downloadPage, descPattern).Value),
							Regex.Match(downloadPage, pattern).Value
							);
					}
				}
			}
			return null;
		}

		public IEnumerable<VideoInfo> Search(string query, int count)
		{
			string downloadPage = "";
			MatchCollection listItem = null;

			try
			{
				WebClient wc = new WebClient();

				var pattern = "(?s)(?<=" + Regex.Escape(@"<a href=""http://video-fishing.com") + ").+?(?=\")";

				downloadPage = wc.DownloadString(string.Format("http://video-fishing.com/?s={0}", HttpUtility.UrlEncode(query)));

				if (Regex.IsMatch(downloadPage, pattern))
				{
					listItem = Regex.Matches(downloadPage, pattern);
				}
			}
			catch (Exception)
			{

				throw;
			}

			if (listItem != null)
			{
				int i = 0;

				foreach (Match m in listItem)
				{

					yield return Get(new Uri(string.Format("http://video-fishing.com{0}", m.Value)));

					i++;
					// Same count rule as in Vidmax: a count of zero or less yields every match.
					if (count == i) yield break;
				}
			}
		}

		public Bitmap Favicon
		{
			get { return SelriRex.Properties.Resources.fishingvideo; }
		}
		#endregion
	}

	#endregion
}
