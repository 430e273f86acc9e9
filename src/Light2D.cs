/*
 * Builds a 2D light as a triangle-fan mesh centred on this object. The fan's vertices are the
 * corners of nearby box colliders that the light can see, shadow-edge points cast outward past
 * each box's outermost visible corners, and evenly spaced rim points. FirstInit creates the vertex
 * list, mesh and renderer, and it must run before RedoMesh. RedoMesh rebuilds everything in a
 * fixed order: collect colliders, gather corner and shadow vertices, add rim vertices, sort them
 * by angle, then write the mesh. Vertex positions are kept in this transform's local space, and
 * angles are in radians in [0, 2π).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Light2D : MonoBehaviour {

    /// <summary>
    /// Reach of the light: corners farther than this are ignored, and unobstructed rays end at this
    /// distance.
    /// </summary>
    public float lightRadius = 40;
    public Material lightMaterial;
    public int additionalLightSegments = 8;
    /// <summary>
    /// Every RedoMesh replaces this with every BoxCollider2D in the scene, so values set in the
    /// inspector do not persist.
    /// </summary>
    public BoxCollider2D[] meshes;
    /// <summary>
    /// Used both to choose which colliders cast shadows and as the mask for every raycast.
    /// </summary>
    public LayerMask RaycastLayers;

    private List<Vertex> vertices;
    private Mesh lightMesh;
    private MeshRenderer meshRenderer;
    
    public void FirstInit () {
        vertices = new List<Vertex> ();
        MeshFilter meshFilter = (MeshFilter) gameObject.AddComponent (typeof (MeshFilter));
        meshRenderer = (MeshRenderer) gameObject.AddComponent (typeof (MeshRenderer));
        meshRenderer.sharedMaterial = lightMaterial;
        lightMesh = new Mesh ();
        lightMesh.name = "Light2D";
        meshFilter.mesh = lightMesh;
    }

    /// <summary>
    /// Each step reads what the previous one produced. GetVertices clears the list, so rim vertices
    /// must be appended after it, and sorting must come after both.
    /// </summary>
    public void RedoMesh () {
        GetMeshes ();
        GetVertices ();
        GetAdditionalVertices ();
        RearrangeVertices ();
        CreateMesh ();
        DebugDrawAllVertices ();
    }

    private void GetMeshes () {
        meshes = (BoxCollider2D[]) FindObjectsOfType (typeof (BoxCollider2D));
    }

    /// <summary>
    /// For each shadow-casting box, keeps the corners the light reaches and adds up to two
    /// shadow-edge points cast outward past the outermost visible corners. The fudge values are
    /// squared-distance tolerances and a start offset, in world units.
    /// </summary>
    private void GetVertices () {
        vertices.Clear ();
        List<Vertex> mallSquareVertices = new List<Vertex>();
        float fudgeCast = 0.02f;
        float fudgeWall = 0.02f;
        float fudgeFov = 0.02f;
        for (int i = 0; i < meshes.Length; i ++) {
            // Only colliders that are on a RaycastLayers layer, are not triggers and are not
            // tagged Player cast shadows.
            if (((RaycastLayers.value & (1 << meshes[i].gameObject.layer)) != 0) && !meshes[i].isTrigger && (meshes[i].gameObject.tag != "Player")) {

                mallSquareVertices.Clear ();
                bool firstQ = false;
                bool fourthQ = false;

                BoxCollider2D bc = meshes[i];
                // Corners are built from offset and size in the collider's own space, then moved
                // into world space.
                Vector3 c = bc.offset;
                Vector3 s = bc.size;
                float top = c.y + s.y / 2;
                float bot = c.y - s.y / 2;
                float left = c.x - s.x / 2;
                float right = c.x + s.x / 2;

                List<Vector3> vecs = new List<Vector3>();
                vecs.Add(bc.transform.TransformPoint (new Vector3 (left, top, 0)));
                vecs.Add(bc.transform.TransformPoint(new Vector3 (left, bot, 0)));
                vecs.Add(bc.transform.TransformPoint(new Vector3 (right, top, 0)));
                vecs.Add(bc.transform.TransformPoint(new Vector3 (right, bot, 0)));

                Vertex missingVertex = null;
                for (int c1 = 0; c1 < 4; c1 ++) {

                    Vertex v = new Vertex();
                    v.type = VertexType.Middle;
                    bool draw = false;
                    // A corner counts as visible if the ray toward it hits nothing, or hits within
                    // a squared distance of 0.02 of it (about 0.14 units), meaning it reached that
                    // corner rather than something in front.
                    RaycastHit2D hit = Physics2D.Raycast (transform.position, vecs[c1] - transform.position, (vecs[c1] - transform.position).magnitude, RaycastLayers);

                    v.pos = transform.InverseTransformPoint (vecs[c1]);

                    if (hit) {
                        if ((hit.point - (Vector2)vecs[c1]).sqrMagnitude < fudgeCast) {
                            draw = true;
                        } else {
                            draw = false;
                        }
                    } else {
                        draw = true;
                    }

                    // Corners beyond lightRadius, measured in local space, are dropped even when
                    // nothing blocks them.
                    if (v.pos.sqrMagnitude > lightRadius * lightRadius) {
                        draw = false;
                    }

                    if (draw) {
                        v.angle = GetAngle (v.pos);

                        if (InFirstQuadrant (v.angle)) {
                            firstQ = true;
                        } else if (InFourthQuadrant (v.angle)) {
                            fourthQ = true;
                        }
                        mallSquareVertices.Add (v);
                    } else {
                        // Only the last hidden corner is remembered; it is used below to orient a
                        // box that has a single visible corner.
                        missingVertex = v;
                    }

                }

                // A box with no visible corner contributes nothing.
                if (mallSquareVertices.Count >= 1) {
                    SortVertexList (mallSquareVertices);

                    int kk = 0;
                    int jj = 0;
                    // When the visible corners straddle angle 0, the largest and smallest angles
                    // are not the box's edges. The loop then picks kk as the largest
                    // first-quadrant angle and jj as the smallest fourth-quadrant one: for angles
                    // 6.1, 5.9, 0.3, 0.1, kk points at 0.3 and jj at 5.9. Otherwise the list is
                    // sorted descending, so index 0 holds the largest angle and the last index the
                    // smallest.
                    if (firstQ && fourthQ) {
                        for (int a = 0; a < mallSquareVertices.Count; a ++) {
                            if ((mallSquareVertices[a].angle > mallSquareVertices[kk].angle && InFirstQuadrant (mallSquareVertices[a].angle)) || (InFourthQuadrant (mallSquareVertices[kk].angle))) {
                                kk = a;
                            }
                            if ((mallSquareVertices[a].angle < mallSquareVertices[jj].angle && InFourthQuadrant (mallSquareVertices[a].angle)) || (InFirstQuadrant (mallSquareVertices[jj].angle))) {
                                jj = a;
                            }
                        }
                    } else {
                        kk = 0;
                        jj = mallSquareVertices.Count - 1;
                    }

                    // A single visible corner is both edges at once, so only one shadow ray is
                    // cast.
                    int numOfDiffPts = 2;
                    if (mallSquareVertices.Count == 1) {
                        numOfDiffPts = 1;
                    }

                    for (int i4 = 0; i4 < numOfDiffPts; i4 ++) {

                        Vector3 wallEndPos = Vector3.zero;
                        if (i4 == 0) {
                            wallEndPos = transform.TransformPoint (mallSquareVertices[kk].pos);
                        } else {
                            wallEndPos = transform.TransformPoint (mallSquareVertices[jj].pos);
                        }

                        Vector3 direction = wallEndPos - transform.position;
                        // The ray starts 0.02 past the corner so it does not hit the corner's own
                        // box, and it travels only the remainder of lightRadius.
                        wallEndPos = wallEndPos + (direction.normalized * fudgeWall);
                        float tempLen = lightRadius - (wallEndPos - transform.position).magnitude;

                        RaycastHit2D hit2 = Physics2D.Raycast (wallEndPos, direction, tempLen, RaycastLayers);

                        Vertex vNew = new Vertex();
                        vNew.type = VertexType.Middle;

                        if (hit2) {
                            // A hit closer than the tolerance, such as from a box touching this
                            // one, adds no shadow point. No hit at all puts the point on the
                            // light's rim in the same direction.
                            if ((hit2.point - (Vector2)wallEndPos).sqrMagnitude >= fudgeFov) {
                                vNew.pos = transform.InverseTransformPoint (hit2.point);

                                vNew.angle = GetAngle (vNew.pos);
                                vertices.Add (vNew);
                            }
                        } else {

                            vNew.pos = transform.InverseTransformPoint (transform.position + (direction.normalized * lightRadius));

                            vNew.angle = GetAngle (vNew.pos);
                            vertices.Add (vNew);

                        }

                    }

                    // With two or more corners, the edge corners are tagged Left and Right so
                    // RearrangeVertices can order them against their shadow points. Inner visible
                    // corners stay Middle.
                    if (mallSquareVertices.Count >= 2) {
                        mallSquareVertices[kk].type = VertexType.Left;
                        mallSquareVertices[jj].type = VertexType.Right;

                        vertices.AddRange (mallSquareVertices);
                    } else {
                        // For one visible corner, its side is chosen by comparing its angle with
                        // the hidden corner's, treating a first/fourth quadrant pair as wrapping
                        // across 0. With no hidden corner it stays Middle.
                        if (missingVertex != null) {
                            missingVertex.angle = GetAngle (missingVertex.pos);
                            if (InFirstQuadrant (mallSquareVertices[0].angle) && InFourthQuadrant (missingVertex.angle)) {
                                mallSquareVertices[0].type = VertexType.Left;
                            } else if (InFirstQuadrant(missingVertex.angle) && InFourthQuadrant (mallSquareVertices[0].angle)) {
                                mallSquareVertices[0].type = VertexType.Right;
                            } else if (mallSquareVertices[0].angle > missingVertex.angle) {
                                    mallSquareVertices[0].type = VertexType.Left;
                            } else {
                                mallSquareVertices[0].type = VertexType.Right;
                            }
                        }
                        vertices.Add (mallSquareVertices[0]);
                    }

                }
            }
        }

    }

    /// <summary>
    /// Adds rim points spaced 2π/additionalLightSegments apart (every π/4 for 8), but only where a
    /// ray reaches lightRadius unobstructed, so open areas get a rounded edge. With 0 segments the
    /// loop does not run.
    /// </summary>
    void GetAdditionalVertices () {
        for (int i = 0; i < additionalLightSegments; i ++) {
            Vertex v = new Vertex ();
            v.type = VertexType.Middle;
            v.angle = i * (Mathf.PI * 2 / additionalLightSegments);
            v.pos = new Vector3 (Mathf.Cos (v.angle), Mathf.Sin (v.angle), 0);
            v.pos = v.pos.normalized * lightRadius;
            RaycastHit2D hit = Physics2D.Raycast (transform.position, v.pos, lightRadius, RaycastLayers);
            if (!hit) {
                vertices.Add (v);
            }
        }
    }


    /// <summary>
    /// After the descending-angle sort, a corner and its shadow point can share an angle. One pass
    /// over neighbours within 0.0001 rad puts the farther point first at a Left corner and the
    /// nearer first at a Right corner. The outline then steps in from the shadow point to the Left
    /// corner, and from the Right corner back out.
    /// </summary>
    void RearrangeVertices () {
        SortVertexList (vertices);
        for (int i = 0; i < vertices.Count - 1; i ++) {
            Vertex v1 = vertices[i];
            Vertex v2 = vertices[i + 1];

            if (AnglesAproximatelyEqual (v1.angle, v2.angle)) {
                if ((v1.type == VertexType.Left) && (v1.pos.sqrMagnitude < v2.pos.sqrMagnitude)) {
                    vertices[i] = v2;
                    vertices[i + 1] = v1;
                }

                if ((v2.type == VertexType.Right) && (v1.pos.sqrMagnitude > v2.pos.sqrMagnitude)) {
                    vertices[i] = v2;
                    vertices[i + 1] = v1;
                }
            }
        }
    }


    /// <summary>
    /// Vertex 0 is the light's centre, and each stored vertex follows in sorted order; UVs reuse
    /// local x and y directly. Triangle i is (0, i+1, i+2) and the last one wraps to (0, n, 1), so
    /// 3 vertices give 0-1-2, 0-2-3, 0-3-1. An empty list yields a mesh with no triangles.
    /// </summary>
    void CreateMesh () {
        Vector3[] newVert = new Vector3[vertices.Count + 1];
        newVert[0] = Vector3.zero;
        for (int i = 0; i < vertices.Count; i ++) {
            newVert[i + 1] = vertices[i].pos;
        }

        Vector2[] newUV = new Vector2[newVert.Length];
        for (int i = 0; i < newVert.Length; i ++) {
            newUV[i] = new Vector2 (newVert[i].x, newVert[i].y);
        }

        int[] newTri = new int[vertices.Count * 3];
        for (int i = 0; i < vertices.Count; i ++) {
            newTri[i * 3] = 0;
            newTri[i * 3 + 1] = i + 1;
            if (i == (vertices.Count - 1)) {
                newTri[i * 3 + 2] = 1;
            } else {
                newTri[i * 3 + 2] = i + 2;
            }
        }

        // Clearing first keeps old triangles from indexing past a shorter new vertex array while
        // it is assigned.
        lightMesh.Clear ();
        lightMesh.vertices = newVert;
        lightMesh.uv = newUV;
        lightMesh.triangles = newTri;

        meshRenderer.sharedMaterial = lightMaterial;
    }

    /// <summary>
    /// Angles within 0.0001 radians are treated as the same ray.
    /// </summary>
    bool AnglesAproximatelyEqual (float ang1, float ang2) {
        float epsilon = 0.0001f;
         return (ang1 >= (ang2 - epsilon) && ang1 <= (ang2 + epsilon));
    }

    /// <summary>
    /// Atan2 returns (-π, π]; negative results are shifted by 2π so angles fall in [0, 2π). For
    /// example, (0, -1) gives 3π/2.
    /// </summary>
    float GetAngle (Vector3 pos) {
        float ang = Mathf.Atan2 (pos.y, pos.x);
        if (ang < 0) {
            ang = (2 * Mathf.PI) + ang;
        }
        return ang;
    }

    /// <summary>
    /// Both quadrant tests include their boundaries, so π/2, 3π/2 and 0 count.
    /// </summary>
    bool InFirstQuadrant (float angle) {
        return (angle >= 0 && angle <= (Mathf.PI / 2));
    }

    bool InFourthQuadrant (float angle) {
        return (angle >= (3 * Mathf.PI / 2) && angle <= (2 * Mathf.PI));
    }

    /// <summary>
    /// Draws a 0.4-unit cross at each vertex in the Scene view: red for Left, blue for Right, cyan
    /// for Middle.
    /// </summary>
    void DebugDrawAllVertices () {
        for (int i = 0; i < vertices.Count; i ++) {

            Color col = Color.cyan;
            if (vertices[i].type == VertexType.Left) {
                col = Color.red;
            } else if (vertices[i].type == VertexType.Right){
                col = Color.blue;
            }

            Debug.DrawLine (transform.TransformPoint (new Vector3 (vertices[i].pos.x - 0.2f, vertices[i].pos.y, 0)), transform.TransformPoint (new Vector3 (vertices[i].pos.x + 0.2f, vertices[i].pos.y, 0)), col);
            Debug.DrawLine (transform.TransformPoint (new Vector3 (vertices[i].pos.x, vertices[i].pos.y - 0.2f, 0)), transform.TransformPoint (new Vector3 (vertices[i].pos.x, vertices[i].pos.y + 0.2f, 0)), col);
        }
    }

    /// <summary>
    /// Sorts by descending angle. The kk/jj choice, RearrangeVertices and the fan order all depend
    /// on this order.
    /// </summary>
    void SortVertexList (List<Vertex> vl) {
        vl.Sort (delegate (Vertex v1, Vertex v2){ return v2.angle.CompareTo (v1.angle); });
    }

}
