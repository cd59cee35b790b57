// Stand-in for the Google Play Games plug-in (sign-in): nobody can sign in here.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

        /// <summary>
        /// Always false in this stub, unlike the plug-in, which reports a real sign-in.
        /// </summary>
        public bool IsAuthenticated() { return BasicApi.SignInStatus.SignedIn; }
    }
}

namespace GooglePlayGames.BasicApi
{
    // The scripts only name this namespace; the sign-in state it would hold is always signed out.
    static class SignInStatus
    {
        internal const bool SignedIn = false;
    }
}
