/*
 * Extends the converter with two settable slots, a progress cell and video details, that callers
 * attach and read back.
 */
using NReco.VideoConverter;
using SVD.Extensions;

namespace App
{
	class VideoConverter2 : NReco.VideoConverter.FFMpegConverter
	{
		ProgressCell progressCell;
		VideoInfo video;

		public ProgressCell ProgressControl {
			get { return progressCell; }
			set { progressCell=value; }
		}
		
		public VideoInfo VideoDetails {
			get { return video; }
			set { video=value; }
		}

		public VideoConverter2()
		{
		}
		
	}
}
