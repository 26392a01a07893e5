/*
 * Switches scenes behind a loading page. EnterScene picks the scene's preload and loaded callbacks
 * and starts Enter, which clears pages and timers, loads an intermediate Loading scene and asks
 * ResourcesManager for the target level. The level's completion callback starts LoadCompelete,
 * which runs the preload function to fill the pool provider's lists and loads one queued asset per
 * frame. Meanwhile Update turns the counts into a percentage for LoadingPage. Once minLoadTime has
 * passed, LoadCompelete calls the loaded function and FinishLoading resets the state shared by
 * Update and both coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSceneManager : TUGlobalSingleton<GameSceneManager>
{

    #region Members

    public enum SceneType { Main, Playing, test }

    /// <summary>
    /// The minimum number of seconds the loading page stays up. EnterScene resets it to 1, or to 3
    /// for Main.
    /// </summary>
    public float minLoadTime = 1;

	private LoadingPage loadingPage;
    private WaitForEndOfFrame oneFrame = new WaitForEndOfFrame();
    private bool isComplete = false;
    private bool isLoadComplete = false;
    private bool isLoading = false;
    private ResourceAsyncOperation operation;
    private AsyncOperation loadingOperation;
    private float progress = 0;
    private float sumTime = 0;
    /// <summary>
    /// Counts of assets loaded and assets queued. needLoadCount starts at 1 so the progress
    /// division never divides by zero.
    /// </summary>
    private float loadCount = 0;
    private float needLoadCount = 1;
    public SceneType curScene = SceneType.test;
    private Transform gameObjectPool;
    private Transform uiPool;
    private List<GameObject> gos = new List<GameObject>();
    #endregion

    #region Callbacks

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// While loading, progress is built from three shares: up to 20 from the Loading scene, a fifth
    /// of operation.Prograss, and up to 50 from queued assets; isLoadComplete forces 100. Example:
    /// a finished Loading scene (20), Prograss 50 (10) and 3 of 6 assets (25) give 55.
    /// </summary>
    void Update()
    {
        if (!isLoading)
            return;

		// The page is fetched on one frame, and progress is written from the next frame on.
		if(loadingPage == null)
		{
			loadingPage = TTUIPage.GetPageInstance<LoadingPage>();
		}
		else
		{
	        progress = 0;

	        if (loadingOperation != null)
	            progress += loadingOperation.progress * 100 * 0.2f;

	        if (operation != null)
	            progress += operation.Prograss * 0.2f;

	        progress += loadCount * 100 / needLoadCount * 0.5f;

	        if (isLoadComplete)
	            progress = 100;

            loadingPage.progress = progress;
		}

        // sumTime counts scaled seconds since Enter started. Once it passes minLoadTime,
        // isComplete lets LoadCompelete finish.
        if(sumTime > minLoadTime)
        {
            isComplete = true;
		}
		else
		{
			sumTime += Time.deltaTime;
		}
	}

#endregion

#region Methods

    /// <summary>
    /// The time scale is forced to 1 because a pause leaves it at 0, and Update times the load with
    /// scaled deltaTime. curScene is set at once, before loading finishes.
    /// </summary>
    public void EnterScene(SceneType type)
    {
        Time.timeScale = 1;
        minLoadTime = 1;
        switch (type)
        {
            case SceneType.Main:
                minLoadTime = 3;
                StartCoroutine(Enter(type.ToString(), GarageControllor.Preload,() => {TUSingleton<GarageControllor>.Singleton.Loaded(); }));
                break;
            case SceneType.Playing:
                StartCoroutine(Enter(type.ToString(), GameControllor.Preload,() => { TUSingleton<GameControllor>.Singleton.Loaded(); }));
                break;
            case SceneType.test:
                StartCoroutine(Enter(type.ToString(),null,null));
                break;
            default:
                break;
        }
        curScene = type;
    }

    /// <summary>
    /// Resets the flags and the timer first so a previous load cannot end this one early.
    /// </summary>
    IEnumerator Enter(string levelName,System.Action preloadfunc,System.Action loadedfunc)
    {
        isLoading = true;
        isComplete = false;
        isLoadComplete = false;
        sumTime = 0;
        TTUIPage.ShowPage<LoadingPage>();

        TTUIPage.CloseAllPage();

        TUSingleton<SmartTimer>.Singleton.Clear();

        // Only devices that are not low-end release audio and all resources first, and they wait
        // for ReleaseAll to finish.
        if (!AndroidManager.Instance.IsLowPhone())
        {
            TUSingleton<AudioManager>.Singleton.Release();
            yield return TUGlobalSingleton<ResourcesManager>.Singleton.ReleaseAll();
        }

        // The Loading scene replaces the current one first, so the old scene is unloaded before
        // the target loads.
        loadingOperation = Application.LoadLevelAsync("Loading");

        while (!loadingOperation.isDone)
        {
            yield return null;
        }

        // The lists are emptied before the preload function refills them, so the previous scene's
        // entries are not loaded again.
        jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Clear ();
        jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Clear ();
        jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Clear ();
        jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Clear ();

        Debugger.Log(string.Format("scene: {0}!", levelName));
        // Enter ends here; the rest runs in LoadCompelete when the level load calls back.
        operation = TUGlobalSingleton<ResourcesManager>.Singleton.LoadLevel(levelName, () => {
            Debugger.Log("finished callback!");
            StartCoroutine(LoadCompelete(preloadfunc,loadedfunc));
        }, true, false);
    }

    IEnumerator LoadCompelete(System.Action preloadfunc,System.Action loadedfunc)
    {
        // New parent objects hold the pooled instances in the new scene.
        gameObjectPool = new GameObject("_PoolGameObject").transform;
        uiPool = new GameObject("_PoolUI").transform;

        if(preloadfunc != null)
            preloadfunc();

        needLoadCount = jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Count + jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Count + jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Count+ jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Count;
        // With nothing queued, the counts are set to 1 of 1 so the asset share of progress reads
        // full.
        if (needLoadCount == 0)
        {
            needLoadCount = 1;
            loadCount = 1;
        }

        gos.Clear();

        for (int i = 0; i < jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects.Count; i++)
        {
            string path = jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadGameobjects[i];

            // Each prefab is instantiated once, and all of them are returned through DestroyEx
            // after the loop.
            GameObject go = jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.CreateEx(path, gameObjectPool);
            if(go)
                gos.Add(go);
			else
				Debugger.LogError (string.Format ("asset wrong:{0}", path));
            loadCount++;
            // Loading one asset per frame keeps frames short and lets Update redraw the progress.
            yield return oneFrame;
        }

        for(int i = 0;i < gos.Count;i++)
        {
            jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.DestroyEx(gos[i]);
        }

        for (int i = 0; i < jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadUIs.Count; i++)
        {
            string path = jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadUIs[i];

            // Each UI panel is created and handed straight back to the pool; a failed create is
            // not logged here.
            jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.DestroyEx(jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.CreateEx(path, uiPool));

            loadCount++;
            yield return oneFrame;
        }

        for (int i = 0; i < jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadTextures.Count; i++)
        {
            string path = jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadTextures[i];

			// Textures and clips are only loaded, not instantiated. A null result is logged and
			// loading carries on.
			if(TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture2D>(path) == null)
                Debugger.LogError(string.Format("asset wrong:{0}", path));

            loadCount++;
            yield return oneFrame;
        }

        for (int i = 0; i < jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadAudios.Count; i++)
        {
            string path = jalriNor.Unity.SingletonScript<ObjectPoolProvider>.Instance.preloadAudios[i];

            if (TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<AudioClip>(path) == null)
                Debugger.LogError(string.Format("asset wrong:{0}", path));

            loadCount++;
            yield return oneFrame;
        }

        // Waits until minLoadTime has passed, even if every asset loaded sooner.
        while (!isComplete)
        {
            yield return 0;
        }
		
        isLoadComplete = true;
		// Shows 100% for a quarter second before loadedfunc, such as GameControllor.Loaded, starts
		// the scene.
		yield return new WaitForSeconds (0.25f);
        if (loadedfunc != null)
            loadedfunc();
            
        FinishLoading();
    }

    /// <summary>
    /// Stops the progress work in Update and restores the counters to their starting values for the
    /// next load.
    /// </summary>
    void FinishLoading()
    {
        isLoading = false;
        operation = null;
        loadingOperation = null;
        loadCount = 0;
        needLoadCount = 1;

        TTUIPage.ClosePage<LoadingPage>();
    }

#endregion
}
