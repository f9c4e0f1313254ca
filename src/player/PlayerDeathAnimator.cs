using core;
using UnityEngine;

namespace player
{

/// <summary>
/// Particle effect that stands in for the dead player and, after c_TimeLeft seconds, tries to spawn
/// the next one.
/// </summary>
public class PlayerDeathAnimator : MonoBehaviour, IAnimatePlayerDeath
{
    public const float c_TimeLeft = 1.5f;
    float timeLeft = c_TimeLeft;
    
    public void Update ()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
        {
            DestroySelfAndCreatePlayer();
        }
    }
    
    // See comment above DestroySelfAndCreatePlayer
    public void DestroyPlayer(GameObject playerObject)
    {
        gameObject.transform.position = playerObject.transform.position;
        Destroy(playerObject);
        if (Game.CurrentState != GameState.Tutorial)
        {
            // Lives are not lost in the tutorial.
            Lives.DecrementLives();
        }
    }
    
    // if there is no living player, and there are lives left, this chain of 
    // destruction should be for the ending generator
    public void DestroySelfAndCreatePlayer()
    {
        GameObject potentialPlayerCreation = PlayerFactory.Create();
        // If no player was made but lives remain, this object is kept and tries again next frame.
        if (potentialPlayerCreation != null || Lives.NumLives <= 0)
        {
            Destroy(gameObject);
        }
    }
}

}
