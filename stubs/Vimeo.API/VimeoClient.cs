// Stand-in for the Vimeo API client library (namespace Vimeo.API), which no package registry
// serves. It has only the members that SVD/src/SVD/Exensions/Vimeo.cs calls, and asks the
// Vimeo REST API (v2, JSON) over HTTP for a video's details and for a search.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Vimeo.API
{
    public class VimeoClient
    {
        public enum VideosSortMethod { relevant }

        private const string ApiUrl = "https://vimeo.com/api/rest/v2?format=json&method=";
        private readonly string consumerKey;

        public VimeoClient(string consumerKey, string consumerSecret, string permission)
        {
            this.consumerKey = consumerKey;
        }

        /// <summary>The video's details, or null when the API does not answer "ok".</summary>
        public Video vimeo_videos_getInfo(string videoId)
        {
            JObject reply = Call("vimeo.videos.getInfo&video_id=" + Uri.EscapeDataString(videoId));
            return reply == null ? null : Video.From((JObject)reply["video"][0]);
        }

        public Videos vimeo_videos_search(bool fullResponse, int page, int perPage, string query, VideosSortMethod sort, string userId)
        {
            string args = string.Format("vimeo.videos.search&query={0}&page={1}&per_page={2}&sort={3}&full_response={4}",
                Uri.EscapeDataString(query), page, perPage, sort, fullResponse ? 1 : 0);
            if (!string.IsNullOrEmpty(userId))
                args += "&user_id=" + Uri.EscapeDataString(userId);
            JObject reply = Call(args);
            if (reply == null)
                return null;
            Videos videos = new Videos();
            videos.AddRange(reply["videos"]["video"].Select(v => Video.From((JObject)v)));
            return videos;
        }

        private JObject Call(string args)
        {
            using (WebClient client = new WebClient())
            {
                JObject reply = JObject.Parse(client.DownloadString(ApiUrl + args + "&oauth_consumer_key=" + Uri.EscapeDataString(consumerKey)));
                return (string)reply["stat"] == "ok" ? reply : null;
            }
        }
    }

    public static class AdvancedAPI
    {
        /// <summary>The last all-digit path segment of a vimeo.com URL, e.g. 123 of https://vimeo.com/channels/x/123.</summary>
        public static string GetVimeoVideoIdFromURL(string url)
        {
            return new Uri(url).Segments.Select(s => s.TrimEnd('/')).LastOrDefault(s => Regex.IsMatch(s, "^[0-9]+$"));
        }
    }

    public class Video
    {
        public string id;
        public string title;
        public string description;
        public List<Url> urls = new List<Url>();

        internal static Video From(JObject v)
        {
            Video video = new Video { id = (string)v["id"], title = (string)v["title"], description = (string)v["description"] };
            video.urls.AddRange(v["urls"]["url"].Select(u => new Url { Value = (string)u["_content"] }));
            return video;
        }

        public class Url
        {
            public string Value;
        }
    }

    public class Videos : List<Video> { }
}
