/*
 * Drives each site extension end to end through StubWeb. A page URL must yield exactly one video
 * with the expected owner, title and description, and resolving that video through its own
 * extension must lead to a download whose bytes equal the named media file. Further theories pin
 * search results and their order, the count limit, and which file each quality level selects. The
 * "web" collection shares one StubWeb fixture and its proxy and keeps these tests from running in
 * parallel with each other, which matters because Quality is set on extension instances that every
 * test shares.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SVD.Extensions;
using Xunit;
using static Tests.StubWeb;

namespace Tests
{
    /// <summary>Bofunk, OVGuide, MSN, GrindTV, Metacafe, Vidmax and FishingVideo against their
    /// stand-ins in stubs/web.</summary>
    [Collection("web")]
    public class Sites5aTests
    {
        /// <summary>
        /// Each row gives the extension UID, a page URL (http and https, with and without www), the
        /// expected title and description, and the media file name and extension that the download
        /// must match. The owner must be the same UID, so each of these pages holds the site's own
        /// video.
        /// </summary>
        [Theory]
        [InlineData("Bofunk", "http://www.bofunk.com/video/20417/skateboarding_goat.html", "Skateboarding Goat", "A goat rides a skateboard & falls off", "bofunk-20417", "flv")]
        [InlineData("Bofunk", "https://bofunk.com/video/20533/office_chair_jousting.html", "Office Chair Jousting", "Two clerks joust on office chairs", "bofunk-20533", "flv")]
        [InlineData("MSN", "http://www.msn.com/en-us/video/news/volcano-erupts-at-dawn/vi-AAkT3rX", "Volcano Erupts at Dawn", "Lava lights up the morning sky", "msn-AAkT3rX", "mp4")]
        [InlineData("MSN", "https://msn.com/en-us/video/news/puppy-meets-snow/vi-AAkU8pQ", "Puppy Meets Snow", "A puppy sees snow for the first time", "msn-AAkU8pQ", "mp4")]
        [InlineData("GrindTV", "http://www.grindtv.com/action/video/pipeline-barrel/", "Pipeline Barrel Ride", "A long barrel at Pipeline", "grindtv-pipeline-barrel", "mp4")]
        [InlineData("GrindTV", "https://grindtv.com/action/video/halfpipe-double/", "Halfpipe Double Cork", "A snowboarder lands a double cork", "grindtv-halfpipe-double", "mp4")]
        [InlineData("Metacafe", "http://www.metacafe.com/watch/11873401/juggling_chainsaws/", "Juggling Chainsaws", "A street artist juggles three chainsaws", "metacafe-11873401", "mp4")]
        [InlineData("Metacafe", "https://metacafe.com/watch/11873402/", "Parrot Sings Opera", "A grey parrot hits the high notes", "metacafe-11873402", "mp4")]
        [InlineData("Vidmax", "http://vidmax.com/video/58211-trampoline-backflip-fail", "Trampoline Backflip Fail", "The backflip did not go as planned", "vidmax-58211", "mp4")]
        [InlineData("Vidmax", "https://www.vidmax.com/video/58212-motorcycle-wheelie-crash", "Motorcycle Wheelie Crash", "A wheelie ends in the hedge", "vidmax-58212", "mp4")]
        [InlineData("FishingVideo", "http://video-fishing.com/largemouth-bass-topwater/", "Largemouth Bass Topwater", "Bass strike a popper at sunrise", "fishingvideo-largemouth-bass-topwater", "mp4")]
        [InlineData("FishingVideo", "https://www.video-fishing.com/ice-fishing-walleye/", "Ice Fishing Walleye", "Walleye through the ice", "fishingvideo-ice-fishing-walleye", "mp4")]
        public async Task PageGivesTheSitesOwnVideoAndItsMedia(string uid, string url, string title, string description, string media, string ext)
        {
            VideoInfo vi = Page(uid, url);
            Assert.Equal(new[] { uid, title, description }, new[] { vi.Extension.UID, vi.Name, vi.Description });
            // Fetch first lets vi.Extension fill VideoUrl and then downloads that address, so both
            // the resolving step and the address it yields are under test.
            byte[] got = await Fetch(vi);
            Assert.Equal(StubWeb.Media(media, ext), got);
        }

        /// <summary>
        /// Here the owner is another site (YouTube, Vimeo or EpicTV), so Fetch resolves the video
        /// through that site's extension instead of the one that read the page. Each YouTube row
        /// expects the file named with the Quality144P suffix.
        /// </summary>
        [Theory]
        [InlineData("OVGuide", "http://www.ovguide.com/watch/river-otters", "YouTube", "River Otters Holding Hands", "Two otters drift asleep on the water", "youtube-OvgOtters01-Quality144P")]
        [InlineData("OVGuide", "https://ovguide.com/watch/glacier-timelapse", "Vimeo", "Glacier Calving Season", "A year of a glacier in one minute", "vimeo-70040101")]
        [InlineData("GrindTV", "http://www.grindtv.com/action/video/kite-jump/", "YouTube", "Kiteboarding Mega Jump", "Twenty meters over the lagoon", "youtube-GrindKite01-Quality144P")]
        [InlineData("GrindTV", "http://www.grindtv.com/action/video/canyon-descent/", "Vimeo", "Canyon Bike Descent", "Downhill through a red canyon", "vimeo-70040202")]
        [InlineData("GrindTV", "http://www.grindtv.com/action/video/couloir-ski/", "EpicTV", "Couloir Freeride Line", "Steep skiing in a narrow couloir", "epictv-couloir-ski-line")]
        [InlineData("Metacafe", "http://www.metacafe.com/watch/11873403/domino_world_record/", "YouTube", "Domino World Record", "Half a million dominoes fall", "youtube-CafeDomino1-Quality144P")]
        [InlineData("FishingVideo", "http://video-fishing.com/marlin-offshore/", "YouTube", "Blue Marlin Offshore", "A marlin jumps behind the boat", "youtube-FishMarlin1-Quality144P")]
        [InlineData("FishingVideo", "http://video-fishing.com/fly-casting-trout/", "Vimeo", "Fly Casting Trout", "Dry flies on a mountain stream", "vimeo-70040303")]
        public async Task PageWithAnotherSitesPlayerGivesThatSitesVideo(string uid, string url, string site, string title, string description, string media)
        {
            VideoInfo vi = Page(uid, url);
            Assert.Equal(new[] { site, title, description }, new[] { vi.Extension.UID, vi.Name, vi.Description });
            byte[] got = await Fetch(vi);
            Assert.Equal(StubWeb.Media(media, "mp4"), got);
        }

        [Theory]
        [InlineData("MSN", "volcano dawn", "Volcano Erupts at Dawn")]
        [InlineData("GrindTV", "pipe", "Pipeline Barrel Ride|Halfpipe Double Cork")]
        [InlineData("Metacafe", "parrot opera", "Parrot Sings Opera")]
        [InlineData("Vidmax", "crash", "Motorcycle Wheelie Crash")]
        [InlineData("FishingVideo", "marlin", "Blue Marlin Offshore")]
        public void SearchGivesTheMatchingVideos(string uid, string query, string titles)
        {
            // The expected titles are "|"-separated and compared in order, so a hit out of order
            // fails; GrindTV's "pipe" must give Pipeline Barrel Ride before Halfpipe Double Cork.
            Assert.Equal(titles.Split('|'), StubWeb.Extension(uid).Search(query, 5).Select(v => v.Name));
        }

        [Fact]
        public void SearchStopsAtTheCount()
        {
            // With a count of 1, the same GrindTV query keeps only its first hit.
            Assert.Equal(new[] { "Pipeline Barrel Ride" }, StubWeb.Extension("GrindTV").Search("pipe", 1).Select(v => v.Name));
        }

        [Theory]
        [InlineData("Bofunk")]
        [InlineData("OVGuide")]
        public void SearchYieldsNothingByItsOwnCode(string uid)
        {
            // "goat" appears in a Bofunk page title, yet these two extensions must return an empty
            // sequence.
            Assert.Empty(StubWeb.Extension(uid).Search("goat", 5));
        }

        [Theory]
        [InlineData("MSN", "http://www.msn.com/en-us/video/news/volcano-erupts-at-dawn/vi-AAkT3rX", VideoQuality.Quality720P, "_720.mp4")]
        [InlineData("MSN", "http://www.msn.com/en-us/video/news/volcano-erupts-at-dawn/vi-AAkT3rX", VideoQuality.Quality144P, "_180.mp4")]
        [InlineData("GrindTV", "http://www.grindtv.com/action/video/pipeline-barrel/", VideoQuality.Quality1080P, "_hd.mp4")]
        [InlineData("Metacafe", "http://www.metacafe.com/watch/11873401/juggling_chainsaws/", VideoQuality.QualityHigh, "_hd.mp4")]
        public async Task QualityPicksItsFile(string uid, string url, VideoQuality quality, string file)
        {
            IExtensionContract ext = StubWeb.Extension(uid);
            // Extension returns the one instance held by StubWeb's static manager, so this setting
            // is seen by every later test; the finally puts it back to default(VideoQuality).
            ext.Quality = quality;
            try
            {
                VideoInfo vi = Page(uid, url);
                // GetVideo fills vi.VideoUrl for the chosen level, and only its ending is checked:
                // MSN at Quality144P must end in "_180.mp4" and at Quality720P in "_720.mp4".
                await ext.GetVideo(vi);
                Assert.EndsWith(file, vi.VideoUrl);
            }
            finally { ext.Quality = default(VideoQuality); }
        }
    }
}
