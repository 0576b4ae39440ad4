// Stand-in for Unity's Android JNI bridge (not the engine): a device that records every call and answers plainly.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public sealed class AndroidJavaException : Exception
    {
    }

    // Calls: "Class.method(arg1, arg2)" as called. Answer(method, value): what calls of that method (or field reads of
    // that name) return; otherwise a string is "", an array is empty, an AndroidJavaObject is a fresh recorded one,
    // System.currentTimeMillis the device clock (Unix ms), anything else is its default. Proxies: every
    // AndroidJavaProxy made, so a test can call back into one.
    public static class AndroidDevice
    {
        public static List<string> Calls = new List<string>();
        public static List<AndroidJavaProxy> Proxies = new List<AndroidJavaProxy>();
        static Dictionary<string, object> s_Answers = new Dictionary<string, object>();
        public static void Answer(string methodName, object value) { s_Answers[methodName] = value; }

        internal static string Text(object a)
        {
            if (a == null) return "null";
            if (a is AndroidJavaObject o) return o.m_Class;
            if (a is AndroidJavaProxy p) return p.javaInterface;
            if (a is bool b) return b ? "true" : "false";
            if (a is AndroidJavaRunnable r) return r.Method.Name;
            if (a is Array arr) return "[" + string.Join(", ", arr.Cast<object>().Select(Text)) + "]";
            return a.ToString();
        }
        internal static void Record(string cls, string method, object[] args) { Calls.Add(cls + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(Text)) + ")"); }

        internal static bool s_Replying;
        internal static T Reply<T>(string method, object[] args)
        {
            if (s_Answers.TryGetValue(method, out object v)) return (T)v;
            s_Replying = true;
            try { return Default<T>(method, args); }
            finally { s_Replying = false; }
        }
        static T Default<T>(string method, object[] args)
        {
            Type t = typeof(T);
            if (t == typeof(string)) return (T)(object)"";
            if (method == "currentTimeMillis") return (T)(object)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
            if (t == typeof(AndroidJavaClass)) return (T)(object)new AndroidJavaClass(args != null && args.Length > 0 && args[0] is string s ? s : method);
            if (t == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(method);
            return default(T);
        }
        internal static void Clear() { Calls.Clear(); Proxies.Clear(); s_Answers.Clear(); }
    }

    public class AndroidJavaObject
    {
        internal string m_Class;
        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = className;
            if (!AndroidDevice.s_Replying) AndroidDevice.Record(className, "<init>", args);
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidDevice.Record(m_Class, methodName, args);
            // The runnable runs at once, on the calling thread. Unity instead hands it to the
            // Android UI thread, which runs it later.
            if (methodName == "runOnUiThread" && args.Length > 0 && args[0] is AndroidJavaRunnable r) r();
        }
        public T Call<T>(string methodName, params object[] args) { AndroidDevice.Record(m_Class, methodName, args); return AndroidDevice.Reply<T>(methodName, args); }
        public void CallStatic(string methodName, params object[] args)
        {
            AndroidDevice.Record(m_Class, methodName, args);
            if (methodName == "UnitySendMessage" && args.Length >= 2)
            {
                // The message goes straight through GameObject.Find and SendMessage during the
                // call. Unity's UnitySendMessage queues it for the main thread instead.
                GameObject go = GameObject.Find(args[0] as string);
                if (go != null) go.SendMessage(args[1] as string, args.Length > 2 ? args[2] : null);
            }
        }
        public T CallStatic<T>(string methodName, params object[] args) { AndroidDevice.Record(m_Class, methodName, args); return AndroidDevice.Reply<T>(methodName, args); }
        public T Get<T>(string fieldName) { AndroidDevice.Record(m_Class, fieldName, null); return AndroidDevice.Reply<T>(fieldName, null); }
        public T GetStatic<T>(string fieldName) { AndroidDevice.Record(m_Class, fieldName, null); return AndroidDevice.Reply<T>(fieldName, null); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    // Java calls into a proxy reach its C# method of the same name, public or not, as in Unity.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; AndroidDevice.Proxies.Add(this); }
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = null;
            for (Type t = GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length);
            if (m == null) throw new Exception("No such proxy method: " + javaInterface + "." + methodName);
            return m.Invoke(this, args) as AndroidJavaObject;
        }
    }
}
