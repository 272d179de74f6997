// Stand-in for Unity's runtime statics: Time (advanced by StandIn.Engine), Input (the keys the driver
// presses and releases), Screen (a fixed 1920x1080 window), Debug (a log the driver can read) and KeyCode.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        private static float s_frameDelta;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => s_frameDelta;
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt) { time += dt; deltaTime = s_frameDelta = dt; frameCount++; }
        internal static void BeginFixedStep() { fixedTime += fixedDeltaTime; deltaTime = fixedDeltaTime; }
        internal static void EndFixedStep() => deltaTime = s_frameDelta;
        internal static void Reset() { time = deltaTime = s_frameDelta = fixedTime = 0f; frameCount = 0; }
    }

    // One keyboard per local player: in the game each player's machine has its own; here the engine
    // points Input at the keyboard of the player who owns the object whose message it is calling
    public static class Input
    {
        private sealed class Keyboard
        {
            public readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), next = new HashSet<KeyCode>(),
                pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
        }
        private static readonly Dictionary<int, Keyboard> s_keyboards = new Dictionary<int, Keyboard>();
        private static Keyboard Of(int player) => s_keyboards.TryGetValue(player, out Keyboard k) ? k : s_keyboards[player] = new Keyboard();
        internal static int CurrentPlayer;

        public static bool GetKey(KeyCode key) => Of(CurrentPlayer).held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => Of(CurrentPlayer).pressed.Contains(key);
        public static bool GetKeyUp(KeyCode key) => Of(CurrentPlayer).released.Contains(key);

        // The driver's side: a key of a local player's keyboard goes down or up at the start of the next frame
        public static void SetKey(KeyCode key, bool down, int player = 0)
        {
            if (down) Of(player).next.Add(key); else Of(player).next.Remove(key);
        }

        internal static void NextFrame()
        {
            foreach (Keyboard k in s_keyboards.Values)
            {
                k.pressed.Clear(); k.released.Clear();
                foreach (KeyCode key in k.next) if (!k.held.Contains(key)) k.pressed.Add(key);
                foreach (KeyCode key in k.held) if (!k.next.Contains(key)) k.released.Add(key);
                k.held.Clear(); k.held.UnionWith(k.next);
            }
        }
        internal static void Reset() { s_keyboards.Clear(); CurrentPlayer = 0; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public sealed class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
    }

    public static class Debug
    {
        // Everything logged, in order, with its level ("Log", "Warning", "Error")
        public static readonly List<(string level, string message)> Logged = new List<(string, string)>();
        public static bool EchoToConsole = Environment.GetEnvironmentVariable("STANDIN_LOG") == "1";
        private static void Write(string level, object message)
        {
            Logged.Add((level, message?.ToString()));
            if (EchoToConsole) Console.Error.WriteLine("[" + level + "] " + message);
        }
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
