/*
 * Holds the loading scene for 4.5 seconds after it loads, then caches the opening sprite atlas and
 * switches to OpeningScene once the cache reports it has loaded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : BaseSceneManager {
	public LoadingLayer loadingLayer=null;

	protected override void OnLoadComplete()
	{
		StartCoroutine(go2Next());

	}

	IEnumerator go2Next()
	{
		yield return new WaitForSeconds(4.5f);
		string[] url = new string[1];
		url[0] = "openning/openning.xml";
		ResManager.AssetType[] type = new ResManager.AssetType[1];
		type[0] = ResManager.AssetType.Sprites;
		this.loadNextCache(url, type);
	}

	protected override void AfterCacheLoaded ()
	{
		SceneManager.LoadScene ("OpeningScene");
	}
}
