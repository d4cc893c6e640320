/// <summary>
/// Something AudioObject can hand playback to. timeLeft is the seconds of playback still to come,
/// 0 when silent.
/// </summary>
public interface IPlayableAudio {
	void Play();
	void Stop();
	bool isPlaying { get; }
	float timeLeft { get; }
	bool enabled { get; }
}
