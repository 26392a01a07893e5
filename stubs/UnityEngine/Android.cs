// Stand-in for the Unity engine's Android bridge (not Unity's code): AndroidJavaClass and
// AndroidJavaObject, with a stand-in for the game's Java activity that answers the methods
// galmetra/SDK/SDKConnect.cs calls. Ads are never ready and never show, billing never pays and
// never calls back, the network is up, and getTime answers on the next frame through
// UnityPlayer.UnitySendMessage("UnityHandler", "GetServerTime", <seconds now>).
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject
    {
        private readonly string className;

        protected AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        /// <summary>Only UnityPlayer.currentActivity is there: the stand-in activity.</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)new Activity();
            throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
        }

        internal virtual object Invoke(string methodName, object[] args)
        {
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName);
        }

        /// <summary>The game's Java activity as this machine plays it.</summary>
        private sealed class Activity : AndroidJavaObject
        {
            public Activity() : base("com.unity3d.player.UnityPlayerActivity") { }

            internal override object Invoke(string methodName, object[] args)
            {
                switch (methodName)
                {
                    case "isFullScreenSmallIsReady": case "isFullScreenSmallIsShowing": case "isFullScreenShowing":
                        return false;
                    case "isNetworkOk":
                        return true;
                    case "getUuid":
                        return SystemInfo.deviceUniqueIdentifier;
                    case "getModelid":
                        return SystemInfo.deviceModel;
                    case "getStorageRoot":
                        return Application.persistentDataPath;
                    case "getAndroidVersion":
                        return 26;
                    case "getTime":
                        UnityPlayer.UnitySendMessage("UnityHandler", "GetServerTime", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
                        return null;
                    case "showExitAds": case "hideExitAds": case "showAds": case "hideAds": case "showFeatureview":
                    case "showFeatureviewRect": case "hideFeatureview": case "purchase": case "rate": case "moreGames":
                    case "clearNotification": case "showQuests": case "updateQuest":
                        return null;
                    default:
                        return base.Invoke(methodName, args);
                }
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The Java side's way into the game (stand-in only).</summary>
    public static class UnityPlayer
    {
        /// <summary>Sends <paramref name="methodName"/>(<paramref name="message"/>) to the object
        /// named <paramref name="objectName"/> at the start of the next frame.</summary>
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Engine.AtNextFrame(() =>
            {
                GameObject go = GameObject.Find(objectName);
                if (go != null) go.SendMessage(methodName, message);
                else Debug.LogError("UnitySendMessage: object " + objectName + " not found");
            });
        }
    }
}
