// Plain stand-in for the Firebase Unity SDK's app (Firebase: FirebaseApp, AppOptions, DependencyStatus,
// FirebaseException): dependencies are reported Available at once; apps are names, nothing is contacted.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class AppOptions
    {
        public string ApiKey { get; set; }

        public string AppId { get; set; }

        public string ProjectId { get; set; }
    }

    public sealed class FirebaseApp
    {
        internal static FirebaseApp default_app = new FirebaseApp("__FIRAPP_DEFAULT");

        FirebaseApp(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }

        public static FirebaseApp Create(AppOptions options, string name)
        {
            return new FirebaseApp(name);
        }
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
