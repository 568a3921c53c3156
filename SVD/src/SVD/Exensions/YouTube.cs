/*
 * Adapts YouTube to the program's extension contract and is exported through MEF as an
 * IExtensionContract, so it can be discovered at run time. Searches and playlist URLs are read as
 * GData syndication feeds by ParseGDataFeed, while a single-video URL has its entry document read
 * directly, and each hit becomes a VideoInfo. The async GetVideo(VideoInfo) resolves the stream
 * address separately: it asks YouTubeGetter for the configured Quality and writes the result into
 * that same VideoInfo. PreferList and Quality are settable state read by these calls, and UserName
 * and Password pass straight through to YouTubeGetter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Linq;
using System.Net;
using SVD.Extensions;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.XPath;
using System.Xml;
using System.ServiceModel.Syndication;
using System.Web;
using SelriRex;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.IO;
using System.Threading.Tasks;
using SelriRex.Properties;

namespace SVD.Exensions
{
    /// <summary>
    /// This class parses YouTube.com
    /// </summary>
    [Export(typeof(IExtensionContract))]
    public class YouTube : IExtensionContract
    {
        /// <summary>
        /// РегВыр для проверки типа ссылки (Видео)
        /// </summary>
        private const string vidRegExp = @"#(?<=v=)[a-zA-Z0-9-]+(?=&)|(?<=v\/)[^&\n]+|(?<=v=)[^&\n]+|(?<=youtu.be/)[^&\n]+#";

        /// <summary>
        /// РегВыр для проверки типа ссылки (Плейлист)
        /// </summary>
        private const string listRegExp = @"#(?<=list=)[a-zA-Z0-9-]+(?=&)|(?<=list\/)[^&\n]+|(?<=list=)[^&\n]+|(?<=youtu.be/)[^&\n]+#";


        /// <summary>
        /// Устанавливает, должен ли этот расширение быть виден без предупреждний о 18+ (IsAdult)
        /// </summary>
        public bool IsAdult
        {
            get { return false; }
        }

        /// <summary>
        /// Имя класса, используется для того, чтобы дать имя папки для этого расширения в кэше
        /// </summary>
        public string UID
        {
            get { return "YouTube"; }
        }

        /// <summary>
        /// Флаг статуса
        /// </summary>
        public ExtensionStatus ExtensionStatus
        {
            get { return ExtensionStatus.ENABLED; }
        }

        /// <summary>
        /// Имя расширения
        /// </summary>
        public string Name
        {
            get { return "YouTube"; }
        }

        /// <summary>
        /// Краткое описание, но его лучше сделать как в Википедии
        /// </summary>
        public string Description
        {
            get { return "YouTube is a video-sharing website headquartered in San Bruno, California. The service was created by three former PayPal employees in February 2005 and has been owned by Google since late 2006."; }
        }

        /// <summary>
        /// Домены, которые расширение может обработать
        /// </summary>
        public string[] Domains
        {
            // A new array is built on every get, so changing a returned array does not affect what
            // later callers see.
            get { return new string[] { "youtube.com", "www.youtube.com" }; }
        }

        /// <summary>
        /// Получить иконку (фавикон)
        /// </summary>
        public void GetFavicon()
        {
        }

        /// <summary>
        /// Поиск видео по запросу и максимальному количеству результатов
        /// </summary>
        /// <param name="query">Запрос</param>
        /// <param name="count">Максимальное количество результатов</param>
        public IEnumerable<VideoInfo> Search(string query, int count)
        {
            // The query is URL-encoded and count is sent as max-results, so the service caps the
            // number of results; being an iterator, nothing is requested until the caller starts
            // enumerating.
            foreach (var vi in ParseGDataFeed(string.Format("https://gdata.youtube.com/feeds/api/videos?q={0}&max-results={1}&v=2", HttpUtility.UrlEncode(query), count.ToString())))
            {
                yield return vi;
            }
        }

        /// <summary>
        /// Пароль
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// Логин
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Получение ссылки на видео
        /// </summary>
        /// <param name="vi">Видео</param>
        public async Task GetVideo(VideoInfo vi)
        {
            try
            {
                #region Getting info about video

                YouTubeUri uri;
                // Quality comes from the property of the same name, and the credentials are passed
                // through unchanged.
                uri = await YouTubeGetter.GetVideoUriAsync(vi.id, Quality, UserName, Password);
                // A null result means no stream in the requested quality, so a second request is
                // made for Quality360P.
                if (uri == null)
                {
                    uri = await YouTubeGetter.GetVideoUriAsync(vi.id, VideoQuality.Quality360P, UserName, Password);
                }

                #endregion

                // VideoUrl gets the original string of the URI from whichever request answered;
                // the VideoInfo passed in is changed in place and nothing is returned.
                vi.VideoUrl = uri.Uri.OriginalString;
            }
            catch (Exception)
            {
                // throw; rethrows the same exception with its stack trace, so callers see failures
                // from YouTubeGetter as they were raised.
                throw;
            }
        }

        /// <summary>
        /// Расширение файла видео
        /// </summary>
        public string Extension
        {
            get { return ".mp4"; }
        }

        /// <summary>
        /// Получить информацию о видео или плейлисте
        /// </summary>
        /// <param name="url">УРЛ видео/листа</param>
        public IEnumerable<VideoInfo> GetVideo(Uri url)
        {
            bool playlist = false;

            // With PreferList off, playlist stays false, so a URL holding both a video id and a
            // list id is handled as one video; with it on, a list match wins.
            if (PreferList)
            {
                playlist = Regex.IsMatch(url.OriginalString, listRegExp);
            }

            string gdataLink = "";
            // The lookbehinds keep the v= prefix out of the match, so the match Value is the id
            // itself: for watch?v=abc123&list=XYZ the v= alternative yields abc123, stopping at
            // the ampersand.
            if (!playlist && Regex.IsMatch(url.OriginalString, vidRegExp))
            {   // only one video
                string name = "";
                string description = "";
                string id = "";
                try
                {
                    WebClient wc = new WebClient();
                    id = Regex.Match(url.OriginalString, vidRegExp).Value;
                    // The id goes into the single-entry URL, whose root element the XPath below
                    // expects to be an entry.
                    gdataLink = @"http://gdata.youtube.com/feeds/api/videos/" + id + "?v=2";

                    XDocument xnodes = XDocument.Load(gdataLink);
                    XmlNamespaceManager namespaceManager = new XmlNamespaceManager(new NameTable());
                    // The root's namespace is bound to prefix t because XPath 1.0 cannot match
                    // elements in a default namespace without a prefix.
                    namespaceManager.AddNamespace("t", xnodes.Root.Name.NamespaceName);
                    XElement entry = xnodes.XPathSelectElement("/t:entry", namespaceManager);
                    // If the entry has no title, the selection returns null and reading Value
                    // throws.
                    name = xnodes.XPathSelectElement("/t:entry/t:title", namespaceManager).Value;
                    // The media prefix is looked up among the entry's in-scope declarations; if
                    // the document doesn't declare it, the description stays empty.
                    var ns = entry.GetNamespaceOfPrefix("media");

                    if (ns != null)
                    {
                        XElement group = entry.Element(ns.GetName("group"));
                        if (group != null)
                        {
                            XElement element = group.Element(ns.GetName("description"));
                            if (element != null)
                            {
                                description = element.Value;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                // The yield sits outside the try because C# does not allow yield return inside a
                // try block that has a catch clause.
                yield return new VideoInfo(this, name, id, url, description, "");
            }
            else
            {                    
                // Reached when the URL is not a single video or PreferList found a list; the list
                // id is matched again for each page.
                if (Regex.IsMatch(url.OriginalString, listRegExp))
                {
                    int videosdone = 0;
                    int numberOfVideos = 0;
                    // Pages of 50 are fetched lazily as the caller enumerates, until one comes
                    // back empty: the first request has no start-index, the second asks for
                    // start-index=51, the third for 101.
                    do
                    {
                        // Reset for each page so the loop condition counts only the current page's
                        // items.
                        numberOfVideos = 0;
                        if (videosdone != 0)
                        {
                            gdataLink = @"http://gdata.youtube.com/feeds/api/playlists/" + Regex.Match(url.OriginalString, listRegExp).Value + "?max-results=50&start-index=" + (videosdone + 1).ToString() + "&v=2";
                        }
                        else
                        {
                            gdataLink = @"http://gdata.youtube.com/feeds/api/playlists/" + Regex.Match(url.OriginalString, listRegExp).Value + "?max-results=50&v=2";
                        }

                        videosdone += 50;

                        foreach (var vi in ParseGDataFeed(gdataLink))
                        {
                            numberOfVideos++;
                            yield return vi;
                        }
                    } while (numberOfVideos != 0);
                }
                else
                {
                    // Neither pattern matched, so the URL is rejected with the extension's name in
                    // the message.
                    throw new SystemException(Name + " cant parse URL: " + url.OriginalString);
                }
            }
        }

        /// <summary>
        /// Предпочитать плейлист, если ссылка содержит и видео, и плейлист
        /// </summary>
        public bool PreferList { get; set; }

        /// <summary>
        /// Качество
        /// </summary>
        public VideoQuality Quality { get; set; }

        /// <summary>
        /// Разбирает GData-ленту и возвращает найденные в ней видео
        /// </summary>
        /// <param name="gdataLink">URL на XML</param>
        private IEnumerable<VideoInfo> ParseGDataFeed(string gdataLink)
        {
            // The whole feed is loaded before any item is yielded, so a load failure surfaces on
            // the caller's first MoveNext.
            SyndicationFeed feed = null;

            try
            {
                using (XmlReader reader = XmlReader.Create(gdataLink))
                {
                    feed = SyndicationFeed.Load(reader);
                }
            }
            catch (Exception)
            {

                throw;
            }

            string id = "";
            string description = "";

            foreach (SyndicationItem item in feed.Items)
            {
                // Reset for each item so an item without a media description does not inherit the
                // previous item's text.
                description = "";
                try
                {
                    SyndicationElementExtensionCollection ext_c = item.ElementExtensions;
                    // Only the first extension whose local name is group is read; its namespace is
                    // not checked here.
                    SyndicationElementExtension ext = ext_c.FirstOrDefault(ee => ee.OuterName == "group");
                    if (ext != null)
                    {
                        XElement ext_value = ext.GetObject<XElement>();
                        // A fresh reader over the extension feeds an XPath document, which is
                        // queried with the Media RSS namespace bound to the media prefix.
                        XPathNavigator navigator = new XPathDocument(ext.GetReader()).CreateNavigator();
                        XmlNamespaceManager nsmanager = new XmlNamespaceManager(navigator.NameTable);
                        nsmanager.AddNamespace("media", "http://search.yahoo.com/mrss/");

                        // If several description nodes exist, the loop leaves the text of the last
                        // one.
                        foreach (XPathNavigator description_node in navigator.Select("//media:description", nsmanager))
                        {
                            description = description_node.Value;
                        }
                    }

                    // The id is taken from the item's first link using the same pattern as
                    // single-video URLs; an item with no links throws here.
                    id = Regex.Match(item.Links[0].Uri.OriginalString, vidRegExp).Value;
                }
                catch (Exception)
                {
                    throw;
                }

                // The yield is outside the try for the same language reason as in GetVideo, and it
                // uses the first link as the video's URL.
                yield return new VideoInfo(this, item.Title.Text, id, item.Links[0].Uri, description, "");
            }
        }

        /// <summary>
        /// Возвращает имя расширения
        /// </summary>
        public override string ToString()
        {            
            return Name;
        }

        /// <summary>
        /// Иконка
        /// </summary>
        public Bitmap Favicon
        {
            // The icon is read from the project's resources on each get.
            get { return Resources.youtube; }
        }
    }
}
