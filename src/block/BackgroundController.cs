/*
 * Gives each background object the main camera's velocity, scaled by a per-object multiplier, so
 * backgrounds move with the camera. The first instance to start finds the camera by its
 * "MainCamera" tag and caches it in a static field that every instance shares. Two static parent
 * slots, keyed by prefab tag, let other code look up or set where each background kind belongs.
 */
using UnityEngine;

namespace block
{
    public class BackgroundController : MonoBehaviour
    {
        private static GameObject s_cameraObject = null;
        private static GameObject s_parent1;
        private static GameObject s_parent2;

        public float velocityMultiplier = 1.0f;

        public static GameObject GetParentObject(string prefabTag)
        {
            // Only "Background1" selects the first slot; any other tag, including a misspelled
            // one, maps to the second.
            return prefabTag.Equals("Background1") ? s_parent1 : s_parent2;
        }

        public static void SetParentObject(string prefabTag, GameObject parent)
        {
            if (prefabTag.Equals("Background1"))
            {
                s_parent1 = parent;
            }
            else
            {
                s_parent2 = parent;
            }
        }

        public void Start()
        {
            if (s_cameraObject == null)
            {
                s_cameraObject = GameObject.FindGameObjectWithTag("MainCamera");
            }
        }

        public void FixedUpdate()
        {
            // Depends on Start having found the camera. A multiplier of 0.5 moves the background
            // at half the camera's speed, and 1 moves it with the camera.
            rigidbody2D.velocity = s_cameraObject.rigidbody.velocity * this.velocityMultiplier;
        }
    }
}
