/*
 * Spins the object clockwise about z at rotationSpeed degrees per unscaled second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {

	public float rotationSpeed = 50;

    void Update()
    {
        transform.Rotate(Vector3.forward * (Time.unscaledDeltaTime * rotationSpeed * -1));
    }

}
