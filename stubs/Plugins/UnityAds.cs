// Stand-in for the Unity Ads plugin (UnityEngine.Advertisements): ads are not supported on this platform,
// so none is ever ready and each show ends as Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed }

    public class ShowOptions
    {
        public bool pause;
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported { get { return false; } }
        public static bool allowPrecache { get; set; }

        public static void Initialize(string appId, bool testMode = false) { Debug.Log("Unity Ads: platform not supported"); }
        public static bool isReady(string zoneId = null) { return false; }
        public static void Show(string zoneId = null, ShowOptions options = null) { options?.resultCallback?.Invoke(ShowResult.Failed); }
    }
}
