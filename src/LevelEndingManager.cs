/*
 * Waits for the "jumpNextScene" notification, preloads the map sprite sheet through loadNextCache,
 * and AfterCacheLoaded then loads MapScene asynchronously. The listener registered in Start is
 * removed in OnDestroy.
 */
using UnityEngine;

public class LevelEndingManager : BaseSceneManager {

	// Use this for initialization
	protected override void Start () {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jumpNextScene", changeScene);
	}

    public void changeScene(Notification notifi)
    {
        //跳转到地图场景

        string[] resourcePath = new string[] { "map/map.xml" };
        // This is a one-element array that matches resourcePath entry for entry.
        ResManager.AssetType[] resourceType = new ResManager.AssetType[] { ResManager.AssetType.Sprites};
        loadNextCache(resourcePath, resourceType);
    }
    protected override void AfterCacheLoaded()
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MapScene");
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jumpNextScene", changeScene);
    }
}
