/*
 * Checks the Dailymotion extension against the pages StubWeb serves. A video page yields one video
 * whose fetched bytes match the served media, and a playlist and searches yield the catalogue's
 * videos in the order asserted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    [Collection("web")]
    public class DailymotionTests
    {
        [Fact]
        public async Task PageGivesTheVideoAndItsMedia()
        {
            var dm = StubWeb.Extension("Dailymotion");
            var vi = dm.GetVideo(new Uri("http://www.dailymotion.com/video/x1kayak_kayak-race")).Single();
            // The extension gives the title as the description too.
            Assert.Equal(("Kayak Race Highlights", "Kayak Race Highlights", "x1kayak"), (vi.Name, vi.Description, vi.id));
            byte[] data = await StubWeb.Fetch(vi);
            Assert.Equal(StubWeb.Media("dailymotion-x1kayak", "mp4"), data);
        }

        [Fact]
        public void PlaylistAndSearchGiveTheCatalogueVideos()
        {
            var dm = StubWeb.Extension("Dailymotion");
            Assert.Equal(new[] { "x1kayak", "x2climb", "x3surf" },
                dm.GetVideo(new Uri("http://www.dailymotion.com/playlist/x4sport_stub_outdoor/1")).Select(v => v.id));
            Assert.Equal(new[] { "Kayak Race Highlights", "Surf Race Highlights" }, dm.Search("race highlights", 10).Select(v => v.Name));
            // The same query with a limit of 1 leaves one video.
            Assert.Single(dm.Search("race highlights", 1));
            // A query holding an ampersand gives only the cookout, so the & stays part of the
            // query text.
            Assert.Equal(new[] { "Surf & Turf Cookout" }, dm.Search("surf & turf", 10).Select(v => v.Name));
        }
    }
}
