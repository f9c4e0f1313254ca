/*
 * On scene start, loads save data and then opens the main menu with music.
 */
using UnityEngine;

namespace core
{
    public class GameStarter : MonoBehaviour
    {
        public void Start()
        {
            SaveManager.LoadSaveData();
            Game.StartMainMenu();
        }
    }
}
