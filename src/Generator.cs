using System.Collections.Generic;
using UnityEngine;

// Reusable Generator
public class Generator : ExtendedMonoBehavior
{
    /// <summary>
    /// The number of copies Initialize adds to the pool. 0 adds none.
    /// </summary>
    public int innitialSize = 0;
    public GameObject objectToCopy;
    /// <summary>
    /// Idle objects. Create takes from the front, and Destroy puts objects back at the end.
    /// </summary>
    public Queue<GameObject> objects = new Queue<GameObject>();
    /// <summary>
    /// The idle position, taken from this object in Start. It stays Vector3.zero until Start runs.
    /// </summary>
    private Vector3 position = Vector3.zero;


    /// <summary>
    /// Start
    /// </summary>
    public void Start()
    {
        // Cache parent position
        position = gameObject.transform.position;
    }// finish

    //Create wall at x and y
    public GameObject Create(float x, float y)
    {
        // Nothing is created on demand. An empty pool logs a warning and returns null, so callers
        // must check the result.
        if (objects.Count != 0)
        {
            GameObject go = objects.Dequeue();
            // Keeps the object's own z, so its depth does not change.
            go.transform.position = new Vector3(x, y, go.transform.position.z);

            return go;
        }
        else
        {
            Debug.LogWarning("Out of objects to create");
        }
        return (null);
    } // end Create

    //Create wall between points x1 y1 and x2 y2
    public GameObject Create(float x1, float y1, float x2, float y2, bool flipped)
    {
        if (objects.Count != 0)
        {
            GameObject go = objects.Dequeue();
            // The piece is centred between the two points, so (0,0) to (2,0) puts it at (1,0).
            go.transform.position = new Vector3((x1 + x2)/2, (y1 + y2)/2, go.transform.position.z);
            if(flipped)
            {
                // Rotation is only reset by Destroy, so an unflipped piece keeps whatever rotation
                // it had when pooled.
                go.transform.rotation = Quaternion.Euler(0,0,90);
            }
            SpriteRenderer r = go.GetComponent<SpriteRenderer>();
            if(r != null)
            {
                float width = r.sprite.bounds.size.x;
                float scale = 0;
                if(flipped)
                {
                    scale = Mathf.Abs(y2 - y1);
                }
                else
                {
                    scale = Mathf.Abs(x2 - x1);
                }

                // Stretches x so the sprite spans the gap. A 0.32-wide sprite between x 0 and 1.28
                // gets scale 4.
                go.transform.localScale = new Vector3(scale/ width, go.transform.localScale.y, go.transform.localScale.z);
            }
            return go;
        }
        else
        {
            Debug.LogWarning("Out of objects to create");
        }
        return (null);
    } // end Create

    // Destory and recycle the GameObject
    public void Destroy(GameObject go)
    {
        // The object is not deactivated. It is only queued, then moved back to the idle position
        // and reset.
        objects.Enqueue(go);

        // Reset back to start position
        go.transform.position = position;
        go.transform.rotation = Quaternion.identity;
        if(objectToCopy != null)
        {
            // Resets to the template's scale, which undoes the stretch applied in Create.
            go.transform.localScale = objectToCopy.transform.localScale;
        }
        else
        {
            go.transform.localScale = new Vector3(1,1,1);
        }
    }// end destory()


    // Initialize the Generator. Pooled objects are moved back to the idle position
    // and the pool is filled with copies of objectToCopy.
    public override void Initialize()
    {
        // take all objects in the queue and put them all to the idle position
        foreach (GameObject go in objects.ToArray())
        {
            // Pooled objects are only moved, never removed, so calling Initialize again adds
            // innitialSize more copies.
            go.transform.position = position;
        }

        // Initialize the Objects that will be used for spawning
        if (objectToCopy != null && innitialSize > 0)
        {
            for (int i = 0; i < innitialSize; ++i)
            {
                // Copies start at the idle position and are parented to this object.
                GameObject temp = Instantiate(objectToCopy, position, Quaternion.identity) as GameObject;
                objects.Enqueue(temp);
                temp.transform.parent = gameObject.transform;
            }
        }
    } // end initialize
}
