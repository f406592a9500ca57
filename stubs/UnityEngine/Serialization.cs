// Stand-in for Unity's serialization (Unity engine, not rebuilt): which fields are serialized,
// the values Unity leaves in them, Instantiate's deep clone, JsonUtility and Resources.Load.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        /// <summary>
        /// Null nested plain classes get instances only down to this depth here; Unity's serializer
        /// goes ten levels deep.
        /// </summary>
        private const int MaxDepth = 7;
        private static readonly Assembly engine = typeof(Object).Assembly;

        /// <summary>Public or [SerializeField] instance fields of a serializable type, base classes first.</summary>
        public static IEnumerable<FieldInfo> Of(Type type)
        {
            Stack<Type> chain = new Stack<Type>();
            for (Type t = type; t != null && t != typeof(object) && t.Assembly != engine; t = t.BaseType)
            {
                chain.Push(t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>For the engine's own types every instance field is state; for scripts, the serialized ones.</summary>
        private static IEnumerable<FieldInfo> State(Type type)
        {
            if (type.Assembly != engine)
            {
                return Of(type);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsInitOnly && !f.IsNotSerialized));
            }
            return fields;
        }

        public static bool IsSerializable(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsElement(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsElement(type.GetGenericArguments()[0]);
            }
            return IsElement(type);
        }

        private static bool IsElement(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray || type.IsGenericType || type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            return (type.IsValueType && type.Assembly == engine) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsPlainClass(Type type)
        {
            return !type.IsValueType && type != typeof(string) && !type.IsArray && !typeof(Object).IsAssignableFrom(type) && !type.IsGenericType;
        }

        /// <summary>Empty strings, arrays and lists and new serializable class instances where the field is null.</summary>
        public static void InitDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Of(target.GetType()))
            {
                object value = f.GetValue(target);
                Type type = f.FieldType;
                if (value == null)
                {
                    if (type == typeof(string))
                    {
                        value = "";
                    }
                    else if (type.IsArray)
                    {
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    }
                    else if (type.IsGenericType)
                    {
                        value = Activator.CreateInstance(type);
                    }
                    else if (IsPlainClass(type) && depth < MaxDepth)
                    {
                        value = Create(type);
                    }
                    f.SetValue(target, value);
                }
                if (value != null && IsPlainClass(type) && depth < MaxDepth && type.Assembly != engine)
                {
                    InitDefaults(value, depth + 1);
                }
            }
        }

        public static object Create(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        /// <summary>Copies the state of one object into another, remapping references through map.</summary>
        public static void Copy(object source, object target, IDictionary<Object, Object> map)
        {
            foreach (FieldInfo f in State(source.GetType()))
            {
                f.SetValue(target, CloneValue(f.GetValue(source), map));
            }
        }

        public static object CloneValue(object value, IDictionary<Object, Object> map)
        {
            switch (value)
            {
                // A null stays null in the copy here; Unity's serializer turns a null string,
                // array, list or serializable class into an empty or new one when it clones.
                case null:
                    return null;
                case Object o:
                    return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _:
                    return value;
                case Array array:
                    Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CloneValue(array.GetValue(i), map), i);
                    }
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        newList.Add(CloneValue(item, map));
                    }
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || !type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == engine && type.IsValueType)
            {
                return value;
            }
            object clone = type.IsValueType ? value : Create(type);
            Copy(value, clone, map);
            return clone;
        }
    }

    internal static class Cloner
    {
        public static Object Clone(Object original)
        {
            if (original is ScriptableObject asset)
            {
                ScriptableObject copy = (ScriptableObject)SerializedFields.Create(asset.GetType());
                SerializedFields.Copy(asset, copy, null);
                copy.name = asset.name + "(Clone)";
                Host.Wake(copy);
                return copy;
            }
            // Any Object that is neither a ScriptableObject, a Component nor a GameObject fails
            // this cast here, while Unity's Instantiate also copies assets such as materials and
            // meshes.
            GameObject root = original is Component component ? component.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject rootCopy = CloneHierarchy(root, map);
            rootCopy.name = root.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                SerializedFields.Copy(pair.Key, pair.Value, map);
            }
            // Every active flag is set while the root copy is still inactive; activating it then wakes the copy.
            foreach (GameObject go in rootCopy.Subtree().Skip(1).ToList())
            {
                go.SetActive(((GameObject)map.First(p => p.Value == go).Key).activeSelf);
            }
            rootCopy.SetActive(root.activeSelf);
            return map[original];
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActive(false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            if (source.transform is RectTransform)
            {
                Host.AddComponent(copy, typeof(RectTransform));
            }
            SerializedFields.Copy(source.transform, copy.transform, null);
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                Component clone = (Component)Host.Construct(c.GetType());
                clone.gameObject = copy;
                if (c is Behaviour b)
                {
                    ((Behaviour)clone).enabled = b.enabled;
                }
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            return Write(obj).ToJsonString(new System.Text.Json.JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            // Any type is created here, Object-derived ones included and without a wake-up;
            // Unity's FromJson throws for types derived from UnityEngine.Object and leaves those
            // to FromJsonOverwrite.
            object target = SerializedFields.Create(type);
            SerializedFields.InitDefaults(target, 0);
            Overwrite(JsonNode.Parse(json).AsObject(), target);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            Overwrite(JsonNode.Parse(json).AsObject(), objectToOverwrite);
        }

        private static JsonObject Write(object obj)
        {
            (obj as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            JsonObject json = new JsonObject();
            foreach (FieldInfo f in SerializedFields.Of(obj.GetType()))
            {
                json[f.Name] = WriteValue(f.GetValue(obj), f.FieldType);
            }
            return json;
        }

        private static JsonNode WriteValue(object value, Type type)
        {
            if (type == typeof(string))
            {
                return JsonValue.Create((string)value ?? "");
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value));
            }
            if (type == typeof(bool))
            {
                return JsonValue.Create((bool)value);
            }
            if (type.IsPrimitive)
            {
                return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return new JsonObject { ["instanceID"] = value is Object o && o ? o.GetInstanceID() : 0 };
            }
            if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray array = new JsonArray();
                foreach (object item in (IEnumerable)value ?? new object[0])
                {
                    array.Add(WriteValue(item, element));
                }
                return array;
            }
            return value == null ? new JsonObject() : Write(value);
        }

        private static void Overwrite(JsonObject json, object target)
        {
            foreach (FieldInfo f in SerializedFields.Of(target.GetType()))
            {
                if (json.TryGetPropertyValue(f.Name, out JsonNode node) && node != null)
                {
                    f.SetValue(target, ReadValue(node, f.FieldType, f.GetValue(target)));
                }
            }
            (target as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }

        private static object ReadValue(JsonNode node, Type type, object existing)
        {
            if (type == typeof(string))
            {
                return node.GetValue<string>();
            }
            if (type.IsEnum)
            {
                return node.GetValueKind() == System.Text.Json.JsonValueKind.String
                    ? Enum.Parse(type, node.GetValue<string>())
                    : Enum.ToObject(type, node.GetValue<long>());
            }
            if (type == typeof(bool))
            {
                return node.GetValueKind() == System.Text.Json.JsonValueKind.True || node.GetValueKind() == System.Text.Json.JsonValueKind.Number && node.GetValue<double>() != 0;
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return existing;
            }
            if (type.IsArray || type.IsGenericType)
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = node.AsArray().Select(item => ReadValue(item, element, null)).ToList();
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(type);
                items.ForEach(item => list.Add(item));
                return list;
            }
            object value = existing ?? SerializedFields.Create(type);
            if (existing == null)
            {
                SerializedFields.InitDefaults(value, 1);
            }
            Overwrite(node.AsObject(), value);
            return value;
        }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.json beside the program into a new asset of the type; null when missing.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Any type that is not a ScriptableObject gives null here, where Unity also loads
            // prefabs, textures and other assets from its Resources folders.
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                return null;
            }
            // Each call builds a new asset here; Unity hands back the one already loaded object
            // for the same path until it is unloaded.
            ScriptableObject asset = (ScriptableObject)SerializedFields.Create(systemTypeInstance);
            SerializedFields.InitDefaults(asset, 0);
            asset.name = Path.GetFileName(path);
            JsonUtility.FromJsonOverwrite(File.ReadAllText(file), asset);
            Host.Wake(asset);
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }
}
