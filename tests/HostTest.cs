using System;
using System.Reflection;
using UnityEngine;

namespace Tests
{
    /// <summary>Each test starts on a reset host (the engine is static).</summary>
    public abstract class HostTest : IDisposable
    {
        protected HostTest()
        {
            Host.Reset();
        }

        public void Dispose()
        {
            Host.Reset();
        }

        /// <summary>The inspector's part: a serialized field (private ones and base classes' too).</summary>
        protected static FieldInfo FieldOf(Type type, string name)
        {
            return type == null ? null : type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? FieldOf(type.BaseType, name);
        }

        /// <summary>Sets serialized fields, given as name, value pairs.</summary>
        protected static T Set<T>(T target, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                FieldOf(target.GetType(), (string)pairs[i]).SetValue(target, pairs[i + 1]);
            }
            return target;
        }

        protected static T Get<T>(object target, string name)
        {
            return (T)FieldOf(target.GetType(), name).GetValue(target);
        }
    }
}
