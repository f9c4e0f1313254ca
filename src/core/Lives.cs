/*
 * Holds the player's life count as a static counter, with no upper or lower limit.
 */
using floor;

namespace core
{
    public static class Lives
    {
        private static int numLives;

        public static int NumLives
        {
            get
            {
                return numLives;
            }
        }

        public static void IncrementLives()
        {
            numLives++;
        }

        public static void DecrementLives()
        {
            // Can go below zero; Game.IsGameOver treats any count of 0 or less as game over.
            numLives--;
        }

        public static void LoadLives()
        {
            numLives = GetMaxLivesBasedOnGlobalScore();
        }

        private static int GetMaxLivesBasedOnGlobalScore()
        {
            // Always returns 10, whatever the global score is.
            return 10;
        }
    }
}
