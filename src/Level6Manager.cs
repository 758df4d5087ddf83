using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;
using Spine;

public class Level6Manager : BaseLevelManager
{
	/// <summary>
	/// Listens for "jump2End", which Level6Controller posts when Next is clicked.
	/// </summary>
	protected override void Start () {
        base.Start();

        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jump2End", Jump2End);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Records the page to return to from the next scene.
        BaseSceneManager.prevSceneName = "Level6Page";

        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jump2End", Jump2End);
    }

    private void Jump2End(Notification no)
    {
        // Preloads the next scene's texture, then AfterCacheLoaded changes the scene.
        string[] paths = { "SpineRes/elissa/skeleton.png" };
        ResManager.AssetType[] assetTypes = { ResManager.AssetType.Texture2D };
        this.loadNextCache(paths, assetTypes);
    }

    protected override void AfterCacheLoaded()
    {
        SceneManager.LoadScene(MyScenesConfigs.Level6EndingScene);
    }
}
