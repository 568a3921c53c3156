using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;

namespace SVD.Extensions
{
    /// <summary>
    /// Any extension of SVD has to inherit this interface to be a part of the SVD it self.
    /// </summary>
    public interface IExtensionContract
    {
        /// <summary>
        /// Unique String ID of the extension.
        /// </summary>
        string UID { get; }

        /// <summary>
        /// Name of the extension.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// An extension this extension deals with, for example for youtube this value would be `.youtube`
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// A short description of the extension, this is optional as this will be shown when user wants to know about the extension.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Extension credential, a username on a specific website.
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Extension credentails, a passsword to a account on a specific website associated with the <see cref="Extension"/> this extension is going to handle.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// List of domains that this extension will provide service to, for example for Twitch it is twitch.tv
        /// </summary>
        string[] Domains { get; }

        /// <summary>
        /// If this extension works on adult contents then this value should be <c>true</c>.
        /// </summary>
        bool IsAdult { get; }

        /// <summary>
        /// Tha quality of the video collected. For example when <see cref="GetVideo(System.Uri)"/> returns a <see cref="IEnumerable{VideoInfo}"/> then the <see cref="System.Uri"/> of the VideoInfo may need to be a particular video quality even though you provided a different one.
        /// This property provides user a control over the quality of the <see cref="System.Uri"/> of the <see cref="VideoInfo"/>
        /// </summary>
        VideoQuality Quality { get; set; }

        /// <summary>
        /// A <see cref="Bitmap"/> of 16x16 size. This must be included or the UI will have the SVD's icon.
        /// </summary>
        Bitmap Favicon { get; }

        /// <summary>
        /// Get all the <see cref="VideoInfo"/> for the video in this particular domain.
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        IEnumerable<VideoInfo> GetVideo(System.Uri url);

        /// <summary>
        /// This extension provides a search API.
        /// </summary>
        /// <param name="query">The query string to search.</param>
        /// <param name="count">The amount of result to be fetched</param>
        /// <returns></returns>
        IEnumerable<VideoInfo> Search(string query, int count);

        /// <summary>
        /// Calls to get complete information about the video for it to be downloaded.
        /// </summary>
        /// <param name="vi"></param>
        /// <returns></returns>
        Task GetVideo(VideoInfo vi);

        /// <summary>
        /// Current status of the extension in the SVD.
        /// </summary>
        ExtensionStatus ExtensionStatus { get; }

        /// <summary>
        /// Get or Set the ability to download by list. For example youtube playlist.
        /// </summary>
        bool PreferList { get; set; }
    }

    /// <summary>
    /// Specifies the bitrate and resolution of the downloaded video.
    /// </summary>
    public enum VideoQuality
    {
        /// <summary>
        /// Members up to Quality2160P go in rising resolution, so with their default values a
        /// larger value means a higher resolution.
        /// </summary>
        Quality144P,
        Quality240P,
        Quality270P,
        Quality360P,
        Quality480P,
        Quality520P,
        Quality720P,
        Quality1080P,
        Quality2160P,

        /// <summary>
        /// Named levels for sites that give no resolution. They sort above every resolution, so a
        /// numeric comparison of a level with a resolution means nothing.
        /// </summary>
        QualityLow,
        QualityMedium,
        QualityHigh,
        /// <summary>
        /// NotAvailable and Unknown are not quality levels; keep them out of any "higher or lower"
        /// comparison.
        /// </summary>
        NotAvailable,
        Unknown
    }

    /// <summary>
    /// The host reads this through IExtensionContract.ExtensionStatus, and the plug-in only exposes
    /// it with no setter.
    /// </summary>
    public enum ExtensionStatus { ENABLED, DISABLED, DEBUG }
}
