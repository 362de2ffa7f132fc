// Stand-in for Unity (UnityEngine.SocialPlatforms): the game's scripts import this namespace but sign in
// through Google Play Games directly, so it keeps one small real type.
namespace UnityEngine.SocialPlatforms
{
    public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline, Playing }
}
