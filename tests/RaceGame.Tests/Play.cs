using System;
using System.IO;
using Xunit;

// The game is a singleton on static state, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RaceGame.Tests
{
    /// <summary>Starts the game as Program does, on an input script, and returns what it printed.</summary>
    static class Play
    {
        /// <summary>Waits out the title's four seconds, presses Z and waits out the fades.</summary>
        public const string ToMenus = "241\n1 Z\n250\n";

        /// <summary>Race, so many players, Cake Town; the race has started when the script ends.</summary>
        public static string ToRace(int players)
        {
            string script = ToMenus + "1 Z\n70\n";
            for (int i = 2; i < players; i++)
                script += "1 Right\n1\n";
            return script + "1 Z\n70\n1 Z\n";
        }

        /// <summary>Waits out the countdown; the racers can move when the script ends.</summary>
        public const string Countdown = "190\n";

        /// <summary>
        /// The game's own output folder, where it runs: Race reads its level from
        /// ../../../Content/map.xml.
        /// </summary>
        public static readonly string Folder = GameFolder();

        static string GameFolder()
        {
            DirectoryInfo output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            return Path.Combine(output.FullName, "../../../../../src/bin", output.Parent.Name, output.Name);
        }

        public static string Game(string script)
        {
            Directory.SetCurrentDirectory(Folder);

            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetIn(new StringReader(script));
            Console.SetOut(printed);
            try
            {
                using (RaceGame game = new RaceGame())
                {
                    game.Run();
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }

        /// <summary>The frame of the first printed line that holds the text, at or after frame from.</summary>
        public static int FrameOf(string printed, string text, int from = 0)
        {
            foreach (string line in printed.Split('\n'))
            {
                if (!line.StartsWith("frame "))
                    continue;
                int frame = int.Parse(line.Substring(6, line.IndexOf(':') - 6));
                if (frame >= from && line.Contains(text))
                    return frame;
            }
            return -1;
        }
    }
}
