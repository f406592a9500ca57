namespace Zenrovan.Rendering.Meshes
{
    /// <summary>
    /// A mesh triangle as its three edges.
    /// </summary>
    public class SmartTriangle
    {
        public SmartEdge[] edges;

        public SmartTriangle(SmartEdge edgeA, SmartEdge edgeB, SmartEdge edgeC)
        {
            edges = new SmartEdge[] { edgeA, edgeB, edgeC };
        }
    }
}
