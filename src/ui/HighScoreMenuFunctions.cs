/*
 * Drives the high score menu: Start lists the saved high scores as two newline-separated columns,
 * names and scores in the same order so their rows line up, and the menu button returns to the
 * main menu without music while fading the canvas out and the floor in.
 */
using core;
using extensions;
using floor;
using player;
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    public class HighScoreMenuFunctions : MonoBehaviour
    {
        private bool isFading = false;

        public Text nameText;
        public Text scoreText;

        public void Start()
        {
            string names = string.Empty;
            string scores = string.Empty;
            foreach (var highScore in SaveManager.HighScores)
            {
                names += highScore.Name + "\n";
                scores += highScore.Score + "\n";
            }

            nameText.text = names;
            scoreText.text = scores;
        }

        public void OnButtonPress_ToMenu(GameObject caller)
        {
            // isFading makes repeated presses act only once.
            if (!isFading)
            {
                ButtonFunctions.OnButtonPress_ToMenu_NoMusic();

                StartCoroutine(ButtonFunctions.FadeOutAndDestroyCanvas(GetComponentInChildren<CanvasGroup>(), caller));
                StopCoroutine(FloorEndCoroutines.FadeOut());
                StartCoroutine(FloorEndCoroutines.FadeIn());

                isFading = true;
            }
        }
    }
}
