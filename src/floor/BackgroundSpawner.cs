/*
 * Fills two parallax background layers with tiles ahead of this object's X each frame. Static
 * cursors hold, per layer, the X where the next tile starts, so all spawner instances share them;
 * Reset puts both cursors back to -100 and replaces the layer containers registered with
 * BackgroundController under Background1 and Background2, whose velocity multipliers are 0.6 and
 * 0.8.
 */
using UnityEngine;
using block;

namespace floor
{
	public class BackgroundSpawner : MonoBehaviour 
	{
		const float c_previousBackgroundObjectPosX_Ini = -100;
		static float s_previousBackgroundObjectPosX1 = c_previousBackgroundObjectPosX_Ini;
		static float s_previousBackgroundObjectPosX2 = c_previousBackgroundObjectPosX_Ini;
		
		/// <summary>
		/// Resolved at type initialization, which also runs the BlockPrefabs static constructor.
		/// </summary>
		static GameObject s_backgroundPrefab1 = BlockPrefabs.Get(BlockTypes.Background1);
		static GameObject s_backgroundPrefab2 = BlockPrefabs.Get(BlockTypes.Background2);
		static GameObject s_backgroundContainerPrefab = BlockPrefabs.Get(BlockTypes.BackgroundContainer);
		
		public static float s_background1VelocityMultiplier = 0.6f;
		public static float s_background2VelocityMultiplier = 0.8f;
		
		public BackgroundSpawner(){}
		
		public static void Reset()
		{
			s_previousBackgroundObjectPosX1 = c_previousBackgroundObjectPosX_Ini;
			s_previousBackgroundObjectPosX2 = c_previousBackgroundObjectPosX_Ini;
			
			ResetContainerObject();
		}
		
		public static void ResetContainerObject()
		{
			// Destroying an old container also removes the tiles parented to it.
			GameObject.Destroy(BackgroundController.GetParentObject("Background1"));			
			GameObject.Destroy(BackgroundController.GetParentObject("Background2"));	
			
			GameObject bg1ContainerGO = GameObject.Instantiate(BackgroundSpawner.s_backgroundContainerPrefab) as GameObject;	
			BackgroundController.SetParentObject("Background1", bg1ContainerGO);
			bg1ContainerGO.GetComponent<BackgroundController>().velocityMultiplier = BackgroundSpawner.s_background1VelocityMultiplier;
			
			GameObject bg2ContainerGO = GameObject.Instantiate(BackgroundSpawner.s_backgroundContainerPrefab) as GameObject;	
			BackgroundController.SetParentObject("Background2", bg2ContainerGO);
			bg2ContainerGO.GetComponent<BackgroundController>().velocityMultiplier = BackgroundSpawner.s_background2VelocityMultiplier;
		}
		
		public void Update() {
			// Spawns as many tiles as needed to pass this object's X, advancing by the tile width:
			// with the cursor at -100, width 30 and X at 0, tiles spawn at cursors -100, -70, -40
			// and -10, leaving the cursor at 20.
			while (this.transform.position.x > s_previousBackgroundObjectPosX1 ) 
			{
				SpawnBackground(s_previousBackgroundObjectPosX1, s_backgroundPrefab1);
				s_previousBackgroundObjectPosX1 += s_backgroundPrefab1.renderer.bounds.size.x;
			}
			
			while (this.transform.position.x > s_previousBackgroundObjectPosX2 ) 
			{
				SpawnBackground( s_previousBackgroundObjectPosX2, s_backgroundPrefab2);
				s_previousBackgroundObjectPosX2 += s_backgroundPrefab2.renderer.bounds.size.x;
			}
		}

		GameObject SpawnBackground(float posX, GameObject prefab){
			GameObject bg = GameObject.Instantiate(prefab) as GameObject;
			
			// On a flipped camera the prefab's Z is negated and the tile turned 180 degrees about
			// the forward axis.
			float backgroundPositionZ = (player.CameraController.IsFlipped ? -1 : 1) * prefab.transform.position.z;
			
			//  Flip Background if is flipped
			if (player.CameraController.IsFlipped) 
			{
				bg.transform.Rotate(Vector3.forward, 180);
			}
			
			// The prefab's tag is the key passed to GetParentObject, matching the names registered
			// in ResetContainerObject.
			bg.transform.parent = BackgroundController.GetParentObject(prefab.tag).transform;
			bg.transform.localPosition = new Vector3(posX + prefab.renderer.bounds.size.x, 0, backgroundPositionZ);
			return bg;
		}
	}
}
