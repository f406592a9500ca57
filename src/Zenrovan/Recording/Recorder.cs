using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovan.Recording
{
    /// <summary>
    /// Samples each configured component at its interval while recording and stores the snapshots,
    /// timed relative to startTime.
    /// </summary>
    public class Recorder : MonoBehaviour
    {
        public const string PREFS_PREFIX = "Recording";

        // Components that should be recorded
        [Tooltip("The components that we are going to record")]
        [SerializeField]
        private RecordingState[] recordingStates;

        private float startTime;
        private List<IRecord> recordedStates = new List<IRecord>();
        public bool IsRecording { get; set; }

        // The clock starts when the recorder is made.
        private void Awake()
        {
            startTime = Time.time;
        }

        /// <summary>
        /// While paused, startTime moves forward by the frame time, so the paused span is left out
        /// of the recorded timestamps.
        /// </summary>
        private void Update()
        {
            if (IsRecording)
            {
                Record();
            }
            else
            {
                startTime += Time.deltaTime;
            }
        }

        public void Start()
        {
            IsRecording = true;
        }

        public void Pause()
        {
            IsRecording = false;
        }

        /// <summary>
        /// Stop drops every snapshot taken so far and resets the time origin to now, so the next
        /// recording begins at zero.
        /// </summary>
        public void Stop()
        {
            IsRecording = false;
            recordedStates = new List<IRecord>();
            startTime = Time.time;
            System.GC.Collect();
        }

        public void Save(string prefsKey)
        {
            Serialization.Serialize.Save(PREFS_PREFIX + prefsKey, recordedStates);
        }

        /// <summary>
        /// Each call adds a snapshot for each entry whose interval has passed; null results are skipped.
        /// </summary>
        private void Record()
        {
            for (int i = 0; i < recordingStates.Length; i++)
            {
                IRecord state = recordingStates[i].GetRecording(startTime);

                if (state != null)
                {
                    recordedStates.Add(state);
                }
            }
        }

        [System.Serializable]
        public class RecordingState
        {
            [Tooltip("The component to record")]
            [SerializeField]
            private Component component;

            [Tooltip("The interval to record object state at")]
            [SerializeField]
            private float recordingInterval = 0.1f;
            private float lastRecordingTime;
            private IRecord state;

            public IRecord GetRecording(float startTime)
            {
                // A snapshot is only taken once more than recordingInterval seconds have passed
                // since the last one, for example every 0.1s at the default.
                if (lastRecordingTime + recordingInterval < Time.time)
                {
                    lastRecordingTime = Time.time;

                    return CreateState(startTime);
                }

                return null;
            }

            /// <summary>
            /// Only Transform, Rigidbody and Rigidbody2D are handled; any other component throws, and this stops
            /// the recording frame.
            /// </summary>
            public IRecord CreateState(float startTime)
            {
                if (component is Transform)
                {
                    return new TransformRecord((Transform)component, Time.time - startTime);
                }
                else if (component is Rigidbody)
                {
                    return new RigidbodyRecord((Rigidbody)component, Time.time - startTime);
                }
                else if (component is Rigidbody2D)
                {
                    return new Rigidbody2DRecord((Rigidbody2D)component, Time.time - startTime);
                }
                else
                {
                    throw new Exception("Component " + component.GetType() + " is not supported for recording");
                }
            }
        }
    }
}
