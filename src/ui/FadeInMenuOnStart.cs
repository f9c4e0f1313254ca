/*
 * Fades the first CanvasGroup in this object or its children from transparent to opaque over about
 * one second, starting in Start.
 */
using System.Collections;
using UnityEngine;

namespace ui
{
    public class FadeInMenuOnStart : MonoBehaviour
    {
        public void Start()
        {
            CanvasGroup canvasGroup = GetComponentInChildren<CanvasGroup>();
            canvasGroup.alpha = 0;

            StartCoroutine(FadeIn(canvasGroup));
        }

        private IEnumerator FadeIn(CanvasGroup canvasGroup)
        {
            while (canvasGroup.alpha < 1.0f)
            {
                canvasGroup.alpha += 1.0f * Time.deltaTime;
                yield return null;
            }

            // The last step can pass 1, so alpha is set exactly to 1 at the end.
            canvasGroup.alpha = 1f;
        }
    }
}
