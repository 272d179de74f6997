/*
 * Each test gets a fresh game from this base class. Its constructor restores static fields, starts
 * a new Game in a random temp directory and keeps the start output. The helpers send command lines
 * to Game.Do and read the first player's body. StaticState records its snapshot on the first
 * Restore call. Later calls write each static field back and refill lists, arrays and dictionaries
 * with the recorded items. The shared "Game" collection keeps xUnit from running these classes in
 * parallel over that static state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Example;
using RoR2;
using Xunit;

namespace ZenbeVex.Tests
{
    // Every test plays a new game, as a new process would: the mod's and the pack's static state goes back to
    // what it was before the first start (the stand-in resets its own with the Host).
    [Collection("Game")]
    public abstract class GameTest
    {
        protected readonly Game Game;
        protected readonly List<string> StartOutput;

        protected GameTest()
        {
            // Restore runs before the Game is built, so the new game starts from the recorded
            // values; in the first test it only records them.
            StaticState.Restore();
            // A random name under zbv-tests gives each test its own directory.
            Game = new Game(Path.Combine(Path.GetTempPath(), "zbv-tests", Path.GetRandomFileName()));
            StartOutput = Game.Start();
        }

        /// <summary>
        /// The output lines of all commands are joined into one list in command order.
        /// </summary>
        protected List<string> Do(params string[] lines) => lines.SelectMany(Game.Do).ToList();

        protected CharacterBody Player => Game.PlayerBody(0);

        protected T PlayerComponent<T>() => Player.GetComponent<T>();

        // The lobby, the survivor chosen, the run started and the body spawned into its main state
        protected void StartRun(string survivor = "Zenbe") => Do("lobby", "select " + survivor, "start", "wait 2");
    }

    internal static class StaticState
    {
        /// <summary>
        /// Only static fields of the mod's assembly and of Game's assembly are recorded and
        /// restored.
        /// </summary>
        private static readonly Assembly[] s_assemblies = { typeof(NS_ZenbeVex.MainPlugin).Assembly, typeof(Game).Assembly };
        /// <summary>
        /// Each entry holds the field, the object it held, and a copy of the items for lists and
        /// dictionaries.
        /// </summary>
        private static List<(FieldInfo field, object value, object contents)> s_snapshot;

        public static void Restore()
        {
            if (s_snapshot == null)
            {
                Snapshot();
                return;
            }
            foreach (var (field, value, contents) in s_snapshot)
            {
                // A readonly field cannot be reassigned, so only its contents are put back below,
                // into the same object.
                if (!field.IsInitOnly) field.SetValue(null, value);
                switch (value)
                {
                    // Fixed-size lists are skipped here; arrays are among them and go to the next
                    // case instead.
                    case IList list when contents is object[] items && !list.IsFixedSize: list.Clear(); foreach (object item in items) list.Add(item); break;
                    // The value is the same array object that was recorded, so its length matches
                    // the saved items.
                    case Array array when contents is object[] items: Array.Copy(items, array, items.Length); break;
                    case IDictionary map when contents is DictionaryEntry[] entries: map.Clear(); foreach (DictionaryEntry e in entries) map[e.Key] = e.Value; break;
                }
            }
        }

        private static DictionaryEntry[] Entries(IDictionary map)
        {
            var entries = new List<DictionaryEntry>();
            // The non-generic enumerator yields a DictionaryEntry pair for any IDictionary.
            IDictionaryEnumerator e = map.GetEnumerator();
            while (e.MoveNext()) entries.Add(e.Entry);
            return entries.ToArray();
        }

        private static void Snapshot()
        {
            s_snapshot = new List<(FieldInfo, object, object)>();
            // Open generic types are skipped because their static fields cannot be read without
            // type arguments.
            foreach (Type type in s_assemblies.SelectMany(a => a.GetTypes()).Where(t => !t.ContainsGenericParameters))
            {
                // Running the static constructor first records initialized values, and it cannot
                // run later over restored ones.
                RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                // Constants are left out, because their values cannot be written back with
                // SetValue.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                {
                    object value = field.GetValue(null);
                    object contents = value switch
                    {
                        IList list => list.Cast<object>().ToArray(),
                        IDictionary map => Entries(map),
                        _ => null
                    };
                    s_snapshot.Add((field, value, contents));
                }
            }
        }
    }
}
