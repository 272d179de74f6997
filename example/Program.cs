// Starts the plug-in as BepInEx would and plays the game's loop on the player's input, read as lines
// from standard input (see README.md).
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string configDir = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "ZenbeVex-example", "config");
            var host = new Host(configDir);
            host.LoadPlugin();
            Console.WriteLine("Plug-in loaded; config: " + host.ConfigFilePath);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                host.Run(0.1f);
                Console.WriteLine("> " + line);
            }
            return 0;
        }
    }
}
