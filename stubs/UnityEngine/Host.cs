// The stand-in's own static class (not a Unity API): it plays the engine's part for the example
// and the tests. Frame() runs one frame, the Set*/Press* calls feed input, Reset() clears the
// scene, time, input, prefs and pending calls between tests. The rest is the engine's inner
// bookkeeping: components, lifecycle messages, Invoke, coroutines and destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        private static readonly List<GameObject> scene = new List<GameObject>();
        private static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> messages = new Dictionary<(Type, string), MethodInfo[]>();

        private class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        /// <summary>Runs one frame: Start, one physics step, Update, Invoke, coroutines, LateUpdate, destroys.</summary>
        public static void Frame()
        {
            Time.BeginFrame();
            ForEachScript(s => !s.started, s => { s.started = true; StartRoutine(s, CallMessage(s, "Start")); });
            // FixedUpdate and the physics step run exactly once per frame, with
            // Time.fixedDeltaTime. Unity runs them as many times as elapsed time requires, which
            // can be zero, one or several times per frame.
            Time.inFixedStep = true;
            ForEachScript(s => s.started, s => CallMessage(s, "FixedUpdate"));
            Physics.Step(Time.fixedDeltaTime);
            Time.inFixedStep = false;
            ForEachScript(s => s.started, s => CallMessage(s, "Update"));
            RunInvokes();
            RunCoroutines();
            ForEachScript(s => s.started, s => CallMessage(s, "LateUpdate"));
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Drops the scene without messages and resets time, input, prefs and pending calls.</summary>
        public static void Reset()
        {
            foreach (GameObject go in scene.ToList())
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            scene.Clear();
            destroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resetting?.Invoke();
        }

        /// <summary>Engine parts with static state subscribe here to be reset between tests.</summary>
        internal static event Action Resetting;

        internal static void Register(GameObject go)
        {
            scene.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return scene.Where(go => !go.destroyed).ToList();
        }

        private static void ForEachScript(Func<MonoBehaviour, bool> filter, Action<MonoBehaviour> action)
        {
            foreach (GameObject go in LiveObjects())
            {
                foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!script.destroyed && script.enabled && script.awoken && go.activeInHierarchy && filter(script))
                    {
                        action(script);
                    }
                }
            }
        }

        internal static object Construct(Type type)
        {
            object instance = Activator.CreateInstance(type, true);
            SerializedFields.InitDefaults(instance, 0);
            return instance;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (required != null && !required.IsAbstract && go.GetComponent(required) == null)
                    {
                        AddComponent(go, required);
                    }
                }
            }
            Component component = (Component)Construct(type);
            component.gameObject = go;
            if (component is Transform t && go.transform != null)
            {
                ReplaceTransform(go, t);
                return t;
            }
            go.components.Add(component);
            if (component is MonoBehaviour script && go.activeInHierarchy)
            {
                Wake(script);
            }
            return component;
        }

        private static void ReplaceTransform(GameObject go, Transform replacement)
        {
            Transform old = go.transform;
            replacement.localPosition = old.localPosition;
            replacement.localRotation = old.localRotation;
            replacement.localScale = old.localScale;
            foreach (Transform child in old.children.ToList())
            {
                child.SetParent(replacement, false);
            }
            replacement.SetParent(old.parent, false);
            old.SetParent(null, false);
            go.components[go.components.IndexOf(old)] = replacement;
            go.transform = replacement;
            old.destroyed = true;
        }

        internal static void Wake(Object target)
        {
            if (target is MonoBehaviour script)
            {
                if (!script.awoken)
                {
                    script.awoken = true;
                    CallMessage(script, "Awake");
                }
                if (script.enabled && !script.enableCalled && !script.destroyed && script.gameObject.activeInHierarchy)
                {
                    script.enableCalled = true;
                    CallMessage(script, "OnEnable");
                }
            }
            else if (target is ScriptableObject)
            {
                CallMessage(target, "Awake");
                CallMessage(target, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!script.destroyed && go.activeInHierarchy)
                {
                    Wake(script);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
            {
                Disable(script);
                coroutines.RemoveAll(c => c.owner == script);
            }
        }

        internal static void UpdateEnabled(MonoBehaviour script)
        {
            if (script.enabled)
            {
                Wake(script);
            }
            else
            {
                Disable(script);
            }
        }

        private static void Disable(MonoBehaviour script)
        {
            if (script.enableCalled)
            {
                script.enableCalled = false;
                CallMessage(script, "OnDisable");
            }
        }

        /// <summary>The most derived method of that name (any access) whose parameters fit the arguments.</summary>
        internal static MethodInfo FindMessage(Type type, string name, int argumentCount)
        {
            if (!messages.TryGetValue((type, name), out MethodInfo[] found))
            {
                found = new MethodInfo[3];
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int count = m.GetParameters().Length;
                        if (m.Name == name && count < 3 && found[count] == null)
                        {
                            found[count] = m;
                        }
                    }
                }
                messages[(type, name)] = found;
            }
            return argumentCount < found.Length ? found[argumentCount] : null;
        }

        /// <summary>Calls a message on a script; an exception is logged as Unity does and the frame goes on.</summary>
        internal static object CallMessage(object target, string name, object value = null)
        {
            MethodInfo method = FindMessage(target.GetType(), name, 0);
            object[] args = new object[0];
            if (value != null || method == null)
            {
                MethodInfo withValue = FindMessage(target.GetType(), name, 1);
                if (withValue != null)
                {
                    method = withValue;
                    args = new[] { value };
                }
            }
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool SendMessage(GameObject go, string name, object value)
        {
            bool received = false;
            foreach (MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (FindMessage(script.GetType(), name, 0) != null || FindMessage(script.GetType(), name, 1) != null)
                {
                    received = true;
                    StartRoutine(script, CallMessage(script, name, value));
                }
            }
            return received;
        }

        private static void StartRoutine(MonoBehaviour script, object result)
        {
            if (result is IEnumerator routine)
            {
                StartCoroutine(script, routine);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner)
        {
            invokes.RemoveAll(i => i.owner == owner);
        }

        internal static bool IsInvoking(MonoBehaviour owner)
        {
            return invokes.Any(i => i.owner == owner);
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke call in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(call))
                {
                    continue;
                }
                invokes.Remove(call);
                if (call.owner)
                {
                    CallMessage(call.owner, call.method);
                }
            }
            invokes.RemoveAll(i => !i.owner);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    coroutines.Remove(c);
                    continue;
                }
                if (c.done || c.stepFrame == Time.frameCount || !c.Ready())
                {
                    continue;
                }
                Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void Step(Coroutine c)
        {
            c.stepFrame = Time.frameCount;
            c.waitUntil = 0f;
            c.waitFor = null;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            // Only WaitForSeconds and CustomYieldInstruction are recorded as a wait. Any other
            // yielded value is not recorded and is otherwise ignored here; that includes another
            // Coroutine, an IEnumerator and WaitForEndOfFrame. Unity instead waits for a yielded
            // coroutine or IEnumerator to finish, and it resumes after WaitForEndOfFrame at the
            // end of the same frame.
            switch (more ? c.routine.Current : null)
            {
                case WaitForSeconds wait:
                    c.waitUntil = Time.time + wait.seconds;
                    break;
                case CustomYieldInstruction custom:
                    c.waitFor = custom;
                    break;
            }
            c.done = !more;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            destroys.Add((target, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach ((Object target, float due) entry in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!target)
            {
                return;
            }
            if (target is GameObject go)
            {
                List<GameObject> subtree = go.Subtree().ToList();
                foreach (GameObject member in subtree.Where(m => m.activeInHierarchy))
                {
                    Deactivate(member);
                }
                foreach (GameObject member in subtree)
                {
                    foreach (Component c in member.components.ToList())
                    {
                        DestroyComponent(c);
                    }
                    member.destroyed = true;
                    scene.Remove(member);
                }
                go.transform.SetParent(null, false);
            }
            else if (target is Component component && !(component is Transform))
            {
                if (component is MonoBehaviour script)
                {
                    Disable(script);
                }
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
            }
            else if (target is ScriptableObject)
            {
                CallMessage(target, "OnDisable");
                CallMessage(target, "OnDestroy");
                target.destroyed = true;
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour script)
            {
                coroutines.RemoveAll(c => c.owner == script);
                invokes.RemoveAll(i => i.owner == script);
                if (script.awoken)
                {
                    CallMessage(script, "OnDestroy");
                }
            }
            component.destroyed = true;
        }
    }
}
