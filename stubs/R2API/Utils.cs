// Stand-in for R2API.Utils: the submodule attribute, and the reflection helpers, doing real reflection
// on fields, properties and methods at any visibility, searching base classes.
using System;
using System.Linq;
using System.Reflection;

namespace R2API.Utils
{
    [AttributeUsage(AttributeTargets.Class)]
    public class R2APISubmoduleDependency : Attribute
    {
        public R2APISubmoduleDependency(params string[] submodules) { SubmoduleNames = submodules; }
        public string[] SubmoduleNames { get; }
    }

    public static class Reflection
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.FullName, name);
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null) return p;
            }
            throw new MissingMemberException(type.FullName, name);
        }

        public static TReturn GetFieldValue<TReturn>(this object instance, string fieldName) => (TReturn)FindField(instance.GetType(), fieldName).GetValue(instance);
        public static void SetFieldValue<TValue>(this object instance, string fieldName, TValue value) => FindField(instance.GetType(), fieldName).SetValue(instance, value);

        public static void SetPropertyValue<TValue>(this object instance, string propName, TValue value)
        {
            PropertyInfo p = FindProperty(instance.GetType(), propName);
            MethodInfo setter = p.GetSetMethod(true) ?? p.DeclaringType.GetProperty(propName, All).GetSetMethod(true);
            setter.Invoke(instance, new object[] { value });
        }

        public static object InvokeMethod(this object instance, string methodName, params object[] methodParams)
        {
            for (Type t = instance.GetType(); t != null; t = t.BaseType)
            {
                // A method is matched here by name and argument count only, taking the first such
                // overload from the most derived type upward, where R2API looks it up by the
                // arguments' runtime types.
                MethodInfo m = t.GetMethods(All | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == methodParams.Length);
                if (m != null)
                {
                    try { return m.Invoke(instance, methodParams); }
                    catch (TargetInvocationException e) { throw e.InnerException; }
                }
            }
            throw new MissingMethodException(instance.GetType().FullName, methodName);
        }

        public static Type GetNestedTypeCached(this Type type, string name) => type.GetNestedType(name, All);
    }
}
