// Plain stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): a device without
// the Java side; every call is accepted, does nothing and returns the default value.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public void CallStatic(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
