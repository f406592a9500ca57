using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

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

        /// <summary>Adds T with its serialized fields set before its Awake, as a scene load does; the object keeps its active state.</summary>
        protected static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            bool active = go.activeSelf;
            go.SetActive(false);
            T c = Set(go.AddComponent<T>(), fields);
            go.SetActive(active);
            return c;
        }

        protected static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

        protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
        {
            Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);
        }

        /// <summary>What Debug.Log* reported while the action ran.</summary>
        protected static List<(LogType type, string message)> Logged(Action action)
        {
            List<(LogType, string)> logs = new List<(LogType, string)>();
            Application.LogCallback log = (message, stack, type) => logs.Add((type, message));
            Application.logMessageReceived += log;
            action();
            Application.logMessageReceived -= log;
            return logs;
        }

        protected static T Get<T>(object target, string name)
        {
            return (T)FieldOf(target.GetType(), name).GetValue(target);
        }
    }
}
