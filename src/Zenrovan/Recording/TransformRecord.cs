/*
 * Pairs a Transform, passed to its serializer base, with a time stamp. Load casts the given
 * component to Transform, which throws for any other type, and hands it to Apply.
 */
using Zenrovan.Serialization;
using System;
using UnityEngine;

namespace Zenrovan.Recording
{
    public class TransformRecord : TransformSerializer, IRecord
    {
        public TransformRecord(Transform transform,float time) : base(transform)
        {
            this.Time = time;
        }

        public float Time { get; set; }
        public Type ComponentType => typeof(Transform);

        public void Load(Component component)
        {
            Transform transform = (Transform)component;
            this.Apply(transform);
        }
    }
}
