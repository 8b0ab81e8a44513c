// Plain stand-in for Unity's Social API: nobody is signed in, so Authenticate calls back false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private static readonly ILocalUser local_user = new LocalUser();

        public static ILocalUser localUser { get { return local_user; } }

        private class LocalUser : ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                callback(false);
            }
        }
    }
}
