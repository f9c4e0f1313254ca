/*
 * Builds each floor from room descriptions loaded through RoomIO and spawns them as tagged
 * container objects. Reset lays out three default rooms, resets spawn triggers and backgrounds,
 * loads the rooms for the current difficulty, and randomly picks a queue of room indices plus a
 * queue of star flags. SpawnNextRoom then consumes one queued room per call and reports its width,
 * placing the closing room once the queue is empty. All state is static and shared with the
 * tutorial and room-editor helpers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ui;
using block;
using core;

namespace floor
{
    public static class FloorGenerator
    {
        public const float c_defaultRoomWidth = 40;
        /// <summary>
        /// Total room width a floor's selection must reach; the last room may overshoot it.
        /// </summary>
        const int c_pointsPerFloor = 200;

        /// <summary>
        /// One entry per room; member 0 of a room carries the name, width, entrance and exit used
        /// for selection and placement.
        /// </summary>
        static List<List<RoomMemberInfo> > s_roomInfosForCurrentDifficulty;
        static List<RoomMemberInfo> s_roomInfoForDefault;
        static List<RoomMemberInfo> s_roomInfoForEnd;
        static List<RoomMemberInfo> s_roomInfoForEndGenerator;
        static List<RoomMemberInfo> s_roomInfoForTutorial;
        
        public static Vector2 s_playerRespawnPosition;
        static Queue<int> s_selectedRoomsForFloor;
        static Queue<bool> s_shouldRoomSpawnStar;
        
        static FloorGenerator()
        {
            s_selectedRoomsForFloor = new Queue<int>();
            s_shouldRoomSpawnStar = new Queue<bool>();
            
            s_roomInfoForDefault = RoomIO.GetRoomInfo("_default.txt");
            s_roomInfoForEnd = RoomIO.GetRoomInfo("_end.txt");
            s_roomInfoForEndGenerator = RoomIO.GetRoomInfo("_endGenerator.txt");
            s_roomInfoForTutorial = RoomIO.GetRoomInfo("_tutorial.txt");
        }
        
        /// <summary>
        /// Returns the X position of the end of the default rooms.
        /// </summary>
        /// <returns>The default rooms end position.</returns>
        public static float GetDefaultRoomsEndPosX()
        {
            return s_rightmostDefaultRoomPosition + FloorGenerator.c_defaultRoomWidth;
        }
        
        public static float s_rightmostDefaultRoomPosition
        {
            get;
            private set;
        }
        
        public static void Reset()
        {
            // Zeroed first so the comparisons in SpawnDefaultRoom start from 0: rooms at -40 and 0
            // do not move it and the one at 40 does, after which it is set to 40 explicitly and
            // the respawn point reset to the origin.
            s_rightmostDefaultRoomPosition = 0;
            
            SpawnDefaultRoom(new Vector3(-c_defaultRoomWidth, 0, 0));
            SpawnDefaultRoom(Vector3.zero);
            SpawnDefaultRoom(new Vector3(c_defaultRoomWidth, 0, 0));
            
            s_rightmostDefaultRoomPosition = c_defaultRoomWidth;
            
            s_playerRespawnPosition = new Vector2(0, 0);

            SpawnTrigger.Reset();
            BackgroundSpawner.Reset();
            
            // The room list must be loaded before selection, which indexes into it.
            GetRoomInfosForDifficulty(core.Game.CurrentDifficulty);
            SelectRoomsForFloor();
            ScoreUpdater.ResetFloorHighScore();
        }
        
        static void GetRoomInfosForDifficulty(Difficulty difficulty)
        {
            s_roomInfosForCurrentDifficulty = new List<List<RoomMemberInfo> >();
            s_roomInfosForCurrentDifficulty = RoomIO.GetRoomInfosForDifficulty(difficulty);
        }
        
        public static void ReselectRoomsForFloor()
        {
            GetRoomInfosForDifficulty(core.Game.CurrentDifficulty);
            SelectRoomsForFloor();
        }
        
        public static float SpawnNextRoom(Vector3 position)
        {
            // With the queue empty the closing room is spawned: an end room with its trigger on
            // ordinary floors, or the end-generator room on the final floor of the difficulty;
            // 10000 is returned in place of a width.
            if (s_selectedRoomsForFloor.Count == 0)
            {
                if (!Game.IsOnFinalFloorOfDifficulty())
                {
                    SpawnEndRoom(position);
                }
                else 
                {
                    SpawnRoom(position, s_roomInfoForEndGenerator);
                }
                return 10000;
            }
            
            // Respawn point sits 20 past the rightmost default room, e.g. (60, 0) when that room
            // is at 40.
            s_playerRespawnPosition = new Vector2(s_rightmostDefaultRoomPosition + 20, 0);
            
            // Only the main game consumes the queue; in any other state a default room is spawned
            // and the queue is left as it is.
            if (Game.CurrentState == GameState.Game_Main)
            {
                List<RoomMemberInfo> roomInfo = s_roomInfosForCurrentDifficulty[s_selectedRoomsForFloor.Dequeue()];
                SpawnRoom(position, roomInfo);
                return roomInfo[0].roomWidth;
            }
            
            SpawnDefaultRoom(position);
            return s_roomInfoForDefault[0].roomWidth;
        }
        
        public static void SpawnTutorialRoom(Vector3 position)
        {
            s_shouldRoomSpawnStar = new Queue<bool>();
            // A single true entry means the first star spawner spawns and, with the queue then
            // empty, so does every later one.
            s_shouldRoomSpawnStar.Enqueue(true);
            
            GameObject tutorialContainer = SpawnRoom(position, s_roomInfoForTutorial);
            if (position.x > s_rightmostDefaultRoomPosition)
            {
                s_rightmostDefaultRoomPosition = position.x;
            }
            
            SpawnTutorialUiObject(UiPrefabTypes.Tutorial_1, tutorialContainer);
            SpawnTutorialUiObject(UiPrefabTypes.Tutorial_2, tutorialContainer);
            SpawnTutorialUiObject(UiPrefabTypes.Tutorial_3, tutorialContainer);
            SpawnTutorialUiObject(UiPrefabTypes.Tutorial_4, tutorialContainer);
            SpawnTutorialUiObject(UiPrefabTypes.Tutorial_5, tutorialContainer);
            SpawnTutorialUiObject(UiPrefabTypes.Tutorial_6, tutorialContainer);
            SpawnTutorialUiObject(UiPrefabTypes.Tutorial_7, tutorialContainer);
            
            // Fixed width used to place the end room right after the tutorial room.
            float tutorialRoomWidth = 312;
            SpawnEndRoom(new Vector3(position.x + tutorialRoomWidth, 0, 0));
        }
        
        static void SpawnTutorialUiObject(UiPrefabTypes tutorialUiType, GameObject tutorialRoom)
        {
            GameObject tutorialObject = GameObject.Instantiate(UiPrefabs.Get(tutorialUiType)) as GameObject;
            // The prefab's local position becomes an offset from the room, and the respawn point
            // is made world-space the same way: room at (100, 0, 0), local (10, 5, 0) and respawn
            // (2, 0, 0) give (110, 5, 0) and (112, 5, 0).
            tutorialObject.transform.position = tutorialRoom.transform.position + tutorialObject.transform.localPosition;
            Vector3 respawnPoint = tutorialObject.GetComponentInChildren<TutorialFadeIn>().respawnPoint;
            tutorialObject.GetComponentInChildren<TutorialFadeIn>().respawnPoint = respawnPoint + tutorialObject.transform.position;

            CanvasRenderer tutorialUiRenderer = tutorialObject.GetComponentInChildren<CanvasRenderer>();
            tutorialUiRenderer.transform.position = tutorialUiRenderer.transform.position - tutorialObject.transform.position;
        }
        
        static void SelectRoomsForFloor()
        {
            s_selectedRoomsForFloor = new Queue<int>();
            int floorLengthLeft = c_pointsPerFloor;
            
            int retryLimit = 100;
            int retries = 0;
            // Each accepted room subtracts its width, so with widths 40, 80 and 90 the budget goes
            // 160, 80, -10 and three rooms are queued.
            while (floorLengthLeft > 0)
            {
                retries++;
                
                int randomRoomIndex = UnityEngine.Random.Range(0, s_roomInfosForCurrentDifficulty.Count);
                
                bool shouldSelectRoom = false;
                if (s_selectedRoomsForFloor.Count > 0)
                {
                    // Entrance and exit are bit flags; a room fits when its entrance shares at
                    // least one height with the previous room's exit.
                    shouldSelectRoom = (
                            (s_roomInfosForCurrentDifficulty[randomRoomIndex][0].entrance 
                                    & s_roomInfosForCurrentDifficulty[s_selectedRoomsForFloor.Last()][0].exit) != 0);
                    
                    // Only an immediate repeat is rejected; the same room may appear again later
                    // in the floor.
                    if (shouldSelectRoom && randomRoomIndex == s_selectedRoomsForFloor.Last())
                    {
                        shouldSelectRoom = false;
                        Debug.Log("Not selecting a duplicate: " + s_roomInfosForCurrentDifficulty[randomRoomIndex][0].roomName);
                    }
                }
                else
                {
                    // The first room must have a low entrance.
                    shouldSelectRoom = ((s_roomInfosForCurrentDifficulty[randomRoomIndex][0].entrance & RoomTransitionHeight.Low) != 0);
                }
                
                // The retry count restarts at each accepted room, so the 100th draw in a row is
                // queued whether or not it fits.
                if (shouldSelectRoom || retries >= retryLimit)
                {
                    retries = 0;
                    s_selectedRoomsForFloor.Enqueue(randomRoomIndex);
                    floorLengthLeft -= s_roomInfosForCurrentDifficulty[randomRoomIndex][0].roomWidth;
                }
            }
            
            // Determine where the stars should be
            int roomCountLimit = System.Math.Min(3, s_selectedRoomsForFloor.Count);
            List<bool> listOfBoolsSetTrue = Enumerable.Repeat(false, s_selectedRoomsForFloor.Count).ToList();

            while (roomCountLimit > 0)
            {
                int randomRoomIndex = UnityEngine.Random.Range(0, s_selectedRoomsForFloor.Count);
                if (!listOfBoolsSetTrue[randomRoomIndex])
                {
                    listOfBoolsSetTrue[randomRoomIndex] = true;
                    roomCountLimit--;
                }
            }
            
            // Convert that into a queue
            s_shouldRoomSpawnStar = new Queue<bool>();
            foreach (bool item in listOfBoolsSetTrue)
            {
                s_shouldRoomSpawnStar.Enqueue(item);
            }
        }
        
        static void SpawnDefaultRoom(Vector3 roomPosition)
        {
            SpawnRoom(roomPosition, s_roomInfoForDefault);
            // Only a room further right than any before moves the rightmost position and the
            // respawn point.
            if(roomPosition.x > s_rightmostDefaultRoomPosition)
            {
                s_rightmostDefaultRoomPosition = roomPosition.x;
                s_playerRespawnPosition = new Vector2(roomPosition.x, 0);
            }
        }
        
        static void SpawnEndRoom(Vector3 roomPosition)
        {
            GameObject endRoom = SpawnRoom(roomPosition, s_roomInfoForEnd);
            GameObject trigger = GameObject.Instantiate(BlockPrefabs.Get(BlockTypes.FloorEndTrigger)) as GameObject;
            // The trigger prefab's own position becomes its offset inside the end room: room at
            // 240 and prefab at (30, 0, 0) put the trigger at X 270, as a new container has no
            // rotation or scale.
            Vector3 relativePosition = trigger.transform.position;
            trigger.transform.parent = endRoom.transform;
            trigger.transform.localPosition = relativePosition;
        }
        
        static GameObject SpawnRoom(Vector3 roomPosition, List<RoomMemberInfo> roomInfo)
        {
            GameObject container = new GameObject(roomInfo[0].roomName);
            container.transform.position = roomPosition;
            // DestroyPreviousFloor finds floors to clear by this tag.
            container.tag = "Room";
            
            foreach (RoomMemberInfo rmi in roomInfo)
            {
                // A star spawner is skipped only when the queue has an entry and it is false; with
                // the queue empty, star spawners always spawn.
                if (rmi.type == BlockTypes.StarSpawner && s_shouldRoomSpawnStar.Count > 0 && !s_shouldRoomSpawnStar.Dequeue())
                {
                    continue;
                }
                
                rmi.GetInstantiatedGameObject(container);
            }
            return container;
        }
        
        /// <summary>
        /// Loads the room list for the given difficulty without selecting rooms, so SpawnLeftRoom
        /// and SpawnRightRoom can draw from it.
        /// </summary>
        public static void ResetForRoomEditor(Difficulty difficulty)
        {
            GetRoomInfosForDifficulty(difficulty);
        }
        
        public static GameObject SpawnLeftRoom(RoomTransitionHeight leftRoomExitHeight)
        {
            List<RoomMemberInfo> roomInfo;
            
            // Draws random rooms until one whose exit shares a height with the given one, at most
            // 100 draws; if none fits, the last draw is used anyway.
            int retries = 100;
            do
            {
                retries--;
                // We need to make sure that the room chosen can "attach" to the existing room
                roomInfo = s_roomInfosForCurrentDifficulty[UnityEngine.Random.Range(0, s_roomInfosForCurrentDifficulty.Count)];
            } while (((roomInfo[0].exit & leftRoomExitHeight) == 0) && retries > 0);
            // Placed at minus its width so its right edge meets X 0, e.g. a 60-wide room starts at
            // -60.
            Vector3 roomPosition = new Vector3(-roomInfo[0].roomWidth, 0, 0);
            return SpawnRoom(roomPosition, roomInfo);
        }
        
        public static GameObject SpawnRightRoom(RoomTransitionHeight rightRoomEntranceHeight)
        {
            List<RoomMemberInfo> roomInfo;
            
            // Same bounded search on the entrance side; the room is placed at the X that
            // RoomWidthGetter returns.
            int retries = 100;
            do
            {
                retries--;
                roomInfo = s_roomInfosForCurrentDifficulty[UnityEngine.Random.Range(0, s_roomInfosForCurrentDifficulty.Count)];
            } while (((roomInfo[0].entrance & rightRoomEntranceHeight) == 0) && retries > 0);
            
            int roomWidth = RoomWidthGetter.GetRoomWidth();
            Vector3 roomPosition = new Vector3(roomWidth, 0, 0);
            return SpawnRoom(roomPosition, roomInfo);
        }
    }
}
