/*
 * Forwards every 2D collision on this object to the view model's PlatformCollided.
 */
using UnityEngine;

public class e_movingOnCollisionPlatformController : MonoBehaviour 
{
    public e_movingOnCollisionPlatformViewModel ViewModel;

    void OnCollisionEnter2D(Collision2D col)
    {
        ViewModel.PlatformCollided(col);
    }
}
