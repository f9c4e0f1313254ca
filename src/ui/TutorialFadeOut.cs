/*
 * When the player enters this trigger, fades out the first canvas group under the parent at one
 * alpha unit per second, then destroys this object and its parents.
 */
using System.Collections;
using UnityEngine;
using extensions;

namespace ui
{
    public class TutorialFadeOut : MonoBehaviour
    {
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.CompareTag("Player"))
            {
                var canvasGroup = transform.parent.gameObject.GetComponentInChildren<CanvasGroup>();
                StartCoroutine(FadeOut(canvasGroup));
            }
        }

        IEnumerator FadeOut(CanvasGroup canvasGroup)
        {
            while (canvasGroup.alpha > 0f)
            {
                canvasGroup.alpha -= 1f * Time.deltaTime;
                yield return null;
            }

            // Clamps to 0 because the final step can undershoot below zero.
            canvasGroup.alpha = 0f;

            GameObjectExtensions.DestroySelfAndAllParents(gameObject);
        }
    }
}
