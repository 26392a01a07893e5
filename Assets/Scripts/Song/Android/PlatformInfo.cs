using UnityEngine;

namespace Song.Android
{
    /// <summary>
    /// The platform the game runs on, as the SDK bridge asks it.
    /// </summary>
    public static class PlatformInfo
    {
        /// <summary>
        /// True on Android: the Java side (ads, billing, server time) is there to call.
        /// </summary>
        public static bool IS_USE_ANDROID { get { return Application.platform == RuntimePlatform.Android; } }
    }
}
