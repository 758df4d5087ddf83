/*
 * Records this scene's page name as the previous scene. On the jump2End notification it loads the
 * level-5 ending scene asynchronously, removing the listener on destroy.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level5Manager : BaseLevelManager
{

    protected override void Start()
    {
        base.Start();
        BaseSceneManager.prevSceneName = "Level5Page";
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("jump2End", Jump2End);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("jump2End", Jump2End);
    }

    void Jump2End(Notification no)
    {
        SceneManager.LoadSceneAsync("Level5EndingScene");
    }
}
