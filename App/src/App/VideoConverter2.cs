using NReco.VideoConverter;
using SVD.Extensions;

namespace App
{
	class VideoConverter2 : NReco.VideoConverter.FFMpegConverter
	{
		ProgressCell pc;
		VideoInfo v;

		public ProgressCell ProgressControl {
			get { return pc; }
			set { pc=value; }
		}
		
		public VideoInfo VideoDetails {
			get { return v; }
			set { v=value; }
		}

		public VideoConverter2()
		{
		}
		
	}
}
