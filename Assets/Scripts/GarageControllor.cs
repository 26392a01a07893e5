/*
 * Sets up the garage scene when Loaded is called: it caches the camera pose and motor anchors,
 * checks the daily quest reset, builds the scene and its stat text meshes, opens the UI pages,
 * checks that the selected motor is owned, spawns the motor model and starts the music. Update and
 * OnDestroy do nothing until Loaded sets canRun, so Escape handling and removal of the touch
 * filter happen only after setup. ChangeMotoCenter and ShowUpgradeEffect use transforms and poses
 * stored by InitData, so Loaded must run before either is called.
 */
using System;
using jalriNor.Cs;
using wh.Utility;
using Song.Android;
using galmetra.SDK;
using jalriNor.Unity;
using UnityEngine;
using DG.Tweening;


public class GarageControllor : TUSingleton<GarageControllor>
{

    /// <summary>
    /// Model spawned under spawn; LoadMotor returns the previous one to the pool before creating
    /// the next.
    /// </summary>
    public GameObject curMotor = null;
    private GameObject scene;
    private Transform spawn;
    private Transform target;
    private Transform effectTsf;
    private TBOrbit tbOribit;
    private AudioSource bg_ingame;

    /// <summary>
    /// Camera pose captured once in InitData; ChangeMotoCenter restores the camera to these values
    /// or offsets from them.
    /// </summary>
    private Vector3 camLocPos;
    private Vector3 camParentPos;
    private Vector3 camLocAngles;
    private Vector3 camParentAngles;
    

    private TextMesh ownMotoNum;
    private TextMesh passedMission;
    private TextMesh highScore;
    private TextMesh totalBikePrice;

    /// <summary>
    /// Stays false until Loaded runs, which keeps Update and OnDestroy inert in a scene that was
    /// never set up.
    /// </summary>
    private bool canRun = false;

