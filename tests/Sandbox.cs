using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace tests
{
    /// <summary>A temporary copy of Assets/, and the example run in it as a fresh process.</summary>
    public static class Sandbox
    {
        public static string NewCopy()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Assembly-CSharp.csproj"))) root = Path.GetDirectoryName(root);
            string copy = Path.Combine(Path.GetTempPath(), "runner-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Path.Combine(root, "Assets"), "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(copy, Path.GetRelativePath(root, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return copy;
        }

        /// <summary>A copy whose only room for the difficulty letters is the given room text.</summary>
        public static string WithRoom(string room)
        {
            string copy = NewCopy();
            foreach (string file in Directory.GetFiles(Path.Combine(copy, "Assets/Rooms"), "a*.txt")) File.Delete(file);
            File.WriteAllText(Path.Combine(copy, "Assets/Rooms/abcefgijk_test.txt"), room.Replace("; ", "\n"));
            return copy;
        }

        /// <summary>Types the commands into the example and gives back the screens it printed.</summary>
        public static List<string> Play(string commands, string mode = "", string copy = null, bool consoleClean = true)
        {
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll") + " " + mode)
            {
                WorkingDirectory = copy ?? NewCopy(),
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (consoleClean) Xunit.Assert.DoesNotContain("Exception:", output);
                return output.Split("== time ").Skip(1).ToList();
            }
        }

        /// <summary>The line of a screen that starts with the prefix, without the prefix.</summary>
        public static string Line(string screen, string prefix)
        {
            return screen.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).Trim()).FirstOrDefault();
        }

        /// <summary>Whether one of the screen's audio sources whose name starts so plays the clip.</summary>
        public static bool Plays(string screen, string source, string clip)
        {
            return screen.Split('\n').Any(l => l.StartsWith("audio " + source) && l.Contains(clip + " playing"));
        }

        /// <summary>The numbers of a "(x, y, z)" line.</summary>
        public static float[] Position(string screen, string prefix)
        {
            string line = Line(screen, prefix);
            string inside = line.Substring(1, line.IndexOf(')') - 1);
            return inside.Split(',').Select(s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        }
    }
}
