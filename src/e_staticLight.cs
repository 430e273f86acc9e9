using UnityEngine;

/// <summary>
/// A light whose mesh is built once at start and never rebuilt.
/// </summary>
public class e_staticLight : Light2D {

    // Use this for initialization
    public void Start()
    {
        FirstInit();
        RedoMesh();
    }

    
}
