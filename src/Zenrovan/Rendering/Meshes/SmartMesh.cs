/*
 * Builds a linked view of a Unity mesh: one vertex object per mesh vertex, one triangle per index
 * triple, and one edge object reused by every triangle whose edge matches it. All edges are
 * gathered before any is initialized.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zenrovan.Rendering.Meshes
{
    /// <summary>
    /// A mesh as linked vertices, edges and triangles; triangles that meet share one edge.
    /// </summary>
    public class SmartMesh
    {
        public List<SmartEdge> SmartEdges { get; } = new List<SmartEdge>();
        public List<SmartTriangle> SmartTriangles { get; } = new List<SmartTriangle>();

        public SmartMesh(Mesh mesh)
        {
            Vector3[] points = mesh.vertices;
            SmartVertex[] vertices = new SmartVertex[points.Length];

            for (int i = 0; i < points.Length; i++)
            {
                vertices[i] = new SmartVertex(points[i]);
            }

            int[] triangles = mesh.triangles;

            // The i + 2 bound skips a trailing partial triple; for example, 7 indices give two
            // triangles.
            for (int i = 0; i + 2 < triangles.Length; i += 3)
            {
                SmartVertex a = vertices[triangles[i]], b = vertices[triangles[i + 1]], c = vertices[triangles[i + 2]];
                SmartTriangles.Add(new SmartTriangle(GetEdge(a, b), GetEdge(b, c), GetEdge(c, a)));
            }

            // Runs only after every triangle is built, so each edge is handed the mesh once all
            // edges and triangles exist.
            for (int i = 0; i < SmartEdges.Count; i++)
            {
                SmartEdges[i].Initialize(this);
            }
        }

        /// <summary>
        /// The mesh's edge matching these vertices, added when there is none yet.
        /// </summary>
        private SmartEdge GetEdge(SmartVertex vertexX, SmartVertex vertexY)
        {
            SmartEdge edge = new SmartEdge(vertexX, vertexY);
            // A linear search over all edges, so building grows with the square of the edge count.
            // What counts as a match is decided by Matches; the candidate is kept only when
            // nothing matches.
            SmartEdge match = SmartEdges.Find(e => e.Matches(edge));

            if (match != null)
            {
                return match;
            }

            SmartEdges.Add(edge);
            return edge;
        }
    }
}
