/*
 * Shows the current difficulty, floor number and input delay on a guide overlay, then fades it in,
 * pulses it, fades it out and destroys it. Start fills the texts and caches the child renderers
 * before BeTheGuide animates them: 3D renderers through their material colour, UI elements through
 * CanvasRenderer alpha.
 */
using System.Collections;
using System.Collections.Generic;
using core;
using extensions;
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    public class GuideController : MonoBehaviour
    {
        private Renderer[] childRenderers;
        private CanvasRenderer[] childCanvasRenderers;

        public Text floorInfoText;
        public Text delayText;

        public void Start()
        {
            floorInfoText.text = string.Format("{0}\nFloor {1}",
                Game.CurrentDifficulty.ToReadableString(),
                Game.CurrentFloor + 1
                );

            // "0.##" shows at most two decimals, e.g. 0.25 or 1.
            delayText.text = string.Format("Delay: {0} sec", Game.s_InputDelay.ToString("0.##"));

            childRenderers = GetComponentsInChildren<Renderer>();
            childCanvasRenderers = GetComponentsInChildren<CanvasRenderer>();

            StartCoroutine(BeTheGuide());
        }

        private IEnumerator BeTheGuide()
        {
            Color materialColor = Color.white;
            Color colorAlphaZero = new Color(materialColor.r, materialColor.g, materialColor.b, 0);
            Color colorAlphaHigh = new Color(materialColor.r, materialColor.g, materialColor.b, 0.4f);
            Color colorAlphaLow = new Color(materialColor.r, materialColor.g, materialColor.b, 0.2f);

            float lifetimeOnceFadedIn = 5;

            foreach (Renderer childRenderer in childRenderers)
            {
                // Reading Renderer.material gives each renderer its own material instance, so
                // these colour changes affect only these renderers.
                childRenderer.material.color = colorAlphaZero;
            }

            foreach (CanvasRenderer cr in childCanvasRenderers)
            {
                cr.SetAlpha(0);
            }

            yield return new WaitForSeconds(.5f);

            const float deltaTimeFactor = 3.0f;
            float t = 0;
            // t grows three times faster than real time, so one unit of t is a third of a second
            // and 5 becomes 15 to keep a five second wait.
            lifetimeOnceFadedIn *= deltaTimeFactor;
            // Fades in over about a third of a second: renderers to alpha 0.2, UI to full alpha.
            while (t < 1)
            {
                t += Time.deltaTime * deltaTimeFactor;
                foreach (Renderer childRenderer in childRenderers)
                {
                    childRenderer.material.color = Color.Lerp(colorAlphaZero, colorAlphaLow, t);
                }

                foreach (CanvasRenderer cr in childCanvasRenderers)
                {
                    cr.SetAlpha(t);
                }

                yield return null;
            }

            // During the wait, renderers pulse between alpha 0.2 and 0.4, one full cycle per 2
            // units of t (two thirds of a second), while UI alpha stays where the fade-in left it.
            t = 0;
            //wait around a bit
            while (t < lifetimeOnceFadedIn)
            {
                t += Time.deltaTime * deltaTimeFactor;
                foreach (Renderer childRenderer in childRenderers)
                {
                    childRenderer.material.color = Color.Lerp(colorAlphaLow, colorAlphaHigh, Mathf.PingPong(t, 1f));
                }

                yield return null;
            }

            // The fade-out starts from wherever the pulse stopped, so the colour doesn't jump.
            Color colorAlphaBeforeFade = Color.Lerp(colorAlphaLow, colorAlphaHigh, Mathf.PingPong(t, 1f));

            t = 0;
            // The fade-out also lasts about a third of a second before the object is destroyed.
            while (t < 1)
            {
                t += Time.deltaTime * deltaTimeFactor;
                foreach (Renderer childRenderer in childRenderers)
                {
                    childRenderer.material.color = Color.Lerp(colorAlphaBeforeFade, colorAlphaZero, t);
                }

                foreach (CanvasRenderer cr in childCanvasRenderers)
                {
                    cr.SetAlpha(1 - t);
                }

                yield return null;
            }

            Destroy(gameObject);
        }
    }
}
