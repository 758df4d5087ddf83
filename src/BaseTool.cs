using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the draggable tools: hooks the UGUIDrag on its object. A tool with a lockType that is
/// not unlocked yet (UnlockManager, key id) gets a "lock" child and can't be dragged; a tap on it
/// opens the mini shop, with the video unlock for LockType.Video, until Unlock is called.
/// </summary>
public class BaseTool : MonoBehaviour, IPointerClickHandler
{
    public enum LockType
    {
        None,
        Iap,
        Video
    }

    /// <summary>
    /// PlayerPrefs key of the tool's unlock.
    /// </summary>
    public string id;
    public LockType lockType = LockType.None;
    public Sprite lockSprite;
    /// <summary>
    /// Keeps the targets as they are when a drag ends (see ResetStatus).
    /// </summary>
    public bool keepStatus;

    [SerializeField]
    protected UnityEvent m_OnToolEnd = new UnityEvent();
    protected UGUIDrag m_drag;

    private GameObject m_lock;
    private bool m_canClick = true;

    /// <summary>
    /// While false, a tap on the locked tool opens nothing.
    /// </summary>
    public bool setCanClick
    {
        set
        {
            m_canClick = value;
        }
    }

    protected virtual void Start()
    {
        m_drag = GetComponent<UGUIDrag>();
        if (m_drag)
        {
            m_drag.OnBeginDragAction += OnDragToolBegin;
            m_drag.OnEndDragAction += OnDragToolEnd;
        }
        if (lockType != LockType.None && !UnlockManager.GetToolUnlockStatus(this))
        {
            Lock();
        }
    }

    void Lock()
    {
        m_lock = new GameObject("lock");
        Image image = m_lock.AddComponent<Image>();
        image.raycastTarget = false;
        image.sprite = lockSprite;
        m_lock.transform.SetParent(transform);
        m_lock.transform.localPosition = Vector3.zero;
        m_lock.transform.localScale = Vector3.one;
        if (lockSprite)
        {
            image.SetNativeSize();
        }
        if (m_drag)
        {
            m_drag.enabled = false;
        }
    }

    /// <summary>
    /// Saves the unlock, removes the lock and lets the tool be dragged.
    /// </summary>
    public void Unlock()
    {
        UnlockManager.instance.SaveToolUnlock(this);
        if (m_lock)
        {
            DestroyImmediate(m_lock);
        }
        m_lock = null;
        if (m_drag)
        {
            m_drag.enabled = true;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!m_lock || !m_canClick || (eventData != null && eventData.dragging))
        {
            return;
        }
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        IapPopUp popup = BasePopUp.Show<IapPopUp>("MiniIapPopup");
        popup.shopType = IapPopUp.IapShopType.Full_Level;
        if (lockType == LockType.Video)
        {
            popup.SetVideoUnlockCallback(id, Unlock);
        }
    }

    protected virtual void OnDragToolBegin(UGUIDrag drag, PointerEventData eventData)
    {
    }

    /// <summary>
    /// A real drag end (drag not null) resets the tool's status.
    /// </summary>
    protected virtual void OnDragToolEnd(UGUIDrag drag, PointerEventData eventData)
    {
        if (drag != null)
        {
            ResetStatus();
        }
    }

    /// <summary>
    /// Puts the tool's targets back after a drag.
    /// </summary>
    public virtual void ResetStatus()
    {
    }

    public virtual void InitStatus()
    {
    }
}
