/*
 * Tests seven more site extensions through a small static helper that wraps StubWeb. Page checks
 * the one video a URL gives against its owner UID, title and description, Media resolves it
 * through its own extension and compares the download with the expected file, and Search returns
 * just the hit titles. Each site has its own test class in the "web" collection, so all of them
 * reuse the single StubWeb fixture and run one after another.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SVD.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>Runs the extensions of Mpora, HypeAngel, Videobash, StreetFire, Break, ClipMoon and
    /// eBaumsWorld against their stand-in sites, as the program runs them.</summary>
    internal static class Sites6a
    {
        /// <summary>The one video that the extension gives for a page URL, checked against the catalogue.</summary>
        public static VideoInfo Page(string uid, string url, string owner, string title, string description)
        {
            // Single inside StubWeb.Page fails when the page gives no video or more than one,
            // before any field is checked.
            VideoInfo vi = StubWeb.Page(uid, url);
            // The owner is passed in separately because some pages give a video that belongs to
            // another extension, such as Mpora's YouTube-linked page.
            Assert.Equal(owner, vi.Extension.UID);
            Assert.Equal(title, vi.Name);
            Assert.Equal(description, vi.Description);
            return vi;
        }

        /// <summary>Asks the video's own extension for the media address, as the download list does,
        /// and checks that the address gives the stand-in's media file.</summary>
        public static async Task Media(VideoInfo vi, string name, string ext)
        {
            // Fetch makes the video's owning extension fill VideoUrl, so a YouTube-owned video is
            // resolved by the YouTube extension even when Mpora or HypeAngel read the page.
            byte[] got = await StubWeb.Fetch(vi);
            Assert.Equal(StubWeb.Media(name, ext), got);
        }

        public static string[] Search(string uid, string query, int count)
        {
            // ToArray runs the search once and gives an array that Assert.Equal compares element
            // by element, so both order and count matter.
            return StubWeb.Extension(uid).Search(query, count).Select(v => v.Name).ToArray();
        }
    }

    [Collection("web")]
    public class MporaTests
    {
        /// <summary>
        /// The first two rows are Mpora's own videos; the third page links a YouTube video and must
        /// come back owned by the YouTube extension.
        /// </summary>
        [Theory]
        [InlineData("http://mpora.com/videos/AAbigwave001", "Mpora", "Big Wave Surfing at Nazare", "Riders tow into the biggest swell of the winter.")]
        [InlineData("http://www.mpora.com/videos/AAnight00002", "Mpora", "Night Surfing in Biarritz", "Floodlit waves on the Basque coast.")]
        [InlineData("http://mpora.com/videos/AAskate00003", "YouTube", "Skate Park Session", "A bowl session filmed for YouTube.")]
        public void PageGivesItsVideoOrTheLinkedYouTubeVideo(string url, string owner, string title, string description)
        {
            Sites6a.Page("Mpora", url, owner, title, description);
        }

        [Theory]
        [InlineData(VideoQuality.Quality144P, "mobile")]
        [InlineData(VideoQuality.QualityMedium, "sd")]
        [InlineData(VideoQuality.QualityHigh, "hd")]
        public async Task GetVideoPicksTheEncodingOfTheQuality(VideoQuality quality, string encoding)
        {
            // Quality is set on vi.Extension, the same shared Mpora instance that read the page,
            // before Media asks it to resolve the address; the expected file name carries the
            // encoding for that level.
            VideoInfo vi = StubWeb.Page("Mpora", "http://mpora.com/videos/AAbigwave001");
            vi.Extension.Quality = quality;
            await Sites6a.Media(vi, "mpora-AAbigwave001-" + encoding, "mp4");
        }

        [Fact]
        public async Task YouTubeLinkedVideoDownloadsFromYouTube()
        {
            // This calls GetVideo(Uri) directly rather than Sites6a.Page, so no title check is
            // made here; only the download must be the YouTube file for the linked id.
            VideoInfo vi = StubWeb.Extension("Mpora").GetVideo(new Uri("http://mpora.com/videos/AAskate00003")).Single();
            await Sites6a.Media(vi, "youtube-MpSkate0003-Quality144P", "mp4");
        }

        [Fact]
        public void SearchGivesTheMatchingVideos()
        {
            Assert.Equal(new[] { "Big Wave Surfing at Nazare", "Night Surfing in Biarritz" }, Sites6a.Search("Mpora", "surfing", 10));
            // The same query with a count of 1 must stop after the first of the two hits.
            Assert.Equal(new[] { "Big Wave Surfing at Nazare" }, Sites6a.Search("Mpora", "surfing", 1));
        }
    }

    [Collection("web")]
    public class HypeAngelTests
    {
        [Theory]
        [InlineData("http://www.hypeangel.com/video/HaKite00001", "HaKite00001", "Kite Surfing Jump Record", "A kiter clears twenty metres over the reef.")]
        [InlineData("http://hypeangel.com/video/HaBase00002", "HaBase00002", "Base Jump from the Eiger", "Wingsuit flight down the north face.")]
        // An embed address without a query string.
        [InlineData("http://www.hypeangel.com/video/HaSurf00003", "HaSurf00003", "Surfing the Nazare Wave", "A tow-in ride on the biggest wave.")]
        public async Task PageGivesTheEmbeddedYouTubeVideo(string url, string id, string title, string description)
        {
            // Every HypeAngel page must give a video owned by the YouTube extension, and the media
            // name is built from the id column.
            VideoInfo vi = Sites6a.Page("HypeAngel", url, "YouTube", title, description);
            await Sites6a.Media(vi, "youtube-" + id + "-Quality144P", "mp4");
        }

        [Fact]
        public void SearchRunsOnGrindTVWhosePagesEmbedNoYouTubePlayerSoEachHitIsNull()
        {
            // Assert.Equal compares element by element, so the single-null array demands exactly
            // one search result and that it be null.
            Assert.Equal(new VideoInfo[] { null }, StubWeb.Extension("HypeAngel").Search("kiteboarding", 10));
        }
    }

    [Collection("web")]
    public class VideobashTests
    {
        [Fact]
        public async Task PageGivesTheVideoAndItsMedia()
        {
            VideoInfo vi = Sites6a.Page("Videobash", "http://videobash.com/video_show/dog-steals-pizza-2871302", "Videobash",
                "Dog Steals a Pizza", "The dog waits until everyone looks away.");
            await Sites6a.Media(vi, "videobash-2871302", "mp4");
        }

        [Fact]
        public void SearchGivesTheMatchingVideos()
        {
            Assert.Equal(new[] { "Cat Fails the Jump", "Cat Meets a Cucumber" }, Sites6a.Search("Videobash", "cat", 10));
        }
    }

    [Collection("web")]
    public class StreetFireTests
    {
        [Theory]
        [InlineData("http://www.streetfire.net/video/race-crash-monza_63932.htm")]
        [InlineData("http://streetfire.com/video/race-crash-monza_63932.htm")]
        public async Task PageGivesTheEmbeddedYouTubeVideo(string url)
        {
            // Both hosts, streetfire.net and streetfire.com, must lead to the same YouTube video.
            VideoInfo vi = Sites6a.Page("StreetFire", url, "YouTube", "Race Crash at Monza", "A touch at the first chicane ends the race.");
            await Sites6a.Media(vi, "youtube-SfCrash0002-Quality144P", "mp4");
        }

        [Fact]
        public void SearchGivesTheMatchingVideosFromYouTube()
        {
            // ToArray keeps a single run of the search for both assertions below.
            var found = StubWeb.Extension("StreetFire").Search("drift", 10).ToArray();
            Assert.Equal(new[] { "Drift Battle in Tokyo", "Drift School Day" }, found.Select(v => v.Name));
            // Unlike the other sites in this file, every StreetFire hit must be owned by the
            // YouTube extension.
            Assert.All(found, v => Assert.Equal("YouTube", v.Extension.UID));
        }
    }

    [Collection("web")]
    public class BreakTests
    {
        [Fact]
        public async Task PageGivesTheVideoAndItsMedia()
        {
            VideoInfo vi = Sites6a.Page("Break", "http://www.break.com/video/goat-on-a-trampoline-2794342", "Break",
                "Goat on a Trampoline", "The goat refuses to stop bouncing.");
            await Sites6a.Media(vi, "break-2794342", "mp4");
        }

        [Fact]
        public void SearchGivesTheMatchingVideos()
        {
            Assert.Equal(new[] { "Skateboard Stair Fail", "Bike Jump Fail" }, Sites6a.Search("Break", "fail", 10));
        }
    }

    [Collection("web")]
    public class ClipMoonTests
    {
        [Fact]
        public async Task PageGivesTheVideoAndItsMedia()
        {
            VideoInfo vi = Sites6a.Page("ClipMoon", "http://clipmoon.com/videos/b7c3e9f1/baby-laughs-at-paper.html", "ClipMoon",
                "Baby Laughs at Paper", "Tearing paper never gets old.");
            // ClipMoon's media file is expected as flv, while the other own-video sites here give
            // mp4.
            await Sites6a.Media(vi, "clipmoon-b7c3e9f1", "flv");
        }

        [Fact]
        public void SearchGivesTheMatchingVideos()
        {
            Assert.Equal(new[] { "Parrot Sings Opera", "Parrot Dances Salsa" }, Sites6a.Search("ClipMoon", "parrot", 10));
        }
    }

    [Collection("web")]
    public class eBaumsWorldTests
    {
        [Fact]
        public async Task PageGivesTheVideoAndItsMedia()
        {
            VideoInfo vi = Sites6a.Page("eBaumsWorld", "http://www.ebaumsworld.com/video/watch/84012346/", "eBaumsWorld",
                "Squirrel Raids the Bird Feeder", "Every guard in the yard fails.");
            await Sites6a.Media(vi, "ebaumsworld-84012346", "mp4");
        }

        [Fact]
        public void SearchGivesTheMatchingVideos()
        {
            Assert.Equal(new[] { "Trampoline Backflip Gone Wrong", "Backflip off a Boat" }, Sites6a.Search("eBaumsWorld", "backflip", 10));
        }
    }
}
