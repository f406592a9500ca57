/*
 * Pairs a Rigidbody2D, passed to its serializer base, with a time stamp. Load casts the given
 * component to Rigidbody2D, which throws for any other type, and hands it to Apply.
 */
using Zenrovan.Serialization;
using System;
using UnityEngine;

namespace Zenrovan.Recording
{
    public class Rigidbody2DRecord : Rigidbody2DSerializer, IRecord
    {
        public float Time { get; set; }

        public Rigidbody2DRecord(Rigidbody2D rBody, float time) : base(rBody)
        {
            this.Time = time;
        }

        public Type ComponentType => typeof(Rigidbody2D);

        public void Load(Component component)
        {
            Rigidbody2D rBody = (Rigidbody2D)component;
            this.Apply(rBody);
        }
    }
}
