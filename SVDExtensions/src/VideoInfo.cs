namespace SVD.Extensions
{
    /// <summary>
    /// Provide important information of the video.
    /// </summary>
    public class VideoInfo
    {
        /// <summary>
        /// Only the properties without a backing field (FileName, VideoUrl, Status, Index) can
        /// change after construction.
        /// </summary>
        private IExtensionContract _ext;
        private string _name, _description;
        private System.Uri _uri;
        private string _id;

        /// <summary>
        /// Provide important information of the video.
        /// </summary>
        /// <param name="ext">The interface of the SVD's extension.</param>
        /// <param name="name">Title of the video.</param>
        /// <param name="id">Unique ID of the video.</param>
        /// <param name="uri">Location of the video.</param>
        /// <param name="description">Description for the video.</param>
        /// <param name="videoUrl">Direct url of the video in media stream format (not the page url).</param>
        public VideoInfo(IExtensionContract ext, string name, string id, System.Uri uri, string description, string videoUrl = "")
        {
            // The plug-in that made this record, so a host can hand the record back to it through
            // GetVideo(VideoInfo) to fill in the direct URL later.
            this._ext = ext;
            this._name = name;
            this._description = description;
            this._uri = uri;
            // An empty string means the direct media URL is not yet known; the default keeps a
            // plug-in that only lists pages from having to supply it.
            this.VideoUrl = videoUrl;
            this._id = id;
            // Every new record starts queued, whatever state it is created in.
            this.Status = VideoInfoStatus.QUED;
        }

        /// <summary>
        /// Title of the video
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Left null until the host sets it; nothing here derives it from Name.
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Description of the video.
        /// </summary>
        public string Description
        {
            get { return this._description; }
        }

        /// <summary>
        /// Creator of this <see cref="VideoInfo"/>. This is the interface basically.
        /// </summary>
        public IExtensionContract Extension
        {
            get { return _ext; }
        }

        /// <summary>
        /// The location of the video.
        /// </summary>
        public System.Uri Uri
        {
            get { return _uri; }
        }

        /// <summary>
        /// Direct url of the video in media stream format. It is not the page url.
        /// </summary>
        public string VideoUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Unique ID of the video which can be used later.
        /// </summary>
        public string id
        {
            get { return _id; }
        }

        /// <summary>
        /// Current status of the video.
        /// </summary>
        public VideoInfoStatus Status
        {
            get;
            set;
        }

        /// <summary>
        /// This is the index number of your playlist.
        /// </summary>
        public int Index
        {
            // Defaults to 0 when the video does not come from a playlist.
            get;
            set;
        }


        /// <summary>
        /// The name of the video. The name is generally same as <see cref="Name"/>
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the title so list controls that show items through ToString display the
            // video name.
            return this._name;
        }

        /// <summary>
        /// Status of the video.
        /// </summary>
        public enum VideoInfoStatus
        {
            /// <summary>
            /// This video is qued.
            /// </summary>
            QUED,
            /// <summary>
            /// Video is downloaing.
            /// </summary>
            DOWNLOADING,
            /// <summary>
            /// Video is failed to download.
            /// </summary>
            FAILED,
            /// <summary>
            /// Video download is finished.
            /// </summary>
            FINISHED,
            /// <summary>
            /// This video is qued for convertion to a user specific format.
            /// </summary>
            QUED_4_CONVERT,
            /// <summary>
            /// Video is converting in a specific format.
            /// </summary>
            CONVERTING,
            /// <summary>
            /// This video is canceled by the user.
            /// </summary>
            CANCELED
        }
    }
}
