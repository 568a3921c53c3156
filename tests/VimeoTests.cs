/*
 * Checks the Vimeo extension against the stub web. A video page yields exactly one video with the
 * expected name, description and id, and fetching it gives the stored mp4 bytes. Search returns
 * matching ids in order and stops at the count.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    [Collection("web")]
    public class VimeoTests
    {
        [Fact]
        public async Task PageGivesTheVideoAndItsMedia()
        {
            var vimeo = StubWeb.Extension("Vimeo");
            var vi = vimeo.GetVideo(new Uri("https://vimeo.com/20110102")).Single();
            Assert.Equal(("City Lights Timelapse", "A city from dusk to night.", "20110102"), (vi.Name, vi.Description, vi.id));
            byte[] data = await StubWeb.Fetch(vi);
            Assert.Equal(StubWeb.Media("vimeo-20110102", "mp4"), data);
        }

        [Fact]
        public void SearchGivesTheMatchingVideosUpToTheCount()
        {
            var vimeo = StubWeb.Extension("Vimeo");
            Assert.Equal(new[] { "20110101", "20110102" }, vimeo.Search("timelapse", 10).Select(v => v.id));
            // A count of 1 keeps only the first match, so the name must be the first result's.
            Assert.Equal("Mountain Lake Timelapse", vimeo.Search("timelapse", 1).Single().Name);
        }
    }
}
