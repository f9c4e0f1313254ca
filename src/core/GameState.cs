/*
 * Game states: main menu, tutorial, floor intro, main play, game over.
 */
namespace core
{
    public enum GameState
    {
        MainMenu = 0,
        Tutorial,
        Game_FloorIntro,
        Game_Main,
        Game_Over
    }
}
