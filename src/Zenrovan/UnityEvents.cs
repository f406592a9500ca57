/*
 * Serializable UnityEvent types with one bool or float argument, for the inspector.
 */
using System;
using UnityEngine.Events;

namespace Zenrovan
{
    [Serializable]
    public class UnityBoolEvent : UnityEvent<bool>
    {
    }

    [Serializable]
    public class UnityFloatEvent : UnityEvent<float>
    {
    }
}
