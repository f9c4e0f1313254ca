/*
 * When a star is destroyed, shows a score label two world units above it, converted into viewport
 * coordinates for the camera it finds. No label is made while the application is quitting.
 */
using UnityEngine;

namespace block
{
    public class Star : MonoBehaviour
    {
        public static GameObject s_scoreStarGuiPrefab = Resources.Load("Prefabs/Star/ScoreStar") as GameObject;

        public void OnDestroy()
        {
            // During quit, objects are destroyed while the scene is torn down, and spawning a
            // label then would be wrong.
            if (core.Game.s_isGameQuitting) { return; }
            Camera camera = Object.FindObjectOfType<Camera>();
            Vector3 worldPos = new Vector3(transform.position.x, transform.position.y + 2, transform.position.z);

            // The label prefab is a static field, loaded from Resources once for the class.
            GameObject scoreGuiObject = Instantiate(s_scoreStarGuiPrefab, camera.WorldToViewportPoint(worldPos), Quaternion.identity) as GameObject;
            scoreGuiObject.guiText.text = ("+" + player.PlayerFloorScore.ScorePerStar);
        }
    }
}
