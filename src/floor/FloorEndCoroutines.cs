/*
 * Static coroutines for the end of a floor: fading the scene's light out and back in, draining the
 * floor score into the overall score, and removing room objects. FadeOut stores the light and its
 * starting intensity in static fields that FadeIn and FadeInInstant rely on, so it has to run
 * first.
 */
using UnityEngine;
using sound;
using block;
using core;
using floor;
using player;
using System.Collections;

namespace floor
{
	public static class FloorEndCoroutines
	{
		static float lightOriginalIntensity_;
		static Light light_ = null;
		
		public static IEnumerator FadeOut()
		{
			light_ = Object.FindObjectOfType<Light>();
			lightOriginalIntensity_ = light_.intensity;
			
			while(light_.intensity > 0)
			{
				light_.intensity -= 0.1f;
				yield return null;
			}
		}
		
		public static IEnumerator FadeIn()
		{
            while(light_.intensity < lightOriginalIntensity_)
			{
				light_.intensity += 0.1f;
				yield return null;
			}
            // Stepping by 0.1 can overshoot, so the stored value is set at the end.
            light_.intensity = lightOriginalIntensity_;
		}
        
        public static void FadeInInstant()
        {
			light_.intensity = 1f;
        }
		
		public static IEnumerator AnimateScoreRollOver(PlayerFloorScore playerFloorScore)
		{
            if (Game.CurrentState == core.GameState.Tutorial)
            {
                yield break;
            }
            
			while(playerFloorScore.floorScore > 0)
			{
                // At most 389 per frame: a floor score of 1000 drains as 389, 389 and 222 over
                // three frames, with three score sounds.
                double amountSubtracted = System.Math.Min(playerFloorScore.floorScore, ScoreUpdater.c_scoreVisualDelta);
				playerFloorScore.floorScore -= amountSubtracted;
                Game.AddToOverallScore(amountSubtracted);
                AudioEventObserver.RaiseEvent(AudioEventType.SFXScore);
                yield return null;
			}
		}
        
        public static void DestroyPreviousFloor()
        {
			GameObject[] rooms = GameObject.FindGameObjectsWithTag("Room");
            foreach(GameObject room in rooms)
            {
                GameObject.Destroy(room);
            }
		}
	}
}
