/*
 * When the player touches this object, it runs a timed sequence that moves the game to the next
 * difficulty. The sequence plays a jingle, awards a fixed 5000 bonus with an on-screen label,
 * rolls the score over, and fades out. It then removes the player and the previous floor, raises
 * the difficulty, resets the floor generator, and spawns a new player. Finally it recentres the
 * camera, fades back in, adds the guide and destroys itself. Each step waits on the one before it,
 * so the order is fixed.
 */
using UnityEngine;
using System.Collections;
using player;
using floor;
using sound;
using core;

namespace block
{
    public class EndGenerator : MonoBehaviour 
    {
        public void OnCollisionEnter2D(Collision2D other)
        {
            if (!other.gameObject.CompareTag("Player"))
            {
                return;
            }

            // Work runs in a coroutine so it can wait between steps. A second player collision
            // during the sequence would start a second copy.
            StartCoroutine(RunEndGeneratorSequence(other.gameObject));
        }

        private IEnumerator RunEndGeneratorSequence(GameObject playerObject)
        {
            AudioEventObserver.RaiseEvent(AudioEventType.JingleGenerator);
            yield return new WaitForSeconds(1f);

            PlayerFloorScore playerFloorScore = playerObject.GetComponent<PlayerFloorScore>();
            // Disabling the floor score component before the bonus is added stops it from updating
            // the score while the sequence runs.
            playerFloorScore.enabled = false;
            int bonus = 5000;

            //instantiate score gui object
            GameObject scoreText = Instantiate(Star.s_scoreStarGuiPrefab, new Vector2(.5f, .5f), Quaternion.identity) as GameObject;
            scoreText.guiText.text = "+" + bonus;
            scoreText.guiText.fontSize = 25;

            playerFloorScore.floorScore += bonus;
            yield return new WaitForSeconds(1f);

            yield return StartCoroutine(FloorEndCoroutines.AnimateScoreRollOver(playerFloorScore));

            yield return StartCoroutine(FloorEndCoroutines.FadeOut());
            Destroy(playerObject);

            // The object is detached and hidden, not destroyed, because this coroutine still has
            // to run the rest of the sequence.
            gameObject.transform.parent = null;
            gameObject.renderer.enabled = false;
            FloorEndCoroutines.DestroyPreviousFloor();

            yield return new WaitForSeconds(.5f);
            // Difficulty goes up before the generator resets and the new player is created, so
            // both see the new difficulty.
            Game.IncrementDifficulty();
            FloorGenerator.Reset();
            PlayerFactory.Create(true);
            // The new player must already exist when this runs, because the camera is reset to the
            // player's position.
            MoveCameraAfterFloorSpawns();
            yield return StartCoroutine(FloorEndCoroutines.FadeIn());

            PlayerFactory.CreateGuide();
            // Destroying itself last lets the coroutine run to the end first.
            Destroy(gameObject);
        }

        private void MoveCameraAfterFloorSpawns()
        {
            GameObject camera = GameObject.FindGameObjectWithTag("MainCamera");
            CameraController cameraController = camera.GetComponent<CameraController>();
            cameraController.ResetToPlayerPosition();
        }
    }
}
