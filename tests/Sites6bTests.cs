/*
 * Checks eight more extensions through StubWeb, synchronously. Page URLs must give one video owned
 * by the same extension with the expected title, description and unchanged Uri, and resolving it
 * must lead to the expected media bytes. Quality levels must choose particular files, and searches
 * must give the expected titles, all owned by the searching extension. Quality changes are undone
 * in finally blocks because the extension instances are shared across tests.
 */
using System;
using System.Linq;
using SVD.Extensions;
using Xunit;
using static Tests.StubWeb;

namespace Tests
{
    /// <summary>
    /// IGN, ThatsHow, Blip, FunnyOrDie, EpicTV, StupidVideos, TED and Pornhost, as the plug-in
    /// exports them, against their stand-in sites in stubs/web.
    /// </summary>
    [Collection("web")]
    public class Sites6bTests
    {
        private static void AssertMedia(VideoInfo vi, string name, string ext)
        {
            // Result blocks until Fetch finishes, which lets these tests stay void; a failure
            // inside Fetch then surfaces wrapped in an AggregateException rather than as the
            // original exception.
            byte[] got = StubWeb.Fetch(vi).Result;
            Assert.Equal(StubWeb.Media(name, ext), got);
        }

        [Theory]
        [InlineData("IGN", "http://ign.com/videos/2014/12/01/halo-review", "Halo Review", "Our verdict on Halo.")]
        [InlineData("ThatsHow", "http://www.thatshow.com/video/1201/fix-a-dripping-tap.html", "Fix a Dripping Tap", "How to fix a dripping tap.")]
        [InlineData("Blip", "http://www.blip.tv/show/space-pirates-episode-one-6543210", "Space Pirates Episode One", "The crew meets.")]
        // FunnyOrDie, TED and Pornhost read the page title as the description too.
        [InlineData("FunnyOrDie", "http://www.funnyordie.com/videos/abc123/funny-cat-sketch", "Funny Cat Sketch", "Funny Cat Sketch")]
        [InlineData("EpicTV", "http://epictv.com/videos/surf-big-wave", "Surf the Big Wave", "Big waves at Nazare.")]
        [InlineData("StupidVideos", "http://www.stupidvideos.com/video/animals/4101/Stupid_Cat_Jumps", "Stupid Cat Jumps", "A cat misses the sofa.")]
        [InlineData("TED", "https://www.ted.com/talks/ocean_ideas", "Big Ideas for the Ocean", "Big Ideas for the Ocean")]
        [InlineData("Pornhost", "http://pornhost.com/12345", "Beach Volleyball Match", "Beach Volleyball Match")]
        public void PageUrlGivesTheCataloguesVideo(string uid, string url, string title, string description)
        {
            VideoInfo vi = Page(uid, url);
            Assert.Equal(uid, vi.Extension.UID);
            Assert.Equal(title, vi.Name);
            Assert.Equal(description, vi.Description);
            // Uri equality means the video keeps the exact page address it was read from, such as
            // the https TED URL.
            Assert.Equal(new Uri(url), vi.Uri);
        }

        [Theory]
        [InlineData("IGN", "http://www.ign.com/videos/2014/12/01/zelda-gameplay-demo", "ign-zelda-gameplay-demo", "mp4")]
        [InlineData("ThatsHow", "http://thatshow.com/video/1202/paint-a-fence.html", "thatshow-1202", "flv")]
        [InlineData("Blip", "http://blip.tv/show/space-pirates-episode-two-6543211", "blip-6543211", "mp4")]
        [InlineData("FunnyOrDie", "http://www.funnyordie.com/videos/def456/office-prank-gone-wrong", "funnyordie-def456", "mp4")]
        // A page with one source tag.
        [InlineData("FunnyOrDie", "http://www.funnyordie.com/videos/jkl012/short-mime-skit", "funnyordie-jkl012", "mp4")]
        [InlineData("EpicTV", "http://www.epictv.com/videos/ski-powder-day", "epictv-ski-powder-day", "mp4")]
        [InlineData("StupidVideos", "http://stupidvideos.com/video/animals/4102/Skateboard_Fail", "stupidvideos-4102", "flv")]
        [InlineData("TED", "http://www.ted.com/talks/school_creativity", "ted-school_creativity", "mp4")]
        [InlineData("Pornhost", "http://www.pornhost.com/12346", "pornhost-12346", "mp4")]
        public void GetVideoLeavesAUrlOfTheMedia(string uid, string url, string name, string ext)
        {
            // The rows mix hosts with and without www; ThatsHow and StupidVideos expect flv and
            // the others mp4.
            AssertMedia(Page(uid, url), name, ext);
        }

