// Stand-in for the Google Play Games plug-in, part of a sign-in service that is not rebuilt here:
// activating the platform does nothing, and Social's local user never signs in.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
        }
    }
}
