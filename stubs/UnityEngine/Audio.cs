// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine, not rebuilt): no sound is made;
// a source keeps its settings and plays its clip for the clip's length at its pitch (in real time).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int samples;
        private int frequency;

        private AudioClip() { }

        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float m_Volume = 1f;
        private float m_Pitch = 1f;
        private bool playing;
        private float position;
        private float lastTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        public float pitch
        {
            get { return m_Pitch; }
            set
            {
                Advance();
                m_Pitch = Mathf.Clamp(value, -3f, 3f);
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return playing;
            }
        }

        /// <summary>Plays the clip from its start; a source without a clip, disabled or inactive, stays silent.</summary>
        public void Play()
        {
            playing = clip != null && isActiveAndEnabled;
            position = 0f;
            lastTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
            position = 0f;
        }

        private void Advance()
        {
            if (!playing)
            {
                return;
            }
            position += (Time.unscaledTime - lastTime) * Mathf.Abs(m_Pitch);
            lastTime = Time.unscaledTime;
            if (!isActiveAndEnabled || clip == null || position >= clip.length && !loop)
            {
                playing = false;
            }
            else if (clip.length > 0f)
            {
                position %= clip.length;
            }
        }
    }
}
