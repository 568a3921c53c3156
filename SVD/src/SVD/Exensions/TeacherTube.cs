/*
 * Implements a site extension exported through MEF as IExtensionContract, so a composition
 * container can discover it. Get downloads a page's HTML and uses regexes to pull out the video
 * address, title and description that follow "video content=", "title content=" and "description
 * content=". GetVideo(Uri) wraps that single result as a one-item sequence. Most other members
 * return fixed values: name, domains, extension, status and an embedded icon.
 */
using SVD.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace SVD.Exensions
{
    [System.ComponentModel.Composition.Export(typeof(IExtensionContract))]
    public class TeacherTube : IExtensionContract
    {
        public bool PreferList
        {
            get;
            set;
        }

        public async System.Threading.Tasks.Task GetVideo(VideoInfo vi)
        {
            try
            {

            }
            catch (Exception)
            {


                throw;
            }
           
        }

        public VideoQuality Quality
        {
            get;
            set;
        }

        public string Extension => ".mp4";
        public ExtensionStatus ExtensionStatus => ExtensionStatus.ENABLED;
        public string UID
        {
            get
            {
                return "TeacherTube";
            }
        }

        public string Name
        {
            get
            {
                return "TeacherTube";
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
                return "A free community for sharing instructional videos and content for teachers and students. We are an education focused, safe venue for teachers, schools, and.";
            }
        }

        /// <summary>
        /// The hosts this extension claims, with and without the www prefix; a new array is built
        /// on each read.
        /// </summary>
        public string[] Domains { get { return new string[] { "teachertube.com", "www.teachertube.com" }; } }

        public void GetFavicon()
        {
        }

        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        public VideoInfo Get(Uri url)
        {
            WebClient ws = new WebClient();
            String content = ws.DownloadString(url);
            // The lookbehind and lookahead keep only the text between video content=" and the next
            // quote. (?s) lets a match span newlines, and .+? stops at the first closing quote.
            // For video content="a.mp4" the match is a.mp4.
            string videoid = "(?s)(?<=" + Regex.Escape("video content=\"") + ").+?(?=" + Regex.Escape("\"") + ")";

            string titlereg = "(?s)(?<=" + Regex.Escape("title content=\"") + ").+?(?=\")";
            string descreg = "(?s)(?<=description content=\").+?(?=\")";
            // Only the video match decides success. Without it the method returns null, which
            // GetVideo(Uri) still passes on as its one element.
            if (Regex.IsMatch(content, videoid))
            {
                // A missing title or description gives an empty string, not a failure, because
                // Match.Value is empty on no match. HtmlDecode turns entities such as &amp; back
                // into characters.
                return new VideoInfo(this, HttpUtility.HtmlDecode(Regex.Match(content, titlereg).Value), "", url, HttpUtility.HtmlDecode(Regex.Match(content, descreg).Value), Regex.Match(content, videoid).Value);
            }
            else
            {
                return null;
            }
        }

        public string Password { get; set; }
        public string UserName { get; set; }
        public bool IsAdult
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Search is not supported here and yields an empty sequence.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            yield break;
        }

        public Bitmap Favicon
        {
            get
            {
                return SelriRex.Properties.Resources.teachertube;
            }
        }
    }
}
