/*
 * Turns CollegeHumor page addresses into VideoInfo objects and finds videos by tag, as an
 * extension exported through MEF under IExtensionContract. Get downloads a page and first looks
 * for an embedded YouTube player; if one is found, the YouTube extension resolves it. Otherwise
 * Get reads a videoID from the page, downloads that video's JSON and picks a file URL according to
 * the Quality property. Search scrapes a tag listing page for post links, then for embed links,
 * and passes each one to Get.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.Mail;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.ComponentModel.Composition;
using SVD.Extensions;
using SVD.Exensions;
using System.ServiceModel.Syndication;
using System.Drawing;

namespace BRAVERO.Exensions
{
    [Export(typeof(IExtensionContract))]
    public class CollegeHumor : IExtensionContract
    {
        public bool PreferList { get; set; }
        public async System.Threading.Tasks.Task GetVideo(VideoInfo vi)
        {
            try
            {
                vi.VideoUrl = vi.VideoUrl.Replace("\\", "");
            }
            catch (Exception)
            {
                throw;
            }
        }

        public VideoQuality Quality { get; set; }

        public string Extension { get { return ".mp4"; } }

        public ExtensionStatus ExtensionStatus { get { return ExtensionStatus.ENABLED; } }

        public string UID
        {
            get { return "CollegeHumor"; }
        }

        public string Name
        {
            get { return "CollegeHumor"; }
        }

        public override string ToString()
        {
            return Name;
        }

        public string Description { get { return "Humor intended for college aged students."; } }

        public string[] Domains { get {return new string[] {"collegehumor.com", "www.collegehumor.com"}; } }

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

        public bool IsAdult { get { return false; } }

        public void GetFavicon()
        {
        }

        /// <summary>
        /// This is an iterator, so Get runs only when the sequence is enumerated, and it always
        /// yields exactly one item, which may be null.
        /// </summary>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            yield return Get(url);
        }

        public VideoInfo Get(Uri url)
        {
            WebClient wcColHum = new WebClient();
            string str = wcColHum.DownloadString(url);
            // The lookbehind and lookahead keep only the text between the YouTube embed prefix and
            // the next double quote, which is then used as the v parameter of a watch URL.
            string strRegex = "(?s)(?<=" + Regex.Escape("src=\"//www.youtube.com/embed/") + ").+?(?=\")";
            if (Regex.IsMatch(str, strRegex))
            {
                YouTube _YouTube = new YouTube();
                // Only the first result from the YouTube extension is returned; if it yields
                // nothing, control falls through to the final return null.
                foreach (VideoInfo VI in _YouTube.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}", Regex.Match(str, strRegex).Value))))
                {
                    return VI;
                }
            }
            else
            {
                strRegex = "(?s)(?<=" + Regex.Escape("\"videoID\":\"") + ").+?(?=\")";
                if (Regex.IsMatch(str, strRegex))
                {
                    // The same WebClient is reused, and the page text in str is replaced by the
                    // JSON for the id found above.
                    str = wcColHum.DownloadString(string.Format("http://www.collegehumor.com/moogaloop/video/{0}.json", Regex.Match(str, strRegex).Value));
                    dynamic json = JsonConvert.DeserializeObject(str);
                    // A non-null externalId sends the video to YouTube instead of reading the file
                    // URLs from this JSON.
                    if (json.video.externalId != null)
                    {
                        YouTube _YouTube = new YouTube();
                        foreach (VideoInfo VI in _YouTube.GetVideo(new Uri(string.Format("https://www.youtube.com/watch?v={0}", json.video.externalId))))
                        {
                            return VI;
                        }
                    }
                    else
                    {
                        // The WebM low-quality URL is the default whenever Quality matches none of
                        // the cases below.
                        string strVideoUrl = json.video.webm.low_quality.Value;
                        if (Quality == VideoQuality.QualityHigh || Quality == VideoQuality.Quality720P || Quality == VideoQuality.QualityHigh)
                        {
                            strVideoUrl = json.video.mp4.high_quality.Value;
                        }
                        else if (Quality == VideoQuality.QualityMedium || Quality == VideoQuality.Quality480P)
                        {
                            strVideoUrl = json.video.mp4.low_quality.Value;
                        }
                        else if (Quality == VideoQuality.QualityLow)
                        {
                            // QualityLow selects the WebM high-quality file, not a low-quality
                            // one.
                            strVideoUrl = json.video.webm.high_quality.Value;
                        }

                        return new VideoInfo(this, json.video.title.Value, string.Empty, url, json.video.description.Value, strVideoUrl);
                    }
                }
            }
            // Reached when neither pattern matches the page, so callers can receive null.
            return null;
           
        }

        /// <summary>
        /// Results are lazy, and one download of the tag page feeds both passes below. Each pass
        /// counts from zero against count, so if the post pass stops short of count, the embed pass
        /// can add up to count more. A count of zero or less never equals count1, so every match is
        /// returned.
        /// </summary>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            string strCollegeHumor = "";
            MatchCollection matcoll = null;
            try
            {
                using (WebClient wcCollegeHumor = new WebClient())
                    strCollegeHumor = wcCollegeHumor.DownloadString(string.Format("http://www.collegehumor.com/tag/{0}/videos", Uri.EscapeDataString(query)));
                string strRegex = "(?s)(?<=" + Regex.Escape("<h3><a href=\"/post/") + ").+?(?=\")";
                if (Regex.IsMatch(strCollegeHumor, strRegex))
                {
                    matcoll = Regex.Matches(strCollegeHumor, strRegex);
                }
            }
            catch (Exception)
            {
                throw;
            }
            if (matcoll != null)
            {
                int count1 = 0;
                foreach (Match match in matcoll)
                {
                    yield return Get(new Uri(string.Format("http://www.collegehumor.com/post/{0}", match.Value)));
                    count1++;
                    // yield break ends the whole sequence here, so the embed pass is skipped once
                    // count post links have been returned.
                    if (count == count1)
                    {
                        yield break;
                    }
                }
            }
            matcoll = null;
            try
            {
                // The second pass reuses the tag page text already downloaded, this time looking
                // for links under /embed/.
                string strRegex = "(?s)(?<=" + Regex.Escape("<h3><a href=\"/embed/") + ").+?(?=\")";
                if (Regex.IsMatch(strCollegeHumor, strRegex))
                {
                    matcoll = Regex.Matches(strCollegeHumor, strRegex);
                }
            }
            catch (Exception)
            {
                throw;
            }
            if (matcoll != null)
            {
                int count1 = 0;
                foreach (Match match in matcoll)
                {
                    yield return Get(new Uri(string.Format("http://www.collegehumor.com/embed/{0}", match.Value)));
                    count1++;
                    if (count == count1)
                    {
                        // This break leaves only the loop, and since nothing follows it, the
                        // sequence ends there too.
                        break;
                    }
                }
            }
        }

        public Bitmap Favicon
        {
            get
            {
                return SelriRex.Properties.Resources.collegehumor;
            }
        }
    }
}
