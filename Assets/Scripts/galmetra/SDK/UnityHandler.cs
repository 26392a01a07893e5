/*
 * Receives string callbacks and routes them to game state. Purchase ids go to the shop or
 * flash-sale callbacks, a server time goes into global data and refreshes the main page, and a
 * full-screen-closed message closes ExitPage. The first instance becomes the static singleton and
 * survives scene loads; any later duplicate destroys its own GameObject.
 */
using UnityEngine;
using TUI.Page;
using System;
using Song;

namespace galmetra.SDK
{
    /// <summary>
    ///     SDK与Unity通讯
    /// </summary>
    public class UnityHandler : BaseBehaviour
    {
        [HideInInspector] private static UnityHandler ins;
        /// <summary>
        /// 游戏服务器时间
        /// </summary>
        public static string gameServerTime = string.Empty;
        public static UnityHandler singlton { get { return ins; } }
        private void Awake()
        {
            if (ins == null)
            {
                ins = this;
            }
            else if (ins != this)
            {
                Destroy(gameObjectCached);
            }
        }
        private void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        ///     充值回调
        /// </summary>
        public void PurchaseSuccess(string result)
        {
            // int.Parse throws on a non-numeric or empty result, and nothing here catches it.
            var id = int.Parse(result);
            Debugger.Log(string.Format("PurchaseSuccess result: {0}", result));

            // Ids below FlashSaleIndex go to the shop page; the rest go to the flash sale page.
            if (id < FlashSalePage.FlashSaleIndex)
                ShopPage.PurchasCallback(id);
            else
                FlashSalePage.PurchaseCallback(id);
        }

        public void GetServerTime(string serverTime)
        {
            // The incoming value is seconds, possibly fractional, parsed culture-invariantly:
            // "12.5" becomes 12500 ms.
            var ms = double.Parse(serverTime, System.Globalization.CultureInfo.InvariantCulture) * 1000;
            var dt = wh.Utility.TimeUtility.MSToDateTime(ms);

            // The time is stored only when it is non-negative and the Main scene is active;
            // otherwise it is dropped.
            if (ms >= 0 && GameSceneManager.Singleton.curScene == GameSceneManager.SceneType.Main)
            {
                Debugger.Log(string.Format("GetServerTime: {0}, {1}", ms, dt));
                GameGlobalData.Singleton.nowMS = ms;
                var mainPage = TTUIPage.GetPageInstance<MainPage>();
                if (mainPage != null)
                    mainPage.NetOkShow();
            }
        }

        public void Handle(string str)
        {
            // Only "onFullScreenClosed" is acted on; any other message is ignored, and a null str
            // would throw.
            if (str.Equals("onFullScreenClosed")) TTUIPage.ClosePage<ExitPage>();
        }
    }
}
