// Starts the plug-in as BepInEx would and plays the game on the player's input, read as lines from standard
// input (see README.md); after each line it prints what the player would see and the state the line changed.
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string configDir = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ZenbeVex-example", "config");
            var game = new Game(configDir);
            foreach (string line in game.Start()) Console.WriteLine(line);

            string input;
            while ((input = Console.ReadLine()) != null)
            {
                if (input.Trim().Length == 0 || input.TrimStart().StartsWith("#")) continue;
                Console.WriteLine("> " + input.Trim());
                foreach (string line in game.Do(input)) Console.WriteLine(line);
            }
            return 0;
        }
    }
}
