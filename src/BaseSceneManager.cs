/*
 * Loads the assets a scene or panel needs, joining its own newAssets with a static cache group
 * that the previous screen loaded for it through loadNextCache. Start clears that group's cached
 * flags when isCleanCache is set. SetAllAssets then loads newAssets, builds the combined assets
 * array, hands the static cache off by nulling it, and initialises every DynamicAsset under the
 * showObject roots. When those finish, OnLoadComplete posts "LoadedComplate", which BaseLayer
 * listens for. A screen preparing the next one calls loadNextCache; when it completes, the group
 * is marked cached and AfterCacheLoaded runs.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class BaseSceneManager : MonoBehaviour
{
    public static string prevSceneName = string.Empty;

    /// <summary>
    /// Shared by all instances: loadNextCache fills it and the next SetAllAssets takes it and sets
    /// it back to null, so only one pending cache group exists at a time.
    /// </summary>
    static ResManager.Asset[] cacheAssets = null;

    //记录此面板界面加载的资源
    [Header("可以手动面板加载，如果需要在上个界面预加载一般留空，当前界面加载请赋值")]
    public ResManager.Asset[] newAssets = null;

    ResManager.Asset[] allAssets = null;
    /// <summary>
    /// 所有资源包括new和cache
    /// </summary>
    public ResManager.Asset[] assets
    {
        get
        {
            return allAssets;
        }
    }

    //记录是否清除此界面已加载的缓存
    [Header("记录是否清除此界面已加载的缓存")]
    public bool isCleanCache = true;
    DynamicAsset[] preloadDyAssets = null;
    [Tooltip("面板中有DynamicAsset脚本的物体的父节点 如Canva（自动遍历父节点下所有节点并动态显示）")]
    public GameObject[] showObject = null;
    List<DynamicAsset> dynamicAssetList = new List<DynamicAsset>();

    protected virtual void Start()
    {
        CleanAssetCache();
        SetAllAssets();
    }

    protected void loadNextCache(string[] url, ResManager.AssetType[] type)
    {
        if (url == null)
        {
            CacheLoaded();
        }
        else
        {
            if (url.Length != type.Length)
            {
                Debug.LogError("请检查缓存路径和方式数组不对应！！");
            }
            if (url.Length == 0)
            {
                CacheLoaded();
            }
            else
            {
                List<ResManager.Asset> cacheList = new List<ResManager.Asset>();
                for (int i = 0; i < url.Length; i++)
                {
                    // Every cache entry is read from StreamingAssets, with its type taken from the
                    // same index in type.
                    cacheList.Add(new ResManager.Asset(url[i], type[i], ResManager.AssetPath.StreamingAssets, false));
                }
                // Kept in the static field so it outlives this object and the scene change that
                // AfterCacheLoaded may trigger.
                cacheAssets = cacheList.ToArray();
                if (cacheAssets != null && cacheAssets.Length > 0)
                {
                    ResManager.Instance.LoadGroup(cacheAssets, CacheLoaded);
                }
                else
                {
                    CacheLoaded();
                }
            }
        }
    }

    /// <summary>
    /// Called with the loaded group, or with no argument when there was nothing to load; flags are
    /// set only for a non-empty group, but AfterCacheLoaded runs in both cases.
    /// </summary>
    void CacheLoaded(ResManager.Asset[] assets = null)
    {
        if (assets != null && assets.Length > 0)
        {
            foreach (var item in assets)
            {
                item.cached = true;
            }
        }
        AfterCacheLoaded();
    }

    protected virtual void AfterCacheLoaded()
    {
    }

    protected void SetAllAssets()
    {
        if (newAssets != null && newAssets.Length > 0)
        {
            // The callback may run after the reset at the end of this method, so it reads the
            // cache it was handed here.
            ResManager.Asset[] cache = cacheAssets;
            ResManager.Instance.LoadGroup(newAssets, (ResManager.Asset[] a) =>
            {
                if (cache != null && cache.Length > 0)
                {
                    // Own assets come first, then the cache: with 2 newAssets and 3 cache entries,
                    // slots 0–1 hold newAssets[0..1] and slots 2–4 hold cache[0..2].
                    allAssets = new ResManager.Asset[newAssets.Length + cache.Length];
                    for (int i = 0; i < newAssets.Length + cache.Length; i++)
                    {
                        if (i < newAssets.Length)
                        {
                            allAssets[i] = newAssets[i];
                        }
                        else
                        {
                            allAssets[i] = cache[i - newAssets.Length];
                        }
                    }
                }
                else
                {
                    // Clone gives assets its own array, though the Asset elements are shared with
                    // newAssets.
                    allAssets = (ResManager.Asset[])newAssets.Clone();
                }

                LoadDynamicAssets();
            });
        }
        else if (cacheAssets != null && cacheAssets.Length > 0)
        {
            // With no own assets, the cache group alone becomes assets without a second load,
            // since loadNextCache already loaded it.
            allAssets = (ResManager.Asset[])cacheAssets.Clone();
            LoadDynamicAssets();
        }
        else
        {
            LoadDynamicAssets();
        }

        // Runs right after LoadGroup is started, not after it finishes, so any screen whose Start
        // runs later finds no cache.
        if (cacheAssets != null)
        {
            cacheAssets = null;
        }
    }

    void LoadDynamicAssets()
    {
        //自动获取所有DynamicAsset
        SetAssetsInChild();
        // If nothing was collected, completion is signalled at once instead of waiting on
        // DynamicAsset.Init.
        if (preloadDyAssets != null && preloadDyAssets.Length > 0)
        {
            DynamicAsset.Init(preloadDyAssets, OnLoadComplete);
        }
        else
        {
            OnLoadComplete();
        }
    }
    /// <summary>
    /// Collects DynamicAsset components under every showObject root into dynamicAssetList; results
    /// accumulate across calls because dynamicAssetList is never cleared.
    /// </summary>
    void SetAssetsInChild()
    {
        if (showObject != null && showObject.Length > 0)
        {
            foreach (var item in showObject)
            {
                if (item)
                {
                    // Overwritten for each root; after the loop it is replaced by the whole
                    // accumulated list.
                    preloadDyAssets = item.GetComponentsInChildren<DynamicAsset>();
                    dynamicAssetList.AddRange(preloadDyAssets);
                }
            }
            preloadDyAssets = dynamicAssetList.ToArray();
        }
    }

    void CleanAssetCache()
    {
        // Only the flags are reset; the array itself is still handed to SetAllAssets right after,
        // and with isCleanCache off the entries stay marked cached.
        if (isCleanCache && cacheAssets != null && cacheAssets.Length > 0)
        {
            foreach (var item in cacheAssets)
            {
                item.cached = false;
            }
        }
    }

    protected virtual void OnLoadComplete()
    {
        // Sent with a null payload, so listeners only learn that loading finished.
        SingleTon<NotificationCenter>.Instance.postNotificationEvent("LoadedComplate", null);
    }

    protected virtual void OnDestroy()
    {


    }
}
