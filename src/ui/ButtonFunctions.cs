/*
 * Static handlers for UI buttons that forward to Game to change scenes, plus a shared coroutine
 * that fades a canvas group out and then destroys the calling object along with its parents.
 */
using System.Collections;
using UnityEngine;
using core;
using extensions;

namespace ui
{
    public static class ButtonFunctions
    {
        public static void OnButtonPress_PlayGame()
        {
            Game.StartMainGame();
        }

        public static void OnButtonPress_Tutorial()
        {
            Game.StartTutorial();
        }

        public static void OnButtonPress_ToMenu()
        {
            Game.StartMainMenu();
        }

        public static void OnButtonPress_ToMenu_NoMusic()
        {
            Game.StartMainMenu_NoMusic();
        }

        public static IEnumerator FadeOutAndDestroyCanvas(CanvasGroup canvasGroup, GameObject caller)
        {
            // Alpha drops by 0.05 per frame, so a fade from full opacity lasts about 20 frames
            // whatever the frame rate.
            while (canvasGroup.alpha > 0)
            {
                canvasGroup.alpha -= 0.05f;
                yield return null;
            }

            caller.DestroySelfAndAllParents();
        }
    }
}
