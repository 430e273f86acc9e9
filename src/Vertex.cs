using UnityEngine;

// Vertex Class stores atributes for each Vertex.
internal class Vertex
{
    /// <summary>
    /// A plain data holder with no behaviour, visible only inside this assembly.
    /// </summary>
    public float angle = 0f;
    public Vector3 pos = Vector3.zero;
    public VertexType type = VertexType.Middle;
}
