// Stand-ins for UnityEngine.Renderer and its kinds (MeshRenderer, TrailRenderer, SpriteRenderer) and for
// MeshFilter. Nothing is drawn. As in Unity, reading renderer.material (or meshFilter.mesh) makes a copy
// owned by that renderer (filter) the first time and uses it from then on; sharedMaterial is the asset.
// bounds is the world box around the MeshFilter's mesh, or a unit box at the position when there is none;
// isVisible is true while some enabled camera's frustum holds those bounds.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0) m_Materials = new Material[] { new Material((Shader)null) { name = "Default-Material" } };
                return Own(0);
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Own(i);
                return result;
            }
            set { sharedMaterials = value; }
        }

        Material Own(int i)
        {
            Material m = m_Materials[i];
            if (m != null && m.m_owner != this)
            {
                m = new Material(m) { name = m.name + " (Instance)", m_owner = this };
                m_Materials[i] = m;
            }
            return m;
        }

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Mesh mesh = filter != null ? filter.sharedMesh : null;
                if (mesh == null) return new Bounds(transform.position, Vector3.one);
                Bounds local = mesh.bounds;
                return Bounds.OfBox(local.min, local.max, transform.TransformPoint, null);
            }
        }

        public bool isVisible
        {
            get
            {
                if (!m_Enabled || !gameObject.activeInHierarchy) return false;
                Bounds b = bounds;
                foreach (Camera cam in Camera.allCameras)
                    if (GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(cam), b)) return true;
                return false;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        /// <summary>Removes the trail drawn so far (there is none to remove here).</summary>
        public void Clear() { }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh { m_owner = this };
                else if (m_Mesh.m_owner != this) m_Mesh = m_Mesh.Copy(this);
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
