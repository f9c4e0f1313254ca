/*
 * When the player enters this trigger, fades in the first canvas group under this object's parent
 * over about one second and sets the player respawn point to respawnPoint.
 */
using System.Collections;
using UnityEngine;
using floor;

namespace ui
{
    public class TutorialFadeIn : MonoBehaviour
    {
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                var canvasGroup = transform.parent.gameObject.GetComponentInChildren<CanvasGroup>();
                StartCoroutine(FadeIn(canvasGroup));

                FloorGenerator.s_playerRespawnPosition = respawnPoint;
            }
        }

        IEnumerator FadeIn(CanvasGroup canvasGroup)
        {
            while (canvasGroup.alpha < 1f)
            {
                canvasGroup.alpha += 1f * Time.deltaTime;
                yield return null;
            }

            // Snaps to exactly 1 because the last step can overshoot.
            canvasGroup.alpha = 1f;
        }

        public Vector2 respawnPoint;
    }
}
