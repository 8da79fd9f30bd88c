using System.Reflection;

namespace ViewWrapper.Tests
{
    /// <summary>Reaches a control's private parts, as the user's clicks on them would.</summary>
    internal static class Reflect
    {
        private const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static T Field<T>(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(All))
                {
                    if (m.Name == name && m.GetParameters().Length == args.Length && m.DeclaringType == t)
                    {
                        return m.Invoke(target, args);
                    }
                }
            }
            throw new MissingMethodException(name);
        }
    }

    internal class MissingFieldException : System.Exception { public MissingFieldException(string n) : base(n) { } }
    internal class MissingMethodException : System.Exception { public MissingMethodException(string n) : base(n) { } }
}
