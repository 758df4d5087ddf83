/*
 * Serves two exits through the shared cache loader. isMap stays true on the normal path, which
 * AfterCacheLoaded hands to the base class. A "jump2End" notification clears it, preloads three
 * Spine character textures and then loads "Level1EndingScene".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level1Manager : BaseLevelManager
{
    bool isMap = true;
    protected override void Start()
    {
        base.Start();
        prevSceneName = "Level1Page";
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jump2End", Jump2End);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jump2End", Jump2End);
    }
    void Jump2End(Notification no)
    {
        // Must be cleared before loadNextCache so AfterCacheLoaded picks the ending scene when
        // caching finishes.
        isMap = false;
        string[] url = new string[] { "SpineRes/elissa/skeleton.png", "SpineRes/rebecca/skeleton.png", "SpineRes/rebecca/skeleton2.png" };
        ResManager.AssetType[] type = new ResManager.AssetType[] {
            ResManager.AssetType.Texture2D,
            ResManager.AssetType.Texture2D,
            ResManager.AssetType.Texture2D
        };
        this.loadNextCache(url, type);
    }

    protected override void AfterCacheLoaded()
    {
        // Only the "jump2End" path sets isMap to false; every other load goes through the base
        // behavior.
        if (isMap)
        {
            base.AfterCacheLoaded();
        }
        else
        {
            SceneManager.LoadScene("Level1EndingScene");
        }
    }
}
