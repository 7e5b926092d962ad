// Stand-in for UnityEngine's rendering parts: renderers, materials, shaders, meshes, lines, trails, lights
// and RenderSettings. Nothing is drawn; each keeps what is set on it. A renderer's bounds come from its
// mesh, and it is visible while an enabled camera's view holds them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name; the host's build holds every shader that is asked for.</summary>
        public static Shader Find(string name)
        {
            // An unknown name makes a new shader here, so Find never returns null, while Unity
            // returns null for a shader that is not in the build.
            if (!_shaders.TryGetValue(name, out Shader shader)) _shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }

    public class Material : Object
    {
        // A list, so that Instantiate copies it with the material.
        private List<KeyValuePair<string, object>> _properties = new List<KeyValuePair<string, object>>();
        internal Renderer _owner;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _properties.AddRange(source._properties);
        }

        public Shader shader { get; set; }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        private object Get(string name) { return _properties.FirstOrDefault(p => p.Key == name).Value; }

        private void Set(string name, object value)
        {
            _properties.RemoveAll(p => p.Key == name);
            _properties.Add(new KeyValuePair<string, object>(name, value));
        }

        public void SetColor(string name, Color value) { Set(name, value); }

        public Color GetColor(string name) { return Get(name) is Color c ? c : new Color(0f, 0f, 0f, 0f); }

        public void SetFloat(string name, float value) { Set(name, value); }

        public float GetFloat(string name) { return Get(name) is float f ? f : 0f; }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private readonly List<int[]> _indices = new List<int[]>();

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); RecalculateBounds(); }
        }

        public Vector3[] normals { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Vector4[] tangents { get; set; } = new Vector4[0];
        public Color32[] colors32 { get { return colors.Select(c => (Color32)c).ToArray(); } set { colors = value.Select(c => (Color)c).ToArray(); } }
        public Bounds bounds { get; set; }
        public int vertexCount { get { return _vertices.Length; } }
        /// <summary>
        /// Setting triangles here leaves bounds as they were, while Unity recalculates the bounds
        /// when triangles are assigned.
        /// </summary>
        public int[] triangles { get { return _indices.SelectMany(i => i).ToArray(); } set { _indices.Clear(); _indices.Add((int[])value.Clone()); } }

        /// <summary>
        /// The topology argument is ignored and not stored here, while Unity keeps a topology for
        /// each submesh.
        /// </summary>
        public void SetIndices(int[] indices, MeshTopology topology, int submesh)
        {
            while (_indices.Count <= submesh) _indices.Add(new int[0]);
            _indices[submesh] = (int[])indices.Clone();
        }

        public int[] GetIndices(int submesh) { return (int[])_indices[submesh].Clone(); }

        public void RecalculateBounds()
        {
            var b = new Bounds(_vertices.Length > 0 ? _vertices[0] : Vector3.zero, Vector3.zero);
            foreach (Vector3 v in _vertices) b.Encapsulate(v);
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        private bool _enabled = true;
        private Material[] _materials = new Material[0];

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public Material[] sharedMaterials { get { return (Material[])_materials.Clone(); } set { _materials = (Material[])value.Clone(); } }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { if (_materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }

        /// <summary>This renderer's own copy of its materials, made on first use, as the engine does.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _materials.Length; i++)
                {
                    if (_materials[i] != null && _materials[i]._owner != this)
                    {
                        _materials[i] = new Material(_materials[i]) { name = _materials[i].name + " (Instance)", _owner = this };
                    }
                }
                return (Material[])_materials.Clone();
            }
            set { sharedMaterials = value; }
        }

        public Material material { get { return _materials.Length > 0 ? materials[0] : null; } set { sharedMaterial = value; } }

        internal virtual Mesh BoundsMesh { get { return GetComponent<MeshFilter>()?.sharedMesh; } }

        /// <summary>The world box of the mesh; a point at the object's position when it has none.</summary>
        public Bounds bounds
        {
            get
            {
                Mesh mesh = BoundsMesh;
                if (mesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mesh.bounds;
                var b = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    b.Encapsulate(transform.TransformPoint(local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                }
                return b;
            }
        }

        public bool isVisible
        {
            get
            {
                if (!_enabled || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                return Camera.allCameras.Any(c => GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(c), b));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        internal override Mesh BoundsMesh { get { return sharedMesh; } }

        /// <summary>Copies the mesh as it is posed now into the given mesh; with no bones, its shared mesh as it is.</summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.vertices = sharedMesh.vertices;
            mesh.normals = sharedMesh.normals;
            mesh.uv = sharedMesh.uv;
            mesh.tangents = sharedMesh.tangents;
            mesh.colors = sharedMesh.colors;
            mesh.triangles = sharedMesh.triangles;
        }
    }

    public class LineRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        /// <summary>
        /// Clear does nothing here because this stub keeps no trail points, while Unity removes all
        /// the points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
    }
}
