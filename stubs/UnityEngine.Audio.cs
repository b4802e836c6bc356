// Stand-in for the Unity engine audio: clips and sources that keep their playing state; nothing is heard.
namespace UnityEngine
{
    public enum AudioRolloffMode { Linear = 1 }

    public class AudioClip : Object
    {
        public float length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Not clamped here, while Unity keeps AudioSource volume between 0 and 1.
        /// </summary>
        public float volume = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;
        private bool playing;
        private float playStart;
        private float oneShotEnd = -1f;

        /// <summary>Host: the clip PlayOneShot last played.</summary>
        public AudioClip LastOneShot { get; private set; }

        public bool isPlaying
        {
            get { return (playing && clip != null && (loop || Time.time < playStart + clip.length)) || Time.time < oneShotEnd; }
        }

        public void Play()
        {
            playing = true;
            playStart = Time.time;
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = -1f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            LastOneShot = clip;
            oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null) { Play(); }
        }

        private void OnDisable() { Stop(); }
    }
}
