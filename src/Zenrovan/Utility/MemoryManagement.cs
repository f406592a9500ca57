/*
 * Runs garbage collection by mode: SMOOTH collects every memoryManagementRate frames, STAGGERED
 * collects on each Update while ApplicationManager.paused is set, and NONE does nothing. For
 * STAGGERED, Awake first allocates memoryHeapSize byte arrays of memoryHeapSize bytes each and
 * then drops the reference to them.
 */
using System;
using UnityEngine;

namespace Zenrovan.Utility
{
    public class MemoryManagement : MonoBehaviour
    {
        /// <summary>
        /// Memory management modes
        /// </summary>
        public enum MemeoryManagementMode
        {
            NONE,
            SMOOTH,
            STAGGERED
        }

        [SerializeField]
        [Tooltip("The different modes for memory management, use smooth for games that go a long period without pausing (ie. FPS, Racer) Use the staggered mode for games that pause often, note that this mode requires that you either call ApplicationManager.Pause or call System.GC.Collect() yourself")]
        private MemeoryManagementMode memoryManagementMode;

        [Tooltip("The memory management rate in fps")]
        [SerializeField]
        private int memoryManagementRate = 30;

        [Tooltip("The size of the memory heap when using staggered memory")]
        [SerializeField]
        private int memoryHeapSize = 1024;

        private void Awake()
        {
            if(memoryManagementMode == MemeoryManagementMode.STAGGERED)
            {
                InitializeStaggeredMemory();
            }
        }

        private void Update()
        {
            ManageMemory();
        }

        /// <summary>
        /// Create a initial heap of bytarrays to allocate memory
        /// </summary>
        private void InitializeStaggeredMemory()
        {
            // With the default 1024, this is 1024 arrays of 1024 bytes, about 1 MiB, which can be
            // collected once dummyHeap is set to null.
            var dummyHeap = new object[memoryHeapSize];

            for(int i = 0; i < memoryHeapSize; i++)
            {
                dummyHeap[i] = new byte[memoryHeapSize];
            }

            dummyHeap = null;
        }

        /// <summary>
        /// Manage the memory according to the corrent memory mode
        /// </summary>
        private void ManageMemory()
        {
            switch(memoryManagementMode)
            {
                case MemeoryManagementMode.SMOOTH:
                    // With a rate of 30, collection runs on frames 30, 60, 90 and so on. A rate of
                    // 0 throws DivideByZeroException on the modulo.
                    if(Time.frameCount % memoryManagementRate == 0)
                    {
                        GC.Collect();
                    }
                    break;
                case MemeoryManagementMode.STAGGERED:
                    // This collects on every frame that the pause flag stays set, not just once
                    // per pause.
                    if(ApplicationManager.paused)
                    {
                        GC.Collect();
                    }
                    break;
            }
        }
    }
}
