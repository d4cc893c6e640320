/*
 * Component that forwards the video player interface to a platform player. The player is created
 * lazily through Locator on first use, gets the loop setting, and is subscribed to for its prepare
 * event, which this component raises again with itself as the source. A static Instance points at
 * the most recently constructed component until OnLevelEnd or Dispose clears it. Update calls the
 * optional onUpdate delegate each frame.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

namespace Platform
{
	public class VideoPlayerPlatform : MonoBehaviour, IVideoPlayer
	{
		public string moviePath;
		public bool loop;

		public static VideoPlayerPlatform Instance
		{
			get;
			private set;
		}

		public VideoPlayerPlatform()
		{
			// This runs in the constructor, so Instance is set as soon as the component is
			// created; a second live instance only logs a warning and then replaces the first.
			if (Instance != null)
				Debug.LogWarning("Old VideoPlayer still active!");

			Instance = this;
		}

		public void OnLevelEnd()
		{
			Instance = null;
		}

		public void Dispose()
		{
			if (_videoPlayer != null)
			{
				// Unsubscribing before Dispose stops the old player from calling back into this
				// component.
				_videoPlayer.prepareCompleted -= PrepareCompleted;
				_videoPlayer.Dispose();
				_videoPlayer = null;
			}

			Instance = null;
		}

		public Material videoMaterial;

		private IVideoPlayer videoPlayer
		{
			get
			{
				if(_videoPlayer == null)
				{
					_videoPlayer = Locator.GetVideoPlayerInstance(this);

					// loop is read only when the player is created; later changes go through
					// isLooping.
					_videoPlayer.isLooping = loop;
					_videoPlayer.prepareCompleted += PrepareCompleted;
				}

				return _videoPlayer;
			}
		}

		private IVideoPlayer _videoPlayer;

		private void OnValidate()
		{
		}

		internal delegate void UpdateHandler();
		internal UpdateHandler onUpdate;

		void Update()
		{
			if (onUpdate != null)
				onUpdate();
		}

		public void Prepare()
		{
			videoPlayer.Prepare();
		}

		public bool isPrepared => videoPlayer.isPrepared;

		public void Play()
		{
			videoPlayer.Play();
		}

		public bool isPlaying => videoPlayer.isPlaying;

		public bool isLooping
		{
			get => videoPlayer.isLooping;
			set => videoPlayer.isLooping = value;
		}

		public void Stop()
		{
			// Checks the backing field instead of the property, so Stop never creates a player.
			if(_videoPlayer != null)
			{
				_videoPlayer.Stop();
			}
		}

		public double time => videoPlayer.time;

		public VideoPrepared prepareCompleted { get; set;	}

		private void PrepareCompleted(IVideoPlayer source)
		{
			// Raises the event again with this as the source, so listeners see the wrapper and not
			// the inner player.
			if (prepareCompleted != null)
				prepareCompleted(this);
		}
	}
}
