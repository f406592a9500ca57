/*
 * Volume, pitch and loop, serialized with whatever holds them. Apply copies them and the clip onto
 * an AudioSource, which AudioManager does before Play so the sound starts with them.
 */
using System;
using UnityEngine;

namespace Zenrovan.Audio
{
    /// <summary>
    /// The options a sound is played with.
    /// </summary>
    [Serializable]
    public class AudioSetting
    {
        [SerializeField][Tooltip("The volume to play at")]
        private float volume = 1;
        [SerializeField][Tooltip("The pitch to play at")]
        private float pitch = 1;
        [SerializeField][Tooltip("If the sound loops")]
        private bool loop;

        public void Apply(AudioSource source, AudioClip clip)
        {
            source.clip = clip;
            source.volume = volume;
            source.pitch = pitch;
            source.loop = loop;
        }
    }
}
