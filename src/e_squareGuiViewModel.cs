/*
 * Spins a square icon and shows the collected-square count, for example "12x".
 */
using UnityEngine;
using UnityEngine.UI;

public class e_squareGuiViewModel : MonoBehaviour
{
    public RectTransform squareRectTransform;

    public float rotationSpeed = 50f;

    public Text text;

    void Update()
    {
        // The negative z rotation, scaled by deltaTime, spins the icon clockwise at rotationSpeed
        // degrees per second at any frame rate.
        squareRectTransform.Rotate(Vector3.forward * Time.deltaTime * rotationSpeed * -1);
    }

    public void ResetNumberOfSquares()
    {
        text.text = e_loadableData.numSquaresCollected + "x";
    }
}
