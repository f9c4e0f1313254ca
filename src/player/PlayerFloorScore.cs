using System;
using core;
using UnityEngine;
using floor;

namespace player
{
    public class PlayerFloorScore : MonoBehaviour
    {
        public const float c_BaseScorePerPosition = 25.9f;
        const int c_ScorePerStar = 1500;

        Transform _playerPosition;
        public double floorScore;
        int _numStarsCollected;

        public static int ScorePerStar
        {
            // Star worth grows with the input delay, e.g. a 0.5s delay gives 1500 * 2 = 3000.
            get { return (int) (c_ScorePerStar * GetStarScoreMultiplierForDelay()); }
        }

        public void IncrementStarsCollected()
        {
            _numStarsCollected++;
        }

        // as part of the user study, the palyer's application will be periodically restarted,
        // and the delay setting might rest back to default.
        // so we should stay backward compatible with game design in the 0411,
        // and do not introduce any more initialization effort.
        static float GetStarScoreMultiplierForDelay()
        {
            // A 0.1s delay gives a multiplier of 1; shorter delays give less than 1.
            float value = Game.s_InputDelay - Game.c_InputDelayIni;
            value *= 2.5f; // where the number 2.5 is subjective and confirmed in playtesting
            return 1 + value;
        }

        static float GetScorePerPosition()
        {
            // Below Normal1 it pays 0.8, from Hard1 up it pays 1.2, and 1 in between.
            float multiplier = Game.CurrentDifficulty < Difficulty.Normal1 ? 0.8f :
                (Game.CurrentDifficulty >= Difficulty.Hard1 ? 1.2f : 1);

            return multiplier * c_BaseScorePerPosition;
        }

        public void Start()
        {
            _playerPosition = gameObject.GetComponent<Transform>();
            ScoreUpdater.RegisterPlayerFloorScore(this);
        }

        public void Update()
        {
            float deltaPosition =
                _playerPosition.position.x - FloorGenerator.GetDefaultRoomsEndPosX();

            // Distance counts only past the end of the default rooms, so the score never goes
            // below the stars' worth.
            floorScore = Math.Max(0, deltaPosition) * GetScorePerPosition()
                + _numStarsCollected * ScorePerStar;
        }

        public void OnDestroy()
        {
            ScoreUpdater.UnregisterPlayerFloorScore(this);
        }
    }
}
