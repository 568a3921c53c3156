/*
 * Checks the YouTube extension and its stream getter against the stub web. Pages and search yield
 * videos with the expected names, descriptions and ids. The getter picks a stream URI by quality,
 * never choosing one above the asked quality and throwing when none fits.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SelriRex;
using SVD.Extensions;
using Xunit;

namespace Tests
{
    [Collection("web")]
    public class YouTubeTests
    {
        [Fact]
        public async Task PageGivesTheVideoAndItsStream()
        {
            var yt = StubWeb.Extension("YouTube");
            var vi = yt.GetVideo(new Uri("https://www.youtube.com/watch?v=Fx7kQ2mRiv0")).Single();
            Assert.Equal(("Red Fox Wildlife Film", "A fox drinks at dawn.", "Fx7kQ2mRiv0"), (vi.Name, vi.Description, vi.id));
            byte[] data = await StubWeb.Fetch(vi);
            // The expected media name carries the extension's Quality setting, so the fetched
            // bytes must come from the stream of that quality.
            Assert.Equal(StubWeb.Media("youtube-Fx7kQ2mRiv0-" + yt.Quality, "mp4"), data);
        }

        [Fact]
        public void PlaylistPagesAndSearchGiveTheCatalogueVideos()
        {
            var yt = StubWeb.Extension("YouTube");
            var list = yt.GetVideo(new Uri("https://www.youtube.com/playlist?list=PLwild01")).ToList();
            // A playlist page gives every listed video in list order.
            Assert.Equal(new[] { "Fx7kQ2mRiv0", "Ow1tL9sNgt4", "Bb4rS6dFst8" }, list.Select(v => v.id));
            Assert.Equal("An owl hunts in the snow.", list[1].Description);
            Assert.Equal(new[] { "Red Fox Wildlife Film", "Brown Bear Wildlife Film" }, yt.Search("wildlife film", 10).Select(v => v.Name));
            // With a count of 1 the two wildlife matches shrink to one.
            Assert.Single(yt.Search("wildlife film", 1));
        }

        [Fact]
        public async Task GetterPicksTheBestStreamNotAboveTheAskedQuality()
        {
            // Only the path is compared, since it names the chosen stream's quality.
            Func<VideoQuality, Task<string>> get = async q => (await YouTubeGetter.GetVideoUriAsync("Ow1tL9sNgt4", q)).Uri.AbsolutePath;
            Assert.Equal("/media/Ow1tL9sNgt4/Quality720P.mp4", await get(VideoQuality.Quality720P));
            // No 2160P stream exists, so the best one below it, 720P, is chosen.
            Assert.Equal("/media/Ow1tL9sNgt4/Quality720P.mp4", await get(VideoQuality.Quality2160P));
            // 360P is returned for 480P, so this video has no 480P stream and the next lower one
            // wins.
            Assert.Equal("/media/Ow1tL9sNgt4/Quality360P.mp4", await get(VideoQuality.Quality480P));
            // A video with only a 720P stream: none fits 480P.
            await Assert.ThrowsAsync<InvalidOperationException>(() => YouTubeGetter.GetVideoUriAsync("Hs5pHdOnly2", VideoQuality.Quality480P));
        }
    }
}
