// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer, MeshFilter, Mesh and LensFlare
// (Unity engine, not rebuilt): the state the scripts set; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material shared;
        private Material instance;
        private MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; }
        }

        /// <summary>Reading gives this renderer its own copy of the shared material on first use.</summary>
        public Material material
        {
            get
            {
                if (shared != null && !ReferenceEquals(shared, instance))
                {
                    instance = shared = new Material(shared) { name = shared.name + " (Instance)" };
                }
                return shared;
            }
            set { shared = value; }
        }

        /// <summary>
        /// A null block throws here, where Unity takes null as clearing the renderer's block.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            properties.properties.CopyTo(block.properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            (block ?? new MaterialPropertyBlock()).properties.CopyTo(dest.properties);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshFilter : Component
    {
        private Mesh shared;
        private bool owned;

        public Mesh sharedMesh
        {
            get { return shared; }
            set { shared = value; owned = false; }
        }

        /// <summary>Reading clones the shared mesh once for this filter; assigning makes the mesh this filter's own.</summary>
        public Mesh mesh
        {
            get
            {
                if (shared != null && !owned)
                {
                    shared = new Mesh(shared);
                    owned = true;
                }
                return shared;
            }
            set { shared = value; owned = true; }
        }
    }

    public sealed class Mesh : Object
    {
        private Vector3[] points = new Vector3[0];
        private int[] indices = new int[0];
        private bool dynamic;

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            points = source.vertices;
            indices = source.triangles;
            dynamic = source.dynamic;
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])points.Clone(); }
            set { points = (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])indices.Clone(); }
            // Indices are stored unchecked here; Unity refuses triangles that point past the
            // vertex count and logs an error.
            set { indices = (int[])value.Clone(); }
        }

        public void MarkDynamic()
        {
            dynamic = true;
        }
    }

    public sealed class LensFlare : Behaviour
    {
        public float brightness { get; set; } = 1f;
    }
}
