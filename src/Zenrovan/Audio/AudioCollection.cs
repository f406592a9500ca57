/*
 * An asset of clips: PlayRandomClip picks one at random and has the AudioManager singleton play it
 * at the world origin with this asset's setting.
 */
using UnityEngine;

namespace Zenrovan.Audio
{
    /// <summary>
    /// A set of clips to pick one from at random.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptable Object/Audio Collection")]
    public class AudioCollection : ScriptableObject
    {
        [SerializeField][Tooltip("The clips to pick from")]
        private AudioClip[] clips;
        [SerializeField][Tooltip("The options to play them with")]
        private AudioSetting setting;

        public AudioClip RandomClip
        {
            // Random.Range with int arguments excludes the max, so the index runs from 0 to
            // Length-1; an empty array gives index 0 and throws.
            get { return clips[Random.Range(0, clips.Length)]; }
        }

        public void PlayRandomClip()
        {
            Singleton<AudioManager>.Instance.PlayWorldAudio(RandomClip, Vector3.zero, setting);
        }
    }
}
