/*
 * Sets the game-wide quitting flag when the application quits, so that OnDestroy handlers can skip
 * their spawning work.
 */
using UnityEngine;

namespace core
{
    public class GameEndingDetector : MonoBehaviour
    {
        public void OnApplicationQuit()
        {
            Game.s_isGameQuitting = true;
        }
    }
}
