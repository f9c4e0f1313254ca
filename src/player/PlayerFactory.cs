/*
 * The static constructor looks up the camera controller and loads the player and guide prefabs
 * once. Create refuses when the game is over, ending the main game, or when a player exists,
 * unless told to destroy it. Otherwise it places a new player at the respawn position and gives it
 * to the camera, whose setter starts the pan back. CreateGuide spawns a guide ahead of the current
 * player.
 */
using UnityEngine;
using core;
using floor;

namespace player
{

public static class PlayerFactory
{
    static CameraController s_cameraController;
    static GameObject s_playerPrefab;
    static GameObject s_playerGuidePrefab;

    static PlayerFactory()
    {
        s_cameraController = Object.FindObjectOfType<CameraController>();
        s_playerPrefab = Resources.Load("Prefabs/Player/Player") as GameObject;
        s_playerGuidePrefab = Resources.Load("Prefabs/Player/PlayerGuide") as GameObject;
    }

    public static GameObject Create(bool shouldDestroyExisting = false)
    {
        if (Game.IsGameOver())
        {
            Debug.Log("Out of lives! Not spawning a player.");
            Game.EndMainGame();
            return null;
        }

        var playerController = Object.FindObjectOfType<PlayerController>();
        if (playerController != null)
        {
            if (shouldDestroyExisting)
            {
                // Object.Destroy is deferred to the end of the frame, so the old and new players
                // coexist until then.
                Object.Destroy(playerController.gameObject);
            }
            else
            {
                return null;
            }
        }
        
        GameObject player = Object.Instantiate(s_playerPrefab) as GameObject;
        player.transform.position = FloorGenerator.s_playerRespawnPosition;
        s_cameraController.PlayerMainObject = player;
        
        return player;
    }

    public static void CreateGuide()
	{
		PlayerController playerController = Object.FindObjectOfType<PlayerController>();
		if (playerController == null)
        {
            return;
        }

	    // This is the distance run during the input delay, for example 8 × 0.25 = 2 units ahead.
	    float offset = PlayerController.c_runSpeed * Game.s_InputDelay;

	    var position = new Vector2(
	        playerController.transform.position.x + offset,
	        playerController.transform.position.y);

        var playerGuide = Object.Instantiate(s_playerGuidePrefab) as GameObject;
        playerGuide.GetComponentInChildren<PlayerInputGetterNoDelay>().transform.position = position;
	}
}

}
