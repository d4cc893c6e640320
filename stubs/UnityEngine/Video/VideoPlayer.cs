// Plain stand-in for the Unity engine (UnityEngine.Video.VideoPlayer), written for this project's scripts; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Video {
	// No picture: Prepare (or Play while unprepared) completes on the next frame and raises prepareCompleted;
	// time then advances with the frames' unscaled time while playing.
	public class VideoPlayer : Behaviour {
		public delegate void EventHandler(VideoPlayer source);

		static readonly List<VideoPlayer> busy = new List<VideoPlayer>();

		public string url = "";
		public bool isLooping;
		public event EventHandler prepareCompleted;
		bool preparing, playing;

		static VideoPlayer() {
			EngineLoop.Frame += AdvanceAll;
			EngineLoop.Reset += busy.Clear;
		}

		public bool isPrepared { get; private set; }
		public bool isPlaying { get { return playing && isPrepared; } }
		public double time { get; set; }

		public void Prepare() {
			if (isPrepared || preparing) return;
			preparing = true;
			if (!busy.Contains(this)) busy.Add(this);
		}

		public void Play() {
			playing = true;
			Prepare();
			if (!busy.Contains(this)) busy.Add(this);
		}

		public void Pause() { playing = false; }

		public void Stop() {
			playing = preparing = isPrepared = false;
			time = 0;
			busy.Remove(this);
		}

		static void AdvanceAll(float dt) {
			foreach (var v in busy.ToArray()) {
				if (v == null) busy.Remove(v);
				else if (v.preparing) {
					v.preparing = false;
					v.isPrepared = true;
					if (v.prepareCompleted != null) v.prepareCompleted(v);
				} else if (v.playing) v.time += dt;
			}
		}
	}
}
