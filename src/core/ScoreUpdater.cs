/*
 * Tracks the registered player's floor score, keeps the highest value seen on the current floor,
 * and sets a died flag when that player unregisters with points outside the tutorial. The floor
 * high only rises when GetFloorScore is polled; PrepareFinalScore adds it to Game's overall score.
 */
using System;
using UnityEngine;
using player;

namespace core
{
    public static class ScoreUpdater
    {
        public const float c_scoreVisualDelta = 389;
        public static bool s_didPlayerJustDie = false;
        
        private static PlayerFloorScore s_playerFloorScore = null;
        private static double s_floorHighScore = 0;
        
        public static void RegisterPlayerFloorScore(PlayerFloorScore playerFloorScore)
        {
            s_playerFloorScore = playerFloorScore;
        }
        
        /// <summary>
        /// The registered reference is kept after this call.
        /// </summary>
        public static void UnregisterPlayerFloorScore(PlayerFloorScore playerFloorScore)
        {
            if (s_playerFloorScore == playerFloorScore && playerFloorScore.floorScore > 0 && Game.CurrentState != GameState.Tutorial)
            {
                s_didPlayerJustDie = true;
            }
        }
        
        public static double GetFloorScore()
        {
            double currentScore = s_playerFloorScore == null || s_playerFloorScore.Equals(null) ?
                        0 :
                        s_playerFloorScore.floorScore;
            
            // Running maximum of polled values; polls of 120, 300 and 0 leave 300 here.
            s_floorHighScore = Math.Max(s_floorHighScore, currentScore);
            
            return currentScore;
        }
        
        public static void ResetFloorHighScore()
        {
            s_floorHighScore = 0;
        }
        
        public static double GetOverallScore()
        {
            return core.Game.OverallScore;
        }
        
        public static void PrepareFinalScore()
        {
            core.Game.AddToOverallScore(s_floorHighScore);
        }
    }
}
