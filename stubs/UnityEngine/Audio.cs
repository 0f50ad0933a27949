// Stand-in of the Unity engine's audio: no sound is made, what would play is kept and logged.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, even past the clip's end, unlike Unity, which
            // clears it when a non-looping clip finishes.
            isPlaying = clip != null;
            Debug.Log("AudioSource.Play " + (clip == null ? "nothing" : clip.name) + (mute ? " (muted)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            Debug.Log("AudioSource.PlayOneShot " + (clip == null ? "nothing" : clip.name) + (mute ? " (muted)" : ""));
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("ParticleSystem.Play " + name);
        }

        public bool isStopped
        {
            get { return !isPlaying; }
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
