// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: there is no Java VM, so each call is
// logged as "android: <class>.<method>(<args>)" and does nothing else.
using System;
using System.Globalization;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        // A static field's value: a new object for AndroidJavaObject, else the type's default.
        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("android: " + className + "." + fieldName);
            if (typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("android: " + className + "." + methodName + "(" + Describe(args) + ")");
        }

        // No Java class behind it: a zero handle.
        public IntPtr GetRawClass()
        {
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return className;
        }

        static string Describe(object[] args)
        {
            if (args == null)
                return "";
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object a = args[i];
                if (a == null)
                    parts[i] = "null";
                else if (a is string)
                    parts[i] = "\"" + a + "\"";
                else
                    parts[i] = Convert.ToString(a, CultureInfo.InvariantCulture);
            }
            return string.Join(", ", parts);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
