/*
 * Implements a pluggable site extension, exported for composition as an IExtensionContract, that
 * turns a page from one site into a VideoInfo. Get downloads the page and takes the player address
 * that follows `file: "`. A direct .flv address is returned with title and description read from
 * meta tags. Any other address is handed to the YouTube class, and the first result from it is
 * returned. Search posts the query as a form, collects the linked paths from the results page, and
 * lazily calls Get on each one.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.ComponentModel.Composition;
using System.Drawing;
using SVD.Extensions;
using System.Xml.XPath;
using System.Collections;
using System.IO.Compression;
using System.IO;
using System.ServiceModel;
using SelriRex;
using System.Text;
using System.Windows.Forms;
using System.Windows;

namespace SVD.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class DailyHaHa : IExtensionContract
    {
        public bool PreferList { get; set; }
        /// <summary>
        /// Leaves vi unchanged, so the address that Get stored is used as it is, and Quality is not
        /// consulted.
        /// </summary>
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

        public ExtensionStatus ExtensionStatus { get { return ExtensionStatus.ENABLED; } }
        public string UID { get { return "DailyHaHa"; } }

        public string Name
        {
            get { return "DailyHaHa"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description
        {
            get { return "Dailyhaha is your daily dose of laughs! - DailyHaHa is dedicated to posting some of the funniest content on the internet every single day."; }
        }

        public string[] Domains
        {
            get { return new[] { "dailyhaha.com", "www.dailyhaha.com" }; }
        }

        public string Password { get; set; }

        public string UserName { get; set; }

        public bool IsAdult { get { return false; } }

        public void GetFavicon() { }

        /// <summary>
        /// Yields exactly one item, and that item is null whenever Get returns null, so callers
        /// must check it.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        /// <summary>
        /// Both the download and the YouTube lookup run synchronously, and network errors from
        /// DownloadString propagate to the caller.
        /// </summary>
        public VideoInfo Get(Uri url)
        {
            WebClient wc = new WebClient();
            string html = wc.DownloadString(url);
            string url_pattern = @"(?s)(?<=" + Regex.Escape("file: \"") + ").+?(?=\")";
            if (Regex.IsMatch(html, url_pattern))
            {
                string video_url = Regex.Match(html, url_pattern).Value;
                // The comparison is case-sensitive, so only an address ending in lowercase .flv is
                // treated as a direct file.
                if (video_url.EndsWith(".flv"))
                {
                    // Each pattern captures the content attribute that follows og:title or
                    // description up to the next quote. If a pattern finds nothing, Match.Value is
                    // empty, so the title or description is empty as well.
                    string title_pattern = @"(?s)(?<=property=\" + "\"" + @"og:title\" + "\"" + @" content=\" + "\"" + @").+?(?=\" + "\")";
                    string desc_pattern = @"(?s)(?<=description\" + "\"" + @" content=\" + "\"" + @").+?(?=\" + "\")";
                    return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(html, title_pattern).Value), "", url, HttpUtility.HtmlDecode(Regex.Match(html, desc_pattern).Value), video_url);
                }
                else
                {
                    // The address must be absolute, or new Uri throws. Only the first VideoInfo
                    // yielded is returned and the rest are never enumerated. If none is yielded,
                    // control falls through and Get returns null.
                    YouTube yt = new YouTube();
                    foreach (VideoInfo vi in yt.GetVideo(new Uri(video_url)))
                    {
                        return vi;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Search is an iterator, so the request is sent only once enumeration starts, and its
        /// exceptions surface at that point.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            MatchCollection matches = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.dailyhaha.com/search/");
                request.Method = "POST";
                // The query is URL-encoded into the form body, and ContentLength is set to the
                // UTF-8 byte count of that body.
                string postData = string.Format("searchwords={0}&sec=4&timepost=0&words=0&Submit=Submit", HttpUtility.UrlEncode(query));
                byte[] bytes = Encoding.UTF8.GetBytes(postData);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = bytes.Length;
                Stream stream = request.GetRequestStream();
                stream.Write(bytes, 0, bytes.Length);
                stream.Close();
                System.Net.WebResponse response = request.GetResponse();
                System.Console.WriteLine(((HttpWebResponse)response).StatusDescription);
                stream = response.GetResponseStream();
                string html;
                using (StreamReader sr = new StreamReader(stream))
                    html = sr.ReadToEnd();
                // Captures the path after every absolute link to the site. This includes non-video
                // links; Get returns null for those pages, and they are skipped below.
                string pattern = @"(?s)(?<=" + Regex.Escape("a href=\"http://www.dailyhaha.com/") + ").+?(?=\")";
                // If nothing matches, matches stays null and the sequence is empty.
                if (Regex.IsMatch(html, pattern))
                {
                    matches = Regex.Matches(html, pattern);
                }
                // The reader closed the response stream, also when reading failed.
                stream.Close();
                response.Close();
            }
            catch (Exception)
            {
                throw;
            }
            if (matches != null)
            {
                // i counts only non-null videos. For example, with count 2 and matches A (null),
                // B, C and D, the method yields B and C after fetching three pages.
                int i = 0;
                foreach (Match match in matches)
                {
                    // Fetches each result page in turn and stops once count videos have been
                    // produced. If count is zero or less, all matches are used.
                    VideoInfo video = this.Get(new Uri(string.Format("http://www.dailyhaha.com/{0}", match.Value)));
                    if (video == null)
                        continue;
                    yield return video;
                    i++;
                    if (i == count)
                    {
                        break;
                    }
                }
            }
        }


        public Bitmap Favicon
        {
            // The icon comes from embedded resources, and GetFavicon does nothing.
            get { return SelriRex.Properties.Resources.dailyhaha; }

        }


    }
}
