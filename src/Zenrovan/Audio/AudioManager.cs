using UnityEngine;

namespace Zenrovan.Audio
{
    /// <summary>
    /// Plays sounds in the world on sources of their own.
    /// </summary>
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// Plays the clip at the position on a new source, destroyed once the clip has played.
        /// </summary>
        public AudioSource PlayWorldAudio(AudioClip clip, Vector3 position, AudioSetting setting)
        {
            GameObject sourceObject = new GameObject("World Audio");
            sourceObject.transform.position = position;
            AudioSource source = sourceObject.AddComponent<AudioSource>();
            setting.Apply(source, clip);
            source.Play();
            Destroy(sourceObject, clip.length);
            return source;
        }
    }
}
