// Stand-in for Unity's SceneManager and Social API; not rebuilt, only what the project calls.
using System;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene registered by the host under this index replaces the current one at the end of the frame,
        // or at once when called outside a frame.
        public static void LoadScene(int sceneBuildIndex) => EngineHost.RequestScene(sceneBuildIndex);
    }
}

namespace UnityEngine
{
    // A sign-in service, not rebuilt: the local user never signs in.
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => callback(false);
        }

        public static LocalUser localUser { get; } = new LocalUser();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { }
        public static void ShowAchievementsUI() { }
    }
}
