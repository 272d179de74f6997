// The stand-in's side of MMHOOK: builds the chain of an On.* event's subscribers around a method's body.
using System;
using System.Linq;
using System.Reflection;

namespace StandIn
{
    public static class Hooks
    {
        // The subscriber added last is the outermost: it runs first and its orig runs the one before
        internal static TOrig Chain<THook, TOrig>(THook hooks, TOrig body, Func<THook, TOrig, TOrig> bind)
            where THook : Delegate where TOrig : Delegate
        {
            if (hooks == null) return body;
            TOrig current = body;
            foreach (THook hook in hooks.GetInvocationList().Cast<THook>()) current = bind(hook, current);
            return current;
        }

        // Unsubscribes every On.* event, for a new start in the same process
        public static void ClearAll()
        {
            foreach (Type t in typeof(Hooks).Assembly.GetTypes().Where(t => t.Namespace != null && t.Namespace.StartsWith("On.")))
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                    f.SetValue(null, null);
        }
    }
}
