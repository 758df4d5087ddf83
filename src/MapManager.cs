/*
 * Handles leaving the map. Each path caches assets first, and AfterCacheLoaded then loads a scene
 * chosen by sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MapManager : BaseSceneManager {

	protected override void Start()
	{
		base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jumpToGuide", Jump2Guide);
		
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jumpToGuide", Jump2Guide);
	}

	/// <summary>
	/// Stays "home" unless the jumpToGuide notification arrives; any other value leads to
	/// GuideScene.
	/// </summary>
	private string sceneName = "home";

    void Jump2Guide(Notification no)
	{
		sceneName = "story";

		string[] url = new string[1];
		url[0] = "guide/guide.xml";
		ResManager.AssetType[] type = new ResManager.AssetType[1];
		type[0] = ResManager.AssetType.Sprites;

		this.loadNextCache(url, type);

		BaseSceneManager.prevSceneName = "GuideScene";
	}

	public void OnHomeClicked()
	{
		// Caches the home atlas plus two skeleton textures; the url and type arrays must stay the
		// same length and in matching order.
		string[] url = new string[3];

		url[0] = "home/home.xml";

		url[1] = "SpineRes/home/b/skeleton.png";

		url[2] = "SpineRes/home/g/skeleton.png";
		ResManager.AssetType[] type = new ResManager.AssetType[3];
		type[0] = ResManager.AssetType.Sprites;
		type[1] = ResManager.AssetType.Texture2D;
		type[2] = ResManager.AssetType.Texture2D;
		this.loadNextCache(url, type);
	}

	protected override void AfterCacheLoaded()
	{
		base.AfterCacheLoaded();
		// With sceneName "home", prevSceneName is set to MapScene before HomeScene loads;
		// otherwise GuideScene loads.
		if (sceneName == "home")
		{
			BaseSceneManager.prevSceneName = "MapScene";
			SceneManager.LoadSceneAsync("HomeScene");
		}
		else
		{
			BaseSceneManager.prevSceneName = "GuideScene";
			SceneManager.LoadSceneAsync("GuideScene");
		}
	}
}
