/*
 * Maps UI prefab kinds to prefabs loaded from Resources: the static constructor loads them once
 * into a list on first use, and Get indexes that list by the enum's integer value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ui
{
    public enum UiPrefabTypes
    {
        MainMenu = 0,
        GameOver = 1,
        HighScore = 2,
        Tutorial_1 = 3,
        Tutorial_2 = 4,
        Tutorial_3 = 5,
        Tutorial_4 = 6,
        Tutorial_5 = 7,
        Tutorial_6 = 8,
        Tutorial_7 = 9,
    }

    public static class UiPrefabs
    {
        static List<GameObject> s_uiPrefabs;

        /// <summary>
        /// The Add order must match the UiPrefabTypes values, e.g. HighScore = 2 is the third Add;
        /// reordering either side returns the wrong prefab.
        /// </summary>
        static UiPrefabs()
        {
            s_uiPrefabs = new List<GameObject>();
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/MainMenu")) as GameObject); // 0 - Main
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/GameOverMenu")) as GameObject); // 1 - GameOver
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/HighScoreMenu")) as GameObject); // 2 - HiScores
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/Tutorial_1")) as GameObject); // 3 - Text
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/Tutorial_2")) as GameObject); // 4 - Text
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/Tutorial_3")) as GameObject); // 5 - Text
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/Tutorial_4")) as GameObject); // 6 - Text
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/Tutorial_5")) as GameObject); // 7 - Text
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/Tutorial_6")) as GameObject); // 8 - Text
            s_uiPrefabs.Add((Resources.Load("Prefabs/Ui/Tutorial_7")) as GameObject); // 9 - Text
        }

        public static GameObject Get(UiPrefabTypes type)
        {
            // A value outside 0 to 9 throws ArgumentOutOfRangeException, and a prefab that failed
            // to load comes back as null.
            return s_uiPrefabs[(int)type];
        }
    }
}
