// Stand-in for Unity's bridge to Android's Java side (AndroidJavaClass, AndroidJavaObject).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void Call(string methodName, params object[] args) { throw new NotImplementedException("Android: the device issue"); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string className;

        public AndroidJavaClass(string className) { this.className = className; }

        /// <summary>GetInstance gives the plug-in's object; the rest comes with the device issue.</summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (methodName == "GetInstance" && typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject();
            throw new NotImplementedException("Android: the device issue");
        }

        public void CallStatic(string methodName, params object[] args) { throw new NotImplementedException("Android: the device issue"); }

        public T GetStatic<T>(string fieldName) { throw new NotImplementedException("Android: the device issue"); }
    }
}
