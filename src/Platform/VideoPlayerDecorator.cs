/*
 * Wraps a video player, logging each call before forwarding it, and relays the wrapped player's
 * prepareCompleted event as its own with itself as the source.
 */
namespace Platform
{
	public class VideoPlayerDecorator : ServiceDecorator<IVideoPlayer>, IVideoPlayer
	{
		public VideoPlayerDecorator () 
		{
			// Subscribes after the base constructor has set the wrapped player, which may be the
			// null player.
			Initialize ();
		}
		public VideoPlayerDecorator (IVideoPlayer wrapped) : base (wrapped)
		{
			Initialize ();
		}

		protected override IVideoPlayer GetNullService ()
		{
			return new VideoPlayerNull ();
		}

		void Initialize ()
		{
			wrapped.prepareCompleted += PrepareCompleted;
			Log ("Instantiated");
		}

		public void Dispose ()
		{
			Log ("Dispose");
			// Unsubscribes before disposing, so the wrapped player holds no reference back to this
			// decorator.
			wrapped.prepareCompleted -= PrepareCompleted;
			wrapped.Dispose ();
		}

		public void Prepare ()
		{
			Log ("Prepare");
			wrapped.Prepare ();
		}

		public void Play ()
		{
			Log ("Play");
			wrapped.Play ();
		}

		public void Stop ()
		{
			Log ("Stop");
			wrapped.Stop ();
		}

		public bool isPrepared { get { return wrapped.isPrepared; } }

		public bool isPlaying { get { return wrapped.isPlaying; } }

		public double time { get { return wrapped.time; } }

		public bool isLooping { 
			get { return wrapped.isLooping; }
			set { wrapped.isLooping = value; }
		}

		public VideoPrepared prepareCompleted { get; set; }
		void PrepareCompleted (IVideoPlayer source) {
			Log ("PrepareCompleted");
			if (prepareCompleted != null) {
				// Passes this rather than source, so listeners see the decorator; with no
				// listener, the event is dropped.
				prepareCompleted (this);
			}
		}
	}
}
