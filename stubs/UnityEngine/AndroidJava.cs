// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass. The Android side is a device: each object answers the calls
// made on it (objects named after the member or its first string argument, defaults otherwise) and remembers them in Calls, so a run on the Android
// platform setting can see, for example, the vibrator asked to vibrate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) => Record(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(args.Length > 0 && args[0] is string s ? s : methodName); }
        public T GetStatic<T>(string fieldName) { Record(fieldName, new object[0]); return Answer<T>(fieldName); }
        public void Dispose() { }

        void Record(string member, object[] args) => Calls.Add(className + "." + member + "(" + string.Join(", ", args) + ")");
        static T Answer<T>(string member) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
