/*
 * Moves from Level 6 to its ending scene: on jump2End it queues a texture preload and, once that
 * is loaded, opens the ending instead of the base manager's default route.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Spine;

public class Level6Manager : BaseLevelManager
{
    bool isMap = true;
	protected override void Start () {
        base.Start();

        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jump2End", Jump2End);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Records this page as the previous scene when the level is torn down.
        BaseSceneManager.prevSceneName = "Level6Page";

        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jump2End", Jump2End);
    }

    private void Jump2End(Notification no)
    {
        // Preloads the ending's texture; with isMap cleared, AfterCacheLoaded opens the ending, not the map.
        isMap = false;
        string[] paths = { "SpineRes/elissa/skeleton.png" };
        ResManager.AssetType[] assetTypes = { ResManager.AssetType.Texture2D };
        this.loadNextCache(paths, assetTypes);
    }

    protected override void AfterCacheLoaded()
    {
        // Without a jump2End, the base behavior runs.
        if (isMap)
        {
            base.AfterCacheLoaded();
            return;
        }
        SceneManager.LoadScene(MyScenesConfigs.Level6EndingScene);
    }
}
