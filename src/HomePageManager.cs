/*
 * Sets "HomePage" as the previous scene after loading and enters the cover module, passing true
 * only while ads are not removed by purchase. An "OnPlayClicked" notification loads "LoadingScene"
 * asynchronously.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomePageManager : BaseSceneManager
{


    protected override void Start()
    {
        base.Start();
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("OnPlayClicked", OnPlayClicked);
    }

    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        prevSceneName = "HomePage";

        ModuleManager.Instance.EnterModule("osalon2.0_cover", !PluginManager.Instance.IsAdRemovedByIAP);
    }

    private void OnPlayClicked(Notification no)
    {
        // Unsubscribes before loading so a repeated post cannot start a second scene load.
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("OnPlayClicked", OnPlayClicked);
        SceneManager.LoadSceneAsync("LoadingScene");
    }
}
