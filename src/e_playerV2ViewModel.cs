/*
 * Drives a square 2D player body. Each physics step, FixedUpdate probes overlapping colliders to
 * set grounded and wall-contact flags. The public Move, TryJump, TryWallJump and ChangeColor
 * methods read those flags to apply forces and update the view and GUI sprites. Contacts also
 * broadcast material changes for the touched collider, and can kill the player when a moving
 * rigidbody presses it against an opposite surface. Death arrives as the OnTryKillPlayer message,
 * raised by squishing or by leaving the screen limits. A Platformer_InitializeRound state change
 * restores the start position and physics.
 */
using UnityEngine;

public class e_playerV2ViewModel : MonoBehaviour {
    public e_playerV2View View;
    public bool airControl = true;
    public float minBetweenJumps = 0.15f;
	public float maxVelocityHorizontal  = 2;
	public float accelerationHorizontal = 1f;
	public float jumpForce = 4000f;
  public float wallJumpForce = 6000f;
    bool grounded;
    bool wallLefted;
    bool wallRighted;
    float lastJump;
    public Rigidbody2D rb2D;
    public Animator anim;
    bool dead;

    float groundedRadius = .04f;
    public LayerMask collisionLayers;

	public float wallJumpAngleRatio = 5;

	public float offcameraOffset = 0.32f;
	Vector3 respawnPosition = Vector3.zero;

	/// <summary>
	/// Uses the sign of a 2D cross product, returning true when actualPoint lies left of, or on,
	/// the directed line from linePoint1 to linePoint2. For example, the line (0,0)-&gt;(0,1) with
	/// point (-1,0) gives 0*0 - 1*(-1) = 1, so the result is true.
	/// </summary>
	private bool IsLeftSide(Vector3 linePoint1, Vector3 linePoint2, Vector3 actualPoint){
		if((linePoint2.x - linePoint1.x)*(actualPoint.y - linePoint1.y) - (linePoint2.y - linePoint1.y)*(actualPoint.x - linePoint1.x)
		   >= 0){
			return true;
		} 

		return false;
	}

	private void UpdateGrounded(){

		// The previous value is kept so the landing sound plays only on the step where the player
		// goes from airborne to grounded.
		bool wasGrounded = grounded;
		// All contact flags are cleared every step, so a contact lasts only while the overlap
		// does.
		grounded = false;
        wallLefted = false;
        wallRighted = false;

        //test for corners collision
        bool upCorner = false;
        bool leftCorner = false;
        bool rightCorner = false;
        bool downCorner = false;

        Collider2D upCol = null;
        Collider2D leftCol = null;
        Collider2D rightCol = null;
        Collider2D downCol = null;

        // The player it's square
        Vector3 upLeft = transform.position + new Vector3(-GameData.squareWidth * transform.localScale.x / 2, 
            +GameData.squareWidth * transform.localScale.y / 2, 0);
        // The corners come from squareWidth times the player's scale, half on each side of the
        // center.
        Vector3 upRight = transform.position + new Vector3(+GameData.squareWidth*transform.localScale.x/2, 
            +GameData.squareWidth * transform.localScale.y / 2, 0);
        Vector3 downRight = transform.position + new Vector3(+GameData.squareWidth * transform.localScale.x / 2,
            -GameData.squareWidth * transform.localScale.y / 2, 0);
        Vector3 downLeft = transform.position + new Vector3(-GameData.squareWidth * transform.localScale.x / 2,
            -GameData.squareWidth * transform.localScale.y / 2, 0);


		// Get all the grounds that overlap with the newly defined square.
		Collider2D[] colliders = Physics2D.OverlapAreaAll(upLeft + new Vector3(-groundedRadius, +groundedRadius, 0), 
            downRight + new Vector3(+groundedRadius, -groundedRadius, 0), 
			collisionLayers);

		// The searched area is the player's square grown by groundedRadius on every side, so
		// surfaces within that gap count as touching. The player's own collider is skipped.
		for (int i = 0; i < colliders.Length; i++) 
		if (colliders [i].gameObject != gameObject) {

				bool upToLeft = false;
				bool leftToUp = false;

				bool downToLeft = false;
				bool upToRight = false;

                Collider2D col = colliders[i];
				Vector3 centerPoint = col.bounds.center;
				Vector3 localScale = col.transform.localScale;

				Debug.DrawLine(centerPoint + new Vector3 (-localScale.x, localScale.y, 0), centerPoint + new Vector3 (localScale.x, -localScale.y, 0));
				
				// The four tests place the player's corners against the two diagonals through the
				// collider's center, stretched by the collider's scale. Together they decide which
				// side of the collider the player is on.
				upToLeft = IsLeftSide (centerPoint, centerPoint + new Vector3 (-localScale.x, localScale.y, 0), downRight);
				leftToUp = IsLeftSide (centerPoint, centerPoint + new Vector3 (localScale.x, localScale.y, 0), downLeft);

				downToLeft = IsLeftSide (centerPoint, centerPoint + new Vector3 (localScale.x, -localScale.y, 0), upLeft);
				upToRight = IsLeftSide (centerPoint, centerPoint + new Vector3 (-localScale.x, -localScale.y, 0), upRight);

				// The first matching branch wins, so one collider sets at most one side. Example:
				// a collider at the origin with unit scale and the player at (0,2) gives upToLeft
				// false and leftToUp true, and downLeft.y 1.5 > 0, so the player is grounded. With
				// the player at (2,0), leftToUp is false and downToLeft is true, so the collider
				// is on the player's left.
				if (!upToLeft && leftToUp && downLeft.y > col.transform.position.y) {

					grounded = true;
					downCorner = true;
					downCol = col;

				} else 
			    if (!leftToUp && downToLeft){
			
				    leftCorner = true;
				    leftCol = col;

			    } else 
			    if (!downToLeft && upToRight){
                    upCorner = true;
                    upCol = col;

			    } else 
			    if (!upToRight && upToLeft) {

				    rightCorner = true;
				    rightCol = col;
			    }
		
		}
       
        // If several colliders match the same side, the last one in the array is the one stored
        // and passed on.
        if (grounded) {
		    if(!wasGrounded)
                View.PlayLandSound();

			Messenger.Broadcast<ColliderType, Collider2D> (Message.OnChangeColliderMaterial, ColliderType.Ground, downCol);

        }
		

        // A left wall takes precedence, so at most one of wallLefted and wallRighted is set per
        // step.
        if (leftCorner) {

            wallLefted = true;
            Messenger.Broadcast<ColliderType, Collider2D> (Message.OnChangeColliderMaterial, ColliderType.Wall, leftCol);
        } else if(rightCorner) {

            wallRighted = true;
            Messenger.Broadcast<ColliderType, Collider2D> (Message.OnChangeColliderMaterial, ColliderType.Wall, rightCol);
        }
        // Walls on both sides lead to a horizontal squish test. Otherwise, a ceiling together with
        // ground leads to a vertical one.
        if (leftCorner && rightCorner)
        {
            TrySquish(leftCol.gameObject, rightCol.gameObject, true);
        }
        else if(upCorner && grounded)
        {
            TrySquish(downCol.gameObject, upCol.gameObject, false);
        }
    }

