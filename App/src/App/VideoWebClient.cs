using System.Net;
using SVD.Extensions;

namespace App
{
    class VideoWebClient : WebClient
    {
        private c.d.ProgressCell progressCell;
        private VideoInfo video;

        public c.d.ProgressCell ProgreessControl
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