        // FunnyOrDie: a named level takes the second source, anything else the last one.
        // EpicTV: 1080p (or 240p) takes the second file, 720p the third, others the first.
        [Theory]
        [InlineData("FunnyOrDie", "http://www.funnyordie.com/videos/abc123/funny-cat-sketch", VideoQuality.QualityHigh, "funnyordie-abc123-hd")]
        [InlineData("EpicTV", "http://www.epictv.com/videos/surf-big-wave", VideoQuality.Quality1080P, "epictv-surf-big-wave-1080p")]
        [InlineData("EpicTV", "http://www.epictv.com/videos/surf-big-wave", VideoQuality.Quality720P, "epictv-surf-big-wave-720p")]
        public void QualityChoosesTheFile(string uid, string url, VideoQuality quality, string name)
        {
            IExtensionContract ext = StubWeb.Extension(uid);
            // This saves the current level so that the finally restores exactly what was set
            // before, not a fixed default; the instance comes from StubWeb's static manager and is
            // shared by every test.
            VideoQuality old = ext.Quality;
            ext.Quality = quality;
            try
            {
                AssertMedia(Page(uid, url), name, "mp4");
            }
            finally
            {
                ext.Quality = old;
            }
        }

        [Fact]
        public void ThatsHowHandsAYouTubeEmbedToYouTube()
        {
            // The result keeps ThatsHow's title and description but is owned by the YouTube
            // extension, so AssertMedia resolves it through YouTube and expects the file named
            // from vi.id.
            VideoInfo vi = Page("ThatsHow", "http://www.thatshow.com/video/1203/tile-a-bathroom-floor.html");
            Assert.Equal("YouTube", vi.Extension.UID);
            Assert.Equal("ThatsHowTile", vi.id);
            Assert.Equal("Tile a Bathroom Floor", vi.Name);
            Assert.Equal("How to lay floor tiles.", vi.Description);
            AssertMedia(vi, "youtube-ThatsHowTile-Quality144P", "mp4");
        }

        [Theory]
        [InlineData("IGN", "halo", 10, "Halo Launch Trailer|Halo Review")]
        [InlineData("ThatsHow", "fence", 5, "Paint a Fence")]
        [InlineData("Blip", "space pirates", 1, "Space Pirates Episode One")]
        [InlineData("FunnyOrDie", "funny sketch", 5, "Funny Cat Sketch|Funny Dog Sketch")]
        [InlineData("StupidVideos", "stupid", 5, "Stupid Cat Jumps|Stupid Dog Tricks")]
        [InlineData("TED", "big ideas", 5, "Big Ideas for the Ocean|Big Ideas for Cities")]
        [InlineData("Pornhost", "beach", 1, "Beach Volleyball Match")]
        public void SearchGivesTheMatchingVideos(string uid, string query, int count, string titles)
        {
            // ToList runs the search once, so the name check and the owner check see the same
            // hits. The count column caps them: Blip's "space pirates" with a count of 1 gives
            // only Episode One.
            var found = StubWeb.Extension(uid).Search(query, count).ToList();
            Assert.Equal(titles.Split('|'), found.Select(v => v.Name));
            // Every hit must be owned by the extension that searched, so none of these searches
            // may hand results over to another site's extension.
            Assert.All(found, v => Assert.Equal(uid, v.Extension.UID));
        }

        // Their result pages hold no result list when nothing matches.
        [Theory]
        [InlineData("IGN")]
        [InlineData("Blip")]
        public void SearchWithoutHitsGivesNothing(string uid)
        {
            // IGN and Blip must give an empty sequence, not an error, for a query that matches
            // nothing.
            Assert.Empty(StubWeb.Extension(uid).Search("no such video", 10));
        }

        [Fact]
        public void EpicTVSearchYieldsNothingByItsOwnCode()
        {
            // EpicTV must return nothing even for "surf", a word in the title of its own page
            // "Surf the Big Wave".
            Assert.Empty(StubWeb.Extension("EpicTV").Search("surf", 5));
        }
    }
}
