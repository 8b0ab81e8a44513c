// Plain stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi):
// configuration is accepted; nobody is signed in, so there is no server auth code or id token (null).
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public Builder RequestIdToken()
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // The configuration is ignored here and a fresh instance replaces any earlier one,
            // whereas the real plugin sets up its client from the configuration.
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public string GetServerAuthCode()
        {
            return null;
        }

        public string GetIdToken()
        {
            return null;
        }
    }
}