    /// <summary>
    /// Uses g1's rigidbody, or else g2's; if neither has one, nothing happens. A kill is broadcast
    /// only when that body's velocity on the axis is nonzero and points toward the player. Example:
    /// the player at x=1 and the body at x=0 give sign +1, so a velocity of 2 kills and -2 does
    /// not.
    /// </summary>
    private void TrySquish(GameObject g1, GameObject g2, bool horizontal)
    {
        GameObject gToOp = null;
        Rigidbody2D rb = g1.GetComponent<Rigidbody2D>();
        gToOp = g1;
        if (rb == null)
        {
            rb = g2.GetComponent<Rigidbody2D>();
            gToOp = g2;
        }
        if (rb != null)
        {
            if (horizontal)
            {
                float sign = Mathf.Sign(transform.position.x - gToOp.transform.position.x);
                float signVel = Mathf.Sign(rb.velocity.x);
                if (sign == signVel)
                {
                    // Mathf.Sign returns 1 for zero, so a resting body would match a positive
                    // side; this check excludes it.
                    if(rb.velocity.x!=0)
                        Messenger.Broadcast(Message.OnTryKillPlayer);
                }
            }
            else
            {
                float sign = Mathf.Sign(transform.position.y - gToOp.transform.position.y);
                float signVel = Mathf.Sign(rb.velocity.y);

                if (sign == signVel)
                {
                    if (rb.velocity.y != 0)
                        Messenger.Broadcast(Message.OnTryKillPlayer);
                }

            }
        }
    }


    void Start()
    {
        // The position at Start becomes the point every new round returns to.
        respawnPosition = transform.position;
    }

    void OnEnable()
    {
        // Lets other components fetch the player's GameObject through the messenger without
        // holding a reference.
        Messenger.AddReceiverListener<GameObject>(ReceiveMessage.ReceivePlayerGameObject, () =>
        {
            return gameObject;
        });

		Messenger.AddListener<GameState> (Message.OnGameStateChanged, OnGameStateChanged);
        Messenger.AddListener(Message.OnTryKillPlayer, () =>
        {
            // The dead flag makes repeated kill messages in one life run the death sequence only
            // once. The body then turns kinematic with its collider off, so it stops moving and
            // touching things until the round resets.
            if (!dead) {
				dead = true;
				anim.SetTrigger ("death");
				View.PlayDeathSound ();
				Messenger.Broadcast (Message.OnDeath);
				rb2D.isKinematic = true;
				gameObject.GetComponent<BoxCollider2D> ().enabled = false;
			}
        });
    }


