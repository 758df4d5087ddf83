/*
 * Listens for "jump2End", posted after the dialogue ends, and then loads "Level2EndingScene"
 * asynchronously; the listener lives from Start until OnDestroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class Level2Manager : BaseLevelManager
{

    protected override void Start()
    {
		base.Start ();
		BaseSceneManager.prevSceneName = "Level2Page";
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jump2End", Jump2End);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jump2End", Jump2End);
    }

    private void Jump2End(Notification no)
    {
        SceneManager.LoadSceneAsync("Level2EndingScene");
    }

}
