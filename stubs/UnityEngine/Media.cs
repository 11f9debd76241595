// Stand-in for the engine's (Unity's) assets and sound: placeholder sprites and silent clips with
// names; an AudioSource reports what it plays on standard output.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { Engine.Report("play " + (clip == null ? "nothing" : clip.name)); }

		public void Pause() { }
	}
}
