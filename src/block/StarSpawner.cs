/*
 * Keeps at most one star at the spawner's position. Each time the star is missing, a new one is
 * made at once but stays hidden for five seconds. The star is placed under the spawner's parent,
 * not under the spawner.
 */
using UnityEngine;
using System.Collections;

namespace block
{
    public class StarSpawner : MonoBehaviour
    {
        public bool shouldSpawnStars = true;
        private GameObject _starObject;
        private static GameObject s_starObjectPrefab = Resources.Load("Prefabs/Star/Star") as GameObject;
        
        public void Update()
        {
            if (shouldSpawnStars)
            {
                // Unity's overloaded null check also treats a destroyed star as null, so
                // collecting a star triggers a respawn.
                if (_starObject == null || Object.Equals(_starObject, null))
                {
                    StartCoroutine(SpawnStarWithDelay());
                }
            }
        }

        public IEnumerator SpawnStarWithDelay()
        {
            _starObject = null;
            // The star is assigned at once, before the wait, so Update sees a star and doesn't
            // start a second spawn during the five seconds.
            _starObject = Instantiate(s_starObjectPrefab, transform.position, Quaternion.identity) as GameObject;
            _starObject.SetActive(false);
            // Being a sibling of the spawner, the star follows the same parent but is not a child
            // of the spawner.
            _starObject.transform.parent = gameObject.transform.parent;
            yield return new WaitForSeconds(5);
            _starObject.SetActive(true);
        }
    }
}
