// Stand-in for UnityEngine.Shader, Material and MaterialPropertyBlock (Unity engine, not rebuilt):
// named properties kept as set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();

        private Shader()
        {
        }

        /// <summary>
        /// Any name gives a shader in this stub, created and cached on first request; Unity returns
        /// null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!loaded.TryGetValue(name, out Shader shader))
            {
                loaded[name] = shader = new Shader { name = name };
            }
            return shader;
        }
    }

    /// <summary>Property values by name (or by name hash, for the animator); an unset property reads as its type's default.</summary>
    internal sealed class PropertySheet<TKey>
    {
        internal readonly Dictionary<TKey, object> values = new Dictionary<TKey, object>();

        public T Get<T>(TKey name)
        {
            return values.TryGetValue(name, out object value) && value is T t ? t : default;
        }

        public void Set(TKey name, object value)
        {
            values[name] = value;
        }

        public void CopyTo(PropertySheet<TKey> target)
        {
            target.values.Clear();
            foreach (KeyValuePair<TKey, object> pair in values)
            {
                target.values[pair.Key] = pair.Value;
            }
        }
    }

    public class Material : Object
    {
        internal readonly PropertySheet<string> properties = new PropertySheet<string>();

        public Shader shader { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            source.properties.CopyTo(properties);
        }

        /// <summary>The offset of _MainTex (Unity keeps tiling and offset in _MainTex_ST).</summary>
        public Vector2 mainTextureOffset
        {
            get { Vector4 st = MainTextureST; return new Vector2(st.z, st.w); }
            set { Vector4 st = MainTextureST; properties.Set("_MainTex_ST", new Vector4(st.x, st.y, value.x, value.y)); }
        }

        private Vector4 MainTextureST
        {
            get { return properties.values.TryGetValue("_MainTex_ST", out object st) ? (Vector4)st : new Vector4(1f, 1f, 0f, 0f); }
        }

        public float GetFloat(string name) => properties.Get<float>(name);
        public void SetFloat(string name, float value) => properties.Set(name, value);
        public Color GetColor(string name) => properties.Get<Color>(name);
        public void SetColor(string name, Color value) => properties.Set(name, value);
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly PropertySheet<string> properties = new PropertySheet<string>();

        public void SetFloat(string name, float value) => properties.Set(name, value);
        public void SetColor(string name, Color value) => properties.Set(name, value);
        public void SetVector(string name, Vector4 value) => properties.Set(name, value);
        public void SetTexture(string name, Texture value) => properties.Set(name, value);
        public Color GetColor(string name) => properties.Get<Color>(name);
        public Vector4 GetVector(string name) => properties.Get<Vector4>(name);
        public Texture GetTexture(string name) => properties.Get<Texture>(name);
    }
}
