/*
 * Holds the static game-wide state: menu, tutorial or main game, difficulty, floor number, overall
 * score and input delay. It also sequences the move between the main menu, tutorial, main game and
 * game over. Input delay grows by 0.1 per floor. Its parity, in tenths, sets the direction of
 * play. Difficulty changes reset the floor count and the input delay to a base value. At the top
 * difficulty, the difficulty wraps around and that base value grows. Many state changes also raise
 * audio events, so the music follows the game.
 */
using UnityEngine;
using floor;
using ui;
using sound;
using player;
using extensions;

namespace core
{
    public static class Game
    {
        public const bool DEBUG = false;
        private const Difficulty c_defaultDifficulty = Difficulty.Normal1;

        /// <summary>
        /// Added to the input delay on every floor.
        /// </summary>
        public const float c_InputDelayDelta = .1f;
        public const float c_InputDelayIni = .1f;

        private static InputReceiver s_inputReceiver;
        public static float s_InputDelay = c_InputDelayIni;
        /// <summary>
        /// Base input delay that IncrementDifficulty returns to. It grows each time the difficulty
        /// wraps around.
        /// </summary>
        private static float s_currentInputDelayIni = c_InputDelayIni;
        private static GameState s_currentState;
        private static Difficulty s_currentDifficulty = Difficulty.Normal1;
        private static int s_currentFloor; //The game starts at floor 0 so we're always "on" a floor, even if it doesn't exist yet
        private static double s_overallScore;
        /// <summary>
        /// Cached because GameObject.Find only returns active objects, and this one is deactivated
        /// once found.
        /// </summary>
        private static GameObject scoreUiObject;
        public static bool s_isGameQuitting = false;

        /// <summary>
        /// Runs once, on first use of Game. If no InputReceiver exists in the scene then, the
        /// receiver stays null.
        /// </summary>
        static Game()
        {
            s_inputReceiver = Object.FindObjectOfType<InputReceiver>();
        }

        #region Level Properties
        public static GameState CurrentState
        {
            get
            {
                return s_currentState;
            }
        }

        public static Difficulty CurrentDifficulty
        {
            get
            {
                return s_currentDifficulty;
            }

            // The setter clamps to three values: anything below Normal1 becomes Easy1, Hard1 or
            // above becomes Hard1, and everything else becomes Normal1. So a value between Normal1
            // and Hard1 is stored as Normal1.
            set
            {
                if (value < Difficulty.Normal1)
                {
                    s_currentDifficulty = Difficulty.Easy1;
                }
                else if (value >= Difficulty.Hard1)
                {
                    s_currentDifficulty = Difficulty.Hard1;
                }
                else
                {
                    s_currentDifficulty = Difficulty.Normal1;
                }
            }
        }

        public static int CurrentFloor
        {
            get
            {
                return s_currentFloor;
            }
        }

        public static void IncrementFloor()
        {
            s_currentFloor++;
            // Each floor adds 0.1 to the delay, which also flips the direction that
            // IsMovingToTheRight reports.
            s_InputDelay += Game.c_InputDelayDelta;
            AudioEventObserver.RaiseEvent(AudioEventType.AdvanceSong);
        }

        public static void IncrementDifficulty()
        {
            // If Incremented gives back the same value, the difficulty is at its top. It then
            // wraps to Normal1 and the base input delay grows by 0.25.
            if (s_currentDifficulty != s_currentDifficulty.Incremented())
            {
                s_currentDifficulty = s_currentDifficulty.Incremented();
            }
            else
            {
                s_currentDifficulty = Difficulty.Normal1;
                s_currentInputDelayIni += .25f;
            }

            // A new difficulty always starts again at floor 0, with the input delay at its base
            // value.
            s_currentFloor = 0;
            s_InputDelay = s_currentInputDelayIni;
            AudioEventObserver.RaiseEvent(AudioEventType.AdvanceSong);
        }

        public static double OverallScore
        {
            get
            {
                return s_overallScore;
            }
        }

        public static void AddToOverallScore(double positiveAmount)
        {
            // Zero and negative amounts are ignored, so the score never goes down here.
            if (positiveAmount > 0)
            {
                s_overallScore += positiveAmount;
            }
        }
        #endregion

