using System.Collections.Generic;
using UnityEngine;

namespace Zenrovan.Recording
{
    /// <summary>
    /// Replays a list of records onto the components of this object with the same types, taking
    /// records from the end of the list.
    /// </summary>
    public class RecordingPlayback : MonoBehaviour
    {
        private float startTime;
        private float pauseTimer;
        private List<IRecord> recording = new List<IRecord>();
        private Dictionary<System.Type, Component> components = new Dictionary<System.Type, Component>();
        public bool Playing { get; private set; }

        /// <summary>
        /// Looks up one component per recorded type. It runs before anything is loaded, so the list
        /// is empty at this point unless it was filled earlier.
        /// </summary>
        private void Awake()
        {
            for (int i = 0; i < recording.Count; i++)
            {
                if (!components.ContainsKey(recording[i].ComponentType))
                {
                    components.Add(recording[i].ComponentType, GetComponent(recording[i].ComponentType));
                }
            }
        }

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
            this.recording = recording;
            Playing = true;
        }

        public void Pause()
        {
            Playing = false;
        }

        public void Load(List<IRecord> recording)
        {
            this.recording = recording;
        }

        /// <summary>
        /// The key gets the same prefix Recorder.Save uses, so callers pass the unprefixed name.
        /// </summary>
        public void Load(string key)
        {
            if (PlayerPrefs.HasKey(Recorder.PREFS_PREFIX + key))
            {
                recording = (List<IRecord>)Serialization.Serialize.Load(Recorder.PREFS_PREFIX + key);
            }
            else
            {
                Debug.LogError("Key " + Recorder.PREFS_PREFIX + key + " does not exist in Player Prefs");
            }
        }

        /// <summary>
        /// Consumes records from the end of the list and removes each one once it is applied. The
        /// recursion keeps applying records until the last one is no longer later than the elapsed
        /// time.
        /// </summary>
        private void PlayNextFrame()
        {
            if (recording.Count > 0)
            {
                float time = Time.time - startTime;
                int lastRecord = recording.Count - 1;

                if (recording[lastRecord].Time > time)
                {
                    LoadState(recording[lastRecord]);
                    recording.RemoveAt(lastRecord);
                    PlayNextFrame();
                }
            }
        }

        private void LoadState(IRecord state)
        {
            // Throws if no component of this type was registered in Awake.
            state.Load(components[state.ComponentType]);
        }
    }
}
