/*
 * Lets a component react once to the "LoadedComplate" notification. Awake subscribes, and the
 * first delivery unsubscribes before calling the overridable OnLoadedComplete. OnDestroy
 * unsubscribes too, in case the notification never arrived.
 */
using UnityEngine;
public class BaseLayer : MonoBehaviour
{
    protected virtual void Awake()
    {
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("LoadedComplate", LoadedComplete);
    }

    protected virtual void Start()
    {
    }

    void LoadedComplete(Notification no)
    {
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("LoadedComplate", LoadedComplete);
        OnLoadedComplete();
    }

    protected virtual void OnDestroy()
    {
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("LoadedComplate", LoadedComplete);
    }

    protected virtual void OnLoadedComplete()
    {
    }
}
