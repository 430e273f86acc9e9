/*
 * Colors the level's wall and spike sprites on start, and swaps collider physics materials when
 * the player reports contact. A collider touched from above gets groundMaterial, and one touched
 * from the side gets wallMaterial. It also draws editor gizmos: a cyan square outline, and while
 * selected, a grey grid in square-width steps around the scene camera.
 */
using UnityEngine;

public class e_worldManagerViewModel : MonoBehaviour {

	public SpriteRenderer[] regularWalls;
	public SpriteRenderer[] spikes;
	public PhysicsMaterial2D wallMaterial;
	public PhysicsMaterial2D groundMaterial;


	void OnEnable(){

		Messenger.AddListener<ColliderType, Collider2D> (Message.OnChangeColliderMaterial, ChangeColliderType);
	}

	void OnDisable(){
		Messenger.RemoveListener<ColliderType, Collider2D> (Message.OnChangeColliderMaterial, ChangeColliderType);
	}


    private void Start()
    {


        if (regularWalls != null)
        {
            for (int i = 0; i < regularWalls.Length; i++)
            {
                regularWalls[i].color = GameData.regularWallColor;
            }
        }

        if (spikes != null)
        {
            for (int i = 0; i < spikes.Length; i++)
            {
                spikes[i].color = GameData.spikeColor;
            }
        }

    }

	private void ChangeColliderType(ColliderType colType, Collider2D col){

		switch (colType) {
		case ColliderType.Ground:

			// Only a collider holding the opposite material is changed, so colliders with any
			// other material are left alone.
			if (col.sharedMaterial == wallMaterial) {
				col.sharedMaterial = groundMaterial;
				// Turning the collider off and on again after the swap recreates it in the physics
				// world, so the new material applies to current contacts.
				col.enabled = false;
				col.enabled = true;
			}
			break;
		case ColliderType.Wall:

			if (col.sharedMaterial == groundMaterial) {
				col.sharedMaterial = wallMaterial;
				col.enabled = false;
				col.enabled = true;
			}
			break;
		}

	}



    void OnDrawGizmos()
    {
        // The outline spans -6.4 to 6.4 on both axes around the world origin.
        float side = 6.4f;

        Color oldColor = Gizmos.color;

        Gizmos.color = Color.cyan;

        Gizmos.DrawLine(new Vector3(-side, -side, 0), new Vector3(-side, side, 0));
        Gizmos.DrawLine(new Vector3(-side, -side, 0), new Vector3(side, -side, 0));
        Gizmos.DrawLine(new Vector3(side, side, 0), new Vector3(-side, side, 0));
        Gizmos.DrawLine(new Vector3(side, side, 0), new Vector3(side, -side, 0));

        Gizmos.color = oldColor;
    }
    void OnDrawGizmosSelected()
    {

        Color oldColor = Gizmos.color;

        Gizmos.color = Color.grey;
		Vector3 camPos = Camera.current.transform.position;

		float minY = camPos.y - 800; 
		float maxY = camPos.y + 800;
        // Lines cover 800 units above and below the camera. Flooring snaps each one to a multiple
        // of squareWidth: with a width of 0.5, i = 1.3 gives 1.0.
        for (float i = minY ; i < maxY; i += GameData.squareWidth)
        {
            Gizmos.DrawLine(
                new Vector3(-1000000, Mathf.Floor(i/GameData.squareWidth)* GameData.squareWidth, 0),
                new Vector3(1000000, Mathf.Floor(i / GameData.squareWidth) * GameData.squareWidth, 0));
        }

        float minX = camPos.x - 1200; 
		float maxX = camPos.x + 1200;

		for (float i = minX; i < maxX; i += GameData.squareWidth)
		{

			Gizmos.DrawLine(
				new Vector3( Mathf.Floor(i / GameData.squareWidth) * GameData.squareWidth, -1000000, 0),
				new Vector3( Mathf.Floor(i / GameData.squareWidth) * GameData.squareWidth,1000000, 0));
		}

		// Restoring the saved color keeps later gizmo drawing unaffected.
		Gizmos.color = oldColor;

    }
}
