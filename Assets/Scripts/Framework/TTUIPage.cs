using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UIType { Normal, Fixed, PopUp, None }
public enum UIMode { HideOther, NeedBack, NoNeedBack }
public enum UILife { UnGlobal, Global }
public enum UILayer { LAYER0, LAYER1, LAYER2, LAYER3, LAYER9 = 9 }

/// <summary>
/// A UI page: a plain object over a view prefab loaded through delegateSyncLoadUI and kept under
/// TTUIRoot. One instance per page type, reused between showings. Normal and PopUp pages that
/// need back are kept in CurrentPageNodes; a HideOther page hides those under it until it
/// closes (a NoNeedBack page, such as a transfer mask or a countdown, plays on); Fixed and None
/// pages overlay the others. UnGlobal pages go with the scene.
/// </summary>
public class TTUIPage
{
    public static Func<string, GameObject> delegateSyncLoadUI;
    public static List<TTUIPage> CurrentPageNodes = new List<TTUIPage>();
    private static readonly Dictionary<Type, TTUIPage> allPages = new Dictionary<Type, TTUIPage>();

    public UIType type;
    public UIMode mode;
    public UILife life;
    public UILayer layer;
    public string prefabName;
    public GameObject gameObjectCached;
    public Transform transformCached;
    public TTUIEffectItem effectItem;
    internal bool needUpdateStart;

    public TTUIPage(UIType type, UIMode mode, UILife life, UILayer layer)
    {
        this.type = type;
        this.mode = mode;
        this.life = life;
        this.layer = layer;
    }

    /// <summary>Once, after the view is loaded.</summary>
    public virtual void Awake() { }
    /// <summary>Each time the page is shown.</summary>
    public virtual void Active() { }
    /// <summary>The first frame after the page is shown.</summary>
    public virtual void UpdateStart() { }
    /// <summary>Each frame while the page is shown.</summary>
    public virtual void Update() { }
    /// <summary>When the page is closed or hidden by a HideOther page.</summary>
    public virtual void Hide() { }

    public bool isActive()
    {
        return gameObjectCached != null && gameObjectCached.activeSelf;
    }

    private bool InBackStack { get { return (type == UIType.Normal || type == UIType.PopUp) && mode != UIMode.NoNeedBack; } }

    private void Show()
    {
        if (gameObjectCached == null)
        {
            gameObjectCached = delegateSyncLoadUI(prefabName);
            transformCached = gameObjectCached.transform;
            transformCached.SetParent(TTUIRoot.Instance.transform, false);
            effectItem = new TTUIEffectItem(transformCached);
            Awake();
        }
        if (InBackStack)
        {
            CurrentPageNodes.Remove(this);
            CurrentPageNodes.Add(this);
        }
        if (mode == UIMode.HideOther)
        {
            foreach (TTUIPage other in allPages.Values.ToArray())
                if (other != this && other.isActive() && other.InBackStack)
                    other.HideSelf();
        }
        Activate();
    }

    private void Activate()
    {
        gameObjectCached.SetActive(true);
        needUpdateStart = true;
        Active();
    }

    private void HideSelf()
    {
        Hide();
        gameObjectCached.SetActive(false);
    }

    private void Close()
    {
        bool wasTop = CurrentPageNodes.Count > 0 && CurrentPageNodes[CurrentPageNodes.Count - 1] == this;
        CurrentPageNodes.Remove(this);
        if (isActive()) HideSelf();
        if (!wasTop) return;
        // Brings back what this page covered: the pages below it down to the first HideOther one.
        for (int i = CurrentPageNodes.Count - 1; i >= 0; i--)
        {
            TTUIPage below = CurrentPageNodes[i];
            if (!below.isActive()) below.Activate();
            if (below.mode == UIMode.HideOther) break;
        }
    }

    public static T ShowPage<T>() where T : TTUIPage, new()
    {
        TTUIPage page;
        if (!allPages.TryGetValue(typeof(T), out page))
        {
            page = new T();
            allPages[typeof(T)] = page;
        }
        page.Show();
        return (T)page;
    }

    public static T GetPageInstance<T>() where T : TTUIPage
    {
        TTUIPage page;
        return allPages.TryGetValue(typeof(T), out page) ? (T)page : null;
    }

    /// <summary>Back: closes the top page, unless it is the last one.</summary>
    public static void ClosePage()
    {
        if (CurrentPageNodes.Count <= 1) return;
        CurrentPageNodes[CurrentPageNodes.Count - 1].Close();
    }

    public static void ClosePage(TTUIPage page)
    {
        if (page != null) page.Close();
    }

    public static void ClosePage<T>() where T : TTUIPage
    {
        ClosePage(GetPageInstance<T>());
    }

    /// <summary>Closes every page that goes with the scene and lets go of it; Global pages stay.</summary>
    public static void CloseAllPage()
    {
        foreach (TTUIPage page in allPages.Values.ToArray())
        {
            if (page.life == UILife.Global) continue;
            if (page.isActive()) page.HideSelf();
            if (page.gameObjectCached != null) UnityEngine.Object.Destroy(page.gameObjectCached);
            allPages.Remove(page.GetType());
        }
        CurrentPageNodes.RemoveAll(p => p.life != UILife.Global);
    }

    /// <summary>Runs UpdateStart and Update of the shown pages and their effect steps; TTUIRoot calls it each frame.</summary>
    internal static void UpdateAll()
    {
        foreach (TTUIPage page in allPages.Values.ToArray())
        {
            if (!page.isActive()) continue;
            if (page.needUpdateStart)
            {
                page.needUpdateStart = false;
                page.UpdateStart();
            }
            if (page.isActive()) page.Update();
            if (page.effectItem != null) page.effectItem.Tick();
        }
    }
}
