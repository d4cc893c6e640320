/*
 * Wraps the Unity VideoPlayer on a VideoPlayerPlatform's game object behind IVideoPlayer. It
 * forwards playback calls and re-raises Unity's prepare-completed event as this wrapper's own
 * callback.
 */
using UnityEngine;
using UnityEngine.Video;

namespace Platform.Native
{
	public class VideoPlayerNative : IVideoPlayer
	{
		VideoPlayer player;

		public VideoPlayerNative(VideoPlayerPlatform platformVideo)
		{
			// The platform object's game object must carry a VideoPlayer component for the calls
			// below to work.
			player = platformVideo.gameObject.GetComponent<VideoPlayer>();

            if (!string.IsNullOrEmpty(platformVideo.moviePath))
            {
				player.url = string.Format("file://{0}/{1}", Application.streamingAssetsPath, platformVideo.moviePath);
			}
			
			player.prepareCompleted += PrepareCompleted;
		}

		public void Dispose()
		{
			// Unsubscribing releases the Unity player's hold on this wrapper. Call Dispose before
			// dropping the wrapper.
			player.prepareCompleted -= PrepareCompleted;
			Stop();
		}

		public void Prepare()
		{
			player.Prepare();
		}

		public void Play()
		{
			player.Play();
		}

		public void Stop()
		{
			player.Stop();
		}

		public bool isPrepared { get { return player.isPrepared; } }
		public bool isPlaying { get { return player.isPlaying; } }

		public double time { get { return player.time; } }

		public bool isLooping { get { return player.isLooping; } set { player.isLooping = value; } }

		public VideoPrepared prepareCompleted { get; set; }

		private void PrepareCompleted(VideoPlayer source)
		{
			if(prepareCompleted != null)
			{
				// Passes the wrapper rather than Unity's source, so listeners receive the
				// IVideoPlayer.
				prepareCompleted(this);
            } 
		}
	}
}
