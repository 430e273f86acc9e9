/*
 * Drives a group of up-down platforms through one repeating timeline of four phases: wait up, move
 * down, wait down and move up, whose lengths add up to totalTime. The phase comes from the shared
 * clock e_timeManagerViewModel.currentTime plus offset, shifted forward when startDown is set.
 * FixedUpdate compares the phase with the stored state pts and acts only when they differ. Each
 * phase change therefore sends one command to every platform and plays the stop sound on arrival
 * at an end. Start and each round-initialize message place the platforms for the start of the
 * timeline.
 */
using UnityEngine;

public class e_platformTriggerViewModel : MonoBehaviour
{
    public e_platformTriggerView View;
    

    public bool startDown = false;

    public float deltaMoveUp = 1.0f;
    public float deltaMoveDown = 1.0f;
    public float deltaWaitUp = 2.0f;
    public float deltaWaitDown = 2.0f;

    public float offset;

    

    float totalTime;

    public e_movingUpDownPlatformViewModel[] platforms;
    

    /// <summary>
    /// Holds the last command sent to the platforms; FixedUpdate checks it so commands are not
    /// repeated within a phase.
    /// </summary>
    SpikeTriggerState pts;

    void Start() 
    {
        // For example, wait up 2, move down 1, wait down 2 and move up 1 give a 6-second cycle.
        totalTime = deltaWaitUp + deltaMoveDown + deltaWaitDown + deltaMoveUp;

        if (platforms != null)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                // Platforms capture their top position here, before any of the MakeAll calls below
                // move them.
                platforms[i].InitializePlatform(deltaMoveUp, deltaMoveDown);
            }
        }

        // A zero or negative offset only chooses which end to start at; a positive one is
        // simulated by GetInitialPos.
        if(offset <= 0)
        {
            if (startDown)
            {
                MakeAllDown();
            }
            else
            {
                MakeAllUp();
            }
        }
        else
        {
            GetInitialPos();
        }
        
    }
     
    void MakeAllRatio(float ratio)
    {
        if (platforms != null)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                platforms[i].MakeRatio(ratio);
            }
        }
    }

    /// <summary>
    /// Places the platforms mid-move for the phase at time 0. Only the two moving phases are
    /// handled here. In a waiting phase nothing is done, and FixedUpdate snaps the platforms on a
    /// later tick when pts does not already match.
    /// </summary>
    void GetInitialPos()
    {
        float timeToSimulate = 0;

        if(startDown)
        {
            timeToSimulate += deltaWaitUp + deltaMoveDown;
        }

        timeToSimulate += offset;
        

        float newTime = timeToSimulate % totalTime;
        if (timeToSimulate > 0)
        {

            if (newTime >= deltaWaitUp && newTime < deltaWaitUp + deltaMoveDown)
            {
                // With the 2/1/2/1 timings, newTime 2.5 gives a ratio of 0.5, halfway down.
                float ratio = (newTime - deltaWaitUp) / deltaMoveDown;
                MakeAllRatio(ratio);
                MakeAllMoveDown();
            }
            else if (newTime >= deltaWaitUp + deltaMoveDown + deltaWaitDown && newTime < totalTime)
            {
                // Moving up runs the ratio backwards: newTime 5.25 gives 1 - 0.25 = 0.75.
                float ratio = 1.0f - (newTime - deltaWaitUp - deltaMoveDown - deltaWaitDown) / deltaMoveUp;
                MakeAllRatio(ratio);
                MakeAllMoveUp();
            }
        }
    }

    void OnEnable()
    {
        Messenger.AddListener<GameState>(Message.OnGameStateChanged, OnGameStateChanged);
    }

    void OnGameStateChanged(GameState gs)
    {
        if (gs == GameState.Platformer_InitializeRound)
        {
            if (offset <= 0)
            {
                if (startDown)
                {
                    MakeAllDown();
                }
                else
                {
                    MakeAllUp();
                }
            }
            else
            {
                GetInitialPos();
            }
        }
    }

    void MakeAllUp()
    {
        if (platforms != null)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                platforms[i].MakeUp();
            }
        }
        pts = SpikeTriggerState.Up;
    }

    void MakeAllDown()
    {
        if (platforms != null)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                platforms[i].MakeDown();
            }
        }
        pts = SpikeTriggerState.Down;
    }

    void MakeAllMoveUp()
    {
        if (platforms != null)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                platforms[i].MakeMoveUp();
            }
        }
        pts = SpikeTriggerState.MovingUp;
    }

    void MakeAllMoveDown()
    {
        if (platforms != null)
        {
            for (int i = 0; i < platforms.Length; i++)
            {
                platforms[i].MakeMoveDown();
            }
        }
        pts = SpikeTriggerState.MovingDown;
    }

    void FixedUpdate()
    {
        float timeToSimulate = e_timeManagerViewModel.currentTime;

        if (startDown)
        {
            // Starting down adds wait up plus move down as a head start, which lands at the start
            // of the wait-down phase.
            timeToSimulate += deltaWaitUp + deltaMoveDown;
        }

        timeToSimulate += offset;

        // With the 2/1/2/1 timings, no offset and startDown off, a clock of 7.5 gives 1.5, which
        // is the wait-up phase.
        float newTime = timeToSimulate % totalTime;
        // A negative offset keeps the platforms idle until the clock exceeds it: with offset -1,
        // nothing happens before time 1.
        if (timeToSimulate > 0)
        {
            //stay up
            if (newTime < deltaWaitUp && pts != SpikeTriggerState.Up)
            {
                View.PlayPlatformEndSound();
                MakeAllUp();
            }
            //move down
            else if (newTime >= deltaWaitUp && newTime < deltaWaitUp + deltaMoveDown && pts != SpikeTriggerState.MovingDown)
            {
                MakeAllMoveDown();
            }
            //stay down
            else if (newTime >= deltaWaitUp + deltaMoveDown && newTime < deltaWaitUp + deltaMoveDown + deltaWaitDown && pts != SpikeTriggerState.Down)
            {
                View.PlayPlatformEndSound();
                MakeAllDown();
            }
            //move up
            else if (newTime >= deltaWaitUp + deltaMoveDown + deltaWaitDown && newTime < totalTime && pts != SpikeTriggerState.MovingUp)
            {
                MakeAllMoveUp();
            }
        }
    }
}
