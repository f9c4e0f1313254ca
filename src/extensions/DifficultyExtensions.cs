/*
 * Moves a Difficulty one level up or down across three tiers of three levels, clamped at Easy1 and
 * Hard3, and gives each level a display label.
 */
using floor;
using core;

namespace extensions
{
	public static class DifficultyExtensions
	{
        public static Difficulty Incremented(this Difficulty difficulty)
        {
            if (difficulty < Difficulty.Hard3)
            {
                // Leaving Easy3 or Normal3 adds 2 to the underlying value rather than 1, skipping
                // one value between tiers.
                if (difficulty == Difficulty.Easy3 || difficulty == Difficulty.Normal3)
                {
                    return difficulty + 2;
                }
                return difficulty + 1;
            }
            return difficulty;
        }
        
        public static Difficulty Decremented(this Difficulty difficulty)
        {
            if (difficulty > Difficulty.Easy1)
			{
                // Mirrors the step up: entering the lower tier from Normal1 or Hard1 subtracts 2.
                if (difficulty == Difficulty.Normal1 || difficulty == Difficulty.Hard1)
                {
                    return difficulty - 2;
                }
                return difficulty - 1;
			}
            return difficulty;
        }
        
        public static string ToReadableString(this Difficulty difficulty)
        {
            switch (difficulty)
            {
                case Difficulty.Easy1:
                    return "Easy 1";
                case Difficulty.Easy2:
                    return "Easy 2";
                case Difficulty.Easy3:
                    return "Easy 3";
                // Normal levels are labelled Standard and Hard levels Tough.
                case Difficulty.Normal1:
                    return "Standard 1";
                case Difficulty.Normal2:
                    return "Standard 2";
                case Difficulty.Normal3:
                    return "Standard 3";
                case Difficulty.Hard1:
                    return "Tough 1";
                case Difficulty.Hard2:
                    return "Tough 2";
                case Difficulty.Hard3:
                    return "Tough 3";
                // Any value without a case shows as a dash.
                default:
                    return "-";
            }
        }
	}
}
