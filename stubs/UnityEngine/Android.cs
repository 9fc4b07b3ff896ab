// Stand-in for the game engine's bridge to the device's Java side (not the real engine): there is no
// Java here, so each construction and call is logged (EngineHost.Log and EngineHost.AndroidCalls) and
// answers a default.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        readonly string description;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            description = className + "(" + Args(args) + ")";
            Record("new " + description);
        }

        /// <summary>A Java value handed back by a call: described by where it came from, not logged.</summary>
        internal AndroidJavaObject(string className, string description, bool quiet)
        {
            this.className = className;
            this.description = description;
        }

        public override string ToString() => description;

        internal static void Record(string line)
        {
            lock (EngineHost.AndroidCalls) EngineHost.AndroidCalls.Add(line);
            Engine.Write("Android: " + line);
        }

        internal static string Args(object[] args)
        {
            if (args == null) return "";
            return string.Join(", ", args.Select(a =>
                a == null ? "null" : a is string s ? "\"" + s + "\"" : Convert.ToString(a, CultureInfo.InvariantCulture)));
        }

        string Target => description;

        public void Call(string methodName, params object[] args) => Record(Target + "." + methodName + "(" + Args(args) + ")");
        public void CallStatic(string methodName, params object[] args) => Record(className + "." + methodName + "(" + Args(args) + ")");

        /// <summary>An AndroidJavaObject answer is a blank object named after the field; anything else is default.</summary>
        public T GetStatic<T>(string fieldName)
        {
            Record("get " + className + "." + fieldName);
            string from = className + "." + fieldName;
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(from, from, true) : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, className, true)
        {
            Record("class " + className);
        }
    }
}
