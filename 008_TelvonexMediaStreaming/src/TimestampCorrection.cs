using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming
{
	/// <summary>
	/// Checks if the next frame to be sent has a timestamp (start time) which is not newer than the previous frame.
	/// The start time will be increased accordingly if so.
	/// </summary>
	internal class TimestampCorrection : IMediaFrameWriteFilter
	{
		private readonly ILog log = Log.Create();

		private IMediaFrameWriteFilter output;
		private DateTime? previousMediaFrameStartTime;
		private double? frameRate;
		private readonly TimeSpan defaultTimeIncrease = TimeSpan.FromMilliseconds(1);

		public TimestampCorrection(double? frameRate)
		{
			log.Debug("Constructing");
			this.frameRate = frameRate;
		}

		public IMediaFrameWriteFilter Output
		{
			get { return output; }
			set
			{
				// The output can be set only once; a second assignment throws.
				if (output != null)
				{
					throw new InvalidOperationException("Output filter already set.");
				}
				output = value;
			}
		}

		public void Write(MediaFrame mediaFrame)
		{
			Parameter.RequiresNotNull(mediaFrame);

			log.Trace("Write {0}", mediaFrame);

			MediaFrame next;
			// A lifted comparison with a null previous time is false, so the first frame always
			// passes through unchanged; the HasValue check below repeats that rule.
			var isStartTimeOutdated = mediaFrame.StartTime <= previousMediaFrameStartTime;
			if (previousMediaFrameStartTime.HasValue && isStartTimeOutdated)
			{
				var timeInterval = defaultTimeIncrease;
				if (frameRate.HasValue)
				{
					// At 25 fps the step is 1/25 s = 40 ms; without a frame rate the 1 ms default
					// is used.
					timeInterval = TimeSpan.FromSeconds(1 / frameRate.Value);
				}

				// The new time is based on the previous corrected time, so a run of stale frames
				// keeps rising one interval each.
				var newStartTime = previousMediaFrameStartTime.Value + timeInterval;
				next = new MediaFrame(
					mediaFrame.MajorFormat,
					mediaFrame.IsSyncPoint,
					mediaFrame.PreRoll,
					newStartTime,
					mediaFrame.GetData(),
					mediaFrame.DigitalSignatureValidity);
				log.Trace("Start time of the media frame is adjusted to {0}", newStartTime);
			}
			else
			{
				next = mediaFrame;
			}

			// Remember media frame start time for next frame
			previousMediaFrameStartTime = next.StartTime;

			output.Write(next);
		}

		public void Start()
		{
			log.Debug("Start");
			output.Start();
		}

		public void Stop()
		{
			log.Debug("Stop");
			output.Stop();
		}
	}
}
