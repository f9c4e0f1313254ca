/*
 * Each frame checks the player for death: nearly stopped horizontally while CanDie allows it, or
 * fallen below y -20. In either case it spawns a death effect prefab, picked by whether the player
 * is on water, and hands the player to that prefab's PlayerDeathAnimator.DestroyPlayer. That
 * method moves the effect to the player, destroys the player and takes a life outside the
 * tutorial.
 */
using UnityEngine;
using core;
using sound;

namespace player
{
    public class PlayerDestroyer : MonoBehaviour
    {
        const float c_playerFallDeathYPos = -20f;
        PlayerController _playerController;

        public void Start()
        {
            _playerController = gameObject.GetComponent<PlayerController>();
        }

        public void Update()
        {
            // A horizontal speed at or below 0.1 means the run was blocked, since PlayerController
            // otherwise keeps it at the run speed; in water, the slowdown reaching zero also
            // triggers this, giving the sinking death.
            if (Mathf.Abs(rigidbody2D.velocity.x) <= .1f &&
                _playerController.CanDie())
            {
                if (_playerController.isOnWater)
                {
                    GameObject deathWater =
                        Instantiate(Resources.Load("Prefabs/Death/DeathWaterParticles")) as GameObject;
                    deathWater.GetComponent<PlayerDeathAnimator>().DestroyPlayer(gameObject);

                    AudioEventObserver.RaiseEvent(AudioEventType.SFXSink);
                }
                else
                {
                    GameObject deathExplode =
                        Instantiate(Resources.Load("Prefabs/Death/DeathExplode")) as GameObject;
                    deathExplode.GetComponent<PlayerDeathAnimator>().DestroyPlayer(gameObject);
                    // to make the explode effect always facing camera
                    deathExplode.gameObject.transform.position =
                        new Vector3(deathExplode.transform.position.x, deathExplode.transform.position.y,
                            Game.IsMovingToTheRight() ? -10 : 10);

                    AudioEventObserver.RaiseEvent(AudioEventType.SFXCrash);
                }
            }
            else if (_playerController.transform.position.y < c_playerFallDeathYPos)
            {
                GameObject fallDeath =
                    Instantiate(Resources.Load("Prefabs/Death/DeathParticles")) as GameObject;
                fallDeath.GetComponent<PlayerDeathAnimator>().DestroyPlayer(gameObject);

                AudioEventObserver.RaiseEvent(AudioEventType.SFXFall);
            }
        }
    }
}
