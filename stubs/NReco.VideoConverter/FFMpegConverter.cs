// Stand-in for NReco.VideoConverter, written from App's callers (VideoConverter2 and
// VideoListForm): FFMpegConverter.ConvertMedia runs Debian's ffmpeg (found on PATH), raises
// ConvertProgress as ffmpeg reports the time it has processed, and Abort stops it.
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace NReco.VideoConverter
{
	public class ConvertProgressEventArgs : EventArgs
	{
		public ConvertProgressEventArgs(TimeSpan processed, TimeSpan totalDuration)
		{
			Processed = processed;
			TotalDuration = totalDuration;
		}

		public TimeSpan Processed { get; }
		public TimeSpan TotalDuration { get; }
	}

	public class FFMpegConverter
	{
		static readonly Regex DurationRegex = new Regex(@"Duration: (\d+:\d+:\d+(\.\d+)?)");
		static readonly Regex TimeRegex = new Regex(@"time=(\d+:\d+:\d+(\.\d+)?)");
		Process process;

		public event EventHandler<ConvertProgressEventArgs> ConvertProgress;

		/// <summary>Converts inputFile to outputFile in outputFormat (ffmpeg's -f) and returns when
		/// ffmpeg ends; throws if ffmpeg fails or was stopped by Abort.</summary>
		public void ConvertMedia(string inputFile, string outputFile, string outputFormat)
		{
			ProcessStartInfo start = new ProcessStartInfo("ffmpeg", "-nostdin -y -i \"" + inputFile + "\" -f " + outputFormat + " \"" + outputFile + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardError = true;
			start.CreateNoWindow = true;
			TimeSpan total = TimeSpan.Zero;
			string last = string.Empty;
			using (process = Process.Start(start))
			{
				// ffmpeg ends its progress lines with '\r', which ReadLine also takes as a line end.
				string line;
				while ((line = process.StandardError.ReadLine()) != null)
				{
					last = line;
					Match duration = DurationRegex.Match(line);
					if (duration.Success && total == TimeSpan.Zero)
						total = TimeSpan.Parse(duration.Groups[1].Value);
					Match time = TimeRegex.Match(line);
					if (time.Success && total > TimeSpan.Zero)
						OnConvertProgress(TimeSpan.Parse(time.Groups[1].Value), total);
				}
				process.WaitForExit();
				if (process.ExitCode != 0)
					throw new Exception("ffmpeg exited with code " + process.ExitCode + ": " + last);
			}
			// The whole input is converted once ffmpeg ends well.
			if (total > TimeSpan.Zero)
				OnConvertProgress(total, total);
		}

		/// <summary>Stops a running conversion; ConvertMedia then throws.</summary>
		public void Abort()
		{
			try
			{
				if (process != null && !process.HasExited)
					process.Kill();
			}
			catch (InvalidOperationException)
			{
			}
		}

		void OnConvertProgress(TimeSpan processed, TimeSpan total)
		{
			if (ConvertProgress != null)
				ConvertProgress(this, new ConvertProgressEventArgs(processed > total ? total : processed, total));
		}
	}
}
