using UnityEngine;

/// <summary>
/// A light whose mesh is rebuilt every frame, so it follows moving geometry.
/// </summary>
public class e_dynamicLyght : Light2D {
	
	// Use this for initialization
	void Start () 
    {
        FirstInit();
	}
	
	// Update is called once per frame
	void Update () 
    {
        RedoMesh();
    }


}
