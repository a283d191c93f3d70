// Stand-in for the Unity engine: AudioClip and AudioSource. It stands in for the sound device, so it
// plays no sound and only keeps the playing state: a source plays its clip for the clip's length, or
// until stopped when it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		float startedAt;
		bool playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		public bool isPlaying => playing && clip != null && (loop || Time.time < startedAt + clip.length);

		public void Play()
		{
			playing = true;
			startedAt = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