        #region Level Flow
        public static void StartMainMenu()
        {
            // The menu is rebuilt first, then the StartMusic event starts the music.
            StartMainMenu_NoMusic();
            AudioEventObserver.RaiseEvent(AudioEventType.StartMusic);      
        }

        public static void StartMainMenu_NoMusic()
        {
            // The old floor is cleared before the generator resets and the new player and menu are
            // made.
            FloorEndCoroutines.DestroyPreviousFloor();
            FloorGenerator.Reset();
            Lives.LoadLives();
            PlayerFactory.Create(true);
            Object.Instantiate(UiPrefabs.Get(UiPrefabTypes.MainMenu));

            CameraController camera = Object.FindObjectOfType<CameraController>();
            camera.Reset();

            s_currentState = GameState.MainMenu;

            // Only the first call finds the active object. Later calls get null and keep the
            // cached reference.
            GameObject g = GameObject.Find("ScoreUi");
            
            if (g != null)
            {
                scoreUiObject = g;
                scoreUiObject.SetActive(false);
            }
        }

        public static void EndMainGame()
        {
            // The final score must be prepared before it is read and added to the global score.
            ScoreUpdater.PrepareFinalScore();
            SaveManager.AddToGlobalScore(ScoreUpdater.GetOverallScore());
            Object.Instantiate(UiPrefabs.Get(UiPrefabTypes.GameOver));
            AudioEventObserver.RaiseEvent(AudioEventType.JingleGameOver);
            AudioEventObserver.RaiseEvent(AudioEventType.EndMusic);

            //disable highscore text if game over... otherwise the player would be impatient cause it would only count down...
            if (!SaveManager.IsScoreAHighScore(s_overallScore))
            {
                GameObject g = GameObject.Find("TxtHighScore");
                g.SetActive(false);
            }

            // Input delay and difficulty go back to their start values, ready for the next run.
            s_InputDelay = c_InputDelayIni;
            s_currentInputDelayIni = c_InputDelayIni;
            s_currentDifficulty = Difficulty.Normal1;
        }

        public static void StartMainGame()
        {
            s_currentFloor = 0;
            s_overallScore = 0;
            s_currentState = GameState.Game_Main;
            PlayerFactory.CreateGuide();
            FloorGenerator.ReselectRoomsForFloor();
            AudioEventObserver.RaiseEvent(AudioEventType.AdvanceSong);
            // Uses the reference that StartMainMenu_NoMusic cached, so the menu must have been
            // started first.
            scoreUiObject.SetActive(true);
        }

        public static void StartTutorial()
        {
            s_currentState = GameState.Tutorial;
            // The tutorial room is placed one room width to the right of the rightmost default
            // room.
            Vector3 position = new Vector3(FloorGenerator.s_rightmostDefaultRoomPosition + FloorGenerator.c_defaultRoomWidth, 0, 0);
            FloorGenerator.SpawnTutorialRoom(position);
            AudioEventObserver.RaiseEvent(AudioEventType.PlayTutorialSong);
        }

        public static void EndTutorial()
        {
            AudioEventObserver.RaiseEvent(AudioEventType.EndMusic);
            StartMainMenu();
        }
        #endregion

        #region Gameplay Helper Methods
        public static bool IsOnFinalFloorOfDifficulty()
        {
            // Floors are counted from 0, so floor 4, the fifth floor, is the last one of a
            // difficulty.
            return Game.CurrentFloor >= 4;
        }

        public static bool IsMovingToTheRight()
        {
            // The delay in tenths is cut to a whole number, and an odd result means rightward. A
            // delay of 0.1 gives 1, so rightward, and 0.2 gives 2, so leftward.
            return ((int)(s_InputDelay * 10)) % 2 == 1;
        }

        public static InputReceiver GetInputReceiver()
        {
            return s_inputReceiver;
        }

        public static bool IsGameOver()
        {
            // The tutorial is never game over, however many lives are left.
            return Lives.NumLives <= 0 && CurrentState != GameState.Tutorial;
        }
        #endregion
    }
}