	/// <summary>
	/// Undoes every death step, and also zeroes velocity, so the new round starts still at the
	/// respawn point.
	/// </summary>
	private void OnGameStateChanged(GameState gs){
		if (gs == GameState.Platformer_InitializeRound) {
			transform.position = respawnPosition;
			anim.SetTrigger ("rebirth");
			rb2D.velocity = Vector2.zero;
			dead = false;
			rb2D.isKinematic = false;
			gameObject.GetComponent<BoxCollider2D> ().enabled = true;
		}
	}

    public void Move(float horizontal, bool jump)
    {
		// Horizontal input becomes a force scaled by accelerationHorizontal, applied when grounded
		// or at any time if airControl is set.
		if (grounded || airControl) {

				rb2D.AddForce(new Vector2(horizontal * accelerationHorizontal , 0));
		
		}
    }
		

    /// <summary>
    /// Needs ground contact and at least minBetweenJumps seconds since the last jump. The force
    /// applies even when dead; only the animation and sound are skipped. Returns whether a jump
    /// happened.
    /// </summary>
    public bool TryJump()
    {
        if (grounded && lastJump >= minBetweenJumps)
        {    

            rb2D.AddForce(new Vector2(0, jumpForce));

            if(!dead)
            {
				anim.SetTrigger("jump");
                View.PlayJumpSound();
            }
            lastJump = 0;
            return true;
        }
        return false;
    }

    public bool TryWallJump(ButtonType bt)
    {
		// A wall on the left needs the Right button and pushes right; a wall on the right needs
		// Left and pushes left.
		if (!grounded && lastJump >= minBetweenJumps){
			if(wallLefted && bt == ButtonType.Right) {

				// Clearing velocity first makes the wall jump independent of the current fall
				// speed.
				rb2D.velocity = Vector2.zero;

				// With ratio 5 the direction (1,5) normalizes to about (0.196, 0.981). Times 6000
				// that is a force of about (1177, 5883).
				rb2D.AddForce((new Vector2 (1, wallJumpAngleRatio)).normalized * wallJumpForce);
				if(!dead) {
				    anim.SetTrigger("jumpWallLeft");
					View.PlayJumpSound();
				}
				lastJump = 0;
				return true; 

			} else if (wallRighted && bt == ButtonType.Left) {

				rb2D.velocity = Vector2.zero;

				rb2D.AddForce((new Vector2 (-1, wallJumpAngleRatio)).normalized * wallJumpForce);
				if(!dead) {
				    anim.SetTrigger("jumpWallRight");
					View.PlayJumpSound();
				}
				lastJump = 0;
				return true; 

			}
		}

		return false;
    }

    public void ChangeColor(bool canJump, bool bothPressed, ButtonType activeButton)
    {
        // The view is highlighted when a jump is available: grounded with canJump or both buttons
        // pressed, or touching a wall in the air.
        if ((grounded && canJump) || (!grounded && (wallLefted || wallRighted)) || (grounded && bothPressed))
        {
			View.ChangeColor (true);
            if (grounded)
            {
                // On the ground, the sprite for the button other than activeButton is turned on.
                // With neither Left nor Right active, both are off.
                if(activeButton == ButtonType.Left)
                {
                    Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteLeft, false);
                    Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteRight, true);
                }
                else if (activeButton == ButtonType.Right)
                {
                    Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteLeft, true);
                    Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteRight, false);
                }
                else
                {
                    Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteLeft, false);
                    Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteRight, false);
                }
            }
            else
                if (wallLefted)
            {
                Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteLeft, false);
                Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteRight, true);
            }
            else
                if (wallRighted)
            {
                Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteLeft, true);
                Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteRight, false);
            }
            else
            {
                Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteLeft, false);
                Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteRight, false);
            }
        }
        else
        {
			View.ChangeColor (false);
            Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteLeft, false);
            Messenger.Broadcast<bool>(Message.OnChangeGuiSpriteRight, false);
        }
    }
		


    void Update()
    {
        // Counts seconds since the last jump; both jump methods compare it with minBetweenJumps
        // and reset it to 0.
        lastJump += Time.deltaTime;

		CheckOffScreen ();
    }


	void FixedUpdate()
    {

		// Contact sensing runs on the physics step so the flags match the latest collider
		// positions.
		UpdateGrounded();

    }

    private void CheckOffScreen()
    {

        // The limits are asked for every frame. The offset lets the player go slightly past an
        // edge before dying: with a bottom limit of -5 and the default 0.32, death comes below
        // -5.32.
        float botLimit = Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Bottom);
        float leftLimit = Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Left);
        float rightLimit = Messenger.BroadcastReceiver<float, LimitType>(ReceiveMessage.ReceiveLimitPosition, LimitType.Right);

        if (transform.position.y < botLimit - offcameraOffset||
            transform.position.x < leftLimit - offcameraOffset ||
            transform.position.x > rightLimit + offcameraOffset)
        {
            Messenger.Broadcast(Message.OnTryKillPlayer);
        }

    }

}
