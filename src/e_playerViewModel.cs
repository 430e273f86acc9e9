/*
 * Runs the physics for the player driven by e_playerController. Each physics step, FixedUpdate
 * clears three contact flags and sets each one if a small circle at its checker object overlaps
 * any collider not on this object. Move, TryJump and ChangeColor read those flags from the latest
 * step. Move pushes sideways and caps speed, TryJump jumps from the ground or kicks off a wall,
 * and ChangeColor shows the yellow hint only while the player touches something.
 */
using UnityEngine;

public class e_playerViewModel : MonoBehaviour
{
    bool grounded;
    bool wallLefted;
    bool wallRighted;

    //drag objects here
    public GameObject groundChecker;
    public GameObject wallLeftChecker;
    public GameObject wallRightChecker;

    //drag player here
    public Rigidbody2D rb2D;

    public bool airControl = true;
    public float maxVelocityHorizontal = 2;
    public float accelerationHorizontal = 1;
    public float jumpForce = 4000;
    public float wallJumpForce = 6000;

    

    float groundedRadius = 0.02f;
    float wallRadius = 0.02f; 


    public float wallJumpAngleRatio = 5;


    public e_playerView View;

    void FixedUpdate()
    {
        grounded = false;
        wallLefted = false;
        wallRighted = false;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(groundChecker.transform.position, groundedRadius);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Colliders on this object are skipped so the player does not detect itself; the first
            // other one is enough.
            if (colliders[i].gameObject != gameObject)
            {
                grounded = true;
                break;
            }
        }

        colliders = Physics2D.OverlapCircleAll(wallLeftChecker.transform.position, wallRadius);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
            {
                wallLefted = true;
                break;
            }
        }

        colliders = Physics2D.OverlapCircleAll(wallRightChecker.transform.position, wallRadius);
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].gameObject != gameObject)
            {
                wallRighted = true;
                break;
            }
        }
    }


    public void Move(float horizontal, bool jump)
    {
        if (grounded || airControl)
        {
            rb2D.AddForce(new Vector2(horizontal * accelerationHorizontal, 0));

            // The cap keeps the sign: with a limit of 2, a velocity of (-2.5, 1) becomes (-2, 1).
            if (Mathf.Abs(rb2D.velocity.x) > maxVelocityHorizontal)
            {
                rb2D.velocity = new Vector2(maxVelocityHorizontal * Mathf.Sign(rb2D.velocity.x), rb2D.velocity.y);
            }
        }

        
    }

    public void TryJump()
    {
        // Ground takes priority over walls when several flags are set.
        if (grounded)
        {
            rb2D.AddForce(new Vector2(0, jumpForce));
        }
        else if (wallLefted)
        {
            // Velocity is cleared first so a fall in progress does not eat into the kick.
            rb2D.velocity = Vector2.zero;
            // The direction (1, 5) normalized points about 11 degrees from vertical, away from the
            // left wall. With force 6000, that is roughly 1177 sideways and 5884 up.
            rb2D.AddForce(new Vector2(1, wallJumpAngleRatio).normalized * wallJumpForce);
        }
        else if (wallRighted)
        {
            rb2D.velocity = Vector2.zero;
            rb2D.AddForce(new Vector2(-1, wallJumpAngleRatio).normalized * wallJumpForce);
        }
    }

    public void ChangeColor(bool canJump)
    {
        // Yellow needs both contact and the caller's canJump; every other case shows blue.
        if (grounded || wallLefted || wallRighted)
        {
            if (canJump)
            {
                View.ChangeColor(canJump);
                return;
            }
        }
        View.ChangeColor(false);
    }

    void Update()
    {
    }
}
