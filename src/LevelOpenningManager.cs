/*
 * On "jumpNextScene", caches the current level's two banner sheets and then loads that level's
 * scene asynchronously. Level 1 loads with no assets.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelOpenningManager : BaseSceneManager
{
    /// <summary>
    /// The value is read once when the component is created, so later changes to
    /// AppConfigs.levelNum are not seen here.
    /// </summary>
    int levelNum = AppConfigs.levelNum;
    protected override void Start()
    {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jumpNextScene", changeScene);
    }
    public void changeScene(Notification notifi)
    {
        if (levelNum == 1)
        {
            loadNextCache(null, null);
        }
        else
        {
            // For example, levelNum 3 gives "levels/level3/level3_banner1.xml" and
            // "levels/level3/level3_banner2.xml".
            string[] paths = { "levels/level" + levelNum + "/level" + levelNum + "_banner1.xml", "levels/level" + levelNum + "/level" + levelNum + "_banner2.xml" };
            ResManager.AssetType[] assetTypes = { ResManager.AssetType.Sprites, ResManager.AssetType.Sprites };
            loadNextCache(paths, assetTypes);
        }
    }
    protected override void AfterCacheLoaded()
    {
        // levelNum counts from 1, so subtracting 1 gives the zero-based scene index.
        SceneManager.LoadSceneAsync(MyScenesConfigs.LevelScenes[levelNum - 1]);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jumpNextScene", changeScene);
    }
}
