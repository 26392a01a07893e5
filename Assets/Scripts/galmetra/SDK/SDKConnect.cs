/*
 * Wraps calls from C# into the running Android activity through Unity's AndroidJavaObject bridge:
 * ads and feature views, purchases, quests, rating, notifications and device information. Init
 * runs from Awake and stores the activity in jo, and most bridge methods call through that
 * reference. Those methods first check PlatformInfo.IS_USE_ANDROID and return a fixed fallback
 * (false, true, "Test", empty string or a version number) when it is false. They also catch any
 * exception from the Java call, log it, and return the same fallback, so callers never see a
 * failure from the bridge. Calls that need no answer return nothing, so results must arrive
 * through some other path.
 */
using System;
using Song.Android;
using UnityEngine;
using jalriNor.Devs;

namespace galmetra.SDK
{
    /// <summary>
    ///     SDK连接器 处理C#与Android Java通讯
    /// </summary>
    public class SDKConnect : TUGlobalSingleton<SDKConnect>
    {
        /// <summary>
        /// Set only by Init on Android; elsewhere it stays null, which is why every method using it
        /// checks IS_USE_ANDROID first. A call made before Init would throw inside the try and be
        /// logged.
        /// </summary>
        public AndroidJavaObject jo;

        public int LAND_BOTTOM = 1;

        public int LAND_BOTTOM_LEFT = 2;

        public int LAND_TOP_RIGHT = 3;

        public int LAND_TOP = 4;

        public int PORT_BOTTOM = 11;

        public int PORT_TOP = 12;

        public override void Awake()
        {
            // The base singleton's Awake runs before the activity is fetched.
            base.Awake();
            Init();
        }

        public void Init()
        {
            if (PlatformInfo.IS_USE_ANDROID)
            {
                // Reading the static currentActivity of com.unity3d.player.UnityPlayer is Unity's
                // standard way to reach the running Android activity.
                var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
        }

        public void Quit()
        {
            // On any other platform Quit does nothing, so the application keeps running.
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                Application.Quit();
            }
            catch (Exception ex)
            {
                Logger.D(ex);
            }
        }

        public void openFile(string filePath)
        {
            try
            {
                Debug.Log("install apk!");
            }
            catch (Exception ex)
            {
                Logger.D(ex);
            }
        }
        /// <summary>
        /// 获取app应用版本号
        /// </summary>
        /// <returns></returns>
        public string getVersionName()
        {
            return "1.0.2";
        }

        /// <summary>
        ///     全屏小图广告是否已准备好
        /// </summary>
        public bool IsFullScreenSmallIsReady()
        {
            // Both non-Android and a failed Java call report the ad as not ready.
            if (!PlatformInfo.IS_USE_ANDROID) return false;
            try
            {
                return jo.Call<bool>("isFullScreenSmallIsReady");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return false;
        }

        /// <summary>
        ///     全屏小图广告显示状态
        /// </summary>
        public bool IsFullScreenSmallIsShowing()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return false;
            try
            {
                return jo.Call<bool>("isFullScreenSmallIsShowing");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return false;
        }

        /// <summary>
        ///     全屏广告显示状态
        /// </summary>
        public bool IsFullScreenShowing()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return false;
            try
            {
                return jo.Call<bool>("isFullScreenShowing");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return false;
        }

        public void ShowExitAds()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                // Fire-and-forget: the Java method's outcome is not reported back, and a failure
                // is only logged.
                jo.Call("showExitAds");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void HideExitAds()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("hideExitAds");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void ShowAds()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("showAds");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void HideAds()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("hideAds");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        /// <summary>
        ///     全屏小图广告
        /// </summary>
        public void ShowFeatureview()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("showFeatureview");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        /// <summary>
        ///     指定位置显示全屏小图
        /// </summary>
        public void ShowFeatureviewRect(int type)
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                // type is passed to Java unchanged; no range check is made here.
                jo.Call("showFeatureviewRect", type);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void HideFeatureview()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("hideFeatureview");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void Purchase(int id)
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                // No purchase result is returned here; a failure to start the call is only logged.
                jo.Call("purchase", id);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public bool IsNetworkOk()
        {
            // Unlike the ad checks, the fallback here is true, so callers treat an unknown network
            // state as connected, both off Android and when the Java call fails.
            if (!PlatformInfo.IS_USE_ANDROID) return true;
            try
            {
                return jo.Call<bool>("isNetworkOk");
            }
            catch (Exception ex)
            {
                Logger.D(ex);
            }
            return true;
        }

        public string GetUuid()
        {
            // Off Android and on failure the id is the literal "Test", so every such device
            // reports the same value.
            if (!PlatformInfo.IS_USE_ANDROID) return "Test";
            try
            {
                return jo.Call<string>("getUuid");
            }
            catch (Exception ex)
            {
                Logger.D(ex);
            }
            return "Test";
        }

        public string GetModelid()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return "Test";
            try
            {
                return jo.Call<string>("getModelid");
            }
            catch (Exception ex)
            {
                Logger.D(ex);
            }
            return "Test";
        }

        public string GetStorageRoot()
        {
            // Callers get an empty string off Android or on failure and must handle it before
            // building paths.
            if (!PlatformInfo.IS_USE_ANDROID) return string.Empty;
            try
            {
                return jo.Call<string>("getStorageRoot");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
            return string.Empty;
        }

        public void Rate(string packageName)
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("rate", packageName);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void MoreGames()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("moreGames");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void GetTime()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                // The Java side's time is not returned by this call.
                jo.Call("getTime");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        public void ClearNotification()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("clearNotification");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        /// <summary>
        ///     显示成就列表
        /// </summary>
        public void ShowQuests()
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                jo.Call("showQuests");
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        /// <summary>
        ///     成就完成度
        /// </summary>
        /// <param name="eventId">成就ID</param>
        /// <param name="incr">总数(成就目标)</param>
        public void UpdateQuest(string eventId, int incr)
        {
            if (!PlatformInfo.IS_USE_ANDROID) return;
            try
            {
                // eventId and incr are passed through unchanged.
                jo.Call("updateQuest", eventId, incr);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        /// <summary>
        ///     获取手机的安卓版本号
        /// </summary>
        public int GetAndroidVersion()
        {
            // Off Android this returns 26, while a failed Java call returns 12, so the two
            // fallbacks differ.
            if (!PlatformInfo.IS_USE_ANDROID) return 26;
            try
            {
                // A fresh local activity reference is fetched here, shadowing the jo field, so
                // this works even if Init has not run.
                var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                return jo.Call<int>("getAndroidVersion");
            }
            catch (Exception ex)
            {
                // Logged at error level, unlike the other bridge calls.
                Logger.E(ex);
            }
            return 12;
        }
    }
}
