/*
 * A video player with no video: Prepare completes at once, playback calls do nothing, and it never
 * reports playing or any elapsed time.
 */
namespace Platform
{
	public class VideoPlayerNull : IVideoPlayer
	{
		bool prepared;

		public VideoPlayerNull() { }

		public void Dispose() { }

		public void Prepare()
		{
			prepared = true;
			// The callback fires synchronously inside Prepare, so it must be assigned before
			// Prepare is called.
			if(prepareCompleted != null)
			{
				prepareCompleted(this);
			}
		}

		public bool isPrepared { get { return prepared; } }

		public bool isLooping { get; set; }

		public void Play() { }
		public void Stop() { }
		public bool isPlaying { get { return false; } }

		public double time { get { return 0; } }
		public VideoPrepared prepareCompleted { get; set; }
	}
}
