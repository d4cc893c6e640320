using System;

namespace Platform
{
	public delegate void VideoPrepared(IVideoPlayer source);

	public interface IVideoPlayer : IDisposable
	{
		bool isPrepared { get; }
		bool isPlaying { get; }
		bool isLooping { get; set; }
		double time { get; }
		VideoPrepared prepareCompleted { get; set; }
		void Prepare();
		void Play();
		void Stop();
	}
}
