// Stand-in for Google Play Games, a sign-in service: activating it leaves the engine's local social
// platform in place.
namespace GooglePlayGames {
    public class PlayGamesPlatform {
        public static void Activate() { }
    }
}

namespace GooglePlayGames.BasicApi {
    class Placeholder { }
}
