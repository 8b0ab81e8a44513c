using System;
using Xunit;

/// <summary>
/// The tests that drive the engine stand-in's static state run one at a time; no test reaches the
/// code's fixed hosts: the web stand-in's setting points them at a closed port on this machine.
/// </summary>
[CollectionDefinition("engine")]
public class EngineCollection : ICollectionFixture<EngineCollection.Offline>
{
    public class Offline
    {
        public Offline()
        {
            Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT",
                "https://game-server.example=http://127.0.0.1:9,https://tracker.game-server.example=http://127.0.0.1:9,https://chat.game.example=http://127.0.0.1:9");
        }
    }
}
