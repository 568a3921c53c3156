/*
 * Checks the Vine extension against the stub web. A post page yields one post whose fetched bytes
 * equal the stored mp4, and a tag search returns post captions in order.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    [Collection("web")]
    public class VineTests
    {
        [Fact]
        public async Task PageGivesThePostAndItsMedia()
        {
            var vine = StubWeb.Extension("Vine");
            var vi = vine.GetVideo(new Uri("https://vine.co/v/bPar9Sng4rT")).Single();
            // A post has only a caption, which the extension gives as name and description.
            Assert.Equal(("Parrot Singing Along", "Parrot Singing Along"), (vi.Name, vi.Description));
            byte[] data = await StubWeb.Fetch(vi);
            Assert.Equal(StubWeb.Media("vine-bPar9Sng4rT", "mp4"), data);
        }

        [Fact]
        public void SearchGivesThePostsOfTheTag()
        {
            // The expected array fixes the order too, so any change in result order fails the
            // test.
            Assert.Equal(new[] { "Puppy Chasing Bubbles", "Kitten Chasing Laser" },
                StubWeb.Extension("Vine").Search("chasing", 10).Select(v => v.Name));
        }
    }
}
