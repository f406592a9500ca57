/*
 * An undirected edge between two SmartVertex objects. Once Initialize has scanned a SmartMesh, it
 * caches the other edges that share an endpoint and the triangles that hold it. Vertex tests
 * compare the vertices' point values, so copies at one position count as the same, whereas
 * CorrectVertexReference and the self-check in SharesVertex compare references.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenrovan.Rendering.Meshes
{
    public class SmartEdge
    {
        public SmartVertex vertexX, vertexY;
        public SmartEdge[] connectedEdges;
        public SmartTriangle[] connectingTriangles;

        public SmartEdge(SmartVertex vertexX, SmartVertex vertexY)
        {
            this.vertexX = vertexX;
            this.vertexY = vertexY;
        }

        public void Initialize(SmartMesh smartMesh)
        {
            //check if any edges in the mesh are connected to this edge
            Stack<SmartEdge> edges = new Stack<SmartEdge>();

            for (int i = 0; i < smartMesh.SmartEdges.Count; i++)
            {
                if (smartMesh.SmartEdges[i].SharesVertex(this))
                {
                    edges.Push(smartMesh.SmartEdges[i]);
                }
            }

            // Stack.ToArray returns items last-pushed first, so both arrays are in reverse scan
            // order.
            connectedEdges = edges.ToArray();

            //get the triangles that contain this edge
            Stack<SmartTriangle> triangles = new Stack<SmartTriangle>();

            for (int i = 0; i < smartMesh.SmartTriangles.Count; i++)
            {
                // Equals is not overridden, so only this exact instance matches, not an edge that
                // is equal under Matches.
                if (smartMesh.SmartTriangles[i].edges.Contains(this))
                {
                    triangles.Push(smartMesh.SmartTriangles[i]);
                }
            }

            connectingTriangles = triangles.ToArray();
        }

        public bool Matches(SmartEdge edge)
        {
            // Direction does not matter: (A, B) matches (B, A).
            return (edge.vertexX.point == vertexX.point && edge.vertexY.point == vertexY.point) ||
                (edge.vertexX.point == vertexY.point && edge.vertexY.point == vertexX.point);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool SharesVertex(SmartEdge other)
        {
            return other != this && (this.UsesVertex(other.vertexX) || this.UsesVertex(other.vertexY));
        }

        public bool UsesVertex(SmartVertex vertex)
        {
            return vertex.point == vertexX.point || vertex.point == vertexY.point;
        }

        public bool UsesVertices(params SmartVertex[] vertices)
        {
            int matchCount = 0;

            for (int i = 0; i < vertices.Length; i++)
            {
                // Example: for edge (A, B), the vertices (A, C, B) count A and then B and return
                // true. Passing A twice also reaches two.
                if (UsesVertex(vertices[i]))
                {
                    matchCount++;
                    if (matchCount >= 2)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public void CorrectVertexReference(SmartVertex oldVertex, SmartVertex newVertex)
        {
            if (vertexX == oldVertex)
            {
                vertexX = newVertex;
            }

            if (vertexY == oldVertex)
            {
                vertexY = newVertex;
            }
        }

        public void AddConnectedTriangle(SmartTriangle triangle)
        {
            // connectingTriangles must already be set by Initialize. Rebuilding through a stack
            // puts the new triangle first and reverses the existing order on each call.
            Stack<SmartTriangle> stack = new Stack<SmartTriangle>(connectingTriangles);
            stack.Push(triangle);
            connectingTriangles = stack.ToArray();
        }
    }
}
