// Stand-in for the Unity engine: UnityEngine.Analytics.DataPrivacy, the player's data-collection
// opt-out, kept in PlayerPrefs (1 = opted out). There is no analytics service here, so the
// service-side choice is kept beside the local one.
namespace UnityEngine.Analytics
{
    public static class DataPrivacy
    {
        private const string OptedOutKey = "DataPrivacy.optedOut";
        private const string OptedOutLocalKey = "DataPrivacy.optedOutLocal";

        public static void SetPlayerOptedOutDataCollecting(bool optOut) { PlayerPrefs.SetInt(OptedOutKey, optOut ? 1 : 0); }

        public static void SetPlayerOptedOutDataCollectingLocal(bool optOut) { PlayerPrefs.SetInt(OptedOutLocalKey, optOut ? 1 : 0); }

        public static int GetPlayerOptedOutDataCollectingLocal() { return PlayerPrefs.GetInt(OptedOutLocalKey, 0); }
    }
}
