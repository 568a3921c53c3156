/*
 * A WebClient that also carries a ProgressCell and a VideoInfo, so code holding the client can
 * reach both; the properties only store and return the references.
 */
using System.Net;
using SVD.Extensions;

namespace App
{
    class VideoWebClient : WebClient
    {
        private ProgressCell progressCell;
        private VideoInfo video;

        public ProgressCell ProgressControl
        {
            get
            {
                return progressCell;
            }
            set
            {
                progressCell = value;
            }
        }

        public VideoInfo Video
        {
            get
            {
                return video;
            }
            set
            {
                video = value;
            }
        }
    }
}
