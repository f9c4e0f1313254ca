/*
 * Handles main menu UI events: each button starts its action, then fades out and destroys the menu
 * canvas, and the difficulty scrollbar picks a handle sprite and sets the game's difficulty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ui
{
    public class MainMenuFunctions : MonoBehaviour
    {
        /// <summary>
        /// Handle sprites loaded from Resources; indexes 0, 1 and 2 serve the low, middle and high
        /// slider ranges, so at least three must load.
        /// </summary>
        Sprite[] difficultySprites;
        /// <summary>
        /// Set once a fade starts and never cleared here, so later button presses on this menu do
        /// nothing while it fades out.
        /// </summary>
        bool isFading;

        public void Start()
        {
            difficultySprites = Resources.LoadAll<Sprite>("Sprites/UI/difficulty");
        }

        public void OnButtonPress_PlayGame(GameObject caller)
        {
            if (!isFading)
            {
                ButtonFunctions.OnButtonPress_PlayGame();
                StartCoroutine(ButtonFunctions.FadeOutAndDestroyCanvas(GetComponentInChildren<CanvasGroup>(), caller));
                isFading = true;
            }
        }

        public void OnButtonPress_Tutorial(GameObject caller)
        {
            if (!isFading)
            {
                ButtonFunctions.OnButtonPress_Tutorial();
                StartCoroutine(ButtonFunctions.FadeOutAndDestroyCanvas(GetComponentInChildren<CanvasGroup>(), caller));
                isFading = true;
            }
        }

        public void OnSliderChange_Difficulty(Scrollbar caller)
        {
            Image handleImg = caller.gameObject.GetComponentInChildren<ScrollbarHandle>().gameObject.GetComponent<Image>();

            // The 0.25 and 0.75 bounds split the value into three ranges: 0.1 gives Easy1, 0.5
            // Normal1, 0.8 Hard1, and each bound itself belongs to the outer range.
            if (caller.value <= 0.25)
            {
                handleImg.sprite = difficultySprites[0];
                core.Game.CurrentDifficulty = floor.Difficulty.Easy1;
            }
            else if (caller.value >= 0.75)
            {
                handleImg.sprite = difficultySprites[2];
                core.Game.CurrentDifficulty = floor.Difficulty.Hard1;
            }
            else
            {
                handleImg.sprite = difficultySprites[1];
                core.Game.CurrentDifficulty = floor.Difficulty.Normal1;
            }
        }

        public void OnButtonPress_HighScores(GameObject caller)
        {
            if (!isFading)
            {
                Instantiate(UiPrefabs.Get(UiPrefabTypes.HighScore));
                StartCoroutine(ButtonFunctions.FadeOutAndDestroyCanvas(GetComponentInChildren<CanvasGroup>(), caller));
                isFading = true;
            }
        }
    }
}
