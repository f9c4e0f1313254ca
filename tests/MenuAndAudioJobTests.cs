/*
 * Plays through game over and the high-score name entry in a room that keeps crashing the runner,
 * and checks what goes into the save file. It also opens the high-score table, runs the tutorial
 * with and without a crash, and lets the music cycle to count the songs and effect sources used.
 * The save and room files are edited in a copy before each run. The asserts read s[n] as the
 * screen after the n-th frames step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static tests.Sandbox;

namespace tests
{
    /// <summary>Game over and high scores, the score table, the tutorial, audio.</summary>
    public class MenuAndAudioJobTests
    {
        const string c_play = "call ui.MainMenuFunctions OnButtonPress_PlayGame Play; ";
        // The runner crashes into the wall of each room, so the tenth life goes after about 71 s.
        const string c_crashRoom = "!200_Low_Low; 100,-1.5,0_200,2,1_0,0,0,1_Normal; 20,2,0_2,6,1_0,0,0,1_Normal";

        [Fact]
        public void GameOver_SavesTheScore_TakesAHighScoreName_AndReturnsToTheMenu()
        {
            string copy = WithRoom(c_crashRoom);
            string save = Path.Combine(copy, "Assets/Rooms/save.txt.xml");
            // The table's lowest score, 5000, becomes 100, so this run's score qualifies and
            // pushes that row out.
            File.WriteAllText(save, File.ReadAllText(save).Replace("00005000", "00000100"));
            // The screens come at game over (s[1]), 100 frames later (s[2]), after the name is
            // typed and entered (s[3], s[4]) and back in the menu (s[5]).
            List<string> s = Play(c_play + "frames 3600; frames 100; set NameField averyverylongname; frames 1; "
                + "call ui.GameOverMenuFunctions OnNameEnterForHighScore NameField; frames 1; "
                + "call ui.GameOverMenuFunctions OnButtonPress_ToMenu ToMenu; frames 50", copy: copy);

            Assert.Equal("Game Over", Line(s[1], "text Title:"));
            Assert.Equal("x 0", Line(s[1], "text Lives:"));
            int overall = int.Parse(Line(s[1], "text ScoreOverall:"));
            Assert.True(overall > 100);
            Assert.True(Plays(s[1], "Sfx", "jingleGameOver"));
            Assert.Contains("volume 0.00 pitch 0.00", Line(s[2], "audio Music#0:"));
            // The long name is cut to ten characters and shown in capitals.
            Assert.Equal("AVERYVERYL", Line(s[3], "text NameField:"));
            Assert.Null(Line(s[4], "text NameField:"));
            string file = File.ReadAllText(save);
            // The globalScore attribute is parsed as a double and truncated, and must equal the
            // overall score of this run.
            Assert.Equal(overall, (int)double.Parse(file.Split("globalScore=\"")[1].Split('"')[0]));
            Assert.Contains("name=\"AVERYVERYL\" value=\"" + overall.ToString("00000000") + "\"", file);
            Assert.DoesNotContain("value=\"00000100\"", file);
            Assert.Equal("x 10", Line(s[5], "text Lives:"));
            Assert.StartsWith("Play", Line(s[5], "text Play:"));
            Assert.True(Plays(s[5], "Music", "musMenu"));

            // The save is unchanged this time, so the score does not beat the table and no prompt
            // appears.
            s = Play(c_play + "frames 3600", copy: WithRoom(c_crashRoom));
            Assert.Equal("Game Over", Line(s[1], "text Title:"));
            Assert.Null(Line(s[1], "text TxtHighScore:"));

            // A table with no rows yet takes any score.
            copy = WithRoom(c_crashRoom);
            File.WriteAllText(Path.Combine(copy, "Assets/Rooms/save.txt.xml"), "<root><save globalScore=\"0\"/><highscore/></root>");
            s = Play(c_play + "frames 3600", copy: copy);
            Assert.Equal("New high score! Your name:", Line(s[1], "text TxtHighScore:"));
        }

        [Fact]
        public void HighScoreTable_ListsTheSaveFile_AndGoesBackWithoutRestartingTheMusic()
        {
            List<string> s = Play("frames 100; call ui.MainMenuFunctions OnButtonPress_HighScores HighScores; frames 30; "
                + "call ui.HighScoreMenuFunctions OnButtonPress_ToMenu ToMenu; frames 30", consoleClean: false);

            // The names are padded to ten characters before each " | ", and the scores to eight
            // digits.
            Assert.StartsWith("ACE        | BEA        | CID", Line(s[2], "text Names:"));
            Assert.EndsWith("| JOE        |", Line(s[2], "text Names:"));
            Assert.StartsWith("00050000 | 00045000 |", Line(s[2], "text Scores:"));
            Assert.Null(Line(s[3], "text Names:"));
            Assert.StartsWith("Play", Line(s[3], "text Play:"));
            Assert.StartsWith("musMenu playing volume 1.00", Line(s[3], "audio Music#1:"));
        }

        [Fact]
        public void Tutorial_FadesPanelsInAndOut_CostsNoLife_AndEndsInTheMenu()
        {
            const string first = "text Panel: The runner runs by itself. Jump is the one control.";
            // The screens come at frames 50, 60, 710, 910, 2560 and 2710. s[2] is just after the
            // tutorial starts.
            List<string> s = Play("frames 50; call ui.MainMenuFunctions OnButtonPress_Tutorial Tutorial; frames 10; "
                + "frames 650; frames 200; frames 1650; frames 150");

            Assert.Contains("_tutorial.txt@80", Line(s[2], "rooms"));
            Assert.True(Plays(s[2], "Music", "musTutorial"));
            Assert.Equal("(alpha 0.00)", Line(s[2], first));
            // An empty result means the panel line has no alpha suffix, so it is fully shown.
            Assert.Equal("", Line(s[3], first));
            Assert.Null(Line(s[4], first));
            Assert.Contains(s[4].Split('\n'), l => l.StartsWith("text Panel: Your jump"));
            Assert.Equal("_default.txt@-40 _default.txt@0 _default.txt@40", Line(s[6], "rooms"));
            Assert.StartsWith("Play", Line(s[6], "text Play:"));
            Assert.True(Plays(s[6], "Music", "musMenu"));

            string copy = NewCopy();
            // The added wall spans x 74 to 76 and y -1 to 5 in the tutorial room, so the runner
            // crashes into it.
            File.AppendAllText(Path.Combine(copy, "Assets/Rooms/_tutorial.txt"), "75,2,0_2,6,1_0,0,0,1_Normal\n");
            s = Play("frames 50; call ui.MainMenuFunctions OnButtonPress_Tutorial Tutorial; frames 940; frames 40; frames 40", copy: copy);
            Assert.NotNull(Line(s[2], "death DeathExplode(Clone)"));
            Assert.Equal("x 10", Line(s[2], "text Lives:"));
            Assert.Null(Line(s[2], "text ScoreFloorLost(Clone):"));
            Assert.Equal("none", Line(s[3], "player"));
            // The runner comes back between x 140 and 146, a short way behind the wall.
            Assert.InRange(Position(s[4], "player")[0], 140, 146);
        }

        [Fact]
        public void Music_CrossfadesThroughTheSongs_AndEffectsTakeTurnsOverTheSources()
        {
            // The screens come at frames 1000, 3000, 5000, 7000, 9000 and 10250. After musMain5
            // the music wraps back to musMain1.
            List<string> s = Play(c_play + "frames 1000; frames 2000; frames 2000; frames 2000; frames 2000; frames 1250",
                copy: WithRoom("!200_Low_Low; 100,-1.5,0_200,2,1_0,0,0,1_Normal"));

            Assert.True(Plays(s[0], "Music", "musMenu"));
            string[] songs = { "musMain1", "musMain2", "musMain3", "musMain4", "musMain5", "musMain1" };
            for (int i = 0; i < songs.Length; i++)
            {
                // In each screen one music source plays the expected song at full volume while
                // another sits at 0.
                Assert.Contains(s[i + 1].Split('\n'), l => l.StartsWith("audio Music#") && l.Contains(songs[i] + " playing volume 1.00"));
                Assert.Contains(s[i + 1].Split('\n'), l => l.StartsWith("audio Music#") && l.Contains("volume 0.00"));
            }
            // The names of Sfx sources that ever held a sound are collected across all screens.
            // Four distinct names are expected.
            string[] used = s.SelectMany(x => x.Split('\n')).Where(l => l.StartsWith("audio Sfx#") && !l.Contains(": none"))
                .Select(l => l.Split(':')[0]).Distinct().ToArray();
            Assert.Equal(4, used.Length);
        }
    }
}
