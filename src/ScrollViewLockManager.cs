using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Locks entries of the TouchScrollRect on the same object: the entries at lockedIndexes stay
/// locked (a "lock" child on each) until UnlockManager has them unlocked. A tap on a locked entry
/// ("OnScrollViewLockClicked" + the list's curScrollIndex) opens the mini shop with its video
/// unlock.
/// </summary>
public class ScrollViewLockManager : MonoBehaviour
{
    public int[] lockedIndexes;
    /// <summary>
    /// Decorations unlock with all content (Full_Decora shop), tools with all levels (Full_Level).
    /// </summary>
    public bool isDecoration;
    public Sprite lockSprite;

    private TouchScrollRect m_scroll;
    private string m_lockEvent;

    TouchScrollRect scroll
    {
        get
        {
            if (m_scroll == null)
            {
                m_scroll = GetComponent<TouchScrollRect>();
            }
            return m_scroll;
        }
    }

    void Start()
    {
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("event_unlock_level", OnUnlocked);
        SingleTon<NotificationCenter>.Instance.AddNotificationEvent("event_unlock_content", OnContentUnlocked);
    }

    /// <summary>
    /// The list gets its curScrollIndex in its Start, so the lock notice is subscribed (and the
    /// locks drawn) once that number is known.
    /// </summary>
    void Update()
    {
        if (!scroll)
        {
            return;
        }
        string lockEvent = AppConfigs.OnScrollViewLockClicked + scroll.curScrollIndex;
        if (scroll.curScrollIndex > 0 && lockEvent != m_lockEvent)
        {
            if (m_lockEvent != null)
            {
                SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent(m_lockEvent, OnLockClicked);
            }
            m_lockEvent = lockEvent;
            SingleTon<NotificationCenter>.Instance.AddNotificationEvent(m_lockEvent, OnLockClicked);
            refreshLock();
        }
    }

    void OnDestroy()
    {
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("event_unlock_level", OnUnlocked);
        SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent("event_unlock_content", OnContentUnlocked);
        if (m_lockEvent != null)
        {
            SingleTon<NotificationCenter>.Instance.RemoveNotificationEvent(m_lockEvent, OnLockClicked);
        }
    }

    public bool IsUnlock(ScrollViewItem item)
    {
        if (lockedIndexes == null || !scroll)
        {
            return true;
        }
        int index = scroll.getItems().IndexOf(item);
        if (System.Array.IndexOf(lockedIndexes, index) < 0)
        {
            return true;
        }
        return isDecoration ? UnlockManager.GetDecorationUnlockStatus(item) : UnlockManager.GetToolUnlockStatus(item);
    }

    /// <summary>
    /// Gives every locked entry a "lock" child and takes it from the unlocked ones.
    /// </summary>
    public void refreshLock()
    {
        if (!scroll)
        {
            return;
        }
        foreach (ScrollViewItem item in scroll.getItems())
        {
            if (!item)
            {
                continue;
            }
            Transform mark = item.transform.Find("lock");
            bool locked = !IsUnlock(item);
            if (locked && !mark)
            {
                GameObject go = new GameObject("lock");
                Image image = go.AddComponent<Image>();
                image.raycastTarget = false;
                image.sprite = lockSprite;
                go.transform.SetParent(item.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                if (lockSprite)
                {
                    image.SetNativeSize();
                }
            }
            else if (!locked && mark)
            {
                DestroyImmediate(mark.gameObject);
            }
        }
    }

    void OnUnlocked(Notification notification)
    {
        refreshLock();
    }

    /// <summary>
    /// A handler of its own: NotificationCenter drops a pair whose handler is already listed under
    /// any name, so one handler for both notices would miss the second on every list but the first.
    /// </summary>
    void OnContentUnlocked(Notification notification)
    {
        refreshLock();
    }

    void OnLockClicked(Notification notification)
    {
        List<object> datas = notification != null ? notification.getGameDatas() : null;
        ScrollViewItem item = datas != null && datas.Count > 0 ? datas[0] as ScrollViewItem : null;
        if (!item)
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        IapPopUp popup = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        popup.shopType = isDecoration ? IapPopUp.IapShopType.Full_Decora : IapPopUp.IapShopType.Full_Level;
        popup.SetVideoUnlockCallback(item.name + "_" + AppConfigs.levelNum, () =>
        {
            UnlockManager.instance.SaveToolUnlock(item);
            refreshLock();
        });
    }
}
