// Stand-in for Unity's AndroidJavaObject/AndroidJavaClass. The Android side is a device that has only the members in
// Members (the object, the member and its Java argument types): each call it has is answered (objects named after the
// member or its first string argument, defaults otherwise) and remembered in Calls, so a run on the Android platform
// setting can see, for example, the vibrator asked to vibrate; a call it does not have throws, as the phone's
// NoSuchMethodError does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> Calls = new List<string>();
        static readonly HashSet<string> Members = new HashSet<string>
        {
            "com.unity3d.player.UnityPlayer.currentActivity()", "currentActivity.getSystemService(String)", "vibrator.vibrate(long)",
        };
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) => Record(methodName, args);
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Answer<T>(args.Length > 0 && args[0] is string s ? s : methodName); }
        public T GetStatic<T>(string fieldName) { Record(fieldName, new object[0]); return Answer<T>(fieldName); }
        public void Dispose() { }

        void Record(string member, object[] args)
        {
            string signature = className + "." + member + "(" + string.Join(",", args.Select(a => a is string ? "String" : a is long ? "long" : a.GetType().Name)) + ")";
            if (!Members.Contains(signature)) throw new Exception("java.lang.NoSuchMethodError: no method " + signature);
            Calls.Add(className + "." + member + "(" + string.Join(", ", args) + ")");
        }

        static T Answer<T>(string member) => typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(member) : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
