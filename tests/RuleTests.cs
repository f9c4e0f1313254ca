/*
 * Calls the game's scripts directly to check the rules the job tests depend on: difficulty steps
 * and clamping, how a floor wraps to the next difficulty, room text parsing, writing rooms under a
 * comma-decimal culture, and high-score and global-score saving. Game keeps its difficulty, floor
 * and delay in static members, and the file tests change the process's current directory, so the
 * order inside each test matters.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using core;
using extensions;
using floor;
using Xunit;

namespace tests
{
    /// <summary>The rules the jobs rest on, through the scripts themselves.</summary>
    public class RuleTests
    {
        [Fact]
        public void DifficultySteps_SkipBetweenTiers_AndStopAtTheEnds()
        {
            Assert.Equal(Difficulty.Easy2, Difficulty.Easy1.Incremented());
            Assert.Equal(Difficulty.Normal1, Difficulty.Easy3.Incremented());
            Assert.Equal(Difficulty.Hard1, Difficulty.Normal3.Incremented());
            Assert.Equal(Difficulty.Hard3, Difficulty.Hard3.Incremented());
            Assert.Equal(Difficulty.Normal3, Difficulty.Hard1.Decremented());
            Assert.Equal(Difficulty.Easy3, Difficulty.Normal1.Decremented());
            Assert.Equal(Difficulty.Easy1, Difficulty.Easy1.Decremented());
            // A value cast from the character 'd' reads as "-".
            Assert.Equal("-", ((Difficulty)'d').ToReadableString());
        }

        [Fact]
        public void ChosenDifficulty_IsClampedToATiersFirstStep_AndTheTopTierWrapsWithMoreDelay()
        {
            // The setter keeps only the tier, so any step is stored as that tier's first step.
            Game.CurrentDifficulty = Difficulty.Easy3;
            Assert.Equal(Difficulty.Easy1, Game.CurrentDifficulty);
            Game.CurrentDifficulty = Difficulty.Normal2;
            Assert.Equal(Difficulty.Normal1, Game.CurrentDifficulty);
            Game.CurrentDifficulty = Difficulty.Hard3;
            Assert.Equal(Difficulty.Hard1, Game.CurrentDifficulty);

            // From Hard1, two increments reach Hard3 and a floor is added. The next increment
            // wraps to Normal1, resets the floor to 0 and raises the input delay 0.25 above its
            // initial value.
            Game.IncrementDifficulty();
            Game.IncrementDifficulty();
            Assert.Equal(Difficulty.Hard3, Game.CurrentDifficulty);
            Game.IncrementFloor();
            Assert.Equal(1, Game.CurrentFloor);
            Game.IncrementDifficulty();
            Assert.Equal(Difficulty.Normal1, Game.CurrentDifficulty);
            Assert.Equal(0, Game.CurrentFloor);
            Assert.Equal(Game.c_InputDelayIni + .25f, Game.s_InputDelay, 4);
        }

        [Fact]
        public void RoomText_HeaderAppliesToLaterLines_CommentsAndBlanksAreSkipped()
        {
            var lines = new List<string>
            {
                "# a comment",
                "1,2,0_1,1,1_0,0,0,1_Normal",
                "",
                "!45_MedLow_3",
                "20.5,-1.5,0_40,2,1_0,0,0.5,0.5_Water",
            };
            // Only the two block lines become members; the comment and the blank line are dropped.
            List<RoomMemberInfo> room = RoomIO.ConvertTextToRoomInfo(lines, "/some/dir/ae_room.txt");

            Assert.Equal(2, room.Count);
            // The block before any header gets width 0. The header applies only to the lines after
            // it.
            Assert.Equal(0, room[0].roomWidth);
            Assert.Equal(45, room[1].roomWidth);
            Assert.Equal(RoomTransitionHeight.MedLow, room[1].entrance);
            // The entrance is given by name and the exit by number; 3 reads as Low | MedLow.
            Assert.Equal(RoomTransitionHeight.Low | RoomTransitionHeight.MedLow, room[1].exit);
            Assert.Equal(block.BlockTypes.Water, room[1].type);
            Assert.Equal(20.5f, room[1].position.x);
            Assert.Equal(0.5f, room[1].rotation.w);
            Assert.Equal("ae_room.txt", room[1].roomName);
            // An unknown block type such as Lava fails with an ArgumentException or a subclass of
            // it.
            Assert.ThrowsAny<System.ArgumentException>(() =>
                RoomIO.ConvertTextToRoomInfo(new List<string> { "0,0,0_1,1,1_0,0,0,1_Lava" }, "x.txt"));
        }

        [Fact]
        public void RoomFiles_KeepTheirFractions_WhereTheDecimalSeparatorIsAComma()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the decimal separator is a comma, so 19.5 would print as "19,5" if the
            // current culture were used.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // RoomIO uses relative paths, so the current directory is set to a fresh copy.
                Directory.SetCurrentDirectory(Sandbox.NewCopy());
                var water = new UnityEngine.GameObject("Water") { tag = "Water" };
                water.transform.position = new UnityEngine.Vector3(19.5f, -1, 0);
                water.transform.localScale = new UnityEngine.Vector3(40, 1.5f, 1);
                // Saving "comma" for Easy1 gives the file a_comma.txt, which GetRoomInfo reads
                // back.
                RoomIO.OutputRoomToFile(new List<UnityEngine.GameObject> { water }, "comma", new[] { Difficulty.Easy1 }, "!40_1_1");

                RoomMemberInfo member = RoomIO.GetRoomInfo("a_comma.txt").Single();
                Assert.Equal(19.5f, member.position.x);
                Assert.Equal(1.5f, member.scale.y);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void HighScores_InsertBelowTies_KeepTen_AndAreWrittenPadded()
        {
            string copy = Sandbox.NewCopy();
            Directory.SetCurrentDirectory(copy);
            SaveManager.LoadSaveData();

            // The loaded table's lowest score is 5000. A tie with the lowest does not qualify, but
            // 5001 does.
            Assert.False(SaveManager.IsScoreAHighScore(5000));
            Assert.True(SaveManager.IsScoreAHighScore(5001));
            SaveManager.RegisterHighScore("Tie", 40000);
            SaveManager.RegisterHighScore("averyverylongname", 99999.9);

            string[] names = SaveManager.HighScores.Select(h => h.Name.Trim()).ToArray();
            // Tie at 40000 goes after CID and before DOT. The 99999.9 score goes first, with its
            // name cut to ten characters but not capitalised.
            Assert.Equal(new[] { "averyveryl", "ACE", "BEA", "CID", "Tie", "DOT" },
                         names.Take(6).ToArray());
            // The table stays at ten rows, so JOE, the last row, drops out.
            Assert.Equal(10, names.Length);
            Assert.DoesNotContain("JOE", names);

            string file = File.ReadAllText(Path.Combine(copy, "Assets/Rooms/save.txt.xml"));
            Assert.Contains("name=\"Tie       \" value=\"00040000\"", file);
            // Names are padded to ten characters, and scores are written as eight digits with the
            // fraction dropped.
            Assert.Contains("name=\"averyveryl\" value=\"00099999\"", file);
            Assert.True(SaveManager.AddToGlobalScore(120));
            // A negative amount returns false and leaves the global score at 120.
            Assert.False(SaveManager.AddToGlobalScore(-1));
            Assert.Contains("globalScore=\"120\"", File.ReadAllText(Path.Combine(copy, "Assets/Rooms/save.txt.xml")));
        }
    }
}
