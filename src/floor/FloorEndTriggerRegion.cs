/*
 * Trigger in the end room that runs the floor-end sequence when the player enters. It hides the
 * player, waits a second, rolls the floor score over, destroys the player and fades out. Then it
 * either builds the next floor and flips the camera or ends the tutorial. Finally it creates a new
 * player, resets the camera, fades back in and destroys itself. The coroutines run on this object,
 * so it must survive until that last step.
 */
using UnityEngine;
using sound;
using System.Collections;
using core;
using player;

namespace floor
{
	public class FloorEndTriggerRegion : MonoBehaviour
	{
		GameObject _playerObject;
		
		public void OnTriggerEnter2D(Collider2D other)
		{
			if (!other.gameObject.CompareTag("Player"))
			{
				return;
			}
			
			_playerObject = other.gameObject;
			// Deactivated instead of destroyed so AnimateScore can still read its PlayerFloorScore
			// a second later.
			_playerObject.SetActive(false);
			AnimateFloorEndSequence();
		}
		
		/// <summary>
		/// Animates the floor end sequence (jingle, score, fade).
		/// </summary>
		public void AnimateFloorEndSequence()
		{
            if (Game.CurrentState != GameState.Tutorial)
            {
			    AudioEventObserver.RaiseEvent(AudioEventType.JingleFloorEnd);
            }
			StartCoroutine(AnimateScore());
		}
		
		public IEnumerator AnimateScore()
		{
            yield return new WaitForSeconds(1f);
            PlayerFloorScore playerFloorScore = _playerObject.GetComponent<PlayerFloorScore>();
			yield return StartCoroutine(FloorEndCoroutines.AnimateScoreRollOver(playerFloorScore));
            GameObject.Destroy(_playerObject);
			StartCoroutine(FadeOutAndIn());
		}
		
		public IEnumerator FadeOutAndIn()
		{
			yield return StartCoroutine(FloorEndCoroutines.FadeOut());
				
            if (Game.CurrentState != GameState.Tutorial)
            {
                SpawnNewFloor();
            
                CameraController camera = FindObjectOfType<CameraController>();
                camera.Flip();
            }
            else if (Game.CurrentState == GameState.Tutorial)
            {
                // FadeInInstant sets the light to 1 at once, so the later FadeIn starts from
                // there.
                Game.EndTutorial();
                FloorEndCoroutines.FadeInInstant();
            }
            
            yield return new WaitForSeconds(0.5f);
            
            PlayerFactory.Create(false);
            MoveCameraAfterFloorSpawns();
			yield return StartCoroutine(FloorEndCoroutines.FadeIn());
            
            if (Game.CurrentState != GameState.Tutorial)
            {
                PlayerFactory.CreateGuide();
            }
            
            GameObject.Destroy(gameObject);
		}
        
        public void SpawnNewFloor()
        {
            // Detached first because it is parented to the end room, and DestroyPreviousFloor
            // destroys every Room object together with its children.
            this.gameObject.transform.parent = null;
            FloorEndCoroutines.DestroyPreviousFloor();
            Game.IncrementFloor();
            floor.FloorGenerator.Reset();
        }
        
        private void MoveCameraAfterFloorSpawns()
        {
            GameObject cameraObj = GameObject.FindGameObjectWithTag("MainCamera");
            player.CameraController cameraController = cameraObj.GetComponent<CameraController>();
            cameraController.ResetToPlayerPosition();
        }
	}
}
