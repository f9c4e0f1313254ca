/*
 * Spawns the next room once this object passes the shared static end x, outside the tutorial;
 * SpawnNextRoom's return advances that x, and Reset must seed it first.
 */
using UnityEngine;
using floor;
using core;

namespace floor
{
public class SpawnTrigger : MonoBehaviour
{
    static float s_previousRoomEndPosX = 0;
    public static void Reset()
    {
        s_previousRoomEndPosX = FloorGenerator.GetDefaultRoomsEndPosX();
        
    }
	
	public void Update ()
    {
        if (transform.position.x > s_previousRoomEndPosX && Game.CurrentState != GameState.Tutorial)
        {
            s_previousRoomEndPosX += FloorGenerator.SpawnNextRoom(
                new Vector3(s_previousRoomEndPosX, 0, 0));
        }
	}
}
}
