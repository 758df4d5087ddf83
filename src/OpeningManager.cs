/*
 * On "jump2Map", caches the map sprite sheet and loads MapScene; MapUI later reads its level
 * sprites from that same "map/map.xml" sheet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpeningManager : BaseSceneManager
{

    protected override void Start()
    {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jump2Map", changeScene);
    }

    void changeScene(Notification no)
    {
        string[] paths = { "map/map.xml" };
        ResManager.AssetType[] assetTypes = { ResManager.AssetType.Sprites };
        loadNextCache(paths, assetTypes);
    }
    protected override void AfterCacheLoaded()
    {
        SceneManager.LoadScene("MapScene");
    }


    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The handler is removed so a later "jump2Map" does not reach this destroyed manager.
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jump2Map", changeScene);
    }
}
