using System;
using UnityEngine;

namespace Zenrovan.Recording
{
    /// <summary>
    /// A recorded state of one component type, timed from the start of the recording.
    /// </summary>
    public interface IRecord
    {
        float Time { get; }

        Type ComponentType { get; }

        void Load(Component component);
    }
}
