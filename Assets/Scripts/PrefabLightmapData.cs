/*
 * Captures the lightmap index and tiling offset of each eligible child renderer in a prefab, and
 * reapplies them when the prefab wakes. Add and Delete put the prefab's lightmap texture into, or
 * clear it from, its slot in LightmapSettings. Start tints the collected materials with the
 * time-of-day light colour. All runtime work is skipped on low-end phones, and high-end phones
 * also static-batch the prefab after the lightmap data has been restored.
 */
using System.Collections.Generic;
using UnityEngine;
using wh;
using wh.Utility;

public class PrefabLightmapData : MonoBehaviour
{
    [System.Serializable]
    public class RendererInfo
    {
        public Renderer rd;
        public int lightmapIndex;
        public Vector4 lightmapTilingOffset;
    }

    /// <summary>
    /// Renderers on this layer are left out of capture, restore and tinting.
    /// </summary>
    private const int UNCOMBINE_LAYER = 13;

    /// <summary>
    /// Slot in LightmapSettings.lightmaps, and the suffix of the texture path,
    /// "LightmapTexture/Playing-" plus the index.
    /// </summary>
    [SerializeField]
    public int lightmapIndex = 0;
    [SerializeField]
    public RendererInfo[] rendererList;
    public List<Material> mats = new List<Material>();
    private Texture2D lightmapTexs;

    /// <summary>
    /// Two passes are used: the first counts the enabled renderers that are not on the excluded
    /// layer to size the array, and the second records the static ones among them.
    /// </summary>
    public void SaveLightmap()
    {
        Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>(true);
        int enabledNum = 0;
        for (int i = 0; i < allRenderers.Length; i++)
        {
            if (allRenderers[i].enabled && allRenderers[i].gameObject.layer != UNCOMBINE_LAYER)
            {
                enabledNum++;
            }
        }
        rendererList = new RendererInfo[enabledNum];
        int index = 0;
        for (int i = 0; i < allRenderers.Length; i++)
        {
            if (allRenderers[i].enabled && allRenderers[i].gameObject.layer != UNCOMBINE_LAYER)
            {
                // Each eligible renderer is given this component's lightmapIndex before its values
                // are copied, so every recorded entry carries that index.
                allRenderers[i].lightmapIndex = lightmapIndex;
                RendererInfo info = new RendererInfo();
                if(!allRenderers[i].gameObject.isStatic)
                {
                    continue;
                }
                info.rd = allRenderers[i];
                info.lightmapIndex = allRenderers[i].lightmapIndex;
                info.lightmapTilingOffset = allRenderers[i].lightmapTilingOffset;
                rendererList[index] = info;
                index++;
            }
            else
            {
                Debugger.Log(string.Format("[Lightmap] {0} is disable or layer is unCombine!", allRenderers[i]));
            }
        }
    }

    private void Awake()
    {
        if (!AndroidManager.Instance.IsLowPhone())
        {
            // The per-renderer lightmap values are restored before StaticBatchingUtility.Combine
            // merges the child meshes.
            this.LoadLightmap();
            if (AndroidManager.Instance.IsHighPhone())
                StaticBatchingUtility.Combine(this.gameObject);
        }
    }

    void Start()
    {
        if (!AndroidManager.Instance.IsLowPhone())
        {
            // Materials are collected and then tinted; Start runs after Awake, so the lightmap
            // restore has already happened.
            this.GetMaterials();
            this.FreshMaterials();
        }
    }

    void FreshMaterials()
    {
        // Tinting happens only while a TimeOfDayControllor instance exists; each material's
        // "_Color" receives its current light colour.
        if (TUSingleton<TimeOfDayControllor>.Singleton)
        {
            for (int index = 0; index < this.mats.Count; index++)
            {
                this.mats[index].SetColor("_Color", TUSingleton<TimeOfDayControllor>.Singleton.GetLightColor());
            }
        }
    }

    public void Add()
    {
        if (!AndroidManager.Instance.IsLowPhone())
        {
            // The texture is loaded once and cached for later Add calls.
            if (null == this.lightmapTexs)
            {
                string path = "LightmapTexture/Playing-" + this.lightmapIndex;
                this.lightmapTexs = TUGlobalSingleton<ResourcesManager>.Singleton.LoadImmediate<Texture>(path) as Texture2D;
            }
            LightmapSettings.lightmapsMode = LightmapsMode.Single;
            // The lightmaps array is edited and assigned back so that Unity applies the change;
            // lightmapIndex must lie within the current array, or the indexing throws.
            LightmapData[] d = LightmapSettings.lightmaps;
            d[this.lightmapIndex].lightmapFar = this.lightmapTexs;
            LightmapSettings.lightmaps = d;
        }
    }

    public void Delete()
    {
        if (!AndroidManager.Instance.IsLowPhone())
        {
            LightmapData[] d = LightmapSettings.lightmaps;
            // Only the far texture of this slot is cleared; the cached texture stays loaded for a
            // later Add.
            d[this.lightmapIndex].lightmapFar = null;
            LightmapSettings.lightmaps = d;
        }
    }

    void LoadLightmap()
    {
        // An empty capture only logs the prefab name and leaves the renderers as they are.
        if (this.rendererList == null || this.rendererList.Length == 0)
        {
            Debugger.Log(this.gameObject.name + "lightmap info is null!");
            return;
        }

        Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>(true);
        for (int outIndex = 0; outIndex < allRenderers.Length; outIndex++)
        {
            if (allRenderers[outIndex].enabled && allRenderers[outIndex].gameObject.layer != UNCOMBINE_LAYER)
            {
                for (int inIndex = 0; inIndex < this.rendererList.Length; inIndex++)
                {
                    // Renderers are matched by reference against the captured list; those that are
                    // not found keep their current lightmap values.
                    if (allRenderers[outIndex].Equals(this.rendererList[inIndex].rd))
                    {
                        allRenderers[outIndex].lightmapIndex = this.rendererList[inIndex].lightmapIndex;
                        allRenderers[outIndex].lightmapTilingOffset = this.rendererList[inIndex].lightmapTilingOffset;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Appends each distinct material of the eligible renderers to mats; the list is never cleared,
    /// so repeated calls only add materials not already present.
    /// </summary>
    void GetMaterials()
    {
        Renderer[] allRenderers = this.GetComponentsInChildren<Renderer>(true);
        for (int outIndex = 0; outIndex < allRenderers.Length; outIndex++)
        {
            if (allRenderers[outIndex].enabled && allRenderers[outIndex].gameObject.layer != UNCOMBINE_LAYER)
            {
                var mateiral = MonoUtility.GetMaterial(allRenderers[outIndex]);
                if (!this.mats.Contains(mateiral))
                {
                    this.mats.Add(MonoUtility.GetMaterial(allRenderers[outIndex]));
                }
            }
        }
    }
}
