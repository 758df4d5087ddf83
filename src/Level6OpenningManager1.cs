/*
 * Waits for the "jumpNextScene" notification, then caches the level 6 banner and use sheets and
 * the necklace skeleton texture. It loads the sixth level scene after the base scene manager
 * reports that the cache is loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level6OpenningManager1 :BaseSceneManager {

    protected override void Start()
    {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jumpNextScene", ChangeScene);
    }



    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jumpNextScene", ChangeScene);
    }


    void ChangeScene(Notification no)
    {
        string[] paths = {"levels/level6/level6_banner1.xml", "levels/level6/level6_banner2.xml", "levels/level6/level6_use.xml","SpineRes/necklace/skeleton.png" };
        // The three xml sheets load as Sprites and the lone png as a single Sprite; the entries
        // match the paths above by position.
        ResManager.AssetType[] assetTypes = {ResManager.AssetType.Sprites, ResManager.AssetType.Sprites,ResManager.AssetType.Sprites, ResManager.AssetType.Sprite };
        loadNextCache(paths, assetTypes);
    }
    protected override void AfterCacheLoaded()
    {
        // The index is zero-based, so 5 picks the sixth entry of LevelScenes.
        SceneManager.LoadScene(MyScenesConfigs.LevelScenes[5]);
    }

}
