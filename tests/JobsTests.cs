/*
 * Drives the program's download jobs end to end: search in MainForm2, queueing and downloading in
 * VideoListForm, and conversion in VideoConverter2. Get and Click, which AppTests also uses, reach
 * the forms' private fields and handlers by reflection. Queue is the shared harness. It points
 * downloads at a fresh temp folder with a per-site limit of one and opens the main window under
 * AppTests.Drive. A small step counter then walks through Add Url, one search per URL and OK,
 * followed by per-tick observation until every row has ended. Each test then checks rows,
 * statuses, colours and written files, and deletes its folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using App;
using App.Properties;
using NReco.VideoConverter;
using SourceGrid;
using SVD.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The program's jobs through its own forms against stubs/web: Video Search (MainForm2), the
    /// download queue of the main window (VideoListForm) and the converter (VideoConverter2).
    /// </summary>
    [Collection("forms")]
    public class JobsTests
    {
        /// <summary>
        /// Two catalogue videos of the same site, so with the per-site limit of one they must
        /// download in turn.
        /// </summary>
        const string Kayak = "http://www.dailymotion.com/video/x1kayak", Surf = "http://www.dailymotion.com/video/x3surf";

        /// <summary>
        /// Video Search blocks a pool thread for each extension's search. The pool of the test
        /// process starts with as few threads as there are cores and adds more only slowly, so
        /// without this a search of all extensions can outlast the forms' 30 s limit.
        /// </summary>
        static JobsTests()
        {
            // With 64 worker and 64 I/O threads as the minimum, the pool creates that many on
            // demand without its slow ramp-up.
            ThreadPool.SetMinThreads(64, 64);
        }

        /// <summary>
        /// Reads a private instance field declared on the object's own class. A wrong name makes
        /// GetField return null, and the read then throws NullReferenceException.
        /// </summary>
        internal static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Invokes a private event handler directly, with a null sender and empty arguments,
        /// without going through the control.
        /// </summary>
        internal static void Click(object form, string handler)
        {
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// The three end states; Queue waits until every row is in one of them.
        /// </summary>
        static bool Ended(VideoInfo v)
        {
            return v.Status == VideoInfo.VideoInfoStatus.FINISHED || v.Status == VideoInfo.VideoInfoStatus.FAILED || v.Status == VideoInfo.VideoInfoStatus.CANCELED;
        }

        /// <summary>
        /// Column 0 of each grid row holds that row's VideoInfo, and the array keeps grid order.
        /// </summary>
        static VideoInfo[] Videos(VideoListForm form)
        {
            Grid grid = Get<Grid>(form, "dgv_Video");
            return Enumerable.Range(0, grid.RowsCount).Select(r => (VideoInfo)grid[r, 0].Value).ToArray();
        }

        /// <summary>
        /// Shows the main window with downloads going to a new folder and at most one per site,
        /// adds these page URLs through Add Url (Video Search), running beforeOk before its OK,
        /// then calls observe on each tick until every row has ended. Gives the folder.
        /// </summary>
        static string Queue(string[] urls, Action beforeOk, Action<VideoListForm> observe)
        {
            // A unique folder per run, so no other test's or run's files can be mistaken for this
            // one's.
            string dir = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The old path is read through the indexer as an object, so the stored value goes back
            // as it was.
            object oldPath = AppSettings.Default["DownloadPath"];
            int oldLimit = AppSettings.Default.MaxDomainDownloads;
            AppSettings.Default.DownloadPath = dir;
            AppSettings.Default.MaxDomainDownloads = 1;
            try
            {
                using (var form = new VideoListForm())
                {
                    // step is 0 before Add Url is clicked, 1 while its handler runs, and 2 once
                    // the handler has returned; next indexes the URL to search next.
                    int step = 0, next = 0;
                    AppTests.Drive(() => form.ShowDialog(), () =>
                    {
                        MainForm2 search = Application.OpenForms.OfType<MainForm2>().FirstOrDefault(f => f.Visible);
                        if (step == 0 && form.Visible)
                        {
                            step = 1;
                            // Out of the tick: Mono fires no tick while one runs, and Video Search is modal.
                            form.BeginInvoke(new Action(() =>
                            {
                                // Video Search is modal, so this call returns only after it
                                // closes. Step 2 therefore starts after the videos were handed
                                // over.
                                Click(form, "btn_downadd_Click");
                                step = 2;
                            }));
                        }
                        // Idle once the search has shown "Ready", the last thing it does.
                        else if (search != null && Get<Button>(search, "urlSearchButton").Enabled && Get<ToolStripStatusLabel>(search, "statusLabel").Text == "Ready")
                        {
                            // One URL per idle pass: each search must end and show Ready before
                            // the next URL is typed, and OK follows the last one.
                            if (next < urls.Length)
                            {
                                Get<TextBox>(search, "urlTextBox").Text = urls[next++];
                                Get<Button>(search, "urlSearchButton").PerformClick();
                            }
                            else
                            {
                                // beforeOk runs after every search and just before OK, so a test
                                // can change conditions for the downloads alone.
                                beforeOk();
                                Get<ToolStripButton>(search, "okButton").PerformClick();
                            }
                        }
                        else if (step == 2)
                        {
                            observe(form);
                            // Closing the window ends ShowDialog and so Drive. With no rows, All
                            // is true and the window closes at the first pass.
                            if (Videos(form).All(Ended))
                                form.Close();
                        }
                    });
                    // Each URL must have given exactly one row.
                    Assert.Equal(urls.Length, Videos(form).Length);
                }
                return dir;
            }
            finally
            {
                // Only the in-memory settings are changed and restored here.
                AppSettings.Default["DownloadPath"] = oldPath;
                AppSettings.Default.MaxDomainDownloads = oldLimit;
            }
        }

        /// <summary>
        /// Every row's status cell, in column 1, must show this text on this background.
        /// </summary>
        static void AssertStatus(VideoListForm form, string text, Color back)
        {
            Grid grid = Get<Grid>(form, "dgv_Video");
            for (int row = 0; row < grid.RowsCount; row++)
            {
                Assert.Equal(text, grid[row, 1].Value);
                Assert.Equal(back, grid[row, 1].View.BackColor);
            }
        }

        [Fact]
        public void SearchListsASitesMatchesAndOkHandsTheCheckedOnes()
        {
            using (var search = new MainForm2())
            {
                var box = Get<TextBox>(search, "searchTextBox");
                var button = Get<Button>(search, "searchButton");
                var grid = Get<Grid>(search, "videoGrid");
                // Column 1 titles, sorted so the checks don't depend on the order in which results
                // arrive.
                Func<string[]> titles = () => Enumerable.Range(0, grid.RowsCount).Select(r => grid[r, 1].Value.ToString()).OrderBy(t => t).ToArray();
                string[] first = null, second = null;
                int afterCancel = -1, step = 0;
                bool described = false;
                AppTests.Drive(() => search.ShowDialog(), () =>
                {
                    // Ticks do nothing while the search button is disabled, which the test takes
                    // as a search still running.
                    if (!search.Visible || !button.Enabled)
                        return;
                    // Step 0 types Kayak. Steps 1 and 2 read the grid after each search; step 1's
                    // click starts the next search, and step 2 ends with OK.
                    if (step == 0)
                    {
                        box.Text = "Kayak";
                    }
                    else if (step == 1)
                    {
                        first = titles();
                        Get<ToolStripButton>(search, "cancelButton").PerformClick();
                        afterCancel = grid.RowsCount;
                        box.Text = "Race Highlights";
                    }
                    else
                    {
                        second = titles();
                        // Each result's cell must carry its video's description as tooltip and
                        // show an image.
                        described = Enumerable.Range(0, grid.RowsCount).All(r => grid[r, 1].ToolTipText == ((VideoInfo)grid[r, 1].Value).Description && grid[r, 1].Image != null);
                        Get<ToolStripButton>(search, "okButton").PerformClick();
                        return;
                    }
                    step++;
                    button.PerformClick();
                });
                Assert.Equal(new[] { "Kayak Race Highlights" }, first);
                // Cancel clears the list: the video found before is listed and handed on again.
                Assert.Equal(0, afterCancel);
                Assert.Equal(new[] { "Kayak Race Highlights", "Surf Race Highlights" }, second);
                Assert.True(described);
                Assert.Equal(DialogResult.OK, search.DialogResult);
                // OK hands over exactly the videos listed, all found through the Dailymotion
                // extension.
                Assert.Equal(second, search.SessionVideos.Select(v => v.Name).OrderBy(t => t));
                Assert.All(search.SessionVideos, v => Assert.Equal("Dailymotion", v.Extension.UID));
            }
        }

        [Fact]
        public void TwoVideosOfASiteDownloadOneAtATimeToTheirFiles()
        {
            // most is the highest running Dailymotion download count seen at any tick; waited
            // tells whether any tick found exactly one row still queued.
            int most = 0;
            bool waited = false;
            VideoListForm shown = null;
            string dir = Queue(new[] { Kayak, Surf }, () => { }, form =>
            {
                shown = form;
                most = Math.Max(most, Get<Dictionary<string, int>>(form, "_domainDownloads")["Dailymotion"]);
                waited |= Videos(form).Count(v => v.Status == VideoInfo.VideoInfoStatus.QUED) == 1;
            });
            AssertStatus(shown, "Completed", Color.Green);
            Assert.True(most <= 1);
            Assert.True(waited);
            // Files are named after the video titles plus .mp4 and hold exactly the served media.
            Assert.Equal(StubWeb.Media("dailymotion-x1kayak", "mp4"), File.ReadAllBytes(Path.Combine(dir, "Kayak Race Highlights.mp4")));
            Assert.Equal(StubWeb.Media("dailymotion-x3surf", "mp4"), File.ReadAllBytes(Path.Combine(dir, "Surf Race Highlights.mp4")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AVideoWhoseSiteFailsEndsEroor()
        {
            // WebRequest.DefaultWebProxy is process-wide, so the old proxy is kept and restored in
            // finally.
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            VideoListForm shown = null;
            try
            {
                // From OK on, the site can't be reached.
                Directory.Delete(Queue(new[] { Kayak }, () => WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1"), form => shown = form), true);
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
            }
            // The row shows Eroor on black, its text in white, and its status is FAILED.
            AssertStatus(shown, "Eroor", Color.Black);
            Assert.Equal(Color.White, Get<Grid>(shown, "dgv_Video")[0, 1].View.ForeColor);
            Assert.Equal(VideoInfo.VideoInfoStatus.FAILED, Videos(shown)[0].Status);
        }

        [Fact]
        public void RemovingCancelsTheSelectedWaitingRowAndHidesTheCompletedOne()
        {
            VideoInfo removed = null;
            VideoListForm shown = null;
            string dir = Queue(new[] { Kayak, Surf }, () => { }, form =>
            {
                shown = form;
                VideoInfo[] videos = Videos(form);
                // Acts once, at the first tick that finds exactly one row queued: it selects that
                // row and clicks Remove.
                if (removed == null && videos.Count(v => v.Status == VideoInfo.VideoInfoStatus.QUED) == 1)
                {
                    removed = videos.Single(v => v.Status == VideoInfo.VideoInfoStatus.QUED);
                    Get<Grid>(form, "dgv_Video").Selection.SelectRow(Array.IndexOf(videos, removed), true);
                    Click(form, "btn_removecell_Click");
                }
                // Remove Completed is clicked once every row has ended, and Queue closes the
                // window in the same tick.
                if (videos.All(Ended))
                    Click(form, "btn_removecompleted_Click");
            });
            VideoInfo kept = Videos(shown).Single(v => v != removed);
            Assert.Equal(VideoInfo.VideoInfoStatus.CANCELED, removed.Status);
            Assert.Equal(VideoInfo.VideoInfoStatus.FINISHED, kept.Status);
            // Rows are hidden, not deleted: the grid keeps both, and every row's private Visible
            // flag must be false, the cancelled row included.
            FieldInfo visible = typeof(RowInfo).GetField("Visible", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.All(Get<Grid>(shown, "dgv_Video").Rows, r => Assert.False((bool)visible.GetValue(r)));
            // Only the kept video's file exists; the cancelled one wrote none.
            Assert.Equal(new[] { kept.Name + ".mp4" }, Directory.GetFiles(dir).Select(Path.GetFileName));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void VideoConverter2ConvertsAFileToMp4WithTheRowsProgressReaching100()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string source = Path.Combine(dir, "clip.avi"), target = Path.ChangeExtension(source, "mp4");
            // ffmpeg, looked up on PATH, writes a 2-second 160x120 test pattern at 10 frames per
            // second. The test fails if this takes over 30 s or exits non-zero.
            using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -f lavfi -i testsrc=duration=2:size=160x120:rate=10 \"" + source + "\"") { UseShellExecute = false }))
                Assert.True(ffmpeg.WaitForExit(30000) && ffmpeg.ExitCode == 0);
            var percents = new List<int>();
            using (var form = new VideoListForm())
            {
                var converter = new VideoConverter2 { ProgressControl = new ProgressCell(), VideoDetails = new VideoInfo(null, source, source, null, string.Empty, string.Empty) };
                // The main window's own handler moves the row's progress bar.
                MethodInfo handler = typeof(VideoListForm).GetMethod("ConvertProgressChanged", BindingFlags.NonPublic | BindingFlags.Instance);
                // Bound to this form, the window's private handler is subscribed first, so on each
                // event it runs before the next handler reads the value it set.
                converter.ConvertProgress += (EventHandler<ConvertProgressEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<ConvertProgressEventArgs>), form, handler);
                converter.ConvertProgress += (s, e) => percents.Add(converter.ProgressControl.Value);
                converter.ConvertMedia(source, target, "mp4");
            }
            // Once ConvertMedia has returned, the recorded progress must end at 100 and never go
            // down.
            Assert.Equal(100, percents.Last());
            Assert.Equal(percents.OrderBy(p => p), percents);
            // An MP4 file opens with an ftyp box, whose four-letter type follows its four-byte
            // size.
            Assert.Equal("ftyp", Encoding.ASCII.GetString(File.ReadAllBytes(target), 4, 4));
            Directory.Delete(dir, true);
        }
    }
}
