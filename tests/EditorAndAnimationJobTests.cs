/*
 * Drives the room editor with keys and mouse clicks to place, join, remove and undo blocks, set
 * the room's properties and save a room, then plays the game on the same copy to show that the
 * saved room gets picked. It also calls AnimatorState's event methods between jumps to check when
 * the animator freezes, when it resumes, and which state it ends in. The asserts read s[n] as the
 * screen after the n-th frames step.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static tests.Sandbox;

namespace tests
{
    /// <summary>The room editor, and AnimatorState's animation events.</summary>
    public class EditorAndAnimationJobTests
    {
        // The editor camera starts at x 10: a world cell (x, y) is under the mouse at (20x + 210, 20y + 310).
        static string Click(int button, int x, int y)
        {
            // For example, Click(0, 5, 2) moves the mouse to 310 350 and holds the button for a
            // frame, then releases it and waits one more frame, so each click adds two screens.
            return $"mouse {20 * x + 210} {20 * y + 310}; button {button} down; frames 1; button {button} up; frames 1; ";
        }

        [Fact]
        public void RoomEditor_BuildsARoom_ThatTheGamePicks()
        {
            // The room the editor saves is written into this copy, which the later Play reuses.
            string copy = NewCopy();
            // The drag runs from pixel 210 290 to 990 290, which is cell (0, -1) to cell (39, -1).
            // That gives the cursor positions at s[2] and s[3].
            List<string> s = Play("key 1; frames 1; mouse 210 290; button 0 down; frames 1; mouse 990 290; frames 1; button 0 up; frames 2; "
                + "key 7; frames 1; " + Click(0, 5, 2) + "key 6; frames 1; " + Click(0, 10, 3) + Click(0, 20, 1) + Click(1, 20, 1)
                + "key z; key b; frames 1; key o; frames 300; "
                + "key 1; frames 1; mouse 810 290; frames 2; " + Click(1, 30, -1) + "hold EDITOR undo; frames 2; release EDITOR undo; frames 1; "
                + "hold EDITOR undo; frames 1; release EDITOR undo; frames 1; "
                + "hold EDITOR camera; hold EDITOR camera up; frames 50; release EDITOR camera; release EDITOR camera up; frames 1; key 0; frames 1; "
                + "key =; frames 1; key -; frames 1; key -; frames 1; key x; key m; frames 1; key x; frames 1; "
                + "key l; frames 1; key r; frames 1; key l; frames 1; key p; frames 1; key p; frames 1", "editor", copy);

            Assert.Equal("(0.00, -1.00, 0.00)", Line(s[2], "cursor"));
            Assert.Equal("(39.00, -1.00, 0.00)", Line(s[3], "cursor"));
            // Cells 0 to 39 make one block 40 wide, centred at 19.5.
            Assert.Equal("Normal (19.50, -1.00, 0.00) scale (40.00, 1.00, 1.00)", Line(s[4], "block"));
            Assert.Contains("block StarSpawner (5.00, 2.00, 0.00) scale (1.00, 1.00, 1.00)", s[7]);
            Assert.Contains("block ZipLinePoint (20.00, 1.00, 0.00)", s[12]);
            // The two points at (10, 3) and (20, 1) become one piece centred at their midpoint
            // (15, 2), with length sqrt(10² + 2²) ≈ 10.2.
            Assert.Contains("block ZipLinePiece (15.00, 2.00, 0.00) scale (0.20, 10.20, 0.20)", s[13]);
            Assert.DoesNotContain("block ZipLinePoint", s[13]);
            Assert.Equal("Entrance: Low", Line(s[15], "text Entrance:"));
            Assert.Equal("Exit: Low", Line(s[15], "text Exit:"));
            Assert.Null(Line(s[16], "stars"));
            string room = Directory.GetFiles(Path.Combine(copy, "Assets/Rooms"), "_Low-Low-*.txt").Single();
            // In the header "!40_1_1" the heights are numeric flags. RuleTests reads 3 as Low |
            // MedLow, so 1 stands for Low here, matching the Entrance and Exit texts.
            Assert.StartsWith("!40_1_1", File.ReadAllText(room));

            // A right click at (30, -1) falls inside the 40-wide floor and removes it. The first
            // undo brings back a Normal block at its centre with scale 1, and the second undo
            // removes it again.
            Assert.DoesNotContain("block Normal", s[19]);
            Assert.Contains("block Normal (19.50, -1.00, 0.00) scale (1.00, 1.00, 1.00)", s[21]);
            Assert.Contains("block Normal", s[22]);
            Assert.DoesNotContain("block Normal", s[23]);
            Assert.Equal(new float[] { 20, 5, -30 }, Position(s[25], "camera"));
            Assert.Equal(new float[] { 0, 0, -30 }, Position(s[27], "camera"));
            Assert.Equal("Test difficulty: Normal2", Line(s[28], "text Difficulty:"));
            // Two presses of "-" step down from Normal2 to Normal1, then across the tier boundary
            // to Easy3, as Decremented does.
            Assert.Equal("Test difficulty: Easy3", Line(s[30], "text Difficulty:"));
            Assert.Equal("Entrance: Low, MedLow", Line(s[31], "text Entrance:"));
            Assert.Equal("Exit: Low, MedHigh", Line(s[31], "text Exit:"));
            Assert.Equal("Entrance: Low", Line(s[32], "text Entrance:"));
            // "l" leaves a single room at a negative x, "r" adds a second one and the next "l"
            // takes it away again.
            Assert.Matches("^[a-k]+_[a-z]+.txt@-[0-9]+$", Line(s[33], "rooms"));
            Assert.Equal(2, Line(s[34], "rooms").Split(' ').Length);
            Assert.Single(Line(s[35], "rooms").Split(' '));
            Assert.NotEqual("none", Line(s[36], "player"));
            Assert.Equal("none", Line(s[37], "player"));

            // The a-prefixed files are deleted and the saved room is renamed with an "e" prefix.
            // The run then expects that room as the first floor room, at x 80.
            foreach (string file in Directory.GetFiles(Path.Combine(copy, "Assets/Rooms"), "a*.txt")) File.Delete(file);
            File.Move(room, Path.Combine(Path.GetDirectoryName(room), "e" + Path.GetFileName(room)));
            s = Play("call ui.MainMenuFunctions OnButtonPress_PlayGame Play; frames 700", copy: copy);
            Assert.Contains("e" + Path.GetFileName(room) + "@80", Line(s[1], "rooms"));

            // A press held in the origin cell places one block; undoing a removal brings back the removed type.
            s = Play("key 1; frames 1; mouse 215 315; button 0 down; frames 4; button 0 up; frames 2; "
                + "key 3; frames 1; button 1 down; frames 1; button 1 up; frames 1; hold EDITOR undo; frames 1", "editor");
            // Single throws if s[3] has more than one block line, which is how the test proves one
            // block was placed. Substring(6) removes "block ".
            Assert.Equal("Normal (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00)", s[3].Split('\n').Single(l => l.StartsWith("block ")).Substring(6));
            Assert.Null(Line(s[6], "block"));
            Assert.Equal("Normal (0.00, 0.00, 0.00) scale (1.00, 1.00, 1.00)", Line(s[7], "block"));
        }

        [Fact]
        public void AnimationEvents_HoldTheAnimatorUntilTheVelocityTarget_ThenSetTheState()
        {
            // Twelve single-frame steps give a screen on every frame around the jump's apex.
            string apex = string.Join("; ", Enumerable.Repeat("frames 1", 12));
            // The screens come as s[1]–s[4], then the apex run s[5]–s[16], then s[17]–s[20], then
            // s[21] and the second apex run s[22]–s[33].
            List<string> s = Play("frames 20; hold Jump; frames 10; release Jump; "
                + "call core.AnimatorState PauseForVelocity null 0 false false 4; frames 2; frames 54; " + apex
                + "; frames 50; call core.AnimatorState PlayerWaitUntilLandedThenChangeState 0; frames 40; "
                + "call core.AnimatorState PlayerDontChangeState; frames 20; hold Jump; frames 10; release Jump; "
                + "call core.AnimatorState PlayerWaitUntilJumpApexThenChangeState 6; frames 60; " + apex);

            Assert.Equal("State 1 enabled", Line(s[2], "animator"));
            Assert.Equal("State 1 frozen", Line(s[3], "animator"));
            Assert.Equal("State 1 frozen", Line(s[4], "animator"));
            // State 4, the last argument of the PauseForVelocity call, must show in one of the
            // apex frames.
            Assert.Contains(s.Skip(5).Take(12), x => Line(x, "animator") == "State 4 enabled");
            Assert.Equal("State 2 enabled", Line(s[17], "animator"));
            Assert.Equal("State 0 enabled", Line(s[18], "animator"));
            Assert.Equal("State 0 enabled", Line(s[19], "animator"));
            Assert.Equal("State 1 enabled", Line(s[20], "animator"));
            Assert.Contains(s.Skip(21).Take(13), x => Line(x, "animator") == "State 6 enabled");

            // A new wait replaces a pending one, whose target state then never comes.
            s = Play("frames 20; call core.AnimatorState PauseForVelocity null 5 false true 4; "
                + "call core.AnimatorState PlayerWaitUntilLandedThenChangeState 2; frames 1; hold Jump; frames 2; release Jump; frames 10");
            Assert.Equal("State 2 enabled", Line(s[2], "animator"));
            Assert.Equal("State 1 enabled", Line(s[4], "animator"));
        }
    }
}
