/*
 * When "OnSceneDone" is posted, queues map/map.xml as a sprite cache group through loadNextCache,
 * then loads MapScene once that group has finished; the subscription made in Start is removed in
 * OnDestroy.
 */
using UnityEngine.SceneManagement;
public class BaseLevelManager : BaseSceneManager
{
    protected override void Start()
    {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("OnSceneDone", onSceneDone);
    }

    protected virtual void onSceneDone(Notification nofification)
    {
        // The group lands in the static cache, which the next BaseSceneManager to run Start merges
        // into its assets.
        string[] url = { "map/map.xml" };
        ResManager.AssetType[] type = { ResManager.AssetType.Sprites };
        loadNextCache(url, type);
    }


    protected override void AfterCacheLoaded()
    {
        SceneManager.LoadScene("MapScene");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("OnSceneDone", onSceneDone);
    }
}
