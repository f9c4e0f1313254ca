/*
 * Names each audio clip: music tracks, then sound effects, then jingles, ending with None.
 */
namespace sound
{
    public enum AudioFile
    {
        Music_Menu = 0,
        Music_1,
        Music_2,
        Music_3,
        Music_4,
        Music_5,
        Music_Tutorial,
        Sfx_Crash,
        Sfx_Jump,
        Sfx_Zip,
        Sfx_Water,
        Sfx_WallSlide,
        Sfx_Fall,
        Sfx_Sink,
        Sfx_Star,
        Sfx_Score,
        Jingle_FloorEnd,
        Jingle_Generator,
        Jingle_GameOver,
        None
    }
}
