/*
 * Runs a second group of site extensions through StubWeb in the same way. Page URLs must give one
 * video with the right title, description and downloadable media, and quality levels must choose a
 * specific file. Pages with a YouTube player must hand the video to the YouTube extension, and
 * searches must give the expected titles in order. The shared "web" collection keeps these tests
 * serial, since Quality is changed on shared extension instances.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using SVD.Extensions;
using Xunit;
using static Tests.StubWeb;

namespace Tests
{
    /// <summary>TeacherTube, ClipChef, 9GAG, CollegeHumor, LiveLeak, GodTube, DailyHaHa and Videojug
    /// against their stand-ins in stubs/web.</summary>
    [Collection("web")]
    public class Sites5bTests
    {
        /// <summary>
        /// These rows run with Quality as other tests restore it; in that state CollegeHumor must
        /// give the low webm file and LiveLeak the 720p file.
        /// </summary>
        [Theory]
        [InlineData("TeacherTube", "http://www.teachertube.com/video/photosynthesis-for-beginners-301245", "Photosynthesis for Beginners", "How plants make sugar from light.", "teachertube-301245", "mp4")]
        [InlineData("ClipChef", "http://www.clipchef.com/video/7801/chocolate-lava-cake/", "Chocolate Lava Cake", "A molten centre in twenty minutes.", "clipchef-7801", "flv")]
        [InlineData("CollegeHumor", "http://www.collegehumor.com/video/6912345/dorm-roommate-argues-with-toaster", "Dorm Roommate Argues With Toaster", "A breakfast gone wrong.", "collegehumor-6912345-low", "webm")]
        [InlineData("LiveLeak", "http://www.liveleak.com/view?i=a3f_1402051", "Storm Hits Harbour", "Waves over the pier.", "liveleak-a3f_1402051_h264_720p", "mp4")]
        [InlineData("GodTube", "http://www.godtube.com/watch/?v=0GBJ7LNU", "Amazing Grace Choir", "A choir sings the hymn.", "godtube-0GBJ7LNU", "mp4")]
        [InlineData("DailyHaHa", "http://www.dailyhaha.com/_vids/piano_cat.htm", "Cat Plays Piano", "A cat and a keyboard.", "dailyhaha-piano_cat", "flv")]
        [InlineData("Videojug", "http://www.videojug.com/film/how-to-tie-a-tie", "How To Tie A Tie", "A Windsor knot in a minute.", "videojug-how-to-tie-a-tie", "mp4")]
        public async Task PageGivesTheSitesOwnVideoAndItsMedia(string uid, string url, string title, string description, string media, string ext)
        {
            VideoInfo vi = Page(uid, url);
            Assert.Equal(uid, vi.Extension.UID);
            Assert.Equal(new[] { title, description }, new[] { vi.Name, vi.Description });
            byte[] got = await Fetch(vi);
            Assert.Equal(StubWeb.Media(media, ext), got);
        }

        /// <summary>
        /// Each row fixes the exact file for one level. CollegeHumor expects the high mp4 at
        /// QualityHigh, the low mp4 at QualityMedium and the high webm at QualityLow, and LiveLeak
        /// expects the 270p or the 720p file.
        /// </summary>
        [Theory]
        [InlineData("CollegeHumor", "http://www.collegehumor.com/video/6912345", VideoQuality.QualityHigh, "collegehumor-6912345-high", "mp4")]
        [InlineData("CollegeHumor", "http://www.collegehumor.com/video/6912345", VideoQuality.QualityMedium, "collegehumor-6912345-low", "mp4")]
        [InlineData("CollegeHumor", "http://www.collegehumor.com/video/6912345", VideoQuality.QualityLow, "collegehumor-6912345-high", "webm")]
        [InlineData("LiveLeak", "http://www.liveleak.com/view?i=a3f_1402051", VideoQuality.QualityLow, "liveleak-a3f_1402051_h264_270p", "mp4")]
        [InlineData("LiveLeak", "http://www.liveleak.com/view?i=a3f_1402051", VideoQuality.QualityHigh, "liveleak-a3f_1402051_h264_720p", "mp4")]
        public async Task QualityPicksTheFile(string uid, string url, VideoQuality quality, string media, string ext)
        {
            IExtensionContract site = StubWeb.Extension(uid);
            // The previous value is saved and restored in the finally, because the extension
            // object is shared through StubWeb's static manager and a leftover level would change
            // what other tests download.
            VideoQuality before = site.Quality;
            site.Quality = quality;
            try
            {
                byte[] got = await Fetch(Page(uid, url));
                Assert.Equal(StubWeb.Media(media, ext), got);
            }
            finally { site.Quality = before; }
        }

        /// <summary>
        /// Pages of several sites, including CollegeHumor embed and post addresses, that hold a
        /// YouTube player; the id column is the YouTube video id that the result must carry.
        /// </summary>
        [Theory]
        [InlineData("ClipChef", "http://www.clipchef.com/video/7803/fresh-basil-pesto/", "Fresh Basil Pesto", "Pesto in a mortar.", "ccPesto0x01")]
        [InlineData("9GAG", "http://9gag.tv/p/aKqRw1/dancing-parrot-compilation", "Dancing Parrot Compilation", "Parrots that can dance.", "ngParrot001")]
        [InlineData("CollegeHumor", "http://www.collegehumor.com/embed/6912346/professor-loses-his-notes", "Professor Loses His Notes", "The lecture goes on anyway.", "chProf00346")]
        [InlineData("CollegeHumor", "http://www.collegehumor.com/post/6912347/dorm-pizza-heist", "Dorm Pizza Heist", "Nobody leaves the pizza alone.", "chPizza0347")]
        [InlineData("LiveLeak", "http://www.liveleak.com/view?i=a3f_1402053", "Harbour Seal Rescue", "Volunteers free a seal.", "llSeal01053")]
        [InlineData("GodTube", "http://godtube.com/watch/?v=0GBJ7LNW", "Youth Choir Christmas", "Carols by candlelight.", "gtCarols0LNW")]
        [InlineData("DailyHaHa", "http://www.dailyhaha.com/_vids/cat_mirror.htm", "Cat Meets Mirror", "Who is that cat?", "dhMirror001")]
        public async Task PageWithAYouTubePlayerGivesTheYouTubeVideo(string uid, string url, string title, string description, string id)
        {
            VideoInfo vi = Page(uid, url);
            // The owner must be the YouTube extension and vi.id must be the embedded id, so Fetch
            // resolves through YouTube and the media file name is built from that id.
            Assert.Equal(new[] { "YouTube", id, title, description }, new[] { vi.Extension.UID, vi.id, vi.Name, vi.Description });
            byte[] got = await Fetch(vi);
            Assert.Equal(StubWeb.Media("youtube-" + id + "-Quality144P", "mp4"), got);
        }

        /// <summary>
        /// Titles are "|"-separated and compared in order against at most five hits. "cat" gives
        /// three DailyHaHa titles, while "cat &amp; mouse" must give only one, so the whole phrase,
        /// ampersand included, has to take part in the match.
        /// </summary>
        [Theory]
        [InlineData("ClipChef", "sponge cake", "Lemon Sponge Cake")]
        [InlineData("CollegeHumor", "dorm", "Dorm Roommate Argues With Toaster|Dorm Pizza Heist")]
        [InlineData("CollegeHumor", "notes", "Professor Loses His Notes")]
        [InlineData("LiveLeak", "harbour", "Storm Hits Harbour|Harbour Seal Rescue")]
        [InlineData("GodTube", "choir", "Amazing Grace Choir|Youth Choir Christmas")]
        // DailyHaHa's result page also links its pictures page, which holds no video.
        [InlineData("DailyHaHa", "cat", "Cat Plays Piano|Cat Meets Mirror|Cat & Mouse Chase")]
        [InlineData("DailyHaHa", "cat & mouse", "Cat & Mouse Chase")]
        [InlineData("Videojug", "swim butterfly", "How To Swim Butterfly")]
        public void SearchGivesTheMatchingVideos(string uid, string query, string titles)
        {
            Assert.Equal(titles.Split('|'), StubWeb.Extension(uid).Search(query, 5).Select(v => v.Name));
        }

        [Theory]
        [InlineData("TeacherTube")]
        [InlineData("9GAG")]
        public void SearchYieldsNothingByItsOwnCode(string uid)
        {
            // TeacherTube and 9GAG must return an empty sequence for this query.
            Assert.Empty(StubWeb.Extension(uid).Search("cake", 5));
        }
    }
}