    void Update()
    {
        if (!canRun)
        {
            return;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                EscapeCallback();
            }
        }
    }

    /// <summary>
    /// Clears the filter installed in InitData; when Loaded never ran, the filter was never
    /// installed, so nothing is cleared.
    /// </summary>
    void OnDestroy()
    {
        if (!canRun)
        {
            return;
        }
        FingerGestures.GlobalTouchFilter = null;
    }

    /// <summary>
    /// Escape first dismisses a showing full-screen ad; otherwise it opens ExitPage when exactly
    /// one page node is open, and calls ClosePage when there are more.
    /// </summary>
    private void EscapeCallback()
    {
        if (SDKConnect.Singleton.IsFullScreenShowing() || SDKConnect.Singleton.IsFullScreenSmallIsShowing())
        {
            SDKConnect.Singleton.HideAds();
        }
        else
        {
            if (TTUIPage.CurrentPageNodes.Count == 1)
            {
                TTUIPage.ShowPage<ExitPage>();
            }
            else
            {
                TTUIPage.ClosePage();
            }
        }
    }

    /// <summary>
    /// Static, so it can queue assets before the controller exists; on IsLowPhone devices nothing
    /// is queued.
    /// </summary>
    public static void Preload()
    {
        //预加载声音
        if (!AndroidManager.Instance.IsLowPhone())
        {
            SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(AudioManager.Singleton.SpawnSound("fx_button"));
            SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(AudioManager.Singleton.SpawnSound("fx_moneyin"));
            SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(AudioManager.Singleton.SpawnSound("fx_money_out"));
            SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Add(AudioManager.Singleton.SpawnMusic("m_ingame"));
            SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add("Terrain/cheku");
            SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Add("LightmapTexture/Main-0");
            // One entry per motorInfo item, using the same "MotorShow/<id>" path that LoadMotor
            // builds.
            for (int i = 0; i < MotorParse.Singleton.motorInfo.Count; i++)
            {
                string path = string.Format("{0}/{1}", "MotorShow", MotorParse.Singleton.motorInfo[i].id);
                SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add(path);
            }
            // Five copies of the same effect path are queued; ShowUpgradeEffect takes one from the
            // pool on each call.
            for (int i = 0; i < 5; i++)
            {
                SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Add("Effects/shengji");
            }
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/careerpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/chongzhipanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/credits");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/exitpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/garagepanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/mainpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/meiridenglupanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/modepanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/questpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/settingpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/tongyongdownpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/tongyongrightpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/tongyongtoppanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/tutorialpanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/upgradepanel");
            SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Add("UI/xianshitegoupanel");
        }
    }

    /// <summary>
    /// Order matters: InitData fills the transforms and camera pose the later steps use, and
    /// LoadCheKu must create scene before PersonalInfoInit searches it.
    /// </summary>
    public void Loaded()
    {
        canRun = true;
        InitData();
        //低端机隐藏车库里的各种东西
        LoadCheKu();

        PersonalInfoInit();
        PersonalInfoFresh();

        ShowUI();

        MotoCheck();

        LoadMotor();

        BackgroundMusicPlay();
    }

    private void LoadCheKu()
    {

        // On IsLowPhone devices no lightmap or scene is created, so scene stays null and the stat
        // text meshes are never found.
        if (!AndroidManager.Instance.IsLowPhone())
        {
            // The lightmap list is replaced with a single entry whose far map is the loaded
            // texture.
            LightmapData[] lightmapData = new LightmapData[1];

            lightmapData[0] = new LightmapData();
            lightmapData[0].lightmapFar = ResourcesManager.Singleton.LoadImmediate<Texture>("LightmapTexture/Main-0") as Texture2D;

            LightmapSettings.lightmaps = lightmapData;

            scene = SingletonScript<ObjectPoolProvider>.Instance.CreateEx("Terrain/cheku");
            // After combining, the scene's static children can no longer be moved one by one.
            StaticBatchingUtility.Combine(scene);
        }
    }

    private void PersonalInfoInit()
    {
        // The four text meshes are looked up under fixed child paths of the created scene.
        if (scene)
        {
            ownMotoNum = scene.transform.FindChild("GameObject/zhanban001/che").GetComponent<TextMesh>();
            passedMission = scene.transform.FindChild("GameObject/zhanban001/renwu").GetComponent<TextMesh>();
            highScore = scene.transform.FindChild("GameObject/zhanban001/deifen").GetComponent<TextMesh>();
            totalBikePrice = scene.transform.FindChild("GameObject/zhanban001/zongjia").GetComponent<TextMesh>();
        }
    }

    /// <summary>
    /// Each text mesh is null-checked, so this does nothing when the scene was not built. Owning 3
    /// of 10 motors shows "3/10".
    /// </summary>
    public void PersonalInfoFresh()
    {
        if (ownMotoNum)
        {
            ownMotoNum.text = string.Format("{0}/{1}", MotorParse.Singleton.ownMotoNum, MotorParse.Singleton.motorInfo.Count);
        }
        if (passedMission)
        {
            passedMission.text = string.Format("{0}/{1}", GameGlobalData.Singleton.userMissionLevelMax, MissionParse.Singleton.mMissionParseInfo.Count);
        }
        if (highScore)
        {
            highScore.text = string.Format("{0}", MissionParse.Singleton.GetMostHighScoce());
        }
        if (totalBikePrice)
        {
            totalBikePrice.text = string.Format("{0}", MotorParse.Singleton.allCashMotoPrice);
        }
    }

    /// <summary>
    /// Can be called again to swap models; the old instance goes back to the pool first.
    /// </summary>
    public void LoadMotor()
    {
        if (curMotor != null)
        {
            SingletonScript<ObjectPoolProvider>.Instance.DestroyEx(curMotor);
        }
        //低端机载入模型
        if (!AndroidManager.Instance.IsLowPhone())
        {
            string path = string.Format("{0}/{1}", "MotorShow", MotorParse.Singleton.curMotor.id);
            curMotor = SingletonScript<ObjectPoolProvider>.Instance.CreateEx(path);
        }
        else
        {
            // IsLowPhone devices always get the single "MotorShow/Motor" model, whichever motor is
            // selected.
            string path = string.Format("{0}/{1}", "MotorShow", "Motor");
            curMotor = SingletonScript<ObjectPoolProvider>.Instance.CreateEx(path);
        }
        if (curMotor)
        {
            curMotor.transform.parent = spawn;
            curMotor.transform.localPosition = Vector3.zero;
            curMotor.transform.localRotation = Quaternion.identity;
        }
        // If CreateEx returned nothing, flare and paint setup are skipped.
        if (!curMotor)
            return;
        // Each LensFlare in the model gets a LensFlareManager; the flare named "chedeng_hou" is
        // set to reversed so it lights over the opposite yaw range.
        LensFlare[] flares = curMotor.GetComponentsInChildren<LensFlare>();
        for (int i = 0; i < flares.Length; i++)
        {
            LensFlareManager flareManager = MonoUtility.AddComponent<LensFlareManager>(flares[i].gameObject);
            if (flares[i].gameObject.name.Equals("chedeng_hou"))
            {
                flareManager.isReversed = true;
            }
        }
        ColorPage.InitPaintMaterals(curMotor);
    }

    /// <summary>
    /// Finding "Motor" and "GarageCamera" by name requires both objects to be in the loaded scene.
    /// </summary>
    private void InitData()
    {
        Transform motor = GameObject.Find("Motor").transform;
        effectTsf = motor.FindChild("EffectSpawn");
        spawn = motor.FindChild("Spawn").transform;
        target = motor.FindChild("Target").transform;
        tbOribit = GameObject.Find("GarageCamera").GetComponent<TBOrbit>();

        camLocPos = Camera.main.transform.localPosition;
        camParentPos = Camera.main.transform.parent.position;
        camParentAngles = Camera.main.transform.parent.eulerAngles;
        camLocAngles = Camera.main.transform.localEulerAngles;


        // Counts garage entries; ShowUI shows an ad only when this count is 1.
        GameGlobalData.Singleton.garageSceneTimes++;

        DailyTaskCheck();
        // From here on FingerGestures consults ShouldProcessTouch, until OnDestroy clears it.
        FingerGestures.GlobalTouchFilter = ShouldProcessTouch;

    }

    /// <summary>
    /// Casts a ray from the UI camera through the touch point; a touch that hits any collider is
    /// rejected, so gestures pass only over empty UI space.
    /// </summary>
    bool ShouldProcessTouch(int fingerIndex, Vector2 position)
    {
        Ray ray = UICamera.mainCamera.ScreenPointToRay(position);
        bool isRaycasted = Physics.Raycast(ray, Mathf.Infinity);
        return isRaycasted == false;
    }

    /// <summary>
    /// last_login_date holds milliseconds as a string, and the literal "null" marks a first visit,
    /// which is stamped with the current time. The day count is elapsed time truncated: 1.9 days
    /// gives 1 and resets quests, while 23:00 to 01:00 the next night is 0.08 days and does not.
    /// </summary>
    private void DailyTaskCheck()
    {
        if (GameContext.Instance.last_login_date.Equals("null"))
        {
            GameContext.Instance.last_login_date = TimeUtility.DateTimeToMS(System.DateTime.Now).ToString();
        }
        double msTime;
        // If the stored string does not parse, no reset happens, but listening still starts below.
        if (double.TryParse(GameContext.Instance.last_login_date, out msTime))
        {
            DateTime oldTime = TimeUtility.MSToDateTime(msTime);
            int days = (int)System.DateTime.Now.Subtract(oldTime).TotalDays;
            if (days > 0)
            {
                Debugger.Log("Daily Task Fresh!");
                QuestListener.Singleton.ResetListening();
                GameContext.Instance.last_login_date = TimeUtility.DateTimeToMS(System.DateTime.Now).ToString();
            }
        }
        QuestListener.Singleton.StartListening();
    }

    /// <summary>
    /// ColorPage is opened and closed at once, so it is left closed before the other pages open.
    /// </summary>
    private void ShowUI()
    {
        TTUIPage.ShowPage<CommonTopPage>();
        MainPage mainPage = TTUIPage.ShowPage<MainPage>();

        TTUIPage.ShowPage<ColorPage>();
        TTUIPage.ClosePage<ColorPage>();

        // garageScene 1 opens the upgrade page, and 2 opens the mode page plus the career page in
        // "CAREER" mode; both are reset to 0 so the next entry opens only the main pages.
        if (GameGlobalData.Singleton.garageScene == 1)
        {
            UICommon.Singleton.ShowUpgradePage(true);
            GameGlobalData.Singleton.garageScene = 0;
        }
        else if (GameGlobalData.Singleton.garageScene == 2)
        {
            TTUIPage.ShowPage<ModePage>();
            if (GameGlobalData.Singleton.gameMode.Equals("CAREER"))
            {
                TTUIPage.ShowPage<CareerPage>();
            }
            GameGlobalData.Singleton.garageScene = 0;
        }

        //请求服务器主页数据
        if (PlatformInfo.IS_USE_ANDROID)
        {
            // On Android the SDK time request is sent; elsewhere the main page is told the network
            // is ready directly.
            SDKConnect.Singleton.GetTime();
        }
        else
        {
            mainPage.NetOkShow();
        }

        if (GameGlobalData.Singleton.garageSceneTimes == 1)
        {
            //进入车库首次播放插屏广告
            SDKConnect.Singleton.ShowAds();
        }
    }

    private void BackgroundMusicPlay()
    {
        // A new AudioSource is added on each call, so calling this twice leaves two sources on the
        // object.
        bg_ingame = gameObject.AddComponent<AudioSource>();
        AudioManager.Singleton.PlayMusic(bg_ingame, "m_ingame");
    }

    /// <summary>
    /// When the selected motor is not owned, the last owned index wins: owning indices 0 and 3 sets
    /// userMotoIndex to 3, and owning none sets 0.
    /// </summary>
    public void MotoCheck()
    {
        if (MotorParse.Singleton.curMotor.got == false)//判断载入时用户选中的车是否拥有
        {
            int pIndex = 0;
            for (int i = 0; i < MotorParse.Singleton.motorInfo.Count; i++)
            {
                if (MotorParse.Singleton.motorInfo[i].got == true)
                {
                    pIndex = i;
                }
            }
            GameGlobalData.Singleton.userMotoIndex = pIndex;
        }
    }

    /// <summary>
    /// The camera parent is snapped back to its captured pose, then the camera's local position is
    /// tweened over 0.5 s. Off the main page it is shifted 0.8 left and 0.3 up, so (0,1,-5) becomes
    /// (-0.8,1.3,-5).
    /// </summary>
    public void ChangeMotoCenter(bool isMainPage, bool isAutoRotate)
    {
        Vector3 toLoc = Vector3.zero;
        float dur = 0.5f;
        Ease easeType = Ease.InOutQuad;
        if (isMainPage)//返回首页
        {
            toLoc = camLocPos;
        }
        else
        {
            toLoc = camLocPos + (0.8f * Vector3.left + 0.3f * Vector3.up);
        }
        Camera.main.transform.parent.position = camParentPos;
        Camera.main.transform.parent.rotation = Quaternion.Euler(camParentAngles);
        Camera.main.transform.DOLocalMove(toLoc, dur)
                 .SetEase(easeType);
        if (tbOribit)
        {
            tbOribit.enabled = isAutoRotate;
            //自动旋转关闭需要一定延时
            if (isAutoRotate)
            {
                // With auto-rotate on, the orbit restarts from the captured angles and the local
                // rotation snaps back at once.
                tbOribit.Reset(camParentAngles);
                Camera.main.transform.localRotation = Quaternion.Euler(camLocAngles);
            }
            else
            {
                // With auto-rotate off, the orbit is disabled at once and the rotation is tweened
                // back; OnComplete sets enabled to false again.
                Camera.main.transform.DOLocalRotate(camLocAngles, dur, RotateMode.Fast)
                                     .SetEase(easeType)
                                     .OnComplete(delegate()
                                     {
                                         tbOribit.enabled = isAutoRotate;
                                     });
            }
        }
    }

    /// <summary>
    /// The effect is placed at the origin of EffectSpawn, which InitData finds.
    /// </summary>
    public void ShowUpgradeEffect()
    {
        GameObject effect = SingletonScript<ObjectPoolProvider>.Instance.CreateEx("Effects/shengji");
        effect.transform.parent = effectTsf;
        effect.transform.localPosition = Vector3.zero;
    }

}
