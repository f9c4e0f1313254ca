using UnityEngine;
using core;

namespace ui
{
    /// <summary>
    /// Shows floor and overall scores, and on a death outside the tutorial spawns popups showing
    /// the floor score that was lost.
    /// </summary>
    public class ScoreUIController : MonoBehaviour
    {

        public GUIText scoreFloor;
        public GUIText scoreOverall;

        // Use this for initialization
        public void Start()
        {
            scoreFloor.text = FormatFloorScore(0);
            scoreOverall.text = FormatOverallScore(0);
        }

        // Update is called once per frame
        public void Update()
        {
            if (ScoreUpdater.s_didPlayerJustDie && core.Game.CurrentState != GameState.Tutorial)
            {
                // The flag is cleared here so the lost-score popup spawns once per death.
                ScoreUpdater.s_didPlayerJustDie = false;

                GameObject disappearingFloorScore = Instantiate(Resources.Load("Prefabs/Death/ScoreFloorLost")) as GameObject;

                GUIText disFloorText = disappearingFloorScore.GetComponent<GUIText>();
                // Uses the text still on screen, before this frame's refresh, so the popup shows
                // the score as it was before the death.
                disFloorText.text = "-" + scoreFloor.text;

                Instantiate(Resources.Load("Prefabs/Death/LifeLost"));
            }

            scoreFloor.text = FormatFloorScore(ScoreUpdater.GetFloorScore());
            scoreOverall.text = FormatOverallScore(ScoreUpdater.GetOverallScore());
        }

        // Appends some 0's in font of the floor score
        private string FormatFloorScore(double score)
        {
            // The cast drops any fraction and pads to six digits, so 42.9 shows as 000042.
            return ((int)score).ToString("000000");
        }

        // Appends some 0's in front of the overall score
        private string FormatOverallScore(double score)
        {
            // Eight digits wide, so 1234 shows as 00001234.
            return ((int)score).ToString("00000000");
        }

    }
}
