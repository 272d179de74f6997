// Stand-in for UnityEngine.Diagnostics: ForceCrash would end the game process; here it throws, so the
// crash is seen by whoever drives the game (and recorded in Engine.Errors when a script's message did it).
using System;

namespace UnityEngine.Diagnostics
{
    public enum ForcedCrashCategory : int { FatalError = 1 }

    public static partial class Utils
    {
        public static void ForceCrash(ForcedCrashCategory crashCategory)
        {
            throw new ForcedCrashException(crashCategory);
        }
    }

    public class ForcedCrashException : Exception
    {
        public ForcedCrashCategory Category { get; }
        public ForcedCrashException(ForcedCrashCategory category) : base("Unity ForceCrash: " + category) { Category = category; }
    }
}
