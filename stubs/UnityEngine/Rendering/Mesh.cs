// Stand-in for UnityEngine.Mesh: vertices and bounds, no GPU side. Assigning vertices
// recalculates the bounds, as in Unity; a mesh made only to give a size can set bounds directly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Bounds m_Bounds;
        [NonSerialized] internal MeshFilter m_owner;

        public Mesh() { name = ""; }

        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
        }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        /// <summary>No normals are kept: nothing is lit.</summary>
        public void RecalculateNormals() { }

        public void MarkDynamic() { }

        /// <summary>The copy MeshFilter.mesh makes on first read.</summary>
        internal Mesh Copy(MeshFilter owner)
        {
            return new Mesh { name = name + " Instance", m_Vertices = m_Vertices, m_Bounds = m_Bounds, m_owner = owner };
        }
    }
}
