using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SVD.Extensions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts stubs/web (the stand-in video sites) by its start script and points
    /// WebRequest.DefaultWebProxy at it for the whole test run.
    /// </summary>
    public class StubWeb : IDisposable
    {
        public static readonly string Root = FindRoot();
        private readonly Process server;
        private static ExtensionManager manager;

        public StubWeb()
        {
            server = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "stubs", "web", "start"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            string proxy = server.StandardOutput.ReadLine();
            WebRequest.DefaultWebProxy = new WebProxy(proxy);
            Environment.SetEnvironmentVariable("http_proxy", proxy);
        }

        /// <summary>The bytes of the stand-in's media file for this name.</summary>
        public static byte[] Media(string name, string ext)
        {
            return File.ReadAllBytes(Path.Combine(Root, "stubs", "web", ".state", "media", name + "." + ext));
        }

        /// <summary>The extension with this UID, found by ExtensionManager as the program finds it.</summary>
        public static IExtensionContract Extension(string uid)
        {
            if (manager == null)
                manager = new ExtensionManager();
            return manager.Extensions.Single(e => e.UID == uid);
        }

        /// <summary>The one video that the extension with this UID finds on a page.</summary>
        public static VideoInfo Page(string uid, string url)
        {
            return Extension(uid).GetVideo(new Uri(url)).Single();
        }

        /// <summary>Lets the item's own extension resolve it, as the download queue does, and downloads it.</summary>
        public static async Task<byte[]> Fetch(VideoInfo vi)
        {
            await vi.Extension.GetVideo(vi);
            return Download(vi.VideoUrl);
        }

        public static byte[] Download(string url)
        {
            using (var client = new WebClient())
                return client.DownloadData(url);
        }

        public void Dispose()
        {
            try { server.Kill(); } catch (InvalidOperationException) { }
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "SVD.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<StubWeb> { }
}
