/*
 * Waits for the "jumpNextScene" notification, then has the base scene manager cache the level 6
 * book sprite sheet and loads BookScene once AfterCacheLoaded runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level6OpenningManager : BaseSceneManager
{
    protected override void Start()
    {
        base.Start();
       
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jumpNextScene", ChangeScene);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removing the handler here stops a later notification from reaching this destroyed
        // manager.
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jumpNextScene", ChangeScene);
    }
    void ChangeScene(Notification no)
    {
        string[] paths = { "levels/level6/book_game.xml"};
        // This array is paired by index with paths, so the two must keep the same length.
        ResManager.AssetType[] assetTypes = { ResManager.AssetType.Sprites};
        loadNextCache(paths, assetTypes);
    }
    protected override void AfterCacheLoaded()
    {
        SceneManager.LoadScene("BookScene");
    }
}
