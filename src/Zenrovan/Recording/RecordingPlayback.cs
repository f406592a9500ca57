using System.Collections.Generic;
using UnityEngine;

namespace Zenrovan.Recording
{
    /// <summary>
    /// Replays a list of records onto the components of this object with the same types, each
    /// record when its time comes.
    /// </summary>
    public class RecordingPlayback : MonoBehaviour
    {
        private float startTime;
        private float pauseTimer;
        private List<IRecord> recording = new List<IRecord>();
        private Dictionary<System.Type, Component> components = new Dictionary<System.Type, Component>();
        public bool Playing { get; private set; }

        private void Update()
        {
            if (Playing)
            {
                PlayNextFrame();
            }
            else
            {
                startTime += Time.deltaTime;
            }
        }

        public void Play()
        {
            Playing = true;
        }

        public void Play(List<IRecord> recording)
        {
            Load(recording);
            Playing = true;
        }

        public void Pause()
        {
            Playing = false;
        }

        /// <summary>
        /// The clock starts when a recording is loaded.
        /// </summary>
        public void Load(List<IRecord> recording)
        {
            this.recording = recording;
            startTime = Time.time;
        }

        /// <summary>
        /// The key gets the same prefix Recorder.Save uses, so callers pass the unprefixed name.
        /// </summary>
        public void Load(string key)
        {
            if (PlayerPrefs.HasKey(Recorder.PREFS_PREFIX + key))
            {
                Load((List<IRecord>)Serialization.Serialize.Load(Recorder.PREFS_PREFIX + key));
            }
            else
            {
                Debug.LogError("Key " + Recorder.PREFS_PREFIX + key + " does not exist in Player Prefs");
            }
        }

        /// <summary>
        /// Consumes records from the start of the list and removes each one once it is applied. The
        /// recursion keeps applying records until the first one is later than the elapsed time.
        /// </summary>
        private void PlayNextFrame()
        {
            if (recording.Count > 0)
            {
                float time = Time.time - startTime;

                if (recording[0].Time <= time)
                {
                    LoadState(recording[0]);
                    recording.RemoveAt(0);
                    PlayNextFrame();
                }
            }
        }

        private void LoadState(IRecord state)
        {
            // Looks up one component per recorded type, the first time that type is played.
            if (!components.ContainsKey(state.ComponentType))
            {
                components.Add(state.ComponentType, GetComponent(state.ComponentType));
            }
            state.Load(components[state.ComponentType]);
        }
    }
}
