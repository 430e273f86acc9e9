/*
 * After deltaStay seconds of the shared clock, sets its rigidbody moving up for deltaMove seconds,
 * then stops it. The speed is nrSquares square widths divided by deltaMove, so with the defaults
 * it travels ten squares in one second.
 */
using UnityEngine;

public class e_test : MonoBehaviour {
    public float deltaMove = 1;
    public float deltaStay = 2;
    public int nrSquares = 10;

	// Use this for initialization
	void Start () {
	
	}
	
	void FixedUpdate () {


        if(e_timeManagerViewModel.currentTime < deltaStay)
        {

        }else
        if(e_timeManagerViewModel.currentTime >= deltaStay && e_timeManagerViewModel.currentTime < deltaStay+deltaMove)
        {
            gameObject.GetComponent<Rigidbody2D>().velocity =  Vector2.up*nrSquares*GameData.squareWidth/deltaMove;
        }
        else
        {
            gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
            
	}
}
