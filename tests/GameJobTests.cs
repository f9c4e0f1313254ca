/*
 * Drives the game from launch through the main menu: music fade-in, camera and background layers,
 * the difficulty slider, the Play fade, the delayed jump against the guide, and the order of the
 * floor's rooms. Each test scripts frames, calls and slider values, then checks the text screens
 * that come back. The asserts read s[n] as the screen after the n-th frames or show step, with
 * s[0] taken before any of them.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static tests.Sandbox;

namespace tests
{
    /// <summary>One test a job, each driving the example as a user would.</summary>
    public class GameJobTests
    {
        [Fact]
        public void Start_ShowsTheMenu_FadesInTheMusic_AndRunsOnDefaultRoomsAheadOfTheCamera()
        {
            // s[0] comes before any frames, so it holds the music at its starting volume of 0.01.
            List<string> s = Play("frames 300");

            Assert.Equal("x 10", Line(s[1], "text Lives:"));
            Assert.Equal("Play", Line(s[1], "text Play:"));
            Assert.StartsWith("musMenu playing volume 0.01", Line(s[0], "audio Music#1:"));
            Assert.StartsWith("musMenu playing volume 1.00", Line(s[1], "audio Music#1:"));
            Assert.Contains("_default.txt@80", Line(s[1], "rooms"));
            float[] player = Position(s[1], "player"), camera = Position(s[1], "camera");
            // The camera stays 10 units ahead of the runner, within 0.5.
            Assert.Equal(player[0] + 10, camera[0], 0.5);
            float[] layers = Line(s[1], "backgrounds").Split("layers at ")[1].Split(' ').Select(float.Parse).ToArray();
            // The two layers move at about 0.6 and 0.8 of the camera's travel from x 10. With the
            // camera at x 110, the first layer must be in 55–65 and the second in 75–85.
            Assert.InRange(layers[0], 0.55 * (camera[0] - 10), 0.65 * (camera[0] - 10));
            Assert.InRange(layers[1], 0.75 * (camera[0] - 10), 0.85 * (camera[0] - 10));
        }

        [Fact]
        public void DifficultySlider_PicksTheTier_AndTheHandleSprite()
        {
            const string slide = "call ui.MainMenuFunctions OnSliderChange_Difficulty Difficulty; show";
            // Each show step adds a screen, so s[2], s[3] and s[4] hold the sprite after the
            // values 0.9, 0.5 and 0.2, and s[5] comes 40 frames into play.
            List<string> s = Play("frames 50; set Difficulty 0.9; " + slide + "; set Difficulty 0.5; " + slide
                + "; set Difficulty 0.2; " + slide + "; call ui.MainMenuFunctions OnButtonPress_PlayGame Play; frames 40");

            Assert.Equal("none", Line(s[1], "image Handle:"));
            Assert.Equal("2_hard", Line(s[2], "image Handle:"));
            Assert.Equal("1_normal", Line(s[3], "image Handle:"));
            Assert.Equal("0_easy", Line(s[4], "image Handle:"));
            Assert.StartsWith("Easy 1 | Floor 1", Line(s[5], "text FloorInfo:"));
        }

        [Fact]
        public void Play_FadesTheMenuOut_ShowsScoresAndTheGuide_AndAdvancesTheMusic()
        {
            // s[2] is 10 frames after Play, halfway through the menu fade, and s[4] comes 440
            // frames in, when the floor info and the guide are gone.
            List<string> s = Play("frames 60; call ui.MainMenuFunctions OnButtonPress_PlayGame Play; frames 10; frames 30; frames 400");

            Assert.Null(Line(s[1], "text ScoreFloor:"));
            Assert.Contains("(alpha 0.50)", Line(s[2], "text Play:"));
            Assert.Null(Line(s[3], "text Play:"));
            Assert.Equal("000000", Line(s[3], "text ScoreFloor:"));
            Assert.Equal("00000000", Line(s[3], "text ScoreOverall:"));
            Assert.StartsWith("musMain1 playing", Line(s[3], "audio Music#0:"));
            Assert.StartsWith("Standard 1 | Floor 1", Line(s[3], "text FloorInfo:"));
            Assert.StartsWith("Delay: 0.1 sec", Line(s[3], "text Delay:"));
            Assert.Null(Line(s[4], "text FloorInfo:"));
            Assert.Null(Line(s[4], "guide"));
        }

        [Fact]
        public void Jump_ReachesTheRunnerAfterTheDelay_WhileTheGuideLiftsAtOnce()
        {
            // s[1] comes 40 frames into play, and s[2]–s[9] are single frames while Jump is held.
            List<string> s = Play("call ui.MainMenuFunctions OnButtonPress_PlayGame Play; frames 40; hold Jump; "
                + string.Join("; ", Enumerable.Repeat("frames 1", 8)));

            float[] guideBefore = Position(s[1], "guide");
            Assert.Equal(0, Position(s[3], "player")[1]);
            Assert.True(Position(s[3], "guide")[1] > 0);
            Assert.Equal(0, Position(s[7], "player")[1]);
            // The runner is still on the ground at s[7] and has left it by s[9], while the guide
            // rose by s[3].
            Assert.True(Position(s[9], "player")[1] > 0);
            // The guide runs through the runner's box: they never meet.
            Assert.Equal(0.8, Position(s[9], "guide")[0] - Position(s[9], "player")[0], 2);
            Assert.True(guideBefore[0] > Position(s[1], "player")[0]);
        }

        [Fact]
        public void Rooms_OfTheFloorSpawnAheadInTurn_AndScoreCountsPastTheDefaultRooms()
        {
            List<string> s = Play("call ui.MainMenuFunctions OnButtonPress_PlayGame Play; frames 400; frames 1100");

            Assert.Equal("000000", Line(s[1], "text ScoreFloor:"));
            Assert.True(int.Parse(Line(s[2], "text ScoreFloor:")) > 0);
            Assert.Equal("x 10", Line(s[2], "text Lives:"));
            // The first three rooms are the defaults. The rest start at x 80 and each one follows
            // the width of the room before it.
            string[] rooms = Line(s[2], "rooms").Split(' ').Skip(3).ToArray();
            Assert.True(rooms.Length >= 4);
            int x = 80;
            foreach (string room in rooms)
            {
                Assert.Matches("^[a-k]*e[a-k]*_", room);
                Assert.Equal(x, int.Parse(room.Split('@')[1]));
                // A room with "fans" in its name takes 50 units and any other takes 40, so a fans
                // room at 120 puts the next one at 170.
                x += room.Contains("fans") ? 50 : 40;
            }
        }
    }
}
