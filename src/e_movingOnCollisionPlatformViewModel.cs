/*
 * Drops a platform nrSquares squares after the player touches it, and pulses its color the whole
 * time. A player contact reported through PlatformCollided moves the state from Up to Activated
 * and stamps the shared clock. Update starts the fall after deltaWaitActive and snaps the platform
 * to its lower end once deltaMove more has passed. Down is left only when a round-initialize
 * message resets the platform to Up.
 */
using UnityEngine;

public class e_movingOnCollisionPlatformViewModel : MonoBehaviour
{
    private float startTime;
    public int nrSquares;
    public float deltaMove;
    public float deltaWaitActive;

    public Rigidbody2D rb2d;
    public SpriteRenderer platform;

    Color startColor = Color.white;
    Color endColor = Color.white;

    Vector3 upPos = Vector3.zero;
    Vector3 downPos = Vector3.zero;
    Vector3 speed = Vector3.zero;

    CollisionPlatformState cps;
    
    /// <summary>
    /// Resets velocity, state and contact time; both Start and each round-initialize message call
    /// it.
    /// </summary>
    void InitializePlatform()
    {
        rb2d.velocity = Vector3.zero;
        cps = CollisionPlatformState.Up;
        MakeUp();
        startTime = 0;
    }

    void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    void OnGameStateChanged(GameState gs)
    {
        if (gs == GameState.Platformer_InitializeRound)
        {
            InitializePlatform();
        }
    }

    void Start()
    {
        startColor = GameData.regularWallColor;
        endColor = GameData.movingOnCollisionWallColor;

        upPos = platform.transform.localPosition;
        downPos = platform.transform.localPosition + Vector3.down * GameData.squareWidth * nrSquares;


        Vector3 downPosWorldSpace = this.transform.TransformPoint(downPos);

        Vector3 upPosWorldSpace = this.transform.TransformPoint(upPos);

        // The speed covers the fall distance in deltaMove seconds. With squareWidth 1, nrSquares 3
        // and deltaMove 1.5, it is 2 units per second toward the lower end.
        speed = (downPosWorldSpace - upPosWorldSpace).normalized * GameData.squareWidth * nrSquares / deltaMove;
        
       InitializePlatform();
    }

    public void MakeUp()
    {
        platform.transform.localPosition = upPos;
        rb2d.velocity = Vector3.zero;
    }

    public void MakeDown()
    {
        platform.transform.localPosition = downPos;
        rb2d.velocity = Vector3.zero;
    }

    public void MakeMove()
    {
        rb2d.velocity = speed;
    }

    public void PlatformCollided(Collision2D col)
    {
        // Only the first player contact while Up counts; hits in any later state and hits from
        // other objects are ignored.
        if (cps == CollisionPlatformState.Up)
        {
            if (col.gameObject.tag == "Player")
            {
                cps = CollisionPlatformState.Activated;
                startTime = e_timeManagerViewModel.currentTime;
            }
        }
    }

    void Update()
    {

        float currentTime = e_timeManagerViewModel.currentTime;
        // One color cycle lasts twice movingPlatformColorDelta: the first half blends from
        // startColor to endColor and the second half blends back. With a delta of 1, time 0.25
        // gives a blend of 0.25, and time 1.25 gives 1 - 0.25 = 0.75.
        float cycleFraction = (currentTime % (2.0f * GameData.movingPlatformColorDelta)) / (2.0f * GameData.movingPlatformColorDelta);
        float colorBlend = Mathf.Clamp01((currentTime % GameData.movingPlatformColorDelta) / GameData.movingPlatformColorDelta);
        

        if (cycleFraction > 0.5f)
        {
            colorBlend = 1.0f - colorBlend;
        }
        platform.color = Color.Lerp(startColor, endColor, colorBlend);

        if (cps == CollisionPlatformState.Activated)
        {
            // Both checks measure from the moment of contact, so the fall ends deltaWaitActive +
            // deltaMove after the touch.
            if (e_timeManagerViewModel.currentTime - startTime > deltaWaitActive)
            {
                MakeMove();
                cps = CollisionPlatformState.Moving;
            }
        }
        else if (cps == CollisionPlatformState.Moving)
        {
            if (e_timeManagerViewModel.currentTime - startTime > deltaWaitActive + deltaMove)
            {
                // Snapping to downPos makes the end point exact, however far the velocity actually
                // carried the platform.
                MakeDown();
                cps = CollisionPlatformState.Down;
            }
        }
    }
	
}
