/*
 * Pairs a Rigidbody, passed to its serializer base, with a time stamp. Load casts the given
 * component to Rigidbody, which throws for any other type, and hands it to Apply.
 */
using Zenrovan.Serialization;
using System;
using UnityEngine;

namespace Zenrovan.Recording
{
    public class RigidbodyRecord : RigidbodySerializer, IRecord
    {
        public float Time { get; set; }

        public RigidbodyRecord(Rigidbody rBody, float time) : base(rBody)
        {
            this.Time = time;
        }

        public Type ComponentType => typeof(Rigidbody);

        public void Load(Component component)
        {
            Rigidbody rBody = (Rigidbody)component;
            this.Apply(rBody);
        }
    }
}
