// Stand-in for the Unity engine's bridge to Java on Android. A Java class is resolved by its
// simple name (the part after the last dot) among the stand-ins of the Java side in namespace
// Android; calls and static fields go to them by name through reflection.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected Type javaType;
        object javaObject;

        public AndroidJavaObject(string className, params object[] args)
        {
            javaType = JavaClass(className);
            javaObject = Activator.CreateInstance(javaType, args.Select(Unwrap).ToArray());
        }

        protected AndroidJavaObject(Type type, object instance)
        {
            javaType = type;
            javaObject = instance;
        }

        protected static Type JavaClass(string className)
        {
            var simpleName = className.Substring(className.LastIndexOf('.') + 1);
            var type = typeof(AndroidJavaObject).Assembly.GetTypes().FirstOrDefault(t => t.Namespace == "Android" && t.Name == simpleName);
            if (type == null)
            {
                throw new TypeLoadException("java.lang.ClassNotFoundException: " + className);
            }
            return type;
        }

        static object Unwrap(object arg)
        {
            var wrapped = arg as AndroidJavaObject;
            return wrapped != null ? wrapped.javaObject : arg;
        }

        static T Wrap<T>(object value)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(value.GetType(), value) : (T)value;
        }

        object Invoke(string methodName, object[] args)
        {
            var values = args.Select(Unwrap).ToArray();
            var method = javaType.GetMethod(methodName, values.Select(v => v.GetType()).ToArray());
            if (method == null)
            {
                throw new MissingMethodException(javaType.Name, methodName);
            }
            return method.Invoke(javaObject, values);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(javaType.GetField(fieldName).GetValue(null));
        }

        /// <summary>
        /// Drops the reference to the Java object.
        /// </summary>
        public void Dispose()
        {
            javaObject = null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaClass(className), null)
        {
        }
    }
}
