/*
 * Registers a network-check callback in Start, without calling base.Start. Once the check reports
 * back, it waits 4.8 s, preloads the home sprite sheet and two Spine textures through
 * loadNextCache, and loads "HomeScene" once they are cached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchPageManager : BaseSceneManager
{

    protected override void Start()
    {
        PluginManager.Instance.AddNetworkCheckCallBack(OnNetworkChecked);
    }

    private void OnNetworkChecked(string msg)
    {
        StartCoroutine(ChangeScene());
    }
    
    IEnumerator ChangeScene()
    {
        yield return new WaitForSeconds(4.8f);
        string[] url = new string[] { "home/home.xml", "SpineRes/home/b/skeleton.png", "SpineRes/home/g/skeleton.png" };
        // Types pair with the url array by index, so both arrays must keep the same order and
        // length.
        ResManager.AssetType[] type = new ResManager.AssetType[] {
            ResManager.AssetType.Sprites,
            ResManager.AssetType.Texture2D,
            ResManager.AssetType.Texture2D };
        loadNextCache(url, type);
    }


    protected override void AfterCacheLoaded()
    {
        SceneManager.LoadScene("HomeScene");
    }
}
