/*
 * Drives the game over menu: Start begins the floor fade-out, the menu button returns to the main
 * menu while fading this canvas out and the floor back in, and entering a name registers the
 * overall score as a high score. OnDestroy restores the floor instantly.
 */
using System.Collections;
using core;
using extensions;
using floor;
using player;
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    public class GameOverMenuFunctions : MonoBehaviour
    {
        private bool isFading = false;
        /// <summary>
        /// Kept so StopCoroutine can stop the same running fade-out instance.
        /// </summary>
        private IEnumerator floorFadeOut;

        public void Start()
        {
            floorFadeOut = FloorEndCoroutines.FadeOut();
            StartCoroutine(floorFadeOut);
        }

        public void OnButtonPress_ToMenu(GameObject caller)
        {
            // isFading makes repeated presses act only once.
            if (!isFading)
            {
                ButtonFunctions.OnButtonPress_ToMenu();

                StartCoroutine(ButtonFunctions.FadeOutAndDestroyCanvas(GetComponentInChildren<CanvasGroup>(), caller));
                StopCoroutine(floorFadeOut);
                StartCoroutine(FloorEndCoroutines.FadeIn());

                isFading = true;
            }
        }

        public void OnNameEnterForHighScore(InputField inputField)
        {
            SaveManager.RegisterHighScore(inputField.text, Game.OverallScore);
            // Hiding the field stops the same score from being registered twice.
            inputField.gameObject.SetActive(false);
        }

        public void OnDestroy()
        {
            FloorEndCoroutines.FadeInInstant();
        }
    }
}
