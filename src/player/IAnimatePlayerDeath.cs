/*
 * An implementer provides a per-frame Update, destroys a given player object, and destroys itself
 * while creating a player.
 */
using UnityEngine;
using floor;

namespace player
{
    public interface IAnimatePlayerDeath
    {
        void Update();
        void DestroyPlayer(GameObject playerObject);
        void DestroySelfAndCreatePlayer();
    }
}
