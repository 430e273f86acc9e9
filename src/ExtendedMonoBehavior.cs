/*
 * Base class whose subclasses override the empty Initialize to reset their state.
 */
using UnityEngine;

public class ExtendedMonoBehavior : MonoBehaviour
{

    public virtual void Initialize()
    {
    }
}
