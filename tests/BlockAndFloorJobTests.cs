/*
 * Drives the game from its main menu into rooms built for each run, and checks what each block
 * type does to the runner, what each kind of death costs, how a floor end rolls the score over,
 * and the fifth-floor end generator. PlayIn puts the Play button press before the given commands.
 * It also plays on a copy whose room is the 200-wide floor plus the blocks given. The asserts read
 * s[n] as the screen after the n-th frames step, with s[0] taken before any of them.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static tests.Sandbox;

namespace tests
{
    /// <summary>Blocks, death, floor end and the end generator, each in rooms made for the run: one 200 wide, so one room a floor with its star.</summary>
    public class BlockAndFloorJobTests
    {
        /// <summary>
        /// Room text is a "!width_entrance_exit" header followed by blocks written as
        /// position_scale_rotation_type, with the rotation as a quaternion; this Normal block is
        /// centred at x 100 and is 200 wide, so it covers x 0 to 200 with its top at y -0.5.
        /// </summary>
        const string c_floor = "!200_Low_Low; 100,-1.5,0_200,2,1_0,0,0,1_Normal; ";
        const string c_play = "call ui.MainMenuFunctions OnButtonPress_PlayGame Play; ";

        /// <summary>
        /// The extra blocks go after the floor in the same text form, joined by "; ", and every run
        /// opens with the Play call, so a game starts at once.
        /// </summary>
        static List<string> PlayIn(string blocks, string commands)
        {
            return Play(c_play + commands, copy: WithRoom(c_floor + blocks));
        }

        /// <summary>
        /// The velocity pair is the text after the second '(' in the player line. For "... velocity
        /// (7.96, -0.80)" that is "7.96, -0.80)", whose second comma field " -0.80)" loses its ')'
        /// and parses to -0.8.
        /// </summary>
        static float VelocityY(string screen)
        {
            return float.Parse(Line(screen, "player").Split('(')[2].Split(',')[1].TrimEnd(')'));
        }

        [Fact]
        public void Blocks_ActOnTheRunner()
        {
            // A wall met in the air holds the runner sliding slowly; a jump turns it around.
            List<string> s = PlayIn("20,6,0_2,8,1_0,0,0,1_WallJumpable",
                "frames 580; hold Jump; frames 10; release Jump; frames 75; frames 10; hold Jump; frames 12");
            Assert.Contains("velocity (0.00, -", Line(s[3], "player"));
            // Between s[3] and s[4], which are 10 frames apart, the slide loses 0.196 of vertical
            // speed, checked to two decimals.
            Assert.Equal(-0.196, VelocityY(s[4]) - VelocityY(s[3]), 2);
            Assert.Equal("State 4 enabled", Line(s[4], "animator"));
            Assert.Contains("velocity (-8.00, ", Line(s[5], "player"));

            // Water slows the runner to a stop, and it sinks.
            s = Play(c_play + "frames 570; frames 10; frames 30; frames 40",
                copy: WithRoom("!200_Low_Low; 5,-1.5,0_10,2,1_0,0,0,1_Normal; 20,-1.5,0_20,2,1_Water; 120,-1.5,0_160,2,1_0,0,0,1_Normal"
                    .Replace("1_Water", "1_0,0,0,1_Water")));
            Assert.Contains("velocity (4.", Line(s[1], "player"));
            Assert.Contains("velocity (1.", Line(s[2], "player"));
            // The water particles sit lower in s[4] than in s[3], which is what shows the sinking.
            Assert.True(Position(s[3], "death DeathWaterParticles(Clone)")[1] > Position(s[4], "death DeathWaterParticles(Clone)")[1]);

            // A held zip line carries the runner along its piece.
            s = PlayIn("30,2,0_0.2,20.1,1_0,0,0.671,0.7415_ZipLinePiece", "frames 560; hold Jump; frames 170");
            Assert.EndsWith("velocity (7.96, -0.80)", Line(s[2], "player"));
            Assert.Equal("State 6 enabled", Line(s[2], "animator"));

            // Fans lift the runner: it falls at a quarter of gravity.
            s = PlayIn("40,5,0_40,10,1_0,0,0,1_FansRegion", "frames 600; hold Jump; frames 30; frames 10");
            // The vertical speed falls by 0.49 over the 10 frames from s[2] to s[3].
            Assert.Equal(-0.49, VelocityY(s[3]) - VelocityY(s[2]), 2);

            // A magnetic field turns gravity off and bounces the runner off its ceiling.
            s = PlayIn("35,7,0_30,14,1_0,0,0,1_MagneticFieldRegion; 35,15,0_30,2,1_0,0,0,1_Normal",
                "frames 560; hold Jump; frames 20; release Jump; frames 50; frames 10; frames 30");
            // Equal vertical speeds 10 frames apart mean no gravity inside the field; the ratio
            // near -1 afterwards shows the speed reversed at the ceiling block, which spans y 14
            // to 16.
            Assert.Equal(VelocityY(s[3]), VelocityY(s[4]));
            Assert.InRange(-VelocityY(s[5]) / VelocityY(s[4]), 0.9, 1.1);

            // A star pays PlayerFloorScore.ScorePerStar with its popup, and comes back after 5 s.
            s = PlayIn("20,0,0_1,1,1_0,0,0,1_StarSpawner", "frames 580; frames 20; frames 40; frames 220; frames 40");
            Assert.Equal("(100.00, 0.00, 0.00)", Line(s[2], "stars"));
            // The window of 1500 to 1700 allows for the distance score earned in the 40 frames
            // around the pickup.
            Assert.InRange(int.Parse(Line(s[3], "text ScoreFloor:")) - int.Parse(Line(s[2], "text ScoreFloor:")), 1500, 1700);
            Assert.Equal("+1500", Line(s[3], "text ScoreStar(Clone):"));
            Assert.Null(Line(s[4], "stars"));
            Assert.Equal("(100.00, 0.00, 0.00)", Line(s[5], "stars"));

            // A stop-camera region halts the camera and plays the ending state.
            s = PlayIn("20,5,0_2,10,1_0,0,0,1_StopCameraRegion", "frames 620; frames 20");
            // The camera's x stays fixed between the two screens while the player's x keeps
            // growing.
            Assert.Equal(Position(s[1], "camera")[0], Position(s[2], "camera")[0]);
            Assert.True(Position(s[2], "player")[0] > Position(s[1], "player")[0]);
            Assert.Equal("State 7 enabled", Line(s[2], "animator"));
        }

        [Fact]
        public void Death_ByCrashSinkOrFall_CostsALife_AndTheRunnerComesBack()
        {
            // The wall spans x 19 to 21 and y -1 to 5, so the runner crashes into it on the
            // ground. The screens come at frames 621, 671, 691 and 801.
            List<string> s = PlayIn("20,2,0_2,6,1_0,0,0,1_Normal", "frames 621; frames 50; frames 20; frames 110");
            Assert.Equal("x 9", Line(s[1], "text Lives:"));
            Assert.Matches("^-000[1-9]", Line(s[1], "text ScoreFloorLost(Clone):"));
            Assert.Equal("-1", Line(s[1], "text LifeLost(Clone):"));
            Assert.NotNull(Line(s[1], "death DeathExplode(Clone)"));
            Assert.True(Plays(s[1], "Sfx", "sfxCrash"));
            // The music pitch drops below 0.6 while the runner is gone and is back at 1.00 by
            // s[4].
            Assert.True(float.Parse(Line(s[2], "audio Music#0:").Split("pitch ")[1]) < 0.6);
            Assert.Equal("none", Line(s[2], "player"));
            Assert.True(Position(s[3], "player")[0] < 70);
            // The runner comes back more than 11 units behind the camera. By s[4] the camera has
            // returned to its usual lead of 10.
            Assert.True(Position(s[3], "camera")[0] > Position(s[3], "player")[0] + 11);
            Assert.EndsWith("pitch 1.00", Line(s[4], "audio Music#0:"));
            Assert.Equal(Position(s[4], "player")[0] + 10, Position(s[4], "camera")[0], 1);

            // The floor ends at x 10 and the water covers 10 to 30 with nothing after it, so the
            // runner ends in the water.
            s = Play(c_play + "frames 600", copy: WithRoom("!200_Low_Low; 5,-1.5,0_10,2,1_0,0,0,1_Normal; 20,-1.5,0_20,2,1_0,0,0,1_Water"));
            Assert.NotNull(Line(s[1], "death DeathWaterParticles(Clone)"));
            Assert.True(Plays(s[1], "Sfx", "sfxSink"));
            Assert.Equal("x 9", Line(s[1], "text Lives:"));

            // With only the floor from x 0 to 10, the runner runs off its end and falls.
            s = Play(c_play + "frames 680", copy: WithRoom("!200_Low_Low; 5,-1.5,0_10,2,1_0,0,0,1_Normal"));
            Assert.NotNull(Line(s[1], "death DeathParticles(Clone)"));
            Assert.True(Plays(s[1], "Sfx", "sfxFall"));
            Assert.Equal("x 9", Line(s[1], "text Lives:"));
        }

        static int Score(string screen, string which)
        {
            return int.Parse(Line(screen, "text Score" + which + ":"));
        }

        [Fact]
        public void FloorEnd_RollsTheScoreOver_AndBuildsTheNextFloorWithMoreDelay()
        {
            // The screens come at frames 1880, 1920, 1921, 1941 and 1991. The floor ends before
            // s[1], where the player is gone.
            List<string> s = PlayIn("", "frames 1880; frames 40; frames 1; frames 20; frames 50");

            Assert.Equal("none", Line(s[1], "player"));
            Assert.True(Plays(s[1], "Sfx", "jingleFloorEnd"));
            int total = Score(s[1], "Floor");
            Assert.True(Score(s[2], "Overall") > 0 && Score(s[2], "Floor") > 0);
            // While the score rolls over, the floor score moves into the overall score, and their
            // sum stays at the floor score held at s[1].
            Assert.Equal(total, Score(s[2], "Overall") + Score(s[2], "Floor"));
            // A single frame moves exactly 389 points across.
            Assert.Equal(389, Score(s[3], "Overall") - Score(s[2], "Overall"));
            Assert.Equal("-0.00", Line(s[4], "light"));
            Assert.Equal(total, Score(s[5], "Overall"));
            Assert.Equal("1.00", Line(s[5], "light"));
            Assert.Equal(30, Position(s[5], "camera")[2]);
            // The next floor starts again on the three default rooms at x -40, 0 and 40.
            Assert.Equal("_default.txt@-40 _default.txt@0 _default.txt@40", Line(s[5], "rooms"));
            Assert.StartsWith("Standard 1 | Floor 2", Line(s[5], "text FloorInfo:"));
            Assert.StartsWith("Delay: 0.2 sec", Line(s[5], "text Delay:"));
            Assert.StartsWith("musMain2 playing", Line(s[5], "audio Music#1:"));
        }

        [Fact]
        public void EndGenerator_OnTheFifthFloor_PaysABonus_AndStartsTheNextDifficulty()
        {
            // 9820 frames run the whole of the first difficulty step up to the end generator. The
            // later screens come at 9850, 9870, 9950 and 9990.
            List<string> s = PlayIn("", "frames 9820; frames 30; frames 20; frames 80; frames 40");

            Assert.EndsWith("velocity (0.00, 0.00)", Line(s[1], "player"));
            Assert.True(Plays(s[1], "Sfx", "jingleGenerator"));
            // The floor's one room starts at x 80 and is 200 wide, so the generator room is placed
            // at 80 + 200 = 280.
            Assert.Contains("_endGenerator.txt@280", Line(s[1], "rooms"));
            Assert.Equal("+5000", Line(s[2], "text ScoreStar(Clone):"));
            // The runner is stopped, so the floor score grows by the 5000 bonus only.
            Assert.Equal(5000, Score(s[3], "Floor") - Score(s[1], "Floor"));
            Assert.Equal(Score(s[1], "Overall") + Score(s[3], "Floor"), Score(s[4], "Overall"));
            Assert.Equal("-0.00", Line(s[4], "light"));
            Assert.StartsWith("Standard 2 | Floor 1", Line(s[5], "text FloorInfo:"));
            Assert.StartsWith("Delay: 0.1 sec", Line(s[5], "text Delay:"));
            // The new difficulty starts with the runner back near x 0 and the guide shown again.
            Assert.True(Position(s[5], "player")[0] < 10);
            Assert.NotNull(Line(s[5], "guide"));
        }
    }
}
