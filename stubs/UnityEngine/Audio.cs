// Stand-in for the Unity engine: audio sources and clips (silent, timed in scaled time) and mixer snapshots.
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }
		public AudioClip(string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	// Plays nothing; isPlaying stays true until the clip's length (divided by pitch) has run out in scaled time.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float pitch = 1f;
		bool _playing;
		float _end;

		public bool isPlaying { get { return _playing && Time.time < _end; } }
		public void Play() {
			_playing = clip != null;
			if (_playing) {
				_end = Time.time + clip.length / System.MathF.Max(System.MathF.Abs(pitch), 0.01f);
			}
		}
		public void Stop() { _playing = false; }
	}
}

namespace UnityEngine.Audio {
	public class AudioMixerSnapshot : Object {
		// The snapshot last transitioned to.
		public static AudioMixerSnapshot active;
		public void TransitionTo(float timeToReach) { active = this; }
	}
}
